/*
 * Describes one metering device type to the surrounding framework. Static request sets list which
 * parameter ids to poll and when: a one-item keep-alive set, the main current-data set, hourly
 * archive offsets, six other archive sets and a confirmation. The constructor registers settings,
 * shared measure parameters, two measure systems with 19 parameters each, six channels and seven
 * archive tables. Each status word parameter must exist before its event group is bound to it.
 * Later, the overrides validate the version and settings, copy setting responses into the settings
 * store, define bit-level events by parsing the group names the constructor built, and pick units
 * for table fields.
 */
using ObvaTo.Data.Transport;
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using System.Linq;

namespace ObvaTo.Data
{
    public partial class EquipTypeInfo_TVK_02 : EquipTypeInfo_TVK_Base
    {
        #region Обязательные параметры сеанса связи - наборы параметров

        // Постоянное дозапрошенивание (без сформированного сеанса)
        public static NodeDef<Request> NodeReq0 = new NodeDef<Request>(
            new Request(233001, 0x1D01));

        // Сформированный сеанс связи (запрос основных данных)
        public static NodeDef<Request> NodeReq1 = new NodeDef<Request>(
            new Request(233001, 0x1D01),
            new Request(233002, 0x1301),
            new Request(233003, 0x1301),
            new Request(233019, 0x1D01),

            new Request(233022, 0x0401),
            new Request(233023, 0x0401),
            new Request(233024, 0x0401),
            new Request(233025, 0x0401),
            new Request(233032, 0x0401),
            new Request(233033, 0x0401),
            new Request(233034, 0x0401),
            new Request(233035, 0x0401),
            new Request(233042, 0x0401),
            new Request(233043, 0x0401),
            new Request(233044, 0x0401),
            new Request(233045, 0x0401),
            new Request(233052, 0x0401),
            new Request(233053, 0x0401),
            new Request(233054, 0x0401),
            new Request(233055, 0x0401),
            new Request(233062, 0x0401),
            new Request(233063, 0x0401),
            new Request(233064, 0x0401),
            new Request(233065, 0x0401),
            new Request(233069, 0x0401),
            new Request(233070, 0x0401),

            new Request(233411, 0x0188),
            new Request(233412, 0x0188),
            new Request(233413, 0x0188),
            new Request(233414, 0x0188),
            new Request(233415, 0x0188),
            new Request(233416, 0x0188),

            new Request(233390, 0x0201),
            new Request(233391, 0x0201),
            new Request(233392, 0x0201),
            new Request(233393, 0x0201),
            new Request(233394, 0x0201),
            new Request(233395, 0x0201),
            new Request(233396, 0x0201),
            new Request(233397, 0x0201),
            new Request(233398, 0x0201),
            new Request(233399, 0x0201),
            new Request(233400, 0x0201),
            new Request(233401, 0x0201),
            new Request(233402, 0x0201),
            new Request(233403, 0x0201),
            new Request(233404, 0x0201),
            new Request(233405, 0x0201),
            new Request(233406, 0x0201),
            new Request(233407, 0x0201),
            new Request(233408, 0x0201),
            new Request(233409, 0x0201),

            new Request(233417, 0x0186),
            new Request(233418, 0x0186),
            new Request(233419, 0x0186),
            new Request(233420, 0x0186),
            new Request(233421, 0x0186),

            new Request(233429, 0x0205),
            new Request(233430, 0x0205),
            new Request(233431, 0x0205),
            new Request(233432, 0x0205),
            new Request(233433, 0x0205),
            new Request(233434, 0x0205),
            new Request(233452, 0x0202),
            new Request(233453, 0x0202),
            new Request(233454, 0x0202),
            new Request(233455, 0x0202),
            new Request(233456, 0x0202),
            new Request(233457, 0x0202),

            new Request(233458, 0x000C),

            new Request(233423, 0x0187),
            new Request(233424, 0x0187),
            new Request(233425, 0x0187),
            new Request(233426, 0x0187),
            new Request(233427, 0x0187),
            new Request(233428, 0x0641),
            new Request(233095, 0x0604),

            new Request(233436, 0x0111),
            new Request(233437, 0x0111),

            new Request(233460, 0x0601),
            new Request(233461, 0x0601),
            new Request(233462, 0x0601),
            new Request(233463, 0x0601),

            new Request(233464, 0x0601),
            new Request(233465, 0x0601),
            new Request(233466, 0x0601),
            new Request(233467, 0x0601),
            new Request(233468, 0x0601),
            new Request(233469, 0x0601),
            new Request(233470, 0x0601),
            new Request(233471, 0x0601),

            new Request(233472, 0x0101),
            new Request(233473, 0x0101),
            new Request(233474, 0x0101),
            new Request(233475, 0x0101),
            new Request(233476, 0x0101),
            new Request(233477, 0x0101),
            new Request(233478, 0x0000),
            new Request(233479, 0x0111),
            new Request(233480, 0x0111),
            new Request(233481, 0x0101),

            new Request(233482, 0x0101),
            new Request(233483, 0x0101),
            new Request(233484, 0x0101),
            new Request(233485, 0x0101),
            new Request(233486, 0x0111),

            new Request(233487, 0x0601),
            new Request(233488, 0x0601),

            new Request(233489, 0x0601),
            new Request(233490, 0x0601),
            new Request(233491, 0x0601),
            new Request(233492, 0x0601),
            new Request(233493, 0x0601),
            new Request(233494, 0x0601),
            new Request(233495, 0x0601),
            new Request(233496, 0x0601),


            // неверная документация:
            new Request(233504, 0x0101), // 105, 106 
            new Request(233505, 0x0101),
            new Request(233506, 0x0101),
            new Request(233507, 0x0101),
            new Request(233508, 0x0101),
            new Request(233509, 0x0101),
            new Request(233510, 0x0101),
            new Request(233511, 0x0101),
            new Request(233503, 0x0000));

