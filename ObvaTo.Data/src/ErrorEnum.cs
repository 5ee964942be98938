/*
 * Defines the result codes as one int-backed enum, and gives each member a Russian display text
 * through the DescriptionAttribute from System.ComponentModel, which this using brings in. The
 * values from 0 to 901 are written out and grouped in blocks by link, service or device protocol,
 * with gaps between the blocks. After 901, a long list of members has no written values, so each
 * takes the previous member's value plus one, and a few are set equal to an earlier member. The
 * type has no methods or state. The attribute text can be read back only through reflection on the
 * member's field.
 */
using System.ComponentModel;

namespace ObvaTo.Data {
    /// <summary>
    /// Перечисление ошибок, возвращаемое службой транспорта
    /// </summary>
    public enum ErrorEnum {
        /// <summary>
        /// Unknown is -1, outside the non-negative range every other code uses, so it cannot
        /// collide with a transport or device code.
        /// </summary>
        [Description("Неизвестно")]                                                                                          Unknown = -1,

        /// <summary>
        /// Ok is the only success value at 0, but Err360_Mayak_OK is also a success code, so "not
        /// Ok" does not always mean failure.
        /// </summary>
        [Description("Ok")]                                                                                                  Ok = 0,

        /// <summary>
        /// The numbers are the codes. Changing a number changes the meaning of any value already
        /// stored or exchanged as an integer. If a serializer writes member names instead, renaming
        /// a member has the same effect.
        /// </summary>
        [Description("Общая ошибка разбора задания")]                                                                        Err1 = 1,
        /// <summary>
        /// Err2 narrows Err1. Both mean the task could not be parsed, but Err2 says the XML itself
        /// is malformed. A check for any task parse failure has to accept both values, because
        /// nothing in the numbers groups them.
        /// </summary>
        [Description("Неверный формат XML")]                                                                                 Err2 = 2,
        /// <summary>
        /// Several descriptions repeat across different codes, such as 15 and 18 or 32 and 33, so
        /// looking up a code by its description text can match more than one member.
        /// </summary>
        [Description("Нет описания прибора")]                                                                                Err3 = 3,
        /// <summary>
        /// Codes 3, 4 and 5 say which description the task lacks: the device, a parameter or a
        /// group. They are separate values with no shared bit, so a handler for any absent
        /// description has to list all three.
        /// </summary>
        [Description("Нет описания параметра")]                                                                              Err4 = 4,
        [Description("Нет описания группы")]                                                                                 Err5 = 5,
        /// <summary>
        /// Err6 means a task could not be started at all. Err202_InvalidOperation's text says the
        /// task cannot be performed, and Err158 reports a forced termination. Only the number tells
        /// a start failure apart from the other two.
        /// </summary>
        [Description("Невозможно запустить задачу")]                                                                         Err6 = 6,
        /// <summary>
        /// Busy states are spread over many values: 7 (busy for a long time), 9 (overloaded with
        /// tasks) and 112 (busy). After 901 come Busy, ServerBuzy, ServiceBusy and
        /// ContentServerBusy. A retry rule keyed on a busy server has to name every value it means.
        /// </summary>
        [Description("Сервер занят продолжительное время")]                                                                  Err7 = 7,
        /// <summary>
        /// Members with a descriptive suffix keep the same number as the plain ErrNN form would
        /// have, so code that parses the leading number still gets the value.
        /// </summary>
        [Description("Нарушено лицензионное соглашение. Превышено число приборов")]                                           Err8 = 8,
        /// <summary>
        /// Err8 and Err110 both report a breach of the license agreement: Err8 for exceeding the
        /// device count, Err110 for denied access. Err118 is the remote-server form and Err219 a
        /// license limit on access, each with its own value.
        /// </summary>
        [Description("Сервер перегружен задачами")]                                                                          Err9 = 9,

        /// <summary>
        /// Err10 is the only radio-exchange code in this block. The link codes that follow move on
        /// to the serial port at 11 and to adapter directions and lines at 12, 14 and 19.
        /// </summary>
        [Description("Ошибка радиообмена")]                                                                                  Err10 = 10,
        /// <summary>
        /// Serial-port problems are spread over many values: 11, 22–25, 34, 36, 63 and 320–323,
        /// plus CantOpenComPort and CP_ComPortNotFound after 901. They share no range or bit, so a
        /// check for any port problem has to list each value it accepts.
        /// </summary>
        [Description("Выбранный COM-порт недоступен")]                                                                       Err11 = 11,

        /// <summary>
        /// Err12 and Err19 report the same unavailable direction for the two adapter variants named
        /// in their texts. A check for that condition has to cover both values.
        /// </summary>
        [Description("Направление АПС69 недоступно")]                                                                        Err12 = 12,
        [Description("Ошибка операции АПС69")]                                                                               Err13 = 13,
        [Description("Магистраль недоступна")]                                                                               Err14 = 14,
        [Description("Ошибка инициализации ОПТО-порта")]                                                                     Err15 = 15,
        /// <summary>
        /// Err16 rejects the driver version. It is a different value from Err261_WrongVersion,
        /// which concerns the device version, and from InvalidEquipFirmwareVersion after 901.
        /// </summary>
        [Description("Недопустимая версия драйвера")]                                                                        Err16 = 16,
        [Description("Протокол для работы через ОПТО-порт закрыт")]                                                          Err17 = 17,
        [Description("Ошибка инициализации ОПТО-порта")]                                                                     Err18 = 18,
        [Description("Направление АПС69М недоступно")]                                                                       Err19 = 19,

        /// <summary>
        /// Codes 20, 30, 49, 90, 140, 216, 217, 230, 239, 247–249, 354–359, 406 and 539 carry an
        /// empty Description, so any display built from the attribute shows empty text for them.
        /// </summary>
        [Description("")]                                                                                                    Err20 = 20,
        /// <summary>
        /// Err21 and Err31 carry identical text. A user shown only the text cannot tell them apart,
        /// so a log has to keep the number to say which one was raised.
        /// </summary>
        [Description("Ошибка канала связи")]                                                                                 Err21 = 21,
        /// <summary>
        /// Err22 covers the moment reading from the port starts, while Err24 covers a failed read
        /// itself. A read problem can therefore arrive as either value.
        /// </summary>
        [Description("Ошибка при старте чтения СОМ-порта")]                                                                  Err22 = 22,
        /// <summary>
        /// Codes 23–25 split a serial failure into general, read and write. Together with Err22 and
        /// Err34, reading and port access each have more than one code, so a read-failure check
        /// matching only 24 misses 22.
        /// </summary>
        [Description("Ошибка COM-порта")]                                                                                     Err23_SerialError = 23,
        [Description("Ошибка чтения СОМ-порта")]                                                                             Err24_SerialReadError = 24,
        [Description("Ошибка записи СОМ-порта")]                                                                             Err25_SerialWriteError = 25,
        /// <summary>
        /// Sending and receiving have separate general codes. Err26 covers a failed send. Err37,
        /// Err40 and Err41 cover a failed receipt, and Err38 an exchange error during receipt.
        /// </summary>
        [Description("Общая ошибка отсылки сообщения")]                                                                      Err26 = 26,
        /// <summary>
        /// Err27 says the connection itself could not be made. Err56 carries a near-identical text
        /// at another value, and Err114 and Err124 are the TCP-IP forms, so a connect-failure check
        /// needs all four.
        /// </summary>
        [Description("Не удалось выполнить подключение")]                                                                    Err27 = 27,
        /// <summary>
        /// Err28 is one of several disconnect codes: 50, 52 (a normal break), 57, 122 for TCP-IP,
        /// 129 for a forced break and 207 for the connection group. Only the texts say which break
        /// is normal; the values carry no severity.
        /// </summary>
        [Description("Разрыв соединения")]                                                                                   Err28 = 28,
        /// <summary>
        /// Err29 says a request could not be performed on a connection that did exist, unlike
        /// Err27. A caller deciding whether to reconnect can tell the two apart only by value.
        /// </summary>
        [Description("Не удалось выполнить запрос")]                                                                         Err29 = 29,
        [Description("")]                                                                                                    Err30 = 30,
        [Description("Ошибка канала связи")]                                                                                 Err31 = 31,
        [Description("Системная ошибка создания события")]                                                                   Err32 = 32,
        [Description("Системная ошибка создания события")]                                                                   Err33 = 33,
        /// <summary>
        /// Err34 reports a failure to reach the COM port at all, before any read or write. Codes
        /// 320–323 handle port settings that are unset or invalid.
        /// </summary>
        [Description("Ошибка обращения к COM-порту")]                                                                        Err34 = 34,
        /// <summary>
        /// Err35 and Err36, with 32 and 33, come from event handling around the COM port. They
        /// report a local system failure, not an answer from the device.
        /// </summary>
        [Description("Не установить событие")]                                                                               Err35 = 35,
        [Description("Не установить ожидание событий COM")]                                                                  Err36 = 36,
        /// <summary>
        /// Err37, Err40 and Err41 carry the same general-receive text. Any check or display that
        /// reads the text cannot separate them, so the three numbers are the only distinction.
        /// </summary>
        [Description("Общая ошибка приема сообщения")]                                                                       Err37 = 37,
        [Description("Ошибка обмена при приеме сообщения")]                                                                  Err38 = 38,
        /// <summary>
        /// Timeouts have many values: 39 (waiting), 54 (adapter connection), 59 (modem response),
        /// 67 (call), 115 (TCP-IP connect), 209 (resource lock), 852 and 853. After 901 come names
        /// such as ErrorByTimeout, OperationTimedOut and TimeoutExpired. None of them shares a
        /// value with another.
        /// </summary>
        [Description("Закончился тайм-аут ожидания")]                                                                        Err39 = 39,
        [Description("Общая ошибка приема сообщения")]                                                                       Err40 = 40,
        [Description("Общая ошибка приема сообщения")]                                                                       Err41 = 41,
        /// <summary>
        /// Err42 reports an exchange kind that is not supported. Err43 reports a refusal by the
        /// remote server, a separate value from the license and authorization refusals at 110, 218
        /// and 241–243.
        /// </summary>
        [Description("Обмен не поддерживается")]                                                                             Err42 = 42,
        [Description("Удаленный сервер отказал в доступе")]                                                                  Err43 = 43,
        /// <summary>
        /// Err44 is a general out-of-memory code. Err228 is the narrower case where memory runs
        /// short while loading all drivers.
        /// </summary>
        [Description("Недостаточно памяти")]                                                                                 Err44 = 44,
        [Description("Ошибка DDE")]                                                                                          Err45 = 45,
        /// <summary>
        /// Codes 46–48 describe the adapter's own state: busy, unable to perform the operation, and
        /// an adapter-side error in 48. Err136 and Err93 cover adapter identification separately.
        /// </summary>
        [Description("Адаптер занят")]                                                                                       Err46 = 46,
        [Description("Адаптер не может выполнить операцию")]                                                                 Err47 = 47,
        [Description("Ошибка КС адаптера")]                                                                                  Err48 = 48,
        [Description("")]                                                                                                    Err49 = 49,
        [Description("Соединение прервано")]                                                                                 Err50 = 50,
        /// <summary>
        /// Err51_Busy is the subscriber-busy code; 53 covers the line and 63 the port. The member
        /// named Busy after 901 is a different value, so Busy never equals Err51_Busy.
        /// </summary>
        [Description("Абонент занят")]                                                                                       Err51_Busy = 51,
        /// <summary>
        /// Err52 is the one disconnect code whose text calls the break normal. Code that treats
        /// every disconnect value as a failure will count this one too.
        /// </summary>
        [Description("Нормальный разрыв соединения")]                                                                        Err52 = 52,
        [Description("Линия занята")]                                                                                        Err53 = 53,
        [Description("Тайм-аут ожидания подключения адаптера")]                                                              Err54 = 54,
        /// <summary>
        /// Err55 reports no dial tone from the exchange. ErrorModemNoDialtone after 901 is a
        /// separate value with a similar meaning, so a dial-tone check needs both.
        /// </summary>
        [Description("Нет тонового сигнала АТС")]                                                                            Err55 = 55,
        [Description("Соединение не выполнено")]                                                                             Err56 = 56,
        [Description("Произошло разъединение")]                                                                              Err57 = 57,
        /// <summary>
        /// Codes 58 and 59 cover a modem command that could not be sent and a modem that did not
        /// answer in time. Codes 850–852 add later modem results such as NO CARRIER, at their own
        /// values.
        /// </summary>
        [Description("Не удалось отправить команду на модем")]                                                               Err58_ModemRequestError = 58,
        [Description("Тайм-аут ожидания ответа от модема")]                                                                  Err59_ModemResponseTimeOut = 59,
        /// <summary>
        /// Dialing problems are split across values: 60 (could not dial), 84 (dialing impossible)
        /// and 87 (wrong phone number). After 901 come UnknownPhone, SipInvalidPhoneNumber and
        /// ModemEquipPhoneNumberEmpty.
        /// </summary>
        [Description("Не удалось набрать телефонный номер")]                                                                 Err60 = 60,
        [Description("Нет подходящего модема")]                                                                              Err61_NoModem = 61,
        /// <summary>
        /// Err61 and Err62 separate "no suitable modem" from "no working modem". Err64 and Err65
        /// repeat the same split for SIP accounts, so each resource has a not-found case and a
        /// none-usable case.
        /// </summary>
        [Description("Нет исправного модема")]                                                                               Err62_NoWorkingModem = 62,
        [Description("Порт занят")]                                                                                          Err63_PortIsBusy = 63,
        /// <summary>
        /// SIP account problems appear at 64, 65 and 77 (no account settings). SipAccount_NotFound
        /// after 901 is another value, so an account check has to list all four.
        /// </summary>
        [Description("Нет подходящего SIP аккаунта")]                                                                        Err64_NoSipCaller = 64,
        [Description("Нет исправного SIP аккаунта")]                                                                         Err65_NoWorkingSipCaller = 65,
        /// <summary>
        /// Err66 and Err67 describe what happened on the call, not a fault in the link: 66 says the
        /// handset was lifted, and 67 says the adapter did not react to the call before its
        /// timeout.
        /// </summary>
        [Description("Подняли трубку")]                                                                                      Err66 = 66,
        [Description("Тайм-аут звонка (адаптер не отреагировал на вызов)")]                                                  Err67 = 67,
        /// <summary>
        /// Err68 reports the SIP server as unreachable. SipServerNotAvailable after 901 is a
        /// separate value with the same meaning.
        /// </summary>
        [Description("Сервер SIP не доступен")]                                                                              Err68 = 68,
        [Description("Не удалось инициализировать SIP")]                                                                     Err69_InvalidSIP = 69,
        /// <summary>
        /// Err70 and Err86 come from the operator's side: a call rejected by the operator and too
        /// little money on the account. Neither points at local equipment.
        /// </summary>
        [Description("Вызов отклонен оператором связи")]                                                                     Err70 = 70,
        /// <summary>
        /// Codes 71–74 concern the local modem and its driver layer. Err73 names a TAPI version,
        /// the Windows telephony interface. They are separate from the pool and modem lookups at 88
        /// and 89.
        /// </summary>
        [Description("Модем не установлен или неверный тип модема")]                                                         Err71 = 71,
        [Description("Модем занят другим приложением")]                                                                      Err72 = 72,
        [Description("Версия TAPI не поддерживается")]                                                                       Err73 = 73,
        [Description("Не получить характеристики устройства")]                                                               Err74 = 74,
        /// <summary>
        /// Err75 reports no registration on the SIP server. Err76 says the called party is
        /// temporarily unavailable, and SipTemporarilyUnavailable after 901 is a separate value for
        /// that too.
        /// </summary>
        [Description("Нет регистрации на сервере SIP")]                                                                      Err75 = 75,
        [Description("Вызываемый абонент временно недоступен")]                                                              Err76 = 76,
        [Description("Нет настроек SIP аккаунта")]                                                                           Err77 = 77,
        /// <summary>
        /// Err78 is the general SIP error. The narrower SIP results at 68, 75–77 and 79–82 each
        /// have their own value and do not fall under 78.
        /// </summary>
        [Description("Ошибка SIP")]                                                                                          Err78 = 78,
        [Description("Вызываемый пользователь не может принять входящий вызов")]                                              Err79 = 79,
        /// <summary>
        /// The SIP status 403 appears only inside the text of Err80. The value is 80, so code
        /// holding a SIP status of 403 cannot cast it to this member.
        /// </summary>
        [Description("Превышено количество вызовов для этой линии (403)")]                                                   Err80 = 80,
        [Description("Не получить доступ к линии")]                                                                          Err81 = 81,
        /// <summary>
        /// Err82 covers the whole 5xx class of SIP server replies in one value; the text names the
        /// class, not a single status. SipServerInternalError after 901 is another value.
        /// </summary>
        [Description("Ошибка сервера SIP(5xx)")]                                                                             Err82 = 82,
        /// <summary>
        /// Err83 marks a direction as unavailable only for a while, unlike Err12 and Err19, whose
        /// texts carry no such limit.
        /// </summary>
        [Description("Временно недоступно направление")]                                                                     Err83 = 83,
        [Description("Набор номера невозможен")]                                                                             Err84 = 84,
        /// <summary>
        /// Err85 says no modem is installed on the given COM port. Err61 says no suitable modem was
        /// found and Err71 that the modem is absent or of the wrong type, so the three cases keep
        /// separate values.
        /// </summary>
        [Description("На указанный COM-порт не установлен модем")]                                                           Err85 = 85,
        [Description("Недостаточно денег на счете")]                                                                         Err86 = 86,
        [Description("Неправильный номер телефона")]                                                                         Err87 = 87,
        /// <summary>
        /// Err88_UnknownModemPool and Err89_UnknownModem report absent descriptions of a pool and
        /// of a modem. ModemPool_NotFound, Modem_NotFound and TS_ModemPoolIsEmpty after 901 are
        /// different values.
        /// </summary>
        [Description("Нет описания модемного пула")]                                                                         Err88_UnknownModemPool = 88,
        [Description("Нет описания модема")]                                                                                 Err89_UnknownModem = 89,

