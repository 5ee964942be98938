/*
 * Base controller that gives derived controllers the per-user VSP client and status, found by the
 * signed-in user's name in the shared connection map. It also has helpers that turn results into
 * camel-case JSON content, file downloads, and custom error or success responses. Error or success
 * text goes in the body. Optional details go in the X-VSP-Error or X-VSP-Ok header, with line
 * breaks stripped and, on request, wrapped as a UTF-8 Base64 encoded-word. SendMessage pushes a
 * message over SignalR to each connection of the current user.
 */
using System;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Api.Services.Models;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Binders;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.Controllers.Base
{
	[System.Reflection.Obfuscation]
	public class BaseItemController : Controller
	{
		/// <summary>
		/// Unix epoch in UTC; both timestamp helpers count milliseconds from this point.
		/// </summary>
		private static readonly DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private readonly IHubContext<ServiceHub> HubContext;
		private readonly MapConnections Connections;

		/// <summary>
		/// Resolved again on every access from the map entry for the signed-in user's name; a null
		/// entry gives a null client rather than an exception.
		/// </summary>
		protected VspClient Client => Connections[User.Identity.Name]?.VspClient.Client;
		protected StatusInfo StatusInfo => Connections[User.Identity.Name]?.VspClient.StatusInfo;
		protected JsonSerializer Serializer { get; } = new JsonSerializer { ContractResolver = new CamelCasePropertyNamesContractResolver() };

		public BaseItemController(IHubContext<ServiceHub> hubContext, MapConnections connections)
		{
			HubContext = hubContext;
			Connections = connections;
		}

		protected JsonSerializerSettings GetJsonSettings()
		{
			return new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
		}

		/// <summary>
		/// DateTime subtraction ignores Kind, so a Local value is measured as if it were UTC.
		/// Example: a value one second after the epoch gives 1000.
		/// </summary>
		protected double GetUnixDateTick(DateTime value)
		{
			return (value - StartDateTime).TotalMilliseconds;
		}

		protected DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// Adds the milliseconds to the UTC epoch and then converts the result to the server's
			// local time, so a round trip through GetUnixDateTick needs ToUniversalTime first.
			return StartDateTime.AddMilliseconds(unixTimeStamp).ToLocalTime();
		}

		protected ContentResult GetContent(object result)
		{
			return Content(JsonConvert.SerializeObject(result, GetJsonSettings()), "application/json");
		}

		protected void SendMessage(Message message)
		{
			// Blocks with Wait until the send task finishes. The payload is serialized with
			// default settings, not with the camel-case resolver used for content results.
			HubContext.Clients.Clients(Connections.GetConnections(User.Identity.Name)).SendAsync("message", JsonConvert.SerializeObject(message)).Wait();
		}

		/// <summary>
		/// The content type of each export format (ExportType); no type gives an empty string.
		/// </summary>
		private string MimeType(ExportType? type)
		{
			var res = "";

			if (type != null)
			{
				switch (type)
				{
					case ExportType.Csv:
						res = "text/csv";
						break;
					case ExportType.Pdf:
						res = "application/pdf";
						break;
					case ExportType.Rtf:
						res = "application/rtf";
						break;
					case ExportType.Xls:
						res = "application/vnd.ms-excel";
						break;
					case ExportType.Xlsx:
						res = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
						break;
					case ExportType.Doc:
						res = "application/msword";
						break;
					case ExportType.Jpeg:
						res = "image/jpeg";
						break;
					case ExportType.Png:
						res = "image/png";
						break;
					case ExportType.Svg:
						res = "image/svg+xml";
						break;
				}
			}

			return res;
		}

		protected FileContentResult FileContent(byte[] bytes, ExportType exportType, string fileName)
		{
			// The download name is the Base64 form of the UTF-8 file name, so the client must
			// decode it; for example, "a.csv" becomes "YS5jc3Y=".
			var filenameBytes = Encoding.UTF8.GetBytes(fileName);
			var encodedFileName = Convert.ToBase64String(filenameBytes, 0, filenameBytes.Length);

			return File(bytes, MimeType(exportType), encodedFileName);
		}

		/// <param name="statusCode">VSP http status code</param>
		/// <param name="error">VSP error message</param>
		/// <param name="errorHeaderValue">VSP error details</param>
		/// <param name="encodeHeader">If true header value will be Base64-encoded</param>
		protected ActionResult ErrorResult(int statusCode, string error, object errorHeaderValue = null, bool encodeHeader = false, string mediaType = "text/plain; encoding=utf-8")
		{
			if (errorHeaderValue != null)
			{
				// Заголовки HTTP не могут содержать концевые символы строки "\n" и "\r".
				string headerVal = errorHeaderValue.ToString().Replace('\n', ' ').Replace("\r", "");
				// The header name matches GallezaWebContants.VSPErrorHeader. Headers.Add throws
				// ArgumentException if this response already has the header, so the header can be
				// added only once per request.
				Response.Headers.Add("X-VSP-Error", encodeHeader ? EncodeHeader(headerVal) : headerVal);
			}

			// The body is the error text exactly as given, and the status code is passed through
			// unchecked, so custom codes such as 550 reach the client.
			return new ContentResult
			{
				ContentType = mediaType,
				StatusCode = statusCode,
				Content = error,
			};
		}

		/// <param name="detail">Error details, sent Base64-encoded in the X-VSP-Error header when isExposeError is true</param>
		protected ActionResult ErrorResult(int statusCode, string error, string detail, bool isExposeError, string mediaType)
		{
			// The details reach the header only when isExposeError is true, and then they are
			// always Base64-encoded; otherwise no header is added at all.
			return ErrorResult(statusCode, error, isExposeError ? detail : null, true, mediaType);
		}

		protected ContentResult GenericJsonResult(object data, int statusCode)
		{
			var result = GetContent(data);
			result.StatusCode = statusCode;
			return result;
		}

		protected ContentResult ValidationErrorResult(object data)
		{
			var result = GetContent(data);
			// 551 matches GallezaWebContants.ValidationError; 550 and 552 below match Error and
			// UserRightError.
			result.StatusCode = 551;
			return result;
		}

		protected ContentResult ErrorResult(object data)
		{
			var result = GetContent(data);
			result.StatusCode = 550;
			return result;
		}

		protected ContentResult UserRightErrorResult(object data)
		{
			var result = GetContent(data);
			result.StatusCode = 552;
			return result;
		}

		/// <param name="message">VSP success message</param>
		/// <param name="encodeHeader">If true header value will be Base64-encoded</param>
		protected ActionResult OkResult(string message, object headerValue = null, bool encodeHeader = false)
		{
			if (headerValue != null)
			{
				// Заголовки HTTP не могут содержать концевые символы строки "\n" и "\r".
				string headerVal = headerValue.ToString().Replace('\n', ' ').Replace("\r", "");
				// Same header handling as the error path, but under the X-VSP-Ok name, and the
				// response status is fixed at 200.
				Response.Headers.Add("X-VSP-Ok", encodeHeader ? EncodeHeader(headerVal) : headerVal);
			}

			return new ContentResult
			{
				ContentType = "text/plain; encoding=utf-8",
				StatusCode = (int)HttpStatusCode.OK,
				Content = message,
			};
		}

		protected void LogModelErrors<T>(ILogger<T> logger)
		{
			// Writes one log entry per model error, formatted as "key: message"; a valid model
			// state logs nothing.
			if (ModelState.IsValid)
				return;

			foreach (var stateKvp in ModelState)
				foreach (var error in stateKvp.Value.Errors)
					logger.LogError(stateKvp.Key + ": " + error.ErrorMessage);
		}

		/// <param name="text">Uses UTF-8 encoding and Base64 encodes given string</param>
		protected static string EncodeHeader(string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			var base64 = Convert.ToBase64String(bytes);
			// MIME encoded-word form: for example, "ok" has the UTF-8 bytes 6F 6B, which give
			// Base64 "b2s=", so the result is "=?UTF-8?B?b2s=?=".
			return "=?UTF-8?B?" + base64 + "?=";
		}
	}
}
