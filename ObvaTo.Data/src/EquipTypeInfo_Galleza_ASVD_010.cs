/*
 * Describes the АСВД 010 meter for the Galleza Modbus layer. The constructor registers the setting
 * addresses, one measure system with five channels and their parameter addresses, the status-word
 * event groups and seven tables, all through base-class Define methods. It defines each parameter
 * before any event group or table that refers to it. The overrides supply the rest: the version
 * check, settings validation, copying setting responses into the settings object by parameter id,
 * the byte layout of each table record, and the meaning of each status-word bit. Parameter names
 * given in the constructor are the keys those overrides look up in MeasureParams, so the two must
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    //
    // Реализация интерфейса работы с прибором "АСВД 010"

    public sealed class EquipTypeInfo_Galleza_ASVD_010 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Order matters here: DefineEquipEventGroup reads this.MeasureParams by name, and the day
        /// and month tables read Tables[154301], so those entries must already be defined.
        /// </summary>
        internal EquipTypeInfo_Galleza_ASVD_010(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // The version setting is a list with one entry. OnGetVersionGroup accepts only
            // versions whose first three parts are 90, 0 and 2, so a new list entry here without
            // widening that check makes OnCheckEquipSettings report NoVersion for it.
            DefineSettings(new EquipSettingParam(154300, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 90.00.02.00", "90.00.02.xx");
            DefineSettings(new EquipSettingParam(154107, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // UnitCode1 and UnitCode2 use the same addresses 154046 and 154047 as the ContractTime
            // and ContractDay measure parameters below. OnProcessEquipSettingResponses maps those
            // ids back to these names, and OnCheckEquipSettings returns NoSettings if either is
            // null.
            DefineSettings(new EquipSettingParam(154046, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            DefineSettings(new EquipSettingParam(154047, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
            // Unlike the other settings, this one has purpose Equip and is read-only; its address
            // 154259 is also that of the КСПО measure parameter.
            DefineSettings(new EquipSettingParam(154259, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.Temperature | SchemeSystemTypeEnum.STV;

            //
            // Адреса параметров

            int[] EXPENSE_VOLUME = new[] { 154296, 154297, 154298, 154299 };
            // The address arrays are indexed by channel number minus one, e.g. channel 3 volume is
            // EXPENSE_VOLUME[2] = 154298. The four-element arrays serve channels 1–4; TEMPERATURE
            // and FAILURE_PT have five entries because channel 5 carries only temperature.
            int[] EXPENSE_VOLUME_RATE = new[] { 154283, 154284, 154285, 154286 };
            int[] PRESSURE_ABS = new[] { 154292, 154293, 154294, 154295 };
            int[] TEMPERATURE = new[] { 154287, 154288, 154289, 154290, 154291 };

            int[] FAILURE_PR = new[] { 154233, 154234, 154235, 154236 };
            int[] FAILURE_PD = new[] { 154224, 154225, 154226, 154227 };
            int[] FAILURE_PT = new[] { 154228, 154229, 154230, 154231, 154232 };

            //
            // Параметры

            DefineMeasureParam(new MeasureParam("Time", 154104, new[] { CommonParamEnum.DateTime })); // Время прибора
            DefineMeasureParam(new MeasureParam("ContractTime", 154046, new[] { CommonParamEnum.ContractTime })); // Контрактный час
            DefineMeasureParam(new MeasureParam("ContractDay", 154047, new[] { CommonParamEnum.ContractDay })); // Контрактный день
            DefineMeasureParam(new MeasureParam("КСПО", 154259, new[] { CommonParamEnum.CrcSoftware })); // Контрольная сумма ПО

            // A single measure system, number 1; the system parameters and all five channels
            // attach to it.
            MeasureSystem mSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(mSystem);

            // Тнар and ОТ get no address here; their only fields are in the archive record of
            // OnDefineTable, at offsets 4 and 8.
            DefineMeasureParam(new MeasureParam(mSystem, "Тнар", new[] { CommonParamGroupEnum.TimeWork })); // Время наработки
            DefineMeasureParam(new MeasureParam(mSystem, "ОТ", new[] { CommonParamEnum.StatusWord }));

            // The group name must stay exactly "ОТ", because OnGetEquipEvents picks its bits by
            // comparing the group name with this string.
            DefineEquipEventGroup(this.MeasureParams["ОТ"], new EquipEventGroup("ОТ", BitNumberStyleEnum.BitNumber));

            MeasureChannelGroup mChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChannelGroup);

            MeasureChannel mChannel = null;
            for (int number = 1; number <= 5; number += 1)
            {
                mChannel = new MeasureChannel(mChannelGroup, number, string.Format("Канал {0}", number), mSystem,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.Temperature);
                DefineMeasureChannel(mChannel);

                // Only channels 1–4 get flow, pressure and their fault words, which keeps number -
                // 1 inside the four-element arrays.
                if (number <= 4)
                {
                    DefineMeasureParam(new MeasureParam(mChannel, "V" + number.ToString(), EXPENSE_VOLUME[number - 1], new[] { CommonParamEnum.Volume })); // Объем
                    DefineMeasureParam(new MeasureParam(mChannel, "Q" + number.ToString(), EXPENSE_VOLUME_RATE[number - 1], new[] { CommonParamEnum.ExpenseVolume })); // Объемный расход
                    // Parameters without an address, such as Qмин and Qмакс, have their fields
                    // only in the archive layout of OnDefineTable.
                    DefineMeasureParam(new MeasureParam(mChannel, "Qмин" + number.ToString(), new[] { CommonParamEnum.ExpenseVolumeMin })); // Объемный расход сутки минимум
                    DefineMeasureParam(new MeasureParam(mChannel, "Qмакс" + number.ToString(), new[] { CommonParamEnum.ExpenseVolumeMax })); // Объемный расход сутки максимум
                    DefineMeasureParam(new MeasureParam(mChannel, "P" + number.ToString(), PRESSURE_ABS[number - 1], new[] { CommonParamEnum.Pressure })); // Абсолютное давление теплоносителя в подающем трубопроводе
                    DefineMeasureParam(new MeasureParam(mChannel, "Pмин" + number.ToString(), new[] { CommonParamEnum.PressureMin })); // Абсолютное давление теплоносителя в подающем трубопроводе сутки минимум
                    DefineMeasureParam(new MeasureParam(mChannel, "Pмакс" + number.ToString(), new[] { CommonParamEnum.PressureMax })); // Абсолютное давление теплоносителя в подающем трубопроводе сутки максимум
                    // Each fault word gets an event group named exactly like its parameter, e.g.
                    // "НС_ПР2"; OnGetEquipEvents strips the five-character prefix to get back
                    // channel 2.
                    DefineMeasureParam(new MeasureParam(mChannel, "НС_ПР" + number.ToString(), FAILURE_PR[number - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWordChannel })); // Слово НС датчика расхода
                    DefineEquipEventGroup(this.MeasureParams["НС_ПР" + number.ToString()], new EquipEventGroup("НС_ПР" + number.ToString(), BitNumberStyleEnum.BitNumber));
                    DefineMeasureParam(new MeasureParam(mChannel, "НС_ПД" + number.ToString(), FAILURE_PD[number - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWordChannel })); // Слово неисправности датчика давления
                    DefineEquipEventGroup(this.MeasureParams["НС_ПД" + number.ToString()], new EquipEventGroup("НС_ПД" + number.ToString(), BitNumberStyleEnum.BitNumber));
                }

                // Temperature values and the temperature fault word are defined for every channel
                // 1 through 5.
                if (number <= 5)
                {
                    DefineMeasureParam(new MeasureParam(mChannel, "t" + number.ToString(), TEMPERATURE[number - 1], new[] { CommonParamEnum.Temperature })); // Температура теплоносителя в подающем трубопроводе
                    DefineMeasureParam(new MeasureParam(mChannel, "tмин" + number.ToString(), new[] { CommonParamEnum.TemperatureMin })); // Температура теплоносителя в подающем трубопроводе сутки минимум
                    DefineMeasureParam(new MeasureParam(mChannel, "tмакс" + number.ToString(), new[] { CommonParamEnum.TemperatureMax })); // Температура теплоносителя в подающем трубопроводе сутки максимум
                    DefineMeasureParam(new MeasureParam(mChannel, "НС_ПТ" + number.ToString(), FAILURE_PT[number - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWordChannel })); // Слово неисправности датчика температуры
                    DefineEquipEventGroup(this.MeasureParams["НС_ПТ" + number.ToString()], new EquipEventGroup("НС_ПТ" + number.ToString(), BitNumberStyleEnum.BitNumber));
                }
            }

            //
            // Таблицы

            DefineTable(new TableInfo(154301, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 60, 156), null, null);
            // The daily and monthly archives hold 186 and 48 records, and the hourly one above
            // holds 24 * 60 = 1440, each record being 156 bytes. That size matches the layout in
            // OnDefineTable, which ends with the two-byte CRC at offset 154. Both look up
            // Tables[154301], so the hourly table must be defined first.
            DefineTable(new TableInfo(154302, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 156), Tables[154301], null);
            DefineTable(new TableInfo(154303, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 156), Tables[154301], null);

            // In the first three index-keyed logs, the 6-byte records match OnDefineTable's 4-byte
            // time at offset 0 plus a 2-byte code at offset 4. Capacities are 256 for the event
            // and failure logs and 32 for the power-off log; the settings-change log has 128.
            DefineTable(new TableInfo(154304, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 6), null, null);
            DefineTable(new TableInfo(154305, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 256, 6), null, null);
            DefineTable(new TableInfo(154306, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32, 6), null, null);
            DefineTable(new TableInfo(154307, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 128, 0), null, null);
        }

        /// <summary>
        /// Returns 0 when the first three numeric parts of the version are 90, 0 and 2. Any other
        /// version returns -1, as does a null result from GetVersionParts.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var cv = GetVersionParts(version, 2, 4);
            if (cv != null && cv[0] == 90 && cv[1] == 00 && cv[2] == 02)
                return 0;
            return -1;
        }

        /// <summary>
        /// Starts from Ok and ORs in a flag for each problem, so one call can report NoVersion and
        /// NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) ret |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null) ret |= EquipSettingsCheckResultEnum.NoSettings;

            // Entries 1 and 2 are range-checked as contract hour 0–23 and contract day 1–28. For
            // example, an hour of 24 or a day of 31 adds NoSettings even when both settings are
            // present.
            if (equipSettings[1] < 0 || equipSettings[1] > 23) ret |= EquipSettingsCheckResultEnum.NoSettings; // Контрактный час
            if (equipSettings[2] < 1 || equipSettings[2] > 28) ret |= EquipSettingsCheckResultEnum.NoSettings; // Контрактный день
            return ret;
        }

        /// <summary>
        /// Parses each response and copies its first value into the settings by parameter id; other
        /// ids are ignored. The serial number goes into TempData rather than a named setting.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef def in responses)
            {
                ResponseData data = ResponseData.Parse(def);
                switch (def.ParamId)
                {
                    case 154300: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 154107:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 154046:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0]; // Контрактный час
                        break;
                    case 154047:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0]; // Контрактный день
                        break;
                    case 154259: // Контрольная сумма ПО
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Declares the record fields of each table by parameter id. The three time archives share
        /// one 156-byte record: time at 0, Тнар at 4 and ОТ at 8. Then come 2-byte fault words
        /// (flow at 10, temperature at 18, pressure at 28) and 8-byte volumes at 36. After them are
        /// 4-byte flow maxima at 68 and minima at 84, 2-byte temperatures at 100, 110 and 120,
        /// 2-byte pressures at 130, 138 and 146, and the CRC at 154.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 154301: // Log Hour
                case 154302: // Log Day
                case 154303: // Log Month
                    {
                        // Record time is a 4-byte unsigned value at offset 0, exposed as DateTime.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                        // The running-time counter is a 4-byte unsigned value at offset 4. It is
                        // registered through DefineMakeDelta with ZeroValue_UInt32 rather than
                        // added as a plain field.
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Тнар"], "Тнар", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4)),
                            ZeroValue_UInt32);

                        // Status words go through DefineEventPair together with the parameter that
                        // owns the matching event group, tying each field to the bits defined in
                        // OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ОТ"], "ОТ", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 8)));

                        for (int i = 1; i <= 4; i += 1)
                        {
                            args.DefineEventPair(
                                new TableFieldInfo(this.MeasureParams["НС_ПР" + i.ToString()], "НС_ПР" + i.ToString(), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 10 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 5; i += 1)
                        {
                            args.DefineEventPair(
                                new TableFieldInfo(this.MeasureParams["НС_ПТ" + i.ToString()], "НС_ПТ" + i.ToString(), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 18 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            args.DefineEventPair(
                                new TableFieldInfo(this.MeasureParams["НС_ПД" + i.ToString()], "НС_ПД" + i.ToString(), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 28 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            // Volumes are 8-byte doubles; channel 4 sits at 36 + 3 * 8 = 60 and
                            // ends at 68, where the flow maxima start. Each one passes 2E9 to
                            // DefineMakeDelta.
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36 + (i - 1) * 8)), 2E9);
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            // Flow extremes are read as 4-byte floats and stored as Double. In the
                            // record the maxima come before the minima, the reverse of the order
                            // in which the parameters are defined.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qмакс" + i.ToString()], "Qмакс" + i.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 68 + (i - 1) * 4)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qмин" + i.ToString()], "Qмин" + i.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 84 + (i - 1) * 4)));
                        }

                        for (int i = 1; i <= 5; i += 1)
                        {
                            // Temperatures are signed 16-bit hundredths of a degree, so a raw 6543
                            // divided by 100 gives 65.43 °C, and negative raw values give sub-zero
                            // readings.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 100 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 5; i += 1)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["tмакс" + i.ToString()], "tмакс" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 110 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 5; i += 1)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["tмин" + i.ToString()], "tмин" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 120 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            // Pressures are unsigned 16-bit values divided by ZeroValue_1_000 into
                            // MPa. For channel i, P, Pмакс and Pмин sit at 130, 138 and 146 plus
                            // (i - 1) * 2.
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 130 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pмакс" + i.ToString()], "Pмакс" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 138 + (i - 1) * 2)));
                        }

                        for (int i = 1; i <= 4; i += 1)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pмин" + i.ToString()], "Pмин" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 146 + (i - 1) * 2)));
                        }

                        // The CRC occupies bytes 154–155, bringing the record to the 156 bytes
                        // declared in the constructor.
                        args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 154)));

                        break;
                    }
                case 154304: // Log Events
                    // Each index log has an Index field with no device data type, then time at
                    // offset 0 and a 2-byte code at offset 4. Together these make up the 6-byte
                    // record set in the constructor.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("ОписаниеНС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    break;
                case 154305: // Log Failures
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("ТипОтказа", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    break;
                case 154306: // Log Off
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("Режим", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    break;
                case 154307: // Log Set
                    // The changed-parameter text is a 220-byte device string. Index here uses
                    // TableFieldDataType.Int32 rather than typeof(int) as in the other logs.
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    args.Fields.Add(new TableFieldInfo("ИзмПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(string), 220)));
                    break;
            }
        }

        /// <summary>
        /// Fills in the bits of one event group, chosen by its name. In the ОТ group only bit 0
        /// gets a common meaning (equipment shutdown); bit 1 has a description only.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ОТ")
            {
                args.DefineEquipEvent(0, "Флаг выключения питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(1, "Флаг питания от батареи");
            }

            if (args.EquipEventGroup.Name.StartsWith("НС_ПР")) // НС датчика расхода
            {
                // The channel number is the group name after its five-character prefix, e.g.
                // "НС_ПР3".Remove(0, 5) gives "3", so channel 3. First throws if no channel has
                // that number.
                MeasureChannel mChannel = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
                // Bits 0 and 1 both map to flow-sensor failure. Bit 2 (below cutoff) has no common
                // meaning, and bits 3 and 4 map to low and high range exceedance.
                args.DefineEquipEvent(0, "Отказ измерительного канала").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mChannel);
                args.DefineEquipEvent(1, "Частота больше максимальной").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mChannel);
                args.DefineEquipEvent(2, "Объемный расход меньше установленного значения отсечки");
                args.DefineEquipEvent(3, "Объемный расход ниже установленного нижнего метрологического значения").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mChannel);
                args.DefineEquipEvent(4, "Объемный расход выше установленного верхнего метрологического значения").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mChannel);
            }

            if (args.EquipEventGroup.Name.StartsWith("НС_ПТ")) // НС датчика температуры
            {
                MeasureChannel mChannel = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
                // Only bits 0, 3 and 4 get common meanings; the resistance bits 1 and 2 carry a
                // description only.
                args.DefineEquipEvent(0, "Отказ измерительного канала").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mChannel);
                args.DefineEquipEvent(1, "Сопротивление меньше установленного нижнего метрологического значения");
                args.DefineEquipEvent(2, "Сопротивление выше установленного верхнего метрологического значения");
                args.DefineEquipEvent(3, "Температура ниже установленного нижнего значения уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, mChannel);
                args.DefineEquipEvent(4, "Температура выше установленного верхнего значения уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, mChannel);
            }

            if (args.EquipEventGroup.Name.StartsWith("НС_ПД")) // НС датчика давления
            {
                MeasureChannel mChannel = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
                // Only bits 0, 3 and 4 get common meanings; the current bits 1 and 2 carry a
                // description only.
                args.DefineEquipEvent(0, "Отказ измерительного канала").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mChannel);
                args.DefineEquipEvent(1, "Ток ниже установленного нижнего метрологического значения");
                args.DefineEquipEvent(2, "Ток выше установленного верхнего метрологического значения");
                args.DefineEquipEvent(3, "Давление ниже установленного нижнего значения уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, mChannel);
                args.DefineEquipEvent(4, "Давление выше установленного верхнего значения уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, mChannel);
            }
        }
    }
}
