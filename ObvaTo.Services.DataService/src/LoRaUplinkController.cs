/*
 * Receives LoRa uplink POST requests, checks them and stores each accepted message as a row for
 * later processing. The device id in the LrnDevEui query string must match the one in the body,
 * which LoRaMessage.TryParse decodes according to the Content-Type header. Each request opens its
 * own database and session to commit the row, and only after that is the LoRaUplinkTask wait
 * handle set. Malformed requests and internal errors get 400, while bodies that cannot be turned
 * into a message get 200.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
	public class LoRaUplinkController : Controller
	{
		private readonly VspServerCoreBase _serverCore;

		public LoRaUplinkController(IServiceProvider serviceProvider)
		{
			// The core comes from the host's services, where LoRaUplinkService registers it;
			// without it the controller cannot be built.
			_serverCore = (VspServerCoreBase)serviceProvider.GetService(typeof(VspServerCoreBase)) ?? throw new ArgumentNullException(nameof(VspServerCoreBase));
		}

		[HttpPost]
		public async Task<IActionResult> Index([FromQuery(Name = "LrnDevEui")]string devEuiStr)
		{
			try {
				//Декодируем devEUI
				if(StringHelper.IsNullOrEmpty(devEuiStr) || !long.TryParse(devEuiStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEuiUri)) {
					_serverCore.Logger.LogError("LoRa: Bad DevEUI - \"" + devEuiStr + "\".");
					return BadRequest();
				}

				string contentType;
				if(Request.Headers.TryGetValue("Content-Type", out StringValues hdr) && hdr.Count >= 1 && !StringHelper.IsNullOrEmpty(hdr[0]))
					contentType = hdr[0];
				else {
					_serverCore.Logger.LogError("LoRa: Unknown content type.");
					return BadRequest();
				}
				// Content-Length must be present and no more than 65536, so a request without the
				// header, such as a chunked one, is refused.
				if(!Request.Headers.TryGetValue("Content-Length", out hdr) || hdr.Count < 1 || !int.TryParse(hdr[0], out int contentLength) || contentLength > 65536) {
					_serverCore.Logger.LogError("LoRa: Bad content length.");
					return BadRequest();
				}

				//Читаем содержимое сообщения
				string content;
				// The reader uses UTF-8 unless the body starts with a byte order mark that names
				// another encoding.
				using(StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8, true)) content = await reader.ReadToEndAsync();

				//Парсим сообщение
				ErrorEnum errorCode = LoRaMessage.TryParse(contentType, content, out LoRaMessage message);
				// Parse failures still get 200. Only DataLoRaNoRequiredContentPart is logged
				// briefly; any other code logs the whole body.
				if(errorCode != ErrorEnum.Ok || message == null) {
					if(errorCode == ErrorEnum.DataLoRaNoRequiredContentPart) _serverCore.Logger.LogDebug("LoRa: Skip content.");
					else _serverCore.Logger.Write(VspLogMessageType.Debug, "LoRa: Bad content format.", content);
					return Ok();
				}

				//Устройство соответствует ли LrnDevEui из запроса
				if(message.DevEUI != devEuiUri) {
					// A body for a different device than the one named in the URL is refused with
					// 400 and is not stored.
					_serverCore.Logger.LogError("LoRa: Different DevEUI.");
					return BadRequest();
				}

				// A new database and session are opened for each request and are disposed once the
				// row has been committed.
				using(VspDatabase dataBase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.Simple, CachedTableCollection.Default)) {
					using(VspDataSession<UnitOfWork, UnitOfWork> session = dataBase.CreateSessionBag<UnitOfWork, UnitOfWork>()) {
						XPClassInfo classInfo = VspDataHelper.CreateSpDataLoRaClass(session.SessionSpData.Dictionary);
						// Makes sure the archive table exists before the row object is created for
						// it.
						dataBase.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.LRWAN, PollDataTypeEnum.ByCommand);
						DbTable_LoRa_MessageBase messageBase = (DbTable_LoRa_MessageBase)classInfo.CreateNewObject(session.SessionSpData);
						messageBase.DevEUI = message.DevEUI;
						messageBase.DevAddress = message.DevAddress;
						messageBase.Key.Type = 2;
						messageBase.Key.TimeUtc = message.TimeUtc;
						messageBase.Key.EquipId = message.Equip.Id;
						messageBase.IsDone = false;
						messageBase.PackageId = message.PackageId;
						messageBase.PartCount = message.PartCount;
						messageBase.PartNumber = message.PartNumber;
						messageBase.Port = message.Port;
						messageBase.ContentType = message.ContentType;
						messageBase.ContentPayload = message.ContentPayload;
						session.SessionSpData.CommitChanges();
					}
				}
				_serverCore.Logger.LogDebug("LoRa: Uplink message. DevEUI=" + devEuiStr + ", ContentType=" + message.ContentType.ToString("X2", CultureInfo.InvariantCulture) + ".");
				// The handle is set only after the commit, so the task it wakes can already read
				// the row.
				Program.ServiceCore.LoRaUplinkTask.WaitHandle.Set();
				return Ok();
			}
			catch(Exception ex) {
				// Any exception, including a database error, is logged and answered with 400.
				_serverCore.Logger.LogError(ex, "LoRa: Internal error.");
				return BadRequest();
			}
		}
	}
}
