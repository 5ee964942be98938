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
    // Members used by other parts ([Flags]: the next free powers of two)
    Any = 64,
    ArchDay = 128,
    ArchHour = 256,
    ArchMonth = 512,
    Archive = 1024,
    ArchiveIntegrity = 2048,
    Array = 4096,
    Count = 8192,
    Database = 16384,
    DayA = 32768,
    DayArchive = 8,
    HourArchive = 16,
    HourOrDayOrMonth = 65536,
    MeasureScheme = 131072,
    MeasureSchemeProfile = 262144,
    Minutes = 524288,
    MonthA = 1048576,
    MonthArchive = 32,
    Operator = 2097152,
    Realtime = 4194304,
    Undefined = 8388608,
    YearA = 16777216,
    request = 33554432,
  }
}
