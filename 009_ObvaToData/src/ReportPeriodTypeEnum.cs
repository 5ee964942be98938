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
    Contract
  }
}
