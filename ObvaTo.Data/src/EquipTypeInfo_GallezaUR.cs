/*
 * Describes one flow-meter equipment type to the shared Modbus-based equipment framework: the
 * constructor registers settings, measure parameters, event groups and archive tables, and the
 * overrides are called back later to validate and fill settings and to describe tables and events.
 * Names are the glue. Setting names such as "UnitCode1" to "UnitCode4", and the parameter names
 * looked up through MeasureParams, must match between the constructor and the overrides. Settings
 * read from the device land in EquipSettingsInfo, and the table field, unit and span callbacks
 * then read them back from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
    public sealed class EquipTypeInfo_GallezaUR : EquipTypeInfoGallezaModbus {
        internal EquipTypeInfo_GallezaUR(EquipTypeInfoSettings settings)
            : base(settings) {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Rsl.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            AllowProtocolMerge = true;
            DataBufferSize = 28;

            // Group4Registers and NotExistRegisters are both keyed by the numbers 3 and 4, and
            // each key maps to its own address list or ranges.
            Group4Registers = new ReadOnlyDictionary<Int32, Int32[]>(new Dictionary<Int32, Int32[]>() {                
                { 4, new Int32[] { 0x8000 } }
            });
            NotExistRegisters = new ReadOnlyDictionary<Int32, Range<Int32>[]>(new Dictionary<Int32, Range<Int32>[]>() {
                { 3, new Range<Int32>[] { new Range<Int32>(14, 25), new Range<Int32>(27, 28), new Range<Int32>(34, 16383), new Range<Int32>(16392, 16392), new Range<Int32>(16472, 16535), new Range<Int32>(16541, 16544), new Range<Int32>(16548, 32767) }},
                { 4, new Range<Int32>[] { new Range<Int32>(1, 7), new Range<Int32>(11, 16383), new Range<Int32>(16390, 32767) }},
            });

            #region Params and Settings
            // The Version setting offers a single list entry, and OnGetVersionGroup is what
            // actually decides whether a version read from the device is accepted.
            DefineSettings(new EquipSettingParam(33528, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 17.10.00.02", "17.10.00.xx");
            // The serial number is declared as a setting, but OnProcessEquipSettingResponses
            // stores the value read for it in TempData rather than through the settings indexer.
            DefineSettings(new EquipSettingParam(33527, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The list keys "1" to "6" are the strings that GetTableFieldSettings switches on to
            // choose a flow unit, so a key added here needs a matching case there.
            var sp1 = DefineSettings(new EquipSettingParam(33507, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единица измерения расхода", EquipSettingParamValueTypeEnum.List));
            sp1.values.Add("1", "л/с");
            sp1.values.Add("2", "л/мин");
            sp1.values.Add("3", "л/ч");
            sp1.values.Add("4", "м3/с");
            sp1.values.Add("5", "м3/мин");
            sp1.values.Add("6", "м3/ч");

            var sp2 = DefineSettings(new EquipSettingParam(33508, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Единица измерения объема", EquipSettingParamValueTypeEnum.List));
            sp2.values.Add("1", "л");
            sp2.values.Add("2", "м3");

            var sp3 = DefineSettings(new EquipSettingParam(33509, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Единица измерения заполнения", EquipSettingParamValueTypeEnum.List));
            sp3.values.Add("1", "%");
            sp3.values.Add("2", "h/D");

            // The archive period is a free string, not a list, so its range and evenness are
            // enforced in OnCheckEquipSettings, and TryGetTableSpanFromEquipSettings parses it.
            var sp4 = DefineSettings(new EquipSettingParam(33307, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Период интервального архива", EquipSettingParamValueTypeEnum.String));
            #endregion

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Level
                | SchemeSystemTypeEnum.STV;

            #region Measure
            DefineMeasureParam(new MeasureParam("Time", 33525, CommonParamEnum.DateTime));
            MeasureSystem sys1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(sys1);
            // "Уставки" and "Ошибки" are later looked up by name in MeasureParams for the event
            // groups, so they must be defined before those DefineEquipEventGroup calls.
            DefineMeasureParam(new MeasureParam(sys1, "Уставки", 33500, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(sys1, "Ошибки", 33502, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // ..текущие параметры по каналам ОВ
            MeasureChannelGroup chanGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(chanGroup);

            MeasureChannel chan1 = new MeasureChannel(chanGroup, 1, string.Format("Канал {0}", 1),
                SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);

            DefineMeasureChannel(chan1);
            DefineMeasureParam(new MeasureParam(chan1, "Terr", 33526, CommonParamEnum.TimeIdleChannel));
            // Parameters declared without an address, such as hmin, hmax, Qmin, Qmax and the D and
            // C pairs, are not read as current values here, but they are referenced by name as
            // targets of archive table fields in OnDefineTable.
            DefineMeasureParam(new MeasureParam(chan1, "hmin", CommonParamEnum.LevelMin));
            DefineMeasureParam(new MeasureParam(chan1, "hmax", CommonParamEnum.LevelMax));
            DefineMeasureParam(new MeasureParam(chan1, "h", 33511, CommonParamEnum.Level));
            DefineMeasureParam(new MeasureParam(chan1, "Qmin", CommonParamEnum.ExpenseVolumeMin));
            DefineMeasureParam(new MeasureParam(chan1, "Qmax", CommonParamEnum.ExpenseVolumeMax));
            DefineMeasureParam(new MeasureParam(chan1, "Q", 33513, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(chan1, "V", 33524, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(chan1, "Dmin"));
            DefineMeasureParam(new MeasureParam(chan1, "Dmax"));
            DefineMeasureParam(new MeasureParam(chan1, "Cmin"));
            DefineMeasureParam(new MeasureParam(chan1, "Cmax"));

            // The group names passed here are compared as literal strings in OnGetEquipEvents, so
            // the two must be renamed together.
            DefineEquipEventGroup(MeasureParams["Уставки"], new EquipEventGroup("Уставки", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
            #endregion

            #region Tables
            // The hour table must be defined first because the day and month tables fetch it
            // through Tables[33530], and that lookup only works once it exists.
            DefineTable(new TableInfo(33530, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 60, 16), null, null);
            DefineTable(new TableInfo(33531, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 16), Tables[33530], null);
            DefineTable(new TableInfo(33532, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 16), Tables[33530], null);
            // This table is given ArchiveTimeSpan.Empty, and its real span is resolved at run time
            // by OnGetTableSpan from the UnitCode4 setting.
            DefineTable(new TableInfo(33529, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 16300, 32), null, null);
            DefineTable(new TableInfo(33533, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 16384, 4), null, null);
            DefineTable(new TableInfo(33534, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 8192, 4 * 2), null, null);
            #endregion
        }

        /// <summary>
        /// A version belongs to group 0 only when GetVersionParts returns parts whose first three
        /// are 17, 10 and 0. A null result or any other value yields -1, which OnCheckEquipSettings
        /// treats as an unsupported version.
        /// </summary>
        protected override int OnGetVersionGroup(string version) {
            var parts = GetVersionParts(version, 2, 4);
            if (parts != null && parts[0] == 17 && parts[1] == 10 && parts[2] == 0) return 0;
            return -1;
        }

        /// <summary>
        /// Problems are OR-ed into one flag value, so both NoVersion and NoSettings can be reported
        /// together. Index 4 must be an even number from 2 to 60. For example, 30 passes, while 15
        /// fails as odd, 1 fails as below 2, and 62 fails as above 60. Negative values never reach
        /// the parity test because they already fail the lower bound.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null
                || equipSettings[4] < 2 || equipSettings[4] > 60
                || equipSettings[4] % 2 == 1) result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            foreach (var r in responses) {
                // Each response is parsed independently, and any ParamId not listed in the switch
                // is ignored.
                ResponseData d = ResponseData.Parse(r);
                switch (r.ParamId) {
                    case 33528://Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = d.Values[0];
                        break;
                    case 33527://Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = d.Values[0];
                        break;
                    case 33507://Единица измерения расхода
                        // The raw device value is shifted up by one, so a reading of "0" is stored
                        // as 1, the lowest key in the UnitCode1 list, and "5" is stored as 6. A
                        // non-numeric value makes int.Parse throw, and the exception is not caught
                        // here.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(d.Values[0]) + 1;
                        break;
                    case 33508://Единица измерения объема
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(d.Values[0]) + 1;
                        break;
                    case 33509://Единица измерения заполнения
                        esProcessInfo.EquipSettingsInfo[3] = int.Parse(d.Values[0]) + 1;
                        break;
                    case 33307://Период интервального архива
                        // The archive period is stored as the raw string, unlike the three unit
                        // codes above, and validation is left to OnCheckEquipSettings and
                        // TryGetTableSpanFromEquipSettings.
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = d.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The hour, day and month tables share one field layout, while the interval table 33529
        /// adds flow, D and C extremes. In both layouts V and Terr go through DefineMakeTotal,
        /// while the other fields are added plainly. Each MeasureParams lookup relies on the name
        /// being defined in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            switch (args.Table.ParamId) {
                case 33530:
                case 33531:
                case 33532:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt64, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["hmax"], "hmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["hmin"], "hmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    break;
                case 33529:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt64, TableFieldDataType.Double));
                    // Qmax and Qmin carry a unit group instead of a fixed unit, so their concrete
                    // flow unit is chosen per device by GetTableFieldSettings from UnitCode1.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qmax"], "Qmax", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qmin"], "Qmin", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["hmax"], "hmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["hmin"], "hmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Dmax"], "Dmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Dmin"], "Dmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Cmax"], "Cmax", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Cmin"], "Cmin", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// The result is null when the field has no settings or no unit group, when the group is
        /// neither VolumeExpense nor Volume, or when the stored code has no case. For example, a
        /// field in the VolumeExpense group with UnitCode1 equal to "3" gets LiterHour, and one
        /// with "7" gets null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null) {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense) {
                    switch (equipSettings["UnitCode1"]) {
                        case "1":
                            return new TableFieldSettings(MeasureUnitTypeEnum.LiterSecond);
                        case "2":
                            return new TableFieldSettings(MeasureUnitTypeEnum.LiterMinute);
                        case "3":
                            return new TableFieldSettings(MeasureUnitTypeEnum.LiterHour);
                        case "4":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicSecond);
                        case "5":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicMinute);
                        case "6":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour);
                    }
                } else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume) {
                    switch (equipSettings["UnitCode2"]) {
                        case "1":
                            return new TableFieldSettings(MeasureUnitTypeEnum.Liter);
                        case "2":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                    }
                }
            }
            return null;
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
            // Only the interval table takes its span from the equipment settings, and every other
            // table, as well as any null input, gets ArchiveTimeSpan.Empty.
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 33529)
                return TryGetTableSpanFromEquipSettings(equipSettingsInfo);
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// The method gives Empty when the settings are null, when the value is missing or not an
        /// integer, when the resulting span fails IsPartOf(86400), or when anything inside throws,
        /// because the catch discards the exception.
        /// </summary>
        public ArchiveTimeSpan TryGetTableSpanFromEquipSettings(EquipSettingsInfo equipSettingsInfo) {
            if (equipSettingsInfo != null)
                try {
                    string arch_period = equipSettingsInfo["UnitCode4"];
                    int key;
                    if (arch_period != null && int.TryParse(arch_period, out key)) {
                        // A value of 60 is expressed as one hour and zero minutes, and any other
                        // value as that many minutes. So "60" gives FromTimes(1, 0, 0), and "30"
                        // gives FromTimes(0, 30, 0).
                        bool hasHour = key == 60;
                        var result = ArchiveTimeSpan.FromTimes(hasHour ? 1 : 0, key == 60 ? 0 : key, 0);
                        if (result.IsPartOf(86400)) return result;
                    }
                } catch {
                }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Events are defined by bit number within the status word of the group. The "Уставки"
        /// group uses bits 0 to 7, and the "Ошибки" group defines bits 1 to 5 only, so bit 0 there
        /// has no event. A group with any other name gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            if (args.EquipEventGroup.Name == "Уставки") {
                args.DefineEquipEvent(0, "Срабатывание уставки 1");
                args.DefineEquipEvent(1, "Срабатывание уставки 2");
                args.DefineEquipEvent(2, "Срабатывание уставки 3");
                args.DefineEquipEvent(3, "Срабатывание уставки 4");
                args.DefineEquipEvent(4, "Срабатывание уставки 5");
                args.DefineEquipEvent(5, "Срабатывание уставки 6");
                args.DefineEquipEvent(6, "Срабатывание уставки 7");
                args.DefineEquipEvent(7, "Срабатывание уставки 8");
            } else if (args.EquipEventGroup.Name == "Ошибки") {
                args.DefineEquipEvent(1, "Нет УЗС");
                args.DefineEquipEvent(2, "Ошибка репера");
                args.DefineEquipEvent(3, "Ошибка дистанции");
                args.DefineEquipEvent(4, "Ошибка ожидания контроллера");
                args.DefineEquipEvent(5, "Ошибка ожидания SPI");
            }
        }
    }
}
