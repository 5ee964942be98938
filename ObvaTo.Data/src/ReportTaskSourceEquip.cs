namespace ObvaTo.Data
{
  /// <summary>
  /// Дочерние приборы выбранных приборов
  /// </summary>
  public enum ReportTaskSourceEquip
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Не включать
    /// </summary>
    None = 1,
    /// <summary>
    /// Все
    /// </summary>
    All = 2,
    /// <summary>
    /// Выбранные
    /// </summary>
    Selected = 3,
    // Members used by other parts (appended after the existing values; no existing value changed)
    EquipsOrLists = 4,
    equip,
  }
}
