/*
 * Describes a LoRa-connected metering device with four pulse inputs: its configurable settings,
 * measurement channels, status events and one time-keyed interval archive. The constructor
 * registers settings UnitCode1–UnitCode17 and, for each input, a raw counter plus six derived
 * quantities. The overrides then validate settings, store values read back from the device, lay
 * out archive fields and pick units. For input N, UnitCode(N+9) picks the measure unit and
 * UnitCode(N+13) the impulse weight; OnMakePresentRowBegin multiplies the raw count by that weight
 * into whichever derived field matches the chosen unit's group, and UnitCode8 sets the archive
 * interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вега-SI12
    /// </summary>
    public class EquipTypeInfo_Vega_SI12 : EquipTypeInfo
    {
        internal EquipTypeInfo_Vega_SI12(EquipTypeInfoSettings settings) :
            base(settings, EquipTypeCategoryEnum.Vega)
        {
            // Archives is the only capability flag set for this type.
            Capability = EquipTypeCapabilityEnum.Archives;
            // Limits connections to LoRa groups, for all connection type cases.
            SetConnectionGroupType(ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All);

            #region Теплосчётчики параметры
            // Settings 288000–288008 map one-to-one onto UnitCode1–UnitCode9;
            // OnProcessEquipSettingResponses relies on the same pairing when it stores device
            // responses.
            EquipSettingParam equipSettingParam = DefineSettings(new EquipSettingParam(
                    288000,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode1", "Подтверждение", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("1", "запрашивать");
            equipSettingParam.values.Add("2", "не запрашивать");

            // The retransmit count is free text, not a list.
            equipSettingParam =
                DefineSettings(new EquipSettingParam(
                    288001,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode2", "Количество переповторов пакета", EquipSettingParamValueTypeEnum.String));

            // Each of inputs 1–4 has its mode chosen as pulse ("1") or alarm ("2").
            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288002,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode3", "Режим входа 1", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("1", "импульсный");
            equipSettingParam.values.Add("2", "охранный");

            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288003,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode4", "Режим входа 2", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("1", "импульсный");
            equipSettingParam.values.Add("2", "охранный");

            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288004,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode5", "Режим входа 3", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("1", "импульсный");
            equipSettingParam.values.Add("2", "охранный");

            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288005,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode6", "Режим входа 4", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("1", "импульсный");
            equipSettingParam.values.Add("2", "охранный");

            // List keys are device codes, not ordered by duration: 5, 6 and 7 are the minute
            // choices and 1–4 are the hour choices.
            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288006,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode7", "Период передачи данных", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("5", "5 мин");
            equipSettingParam.values.Add("6", "15 мин");
            equipSettingParam.values.Add("7", "30 мин");
            equipSettingParam.values.Add("1", "1 час");
            equipSettingParam.values.Add("2", "6 часов");
            equipSettingParam.values.Add("3", "12 часов");
            equipSettingParam.values.Add("4", "24 часа");

            // The chosen code drives the archive row interval through OnGetTableSpan, which
            // decodes the same codes, e.g. "6" gives 15 minutes.
            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288007,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode8", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
            equipSettingParam.values.Add("5", "5 мин");
            equipSettingParam.values.Add("6", "15 мин");
            equipSettingParam.values.Add("7", "30 мин");
            equipSettingParam.values.Add("1", "1 час");
            equipSettingParam.values.Add("2", "6 часов");
            equipSettingParam.values.Add("3", "12 часов");
            equipSettingParam.values.Add("4", "24 часа");

            equipSettingParam = DefineSettings(new EquipSettingParam(
                    288008,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode9", "Часовой пояс в минутах", EquipSettingParamValueTypeEnum.String));



            // Types found in the second list get a suffix when their group is thermal or active
            // electric energy; every other unit keeps its plain name.
            List<MeasureUnitInfo> meansureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();
            List<MeasureUnitTypeEnum> meansureUnitDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // UnitCode10–UnitCode13 choose the unit for inputs 1–4 (ch − 9); GetTableFieldSettings
            // and OnMakePresentRowBegin read them back as UnitCode(N+9).
            for (int ch = 10; ch <= 13; ch++)
            {
                // Param id 0 is used for every UnitCode10–UnitCode17 setting, so none of them is
                // matched in OnProcessEquipSettingResponses.
                equipSettingParam = DefineSettings(new EquipSettingParam(0,
                    EquipSettingParamPurposeEnum.None,
                    default(TableKey), "UnitCode" + ($"{ch}"), $"Размерность входа {ch - 9}", EquipSettingParamValueTypeEnum.List));
                foreach (var meansureUnitInfo in meansureUnitInfos)
                {
                    if (meansureUnitDublicate.Contains(meansureUnitInfo.Type) && meansureUnitInfo.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        equipSettingParam.values.Add(((int)meansureUnitInfo.Type).ToString(), meansureUnitInfo.Name + " тепло");
                    else if (meansureUnitDublicate.Contains(meansureUnitInfo.Type) && meansureUnitInfo.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                        equipSettingParam.values.Add(((int)meansureUnitInfo.Type).ToString(), meansureUnitInfo.Name + " электр.");
                    else
                        equipSettingParam.values.Add(((int)meansureUnitInfo.Type).ToString(), meansureUnitInfo.Name);
                }
                // Each input defaults to cubic metres, stored as the numeric unit type in the same
                // form as the list keys.
                equipSettingParam.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }
            // UnitCode14–UnitCode17 hold the impulse weights of inputs 1–4 as text, read back as
            // UnitCode(N+13); the default "1" leaves the raw count unchanged.
            equipSettingParam = DefineSettings(new EquipSettingParam(
                            0,
                            EquipSettingParamPurposeEnum.None,
                            default(TableKey), "UnitCode14", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            equipSettingParam.DefaultValue = "1";
            equipSettingParam = DefineSettings(new EquipSettingParam(
                            0,
                            EquipSettingParamPurposeEnum.None,
                            default(TableKey), "UnitCode15", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            equipSettingParam.DefaultValue = "1";
            equipSettingParam = DefineSettings(new EquipSettingParam(
                            0,
                            EquipSettingParamPurposeEnum.None,
                            default(TableKey), "UnitCode16", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));
            equipSettingParam.DefaultValue = "1";
            equipSettingParam = DefineSettings(new EquipSettingParam(
                            0,
                            EquipSettingParamPurposeEnum.None,
                            default(TableKey), "UnitCode17", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));
            equipSettingParam.DefaultValue = "1";


            #endregion

            #region Схемы
            SchemeSystemType = SchemeSystemTypeEnum.SO |
                               SchemeSystemTypeEnum.GVS |
                               SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.ES |
                               SchemeSystemTypeEnum.GS |
                               SchemeSystemTypeEnum.PS |
                               SchemeSystemTypeEnum.MS |
                               SchemeSystemTypeEnum.Refill |
                               SchemeSystemTypeEnum.SV |
                               SchemeSystemTypeEnum.STV;
            #endregion

            #region Мгновенные значения (каналы измерений)
            // A single measuring system carries both the status word and all four input channels.
            MeasureSystem measureSystem_1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem_1);
            // Must be defined before the event group, which looks this parameter up by name in
            // MeasureParams; OnGetEquipEvents names its bits.
            DefineMeasureParam(new MeasureParam(
                measureSystem_1,
                "СостВх",
                false,
                StatusWordFormatEnum.Binary,
                new CommonParamEnum[] { CommonParamEnum.StatusWord }));

            //статусные слова
            DefineEquipEventGroup(MeasureParams["СостВх"],
                                      new EquipEventGroup("СостВх",
                                                          BitNumberStyleEnum.BitNumber));

            // One channel group holds all four inputs.
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // Inputs 1–4 each get a channel and six parameters: mass, volume, heat, active and
            // reactive electric energy, and raw impulses. Their names must match the MeasureParams
            // lookups in OnDefineTable.
            for (int ch = 1; ch <= 4; ch++)
            {
                MeasureChannel measureChannel = new MeasureChannel(
                    measureChannelGroup, ch, $"Вход {ch}",
                    measureSystem_1,
                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.PS,
                        SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.STV,
                        SchemeChannelTypeEnum.GS,
                        SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(measureChannel);

            DefineMeasureParam(new MeasureParam(measureChannel, $"M_вход{ch}",
                new CommonParamEnum[] { CommonParamEnum.Weight }));
            DefineMeasureParam(new MeasureParam(measureChannel, $"V_вход{ch}",
                new CommonParamEnum[] { CommonParamEnum.Volume }));
            DefineMeasureParam(new MeasureParam(measureChannel, $"Q_вход{ch}",
                new CommonParamEnum[] { CommonParamEnum.ThermalEnergy }));
            DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_акт_вход{ch}",
                new CommonParamEnum[] { CommonParamEnum.ElectricEnergyActive }));
            DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_реакт_вход{ch}",
                new CommonParamEnum[] { CommonParamEnum.ElectricEnergyReactive }));
                // The impulse parameter has no common-parameter mapping.
                DefineMeasureParam(new MeasureParam(measureChannel, $"Импульс_вход{ch}"));
            }

            #endregion

            #region Архивные таблицы
            // Интегральные архивные таблицы
            DefineTable(new TableInfo(288009, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 1, 0), null, null);
            #endregion
        }

        /// <summary>
        /// Flags NoSettings when any of UnitCode1–UnitCode13 is absent; the impulse weights
        /// UnitCode14–UnitCode17 are not checked here.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            for (int ch = 1; ch <= 13; ch++)
            {
                if (equipSettings[$"UnitCode{ch}"] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Stores the first parsed value of each response for params 288000–288008 into
        /// UnitCode1–UnitCode9. Responses with any other ParamId are ignored, so the unit and
        /// weight settings are not filled from here.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var request in responses)
            {
                ResponseData responseData = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case 288000:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 288001:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 288002:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 288003:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                    case 288004:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
                        break;
                    case 288005:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = responseData.Values[0];
                        break;
                    case 288006:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = responseData.Values[0];
                        break;
                    case 288007:
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = responseData.Values[0];
                        break;
                    case 288008:
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = responseData.Values[0];
                        break;
                }
            }
        }

        #region для архивных таблиц
        /// <summary>
        /// Lays out table 288009: time, battery charge and temperature, then for each input a raw
        /// uint counter and six derived fields, all registered through DefineMakeDelta with
        /// ZeroValue_UInt32. OnMakePresentRowBegin later computes the derived values from the raw
        /// counter.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Other tables get no extra fields from this hook.
            if (args.Table.ParamId == 288009)
            {
                args.Fields.Add(new TableFieldInfo($"Time",
                        new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(DateTime), 4, 3)));
                args.Fields.Add(new TableFieldInfo($"Заряд_батареи",
                    MeasureUnitTypeEnum.Percent, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 1)));
                args.Fields.Add(new TableFieldInfo($"Температура",
                    MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 7)));

                // Вход 1
                args.DefineMakeDelta(new TableFieldInfo($"Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8)),
                    ZeroValue_UInt32);
                // Derived fields are bound to the channel's measure parameters by name, so these
                // strings must equal those defined in the constructor.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_вход1"], $"M_вход1", MeasureUnitGroupTypeEnum.Weight),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_вход1"], $"V_вход1", MeasureUnitGroupTypeEnum.Volume),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_вход1"], $"Q_вход1", MeasureUnitGroupTypeEnum.ThermalEnergy),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_вход1"], $"Qэл_акт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyActive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_вход1"], $"Qэл_реакт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_вход1"], $"Импульс_вход1", MeasureUnitGroupTypeEnum.Impulse),
                    ZeroValue_UInt32);

                // Вход 2
                args.DefineMakeDelta(new TableFieldInfo($"Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)),
                    ZeroValue_UInt32);
                // Input 2 repeats input 1's layout, with its raw counter at position 12 instead of
                // 8.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_вход2"], $"M_вход2", MeasureUnitGroupTypeEnum.Weight),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_вход2"], $"V_вход2", MeasureUnitGroupTypeEnum.Volume),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_вход2"], $"Q_вход2", MeasureUnitGroupTypeEnum.ThermalEnergy),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_вход2"], $"Qэл_акт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyActive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_вход2"], $"Qэл_реакт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_вход2"], $"Импульс_вход2", MeasureUnitGroupTypeEnum.Impulse),
                    ZeroValue_UInt32);

                // Вход 3
                args.DefineMakeDelta(new TableFieldInfo($"Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 16)),
                    ZeroValue_UInt32);
                // Input 3 uses the same layout, with its counter at position 16.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_вход3"], $"M_вход3", MeasureUnitGroupTypeEnum.Weight),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_вход3"], $"V_вход3", MeasureUnitGroupTypeEnum.Volume),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_вход3"], $"Q_вход3", MeasureUnitGroupTypeEnum.ThermalEnergy),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_вход3"], $"Qэл_акт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyActive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_вход3"], $"Qэл_реакт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyReactive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_вход3"], $"Импульс_вход3", MeasureUnitGroupTypeEnum.Impulse),
                    ZeroValue_UInt32);

                // Вход 4
                args.DefineMakeDelta(new TableFieldInfo($"Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20)),
                    ZeroValue_UInt32);
                // Input 4 uses the same layout, with its counter at position 20.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_вход4"], $"M_вход4", MeasureUnitGroupTypeEnum.Weight),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_вход4"], $"V_вход4", MeasureUnitGroupTypeEnum.Volume),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_вход4"], $"Q_вход4", MeasureUnitGroupTypeEnum.ThermalEnergy),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_вход4"], $"Qэл_акт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyActive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_вход4"], $"Qэл_реакт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyReactive),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_вход4"], $"Импульс_вход4", MeasureUnitGroupTypeEnum.Impulse),
                    ZeroValue_UInt32);
            }
        }

        /// <summary>
        /// Gives a derived field its unit only when the unit chosen for its input belongs to the
        /// field's own group. For example, "V_вход2" selects UnitCode11; if that holds cubic
        /// metres, the volume field of input 2 gets that unit, while its mass, heat and energy
        /// fields get the default settings.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                int measureUnitSetting;
                // The first run of digits in the field name is the input number, and UnitCode(N+9)
                // is its unit setting.
                string chPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                // An absent or non-numeric setting leaves measureUnitSetting at 0, and the lookup
                // below then matches only a unit whose type is 0.
                int.TryParse(equipSettings[$"UnitCode{(int.Parse(chPostfix) + 9)}"], out measureUnitSetting);
                List<MeasureUnitInfo> meansureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();

                MeasureUnitInfo measureUnitInfo = meansureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (measureUnitInfo != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                {
                    return new TableFieldSettings(meansureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }
            return default(TableFieldSettings);
        }

        /// <summary>
        /// Converts raw counts into the configured unit for the derived fields of a row. Fields are
        /// picked when they have no real-device type, no StoreNatural and no TotalFieldPostfix
        /// suffix. Each picked field is filled only if its group matches the unit chosen for its
        /// input; since the six fields of an input have different groups, at most one per input is
        /// computed and the rest are not touched.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Every picked field's name must contain digits and its Settings must have a
                // MeasureUnitGroup, since both are used below without checks.
                var fieldsInCh = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null &&
                    f.Value.Field.StoreNatural == null && (!f.Value.Field.Name.EndsWith(TotalFieldPostfix))).Select(f => f.Value);

                List<MeasureUnitInfo> meansureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();
                int measureUnitSetting;
                foreach (var field in fieldsInCh)
                {
                    string chPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                    // UnitCode(N+9) again selects the unit, the same way as in
                    // GetTableFieldSettings.
                    int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(chPostfix)+9}"], out measureUnitSetting);
                    MeasureUnitInfo measureUnitInfo = meansureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (measureUnitInfo != null && field.Field.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                    {
                        // Пересчитана в тепловую и другие единицы измерения
                        var fieldsInImp = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Вход")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // The raw field is the one named Вход… that ends in the same digits; a
                        // missing raw field or a null count leaves the derived field untouched.
                        if (fieldsInImp != null && fieldsInImp.Value != null)
                        {
                            double ImpWeight;
                            // The impulse weight is UnitCode(N+13), e.g. input 2 reads UnitCode15;
                            // with a weight of 0.01 and a raw count of 1500, the field becomes 15.
                            if (StringHelper.TryStringToDouble(args.EquipSettings[$"UnitCode{int.Parse(chPostfix)+13}"], out ImpWeight))
                            {
                                field.Value = (double)fieldsInImp.Value * ImpWeight;
                            }
                            else
                            {
                                // A weight that TryStringToDouble rejects sets the derived value
                                // to null.
                                field.Value = null;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region OnGetEquipEvents (для формирования групп событий внутри прибора)
        /// <summary>
        /// Bits 0–3 of the СостВх status word report alarm inputs 1–4 being triggered; other event
        /// groups get no events here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "СостВх")
            {
                args.DefineEquipEvent(0, $"Сработал охранный вход 1");
                args.DefineEquipEvent(1, $"Сработал охранный вход 2");
                args.DefineEquipEvent(2, $"Сработал охранный вход 3");
                args.DefineEquipEvent(3, $"Сработал охранный вход 4");
            }
        }
        #endregion

        /// <summary>
        /// Turns the UnitCode8 code into the interval of table 288009, using the codes defined for
        /// that list in the constructor; e.g. "1" gives one hour and "4" gives 24 hours. Any other
        /// table, a missing setting or an unknown code yields ArchiveTimeSpan.Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 288009)
            {
                // Compares the raw setting string, so a code matches only if it is written
                // exactly, with no spaces or leading zeros.
                switch (equipSettingsInfo["UnitCode8"])
                {
                    case "5":
                        return ArchiveTimeSpan.FromTimes(0, 5, 0);
                    case "6":
                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                    case "7":
                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    case "1":
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    case "2":
                        return ArchiveTimeSpan.FromTimes(6, 0, 0);
                    case "3":
                        return ArchiveTimeSpan.FromTimes(12, 0, 0);
                    case "4":
                        return ArchiveTimeSpan.FromTimes(24, 0, 0);
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Only a request for the hourly archive span finds a table, and it finds 288009 whatever
        /// interval UnitCode8 configures; every other span returns null.
        /// </summary>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
            {
                return Tables[288009];
            }
            return null;
        }

        /// <summary>
        /// Every table uses the StartNextInterval row-time convention.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
