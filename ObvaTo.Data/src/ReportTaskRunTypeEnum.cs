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
    // Members used by other parts
    AfterDataAcquisition = 3, AtTime, Data, None, OnCompleteParamsPeriod, OnTime, Time,
  }
}
