namespace ObvaTo.Data
{
  /// <summary>
  /// ТИП ЗАПРОСА
  /// </summary>
  public enum RequestTypeEnum
  {
    /// <summary>
    /// Фиктив
    /// </summary>  
    None = 0,
    /// <summary>
    /// Чтение
    /// </summary>
    GetData = 1,
    /// <summary>
    /// Запись
    /// </summary>
    SetData = 2,
    /// <summary>
    /// ПакетноЗадание
    /// </summary>
    PacketJob = 3,
    /// <summary>
    /// Пакет
    /// </summary>
    Packet = 4,
    /// <summary>
    /// Подключение
    /// </summary>
    Connect = 5,
    /// <summary>
    /// Чтение строк
    /// </summary>
    ReadSwRows = 6,
    /// <summary>
    /// Сброс АС
    /// </summary>
    ResetAS = 7,
    /// <summary>
    /// Очистить ФЛЭШ
    /// </summary>
    FlashDelete = 8,
    /// <summary>
    /// Читать ФЛЭШ
    /// </summary>
    FlashRead = 9,
    /// <summary>
    /// Запись ФЛЭШ
    /// </summary>
    FlashWrite = 10,
    /// <summary>
    /// Запись ФЛЭШ 2
    /// </summary>
    FlashWrite2 = 11,
    /// <summary>
    /// Чтение EEPROM
    /// </summary>
    EepromRead = 12,
    /// <summary>
    /// Запись EEPROM
    /// </summary>
    EepromWrite = 13,
    /// <summary>
    /// Установка режима АССВ
    /// </summary>
    SetAssvControl = 14,
    /// <summary>
    /// Установка режима отключения управления
    /// </summary>
    SetDisableEquipControl = 15,
    /// <summary>
    /// Запрос акт. приборов
    /// </summary>
    KeepAlive = 16,
    /// <summary>
    /// Отправка смс
    /// </summary>
    SendSms = 17,
    /// <summary>
    /// Чтение смс
    /// </summary>
    ReadSms = 18,
    // Members used by other parts
    AbsentTime = 19, AppWrite, ApplyParam, ArchiveJob, ArchiveRecord, ArrayGet, AssvControl,
    BulkRead, CONN_PING, CheckParam, CommStatusBits,
    CommStatusBitsΔ, Command, ControlGsmModem, CorrectTime1, CorrectTime2, CurrBoilerHouse, Current, DebagLog,
    DirectA, DirectD, DirectIo, Event, ExecCommand, FactoryIdent, FileUploadToLocalServer, ForRead, FromWriteBuffer,
    GetBDI3, GetEventSystem, GetRMT, GetSMS, GetTuningCode, GetTuningName, KeyReceiveDemand, KeyReceiveMem,
    KeyReceiveSynchro, KeyTransmitMem, MegafonTransgranDirectInit, ModemControlPowerOff, ModemControlReceiveSms,
    ModemControlRequestBalance, ModemControlRequestLocateMap, ModemControlRequestLocateReq, ModemControlReset,
    ModemControlTransferInBackup, PollData, PowerON, RT_WRITE, Read, ReadArchive, ReadArchiveDay, ReadArchiveHour,
    ReadCurrent, ReadEventSystem, ReadPack, ReadParam, ReadSeparetedEnergo, ReadTime,
    ReadTimeBeginOrEnd, ReadTotalEnergo, ReadTuning, ReadValue, ReadVoltage, ReqBDI, ReqDAT, ReqWC, ReqWF, ReqWI, ReqWR,
    ReqWRInt64, ResetGallezaProtectingCommandChannel, ResetValue, SMS_READ, SMS_SEND, SS_WRITE, SendMessageSms,
    SendSmsBreak, SendSmsFinish, SendSmsGetRemainCount, SendSmsInit, SendSmsWrite, SetCurrentDateTime, SetServerTcp,
    Setting, SettingsGet, SmsWrite, SpdGetEvent, Standard, UdsObjState, WRITE_DECIMAL, Write, WriteAndVerification,
    WriteData, WriteParam, WriteParamRequest, WriteParameter, WriteTaskAndMonitoring, WriteTime, WriteTuning,
    WriteValue, eRead, eReadArchive, single,
    // Device commands and package reads that run without a catalogue parameter (the transport service tests the range Device_Command..AssvJournalEventsPackageRead)
    Device_Command, Device_ApplyCommandPackage, Device_ReadBuffer, Device_ReadTablePackage, Device_ReadTablePackageOne,
    AssvMainTablePackage, AssvJournalEventsPackageRead,
    // Another generation's names of the connect and keep-alive requests (the archive poll's stages)
    ReadSystemInfo2 = Connect, ReadKeepAlive = KeepAlive,
  }
}
