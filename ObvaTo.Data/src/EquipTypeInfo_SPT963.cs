/*
 * Builds the fixed description of one calculator model inside a single constructor, on top of the
 * state that EquipTypeInfoSpData3 keeps. In order, it sets the declared capabilities and
 * connection type, the settings and the scheme system kinds. It then defines the measured values
 * of 8 heat systems and 16 channels from address tables, four status words with their event
 * groups, and 239 archive groups of hourly, daily and monthly tables. Every entry goes through a
 * base-class Define* call, and later calls read earlier entries back by key: MeasureParams by name
 * and Tables by number. That is why the order of definition matters. Settings, measured values and
 * tables all draw their numbers from one run, and a few numbers are shared between a setting and a
 * measured value. The last step chooses how the version and serial number are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Describes one calculator model. The constructor fills settings, measured values, status-word
    /// event groups and archive tables through the base-class Define* calls, then says where the
    /// version and serial number are read from.
    /// </summary>
    public sealed partial class EquipTypeInfo_SPT963 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// The base(settings) call finishes before the body runs, so every Define* call and every
        /// lookup in MeasureParams or Tables below acts on an object the base constructor has
        /// already set up. The body never reads settings itself, so everything it defines is the
        /// same for every instance. Being internal, the constructor can be called only from code in
        /// the same assembly.
        /// </summary>
        internal EquipTypeInfo_SPT963(EquipTypeInfoSettings settings)
            : base(settings)
        {
			// Only parameter and archive reading are declared for this model.
			this.Capability = 
				EquipTypeCapabilityEnum.Params |
				EquipTypeCapabilityEnum.Archives ;
			// The model is reached only over the ASDV connection type, for every connection case.
			this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			// Each setting is keyed by the number passed first. The same number is reused below as
			// the address of a measured value, so changing it here alone splits the two apart.
			DefineSettings(new EquipSettingParam(124006, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The version is read from the device for display and is never written back.
			DefineSettings(new EquipSettingParam(124618, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			// The list keys are two-character codes and the values are the unit pairs shown to the
			// user. The keys must stay unique, because a duplicate key would fail when added if
			// values is a dictionary.
			EquipSettingParam config2 = DefineSettings(new EquipSettingParam(124071, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
			// In this table the first digit of a key picks the pressure unit and the second the
			// heat unit. A first digit of 0 gives МПа and 1 gives кгс/см2, while a second digit of
			// 0, 1 or 2 gives ГДж, Гкал or МВт*ч, so "00" reads as ГДж with МПа.
			config2.values.Add("00", "ГДж, МПа");
			// Tracing the rule: "10" has first digit 1, giving кгс/см2, and second digit 0, giving
			// ГДж, which matches the text "ГДж, кгс/см2".
			config2.values.Add("10", "ГДж, кгс/см2");
			// The entries are added in pairs by heat unit, with the МПа key first in each pair.
			// The insertion order is therefore 00, 10, 01, 11, 02, 12 rather than numeric order.
			config2.values.Add("01", "Гкал, МПа");
			config2.values.Add("11", "Гкал, кгс/см2");
			// Keys 02 and 12 add the third heat unit. After these six Add calls the keys cover
			// every combination of the two pressure digits with the three heat digits.
			config2.values.Add("02", "МВт*ч, МПа");
			config2.values.Add("12", "МВт*ч, кгс/см2");

			// 124065 is also the address of the "ContractTime" measured value, and 124066 of
			// "ContractDay". The setting and the value read the same item.
			DefineSettings(new EquipSettingParam(124065, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час"));
			// The contract day at 124066 sits one above the contract hour at 124065. Unlike the
			// List and String settings around it, it is declared with no value-type argument.
			DefineSettings(new EquipSettingParam(124066, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день"));
			// 124072 and 124073 follow the unit-code list at 124071 and are declared with the
			// String value type rather than as lists, so they carry no values entries.
			DefineSettings(new EquipSettingParam(124072, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));
			// This setting differs from the one above only in number, name and display text. Both
			// keep the All purpose and a null third argument, like every setting here.
			DefineSettings(new EquipSettingParam(124073, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));
			// 125726 is also read as the "КС" measured value. It is read-only because it reflects
			// the device's own data.
			DefineSettings(new EquipSettingParam(125726, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Контрольная сумма базы данных", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

			// These are hidden from the settings list. Their numbers sit next to 125619 and
			// 125617, the day and hour tables of the first archive group.
			DefineSettings(new EquipSettingParam(125620, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
			// The hour-structure setting 125618 falls between the first group's hourly table
			// 125617 and daily table 125619. The day-structure setting 125620 falls between that
			// daily table and the monthly table 125621, so settings and archive tables interleave
			// in one run of numbers.
			DefineSettings(new EquipSettingParam(125618, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;

            // Seven scheme system kinds are combined with bitwise OR into one flags value. Adding
            // a kind means OR-ing one more enum member here, while the roles a channel may take
            // are listed separately inside the channel loop.
            this.SchemeSystemType =
                SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS |
                SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.PS |
                SchemeSystemTypeEnum.Refill |
                SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // The per-channel address tables are indexed as [i - 1] by the 16-channel loop below.
            // Each must hold exactly 16 entries, or channel 16 throws IndexOutOfRangeException.
            // The entries are consecutive, so channel 1 is 124737 and channel 16 is 124752.
            int[] tAddr = new int[] {
                //variables Temperatures
				124737, 124738, 124739, 124740, 124741, 124742, 124743, 124744,
				124745, 124746, 124747, 124748, 124749, 124750, 124751, 124752 };
            // Pressure addresses run from 124705 to 124720. Channel 5 therefore reads Pт05 from
            // pAddr[4] = 124705 + 4 = 124709.
            int[] pAddr = new int[] {
                //variables Pressures
				124705, 124706, 124707, 124708, 124709, 124710, 124711, 124712,
				124713, 124714, 124715, 124716, 124717, 124718, 124719, 124720 };
            // Mass addresses 124785 to 124800 begin a contiguous run with the thermal-energy,
            // volume and volume-flow tables that ends at 124848. Each table in the run starts 16
            // above the one before, and channel 3 reads Mт03 from 124787.
            int[] mAddr = new int[] {
                //variables Weights
				124785, 124786, 124787, 124788, 124789, 124790, 124791, 124792,
				124793, 124794, 124795, 124796, 124797, 124798, 124799, 124800 };
            // Volume addresses 124817 to 124832 lie above the thermal-energy table, although
            // voAddr is declared before wAddr, so the declaration order here does not follow the
            // number order. Channel 16 reads Vот16 from 124832.
            int[] voAddr = new int[] {
                //variables Volume
				124817, 124818, 124819, 124820, 124821, 124822, 124823, 124824,
				124825, 124826, 124827, 124828, 124829, 124830, 124831, 124832 };
            // Thermal-energy addresses 124801 to 124816 sit between the mass and volume tables.
            // Channel 10 reads Wт10 from wAddr[9] = 124810.
            int[] wAddr = new int[] {
                //variables thermal energy
				124801, 124802, 124803, 124804, 124805, 124806, 124807, 124808,
				124809, 124810, 124811, 124812, 124813, 124814, 124815, 124816 };
            // Mass-flow addresses 124753 to 124768 start directly after the last temperature
            // address, 124752. Channel 1 reads G1 from gAddr[0] = 124753.
            int[] gAddr = new int[] {
                //variables expences in mass unites
				124753, 124754, 124755, 124756, 124757, 124758, 124759, 124760,
				124761, 124762, 124763, 124764, 124765, 124766, 124767, 124768 };
            // Volume-flow addresses 124833 to 124848 are the highest of the channel addresses.
            // Channel 8 reads F8 from fAddr[7] = 124840.
            int[] fAddr = new int[] {
                //variables expences in volume unites
				124833, 124834, 124835, 124836, 124837, 124838, 124839, 124840,
				124841, 124842, 124843, 124844, 124845, 124846, 124847, 124848 };
            // Pressure-difference addresses 124641 to 124656 are the lowest of the channel
            // addresses and lie below the pressure table. Channel 12 reads dPт12 from dpAddr[11] =
            // 124652.
            int[] dpAddr = new int[] {
                //variables DifferenceOfPressures
                124641, 124642, 124643, 124644, 124645, 124646, 124647, 124648,
                124649, 124650, 124651, 124652, 124653, 124654, 124655, 124656 };
            // These two tables feed the 8-system loop and must hold exactly 8 entries each, for
            // example system 8 gives 125392 and 125400.
            int[] mpAddr = new int[] {
                //variables consumed masses in heat systems
				125385, 125386, 125387, 125388, 125389, 125390, 125391, 125392 };
            // These follow mpAddr directly, so a system's consumed thermal energy sits 8 above its
            // consumed mass, for example 125385 and 125393 for system 1. Both tables fall in the
            // stretch between the last 16-group archive block, which ends at 125360, and the first
            // 8-group block, which starts at 125401.
            int[] wpAddr = new int[] {
                //variables consumed thermal energy in heat systems
				125393, 125394, 125395, 125396, 125397, 125398, 125399, 125400 };

            #region Параметры прибора:

            #region Общие параметры

            // Values defined with an address are read from that number. Values defined without
            // one, such as "tи" and "tэп", carry only their common-parameter kind.
            DefineMeasureParam(new MeasureParam("Time", 124588, CommonParamEnum.DateTime));
            // The contract hour is registered under its own name and the ContractTime kind,
            // separately from the UnitCode2 setting that reads the same 124065.
            DefineMeasureParam(new MeasureParam("ContractTime", 124065, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 124066, CommonParamEnum.ContractDay));
            // Unlike the three entries above it, this value is tagged CrcSettings, and its number
            // 125726 sits between the status words at 125725 and 125727.
            DefineMeasureParam(new MeasureParam("КС", 125726, CommonParamEnum.CrcSettings));
            // This one is excluded from the default selection of parameters.
            DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            // Like "tи", this value has no address. Unlike "tи", it is tagged with a single
            // CommonParamEnum kind instead of a CommonParamGroupEnum group, and it is not excluded
            // from the default selection.
            DefineMeasureParam(new MeasureParam("tэп", CommonParamEnum.TimeIdlePowerLack));
            // The cold-water temperature and pressure at 124593 and 124594 sit next to the outside
            // temperature 124591 and the barometric pressure 124592 defined below. The four form
            // one run, 124591 to 124594, although they are defined out of number order.
            DefineMeasureParam(new MeasureParam("Тхв", 124593, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Рхв", 124594, CommonParamEnum.PressureColdWater));
            // 191558 and 191559 lie well outside the 124xxx and 125xxx numbers used everywhere
            // else in this constructor. They carry the SetData kinds for cold-water temperature
            // and pressure, which are separate from the measured kinds on the two lines above.
            DefineMeasureParam(new MeasureParam("tхв.удал", 191558, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв.удал", 191559, CommonParamEnum.SetDataPressureColdWater));
            // The barometric pressure 124592 is defined before the outside temperature 124591, in
            // the opposite order to their numbers.
            DefineMeasureParam(new MeasureParam("Рб", 124592, CommonParamEnum.PressureBarometric));
            DefineMeasureParam(new MeasureParam("Тнв", 124591, CommonParamEnum.TemperatureOutside));
            // Each status word is defined before its event group, because the group call looks the
            // word up by name in MeasureParams. Reversing the order, or misspelling the name,
            // breaks that lookup.
            DefineMeasureParam(new MeasureParam("СосТр", 125724, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The event group takes its status word's name, and both strings must match.
            // MeasureParams["СосТр"] returns the word defined on the line before at 125724, and
            // the new group is attached to it.
            DefineEquipEventGroup(MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));
            // The second program-format word uses 125725, directly after 125724. The four status
            // words take 125724, 125725, 125727 and 125728, leaving 125726 to the checksum value
            // "КС".
            DefineMeasureParam(new MeasureParam("СосПт", 125725, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));
            // "ВыхК" is the only status word here with false as its second argument. The two
            // bit-string words are laid out with the low bit at the left, while the two program
            // words use the program format.
            DefineMeasureParam(new MeasureParam("ВыхК", 125727, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            // Every event group in this class uses BitNumberStyleEnum.BitNumber, so the four
            // groups differ only in the word they are attached to and that word's format.
            DefineEquipEventGroup(MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));
            // The input word at 125728 shares the bit-string low-at-left format with "ВыхК" but
            // takes true as its second argument, like the two program-format words.
            DefineMeasureParam(new MeasureParam("ВхК", 125728, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));


            #endregion

            #region Теплосистема

            // The heat systems are numbered 1 to 8 and indexed into mpAddr and wpAddr as i - 1.
            // Raising the upper bound needs longer address tables.
            for (int i = 1; i <= 8; i++)
            {
                // The display name is built with String.Format and the unpadded number, so system
                // 3 is named "Теплосистема 3".
                MeasureSystem system = new MeasureSystem(i, String.Format("Теплосистема {0}", i));
                // The system is registered before any value is defined for it, because each
                // MeasureParam in this loop body is built with this system object.
                DefineMeasureSystem(system);

                // Value names are built as prefix plus number without padding, for example "Mп3".
                // They must stay unique across the whole device.
                DefineMeasureParam(new MeasureParam(system, "Mп" + i.ToString(), mpAddr[i - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(system, "Wп" + i.ToString(), wpAddr[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // The time counters per system have no address and are grouped only by kind.
                DefineMeasureParam(new MeasureParam(system, "tрабп" + i.ToString(), CommonParamGroupEnum.TimeWork));
                // Each system gets seven values, two with addresses and five time counters
                // without, so the loop defines 7 × 8 = 56 values.
                DefineMeasureParam(new MeasureParam(system, "tmaxп" + i.ToString(), CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(system, "tminп" + i.ToString(), CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(system, "tфп" + i.ToString(), CommonParamGroupEnum.TimeIdleFailure));
                // All seven names carry the system number as a suffix. The counters use
                // CommonParamGroupEnum groups such as TimeWork, which the device-wide "tи" also
                // uses.
                DefineMeasureParam(new MeasureParam(system, "tнип" + i.ToString(), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            }
            #endregion

            #region ИзмКанал

            // All 16 channels share one group, created and registered before any channel refers to
            // it.
            MeasureChannelGroup measChannelGroup = new MeasureChannelGroup();
            // The group is registered once, outside the loop, and every one of the 16 channels is
            // built with this same object.
            DefineMeasureChannelGroup(measChannelGroup);

            // The channels are numbered 1 to 16 and index every 16-entry address table as i - 1.
            for (int i = 1; i <= 16; i++)
            {
                // This list gives the scheme roles a channel may be assigned. Every channel
                // accepts the same set.
                MeasureChannel channel = new MeasureChannel(measChannelGroup, i, string.Format("Канал {0}", i), null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
                // Each channel is registered before its values, because every MeasureParam below
                // takes the channel as its first argument. With eight values per channel, the loop
                // defines 8 × 16 = 128 channel values.
                DefineMeasureChannel(channel);

                // The names use two-digit numbers, so channel 1 gives "Тт01" and channel 16 gives
                // "Тт16".
                DefineMeasureParam(new MeasureParam(channel, "Тт" + i.ToString("00"), tAddr[i - 1], CommonParamEnum.Temperature));
                // For channel 7 the padded names resolve to Тт07 at 124743, Pт07 at 124711, Mт07
                // at 124791, Wт07 at 124807, Vот07 at 124823 and dPт07 at 124647.
                DefineMeasureParam(new MeasureParam(channel, "Pт" + i.ToString("00"), pAddr[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(channel, "Mт" + i.ToString("00"), mAddr[i - 1], CommonParamEnum.Weight));
                // The thermal-energy value is tagged ThermalEnergy, a CommonParamEnum kind. The
                // consumed thermal energy per heat system uses the ThermalEnergyConsumed group
                // instead.
                DefineMeasureParam(new MeasureParam(channel, "Wт" + i.ToString("00"), wAddr[i - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(channel, "Vот" + i.ToString("00"), voAddr[i - 1], CommonParamEnum.Volume));
                // The "00" format changes only the name. The address still comes from the plain
                // index i - 1, so dPт09 reads dpAddr[8] = 124649.
                DefineMeasureParam(new MeasureParam(channel, "dPт" + i.ToString("00"), dpAddr[i - 1], CommonParamEnum.DifferenceOfPressure));
                // The flow names use unpadded numbers, "G1" to "G16" and "F1" to "F16", unlike the
                // other channel values.
                DefineMeasureParam(new MeasureParam(channel, "G" + i.ToString(), gAddr[i - 1], CommonParamEnum.ExpenseWeight));
                // Volume flow is tagged with both the volume-flow and the weight-flow kinds.
                DefineMeasureParam(new MeasureParam(channel, "F" + i.ToString(), fAddr[i - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
            }
            #endregion

            #endregion

            #region Архивы:

            // Each archive group is an hourly table followed by a daily and a monthly table. The
            // daily and monthly tables are linked to the group's hourly table through
            // this.Tables[hourId], so the hourly table must be defined first or the lookup fails.
            // The depths are 1488 hours, that is 62 days × 24, then 366 days and 36 months, that
            // is three years.
            TableInfo arch;

            #region Tables[0]
            // This first group is the only one defined with true as its third argument. Every
            // later group passes false.
            arch = this.DefineTable(new TableInfo(125617, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
            // The daily table 125619 is passed Tables[125617], the hourly table defined on the
            // line before. Every group has 1488 + 366 + 36 = 1890 rows of declared depth.
            arch = this.DefineTable(new TableInfo(125619, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), this.Tables[125617]);
            // The monthly table takes the same hourly table as its second argument, not the daily
            // one. Group 0's numbers step by two, from 125617 to 125619 to 125621, unlike any
            // later group.
            arch = this.DefineTable(new TableInfo(125621, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36), this.Tables[125617]);
            #endregion

            #region Tables[1]
            // Groups 1 to 6 use three consecutive numbers for hour, day and month, for example
            // 124596, 124597 and 124598.
            arch = this.DefineTable(new TableInfo(124596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 1's daily table 124597 and monthly table 124598 both take Tables[124596]. They
            // are linked to the hourly table and not to each other.
            arch = this.DefineTable(new TableInfo(124597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124596]);
            // The first-group numbers 124596 to 124598 lie below the version setting 124618 and
            // well below group 0's tables at 125617 and above.
            arch = this.DefineTable(new TableInfo(124598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124596]);
            #endregion

            #region Tables[2]
            // In groups 1 to 6 the hourly number is 124596 + 3 × (group − 1). Group 2 gets 124599,
            // with day 124600 and month 124601.
            arch = this.DefineTable(new TableInfo(124599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124599]);
            arch = this.DefineTable(new TableInfo(124601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124599]);
            #endregion

            #region Tables[3]
            // Group 3: 124596 + 6 = 124602 for hours, 124603 for days and 124604 for months. Both
            // later lines pass Tables[124602].
            arch = this.DefineTable(new TableInfo(124602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124602]);
            arch = this.DefineTable(new TableInfo(124604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124602]);
            #endregion

            #region Tables[4]
            // Group 4: 124596 + 9 = 124605, followed by day 124606 and month 124607.
            arch = this.DefineTable(new TableInfo(124605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124605]);
            arch = this.DefineTable(new TableInfo(124607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124605]);
            #endregion

            #region Tables[5]
            // Group 5: 124596 + 12 = 124608 for hours, with day 124609 and month 124610 linked to
            // it.
            arch = this.DefineTable(new TableInfo(124608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124608]);
            arch = this.DefineTable(new TableInfo(124610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124608]);
            #endregion

            #region Tables[6]
            // Group 6 closes the consecutive run. Its hour 124611, day 124612 and month 124613 are
            // the last of the 18 numbers from 124596, and 21 tables are defined by the end of this
            // group.
            arch = this.DefineTable(new TableInfo(124611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124611]);
            arch = this.DefineTable(new TableInfo(124613, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124611]);
            #endregion

            #region Tables[7]
            // Groups 7 to 22 are one block of 16. The hourly numbers run 124881 to 124896, the
            // daily numbers are 16 higher at 124897 to 124912, and the monthly numbers are 32
            // higher at 124913 to 124928.
            arch = this.DefineTable(new TableInfo(124881, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 7 starts the first 16-group block at 124881, 33 above 124848, the last
            // volume-flow address. Its day table is 124881 + 16 = 124897.
            arch = this.DefineTable(new TableInfo(124897, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124881]);
            // The month table is 124881 + 32 = 124913 and, like the day table, it is linked to
            // Tables[124881]. Using +8 here instead would give 124889, the hour number of group
            // 15.
            arch = this.DefineTable(new TableInfo(124913, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124881]);
            #endregion

            #region Tables[8]
            // Group 8 is offset 1 in the block, giving hour 124882, day 124898 and month 124914.
            arch = this.DefineTable(new TableInfo(124882, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124898, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124882]);
            arch = this.DefineTable(new TableInfo(124914, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124882]);
            #endregion

            #region Tables[9]
            // Group 9 is offset 2: hour 124883, day 124899, month 124915. Both later calls look up
            // Tables[124883].
            arch = this.DefineTable(new TableInfo(124883, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124899, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124883]);
            arch = this.DefineTable(new TableInfo(124915, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124883]);
            #endregion

            #region Tables[10]
            // Group 10 uses 124884 for hours. Adding 16 gives day 124900, and adding 32 gives
            // month 124916.
            arch = this.DefineTable(new TableInfo(124884, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124900, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124884]);
            arch = this.DefineTable(new TableInfo(124916, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124884]);
            #endregion

            #region Tables[11]
            // Group 11 sits at offset 4 from 124881, so its numbers are 124885, 124901 and 124917.
            arch = this.DefineTable(new TableInfo(124885, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124901, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124885]);
            arch = this.DefineTable(new TableInfo(124917, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124885]);
            #endregion

            #region Tables[12]
            // Group 12's hour is 124886. A copy of this group that changed only the hour number
            // would still link its day and month tables to Tables[124886].
            arch = this.DefineTable(new TableInfo(124886, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124902, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124886]);
            arch = this.DefineTable(new TableInfo(124918, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124886]);
            #endregion

            #region Tables[13]
            // Group 13 has hour 124887, day 124903 and month 124919, each 16 apart.
            arch = this.DefineTable(new TableInfo(124887, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124903, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124887]);
            arch = this.DefineTable(new TableInfo(124919, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124887]);
            #endregion

            #region Tables[14]
            // Group 14 is offset 7, with hours at 124888, days at 124904 and months at 124920.
            arch = this.DefineTable(new TableInfo(124888, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124904, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124888]);
            arch = this.DefineTable(new TableInfo(124920, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124888]);
            #endregion

            #region Tables[15]
            // Group 15 has hour 124889, day 124905 and month 124921.
            arch = this.DefineTable(new TableInfo(124889, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124905, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124889]);
            arch = this.DefineTable(new TableInfo(124921, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124889]);
            #endregion

            #region Tables[16]
            // Group 16, at offset 9, uses 124890, 124906 and 124922.
            arch = this.DefineTable(new TableInfo(124890, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124906, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124890]);
            arch = this.DefineTable(new TableInfo(124922, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124890]);
            #endregion

            #region Tables[17]
            // Group 17 defines hour 124891, and day 124907 and month 124923 are linked to it.
            arch = this.DefineTable(new TableInfo(124891, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124907, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124891]);
            arch = this.DefineTable(new TableInfo(124923, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124891]);
            #endregion

            #region Tables[18]
            // Group 18 is offset 11: 124892, 124908 and 124924.
            arch = this.DefineTable(new TableInfo(124892, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124908, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124892]);
            arch = this.DefineTable(new TableInfo(124924, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124892]);
            #endregion

            #region Tables[19]
            // Group 19 has hour 124893, day 124909 and month 124925.
            arch = this.DefineTable(new TableInfo(124893, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124909, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124893]);
            arch = this.DefineTable(new TableInfo(124925, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124893]);
            #endregion

            #region Tables[20]
            // Group 20 uses 124894, 124910 and 124926, and its day and month lines pass
            // Tables[124894].
            arch = this.DefineTable(new TableInfo(124894, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124910, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124894]);
            arch = this.DefineTable(new TableInfo(124926, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124894]);
            #endregion

            #region Tables[21]
            // Group 21 is offset 14: hour 124895, day 124911 and month 124927.
            arch = this.DefineTable(new TableInfo(124895, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124911, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124895]);
            arch = this.DefineTable(new TableInfo(124927, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124895]);
            #endregion

            #region Tables[22]
            // Group 22 ends the block at offset 15. Hour 124896 is its last hour number, month
            // 124928 its highest number, and 69 tables are defined by this point.
            arch = this.DefineTable(new TableInfo(124896, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124912, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124896]);
            arch = this.DefineTable(new TableInfo(124928, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124896]);
            #endregion

            #region Tables[23]
            // Block of 16 for groups 23 to 38. Hours run 124929 to 124944, days 124945 to 124960,
            // months 124961 to 124976.
            arch = this.DefineTable(new TableInfo(124929, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 23 starts at 124929, one above group 22's month 124928, so the blocks follow
            // each other without a gap. Its day is 124929 + 16 = 124945.
            arch = this.DefineTable(new TableInfo(124945, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124929]);
            // The month table is 124929 + 32 = 124961, linked to Tables[124929] like the day
            // table.
            arch = this.DefineTable(new TableInfo(124961, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124929]);
            #endregion

            #region Tables[24]
            // Group 24 has hour 124930, day 124946 and month 124962.
            arch = this.DefineTable(new TableInfo(124930, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124946, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124930]);
            arch = this.DefineTable(new TableInfo(124962, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124930]);
            #endregion

            #region Tables[25]
            // Group 25 is offset 2 from 124929: hour 124931, day 124947, month 124963.
            arch = this.DefineTable(new TableInfo(124931, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124947, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124931]);
            arch = this.DefineTable(new TableInfo(124963, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124931]);
            #endregion

            #region Tables[26]
            // Group 26's hour is 124932, and both its day and month lines look up Tables[124932].
            arch = this.DefineTable(new TableInfo(124932, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124948, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124932]);
            arch = this.DefineTable(new TableInfo(124964, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124932]);
            #endregion

            #region Tables[27]
            // Group 27 uses 124933, with day 124949 and month 124965.
            arch = this.DefineTable(new TableInfo(124933, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124949, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124933]);
            arch = this.DefineTable(new TableInfo(124965, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124933]);
            #endregion

            #region Tables[28]
            // Group 28 is offset 5: 124934, 124950 and 124966.
            arch = this.DefineTable(new TableInfo(124934, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124950, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124934]);
            arch = this.DefineTable(new TableInfo(124966, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124934]);
            #endregion

            #region Tables[29]
            // Group 29 has hour 124935, day 124951 and month 124967.
            arch = this.DefineTable(new TableInfo(124935, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124951, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124935]);
            arch = this.DefineTable(new TableInfo(124967, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124935]);
            #endregion

            #region Tables[30]
            // Group 30 uses 124936 for hours, and 124936 + 16 = 124952 and 124936 + 32 = 124968
            // for the rest.
            arch = this.DefineTable(new TableInfo(124936, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124952, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124936]);
            arch = this.DefineTable(new TableInfo(124968, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124936]);
            #endregion

            #region Tables[31]
            // Group 31 is offset 8: hour 124937, day 124953, month 124969.
            arch = this.DefineTable(new TableInfo(124937, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124953, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124937]);
            arch = this.DefineTable(new TableInfo(124969, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124937]);
            #endregion

            #region Tables[32]
            // Group 32 uses 124938, 124954 and 124970.
            arch = this.DefineTable(new TableInfo(124938, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124954, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124938]);
            arch = this.DefineTable(new TableInfo(124970, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124938]);
            #endregion

            #region Tables[33]
            // Group 33 has hour 124939, day 124955 and month 124971.
            arch = this.DefineTable(new TableInfo(124939, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124955, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124939]);
            arch = this.DefineTable(new TableInfo(124971, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124939]);
            #endregion

            #region Tables[34]
            // Group 34 is offset 11: 124940, 124956 and 124972.
            arch = this.DefineTable(new TableInfo(124940, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124956, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124940]);
            arch = this.DefineTable(new TableInfo(124972, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124940]);
            #endregion

            #region Tables[35]
            // Group 35's hour 124941 is linked from day 124957 and month 124973.
            arch = this.DefineTable(new TableInfo(124941, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124957, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124941]);
            arch = this.DefineTable(new TableInfo(124973, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124941]);
            #endregion

            #region Tables[36]
            // Group 36 uses 124942, 124958 and 124974.
            arch = this.DefineTable(new TableInfo(124942, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124958, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124942]);
            arch = this.DefineTable(new TableInfo(124974, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124942]);
            #endregion

            #region Tables[37]
            // Group 37 is offset 14: hour 124943, day 124959, month 124975.
            arch = this.DefineTable(new TableInfo(124943, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124959, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124943]);
            arch = this.DefineTable(new TableInfo(124975, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124943]);
            #endregion

            #region Tables[38]
            // Group 38 ends the block with hour 124944, day 124960 and month 124976. By now 39
            // groups, or 117 tables, are defined.
            arch = this.DefineTable(new TableInfo(124944, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124960, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124944]);
            arch = this.DefineTable(new TableInfo(124976, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124944]);
            #endregion

            #region Tables[39]
            // Block of 16 for groups 39 to 54. Hours run 124977 to 124992, days 124993 to 125008,
            // months 125009 to 125024.
            arch = this.DefineTable(new TableInfo(124977, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 39 starts one above 124976, with hour 124977 and day 124977 + 16 = 124993.
            arch = this.DefineTable(new TableInfo(124993, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124977]);
            // The month is 124977 + 32 = 125009, so the numbers of one group can cross from 124xxx
            // into 125xxx and need not share their leading digits.
            arch = this.DefineTable(new TableInfo(125009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124977]);
            #endregion

            #region Tables[40]
            // Group 40 has hour 124978, day 124994 and month 125010.
            arch = this.DefineTable(new TableInfo(124978, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124994, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124978]);
            arch = this.DefineTable(new TableInfo(125010, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124978]);
            #endregion

            #region Tables[41]
            // Group 41 is offset 2: 124979, 124995 and 125011.
            arch = this.DefineTable(new TableInfo(124979, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124979]);
            arch = this.DefineTable(new TableInfo(125011, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124979]);
            #endregion

            #region Tables[42]
            // Group 42 has hour 124980, day 124996 and month 125012.
            arch = this.DefineTable(new TableInfo(124980, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124996, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124980]);
            arch = this.DefineTable(new TableInfo(125012, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124980]);
            #endregion

            #region Tables[43]
            // Group 43 uses 124981, 124997 and 125013.
            arch = this.DefineTable(new TableInfo(124981, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124997, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124981]);
            arch = this.DefineTable(new TableInfo(125013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124981]);
            #endregion

            #region Tables[44]
            // Group 44 is offset 5: hour 124982, day 124998, month 125014.
            arch = this.DefineTable(new TableInfo(124982, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124998, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124982]);
            arch = this.DefineTable(new TableInfo(125014, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124982]);
            #endregion

            #region Tables[45]
            // Group 45 traced: 124977 + (45 − 39) = 124983 for hours, then 124983 + 16 = 124999
            // and 124983 + 32 = 125015.
            arch = this.DefineTable(new TableInfo(124983, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(124999, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124983]);
            arch = this.DefineTable(new TableInfo(125015, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124983]);
            #endregion

            #region Tables[46]
            // Group 46 has hour 124984, day 125000 and month 125016. Here the day number passes
            // 125000 while the hour number does not.
            arch = this.DefineTable(new TableInfo(124984, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125000, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124984]);
            arch = this.DefineTable(new TableInfo(125016, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124984]);
            #endregion

            #region Tables[47]
            // Group 47 is offset 8: 124985, 125001 and 125017.
            arch = this.DefineTable(new TableInfo(124985, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124985]);
            arch = this.DefineTable(new TableInfo(125017, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124985]);
            #endregion

            #region Tables[48]
            // Group 48 has hour 124986, day 125002 and month 125018.
            arch = this.DefineTable(new TableInfo(124986, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124986]);
            arch = this.DefineTable(new TableInfo(125018, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124986]);
            #endregion

            #region Tables[49]
            // Group 49 uses 124987, 125003 and 125019.
            arch = this.DefineTable(new TableInfo(124987, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124987]);
            arch = this.DefineTable(new TableInfo(125019, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124987]);
            #endregion

            #region Tables[50]
            // Group 50 is offset 11: hour 124988, day 125004, month 125020.
            arch = this.DefineTable(new TableInfo(124988, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124988]);
            arch = this.DefineTable(new TableInfo(125020, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124988]);
            #endregion

            #region Tables[51]
            // Group 51 uses 124989, 125005 and 125021.
            arch = this.DefineTable(new TableInfo(124989, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124989]);
            arch = this.DefineTable(new TableInfo(125021, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124989]);
            #endregion

            #region Tables[52]
            // Group 52's hour 124990 is linked from day 125006 and month 125022.
            arch = this.DefineTable(new TableInfo(124990, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124990]);
            arch = this.DefineTable(new TableInfo(125022, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124990]);
            #endregion

            #region Tables[53]
            // Group 53 is offset 14: 124991, 125007 and 125023.
            arch = this.DefineTable(new TableInfo(124991, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124991]);
            arch = this.DefineTable(new TableInfo(125023, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124991]);
            #endregion

            #region Tables[54]
            // Group 54 closes the block with hour 124992, day 125008 and month 125024, which makes
            // 165 tables so far.
            arch = this.DefineTable(new TableInfo(124992, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[124992]);
            arch = this.DefineTable(new TableInfo(125024, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[124992]);
            #endregion

            #region Tables[55]
            // Block of 16 for groups 55 to 70. Hours run 125025 to 125040, days 125041 to 125056,
            // months 125057 to 125072.
            arch = this.DefineTable(new TableInfo(125025, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 55 starts at 125025, one above 125024, with day 125025 + 16 = 125041.
            arch = this.DefineTable(new TableInfo(125041, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125025]);
            // The month is 125025 + 32 = 125057 and is linked to Tables[125025] like the day
            // table. This block declares 16 × 1488 = 23,808 hourly rows.
            arch = this.DefineTable(new TableInfo(125057, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125025]);
            #endregion

            #region Tables[56]
            // Group 56 has hour 125026, day 125042 and month 125058.
            arch = this.DefineTable(new TableInfo(125026, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125042, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125026]);
            arch = this.DefineTable(new TableInfo(125058, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125026]);
            #endregion

            #region Tables[57]
            // Group 57 uses 125027, 125043 and 125059.
            arch = this.DefineTable(new TableInfo(125027, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125027]);
            arch = this.DefineTable(new TableInfo(125059, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125027]);
            #endregion

            #region Tables[58]
            // Group 58 is offset 3: hour 125028, day 125044, month 125060.
            arch = this.DefineTable(new TableInfo(125028, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125044, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125028]);
            arch = this.DefineTable(new TableInfo(125060, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125028]);
            #endregion

            #region Tables[59]
            // Group 59 uses 125029, 125045 and 125061.
            arch = this.DefineTable(new TableInfo(125029, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125045, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125029]);
            arch = this.DefineTable(new TableInfo(125061, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125029]);
            #endregion

            #region Tables[60]
            // Group 60 has hour 125030, day 125046 and month 125062.
            arch = this.DefineTable(new TableInfo(125030, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125046, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125030]);
            arch = this.DefineTable(new TableInfo(125062, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125030]);
            #endregion

            #region Tables[61]
            // Group 61 is offset 6: 125031, 125047 and 125063.
            arch = this.DefineTable(new TableInfo(125031, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125047, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125031]);
            arch = this.DefineTable(new TableInfo(125063, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125031]);
            #endregion

            #region Tables[62]
            // Group 62 has hour 125032, day 125048 and month 125064.
            arch = this.DefineTable(new TableInfo(125032, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125032]);
            arch = this.DefineTable(new TableInfo(125064, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125032]);
            #endregion

            #region Tables[63]
            // Group 63 uses 125033, 125049 and 125065.
            arch = this.DefineTable(new TableInfo(125033, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125033]);
            arch = this.DefineTable(new TableInfo(125065, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125033]);
            #endregion

            #region Tables[64]
            // Group 64 is offset 9: hour 125034, day 125050, month 125066.
            arch = this.DefineTable(new TableInfo(125034, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125050, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125034]);
            arch = this.DefineTable(new TableInfo(125066, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125034]);
            #endregion

            #region Tables[65]
            // Group 65 uses 125035, 125051 and 125067.
            arch = this.DefineTable(new TableInfo(125035, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125051, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125035]);
            arch = this.DefineTable(new TableInfo(125067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125035]);
            #endregion

            #region Tables[66]
            // Group 66 has hour 125036, day 125052 and month 125068.
            arch = this.DefineTable(new TableInfo(125036, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125052, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125036]);
            arch = this.DefineTable(new TableInfo(125068, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125036]);
            #endregion

            #region Tables[67]
            // Group 67 is offset 12: 125037, 125053 and 125069.
            arch = this.DefineTable(new TableInfo(125037, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125053, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125037]);
            arch = this.DefineTable(new TableInfo(125069, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125037]);
            #endregion

            #region Tables[68]
            // Group 68 has hour 125038, day 125054 and month 125070.
            arch = this.DefineTable(new TableInfo(125038, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125054, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125038]);
            arch = this.DefineTable(new TableInfo(125070, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125038]);
            #endregion

            #region Tables[69]
            // Group 69 uses 125039, 125055 and 125071.
            arch = this.DefineTable(new TableInfo(125039, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125055, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125039]);
            arch = this.DefineTable(new TableInfo(125071, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125039]);
            #endregion

            #region Tables[70]
            // Group 70 ends this block with hour 125040, day 125056 and month 125072, bringing the
            // total to 213 tables.
            arch = this.DefineTable(new TableInfo(125040, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125056, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125040]);
            arch = this.DefineTable(new TableInfo(125072, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125040]);
            #endregion

            #region Tables[71]
            // Block of 16 for groups 71 to 86. Hours run 125073 to 125088, days 125089 to 125104,
            // months 125105 to 125120.
            arch = this.DefineTable(new TableInfo(125073, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 71's day is 125073 + 16 = 125089, and the block starts one above group 70's
            // month 125072.
            arch = this.DefineTable(new TableInfo(125089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125073]);
            // The month is 125073 + 32 = 125105. Each 16-group block spans 48 consecutive numbers,
            // here 125073 to 125120.
            arch = this.DefineTable(new TableInfo(125105, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125073]);
            #endregion

            #region Tables[72]
            // Group 72 has hour 125074, day 125090 and month 125106.
            arch = this.DefineTable(new TableInfo(125074, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125074]);
            arch = this.DefineTable(new TableInfo(125106, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125074]);
            #endregion

            #region Tables[73]
            // Group 73 is offset 2: 125075, 125091 and 125107.
            arch = this.DefineTable(new TableInfo(125075, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125075]);
            arch = this.DefineTable(new TableInfo(125107, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125075]);
            #endregion

            #region Tables[74]
            // Group 74 has hour 125076, day 125092 and month 125108.
            arch = this.DefineTable(new TableInfo(125076, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125092, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125076]);
            arch = this.DefineTable(new TableInfo(125108, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125076]);
            #endregion

            #region Tables[75]
            // Group 75 uses 125077, 125093 and 125109.
            arch = this.DefineTable(new TableInfo(125077, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125093, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125077]);
            arch = this.DefineTable(new TableInfo(125109, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125077]);
            #endregion

            #region Tables[76]
            // Group 76 is offset 5: hour 125078, day 125094, month 125110.
            arch = this.DefineTable(new TableInfo(125078, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125078]);
            arch = this.DefineTable(new TableInfo(125110, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125078]);
            #endregion

            #region Tables[77]
            // Group 77 uses 125079, 125095 and 125111, and both later lines pass Tables[125079].
            arch = this.DefineTable(new TableInfo(125079, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125095, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125079]);
            arch = this.DefineTable(new TableInfo(125111, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125079]);
            #endregion

            #region Tables[78]
            // Group 78 has hour 125080, day 125096 and month 125112.
            arch = this.DefineTable(new TableInfo(125080, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125080]);
            arch = this.DefineTable(new TableInfo(125112, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125080]);
            #endregion

            #region Tables[79]
            // Group 79 is offset 8: 125081, 125097 and 125113.
            arch = this.DefineTable(new TableInfo(125081, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125081]);
            arch = this.DefineTable(new TableInfo(125113, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125081]);
            #endregion

            #region Tables[80]
            // Group 80 has hour 125082, day 125098 and month 125114.
            arch = this.DefineTable(new TableInfo(125082, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125098, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125082]);
            arch = this.DefineTable(new TableInfo(125114, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125082]);
            #endregion

            #region Tables[81]
            // Group 81 uses 125083, 125099 and 125115.
            arch = this.DefineTable(new TableInfo(125083, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125099, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125083]);
            arch = this.DefineTable(new TableInfo(125115, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125083]);
            #endregion

            #region Tables[82]
            // Group 82 is offset 11: hour 125084, day 125100, month 125116.
            arch = this.DefineTable(new TableInfo(125084, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125100, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125084]);
            arch = this.DefineTable(new TableInfo(125116, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125084]);
            #endregion

            #region Tables[83]
            // Group 83 uses 125085, 125101 and 125117.
            arch = this.DefineTable(new TableInfo(125085, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125101, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125085]);
            arch = this.DefineTable(new TableInfo(125117, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125085]);
            #endregion

            #region Tables[84]
            // Group 84 has hour 125086, day 125102 and month 125118.
            arch = this.DefineTable(new TableInfo(125086, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125102, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125086]);
            arch = this.DefineTable(new TableInfo(125118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125086]);
            #endregion

            #region Tables[85]
            // Group 85 is offset 14: 125087, 125103 and 125119.
            arch = this.DefineTable(new TableInfo(125087, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125103, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125087]);
            arch = this.DefineTable(new TableInfo(125119, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125087]);
            #endregion

            #region Tables[86]
            // Group 86 ends the block with hour 125088, day 125104 and month 125120, and 87 groups
            // × 3 = 261 tables are now defined.
            arch = this.DefineTable(new TableInfo(125088, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125104, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125088]);
            arch = this.DefineTable(new TableInfo(125120, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125088]);
            #endregion

            #region Tables[87]
            // Block of 16 for groups 87 to 102. Hours run 125121 to 125136, days 125137 to 125152,
            // months 125153 to 125168.
            arch = this.DefineTable(new TableInfo(125121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 87 starts at 125121, with day 125121 + 16 = 125137.
            arch = this.DefineTable(new TableInfo(125137, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125121]);
            // The month is 125121 + 32 = 125153. This block adds 16 × 366 = 5,856 daily rows.
            arch = this.DefineTable(new TableInfo(125153, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125121]);
            #endregion

            #region Tables[88]
            // Group 88 has hour 125122, day 125138 and month 125154.
            arch = this.DefineTable(new TableInfo(125122, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125138, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125122]);
            arch = this.DefineTable(new TableInfo(125154, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125122]);
            #endregion

            #region Tables[89]
            // Group 89 is offset 2: 125123, 125139 and 125155.
            arch = this.DefineTable(new TableInfo(125123, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125139, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125123]);
            arch = this.DefineTable(new TableInfo(125155, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125123]);
            #endregion

            #region Tables[90]
            // Group 90 has hour 125124, day 125140 and month 125156.
            arch = this.DefineTable(new TableInfo(125124, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125140, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125124]);
            arch = this.DefineTable(new TableInfo(125156, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125124]);
            #endregion

            #region Tables[91]
            // Group 91 uses 125125, 125141 and 125157.
            arch = this.DefineTable(new TableInfo(125125, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125141, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125125]);
            arch = this.DefineTable(new TableInfo(125157, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125125]);
            #endregion

            #region Tables[92]
            // Group 92 is offset 5: hour 125126, day 125142, month 125158.
            arch = this.DefineTable(new TableInfo(125126, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125142, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125126]);
            arch = this.DefineTable(new TableInfo(125158, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125126]);
            #endregion

            #region Tables[93]
            // Group 93 uses 125127, 125143 and 125159.
            arch = this.DefineTable(new TableInfo(125127, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125143, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125127]);
            arch = this.DefineTable(new TableInfo(125159, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125127]);
            #endregion

            #region Tables[94]
            // Group 94 has hour 125128, day 125144 and month 125160.
            arch = this.DefineTable(new TableInfo(125128, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125144, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125128]);
            arch = this.DefineTable(new TableInfo(125160, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125128]);
            #endregion

            #region Tables[95]
            // Group 95 is offset 8: 125129, 125145 and 125161.
            arch = this.DefineTable(new TableInfo(125129, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125145, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125129]);
            arch = this.DefineTable(new TableInfo(125161, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125129]);
            #endregion

            #region Tables[96]
            // Group 96 has hour 125130, day 125146 and month 125162.
            arch = this.DefineTable(new TableInfo(125130, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125146, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125130]);
            arch = this.DefineTable(new TableInfo(125162, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125130]);
            #endregion

            #region Tables[97]
            // Group 97 uses 125131, 125147 and 125163.
            arch = this.DefineTable(new TableInfo(125131, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125147, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125131]);
            arch = this.DefineTable(new TableInfo(125163, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125131]);
            #endregion

            #region Tables[98]
            // Group 98 is offset 11: hour 125132, day 125148, month 125164.
            arch = this.DefineTable(new TableInfo(125132, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125148, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125132]);
            arch = this.DefineTable(new TableInfo(125164, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125132]);
            #endregion

            #region Tables[99]
            // Group 99 uses 125133, 125149 and 125165.
            arch = this.DefineTable(new TableInfo(125133, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125149, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125133]);
            arch = this.DefineTable(new TableInfo(125165, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125133]);
            #endregion

            #region Tables[100]
            // Group 100 has hour 125134, day 125150 and month 125166.
            arch = this.DefineTable(new TableInfo(125134, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125150, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125134]);
            arch = this.DefineTable(new TableInfo(125166, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125134]);
            #endregion

            #region Tables[101]
            // Group 101 is offset 14: 125135, 125151 and 125167.
            arch = this.DefineTable(new TableInfo(125135, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125151, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125135]);
            arch = this.DefineTable(new TableInfo(125167, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125135]);
            #endregion

            #region Tables[102]
            // Group 102 closes the block with hour 125136, day 125152 and month 125168, for 309
            // tables so far.
            arch = this.DefineTable(new TableInfo(125136, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125152, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125136]);
            arch = this.DefineTable(new TableInfo(125168, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125136]);
            #endregion

            #region Tables[103]
            // Block of 16 for groups 103 to 118. Hours run 125169 to 125184, days 125185 to
            // 125200, months 125201 to 125216.
            arch = this.DefineTable(new TableInfo(125169, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 103 starts at 125169, one above 125168, with day 125169 + 16 = 125185.
            arch = this.DefineTable(new TableInfo(125185, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125169]);
            // The month is 125169 + 32 = 125201, linked to Tables[125169] and not to the day
            // table.
            arch = this.DefineTable(new TableInfo(125201, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125169]);
            #endregion

            #region Tables[104]
            // Group 104 has hour 125170, day 125186 and month 125202.
            arch = this.DefineTable(new TableInfo(125170, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125186, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125170]);
            arch = this.DefineTable(new TableInfo(125202, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125170]);
            #endregion

            #region Tables[105]
            // Group 105 is offset 2: 125171, 125187 and 125203.
            arch = this.DefineTable(new TableInfo(125171, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125187, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125171]);
            arch = this.DefineTable(new TableInfo(125203, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125171]);
            #endregion

            #region Tables[106]
            // Group 106 has hour 125172, day 125188 and month 125204.
            arch = this.DefineTable(new TableInfo(125172, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125188, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125172]);
            arch = this.DefineTable(new TableInfo(125204, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125172]);
            #endregion

            #region Tables[107]
            // Group 107 uses 125173, 125189 and 125205.
            arch = this.DefineTable(new TableInfo(125173, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125189, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125173]);
            arch = this.DefineTable(new TableInfo(125205, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125173]);
            #endregion

            #region Tables[108]
            // Group 108 is offset 5: hour 125174, day 125190, month 125206.
            arch = this.DefineTable(new TableInfo(125174, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125190, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125174]);
            arch = this.DefineTable(new TableInfo(125206, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125174]);
            #endregion

            #region Tables[109]
            // Group 109 uses 125175, 125191 and 125207.
            arch = this.DefineTable(new TableInfo(125175, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125191, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125175]);
            arch = this.DefineTable(new TableInfo(125207, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125175]);
            #endregion

            #region Tables[110]
            // Group 110 has hour 125176, day 125192 and month 125208.
            arch = this.DefineTable(new TableInfo(125176, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125192, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125176]);
            arch = this.DefineTable(new TableInfo(125208, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125176]);
            #endregion

            #region Tables[111]
            // Group 111 is offset 8: 125177, 125193 and 125209.
            arch = this.DefineTable(new TableInfo(125177, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125193, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125177]);
            arch = this.DefineTable(new TableInfo(125209, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125177]);
            #endregion

            #region Tables[112]
            // Group 112 has hour 125178, day 125194 and month 125210.
            arch = this.DefineTable(new TableInfo(125178, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125194, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125178]);
            arch = this.DefineTable(new TableInfo(125210, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125178]);
            #endregion

            #region Tables[113]
            // Group 113 uses 125179, 125195 and 125211.
            arch = this.DefineTable(new TableInfo(125179, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125195, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125179]);
            arch = this.DefineTable(new TableInfo(125211, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125179]);
            #endregion

            #region Tables[114]
            // Group 114 is offset 11: hour 125180, day 125196, month 125212.
            arch = this.DefineTable(new TableInfo(125180, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125196, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125180]);
            arch = this.DefineTable(new TableInfo(125212, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125180]);
            #endregion

            #region Tables[115]
            // Group 115 uses 125181, 125197 and 125213.
            arch = this.DefineTable(new TableInfo(125181, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125197, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125181]);
            arch = this.DefineTable(new TableInfo(125213, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125181]);
            #endregion

            #region Tables[116]
            // Group 116 has hour 125182, day 125198 and month 125214.
            arch = this.DefineTable(new TableInfo(125182, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125198, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125182]);
            arch = this.DefineTable(new TableInfo(125214, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125182]);
            #endregion

            #region Tables[117]
            // Group 117 is offset 14: 125183, 125199 and 125215.
            arch = this.DefineTable(new TableInfo(125183, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125199, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125183]);
            arch = this.DefineTable(new TableInfo(125215, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125183]);
            #endregion

            #region Tables[118]
            // Group 118 ends this block with hour 125184, day 125200 and month 125216, bringing
            // the total to 357 tables.
            arch = this.DefineTable(new TableInfo(125184, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125200, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125184]);
            arch = this.DefineTable(new TableInfo(125216, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125184]);
            #endregion

            #region Tables[119]
            // Block of 16 for groups 119 to 134. Hours run 125217 to 125232, days 125233 to
            // 125248, months 125249 to 125264.
            arch = this.DefineTable(new TableInfo(125217, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 119 starts at 125217, with day 125217 + 16 = 125233.
            arch = this.DefineTable(new TableInfo(125233, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125217]);
            // The month is 125217 + 32 = 125249. Each block of 16 adds 16 × 36 = 576 monthly rows.
            arch = this.DefineTable(new TableInfo(125249, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125217]);
            #endregion

            #region Tables[120]
            // Group 120 has hour 125218, day 125234 and month 125250.
            arch = this.DefineTable(new TableInfo(125218, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125234, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125218]);
            arch = this.DefineTable(new TableInfo(125250, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125218]);
            #endregion

            #region Tables[121]
            // Group 121 is offset 2: 125219, 125235 and 125251.
            arch = this.DefineTable(new TableInfo(125219, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125235, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125219]);
            arch = this.DefineTable(new TableInfo(125251, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125219]);
            #endregion

            #region Tables[122]
            // Group 122 has hour 125220, day 125236 and month 125252.
            arch = this.DefineTable(new TableInfo(125220, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125236, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125220]);
            arch = this.DefineTable(new TableInfo(125252, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125220]);
            #endregion

            #region Tables[123]
            // Group 123 uses 125221, 125237 and 125253.
            arch = this.DefineTable(new TableInfo(125221, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125221]);
            arch = this.DefineTable(new TableInfo(125253, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125221]);
            #endregion

            #region Tables[124]
            // Group 124 is offset 5: hour 125222, day 125238, month 125254.
            arch = this.DefineTable(new TableInfo(125222, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125222]);
            arch = this.DefineTable(new TableInfo(125254, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125222]);
            #endregion

            #region Tables[125]
            // Group 125 uses 125223, 125239 and 125255.
            arch = this.DefineTable(new TableInfo(125223, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125239, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125223]);
            arch = this.DefineTable(new TableInfo(125255, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125223]);
            #endregion

            #region Tables[126]
            // Group 126 has hour 125224, day 125240 and month 125256.
            arch = this.DefineTable(new TableInfo(125224, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125240, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125224]);
            arch = this.DefineTable(new TableInfo(125256, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125224]);
            #endregion

            #region Tables[127]
            // Group 127 is offset 8: 125225, 125241 and 125257.
            arch = this.DefineTable(new TableInfo(125225, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125241, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125225]);
            arch = this.DefineTable(new TableInfo(125257, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125225]);
            #endregion

            #region Tables[128]
            // Group 128 has hour 125226, day 125242 and month 125258.
            arch = this.DefineTable(new TableInfo(125226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125242, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125226]);
            arch = this.DefineTable(new TableInfo(125258, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125226]);
            #endregion

            #region Tables[129]
            // Group 129 uses 125227, 125243 and 125259.
            arch = this.DefineTable(new TableInfo(125227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125243, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125227]);
            arch = this.DefineTable(new TableInfo(125259, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125227]);
            #endregion

            #region Tables[130]
            // Group 130 is offset 11: hour 125228, day 125244, month 125260.
            arch = this.DefineTable(new TableInfo(125228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125244, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125228]);
            arch = this.DefineTable(new TableInfo(125260, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125228]);
            #endregion

            #region Tables[131]
            // Group 131 uses 125229, 125245 and 125261.
            arch = this.DefineTable(new TableInfo(125229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125245, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125229]);
            arch = this.DefineTable(new TableInfo(125261, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125229]);
            #endregion

            #region Tables[132]
            // Group 132 has hour 125230, day 125246 and month 125262.
            arch = this.DefineTable(new TableInfo(125230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125246, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125230]);
            arch = this.DefineTable(new TableInfo(125262, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125230]);
            #endregion

            #region Tables[133]
            // Group 133 is offset 14: 125231, 125247 and 125263.
            arch = this.DefineTable(new TableInfo(125231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125247, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125231]);
            arch = this.DefineTable(new TableInfo(125263, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125231]);
            #endregion

            #region Tables[134]
            // Group 134 closes the block with hour 125232, day 125248 and month 125264, for 405
            // tables so far.
            arch = this.DefineTable(new TableInfo(125232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125248, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125232]);
            arch = this.DefineTable(new TableInfo(125264, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125232]);
            #endregion

            #region Tables[135]
            // Block of 16 for groups 135 to 150. Hours run 125265 to 125280, days 125281 to
            // 125296, months 125297 to 125312.
            arch = this.DefineTable(new TableInfo(125265, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 135 starts at 125265, one above 125264, with day 125265 + 16 = 125281.
            arch = this.DefineTable(new TableInfo(125281, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125265]);
            // The month is 125265 + 32 = 125297, passed Tables[125265] like the day table.
            arch = this.DefineTable(new TableInfo(125297, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125265]);
            #endregion

            #region Tables[136]
            // Group 136 has hour 125266, day 125282 and month 125298.
            arch = this.DefineTable(new TableInfo(125266, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125282, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125266]);
            arch = this.DefineTable(new TableInfo(125298, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125266]);
            #endregion

            #region Tables[137]
            // Group 137 is offset 2: 125267, 125283 and 125299.
            arch = this.DefineTable(new TableInfo(125267, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125283, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125267]);
            arch = this.DefineTable(new TableInfo(125299, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125267]);
            #endregion

            #region Tables[138]
            // Group 138 has hour 125268, day 125284 and month 125300.
            arch = this.DefineTable(new TableInfo(125268, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125284, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125268]);
            arch = this.DefineTable(new TableInfo(125300, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125268]);
            #endregion

            #region Tables[139]
            // Group 139 uses 125269, 125285 and 125301.
            arch = this.DefineTable(new TableInfo(125269, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125285, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125269]);
            arch = this.DefineTable(new TableInfo(125301, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125269]);
            #endregion

            #region Tables[140]
            // Group 140 is offset 5: hour 125270, day 125286, month 125302.
            arch = this.DefineTable(new TableInfo(125270, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125286, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125270]);
            arch = this.DefineTable(new TableInfo(125302, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125270]);
            #endregion

            #region Tables[141]
            // Group 141 uses 125271, 125287 and 125303.
            arch = this.DefineTable(new TableInfo(125271, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125287, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125271]);
            arch = this.DefineTable(new TableInfo(125303, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125271]);
            #endregion

            #region Tables[142]
            // Group 142 has hour 125272, day 125288 and month 125304.
            arch = this.DefineTable(new TableInfo(125272, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125288, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125272]);
            arch = this.DefineTable(new TableInfo(125304, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125272]);
            #endregion

            #region Tables[143]
            // Group 143 is offset 8: 125273, 125289 and 125305.
            arch = this.DefineTable(new TableInfo(125273, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125289, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125273]);
            arch = this.DefineTable(new TableInfo(125305, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125273]);
            #endregion

            #region Tables[144]
            // Group 144 has hour 125274, day 125290 and month 125306.
            arch = this.DefineTable(new TableInfo(125274, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125290, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125274]);
            arch = this.DefineTable(new TableInfo(125306, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125274]);
            #endregion

            #region Tables[145]
            // Group 145 uses 125275, 125291 and 125307.
            arch = this.DefineTable(new TableInfo(125275, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125291, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125275]);
            arch = this.DefineTable(new TableInfo(125307, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125275]);
            #endregion

            #region Tables[146]
            // Group 146 is offset 11: hour 125276, day 125292, month 125308.
            arch = this.DefineTable(new TableInfo(125276, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125292, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125276]);
            arch = this.DefineTable(new TableInfo(125308, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125276]);
            #endregion

            #region Tables[147]
            // Group 147 uses 125277, 125293 and 125309.
            arch = this.DefineTable(new TableInfo(125277, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125293, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125277]);
            arch = this.DefineTable(new TableInfo(125309, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125277]);
            #endregion

            #region Tables[148]
            // Group 148 has hour 125278, day 125294 and month 125310.
            arch = this.DefineTable(new TableInfo(125278, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125294, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125278]);
            arch = this.DefineTable(new TableInfo(125310, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125278]);
            #endregion

            #region Tables[149]
            // Group 149 is offset 14: 125279, 125295 and 125311.
            arch = this.DefineTable(new TableInfo(125279, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125295, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125279]);
            arch = this.DefineTable(new TableInfo(125311, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125279]);
            #endregion

            #region Tables[150]
            // Group 150 ends the block with hour 125280, day 125296 and month 125312, bringing the
            // total to 453 tables.
            arch = this.DefineTable(new TableInfo(125280, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125296, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125280]);
            arch = this.DefineTable(new TableInfo(125312, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125280]);
            #endregion

            #region Tables[151]
            // Last block of 16, groups 151 to 166. Hours run 125313 to 125328, days 125329 to
            // 125344, months 125345 to 125360.
            arch = this.DefineTable(new TableInfo(125313, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 151 starts the last 16-group block at 125313, with day 125313 + 16 = 125329.
            arch = this.DefineTable(new TableInfo(125329, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125313]);
            // The month is 125313 + 32 = 125345, and this block's 48 numbers end at 125360.
            arch = this.DefineTable(new TableInfo(125345, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125313]);
            #endregion

            #region Tables[152]
            // Group 152 has hour 125314, day 125330 and month 125346.
            arch = this.DefineTable(new TableInfo(125314, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125330, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125314]);
            arch = this.DefineTable(new TableInfo(125346, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125314]);
            #endregion

            #region Tables[153]
            // Group 153 is offset 2: 125315, 125331 and 125347.
            arch = this.DefineTable(new TableInfo(125315, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125331, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125315]);
            arch = this.DefineTable(new TableInfo(125347, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125315]);
            #endregion

            #region Tables[154]
            // Group 154 has hour 125316, day 125332 and month 125348.
            arch = this.DefineTable(new TableInfo(125316, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125332, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125316]);
            arch = this.DefineTable(new TableInfo(125348, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125316]);
            #endregion

            #region Tables[155]
            // Group 155 uses 125317, 125333 and 125349.
            arch = this.DefineTable(new TableInfo(125317, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125333, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125317]);
            arch = this.DefineTable(new TableInfo(125349, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125317]);
            #endregion

            #region Tables[156]
            // Group 156 is offset 5: hour 125318, day 125334, month 125350.
            arch = this.DefineTable(new TableInfo(125318, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125334, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125318]);
            arch = this.DefineTable(new TableInfo(125350, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125318]);
            #endregion

            #region Tables[157]
            // Group 157 uses 125319, 125335 and 125351.
            arch = this.DefineTable(new TableInfo(125319, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125335, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125319]);
            arch = this.DefineTable(new TableInfo(125351, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125319]);
            #endregion

            #region Tables[158]
            // Group 158 has hour 125320, day 125336 and month 125352.
            arch = this.DefineTable(new TableInfo(125320, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125336, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125320]);
            arch = this.DefineTable(new TableInfo(125352, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125320]);
            #endregion

            #region Tables[159]
            // Group 159 is offset 8: 125321, 125337 and 125353.
            arch = this.DefineTable(new TableInfo(125321, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125337, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125321]);
            arch = this.DefineTable(new TableInfo(125353, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125321]);
            #endregion

            #region Tables[160]
            // Group 160 has hour 125322, day 125338 and month 125354.
            arch = this.DefineTable(new TableInfo(125322, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125338, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125322]);
            arch = this.DefineTable(new TableInfo(125354, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125322]);
            #endregion

            #region Tables[161]
            // Group 161 uses 125323, 125339 and 125355.
            arch = this.DefineTable(new TableInfo(125323, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125339, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125323]);
            arch = this.DefineTable(new TableInfo(125355, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125323]);
            #endregion

            #region Tables[162]
            // Group 162 is offset 11: hour 125324, day 125340, month 125356.
            arch = this.DefineTable(new TableInfo(125324, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125340, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125324]);
            arch = this.DefineTable(new TableInfo(125356, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125324]);
            #endregion

            #region Tables[163]
            // Group 163 uses 125325, 125341 and 125357.
            arch = this.DefineTable(new TableInfo(125325, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125341, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125325]);
            arch = this.DefineTable(new TableInfo(125357, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125325]);
            #endregion

            #region Tables[164]
            // Group 164 has hour 125326, day 125342 and month 125358.
            arch = this.DefineTable(new TableInfo(125326, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125342, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125326]);
            arch = this.DefineTable(new TableInfo(125358, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125326]);
            #endregion

            #region Tables[165]
            // Group 165 is offset 14: 125327, 125343 and 125359.
            arch = this.DefineTable(new TableInfo(125327, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125343, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125327]);
            arch = this.DefineTable(new TableInfo(125359, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125327]);
            #endregion

            #region Tables[166]
            // Group 166 closes the 16-group blocks with hour 125328, day 125344 and month 125360.
            // 501 tables are defined at this point.
            arch = this.DefineTable(new TableInfo(125328, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125344, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125328]);
            arch = this.DefineTable(new TableInfo(125360, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125328]);
            #endregion

            #region Tables[167]
            // From here the blocks hold 8 groups, so the day offset is +8 and the month offset is
            // +16. Groups 167 to 174 have hours 125401 to 125408, days 125409 to 125416 and months
            // 125417 to 125424.
            arch = this.DefineTable(new TableInfo(125401, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 167's day is 125401 + 8 = 125409. Using the +16 offset of the earlier blocks
            // would give 125417, which is this group's own monthly number.
            arch = this.DefineTable(new TableInfo(125409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125401]);
            // The month is 125401 + 16 = 125417. Each 8-group block spans 24 consecutive numbers,
            // here 125401 to 125424.
            arch = this.DefineTable(new TableInfo(125417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125401]);
            #endregion

            #region Tables[168]
            // Group 168 is offset 1: hour 125402, day 125410, month 125418.
            arch = this.DefineTable(new TableInfo(125402, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125402]);
            arch = this.DefineTable(new TableInfo(125418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125402]);
            #endregion

            #region Tables[169]
            // Group 169 has hour 125403, day 125411 and month 125419.
            arch = this.DefineTable(new TableInfo(125403, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125403]);
            arch = this.DefineTable(new TableInfo(125419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125403]);
            #endregion

            #region Tables[170]
            // Group 170 uses 125404, 125412 and 125420.
            arch = this.DefineTable(new TableInfo(125404, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125404]);
            arch = this.DefineTable(new TableInfo(125420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125404]);
            #endregion

            #region Tables[171]
            // Group 171 is offset 4: hour 125405, day 125413, month 125421.
            arch = this.DefineTable(new TableInfo(125405, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125405]);
            arch = this.DefineTable(new TableInfo(125421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125405]);
            #endregion

            #region Tables[172]
            // Group 172 has hour 125406, day 125414 and month 125422.
            arch = this.DefineTable(new TableInfo(125406, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125406]);
            arch = this.DefineTable(new TableInfo(125422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125406]);
            #endregion

            #region Tables[173]
            // Group 173 uses 125407, 125415 and 125423.
            arch = this.DefineTable(new TableInfo(125407, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125407]);
            arch = this.DefineTable(new TableInfo(125423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125407]);
            #endregion

            #region Tables[174]
            // Group 174 ends the block with hour 125408, day 125416 and month 125424, for 525
            // tables so far.
            arch = this.DefineTable(new TableInfo(125408, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125408]);
            arch = this.DefineTable(new TableInfo(125424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125408]);
            #endregion

            #region Tables[175]
            // Block of 8 for groups 175 to 182. Hours run 125425 to 125432, days 125433 to 125440,
            // months 125441 to 125448.
            arch = this.DefineTable(new TableInfo(125425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 175 starts at 125425, one above 125424, with day 125425 + 8 = 125433.
            arch = this.DefineTable(new TableInfo(125433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125425]);
            // The month is 125425 + 16 = 125441. An 8-group block declares 8 × 1488 = 11,904
            // hourly rows.
            arch = this.DefineTable(new TableInfo(125441, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125425]);
            #endregion

            #region Tables[176]
            // Group 176 is offset 1: 125426, 125434 and 125442.
            arch = this.DefineTable(new TableInfo(125426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125426]);
            arch = this.DefineTable(new TableInfo(125442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125426]);
            #endregion

            #region Tables[177]
            // Group 177 has hour 125427, day 125435 and month 125443.
            arch = this.DefineTable(new TableInfo(125427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125427]);
            arch = this.DefineTable(new TableInfo(125443, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125427]);
            #endregion

            #region Tables[178]
            // Group 178 uses 125428, 125436 and 125444.
            arch = this.DefineTable(new TableInfo(125428, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125428]);
            arch = this.DefineTable(new TableInfo(125444, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125428]);
            #endregion

            #region Tables[179]
            // Group 179 is offset 4: hour 125429, day 125437, month 125445.
            arch = this.DefineTable(new TableInfo(125429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125429]);
            arch = this.DefineTable(new TableInfo(125445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125429]);
            #endregion

            #region Tables[180]
            // Group 180 has hour 125430, day 125438 and month 125446.
            arch = this.DefineTable(new TableInfo(125430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125430]);
            arch = this.DefineTable(new TableInfo(125446, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125430]);
            #endregion

            #region Tables[181]
            // Group 181 uses 125431, 125439 and 125447.
            arch = this.DefineTable(new TableInfo(125431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125431]);
            arch = this.DefineTable(new TableInfo(125447, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125431]);
            #endregion

            #region Tables[182]
            // Group 182 closes the block with hour 125432, day 125440 and month 125448, bringing
            // the total to 549 tables.
            arch = this.DefineTable(new TableInfo(125432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125440, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125432]);
            arch = this.DefineTable(new TableInfo(125448, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125432]);
            #endregion

            #region Tables[183]
            // Block of 8 for groups 183 to 190. Hours run 125449 to 125456, days 125457 to 125464,
            // months 125465 to 125472.
            arch = this.DefineTable(new TableInfo(125449, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 183 starts at 125449, with day 125449 + 8 = 125457.
            arch = this.DefineTable(new TableInfo(125457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125449]);
            // The month is 125449 + 16 = 125465, linked to Tables[125449].
            arch = this.DefineTable(new TableInfo(125465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125449]);
            #endregion

            #region Tables[184]
            // Group 184 is offset 1: 125450, 125458 and 125466.
            arch = this.DefineTable(new TableInfo(125450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125450]);
            arch = this.DefineTable(new TableInfo(125466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125450]);
            #endregion

            #region Tables[185]
            // Group 185 has hour 125451, day 125459 and month 125467.
            arch = this.DefineTable(new TableInfo(125451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125451]);
            arch = this.DefineTable(new TableInfo(125467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125451]);
            #endregion

            #region Tables[186]
            // Group 186 uses 125452, 125460 and 125468.
            arch = this.DefineTable(new TableInfo(125452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125460, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125452]);
            arch = this.DefineTable(new TableInfo(125468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125452]);
            #endregion

            #region Tables[187]
            // Group 187 is offset 4: hour 125453, day 125461, month 125469.
            arch = this.DefineTable(new TableInfo(125453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125461, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125453]);
            arch = this.DefineTable(new TableInfo(125469, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125453]);
            #endregion

            #region Tables[188]
            // Group 188 has hour 125454, day 125462 and month 125470.
            arch = this.DefineTable(new TableInfo(125454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125462, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125454]);
            arch = this.DefineTable(new TableInfo(125470, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125454]);
            #endregion

            #region Tables[189]
            // Group 189 uses 125455, 125463 and 125471.
            arch = this.DefineTable(new TableInfo(125455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125455]);
            arch = this.DefineTable(new TableInfo(125471, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125455]);
            #endregion

            #region Tables[190]
            // Group 190 ends the block with hour 125456, day 125464 and month 125472, for 573
            // tables so far.
            arch = this.DefineTable(new TableInfo(125456, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125456]);
            arch = this.DefineTable(new TableInfo(125472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125456]);
            #endregion

            #region Tables[191]
            // Block of 8 for groups 191 to 198. Hours run 125473 to 125480, days 125481 to 125488,
            // months 125489 to 125496.
            arch = this.DefineTable(new TableInfo(125473, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 191 starts at 125473, with day 125473 + 8 = 125481.
            arch = this.DefineTable(new TableInfo(125481, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125473]);
            // The month is 125473 + 16 = 125489. An 8-group block adds 8 × 366 = 2,928 daily rows.
            arch = this.DefineTable(new TableInfo(125489, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125473]);
            #endregion

            #region Tables[192]
            // Group 192 is offset 1: 125474, 125482 and 125490.
            arch = this.DefineTable(new TableInfo(125474, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125482, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125474]);
            arch = this.DefineTable(new TableInfo(125490, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125474]);
            #endregion

            #region Tables[193]
            // Group 193 has hour 125475, day 125483 and month 125491.
            arch = this.DefineTable(new TableInfo(125475, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125483, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125475]);
            arch = this.DefineTable(new TableInfo(125491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125475]);
            #endregion

            #region Tables[194]
            // Group 194 uses 125476, 125484 and 125492.
            arch = this.DefineTable(new TableInfo(125476, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125484, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125476]);
            arch = this.DefineTable(new TableInfo(125492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125476]);
            #endregion

            #region Tables[195]
            // Group 195 is offset 4: hour 125477, day 125485, month 125493.
            arch = this.DefineTable(new TableInfo(125477, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125477]);
            arch = this.DefineTable(new TableInfo(125493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125477]);
            #endregion

            #region Tables[196]
            // Group 196 has hour 125478, day 125486 and month 125494.
            arch = this.DefineTable(new TableInfo(125478, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125478]);
            arch = this.DefineTable(new TableInfo(125494, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125478]);
            #endregion

            #region Tables[197]
            // Group 197 uses 125479, 125487 and 125495.
            arch = this.DefineTable(new TableInfo(125479, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125479]);
            arch = this.DefineTable(new TableInfo(125495, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125479]);
            #endregion

            #region Tables[198]
            // Group 198 closes the block with hour 125480, day 125488 and month 125496, bringing
            // the total to 597 tables.
            arch = this.DefineTable(new TableInfo(125480, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125480]);
            arch = this.DefineTable(new TableInfo(125496, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125480]);
            #endregion

            #region Tables[199]
            // Block of 8 for groups 199 to 206. Hours run 125497 to 125504, days 125505 to 125512,
            // months 125513 to 125520.
            arch = this.DefineTable(new TableInfo(125497, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 199 starts at 125497, with day 125497 + 8 = 125505.
            arch = this.DefineTable(new TableInfo(125505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125497]);
            // The month is 125497 + 16 = 125513, linked to the hourly table and not to the daily
            // one.
            arch = this.DefineTable(new TableInfo(125513, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125497]);
            #endregion

            #region Tables[200]
            // Group 200 is offset 1: 125498, 125506 and 125514.
            arch = this.DefineTable(new TableInfo(125498, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125498]);
            arch = this.DefineTable(new TableInfo(125514, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125498]);
            #endregion

            #region Tables[201]
            // Group 201 has hour 125499, day 125507 and month 125515.
            arch = this.DefineTable(new TableInfo(125499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125499]);
            arch = this.DefineTable(new TableInfo(125515, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125499]);
            #endregion

            #region Tables[202]
            // Group 202 uses 125500, 125508 and 125516.
            arch = this.DefineTable(new TableInfo(125500, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125508, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125500]);
            arch = this.DefineTable(new TableInfo(125516, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125500]);
            #endregion

            #region Tables[203]
            // Group 203 is offset 4: hour 125501, day 125509, month 125517.
            arch = this.DefineTable(new TableInfo(125501, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125509, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125501]);
            arch = this.DefineTable(new TableInfo(125517, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125501]);
            #endregion

            #region Tables[204]
            // Group 204 has hour 125502, day 125510 and month 125518.
            arch = this.DefineTable(new TableInfo(125502, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125510, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125502]);
            arch = this.DefineTable(new TableInfo(125518, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125502]);
            #endregion

            #region Tables[205]
            // Group 205 uses 125503, 125511 and 125519.
            arch = this.DefineTable(new TableInfo(125503, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125503]);
            arch = this.DefineTable(new TableInfo(125519, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125503]);
            #endregion

            #region Tables[206]
            // Group 206 ends the block with hour 125504, day 125512 and month 125520, for 621
            // tables so far.
            arch = this.DefineTable(new TableInfo(125504, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125512, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125504]);
            arch = this.DefineTable(new TableInfo(125520, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125504]);
            #endregion

            #region Tables[207]
            // Block of 8 for groups 207 to 214. Hours run 125521 to 125528, days 125529 to 125536,
            // months 125537 to 125544.
            arch = this.DefineTable(new TableInfo(125521, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 207 starts at 125521, with day 125521 + 8 = 125529.
            arch = this.DefineTable(new TableInfo(125529, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125521]);
            // The month is 125521 + 16 = 125537. Each 8-group block adds 8 × 36 = 288 monthly
            // rows.
            arch = this.DefineTable(new TableInfo(125537, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125521]);
            #endregion

            #region Tables[208]
            // Group 208 is offset 1: 125522, 125530 and 125538.
            arch = this.DefineTable(new TableInfo(125522, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125530, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125522]);
            arch = this.DefineTable(new TableInfo(125538, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125522]);
            #endregion

            #region Tables[209]
            // Group 209 has hour 125523, day 125531 and month 125539.
            arch = this.DefineTable(new TableInfo(125523, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125531, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125523]);
            arch = this.DefineTable(new TableInfo(125539, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125523]);
            #endregion

            #region Tables[210]
            // Group 210 uses 125524, 125532 and 125540.
            arch = this.DefineTable(new TableInfo(125524, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125532, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125524]);
            arch = this.DefineTable(new TableInfo(125540, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125524]);
            #endregion

            #region Tables[211]
            // Group 211 is offset 4: hour 125525, day 125533, month 125541.
            arch = this.DefineTable(new TableInfo(125525, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125533, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125525]);
            arch = this.DefineTable(new TableInfo(125541, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125525]);
            #endregion

            #region Tables[212]
            // Group 212 has hour 125526, day 125534 and month 125542.
            arch = this.DefineTable(new TableInfo(125526, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125534, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125526]);
            arch = this.DefineTable(new TableInfo(125542, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125526]);
            #endregion

            #region Tables[213]
            // Group 213 uses 125527, 125535 and 125543.
            arch = this.DefineTable(new TableInfo(125527, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125535, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125527]);
            arch = this.DefineTable(new TableInfo(125543, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125527]);
            #endregion

            #region Tables[214]
            // Group 214 closes the block with hour 125528, day 125536 and month 125544, bringing
            // the total to 645 tables.
            arch = this.DefineTable(new TableInfo(125528, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125536, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125528]);
            arch = this.DefineTable(new TableInfo(125544, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125528]);
            #endregion

            #region Tables[215]
            // Block of 8 for groups 215 to 222. Hours run 125545 to 125552, days 125553 to 125560,
            // months 125561 to 125568.
            arch = this.DefineTable(new TableInfo(125545, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 215 starts at 125545, with day 125545 + 8 = 125553.
            arch = this.DefineTable(new TableInfo(125553, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125545]);
            // The month is 125545 + 16 = 125561, passed Tables[125545] like the day table.
            arch = this.DefineTable(new TableInfo(125561, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125545]);
            #endregion

            #region Tables[216]
            // Group 216 is offset 1: 125546, 125554 and 125562.
            arch = this.DefineTable(new TableInfo(125546, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125554, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125546]);
            arch = this.DefineTable(new TableInfo(125562, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125546]);
            #endregion

            #region Tables[217]
            // Group 217 has hour 125547, day 125555 and month 125563.
            arch = this.DefineTable(new TableInfo(125547, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125555, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125547]);
            arch = this.DefineTable(new TableInfo(125563, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125547]);
            #endregion

            #region Tables[218]
            // Group 218 uses 125548, 125556 and 125564.
            arch = this.DefineTable(new TableInfo(125548, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125556, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125548]);
            arch = this.DefineTable(new TableInfo(125564, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125548]);
            #endregion

            #region Tables[219]
            // Group 219 is offset 4: hour 125549, day 125557, month 125565.
            arch = this.DefineTable(new TableInfo(125549, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125557, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125549]);
            arch = this.DefineTable(new TableInfo(125565, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125549]);
            #endregion

            #region Tables[220]
            // Group 220 has hour 125550, day 125558 and month 125566.
            arch = this.DefineTable(new TableInfo(125550, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125558, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125550]);
            arch = this.DefineTable(new TableInfo(125566, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125550]);
            #endregion

            #region Tables[221]
            // Group 221 uses 125551, 125559 and 125567.
            arch = this.DefineTable(new TableInfo(125551, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125559, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125551]);
            arch = this.DefineTable(new TableInfo(125567, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125551]);
            #endregion

            #region Tables[222]
            // Group 222 ends the block with hour 125552, day 125560 and month 125568, for 669
            // tables so far.
            arch = this.DefineTable(new TableInfo(125552, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125560, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125552]);
            arch = this.DefineTable(new TableInfo(125568, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125552]);
            #endregion

            #region Tables[223]
            // Block of 8 for groups 223 to 230. Hours run 125569 to 125576, days 125577 to 125584,
            // months 125585 to 125592.
            arch = this.DefineTable(new TableInfo(125569, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 223 starts at 125569, with day 125569 + 8 = 125577.
            arch = this.DefineTable(new TableInfo(125577, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125569]);
            // The month is 125569 + 16 = 125585, linked to Tables[125569].
            arch = this.DefineTable(new TableInfo(125585, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125569]);
            #endregion

            #region Tables[224]
            // Group 224 is offset 1: 125570, 125578 and 125586.
            arch = this.DefineTable(new TableInfo(125570, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125578, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125570]);
            arch = this.DefineTable(new TableInfo(125586, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125570]);
            #endregion

            #region Tables[225]
            // Group 225 has hour 125571, day 125579 and month 125587.
            arch = this.DefineTable(new TableInfo(125571, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125579, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125571]);
            arch = this.DefineTable(new TableInfo(125587, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125571]);
            #endregion

            #region Tables[226]
            // Group 226 uses 125572, 125580 and 125588.
            arch = this.DefineTable(new TableInfo(125572, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125580, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125572]);
            arch = this.DefineTable(new TableInfo(125588, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125572]);
            #endregion

            #region Tables[227]
            // Group 227 is offset 4: hour 125573, day 125581, month 125589.
            arch = this.DefineTable(new TableInfo(125573, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125581, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125573]);
            arch = this.DefineTable(new TableInfo(125589, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125573]);
            #endregion

            #region Tables[228]
            // Group 228 has hour 125574, day 125582 and month 125590.
            arch = this.DefineTable(new TableInfo(125574, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125582, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125574]);
            arch = this.DefineTable(new TableInfo(125590, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125574]);
            #endregion

            #region Tables[229]
            // Group 229 uses 125575, 125583 and 125591.
            arch = this.DefineTable(new TableInfo(125575, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125583, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125575]);
            arch = this.DefineTable(new TableInfo(125591, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125575]);
            #endregion

            #region Tables[230]
            // Group 230 closes the block with hour 125576, day 125584 and month 125592, bringing
            // the total to 693 tables.
            arch = this.DefineTable(new TableInfo(125576, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125584, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125576]);
            arch = this.DefineTable(new TableInfo(125592, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125576]);
            #endregion

            #region Tables[231]
            // Last block of 8, groups 231 to 238. Hours run 125593 to 125600, days 125601 to
            // 125608, months 125609 to 125616. This ends just below 125617, the hourly table of
            // group 0.
            arch = this.DefineTable(new TableInfo(125593, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            // Group 231's day is 125593 + 8 = 125601, and its month, on the next line, is 125593 +
            // 16 = 125609.
            arch = this.DefineTable(new TableInfo(125601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125593]);
            // The monthly table is linked to Tables[125593], the same hourly table as the daily
            // line above.
            arch = this.DefineTable(new TableInfo(125609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125593]);
            #endregion

            #region Tables[232]
            // Group 232 is offset 1: 125594, 125602 and 125610.
            arch = this.DefineTable(new TableInfo(125594, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125594]);
            arch = this.DefineTable(new TableInfo(125610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125594]);
            #endregion

            #region Tables[233]
            // Group 233 has hour 125595, day 125603 and month 125611.
            arch = this.DefineTable(new TableInfo(125595, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125595]);
            arch = this.DefineTable(new TableInfo(125611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125595]);
            #endregion

            #region Tables[234]
            // Group 234 uses 125596, 125604 and 125612.
            arch = this.DefineTable(new TableInfo(125596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125596]);
            arch = this.DefineTable(new TableInfo(125612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125596]);
            #endregion

            #region Tables[235]
            // Group 235 is offset 4: hour 125597, day 125605, month 125613.
            arch = this.DefineTable(new TableInfo(125597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125597]);
            arch = this.DefineTable(new TableInfo(125613, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125597]);
            #endregion

            #region Tables[236]
            // Group 236 has hour 125598, day 125606 and month 125614.
            arch = this.DefineTable(new TableInfo(125598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125598]);
            arch = this.DefineTable(new TableInfo(125614, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125598]);
            #endregion

            #region Tables[237]
            // Group 237 uses 125599, 125607 and 125615.
            arch = this.DefineTable(new TableInfo(125599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125599]);
            arch = this.DefineTable(new TableInfo(125615, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125599]);
            #endregion

            #region Tables[238]
            // Group 238 is the last group, with hour 125600, day 125608 and month 125616. After
            // it, 239 groups and 717 tables are defined, with 239 × 1890 = 451,710 rows of
            // declared depth.
            arch = this.DefineTable(new TableInfo(125600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488));
            arch = this.DefineTable(new TableInfo(125608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), this.Tables[125600]);
            arch = this.DefineTable(new TableInfo(125616, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), this.Tables[125600]);
            #endregion


            #endregion

            // The version and the serial number are both read with the SpData3 algorithm. Each
            // position pair is passed to that algorithm as given, {255, 0} for the version and
            // {255, 2} for the serial number, and must keep two entries.
            this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3; 
			// The array is created here, and both position arrays start with 255. They differ only
			// in the second entry, 0 for the version and 2 for the serial number.
			this.VersionPositions = new int[]{ 255, 0 };   
			// The serial number uses the same SpData3 algorithm as the version. This assignment is
			// separate from the SerialNumber setting defined at 124006 near the top.
			this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3; 
			// These four assignments come after every Define* call, so none of the definitions
			// above can read them while they are being built.
			this.SerialNumberPositions = new int[]{ 255, 2 };   

        }//constructor

    }//end class

}//end namespace
