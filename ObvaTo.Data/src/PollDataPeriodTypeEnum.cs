using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип периода сбора данных
  /// </summary>
  public enum PollDataPeriodTypeEnum
  {
    /// <summary>
    /// Неопределено
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Каждый час
    /// </summary>
    [Description("час.")]
    EveryHour = 1,
    /// <summary>
    /// Каждый день
    /// </summary>
    [Description("дн.")]
    EveryDay = 2,
    /// <summary>
    /// Каждый месяц
    /// </summary>
    [Description("мес.")]
    EveryMonth = 3,
    /// <summary>
    /// Каждый участок времени
    /// </summary>
    [Description("чч:мн:сс")]
    EveryTimeSpan = 4,
    // Members used by other parts
    Day = 5, Hour, Minute, Month, Sec, Timeout, archiveTimePeriod, schedule, seconds,
  }
}
