/*
 * Describes one device type: the constructor registers its settings, two thermal systems, four
 * channels and three archive tables, and the overrides then read settings, lay out archive rows,
 * adjust those rows and name events. Setting responses fill the EquipSettingsInfo whose UnitCode
 * values OnCheckEquipSettings requires and OnMakePresentRowBegin later parses as pulse weights to
 * turn hourly pulse counts into volumes. OnDefineTable supplies the field names T1–T4, Вход1–4,
 * V1–V4 and Err1/Err2 that row processing looks up by string, so renaming a field means renaming
 * it in both places. Bit 0 of Err1/Err2, set on a bad temperature reading, is the bit
 * OnGetEquipEvents names as a temperature sensor failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_7KT_442_old : EquipTypeInfo_7KT_Base
    {
        /// <summary>
        /// Param ids of the three archive tables; OnDefineTable and OnMakePresentRowBegin switch on
        /// these same values, so each must stay equal to the id passed to DefineTable.
        /// </summary>
        private const int HourlyArchive = 303059;
        private const int DailyArchive = 303060;
        private const int MonthlyArchive = 303061;
        /// <summary>
        /// Temperatures that mark a channel pair as failed in OnMakePresentRowBegin once the raw
        /// reading is divided by 100; a raw 0 and a raw -10000 both trip the check.
        /// </summary>
        private const double ZeroDegreesError = 0;
        private const double MinusHundredDegreesError = -100;

        public EquipTypeInfo_7KT_442_old(EquipTypeInfoSettings settings) : base(settings)
        {
            // Version and ExtendedVersion are marked read-only, while SerialNumber and the four
            // UnitCode settings stay writable; these ids are the ParamId values
            // OnProcessEquipSettingResponses switches on.
            DefineSettings(
                new EquipSettingParam(303001, EquipSettingParamPurposeEnum.All, "Version", @"Версия архива",
                    EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            DefineSettings(
                new EquipSettingParam(303003, EquipSettingParamPurposeEnum.All, "ExtendedVersion", @"Версия прибора",
                    EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            DefineSettings(new EquipSettingParam(303002, EquipSettingParamPurposeEnum.All, "SerialNumber",
                @"Заводской номер прибора"));
            // UnitCode1–4 hold per-input pulse weights as strings; OnMakePresentRowBegin parses
            // them to doubles, so a value that does not parse leaves the matching hourly volume
            // null.
            DefineSettings(new EquipSettingParam(303007, EquipSettingParamPurposeEnum.All, "UnitCode1",
                @"Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(303008, EquipSettingParamPurposeEnum.All, "UnitCode2",
                @"Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(303009, EquipSettingParamPurposeEnum.All, "UnitCode3",
                @"Вес импульса 3", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(303010, EquipSettingParamPurposeEnum.All, "UnitCode4",
                @"Вес импульса 4", EquipSettingParamValueTypeEnum.String));

            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;

            // Device-wide parameters that belong to no measure system or channel, hence the null
            // owner.
            DefineMeasureParam(
                new MeasureParam(@"Time", 303011, CommonParamEnum.DateTime));
            DefineMeasureParam(
                new MeasureParam(null, @"Tраб", 303012, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(
                new MeasureParam(null, @"Уст_хв", 303006, CommonParamEnum.TemperatureColdWater));
            // Indexed by system number minus one, so system 1 takes 303033/303053 and system 2
            // takes 303034/303054.
            int[] idsF = { 303033, 303034 };
            int[] idsE = { 303053, 303054 };

            for (int iMsm = 1; iMsm <= 2; iMsm++)
            {
                var ms = new MeasureSystem(iMsm, $"ТВ {iMsm}");
                DefineMeasureSystem(ms);
                DefineMeasureParam(
                    new MeasureParam(ms, $"F{iMsm}", idsF[iMsm - 1], CommonParamGroupEnum.ThermalPowerSystem));
                DefineMeasureParam(new MeasureParam(ms, $"E{iMsm}", idsE[iMsm - 1],
                    CommonParamGroupEnum.ThermalEnergyConsumed));
                // Each system gets a binary status word Err1 or Err2 and an event group of the
                // same name; the parameter must be defined first because the group looks it up in
                // MeasureParams by that name.
                DefineMeasureParam(
                    new MeasureParam(ms, $"Err{iMsm}", false, StatusWordFormatEnum.Binary,
                        CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[$"Err{iMsm}"],
                    new EquipEventGroup($"Err{iMsm}", BitNumberStyleEnum.BitNumber));
            }

            var chGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chGroup);
            // All id arrays are indexed by channel number minus one; idsP has only two entries
            // because pressure is defined for channels 1 and 2 only.
            var idsUCode = new[] { 303007, 303008, 303009, 303010 };
            var idsH = new[] { 303023, 303024, 303025, 303026 };
            var idsQ = new[] { 303027, 303028, 303029, 303030 };
            var idsP = new[] { 303031, 303032 };
            var idsV = new[] { 303049, 303050, 303051, 303052 };
            var idsM = new[] { 303055, 303056, 303057, 303058 };
            for (var iCh = 1; iCh <= 4; iCh++)
            {
                // Each of the four channels is offered the same six scheme channel types.
                var ch = new MeasureChannel(chGroup, iCh, $"Канал {iCh}", new[]
                {
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill
                });
                DefineMeasureChannel(ch);
                DefineMeasureParam(
                    new MeasureParam(ch, $"M{iCh}", idsM[iCh - 1], CommonParamEnum.Weight));
                DefineMeasureParam(
                    new MeasureParam(ch, $"Q{iCh}", idsQ[iCh - 1],
                        CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(
                    new MeasureParam(ch, $"V{iCh}", idsV[iCh - 1],
                        CommonParamEnum.Volume));
                DefineMeasureParam(
                    new MeasureParam(ch, $"T{iCh}", idsH[iCh - 1], CommonParamEnum.Temperature));
                // Уст_L reuses the ids 303007–303010 of the UnitCode settings defined above.
                DefineMeasureParam(
                    new MeasureParam(ch, $"Уст_L{iCh}", idsUCode[iCh - 1]));
                if (iCh <= 2)
                {
                    DefineMeasureParam(
                        new MeasureParam(ch, $"P{iCh}", idsP[iCh - 1],
                            CommonParamEnum.Pressure));
                }
            }

            // The Hour, Day and Month tables are keyed by the archive constants that OnDefineTable
            // matches to pick each layout.
            DefineTable(new TableInfo(HourlyArchive, ArchiveTypeEnum.Hour, 1128));
            DefineTable(new TableInfo(DailyArchive, ArchiveTypeEnum.Day, 62));
            DefineTable(new TableInfo(MonthlyArchive, ArchiveTypeEnum.Month, 12));
        }

        /// <summary>
        /// Copies the first parsed value of each response into the matching setting; SerialNumber
        /// goes to TempData rather than the settings themselves, and responses with any other
        /// ParamId are ignored. A later response with the same id overwrites an earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var data = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 303001:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 303003:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = data.Values[0];
                        break;
                    case 303002:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 303007:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 303008:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                    case 303009:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break;
                    case 303010:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Flags accumulate by bitwise OR starting from Ok, so one call can report both NoVersion
        /// and NoSettings; for example Version "1", ExtendedVersion set and UnitCode3 null yields
        /// just NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            for (var i = 1; i <= 4; i++)
            {
                // Any one of the four pulse weights missing is enough, since hourly row processing
                // needs the weight of each input.
                if (equipSettings["UnitCode" + i] is null) result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            if (equipSettings["ExtendedVersion"] is null) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }

        /// <summary>
        /// Only the exact string "1" maps to group 0; null, whitespace and anything else, including
        /// " 1" or "1.0", give -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            if (version == "1") return 0;
            return -1;
        }

        /// <summary>
        /// Adds the field layout for the archive being defined; ids other than the three constants
        /// get no fields. In each RealDeviceDataType the second argument reads as a byte width and
        /// the third as an offset, since every offset is the previous one plus its width: hourly
        /// rows hold a 2-byte time, 2-byte T1–T4 at 2 to 8, 1-byte P1/P2 at 10 and 11, 2-byte
        /// Вход1–4 at 12 to 18 and 3-byte E1/E2 at 20 and 23.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case HourlyArchive:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2)));

                    // Temperatures are stored as hundredths, so the Divide 100 conversion turns a
                    // raw 2350 into 23.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 8)));

                    // Pressures are single bytes in tenths: a raw 64 becomes 6.4.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure,
                        new ConvertInfo(ConvertTypeEnum.Divide, 10.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure,
                        new ConvertInfo(ConvertTypeEnum.Divide, 10.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(byte), 1, 11)));

                    // Вход1–4 are raw pulse counts read from the device, each paired with a V
                    // field that has no device bytes; OnMakePresentRowBegin fills that V field
                    // from the count times the channel's UnitCode weight.
                    args.DefineMakeTotal(new TableFieldInfo("Вход1", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 12)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo("Вход2", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo("Вход3", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 16)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo("Вход4", TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 18)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1",
                        MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 3, 20)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E2"], "E2",
                        MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 3, 23)));

                    // Err1/Err2 have no device bytes either; their value comes only from the
                    // temperature check in OnMakePresentRowBegin.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.None, TableFieldDataType.Byte));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.None, TableFieldDataType.Byte));
                    break;
                case DailyArchive:
                    // Daily rows share the hourly layout up to offset 11, then hold V1–V4 and
                    // E1/E2 as 4-byte floats at 12 to 32, so volumes come straight from the device
                    // and need no pulse conversion.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 8)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure,
                        new ConvertInfo(ConvertTypeEnum.Divide, 10.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure,
                        new ConvertInfo(ConvertTypeEnum.Divide, 10.0d), TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(byte), 1, 11)));

                    // Daily and monthly volumes and energies use DefineMakeDelta with a float
                    // maximum, unlike the hourly values built with DefineMakeTotal.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 12)),
                        TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 16)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 20)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 24)), TableIntegratorMaxValue.FloatValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1",
                            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 28)),
                        TableIntegratorMaxValue.FloatValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2",
                            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 32)),
                        TableIntegratorMaxValue.FloatValue);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.None, TableFieldDataType.Byte));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.None, TableFieldDataType.Byte));
                    break;
                case MonthlyArchive:
                    // Monthly rows have only a 1-byte time followed by six 4-byte floats at
                    // offsets 1 to 21, with no temperatures, pressures or Err fields.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 1)));

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 1)),
                        TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 5)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 9)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 13)), TableIntegratorMaxValue.FloatValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1",
                            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 17)),
                        TableIntegratorMaxValue.FloatValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2",
                            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 21)),
                        TableIntegratorMaxValue.FloatValue);
                    break;
            }
        }

        /// <summary>
        /// Makes two passes over the row: first hourly volumes are computed from pulse inputs, then
        /// hourly and daily rows get a temperature check that may set the Err fields.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table.ParamId == HourlyArchive)
            {
                // Selects fields with neither device bytes nor StoreNatural, skipping total and
                // Err fields; in the hourly layout that leaves V1–V4.
                foreach (var f in args
                    .Fields
                    .Where(f => f.Value.Field.DataTypeRealDevice == null &&
                                f.Value.Field.StoreNatural == null &&
                                !f.Value.Field.Name.EndsWith(TotalFieldPostfix) &&
                                !f.Value.Field.Name.StartsWith("Err"))
                    .Select(f=>f.Value))
                {
                    // The first run of digits in the name is the channel number, e.g. "V3" gives
                    // "3", which then selects both the Вход field and the UnitCode setting.
                    var chPostfix = Regex.Match(f.Field.Name, @"\d+").Value;
                    var i = args
                        .Fields
                        .Values
                        .Where(c => c.Field.Name.StartsWith("Вход"))
                        .FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                    // When no matching input exists or its value is null, the V field keeps
                    // whatever value it already had.
                    if (i != null && i.Value != null)
                    {
                        if (StringHelper.TryStringToDouble(args.EquipSettings["UnitCode" + chPostfix],
                            out var value))
                        {
                            // E.g. Вход3 = 250 pulses with UnitCode3 "0.01" gives V3 = 2.5.
                            f.Value = ((double)i.Value * value);
                        }
                        else
                        {
                            f.Value = null;
                        }
                    }
                }
            }

            // Only the hourly and daily layouts define T1–T4 and Err1/Err2, so the monthly table
            // is left out here.
            if ((args.Table.ParamId == HourlyArchive || args.Table.ParamId == DailyArchive))
            {
                // Both checks share status and only bit 0 is ever set, so Err1 and Err2 receive
                // the same value when set; each is left untouched when its pair passes.
                byte status = 0;

                if (args.Fields["T1"].Value != null && args.Fields["T2"].Value != null)
                {
                    // Values here are still raw hundredths, hence the division; either temperature
                    // of the pair being exactly 0 or exactly -100 degrees marks the first system
                    // as failed.
                    if (Convert.ToDouble(args.Fields["T1"].Value) / 100.0d == ZeroDegreesError ||
                        Convert.ToDouble(args.Fields["T2"].Value) / 100.0d == ZeroDegreesError || Convert.ToDouble(args.Fields["T1"].Value) / 100.0d == MinusHundredDegreesError ||
                        Convert.ToDouble(args.Fields["T2"].Value) / 100.0d == MinusHundredDegreesError)
                    {
                        status = SystemMessageHelper.SetBit(status, 0, true);
                        args.Fields["Err1"].Value = status;
                    }
                }

                // Same test for the second system with T3 and T4; it runs whether or not the first
                // pair failed.
                if (args.Fields["T3"].Value != null && args.Fields["T4"].Value != null)
                {
                    if (Convert.ToDouble(args.Fields["T3"].Value) / 100.0d == ZeroDegreesError ||
                        Convert.ToDouble(args.Fields["T4"].Value) / 100.0d == ZeroDegreesError || Convert.ToDouble(args.Fields["T3"].Value) / 100.0d == MinusHundredDegreesError ||
                        Convert.ToDouble(args.Fields["T4"].Value) / 100.0d == MinusHundredDegreesError)
                    {
                        status = SystemMessageHelper.SetBit(status, 0, true);
                        args.Fields["Err2"].Value = status;
                    }
                }
            }
        }

        /// <summary>
        /// Gives bit 0 of every group whose name starts with Err the meaning of a temperature
        /// sensor failure, matching the bit set in OnMakePresentRowBegin.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Err"))
            {
                args.DefineEquipEvent(0, "Terr отказ датчика температуры")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
            }
        }

        /// <summary>
        /// Maps the codes of param 303005 to heat formulas. Apart from 41, the units digit picks
        /// the Q1 formula over channels 1 and 2 (1, 2, 3, 5 or 6) and the tens digit applies the
        /// same pattern to channels 3 and 4 for Q2, with tens 0 meaning no Q2; for example 23 gives
        /// Q1=G2(h1-h2) and Q2=G3(h3-h4).
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Code 41 alone is a single three-term formula over G1, G2 and G3 instead of a Q1/Q2
            // pair.
            args.Define(303005).DefineValues((1, "Q1=G1(h1-hхв) – G2(h2-hхв)"), (2, "Q1=G1(h1-h2)"),
                (3, "Q1=G2(h1-h2)"), (5, "Q1=(G1-G2) (h1-hхв)"), (6, "Q1=G1(h1-hхв)"),
                (11, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"), (12, "Q1=G1(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                (13, "Q1=G2(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"), (15, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                (16, "Q1=G1(h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"), (21, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-h4)"),
                (22, "Q1=G1(h1-h2); Q2=G3(h3-h4)"), (23, "Q1=G2(h1-h2); Q2=G3(h3-h4)"),
                (25, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-h4)"), (26, "Q1=G1(h1-hхв); Q2=G3(h3-h4)"),
                (31, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G4(h3-h4)"), (32, "Q1=G1(h1-h2); Q2=G4(h3-h4)"),
                (33, "Q1=G2(h1-h2); Q2=G4(h3-h4)"), (35, "Q1=(G1-G2) (h1-hхв); Q2=G4(h3-h4)"),
                (36, "Q1=G1(h1-hхв); Q2=G4(h3-h4)"), (51, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=(G3-G4) (h3-hхв)"),
                (52, "Q1=G1(h1-h2); Q2=(G3-G4) (h3-hхв)"), (53, "Q1=G2(h1-h2); Q2=(G3-G4) (h3-hхв)"),
                (55, "Q1=(G1-G2) (h1-hхв); Q2=(G3-G4) (h3-hхв)"),
                (56, "Q1=G1(h1-hхв); Q2=(G3-G4) (h3-hхв)"), (61, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв)"),
                (62, "Q1=G1(h1-h2); Q2=G3(h3-hхв)"), (63, "Q1=G2(h1-h2); Q2=G3(h3-hхв)"),
                (65, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв)"), (66, "Q1=G1(h1-hхв); Q2=G3(h3-hхв)"),
                (41, "Q1=G1*h1-G2*h2-G3*h3"));
        }
    }
}
