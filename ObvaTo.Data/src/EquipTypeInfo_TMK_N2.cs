/*
 * Describes one meter type to the rest of the program, with every part keyed by a numeric
 * parameter id. The constructor registers capabilities, the Modbus protocol, device settings, two
 * status words, three channels under one measure system and two time-keyed archive tables. The
 * later overrides use those same ids: device responses are matched by id and copied into named
 * settings, and OnCheckEquipSettings reports which named settings are still missing. OnDefineTable
 * lays out the fields of the two archive ids, and OnGetEquipEvents names the bits of the two
 * status words. Names given to parameters here are reused as lookup keys further down, so they
 * must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_TMK_N2 : EquipTypeInfo_TMK_N_Base
    {
        /// <summary>
        /// The definition order matters: anything fetched from MeasureParams by name, or referenced
        /// as a group or system, has to be defined before the call that uses it.
        /// </summary>
        public EquipTypeInfo_TMK_N2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = string.Empty;
            DefaultBusAddress = 1;

            DefineProtocol(0, "Modbus");

            // Settings are registered before any measure parameter, so their ids are already known
            // when the constructor reaches the parameters below.
            DefineEquipSettings();

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 114201, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tхв", 114232, CommonParamEnum.TemperatureColdWater));
            // Both status words must be defined before the event groups that follow, because those
            // groups fetch them from MeasureParams by these exact names.
            DefineMeasureParam(new MeasureParam("Ошибки_1", 114210, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_2", 114211, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //события оборудования
            DefineEquipEventGroup(MeasureParams["Ошибки_1"], new EquipEventGroup("Ошибки_1", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_2"], new EquipEventGroup("Ошибки_2", BitNumberStyleEnum.BitNumber));

            //MeasureChannel, MeasureSystem
            var mgChannel = new MeasureChannelGroup();
            // The group is defined first because every MeasureChannel built below takes it as its
            // owner.
            DefineMeasureChannelGroup(mgChannel);

            // Each array is indexed with i - 1 in the loop. For i = 1 this gives G1=114222,
            // t1=114227 and P1=114225, and for i = 2 it gives 114223, 114228 and 114226, so
            // element order must follow channel order.
            var regValue_G = new[] { 114222, 114223 };
            var regValue_t = new[] { 114227, 114228 };
            var regValue_P = new[] { 114225, 114226 };
            var msChannel = new MeasureSystem(1, string.Format("ТС{0}", 1));
            // The system is defined before Q1 and Tраб attach to it, and all three channels
            // reference the same system.
            DefineMeasureSystem(msChannel);
            DefineMeasureParam(new MeasureParam(msChannel, "Q1", 114221, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(msChannel, "Tраб", 114220, CommonParamGroupEnum.TimeWork));

            for (int i = 1; i <= 2; i++)
            {
                var mChannel = new MeasureChannel(mgChannel, i, string.Format("Канал {0}", i), msChannel, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mChannel);
                
                //params
                DefineMeasureParam(new MeasureParam(mChannel, string.Format("G{0}", i), regValue_G[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mChannel, string.Format("t{0}", i), regValue_t[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mChannel, string.Format("P{0}", i), regValue_P[i - 1], CommonParamEnum.Pressure));
            }
            // Channel 3 is built outside the loop because it carries only the volume parameter V3,
            // with no temperature or pressure.
            var mgChannel3 = new MeasureChannel(mgChannel, 3, "Канал 3", msChannel, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mgChannel3);
            //params
            DefineMeasureParam(new MeasureParam(mgChannel3, "V3", 114224, CommonParamEnum.Volume));

            //Archives
            DefineTable(new TableInfo(114203, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080), null, null);
            // The ids 114203 and 114204 passed here are the same ones OnDefineTable switches on,
            // so both places must change together.
            DefineTable(new TableInfo(114204, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365), null, null);

        }

        /// <summary>
        /// Each setting id registered here is matched again in the switch of
        /// OnProcessEquipSettingResponses, and the setting names are the keys OnCheckEquipSettings
        /// tests.
        /// </summary>
        private void DefineEquipSettings()
        {
            var esp = DefineSettings(new EquipSettingParam(114200, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // "8" is the only accepted version value, and it is the same string OnGetVersionGroup
            // maps to group 0.
            esp.values.Add("8", "ТМК-Н2");

            esp = DefineSettings(new EquipSettingParam(114233, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String));
            // SerialNumber is given no value type and no list, and the response handler stores it
            // in TempData rather than in a named setting.
            esp = DefineSettings(new EquipSettingParam(114230, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            esp = DefineSettings(new EquipSettingParam(114202, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfHeat", "Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "ГДж");
            esp.values.Add("1", "Гкал");
            esp = DefineSettings(new EquipSettingParam(114219, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема измерения", EquipSettingParamValueTypeEnum.List));
            // The list offers the values 1 to 7. The response handler adds one to the raw device
            // value, so a raw 0 is stored as "1" and a raw 6 as "7".
            for (int i = 1; i <= 7; i++)
            {
                esp.values.Add(i.ToString(), i.ToString());
            }
            //регистр группы датчика расхода измеряемой среды
            var unitCodeRegS = new[] { 114215, 114216, 114217 };
            for (int i = 1; i <= 3; i++)
            {
                // The three ids are taken from unitCodeRegS in order, so UnitCode1..3 line up with
                // 114215..114217, the same pairing the response switch uses.
                esp = DefineSettings(new EquipSettingParam(unitCodeRegS[i - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + i.ToString(), "Группа датчика расхода " + i.ToString()
                    , EquipSettingParamValueTypeEnum.List));
                // Keys are stored as decimal strings while the display text is a two-digit binary
                // form, so a stored "2" is shown as "10".
                esp.values.Add("0", "00");
                esp.values.Add("1", "01");
                esp.values.Add("2", "10");
            }

            //Settings
            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.List));
            // The SoftwareVersion setting uses id 0 and purpose None and has no case in the
            // response switch, so it keeps this default of "1" unless it is changed elsewhere.
            esp.DefaultValue = "1";
            esp.values.Add("0", "без поддержки 2020 года");
            esp.values.Add("1", "с поддержкой 2020 года");
        }

        /// <summary>
        /// Supplies the N2-specific helper through the base class's override point.
        /// </summary>
        protected override TmkNBaseHelper InitializeHelper()
        {
            return new TmkN2Helper();
        }

        /// <summary>
        /// A blank or null version yields -1, as does any value other than "8". Callers treat -1 as
        /// an unknown version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            if (version == "8") return 0;

            return -1;
        }

        /// <summary>
        /// Each check ORs in a flag, so several missing items combine into one result, and the
        /// result stays Ok only when no check adds anything.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // A missing ExtendedVersion is reported as NoVersion, the same flag as an unrecognised
            // Version.
            if (equipSettings["ExtendedVersion"] == null) result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["MeasurementUnitOfHeat"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings["MeasuringScheme"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            // Checks UnitCode1, UnitCode2 and UnitCode3 by building the same names that
            // DefineEquipSettings registered.
            for (int i = 1; i <= 3; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Copies the first value of each response into the named setting that matches its
        /// parameter id. Ids without a case are ignored, and later responses with the same id
        /// overwrite earlier ones.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // The payload is parsed before the switch, so every response in the list is
                // parsed, including those with no matching case.
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 114200:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 114233:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
                        break;
                    case 114230:
                        // The serial number goes to TempData, so OnCheckEquipSettings never checks
                        // it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 114202:
                        esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = responseData.Values[0];
                        break;

                    case 114219:
                        // If the value does not parse as an integer, MeasuringScheme is left
                        // unassigned by this response.
                        if (int.TryParse(responseData.Values[0], out int mtInt))
                        {
                            // Shifts the raw value up by one to match the 1..7 list keys. For
                            // example, a raw "3" is stored as "4".
                            esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (mtInt + 1).ToString();
                        }
                        break;
                    case 114215:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 114216:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 114217:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Lays out fields for the two table ids that the constructor passes to DefineTable. Any
        /// other id adds nothing.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // In both tables the third argument of each RealDeviceDataType equals the previous
            // field's third argument plus its second. For the hourly table that runs 2+3=5, 5+2=7,
            // 7+2=9 and so on, and for the daily table 3+4=7, 7+3=10 and so on. Changing one
            // field's width therefore shifts every later field.
            switch (args.Table.ParamId)
            {
                //EntityBase.CalcDateType.Hour
                case 114203:
                    // The Time field is given no position numbers, unlike every field after it.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    // DefineMakeTotal is used for the accumulated quantities (Q1, G1, G2, V3 and
                    // Tраб), while temperatures and pressures are added directly to Fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 2)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 5)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 7)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 9)));
                    // Temperature and pressure fields are read as short and pass through a Divide
                    // conversion with factor 10 before becoming Double.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 11)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 13)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 15)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 16)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 17)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 18)));
                    // The status words are registered with DefineEventPair, which links each field
                    // to the event group that the constructor attached to the same MeasureParam.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 19)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 20)));

                    break;
                //EntityBase.CalcDateType.Day
                case 114204:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    // The daily layout widens each field compared with the hourly table (Q1 takes
                    // 4 here instead of 3), so its start positions differ even where the field
                    // order is the same.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 7)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 10)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 13)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 16)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 18)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 21)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 23)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 24)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 25)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 26)));
                    break;
            }
        }

        /// <summary>
        /// Names the bits of whichever status word group is being defined. Some bits are also given
        /// a common meaning tied to the channel they concern.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Channels are keyed by Number, so dcMChannel[1] and dcMChannel[2] are the first two
            // channels created in the constructor loop. ToDictionary would throw if two channels
            // shared a number.
            var dcMChannel = MeasureChannels.ToDictionary(it => it.Number);

            // Groups are told apart with Contains on the name. "Ошибки_1" is not a substring of
            // "Ошибки_2", so the two branches cannot both match.
            if (args.EquipEventGroup.Name.Contains("Ошибки_1"))
            {
                args.DefineEquipEvent(8, "Факт ввода с клав-ры");
                args.DefineEquipEvent(7, "Ошибка ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dcMChannel[1]);
                args.DefineEquipEvent(6, "Ошибка измерения t1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dcMChannel[1]);
                args.DefineEquipEvent(5, "dt12 < 0");
                args.DefineEquipEvent(4, "t1 - tхв < 0");
                args.DefineEquipEvent(3, "W < 0");
                args.DefineEquipEvent(2, "Ошибка измерения P1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dcMChannel[1]);
                // This bit is tied to both channel 1 and channel 2, because the condition involves
                // both of their temperatures.
                args.DefineEquipEvent(1, "dt12 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, dcMChannel[1], dcMChannel[2]);
                args.DefineEquipEvent(0, "Сброс вычислителя");
                return;
            }

            // Bits 1 and 0 of this group carry meanings about the device itself, so no channel is
            // passed for them.
            if (args.EquipEventGroup.Name.Contains("Ошибки_2"))
            {
                args.DefineEquipEvent(7, "Ошибка ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dcMChannel[2]);
                args.DefineEquipEvent(6, "Ошибка измерения t2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dcMChannel[2]);
                args.DefineEquipEvent(4, "t2 - tхв < 0");
                args.DefineEquipEvent(3, "W < 0");
                args.DefineEquipEvent(2, "Ошибка измерения P2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dcMChannel[2]);
                args.DefineEquipEvent(1, "Сброс вычислителя при пропадании питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(0, "Низкий уровень напряжения батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            }
        }
    }
}
