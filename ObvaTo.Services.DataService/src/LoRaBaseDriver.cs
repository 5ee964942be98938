using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Base for device-type LoRa drivers; subclasses parse uplinks and handle responses, while this
    /// class owns lookup of equipment and sending of downlinks.
    /// </summary>
    internal abstract class LoRaBaseDriver
    {
        public static readonly DateTime TimeAt1970 = new DateTime(1970, 1, 1, 0, 0, 0);
        /// <summary>
        /// Maximum number of downlink attempts per message; also sets how far back an open downlink
        /// is searched for (timeout times this count).
        /// </summary>
        private const int PollRetryCount = 3;

        public EquipTypeInfo EquipTypeInfo { get; private set; }

        public LoRaBaseDriver(EquipTypeInfo equipTypeInfo)
        {
            EquipTypeInfo = equipTypeInfo;
        }

        /// <summary>
        /// Returns SyntaxErrorInMessage when the DevEUI is not hex, the port is not an integer, or
        /// no configured equipment has a known driver.
        /// </summary>
        internal static ErrorEnum TryParsePayload(string adapterId, DateTime dateTimeUtc, string payLoadString,
            string portId, out LoRaMessage result)
        {
            result = null;
            // The adapter id is the DevEUI as hex text, for example "0A1B" gives 2587; a value
            // that does not fit a signed long fails here.
            if (!long.TryParse(adapterId, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEui))
                return ErrorEnum.SyntaxErrorInMessage;

            if (!int.TryParse(portId, out int port))
                return ErrorEnum.SyntaxErrorInMessage;

            List<EquipDef> equips = GetEquipsByLoRaGroup(adapterId);
            if (equips != null)
            {
                // Only the first equipment whose type has a driver parses the payload; any later
                // equipment on the same adapter is not tried.
                foreach (EquipDef e in equips)
                {
                    LoRaBaseDriver driver = GetLoRaDriver(e.EquipTypeCode);
                  
                    if (driver != null)
                        return driver.OnTryParsePayload(devEui, dateTimeUtc, payLoadString, e, port, out result);
                }
            }

            return ErrorEnum.SyntaxErrorInMessage;
        }
        
        /// <summary>
        /// Returns null for types without a LoRa driver, and callers skip such equipment.
        /// </summary>
        internal static LoRaBaseDriver GetLoRaDriver(EquipTypeCodeEnum equipTypeCode)
        {
            LoRaBaseDriver driver = null;
            EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType(equipTypeCode);
            if(equipTypeInfo != null)
            {
                switch(equipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.LoRaGallezaModem:
                    case EquipTypeCodeEnum.LoRaGallezaWmod:
                        driver = new GallezaLoRaDriver(equipTypeInfo);
                        break;

                    case EquipTypeCodeEnum.LoRaVegaPulse:
                    case EquipTypeCodeEnum.LoRaVegaGas:
                    case EquipTypeCodeEnum.LoRaVegaMagFlow:
                    case EquipTypeCodeEnum.LoRaVegaUltraFlow:
                        driver = new VegaLoRaDriver(equipTypeInfo);
                        break;
                }
            }
            return driver;
        }

        /// <summary>
        /// Returns an empty list, never null, when no LoRa connection matches the adapter id.
        /// </summary>
        internal static List<EquipDef> GetEquipsByLoRaGroup(string adapterId)
        {
            using VspDatabase db = new VspDatabase(
                VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.OpcDa);
            {
                using var session = db.CreateSessionBag<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.UnitOfWork>(false);
                {
                    List<EquipDef> result = new List<EquipDef>();
                    List<DbGroupConnection> dbGroupConnections = ConnectionTypeHelper.FindAdapterConnections(session.SessionSpDef.Query<DbGroupConnection>(), ConnectionAdapterGroupEnum.LoRa, null, null, adapterId);
                    // Only the first matching connection is used if several share the adapter id.
                    DbGroupConnection dbGroupConnection = dbGroupConnections.FirstOrDefault();
                    if (dbGroupConnection == null)
                        return result;

                    foreach (DbEquip dbEquip in session.SessionSpDef.Query<DbEquip>().Where(c => c.GroupConnectionId == dbGroupConnection).ToArray())
                    {
                        EquipTypeInfoMaker equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                        // Equipment whose type has no maker entry is left out of the result.
                        if (equipTypeMaker == null)
                            continue;

                        result.Add(EquipDef.FromDb(dbEquip, false));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Sends a downlink and records it, reusing the latest open record of the same content type
        /// instead of adding a new one while retries remain. Returns true only when this call sent
        /// and the server accepted.
        /// </summary>
        protected bool TryMakeDownlink(CancellationToken ct, VspDataSession<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.UnitOfWork> session, DevExpress.Xpo.Metadata.XPClassInfo xpoClass, DbEquip dbEquip, int contentType, int port, byte[] data, bool flushDownlinkQueue)
        {
            DateTime dateTimeUtcNow = DateTime.UtcNow;
            TimeSpan timeOut = TimeSpan.FromSeconds(dbEquip.GroupConnectionId.TimeOut);
            // The timeout is clamped to the LoRa range, so a zero or oversized connection setting
            // still gives a usable retry interval.
            if (timeOut < ConnectionTypeHelper.LoraMinTimeOut)
                timeOut = ConnectionTypeHelper.LoraMinTimeOut;
            else if (ConnectionTypeHelper.LoraMaxTimeOut < timeOut)
                timeOut = ConnectionTypeHelper.LoraMaxTimeOut;

            DevExpress.Data.Filtering.CriteriaOperator criteria = DevExpress.Data.Filtering.CriteriaOperator.And(
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.EquipId, new DevExpress.Data.Filtering.ConstantValue(dbEquip.Id)),
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.Type, new DevExpress.Data.Filtering.ConstantValue((int)LoRaMessageTypeEnum.Request)),
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.IsDone, new DevExpress.Data.Filtering.ConstantValue(false)),
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.ContentType, new DevExpress.Data.Filtering.ConstantValue(contentType)),
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.TimeUtc, new DevExpress.Data.Filtering.ConstantValue(dateTimeUtcNow.AddSeconds(-timeOut.TotalSeconds * PollRetryCount)), DevExpress.Data.Filtering.BinaryOperatorType.GreaterOrEqual),
                new DevExpress.Data.Filtering.BinaryOperator(DbTable_LoRa_MessageBase.Fields.TimeUtc, new DevExpress.Data.Filtering.ConstantValue(dateTimeUtcNow), DevExpress.Data.Filtering.BinaryOperatorType.LessOrEqual));

            DevExpress.Xpo.SortingCollection sorting = new DevExpress.Xpo.SortingCollection(
                new DevExpress.Xpo.SortProperty(DbTable_LoRa_MessageBase.Fields.TimeUtc, DevExpress.Xpo.DB.SortingDirection.Descending));

            // Only the newest matching record is fetched.
            DbTable_LoRa_MessageBase[] find = session.SessionSpData.GetObjects(xpoClass, criteria, sorting, 1, false, true)
                .Cast<DbTable_LoRa_MessageBase>().ToArray();

            DbTable_LoRa_MessageBase dbTable = null;
            if (find.Length > 0)
            {
                dbTable = find[0];
                if (!dbTable.IsDone)
                {
                    // An open record is resent only once its timeout has elapsed since the last
                    // attempt; inside that window the call returns false without sending.
                    if (dbTable.ProcessTimeUtc == null || dbTable.ProcessTimeUtc.Value + timeOut < dateTimeUtcNow)
                    {
                        // The stored payload is replaced by the new data, so a retry sends the
                        // latest content.
                        dbTable.ContentPayload = data;
                        dbTable.ProcessError = (int)MakeDownlink(ct, dbEquip, port, dbTable.ContentPayload, flushDownlinkQueue, out HttpResponseMessage response);
                        dbTable.ProcessTimeUtc = dateTimeUtcNow;
                        dbTable.Key.EquipId = dbEquip.Id;
                        // A null retry count stays null, so such a record is never marked done by
                        // this counter.
                        dbTable.ProcessRetryCount = (dbTable.ProcessRetryCount != null) ? (byte?)(dbTable.ProcessRetryCount.Value + 1) : null;
                        // After the third attempt the record is closed and the next call creates a
                        // new record.
                        if (dbTable.ProcessRetryCount >= PollRetryCount)
                            dbTable.IsDone = true;
                        // The attempt is committed before logging so the record reflects it even
                        // if logging fails.
                        session.SessionSpData.CommitChanges();

                        IEnumerable<byte> payload = dbTable.ContentPayload;
                        Program.Log.Write(VspLogMessageType.Debug, string.Format("LoRa: Downlink message. DevEUI={0}, ContentType={1}, ContentPayload={2}, Retry ={3}, Error={4}.", dbEquip.GroupConnectionId.AdapterId, dbTable.ContentType, HexString.FromBytes(ref payload), dbTable.ProcessRetryCount, dbTable.ProcessError),
                            (dbTable.ProcessError == (int)ErrorEnum.Ok) ? ((response != null) ? response.ToString() : null) : null);

                        return dbTable.ProcessError == (int)ErrorEnum.Ok;
                    }
                }
            }
            else
            {
                // No open record in the window: create one, counting it as the first attempt.
                dbTable = (DbTable_LoRa_MessageBase)xpoClass.CreateNewObject(session.SessionSpData);
                string adapterId = dbEquip.GroupConnectionId.AdapterId;
                // The adapter id must parse as a DevEUI here, since the value is read without a
                // check.
                dbTable.DevEUI = LoRaHelper.GetDevEUI(ref adapterId).Value;
                dbTable.DevAddress = dbEquip.BusAddress;
                dbTable.Key.Type = (int)LoRaMessageTypeEnum.Request;
                dbTable.Key.TimeUtc = dateTimeUtcNow;
                dbTable.Key.EquipId = dbEquip.Id;
                dbTable.IsDone = false;
                dbTable.PackageId = 0;
                dbTable.PartCount = 1;
                dbTable.PartNumber = 1;
                dbTable.Port = port;
                dbTable.ContentType = contentType;
                dbTable.ContentPayload = data;
                dbTable.ProcessError = (int)MakeDownlink(ct, dbEquip, port, dbTable.ContentPayload, flushDownlinkQueue, out HttpResponseMessage response);
                dbTable.ProcessTimeUtc = dateTimeUtcNow;
                dbTable.ProcessRetryCount = 1;
                session.SessionSpData.CommitChanges();

                IEnumerable<byte> payload = dbTable.ContentPayload;
                Program.Log.Write(VspLogMessageType.Debug, string.Format("LoRa: Downlink message. DevEUI={0}, ContentType={1}, ContentPayload={2}, Retry ={3}, Error={4}.", dbEquip.GroupConnectionId.AdapterId, dbTable.ContentType, HexString.FromBytes(ref payload), dbTable.ProcessRetryCount, dbTable.ProcessError),
                            (dbTable.ProcessError == (int)ErrorEnum.Ok) ? ((response != null) ? response.ToString() : null) : null);

                return dbTable.ProcessError == (int)ErrorEnum.Ok;
            }

            return false;
        }

        /// <summary>
        /// Sends the payload to the network server configured for the equipment's connection.
        /// Cancellation is rethrown; any other exception becomes UnknownError.
        /// </summary>
        protected ErrorEnum MakeDownlink(CancellationToken ct, DbEquip dbEquip, int port, byte[] data, bool flushDownlinkQueue, out HttpResponseMessage response)
        {
            response = null;
            try
            {
                if (dbEquip.GroupConnectionId.LoRaServerId == null)
                    return ErrorEnum.NetworkServerNotDefinedForEquipment;

                string adapterId = dbEquip.GroupConnectionId.AdapterId;
                IEnumerable<byte> dataBytes = data;

                // Galleza servers take a JSON "tx" command through the IOT Vega service task
                // instead of HTTP.
                if (dbEquip.GroupConnectionId.LoRaServerId.Type == (int)LoRaTypeEnum.Galleza)
                {
                    string payLoad = string.Empty;
                    using (MemoryStream mstream = new MemoryStream())
                    {
                        using (Utf8JsonWriter jsonWriter = new Utf8JsonWriter(mstream))
                        {
                            jsonWriter.WriteStartObject();
                            jsonWriter.WriteString("cmd", "tx");
                            jsonWriter.WriteBoolean("status", true);                            
                            // DevEUI is written as 16 uppercase hex digits, for example 2587
                            // becomes "0000000000000A1B".
                            jsonWriter.WriteString("devEui", ((ulong)LoRaHelper.GetDevEUI(ref adapterId).Value).ToString("X16", CultureInfo.InvariantCulture));
                            jsonWriter.WriteString("data", HexString.FromBytes(ref dataBytes));
                            jsonWriter.WriteNumber("port", port);
                            jsonWriter.WriteEndObject();
                            jsonWriter.Flush();
                        }
                        payLoad = Encoding.UTF8.GetString(mstream.ToArray());
                    }
                    return Program.ServiceCore.IOTVegaServiceTask.Send(dbEquip.GroupConnectionId.LoRaServerId.Id, payLoad);
                }
                else
                {
                    using HttpClient client = new HttpClient();
                    string uri = dbEquip.GroupConnectionId.LoRaServerId.NetworkAddress;

                    // A trailing slash is ensured so the device path is appended as a child of the
                    // base address.
                    if (!uri.EndsWith("/") && !uri.EndsWith("\\"))
                        uri = uri + "/";
                
                    // ChirpStack uses its queue path; other HTTP servers take the flush flag as a
                    // query parameter instead.
                    if(dbEquip.GroupConnectionId.LoRaServerId.Type == (int)LoRaTypeEnum.ChirpStack)
                        uri = uri + "devices/" + ((ulong)LoRaHelper.GetDevEUI(ref adapterId).Value).ToString("X16", CultureInfo.InvariantCulture) + "/queue/actilitystyle";
                    else
                        uri = uri + "devices/" + ((ulong)LoRaHelper.GetDevEUI(ref adapterId).Value).ToString("X16", CultureInfo.InvariantCulture) + "/downlinkMessages?flushDownlinkQueue=" + flushDownlinkQueue.ToString().ToLowerInvariant();

                    HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
                    requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The stored token is decrypted before it is sent as the bearer token.
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", CryptHelper.CryptStringToStringUTF8(dbEquip.GroupConnectionId.LoRaServerId.Token, true));

                    using (MemoryStream mstream = new MemoryStream())
                    {
                        using (Utf8JsonWriter jsonWriter = new Utf8JsonWriter(mstream))
                        {
                            jsonWriter.WriteStartObject();
                            jsonWriter.WriteString("payloadHex", HexString.FromBytes(ref dataBytes));
                            jsonWriter.WriteString("targetPorts", port.ToString(CultureInfo.InvariantCulture));

                            if(dbEquip.GroupConnectionId.LoRaServerId.Type == (int)LoRaTypeEnum.ChirpStack)
                            {
                                //https://www.chirpstack.io/application-server/api/#
                                jsonWriter.WriteBoolean("confirmDownlink", true);
                                jsonWriter.WriteBoolean("flushDownlinkQueue", flushDownlinkQueue);
                                jsonWriter.WriteString("devEUI", ((ulong)LoRaHelper.GetDevEUI(ref adapterId).Value).ToString("X16", CultureInfo.InvariantCulture));
                            }  
                            jsonWriter.WriteEndObject();
                            jsonWriter.Flush();
                        }
                        requestMessage.Content = new StringContent(Encoding.UTF8.GetString(mstream.ToArray()), Encoding.UTF8, "application/json");
                    }

                    // Blocks on the request; the token cancels it and the resulting exception is
                    // rethrown below.
                    response = client.SendAsync(requestMessage, ct).GetAwaiter().GetResult();
                    ErrorEnum result = GetSpError(response.StatusCode);
                    if (result != ErrorEnum.Ok)
                        return result;

                    return ErrorEnum.Ok;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex))
                    throw;

                return ErrorEnum.UnknownError;
            }
        }

        /// <summary>
        /// Maps HTTP status to the service error codes: 2xx succeeds, three 4xx codes get their own
        /// value, other 4xx are ComplexHttpError, 5xx are InternalServerHttpError, anything else
        /// UnknownCode.
        /// </summary>
        private static ErrorEnum GetSpError(HttpStatusCode status)
        {
            if (200 <= (int)status && (int)status < 300)
                return ErrorEnum.Ok;

            if (400 <= (int)status && (int)status < 500)
            {
                if (status == HttpStatusCode.MethodNotAllowed) return ErrorEnum.MethodNotAllowed;
                if (status == HttpStatusCode.NotFound) return ErrorEnum.PageNotFound;
                if (status == HttpStatusCode.Unauthorized) return ErrorEnum.AuthorizationRequired;
                return ErrorEnum.ComplexHttpError;
            }

            if (500 <= (int)status && (int)status < 600)
                return ErrorEnum.InternalServerHttpError;

            return ErrorEnum.UnknownCode;
        }

        abstract internal ErrorEnum OnTryParsePayload(long devEui, DateTime dateTimeUtc, string payLoadString, EquipDef equip, int port, out LoRaMessage result);
#if LORA_PROCESSING // ProcessLoRaResponse of the LoRa drivers and the LoRa content codes Archive/Event/Oscill exist nowhere: uplink processing (flag AllowErLoRa) is out of the build
        internal abstract void ProcessLoRaResponse(DbEquip dbEquip, VspDataSession<DevExpress.Xpo.UnitOfWork, DevExpress.Xpo.UnitOfWork> session, VspLicense vspLicense, VspDatabase database, VspThreadWorkEventArgs e);
#endif
    }
}
