/*
 * Describes a Pulsar heat meter as a device type for the surrounding framework. The constructor
 * registers device settings, one measure system, two pipe channels, four pulse-input channels and
 * three time-keyed archive tables, each tied to a numeric parameter id. Settings read from the
 * device are stored by OnProcessEquipSettingResponses and validated by OnCheckEquipSettings.
 * OnDefineTable lays out archive columns for those tables. GetTableFieldSettings picks the
 * thermal-energy unit from the stored UnitCode6 code, and OnMakePresentRowBegin fills each
 * computed Vимп volume from the matching raw pulse-input column.
 */
using ObvaTo.Data.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeter_V8 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarHeatMeter_V8(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Read-only string whose stored value is what OnGetVersionGroup matches when settings
            // are checked.
            DefineSettings(new EquipSettingParam(241000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // Unlike the other settings, the response handler puts the serial number into TempData
            // rather than the main settings dictionary.
            DefineSettings(new EquipSettingParam(241001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineSettings(new EquipSettingParam(241005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // UnitCode5, UnitCode6 and UnitCode7 are the three codes OnCheckEquipSettings requires
            // to be present.
            DefineSettings(new EquipSettingParam(241019, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));

            // The list keys "0" to "5" are the same strings GetTableFieldSettings switches on to
            // choose the energy unit.
            var pcode6 = DefineSettings(new EquipSettingParam(241022, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            pcode6.values.Add("0", "ккал");
            pcode6.values.Add("1", "Мкал");
            pcode6.values.Add("2", "Гкал");
            pcode6.values.Add("3", "кВт*ч");
            pcode6.values.Add("4", "МВт*ч");
            pcode6.values.Add("5", "ГДж");

            // Uses the same key scheme as UnitCode6, but the shown code never reads UnitCode7 to
            // pick a unit.
            var pcode7 = DefineSettings(new EquipSettingParam(241023, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            pcode7.values.Add("0", "ккал/ч");
            pcode7.values.Add("1", "Мкал/ч");
            pcode7.values.Add("2", "Гкал/ч");
            pcode7.values.Add("3", "кВт");
            pcode7.values.Add("4", "МВт");
            pcode7.values.Add("5", "ГДж/ч");

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // The single system with id 1; every system-level parameter and every channel below is
            // attached to it.
            var ts = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(ts);

            // Time is defined without a measure system, so it is not bound to the "ТС" system.
            DefineMeasureParam(new MeasureParam("Time", 241002, new[] { CommonParamEnum.DateTime }));

            DefineMeasureParam(new MeasureParam(ts, "G", 241048, new[] { CommonParamGroupEnum.ExpenseVolumeSystem }));
            DefineMeasureParam(new MeasureParam(ts, "N", 241045, new[] { CommonParamGroupEnum.ThermalPowerSystem }));
            DefineMeasureParam(new MeasureParam(ts, "Qтепл", 241046, new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            DefineMeasureParam(new MeasureParam(ts, "Qхол", 241055, new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            DefineMeasureParam(new MeasureParam(ts, "Tнорм", 241054, new[] { CommonParamGroupEnum.TimeWork }));
            DefineMeasureParam(new MeasureParam(ts, "Tош", 241012, new[] { CommonParamGroupEnum.TimeIdle }));

            var mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);
            // tParamIds is indexed by chNo - 1 and vimpParamIds by chNo - 3, so the loop ranges
            // below must stay in step with these array lengths.
            var vParamId = 241047;
            var tParamIds = new[] { 241042, 241043 };
            var vimpParamIds = new[] { 241056, 241057, 241058, 241059 };

            // Pipe channels 1 and 2 both get a temperature; only channel 1 gets a volume, because
            // of the chNo <= 1 test. For example, chNo 2 gives "t2" with id 241043 and no V2.
            for (var chNo = 1; chNo <= 2; chNo++)
            {
                var c = new MeasureChannel(mcGroup, chNo, String.Format("Канал_{0}", chNo), ts,
                    new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
                DefineMeasureChannel(c);

                if (chNo <= 1)
                {
                    DefineMeasureParam(new MeasureParam(c, String.Format("V{0}", chNo), vParamId, new[] { CommonParamEnum.Volume }));
                }
                DefineMeasureParam(new MeasureParam(c, String.Format("t{0}", chNo), tParamIds[chNo - 1], new[] { CommonParamEnum.Temperature }));
            }
            // Channels 3 to 6 become pulse inputs numbered 1 to 4. For example, chNo 5 gives
            // channel "Имп_вход_3" and parameter "Vимп3" with id vimpParamIds[2], which is 241058.
            for (int chNo = 3; chNo <= 6; ++chNo)
            {
                var c = new MeasureChannel(mcGroup, chNo, String.Format("Имп_вход_{0}", chNo - 2), ts,
                    new[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
                DefineMeasureChannel(c);
                DefineMeasureParam(new MeasureParam(c, String.Format("Vимп{0}", chNo - 2), vimpParamIds[chNo - 3], new[] { CommonParamEnum.Volume }));
            }

            // These three table ids are the ones OnDefineTable recognises. Any other table gets no
            // fields from this class.
            DefineTable(new TableInfo(241060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            DefineTable(new TableInfo(241061, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0), null, null);
            DefineTable(new TableInfo(241062, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0), null, null);
        }

        /// <summary>
        /// Only the exact string "318" maps to group 0. Null, whitespace and every other version
        /// give -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            switch (version)
            {
                case "318":
                    return 0;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Each response is parsed and only its first value is kept. Unknown ParamIds are ignored,
        /// and a later response with the same id overwrites an earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var rd = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 241000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;

                    case 241001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;

                    case 241005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rd.Values[0];
                        break;

                    case 241019:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0];
                        break;

                    case 241022:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = rd.Values[0];
                        break;

                    case 241023:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = rd.Values[0];
                        break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var ret = EquipSettingsCheckResultEnum.Ok;

            // Flags are combined with OR, so a bad version and missing unit codes can be reported
            // together. For example, version "318" with UnitCode6 null yields NoSettings only.
            var verGroup = OnGetVersionGroup(equipSettings.Version);
            if (verGroup == -1)
                ret |= EquipSettingsCheckResultEnum.NoVersion;

            // Builds the keys "UnitCode5" to "UnitCode7". Any one of them being null is enough to
            // set NoSettings.
            for (var key = 5; key <= 7; key++)
            {
                if (equipSettings["UnitCode" + key] == null)
                    ret |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return ret;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var paramId = args.Table.ParamId;
            if (new[] { 241060, 241061, 241062 }.Contains(paramId))
            {
                // Time is added as a plain field. It is read as a DateTime with a device length of
                // 6.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                // Accumulating quantities (energies, V1, Tнорм and the pulse counters) go through
                // DefineMakeDelta, each with a ZeroValue_ constant. The temperatures t1 and t2
                // below are added directly with Fields.Add.
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
                // MeasureParams["t1"] and ["t2"] exist because the constructor defined both pipe
                // channels. "V1" is the only pipe volume the constructor defined.
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                // Raw pulse-input column read from the device. It has no measure parameter and
                // carries the name that OnMakePresentRowBegin searches for.
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                // Vимп fields have no real-device type, so nothing is read for them.
                // OnMakePresentRowBegin copies their values from the Имп_вход_ column with the
                // same trailing number.
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                    ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                    ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                    ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                args.DefineMakeDelta(
                    new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                    ZeroValue_100_000);
            }
        }

        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields whose unit group is ThermalEnergy, here Qтепл and Qхол, get a unit from
            // UnitCode6. For example, code "2" gives GigaCalorie.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings["UnitCode6"])
                {
                    case "0":
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);

                    case "1":
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);

                    case "2":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);

                    case "3":
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);

                    case "4":
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);

                    case "5":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }

            // Returned for non-energy fields, and also when UnitCode6 is missing or not one of "0"
            // to "5".
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // With no table, the row is left untouched.
            if (args.Table != null)
            {
                // Keeps computed fields only: no device type, no StoreNatural and no
                // TotalFieldPostfix ending. The Vимп1 to Vимп4 fields defined above meet these
                // tests.
                var vFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value);
                foreach (var vf in vFields)
                {
                    // Takes the trailing digits of the name. For example, "Vимп3" gives "3".
                    var chPostfix = Regex.Match(vf.Field.Name, @"\d+$").Value;
                    // Only Volume-group fields are handled; fields in any other unit group keep
                    // their value.
                    switch (vf.Settings.MeasureUnitGroup.Type)
                    {
                        case MeasureUnitGroupTypeEnum.Volume:
                            // Finds the first "Имп_вход_" column whose name ends with the same
                            // digits. For example, "3" matches "Имп_вход_3".
                            var vImpFr = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_"))
                                .FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                            // When no matching column exists or its value is null, the volume
                            // field keeps whatever value it already had.
                            if (vImpFr != null && vImpFr.Value != null)
                            {
                                vf.Value = (double)vImpFr.Value;
                            }
                            break;
                    }
                }
            }
        }
    }
}
