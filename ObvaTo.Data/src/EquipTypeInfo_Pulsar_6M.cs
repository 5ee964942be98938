/*
 * Defines the "Pulsar 6M" device type for the framework. The constructor registers the settings
 * read from the device, six list settings (UnitCode7–UnitCode12) that pick each channel's unit, a
 * status word, six channels and hour, day and month archives. Each channel's six measure
 * parameters share one register. OnProcessEquipSettingResponses copies device replies into the
 * settings, and OnCheckEquipSettings reports a missing version or pulse weights. When archive
 * fields are resolved and rows are built, the channel number in a field name plus 6 selects the
 * UnitCode setting. Only the parameter whose unit group matches that unit gets the unit and the
 * raw channel value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вычислитель "Пульсар 6M"
    /// </summary>
    public class EquipTypeInfo_Pulsar_6M : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Класс прибора
        /// </summary>
        /// <param name="settings">Настройки типа прибора</param>
        internal EquipTypeInfo_Pulsar_6M(EquipTypeInfoSettings settings) : base(settings)
        {
            //Установка настроек
            #region Версия, сер.№ и настройки, закачиваемые из прибора

            EquipSettingParam esVersion = DefineSettings(new EquipSettingParam(166300, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            // The version is marked read-only, while the serial number and the pulse weights below
            // are not.
            esVersion.ReadOnly = true;
            EquipSettingParam esSerialNumber = DefineSettings(new EquipSettingParam(166301, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The pulse weights use keys UnitCode1–UnitCode6 on consecutive ids 166308–166313.
            // OnProcessEquipSettingResponses fills them from the same ids, and
            // OnCheckEquipSettings requires all six.
            EquipSettingParam esPulsarWeight1 = DefineSettings(new EquipSettingParam(166308, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam esPulsarWeight2 = DefineSettings(new EquipSettingParam(166309, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam esPulsarWeight3 = DefineSettings(new EquipSettingParam(166310, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam esPulsarWeight4 = DefineSettings(new EquipSettingParam(166311, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam esPulsarWeight5 = DefineSettings(new EquipSettingParam(166312, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Вес импульса 5", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam esPulsarWeight6 = DefineSettings(new EquipSettingParam(166313, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Вес импульса 6", EquipSettingParamValueTypeEnum.String));

            var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitsDuplicates = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // Loop values 7–12 give keys UnitCode7–UnitCode12, labelled as channels 1–6 (channel -
            // 6). For example, 9 gives key UnitCode9 labelled as channel 3. These use id 0 instead
            // of a 1663xx number.
            for (int channel = 7; channel <= 12; channel++)
            {
                EquipSettingParam esPulsarUnitOfMeasOfChannel =
                    DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                    "UnitCode" + string.Format(@"{0}", channel), string.Format(@"Размерность канала {0}", channel - 6),
                    EquipSettingParamValueTypeEnum.List));
                // Each list entry's key is the unit's enum value as a decimal string.
                // GetTableFieldSettings and OnMakePresentRowBegin parse it back with int.TryParse
                // and match it against the same integral unit list.
                foreach (MeasureUnitInfo item in integralMeasureUnits)
                {
                    // Units that appear in the duplicates set get a suffix naming their thermal or
                    // active-electric group, so entries with the same Name can be told apart in
                    // the list. Other duplicates keep their plain name.
                    if (measureUnitsDuplicates.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        esPulsarUnitOfMeasOfChannel.values.Add(string.Format(@"{0}", (int)item.Type), item.Name + @" тепло");
                    }
                    else if (measureUnitsDuplicates.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    {
                        esPulsarUnitOfMeasOfChannel.values.Add(string.Format(@"{0}", (int)item.Type), item.Name + @" электр.");
                    }
                    else
                    {
                        esPulsarUnitOfMeasOfChannel.values.Add(string.Format(@"{0}", (int)item.Type), item.Name);
                    }
                }
                // The default uses the same integer-string form as the list keys, so an unchanged
                // setting selects cubic metres.
                esPulsarUnitOfMeasOfChannel.DefaultValue = string.Format(@"{0}", (int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type);
            }

            #endregion

            //Типы систем схемы, поддерживаемые прибором
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            //Определение информационных систем
            MeasureSystem isCurrent = new MeasureSystem(1, "ИС");
            // The measure system must be registered before the status word and the channels that
            // reference isCurrent.
            DefineMeasureSystem(isCurrent);

            //Определение параметров приборов, не принадлежащих никакому каналу (1-я группа параметров)
            //Параметр модбаса для переходящего времени при регистрации = 166302
            DefineMeasureParam(new MeasureParam("Time", 166302, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            //Определение параметров и типов событий для слов состояния (в модбасе 166307)
            DefineMeasureParam(new MeasureParam(isCurrent, "НС", 166307, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // The event group is tied to the "НС" parameter. OnGetEquipEvents fills in its events
            // for groups whose name starts with "НС".
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            //Определение каналов, их групп, параметров и журналов событий для каждого канала.
            MeasureChannelGroup cgChannels = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cgChannels);

            //Объем и масса
            int[] volume_mass = {
                166320,
                166321,
                166322,
                166323,
                166324,
                166325
            };
            // Channel N reads register volume_mass[N - 1], which is 166320 + N - 1. For example,
            // channel 4 uses 166323.
            for (int chNumber = 1; chNumber <= 6; chNumber++)
            {
                // A channel may be placed in a scheme as hot water in or out, cold water, STV, gas
                // or tariffed electricity.
                MeasureChannel channel = new MeasureChannel(cgChannels, chNumber, string.Format(@"Канал {0}", chNumber),
                    isCurrent, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif});
                DefineMeasureChannel(channel);

                //Определение параметров для канала. Обозначения: M_канал<номер_канала>, V_канал<номер_канала> и т.д.
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"M_канал{0}", chNumber), volume_mass[chNumber - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
                // M, V, Q, active and reactive energy and the pulse count all point at the same
                // register. The channel's UnitCode setting later decides which of these fields
                // receives the value.
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"V_канал{0}", chNumber), volume_mass[chNumber - 1], new CommonParamEnum[] { CommonParamEnum.Volume }));
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"Q_канал{0}", chNumber), volume_mass[chNumber - 1], new CommonParamEnum[] { CommonParamEnum.ThermalEnergy }));
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"Qэл_акт_канал{0}", chNumber), volume_mass[chNumber - 1], new CommonParamEnum[] { CommonParamEnum.ElectricEnergyActive }));
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"Qэл_реакт_канал{0}", chNumber), volume_mass[chNumber - 1], new CommonParamEnum[] { CommonParamEnum.ElectricEnergyReactive }));
                DefineMeasureParam(new MeasureParam(channel, string.Format(@"Импульс_канал{0}", chNumber), volume_mass[chNumber - 1]));
            }

            //Определение архивов
            DefineTable(new TableInfo(166326, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
            // The hour (166326), day (166327) and month (166328) tables share one field layout,
            // which OnDefineTable builds by matching these ids.
            DefineTable(new TableInfo(166327, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180));
            DefineTable(new TableInfo(166328, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
        }

        /// <summary>
        /// Null or whitespace gives -1. Only the exact string "172" gives group 0, so " 172" or
        /// "172a" also give -1. OnCheckEquipSettings turns -1 into NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            { return -1; }

            if (version == "172")
            { return 0; }

            return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<RequestDef> responses)
        {
            //Обработка полученных от прибора настроек
            foreach (RequestDef response in responses)
            {
                // Only the first parsed value of each reply is used. Replies with ids not listed
                // below are parsed and ignored.
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 166300://Идентификатор прибора
                        esProcessInfo.EquipSettingsInfo[@"Version"] = data.Values[0];
                        break;
                    case 166301://Серийный номер
                        // The serial number goes into TempData rather than into the settings
                        // indexer used by every other case.
                        esProcessInfo.EquipSettingsInfo.TempData[@"SerialNumber"] = data.Values[0];
                        break;
                    case 166308:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode1"] = data.Values[0];
                        break;
                    case 166309:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode2"] = data.Values[0];
                        break;
                    case 166310:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode3"] = data.Values[0];
                        break;
                    case 166311:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode4"] = data.Values[0];
                        break;
                    case 166312:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode5"] = data.Values[0];
                        break;
                    case 166313:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode6"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Flags are OR-ed onto Ok, so NoVersion and NoSettings can both be set. Only
        /// UnitCode1–UnitCode6 are checked, and only for null, so an empty string passes.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            //Проверка версии и настроек весов импульсов
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            { result |= EquipSettingsCheckResultEnum.NoVersion; }
            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // All three archive tables get the same fields.
                case 166326:
                case 166327:
                case 166328:
                    {
                        //Поле времени
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(System.DateTime), 6)));

                        //У вычислителя архивы идут подряд.
                        for (int ch = 1; ch <= 6; ch++)
                        {
                            // For each channel, a raw field "КаналN" is read from the device as a
                            // 4-byte Single located through PulsarArchiveStructure(ch). Six
                            // derived fields follow that have no device type. Every field is
                            // registered through DefineMakeDelta with ZeroValue_Int32.
                            args.DefineMakeDelta(
                                new TableFieldInfo("Канал" + ch, TableFieldDataType.Double,
                                                   new RealDeviceDataType(typeof(System.Single), 4, 0,
                                                                          new PulsarArchiveStructure((byte)ch))),
                                ZeroValue_Int32);

                            // Each derived field is bound to its measure parameter and unit group.
                            // Its name ends with the channel number, which GetTableFieldSettings
                            // and OnMakePresentRowBegin extract with a digit regex.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"M_канал" + ch], @"M_канал" + ch,
                                            MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V_канал" + ch], @"V_канал" + ch,
                                            MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Q_канал" + ch], @"Q_канал" + ch,
                                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Qэл_акт_канал" + ch], @"Qэл_акт_канал" + ch,
                                            MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Qэл_реакт_канал" + ch], @"Qэл_реакт_канал" + ch,
                                            MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Импульс_канал" + ch], @"Импульс_канал" + ch,
                                            MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None,
                                            TableFieldDataType.Double), ZeroValue_Int32);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes the first digit run of the field name as the channel. The name must contain
        /// digits, because int.Parse of an empty match throws FormatException. Returns null for
        /// fields without a unit group, or when the selected unit's group differs from the field's
        /// group.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            //Определяет динамические настройки в зависимости от настроек прибора
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                //Единица измерения определяется по номеру настройки прибора
                int measureUnitSetting; string chPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                // Channel N maps to key UnitCode(N + 6), so "V_канал3" reads UnitCode9. A missing
                // or non-numeric value leaves measureUnitSetting at 0.
                int.TryParse(equipSettings[String.Format(@"UnitCode{0}", int.Parse(chPostfix) + 6)], out measureUnitSetting);
                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                //Интегральную поправить тут т.к. для каждого вычислителя индивидуальна
                var unit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // Among a channel's six derived fields, only the one whose unit group matches the
                // selected unit gets settings. For example, a volume unit gives V_канал3 that
                // unit, and M_канал3, Q_канал3 and the rest get null.
                if (unit != null && tableField.Settings.MeasureUnitGroup.Type == unit.Group.Type)
                {
                    return new TableFieldSettings(integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Keeps fields with no device data type, no StoreNatural and no TotalFieldPostfix
                // suffix, which are the derived per-channel parameter fields. The raw "КаналN"
                // fields are excluded because they carry a device data type.
                var hourFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null
                                                        && f.Value.Field.StoreNatural == null
                                                        && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (var PF in hourFields)
                {
                    //Единица измерения определяется по номеру настройки прибора
                    int measureUnitSetting; string chPostfix = Regex.Match(PF.Field.Name, @"\d+").Value;
                    // The same field-name-to-UnitCode(N + 6) mapping as in GetTableFieldSettings,
                    // with 0 when the setting is missing or unparseable.
                    int.TryParse(args.EquipSettings[String.Format(@"UnitCode{0}", int.Parse(chPostfix) + 6)], out measureUnitSetting);

                    //Интегральную поправить тут т.к. для каждого вычислителя индивидуальна
                    var unit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (unit != null && PF.Field.Settings.MeasureUnitGroup.Type == unit.Group.Type)
                    {
                        // StartsWith("Канал") matches only the raw fields, since the derived names
                        // begin with M_, V_, Q or "Импульс". The name is then matched on the same
                        // trailing channel digit.
                        var integralField = args.Fields.Values.Where(c => c.Field.Name.StartsWith(@"Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (integralField != null && integralField.Value != null)
                        {
                            // Only the derived field matching the configured unit receives the raw
                            // value. The channel's other derived fields are left unchanged.
                            PF.Value = (double)integralField.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups whose name starts with "НС" get events for bits 2 and 3 of the status word.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            //Определение событий
            if (args.EquipEventGroup.Name.StartsWith(@"НС"))
            {
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
            }
        }
    }
}
