namespace ObvaTo.Data
{
  /// <summary>
  /// Уточнение состава точек учета
  /// </summary>
  public enum ReportTaskSourceMeasureScheme
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Исключить точки учета
    /// </summary>
    None = 1,
    /// <summary>
    /// Включить все
    /// </summary>
    All = 2,
    /// <summary>
    /// Ручное
    /// </summary>
    Selected = 3,
    // Members used by other parts (appended after the existing values; no existing value changed)
    AllMeasureSchemes = 4,
    MeasureSchemeOrLists,
    point,
  }
}
