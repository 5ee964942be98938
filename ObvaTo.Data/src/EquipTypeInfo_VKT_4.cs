/*
 * Defines a device type with two heating systems of two channels each, together with its settings,
 * measured parameters, status-word event groups and an hourly and a daily archive table. It also
 * overrides the methods that check settings, store setting responses, lay out table fields, finish
 * a daily row and name event bits. The constructor builds the model that the overrides later reach
 * by name through MeasureParams and by number through MeasureChannels. Names such as "V1", "Tнс1"
 * or "НС1" and channel numbers 1–4 must therefore stay in step across the file. The daily table's
 * hour and minute fields defined in OnDefineTable are the inputs that OnMakePresentRowEnd combines
 * for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /*************************************************************************
     * 
     *                          Вычислитель количества теплоты ВКТ-4
     * 
     * 
     *************************************************************************/
    public sealed class EquipTypeInfo_VKT_4 : EquipTypeInfo
    {
        /// <summary>
        /// Builds the whole device model in a fixed order: connections, settings, system types,
        /// parameters, channels, event groups, then tables. Event groups look up parameters by
        /// name, so they must be defined after the loop that creates those parameters.
        /// </summary>
        internal EquipTypeInfo_VKT_4(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // capability
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = @"";

            // Every connection group listed here is enabled with ConnectionTypeCaseEnum.All.
            // Supporting one more transport means adding one more call of the same form.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // equip-setting
            DefineSettings(new EquipSettingParam(97500, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(97502, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));
            // Id 97503 is also used by the ContractDay measure param below. Responses with this id
            // are parsed as an integer in OnProcessEquipSettingResponses and stored under
            // UnitCode1.
            DefineSettings(new EquipSettingParam(97503, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));

            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // мгновенные 
            DefineMeasureParam(new MeasureParam(@"Time", 97505, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(@"ContractDay", 97503, CommonParamEnum.ContractDay));

            // Indexed by channel number minus one, so channel 1 gets 97506 and channel 4 gets
            // 97509. Only the V params receive these ids; M and t params are created without one.
            int[] _VChParamId = { 97506, 97507, 97508, 97509 };
            // Indexed by system number minus one: W1 gets 97510 and W2 gets 97511.
            int[] _WSysParamId = { 97510, 97511 };

            // A single group holds all four channels of both systems.
            MeasureChannelGroup _measureChGrp = new MeasureChannelGroup();
            DefineMeasureChannelGroup(_measureChGrp);

            // Two systems, ТВ1 and ТВ2. Each gets a status word, thermal energy and idle time,
            // with the system number appended to the name (НС1, W1, Tнс1 and so on).
            for (int systemNumber = 1; systemNumber <= 2; systemNumber++)
            {
                var system = new MeasureSystem(systemNumber, $@"ТВ{systemNumber}");
                DefineMeasureSystem(system);

                DefineMeasureParam(new MeasureParam(system, @"НС" + systemNumber, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(system, @"W" + systemNumber, _WSysParamId[systemNumber - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(system, @"Tнс" + systemNumber, CommonParamGroupEnum.TimeIdle));

                MeasureChannel _measureCh = null;
                for (int measureChNumber = 1; measureChNumber <= 2; measureChNumber++)
                {
                    // Gives each channel a number that is unique across both systems. System 1
                    // yields 1 and 2; system 2 yields 2 + 2·1 − 1 = 3 and 4. These numbers pick
                    // the V param ids and are the keys used in OnGetEquipEvents.
                    int _num = measureChNumber + ((systemNumber - 1) * 2);
                    // Each channel accepts any of the listed scheme roles. The concrete role is
                    // not fixed here.
                    _measureCh = new MeasureChannel(_measureChGrp, _num, $@"ТР{_num}", system,
                                                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                                                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                                                    SchemeChannelTypeEnum.Refill,
                                                    SchemeChannelTypeEnum.HVS,
                                                    SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(_measureCh);
                    // V, M and t names carry the channel number, so channel 3 gets V3, M3 and t3.
                    // OnDefineTable relies on exactly these names.
                    DefineMeasureParam(new MeasureParam(_measureCh, @"V" + _num, _VChParamId[_num - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(_measureCh, @"M" + _num, CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(_measureCh, @"t" + _num, CommonParamEnum.Temperature));
                }
            }

            // события прибора
            DefineEquipEventGroup(MeasureParams["НС1"], new EquipEventGroup(@"НС1", BitNumberStyleEnum.BitNumber));
            // Binds each event group to the status-word param of its own system. The bit meanings
            // are supplied later by OnGetEquipEvents, keyed by the group name.
            DefineEquipEventGroup(MeasureParams["НС2"], new EquipEventGroup(@"НС2", BitNumberStyleEnum.BitNumber));

            // таблицы
            DefineTable(new TableInfo(97512, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080), null, null);
            // The hourly table (97512) and the daily table (97513) are both time-keyed. Their ids
            // drive the switches in OnDefineTable and OnMakePresentRowEnd.
            DefineTable(new TableInfo(97513, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 45), null, null);
        }

        /// <summary>
        /// Collects problems as combinable flags rather than stopping at the first one. For
        /// example, an empty Version together with a value of 0 at index 1 returns NoVersion |
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum _checkResult = EquipSettingsCheckResultEnum.Ok;

            // прочитаны ли настройки прибора, которые считываются первыми
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"])) _checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            // Runs once and only checks the setting at index 1 for a negative value.
            for (int i = 1; i <= 1; i++) if (equipSettings[i] < 0) { _checkResult |= EquipSettingsCheckResultEnum.NoSettings; break; }
            // Also flags values outside 1..31. A value of 0 is caught here even though the line
            // above lets it pass.
            if (equipSettings[1] < 1 || equipSettings[1] > 31) _checkResult |= EquipSettingsCheckResultEnum.NoSettings;

            return _checkResult;
        }

        /// <summary>
        /// Handles only ids 97500, 97502 and 97503; any other id in the list is ignored. Each case
        /// reads only the first parsed value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef rd in responses)
            {
                ResponseData rsd = ResponseData.Parse(rd);
                switch (rd.ParamId)
                {
                    case 97500:
                        esProcessInfo.EquipSettingsInfo["Version"] = rsd.Values[0];
                        break;

                    case 97502:
                        // The serial number goes into TempData, not through the settings indexer,
                        // so OnCheckEquipSettings never inspects it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rsd.Values[0];
                        break;

                    case 97503:
                        int _unitCode1 = 1;
                        // TryParse overwrites the initial 1 and sets 0 on failure. The next line
                        // therefore turns both unparsable text and a literal "0" into 1, while
                        // "15" is stored as "15". A value such as "45" is stored unchanged and
                        // left for the range check.
                        int.TryParse(rsd.Values[0], out _unitCode1);
                        if (_unitCode1 == 0) _unitCode1 = 1;
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = _unitCode1.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Вызывается для полей определения таблиц на прочитанность, удаление ненужных полей из перечня
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Both archive tables share the same volume, mass, temperature and status fields. Only
            // the idle-time and energy fields differ by table.
            switch (args.Table.ParamId)
            {
                case 97512:
                case 97513:
                    args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));

                    // Volumes (m³) and masses (t) are read as device floats and declared through
                    // DefineMakeTotal rather than added as plain fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], @"V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], @"V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], @"V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], @"V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], @"M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], @"M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], @"M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], @"M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));

                    // Temperatures arrive as Int16 and are divided by 100, so a raw 6523 becomes
                    // 65.23 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], @"t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], @"t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], @"t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], @"t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.Int16));

                    // Status words are read as one byte and widened to UInt32 for the event pair.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС1"], @"НС1", TableFieldDataType.UInt32, RealDeviceDataType.Byte));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС2"], @"НС2", TableFieldDataType.UInt32, RealDeviceDataType.Byte));
                    
                    if(args.Table.ParamId == 97512) // ежечасные
                    {
                        // In the hourly table, idle time is a single byte in minutes, tied
                        // directly to the Tнс params.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tнс1"], @"Tнс1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.Byte));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tнс2"], @"Tнс2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.Byte));
                    }
                    else if(args.Table.ParamId == 97513) // ежесуточные
                    {
                        // In the daily table, idle time arrives as separate hour and minute bytes.
                        // These fields have no measure param and are looked up by name in
                        // OnMakePresentRowEnd, so renaming them breaks that method.
                        args.Fields.Add(new TableFieldInfo(@"Tнс1ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
                        args.Fields.Add(new TableFieldInfo(@"Tнс1мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
                        // Tнс1 has no device type of its own; its value is computed per row from
                        // the two raw fields above.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс1"], @"Tнс1", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(@"Tнс2ч", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
                        args.Fields.Add(new TableFieldInfo(@"Tнс2мин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, TableFieldDataType.None, RealDeviceDataType.Byte));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс2"], @"Tнс2", MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));

                        // Thermal energy in Gcal is part of the daily table only.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], @"W1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.Float));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], @"W2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.Float));
                    }
                    break;
            }
        }

        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Only daily rows need finishing, because only they split idle time into hour and
                // minute parts.
                case 97513: // суточные значения
                    {
                        // If either part is missing, the total is left null rather than partly
                        // summed. Otherwise both parts are converted to double and added.
                        if (args.Fields["Tнс1ч"].Value == null || args.Fields["Tнс1мин"].Value == null)
                            args.Fields["Tнс1"].Value = null;   // Tнс1
                        else
                            args.Fields["Tнс1"].Value = Convert.ToDouble(args.Fields["Tнс1ч"].Value) + Convert.ToDouble(args.Fields["Tнс1мин"].Value);

                        if (args.Fields["Tнс2ч"].Value == null || args.Fields["Tнс2мин"].Value == null)
                            args.Fields["Tнс2"].Value = null;   // Tнс2
                        else
                            args.Fields["Tнс2"].Value = Convert.ToDouble(args.Fields["Tнс2ч"].Value) + Convert.ToDouble(args.Fields["Tнс2мин"].Value);
                    }
                    break;
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Keys channels by their number (1–4 from the constructor). ToDictionary would throw
            // if two channels ever shared a number.
            var measureChannelDict = MeasureChannels.ToDictionary(it => it.Number);
            switch (args.EquipEventGroup.Name)
            {
                case @"НС1":
                    // Bits 0 and 1 flag out-of-range temperature on the first and second channel
                    // of the system. Bit 2 links both channels, first then second, as a
                    // reverse-over-direct temperature event.
                    args.DefineEquipEvent(0, @"Температура в ТР1 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDict[1]);
                    args.DefineEquipEvent(1, @"Температура в ТР2 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDict[2]);
                    args.DefineEquipEvent(2, @"Температура в ТР1 менее, чем в ТР2").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, measureChannelDict[1], measureChannelDict[2]);
                    break;

                case @"НС2":
                    // Same bit layout as НС1, shifted to channels 3 and 4 of the second system.
                    args.DefineEquipEvent(0, @"Температура в ТР3 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDict[3]);
                    args.DefineEquipEvent(1, @"Температура в ТР4 менее 0С или более 150С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDict[4]);
                    args.DefineEquipEvent(2, @"Температура в ТР3 менее, чем в ТР4").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, measureChannelDict[3], measureChannelDict[4]);
                    break;
            }
        }
    }
}
