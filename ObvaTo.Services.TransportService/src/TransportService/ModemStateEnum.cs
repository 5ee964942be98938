namespace ObvaTo.Services.TransportService
{
  /// <summary>
  /// Modem dialogue steps, roughly in the order they are used, with NoCarrier and Error as failure
  /// outcomes.
  /// </summary>
  public enum ModemStateEnum
  {
    Unknown = 0,
    /// <summary>
    /// Проверка модема командой AT
    /// </summary>
    AT,
    /// <summary>
    /// Отправка модему системной строки инициализации
    /// </summary>
    SystemInitString,
    /// <summary>
    /// Отправка модему пользовательской строки инициализации
    /// </summary>
    UserInitString,
    /// <summary>
    /// Команда набора номера
    /// </summary>
    Call,
    /// <summary>
    /// Состояние в котором модем установил соединение
    /// </summary>
    Connected,
    /// <summary>
    /// Режим SMS
    /// </summary>
    SendSmsRegime,
    /// <summary>
    /// Режим SMS - Set Phone
    /// </summary>
    SendSmsPhone,
    /// <summary>
    /// Режим SMS - Set Text
    /// </summary>
    SendSmsText,
    /// <summary>
    /// В порт передан NO_CARRIER - вероятно, что модем упал и его надо перезагружать
    /// </summary>
    NoCarrier,
    /// <summary>
    /// General failure, separate from NoCarrier.
    /// </summary>
    Error,
    /// <summary>
    /// Запрос версии модема (AT+GMR)
    /// </summary>
    AT_GMR
  }
}
