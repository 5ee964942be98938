/*
 * Manages the session's connection lifecycle: it marks a logical connection as up, tears the link
 * down in the way its connection type needs, and picks the next device request. Teardown starts in
 * LetsBreakConnectionStart, which clears pending modem traffic, and runs through
 * LetsBreakConnectionContinue. For modem and some TCP links, each call does one step, sets State
 * to WaitResponse and returns, so teardown finishes only after later calls. The final step moves
 * ResetError (or the passed error) into Error, or else sets State to NewData when device tasks
 * remain and to Finish otherwise. PrepareRequest runs only in ConnectionEstablished and takes the
 * next request from the highest-priority device whose driver returns one.
 */
using System;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using Google.Protobuf;
using System.IO.Ports;
using System.Diagnostics;
using System.Timers;

namespace ObvaTo.Services.TransportService
{
    partial class TsSession : IDisposable
    {
        /// <summary>
        /// From any state other than WaitRequest, SendRequest or ConnectionEstablished, this
        /// switches to ConnectionEstablished and returns without touching the transaction time. In
        /// those three states it only refreshes the last-transaction mark through
        /// UpdateLastTransaction.
        /// </summary>
        public void DoPresentConnection()
        {
            if (State != TsSessionStateEnum.WaitRequest && State != TsSessionStateEnum.SendRequest && State != TsSessionStateEnum.ConnectionEstablished)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Установлено логическое соединение");
                State = TsSessionStateEnum.ConnectionEstablished;
                return;
            }
            UpdateLastTransaction();
        }