        /// <summary>
        /// The block from 90 to 99 is led by an empty placeholder code; the rest describe
        /// response-frame and adapter-identifier problems.
        /// </summary>
        [Description("")]                                                                                                    Err90 = 90,
        /// <summary>
        /// Err91 and Err95 carry the same text about a malformed response message. Only the number
        /// shows which of the two the caller raised.
        /// </summary>
        [Description("Ошибка формата ответного сообщения")]                                                                  Err91 = 91,
        /// <summary>
        /// Err92 and Err94 share the text about data received with transmission errors, another
        /// pair that the display text alone cannot tell apart.
        /// </summary>
        [Description("Данные поступили с ошибками передачи")]                                                                Err92 = 92,
        /// <summary>
        /// Adapter identification fails in three ways: a wrong identifier (93), a failure to
        /// recognize it (96), and an unrecognized response at 136, whose text names the same
        /// adapter type as 93.
        /// </summary>
        [Description("Неверный идентификатор адаптера АССВ/АСЕВ")]                                                            Err93 = 93,
        [Description("Данные поступили с ошибками передачи")]                                                                Err94 = 94,
        [Description("Ошибка формата ответного сообщения")]                                                                  Err95 = 95,
        [Description("Ошибка при распознавании идентификатора адаптера")]                                                    Err96 = 96,
        /// <summary>
        /// Err97 says the data was rejected. That is a refusal of content that arrived, unlike
        /// 91–95, which describe damaged or malformed frames.
        /// </summary>
        [Description("Данные отвергнуты")]                                                                                   Err97 = 97,
        /// <summary>
        /// Err98 is a general error code, separate from Error, AnotherError, Failure and
        /// ErrUnexpected after 901. Comparing a result with one of them never matches the others.
        /// </summary>
        [Description("Общая ошибка")]                                                                                        Err98 = 98,
        /// <summary>
        /// Err99 reports a message that belongs to another exchange. MessageBoxDifferentRequestId
        /// and wrongRequestId after 901 are separate values for related mismatches.
        /// </summary>
        [Description("Получено чужое сообщение")]                                                                            Err99 = 99,

        /// <summary>
        /// Codes 100 to 102 reject fields of a device reply: the source address, the function code,
        /// and a function that exists but is not supported.
        /// </summary>
        [Description("Неверный адрес источника сообщения")]                                                                  Err100 = 100,
        [Description("Неверный код функции")]                                                                                Err101 = 101,
        /// <summary>
        /// Err102 is the general "function not supported" code; Err121 limits it to TCP-IP.
        /// FunctionNotSupported and NotSupportedFunction after 901 are two more distinct values.
        /// </summary>
        [Description("Функция не поддерживается")]                                                                           Err102 = 102,
        [Description("Невозможно выполнить операцию")]                                                                       Err103 = 103,
        [Description("Ошибка описания параметра")]                                                                           Err104 = 104,
        [Description("Не заданы единицы измерения")]                                                                          Err105 = 105,
        /// <summary>
        /// Err103 and Err106 carry the same "cannot perform operation" text, so a display built
        /// from the attribute shows the same words for both.
        /// </summary>
        [Description("Невозможно выполнить операцию")]                                                                       Err106 = 106,
        /// <summary>
        /// Err107 reports an empty reply. DataResponseEmpty, ReceiveDataEmpty and
        /// NO_RESPONSE_DATA_EMPTY after 901 are other values for empty replies.
        /// </summary>
        [Description("Пустой ответ")]                                                                                        Err107 = 107,
        /// <summary>
        /// Err108 says the archive is absent. Err283 says an archive type is not supported in
        /// reports, and Err511 that the requested archive type is absent. These are three different
        /// values.
        /// </summary>
        [Description("Архив отсутствует")]                                                                                   Err108 = 108,
        /// <summary>
        /// Password failures sit at 109 (access), 231 (write), 237 (read), 364, 448 and 473.
        /// InvalidPassword and ERROR_INVALID_PASSWORD come after 901. Each is its own value.
        /// </summary>
        [Description("Неверный пароль доступа")]                                                                             Err109 = 109,
        [Description("Нарушено лицензионное соглашение. Нет доступа")]                                                        Err110 = 110,
        /// <summary>
        /// Session codes are spread out: 111 (cannot create a client session), 133 (session does
        /// not exist), 135 (session busy) and 144 (session lifetime expired). SessionTimeout and
        /// SessionUnregistered after 901 are further values.
        /// </summary>
        [Description("Ошибка создания клиент-сеанса")]                                                                       Err111 = 111,
        [Description("Сервер занят")]                                                                                        Err112 = 112,
        [Description("Не указан сетевой порт.")]                                                                             Err113_NoNetworkPort = 113,
        /// <summary>
        /// TCP-IP connection failures appear as 114 and as 124, with near-identical texts, and the
        /// connect timeout as 115. A check for any TCP-IP connect problem has to include all three.
        /// </summary>
        [Description("TCP-IP. Ошибка при выполнении соединения")]                                                            Err114 = 114,
        [Description("TCP-IP. Тайм-аут на соединение истек")]                                                                Err115 = 115,
        /// <summary>
        /// Err116 (no answer from the remote server) and Err117 (an error while it works) describe
        /// the far end. Err112 describes a local server that is busy.
        /// </summary>
        [Description("Нет ответа от удаленного сервера")]                                                                    Err116 = 116,
        [Description("Ошибка при работе удаленного сервера")]                                                                Err117 = 117,
        [Description("Нарушение лицензии на удаленном сервере")]                                                             Err118 = 118,
        /// <summary>
        /// Err119 reports that a server could not start, a local startup failure rather than a
        /// refusal from a running peer.
        /// </summary>
        [Description("Ошибка запуска сервера")]                                                                              Err119 = 119,
        /// <summary>
        /// Err120 reports that no protection key was found on the remote computer. Its text ties it
        /// to the remote side, not to the local license checks at 8 and 110.
        /// </summary>
        [Description("Нет ключа защиты на удаленном компьютере")]                                                            Err120 = 120,
        /// <summary>
        /// Err121 is Err102 restricted to TCP-IP. A check for any unsupported function that tests
        /// only 102 misses it.
        /// </summary>
        [Description("Функция не поддерживается по TCP-IP")]                                                                 Err121 = 121,
        [Description("TCP-IP. Разрыв соединения")]                                                                           Err122 = 122,

        /// <summary>
        /// From 123 on, the TCP-IP and session codes continue without a gap after 122.
        /// </summary>
        [Description("Ошибка TFTP")]                                                                                         Err123 = 123,
        /// <summary>
        /// Err124 repeats the meaning of Err114 at another value. Err125 covers a failed start of
        /// reading on the TCP-IP link.
        /// </summary>
        [Description("TCP-IP. Не удалось выполнить соединение")]                                                             Err124 = 124,
        [Description("TCP-IP. Невозможно запустить чтение")]                                                                 Err125 = 125,
        /// <summary>
        /// Err126 says the adapter gave no answer to its initialization request, unlike Err54,
        /// where waiting for the adapter's connection timed out.
        /// </summary>
        [Description("Нет ответа на запрос инициализации адаптера")]                                                         Err126 = 126,
        /// <summary>
        /// Err127 means the user broke off the dialog. After 901, CancelByUser,
        /// OperationAbortedByUser, StopProcessByUser and UserCancel are other values for user
        /// actions.
        /// </summary>
        [Description("Диалог прерван пользователем")]                                                                        Err127 = 127,
        /// <summary>
        /// Err128 covers a failure to obtain the device's event log, a read failure for one kind of
        /// data rather than a link failure.
        /// </summary>
        [Description("Не удалось получить журнал событий")]                                                                  Err128 = 128,
        /// <summary>
        /// Err129 is a forced break. Its text separates it from Err52, the normal break, and from
        /// Err28.
        /// </summary>
        [Description("Принудительный разрыв соединения")]                                                                    Err129 = 129,
        /// <summary>
        /// Codes 130–132 and 134 all concern the POKE operation named in their texts: unparsable
        /// data, a bad parameter, a bad format and a bad device.
        /// </summary>
        [Description("Ошибка POKE - невозможно разобрать данные")]                                                           Err130 = 130,
        [Description("Ошибка POKE - ошибка в указании параметра")]                                                           Err131 = 131,
        [Description("Ошибка формата POKE")]                                                                                 Err132 = 132,
        /// <summary>
        /// Err133 and Err135 are session states: a session that does not exist and one that is
        /// busy. Only the second suggests the same session may be usable later.
        /// </summary>
        [Description("Указанный сеанс не существует")]                                                                       Err133 = 133,
        [Description("Ошибка POKE - ошибка в указании прибора")]                                                             Err134 = 134,
        [Description("Сеанс занят")]                                                                                         Err135 = 135,
        [Description("Неопознанный ответ АССВ/АСЕВ")]                                                                        Err136 = 136,
        /// <summary>
        /// Err137 reports that a listening port could not be opened. That is an inbound setup
        /// failure, unlike the outbound connection codes 114 and 124.
        /// </summary>
        [Description("Не удалось открыть порт для прослушивания")]                                                           Err137 = 137,
        [Description("Ошибка передачи данных")]                                                                              Err138 = 138,
        /// <summary>
        /// Err139 refers to RTS and CTS, the hardware handshake lines of a serial port. It sits
        /// apart from the other serial codes at 22–25.
        /// </summary>
        [Description("Ошибка сигналов RTS-CTS")]                                                                             Err139 = 139,

        [Description("")]                                                                                                    Err140 = 140,
        /// <summary>
        /// Err141 rejects an unsupported connection type. CorrespondingConnectionTypeNotFound and
        /// TransportTypeNotEqualsWaited after 901 are separate values.
        /// </summary>
        [Description("Указанный тип подключения не поддерживается")]                                                         Err141 = 141,
        /// <summary>
        /// Building a request can fail at 142, 147 (a batch request), 149 (a slice request), 155
        /// and 156 (a system error while building). Each is a distinct value.
        /// </summary>
        [Description("Невозможно составить запрос")]                                                                         Err142 = 142,
        /// <summary>
        /// Err143 says a device DLL could not be loaded, so no exchange with that device type takes
        /// place at all.
        /// </summary>
        [Description("Не загрузить приборную DLL")]                                                                          Err143 = 143,
        [Description("Время жизни сессии истекло")]                                                                          Err144 = 144,
        /// <summary>
        /// Codes 145 and 146 split handling a reply from parsing it, and 148 covers parsing a batch
        /// reply. Err146 has the same text as Err191, which sits in the file-parser block.
        /// </summary>
        [Description("Ошибка при обработке ответа")]                                                                         Err145 = 145,
        [Description("Ошибка при разборе ответа")]                                                                           Err146 = 146,
        [Description("Ошибка формирования пакетного запроса")]                                                               Err147 = 147,
        [Description("Ошибка при разборе пакетного ответа")]                                                                 Err148 = 148,
        /// <summary>
        /// Codes 149, 151 and 152 all concern the slice named in their texts: building its request,
        /// its task and its label.
        /// </summary>
        [Description("Ошибка при создании запроса для среза")]                                                               Err149 = 149,
        [Description("Ошибка разбора запроса")]                                                                              Err150 = 150,
        [Description("Ошибка задания для среза")]                                                                            Err151 = 151,
        [Description("Ошибка формирования метки среза")]                                                                     Err152 = 152,
        /// <summary>
        /// Err154 is a consequence, not a cause: the parameter was not asked for because its group
        /// had an error. Err153 reports that the group was received only in part.
        /// </summary>
        [Description("Группа параметров получена не полностью")]                                                             Err153 = 153,
        [Description("Параметр не спрашивался из-за ошибки в группе")]                                                       Err154 = 154,
        [Description("Ошибка при формировании запросов")]                                                                    Err155 = 155,
        [Description("Системная ошибка при формировании запроса")]                                                           Err156 = 156,
        /// <summary>
        /// Err157 covers building the reply to a subscription, the only code in this block about
        /// subscriptions.
        /// </summary>
        [Description("Ошибка при формировании ответа на подписку")]                                                          Err157 = 157,
        /// <summary>
        /// Err158 reports a forced termination of a task. Codes 200 and 201 report an operation
        /// that was broken off or canceled.
        /// </summary>
        [Description("Принудительное завершение задачи")]                                                                    Err158 = 158,
        [Description("Функция СП3 не реализована")]                                                                          Err159 = 159,
        /// <summary>
        /// Err160 and Err336 carry the same "device type not supported" text. Err536 says nearly
        /// the same in other words, at yet another value.
        /// </summary>
        [Description("Тип прибора не поддерживается")]                                                                       Err160 = 160,
        /// <summary>
        /// Err161 and Err165 both report a failed update of collection statistics, one for data
        /// sets and one for archive data.
        /// </summary>
        [Description("Не удалось обновить статистику собранных данных наборов")]                                             Err161 = 161,
        /// <summary>
        /// Err162 and Err169 carry the same "error saving data" text, so the display text does not
        /// show which of the two was raised.
        /// </summary>
        [Description("Ошибка при сохранении данных")]                                                                        Err162 = 162,
        /// <summary>
        /// Err163 is Err164 with the reason given in its text: no field descriptions. Saving an
        /// archive can therefore fail under either value.
        /// </summary>
        [Description("Ошибка при сохранении архива (нет описания полей)")]                                                   Err163 = 163,
        [Description("Ошибка при сохранении архива")]                                                                        Err164 = 164,
        [Description("Не удалось обновить статистику собранных архивных данных")]                                            Err165 = 165,
        /// <summary>
        /// Err166 is the general archive-conversion failure. Err167 and Err168 name the reason: no
        /// field descriptions, or too few device settings.
        /// </summary>
        [Description("Невозможно преобразовать архивы")]                                                                     Err166 = 166,
        [Description("Невозможно преобразовать архивы (нет описания полей)")]                                                Err167 = 167,
        [Description("Невозможно преобразовать архивы (не достаточно приборных настроек)")]                                  Err168 = 168,
        [Description("Ошибка при сохранении данных")]                                                                        Err169 = 169,
        /// <summary>
        /// Err170 rejects the structure of a request, and Err172 its values. A request with a sound
        /// layout but out-of-range values gets 172, not 170.
        /// </summary>
        [Description("Нарушение структуры запроса")]                                                                         Err170 = 170,
        /// <summary>
        /// Err171 reports protection against entering a parameter. ProtectionFromWriting and
        /// WriteReadOnly after 901 are separate values.
        /// </summary>
        [Description("Защита от ввода параметра")]                                                                           Err171 = 171,
        [Description("Недопустимые значения параметров запроса")]                                                            Err172 = 172,
        /// <summary>
        /// Err173 and Err222 share the "no data" text. Err236 says requested data is absent, and
        /// NoData, NoDataFound and DataNotFound after 901 are more values for the same idea.
        /// </summary>
        [Description("Нет данных")]                                                                                          Err173 = 173,
        /// <summary>
        /// Err174 and Err175 concern protected exchange: 174 says only protected exchange is
        /// allowed, and 175 rejects a request format used within it.
        /// </summary>
        [Description("Возможен только защищенный обмен")]                                                                    Err174 = 174,
        [Description("Недопустимый формат запроса при защищенном обмене")]                                                    Err175 = 175,
        /// <summary>
        /// Err176 and Err197 share the "could not create file" text; FILE_CANT_CREATE after 901 is
        /// a third value.
        /// </summary>
        [Description("Не удалось создать файл")]                                                                             Err176 = 176,

        /// <summary>
        /// Codes 200–209 describe the state of a task or operation, not of a link or device.
        /// </summary>
        [Description("Не удалось произвести запись в файл")]                                                                 Err177 = 177,
        /// <summary>
        /// Device identification fails in several ways: 178 (unknown device), 182 (unknown device
        /// type), 194 (matching device not found) and 199 (matching device could not be
        /// determined). Each stays a separate value.
        /// </summary>
        [Description("Неизвестный прибор")]                                                                                  Err178 = 178,
        /// <summary>
        /// Err179 and Err180 separate a file parse that could not be started in the given time from
        /// one that could not be finished in it.
        /// </summary>
        [Description("Не удалось запустить разбор файла в заданное время")]                                                  Err179 = 179,
        [Description("Не удалось выполнить разбор файла в заданное время")]                                                  Err180 = 180,
        /// <summary>
        /// The FileParser infix appears at 181–194, 198, 199, 255, 300 and 340, so those codes are
        /// not one contiguous range. A range test such as 181 to 199 would miss some and catch
        /// 195–197, which have no FileParser infix.
        /// </summary>
        [Description("Неверный формат файла")]                                                                               Err181_FileParser_BadFormat = 181,
        [Description("Неизвестный тип прибора")]                                                                             Err182_FileParser_UnknownEquipType = 182,
        [Description("Неожиданный конец файла")]                                                                             Err183_FileParser_BadLength = 183,
        [Description("Файл занят, или не найден")]                                                                           Err184_FileParser_Busy = 184,
        /// <summary>
        /// Err185 and Err186 check the file's header entries in turn: whether the first holds a
        /// task, and whether the total number of headers is zero.
        /// </summary>
        [Description("Первое оглавление не содержит задания")]                                                               Err185_FileParser_NoHeader = 185,
        [Description("Общее количество оглавлений равно 0")]                                                                 Err186_FileParser_NoHeaderCount = 186,
        /// <summary>
        /// Err187 is a checksum error in a header entry, and Err190 a wrong checksum for a device.
        /// The file-level and device-level checks report different values.
        /// </summary>
        [Description("Ошибка контрольной суммы в оглавлении")]                                                               Err187_FileParser_BadCrc = 187,
        /// <summary>
        /// Err188 rejects a file of zero length. Err183 rejects one that ends early, so an empty
        /// file and a truncated file get different values.
        /// </summary>
        [Description("Файл нулевой длины")]                                                                                  Err188_FileParser_EmptyFile = 188,
        [Description("Ошибка при чтении файла")]                                                                             Err189_FileParser_ReadError = 189,
        [Description("Неверная контрольная сумма у прибора")]                                                                Err190_FileParser_BadEquip = 190,
        /// <summary>
        /// Err191 and Err192 separate an error found while parsing a reply from an error inside the
        /// parsing function itself. Err191's text matches Err146 outside this block.
        /// </summary>
        [Description("Ошибка при разборе ответа")]                                                                           Err191_FileParser_ResponseError1 = 191,
        [Description("Ошибка в функции разбора ответа")]                                                                     Err192_FileParser_ResponseError2 = 192,
        /// <summary>
        /// Err193 reports a partial failure: at least one archive failed to save, so others from
        /// the same file may have been saved.
        /// </summary>
        [Description("Ошибка при сохранении хотя бы одного из архивов")]                                                     Err193_FileParser_SaveArchiveError = 193,
        [Description("Не найден соответствующий прибор")]                                                                    Err194_FileParser_NotFoundEquip = 194,

