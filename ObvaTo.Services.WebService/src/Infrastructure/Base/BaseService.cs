/*
 * Common base for the web services: it keeps the VspClient and StatusInfo given by subclasses and
 * offers them date formats, an archive check for measure points, millisecond Unix timestamp
 * conversion and export of tabular data by ExportType.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Infrastructure.Exporters;

namespace ObvaTo.Services.WebService.Infrastructure.Base
{
	internal class BaseService
	{
		public BaseService(VspClient client, StatusInfo statusInfo)
		{
			VspClient  = client;
			StatusInfo = statusInfo;
		}

		protected static string DefaultDateFormat = "dd.MM.yyyy";
		/// <summary>
		/// "HH" is the 24-hour clock, so 14:05 is printed as "14:05:00".
		/// </summary>
		protected static string DefaultTimeFormat = "HH:mm:ss";

		/// <summary>
		/// Static initializers run in text order, so this line must stay below the two formats it
		/// joins; the result is "dd.MM.yyyy HH:mm:ss".
		/// </summary>
		protected static string DefaultDateTimeFormat = $"{DefaultDateFormat} {DefaultTimeFormat}";

		protected VspClient VspClient { get; }

		protected StatusInfo StatusInfo { get; }

		/// <summary>
		/// True only when the point is linked to node equipment whose type code maps to a known
		/// equipment type flagged IsHaveArchives; an unlinked point or an unknown code gives false.
		/// </summary>
		protected Func<DbMeasureScheme, bool> HasArchives = point =>
		{
			var point_has_arch = false;
			if (point.NodeEquipId != null)
			{
				var equip_type = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) point.NodeEquipId.EquipId.EquipTypeId.Code);
				if (equip_type != null && equip_type.IsHaveArchives) point_has_arch = true;
			}

			return point_has_arch;
		};

		private static readonly DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		protected double? GetUnixDateTick(DateTime? value)
		{
			if (value == null) return null;
			return GetUnixDateTick(value.Value);
		}

		/// <summary>
		/// Gives milliseconds since the UTC epoch, the same unit UnixTimeStampToDateTime reads
		/// back; one day after the epoch gives 86400000.
		/// </summary>
		protected double GetUnixDateTick(DateTime value)
		{
			return (value - StartDateTime).TotalMilliseconds;
		}

		protected DateTime? UnixTimeStampToDateTime(double? unixTimeStamp)
		{
			if (unixTimeStamp == null) return null;
			return UnixTimeStampToDateTime(unixTimeStamp.Value);
		}

		protected DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// The epoch is UTC, so ToLocalTime shifts the result into the server's local time
			// zone.
			var dateTime = StartDateTime.AddMilliseconds(unixTimeStamp).ToLocalTime();
			return dateTime;
		}

		/// <summary>
		/// Spreadsheet and CSV formats go through XlExporter synchronously, and word-processor
		/// formats go through WordExporter asynchronously; any ExportType not listed here returns
		/// null.
		/// </summary>
		protected async Task<byte[]> Export((IEnumerable<string> headers, IEnumerable<IEnumerable<string>> rows) data,
		                                    ExportType                                                          exportType)
		{
			byte[] bytes = null;
			switch (exportType)
			{
				case ExportType.Csv:
					bytes = new XlExporter().Export(data, DevExpress.Export.Xl.XlDocumentFormat.Csv);
					break;
				case ExportType.Pdf:
					bytes = await new WordExporter().ExportPdf(data);
					break;
				case ExportType.Doc:
					bytes = await new WordExporter().Export(data, DevExpress.XtraRichEdit.DocumentFormat.Doc);
					break;
				case ExportType.Rtf:
					bytes = await new WordExporter().Export(data, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
					break;
				case ExportType.Xls:
					bytes = new XlExporter().Export(data, DevExpress.Export.Xl.XlDocumentFormat.Xls);
					break;
				case ExportType.Xlsx:
					bytes = new XlExporter().Export(data, DevExpress.Export.Xl.XlDocumentFormat.Xlsx);
					break;
			}

			return bytes;
		}


		/// <summary>
		/// Equals and GetHashCode both read only the token under Prop, which keeps objects that are
		/// equal on that property in one hash bucket.
		/// </summary>
		protected class JObjectComparer : IEqualityComparer<JObject>
		{
			public string Prop { get; set; }

			public JObjectComparer(string prop)
			{
				Prop = prop;
			}

			public bool Equals(JObject x, JObject y)
			{
				return x[Prop].Equals(y[Prop]);
			}

			public int GetHashCode(JObject obj)
			{
				return obj[Prop].GetHashCode();
			}
		}
	}
}
