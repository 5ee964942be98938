using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип задания СБОРА ДАННЫХ ПЕРЕДАЧИ
  /// </summary>
  public enum PollDataTimeTypeEnum
  {
    /// <summary>
    /// На глубину
    /// </summary>
    [Description("На глубину")]
    OnDepth = 0,
    /// <summary>
    /// С времени
    /// </summary>
    [Description("С даты")]
    FromTime = 1,
    // Other names of the members above, as the web service's files use them
    Depth = OnDepth, Interval = FromTime, Periodic = FromTime,
  }
}
