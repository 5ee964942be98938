using System;
using System.ComponentModel;
using DevExpress.Xpo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Data.SymbolSchema
{
    #region Типы отображения схемы АСУ
    /// <summary>
    /// Типы отображения схемы АСУ
    /// </summary>
    public enum SchemaItemType
    {
        Param,
        ParamItem,
        SimpleItem,
        SimpleLabel,
        SimplePict,
        SimpleGrphObj,
        ParamValue,
        ParamLabel,
        ParamPict,
        ParamBut,
        ParamGrphObj,
        ParamGrph,
        ParamTbl,
        ParamGroupBox,
        ParamSpreadsheet,
        SimpleTimeLabel,
        /// <summary>
        /// Температурный график - заданное значение
        /// </summary>
        TemperatureGraphParamLabel,
        /// <summary>
        /// Температура фактическая
        /// </summary>
        TemperatureParamLabel,

        ParamDispatcherGraphTbl,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Complex = 19,
        Equip,
        GRPH,
        Group,
        GrphObj,
        ItemTypeLabelValue,
        Label,
        LabelValue,
        ParamSimpleGrphObj,
        Pict,
        PictureObject,
        PictureValue,
        SimpleSymbol,
        Spreadsheet,
        TempGraphParamLabel,
        TemperatureGraph,
        TimeLabel,
        ТемператураЗначениеМетки,
    }

    /// <summary>
    /// Статус элемента схемы
    /// </summary>
    public enum SchemaItemStatus
    {
        /// <summary>
        /// Every value carries its caption in Description; numbers 0 to 12 are explicit and must
        /// stay fixed.
        /// </summary>
        [Description("Нормальное состояние")]
        Normal = 0,
        [Description("Ошибка получения данных")]
        NotCriticalError = 1,
        [Description("Критическая ошибка получения данных")]
        CriticalError = 2,
        [Description("Данные получены")]
        ShowValue = 3,
        [Description("Неверный формат полученых данных")]
        BadFormat = 4,
        [Description("Нет активного обмена (устаревшие данные)")]
        Disabled = 5,
        [Description("Выход за границы диапазона")]
        HLDFormat = 6,
        [Description("Выход за регламентные границы")]
        HLRGFormat = 7,
        [Description("Выход за аварийные границы")]
        HLAGFormat = 8,
        [Description("Включен")]
        OnFormat = 9,
        [Description("Выключен")]
        OffFormat = 10,
        [Description("Нет данных о наружной температуре в диспетчерском графике")]
        NoOutTemperature = 11,
        [Description("Диспетчерский график не назначен")]
        OffDispatcherGraph = 12,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ABSENTS = 13,
        BadFormatInternal,
        ChangeHigh,
        ChangeLow,
        ChangeRange,
        CriticalErrorInternal,
        Dissabled,
        EMERGENCY,
        Edit,
        HLAGFormatInternal,
        HLDFormatInternal,
        HighAlarmState,
        HighHighAlarmState,
        ItemStatusAlarm,
        ItemStatusBadFormat,
        ItemStatusCorrect,
        ItemStatusCorrectCritical,
        ItemStatusHLAGFormat,
        ItemStatusHLDFormat,
        ItemStatusHLRGFormat,
        ItemStatusNotCorrect,
        ItemStatusUpdated,
        NONEQUIPMENT,
        NoInformationMax,
        None,
        NotAlarmState,
        NotCriticalErrorInternal,
        OFFSERVICE,
        OPERATIVE,
        RangeState,
        ShowValueInternal,
        Undefined,
        СостояниеBadFormat,
        СостояниеCriticalError,
        СостояниеHLAGFormat,
        СостояниеHLDFormat,
        СостояниеLoadProg,
        СостояниеNotCriticalError,
        СостояниеOperable,
        СостояниеShowValue,
        Error,
        UnknownState,
    }

    /// <summary>
    /// Тип вывода архивных/текущих данных
    /// </summary>
    [Flags]
    public enum ArchCurrEnum
    {
        None = 0,

        [Description("Архивные")]
        Arch = 1,

        [Description("Текущие")]
        Curr = 1 << 1
    }

    /// <summary>
    /// Типы ошибок при получении архивных/текущих даныных
    /// </summary>
    public enum ArchErrorEnum
    {
        None = 0,

        [Description("Поле не описано в базе")]
        FieldNotDescription = 1,

        [Description("Поле не от данного типа прибора")]
        FieldNotEquipType = 2,

        [Description("Поля нет в данном типе архива")]
        FieldNotArchiveType = 3,

        [Description("Нет запрашиваемых полей")]
        NotRequestFields = 4,

        [Description("Нет архивной таблицы")]
        NotExistTable = 5,

        [Description("Нет архивных данных")]
        NotData = 6,

        [Description("Ошибка обращение к базе данных")]
        SQLError = 7,

        [Description("Прибор удален")]
        EquipRemove = 8,

        [Description("Тип архива не известен")]
        ArchiveTypeNone = 9,

        [Description("Схема удалена")]
        EquipAssignSchemeRemove = 10,

        [Description("Неизвестный тип прибора")]
        UnknownEquipType = 11,

        [Description("Не удалось определить тип таблицы")]
        UnknownTableType = 12,

        [Description("Не заданы настройки прибора")]
        UnknownEquipSettings = 13,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ArchError11 = 14,
        ArchError12,
        ArchError13,
        ArchError4,
        ArchError5,
        ArchError6,
        ArchError8,
        ArchError9,
        Exceptdion,
        NoError,
    }

    /// <summary>
    /// Типы архивов
    /// </summary>
    [Flags]
    public enum ArchTypeEnum
    {
        /// <summary>
        /// Curr = -1 has every bit set, so a HasFlag test against Curr is true only for Curr
        /// itself.
        /// </summary>
        [Description("Текущие")] Curr = -1,
        [Description("Нет")] None = 0,
        [Description("Суточный архив")] Day = 1,
        [Description("Часовой архив")] Hour = 2,
        [Description("Месячный архив")] Month = 3
    }

    /// <summary>
    /// Типы обмена дополнительного процесса получения архивов
    /// </summary>
    public enum ExchangeType
    {
        [Description("Запрос параметров остановлен")]
        None = 0,

        [Description("Циклический запрос всех параметров")]
        ReadCircAll = 1,

        [Description("Однократный запрос всех параметров")]
        ReadOnceAll = 2,

        [Description("Циклический запрос выделенных параметров")]
        ReadCircSel = 3,

        [Description("Однократный запрос выделенных параметров")]
        ReadOnceSel = 4,

        [Description("Циклический запрос архивов")]
        ReadCircArch = 5,

        [Description("Однократный запрос архивов")]
        ReadOnceArch = 6,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Auto = 7,
        ByParams,
        FromLevelTwo,
        FromSychronize,
        Get00h00mConfiguration,
        Manual,
        ToLevelTwo,
    }

    /// <summary>
    /// Опция добавления в XPColection в функции SetValue()
    /// </summary>
    public enum SchemaItemSetValueType
    {
        /// <summary>
        /// Picks the collection or status that SetValue() writes into; the three error options mark
        /// the item's state rather than a value.
        /// </summary>
        SetValue,
        SetWriteValue,
        SetCriticalError,
        SetNotCriticalError,
        SetDisabled,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ConContent = 5,
        ConSave,
        EquipDiagnostic,
        EquipNormal,
        EquipNotDiagnostic,
        TypeAlarm,
        Валидно,
        КритичОшибка,
        Любое,
        Отсутствует,
        Ошибка,
        // Names the value labels of the symbol scheme screens (Type*) and their viewer (the others)
        // give the operations above: show a value (also an archived one), show a critical or a
        // non-critical error, clear the shown value.
        TypeValue = SetValue,
        Normal = SetValue,
        IdValue = SetValue,
        TypeNoDataCritical = SetCriticalError,
        Error = SetCriticalError,
        TypeNoDataNotCritical = SetNotCriticalError,
        NotResponseForRequest = SetNotCriticalError,
        TypeNoData = SetDisabled,
        NotSet = SetDisabled,
    }

    /// <summary>
    /// Интерфейс для работы с SchemaItem, имеющими значение
    /// </summary>
    public interface ISchemaItemWithValue
    {
        string ValueToWrite { get; set; }
    }

    /// <summary>
    /// Описание поведения схем с текстом по умолчанию
    /// </summary>
    public interface ISchemaItemWithText
    {
        string DefaultText { get; set; }
    }

    #region Схемы с изменяемым стилем
    /// <summary>
    /// Описание поведения схем с изменяемым стилем
    /// </summary>
    public interface ISchemaItemWithStyle
    {
        void OnItemStyleChanged(SchemaItemStyle style);
    }
    #endregion

    /// <summary>
    /// Интерфейс, определяющий автоматическое измнение размеров элементов схемы ПО
    /// в зависимости от наполнения
    /// </summary>
    public interface ISchemaItemWithAutoSizeCheck
    {
        bool AutoSizeCheck { get; }
    }
    #endregion
}
