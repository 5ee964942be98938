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
    ExclusiveExecution = 2,
    // Members used by other parts ([Flags]: the next free powers of two)
    AssureUtcTimeSync = 4,
    Continuous = 8,
    EveryTask = 16,
    NoCreateEquipDownload = 32,
    OneRequest = 64,
    OnlyDataBase = 128,
    Parallel = 256,
    RecievingOnly = 512,
    Replace = 1024,
    SaveData = 2048,
    SingleRequest = 4096,
  }
}