        /// <summary>
        /// Codes 195–197 cover finding, opening and creating a file. FileNotExist, OpenFileError
        /// and UnableToOpenFile after 901 are separate values.
        /// </summary>
        [Description("Файл не найден")]                                                                                      Err195_FileNotFound = 195,
        [Description("Не удалось открыть файл")]                                                                             Err196_FileOpenError = 196,
        [Description("Не удалось создать файл")]                                                                             Err197_FileCreateError = 197,
        /// <summary>
        /// Err198 and Err199 follow the named 181–194 series as file-parser failures on device data
        /// and on device matching.
        /// </summary>
        [Description("Не удалось разобрать приборные данные")]                                                                Err198_FileParser_BadEquipData = 198,
        [Description("Не удалось определить соответствующий прибор")]                                                        Err199_FileParser_UnknownEquip = 199,
        /// <summary>
        /// Err200 (aborted) and Err201 (canceled) are separate values. After 901 the list adds
        /// Cancel, Canceled, TaskCanceled, UserCanceled, WorkCancelled and more, and none of them
        /// equals 200 or 201.
        /// </summary>
        [Description("Операция прервана")]                                                                                   Err200_AbortOperation = 200,
        [Description("Операция отменена")]                                                                                   Err201_CancelOperation = 201,
        /// <summary>
        /// Err202's text says the task cannot be performed, close to Err6's cannot be started. The
        /// two values are separate.
        /// </summary>
        [Description("Невозможно выполнить задачу")]                                                                         Err202_InvalidOperation = 202,
        /// <summary>
        /// Err203 reports that the limit on tasks running at once was exceeded. TooManyClientTasks
        /// after 901 is a different value.
        /// </summary>
        [Description("Превышен лимит одновременно исполняемых задач")]                                                       Err203_LimitOperation = 203,
        /// <summary>
        /// Err204 denies an operation for lack of rights. Err218 denies access for the same reason
        /// at another value, and DENY_RIGHTS and AccessRightsViolation after 901 are two more.
        /// </summary>
        [Description("Недостаточно прав для выполнения операции")]                                                           Err204_DenyOperation = 204,
        /// <summary>
        /// Err205 and Err208 are both unexpected failures: 205 ties one to the current operation,
        /// while 208 is an unexpected error with no operation named.
        /// </summary>
        [Description("Текущая операция завершилась непредвиденной ошибкой")]                                                 Err205_InternalOperationError = 205,
        /// <summary>
        /// Err206 reports a reply that does not fit the task's current state: the reply arrived,
        /// but at the wrong stage.
        /// </summary>
        [Description("Получен ответ, не соответствующий текущему состоянию задачи")]                                         Err206_InvalidReposnseOnCurrentState = 206,
        /// <summary>
        /// Err207 reports a lost connection to the connection group. HostGroupConnectionLost and
        /// NoGroupConnection after 901 are separate values.
        /// </summary>
        [Description("Разрыв соединения с группой подключения")]                                                             Err207_BreakConnection = 207,
        [Description("Непредвиденная ошибка")]                                                                               Err208_InternalError = 208,
        /// <summary>
        /// Err209's timeout concerns waiting for a resource lock, not the device or the link,
        /// unlike the other timeout codes.
        /// </summary>
        [Description("Закончился тайм-аут ожидания ресурса")]                                                                Err209_LockTimeOut = 209,
        /// <summary>
        /// 210–215 each name a separate service or server that has no connection.
        /// </summary>
        [Description("Нет подключения к службе приложений")]                                                                 Err210 = 210,
        /// <summary>
        /// Codes 210–214 have counterparts after 901 with other values: ApplicationNotConnected,
        /// TransportNotConnected, transport_service_disconnected and DataServiceNotConnected. A
        /// check for a lost service connection has to name both forms.
        /// </summary>
        [Description("Нет подключения к службе транспорта")]                                                                 Err211 = 211,
        [Description("Нет подключения к службе обработки данных")]                                                           Err212 = 212,
        [Description("Нет подключения к службе Web")]                                                                        Err213 = 213,
        [Description("Нет подключения к службе OPC")]                                                                        Err214 = 214,
        /// <summary>
        /// Err215 reports no connection to the LoRa server, while Err573_Lora_NoSetServer (value
        /// 574) says no LoRa server is configured. LoRaIsNotConnected after 901 is a third value.
        /// </summary>
        [Description("Нет подключения к серверу LoRa")]                                                                      Err215 = 215,
        [Description("")]                                                                                                    Err216 = 216,
        [Description("")]                                                                                                    Err217 = 217,
        /// <summary>
        /// Err218 and Err219 both deny access, but for different reasons: rights or license limits.
        /// A caller can tell which to show only from the value.
        /// </summary>
        [Description("Отказано в доступе из-за недостаточности прав")]                                                       Err218_ErrorMessageAccessRight = 218,
        [Description("Отказано в доступе из-за лицензионных ограничений")]                                                   Err219_ErrorMessageLicenseLimit = 219,
        /// <summary>
        /// Err220 reports an unknown kernel version, the only version code in this block apart from
        /// the driver and device versions at 16 and 261.
        /// </summary>
        [Description("Неизвестная версия ядра")]                                                                             Err220 = 220,
        /// <summary>
        /// Err221 says there is no task at all, while Err222 says a task exists but there is no
        /// data.
        /// </summary>
        [Description("Нет задания")]                                                                                         Err221 = 221,
        [Description("Нет данных")]                                                                                          Err222 = 222,
        [Description("Ошибка во внутренних структурах АСДВ")]                                                                Err223 = 223,
        /// <summary>
        /// Err224 and Err225 concern the device hardware: an unrecognized microcontroller type and
        /// a device that is not connected.
        /// </summary>
        [Description("Не опознан тип микроконтроллера")]                                                                     Err224 = 224,
        [Description("Устройство не подключено")]                                                                            Err225 = 225,
        /// <summary>
        /// Err226 reports that no acknowledgement came back, which differs from an explicit
        /// rejection such as Err97.
        /// </summary>
        [Description("Нет подтверждения")]                                                                                   Err226 = 226,
        /// <summary>
        /// Err227's text is an instruction to configure the device, not a description of a fault.
        /// Display code shows it as it stands.
        /// </summary>
        [Description("Выполните конфигурирование устройства")]                                                               Err227 = 227,
        [Description("Недостаточно памяти для загрузки всех драйверов")]                                                     Err228 = 228,
        /// <summary>
        /// Err229 reports a failed verification. Codes 231–238 that follow are rejections of a
        /// single read or write.
        /// </summary>
        [Description("Ошибка верификации")]                                                                                  Err229 = 229,

        [Description("")]                                                                                                    Err230 = 230,
        /// <summary>
        /// Err231 and Err237 are the same wrong-password case for writing and for reading. A
        /// password check covering both directions needs both values.
        /// </summary>
        [Description("Попытка записи с неверным паролем")]                                                                   Err231 = 231,
        /// <summary>
        /// Err232 rejects a parameter that was passed in. InvalidParameter, ErrorParams and
        /// ArgumentIsWrong after 901 are separate values.
        /// </summary>
        [Description("Передан недопустимый параметр")]                                                                       Err232 = 232,
        /// <summary>
        /// Err233 blocks changes to a factory parameter. Err416 and Err702 block changes to
        /// calibration constants at their own values.
        /// </summary>
        [Description("Попытка изменения заводского параметра")]                                                              Err233 = 233,
        /// <summary>
        /// Err234 rejects a wrong data length. ErrorBadDataSize and INCORRECT_DATA_SIZE after 901
        /// are separate values.
        /// </summary>
        [Description("Неверная длина данных")]                                                                               Err234 = 234,
        /// <summary>
        /// Err235 reports a locked interface. Elster has its own lock codes at 449 and 450.
        /// </summary>
        [Description("Интерфейс заблокирован")]                                                                              Err235 = 235,
        [Description("Запрашиваемых данных нет")]                                                                            Err236 = 236,
        [Description("Попытка чтения с неверным паролем")]                                                                   Err237 = 237,
        /// <summary>
        /// Err238 says a command cannot be executed, the last named write or read rejection before
        /// the empty slot at 239.
        /// </summary>
        [Description("Невозможно выполнить команду")]                                                                        Err238 = 238,
        [Description("")]                                                                                                    Err239 = 239,

        /// <summary>
        /// 240–246 cover paths, authorization, the database connection and user accounts.
        /// </summary>
        [Description("Путь не найден")]                                                                                      Err240_PathNotFound = 240,
        /// <summary>
        /// Err241 (authorization required), Err242 (wrong credentials) and Err243 (authorization
        /// error) are separate outcomes. AuthorizationRequired and Unauthorized after 901 are other
        /// values, while WrongLoginPassword is set equal to Err242.
        /// </summary>
        [Description("Требуется авторизация")]                                                                               Err241_NoAuthorization = 241,
        /// <summary>
        /// WrongLoginPassword after 901 is assigned this member's value, 242, so the two names
        /// compare equal. A switch cannot have case labels for both, since C# rejects duplicate
        /// case values.
        /// </summary>
        [Description("Учетные данные указаны неверно")]                                                                      Err242_BadAuthorization = 242,
        [Description("Ошибка авторизации")]                                                                                  Err243_ErrorAuthorization = 243,
        /// <summary>
        /// Err244_NoDbConnection and NoDbConnection after 901 have different values: 244 and an
        /// implicit value above 901. Testing one never matches the other.
        /// </summary>
        [Description("Отсутствует подключение к базе данных")]                                                                Err244_NoDbConnection = 244,
        /// <summary>
        /// Err245_UserDisabled reports a blocked user, and Err801 an unlocked one. UserDisabled and
        /// AccountLocked0 after 901 are separate values.
        /// </summary>
        [Description("Пользователь заблокирован")]                                                                           Err245_UserDisabled = 245,
        /// <summary>
        /// Err246 is a failure to create a user. AuthCreateDomainUser after 901 is another value.
        /// </summary>
        [Description("Не удалось создать пользователя")]                                                                     Err246_CreateUserError = 246,

        [Description("")]                                                                                                    Err247 = 247,
        [Description("")]                                                                                                    Err248 = 248,
        [Description("")]                                                                                                    Err249 = 249,
        /// <summary>
        /// Err250 reports that the table type could not be determined. Err251 that follows concerns
        /// the archive interval of that table.
        /// </summary>
        [Description("Не удалось определить тип таблицы")]                                                                   Err250_TableNotFound = 250,
        /// <summary>
        /// The archive interval has three failure values: undetermined (251), incorrect (256) and
        /// unsupported (257). They are listed in order 251, 256, 257 with other codes between.
        /// </summary>
        [Description("Не удалось определить архивный интервал")]                                                             Err251_TableSpanEmpty = 251,
        /// <summary>
        /// Err252 and Err253 split a bad device time into a wrong format and a time outside the
        /// allowed range. A time that parses but is out of range gets 253.
        /// </summary>
        [Description("Время прибора имеет некорректный формат")]                                                             Err252_EquipTimeInvalidFormat = 252,
        [Description("Время прибора находится вне допустимого диапазона")]                                                   Err253_EquipTimeOutOfRange = 253,
        /// <summary>
        /// Err254 reports data of a measuring point that cannot be converted. Errors about finding
        /// or accessing a measuring point sit at 652 and 653.
        /// </summary>
        [Description("Невозможно преобразовать данные точки учета")]                                                         Err254_MeasureSchemeDataError = 254,
        /// <summary>
        /// Err255 covers a wrong device time or task time while parsing a file, a time check that
        /// lies within the file-parser group.
        /// </summary>
        [Description("Некорректное время прибора или задания")]                                                              Err255_FileParser_BadTaskTime = 255,
        [Description("Некорректный архивный интервал")]                                                                      Err256_TableSpanIsBad = 256,
        [Description("Неподдерживаемый архивный интервал")]                                                                  Err257_TableSpanNotSupport = 257,
        /// <summary>
        /// Values 258 and 259 are not defined, and neither is 265 and the rest up to 269. Casting
        /// such an integer gives an unnamed enum value whose Description lookup finds no attribute.
        /// </summary>
        [Description("Нет такого параметра")]                                                                                Err260_ParametrIsAbsent = 260,
        /// <summary>
        /// Err260 says the parameter does not exist. Err261 says the device version is wrong, which
        /// can cause the first on devices of another version.
        /// </summary>
        [Description("Неверная версия прибора")]                                                                             Err261_WrongVersion = 261,
        /// <summary>
        /// Codes 262–264 concern the parent device: its data is absent or wrong, the device type in
        /// it is unknown, or the type in it does not match.
        /// </summary>
        [Description("Данные в головном устройстве отсутствуют либо некорректны")]                                           Err262_ParentNoDataOrWrong = 262,
        [Description("Неизвестный тип прибора в головном устройстве")]                                                       Err263_ParentUnknonEquipType = 263,
        /// <summary>
        /// Err264 differs from Err263 in that the type is known but does not match the one
        /// expected.
        /// </summary>
        [Description("Несовпадение типа прибора в головном устройстве")]                                                    Err264_ParentAnotherEquipType = 264,

        /// <summary>
        /// 270 is the general ModBus error. 271–277 are 270 plus the ModBus exception number, so
        /// exception 2 (illegal data address) maps to 272 and exception 6 maps to 276.
        /// </summary>
        [Description("Общая ошибка ModBus")]                                                                                 Err270_ModBus = 270,
        /// <summary>
        /// Codes 271 to 273 are ModBus exceptions 1 to 3. RespNotModbus and InvalidModBusReqViaLoRa
        /// after 901 are separate values and do not follow the 270-plus pattern.
        /// </summary>
        [Description("Недопустимый(неподдерживаемый) номер функции ModBus")]                                                 Err271_ModBus_ILLEGAL_FUNCTION = 271,
        [Description("Недопустимый(неверный) номер регистра ModBus")]                                                        Err272_ModBus_ILLEGAL_DATA_ADDRESS = 272,
        [Description("Недопустимое значение в поле данных ModBus")]                                                          Err273_ModBus_ILLEGAL_DATA_VALUE = 273,
        /// <summary>
        /// 274–277 have only numeric descriptions ("error 4" to "error 7"), matching the 270 +
        /// exception offset.
        /// </summary>
        [Description("Ошибка 4 ModBus")]                                                                                     Err274_ModBus = 274,
        [Description("Ошибка 5 ModBus")]                                                                                     Err275_ModBus = 275,
        [Description("Ошибка 6 ModBus")]                                                                                     Err276_ModBus = 276,
        /// <summary>
        /// Only 270 to 277 are defined here. Adding an exception number above 7 to 270 lands
        /// outside the block: 8 gives 278, a value no member has.
        /// </summary>
        [Description("Ошибка 7 ModBus")]                                                                                     Err277_ModBus = 277,

        /// <summary>
        /// 280–284 belong to report building, with the period, data, archive and device checks.
        /// </summary>
        [Description("Не заданы настройки прибора")]                                                                         Err280_Report_NoEquipSettings = 280,
        /// <summary>
        /// Err281 and Err282 separate a period outside the allowed range from a valid period with
        /// no data in it.
        /// </summary>
        [Description("Указанный период находится вне допустимого диапазона")]                                                Err281_Report_OutOfRange = 281,
        [Description("Отсутствуют данные за указанный период")]                                                              Err282_Report_NoDataByRange = 282,
        /// <summary>
        /// Err283 rejects an archive type for reports. Err284 says the device itself could not be
        /// determined.
        /// </summary>
        [Description("Тип архива не поддерживается")]                                                                        Err283_Report_NoArchive = 283,
        [Description("Не удалось определить прибор")]                                                                        Err284_Report_NoEquip = 284,

        /// <summary>
        /// 290–294 cover parameter conversion of units, data types and function numbers.
        /// </summary>
        [Description("Неизвестная единица измерения")]                                                                       Err290_ParamUnknownMeasureUnit = 290,
        /// <summary>
        /// Codes 290 and 291 deal with measurement units: unknown, or not convertible. After 901,
        /// UnknownMeasureUnit, ErrorUnknownMeasureUnit and MEASURE_UNIT_NOT_FOUND are other values,
        /// not aliases of 290.
        /// </summary>
        [Description("Ошибка приведения единиц измерения")]                                                                  Err291_ParamInvalidConvertMeasureUnit = 291,
        [Description("Неизвестный тип данных")]                                                                              Err292_ParamUnknownDataType = 292,
        /// <summary>
        /// Codes 292 and 293 repeat the unit split for data types: an unknown type, and a cast that
        /// fails.
        /// </summary>
        [Description("Ошибка приведения типа")]                                                                              Err293_ParamInvalidCastDataType = 293,
        /// <summary>
        /// Err294 rejects a function number. reqParamFunctionNumberIsIncorrect after 901 is a
        /// separate value.
        /// </summary>
        [Description("Неизвестный номер функции")]                                                                           Err294_ParamInvalidFunctionNumber = 294,

