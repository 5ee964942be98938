/*
 * Lists the kinds of group operation, giving each an explicit code from 1 to 24 and a Russian
 * caption in a Description attribute, which reflection can read. Because every code is written
 * out, reordering the members leaves their values unchanged. A new member needs a code that no
 * other member uses.
 */
using System.ComponentModel;

namespace ObvaTo.Forms.GroupOperations.Shared {

    /// <summary>
    /// Тип групповой операции
    /// </summary>
    public enum GroupOperationEnum {

        /// <summary>
        /// No member has the value 0, so default(GroupOperationEnum) or an unset field matches none
        /// of the named operations.
        /// </summary>
        [Description("Режимы работы")]
        MeasureSchemeSeasons = 1,

        [Description("Настройки рассылки параметров холодной воды")]
        EquipColdWater = 2,

        [Description("Пользовательские параметры приборов")]
        EquipCustomProperties = 3,

        [Description("Пользовательские параметры точек учета")]
        MeasureSchemeCustomProperties = 4,

        [Description("Настройки расчета потребления тепла и горячей воды")]
        MeasureSchemeReportCalcProperties = 5,

        [Description("Список отчетных форм для точек учета")]
        MeasureSchemeReportCollection = 6,

        [Description("Список отчетных форм для приборов")]
        EquipReportCollection = 7,

        [Description("Настройки размещения и температурного графика")]
        MeasureSchemeTemperatureGraph = 8,

        /// <summary>
        /// This caption is the same as EquipReportTime's, so the caption alone cannot tell the two
        /// apart; only the member name or its code can.
        /// </summary>
        [Description("Настройки отчетного времени")]
        MeasureSchemeReportTime = 9,

        [Description("Настройки отчетного времени")]
        EquipReportTime = 10,

        [Description("Параметры объекта учета")]
        NodeSettings = 11,

        [Description("Параметры договора")]
        MeasureSchemeContractParameters = 12,

        [Description("Параметры отчетов")]
        EquipReportParameters = 13,

        #region ADD_CONNECTION_GROUP_OPERATION

        /// <summary>
        /// Codes 14 to 22 run unbroken inside this region, and numbering carries on at 23 after it.
        /// </summary>
        [Description("Вкл./выкл. сбора и рассылки данных, контроля и автовызова")]
        EquipPollDataModeSwitcher = 14,

        [Description("Параметры сбора и рассылки данных, контроля и автовызова")]
        EquipPollDataParameters = 15,

        [Description("Значение тайм-аута")]
        ConnectionGroupTimeout = 16,

        [Description("Флаг принудительного разрыва соединения при отсутствии задач")]
        ConnectionGroupForcedDisconnect = 17,

        [Description("Значение тайм-аута (LoRa)")]
        ConnectionGroupTimeoutForLoRa = 18,

        [Description("Режим вызова через модем")]
        ConnectionGroupCallModeModem = 19,

        [Description("Режим вызова через VoIP")]
        ConnectionGroupCallModeVoIP = 20,

        [Description("Режим вызова через СМС")]
        ConnectionGroupCallModeSMS = 21,

        [Description("Режим \"Без вызова\"")]
        ConnectionGroupCallModeNoCall = 22,

        #endregion

        [Description("Журнал отключений")]
        MeasureSchemeOnOffJournal = 23,

        /// <summary>
        /// This is the highest code, 24, so the next member added would take 25.
        /// </summary>
        [Description("Журнал отсутствия комм. допуска")]
        MeasureSchemeCAAJournal = 24

    }

}
