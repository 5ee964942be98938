/*
 * Describes a three-system heat meter: the constructor registers setting ids, measure systems,
 * per-pipeline channels and their parameters, event groups and one hourly archive table, and the
 * overrides fill in the remaining details when the base class calls them. Parameters are named by
 * a prefix, a pipeline short name and the system number, and those same strings are the keys later
 * used to look them up in MeasureParams, both in OnDefineTable and when binding event groups, so
 * the names must stay in step. Setting responses are stored by parameter id, validated in
 * OnCheckEquipSettings, and each error-status group gets its 32 bit meanings in OnGetEquipEvents.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Three-system heat meter. Each system has supply, return and refill pipelines. It has one
    /// hourly archive table, and its settings are read over the Galleza Modbus base.
    /// </summary>
    public sealed class EquipTypeInfo_VIST : EquipTypeInfoGallezaModbus
    {
        // Name
        private static string[] NamePipeline = { "под", "обр", "подпит" };

        // FullName
        private static string[] FullNamePipeline = { "Подающий трубопровод", "Обратный трубопровод", "Трубопровод подпитки" };

        /// <summary>
        /// Builds the whole static description of the device in a fixed order: settings, scheme
        /// types, device-wide parameters, the address tables, then systems with their channels and
        /// parameters, then event groups that look those parameters up by name, and finally the
        /// archive table.
        /// </summary>
        internal EquipTypeInfo_VIST(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Unless configured otherwise, the device is addressed as unit 1 on the bus.
            DefaultBusAddress = 1;

            // The ids given here are the ones OnProcessEquipSettingResponses switches on; a
            // setting added here needs a matching case there, or its response is read and dropped.
            DefineSettings(new EquipSettingParam(149000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(149001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(149003, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Количество виртуальных приборов", EquipSettingParamValueTypeEnum.String));
            // 149212 and 149211 serve both as settings here and as the ContractTime and
            // ContractDay measure parameters defined below.
            DefineSettings(new EquipSettingParam(149212, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Отчётный час", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(149211, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Отчетные сутки", EquipSettingParamValueTypeEnum.String));

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.STV;

            // These three parameters are not tied to any measure system, unlike everything defined
            // inside the loops.
            DefineMeasureParam(new MeasureParam("Time", 149002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 149212, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 149211, CommonParamEnum.ContractDay));

            // Each single array holds one address per heat system and is read with index hsNumber
            // - 1, so index 0 belongs to system 1 (ТС1).
            int[] cnCriticalError = { 149118, 149164, 149210 };
            int[] cnTnar = { 149004, 149027, 149050 };

            // Jagged tables are indexed [system - 1][pipeline - 1]; for example, system 2's return
            // pipeline (number 2) reads cnV[1][1] = 149029.
            int[][] cnV = {
                new int[] { 149005, 149006, 149007 },
                new int[] { 149028, 149029, 149030 },
                new int[] { 149051, 149052, 149053 }
            };

            int[][] cnM = {
                new int[] { 149008, 149009, 149010 },
                new int[] { 149031, 149032, 149033 },
                new int[] { 149054, 149055, 149056 }
            };

            int[] cnQ = { 149011, 149034, 149057 };

            int[][] cndV = {
                new int[] { 149012, 149013, 149014 },
                new int[] { 149035, 149036, 149037 },
                new int[] { 149058, 149059, 149060 }
            };

            int[][] cndM = {
                new int[] { 149015, 149016, 149017 },
                new int[] { 149038, 149039, 149040 },
                new int[] { 149061, 149062, 149063 }
            };

            int[][] cnt = {
                new int[] { 149018, 149019, 149020 },
                new int[] { 149041, 149042, 149043 },
                new int[] { 149064, 149065, 149066 }
            };

            int[] cntnv = { 149021, 149044, 149067 };

            int[][] cnP = {
                new int[] { 149022, 149023, 149024 },
                new int[] { 149045, 149046, 149047 },
                new int[] { 149068, 149069, 149070 }
            };

            int[] cnN = { 149025, 149049, 149072 };

            int[] cnError = { 149026, 149048, 149071 };


            // A single channel group holds the channels of all three systems, so channel numbers 1
            // to 3 repeat once per system; OnGetEquipEvents tells them apart by System.Number.
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // Systems are numbered 1 to 3; that range matches the three-element address arrays,
            // and the single-digit suffix it produces is what OnGetEquipEvents parses back out of
            // group names.
            for (int hsNumber = 1; hsNumber <= 3; hsNumber++)
            {
                MeasureSystem ms = new MeasureSystem(hsNumber, $"ТС{hsNumber}");
                DefineMeasureSystem(ms);

                // The status-word parameter names become the event group names at the end of the
                // constructor, so "Критические ошибки1" and "Ошибки1" must match exactly there.
                DefineMeasureParam(new MeasureParam(ms, "Критические ошибки" + hsNumber.ToString(), cnCriticalError[hsNumber - 1], /*isAddress2*/ false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, "Ошибки" + hsNumber.ToString(), cnError[hsNumber - 1], /*isAddress2*/ true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, "Tнар" + hsNumber.ToString(), cnTnar[hsNumber - 1], CommonParamGroupEnum.TimeWork));
                // Tqмин, Tqмакс, Tdt, Tпит, Tобщ and Tпт are defined without a parameter id; the
                // archive fields in OnDefineTable refer to them by the same names.
                DefineMeasureParam(new MeasureParam(ms, "Tqмин" + hsNumber.ToString(), CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, "Tqмакс" + hsNumber.ToString(), CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, "Tdt" + hsNumber.ToString(), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(ms, "Tпит" + hsNumber.ToString(), CommonParamEnum.TimeIdlePowerLack));
                DefineMeasureParam(new MeasureParam(ms, "Tобщ" + hsNumber.ToString(), CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                DefineMeasureParam(new MeasureParam(ms, "Tпт" + hsNumber.ToString(), CommonParamGroupEnum.TimeIdleSensorFailure));

                // Q is registered with one address but four common meanings, covering the TS, SO,
                // GVS and Refill roles of the system.
                DefineMeasureParam(new MeasureParam(ms, "Q" + hsNumber.ToString(), cnQ[hsNumber - 1], CommonParamEnum.ThermalEnergyConsumedTS, CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyConsumedRefill));
                DefineMeasureParam(new MeasureParam(ms, "tнв" + hsNumber.ToString(), cntnv[hsNumber - 1], CommonParamEnum.TemperatureOutside));
                DefineMeasureParam(new MeasureParam(ms, "N" + hsNumber.ToString(), cnN[hsNumber - 1], CommonParamEnum.ThermalPower));

                // Pipeline number 1 is supply, 2 is return and 3 is refill; it indexes
                // NamePipeline, FullNamePipeline and the second level of the address tables with
                // number - 1.
                for (int number = 1; number <= 3; number++)
                {
                    // The switch covers every value the loop produces, 1 to 3, so mc is always
                    // assigned before DefineMeasureChannel.
                    MeasureChannel mc = null;

                    switch (number)
                    {
                        case 1: mc = new MeasureChannel(measureChannelGroup, number, $"{FullNamePipeline[number - 1]}", ms, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV); break;
                        // The return pipeline is the one that also allows the reverse SO_out_rev
                        // scheme role.
                        case 2: mc = new MeasureChannel(measureChannelGroup, number, $"{FullNamePipeline[number - 1]}", ms, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV); break;
                        case 3: mc = new MeasureChannel(measureChannelGroup, number, $"{FullNamePipeline[number - 1]}", ms, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV); ; break;
                    }
                    DefineMeasureChannel(mc);

                    // Names are prefix + pipeline short name + system number; for system 2 and the
                    // return pipeline this gives "Vобр2". OnDefineTable rebuilds the same string
                    // to find the parameter.
                    DefineMeasureParam(new MeasureParam(mc, "V" + NamePipeline[number - 1] + hsNumber.ToString(), cnV[hsNumber - 1][number - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mc, "M" + NamePipeline[number - 1] + hsNumber.ToString(), cnM[hsNumber - 1][number - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mc, "dV" + NamePipeline[number - 1] + hsNumber.ToString(), cndV[hsNumber - 1][number - 1], CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(mc, "dM" + NamePipeline[number - 1] + hsNumber.ToString(), cndM[hsNumber - 1][number - 1], CommonParamEnum.ExpenseWeight));

                    DefineMeasureParam(new MeasureParam(mc, "P" + NamePipeline[number - 1] + hsNumber.ToString(), cnP[hsNumber - 1][number - 1], CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam(mc, "t" + NamePipeline[number - 1] + hsNumber.ToString(), cnt[hsNumber - 1][number - 1], CommonParamEnum.Temperature));

                }
            }

            // This loop has to run after the first one, because it reads the status-word
            // parameters back from MeasureParams by name.
            for (int hsNumber = 1; hsNumber <= 3; hsNumber++)
            {
                // The group takes the same name as its parameter; OnGetEquipEvents depends on the
                // last character of that name being the system digit.
                DefineEquipEventGroup(MeasureParams["Ошибки" + hsNumber.ToString()], new EquipEventGroup("Ошибки" + hsNumber.ToString(), BitNumberStyleEnum.BitNumber));

                DefineEquipEventGroup(MeasureParams["Критические ошибки" + hsNumber.ToString()], new EquipEventGroup("Критические ошибки" + hsNumber.ToString(), BitNumberStyleEnum.BitNumber));
            }

            // The single archive table; OnDefineTable recognises it by the same id 149248 and adds
            // its fields.
            DefineTable(new TableInfo(149248, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2376, 0));
        }

        /// <summary>
        /// Ignores tableInfo, so every table of this device gets the StartNextInterval row-time
        /// type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Each response is parsed and then stored under the setting name that matches its ParamId;
        /// ids with no case, and the explicit 149002 case, are read and discarded.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef respReq in responses)
            {
                ResponseData respData = ResponseData.Parse(respReq);

                switch (respReq.ParamId)
                {
                    case 149000:
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;
                    case 149001:
                        // Unlike the other settings, the serial number goes into TempData rather
                        // than into the settings dictionary itself.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;
                    case 149003:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
                        break;
                    case 149212:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0];
                        break;
                    case 149211:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = respData.Values[0];
                        break;

                    case 149002:
                        break;
                }
            }
        }

        /// <inheritdoc />
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // HC-01-4.0;HC-02-4.0
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"HC-\w+-\d+\.\d+");
        }

        /// <summary>
        /// Adds fields only for table 149248; any other table gets nothing here. For each system,
        /// fields are added in a fixed order: Tнар, V, M, t, tнв, P, Q, the error word, then the
        /// time counters.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.ParamId == 149248)
            {
                // The row timestamp field comes first and is shared by all three systems.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 1, 0, new VistArchive(1, null, TypeCode.DateTime, null, null))));

                for (int hsNumber = 1; hsNumber <= 3; hsNumber++)
                {
                    // Counters and accumulated values go through DefineMakeTotal, while
                    // instantaneous readings (t, tнв, P) are added directly to Fields. Tнар is
                    // stored as a byte and divided by 100, so a raw 250 reads as 2.5 hours.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар" + hsNumber.ToString()], "Tнар" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    // The third RealDeviceDataType argument for V starts at 2 and doubles on each
                    // pipeline, giving 2, 4 and 8 for supply, return and refill.
                    int bit = 2;
                    for (int number = 1; number <= 3; number++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + NamePipeline[number - 1] + hsNumber.ToString()], "V" + NamePipeline[number - 1] + hsNumber.ToString(), MeasureUnitTypeEnum.MeterCubic,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, bit, new VistArchive(hsNumber, number, TypeCode.Int32, number - 1, null))));
                        bit <<= 1;
                    }
                    for (int number = 1; number <= 3; number++)
                    {
                        // Here the third argument is 4 shifted left by the pipeline number, so
                        // supply gets 8 and refill gets 32.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + NamePipeline[number - 1] + hsNumber.ToString()], "M" + NamePipeline[number - 1] + hsNumber.ToString(), MeasureUnitTypeEnum.Ton,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 4 << number, new VistArchive(hsNumber, number, TypeCode.Int32, number - 1, null))));
                    }
                    for (int number = 1; number <= 3; number++)
                    {
                        // Temperatures are 2-byte values divided by 10, so a raw 655 reads as 65.5
                        // °C; the third argument is 128 << number, which gives 256 for supply.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + NamePipeline[number - 1] + hsNumber.ToString()], "t" + NamePipeline[number - 1] + hsNumber.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 128 << number, new VistArchive(hsNumber, number, TypeCode.Int16, null, -1000))));
                    }
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tнв" + hsNumber.ToString()], "tнв" + hsNumber.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 1024, new VistArchive(hsNumber, null, TypeCode.Int16, null, -1000))));
                    for (int number = 1; number <= 3; number++)
                    {
                        // Pressure is a single byte divided by 10, so a raw 16 reads as 1.6; the
                        // third argument is 2048 << number, which gives 4096 for supply.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + NamePipeline[number - 1] + hsNumber.ToString()], "P" + NamePipeline[number - 1] + hsNumber.ToString(), MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10),
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 2048 << number, new VistArchive(hsNumber, number, TypeCode.Byte, null, 0))));
                    }

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + hsNumber.ToString()], "Q" + hsNumber.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 16384, new VistArchive(hsNumber, null, TypeCode.Int32, 3, null))));

                    // The 32-bit error word is defined as an event pair; its bits are the ones
                    // described in OnGetEquipEvents for the "Ошибки" group of the same system.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки" + hsNumber.ToString()], "Ошибки" + hsNumber.ToString(), TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 0x8000, new VistArchive(hsNumber, null, TypeCode.UInt32, null, null))));

                    // Each time counter is a byte divided by 100, like Tнар, and each has its own
                    // constant third argument.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tqмин" + hsNumber.ToString()], "Tqмин" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x10000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tqмакс" + hsNumber.ToString()], "Tqмакс" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x20000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt" + hsNumber.ToString()], "Tdt" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x40000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит" + hsNumber.ToString()], "Tпит" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x80000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tобщ" + hsNumber.ToString()], "Tобщ" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x200000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпт" + hsNumber.ToString()], "Tпт" + hsNumber.ToString(), MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                                                TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 0x400000, new VistArchive(hsNumber, null, TypeCode.Byte, null, null))));
                }
            }

        }

        /// <inheritdoc />
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Every failed check ORs in the same NoSettings flag, so several failures give the
            // same result as one.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Only UnitCode1 is checked for presence; the range checks below read settings by
            // position rather than by name.
            if (equipSettings["UnitCode1"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Valid values are 0 to 23 inclusive; a value of 24 or -1 marks the settings as
            // missing.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Valid values are 1 to 28 inclusive.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// String Contains is ordinal and case-sensitive, so only the "Ошибки{n}" groups pass this
        /// test; "Критические ошибки{n}" has a lower-case "ошибки" and gets no events here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("Ошибки"))
            {
                int currentHS = 1;
                // The system number is taken from the last character of the group name: "Ошибки2"
                // gives 2. If that character is not a digit, the group gets no events.
                if (!int.TryParse(args.EquipEventGroup.Name[(args.EquipEventGroup.Name.Length - 1)..], out currentHS))
                {
                    return;
                }

                // Collects this system's three channels keyed by channel number, so mcs[1] is
                // supply, mcs[2] is return and mcs[3] is refill. ToDictionary would throw if a
                // system had two channels with the same number.
                var mcs = MeasureChannels.Where(c => c.System.Number == currentHS).ToDictionary(it => it.Number);
                // Bits 0 to 7 describe the supply pipeline; bits 8 to 15 and 16 to 23 repeat the
                // same eight conditions, in the same order, for return and refill.
                args.DefineEquipEvent(0, "Расход теплоносителя меньше минимально допустимого в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo, (mcs[1]));
                args.DefineEquipEvent(1, "Расход теплоносителя больше максимально допустимого в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi, (mcs[1]));
                args.DefineEquipEvent(2, "Обрыв или неисправность датчика температуры в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, (mcs[1]));
                args.DefineEquipEvent(3, "Температура теплоносителя меньше минимально допустимой в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, (mcs[1]));
                args.DefineEquipEvent(4, "Температура теплоносителя больше максимально допустимой в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, (mcs[1]));
                args.DefineEquipEvent(5, "Обрыв или неисправность датчика давления в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, (mcs[1]));
                args.DefineEquipEvent(6, "Давление теплоносителя меньше минимально допустимого в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, (mcs[1]));
                args.DefineEquipEvent(7, "Давление теплоносителя больше максимально допустимого в подающем трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, (mcs[1]));

                args.DefineEquipEvent(8, "Расход теплоносителя меньше минимально допустимого в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo, (mcs[2]));
                args.DefineEquipEvent(9, "Расход теплоносителя больше максимально допустимого в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi, (mcs[2]));
                args.DefineEquipEvent(10, "Обрыв или неисправность датчика температуры в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, (mcs[2]));
                args.DefineEquipEvent(11, "Температура теплоносителя меньше минимально допустимой в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, (mcs[2]));
                args.DefineEquipEvent(12, "Температура теплоносителя больше максимально допустимой в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, (mcs[2]));
                args.DefineEquipEvent(13, "Обрыв или неисправность датчика давления в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, (mcs[2]));
                args.DefineEquipEvent(14, "Давление теплоносителя меньше минимально допустимого в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, (mcs[2]));
                args.DefineEquipEvent(15, "Давление теплоносителя больше максимально допустимого в обратном трубопроводе").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, (mcs[2]));

                args.DefineEquipEvent(16, "Расход теплоносителя меньше минимально допустимого в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo, (mcs[3]));
                args.DefineEquipEvent(17, "Расход теплоносителя больше максимально допустимого в обратном трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi, (mcs[3]));
                args.DefineEquipEvent(18, "Обрыв или неисправность датчика температуры в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, (mcs[3]));
                args.DefineEquipEvent(19, "Температура теплоносителя меньше минимально допустимой в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, (mcs[3]));
                args.DefineEquipEvent(20, "Температура теплоносителя больше максимально допустимой в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, (mcs[3]));
                args.DefineEquipEvent(21, "Обрыв или неисправность датчика давления в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, (mcs[3]));
                args.DefineEquipEvent(22, "Давление теплоносителя меньше минимально допустимого в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, (mcs[3]));
                args.DefineEquipEvent(23, "Давление теплоносителя больше максимально допустимого в трубопроводе подпитки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, (mcs[3]));

                // Bit 24 involves both supply and return, so its meaning is bound to two channels.
                args.DefineEquipEvent(24, "Разность активных температур меньше минимально допустимой").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, mcs[1], mcs[2]);
                // A bit 25 calculation error maps to Stop_System for the whole system, with no
                // channel given.
                args.DefineEquipEvent(25, "Математическая ошибка вычисления тепловой энергии").DefineMeaning(CommonEventTypeEnum.Stop_System);
                // Bits 26 to 30 have descriptions only and no common meaning, so they are not
                // mapped to a CommonEventTypeEnum.
                args.DefineEquipEvent(26, "Обрыв или неисправность датчика температуры окружающей среды");
                args.DefineEquipEvent(27, "Температура окружающей среды меньше минимально допустимой");
                args.DefineEquipEvent(28, "Температура окружающей среды больше максимально допустимой");
                args.DefineEquipEvent(29, "Несанкционированный перезапуск ПО прибора (кроме эл.питания)");
                args.DefineEquipEvent(30, "Произведена коррекция времени встроенных часов прибора");
                // Bit 31, the top bit of the 32-bit word, is mapped to lack of external power to
                // the device.
                args.DefineEquipEvent(31, "Зафиксировано отсутствие электропитания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }


        }
    }
}
