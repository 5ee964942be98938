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
    ObtainRawData = 4,
    // Members used by other parts ([Flags]: the next free powers of two)
    AddWithoutLatinToCyrLetters = 8,
    ConvertToLocaleDate = 16,
    ConvertToLocaleTime = 32,
    IgnoreSecurity = 64,
    ParamValue = 128,
    RawData = 256,
    RequestTime = 512,
    ResponseTime = 1024,
    SyncTime = 2048,
  }
}
