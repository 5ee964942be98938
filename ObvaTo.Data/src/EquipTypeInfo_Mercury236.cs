/*
 * Describes an electricity-meter equipment type: its device settings, measured parameters and
 * channels, and its profile, day and month archive tables. The constructor registers everything
 * through base-class Define* calls. The overrides then drive the rest: responses are read into
 * EquipSettingsInfo, checked, and used to size the profile period. They also build per-row
 * conversions: OnMakePresentEquipSettingsChanged stores field arrays in args.Objects under
 * "fieldsEnergy" and "fieldsForCopyDelta". OnMakePresentRowBegin and OnMakePresentRowEnd read
 * those arrays back, so the settings-changed step must run before rows are built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Field and parameter names are shared across methods as string keys. A name built in
    /// OnDefineTable, such as "AплюсT" plus "сум", must match one defined in the constructor. A
    /// name from OnMakePresentEquipSettingsChanged, such as "AплюсT1_итог", must match a field
    /// added in OnDefineTable.
    /// </summary>
    public sealed class EquipTypeInfo_Mercury236 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Used both as the TableInfo id in DefineTable and as the switch value matched against
        /// args.Table.ParamId in OnDefineTable and the present-row overrides.
        /// </summary>
        public const int Archive_Profile = 134198;
        public const int Archive_Day = 134200;
        public const int Archive_Month = 134202;

        /// <summary>
        /// Maps the meter-constant id stored in Units5 to its ElectricalConst.
        /// OnMakePresentEquipSettingsChanged looks up the profile conversion factor here, so Units5
        /// must be one of the keys 0 to 5.
        /// </summary>
        internal ReadOnlyDictionary<int, ElectricalConst> Consts { get; private set; }

        internal EquipTypeInfo_Mercury236(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DefaultPassword = "111111";

            // The ids 0 to 5 become dictionary keys via ToDictionary. A duplicate id would make
            // ToDictionary throw, so each entry needs its own id.
            var consts = new ElectricalConst[]
            {
                new ElectricalConst(0, 5000, "5000 имп/квт*ч"),
                new ElectricalConst(1, 25000, "25000 имп/квт*ч"),
                new ElectricalConst(2, 1250, "1250 имп/квт*ч"),
                new ElectricalConst(3, 500, "500 имп/квт*ч"),
                new ElectricalConst(4, ZeroValue_1_000, "1000 имп/квт*ч"),
                new ElectricalConst(5, 250, "250 имп/квт*ч")
            };
            Consts = new ReadOnlyDictionary<int, ElectricalConst>(consts.ToDictionary(c => c.Id));

            EquipSettingParam esParam;

            // Each DefineSettings call registers a setting and returns it, so list choices and
            // defaults can be added to the returned object. The first number is the parameter id
            // that OnProcessEquipSettingResponses switches on.
            esParam = DefineSettings(new EquipSettingParam(134003, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // Only one version choice is listed. OnGetVersionGroup accepts any parsed version of
            // 8.0.0 or above, not just this exact string.
            esParam.values.Add("8.0.0", "8.0.0 и больше");

            esParam = DefineSettings(new EquipSettingParam(134000, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

            // Read into Units2 as the integration period in minutes. OnCheckEquipSettings limits
            // it to 1 to 60, and OnGetTableSpan turns it into the profile span.
            esParam = DefineSettings(new EquipSettingParam(134201, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Длительность периода интегрирования", EquipSettingParamValueTypeEnum.String));

            esParam = DefineSettings(new EquipSettingParam(134013, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Режим тарификатора", EquipSettingParamValueTypeEnum.List));
            // The list keys are the same integers that OnCheckEquipSettings accepts for Units3,
            // namely 0 or 1.
            esParam.values.Add(0.ToString(), "многотарифный");
            esParam.values.Add(1.ToString(), "однотарифный");

            // Value 1 (single direction) in Units4 enables the overflow-marker zeroing in
            // OnMakePresentRowBegin.
            esParam = DefineSettings(new EquipSettingParam(134199, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Число направлений", EquipSettingParamValueTypeEnum.List));
            esParam.values.Add(0.ToString(), "двунаправленный");
            esParam.values.Add(1.ToString(), "однонаправленный");

            esParam = DefineSettings(new EquipSettingParam(134012, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));
            // The choices are built from Consts, so each stored key is a Consts id that
            // OnMakePresentEquipSettingsChanged can look up directly.
            foreach (var c in Consts)
            {
                esParam.values.Add(c.Key.ToString(), c.Value.Caption);
            }

            esParam = DefineSettings(new EquipSettingParam(134197, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));

            esParam = DefineSettings(new EquipSettingParam(134196, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));

            // Value 1 in Units8 makes the day and month tables pair each "_итог" field with its
            // plain total field. A null total is then filled from the "_итог" value at row end.
            esParam = DefineSettings(new EquipSettingParam(134203, EquipSettingParamPurposeEnum.Equip, null, "UnitCode8", "Наличие расширенного архива", EquipSettingParamValueTypeEnum.List));
            esParam.DefaultValue = 0.ToString();
            esParam.values.Add(0.ToString(), "нет");
            esParam.values.Add(1.ToString(), "да");

            // Settings with id 0 and purpose None have no case in OnProcessEquipSettingResponses,
            // so they are never read from the device. They keep their defaults unless changed
            // elsewhere.
            esParam = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
            // With the default "1", transformation ratios are applied in
            // OnMakePresentEquipSettingsChanged, because it compares this setting's value to the
            // string "1".
            esParam.DefaultValue = 1.ToString();
            esParam.values.Add(0.ToString(), "нет");
            esParam.values.Add(1.ToString(), "да");

            // Units9 and Units10 join the ratio product only when greater than zero; zero or
            // negative counts as 1. With the default of 1 they leave the product unchanged.
            esParam = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Пользовательский коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
            esParam.DefaultValue = 1.ToString();

            esParam = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Пользовательский коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
            esParam.DefaultValue = 1.ToString();

            //*********** ПАРАМЕТРЫ

            SchemeSystemType = SchemeSystemTypeEnum.ES;

            // Registered without a measure system, unlike the energy and power parameters below,
            // which all belong to the ЭС system.
            DefineMeasureParam(new MeasureParam("Time", 134015, CommonParamEnum.DateTime));

            #region Системы ИИ

            var es = new MeasureSystem(1, string.Format("ЭС"));
            DefineMeasureSystem(es);

            #endregion

            #region Группы ИК

            var mcgT = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcgT);
            var mcgPhase = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcgPhase);

            #endregion

            #region Каналы ИИ ЭС Сумм

            // These sum-parameter names end in "сум". OnDefineTable rebuilds exactly these keys
            // when its loop index is 0.
            DefineMeasureParam(new MeasureParam(es, "AплюсTсум", CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(es, "AминусTсум", CommonParamEnum.ElectricEnergyActiveReverseSum));
            DefineMeasureParam(new MeasureParam(es, "RплюсTсум", CommonParamEnum.ElectricEnergyReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(es, "RминусTсум", CommonParamEnum.ElectricEnergyReactiveReverseSum));
            // The parameter must be defined before DefineEquipEventGroup, because the next line
            // looks it up in MeasureParams by the same name.
            DefineMeasureParam(new MeasureParam(es, "СС", CommonParamEnum.StatusWord));
            // The group name "СС" selects the bit list in OnGetEquipEvents. This group uses plain
            // bit numbers, while "ССтек" uses BitNumberPlusOne.
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));

            // Unlike "СС", this status word has its own parameter id and a hex-string format.
            DefineMeasureParam(new MeasureParam(es, "ССтек", 134007, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));

            // These four names start with P or Q. They are the profile fields that
            // OnMakePresentEquipSettingsChanged picks by prefix to apply the pulse-to-power
            // conversion.
            DefineMeasureParam(new MeasureParam(es, "Pплюс", CommonParamEnum.ElectricPowerActiveDirectSum));
            DefineMeasureParam(new MeasureParam(es, "Pминус", CommonParamEnum.ElectricPowerActiveReverseSum));
            DefineMeasureParam(new MeasureParam(es, "Qплюс", CommonParamEnum.ElectricPowerReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(es, "Qминус", CommonParamEnum.ElectricPowerReactiveReverseSum));
            DefineMeasureParam(new MeasureParam(es, "P", 134070, CommonParamEnum.ElectricPowerActiveSum));
            DefineMeasureParam(new MeasureParam(es, "Q", 134074, CommonParamEnum.ElectricPowerReactiveSum));
            DefineMeasureParam(new MeasureParam(es, "S", 134078, CommonParamEnum.ElectricPowerFullSum));
            DefineMeasureParam(new MeasureParam(es, "F", 134092, CommonParamEnum.ElectricFrequency));

            #endregion

            #region Каналы ИК Тарифы

            // Tariffs 1 to 4 each get a channel in group "Тариф" and four energy parameters named
            // with the tariff number, e.g. "RминусT3". OnDefineTable rebuilds these names for i
            // from 1 to 4.
            for (var i = 1; i <= 4; i++)
            {
                var mc = new MeasureChannel(mcgT, i, string.Format("Тариф {0}", i), es, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(mc);
                DefineMeasureParam(new MeasureParam(mc, "AплюсT" + i, CommonParamEnum.ElectricEnergyActiveDirect));
                DefineMeasureParam(new MeasureParam(mc, "AминусT" + i, CommonParamEnum.ElectricEnergyActiveReverse));
                DefineMeasureParam(new MeasureParam(mc, "RплюсT" + i, CommonParamEnum.ElectricEnergyReactiveDirect));
                DefineMeasureParam(new MeasureParam(mc, "RминусT" + i, CommonParamEnum.ElectricEnergyReactiveReverse));
            }

            #endregion

            #region Каналы ИК Фазы

            // Each array holds the per-phase parameter ids in phase order. Index i - 1 picks the
            // id for phase i, so phase 2 active power uses paramsP[1], which is 134072.
            var paramsP = new int[] { 134071, 134072, 134073 };
            var paramsQ = new int[] { 134075, 134076, 134077 };
            var paramsS = new int[] { 134079, 134080, 134081 };
            var paramsI = new int[] { 134089, 134090, 134091 };
            var paramsU = new int[] { 134086, 134087, 134088 };
            for (var i = 1; i <= 3; i++)
            {
                var mc = new MeasureChannel(mcgPhase, i, string.Format("Фаза {0}", i), es, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(mc);
                DefineMeasureParam(new MeasureParam(mc, "P" + i, paramsP[i - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(mc, "Q" + i, paramsQ[i - 1], CommonParamEnum.ElectricPowerReactive));
                DefineMeasureParam(new MeasureParam(mc, "S" + i, paramsS[i - 1], CommonParamEnum.ElectricPowerFull));
                DefineMeasureParam(new MeasureParam(mc, "I" + i, paramsI[i - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(mc, "U" + i, paramsU[i - 1], CommonParamEnum.ElectricVoltage));
            }

            #endregion

            //*********** АРХИВЫ

            #region Таблицы

            DefineTable(new TableInfo(Archive_Profile, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 4096), null, "Profile");
            // The profile table is keyed by time with ArchiveTimeSpan.Empty; its real span comes
            // from Units2 in OnGetTableSpan. The day and month tables carry fixed archive types
            // instead.
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 137), null, null);
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36), null, null);

            #endregion
        }

        /// <summary>
        /// Every table of this type, whatever tableInfo is passed, reports StartNextInterval as its
        /// row time type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Returns group 0 for versions of 8.0.0 or higher and -1 otherwise. OnCheckEquipSettings
        /// treats -1 as a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(String version)
        {
            var versionParts = GetVersionParts(version, 1, 3);
            // GetVersionParts is asked for up to three numeric parts; a null result falls through
            // to -1. For example, "8.1.2" compares as 8.1.2 ≥ 8.0.0 and gives 0, while "7.9.9"
            // gives -1. Version.Parse("8.0.00") reads the last part as 0.
            if (versionParts != null &&
                new Version(versionParts[0], versionParts[1], versionParts[2]) >= Version.Parse("8.0.00"))
            {
                return 0;
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts from Ok and ORs in a flag for each failed check, so several problems can be
            // reported together. For example, version "7.5.0" with Units2 = 0 yields NoVersion |
            // NoSettings. Every range check below sets the same NoSettings flag, so the result
            // does not say which setting failed.
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            //Длительность периода интегрирования
            if ((equipSettings.Units2 < 1) || (equipSettings.Units2 > 60))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Режим тарификатора
            if ((equipSettings.Units3 != 0) && (equipSettings.Units3 != 1))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Число направлений
            if ((equipSettings.Units4 != 0) && (equipSettings.Units4 != 1))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Постоянная счетчика
            if ((equipSettings.Units5 < 0) || (equipSettings.Units5 > 5))
            {
                // The 0 to 5 range matches the Consts keys, which keeps the Consts lookup in
                // OnMakePresentEquipSettingsChanged valid.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Коэффициент трансформации по току
            if ((equipSettings.Units6 < 1) || (equipSettings.Units6 > 65535))
            {
                // Both ratios must lie between 1 and 65535 inclusive.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Коэффициент трансформации по напряжению
            if ((equipSettings.Units7 < 1) || (equipSettings.Units7 > 65535))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //Наличие расширенного архива
            if ((equipSettings.Units8 < 0) || (equipSettings.Units8 > 1))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Each response is routed by its ParamId to one field of EquipSettingsInfo. Only the first
        /// parsed value is used, and ParamIds without a case are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // ResponseData.Parse runs for every response before the switch, including those
                // whose ParamId has no case below.
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 134003: //Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 134000: //Заводской номер прибора
                        // Unlike the other settings, the serial number goes into TempData rather
                        // than into a settings field.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 134201: //Длительность периода интегрирования
                        // int.Parse throws on a value that is not an integer, and this stops
                        // processing of the remaining responses.
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(responseData.Values[0]);
                        break;
                    case 134013: //Режим тарификатора
                        esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(responseData.Values[0]);
                        break;
                    case 134199: //Число направлений
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(responseData.Values[0]);
                        break;
                    case 134012: //Постоянная счетчика
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(responseData.Values[0]);
                        break;
                    case 134197: //Коэффициент трансформации по току
                        esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(responseData.Values[0]);
                        break;
                    case 134196: //Коэффициент трансформации по напряжению
                        esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(responseData.Values[0]);
                        break;
                    case 134203: //Наличие расширенного архива
                        esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(responseData.Values[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// The software version reported is the same string stored in the "Version" setting.
        /// </summary>
        public override String OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Adds the column layout of each archive table: the profile table gets raw power and
        /// status fields, and the day and month tables get energy totals per tariff.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                #region Profile

                case Archive_Profile:
                    {
                        // "Time" does not start with P or Q, so the profile conversion in
                        // OnMakePresentEquipSettingsChanged skips it, as it does "Tинт", "Тариф"
                        // and "СС".
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                        args.Fields.Add(new TableFieldInfo("Tинт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                        // DefineEventPair ties the "СС" field to the "СС" measure parameter and
                        // its event group from the constructor.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));

                        args.Fields.Add(new TableFieldInfo("Тариф", TableFieldDataType.UInt32));
                        // These four fields share the P/Q prefixes that
                        // OnMakePresentEquipSettingsChanged filters on. The filter then replaces
                        // their settings with a multiply conversion built from the meter constant
                        // and the integration period.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pплюс"], "Pплюс", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pминус"], "Pминус", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qплюс"], "Qплюс", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qминус"], "Qминус", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    }
                    break;

                #endregion

                #region Day

                // The Day label has no body and falls through to Month, so both tables get
                // identical fields.
                case Archive_Day:

                #endregion

                #region Month

                case Archive_Month:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                        // i = 0 builds the "сум" suffix and i = 1 to 4 build the tariff numbers.
                        // That gives 5 × 4 pairs of fields, e.g. "AплюсT2_итог" (via
                        // DefineMakeDelta) and "AплюсT2" (via DefineMakeTotal).
                        for (var i = 0; i <= 4; i++)
                        {
                            var s = (i == 0) ? "сум" : i.ToString();

                            // Each "_итог" name pairs with the plain name added by DefineMakeTotal
                            // below. OnMakePresentEquipSettingsChanged looks up both names to
                            // build the copy pairs used when Units8 is 1.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AплюсT" + s], "AплюсT" + s + "_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AминусT" + s], "AминусT" + s + "_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RплюсT" + s], "RплюсT" + s + "_итог", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RминусT" + s], "RминусT" + s + "_итог", MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000);

                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AплюсT" + s], "AплюсT" + s, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AминусT" + s], "AминусT" + s, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RплюсT" + s], "RплюсT" + s, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RминусT" + s], "RминусT" + s, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        }
                    }
                    break;

                #endregion
            }
        }

        /// <summary>
        /// Only an hourly request maps to an archive table, namely the profile table. Any other
        /// span returns null, including day and month spans.
        /// </summary>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
            {
                return Tables[Archive_Profile];
            }
            return null;
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Only the profile table has a span derived from settings. Other tables, null
            // arguments or Units2 ≤ 0 all yield ArchiveTimeSpan.Empty.
            if ((equipSettingsInfo != null) && (tableInfo != null) && (tableInfo.ParamId == Archive_Profile))
            {
                if (equipSettingsInfo.Units2 > 0)
                {
                    // A period of 60 is expressed as one hour rather than as 60 minutes. Any other
                    // value, e.g. 30, becomes FromTimes(0, 30, 0).
                    if (equipSettingsInfo.Units2 == 60)
                    {
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    }
                    else
                    {
                        return ArchiveTimeSpan.FromTimes(0, equipSettingsInfo.Units2, 0);
                    }
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Runs when equipment settings apply to a table. It sets a multiply conversion on the
        /// energy or power fields and caches field arrays in args.Objects for the row-begin and
        /// row-end steps.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            switch(args.Table.ParamId)
            {
                case Archive_Profile:
                    {
                        // This relies on Units5 being a Consts key (0 to 5), and on Units2 being
                        // nonzero for the divisor below, as OnCheckEquipSettings enforces.
                        var equipTypeConst = Consts[args.EquipSettings.Units5];
                        var time = args.EquipSettings.Units2;
                        // The ratio is Units6 × Units7 × Units9 × Units10 when the
                        // "UsingTransformationRatio" setting is "1", and 1 otherwise; Units9 or
                        // Units10 at zero or below count as 1. For example, Units6 = 100, Units7 =
                        // 2, Units9 = 0 and Units10 = 3 give 100 × 2 × 1 × 3 = 600.
                        var transRatio = (args.EquipSettings["UsingTransformationRatio"] == 1.ToString()) ? args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1) : 1;

                        // ToArray fixes the selection, so OnMakePresentRowBegin can read it back
                        // as a PresentField[] cast from args.Objects.
                        var fieldsEnergy = args.Fields.Values.Where(c => c.Field.Name.StartsWith("P") || c.Field.Name.StartsWith("Q")).ToArray();
                        foreach (var fieldEnergy in fieldsEnergy)
                        {
                            // The factor is 60 × transRatio / (constant × 2 × Units2). With a
                            // 30-minute period the denominator becomes constant × 60, so the 60
                            // cancels and the factor is transRatio divided by the constant. Only
                            // the conversion changes; the field's measure unit is kept.
                            fieldEnergy.Settings = new TableFieldSettings(fieldEnergy.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, 60 * transRatio / (equipTypeConst.Value * 2 * time)));
                        }
                        // Stored under the same key for every table, so OnMakePresentRowBegin can
                        // handle profile, day and month rows alike.
                        args.Objects["fieldsEnergy"] = fieldsEnergy;
                    }
                    break;
                case Archive_Day:
                case Archive_Month:
                    {
                        var transRatio = (args.EquipSettings["UsingTransformationRatio"] == 1.ToString()) ? args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1) : 1;

                        // In the day and month tables every energy field starts with A or R,
                        // including the "_итог" copies, so all 40 are converted here.
                        var fieldsEnergy = args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray();
                        foreach (var fieldEnergy in fieldsEnergy)
                        {
                            // The raw count is scaled by 0.001 and by the ratio. For example, a
                            // ratio of 200 gives a factor of 0.2.
                            fieldEnergy.Settings = new TableFieldSettings(fieldEnergy.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, (double)0.001 * transRatio));
                        }
                        args.Objects["fieldsEnergy"] = fieldsEnergy;

                        // Pairs are collected only when Units8 is 1. Otherwise the key is set to
                        // null, and OnMakePresentRowEnd skips null.
                        if (args.EquipSettings.Units8 == 1)
                        {
                            var sfxs = new string[] { "AплюсT", "AминусT", "RплюсT", "RминусT" };
                            var fieldsForCopyDelta = new List<Tuple<PresentField, PresentField>>();
                            for (var i = 0; i <= 4; i++)
                            {
                                var s = (i == 0) ? "сум" : i.ToString();

                                foreach (var sfx in sfxs)
                                {
                                    PresentField fieldDelta, fieldTotal;
                                    // A pair is added only when both field names are present in
                                    // args.Fields, so missing fields are quietly left out.
                                    if (
                                        args.Fields.TryGetValue(sfx + s + "_итог", out fieldDelta) &&
                                        args.Fields.TryGetValue(sfx + s, out fieldTotal)
                                    )
                                    {
                                        fieldsForCopyDelta.Add(new Tuple<PresentField, PresentField>(fieldDelta, fieldTotal));
                                    }
                                }
                            }
                            args.Objects["fieldsForCopyDelta"] = fieldsForCopyDelta;
                        }
                        else
                        {
                            args.Objects["fieldsForCopyDelta"] = null;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs before each row is filled. For single-direction meters (Units4 = 1) it resets
        /// energy values equal to a fixed marker to 0. It depends on "fieldsEnergy" having been
        /// stored by OnMakePresentEquipSettingsChanged.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.EquipSettings.Units4 == 1)
            {
                var fieldsEnergy = (PresentField[])args.Objects["fieldsEnergy"];
                // Day and month tables compare against uint.MaxValue; every other span, the
                // profile table included, compares against 65535, the largest 16-bit value.
                uint uneven;
                if (
                    (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day]) ||
                    (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                )
                {
                    uneven = uint.MaxValue;
                }
                else
                {
                    uneven = 65535u;
                }
                foreach (var fieldEnergy in fieldsEnergy)
                {
                    // Null values are left as they are. Every non-null value goes through
                    // Convert.ToUInt32, so a stored value must fit in a uint.
                    if ((fieldEnergy.Value != null) && (Convert.ToUInt32(fieldEnergy.Value) == uneven))
                    {
                        fieldEnergy.Value = Convert.ToUInt32(0);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each row is filled. When Units8 is 1, each total field still null takes the
        /// value of its paired "_итог" field; a total that already has a value is never
        /// overwritten.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            object objFieldsForCopyDelta;
            if (
                (args.EquipSettings.Units8 == 1) &&
                args.Objects.TryGetValue("fieldsForCopyDelta", out objFieldsForCopyDelta)
            )
            {
                // The "as" cast yields null for the stored null of the non-extended case, and the
                // null check below then skips the loop.
                var fieldsForCopyDelta = objFieldsForCopyDelta as List<Tuple<PresentField, PresentField>>;
                if (fieldsForCopyDelta != null)
                {
                    foreach (var pair in fieldsForCopyDelta)
                    {
                        if (
                            (pair.Item1.Value != null) &&
                            (pair.Item2.Value == null)
                        )
                        {
                            pair.Item2.Value = pair.Item1.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives names to individual status-word bits for the two event groups registered in the
        /// constructor. Bits with no DefineEquipEvent call here get no named event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                if (args.EquipEventGroup.Name == "СС")
                {
                    // "СС" uses plain bit numbers, so these indexes are the bit positions as
                    // given.
                    args.DefineEquipEvent(0, "Флаг переполнения массива срезов");
                    args.DefineEquipEvent(1, "Флаг неполного среза");
                    args.DefineEquipEvent(2, "Флаг выполнения инициализации памяти");
                    args.DefineEquipEvent(3, "Признак зимнего времени");
                    args.DefineEquipEvent(7, "Недостоверный срез");
                }
                else if (args.EquipEventGroup.Name == "ССтек")
                {
                    // "ССтек" was registered with BitNumberPlusOne, unlike "СС", and this changes
                    // how these indexes are numbered for display.
                    args.DefineEquipEvent(0, "Низкое напряжение батареи");
                    args.DefineEquipEvent(1, "Нарушено функ-е памяти №2");
                    args.DefineEquipEvent(2, "Нарушено функ-е UART1");
                    args.DefineEquipEvent(3, "Нарушено функ-е ADS");
                    args.DefineEquipEvent(4, "Ошибка обмена с памятью №1");
                    args.DefineEquipEvent(5, "Нарушено функ-е RTC");
                    args.DefineEquipEvent(6, "Нарушено функ-е памяти №3");
                    args.DefineEquipEvent(8, "Ошибка КС программы");
                    args.DefineEquipEvent(9, "Ошибка КС массива калибровочных коэфф. в Flash MSP430");
                    args.DefineEquipEvent(10, "Ошибка КС массива регистров накопленной энергии");
                    args.DefineEquipEvent(11, "Ошибка КС адреса прибора");
                    args.DefineEquipEvent(12, "Ошибка КС серийного номера");
                    args.DefineEquipEvent(13, "Ошибка КС пароля");
                    args.DefineEquipEvent(14, "Ошибка КС массива варианта исполнения счетчика");
                    args.DefineEquipEvent(15, "Ошибка КС байта тарификатора");
                    args.DefineEquipEvent(16, "Ошибка КС байта управления нагрузкой");
                    args.DefineEquipEvent(17, "Ошибка КС лимита мощности");
                    args.DefineEquipEvent(18, "Ошибка КС лимита энергии");
                    args.DefineEquipEvent(19, "Ошибка КС байта параметров UARTа");
                    args.DefineEquipEvent(20, "Ошибка КС параметров индикации(по тарифам)");
                    args.DefineEquipEvent(21, "Ошибка КС параметров индикации(по периодам)");
                    args.DefineEquipEvent(22, "Ошибка КС множителя тайм-аута");
                    args.DefineEquipEvent(23, "Ошибка КС байта программируемых флагов");
                    args.DefineEquipEvent(24, "Ошибка КС массива праздничных дней");
                    args.DefineEquipEvent(25, "Ошибка КС массива тарифного расписания");
                    args.DefineEquipEvent(26, "Ошибка КС массива таймера");
                    args.DefineEquipEvent(27, "Ошибка КС массива сезонных переходов");
                    args.DefineEquipEvent(28, "Ошибка КС массива местоположения прибора");
                    args.DefineEquipEvent(29, "Ошибка КС массива коэффициентов трансформации");
                    args.DefineEquipEvent(30, "Ошибка КС массива регистров накопления по периодам времени");
                    args.DefineEquipEvent(31, "Ошибка КС параметров среза");
                    args.DefineEquipEvent(32, "Ошибка КС регистров среза");
                    args.DefineEquipEvent(33, "Ошибка КС указателей журнала событий");
                    args.DefineEquipEvent(34, "Ошибка КС записи журнала событий");
                    args.DefineEquipEvent(35, "Ошибка КС регистра учета технических потерь");
                    args.DefineEquipEvent(36, "Ошибка КС мощностей технических потерь");
                    args.DefineEquipEvent(37, "Ошибка КС массива регистров накопленной энергии потерь");
                    args.DefineEquipEvent(38, "Ошибка КС регистров энергии пофазного учета");
                    args.DefineEquipEvent(39, "Флаг поступления широковещательного сообщения");
                    args.DefineEquipEvent(40, "Ошибка КС указателей журнала ПКЭ");
                    args.DefineEquipEvent(41, "Ошибка КС записи журнала ПКЭ");
                    args.DefineEquipEvent(46, "Флаг выполнения процедуры коррекции времени");
                    args.DefineEquipEvent(47, "Напряжение батареи менее 2,65 В");
                }
            }
        }

        /// <summary>
        /// A bus address given as text must parse as an int; non-numeric text returns false without
        /// calling the integer overload, which performs the range check.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int addr;
            return
                int.TryParse(busAddress, out addr) &&
                ValidateBusAddress(addr);
        }
    }
}
