namespace ObvaTo.Data
{
  /// <summary>
  /// Тип отчетного периода
  /// </summary>
  public enum ReportPeriodTypeEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Отчетный период
    /// </summary>
    Reporting,
    /// <summary>
    /// Указанный период
    /// </summary>
    Specified,
    /// <summary>
    /// По контракту
    /// </summary>
    Contract,
    // Members used by other parts
    ContractTime = 4, Custom, Day, DayApr, Default, Hours, Interval, MountApr, None, OneMonth, Range, UserPeriod,
    costCalculated, eiPeriod, requestTimePeriod,
  }
}
