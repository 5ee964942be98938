/*
 * Keeps one WebSocket connection to a Vega LoRa server as a state machine that two threads drive:
 * the service loop calls Work, and socket events arrive on their own. Work opens the socket from
 * None or Closed, at most once per 60 s. It sends the credentials once the socket is Opened and
 * asks for server info once Authorized. Event handlers move the state on: the auth reply gives
 * Authorized or closes with AuthError set, and the server info reply sets UtcOffset and
 * GetedServerInfo. After that, each incoming message is parsed as an uplink frame, stored in the
 * database, and the uplink task is signalled. State, socket and flags are touched only under this
 * instance's write lock, and a rejected login stops reconnection for the life of the object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Data.SpData;
using WebSocket4Net;

namespace ObvaTo.Services.DataService
{
    public class IOTVegaTask
    {
        /// <summary>
        /// Per-server lock named with the server Id, shared by Work, Send, Close and every socket
        /// event handler.
        /// </summary>
        internal VspLockerSlim Locker { get; private set; }

        public IOTVegaTask(LoRaServerDef loRaServerDef)
        {
            LoRaServer = loRaServerDef;
            Locker = new VspLockerSlim("IOTVegaTask" + loRaServerDef.Id, System.Threading.LockRecursionPolicy.SupportsRecursion);
        }
        /// <summary>
        /// Время последнего соединения в тиках
        /// </summary>
        public uint LoRaVegaConnectionLast = 0;
        /// <summary>
        /// Minimum gap in milliseconds between connection attempts, measured from
        /// LoRaVegaConnectionLast, where 0 means no attempt yet.
        /// </summary>
        public const uint LoRaVegaConnectionStep = 60 * 1000; // 60 s
        public LoRaServerDef LoRaServer { get; set; }
        /// <summary>
        /// Null before the first open and again after the Closed handler disposes it.
        /// </summary>
        WebSocket webSocket { get; set; }
        internal IOTVegaTaskStateEnum State { get; set; }
        /// <summary>
        /// Set when the server rejects the credentials and never cleared in this class, so a Closed
        /// state with this flag blocks reconnects.
        /// </summary>
        public bool AuthError { get; private set; }
        /// <summary>
        /// Server clock minus local clock, left at zero or at its last value when server info
        /// cannot be read.
        /// </summary>
        internal TimeSpan UtcOffset = TimeSpan.Zero;

        public void Work()
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                switch (State)
                {
                    case IOTVegaTaskStateEnum.Opened:
                        // The state changes before the send so that the reply, handled once this
                        // lock is released, is read as an authorization response.
                        State = IOTVegaTaskStateEnum.Authorization;
                        webSocket.Send(new UserAuthReq(LoRaServer.UserName, LoRaServer.Password).toJson());
                        break;
                    case IOTVegaTaskStateEnum.Authorized:
                        {
                            string text;
                            // Writes {"cmd":"server_info_req"}; Flush before ToArray makes sure
                            // the writer's buffered bytes reach the stream.
                            using (var stream = new MemoryStream())
                            {
                                using (var writer = new Utf8JsonWriter(stream))
                                {
                                    writer.WriteStartObject();
                                    writer.WriteString("cmd", "server_info_req");
                                    writer.WriteEndObject();
                                    writer.Flush();
                                }
                                text = Encoding.UTF8.GetString(stream.ToArray());
                            }
                            State = IOTVegaTaskStateEnum.GetingServerInfo;
                            webSocket.Send(text);
                            break;
                        }
                    // Waiting on a socket event, so there is nothing to do.
                    case IOTVegaTaskStateEnum.Opening:
                    case IOTVegaTaskStateEnum.Authorization:
                        break;
                    case IOTVegaTaskStateEnum.None:
                    case IOTVegaTaskStateEnum.Closed:
                        // None is the first run; Closed after a rejected login is left alone for
                        // good.
                        if (State == IOTVegaTaskStateEnum.Closed && AuthError)
                            break;
                        // For example, with the last attempt at tick 1000, a call at 30000 gives a
                        // difference of 29000 and is skipped, while a call at 61000 reconnects;
                        // the mark is set when an attempt starts, so a failed attempt also waits
                        // the full step.
                        if (LoRaVegaConnectionLast == 0 || VspCommonHelper.GetTickCountDiff(LoRaVegaConnectionLast) >= LoRaVegaConnectionStep)
                        {
                            LoRaVegaConnectionLast = VspCommonHelper.GetTickCount();
                            // A fresh socket for each attempt; the Closed handler detaches these
                            // handlers and disposes it.
                            webSocket = new WebSocket(LoRaServer.NetworkAddress);
                            webSocket.Error += WebSocket_Error;
                            webSocket.MessageReceived += WebSocket_MessageReceived;
                            webSocket.Opened += WebSocket_Opened;
                            webSocket.Closed += WebSocket_Closed;
                            // Opening makes later Work calls idle until the Opened or Closed event
                            // arrives.
                            State = IOTVegaTaskStateEnum.Opening;
                            webSocket.Open();
                        }
                        break;
                }
        }

        void WebSocket_Opened(object sender, EventArgs e)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                State = IOTVegaTaskStateEnum.Opened;
        }

        /// <summary>
        /// Detaching and disposing here leaves state Closed with no socket, which is what lets Work
        /// build a new one later.
        /// </summary>
        void WebSocket_Closed(object sender, EventArgs e)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                if (webSocket != null)
                {
                    webSocket.Error -= WebSocket_Error;
                    webSocket.MessageReceived -= WebSocket_MessageReceived;
                    webSocket.Opened -= WebSocket_Opened;
                    webSocket.Closed -= WebSocket_Closed;
                    webSocket.Dispose();
                    webSocket = null;
                }
                State = IOTVegaTaskStateEnum.Closed;
                Program.Log.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id}. WebSocket Closed");
            }
        }

        void WebSocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                using (LockTicket.Create(Locker, LockTypeEnum.Write))
                {
                    switch (State)
                    {
                        case IOTVegaTaskStateEnum.Authorization:
                            var userAuthResp = UserAuthResp.fromJSON(e.Message);
                            // On success the next Work call sends the server info request; on
                            // failure AuthError is set and the socket is closed, with the Closed
                            // handler finishing cleanup.
                            if (userAuthResp.status)
                            {
                                State = IOTVegaTaskStateEnum.Authorized;
                                Program.Log.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id}. WebSocket: Аuthorized");
                            }
                            else
                            {
                                string errText = userAuthResp.err_string;
                                // Falls back to a fixed text when the server sends no error
                                // string.
                                if (errText.IsNullOrWhiteSpace())
                                    errText = "Ошибка авторизации";
                                Program.Log.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id}. WebSocket: {errText}");
                                AuthError = true;
                                State = IOTVegaTaskStateEnum.Closing;
                                webSocket.Close();
                            }
                            break;
                        case IOTVegaTaskStateEnum.GetingServerInfo:
                            try
                            {
                                // time.utc is taken as milliseconds since LoRaMessage.TimeAt1970;
                                // if the server reads 12:00:05 and the local system time 12:00:00,
                                // UtcOffset becomes +5 s.
                                ulong utcMs = JsonDocument.Parse(e.Message).RootElement.GetProperty("time").GetProperty("utc").GetUInt64();
                                DateTime server = LoRaMessage.TimeAt1970.AddMilliseconds(utcMs);
                                DateTime local = Program.ServiceCore.SystemTimeOffset.UtcDateTime;
                                UtcOffset = server - local;
                            }
                            catch { }
                            State = IOTVegaTaskStateEnum.GetedServerInfo;
                            break;
                        case IOTVegaTaskStateEnum.GetedServerInfo:
                            ErrorEnum err;
                            // A failed or empty parse is logged with its reason and the message is
                            // dropped; returning inside the using still releases the lock.
                            if ((err = LoRaMessage.TryParseIOTVega(e.Message, out var loraframe)) != ErrorEnum.Ok || loraframe == null)
                            {
                                if (err == ErrorEnum.IsContentTypeNotImplemented)
                                    Program.ServiceCore.Logger.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id} LoRa: Skip content.", e.Message);
                                else if (err == ErrorEnum.IsDownlinkMsg)
                                    Program.ServiceCore.Logger.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id} LoRa: Skip downlink content.", e.Message);
                                else if (err == ErrorEnum.IsAlert)
                                    Program.ServiceCore.Logger.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id} LoRa: PollData off.", e.Message);
                                else
                                    Program.ServiceCore.Logger.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id} LoRa: Bad content format.", e.Message);
                                return;
                            }
                            // Записываем в БД сообщения
                            using (var vdatabase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.FullAccess, CachedTableCollection.Default))
                            {
                                using (var work = vdatabase.CreateSessionBag<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.UnitOfWork>())
                                {
                                    var xpclassLocal = VspDataHelper.CreateSpDataLoRaClass(work.SessionSpData.Dictionary);
                                    vdatabase.CreateArchiveTableIfNotExists("{VSpDb:spbase}", xpclassLocal, SystemMessageObjectTypeEnum.None, PollDataTypeEnum.None);
                                    var msg = (DbTable_LoRa_MessageBase)xpclassLocal.CreateNewObject(work.SessionSpData);
                                    msg.DevEUI = loraframe.DevEUI;
                                    msg.DevAddress = loraframe.DevAddress;
                                    // Stored as a Response with IsDone false, marking the row as
                                    // not yet handled.
                                    msg.Key.Type = (int)LoRaMessageTypeEnum.Response;
                                    msg.Key.TimeUtc = loraframe.TimeUtc;
                                    msg.Key.EquipId = loraframe.Equip.Id;
                                    msg.IsDone = false;
                                    msg.PackageId = (int)loraframe.PackageId;
                                    msg.PartCount = (int)loraframe.PartCount;
                                    msg.PartNumber = (int)loraframe.PartNumber;
                                    msg.Port = loraframe.Port;
                                    msg.ContentType = loraframe.ContentType;
                                    msg.ContentPayload = loraframe.ContentPayload;
                                    work.SessionSpData.CommitChanges();
                                }
                            }
                            Program.ServiceCore.Logger.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id} LoRa: Uplink message. DevEUI={loraframe.DevEUI.ToString("X16", CultureInfo.InvariantCulture)}, ContentType={loraframe.ContentType.ToString("X2", CultureInfo.InvariantCulture)}, ContentPayload={HexString.FromBytes(loraframe.ContentPayload)}.", e.Message);
                            // Signalled only after the commit, so a woken waiter can already see
                            // the new row.
                            Program.ServiceCore.LoRaUplinkTask.WaitHandle.Set();
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged here and not passed back into the socket library's event
                // thread.
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в IOTVegaTask.WebSocket_MessageReceived.", exc, true);
            }
        }

        /// <summary>
        /// Errors only trigger a close; the Closed event does the cleanup and the state change to
        /// Closed.
        /// </summary>
        void WebSocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                Program.Log.Write(VspLogMessageType.Debug, $"LoRaServer {LoRaServer.Id}. WebSocket: Error", e.Exception);
                if (webSocket != null)
                {
                    State = IOTVegaTaskStateEnum.Closing;
                    webSocket.Close();
                }
            }
        }

        /// <summary>
        /// Sending is allowed only in GetedServerInfo; other states give LoRaIsNotReady, and an
        /// exception from the socket gives LoRaIsNotConnected.
        /// </summary>
        public ErrorEnum Send(string message)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                if (State == IOTVegaTaskStateEnum.GetedServerInfo)
                {
                    try
                    {
                        webSocket.Send(message);
                        return ErrorEnum.Ok;
                    }
                    catch
                    {
                        return ErrorEnum.LoRaIsNotConnected;
                    }
                }
                else
                    return ErrorEnum.LoRaIsNotReady;
            }
        }

        /// <summary>
        /// Requests a close and leaves cleanup to the Closed handler; with no socket, the state
        /// stays as it was.
        /// </summary>
        public void Close()
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                if (webSocket != null)
                {
                    State = IOTVegaTaskStateEnum.Closing;
                    webSocket.Close();
                }
            }
        }
    }
}
