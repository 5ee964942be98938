/*
 * Opens an Excel workbook, as OOXML for ".xlsx" and as legacy OLE2 otherwise, and checks that its
 * first sheet has the expected layout before reading a system number and serial number from fixed
 * cells. LoadFromFile does not throw; it records the outcome in Error, which becomes Ok only after
 * the header row, system number and serial number have all been read. The static TryGet helpers
 * convert numeric or string cells into typed values and return false for a null cell or any other
 * cell type. TryGetDateTimeValue is not called by LoadFromFile.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObvaTo.Data;

namespace ObvaTo.External
{
	public class ExternalFileAlritroExcel : ExternalDataObject
	{
		/// <summary>
		/// TryGetDateTimeValue tries these exact day.month.year patterns, with fewer time parts in
		/// each one, using the invariant culture.
		/// </summary>
		private static readonly string[] DateTimeFormats =
				new string[]
						{"dd.MM.yyyy HH:mm:ss",
								"dd.MM.yyyy HH:mm",
								"dd.MM.yyyy HH",
								"dd.MM.yyyy"};

		/// <summary>
		/// Each entry is compared by prefix with the cell at the same column index in the header
		/// row, so a cell reading "T1 (°C)" matches "T1".
		/// </summary>
		private static readonly string[] Headers =
				new string[] {"Дата", "T1", "T2,", "V1", "M1", "V2", "M2", "dV", "dM", "Q", "ВНР", "ВОС", "Код ВОС"};
		public string Name { get; set; }

		public string FilePath { get; set; }

		public string SerialNumber { get; set; }

		public int SystemNumber { get; set; }

		/// <summary>
		/// LoadFromFile does not change this value.
		/// </summary>
		public PollDataTypeEnum PollDataType { get; set; } = PollDataTypeEnum.Gigacal;
	
		public ExternalTableStatistic TableStatistic { get; set; }

		public static ExternalFileAlritroExcel LoadFromFile(string filePath)
		{
			ExternalFileAlritroExcel result = new ExternalFileAlritroExcel() {FilePath = filePath};
			// Name is set before the existence check, so even a failed result carries the file's
			// base name.
			result.Name = Path.GetFileNameWithoutExtension(filePath);
			if (!File.Exists(filePath))
			{
				result.Error = ErrorEnum.FileNotExist;
				return result;
			}

			try
			{
				using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					stream.Position = 0;
					// XSSFWorkbook assumes the file is an OOXML file and HSSFWorkbook an OLE2 file.
					IWorkbook wk = filePath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ?
							new XSSFWorkbook(stream) as IWorkbook :
							new HSSFWorkbook(stream) as IWorkbook;
					ISheet sheet = wk.GetSheetAt(0);
					string strValue;
					double numericValue;
					// Row indexes are zero-based, so 16 is the sheet's 17th row.
					IRow row = sheet.GetRow(16);
					
					if (row != null)
					{
						for (int i = 0; i < Headers.Length; i++)
						{
							// The loop stops at the first mismatch; a blank, formula or boolean
							// cell makes TryGetStringValue return false and counts as a mismatch.
							if (!TryGetStringValue(row.GetCell(i), out strValue) ||
							    !strValue.StartsWith(Headers[i]))
							{
								result.Error = ErrorEnum.FileBadDataFormat;
								return result;
							}
						}
					}
					else
					{
						result.Error = ErrorEnum.FileBadDataFormat;
						return result;
					}

					// Cell B5; "?." turns a missing row into a null cell, which the helper
					// rejects. The cast drops any fraction, so 3.9 becomes 3.
					if (TryGetNumericValue(sheet.GetRow(4)?.GetCell(1), out numericValue))
					{
						result.SystemNumber = (int)numericValue;
					}
					else
					{
						result.Error = ErrorEnum.FileBadDataFormat;
						return result;
					}

					// Cell B12; a numeric serial is turned into text by double.ToString, so 123456
					// becomes "123456".
					if (TryGetStringValue(sheet.GetRow(11)?.GetCell(1), out strValue))
					{
						result.SerialNumber = strValue;
						result.Error = ErrorEnum.Ok;
					}
					else
					{
						result.Error = ErrorEnum.FileBadDataFormat;
						return result;
					}
				}
			}
			catch (Exception e)
			{
				// An IOException, such as a locked file or one deleted after the existence check,
				// becomes a read error; any other exception, such as malformed workbook content,
				// becomes a parse error.
				if (e is IOException)
					result.Error = ErrorEnum.SourceFileReadError;
				else
					result.Error = ErrorEnum.SourceFileParseError;
			}

			return result;
		}

		
		public static bool TryGetStringValue(ICell cell, out string value)
		{
			value = null;
			if (cell == null)
				return false;
			if (cell.CellType == CellType.Numeric)
			{
				// Uses the current culture, so a fractional value may be written with a comma or a
				// dot.
				value = cell.NumericCellValue.ToString();
			}
			else if (cell.CellType == CellType.String)
			{
				value = cell.StringCellValue;
			}
			else
			{
				return false;
			}

			return true;
		}


		public static bool TryGetNumericValue(ICell cell, out double value)
		{
			value = 0.0;
			if (cell == null)
				return false;
			if (cell.CellType == CellType.Numeric)
			{
				value = cell.NumericCellValue;
			}
			else if (cell.CellType == CellType.String)
			{
				// Commas are replaced by dots before an invariant parse, so "12,5" gives 12.5,
				// while "1,234.5" becomes "1.234.5" and fails.
				if (!double.TryParse(cell.StringCellValue.Replace(",", "."), NumberStyles.Any,
						CultureInfo.InvariantCulture,
						out value))
					return false;
			}
			else
			{
				return false;
			}

			return true;
		}

		public static bool TryGetDateTimeValue(ICell cell, out DateTime value)
		{
			value = default(DateTime);
			if (cell == null)
				return false;
			if (cell.CellType == CellType.Numeric)
			{
				// A numeric cell is read as an Excel date serial; if DateCellValue gives null,
				// value stays at the default DateTime and the method still returns true.
				value = cell.DateCellValue ?? default(DateTime);
			}
			else if (cell.CellType == CellType.String)
			{
				// Text with a day, month, year, hours and minutes matches the second pattern;
				// anything else not matching a pattern exactly returns false.
				if (!DateTime.TryParseExact(cell.StringCellValue,
						DateTimeFormats,
						CultureInfo.InvariantCulture,
						DateTimeStyles.None,
						out value))
					return false;
			}
			else
			{
				return false;
			}

			return true;
		}
	}
}
