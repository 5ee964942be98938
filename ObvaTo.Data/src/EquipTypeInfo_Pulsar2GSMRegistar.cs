/*
 * Describes a two-channel pulse registrar built on the shared Pulsar base. The constructor defines
 * four settings. The version (read-only), serial number and two pulse weights are answered by the
 * device. Two unit-selection lists, UnitCode3 and UnitCode4, hold the unit chosen for each
 * channel. Each channel has one device register, and six measure parameters that differ only in
 * their physical quantity. The hour, day and month archives share one field layout in
 * OnDefineTable: a raw per-channel value plus six derived fields. GetTableFieldSettings attaches
 * the chosen unit to the matching field, and OnMakePresentRowBegin copies the raw value into the
 * derived field whose unit group matches the channel's selected unit. OnCheckEquipSettings
 * requires a known version and all four UnitCode settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Настройки типа прибора "Пульсар-2 GSM Регистратор".
    /// </summary>
    public class EquipTypeInfo_Pulsar2GSMRegistar : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// The base constructor runs first; everything below adds this device's own settings,
        /// parameters and tables.
        /// </summary>
        internal EquipTypeInfo_Pulsar2GSMRegistar(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Параметры прибора
            #region Версия
            // ReadOnly keeps the identifier from being edited; OnGetVersionGroup accepts it only
            // when it equals "145".
            EquipSettingParam param = DefineSettings(new EquipSettingParam(164200, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            param.ReadOnly = true;
            #endregion
            #region Серийный номер
            param = DefineSettings(new EquipSettingParam(164201, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            #endregion
            #region Единицы измерения
            // Both pulse weights are strings filled from device responses in
            // OnProcessEquipSettingResponses.
            param = DefineSettings(new EquipSettingParam(164202, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            param = DefineSettings(new EquipSettingParam(164203, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            List<MeasureUnitInfo> dimensions = MeasureUnitHelper.GetIntegralMeasureUnits();
            // Unit types in this list that belong to the thermal or active electric energy groups
            // get a suffix, so that equal names can be told apart in the list.
            List<MeasureUnitTypeEnum> measDublicateType = MeasureUnitHelper.GetMeasureUnitsDublicate();
            //Значения для 2-х каналов
            #region Канал 1
            param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Размерность канала 1", EquipSettingParamValueTypeEnum.List));
            // Each entry's key is the unit type's integer value as a string. GetTableFieldSettings
            // and OnMakePresentRowBegin later parse that key back with int.TryParse.
            foreach (MeasureUnitInfo measureUnitItem in dimensions)
            {
                if (measDublicateType.Contains(measureUnitItem.Type) && measureUnitItem.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name + " тепло");
                else if (measDublicateType.Contains(measureUnitItem.Type) && measureUnitItem.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name + " электр.");
                else
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name);
            }
            // The default is the cubic metre unit's type number, stored in the same string form as
            // the list keys.
            param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            #endregion
            #region Канал 2
            // Parameter id 0, with no matching case in OnProcessEquipSettingResponses, means this
            // value is never filled from a device answer. The same holds for UnitCode3.
            param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Размерность канала 2", EquipSettingParamValueTypeEnum.List));
            foreach (MeasureUnitInfo measureUnitItem in dimensions)
            {
                if (measDublicateType.Contains(measureUnitItem.Type) && measureUnitItem.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name + " тепло");
                else if (measDublicateType.Contains(measureUnitItem.Type) && measureUnitItem.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name + " электр.");
                else
                    param.values.Add(((int)measureUnitItem.Type).ToString(), measureUnitItem.Name);
            }
            param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            #endregion
            #endregion
            #endregion

            #region Схема
            // Water, heat-supply, electricity and gas systems are all allowed, because each
            // channel's unit can be any integral unit.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;
            #endregion

            #region Измеряемые величины
            #region Пользовательские
            MeasureSystem system = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(system);
            #endregion
            #region Фиксированные
            DefineMeasureParam(new MeasureParam("Time", 164204, CommonParamEnum.DateTime));
            #region Параметры прибора
            // Слово состояния 
            DefineMeasureParam(new MeasureParam(system, "НС", 164216, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            #region Предустановленные События
            // This must come after "НС" is defined, since it is looked up by name; the bits are
            // named in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            #endregion
            #endregion
            #region Каналы оборудования.
            #region Канал прибора.
            MeasureChannelGroup cgDevice = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cgDevice);
            // Channel N uses registersChannel[N-1], so channel 1 reads 164207 and channel 2 reads
            // 164208.
            int[] registersChannel = new int[] { 164207, 164208 };
            // The loop runs for exactly two channels, which matches the two register entries and
            // the UnitCode3/UnitCode4 pair.
            for (int chCount = 1; chCount <= 2; chCount++)
            {
                MeasureChannel _channel = new MeasureChannel(cgDevice, chCount, string.Format("Канал {0}", chCount), system,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(_channel);
                // All six parameters of a channel share one register. Each name ends in the
                // channel digit, and GetTableFieldSettings and OnMakePresentRowBegin read that
                // last character to pick UnitCode3 or UnitCode4.
                DefineMeasureParam(new MeasureParam(_channel, string.Format("M_канал{0}", chCount), registersChannel[chCount - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(_channel, string.Format("V_канал{0}", chCount), registersChannel[chCount - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(_channel, string.Format("Q_канал{0}", chCount), registersChannel[chCount - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(_channel, string.Format("Qэл_акт_канал{0}", chCount), registersChannel[chCount - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(_channel, string.Format("Qэл_реакт_канал{0}", chCount), registersChannel[chCount - 1], CommonParamEnum.ElectricEnergyReactive));
                // The pulse parameter has no common-parameter kind, unlike the five above.
                DefineMeasureParam(new MeasureParam(_channel, string.Format("Импульс_канал{0}", chCount), registersChannel[chCount - 1]));//Импульсы                
            }
            #endregion
            #endregion
            #endregion
            #endregion
            #region Таблицы
            // These table ids are matched in OnDefineTable, which gives all three archives the
            // same fields.
            DefineTable(new TableInfo(164209, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(164210, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180));
            DefineTable(new TableInfo(164211, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
            #endregion
        }

        #region EquipTypeInfo members
        /// <summary>
        /// Getting version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null or whitespace text returns -1 before any comparison.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // The match is exact and ordinal, so "145" gives group 0 while "145 " or "1450" gives
            // -1.
            if (version == "145")
                return 0;

            return -1;
        }
        /// <summary>
        /// Обработка ответов запроса на установку параметров прибора.
        /// </summary>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Only the first parsed value of each response is used.
                var responseData = ResponseData.Parse(response);

                // Parameter ids match the constructor's settings; responses with other ids,
                // including the unit lists, are ignored.
                switch (response.ParamId)
                {
                    //Версия
                    case 164200:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    //Зав. номер
                    case 164201:
                        // The serial number goes to TempData rather than into the setting values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    //Вес импульса 1
                    case 164202:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    //Вес импульса 2
                    case 164203:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// Checking the settings of equipment.
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // -1 from OnGetVersionGroup covers both an empty version and any text other than
            // "145".
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Обязательные настройки
            for (int i = 1; i <= 4; i++)
            {
                // UnitCode1 to UnitCode4 are checked in order. For example, if UnitCode3 is
                // missing, the flag is set and UnitCode4 is not examined, because one NoSettings
                // flag is enough.
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Define table.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Hour, day and month archives fall through to one shared layout.
            switch (args.Table.ParamId)
            {
                // Часовые
                case 164209:
                // Суточные
                case 164210:
                // Месячные
                case 164211:
                    // The time key is read from the device as a 6-byte DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));

                    #region Канал 1
                    // "Канал1" is the raw field read from the device as a 4-byte Single through
                    // PulsarArchiveStructure(1). OnMakePresentRowBegin looks this field up by its
                    // "Канал" prefix and trailing digit.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_Int32);
                    // The derived fields have no device data type and are tied to measure
                    // parameters by name, so these names must match those built in the
                    // constructor.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    #endregion

                    #region Канал 2
                    // Channel 2 repeats the same layout, reading its raw value through
                    // PulsarArchiveStructure(2).
                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(2))), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    #endregion
                    break;
            }
        }
        /// <summary>
        /// Getting table field settings.
        /// </summary>
        /// <param name="tableField">Поле таблицы.</param>
        /// <param name="equipSettings">Настройки оборудования.</param>
        /// <returns></returns>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without a unit group, such as Time or the raw channel fields, get no
            // settings.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // Takes the channel digit. For "V_канал2" it is the last character "2". For a
                // total field, such as "V_канал2" plus TotalFieldPostfix, it is the character just
                // before the postfix, again "2".
                string chPostfix = tableField.Name.EndsWith(TotalFieldPostfix) ? tableField.Name.Substring((tableField.Name.Length - TotalFieldPostfix.Length) - 1, 1) : tableField.Name.Substring(tableField.Name.Length - 1);

                // The value stays 0 when the digit is neither "1" nor "2", or when the stored unit
                // text does not parse.
                int measureUnitSetting = 0;
                switch (chPostfix)
                {
                    case "1":
                        // Channel 1 takes its unit from UnitCode3, and channel 2 from UnitCode4.
                        int.TryParse(equipSettings["UnitCode3"], out measureUnitSetting);
                        break;
                    case "2":
                        int.TryParse(equipSettings["UnitCode4"], out measureUnitSetting);
                        break;
                }

                List<MeasureUnitInfo> dimensions = MeasureUnitHelper.GetIntegralMeasureUnits();
                MeasureUnitInfo setMeasureUnit = dimensions.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // Only the field whose declared group equals the chosen unit's group gets
                // settings. For example, if UnitCode3 names a unit in the Volume group, V_канал1
                // gets it and M_канал1 gets null.
                if (setMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == setMeasureUnit.Group.Type)
                {
                    return new TableFieldSettings(dimensions.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }
            return null;
        }
        /// <summary>
        /// Генерация представления до перебора строки запроса.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects the derived fields: they have no device data type and no StoreNatural,
                // and are not totals. This leaves out Time and the raw "КаналN" fields.
                var tableFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value);

                List<MeasureUnitInfo> dimensions = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (PresentField field in tableFields)
                {
                    // Totals are excluded above, so the last character is always the channel digit
                    // here.
                    string chPostfix = field.Field.Name.Substring(field.Field.Name.Length - 1);

                    int measureUnitSetting = 0;
                    switch (chPostfix)
                    {
                        case "1":
                            int.TryParse(args.EquipSettings["UnitCode3"], out measureUnitSetting);
                            break;
                        case "2":
                            int.TryParse(args.EquipSettings["UnitCode4"], out measureUnitSetting);
                            break;
                    }

                    // This resolves the channel's chosen unit the same way GetTableFieldSettings
                    // does.
                    MeasureUnitInfo setMeasureUnit = dimensions.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // A field is filled only when its unit group matches the chosen unit. The
                    // other five derived fields of the channel keep whatever value they already
                    // hold.
                    if (setMeasureUnit != null && field.Field.Settings.MeasureUnitGroup.Type == setMeasureUnit.Group.Type)
                    {
                        // Finds the raw field of the same channel. For "V_канал1" this is
                        // "Канал1", the field whose name starts with "Канал" and ends with "1".
                        PresentField sourceField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (sourceField != null && sourceField.Value != null)
                        {
                            // The raw value is copied unchanged as a double; any scaling by pulse
                            // weight is not applied here.
                            field.Value = (double)sourceField.Value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Getting equipment events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The name matches the "НС" group registered in the constructor.
            if (args.EquipEventGroup.Name.StartsWith("НС")) // Слово состояния
            {
                // Only bits 2 and 3 are given meanings; other bits of the status word have no
                // event defined here.
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
            }
        }
        #endregion
    }
}
