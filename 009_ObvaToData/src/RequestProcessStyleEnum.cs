using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Стиль обработки Запроса
  /// </summary>
  [Flags]
  public enum RequestProcessStyleEnum
  {
    /// <summary>
    /// По умолчанию
    /// </summary>
    None = 0,
    /// <summary>
    /// Очередь Запросов будет обработана в последовательности возникновения таковых, воздействие перегоняются дополнительно в отдельный поток
    /// </summary>
    StatusChanges = 1,
    /// <summary>
    /// Очередь Запросов будет обработана в последовательности возникновения таковых, воздействие не перегоняются дополнительно в отдельный поток
    /// </summary>
    ExclusiveExecution = 2
  }
}
