using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObvaTo.Data.SpData;
using System.Linq.Expressions;
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Результат выполнения LoadMeasureSchemeData(...)
    /// </summary>
    public class LoadMeasureSchemeDataResult
    {
        /// <summary>
        /// A read-only wrapper over the list passed in, not a copy, so changes to that list still
        /// show through.
        /// </summary>
        public ReadOnlyCollection<DbArchiveMeasureScheme> Rows { get; private set; }

        public LoadMeasureSchemeDataResult(List<DbArchiveMeasureScheme> rows)
        {
            this.Rows = new ReadOnlyCollection<DbArchiveMeasureScheme>(rows);
        }
    }

    /// <summary>
    ///     Контекст обработки архивов данных.
    /// </summary>
    public class MakeMeasureSchemeDataContext
    {
        /// <summary>
        /// Both row lists start as null and must be assigned before use.
        /// </summary>
        public List<DbArchiveMeasureScheme> RowsScheme = null;
        public List<DbArchiveMeasureScheme> RowsSchemeResult = null;

        #region MeasureScheme

        /// <summary>
        ///     Конфигурация по схеме измерения
        /// </summary>
        public DbMeasureScheme MeasureScheme { get; private set; }

        #endregion

        #region ArchiveType

        /// <summary>
        ///     Тип архива.
        /// </summary>
        public ArchiveTypeEnum ArchiveType;

        #endregion

        #region SchemeInfo

        /// <summary>
        ///     Информация о схеме.
        /// </summary>
        public SchemeInfo SchemeInfo { get; private set; }

        #endregion

        #region XpoClassSource

        /// <summary>
        ///     Информация о xpo классе для источника данных.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPClassInfo XpoClassSource;

        #endregion

        #region ArchiveSource

        /// <summary>
        ///     Архивные записи полученные из промежуточной таблицы Consumed.
        /// </summary>
        public List<DbBaseArchivePresent> RowsSource;

        #endregion

        #region EquipSettings

        /// <summary>
        ///     Последние настройки оборудований.
        /// </summary>
        public List<EquipSettingsInfo> EquipSettingsList;

        #endregion

        #region ArchiveTimeSpan

        /// <summary>
        /// Интервал архивов.
        /// </summary>
        public ArchiveTimeSpan ArchiveTimeSpan { get; set; }

        #endregion

        #region HandlerProperies

        /// <summary>
        /// Свойства для обработки данных.
        /// </summary>
        public MsPresentHandlerProperies HandlerProperies { get; set; }

        #endregion

        #region ArchiveTimeStampInterval

        /// <summary>
        /// Интервал архивных меток.
        /// </summary>
        public ArchiveTimeStampInterval ArchiveTimeStampInterval { get; set; }

        #endregion

        #region TableInfo

        /// <summary>
        /// Информация о таблицах.
        /// </summary>
        public TableInfo TableInfo { get; private set; }

        #endregion

        #region SkipFirstRow

        /// <summary>
        /// Пропустить первую запись.
        /// </summary>
        public bool SkipFirstRow;

        #endregion

        #region JumpAfterFirstRow

        /// <summary>
        /// Метка времени для пропуска записей после первой.
        /// </summary>
        public ArchiveTimeStamp? JumpAfterFirstRow;

        #endregion

        #region MsParams

        /// <summary>
        /// Параметры схемы измерения.
        /// </summary>
        public List<MeasureSchemeParamInfo> MsParams;

        #endregion

        #region Fields

        /// <summary>
        /// Поля
        /// </summary>
        public List<MsPresentField> Fields;

        #endregion

        #region UsedEquipEventGroups

        /// <summary>
        /// Null until assigned, as are the other public fields of this class except those set by
        /// the constructor.
        /// </summary>
        public HashSet<EquipEventGroup> UsedEquipEventGroups;

        #endregion

        #region SchemeEventData

        public Dictionary<EquipEvent, SchemeEventDef> SchemeEventData;

        #endregion

        #region Properties

        public AnalysisCommonProperties AnalysisProperties;
        public TemperatureGraph TemperatureGraph;
        public TemperatureOutside TemperatureOutside;
        public TemperatureGraphAnalysisProperties TemperatureGraphAnalysisProperties;
        public List<AnalysisSettingTuple> AnalysisSettingTuples;

        #endregion

        #region IsActiveSubscription

        /// <summary>
        /// true - есть активная подписка на оповещение об обновлении базы данных.
        /// </summary>
        public bool IsActiveSubscription;

        #endregion

        #region ListUpdateMessageData

        public List<UpdateMessageData> ListUpdateMessageData;

        #endregion

        #region SeasonAutoSet

        /// <summary>
        /// Настройка для автосмены Сезона
        /// </summary>
        public SeasonAutoSet SeasonAutoSet;

        #endregion

        #region ActiveSeasons

        /// <summary>
        /// Актуальные сезоны
        /// </summary>
        public SortedList<DateTime, SeasonInfo> ActiveSeasons;

        #endregion

        #region MakeMeasureSchemeDataContext()

        /// <summary>
        /// Only the scheme, scheme info and table info are set here; every other member is filled
        /// in later by the code that uses the context.
        /// </summary>
        public MakeMeasureSchemeDataContext(DbMeasureScheme measureScheme, SchemeInfo schemeInfo, TableInfo tableInfo)
        {
            this.MeasureScheme = measureScheme;
            this.SchemeInfo = schemeInfo;
            this.TableInfo = tableInfo;
        }

        #endregion
    }
}
