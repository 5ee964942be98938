using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Флаги свойств, которые должен выполнить запрос
  /// </summary>
  [Flags]
  public enum RequestPropertiesEnum
  {
    /// <summary>
    /// Фиктивные
    /// </summary>
    None = 0,
    /// <summary>
    /// Получить время передачи запроса
    /// </summary>
    ObtainRequestTime = 1,
    /// <summary>
    /// Получить время получения ответа
    /// </summary>
    ObtainResponseTime = 2,
    /// <summary>
    /// Получить образец передачи/получения
    /// </summary>
    ObtainRawData = 4
  }
}
