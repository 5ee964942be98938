/*
 * Describes one Modbus-read equipment type to the rest of the program. The constructor fills the
 * inherited registries with settings, a thermal measure system with its channels and parameters,
 * two status-word event groups and three time-keyed archive tables. The overrides are then
 * consulted by name or by register as data arrives. Setting replies are parsed into numbered
 * slots, which OnCheckEquipSettings validates together with the version group from
 * OnGetVersionGroup. Archive fields are declared against parameters looked up by the exact names
 * given in the constructor, and OnMakePresentRowEnd fills the two operating-time fields that have
 * no register. A rename or renumber in one place must therefore be repeated wherever that name or
 * register is looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed type on the Modbus base class; all of its state is set once in the constructor, and
    /// the two register maps are wrapped in ReadOnlyDictionary when assigned.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_026M : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// The order of the constructor blocks matters. The measure system is defined before its
        /// channels, and each channel before its parameters. The status-word parameters exist
        /// before the event groups, which index MeasureParams by name. The hour table is defined
        /// before the day and month tables, which look it up with Tables[59269]. Moving a block
        /// above one it reads would run those indexer lookups before the entry exists.
        /// </summary>
        internal EquipTypeInfo_TSRV_026M(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two flags are OR-combined, so the type reports both current parameters and
            // archives; no other capability bit is set here.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Tsrv026m.dll";

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            AllowProtocolMerge = true;
            DataBufferSize = 158;    // Количество регистров в равном чтении/записи. С этим число регистров читаем/записываем за 2 запроса. 

            // Only key 4 has an entry. It holds 22 register addresses in three runs, each stepping
            // by 4: 49212 to 49232, 49256 to 49268 and 49336 to 49380. None of these addresses
            // falls inside a key-4 range of NotExistRegisters.
            Group4Registers = new ReadOnlyDictionary<int, Int32[]>(new Dictionary<int, Int32[]>
            {
                { 4, new Int32[] { 49212,49216,49220,49224,49228,49232,49256,49260,49264,49268,49336,49340,49344,49348,49352,49356,49360,49364,49368,49372,49376,49380 } }
            });

            // Address ranges listed per key: four ranges for key 3 and six for key 4, each list
            // ascending and non-overlapping. The settings and measure registers used below, from
            // 56702 upward, all lie above every range listed here.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                { 3, new Range<int>[] { new Range<int>(387, 16383), new Range<int>(16412, 32769), new Range<int>(32792, 49151), new Range<int>(49488, 49511), } },
                { 4, new Range<int>[] { new Range<int>(85, 16383), new Range<int>(16427, 32767), new Range<int>(32770, 32771), new Range<int>(32812, 49151), new Range<int>(49470, 49471), new Range<int>(49538, 49553), } }
            });

            #region [.Settings.]
            // Register 59268 holds the version. The single list entry pairs a version key with the
            // display text 65.00.01/02.xx, which covers the two minor versions that
            // OnGetVersionGroup accepts. OnProcessEquipSettingResponses stores the reply under
            // "Version".
            DefineSettings(new EquipSettingParam(59268, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("Galleza 65.00.01.00", @"65.00.01/02.xx");
            // The serial number reply from 59021 goes to TempData rather than to the numbered or
            // named setting slots, so OnCheckEquipSettings never looks at it.
            DefineSettings(new EquipSettingParam(59021, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Register 57968 returns all unit and scheme codes in one comma-separated reply, which
            // OnProcessEquipSettingResponses spreads over numbered slots. The UnitCode entries
            // below carry register 0 and purpose None, so their values come from splitting this
            // one reply.
            DefineSettings(new EquipSettingParam(57968, EquipSettingParamPurposeEnum.All, null, "", @"Единицы измерения"));
            // List keys start at "1" because the parser adds 1 to each raw code in the 57968
            // reply. Raw 0 becomes 1 (Гкал) and raw 2 becomes 3 (МВт*ч).
            var unitCode1 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("1", "Гкал");
            unitCode1.values.Add("2", "ГДж");
            unitCode1.values.Add("3", "МВт*ч");
            // Three power-unit choices; a raw code of 0, 1 or 2 in the combined reply lands on key
            // 1, 2 or 3.
            var unitCode2 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("1", "Гкал/ч");
            unitCode2.values.Add("2", "ГДж/ч");
            unitCode2.values.Add("3", "МВт");
            // Two volume-unit choices, so only raw codes 0 and 1 have a matching key after the +1
            // shift.
            var unitCode3 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            unitCode3.values.Add("1", "м3");
            unitCode3.values.Add("2", "л");
            // Pressure units offer three keys, like the heat and power lists.
            var unitCode4 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            unitCode4.values.Add("1", "МПа");
            unitCode4.values.Add("2", "кгс/см2");
            unitCode4.values.Add("3", "бар");
            // The flow, mass-flow, mass and conversion-constant lists below each have exactly two
            // keys.
            var unitCode5 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            unitCode5.values.Add("1", "м3/ч");
            unitCode5.values.Add("2", "л/мин");
            var unitCode6 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Единицы измерения массового расхода", EquipSettingParamValueTypeEnum.List));
            unitCode6.values.Add("1", "т/ч");
            unitCode6.values.Add("2", "кг/ч");
            var unitCode7 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Единицы измерения массы", EquipSettingParamValueTypeEnum.List));
            unitCode7.values.Add("1", "т");
            unitCode7.values.Add("2", "кг");
            var unitCode8 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Единицы измерения константы преобразования", EquipSettingParamValueTypeEnum.List));
            unitCode8.values.Add("1", "имп/м3");
            unitCode8.values.Add("2", "имп/л");
            // Winter heat-system scheme with twelve keys, 1 to 12, which correspond to raw codes 0
            // to 11 in the combined reply. The same twelve names appear in the same order as the
            // value lists for registers 58126/58127 and 58911/58912 in
            // OnDefineEquipTypeParamInfos.
            var unitCode9 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Схема ТС конфигурационная, зима", EquipSettingParamValueTypeEnum.List));
            unitCode9.values.Add("1", "ТС откл");
            unitCode9.values.Add("2", "А22-22");
            unitCode9.values.Add("3", "А23-10");
            unitCode9.values.Add("4", "А32-00");
            unitCode9.values.Add("5", "А11-12");
            unitCode9.values.Add("6", "А23-11");
            unitCode9.values.Add("7", "А24-22");
            unitCode9.values.Add("8", "А23-12");
            unitCode9.values.Add("9", "А23-00");
            unitCode9.values.Add("10", "А42-00");
            unitCode9.values.Add("11", "А52-00");
            unitCode9.values.Add("12", "Пользов.");
            // Summer scheme, an exact copy of the winter list. Both belong to the slots that the
            // check loop requires to be at least 1.
            var unitCode10 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Схема ТС конфигурационная, лето", EquipSettingParamValueTypeEnum.List));
            unitCode10.values.Add("1", "ТС откл");
            unitCode10.values.Add("2", "А22-22");
            unitCode10.values.Add("3", "А23-10");
            unitCode10.values.Add("4", "А32-00");
            unitCode10.values.Add("5", "А11-12");
            unitCode10.values.Add("6", "А23-11");
            unitCode10.values.Add("7", "А24-22");
            unitCode10.values.Add("8", "А23-12");
            unitCode10.values.Add("9", "А23-00");
            unitCode10.values.Add("10", "А42-00");
            unitCode10.values.Add("11", "А52-00");
            unitCode10.values.Add("12", "Пользов.");

            // Register 59170 is requested with the settings, but OnProcessEquipSettingResponses
            // matches its reply and stores nothing. The same register is also the tхв measure
            // parameter on the cold-water channel.
            DefineSettings(new EquipSettingParam(59170, EquipSettingParamPurposeEnum.All, null, "", "Текущее значение tхв"));

            // Contract hour goes into slot 11 as parsed, without the +1 shift, and
            // OnCheckEquipSettings accepts 0 to 23. Register 58344 is also defined as the
            // ContractTime measure parameter.
            DefineSettings(new EquipSettingParam(58344, EquipSettingParamPurposeEnum.Equip, null, "UnitCode11", "Контрактный час"));
            // Contract day goes into slot 12, which the check limits to 1 to 28. It shares
            // register 58345 with the ContractDay measure parameter.
            DefineSettings(new EquipSettingParam(58345, EquipSettingParamPurposeEnum.Equip, null, "UnitCode12", "Контрактный день"));

            // Marked read-only. The reply is kept as a string under "CrcSettings", and the same
            // register 57686 is also the КС measure parameter and the first database parameter.
            DefineSettings(new EquipSettingParam(57686, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
            #endregion

            // Six system kinds are OR-combined. The channel scheme types used below draw on all of
            // them except SV.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region [.Measures.]
            //--- Электр.роль теплоканалов
            Int32[] Params_W = new Int32[] { 59134, 59136, 59138, 59140, };   // Потребленная тепловая энергия на 1..4 ТК 
            // Each of these arrays is indexed with the channel number minus one inside the channel
            // loop, so every array must hold exactly four entries. The W, M and V addresses step
            // by 2, while the Q, t, P and F addresses are consecutive.
            Int32[] Params_M = new Int32[] { 59142, 59144, 59146, 59148, };   // Масса на 1..4 ТК 
            Int32[] Params_V = new Int32[] { 59150, 59152, 59154, 59156, };   // Объем на 1..4 ТК 
            Int32[] Params_Q = new Int32[] { 59118, 59119, 59120, 59121, };   // Массовый расход ТР1..4 
            Int32[] Params_t = new Int32[] { 59283, 59284, 59285, 59286, };   // Температура 1..4 ТР
            Int32[] Params_P = new Int32[] { 59279, 59280, 59281, 59282, };   // Давление 1..4 ТР 
            Int32[] Params_F = new Int32[] { 59287, 59288, 59289, 59290, };   // Объемный расход ТР1..4 

            //--- Электр.роль холодоканалов
            Int32[] Params_t_ = new Int32[] { 59063, 59064, 59065, 59066, 59067, };   // Температура ПТ1..ПТ4, tХВ
            // The pressure and flow arrays hold four entries against five for temperature, and the
            // cold-water loop reads them only while i is below 5.
            Int32[] Params_P_ = new Int32[] { 59068, 59069, 59070, 59071, };          // Давление ПД1..ПД4
            Int32[] Params_F_ = new Int32[] { 59057, 59058, 59059, 59060, };          // Расход ПР1..ПР4

            //--- Сбрасываемые при опросе единовременные параметры или неполуч-ые
            DefineMeasureParam(new MeasureParam("Time", 58414, CommonParamEnum.DateTime));
            // ContractTime, ContractDay and КС reuse the registers of the contract-hour,
            // contract-day and CRC settings, so each of those values is defined both as a setting
            // and as a measure parameter.
            DefineMeasureParam(new MeasureParam("ContractTime", 58344, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 58345, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", 57686, CommonParamEnum.CrcSettings));

            //--- 1.Тепловая энергетика
            var msTE = new MeasureSystem(1, "ТС");
            // Defined before any channel or parameter that names msTE. OnGetEquipEvents reads
            // MeasureSystems[0] and expects channels numbered 1 to 4 there, which are the channels
            // attached to this system below.
            DefineMeasureSystem(msTE);

            // Tнар reads register 59022 under a parameter group. Tнарт and Tнарг have no register;
            // OnMakePresentRowEnd writes them for each archive row.
            DefineMeasureParam(new MeasureParam(msTE, "Tнар", 59022, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(msTE, "Tнарт", CommonParamEnum.TimeWorkSO));
            DefineMeasureParam(new MeasureParam(msTE, "Tнарг", CommonParamEnum.TimeWorkGVS));
            DefineMeasureParam(new MeasureParam(msTE, "Tпит", 59024, CommonParamEnum.TimeIdlePowerLack));      // Время останова при отсутствии питания и работе от батареи
            DefineMeasureParam(new MeasureParam(msTE, "Tот", 59025, CommonParamGroupEnum.TimeIdleSensorFailure));       // Время перехода на обобщенный договор по сигналам неисправности 
            DefineMeasureParam(new MeasureParam(msTE, "Tнс", 59026, CommonParamGroupEnum.TimeIdleStatusWord));       // Время перехода на обобщенный договор по НС1 и НС2
            DefineMeasureParam(new MeasureParam(msTE, "Tреж", 59027, CommonParamEnum.TimeIdleWorkOutRegim));   // Время перехода на обобщенный договор при невыполнении требований МИ 2651-99
            // Tоткт and Tоткг have neither a register nor a common parameter. They are inputs that
            // OnMakePresentRowEnd subtracts, and a null value there makes the matching Tнарт or
            // Tнарг null.
            DefineMeasureParam(new MeasureParam(msTE, "Tоткт"));     // Время «закрытия» теплосистемы
            DefineMeasureParam(new MeasureParam(msTE, "Tоткг"));
            // Builds the name "Tкнс26". Together with "Tкнс29" these are the only Tкнс parameters,
            // so the TryGetValue loop over 25 to 31 in OnDefineTable finds a parameter only for 26
            // and 29. Those two numbers are also the temperature-difference bits of the НС event
            // group.
            DefineMeasureParam(new MeasureParam(msTE, "Tкнс" + 26.ToString(), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(msTE, "Tкнс" + 29.ToString(), CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS));
            // Has no register. The name is bound to an event group in the constructor and to an
            // event-pair archive field, and OnGetEquipEvents lists the texts for its bits.
            DefineMeasureParam(new MeasureParam(msTE, "ДопФлагиТС", CommonParamEnum.StatusWord));
            // Status word read from register 59031 in binary format; OnGetEquipEvents describes
            // its bits 0 to 30.
            DefineMeasureParam(new MeasureParam(msTE, "НС", 59031, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msTE, "tнв", 59199, CommonParamEnum.TemperatureOutside));

            // The four system totals use registers 59094 to 59100, two apart. OnDefineTable turns
            // each of them into a delta field, while the per-channel W, M and V become totals.
            var ms_W = new MeasureParam(msTE, "Wтс", 59094, CommonParamGroupEnum.ThermalEnergyConsumed);
            DefineMeasureParam(ms_W);
            var ms_W2 = new MeasureParam(msTE, "Wгв", 59096, CommonParamEnum.ThermalEnergyConsumedGVS);
            DefineMeasureParam(ms_W2);
            var ms_M = new MeasureParam(msTE, "Mтс", 59098, CommonParamGroupEnum.WeightConsumed);
            DefineMeasureParam(ms_M);
            var ms_M2 = new MeasureParam(msTE, "Mгв", 59100, CommonParamEnum.WeightConsumedGVS);
            DefineMeasureParam(ms_M2);

            //--- 1.1.Тепловая энергетика СО. Сист:1. Гр:1.Ч:1..4 
            var mcg1 = new MeasureChannelGroup(1);
            // Group 1 holds the four thermal channels and the cold-water channel 5.
            DefineMeasureChannelGroup(mcg1);

            // Channels are numbered 1 to 4 from ts_num. These numbers become the keys of the chs
            // dictionary in OnGetEquipEvents, and the names W1 to F4 built here are the exact
            // names that OnDefineTable looks up.
            for (int ts_num = 1; ts_num <= 4; ts_num++)
            {
                // Every channel accepts the same eight scheme channel types, so any of those types
                // can be assigned to any of the four channels.
                var mcTE = new MeasureChannel(mcg1, ts_num, $@"Канал {ts_num}", msTE, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mcTE);

                // For ts_num 3 this defines W3 on register 59138, which is Params_W[2].
                DefineMeasureParam(new MeasureParam(mcTE, "W" + ts_num.ToString(), Params_W[ts_num - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mcTE, "M" + ts_num.ToString(), Params_M[ts_num - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mcTE, "V" + ts_num.ToString(), Params_V[ts_num - 1], CommonParamEnum.Volume));
                // Unlike the other seven per-channel parameters, tвч has no register.
                // OnDefineTable still gives it a Celsius field divided by 100.
                DefineMeasureParam(new MeasureParam(mcTE, "tвч" + ts_num.ToString(), CommonParamEnum.TemperatureAverage));
                DefineMeasureParam(new MeasureParam(mcTE, "t" + ts_num.ToString(), Params_t[ts_num - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mcTE, "P" + ts_num.ToString(), Params_P[ts_num - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mcTE, "Q" + ts_num.ToString(), Params_Q[ts_num - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mcTE, "F" + ts_num.ToString(), Params_F[ts_num - 1], CommonParamEnum.ExpenseVolume));
            }

            //--- 1.1.Тепловая энергетика СО. Сист:1. Гр:1.Ч:5
            var mcTE_Refill = new MeasureChannel(mcg1, 5, string.Format(@"Канал ХВ"), null, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mcTE_Refill);
            // tхв carries two common parameters: the cold-water one and plain Temperature. Older
            // stored names such as "t_хв" reach it through OnNormalizeMeasureParamName.
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "tхв", 59170, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));    // Текущее значение
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "Pхв", 59202, CommonParamEnum.PressureColdWater, CommonParamEnum.Pressure));     // Текущее значение
            // The values sent over the line use their own registers, 58606 and 58607, separate
            // from the current values at 59170 and 59202.
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "tхв.удал", 58606, CommonParamEnum.SetDataTemperatureColdWater));                  // tХВ, передаваемая по линии связи
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "Pхв.удал", 58607, CommonParamEnum.SetDataPressureColdWater));                   // Рхв, передаваемая по линии связи
            // Vхв has no register, yet OnDefineTable still gives it a total field in every
            // archive.
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "Vхв", CommonParamEnum.VolumeColdWater, CommonParamEnum.Volume));                     // Объем                             
            DefineMeasureParam(new MeasureParam(mcTE_Refill, "Qхв", 59222, CommonParamEnum.ExpenseVolumeColdWater, CommonParamEnum.ExpenseVolume));// Объемный расход

            //--- 2.Холодоснабжение
            for (int i = 1; i <= 5; i++)
            {
                DefineMeasureParam(new MeasureParam("t_" + i.ToString(), Params_t_[i - 1], CommonParamEnum.Temperature));
                // The fifth pass defines only t_5 on register 59067; without this guard, P_5 and
                // F_5 would index past the end of the four-entry arrays.
                if (i < 5)
                {
                    DefineMeasureParam(new MeasureParam("P_" + i.ToString(), Params_P_[i - 1], CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam("F_" + i.ToString(), Params_F_[i - 1], CommonParamEnum.ExpenseVolume));
                }
            }
            #endregion [.Measures.]

            #region [.EquipEvents.]
            // The event groups are keyed to the parameters found by name, so both parameters must
            // already be defined. OnGetEquipEvents picks the list of bits by the group name passed
            // here.
            DefineEquipEventGroup(MeasureParams["ДопФлагиТС"], new EquipEventGroup("ДопФлагиТС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            #endregion [.EquipEvents.]

            #region [.Tables.]
            // The hour archive passes null as its second argument, while the day and month tables
            // pass Tables[59269]. All three use time keys, and OnDefineTable and
            // OnMakePresentRowEnd treat the three ids alike.
            DefineTable(new TableInfo(59269, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 898, 0), null);
            DefineTable(new TableInfo(59270, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 360, 0), Tables[59269]);
            DefineTable(new TableInfo(59271, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[59269]);
            #endregion [.Tables.]

            #region [.VersionDetail.,SerialNumberDetail.]
            AlgorithmCalcLengthArchiveRow = 0;
            // Version and serial number are both located with the Modbus algorithm. Their position
            // pairs differ only in the second element, 0 versus 1.
            VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            VersionPositions = new int[] { 255, 0 };

            SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            SerialNumberPositions = new int[] { 255, 1 };
            #endregion [.VersionDetail.,SerialNumberDetail.]
        }

        /***************************************************************/

        #region [.override.]
        protected override string OnNormalizeMeasureParamName(string name)
        {
            // Uses an exact, case-sensitive match: only "t_хв", "P_хв" and "Q_хв" are renamed to
            // the names the cold-water channel uses. Any other name, including "t_1" or "tхв"
            // itself, is returned unchanged.
            switch (name)
            {
                case "t_хв":
                    return "tхв";       // Чтение из БД

                case "P_хв":
                    return "Pхв";

                case "Q_хв":
                    return "Qхв";

                default:
                    return name;
            }
        }

        /// <summary>
        /// Вернет номер группы для переданной версии прибора
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // The version string is split into numeric parts, and a null result or any mismatch
            // falls through to -1. Group 0 needs the parts 65, 0 and either 1 or 2, so parts 65,
            // 0, 2 give group 0 while 65, 0, 3 give -1.
            var ver = EquipTypeInfo.GetVersionParts(version, 2, 3);
            if ((ver != null) && (ver[0] == 65) && (ver[1] == 0) && ((ver[2] == 1) || (ver[2] == 2)))
            {
                // 65.00.01.хх
                // 65.00.02.xx
                return 0;           // Группа 0
            }
            // -1 marks an unsupported version, which OnCheckEquipSettings turns into the NoVersion
            // flag.
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Each problem is OR-ed into a flags result that starts at Ok. A bad version and bad
            // settings are therefore reported together rather than the first one hiding the
            // second.
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Slots 1 to 10 are filled with a raw code plus 1, so a value below 1 cannot come from
            // a non-negative raw code. The first such slot sets NoSettings, and the loop stops
            // because further slots could not change the flag.
            for (int i = 1; i <= 10; i++)
            {
                if (equipSettings[i] < 1)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // The contract hour must lie in 0 to 23. For example, 24 or -1 adds NoSettings, while
            // 0 passes.
            if ((equipSettings[11] < 0) || (equipSettings[11] > 23))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // The contract day must lie in 1 to 28, so 0, 29, 30 and 31 are all rejected.
            if ((equipSettings[12] < 1) || (equipSettings[12] > 28))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Each response is parsed and dispatched on its register id, and ids not listed in the
        /// switch are skipped without error. Every branch reads only Values[0].
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 59268:     // Версия ПО
                        // Kept as the raw text of the first value; OnGetVersionGroup parses the
                        // version string when settings are checked.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;

                    case 59021:     // Заводской номер
                        // Stored in TempData rather than in a named or numbered slot.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;

                    case 57968:     // Единицы измерения
                        // The reply is split on commas, and entry i goes to slot i+1. For
                        // "0,2,,1", slot 1 becomes 1, slot 2 becomes 3, slot 3 keeps its earlier
                        // value because blank entries are skipped, and slot 4 becomes 2. A
                        // non-numeric entry makes int.Parse throw, which ends processing of the
                        // whole response list.
                        var values = data.Values[0].Split(',');
                        for (int i = 0; i < values.Length; i++)
                        {
                            if (!StringHelper.IsNullOrWhiteSpace(values[i]))
                            {
                                esProcessInfo.EquipSettingsInfo[i + 1] = (int.Parse(values[i]) + 1);
                            }
                        }
                        break;

                    case 58344:     // Контрактный час
                        // The contract hour is stored as parsed, with no +1 shift, unlike the unit
                        // codes.
                        esProcessInfo.EquipSettingsInfo[11] = int.Parse(data.Values[0]);
                        break;

                    case 58345:     // Конктратный день
                        esProcessInfo.EquipSettingsInfo[12] = int.Parse(data.Values[0]);
                        break;

                    case 57686:     // КС
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
                        break;

                    case 59170:     // Текущее значение tхв
                        // This case only makes the skip explicit; the switch has no default, so
                        // the id would be passed over the same way without it.
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the field layout shared by the hour, day and month archives; any other table id
        /// adds no fields here. Every MeasureParams["..."] lookup must name a parameter defined in
        /// the constructor, except in the Tкнс loop, which tolerates absent names.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 59269:     // Архив этого типа
                case 59270:
                case 59271:
                    // Time comes first, matching the time key type the three tables were defined
                    // with.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    //--- Сами создаем:
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    // The stop and operating times are declared in minutes as Double.
                    // OnMakePresentRowEnd later subtracts Tоткт, Tоткг, Tпит and Tреж from the row
                    // span.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tот"], "Tот", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс"], "Tнс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tоткт"], "Tоткт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tоткг"], "Tоткг", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    // Unlike the other minute fields, Tнарт and Tнарг list TableFieldDataType.None
                    // ahead of Double. These are the two fields whose parameters have no register
                    // and which OnMakePresentRowEnd computes.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнарт"], "Tнарт", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнарг"], "Tнарг", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));

                    // Defines Tнс25 to Tнс31 even though only Tкнс26 and Tкнс29 exist. TryGetValue
                    // leaves param null for 25, 27, 28, 30 and 31, so five of the seven fields
                    // carry no parameter. The field names use the Tнс prefix, while the parameter
                    // names use Tкнс.
                    for (int i = 25; i <= 31; i++)
                    {
                        MeasureParam param = null;
                        MeasureParams.TryGetValue("Tкнс" + i.ToString(), out param);
                        args.DefineMakeTotal(new TableFieldInfo(param, "Tнс" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    }

                    // These two UInt32 fields have no parameter behind them.
                    args.Fields.Add(new TableFieldInfo("СПзима", TableFieldDataType.UInt32));
                    args.Fields.Add(new TableFieldInfo("СПлето", TableFieldDataType.UInt32));

                    //--- Пара событий:
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ДопФлагиТС"], "ДопФлагиТС", TableFieldDataType.UInt32));
                    // Both status words are defined as event pairs, using the same parameters the
                    // constructor bound to event groups.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));

                    //---:
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wтс"], "Wтс", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
                    // The four system totals, from Wтс to Mгв, are delta fields. Each takes
                    // ZeroValue_Int32 cast to TableIntegratorMaxValue as its second argument.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс"], "Mтс", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wгв"], "Wгв", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mгв"], "Mгв", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);

                    //--- 1.Тепловая энергетика, Сист:1. Гр:1.Ч:1..4
                    for (int i = 1; i <= 4; i++)
                    {
                        // For each channel, W, M and V become totals in GigaCalorie, Ton and
                        // MeterCubic. The lookup names must match W1 to V4 from the constructor's
                        // channel loop.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W" + i.ToString()], "W" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        // Temperatures are divided by 100, so a raw 6543 becomes 65.43 °C.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвч" + i.ToString()], "tвч" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                        // Pressure is divided by the constant ZeroValue_1_000 rather than by a
                        // literal.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
                    }

                    //--- 1.Тепловая энергетика, Сист:1. Гр:1.Ч:5
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vхв"], "Vхв", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));

                    // Outside temperature uses the same divide-by-100 conversion.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tнв"], "tнв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Runs for each row of the three archives and fills only Tнарт and Tнарг. It reads fields
        /// by the names declared in OnDefineTable, so renaming a field there breaks these lookups.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 59269:     // Архив этого типа
                case 59270:
                case 59271:
                    // A zero-length row or any null input yields null instead of a partial
                    // difference, so Tнарт is never computed from incomplete stop times.
                    if (args.RowTimeSpan == TimeSpan.Zero || (args.Fields["Tоткт"].Value == null) || (args.Fields["Tпит"].Value == null) || (args.Fields["Tреж"].Value == null))
                    {
                        args.Fields["Tнарт"].Value = null;
                    }
                    else
                    {
                        // Operating time left in the row: RowTimeSpan.TotalHours minus Tоткт,
                        // Tпит and Tреж, which reach here already converted from minutes to hours.
                        // For an hour row with Tоткт 15 min, Tпит 0 and Tреж 15 min the result is
                        // 1 - 0.25 - 0 - 0.25 = 0.5. No lower bound is applied, so
                        // stop times that add up to more than the span give a negative value.
                        args.Fields["Tнарт"].Value = args.RowTimeSpan.TotalHours - Convert.ToDouble(args.Fields["Tоткт"].Value) - Convert.ToDouble(args.Fields["Tпит"].Value) - Convert.ToDouble(args.Fields["Tреж"].Value);
                    }
                    // The same rule applies to Tнарг, with Tоткг in place of Tоткт; Tпит and Tреж
                    // are subtracted in both results.
                    if (args.RowTimeSpan == TimeSpan.Zero || (args.Fields["Tоткг"].Value == null) || (args.Fields["Tпит"].Value == null) || (args.Fields["Tреж"].Value == null))
                    {
                        args.Fields["Tнарг"].Value = null;
                    }
                    else
                    {
                        // With a 24-hour row and Tоткг, Tпит and Tреж of 2, 1 and 0, the result is
                        // 24 - 2 - 1 - 0 = 21.
                        args.Fields["Tнарг"].Value = args.RowTimeSpan.TotalHours - Convert.ToDouble(args.Fields["Tоткг"].Value) - Convert.ToDouble(args.Fields["Tпит"].Value) - Convert.ToDouble(args.Fields["Tреж"].Value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Вернет события прибора указанной группы событий
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Group names are matched with StartsWith, so the name passed to DefineEquipEventGroup
            // in the constructor selects the list. Only bits 0, 1, 4, 5, 8 to 12 and 15 get a
            // text; the other bits of this word get none.
            if (args.EquipEventGroup.Name.StartsWith("ДопФлагиТС"))
            {
                args.DefineEquipEvent(0, @"Состояние сигнала СИГНАЛИЗАЦИЯ 1");
                args.DefineEquipEvent(1, @"Состояние сигнала СИГНАЛИЗАЦИЯ 2");
                args.DefineEquipEvent(4, @"Останов счета по теплосистеме");
                args.DefineEquipEvent(5, @"Переход на договор по теплосистеме");
                args.DefineEquipEvent(8, @"Останов счета тепла");
                args.DefineEquipEvent(9, @"Останов счета ГВС");
                args.DefineEquipEvent(10, @"Переход на договор по теплу");
                args.DefineEquipEvent(11, @"Переход на договор по ГВС");
                args.DefineEquipEvent(12, @"Флаг работы от батареи");
                args.DefineEquipEvent(15, @"Флаг летнего режима");
                return;
            }

            // Most bits of the НС list carry a meaning and channel references. A group whose name
            // matches neither prefix gets no events.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                Dictionary<int, MeasureChannel> chs = null;

                // ToDictionary keys the channels by Number and throws on a duplicate number. The
                // chs[1] to chs[4] lookups below need channels numbered 1 to 4 in the first
                // measure system.
                chs = MeasureSystems[0].Channels.ToDictionary(it => it.Number);

                // Bit 0 is the only bit marked as an equipment shutdown.
                args.DefineEquipEvent(0, @"Сбой по электропитанию").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                for (int i = 1; i <= 4; i++)
                {
                    // Each channel owns six consecutive bits starting at (i-1)*6+1, so channel 1
                    // uses bits 1 to 6 and channel 4 uses bits 19 to 24. For i = 3, the
                    // temperature-sensor failure is (3-1)*6+5 = 17.
                    args.DefineEquipEvent((i - 1) * 6 + 1, string.Format(@"ТР{0}. Значение расхода больше верхнего предела диапазона измерений ПР", chs[i].Number)).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chs[i]);
                    args.DefineEquipEvent((i - 1) * 6 + 2, string.Format(@"ТР{0}. Значение расхода меньше нижнего предела диапазона измерений ПР", chs[i].Number)).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chs[i]);
                    // The cutoff bit, the third of each channel's six, has a text but no meaning.
                    args.DefineEquipEvent((i - 1) * 6 + 3, string.Format(@"ТР{0}. Значение расхода меньше отсечки", chs[i].Number));
                    args.DefineEquipEvent((i - 1) * 6 + 4, string.Format(@"ТР{0}. Отказ преобразователя расхода", chs[i].Number)).DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[i]);
                    args.DefineEquipEvent((i - 1) * 6 + 5, string.Format(@"ТР{0}. Отказ преобразователя температуры", chs[i].Number)).DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chs[i]);
                    args.DefineEquipEvent((i - 1) * 6 + 6, string.Format(@"ТР{0}. Отказ преобразователя давления", chs[i].Number)).DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, chs[i]);
                }

                // Bits 25 to 30 compare the channel pairs 1-2 and 3-4. Bits 27 and 30 have text
                // only, and bit 31 gets no entry.
                args.DefineEquipEvent(25, @"G2 > Кпр*G1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, chs[1], chs[2]);
                args.DefineEquipEvent(26, @"t1 - t2 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, chs[1], chs[2]);
                args.DefineEquipEvent(27, @"G1 < G2 < Кпр*G1");
                args.DefineEquipEvent(28, @"G4 > Кпр*G3").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, chs[3], chs[4]);
                args.DefineEquipEvent(29, @"t3 - t4 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, chs[3], chs[4]);
                args.DefineEquipEvent(30, @"G3 < G4 < Кпр*G3");

                return;
            }
        }

        /// <summary>
        /// Зададим параметры прибора.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            #region [.ПРМ.]
            // Each Define binds one register, or every register of an array, to one list of
            // display texts given in list order.
            args.Define(56702).DefineValues(@"1200", @"2400", @"4800");   // Скорость обмена по RS-485
            args.Define(58002).DefineValues(@"нет перев", @"стандарт", @"пользоват");   // Тип RTC

            args.Define(56704).DefineValues(@"Вкл.", @"Откл.");   // РЕЛЕ КОНТРОЛЯ ПИТАНИЯ

            args.Define(new int[] { 56707, 56708, 56709, 56710, 56711, }).DefineValues(@"Откл.", @"Вкл.");   // СИГНАЛИЗАЦИЯ 1..СИГНАЛИЗАЦИЯ 3
            args.Define(new int[] { 56712, 56713, 56714, 56715 }).DefineValues(@"Откл.", @"Вкл.");           // ТВ: ПР1..ПР4
            args.Define(new int[] { 56716, 56717, 56718, 56719 }).DefineValues(@"Откл.", @"Вкл.");   // ХВ: ПР1..ПР4
            args.Define(new int[] { 56720, 56721 }).DefineValues(@"Откл.", @"Вкл.");                 //---
            args.Define(new int[] { 56722, 56723, 56724, 56725, 56726, 56727 }).DefineValues(@"ИМП", @"РЕЛЕ");  // ВЫХОД 1...ВЫХОД 6
            args.Define(new int[] { 56728, 56729, 56730, 56731, 56732, 56733 }).DefineValues(@"низкий", @"высокий");// ВЫХОД 1...ВЫХОД 6
            args.Define(new int[] { 56734, 56735, 56736, 56737 }).DefineValues(@"Адапт.", @"По врем.");   // П4 вых1...П4 вых4
            args.Define(new int[] { 56738, 56739 }).DefineValues(@"Адапт.", @"По врем.");               //---

            args.Define(new int[] { 56740, 56741, 56742, 56743, 56744, 56745 }).DefineValues(@"откл", @"вкл"); // ИНВЕРСИЯ ВХОД 1..ИНВЕРСИЯ ВХОД 6

            args.Define(new int[] { 56746, 56747, 56748, 56749, 56750, 56751 }).DefineValues(@"ПО ИМП", @"ЛОГ.ВХОД1", @"ЛОГ.ВХОД2");

            // The array skips 56760 to 56764, so this call gives those registers no list.
            args.Define(new int[] { 56756, 56757, 56758, 56759, 56765, 56766, 56767, 56768, 56769 }).DefineValues(@"Вкл.", @"Откл.");

            args.Define(new int[] { 56770, 56771, 56772, 56773, 56774 }).DefineValues(@"ТС-ГВ", @"ТС-XВ", @"ТС-НВ");

            // Twelve sensor characteristic names for registers 56775 to 56779, which the database
            // list names НСХ ПТ1 to ПТ5.
            args.Define(new int[] { 56775, 56776, 56777, 56778, 56779 }).DefineValues(@"Pt100/1.3850", @"100П/1.3910", @"Pt500/1.3850", @"500П/1.3910", @"Pt1000/1.3850", @"1000П/1.3910", @"100П/1.3850", @"Pt100/1.3910", @"500П/1.3850", @"Pt500/1.3910", @"1000П/1.3850", @"Pt1000/1.3910");

            args.Define(new int[] { 56786, 56787, 56788, 56789 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56790, 56791 }).DefineValues(@"Вкл.", @"Откл.");

            args.Define(56792).DefineValues(@"Нет", @"Да");   // Блокировка работы калибровки начальной температуры по перемычке

            args.Define(new int[] { 56803, 56804, 56805, 56806, 56807 }).DefineValues(@"ТС-ГВ", @"ТС-XВ", @"ТС-НВ");
            args.Define(new int[] { 56808, 56809, 56810, 56811, 56812 }).DefineValues(@"Pt100", @"100П", @"Pt500", @"500П", @"Pt1000", @"1000П");
            #endregion [.ПРМ.]

            #region [.Equip.]
            // Registers 58118 to 58125 carry the same unit texts, in the same order, as the
            // UnitCode1 to UnitCode8 settings.
            args.Define(58118).DefineValues(@"Гкал", @"ГДж", @"МВт*ч");
            args.Define(58119).DefineValues(@"Гкал/ч", @"ГДж/ч", @"МВт");
            args.Define(58120).DefineValues(@"м3", @"л");
            args.Define(58121).DefineValues(@"МПа", @"кгс/см2", @"бар");
            args.Define(58122).DefineValues(@"м3/ч", @"л/мин");
            args.Define(58123).DefineValues(@"т/ч", @"кг/ч");
            args.Define(58124).DefineValues(@"т", @"кг");
            args.Define(58125).DefineValues(@"имп/м3", @"имп/л");
            // Registers 58126 and 58127 take the twelve scheme names used for UnitCode9 and
            // UnitCode10.
            args.Define(new int[] { 58126, 58127 }).DefineValues(@"ТС откл", @"А22-22", @"А23-10", @"А32-00", @"А11-12", @"А23-11", @"А24-22", @"А23-12", @"А23-00", @"А42-00", @"А52-00", @"Пользов.");

            args.Define(new int[] { 56829, 56830 }).DefineValues(@"Нет", @"1", @"2", @"3", @"4");

            args.Define(new int[] { 56833, 56834, 56835, 56836 }).DefineValues(@"...", @"сброс");          // Регистр: 56833..56836    Сброс массового расхода при активной нагрузке на 1..4 ТР

            args.Define(new int[] { 56837, 56838 }).DefineValues(@"откл", @"вкл");                          // Учет ХВ ТС1..2
            args.Define(new int[] { 56839, 56840 }).DefineValues(@"Запр", @"Разр");                         // Системы отопления 1..2
            args.Define(new int[] { 56841, 56842 }).DefineValues(@"Ручн", @"Авто");                         // Авторефирижиратор ТС1..2
            args.Define(new int[] { 56843, 56844 }).DefineValues(@"да", @"нет");                            // Учет X2: ТС1..2

            // Thirty-two formula texts in which "нет", "W1" and others appear more than once, so
            // entries differ only by position. Registers 57633 and 57634 below use the identical
            // list.
            args.Define(new int[] { 56847, 56848 }).DefineValues(@"нет", @"M1(h1-h2)", @"M2(h1-h2)", @"W1", @"W1+W2", @"W1-W2", @"нет", @"нет", @"нет", @"нет", @"нет", @"W1", @"W1+W2", @"W1-W2", @"W1+W2+W3", @"W1-W2+W3", @"W1+W2-W3", @"W1-W2-W3", @"W1+W2+W3+W4", @"W1-W2+W3+W4", @"W1+W2-W3+W4", @"W1-W2-W3+W4", @"W1+W2+W3-W4", @"W1-W2+W3-W4", @"W1+W2-W3-W4", @"W1-W2-W3-W4", @"M1(h1-h2)", @"M2(h1-h2)", @"M1(h1-h2)+M3h4", @"M2(h1-h2)+M3h4", @"M1h2+M3h4", @"M1h2-M3h4");

            // Twenty-seven texts, again with repeats; registers 57635 and 57636 below repeat this
            // list.
            args.Define(new int[] { 56849, 56850 }).DefineValues(@"нет", @"W3", @"W3-W4", @"W1-W2", @"W1+W2", @"нет", @"W3", @"W3-W4", @"W3+W4", @"W1-W2", @"W1+W2", @"W1+W2+W3", @"W1-W2+W3", @"W1+W2-W3", @"W1-W2-W3", @"W2+W3+W4", @"W2-W3+W4", @"W2+W3-W4", @"W2-W3-W4", @"W1+W2+W3+W4", @"W1+W2-W3+W4", @"W1+W2+W3-W4", @"W1+W2-W3-W4", @"W1-W2+W3+W4", @"W1-W2-W3+W4", @"W1-W2+W3-W4", @"W1-W2-W3-W4");

            args.Define(new int[] { 56851, 56852, 56853, 56854 }).DefineValues(@"нет", @"да");
            args.Define(new int[] { 56855, 56856, 56857, 56858, 56859, 56860, 56861, 56862 }).DefineValues(@"откл", @"вкл");

            // Temperature sources offer six choices, including tхв. The flow-source list two lines
            // down has five choices and no cold-water entry.
            args.Define(new int[] { 56863, 56864, 56865, 56866 }).DefineValues(@"tдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4", @"tхв");  // Д-к ПТ ТР1..4
            args.Define(new int[] { 56867, 56868, 56869, 56870 }).DefineValues(@"Pдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4", @"Pхв");   // Д-к ПД ТР1..4
            args.Define(new int[] { 56871, 56872, 56873, 56874 }).DefineValues(@"Qдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4");           // Д-к ПР ТР1..4

            args.Define(new int[] { 56875, 56876, 56877, 56878 }).DefineValues(@"...", @"да");  // Регистр: 56875..56878   Сброс накопителя ТР1..ТР4 потребленного тепла
            args.Define(new int[] { 56879, 56880 }).DefineValues(@"...", @"да");                // Регистр: 56879..56880   Сброс накопителя теплосистем потребленного тепла 1..2

            args.Define(new int[] { 56881, 56882, 56883, 56884 }).DefineValues(@"нет", @"да");  // Регистр: 56881..56884   Сброс накопителя ТС1..2

            args.Define(new int[] { 56885, 56886, 56887, 56888, 56889, 56890, 56891, 56892 }).DefineValues(@"откл", @"вкл");
            // The second set of per-channel sources, 56893 to 56904, uses the same three lists;
            // the database list names them as ТС2 entries.
            args.Define(new int[] { 56893, 56894, 56895, 56896 }).DefineValues(@"tдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4", @"tхв");
            args.Define(new int[] { 56897, 56898, 56899, 56900 }).DefineValues(@"Pдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4", @"Pхв");
            args.Define(new int[] { 56901, 56902, 56903, 56904 }).DefineValues(@"Qдог", @"ПТ1", @"ПТ2", @"ПТ3", @"ПТ4");

            args.Define(new int[] { 56969, 56970 }).DefineValues(@"откл", @"вкл");
            args.Define(new int[] { 56971, 56972 }).DefineValues(@"нет", @"Напр.пот", @"Охрана", @"Пож.сигн", @"Кон.пит.ПР1", @"Кон.пит.ПР2", @"Кон.пит.ПР3", @"Кон.пит.ПР4");   // Назначение реле сигнализаторов 1..2
            args.Define(56973).DefineValues(@"НЕТ", @"СИГНАЛ.1", @"СИГНАЛ.2");                                                                                                     // Назначение выхода аварии 
            args.Define(new int[] { 56974, 56975, 56976, 56977, 56978, 56979 }).DefineValues(@"ПО ИМП", @"ЛОГ.ВХОД1", @"ЛОГ.ВХОД2");                                               // Назначение реле выхода П4 (ВЫХОД № 1..6)
            args.Define(new int[] { 56980, 56981, 56982, 56983 }).DefineValues(@"Вкл.", @"Откл.");                                                                                 // Выдача значений tхв1..4
            args.Define(new int[] { 56984, 56985 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56986, 56987, 56988, 56989 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56990, 56991 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56992, 56993, 56994, 56995 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56996, 56997 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 56998, 56999, 57000, 57001 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57002, 57003 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57004, 57005, 57006, 57007 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57008, 57009, 57010, 57011 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57012, 57013, 57014, 57015 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57016, 57017, 57018, 57019 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57020, 57021, 57022, 57023, 57024 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57025, 57026, 57027, 57028, 57029 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57030, 57031, 57032, 57033, 57034 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(new int[] { 57035, 57036, 57037, 57038, 57039 }).DefineValues(@"Вкл.", @"Откл.");
            args.Define(57042).DefineValues(@"Сигнал.", @"Нет сигн", @"Сигн+G2=0", @"Нет сигн+G2=0");

            args.Define(58342).DefineValues(@"откл", @"вкл");
            args.Define(58343).DefineValues(@"откл", @"вкл");

            args.Define(57047).DefineValues(@"прямое", @"модем");
            args.Define(57048).DefineValues(@"RTU", @"ASCII");

            args.Define(57049).DefineValues(@"нет", @"да");
            args.Define(new int[] { 57050, 57051 }).DefineValues(@"нет", @"есть");

            args.Define(57052).DefineValues(@"Договор", @"Удаленное", @"ПТ5");
            args.Define(57055).DefineValues(@"Договор", @"Удаленное", @"ПД4");
            args.Define(57056).DefineValues(@"откл", @"вкл");
            args.Define(57057).DefineValues(@"10Гц", @"100Гц");

            args.Define(new int[] { 57059, 57060, 57061, 57062, 57063, 57064 }).DefineValues(@"пассивн", @"активн");
            args.Define(57065).DefineValues(@"нет", @"ПР4");

            args.Define(new int[] { 57066, 57067, 57068, 57069 }).DefineValues(@"100Гц", @"100Гц 0.5Q");
            args.Define(new int[] { 57070, 57071 }).DefineValues(@"100Гц", @"100Гц 0.5Q");

            // Twenty-seven choices: one placeholder followed by thirteen sizes for each of the two
            // listed series.
            args.Define(new int[] { 57072, 57073, 57074, 57075, 57076, 57077 }).DefineValues(@"выбрать", @"ЭР420/10", @"ЭР420/15", @"ЭР420/20", @"ЭР420/25", @"ЭР420/32", @"ЭР420/40", @"ЭР420/50", @"ЭР420/65", @"ЭР420/80", @"ЭР420/100", @"ЭР420/150", @"ЭР420/200", @"ЭР420/300", @"ЭР430/10", @"ЭР430/15", @"ЭР430/20", @"ЭР430/25", @"ЭР430/32", @"ЭР430/40", @"ЭР430/50", @"ЭР430/65", @"ЭР430/80", @"ЭР430/100", @"ЭР430/150", @"ЭР430/200", @"ЭР430/300");
            args.Define(57078).DefineValues(@"нет", @"да");
            args.Define(57080).DefineValues(@"выключен", @"включен", @"");
            args.Define(57081).DefineValues(@"нет", @"перезагрузка");
            args.Define(57758).DefineValues(@"нет", @"да");

            args.Define(new int[] { 57109, 57110, 57111, 57112 }).DefineValues(@"Нет", @"Да");
            args.Define(57113).DefineValues(@"5", @"10", @"15", "и т.д.");
            args.Define(57114).DefineValues(@"5", @"10", @"15", "и т.д.");
            #endregion [.Equip.]

            args.Define(57768).DefineValues(@"Нет", @"Да");         // Сброс EEPROM обнуления архивов и накопителей (при включении питания), 57768, 1

            // 64 = 2 × 32, so register 58800+n is bit n for the first system and 58832+n for the
            // second. For example, 58837 is НС5 of the second system.
            args.Define(new int[] { 58800, 58801, 58802, 58803, 58804, 58805, 58806, 58807, 58808, 58809, 58810, 58811, 58812, 58813, 58814, 58815, 58816, 58817, 58818, 58819, 58820, 58821, 58822, 58823, 58824, 58825, 58826, 58827, 58828, 58829, 58830, 58831, 58832, 58833, 58834, 58835, 58836, 58837, 58838, 58839, 58840, 58841, 58842, 58843, 58844, 58845, 58846, 58847, 58848, 58849, 58850, 58851, 58852, 58853, 58854, 58855, 58856, 58857, 58858, 58859, 58860, 58861, 58862, 58863 }).DefineValues(@"откл", @"вкл");     // Разрешение обработки НС0..НС31: ТС1 (зима), ТС2 (лето)
            args.Define(58893).DefineValues(@"зимнее", @"летнее");       // Регистр зима/лето.
            // Seven day names, starting with Вс.
            args.Define(58894).DefineValues(@"Вс", @"Пн", @"Вт", @"Ср", @"Чт", @"Пт", @"Сб");
            // Four entries with КАЛИБР twice, so two positions show the same text.
            args.Define(58895).DefineValues(@"РАБОТА", @"СЕРВИС", @"КАЛИБР", @"КАЛИБР");   // Режим работы

            //--- 1.Тепловая энергетика, Сист:1. Гр:1.Ч:1..4
            args.Define(new int[] { 57597, 57598, 57599, 57600 }).DefineValues(@"Норма", @"Откл", @"Отказ ИМ", @"Откл ИК", @"Отказ ИК", @"I<Iнм", @"I>Iвм", @"I<Iнн", @"I>Iвн", @"P<=Pотс", @"P<Pнн", @"P>Pвн");
            args.Define(new int[] { 57601, 57602, 57603, 57604, 57605 }).DefineValues(@"Норма", @"Откл", @"Отказ ИМ", @"Откл ИК", @"Отказ ИК", @"R<Rнм", @"R>Rвм", @"R<Rнн", @"R>Rвн", @"t<=tотс", @"t<tнн", @"t>tвн");
            args.Define(new int[] { 57606, 57607, 57608, 57609, 57610, 57611 }).DefineValues(@"Норма", @"Откл", @"Отказ ИМ", @"Откл ИК", @"Отказ ИК", @"F<Fнм", @"F>Fвм", @"F<Fнн", @"F>Fвн", @"Q<=Qотс", @"Q<Qнн", @"Q>Qвн");

            // Scheme registers 58911 and 58912 use the same twelve names and are stored in the
            // database as Схема ТС1 and Схема ТС2.
            args.Define(new int[] { 58911, 58912 }).DefineValues(@"ТС откл", @"А22-22", @"А23-10", @"А32-00", @"А11-12", @"А23-11", @"А24-22", @"А23-12", @"А23-00", @"А42-00", @"А52-00", @"Пользов.");
            args.Define(new int[] { 57633, 57634 }).DefineValues(@"нет", @"M1(h1-h2)", @"M2(h1-h2)", @"W1", @"W1+W2", @"W1-W2", @"нет", @"нет", @"нет", @"нет", @"нет", @"W1", @"W1+W2", @"W1-W2", @"W1+W2+W3", @"W1-W2+W3", @"W1+W2-W3", @"W1-W2-W3", @"W1+W2+W3+W4", @"W1-W2+W3+W4", @"W1+W2-W3+W4", @"W1-W2-W3+W4", @"W1+W2+W3-W4", @"W1-W2+W3-W4", @"W1+W2-W3-W4", @"W1-W2-W3-W4", @"M1(h1-h2)", @"M2(h1-h2)", @"M1(h1-h2)+M3h4", @"M2(h1-h2)+M3h4", @"M1h2+M3h4", @"M1h2-M3h4");
            args.Define(new int[] { 57635, 57636 }).DefineValues(@"нет", @"W3", @"W3-W4", @"W1-W2", @"W1+W2", @"нет", @"W3", @"W3-W4", @"W3+W4", @"W1-W2", @"W1+W2", @"W1+W2+W3", @"W1-W2+W3", @"W1+W2-W3", @"W1-W2-W3", @"W2+W3+W4", @"W2-W3+W4", @"W2+W3-W4", @"W2-W3-W4", @"W1+W2+W3+W4", @"W1+W2-W3+W4", @"W1+W2+W3-W4", @"W1+W2-W3-W4", @"W1-W2+W3+W4", @"W1-W2-W3+W4", @"W1-W2+W3-W4", @"W1-W2-W3-W4");
            args.Define(new int[] { 57637, 57638 }).DefineValues(@"Нет", @"1", @"2", @"3", @"4");

            args.Define(57677).DefineValues(@"отключен", @"включен");    // Признак обобщенного договора/ Алгоритм известен
            args.Define(58977).DefineValues(@"зима", @"лето");                 // Сезон года ТС1 (зима/лето)

            args.Define(new int[] { 57687, 57688, 57689, 57690 }).DefineValues(@"Нет", @"Есть");    // Контроль верхнего и нижнего предела (x = 1-4)

            args.Define(new int[] { 57691, 57692 }).DefineValues(@"Нет", @"Есть");    //  Контроль надежности измерений при открытых линиях (x = 1-2)

            // Five status texts per register. The lists for 57702 to 57707 repeat Норма in their
            // first two positions.
            args.Define(new int[] { 57693, 57694, 57695, 57696, 57697 }).DefineValues(@"Норма", @"R<Rмин", @"R>Rмакс", @"Откл", @"Отказ");
            args.Define(new int[] { 57698, 57699, 57700, 57701 }).DefineValues(@"Норма", @"I<Iмин", @"I>Iмакс", @"Откл", @"Отказ");
            args.Define(new int[] { 57702, 57703, 57704, 57705 }).DefineValues(@"Норма", @"Норма", @"F>Fвн", @"Откл", @"Отказ");
            args.Define(new int[] { 57706, 57707 }).DefineValues(@"Норма", @"Норма", @"F>Fвн", @"Откл", @"Отказ");                             // Контроль обрыва (x = 1-2)
        }

        /// <summary>
        /// Параметры записи в БД. (Параметры прибора, которые сохраняются в БД)
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // Each entry pairs a display name with a register. The numeric prefixes run from 0 to
            // 307 without gaps, and КС comes first with no prefix.
            args.Define("КС", 57686);
            args.Define(@"0: Режим", 58895);
            args.Define(@"1: Скорость", 56702);
            args.Define(@"2: Откл.пит", 57108);
            args.Define(@"3: НС (при внешнем питании)", 57040);
            args.Define(@"4: ДТ (при внешнем питании)", 57106);
            args.Define(@"5: НС (при аккум. питании)", 57041);
            args.Define(@"6: ДТ (при аккум. питании)", 57107);
            // Registers 58911 and 58912 are the ones given the twelve scheme names in
            // OnDefineEquipTypeParamInfos.
            args.Define(@"7: Схема ТС1", 58911);
            args.Define(@"8: Схема ТС2", 58912);
            args.Define(@"9: Eдог ТС1", 58759);
            args.Define(@"10: Eдог ТС2", 58760);
            args.Define(@"11: Gдог ТС1", 58755);
            args.Define(@"12: Gдог ТС2", 58756);
            args.Define(@"13: Eгвд ТС1", 58761);
            args.Define(@"14: Eгвд ТС2", 58762);
            args.Define(@"15: Gгвд ТС1", 58757);
            args.Define(@"16: Gгвд ТС2", 58758);
            // Registers 56837 and 56838 carry the откл/вкл list for cold-water accounting.
            args.Define(@"17: Учет ХВ ТС1", 56837);
            args.Define(@"18: Учет ХВ ТС2", 56838);
            args.Define(@"19: Кпр ТС1", 57464);
            args.Define(@"20: Кпр ТС2", 57465);
            args.Define(@"21: dtтс ТС1", 57466);
            args.Define(@"22: dtтс ТС2", 57467);
            // Registers 57052 and 57055 are the source selectors whose lists offer Договор,
            // Удаленное or a sensor.
            args.Define(@"23: Зн.tхв", 57052);
            args.Define(@"24: З/Л", 58343);
            args.Define(@"25: tхв л", 58752);
            args.Define(@"26: tхв з", 58751);
            args.Define(@"27: Зн.Pхв", 57055);
            args.Define(@"28: Pхв", 58753);
            args.Define(@"29: Авторев", 58342);
            args.Define(@"30: Условие", 57042);
            // Two registers alternate for each НС bit. For ТС1 (winter), the enable register is
            // 58800+n and the reaction type is 56905+n; for ТС2 (summer) they are 58832+n and
            // 56937+n. For НС5 of ТС2, that gives 58837 and 56942.
            args.Define(@"31: Разрешение обработки НС0, ТС1 (зима)", 58800);
            args.Define(@"32: Тип реакции на НС0, ТС1 (зима)", 56905);
            args.Define(@"33: Разрешение обработки НС1, ТС1 (зима)", 58801);
            args.Define(@"34: Тип реакции на НС1, ТС1 (зима)", 56906);
            args.Define(@"35: Разрешение обработки НС2, ТС1 (зима)", 58802);
            args.Define(@"36: Тип реакции на НС2, ТС1 (зима)", 56907);
            args.Define(@"37: Разрешение обработки НС3, ТС1 (зима)", 58803);
            args.Define(@"38: Тип реакции на НС3, ТС1 (зима)", 56908);
            args.Define(@"39: Разрешение обработки НС4, ТС1 (зима)", 58804);
            args.Define(@"40: Тип реакции на НС4, ТС1 (зима)", 56909);
            args.Define(@"41: Разрешение обработки НС5, ТС1 (зима)", 58805);
            args.Define(@"42: Тип реакции на НС5, ТС1 (зима)", 56910);
            args.Define(@"43: Разрешение обработки НС6, ТС1 (зима)", 58806);
            args.Define(@"44: Тип реакции на НС6, ТС1 (зима)", 56911);
            args.Define(@"45: Разрешение обработки НС7, ТС1 (зима)", 58807);
            args.Define(@"46: Тип реакции на НС7, ТС1 (зима)", 56912);
            args.Define(@"47: Разрешение обработки НС8, ТС1 (зима)", 58808);
            args.Define(@"48: Тип реакции на НС8, ТС1 (зима)", 56913);
            args.Define(@"49: Разрешение обработки НС9, ТС1 (зима)", 58809);
            args.Define(@"50: Тип реакции на НС9, ТС1 (зима)", 56914);
            args.Define(@"51: Разрешение обработки НС10, ТС1 (зима)", 58810);
            args.Define(@"52: Тип реакции на НС10, ТС1 (зима)", 56915);
            args.Define(@"53: Разрешение обработки НС11, ТС1 (зима)", 58811);
            args.Define(@"54: Тип реакции на НС11, ТС1 (зима)", 56916);
            args.Define(@"55: Разрешение обработки НС12, ТС1 (зима)", 58812);
            args.Define(@"56: Тип реакции на НС12, ТС1 (зима)", 56917);
            args.Define(@"57: Разрешение обработки НС13, ТС1 (зима)", 58813);
            args.Define(@"58: Тип реакции на НС13, ТС1 (зима)", 56918);
            args.Define(@"59: Разрешение обработки НС14, ТС1 (зима)", 58814);
            args.Define(@"60: Тип реакции на НС14, ТС1 (зима)", 56919);
            args.Define(@"61: Разрешение обработки НС15, ТС1 (зима)", 58815);
            args.Define(@"62: Тип реакции на НС15, ТС1 (зима)", 56920);
            args.Define(@"63: Разрешение обработки НС16, ТС1 (зима)", 58816);
            args.Define(@"64: Тип реакции на НС16, ТС1 (зима)", 56921);
            args.Define(@"65: Разрешение обработки НС17, ТС1 (зима)", 58817);
            args.Define(@"66: Тип реакции на НС17, ТС1 (зима)", 56922);
            args.Define(@"67: Разрешение обработки НС18, ТС1 (зима)", 58818);
            args.Define(@"68: Тип реакции на НС18, ТС1 (зима)", 56923);
            args.Define(@"69: Разрешение обработки НС19, ТС1 (зима)", 58819);
            args.Define(@"70: Тип реакции на НС19, ТС1 (зима)", 56924);
            args.Define(@"71: Разрешение обработки НС20, ТС1 (зима)", 58820);
            args.Define(@"72: Тип реакции на НС20, ТС1 (зима)", 56925);
            args.Define(@"73: Разрешение обработки НС21, ТС1 (зима)", 58821);
            args.Define(@"74: Тип реакции на НС21, ТС1 (зима)", 56926);
            args.Define(@"75: Разрешение обработки НС22, ТС1 (зима)", 58822);
            args.Define(@"76: Тип реакции на НС22, ТС1 (зима)", 56927);
            args.Define(@"77: Разрешение обработки НС23, ТС1 (зима)", 58823);
            args.Define(@"78: Тип реакции на НС23, ТС1 (зима)", 56928);
            args.Define(@"79: Разрешение обработки НС24, ТС1 (зима)", 58824);
            args.Define(@"80: Тип реакции на НС24, ТС1 (зима)", 56929);
            args.Define(@"81: Разрешение обработки НС25, ТС1 (зима)", 58825);
            args.Define(@"82: Тип реакции на НС25, ТС1 (зима)", 56930);
            args.Define(@"83: Разрешение обработки НС26, ТС1 (зима)", 58826);
            args.Define(@"84: Тип реакции на НС26, ТС1 (зима)", 56931);
            args.Define(@"85: Разрешение обработки НС27, ТС1 (зима)", 58827);
            args.Define(@"86: Тип реакции на НС27, ТС1 (зима)", 56932);
            args.Define(@"87: Разрешение обработки НС28, ТС1 (зима)", 58828);
            args.Define(@"88: Тип реакции на НС28, ТС1 (зима)", 56933);
            args.Define(@"89: Разрешение обработки НС29, ТС1 (зима)", 58829);
            args.Define(@"90: Тип реакции на НС29, ТС1 (зима)", 56934);
            args.Define(@"91: Разрешение обработки НС30, ТС1 (зима)", 58830);
            args.Define(@"92: Тип реакции на НС30, ТС1 (зима)", 56935);
            args.Define(@"93: Разрешение обработки НС31, ТС1 (зима)", 58831);
            args.Define(@"94: Тип реакции на НС31, ТС1 (зима)", 56936);
            args.Define(@"95: Разрешение обработки НС0, ТС2 (лето)", 58832);
            args.Define(@"96: Тип реакции на НС0, ТС2 (лето)", 56937);
            args.Define(@"97: Разрешение обработки НС1, ТС2 (лето)", 58833);
            args.Define(@"98: Тип реакции на НС1, ТС2 (лето)", 56938);
            args.Define(@"99: Разрешение обработки НС2, ТС2 (лето)", 58834);
            args.Define(@"100: Тип реакции на НС2, ТС2 (лето)", 56939);
            args.Define(@"101: Разрешение обработки НС3, ТС2 (лето)", 58835);
            args.Define(@"102: Тип реакции на НС3, ТС2 (лето)", 56940);
            args.Define(@"103: Разрешение обработки НС4, ТС2 (лето)", 58836);
            args.Define(@"104: Тип реакции на НС4, ТС2 (лето)", 56941);
            args.Define(@"105: Разрешение обработки НС5, ТС2 (лето)", 58837);
            args.Define(@"106: Тип реакции на НС5, ТС2 (лето)", 56942);
            args.Define(@"107: Разрешение обработки НС6, ТС2 (лето)", 58838);
            args.Define(@"108: Тип реакции на НС6, ТС2 (лето)", 56943);
            args.Define(@"109: Разрешение обработки НС7, ТС2 (лето)", 58839);
            args.Define(@"110: Тип реакции на НС7, ТС2 (лето)", 56944);
            args.Define(@"111: Разрешение обработки НС8, ТС2 (лето)", 58840);
            args.Define(@"112: Тип реакции на НС8, ТС2 (лето)", 56945);
            args.Define(@"113: Разрешение обработки НС9, ТС2 (лето)", 58841);
            args.Define(@"114: Тип реакции на НС9, ТС2 (лето)", 56946);
            args.Define(@"115: Разрешение обработки НС10, ТС2 (лето)", 58842);
            args.Define(@"116: Тип реакции на НС10, ТС2 (лето)", 56947);
            args.Define(@"117: Разрешение обработки НС11, ТС2 (лето)", 58843);
            args.Define(@"118: Тип реакции на НС11, ТС2 (лето)", 56948);
            args.Define(@"119: Разрешение обработки НС12, ТС2 (лето)", 58844);
            args.Define(@"120: Тип реакции на НС12, ТС2 (лето)", 56949);
            args.Define(@"121: Разрешение обработки НС13, ТС2 (лето)", 58845);
            args.Define(@"122: Тип реакции на НС13, ТС2 (лето)", 56950);
            args.Define(@"123: Разрешение обработки НС14, ТС2 (лето)", 58846);
            args.Define(@"124: Тип реакции на НС14, ТС2 (лето)", 56951);
            args.Define(@"125: Разрешение обработки НС15, ТС2 (лето)", 58847);
            args.Define(@"126: Тип реакции на НС15, ТС2 (лето)", 56952);
            args.Define(@"127: Разрешение обработки НС16, ТС2 (лето)", 58848);
            args.Define(@"128: Тип реакции на НС16, ТС2 (лето)", 56953);
            args.Define(@"129: Разрешение обработки НС17, ТС2 (лето)", 58849);
            args.Define(@"130: Тип реакции на НС17, ТС2 (лето)", 56954);
            args.Define(@"131: Разрешение обработки НС18, ТС2 (лето)", 58850);
            args.Define(@"132: Тип реакции на НС18, ТС2 (лето)", 56955);
            args.Define(@"133: Разрешение обработки НС19, ТС2 (лето)", 58851);
            args.Define(@"134: Тип реакции на НС19, ТС2 (лето)", 56956);
            args.Define(@"135: Разрешение обработки НС20, ТС2 (лето)", 58852);
            args.Define(@"136: Тип реакции на НС20, ТС2 (лето)", 56957);
            args.Define(@"137: Разрешение обработки НС21, ТС2 (лето)", 58853);
            args.Define(@"138: Тип реакции на НС21, ТС2 (лето)", 56958);
            args.Define(@"139: Разрешение обработки НС22, ТС2 (лето)", 58854);
            args.Define(@"140: Тип реакции на НС22, ТС2 (лето)", 56959);
            args.Define(@"141: Разрешение обработки НС23, ТС2 (лето)", 58855);
            args.Define(@"142: Тип реакции на НС23, ТС2 (лето)", 56960);
            args.Define(@"143: Разрешение обработки НС24, ТС2 (лето)", 58856);
            args.Define(@"144: Тип реакции на НС24, ТС2 (лето)", 56961);
            args.Define(@"145: Разрешение обработки НС25, ТС2 (лето)", 58857);
            args.Define(@"146: Тип реакции на НС25, ТС2 (лето)", 56962);
            args.Define(@"147: Разрешение обработки НС26, ТС2 (лето)", 58858);
            args.Define(@"148: Тип реакции на НС26, ТС2 (лето)", 56963);
            args.Define(@"149: Разрешение обработки НС27, ТС2 (лето)", 58859);
            args.Define(@"150: Тип реакции на НС27, ТС2 (лето)", 56964);
            args.Define(@"151: Разрешение обработки НС28, ТС2 (лето)", 58860);
            args.Define(@"152: Тип реакции на НС28, ТС2 (лето)", 56965);
            args.Define(@"153: Разрешение обработки НС29, ТС2 (лето)", 58861);
            args.Define(@"154: Тип реакции на НС29, ТС2 (лето)", 56966);
            args.Define(@"155: Разрешение обработки НС30, ТС2 (лето)", 58862);
            args.Define(@"156: Тип реакции на НС30, ТС2 (лето)", 56967);
            args.Define(@"157: Разрешение обработки НС31, ТС2 (лето)", 58863);
            args.Define(@"158: Тип реакции на НС31, ТС2 (лето)", 56968);
            // Blocks of thirteen entries per channel follow, ТР1 to ТР4 for ТС1 and then for ТС2.
            // Within ТС1, each register rises by one per channel; for ТР3 the cold-water flag is
            // 56861 and tдог is 58633.
            args.Define(@"159: Уч.ХВ ТР1, ТС1", 56859);
            args.Define(@"160: Д-к ПТ ТР1, ТС1", 56863);
            args.Define(@"161: tдог ТР1, ТС1", 58631);
            args.Define(@"162: tну ТР1, ТС1", 57352);
            args.Define(@"163: tву ТР1, ТС1", 57356);
            args.Define(@"164: Д-к ПP ТР1, ТС1", 56871);
            args.Define(@"165: Qдог ТР1, ТС1", 58639);
            args.Define(@"166: Qну ТР1, ТС1", 57368);
            args.Define(@"167: Qву ТР1, ТС1", 57372);
            args.Define(@"168: Д-к ПД ТР1, ТС1", 56867);
            args.Define(@"169: Pдог ТР1, ТС1", 58635);
            args.Define(@"170: Pну ТР1, ТС1", 57360);
            args.Define(@"171: Pву ТР1, ТС1", 57364);
            args.Define(@"172: Уч.ХВ ТР2, ТС1", 56860);
            args.Define(@"173: Д-к ПТ ТР2, ТС1", 56864);
            args.Define(@"174: tдог ТР2, ТС1", 58632);
            args.Define(@"175: tну ТР2, ТС1", 57353);
            args.Define(@"176: tву ТР2, ТС1", 57357);
            args.Define(@"177: Д-к ПP ТР2, ТС1", 56872);
            args.Define(@"178: Qдог ТР2, ТС1", 58640);
            args.Define(@"179: Qну ТР2, ТС1", 57369);
            args.Define(@"180: Qву ТР2, ТС1", 57373);
            args.Define(@"181: Д-к ПД ТР2, ТС1", 56868);
            args.Define(@"182: Pдог ТР2, ТС1", 58636);
            args.Define(@"183: Pну ТР2, ТС1", 57361);
            args.Define(@"184: Pву ТР2, ТС1", 57365);
            args.Define(@"185: Уч.ХВ ТР3, ТС1", 56861);
            args.Define(@"186: Д-к ПТ ТР3, ТС1", 56865);
            args.Define(@"187: tдог ТР3, ТС1", 58633);
            args.Define(@"188: tну ТР3, ТС1", 57354);
            args.Define(@"189: tву ТР3, ТС1", 57358);
            args.Define(@"190: Д-к ПP ТР3, ТС1", 56873);
            args.Define(@"191: Qдог ТР3, ТС1", 58641);
            args.Define(@"192: Qну ТР3, ТС1", 57370);
            args.Define(@"193: Qву ТР3, ТС1", 57374);
            args.Define(@"194: Д-к ПД ТР3, ТС1", 56869);
            args.Define(@"195: Pдог ТР3, ТС1", 58637);
            args.Define(@"196: Pну ТР3, ТС1", 57362);
            args.Define(@"197: Pву ТР3, ТС1", 57366);
            args.Define(@"198: Уч.ХВ ТР4, ТС1", 56862);
            args.Define(@"199: Д-к ПТ ТР4, ТС1", 56866);
            args.Define(@"200: tдог ТР4, ТС1", 58634);
            args.Define(@"201: tну ТР4, ТС1", 57355);
            args.Define(@"202: tву ТР4, ТС1", 57359);
            args.Define(@"203: Д-к ПP ТР4, ТС1", 56874);
            args.Define(@"204: Qдог ТР4, ТС1", 58642);
            args.Define(@"205: Qну ТР4, ТС1", 57371);
            args.Define(@"206: Qву ТР4, ТС1", 57375);
            args.Define(@"207: Д-к ПД ТР4, ТС1", 56870);
            args.Define(@"208: Pдог ТР4, ТС1", 58638);
            args.Define(@"209: Pну ТР4, ТС1", 57363);
            args.Define(@"210: Pву ТР4, ТС1", 57367);
            // The ТС2 blocks follow the same pattern from other base registers. For ТР1 the
            // cold-water flag is 56889, and each later channel adds one.
            args.Define(@"211: Уч.ХВ ТР1, ТС2", 56889);
            args.Define(@"212: Д-к ПТ ТР1, ТС2", 56893);
            args.Define(@"213: tдог ТР1, ТС2", 58691);
            args.Define(@"214: tну ТР1, ТС2", 57412);
            args.Define(@"215: tву ТР1, ТС2", 57416);
            args.Define(@"216: Д-к ПP ТР1, ТС2", 56901);
            args.Define(@"217: Qдог ТР1, ТС2", 58699);
            args.Define(@"218: Qну ТР1, ТС2", 57428);
            args.Define(@"219: Qву ТР1, ТС2", 57432);
            args.Define(@"220: Д-к ПД ТР1, ТС2", 56897);
            args.Define(@"221: Pдог ТР1, ТС2", 58695);
            args.Define(@"222: Pну ТР1, ТС2", 57420);
            args.Define(@"223: Pву ТР1, ТС2", 57424);
            args.Define(@"224: Уч.ХВ ТР2, ТС2", 56890);
            args.Define(@"225: Д-к ПТ ТР2, ТС2", 56894);
            args.Define(@"226: tдог ТР2, ТС2", 58692);
            args.Define(@"227: tну ТР2, ТС2", 57413);
            args.Define(@"228: tву ТР2, ТС2", 57417);
            args.Define(@"229: Д-к ПP ТР2, ТС2", 56902);
            args.Define(@"230: Qдог ТР2, ТС2", 58700);
            args.Define(@"231: Qну ТР2, ТС2", 57429);
            args.Define(@"232: Qву ТР2, ТС2", 57433);
            args.Define(@"233: Д-к ПД ТР2, ТС2", 56898);
            args.Define(@"234: Pдог ТР2, ТС2", 58696);
            args.Define(@"235: Pну ТР2, ТС2", 57421);
            args.Define(@"236: Pву ТР2, ТС2", 57425);
            args.Define(@"237: Уч.ХВ ТР3, ТС2", 56891);
            args.Define(@"238: Д-к ПТ ТР3, ТС2", 56895);
            args.Define(@"239: tдог ТР3, ТС2", 58693);
            args.Define(@"240: tну ТР3, ТС2", 57414);
            args.Define(@"241: tву ТР3, ТС2", 57418);
            args.Define(@"242: Д-к ПP ТР3, ТС2", 56903);
            args.Define(@"243: Qдог ТР3, ТС2", 58701);
            args.Define(@"244: Qну ТР3, ТС2", 57430);
            args.Define(@"245: Qву ТР3, ТС2", 57434);
            args.Define(@"246: Д-к ПД ТР3, ТС2", 56899);
            args.Define(@"247: Pдог ТР3, ТС2", 58697);
            args.Define(@"248: Pну ТР3, ТС2", 57422);
            args.Define(@"249: Pву ТР3, ТС2", 57426);
            args.Define(@"250: Уч.ХВ ТР4, ТС2", 56892);
            args.Define(@"251: Д-к ПТ ТР4, ТС2", 56896);
            args.Define(@"252: tдог ТР4, ТС2", 58694);
            args.Define(@"253: tну ТР4, ТС2", 57415);
            args.Define(@"254: tву ТР4, ТС2", 57419);
            args.Define(@"255: Д-к ПP ТР4, ТС2", 56904);
            args.Define(@"256: Qдог ТР4, ТС2", 58702);
            args.Define(@"257: Qну ТР4, ТС2", 57431);
            args.Define(@"258: Qву ТР4, ТС2", 57435);
            args.Define(@"259: Д-к ПД ТР4, ТС2", 56900);
            args.Define(@"260: Pдог ТР4, ТС2", 58698);
            args.Define(@"261: Pну ТР4, ТС2", 57423);
            args.Define(@"262: Pву ТР4, ТС2", 57427);
            // НСХ ПТ1 to ПТ5 are registers 56775 to 56779, the ones given sensor-type lists in
            // OnDefineEquipTypeParamInfos.
            args.Define(@"263: НСХ ПТ1", 56775);
            args.Define(@"264: НСХ ПТ2", 56776);
            args.Define(@"265: НСХ ПТ3", 56777);
            args.Define(@"266: НСХ ПТ4", 56778);
            args.Define(@"267: НСХ ПТ5", 56779);
            // Four entries per flow converter, ПР1 to ПР6. For ПРk the registers are 57240+k,
            // 57276+k, 57270+k and 57264+k, so ПР6 uses 57246, 57282, 57276 and 57270.
            args.Define(@"268: Kp ПР1", 57241);
            args.Define(@"269: Qвн ПР1", 57277);
            args.Define(@"270: Qнн ПР1", 57271);
            args.Define(@"271: Qотс ПР1", 57265);
            args.Define(@"272: Kp ПР2", 57242);
            args.Define(@"273: Qвн ПР2", 57278);
            args.Define(@"274: Qнн ПР2", 57272);
            args.Define(@"275: Qотс ПР2", 57266);
            args.Define(@"276: Kp ПР3", 57243);
            args.Define(@"277: Qвн ПР3", 57279);
            args.Define(@"278: Qнн ПР3", 57273);
            args.Define(@"279: Qотс ПР3", 57267);
            args.Define(@"280: Kp ПР4", 57244);
            args.Define(@"281: Qвн ПР4", 57280);
            args.Define(@"282: Qнн ПР4", 57274);
            args.Define(@"283: Qотс ПР4", 57268);
            args.Define(@"284: Kp ПР5", 57245);
            args.Define(@"285: Qвн ПР5", 57281);
            args.Define(@"286: Qнн ПР5", 57275);
            args.Define(@"287: Qотс ПР5", 57269);
            args.Define(@"288: Kp ПР6", 57246);
            args.Define(@"289: Qвн ПР6", 57282);
            args.Define(@"290: Qнн ПР6", 57276);
            args.Define(@"291: Qотс ПР6", 57270);
            // Current limits for ПД1 to ПД4 alternate lower and upper, with Iнн at 57162+k and Iвн
            // at 57166+k.
            args.Define(@"292: Iнн ПД1", 57163);
            args.Define(@"293: Iвн ПД1", 57167);
            args.Define(@"294: Iнн ПД2", 57164);
            args.Define(@"295: Iвн ПД2", 57168);
            args.Define(@"296: Iнн ПД3", 57165);
            args.Define(@"297: Iвн ПД3", 57169);
            args.Define(@"298: Iнн ПД4", 57166);
            args.Define(@"299: Iвн ПД4", 57170);
            // Pressure limits follow the same layout, with Pнн at 57170+k and Pвн at 57174+k, so
            // ПД4 uses 57174 and 57178.
            args.Define(@"300: Pнн ПД1", 57171);
            args.Define(@"301: Pвн ПД1", 57175);
            args.Define(@"302: Pнн ПД2", 57172);
            args.Define(@"303: Pвн ПД2", 57176);
            args.Define(@"304: Pнн ПД3", 57173);
            args.Define(@"305: Pвн ПД3", 57177);
            args.Define(@"306: Pнн ПД4", 57174);
            args.Define(@"307: Pвн ПД4", 57178);
        }

        #endregion [.override.]
    }
}
