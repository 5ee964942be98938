using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс с подготовленными данными для формирования ПО для:
    /// <para>подготовка, экспорт МЭК, экспорт ЗНТ формуляр, экспорт ЗНТ ведомость, экспорт архива</para>
    /// </summary>
    class ReportPrepareInfoEquip
    {
        /// <summary>
        /// Groups the data prepared for one device so that preparation, IEC export, ZNT form and
        /// sheet exports and archive export share it; all members are settable, so each step fills
        /// only what it needs and others may stay null.
        /// </summary>
        internal DbEquip DbEquip { get; set; }
        /// <summary>
        /// Доп. инфо об оборудовании
        /// </summary>
        internal EquipTypeInfo EquipTypeInfo { get; set; }
        /// <summary>
        /// Настройки оборудования
        /// </summary>
        internal EquipSettingsInfo EquipSettingsInfo { get; set; }
        /// <summary>
        /// Информация из таблиц при преобразовании PollingData в PollingDataItem
        /// </summary>
        internal TableInfo TableInfo { get; set; }
        /// <summary>
        /// Интервал при построении архива
        /// </summary>
        internal ArchiveTimeSpan Span { get; set; }
        /// <summary>
        /// Таблицы со статистикой опроса оборудования
        /// </summary>
        internal Dictionary<ArchiveTypeEnum, PollDataTableStatistic> EquipTableStatistic { get; set; }
        /// <summary>
        /// Схема измерений
        /// </summary>
        internal DbMeasureScheme DbMeasureScheme { get; set; }
        /// <summary>
        /// Подготовленная схема измерений
        /// </summary>
        internal SchemeInfo Scheme { get; set; }
        /// <summary>
        /// Подготовленные детали схемы измерений
        /// </summary>
        internal List<MeasureSchemeParamInfo> MsParams { get; set; }
    }
}
