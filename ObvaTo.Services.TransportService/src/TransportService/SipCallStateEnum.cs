/*
 * Lists the stages and outcomes a SIP call can be in, from idle and dialing through success to
 * many failure causes. Each member carries a System.ComponentModel Description attribute with a
 * short Russian label.
 */
using System.ComponentModel;

namespace ObvaTo.Services.TransportService
{
  public enum SipCallStateEnum
  {
    /// <summary>
    /// None is 0, and each later member takes the next integer in declaration order. Inserting a
    /// member anywhere but the end therefore renumbers every member after it.
    /// </summary>
    [Description("")]
    None,
    [Description("Ожидание начала звонка")]
    Wait,
    [Description("Звоним")]
    Calling,
    [Description("Звонок состоялся")]
    CallOk,
    [Description("Номер занят")]
    CallBusy,
    [Description("Звонок не состоялся")]
    CallFail,
    [Description("Неизвестный номер")]
    UnDefinedPhoneNumber,
    [Description("Нет ответа")]
    NoUserResponse,
    [Description("Вызов отклонен")]
    CallRejected,
    [Description("Тайм-аут звонка")]
    Timeout,
    [Description("Нет регистрации")]
    Unregister,
    [Description("Звонок удален")]
    Dispose,
    [Description("Ошибка регистрации")]
    RegisterError,
    [Description("Ошибка звонка")]
    CallError,
    [Description("Звонок отменен")]
    CallCancel,
    [Description("Сервер не доступен")]
    ServerUnavailable,
    [Description("Остальные ошибки SIP")]
    AnotherError,
    [Description("Вызываемый пользователь не может принять входящий вызов")]
    NotAcceptable,
    [Description("Ошибки сервера")]
    ServerError,
    [Description("Превышено количество вызовов для этой линии")]
    ToManyCalls,
    [Description("Временно недоступно направление")]
    TemporarilyUnavailable,
    [Description("Недостаточно денег на счете")]
    NoMoneyLeft,
    [Description("Неправильный номер телефона")]
    InvalidPhoneNumber,
  }
}