        /// <summary>
        /// 300 and 301 signal that a device or object belongs to another server instance, not that
        /// data is malformed.
        /// </summary>
        [Description("Прибор принадлежит другому экземпляру сервера")]                                                       Err300_FileParser_EquipOtherSystemNode = 300,
        /// <summary>
        /// Err300 covers a device and Err301 any other object owned by another server instance.
        /// EquipOwnedByAnotherServerInstance after 901 has its own value.
        /// </summary>
        [Description("Объект принадлежит другому экземпляру сервера")]                                                       Err301_SystemMessageObjectOtherSystemNode = 301,

        /// <summary>
        /// Writing a value fails at 310 (writing not supported), 311 (no value given) and 312 (bad
        /// value format). ValueWriteIsEmpty, ValueWriteIsNull and WriteCodeNotSupported after 901
        /// are separate values.
        /// </summary>
        [Description("Запись параметра не поддерживается")]                                                                  Err310_WriteValueIsNotSupported = 310,
        [Description("Не указано значение для записи")]                                                                      Err311_WriteValueIsEmpty = 311,
        /// <summary>
        /// Err312 applies once a value is present but badly formed. Err311 applies when no value
        /// was given at all.
        /// </summary>
        [Description("Ошибка формата значения для записи")]                                                                  Err312_WriteValueIsBadFormat = 312,

        /// <summary>
        /// 320–323 validate the serial port settings: unset versus invalid port number, and unset
        /// versus invalid speed.
        /// </summary>
        [Description("Не указан COM-порт")]                                                                                  Err320_UnknownSerialPortNumber = 320,
        [Description("Неверно указан COM-порт")]                                                                             Err321_BadSerialPortNumber = 321,
        [Description("Не указана скорость COM-порта")]                                                                       Err322_UnknownSerialPortSpeed = 322,
        [Description("Неверно указана скорость COM-порта")]                                                                  Err323_BadSerialPortSpeed = 323,

        /// <summary>
        /// Codes 330–335 and 338 concern schemes: type, loading, channel, parameter, measured
        /// parameter, support and system. A scheme check has to list the values it handles.
        /// </summary>
        [Description("Не удалось определить тип схемы")]                                                                     Err330_UnknownSchemeType = 330,
        [Description("Не удалось загрузить схему или ее описание")]                                                          Err331_SchemeErrorOnLoad = 331,
        [Description("Не удалось определить канал схемы")]                                                                   Err332_UnknownSchemeChannel = 332,
        [Description("Не удалось определить параметр схемы")]                                                                Err333_UnknownSchemeParam = 333,
        [Description("Не удалось определить связанный измеряемый параметр")]                                                 Err334_UnknownMeasureParam = 334,
        [Description("Тип схемы не поддерживается")]                                                                         Err335_NotSupportedSchemeType = 335,
        /// <summary>
        /// Err336 repeats the text of Err160. Listing the code with the text helps the user tell
        /// which check rejected the device type.
        /// </summary>
        [Description("Тип прибора не поддерживается")]                                                                       Err336_NotSupportedEquipType = 336,
        [Description("Некорректная метка времени")]                                                                          Err337_BadTimeStamp = 337,
        [Description("Не удалось определить систему схемы")]                                                                 Err338_UnknownSchemeSystemType = 338,
        /// <summary>
        /// Err339 reports duplicated devices. DuplicateEquipSerialNumber and EquipError_DuplicateSN
        /// after 901 are separate values.
        /// </summary>
        [Description("Дублирование приборов")]                                                                               Err339_DuplicationEquips = 339,
        /// <summary>
        /// Err340 joins the file-parser codes with an unknown adapter file type, far from the
        /// 181–199 group.
        /// </summary>
        [Description("Неизвестный тип файла адаптера")]                                                                      Err340_FileParser_UnknownFileAdapterType = 340,

        /// <summary>
        /// 350–359 are reserved for the TEM protocol. Only 350–353 have text.
        /// </summary>
        [Description("Общая ошибка протокола ТЭМ")]                                                                          Err350_Tem_Common = 350,
        /// <summary>
        /// Err350 is the general TEM protocol error. Err351 reports an unknown stage, and
        /// TemTesmart_UnexpectedStage after 901 is another value.
        /// </summary>
        [Description("Неизвестная стадия")]                                                                                  Err351_Tem_UnknownStage = 351,
        /// <summary>
        /// Err352, Err402 and Err409 share the text about a date that cannot be parsed. Each
        /// belongs to a different protocol block, so the number shows which protocol failed.
        /// </summary>
        [Description("Невозможно разобрать пришедшую дату")]                                                                 Err352_Tem_WrongDate = 352,
        /// <summary>
        /// Err353, Err391, Err403 and Err720 share the text about a function code in the reply that
        /// differs from the request. Their block decides which protocol raised them.
        /// </summary>
        [Description("Несоответствие кода функции в ответе коду функции из запроса")]                                        Err353_Tem_FunctionsMismatch = 353,
        [Description("")]                                                                                                    Err354_Tem = 354,
        [Description("")]                                                                                                    Err355_Tem = 355,
        [Description("")]                                                                                                    Err356_Tem = 356,
        [Description("")]                                                                                                    Err357_Tem = 357,
        [Description("")]                                                                                                    Err358_Tem = 358,
        [Description("")]                                                                                                    Err359_Tem = 359,

        /// <summary>
        /// The Mayak block starts at 360 with a success code. Both 360 and 371 read "done", so two
        /// distinct codes share one success description.
        /// </summary>
        [Description("Выполнено")]                                                                                           Err360_Mayak_OK = 360,
        /// <summary>
        /// Err361 to Err363 cover an unknown command, bad data format or count, and nothing found.
        /// A caller that needs only the success code tests 360.
        /// </summary>
        [Description("Неизвестная команда")]                                                                                 Err361_Mayak_UNK_CMD = 361,
        [Description("Ошибка в формате или количестве передаваемых данных")]                                                 Err362_Mayak_ERR_PRM = 362,
        [Description("Не найдено")]                                                                                          Err363_Mayak_NOT_FND = 363,
        /// <summary>
        /// Err364 combines a wrong password with an absent hardware jumper in one text. Err370 says
        /// the jumper is required for the operation.
        /// </summary>
        [Description("Ошибка пароля или не установлена аппаратная перемычка")]                                               Err364_Mayak_ERR_PSW = 364,
        [Description("Прочее")]                                                                                              Err365_Mayak_OTHERS = 365,
        [Description("Время уже корректируется")]                                                                            Err366_Mayak_ERR_TIMEOUT = 366,
        /// <summary>
        /// The five-minute limit for correcting time exists only in Err367's text. No value here
        /// carries that number.
        /// </summary>
        [Description("Коррекция невозможна, разница более 5 минут")]                                                        Err367_Mayak_ERR_CRCT = 367,
        [Description("Ошибка длины")]                                                                                        Err368_Mayak_ERR_LEN = 368,
        [Description("Ошибка параметров в команде. Параметры не соответствуют данному прибору или ошибочные")]                Err369_Mayak_ERR_PRM1 = 369,
        [Description("Для данной операции необходима аппаратная перемычка")]                                                 Err370_Mayak_ERR_pin_INIT = 370,
        [Description("Выполнено")]                                                                                           Err371_Mayak_PROHIBITED = 371,
        /// <summary>
        /// Codes 372 to 374 describe a device that is restarting, waiting or busy, states that can
        /// change on their own, unlike the rejections at 361–369.
        /// </summary>
        [Description("Прибор перезагружается")]                                                                              Err372_Mayak_METR_RELOAD = 372,
        [Description("Прибор ожидает")]                                                                                      Err373_Mayak_METER_WAIT_TIMEOUT = 373,
        [Description("Прибор занят")]                                                                                        Err374_Mayak_METER_BUSY = 374,
        /// <summary>
        /// Err375 reports a modem error from this protocol. The modem codes at 58–62 and 850–852
        /// are separate values.
        /// </summary>
        [Description("Ошибка модема")]                                                                                       Err375_Mayak_ERR_MODEM = 375,
        /// <summary>
        /// Err376 says an informational message came back, so not every value in this block is an
        /// error.
        /// </summary>
        [Description("Информационное сообщение")]                                                                            Err376_Mayak_ANSWER_INF = 376,

        /// <summary>
        /// 380 is the general TMK error. 381–386 follow the same offset pattern as the ModBus
        /// block, 380 plus the exception number: 381 illegal function, 382 illegal address, 383
        /// illegal value, 384 device failure, 385 acknowledge, 386 busy.
        /// </summary>
        [Description("Общая ошибка TMK")]                                                                                    Err380_TMKN_COMMON = 380,
        /// <summary>
        /// Err381 to Err383 mean the same as ModBus 271–273 (function, address, data value) but
        /// have other values, so a check for ModBus codes does not catch them.
        /// </summary>
        [Description("Функция в принятом сообщении не поддерживается")]                                                      Err381_TMKN_ILLEGAL_FUNCTION = 381,
        [Description("Адрес является недопустимым")]                                                                         Err382_TMKN_ILLEGAL_DATA_ADDRESS = 382,
        [Description("Значения в поле данных недопустимы")]                                                                  Err383_TMKN_ILLEGAL_DATA_VALUE = 383,
        /// <summary>
        /// The text of Err384 ends with a space after the period, so an exact string comparison
        /// against it has to include that space.
        /// </summary>
        [Description("ТМК не может ответить на запрос или произошла авария. ")]                                              Err384_TMKN_FAILURE_IN_ASSOCIATED_DEVICE = 384,
        /// <summary>
        /// Err385 and Err386 say a long operation is under way. The text of 386 asks for the
        /// request to be repeated later, so neither is a final rejection.
        /// </summary>
        [Description("ТМК принял запрос и начал выполнять долговременную операцию")]                                         Err385_TMKN_ACKNOWLEDGE = 385,
        /// <summary>
        /// The Description argument is built from two string literals joined with +. That is still
        /// a compile-time constant, as an attribute argument requires.
        /// </summary>
        [Description("Сообщение было принято без ошибок, но ТМК в данный момент выполняет долговременную операцию. " +
                     "Запрос необходимо ретранслировать позднее")]                                                           Err386_TMKN_BUSY_REJECTED_MESSAGE = 386,
        /// <summary>
        /// Err387 and Err388 concern parameter size: not given at all, or a variable smaller than
        /// needed.
        /// </summary>
        [Description("Размер параметра не указан")]                                                                          Err387_TMKN_UNKNOWN_PARAM_SIZE = 387,
        [Description("Размер переменной меньше необходимой")]                                                                Err388_TMKN_INVALID_PARAM_SIZE = 388,
        /// <summary>
        /// Err389 and Err411 share the text about an archive type that is not described. The block
        /// tells apart the protocol that raised it.
        /// </summary>
        [Description("Тип архива не описан")]                                                                                Err389_TMKN_INVALID_ARCHIVE_TYPE = 389,
        /// <summary>
        /// Err390 says the date could not be read. That is not the same as the parse failures at
        /// 352, 402 and 409, where a date arrived but could not be parsed.
        /// </summary>
        [Description("Дата не прочитана")]                                                                                   Err390_TMKN_DATETIME_NOT_READ = 390,
        [Description("Несоответствие кода функции в ответе коду функции из запроса")]                                        Err391_TMKN_FUNCTIONS_MISMATCH = 391,

        /// <summary>
        /// 399 stands alone between the TMK and SA94 blocks.
        /// </summary>
        [Description("Доступ запрещен")]                                                                                     Err399_ADI = 399,

        /// <summary>
        /// 400–406 are the SA94 protocol codes. 406 has no text.
        /// </summary>
        [Description("Общая ошибка протокола SA94")]                                                                         Err400_SA94_Common = 400,
        /// <summary>
        /// Err401 says a device model lacks extended statistics, a feature gap of the model rather
        /// than an exchange error.
        /// </summary>
        [Description("Данная модель не содержит расширенную статистику")]                                                    Err401_SA94_LackOfxtendedStatistics = 401,
        [Description("Невозможно разобрать пришедшую дату")]                                                                 Err402_SA94_WrongDate = 402,
        [Description("Несоответствие кода функции в ответе коду функции из запроса")]                                        Err403_SA94_FunctionsMismatch = 403,
        /// <summary>
        /// Err404 and Err405 report model and content limits: a single-channel model, and archives
        /// with no data.
        /// </summary>
        [Description("Данная модель одноканальная")]                                                                         Err404_SA94_SingleChannel = 404,
        [Description("Архив прибора не содержит данных")]                                                                    Err405_SA94_EmptyArchives = 405,
        [Description("")]                                                                                                    Err406_SA94 = 406,

        /// <summary>
        /// 407–413 are Kamstrup codes. 414 is not defined.
        /// </summary>
        [Description("Общая ошибка Kamstrup")]                                                                               Err407_Kamstrup_Common = 407,
        /// <summary>
        /// Err408 reports that a nonexistent register ID was used in the request.
        /// </summary>
        [Description("Использован несуществующий Register ID")]                                                              Err408_Kamstrup_NonexistentRegister = 408,
        [Description("Невозможно разобрать пришедшую дату")]                                                                 Err409_Kamstrup_WrongDate = 409,
        /// <summary>
        /// Err410's text is a shorter form of the mismatch text in 353 and 403, so a text match on
        /// the longer wording misses it.
        /// </summary>
        [Description("Несоответствие функций")]                                                                              Err410_Kamstrup_MismatchOfFunctions = 410,
        [Description("Тип архива не описан")]                                                                                Err411_Kamstrup_InvalidArchiveType = 411,
        /// <summary>
        /// Err412 is raised because the driver itself asked for a date outside the range, so the
        /// request, not the device, is at the root.
        /// </summary>
        [Description("Драйвером запрошена дата вне диапазона")]                                                              Err412_Kamstrup_DriverDateOutOfRange = 412,
        /// <summary>
        /// Err413 covers data that does not match by index or by separator, an error inside the
        /// parsed reply.
        /// </summary>
        [Description("Несоответствие данных по индексу или по разделителю")]                                                 Err413_Kamstrup_MismatchOfData = 413,

        /// <summary>
        /// The Karat block starts at 415. Codes 702–706 are a separate Karat Compact range that
        /// reuses two of these descriptions.
        /// </summary>
        [Description("Попытка конфигурирования прибора в рабочем режиме")]                                                    Err415_Karat_ConfigInWorkingMode = 415,
        /// <summary>
        /// Err415 and Err418 block changes while the device is in working mode: configuring it, and
        /// writing to external FLASH with a wrong password.
        /// </summary>
        [Description("Попытка изменения калибровочных констант")]                                                            Err416_Karat_EditCalibrationConstant = 416,
        [Description("Количество переданных для записи байт меньше ожидаемых")]                                              Err417_Karat_BytesToWriteLessExpected = 417,
        [Description("Попытка записи во внешнюю FLASH память в рабочем режиме при неверном пароле")]                          Err418_Karat_WriteInFlashWorkingMode = 418,
        /// <summary>
        /// Err419 rejects writing an index for common parameters.
        /// </summary>
        [Description("Запись индекса для общих параметров невозможна")]                                                      Err419_Karat_WriteIndexCommonParams = 419,
        /// <summary>
        /// Codes 420–422 reject unknown settings of an archive record: parameter type, averaging
        /// method and byte order of floats.
        /// </summary>
        [Description("Неизвестный тип параметра архивной записи")]                                                           Err420_Karat_UnknownParamType = 420,
        [Description("Неизвестный способ сложения значений параметра в архив")]                                              Err421_Karat_UnknownAverageType = 421,
        [Description("Неизвестный порядок следования байт в числах типа float")]                                             Err422_Karat_UnknownFloatBytesOrderType = 422,

        /// <summary>
        /// 430–438 are MKTS codes. 436 is not defined.
        /// </summary>
        [Description("Несоответствие признака ответа от подчиненного узла")]                                                Err430_MKTS_MasterSlaveMismatch = 430,
        /// <summary>
        /// Err431 covers both an unknown command and one forbidden by hardware, so the value alone
        /// does not say which.
        /// </summary>
        [Description("Команда неизвестна либо ее выполнение запрещено аппаратно")]                                           Err431_MKTS_UnknownCommand = 431,
        [Description("Недопустимый параметр команды")]                                                                       Err432_MKTS_InvalidCommandParam = 432,
        /// <summary>
        /// Codes 433–435 reject lengths: the request, the requested reply, and request data too
        /// large for the target buffer.
        /// </summary>
        [Description("Слишком большая длина запроса")]                                                                       Err433_MKTS_InvalidRequestLength = 433,
        [Description("Слишком большая длина запрошенного ответа")]                                                           Err434_MKTS_InvalidResponseLength = 434,
        [Description("Слишком большая длина данных запроса. Данные не помещаются в буфер назначения")]                       Err435_MKTS_InvalidRequestDataLength = 435,
        /// <summary>
        /// Err437 reports an operation that finished with an error, the general outcome code of
        /// this block.
        /// </summary>
        [Description("Операция завершена с ошибкой")]                                                                        Err437_MKTS_OperationError = 437,
        /// <summary>
        /// This is the same text as 475 in the KM5 block, with a different code, so the code and
        /// not the text tells the protocols apart.
        /// </summary>
        [Description("Длина ответа не кратна 8")]                                                                            Err438_MKTS_ResponseLengthNotMultipleOfEight = 438,

