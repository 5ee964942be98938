/*
 * Describes the ИВК-101 device type to the rest of the program. The constructor registers its
 * settings, one ИС system with eight channels, their register addresses, event groups and archive
 * tables through the base-class Define* calls. The overrides then answer the base class at run
 * time: they check the reported version and settings, copy setting responses into
 * EquipSettingsInfo, lay out table fields, resolve archive spans and name status-word bits.
 * Constructor and overrides share the MeasureParams and Tables collections and look entries up by
 * string name or register id. A name or id changed in one place must therefore change at every
 * lookup too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация об типе оборудования ИВК-101.
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_IVK_101 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Создать объект.
        /// </summary>
        /// <param name="settings">Настройки информации об оборудовании.</param>
        internal EquipTypeInfo_Galleza_IVK_101(EquipTypeInfoSettings settings) : base(settings)
        {
            // The capability set combines only Params and Archives; no other
            // EquipTypeCapabilityEnum flag is set for this type.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = @"Ivk101.dll";

            //Задаем типа подключения к оборудованию.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            AllowProtocolMerge = true;
            DataBufferSize = 140;


            // Under key 4, Group4Registers holds eighteen addresses spaced four apart, from 33040
            // to 33108 (33040 + 17 × 4 = 33108).
            Dictionary<int, int[]> requests_Group4 = new Dictionary<int, int[]> {
                { 4, new int[] { 33040, 33044, 33048, 33052, 33056, 33060, 33064, 33068, 33072, 33076, 33080, 33084, 33088, 33092, 33096, 33100, 33104, 33108 } }
            };
            Group4Registers = new ReadOnlyDictionary<int, int[]>(requests_Group4);

            //Определяем диапазоны ненайденных параметров.
            var notExistRegister = new Dictionary<int, Range<int>[]> {
                { 3, new Range<int>[] {
                    new Range<int>(4, 5),
                    new Range<int>(90, 511),
                    new Range<int>(551, 568),
                    new Range<int>(571, 16383),
                    new Range<int>(16387, 16387),
                    new Range<int>(16397, 16895),
                    new Range<int>(16909, 32767),
                    new Range<int>(32774, 49151),
                    new Range<int>(49266, 49663)
                } },
                { 4, new Range<int>[] {
                    new Range<int>(22,  37),
                    new Range<int>(39,  255),
                    new Range<int>(280, 16383),
                    new Range<int>(16390, 16639),
                    new Range<int>(16651, 32769),
                    new Range<int>(32772, 33023),
                    new Range<int>(33128, 49151),
                    new Range<int>(49188, 49407)
                } }
            };
            // The ranges under each key ascend without overlapping; under key 4, the
            // Group4Registers addresses 33040–33108 fall in the gap between 32772–33023 and
            // 33128–49151. ReadOnlyDictionary blocks adding or replacing keys, but the Range
            // arrays inside can still be changed.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegister);

            //Параметры оборудования.
            DefineSettings(new EquipSettingParam(62531, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 76.60.01.00", "76.60.01/02.xx");
            // OnProcessEquipSettingResponses switches on these same setting addresses (62531,
            // 62579, 62720, 62721, 62757), so an address changed here must also change there.
            DefineSettings(new EquipSettingParam(62579, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // List settings keep the raw device code as the key and the display text as the value;
            // for example, code "4" shows as м3/ч.
            EquipSettingParam unitCode1 = DefineSettings(new EquipSettingParam(62720, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("1", "л/мин");
            unitCode1.values.Add("2", "л/с");
            unitCode1.values.Add("3", "м3/с");
            unitCode1.values.Add("4", "м3/ч");
            EquipSettingParam unitCode2 = DefineSettings(new EquipSettingParam(62721, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("1", "л");
            unitCode2.values.Add("2", "м3");
            // The codes "12" and "13" are the only values OnGetTableSpan matches, giving a
            // 30-minute or one-hour span; any other code leaves the span empty.
            EquipSettingParam unitCode3 = DefineSettings(new EquipSettingParam(62757, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Интервал архивирования", EquipSettingParamValueTypeEnum.List));
            unitCode3.values.Add("12", "30 мин");
            unitCode3.values.Add("13", "1 час");


            //Системы оборудования.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;


            //Группа каналов и ее параметры.
            var requests_1 =
                new int[] { 62630, 62631, 62632, 62633, 62634, 62635, 62636, 62637 };
            // The loop below indexes the four register arrays by channel number minus one.
            // requests_2 and requests_3 switch blocks at channel 5, where the addresses drop from
            // 62657/62658 to 62434/62435.
            var requests_2 =
                new int[] { 62651, 62653, 62655, 62657, 62434, 62436, 62438, 62440 };
            var requests_3 =
                new int[] { 62652, 62654, 62656, 62658, 62435, 62437, 62439, 62441 };
            var requests_5 =
                new int[] { 62423, 62424, 62425, 62426, 62427, 62428, 62429, 62430 };

            // Time is defined without a measure system or channel, unlike every parameter after
            // it.
            DefineMeasureParam(new MeasureParam("Time", 62537, new[] { CommonParamEnum.DateTime }));

            // System number 1, named ИС, carries the system-level parameters, and every channel
            // defined below refers back to it.
            MeasureSystem mChVRes = new MeasureSystem(1, @"ИС");
            DefineMeasureSystem(mChVRes);
            DefineMeasureParam(new MeasureParam(mChVRes, @"Vплюс", 62442, new[] { CommonParamGroupEnum.VolumeConsumedDirect, CommonParamGroupEnum.VolumeConsumed }));
            DefineMeasureParam(new MeasureParam(mChVRes, @"Vминус", 62443, new[] { CommonParamGroupEnum.VolumeConsumedReverse, CommonParamGroupEnum.VolumeConsumed }));
            DefineMeasureParam(new MeasureParam(mChVRes, @"Qср", 62638, new[] { CommonParamGroupEnum.ExpenseVolumeSystem }));
            // НС is read with StatusWordFormatEnum.Binary, and the ИС event group defined later is
            // attached to this parameter through the name "НС".
            DefineMeasureParam(new MeasureParam(mChVRes, @"НС", 62431, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Tнер here and the per-channel Tсс parameters are created without a register address,
            // unlike the other parameters.
            DefineMeasureParam(new MeasureParam(mChVRes, @"Tнер", CommonParamGroupEnum.TimeIdle));



            // All eight channels are placed in this one group.
            MeasureChannelGroup mChGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChGroup);

            //Определяем каналы учета.
            for (int i = 1; i <= 8; i++) {
                // Each channel gets number i, the name "Канал i", the ИС system and the same five
                // scheme channel types.
                MeasureChannel mCh = new MeasureChannel(mChGroup, i, String.Format(@"Канал {0}", i), mChVRes,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mCh);

                // The channel number is appended to each parameter name. Channel 3, for example,
                // gets Vплюс3 at requests_2[2] = 62655, Vминус3 at 62656, Qср3 at 62632 and НС3 at
                // 62425. OnDefineTable and the event loop rebuild these names the same way.
                DefineMeasureParam(new MeasureParam(mCh, @"Vплюс" + i, requests_2[i - 1], new[] { CommonParamEnum.VolumeDirect, CommonParamEnum.Volume }));
                DefineMeasureParam(new MeasureParam(mCh, @"Vминус" + i, requests_3[i - 1], new[] { CommonParamEnum.VolumeReverse, CommonParamEnum.Volume }));
                DefineMeasureParam(new MeasureParam(mCh, @"Qср" + i, requests_1[i - 1], new[] { CommonParamEnum.ExpenseVolume }));
                DefineMeasureParam(new MeasureParam(mCh, @"НС" + i, requests_5[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
                DefineMeasureParam(new MeasureParam(mCh, @"Tсс" + i, CommonParamEnum.TimeIdleSensorNotLinkChannel));
            }

            // This loop runs after the channel loop because it looks up НС1…НС8 in MeasureParams
            // by name, and those entries exist only once the channels have been defined.
            for (int i = 1; i <= 8; i++) {
                //Добавляем группу ошибок по модулю
                DefineEquipEventGroup(MeasureParams[@"НС" + i], new EquipEventGroup(@"НС" + i, BitNumberStyleEnum.BitNumber));
            }

            //Добавляем группу ошибок в ИС
            DefineEquipEventGroup(MeasureParams[@"НС"], new EquipEventGroup(@"НС", BitNumberStyleEnum.BitNumber));


            //Задаем таблицы оборудования.
            DefineTable(new TableInfo(62532, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440), null, "TwoHour");
            // Tables[62532] is read just after the line above defines it, so a parent table must
            // be defined before any child that names it. Each time group pairs a two-hour table of
            // depth 1440 with day (366) and month (48) tables.
            DefineTable(new TableInfo(62533, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), Tables[62532]);
            DefineTable(new TableInfo(62534, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48), Tables[62532]);

            // The 62535 and 62536 groups repeat the same three spans but pass false where the
            // 62532 group passes true. They also add a trailing argument of 136 or 24 and get
            // their own field layouts in OnDefineTable.
            DefineTable(new TableInfo(62535, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440, 136));
            DefineTable(new TableInfo(62538, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 136), Tables[62535]);
            DefineTable(new TableInfo(62540, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 136), Tables[62535]);

            DefineTable(new TableInfo(62536, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(2, 0, 0), 1440, 24));
            DefineTable(new TableInfo(62539, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 24), Tables[62536]);
            DefineTable(new TableInfo(62541, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 24), Tables[62536]);

            // 62465 and 62542 are given ArchiveTimeSpan.Empty here; OnGetTableSpan chooses their
            // span at run time from the UnitCode3 setting.
            DefineTable(new TableInfo(62465, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty), Tables[62536]);
            DefineTable(new TableInfo(62542, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty), Tables[62535]);


            // The three Index-keyed tables use ArchiveTypeEnum.None. OnDefineTable adds no fields
            // for them, nor for 62465 and 62542.
            DefineTable(new TableInfo(62543, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1000, 6));
            DefineTable(new TableInfo(62544, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 5));
            DefineTable(new TableInfo(62545, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1000));


            //Количество запросов на этапах считывания архивов.
            StageLengthArray = new int[] { 141, 29 };
        }

        /// <inheritdoc/>
        protected override int OnGetVersionGroup(string version)
        {
            // The numeric parts returned by GetVersionParts decide the group.
            var parts = GetVersionParts(version, 2, 4);
            // Group 0 covers 76.60.01 and 76.60.02: parts 76, 60, 2 give 0, while 76, 61, 1 or a
            // null result fall through to -1. OnCheckEquipSettings turns -1 into NoVersion.
            if (parts != null && parts[0] == 76 && parts[1] == 60) {
                if (parts[2] == 1 || parts[2] == 2) return 0;
            }
            return -1;
        }

        /// <inheritdoc/>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed into one flag value, so a result can carry NoVersion and
            // NoSettings together; it stays Ok only when both checks pass.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            //Проверяем номер версии по шаблону=""GALLEZA 76.60.01.01 EV/FW""
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result = result | EquipSettingsCheckResultEnum.NoVersion;

            // A missing value in any one of the three unit settings is enough to add NoSettings.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
                result = result | EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <inheritdoc/>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            //Проходим по всем ответам.
            foreach (var response in responses) {
                // Each response is parsed and only its first value is used. Responses whose
                // ParamId matches none of the cases are skipped.
                ResponseData resData = ResponseData.Parse(response);
                switch (response.ParamId) {
                    case 62531:
                        esProcessInfo.EquipSettingsInfo["Version"] = resData.Values[0];
                        break;
                    case 62579:
                        // The serial number goes into TempData, not into a named setting as
                        // Version does.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resData.Values[0];
                        break;
                    case 62720:
                        // The parsed code is stored one higher, so a reply of "0" is stored as 1.
                        // A non-numeric reply makes int.Parse throw out of the loop.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(resData.Values[0]) + 1;
                        break;
                    case 62721:
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(resData.Values[0]) + 1;
                        break;
                    case 62757:
                        // UnitCode3 keeps the raw string, which OnGetTableSpan compares directly
                        // with "12" and "13".
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = resData.Values[0];
                        break;
                }
            }
        }

        /// <inheritdoc/>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Fields are chosen by the table's register id. Each group of three ids shares one
            // layout and returns as soon as that layout is built.
            int paramId = args.Table.ParamId;

            // The 62532 layout joins the ИС block used by the 62536 group with the per-channel
            // block used by the 62535 group. Time_1 sits between the two blocks, and Вкл1 and
            // Tнер1 follow them.
            if (paramId == 62532 || paramId == 62533 || paramId == 62534) {
                args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));
                // Volumes and times go through DefineMakeTotal, Qср goes straight into Fields, and
                // НС goes through DefineEventPair.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vплюс"], @"Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vминус"], @"Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"Qср"], @"Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС"], @"НС", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(@"Вкл", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(@"Сумм", TableFieldDataType.UInt32));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tнер"], @"Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(@"Time_1", TableFieldDataType.DateTime));

                // Every channel adds five fields in the same order: Vплюс, Vминус, Qср, НС and
                // Tсс, each with the channel number appended, e.g. Vплюс5 … Tсс5.
                for (int i = 1; i <= 8; i++) {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vплюс" + i.ToString()], @"Vплюс" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vминус" + i.ToString()], @"Vминус" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[@"Qср" + i.ToString()], @"Qср" + i.ToString(), MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС" + i.ToString()], @"НС" + i.ToString(), TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсс" + i.ToString()], @"Tсс" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                }

                args.Fields.Add(new TableFieldInfo(@"Вкл1", TableFieldDataType.UInt32));
                // Tнер1 is bound to the same Tнер parameter as the earlier Tнер field, only under
                // a different field name.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tнер"], @"Tнер1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                return;
            }
            // The channel-only layout is Time, then the eight channel blocks, then Вкл and Tнер.
            if (paramId == 62535 || paramId == 62538 || paramId == 62540) {
                args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));

                for (int i = 1; i <= 8; i++) {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vплюс" + i.ToString()], @"Vплюс" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vминус" + i.ToString()], @"Vминус" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[@"Qср" + i.ToString()], @"Qср" + i.ToString(), MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС" + i.ToString()], @"НС" + i.ToString(), TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсс" + i.ToString()], @"Tсс" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                }

                args.Fields.Add(new TableFieldInfo(@"Вкл", TableFieldDataType.UInt32));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tнер"], @"Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                return;
            }
            // The ИС-only layout serves 62536 and its day and month tables. Ids outside the three
            // groups pass every check and leave args unchanged.
            if (paramId == 62536 || paramId == 62539 || paramId == 62541) {
                args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vплюс"], @"Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vминус"], @"Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"Qср"], @"Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС"], @"НС", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(@"Вкл", TableFieldDataType.UInt32));
                args.Fields.Add(new TableFieldInfo(@"Сумм", TableFieldDataType.UInt32));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tнер"], @"Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                return;
            }
        }

        /// <inheritdoc/>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            // Only the hourly span maps to a table, the two-hour 62532 table; every other span
            // returns null.
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return Tables[62532];

            return null;
        }

        /// <inheritdoc/>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // The span stays Empty when settings or the table are missing. It also stays Empty for
            // every table except 62465 and 62542, the two left Empty in the constructor.
            if (equipSettingsInfo != null && tableInfo != null) {
                switch (tableInfo.ParamId) {
                    case 62465:
                    case 62542:
                        // UnitCode3 "12" gives 0 h 30 min and "13" gives 1 h. Any other value,
                        // including a missing one, breaks out to Empty.
                        switch (equipSettingsInfo["UnitCode3"]) {
                            case "12": return ArchiveTimeSpan.FromTimes(0, 30, 0);
                            case "13": return ArchiveTimeSpan.FromTimes(1, 0, 0);
                        }
                        break;
                }
            }

            return ArchiveTimeSpan.Empty;
        }

        /// <inheritdoc/>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Every group name defined here starts with НС, so the ИС group НС and the channel
            // groups НС1…НС8 all receive the same thirteen bit texts. Groups with any other name
            // get no events.
            if (args.EquipEventGroup.Name.StartsWith(@"НС")) {

                if (args.EquipEventGroup.Name != "НС") {
                    MeasureChannel mChannel = this.MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));
                }
                // For each bit from 0 to 9, the text pairs an ЭР meaning with a УР meaning.
                args.DefineEquipEvent(0, @"ЭР: Ошибка работы токового выхода / УР: Нет УЗС в луче 1");
                args.DefineEquipEvent(1, @"ЭР: Некорректный входной сигнал, однократная ошибка / УР: Нет УЗС в луче 2");
                args.DefineEquipEvent(2, @"ЭР: Значение КР1 некорректно / УР: Ошибка оператора в луче 1");
                args.DefineEquipEvent(3, @"ЭР: Значение КР2 некорректно / УР: Ошибка оператора в луче 2");
                args.DefineEquipEvent(4, @"ЭР: Некорректный входной сигнал, многократная ошибка / УР: Превышение максимальной частоты. F>Fmax");
                args.DefineEquipEvent(5, @"ЭР: Превышение наибольшего значения расхода/ УР: Превышение максимального расхода. Q>Qmax");
                args.DefineEquipEvent(6, @"ЭР: Нет промера опоры / УР: Превышение верхнего порога. Q>ВП");
                args.DefineEquipEvent(7, @"ЭР: Рабочий режим без инициализации / УР: Принижение нижнего порога. Q<НП");
                args.DefineEquipEvent(8, @"ЭР: Сбой связи с расходомером / УР: Превышение верхней уставки. Q>ВУ");
                args.DefineEquipEvent(9, @"ЭР: Сбой питания / УР: Принижение нижней уставки. Q<НУ");

                // Bits 10, 14 and 15 have only a УР text, and bits 11 to 13 get no event.
                args.DefineEquipEvent(10, @"УР: Кратковременная потеря УЗС. Набор времени инерции");
                args.DefineEquipEvent(14, @"УР: Сбой связи с расходомером");
                args.DefineEquipEvent(15, @"УР: Сбой питания");
            }
        }



    }
}
