/*
 * Describes one meter type to the framework through the base class's Define methods and overrides.
 * The constructor sets capabilities, the driver file, connection types and the Modbus register
 * maps, then builds the device settings, one measure system with four channels, the status-word
 * event groups and the archive tables. Later calls act on data read from the device. Version
 * strings map to a version group, settings are checked with that group, raw responses are copied
 * into the settings object by parameter id, the time-keyed tables get their fields, the interval
 * archive takes its period from UnitCode2, and each status-word bit gets its event text.
 * Parameters, groups and table fields are linked by their name strings, so a name must match
 * wherever it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_MR_URSV_5XXC : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// All configuration happens here, in order. Measure parameters are defined before the
        /// event groups that fetch them back by name from MeasureParams, and moving those calls
        /// above the parameter definitions would make the lookups fail.
        /// </summary>
        internal EquipTypeInfo_Galleza_MR_URSV_5XXC(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Common
            //типоспецифичные настройки
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Ursv5xxC.dll";
            
            // Two connection types are registered, each with its own case value: ASDV with All and
            // Ethernet_TFTP with AsAlone.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            
            AllowProtocolMerge = true;
            DataBufferSize = 240;

            // The only key, 4, lists sixteen addresses as eight pairs. In each pair the second
            // address is 4 above the first, and the pairs start 16 apart (32802, 32818, … 32914).
            // Each address falls in a gap of the key-4 list in NotExistRegisters, for example
            // 32802 and 32806 lie between 32799 and 32810.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                //действительные значения 32-битных параметров
                { 4, new int[] { 32802, 32806, 32818, 32822, 32834, 32838, 32850, 32854, 32866, 32870, 32882, 32886, 32898, 32902, 32914, 32918 } },
            });

            // Each key holds its own list of ranges, given as start and end; (6, 6) names a single
            // address. Within each key the ranges are listed in ascending order and do not
            // overlap. New ranges should keep that layout and leave the addresses in
            // Group4Registers outside them.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                { 3, new Range<int>[] 
                {
                    new Range<int>(6, 6),
                    new Range<int>(69, 76),
                    new Range<int>(79, 81),
                    new Range<int>(83, 86),
                    new Range<int>(93, 95),
                    new Range<int>(101, 104),
                    new Range<int>(110, 111),
                    new Range<int>(114, 116),
                    new Range<int>(125, 127),
                    new Range<int>(133, 136),
                    new Range<int>(142, 143),
                    new Range<int>(146, 148),
                    new Range<int>(156, 159),
                    new Range<int>(165, 168),
                    new Range<int>(174, 175),
                    new Range<int>(178, 180),
                    new Range<int>(188, 191),
                    new Range<int>(197, 200),
                    new Range<int>(206, 207),
                    new Range<int>(210, 212),
                    new Range<int>(220, 223),
                    new Range<int>(244, 251),
                    new Range<int>(256, 259),
                    new Range<int>(280, 287),
                    new Range<int>(300, 303),
                    new Range<int>(330, 337),
                    new Range<int>(342, 16383),
                    new Range<int>(16397, 16416),
                    new Range<int>(16419, 16432),
                    new Range<int>(16435, 16448),
                    new Range<int>(16451, 16464),
                    new Range<int>(16467, 16483),
                    new Range<int>(16492, 32769),
                    new Range<int>(32780, 32959),
                    new Range<int>(32966, 32975),
                    new Range<int>(32982, 32991),
                    new Range<int>(32998, 33007),
                    new Range<int>(33014, 33023),
                    new Range<int>(33048, 49151),
                    new Range<int>(49256, 49263),
                    new Range<int>(49282, 49283),
                    new Range<int>(49308, 49309),
                    new Range<int>(49320, 49325),
                    new Range<int>(49334, 49359),
                    new Range<int>(49378, 49379),
                    new Range<int>(49404, 49405),
                    new Range<int>(49420, 49421),
                    new Range<int>(49430, 49455),
                    new Range<int>(49474, 49475),
                    new Range<int>(49500, 49501),
                    new Range<int>(49512, 49517),
                    new Range<int>(49526, 49551),
                    new Range<int>(49570, 49571),
                    new Range<int>(49596, 49597),
                    new Range<int>(49612, 49613),
                    new Range<int>(49622, 49647),
                    new Range<int>(49720, 49727),
                    new Range<int>(49848, 49863),
                    new Range<int>(49880, 49887),
                    new Range<int>(49928, 50175),
                    new Range<int>(50218, 50233),
                } },
                { 4, new Range<int>[]
                {
                    new Range<int>(28, 29),
                    new Range<int>(32, 47),
                    new Range<int>(49, 49),
                    new Range<int>(52, 63),
                    new Range<int>(65, 65),
                    new Range<int>(68, 79),
                    new Range<int>(81, 81),
                    new Range<int>(84, 95),
                    new Range<int>(97, 97),
                    new Range<int>(100, 111),
                    new Range<int>(116, 119),
                    new Range<int>(128, 16383),
                    new Range<int>(16408, 16418),
                    new Range<int>(16422, 16434),
                    new Range<int>(16438, 16450),
                    new Range<int>(16454, 16466),
                    new Range<int>(16470, 16491),
                    new Range<int>(16504, 32767),
                    new Range<int>(32770, 32771),
                    new Range<int>(32786, 32799),
                    new Range<int>(32810, 32817),
                    new Range<int>(32826, 32831),
                    new Range<int>(32842, 32849),
                    new Range<int>(32858, 32863),
                    new Range<int>(32874, 32881),
                    new Range<int>(32890, 32895),
                    new Range<int>(32906, 32913),
                    new Range<int>(32922, 32927),
                    new Range<int>(32936, 33055),
                    new Range<int>(33082, 33121),
                    new Range<int>(33134, 33137),
                    new Range<int>(33146, 33153),
                    new Range<int>(33156, 49151),
                    new Range<int>(49178, 49215),
                    new Range<int>(49220, 49231),
                    new Range<int>(49246, 49249),
                    new Range<int>(49254, 49279),
                    new Range<int>(49284, 49295),
                    new Range<int>(49310, 49313),
                    new Range<int>(49318, 49343),
                    new Range<int>(49348, 49359),
                    new Range<int>(49374, 49377),
                    new Range<int>(49382, 49407),
                    new Range<int>(49412, 49423),
                    new Range<int>(49438, 49441),
                    new Range<int>(49446, 49471),
                    new Range<int>(49488, 49535),
                    new Range<int>(49576, 49583),
                    new Range<int>(49592, 49607),
                } },
            });
            #endregion
            #region Параметры прибора

            #region EquipSettings
            // The four list keys match, in the same order, the four version groups 0 to 3 that
            // OnGetVersionGroup returns. A version added here also needs a branch there, or
            // OnCheckEquipSettings flags it as NoVersion.
            var esVersion = DefineSettings(new EquipSettingParam(60383, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esVersion.values.Add("GALLEZA 76.02.01.00", "76.02.01.xx");
            esVersion.values.Add("GALLEZA 76.02.02.00", "76.02.02.xx");
            esVersion.values.Add("GALLEZA 76.02.09.00", "76.02.09.xx");
            esVersion.values.Add("GALLEZA 76.02.51.00", "76.02.51.xx");

            // The response for this id is written to TempData rather than to a named setting, so
            // OnCheckEquipSettings does not look at it.
            DefineSettings(new EquipSettingParam(59672, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The list keys start at "1". The response handler for 59471 adds one to the raw
            // device value before storing it, so a raw 0 is stored as 1.
            var esUnitCode1 = DefineSettings(new EquipSettingParam(59471, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода", EquipSettingParamValueTypeEnum.List));
            esUnitCode1.values.Add("1", "м3 (м3/час)");
            esUnitCode1.values.Add("2", "л (л/мин)");
            esUnitCode1.values.Add("3", "м3 (м3/с)");

            // The keys "0" to "20" are the same strings that OnGetTableSpan switches on, for
            // example "9" is labelled 10 мин here and becomes a ten-minute span there. A key added
            // here needs a matching case there.
            var esUnitCode2 = DefineSettings(new EquipSettingParam(59643, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
            esUnitCode2.values.Add("0", "5 сек");
            esUnitCode2.values.Add("1", "10 сек");
            esUnitCode2.values.Add("2", "15 сек");
            esUnitCode2.values.Add("3", "20 сек");
            esUnitCode2.values.Add("4", "30 сек");
            esUnitCode2.values.Add("5", "1 мин");
            esUnitCode2.values.Add("6", "2 мин");
            esUnitCode2.values.Add("7", "5 мин");
            esUnitCode2.values.Add("8", "6 мин");
            esUnitCode2.values.Add("9", "10 мин");
            esUnitCode2.values.Add("10", "15 мин");
            esUnitCode2.values.Add("11", "20 мин");
            esUnitCode2.values.Add("12", "30 мин");
            esUnitCode2.values.Add("13", "1 час");
            esUnitCode2.values.Add("14", "2 часа");
            esUnitCode2.values.Add("15", "3 часа");
            esUnitCode2.values.Add("16", "4 часа");
            esUnitCode2.values.Add("17", "6 часов");
            esUnitCode2.values.Add("18", "8 часов");
            esUnitCode2.values.Add("19", "12 часов");
            esUnitCode2.values.Add("20", "24 часа");
            
            // UnitCode3 to UnitCode5 use the Equip purpose, unlike the All purpose of the settings
            // above. The response handler copies all three from the first response value without
            // conversion.
            DefineSettings(new EquipSettingParam(60074, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Количество каналов", EquipSettingParamValueTypeEnum.String));
            
            var esUnitCode4 = DefineSettings(new EquipSettingParam(60075, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Конфигурация прибора. Тип", EquipSettingParamValueTypeEnum.List));
            esUnitCode4.values.Add("0", "УРСВ-5X0 Ц");
            esUnitCode4.values.Add("1", "УРСВ-522 Ц");
            esUnitCode4.values.Add("2", "3х лучевой");
            esUnitCode4.values.Add("3", "УРСВ-544 Ц");
            esUnitCode4.values.Add("4", "2х лучевой + 1");
            esUnitCode4.values.Add("5", "2х лучевой + 2");
            esUnitCode4.values.Add("6", "3х лучевой + 1");
            esUnitCode4.values.Add("7", "УРСВ-542 Ц");

            var esUnitCode5 = DefineSettings(new EquipSettingParam(60076, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Конфигурация прибора. Конф", EquipSettingParamValueTypeEnum.List));
            esUnitCode5.values.Add("0", "Многоканал.");
            esUnitCode5.values.Add("1", "Многолучев.");

            // It is filled only by the handler for 60397. Devices outside version 76.02.02 get the
            // text "нет", which is not null, so the check for this setting still passes for them.
            DefineSettings(new EquipSettingParam(60397, EquipSettingParamPurposeEnum.Equip, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String) { ReadOnly = true });
            #endregion

            //определить методы расчета параметров прибора
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Register ids for channels 1 to 4, indexed by channel number minus one. V plus ids
            // step by 9, each V minus id is one above its V plus id, Q ids step by 11 and status
            // ids are consecutive. For channel 3 the loop takes 60178, 60179, 60309 and 60124.
            int[] pV1p = new[] { 60160, 60169, 60178, 60187 };
            int[] pV1m = new[] { 60161, 60170, 60179, 60188 };
            int[] pQ1 = new[] { 60287, 60298, 60309, 60320 };
            int[] pNS1 = new[] { 60122, 60123, 60124, 60125 };

            DefineMeasureParam(new MeasureParam("Time", 60150, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));

            // This one system, numbered 1, is shared by the two general status words and by all
            // four channels.
            var mixMeasureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(mixMeasureSystem);
            DefineMeasureParam(new MeasureParam(mixMeasureSystem, "ОбщиеНС", 60118, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(mixMeasureSystem, "Отказы", 60119, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            var mg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mg);
            // The bound of 4 must stay equal to the length of the four id arrays above, since the
            // loop indexes them with i - 1.
            for (int i = 1; i <= 4; i++)
            {
                // Each channel allows the same five scheme channel types, matching the HVS, STV,
                // GVS and Refill flags of SchemeSystemType.
                var mc = new MeasureChannel(mg, i, string.Format("Канал {0}", i), mixMeasureSystem,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);

                // Names are built as "V1плюс", "V1минус", "Q1", "Tотк1", "НС1" and so on.
                // OnDefineTable and the event-group setup look these exact strings up in
                // MeasureParams.
                DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString() + "плюс", pV1p[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString() + "минус", pV1m[i - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "Q" + i.ToString(), pQ1[i - 1], CommonParamEnum.ExpenseVolume));
                // Unlike its neighbours, the idle-time parameter is defined without a register id.
                DefineMeasureParam(new MeasureParam(mc, "Tотк" + i.ToString(), CommonParamEnum.TimeIdleChannel));
                DefineMeasureParam(new MeasureParam(mc, "НС" + i.ToString(), pNS1[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
            }

            // Each group takes the same name as its status parameter. OnGetEquipEvents dispatches
            // on that name, and for the channel groups it reads the channel number back out of it.
            DefineEquipEventGroup(MeasureParams["ОбщиеНС"], new EquipEventGroup("ОбщиеНС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Отказы"], new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumber));
            for (int i = 1; i <= 4; i++)
            {
                DefineEquipEventGroup(MeasureParams["НС" + i], new EquipEventGroup("НС" + i, BitNumberStyleEnum.BitNumber));
            }
            #endregion

            #region Архивы
            //создать таблицы архивов
            DefineTable(new TableInfo(60380, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 64));

            // The day table and the month table below are each passed the hourly table 60380 as a
            // second argument. OnDefineTable gives all three the same field layout.
            DefineTable(new TableInfo(60381, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 64), Tables[60380]);

            DefineTable(new TableInfo(60382, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 64), Tables[60380]);

            // OnGetTableSpan supplies the real period for this table from the stored UnitCode2
            // value.
            DefineTable(new TableInfo(60384, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty/*время переопределеяется*/, 14400, 48));

            // These index-keyed tables come as two sets of four, each with one table (60385 or
            // 60389) passed to the other three, plus four separate tables 60393 to 60396.
            // OnDefineTable has no case for any of them, so it adds no fields to them.
            DefineTable(new TableInfo(60385, TableKeyTypeEnum.Index, false));
            DefineTable(new TableInfo(60386, TableKeyTypeEnum.Index, false), Tables[60385]);
            DefineTable(new TableInfo(60387, TableKeyTypeEnum.Index, false), Tables[60385]);
            DefineTable(new TableInfo(60388, TableKeyTypeEnum.Index, false), Tables[60385]);

            DefineTable(new TableInfo(60389, TableKeyTypeEnum.Index, false));
            DefineTable(new TableInfo(60390, TableKeyTypeEnum.Index, false), Tables[60389]);
            DefineTable(new TableInfo(60391, TableKeyTypeEnum.Index, false), Tables[60389]);
            DefineTable(new TableInfo(60392, TableKeyTypeEnum.Index, false), Tables[60389]);

            DefineTable(new TableInfo(60393, TableKeyTypeEnum.Index, false));
            DefineTable(new TableInfo(60394, TableKeyTypeEnum.Index, false));
            DefineTable(new TableInfo(60395, TableKeyTypeEnum.Index, false));
            DefineTable(new TableInfo(60396, TableKeyTypeEnum.Index, false));

            #endregion
        }

        #region Переопределения методов EquipTypeInfo

        #region Обработка параметоров прибора
        /// <summary>
        /// Returns 0 to 3 for the numbers 76.2.1, 76.2.2, 76.2.9 and 76.2.51 in the first three
        /// parts, in the order of the Version list. It returns -1 for any other version, and also
        /// when GetVersionParts returns null.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var cc = GetVersionParts(version, 2, 4);
            if (cc != null)
            {
                if (cc[0] == 76 && cc[1] == 2 && cc[2] == 1)
                    return 0;
                if (cc[0] == 76 && cc[1] == 2 && cc[2] == 2)
                    return 1;
                if (cc[0] == 76 && cc[1] == 2 && cc[2] == 9)
                    return 2;
                if (cc[0] == 76 && cc[1] == 2 && cc[2] == 51)
                    return 3;
            }
            return -1;
        }

        /// <summary>
        /// Each problem is ORed into the result, so one call can report both NoVersion and
        /// NoSettings. Repeated misses of the same kind leave the flag as it is, and the result
        /// stays Ok only if every check passes.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Checks UnitCode1 to UnitCode5 by their setting names. A single null among them is
            // enough to set NoSettings.
            for (int i = 1; i <= 5; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            // A missing ExtendedVersion is reported as a version problem, not a settings problem.
            if (equipSettings["ExtendedVersion"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            return result;
        }

        /// <summary>
        /// Only the first value of each parsed response is used. Responses whose ParamId has no
        /// case here are skipped without error.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var row in responses)
            {
                var rd = ResponseData.Parse(row);
                switch (row.ParamId)
                {
                    case 60383: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    case 59672: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    // int.Parse throws if the raw value is not an integer. The stored value is one
                    // above the raw value, to match the UnitCode1 list keys that start at "1".
                    case 59471: esProcessInfo.EquipSettingsInfo[1] = int.Parse(rd.Values[0]) + 1; break;
                    case 59643: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; break;
                    case 60397:
                        {
                            // This reads the Version already stored on the settings object, so the
                            // outcome depends on the 60383 response being handled before this one.
                            var cc = GetVersionParts(esProcessInfo.EquipSettingsInfo["Version"], 2, 4);
                            if (cc != null && cc[0] == 76 && cc[1] == 2 && cc[2] == 2)
                            {
                                // Only the 76.02.02 line, version group 1, gets an extended
                                // version decoded from the response. Every other version gets the
                                // fixed text "нет".
                                esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(rd.Values[0], false);
                            }
                            else
                            {
                                esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = "нет";
                            }
                        }
                        break;
                    case 60074: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;
                    case 60075: esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0]; break;
                    case 60076: esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0]; break;
                }
            }
        }
        #endregion

        #region ТАБЛИЦЫ

        /// <summary>
        /// Fields for the four time-keyed tables come in the same order: Time, the two general
        /// status words, then for each channel its volumes, idle time and status word. Each name
        /// must match a key in MeasureParams, or the lookup fails.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 60380:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 4; i++)
                    {
                        // Volumes are stored in cubic metres and idle time in seconds, all as
                        // doubles. Status words are UInt32 fields added through DefineEventPair.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt32));
                    }
                    break;
                case 60381:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt32));
                    }
                    break;
                case 60382:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt32));
                    }
                    break;
                // The interval table gets the same layout as the tables above, except that it has
                // no Tотк idle-time totals.
                case 60384:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "плюс"], "V" + i + "плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "минус"], "V" + i + "минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.UInt32));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only table 60384 gets a real span. A null settings object or table, any other table, or
        /// a UnitCode2 value with no case (including null) ends in ArchiveTimeSpan.Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null )
            {
                switch (tableInfo.ParamId)
                {
                    case 60384:
                        switch (equipSettingsInfo["UnitCode2"])
                        {
                            // The FromTimes arguments read as hours, minutes and seconds, matching
                            // the UnitCode2 labels. For example, "0" is 5 сек and becomes (0, 0,
                            // 5), and "7" is 5 мин and becomes (0, 5, 0).
                            case "0": return ArchiveTimeSpan.FromTimes(0, 0, 5);
                            case "1": return ArchiveTimeSpan.FromTimes(0, 0, 10);
                            case "2": return ArchiveTimeSpan.FromTimes(0, 0, 15);
                            case "3": return ArchiveTimeSpan.FromTimes(0, 0, 20);
                            case "4": return ArchiveTimeSpan.FromTimes(0, 0, 30);
                            case "5": return ArchiveTimeSpan.FromTimes(0, 1, 0);
                            case "6": return ArchiveTimeSpan.FromTimes(0, 2, 0);
                            case "7": return ArchiveTimeSpan.FromTimes(0, 5, 0);
                            case "8": return ArchiveTimeSpan.FromTimes(0, 6, 0);
                            case "9": return ArchiveTimeSpan.FromTimes(0, 10, 0);
                            case "10": return ArchiveTimeSpan.FromTimes(0, 15, 0);
                            case "11": return ArchiveTimeSpan.FromTimes(0, 20, 0);
                            case "12": return ArchiveTimeSpan.FromTimes(0, 30, 0);
                            case "13": return ArchiveTimeSpan.FromTimes(1, 0, 0);
                            case "14": return ArchiveTimeSpan.FromTimes(2, 0, 0);
                            case "15": return ArchiveTimeSpan.FromTimes(3, 0, 0);
                            case "16": return ArchiveTimeSpan.FromTimes(4, 0, 0);
                            case "17": return ArchiveTimeSpan.FromTimes(6, 0, 0);
                            case "18": return ArchiveTimeSpan.FromTimes(8, 0, 0);
                            case "19": return ArchiveTimeSpan.FromTimes(12, 0, 0);
                            // Only the 24-hour case is built with FromDays instead of FromTimes.
                            case "20": return ArchiveTimeSpan.FromDays(0, 0, 1);
                        }
                        break;
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        #endregion

        #region События прибора
        
        /// <summary>
        /// Picks the bit definitions by group name. A name that is not ОбщиеНС or Отказы and does
        /// not start with "НС" defines no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ОбщиеНС")
            {
                // Bits 0 to 8 are the nine discrete outputs, each bit using its own number as the
                // output number.
                for (int i = 0; i <= 8; i++)
                {
                    args.DefineEquipEvent(i, string.Format("Ошибка на дискретном выходе {0}", i));
                }

                // Bits 9 to 12 cover two current outputs, each with a low-threshold bit and then a
                // high-threshold bit. For i = 0 to 3 the results are bit 9 output 1 low, bit 10
                // output 1 high, bit 11 output 2 low and bit 12 output 2 high. Odd i gives (i + 1)
                // / 2 and even i gives (i + 2) / 2.
                for (int i = 0; i <= 3; i++)
                {
                    if (i % 2 != 0)
                    {
                        args.DefineEquipEvent(9 + i, string.Format("Ошибка токового выхода {0} - больше верхнего порога", ((i + 1) / 2)));
                    }
                    else
                    {
                        args.DefineEquipEvent(9 + i, string.Format("Ошибка токового выхода {0} - меньше нижнего порога", ((i + 2) / 2)));
                    }
                }
            }
            else if (args.EquipEventGroup.Name == "Отказы")
            {
                // Only bits 0 to 3 of the failure word are defined.
                args.DefineEquipEvent(0, "Сбой связи с первичником");
                args.DefineEquipEvent(1, "Сбой часов");
                args.DefineEquipEvent(2, "Сбой fram");
                args.DefineEquipEvent(3, "Сбой flash");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Removing the first two characters turns a group name such as "НС3" into 3, which
                // picks the channel numbered 3. int.Parse throws on a non-numeric suffix, and
                // First throws if no channel has that number.
                var mc = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));

                //Bit0	Вых. макс. частоты	Vmax
                args.DefineEquipEvent(0,"Превышение максимальной частоты")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                //Bit1	Расход>Qmax	QN>Qmax
                args.DefineEquipEvent(1,"Превышение максимального расхода")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc);
                //Bit2	Расход>Qверхвлю	QN>QHHL
                args.DefineEquipEvent(2, "Превышение верхнего порога");
                //Bit3	Расход<Qнижвлю	QN<QLLL
                args.DefineEquipEvent(3,"Принижение нижнего порога");
                //Bit4	Нет приема	PRIN=0
                args.DefineEquipEvent(4,"Нет УЗС в канале")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                //Bit5	Нет приема 2	PRIN2=0
                args.DefineEquipEvent(5,"Нет УЗС во 2 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                //Bit6	Нет приема 3	PRIN3=0
                args.DefineEquipEvent(6,"Нет УЗС в 3 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                //Bit7	Нет приема 4	PRIN4=0
                args.DefineEquipEvent(7,"Нет УЗС в 4 луче")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                //Bit8	Ошибка оператора	FAOIT=1
                args.DefineEquipEvent(8,"Ошибка оператора в канале");
                //Bit9	Ошибка оператора 2	FAOIT2=1
                args.DefineEquipEvent(9,"Ошибка оператора во 2 луче");
                //Bit10	Ошибка оператора 3	FAOIT3=1
                args.DefineEquipEvent(10,"Ошибка оператора в 3 луче");
                //Bit11	Ошибка оператора 4	FAOIT4=1
                args.DefineEquipEvent(11,"Ошибка оператора в 4 луче");
                //Bit12	Выше верхней уставки	VNYST=1
                args.DefineEquipEvent(12,"Превышение верхней уставки")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc);
                //Bit13	Ниже нижней уставки	NIYST=1
                args.DefineEquipEvent(13,"Принижение нижней уставки")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mc);
                //Bit14	Идет время инерции	INERT=1
                args.DefineEquipEvent(14, "Идет набор времени инерции");
            }
        }
        #endregion

        #endregion
    }
}