        /// <summary>
        /// 439–455 are Elster codes, 456 is TSV, and 457–469 are not defined.
        /// </summary>
        [Description("Не получена структура архивной записи")]                                                               Err439_Elster_ArchiveStructureMismatch = 439,
        /// <summary>
        /// The text of Err440 has two spaces between its words, so an exact string match written
        /// with one space does not find it.
        /// </summary>
        [Description("Неверный  адрес")]                                                                                     Err440_Elster_IncorrectAddress = 440,
        [Description("Неверный тип кода в адресе")]                                                                          Err441_Elster_IncorrectAddressCode = 441,
        /// <summary>
        /// Codes 441–443 each reject one part of an address: the code type, the object number and
        /// the attribute.
        /// </summary>
        [Description("Неверный номер объекта в адресе")]                                                                     Err442_Elster_IncorrectNumberOfAddressObject = 442,
        [Description("Неверный атрибут в адресе")]                                                                           Err443_Elster_IncorrectAttribute = 443,
        [Description("Отсутствует атрибут для данного параметра")]                                                           Err444_Elster_AttributeMismatch = 444,
        /// <summary>
        /// Err445 rejects a value outside the allowed limits, and Err446 a value that cannot be
        /// written at all.
        /// </summary>
        [Description("Значение вне допустимых границ")]                                                                      Err445_Elster_ValueOutOfLimits = 445,
        [Description("Значение не может быть записано")]                                                                     Err446_Elster_WritingFailure = 446,
        [Description("Некорректный ввод")]                                                                                   Err447_Elster_IncorrectInput = 447,
        /// <summary>
        /// Err448 is a wrong combination for opening a lock. Codes 449 and 450 are reads and writes
        /// refused because the lock is not open.
        /// </summary>
        [Description("Неверная комбинация (числовой код для открытия замка)")]                                               Err448_Elster_IncorrectPassword = 448,
        [Description("Невозможно прочитать значение, потому что соответствующий замок не открыт")]                           Err449_Elster_LockedReading = 449,
        [Description("Невозможно записать значение, потому что соответствующий замок не открыт")]                            Err450_Elster_LockedWriting = 450,
        [Description("Действие не разрешено")]                                                                               Err451_Elster_ForbiddenFunction = 451,
        /// <summary>
        /// Err452 rejects an archive number, and Err453 says the requested record was not found.
        /// </summary>
        [Description("Неверный номер архива")]                                                                               Err452_Elster_IncorrectArchiveNumber = 452,
        [Description("Запрашиваемая запись не найдена")]                                                                     Err453_Elster_RequiredRecordIsNotFound = 453,
        [Description("Недопустимый формат ввода (синтаксическая ошибка)")]                                                   Err454_Elster_IncorrectInputFormat = 454,
        /// <summary>
        /// Err455 reports that an archive record's header does not match the values received.
        /// </summary>
        [Description("Заголовок архивной записи не соответствует полученным значениям")]                                     Err455_Elster_ArchiveFieldsAndValuesMismatch = 455,
        /// <summary>
        /// Err456 uses the TSV prefix inside the Elster range. It reports a parameter absent from
        /// the device's configured setup.
        /// </summary>
        [Description("Запрашиваемый параметр отсутствует в настроенной конфигурации прибора")]                                Err456_TSV_ParamInConfigMismatch = 456,

        /// <summary>
        /// 470–474 are Vist codes. 475–484 are KM5 codes, continuing without a gap.
        /// </summary>
        [Description("Неизвестная команда")]                                                                                 Err470_Vist_UnknownCmd = 470,
        /// <summary>
        /// Codes 470 to 474 have five names after 901 with similar suffixes: VIST_CMD, VIST_NPAR,
        /// VIST_PARAM, VIST_PWD and VIST_UNKNOWN. Those take values above 901 and never equal these
        /// codes.
        /// </summary>
        [Description("Неверное число дополнительных параметров команды")]                                                    Err471_Vist_CountPar = 471,
        [Description("Неверное значение дополнительного параметра")]                                                         Err472_Vist_WrongParam = 472,
        [Description("Неверный пароль")]                                                                                     Err473_Vist_UnknownPswrd = 473,
        [Description("Ошибка")]                                                                                              Err474_Vist_Error = 474,
        [Description("Длина ответа не кратна 8")]                                                                            Err475_KM5_ResponseLengthNotMultipleOfEight = 475,
        /// <summary>
        /// Err476 and Err489 share the text about a reply command that differs from the request,
        /// one for each protocol.
        /// </summary>
        [Description("Несоответствие запрошенной и ответной команды")]                                                       Err476_KM5_ResponseCommandMismatch = 476,
        /// <summary>
        /// Err477 and Err478 reject a command or its parameter. Teross repeats the same pair at 485
        /// and 486 without naming the PC in the text.
        /// </summary>
        [Description("Ошибочный параметр команды IBM PC")]                                                                   Err477_KM5_InvalidCommandParam = 477,
        [Description("Ошибочная команда IBM PC")]                                                                            Err478_KM5_InvalidCommand = 478,
        /// <summary>
        /// Err479 reports that device resources are busy for a while, like Err487, so both may be
        /// worth a retry where a hard error would not.
        /// </summary>
        [Description("Временная занятость запрашиваемых ресурсов")]                                                          Err479_KM5_DeviceResourcesBusy = 479,
        /// <summary>
        /// Codes 480–484 report read and write errors of the device's own memory and clock parts
        /// named in the texts.
        /// </summary>
        [Description("Ошибка чтения из ППС")]                                                                                Err480_KM5_PPSReading = 480,
        [Description("Ошибка чтения из RTC")]                                                                                Err481_KM5_RTCReading = 481,
        [Description("Ошибка записи из RTC")]                                                                                Err482_KM5_RTCWriting = 482,
        [Description("Ошибка чтения из EEPROM")]                                                                             Err483_KM5_EEPROMReading = 483,
        [Description("Ошибка записи из EEPROM")]                                                                             Err484_KM5_EEPROMWriting = 484,

        /// <summary>
        /// 485–489 are Teross codes. Teross archive codes continue separately at 712–713.
        /// </summary>
        [Description("Ошибочный параметр команды")]                                                                          Err485_Teross_InvalidCommandParam = 485,
        [Description("Ошибочная команда")]                                                                                   Err486_Teross_InvalidCommand = 486,
        [Description("Ресурс занят")]                                                                                        Err487_Teross_DeviceResourcesBusy = 487,
        /// <summary>
        /// Err488 reports an exchange failure in this protocol's block, separate from the general
        /// exchange codes 37–41.
        /// </summary>
        [Description("Сбой обмена")]                                                                                         Err488_Teross_ReadingError = 488,
        [Description("Несоответствие запрошенной и ответной команды")]                                                       Err489_Teross_ResponseCommandMismatch = 489,

        /// <summary>
        /// Magika has only two codes: a wrong serial number and a wrong reply.
        /// </summary>
        [Description("Неверный серийный номер прибора")]                                                                     Err490_Magika_IncorrectSerialNumber = 490,
        [Description("Неверный ответ прибора")]                                                                              Err491_Magika_IncorrectResponse = 491,

        /// <summary>
        /// Err492 and Err493 are IrvisRS4 codes: a parameter absent in this device version, and a
        /// password that is too long.
        /// </summary>
        [Description("Отсутствие параметра для данной версии прибора")]                                                      Err492_IrvisRS4_ParameterIsAbsent = 492,
        [Description("Превышено количество символов в пароле")]                                                             Err493_IrvisRS4_PasswordSymbolsLimit = 493,

        /// <summary>
        /// Codes 494–496 are VKT7 codes for a value out of range, an emergency on the parameter,
        /// and an element absent from the calculation scheme.
        /// </summary>
        [Description("Значение параметра находится вне диапазона")]                                                          Err494_VKT7_ParameterOutOfRange = 494,
        [Description("У данного параметра есть нештатная ситуация")]                                                         Err495_VKT7_ParameterEmergency = 495,
        [Description("Элемент отсутствует в расчетной схеме")]                                                               Err496_VKT7_ParameterIsAbsentInScheme = 496,

        /// <summary>
        /// 500–502 are e-mail sending codes. 503–504 are licensing codes, placed between the e-mail
        /// and Pulsar blocks.
        /// </summary>
        [Description("Не удалось отправить Email")]                                                                          Err500_SendEmail = 500,
        /// <summary>
        /// Err500 is the general e-mail send failure. Err501 (no SMTP connection) and Err502 (bad
        /// sender or recipient) narrow it. ERROR_SMTP and ERROR_CONNECT_SMTP after 901 are other
        /// values.
        /// </summary>
        [Description("Нет подключения к SMTP-серверу")]                                                                      Err501_SendEmail_NoSmtpConnected = 501,
        [Description("Email отправителя или получателя указан неверно")]                                                    Err502_SendEmail_SenderOrRecipientNotAccepted = 502,

        /// <summary>
        /// Err503 and Err504 concern license activation: no computer identifier, and a server that
        /// is not a license server.
        /// </summary>
        [Description("Невозможно выполнить активацию лицензии из-за отсутствия идентификатора компьютера")]                  Err503_ActivationNoMachineId = 503,
        [Description("Невозможно выполнить операцию, так как сервер не является сервером лицензий")]                         Err504_NotLicenseServer = 504,

        /// <summary>
        /// 505–512 are Pulsar codes. 511 has no Pulsar prefix in its name but sits inside this
        /// block.
        /// </summary>
        [Description("Отсутствует запрашиваемый код функции")]                                                               Err505_Pulsar_FunctinonCodeIsAbsent = 505,
        [Description("Ошибка в битовой маске запроса")]                                                                      Err506_Pulsar_RequestBitMask = 506,
        [Description("Ошибочная длина запроса")]                                                                             Err507_Pulsar_RequestLength = 507,
        [Description("Отсутствует параметр")]                                                                                Err508_Pulsar_ParameterIsAbsent = 508,
        /// <summary>
        /// Err509 says writing is locked until authorization. It is not the same value as Err241,
        /// which asks for login to the server.
        /// </summary>
        [Description("Запись заблокирована, требуется авторизация")]                                                         Err509_Pulsar_AuthorizationRequired = 509,
        [Description("Записываемое значение (параметр) находится вне заданного диапазона")]                                  Err510_Pulsar_ParameterOutOfRange = 510,
        /// <summary>
        /// Err511 has no Pulsar prefix in its name but is counted among the Pulsar codes 505–512.
        /// </summary>
        [Description("Отсутствует запрашиваемый тип архива")]                                                                Err511_ArchiveTypeIsAbsent = 511,
        /// <summary>
        /// Err512 limits the number of archive values per packet, so a larger request has to be
        /// split across several packets.
        /// </summary>
        [Description("Превышение максимального количества архивных значений за один пакет")]                                 Err512_Pulsar_ArchiveRecordsLimit = 512,

        /// <summary>
        /// 520–525 extend e-mail sending with content and recipient checks.
        /// </summary>
        [Description("Не найден контент")]                                                                                   Err520_SendEmail_ContentNotExist = 520,
        [Description("Неизвестный тип контента")]                                                                            Err521_SendEmail_ContentUnknownType = 521,
        [Description("Превышен допустимый размер контента")]                                                                 Err522_SendEmail_ContentSizeLimit = 522,
        /// <summary>
        /// Codes 523–525 check the recipient: unknown, no e-mail address set, and a malformed
        /// address.
        /// </summary>
        [Description("Неизвестный получатель")]                                                                              Err523_SendEmail_RecipientNotFound = 523,
        [Description("Не задан Email получателя")]                                                                           Err524_SendEmail_RecipientNoEmail = 524,
        [Description("Ошибочный Email получателя")]                                                                          Err525_SendEmail_RecipientBadEmail = 525,

        /// <summary>
        /// 530–538 concern the loader and the platform or adapter identification. 540 is SMS.
        /// </summary>
        [Description("Нет связи с загрузчиком. Проверьте соединительный кабель и установку режима адаптера")]                Err530 = 530,
        /// <summary>
        /// Err531 and Err532 separate a platform identifier that could not be obtained from one
        /// that was obtained but could not be deciphered.
        /// </summary>
        [Description("Не удалось получить идентификатор платформы")]                                                         Err531 = 531,
        [Description("Не удалось расшифровать идентификатор платформы")]                                                     Err532 = 532,
        /// <summary>
        /// Err533 and Err535 cover versions: the loader's, and the current software's.
        /// </summary>
        [Description("Не удалось определить версию загрузчика")]                                                             Err533 = 533,
        /// <summary>
        /// Err534 reports corrupted data in the device's EEPROM.
        /// </summary>
        [Description("Данные в EEPROM устройства разрушены")]                                                                Err534 = 534,
        [Description("Не удалось получить текущую версию ПО")]                                                               Err535 = 535,
        /// <summary>
        /// Err536 and Err538 reject device type and adapter type. Err537 says the adapter type
        /// could not be determined at all.
        /// </summary>
        [Description("Неподдерживаемый тип прибора")]                                                                        Err536 = 536,
        [Description("Не удалось определить тип адаптера")]                                                                  Err537 = 537,
        [Description("Неподдерживаемый тип адаптера")]                                                                       Err538 = 538,
        [Description("")]                                                                                                    Err539 = 539,
        /// <summary>
        /// Err540 reports an SMS that was not sent, the only SMS code in the enum.
        /// </summary>
        [Description("СМС сообщение не отправлено")]                                                                         Err540 = 540,

        /// <summary>
        /// 550–554 are certificate and report-signing codes.
        /// </summary>
        [Description("Нет корневого сертификата")]                                                                           Err550 = 550,
        [Description("Невозможно создать корневой сертификат")]                                                              Err551 = 551,
        [Description("Невозможно создать пользовательский сертификат")]                                                      Err552 = 552,
        [Description("Невозможно подписать отчет")]                                                                          Err553 = 553,
        [Description("Пользовательский сертификат не найден")]                                                               Err554 = 554,

        /// <summary>
        /// For 560–565 the description is the member's own suffix, not Russian text.
        /// </summary>
        [Description("ServiceException_None")]                                                                               Err560_ServiceException_None = 560,
        /// <summary>
        /// Codes 560–565 carry their own names as texts. The Xpo names after 901 take other values
        /// and are not tied to these.
        /// </summary>
        [Description("ServiceException_Unknown")]                                                                            Err561_ServiceException_Unknown = 561,
        [Description("ServiceException_Schema")]                                                                             Err562_ServiceException_Schema = 562,
        [Description("ServiceException_NotSupported")]                                                                       Err563_ServiceException_NotSupported = 563,
        [Description("ServiceException_Locking")]                                                                            Err564_ServiceException_Locking = 564,
        [Description("ServiceException_ObjectLayerSecurity")]                                                                Err565_ServiceException_ObjectLayerSecurity= 565,

        /// <summary>
        /// 570–572 reuse the description of 560. Their display text says nothing about LoRa
        /// content.
        /// </summary>
        [Description("ServiceException_None")]                                                                               Err570_Lora_ContentSkip = 570,
        [Description("ServiceException_None")]                                                                               Err571_Lora_ContentBadFormat = 571,
        [Description("ServiceException_None")]                                                                               Err572_Lora_DownlinkContentSkip = 572,
        /// <summary>
        /// Err573_Lora_PollDataOff reports a state, not a failure: collection is switched off, so
        /// data is not stored.
        /// </summary>
        [Description("Сбор выключен, данные не сохраняются")]                                                                Err573_Lora_PollDataOff = 573,
        /// <summary>
        /// The numeric value of this member is 574 and differs from the 573 in its name. Stored and
        /// compared data sees 574.
        /// </summary>
        [Description("Не задан Lora server")]                                                                                Err573_Lora_NoSetServer = 574,

        /// <summary>
        /// 580–588 are HTTP codes. The member names carry the HTTP status (400, 401, 404, 405,
        /// 500), but the enum values are 582–586, not the status numbers.
        /// </summary>
        [Description("Ошибка подключения к серверу")]                                                                        Err580_Http_ConnectFail = 580,
        [Description("Ошибка отправки запроса")]                                                                             Err581_Http_RequestFail = 581,
        /// <summary>
        /// An HTTP 404 reply corresponds to Err584_Http_404_NotFound, value 584. HTTP statuses such
        /// as 403 have no member here, and 587's text covers an unexpected reply status.
        /// </summary>
        [Description("Некорректные параметры запроса")]                                                                       Err582_Http_400_BadRequest = 582,
        [Description("Учетные данные не действительны")]                                                                     Err583_Http_401_PermissionDenied = 583,
        [Description("Запрашиваемый ресурс не найден")]                                                                       Err584_Http_404_NotFound = 584,
        [Description("Запрашиваемый ресурс не доступен")]                                                                    Err585_Http_405_NotAllowed = 585,
        [Description("Ошибка на удаленном сервере")]                                                                          Err586_Http_500_InternalServerError = 586,
        [Description("Неожиданный статус ответа")]                                                                           Err587_Http_ResponseUnexpectedStatus = 587,
        /// <summary>
        /// Err588 reports a reply whose status was accepted but whose content is malformed.
        /// </summary>
        [Description("Ошибка формата в ответном сообщении")]                                                                 Err588_Http_ResponseBadFormat = 588,

        /// <summary>
        /// 589–594 are UVP280 codes. 594 reports that collection is still in progress, not a hard
        /// failure.
        /// </summary>
        [Description("Результат запроса уничтожен по таймауту или запрос не был воспринят вычислителем")]                    Err589_UVP280_RequestFail = 589,
        /// <summary>
        /// The texts of 590 and 592 end with a semicolon, so exact text comparisons have to include
        /// it.
        /// </summary>
        [Description("Ошибка в начальном времени, дата или время некорректны;")]                                             Err590_UVP280_StartDateFail = 590,
        [Description("Ошибка в конечном времени, дата или время некорректны")]                                               Err591_UVP280_EndDateFail = 591,
        [Description("Ошибка в задании номера трубопровода;")]                                                               Err592_UVP280_IncorrectPipeNumber = 592,
        /// <summary>
        /// The 15-second limit exists only in Err593's text. No value here carries that number.
        /// </summary>
        [Description("Выбран слишком большой период для сбора данных, сбор данных продолжался больше 15 секунд")]            Err593_UVP280_CollectingTimeOutFail = 593,
        [Description("Идет сбор данных")]                                                                                    Err594_UVP280_CollectingProcessing = 594,

