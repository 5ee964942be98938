namespace ObvaTo.Data
{
  /// <summary>
  /// Направление канала
  /// </summary>
  public enum SchemeChannelDirectionEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Прямой
    /// </summary>
    Direct = 1,
    /// <summary>
    /// Реверсивный
    /// </summary>
    Reverse = 2
  }
}
