using System;
using System.ComponentModel;
using DevExpress.Xpo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Data.SymbolSchema
{
    /// <summary>
    /// Values 0 to 12 are fixed; BinaryText_Hex2 was appended as 12 rather than placed next to
    /// BinaryText_Hex.
    /// </summary>
    public enum ParamFormat
    {
        [Description("Текстовый")]
        Text = 0,
        [Description("Бинарный список в виде кода")]
        BinaryInt = 1,
        [Description("Бинарный список вида 10010101")]
        BinaryText01 = 2,
        [Description("Бинарный список вида Х--Х-Х-Х")]
        BinaryText_X = 3,
        [Description("Список")]
        ListValue = 4,
        [Description("Бинарный список вида 0-23-5-7---B")]
        BinaryText_Code = 5,
        [Description("Бинарный список вида FF00CA0F")]
        BinaryText_Hex = 6,
        [Description("Биt № xxx (Значение)")]
        BitOnOff = 7,
        [Description("Биt № xxx (Вкл./Выкл.)")]
        BitOnOffRu = 8,
        [Description("Биt № xxx (On/Off)")]
        BitOnOffEn = 9,
        [Description("Cписок вида 357219")]
        DecText_Code09 = 10,
        [Description("Числовой в виде xxxxx")]
        Decimal = 11,
        [Description("Бинарный список вида FF-80-02")]
        BinaryText_Hex2 = 12
    }

    /// <summary>
    /// Тип связи параметра с источником
    /// </summary>
    public enum ParamMelvizaTypeEnum
    {
        /// <summary>
        /// Implicit numbering: None = 0 through Adapter = 5, so the order of members must not
        /// change.
        /// </summary>
        None,

        /// <summary>
        /// Текущие
        /// </summary>
        Current,

        /// <summary>
        /// Массив текущих параметров (Сведения об ошибках, вскрытиях, ретрансляторы). Пока не используется.
        /// </summary>
        CurrentArray,

        /// <summary>
        /// Код-"двойник", который заполняет значения в 2 коллекции - текущие и архивные (из ЭИ-522.526)
        /// </summary>
        CurrentArch,

        Arch,

        Adapter
    }

    /// <summary>
    /// Типы суммираторов данных
    /// </summary>
    public enum TypeSummaryValue
    {
        /// <summary>
        /// Sum through Div take 1 to 6 implicitly, counting on from None = 0.
        /// </summary>
        [Description("Нет")]
        None = 0,
        [Description("Сумма")]
        Sum,
        [Description("Среднее")]
        Avg,
        [Description("Максимальное")]
        Max,
        [Description("Минимальное")]
        Min,
        [Description("Количество записей")]
        Count,
        [Description("Разность")]
        Div
    }

    /// <summary>
    /// Тип параметра
    /// </summary>
    public enum TypeParam
    {
        /// <summary>
        /// Negative values are the non-archive kinds; ArchDay = 0 here while ArchTypeEnum.Day = 1,
        /// so the two enums cannot be cast into each other.
        /// </summary>
        Undefined = -4,
        [Description("Адаптер")]
        Adapter = -3,
        [Description("Журналы")]
        Jornal = -2,
        [Description("Текущие значения")]
        Real = -1,
        [Description("Суточный архив")]
        ArchDay = 0,
        [Description("Часовой архив")]
        ArchHour = 1,
        [Description("Месячный архив")]
        ArchMonth = 2
    }
}