        /// <summary>
        /// 600–608 are Pramer codes, numbered 600 plus the protocol's own error number (601, 602,
        /// 603, 605, 608). 604, 606 and 607 are not defined.
        /// </summary>
        [Description("Общая ошибка Pramer")]                                                                                 Err600_Pramer = 600,
        [Description("Неверная функция")]                                                                                    Err601_Pramer = 601,
        [Description("Неверный адрес")]                                                                                      Err602_Pramer = 602,
        [Description("Неверное значение")]                                                                                   Err603_Pramer = 603,
        [Description("Ошибка CRC при обработке запроса")]                                                                    Err605_Pramer = 605,
        /// <summary>
        /// Err608 reports an access error, the highest defined Pramer code.
        /// </summary>
        [Description("Ошибка доступа")]                                                                                      Err608_Pramer = 608,
        /// <summary>
        /// Err610 says the device has no real-time clock, so time-related requests to it cannot
        /// succeed.
        /// </summary>
        [Description("Отсутствуют часы реального времени")]                                                                  Err610_Piterflow_NoRTC = 610,

        /// <summary>
        /// 650–653 cover file import by template and measuring-point lookup or access.
        /// </summary>
        [Description("Данные не соответствуют установленному шаблону")]                                                      Err650_Irkutck_FileBadFormat = 650,
        [Description("Дублируются записи")]                                                                                  Err651_Irkutck_Duplication = 651,
        /// <summary>
        /// Err652 and MeasureSchemeNotFound after 901 have different values. Err653 reports a
        /// measuring point the user is not allowed to reach.
        /// </summary>
        [Description("Не найдена точка учета")]                                                                              Err652_MeasureSchemeNotFound = 652,
        [Description("Точка учета недоступна пользователю")]                                                                 Err653_MeasureSchemeNotAllow = 653,

        /// <summary>
        /// 654–664 are MicontBus codes. 654 and 655 mean deferred or busy, not rejected.
        /// </summary>
        [Description("Исполнение отложено")]                                                                                 Err654_MicontBus_WAIT = 654,
        [Description("Контроллер занят")]                                                                                    Err655_MicontBus_BUSY = 655,
        [Description("Команда не поддерживается")]                                                                           Err656_MicontBus_UCMD = 656,
        [Description("Отсутствие группы/переменной")]                                                                        Err657_MicontBus_ERRVAR = 657,
        [Description("Недопустимая команда")]                                                                                Err658_MicontBus_ERRCMD = 658,
        [Description("Недопустимый аргумент команды")]                                                                       Err659_MicontBus_ERRARG = 659,
        [Description("Ошибка размера буфера")]                                                                               Err660_MicontBus_ERRBSIZE = 660,
        [Description("Ошибка адресации.")]                                                                                   Err661_MicontBus_ERRBADDR = 661,
        [Description("Отсутствие прав доступа к значениям заданной группы данных")]                                          Err662_MicontBus_ERRPWD = 662,
        /// <summary>
        /// Err663 and Err664 check an archive's header size and signature before its records are
        /// read.
        /// </summary>
        [Description("Неверный размер заголовка архива")]                                                                     Err663_MicontBus_ArchiveHeaderSizeMismatch = 663,
        [Description("Неверная сигнатура архива")]                                                                           Err664_MicontBus_ArchiveSignatureMismatch = 664,

        /// <summary>
        /// 700–701 are data-distribution codes.
        /// </summary>
        [Description("Дублируется параметры при рассылке данных")]                                                            Err700_SetData_DuplicationParam = 700,
        [Description("В ответе не найден запрашиваемый параметр")]                                                           Err701_SetData_ParamNotFound = 701,

        /// <summary>
        /// Err702 and Err703 repeat the texts of 416 and 417 for the Compact variant. The value,
        /// not the text, names the device family.
        /// </summary>
        [Description("Попытка изменения калибровочных констант")]                                                            Err702_Karat_Compact_EditCalibrationConstant = 702,
        [Description("Количество переданных для записи байт меньше ожидаемых")]                                              Err703_Karat_Compact_BytesToWriteLessExpected = 703,
        /// <summary>
        /// Codes 704–706 reject writes to FLASH and to read-only parameters in EEPROM and RAM.
        /// </summary>
        [Description("Попытка записи во FLASH память прибора")]                                                               Err704_Karat_Compact_WriteInFlash = 704,
        [Description("Попытка записи в EEPROM параметра только для чтения")]                                                 Err705_Karat_Compact_WriteInEEPROMReadOnlyParam = 705,
        [Description("Попытка записи в RAM параметра только для чтения")]                                                    Err706_Karat_Compact_WriteInRAMReadOnlyParam = 706,

        /// <summary>
        /// 707–711 are Pulsar IoT codes.
        /// </summary>
        [Description("Прибор отсутствует в списке передатчиков")]                                                            Err707_PulsarIoT_DeviceIsAbsentInListOfTransmitters = 707,
        [Description("Отсутствие дат у прибора")]                                                                            Err708_PulsarIoT_LackOfDatesInDevice = 708,
        [Description("Отсутствие данных по заданной дате и времени")]                                                        Err709_PulsarIoT_LackOfMessageByDate = 709,
        [Description("Пустой список передатчиков")]                                                                          Err710_PulsarIoT_EmptyListOfTransmitters = 710,
        [Description("У прибора отсутствует IoT приёмник")]                                                                  Err711_PulsarIoT_ReceiverIsAbsentInDevice = 711,

        /// <summary>
        /// Err712 and Err713 separate an archive with no records from a damaged one.
        /// </summary>
        [Description("Архив пуст")]                                                                                          Err712_Teross_EmptyArchive = 712,
        [Description("Сбой в архиве")]                                                                                       Err713_Teross_ArchiveFailure = 713,

        /// <summary>
        /// 720–726 mismatch codes come from several protocols and are told apart only by the member
        /// name prefix.
        /// </summary>
        [Description("Несоответствие кода функции в ответе коду функции из запроса")]                                        Err720_VKT_FunctionsMismatch = 720,
        /// <summary>
        /// Err721 compares the register address in the reply with the one requested, a check beside
        /// the function-code comparison of 720.
        /// </summary>
        [Description("Несоответствие адреса регистра в ответе адресу регистра из запроса")]                                  Err721_VKT_RegisterAddressMismatch = 721,
        /// <summary>
        /// Err722 compares the start address of a read, and Err723 is that device's general request
        /// error.
        /// </summary>
        [Description("Несоответствие адреса начала чтения в ответе адресу начала чтения из запроса")]                        Err722_SevenKT_ReadingStartAddressMismatch = 722,
        [Description("Ошибка запроса")]                                                                                      Err723_SevenKT_RequestFailure = 723,
        /// <summary>
        /// Err724 and Err805 share the text about message identifiers that differ between request
        /// and reply.
        /// </summary>
        [Description("Несоответствие идентификаторов сообщения в запросе и ответе")]                                         Err724_Logika_M4_MessageIdMismatch = 724,
        [Description("Несоответствие кода запроса в запросе и ответе")]                                                      Err725_Logika_RequestCodeMismatch = 725,
        /// <summary>
        /// Err726 rejects a requested archive whose interval differs from the device's own
        /// archiving period.
        /// </summary>
        [Description("Интервал архивирования запрашиваемого архива не соответствует периоду архивирования прибора")]         Err726_ElsterLIS200_ArchiveTimeSpanMismatch = 726,

        /// <summary>
        /// Err800 reports a device that cannot synchronize its time. Callers can treat it as a
        /// capability limit rather than a link failure.
        /// </summary>
        [Description("Прибор не поддерживает синхронизацию времени")]                                                        Err800_NoTimeSyncSupport = 800,

        /// <summary>
        /// 801 and 803 report a completed state change and ask for a new login, rather than a
        /// denial.
        /// </summary>
        [Description("Пользователь разблокирован. Попробуйте войти снова")]                                                  Err801_UserUnlocked = 801,
        /// <summary>
        /// Err802 says the password has expired and must be changed. PasswordExpired,
        /// AccountPasswordExpired0 and AccountMustChangePassword0 after 901 are separate values.
        /// </summary>
        [Description("Срок действия пароля истек. Требуется сменить пароль")]                                                Err802_UserPasswordHasExpired = 802,
        [Description("Новый пароль установлен. Попробуйте войти снова")]                                                     Err803_UserPasswordChanged = 803,
        /// <summary>
        /// Err804 rejects a new password that fails the requirements. InvalidPassword and
        /// AuthPasswordValidationError after 901 are other values.
        /// </summary>
        [Description("Новый пароль не соответствует требованиям")]                                                           Err804_InvalidPassword = 804,

        /// <summary>
        /// Err805 carries the same identifier-mismatch text as 724 for another device type.
        /// </summary>
        [Description("Несоответствие идентификаторов сообщения в запросе и ответе")]                                         Err805_SVTU_10_MessageIdMismatch = 805,

        /// <summary>
        /// 850–853 are modem and polling-service timeouts kept apart from the older modem codes
        /// 50–89.
        /// </summary>
        [Description("Модем вернул ошибку NO CARRIER")]                                                                      Err850_ModemNoCarrier = 850,
        [Description("Модем вернул ошибку Error")]                                                                           Err851_ModemError = 851,
        /// <summary>
        /// Err852 times out the call to the subscriber. Err67 covers an adapter that did not react,
        /// and ModemTimeoutCall after 901 is another value.
        /// </summary>
        [Description("Тайм-аут вызова абонента")]                                                                            Err852_ModemCallTimeOut = 852,
        /// <summary>
        /// Err853 times out a wait for the polling service, not a wait for a device or modem.
        /// </summary>
        [Description("Тайм-аут ожидания ответа от службы опроса")]                                                           Err853_TransportServiceTimeOut = 853,

