/*
 * Describes a device type with four pulse inputs that connects over LoRa and keeps one time-keyed
 * archive table, 289009. The constructor declares the settings, measuring channels, a status-word
 * event group and that table. The later overrides read them back by name or id, so the names must
 * match exactly. UnitCode1–9 are filled from device responses by param id, UnitCode10–13 choose a
 * measure unit per input, and UnitCode14–17 hold an impulse weight per input. When a row is
 * presented, each derived field whose unit group matches its input's unit gets the raw counter
 * multiplied by the weight. The archive period is taken from UnitCode8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static ObvaTo.Data.EquipSettingParam;

namespace ObvaTo.Data
{
    /// <summary>
    /// The constructor must run before any of the override hooks below. Those hooks look up
    /// MeasureParams, Tables and setting names that only the constructor creates.
    /// </summary>
    public class EquipTypeInfo_Vega_SI11_rev2 : EquipTypeInfo
    {

        /// <summary>
        /// The setting names and measure-param names created here are the keys used later by
        /// OnProcessEquipSettingResponses, OnDefineTable, OnMakePresentRowBegin and OnGetTableSpan.
        /// Renaming any of them here means changing every lookup below as well.
        /// </summary>
        internal EquipTypeInfo_Vega_SI11_rev2(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Vega)
        {


            this.Capability = EquipTypeCapabilityEnum.Archives;

            // The connection group is restricted to LoRa for every connection-type case.
            SetConnectionGroupType(ConnectionGroupTypeEnum.LoRa, ConnectionTypeCaseEnum.All);



            // UnitCode1 through UnitCode9 get consecutive param ids 289000–289008.
            // OnProcessEquipSettingResponses maps exactly these ids back to these names, so the
            // two lists must stay in step. For List-typed settings, the keys added to values are
            // the codes stored in the setting, and the texts are what is shown.
            EquipSettingParam esPara = this.DefineSettings(new EquipSettingParam(289000, EquipSettingParamPurposeEnum.None, null,
                "UnitCode1", "Подтверждение", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("1", "запрашивать");
            esPara.values.Add("2", "не запрашивать");

            // This is a String-typed setting, so no value list applies and any text may be stored.
            // Nothing in this class parses or checks it.
            esPara = this.DefineSettings(new EquipSettingParam(289001, EquipSettingParamPurposeEnum.None, null,
                "UnitCode2", "Количество переповторов пакета", EquipSettingParamValueTypeEnum.String));


            // UnitCode3 to UnitCode6 describe the mode of inputs 1–4 in the same way, each with
            // two choices under codes "1" and "2".
            esPara = this.DefineSettings(new EquipSettingParam(289002, EquipSettingParamPurposeEnum.None, null,
                "UnitCode3", "Режим входа 1", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("1", "импульсный");
            esPara.values.Add("2", "охранный");

            esPara = this.DefineSettings(new EquipSettingParam(289003, EquipSettingParamPurposeEnum.None, null,
                "UnitCode4", "Режим входа 2", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("1", "импульсный");
            esPara.values.Add("2", "охранный");

            esPara = this.DefineSettings(new EquipSettingParam(289004, EquipSettingParamPurposeEnum.None, null,
                "UnitCode5", "Режим входа 3", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("1", "импульсный");
            esPara.values.Add("2", "охранный");


            esPara = this.DefineSettings(new EquipSettingParam(289005, EquipSettingParamPurposeEnum.None, null,
                "UnitCode6", "Режим входа 4", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("1", "импульсный");
            esPara.values.Add("2", "охранный");

            // The period codes are not in time order: "5", "6" and "7" are minute periods, and "1"
            // to "4" are hour periods. UnitCode8 uses the same table, and OnGetTableSpan decodes
            // it with the same code-to-period mapping.
            esPara = this.DefineSettings(new EquipSettingParam(289006, EquipSettingParamPurposeEnum.None, null,
                "UnitCode7", "Период передачи данных", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("5", "5 мин");
            esPara.values.Add("6", "15 мин");
            esPara.values.Add("7", "30 мин");
            esPara.values.Add("1", "1 час");
            esPara.values.Add("2", "6 часов");
            esPara.values.Add("3", "12 часов");
            esPara.values.Add("4", "24 часа");

            // UnitCode8 is the one setting that OnGetTableSpan reads to derive the archive
            // interval. For example, a stored "6" gives a 15-minute span.
            esPara = this.DefineSettings(new EquipSettingParam(289007, EquipSettingParamPurposeEnum.None, null,
                "UnitCode8", "Период интервального архива", EquipSettingParamValueTypeEnum.List));
            esPara.values.Add("5", "5 мин");
            esPara.values.Add("6", "15 мин");
            esPara.values.Add("7", "30 мин");
            esPara.values.Add("1", "1 час");
            esPara.values.Add("2", "6 часов");
            esPara.values.Add("3", "12 часов");
            esPara.values.Add("4", "24 часа");

            esPara = this.DefineSettings(new EquipSettingParam(289008, EquipSettingParamPurposeEnum.None, null,
                "UnitCode9", "Часовой пояс в минутах", EquipSettingParamValueTypeEnum.String));


            // Integral units are those that may be picked per input. The duplicate set lists unit
            // types whose names clash, so the loop below can tell them apart.
            var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // For i = 10..13 this defines UnitCode10–13, one unit choice for each of inputs 1–4
            // (label number i − 9). Their param id is 0, so device responses never fill them. The
            // processing code finds an input's unit by adding 9 to the input number.
            for (int i = 10; i <= 13; i++)
            {
                esPara = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                "UnitCode" + $"{i}", $"Размерность входа {i - 9}", EquipSettingParamValueTypeEnum.List));
                // A unit in the duplicate set gets a suffix by its group, heat or electric, so two
                // entries with the same name stay distinguishable. Every other unit keeps its
                // plain name. The key is always the unit enum's integer value as text.
                foreach (var item in integralMeasureUnits)
                    if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        esPara.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
                    else if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                        esPara.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
                    else
                        esPara.values.Add(((int)item.Type).ToString(), item.Name);
                // Each input's unit setting defaults to the cubic-metre type, written as its
                // integer code.
                esPara.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            // UnitCode14–17 are the impulse weights for inputs 1–4, found in processing by adding
            // 13 to the input number. Each defaults to "1", so with nothing configured a derived
            // value equals the raw counter.
            esPara = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                    "UnitCode14", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            esPara.DefaultValue = "1";
            esPara = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                    "UnitCode15", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            esPara.DefaultValue = "1";
            esPara = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                    "UnitCode16", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));
            esPara.DefaultValue = "1";
            esPara = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                    "UnitCode17", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));
            esPara.DefaultValue = "1";

            // This flags combination lists every scheme system type the device may be placed in.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS
                                  | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.MS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // The single measure system carries the status word from which the per-input events
            // are decoded.
            MeasureSystem measureSystem = new(1, "ИС");
            this.DefineMeasureSystem(measureSystem);

            this.DefineMeasureParam(new MeasureParam(measureSystem, "СостВх", false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The event group is bound to the СостВх param by its name. OnGetEquipEvents checks
            // that same name to define the bit meanings.
            this.DefineEquipEventGroup(MeasureParams["СостВх"], new EquipEventGroup("СостВх", BitNumberStyleEnum.BitNumber));

            // Each pass adds one channel per input (1–4), accepting the listed scheme channel
            // types. Each channel gets six parameters whose names end in the input number.
            MeasureChannelGroup measureChannelGroup_1 = new();
            this.DefineMeasureChannelGroup(measureChannelGroup_1);
            for (int i = 1; i <= 4; i++)
            {
                MeasureChannel measureChannel_1 = new(measureChannelGroup_1, i, $"Вход {i}", measureSystem, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                                                                                                SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                this.DefineMeasureChannel(measureChannel_1);
                // The trailing digit in these names is how OnMakePresentRowBegin and
                // GetTableFieldSettings recover the input number. A name must therefore contain no
                // other digits before it.
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"M_вход{i}", CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"V_вход{i}", CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"Q_вход{i}", CommonParamEnum.ThermalEnergy));
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"Qэл_акт_вход{i}", CommonParamEnum.ElectricEnergyActive));
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"Qэл_реакт_вход{i}", CommonParamEnum.ElectricEnergyReactive));
                // The pulse parameter is created without a common-param kind, unlike the five
                // above.
                this.DefineMeasureParam(new MeasureParam(measureChannel_1, $"Импульс_вход{i}"));
            }

            // The table is declared with an empty span. Its real interval comes from
            // OnGetTableSpan, which reads it from UnitCode8 at run time.
            this.DefineTable(new TableInfo(289009, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.Empty, 1, 0), null, null);
        }


        #region OnMethods

        /// <summary>
        /// Each of UnitCode1–13 that is null adds the NoSettings flag. If all thirteen are present,
        /// the result stays Ok. The impulse weights UnitCode14–17 are not part of this check.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            for (int i = 1; i <= 13; i++)
            {
                if (equipSettings[$"UnitCode{i}"] is null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Each response is parsed, and the first parsed value is stored under the setting whose
        /// param id it carries. Ids outside 289000–289008 fall to default and are ignored, so
        /// UnitCode10–17 are never set from here.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // The parsed data must hold at least one value, because only Values[0] is read.
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {

                    case 289000:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 289001:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                    case 289002:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break;
                    case 289003:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
                        break;
                    case 289004:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
                        break;
                    case 289005:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = data.Values[0];
                        break;
                    case 289006:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = data.Values[0];
                        break;
                    case 289007:
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = data.Values[0];
                        break;
                    case 289008:
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = data.Values[0];
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// This acts only for table 289009 and leaves any other table id untouched. The order of
        /// the fields added here is the column order of the table.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 289009)
            {
                // Time is read as 4 bytes and battery and temperature as single bytes, at
                // positions 2, 1 and 6.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 2)));
                args.Fields.Add(new TableFieldInfo("Заряд_батареи", MeasureUnitTypeEnum.Percent, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 1)));
                args.Fields.Add(new TableFieldInfo("Температура", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 6)));

                // Each input has one raw uint counter, Вход1–Вход4, at positions 7, 11, 15 and 19.
                // These are four apart, one per four-byte counter. The six fields after each
                // counter have no device type of their own. OnMakePresentRowBegin computes them
                // from the counter, which is the field that selects them.
                args.DefineMakeDelta(new TableFieldInfo("Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 7)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход1"], "M_вход1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход1"], "V_вход1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход1"], "Q_вход1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход1"], "Qэл_акт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход1"], "Qэл_реакт_вход1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход1"], "Импульс_вход1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);

                args.DefineMakeDelta(new TableFieldInfo("Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 11)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход2"], "M_вход2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход2"], "V_вход2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход2"], "Q_вход2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход2"], "Qэл_акт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход2"], "Qэл_реакт_вход2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход2"], "Импульс_вход2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

                args.DefineMakeDelta(new TableFieldInfo("Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 15)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход3"], "M_вход3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход3"], "V_вход3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход3"], "Q_вход3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход3"], "Qэл_акт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход3"], "Qэл_реакт_вход3", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход3"], "Импульс_вход3", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);

                args.DefineMakeDelta(new TableFieldInfo("Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 19)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_вход4"], "M_вход4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_вход4"], "V_вход4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_вход4"], "Q_вход4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_вход4"], "Qэл_акт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_вход4"], "Qэл_реакт_вход4", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_вход4"], "Импульс_вход4", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_UInt32);
            }
        }

        /// <summary>
        /// This gives a field its unit settings only when it has a unit group and the unit
        /// configured for its input belongs to that same group. Otherwise it returns null. For
        /// example, for V_вход2 with UnitCode11 set to a volume unit, that unit is returned, while
        /// M_вход2 gets null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The first run of digits in the name is the input number. A field that has a unit
                // group must have a digit in its name, or int.Parse throws.
                var chPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                // If the setting is missing or not numeric, TryParse leaves 0. The lookup then
                // succeeds only if some integral unit has code 0.
                int.TryParse(equipSettings[$"UnitCode{int.Parse(chPostfix) + 9}"], out int measureUnitSetting);
                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                var equipMeasureUnit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (equipMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == equipMeasureUnit.Group.Type)
                    return new TableFieldSettings(integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
            }
            return null;
        }

        /// <summary>
        /// For each computed field, the configured unit of its input is checked against the field's
        /// group. Only the one matching field gets a value: the raw counter times the impulse
        /// weight. Fields of the other groups keep whatever value they had.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // The fields selected here are those with no device layout, no natural storage and
                // no total postfix, which are the derived M/V/Q/… fields defined in OnDefineTable.
                var presentFieldForDef = from f in args.Fields
                                         where f.Value.Field.DataTypeRealDevice is null &&
                                               f.Value.Field.StoreNatural is null &&
                                               !f.Value.Field.Name.EndsWith(TotalFieldPostfix)
                                         select f.Value;

                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (var item in presentFieldForDef)
                {
                    // Taking a field name like Q_вход3 as an example, the input number is "3". The
                    // unit is then read from UnitCode12 (3 + 9) and the weight from UnitCode16 (3
                    // + 13).
                    var chPostfix = Regex.Match(item.Field.Name, @"\d+").Value;
                    int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(chPostfix) + 9}"], out int measureUnitSetting);
                    MeasureUnitInfo equipMeasureUnit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (equipMeasureUnit != null && item.Field.Settings.MeasureUnitGroup.Type == equipMeasureUnit.Group.Type)
                    {
                        // The raw counter is the Вход field whose name ends with the same number.
                        // A null counter leaves the derived value unchanged.
                        var field = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Вход")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (field != null && field.Value != null)
                        {
                            // With counter 250 and a weight of "0.01", the value becomes 2.5. A
                            // weight that does not parse as a number sets the value to null rather
                            // than keeping the raw count.
                            if (StringHelper.TryStringToDouble(args.EquipSettings[$"UnitCode{int.Parse(chPostfix) + 13}"], out double impulseNominal))
                                item.Value = (double)field.Value * impulseNominal;
                            else
                                item.Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bits 0–3 of the status word map to events for inputs 1–4. Groups with any other name get
        /// no events from this method.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "СостВх")
            {
                args.DefineEquipEvent(0, "Сработал охранный вход 1");
                args.DefineEquipEvent(1, "Сработал охранный вход 2");
                args.DefineEquipEvent(2, "Сработал охранный вход 3");
                args.DefineEquipEvent(3, "Сработал охранный вход 4");
            }
        }

        /// <summary>
        /// This reads only UnitCode8, and only for table 289009. A null argument, another table, or
        /// an unknown or missing code falls through to an empty span.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && (tableInfo.ParamId == 289009))
                switch (equipSettingsInfo["UnitCode8"])
            {
                    case "5":
                        return ArchiveTimeSpan.FromTimes(hours: 0, minutes: 5);
                    case "6":
                        return ArchiveTimeSpan.FromTimes(hours: 0, minutes: 15);
                    case "7":
                        return ArchiveTimeSpan.FromTimes(hours: 0, minutes: 30);
                    case "1":
                        return ArchiveTimeSpan.FromTimes(hours: 1);
                    case "2":
                        return ArchiveTimeSpan.FromTimes(hours: 6);
                    case "3":
                        return ArchiveTimeSpan.FromTimes(hours: 12);
                    case "4":
                        return ArchiveTimeSpan.FromTimes(hours: 24);
                // Any code outside "1"–"7", including null, breaks out here and ends in the empty
                // span below.
                default:
                    break;
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Only a span equal to the hourly archive span resolves to table 289009. Every other span
        /// gives null.
        /// </summary>
        protected override TableInfo? OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan) => archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour] ? Tables[289009] : null;

        /// <summary>
        /// Each row's time is reported as the start of the next interval, whatever table is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) => TableRowTimeTypeEnum.StartNextInterval;

        #endregion // OnMethods

    }
}
