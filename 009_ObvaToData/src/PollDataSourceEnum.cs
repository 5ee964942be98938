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
    Client_Asdv = Client | 2
  }
}