        // Сформированный сеанс связи (запрос архивов)
        public static NodeDef<Request> NodeReq2 = new NodeDef<Request>(
            new Request(
                MetaHourBase,
                MetaHourBase + 0x190,
                MetaHourBase + 0x320,
                MetaHourBase + 0x4B0,
                MetaHourBase + 0x640,
                MetaHourBase + 0x7D0,
                MetaHourBase + 0x960,
                MetaHourBase + 0xAF0,
                MetaHourBase + 0xC80,
                MetaHourBase + 0xE10,
                MetaHourBase + 0xFA0,
                MetaHourBase + 0x1130,
                MetaHourBase + 0x12C0,
                MetaHourBase + 0x1450,
                MetaHourBase + 0x15E0,
                MetaHourBase + 0x1770,
                MetaHourBase + 0x1900,
                MetaHourBase + 0x1A90,
                MetaHourBase + 0x1C20,
                MetaHourBase + 0x1DB0,
                MetaHourBase + 0x1F40));
        // Сформированный сеанс связи (запрос архивов)
        public static NodeDef<Request> NodeReq2_b = new NodeDef<Request>(
            new Request(
                MetaHourBase + 0x2140,
                MetaHourBase + 0x22D0,
                MetaHourBase + 0x2460,
                MetaHourBase + 0x25F0,
                MetaHourBase + 0x2780,
                MetaHourBase + 0x2910,
                MetaHourBase + 0x2AA0,
                MetaHourBase + 0x2C30,
                MetaHourBase + 0x2DC0,
                MetaHourBase + 0x2F50,
                MetaHourBase + 0x30E0,
                MetaHourBase + 0x3270));

        // Сформированный сеанс связи (запрос архивов)
        public static NodeDef<Request> NodeReq3_1 = new NodeDef<Request>(new Request(MetaDailyBase, -MetaDailyBase));
        /// <summary>
        /// Each archive set beyond the hourly one holds a single Request built from a base id and
        /// its negation. The six sets differ only in which base constant they use.
        /// </summary>
        public static NodeDef<Request> NodeReq3_2 = new NodeDef<Request>(new Request(MetaMonthlyBase, -MetaMonthlyBase));
        public static NodeDef<Request> NodeReq3_3 = new NodeDef<Request>(new Request(MetaDailyTotalBase, -MetaDailyTotalBase));
        public static NodeDef<Request> NodeReq3_4 = new NodeDef<Request>(new Request(MetaMonthlyTotalBase, -MetaMonthlyTotalBase));
        public static NodeDef<Request> NodeReq3_5 = new NodeDef<Request>(new Request(MetaDailyIntegralBase, -MetaDailyIntegralBase));
        public static NodeDef<Request> NodeReq3_6 = new NodeDef<Request>(new Request(MetaMonthlyIntegralBase, -MetaMonthlyIntegralBase));

