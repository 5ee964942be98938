using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Источник данных для расчета часового отчета
  /// </summary>
  [Flags]
  public enum ReportDataSourceEnum
  {
    /// <summary>
    /// В матрице не исп
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Часовые
    /// </summary>
    [Description("Часовые")]
    Hour = 1,
    /// <summary>
    /// Суточные
    /// </summary>
    [Description("Суточные")]
    Day = 2,
    /// <summary>
    /// Месячные
    /// </summary>
    [Description("Месячные")]
    Month = 4,

    /// <summary>
    /// All is 1 | 2 | 4 = 7. Add any new source to this expression, or All will leave it out.
    /// </summary>
    [Description("(Все)")]
    All = Hour | Day | Month,
    // Other parts' names of the archives: a report of a day reads the hour archive (DayA), of a month the day
    // archive (MonthA), of a year the month archive (YearA)
    ArchHour = Hour, HourArchive = Hour, DayA = Hour,
    ArchDay = Day, DayArchive = Day, MonthA = Day,
    ArchMonth = Month, MonthArchive = Month, YearA = Month,
    HourOrDayOrMonth = All,
    // Members used by other parts ([Flags]: the next free powers of two)
    Any = 64,
    Array = 4096,
    Count = 8192,
    MeasureScheme = 131072,
    Minutes = 524288,
    Operator = 2097152,
    Undefined = 8388608,
    request = 33554432,
  }
}
