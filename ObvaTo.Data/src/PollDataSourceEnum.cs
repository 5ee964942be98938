using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Источник выполнения задания СБОРА ДАННЫХ ПЕРЕДАЧИ
  /// </summary>
  [Flags]
  public enum PollDataSourceEnum
  {
    /// <summary>
    /// Неизвестно
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Сервер
    /// </summary>
    Server = 256,
    /// <summary>
    /// Клиент
    /// </summary>
    Client = 512,
    /// <summary>
    /// Клиент_Импорт
    /// </summary>
    Client_Import = Client | 1,
    /// <summary>
    /// Клиент_АПСВД
    /// </summary>
    Client_Asdv = Client | 2,
    // Members used by other parts ([Flags]: the next free powers of two)
    Archive = 1024,
    Automatic = 2048,
    Code0x65 = 4096,
    Current = 8192,
    Default = 16384,
    Extern = 32768,
    File = 65536,
    FromAscue = 131072,
    Justified = 262144,
    Manual = 524288,
    Polling = 1048576,
    VspConfAllow = 2097152,
  }
}
