/*
 * Turns the body of a LoRa uplink HTTP request into a LoRaMessage. It accepts either a flat JSON
 * frame with ack, cmd, type, devEui, port, ts and data fields, or a DevEUI_uplink document in JSON
 * or XML. Each parser checks only the envelope fields, in a fixed order, and returns at the first
 * failure with an error code and a null result. Once the device id, port, time and hex payload are
 * found, every path hands them to LoRaBaseDriver.TryParsePayload as strings, and that call builds
 * the result and its code. Cancellation exceptions are always rethrown, and any other exception
 * during parsing becomes DataLoRaContentTypeMismatch.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
	/// <summary>
	/// Получаемое нами сообщение.
	/// </summary>
	internal class LoRaMessage
	{
		/// <summary>
		/// Сдвиг выставления Time (UTC) в OffsetDateTime.
		/// </summary>
		public static readonly DateTime TimeAt1970 = new DateTime(1970, 1, 1, 0, 0, 0);


		/// <summary>
		/// Уникальный номер устройства для которого предназначается данное сообщение.
		/// </summary>
		public long DevEUI { get; set; }

		/// <summary>
		/// Временный номер устройства, который используется для подписи данных посылаемых от устройства. Может быть null.
		/// </summary>
		public int? DevAddress { get; set; }

		/// <summary>
		/// Время создания сообщения (по UTC).
		/// </summary>
		public DateTime TimeUtc { get; set; }

		/// <summary>
		/// Номер пакета.
		/// </summary>
		public ushort PackageId { get; set; }

		/// <summary>
		/// Количество частей пакета.
		/// </summary>
		public byte PartCount { get; set; }

		/// <summary>
		/// Номер данной части пакета.
		/// </summary>
		public byte PartNumber { get; set; }

		/// <summary>
		/// Номер порта.
		/// </summary>
		public int Port { get; set; }

		/// <summary>
		/// Тип содержимого.
		/// </summary>
		public int ContentType { get; set; }

		/// <summary>
		/// Содержимое сообщения.
		/// </summary>
		public byte[] ContentPayload { get; set; }

		/// <summary>
		/// Устройство.
		/// Может быть <b>null</b>, если устройства с таким идентификатором не существует в базе или не пренадлежит к LoRa-драйверу.
		/// </summary>
		public EquipDef Equip { get; set; }


		/// <summary>
		/// Parses the flat JSON frame, whose fields sit directly on the root. A frame goes on only
		/// when ack is false or 0, cmd is "rx", type does not contain "CONF_DOWN", devEui is hex,
		/// port is a non-zero integer, ts is an integer and data is non-empty.
		/// </summary>
		internal static ErrorEnum TryParseIOTVega(string content, out LoRaMessage result)
		{
			//Получим документ формата Json
			JsonDocument xDocJson = null;
			// If parsing fails, xDocJson stays null and the next check turns that into a mismatch;
			// only cancellation escapes.
			try { xDocJson = JsonDocument.Parse(content); }
			catch(Exception ex) { if(ex.IsCancelException()) throw; }
			if(xDocJson == null) {
				result = null;
				return ErrorEnum.DataLoRaContentTypeMismatch;
			}

			//Парсим Json
			try {
				JsonElement jsonRoot = xDocJson.RootElement;
				if(!jsonRoot.TryGetProperty("ack", out JsonElement jsonAck)) {
					//Поле ack обязательное
					result = null;
					return ErrorEnum.DataLoRaNoRequiredContentPart;
				}
				else {
					// An ack of true is treated as another kind of frame and gives
					// DataLoRaContentTypeMismatch, while an ack of any other JSON kind, such as a
					// string, gives DataLoRaNoRequiredContentPart.
					if(jsonAck.ValueKind == JsonValueKind.True) {
						result = null;
						return ErrorEnum.DataLoRaContentTypeMismatch;
					}
					else if(jsonAck.ValueKind == JsonValueKind.Number) {
						//Не 0, значит не комплект данных
						if(!jsonAck.TryGetByte(out byte ackByte) || ackByte != 0) {
							// A number gets here when it is non-zero or does not fit a byte, for
							// example 1 or 300; only 0 goes on.
							result = null;
							return ErrorEnum.DataLoRaContentTypeMismatch;
						}
					}
					else if(jsonAck.ValueKind != JsonValueKind.False) {
						result = null;
						return ErrorEnum.DataLoRaNoRequiredContentPart;
					}
				}

				// jsonAck is reused as a scratch variable for every field. GetString throws when
				// cmd is not a JSON string, and the outer catch then returns
				// DataLoRaContentTypeMismatch instead of the code below.
				if(!jsonRoot.TryGetProperty("cmd", out jsonAck) || !jsonAck.GetString().Equals("rx")) {
					result = null;
					return ErrorEnum.DataLoRaNoRequiredContentPart;
				}

				// A type that contains "CONF_DOWN", or no type at all, is reported as
				// DataLoRaOutUpLink rather than as a missing part.
				if(!jsonRoot.TryGetProperty("type", out jsonAck) || jsonAck.GetString().Contains("CONF_DOWN")) {
					result = null;
					return ErrorEnum.DataLoRaOutUpLink;
				}

				// The parsed number only proves that the id is hex and fits a long: "00AB" passes
				// and "XYZ" fails. The original string is what gets passed on.
				if(!jsonRoot.TryGetProperty("devEui", out jsonAck) || !long.TryParse(jsonAck.GetString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEUI)) {
					//Поле devEui обязательное
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}
				string strDevEUI = jsonAck.GetString();

				// Port 0 is refused. Any other value that fits a long, negative ones included, is
				// accepted and passed on as its decimal string.
				if(!jsonRoot.TryGetProperty("port", out jsonAck) || !jsonAck.TryGetInt64(out long int64FPort) || int64FPort == 0) {
					result = null;
					return ErrorEnum.DataLoRaNoRequiredContentPart;
				}
				string strFPort = int64FPort.ToString();

				// ts is read as milliseconds counted from TimeAt1970.
				if(!jsonRoot.TryGetProperty("ts", out jsonAck) || !jsonAck.TryGetInt64(out long int64ts)) {
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}

				// Only the presence of data is checked here; its hex content is decoded by
				// TryParsePayload.
				if(!jsonRoot.TryGetProperty("data", out jsonAck) || StringHelper.IsNullOrEmpty(jsonAck.GetString())) {
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}
				// For example, ts = 1500 gives TimeAt1970 plus 1.5 seconds as the message time.
				// The code and result from TryParsePayload are returned unchanged.
				ErrorEnum retCode = LoRaBaseDriver.TryParsePayload(strDevEUI, TimeAt1970.AddMilliseconds(int64ts), jsonAck.GetString(), strFPort, out result);
				return retCode;
			}
			catch(Exception ex) {
				if(ex.IsCancelException()) throw;
				result = null;
				return ErrorEnum.DataLoRaContentTypeMismatch;
			}
		}

		/// <summary>
		/// Picks the format from the Content-Type header: JSON for application/json or
		/// application/javascript, and XML for application/xml. With no header, JSON is tried first
		/// and then XML. When the header names one format, a body that fails to parse in it is a
		/// mismatch and the other format is not tried. A header that names neither format ends in
		/// the final else.
		/// </summary>
		internal static ErrorEnum TryParse(string headerContentType, string content, out LoRaMessage result)
		{
			//Парсим Json
			JsonDocument xDocJson = null;
			XElement xDocXmlInner = null;
			// Keeps only the media type, in lower case, so "Application/JSON; charset=utf-8"
			// becomes "application/json". A null or empty header is kept as it is, so it never
			// equals a media type.
			string mediaType = StringHelper.IsNullOrEmpty(headerContentType) ? headerContentType : headerContentType.Split(';')[0].Trim().ToLower();

			if(StringHelper.IsNullOrEmpty(headerContentType) ||
				mediaType == "application/json" ||
				mediaType == "application/javascript") {
				//Получим документ формата Json
				try { xDocJson = JsonDocument.Parse(content); }
				catch(Exception ex) { if(ex.IsCancelException()) throw; }

				// Without a header, a JSON failure is not final, so the XML attempt below still
				// runs.
				if(xDocJson == null && !StringHelper.IsNullOrEmpty(headerContentType)) {
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}
			}

			if(xDocJson == null) {
				if(StringHelper.IsNullOrEmpty(headerContentType) || mediaType == "application/xml") {
					//Получим документ XML формата
					try { xDocXmlInner = XElement.Parse(content); }
					catch(Exception ex) { if(ex.IsCancelException()) throw; }
					// The rule is the same as for JSON: a failed parse ends the method only when
					// the header asked for XML.
					if(xDocXmlInner == null && !StringHelper.IsNullOrEmpty(headerContentType)) {
						result = null;
						return ErrorEnum.DataLoRaContentTypeMismatch;
					}
				}
			}

			if(xDocJson != null) {
				//Парсим Json
				try {
					JsonElement jsonRoot = xDocJson.RootElement;
					// All fields are read from the DevEUI_uplink object, not from the root.
					if(!jsonRoot.TryGetProperty("DevEUI_uplink", out JsonElement jsonApplicationId)) {
						result = null;
						return ErrorEnum.DataLoRaNoRequiredContentPart;
					}

					if(!jsonApplicationId.TryGetProperty("DevEUI", out JsonElement jsonToken) ||
						!long.TryParse(jsonToken.GetString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEUI)) {
						//Поле DevEUI обязательное
						result = null;
						return ErrorEnum.DataLoRaContentTypeMismatch;
					}
					string strDevEUI = jsonToken.GetString();

					// Removing the quotes from the raw text lets the port arrive as a number or as
					// a string, so 2 and "2" both give 2; 0 is refused.
					if(!jsonApplicationId.TryGetProperty("FPort", out jsonToken) ||
						!int.TryParse(jsonToken.GetRawText().Replace("\"", ""), out int int32FPort) ||
						int32FPort == 0) {
						result = null;
						return ErrorEnum.DataLoRaNoRequiredContentPart;
					}
					string strFPort = int32FPort.ToString();

					// Time must match the pattern exactly, with three fraction digits and an
					// offset written with a colon. A value ending in .123+03:00 passes, while one
					// with no fraction or ending in Z fails.
					if(!jsonApplicationId.TryGetProperty("Time", out jsonToken) ||
						!DateTimeOffset.TryParseExact(jsonToken.GetString(), "yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dateTimeOffset)) {
						result = null;
						return ErrorEnum.DataLoRaContentTypeMismatch;
					}

					if(!jsonApplicationId.TryGetProperty("payload_hex", out jsonToken) || StringHelper.IsNullOrEmpty(jsonToken.GetString())) {
						result = null;
						return ErrorEnum.DataLoRaContentTypeMismatch;
					}
					// The time is converted to UTC before its DateTime is taken, so an input with
					// a +03:00 offset moves back three hours.
					ErrorEnum retCode = LoRaBaseDriver.TryParsePayload(strDevEUI, dateTimeOffset.ToUniversalTime().DateTime, jsonToken.GetString(), strFPort, out result);
					return retCode;
				}
				catch(Exception ex) {
					if(ex.IsCancelException()) throw;
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}
			}
			else if(xDocXmlInner != null) {
				//Парсим XML
				if(xDocXmlInner.Name.LocalName.ToLowerInvariant() != "DevEUI_uplink".ToLowerInvariant()) {
					// The root name is compared without case and without its namespace, so
					// DEVEUI_UPLINK is accepted as well.
					result = null;
					return ErrorEnum.DataLoRaNoRequiredContentPart;
				}

				// Child elements are looked up only in this namespace; elements with the same name
				// outside it count as missing.
				XNamespace lrcNameSpace = XNamespace.Get("http://uri.actility.com/lora");

				XElement xElementDevEUI = xDocXmlInner.Element(lrcNameSpace + "DevEUI");
				if(xElementDevEUI == null ||
					StringHelper.IsNullOrEmpty(xElementDevEUI.Value) ||
					!long.TryParse(xElementDevEUI.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long devEUI)) {
					//Поле DevEUI обязательное
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}
				string strDevEUI = xElementDevEUI.Value;

				XElement xElementFPort = xDocXmlInner.Element(lrcNameSpace + "FPort");
				// Unlike the JSON branch, FPort here is parsed from the element text alone; 0 and
				// non-integers are refused.
				if(xElementFPort == null ||
					StringHelper.IsNullOrEmpty(xElementFPort.Value) ||
					!int.TryParse(xElementFPort.Value, out int uInt32FPort) ||
					uInt32FPort == 0) {
					result = null;
					return ErrorEnum.DataLoRaNoRequiredContentPart;
				}
				string strFPort = uInt32FPort.ToString();

				XElement xElementTime = xDocXmlInner.Element(lrcNameSpace + "Time");
				if(xElementTime == null ||
					StringHelper.IsNullOrEmpty(xElementTime.Value) ||
					!DateTimeOffset.TryParseExact(xElementTime.Value, "yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dateTimeOffset)) {
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}

				XElement xElementData = xDocXmlInner.Element(lrcNameSpace + "payload_hex");
				if(xElementData == null ||
					StringHelper.IsNullOrEmpty(xElementData.Value)) {
					result = null;
					return ErrorEnum.DataLoRaContentTypeMismatch;
				}

				// This is the same hand-off as in the JSON branch, with the time converted to UTC
				// first.
				ErrorEnum retCode = LoRaBaseDriver.TryParsePayload(strDevEUI, dateTimeOffset.ToUniversalTime().DateTime, xElementData.Value, strFPort, out result);
				return retCode;
			}
			else {
				// Reached when nothing parsed: either there was no header and the body is neither
				// JSON nor XML, or the header names neither format.
				result = null;
				return ErrorEnum.DataLoRaContentTypeMismatch;
			}
		}
	}
}
