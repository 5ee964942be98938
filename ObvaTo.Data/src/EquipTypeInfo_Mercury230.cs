/*
 * Describes one meter model polled over Modbus to the generic equipment framework that this class
 * derives from. The constructor registers setting registers, measure parameters, tariff and phase
 * channels and three archive tables. The overrides then work in turn: they validate settings read
 * from the meter and copy register replies into EquipSettingsInfo, define table columns, and pick
 * the profile table's span from the integration period. They also scale raw energy values, then
 * zero unidirectional fill values and name status-word bits. OnMakePresentRowBegin reads the
 * energy-field array that OnMakePresentEquipSettingsChanged stores under "fieldsEnergy" in
 * args.Objects, so that hook has to run first on the same args.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Определяет параметры и методы для прибора "Меркурий 230" в режиме Modbus.
    /// </summary>
    public sealed class EquipTypeInfo_Mercury230 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Table ids passed to DefineTable and matched against TableInfo.ParamId in every switch
        /// below; Archive_Profile is the only table whose span and scaling depend on the
        /// integration period.
        /// </summary>
        public const int Archive_Profile = 43998;
        public const int Archive_Day = 44000;
        public const int Archive_Month = 44002;
        /// <summary>
        /// Pulse constants keyed by Id 0..5. Units5 picks one entry when profile values are scaled,
        /// and OnCheckEquipSettings accepts Units5 only in 0..5, the same set as these keys.
        /// </summary>
        internal ReadOnlyDictionary<int, ElectricalConst> Consts { get; private set; }
        /// <summary>
        /// The order of steps matters here: Consts must exist before the UnitCode5 list is filled
        /// from it, "СС" and "ССтек" must be defined before their event groups look them up, and
        /// the tariff params must exist before OnDefineTable looks them up by name.
        /// </summary>
        internal EquipTypeInfo_Mercury230(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultPassword = "111111";

            var tmpConsts = new ElectricalConst[]
            {
                 new ElectricalConst(0, 5000, "5000 имп/квт*ч")
                ,new ElectricalConst(1, 25000, "25000 имп/квт*ч")
                ,new ElectricalConst(2, 1250, "1250 имп/квт*ч")
                ,new ElectricalConst(3, 500, "500 имп/квт*ч")
                ,new ElectricalConst(4, 1000, "1000 имп/квт*ч")
                ,new ElectricalConst(5, 250, "250 имп/квт*ч")
            };
            // ToDictionary throws ArgumentException on a repeated key, so every ElectricalConst Id
            // in the array must be unique.
            Consts = new ReadOnlyDictionary<int, ElectricalConst>(tmpConsts.ToDictionary((c) => c.Id));

            #region EquipSettings
            EquipSettingParam esp;
            // The three list keys are sample versions, one for each group that OnGetVersionGroup
            // returns: 0, 1 and 2.
            esp = DefineSettings(new EquipSettingParam(43803, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("1.5.0", "меньше 1.5.20");
            esp.values.Add("1.5.20", "с 1.5.20 по 2.2.10");
            esp.values.Add("2.2.20", "2.2.20 и больше");

            esp = DefineSettings(new EquipSettingParam(43800, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Reply from register 44001 lands in Units2, which must be 1..60. It is used as
            // minutes for the profile span and as a divisor in profile scaling.
            esp = DefineSettings(new EquipSettingParam(44001, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Длительность периода интегрирования", EquipSettingParamValueTypeEnum.String));

            esp = DefineSettings(new EquipSettingParam(43813, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Режим тарификатора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "многотарифный");
            esp.values.Add("1", "однотарифный");

            esp = DefineSettings(new EquipSettingParam(43999, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Число направлений", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "двунаправленный");
            esp.values.Add("1", "однонаправленный");

            // Keys are the Consts ids as strings ("0".."5"), so the chosen value maps straight
            // back into Consts through Units5.
            esp = DefineSettings(new EquipSettingParam(43812, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));
            foreach (var item in Consts)
                esp.values.Add(item.Key.ToString(), item.Value.Caption);

            // Units6 is filled from register 43997 and must be 1..65535; it is a factor in the
            // transformation product.
            esp = DefineSettings(new EquipSettingParam(43997, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));

            esp = DefineSettings(new EquipSettingParam(43996, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));

            // Units8 defaults to "0" here and is checked to be 0 or 1.
            esp = DefineSettings(new EquipSettingParam(44003, EquipSettingParamPurposeEnum.Equip, null, "UnitCode8", "Наличие расширенного архива", EquipSettingParamValueTypeEnum.List));
            esp.DefaultValue = "0";
            esp.values.Add("0", "нет");
            esp.values.Add("1", "да");

            // Params with id 0 and purpose None have no case in OnProcessEquipSettingResponses, so
            // they are never filled from a meter reply. The present hooks compare this value with
            // "1" to decide whether to apply transformation ratios at all.
            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
            esp.DefaultValue = "1";
            esp.values.Add("0", "нет");
            esp.values.Add("1", "да");

            // The present hooks use Units9 only when it is above 0, otherwise a factor of 1, so
            // the default "1" and any non-positive value leave the product unchanged.
            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Пользовательский коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
            esp.DefaultValue = "1";

            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Пользовательский коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
            esp.DefaultValue = "1";

            // ExtendedVersion is read from register 226500; if it is still null,
            // OnCheckEquipSettings reports NoVersion.
            esp = DefineSettings(new EquipSettingParam(226500, EquipSettingParamPurposeEnum.Equip, null, "ExtendedVersion", "Учет профиля средних мощностей", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "нет");
            esp.values.Add("1", "да");
            #endregion

            SchemeSystemType = SchemeSystemTypeEnum.ES;
            #region MeasureParams
            // Device clock, read from register 43815.
            DefineMeasureParam(new MeasureParam("Time", 43815, CommonParamEnum.DateTime));

            var msEs = new MeasureSystem(1, string.Format("ЭС"));
            DefineMeasureSystem(msEs);

            var mcgT = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcgT);

            var mcgF = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcgF);

            // Sum energy params carry no register. OnDefineTable looks them up by the "сум" suffix
            // it builds for loop index 0 in the day and month tables.
            DefineMeasureParam(new MeasureParam(msEs, "AплюсTсум", CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(msEs, "AминусTсум", CommonParamEnum.ElectricEnergyActiveReverseSum));
            DefineMeasureParam(new MeasureParam(msEs, "RплюсTсум", CommonParamEnum.ElectricEnergyReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(msEs, "RминусTсум", CommonParamEnum.ElectricEnergyReactiveReverseSum));

            // "СС" has no register and numbers its bits from zero (BitNumber), while "ССтек" reads
            // register 43807 and uses BitNumberPlusOne. OnGetEquipEvents names the bits by
            // matching these group names exactly.
            DefineMeasureParam(new MeasureParam(msEs, "СС", CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(msEs, "ССтек", 43807, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));

            // Power params without a register; the profile table binds its "Aплюс".."Rминус"
            // energy columns to them.
            DefineMeasureParam(new MeasureParam(msEs, "Pплюс", CommonParamEnum.ElectricPowerActiveDirectSum));
            DefineMeasureParam(new MeasureParam(msEs, "Pминус", CommonParamEnum.ElectricPowerActiveReverseSum));
            DefineMeasureParam(new MeasureParam(msEs, "Qплюс", CommonParamEnum.ElectricPowerReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(msEs, "Qминус", CommonParamEnum.ElectricPowerReactiveReverseSum));

            // Total powers and frequency, each with its own register.
            DefineMeasureParam(new MeasureParam(msEs, "P", 43870, CommonParamEnum.ElectricPowerActiveSum));
            DefineMeasureParam(new MeasureParam(msEs, "Q", 43874, CommonParamEnum.ElectricPowerReactiveSum));
            DefineMeasureParam(new MeasureParam(msEs, "S", 43878, CommonParamEnum.ElectricPowerFullSum));
            DefineMeasureParam(new MeasureParam(msEs, "F", 43892, CommonParamEnum.ElectricFrequency));

            // Produces AплюсT1..RминусT4 (16 params). OnDefineTable rebuilds these names for
            // indexes 1..4, so both loops must keep the same range.
            for (int i1 = 1; i1 <= 4; i1++) // Цикл тарифов
            {
                var mcT = new MeasureChannel(mcgT, i1, string.Format("Тариф {0}", i1), msEs, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(mcT);

                DefineMeasureParam(new MeasureParam(mcT, "AплюсT" + i1, CommonParamEnum.ElectricEnergyActiveDirect));
                DefineMeasureParam(new MeasureParam(mcT, "AминусT" + i1, CommonParamEnum.ElectricEnergyActiveReverse));
                DefineMeasureParam(new MeasureParam(mcT, "RплюсT" + i1, CommonParamEnum.ElectricEnergyReactiveDirect));
                DefineMeasureParam(new MeasureParam(mcT, "RминусT" + i1, CommonParamEnum.ElectricEnergyReactiveReverse));
            }

            // Per-phase registers indexed by phase-1; for example phase 2 gives P2 at 43872, U2 at
            // 43887 and I2 at 43890.
            var ia1 = new[] { 43871, 43872, 43873 };
            var ia2 = new[] { 43875, 43876, 43877 };
            var ia3 = new[] { 43879, 43880, 43881 };
            var ia4 = new[] { 43889, 43890, 43891 };
            var ia5 = new[] { 43886, 43887, 43888 };

            for (int i1 = 1; i1 <= 3; i1++) // Цикл фаз
            {
                var mcF = new MeasureChannel(mcgF, i1, string.Format("Фаза {0}", i1), msEs, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(mcF);

                DefineMeasureParam(new MeasureParam(mcF, "P" + i1, ia1[i1 - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(mcF, "Q" + i1, ia2[i1 - 1], CommonParamEnum.ElectricPowerReactive));
                DefineMeasureParam(new MeasureParam(mcF, "S" + i1, ia3[i1 - 1], CommonParamEnum.ElectricPowerFull));
                DefineMeasureParam(new MeasureParam(mcF, "I" + i1, ia4[i1 - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(mcF, "U" + i1, ia5[i1 - 1], CommonParamEnum.ElectricVoltage));
            }
            #endregion

            #region Tables
            // The profile table is defined with an empty span; its real span comes from
            // OnGetTableSpan and the integration period.
            DefineTable(new TableInfo(Archive_Profile, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 4096), null, "Profile"); // от 1 мин до 1 часа
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1));
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 11));
            #endregion
        }

        /// <summary>
        /// Rows of every table of this meter are stamped as StartNextInterval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Returns -1 when GetVersionParts yields null, otherwise a group from the first three
        /// parts. For example "1.5.19" gives 0, "2.1.5" gives 1, and "2.2.20" or "3.0.0" gives 2,
        /// which matches the keys of the Version list.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versionParts;
            if ((versionParts = GetVersionParts(version, 1, 3)) != null)
            {
                var tmpVersion = new Version(versionParts[0], versionParts[1], versionParts[2]);
                if (tmpVersion < Version.Parse("1.5.20"))
                    return 0;
                else if (tmpVersion >= Version.Parse("1.5.20") && tmpVersion < Version.Parse("2.2.20"))
                    return 1;
                return 2;
            }
            return -1;
        }

        /// <summary>
        /// Checks combine flags with OR, so one call can report both NoVersion and NoSettings; the
        /// result stays Ok only when every test passes. For example, Units2 = 0 with Units4 = 2
        /// still yields a single NoSettings flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Both an unparsable Version and a missing ExtendedVersion raise the same NoVersion
            // flag.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Excluding 0 keeps the profile divisor (ec.Value * 2 * units2) non-zero, and 60 is
            // the largest value OnGetTableSpan turns into a one-hour span.
            if (equipSettings.Units2 < 1 || equipSettings.Units2 > 60)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units3 != 0 && equipSettings.Units3 != 1)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units4 != 0 && equipSettings.Units4 != 1)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Range 0..5 is exactly the set of Consts keys looked up with Units5 during profile
            // scaling.
            if (equipSettings.Units5 < 0 || equipSettings.Units5 > 5)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units6 < 1 || equipSettings.Units6 > 65535)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units7 < 1 || equipSettings.Units7 > 65535)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units8 < 0 || equipSettings.Units8 > 1)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Each reply is matched by ParamId to its target, and only the first parsed value is used.
        /// Replies with other ids are ignored. The serial number goes to TempData rather than to a
        /// setting, and int.Parse throws FormatException if a numeric register returns non-integer
        /// text.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 43803:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 43800:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 226500:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
                        break;
                    case 44001:
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(responseData.Values[0]);
                        break;
                    case 43813:
                        esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(responseData.Values[0]);
                        break;
                    case 43999:
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(responseData.Values[0]);
                        break;
                    case 43812:
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(responseData.Values[0]);
                        break;
                    case 43997:
                        esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(responseData.Values[0]);
                        break;
                    case 43996:
                        esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(responseData.Values[0]);
                        break;
                    case 44003:
                        esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(responseData.Values[0]);
                        break;// Наличие расширенного архива
                }
            }
        }

        /// <summary>
        /// Reports the raw Version string stored from register 43803.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Profile columns are Time, Tинт, the "СС" event pair and four energy columns bound to the
        /// power params. Day and Month share one layout: Time plus four energies for the sum and
        /// for each of tariffs 1..4, 20 fields added through DefineMakeTotal.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case Archive_Profile:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // "Tинт" starts with T, so the A/R name filter in
                    // OnMakePresentEquipSettingsChanged does not pick it up for scaling.
                    args.Fields.Add(new TableFieldInfo("Tинт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pплюс"], "Aплюс", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pминус"], "Aминус", MeasureUnitTypeEnum.KiloWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qплюс"], "Rплюс", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qминус"], "Rминус", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    break;
                case Archive_Day:
                case Archive_Month:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    for (int i1 = 0; i1 <= 4; i1++)
                    {
                        // Index 0 maps to the "сум" suffix of the sum params; 1..4 map to the
                        // tariff numbers from the constructor loop.
                        var t = i1 == 0 ? "сум" : i1.ToString();
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AплюсT" + t], "AплюсT" + t, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AминусT" + t], "AминусT" + t, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RплюсT" + t], "RплюсT" + t, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RминусT" + t], "RминусT" + t, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only the hourly span resolves to a table (the profile); any other span gives null.
        /// </summary>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return Tables[Archive_Profile];
            return null;
        }

        /// <summary>
        /// Only the profile table with a positive Units2 gets a span. For example, Units2 = 30
        /// gives 0 h 30 min and Units2 = 60 gives 1 h 0 min. Every other case, including null
        /// arguments, gives Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == Archive_Profile && equipSettingsInfo.Units2 > 0)
            {
                if (equipSettingsInfo.Units2 == 60)
                    return ArchiveTimeSpan.FromTimes(1, 0, 0);
                else
                    return ArchiveTimeSpan.FromTimes(0, equipSettingsInfo.Units2, 0);
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Picks a multiplier for each energy column from the current settings and stores the
        /// affected fields under "fieldsEnergy" for OnMakePresentRowBegin.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            PresentField[] fieldsEnergy;
            int units6x7xTransformationRatio;
            ElectricalConst ec;
            int units2;
            switch (args.Table.ParamId)
            {
                case Archive_Profile:
                    // Units5 must be a Consts key; OnCheckEquipSettings keeps it in that range.
                    ec = Consts[args.EquipSettings.Units5];
                    units2 = args.EquipSettings.Units2;
                    // With UsingTransformationRatio "1", the factor is Units6 * Units7 times
                    // Units9 and Units10 when each is positive; otherwise it is 1. For example, 60
                    // * 100 with the other two at 1 gives 6000.
                    units6x7xTransformationRatio = args.EquipSettings["UsingTransformationRatio"] == "1" ? (args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1)) : 1;
                    // Selects columns whose names start with Latin A or R: the energy columns.
                    // Time, Tинт and the "СС" field (Cyrillic С) are left out.
                    fieldsEnergy = args.Fields.Values.Where((c) => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray();
                    foreach (var field in fieldsEnergy)
                        field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, 60 * units6x7xTransformationRatio / (ec.Value * 2 * units2)));
                    args.Objects["fieldsEnergy"] = fieldsEnergy;
                    break;
                case Archive_Day:
                case Archive_Month:
                    // Same ratio rule as the profile case.
                    units6x7xTransformationRatio = args.EquipSettings["UsingTransformationRatio"] == "1" ? (args.EquipSettings.Units6 * args.EquipSettings.Units7 * (args.EquipSettings.Units9 > 0 ? args.EquipSettings.Units9 : 1) * (args.EquipSettings.Units10 > 0 ? args.EquipSettings.Units10 : 1)) : 1;
                    fieldsEnergy = args.Fields.Values.Where((c) => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray();
                    foreach (var field in fieldsEnergy)
                        field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, 0.001 * units6x7xTransformationRatio));
                    args.Objects["fieldsEnergy"] = fieldsEnergy;
                    break;
            }
        }

        /// <summary>
        /// Acts only for a unidirectional meter (Units4 == 1). A raw energy value equal to the
        /// table's all-ones fill value is replaced with 0: 0xFFFFFFFF for day or month spans and
        /// 0xFFFF otherwise. Null values are left as they are.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.EquipSettings.Units4 == 1) // Однонаправленный прибор?
            {
                // Reads the array stored by OnMakePresentEquipSettingsChanged for this table.
                var fieldsEnergy = (PresentField[])args.Objects["fieldsEnergy"];
                uint s0;
                // The table kind is chosen by comparing spans rather than ParamId, so the profile
                // table takes the 0xFFFF branch for any integration period.
                if (args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day] || args.Table.Span == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Month])
                    s0 = 0xFFFFFFFF; // FFFF FFFF
                else
                    s0 = 0xFFFF; // 0000 FFFF
                foreach (var field in fieldsEnergy)
                    if (field.Value != null && Convert.ToUInt32(field.Value) == s0)
                        field.Value = Convert.ToUInt32(0);
            }
        }

        /// <summary>
        /// Names the bits of the two status-word groups. Bits not listed, such as 4..6 of "СС" or 7
        /// and 42..45 of "ССтек", get no event, and groups with other names get none at all.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                if (args.EquipEventGroup.Name == "СС")
                {
                    args.DefineEquipEvent(0, "Флаг переполнения массива срезов");
                    args.DefineEquipEvent(1, "Флаг неполного среза");
                    args.DefineEquipEvent(2, "Флаг выполнения инициализации памяти");
                    args.DefineEquipEvent(3, "Признак зимнего времени");
                    args.DefineEquipEvent(7, "Недостоверный срез");
                }
                else if (args.EquipEventGroup.Name == "ССтек")
                {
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
        /// Text that does not parse as an int is rejected at once; numeric text is passed to the
        /// base check's int overload.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            if (int.TryParse(busAddress, out var tmpVal))
            {
                return base.ValidateBusAddress(tmpVal);
            }
            return false;
        }
    }
}
