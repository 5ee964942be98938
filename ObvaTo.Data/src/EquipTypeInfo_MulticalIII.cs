/*
 * Describes the MULTICAL III meter type for the data layer. The constructor registers protocols,
 * connection groups, measure parameters, three channels, the device settings and one monthly
 * archive table, all in one fixed order. Settings read from the device are stored by
 * OnProcessEquipSettingResponses and validated by OnCheckEquipSettings. OnDefineTable sets out the
 * monthly archive columns, and OnMakePresentRowBegin reads the Mode1 ("ABCCC") and Mode2
 * ("DDEFFGG") code strings from those settings. From them it picks units and conversions per row,
 * routes each raw multipurpose column into its named target column and sets limits for the delta
 * integrators.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.EquipType.Specified.Multical;
using ObvaTo.Data.EquipType.Specified.Multical.Common;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип устройства MULTICAL III.
    /// </summary>
    public class EquipTypeInfo_MulticalIII : EquipTypeInfo
    {
        /// <summary>
        /// Parameter id of the monthly archive table; OnDefineTable and OnMakePresentRowBegin
        /// compare a table's ParamId against it to decide whether to act.
        /// </summary>
        private const int Archive_Month = 123668;

        /// <summary>
        /// Builds the whole static description of the device type; later overrides rely on the
        /// parameter names registered here, such as "E1_E2", "V1", "volA" and "Ppower1".
        /// </summary>
        internal EquipTypeInfo_MulticalIII(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // The type offers current parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultBusAddress = 0;
            // Protocol indices 0 to 2, each with a text giving line speed and framing.
            DefineProtocol(0, "300/1200 7E2");
            DefineProtocol(1, "9600 8N1");
            DefineProtocol(2, "19200 8N1");

            // Every connection group below is enabled for all connection cases.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Flags of the heat and water system kinds this device can serve in a scheme.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Time and ContractDay have no measure system. ContractDay uses the same id, 123672,
            // as the ReportingDay setting.
            DefineMeasureParam(new MeasureParam("Time", 123619, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            DefineMeasureParam(new MeasureParam("ContractDay", 123672, new CommonParamEnum[] { CommonParamEnum.ContractDay }));
            // The single measure system, numbered 1, that the thermal energy and power parameters
            // and all three channels belong to.
            var measSysTC = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(measSysTC);
            DefineMeasureParam(new MeasureParam(measSysTC, "E1_E2", 123600, new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            // Status word read as binary; the event group defined next is tied to it by name, and
            // OnGetEquipEvents fills that group with bit descriptions.
            DefineMeasureParam(new MeasureParam("InfoCode", 123609, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            DefineEquipEventGroup(MeasureParams["InfoCode"], new EquipEventGroup("InfoCode", BitNumberStyleEnum.BitNumber));
            // Ppower1 and Pflow1 share id 123608 because both are fed from the one archive column
            // Ppowerflow1; OnMakePresentRowBegin fills only one of them per row, chosen by that
            // column's unit group.
            DefineMeasureParam(new MeasureParam(measSysTC, "Ppower1", 123608));
            DefineMeasureParam(new MeasureParam(measSysTC, "Pflow1", 123608));

            var measChGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measChGroup);
            // Creates channels 1 to 3, each allowing the same set of scheme channel types; only
            // the parameters attached differ per channel.
            for (var chNum = 1; chNum <= 3; chNum++)
            {
                var measCh = new MeasureChannel(measChGroup, chNum, string.Format("Канал {0}", chNum), measSysTC,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(measCh);
                if (chNum == 1)
                {
                    // Channel 1 carries only the volume V1.
                    DefineMeasureParam(new MeasureParam(measCh, "V1", 123601, new CommonParamEnum[] { CommonParamEnum.Volume }));
                }
                else if (chNum == 2)
                {
                    // volA and elA share id 123615 because input A holds either a volume or an
                    // electric energy; OnMakePresentRowBegin copies InputA into whichever matches
                    // its unit. Channel 3 repeats this for input B with id 123616.
                    DefineMeasureParam(new MeasureParam(measCh, "volA", 123615, new CommonParamEnum[] { CommonParamEnum.Volume }));
                    DefineMeasureParam(new MeasureParam(measCh, "elA", 123615, new CommonParamEnum[] { CommonParamEnum.ElectricEnergyActiveDirect }));
                }
                else if (chNum == 3)
                {
                    DefineMeasureParam(new MeasureParam(measCh, "volB", 123616, new CommonParamEnum[] { CommonParamEnum.Volume }));
                    DefineMeasureParam(new MeasureParam(measCh, "elB", 123616, new CommonParamEnum[] { CommonParamEnum.ElectricEnergyActiveDirect }));
                }
            }
            // Settings are registered before the table, so the table definition comes last in
            // construction.
            DefineEquipSettings();

            // Monthly archive keyed by time; its columns are added in OnDefineTable when this
            // table is defined.
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 31));
        }

        /// <summary>
        /// Registers the six settings in the order shown by the trailing index comments. Mode1 has
        /// id 0, so it is not requested under its own id; OnProcessEquipSettingResponses fills it
        /// from the 123617 response. ExtendedVersion is hidden, and Version is a list with the
        /// single entry "0".
        /// </summary>
        private void DefineEquipSettings()
        {
            DefineSettings(new EquipSettingParam(123617, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("0", "MULTICAL III");//0
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "Mode1", "№ программы ABCCC", EquipSettingParamValueTypeEnum.String));//1
            DefineSettings(new EquipSettingParam(123637, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String)).Visible = false;//2
            DefineSettings(new EquipSettingParam(123610, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));//3
            DefineSettings(new EquipSettingParam(123618, EquipSettingParamPurposeEnum.All, null, "Mode2", "Шифр конфигурации DDEFFGG", EquipSettingParamValueTypeEnum.String));//4
            DefineSettings(new EquipSettingParam(123672, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));//5
        }

        /// <summary>
        /// Walks the responses to a settings read and stores the first parsed value of each by its
        /// parameter id. Ids without a case here are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var respDef in responses)
            {
                var resp = ResponseData.Parse(respDef);
                switch (respDef.ParamId)
                {
                    // One response fills both Mode1 and Version with the same value.
                    case 123617:
                        {
                            esProcessInfo.EquipSettingsInfo["Mode1"] = resp.Values[0];
                            esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        }
                        break;
                    case 123637:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = resp.Values[0];
                        break;
                    // The serial number goes to TempData rather than to the settings dictionary
                    // itself.
                    case 123610:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                    case 123618:
                        esProcessInfo.EquipSettingsInfo["Mode2"] = resp.Values[0];
                        break;
                    // ReportingDay is kept only when the value is an integer from 1 to 28; any
                    // other value falls back to "1". For example, "15" is kept, while "30" or "x"
                    // become "1".
                    case 123672:
                        {
                            int contractDay;
                            if (int.TryParse(resp.Values[0], out contractDay))
                            {
                                if (1 <= contractDay && contractDay <= 28)
                                {
                                    esProcessInfo.EquipSettingsInfo["ReportingDay"] = resp.Values[0];
                                }
                                else
                                {
                                    esProcessInfo.EquipSettingsInfo["ReportingDay"] = "1";
                                }
                            }
                            else
                            {
                                esProcessInfo.EquipSettingsInfo["ReportingDay"] = "1";
                            }
                        } break;
                }
            }
        }

        /// <summary>
        /// Combines flags instead of stopping at the first problem, so one call can return both
        /// NoVersion and NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // OnGetVersionGroup returns -1 only for a null or blank version.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Checks Mode1 and Mode2; OnMakePresentRowBegin later reads fixed positions from both
            // strings.
            for (var i = 1; i <= 2; i++)
            {
                if (VspCommonHelper.IsNullOrDefaultValue(equipSettings["Mode" + i]))
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            // ExtendedVersion must be present as a string; a null value fails this type test.
            if (equipSettings["ExtendedVersion"] is not string)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            var rdayStr = equipSettings["ReportingDay"];
            // Uses the same 1 to 28 range that OnProcessEquipSettingResponses enforces when it
            // reads the day.
            if (VspCommonHelper.IsNullOrDefaultValue(rdayStr) || !int.TryParse(rdayStr, out var rday) || rday < 1 || rday > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Any non-blank version maps to group 0; there is only one version group.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (!StringHelper.IsNullOrWhiteSpace(version))
                return 0;

            return -1;
        }

        /// <summary>
        /// Archive row timestamps mark the end of their interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Defines the monthly archive columns in the order given by the index comments. Columns
        /// with a RealDeviceDataType are read from the device record, and their last two arguments
        /// step by 8 and by 1 from field to field. The columns without one (TA2_Ther, TA2_Temp,
        /// volA, elA, Ppower1 and so on) get no device data and are filled in OnMakePresentRowBegin
        /// from TA2, TA3, InputA, InputB and Ppowerflow1.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == Archive_Month)
            {
                args.Fields.Add(new TableFieldInfo(/*0*/"Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 7, 0, 0)));
                // DefineMakeDelta adds the column together with a delta integrator;
                // OnMakePresentRowBegin later sets each integrator's MaxValue.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1_E2"], /*1*/"E1_E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 8, 1)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], /*2*/"V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 16, 2)), ZeroValue_10_000_000);
                // TA2 is a raw multipurpose column with no present storage type; its value is
                // routed to TA2_Ther or TA2_Temp by unit group.
                args.Fields.Add(new TableFieldInfo(/*3*/"TA2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 24, 3)));
                args.DefineMakeDelta(new TableFieldInfo(/*4*/"TA2_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.Fields.Add(new TableFieldInfo(/*5*/"TA2_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(/*6*/"TA3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 32, 4)));
                args.DefineMakeDelta(new TableFieldInfo(/*7*/"TA3_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.Fields.Add(new TableFieldInfo(/*8*/"TA3_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(/*9*/"InputA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 40, 5)));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["volA"], /*10*/"volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["elA"], /*11*/"elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.Fields.Add(new TableFieldInfo(/*12*/"InputB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 48, 6)));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["volB"], /*13*/"volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["elB"], /*14*/"elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                args.Fields.Add(new TableFieldInfo(/*15*/"Ppowerflow1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 56, 7)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Ppower1"], /*16*/"Ppower1", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.None, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pflow1"], /*17*/"Pflow1", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.None, TableFieldDataType.Double));
            }
        }

        /// <summary>
        /// Runs for each row of the monthly archive. First it assigns settings to the raw device
        /// columns from the code strings. It then copies the multipurpose values into their named
        /// targets, passes settings on to total columns and sets the integrator limits. The later
        /// steps read the Settings chosen in the first loop, so the order matters.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null && args.Table.ParamId == Archive_Month)
            {
                // Only raw device columns that have natural storage are handled here; the derived
                // columns are filled by the copy loops below.
                foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value.Field))
                {
                    if (field.Name == /*9*/"InputA" || field.Name == /*12*/"InputB")
                    {
                        // Takes the letter after "Input", so "InputA" gives "A".
                        var mlInputST = field.Name.Substring(5, 1);
                        if ((mlInputST == "A" || mlInputST == "B") &&
                            int.TryParse(args.EquipSettings["Mode2"].Substring(mlInputST == "A" ? 3 : 5, 2), out var ffggCode))
                        {
                            args.Fields["Input" + mlInputST].Settings = MulticalIIICodes.GetSettingsByFFGGCode(ffggCode);
                        }
                    }
                    else if (field.Name == /*15*/"Ppowerflow1")
                    {
                        // DD is Mode2 positions 0 and 1; it selects the measure group, and CCC
                        // (Mode1 positions 2 to 4) selects the scaling.
                        if (int.TryParse(args.EquipSettings["Mode2"].Substring(0, 2), out var ddCode))
                        {
                            var mul_selMeasGroup = MulticalIIICodes.GetMeasureGroupByDDCode(ddCode);
                            var mul_cccMeasHour = args.EquipSettings["Mode1"].Substring(2, 3);
                            args.Fields[field.Name].Settings = MulticalIIICodes.GetSettingsByCCC(mul_cccMeasHour, mul_selMeasGroup, MeasureUnitTypeEnum.EmptyDash);
                        }
                    }
                    else if (!(field.Name.StartsWith("InfoCode") || field.Name.StartsWith("Pkdate")))
                    {
                        // The logger code E is the single character at Mode2 position 2.
                        if (field.Name == /*3*/"TA2" || field.Name == /*6*/"TA3")
                        {
                            var mlLoggerCode = args.EquipSettings["Mode2"].Substring(2, 1);

                            // Codes 1, 2, 3, 5 and 9 make the column a thermal energy value,
                            // scaled by CCC and shown in the unit that Mode1 position 1 (the B
                            // code) selects; continue skips the generic handling below.
                            if (mlLoggerCode == "1" || mlLoggerCode == "2" || mlLoggerCode == "3" ||
                                mlLoggerCode == "5" || mlLoggerCode == "9")
                            {
                                var cccMeasHour = args.EquipSettings["Mode1"].Substring(2, 3);
                                var measUnit = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                args.Fields[field.Name].Settings = MulticalIIICodes.GetSettingsByCCC(cccMeasHour,
                                MeasureUnitGroupTypeEnum.ThermalEnergy, measUnit);
                                continue;
                            }
                            else if (mlLoggerCode == "6" || mlLoggerCode == "7")
                            {
                                // Codes 6 and 7 make the column a Celsius value divided by 100.
                                args.Fields[field.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100));
                                continue;
                            }
                            else if (mlLoggerCode == "0" || mlLoggerCode == "4" || mlLoggerCode == "8" || mlLoggerCode == "A")
                            {
                                //ignore - it is T1 and T2/T3, not pres
                            }
                        }

                        // Generic handling from the column's defined unit group. Temperature and
                        // pressure keep their unit and are divided by 100. Thermal energy uses CCC
                        // with the unit from the B code, and any other group uses CCC with no unit
                        // shown. A column with no unit group gets EmptyDash.
                        if (field.Settings != null && field.Settings.MeasureUnitGroup != null && field.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                        {
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature ||
                                field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                            {
                                args.Fields[field.Name].Settings = new TableFieldSettings(field.Settings.MeasureUnit.Type, new ConvertInfo(ConvertTypeEnum.Divide, 100));
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                            {
                                var mul_cccMeasHour = args.EquipSettings["Mode1"].Substring(2, 3);
                                var mul_selUserMeasUnit = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                args.Fields[field.Name].Settings = MulticalIIICodes.GetSettingsByCCC(mul_cccMeasHour, field.Settings.MeasureUnitGroup.Type, mul_selUserMeasUnit);
                            }
                            else
                            {
                                var mul_cccMeasHour = args.EquipSettings["Mode1"].Substring(2, 3);
                                args.Fields[field.Name].Settings = MulticalIIICodes.GetSettingsByCCC(mul_cccMeasHour, field.Settings.MeasureUnitGroup.Type, MeasureUnitTypeEnum.EmptyDash);
                            }
                        }
                        else
                        {
                            args.Fields[field.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
                        }
                    }
                }

                // Copies InputA or InputB into vol or el according to its unit: cubic metres go to
                // vol, and electric kilowatt-hours go to el. Other units are not copied. If the
                // target column is missing, the method returns at once, and the later steps do not
                // run for this row.
                foreach (var mlInputST in new[] { "A", "B" })
                {
                    if (args.Fields.TryGetValue("Input" + mlInputST, out var inputField))
                    {
                        switch (inputField.Settings.MeasureUnit.Type)
                        {
                            case MeasureUnitTypeEnum.MeterCubic:
                                if (!args.Fields.ContainsKey("vol" + mlInputST)) return;
                                args.Fields["vol" + mlInputST].Settings = inputField.Settings;
                                args.Fields["vol" + mlInputST].Value = inputField.Value;
                                break;
                            case MeasureUnitTypeEnum.KiloWattHour_E:
                                if (!args.Fields.ContainsKey("el" + mlInputST)) return;
                                args.Fields["el" + mlInputST].Settings = inputField.Settings;
                                args.Fields["el" + mlInputST].Value = inputField.Value;
                                break;
                        }
                    }
                }

                // Routes TA2 and TA3 by unit group, temperature to _Temp and thermal energy to
                // _Ther. A missing target column also ends the method here.
                foreach (var mlLoggerST in new[] { "2", "3" })
                {
                    if (args.Fields.TryGetValue("TA" + mlLoggerST, out var taField))
                    {
                        if (taField.Settings.MeasureUnitGroup != null)
                        {
                            switch (taField.Settings.MeasureUnitGroup.Type)
                            {
                                case MeasureUnitGroupTypeEnum.Temperature:
                                    if (!args.Fields.ContainsKey("TA" + mlLoggerST + "_Temp")) return;
                                    args.Fields["TA" + mlLoggerST + "_Temp"].Settings = taField.Settings;
                                    args.Fields["TA" + mlLoggerST + "_Temp"].Value = taField.Value;
                                    break;
                                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                                    if (!args.Fields.ContainsKey("TA" + mlLoggerST + "_Ther")) return;
                                    args.Fields["TA" + mlLoggerST + "_Ther"].Settings = taField.Settings;
                                    args.Fields["TA" + mlLoggerST + "_Ther"].Value = taField.Value;
                                    break;
                            }
                        }
                    }
                }
                // Ppowerflow1 goes to Ppower1 when its group is thermal power, or to Pflow1 when
                // it is a volume flow; the two sharing one parameter id reflects this.
                if (args.Fields.TryGetValue("Ppowerflow1", out var ppField) && (ppField.Settings.MeasureUnitGroup) != null)
                {
                    if (ppField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalPower)
                    {
                        args.Fields["Ppower1"].Settings = ppField.Settings;
                        args.Fields["Ppower1"].Value = ppField.Value;
                    }
                    else if (ppField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                    {
                        args.Fields["Pflow1"].Settings = ppField.Settings;
                        args.Fields["Pflow1"].Value = ppField.Value;
                    }
                }
                
                // Each stored column's settings are passed on to its total column, named with
                // TotalFieldPostfix, when that column exists.
                foreach (var field in args.Fields.Where(f => f.Value.Field.StorePresent != null).Select(f => f.Value.Field))
                {
                    if (args.Fields.ContainsKey(field.Name + TotalFieldPostfix))
                        args.Fields[field.Name + TotalFieldPostfix].Settings = args.Fields[field.Name].Settings;
                }

                // Sets MaxValue only for MakeDelta integrators whose total column already has
                // settings.
                foreach (var integrator in args.Integrators)
                {
                    if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue(integrator.TotalField.Settings))
                    {
                        // The name test is case-sensitive, so "E1_E2" and "V1" take the CCC branch
                        // below, while volA, volB, elA and elB take this one.
                        if (integrator.DeltaField.Field.Name.StartsWith("vol") || integrator.DeltaField.Field.Name.StartsWith("el"))
                        {
                            // Uses the same FF or GG code as the matching input column; the limit
                            // is INTEGRATOR_LIMIT_VALUE put through that code's conversion.
                            if ((integrator.DeltaField.Field.Name.EndsWith("A") || integrator.DeltaField.Field.Name.EndsWith("B")) && int.TryParse(args.EquipSettings["Mode2"].Substring(integrator.DeltaField.Field.Name.EndsWith("A") ? 3 : 5, 2), out var ffggCode))
                            {
                                var capSettings = MulticalIIICodes.GetSettingsByFFGGCode(ffggCode);
                                integrator.MaxValue = capSettings.Convert.Convert(CCCTableHelper.INTEGRATOR_LIMIT_VALUE);
                            }
                        }
                        else
                        {
                            // The limit comes from CCC together with the delta column's settings.
                            var mul_hourCCC = args.EquipSettings["Mode1"].Substring(2, 3);
                            integrator.MaxValue = MulticalIIICodes.GetIntegratorLimitValueByCCC(mul_hourCCC, integrator.DeltaField.Settings);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives descriptions for InfoCode bits 0 to 4, 7 and 8; no other bit gets a description
        /// here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "InfoCode")
            {
                args.DefineEquipEvent(0, "Отсутствие основного питания (от батареи или сетевого)");
                args.DefineEquipEvent(1, "Неисправность расходомера V1");
                args.DefineEquipEvent(2, "Температура на датчике T2 вне пределов диапазона измерений");
                args.DefineEquipEvent(3, "Температура на датчике T1 вне пределов диапазона измерений");
                args.DefineEquipEvent(4, "Разница между основными расходомерами превышает запрограммированную границу");
                args.DefineEquipEvent(7, "Требуется замена батареи питания");
                args.DefineEquipEvent(8, "Регистрация слишком большого количества импульсов");
            }
        }
    }
}
