/*
 * Describes the Pulsar-10(M) device type in the metering model and turns its raw archive readings
 * into typed quantities. The constructor declares the device settings, one status word, ten
 * measurement channels and hourly, daily and monthly archive tables, all keyed by parameter IDs.
 * The settings hold a pulse weight and a measurement-unit choice for each channel. Settings read
 * from the device are stored by parameter ID, and the unit choices are then checked. When archive
 * rows are presented, each channel's raw register value is copied into whichever derived field
 * (mass, volume, heat, active or reactive electricity, pulses) matches the unit group chosen for
 * that channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Тип оборудования Пульсар-10(М).
    /// </summary>
    public class EquipTypeInfo_Pulsar_10M : EquipTypeInfo_Pulsar_Base
    {
        #region .ctor
        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="EquipTypeInfo_Pulsar_10M"/>.
        /// </summary>
        /// <param name="settings">Параметры типа оборудования.</param>
        public EquipTypeInfo_Pulsar_10M(EquipTypeInfoSettings settings)
            : base(settings)
        {
            {
                // Версия
                this.DefineSettings(new EquipSettingParam(0x28A00, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

                // Заводской номер
                this.DefineSettings(new EquipSettingParam(0x28A01, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

                // Вес импульса 1
                this.DefineSettings(new EquipSettingParam(0x28A08, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 2
                this.DefineSettings(new EquipSettingParam(0x28A09, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 3
                this.DefineSettings(new EquipSettingParam(0x28A0A, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 4
                this.DefineSettings(new EquipSettingParam(0x28A0B, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 5
                this.DefineSettings(new EquipSettingParam(0x28A0C, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Вес импульса 5", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 6
                this.DefineSettings(new EquipSettingParam(0x28A0D, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Вес импульса 6", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 7
                this.DefineSettings(new EquipSettingParam(0x28A0E, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Вес импульса 7", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 8
                this.DefineSettings(new EquipSettingParam(0x28A0F, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Вес импульса 8", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 9
                this.DefineSettings(new EquipSettingParam(0x28A10, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Вес импульса 9", EquipSettingParamValueTypeEnum.String));

                // Вес импульса 10
                this.DefineSettings(new EquipSettingParam(0x28A11, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Вес импульса 10", EquipSettingParamValueTypeEnum.String));

                // The integral units become the choices in each channel's unit list.
                List<MeasureUnitInfo> measureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();
                // The duplicate list marks unit types that need a group suffix in their display
                // name.
                List<MeasureUnitTypeEnum> measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

                // Размерность каналов 1-10
                for (int i = 1; i <= 10; i++)
                {
                    // These settings use parameter ID 0, so OnProcessEquipSettingResponses never
                    // fills them from the device. Their names are offset by 10: channel 1 is
                    // "UnitCode11" and channel 10 is "UnitCode20". GetTableFieldSettings and
                    // OnMakePresentRowBegin rebuild the same names by adding 10 to the channel
                    // number taken from a field name.
                    EquipSettingParam equipSettingParam = this.DefineSettings(new EquipSettingParam(
                        0,
                        EquipSettingParamPurposeEnum.All,
                        null,
                        "UnitCode" + $"{i + 10}",
                        $"Размерность канала {i}",
                        EquipSettingParamValueTypeEnum.List));
                    // Each list entry is keyed by the unit's integer enum value written as a
                    // string. This is the same string that the archive code later turns back into
                    // an integer with int.TryParse.
                    foreach (MeasureUnitInfo measureUnitInfo in measureUnitInfos)
                    {
                        // A type on the duplicate list gets " тепло" in the thermal group and "
                        // электр." in the active-electric group. This keeps same-named entries
                        // from different groups apart in the list. Any other unit keeps its plain
                        // name.
                        if (measureUnitsDublicate.Contains(measureUnitInfo.Type) && measureUnitInfo.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        {
                            equipSettingParam.values.Add($"{(int)measureUnitInfo.Type}", measureUnitInfo.Name + " тепло");

                        }
                        else if (measureUnitsDublicate.Contains(measureUnitInfo.Type) && measureUnitInfo.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                        {
                            equipSettingParam.values.Add($"{(int)measureUnitInfo.Type}", measureUnitInfo.Name + " электр.");
                        }
                        else
                        {
                            equipSettingParam.values.Add($"{(int)measureUnitInfo.Type}", measureUnitInfo.Name);
                        }
                    }
                    // The default is cubic metres, stored as an integer string like the list keys.
                    // An unconfigured channel therefore maps to the volume group, so its raw value
                    // lands in V_каналN.
                    equipSettingParam.DefaultValue = $"{(int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type}";
                }
            }

            // Поддерживаемые системы
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            // Измерительные системы
            MeasureSystem measureSystemInteg = new MeasureSystem(1, "ИС");
            // The status word and all ten channels below are attached to this single measure
            // system.
            this.DefineMeasureSystem(measureSystemInteg);

            {
                // Время
                this.DefineMeasureParam(new MeasureParam(
                    "Time", 0x28A02,
                    CommonParamEnum.DateTime));

                // НС
                this.DefineMeasureParam(new MeasureParam(
                    measureSystemInteg,
                    "НС", 0x28A07,
                    true, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord));
                // The event group reads its bits from the "НС" status word. Bit numbers are turned
                // into text by OnGetEquipEvents, which matches groups whose name starts with "НС".
                this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            }

            {
                // Группа измерительных каналов
                MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
                this.DefineMeasureChannelGroup(measureChannelGroup);

                // ID параметров для регистров объема в интегральной части
                int[] paramIdAr = new int[] { 0x28A1C, 0x28A1D, 0x28A1E, 0x28A1F, 0x28A20, 0x28A21, 0x28A22, 0x28A23, 0x28A24, 0x28A25 };
                // Channels are numbered from 1 to 10. The same number is baked into parameter and
                // field names, and the archive code parses it back out of those names.
                for (int chNum = 1; chNum <= 10; chNum++)
                {
                    // Измерительный канал
                    MeasureChannel measureChannel = new MeasureChannel(
                        measureChannelGroup,
                        chNum,
                        $"Канал {chNum}",
                        measureSystemInteg,
                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV,
                        SchemeChannelTypeEnum.GS,
                        SchemeChannelTypeEnum.ES_Tarif);
                    // The channel must be defined before the parameters below reference it.
                    this.DefineMeasureChannel(measureChannel);

                    // Параметры регистров объема
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"M_канал{chNum}", paramIdAr[chNum - 1],
                        CommonParamEnum.Weight));
                    // Same register as the mass parameter above, read as volume.
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"V_канал{chNum}", paramIdAr[chNum - 1],
                        CommonParamEnum.Volume));

                    // Same register again, read as thermal energy.
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"Q_канал{chNum}", paramIdAr[chNum - 1],
                        CommonParamEnum.ThermalEnergy));

                    // Same register, read as active electric energy.
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"Qэл_акт_канал{chNum}", paramIdAr[chNum - 1],
                        CommonParamEnum.ElectricEnergyActive));

                    // Same register, read as reactive electric energy.
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"Qэл_реакт_канал{chNum}", paramIdAr[chNum - 1],
                        CommonParamEnum.ElectricEnergyReactive));

                    // The pulse parameter is given no common parameter kind, unlike the five
                    // above.
                    this.DefineMeasureParam(new MeasureParam(
                        measureChannel,
                        $"Импульс_канал{chNum}", paramIdAr[chNum - 1]));
                }
            }

            {
                // Таблица архива часовых данных
                this.DefineTable(new TableInfo(0x28A30, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 0x438, 0));
            }

            {
                // Таблица архива суточных данных
                this.DefineTable(new TableInfo(0x28A31, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 0xB4, 0));
            }

            {
                // Таблица архива месячных данных
                this.DefineTable(new TableInfo(0x28A32, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 0x18, 0));
            }
        }
        #endregion

        #region IEquipTypeInfo

        /// <summary>
        ///     Получает ID группы настроек прибора по его версии.
        /// </summary>
        /// <param name="version">Версия прибора.</param>
        /// <returns>ID группы настроек прибора (-1, если группы не существует).</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // An empty or whitespace version has no settings group.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // Only the exact string "12" is recognised, as group 0. Any other value, including "12
            // " with a trailing space, gives -1.
            if (version == "12")
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        ///     Обрабатывает ответ на запрос <see cref="ObvaTo.Data.Transport.RC_READ_PAR" />.
        /// </summary>
        /// <param name="esProcessInfo">Информация для процесса чтения настроек прибора.</param>
        /// <param name="responses">Ответы.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            // Each response is matched on its parameter ID, and only its first parsed value is
            // kept.
            foreach (var r in responses)
            {
                // The response is parsed before the switch, so it happens even for IDs that are
                // ignored.
                ResponseData responseData = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 0x28A00:
                        // The version goes into the settings, where OnCheckEquipSettings looks it
                        // up through equipSettings.Version.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 0x28A01:
                        // The serial number goes into TempData, not the settings dictionary, so it
                        // is not one of the keys that OnCheckEquipSettings checks.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];                        
                        break;

                    case 0x28A08:
                        // IDs 0x28A08 to 0x28A11 map in order to pulse weights UnitCode1 to
                        // UnitCode10, matching the constructor's definitions.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;

                    case 0x28A09:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;

                    case 0x28A0A:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;

                    case 0x28A0B:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;

                    case 0x28A0C:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
                        break;

                    case 0x28A0D:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = responseData.Values[0];
                        break;

                    case 0x28A0E:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = responseData.Values[0];
                        break;

                    case 0x28A0F:
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = responseData.Values[0];
                        break;

                    case 0x28A10:
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = responseData.Values[0];
                        break;

                    case 0x28A11:
                        esProcessInfo.EquipSettingsInfo["UnitCode10"] = responseData.Values[0];
                        break;

                    // Responses with any other ID are ignored. The channel unit settings
                    // UnitCode11 to UnitCode20 have ID 0 and never come back here.
                    default: break;
                }
            }
        }
        /// <summary>
        ///     Проверяет настройки прибора.
        /// </summary>
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns>Результат проверки.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed into a flags result, so an unknown version and missing settings
            // can be reported together.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Any version other than "12", including an empty one, adds NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Only the pulse weights UnitCode1 to UnitCode10 are required here. The channel unit
            // settings are not checked.
            for (int i = 1; i <= 10; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            return result;
        }
        #endregion

        #region ITableFormat implementation

        /// <summary>
        ///     Определяет структуру таблицы архива.
        /// </summary>
        /// <param name="args">Аргументы.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // All three archive tables share one row layout.
            switch (args.Table.ParamId)
            {
                case 0x28A30:
                case 0x28A31:
                case 0x28A32:

                    //Поле времени.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                    for (int chNum = 1; chNum <= 10; chNum++)
                    {
                        // Регистры объема.
                        {
                            // Raw field "КаналN" is read from the device as a 4-byte float.
                            // PulsarArchiveStructure receives the channel number as a byte, so the
                            // row is parsed per channel. DefineMakeDelta pairs each field with
                            // ZeroValue_Int32.
                            args.DefineMakeDelta(new TableFieldInfo(
                                 "Канал" + chNum.ToString(),
                                 TableFieldDataType.Double,
                                 new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure((byte)chNum))),
                                 ZeroValue_Int32);

                            // The derived fields have no device data type, so nothing is read into
                            // them. They are tied to measure parameters and unit groups.
                            // OnMakePresentRowBegin later fills at most one of them per channel by
                            // copying the raw КаналN value.
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["M_канал" + chNum.ToString()],
                                "M_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.Weight,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["V_канал" + chNum.ToString()],
                                "V_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.Volume,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["Q_канал" + chNum.ToString()],
                                "Q_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.ThermalEnergy,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["Qэл_акт_канал" + chNum.ToString()],
                                "Qэл_акт_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["Qэл_реакт_канал" + chNum.ToString()],
                                "Qэл_реакт_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.ElectricEnergyReactive,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                        }

                        // Число импульсов
                        {
                            // Pulse fields use the Impulse group. They are filled the same way,
                            // only when the channel's unit setting belongs to that group.
                            args.DefineMakeDelta(new TableFieldInfo(
                                this.MeasureParams["Импульс_канал" + chNum.ToString()],
                                "Импульс_канал" + chNum.ToString(),
                                MeasureUnitGroupTypeEnum.Impulse,
                                TableFieldDataType.None,
                                TableFieldDataType.Double),
                                ZeroValue_Int32);
                        }
                    }
                    break;

                default:
                    break;
            }
        }
        
        /// <summary>
        ///     Получает настройки поля таблицы архива.
        /// </summary>
        /// <param name="tableField">Поле таблицы архива.</param>
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <returns>Настройки поля таблицы архива (<c>null</c>, если настроек нет).</returns>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields that carry a unit group get settings. The raw "КаналN" and "Time" fields
            // are defined without one.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                int measureUnitSetting;
                // The first run of digits in the name is the channel number. For example,
                // "Qэл_акт_канал7" gives "7", because the Cyrillic letters and underscores contain
                // no digits.
                string chPostfix = System.Text.RegularExpressions.Regex.Match(tableField.Name, @"\d+").Value;
                // "7" plus 10 selects "UnitCode17". If the setting is missing or not an integer,
                // TryParse leaves the value at 0.
                int.TryParse(equipSettings[$"UnitCode{int.Parse(chPostfix) + 10}"], out measureUnitSetting);

                var measureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();
                // The stored string is turned back into a unit by comparing it with each unit's
                // integer enum value.
                var measureUnitInfo = measureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

                // Настройки единиц измерения используем, если в настройках есть единица измерения в одной группе с текущей
                if (measureUnitInfo != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                {
                    // The returned settings carry the configured unit, for example a specific heat
                    // unit for a Q field on a channel set to a thermal unit. A field in any other
                    // group gets null and keeps its defaults.
                    var ret = new TableFieldSettings(measureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                    return ret;
                }
            }
            return null;
        }
        #endregion

        #region Specialize ITableFormat Data

        /// <summary>
        ///     Выполняет специфическую обработку строки архива перед формированием ее представления.
        /// </summary>
        /// <param name="args">Аргументы.</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows without a table are left untouched.
            if (args.Table != null)
            {
                // This selects the derived fields: no device data type, no StoreNatural and not a
                // total field. Raw "КаналN" fields and "Time" have a device type, so they are
                // excluded.
                IEnumerable<PresentField> pFields = from f in args.Fields where f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix) select f.Value;

                // The unit list is fetched once per row and reused for every field.
                List<MeasureUnitInfo> measureUnitInfos = MeasureUnitHelper.GetIntegralMeasureUnits();

                foreach (PresentField presentField in pFields)
                {
                    int measureUnitSetting;
                    // The channel number is extracted as in GetTableFieldSettings, then offset by
                    // 10 to find that channel's unit setting.
                    string chPostfix = System.Text.RegularExpressions.Regex.Match(presentField.Field.Name, @"\d+").Value;
                    // A missing or non-numeric setting leaves 0 here, the same fallback as in
                    // GetTableFieldSettings.
                    int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(chPostfix) + 10}"], out measureUnitSetting);

                    // Maps the stored integer back to a unit; if no unit has that value, the field
                    // is left untouched.
                    MeasureUnitInfo measureUnitInfo = measureUnitInfos.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // The raw value is copied only where the field's group matches the configured
                    // unit's group. Example: if UnitCode14 holds a thermal unit, only Q_канал4
                    // receives Канал4's value. M_, V_, Qэл_ and Импульс_канал4 stay as they were.
                    if (measureUnitInfo != null && presentField.Field.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                    {
                        //Добавляем поле измерения значения в архивную запись
                        PresentField field = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // The raw field is found by the "Канал" prefix and the channel-number
                        // suffix. For channel 1 this matches "Канал1" but not "Канал10", which
                        // ends in "0".
                        if (field != null)
                        {
                            // A null raw value leaves the derived field unchanged.
                            if (field.Value != null)
                            {
                                // The raw value is cast to double, matching the Double type the
                                // derived fields were defined with.
                                presentField.Value = (double)field.Value;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        ///     Получает описания событий прибора.
        /// </summary>
        /// <param name="args">Аргументы.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matches the event group defined on the "НС" status word in the constructor.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Only bits 2 and 3 of the status word get descriptions.
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
            }
        }

        #endregion

    }
}
