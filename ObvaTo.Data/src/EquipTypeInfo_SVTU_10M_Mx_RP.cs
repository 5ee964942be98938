/*
 * Describes this SVTU-10M device type to the rest of the program. The constructor registers
 * readable settings, measured parameters for six channels, five status-word event groups and two
 * time-keyed archives. The overrides then serve the later stages. Device replies are stored by
 * OnProcessEquipSettingResponses and checked by OnCheckEquipSettings, and the stored UnitCode2
 * picks the display units for pressure and energy columns. Archive columns are laid out in
 * OnDefineTable, raw row values are adjusted in OnMakePresentRowBegin, and archived error words
 * are turned into event numbers that match those built by GetNumBit. Parameter and setting names
 * are the keys shared by all these steps, so every lookup by name must match a definition made in
 * the constructor.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{

    public class EquipTypeInfo_SVTU_10M_Mx_RP : EquipTypeInfo_SVTU_10M_Base
    {
        /// <summary>
        /// These are the parameter ids of the hourly and daily archives. They also serve as the
        /// table ids that OnDefineTable and OnMakePresentRowBegin switch on.
        /// </summary>
        const int Archive_Hour = 299060;
        const int Archive_Day = 299061;

        public EquipTypeInfo_SVTU_10M_Mx_RP(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The identifying settings are read-only. Their ids are the ones
            // OnProcessEquipSettingResponses matches when it stores device replies, so changing an
            // id here needs the matching case changed there.
            this.DefineSettings(new EquipSettingParam(311000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор типа устройства")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(299002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(299054, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Номер версии")).ReadOnly = true;

            // UnitCode1 and UnitCode2 are list settings whose values are the strings "0" and "1".
            // GetTableFieldSettings compares UnitCode2 against exactly these strings.
            var unitCode1 = this.DefineSettings(new EquipSettingParam(299039, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Наличие второго канала расхода", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("0", "Нет");
            unitCode1.values.Add("1", "Есть");

            var unitCode2 = this.DefineSettings(new EquipSettingParam(299011, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Система единиц", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("0", "СГС");
            unitCode2.values.Add("1", "СИ");
            // UnitCode3 is read-only and has no value list, yet OnCheckEquipSettings still
            // requires it to be present.
            this.DefineSettings(new EquipSettingParam(299057, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вариант исполнения")).ReadOnly = true;

            this.SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;

            // Each array is indexed by channel number minus one, so channel 2 reads index 1.
            // paramIds_t therefore needs six entries for channels 1 to 6, while the other arrays
            // serve only channels 1 and 2.
            var paramIds_t = new int[] { 299003, 299004, 299005, 299006, 299007, 299008 };
            var paramIds_V = new int[] { 299014, 299017 };
            var paramIds_M = new int[] { 299015, 299018 };
            var paramIds_P = new int[] { 299009, 299010 };
            var paramIds_W = new int[] { 299016, 299019 };
            var paramIds_Qv = new int[] { 299012, 299013 };
            var paramIds_Qm = new int[] { 299020, 299021 };
            var paramIds_Tch = new int[] { 299026, 299027 };

            // The device clock parameter is attached to neither a channel nor the measuring
            // system.
            this.DefineMeasureParam(new MeasureParam("Time", 299001, CommonParamEnum.DateTime));

            // A single measuring system with id 1 and a single channel group with id 1 hold all
            // the channels and system-wide parameters below.
            var ms = new MeasureSystem(1, string.Format("ТС"));
            this.DefineMeasureSystem(ms);

            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            this.DefineMeasureChannelGroup(mcg);

            // Channels 1 and 2 get the full flow set, with names such as t1, V1 and M1 through
            // Pконст1. The numeric suffix is always the channel number, and OnDefineTable relies
            // on this when it looks up M1, P2, Tош_кан1 and the like.
            for (int i = 1; i <= 2; i++)
            {
                var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), null, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill });
                this.DefineMeasureChannel(mc);

                this.DefineMeasureParam(new MeasureParam(mc, "t" + i.ToString(), paramIds_t[i - 1], CommonParamEnum.Temperature));
                this.DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString(), paramIds_V[i - 1], CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(mc, "M" + i.ToString(), paramIds_M[i - 1], CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString(), paramIds_P[i - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(mc, "Qv" + i.ToString(), paramIds_Qv[i - 1], CommonParamEnum.ExpenseVolume));
                this.DefineMeasureParam(new MeasureParam(mc, "Qm" + i.ToString(), paramIds_Qm[i - 1], CommonParamEnum.ExpenseWeight));

                this.DefineMeasureParam(new MeasureParam(mc, "Траб" + i.ToString(), paramIds_Tch[i - 1], CommonParamEnum.TimeWork));
                // These two parameters are created without a device parameter id, unlike the ones
                // above them.
                this.DefineMeasureParam(new MeasureParam(mc, "Tош_кан" + i.ToString(), CommonParamEnum.TimeNS));
                this.DefineMeasureParam(new MeasureParam(mc, "Pконст" + i.ToString(), CommonParamEnum.Pressure));
            }

            // Channels 3 to 6 carry only a temperature, t3 to t6, taken from the upper four
            // entries of paramIds_t.
            for (int i = 3; i <= 6; i++)
            {
                var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), null, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill });
                this.DefineMeasureChannel(mc);

                this.DefineMeasureParam(new MeasureParam("t" + i.ToString(), paramIds_t[i-1], CommonParamEnum.Temperature));
            }

            // The energies and system-wide counters are attached to the measuring system rather
            // than a channel. W1 and W2 are classified by a parameter group rather than a single
            // parameter kind.
            this.DefineMeasureParam(new MeasureParam(ms, "W1", paramIds_W[0], CommonParamGroupEnum.ThermalEnergyConsumed));
            this.DefineMeasureParam(new MeasureParam(ms, "W2", paramIds_W[1], CommonParamGroupEnum.ThermalEnergyConsumed));

            this.DefineMeasureParam(new MeasureParam(ms, "Tвкл", 299024, CommonParamEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam(ms, "Tраб", CommonParamEnum.TimeWork));
            // Each of the five status words Ош1 to Ош5 gets a companion time, Tош1 to Tош5, and an
            // event group. The status word must be defined before the event group, because the
            // group definition fetches it back from MeasureParams by name.
            for (int i = 1; i <= 5; i++)
            {
                this.DefineMeasureParam(new MeasureParam(ms, "Tош" + i.ToString(), CommonParamEnum.TimeNS));
                this.DefineMeasureParam(new MeasureParam(ms, "Ош" + i.ToString(), CommonParamEnum.StatusWord));
                // The group name keeps the Ош prefix that OnGetEquipGroupValues and
                // OnGetEquipEvents test for, so renaming it would detach the group from its
                // events.
                this.DefineEquipEventGroup(this.MeasureParams["Ош"+i.ToString()], new EquipEventGroup("Ош" + i.ToString(), BitNumberStyleEnum.BitNumber));
            }
            this.DefineMeasureParam(new MeasureParam(ms, "tхв", CommonParamEnum.TemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam(ms, "tгвс", CommonParamEnum.Temperature));

            // Both archives are keyed by time. Their field lists are filled later by
            // OnDefineTable, which chooses the layout by the id passed here.
            this.DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1680, 0), null, null);
            this.DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0), null, null);
        }

        /// <summary>
        /// Problems are OR-ed into one flag set that starts at Ok, so several can be reported
        /// together. A missing Version and a missing SoftwareVersion raise the same NoVersion flag,
        /// so either one alone sets it.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var lret = EquipSettingsCheckResultEnum.Ok;

            // The base version group is -1 only when the version string is null, empty or
            // whitespace.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                lret |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["SoftwareVersion"] == null)
                lret |= EquipSettingsCheckResultEnum.NoVersion;

            // Any one of the three unit codes being absent raises NoSettings, and UnitCode3 counts
            // even though it is read-only.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
                lret |= EquipSettingsCheckResultEnum.NoSettings;

            return lret;
        }

        /// <summary>
        /// Copies the first returned value of each known reply into the settings, under the same
        /// name the constructor used, so later checks and unit lookups find it. Replies with any
        /// other id are skipped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var resp = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 311000: esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; break;
                    // The serial number goes into TempData rather than into the settings entries
                    // that the other cases write.
                    case 299002: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0]; break;
                    case 299039: esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0]; break;
                    case 299011: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; break;
                    case 299054: esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = resp.Values[0]; break;
                    case 299057: esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Builds the column list for each archive. Fields added through DefineMakeTotal are
        /// registered for totals, status words are added as event pairs, and everything else is a
        /// plain column. Every name passed to MeasureParams must already have been defined in the
        /// constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case Archive_Hour:
                    {
                        // Time comes first, then the masses, the six temperatures, the cold-water
                        // temperature, the energies and the operating times.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        for (int i = 1; i <= 6; i++)
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        // Each error time Tош, in seconds, is followed by its status word typed
                        // UInt16. OnGetEquipGroupValues expects exactly this type when it reads
                        // archived status words.
                        for (int i = 1; i <= 5; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tош" + i.ToString()], "Tош" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Ош" + i.ToString()], "Ош" + i.ToString(), TableFieldDataType.UInt16));
                        }
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;

                // The daily layout has the same columns as the hourly one, but P1 and P2 come
                // before the error block and tгвс comes after it.
                case Archive_Day:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        for (int i = 1; i <= 6; i++)
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош_кан1"], "Tош_кан1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош_кан2"], "Tош_кан2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        for (int i = 1; i <= 5; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tош" + i.ToString()], "Tош" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Ош" + i.ToString()], "Ош" + i.ToString(), TableFieldDataType.UInt16));
                        }
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pконст1"], "Pконст1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pконст2"], "Pконст2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    }
                    break;
            }
        }

        /// <summary>
        /// Pressure and thermal-energy columns take their display unit from UnitCode2: "0" gives
        /// kgf/cm² and Gcal, and "1" gives MPa and GJ. Any other value, a missing setting, or a
        /// column without a unit group falls through and returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "1": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adjusts raw archive row values before they are presented, skipping any field whose value
        /// is null.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            for (int i = 1; i <= 6; i++)
            {
                // Each temperature t1 to t6 is shifted down by 50, so a stored 120 becomes 70. The
                // cast assumes a double, which matches the column type declared in OnDefineTable.
                if (args.Fields["t" + i.ToString()].Value != null)
                    args.Fields["t" + i.ToString()].Value = (double)args.Fields["t" + i.ToString()].Value - 50;
            }
            // Only the daily archive doubles the error times Tош1 to Tош5, so a stored 30 becomes
            // 60. Hourly values are left as read.
            if (args.Table.ParamId == Archive_Day)
            {
                for (int i = 1; i <= 5; i++)
                {
                    if (args.Fields["Tош" + i.ToString()].Value != null)
                        args.Fields["Tош" + i.ToString()].Value = (double)args.Fields["Tош" + i.ToString()].Value * 2;
                }
            }
        }

        /// <summary>
        /// Only archived values of the Ош groups are handled, never current ones. A UInt16 of zero,
        /// a value of any other type, or any other group yields null, meaning no event.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (!isCurrentValue && equipEventGroup.Name.StartsWith("Ош"))
            {
                if (val is System.UInt16 u16)
                {
                    if (u16 > 0)
                    {
                        var set = new SortedSet<int>();
                        // Masking with 0xfff keeps the low 12 bits and drops the 4096 multiples,
                        // leaving group, code and channel as GetNumBit builds them. For example,
                        // 4402 is 4096 + 306, so it becomes 306, the number of the ДТ2
                        // short-circuit event. The result is one event number, not a set of bit
                        // positions.
                        set.Add(u16 & 0xfff);
                        return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(set));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// All five Ош groups share the same event catalogue. Each event number comes from
        /// GetNumBit; for example, group 2, code 2, channel 1 gives 512 + 32 + 1 = 545.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Ош"))
            {
                args.DefineEquipEvent(this.GetNumBit(0, 1, 0), "Ошибка блока измерителя расхода");
                args.DefineEquipEvent(this.GetNumBit(0, 2, 0), "Ошибка АЦП");
                args.DefineEquipEvent(this.GetNumBit(0, 3, 0), "Ошибка связи с МДМ");
                args.DefineEquipEvent(this.GetNumBit(1, 1, 0), "Обрыв одного или нескольких ДТ из линейки ДТ1...ДТ3");
                args.DefineEquipEvent(this.GetNumBit(1, 2, 0), "Обрыв одного или нескольких ДТ из линейки ДТ4...ДТ6");
                // The per-sensor events number ДТ1 to ДТ6 as channels 1 to 6. The later
                // two-channel events use 0 for the first channel and 1 for the second.
                args.DefineEquipEvent(this.GetNumBit(1, 3, 1), "Замыкание ДТ1");
                args.DefineEquipEvent(this.GetNumBit(1, 3, 2), "Замыкание ДТ2");
                args.DefineEquipEvent(this.GetNumBit(1, 3, 3), "Замыкание ДТ3");
                args.DefineEquipEvent(this.GetNumBit(1, 3, 4), "Замыкание ДТ4");
                args.DefineEquipEvent(this.GetNumBit(1, 3, 5), "Замыкание ДТ5");
                args.DefineEquipEvent(this.GetNumBit(1, 3, 6), "Замыкание ДТ6");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 1), "Неисправен ДТ1");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 2), "Неисправен ДТ2");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 3), "Неисправен ДТ3");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 4), "Неисправен ДТ4");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 5), "Неисправен ДТ5");
                args.DefineEquipEvent(this.GetNumBit(1, 4, 6), "Неисправен ДТ6");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 1), "Ошибка коэффициентов ДТ1");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 2), "Ошибка коэффициентов ДТ2");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 3), "Ошибка коэффициентов ДТ3");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 4), "Ошибка коэффициентов ДТ4");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 5), "Ошибка коэффициентов ДТ5");
                args.DefineEquipEvent(this.GetNumBit(1, 5, 6), "Ошибка коэффициентов ДТ6");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 1), "ДТ1 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 2), "ДТ2 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 3), "ДТ3 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 4), "ДТ4 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 5), "ДТ5 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 6, 6), "ДТ6 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 1), "ДТ1 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 2), "ДТ2 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 3), "ДТ3 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 4), "ДТ4 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 5), "ДТ5 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(1, 7, 6), "ДТ6 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(2, 1, 0), "ДД1 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(2, 1, 1), "ДД2 ниже допуска");
                args.DefineEquipEvent(this.GetNumBit(2, 2, 0), "ДД1 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(2, 2, 1), "ДД2 выше допуска");
                args.DefineEquipEvent(this.GetNumBit(3, 1, 0), "Измерение РУ1");
                args.DefineEquipEvent(this.GetNumBit(3, 1, 1), "Измерение РУ2");
                args.DefineEquipEvent(this.GetNumBit(3, 2, 0), "Температура РУ1");
                args.DefineEquipEvent(this.GetNumBit(3, 2, 1), "Температура РУ2");
                args.DefineEquipEvent(this.GetNumBit(3, 3, 0), "Большая скорость в РУ1");
                args.DefineEquipEvent(this.GetNumBit(3, 3, 1), "Большая скорость в РУ2");
                args.DefineEquipEvent(this.GetNumBit(3, 4, 0), "Реверс РУ1");
                args.DefineEquipEvent(this.GetNumBit(3, 4, 1), "Реверс РУ2");
                args.DefineEquipEvent(this.GetNumBit(3, 5, 0), "Расход РУ1 – в диапазоне [0.5Qmin, Qmin]");
                args.DefineEquipEvent(this.GetNumBit(3, 5, 1), "Расход РУ2 – в диапазоне [0.5Qmin, Qmin]");
                args.DefineEquipEvent(this.GetNumBit(3, 6, 0), "Расход РУ1 выше Qmax");
                args.DefineEquipEvent(this.GetNumBit(3, 6, 1), "Расход РУ2 выше Qmax");
                args.DefineEquipEvent(this.GetNumBit(4, 1, 0), "tобр > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(this.GetNumBit(4, 1, 1), "tобр > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(this.GetNumBit(4, 2, 0), "tхв > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(this.GetNumBit(4, 2, 1), "tхв > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(this.GetNumBit(4, 3, 0), "tхв > tобр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(this.GetNumBit(4, 3, 1), "tхв > tобр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(this.GetNumBit(4, 4, 0), "tгвс > tпр + 2.5 ºC в канале 1");
                args.DefineEquipEvent(this.GetNumBit(4, 4, 1), "tгвс > tпр + 2.5 ºC в канале 2");
                args.DefineEquipEvent(this.GetNumBit(4, 5, 0), "(tпр – tобр) в [0; 2.5] ºC в канале 1");
                args.DefineEquipEvent(this.GetNumBit(4, 5, 1), "(tпр – tобр) в [0; 2.5] ºC в канале 2");
                args.DefineEquipEvent(this.GetNumBit(5, 1, 0), "Попадание разности массовых расходов в зону 1");
                args.DefineEquipEvent(this.GetNumBit(5, 2, 0), "Попадание разности массовых расходов в зону 2");
                args.DefineEquipEvent(this.GetNumBit(5, 3, 0), "Попадание разности массовых расходов в зону 3");
            }
        }

        /// <summary>
        /// Puts the group in bits 8 and up, the code in bits 4 to 7 and the channel in bits 0 to 3,
        /// so codes and channels must stay below 16 or they spill into the next part. GetNumBit(4,
        /// 5, 1) is 1024 + 80 + 1 = 1105. The 4096 term from the formula above is left out here,
        /// and the 0xfff mask strips it from archived words.
        /// </summary>
        int GetNumBit(int numGroup, int numCode, int numChannel)
        {
            // Код аварии = 4096 * (код_значения-1) + 256 * номер_группы + 16 * условный_код_события + номер_ПТ
            return 256 * numGroup + 16 * numCode + numChannel;
        }

        /// <summary>
        /// Gives readable labels to the raw values of several device parameters. 299039 and 299042
        /// to 299044 share the Нет/Есть labels, and 299011 and 299045 share the СГС/СИ labels, in
        /// the same order as the UnitCode1 and UnitCode2 lists.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            EquipTypeParamInfoEx.DefineValues(args.Define(299039, 299042, 299043, 299044), "Нет", "Есть");
            EquipTypeParamInfoEx.DefineValues(args.Define(299011, 299045), "СГС", "СИ");
        }

    }

}
