/*
 * Describes a three-channel Pulsar pulse recorder to the equipment framework. The constructor
 * registers settings, one measure system, the status word and its event group, three channels with
 * six candidate quantities each, and hourly, daily and monthly archive tables. Values read from
 * the device pass through OnProcessEquipSettingResponses into EquipSettingsInfo, and
 * OnCheckEquipSettings flags a missing version or unit code. For each archive, OnDefineTable adds
 * one raw float field per channel beside its derived fields. GetTableFieldSettings and
 * OnMakePresentRowBegin then use that channel's unit setting (UnitCode3, UnitCode4 or UnitCode8),
 * so only the derived field whose unit group matches receives the raw channel value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Builds on EquipTypeInfo_Pulsar_Base, overriding its virtual hooks with this device's
    /// parameter ids, settings, archive layout and status-word events.
    /// </summary>
    public class EquipTypeInfo_PulsarGPRSRegistar_V3 : EquipTypeInfo_Pulsar_Base
    {
        #region Construction
        /// <summary>
        /// The measure system ms is created and registered before the status word and channels that
        /// take it as an argument, and the channel group mcg exists before the channels built in
        /// the loop.
        /// </summary>
        internal EquipTypeInfo_PulsarGPRSRegistar_V3(EquipTypeInfoSettings settings) : base(settings)
        {
            EquipSettingParam param;
            // Settings with nonzero ids are the ones OnProcessEquipSettingResponses fills from
            // device responses; Version is also the value OnGetVersionGroup compares against
            // "313".
            param = DefineSettings(new EquipSettingParam(181000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            param.ReadOnly = true;
            param = DefineSettings(new EquipSettingParam(181001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The third channel's pulse weight is stored under UnitCode7, not UnitCode3, because
            // UnitCode3 holds the first channel's unit defined below; OnCheckEquipSettings
            // requires both keys.
            param = DefineSettings(new EquipSettingParam(181008, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            param = DefineSettings(new EquipSettingParam(181009, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            param = DefineSettings(new EquipSettingParam(181010, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));

            List<MeasureUnitInfo> measureUnits;
            List<MeasureUnitTypeEnum> mUnitsDublicate;
            MeasureSystem ms;
            MeasureChannelGroup mcg;
            int[] paramIDs;
            // The same integral unit list is searched again by GetTableFieldSettings and
            // OnMakePresentRowBegin. The keys written here are therefore the integers those
            // methods parse back out of the settings.
            measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            mUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // The unit settings have id 0, and OnProcessEquipSettingResponses has no case for
            // them. Each is a list choice whose keys are unit enum values written as text.
            param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Размерность канала 1", EquipSettingParamValueTypeEnum.List));
            foreach (MeasureUnitInfo mui in measureUnits)
            {
                // Units that appear in the duplicate list get a suffix naming the thermal or
                // electric group, so two entries with the same name stay distinguishable.
                // Duplicates in any other group, and all unique units, keep their plain name.
                if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " тепло");
                }
                else if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " электр.");
                }
                else
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name);
                }
            }
            // Each channel defaults to cubic metres, stored as the enum's integer in text form;
            // this is the same form that int.TryParse later turns back into a unit lookup.
            param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            // Channel 2's list is built the same way as channel 1's; only the setting key
            // UnitCode4 differs.
            param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Размерность канала 2", EquipSettingParamValueTypeEnum.List));
            foreach (MeasureUnitInfo mui in measureUnits)
            {
                if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " тепло");
                }
                else if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " электр.");
                }
                else
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name);
                }
            }
            param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            // Channel 3 uses UnitCode8, which is the key the postfix "3" selects in
            // GetTableFieldSettings and OnMakePresentRowBegin.
            param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Размерность канала 3", EquipSettingParamValueTypeEnum.List));
            foreach (MeasureUnitInfo mui in measureUnits)
            {
                if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " тепло");
                }
                else if (mUnitsDublicate.Contains(mui.Type) && mui.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name + " электр.");
                }
                else
                {
                    param.values.Add(((int)mui.Type).ToString(), mui.Name);
                }
            }
            param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            // These flags cover the scheme systems matching the SchemeChannelTypeEnum values that
            // each channel below accepts.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;
            ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam("Time", 181002, CommonParamEnum.DateTime));
            // The status word belongs to the measure system rather than to a channel and uses the
            // binary format. Its bits become named events through OnGetEquipEvents, for the group
            // defined on the next line.
            DefineMeasureParam(new MeasureParam(ms, "НС", 181018, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            // There is one device parameter id per channel: index i - 1 maps channel 1 to 181023,
            // channel 2 to 181024 and channel 3 to 181025.
            paramIDs = new int[] { 181023, 181024, 181025 };
            for (int i = 1; i <= 3; i++)
            {
                MeasureChannel mc;
                mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(mc);
                // All six parameters of a channel share that id and differ only in their
                // CommonParamEnum kind. Which one receives a value depends on the channel's unit
                // setting, as handled in OnMakePresentRowBegin.
                DefineMeasureParam(new MeasureParam(mc, string.Format("M_канал{0}", i), paramIDs[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, string.Format("V_канал{0}", i), paramIDs[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Q_канал{0}", i), paramIDs[i - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_акт_канал{0}", i), paramIDs[i - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_реакт_канал{0}", i), paramIDs[i - 1], CommonParamEnum.ElectricEnergyReactive));
                // The pulse parameter is defined without a CommonParamEnum kind.
                DefineMeasureParam(new MeasureParam(mc, string.Format("Импульс_канал{0}", i), paramIDs[i - 1]));
            }

            // The ids of these hour, day and month archives are the cases OnDefineTable handles;
            // any other table id gets no fields from this class.
            DefineTable(new TableInfo(181026, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 816, 0), null, null);
            DefineTable(new TableInfo(181027, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160, 0), null, null);
            DefineTable(new TableInfo(181028, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), null, null);
        }
        #endregion

        #region Virtual
        /// <summary>
        /// Only the exact identifier "313" maps to version group 0. Null, whitespace or any other
        /// string yields -1, which OnCheckEquipSettings turns into NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) { return -1; }
            if (version == "313") { return 0; }
            return -1;
        }

        /// <summary>
        /// Every response is parsed, but only the five known ids are stored, each taken from the
        /// first parsed value; other ids are ignored. The serial number goes to TempData instead of
        /// a setting key.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            int paramId;
            ResponseData smResponseData;
            foreach (RequestDef response in responses)
            {
                smResponseData = ResponseData.Parse(response);
                paramId = response.ParamId;
                switch (paramId)
                {
                    case 181000:
                        esProcessInfo.EquipSettingsInfo["Version"] = smResponseData.Values[0];
                        break;
                    case 181001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = smResponseData.Values[0];
                        break;
                    case 181008:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = smResponseData.Values[0];
                        break;
                    case 181009:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = smResponseData.Values[0];
                        break;
                    case 181010:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = smResponseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Flags accumulate with bitwise OR, so one call can return both NoVersion and NoSettings;
        /// Ok means no flag was added. The keys checked are UnitCode1 to UnitCode4, UnitCode7 and
        /// UnitCode8, which cover the three pulse weights and the three channel units.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) { result = result | EquipSettingsCheckResultEnum.NoVersion; }
            for (int i = 1; i <= 4; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null) { result = result | EquipSettingsCheckResultEnum.NoSettings; }
            }
            if (equipSettings["UnitCode" + 7.ToString()] == null) { result = result | EquipSettingsCheckResultEnum.NoSettings; }
            if (equipSettings["UnitCode" + 8.ToString()] == null) { result = result | EquipSettingsCheckResultEnum.NoSettings; }
            return result;
        }

        /// <summary>
        /// For the three archive ids it adds the Time field, then for each channel a raw Канал{n}
        /// field read as a Single with PulsarArchiveStructure(n), followed by that channel's six
        /// derived fields. Other ids add no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int tableParameterId;
            tableParameterId = args.Table.ParamId;
            switch (tableParameterId)
            {
                case 181026:
                case 181027:
                case 181028:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // Only the raw channel fields carry a RealDeviceDataType.
                    // OnMakePresentRowBegin relies on this to tell raw fields from the derived
                    // ones it fills.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_100_000);
                    // Each derived field names a unit group. OnMakePresentRowBegin assigns a value
                    // only to the one whose group matches the unit configured for its channel.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(2))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Канал3", TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(3))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал3"], "M_канал3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал3"], "V_канал3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал3"], "Q_канал3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал3"], "Qэл_акт_канал3", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал3"], "Qэл_реакт_канал3", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал3"], "Импульс_канал3", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    break;
            }
        }

        /// <summary>
        /// The channel digit is the name's last character, or for total fields the character just
        /// before TotalFieldPostfix. For example, "Q_канал2" gives "2", which selects UnitCode4.
        /// Settings are returned only when the configured value is found in the integral unit list
        /// and that unit's group equals the field's group; otherwise the result is null. A value
        /// that fails to parse, or a name ending in another character, leaves 0, which is looked up
        /// like any other value.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                string chPostfix = tableField.Name.EndsWith(TotalFieldPostfix) ? tableField.Name.Substring(tableField.Name.Length - TotalFieldPostfix.Length - 1, 1) : tableField.Name.Substring(tableField.Name.Length - 1);
                int measureUnitSetting = 0;
                switch (chPostfix)
                {
                    case "1":
                        int.TryParse(equipSettings["UnitCode3"], out measureUnitSetting);
                        break;
                    case "2":
                        int.TryParse(equipSettings["UnitCode4"], out measureUnitSetting);
                        break;
                    case "3":
                        int.TryParse(equipSettings["UnitCode8"], out measureUnitSetting);
                        break;
                }
                List<MeasureUnitInfo> measureUnits;
                MeasureUnitInfo measureUnitInfo;
                measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                measureUnitInfo = measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (measureUnitInfo != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                {
                    return new TableFieldSettings(measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the derived fields and takes each one's channel from the last character of its
        /// name. It copies the raw Канал{n} value into a derived field only when the field's unit
        /// group matches the unit configured for that channel. For example, if UnitCode3 names a
        /// unit in the Volume group, then among channel 1's derived fields only V_канал1 receives
        /// Канал1's value.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            IEnumerable<PresentField> fields;
            List<MeasureUnitInfo> measureUnits;
            if (args.Table != null)
            {
                // Derived fields are recognised by having neither a device data type nor
                // StoreNatural. Total fields are excluded here, although GetTableFieldSettings
                // does map them to their channel.
                fields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (PresentField f in fields)
                {
                    string chPostfix = f.Field.Name.Substring(f.Field.Name.Length - 1);
                    int measureUnitSetting = 0;
                    PresentField chField;
                    MeasureUnitInfo measureUnitInfo;
                    switch (chPostfix)
                    {
                        case "1":
                            int.TryParse(args.EquipSettings["UnitCode3"], out measureUnitSetting);
                            break;
                        case "2":
                            int.TryParse(args.EquipSettings["UnitCode4"], out measureUnitSetting);
                            break;
                        case "3":
                            int.TryParse(args.EquipSettings["UnitCode8"], out measureUnitSetting);
                            break;
                    }
                    measureUnitInfo = measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (measureUnitInfo != null && f.Field.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                    {
                        // The raw field is the first one whose name starts with Канал and ends
                        // with the same digit. If that raw value is null, the derived field is
                        // left unchanged.
                        chField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (chField != null && chField.Value != null)
                        {
                            f.Value = (double)chField.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names are attached to status-word bits by number for any group whose name starts with
        /// НС; only bit 1 also gets a CommonEventTypeEnum meaning.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
            }
        }
        #endregion
    }

}
