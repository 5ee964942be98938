/*
 * Describes a Pulsar-family pulse registrar with four channels. Channels 1 and 2 count pulses;
 * channels 3 and 4 carry pressure. The constructor registers the device settings, measure
 * parameters, channels and three time-keyed archive tables. OnDefineTable lays out each archive
 * row as one raw value per channel plus derived per-channel fields. GetTableFieldSettings and
 * OnMakePresentRowBegin both use the user-chosen unit codes UnitCode3..UnitCode6 to decide which
 * derived field of a channel gets a unit and a copy of the raw value. The settings-response
 * handler and OnCheckEquipSettings read and validate the stored settings that those two methods
 * depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Adds device-specific settings, channels, archives and row processing on top of the shared
    /// Pulsar base behaviour.
    /// </summary>
    public class EquipTypeInfo_Pulsar2GPRSRegistar : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Every definition is made once here. Later overrides look parameters up by name in
        /// MeasureParams, so the names used here must match the strings in OnDefineTable exactly.
        /// </summary>
        internal EquipTypeInfo_Pulsar2GPRSRegistar(EquipTypeInfoSettings settings)
            : base(settings)
        {

            // The ids 178000–178003 are the same ones OnProcessEquipSettingResponses switches on
            // to store the device replies. Version is read-only because it is taken from the
            // device, not edited.
            var p = DefineSettings(new EquipSettingParam(178000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            p.ReadOnly = true;
            p = DefineSettings(new EquipSettingParam(178001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
             // The pulse weights are stored as plain strings and nothing else in this class parses
             // them.
             p = DefineSettings(new EquipSettingParam(178002, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            p = DefineSettings(new EquipSettingParam(178003, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));

            // Both collections are shared by the channel 1 and channel 2 unit lists built below.
            var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            // Units in this duplicate set appear under more than one group. They get a suffix in
            // the lists so the user can tell the thermal entry from the electric one.
            var measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // UnitCode3..UnitCode6 use id 0. No case in OnProcessEquipSettingResponses matches
            // them, so they are filled only from the list choice or the default. The list key is
            // the unit type's integer code as a string, which is what GetTableFieldSettings and
            // OnMakePresentRowBegin later parse back with Int32.TryParse.
            p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Размерность канала 1", EquipSettingParamValueTypeEnum.List));
            foreach (var item in integralMeasureUnits)
            {
                // A duplicated unit in the thermal group is shown with "тепло" and one in the
                // active electric group with "электр.". Any other unit keeps its plain name.
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    p.values.Add(((int)item.Type).ToString(), $"{item.Name} тепло");
                }
                else
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    p.values.Add(((int)item.Type).ToString(), $"{item.Name} электр.");
                }
                else
                    p.values.Add(((int)item.Type).ToString(), item.Name);                
            }
            // Channel 1 starts out set to cubic metres until the user picks another unit.
            p.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();


            // This list is built the same way as the channel 1 list, but it is stored under
            // UnitCode4, which the row methods map to channel 2.
            p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Размерность канала 2", EquipSettingParamValueTypeEnum.List));
            foreach (var item in integralMeasureUnits)
            {
                if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    p.values.Add(((int)item.Type).ToString(), $"{item.Name} тепло");
                }
                else if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                {
                    p.values.Add(((int)item.Type).ToString(), $"{item.Name} электр.");
                }
                else
                    p.values.Add(((int)item.Type).ToString(), item.Name);
            }
            p.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

            // Channels 3 and 4 offer only pressure units, plus the extra entry added after each
            // loop.
            var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

            p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Размерность канала 3", EquipSettingParamValueTypeEnum.List));
            foreach (var item in pressureMeasureUnits)
            {
                p.values.Add(((int)item.Type).ToString(), item.Name);
            }
            // Besides the pressure units, key "1" is listed with the EmptyDash name.
            // GetTableFieldSettings checks this code through Units5 when no pressure unit matches.
            p.values.Add((1).ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Name);
            p.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Type).ToString();

            // This list mirrors the channel 3 list but is stored under UnitCode6, which is channel
            // 4's setting.
            p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Размерность канала 4", EquipSettingParamValueTypeEnum.List));
            foreach (var item in pressureMeasureUnits)
            {
                p.values.Add(((int)item.Type).ToString(), item.Name);
            }
            p.values.Add((1).ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Name);
            p.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Type).ToString();


            // These flags together are the scheme system types this device may be attached to.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            // The "ИС" system holds the device clock and status word, and all four channels are
            // attached to it below.
            var msSystemTime = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msSystemTime);
            // Reading id 178004 supplies the device date and time.
            DefineMeasureParam(new MeasureParam("Time", 178004, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            // The status word is read as binary from id 178024. Its bits become the events named
            // in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(msSystemTime, "НС", 178024, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // The event group is named "НС", which is the prefix OnGetEquipEvents tests for before
            // defining any bit events.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));


            // All four channels share this one group.
            var channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            //Массив имеет смысл в случае уникальности возможной ID каждого канала в устройстве.
            int[] idParams = new int[4] { 178015, 178016, 178019, 178020 };

            // Channels are numbered 1 to 4, and idParams is indexed with i - 1. For example,
            // channel 3 reads id 178019 and channel 4 reads id 178020.
            for (int i = 1; i <= 4; i++)
            {
                var channel = new MeasureChannel(
                        channelGroup,
                        i,
                        string.Format("Канал {0}", i),
                        msSystemTime,                             
                        new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif}); 
                DefineMeasureChannel(channel);
                // Channels 1 and 2 get six parameters that all share the channel's single id. They
                // differ only in the common quantity they represent, so one raw counter can be
                // presented as mass, volume, heat, active or reactive energy, or bare pulses.
                if (i <= 2)
                {
                    DefineMeasureParam(new MeasureParam(channel, string.Format("M_канал{0}", i), idParams[i - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(channel, string.Format("V_канал{0}", i), idParams[i - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(channel, string.Format("Q_канал{0}", i), idParams[i - 1], CommonParamEnum.ThermalEnergy));
                    DefineMeasureParam(new MeasureParam(channel, string.Format("Qэл_акт_канал{0}", i), idParams[i - 1], CommonParamEnum.ElectricEnergyActive));
                    DefineMeasureParam(new MeasureParam(channel, string.Format("Qэл_реакт_канал{0}", i), idParams[i - 1], CommonParamEnum.ElectricEnergyReactive));
                    DefineMeasureParam(new MeasureParam(channel, string.Format("Импульс_канал{0}", i), idParams[i - 1]));
                }
                // Channels 3 and 4 expose only a pressure parameter, named P_канал3 and P_канал4.
                if (i > 2)
                    DefineMeasureParam(new MeasureParam(channel, string.Format("P_канал{0}", i), idParams[i - 1], CommonParamEnum.Pressure));


            }

            // The hour, day and month archives, with ids 178021–178023, are all keyed by time.
            // OnDefineTable gives all three the same field layout.
            DefineTable(new TableInfo(178021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(178022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180));
            DefineTable(new TableInfo(178023, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24));
            
        }

        /// <summary>
        /// Only the string "252" is a supported version and it maps to group 0. Null, blank or any
        /// other string returns -1, which OnCheckEquipSettings turns into NoVersion.
        /// </summary>
        protected override Int32 OnGetVersionGroup(String version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;           
            if (version == "252")
                return 0;            
            return -1;
        }


        /// <summary>
        /// Each response is parsed on its own and only its first value is kept. Responses whose
        /// ParamId has no case here are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var values = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 178000:
                        esProcessInfo.EquipSettingsInfo["Version"] = values.Values[0];
                        break;
                    case 178001:
                        // Unlike the other three values, the serial number goes into TempData
                        // rather than the main settings map.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = values.Values[0];
                        break;
                    case 178002:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = values.Values[0];
                        break;
                    case 178003:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = values.Values[0];
                        break;
                }

            }
        }


        /// <summary>
        /// Problems are collected as OR-ed flags, so a device with an unknown version and a missing
        /// unit code reports both NoVersion and NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var chResult = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                chResult |= EquipSettingsCheckResultEnum.NoVersion;

            // This checks UnitCode1 through UnitCode6. Any one null value sets NoSettings, and a
            // repeat only sets the same flag again.
            for (int cnt = 1; cnt <= 6; cnt++)
            {
                if (equipSettings["UnitCode" + cnt.ToString()] == null)
                    chResult |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return chResult;
        }

        /// <summary>
        /// Only the three archive ids get fields, and all three share the layout below. Any other
        /// table id adds nothing here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {

            switch (args.Table.ParamId)
            {
                //За час
                case 178021:
                //За сутки
                case 178022:
                //За месяц
                case 178023:

                    // The time key is read from the device as a 6-byte DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                    // Channel 1's raw value is a 4-byte float taken from the Pulsar archive slot
                    // for channel 1. Like every channel 1 and 2 field, it is registered through
                    // DefineMakeDelta with ZeroValue_Int32 as its max value.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), (TableIntegratorMaxValue)ZeroValue_Int32);
                    // The derived fields take their names from MeasureParams and a unit group, but
                    // no device data type. OnMakePresentRowBegin copies "Канал1" into the one
                    // whose group matches UnitCode3's unit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),
                           (TableIntegratorMaxValue)ZeroValue_Int32);

                    
                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(2))), (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),
                        (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),
                           (TableIntegratorMaxValue)ZeroValue_Int32);


                    // Channels 3 and 4 are added as plain fields rather than through
                    // DefineMakeDelta.
                    args.Fields.Add(new TableFieldInfo("Канал3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P_канал3"], "P_канал3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));

                    args.Fields.Add(new TableFieldInfo("Канал4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P_канал4"], "P_канал4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));

                    break;

            }
        }


        /// <summary>
        /// Returns the display unit for a derived field from the unit code chosen for its channel.
        /// It returns null for fields without a unit group and for fields whose group does not
        /// match the chosen unit.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The channel number is the last character of the name. For a name ending in
                // TotalFieldPostfix it is the character just before that postfix. For example,
                // "V_канал2" yields "2", which selects UnitCode4.
                var chPostFix = tableField.Name.EndsWith(TotalFieldPostfix) ? tableField.Name.Substring(tableField.Name.Length - TotalFieldPostfix.Length - 1, 1) : tableField.Name.Substring(tableField.Name.Length - 1);

                // The value stays 0 when the postfix is not 1 to 4. TryParse also leaves it 0 when
                // the stored code is null or not a number.
                int measureUnitSetting = 0;
                switch (chPostFix)
                {
                    case "1":
                        Int32.TryParse(equipSettings["UnitCode3"], out measureUnitSetting);                      
                        break;
                    case "2":
                        Int32.TryParse(equipSettings["UnitCode4"], out measureUnitSetting);
                        break;
                    case "3":
                        Int32.TryParse(equipSettings["UnitCode5"], out measureUnitSetting);
                        break;
                    case "4":
                        Int32.TryParse(equipSettings["UnitCode6"], out measureUnitSetting);
                        break;
                }
                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                // The chosen code is looked up among the integral units first, then among the
                // pressure units.
                var integralMeasureUnit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // A unit is returned only when its group equals the field's group. With UnitCode3
                // set to a volume unit, only the channel 1 field in the volume group gets it, and
                // the weight, heat and other channel 1 fields fall through.
                if (integralMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == integralMeasureUnit.Group.Type)
                    return new TableFieldSettings(integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));

                // The pressure lookup covers channels 3 and 4, whose lists offer pressure units.
                var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

                var pressureMeasureUnit = pressureMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (pressureMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == pressureMeasureUnit.Group.Type)
                    return new TableFieldSettings(pressureMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                
                
                // When no pressure unit matched and channel 3 or 4 has code 1 in Units5 or Units6,
                // the field is shown with EmptyDash.
                if (chPostFix == "3" && equipSettings.Units5 == 1) return new TableFieldSettings(MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash]);
                if (chPostFix == "4" && equipSettings.Units6 == 1) return new TableFieldSettings(MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash]);

            }
            // A null result means the field has no channel-specific unit here.
            return null;
        }


        /// <summary>
        /// Before a present row is built, the raw "КаналN" value is copied into whichever derived
        /// field of channel N matches that channel's unit setting. The other derived fields of the
        /// channel are left untouched.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // This selects fields with no real-device data type and no StoreNatural, excluding
                // totals. That keeps the derived fields and leaves out the raw channel and time
                // fields.
                var pressureFields = from f in args.Fields where f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix) select f.Value;

                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

                foreach (var itPressureField in pressureFields)
                {
                    // Unlike GetTableFieldSettings, this takes the last character of the name
                    // directly, since total fields were already filtered out.
                    var chPostFix = itPressureField.Field.Name.Substring(itPressureField.Field.Name.Length - 1);
                   
                    int measureUnitSetting = 0;
                    switch (chPostFix)
                    {
                        case "1":
                            Int32.TryParse(args.EquipSettings["UnitCode3"], out measureUnitSetting);
                            break;
                        case "2":
                            Int32.TryParse(args.EquipSettings["UnitCode4"], out measureUnitSetting);
                            break;
                        case "3":
                            Int32.TryParse(args.EquipSettings["UnitCode5"], out measureUnitSetting);
                            break;
                        case "4":
                            Int32.TryParse(args.EquipSettings["UnitCode6"], out measureUnitSetting);
                            break;
                    }

                    // The choice mirrors GetTableFieldSettings, where the unit's group must equal
                    // the field's group. Here a match copies the raw value instead of returning a
                    // unit.
                    var integralMeasureUnit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (integralMeasureUnit != null && itPressureField.Field.Settings.MeasureUnitGroup.Type == integralMeasureUnit.Group.Type) 
                    {
                        // The source is the first field whose name starts with "Канал" and ends
                        // with the same digit, such as "Канал1" for "M_канал1". A null value
                        // leaves the target as it was.
                        var canalField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostFix));
                        if (canalField != null && canalField.Value != null)
                            itPressureField.Value = (double)canalField.Value;
                        // After an integral match the pressure lookup is skipped, even if no raw
                        // value was copied.
                        continue;
                    }

                    // Pressure-unit settings on channels 3 and 4 copy the raw value into P_канал3
                    // or P_канал4 in the same way.
                    var pressureMeasureUnit = pressureMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    if (pressureMeasureUnit != null && itPressureField.Field.Settings.MeasureUnitGroup.Type == pressureMeasureUnit.Group.Type)
                    {
                        var canalField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostFix));
                        if (canalField != null && canalField.Value != null)
                            itPressureField.Value = (double)canalField.Value;
                    }


                }
            }
        }

        /// <summary>
        /// This names bits of the status word for any event group whose name starts with "НС".
        /// Other groups get no events here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bit 2 of the status word is an EEPROM write error, and bit 3 is a negative value
                // in a channel.
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");                
            }                
        }


    }
}
