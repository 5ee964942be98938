/*
 * Describes one meter model on top of EquipTypeInfo_VTE_Base and turns its raw replies and archive
 * records into typed values. The constructor registers the settings to read, the measure
 * parameters, five measure channels and two archive tables, each under a numeric ID. Later
 * callbacks look those IDs and parameter names back up. Setting replies land in EquipSettingsInfo,
 * and the version and UnitCode1 values there drive OnCheckEquipSettings. OnDefineTable gives each
 * archive record's byte layout, and OnGetEquipEvents names the bits of the ErrorCode byte.
 * Renaming a parameter in the constructor means changing every MeasureParams["..."] lookup below,
 * because those lookups go by name.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Device description for the model whose only accepted version string is "225"; it supplies
    /// definitions to the base class and overrides its hooks.
    /// </summary>
    public sealed class EquipTypeInfo_VTE_1_K12M_225 : EquipTypeInfo_VTE_Base
    {
        /// <summary>
        /// Every later object is built from ones created earlier here: parameters take
        /// localMeasuringSystem or a channel, and channels take measureChannelGroup.
        /// </summary>
        internal EquipTypeInfo_VTE_1_K12M_225(EquipTypeInfoSettings settings) : base(settings)
        {
            // Setting IDs 165000, 165001 and 165020 are the cases that
            // OnProcessEquipSettingResponses switches on, so a new setting needs a matching case
            // there to be stored.
            DefineSettings(new EquipSettingParam(165000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // The list holds a single value, "225", which is also the only string
            // OnGetVersionGroup maps to group 0.
            DefineSettings(new EquipSettingParam(165001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("225", "ВТЭ-1 К1(2)М тип 225");
            // The reply for this setting is read with int.Parse into Units1, so the device must
            // return one of the numeric codes listed below.
            var unitCode1Param = DefineSettings(new EquipSettingParam(165020, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления", EquipSettingParamValueTypeEnum.List));
            unitCode1Param.values.Add("0", "закрытая система расходомер на подаче");
            unitCode1Param.values.Add("1", "закрытая система расходомер на обратке");
            unitCode1Param.values.Add("2", "открытая обычная система");
            unitCode1Param.values.Add("3", "открытая тупиковая");

            // The flags are combined with bitwise OR, so this model declares support for all five
            // system kinds at once.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.STV;

            // Time is defined without a measuring system or channel, unlike every parameter after
            // it.
            DefineMeasureParam(new MeasureParam("Time", CommonParamEnum.DateTime));
            var localMeasuringSystem = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(localMeasuringSystem);
            DefineMeasureParam(new MeasureParam(localMeasuringSystem, "Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(localMeasuringSystem, "Terror", CommonParamGroupEnum.TimeIdle));
            // Q and the parameters below carry IDs in the 165002–165012 range, which sits between
            // the setting IDs and the table IDs.
            DefineMeasureParam(new MeasureParam(localMeasuringSystem, "Q", 165002, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(localMeasuringSystem, "ErrorCode", 165012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // Channels 1–3 accept the same five scheme roles, so the role of each is chosen by the
            // scheme, not fixed here.
            var mc1 = new MeasureChannel(measureChannelGroup, 1, "Канал 1", localMeasuringSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mc1);
            DefineMeasureParam(new MeasureParam(mc1, "V1", 165006, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc1, "tпод", 165003, CommonParamEnum.Temperature));

            var mc2 = new MeasureChannel(measureChannelGroup, 2, "Канал 2", localMeasuringSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mc2);
            DefineMeasureParam(new MeasureParam(mc2, "V2", 165007, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc2, "tобр", 165004, CommonParamEnum.Temperature));

            // Channel 3 carries two volumes, V3 and V4, plus the extra temperature tдоп.
            var mc3 = new MeasureChannel(measureChannelGroup, 3, "Канал 3", localMeasuringSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mc3);
            DefineMeasureParam(new MeasureParam(mc3, "V3", 165008, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc3, "V4", 165009, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc3, "tдоп", 165005, CommonParamEnum.Temperature));

            // Channels 4 and 5 are electricity tariffs; each holds one energy counter, E1 and E2.
            var mc4 = new MeasureChannel(measureChannelGroup, 4, "Тариф 1", localMeasuringSystem, SchemeChannelTypeEnum.ES_Tarif);
            DefineMeasureChannel(mc4);
            DefineMeasureParam(new MeasureParam(mc4, "E1", 165010, CommonParamEnum.ElectricEnergyActiveDirect));

            var mc5 = new MeasureChannel(measureChannelGroup, 5, "Тариф 2", localMeasuringSystem, SchemeChannelTypeEnum.ES_Tarif);
            DefineMeasureChannel(mc5);
            DefineMeasureParam(new MeasureParam(mc5, "E2", 165011, CommonParamEnum.ElectricEnergyActiveDirect));

            // Table IDs 165100 (hourly) and 165101 (daily) are the two cases OnDefineTable
            // switches on; a table ID without a case there gets no fields.
            TableInfo table = DefineTable(new TableInfo(165100, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1024, 2 * 32), null, null);
            TableInfo tableDay = DefineTable(new TableInfo(165101, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 128, 2 * 32), null, null);
        }

        /// <summary>
        /// Loops over every answered request and parses each one on its own; only the first parsed
        /// value is used. IDs with no case are ignored, since the switch has no default.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef requestDef in responses)
            {
                ResponseData responseData = ResponseData.Parse(requestDef);

                switch (requestDef.ParamId)
                {
                    case 165000: // Заводской номер прибора
                        // The serial number goes into TempData, while the version below is stored
                        // through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                    case 165001: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 165020: // Тип системы отопления
                        // int.Parse throws FormatException on a non-numeric reply, which stops
                        // processing of any responses after this one.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(responseData.Values[0]);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns 0 only for the exact string "225" and -1 otherwise; for example "225 " with a
        /// trailing space gives -1 because the comparison is an exact string match.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return version == "225" ? 0 : -1;
        }

        /// <summary>
        /// Both tables use the same byte layout except at the end. The second RealDeviceDataType
        /// argument equals the field width (2 for ushort and short, 4 for float, 1 for byte), and
        /// the offsets step by it: 5, 7, 9, 13, …, 33, then 37, 39, 41, 43, 44.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 165100:
                    // startAddress is added to most offsets. The three temperature offsets are
                    // written as plain numbers and would not move with it.
                    int startAddress = 0;

                    // In the hourly record the byte at 44 ends at 45, so the 6-byte Time field
                    // sits at 45–50.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 45 + startAddress)));

                    // Hour counters are 16-bit, and 65534 is passed as their
                    // TableIntegratorMaxValue through DefineMakeDelta.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Hour,
                        TableFieldDataType.UInt16, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 5 + startAddress)),
                        (TableIntegratorMaxValue)65534);

                    // Terror is bound twice: here as the 16-bit hour counter Terror_итог at offset
                    // 7, and again at offset 44 through DefineMakeTotal under the field name
                    // Terror.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour,
                        TableFieldDataType.UInt16, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 7 + startAddress)),
                        (TableIntegratorMaxValue)65534);

                    // Float counters use the base constant ZeroValue_10_000_000 as their
                    // integrator maximum instead of a literal.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 9 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 13 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 17 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 21 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 25 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.KiloWattHour_E,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 29 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.KiloWattHour_E,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 33 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    // Temperatures are signed 16-bit values divided by 100, so raw 6543 gives
                    // 65.43 °C and raw -150 gives -1.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 37)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 39)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 41)));

                    // ErrorCode is one byte at 43; its bit meanings come from OnGetEquipEvents,
                    // and DefineEventPair receives the field.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 43 + startAddress)));
                    // In the hourly record Terror is a single byte counted in minutes; the daily
                    // record uses two bytes in hours at the same offset.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 44 + startAddress)));

                    break;

                case 165101:
                    // C# puts startAddress in scope for the whole switch block but does not count
                    // it as assigned in this case, so it must be assigned again here.
                    startAddress = 0;

                    // Time starts at 46, not 45, because the daily Terror field at 44 takes two
                    // bytes (44–45).
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 46 + startAddress)));

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Hour,
                        TableFieldDataType.UInt16, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 5 + startAddress)),
                        (TableIntegratorMaxValue)65534);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour,
                        TableFieldDataType.UInt16, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(ushort), 2, 7 + startAddress)),
                        (TableIntegratorMaxValue)65534);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 9 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 13 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 17 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 21 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 25 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.KiloWattHour_E,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 29 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.KiloWattHour_E,
                        TableFieldDataType.Float, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, 33 + startAddress)),
                        (TableIntegratorMaxValue)ZeroValue_10_000_000);

                    args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 37)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 39)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 41)));

                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 43 + startAddress)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 44 + startAddress)));
                    break;
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in each problem found, so one call can report NoVersion and
        /// NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Reuses OnGetVersionGroup, so any version other than exactly "225" counts as missing.
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            // Only checks that UnitCode1 is present; its value, for example 3 or 7, is not checked
            // against the list from the constructor.
            if (equipSettings["UnitCode1"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Fills only the group named "ErrorCode", with bits 0–7, one event per bit of the
        /// ErrorCode byte; groups with other names get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ErrorCode")
            {
                args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(2, "Обратное подключение термопреобразователей сопротивления");
                args.DefineEquipEvent(3, "Ошибка системы измерения температур");
                args.DefineEquipEvent(4, "Счетчик часов наработки превысил 4,5 года");
                args.DefineEquipEvent(5, "Необходимость замены батареи питания");
                args.DefineEquipEvent(6, "Ошибка памяти EEPROM");
                args.DefineEquipEvent(7, "Энергия в открытой системе отрицательна");
            }
        }
    }
}
