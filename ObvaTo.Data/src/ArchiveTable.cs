/*
 * Converts an archive table, meaning its table description, column headers and time-stamped rows
 * of string values, to and from an XML element named "Table". ToXml writes the equipment type code
 * and table parameter id, and FromXml uses them to look the table description up again. Row values
 * are Base64-encoded before they are joined with ";", so a value that itself contains ";" still
 * splits back correctly. Timestamps use a fixed invariant pattern that keeps whole seconds only.
 * Rows are rebuilt with the span of the restored TableInfoBag, so that bag is set before any row
 * is read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.Transport;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Data
{
	/// <summary>
	/// Архивная таблица
	/// </summary>
	public class ArchiveTable
	{
		/// <summary>
		/// Параметры используемой таблицы
		/// </summary>
		public TableInfoBag TableInfoBag { get; set; }
		/// <summary>
		/// Заголовки архива
		/// </summary>
		public string[] ArchiveHeaders { get; set; }
		/// <summary>
		/// Строки
		/// </summary>
		public List<ArchiveTableRow> Rows { get; private set; }
		/// <summary>
		/// Все запросы EquipSettings
		/// </summary>
		public List<RequestDef> EquipSettingsResponses { get; private set; }
		/// <summary>
		/// Starts as ErrorEnum.Unknown. It is not written by ToXml, so a table read back by FromXml
		/// always has Unknown here.
		/// </summary>
		public ErrorEnum Error { get; set; }
		public ArchiveTable()
		{
			EquipSettingsResponses = new List<RequestDef>();
			Rows = new List<ArchiveTableRow>();
			Error = ErrorEnum.Unknown;
		}
		/// <summary>
		/// TableInfoBag, its TableInfo and ArchiveHeaders must be set before this is called.
		/// EquipSettingsResponses and Error are not serialized.
		/// </summary>
		public XElement ToXml()
		{
			var root = new XElement("Table");
			root.Add(new XAttribute("EquipTypeId", ((int)TableInfoBag.TableInfo.EquipTypeInfo.Code).ToString()));
			root.Add(new XAttribute("TableParamId", TableInfoBag.TableInfo.ParamId.ToString()));
			// UsedSpan is written only when it differs from the table's own span and is not Empty.
			// FromXml passes null when the attribute is absent.
			if (TableInfoBag.UsedSpan != TableInfoBag.TableInfo.Span && TableInfoBag.UsedSpan != ArchiveTimeSpan.Empty)
			{
				root.Add(new XAttribute("UsedSpan", TableInfoBag.UsedSpan.ToString()));
			}
			root.Add(new XAttribute("ArchiveHeaders", StringHelper.Concat(ArchiveHeaders, ";")));
			if (Rows.Count > 0)
			{
				var xRows = new XElement("Rows");
				foreach (var row in Rows)
				{
					var xRow = new XElement("Row");
					xRow.Add(new XAttribute("TimeStamp", row.TimeStamp.Time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
					// Each value becomes UTF-8 bytes and then Base64, which contains no ";". For
					// example, "a;b" is written as "YTti".
					xRow.Add(new XAttribute("Values", StringHelper.Concat(row.Values.Select(c => Convert.ToBase64String(Encoding.UTF8.GetBytes(c))), ";")));
					xRows.Add(xRow);
				}
				root.Add(xRows);
			}
			return root;
		}
		/// <summary>
		/// This is the inverse of ToXml. A root element not named "Table" throws ArgumentException
		/// with its local name. A missing required attribute, or one whose number or date cannot be
		/// parsed, also fails here.
		/// </summary>
		public static ArchiveTable FromXml(XElement xObject)
		{
			if (xObject.Name != "Table")
			{
				throw new ArgumentException(xObject.Name.LocalName);
			}
			var result = new ArchiveTable();
			XAttribute xAttrib;
			// The equipment type comes from the integer code, and the table is then picked from
			// its Tables by TableParamId.
			var tableInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)int.Parse(xObject.Attribute("EquipTypeId").Value)).Tables[int.Parse(xObject.Attribute("TableParamId").Value)];
			ArchiveTimeSpan? usedSpan = null;
			if ((xAttrib = xObject.Attribute("UsedSpan")) != null)
			{
				usedSpan = ArchiveTimeSpan.Parse(xAttrib.Value);
			}
			// This must come before the row loop, because every row timestamp is built from this
			// bag's UsedSpan.
			result.TableInfoBag = new TableInfoBag(tableInfo, usedSpan);
			result.ArchiveHeaders = StringHelper.Split(xObject.Attribute("ArchiveHeaders").Value, ";");

			XElement xRows;
			// If there is no Rows element, the table keeps its empty Rows list. ToXml leaves that
			// element out when there are no rows.
			if ((xRows = xObject.Element("Rows")) != null)
			{
				foreach (var xRow in xRows.Elements("Row"))
				{
					// The timestamp must match "dd.MM.yyyy HH:mm:ss" exactly. Each ";"-separated
					// piece is Base64-decoded and then read back as UTF-8.
					var row = new ArchiveTableRow(
						new ArchiveTimeStamp(result.TableInfoBag.UsedSpan, DateTime.ParseExact(xRow.Attribute("TimeStamp").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)),
						StringHelper.Split(xRow.Attribute("Values").Value, ";").Select(c => Encoding.UTF8.GetString(Convert.FromBase64String(c))).ToArray()
					);
					result.Rows.Add(row);
				}
			}
			return result;
		}
	}
	public class ArchiveTableRow
	{
		public ArchiveTimeStamp TimeStamp { get; private set; }
		public string[] Values { get; private set; }
		public ArchiveTableRow(ArchiveTimeStamp timeStamp, string[] values)
		{
			TimeStamp = timeStamp;
			Values = values;
		}
	}
}