        /// <summary>
        /// Entry point for a teardown. Resetting ModemBreakState to Unknown makes the modem
        /// sequence in LetsBreakConnectionContinue start from its first step. Any pending modem
        /// request and collected responses are dropped before the first break command is sent.
        /// </summary>
        internal void LetsBreakConnectionStart(ErrorEnum error)
        {
            ModemBreakState = ModemBreakStateEnum.Unknown; // Замещаем нашу готовность что-либо делать дальше
            ModemRequest = null; // И забываем о последних командах
            ModemResponses.Clear();
            LetsBreakConnectionContinue(error);
        }
        /// <summary>
        /// Performs one teardown step for the group's connection type. ResetError is overwritten
        /// with the argument on every call. The modem, open-socket, LoRa, adapter and default paths
        /// finish from ResetError, while the direct, USB and socket-less paths read the argument
        /// itself. Either way, ResetError ends as Ok once an error has been moved into Error.
        /// </summary>
        private void LetsBreakConnectionContinue(ErrorEnum error)
        {
            ResetError = error;
            switch (GroupConnection.Type)
            {
                case ConnectionTypeEnum.ASSV_CSD: // Tcp подключение и модемное подключение
                    // Only the first CSD step differs from the common sequence. With an open port
                    // and a fresh sequence, the ASSV reset frame is sent and the state becomes
                    // AssvReset. On the next call the state is no longer Unknown, so control jumps
                    // to the AssvGsm case, which treats AssvReset like Unknown.
                    if (SerialPort != null && ModemBreakState == ModemBreakStateEnum.Unknown)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. ASSV CSD Reset: {HexString.FromBytes(AssvResetRequest)}");
                        ModemBreakState = ModemBreakStateEnum.AssvReset;
                        State = TsSessionStateEnum.WaitResponse;
                        ModemSend(AssvResetRequest, false);
                        break;
                    }
                    goto case ConnectionTypeEnum.AssvGsm;
                case ConnectionTypeEnum.TcpAssvIec104: // Tcp подключение и модемное подключение
                case ConnectionTypeEnum.AssvGsm: // Модем подключен по RS-232
                case ConnectionTypeEnum.GuardantGsm: // Guardant ключ подключен по RS-232
                    // When the first device's driver is a ModemDriver, no modem commands are sent.
                    // The link is closed the same way as a direct equipment connection, using the
                    // error argument.
                    if (Equips.Count > 0 && Equips[0].Driver is ModemDriver)
                        goto case ConnectionTypeEnum.EquipmentDirect; // Соединение между вычислителем и АССВ
                    // Three-call sequence while a port is open. Unknown or AssvReset sends the
                    // leave-data-mode string, LeaveDataMode sends the disconnect string, and
                    // Disconnect closes the port and sets Wait. A state of Wait, or no open port,
                    // skips all steps and falls through to the finishing code below.
                    if (SerialPort != null) // Бывает такое, что открыт порт
                        switch (ModemBreakState)
                        {
                            case ModemBreakStateEnum.Unknown:
                            case ModemBreakStateEnum.AssvReset:
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem break, step 1: {ModemLeaveDataMode}");
                                ModemSend(ModemLeaveDataMode, false); ModemBreakState = ModemBreakStateEnum.LeaveDataMode;
                                State = TsSessionStateEnum.WaitResponse; return;
                            case ModemBreakStateEnum.LeaveDataMode:
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem break, step 2: {ModemDisconnect}");
                                ModemSend(ModemDisconnect, true); ModemBreakState = ModemBreakStateEnum.Disconnect;
                                State = TsSessionStateEnum.WaitResponse; return;
                            case ModemBreakStateEnum.Disconnect:
                                Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Modem break, step 3: Closing serial");
                                CloseSerial(); ModemBreakState = ModemBreakStateEnum.Wait;
                                State = TsSessionStateEnum.WaitResponse; return;
                        }
                    // Finishing step. A stored error is copied into Error and ResetError is
                    // cleared, with State not assigned here. Without an error, the session goes
                    // back to NewData if device tasks remain, otherwise to Finish.
                    if (ResetError != ErrorEnum.Ok)// Установить ошибку
                    {
                        Error = ResetError;
                        ResetError = ErrorEnum.Ok;
                    }
                    else
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                    break;
                case ConnectionTypeEnum.TcpDalrevikMklIec104: // Tcp подключение и соединение через УСПД
                case ConnectionTypeEnum.EquipmentDirect:
                case ConnectionTypeEnum.RS232DalrevikMklIec104: // Прямое соединение c УСПД
                    // These links close the serial port in a single call, with no modem break
                    // sequence.
                    CloseSerial();
                    if (error != ErrorEnum.Ok)// Установить ошибку
                    {
                        Error = error;
                        ResetError = ErrorEnum.Ok;
                        var str = string.Format("Session {0}. закрываем порт с ошибкой {1}", Id, error.ToString());
                        Program.Log.Write(VspLogMessageType.Debug, str);
                    }
                    else
                    {
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. закрываем порт нормально");
                    }
                    break;
                case ConnectionTypeEnum.Usb: // Прямое подключение к вычислителю через USB
                    // Same finishing logic as the direct serial case, except that the USB device
                    // is closed instead of a serial port.
                    CloseUsbDevice();
                    if (error != ErrorEnum.Ok)// Установить ошибку
                    {
                        Error = error;
                        ResetError = ErrorEnum.Ok;
                        var str = string.Format("Session {0}. Закрываем USB-устройство с ошибкой {1}", Id, error.ToString());
                        Program.Log.Write(VspLogMessageType.Debug, str);
                    }
                    else
                    {
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                        Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Закрываем USB-устройство нормально");
                    }
                    break;
                case ConnectionTypeEnum.TcpClientAssv: // Ассв без редиректа
                case ConnectionTypeEnum.TcpDalrevikKIU: // Tcp-подключение и соединение через группу УСПД
                case ConnectionTypeEnum.TcpClientAssvSyn: // Ассв с синхронизацией через ATC
                case ConnectionTypeEnum.TcpClientAssvGsm: // Ассв через GSM
                case ConnectionTypeEnum.TcpClientAssvIe: // Оборудование по протоколу МЭК-104
                case ConnectionTypeEnum.TcpClientAssvAscue: // Оборудование по протоколу АСКУЭ
                case ConnectionTypeEnum.SIP: // Автоинформатор RCN_AI
                    if (ClientSocket != null)
                    {
                        // Two-call teardown while the socket is open. The first call, with State
                        // not WaitResponse, sends a reset or close frame and waits. The next call,
                        // with State already WaitResponse, falls to the final else and closes the
                        // sockets. TcpClientAssv and TcpClientAssvAscue send nothing and close on
                        // the first call.
                        if (State != TsSessionStateEnum.WaitResponse
                            && GroupConnection.Type != ConnectionTypeEnum.TcpClientAssv
                            && GroupConnection.Type != ConnectionTypeEnum.TcpClientAssvIe
                            && GroupConnection.Type != ConnectionTypeEnum.TcpClientAssvAscue)
                        {
                            State = TsSessionStateEnum.WaitResponse;
                            TcpSend_Socket(AssvResetRequest);
                        }
                        else if (State != TsSessionStateEnum.WaitResponse && GroupConnection.Type == ConnectionTypeEnum.TcpClientAssvIe)
                        {
                            State = TsSessionStateEnum.WaitResponse;
                            // Отправляем команду разрыва связи
                            // 3. 80 92 unique 0
                            if (++UniqueNumber == 0xFF)
                                UniqueNumber++;
                            // The counter is byte-sized, since it goes straight into this byte
                            // array. It is advanced before use and skips 0xFF: from 0xFE it
                            // becomes 0xFF and is bumped again, wrapping to 0x00, so the frame
                            // carries 0x00.
                            byte[] close = new byte[] { 3, 0x80, 0x92, UniqueNumber, 0 };
                            Program.Log.Write(VspLogMessageType.Debug, $"СПД id={GroupConnection.AdapterId}, Session {Id}. Посылаем команду разрыва сеанса: {HexString.FromBytes(close)}");
                            TcpSend_Socket(close);
                        }
                        else // Никаких запросов на разрыв связи не послано, просто закрываем сокет
                        {
                            Program.Log.Write(VspLogMessageType.Debug, $"АССВ id={GroupConnection.AdapterId}, Session {Id}. Закрываем все сокеты нормально");
                            // Both the client socket and any redirect socket are closed and set to
                            // null, so a later call on this session takes the socket-less branch
                            // below.
                            if (ClientSocket != null)
                            {
                                ClientSocket.CloseSafely(); ClientSocket = null;
                            }
                            if (RedirectSocket != null)
                            {
                                RedirectSocket.CloseSafely(); RedirectSocket = null;
                            }
                            // Установить ошибку
                            if (ResetError != ErrorEnum.Ok)
                            {
                                Error = ResetError;
                                ResetError = ErrorEnum.Ok;
                            }
                            else
                                State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                        }
                    }
                    else
                    {
                        // With no client socket, TcpDalrevikKIU still holds the controller's
                        // serial port, and it has to be released here.
                        if (GroupConnection.Type == ConnectionTypeEnum.TcpDalrevikKIU)
                            CloseSerial(); // порт заформирован только на УСПД, коннект АССВ идет в одну точку
                        // Without a socket, the error argument is used directly rather than
                        // ResetError.
                        if (error != ErrorEnum.Ok)// Установить ошибку
                        {
                            Error = error;
                            ResetError = ErrorEnum.Ok;
                        }
                        else
                            State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                    }
                    // This runs after either branch above, so for SIP the call is stopped even on
                    // the first pass, which only sends the reset frame.
                    if (GroupConnection.Type == ConnectionTypeEnum.SIP) // Автоинформатор. Сбрасываем звонок, принудительно закрываем сокет
                    {
                        StopSipCalling();
                    }
                    break;
                case ConnectionTypeEnum.TcpClientLoRa: // Сервер LoRa
                    // Single-call teardown: the websocket is closed if present, and the stored
                    // ResetError is finished as on the other paths.
                    Program.Log.Write(VspLogMessageType.Debug, $"Сервер {GroupConnection.Type} адрес={LoRaServer.NetworkAddress}:{LoRaServer.NetworkPort}, Session {Id}. Закрываем сокет нормально");
                    if (webSocket != null)
                    {
                        webSocket.Close();
                        webSocket = null;
                    }
                    // Установить ошибку
                    if (ResetError != ErrorEnum.Ok)
                    {
                        Error = ResetError;
                        ResetError = ErrorEnum.Ok;
                    }
                    else
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                    break;
                case ConnectionTypeEnum.AssvUdp: // Подключение по ютп
                case ConnectionTypeEnum.TcpClientDALREVIK: // В5
                case ConnectionTypeEnum.TcpClientDALREVIK_ENC: // В5 DES
                case ConnectionTypeEnum.TcpClientWavecom: // Простая передача Wavecom
                case ConnectionTypeEnum.ModemCCC: // CSD-Modem
                case ConnectionTypeEnum.ModemGSM: // GSM-Modem
                case ConnectionTypeEnum.M660:
                case ConnectionTypeEnum.ASU: // Интерфейс базовой станции
                case ConnectionTypeEnum.TcpClientAssvPeriodic: // Передаём только запросы входящие от ССВ
                case ConnectionTypeEnum.TcpClientAssvFreecalc: // ассв без предварительной транзакции от оборудования
                case ConnectionTypeEnum.TcpClientAssvFreecalcIec: // ассв без транз-ии от оборудования, но с открытым сокетом iec104
                case ConnectionTypeEnum.Rs232Client: // Последовательный порт через подключение по UDP
                case ConnectionTypeEnum.TcpClientDalrevikSyn:
                case ConnectionTypeEnum.RS232ClientAssvSyn:
                case ConnectionTypeEnum.RS232ClientAssvGsmSyn:
                case ConnectionTypeEnum.TcpClientDalrevikSyn2:
                case ConnectionTypeEnum.MelvizaUgoIec:
                case ConnectionTypeEnum.EquipmentDirectIec: // Соединение между вычислителем и АССВ
                    // Single-call teardown shared by these adapters. The client socket is closed
                    // whenever it is open, and only the types listed below also close a serial
                    // port.
                    Program.Log.Write(VspLogMessageType.Debug,
                        $"Session {Id}. Адаптер {GroupConnection.Type} id={GroupConnection.AdapterId}, Закрываем все сокеты нормально");
                    // For TcpClientDALREVIK an active call is also dropped.
                    if (GroupConnection.Type == ConnectionTypeEnum.TcpClientDALREVIK)
                        StopSipCalling();
                    if (ClientSocket != null)
                    {
                        ClientSocket.CloseSafely(); ClientSocket = null;
                    }
                    if (GroupConnection.Type == ConnectionTypeEnum.RS232ClientAssvSyn || GroupConnection.Type == ConnectionTypeEnum.RS232ClientAssvGsmSyn
                        || GroupConnection.Type == ConnectionTypeEnum.TcpClientAssvFreecalc || GroupConnection.Type == ConnectionTypeEnum.TcpClientAssvFreecalcIec
                        || GroupConnection.Type == ConnectionTypeEnum.EquipmentDirectIec)
                        CloseSerial();
                    if (ResetError != ErrorEnum.Ok)// Установить ошибку
                    {
                        Error = ResetError;
                        ResetError = ErrorEnum.Ok;
                    }
                    else
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                    break;
                default:
                    // Fallback for other connection types. Besides closing the client socket, the
                    // session is detached from the listening socket on its configured network
                    // port. With no port, the log shows (?) and no detach is made.
                    Program.Log.Write(VspLogMessageType.Debug,
                        $"Session {Id}. Адаптер {GroupConnection.Type} на порту {(GroupConnection.NetworkPort.HasValue ? GroupConnection.NetworkPort.ToString() : "(?)")}, Закрываем все сокеты нормально");
                    if (ClientSocket != null)
                    {
                        ClientSocket.CloseSafely(); ClientSocket = null;
                    }
                    if (GroupConnection.NetworkPort.HasValue)
                        Program.ServiceCore.TransportTask.DetachFromListenSocket(GroupConnection.NetworkPort.Value, this);
                    // Установить ошибку
                    if (ResetError != ErrorEnum.Ok)
                    {
                        Error = ResetError;
                        ResetError = ErrorEnum.Ok;
                    }
                    else
                        State = HasEquipTasks ? TsSessionStateEnum.NewData : TsSessionStateEnum.Finish; // Продолжаем готовить запросы
                    break;
            }
        }

        /// <summary>
        /// Sync adapters first wait for ASSV system info and react to new event-log rows. Only
        /// after that is a device request built. An existing current request is kept while it still
        /// has any task not marked deleted.
        /// </summary>
        private void PrepareRequest()
        {
            if (State != TsSessionStateEnum.ConnectionEstablished)
                return;
            // Запросы на синхронизацию для адаптера АССВ-30
            if (
                GroupConnection.Type == ConnectionTypeEnum.RS232ClientAssvSyn ||
                GroupConnection.Type == ConnectionTypeEnum.RS232ClientAssvGsmSyn ||
                GroupConnection.Type == ConnectionTypeEnum.TcpClientDalrevikSyn ||
                GroupConnection.Type == ConnectionTypeEnum.TcpClientDalrevikSyn2 ||
                GroupConnection.Type == ConnectionTypeEnum.TcpClientAssvSyn
                )
            {
                // Ассв, с которым работаем, новый и информации о нём ещё нет.
                // Подождём, пока придёт 1 запрос на обновление информации об ASSV
                if (AssvSysInfo == null)
                {
                    State = TsSessionStateEnum.WaitSync;
                    return;
                }

                if (AssvSysInfo.SwLogRowCount > 0)
                {
                    Program.Log.Write(VspLogMessageType.Debug, $"Session {Id}. Есть новые записи в журнале событий адаптера \"{AssvSysInfo.Id}\"");
                    State = TsSessionStateEnum.NewSync;
                    // Zeroing the row count means the next call, once State is back to
                    // ConnectionEstablished, does not report NewSync again for the same rows.
                    AssvSysInfo.SwLogRowCount = 0;
                    return;
                }
            }
            // With no devices or no device tasks, nothing happens and CurrentEquipRequest is left
            // unchanged.
            if (Equips.Count == 0)
                return;
            if (!HasEquipTasks)
                return;
            // Обработаем все запросы возможные на прерывания
            if (CurrentEquipRequest != null)
                if (!CurrentEquipRequest.EquipTasks.Any(c => !c.IsDeleted))
                    CurrentEquipRequest = null; // Текущего запроса нет
            if (CurrentEquipRequest == null)
            {
                lock (Equips)
                {
                    // Devices are re-sorted by MaxTaskPriority, highest first, so drivers are
                    // asked in that order. For example, devices with priorities 1, 5 and 3 are
                    // asked in the order 5, 3, 1. The sort assigns a new list to Equips.
                    if (Equips.Count > 1)
                        Equips = Equips.OrderByDescending(c => c.MaxTaskPriority).ToList();
                    foreach (var equip in Equips)
                    {
                        if (equip.Driver != null)
                        {
                            // The first driver that returns a non-null request ends the scan.
                            // IsFirstRequestDone is passed through to every driver asked.
                            CurrentEquipRequest = equip.Driver.ProcessRequest(IsFirstRequestDone);
                            if (CurrentEquipRequest != null)
                                break;
                            else if (equip.EquipTasks.Any(c => !c.IsOwnedOfGroupConnection))
                                foreach (var myTask in equip.EquipTasks)
                                    if (!myTask.IsOwnedOfGroupConnection)
                                    {
                                        // When the driver returned nothing, each task not owned by
                                        // the group connection is handled here. If its Error is
                                        // still -1, it is completed with UROVEN_SBORKI_TABLITS.
                                        // Every row whose Result is still -1 also gets that code.
                                        if ((int)myTask.Error == -1)
                                            myTask.Complete(ErrorEnum.UROVEN_SBORKI_TABLITS);
                                        foreach (var myRow in myTask.Rows.Where(myRow => (int)myRow.Result == -1))
                                        {
                                            myRow.Result = ErrorEnum.UROVEN_SBORKI_TABLITS;
                                            // The row text is taken from the task's Error as it
                                            // stands after the completion above, so tasks that
                                            // already had another error pass that error's
                                            // description.
                                            myRow.Value = myTask.Error.GetDescription();
                                        } // Подставляем ошибку в таблицу Errors
                                    }
                        }
                        else
                        {
                            // A device without a driver (VIRTUAL: the group's connect and
                            // keep-alive) is served by the open session itself.
                            foreach (var myTask in equip.EquipTasks.Where(c => c.RequestType == RequestTypeEnum.Connect || c.RequestType == RequestTypeEnum.KeepAlive))
                                myTask.Complete(ErrorEnum.Ok);
                        }
                    }
                }
            }

        }



    }
}
