/*
 * Describes one electricity meter type to the surrounding framework: the connections it accepts,
 * the device settings it reads and their captions, its measurement parameters with tariff and
 * phase channels, and the byte layout of its profile, archive and event-log tables. The
 * constructor registers all of this once. Device replies then fill Version, SoftwareVersion and
 * Units2 to Units10, and OnCheckEquipSettings validates them. OnGetTableSpan and
 * OnMakePresentEquipSettingsChanged turn Units2, Units6, Units7, Units8 and Units9 into profile
 * intervals and multipliers. Consts links the meter-constant setting list to those multipliers, so
 * its ids must stay in step with both.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed, with only an internal constructor, so it can be created only from inside this
    /// assembly. Apart from the registries it fills in the base type, its own state is the Consts
    /// dictionary, which is assigned once in the constructor. The overrides dispatch on table param
    /// ids or event-group names. A new table or event group therefore needs matching entries in the
    /// constructor and in every override that switches on it.
    /// </summary>
    public sealed class EquipTypeInfo_PSCH4TM_05MK : EquipTypeInfo
    {
        #region Tables
        /// <summary>
        /// Param ids of the day archive and the day-start, month-start and month-end archives.
        /// Archive_Day's value also appears as the literal 296237 on a case label in OnDefineTable.
        /// A change to this constant has to be repeated there, or the day table gets no fields. The
        /// same ids are also dispatched on in OnGetTableRowTimeType and
        /// OnMakePresentEquipSettingsChanged.
        /// </summary>
        private const int Archive_Day = 296237;
        private const int Archive_DayStart = 296238;
        private const int Archive_MonthStart = 296239;
        private const int Archive_MonthEnd = 296240;
        /// <summary>
        /// Param ids of the two power-profile tables. Their slice lengths come from Units2 and
        /// Units9 in OnGetTableSpan. Their raw slice counts are turned into average power in
        /// OnMakePresentEquipSettingsChanged. Only Profile1 is returned by OnFindArchiveTable, and
        /// only for an hourly request.
        /// </summary>
        private const int Archive_Profile1 = 45489;
        private const int Archive_Profile2 = 45490;
        #endregion

        #region Properties
        /// <summary>
        /// Meter constants keyed by ElectricalConst.Id. The constructor builds this dictionary
        /// before defining the UnitCode6 setting, whose value list is filled by enumerating it.
        /// OnMakePresentEquipSettingsChanged indexes it with the stored Units6 code, so that code
        /// has to be one of the ids present, 0 to 6. The setter is private, and the constructor
        /// makes the only assignment.
        /// </summary>
        internal ReadOnlyDictionary<int, ElectricalConst> Consts { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Registers the whole type description in an order that later steps depend on. Consts is
        /// built before the UnitCode6 list enumerates it. The СС and ССтек parameters are defined
        /// before their event groups look them up through MeasureParams. The energy and power
        /// parameters exist before OnDefineTable fetches them by name. The base receives the
        /// settings object and the Modbus category, and everything else is set on inherited members
        /// here.
        /// </summary>
        internal EquipTypeInfo_PSCH4TM_05MK(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Modbus)
        {
            // Capability is a flag set. This type advertises parameter reads and archive reads,
            // combined with a bitwise OR, and no other capability bits.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultPassword = "000000";

            // Each call enables one connection group for every connection case, and nineteen
            // groups are enabled in this way. A group missing from this list is not enabled by
            // this constructor. Adding a transport for this meter means adding one more call of
            // the same form.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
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

            // Each entry pairs an id, a constant in pulses per kWh and its caption. The ids run
            // from 0 to 6 in array order. The Value becomes a divisor in both scaling formulas,
            // and the captions become the choices of the UnitCode6 setting. The 296084 caption
            // list in OnDefineEquipTypeParamInfos repeats the same seven values in the same order.
            var dconsts = new[]
            {
                new ElectricalConst(0, 5000.0, "5000 имп/квт*ч")
                , new ElectricalConst(1, 25000.0, "25000 имп/квт*ч")
                , new ElectricalConst(2, 1250.0, "1250 имп/квт*ч")
                , new ElectricalConst(3, 6250.0, "6250 имп/квт*ч")
                , new ElectricalConst(4, 500.0, "500 имп/квт*ч")
                , new ElectricalConst(5, 250.0, "250 имп/квт*ч")
                , new ElectricalConst(6, 6400.0, "6400 имп/квт*ч")
            };
            // ToDictionary throws on a duplicate Id, so every Id in dconsts must be unique.
            Consts = new ReadOnlyDictionary<int, ElectricalConst>(dconsts.ToDictionary(c => c.Id));

            // DefineSettings returns a parameter that the following lines adjust, and this one
            // variable is reused for every definition. ReadOnly, DefaultValue and value-list lines
            // must therefore come right after the DefineSettings call they belong to. Placed after
            // a later call, they would change the wrong setting.
            EquipSettingParam settingParam;
            // Version is read-only. The device reply for 296085 is stored under this name as a raw
            // string. OnCheckEquipSettings accepts only the exact text "11", so this value decides
            // whether NoVersion is reported.
            settingParam = this.DefineSettings(new EquipSettingParam(296085, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора"));
            settingParam.ReadOnly = true;
            // SerialNumber is left writable, unlike Version and SoftwareVersion. Its device reply
            // is written into TempData rather than into this named setting.
            settingParam = this.DefineSettings(new EquipSettingParam(296000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Also read-only. The Units values are range-checked, but this setting is checked only
            // for being present.
            settingParam = this.DefineSettings(new EquipSettingParam(296005, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения"));
            settingParam.ReadOnly = true;
            // Declared as a String value, but the reply for 296006 is parsed with int.Parse into
            // Units2. Units2 then gives the Profile1 slice length in minutes and the time term in
            // Profile1 scaling. For example, a reply of "30" yields a 30-minute span.
            settingParam = this.DefineSettings(new EquipSettingParam(296006, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период интегрирования 1 массива профиля мощности", EquipSettingParamValueTypeEnum.String));
            // List settings use the string form of the integer code as the key, so a stored Units3
            // of 1 corresponds to the key "1". The list only supplies a caption for the code, and
            // no calculation in this type uses Units3.
            settingParam = this.DefineSettings(new EquipSettingParam(296079, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Номинальное напряжение", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("0", "57.7 В");
            settingParam.values.Add("1", "120-230 В");
            // Units4 and Units5 follow the same pattern, with keys "0" and "1" plus "2" for the
            // current setting, matched to the integer codes read from 296080 and 296081. They are
            // only captioned and range-checked, and they take no part in any scaling.
            settingParam = this.DefineSettings(new EquipSettingParam(296080, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Номинальный ток", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("0", "5 А");
            settingParam.values.Add("1", "1 А");
            settingParam.values.Add("2", "10 А");
            settingParam = this.DefineSettings(new EquipSettingParam(296081, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Число направлений", EquipSettingParamValueTypeEnum.List));
            settingParam.values.Add("0", "два");
            settingParam.values.Add("1", "одно");
            settingParam = this.DefineSettings(new EquipSettingParam(296084, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Постоянная счетчика", EquipSettingParamValueTypeEnum.List));
            // The list keys are the Consts ids, so the stored Units6 value can be used directly as
            // the key at line 865.
            foreach (var kv in this.Consts)
                settingParam.values.Add(kv.Key.ToString(), kv.Value.Caption);
            // Voltage and current transformation ratios, read into Units7 from 296003 and into
            // Units8 from 296004. These ids are lower than 296005 and 296006 even though their
            // Units numbers are higher, so the mapping in OnProcessEquipSettingResponses has to be
            // followed by id, not by position. Both are declared as String settings, while the
            // replies are parsed as integers.
            settingParam = this.DefineSettings(new EquipSettingParam(296003, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String));
            settingParam = this.DefineSettings(new EquipSettingParam(296004, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String));
            // Second-profile interval, parsed into Units9. Profile2 uses it exactly as Profile1
            // uses Units2: as the span in OnGetTableSpan and as the time term in the profile
            // multiplier.
            settingParam = this.DefineSettings(new EquipSettingParam(296007, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Период интегрирования 2 массива профиля мощности", EquipSettingParamValueTypeEnum.String));
            // Read into Units10 and only range-checked. OnDefineEquipTypeParamInfos separately
            // defines a two-caption list for the same id 296012, and the two definitions live in
            // different places.
            settingParam = this.DefineSettings(new EquipSettingParam(296012, EquipSettingParamPurposeEnum.All, null, "UnitCode10", "Флаг отметки не достоверных срезов в массиве профиля мощности", EquipSettingParamValueTypeEnum.String));
            // Id 0 with purpose None marks a setting that is kept locally and not read from the
            // device. It controls whether k uses the transformation ratios.
            settingParam = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
            // The default is assigned before the captions are added.
            // OnMakePresentEquipSettingsChanged compares the key string, not the caption, so the
            // stored value has to be "1" rather than "да" for the ratios to apply.
            settingParam.DefaultValue = "1";
            settingParam.values.Add("0", "нет");
            settingParam.values.Add("1", "да");

            SchemeSystemType = SchemeSystemTypeEnum.ES;
            // The device time parameter is the only parameter defined without a measure system.
            DefineMeasureParam(new MeasureParam("Time", 296010, CommonParamEnum.DateTime));
            // Every energy and power parameter below is attached to this system, either directly
            // or through a tariff or phase channel created on it.
            var systemES = new MeasureSystem(1, "ЭС");
            DefineMeasureSystem(systemES);
            // Channel groups with ids 1 and 3. The tariff loop creates channels 1 to 8 in group 1,
            // and the phase loop creates channels 1 to 3 in group 3. Channel numbers 1 to 3
            // therefore occur in both groups, and only the group tells them apart.
            var tarifGroup = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(tarifGroup);
            var phaseGroup = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(phaseGroup);
            // Totals over all tariffs, with consecutive ids 45415 to 45422 in the order A+, A-,
            // R+, R-, R1 to R4. The names matter: OnDefineTable builds "AплюсT" + "сум" and the
            // three similar names, then looks them up in MeasureParams. Renaming one here leaves
            // that lookup without a match.
            DefineMeasureParam(new MeasureParam(systemES, "AплюсTсум", 45415, CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(systemES, "AминусTсум", 45416, CommonParamEnum.ElectricEnergyActiveReverseSum));
            DefineMeasureParam(new MeasureParam(systemES, "RплюсTсум", 45417, CommonParamEnum.ElectricEnergyReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(systemES, "RминусTсум", 45418, CommonParamEnum.ElectricEnergyReactiveReverseSum));
            DefineMeasureParam(new MeasureParam(systemES, "R1Tсум", 45419, CommonParamEnum.ElectricEnergyReactive1Sum));
            DefineMeasureParam(new MeasureParam(systemES, "R2Tсум", 45420, CommonParamEnum.ElectricEnergyReactive2Sum));
            DefineMeasureParam(new MeasureParam(systemES, "R3Tсум", 45421, CommonParamEnum.ElectricEnergyReactive3Sum));
            DefineMeasureParam(new MeasureParam(systemES, "R4Tсум", 45422, CommonParamEnum.ElectricEnergyReactive4Sum));
            // СС has no param id of its own; OnDefineTable binds it as the status field of each
            // profile slice. Its event group is fetched through MeasureParams by name, so the
            // group can only be defined after this parameter. The name string has to match exactly
            // in the constructor, OnDefineTable and OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(systemES, "СС", CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
            // ССтек is read from id 45290 as the current status word. OnGetEquipGroupValues and
            // OnGetEquipEvents compare against its name, so it has to be spelled identically here,
            // in its event group and in both overrides.
            DefineMeasureParam(new MeasureParam(systemES, "ССтек", 45290, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // ССтек numbers its bits starting from one, while СС at line 112 numbers them from
            // zero. This affects how the event numbers in OnGetEquipEvents are displayed.
            DefineEquipEventGroup(MeasureParams["ССтек"], new EquipEventGroup("ССтек", BitNumberStyleEnum.BitNumberPlusOne));
            // These four power parameters carry no ids. They exist so that the profile fields
            // Aплюс, Aминус, Rплюс and Rминус can be bound to them. The field names start with A
            // and R, which is what OnMakePresentEquipSettingsChanged selects on, while the
            // parameter names start with P and Q.
            DefineMeasureParam(new MeasureParam(systemES, "Pплюс", CommonParamEnum.ElectricPowerActiveDirectSum));
            DefineMeasureParam(new MeasureParam(systemES, "Pминус", CommonParamEnum.ElectricPowerActiveReverseSum));
            DefineMeasureParam(new MeasureParam(systemES, "Qплюс", CommonParamEnum.ElectricPowerReactiveDirectSum));
            DefineMeasureParam(new MeasureParam(systemES, "Qминус", CommonParamEnum.ElectricPowerReactiveReverseSum));
            // Instantaneous sum values. Ids 45302, 45306 and 45310 each come just before the three
            // per-phase ids of the same quantity in the phase arrays below.
            DefineMeasureParam(new MeasureParam(systemES, "P", 45302, CommonParamEnum.ElectricPowerActiveSum));
            DefineMeasureParam(new MeasureParam(systemES, "Q", 45306, CommonParamEnum.ElectricPowerReactiveSum));
            DefineMeasureParam(new MeasureParam(systemES, "S", 45310, CommonParamEnum.ElectricPowerFullSum));
            DefineMeasureParam(new MeasureParam(systemES, "F", 45333, CommonParamEnum.ElectricFrequency));

            // Each array lists one energy kind for tariffs 1 to 8. Read across the arrays, the ids
            // of one tariff are consecutive. Tariff 1 uses 45423 to 45430 in the order A+, A-, R+,
            // R-, R1, R2, R3, R4. Tariff 2 starts at 45431 and tariff 8 ends at 45486, so every
            // array steps by 8.
            var paramIdsTarif_AплюсT = new[] { 45423, 45431, 45439, 45447, 45455, 45463, 45471, 45479 };
            var paramIdsTarif_AминусT = new[] { 45424, 45432, 45440, 45448, 45456, 45464, 45472, 45480 };
            var paramIdsTarif_RплюсT = new[] { 45425, 45433, 45441, 45449, 45457, 45465, 45473, 45481 };
            var paramIdsTarif_RминусT = new[] { 45426, 45434, 45442, 45450, 45458, 45466, 45474, 45482 };
            var paramIdsTarif_R1T = new[] { 45427, 45435, 45443, 45451, 45459, 45467, 45475, 45483 };
            var paramIdsTarif_R2T = new[] { 45428, 45436, 45444, 45452, 45460, 45468, 45476, 45484 };
            var paramIdsTarif_R3T = new[] { 45429, 45437, 45445, 45453, 45461, 45469, 45477, 45485 };
            var paramIdsTarif_R4T = new[] { 45430, 45438, 45446, 45454, 45462, 45470, 45478, 45486 };
            // Tariffs are 1-based, and each id array holds eight entries indexed by num-1. Adding
            // a tariff requires extending all eight arrays.
            for (int num = 1; num <= 8; ++num)
            {
                // For num = 3, this creates channel "Тариф 3" and parameters AплюсT3 through R4T3.
                // Their ids are 45439 to 45446, taken from index 2 of each array.
                var ch = new MeasureChannel(tarifGroup, num, "Тариф " + num, systemES, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "AплюсT" + num, paramIdsTarif_AплюсT[num - 1], CommonParamEnum.ElectricEnergyActiveDirect));
                DefineMeasureParam(new MeasureParam(ch, "AминусT" + num, paramIdsTarif_AминусT[num - 1], CommonParamEnum.ElectricEnergyActiveReverse));
                DefineMeasureParam(new MeasureParam(ch, "RплюсT" + num, paramIdsTarif_RплюсT[num - 1], CommonParamEnum.ElectricEnergyReactiveDirect));
                DefineMeasureParam(new MeasureParam(ch, "RминусT" + num, paramIdsTarif_RминусT[num - 1], CommonParamEnum.ElectricEnergyReactiveReverse));
                DefineMeasureParam(new MeasureParam(ch, "R1T" + num, paramIdsTarif_R1T[num - 1], CommonParamEnum.ElectricEnergyReactive1));
                DefineMeasureParam(new MeasureParam(ch, "R2T" + num, paramIdsTarif_R2T[num - 1], CommonParamEnum.ElectricEnergyReactive2));
                DefineMeasureParam(new MeasureParam(ch, "R3T" + num, paramIdsTarif_R3T[num - 1], CommonParamEnum.ElectricEnergyReactive3));
                DefineMeasureParam(new MeasureParam(ch, "R4T" + num, paramIdsTarif_R4T[num - 1], CommonParamEnum.ElectricEnergyReactive4));
            }

            // Per-phase ids follow the matching sum id: P1 to P3 are 45303 to 45305, Q1 to Q3 are
            // 45307 to 45309, S1 to S3 are 45311 to 45313, and the voltages are 45314 to 45316.
            // The currents sit apart at 45321 to 45323, even though their array is declared before
            // the voltage array.
            var paramIdsPhase_P = new[] { 45303, 45304, 45305 };
            var paramIdsPhase_Q = new[] { 45307, 45308, 45309 };
            var paramIdsPhase_S = new[] { 45311, 45312, 45313 };
            var paramIdsPhase_I = new[] { 45321, 45322, 45323 };
            var paramIdsPhase_U = new[] { 45314, 45315, 45316 };
            // Phases 1..3 index the five id arrays by num-1.
            for (int num = 1; num <= 3; ++num)
            {
                // For num = 2, the channel "Фаза 2" gets P2 = 45304, Q2 = 45308, S2 = 45312, I2 =
                // 45322 and U2 = 45315.
                var ch = new MeasureChannel(phaseGroup, num, "Фаза " + num, systemES, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "P" + num, paramIdsPhase_P[num - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(ch, "Q" + num, paramIdsPhase_Q[num - 1], CommonParamEnum.ElectricPowerReactive));
                DefineMeasureParam(new MeasureParam(ch, "S" + num, paramIdsPhase_S[num - 1], CommonParamEnum.ElectricPowerFull));
                DefineMeasureParam(new MeasureParam(ch, "I" + num, paramIdsPhase_I[num - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(ch, "U" + num, paramIdsPhase_U[num - 1], CommonParamEnum.ElectricVoltage));
            }

            // Profile1 has 1365*4 = 5460 slots. At the 30-minute default that covers 2730 hours,
            // about 113.75 days. The real interval comes from Units2 via OnGetTableSpan.
            DefineTable(new TableInfo(Archive_Profile1, TableKeyTypeEnum.Time, true, ArchiveTimeSpan.FromTimes(hours: 0, minutes: 30, seconds: 0), 1365 * 4, 0), null, "Profile1");
            // Day and DayStart hold 31 rows, and MonthEnd and MonthStart hold 12.
            // OnGetTableRowTimeType stamps DayStart and MonthStart rows at the start of the next
            // interval. Day and MonthEnd rows get the default end-of-interval stamp. The third
            // argument is true for Profile1, Day and MonthEnd and false for every other table.
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 31, 0));
            DefineTable(new TableInfo(Archive_MonthEnd, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12, 0));
            DefineTable(new TableInfo(Archive_DayStart, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 31, 0));
            DefineTable(new TableInfo(Archive_MonthStart, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 12, 0));
            // Profile2 is registered with no archive type and no row count. Its span comes only
            // from Units9 through OnGetTableSpan, and OnFindArchiveTable never returns it.
            DefineTable(new TableInfo(Archive_Profile2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.None));
            // Each index table defined here needs a matching case in OnDefineTable. An id without
            // one returns with no fields.
            DefineTable(new TableInfo(296130, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296131, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296132, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296133, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296134, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296135, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296136, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296137, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296138, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296139, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296140, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296141, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296142, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296143, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296144, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296145, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296146, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296147, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296148, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296149, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296150, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296151, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296152, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296153, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296154, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296155, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296156, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296157, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296158, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296159, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296160, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296161, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296162, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296163, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296164, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296165, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296166, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296167, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296168, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296169, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296170, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296171, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296172, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296173, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296174, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296175, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296176, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296177, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296178, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296179, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296180, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296181, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296182, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296183, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296184, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296185, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296186, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296187, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296188, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296189, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296190, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296191, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296192, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296193, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296194, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 20, 64));
            DefineTable(new TableInfo(296195, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296196, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296197, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296198, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296199, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296200, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10, 64));
            DefineTable(new TableInfo(296201, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 12, 64));
            DefineTable(new TableInfo(296202, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4, 64));
            DefineTable(new TableInfo(296203, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4, 64));
            DefineTable(new TableInfo(296204, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296205, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296206, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296207, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296208, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296209, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296210, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296211, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296212, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296213, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296214, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296215, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296216, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296217, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296218, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296219, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296220, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296221, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296222, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296223, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296224, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296225, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296226, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296227, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296228, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296229, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296230, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296231, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296232, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296233, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296234, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296235, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
            DefineTable(new TableInfo(296236, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 9, 64));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Maps the version string to a group index. The comparison is an exact ordinal string
        /// match, so "11" yields 0, while "011", " 11" or "11.0" yield -1. Null, empty and
        /// whitespace-only strings also yield -1. OnCheckEquipSettings reports NoVersion whenever
        /// this returns -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            else if (version == "11")
                return 0;
            return -1;
        }

        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Rows of the DayStart and MonthStart tables are stamped with the start of the next
            // interval. All other tables, including Day and MonthEnd, are stamped with the end of
            // their interval.
            switch (tableInfo.ParamId)
            {
                case Archive_DayStart:
                case Archive_MonthStart:
                    return TableRowTimeTypeEnum.StartNextInterval;
                default:
                    return TableRowTimeTypeEnum.EndOfInterval;
            }
        }

        /// <summary>
        /// The result is a flag set. It starts at Ok, and each failed check ORs in its flag. A
        /// device with an unknown version and a missing software version therefore reports
        /// NoVersion and NoSettings together. Several failing Units values still add only the one
        /// NoSettings flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
            // Only the version string "11" maps to a group, so any other value reported by the
            // device sets NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                res |= EquipSettingsCheckResultEnum.NoVersion;
            // SoftwareVersion is stored by OnProcessEquipSettingResponses. A missing value means
            // the settings read did not complete.
            if (equipSettings["SoftwareVersion"] == null)
                res |= EquipSettingsCheckResultEnum.NoSettings;
            // Indices 2..10 are the UnitCode settings read in OnProcessEquipSettingResponses.
            // Indices 7 and 8 are the transformation ratios, which feed the multiplier k, so they
            // must be at least 1. The others only need to be non-negative.
            for (int paramId = 2; paramId <= 10; ++paramId)
            {
                // For example, Units7 = 0 adds NoSettings, while Units3 = 0 or Units10 = 0 passes;
                // a negative Units3 would add NoSettings.
                if ((paramId == 7) || (paramId == 8))
                {
                    if (equipSettings[paramId] < 1)
                        res |= EquipSettingsCheckResultEnum.NoSettings;
                }
                else if (equipSettings[paramId] < 0)
                    res |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return res;
        }

        /// <summary>
        /// Each request is matched to a setting by its ParamId, using the same ids passed to
        /// DefineSettings in the constructor. Version and SoftwareVersion keep the reply text. The
        /// ids 296006, 296079, 296080, 296081, 296084, 296003, 296004, 296007 and 296012 go to
        /// Units2 through Units10, in that order.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled in list order. A later response with the same id overwrites
            // the value stored by an earlier one, and ids that match no case leave the settings
            // unchanged.
            foreach (var request in responses)
            {
                // Every handled case reads only the first parsed value. Responses with unhandled
                // ids are parsed and then ignored.
                var response = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 296085:
                        // The version string is stored as received, without trimming. This matters
                        // because OnGetVersionGroup compares it exactly with "11".
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    case 296000:
                        // The serial number goes into TempData rather than the stored settings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 296005:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = response.Values[0];
                        break;
                    case 296006:
                        // int.Parse throws FormatException on a non-numeric reply, which stops
                        // processing of the remaining responses.
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(response.Values[0]);
                        break;
                    case 296079:
                        // Units3, Units4 and Units5 hold the list codes of the voltage, current
                        // and direction settings. They are parsed as integers and are only
                        // range-checked afterwards.
                        esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(response.Values[0]);
                        break;
                    case 296080:
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(response.Values[0]);
                        break;
                    case 296081:
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(response.Values[0]);
                        break;
                    case 296084:
                        // Units6 becomes the key into Consts when profile and archive values are
                        // scaled, so a reply outside 0 to 6 has no matching constant.
                        esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(response.Values[0]);
                        break;
                    case 296003:
                        esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(response.Values[0]);
                        break;
                    case 296004:
                        esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(response.Values[0]);
                        break;
                    case 296007:
                        esProcessInfo.EquipSettingsInfo.Units9 = int.Parse(response.Values[0]);
                        break;
                    case 296012:
                        esProcessInfo.EquipSettingsInfo.Units10 = int.Parse(response.Values[0]);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the field list for one table id. Time-keyed tables start with the DateTime field,
        /// and index tables start with the index field. For raw fields, RealDeviceDataType gives
        /// the device type, the byte length and the byte offset within the record. Together, the
        /// offsets of one case describe that record's byte layout.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Both profiles share one field list. Only their slice spans and the interval used
                // in scaling differ, and OnGetTableSpan and OnMakePresentEquipSettingsChanged
                // choose those by table id.
                case Archive_Profile1:
                case Archive_Profile2:
                    {
                        // The A and R profile fields are given power units, kilowatt and kilovar,
                        // rather than energy units. OnMakePresentEquipSettingsChanged turns each
                        // raw slice count into average power over the slice.
                        var measureUnit = MeasureUnitTypeEnum.KiloWatt_E;
                        args.Fields.Add(new TableFieldInfo(TableFieldInfo.DateTimeName, new TableFieldDataType(typeof(DateTime))));
                        // Tинт is the slice's integration time in minutes.
                        args.Fields.Add(new TableFieldInfo("Tинт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                        // СС is defined as an event pair, so the bits of each profile slice map to
                        // the СС event group defined in OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                        // The field names Aплюс, Aминус, Rплюс and Rминус start with A or R, which
                        // selects them for scaling in OnMakePresentEquipSettingsChanged. They are
                        // bound to the Pплюс, Pминус, Qплюс and Qминус parameters, and their raw
                        // UInt32 values are presented as Double.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pплюс"], "Aплюс", measureUnit, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pминус"], "Aминус", measureUnit, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qплюс"], "Rплюс", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qминус"], "Rминус", MeasureUnitTypeEnum.KiloVar_E, TableFieldDataType.UInt32, TableFieldDataType.Double));
                    }
                    break;
                // DayStart, MonthStart and MonthEnd share one layout. They differ from the Day
                // case below only in producing deltas instead of running totals.
                case Archive_DayStart:
                case Archive_MonthStart:
                case Archive_MonthEnd:
                    {
                        args.Fields.Add(new TableFieldInfo(TableFieldInfo.DateTimeName, new TableFieldDataType(typeof(DateTime))));
                        // _suffix rebuilds the constructor's parameter names, AплюсTсум through
                        // RминусTсум, for the MeasureParams lookups.
                        var _suffix = "сум";
                        // The four totals are consecutive 4-byte unsigned integers at offsets 0,
                        // 4, 8 and 12. These tables define them as deltas, using ZeroValue_UInt32
                        // as the zero reference.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AплюсT" + _suffix], "AплюсT" + _suffix, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0)), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["AминусT" + _suffix], "AминусT" + _suffix, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4)), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RплюсT" + _suffix], "RплюсT" + _suffix, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8)), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["RминусT" + _suffix], "RминусT" + _suffix, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)), ZeroValue_UInt32);
                    }
                    break;
                // 296237 is Archive_Day. Its rows keep running totals (DefineMakeTotal) instead of
                // deltas.
                case 296237:
                    {
                        // Same four totals in the first 16 bytes, at the same offsets as the delta
                        // tables, but DefineMakeTotal takes no zero reference. The field names
                        // again start with A or R, so these fields receive the day/month
                        // multiplier.
                        args.Fields.Add(new TableFieldInfo(TableFieldInfo.DateTimeName, new TableFieldDataType(typeof(DateTime))));
                        var _suffix = "сум";
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AплюсT" + _suffix], "AплюсT" + _suffix, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["AминусT" + _suffix], "AминусT" + _suffix, MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RплюсT" + _suffix], "RплюсT" + _suffix, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["RминусT" + _suffix], "RминусT" + _suffix, MeasureUnitTypeEnum.KiloVarHour_E, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)));
                    }
                    break;
                // First of the event-log tables. Each row starts with the index field, followed by
                // fields read at fixed offsets from the device record. On/off pair tables such as
                // this one use the first 14 bytes: two 7-byte times at offsets 0 and 7.
                case 296130:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    // Event records start with a 7-byte timestamp at offset 0. A second timestamp,
                    // where present, follows at offset 7.
                    args.Fields.Add(new TableFieldInfo("ВыключениеСчетчика", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВключениеСчетчика", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // 296131 to 296133 repeat the same two-time layout, one table per phase.
                case 296131:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВыключениеФазы1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВключениеФазы1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296132:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВыключениеФазы2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВключениеФазы2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296133:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВыключениеФазы3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВключениеФазы3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296134:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ОткрытиеКрышки", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ЗакрытиеКрышки", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // The reset tables 296135 and 296136 add two single bytes after the 7-byte time,
                // at offsets 7 and 8. Each row therefore reads the first 9 bytes of its record.
                case 296135:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяСбросаМаксМощности1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ПричинаСброса", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 7)));
                    args.Fields.Add(new TableFieldInfo("КаналСброса", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 8)));
                    break;
                case 296136:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяСбросаМаксМощности2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ПричинаСброса", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 7)));
                    args.Fields.Add(new TableFieldInfo("КаналСброса", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 8)));
                    break;
                // 296137 to 296140 and 296142 to 296144 carry only one 7-byte time, at offset 0.
                case 296137:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяКоррекцииРаспПраздДней", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296138:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяКоррекцииТарифРасп", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296139:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяКоррекцииСпискаПеренесДней", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296140:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяКоррекцииРаспМаксМощности", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                // The time before and the time after a clock correction, read at offsets 0 and 7.
                case 296141:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяДоКоррекции", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяПослеКоррекции", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296142:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяСбросаЭнергии", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296143:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяИницМассива1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296144:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяИницМассива2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    break;
                case 296145:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВключенияРезПит", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВыключенияРезПит", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // Two times at offsets 0 and 7, the same layout as the on/off tables.
                case 296146:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяПоследНесанкцДоступа", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    // The counter is read as 4 bytes at offset 10, not directly after the 7-byte
                    // time.
                    args.Fields.Add(new TableFieldInfo("ЧислоРаз", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 10)));
                    break;
                // 296147 uses the same time-plus-counter layout as 296146.
                case 296147:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяПоследПерепрограммирования", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ЧислоРаз", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 10)));
                    break;
                // Every table from 296148 to 296195 has the same exit/return pair of 7-byte times
                // at offsets 0 and 7. Only the field names differ. The НДЗ or ПДЗ part of each
                // name matches the 20 or 10 rows the constructor gives the table.
                case 296148:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296149:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296150:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296151:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296152:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296153:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296154:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296155:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296156:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296157:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_Частоты", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296158:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296159:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296160:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296161:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296162:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296163:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // The U12, U23 and U31 tables keep the same two-time layout. Row counts still
                // follow the НДЗ/ПДЗ part of the name, so 296164 has 10 rows and 296165 has 20.
                case 296164:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296165:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296166:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296167:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296168:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296169:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296170:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296171:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296172:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296173:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296174:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296175:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296176:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296177:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296178:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296179:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф2", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296180:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296181:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф3", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296182:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296183:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U12", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296184:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296185:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U23", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296186:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296187:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U31", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296188:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K0u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K0u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296189:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K0u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K0u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296190:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K2u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K2u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296191:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K2u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K2u", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296192:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_ПДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_ПДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296193:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_ВГ_НДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_ВГ_НДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296194:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_НДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_НДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296195:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаЗа_НГ_ПДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаЗа_НГ_ПДЗ_НапрПрямойПослед_U1", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // 296196 to 296199 use the same two-time layout and are all defined with 10 rows,
                // although their names contain neither НДЗ nor ПДЗ.
                case 296196:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаСредЗнач_АктМощнПрямНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаСредЗнач_АктМощнПрямНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296197:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаСредЗнач_АктМощнОбратНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаСредЗнач_АктМощнОбратНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296198:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаСредЗнач_РеактМощнПрямНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаСредЗнач_РеактМощнПрямНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                case 296199:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяВыходаСредЗнач_РеактМощнОбратНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремяВозвратаСредЗнач_РеактМощнОбратНаправ_ЗаУстанПорог", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 7)));
                    break;
                // The status-word value is read the same way as the counters in 296146 and 296147:
                // 4 bytes at offset 10, presented as UInt32.
                case 296200:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяИзмененияСловаСостояния", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 7, 0)));
                    args.Fields.Add(new TableFieldInfo("ЗначСловаСостояния", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 10)));
                    break;
                // Four 2-byte fields read as strings at offsets 0, 2, 4 and 6, so each row uses
                // the first 8 bytes of its record. The table has 12 rows.
                case 296201:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремИнтервалУтрМаксНачало", new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(String), 2, 0)));
                    args.Fields.Add(new TableFieldInfo("ВремИнтервалУтрМаксОкончание", new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(String), 2, 2)));
                    args.Fields.Add(new TableFieldInfo("ВремИнтервалВечМаксНачало", new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(String), 2, 4)));
                    args.Fields.Add(new TableFieldInfo("ВремИнтервалВечМаксОкончание", new TableFieldDataType(typeof(string)), new RealDeviceDataType(typeof(String), 2, 6)));
                    break;
                // The maxima record uses 20 bytes: a time at 0, a value at 5, an integration byte
                // at 7, a second time at 8, a value at 13 and an integration byte at 15. Two
                // UInt16 ratios follow at 16 and 18.
                case 296202:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    // The maxima records use a 5-byte time at offsets 0 and 8, each followed by a
                    // 2-byte value and a 1-byte integration time.
                    args.Fields.Add(new TableFieldInfo("ВремяУтрМаксимума", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 0)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеУтрМаксимума", new TableFieldDataType(typeof(ushort)), new RealDeviceDataType(typeof(UInt16), 2, 5)));
                    args.Fields.Add(new TableFieldInfo("ВремяИнтегрУтр", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 7)));
                    args.Fields.Add(new TableFieldInfo("ВремяВечМаксимума", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 8)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеВечМаксимума", new TableFieldDataType(typeof(ushort)), new RealDeviceDataType(typeof(UInt16), 2, 13)));
                    args.Fields.Add(new TableFieldInfo("ВремяИнтегрВеч", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 15)));
                    // This record gives the current ratio before the voltage ratio, while the
                    // settings hold the voltage ratio in Units7 and the current ratio in Units8.
                    // These table values are presented raw and do not feed k.
                    args.Fields.Add(new TableFieldInfo("КоэфТрансПоТоку", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 16)));
                    args.Fields.Add(new TableFieldInfo("КоэфТрансПоНапряж", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 18)));
                    break;
                // 296203 repeats the 296202 layout field for field.
                case 296203:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("ВремяУтрМаксимума", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 0)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеУтрМаксимума", new TableFieldDataType(typeof(ushort)), new RealDeviceDataType(typeof(UInt16), 2, 5)));
                    args.Fields.Add(new TableFieldInfo("ВремяИнтегрУтр", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 7)));
                    args.Fields.Add(new TableFieldInfo("ВремяВечМаксимума", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 5, 8)));
                    args.Fields.Add(new TableFieldInfo("ЗначениеВечМаксимума", new TableFieldDataType(typeof(ushort)), new RealDeviceDataType(typeof(UInt16), 2, 13)));
                    args.Fields.Add(new TableFieldInfo("ВремяИнтегрВеч", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 15)));
                    args.Fields.Add(new TableFieldInfo("КоэфТрансПоТоку", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 16)));
                    args.Fields.Add(new TableFieldInfo("КоэфТрансПоНапряж", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 18)));
                    break;
                // All 33 ids from 296204 to 296236 fall through to one shared field list, and the
                // constructor defines each with 9 rows. Any change to this case affects all of
                // them.
                case 296204:
                case 296205:
                case 296206:
                case 296207:
                case 296208:
                case 296209:
                case 296210:
                case 296211:
                case 296212:
                case 296213:
                case 296214:
                case 296215:
                case 296216:
                case 296217:
                case 296218:
                case 296219:
                case 296220:
                case 296221:
                case 296222:
                case 296223:
                case 296224:
                case 296225:
                case 296226:
                case 296227:
                case 296228:
                case 296229:
                case 296230:
                case 296231:
                case 296232:
                case 296233:
                case 296234:
                case 296235:
                case 296236:
                    args.Fields.Add(new TableFieldInfo(TableFieldInfo.IndexName, new TableFieldDataType(typeof(int))));
                    // Energy values in these tables are signed 4-byte integers at offsets 0, 4, 8
                    // and 12, and they are not scaled by OnMakePresentEquipSettingsChanged.
                    args.Fields.Add(new TableFieldInfo("Aплюс", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 0)));
                    // The four values take the first 16 bytes of the record. There is no date
                    // field, because these tables are keyed by index only.
                    args.Fields.Add(new TableFieldInfo("Aминус", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 4)));
                    args.Fields.Add(new TableFieldInfo("Rплюс", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Rминус", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 12)));
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Tables is indexed by param id, the same id the profile was registered under in the
        /// constructor.
        /// </summary>
        protected override TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            // An hourly archive request is served only by Profile1. Every other span returns null.
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return this.Tables[Archive_Profile1];
            return null;
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Both arguments must be non-null. If either is null, or the table is neither profile,
            // the method falls through to ArchiveTimeSpan.Empty.
            if (equipSettingsInfo != null && tableInfo != null)
            {
                switch (tableInfo.ParamId)
                {
                    // For example, Units2 = 30 gives Profile1 a 30-minute span, and Units9 = 60
                    // gives Profile2 a 60-minute span. The minutes value is passed unchanged, so
                    // one setting sets both this span and the time term of the profile multiplier.
                    case Archive_Profile1:
                        // A zero or unread Units2 or Units9 leaves the span empty rather than
                        // assuming a default length.
                        if (equipSettingsInfo.Units2 > 0)
                            return ArchiveTimeSpan.FromTimes(hours: 0, minutes: equipSettingsInfo.Units2, seconds: 0);
                        break;
                    case Archive_Profile2:
                        if (equipSettingsInfo.Units9 > 0)
                            return ArchiveTimeSpan.FromTimes(hours: 0, minutes: equipSettingsInfo.Units9, seconds: 0);
                        break;
                }
            }
            // Empty is returned for Day, DayStart, MonthStart, MonthEnd and every index table. It
            // is also returned for a profile whose interval setting is zero or negative.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Replaces the Settings of every A or R field in the profile, day and month tables with a
        /// Multiply conversion, keeping each field's measure unit. Tables not listed in the switch,
        /// including all index tables, keep their raw values. k and the meter constant are read
        /// from args.EquipSettings on each call, so a changed setting takes effect the next time
        /// this runs.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // k is the product of the two transformation ratios, but only when
            // "UsingTransformationRatio" is "1", which is its default. Otherwise k is 1. For
            // example, Units7=100 and Units8=40 give k=4000.
            int k = (args.EquipSettings["UsingTransformationRatio"] == "1") ? (args.EquipSettings.Units8 * args.EquipSettings.Units7) : 1;
            switch (args.Table.ParamId)
            {
                // A second example, with the ratios applied: Units7 = 100 and Units8 = 40 give k =
                // 4000. With constant 5000 and a 30-minute interval, the factor is 240000/300000 =
                // 0.8, so a raw 1500 becomes 1200 kW. k * 60 is an int product; the division by a
                // double makes the factor a double.
                case Archive_Profile1:
                case Archive_Profile2:
                    {
                        // Units6 is looked up by the meter-constant id. Those ids are the same
                        // 0..6 keys that fill the "UnitCode6" value list.
                        var dc = this.Consts[args.EquipSettings.Units6];
                        // The interval length must match the profile being scaled: Units2 goes
                        // with the first profile and Units9 with the second. The same settings
                        // drive OnGetTableSpan.
                        int num = (args.Table.ParamId == Archive_Profile1) ? args.EquipSettings.Units2 : args.EquipSettings.Units9;

                        // Only fields whose names start with A or R are scaled: Aплюс, Aминус,
                        // Rплюс, Rминус and the AплюсTсум family. The date, Tинт and СС fields
                        // keep their raw values. ToArray takes a snapshot before the settings are
                        // replaced.
                        foreach (var field in args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray())
                        {
                            // Profile slices hold raw counts per interval, scaled into average
                            // power by k*60/(constant*2*interval minutes). For example, with
                            // constant 5000, a 30-minute interval and k=1 the factor is
                            // 60/(5000*2*30)=0.0002, so a raw 1500 becomes 0.3 kW. The factor 2
                            // sits next to the meter constant in both profile and day/month
                            // scaling.
                            field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, (k * 60) / (dc.Value * 2.0 * num)));
                        }
                    }
                    break;
                // Example with ratios: k = 4000 and Units6 = 6 select the 6400 constant. The
                // factor is 4000/12800 = 0.3125, so a raw 32000 becomes 10000 kWh.
                case Archive_Day:
                case Archive_DayStart:
                case Archive_MonthEnd:
                case Archive_MonthStart:
                    {
                        // Archive_Day, whose fields are running totals, and the three delta tables
                        // all use this one factor.
                        var dc = this.Consts[args.EquipSettings.Units6];
                        foreach (var field in args.Fields.Values.Where(c => c.Field.Name.StartsWith("A") || c.Field.Name.StartsWith("R")).ToArray())
                        {
                            // Day and month energy uses k/(constant*2) with no time term. For
                            // example, with constant 5000 and k=1 the factor is 1/10000, so a raw
                            // 123456 becomes 12.3456 kWh.
                            field.Settings = new TableFieldSettings(field.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, k / (dc.Value * 2.0)));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Decodes a status word into its set bits. A null, non-string or empty value produces
        /// null, as does any archive value and any group other than ССтек.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue)
            {
                var str = val as string;
                if ((str != null) && (str.Length > 0))
                {
                    // Only the current value of ССтек is decoded here. Archive values and СС
                    // return null.
                    if (equipEventGroup.Name == "ССтек")
                    {
                        // For example, "01-80" becomes "0180" and then two bytes, whose set bits
                        // become the group's events.
                        var _str = str.Replace("-", "");
                        // Dashes are stripped before the value is parsed as hex bytes. Each set
                        // bit then becomes an event of the ССтек group.
                        return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(VspCommonHelper.GetBitArray(HexString.ToBytes(ref _str))));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Names events by bit number for the two status groups, and any other group receives none.
        /// ССтек gets 47 named bits between 0 and 50, and СС gets four.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "СС")
            {
                // The СС bits 0..3 flag an incomplete slice for P+, P-, Q+ and Q- respectively.
                args.DefineEquipEvent(0, "P+ помечен флагом «неполный срез»");
                args.DefineEquipEvent(1, "P- помечен флагом «неполный срез»");
                args.DefineEquipEvent(2, "Q+ помечен флагом «неполный срез»");
                args.DefineEquipEvent(3, "Q- помечен флагом «неполный срез»");
            }
            else if (args.EquipEventGroup.Name == "ССтек")
            {
                // Bit numbers 1, 2, 13 and 29 have no event defined, so those bits produce no
                // named event.
                args.DefineEquipEvent(0, "Низкое напряжение батареи");
                args.DefineEquipEvent(3, "Нет ответа термометра");
                args.DefineEquipEvent(4, "Нет ответа от FRAM");
                args.DefineEquipEvent(5, "Нет ответа EEPROM2");
                args.DefineEquipEvent(6, "Нет ответа EEPROM3");
                args.DefineEquipEvent(7, "Нет ответа EEPROM4");
                args.DefineEquipEvent(8, "Ошибка КС программы");
                args.DefineEquipEvent(9, "Ошибка КС 1-го массива заводских параметров");
                args.DefineEquipEvent(10, "Ошибка КС 2-го массива заводских параметров");
                args.DefineEquipEvent(11, "Ошибка КС расписания праздничных дней");
                args.DefineEquipEvent(12, "Ошибка КС тарифного расписания");
                args.DefineEquipEvent(14, "Ошибка КС текущего массива счетных импульсов от внешнего датчика");
                args.DefineEquipEvent(15, "Ошибка КС текущего массива энергии по сумме фаз");
                args.DefineEquipEvent(16, "Ошибка сетевого адреса счетчика (короткого и расширенного)");
                args.DefineEquipEvent(17, "Ошибка KC массива программируемых флагов");
                args.DefineEquipEvent(18, "Ошибка KC текущего указателя 1-го массива профиля мощности");
                args.DefineEquipEvent(19, "Ошибка KC текущего указателя 2-го массива профиля мощности");
                args.DefineEquipEvent(20, "Ошибка KC пароля 1-го уровня доступа");
                args.DefineEquipEvent(21, "Ошибка KC пароля 2-го уровня доступа");
                args.DefineEquipEvent(22, "Ошибка KC архивов максимумов мощности по 1-му массиву профиля");
                args.DefineEquipEvent(23, "Ошибка KC архивов максимумов мощности по 2-му массиву профиля");
                args.DefineEquipEvent(24, "Ошибка KC массива коэффициентов трансформации");
                args.DefineEquipEvent(25, "Ошибка KC параметров настройки интерфейса RS-485");
                args.DefineEquipEvent(26, "Ошибка KC массива параметров измерителя качества");
                args.DefineEquipEvent(27, "Ошибка KC массива масок индикации");
                args.DefineEquipEvent(28, "Ошибка KC массива конфигурации испытательных выходов и цифровых входов");
                args.DefineEquipEvent(30, "Ошибка KC времени перехода на сезонное время");
                args.DefineEquipEvent(31, "Ошибка KC параметра «Начало расчетного периода»");
                args.DefineEquipEvent(32, "Ошибка KC параметра «Период индикации»");
                args.DefineEquipEvent(33, "Ошибка KC массива наименования точки учета");
                args.DefineEquipEvent(34, "Ошибка KC одного или нескольких архивов учтенной энергии");
                args.DefineEquipEvent(35, "Ошибка KC параметров измерителя потерь");
                args.DefineEquipEvent(36, "Ошибка KC текущего массива энергии с учетом потерь");
                args.DefineEquipEvent(37, "Флаг поступления широковещательного сообщения");
                args.DefineEquipEvent(38, "Нет измеряемых напряжений (работа от резервного источника)");
                args.DefineEquipEvent(39, "Флаг аппаратной защиты записи памяти калибровочных коэффициентов");
                args.DefineEquipEvent(40, "Ошибка KC расписания максимумов мощности");
                args.DefineEquipEvent(41, "Ошибка КС метрологически значимой части ПО");
                args.DefineEquipEvent(42, "Ошибка КС загрузчика кода метролог. незначимого ПО");
                args.DefineEquipEvent(43, "Ошибка КС параметров управления нагрузкой");
                args.DefineEquipEvent(44, "Ошибка КС расписания управления нагрузкой");
                args.DefineEquipEvent(45, "Ошибка КС числа усреднения вспом. параметров");
                args.DefineEquipEvent(46, "Ошибка КС идентификатора счётчик");
                args.DefineEquipEvent(47, "Ошибка KC текущего массива энергии по фазе 1");
                args.DefineEquipEvent(48, "Ошибка KC текущего массива энергии по фазе 2");
                args.DefineEquipEvent(49, "Ошибка KC текущего массива энергии по фазе 3");
                args.DefineEquipEvent(50, "Ошибка чередования фаз напряжений");
            }
        }

        /// <summary>
        /// Defines caption lists for device parameter ids, separately from the setting value lists
        /// in the constructor. The ids 296012, 296079, 296080, 296081, 296084 and 296085 appear in
        /// both places, and the two sets of captions are not shared. A wording change has to be
        /// made in each place; for example, this voltage list reads "57,7 В", while the setting
        /// list reads "57.7 В".
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // The value lists are zero-based. For example, 296011 maps 0 to "разр.", while 296012
            // and 296013 map 0 to "запрет".
            args.Define(296011).DefineValues("разр.", "запрет");
            args.Define(296012).DefineValues("запрет", "разр.");
            args.Define(296013).DefineValues("запрет", "разр.");
            args.Define(296014).DefineValues("разр.", "запрет");
            args.Define(296015).DefineValues("разр.", "запрет");
            args.Define(296016).DefineValues("запрет", "разр.");
            // Both 296077 and 296078 use the same four percentage captions, at indices 0 to 3.
            args.Define(296077).DefineValues("0,2 %", "0,5 %", "1,0 %", "2,0 %");
            args.Define(296078).DefineValues("0,2 %", "0,5 %", "1,0 %", "2,0 %");
            // These lists keep the same index order as the constructor's setting lists. Index 0 is
            // the 5 А current and the two-direction choice, matching the "0" keys there.
            args.Define(296079).DefineValues("57,7 В", "(120-230) В");
            args.Define(296080).DefineValues("5 А", "1 А", "10 А");
            args.Define(296081).DefineValues("2 направления", "1 направление");
            args.Define(296082).DefineValues("20°C", "40°C");
            args.Define(296083).DefineValues("3 фазы", "1 фаза");
            // The order of these captions must match the ids of the Consts table.
            args.Define(296084).DefineValues("5000 имп/кВт*ч", "25000 имп/кВт*ч", "1250 имп/кВт*ч", "6250 имп/кВт*ч", "500 имп/кВт*ч", "250 имп/кВт*ч", "6400 имп/кВт*ч");
            // Fourteen captions at indices 0 to 13. This is the list for the same id 296085 that
            // the Version setting is read from.
            args.Define(296085).DefineValues("СЭТ-4ТМ.02, СЭТ-1М.01, СЭТ-1М.01М", "СЭТ-4ТМ.03", "СЭБ-1ТМ.01,  СЭБ-1ТМ.02", "ПСЧ-4ТМ.05", "СЭО-1.16", "ПСЧ-3ТМ.05", "ПСЧ-4ТМ.05М", "ПСЧ-3ТМ.05М", "СЭТ-4ТМ.02М, СЭТ-4ТМ.03М", "СЭБ-1ТМ.02Д", "ПСЧ-3ТМ.05Д, ПСЧ-4ТМ.05Д", "ПСЧ-4ТМ.05МК", "СЭБ-1ТМ.02М", "ПСЧ-4ТМ.05МД");
            args.Define(296086).DefineValues("трансформаторное включение по току", "непосредственное включение по току");
            args.Define(296087).DefineValues("есть", "нет");
        }
        #endregion
    }
}
