/*
 * Describes one Modbus heat-calculator type. The constructor registers settings, measured
 * parameters for two systems of three channels each, and seven time-keyed archive tables, and the
 * overrides then act on that registry by name. Settings read from the device arrive in
 * OnProcessEquipSettingResponses and are checked by OnCheckEquipSettings. They then drive
 * GetTableFieldSettings (units and decimal scaling) and the contract day. OnDefineTable builds
 * each table's columns from the parameter names made in the constructor, so those names must match
 * exactly in the table, row and event code. When a row is presented, OnMakePresentRowBegin routes
 * the counting input DI into one unit column, folds per-field status copies into the НС1/НС2 words
 * and masks the hour counters; OnGetEquipEvents names the bits of those words.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тепловычислитель ВКТ-7М v3.0
    /// </summary>
    public sealed class EquipTypeInfo_VKT_7M : EquipTypeInfoModbus
    {
        /// <summary>
        /// Order matters here: systems and channels are defined before the params attached to them.
        /// Each status param is defined before its event group, because DefineEquipEventGroup looks
        /// it up in MeasureParams by name.
        /// </summary>
        internal EquipTypeInfo_VKT_7M(EquipTypeInfoSettings settings) : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // Only versions 3.0 and above are offered, matching OnGetVersionGroup, which returns
            // -1 for anything lower.
            EquipSettingParam egParam = this.DefineSettings(new EquipSettingParam(0162000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            egParam.values.Add("3.0", "3.0 и больше");
            this.DefineSettings(new EquipSettingParam(0162001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // An empty ServerVersion makes OnCheckEquipSettings report NoVersion even when Version
            // is valid.
            EquipSettingParam egParam5 = this.DefineSettings(new EquipSettingParam(0162002, EquipSettingParamPurposeEnum.All, null, "ServerVersion", "Версия сервера", EquipSettingParamValueTypeEnum.List));
            egParam5.values.Add("0", "0");
            egParam5.values.Add("1", "1");

            // The keys 0, 1 and 2 are the codes OnProcessEquipSettingResponses derives from the
            // device's unit text. GetTableFieldSettings reads the same code through Units1, so one
            // code picks both the energy and the pressure unit.
            EquipSettingParam egParam9 = this.DefineSettings(new EquipSettingParam(0162003, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии и давления", EquipSettingParamValueTypeEnum.List));
            egParam9.values.Add("0", "Гкал, кгс/см2");
            egParam9.values.Add("1", "ГДж, МПа");
            egParam9.values.Add("2", "МВт*ч, бар");

            // This unnamed setting is only a request target. Its response is a comma-separated
            // list that OnProcessEquipSettingResponses spreads over integer positions from 2
            // upward, in the order t, V1, M1, P, Q1, M2, V2, Q2. That order matches the labels of
            // UnitCode2 to UnitCode9 below and the map in GetTableFieldSettings.
            this.DefineSettings(new EquipSettingParam(0162004, EquipSettingParamPurposeEnum.All, null, "", "Количество знаков после запятой"));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Количество знаков после запятой для t", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Количество знаков после запятой для V по Тв1", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Количество знаков после запятой для M по Тв1", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Количество знаков после запятой для P", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Количество знаков после запятой для Q по Тв1", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Количество знаков после запятой для M по Тв2", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Количество знаков после запятой для V по Тв2", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Количество знаков после запятой для Q по Тв2", EquipSettingParamValueTypeEnum.String));

            // Codes 0 to 2 choose which of DI_E, DI_M or DI_V receives the raw DI value in
            // OnMakePresentRowBegin. Code 3 matches no branch there, so all DI columns of the row
            // stay empty.
            EquipSettingParam egParam36 = this.DefineSettings(new EquipSettingParam(0162005, EquipSettingParamPurposeEnum.Equip, null, "UnitCode11", "Единицы измерения счетного входа DI", EquipSettingParamValueTypeEnum.List));
            egParam36.values.Add("0", "кВт*ч");
            egParam36.values.Add("1", "т");
            egParam36.values.Add("2", "м3");
            egParam36.values.Add("3", "ч");

            // OnCheckEquipSettings requires integer position 12 to hold a day from 1 to 31.
            this.DefineSettings(new EquipSettingParam(0162006, EquipSettingParamPurposeEnum.Equip, null, "UnitCode12", "Дата отчета", EquipSettingParamValueTypeEnum.String));

            // OnProcessEquipSettingResponses stores the archive structure text, but the setting is
            // hidden and read-only in the settings list.
            EquipSettingParam egParam45 = this.DefineSettings(new EquipSettingParam(0162011, EquipSettingParamPurposeEnum.Adapter, null, "ArchiveStruct", "Структура архива", EquipSettingParamValueTypeEnum.String));
            egParam45.Visible = false;
            egParam45.ReadOnly = true;

            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // ContractDay uses the same address as the report-day setting UnitCode12, and
            // OnGetContractTimeInfo reads it back through the settings.
            this.DefineMeasureParam(new MeasureParam("Time", 0162014, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 0162006, CommonParamEnum.ContractDay));
            this.DefineMeasureParam(new MeasureParam("tх", 0162026, CommonParamEnum.TemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam("tа", 0162027, CommonParamEnum.TemperatureOutside));
            // DI_E, DI_M and DI_V have no address of their own; OnMakePresentRowBegin fills one of
            // them per row from the single DI value read at the address below.
            this.DefineMeasureParam(new MeasureParam("DI_E", CommonParamEnum.ElectricEnergyActiveDirect));
            this.DefineMeasureParam(new MeasureParam("DI_M", CommonParamEnum.Weight));
            this.DefineMeasureParam(new MeasureParam("DI_V", CommonParamEnum.Volume));

            // A single address carries DI, so it is declared with all three common meanings; which
            // one applies depends on UnitCode11.
            this.DefineMeasureParam(new MeasureParam("DI", 0162067, CommonParamEnum.ElectricEnergyActiveDirect, CommonParamEnum.Weight, CommonParamEnum.Volume));

            // Both systems share one channel group, so channel numbers 1 to 3 repeat under each
            // system.
            var measureChannelGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(measureChannelGroup);

            // Each array holds one address per system, indexed by system number minus one. The
            // jagged arrays below add a channel index, so t2 of system 2 reads adrsVKT_7_tN[1][1],
            // which is 0162032.
            var adrsVKT_7_MT = new int[] { 0162051, 0162062 };
            var adrsVKT_7_Qo = new int[] { 0162052, 0162063 };
            var adrsVKT_7_Qg = new int[] { 0162053, 0162064 };
            var adrsVKT_7_dT = new int[] { 0162025, 0162036 };
            var adrsVKT_7_TWN = new int[] { 0162054, 0162065 };
            var adrsVKT_7_TOFF = new int[] { 0162055, 0162066 };
            var adrsVKT_7_NS = new int[] { 0162040, 0162041 };

            var adrsVKT_7_tN = new int[][] { new int[] { 0162020, 0162021, 0162022 }, new int[] { 0162031, 0162032, 0162033 } };
            var adrsVKT_7_VN = new int[][] { new int[] { 0162045, 0162046, 0162047 }, new int[] { 0162056, 0162057, 0162058 } };
            var adrsVKT_7_MN = new int[][] { new int[] { 0162048, 0162049, 0162050 }, new int[] { 0162059, 0162060, 0162061 } };
            var adrsVKT_7_PN = new int[][] { new int[] { 0162023, 0162024, 0162043 }, new int[] { 0162034, 0162035, 0162044 } };
            var adrsVKT_7_GN = new int[][] { new int[] { 0162028, 0162029, 0162030 }, new int[] { 0162037, 0162038, 0162039 } };

            // Names built here, such as t1_Тв1 or НС2, are the keys later used by OnDefineTable,
            // OnMakePresentRowBegin and OnGetEquipEvents, so their formats must stay in step.
            for (int ns = 1; ns <= 2; ns++)
            {
                // OnGetEquipEvents finds this system again by the number in its НС group name.
                var measureSystem = new MeasureSystem(ns, $"ТС{ns}");
                this.DefineMeasureSystem(measureSystem);

                // Mass, energies, temperature difference, hour counters and status are held per
                // system, not per channel.
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"Mг_Тв{ns}", adrsVKT_7_MT[ns - 1], CommonParamGroupEnum.WeightConsumed));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"Qо_Тв{ns}", adrsVKT_7_Qo[ns - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"Qг_Тв{ns}", adrsVKT_7_Qg[ns - 1], CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyAtLeak));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"dt_Тв{ns}", adrsVKT_7_dT[ns - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"ВНР_Тв{ns}", adrsVKT_7_TWN[ns - 1], CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"ВОС_Тв{ns}", adrsVKT_7_TOFF[ns - 1], CommonParamGroupEnum.TimeIdle));
                // TНС has no address; it exists so that OnDefineTable can attach table fields to
                // it.
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"TНС_Тв{ns}"));
                // НС_Тв is read from the device and its events number bits with BitNumberPlusOne.
                // The НС word two lines below uses BitNumber, and its bits are those set from
                // VKT_7_NSs and named in OnGetEquipEvents.
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"НС_Тв{ns}", adrsVKT_7_NS[ns - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams[$"НС_Тв{ns}"], new EquipEventGroup($"НС_Тв{ns}", BitNumberStyleEnum.BitNumberPlusOne));
                // НС{ns} has no address; OnMakePresentRowBegin writes its value by merging the
                // status copies of the status tables.
                this.DefineMeasureParam(new MeasureParam(measureSystem, $"НС{ns}", CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams[$"НС{ns}"], new EquipEventGroup($"НС{ns}", BitNumberStyleEnum.BitNumber));

                // Channel numbers must stay 1 to 3, because OnGetEquipEvents indexes the system's
                // channels by exactly those keys.
                for (int channel = 1; channel <= 3; channel++)
                {
                    var measureChannel = new MeasureChannel(measureChannelGroup, channel, $"Канал {channel}", measureSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    this.DefineMeasureChannel(measureChannel);

                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"t{channel}_Тв{ns}", adrsVKT_7_tN[ns - 1][channel - 1], CommonParamEnum.Temperature));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"V{channel}_Тв{ns}", adrsVKT_7_VN[ns - 1][channel - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"M{channel}_Тв{ns}", adrsVKT_7_MN[ns - 1][channel - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"P{channel}_Тв{ns}", adrsVKT_7_PN[ns - 1][channel - 1], CommonParamEnum.Pressure));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"G{channel}_Тв{ns}", adrsVKT_7_GN[ns - 1][channel - 1], CommonParamEnum.ExpenseVolume));
                }
            }

            // The first four tables are plain, and the three with the true flag are the ones
            // OnDefineTable extends with _НС copies. Table 0162010 is a second month table that
            // gets only running totals. The ids must stay contiguous, because OnDefineTable tests
            // them as a range.
            this.DefineTable(new TableInfo(0162007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3000));
            this.DefineTable(new TableInfo(0162008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 750));
            this.DefineTable(new TableInfo(0162009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 60));
            this.DefineTable(new TableInfo(0162010, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 60));
            this.DefineTable(new TableInfo(0162011, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 3000));
            this.DefineTable(new TableInfo(0162012, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 750));
            this.DefineTable(new TableInfo(0162013, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));
        }

        /// <summary>
        /// Reads the first two version parts; a null result gives -1. Otherwise the pair is
        /// compared as a Version, so "3.1" gives 3 and "2.9" gives -1. Only 3 or -1 can be
        /// returned.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> verPartsNumbers = EquipTypeInfo.GetVersionParts(version, 1, 2);
            List<int> restrictVerPartsNumbers = verPartsNumbers;
            if (restrictVerPartsNumbers != null && new Version(restrictVerPartsNumbers[0], restrictVerPartsNumbers[1]) >= Version.Parse("3.0"))
                return 3;
            return -1;
        }

        /// <summary>
        /// Because OnGetVersionGroup returns only 3 or -1, the &gt;= 2 test passes exactly for
        /// versions 3.0 and above. A null settings object or a null version gives false.
        /// </summary>
        protected override bool OnIsEquipEnableCurrentTime(EquipSettingsInfo equipSettings)
        {
            return equipSettings != null && equipSettings.Version != null && this.OnGetVersionGroup(equipSettings.Version) >= 2;//3.0
        }

        /// <summary>
        /// Every table uses end-of-interval row times, whatever tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            //В приборе часовые архивы записываются на время +15 сек от границы часа,
            //   суточный на начала суток + 15 сек, месячные на 1-е число + 15 сек. 

            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Problems are collected as flags rather than returned at the first one, so a single
        /// result can carry both NoVersion and NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var equipSettingsCheckRes = EquipSettingsCheckResultEnum.Ok;

            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                equipSettingsCheckRes |= EquipSettingsCheckResultEnum.NoVersion;

            if (StringHelper.IsNullOrWhiteSpace(equipSettings["ServerVersion"]))
                equipSettingsCheckRes |= EquipSettingsCheckResultEnum.NoVersion;

            // Positions 1 to 9 must not be negative; one negative value is enough, so the loop
            // stops there.
            for (int i = 1; i <= 9; i++)
                if (equipSettings[i] < 0)
                {
                    equipSettingsCheckRes |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }

            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode11"]))
                equipSettingsCheckRes |= EquipSettingsCheckResultEnum.NoSettings;

            // A report day outside 1 to 31, such as 0 or 32, counts as missing settings.
            if (equipSettings[12] < 1 || equipSettings[12] > 31)
                equipSettingsCheckRes |= EquipSettingsCheckResultEnum.NoSettings;

            return equipSettingsCheckRes;
        }

        /// <summary>
        /// Each response is matched by ParamId to the setting it answers. Unknown ids are ignored,
        /// and only the first parsed value is used.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 0162000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;

                    case 0162001:
                        // The serial number goes into TempData, not into a stored setting.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;

                    case 0162002:
                        esProcessInfo.EquipSettingsInfo["ServerVersion"] = data.Values[0];
                        break;

                    // Unit text is matched by substring, and both spellings of the gigajoule
                    // marker are accepted. Text containing none of the markers leaves UnitCode1
                    // unchanged.
                    case 0162003:
                        if (data.Values[0].Contains("Гкал"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "0";
                        else if (data.Values[0].Contains("Гдж") || data.Values[0].Contains("ГДж"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "1";
                        else if (data.Values[0].Contains("МВт*ч"))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = "2";
                        break;

                    // For example "2,3,,1" sets position 2 to 2 and position 3 to 3, skips
                    // position 4 and sets position 5 to 1. A non-numeric piece makes int.Parse
                    // throw.
                    case 0162004:
                        var dataVal = data.Values[0].Split(',');
                        for (int i = 0; i < dataVal.Length; i++)
                            if (!StringHelper.IsNullOrWhiteSpace(dataVal[i]))
                                esProcessInfo.EquipSettingsInfo[i + 2] = int.Parse(dataVal[i]);
                        break;

                    // The order of the tests matters. "кВт*ч" contains both "т" and "ч", so the
                    // kilowatt-hour test must come first, and the ton test must come before the
                    // hour test. Text that matches nothing leaves UnitCode11 unchanged.
                    case 0162005:
                        if (data.Values[0].Contains("кВт*ч"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "0";
                        else if (data.Values[0].Contains("т"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "1";
                        else if (data.Values[0].Contains("м3"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "2";
                        else if (data.Values[0].Contains("ч"))
                            esProcessInfo.EquipSettingsInfo["UnitCode11"] = "3";
                        break;

                    case 0162006:
                        esProcessInfo.EquipSettingsInfo["UnitCode12"] = data.Values[0];
                        break;

                    case 0162011:
                        esProcessInfo.EquipSettingsInfo["ArchiveStruct"] = data.Values[0];
                        break;
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The software version reported is the stored device version itself.
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Defaults to day 1. A stored contract day d from 1 to 30 becomes d + 1, and 31 wraps to
        /// 1, so 25 gives 26. Missing, non-numeric or out-of-range values keep the default.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            var contractDay = 1;

            var contractDayStr = this.GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (contractDayStr != null && int.TryParse(contractDayStr, out var contractDayOutput) && contractDayOutput >= 1 && contractDayOutput <= 31)
                contractDay = contractDayOutput == 31 ? 1 : contractDayOutput + 1;

            return new ContractTimeInfo(1, contractDay, TimeSpan.Zero);
        }

        /// <summary>
        /// Columns are built only for tables 0162007 to 0162013. Time is always added first, and
        /// the _НС copying step below relies on that by skipping exactly one field.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId >= 0162007 && args.Table.ParamId <= 0162013)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Table 0162010 gets no measured columns here, only the running-total columns
                // added further down.
                if (args.Table.ParamId != 0162010)
                {
                    for (int ns = 1; ns <= 2; ns++)
                    {
                        for (int channel = 1; channel <= 3; channel++)
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams[$"t{channel}_Тв{ns}"], $"t{channel}_Тв{ns}", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));

                        // Volumes, masses, energies and hour counters go through DefineMakeTotal,
                        // while temperatures, pressures and dt are added as plain fields.
                        for (int channel = 1; channel <= 3; channel++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"V{channel}_Тв{ns}"], $"V{channel}_Тв{ns}", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                        for (int channel = 1; channel <= 3; channel++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"M{channel}_Тв{ns}"], $"M{channel}_Тв{ns}", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));

                        for (int channel = 1; channel <= 3; channel++)
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams[$"P{channel}_Тв{ns}"], $"P{channel}_Тв{ns}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Mг_Тв{ns}"], $"Mг_Тв{ns}", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Qо_Тв{ns}"], $"Qо_Тв{ns}", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Qг_Тв{ns}"], $"Qг_Тв{ns}", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams[$"dt_Тв{ns}"], $"dt_Тв{ns}", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"ВНР_Тв{ns}"], $"ВНР_Тв{ns}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"ВОС_Тв{ns}"], $"ВОС_Тв{ns}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
                        // The system status word becomes an event-pair field rather than a value
                        // column.
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams[$"НС_Тв{ns}"], $"НС_Тв{ns}", TableFieldDataType.Int32));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"TНС_Тв{ns}"], $"TНС_Тв{ns}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int64, TableFieldDataType.Double));
                    }

                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tх"], "tх", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tа"], "tа", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double));
                    // The raw DI column has no parameter. OnMakePresentRowBegin moves its value
                    // into DI_E, DI_M or DI_V and then clears it.
                    args.Fields.Add(new TableFieldInfo("DI", TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["DI_E"], "DI_E", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["DI_M"], "DI_M", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["DI_V"], "DI_V", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                }

                // Collects the delta integrators of the month total tables so that their stored
                // parts can be adjusted below. DI_итог is defined without being added to this
                // list, so those adjustments never touch it.
                var totalIntegrators = new List<TableIntegrator>();
                if (args.Table.ParamId == 0162010 || args.Table.ParamId == 0162013)//Мес нараст.
                {
                    for (int ns = 1; ns <= 2; ns++)
                    {
                        // Each _итог field wraps at the value given. Volume and mass use
                        // ZeroValue_100_000_000, the energies and DI_E use ZeroValue_10_000_000,
                        // and the hour counters use 50000.
                        for (int channel = 1; channel <= 3; channel++)
                            totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"V{channel}_Тв{ns}"], $"V{channel}_Тв{ns}_итог", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double), ZeroValue_100_000_000));
                        for (int channel = 1; channel <= 3; channel++)
                            totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"M{channel}_Тв{ns}"], $"M{channel}_Тв{ns}_итог", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_100_000_000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Mг_Тв{ns}"], $"Mг_Тв{ns}_итог", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_100_000_000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Qо_Тв{ns}"], $"Qо_Тв{ns}_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_10_000_000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Qг_Тв{ns}"], $"Qг_Тв{ns}_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_10_000_000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"ВНР_Тв{ns}"], $"ВНР_Тв{ns}_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"ВОС_Тв{ns}"], $"ВОС_Тв{ns}_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000));
                        totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"TНС_Тв{ns}"], $"TНС_Тв{ns}_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int64, TableFieldDataType.Double), 50000));
                    }
                    args.DefineMakeDelta(new TableFieldInfo("DI_итог", TableFieldDataType.Double), ZeroValue_100_000_000);
                    totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["DI_E"], "DI_E_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000));
                    totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["DI_M"], "DI_M_итог", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000));
                    totalIntegrators.Add(args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["DI_V"], "DI_V_итог", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000));
                    // In the total month table with status, the delta of each integrated field
                    // is not stored as present, so only one value is kept per month.
                    if (args.Table.ParamId == 0162013)//Мес итог
                        foreach (var ti in totalIntegrators)
                            ti.DeltaField.StorePresent.IsStored = false;
                }

                // The status tables get a second copy of every field except Time.
                if (args.Table.ParamId == 0162011 || args.Table.ParamId == 0162012 || args.Table.ParamId == 0162013)
                {
                    // ToList takes a snapshot first, because the loop adds to args.Fields, and
                    // enumerating a list while it changes would throw. Skip(1) leaves out the Time
                    // field.
                    foreach (var dataField in args.Fields.Skip(1).ToList())//Копируем все поля без "Дата"
                    {
                        // Each copy keeps whether its store was used but stores it as UInt32.
                        // OnMakePresentRowBegin tests for that type when it reads status copies.
                        var newStoreNatural = dataField.StoreNatural == null ? null : new TableFieldStoreInfo(TableFieldDataType.UInt32, dataField.StoreNatural.IsStored);
                        var newStorePresent = dataField.StorePresent == null ? null : new TableFieldStoreInfo(TableFieldDataType.UInt32, dataField.StorePresent.IsStored);
                        // In the month total table, the copy of an integrator's field is stored as
                        // present only when it is the delta field, not the total field. _итог
                        // fields without an integrator, such as DI_итог, keep the original flag.
                        if (args.Table.ParamId == 0162013 && dataField.Name.Contains("_итог") && newStorePresent != null)//Мес итог
                        {
                            var ti = totalIntegrators.FirstOrDefault(c => c.DeltaField == dataField || c.TotalField == dataField);
                            if (ti != null)
                                newStorePresent.IsStored = dataField == ti.DeltaField;
                        }
                        // The copies have no parameter and carry only status. Their names gain the
                        // _НС suffix that OnMakePresentRowBegin builds back to find them.
                        args.Fields.Add(new TableFieldInfo($"{dataField.Name}_НС", null) { StoreNatural = newStoreNatural, StorePresent = newStorePresent });
                    }

                    // НС1 and НС2 are added after the copying, so they get no _НС copies of their
                    // own.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС1"], "НС1", TableFieldDataType.None, TableFieldDataType.UInt32));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС2"], "НС2", TableFieldDataType.None, TableFieldDataType.UInt32));
                }
            }
        }

        /// <summary>
        /// Returns the unit and scaling for a field. It returns null when the field has no unit
        /// group or an unhandled one, when its name lacks a system marker, or when the
        /// energy/pressure code is not 0 to 2.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Integer setting positions 2 to 9 hold decimal counts, in the order of the UnitCode2
            // to UnitCode9 labels.
            var adrsVKT_7_Val = new Dictionary<int, string>
            {
                [2] = "t",
                [3] = "V1",
                [4] = "M1",
                [5] = "P",
                [6] = "Q1",
                [7] = "M2",
                [8] = "V2",
                [9] = "Q2"
            };

            var units = new Dictionary<string, ConvertInfo>();
            foreach (var kvp in adrsVKT_7_Val)
            {
                // Only the last decimal digit counts: a stored 13 becomes 3 and gives a divide by
                // GetTenScale(3). Results of 0, 8 or 9 give no conversion, and so do negative
                // ones, because C# % keeps the sign.
                var scale = equipSettings[kvp.Key];
                scale %= 10;
                if (scale > 0 && scale < 8)
                    units[kvp.Value] = new ConvertInfo(ConvertTypeEnum.Divide, VspCommonHelper.GetTenScale(scale));
                else
                    units[kvp.Value] = ConvertInfo.None;
            }

            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // Every temperature field, including dt, tх and tа, shares the t scale.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.Celsius, units["t"]);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    // Volume and mass fields are split by system through their names. DI_V and
                    // DI_M contain neither marker and end at the null return.
                    if (tableField.Name.Contains("_Тв1"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, units["V1"]);
                    else if (tableField.Name.Contains("_Тв2"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, units["V2"]);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    if (tableField.Name.Contains("_Тв1"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton, units["M1"]);
                    else if (tableField.Name.Contains("_Тв2"))
                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton, units["M2"]);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // ci stays null when the name has neither system marker.
                    ConvertInfo ci = null;
                    if (tableField.Name.Contains("_Тв1"))
                        ci = units["Q1"];
                    else if (tableField.Name.Contains("_Тв2"))
                        ci = units["Q2"];

                    // Units1 chooses the energy unit from the same code that chooses the pressure
                    // unit below. A code other than 0 to 2 falls through to null.
                    switch (equipSettings.Units1)
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie, ci);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule, ci);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour, ci);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings.Units1)
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, units["P"]);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal, units["P"]);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.Bar, units["P"]);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Flags by table id: archPres holds for every table but 0162010, and archSw for the status
        /// tables 0162011 to 0162013. isMonth holds for 0162010 and 0162013, and isTot only for
        /// 0162013.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            var archPres = args.Table.ParamId != 0162010;
            var archSw = args.Table.ParamId == 0162011 || args.Table.ParamId == 0162012 || args.Table.ParamId == 0162013;
            var isMonth = args.Table.ParamId == 0162010 || args.Table.ParamId == 0162013;
            var isTot = args.Table.ParamId == 0162013;

            // Each DI group is first nulled in args.Objects, then the raw value is copied into one
            // unit slot, then all slots are written back to the fields. The switch reads
            // args.Fields before the write-back, so it still sees the raw DI.
            if (archPres)
            {
                foreach (var fn in FieldsDI)
                    args.Objects[fn] = null;
            }

            if (archSw)//Если е/з (таблицы с НС)
            {
                foreach (var fn in FieldsDI_Sw)
                    args.Objects[fn] = null;
            }

            if (isMonth)
            {
                foreach (var fn in FieldsMonthDI)
                    args.Objects[fn] = null;
            }

            if (isTot)
            {
                foreach (var fn in FieldsMonthDI_Sw)
                    args.Objects[fn] = null;
            }

            // Code "3" and unknown codes match no case, so every DI column ends null, the raw DI
            // included.
            switch (args.EquipSettings["UnitCode11"])
            {
                case "0"://кВтч
                    if (archPres)
                        args.Objects["DI_E"] = args.Fields["DI"].Value;
                    if (archSw)
                        args.Objects["DI_E_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonth)
                        args.Objects["DI_E_итог"] = args.Fields["DI_итог"].Value;
                    if (isTot)
                        args.Objects["DI_E_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;

                // With UnitCode11 "1", a row's DI value of 12.5 ends up in DI_M, while DI, DI_E
                // and DI_V become null.
                case "1"://т                    
                    if (archPres)
                        args.Objects["DI_M"] = args.Fields["DI"].Value;
                    if (archSw)
                        args.Objects["DI_M_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonth)
                        args.Objects["DI_M_итог"] = args.Fields["DI_итог"].Value;
                    if (isTot)
                        args.Objects["DI_M_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;

                case "2"://м3
                    if (archPres)
                        args.Objects["DI_V"] = args.Fields["DI"].Value;
                    if (archSw)
                        args.Objects["DI_V_НС"] = args.Fields["DI_НС"].Value;
                    if (isMonth)
                        args.Objects["DI_V_итог"] = args.Fields["DI_итог"].Value;
                    if (isTot)
                        args.Objects["DI_V_итог_НС"] = args.Fields["DI_итог_НС"].Value;
                    break;
            }

            // Writing back also clears the raw DI columns, because their slots were nulled above
            // and never refilled.
            if (archPres)
                foreach (var fn in FieldsDI)
                    args.Fields[fn].Value = args.Objects[fn];

            if (archSw)
                foreach (var fn in FieldsDI_Sw)
                    args.Fields[fn].Value = args.Objects[fn];

            if (isMonth)
                foreach (var fn in FieldsMonthDI)
                    args.Fields[fn].Value = args.Objects[fn];

            if (isTot)
                foreach (var fn in FieldsMonthDI_Sw)
                    args.Fields[fn].Value = args.Objects[fn];

            // For the status tables, merges the per-field status copies into НС1 and НС2.
            if (args.Table.ParamId == 0162011 || args.Table.ParamId == 0162012 || args.Table.ParamId == 0162013)
            {
                for (int ns = 1; ns <= 2; ns++)
                {
                    bool isChanged = false;
                    uint ns1ns2 = 0u;
                    for (int fi = 0; fi < VKT_7_NSs.Length; fi++)
                    {
                        string nsfn;
                        // Per-system entries read names like t1_Тв2_НС, while entries with System
                        // false read a shared name such as tх_НС.
                        if (VKT_7_NSs[fi].System)
                            nsfn = $"{VKT_7_NSs[fi].FieldName}_Тв{ns}_НС";
                        else
                            nsfn = $"{VKT_7_NSs[fi].FieldName}_НС";

                        // Only uint values take part; null or other types are skipped. If no entry
                        // qualifies, НС{ns} keeps its existing value.
                        if (args.Fields[nsfn].Value != null && args.Fields[nsfn].Value is uint nsv)
                        {
                            // The low byte holds the code, and 255 becomes 0. Bit 0 then maps to
                            // the out-of-range mask, bit 1 to the out-of-setpoint mask and bit 2
                            // to the no-power mask. For example, V2_Тв1_НС = 5 sets bits 0 and 2.
                            // V2 has no out-of-range mask, so only NetPitania 2 is set, which is
                            // event bit 1.
                            var nsfnNS = nsv & 0xFF;
                            if (nsfnNS == 255)
                                nsfnNS = 0;
                           
                            nsfnNS &= 0x0007;
                            isChanged = true;
                            if ((nsfnNS & 1) == 1 && VKT_7_NSs[fi].VneDiapozona != -1)
                                ns1ns2 |= (uint)VKT_7_NSs[fi].VneDiapozona;
                            if ((nsfnNS & 2) == 2 && VKT_7_NSs[fi].VneUstavki != -1)
                                ns1ns2 |= (uint)VKT_7_NSs[fi].VneUstavki;
                            if ((nsfnNS & 4) == 4 && VKT_7_NSs[fi].NetPitania != -1)
                                ns1ns2 |= (uint)VKT_7_NSs[fi].NetPitania;
                        }
                    }
                    if (isChanged)
                        args.Fields[$"НС{ns}"].Value = ns1ns2;
                }
            }


            // Hour counters are masked to the bits each table type keeps: 0x001F for hour and day
            // tables and 0x03FF for month tables. A raw 0x0123 thus becomes 3 in an hourly row and
            // 0x123 in a monthly one. Every table that reaches this point matches a case, so the
            // 0xFFFF default is applied to none of them.
            if (archPres)
            {
                ushort archFilter = 0xFFFF;
                switch (args.Table.ParamId)
                {
                    case 0162007: // Час.
                    case 0162008: // Сут.
                    case 0162011: // НС Час.
                    case 0162012: // НС Сут.
                        archFilter = 0x001F;
                        break;

                    case 0162009: // Мес.
                    case 0162013: // НС Мес.
                        archFilter = 0x03FF;
                        break;
                }

                // Convert.ToUInt16 turns a null value into 0 and throws for a value outside the
                // ushort range.
                args.Fields["ВНР_Тв1"].Value = Convert.ToUInt16(args.Fields["ВНР_Тв1"].Value) & archFilter;
                args.Fields["ВНР_Тв2"].Value = Convert.ToUInt16(args.Fields["ВНР_Тв2"].Value) & archFilter;
                args.Fields["ВОС_Тв1"].Value = Convert.ToUInt16(args.Fields["ВОС_Тв1"].Value) & archFilter;
                args.Fields["ВОС_Тв2"].Value = Convert.ToUInt16(args.Fields["ВОС_Тв2"].Value) & archFilter;
            }
        }

        /// <summary>
        /// Only НС_Тв groups are handled. A current value is tested after conversion to byte, an
        /// archived one only when it is boxed as int, and 42 sets bit 0. Any other value yields an
        /// empty bit set; other groups get null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (equipEventGroup.Name.StartsWith("НС_Тв"))
            {
                var bna = new BitNumberArray();

                if (isCurrentValue && MeasureValue.TryConvertDataType(val, DataTypeInfo.Byte, out var valByte) && (byte)valByte == 42)
                {
                    bna[0] = true;
                }
                else if (!isCurrentValue && val is int ns74 && ns74 == 42)//Для НС_Тв1 и НС_Тв2 при пустых датчиках приходит 42 и 42, а не 0.
                {
                    bna[0] = true;
                }

                return new EquipEventBitNumberGroup(equipEventGroup, bna);
            }

            return null;
        }

        /// <summary>
        /// НС_Тв must be tested before НС, because both names start with НС.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС_Тв"))
            {
                // Removing the five-character prefix НС_Тв leaves the system number, so НС_Тв2
                // gives 2.
                int ns = int.Parse(args.EquipEventGroup.Name.Remove(0, 5));

                args.DefineEquipEvent(0, $"Нештатная ситуация по ТВ{ns}");
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
               // The group name minus its two-character prefix gives the system number; that
               // system's channels are keyed by number for the meanings below. First throws if no
               // system has that number.
               var channelDict =
                    this.measureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2))).Channels.ToDictionary(it => it.Number);

                // Bit numbers match the masks in VKT_7_NSs. Bits 0 to 2 come from NetPitania 1, 2
                // and 4, bits 3 to 10 from VneDiapozona 8 to 1024, and bits 14 to 22 from
                // VneUstavki 16384 to 4194304. Bits 11 to 13 get no event.
                args.DefineEquipEvent(0, "Обесточивание водосчетчика, канал 1 (код 4)").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(1, "Обесточивание водосчетчика, канал 2 (код 4)").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(2, "Обесточивание водосчетчика, канал 3 (код 4)").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);

                args.DefineEquipEvent(3, $"Значение величины t1 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelDict[1]);
                args.DefineEquipEvent(4, $"Значение величины t2 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelDict[2]);
                args.DefineEquipEvent(5, $"Значение величины t3 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelDict[3]);
                // tх and tа belong to no channel, so no meaning is attached to them.
                args.DefineEquipEvent(6, $"Значение величины tх вне диапазона (код 1)");
                args.DefineEquipEvent(7, $"Значение величины tа вне диапазона (код 1)");
                args.DefineEquipEvent(8, $"Значение величины P1 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelDict[1]);
                args.DefineEquipEvent(9, $"Значение величины P2 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelDict[2]);
                args.DefineEquipEvent(10, $"Значение величины P3 вне диапазона (код 1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelDict[3]);

                args.DefineEquipEvent(14, $"Значение величины V1 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelDict[1]);
                args.DefineEquipEvent(15, $"Значение величины V2 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelDict[2]);
                args.DefineEquipEvent(16, $"Значение величины V3 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume, channelDict[3]);
                args.DefineEquipEvent(17, $"Значение величины M1 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelDict[1]);
                args.DefineEquipEvent(18, $"Значение величины M2 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelDict[2]);
                args.DefineEquipEvent(19, $"Значение величины M3 вне уставки (код 2)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Weight, channelDict[3]);
                args.DefineEquipEvent(20, $"Значение величины Mг вне уставки (код 2)");
                args.DefineEquipEvent(21, $"Значение величины Qо вне уставки (код 2)");
                args.DefineEquipEvent(22, $"Значение величины Qг вне уставки (код 2)");
            }
        }

        /// <summary>
        /// Each array lists the raw DI column first, then its three unit columns, for the plain,
        /// status, month-total and month-total status fields. OnMakePresentRowBegin nulls and
        /// rewrites each array as a group.
        /// </summary>
        private static string[] FieldsDI = new string[] { "DI", "DI_E", "DI_M", "DI_V" };
        private static string[] FieldsDI_Sw = new string[] { "DI_НС", "DI_E_НС", "DI_M_НС", "DI_V_НС" };
        private static string[] FieldsMonthDI = new string[] { "DI_итог", "DI_E_итог", "DI_M_итог", "DI_V_итог" };
        private static string[] FieldsMonthDI_Sw = new string[] { "DI_итог_НС", "DI_E_итог_НС", "DI_M_итог_НС", "DI_V_итог_НС" };

        /// <summary>
        /// Maps each status field name to bits of the composed НС word: VneDiapozona for code bit
        /// 0, VneUstavki for bit 1 and NetPitania for bit 2, with -1 meaning no bit. NetPitania 7
        /// on Mг, Qо and Qг sets all three channel power bits at once. System true means the field
        /// name carries the _Тв suffix.
        /// </summary>
        private static VKT_7_NS[] VKT_7_NSs = new VKT_7_NS[]
        {
            new VKT_7_NS { FieldName = "t1", VneDiapozona = 8, VneUstavki = -1, NetPitania = -1, System = true },
            new VKT_7_NS { FieldName = "t2", VneDiapozona = 16, VneUstavki = -1, NetPitania = -1, System = true },
            new VKT_7_NS { FieldName = "t3", VneDiapozona = 32, VneUstavki = -1, NetPitania = -1, System = true },
            new VKT_7_NS { FieldName = "tх", VneDiapozona = 64, VneUstavki = -1, NetPitania = -1, System = false },
            new VKT_7_NS { FieldName = "tа", VneDiapozona = 128, VneUstavki = -1, NetPitania = -1, System = false },
            new VKT_7_NS { FieldName = "P1", VneDiapozona = 256, VneUstavki = -1, NetPitania = -1, System = true },
            new VKT_7_NS { FieldName = "P2", VneDiapozona = 512, VneUstavki = -1, NetPitania = -1, System = true },
            new VKT_7_NS { FieldName = "P3", VneDiapozona = 1024, VneUstavki = -1, NetPitania = -1, System = false },
            new VKT_7_NS { FieldName = "V1", VneDiapozona = -1, VneUstavki = 16384, NetPitania = 1, System = true },
            new VKT_7_NS { FieldName = "V2", VneDiapozona = -1, VneUstavki = 32768, NetPitania = 2, System = true },
            new VKT_7_NS { FieldName = "V3", VneDiapozona = -1, VneUstavki = 65536, NetPitania = 4, System = true },
            new VKT_7_NS { FieldName = "M1", VneDiapozona = -1, VneUstavki = 131072, NetPitania = 1, System = true },
            new VKT_7_NS { FieldName = "M2", VneDiapozona = -1, VneUstavki = 262144, NetPitania = 2, System = true },
            new VKT_7_NS { FieldName = "M3", VneDiapozona = -1, VneUstavki = 524288, NetPitania = 4, System = true },
            new VKT_7_NS { FieldName = "Mг", VneDiapozona = -1, VneUstavki = 1048576, NetPitania = 7, System = true },
            new VKT_7_NS { FieldName = "Qо", VneDiapozona = -1, VneUstavki = 2097152, NetPitania = 7, System = true },
            new VKT_7_NS { FieldName = "Qг", VneDiapozona = -1, VneUstavki = 4194304, NetPitania = 7, System = true }
        };
    }
}
