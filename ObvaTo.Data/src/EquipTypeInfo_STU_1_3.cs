/*
 * Declares one device type: the constructor registers its settings, two thermal systems, six
 * measuring channels with their parameters, a status-word event group and four tables, each keyed
 * by a numeric parameter ID. The override hooks below refer back to those IDs and names. Setting
 * responses are copied into the settings info, which is then checked by version and required
 * codes. Table layouts map byte offsets in device records onto the parameters, and each present
 * row is rescaled from raw integers using the stored maximum pressure. Status-word bits become
 * events tied to channels by number, so IDs, names and channel numbers must stay in step
 * everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вычислитель параметров теплоносителя "СТРЕЛА СТУ-1.3"
    /// </summary>
    public class EquipTypeInfo_STU_1_3 : EquipTypeInfo_Tess_Base
    {
        internal EquipTypeInfo_STU_1_3(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Each setting ID here must match a case in OnProcessEquipSettingResponses, or the
            // reply is ignored and OnCheckEquipSettings reports NoSettings. Only Version is marked
            // read-only and typed as String; the other settings use the constructor's defaults.
            this.DefineSettings(new EquipSettingParam(176000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // SerialNumber is defined like the others but is later stored in TempData, not in the
            // main settings map, so the UnitCode check never covers it.
            this.DefineSettings(new EquipSettingParam(176001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The IDs used for UnitCode1 and UnitCode2 are reused below as the ContractTime and
            // ContractDay measure parameters, so the same reply serves both a setting and a
            // parameter.
            this.DefineSettings(new EquipSettingParam(176004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            this.DefineSettings(new EquipSettingParam(176003, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
            // UnitCode3 is read back in OnMakePresentRowBegin as the full-scale value for pressure
            // fields; changing its key breaks that rescaling.
            this.DefineSettings(new EquipSettingParam(176054, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Максимальное давление"));
            this.DefineSettings(new EquipSettingParam(176006, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема"));

            // The scheme types are combined as flags, so the device is offered for heating, hot
            // water, cold water, refill and STV schemes at once.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            this.DefineMeasureParam(new MeasureParam("Time", 176005, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("ContractTime", 176004, CommonParamEnum.ContractTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 176003, CommonParamEnum.ContractDay));
            // The status word is flagged true and formatted as Binary; its name "НС" is the key
            // that the event group, the tables and OnGetEquipEvents all look up.
            this.DefineMeasureParam(new MeasureParam("НС", 176007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The group is bound to the status-word parameter just defined. Its name starts with
            // "НС", which is the condition OnGetEquipEvents checks before it fills in the bit
            // meanings.
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            // tатм and Tнс use the overload without a parameter ID, so no direct request is tied
            // to them. They get values only through the table layouts in OnDefineTable.
            this.DefineMeasureParam(new MeasureParam(null, "tатм", CommonParamEnum.TemperatureOutside));
            this.DefineMeasureParam(new MeasureParam(null, "tх", 176053, CommonParamEnum.TemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam(null, "Tнс", CommonParamGroupEnum.TimeIdle));

            // Each ID array is indexed by system or channel number minus one. For example, channel
            // 3 reads measureFlowIds[2] = 176029.
            var measureSystemIds = new int[] { 176033, 176034 };
            var measureThermalIds = new int[] { 176035, 176036 };

            var measureFlow1024Ids = new int[] { 176008, 176009, 176010, 176011, 176012, 176013 };
            // The temperature array has five entries and the pressure array has four, fewer than
            // the six channels. The guards in the channel loop keep the index in range.
            var measureTemperatureIds = new int[] { 176014, 176015, 176016, 176017, 176018 };
            var measurePressureIds = new int[] { 176019, 176020, 176021, 176022 };
            var measureFlowIds = new int[] { 176027, 176028, 176029, 176030, 176031, 176032 };
            var measureVolumeIds = new int[] { 176037, 176038, 176039, 176040, 176041, 176042 };
            var measureMassIds = new int[] { 176043, 176044, 176045, 176046, 176047, 176048 };

            // Two thermal systems, "ТВ 1" and "ТВ 2", each get a power parameter W_n and an energy
            // parameter E_n. The tables later read E_1, E_2, W_1 and W_2 by these exact names.
            for (int measureSystemNumber = 1; measureSystemNumber <= 2; measureSystemNumber++)
            {
                var measureSystem = new MeasureSystem(measureSystemNumber, $"ТВ {measureSystemNumber}");
                this.DefineMeasureSystem(measureSystem);
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"W_{measureSystemNumber}", measureSystemIds[measureSystemNumber - 1], CommonParamGroupEnum.ThermalPowerSystem));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"E_{measureSystemNumber}", measureThermalIds[measureSystemNumber - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // One channel group holds all six channels. Every channel is allowed any of the listed
            // scheme channel types, so the role of a channel is left to the scheme rather than
            // fixed here.
            var measureFlowGroup = new MeasureChannelGroup(); this.DefineMeasureChannelGroup(measureFlowGroup);
            for (int measureChannelNumber = 1; measureChannelNumber <= 6; measureChannelNumber++)
            {
                var measureChannel = new MeasureChannel(measureFlowGroup, measureChannelNumber, $"Канал {measureChannelNumber}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(measureChannel);
                // Every channel gets mass flow Gм, mass M, volume flow G and volume V, so names
                // such as "V6" and "Gм6" exist for the table layouts.
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"Gм{measureChannelNumber}", measureFlowIds[measureChannelNumber - 1], CommonParamEnum.ExpenseWeight));
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"M{measureChannelNumber}", measureMassIds[measureChannelNumber - 1], CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"G{measureChannelNumber}", measureFlow1024Ids[measureChannelNumber - 1], CommonParamEnum.ExpenseVolume));
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"V{measureChannelNumber}", measureVolumeIds[measureChannelNumber - 1], CommonParamEnum.Volume));
                // Only channels 1 to 5 get a temperature and only channels 1 to 4 a pressure.
                // Channel 6 therefore has neither, and looking up "t6" or "P5" would find no
                // parameter.
                if (measureChannelNumber <= 5) this.DefineMeasureParam(new MeasureParam(measureChannel, $"t{measureChannelNumber}", measureTemperatureIds[measureChannelNumber - 1], CommonParamEnum.Temperature));
                if (measureChannelNumber <= 4) this.DefineMeasureParam(new MeasureParam(measureChannel, $"P{measureChannelNumber}", measurePressureIds[measureChannelNumber - 1], CommonParamEnum.Pressure));
            }

            // Each table ID must appear in OnDefineTable, or the table gets no fields. The three
            // archive tables carry hour, day and month types, while 176059 is defined with an
            // empty span that OnGetTableSpan replaces at runtime.
            this.DefineTable(new TableInfo(176056, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1744, 50), null, null);
            this.DefineTable(new TableInfo(176057, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 268, 50), null, null);
            this.DefineTable(new TableInfo(176058, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 50), null, null);
            this.DefineTable(new TableInfo(176059, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 720, 50), null, null);
        }

        /// <summary>
        /// Returns 0 only when the version parses into parts, the text contains "STU-1" and the
        /// first part equals 4. Every other case returns -1, which OnCheckEquipSettings turns into
        /// NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var versionParts = EquipTypeInfo.GetVersionParts(version, 2, 2); var versionParts_ = versionParts;
            // The null test comes first, so the string and index checks run only after parsing
            // succeeded.
            if ((versionParts != null) && (version.Contains("STU-1")) && (versionParts_[0] == 4)) return 0;
            return -1;
        }
        /// <summary>
        /// Copies the first value of each parsed reply into the setting named after its parameter
        /// ID. Replies with any other ID fall through the switch and are dropped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 176000: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
                    // The serial number goes to TempData, so it is kept for this processing run
                    // but is not one of the keyed settings checked later.
                    case 176001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;
                    case 176004: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
                    case 176003: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;
                    case 176054: esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0]; break;
                    case 176006: esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0]; break;

                    // The time replies are accepted but not stored, so they neither update
                    // settings nor trip the default path.
                    case 176002:
                    case 176005: /*Время*/ break;
                }
            }
        }

        /// <summary>
        /// Problems are ORed into one flag result, so a device with a bad version and missing codes
        /// reports both NoVersion and NoSettings together; Ok remains only if no test fails.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // All four UnitCode settings must be present; any null one adds NoSettings.
            for (int i = 1; i <= 4; i++) if (equipSettings[$"UnitCode{i}"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            // The values at indexes 1 and 2 must lie in 0..23 and 1..28. For example, 24 at index
            // 1 or 0 at index 2 adds NoSettings.
            if (equipSettings[1] < 0 || equipSettings[1] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[2] < 1 || equipSettings[2] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Builds the field layout for each table. Every device field names its type, byte size and
        /// byte offset, and each offset equals the previous offset plus the previous size. For
        /// example, the last volume ends at 23 + 4 = 27, where t1 starts. Inserting or resizing a
        /// field means shifting every later offset.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 176056: // Почасовой архив
                case 176057: // Суточный архив
                case 176058: // Месячный архив
                    // The three archives share one layout of 83 bytes per record. The Time field
                    // has no size or offset, and device fields start at offset 3 and end with E_2
                    // at 79..82.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    // Volumes, masses, idle time and energies go through DefineMakeTotal, while
                    // temperatures and pressures are added as plain fields. Together with the
                    // event pair, this separates the totalled values from the sampled ones.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 7)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 11)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 15)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 19)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 23)));
                    // Only t1..t4 are laid out, although the constructor also defines t5.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 27)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 29)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 31)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 33)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 35)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 37)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 39)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 41)));
                    // The status word occupies four bytes, 43..46, so Tнс begins at 47.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 43)));
                    // Idle time is stored in hours for the month archive and in minutes for the
                    // hour and day archives. OnMakePresentRowBegin multiplies the raw value by 30
                    // only for non-month tables.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс"], "Tнс", args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month] ? MeasureUnitTypeEnum.Hour : MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 47)));
                    // tатм and tх are single bytes at 49 and 50, so M1 starts at 51.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tатм"], "tатм", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 49)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 50)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 51)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 55)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 59)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 67)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M6"], "M6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 71)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E_1"], "E_1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 75)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E_2"], "E_2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 79)));
                    break;
                // The instant table reuses the archive offsets but holds flow rates and powers in
                // place of totals. G1..G6 sit where V1..V6 are, Gм where M is, and W where E is.
                case 176059:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G1"], "G1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G2"], "G2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 7)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G3"], "G3", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 11)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G4"], "G4", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 15)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G5"], "G5", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 19)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["G6"], "G6", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 23)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 27)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 29)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 31)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 33)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 35)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 37)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 39)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 41)));
                    // The status word here is also laid out as an event pair, as in the archives.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 43)));
                    // In this table idle time is declared in seconds and is still multiplied by 30
                    // during row rescaling, because this table's span is not the month span.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс"], "Tнс", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 47)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tатм"], "tатм", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 49)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 50)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм1"], "Gм1", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 51)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм2"], "Gм2", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 55)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм3"], "Gм3", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 59)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм4"], "Gм4", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм5"], "Gм5", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 67)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gм6"], "Gм6", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 71)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["W_1"], "W_1", MeasureUnitTypeEnum.GigaJoulePerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 75)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["W_2"], "W_2", MeasureUnitTypeEnum.GigaJoulePerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 79)));
                    break;
            }
        }

        /// <summary>
        /// Converts raw integers into physical values before a row is shown. Only fields that have
        /// a device data type, a natural-storage setting, a non-null value and a unit group other
        /// than None are touched. Fields with no device type, such as Time, are skipped.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
                foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value))
                    if (field.Value != null && field.Settings != null && field.Settings.MeasureUnitGroup != null && field.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                    {
                        // Every temperature except tатм is rescaled; tатм keeps its raw byte
                        // value.
                        if ((field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature) && (!field.Field.Name.Contains("tатм")))
                        {
                            // tх is a byte scaled to 25.5 at full range: a raw 100 becomes 100 ×
                            // 25.5 / 255 = 10.0. The 16-bit temperatures scale to 151 at full
                            // range, so a raw 32768 becomes about 75.5.
                            if ((field.Field.Name == "tх")) field.Value = ((double)field.Value) * 25.5 / 255.0;
                            else field.Value = ((double)field.Value) * 151.0 / 65535.0;
                        }
                        else
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                            {
                                // Pressures scale the 16-bit raw value against the UnitCode3
                                // setting parsed as a number. With UnitCode3 = 2.5, a raw 13107
                                // gives 13107 × 2.5 / 65535 = 0.5.
                                if (StringHelper.StringToDouble(args.EquipSettings["UnitCode3"]) != null)
                                {
                                    var value = (double)StringHelper.StringToDouble(args.EquipSettings["UnitCode3"]);
                                    field.Value = ((double)field.Value) * value / 65535.0;
                                }
                                else
                                    field.Value = ((double)field.Value) * 1.6 / 65535.0;
                            }
                            else
                                if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan && args.Table.Span != ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                                {
                                    // Time-span fields in hour, day and instant tables are
                                    // multiplied by 30, so a raw 2 becomes 60. Month tables keep
                                    // the raw value.
                                    field.Value = ((double)field.Value) * 30.0;
                                }
                    }
        }
        /// <summary>
        /// Only table 176059 gets a span, built from FromTimes(0, 2, 0), and only when both
        /// settings and table info are given. Every other case returns Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if ((equipSettingsInfo != null) && (tableInfo != null) && (tableInfo.ParamId == 176059)) return ArchiveTimeSpan.FromTimes(0, 2, 0);
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Fills any event group whose name starts with "НС" with one event per status-word bit,
        /// each optionally tied to an event type and channels. The only group defined in the
        /// constructor is "НС".
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Channels are keyed by number, so the lookups below need channels 1 to 6. A
                // missing number makes the dictionary indexer throw KeyNotFoundException, and
                // duplicate numbers make ToDictionary throw.
                var measureChannelsDict = this.MeasureChannels.ToDictionary(it => it.Number); // Словарь "Номер канала - Канал теплосчетчика"
                // Bits 0..23 follow a repeating pattern per channel pair: high flow, low flow,
                // mass imbalance, flow failure and temperature reversal. Pair 1-2 uses bits 0..7,
                // pair 3-4 uses bits 8..15, and channels 5-6 have only high and low flow in bits
                // 16..19.
                args.DefineEquipEvent(0, "P1B – измеренный расход 1 канала превышает договорный расход 1 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[1] });
                args.DefineEquipEvent(1, "P1H – измеренный расход 1 канала ниже минимального расхода 1 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[1] });
                args.DefineEquipEvent(2, "P2B – измеренный расход 2 канала превышает договорный расход 2 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[2] });
                args.DefineEquipEvent(3, "P2H – измеренный расход 2 канала ниже минимального расхода 2 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[2] });
                // The imbalance and temperature events tie two channels to one bit, for example
                // bit 4 to channels 1 and 2.
                args.DefineEquipEvent(4, "M12 – дисбаланс измеренных масс 1 и 2 каналов (только в закрытых системах)").DefineMeaning(CommonEventTypeEnum.NotBalance_Weight, new MeasureChannelBase[] { measureChannelsDict[1], measureChannelsDict[2] });
                args.DefineEquipEvent(5, "P1 – отказ по расходу 1 канала").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, new MeasureChannelBase[] { measureChannelsDict[1] });
                args.DefineEquipEvent(6, "P2 – отказ по расходу 2 канала").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, new MeasureChannelBase[] { measureChannelsDict[2] });
                args.DefineEquipEvent(7, "T12 – превышение температуры 2 канала термодатчика над 1 каналом").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, new MeasureChannelBase[] { measureChannelsDict[1], measureChannelsDict[2] });
                args.DefineEquipEvent(8, "P3B – измеренный расход 3 канала превышает договорный расход 3 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[3] });
                args.DefineEquipEvent(9, "P3H – измеренный расход 3 канала ниже минимального расхода 3 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[3] });
                args.DefineEquipEvent(10, "P4B – измеренный расход 4 канала превышает договорный расход 4 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[4] });
                args.DefineEquipEvent(11, "P4H – измеренный расход 4 канала ниже минимального расхода 4 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[4] });
                args.DefineEquipEvent(12, "M34 – дисбаланс измеренных масс 3 и 4 каналов (только в закрытых системах)").DefineMeaning(CommonEventTypeEnum.NotBalance_Weight, new MeasureChannelBase[] { measureChannelsDict[3], measureChannelsDict[4] });
                args.DefineEquipEvent(13, "P3 – отказ по расходу 3 канала").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, new MeasureChannelBase[] { measureChannelsDict[3] });
                args.DefineEquipEvent(14, "P4 – отказ по расходу 4 канала").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, new MeasureChannelBase[] { measureChannelsDict[4] });
                args.DefineEquipEvent(15, "T34 – превышение температуры 4 канала термодатчика над 3 каналом").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, new MeasureChannelBase[] { measureChannelsDict[3], measureChannelsDict[4] });
                args.DefineEquipEvent(16, "P5B – измеренный расход 5 канала превышает договорный расход 5 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[5] });
                args.DefineEquipEvent(17, "P5H – измеренный расход 5 канала ниже минимального расхода 5 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[5] });
                args.DefineEquipEvent(18, "P6B – измеренный расход 6 канала превышает договорный расход 6 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measureChannelsDict[6] });
                args.DefineEquipEvent(19, "P6H – измеренный расход 6 канала ниже минимального расхода 6 канала").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measureChannelsDict[6] });
                args.DefineEquipEvent(20, "T1 – отказ температуры 1 канала").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, new MeasureChannelBase[] { measureChannelsDict[1] });
                args.DefineEquipEvent(21, "T2 – отказ температуры 2 канала").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, new MeasureChannelBase[] { measureChannelsDict[2] });
                args.DefineEquipEvent(22, "T3 – отказ температуры 3 канала").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, new MeasureChannelBase[] { measureChannelsDict[3] });
                args.DefineEquipEvent(23, "T4 – отказ температуры 4 канала").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, new MeasureChannelBase[] { measureChannelsDict[4] });
                // Bits 24..27 are defined without a meaning, so they show as text only and map to
                // no common event type.
                args.DefineEquipEvent(24, "P1C – реверсивное направление потока 1 канала");
                args.DefineEquipEvent(25, "P2C – реверсивное направление потока 2 канала");
                args.DefineEquipEvent(26, "P3C – реверсивное направление потока 3 канала");
                args.DefineEquipEvent(27, "P4C – реверсивное направление потока 4 канала");
                // Bit 31 marks loss of power and is tied to no channel. Bits 28..30 are left
                // undefined.
                args.DefineEquipEvent(31, "БП – теплосчетчик находился без питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }
        }
    }
}
