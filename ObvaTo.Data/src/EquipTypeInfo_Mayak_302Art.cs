/*
 * Describes one meter type to the framework. The constructor registers the meter's settings,
 * measured parameters, tariff and phase channels, and three time-keyed archive tables. The base
 * class then calls the overrides to check settings, read them from device responses, lay out table
 * fields and turn raw archive rows into presented values. The parameter and setting names created
 * in the constructor are the keys later used to look them up in MeasureParams and EquipSettings,
 * so a rename has to be made everywhere at once. Scaling is rebuilt whenever settings change, and
 * after each day or month row is formed the per-tariff values are summed into the aggregate energy
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// КПО_МАЯК 302АРТ
    /// </summary>
    public class EquipTypeInfo_Mayak_302Art : EquipTypeInfoMayak
    {
        #region ════════════► Константы ◄════════════

        /// <summary>
        /// Parameter ids of the three archive tables. The same values are the case labels of every
        /// switch below, which ties each table definition to its field layout, scaling and row
        /// handling.
        /// </summary>
        private const int Archive_Profile = 112050;
        private const int Archive_Day = 112051;
        private const int Archive_Month = 112052;

        #endregion

        #region ════════════ ◄Конструктор► ════════════

        /// <summary>
        /// Order matters where a later call uses an earlier object: the measure system and the
        /// channel groups must be defined before the channels and parameters that reference them.
        /// </summary>
        public EquipTypeInfo_Mayak_302Art(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки прибора
            base.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // DefineSettings returns the registered parameter, so its list values or default can
            // be set directly on the result. The single version entry contains the text that
            // OnGetVersionGroup matches by substring.
            base.DefineSettings(
                new EquipSettingParam(112000, EquipSettingParamPurposeEnum.All, null, @"Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)
                ).values.Add("КПО_МАЯК 302АРТ", "КПО_МАЯК 302АРТ"); // МАЯК-302
            // Ids 112000, 112002 and 112088 are the ParamIds matched in
            // OnProcessEquipSettingResponses, which is how these three settings get filled from
            // the device.
            base.DefineSettings(new EquipSettingParam(112002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The multiplier is kept as a string. It is parsed to a float only in
            // OnMakePresentEquipSettingsChanged, and a blank value is reported as NoSettings by
            // OnCheckEquipSettings.
            base.DefineSettings(new EquipSettingParam(112088, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Множитель", EquipSettingParamValueTypeEnum.String));
            // The two ratio settings carry id 0 and purpose None, so no response handler fills
            // them. They start at "1" and are never read from the device.
            base.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String)).DefaultValue = "1";
            base.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String)).DefaultValue = "1";
            // Switch compared with the exact string "1" in OnMakePresentEquipSettingsChanged. Any
            // other value, including "0", leaves the ratio factor at 1.
            EquipSettingParam settingParam = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
            settingParam.DefaultValue = "1";
            settingParam.values.Add("0", "нет");
            settingParam.values.Add("1", "да");

            // Начальная настройка прибора.
            SchemeSystemType = SchemeSystemTypeEnum.ES;

            // Параметр времени.
            DefineMeasureParam(new MeasureParam("Time", 112001, CommonParamEnum.DateTime));

            // Системы измерений
            MeasureSystem _ES = new MeasureSystem(1, $"ЭС");
            base.DefineMeasureSystem(_ES);

            // Группы каналов измерений
            MeasureChannelGroup _ES_Tarif = new MeasureChannelGroup(8, "Тариф", MeasureChannelGroupFlagsEnum.None);
            // Channels created in the loops below take these groups and the system as arguments,
            // so both must already be defined.
            DefineMeasureChannelGroup(_ES_Tarif);

            MeasureChannelGroup _ES_Phase = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(_ES_Phase);

            // Параметры ЭС
            // вместо SchemeParamEnum использую CommonParamEnum
            DefineMeasureParam(new MeasureParam(_ES, @"A", CommonParamEnum.ElectricEnergyActiveSum));
            // The six aggregate energy parameters have no request id. In day and month archives
            // their fields are never read; OnMakePresentRowEnd fills them by summing the tariff
            // fields.
            DefineMeasureParam(new MeasureParam(_ES, @"Aплюс", CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(_ES, @"Aминус", CommonParamEnum.ElectricEnergyActiveReverseSum));
            DefineMeasureParam(new MeasureParam(_ES, @"R", CommonParamEnum.ElectricEnergyReactiveSum));
            DefineMeasureParam(new MeasureParam(_ES, @"Rплюс", CommonParamEnum.ElectricEnergyReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(_ES, @"Rминус", CommonParamEnum.ElectricEnergyReactiveReverseSum));
            // The four maximum-power parameters have no request id either. They appear only as
            // profile fields, which are scaled by the transformation ratio alone.
            DefineMeasureParam(new MeasureParam(_ES, "PAплюс", CommonParamEnum.ElectricMaxPowerActiveDirect));
            DefineMeasureParam(new MeasureParam(_ES, "PAминус", CommonParamEnum.ElectricMaxPowerActiveReverse));
            DefineMeasureParam(new MeasureParam(_ES, "PRплюс", CommonParamEnum.ElectricMaxPowerReactiveDirect));
            DefineMeasureParam(new MeasureParam(_ES, "PRминус", CommonParamEnum.ElectricMaxPowerReactiveReverse));
            // Instantaneous totals and frequency get their own request ids, unlike the energy
            // aggregates above.
            DefineMeasureParam(new MeasureParam(_ES, @"P", 112069, CommonParamEnum.ElectricPowerActiveSum));
            DefineMeasureParam(new MeasureParam(_ES, @"Q", 112073, CommonParamEnum.ElectricPowerReactiveSum));
            DefineMeasureParam(new MeasureParam(_ES, @"S", 112077, CommonParamEnum.ElectricPowerFullSum));
            DefineMeasureParam(new MeasureParam(_ES, @"F", 112078, CommonParamEnum.ElectricFrequency));

            //Тарифы
            int[] param1 = new[] { 112010, 112014, 112018, 112022, 112026, 112030, 112034, 112038 };
            // Each array holds one id per tariff and is read with index i - 1. Tariff 1 gets
            // 112010, 112011, 112012 and 112013 for A+, A-, R+ and R-, and each next tariff steps
            // every id by 4.
            int[] param2 = new[] { 112011, 112015, 112019, 112023, 112027, 112031, 112035, 112039 };
            int[] param3 = new[] { 112012, 112016, 112020, 112024, 112028, 112032, 112036, 112040 };
            int[] param4 = new[] { 112013, 112017, 112021, 112025, 112029, 112033, 112037, 112041 };
            // Names built here, such as Aплюс3, are the exact keys OnDefineTable and
            // OnMakePresentRowEnd look up. Their loops also run 1..8, so the tariff count must
            // change in all three places together.
            for (int i = 1; i <= 8; i++)
            {
                MeasureChannel t = new MeasureChannel(_ES_Tarif, i, $"Тариф {i}", _ES, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(t);
                DefineMeasureParam(new MeasureParam(t, @"Aплюс" + i, param1[i - 1], CommonParamEnum.ElectricEnergyActiveDirect));
                DefineMeasureParam(new MeasureParam(t, @"Aминус" + i, param2[i - 1], CommonParamEnum.ElectricEnergyActiveReverse));
                DefineMeasureParam(new MeasureParam(t, @"Rплюс" + i, param3[i - 1], CommonParamEnum.ElectricEnergyReactiveDirect));
                DefineMeasureParam(new MeasureParam(t, @"Rминус" + i, param4[i - 1], CommonParamEnum.ElectricEnergyReactiveReverse));
            }

            //Фазы
            int[] subParam1 = new[] { 112066, 112067, 112068 };
            // Ids are taken by column per phase: phase 1 gets P 112066, Q 112070, S 112074, I
            // 112063 and U 112060. Each array needs three entries to match the loop bounds 1..3.
            int[] subParam2 = new[] { 112070, 112071, 112072 };
            int[] subParam3 = new[] { 112074, 112075, 112076 };
            int[] subParam4 = new[] { 112063, 112064, 112065 };
            int[] subParam5 = new[] { 112060, 112061, 112062 };
            for (int i = 1; i <= 3; i++)
            {
                MeasureChannel t = new MeasureChannel(_ES_Phase, i, $"Фаза {i}", _ES, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(t);
                DefineMeasureParam(new MeasureParam(t, @"P" + i, subParam1[i - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(t, @"Q" + i, subParam2[i - 1], CommonParamEnum.ElectricPowerReactive));
                DefineMeasureParam(new MeasureParam(t, @"S" + i, subParam3[i - 1], CommonParamEnum.ElectricPowerFull));
                DefineMeasureParam(new MeasureParam(t, @"I" + i, subParam4[i - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(t, @"U" + i, subParam5[i - 1], CommonParamEnum.ElectricVoltage));
            }

            // Таблицы
            DefineTable(new TableInfo(Archive_Profile, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(0, 30, 0), 8 * 768, 0), null, "Profile");
            // The profile table above uses a 30-minute span with 8 * 768 = 6144 entries and is
            // registered under the name Profile. The day table has 5 * 25 = 125 entries and the
            // month table 12. These three ParamIds are the only ones the switches below handle.
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 5 * 25, 0));
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12, 0));

        }
        #endregion



        /// <summary>
        /// Profile rows are stamped at the end of their interval. Every other table, here day and
        /// month, is stamped at the start of the next interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Метка времени записи.
            if (tableInfo.ParamId == Archive_Profile)
                return TableRowTimeTypeEnum.EndOfInterval;
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Any version string containing the model text yields group 0, including the single list
        /// value defined in the constructor. Anything else yields -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Версия для номер порядка определение формул и иные параметры
            if (version.Contains("МАЯК 302АРТ"))
                return 0;
            return -1;
        }
        /// <summary>
        /// Вызывается из метода EquipSettingsInfo.Check() для выполнения проверок.
        /// </summary>
        /// <param name="equipSettings">Информация о настройках прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Failures are OR-ed into flags, so one call can report NoVersion and NoSettings
            // together. Ok comes back only when no check fails.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]))
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]))
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Both bounds are tested on each ratio. A value outside 1..65535 is flagged even when
            // UsingTransformationRatio is 0, so the ratios must stay valid regardless of the
            // switch.
            if (equipSettings.Units2 < 1 | equipSettings.Units2 > 65535)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings.Units3 < 1 | equipSettings.Units3 > 65535)
                result |= EquipSettingsCheckResultEnum.NoSettings;


            return result;
        }
        /// <summary>
        /// Вызывается перед подготовкой запросов для чтения настроек прибора в методе CreateProcessInfo().
        /// </summary>
        /// <param name="esProcessInfo">Процеесс чтения настроек.</param>
        protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
        {
        }
        /// <summary>
        /// Обработка ответов на запросы.
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed before its id is checked, and only its first parsed value is
            // stored. Responses whose ParamId is not one of the three setting ids are parsed and
            // then ignored.
            foreach (RequestDef req in responses)
            {
                ResponseData response = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 112000:  //Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    // The serial number goes to TempData, not to the settings indexer used for the
                    // version and the multiplier.
                    case 112002: //серийный номер
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 112088: //Множитель
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// Обработка определения полей таблиц.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Profile layout: the four energy fields use DefineMakeTotal with raw UInt32 and
                // presented Double. The MeasureParams keys must match the constructor names
                // exactly.
                case Archive_Profile:

                    args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new
                        TableFieldInfo(MeasureParams[@"Aплюс"], @"Aплюс", MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new
                        TableFieldInfo(MeasureParams[@"Aминус"], @"Aминус", MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new
                        TableFieldInfo(MeasureParams[@"Rплюс"], @"Rплюс", MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new
                        TableFieldInfo(MeasureParams[@"Rминус"], @"Rминус", MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    // Max-power fields are plain fields, not totals: each row shows the value as
                    // read, converted from UInt32 to Double.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["PAплюс"], "PAплюс", MeasureUnitTypeEnum.milliWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["PAминус"], "PAминус", MeasureUnitTypeEnum.milliWatt_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["PRплюс"], "PRплюс", MeasureUnitTypeEnum.milliVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["PRминус"], "PRминус", MeasureUnitTypeEnum.milliVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    // FLG holds a raw byte presented as Int32, with no measure parameter. Its name
                    // starts with none of the prefixes used for scaling, so it is never scaled.
                    args.Fields.Add(new TableFieldInfo("FLG", TableFieldDataType.Byte, TableFieldDataType.Int32));
                    break;
                // Day and month share one layout. The six aggregate fields have raw type None, so
                // nothing is read into them and OnMakePresentRowEnd fills them. Every delta starts
                // with a maximum of 0.0, which OnMakePresentEquipSettingsChanged replaces with a
                // scaled value.
                case Archive_Day:
                case Archive_Month:
                    args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"A"], @"A", 
                        MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"R"], @"R", 
                        MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Aплюс"], @"Aплюс",
                        MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Aминус"], @"Aминус",
                        MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Rплюс"], @"Rплюс",
                        MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Rминус"], @"Rминус",
                        MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.None, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    // Adds 32 tariff fields, four per tariff, each with raw type UInt32. Their
                    // names must match those built in the constructor's tariff loop.
                    for (int i = 1; i <= 8; i++)
                    {
                        string index = i.ToString();
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Aплюс" + index],
                            @"Aплюс" + index, MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Aминус" + index],
                            @"Aминус" + index, MeasureUnitTypeEnum.milliWattHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Rплюс" + index],
                            @"Rплюс" + index, MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Rминус" + index],
                            @"Rминус" + index, MeasureUnitTypeEnum.milliVarHour_E, TableFieldDataType.UInt32, TableFieldDataType.Double), (TableIntegratorMaxValue)0.0);
                    }

                    break;
            }

        }
        /// <summary>
        /// В этом методе указывается, для каких типов архивов будут формироваться формы.
        /// </summary>
        /// <param name="archiveTimeSpan"></param>
        /// <returns></returns>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            // Only a request for the hour span maps to a table, the profile table. Every other
            // span, including day and month, returns null.
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return Tables[Archive_Profile];

            return null;
        }
        /// <summary>
        /// Обработка актуальных настроек прибора.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // The multiplier defaults to 1 when UnitCode1 is blank. When it is set but
            // StringToFloat yields no value, GetValueOrDefault makes it 0, which zeroes every
            // field scaled by it.
            float multiplier = 1;
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode1"]))
            {
                var t = StringHelper.StringToFloat(args.EquipSettings["UnitCode1"]);
                multiplier = t.GetValueOrDefault();
            }

            // The ratio is the product of the two integer ratios only when the switch is exactly
            // "1". Example: Units2 = 10 and Units3 = 100 give 1000, and with a multiplier of 0.001
            // the energy fields are multiplied by 1.
            int TransformationRatio;
            if (args.EquipSettings["UsingTransformationRatio"] == "1")
            {
                TransformationRatio = args.EquipSettings.Units2 * args.EquipSettings.Units3;
            }
            else
                TransformationRatio = 1;

            switch (args.Table.ParamId)
            {
                case Archive_Profile:
                    // Energy fields, whose names start with A or R, get the multiplier times the
                    // ratio. ToArray snapshots the matching fields before their Settings are
                    // replaced.
                    foreach (PresentField field in (from c in args.Fields.Values where c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R") select c).ToArray())
                    {
                        field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, multiplier * TransformationRatio));
                    }
                    // Max-power fields, whose names start with P, get the ratio alone without the
                    // multiplier. Time and FLG match neither filter and keep their settings.
                    foreach (PresentField field in (from c in args.Fields.Values where c.Field.Name.StartsWith("P") select c).ToArray())
                    {
                        field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, TransformationRatio));
                    }
                    break;
                case Archive_Day:
                case Archive_Month:
                    // Day and month energy fields, aggregates and tariffs alike, get the same
                    // multiplier-times-ratio factor. These tables define no P fields.
                    foreach (PresentField field in (from c in args.Fields.Values where c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R") select c).ToArray())
                    {
                        field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, multiplier*TransformationRatio));
                    }
                    // Each MakeDelta integrator's maximum is scaled by the same factor as the
                    // fields. Example: a multiplier of 0.01 and a ratio of 1 give
                    // ZeroValue_1_000_000_000 times 0.01.
                    foreach (PresentIntegrator integrator in args.Integrators)
                    {
                        if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                            integrator.MaxValue = (TableIntegratorMaxValue)(ZeroValue_1_000_000_000 * multiplier * TransformationRatio);
                    }
                    break;
            }

        }
        /// <summary>
        /// Обработка сформированной строки.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            // Profile rows need no post-processing.
            switch (args.Table.ParamId)
            {
                case Archive_Profile:
                    break;
                case Archive_Day:
                case Archive_Month:
                    // Per-tariff totals, keyed with TotalFieldPostfix, are added to the
                    // directional _Total fields with their sign kept and to A_Total as absolute
                    // values. A target is set to 0.0 only at the first non-null tariff, so it
                    // stays null when every tariff is null, and a target that already holds a
                    // value is added to.
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Aплюс" + i + TotalFieldPostfix].Value != null)
                        {
                            if (args.Fields["A_Total"].Value == null)
                                args.Fields["A_Total"].Value = 0.0;
                            if (args.Fields["Aплюс_Total"].Value == null)
                                args.Fields["Aплюс_Total"].Value = 0.0;
                            args.Fields["Aплюс_Total"].Value = Convert.ToDouble(args.Fields["Aплюс_Total"].Value) + Convert.ToDouble(args.Fields["Aплюс" + i + TotalFieldPostfix].Value);
                            args.Fields["A_Total"].Value = Convert.ToDouble(args.Fields["A_Total"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Aплюс" + i + TotalFieldPostfix].Value));
                        }
                    }
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Aминус" + i + TotalFieldPostfix].Value != null)
                        {
                            if (args.Fields["A_Total"].Value == null)
                                args.Fields["A_Total"].Value = 0.0;
                            if (args.Fields["Aминус_Total"].Value == null)
                                args.Fields["Aминус_Total"].Value = 0.0;
                            args.Fields["Aминус_Total"].Value = Convert.ToDouble(args.Fields["Aминус_Total"].Value) + Convert.ToDouble(args.Fields["Aминус" + i + TotalFieldPostfix].Value);
                            args.Fields["A_Total"].Value = Convert.ToDouble(args.Fields["A_Total"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Aминус" + i + TotalFieldPostfix].Value));
                        }
                    }
                    // Reactive totals follow the same rule. Here R_Total is updated before the
                    // directional sum, which does not change the result.
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Rплюс" + i + TotalFieldPostfix].Value != null)
                        {
                            if (args.Fields["R_Total"].Value == null)
                                args.Fields["R_Total"].Value = 0.0;
                            if (args.Fields["Rплюс_Total"].Value == null)
                                args.Fields["Rплюс_Total"].Value = 0.0;
                            args.Fields["R_Total"].Value = Convert.ToDouble(args.Fields["R_Total"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Rплюс" + i + TotalFieldPostfix].Value));
                            args.Fields["Rплюс_Total"].Value = Convert.ToDouble(args.Fields["Rплюс_Total"].Value) + Convert.ToDouble(args.Fields["Rплюс" + i + TotalFieldPostfix].Value);
                        }
                    }
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Rминус" + i + TotalFieldPostfix].Value != null)
                        {
                            if (args.Fields["R_Total"].Value == null)
                                args.Fields["R_Total"].Value = 0.0;
                            if (args.Fields["Rминус_Total"].Value == null)
                                args.Fields["Rминус_Total"].Value = 0.0;
                            args.Fields["R_Total"].Value = Convert.ToDouble(args.Fields["R_Total"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Rминус" + i + TotalFieldPostfix].Value));
                            args.Fields["Rминус_Total"].Value = Convert.ToDouble(args.Fields["Rминус_Total"].Value) + Convert.ToDouble(args.Fields["Rминус" + i + TotalFieldPostfix].Value);
                        }
                    }
                    // The row's aggregate fields are built from the tariff fields the same way.
                    // Example: Aплюс1 = 2, Aплюс2 = 3, Aминус1 = -1 and all other tariffs null
                    // give Aплюс = 5, Aминус = -1 and A = 2 + 3 + 1 = 6.
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Aплюс" + i].Value != null)
                        {
                            if (args.Fields["Aплюс"].Value == null)
                                args.Fields["Aплюс"].Value = 0.0;
                            if (args.Fields["A"].Value == null)
                                args.Fields["A"].Value = 0.0;
                            args.Fields["A"].Value = Convert.ToDouble(args.Fields["A"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Aплюс" + i].Value));
                            args.Fields["Aплюс"].Value = Convert.ToDouble(args.Fields["Aплюс"].Value) + Convert.ToDouble(args.Fields["Aплюс" + i].Value);
                        }
                    }
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Aминус" + i].Value != null)
                        {
                            if (args.Fields["A"].Value == null)
                                args.Fields["A"].Value = 0.0;
                            if (args.Fields["Aминус"].Value == null)
                                args.Fields["Aминус"].Value = 0.0;
                            args.Fields["A"].Value = Convert.ToDouble(args.Fields["A"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Aминус" + i].Value));
                            args.Fields["Aминус"].Value = Convert.ToDouble(args.Fields["Aминус"].Value) + Convert.ToDouble(args.Fields["Aминус" + i].Value);
                        }
                    }
                    // R collects the absolute values of both reactive directions, while Rплюс and
                    // Rминус keep the signed per-direction sums.
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Rплюс" + i].Value != null)
                        {
                            if (args.Fields["R"].Value == null)
                                args.Fields["R"].Value = 0.0;
                            if (args.Fields["Rплюс"].Value == null)
                                args.Fields["Rплюс"].Value = 0.0;
                            args.Fields["R"].Value = Convert.ToDouble(args.Fields["R"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Rплюс" + i].Value));
                            args.Fields["Rплюс"].Value = Convert.ToDouble(args.Fields["Rплюс"].Value) + Convert.ToDouble(args.Fields["Rплюс" + i].Value);
                        }
                    }
                    for (int i = 1; i <= 8; i++)
                    {
                        if (args.Fields["Rминус" + i].Value != null)
                        {
                            if (args.Fields["R"].Value == null)
                                args.Fields["R"].Value = 0.0;
                            if (args.Fields["Rминус"].Value == null)
                                args.Fields["Rминус"].Value = 0.0;
                            args.Fields["R"].Value = Convert.ToDouble(args.Fields["R"].Value) + Math.Abs(Convert.ToDouble(args.Fields["Rминус" + i].Value));
                            args.Fields["Rминус"].Value = Convert.ToDouble(args.Fields["Rминус"].Value) + Convert.ToDouble(args.Fields["Rминус" + i].Value);
                        }
                    }
                    break;
            }
        }
    }
}
