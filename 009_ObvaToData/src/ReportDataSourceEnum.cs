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
    All = Hour | Day | Month
  }
}
