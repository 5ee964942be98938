/*
 * Describes one device type to the surrounding framework: its settings, two measuring systems with
 * three channels each, three time-keyed archives, status-word events and parameter labels. The
 * constructor builds all measure parameters, channels and tables once, and the later overrides
 * look them up by the names it builds, such as "НС_Тв1" or "P2_Тв1".
 * OnProcessEquipSettingResponses fills the settings that OnCheckEquipSettings then validates.
 * GetTableFieldSettings picks display units from the same 0–2 code that the UnitCode1 list
 * defines. The event and table callbacks use the parameter IDs and the system numbers 1 and 2, so
 * they must match the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_SPT942_Full : EquipTypeInfoM4
    {

        internal EquipTypeInfo_SPT942_Full(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device type offers current parameters and archives, and it connects only through
            // the ASDV connection type in every case.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            DataBufferSize = 69;

            // Only the version setting is read-only and string-typed; the other settings use the
            // constructor's default value type unless a List type is passed.
            DefineSettings(new EquipSettingParam(72009, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(72007, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The list keys "0"–"2" pair one heat unit with one pressure unit, and
            // GetTableFieldSettings switches on the same three codes to choose both units.
            EquipSettingParam esUnitCode1 = DefineSettings(new EquipSettingParam(72004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            esUnitCode1.values.Add("0", "Гкал, кгс/см2");
            esUnitCode1.values.Add("1", "ГДж, МПа");
            esUnitCode1.values.Add("2", "МВт*ч, бар");

            // Keys "0"–"10" are consumption schemes and "11" means the input is switched off;
            // OnProcessEquipSettingResponses stores "11" for any device value of 11 or more and
            // for any value that is not a number.
            EquipSettingParam esMode1 = DefineSettings(new EquipSettingParam(72002, EquipSettingParamPurposeEnum.Equip, null, "Mode1", "Схема потребления ТВ1", EquipSettingParamValueTypeEnum.List));
            esMode1.values.Add("0", "СП0");
            esMode1.values.Add("1", "СП1");
            esMode1.values.Add("2", "СП2");
            esMode1.values.Add("3", "СП3");
            esMode1.values.Add("4", "СП4");
            esMode1.values.Add("5", "СП5");
            esMode1.values.Add("6", "СП6");
            esMode1.values.Add("7", "СП7");
            esMode1.values.Add("8", "СП8");
            esMode1.values.Add("9", "СП9");
            esMode1.values.Add("10", "СП10");
            esMode1.values.Add("11", "Ввод отключен");

            EquipSettingParam esMode2 = DefineSettings(new EquipSettingParam(72003, EquipSettingParamPurposeEnum.Equip, null, "Mode2", "Схема потребления ТВ2", EquipSettingParamValueTypeEnum.List));
            esMode2.values.Add("0", "СП0");
            esMode2.values.Add("1", "СП1");
            esMode2.values.Add("2", "СП2");
            esMode2.values.Add("3", "СП3");
            esMode2.values.Add("4", "СП4");
            esMode2.values.Add("5", "СП5");
            esMode2.values.Add("6", "СП6");
            esMode2.values.Add("7", "СП7");
            esMode2.values.Add("8", "СП8");
            esMode2.values.Add("9", "СП9");
            esMode2.values.Add("10", "СП10");
            esMode2.values.Add("11", "Ввод отключен");

            // Parameter IDs 77512 and 77511 are registered here as settings and again below as the
            // ContractTime and ContractDay measure parameters, so one ID feeds both.
            DefineSettings(new EquipSettingParam(77512, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            DefineSettings(new EquipSettingParam(77511, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each table holds parameter IDs per system, and the multi-dimensional ones also per
            // channel, indexed as [iSys - 1][iChan - 1]; for example, G for system 2, channel 3 is
            // paramIds_G[1][2] = 96973. The t and P tables have only two entries per system
            // because only channels 1 and 2 carry those parameters.
            int[] paramIds_NC = new int[] { 96980, 96981 };
            int[] paramIds_Ti = new int[] { 96989,   96997 };
            int[] paramIds_Q = new int[] { 96988,   96996 };
            int[][] paramIds_M = new int[][]
            {
                new int[] { 96985, 96986, 96987 },
                new int[] { 96993, 96994, 96995 },
            };
            int[][] paramIds_V = new int[][]
            {
                new int[] { 96982, 96983, 96984 },
                new int[] { 96990, 96991, 96992 },
            };
            int[][] paramIds_G = new int[][]
            {
                new int[] { 96963, 96964, 96965 },
                new int[] { 96971, 96972, 96973 },
            };
            int[][] paramIds_P = new int[][]
            {
                new int[] { 96966, 96967 },
                new int[] { 96974, 96975 },
            };
            int[][] paramIds_t = new int[][]
            {
                new int[] { 96968, 96969 },
                new int[] { 96976, 96977 },
            };

            // These three parameters belong to the device as a whole and are not attached to any
            // system or channel.
            DefineMeasureParam(new MeasureParam("Time", 77504, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 77512, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 77511, CommonParamEnum.ContractDay));

            // Both systems share this single channel group, so channels 1–3 of each system are
            // registered under one group object.
            MeasureChannelGroup mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);

            for (int iSys = 1; iSys <= 2; ++iSys)
            {
                // Systems are numbered 1 and 2 and named "ТВ1" and "ТВ2"; OnGetEquipEvents finds a
                // system again by this number.
                MeasureSystem ms = new MeasureSystem(iSys, $"ТВ{iSys}");
                DefineMeasureSystem(ms);

                DefineMeasureParam(new MeasureParam(ms, "Ти_Тв" + iSys, paramIds_Ti[iSys - 1], CommonParamGroupEnum.TimeWork));
                // The status word parameter is named "НС_Тв" plus the system number, and the event
                // group setup, OnDefineTable and OnGetEquipEvents all look it up under that exact
                // name.
                DefineMeasureParam(new MeasureParam(ms, "НС_Тв" + iSys, paramIds_NC[iSys - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, "Q_Тв" + iSys, paramIds_Q[iSys - 1], CommonParamGroupEnum.ThermalEnergyConsumed));

                for (int iChan = 1; iChan <= 3; ++iChan)
                {
                    // Each channel accepts any of the listed scheme channel types, so which role a
                    // channel plays is not fixed here.
                    MeasureChannel mc = new MeasureChannel(
                        mcGroup,
                        iChan,
                        $"Канал {iChan}", ms,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(mc);

                    DefineMeasureParam(new MeasureParam(mc, "G" + iChan + "_Тв" + iSys, paramIds_G[iSys - 1][iChan - 1], CommonParamEnum.ExpenseVolume));

                    // Channels 1 and 2 get temperature, pressure, mass and volume as plain values.
                    // Channel 3 gets no temperature or pressure, and its mass and volume are also
                    // placed in the consumed-weight and consumed-volume groups.
                    if (iChan <= 2)
                    {
                        DefineMeasureParam(new MeasureParam(mc, "t" + iChan + "_Тв" + iSys, paramIds_t[iSys - 1][iChan - 1], CommonParamEnum.Temperature));
                        DefineMeasureParam(new MeasureParam(mc, "P" + iChan + "_Тв" + iSys, paramIds_P[iSys - 1][iChan - 1], CommonParamEnum.Pressure));

                        DefineMeasureParam(new MeasureParam(mc, "M" + iChan + "_Тв" + iSys, paramIds_M[iSys - 1][iChan - 1], CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(mc, "V" + iChan + "_Тв" + iSys, paramIds_V[iSys - 1][iChan - 1], CommonParamEnum.Volume));
                    }
                    else
                    {
                        DefineMeasureParam(new MeasureParam(mc, "M" + iChan + "_Тв" + iSys, paramIds_M[iSys - 1][iChan - 1], CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(mc, "V" + iChan + "_Тв" + iSys, paramIds_V[iSys - 1][iChan - 1], CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
                    }
                }
            }

            // This loop must run after the system loop, because it reads the "НС_Тв" status
            // parameters from MeasureParams, which exist only once that loop has defined them.
            for (int iSys = 1; iSys <= 2; ++iSys)
                DefineEquipEventGroup(MeasureParams["НС_Тв" + iSys], new EquipEventGroup("НС_Тв" + iSys, BitNumberStyleEnum.BitNumber));

            // The three archives (hour, day, month) are all keyed by time and share the same field
            // layout, which OnDefineTable builds for all three IDs.
            DefineTable(new TableInfo(72005, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 138));
            DefineTable(new TableInfo(72006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, 138));
            DefineTable(new TableInfo(77521, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 138));

            // Version and serial number are both read with the M4Data algorithm; their position
            // arrays differ only in the second element.
            VersionAlgorithm = EquipTypeCategoryEnum.M4Data;
            VersionPositions = new[] { 0xFF, 0 };

            SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Data;
            SerialNumberPositions = new[] { 0xFF, 1 };
        }


        public override int GetFirstStage()
        {
            return 1;
        }

        /// <summary>
        /// Builds the shared field list for the three archive tables: one Time column, then the
        /// same block of fields for system 1 and then for system 2. Any other table ID gets no
        /// fields here. Each field is tied back to a measure parameter by a name the constructor
        /// built, and the last argument of each device data type is the system number.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 72005:
                case 72006:
                case 77521:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    for (int iSys = 1; iSys <= 2; ++iSys)
                    {
                        // The status word is registered as an event pair and not as an ordinary
                        // field, so its bits are read through the event group that the constructor
                        // defined for it.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тв" + iSys], "НС_Тв" + iSys, TableFieldDataType.Int32,
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 3, iSys)));

                        // The scheme column has no measure parameter behind it; it only carries
                        // the device's integer value.
                        args.Fields.Add(new TableFieldInfo("СП_Тв" + iSys, TableFieldDataType.Int32, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 1, iSys)));

                        for (int i = 1; i <= 2; ++i)
                        {

                            // Pressure is given by unit group and not by a fixed unit, so
                            // GetTableFieldSettings resolves the concrete pressure unit from the
                            // device's unit code.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i + "_Тв" + iSys], "P" + i + "_Тв" + iSys, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double,
                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));
                        }

                        for (int i = 1; i <= 2; ++i)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i + "_Тв" + iSys], "t" + i + "_Тв" + iSys, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));
                        }

                        // Volume, mass, heat and operating time go through DefineMakeTotal, while
                        // pressure and temperature are added as plain fields; only the first set
                        // gets totals.
                        for (int i = 1; i <= 3; ++i)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "_Тв" + iSys], "V" + i + "_Тв" + iSys, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));
                        }

                        for (int i = 1; i <= 3; ++i)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i + "_Тв" + iSys], "M" + i + "_Тв" + iSys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                                RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));
                        }

                        // Heat uses the ThermalEnergy unit group, which GetTableFieldSettings maps
                        // to Gcal, GJ or MWh.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тв" + iSys], "Q_Тв" + iSys, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти_Тв" + iSys], "Ти_Тв" + iSys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, iSys)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts at Ok and ORs in NoSettings, so a missing value and an out-of-range value give
        /// the same result. Both checks can fire without adding anything more.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (equipSettings["UnitCode1"] == null ||
                equipSettings["UnitCode2"] == null ||
                equipSettings["UnitCode3"] == null ||
                equipSettings["Mode1"] == null ||
                equipSettings["Mode2"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The value at index 2 must lie in 0..23 and the value at index 3 in 1..28. For
            // example, 24 at index 2 or 0 at index 3 flags NoSettings.
            if (equipSettings[2] < 0 || equipSettings[2] > 23 ||
                equipSettings[3] < 1 || equipSettings[3] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Maps each response to a setting by its parameter ID and always takes the first parsed
        /// value. IDs not listed, and the IDs that have empty cases, leave the settings unchanged.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                ResponseData res = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 72009:
                        esProcessInfo.EquipSettingsInfo["Version"] = res.Values[0];
                        break;
                    case 72007:
                        // The serial number goes into TempData and not into the settings
                        // dictionary, unlike the other values read here.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = res.Values[0];
                        break;

                    case 72004: esProcessInfo.EquipSettingsInfo["UnitCode1"] = res.Values[0]; break;

                    case 77512: esProcessInfo.EquipSettingsInfo["UnitCode2"] = res.Values[0]; break;
                    case 77511: esProcessInfo.EquipSettingsInfo["UnitCode3"] = res.Values[0]; break;

                    case 72002:
                        {
                            int iValue;
                            // Keeps Mode1 within the list keys from the constructor. For example,
                            // a device value of 15 is stored as "11", "7" stays "7", and
                            // non-numeric text also becomes "11".
                            if (int.TryParse(res.Values[0], out iValue))
                            {
                                if (iValue >= 11) iValue = 11;
                                esProcessInfo.EquipSettingsInfo["Mode1"] = iValue.ToString();
                            }
                            else
                            {
                                esProcessInfo.EquipSettingsInfo["Mode1"] = "11";
                            }
                        }
                        break;
                    case 72003:
                        {
                            int iValue;
                            // Same clamp as for Mode1, applied to the second system's scheme.
                            if (int.TryParse(res.Values[0], out iValue))
                            {
                                if (iValue >= 11) iValue = 11;
                                esProcessInfo.EquipSettingsInfo["Mode2"] = iValue.ToString();
                            }
                            else
                            {
                                esProcessInfo.EquipSettingsInfo["Mode2"] = "11";
                            }
                        }
                        break;
                    // These responses are accepted but store nothing in the settings.
                    case 72005: break;
                    case 72006: break;
                    case 72008: break;
                }
            }
        }

        /// <summary>
        /// Gives a concrete unit only to heat and pressure fields whose settings carry a unit
        /// group. For Units1 = 1, a heat field gets GJ and a pressure field gets MPa, which is the
        /// pair listed under code "1" for UnitCode1.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.Units1)
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case 2: return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                }
            }
            else if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                switch (equipSettings.Units1)
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    case 2: return new TableFieldSettings(MeasureUnitTypeEnum.Bar);
                }
            }
            // Any other field, a field with no settings, or a Units1 value outside 0–2 falls
            // through to null.
            return null;
        }

        /// <summary>
        /// Runs for each status-word event group and defines what its bits mean: bits 0, 1 and 8–19
        /// are defined here, and the other bit numbers get no meaning. Most bits are tied to a
        /// channel of the system the group belongs to.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС_Тв"))
            {
                // Removing the five characters of "НС_Тв" leaves the system number, so "НС_Тв2"
                // gives 2; int.Parse throws if what remains is not a number.
                int sys = int.Parse(args.EquipEventGroup.Name.Remove(0, 5));
                // The dictionary key is the channel Number, so indexes 1–3 reach the three
                // channels the constructor created for this system.
                var channelsBySystem = measureSystems.FirstOrDefault(it => it.Number == sys).channels.ToDictionary(it => it.Number);

                args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,1 В)")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);

                args.DefineEquipEvent(1, "Перегрузка по цепям питания датчиков объема и давления");

                args.DefineEquipEvent(8, "Параметр P1 по вводу вне диапазона")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelsBySystem[1]);

                args.DefineEquipEvent(9, "Параметр P2 по вводу вне диапазона")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channelsBySystem[2]);

                args.DefineEquipEvent(10, "Параметр t1 по вводу вне диапазона 0-176 С")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelsBySystem[1]);

                args.DefineEquipEvent(11, "Параметр t2 по вводу вне диапазона 0-176 С")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channelsBySystem[2]);

                args.DefineEquipEvent(12, "Расход через ВС1 выше верхней уставки (G1>Gв1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelsBySystem[1]);

                args.DefineEquipEvent(13, "Ненулевой расход через ВС1 ниже нижней уставки (0<G1<Gн1)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelsBySystem[1]);

                args.DefineEquipEvent(14, "Расход через ВС2 выше верхней уставки (G2>Gв2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelsBySystem[2]);

                args.DefineEquipEvent(15, "Ненулевой расход через ВС2 ниже нижней уставки (0<G2<Gн2)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelsBySystem[2]);

                args.DefineEquipEvent(16, "Расход через ВС3 выше верхней уставки (G3>Gв3)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channelsBySystem[3]);

                args.DefineEquipEvent(17, "Ненулевой расход через ВС3 ниже нижней уставки (0<G3<Gн3)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channelsBySystem[3]);

                // This event is tied to two channels at once, channels 1 and 2 of the system.
                args.DefineEquipEvent(18, "Абсолютное значение отрицательной часовой массы М3ч больше, чем 4 % часовой массы М1ч")
                    .DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channelsBySystem[1], channelsBySystem[2]);

                // This event is tied to the system's heat parameter and not to a channel.
                args.DefineEquipEvent(19, "Отрицательное значение часового количества тепловой энергии (Qч<0)")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q_Тв" + sys]);
            }
        }


        /// <summary>
        /// Gives display text for device parameter values. Most entries are defined for a pair of
        /// IDs, one per system: the entry for 96910 and 96938 covers "ТВ1: ТС" and "ТВ2: ТС" in
        /// OnDefineEquipDatabaseParams.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Formats a scheme value such as "3" as "СП3", and anything from 11 up as "Ввод
            // отключен", matching the clamp in OnProcessEquipSettingResponses. byte.Parse throws
            // on text that is not a number in 0..255.
            args.Define(72002, 72003)
                .DefineFunc(strValue => { var str = byte.Parse(strValue); return str >= 0 && str < 11 ? $"СП{str}" : "Ввод отключен"; });
            // Mirrors the three UnitCode1 options from the constructor.
            args.Define(72004)
                .DefineValues((0, "Гкал, кгс/см2"), (1, "ГДж, МПа"), (2, "МВт*ч, бар"));
            args.Define(96910, 96938)
                .DefineValues((0, "100П (1,3910)"), (1, "Pt100 (1,3850)"), (2, "100М (1,4280)"));
            args.Define(96914, 96942)
                .DefineValues((0, "нет"), (1, "есть"));
            args.Define(96920, 96948)
                .DefineValues((0, "включение признака НС"), (1, "включение признака НС и интегрирование объемов с использованием констант"));
            // These four IDs are "ПС" and "ПМ" for both systems, shown as off or on.
            args.Define(96933, 96934, 96961, 96962)
                .DefineValues("выключено", "включено");
        }

        /// <summary>
        /// Maps short database labels to device parameter IDs. The device-wide entries come first,
        /// then one block of labels per system.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            args.Define("ЕИ", 72004);
            args.Define("ПИ", 96900);
            args.Define("ТО", 96901);
            args.Define("ДО", 96902);
            args.Define("СР", 77511);
            args.Define("ЧР", 77512);
            args.Define("ДЛ", 96904);
            args.Define("ДЗ", 96905);
            args.Define("NT", 96906);
            args.Define("ИД", 72007);

            // The system 1 block uses the scheme ID 72002 and then runs through 96907–96934 in
            // order.
            args.Define("ТВ1: СП", 72002);
            args.Define("ТВ1: КВ", 96907);
            args.Define("ТВ1: tx", 96908);
            args.Define("ТВ1: Рх", 96909);
            args.Define("ТВ1: ТС", 96910);
            args.Define("ТВ1: tк1", 96911);
            args.Define("ТВ1: tк2", 96912);
            args.Define("ТВ1: tк3", 96913);
            args.Define("ТВ1: ДВ", 96914);
            args.Define("ТВ1: ВП1", 96915);
            args.Define("ТВ1: ВП2", 96916);
            args.Define("ТВ1: Рк1", 96917);
            args.Define("ТВ1: Рк2", 96918);
            args.Define("ТВ1: Рк3", 96919);
            args.Define("ТВ1: КG", 96920);
            args.Define("ТВ1: С1", 96921);
            args.Define("ТВ1: Gв1", 96922);
            args.Define("ТВ1: Gн1", 96923);
            args.Define("ТВ1: Gк1", 96924);
            args.Define("ТВ1: С2", 96925);
            args.Define("ТВ1: Gв2", 96926);
            args.Define("ТВ1: Gн2", 96927);
            args.Define("ТВ1: Gк2", 96928);
            args.Define("ТВ1: С3", 96929);
            args.Define("ТВ1: Gв3", 96930);
            args.Define("ТВ1: Gн3", 96931);
            args.Define("ТВ1: Gк3", 96932);
            args.Define("ТВ1: ПС", 96933);
            args.Define("ТВ1: ПМ", 96934);

            // The system 2 block repeats the same labels with IDs 28 higher, for example "КВ" is
            // 96907 for ТВ1 and 96935 for ТВ2; its scheme ID is 72003.
            args.Define("ТВ2: СП", 72003);
            args.Define("ТВ2: КВ", 96935);
            args.Define("ТВ2: tx", 96936);
            args.Define("ТВ2: Рх", 96937);
            args.Define("ТВ2: ТС", 96938);
            args.Define("ТВ2: tк1", 96939);
            args.Define("ТВ2: tк2", 96940);
            args.Define("ТВ2: tк3", 96941);
            args.Define("ТВ2: ДВ", 96942);
            args.Define("ТВ2: ВП1", 96943);
            args.Define("ТВ2: ВП2", 96944);
            args.Define("ТВ2: Рк1", 96945);
            args.Define("ТВ2: Рк2", 96946);
            args.Define("ТВ2: Рк3", 96947);
            args.Define("ТВ2: КG", 96948);
            args.Define("ТВ2: С1", 96949);
            args.Define("ТВ2: Gв1", 96950);
            args.Define("ТВ2: Gн1", 96951);
            args.Define("ТВ2: Gк1", 96952);
            args.Define("ТВ2: С2", 96953);
            args.Define("ТВ2: Gв2", 96954);
            args.Define("ТВ2: Gн2", 96955);
            args.Define("ТВ2: Gк2", 96956);
            args.Define("ТВ2: С3", 96957);
            args.Define("ТВ2: Gв3", 96958);
            args.Define("ТВ2: Gн3", 96959);
            args.Define("ТВ2: Gк3", 96960);
            args.Define("ТВ2: ПС", 96961);
            args.Define("ТВ2: ПМ", 96962);

        }
    }
}
