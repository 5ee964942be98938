namespace ObvaTo.Services.TransportService
{
  /// <summary>
  /// Steps for taking a modem out of a connection. Unknown is the default value, 0.
  /// </summary>
  public enum ModemBreakStateEnum
  {
    Unknown = 0,

    AssvReset, // Adapter answer 'reset' to the input connection - adapter may be use RESET when service swiches APNn
    LeaveDataMode, // Перевод модема из режима AT коннекта в режим с командами

    Disconnect, // Завершение коннекта
    Wait // Подождать, чтобы модем успел перейти в режим выбора сим-карт
  }
}
