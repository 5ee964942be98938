/*
 * Base class for device drivers that turns raw protocol values into display strings and back. The
 * constructor fills two maps from algorithm code to a scaling lambda: one applied to read values
 * and one, its inverse, to written values. Outgoing requests get the bus address written at the
 * front and a checksum at the back, and requests are sent to read or write handlers by task type.
 * Helpers decode BCD dates and numbers, count archive records between two dates, pad byte buffers,
 * search byte patterns and build the "no data" placeholder rows that the default archive and
 * journal parsers return.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public abstract class DriverStandartBaseValues : Driver
    {

        /// <summary>
        /// Forward scaling map keyed by ReqParam.AlgorithmCode, built once in the constructor from
        /// the virtual GetFuncsAlgorithm.
        /// </summary>
        protected Dictionary<int, Func<object, object>> algorithmFuncs;
        /// <summary>
        /// Inverse map used when a written string is turned back into a device value;
        /// ConvertStrValueToDataValue rebuilds it if it is null.
        /// </summary>
        protected Dictionary<int, Func<object, object>> algorithmReverseFuncs;

        /// <summary>
        /// Format codes are compared with ReqParam.Format; FORMAT_DATETIME, FORMAT_TIME and
        /// FORMAT_TIME_BCD choose special write encodings in ConvertStrValueToDataValue.
        /// </summary>
        public const int FORMAT_DATETIME = 100;
        //Только время устройства
        public const int FORMAT_TIME = 101;
        //Целое + дробное(FORMAT4BYTE _WORD_FLOAT)
        public const int FORMAT_LONGFLOAT = 102;
        // Время в BCD формате
        public const int FORMAT_TIME_BCD = 123;
        // ЧИСЛО ПРЕОБРАЗУЕТСЯ В АСКИИ ФОРМАТ
        public const int FORMAT_ADI_ASCII = 151;
        //выборка расчетных суток
        public const int FORMAT_REPORTINGDATE = 80;
        //выборка расчетных месяцев
        public const int FORMAT_REPORTINGMONTH = 81;
        public const int FORMAT_SOFTWAREVERSION = 50;
        public const int FORMAT_JOURNAL = 221;
        public const int FORMAT_JOURNAL_PARSE_STRING = 222;
        //выборка данных архива
        public const int FORMAT_ARCHIVE = 76;
        //выборка данных архива
        public const int FORMAT_JOINEDARCHIVE = 77;
        public const int FORMAT_BITFIELD = 1010;
        public const int FORMAT_SERIALNUMBER = 888;

        public const int FUNCTIONNUMBER_NAMEANDVERSION = 0x11;

        public const int FUNCTIONNUMBER_ARCHIVE = 0x41;

        /// <summary>
        /// Драйверы, которые не читают версию прибора отдельным запросом, её не разбирают.
        /// </summary>
        protected virtual string GetEquipVersion(ProcessResponseData data)
        {
            // Drivers that do read the version must override this, since the base call always
            // throws.
            throw new NotSupportedException();
        }

        protected abstract string GetParsedParam(ProcessResponseData data);
        protected abstract void OnProcessRequestReadInternal(ProcessRequestData data);
        /// <summary>
        /// By default an archive response yields just the two-column placeholder row for the task's
        /// row key.
        /// </summary>
        protected virtual IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            return GetStringsNoData(data.EquipTask);
        }
        protected virtual IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            return GetStringsNoData(data.EquipTask);
        }

        public DriverStandartBaseValues(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
            // Both virtual builders run from the base constructor, before a derived constructor
            // body, so overrides must not rely on fields that the derived constructor sets.
            algorithmFuncs = GetFuncsAlgorithm();
            algorithmReverseFuncs = GetFuncsReverseAlgorithm();
        }

        #region Формализация алгоритмов

        /// <summary>
        /// Карта функций изменения значений значений, в зависимости от алгоритма
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<int, Func<object, object>> GetFuncsAlgorithm()
        {
            // Codes 1 to 8 divide by ten to that power and return a double, so code 3 turns raw
            // 12345 into 12.345. Code 10 multiplies by 10. Code 20 keeps the low 20 bits (1048575
            // is 2^20 − 1) and unboxes with (uint), so the value must arrive boxed as uint or the
            // cast throws. Codes not listed, such as 9, have no entry.
            return new Dictionary<int, Func<object, object>>()
            {
                { 0, (value) => value},
                { 1, (value) =>  ((double)Convert.ToDouble(value) / 10) },
                { 2, (value) =>  ((double)Convert.ToDouble(value) / 100) },
                { 3, (value) =>  ((double)Convert.ToDouble(value) / 1000) },
                { 4, (value) =>  ((double)Convert.ToDouble(value) / 10000) },
                { 5, (value) =>  ((double)Convert.ToDouble(value) / 100000) },
                { 6, (value) =>  ((double)Convert.ToDouble(value) / 1000000) },
                { 7, (value) =>  ((double)Convert.ToDouble(value) / 10000000) },
                { 8, (value) =>  ((double)Convert.ToDouble(value) / 100000000) },
                { 10, (value) =>  ((double)Convert.ToDouble(value) * 10) },
                { 20, (value) =>  ((uint)value & 1048575) },
            };
        }

        /// <summary>
        /// Карта функций изменения значений значений, в зависимости от алгоритма
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<int, Func<object, object>> GetFuncsReverseAlgorithm()
        {
            // Inverse of the forward map, but codes 1 to 10 unbox with (float), so the input must
            // be a boxed float. For example, code 2 turns 1.5f into 150f. Code 20 goes through
            // Convert, so it takes any convertible value.
            return new Dictionary<int, Func<object, object>>()
            {
                { 0, (value) => value},
                { 1, (value) =>  ((float)value * 10) },
                { 2, (value) =>  ((float)value * 100) },
                { 3, (value) =>  ((float)value * 1000) },
                { 4, (value) =>  ((float)value * 10000) },
                { 5, (value) =>  ((float)value * 100000) },
                { 6, (value) =>  ((float)value * 1000000) },
                { 7, (value) =>  ((float)value * 10000000) },
                { 8, (value) =>  ((float)value * 100000000) },
                { 10, (value) =>  ((float)value / 10) },
                { 20, (value) =>  (Convert.ToUInt32(value) & 1048575) },
            };
        }

        #endregion


        /// <summary>
        /// Two-digit BCD years below 70 go to the 2000s and the rest to the 1900s: decoded 23 gives
        /// 2023 and 85 gives 1985. Out-of-range month, day or time parts make the DateTime
        /// constructor throw.
        /// </summary>
        public static DateTime GetDateTimeFromBCD(int bcdYear, int bcdMonth, int bcdDay, int bcdHour, int bcdMin, int bcdSec)
        {
            var year = BitwiseHelper.BcdToDec(bcdYear);
            return new DateTime(year < 70 ? year + 2000 : year + 1900, BitwiseHelper.BcdToDec(bcdMonth), BitwiseHelper.BcdToDec(bcdDay), BitwiseHelper.BcdToDec(bcdHour), BitwiseHelper.BcdToDec(bcdMin), BitwiseHelper.BcdToDec(bcdSec));
        }

        /// <summary>
        /// No century is added here, so the decoded year is used as given and callers must pass a
        /// full BCD year.
        /// </summary>
        protected virtual DateTime GetTimeFromBCD(int bcdYear, int bcdMonth, int bcdDay, int bcdHour, int bcdMin, int bcdSec)
        {
            return new DateTime(BitwiseHelper.BcdToDec(bcdYear), BitwiseHelper.BcdToDec(bcdMonth), BitwiseHelper.BcdToDec(bcdDay), BitwiseHelper.BcdToDec(bcdHour), BitwiseHelper.BcdToDec(bcdMin), BitwiseHelper.BcdToDec(bcdSec));
        }

        /// <summary>
        /// The address is written before the checksum is taken, so the sum covers it. With a
        /// 10-byte request and After = 2, the sum is computed over bytes 0 to 7 and its bytes are
        /// copied to the end of the buffer.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                var dstAddress = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                // This overwrites the first dstAddress.Length bytes of the prepared request in
                // place.
                Array.Copy(dstAddress, 0, data.RequestData, 0, dstAddress.Length);

            }
            if (Protocol.StuffRequest.After > 0)
            {
                var sumBuffer = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(sumBuffer, 0, data.RequestData, data.RequestData.Length - sumBuffer.Length, sumBuffer.Length);

            }
        }

        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Only Write goes to the write handler; every other request type is treated as a read.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                OnProcessRequestWriteInternal(data);
                return;
            }
            OnProcessRequestReadInternal(data);
        }


        /// <summary>
        /// The parameter number picks the unit. 1497 gives years, 1498 seconds, 1499 minutes, 1500
        /// hours, 1501 days and 1502 months. Both dates are first cut down to that unit, so 10:59
        /// to 12:01 under 1500 becomes 10:00 to 12:00, which gives 2. The result is negative when
        /// secondDate is earlier.
        /// </summary>
        public static int GetCountBetweenArchiveRecords(ProcessRequestData data, DateTime firstDate, DateTime secondDate)
        {
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
            {
                firstDate = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour, 0, 0);
                secondDate = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day, secondDate.Hour, 0, 0);
                return Convert.ToInt32((secondDate - firstDate).TotalHours);
            }

            if (data.EquipTask.ReqParam.ParamNumber == 1501)
            {
                firstDate = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, 0, 0, 0);
                secondDate = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day, 0, 0, 0);
                // Convert.ToInt16 throws OverflowException for spans longer than 32767 days.
                return Convert.ToInt16((secondDate - firstDate).TotalDays);
            }

            if (data.EquipTask.ReqParam.ParamNumber == 1502)
            {
                firstDate = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, 0, 0, 0);
                secondDate = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day, 0, 0, 0);
                return GetMonthsCountBetween(firstDate, secondDate);
            }

            if (data.EquipTask.ReqParam.ParamNumber == 1497)
            {
                // Only the year fields are subtracted, so 31 Dec to 1 Jan of the next year counts
                // as 1.
                return secondDate.Year - firstDate.Year;
            }
            if (data.EquipTask.ReqParam.ParamNumber == 1498)
            {

                // Rebuilding from the date parts drops milliseconds, so sub-second differences
                // don't change the count.
                firstDate = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour, firstDate.Minute, firstDate.Second);
                secondDate = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day, secondDate.Hour, secondDate.Minute, secondDate.Second);
                return Convert.ToInt32((secondDate - firstDate).TotalSeconds);
            }

            if (data.EquipTask.ReqParam.ParamNumber == 1499)
            {
                firstDate = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day, firstDate.Hour, firstDate.Minute, 0);
                secondDate = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day, secondDate.Hour, secondDate.Minute, 0);
                return Convert.ToInt32((secondDate - firstDate).TotalMinutes);
            }
            // Any other parameter number marks the request as failed and gives a count of 0.
            data.Error = ErrorEnum.Other;
            return 0;
        }

        public static int GetMonthsCountBetween(DateTime firstDate, DateTime secondDate)
        {
            // Days are ignored. November 2023 to February 2024 gives (2 − 11) + 12 × 1 = 3, and 31
            // January to 1 February gives 1.
            return (secondDate.Month - firstDate.Month) + 12 * (secondDate.Year - firstDate.Year);
        }


        protected virtual void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Drivers that can't write leave this default, which rejects every write with
            // ProtocolWrite.
            data.Error = ErrorEnum.ProtocolWrite;
        }

        internal virtual IEnumerable<string> GetFieldNameStrings(ProcessResponseData data, bool onlyWithDataTypeRealDevice = false)
        {
            // The table is looked up by ReqParam.Id, so the task must point at a table defined in
            // EquipTypeInfo.Tables.
            return GetTableFieldNames(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id], onlyWithDataTypeRealDevice);
        }


        /// <summary>
        /// Reads the integer part from the first size bytes at offset and the fractional part from
        /// the next size bytes, then adds them. An integer of 5 and a fraction of 0.25f give 5.25.
        /// Reversal flips each half on its own and never swaps the two halves.
        /// </summary>
        protected virtual double GetFormattedLongFloat(IEnumerable<byte> buffer, int offset, bool isNeedReverseBytes, int size = 4)
        {
            //Извлекаем целую подпоследовательность целых байт
            IEnumerable<byte> bytes_1 = buffer.Skip(offset).Take(size);
            //Извлекаем целую подпоследовательность дробных байт
            IEnumerable<byte> bytes_2 = buffer.Skip(offset + size).Take(size);
            if (isNeedReverseBytes)
            {
                bytes_1 = bytes_1.Reverse();
                bytes_2 = bytes_2.Reverse();
            }
            int i_obj = (int)bytes_1.ToArray().GetRawDataValue(0, TypeCode.Int32);
            float d_obj = (float)bytes_2.ToArray().GetRawDataValue(0, TypeCode.Single);
            return i_obj + d_obj;
        }

        protected virtual double GetFormattedDouble(IEnumerable<byte> buffer, int offset, bool isNeedReverseBytes, int size = 8)
        {
            //Извлекаем целую подпоследовательность байт
            IEnumerable<byte> bytes = buffer.Skip(offset).Take(size);
            if (isNeedReverseBytes)
            {
                bytes = bytes.Reverse();
            }
            // The (double) cast unboxes, so GetRawDataValue must return a boxed double for
            // TypeCode.Double.
            return (double)bytes.ToArray().GetRawDataValue(0, TypeCode.Double);
        }

        /// <summary>
        /// typeInt and typeFrac can be changed, but the results are unboxed as int and float. Any
        /// type code whose value isn't boxed as exactly those types throws InvalidCastException.
        /// </summary>
        protected virtual double GetFormattedLongFloat(IEnumerable<byte> integerBytes, IEnumerable<byte> fractionBytes, TypeCode typeInt = TypeCode.Int32, TypeCode typeFrac = TypeCode.Single)
        {
            int i_obj = (int)integerBytes.ToArray().GetRawDataValue(0, typeInt);
            float d_obj = (float)fractionBytes.ToArray().GetRawDataValue(0, typeFrac);
            return i_obj + d_obj;
        }

        /// <summary>
        /// null gives an empty string and bool gives "1" or "0". float and double use round-trip
        /// invariant text, DateTime uses dd.MM.yyyy HH:mm:ss, and other values use ToString. A
        /// cancellation is always rethrown; other errors are rethrown or turned into null,
        /// depending on throwOnError.
        /// </summary>
        protected virtual string ConvertDataValueToStrValue(object dataValue, bool throwOnError = true)
        {
            try
            {
                if (dataValue == null)
                    return string.Empty;

                if (dataValue is bool)
                    return (bool)dataValue ? "1" : "0";

                if (dataValue is float)
                    return GetStringFromFloat((float)dataValue);
                if (dataValue is double)
                    return GetStringFromDouble((double)dataValue);
                if (dataValue is DateTime)
                    return ((DateTime)dataValue).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu);
                return dataValue.ToString();
            }
            catch (Exception ex)
            {
                if (ex.IsCancelException()) throw;
                if (throwOnError)
                    throw;
                return null;
            }
        }

        protected virtual object ConvertStrValueToDataValue(ProcessRequestData data, string strValue, TypeCode typeCode, bool throwOnError = true)
        {
            try
            {
                object obj;
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        // "1" and "0" must match exactly, while "true" and "false" are matched
                        // without case; any other text throws InvalidCastException, which the
                        // catch below handles.
                        if (strValue == "1" || strValue.ToLowerInvariant() == "true")
                            obj = true;
                        else if (strValue == "0" || strValue.ToLowerInvariant() == "false")
                            obj = false;
                        else
                            throw new InvalidCastException();
                        break;
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                        // Integer parameters with a date or time format take the text as
                        // dd.MM.yyyy HH:mm:ss and store it as a Unix timestamp.
                        if (data.EquipTask.ReqParam.Format == FORMAT_DATETIME || data.EquipTask.ReqParam.Format == FORMAT_TIME)
                        {
                            obj = DateTime.ParseExact(strValue, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture).DateTimeToUnixTimeStamp();
                            break;
                        }
                        // With code 2, "1.5" parses to 1.5f, scales to 150f and converts to Int32
                        // as 150. If the code has no inverse entry, obj stays a float and is not
                        // converted to typeCode.
                        if (data.EquipTask.ReqParam.AlgorithmCode > 0)
                        {
                            obj = Convert.ChangeType(strValue.StringToFloat(), TypeCode.Single);
                            if (algorithmReverseFuncs == null)
                            {
                                algorithmReverseFuncs = GetFuncsReverseAlgorithm();
                            }
                            if (algorithmReverseFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                            {
                                obj = Convert.ChangeType(algorithmReverseFuncs[data.EquipTask.ReqParam.AlgorithmCode](obj), typeCode);
                            }
                            break;
                        }
                        obj = Convert.ChangeType(strValue, typeCode);
                        break;
                    case TypeCode.Int64:
                        // For BCD time the result is a byte array, not a long. The fields go in
                        // the order month, year − 2000, hour, day, second, minute, so 05.03.2024
                        // 14:30:15 encodes 3, 24, 14, 5, 15, 30 through Dec2Bcd.
                        if (data.EquipTask.ReqParam.Format == FORMAT_TIME_BCD)
                        {
                            var cbParam = DateTime.ParseExact(strValue, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            obj = new byte[] {
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Month),
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Year-2000),
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Hour),
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Day),
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Second),
                                    (byte)BitwiseHelper.Dec2Bcd(cbParam.Minute)
                                };
                            break;
                        }
                        obj = Convert.ChangeType(strValue, typeCode);
                        break;
                    case TypeCode.Single:
                        // Floating-point text goes through the StringToFloat and StringToDouble
                        // extensions instead of Convert, and only the parsed number is changed to
                        // typeCode.
                        obj = Convert.ChangeType(strValue.StringToFloat(), typeCode);
                        break;
                    case TypeCode.Double:
                        obj = Convert.ChangeType(strValue.StringToDouble(), typeCode);
                        break;
                    default:
                        obj = Convert.ChangeType(strValue, typeCode);
                        break;
                }
                return obj;
            }
            catch (Exception ex)
            {
                if (ex.IsCancelException()) throw;
                if (throwOnError)
                    throw;
                return null;
            }
        }


        /// <summary>
        /// NaN and infinities become empty text. Finite values use the round-trip "R" format with
        /// invariant culture, so the decimal separator is always '.'.
        /// </summary>
        protected virtual string GetStringFromFloat(float val)
        {
            if (float.IsNaN(val) || float.IsInfinity(val))
                return string.Empty;
            return val.ToString("R", CultureInfo.InvariantCulture);
        }

        protected virtual string GetStringFromDouble(double val)
        {
            if (double.IsNaN(val) || double.IsInfinity(val))
                return string.Empty;
            return val.ToString("R", CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// A time row key marks a time-keyed archive row, so the placeholder row shows the time;
        /// any other key shows its index.
        /// </summary>
        internal IEnumerable<string> GetStringsNoData(EquipTask equipTask)
        {
            if (equipTask.RowKey.Type != TableKeyTypeEnum.Time)
                return GetStringsNoData(equipTask.RowKey.GetIndex());
            else
                return GetStringsNoData(equipTask.RowKey.GetTime());
        }

        /// <summary>
        /// Same key dispatch as the EquipTask overload, for callers that hold only a TableKey.
        /// </summary>
        internal IEnumerable<string> GetStringsNoData(TableKey rowKey)
        {
            if (rowKey.Type != TableKeyTypeEnum.Time)
                return GetStringsNoData(rowKey.GetIndex());
            else
                return GetStringsNoData(rowKey.GetTime());
        }

        /// <summary>
        /// A placeholder row is always two cells: the row key as text and the marker "Нет данных".
        /// </summary>
        internal IEnumerable<string> GetStringsNoData(DateTime date)
        {
            return new List<string>
            {
                date.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu),
                "Нет данных"
            };
        }

        internal IEnumerable<string> GetStringsNoData(int index)
        {
            return new List<string>
            {
                index.ToString(),
                "Нет данных"
            };
        }
        
        /// <summary>
        /// Yields one empty cell for each field that has StoreNatural and a device data type
        /// belonging to the given archive number. This gives a blank row as wide as the real
        /// records of that archive.
        /// </summary>
        protected IEnumerable<string> GetEmptyRecord(IEnumerable<TableFieldInfo> fields, int archiveNumber)
        {
            return fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null && info.DataTypeRealDevice.ArchiveNumber == archiveNumber).Select(field => "");
        }

        /// <summary>
        /// Rounds the length up to 1, 2, 4 or 8 bytes. A 3-byte buffer becomes 4 bytes with a zero
        /// last byte, and an empty buffer becomes one zero byte. Buffers longer than 8 bytes make
        /// the copy below throw.
        /// </summary>
        protected virtual byte[] GetNormalSizeBuffer(byte[] buffer)
        {
            int byteCount = buffer.Length;
            int normalSize;
            if (byteCount <= 1)
                normalSize = 1;
            else if (byteCount <= 2)
                normalSize = 2;
            else if (byteCount <= 4)
                normalSize = 4;
            else
                normalSize = 8;

            return GetNormalSizeBuffer(buffer, normalSize);

        }

        protected virtual byte[] GetNormalSizeBuffer(byte[] buffer, int normalSize)
        {
            int byteCount = buffer.Length;
            byte[] objectBuffer = new byte[normalSize];
            // The source bytes stay at the start and the tail is zero-filled; a normalSize smaller
            // than the buffer makes Array.Copy throw ArgumentException.
            Array.Copy(buffer, 0, objectBuffer, 0, byteCount);
            return objectBuffer;

        }

        /// <summary>
        /// Each byte holds two decimal digits, most significant byte first: {0x12, 0x34} gives 12,
        /// then 1200, then 1234. Up to four bytes always fit in an int; use GetLongFromBCD for
        /// longer values.
        /// </summary>
        protected virtual int GetIntFromBCD(byte[] bytes)
        {
            int result = 0;
            for (int k = 0; k < bytes.Length; k++)
            {
                result += BitwiseHelper.BcdToDec(bytes[k]);
                if (k < bytes.Length - 1)
                {
                    result *= 100;
                }
            }
            return result;
        }
        /// <summary>
        /// Same digit-pair decoding as GetIntFromBCD, but into a long, so up to nine bytes (18
        /// digits) always fit.
        /// </summary>
        protected virtual long GetLongFromBCD(byte[] bytes)
        {
            long result = 0;
            for (int k = 0; k < bytes.Length; k++)
            {
                result += BitwiseHelper.BcdToDec(bytes[k]);
                if (k < bytes.Length - 1)
                {
                    result *= 100;
                }
            }
            return result;
        }

        /// <summary>
        /// Lazily yields every offset where the pattern starts, overlaps included. Source {1,1,1}
        /// with pattern {1,1} yields 0 and 1. Near the end, Take returns a shorter slice, so a
        /// non-empty pattern can't match there, while an empty pattern matches at every index.
        /// </summary>
        protected IEnumerable<int> BytePatternSearchAt(byte[] source, byte[] pattern)
        {
            int i = 0;
            while (i < source.Length)
            {
                if (source.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                    yield return i;

                i++;
            }
        }

    }

    /// <summary>
    /// Carries the outcome of processing one response: whether processing is complete and an
    /// EquipRequest.
    /// </summary>
    public class ProcessResponseResult
    {
        public bool IsComplete { get; set; }
        public EquipRequest EquipRequest { get; set; }
    }
}