        /// <summary>
        /// Groups the six single-archive sets into one array, in the order daily, monthly, daily
        /// total, monthly total, daily integral, monthly integral, so callers can iterate them
        /// instead of naming each field.
        /// </summary>
        public static NodeDef<Request>[] NodeReqs3 = new NodeDef<Request>[]
        {
            NodeReq3_1,
            NodeReq3_2,
            NodeReq3_3,
            NodeReq3_4,
            NodeReq3_5,
            NodeReq3_6,
        };

        // Подтверждения
        public static NodeDef<Request> NodeReqOk = new NodeDef<Request>(new Request(234001, 0));

        #endregion Обязательные параметры сеанса связи - наборы параметров

        #region Таблицы

        /// <summary>
        /// Row capacity of the hourly archive table. It is passed to the first DefineTable call in
        /// the constructor; the daily tables use 730 and the monthly ones 48.
        /// </summary>
        public const int MaxRowCountHour = 1504;

        /// <summary>
        /// The seven table ids are consecutive, from 233580 to 233586. Each is registered once by
        /// DefineTable at the end of the constructor, so the order here matches the order of
        /// registration there.
        /// </summary>
        private const int HourArchiveCommon = 233580;
        private const int DailyArchiveCommon = 233581;
        private const int MonthlyArchiveCommon = 233582;
        private const int TotalDailyArchiveCommon = 233583;
        private const int TotalMonthlyArchiveCommon = 233584;
        private const int SummaryDailyArchive = 233585;
        private const int SummaryMonthlyArchive = 233586;

        #endregion Таблицы

        #region Constructors

