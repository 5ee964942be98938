namespace ObvaTo.Data
{
  /// <summary>
  /// Тип триггера запуска
  /// </summary>
  public enum ReportTaskRunTypeEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown,
    /// <summary>
    /// По данным
    /// </summary>
    ByData,
    /// <summary>
    /// По времени
    /// </summary>
    ByTime,
  }
}
