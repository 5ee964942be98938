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
    // Another generation's names of the first three (the transport copies the request time, the
    // response time and the received bytes under them)
    RawData = ObtainRawData,
    RequestTime = ObtainRequestTime,
    ResponseTime = ObtainResponseTime,
    SyncTime = 2048,
  }
}