        /// <summary>
        /// 900–901 are USB device codes and the highest values defined.
        /// </summary>
        [Description("Не задано USB-устройство")]                                                                            Err900_UsbNotSet = 900,
        /// <summary>
        /// APP_DATA_DB after this member is set to 902, one above this value, so the implicit list
        /// counts on from here without a gap.
        /// </summary>
        [Description("Не удалось открыть USB-устройство")]                                                                   Err901_UsbNoOpen = 901,
        // Members used by other parts. The transport service's names of a result not known yet (a request not served
        // yet, a request or row without its answer, no error detected yet, the data service's request or set item not
        // answered yet) stand for Unknown: a negative result is pending. So do the exchange screens' names of an object
        // not judged yet (import, the dispatcher's import), which every exchange object starts with.
        APP_DATA_DB = 902, ARCHIVE_INVALID, ARCHIVE_SEARCH, AR_MeasureScheme, ASDV_FORMAT_ERROR, ASDV_NO_DATA,
        /// <summary>
        /// Each member here has no written value, so it takes the previous value plus one. Counting
        /// from APP_DATA_DB = 902 gives ASSB_ConnectionError = 908, AT_NO_DATA = 909, AT_UNIQ_NUM =
        /// 910, AccessFailed = 911, AccessRightsViolation = 912 and AccountLocked0 = 913.
        /// </summary>
        ASSB_ConnectionError, AT_NO_DATA, AT_UNIQ_NUM, AccessFailed, AccessRightsViolation, AccountLocked0,
        /// <summary>
        /// AccountMustChangePassword0 is 914, AccountPasswordExpired0 915 and AccountUnlocked0 916.
        /// They are distinct from Err802 and Err801 below 902.
        /// </summary>
        AccountMustChangePassword0, AccountPasswordExpired0, AccountUnlocked0, AdvFileEmpty, AdvServerInternalError,
        /// <summary>
        /// Because values come from position, inserting a name shifts every later member by one.
        /// AfterChangingSettingsAnotherRequestRequired is 919 now; one name inserted after
        /// AdvServerInternalError (918) would make it 920, and stored integers would then map to
        /// the wrong names.
        /// </summary>
        AfterChangingSettingsAnotherRequestRequired, AlritroExcelImportFileFormatError, AlritroExcelImportFileIOError,
        AlritroExcelImportMeasureSchemaNotApplicable, AlritroExcelImportTooSimilar, AlyansDataNotReadyFlag,
        AlyansErrorInterval, AlyansNoTelegramUrovProtocol, AlyansParamCodeNotInCCIT, AlyansReqAndResAllZero,
        AlyansReqAndResNotEqual, AlyansRequestBufferOverflow, AlyansUnknownRequestCode, AlyansWrongDateTimeInParams,
        /// <summary>
        /// AnotherError and Answer take consecutive implicit values. AnotherError is not Err98 or
        /// Error, so a check for a general error has to list each of them.
        /// </summary>
        AlyansWrongExtPaymentDate, AlyansWrongParamCode, AlyansWrongResponseCode, AnotherError, Answer,
        AnswerNotReceived_BadToken, ApplicationNotConnected, ArchiveBlockHeaderIsMissed, ArchiveMakePresentError,
        /// <summary>
        /// ArgumentIsWrong and ArgumentNull are result codes at implicit values. Turning one into a
        /// thrown exception is up to the caller.
        /// </summary>
        ArchiveParseError, ArgumentIsWrong, ArgumentNull, ArrayReadFunctionNotAllowed, ArrayReadNotSupported,
        ArrayWriteNotSupported, AsdvFileEquipNotDefined, AsdvFileInvalidFormat, AsdvFileInvalidHeader,
        AsdvFileInvalidTimeFormat, AsdvFileTruncated, AssvCommParamsNotSpecified, AttemptUnload, AuthCreateDomainUser,
        /// <summary>
        /// AuthorizationRequired and AuthentificationError have values above 901.
        /// Err241_NoAuthorization and Err243_ErrorAuthorization keep theirs, so the pairs never
        /// compare equal.
        /// </summary>
        AuthPasswordValidationError, AuthentificationError, AuthorizationRequired, BAD_ADDRESS_FORMAT,
        /// <summary>
        /// Checksum failures have many names after 901: BadCheckSum, CHECKSUM_ARCHIVE,
        /// ChecksumError, CrcMissmatch, WrongCRC, WrongCheckSum and more. Each has its own value,
        /// and none equals 187 or 190.
        /// </summary>
        BAD_EQUIPMEASUREUNITCODE, BAD_FORMAT, BAD_GETFILE_REQUEST, BadCheckSum, BadClientRequest, BadData,
        BadMeasureValue, BadOperationParameters, BadParsingValueToWrite, BadRequestResponse, BadResponse,
        /// <summary>
        /// The member named Busy takes an implicit value above 901, so it never equals Err51_Busy
        /// at 51.
        /// </summary>
        BadTimeValueInResponse, Busy, CANNOT_DETERMINE_RAW_DATA_SIZE, CD12, CHECKSUM_ARCHIVE, CLIENT_ConnectionFailed,
        CONFIGURATION_TABLE, CONTROLLER_PARAM, COP_WrongSpeedForModem, CP_ComPortNotFound,
        /// <summary>
        /// Cancel, CancelByCustomReason and CancelByUser are consecutive values. Canceled and
        /// CancelError follow on the next line, also with values of their own.
        /// </summary>
        CanNotGetDataFromSourceTaskParameters, CanNotParseResponse, Cancel, CancelByCustomReason, CancelByUser,
        CancelError, Canceled, CannotConnectToLicenseServices, CannotLoadReport, CannotParseArchiveRecord,
        /// <summary>
        /// CantOpenComPort is a separate value from Err11 and Err321, so a port-failure check has
        /// to include it.
        /// </summary>
        Cannot_Make_Request_Excess_Version, CantGetRecipientUser, CantGetReportContent, CantOpenComPort, ChecksumError,
        ClientTaskDeleted, Closed, ColumnFormatError, CommonInterrupResponse, CommonInterrupResult, CommonMakeError,
        /// <summary>
        /// Completed reads like success, but its value is above 901, not 0. A test such as result
        /// == Ok treats it as not Ok.
        /// </summary>
        CommunicationAttemptExceeded, CommunicationFailuresWithTelemetryDevice, Completed, ComplexHttpError,
        /// <summary>
        /// ConnectionFail, ConnectionInterrupted and ConnectionNotEstablished are separate implicit
        /// values from Err27, Err50 and Err56 below 902.
        /// </summary>
        ConnectionFail, ConnectionInterrupted, ConnectionNotEstablished, ContentServerBusy, ContentServerInternalError,
        ContinueData, ConversionFactorNotAllowed, CorrespondingConnectionTypeNotFound, CrcMissmatch, Create,
        CreateCertificateFailed, CreateUserCertificateFailed, CriticalComputerError, CriticalError,
        /// <summary>
        /// The numbers in names such as D217_BAD_RESPONSE and D218_ERROR_CONVERTING_DATA are part
        /// of the name only. Their values come from position and lie above 901.
        /// </summary>
        CurrentMakePresentError, CurrentsMakePresentError, D217_BAD_RESPONSE, D218_ERROR_CONVERTING_DATA,
        /// <summary>
        /// DENY_RIGHTS is another refusal for lack of rights, separate from Err204 and Err218.
        /// </summary>
        D228_UNKNOWN_SETTING, D230_UNKNOWN_MEASURE_UNIT, DATETIME_PARSE_ERROR, DBTableOrFieldUnavailable, DENY_RIGHTS,
        DRIVER_ERROR_ARCHIVE_DATE_NOT_EXIST, DRIVER_ERROR_BAD_DATA, DRIVER_ERROR_NO_ANSWER, DRIVER_ERROR_NO_RECORD,
        DRIVER_ERROR_PROTOCOL_VERSION, DRIVER_ERROR_SYNC, DRIVER_ERROR_UNSUPPORTED_FUNCTION, DataForTypeIsDisabled,
        DataLoRaContentTypeMismatch, DataLoRaNoRequiredContentPart, DataLoRaOutUpLink, DataNotFound,
        DataProcessingUnsupported, DataRequestNotAllowed, DataRequestResultsIsEmpty, DataResponseEmpty,
        /// <summary>
        /// DataServiceNotConnected and Err212 are separate values for the same lost connection to
        /// the data-processing service.
        /// </summary>
        DataServiceNotConnected, DatabaseError, DateAndTimeReadError, DateOutOfArchiveRange, DateOutOfRangeValue,
        /// <summary>
        /// The member named Default takes an implicit value above 901. default(ErrorEnum), and any
        /// field of this type left unset, is 0, which is Ok, not Unknown.
        /// </summary>
        DateParsedOutOfRange, Default, DefineDataNotSelected, DeviceNotAnswer, DeviceNotResponse,
        DeviceNotSupportedForAdapter, Device_Param_Invalid, Device_Response_CRC_Invalid,
        Device_Response_Invalid_Command, Device_Response_Invalid_Length, Device_Response_Invalid_Request,
        Device_Response_NotFound_Channel, Device_Response_NotFound_Length, Device_Response_NotFound_Offset,
        Device_Response_NotFound_Parameter, Device_Response_NotFound_Type, Device_Response_NotFound_Type_Group,
        Device_Unit_Invalid, Device_Value_Invalid, DialExceptionAdapterBadEquipType, DialExceptionInternalError,
        DriverNotSupportRequestType, DsHelperDisposing, DsHelperMessageUnknown, DsHelperUnsupportedTaskType,
        /// <summary>
        /// DuplicateEquipSerialNumber and EquipError_DuplicateSN, on two lines, are separate values
        /// from each other and from Err339.
        /// </summary>
        DuplicateEquipSerialNumber, EQUIPDEF_UNIT1_NO_REPLACE, ERROR_ADDR, ERROR_ARCHIVE_REQUEST_TIME_INVALID,
        ERROR_AUTH, ERROR_CALCULATE_REQPARAM, ERROR_CALCULATE_REQPARAMACCESS, ERROR_CONNECT_SMTP, ERROR_CONVERT_VALUE,
        ERROR_CONVERT_VALUE_NOT_WRITE, ERROR_DATA_INIT, ERROR_DATA_PARSE, ERROR_DATA_READ,
        ERROR_DEVICE_INCORRECT_SIZE_VALUE_TABLE, ERROR_DEVICE_INTERNAL_DATA, ERROR_DEVICE_UNKNOWN_TIME_FORMAT,
        ERROR_DEVICE_WRITE_ВYFUNCTION, ERROR_FORMAT_IPARCHIVEID, ERROR_INVALID_CHANNEL_MEASURE_VALUE,
        ERROR_INVALID_EQUIP_FORMAT, ERROR_INVALID_EQUIP_TASK, ERROR_INVALID_LOCKPASSWORD, ERROR_INVALID_MEASURE_INDEX,
        ERROR_INVALID_MEASURE_UNIT, ERROR_INVALID_MEASURE_VALUE, ERROR_INVALID_MODE, ERROR_INVALID_PASSWORD,
        ERROR_INVALID_RESPONSE_CRC, ERROR_INVALID_RESPONSE_DATA, ERROR_INVALID_RESPONSE_FORMAT_TYPE_ENUM_UNIT_ORDER,
        ERROR_INVALID_VALUE, ERROR_IN_PROGRAM, ERROR_NOT_MEASUREUNIT, ERROR_NOT_UNIT, ERROR_NO_DATA,
        ERROR_NULL_PARAMETER_VALUE, ERROR_PARSE_DATATYPE, ERROR_PARSE_DATETIME_FORMAT_INVALID, ERROR_PARSE_MEASUREUNIT,
        /// <summary>
        /// Ordinal ordering puts ERROR_RESPONSE_ERROR_CODE_10 to _14 before _2, so _10 has a lower
        /// value than _2. The numbers in these names tell nothing about the values.
        /// </summary>
        ERROR_RELATIONAL_DRIVER, ERROR_RESPONSE_ERROR_CODE_10, ERROR_RESPONSE_ERROR_CODE_11,
        ERROR_RESPONSE_ERROR_CODE_12, ERROR_RESPONSE_ERROR_CODE_13, ERROR_RESPONSE_ERROR_CODE_14,
        ERROR_RESPONSE_ERROR_CODE_2, ERROR_RESPONSE_ERROR_CODE_4, ERROR_RESPONSE_ERROR_CODE_5,
        ERROR_RESPONSE_ERROR_CODE_6, ERROR_RESPONSE_ERROR_CODE_7, ERROR_SMTP, ERROR_TABLEROW_MISSED,
        ERROR_UNIT_TYPEISNOTDEFINED, ERROR_UNKNOWN_REQUEST, ERROR_VALIDATION_SETTINGS_DATETIME_INVALID,
        /// <summary>
        /// ERROR_VALUE_MINUS_ONE is not -1. It takes the next implicit value in this list, far
        /// above 901.
        /// </summary>
        ERROR_VALUE_MINUS_ONE, ERROR_WRONG_DEVICE_WRITE_CODE, ERROR_WRONG_MEASURE_UNIT, ERROR_WRONG_PARAMETER_DATA_TYPE,
        ERROR_WRONG_REQUEST_STAGE, ERROR_ZEROVALUE, ERR_ACCESS_RECORD_BY_ADDR, ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT,
        ERR_ARCHIVE_END_IS_FILLWITHFF, ERR_ARCHIVE_HALF_END_IS_EMPTY, ERR_ARCHIVE_IS_EMPTY, ERR_ARCHIVE_TIME,
        ERR_CHANNEL_NOT_FOUND, ERR_CONFIG_INVALID_DATA_TYPE_CODE, ERR_CONFIG_INVALID_MEASURE_UNIT_CODE,
        ERR_CONFIG_INVALID_REQUEST_TYPE, ERR_CONFIG_NO_DATA_FOR_WRITE, ERR_CONFIG_NO_DATA_TYPE,
        ERR_DATATYPE_OR_MSRUNIT_UNKNOWN, ERR_DE_BAD_DATA_FOR_WRITE, ERR_FIELD_UNKNOWN,
        ERR_INVALID_REQUEST_READ_DATA_SIZE, ERR_NO_DATA, ERR_NULL_OFFSET_AND_BIT, ERR_PARTIAL, ERR_RESPONSE_IS_NULL,
        ERR_RESPONSE_LENGTH_IS_WRONG, ERR_TAG_IS_NULL, ERR_TX_RX, ERR_UNEXPECTED_COMM_BEHAVIOR, ERR_UNSUPPORTED_FORMAT,
        /// <summary>
        /// ES_Ok and ET_SERVER_COMPLITED read like success but hold implicit values above 901. Only
        /// Ok holds 0.
        /// </summary>
        ERR_WRONG_BCD_DATE, ERR_WRONG_TABLE_IND, ES_Ok, ET_INTERNAL, ET_SERVER_COMPLITED, Empty, EmptyArchiveReceived,
        EmptyQuery, EquipDataEquipIdDifferent, EquipDef, EquipErrorRD002, EquipErrorRD005, EquipErrorRS001,
        /// <summary>
        /// EquipOwnedByAnotherServerInstance is a separate value from
        /// Err300_FileParser_EquipOwnedByAnotherServer... rather, from Err300 and Err301, which
        /// report the same ownership.
        /// </summary>
        EquipErrorRS002, EquipErrorRS008, EquipError_DuplicateSN, EquipOwnedByAnotherServerInstance,
        EquipPollSettingsIsEmpty_Type, EquipSchemeError_NoSupported, EquipSchemeError_No_MeasureCh,
        EquipSchemeError_Type, EquipSchemeError_Unknonw_Type, EquipSchemeError_Unknown,
        EquipSchemeError_UnknownEquipParam, EquipSchemeError_UnknownParam, EquipSettingsMissing,
        EquipTypeLicenseNotAllowed, EquipTypeMismatch, EquipTypeNotAvalable, EquipTypeTableEmpty, EquipTypeUnavailable,
        /// <summary>
        /// Error, ErrProto and ErrUnexpected are three separate implicit values. None equals Err98
        /// or Err208.
        /// </summary>
        EquipTypeUnsupported, ErrProto, ErrUnexpected, Error, ErrorAccessing, ErrorActivate, ErrorAnswerFormat,
        /// <summary>
        /// ErrorBreakByTimeout and ErrorByTimeout are distinct values here, and
        /// ErrorGprsAnswerTimeout on the next line is a third.
        /// </summary>
        ErrorBadDataSize, ErrorBreakByTimeout, ErrorByTimeout, ErrorDeviceFormedRequestUnspecifiedError,
        ErrorDeviceMessageShorterThanProtocolPermits, ErrorFormatResponse, ErrorGprsAnswerTimeout,
        /// <summary>
        /// ErrorModemBusy and ErrorModemNoDialtone differ from Err72 and Err55 below 902, although
        /// their names match those meanings.
        /// </summary>
        ErrorLoadEquipTypeList, ErrorMakingDate, ErrorModemBusy, ErrorModemNoDialtone, ErrorModemState,
        ErrorNoCommandParam, ErrorNoEquipParam, ErrorNotEqualTimeStampArchive, ErrorNotFound_MeasureUnit,
        ErrorOutOfArchiveRange, ErrorParametr, ErrorParametrsInAnswer, ErrorParams, ErrorPoll, ErrorProtocol,
        ErrorReadParams, ErrorReadSizeMissing, ErrorSelectFromDb, ErrorSendCallRequest, ErrorSendRequest,
        ErrorTaskCanceled, ErrorTransportBufferOverflow, ErrorTransportConnectionEnded, ErrorTypeParametr,
        ErrorUnknownMeasureUnit, ErrorUnknownReadValue, ErrorWrite_BadValue, ErrorWrite_CodeMissing,
        /// <summary>
        /// The member named Exception is a value of this enum, not a .NET exception type. It can be
        /// compared but not thrown.
        /// </summary>
        ErrorWrite_ValueMissing, ExceededServerWaitTime, Exception, ExceptionFileLoadedAdapter, ExceptionIncorrectData,
        ExceptionWhileSaving, ExternalDbUnknownException, ExternalNotFoundMeasureSchemeParamChannel, FAIL_EXCEPTION,
        FAIL_PERIOD, FILE_CANT_CREATE, FLOW_ERROR, FORMAT_DATA_DEFINE_EXCEPTION, FORMAT_ERROR,
        FORMAT_ERROR_VALUE_WRITE_IS_NULL, FORMAT_IP_ADRESS, FORMAT_MAC_ADDRESS, FORMAT_NOT_SUPPORTED,
        /// <summary>
        /// File failures continue here with FileBadDataFormat, FileCantReadOrAccess and
        /// FileLoadError, and on the next line FileNotExist, each a value apart from 195–197.
        /// </summary>
        FailedToParseResponse, Failure, FileBadDataFormat, FileBusyLoadedAdapter, FileCantReadOrAccess, FileLoadError,
        FileNotExist, FileNotFoundLoadedAdapter, FileRewrite, ForbiddenByDevState, FormatDisabled, Formula_Invalid,
        FunctionArchiveFailed, FunctionNotSupported, GallezaFormULFormatError, GallezaFormULNotInHistoryFlashError,
        GallezaFormULNotType, GallezaFormULParseDataMeasureUnitError, GallezaFormULParseUserDataError,
        GallezaFormULWriteConvertUserDataError, GallezaFormULWriteValueSourceError, GetArchDateFromDeviceFailed,
        GetArchiveStructureDataParseError, GetCertificateFailed, GetParsedArchive, GroundScanLengthResponse, GroupBusy,
        /// <summary>
        /// HostGroupConnectionLost is a separate value from Err207_BreakConnection.
        /// </summary>
        HASNOT_ANSWER, HostGroupConnectionLost, INCORRECT_DATABASE, INCORRECT_DATA_DECIMAL_BITFIELD,
        /// <summary>
        /// INDEFINITE takes an implicit value above 901 and is not an alias of Unknown, unlike
        /// NotSet or UNDEFINED.
        /// </summary>
        INCORRECT_DATA_SIZE, INCORRECT_DATA_TYPE, INCORRECT_WRITE_CODE, INDEFINITE, INFORM_CommOperatorConnectCall,
        INFORM_CommOperatorReady, INTERNAL_DRIVER_ERROR, INT_ERR_DELETE_COUNT_REQUEST, INT_ERR_DIVIDE_BY_ZERO,
        INT_ERR_FORMAT_DECIMAL_BITFIELD, INT_ERR_FORMAT_MAC_ADDRESS, INT_ERR_FORMAT_PARSED_DATA_READ_DEV_WRITE_TABLE,
        /// <summary>
        /// InProgress and Incomplete are separate values from Err594, which also reports collection
        /// still in progress.
        /// </summary>
        INVALID_RESPONSE_TYPE, IdentDontMatch, IecParamWithUnknownMeasureUnit, InProgress, Incomplete,
        IncorrectDataFromDriver, IncorrectData_EquipTypeNotFound, IncorrectFormat, IncorrectRecipientEmail,
        IncorrectReportDataSource, IncorrectResponse, IncorrectStructure_NoEquipTypeInfo, InteractionError,
        /// <summary>
        /// InternalError, InternalLogicError and InternalServerHttpError are separate implicit
        /// values. None equals Err208_InternalError.
        /// </summary>
        InterfaceNotSupported, InternalError, InternalLogicError, InternalServerHttpError, InvalidAnswer,
        InvalidChannelNumber, InvalidCode, InvalidDataInResponse, InvalidDateFormat, InvalidDateTime, InvalidDevice,
        InvalidEndIndex, InvalidEquipFirmwareVersion, InvalidEquipTypeConfiguration, InvalidFormat, InvalidInputData,
        InvalidMKL022_UnitCodeSetting, InvalidMeasureUnitCode, InvalidModBusReqViaLoRa, InvalidModBusReq_0x24,
        InvalidName, InvalidObjectType, InvalidOperation, InvalidParamBdOrParamPropInDevice, InvalidParameter,
        /// <summary>
        /// InvalidPassword is a separate value from Err804_InvalidPassword and from the
        /// wrong-password codes 109, 231 and 237.
        /// </summary>
        InvalidPassword, InvalidRequest, InvalidRequestData, InvalidRequestFormat, InvalidRequestMeasureUnit,
        InvalidRequestParam, InvalidRequestType, InvalidRequestValueWrite, InvalidRequestValueWriteFormat,
        InvalidResponseData, InvalidResponseFormat, InvalidResponseFunctionCode, InvalidSoftwareKey, InvalidStartIndex,
        InvalidTag, InvalidTimeDateValue, InvalidTimeValue, InvalidTypeObject, InvalidValue, InvalidValueInResponse,
        InvalidValueWrite, InvalidXmlConfiguration, IsAlert, IsContentTypeNotImplemented, IsDownlinkMsg,
        /// <summary>
        /// The license names here take implicit values. None equals Err110, Err118 or Err219.
        /// </summary>
        LicenseComputerMissMatch, LicenseExclusionEquipType, LicenseNotFound, LicenseRestrictions_Code,
        LicenseServerException, LimitReportObjects, LinkCanceled_SystemNotWork, LoRaDataDebugDisabled,
        /// <summary>
        /// LoRaIsNotConnected and LoRaIsNotReady are separate values from Err215, which reports no
        /// connection to the LoRa server.
        /// </summary>
        LoRaHttpRequestUnknown, LoRaIncorrectRequest, LoRaIsNotConnected, LoRaIsNotReady, LoRaSendRequestError,
        LoRaSendRequestInternalServerError, LoadSessionServed, MAGIC_CHK, MEASURERUN_WRONG_ADDR4,
        MEASURERUN_WRONG_FUNC4, MEASURE_UNIT_DEFINE_EXCEPTION, MEASURE_UNIT_NOT_FOUND, MEASURE_UNIT_OUT_OF_RANGE,
        /// <summary>
        /// MeasureSchemeNotFound here differs from Err652_MeasureSchemeNotFound at 652, so
        /// comparing the two names never matches.
        /// </summary>
        MaxRepeatRequestRetryCount, MaxRetryCount, MeasureParametrNotApplicable, MeasureSchemeNotFound,
        MeasureUnitDetectError, MeasureUnitDontExist, MeasureUnitInfo, MeasureUnitNotDefined, Mercury2xx_NotImplemented,
        Mercury2xx_ResponseError, Mercury2xx_SetupMismatch, Mercury2xx_WrongArrayLength, MessageBoxDifferentRequestId,
        MessageTransmitFirst, MethodNotAllowed, MirtNoAnswer, MirtWriteNoData, ModemCommunicationStoped,
        /// <summary>
        /// ModemPool_NotFound and ModemTimeout differ from Err88 and Err59. Modem_NotFound on the
        /// next line differs from Err61 and Err89.
        /// </summary>
        ModemEquipPhoneNumberEmpty, ModemPool_NotFound, ModemTimeout, ModemTimeoutCall,
        Modem_FailedDataTransmissionToEquipment, Modem_NotFound, ModuleTypeInvalid, MultiSessionConnectToOneAdapter,
        NOT_GIVEN_PARAMETER_VALUE, NOT_VALID_EQUIP_TYPE_NOT_SUPPORTED, NO_FURTHER_READ_DRIVER, NO_RESPONSE_DATA_EMPTY,
        NeedSeveralRequests, NetworkConnectError, NetworkServerNotDefinedForEquipment, Network_FailedToSendData,
        /// <summary>
        /// NoDbConnection differs from Err244_NoDbConnection. NoData, NoDataFound, NoDataInResponse
        /// and NoDataReturned are four more separate values.
        /// </summary>
        NoCallAnswer, NoConnectAnswer, NoData, NoDataFound, NoDataInResponse, NoDataReturned, NoDbConnection,
        /// <summary>
        /// NoEquipsInFile is the only member after 901 with a DescriptionAttribute. For the others,
        /// a reflection lookup finds no attribute, so their text has to come from elsewhere, such
        /// as the name.
        /// </summary>
        NoEmailConfigured, [Description("В файле нет приборов")] NoEquipsInFile, NoEquipsInFileWithArchives, NoGroupConnection, NoLRVInfo,
        NoMeasureSchemeInTable, NoParsed, NoResponse, NoValueWrite, NotAcceptable, NotAnswerRequest, NotConnected,
        NotDefinedMeasureTypeInDictionary, NotEstablishedConnectionForSending, NotFileXml, NotFound, NotFoundEquip,
        /// <summary>
        /// NotInitialized is set to Unknown, so it equals -1. NotImplement and NotImplemented
        /// before it are separate implicit values. Enum.GetNames lists every alias of -1 by itself,
        /// and Enum.GetValues sorts by unsigned magnitude, so -1 comes last.
        /// </summary>
        NotFoundEquipment, NotFoundGroupConnection, NotFoundMU, NotImplement, NotImplemented, NotInitialized = Unknown,
        /// <summary>
        /// Without NotImplemented + 2, NotOccured would follow NotInitialized (-1) and get 0, the
        /// value of Ok. If NotImplemented is N, NotOccured is N + 2 and NotResponse N + 3, skipping
        /// N + 1. NotServedClientTask and NotSet are more aliases of -1.
        /// </summary>
        NotOccured = NotImplemented + 2, NotResponse, NotServedClientTask = Unknown, NotSet = Unknown,
        /// <summary>
        /// NotResponse + 3 skips the two slots that NotServedClientTask and NotSet would have
        /// taken. With NotResponse at N + 3, NotSetReqParamMeasureUnit is N + 6 and
        /// NotSetReqParamWriteMessage N + 7.
        /// </summary>
        NotSetReqParamMeasureUnit = NotResponse + 3, NotSetReqParamWriteMessage,
        /// <summary>
        /// Counting on, NotSetReqParam_RawDataSize is N + 8, NotSetReqParam_RawDataType N + 9 and
        /// NotSpecified N + 10, where N is the value of NotImplemented.
        /// </summary>
        NotSetReqParam_RawDataSize, NotSetReqParam_RawDataType, NotSpecified, NotStartedFromService, NotSupported,
        NotSupportedFunction, NotSupportedHighDetalizationArchive, NotUsed, OEE_EquipNotFound, OEE_GroupConnNotFound,
        OPERATION_NOT_SUPPORTED_FOR_EQUIP, ObjectDoesNotExist, OldestEquipSettingMoreThanCurrent, OnProcessResponse,
        /// <summary>
        /// Open, OpenFile and OpenFileError are consecutive separate values. Open is not a success
        /// marker, and OpenFileError differs from Err196.
        /// </summary>
        Open, OpenFile, OpenFileError, OperationAbortedByUser, OperationTimedOut, OptionDataNotSelected, Other,
        Other_Manual, PARSE_ERROR, PROTOCOL_INVALID_REQUEST_WRITE_CONTRACT_DATA_TYPE,
        PROTOCOL_INVALID_RESPONSE_DATA_TYPE, PROTOCOL_NULL_WRITE_DATA, PageNotFound, Param_NotFound,
        ParameterNotSupported, ParameterValueIsNull, ParameterVerificationFailed, ParseData, ParseDate,
        ParseDeterminingMeasurementUnit, ParseEquipmentIdentificator, ParseFailed, ParseMeasureUnit,
        ParseReqParameterRawDataOffset, ParseResponseData, ParseSettingsParameterForUnits, ParsingOnStringsError,
        /// <summary>
        /// PasswordChanged and PasswordExpired differ from Err803 and Err802, which carry the same
        /// meanings with display texts.
        /// </summary>
        PasswordChanged, PasswordExpired, PhoneLined, ProcessRequestReadInternal, Processing, ProtectionFromWriting,
        ProtocolFieldInvalidValue, ProtocolFieldInvalidValueAccessErrorCode, ProtocolIncompatibleWithDevice,
        /// <summary>
        /// PulsarIoTTransmitterNotFound and the other PulsarIoT names take implicit values and
        /// differ from Err707–Err711.
        /// </summary>
        ProtocolWrite, PulsarIoTDatesListEmpty, PulsarIoTMessageNotFound, PulsarIoTTransmitterNotFound,
        PulsarIoTTransmittersListEmpty, PulsarIoTWrongGatewaySettings, READ_FORMAT_ERROR_CONVERT_TO_DATETIME_FAILURE,
        READ_FORMAT_ERROR_UNIT_IS_NOT_DEFINED, REQUEST_ERROR_ERROR_RS_CKECK_SUM,
        REQUEST_ERROR_NO_DATA_READ_WITH_RS_ERROR, REQUEST_ERROR_SENDING_THIS_RESPONSE_IS_NOT_UNABLE_ERROR_CHECKSUM_RS,
        REQUEST_ERROR_THE_ADDRESS_OF_THE_DEVICE_IS_NOT_TRUE, REQUEST_ERROR_THE_COMMAND_IS_NOT_SUPPORTED_BY_THIS_DEVICE,
        RESPONSE_ERROR_COPY_ERROR_OR_NO_NEW_DATA_ARE_REQUESTED,
        RESPONSE_ERROR_EMPTY_DATA_RESPONSE_OR_REGISTER_NOT_SUPPORT, RESPONSE_ERROR_THIS_COMMAND_NOT_SUPPORT_BY_EQUIP,
        RangeNotSet, RawDataValue, Read, ReadFieldsStructureFailed, ReadRequestsIntensity, ReceiveDataEmpty,
        ReceivedDataEmptyCheckRequestedParam, RefuseAccept, ReportContentIsNotSupported, ReportContentSizeExceeded,
        ReqPrmWrongResponse, RequestCodeIsInvalid, RequestDataNotCreated, RequestError, RequestJobError,
        RequestJobNotCreated, RequestNotPresent, RequestToDriverFailed, RequestWriteValueIsNull,
        /// <summary>
        /// RespNotModbus is a value above 901. It is not part of the 270–277 ModBus block and does
        /// not follow the 270-plus offset.
        /// </summary>
        RequestedChannelNumberEqualZero, RespCrcInMsg, RespDateNotParce, RespNoData, RespNotModbus,
        ResponseByParamIdNotFound, ResponseDataIsInvalid, ResponseErrorOnModem, ResponseExpected, ResponseIdNotFound,
        ResponseNotPresent, ResponseNotReceivedAfterSendRequest, ResponseNotTypified, ResponseParseError,
        /// <summary>
        /// Response_Arch_BUSY and the eight names after it share suffixes with 654–662 but take
        /// implicit values here.
        /// </summary>
        ResponseTypeMismatch, Response_Arch_BUSY, Response_Arch_ERRARG, Response_Arch_ERRBADDR, Response_Arch_ERRBSIZE,
        Response_Arch_ERRCMD, Response_Arch_ERRPWD, Response_Arch_ERRVAR, Response_Arch_UCMD, Response_Arch_WAIT,
        /// <summary>
        /// Retry_Request is a value like any other in this list. It does not say that a retry
        /// happened or is planned.
        /// </summary>
        Response_ArchiveRecordLength, Response_ArchiveRecordStart, Response_GetDateTime_Error, Retry_Request,
        RowKeyFormat, SHARED_InternalError, SHARED_TimeoutError, SI_AI_ID, SI_ET_AUTH_ERROR, SI_ET_CODE,
        SI_ET_LOGIN_ERROR, SI_ET_NO_DATA, SI_IDD_CONTROL, SI_MSG_FRAME_LEN, SP_AUTH_ERROR, SP_INVALID_ERA,
        SP_REQUEST_ERROR, SaveError, SaveResultsMsFailure, SaveToDatabaseFailed, SchemParse,
        /// <summary>
        /// ServerBuzy and ServiceBusy are spelled and valued apart from each other and from Err112.
        /// </summary>
        SelectedConnectionMustNotPoll, SerialPort_FailedToSendData, ServerBuzy, ServerInternalError, ServiceBusy,
        /// <summary>
        /// SessionTimeout differs from Err144, which also reports an expired session lifetime.
        /// </summary>
        ServiceError, ServiceTaskCancelled, SessionTimeout, SessionUnregistered, SetData_SameParamDif,
        /// <summary>
        /// SignReportFailed differs from Err553, which carries the same meaning with a display
        /// text.
        /// </summary>
        SetToReadNextEquip, SignReportFailed, SipAccount_NotFound, SipInvalidPhoneNumber, SipServerInternalError,
        /// <summary>
        /// These SIP names take implicit values. SipServerNotAvailable and
        /// SipTemporarilyUnavailable differ from Err68 and Err76.
        /// </summary>
        SipServerNotAvailable, SipTariffFlyred, SipTemporarilyUnavailable, SipToManyCalls, SocketOpen,
        SourceFileParseError, SourceFileReadError, SpTmKingParamIsNotSupported, SplDeniedLicense, SplWrongLicense,
        StartGreaterOrEqualEndIndex, StopProcessByUser, SyntaxErrorInMessage, TABLE_FIELD_TYPE_INVALID,
        /// <summary>
        /// The TST_1M names form one run of consecutive values; adding one in their middle shifts
        /// every member that follows.
        /// </summary>
        THREAD_ERROR_CANCEL_TASK, TST_1M_ArchiveDateTimeError, TST_1M_NoValueForWrite, TST_1M_OutOfRangeMeasureUnitCode,
        TST_1M_ParseTimeOnWriteError, TST_1M_UnbelivableTimeStamp, TST_1M_WrongFunctionCodeInWriteRequest, TS_ModemBusy,
        /// <summary>
        /// TS_ModemPoolIsEmpty differs from Err88_UnknownModemPool and from ModemPool_NotFound
        /// earlier in this list.
        /// </summary>
        TS_ModemBusy_NoCarrier, TS_ModemPoolIsEmpty, TableFormatError, TableNotPartOfDay, TagInfoError, TagNotReady,
        /// <summary>
        /// TaskCancel and TaskCanceled are two consecutive, separate values, and UserCancel and
        /// UserCanceled later repeat that pattern.
        /// </summary>
        Talking, TargetNotExist, TaskCancel, TaskCanceled, TaskStoppedByUser, TemTesmart_ArchiveTypeDoesNotFile,
        /// <summary>
        /// TooManyClientTasks differs from Err203_LimitOperation, which also reports too many tasks
        /// at once.
        /// </summary>
        TemTesmart_NotAddressToRequest, TemTesmart_UnexpectedStage, TimeoutExpired, TooManyClientTasks,
        /// <summary>
        /// UNDEFINED is another alias of Unknown, equal to -1. Let UART_OPEN_ERROR be U; the next
        /// line re-anchors the count from U.
        /// </summary>
        TransportNotConnected, TransportService, TransportTypeNotEqualsWaited, UART_OPEN_ERROR, UNDEFINED = Unknown,
        /// <summary>
        /// UROVEN_SBORKI_TABLITS = U + 2 skips the slot UNDEFINED would have taken.
        /// UnableToOpenFile is then U + 3, Unauthorized U + 4, UnavalibleDataType U + 5, and
        /// Uninitialized equals -1 again.
        /// </summary>
        UROVEN_SBORKI_TABLITS = UART_OPEN_ERROR + 2, UnableToOpenFile, Unauthorized, UnavalibleDataType, Uninitialized = Unknown,
        /// <summary>
        /// UnitOfMeasurementIsNotDefined = UnavalibleDataType + 2 = U + 7. UnitedRequest to
        /// UnknownArchiveSearchMethod follow as U + 8 through U + 11.
        /// </summary>
        UnitOfMeasurementIsNotDefined = UnavalibleDataType + 2, UnitedRequest, UnknonwEquipType, UnknownAnswer, UnknownArchiveSearchMethod,
        /// <summary>
        /// UnknownCode is U + 12, UnknownEquipDefId U + 13 and UnknownEquipParameter U + 14.
        /// UnknownError is set to Unknown, so it equals -1 and does not take U + 15.
        /// </summary>
        UnknownCode, UnknownEquipDefId, UnknownEquipParameter, UnknownError = Unknown,
        /// <summary>
        /// UnknownFormatData = UnknownEquipParameter + 2 = U + 16. Without it, the count would
        /// restart after -1 and give UnknownFormatData 0, the value of Ok.
        /// </summary>
        UnknownFormatData = UnknownEquipParameter + 2, UnknownInputUnits,
        UnknownLogin, UnknownMeasureUnit, UnknownMeasureUnitCodeOfProgramResponse, UnknownNameParametr,
        UnknownNumberParametr, UnknownParametrDataType, UnknownPhone, UnknownPollData, UnknownSendingEmailError,
        /// <summary>
        /// UserDisabled differs from Err245_UserDisabled. UserCancel and UserCanceled differ from
        /// each other and from Err201.
        /// </summary>
        UnkownSignal, UnsupportDataType, UnsupportedEquipType, UserCancel, UserCanceled, UserDisabled,
        /// <summary>
        /// VIST_CMD, VIST_NPAR, VIST_PARAM, VIST_PWD and VIST_UNKNOWN are consecutive values above
        /// 901 and never equal Err470–Err474.
        /// </summary>
        VALUE_NOT_CONVERTABLE_TO_STRING, VIST_CMD, VIST_NPAR, VIST_PARAM, VIST_PWD, VIST_UNKNOWN, VSP_CONVERSION_ERROR,
        VSP_INTG_MUNIT_NOT_DEFINED, VSP_INTG_NO_START_FLAG, VSP_INTG_PARAM_FORMAT_UNDEFINED, VSP_INTG_TIME_PARSE_FAILED,
        VSP_INTG_WRONG_EQGAL_PARAM_TYPE, VSP_INTG_WRONG_EQUIP_COMMAND, VSP_VALUE_FORMAT_ERROR, ValidationError,
        /// <summary>
        /// ValueWriteIsEmpty and ValueWriteIsNull differ from Err311_WriteValueIsEmpty, so a check
        /// for an absent write value has to list all three.
        /// </summary>
        ValueForParamFormatProtocolVersionNotFound, ValueWriteIsEmpty, ValueWriteIsNull, WARN_INCORRECT_FORMAT_PASSWORD,
        WM_DriverNotHaveTableData, WM_ErrEquipNotFound, WM_ErrEquipNotMatchRequest, WM_ErrEquipTypeDeffer,
        WM_ErrEquipTypeNotFound, WM_ErrFormatParamData, WM_ErrFormatTableData, WM_ErrParamNotFoundInDriver,
        WRITE_DATA_TYPE_IS_WDSC_EMPTY, WRITE_DATA_TYPE_SIZE_UNDEFIND, WinDirTable408StatusWord,
        WirelessUnknownDriveType, WorkCancelled, WorkException, WriteCodeNotSupported, WriteFileError, WriteReadOnly,
        /// <summary>
        /// WrondAddress and WrongAddress are two consecutive, separate values. Comparing a result
        /// with one of them never matches the other.
        /// </summary>
        WriteToReadOnlyPart, WrondAddress, WrongAddress, WrongCRC, WrongCheckSum, WrongChecksumAssvOld, WrongData,
        /// <summary>
        /// WrongLoginPassword is set to Err242_BadAuthorization, so it equals 242 and compares
        /// equal to that member. The reflection lookup through this name finds no
        /// DescriptionAttribute, while the lookup through Err242's name finds its text.
        /// </summary>
        WrongDateTime, WrongEquipParameters, WrongEquipType, WrongFormat, WrongFormatFile, WrongLoginPassword = Err242_BadAuthorization,
        /// <summary>
        /// Without re-anchoring, the member after WrongLoginPassword would get 243, the value of
        /// Err243_ErrorAuthorization. With WrongFormatFile at W, this member is W + 2, and
        /// WrongRequestValueWrite and WrongResponseLength follow as W + 3 and W + 4.
        /// </summary>
        WrongMeasureUnitOfResponseParameter = WrongFormatFile + 2, WrongRequestValueWrite, WrongResponseLength, WrongSetting, WrongTaskTag,
        WrongTypeParameterByProtocol, XpoDataMessage, XpoLocking, XpoNotSupported, XpoSchemaCorrectionNeeded,
        /// <summary>
        /// __Last follows XpoSecurity, but dataPackageSaveError and every member after it have
        /// larger values, so __Last is not the highest value of the enum.
        /// </summary>
        XpoSecurity, __Last, dataPackageSaveError, eExecParsingParams, eInvalidReqParams, eInvalidResponseData,
        eInvalidWritingValues, eMeasurementsNull, eNotImplementDevice, eNullWritingValues, ePreparingRequestParams,
        ePresentAlready, eReqDataError, eReqDataNotFound, eReqParamWriteDataType, eRequestError, equErrRequestSyntax,
        /// <summary>
        /// noError reads like success but takes an implicit value above 901, so noError != Ok. Only
        /// Ok holds 0.
        /// </summary>
        equErrResponseSyntax, equErrUnknownCmdId, formatIsIncorrect, incorrectRequest, measureUnitIsNotSet, noError,
        outOfRangeWriting, reqParamFunctionNumberIsIncorrect, requestFunctionCodeDoesNotMatchReply, tagIsIncorrect,
        typeParamIsIncorrect, typeParamSizeIsIncorrect, uSD_READ_FAIL, uSD_READ_NOT, wrongRequestId,
        /// <summary>
        /// Names written in Cyrillic are ordinary C# identifiers. They take the next values in
        /// turn, like the Latin names before them.
        /// </summary>
        wrongServerResponse, ДанныеНеДоступны, НеизвестнаяЕдиницаИзмерения, СontinuousIntervals,
        /// <summary>
        /// These five members hold the highest values in the enum, above __Last and the Cyrillic
        /// names. transport_service_disconnected differs from Err211, and the trailing comma adds
        /// no member.
        /// </summary>
        transport_socket_error, source_node_aborted, transport_service_disconnected, transport_server_busy, transport_service_is_closed,
    }
}
