/*
 * Builds request frames for the device protocol and turns the device's replies into the tab- and
 * form-feed-delimited strings that the rest of the driver consumes. OnProcessRequest assembles the
 * frame from the task's request type, ArrayCode, ArrayFormat, Stage and RowKey.
 * OnCompleteRequestData writes the bus address and checksum into that buffer, relying on its
 * layout. OnProcessResponse parses the reply, and for multi-step exchanges (a write read back, a
 * date read followed by a time read, contract-day archive checks) it changes EquipTask.Stage,
 * ParamNumber, Tag or TempData and calls OnProcessRequest again so the next request is built.
 * Single-parameter replies go through CorrectParamResponse, which normalises the unit text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Драйвер Лоцмана протокол Связи с ПЭВМ
	/// </summary>
	public class SpDataDriver : LogikaDriverBase
	{
		/// <summary>
		/// Maps unit strings that MeasureUnitHelper.FindMeasureUnit does not recognise to unit
		/// types; CorrectParamResponse uses it only as a fallback. It is static but is assigned in
		/// every constructor, so all instances share the table built by the most recent one.
		/// </summary>
		private static ReadOnlyDictionary<String, MeasureUnitTypeEnum> WrongMeasureUnit;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="equipTypeInfo">Информация о типе оборудования</param>
		public SpDataDriver(EquipTypeInfo equipTypeInfo)
			: base(equipTypeInfo, Protocols.SpData)
		{
			// Lookup is an exact string match, so "кДж/кг" with a trailing space needs its own
			// key.
			WrongMeasureUnit = new ReadOnlyDictionary<String, MeasureUnitTypeEnum>(new Dictionary<String, MeasureUnitTypeEnum>()
			                                                                           {
				                                                                           {"'C", MeasureUnitTypeEnum.PrDegreeCelsius},
				                                                                           {"1/'C", MeasureUnitTypeEnum.PrThermalExpansion},
				                                                                           {"Тм3", MeasureUnitTypeEnum.PrThousandCubicMeters},
				                                                                           {"Тм3/ч", MeasureUnitTypeEnum.PrThousandCubicMetersPerHour},
				                                                                           {"б/р", MeasureUnitTypeEnum.Dimensionless},
				                                                                           {"кгс/cм2", MeasureUnitTypeEnum.PrKilogramsForceSquareCentimeter},
				                                                                           {"ГКал", MeasureUnitTypeEnum.PrGigaCalories},
				                                                                           {"ГКал/ч", MeasureUnitTypeEnum.PrGigaCaloriesPerHour},
				                                                                           {"кДж/кг", MeasureUnitTypeEnum.PrKilojoulePerKilogram},
				                                                                           {"кДж/кг ", MeasureUnitTypeEnum.PrKilojoulePerKilogram},
			                                                                           });
		}

		#region Process

		/// <summary>
		/// Обработка после заполнения буфера запроса
		/// </summary>
		/// <param name="data">Структура с входными и выходными данными</param>
		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			// Сетевой адрес устройства
			byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
			// Starts at index 2, where OnProcessRequest placed the raw bus address byte.
			Array.Copy(address, 0, data.RequestData, 2, address.Length);

			//Контрольная сумма
			byte[] sum = Protocol.GetSum(ref data.RequestData, 2, data.RequestData.Length - 4);
			// The sum covers Length-4 bytes starting at index 2, leaving out the two leading bytes
			// and the two trailing bytes; for a 30-byte frame that is indexes 2 to 27. The result
			// overwrites the end of the buffer, where OnProcessRequest left two 0x00 placeholders.
			Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
		}

		/// <summary>
		/// Обработка заполнения буфера запроса
		/// </summary>
		/// <param name="data">Структура с входными и выходными данными</param>
		protected override void OnProcessRequest(ProcessRequestData data)
		{
			EquipTask equipTask = data.EquipTask;

			// A write with no value fails with ValueWriteIsNull before any frame is built, so
			// RequestData is left as it was.
			if (equipTask.RequestType == RequestTypeEnum.WriteParameter)
				if (equipTask.ValueWrite == null)
				{
					data.Error = ErrorEnum.ValueWriteIsNull;
					return;
				}
			List<byte> requestData = new List<byte>();
			requestData.Add(0x10);
			requestData.Add(0x01);
			requestData.Add((byte)Equip.EquipDef.BusAddress);
			// An address equal to 0x10, the byte that opens every marker pair in the frame, is
			// written twice.
			if (Equip.EquipDef.BusAddress == 0x10)
				requestData.Add(0x10);

			// With no gateway, or when the gateway is the device itself, the device address is
			// used; otherwise the gateway address is used, with the top bit set in both cases.
			// Example: BusAddress 5 and gateway 3 give 0x83.
			if (!Equip.EquipDef.BusAddressGatewayEquip.HasValue || Equip.EquipDef.BusAddress == Equip.EquipDef.BusAddressGatewayEquip.Value)
				requestData.Add((byte)(Equip.EquipDef.BusAddress | 0x80));
			else
				requestData.Add((byte)(Equip.EquipDef.BusAddressGatewayEquip | 0x80));
			requestData.Add(0x10);
			requestData.Add(0x1F);
			// Picks the command byte. For a single parameter (ArrayCode 0), format 1 uses 0x14 for
			// a write and 0x0C for a read, format 30 uses 0x19, any other write uses 0x03 and any
			// other read uses 0x1D. Every "write" here means WriteParameter at Stage 0 only; later
			// stages take the read bytes.
			if (data.EquipTask.ReqParam.ArrayCode == 0)
			{
				if (data.EquipTask.ReqParam.ArrayFormat == 1)
				{
					if (equipTask.RequestType == RequestTypeEnum.WriteParameter && equipTask.Stage == 0)
						requestData.Add(0x14);
					else
						requestData.Add(0x0C);
				}
				else if (data.EquipTask.ReqParam.ArrayFormat == 30)
				{
					requestData.Add(0x19);
				}
				else if (equipTask.RequestType == RequestTypeEnum.WriteParameter && equipTask.Stage == 0)
				{
					requestData.Add(0x03);
				}
				else
				{
					requestData.Add(0x1D);
				}
			}
			else if (data.EquipTask.RowKey != null && data.EquipTask.ReqParam.ArrayFormat == 63)
			{
				// In stages 0 and 1 a contract-day archive row (ParamNumber 0xFFFC or above) first
				// reads plain parameters with 0x1D to get the device's date and hour. Only later
				// stages read the archive itself with 0x18.
				if ((data.EquipTask.Stage == 0 || data.EquipTask.Stage == 1) && data.EquipTask.ReqParam.ParamNumber >= 0xFFFC)
				{
					requestData.Add(0x1D);
				}
				else
				{
					requestData.Add(0x18);
				}
			}
			else if (data.EquipTask.RowKey == null && data.EquipTask.ReqParam.ArrayFormat == 63)
			{
				requestData.Add(0x19);
			}
			else if (data.EquipTask.ReqParam.ArrayFormat == 62)
			{
				requestData.Add(0x0E);
			}
			else if (data.EquipTask.ReqParam.ArrayFormat == 40)
			{
				if (equipTask.RequestType == RequestTypeEnum.WriteParameter && equipTask.Stage == 0)
					requestData.Add(0x14);
				else
					requestData.Add(0x0C);
			}
			else
			{
				// An unknown format with a non-zero ArrayCode ends with NotSpecified, and
				// RequestData is not replaced.
				data.Error = ErrorEnum.NotSpecified;
				return;
			}

			requestData.Add(0x10);
			requestData.Add(0x02);
			requestData.Add(0x09);
			Encoding encoding = Encoding.ASCII;
			// The channel number is sent as ASCII decimal digits, so channel 12 becomes the two
			// bytes of "12".
			byte[] bytes = encoding.GetBytes(data.EquipTask.ReqParam.ChannelNumber.ToString(CultureInfo.InvariantCulture));
			requestData.AddRange(bytes);

			if (data.EquipTask.RowKey != null && data.EquipTask.ReqParam.ArrayFormat == 63)
				if ((data.EquipTask.Stage == 0 || data.EquipTask.Stage == 1) && data.EquipTask.ReqParam.ParamNumber >= 0xFFFC)
				{
					// For the contract-day check, parameter 60 is asked for in stage 0 and 61 in
					// stage 1. OnProcessResponse parses the first reply as day-month-year and the
					// second as hour.
					int number = 60;
					if (data.EquipTask.Stage == 1)
						number = 61;
					requestData.Add(0x09);
					bytes = encoding.GetBytes(number.ToString(CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
				}
				else
				{
					requestData.Add(0x09);
					bytes = encoding.GetBytes(data.EquipTask.ReqParam.ParamNumber.ToString(CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
				}
			else
			{
				requestData.Add(0x09);
				bytes = encoding.GetBytes(data.EquipTask.ReqParam.ParamNumber.ToString(CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
			}
			// Format 40 adds an index field. A write uses the row index, or "0" when there is no
			// row. A read with no row uses "0", and otherwise the row index. A fixed 0x31 field
			// and the 0x0C terminator follow.
			if (data.EquipTask.ReqParam.ArrayFormat == 40)
			{
				if (equipTask.RequestType == RequestTypeEnum.WriteParameter && equipTask.Stage == 0)
				{
					requestData.Add(0x09);
					if (data.EquipTask.RowKey != null)
					{
						bytes = encoding.GetBytes(data.EquipTask.RowKey.GetIndex().ToString(CultureInfo.InvariantCulture));
						requestData.AddRange(bytes);
					}
					else
					{
						requestData.Add(0x30);
					}
				}
				else if (data.EquipTask.RowKey == null)
				{
					requestData.Add(0x09);
					requestData.Add(0x30);
				}
				else
				{
					requestData.Add(0x09);
					bytes = encoding.GetBytes(data.EquipTask.RowKey.GetIndex().ToString(CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
				}
				requestData.Add(0x09);
				requestData.Add(0x31);
				requestData.Add(0x0C);
			}
			else if (data.EquipTask.ReqParam.ArrayFormat == 1)
			{
				requestData.Add(0x09);
				// Format 1 takes its index from ArrayStart instead of the row key.
				bytes = encoding.GetBytes(data.EquipTask.ReqParam.ArrayStart.ToString(CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
				requestData.Add(0x09);
				requestData.Add(0x31);
				requestData.Add(0x0C);
			}
			else
			{
				requestData.Add(0x0C);
			}

			// Only the first write stage carries the value. Encoding.ASCII replaces any non-ASCII
			// character with '?'.
			if (equipTask.RequestType == RequestTypeEnum.WriteParameter && equipTask.Stage == 0)
			{
				requestData.Add(0x09);
				bytes = encoding.GetBytes(equipTask.ValueWrite);
				requestData.AddRange(bytes);
				requestData.Add(0x0C);
			}

			// Adds a date group for archive rows in formats 63 and 62. The inner test skips it in
			// the contract-day stages, which are plain parameter reads. Format 63 takes the time
			// from GetContractArchiveTime and format 62 takes the end of the range. Fields are
			// day, month, year minus 2000, and hour, each two digits, followed by two fixed "00"
			// fields; day 5 becomes "05" and year 2007 becomes "07".
			if (data.EquipTask.ReqParam.ArrayFormat == 63 && data.EquipTask.RowKey != null || data.EquipTask.ReqParam.ArrayFormat == 62 && data.EquipTask.RowKey != null)
			{
				if (data.EquipTask.RowKey == null || data.EquipTask.ReqParam.ArrayFormat != 63 || ((data.EquipTask.Stage != 0 && data.EquipTask.Stage != 1) || data.EquipTask.ReqParam.ParamNumber < 0xFFFC))
				{
					DateTime dateTime = data.EquipTask.ReqParam.ArrayFormat == 63 ? GetContractArchiveTime(data) : data.EquipTask.Range.End.GetTime();
					requestData.Add(0x09);
					bytes = encoding.GetBytes(dateTime.Day.ToString("00", CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
					requestData.Add(0x09);
					bytes = encoding.GetBytes(dateTime.Month.ToString("00", CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
					requestData.Add(0x09);
					bytes = encoding.GetBytes((dateTime.Year - 2000).ToString("00", CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
					requestData.Add(0x09);
					bytes = encoding.GetBytes(dateTime.Hour.ToString("00", CultureInfo.InvariantCulture));
					requestData.AddRange(bytes);
					requestData.Add(0x09);
					requestData.Add(0x30);
					requestData.Add(0x30);
					requestData.Add(0x09);
					requestData.Add(0x30);
					requestData.Add(0x30);
					requestData.Add(0x0C);
				}
			}

			// Format 62 adds a second date group taken from the start of the range, so its frame
			// carries the end group first and the start group second.
			if (data.EquipTask.ReqParam.ArrayFormat == 62 && data.EquipTask.RowKey != null)
			{
				DateTime dateTime = data.EquipTask.Range.Start.GetTime();
				requestData.Add(0x09);
				bytes = encoding.GetBytes(dateTime.Day.ToString("00", CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
				requestData.Add(0x09);
				bytes = encoding.GetBytes(dateTime.Month.ToString("00", CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
				requestData.Add(0x09);
				bytes = encoding.GetBytes((dateTime.Year - 2000).ToString("00", CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
				requestData.Add(0x09);
				bytes = encoding.GetBytes(dateTime.Hour.ToString("00", CultureInfo.InvariantCulture));
				requestData.AddRange(bytes);
				requestData.Add(0x09);
				requestData.Add(0x30);
				requestData.Add(0x30);
				requestData.Add(0x09);
				requestData.Add(0x30);
				requestData.Add(0x30);
				requestData.Add(0x0C);
			}

			requestData.Add(0x10);
			requestData.Add(0x03);
			// These two zero bytes only reserve room for the checksum that OnCompleteRequestData
			// writes later.
			requestData.Add(0x00);
			requestData.Add(0x00);
			data.RequestData = new byte[requestData.Count];
			requestData.CopyTo(data.RequestData);
			data.Error = ErrorEnum.Ok;
		}


		/// <summary>
		/// Получить время договорного дня
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private DateTime GetContractArchiveTime(ProcessRequestData data)
		{
			// Starts from the row key's time and applies the contract hour and day from the
			// equipment settings. Both default to 0 and 1; a value that is missing, fails to parse
			// or is below that bound keeps the default.
			var dateTime = data.EquipTask.RowKey.GetTime();
			var day = dateTime.Day;
			var month = dateTime.Month;
			var year = dateTime.Year;
			var hour = dateTime.Hour;
			var minute = dateTime.Minute;
			var second = dateTime.Second;

			var contractTime = 0;
			var contractDay = 1;
			String value;
			String strVal;
			if (EquipTypeInfo != null)
			{
				value = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractTime", data.EquipTask.Equip.EquipDef.Settings);
				strVal = value;
				if (value != null && Int32.TryParse(strVal, out Int32 result) && result >= 0)
					contractTime = result;
				value = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractDay", data.EquipTask.Equip.EquipDef.Settings);
				strVal = value;
				if (value != null && Int32.TryParse(strVal, out result) && result >= 1)
					contractDay = result;
			}
			if (contractTime < 0)
				contractTime = 0;
			if (contractDay < 0)
				contractDay = 1;

			// ParamNumber 0xFFFA and above zeroes minutes and seconds. 0xFFFC and above also sets
			// the hour to the contract hour when it lies in 0 to 23, and exactly 0xFFFE also sets
			// the day to the contract day when it lies in 1 to 28, so the day is valid in every
			// month. Example: row 17th 10:37:12 with contract hour 9 and day 25 gives 25th
			// 09:00:00 for 0xFFFE, 17th 09:00:00 for 0xFFFD, and 17th 10:00:00 for 0xFFFA.
			if (data.EquipTask.ReqParam.ParamNumber >= 0xFFFA)
			{
				minute = 0;
				second = 0;
				if (data.EquipTask.ReqParam.ParamNumber >= 0xFFFC)
				{
					if (contractTime >= 0 && contractTime <= 23)
						hour = contractTime;
					if (data.EquipTask.ReqParam.ParamNumber == 0xFFFE && contractDay >= 1 && contractDay <= 28)
						day = contractDay;
				}
			}
			dateTime = new DateTime(year, month, day, hour, minute, second);
			return dateTime;
		}

		/// <summary>
		/// Обработка данных с драйвера
		/// </summary>
		/// <param name="data">Структура с входными и выходными данными</param>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			SpDataPackageInfo spData = SpDataProtocol.Unpack(data.ResponseData);
			if (spData == null)
			{
				// A reply that SpDataProtocol.Unpack cannot unpack yields ParsingOnStringsError
				// and no value.
				data.Error = ErrorEnum.ParsingOnStringsError;
				return;
			}
			// The payload is recoded from code page 866 to 1251 and decoded as 1251, so Cyrillic
			// text in the reply compares equal to the string literals used below.
			spData.Data = Encoding.Convert(Encoding.GetEncoding(866), Encoding.GetEncoding(1251), spData.Data);
			string str = Encoding.GetEncoding(1251).GetString(spData.Data, 0, spData.Data.Length);
			// When this sequence appears anywhere, the whole reply is replaced by the fixed text,
			// not only the matching part.
			if (str.Contains("\t0\t99\t\t?\f"))
				str = "\t0\t99\f\tA79\tб/р\t\f";


			// Drops everything up to and including the first '\f'. When there is no '\f', IndexOf
			// returns -1, so nothing is removed.
			str = str.Remove(0, str.IndexOf('\f') + 1);

			// An empty reply to a write counts as accepted. Stage 1 then rebuilds the request
			// without the value group and with the read command byte, so the written value is read
			// back. Any text in the reply is returned as the value with WriteReadOnly.
			if (data.EquipTask.RequestType == RequestTypeEnum.WriteParameter && data.EquipTask.Stage == 0)
			{
				if (StringHelper.IsNullOrWhiteSpace(str))
				{
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					return;
				}
				else
				{
					data.Value = str;
					data.Error = ErrorEnum.WriteReadOnly;
					return;
				}
			}
			else
			{
				// Format 10 joins a date from ParamNumber (day-month-year) with a time from
				// ParamNumber+1 (hour:minute:second). The reply starts with '\t', so vals[0] is
				// empty and fields 1 to 3 are the numbers; a field that fails to parse becomes 0.
				if (data.EquipTask.ReqParam.Format == 10)
				{
					if (data.EquipTask.Stage == 0)
					{
						var vals = str.Split('-', '\f', '\t');
						int.TryParse(vals[1], out Int32 i);
						int.TryParse(vals[2], out Int32 i2);
						int.TryParse(vals[3], out Int32 i3);
						// On the first date read, day, month and two-digit year go into
						// TempData[0..2], and TempData[3] becomes a counter for date re-reads. Tag
						// holds "dd.MM.yyyy", and the time parameter is requested next.
						if (data.EquipTask.Tag == null)
						{
							data.EquipTask.TempData.Add((byte)i);
							data.EquipTask.TempData.Add((byte)i2);
							data.EquipTask.TempData.Add((byte)i3);
							// Two-digit years below 70 map to 20xx and the rest to 19xx: 05 gives
							// 2005 and 95 gives 1995.
							if (i3 < 70)
								i3 += 2000;
							else
								i3 += 1900;
							data.EquipTask.Tag = i.ToString("00") + "." + i2.ToString("00") + "." + i3.ToString("0000");
							data.EquipTask.TempData.Add(0);
							data.EquipTask.Stage++;
							data.EquipTask.ReqParam.ParamNumber = (ushort)(data.EquipTask.ReqParam.ParamNumber + 1);
							OnProcessRequest(data);
							return;
						}
						else
						{
							// On the date re-read, a changed day means the date rolled over
							// between the reads. The new date is kept and the time is read again;
							// otherwise the date+time string already in Tag becomes the result.
							if (i != data.EquipTask.TempData[0])
							{
								if (i3 < 70)
									i3 += 2000;
								else
									i3 += 1900;
								data.EquipTask.Tag = i.ToString("00") + "." + i2.ToString("00") + "." + i3.ToString("0000");
								data.EquipTask.Stage++;
								data.EquipTask.ReqParam.ParamNumber = (ushort)(data.EquipTask.ReqParam.ParamNumber + 1);
								OnProcessRequest(data);
								return;
							}
							else
							{
								str = (string)data.EquipTask.Tag;
							}
						}
					}
					else
					{
						var vals = str.Split(':', '\f', '\t');
						int.TryParse(vals[1], out Int32 i);
						int.TryParse(vals[2], out Int32 i2);
						int.TryParse(vals[3], out Int32 i3);
						// Builds the final "\tdate time\tformat\f" text in Tag. The first time
						// this branch runs (TempData[3] is 0), it goes back to stage 0 to read the
						// date again. The second time, it restores ParamNumber and falls through
						// with the assembled text.
						str = "\t";
						str += data.EquipTask.Tag;
						str += " ";
						str += i.ToString("00") + ":" + i2.ToString("00") + ":" + i3.ToString("00");
						str += "\t";
						str += "дд.мм.гггг чч:мн:сс";
						str += "\f";
						data.EquipTask.Tag = str;
						if (data.EquipTask.TempData[3] == 0)
						{
							data.EquipTask.Stage--;
							data.EquipTask.ReqParam.ParamNumber--;
							data.EquipTask.TempData[3]++;
							OnProcessRequest(data);
							return;
						}
						else
							data.EquipTask.ReqParam.ParamNumber--;
					}
				}
				// Header listing: each '\f' group up to the first blank one is split on '\t', and
				// field 1 is the parameter name, stripped of the listed suffixes. With ArrayCode
				// above 0 each name becomes its own group after "\tTime\f"; otherwise all names
				// are joined with spaces into a single "\tTime ...\f" group.
				if (data.EquipTask.RowKey == null && data.EquipTask.ReqParam.ArrayFormat == 63 || data.EquipTask.ReqParam.ArrayFormat == 30)
				{
					string[] strArray = str.Split('\f');
					str = "\tTime" + (data.EquipTask.ReqParam.ArrayCode > 0 ? "\f" : string.Empty);
					Int32 currentIndex = 0;
					data.EquipTask.Tag = new List<Int32>();
					foreach (var part in strArray.TakeWhile(part => !StringHelper.IsNullOrWhiteSpace(part)).Select(part => part.Split('\t')))
					{
						part[1] = part[1].Replace("(ч)", "");
						part[1] = part[1].Replace("(с)", "");
						part[1] = part[1].Replace("(м)", "");
						part[1] = part[1].Replace("_ч_", "");
						part[1] = part[1].Replace("_с_", "");
						part[1] = part[1].Replace("_м_", "");
						part[1] = part[1].Replace("(c)", ""); //английская c 
						if (part[1].Contains("НСот"))
							//Бесполезные младшие разряды в энергии
							((List<Int32>)data.EquipTask.Tag).Add(currentIndex);

						//Лимит длины имени параметра в ТВ-8 
						if (data.EquipTask.Equip.EquipDef.EquipTypeCode == Data.EquipTypeCodeEnum.Tv8 && part[1].Contains("Vт"))
							part[1] = part[1].Replace("Vт", "Voт");

						str = str + (data.EquipTask.ReqParam.ArrayCode > 0 ? "\t" : " ") + part[1] + (data.EquipTask.ReqParam.ArrayCode > 0 ? "\f" : string.Empty);
						currentIndex++;
					}
					str += data.EquipTask.ReqParam.ArrayCode > 0 ? string.Empty : "\f";
				}
				else if (data.EquipTask.RowKey != null && data.EquipTask.ReqParam.ArrayFormat == 63)
				{
					// Contract-day check. Stage 0 compares the device's date with the contract
					// time from GetContractArchiveTime: on a match it reads the device hour in
					// stage 1, otherwise it reads the archive in stage 2. IsParseOnly skips the
					// check and goes straight to parsing the record.
					if ((data.EquipTask.RowKey != null && data.EquipTask.ReqParam.ArrayFormat == 63) && ((data.EquipTask.Stage == 0 || data.EquipTask.Stage == 1) && (data.EquipTask.ReqParam.ParamNumber >= 0xFFFC && !data.EquipTask.IsParseOnly)))
					{
						DateTime dt = GetContractArchiveTime(data);
						if (data.EquipTask.Stage == 0)
						{
							var vals = str.Split('-', '\f', '\t');
							Int32 day = 1;
							Int32 month = 1;
							Int32 year = 70;
							Int32.TryParse(vals[1], out day);
							Int32.TryParse(vals[2], out month);
							Int32.TryParse(vals[3], out year);
							if (year < 70)
								year += 2000;
							else
								year += 1900;
							if (dt.Day == day && dt.Month == month && dt.Year == year)
							{
								data.EquipTask.Stage++;
								OnProcessRequest(data);
								return;
							}
							else
							{
								data.EquipTask.Stage = 2;
								OnProcessRequest(data);
								return;
							}
						}
						else if (data.EquipTask.Stage == 1)
						{
							var vals = str.Split(':', '\f', '\t');
							Int32 hour = 0;
							Int32.TryParse(vals[1], out hour);
							// When the device hour is still below the contract hour, a "Нет
							// данных" row keyed on the contract time is returned instead of
							// reading the archive, and Stage is reset. Example: contract hour 9
							// and device hour 7 give the placeholder row.
							if (hour < dt.Hour)
							{
								data.TableKey = new TableKey(dt);
								str = "\t" + dt.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\tНет данных\f";
								data.EquipTask.Stage = 0;
							}
							else
							{
								data.EquipTask.Stage = 2;
								OnProcessRequest(data);
								return;
							}
						}
					}
					else
					{
						// The first two groups are timestamps (day, month, two-digit year, hour).
						// Their hour is used only for ParamNumber 0xFFFA; otherwise it is left at
						// zero. When the two differ, or the only value says "Нет данных?", the row
						// is reported as having no data. Otherwise values from group 3 onward each
						// become a group under the second timestamp.
						data.EquipTask.Stage = 0;
						var strArray = ResponseData.GetValues(str);
						string[] strArray1 = ResponseData.GetSubValues(strArray[0]);
						int hour = 0;
						int minute = 0;
						int second = 0;
						if (data.EquipTask.ReqParam.ParamNumber == 0xFFFA)
							hour = Convert.ToInt32(strArray1[3]);
						DateTime start = new DateTime(Convert.ToInt32(strArray1[2]) + 2000, Convert.ToInt32(strArray1[1]), Convert.ToInt32(strArray1[0]), hour, minute, second);
						strArray1 = ResponseData.GetSubValues(strArray[1]);
						hour = 0;
						minute = 0;
						second = 0;
						var dtContract = GetContractArchiveTime(data);
						int timeShift = 0;
						if (data.EquipTask.ReqParam.ParamNumber == 0xFFFA)
							hour = Convert.ToInt32(strArray1[3]);
						DateTime end = new DateTime(Convert.ToInt32(strArray1[2]) + 2000, Convert.ToInt32(strArray1[1]), Convert.ToInt32(strArray1[0]), hour, minute, second);
						if (timeShift != 0)
							end += new TimeSpan(1, 0, 0, 0);

						data.TableKey = new TableKey(start);
						if (end != start)
							str = "\t" + start.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\tНет данных\f";
						else if (strArray.Length == 4 && strArray[3].Contains("Нет данных?"))
							str = "\t" + start.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\tНет данных\f";
						else
						{
							StringBuilder sb = new StringBuilder(str.Length);
							sb.Append("\t" + end.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f");
							for (int index = 3; index < strArray.Length; ++index)
							{
								// For the listed device type codes, values at the positions
								// recorded in Tag are parsed as base 2 and written in decimal, so
								// "1011" becomes "11".
								if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PL_1 || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PR_1 || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PL_1_818)
									if (data.EquipTask.Tag != null && ((List<Int32>)data.EquipTask.Tag).Contains(index - 3) && !strArray[index].Contains("Нет данных?"))
										strArray[index] = Convert.ToInt32(strArray[index], 2).ToString();
								sb.Append("\t");
								// "-inf" and "-nan" are removed before "inf" and "nan", so no
								// minus sign is left behind.
								sb.Append(strArray[index].Replace("Нет данных?", String.Empty).Replace("-inf", String.Empty).Replace("inf", String.Empty).Replace("-nan", String.Empty).Replace("nan", String.Empty));
								sb.Append("\f");
							}
							str = sb.ToString();
						}
					}
				}
				else if (data.EquipTask.ReqParam.ArrayFormat == 62)
				{
					// With no row key, the header comes from the table definition's fields that
					// have StoreNatural. Any "НСот" field sets Tag to a non-null list, and that
					// marks binary conversion for the rows read later. An unknown table, or one
					// with no fields, gets the fixed three-column header.
					if (data.EquipTask.RowKey == null)
					{
						str = "";
						if (EquipTypeInfo.Tables.ContainsKey(data.EquipTask.ReqParam.Id))
						{
							if (EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Count > 0)
							{
								foreach (var info in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null))
								{
									str += '\t';
									str += info.Name;
									str += '\f';
									if (info.Name.Contains("НСот"))
									{
										data.EquipTask.Tag = new List<Int32>();
									}
								}
							}
							else
								str = "\tTime\f\tЗначение\f\tЕдиницы\f";
						}
						else
							str = "\tTime\f\tЗначение\f\tЕдиницы\f";
					}
					else
					{
						// Two more '\f'-ended groups are dropped before the records begin.
						str = str.Remove(0, str.IndexOf('\f') + 1);
						str = str.Remove(0, str.IndexOf('\f') + 1);

						String u = String.Empty;
						if (data.EquipTask.ReqParam.ArrayPeriod == 11) // записи журнала
						{
							// An empty reply, or one containing "No archive", gives a single blank
							// row at the row key's time.
							if (StringHelper.IsNullOrWhiteSpace(str) || str.Contains("No archive"))
							{
								str = "\t" + data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\t" + "\f" + "\t" + "\f";
								Row row = new Row(new TableKey(data.EquipTask.RowKey.GetTime()));
								row.Result = ErrorEnum.Ok;
								row.Value = str;
								data.EquipTask.Rows.Add(row);
							}
							else
							{
								String[] parts = str.Split(new[]
								{
									'\t', '\f'
								});

								var dict = new Dictionary<DateTime, Row>();

								// After splitting on '\t' and '\f', parts[0] is empty and each
								// record takes four fields: value, unit, timestamp and one more.
								// The timestamp is split on '-', '/' and ':' into day, month,
								// two-digit year, hour, minute and second. A blank unit reuses the
								// previous record's unit.
								for (int i = 1; i < parts.Length; i += 4)
								{
									String[] datetime = parts[i + 2].Split('-', '/', ':');
									var timestamp = new DateTime(Convert.ToInt32(datetime[2]) + 2000, Convert.ToInt32(datetime[1]), Convert.ToInt32(datetime[0]), Convert.ToInt32(datetime[3]), Convert.ToInt32(datetime[4]), Convert.ToInt32(datetime[5]));

									str = "\t" + timestamp.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
									str = str + "\t" + parts[i] + "\f";
									if (!StringHelper.IsNullOrWhiteSpace(parts[i + 1])) u = parts[i + 1];
									str = str + "\t" + u + "\f";

									Row row = new Row(new TableKey(timestamp));
									row.Result = ErrorEnum.Ok;
									row.Value = str;
									data.EquipTask.Rows.Add(row);
								}
							}
						}
						else
						{
							// Other periods build a grid of slots from the start of the range to
							// its end, stepping by the task's span. Every slot gets exactly one
							// row, in order.
							ArchiveTimeStamp start = new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.Range.Start.GetTime());
							ArchiveTimeStamp end = new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.Range.End.GetTime());
							if (StringHelper.IsNullOrWhiteSpace(str) || str.Contains("No archive"))
							{
								for (ArchiveTimeStamp ats = start; ats <= end; ats++)
								{
									str = "\t" + ats.Time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\tНет данных" + "\f" + "\t" + "\f" + "\t" + "\f";
									Row row = new Row(new TableKey(ats.Time));
									row.Result = ErrorEnum.Ok;
									row.Value = str;
									data.EquipTask.Rows.Add(row);
								}
							}
							else
							{
								String[] parts = str.Split(new[]
								{
									'\t', '\f'
								});

								var dict = new Dictionary<DateTime, Row>();

								for (int i = 1; i < parts.Length; i += 4)
								{
									String[] datetime = parts[i + 2].Split('-', '/', ':');
									var timestamp = new DateTime(Convert.ToInt32(datetime[2]) + 2000, Convert.ToInt32(datetime[1]), Convert.ToInt32(datetime[0]), Convert.ToInt32(datetime[3]), Convert.ToInt32(datetime[4]), Convert.ToInt32(datetime[5]));

									str = "\t" + timestamp.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f";
									if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PL_1 || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PR_1 || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Celsia_TWM_PL_1_818)
										if (data.EquipTask.Tag != null && !parts[i].Contains("Нет данных?"))
											parts[i] = Convert.ToInt32(parts[i], 2).ToString();
									str = str + "\t" + parts[i] + "\f";
									if (!StringHelper.IsNullOrWhiteSpace(parts[i + 1])) u = parts[i + 1];
									str = str + "\t" + u + "\f";

									Row row = new Row(new TableKey(timestamp));
									row.Result = ErrorEnum.Ok;
									row.Value = str;
									// Records keyed by time: a duplicate timestamp makes
									// Dictionary.Add throw, and records off the grid are never
									// emitted.
									dict.Add(timestamp, row);
								}

								for (ArchiveTimeStamp ats = start; ats <= end; ats++)
								{
									if (dict.ContainsKey(ats.Time))
										data.EquipTask.Rows.Add(dict[ats.Time]);
									else
									{
										// Grid slots the device did not return are filled with
										// "Нет данных" rows.
										str = "\t" + ats.Time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\f" + "\tНет данных\f" + "\t" + "\f" + "\t" + "\f";
										Row row = new Row(new TableKey(ats.Time));
										row.Result = ErrorEnum.Ok;
										row.Value = str;
										data.EquipTask.Rows.Add(row);
									}
								}
							}
						}

						data.EquipTask.RowComplete = true;
						data.TableKey = data.EquipTask.RowKey;
						// The next key is 31 days past the end of the range.
						TableKey tableKey = new TableKey(data.EquipTask.Range.End.GetTime() + new TimeSpan(31, 0, 0, 0));
						data.NextTableKey = tableKey;
					}
				}
				else if (data.EquipTask.ReqParam.ArrayFormat == 69)
				{
					if (data.EquipTask.RowKey == null)
						str = "\tIndex\f\tЗапись_журнала\f";
					else
					{
						// Format 69 answers a row with one empty group; only the header carries
						// names.
						str = "\t" + "\f";
						data.TableKey = data.EquipTask.RowKey;
					}

				}
				else if (data.EquipTask.ReqParam.ArrayFormat == 40)
				{
					if (data.EquipTask.RowKey == null)
					{
						str = "\tIndex\f\tЗначение\f\tЕдиницы\f";
					}
					else
					{
						// The reply starts with '\t', so fields 1 and 2 are the value and unit,
						// placed after the row's index.
						var strArray = str.Split('\t', '\f');
						str = "\t";
						str += data.EquipTask.RowKey.GetIndex().ToString();
						str += "\f";
						str = str + "\t" + strArray[1] + "\f";
						str = str + "\t" + strArray[2] + "\f";
						data.TableKey = data.EquipTask.RowKey;
					}
				}
				else
				{
					// CorrectParamResponse sets Value and Error itself, so this returns before the
					// common assignment below.
					CorrectParamResponse(data, str);
					return;
				}
			}
			data.Value = str;
			data.Error = ErrorEnum.Ok;
		}

		private void CorrectParamResponse(ProcessResponseData data, string str)
		{
			// Only a reply with exactly one group is normalised; its subvalues are the value at
			// [0] and the unit text at [1]. A reply with several groups is passed through
			// unchanged.
			var strArray = ResponseData.GetValues(str);
			if (strArray.Length == 1)
			{
				strArray = ResponseData.GetSubValues(strArray[0]);
				MeasureUnitInfo info = null;
				if (strArray.Length >= 2)
				{
					// The unit is looked up by its text first, then through WrongMeasureUnit.
					if ((info = MeasureUnitHelper.FindMeasureUnit(strArray[1])) == null && WrongMeasureUnit != null && WrongMeasureUnit.TryGetValue(strArray[1], out MeasureUnitTypeEnum type))
					{
						info = MeasureUnitHelper.FindMeasureUnit(type);
					}
					if (info != null)
						switch (info.Type)
						{
							case MeasureUnitTypeEnum.PrActiveElectricEnergy:
								info = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.PrActiveElectricPower];
								break;
							case MeasureUnitTypeEnum.PrReactiveThermalEnergy:
								info = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.PrCapacityOfReactiveThermalEnergy];
								break;
							case MeasureUnitTypeEnum.PrReactiveElectricEnergy:
								info = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.PrReactiveElectricPower];
								break;
							case MeasureUnitTypeEnum.PrActiveThermalEnergy:
								info = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.PrCapacityOfActiveThermalEnergy];
								break;
						}
				}
				if (info == null)
				{
					// When no unit was found, the parameter's configured unit code is used, and
					// when that also fails the value is dimensionless.
					if ((info = MeasureUnitHelper.FindMeasureUnit(data.EquipTask.ReqParam.MeasureUnitCode)) == null)
						info = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Dimensionless];
				}
				String s = strArray[0];
				// These device replies mean the parameter could not be read; they end with an
				// error and no value.
				if (s == "Нет данных?" || s == "Канал?" || s == "Параметр?" ||
					s == "Не исполняется" || s == "Не исполняется?" || s == "Значение?") {
					data.Error = ErrorEnum.ValueForParamFormatProtocolVersionNotFound;
					return;
				}

				data.Value = $"\t{strArray[0]}\t{MeasureUnitHelper.MeasureUnitToString(info)}\f";
				data.Error = ErrorEnum.Ok;
			}
			else
			{
				data.Value = str;
				data.Error = ErrorEnum.Ok;
			}
		}

		/// <summary>
		/// Установка параметров СОМ порта перед посылкой
		/// </summary>
		/// <param name="portProperties">Параметры порта</param>
		protected override void OnSetComPortCondition(TsSerialProperties portProperties)
		{
		}

		/// <summary>
		/// Действия после посылки запроса устройству
		/// </summary>
		/// <param name="portProperties">Параметры порта</param>
		protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
		{
		}

		#endregion
	}
}
