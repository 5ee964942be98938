using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип триггера запуска: период
  /// </summary>
  public enum ReportTaskRunPeriodEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// В период расчета
    /// </summary>
    [Description("Внутри периода")]
    BeforeReportEndTime = 1,
    /// <summary>
    /// После периода расчета
    /// </summary>
    [Description("После периода")]
    AfterReportEndTime = 2,
    // Members used by other parts
    Day = 3, Inner, Month, None, Outer, afterArchiveIntegrationFirstDayMonth,
  }
}
