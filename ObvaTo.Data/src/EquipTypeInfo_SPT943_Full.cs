/*
 * Describes one metering device type with two measurement systems of three channels each, for a
 * base class that calls its overrides. The constructor registers readable settings, the measure
 * parameters keyed by numeric ids and by names such as "Q_Тв1", one event group per status-word
 * parameter, and three time-keyed archive tables. The later overrides look those names up in
 * MeasureParams, so the names they build must match the ones the constructor registered. Setting
 * responses are stored by parameter id and then validated. Units1 picks the units for pressure and
 * thermal-energy fields, and the last two methods map parameter ids to display text and to
 * database names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device description built on EquipTypeInfoM4; every definition it owns is made in the
    /// constructor or in the overrides below.
    /// </summary>
    public sealed class EquipTypeInfo_SPT943_Full : EquipTypeInfoM4
    {
        /// <summary>
        /// Internal constructor: the settings object goes to the base class, and then every
        /// definition used by the overrides is registered here.
        /// </summary>
        internal EquipTypeInfo_SPT943_Full(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            DataBufferSize = 69;

            // DefineSettings returns the parameter it registered, so ReadOnly can be set on the
            // same line; the version is kept as a String-typed value.
            DefineSettings(new EquipSettingParam(63897, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(63896, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The list keys "0", "1" and "2" are the same values that GetTableFieldSettings reads
            // from Units1 and that OnDefineEquipTypeParamInfos labels for id 63893, so adding a
            // unit option means touching all three places.
            var param = DefineSettings(new EquipSettingParam(63893, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "Гкал, кгс/см2");
            param.values.Add("1", "ГДж, МПа");
            param.values.Add("2", "МВт*ч, бар");

            // Keys run from "0" to "11", and "11" is the entry for an input that is switched off.
            // OnProcessEquipSettingResponses stores any device value of 11 or more, and any text
            // that is not a number, as "11", so such values land on that entry.
            var param2 = DefineSettings(new EquipSettingParam(63891, EquipSettingParamPurposeEnum.Equip, null, "Mode1", "Схема потребления ТВ1", EquipSettingParamValueTypeEnum.List));
            param2.values.Add("0", "СП0");
            param2.values.Add("1", "СП1");
            param2.values.Add("2", "СП2");
            param2.values.Add("3", "СП3");
            param2.values.Add("4", "СП4");
            param2.values.Add("5", "СП5");
            param2.values.Add("6", "СП6");
            param2.values.Add("7", "СП7");
            param2.values.Add("8", "СП8");
            param2.values.Add("9", "СП9");
            param2.values.Add("10", "СП10");
            param2.values.Add("11", "Ввод отключен");

            // Same twelve-entry list as Mode1, for the second system; its id 63892 is clamped the
            // same way when responses are processed.
            var param3 = DefineSettings(new EquipSettingParam(63892, EquipSettingParamPurposeEnum.Equip, null, "Mode2", "Схема потребления ТВ2", EquipSettingParamValueTypeEnum.List));
            param3.values.Add("0", "СП0");
            param3.values.Add("1", "СП1");
            param3.values.Add("2", "СП2");
            param3.values.Add("3", "СП3");
            param3.values.Add("4", "СП4");
            param3.values.Add("5", "СП5");
            param3.values.Add("6", "СП6");
            param3.values.Add("7", "СП7");
            param3.values.Add("8", "СП8");
            param3.values.Add("9", "СП9");
            param3.values.Add("10", "СП10");
            param3.values.Add("11", "Ввод отключен");

            // Ids 77508 and 77507 are used again as the ContractTime and ContractDay measure
            // parameters and as the ЧР and СР database names, so one device value feeds all three
            // roles.
            DefineSettings(new EquipSettingParam(77508, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            DefineSettings(new EquipSettingParam(77507, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each array holds one id per system: element 0 belongs to system 1 and element 1 to
            // system 2. For example, system 2 gets Qs[1] = 97215 for "Q_Тв2".
            int[] Ps = new[] { 63898, 63899 };
            int[] Qs = new[] { 97206, 97215 };
            int[] Qgs = new[] { 97208, 97217 };
            int[] Ts = new[] { 97207, 97216 };
            int[] txs = new[] { 97187, 97198 };
            int[] twws = new[] { 97188, 97199 };
            // The jagged arrays are indexed first by system and then by channel, both minus one.
            // Ms, Vs, Gs and Ts2 have three ids per system, while Pgs has only two because
            // pressure exists only on channels 1 and 2.
            int[][] Ms = new[] { new[] { 97203, 97204, 97205 }, new[] { 97212, 97213, 97214 } };
            int[][] Vs = new[] { new[] { 97200, 97201, 97202 }, new[] { 97209, 97210, 97211 } };
            int[][] Gs = new[] { new[] { 97178, 97179, 97180 }, new[] { 97189, 97190, 97191 } };
            int[][] Pgs = new[] { new[] { 97181, 97182 }, new[] { 97192, 97193 } };
            int[][] Ts2 = new[] { new[] { 97183, 97184, 97186 }, new[] { 97194, 97195, 97197 } };

            // Device-wide parameters with no system or channel attached; the contract hour and day
            // reuse the setting ids defined above.
            DefineMeasureParam(new MeasureParam("Time", 77502, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 77508, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 77507, CommonParamEnum.ContractDay));

            // One channel group is shared by both systems, so channel numbers 1..3 repeat and a
            // channel is told apart by its system together with its number.
            var chg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chg);

            // Builds systems 1 and 2. Every parameter name gets the suffix "_Тв" plus the system
            // number, and OnDefineTable, OnGetEquipEvents and the event-group loop below rebuild
            // exactly these strings to look parameters up.
            for (int i = 1; i <= 2; i++)
            {
                var sys = new MeasureSystem(i, string.Format("ТВ{0}", i));
                DefineMeasureSystem(sys);
                DefineMeasureParam(new MeasureParam(sys, "Ти_Тв" + i, Ts[i - 1], CommonParamGroupEnum.TimeWork));
                // Status word of the system, read as binary; under the same name it becomes the
                // key of an event group and of an event-pair field in every archive table.
                DefineMeasureParam(new MeasureParam(sys, "НС_Тв" + i, Ps[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(sys, "tх_Тв" + i, txs[i - 1], CommonParamEnum.TemperatureColdWater));
                DefineMeasureParam(new MeasureParam(sys, "tв_Тв" + i, twws[i - 1], CommonParamEnum.TemperatureOutside));
                DefineMeasureParam(new MeasureParam(sys, "Q_Тв" + i, Qs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(sys, "Qг_Тв" + i, Qgs[i - 1], CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyAtLeak));

                for (int j = 1; j <= 3; j++)
                {
                    // Each channel is registered as able to take any of the listed scheme channel
                    // types.
                    var ch = new MeasureChannel(chg, j, string.Format("Канал {0}", j), sys,
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(ch);
                    DefineMeasureParam(new MeasureParam(ch, "t" + j + "_Тв" + i, Ts2[i - 1][j - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(ch, "G" + j + "_Тв" + i, Gs[i - 1][j - 1], CommonParamEnum.ExpenseVolume));
                    // Channels 1 and 2 get pressure plus plain weight and volume. Channel 3 gets
                    // no pressure, and its weight and volume also join the consumed groups. For
                    // i=1, j=3: "M3_Тв1" takes Ms[0][2] = 97205 under WeightConsumed.
                    if (j <= 2)
                    {
                        DefineMeasureParam(new MeasureParam(ch, "P" + j + "_Тв" + i, Pgs[i - 1][j - 1], CommonParamEnum.Pressure));
                        DefineMeasureParam(new MeasureParam(ch, "M" + j + "_Тв" + i, Ms[i - 1][j - 1], CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(ch, "V" + j + "_Тв" + i, Vs[i - 1][j - 1], CommonParamEnum.Volume));
                    }
                    else
                    {
                        DefineMeasureParam(new MeasureParam(ch, "M" + j + "_Тв" + i, Ms[i - 1][j - 1], CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(ch, "V" + j + "_Тв" + i, Vs[i - 1][j - 1], CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
                    }
                }
            }

            // Has to run after the system loop, because it reads MeasureParams entries for
            // "НС_Тв1" and "НС_Тв2" that the loop creates.
            for (int i = 1; i <= 2; i++)
            {
                // The group is named like its parameter; OnGetEquipEvents reads the system number
                // back out of this name.
                DefineEquipEventGroup(MeasureParams["НС_Тв" + i], new EquipEventGroup("НС_Тв" + i, BitNumberStyleEnum.BitNumber));
            }

            // Hour, day and month archives. Their ids are the only ones that OnDefineTable gives
            // fields to, and the response handler accepts 63894 and 63895 without doing anything.
            DefineTable(new TableInfo(63894, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 146), null, null);
            DefineTable(new TableInfo(63895, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 146), null, null);
            DefineTable(new TableInfo(77520, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 146), null, null);

            // Version and serial number are both read with the M4Data algorithm, each at its own
            // pair of positions.
            VersionAlgorithm = EquipTypeCategoryEnum.M4Data;
            VersionPositions = new[] { 0xFF, 0x00 };
            SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Data;
            SerialNumberPositions = new[] { 0xFF, 0x01 };
        }

        /// <summary>
        /// Returns the constant 1 for every instance of this type.
        /// </summary>
        public override int GetFirstStage()
            => 1;

        /// <summary>
        /// Gives the three archive tables one shared field layout, and any other table id gets no
        /// fields. The order of the Add and Define calls sets the field order: Time first, then for
        /// each system its status pair, scheme, P1–P2, t1–t3, tх, tв, V1–V3, M1–M3, Q, Ти and Qг.
        /// Each lookup in MeasureParams needs the name the constructor built.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 63894:
                case 63895:
                case 77520:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    for (int i = 1; i <= 2; i++)
                    {
                        // The status word goes in as an event pair rather than a plain field, and
                        // its events come from the "НС_Тв" group defined in the constructor.
                        // Passing i as the archive number ties the field to system i.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тв" + i], "НС_Тв" + i, TableFieldDataType.Int32, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 3, i)));
                        // The scheme field has no measure parameter behind it and is added by name
                        // only.
                        args.Fields.Add(new TableFieldInfo("СП_Тв" + i, TableFieldDataType.Int32, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 1, i)));
                        for (int j = 1; j <= 2; j++)
                        {
                            // Pressure is given a unit group rather than a fixed unit, so
                            // GetTableFieldSettings picks kgf/cm², MPa or bar from Units1;
                            // temperatures below are always Celsius.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + j + "_Тв" + i], "P" + j + "_Тв" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        }
                        for (int j = 1; j <= 3; j++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + j + "_Тв" + i], "t" + j + "_Тв" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        }
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tх_Тв" + i], "tх_Тв" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tв_Тв" + i], "tв_Тв" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        // Volumes, masses, heat and operating hours go through DefineMakeTotal
                        // rather than Fields.Add; this separates them from the instantaneous
                        // values above.
                        for (int j = 1; j <= 3; j++)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + j + "_Тв" + i], "V" + j + "_Тв" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        }
                        for (int j = 1; j <= 3; j++)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + j + "_Тв" + i], "M" + j + "_Тв" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        }
                        // Q and Qг use the ThermalEnergy group, so their unit also comes from
                        // Units1 through GetTableFieldSettings.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тв" + i], "Q_Тв" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти_Тв" + i], "Ти_Тв" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг_Тв" + i], "Qг_Тв" + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, i)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts at Ok and ORs in NoSettings for each failed check, so the result is either Ok or
        /// NoSettings. For example, if every named setting is present but the value at index 2 is
        /// 24, the result is NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var ret = EquipSettingsCheckResultEnum.Ok;
            // A missing entry for any of the five named list or value settings counts as not
            // configured.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null ||
                equipSettings["Mode1"] == null || equipSettings["Mode2"] == null)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // The value at index 2 must lie in 0..23 inclusive.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // The value at index 3 must lie in 1..28 inclusive.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return ret;
        }

        /// <summary>
        /// Parses each response and routes its first value by parameter id. Each case writes a
        /// different key, so the order of responses does not matter, and ids with no case are
        /// skipped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 63897:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 63896:
                        // The serial number goes to TempData rather than into the settings
                        // themselves.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 63893:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 77508:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                    case 77507:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break;
                    // Clamps the value into the Mode2 list: "3" stays "3", "15" becomes "11" and
                    // "abc" becomes "11". A negative number passes through unchanged.
                    case 63892:
                        if (int.TryParse(data.Values[0], out int param3))
                        {
                            if (param3 >= 11)
                            {
                                param3 = 11;
                            }
                            esProcessInfo.EquipSettingsInfo["Mode2"] = param3.ToString();
                        }
                        else
                        {
                            esProcessInfo.EquipSettingsInfo["Mode2"] = "11";
                        }
                        break;
                    // Same clamping as for Mode2, applied to the first system's scheme.
                    case 63891:
                        if (int.TryParse(data.Values[0], out int param2))
                        {
                            if (param2 >= 11)
                            {
                                param2 = 11;
                            }
                            esProcessInfo.EquipSettingsInfo["Mode1"] = param2.ToString();
                        }
                        else
                        {
                            esProcessInfo.EquipSettingsInfo["Mode1"] = "11";
                        }
                        break;
                    // The archive ids are accepted here with no setting to store.
                    case 63894:
                        break;
                    case 63895:
                        break;
                }
            }
        }

        /// <summary>
        /// Only fields whose settings carry the ThermalEnergy or Pressure group get a unit here,
        /// chosen by Units1. For example, Units1 = 1 gives GJ for Q fields and MPa for P fields.
        /// Any other Units1 value or group returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.Units1)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case 2:
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                }
            }
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                switch (equipSettings.Units1)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    case 2:
                        return new TableFieldSettings(MeasureUnitTypeEnum.Bar);
                }
            }
            return null;
        }

        /// <summary>
        /// Handles groups whose name starts with "НС_Тв". Remove(0, 5) strips that five-character
        /// prefix, so "НС_Тв2" gives system 2. The system's channels are then mapped by Number, and
        /// keys 1..3 exist because the constructor made three channels per system.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС_Тв"))
            {
                int sys = int.Parse(args.EquipEventGroup.Name.Remove(0, 5));
                var channels = measureSystems.FirstOrDefault(it => it.Number == sys).channels.ToDictionary(it => it.Number);

                // Bits 0–4 are device-level and take no channel; bit numbers 5–7 get no event
                // here.
                args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,1 В)").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Перегрузка по цепям питания датчиков объема и давления");
                args.DefineEquipEvent(2, "Изменение сигнала на дискретном входе").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(3, "Параметр tхв вне диапазона");
                args.DefineEquipEvent(4, "Выход контролируемого параметра за границы диапазона УН...УВ");
                // Bits 8–18 each point at the channel whose pressure, temperature or flow went out
                // of range; pressure bits use only channels 1 and 2, matching the channels that
                // have pressure.
                args.DefineEquipEvent(8, "Параметр P1 по вводу вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[1]);
                args.DefineEquipEvent(9, "Параметр P2 по вводу вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[2]);
                args.DefineEquipEvent(10, "Параметр t1 по вводу вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[1]);
                args.DefineEquipEvent(11, "Параметр t2 по вводу вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[2]);
                args.DefineEquipEvent(12, "Параметр t3 по вводу вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[3]);
                args.DefineEquipEvent(13, "Расход через ВС1 выше верхней уставки (G1>Gв1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
                args.DefineEquipEvent(14, "Ненулевой расход через ВС1 ниже нижней уставки (0<G1<Gн1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
                args.DefineEquipEvent(15, "Расход через ВС2 выше верхней уставки (G2>Gв2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);
                args.DefineEquipEvent(16, "Ненулевой расход через ВС2 ниже нижней уставки (0<G2<Gн2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);
                args.DefineEquipEvent(17, "Расход через ВС3 выше верхней уставки (G3>Gв3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[3]);
                args.DefineEquipEvent(18, "Ненулевой расход через ВС3 ниже нижней уставки (0<G3<Gн3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[3]);
                // Bit 19 links channels 1 and 2 because it compares their hourly masses, and bit
                // 20 links the system's "Q_Тв" parameter instead of a channel.
                args.DefineEquipEvent(19, "Диагностика отрицательного значения разности часовых масс теплоносителя (М1ч–М2ч)<(–НМ)*М1ч").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
                args.DefineEquipEvent(20, "Отрицательное значение часового количества тепловой энергии (Qч<0)").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q_Тв" + sys]);
                args.DefineEquipEvent(21, "Значение разности часовых масс (М1ч–М2ч) меньше нуля");
            }
        }

        /// <summary>
        /// Turns raw values of device parameters into display text, either through a converter
        /// function or through value-to-label pairs.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // One converter serves both scheme ids. For example, "3" becomes "СП3" and "11" or
            // more becomes the input-off label. byte.Parse throws on non-numeric text or on values
            // above 255.
            EquipTypeParamInfoEx.DefineFunc(args.Define(63891, 63892), strValue =>
            {
                byte value = byte.Parse(strValue);
                if (value >= 0 && value < 11)
                {
                    return string.Format("СП{0}", value);
                }
                return "Ввод отключен";
            });
            // Same three labels as the UnitCode1 list in the constructor.
            args.Define(63893).DefineValues((0, "Гкал, кгс/см2"), (1, "ГДж, МПа"), (2, "МВт*ч, бар"));
            args.Define(97102).DefineValues("выключено", "включено");
            // The keys are not contiguous: 0–2 and then 10–12.
            args.Define(97105).DefineValues((0, "АПС45, ПК 2400 бит/с"), (1, "GSM-модем CSD 9600 бит/с"), (2, "GSM-модем CSD 19200 бит/с"), (10, "GSM-модем GPRS 2400 бит/с"), (11, "GSM-модем GPRS 9600 бит/с"), (12, "GSM-модем GPRS 19200 бит/с"));
            args.Define(97110).DefineValues((0, "100П по ГОСТ 6651-94"), (1, "Pt100"), (2, "100М по ГОСТ 6651-94"), (3, "100П по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"), (4, "100М по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"));
            args.Define(97111).DefineValues((0, "контроль отключен"), (1, "активизация НС02 при наличии сигнала"), (2, "активизация НС02 при отсутствии сигнала"));
            args.Define(97112).DefineValues((0, "не используется"), (1, "используется - состояние \"замкнуто\" соответствует наличию любой НС по любому из вводов"), (2, "используется - состояние \"замкнуто\" соответствует наличию НС04 по любому из вводов"));
            // Decodes a two-character value one digit per input, so "12" yields the t3 label for
            // X19 and the tx label for X20. Any other length is returned unchanged, and a digit
            // outside 0–3 leaves its slot null, which concatenates as empty text.
            args.Define(97113).DefineFunc(strValue =>
            {
                if (strValue.Length == 2)
                {
                    var a2 = new string[2];
                    for (int i = 0; i <= 1; i++)
                    {
                        switch (strValue.Substring(i, 1))
                        {
                            case "0":
                                a2[i] = "датчик не используется";
                                break;
                            case "1":
                                a2[i] = "измерение t3";
                                break;
                            case "2":
                                a2[i] = "измерение tx";
                                break;
                            case "3":
                                a2[i] = "измерение tв";
                                break;
                        }
                    }
                    strValue = "X19: " + a2[0] + "; X20: " + a2[1];
                }
                return strValue;
            });
            args.Define(97114).DefineValues((0, "контроль отключен"), (1, "включен контроль параметра по ТВ1"), (2, "включен контроль параметра по ТВ2"));
            args.Define(97115).DefineValues((0, "G1"), (1, "G2"), (2, "G3"), (3, "P1"), (4, "P2"), (5, "t1"), (6, "t2"), (7, "dt"), (8, "t3"), (9, "tх"), (10, "tв"));
            // Each pair of ids is the same setting for ТВ1 and ТВ2; the database names below show
            // them 30 apart, such as KG at 97128 and 97158.
            EquipTypeParamInfoEx.DefineValues(args.Define(97128, 97158), (0, "активация НС"), (1, "активация НС и интегрирование объемов с использованием констант"), (2, "активация НС, а также при наличии НС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"), (3, "активация НС и интегрирование объемов с использованием констант, а также при наличии НС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"));
            EquipTypeParamInfoEx.DefineValues(args.Define(97141, 97171), (0, "Мк не используется"), (1, "(М1ч–М2ч)=Мк при (–НМ)*М1ч<=(М1ч–М2ч)<0"), (2, "(М1ч–М2ч)=Мк при (М1ч–М2ч)<0"));
            EquipTypeParamInfoEx.DefineValues(args.Define(97144, 97174), (0, "Qк не используется"), (1, "Qк используется при Qч < 0, активизируется НС20"), (2, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"), (3, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при НС08-НС12 или НС03"), (10, "Qк используется на время, пока активна НС04"), (11, "Qк используется на время, пока активна НС04 и при Qч < 0"), (12, "Qк используется на время, пока активна НС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"), (13, "Qк используется на время, пока активна НС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при НС08-НС12 или НС03"));
            EquipTypeParamInfoEx.DefineValues(args.Define(97122, 97152), (0, "датчики не используются"), (1, "датчики используются"));
            EquipTypeParamInfoEx.DefineValues(args.Define(97146, 97147, 97176, 97177), "выключено", "включено");
        }

        /// <summary>
        /// Maps short database names to parameter ids. ТВ1 uses 63891 and 97118–97147, and ТВ2 uses
        /// 63892 and 97148–97177, each ТВ2 id being the ТВ1 id plus 30 (КВ 97118 → 97148).
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            args.Define("ЕИ", 63893);
            args.Define("ТО", 97100);
            args.Define("ДО", 97101);
            // СР and ЧР reuse the ids of the UnitCode3 and UnitCode2 settings.
            args.Define("СР", 77507);
            args.Define("ЧР", 77508);
            args.Define("ПЛ", 97102);
            args.Define("NT", 97103);
            args.Define("ИД", 97104);
            args.Define("КИ", 97105);
            args.Define("ВМН", 97106);
            args.Define("ВМК", 97107);
            args.Define("tхк", 97108);
            args.Define("Рхк", 97109);
            args.Define("ТС", 97110);
            args.Define("КД", 97111);
            args.Define("СН", 97112);
            args.Define("ТС3", 97113);
            args.Define("КУ", 97114);
            args.Define("НУ", 97115);
            args.Define("УВ", 97116);
            args.Define("УН", 97117);
            // Per-system names carry a "ТВ1: " or "ТВ2: " prefix, which keeps the matching
            // settings of the two systems apart.
            args.Define("ТВ1: СП", 63891);
            args.Define("ТВ1: КВ", 97118);
            args.Define("ТВ1: tк1", 97119);
            args.Define("ТВ1: tк2", 97120);
            args.Define("ТВ1: tк3", 97121);
            args.Define("ТВ1: ДВ", 97122);
            args.Define("ТВ1: ВП1", 97123);
            args.Define("ТВ1: ВП2", 97124);
            args.Define("ТВ1: Рк1", 97125);
            args.Define("ТВ1: Рк2", 97126);
            args.Define("ТВ1: Рк3", 97127);
            args.Define("ТВ1: KG", 97128);
            args.Define("ТВ1: С1", 97129);
            args.Define("ТВ1: Gв1", 97130);
            args.Define("ТВ1: Gн1", 97131);
            args.Define("ТВ1: Gк1", 97132);
            args.Define("ТВ1: С2", 97133);
            args.Define("ТВ1: Gв2", 97134);
            args.Define("ТВ1: Gн2", 97135);
            args.Define("ТВ1: Gк2", 97136);
            args.Define("ТВ1: С3", 97137);
            args.Define("ТВ1: Gв3", 97138);
            args.Define("ТВ1: Gн3", 97139);
            args.Define("ТВ1: Gк3", 97140);
            args.Define("ТВ1: АМ", 97141);
            args.Define("ТВ1: Мк", 97142);
            args.Define("ТВ1: НМ", 97143);
            args.Define("ТВ1: AQ", 97144);
            args.Define("ТВ1: Qк", 97145);
            args.Define("ТВ1: ПС", 97146);
            args.Define("ТВ1: ПМ", 97147);
            args.Define("ТВ2: СП", 63892);
            args.Define("ТВ2: КВ", 97148);
            args.Define("ТВ2: tк1", 97149);
            args.Define("ТВ2: tк2", 97150);
            args.Define("ТВ2: tк3", 97151);
            args.Define("ТВ2: ДВ", 97152);
            args.Define("ТВ2: ВП1", 97153);
            args.Define("ТВ2: ВП2", 97154);
            args.Define("ТВ2: Рк1", 97155);
            args.Define("ТВ2: Рк2", 97156);
            args.Define("ТВ2: Рк3", 97157);
            args.Define("ТВ2: KG", 97158);
            args.Define("ТВ2: С1", 97159);
            args.Define("ТВ2: Gв1", 97160);
            args.Define("ТВ2: Gн1", 97161);
            args.Define("ТВ2: Gк1", 97162);
            args.Define("ТВ2: С2", 97163);
            args.Define("ТВ2: Gв2", 97164);
            args.Define("ТВ2: Gн2", 97165);
            args.Define("ТВ2: Gк2", 97166);
            args.Define("ТВ2: С3", 97167);
            args.Define("ТВ2: Gв3", 97168);
            args.Define("ТВ2: Gн3", 97169);
            args.Define("ТВ2: Gк3", 97170);
            args.Define("ТВ2: АМ", 97171);
            args.Define("ТВ2: Мк", 97172);
            args.Define("ТВ2: НМ", 97173);
            args.Define("ТВ2: AQ", 97174);
            args.Define("ТВ2: Qк", 97175);
            args.Define("ТВ2: ПС", 97176);
            args.Define("ТВ2: ПМ", 97177);
        }
    }
}
