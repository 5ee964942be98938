/*
 * Describes a three-channel pulse-counter device type to the ObvaTo data layer. The constructor
 * declares the device's settings, its single input measure system, the status-word event group,
 * three channels and hourly, daily and monthly archive tables. During setup, device responses fill
 * the version and serial-number settings, and OnCheckEquipSettings judges whether the stored
 * settings are complete. When archives are read, each channel has one raw "КаналN" field plus six
 * unit-typed fields kept for compatibility. The configured unit code of each channel (UnitCode3,
 * UnitCode4, UnitCode8) decides which of those six fields gets a unit and, in
 * OnMakePresentRowBegin, a copy of the raw value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;
namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarRegistar_3K_V1 : EquipTypeInfo_Pulsar_Base
    {
        #region --- Constructors -------------------------------------------------------------------

        /// <summary>
        /// Registers settings, measure params, channels and tables through the base Define*
        /// methods. MeasureParams["НС"] is read right after that param is defined, so the
        /// status-word definition must stay ahead of the event-group definition.
        /// </summary>
        internal EquipTypeInfo_PulsarRegistar_3K_V1(EquipTypeInfoSettings settings) : base(settings)
        {

            #region Требования к константным параметрам

            // Эти параметры будут прочитаны в прибор по умолчанию.
            // В них будут заноситься ответы прибора при его инициализации:
            EquipSettingParam version = DefineSettings(new EquipSettingParam((int)ParamDescr.ID.Version, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            // Version is marked read-only, so it holds what the device reports rather than a user
            // entry.
            version.ReadOnly = true;
            // Unlike the two version entries, SerialNumber is not marked read-only.
            EquipSettingParam SerialNumber = DefineSettings(new EquipSettingParam((int)ParamDescr.ID.SerialNumber, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            EquipSettingParam extVersion = DefineSettings(new EquipSettingParam((int)ParamDescr.ID.ExtendedVersion, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String));
            extVersion.ReadOnly = true;
            // The integral unit list supplies the choices for all three channel unit settings. The
            // duplicate list holds unit types whose display names need telling apart.
            var measureUnitsPulsar = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // Each option is keyed by the unit type's integer value as a string.
            // GetTableFieldSettings and OnMakePresentRowBegin later parse that key back with
            // int.TryParse.
            EquipSettingParam unitCode3 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Размерность канала 1", EquipSettingParamValueTypeEnum.List));
            foreach (var item in measureUnitsPulsar)
            {
                // Units in the duplicate list get " тепло" in the thermal-energy group and "
                // электр." in the active-electric group, so the two entries do not show the same
                // text in the list. A duplicate unit in any other group falls through with its
                // plain name.
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    unitCode3.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
                    continue;
                }
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    unitCode3.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
                    continue;
                }
                unitCode3.values.Add(((int)item.Type).ToString(), item.Name);
            }
            // The default is the integer code of the cubic-metre unit, as a string in the same key
            // form.
            unitCode3.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

            // Channel 2's list is built exactly like channel 1's. Any change to one loop must be
            // repeated in all three.
            EquipSettingParam unitCode4 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Размерность канала 2", EquipSettingParamValueTypeEnum.List));
            foreach (var item in measureUnitsPulsar)
            {
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    unitCode4.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
                    continue;
                }
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    unitCode4.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
                    continue;
                }
                unitCode4.values.Add(((int)item.Type).ToString(), item.Name);
            }
            unitCode4.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

            // Channel 3 uses the same list and default as channels 1 and 2.
            EquipSettingParam unitCode8 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Размерность канала 3", EquipSettingParamValueTypeEnum.List));
            foreach (var item in measureUnitsPulsar)
            {
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    unitCode8.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
                    continue;
                }
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    unitCode8.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
                    continue;
                }
                unitCode8.values.Add(((int)item.Type).ToString(), item.Name);
            }
            unitCode8.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

            #endregion

            #region Схемы

            #region Объявление систем балансов

            // The scheme system type is a flag combination, so this device can take part in each
            // of the five listed balance systems.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            // All three channels and the status word attach to this one input measure system.
            MeasureSystem ms_in = new MeasureSystem((int)SchemeSystem.ID.Input, "ИС");
            DefineMeasureSystem(ms_in);
            #endregion
            #region Объявление параметров измерений

            // Календарь прибора
            DefineMeasureParam(new MeasureParam("Time", (int)ParamDescr.ID.DateTime, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            // Описание события
            DefineMeasureParam(new MeasureParam(ms_in, "НС", (int)ParamDescr.ID.StatusWord, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // События
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            MeasureChannelGroup mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);
            // The array is indexed with numCH - 1, so channel 1 maps to Sch1_32Int and channel 3
            // to Sch3_32Int. It must keep exactly three entries to match the loop bounds.
            var paramIDs = new int[] { (int)ParamDescr.ID.Sch1_32Int, (int)ParamDescr.ID.Sch2_32Int, (int)ParamDescr.ID.Sch3_32Int };
            for (int numCH = 1; numCH <= 3; numCH++)
            {
                // Each channel accepts the same six scheme channel types, so any channel can be
                // wired as hot water, cold water, steam, gas or tariff electricity.
                MeasureChannel mcCH = new MeasureChannel(mcGroup, numCH, string.Format("Канал {0}", numCH), ms_in, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif });

                DefineMeasureChannel(mcCH);

                // для совместимости
                DefineMeasureParam(new MeasureParam(mcCH, $"M_канал{numCH}", paramIDs[numCH - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
                // All six params of a channel share one device param id and differ only in their
                // common-param meaning. OnDefineTable looks them up by these exact names.
                DefineMeasureParam(new MeasureParam(mcCH, $"V_канал{numCH}", paramIDs[numCH - 1], new CommonParamEnum[] { CommonParamEnum.Volume }));
                DefineMeasureParam(new MeasureParam(mcCH, $"Q_канал{numCH}", paramIDs[numCH - 1], new CommonParamEnum[] { CommonParamEnum.ThermalEnergy }));
                DefineMeasureParam(new MeasureParam(mcCH, $"Qэл_акт_канал{numCH}", paramIDs[numCH - 1], new CommonParamEnum[] { CommonParamEnum.ElectricEnergyActive }));
                DefineMeasureParam(new MeasureParam(mcCH, $"Qэл_реакт_канал{numCH}", paramIDs[numCH - 1], new CommonParamEnum[] { CommonParamEnum.ElectricEnergyReactive }));
                // The impulse param is defined without a common-param meaning.
                DefineMeasureParam(new MeasureParam(mcCH, $"Импульс_канал{numCH}", paramIDs[numCH - 1]));
            }
            #endregion

            // Hour, day and month archives are keyed by time. The hourly figure (4096 - 16) / 5
            // uses integer division and evaluates to 816.
            DefineTable(new TableInfo((int)ParamDescr.ID.ArchHour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, (4096 - 16) / 5, 0));
            DefineTable(new TableInfo((int)ParamDescr.ID.ArchDay, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160, 0));
            DefineTable(new TableInfo((int)ParamDescr.ID.ArchMonth, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0));


            #endregion
        }

        #endregion Constructors

        #region --- Overrided methods  -------------------------------------------------------------

        /// <summary>
        /// Maps a reported version string to a version group. Only the exact string "354" gives
        /// group 0; anything else, including a blank value, gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (version.IsNullOrWhiteSpace())
                return -1;

            if (version == "354")
                return 0;

            return -1;
        }

        /// <summary>
        /// Handles a batch of answered setting requests. Each response's first value is stored
        /// under the setting's name, and any other param id in the batch is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // The response is parsed before the switch, so it is parsed for every request,
                // including ones no case uses.
                ResponseData response = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case (int)ParamDescr.ID.Version:
                        esProcessInfo.EquipSettingsInfo[ParamDescr.Version.Name] = response.Values[0];
                        break;
                    case (int)ParamDescr.ID.SerialNumber:
                        // The serial number goes into TempData, not into the settings indexer, so
                        // OnCheckEquipSettings does not see or require it.
                        esProcessInfo.EquipSettingsInfo.TempData[ParamDescr.SerialNumber.Name] = response.Values[0];
                        break;
                    case (int)ParamDescr.ID.ExtendedVersion:
                        esProcessInfo.EquipSettingsInfo[ParamDescr.ExtendedVersion.Name] = response.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Collects every problem into one flag result instead of stopping at the first. For
        /// example, an unrecognised version plus a missing UnitCode4 returns NoVersion |
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum esCheckResult = EquipSettingsCheckResultEnum.Ok;

            // Any Version other than "354" sets NoVersion, because OnGetVersionGroup returns -1
            // for it.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                esCheckResult |= EquipSettingsCheckResultEnum.NoVersion;

            // A missing extended version also sets NoVersion, so the flag alone does not say which
            // of the two values is missing.
            if (equipSettings[ParamDescr.ExtendedVersion.Name] == null)
                esCheckResult |= EquipSettingsCheckResultEnum.NoVersion;

            // Each channel's unit setting is required. A missing one adds NoSettings, and setting
            // the flag more than once changes nothing.
            if (equipSettings[ParamDescr.UnitCode3.Name] == null)
                esCheckResult |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings[ParamDescr.UnitCode4.Name] == null)
                esCheckResult |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings[ParamDescr.UnitCode8.Name] == null)
                esCheckResult |= EquipSettingsCheckResultEnum.NoSettings;

            return esCheckResult;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // All three archive types get the same field layout. Tables with any other param id
            // get no fields here.
            switch (args.Table.ParamId)
            {
                case (int)ParamDescr.ID.ArchHour:
                case (int)ParamDescr.ID.ArchDay:
                case (int)ParamDescr.ID.ArchMonth:

                    // The time key is read from 6 device bytes as a DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                    #region Каналы


                    #region Счетчик 1

                    // The raw channel field is read from the device as a 4-byte float, with
                    // PulsarArchiveStructure(1) giving the channel number. It is the only
                    // channel-1 field with a device data type, and OnMakePresentRowBegin relies on
                    // that difference.
                    args.DefineMakeDelta((new TableFieldInfo($"Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1)))), ZeroValue_100_000);


                    // для совместимости
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_канал1"], $"M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    // The compatibility fields carry a unit group but no device data.
                    // OnMakePresentRowBegin fills them from "Канал1". Their group must match the
                    // group of a configured unit for GetTableFieldSettings to give them one.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_канал1"], $"V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_канал1"], $"Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_канал1"], $"Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_канал1"], $"Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_канал1"], $"Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    #endregion

                    #region Счетчик 2

                    // Channel 2 repeats channel 1's layout, with PulsarArchiveStructure(2) and
                    // names ending in 2.
                    args.DefineMakeDelta((new TableFieldInfo($"Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(2)))), ZeroValue_100_000);


                    // для совместимости
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_канал2"], $"M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_канал2"], $"V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_канал2"], $"Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_канал2"], $"Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_канал2"], $"Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_канал2"], $"Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    #endregion

                    #region Счетчик 3

                    // Channel 3 repeats the layout, with PulsarArchiveStructure(3). The trailing
                    // digit of each field name is how later methods pick the channel's unit
                    // setting.
                    args.DefineMakeDelta((new TableFieldInfo($"Канал3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3)))), ZeroValue_100_000);


                    // для совместимости
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_канал3"], $"M_канал3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_канал3"], $"V_канал3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_канал3"], $"Q_канал3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_акт_канал3"], $"Qэл_акт_канал3", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qэл_реакт_канал3"], $"Qэл_реакт_канал3", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Импульс_канал3"], $"Импульс_канал3", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    #endregion

                    #endregion

                    break;
            }
        }

        /// <summary>
        /// Метод возвращает TableFieldSettings со свойствами размерности для определенного поля архива
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without settings or without a unit group fall straight through to null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The channel digit is the last character of the name, or for a total field the
                // character just before TotalFieldPostfix. For example, "V_канал2" gives "2", and
                // "V_канал2" with the postfix added also gives "2".
                var chPostfix = tableField.Name.EndsWith(TotalFieldPostfix) ? tableField.Name.Substring(tableField.Name.Length - TotalFieldPostfix.Length - 1, 1) : tableField.Name.Substring(tableField.Name.Length - 1);
                int measureUnitSetting = 0;
                switch (chPostfix)
                {
                    case "1":
                        // If the setting is missing or not a number, TryParse leaves
                        // measureUnitSetting at 0. No integral unit may then match, and null is
                        // returned. A digit other than 1 to 3 also leaves it at 0.
                        int.TryParse(equipSettings[ParamDescr.UnitCode3.Name], out measureUnitSetting);
                        break;
                    case "2":
                        int.TryParse(equipSettings[ParamDescr.UnitCode4.Name], out measureUnitSetting);
                        break;
                    case "3":
                        int.TryParse(equipSettings[ParamDescr.UnitCode8.Name], out measureUnitSetting);
                        break;
                }

                var measureUnitsIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                // Finds the integral unit whose integer type equals the configured code.
                var settingMUInfo = measureUnitsIntegral.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // A unit is returned only when the field's unit group equals the configured unit's
                // group. For example, if UnitCode3 is the cubic-metre code, "V_канал1" gets cubic
                // metres and "M_канал1" and "Q_канал1" get null.
                if (settingMUInfo != null && tableField.Settings.MeasureUnitGroup.Type == settingMUInfo.Group.Type)
                {
                    return new TableFieldSettings(measureUnitsIntegral.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }

            // null means no unit is assigned to this field.
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects the fields with no device data type, no StoreNatural setting and no
                // total postfix, which in this layout are the unit-typed compatibility fields. The
                // raw "КаналN" fields and "Time" are left out by their device data type.
                var sourceFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                var measureUnitsIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (var sourceField in sourceFields)
                {
                    // Unlike GetTableFieldSettings, this takes only the last character, because
                    // total fields were already excluded.
                    var chPostfix = sourceField.Field.Name.Substring(sourceField.Field.Name.Length - 1);
                    int measureUnitSetting = 0;
                    switch (chPostfix)
                    {
                        case "1":
                            int.TryParse(args.EquipSettings[ParamDescr.UnitCode3.Name], out measureUnitSetting);
                            break;
                        case "2":
                            int.TryParse(args.EquipSettings[ParamDescr.UnitCode4.Name], out measureUnitSetting);
                            break;
                        case "3":
                            int.TryParse(args.EquipSettings[ParamDescr.UnitCode8.Name], out measureUnitSetting);
                            break;
                    }

                    // Uses the same code lookup as GetTableFieldSettings. An unparsed or missing
                    // setting gives 0, and then a field receives a value only if some integral
                    // unit has type 0.
                    var settingMUInfo = measureUnitsIntegral.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // Only the field whose unit group matches the channel's configured unit is
                    // filled. The other five compatibility fields of that channel are left
                    // unchanged.
                    if (settingMUInfo != null && sourceField.Field.Settings.MeasureUnitGroup.Type == settingMUInfo.Group.Type)
                    {
                        // Finds the raw field for the same channel by the "Канал" prefix and the
                        // same trailing digit. The StartsWith check is case-sensitive, so the
                        // lower-case "канал" compatibility names are not picked.
                        var dependField = args.Fields.Values.Where(c => c.Field.Name.StartsWith($"Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (dependField != null && dependField.Value != null)
                        {

                            // Copies the raw channel reading into the matching unit-typed field.
                            // For example, with UnitCode4 set to cubic metres, the "Канал2" value
                            // goes into "V_канал2".
                            sourceField.Value = (double)dependField.Value;
                        }
                    }
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Events are defined only for groups whose name starts with "НС", which covers the
            // group created in the constructor.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                // Bit 1 is the only event here given a common meaning, the low-battery meaning, so
                // other parts of the program can recognise it. Bits 0, 2 and 4 are defined as text
                // only.
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                // Bit 3 and bits above 4 are not defined for this group.
                args.DefineEquipEvent(4, "Неисправность часового кварца");
            }
        }

    }
        #endregion Overrided methods

}
