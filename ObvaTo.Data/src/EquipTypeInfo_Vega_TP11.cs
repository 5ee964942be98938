/*
 * Describes one Vega-category device type that connects over LoRa. The constructor registers its
 * hardware settings, a measure system with three status-word parameters, one channel with current,
 * limit, temperature and pressure parameters, and a single time-keyed archive table, 291011.
 * Device responses fill settings stored under UnitCode keys, and the other overrides read them:
 * UnitCode8 picks the archive span, UnitCode14 picks the unit of the computed field, and
 * UnitCode10 to UnitCode13 scale the measured current into that field. OnDefineTable supplies the
 * table columns, OnGetEquipEvents names the status-word bits, and OnMakePresentRowBegin fills the
 * computed field for each row.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ObvaTo.Data
{
	/// <summary>
	/// Sealed description of this device type. All of its structure is built in the constructor,
	/// and the overrides below read that structure back by name or ParamId.
	/// </summary>
	public sealed class EquipTypeInfo_Vega_TP11 : EquipTypeInfo
	{
		#region Constructors

        /// <summary>
        /// Builds the description in a fixed order: settings first, then the measure system and its
        /// params, then the channel and its params, and the table last. The table's columns look
        /// params up in MeasureParams by name, so a param renamed here must also be renamed in
        /// OnDefineTable and OnGetEquipEvents.
        /// </summary>
        internal EquipTypeInfo_Vega_TP11(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Vega)
        {
            Capability = EquipTypeCapabilityEnum.Archives;

            // Every connection case of the LoRa group is allowed for this type.
            SetConnectionGroupType(ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All);

            #region Параметры аппаратной настройки

            // Each setting pairs a ParamId with a UnitCode key. OnProcessEquipSettingResponses
            // maps ParamIds back to these keys, and OnCheckEquipSettings requires every key to be
            // present.
            EquipSettingParam esParam1 = DefineSettings(new EquipSettingParam(291000, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Подтверждение", EquipSettingParamValueTypeEnum.List));
            esParam1.values.Add("1", "запрашивать");
            esParam1.values.Add("2", "не запрашивать");

            esParam1 = DefineSettings(new EquipSettingParam(291001, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Автоматическое управление скоростью", EquipSettingParamValueTypeEnum.String));
            esParam1.values.Add("1", "включено");
            esParam1.values.Add("2", "выключено");

            esParam1 = DefineSettings(new EquipSettingParam(291002, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Количество переповторов пакета", EquipSettingParamValueTypeEnum.String));

            // The option keys are not in time order: "5", "6" and "7" are the minute periods, and
            // "1" to "4" are 1 to 24 hours.
            esParam1 = DefineSettings(new EquipSettingParam(291003, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Период передачи данных", EquipSettingParamValueTypeEnum.List));
            esParam1.values.Add("5", "5 мин");
            esParam1.values.Add("6", "15 мин");
            esParam1.values.Add("7", "30 мин");
            esParam1.values.Add("1", "1 час");
            esParam1.values.Add("2", "6 часов");
            esParam1.values.Add("3", "12 часов");
            esParam1.values.Add("4", "24 часа");

            esParam1 = DefineSettings(new EquipSettingParam(291004, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Тревожное сообщение по охранному входу 1", EquipSettingParamValueTypeEnum.List));
            esParam1.values.Add("1", "при замыкании");
            esParam1.values.Add("2", "при размыкании");
            esParam1.values.Add("3", "при замыкании и размыкании");

            esParam1 = DefineSettings(new EquipSettingParam(291005, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Тревожное сообщение по охранному входу 2", EquipSettingParamValueTypeEnum.List));
            esParam1.values.Add("1", "при замыкании");
            esParam1.values.Add("2", "при размыкании");
            esParam1.values.Add("3", "при замыкании и размыкании");

            esParam1 = DefineSettings(new EquipSettingParam(291006, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Время прогрева датчика", EquipSettingParamValueTypeEnum.String));


            // These option keys use the same coding as UnitCode4. OnGetTableSpan turns the
            // selected key into the archive interval, so a key added here needs a matching case
            // there.
            esParam1 = DefineSettings(new EquipSettingParam(291007, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
            esParam1.values.Add("5", "5 мин");
            esParam1.values.Add("6", "15 мин");
            esParam1.values.Add("7", "30 мин");
            esParam1.values.Add("1", "1 час");
            esParam1.values.Add("2", "6 часов");
            esParam1.values.Add("3", "12 часов");
            esParam1.values.Add("4", "24 часа");

            esParam1 = DefineSettings(new EquipSettingParam(291008, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Часовой пояс в минутах", EquipSettingParamValueTypeEnum.String));
            

            esParam1 = DefineSettings(new EquipSettingParam(291009, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Нижний лимит тока", EquipSettingParamValueTypeEnum.String));
            

            esParam1 = DefineSettings(new EquipSettingParam(291010, EquipSettingParamPurposeEnum.None, null, "UnitCode11", "Верхний лимит тока", EquipSettingParamValueTypeEnum.String));
            

            esParam1 = DefineSettings(new EquipSettingParam(291010, EquipSettingParamPurposeEnum.None, null, "UnitCode12", "Нижний предел диапазона измерений датчика", EquipSettingParamValueTypeEnum.String));

            esParam1 = DefineSettings(new EquipSettingParam(291010, EquipSettingParamPurposeEnum.None, null, "UnitCode13", "Верхний предел диапазона измерений датчика", EquipSettingParamValueTypeEnum.String));


            // Lists every pressure unit, then every temperature unit, then EmptySpace. Each option
            // key is the integer value of the unit's MeasureUnitTypeEnum as a string, and
            // GetTableFieldSettings and OnMakePresentRowBegin parse it back with int.TryParse.
            esParam1 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode14", "Размерность измеряемой датчиком физической величины", EquipSettingParamValueTypeEnum.List));
            {
                // The unit groups are read from MeasureUnitHelper when the type is built, so the
                // options follow whatever units those groups hold at that time.
                foreach (MeasureUnitInfo mu in MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure).MeasureUnits)
                {
                    esParam1.values.Add(((Int32)mu.Type).ToString(), mu.Name);
                }

                foreach (MeasureUnitInfo mu in MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Temperature).MeasureUnits)
                {
                    esParam1.values.Add(((Int32)mu.Type).ToString(), mu.Name);
                }

                esParam1.values.Add(((Int32)MeasureUnitTypeEnum.EmptySpace).ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptySpace].Name);
                // EmptySpace is the default, so until a unit is chosen, GetTableFieldSettings
                // gives the computed fields the EmptySpace unit.
                esParam1.DefaultValue = ((Int32)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptySpace].Type).ToString();
            }
            #endregion
            #region Структура устройства (ИС, каналы и измеряемые параметры)

            SchemeSystemType = SchemeSystemTypeEnum.All;

            // Single measure system numbered 1. The three params below are attached to it and not
            // to the channel.
            MeasureSystem ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);

            // Each status word has an event group of the same name, and the bits of each group are
            // named in OnGetEquipEvents by matching that name.
            DefineMeasureParam(new MeasureParam(ms, "ПричинаПередачи", false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ПричинаПередачи"], new EquipEventGroup("ПричинаПередачи", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(ms, "СостЛимит", false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СостЛимит"], new EquipEventGroup("СостЛимит", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(ms, "СостВхВых", false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СостВхВых"], new EquipEventGroup("СостВхВых", BitNumberStyleEnum.BitNumber));

            // One channel group holding one channel. The channel may be placed on any of the
            // scheme channel types listed.
            MeasureChannelGroup c = new MeasureChannelGroup();
            DefineMeasureChannelGroup(c);

            MeasureChannel mc = new MeasureChannel(c, 1, string.Format("Канал {0}", 1), ms, 
            SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.MS,
            SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif, SchemeChannelTypeEnum.ES_Phase, SchemeChannelTypeEnum.Condensat, SchemeChannelTypeEnum.SN_in,
            SchemeChannelTypeEnum.SN_out, SchemeChannelTypeEnum.Air_inside, SchemeChannelTypeEnum.Air_outside, SchemeChannelTypeEnum.Temperature, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.Pressure,
            SchemeChannelTypeEnum.SO_out_rev);
            DefineMeasureChannel(mc);

            // The limit and current params are plain values. Their table columns are read from the
            // device and divided by 100.
            DefineMeasureParam(new MeasureParam(mc, "НижнЛимит"));
            DefineMeasureParam(new MeasureParam(mc, "ВерхнЛимит"));
            DefineMeasureParam(new MeasureParam(mc, "ИзмерТок"));

            // Temperature and pressure are tied to common params. Their columns have no device
            // data and are computed per row in OnMakePresentRowBegin.
            DefineMeasureParam(new MeasureParam(mc, "ИзмерТемпература", CommonParamEnum.Temperature));

            DefineMeasureParam(new MeasureParam(mc, "ИзмерДавление", CommonParamEnum.Pressure));

            #endregion
            #region Таблицы архивов (ИС)

            // The only archive table, keyed by time. Its span is passed as Empty here because
            // OnGetTableSpan derives the real span from UnitCode8.
            DefineTable(new TableInfo(291011, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 1, 0), null, null);


            #endregion
        }

        /// <summary>
        /// Reports whether all fourteen UnitCode settings are present. Every missing key ORs in the
        /// same NoSettings flag, so the result is either Ok or NoSettings, and it does not say
        /// which key is missing.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (equipSettings["UnitCode1"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode2"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode3"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode4"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode5"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode6"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode7"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode8"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode9"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode10"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode11"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode12"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode13"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings["UnitCode14"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;


            // Only presence is tested. Values that cannot be parsed are handled later, where they
            // are read.
            return result;
        }

        /// <summary>
        /// Copies the first parsed value of each response into the settings entry for that
        /// response's ParamId. Responses are processed in list order, so if the same ParamId
        /// appears twice, the later value wins.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData ps = ResponseData.Parse(response);

                // Only ParamIds 291000 to 291010 are mapped, and 291010 writes to UnitCode11. A
                // response with any other ParamId is parsed but not stored.
                switch (response.ParamId)
                {
                    case 291000:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = ps.Values[0];
                        break;
                    case 291001:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = ps.Values[0];
                        break;
                    case 291002:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = ps.Values[0];
                        break;
                    case 291003:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = ps.Values[0];
                        break;
                    case 291004:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = ps.Values[0];
                        break;
                    case 291005:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = ps.Values[0];
                        break;
                    case 291006:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = ps.Values[0];
                        break;
                    case 291007:
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = ps.Values[0];
                        break;
                    case 291008:
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = ps.Values[0];
                        break;
                    case 291009:
                        esProcessInfo.EquipSettingsInfo["UnitCode10"] = ps.Values[0];
                        break;
                    case 291010:
                        esProcessInfo.EquipSettingsInfo["UnitCode11"] = ps.Values[0];
                        break;
                }
            }

        }

        /// <summary>
        /// Defines the columns of table 291011. Other tables get no columns from this type.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 291011)
            {
                // Row timestamp. The device side is declared as a DateTime with the size and
                // position given in RealDeviceDataType.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 3)));
                args.Fields.Add(new TableFieldInfo("Заряд_батареи", MeasureUnitTypeEnum.Percent, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 1)));
                args.Fields.Add(new TableFieldInfo("Температура", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 7)));

                // The limit and input/output status bytes are declared as event pairs and bound to
                // their measure params, so their bits are reported through the event groups of the
                // same names.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["СостЛимит"], "СостЛимит", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 2)));
                // The limits and the measured current are raw UInt16 values. ConvertInfo divides
                // them by 100, so a raw 1250 becomes 12.5 mA.
                args.Fields.Add(new TableFieldInfo(MeasureParams["НижнЛимит"], "НижнЛимит", MeasureUnitTypeEnum.MilliAmper, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 8)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["ВерхнЛимит"], "ВерхнЛимит", MeasureUnitTypeEnum.MilliAmper, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 10)));


                args.DefineEventPair(new TableFieldInfo(MeasureParams["СостВхВых"], "СостВхВых", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 13)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["ИзмерТок"], "ИзмерТок", MeasureUnitTypeEnum.MilliAmper, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 14)));

                // The computed columns carry only a unit group and no RealDeviceDataType.
                // OnMakePresentRowBegin filters on exactly that to pick the columns it fills, and
                // GetTableFieldSettings picks their concrete unit.
                args.Fields.Add(new TableFieldInfo(MeasureParams["ИзмерТемпература"], "ИзмерТемпература", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["ИзмерДавление"], "ИзмерДавление", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));
            }
        }

        /// <summary>
        /// Chooses the unit for a column that carries a unit group, using the unit code stored in
        /// UnitCode14. It returns null for columns without settings or without a group, and for any
        /// other mismatch.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null)
            {
                if (tableField.Settings.MeasureUnitGroup != null)
                {
                    int measureUnitSetting;
                    // If parsing fails, measureUnitSetting stays 0 and is matched like any other
                    // code; it then yields a unit only if 0 is a listed pressure or temperature
                    // type or equals EmptySpace.
                    int.TryParse(equipSettings["UnitCode14"], out measureUnitSetting);

                    List<MeasureUnitInfo> measureUnitsPressure = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure).MeasureUnits;
                    MeasureUnitInfo measureUnitPressures = measureUnitsPressure.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);
                    List<MeasureUnitInfo> measureUnitsTemperature = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Temperature).MeasureUnits;
                    MeasureUnitInfo measureUnitTemperatures = measureUnitsTemperature.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);

                    // The selected unit applies only to the column whose group matches it. With a
                    // pressure unit chosen, ИзмерДавление gets that unit, while ИзмерТемпература
                    // falls through and gets null, unless the code is EmptySpace.
                    if (measureUnitPressures != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitPressures.Group.Type)
                        return new TableFieldSettings(measureUnitsPressure.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting));

                    else if (measureUnitTemperatures != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitTemperatures.Group.Type)
                        return new TableFieldSettings(measureUnitsTemperature.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting));


                    else if (measureUnitSetting == (Int32)MeasureUnitTypeEnum.EmptySpace)
                        return new TableFieldSettings(MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptySpace]);
                    
                }
            }
            // Reached for columns without a matching group and for unknown unit codes.
            return null;
        }

        /// <summary>
        /// Fills the computed temperature or pressure value of a row by scaling the measured
        /// current linearly from the current range (UnitCode10 to UnitCode11) onto the sensor range
        /// (UnitCode12 to UnitCode13).
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects the columns that have no device data, no StoreNatural, and no name
                // ending in TotalFieldPostfix. In table 291011, those are the two computed
                // columns.
                IEnumerable<PresentField> valFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);

                MeasureUnitHelper.GetIntegralMeasureUnits();
                List<MeasureUnitInfo> measureUnitsPressure = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure).MeasureUnits;
                List<MeasureUnitInfo> measureUnitsTemperature = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Temperature).MeasureUnits;

                // A missing or unparsable scaling setting becomes NaN, and the computed fields are
                // then left as they came in. These four values
                // are read once per row because they do not change between the fields.
                double rhsValueLower = StringHelper.StringToDouble(args.EquipSettings["UnitCode12"]) ?? double.NaN;
                double rhsValueUpper = StringHelper.StringToDouble(args.EquipSettings["UnitCode13"]) ?? double.NaN;
                double amprLower = StringHelper.StringToDouble(args.EquipSettings["UnitCode10"]) ?? double.NaN;
                double amprUpper = StringHelper.StringToDouble(args.EquipSettings["UnitCode11"]) ?? double.NaN;

                if (double.IsNaN(rhsValueLower) || double.IsNaN(rhsValueUpper) || double.IsNaN(amprLower) || double.IsNaN(amprUpper))
                    return;

                // Only the column whose group matches the unit chosen in UnitCode14 is computed.
                // The other computed column keeps its incoming value.
                foreach (PresentField itemValue in valFields)
                {
                    int measureUnitSetting;
                    // If the code cannot be parsed it becomes 0, and unless 0 is a listed unit
                    // type, neither branch matches and the column is left unchanged.
                    int.TryParse(args.EquipSettings["UnitCode14"], out measureUnitSetting);

                    MeasureUnitInfo measureUnitPressures = measureUnitsPressure.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);
                    MeasureUnitInfo measureUnitTemperatures = measureUnitsTemperature.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);

                    if (measureUnitPressures != null && itemValue.Field.Settings.MeasureUnitGroup.Type == measureUnitPressures.Group.Type)
                    {

                        // The current is found by name prefix, taking the first column whose name
                        // starts with ИзмерТок. If that column is missing or has no value, the
                        // computed column is left unchanged.
                        PresentField presentFieldMeasuredValue = args.Fields.Values.Where(c => c.Field.Name.StartsWith("ИзмерТок")).FirstOrDefault();

                        if (presentFieldMeasuredValue != null && presentFieldMeasuredValue.Value != null)
                        {
                            // The stored current is divided by 100 before use. With amprLower 4,
                            // amprUpper 20, range 0 to 10, and current/100 = 12, the result is 0 +
                            // 10 × (12 − 4) / 16 = 5. A current outside the range, ends included
                            // as valid, sets the value to null.
                            if ((double)presentFieldMeasuredValue.Value / 100 >= amprLower && (double)presentFieldMeasuredValue.Value / 100 <= amprUpper)
                                itemValue.Value =
                                    rhsValueLower + (rhsValueUpper - rhsValueLower) * (((double)presentFieldMeasuredValue.Value / 100 - amprLower) / (amprUpper - amprLower));
                            else
                                itemValue.Value = null;
                        }
                    }
                    else if(measureUnitTemperatures != null && itemValue.Field.Settings.MeasureUnitGroup.Type == measureUnitTemperatures.Group.Type)
                    {
                        // Same computation as the pressure branch, applied when a temperature unit
                        // was chosen.
                        PresentField presentFieldMeasuredValue = args.Fields.Values.Where(c => c.Field.Name.StartsWith("ИзмерТок")).FirstOrDefault();

                        if (presentFieldMeasuredValue != null && presentFieldMeasuredValue.Value != null)
                        {
                            if ((double)presentFieldMeasuredValue.Value / 100 >= amprLower && (double)presentFieldMeasuredValue.Value / 100 <= amprUpper)
                                itemValue.Value =
                                    rhsValueLower + (rhsValueUpper - rhsValueLower) * (((double)presentFieldMeasuredValue.Value / 100 - amprLower) / (amprUpper - amprLower));
                            else
                                itemValue.Value = null;
                        }
                    }
                   
                }

            }

        }

        /// <summary>
        /// Names the bits of the three status-word event groups by group name. Any other group gets
        /// no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Bits 0 to 4 of ПричинаПередачи give the cause of a transmission.
            if (args.EquipEventGroup.Name == "ПричинаПередачи")
            {
                args.DefineEquipEvent(0, "Сработал охранный вход 1");
                args.DefineEquipEvent(1, "Сработал охранный вход 2");
                args.DefineEquipEvent(2, "Изменилось состояние внешнего питания");
                args.DefineEquipEvent(3, "Измеряемый параметр вышел за пределы, установленные лимитами");
                args.DefineEquipEvent(4, "Передача по запросу");
            }
            else if (args.EquipEventGroup.Name == "СостВхВых")
            {
                args.DefineEquipEvent(0, "Внешнее питание");
                args.DefineEquipEvent(1, "Замкнут охранный вход 1");
                args.DefineEquipEvent(2, "Замкнут охранный вход 2");
                args.DefineEquipEvent(3, "Включен выход 1");
                args.DefineEquipEvent(4, "Включен выход 2");
            }
            else if (args.EquipEventGroup.Name == "СостЛимит")
                args.DefineEquipEvent(0, "Превышение");
        }

        /// <summary>
		/// Получить интервал архива, определяемый настройками оборудования.
		/// </summary>
		/// <param name="equipSettingsInfo">Настройки оборудования.</param>
		/// <param name="tableInfo">Информация об описателе таблицы.</param>
		/// <param name="tableParamInfo">Информация об описателе таблицы для архива параметров группы.</param>
		/// <returns>Интервал архива.</returns>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // With null settings or a null table, the method falls through to Empty.
            if (equipSettingsInfo != null && tableInfo != null)
            {
                if (tableInfo.ParamId == 291011)
                {
                    // The keys follow the coding of the UnitCode8 options. For example, "6" gives
                    // 15 minutes and "2" gives 6 hours. A null or unknown key matches no case and
                    // returns Empty.
                    switch (equipSettingsInfo["UnitCode8"])
                    {
                        case "5":
                            {
                                return ArchiveTimeSpan.FromTimes(0, 5, 0);
                            }

                        case "6":
                            {
                                return ArchiveTimeSpan.FromTimes(0, 15, 0);
                            }

                        case "7":
                            {
                                return ArchiveTimeSpan.FromTimes(0, 30, 0);
                            }

                        case "1":
                            {
                                return ArchiveTimeSpan.FromTimes(1, 0, 0);
                            }

                        case "2":
                            {
                                return ArchiveTimeSpan.FromTimes(6, 0, 0);
                            }

                        case "3":
                            {
                                return ArchiveTimeSpan.FromTimes(12, 0, 0);
                            }
                        case "4":
                            {
                                return ArchiveTimeSpan.FromTimes(24, 0, 0);
                            }
                    }
                }
            }

            // Empty covers missing arguments, other tables and unrecognised period codes.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
		/// Попробовать найти таблицу архива нужного интервала.
		/// </summary>
		/// <param name="archiveTimeSpan">Интервал архива.</param>
		/// <returns>Информация об описателе таблицы, если таблица найдена. Null, если подходящая таблица не найдена.</returns>
		protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            // Only the hourly span maps to table 291011. For every other span no table is found,
            // whatever period UnitCode8 selects.
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour]) // 1 час
                return (Tables[291011]);
            else
                return (null);
        }

        /// <summary>
		/// Получить значение, определяющее, как интерпретировать временную отметку строки таблицы.
		/// </summary>
		/// <param name="tableInfo">Информация об описателе таблицы.</param>
		/// <returns>Тип временной отметки строки таблицы.</returns>
		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table of this type stamps rows as StartNextInterval.
            return (TableRowTimeTypeEnum.StartNextInterval); //-V3107
        }

        #endregion
    }
}
