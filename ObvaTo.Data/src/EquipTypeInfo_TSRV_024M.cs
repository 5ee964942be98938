/*
 * Describes one multi-system heat calculator to the data layer and supplies the device-specific
 * hooks the base class calls. The constructor fills the shared registries (settings, measure
 * systems, channels, parameters, event groups and archive tables), and every override afterwards
 * looks those entries up by name or register number, so the names built here and there must stay
 * in step. Settings replies are read and then validated. Time-keyed archive tables get their field
 * layout from flags chosen per table number. A packed scheme/status word is split in presented
 * rows, and status bits become events. Value lists, decoders and named registers are supplied for
 * settings export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о вычислителе ТСРВ-024M
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_024M : EquipTypeInfoGallezaModbus
    {
        #region Методы внутренние

        /// <summary>
        /// Sets up the whole type description in a fixed order. Systems, channels and their
        /// parameters are defined before the event groups and tables that refer to them by name or
        /// by Tables[...] lookup. The unnumbered blocks above the settings fill two read-only maps
        /// keyed by 4 and 3: registers that are read again, and inclusive register ranges marked as
        /// absent.
        /// </summary>
        internal EquipTypeInfo_TSRV_024M(EquipTypeInfoSettings settings) : base(settings)
        {
            // Params and Archives are combined as flags, so the type declares both current
            // readings and archive tables; journals are also defined further down as index-keyed
            // tables.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = "Tsrv024M.dll";
            // ASDV is allowed for every connection case, while Ethernet_TFTP is registered only
            // for the AsAlone case.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            this.AllowProtocolMerge = true;
            this.DataBufferSize = 172;

            //перечитываемые регистры
            this.Group4Registers = new ReadOnlyDictionary<int, int[]>(
                    new Dictionary<int, int[]>
                    {
                        {4,
                        new int[]
                        {
                            49260, 49264, 49268, 49272, 49276, 49280, 49284, 49288, 49292, 49326,
                            49330, 49342, 49346, 49350, 49366, 49370, 49374, 49390, 49394 ,49398,
                            49716, 49720, 49724, 49776, 49780, 49784, 49836, 49840, 49844, 49896,
                            49900, 49904, 49956, 49960, 49964, 50016, 50020, 50024, 50076, 50080,
                            50084, 50136, 50140, 50144, 50196, 50200, 50204, 50256, 50260, 50264,
                            50316, 50320, 50324, 50376, 50380, 50384
                        }},
                        {3,
                        new int[]
                        {
                            49728, 49732, 49736, 49740, 49744, 49748, 49752, 49756
                        }}
                    });

            //отсутствующие регистры
            this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
                    new Dictionary<int, Range<int>[]>
                    {
                        {3,
                        new Range<int>[]
                        {
                            new Range<int>(3, 5), new Range<int>(65, 65), new Range<int>(195, 241), new Range<int>(281, 281),
                            new Range<int>(283, 283), new Range<int>(285, 285), new Range<int>(290, 290), new Range<int>(292,  292),
                            new Range<int>(294, 294), new Range<int>(299, 299), new Range<int>(301, 301), new Range<int>(303, 303),
                            new Range<int>(308, 308), new Range<int>(310, 310), new Range<int>(312, 312), new Range<int>(317, 317),
                            new Range<int>(319, 319), new Range<int>(321, 321), new Range<int>(326, 326), new Range<int>(328, 328),
                            new Range<int>(330, 330), new Range<int>(335, 335), new Range<int>(337, 337), new Range<int>(339, 339),
                            new Range<int>(344, 344), new Range<int>(346, 346), new Range<int>(348, 348), new Range<int>(353, 353),
                            new Range<int>(355, 355), new Range<int>(357, 357), new Range<int>(362, 362), new Range<int>(364, 364),
                            new Range<int>(366, 366), new Range<int>(371, 371), new Range<int>(373, 373), new Range<int>(375, 375),
                            new Range<int>(381, 381), new Range<int>(383, 383), new Range<int>(385, 396), new Range<int>(499, 622),
                            new Range<int>(628, 628), new Range<int>(632, 634), new Range<int>(647, 16383), new Range<int>(16385,32767),
                            new Range<int>(32770, 32801), new Range<int>(32804, 49759), new Range<int>(49766, 49829), new Range<int>(49932, 50189),
                            new Range<int>(50192, 50209), new Range<int>(50258, 50281),
                        }},
                        {4,
                        new Range<int>[]
                        {
                            new Range<int>(1, 67), new Range<int>(72, 16422), new Range<int>(16424, 32789), new Range<int>(32800, 32803),
                            new Range<int>(32814, 32817), new Range<int>(32828, 32873), new Range<int>(32880, 49211), new Range<int>(49296, 49325),
                            new Range<int>(49334, 49341), new Range<int>(49354, 49365), new Range<int>(49378, 49389), new Range<int>(49402, 49419),
                            new Range<int>(49438, 49443), new Range<int>(49462, 49467), new Range<int>(49486, 49491), new Range<int>(49510, 49515),
                            new Range<int>(49534, 49539), new Range<int>(49558, 49563), new Range<int>(49582, 49587), new Range<int>(49606, 49611),
                            new Range<int>(49630, 49635), new Range<int>(49654, 49659), new Range<int>(49678, 49683), new Range<int>(49702, 49715),
                            new Range<int>(49728, 49775), new Range<int>(49788, 49835), new Range<int>(49848, 49895), new Range<int>(49908, 49955),
                            new Range<int>(49968, 50015), new Range<int>(50028, 50075), new Range<int>(50088, 50135), new Range<int>(50148, 50195),
                            new Range<int>(50208, 50255), new Range<int>(50268, 50315), new Range<int>(50328, 50375), new Range<int>(50388, 50859),
                        }}
                    });

            //параметры прибора
            this.DefineSettings(new EquipSettingParam(50082, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("Galleza 76.30.03.00", "76.30.03/08.xx");
            // The serial number is read into the settings, but OnProcessEquipSettingResponses
            // stores it in TempData rather than in the main settings indexer.
            this.DefineSettings(new EquipSettingParam(50094, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // List keys are the 1-based codes stored after reading. OnProcessEquipSettingResponses
            // adds 1 to the raw register value, so a raw 0 becomes 1 and maps to "Гкал", and a raw
            // 2 becomes 3 and maps to "МВт*ч".
            EquipSettingParam heatUnits = this.DefineSettings(new EquipSettingParam(50089, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
            heatUnits.values.Add("1", "Гкал");
            heatUnits.values.Add("2", "ГДж");
            heatUnits.values.Add("3", "МВт*ч");
            // Same 1-based keying as the heat units: the raw register value plus one picks the
            // entry, so raw 1 becomes key "2", "ГДж/ч".
            EquipSettingParam powerUnits = this.DefineSettings(new EquipSettingParam(50090, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            powerUnits.values.Add("1", "Гкал/ч");
            powerUnits.values.Add("2", "ГДж/ч");
            powerUnits.values.Add("3", "МВт");
            // Only two volume units exist, so after the +1 shift the valid stored codes are 1 and
            // 2; OnCheckEquipSettings only rejects codes below 1 and does not check the upper end.
            EquipSettingParam volumeUnits = this.DefineSettings(new EquipSettingParam(50091, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            volumeUnits.values.Add("1", "м3");
            volumeUnits.values.Add("2", "л");
            // Pressure unit codes follow the same raw+1 scheme; a raw 0 is stored as 1, "МПа".
            EquipSettingParam pressureUnits = this.DefineSettings(new EquipSettingParam(50092, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            pressureUnits.values.Add("1", "МПа");
            pressureUnits.values.Add("2", "кгс/см2");
            pressureUnits.values.Add("3", "бар");
            // Flow unit codes follow the same raw+1 scheme with two entries.
            EquipSettingParam expenseUnits = this.DefineSettings(new EquipSettingParam(50093, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            expenseUnits.values.Add("1", "м3/ч");
            expenseUnits.values.Add("2", "л/мин");
            // The contract hour is written to settings index 6 without the +1 shift, and
            // OnCheckEquipSettings accepts 0 to 23 for it.
            this.DefineSettings(new EquipSettingParam(49503, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Контрактный час"));
            // The contract day goes to settings index 7 unshifted, and OnCheckEquipSettings
            // accepts only 1 to 28, so a stored 29 raises NoSettings.
            this.DefineSettings(new EquipSettingParam(49504, EquipSettingParamPurposeEnum.Equip, null, "UnitCode7", "Контрактный день"));
            // The settings checksum is marked ReadOnly. Register 59301 is also defined below as
            // the "КС" measure parameter and as the "КС" database parameter, so the three entries
            // share one register.
            this.DefineSettings(new EquipSettingParam(59301, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;

            // The flags combined here are the system kinds this device can take part in; the
            // channel constructor below lists the matching channel kinds.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Device time is a measure parameter that carries both the read role (DateTime) and
            // the write role (SetDateTime) on the same register.
            this.DefineMeasureParam(new MeasureParam("Time", 50095, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            // The contract hour and day registers 49503/49504 are defined twice, as settings above
            // and as measure parameters here, so they can be read either way.
            this.DefineMeasureParam(new MeasureParam("ContractTime", 49503, CommonParamEnum.ContractTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 49504, CommonParamEnum.ContractDay));
            this.DefineMeasureParam(new MeasureParam("КС", 59301, CommonParamEnum.CrcSettings));
            // The outside temperature is defined once, with no system. OnDefineTable looks it up
            // by the exact name "tнв" for the summary tables.
            this.DefineMeasureParam(new MeasureParam("tнв", 50286, CommonParamEnum.TemperatureOutside));
            // Each per-system array holds one register per system and is indexed with i - 1 in the
            // loop below. For example, system 2 takes param_Tnar2[1] = 50292 for "Tнар2".
            int[] param_Tnar2 = new int[] {50287, 50292, 50297 };
            int[] param_NS2 = new int[] { 50302, 50303, 50304 };
            // Cold-water temperature and pressure registers for the three systems sit in the
            // 118800+ range, unlike the 50xxx registers beside them.
            int[] param_tHV2 = new int[] { 118815, 118816, 118817 };
            int[] param_PHV2 = new int[] { 118806, 118807, 118808 };
            int[] param_tVU2 = new int[] { 50127, 50128, 50129 };
            int[] param_PVU2 = new int[] { 50130, 50131, 50132 };
            int[] param_Wts2 = new int[] { 50232, 50235, 50238 };
            int[] param_Wgv2 = new int[] { 50233, 50236, 50239 };
            int[] param_Mts2 = new int[] { 50234, 50237, 50240 };
            int[] param_Tpit2 = new int[] { 50289, 50294, 50299 };
            int[] param_Tt2 = new int[] { 50290, 50295, 50300 };
            int[] param_Tstop2 = new int[] { 50291, 50296, 50301 };
            // The jagged arrays are indexed [system - 1][channel - 1]. For example, "W23" (system
            // 2, channel 3) takes txW2[1][2] = 50259, and "M23" takes txM2[1][2] = 50260.
            int[][] txW2 = new int[][] { new int[] { 50241, 50244, 50247, 50250 }, new int[] { 50253, 50256, 50259, 50262 }, new int[] { 50265, 50268, 50271, 50274 } };
            int[][] txM2 = new int[][] { new int[] { 50242, 50245, 50248, 50251 }, new int[] { 50254, 50257, 50260, 50263 }, new int[] { 50266, 50269, 50272, 50275 } };
            int[][] txV2 = new int[][] { new int[] { 50243, 50246, 50249, 50252 }, new int[] { 50255, 50258, 50261, 50264 }, new int[] { 50267, 50270, 50273, 50276 } };
            // Mass flow registers step by 6 across channels and by 24 across systems, while the
            // other channel arrays step by 3 or 1.
            int[][] txQ2 = new int[][] { new int[] { 56582, 56588, 56594, 56600 }, new int[] { 56606, 56612, 56618, 56624 }, new int[] { 56630, 56636, 56642, 56648 } };
            // Channel temperature, pressure and volume-flow registers run in consecutive blocks of
            // four per system, for example 59350–59353 for the temperatures of system 1.
            int[][] tt2 = new int[][] { new int[] { 59350, 59351, 59352, 59353 }, new int[] { 59354, 59355, 59356, 59357 }, new int[] { 59358, 59359, 59360, 59361 } };
            int[][] txP2 = new int[][] { new int[] { 59338, 59339, 59340, 59341 }, new int[] { 59342, 59343, 59344, 59345 }, new int[] { 59346, 59347, 59348, 59349 } };
            int[][] tF2 = new int[][] { new int[] { 59362, 59363, 59364, 59365 }, new int[] { 59366, 59367, 59368, 59369 }, new int[] { 59370, 59371, 59372, 59373 } };
            // These arrays serve the standalone loop further down: nine temperature and nine
            // volume-flow registers, but only six pressure registers.
            int[] paramsTKan2 = new int[] { 50203, 50204, 50205, 50206, 50207, 50208, 50209, 50210, 50211 };
            int[] paramsPKan2 = new int[] { 50197, 50198, 50199, 50200, 50201, 50202 };
            int[] paramsFKan2 = new int[] { 50212, 50213, 50214, 50215, 50216, 50217, 50218, 50219, 50220 };
            // A single channel group, number 1, holds the channels of all three systems. Channel
            // numbers restart at 1 for each system, so a channel is told apart by its system.
            MeasureChannelGroup gr = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
            this.DefineMeasureChannelGroup(gr);//группа каналов
            // Systems are numbered 1 to 3. OnGetEquipEvents later finds a system by this Number
            // after parsing it from an event group name such as "Стат2".
            for (int i = 1; i <= 3; i++)
            {//система
                MeasureSystem sys = new MeasureSystem(i, $"ТС{i}");
                this.DefineMeasureSystem(sys);
                // Operating time uses a parameter group rather than a single common parameter,
                // like the other idle-time entries that pass a CommonParamGroupEnum.
                this.DefineMeasureParam(new MeasureParam(sys, $"Tнар{i}", param_Tnar2[i - 1], CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tпит{i}", param_Tpit2[i - 1], CommonParamEnum.TimeIdlePowerLack));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tот{i}", param_Tt2[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tнс{i}", param_Tstop2[i - 1], CommonParamGroupEnum.TimeIdleStatusWord));
                // "Tреж" and the "Tкнс" entries below have no register number. They exist so
                // archive fields in OnDefineTable can bind to them by name.
                this.DefineMeasureParam(new MeasureParam(sys, $"Tреж{i}", CommonParamEnum.TimeIdleWorkOutRegim));
                // Only the suffixes 1, 2, 13, 14, 26 and 29 are defined, giving names like
                // "Tкнс1_1" and "Tкнс3_29". OnDefineTable probes suffixes 0 to 31 with
                // TryGetValue, and every other suffix yields a field with a null parameter.
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{1}", CommonParamGroupEnum.TimeGMoreGmax));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{2}", CommonParamGroupEnum.TimeGLessGmin));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{13}", CommonParamEnum.TimeGMoreGmaxGVS));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{14}", CommonParamEnum.TimeGLessGminGVS));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{26}", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tкнс{i}_{29}", CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS));
                // "СП" and "Стат" carry no register. In archives both come from the single
                // "СП_Стат" field, which OnMakePresentRowEnd splits into the low 4 bits and bits 4
                // to 15.
                this.DefineMeasureParam(new MeasureParam(sys, $"СП{i}", CommonParamEnum.SchemeConsumption));
                this.DefineMeasureParam(new MeasureParam(sys, $"Стат{i}", CommonParamEnum.StatusWord));
                // "НС" is read from a register and flagged as a binary-format status word. It and
                // "Стат" are the two parameters each system's event groups hang on.
                this.DefineMeasureParam(new MeasureParam(sys, $"НС{i}", param_NS2[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                this.DefineMeasureParam(new MeasureParam(sys, $"tхв{i}", param_tHV2[i - 1], CommonParamEnum.TemperatureColdWater));
                this.DefineMeasureParam(new MeasureParam(sys, $"Pхв{i}", param_PHV2[i - 1], CommonParamEnum.PressureColdWater));
                // The remote cold-water temperature and pressure map to Set... common parameters,
                // not the plain reading kinds used for tхв/Pхв just above.
                this.DefineMeasureParam(new MeasureParam(sys, $"tхв.удал{i}", param_tVU2[i - 1], CommonParamEnum.SetDataTemperatureColdWater));
                this.DefineMeasureParam(new MeasureParam(sys, $"Pхв.удал{i}", param_PVU2[i - 1], CommonParamEnum.SetDataPressureColdWater));
                // Per-system energy and mass totals: heating energy uses a parameter group, and
                // hot-water energy a single common parameter.
                this.DefineMeasureParam(new MeasureParam(sys, $"Wтс{i}", param_Wts2[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                this.DefineMeasureParam(new MeasureParam(sys, $"Wгв{i}", param_Wgv2[i - 1], CommonParamEnum.ThermalEnergyConsumedGVS));
                this.DefineMeasureParam(new MeasureParam(sys, $"Mтс{i}", param_Mts2[i - 1], CommonParamGroupEnum.WeightConsumed));

                // Four channels per system. OnGetEquipEvents relies on each system having exactly
                // channels 1 to 4 when it indexes msCs[1]..msCs[4].
                for (int j = 1; j <= 4; j++)
                {//канал
                    // The listed scheme channel types are the roles this channel may be given.
                    // Heating supply/return/reverse, hot water supply/return, refill, cold water
                    // and the STV kind are all allowed.
                    MeasureChannel ch = new MeasureChannel(gr, j, $"Канал {j}", sys, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    this.DefineMeasureChannel(ch);
                    // Names are concatenated digits, "W" + i + j, so system 2 channel 3 gives
                    // "W23". OnDefineTable rebuilds the same names, and any change in format has
                    // to be made in both places.
                    this.DefineMeasureParam(new MeasureParam(ch, "W" + i + j, txW2[i - 1][j - 1], CommonParamEnum.ThermalEnergy));
                    this.DefineMeasureParam(new MeasureParam(ch, "M" + i + j, txM2[i - 1][j - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(ch, "V" + i + j, txV2[i - 1][j - 1], CommonParamEnum.Volume));
                    // Average temperature "tвз" has no register. OnDefineTable still binds an
                    // archive field to it, scaled by 1/100.
                    this.DefineMeasureParam(new MeasureParam(ch, "tвз" + i + j, CommonParamEnum.TemperatureAverage));
                    this.DefineMeasureParam(new MeasureParam(ch, "t" + i + j, tt2[i - 1][j - 1], CommonParamEnum.Temperature));
                    this.DefineMeasureParam(new MeasureParam(ch, "P" + i + j, txP2[i - 1][j - 1], CommonParamEnum.Pressure));
                    this.DefineMeasureParam(new MeasureParam(ch, "Q" + i + j, txQ2[i - 1][j - 1], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(ch, "F" + i + j, tF2[i - 1][j - 1], CommonParamEnum.ExpenseVolume));
                }
            }
            // Nine standalone sensor inputs are defined without a system or channel. Their names
            // use one digit ("t1".."t9"), so they never collide with the two-digit per-channel
            // names such as "t11".
            for (int i = 1; i <= 9; i++)
            {//канал
                this.DefineMeasureParam(new MeasureParam($"t" + i, paramsTKan2[i - 1], CommonParamEnum.Temperature));
                // Pressure is added only for inputs 1 to 6 because paramsPKan2 has six entries; i
                // = 7 would index past its end.
                if (i <= 6) this.DefineMeasureParam(new MeasureParam($"P" + i, paramsPKan2[i - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam($"F" + i, paramsFKan2[i - 1], CommonParamEnum.ExpenseVolume));
            }
            //события: 
            //группы событий
            for (int i = 1; i <= 3; i++)
            {//группа событий
                // One pair of event groups per system, attached to the "Стат{i}" and "НС{i}"
                // parameters defined above, so this loop must run after the system loop.
                // OnGetEquipEvents reads the number back out of these group names.
                this.DefineEquipEventGroup(this.MeasureParams[$"Стат{i}"], new EquipEventGroup($"Стат{i}", BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams[$"НС{i}"], new EquipEventGroup($"НС{i}", BitNumberStyleEnum.BitNumber));
            }

            //таблицы
            this.DefineTable(new TableInfo(50083, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 888), null, null);
            // The day table gets this.Tables[50083] as its second argument, so the hour table must
            // be defined first. No other table gets a table reference.
            this.DefineTable(new TableInfo(50084, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 888), this.Tables[50083], null);
            // The month table differs from the hour and day tables only in archive type and
            // capacity, 48 instead of 1440 or 366. OnDefineTable gives it an extra daily-total
            // block through hasUpdate.
            this.DefineTable(new TableInfo(50085, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 888), null, null);
            // Three tables with a one-minute span (ArchiveTimeSpan.FromTimes(0, 1, 0)) and a
            // capacity of 1536 * 30 = 46080 records each. OnDefineTable treats 118800, 118801 and
            // 118802 as the per-system tables for systems 1, 2 and 3.
            this.DefineTable(new TableInfo(118800, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 1536 * 30, 0), null, null);
            this.DefineTable(new TableInfo(118801, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 1536 * 30, 0), null, null);
            this.DefineTable(new TableInfo(118802, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 1536 * 30, 0), null, null);
            // The Hour tables 50086–50088 (and the Day and Month tables that follow) have zero
            // capacity arguments. OnDefineTable maps each one to a single system, without number
            // suffixes on the field names.
            this.DefineTable(new TableInfo(50086, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 0, 0), null, null);
            this.DefineTable(new TableInfo(50087, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 0, 0), null, null);
            this.DefineTable(new TableInfo(50088, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 0, 0), null, null);
            this.DefineTable(new TableInfo(50096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 0, 0), null, null);
            this.DefineTable(new TableInfo(50097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 0, 0), null, null);
            this.DefineTable(new TableInfo(50098, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 0, 0), null, null);
            this.DefineTable(new TableInfo(50099, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            this.DefineTable(new TableInfo(50100, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            this.DefineTable(new TableInfo(50101, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            // 50102–50104 receive only the summary block (totals, status, outside temperature) in
            // OnDefineTable.
            this.DefineTable(new TableInfo(50102, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 0, 0), null, null);
            this.DefineTable(new TableInfo(50103, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 0, 0), null, null);
            this.DefineTable(new TableInfo(50104, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            // 59276–59278 receive only the Time field and the per-system daily deltas in
            // OnDefineTable.
            this.DefineTable(new TableInfo(59276, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 0, 0), null, null);
            this.DefineTable(new TableInfo(59277, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 0, 0), null, null);
            this.DefineTable(new TableInfo(59278, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            // 69930 receives only the Time field and the hasUpdate daily deltas in OnDefineTable.
            this.DefineTable(new TableInfo(69930, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 0, 0), null, null);
            //таблицы журналов
            this.DefineTable(new TableInfo(50105, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            // The journal tables are keyed by Index, so OnDefineTable, which handles only
            // Time-keyed tables, adds no fields for them.
            this.DefineTable(new TableInfo(50106, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            this.DefineTable(new TableInfo(50107, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            this.DefineTable(new TableInfo(50108, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            this.DefineTable(new TableInfo(50109, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            this.DefineTable(new TableInfo(50110, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            this.DefineTable(new TableInfo(50111, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);

            //расчет длины архивной строки
            this.AlgorithmCalcLengthArchiveRow = 0;
            //длины сегментов по этапам квитирования
            this.StageLengthArray = new int[] { 177, 177, 177, 23, 83, 251 };

            // Version and serial number are both taken with the Modbus algorithm from the position
            // pairs given here; the base class interprets the pairs.
            this.VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            this.VersionPositions = new int[] { 255, 0 };

            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            this.SerialNumberPositions = new int[] { 255, 1 };
        }
        #endregion

        #region Методы переопределенные

        /// <summary>
        /// Returns 0 for supported firmware and -1 otherwise. The first three numeric parts must be
        /// 76, 30 and either 3 or 8. For example, parts [76, 30, 8] give 0, and [76, 30, 5] give
        /// -1.
        /// </summary>
        protected override int OnGetVersionGroup(String version)
        {
            List<int> verPartList = GetVersionParts(version, 2, 3);
            // A null list from GetVersionParts skips the check and returns -1, so the version
            // counts as unsupported.
            if (verPartList != null)
            {
                int k1 = verPartList[0];
                int k2 = verPartList[1];
                int k3 = verPartList[2];
                if (k1 == 76 && k2 == 30 && (k3 == 3 || k3 == 8)) return 0;
            }
            return -1;
        }

        /// <summary>
        /// Builds a flag set starting from Ok and ORs in a reason for each failed check, so several
        /// problems can be reported at once. The version test reuses OnGetVersionGroup on the
        /// Version value that OnProcessEquipSettingResponses stored.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1) ret |= EquipSettingsCheckResultEnum.NoVersion;

            // Unit codes are stored as raw+1, so a valid read is at least 1; any code below 1 sets
            // NoSettings. The upper end is not checked, so a stored 4 for heat units passes.
            if (equipSettings.Units1 < 1 || equipSettings.Units2 < 1 || equipSettings.Units3 < 1
                || equipSettings.Units4 < 1 || equipSettings.Units5 < 1) ret |= EquipSettingsCheckResultEnum.NoSettings;

            // The contract hour must lie in 0..23 and the contract day in 1..28. For example, hour
            // 24 or day 0 each add NoSettings.
            if (equipSettings[6] < 0 || equipSettings[6] > 23) ret |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[7] < 1 || equipSettings[7] > 28) ret |= EquipSettingsCheckResultEnum.NoSettings;

            return ret;
        }

        /// <summary>
        /// Turns each reply into a settings value by matching its ParamId. Replies whose ParamId is
        /// not listed are ignored. Only the first parsed value is used, and the int.Parse cases
        /// throw if that value is not an integer.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData response = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    // Version and CRC are stored as returned strings under named keys, and the
                    // serial number goes into TempData.
                    case 50082: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    case 50094: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                    // Unit codes are shifted up by one so they match the 1-based list keys in the
                    // constructor and pass the >= 1 check. Raw 0 becomes 1.
                    case 50089: esProcessInfo.EquipSettingsInfo[1] = int.Parse(response.Values[0]) + 1; break;
                    case 50090: esProcessInfo.EquipSettingsInfo[2] = int.Parse(response.Values[0]) + 1; break;
                    case 50091: esProcessInfo.EquipSettingsInfo[3] = int.Parse(response.Values[0]) + 1; break;
                    case 50092: esProcessInfo.EquipSettingsInfo[4] = int.Parse(response.Values[0]) + 1; break;
                    case 50093: esProcessInfo.EquipSettingsInfo[5] = int.Parse(response.Values[0]) + 1; break;
                    // Contract hour and day are stored without a shift, matching the 0..23 and
                    // 1..28 ranges checked in OnCheckEquipSettings.
                    case 49503: esProcessInfo.EquipSettingsInfo[6] = int.Parse(response.Values[0]); break;
                    case 49504: esProcessInfo.EquipSettingsInfo[7] = int.Parse(response.Values[0]); break;
                    case 59301: esProcessInfo.EquipSettingsInfo["CrcSettings"] = response.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Chooses field blocks for each Time-keyed table from its ParamId, then appends them in a
        /// fixed order: Time first, then the summary, per-system, daily-current and update blocks.
        /// Index-keyed journal tables and any Time table not in the switch get no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.KeyType == TableKeyTypeEnum.Time)
            {
                // Each flag turns on one block of fields. sysStart..sysEnd limits which systems
                // the per-system block covers, and hakFullDate adds system suffixes and extra
                // Time_N fields.
                Boolean hakFullDate = false, hakSumC = false, hakMFCurrent = false, hakMFCurrent_addition = false, hasUpdate = false;
                Int32 sysStart = 0, sysEnd = 0;
                switch (args.Table.ParamId)
                {
                    // Hour and day tables turn on every block except the update deltas and cover
                    // systems 1 to 3, so field names carry the system number, such as "Wтс2".
                    case 50083:
                    case 50084: hakFullDate = hakSumC = hakMFCurrent = hakMFCurrent_addition = true; sysStart = 1; sysEnd = 3; break;
                    // The month table is the only one with both the full per-system block and the
                    // daily update deltas.
                    case 50085: hakFullDate = hakSumC = hakMFCurrent = hakMFCurrent_addition = hasUpdate = true; sysStart = 1; sysEnd = 3; break;
                    // sysStart and sysEnd stay 0 here, but hakMFCurrent_addition is off, so the
                    // per-system loop is never reached.
                    case 69930: hasUpdate = true; break;
                    case 50102:
                    case 50103:
                    case 50104: hakSumC = true; break;
                    case 59276:
                    case 59277:
                    case 59278: hakMFCurrent = true; break;
                    // One hour, day, month and minute table per system. sysStart = sysEnd = 1
                    // gives a single pass, and hakFullDate is false, so names have no suffix, such
                    // as "Wтс".
                    case 50086:
                    case 50096:
                    case 50099:
                    case 118800: hakMFCurrent_addition = true; sysStart = sysEnd = 1; break;
                    case 50087:
                    case 50097:
                    case 50100:
                    case 118801: hakMFCurrent_addition = true; sysStart = sysEnd = 2; break;
                    case 50088:
                    case 50098:
                    case 50101:
                    case 118802: hakMFCurrent_addition = true; sysStart = sysEnd = 3; break;
                }
                // A table that matched any case gets a leading "Time" field. A Time-keyed table
                // outside the switch leaves every flag false and ends up with no fields at all.
                if (hakFullDate || hakSumC || hakMFCurrent || hakMFCurrent_addition || hasUpdate)
                {//в архиве присутствует время
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));//время (дата/время)
                    if (hakSumC)
                    {
                        // Totals across all systems are declared through DefineMakeTotal instead
                        // of Fields.Add, like the per-system counters later on.
                        args.DefineMakeTotal(new TableFieldInfo("Wсум", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));//тепловая энергия суммарно по всем теплосистемам
                        args.DefineMakeTotal(new TableFieldInfo("Mсум", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));//масса суммарно по всем теплосистемам
                        args.Fields.Add(new TableFieldInfo("Статус", TableFieldDataType.Double)); //слово состояния ТСРВ
                        // The outside temperature is divided by 100, so a raw 1234 is shown as
                        // 12.34 °C. Channel temperatures use the same scaling.
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tнв"], "tнв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                    }
                    if (hakMFCurrent_addition)
                    {
                        for (int sI = sysStart; sI <= sysEnd; sI++)
                        {
                            // indS is the system number only in full-date tables. Hour table,
                            // system 2: "Tнар2", "W23". Per-system table 50087: "Tнар", "W3".
                            String indS = hakFullDate ? sI.ToString() : String.Empty;
                            // Each system in a full-date table gets its own timestamp field,
                            // Time_1 to Time_3, flagged IsNoEquipDataSkip. Time_4 and Time_5 are
                            // used by later blocks.
                            if (hakFullDate) args.Fields.Add(new TableFieldInfo("Time_" + indS, TableFieldDataType.DateTime) { IsNoEquipDataSkip = true });//время (дата/время) полное
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Tнар{sI}"], "Tнар" + indS, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//суммарное время работы (наработки)
                            // Idle-time fields are numbered 1 to 4 after the system suffix. For
                            // example, "Tпр21" is power-loss idle time of system 2 in the hour
                            // table, and "Tпр1" is the same thing in a per-system table.
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Tпит{sI}"], "Tпр" + indS + "1", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//время простоя по питанию
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Tот{sI}"], "Tпр" + indS + "2", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//время простоя по параметрам
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Tнс{sI}"], "Tпр" + indS + "3", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//время простоя по НС
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Tреж{sI}"], "Tпр" + indS + "4", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//время простоя по режимам
                            // The underscore separates the system and violation numbers only in
                            // full-date tables, giving "Tкнс2_13" there and "Tкнс13" in per-system
                            // tables.
                            String indSU = hakFullDate ? "_" : String.Empty;
                            // All 32 violation counters get a field even when no parameter exists.
                            // TryGetValue leaves mp null for suffixes other than 1, 2, 13, 14, 26
                            // and 29, and the field is still added.
                            for (Int32 eI = 0; eI <= 31; eI++)
                            {//суммарное время из-за нарушений измерений
                                MeasureParam mp = null;
                                this.MeasureParams.TryGetValue($"Tкнс{sI}_{eI}", out mp);
                                args.DefineMakeTotal(new TableFieldInfo(mp, "Tкнс" + indS + indSU + eI, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));//суммарное время из-за нарушений измерений
                            }
                            // "СП_Стат" holds the packed word read from the device. The "СП" and
                            // "Стат" fields after it take their values from it in
                            // OnMakePresentRowEnd, which finds it by the "СП_Стат" prefix.
                            args.Fields.Add(new TableFieldInfo("СП_Стат" + indS, TableFieldDataType.UInt32, TableFieldDataType.None));
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams[$"СП{sI}"], "СП" + indS, TableFieldDataType.None, TableFieldDataType.UInt32));//схема потребления
                            // Status and error words are declared as event pairs, so archived
                            // values feed the "Стат"/"НС" event groups set up in the constructor.
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams[$"Стат{sI}"], "Стат" + indS, TableFieldDataType.None, TableFieldDataType.UInt32));//код события ☞Стат<N>
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams[$"НС{sI}"], "НС" + indS, TableFieldDataType.UInt32));//код события ☞НС<N>
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Wтс{sI}"], "Wтс" + indS, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));//тепловая энергия теплосистемы
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Wгв{sI}"], "Wгв" + indS, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));//тепловая энергия ГВС теплосистемы
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[$"Mтс{sI}"], "Mтс" + indS, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));//масса теплосистемы
                            // Channel fields are keyed by system and channel ("W" + sI + cI),
                            // while field names use indS + cI. For example, system 3 channel 2
                            // reads "W32" and is named "W32" in full-date tables or "W2" in
                            // per-system tables.
                            for (Int32 cI = 1; cI <= 4; cI++)
                            {//канал
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W" + sI + cI], "W" + indS + cI, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));//тепловая энергия канала
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M" + sI + cI], "M" + indS + cI, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));//масса
                                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V" + sI + cI], "V" + indS + cI, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));//объем
                                args.Fields.Add(new TableFieldInfo(this.MeasureParams["tвз" + sI + cI], "tвз" + indS + cI, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                                args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + sI + cI], "t" + indS + cI, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));//температура
                                // Pressure is divided by the inherited ZeroValue_1_000 constant
                                // instead of a literal, unlike the /100 temperatures.
                                args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + sI + cI], "P" + indS + cI, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));//давление
                            }
                            args.Fields.Add(new TableFieldInfo(this.MeasureParams[$"tхв{sI}"], "tхв" + indS, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                        }
                    }
                    // Adds daily deltas of energy, mass and hot-water energy for all three systems
                    // in every table that has this flag. Names always carry the system number,
                    // such as "Wтс1итог", and the zero value passed is ZeroValue_Int32.
                    if (hakMFCurrent)
                    {
                        if (hakFullDate) args.Fields.Add(new TableFieldInfo("Time_4", TableFieldDataType.DateTime) { IsNoEquipDataSkip = true });//время (дата/время) полное
                        for (Int32 i = 1; i <= 3; i++)
                        {//вычислить сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Wтс{i}"], "Wтс" + i + "итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), ZeroValue_Int32);//тепловая энергия теплосистемы итог за сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Mтс{i}"], "Mтс" + i + "итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);//масса теплосистемы итог за сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Wгв{i}"], "Wгв" + i + "итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), ZeroValue_Int32);//тепловая энергия ГВС теплосистемы итог за сутки
                        }
                    }
                    // The update block adds daily deltas of times (in seconds here, unlike the
                    // minute totals above) and of per-channel mass and volume. In the month table
                    // the names gain "_", such as "M11_итог", while 69930 uses "M11итог".
                    if (hasUpdate)
                    {
                        if (hakFullDate) args.Fields.Add(new TableFieldInfo("Time_5", TableFieldDataType.DateTime) { IsNoEquipDataSkip = true });//время (дата/время) полное
                        String indSU = hakFullDate ? "_" : String.Empty;
                        for (Int32 i = 1; i <= 3; i++)
                        {//вычислить сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Tнар{i}"], "Tнар" + i + indSU + "итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_Int32);//Текущее время работы  итог за сутки
                            // The sensor-failure idle time is read from "Tот{i}" but named "Tдат"
                            // in this block, whereas the per-system block calls it "Tпр" + "2".
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Tот{i}"], "Tдат" + i + indSU + "итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_Int32);//Простой из-за отказа датчиков итог за сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Tнс{i}"], "TНС" + i + indSU + "итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_Int32);//Простой из-за нарушения НС     итог за сутки
                            args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[$"Tпит{i}"], "Tпит" + i + indSU + "итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_Int32);//Простой из-за отключения питания итог за сутки
                            for (Int32 j = 1; j <= 4; j++)
                            {//каналы масса, объем итог за сутки
                                args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M" + i + j], "M" + i + j + indSU + "итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);//масса
                                args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i + j], "V" + i + j + indSU + "итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);//объем
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Splits each packed "СП_Стат" value in a presented row. The suffix after the 7-character
        /// prefix picks the matching "СП"/"Стат" fields. For 0x1235, "СП" gets 0x5 and "Стат" gets
        /// 0x1230, and a null source sets both to null.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            foreach (PresentField fi in args.Fields.Values.Where((it) => it.Field.Name.StartsWith("СП_Стат")))
            {
                // Remove(0, 7) drops "СП_Стат", leaving "2" for "СП_Стат2" or an empty string in
                // per-system tables, where the targets are plain "СП" and "Стат".
                String ind = fi.Field.Name.Remove(0, 7);
                if (fi.Value == null) { args.Fields[String.Format("СП{0}", ind)].Value = null; args.Fields[String.Format("Стат{0}", ind)].Value = null; }
                else
                {
                    args.Fields[String.Format("СП{0}", ind)].Value = Convert.ToUInt32(fi.Value) & 0xF;
                    args.Fields[String.Format("Стат{0}", ind)].Value = Convert.ToUInt32(fi.Value) & 0xFFF0;
                }
            }
        }
        /// <summary>
        /// Builds event bits only for archived (not current) "Стат" values of type UInt32. The low
        /// 4 bits, which carry the scheme code, are cleared so they never show as events. For
        /// 0x1235 the mask gives 0x1230, so bits 4, 5, 9 and 12 are set. Every other case returns
        /// null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, Boolean isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (!isCurrentValue && equipEventGroup.Name.StartsWith("Стат") && val is UInt32)
            {//события : слово состояния
                UInt32 vsw = (UInt32)val & 0xFFF0;
                // BitConverter.GetBytes gives the four bytes of the masked word, and BitArray
                // numbers bits from the lowest bit of the first byte. On a little-endian machine
                // bit n of the array equals bit n of the value.
                return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new System.Collections.BitArray(BitConverter.GetBytes(vsw))));
            }
            return null;
        }
        /// <summary>
        /// Defines event texts and meanings for the "Стат" and "НС" groups. The system number is
        /// parsed from the group name after the prefix, so "Стат2" and "НС2" both give system 2.
        /// That system and its channels, keyed by number, are then used as the subjects of the
        /// events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Стат") || args.EquipEventGroup.Name.StartsWith("НС"))
            {//события
                Int32 sysNumber = args.EquipEventGroup.Name.StartsWith("Стат") ? Int32.Parse(args.EquipEventGroup.Name.Remove(0, 4)) : Int32.Parse(args.EquipEventGroup.Name.Remove(0, 2));
                // First throws when no system has the parsed number. The constructor defines
                // systems 1 to 3 and names the groups to match.
                MeasureSystem ms = this.MeasureSystems.First((c) => c.Number == sysNumber);
                Dictionary<Int32, MeasureChannel> msCs = ms.Channels.ToDictionary((c) => c.Number);
                if (args.EquipEventGroup.Name.StartsWith("Стат"))
                {
                    // Status bits 4 to 15 are defined here except bit 7. Bits 0 to 3 hold the
                    // scheme code and are masked off in OnGetEquipGroupValues.
                    args.DefineEquipEvent(4, "Запрет работы теплосистемы");
                    args.DefineEquipEvent(5, "Запрет счета по теплосистеме, останов либо программный, либо по реверсу");
                    args.DefineEquipEvent(6, "Неверная конфигурация по теплосистеме").DefineMeaning(CommonEventTypeEnum.Failure_System, ms);
                    args.DefineEquipEvent(8, "Состояние сигнала СИГНАЛИЗАЦИЯ 1");
                    args.DefineEquipEvent(9, "Состояние сигнала СИГНАЛИЗАЦИЯ 2");
                    args.DefineEquipEvent(10, "Состояние сигнала СИГНАЛИЗАЦИЯ 3");
                    args.DefineEquipEvent(11, "Состояние сигнала переключения по реверсу зафиксировано");
                    args.DefineEquipEvent(12, "Останов счета по теплосистеме при срабатывании НС с реакцией - \"Останов ТС\"");
                    args.DefineEquipEvent(13, "Переход на договор по теплосистеме при срабатывании НС с реакцией - \"переход на договор\"");
                    args.DefineEquipEvent(14, "Останов тепла при срабатывании НС с реакцией - \"Останов  тепла\" в пользовательской схеме");
                    args.DefineEquipEvent(15, "Останов ГВС при срабатывании НС с реакцией - \"Останов  ГВС\" в пользовательской схеме");
                }
                else
                if (args.EquipEventGroup.Name.StartsWith("НС"))
                {
                    // Bit 0 of the error word marks a power failure and carries no channel.
                    args.DefineEquipEvent(0, "Сбой по питанию (отказ ЭП)").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                    // Each channel uses six consecutive bits starting at (i - 1) * 6 + 1: channel
                    // 1 uses bits 1–6, channel 4 uses bits 19–24. For example, the channel 3
                    // temperature sensor failure is 2 * 6 + 5 = bit 17.
                    for (Int32 i = 1; i <= 4; i++)
                    {
                        args.DefineEquipEvent((i - 1) * 6 + 1, $"ТР{msCs[i].Number}. Расход больше верхнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, msCs[i]);//"Q" > Qmax
                        args.DefineEquipEvent((i - 1) * 6 + 2, $"ТР{msCs[i].Number}. Расход меньше нижнего предела").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, msCs[i]);//"Q" < Qmin
                        args.DefineEquipEvent((i - 1) * 6 + 3, $"ТР{msCs[i].Number}. Расход меньше или равен отсечке");//(экспорт) "Q" <= Qотс
                        args.DefineEquipEvent((i - 1) * 6 + 4, $"ТР{msCs[i].Number}. Ошибка на линии импульсов объема (отказ ПР)").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, msCs[i]);//(экспорт)отказ ПР
                        args.DefineEquipEvent((i - 1) * 6 + 5, $"ТР{msCs[i].Number}. Отказ датчика температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, msCs[i]);
                        args.DefineEquipEvent((i - 1) * 6 + 6, $"ТР{msCs[i].Number}. Отказ датчика давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, msCs[i]);
                    }
                    // Bits 25 to 30 compare channel pairs: 25 to 27 cover channels 1 and 2, and 28
                    // to 30 cover channels 3 and 4. Only the reverse-flow and
                    // temperature-difference bits get meanings.
                    args.DefineEquipEvent(25, "G2 > Кпр*G1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, msCs[1], msCs[2]);
                    args.DefineEquipEvent(26, "t1 - t2 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, msCs[1], msCs[2]);//Разность температур по ТР1 и ТР2 меньше уставки dt
                    args.DefineEquipEvent(27, "G1 < G2 < Кпр*G1");
                    args.DefineEquipEvent(28, "G4 > Кпр*G3").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, msCs[3], msCs[4]);
                    args.DefineEquipEvent(29, "t3 - t4 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, msCs[3], msCs[4]);//Разность температур по ТР3 и ТР4 меньше уставки dt
                    args.DefineEquipEvent(30, "G3 < G4 < Кпр*G3");
                }
            }
        }
        #endregion

        #region Методы переопределенные при выгрузке настроек
        /// <summary>
        /// Supplies display lists and decoders for device registers during settings export.
        /// args.Define takes one register or several, and a group of registers is given one shared
        /// list through EquipTypeParamInfoEx.DefineValues or one shared converter through
        /// DefineFunc.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Baud-rate choices for register 50114, which OnDefineEquipDatabaseParams exposes as
            // "1: Скорость".
            args.Define(50114).DefineValues(new[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            args.Define(50305).DefineValues(new[] { "Нет", "Да" });

            // Registers in a group often repeat with a fixed stride (here 9 inputs or outputs in a
            // row), and every register in the group gets the same list.
            EquipTypeParamInfoEx.DefineValues(args.Define(49688, 49689), new[] { "Пустой", "Универс.вых.", "Токовый", "Дискретный" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49690, 49691, 49692, 49693, 49694, 49695, 49696, 49697, 49698), new[] { "Отключен", "Логический", "Отключен", "Частотный", "Отсутствует" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49699, 49700, 49701, 49702, 49703, 49704, 49705, 49706, 49707), new[] { "Низкий", "Высокий" });
            EquipTypeParamInfoEx.DefineValues(
                args.Define(49708, 49709, 49710, 49711, 49712, 49713, 49714, 49715, 49716), new[] {
                    "Нет", "1G1", "1G2", "1G3", "1G4", "1G1-1G2", "1G3-1G4", "1t1", "1t2", "1t3", "1t4", "1t1-1t2", "1t3-1t4", "1P1", "1P2", "1P3", "1P4",
                    "2G1", "2G2", "2G3", "2G4", "2G1-2G2", "2G3-2G4", "2t1", "2t2", "2t3", "2t4", "2t1-2t2", "2t3-2t4", "2P1", "2P2", "2P3", "2P4",
                    "3G1", "3G2", "3G3", "3G4", "3G1-3G2", "3G3-3G4", "3t1", "3t2", "3t3", "3t4", "3t1-3t2", "3t3-3t4", "3P1", "3P2", "3P3", "3P4"
                });
            EquipTypeParamInfoEx.DefineValues(args.Define(49717, 49718, 49719, 49720, 49721, 49722, 49723, 49724, 49725), new[] { "Нет" });
            EquipTypeParamInfoEx.DefineValues(
                args.Define(49726, 49727, 49728, 49729, 49730, 49731, 49732, 49733, 49734), new[] {
               "Нет", "1G1>1G2", "1G1<1G2", "1G3>1G4", "1G3<1G3", "1G1>Конст1", "1G1<Конст1", "1G2>Конст1", "1G2<Конст1", "1G3>Конст1", "1G3<Конст1", "1G4>Конст1", "1G4<Конст1", "1G1-1G2>Конс1", "1G1-1G2<Конс1", "1G3-1G4>Конс1", "1G3-1G4<Конс1",
               "1t1>1t2", "1t1<1t2", "1t3>1t4", "1t3<1t4", "1t1>Конст1", "1t1<Конст1", "1t2>Конст1", "1t2<Конст1", "1t3>Конст1", "1t3<Конст1", "1t4>Конст1", "1t4<Конст1", "1t1-1t2>Конс1", "1t1-1t2<Конс1",
               "1t3-1t4>Конс1", "1t3-1t4<Конс1", "1P1>1P2", "1P1<1P2", "1P3>1P4", "1P3<1P4",
               "2G1>2G2", "2G1<2G2", "2G3>2G4", "2G3<2G3", "2G1>Конст2", "2G1<Конст2", "2G2>Конст2", "2G2<Конст2", "2G3>Конст2", "2G3<Конст2", "2G4>Конст2", "2G4<Конст2", "2G1-2G2>Конс2", "2G1-2G2<Конс2", "2G3-2G4>Конс2", "2G3-2G4<Конс2",
               "2t1>2t2", "2t1<2t2", "2t3>2t4", "2t3<2t4", "2t1>Конст2", "2t1<Конст2", "2t2>Конст2", "2t2<Конст2", "2t3>Конст2", "2t3<Конст2", "2t4>Конст2", "2t4<Конст2", "2t1-2t2>Конс2", "2t1-2t2<Конс2",
               "2t3-2t4>Конс2", "2t3-2t4<Конс2", "2P1>2P2", "2P1<2P2", "2P3>2P4", "2P3<2P4",
               "3G1>3G2", "3G1<3G2", "3G3>3G4", "3G3<3G3", "3G1>Конст3", "3G1<Конст3", "3G2>Конст3", "3G2<Конст3", "3G3>Конст3", "3G3<Конст3", "3G4>Конст3", "3G4<Конст3", "3G1-3G2>Конс3", "3G1-3G2<Конс3", "3G3-3G4>Конс3", "3G3-3G4<Конс3",
               "3t1>3t2", "3t1<3t2", "3t3>3t4", "3t3<3t4", "3t1>Конст3", "3t1<Конст3", "3t2>Конст3", "3t2<Конст3", "3t3>Конст3", "3t3<Конст3", "3t4>Конст3", "3t4<Конст3", "3t1-3t2>Конс3", "3t1-3t2<Конс3",
               "3t3-3t4>Конс3", "3t3-3t4<Конс3", "3P1>3P2", "3P1<3P2", "3P3>3P4", "3P3<3P4",
               "tнв<Конст1", "tнв<Конст2", "tнв<Конст3", "1G1+1G2<Конс1", "1G3+1G4<Конс1", "2G1+2G2<Конс2", "2G3+2G4<Конс2", "3G1+3G2<Конс3", "3G3+3G4<Конс3"
            });
            args.Define(49745).DefineValues(new[] { "нет перевода", "стандартный", "пользоват." });
            args.Define(49746).DefineValues(new[] { "Вкл.", "Откл." });
            EquipTypeParamInfoEx.DefineValues(args.Define(49749, 49750, 49751, 49752, 49753, 49754, 49755, 49756, 49757, 49758, 49759, 49760), new[] { "Откл.", "Вкл." });
            // Two interleaved register sets (stride 4, starting at 49761 and 49762) share one
            // on/off list, so the order of the arguments does not follow the register numbers.
            EquipTypeParamInfoEx.DefineValues(args.Define(49761, 49765, 49769, 49773, 49777, 49781, 49785, 49789, 49793, 49762, 49766, 49770, 49774, 49778, 49782, 49786, 49790, 49794), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49763, 49767, 49771, 49775, 49779, 49783, 49787, 49791, 49795), new[] { "Адаптивно", "По времени" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49764, 49768, 49772, 49776, 49780, 49784, 49788, 49792, 49796), new[] { "Низкий", "Высокий" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49798, 49802, 49806, 49810, 49814, 49818), new[] { "Вкл.", "Откл." });
            // The current and pressure range lists cover six sensors at stride 4. The same
            // registers appear as "Диап.I ПД1" and "Диап.P ПД1" in OnDefineEquipDatabaseParams.
            EquipTypeParamInfoEx.DefineValues(args.Define(49799, 49803, 49807, 49811, 49815, 49819), new[] { "Пользоват.", "4-20 мА", "0-5 мА", "0-20 мА" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49800, 49804, 49808, 49812, 49816, 49820), new[] { "Пользоват.", "0-0.1 МПа", "0-0.16 МПа", "0-0.25 МПа", "0-0.4 МПа", "0-0.6 МПа", "0-0.63 МПа", "0-1.0 МПа", "0-1.6 МПа", "0-2.5 МПа", "0-4.0 МПа", "0-6.0 МПа", "0-6.3 МПа", "0-10.0 МПа" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49822, 49826, 49830, 49834, 49838, 49842, 49846, 49850, 49854), new[] { "Вкл.", "Откл." });
            EquipTypeParamInfoEx.DefineValues(args.Define(49823, 49827, 49831, 49835, 49839, 49843, 49847, 49851, 49855), new[] { "ТС-ГВ", "ТС-ХВ", "ТС-НВ" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49824, 49828, 49832, 49836, 49840, 49844, 49848, 49852, 49856), new[] { "Pt100/1.3850", "100П/1.3910", "Pt500/1.3850", "500П/1.3910", "Pt1000/1.3850", "1000П/1.3910", "Pt100/a=0.00385", "100П/а=0.00391", "Pt500/а=0.00385", "500П/а=0.00391", "Pt1000/а=0.00385", "1000П/а=0.00391" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49858, 49860, 49862, 49864, 49866, 49868, 49870, 49872, 49874), new[] { "Вкл.", "Откл." });
            // The unit lists here are plain, while the constructor's settings lists key the same
            // units by 1-based codes.
            args.Define(50089).DefineValues(new[] { "Гкал", "ГДж", "МВт*ч" });
            args.Define(50090).DefineValues(new[] { "Гкал/ч", "ГДж/ч", "МВт" });
            args.Define(50091).DefineValues(new[] { "м3", "л" });
            args.Define(50092).DefineValues(new[] { "МПа", "кгс/см2", "бар" });
            args.Define(50093).DefineValues(new[] { "м3/ч", "л/мин" });
            args.Define(49875).DefineValues(new[] { "не задан", "W1c", "W1c+W2c", "W1c+W2c+W3c", "W1c+W3c", "W2c+W3c" });
            args.Define(49876).DefineValues(new[] { "не задан", "M1c", "M1c+M2c", "M1c+M2c+M3c", "M1c+M3c", "M2c+M3c" });
            args.Define(49877).DefineValues(new[] { "Откл", "Вкл" });
            args.Define(49878).DefineValues(new[] { "...", "Сброс" });
            // Scheme choices for three registers, one per system. The same list is repeated for
            // 50307–50309, which the database parameters label "Схема".
            EquipTypeParamInfoEx.DefineValues(args.Define(50115, 50116, 50117),
                new[] { "ТС откл.", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11", "А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов." });
            EquipTypeParamInfoEx.DefineValues(args.Define(49500, 49501, 49502), new[] { "Нет", "1", "2", "3", "4" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49879, 49884, 49889), new[] { "Стоп", "Пуск" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49880, 49885, 49890), new[] { "...", "сброс" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49881, 49886, 49891), new[] { "...", "сброс" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49882, 49887, 49892), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49883, 49888, 49893), new[] { "Запрет", "Разреш" });
            // The formula list is kept in a local and then applied to three registers, one per
            // system, with the same list for each.
            String[] _49894_49895_49896 = new[] { "нет", "нет", "нет", "нет", "нет", "нет", "нет", "нет", "нет", "нет", "не задан", "W1", "W1+W2", "W1-W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3", "W1+W2+W3+W4", "W1-W2+W3+W4", "W1+W2-W3+W4", "W1-W2-W3+W4", "W1+W2+W3-W4", "W1-W2+W3-W4", "W1+W2-W3-W4", "W1-W2-W3-W4", "M1(h1-h2)", "M2(h1-h2)", "M1(h1-h2)+M3h4", "M2(h1-h2)+M3h4", "M1h2+M3h4", "M1h2-M3h4" };
            EquipTypeParamInfoEx.DefineValues(args.Define(49894, 49895, 49896), _49894_49895_49896);
            EquipTypeParamInfoEx.DefineValues(args.Define(49897, 49898, 49899), new[] { "нет", "нет", "нет", "нет", "нет", "не задан", "W3", "W3-W4", "W3+W4", "W1-W2", "W1+W2", "W1+W2+W3", "W1-W2+W3", "W1+W-W3", "W1-W2-W3", "W2+W3+W4", "W2-W3+W4", "W2+W3-W4", "W2-W3-W4", "W1+W2+W3+W4", "W1+W2-W3+W4", "W1+W2+W3-W4", "W1+W2-W3-W4", "W1-W2+W3+W4", "W1-W2-W3+W4", "W1-W2+W3-W4", "W1-W2-W3-W4" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49900, 49906, 49914, 49920), new[] { "Нет", "Да" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49901, 49907, 49915, 49921), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49902, 49908, 49916, 49922), new[] { "tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6", "tхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49903, 49909, 49917, 49923), new[] { "Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6", "Pхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49904, 49910, 49918, 49924), new[] { "Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6", "ПР7", "ПР8", "ПР9" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49905, 49911, 49919, 49925), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49926, 49932, 49938, 49944), new[] { "Нет", "Да" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49927, 49933, 49939, 49945), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49928, 49934, 49940, 49946), new[] { "tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6", "tхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49929, 49935, 49941, 49947), new[] { "Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6", "Pхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49930, 49936, 49942, 49948), new[] { "Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6", "ПР7", "ПР8", "ПР9" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49931, 49937, 49943, 49949), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49950, 49956, 49962, 49968), new[] { "Нет", "Да" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49951, 49957, 49963, 49969), new[] { "Откл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49952, 49958, 49964, 49970), new[] { "tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "ПТ5", "ПТ6", "tхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49953, 49959, 49965, 49971), new[] { "Pдог", "ПД1", "ПД2", "ПД3", "ПД4", "ПД5", "ПД6", "Pхв" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49954, 49960, 49966, 49972), new[] { "Qдог", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "ПР6", "ПР7", "ПР8", "ПР9" });
            EquipTypeParamInfoEx.DefineValues(args.Define(49955, 49961, 49967, 49973), new[] { "Откл", "Вкл" });
            // Reaction-type registers 49974–50069 are 96 values, 32 per system.
            // OnDefineEquipDatabaseParams names each one "Тип реакции на НС<n> в ТС<k>".
            EquipTypeParamInfoEx.DefineValues(
                    args.Define(49974, 49975, 49976, 49977, 49978, 49979, 49980, 49981, 49982, 49983, 49984, 49985, 49986, 49987, 49988, 49989, 49990, 49991, 49992, 49993, 49994, 49995,
                                49996, 49997, 49998, 49999, 50000, 50001, 50002, 50003, 50004, 50005, 50006, 50007, 50008, 50009, 50010, 50011, 50012, 50013, 50014, 50015, 50016, 50017,
                                50018, 50019, 50020, 50021, 50022, 50023, 50024, 50025, 50026, 50027, 50028, 50029, 50030, 50031, 50032, 50033, 50034, 50035, 50036, 50037, 50038, 50039,
                                50040, 50041, 50042, 50043, 50044, 50045, 50046, 50047, 50048, 50049, 50050, 50051, 50052, 50053, 50054, 50055, 50056, 50057, 50058, 50059, 50060, 50061,
                                50062, 50063, 50064, 50065, 50066, 50067, 50068, 50069), new[] { "Останов ТС", "Реакция 1", "Реакция 2", "Реакция 3", "Реакция 4", "Реакция 5", "Реакция 6", "Реакция 7", "Реакция 8", "Реакция 9" });
            EquipTypeParamInfoEx.DefineValues(args.Define(56654, 56656, 56658), new[] { "откл.", "вкл." });
            EquipTypeParamInfoEx.DefineValues(args.Define(56655, 56657, 56659), new[] { "нет", "Напр.пот.", "Охрана", "Пож.сигн.", "Контр.пит.ПР1", "Контр.пит.ПР2", "Контр.пит.ПР3", "Контр.пит.ПР4", "Контр.пит.ПР5", "Контр.пит.ПР6" });
            EquipTypeParamInfoEx.DefineValues(args.Define(118818, 118820, 118822), new[] { "без Откл", "по реле" });
            EquipTypeParamInfoEx.DefineValues(args.Define(118819, 118821, 118823), new[] { "Нет сигн.", "Сигнал", "Нет сигн+G2>0", "Сигнал+G2>0" });
            EquipTypeParamInfoEx.DefineValues(args.Define(50070, 50071, 50072), new[] { "Откл", "Вкл" });
            args.Define(284294).DefineValues(new[] { "Выкл.", "Вкл." });
            args.Define(49506).DefineValues(new[] { "нет", "двунапр.", "однонап." });
            args.Define(49507).DefineValues(new[] { "прямое", "модем" });
            args.Define(284297).DefineValues(new[] { "RTU", "ASCII" });
            args.Define(284300).DefineValues(new[] { "Выкл", "Вкл" });
            EquipTypeParamInfoEx.DefineValues(args.Define(50073, 50074, 50075, 50076, 50077, 50078, 50079, 50080, 50081),
                    new[] { "выбрать...", "ЭР420/10", "ЭР420/15", "ЭР420/20", "ЭР420/25", "ЭР420/32", "ЭР420/40", "ЭР420/50", "ЭР420/65", "ЭР420/80", "ЭР420/100", "ЭР420/150", "ЭР420/200", "ЭР420/300",
                            "ЭР430/10", "ЭР430/15", "ЭР430/20", "ЭР430/25", "ЭР430/32", "ЭР430/40", "ЭР430/50", "ЭР430/65", "ЭР430/80", "ЭР430/100", "ЭР430/150", "ЭР430/200", "ЭР430/300" });
            EquipTypeParamInfoEx.DefineValues(args.Define(56660, 56661, 56662), new[] { "Нет", "Есть" });
            EquipTypeParamInfoEx.DefineValues(args.Define(118824, 118825, 118826), new[] { "Договорное", "Удаленное", "ПТ5", "ПТ6" });
            EquipTypeParamInfoEx.DefineValues(args.Define(118827, 118828, 118829), new[] { "Договорное", "Удаленное", "ПД5", "ПД6" });
            // Enable flags 284596–284691, 32 per system, match the "Разрешение обработки НС<n>"
            // names in OnDefineEquipDatabaseParams.
            EquipTypeParamInfoEx.DefineValues(args.Define(
                284596, 284597, 284598, 284599, 284600, 284601, 284602, 284603, 284604, 284605, 284606, 284607, 284608, 284609, 284610, 284611,
                284612, 284613, 284614, 284615, 284616, 284617, 284618, 284619, 284620, 284621, 284622, 284623, 284624, 284625, 284626, 284627,
                284628, 284629, 284630, 284631, 284632, 284633, 284634, 284635, 284636, 284637, 284638, 284639, 284640, 284641, 284642, 284643,
                284644, 284645, 284646, 284647, 284648, 284649, 284650, 284651, 284652, 284653, 284654, 284655, 284656, 284657, 284658, 284659,
                284660, 284661, 284662, 284663, 284664, 284665, 284666, 284667, 284668, 284669, 284670, 284671, 284672, 284673, 284674, 284675,
                284676, 284677, 284678, 284679, 284680, 284681, 284682, 284683, 284684, 284685, 284686, 284687, 284688, 284689, 284690, 284691
            ), new[] { "откл", "вкл" });
            // The converter parses the raw string as UInt16 and returns short text. Codes 3, 5, 6
            // and 7 all collapse to "Есть ошибки". Any other number is returned unchanged, and
            // text that is not a UInt16 makes UInt16.Parse throw.
            EquipTypeParamInfoEx.DefineFunc(args.Define(286123, 286124, 286125, 286126, 286127, 286128, 286129, 286130, 286131), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: /*Прибор исправен*/ return "Без ошибок";
                    case 0x0001: /*Вычисленный расход больше максимального значения измеряемого расхода*/ return "F > Fмакс.";
                    case 0x0002: /*Частота импульсов датчика расхода больше 2000 Гц или 65536/t < 1 сек.300 Гц*/ return "Имп. > Норма";
                    case 0x0003: /*Неисправность сопутствующих датчиков, отсутствие настроек, неверная контрольная сумма настроек, неисправность памяти данных*/ return "Есть ошибки";
                    case 0x0004: /*Нарушения границ диапазонов измерений*/ return "Нар. границ";
                    case 0x0005: /*Отказ ТПС*/ return "Есть ошибки";
                    case 0x0006: /*Отказ ТВС*/ return "Есть ошибки";
                    case 0x0007: /*Отказ рабочей тепловычисляющей системы. Нарушение связи между составными частями вычислителя ТСРВ-024*/ return "Есть ошибки";
                    default: return strValue;
                }
            });
            // Two-state decoder for nine registers: 0 and 1 get text, any other code passes
            // through as the original string.
            EquipTypeParamInfoEx.DefineFunc(args.Define(286132, 286133, 286134, 286135, 286136, 286137, 286138, 286139, 286140), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: /*Исправен*/ return "Исправен";
                    case 0x0001: /*Не исправен*/ return "Не исправен";
                    default: return strValue;
                }
            });
            // Decoder for six resistance inputs. Codes 0 to 4 become short status text, and other
            // codes pass through.
            EquipTypeParamInfoEx.DefineFunc(args.Define(286141, 286142, 286143, 286144, 286145, 286146), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: /*Норма*/ return "Норма";
                    case 0x0001: /*R < Rminпер.*/ return "R < Rмин";
                    case 0x0002: /*R > Rmах*/ return "R > Rмакс";
                    case 0x0003: /*Откл*/ return "Откл";
                    case 0x0004: /*Отказ R*/ return "Отказ";
                    default: return strValue;
                }
            });
            EquipTypeParamInfoEx.DefineFunc(args.Define(286147, 286148, 286149, 286150, 286151, 286152), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: /*НОРМА*/ return "Норма";
                    case 0x0001: /*I < Iminпер.*/ return "I < Iмин";
                    case 0x0002: /*I > Imax*/ return "I > Iмакс";
                    case 0x0003: /*ОТКЛ*/ return "Откл";
                    case 0x0004: /*ОТКАЗ I*/ return "Отказ";
                    default: return strValue;
                }
            });
            // Frequency-input decoder: both 0 and 1 read "НОРМА", and code 2 flags a frequency
            // above the upper limit.
            EquipTypeParamInfoEx.DefineFunc(args.Define(286153, 286154, 286155, 286156, 286157, 286158, 286159, 286160, 286161), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: return "НОРМА";
                    case 0x0001: return "НОРМА";
                    case 0x0002: /*F > 1.1*Fвн*/ return "F > Fвн";
                    case 0x0003: return "ОТКЛ";
                    case 0x0004: return "ОТКАЗ";
                    default: return strValue;
                }
            });
            // One decoder shared by 24 registers, mapping codes 0 to 11 to limit and failure
            // states. Higher codes pass through unchanged.
            EquipTypeParamInfoEx.DefineFunc(args.Define(286162, 286163, 286164, 286165, 286166, 286167, 286168, 286169, 286170, 286171, 286172, 286173, 286174, 286175, 286176, 286177, 286178, 286179, 286180, 286181, 286182, 286183, 286184, 286185), (String strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0x0000: return "НОРМА";
                    case 0x0001: return "ОТКЛ ДТ";
                    case 0x0002: return "ОТКАЗ ИМ";
                    case 0x0003: return "ОТКЛ ИК";
                    case 0x0004: return "ОТКАЗ ИК";
                    case 0x0005: return "X < Xнм";
                    case 0x0006: return "X > Xвм";
                    case 0x0007: return "X < Xнн";
                    case 0x0008: return "X > Xвн";
                    case 0x0009: return "Y <= Yотс";
                    case 0x000A: return "Y < Yнн";
                    case 0x000B: return "Y > Yвн";
                    default: return strValue;
                }
            });
            // Operating-mode names for register 50306, exposed as "0: Режим" in
            // OnDefineEquipDatabaseParams.
            args.Define(50306).DefineValues(new[] { "РАБОТА", "НАЛАДКА", "ПОВЕРКА", "КАЛИБРОВКА" });
            EquipTypeParamInfoEx.DefineValues(args.Define(50307, 50308, 50309),
                new[] { "ТС откл.", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11", "А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов." });
            // Sixty registers share one four-state decoder, with unknown codes returned as given.
            EquipTypeParamInfoEx.DefineFunc(args.Define(
                286186, 286187, 286188, 286189, 286190, 286191, 286192, 286193, 286194, 286195, 286196, 286197, 286198, 286199, 286200, 286201,
                286202, 286203, 286204, 286205, 286206, 286207, 286208, 286209, 286210, 286211, 286212, 286213, 286214, 286215, 286216, 286217,
                286218, 286219, 286220, 286221, 286222, 286223, 286224, 286225, 286226, 286227, 286228, 286229, 286230, 286231, 286232, 286233,
                286234, 286235, 286236, 286237, 286238, 286239, 286240, 286241, 286242, 286243, 286244, 286245), (String strValue) =>
                {
                    switch (UInt16.Parse(strValue))
                    {
                        case 0x0000: return "Норма";
                        case 0x0001: return "Нет данных";
                        case 0x0002: return "< Н.У.";
                        case 0x0003: return "> В.У.";
                        default: return strValue;
                    }
                });
            EquipTypeParamInfoEx.DefineValues(args.Define(290000, 290001, 290002, 290003, 290004, 290005, 290006, 290007, 290008), new[] { "...", "да" });
            // Odd and even registers of the 290009..290026 span are split into two groups of nine
            // with different lists.
            EquipTypeParamInfoEx.DefineValues(args.Define(290009, 290011, 290013, 290015, 290017, 290019, 290021, 290023, 290025), new[] { "ИМП", "РЕЛЕ" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290010, 290012, 290014, 290016, 290018, 290020, 290022, 290024, 290026), new[] { "ПО ИМП", "ИКИ1", "ИКИ2", "ИКИ3", "ИКИ4", "ИКИ5", "ИКИ6", "ИКИ7", "ИКИ8", "ИКИ9" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290027, 290031, 290035, 290039, 290043, 290047, 290051, 290055, 290059,
                290028, 290032, 290036, 290040, 290044, 290048, 290052, 290056, 290060, 290029, 290033, 290037, 290041, 290045,
                290049, 290053, 290057, 290061, 290030, 290034, 290038, 290042, 290046, 290050, 290054, 290058, 290062), new[] { "Вкл.", "Откл." });
            EquipTypeParamInfoEx.DefineValues(args.Define(290063, 290067, 290071, 290075, 290079, 290083, 290064, 290068, 290072, 290076, 290080, 290084, 290065, 290069, 290073, 290077, 290081, 290085, 290066, 290070, 290074, 290078, 290082, 290086), new[] { "Вкл.", "Откл." });
            EquipTypeParamInfoEx.DefineValues(args.Define(290087, 290091, 290095, 290099, 290103, 290107, 290088, 290092, 290096, 290100, 290104, 290108, 290089, 290093, 290097, 290101, 290105, 290109, 290090, 290094, 290098, 290102, 290106, 290110), new[] { "Вкл.", "Откл." });
            args.Define(290111).DefineValues(new[] { "нет", "да" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290112, 290113, 290114), new[] { "Ручн", "Авто" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290116, 290117, 290118), new[] { "Стоп", "Пуск" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290119, 290120, 290121, 290122, 290123, 290124, 290125, 290126, 290127), new[] { "100Гц Qнаиб", "100Гц 0.5Qнаиб", "1500Гц Qнаиб" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290128, 290129, 290130), new[] { "Нет", "1", "2", "3", "4" });
            EquipTypeParamInfoEx.DefineValues(args.Define(290131, 290132, 290133), new[] { "да", "нет" });
            args.Define(290134).DefineValues(new[] { "Выкл.", "Вкл." });
            args.Define(290135).DefineValues(new[] { "нет", "да" });
        }

        /// <summary>
        /// Gives each exported database parameter a label and a register. Labels start with a
        /// running number and, for per-system items, a "ТС&lt;k&gt;" tag. Items 5 to 134 repeat for
        /// ТС1, ТС2 and ТС3 with different registers, and items 135 to 203 follow once for the
        /// shared sensors.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // "КС" reuses register 59301, the same register as the CrcSettings setting and the
            // "КС" measure parameter.
            args.Define("КС", 59301);
            args.Define("0: Режим", 50306);
            args.Define("1: Скорость", 50114);
            args.Define("2: Откл.пит", 118831);
            args.Define("3: Анализ НС", 284291);
            args.Define("4: Опрос ДТ", 118830);
            //рабочие единицы
            args.Define("5_ТС1: Схема", 50307); args.Define("6_ТС1: Eдог", 50191); args.Define("7_ТС1: Gдог", 50188); args.Define("8_ТС1: Eгв.д", 50194); args.Define("9_ТС1: Учет ХВ", 49882);
            args.Define("10_ТС1: Знач.tхв", 118824); args.Define("11_ТС1: Пер.зима/лето", 50070); args.Define("12_ТС1: tхв лето", 118812); args.Define("13_ТС1: tхв зима", 118809); args.Define("14_ТС1: Конст", 118803);
            args.Define("15_ТС1: Обсл. ТС", 118818); args.Define("16_ТС1: Счет при", 118819); args.Define("17_ТС1: Кпр", 70035); args.Define("18_ТС1: dtтс", 70036);
            // Items 19 to 82 come in pairs per error bit: an enable register from 284596 + n and a
            // reaction register from 49974 + n. Each system shifts both by 32. For example, НС5 in
            // ТС2 uses 284628 + 5 = 284633 and 50006 + 5 = 50011.
            args.Define("19_ТС1: Разрешение обработки НС0 в ТС1", 284596); args.Define("20_ТС1: Тип реакции на НС0 в ТС1", 49974); args.Define("21_ТС1: Разрешение обработки НС1 в ТС1", 284597);
            args.Define("22_ТС1: Тип реакции на НС1 в ТС1", 49975); args.Define("23_ТС1: Разрешение обработки НС2 в ТС1", 284598); args.Define("24_ТС1: Тип реакции на НС2 в ТС1", 49976);
            args.Define("25_ТС1: Разрешение обработки НС3 в ТС1", 284599); args.Define("26_ТС1: Тип реакции на НС3 в ТС1", 49977); args.Define("27_ТС1: Разрешение обработки НС4 в ТС1", 284600);
            args.Define("28_ТС1: Тип реакции на НС4 в ТС1", 49978); args.Define("29_ТС1: Разрешение обработки НС5 в ТС1", 284601); args.Define("30_ТС1: Тип реакции на НС5 в ТС1", 49979);
            args.Define("31_ТС1: Разрешение обработки НС6 в ТС1", 284602); args.Define("32_ТС1: Тип реакции на НС6 в ТС1", 49980); args.Define("33_ТС1: Разрешение обработки НС7 в ТС1", 284603);
            args.Define("34_ТС1: Тип реакции на НС7 в ТС1", 49981); args.Define("35_ТС1: Разрешение обработки НС8 в ТС1", 284604); args.Define("36_ТС1: Тип реакции на НС8 в ТС1", 49982);
            args.Define("37_ТС1: Разрешение обработки НС9 в ТС1", 284605); args.Define("38_ТС1: Тип реакции на НС9 в ТС1", 49983); args.Define("39_ТС1: Разрешение обработки НС10 в ТС1", 284606);
            args.Define("40_ТС1: Тип реакции на НС10 в ТС1", 49984); args.Define("41_ТС1: Разрешение обработки НС11 в ТС1", 284607); args.Define("42_ТС1: Тип реакции на НС11 в ТС1", 49985);
            args.Define("43_ТС1: Разрешение обработки НС12 в ТС1", 284608); args.Define("44_ТС1: Тип реакции на НС12 в ТС1", 49986); args.Define("45_ТС1: Разрешение обработки НС13 в ТС1", 284609);
            args.Define("46_ТС1: Тип реакции на НС13 в ТС1", 49987); args.Define("47_ТС1: Разрешение обработки НС14 в ТС1", 284610); args.Define("48_ТС1: Тип реакции на НС14 в ТС1", 49988);
            args.Define("49_ТС1: Разрешение обработки НС15 в ТС1", 284611); args.Define("50_ТС1: Тип реакции на НС15 в ТС1", 49989); args.Define("51_ТС1: Разрешение обработки НС16 в ТС1", 284612);
            args.Define("52_ТС1: Тип реакции на НС16 в ТС1", 49990); args.Define("53_ТС1: Разрешение обработки НС17 в ТС1", 284613); args.Define("54_ТС1: Тип реакции на НС17 в ТС1", 49991);
            args.Define("55_ТС1: Разрешение обработки НС18 в ТС1", 284614); args.Define("56_ТС1: Тип реакции на НС18 в ТС1", 49992); args.Define("57_ТС1: Разрешение обработки НС19 в ТС1", 284615);
            args.Define("58_ТС1: Тип реакции на НС19 в ТС1", 49993); args.Define("59_ТС1: Разрешение обработки НС20 в ТС1", 284616); args.Define("60_ТС1: Тип реакции на НС20 в ТС1", 49994);
            args.Define("61_ТС1: Разрешение обработки НС21 в ТС1", 284617); args.Define("62_ТС1: Тип реакции на НС21 в ТС1", 49995); args.Define("63_ТС1: Разрешение обработки НС22 в ТС1", 284618);
            args.Define("64_ТС1: Тип реакции на НС22 в ТС1", 49996); args.Define("65_ТС1: Разрешение обработки НС23 в ТС1", 284619); args.Define("66_ТС1: Тип реакции на НС23 в ТС1", 49997);
            args.Define("67_ТС1: Разрешение обработки НС24 в ТС1", 284620); args.Define("68_ТС1: Тип реакции на НС24 в ТС1", 49998); args.Define("69_ТС1: Разрешение обработки НС25 в ТС1", 284621);
            args.Define("70_ТС1: Тип реакции на НС25 в ТС1", 49999); args.Define("71_ТС1: Разрешение обработки НС26 в ТС1", 284622); args.Define("72_ТС1: Тип реакции на НС26 в ТС1", 50000);
            args.Define("73_ТС1: Разрешение обработки НС27 в ТС1", 284623); args.Define("74_ТС1: Тип реакции на НС27 в ТС1", 50001); args.Define("75_ТС1: Разрешение обработки НС28 в ТС1", 284624);
            args.Define("76_ТС1: Тип реакции на НС28 в ТС1", 50002); args.Define("77_ТС1: Разрешение обработки НС29 в ТС1", 284625); args.Define("78_ТС1: Тип реакции на НС29 в ТС1", 50003);
            args.Define("79_ТС1: Разрешение обработки НС30 в ТС1", 284626); args.Define("80_ТС1: Тип реакции на НС30 в ТС1", 50004); args.Define("81_ТС1: Разрешение обработки НС31 в ТС1", 284627);
            // Items 83 to 134 repeat one 13-item pattern for each of the four channels ТР1 to ТР4
            // (cold-water accounting, sensor picks and contract values, with low/high limits from
            // the 1188xx range), 52 items in all.
            args.Define("82_ТС1: Тип реакции на НС31 в ТС1", 50005); args.Define("83_ТС1: Учет ХВ ТР1", 49905); args.Define("84_ТС1: Д-к ПТ ТР1", 49902); args.Define("85_ТС1: tдог ТР1", 50136);
            args.Define("86_ТС1: tну ТР1", 118855); args.Define("87_ТС1: tву ТР1", 118856); args.Define("88_ТС1: Д-к ПP ТР1", 49904); args.Define("89_ТС1: Qдог ТР1", 50138);
            args.Define("90_ТС1: Qну ТР1", 118859); args.Define("91_ТС1: Qву ТР1", 118860); args.Define("92_ТС1: Д-к ПД ТР1", 49903); args.Define("93_ТС1: Pдог ТР1", 50137);
            args.Define("94_ТС1: Pну ТР1", 118857); args.Define("95_ТС1: Pву ТР1", 118858); args.Define("96_ТС1: Учет ХВ ТР2", 49911); args.Define("97_ТС1: Д-к ПТ ТР2", 49908);
            args.Define("98_ТС1: tдог ТР2", 50140); args.Define("99_ТС1: tну ТР2", 118861); args.Define("100_ТС1: tву ТР2", 118862); args.Define("101_ТС1: Д-к ПP ТР2", 49910);
            args.Define("102_ТС1: Qдог ТР2", 50142); args.Define("103_ТС1: Qну ТР2", 118865); args.Define("104_ТС1: Qву ТР2", 118866); args.Define("105_ТС1: Д-к ПД ТР2", 49909);
            args.Define("106_ТС1: Pдог ТР2", 50141); args.Define("107_ТС1: Pну ТР2", 118863); args.Define("108_ТС1: Pву ТР2", 118864); args.Define("109_ТС1: Учет ХВ ТР3", 49919);
            args.Define("110_ТС1: Д-к ПТ ТР3", 49916); args.Define("111_ТС1: tдог ТР3", 50144); args.Define("112_ТС1: tну ТР3", 118867); args.Define("113_ТС1: tву ТР3", 118868);
            args.Define("114_ТС1: Д-к ПP ТР3", 49918); args.Define("115_ТС1: Qдог ТР3", 50146); args.Define("116_ТС1: Qну ТР3", 118871); args.Define("117_ТС1: Qву ТР3", 118872);
            args.Define("118_ТС1: Д-к ПД ТР3", 49917); args.Define("119_ТС1: Pдог ТР3", 50145); args.Define("120_ТС1: Pну ТР3", 118869); args.Define("121_ТС1: Pву ТР3", 118870);
            args.Define("122_ТС1: Учет ХВ ТР4", 49925); args.Define("123_ТС1: Д-к ПТ ТР4", 49922); args.Define("124_ТС1: tдог ТР4", 50148); args.Define("125_ТС1: tну ТР4", 118873);
            args.Define("126_ТС1: tву ТР4", 118874); args.Define("127_ТС1: Д-к ПP ТР4", 49924); args.Define("128_ТС1: Qдог ТР4", 50150); args.Define("129_ТС1: Qну ТР4", 118877);
            args.Define("130_ТС1: Qву ТР4", 118878); args.Define("131_ТС1: Д-к ПД ТР4", 49923); args.Define("132_ТС1: Pдог ТР4", 50149); args.Define("133_ТС1: Pну ТР4", 118875);
            args.Define("134_ТС1: Pву ТР4", 118876);
            // System 2 block: the same labels as system 1, with registers shifted (for example,
            // scheme 50308 and Кпр 70037).
            args.Define("5_ТС2: Схема", 50308); args.Define("6_ТС2: Eдог", 50192); args.Define("7_ТС2: Gдог", 50189); args.Define("8_ТС2: Eгв.д", 50195); args.Define("9_ТС2: Учет ХВ", 49887);
            args.Define("10_ТС2: Знач.tхв", 118825); args.Define("11_ТС2: Пер.зима/лето", 50071); args.Define("12_ТС2: tхв лето", 118813); args.Define("13_ТС2: tхв зима", 118810); args.Define("14_ТС2: Конст", 118804);
            args.Define("15_ТС2: Обсл. ТС", 118820); args.Define("16_ТС2: Счет при", 118821); args.Define("17_ТС2: Кпр", 70037); args.Define("18_ТС2: dtтс", 70038);
            args.Define("19_ТС2: Разрешение обработки НС0 в ТС2", 284628); args.Define("20_ТС2: Тип реакции на НС0 в ТС2", 50006); args.Define("21_ТС2: Разрешение обработки НС1 в ТС2", 284629);
            args.Define("22_ТС2: Тип реакции на НС1 в ТС2", 50007); args.Define("23_ТС2: Разрешение обработки НС2 в ТС2", 284630); args.Define("24_ТС2: Тип реакции на НС2 в ТС2", 50008);
            args.Define("25_ТС2: Разрешение обработки НС3 в ТС2", 284631); args.Define("26_ТС2: Тип реакции на НС3 в ТС2", 50009); args.Define("27_ТС2: Разрешение обработки НС4 в ТС2", 284632);
            args.Define("28_ТС2: Тип реакции на НС4 в ТС2", 50010); args.Define("29_ТС2: Разрешение обработки НС5 в ТС2", 284633); args.Define("30_ТС2: Тип реакции на НС5 в ТС2", 50011);
            args.Define("31_ТС2: Разрешение обработки НС6 в ТС2", 284634); args.Define("32_ТС2: Тип реакции на НС6 в ТС2", 50012); args.Define("33_ТС2: Разрешение обработки НС7 в ТС2", 284635);
            args.Define("34_ТС2: Тип реакции на НС7 в ТС2", 50013); args.Define("35_ТС2: Разрешение обработки НС8 в ТС2", 284636); args.Define("36_ТС2: Тип реакции на НС8 в ТС2", 50014);
            args.Define("37_ТС2: Разрешение обработки НС9 в ТС2", 284637); args.Define("38_ТС2: Тип реакции на НС9 в ТС2", 50015); args.Define("39_ТС2: Разрешение обработки НС10 в ТС2", 284638);
            args.Define("40_ТС2: Тип реакции на НС10 в ТС2", 50016); args.Define("41_ТС2: Разрешение обработки НС11 в ТС2", 284639); args.Define("42_ТС2: Тип реакции на НС11 в ТС2", 50017);
            args.Define("43_ТС2: Разрешение обработки НС12 в ТС2", 284640); args.Define("44_ТС2: Тип реакции на НС12 в ТС2", 50018); args.Define("45_ТС2: Разрешение обработки НС13 в ТС2", 284641);
            args.Define("46_ТС2: Тип реакции на НС13 в ТС2", 50019); args.Define("47_ТС2: Разрешение обработки НС14 в ТС2", 284642); args.Define("48_ТС2: Тип реакции на НС14 в ТС2", 50020);
            args.Define("49_ТС2: Разрешение обработки НС15 в ТС2", 284643); args.Define("50_ТС2: Тип реакции на НС15 в ТС2", 50021); args.Define("51_ТС2: Разрешение обработки НС16 в ТС2", 284644);
            args.Define("52_ТС2: Тип реакции на НС16 в ТС2", 50022); args.Define("53_ТС2: Разрешение обработки НС17 в ТС2", 284645); args.Define("54_ТС2: Тип реакции на НС17 в ТС2", 50023);
            args.Define("55_ТС2: Разрешение обработки НС18 в ТС2", 284646); args.Define("56_ТС2: Тип реакции на НС18 в ТС2", 50024); args.Define("57_ТС2: Разрешение обработки НС19 в ТС2", 284647);
            args.Define("58_ТС2: Тип реакции на НС19 в ТС2", 50025); args.Define("59_ТС2: Разрешение обработки НС20 в ТС2", 284648); args.Define("60_ТС2: Тип реакции на НС20 в ТС2", 50026);
            args.Define("61_ТС2: Разрешение обработки НС21 в ТС2", 284649); args.Define("62_ТС2: Тип реакции на НС21 в ТС2", 50027); args.Define("63_ТС2: Разрешение обработки НС22 в ТС2", 284650);
            args.Define("64_ТС2: Тип реакции на НС22 в ТС2", 50028); args.Define("65_ТС2: Разрешение обработки НС23 в ТС2", 284651); args.Define("66_ТС2: Тип реакции на НС23 в ТС2", 50029);
            args.Define("67_ТС2: Разрешение обработки НС24 в ТС2", 284652); args.Define("68_ТС2: Тип реакции на НС24 в ТС2", 50030); args.Define("69_ТС2: Разрешение обработки НС25 в ТС2", 284653);
            args.Define("70_ТС2: Тип реакции на НС25 в ТС2", 50031); args.Define("71_ТС2: Разрешение обработки НС26 в ТС2", 284654); args.Define("72_ТС2: Тип реакции на НС26 в ТС2", 50032);
            args.Define("73_ТС2: Разрешение обработки НС27 в ТС2", 284655); args.Define("74_ТС2: Тип реакции на НС27 в ТС2", 50033); args.Define("75_ТС2: Разрешение обработки НС28 в ТС2", 284656);
            args.Define("76_ТС2: Тип реакции на НС28 в ТС2", 50034); args.Define("77_ТС2: Разрешение обработки НС29 в ТС2", 284657); args.Define("78_ТС2: Тип реакции на НС29 в ТС2", 50035);
            args.Define("79_ТС2: Разрешение обработки НС30 в ТС2", 284658); args.Define("80_ТС2: Тип реакции на НС30 в ТС2", 50036); args.Define("81_ТС2: Разрешение обработки НС31 в ТС2", 284659);
            args.Define("82_ТС2: Тип реакции на НС31 в ТС2", 50037); args.Define("83_ТС2: Учет ХВ ТР1", 49931); args.Define("84_ТС2: Д-к ПТ ТР1", 49928); args.Define("85_ТС2: tдог ТР1", 50152);
            args.Define("86_ТС2: tну ТР1", 118879); args.Define("87_ТС2: tву ТР1", 118880); args.Define("88_ТС2: Д-к ПP ТР1", 49930); args.Define("89_ТС2: Qдог ТР1", 50154);
            args.Define("90_ТС2: Qну ТР1", 118883); args.Define("91_ТС2: Qву ТР1", 118884); args.Define("92_ТС2: Д-к ПД ТР1", 49929); args.Define("93_ТС2: Pдог ТР1", 50153);
            args.Define("94_ТС2: Pну ТР1", 118881); args.Define("95_ТС2: Pву ТР1", 118882); args.Define("96_ТС2: Учет ХВ ТР2", 49937); args.Define("97_ТС2: Д-к ПТ ТР2", 49934);
            args.Define("98_ТС2: tдог ТР2", 50160); args.Define("99_ТС2: tну ТР2", 118885); args.Define("100_ТС2: tву ТР2", 118886); args.Define("101_ТС2: Д-к ПP ТР2", 49936);
            args.Define("102_ТС2: Qдог ТР2", 50162); args.Define("103_ТС2: Qну ТР2", 118889); args.Define("104_ТС2: Qву ТР2", 118890); args.Define("105_ТС2: Д-к ПД ТР2", 49935);
            args.Define("106_ТС2: Pдог ТР2", 50161); args.Define("107_ТС2: Pну ТР2", 118887); args.Define("108_ТС2: Pву ТР2", 118888); args.Define("109_ТС2: Учет ХВ ТР3", 49943);
            args.Define("110_ТС2: Д-к ПТ ТР3", 49940); args.Define("111_ТС2: tдог ТР3", 50164); args.Define("112_ТС2: tну ТР3", 118891); args.Define("113_ТС2: tву ТР3", 118892);
            args.Define("114_ТС2: Д-к ПP ТР3", 49942); args.Define("115_ТС2: Qдог ТР3", 50166); args.Define("116_ТС2: Qну ТР3", 118895); args.Define("117_ТС2: Qву ТР3", 118896);
            args.Define("118_ТС2: Д-к ПД ТР3", 49941); args.Define("119_ТС2: Pдог ТР3", 50165); args.Define("120_ТС2: Pну ТР3", 118893); args.Define("121_ТС2: Pву ТР3", 118894);
            args.Define("122_ТС2: Учет ХВ ТР4", 49949); args.Define("123_ТС2: Д-к ПТ ТР4", 49946); args.Define("124_ТС2: tдог ТР4", 50168); args.Define("125_ТС2: tну ТР4", 118897);
            args.Define("126_ТС2: tву ТР4", 118898); args.Define("127_ТС2: Д-к ПP ТР4", 49948); args.Define("128_ТС2: Qдог ТР4", 50170); args.Define("129_ТС2: Qну ТР4", 118901);
            args.Define("130_ТС2: Qву ТР4", 118902); args.Define("131_ТС2: Д-к ПД ТР4", 49947); args.Define("132_ТС2: Pдог ТР4", 50169); args.Define("133_ТС2: Pну ТР4", 118899);
            args.Define("134_ТС2: Pву ТР4", 118900);
            // System 3 block, registers shifted again (scheme 50309, Кпр 70039). The last item is
            // "134_ТС3: Pву ТР4".
            args.Define("5_ТС3: Схема", 50309); args.Define("6_ТС3: Eдог", 50193); args.Define("7_ТС3: Gдог", 50190); args.Define("8_ТС3: Eгв.д", 50196); args.Define("9_ТС3: Учет ХВ", 49892);
            args.Define("10_ТС3: Знач.tхв", 118826); args.Define("11_ТС3: Пер.зима/лето", 50072); args.Define("12_ТС3: tхв лето", 118814); args.Define("13_ТС3: tхв зима", 118811); args.Define("14_ТС3: Конст", 118805);
            args.Define("15_ТС3: Обсл. ТС", 118822); args.Define("16_ТС3: Счет при", 118823); args.Define("17_ТС3: Кпр", 70039); args.Define("18_ТС3: dtтс", 70040);
            args.Define("19_ТС3: Разрешение обработки НС0 в ТС3", 284660); args.Define("20_ТС3: Тип реакции на НС0 в ТС3", 50038); args.Define("21_ТС3: Разрешение обработки НС1 в ТС3", 284661);
            args.Define("22_ТС3: Тип реакции на НС1 в ТС3", 50039); args.Define("23_ТС3: Разрешение обработки НС2 в ТС3", 284662); args.Define("24_ТС3: Тип реакции на НС2 в ТС3", 50040);
            args.Define("25_ТС3: Разрешение обработки НС3 в ТС3", 284663); args.Define("26_ТС3: Тип реакции на НС3 в ТС3", 50041); args.Define("27_ТС3: Разрешение обработки НС4 в ТС3", 284664);
            args.Define("28_ТС3: Тип реакции на НС4 в ТС3", 50042); args.Define("29_ТС3: Разрешение обработки НС5 в ТС3", 284665); args.Define("30_ТС3: Тип реакции на НС5 в ТС3", 50043);
            args.Define("31_ТС3: Разрешение обработки НС6 в ТС3", 284666); args.Define("32_ТС3: Тип реакции на НС6 в ТС3", 50044); args.Define("33_ТС3: Разрешение обработки НС7 в ТС3", 284667);
            args.Define("34_ТС3: Тип реакции на НС7 в ТС3", 50045); args.Define("35_ТС3: Разрешение обработки НС8 в ТС3", 284668); args.Define("36_ТС3: Тип реакции на НС8 в ТС3", 50046);
            args.Define("37_ТС3: Разрешение обработки НС9 в ТС3", 284669); args.Define("38_ТС3: Тип реакции на НС9 в ТС3", 50047); args.Define("39_ТС3: Разрешение обработки НС10 в ТС3", 284670);
            args.Define("40_ТС3: Тип реакции на НС10 в ТС3", 50048); args.Define("41_ТС3: Разрешение обработки НС11 в ТС3", 284671); args.Define("42_ТС3: Тип реакции на НС11 в ТС3", 50049);
            args.Define("43_ТС3: Разрешение обработки НС12 в ТС3", 284672); args.Define("44_ТС3: Тип реакции на НС12 в ТС3", 50050); args.Define("45_ТС3: Разрешение обработки НС13 в ТС3", 284673);
            args.Define("46_ТС3: Тип реакции на НС13 в ТС3", 50051); args.Define("47_ТС3: Разрешение обработки НС14 в ТС3", 284674); args.Define("48_ТС3: Тип реакции на НС14 в ТС3", 50052);
            args.Define("49_ТС3: Разрешение обработки НС15 в ТС3", 284675); args.Define("50_ТС3: Тип реакции на НС15 в ТС3", 50053); args.Define("51_ТС3: Разрешение обработки НС16 в ТС3", 284676);
            args.Define("52_ТС3: Тип реакции на НС16 в ТС3", 50054); args.Define("53_ТС3: Разрешение обработки НС17 в ТС3", 284677); args.Define("54_ТС3: Тип реакции на НС17 в ТС3", 50055);
            args.Define("55_ТС3: Разрешение обработки НС18 в ТС3", 284678); args.Define("56_ТС3: Тип реакции на НС18 в ТС3", 50056); args.Define("57_ТС3: Разрешение обработки НС19 в ТС3", 284679);
            args.Define("58_ТС3: Тип реакции на НС19 в ТС3", 50057); args.Define("59_ТС3: Разрешение обработки НС20 в ТС3", 284680); args.Define("60_ТС3: Тип реакции на НС20 в ТС3", 50058);
            args.Define("61_ТС3: Разрешение обработки НС21 в ТС3", 284681); args.Define("62_ТС3: Тип реакции на НС21 в ТС3", 50059); args.Define("63_ТС3: Разрешение обработки НС22 в ТС3", 284682);
            args.Define("64_ТС3: Тип реакции на НС22 в ТС3", 50060); args.Define("65_ТС3: Разрешение обработки НС23 в ТС3", 284683); args.Define("66_ТС3: Тип реакции на НС23 в ТС3", 50061);
            args.Define("67_ТС3: Разрешение обработки НС24 в ТС3", 284684); args.Define("68_ТС3: Тип реакции на НС24 в ТС3", 50062); args.Define("69_ТС3: Разрешение обработки НС25 в ТС3", 284685);
            args.Define("70_ТС3: Тип реакции на НС25 в ТС3", 50063); args.Define("71_ТС3: Разрешение обработки НС26 в ТС3", 284686); args.Define("72_ТС3: Тип реакции на НС26 в ТС3", 50064);
            args.Define("73_ТС3: Разрешение обработки НС27 в ТС3", 284687); args.Define("74_ТС3: Тип реакции на НС27 в ТС3", 50065); args.Define("75_ТС3: Разрешение обработки НС28 в ТС3", 284688);
            args.Define("76_ТС3: Тип реакции на НС28 в ТС3", 50066); args.Define("77_ТС3: Разрешение обработки НС29 в ТС3", 284689); args.Define("78_ТС3: Тип реакции на НС29 в ТС3", 50067);
            args.Define("79_ТС3: Разрешение обработки НС30 в ТС3", 284690); args.Define("80_ТС3: Тип реакции на НС30 в ТС3", 50068); args.Define("81_ТС3: Разрешение обработки НС31 в ТС3", 284691);
            args.Define("82_ТС3: Тип реакции на НС31 в ТС3", 50069); args.Define("83_ТС3: Учет ХВ ТР1", 49955); args.Define("84_ТС3: Д-к ПТ ТР1", 49952); args.Define("85_ТС3: tдог ТР1", 50172);
            args.Define("86_ТС3: tну ТР1", 118903); args.Define("87_ТС3: tву ТР1", 118904); args.Define("88_ТС3: Д-к ПP ТР1", 49954); args.Define("89_ТС3: Qдог ТР1", 50174);
            args.Define("90_ТС3: Qну ТР1", 118907); args.Define("91_ТС3: Qву ТР1", 118908); args.Define("92_ТС3: Д-к ПД ТР1", 49953); args.Define("93_ТС3: Pдог ТР1", 50173);
            args.Define("94_ТС3: Pну ТР1", 118905); args.Define("95_ТС3: Pву ТР1", 118906); args.Define("96_ТС3: Учет ХВ ТР2", 49961); args.Define("97_ТС3: Д-к ПТ ТР2", 49958);
            args.Define("98_ТС3: tдог ТР2", 50176); args.Define("99_ТС3: tну ТР2", 118909); args.Define("100_ТС3: tву ТР2", 118910); args.Define("101_ТС3: Д-к ПP ТР2", 49960);
            args.Define("102_ТС3: Qдог ТР2", 50178); args.Define("103_ТС3: Qну ТР2", 118913); args.Define("104_ТС3: Qву ТР2", 118914); args.Define("105_ТС3: Д-к ПД ТР2", 49959);
            args.Define("106_ТС3: Pдог ТР2", 50177); args.Define("107_ТС3: Pну ТР2", 118911); args.Define("108_ТС3: Pву ТР2", 118912); args.Define("109_ТС3: Учет ХВ ТР3", 49967);
            args.Define("110_ТС3: Д-к ПТ ТР3", 49964); args.Define("111_ТС3: tдог ТР3", 50180); args.Define("112_ТС3: tну ТР3", 118915); args.Define("113_ТС3: tву ТР3", 118916);
            args.Define("114_ТС3: Д-к ПP ТР3", 49966); args.Define("115_ТС3: Qдог ТР3", 50182); args.Define("116_ТС3: Qну ТР3", 118919); args.Define("117_ТС3: Qву ТР3", 118920);
            args.Define("118_ТС3: Д-к ПД ТР3", 49965); args.Define("119_ТС3: Pдог ТР3", 50181); args.Define("120_ТС3: Pну ТР3", 118917); args.Define("121_ТС3: Pву ТР3", 118918);
            args.Define("122_ТС3: Учет ХВ ТР4", 49973); args.Define("123_ТС3: Д-к ПТ ТР4", 49970); args.Define("124_ТС3: tдог ТР4", 50184); args.Define("125_ТС3: tну ТР4", 118921);
            args.Define("126_ТС3: tву ТР4", 118922); args.Define("127_ТС3: Д-к ПP ТР4", 49972); args.Define("128_ТС3: Qдог ТР4", 50186); args.Define("129_ТС3: Qну ТР4", 118925);
            args.Define("130_ТС3: Qву ТР4", 118926); args.Define("131_ТС3: Д-к ПД ТР4", 49971); args.Define("132_ТС3: Pдог ТР4", 50185); args.Define("133_ТС3: Pну ТР4", 118923);
            args.Define("134_ТС3: Pву ТР4", 118924);
            //однотипные каналы
            args.Define("135: Тип НСХ ПТ1", 49824); args.Define("136: Тип НСХ ПТ2", 49828); args.Define("137: Тип НСХ ПТ3", 49832); args.Define("138: Тип НСХ ПТ4", 49836); args.Define("139: Тип НСХ ПТ5", 49840);
            args.Define("140: Тип НСХ ПТ6", 49844); args.Define("141: Тип НСХ ПТ7", 49848); args.Define("142: Тип НСХ ПТ8", 49852); args.Define("143: Тип НСХ ПТ9", 49856); args.Define("144: KP ПР1", 70041);
            args.Define("145: Qвн ПР1", 118838); args.Define("146: Qнн ПР1", 118837); args.Define("147: Qотс ПР1", 118927); args.Define("148: KP ПР2", 70042); args.Define("149: Qвн ПР2", 118840);
            args.Define("150: Qнн ПР2", 118839); args.Define("151: Qотс ПР2", 118928); args.Define("152: KP ПР3", 70043); args.Define("153: Qвн ПР3", 118842); args.Define("154: Qнн ПР3", 118841);
            args.Define("155: Qотс ПР3", 118929); args.Define("156: KP ПР4", 70044); args.Define("157: Qвн ПР4", 118844); args.Define("158: Qнн ПР4", 118843); args.Define("159: Qотс ПР4", 118930);
            args.Define("160: KP ПР5", 70045); args.Define("161: Qвн ПР5", 118846); args.Define("162: Qнн ПР5", 118845); args.Define("163: Qотс ПР5", 118931); args.Define("164: KP ПР6", 70046);
            args.Define("165: Qвн ПР6", 118848); args.Define("166: Qнн ПР6", 118847); args.Define("167: Qотс ПР6", 118932); args.Define("168: KP ПР7", 70047); args.Define("169: Qвн ПР7", 118850);
            args.Define("170: Qнн ПР7", 118849); args.Define("171: Qотс ПР7", 118933); args.Define("172: KP ПР8", 70048); args.Define("173: Qвн ПР8", 118852); args.Define("174: Qнн ПР8", 118851);
            args.Define("175: Qотс ПР8", 118934); args.Define("176: KP ПР9", 70049); args.Define("177: Qвн ПР9", 118854); args.Define("178: Qнн ПР9", 118853); args.Define("179: Qотс ПР9", 118935);
            // The current and pressure range registers match the lists set for 49799.. and 49800..
            // in OnDefineEquipTypeParamInfos, so their values export as text.
            args.Define("180: Диап.I ПД1", 49799); args.Define("181: Диап.P ПД1", 49800); args.Define("182: Диап.I ПД2", 49803); args.Define("183: Диап.P ПД2", 49804); args.Define("184: Диап.I ПД3", 49807);
            args.Define("185: Диап.P ПД3", 49808); args.Define("186: Диап.I ПД4", 49811); args.Define("187: Диап.P ПД4", 49812); args.Define("188: Диап.I ПД5", 49815); args.Define("189: Диап.P ПД5", 49816);
            args.Define("190: Диап.I ПД6", 49819); args.Define("191: Диап.P ПД6", 49820); args.Define("192: Pнн ПД1", 118936); args.Define("193: Pвн ПД1", 118937); args.Define("194: Pнн ПД2", 118938);
            args.Define("195: Pвн ПД2", 118939); args.Define("196: Pнн ПД3", 118940); args.Define("197: Pвн ПД3", 118941); args.Define("198: Pнн ПД4", 118942); args.Define("199: Pвн ПД4", 118943);
            args.Define("200: Pнн ПД5", 118944); args.Define("201: Pвн ПД5", 118945); args.Define("202: Pнн ПД6", 118946); args.Define("203: Pвн ПД6", 118947);
        }
        #endregion
    }
}