        /// <summary>
        /// Registration order matters: a status word parameter is looked up by name in
        /// MeasureParams right after it is defined, so moving a DefineEquipEventGroup call above
        /// its DefineMeasureParam would break the lookup.
        /// </summary>
        public EquipTypeInfo_TVK_02(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The type advertises both current parameters and archives; no other capability flags
            // are set.
            this.Capability = EquipTypeCapabilityEnum.Params
                | EquipTypeCapabilityEnum.Archives;

            // Настройки
            this.DefineSettings(new EquipSettingParam(233000, EquipSettingParamPurposeEnum.All,
                null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Unlike the version setting, the serial number is not marked read-only, and its
            // response value is stored in TempData rather than through the settings indexer.
            this.DefineSettings(new EquipSettingParam(233010, EquipSettingParamPurposeEnum.All,
                null, "SerialNumber", "Заводской номер прибора"));


            // Id 233089 is registered twice, here as the string setting "UnitCode1" and again
            // below as the ContractDay measure parameter, so one device value feeds both.
            this.DefineSettings(new EquipSettingParam(
                233089, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));

            // A List setting whose keys are the raw codes "0" and "1". GetTableFieldSettings
            // switches on the same two codes to choose gigacalories or gigajoules; any other code
            // falls back to the base class.
            var settingUnits2 = this.DefineSettings(new EquipSettingParam(
                233087, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            settingUnits2.values.Add("0", "Гкал");
            settingUnits2.values.Add("1", "ГДж");

            // Pressure units follow the same two-code scheme: code 0 selects megapascals and code
            // 1 selects kgf/cm², as in the pressure branch of GetTableFieldSettings.
            var settingUnits3 = this.DefineSettings(new EquipSettingParam(
                233088, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            settingUnits3.values.Add("0", "МПа");
            settingUnits3.values.Add("1", "кгс/см2");


            // The two measurement scheme settings are stored as plain strings; nothing in this
            // class interprets them further.
            this.DefineSettings(new EquipSettingParam(
                233031, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема измерения 1", EquipSettingParamValueTypeEnum.String));

            this.DefineSettings(new EquipSettingParam(
                233060, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Схема измерения 2", EquipSettingParamValueTypeEnum.String));


            // The four checksum settings are read-only. OnCheckEquipSettings reports NoSettings if
            // any of the four is still null, so all four must arrive in the setting responses.
            this.DefineSettings(new EquipSettingParam(
                233375, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "КС МЧ")).ReadOnly = true;

            this.DefineSettings(new EquipSettingParam(
                233374, EquipSettingParamPurposeEnum.All, null, "CrcSoftware2", "КС ПО")).ReadOnly = true;

            this.DefineSettings(new EquipSettingParam(
                233376, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "КС Настроечных параметров")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(
                233377, EquipSettingParamPurposeEnum.All, null, "CrcCalibration", "КС Калибровочных параметров")).ReadOnly = true;

            // Общие параметры
            this.DefineMeasureParam(new MeasureParam("Time", 233001, new[] { CommonParamEnum.DateTime }));
            this.DefineMeasureParam(new MeasureParam(
                "ContractDay", 233089, new[] { CommonParamEnum.ContractDay }));


            // Two different ids, 233375 and 233374, both map to CommonParamEnum.CrcSoftware. The
            // same four checksum ids are also registered as settings above.
            this.DefineMeasureParam(new MeasureParam("КСПО", 233375, new[] { CommonParamEnum.CrcSoftware }));
            this.DefineMeasureParam(new MeasureParam("КСПО2", 233374, new[] { CommonParamEnum.CrcSoftware }));
            this.DefineMeasureParam(new MeasureParam("КС", 233376, new[] { CommonParamEnum.CrcSettings }));
            this.DefineMeasureParam(new MeasureParam("КСК", 233377, new[] { CommonParamEnum.CrcCalibration }));


            // параметры Qt, dM, tхв, Pхв, tхв.удал, НС_апп, НС_общ
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS |
                                    SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill |
                                    SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each two-element array holds the ids for measure system 1 and measure system 2,
            // indexed by i - 1 in the system loop. For example, Q_Тс1 reads 233462 and Q_Тс2 reads
            // 233487.
            int[] values1_233458 = { 233462, 233487 };
            int[] values2_233458 = { 233463, 233488 };
            int[] values3_233458 = { 233464, 233489 };
            int[] values4_233458 = { 233465, 233490 };
            int[] values5_233458 = { 233466, 233491 };
            int[] values6_233458 = { 233467, 233492 };
            int[] values7_233458 = { 233468, 233493 };
            int[] values8_233458 = { 233469, 233494 };
            int[] values9_233458 = { 233470, 233495 };
            int[] values10_233458 = { 233471, 233496 };
            // From here on the pairing is not in ascending id order: values14 to values18 take ids
            // in descending order. As a result Tmin_Тс1 reads 233486, Tmax_Тс1 reads 233485, and
            // so on down to Tэп_Тс1, which reads 233482.
            int[] values11_233458 = { 233479, 233504 };
            int[] values12_233458 = { 233480, 233505 };
            int[] values13_233458 = { 233481, 233506 };
            int[] values14_233458 = { 233486, 233511 };
            int[] values15_233458 = { 233485, 233510 };
            int[] values16_233458 = { 233484, 233509 };
            int[] values17_233458 = { 233483, 233508 };
            int[] values18_233458 = { 233482, 233507 };
            // These ids become the per-system status words НС_Тс1 and НС_Тс2. Both ids also appear
            // at the end of NodeReq1.
            int[] values19_233458 = { 233478, 233503 };

            // The system-wide thermal energy parameter is not attached to any measure system or
            // channel, unlike the Q_Тс{i} parameters defined in the loop.
            this.DefineMeasureParam(new MeasureParam(
                "Q3", 233410, new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));


            // Channel id tables are indexed by channel number minus one. values1 and values2 have
            // six entries, for channels 1–6. values3 and values4 have only five entries, which is
            // why the channel loop reads them only when i <= 5.
            int[] values1_233409 = { 233399, 233400, 233401, 233402, 233403, 233404 };
            int[] values2_233409 = { 233411, 233412, 233413, 233414, 233415, 233416 };
            int[] values3_233409 = { 233405, 233406, 233407, 233408, 233409 };
            int[] values4_233409 = { 233417, 233418, 233419, 233420, 233421 };

            // The five temperature ids cover channels 1–5 only, so channel 6 gets no t parameter.
            int[] values1_233427 = { 233423, 233424, 233425, 233426, 233427 };
            // The six pressure ids and the six channel status word ids that follow are read for
            // every channel, 1 to 6.
            int[] values2_233434 = { 233429, 233430, 233431, 233432, 233433, 233434 };
            int[] values3_233457 = { 233452, 233453, 233454, 233455, 233456, 233457 };

            this.DefineMeasureParam(new MeasureParam(
                "W3", 233422, new[] { CommonParamGroupEnum.ThermalPowerSystem }));

            this.DefineMeasureParam(new MeasureParam(
                "tхв", 233428, new[] { CommonParamEnum.TemperatureColdWater }));

            this.DefineMeasureParam(new MeasureParam(
                "Pхв", 233435, new[] { CommonParamEnum.PressureColdWater }));

            this.DefineMeasureParam(new MeasureParam(
                "tхв.удал", 233095, new[] { CommonParamEnum.SetDataTemperatureColdWater }));


            // Device-level status words are read as binary bit fields. Their event groups are
            // bound after both loops, and their bits are named in OnGetEquipEvents under the exact
            // names "НС_апп" and "НС_общ".
            this.DefineMeasureParam(new MeasureParam(
                "НС_апп", 233458, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            this.DefineMeasureParam(new MeasureParam(
                "НС_общ", 233459, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));


            // This parameter is marked with SetIsNoDefault, and its group TimeWork is shared with
            // the per-system Tсчет and Tраб parameters.
            this.DefineMeasureParam(new MeasureParam(
                "Твкл", 233436, new[] { CommonParamGroupEnum.TimeWork }).SetIsNoDefault()); // время работы в составе Тс без ошибок
            this.DefineMeasureParam(new MeasureParam(
                "Твыкл", 233437, new[] { CommonParamEnum.TimeIdlePowerLack }));


            // Builds measure systems 1 and 2. Each gets 19 parameters drawn from the two-element
            // id arrays and one status word event group. A third iteration would index past the
            // end of those arrays.
            for (int i = 1; i <= 2; i++)
            {

                var measureSystem = new MeasureSystem(i, $"ТС{i}");
                // The system is registered before any parameter that references it.
                this.DefineMeasureSystem(measureSystem);

                // i - 1 turns the system number into the array index: 0 for ТС1 and 1 for ТС2.
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Q_Тс{i}", values1_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qо_Тс{i}", values2_233458[i - 1], new[] { CommonParamEnum.ThermalEnergyConsumedSO }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qгвс_Тс{i}", values3_233458[i - 1], new[] { CommonParamEnum.ThermalEnergyConsumedGVS }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qиз_Тс{i}", values4_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtWork }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qэп_Тс{i}", values5_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtPowerLack }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qф_Тс{i}", values6_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtSensorFailure }));
                // Qdt, Qmax and Qmin take the ids at positions 7, 8 and 9 of the ascending block,
                // 233468 to 233470 for ТС1.
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qdt_Тс{i}", values7_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qmax_Тс{i}", values8_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtGMoreGmax }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Qmin_Тс{i}", values9_233458[i - 1], new[] { CommonParamGroupEnum.ThermalEnergyAtGLessGmin }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"dM_Тс{i}", values10_233458[i - 1], new[] { CommonParamGroupEnum.WeightConsumed }));
                // Tсчет and Tраб are both placed in the TimeWork group, while Tост goes to
                // TimeIdle.
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tсчет_Тс{i}", values11_233458[i - 1], new[] { CommonParamGroupEnum.TimeWork }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tост_Тс{i}", values12_233458[i - 1], new[] { CommonParamGroupEnum.TimeIdle }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tраб_Тс{i}", values13_233458[i - 1], new[] { CommonParamGroupEnum.TimeWork }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tmin_Тс{i}", values14_233458[i - 1], new[] { CommonParamGroupEnum.TimeGLessGmin }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tmax_Тс{i}", values15_233458[i - 1], new[] { CommonParamGroupEnum.TimeGMoreGmax }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tdt_Тс{i}", values16_233458[i - 1], new[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tф_Тс{i}", values17_233458[i - 1], new[] { CommonParamGroupEnum.TimeIdleFailure }));
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"Tэп_Тс{i}", values18_233458[i - 1], new[] { CommonParamEnum.TimeIdlePowerLack }));
                // The name built here must match the MeasureParams lookup on the next statement
                // and the "НС_Тс" prefix checked in OnGetEquipEvents.
                this.DefineMeasureParam(new MeasureParam(measureSystem,
                    $"НС_Тс{i}", values19_233458[i - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));

                // The group name repeats the parameter name. OnGetEquipEvents strips the
                // five-character prefix "НС_Тс" from it to recover the system number; for example,
                // "НС_Тс2" gives 2.
                this.DefineEquipEventGroup(this.MeasureParams[$"НС_Тс{i}"],
                    new EquipEventGroup($"НС_Тс{i}", BitNumberStyleEnum.BitNumber));

            }

            // каналы
            // параметры V, M, Gv, Gm, t, P, НС_Кан

            // Каналы 1-6 параметры V, Gv, P
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();

            // One group is shared by all six channels; it is registered before the channels that
            // reference it.
            this.DefineMeasureChannelGroup(measureChannelGroup);

            // Builds channels 1–6. Every channel gets V, Gv, P and a status word; only channels
            // 1–5 also get M, Gm and t.
            for (int i = 1; i <= 6; i++)
            {
                // Every channel accepts the same eight scheme channel types, so any channel can be
                // assigned any role in the scheme.
                MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}",
                    new[]{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV});

                this.DefineMeasureChannel(measureChannel);

                // Volume is registered under both VolumeDirect and Volume.
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"V{i}",
                    values1_233409[i - 1], new[] { CommonParamEnum.VolumeDirect, CommonParamEnum.Volume }));
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"Gv{i}",
                    values2_233409[i - 1], new[] { CommonParamEnum.ExpenseVolume }));
                // Pressure uses the six-entry values2_233434 table, so channel 6 has a pressure
                // but no temperature.
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"P{i}",
                    values2_233434[i - 1], new[] { CommonParamEnum.Pressure }));
                // The status word name must keep the "НС_Кан" prefix, since OnGetEquipEvents
                // dispatches on it and parses the digits after it.
                this.DefineMeasureParam(new MeasureParam(measureChannel, $"НС_Кан{i}",
                    values3_233457[i - 1], true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));


                // Guards the five-entry id tables. Without it, channel 6 would read index 5 of
                // values3_233409, values4_233409 and values1_233427 and throw
                // IndexOutOfRangeException.
                if (i <= 5)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"M{i}",
                        values3_233409[i - 1], new[] { CommonParamEnum.Weight }));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"Gm{i}",
                        values4_233409[i - 1], new[] { CommonParamEnum.ExpenseWeight }));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, $"t{i}",
                        values1_233427[i - 1], new[] { CommonParamEnum.Temperature }));
                }

                // Named like its parameter. OnGetEquipEvents removes the six-character prefix
                // "НС_Кан" and parses the rest as the channel number; for example, "НС_Кан6" gives
                // 6.
                this.DefineEquipEventGroup(this.MeasureParams[$"НС_Кан{i}"],
                    new EquipEventGroup($"НС_Кан{i}", BitNumberStyleEnum.BitNumber));

            }

            // Device-level groups are bound last. Both parameters were defined before the loops,
            // so these lookups succeed.
            this.DefineEquipEventGroup(this.MeasureParams["НС_апп"],
                new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НС_общ"],
                new EquipEventGroup("НС_общ", BitNumberStyleEnum.BitNumber));


            // таблицы: 
            this.DefineTable(new TableInfo(HourArchiveCommon, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour), null, null);
            // Daily tables keep up to 730 rows and monthly tables up to 48. The hourly table above
            // uses MaxRowCountHour.
            this.DefineTable(new TableInfo(DailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730), null, null);
            this.DefineTable(new TableInfo(MonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48), null, null);
            this.DefineTable(new TableInfo(TotalDailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730), null, null);
            this.DefineTable(new TableInfo(TotalMonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48), null, null);
            // The two summary tables pass true for the same flag the hourly table sets, while the
            // daily, monthly and total tables pass false.
            this.DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730), null, null);
            this.DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48), null, null);
        }

        #endregion Constructors

        #region EquipTypeInfo_TVK_Base

        /// <summary>
        /// Maps a version string to a version group: 0 when it is recognised, -1 otherwise.
        /// OnCheckEquipSettings treats -1 as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // A missing version is reported as unrecognised rather than throwing.
            if (version == null)
            {
                return -1;
            }

            // The first 15 characters are skipped before the remainder is split into parts. A
            // non-null version shorter than 15 characters makes Substring throw
            // ArgumentOutOfRangeException.
            var versionParts = GetVersionParts(version.Substring(15), 2, 2);
            // A null result means the remainder could not be split as requested, and it falls
            // through to -1.
            if (versionParts != null)
            {
                // Only a first version part equal to 1 is recognised; every other value, and a
                // failed parse, returns -1.
                if (versionParts[0] == 1)
                {
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Starts from Ok and ORs in each problem found, so one result can carry both NoVersion and
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The version checked here is the one that OnProcessEquipSettingResponses stores from
            // parameter 233000.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Checks integer settings 1 to 5. The first negative value sets NoSettings and stops
            // the loop, since one flag is enough.
            for (int ci = 1; ci <= 5; ci++)
            {
                var oldInterval = equipSettings[ci];
                if (oldInterval < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // All four checksum settings must be present. These are the keys filled from responses
            // 233375, 233374, 233376 and 233377.
            if (equipSettings["CrcSoftware"] == null
                || equipSettings["CrcSoftware2"] == null
                || equipSettings["CrcSettings"] == null
                || equipSettings["CrcCalibration"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Integer setting 1 must lie in 1..31 inclusive. For example, 0 or 32 adds NoSettings,
            // while 31 passes.
            var settingTariff = equipSettings[1];
            if (settingTariff < 1 || settingTariff > 31)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Copies the first value of each parsed response into the settings entry that matches its
        /// parameter id. Ids not listed are ignored, and a later response for the same id
        /// overwrites an earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Every response is parsed, even those whose id matches no case; only Values[0] is
                // ever used.
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 233000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 233010:
                        // The serial number goes into TempData instead of the settings indexer, so
                        // OnCheckEquipSettings does not see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;


                    // The ids below match the ones registered with DefineSettings in the
                    // constructor, under the same key names.
                    case 233089:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 233087:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 233088:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 233031:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                    case 233060:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
                        break;

                    // These four keys are the ones OnCheckEquipSettings requires to be non-null.
                    case 233375:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                    case 233374:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = responseData.Values[0];
                        break;
                    case 233376:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                        break;
                    case 233377:
                        esProcessInfo.EquipSettingsInfo["CrcCalibration"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Names the bits of each status word group. The group is chosen by its exact name for the
        /// two device words and by name prefix for channels and systems; a group that matches none
        /// of the tests gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Для устройств
            if (args.EquipEventGroup.Name == "НС_апп")
            {
                // Bits 0–7 of the device word are all classed as equipment failures.
                args.DefineEquipEvent(0, "Сбой КС ПО")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(1, "Отказ внешней памяти DATAFLASH")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(2, "Отказ внешней памяти SRAM")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(3, "Отказ АЦП")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(4, "Отказ RTC")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(5, "Сбой в хранилище итоговых счетчиков")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(6, "Сбой в хранилище настроечных параметров")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);

                args.DefineEquipEvent(7, "Сбой при создании архивной записи")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);


                // так было в руководстве (не стандартное решение)
                args.DefineEquipEvent(8, "Восстановление данных итоговых счетчиков");
                // Bits 8–10 are named but carry no event type.
                args.DefineEquipEvent(9, "Восстановление настроечных параметров");
                args.DefineEquipEvent(10, "Пропуск архивной записи");
                // A reset after power loss is classed as an equipment shutdown, while bit 12 is
                // classed as a failure and bit 13 as a low battery.
                args.DefineEquipEvent(11, "Сброс вычислителя от пропадания питания")
                     .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(12, "Системный сброс")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(13, "Разряд батареи")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);

                return;
            }

            // The general status word names 14 bits, 0–13, and none of them carries an event type.
            if (args.EquipEventGroup.Name == "НС_общ")
            {
                args.DefineEquipEvent(0, "Сигнал на входе UV1");
                args.DefineEquipEvent(1, "Сигнал на входе UV2");
                args.DefineEquipEvent(2, "Сигнал на входе UV3");
                args.DefineEquipEvent(3, "Сигнал на входе UV4");
                args.DefineEquipEvent(4, "Сигнал на входе UV5");
                args.DefineEquipEvent(5, "Сигнал на входе UV6");
                args.DefineEquipEvent(6, "Сигнал на входе IN");
                args.DefineEquipEvent(7, "Сигнал на выходе OUT");
                args.DefineEquipEvent(8, "Режим ПОВЕРКА");
                args.DefineEquipEvent(9, "Режим НАСТРОЙКА");
                args.DefineEquipEvent(10, "Режим КАЛИБРОВКА");
                args.DefineEquipEvent(11, "Коррекция времени");
                args.DefineEquipEvent(12, "Летний период");
                args.DefineEquipEvent(13, "Автономный режим");

                return;
            }

            // The exact-name checks above run first, so this prefix test sees only per-channel
            // groups built in the constructor loop.
            if (args.EquipEventGroup.Name.StartsWith("НС_Кан"))
            {
                // Removing 6 characters from "НС_Кан3" leaves "3", which selects channel 3. First
                // throws if no channel has that number; the constructor defines channels 1–6.
                var measureChannel = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 6)));

                // Bits that carry a meaning pass the channel, tying sensor failures and flow-range
                // events to it. Bits 1, 2 and 6 are only named.
                args.DefineEquipEvent(0, "Отказ ПР").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannel);
                args.DefineEquipEvent(1, "Пустая труба");
                args.DefineEquipEvent(2, "Gv < G_отc");
                args.DefineEquipEvent(3, "G_отc < Gv < G_min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannel);
                args.DefineEquipEvent(4, "Gv > G_max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannel);
                args.DefineEquipEvent(5, "Отказ ПТ").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, measureChannel);
                args.DefineEquipEvent(6, "t < t_min t > t_max");
                args.DefineEquipEvent(7, "Отказ ПД").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, measureChannel);

                return;
            }

            // Removing 5 characters from "НС_Тс1" leaves "1", which selects measure system 1.
            if (args.EquipEventGroup.Name.StartsWith("НС_Тс"))
            {
                var measureSystem = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));

                args.DefineEquipEvent(0, "Q < 0");
                // The pressure and temperature meanings for bits 1–3 are defined without the
                // measure system; only bit 14 passes it.
                args.DefineEquipEvent(1, "dP < dP_ min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
                args.DefineEquipEvent(2, "dt < 0").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature);
                args.DefineEquipEvent(3, "dt < dt_min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
                args.DefineEquipEvent(4, "Gm1(3) * Kпр >= Gm2(4) > Gm1(3)");
                args.DefineEquipEvent(5, "Gm2(4) > Gm1(3) * Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight);
                args.DefineEquipEvent(6, "Gm2(4) * Kпр >= Gm1(3) > Gm2(4)");
                args.DefineEquipEvent(7, "Gm1(3) > Gm2(4) * Kпр");
                // Bits 8–11 get no event; bit 12 is classed as a shutdown.
                args.DefineEquipEvent(12, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(13, "W = Wдог");
                args.DefineEquipEvent(14, "Останов ТС").DefineMeaning(CommonEventTypeEnum.Stop_System, measureSystem);

                return;
            }
        }

        #endregion

        /// <summary>
        /// Chooses display units for thermal energy and pressure fields from the device's unit
        /// codes. Any other field, a field without settings, or an unknown code is handled by the
        /// base class.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Settings is checked for null before MeasureUnitGroup is read; without settings the
            // field goes straight to the base call.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Codes 0 and 1 mirror the two list entries of the heat energy unit setting. Any
                // other code leaves the switch and reaches the base call.
                switch (equipSettings.Units2)
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }
            else if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                switch (equipSettings.Units3)
                {
                    // Pressure values are converted by division: by ZeroValue_10_000 for
                    // megapascals and by ZeroValue_1_000 for kgf/cm².
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000));
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000));
                }
            }

            // Reached for unmatched field types and for unit codes other than 0 or 1.
            return base.GetTableFieldSettings(tableField, equipSettings);
        }
    }
}
