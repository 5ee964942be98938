/*
 * Drives a heat-meter protocol: it builds read requests, frames them with an address, checksum and
 * byte stuffing, and parses the replies into framed string values or archive rows. Plain reads
 * take one round trip. The reply's unit id, value length, sign/exponent byte and mantissa are
 * turned into a scaled number with a unit. Archive reads (array formats 63 and 64) run as a chain
 * of request/response rounds that share state through EquipTask.Tag. Tag first holds the device
 * time taken from a structure reply, and then an archive helper that tracks packages, the current
 * field and offsets. Each response handler either fills part of the current package and calls
 * OnProcessRequest for the next round, or answers the requested row from the records gathered so
 * far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers.Drivers.Kamstrup;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Plain reads go through OnProcessRequestReadInternal and OnProcessResponse. Archive reads go
	/// through ProcessArchiveRequest and GetParsedArchive, with FillPartOfArchivePackage decoding
	/// each package reply into the helper.
	/// </summary>
	public class KamstrupMulticalDriver60x : DriverStandartBaseValues
	{
		/// <summary>
		/// Format codes compared against ReqParam.Format. Requests for the name/version and
		/// SW-revision formats carry only the function number, and their replies are decoded by
		/// dedicated parsers.
		/// </summary>
		public const int FORMAT_NAMEANDVERSION = 17;
		public const int FORMAT_SWREVISION = 51;
		/// <summary>
		/// With this format, the unit id in the reply is replaced by a temperature-difference unit
		/// in OnGetSettingsByMulticalMeasureUnitId.
		/// </summary>
		public const int FORMAT_DIFF_T = 300;
        public const int FORMAT_DDDEE = 301; //Текущая тепловая мощность
        /// <summary>
        /// Format for a reading padded with leading zeros to a fixed width and shown in cubic
        /// metres; see GetParsedFFGGMNT.
        /// </summary>
        public const int FORMAT_FFGGMNT = 302;
        /// <summary>
        /// Format for a reply holding only a packed date; it is parsed with an all-zero time part.
        /// </summary>
        public const int FORMAT_DATE = 303;

        public KamstrupMulticalDriver60x(EquipTypeInfo equipTypeInfo)
			: base(equipTypeInfo, Protocols.Multical6xx)
		{
		}

        /// <summary>
        /// Runs after the request body is built. The body already has a one-byte placeholder at the
        /// front and two zero bytes at the end. This method overwrites them with the address and
        /// the checksum, then stuffs the whole frame.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			byte[] address;
			// For equipment type code 173 on function 99 with the UnitCode1 setting true, every
			// request except the archive-structure request uses the fixed one-byte address 127.
			// All other cases use the protocol's address for the bus address.
			if ((int)data.EquipTask.Equip.Driver.EquipTypeInfo.Code == 173 && (data.EquipTask.ReqParam.FunctionNumber == 99))
			{
				if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == bool.TrueString)
					if (!IsGetArchiveStructure(data))
					{
						address = new byte[]
						{
								127
						};
					}
					else
					{
						address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
					}
				else
				{
					address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
				}
			}
			else
			{
				address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
			}
			// The address overwrites the leading placeholder. An address longer than one byte
			// would also overwrite body bytes after it.
			Array.Copy(address, 0, data.RequestData, 0, address.Length);
			// The checksum covers everything except the two trailing bytes, so it must be computed
			// after the address is written. Otherwise it would not match the frame that is sent.
			byte[] crc16 = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
			Array.Copy(crc16, 0, data.RequestData, data.RequestData.Length - crc16.Length, crc16.Length);
			// Stuffing is done last because it can change the frame's length and byte positions.
			// The checksum and address have to be in place before it runs.
			data.RequestData = Multical6xxProtocol.Stuff(data.RequestData);
		}

		/// <summary>
		/// Appends the archive part of a request to the list. A request is either the fixed
		/// structure request, or a field/offset request for the helper's current field and last
		/// package. On a missing helper or a missing current field, it sets NeedSeveralRequests and
		/// appends nothing more.
		/// </summary>
		protected void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			// In parse-only mode nothing archive-specific is appended; the caller still adds the
			// trailing checksum placeholder.
			if (data.EquipTask.IsParseOnly)
				return;

			// The structure request is a fixed byte sequence. Its reply is parsed in
			// GetParsedArchive, which expects exactly 36 cleared bytes and stores the device date
			// and time in Tag.
			if (IsGetArchiveStructure(data))
			{
				request.Add(0x10);
				request.Add(0x04);
				request.Add(0x03);
				request.Add(0xf2);
				request.Add(0x00);
				request.Add(0x70);
				request.Add(0x03); //маска для запроса коэффициентов
				request.Add(0xeb);
				request.Add(0x03);
				request.Add(0xea);
				return;
			}
            KamstrupArchiveHelper arh;
			// A DateTime in Tag means the structure reply was just parsed. A helper is then built
			// from that time, from the table fields that have both a device type and a stored
			// type, and from the fields ending in _unit. It is given 24 for function 99 and 16 for
			// the others.
			if (data.EquipTask.Tag is DateTime)
			{
				//в тэге тек.дата архива в функциях 100, 101, 102 смещение полей в пакетах всегда фиксированное. Поэтому передавать строку и длину не обязательно, но оставлено для совместимости.
				arh = new KamstrupArchiveHelper((DateTime)data.EquipTask.Tag, data.EquipTask,
                    EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null).ToList(),
                    EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name.EndsWith("_unit")).ToList(),
                    data.EquipTask.ReqParam.FunctionNumber == 99 ? 24 : 16);
				// From here on Tag holds the helper between rounds, so later calls take the
				// else-if branch below.
				data.EquipTask.Tag = arh;//сохраняем в тэг вспомогательный класс для формирования пакетов
			}
			else if (data.EquipTask.Tag is KamstrupArchiveHelper)
				arh = (KamstrupArchiveHelper)data.EquipTask.Tag;
			else
			{
				// Tag holds neither a time nor a helper, so the structure step has not run for
				// this task.
				data.Error = ErrorEnum.NeedSeveralRequests;
				return;
			}
			//если полностью пакет не заполнен, вытягиваем пакет, иначе переходим к следующему полю ( индекс полей отсчитываем с 0 )
			if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
			{
				// Reached only while the last package is not yet Filled. Otherwise the request
				// body is the single byte 0x02.
				switch (data.EquipTask.ReqParam.FunctionNumber)
				{
					case 99://все счетчики
						// Function 99 requests one field with the 2-byte register offset, then the
						// date of the record to read as year-2000, month, day and hour bytes.
						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
						TableFieldInfo nextFieldArch = arh.GetCurrentField();
                        if (nextFieldArch == null) { data.Error = ErrorEnum.NeedSeveralRequests; return; }

                        // Offset 186 is the two-part date field. While the package is still
                        // Filling, offset 187 is requested first. FillPartOfArchivePackage stores
                        // those two bytes per record and later combines them with the reply for
                        // offset 186.
                        int adr = nextFieldArch.DataTypeRealDevice.Offset;
						//особым образом идентифицируем некоторые смещения
						//Текущая дата
						if (nextFieldArch.DataTypeRealDevice.Offset == 186 && arh.Packages.Last().Status == KamstrupArchivePackageStatus.Filling)
							adr = 187;

						// The register offset is sent high byte first; for example, 186 is sent as
						// 0x00, 0xBA.
						request.Add((byte)((adr & 0xFF00) >> 8));
						request.Add((byte)(adr & 0xFF));
						int offset = arh.Packages.Last().Offset;
						int packageLength = arh.Packages.Last().Size;
						// The record date is derived from the package offset counted backwards
						// from the helper's reference time.
						DateTime archiveDateOfRequestedRecord = arh.GetDateTimeByOffset(-offset);
						request.Add((byte)(archiveDateOfRequestedRecord.Year - 2000));
						request.Add((byte)(archiveDateOfRequestedRecord.Month));
						request.Add((byte)(archiveDateOfRequestedRecord.Day));
						request.Add((byte)(archiveDateOfRequestedRecord.Hour));
						break;
					// Functions 100–102 send the field offset, then a 2-byte start offset and a
					// 1-byte record count. No date is sent.
					case 100:
					case 101://месячный и часовой архивы
					case 102://дневной архив
						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
						TableFieldInfo nextField = arh.GetCurrentField();
                        if (nextField == null) { data.Error = ErrorEnum.NeedSeveralRequests; return; }

						int afd = nextField.DataTypeRealDevice.Offset;
						request.Add((byte)((afd & 0xFF00) >> 8));
						request.Add((byte)(afd & 0xFF));
						// The start offset is raised to at least 1. A package offset of 0 or below
						// requests from offset 1.
						int offsetF = arh.Packages.Last().Offset >= 1 ? arh.Packages.Last().Offset : 1;
						int offsetL = arh.Packages.Last().Size;
						request.Add((byte)((offsetF & 0xFF00) >> 8));
						request.Add((byte)(offsetF & 0xFF));
						// Only the low byte of the package size is sent, so a size above 255 would
						// be truncated.
						request.Add((byte)offsetL);
						break;
					case 103://другие счетчики
						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
						TableFieldInfo nField = arh.GetCurrentField();
                        if (nField == null) { data.Error = ErrorEnum.NeedSeveralRequests; return; }

                        int afdn = nField.DataTypeRealDevice.Offset;
						// For the ZRD type code, field offset 1003 is fetched in two steps. Offset
						// 1002 is requested while the package is Filling, and 1003 afterwards.
						if ((data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Multical6xx_ZRD)
                            && nField.DataTypeRealDevice.Offset == 1003
                            && arh.Packages.Last().Status == KamstrupArchivePackageStatus.Filling) afdn = 1002;

                        request.Add((byte)((afdn & 0xFF00) >> 8));
						request.Add((byte)(afdn & 0xFF));
						// Same clamping to at least 1 as for functions 100–102.
						int offsetN = arh.Packages.Last().Offset >= 1 ? arh.Packages.Last().Offset : 1;
						int offsetNL = arh.Packages.Last().Size;
						request.Add((byte)((offsetN & 0xFF00) >> 8));
						request.Add((byte)(offsetN & 0xFF));
						request.Add((byte)offsetNL);
						break;
				}
			}
			else
				request.Add(0x02); //нет запроса к данному типу счетчика
        }

		/// <summary>
		/// Builds the request body: a placeholder byte, the function number and the format-specific
		/// bytes, then two trailing zero bytes for the checksum. OnCompleteRequestData fills in the
		/// placeholder and checksum.
		/// </summary>
		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			// Function number 0 is rejected before any bytes are built.
			if(data.EquipTask.ReqParam.FunctionNumber == 0)
			{
				data.Error = ErrorEnum.NotImplemented;
				return;
			}
			List<byte> request = new List<byte>();
			// This byte is overwritten by the address in OnCompleteRequestData.
			request.Add(0x00); //for compliance of protocol
			// Array formats 63 and 64 are archive reads; every other format is a single-value
			// read.
			if (data.EquipTask.ReqParam.ArrayFormat == 63 || data.EquipTask.ReqParam.ArrayFormat == 64)
			{
				ProcessArchiveRequest(data, request);
			}
			else
			{
				request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
				// The else below belongs to the inner format-100 check. Serial, name/version and
				// SW-revision requests therefore get no bytes after the function number.
				if(data.EquipTask.ReqParam.Format != FORMAT_SERIALNUMBER &&
					data.EquipTask.ReqParam.Format != FORMAT_NAMEANDVERSION &&
					data.EquipTask.ReqParam.Format != FORMAT_SWREVISION)
				if (data.EquipTask.ReqParam.Format == 100)
				{
					// получение тек. даты и времени
					request.Add(0x02); //для компилятивности с другими протоколами (размер запрашиваемого параметра)
					request.Add(0x03);
					request.Add(0xeb);
					request.Add(0x03);
					request.Add(0xea);
				}
					else
					{
						// A one-register read: the count byte 0x01 followed by ReadCode as a
						// big-endian 16-bit register number.
						request.Add(0x01);
						request.Add((byte)((data.EquipTask.ReqParam.ReadCode & 0xFF00) >> 8));
						request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
					}
			}

			// An error set by ProcessArchiveRequest ends the build here, and RequestData is left
			// unset.
			if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
				return ;

			// Checksum placeholder bytes, overwritten in OnCompleteRequestData.
			request.Add(0x00);
			request.Add(0x00);
			data.RequestData = new byte[request.Count];
			request.CopyTo(data.RequestData);
			data.Error = ErrorEnum.Ok;
		}

        /// <summary>
        /// Drops the first two and the last two bytes of an unstuffed reply. A 10-byte reply yields
        /// bytes 2 through 7. All TempData indices used by the parsers count from this trimmed
        /// buffer.
        /// </summary>
        internal override byte[] GetClearedData(byte[] buf)
        {
            // A buffer shorter than 4 bytes makes the Take count negative, which LINQ treats as
            // zero, so the result is empty.
            return buf.Skip(2).Take(buf.Count() - 4).ToArray();
        }

        /// <summary>
        /// Reads the version from the first two bytes of a 4-byte reply. The bytes are reversed
        /// before GetRawDataValue reads them as a UInt16. Any other length sets NotImplemented and
        /// returns an empty string.
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data)
		{
			string resultValue = string.Empty;
			if (data.EquipTask.TempData.Count != 4)
			{
				data.Error = ErrorEnum.NotImplemented;
				return string.Empty;
			}
			byte[] tmpResBuf = data.EquipTask.TempData.GetRange(0, 2).ToArray();
			Array.Reverse(tmpResBuf);
			return VspCommonHelper.GetRawDataValue(tmpResBuf, 0, TypeCode.UInt16).ToString();
		}

		/// <summary>
		/// Reads the serial number from exactly 4 cleared bytes. Reversing them before the UInt32
		/// read makes the first reply byte the most significant.
		/// </summary>
		private string GetParsedSerial(ProcessResponseData data)
		{
			string resultValue = string.Empty;
			byte[] tmpResBuf = data.EquipTask.TempData.ToArray();
			if (tmpResBuf.Length != 4)
			{
				data.Error = ErrorEnum.NotImplemented;
				return string.Empty;
			}
			Array.Reverse(tmpResBuf);
			return VspCommonHelper.GetRawDataValue(tmpResBuf, 0, TypeCode.UInt32).ToString();
		}

		/// <summary>
		/// Takes the SW revision from bytes 2 and 3 of the same 4-byte layout that the version
		/// parser uses.
		/// </summary>
		private string GetParsedSWRevision(ProcessResponseData data)
		{
			string resultValue = string.Empty;
			if (data.EquipTask.TempData.Count != 4)
			{
				data.Error = ErrorEnum.NotImplemented;
				return string.Empty;
			}
			byte[] tmpResBuf = data.EquipTask.TempData.GetRange(2, 2).ToArray();
			Array.Reverse(tmpResBuf);
			return VspCommonHelper.GetRawDataValue(tmpResBuf, 0, TypeCode.UInt16).ToString();
		}

        /// <summary>
        /// Decodes one 4-byte value using the reply's sign/exponent byte, then left-pads its text
        /// with zeros. The width is 6 characters, or 7 for the ZRD type code. For example, a value
        /// of 1234 becomes "001234" followed by a tab and the cubic-metre unit.
        /// </summary>
        private string GetParsedFFGGMNT(ProcessResponseData data)
        {
            string resultValue = string.Empty;
            // The reply must be 9 bytes with a declared value length of 4 at index 3. The
            // sign/exponent byte is at index 4 and the mantissa at indices 5 to 8.
            if (data.EquipTask.TempData.Count != 9 || data.EquipTask.TempData[3] != 4)
            {
                data.Error = ErrorEnum.InvalidEquipTypeConfiguration;
                return string.Empty;
            }
            byte[] tmpResByteBuf = data.EquipTask.TempData.GetRange(5, 4).ToArray();
            double val = ParseOneParam(data.EquipTask.TempData[4], tmpResByteBuf);
            if (val == double.MinValue)
            {
                data.Error = ErrorEnum.NotImplemented;
                return string.Empty;
            }

            // Padding counts every character of the default number text, including any minus sign
            // or decimal separator.
            string val0 = val.ToString();
            int EXPECTED_LENGTH = 6;
            if (data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Multical6xx_ZRD)
                EXPECTED_LENGTH = 7;

            while (val0.Length < EXPECTED_LENGTH) val0 = "0" + val0;

            string resultStr = string.Format("{0}\t{1}", val0,
                MeasureUnitHelper.MeasureUnitToString(MeasureUnitTypeEnum.cub_m));

            if (resultStr == string.Empty)
            {
                data.Error = ErrorEnum.InvalidEquipTypeConfiguration;
                return string.Empty;
            }

            return resultStr;
        }

        /// <summary>
        /// The low 6 bits of signExp are the decimal exponent, bit 6 negates the exponent and bit 7
        /// negates the value. For example, signExp 0x42 with mantissa 12345 gives 12345 × 10^-2 =
        /// 123.45.
        /// </summary>
        private double ParseFloat(byte signExp, uint intPart)
        {
            int expPart = signExp & 0x3f;
            // BitArray numbers the bits of a byte from least significant, so index 7 is the top
            // bit.
            BitArray signExpBits = new BitArray(new byte[] { signExp });
            double result = ((signExpBits[7] ? -1 : 1) * intPart) * Math.Pow(10, (signExpBits[6] ? -1 : 1) * expPart);
            return result;
        }

        /// <summary>
        /// Decodes a 4-byte packed decimal date of the form yymmdd, with the time fixed at
        /// 23:59:59. Two-digit years get 2000 added. An impossible date, such as month 13, is
        /// caught and returned as DateTime.MinValue. Callers treat that value as a failed date.
        /// </summary>
        private DateTime ParseDateTime(byte[] dateBuf)
        {
            // The reversal happens in place, so the caller's array is changed. On a little-endian
            // host this makes ToInt32 read the bytes big-endian.
            Array.Reverse(dateBuf);
            int dateInt = BitConverter.ToInt32(dateBuf, 0);
            int year = dateInt / 10000; year += (year < 100) ? 2000 : 0;
            int month = (dateInt / 100) % 100;
            int day = (dateInt) % 100;
            int hour = 23;
            int minute = 59;
            int second = 59;
            DateTime dateTime;
            try
            {
                dateTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch { return DateTime.MinValue; }
            return dateTime;
        }

        /// <summary>
        /// Like the date-only overload, but the time comes from a second buffer packed as hhmmss.
        /// For example, 134502 gives 13:45:02. An all-zero time buffer gives midnight. Both arrays
        /// are reversed in place.
        /// </summary>
        private DateTime ParseDateTime(byte[] dateBuf, byte[] timeBuf)
        {
            Array.Reverse(dateBuf);
            Array.Reverse(timeBuf);
            int dateInt = BitConverter.ToInt32(dateBuf, 0);
            int timeInt = BitConverter.ToInt32(timeBuf, 0);
            int year = dateInt / 10000; year += (year < 100) ? 2000 : 0;
            int month = (dateInt / 100) % 100;
            int day = (dateInt) % 100;
            int hour = timeInt / 10000;
            int minute = (timeInt / 100) % 100;
            int second = (timeInt) % 100;
            DateTime dateTime;
            try
            {
                dateTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch { return DateTime.MinValue; }
            return dateTime;
        }

        /// <summary>
        /// Parses a single-value reply. Index 2 is the unit id, index 3 is the value length (2 or
        /// 4), index 4 is the sign/exponent byte and the mantissa starts at index 5. The result is
        /// the converted value, a tab and the unit name.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
		{
			string resultValue = string.Empty;
			// Only two shapes are accepted: 7 bytes with length 2, or 9 bytes with length 4. Any
			// other count or length mismatch is a configuration error.
			if ((data.EquipTask.TempData.Count == 7 && data.EquipTask.TempData[3] != 2) || 
				(data.EquipTask.TempData.Count == 9 && data.EquipTask.TempData[3] != 4) ||
				(data.EquipTask.TempData.Count != 7 && data.EquipTask.TempData.Count != 9))
            {
				data.Error = ErrorEnum.InvalidEquipTypeConfiguration;
                return string.Empty;
            }


            byte[] tmpResByteBuf = data.EquipTask.TempData.GetRange(5, data.EquipTask.TempData.Count - 5).ToArray();

            // The unit id picks both the unit and the converter applied to the raw value. Derived
            // drivers can swap the settings through the virtual hook on the next line.
            TableFieldSettings tableFieldSettings = MulticalMeasureUnitHelper.GetSettingsByMulticalMeasureUnitId(data.EquipTask.TempData[2]);
			tableFieldSettings = OnGetSettingsByMulticalMeasureUnitId(data, tableFieldSettings);

			// ParseOneParam returns double.MinValue for a mantissa that is not 2 or 4 bytes long.
			// Here that is checked as NotImplemented.
			double val = ParseOneParam(data.EquipTask.TempData[4], tmpResByteBuf);
			if(val == double.MinValue)
			{
				data.Error = ErrorEnum.NotImplemented;
				return string.Empty;
			}

			string resultStr = string.Format("{0}\t{1}", ConvertDataValueToStrValue(tableFieldSettings.Convert.Convert(val), true),
				MeasureUnitHelper.MeasureUnitToString(tableFieldSettings.MeasureUnit));

			if (resultStr == string.Empty)
			{
				data.Error = ErrorEnum.InvalidEquipTypeConfiguration;
				return string.Empty;
			}

			return resultStr;
		}

		/// <summary>
		/// Hook for choosing the unit settings. The base version replaces them only for
		/// FORMAT_DIFF_T and otherwise returns what the unit id gave.
		/// </summary>
		protected virtual TableFieldSettings OnGetSettingsByMulticalMeasureUnitId(ProcessResponseData data, TableFieldSettings tableFieldSettings)
		{
			if (data.EquipTask.ReqParam.Format == FORMAT_DIFF_T)
				return new TableFieldSettings(MeasureUnitTypeEnum.Diff_t);
			return tableFieldSettings;
		}

		/// <summary>
		/// Reverses the mantissa so the first reply byte is most significant, reads 2 bytes as
		/// UInt16 or 4 bytes as UInt32, and applies ParseFloat. Any other length returns the
		/// double.MinValue sentinel, which callers must check.
		/// </summary>
		private double ParseOneParam(byte signExp, byte[] buffer)
		{
			string resultStr = string.Empty;
			UInt32 intPart = 0;
			byte[] tmpResByteBuf = buffer.Reverse().ToArray();
			if (tmpResByteBuf.Length == 2)
				intPart = BitConverter.ToUInt16(tmpResByteBuf, 0);
			else if (tmpResByteBuf.Length == 4)
				intPart = BitConverter.ToUInt32(tmpResByteBuf, 0);
			else
				return double.MinValue;
			return ParseFloat(signExp, intPart);

		}

		/// <summary>
		/// Turns a reply into data.Value and data.TableKey. Archive formats are handed to
		/// GetParsedArchive. Other replies are unwrapped, unstuffed and trimmed into TempData, then
		/// dispatched on the format code. A value is stored only if no parser has set an error.
		/// </summary>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			string resultFrame = string.Empty;
			if (data.EquipTask.ReqParam.ArrayFormat == 63 || data.EquipTask.ReqParam.ArrayFormat == 64)
			{
				// In parse-only mode GetParsedArchive sets data.Value and the error itself, so the
				// method returns without overwriting them.
				resultFrame = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
				if (data.EquipTask.IsParseOnly)
					return;
			}
			else
			{
				// The protocol helper extracts the bytes between the start and stop bytes. The
				// unstuffed result is trimmed of its two leading and two trailing bytes before
				// parsing.
				var wideBuffer = Multical6xxProtocol.GetInfoBetweenStartAndStopBytes(data.ResponseData);
				byte[] unstuffedBuffer = Multical6xxProtocol.Unstuff(wideBuffer);

				// TempData is appended to, not replaced, so the parsers expect it to hold only
				// this reply.
				data.EquipTask.TempData.AddRange(GetClearedData(unstuffedBuffer));

				if (data.EquipTask.TempData.Count == 0)
				{
					data.Error = ErrorEnum.NoDataInResponse;
					return;
				}
				if (data.EquipTask.ReqParam.Format == FORMAT_NAMEANDVERSION)
				{
					resultFrame = DriverHelper.SetFrames(GetEquipVersion(data));
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_SERIALNUMBER)
				{
					resultFrame = DriverHelper.SetFrames(GetParsedSerial(data));
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_SWREVISION)
				{
					resultFrame = DriverHelper.SetFrames(GetParsedSWRevision(data));
				}
                else if (data.EquipTask.ReqParam.Format == FORMAT_FFGGMNT)
                {
                    resultFrame = DriverHelper.SetFrames(GetParsedFFGGMNT(data));
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_DATE)
                {
                    // A date-only reply is 9 bytes with the packed date at indices 5 to 8. An
                    // all-zero time buffer makes the time midnight, and an invalid date gives an
                    // empty frame rather than an error.
                    if (data.EquipTask.TempData.Count != 9)
                    {
                        data.Error = ErrorEnum.InvalidDataInResponse;
                        return;
                    }
                    byte[] dateBuf = data.EquipTask.TempData.GetRange(5, 4).ToArray();
                    byte[] timeBuf = new byte[4];
                    DateTime dateTime = ParseDateTime(dateBuf, timeBuf);
                    if (dateTime == DateTime.MinValue) { resultFrame = DriverHelper.SetFrames(String.Empty); }
                    else resultFrame = DriverHelper.SetFrames(ConvertDataValueToStrValue(dateTime, true));
                }
                else if (data.EquipTask.ReqParam.Format == 100)
                {
                    // The format-100 reply is 18 bytes: a packed date at indices 5 to 8 and a
                    // packed time at indices 14 to 17. An invalid date or time is reported as
                    // InvalidDataInResponse.
                    if (data.EquipTask.TempData.Count != 18) { data.Error = ErrorEnum.InvalidDataInResponse; return; }
                    byte[] dateBuf = data.EquipTask.TempData.GetRange(5, 4).ToArray();
                    byte[] timeBuf = data.EquipTask.TempData.GetRange(14, 4).ToArray();
                    DateTime dateTime = ParseDateTime(dateBuf, timeBuf);
                    if (dateTime == DateTime.MinValue) { data.Error = ErrorEnum.InvalidDataInResponse; return; }
                    resultFrame = DriverHelper.SetFrames(ConvertDataValueToStrValue(dateTime, true));
                }
                else if (data.EquipTask.ReqParam.Format == 80 || data.EquipTask.ReqParam.Format == 81)
                {
                    // Formats 80 and 81 read one part of a packed yymmdd value. Format 80 keeps
                    // the last two decimal digits as the day (1–31). Format 81 keeps the middle
                    // two as the month (1–12). Values outside those ranges are rejected.
                    if (data.EquipTask.TempData.Count != 9)
                    {
                        data.Error = ErrorEnum.InvalidEquipTypeConfiguration;
                        return;
                    }
                    byte[] dateBuf = data.EquipTask.TempData.GetRange(5, 4).ToArray();
                    Array.Reverse(dateBuf);
                    int dateInt = BitConverter.ToInt32(dateBuf, 0);
					if (data.EquipTask.ReqParam.Format == 80)//число месяца
					{
						dateInt = dateInt % 100;
						if (dateInt < 1 || dateInt > 31)
						{
                            data.Error = ErrorEnum.InvalidValueInResponse;
                            return;
						}
                    }
					else
					{
                        dateInt = ((dateInt % 10000) / 100);
                        if (dateInt < 1 || dateInt > 12)
                        {
                            data.Error = ErrorEnum.InvalidValueInResponse;
                            return;
                        }
                    }
                    
                    resultFrame = DriverHelper.SetFrames(ConvertDataValueToStrValue(dateInt, true));
                }
                else
				{
					// Any other format is a scaled numeric reading with a unit.
					resultFrame = DriverHelper.SetFrames(GetParsedParam(data));
				}
			}
			// Errors set by any of the parsers above stop the method before a value is stored.
			if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
				return;


			data.TableKey = data.EquipTask.RowKey;
			data.Value = resultFrame;
			data.Error = ErrorEnum.Ok;

		}

        /// <summary>
        /// Handles one archive reply. A structure reply sets the device time in Tag; later replies
        /// fill the helper's current package and answer the task's row from it. When the row cannot
        /// be answered yet, it calls OnProcessRequest for the next round and returns an empty list.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			var result = new List<string>();
			var wideBuffer = Multical6xxProtocol.GetInfoBetweenStartAndStopBytes(data.ResponseData);

			// Parse-only replies are used without unstuffing.
			byte[] unstuffedBuffer = data.EquipTask.IsParseOnly ? wideBuffer : Multical6xxProtocol.Unstuff(wideBuffer);


			//в необходимый запрос архива дополнительно входят тек. дата и ТП. нарезаем данные
			if (IsGetArchiveStructure(data))
			{
                // In parse-only mode the helper is built straight away from the task range's end
                // time, not from the device time in the reply. Field names are returned and
                // data.Value is set here.
                if (data.EquipTask.IsParseOnly)
                {
                    //создаем объект-помощник с архивными полями и пакетом
                    data.EquipTask.Tag = new KamstrupArchiveHelper(data.EquipTask.Range.End.GetTime(), data.EquipTask,
                        EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null).ToList(),
                        EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.Name.EndsWith("_unit")).ToList(),
                        data.EquipTask.ReqParam.FunctionNumber == 99 ? 24 : 16);
                    result = GetFieldNameStrings(data, false).ToList();
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = DriverHelper.SetFramesAndJoin(result);
                    data.Error = ErrorEnum.Ok;
                    return result;
                }

				data.EquipTask.TempData.AddRange(GetClearedData(unstuffedBuffer));
				// A structure reply must trim to exactly 36 bytes. The packed date is at indices
				// 23 to 26 and the packed time at indices 32 to 35.
				if (data.EquipTask.TempData.Count != 36)
				{
                    data.Error = ErrorEnum.InvalidDataInResponse;
					return result;
				}
				byte[] dateBuf = data.EquipTask.TempData.GetRange(23, 4).ToArray();
				byte[] timeBuf = data.EquipTask.TempData.GetRange(32, 4).ToArray();
				DateTime tmpDateTime = ParseDateTime(dateBuf, timeBuf);
				if (tmpDateTime == DateTime.MinValue)
				{
                    data.Error = ErrorEnum.InvalidDataInResponse;
					return result;
				}
				// The device time is kept in Tag. ProcessArchiveRequest turns it into an archive
				// helper on the next request.
				data.EquipTask.Tag = tmpDateTime;
				return GetFieldNameStrings(data, false);
			}

			// Every reply after the structure step needs the helper in Tag. A DateTime or anything
			// else there counts as bad data.
			if (!(data.EquipTask.Tag is KamstrupArchiveHelper))
			{
				data.Error = ErrorEnum.InvalidDataInResponse;
				return result;
			}

			var arh = (KamstrupArchiveHelper)data.EquipTask.Tag;
			var clearedBuffer = GetClearedData(unstuffedBuffer);
			//опрос архивов заполнения параметров
			if (data.EquipTask.IsParseOnly)
			{
				// Parse-only replies of 6 bytes or fewer carry no values and are rejected.
				if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
                {
					if(clearedBuffer.Length <= 6)
                    {
                        data.Error = ErrorEnum.InvalidDataInResponse;
                        return result;
                    }
                    if (!FillPartOfArchivePackage(data, clearedBuffer, ref arh))
                        return result;
                }

                // On the last record, every Filled package becomes rows. Records with a MinValue
                // time are dropped, duplicates removed and gaps padded by GetAllRows, and the rows
                // are added to the task. Otherwise the helper moves to its next field, or to its
                // next package when no fields remain, and the next request is sent.
                if (data.EquipTask.IsLastASDVRecord)
                {
                    var rows = GetAllRows(arh.Packages, data.EquipTask);

                    data.EquipTask.Rows.AddRange(rows);

                    data.EquipTask.RowComplete = true;
                    data.TableKey = data.EquipTask.RowKey;
                    data.Error = ErrorEnum.Ok;
                    return result;
                }
                else
                {
                    if (arh.HaveNextField())
                        arh.GoToTheNextField();
                    else
                        arh.GoToTheNextPackage();

                    data.EquipTask.Tag = arh;
                    OnProcessRequest(data);
                    return result;
                }       
			}

			if (data.EquipTask.ReqParam.FunctionNumber == 99)
			{
				if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
                {
					// A package with a negative offset is not read. One empty record is added at
					// the task's row time instead, and the helper recomputes the last package.
					if (arh.Packages.Last().Offset < 0)//в начальной записи пакет в -24 часа - его не заполняем. реальные строки начинаются с -23
					{
						arh.AddEmptyRecord(data.EquipTask.RowKey.GetTime());
						arh.RefreshLastPackage();
					}
					else if (clearedBuffer.Length <= 6)
					{
						//если полностью пустой пакет добавляем пустые запись с вычисленным временем
						DateTime nextRecordDate = arh.GetDateTimeByOffset(-arh.Packages.Last().Offset);
						// A reply of 6 bytes or fewer has no values. One empty record is added at
						// the time derived from the package offset, in place of the package's
						// data.
						arh.AddEmptyRecord(nextRecordDate);
						arh.RefreshLastPackage();
					}
                    else
                    {
                        // A false return means FillPartOfArchivePackage either set an error or
                        // already sent the next request, as with the first half of a date field.
                        if (!FillPartOfArchivePackage(data, clearedBuffer, ref arh))
                            return result;

                        //если полностью заполнили пакет с текущего поля - переходим к следующему полю
                        if (arh.HaveNextField())
                            arh.GoToTheNextField();
                        else if (arh.HaveNextPackage())
                            arh.GoToTheNextPackage();

                        data.EquipTask.Tag = arh;
                    }
				}

				// Rows whose time matches a known empty record, to within zero span steps, are
				// answered with no data without further requests.
				if (arh.KnownEmptyRecordDates.Any(emptyRecord => ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, emptyRecord)) == 0))
					return GetStringsNoData(data.EquipTask.RowKey.GetTime());

				// A record for the task's row key is answered with its time followed by its cells.
				var targetRecord = arh.FindRecordByTask(data.EquipTask.RowKey);
                if (targetRecord != null)
                {
                    result.Add(ConvertDataValueToStrValue(targetRecord.TableKey.GetTime(), true));
                    result.AddRange(targetRecord.Cells);
                    return result;
                }

				//если последний записанный отсчет больше отсчета поика, то пока в отсчете не попадаем - пустая запись
				if (arh.Packages?.Where(p => p.Status == KamstrupArchivePackageStatus.Filled).Count() > 0)
				{
					// Filled packages exist but the newest filled record is older than the
					// requested row. That row is answered as empty.
					if (new ArchiveTimeStamp(data.EquipTask.Span, arh.Packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled).Last().Records.Last().TableKey.GetTime()) < data.EquipTask.TimeStampRow)
						return GetStringsNoData(data.EquipTask);

					// The last package is Filled and there is no further package, so the requested
					// row will not appear and is answered as empty.
					if (arh.Packages.Last().Status == KamstrupArchivePackageStatus.Filled && !arh.HaveNextPackage())
						return GetStringsNoData(data.EquipTask);
				}
			}
			else if (data.EquipTask.ReqParam.FunctionNumber == 100)
			{
				// Function 100 advances only to the next field here. Moving to another package is
				// not done in this branch.
				if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
                {
                    if (!FillPartOfArchivePackage(data, clearedBuffer, ref arh))
                        return result;

                    //если полностью заполнили пакет с текущего поля - переходим к следующему полю
                    if (arh.HaveNextField())
                        arh.GoToTheNextField();
                    data.EquipTask.Tag = arh;
                }

				var targetRecord = arh.FindRecordByTask(data.EquipTask.RowKey);
				if (targetRecord != null)
				{
                    result.Add(ConvertDataValueToStrValue(targetRecord.TableKey.GetTime(), true));
                    result.AddRange(targetRecord.Cells);
                    return result;
                }

				// For function 100, once any package is Filled, a row that is not found is
				// answered as empty.
				if (arh.Packages != null)
				{
					if (arh.Packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled).Count() > 0)
						return GetStringsNoData(data.EquipTask);
				}
			}
			else if (data.EquipTask.ReqParam.FunctionNumber == 103)
			{
				// Function 103 fills and advances the same way as function 99. Its records are
				// keyed by index, and found rows are answered with that index.
				if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
                {
                    if (!FillPartOfArchivePackage(data, clearedBuffer, ref arh))
                        return result;

                    //если полностью заполнили пакет с текущего поля - переходим к следующему полю
                    if (arh.HaveNextField())
                        arh.GoToTheNextField();
                    else if (arh.HaveNextPackage())
                        arh.GoToTheNextPackage();

                    data.EquipTask.Tag = arh;
                }
				var targetRecord = arh.FindRecordByTask(data.EquipTask.RowKey);
                if (targetRecord != null)
                {
                    result.Add(ConvertDataValueToStrValue(targetRecord.TableKey.GetIndex(), true));
                    result.AddRange(targetRecord.Cells);
                    return result;
                }

				//если последний записанный отсчет больше отсчета поика, то пока в отсчете не попадаем - пустая запись
				if (arh.Packages != null)
				{
					var packages = arh.Packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled);
					if (packages.Count() > 0)
					{
						// A MinValue time in the newest filled record marks an archive that
						// returned no usable dates, so the row is answered as empty.
						if(packages.Last().Records.Last().TableKey.GetTime() == DateTime.MinValue)
							return GetStringsNoData(data.EquipTask);
                        if (new ArchiveTimeStamp(data.EquipTask.Span, packages.Last().Records.Last().TableKey.GetTime()) < data.EquipTask.TimeStampRow)
						    return GetStringsNoData(data.EquipTask);

						if (arh.Packages.Last().Status == KamstrupArchivePackageStatus.Filled && !arh.HaveNextPackage())
							return GetStringsNoData(data.EquipTask);
					}
				}
			}
			else
			{

				if (arh.Packages != null && arh.Packages.Last().Status != KamstrupArchivePackageStatus.Filled)
                {
					// An offset below 1 gets one empty record at the row time and raises Stage.
					// The Stage-0 check below is then skipped for later packages.
					if(arh.Packages.Last().Offset < 1)
                    {
						arh.AddEmptyRecord(data.EquipTask.RowKey.GetTime());
						data.EquipTask.Stage++;
						arh.RefreshLastPackage();
                    }
					else if(clearedBuffer.Length <= 6 || arh.Packages.Last().Offset > data.EquipTask.TableInfo.MaxRowCount)
					{
						DateTime nextRecordDate = arh.GetDateTimeByOffset(-arh.Packages.Last().Offset);
						arh.AddEmptyRecord(nextRecordDate);
						arh.RefreshLastPackage();
					}
                    else
                    {
                        if (!FillPartOfArchivePackage(data, clearedBuffer, ref arh))
                            return result;

                        // At Stage 0, the first filled package is checked against the archive
                        // range. If its first record's time is MinValue, UnknownEmptyRecordCount
                        // grows by 1 and the package is requested again. If that time lies before
                        // the range end, the gap in span steps is added to
                        // UnknownEmptyRecordCount. The package is then refreshed and requested
                        // again, unless its offset drops below 1.
                        if (data.EquipTask.Stage == 0)
                        {
                            if (arh.Packages?.Last().Records.Count > 0)
                            {
							    //проверяем надо ли заполнять пакет
							    var lastTimeInPackage = arh.Packages.Last().Records.First().TableKey.GetTime();
							    if (lastTimeInPackage == DateTime.MinValue)
                                {
								    arh.UnknownEmptyRecordCount++;
								    arh.RefreshLastPackage();
								    OnProcessRequest(data);
								    return result;
							    }
							    data.EquipTask.Stage++;
                                if ((new ArchiveTimeStamp(data.EquipTask.Span, lastTimeInPackage)) < data.EquipTask.ArchiveRange.TimeEnd)
                                {
								    // For example, a first record three span steps before the
								    // range end adds 3 to UnknownEmptyRecordCount before the
								    // package is recomputed.
								    var diff = ArchiveTimeStamp.GetDifferenceAbs(new ArchiveTimeStamp(data.EquipTask.Span, lastTimeInPackage), data.EquipTask.ArchiveRange.TimeEnd);
                                    arh.UnknownEmptyRecordCount += diff;
                                    arh.RefreshLastPackage();

                                    if (arh.Packages.Last().Offset < 1)
								        return GetStringsNoData(data.EquipTask.RowKey.GetTime());

							        data.EquipTask.Tag = arh;
							        OnProcessRequest(data);
							        return result;
						        }
						    }
						    else
						    {
							    // A filled package with no records at Stage 0 is treated as an
							    // invalid reply.
							    data.Error = ErrorEnum.InvalidValueInResponse;
							    return result;
						    }
                        }

                        //если полностью заполнили пакет с текущего поля - переходим к следующему полю
                        if (arh.HaveNextField())
                            arh.GoToTheNextField();
                        else if (arh.HaveNextPackage())
                            arh.GoToTheNextPackage();

                        
                        data.EquipTask.Tag = arh;
                    }
				}

				if (arh.KnownEmptyRecordDates.Any(emptyRecord => ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, emptyRecord)) == 0))
					return GetStringsNoData(data.EquipTask.RowKey.GetTime());
                
                var targetRecord = arh.FindRecordByTask(data.EquipTask.RowKey);
                if (targetRecord != null)
                {
                    // Array format 63 keys the answer by record time and 64 by record index. Any
                    // other format is rejected.
                    if (data.EquipTask.ReqParam.ArrayFormat == 63)
                        result.Add(ConvertDataValueToStrValue(targetRecord.TableKey.GetTime(), true));
                    else if (data.EquipTask.ReqParam.ArrayFormat == 64)
                        result.Add(ConvertDataValueToStrValue(targetRecord.TableKey.GetIndex(), true));
                    else
                    {
                        data.Error = ErrorEnum.InvalidTypeObject;
                        return result;
                    }
                    result.AddRange(targetRecord.Cells);
                    return result;
                }
                
                //если последний записанный отсчет больше отсчета поика, то пока в отсчете не попадаем - пустая запись
                if (arh.Packages != null)
                {
                    // Same no-data rules as for function 103: a MinValue time in the newest filled
                    // record, a newest record older than the row, or a Filled last package with no
                    // next package.
                    var packages = arh.Packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled);
                    if (packages.Count() > 0)
                    {
                        //проверка на отказ архива
                        if(packages.Last().Records.Last().TableKey.GetTime() == DateTime.MinValue)
						    return GetStringsNoData(data.EquipTask);

                        if (new ArchiveTimeStamp(data.EquipTask.Span, packages.Last().Records.Last().TableKey.GetTime()) < data.EquipTask.TimeStampRow)
							return GetStringsNoData(data.EquipTask);

						if (arh.Packages.Last().Status == KamstrupArchivePackageStatus.Filled && !arh.HaveNextPackage())
							return GetStringsNoData(data.EquipTask);
					}
				}
			}

			// The row is not answerable yet, so the next request is sent and an empty list is
			// returned.
			OnProcessRequest(data);
			return result;
		}

		/// <summary>
		/// Decodes one package reply into the helper's last package for its current field. It
		/// returns true when cells were added. It returns false after setting an error, or after
		/// sending a follow-up request for the second half of a two-part date.
		/// </summary>
		private bool FillPartOfArchivePackage(ProcessResponseData data, byte[] recievedBuffer, ref KamstrupArchiveHelper kamstrupArchiveHelper)
		{
			// i is the package's record count. The reply header is 6 bytes for function 99 and 5
			// otherwise, and byte 3 of the reply gives the bytes per value.
			int i = kamstrupArchiveHelper.Packages.Last().Size;
			int indexPackageSize = (data.EquipTask.ReqParam.FunctionNumber == 99) ? 6 : 5;
			int sizeOfPackage = recievedBuffer[3];
            int intendedPackageSize = (data.EquipTask.ReqParam.FunctionNumber == 99) ? kamstrupArchiveHelper.MAX_PACKAGE_SIZE : i;
            // The reply length must equal records × value length + header. For function 99 the
            // record count is the helper's MAX_PACKAGE_SIZE. For example, a package of 16 records
            // with 4-byte values on function 101 must be 16 × 4 + 5 = 69 bytes.
            if (recievedBuffer.Length != intendedPackageSize * sizeOfPackage + indexPackageSize)
            {
                data.Error = ErrorEnum.InvalidDataInResponse;
                return false;
            }
            var field = kamstrupArchiveHelper.GetCurrentField();
            // Fields whose stored type is DateTime are decoded as dates or keys, not as scaled
            // numbers.
            if (field.StoreNatural.DataType.Type == typeof(DateTime) || field.StoreNatural.DataType.Type == typeof(DateTime?))
            {
                //особенности для текущей даты. если данная таблица из sc2 - то нельзя запрашивать срезу все пакеты - нужно запросить год, месяц, день - потом уже час
                if (data.EquipTask.ReqParam.FunctionNumber == 99 && field.DataTypeRealDevice.Offset == 186)
                {
                    //запрос части пакета
                    if (kamstrupArchiveHelper.Packages.Last().Status == KamstrupArchivePackageStatus.Filling)
                    {
                        // First half of the function-99 date: two bytes per record, read as
                        // year-2000 and month. They are stored in the package, and the next
                        // request reads offset 186 for the rest.
                        var partsOfDates = new List<byte[]>();
                        for (int ic = 0; ic < i; ic++)
                            partsOfDates.Add(recievedBuffer.Skip(indexPackageSize + ic * 2).Take(2).ToArray());
                        kamstrupArchiveHelper.Packages.Last().AddPartsOfDates(partsOfDates);
                        data.EquipTask.Tag = kamstrupArchiveHelper;
                        OnProcessRequest(data);
                        return false;
                    }
                    //получение даты
                    else
                    {
                        var partOfDate = kamstrupArchiveHelper.Packages.Last().PartsOfDates;
                        var timeArr = new List<DateTime>();
                        var buf = new byte[2];
                        for (int ic = 0; ic < i; ic++)
                        {
                            buf = recievedBuffer.Skip(indexPackageSize + ic * 2).Take(2).ToArray();
                            try
                            {
                                // The stored year and month are combined with this reply's day and
                                // hour, with minutes and seconds set to 59. An impossible
                                // combination is recorded as MinValue.
                                timeArr.Add(new DateTime(partOfDate[ic][0] + 2000, partOfDate[ic][1], buf[0], buf[1], 59, 59));
                            }
                            catch
                            {
                                timeArr.Add(DateTime.MinValue);
                            }
                        }

                        // The combined dates become the records' table keys.
                        kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(timeArr.Select(date => new TableKey(date)));
					}
                }
                //особенности для даты\времени предыдущих тепловых мощностей
                else if (data.EquipTask.ReqParam.FunctionNumber == 103)
                {
                    var timeArr = new List<DateTime>();

                    if (data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Multical6xx_ZRD)
                    {
                        //запрос части пакета
                        if (kamstrupArchiveHelper.Packages.Last().Status == KamstrupArchivePackageStatus.Filling)
                        {
                            // ZRD first half: the 4-byte packed dates are stored per record. The
                            // next reply's 4-byte packed times are combined with them in
                            // ParseDateTime.
                            var partsOfDates = new List<byte[]>();
                            for (int ic = 0; ic < i; ic++)
                                partsOfDates.Add(recievedBuffer.Skip(indexPackageSize + ic * 4).Take(4).ToArray());
                            
                            kamstrupArchiveHelper.Packages.Last().AddPartsOfDates(partsOfDates);
                            data.EquipTask.Tag = kamstrupArchiveHelper;
                            OnProcessRequest(data);
                            return false;
                        }


                        var partOfDate = kamstrupArchiveHelper.Packages.Last().PartsOfDates;
                        var buf = new byte[4];
                        for (int ic = 0; ic < i; ic++)
                        {
                            buf = recievedBuffer.Skip(indexPackageSize + ic * 4).Take(4).ToArray();
                            timeArr.Add(ParseDateTime(partOfDate[ic], buf));
                        }
                    }
                    else
                    {
                        var buf = new byte[4];
						for (int ic = 0; ic < i; ic++)
						{
							buf = recievedBuffer.Skip(indexPackageSize + ic * 4).Take(4).ToArray();
							// For other type codes each 4-byte value is a date only, timed
							// 23:59:59.
							timeArr.Add(ParseDateTime(buf));
						}
					}

					// Function 103 records are keyed by position. For example, a package at offset
					// 10 with 16 records gets keys 10 to 25.
					var captions = new List<TableKey>();
					for (int ic = 0; ic < i; ic++)
						captions.Add(new TableKey(ic + kamstrupArchiveHelper.Packages.Last().Offset));

                    kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(captions);

                    // Dates are added as cells, with MinValue written as an empty string. The
                    // second argument tells the package whether this is the last field.
                    if (!kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(timeArr.Select(date => date == DateTime.MinValue ? string.Empty : ConvertDataValueToStrValue(date, true)),
						!kamstrupArchiveHelper.HaveNextField()))
                    {
                        data.Error = ErrorEnum.InvalidDataInResponse;
                        return false;
                    }
                }
                else
                {
					var timeArr = new List<DateTime>();
					var buf = new byte[4];
					// Outside functions 99 and 103, offset 1003 holds date-only values that become
					// record keys. Other date fields are read with an all-zero time, so they land
					// at midnight, and are stored as cells.
					if (field.DataTypeRealDevice.Offset == 1003)
					{
						for (int ic = 0; ic < i; ic++)
						{
							buf = recievedBuffer.Skip(indexPackageSize + ic * 4).Take(4).ToArray();
							timeArr.Add(ParseDateTime(buf));
						}
						kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(timeArr.Select(date => new TableKey(date)));
                    }
					else
					{
						for (int ic = 0; ic < i; ic++)
						{
							buf = recievedBuffer.Skip(indexPackageSize + ic * 4).Take(4).ToArray();
							byte[] buf2 = new byte[4];
							timeArr.Add(ParseDateTime(buf, buf2));
						}
                        if (!kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(timeArr.Select(date => date == DateTime.MinValue ? string.Empty : ConvertDataValueToStrValue(date, true)),
						    !kamstrupArchiveHelper.HaveNextField()))
                        {
                            data.Error = ErrorEnum.InvalidDataInResponse;
                            return false;
                        }
                    }
                }
			}
			else
			{
				// Numeric fields share one unit id (byte 2), one value length (byte 3) and one
				// sign/exponent byte (byte 4) across all the package's values. Value n starts at
				// header + n × value length.
				var buffer = new List<string>();
				byte unitID = recievedBuffer[2];
				byte mantissaSize = recievedBuffer[3];
				byte signExps = recievedBuffer[4];
				byte[] Data = new byte[4];
				var unitNames = new List<string>();
				if (data.EquipTask.ReqParam.FunctionNumber == 103)
				{
					// For function 103 each value goes through the unit's converter, and the
					// unit's name is recorded. Other functions record the raw scaled value with
					// the numeric unit id as its unit text.
					var settings = MulticalMeasureUnitHelper.GetSettingsByMulticalMeasureUnitId(unitID);
					for (int ii = 0; ii < i; ii++)
					{
						Data = recievedBuffer.Skip(indexPackageSize + ii * mantissaSize).Take(mantissaSize).ToArray();
						unitNames.Add(settings.MeasureUnit.Name);
						double val = ParseOneParam(signExps, Data);
						if(val == double.MinValue)
						{
							data.Error = ErrorEnum.NotImplemented;
							return false;
						}
						buffer.Add(ConvertDataValueToStrValue(settings.Convert.Convert(val), true));
					}
				}
				else
					for (int ii = 0; ii < i; ii++)
					{
						Data = recievedBuffer.Skip(indexPackageSize + ii * mantissaSize).Take(mantissaSize).ToArray();
						unitNames.Add(unitID.ToString());
						double val = ParseOneParam(signExps, Data);
						if (val == double.MinValue)
						{
							data.Error = ErrorEnum.NotImplemented;
							return false;
						}
						buffer.Add(ConvertDataValueToStrValue(val, true));
					}
                //добавляем единицы измерения из поля _unit - в setup.csv всегда под ним
                if (kamstrupArchiveHelper.GetUnitFieldByFieldName(kamstrupArchiveHelper.GetCurrentField().Name) != null)
                    if (!kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(unitNames, false))
                    {
                        // This check runs only when the current field has a companion _unit field,
                        // after the unit texts are added as cells for that field.
                        data.Error = ErrorEnum.InvalidDataInResponse;
                        return false;
                    }
                //добавил обработку флага, что это последнее поле (чтобы 3 пропущенных поля массива в переводчике переменных переносились в верных местах
                if (!kamstrupArchiveHelper.Packages.Last().AddCellsToRecords(buffer, !kamstrupArchiveHelper.HaveNextField()))
                {
                    // The value cells are added with the last-field flag taken from HaveNextField.
                    // A false result from the package is an invalid reply.
                    data.Error = ErrorEnum.InvalidDataInResponse;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds table rows from every Filled package and skips records whose time is MinValue. It
        /// keeps the last row for each repeated key, sorts by time, and inserts no-data rows so
        /// that consecutive rows are one span step apart.
        /// </summary>
        private List<ObvaTo.Data.Transport.Row> GetAllRows(List<KamstrupArchivePackage> packages, EquipTask equipTask)
        {
            var result = new List<ObvaTo.Data.Transport.Row>();
			//ищем заполненные пакеты
			foreach (var package in packages.Where(p => p.Status == KamstrupArchivePackageStatus.Filled))
            {
                result.AddRange(package.Records.Where(r => r.TableKey.GetTime() != DateTime.MinValue).Select(goodRecord => new ObvaTo.Data.Transport.Row(new ObvaTo.Data.TableKey(goodRecord.TableKey.GetTime()))
                {
                    Result = ErrorEnum.Ok,
                    Value = DriverHelper.SetFramesAndJoin((new List<string> { ConvertDataValueToStrValue(goodRecord.TableKey.GetTime(), true) }).Concat(goodRecord.Cells))
                }));
            }
            //проверка ключей на повторы - пакеты могут сдвигаться при записи новых данных в счетчике и часть данных может повториться - эти строки отбрасываем - оставляя последние
            result = result.GroupBy(r => r.Key).Select(group => group.Last()).ToList();
            //сортировка строк по датам для вставки пустых строк можду строками таблицы
            result = result.OrderBy(r => r.Key.GetTime()).ToList();
            //между строками таблицы не может быть пробелов - временных дыр. Добавляем пустые строки туда, где разрыв таблицы
            var rows = new List<ObvaTo.Data.Transport.Row>();
            if (result.Count > 0)
            {
                rows.Add(result.First());
				TableKey newTableKey;
				foreach (var row in result.Skip(1))
                {
                    var lastArc = new ArchiveTimeStamp(equipTask.Span, rows.Last().Key.GetTime());
                    var arc = new ArchiveTimeStamp(equipTask.Span, row.Key.GetTime());
                    // For example, with rows one and four span steps apart, the loop inserts two
                    // no-data rows at steps two and three before adding the later row.
                    while (ArchiveTimeStamp.GetDifferenceAbs(lastArc, arc) > 1)
                    {
                        var newTimestamp = lastArc.Move(1);

                        newTableKey = new TableKey(newTimestamp);
                        rows.Add(new ObvaTo.Data.Transport.Row(newTableKey)
                        {
                            Result = ErrorEnum.Ok,
                            Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(newTimestamp))
                        });
                        lastArc = new ArchiveTimeStamp(equipTask.Span, rows.Last().Key.GetTime());
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

		/// <summary>
		/// Builds the same row as GetAllRows does for one record: keyed by the record's time, with
		/// a value of the formatted time followed by the record's cells.
		/// </summary>
		private ObvaTo.Data.Transport.Row CreateRow(KamstrupArchiveRecord goodRecord)
		{
			return new ObvaTo.Data.Transport.Row(new ObvaTo.Data.TableKey(goodRecord.TableKey.GetTime()))
			{
				Result = ErrorEnum.Ok,
				Value = DriverHelper.SetFramesAndJoin((new List<string>
				{
					ConvertDataValueToStrValue(goodRecord.TableKey.GetTime(), true)
				}).Concat(goodRecord.Cells))
			};
		}
	}
}
