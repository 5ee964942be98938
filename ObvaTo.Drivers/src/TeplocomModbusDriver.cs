/*
 * Builds Modbus RTU read and write frames for a family of meter drivers and turns the replies into
 * tab and form-feed delimited value strings with a measure unit name. Subclasses supply version
 * lookup and archive handling. A read goes from OnProcessRequest to OnProcessRequestReadInternal,
 * which builds a frame chosen by ReqParam.Format with zero bytes in the address and checksum
 * positions; OnCompleteRequestData fills those in when the protocol reserves them. A write is
 * split into single-register function 0x06 requests. The current register and offset are kept as a
 * Tuple in EquipTask.Tag, and ParseParam advances it after each echo and calls OnProcessRequest
 * again until the value is covered. The read and reverse conversion algorithm tables are built
 * lazily on first use and then cached per driver instance.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    using TWriteCodesPair = Tuple<int, int>;
    using TAlgFunc = Func<object, object>;

    /// <summary>
    /// Base driver for these meters. It is tied to the ModBusRTU protocol and leaves equipment
    /// version, default software version and archive request and response handling to subclasses.
    /// </summary>
    public abstract class TeplocomModbusDriver : Driver
    {
        #region Private fields

        /// <summary>
        /// Bytes in one Modbus register. GetWriteRequest returns an empty frame for a payload
        /// longer than this.
        /// </summary>
        private const int RegisterStoreSize = 2;
        /// <summary>
        /// Used with the invariant culture both to parse written date values and to format
        /// timestamps read from the device or from archives.
        /// </summary>
        private const string DateTimeFormat = "dd.MM.yyyy HH:mm:ss";

        /// <summary>
        /// Read conversion functions keyed by ReqParam.AlgorithmCode. The table is created by
        /// GetFuncsAlgorithm the first time a read reply reaches ParseParam.
        /// </summary>
        private Dictionary<int, TAlgFunc> _algorithmFuncs;
        /// <summary>
        /// Reverse conversion functions keyed by AlgorithmCode. They are applied to written values
        /// before encoding, and the table is created by GetConvertToBackFuncsAlgorithm on the first
        /// write.
        /// </summary>
        private Dictionary<int, Func<object, TypeCode, object>> _convertToBackAlgorithmFuncs;

        #endregion

        #region Константы для работы с архивами

        /// <summary>
        /// Called for Format 17 replies; the result is placed between tabs ahead of the measure
        /// unit name.
        /// </summary>
        protected abstract string GetEquipVersion(ProcessResponseData data);
        protected abstract string GetDefaultSoftwareVersion();

        /// <summary>
        /// Called when FunctionNumber is 65. It appends its bytes to the request list after the
        /// leading address byte and after any bytes added by a Format block, and before the two
        /// checksum placeholder bytes.
        /// </summary>
        protected abstract void ProcessArchiveRequest(ProcessRequestData data, List<byte> request);
        /// <summary>
        /// Called for Format 165 replies when the task has no RowKey; its return value becomes
        /// data.Value and the error is set to Ok.
        /// </summary>
        protected abstract string ProcessArchiveHeaderResponse(ProcessResponseData data);
        /// <summary>
        /// Called for Format 65 replies. When isCompleteRead comes back false, OnProcessResponse
        /// returns at once and sets neither Value nor Error.
        /// </summary>
        protected abstract string ProcessArchiveResponse(ProcessResponseData data, out bool isCompleteRead);

        #endregion Константы для работы с архивами

        #region Constructors

        protected TeplocomModbusDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
        {
        }

        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Patches the finished frame in place: it writes the bus address over the leading bytes
        /// and the checksum over the trailing bytes, but only when the protocol reserves bytes at
        /// that end.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                var addresBytes = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(addresBytes, 0, data.RequestData, 0, addresBytes.Length);
            }
            if (Protocol.StuffRequest.After > 0)
            {
                // The checksum covers every byte except the reserved tail and is copied into the
                // last positions; for the 8-byte write frame with a 2-byte tail, bytes 0 to 5 are
                // summed into bytes 6 and 7.
                var crcBytes = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(crcBytes, 0, data.RequestData, data.RequestData.Length - crcBytes.Length, crcBytes.Length);
            }
        }

        /// <summary>
        /// Parses a text value into the .NET type given by typeCode. On failure it rethrows or
        /// returns null, depending on throwOnError, except that cancellation always propagates.
        /// </summary>
        protected object ConvertStrValueToDataValue(ProcessRequestData data, string strValue, TypeCode typeCode, bool throwOnError)
        {
            try
            {
                object dataValue;
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                    {
                        // Accepts "1" or "0", or "true" or "false" in any letter case; any other
                        // text throws InvalidCastException, which becomes null when throwOnError
                        // is false.
                        if (strValue == "1" || strValue.ToLowerInvariant() == "true") dataValue = true;
                        else if (strValue == "0" || strValue.ToLowerInvariant() == "false") dataValue = false;
                        else throw new InvalidCastException();
                        break;
                    }
                    case TypeCode.DateTime:
                        // Only the exact DateTimeFormat layout is accepted here; any other layout
                        // fails.
                        dataValue = DateTime.ParseExact(strValue, DateTimeFormat, CultureInfo.InvariantCulture);
                        break;
                    case TypeCode.Single:
                    {
                        dataValue = Convert.ChangeType(StringHelper.StringToFloat(strValue), typeCode);
                        break;
                    }
                    case TypeCode.Double:
                    {
                        dataValue = Convert.ChangeType(StringHelper.StringToDouble(strValue), typeCode);
                        break;
                    }
                    case TypeCode.SByte: // 1
                    case TypeCode.Byte: // 1
                    case TypeCode.Int16: // 2
                    case TypeCode.UInt16: // 2
                    case TypeCode.Int32: // 4
                    case TypeCode.UInt32: // 4
                    {
                        // When an algorithm is set, integer types are parsed as Single so a
                        // fractional input survives until the reverse algorithm scales it. For
                        // example "12.34" with algorithm 1 becomes 1234, and the write path then
                        // converts it back to typeCode.
                        if (data.EquipTask.ReqParam.AlgorithmCode > 0) dataValue = Convert.ChangeType(StringHelper.StringToFloat(strValue), TypeCode.Single);
                        else dataValue = Convert.ChangeType(strValue, typeCode, CultureInfo.InvariantCulture);
                        break;
                    }
                    default:
                        dataValue = Convert.ChangeType(strValue, typeCode, CultureInfo.InvariantCulture);
                        break;
                }

                return dataValue;
            }
            catch (Exception e)
            {
                // Cancellation is detected first, so it escapes even when throwOnError is false.
                if (VspCommonHelper.IsCancelException(e)) throw;
                if (throwOnError) throw;
                return null;
            }
        }

        /// <summary>
        /// Formats a value for the Value string. Booleans become "1" or "0", and float and double
        /// use round-trip invariant text, with NaN and infinity giving an empty string. A null
        /// value throws NullReferenceException at ToString, so the result is null or the exception
        /// is rethrown, depending on throwOnError.
        /// </summary>
        protected string ConvertDataValueToStrValue(object dataValue, bool throwOnError)
        {
            try
            {
                string strValue;
                if (dataValue is bool) strValue = (bool) dataValue ? "1" : "0";
                else if (dataValue is float) strValue = GetStringFromFloat((float) dataValue);
                else if (dataValue is double) strValue = GetStringFromDouble((double) dataValue);
                else strValue = dataValue.ToString();
                return strValue;
            }
            catch (Exception e)
            {
                if (VspCommonHelper.IsCancelException(e)) throw;
                if (throwOnError) throw;
                return null;
            }
        }

        #region Process request
        
        /// <summary>
        /// Only RequestType Write goes to the write builder; every other request type is built as a
        /// read.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                OnProcessRequestWriteInternal(data);
                return;
            }

            OnProcessRequestReadInternal(data);
        }
        
        /// <summary>
        /// Builds the next single-register write frame for the task. It checks the value, the write
        /// code and the data type in that order, and each failure sets its own error and leaves
        /// RequestData untouched.
        /// </summary>
        protected virtual void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if (data.EquipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.ErrorWrite_ValueMissing;
                return;
            }

            // Определяем код для записи
            if (data.EquipTask.ReqParam.WriteCode == 0)
            {
                data.Error = ErrorEnum.ErrorWrite_CodeMissing;
                return;
            }

            // Определяем тип сохраняемого значения
            var typeCode = (TypeCode) data.EquipTask.ReqParam.DataType;
            if (typeCode == TypeCode.Empty)
            {
                data.Error = ErrorEnum.ErrorBadDataSize;
                return;
            }

            // Проверяем, не разбито ли значение на блоки. Если разбито, то все кроме первого блока уже должны быть в Tag.
            var writeCodesPair = data.EquipTask.Tag as TWriteCodesPair;
            if (writeCodesPair == null)
            {
                writeCodesPair = new TWriteCodesPair(data.EquipTask.ReqParam.WriteCode, 0);
                data.EquipTask.Tag = writeCodesPair;
            }

            // Определяем значение для записи
            if (_convertToBackAlgorithmFuncs == null) _convertToBackAlgorithmFuncs = GetConvertToBackFuncsAlgorithm();
            // A parse failure yields null here instead of throwing, and it is reported below as
            // ErrorWrite_BadValue.
            var dataValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);
            if (dataValue != null && _convertToBackAlgorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                // The reverse algorithm returns a double or float, so the result is converted back
                // to the declared type before encoding.
                dataValue = _convertToBackAlgorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(dataValue, typeCode);
                dataValue = Convert.ChangeType(dataValue, typeCode);
            }

            // Делаем трансформацию значения (если необходимо)
            if (dataValue != null) dataValue = GetTransformationToBack(dataValue, data);

            // Конвертируем значение в RawDataType
            if (dataValue == null)
            {
                data.Error = ErrorEnum.ErrorWrite_BadValue;
                return;
            }

            var dataRawValue = dataValue;
            var rawTypeCode = (TypeCode) data.EquipTask.ReqParam.RawDataType;
            var dataRawSize = data.EquipTask.ReqParam.RawDataSize != 0 ? data.EquipTask.ReqParam.RawDataSize : VspCommonHelper.GetDataSizeByTypeCode(typeCode);
            // When the device stores a different type than the declared one, the value is
            // converted to that type before it is turned into bytes.
            if (rawTypeCode != TypeCode.Empty && rawTypeCode != typeCode)
            {
                dataRawValue = Convert.ChangeType(dataValue, rawTypeCode);
                dataRawSize = VspCommonHelper.GetDataSizeByTypeCode(rawTypeCode);
            }

            var format = data.EquipTask.ReqParam.Format;
            // Formats 3, 6 and 8 send the encoded value one register (two bytes) per request,
            // starting at the byte offset held in the Tag pair.
            if (format == 3 ||
                format == 6 ||
                format == 8)
            {
                var writeValueBytesList = VspCommonHelper.GetBytes(dataRawValue).ToList();
                // A one-byte encoding is padded with a zero byte so that there is always at least
                // one full register to send.
                if (writeValueBytesList.Count == 1) writeValueBytesList.Add(0);
                var writeValueBytes = writeValueBytesList.ToArray();
                // Every non-string value has its byte array reversed end to end before it is
                // sliced into registers.
                if (typeCode != TypeCode.String) Array.Reverse(writeValueBytes);
                if (dataRawValue.GetType() != typeof(DateTime) && writeValueBytes.Length < 2)
                {
                    data.Error = ErrorEnum.ErrorWrite_BadValue;
                    return;
                }

                // Сохраняем число по номинальному адресу
                var writeBytes = new byte[2];

                // Разбиваем значение на части (по словам)
                if (writeValueBytes.Length > writeCodesPair.Item2)
                    Array.Copy(writeValueBytes, writeCodesPair.Item2,
                               writeBytes, 0,
                               writeValueBytes.Length - 1 == writeCodesPair.Item2 ? 1 : 2);

                // String registers have their two bytes swapped, except for Format 8.
                if (typeCode == TypeCode.String && data.EquipTask.ReqParam.Format != 8)
                    Array.Reverse(writeBytes);

                // The frame still carries zero address and checksum bytes here;
                // OnCompleteRequestData fills them in.
                data.RequestData = GetWriteRequest(writeCodesPair.Item1, writeBytes);
                data.Error = ErrorEnum.Ok;
                return;
            }

            // Format 5 writes a date and time one component per register: year as an offset from
            // 2000, then month, day, hour, minute and second, chosen by the index in the Tag pair.
            // The high byte is always zero.
            if (format == 5)
            {
                var writeBytes = new byte[2];
                writeBytes[0] = 0;

                if (dataRawValue != null)
                {
                    DateTime dt;
                    // The date is re-parsed from the original text, first in DateTimeFormat and
                    // then with the current culture, not taken from dataRawValue.
                    if (!DateTime.TryParseExact(data.EquipTask.ValueWrite, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) &&
                        !DateTime.TryParse(data.EquipTask.ValueWrite, out dt))
                    {
                        data.Error = ErrorEnum.ErrorWrite_BadValue;
                        return;
                    }

                    // An index above 5 matches no case and leaves the data byte at zero.
                    switch (writeCodesPair.Item2)
                    {
                        case 0:
                            writeBytes[1] = (byte) (dt.Year - 2000);
                            break;
                        case 1:
                            writeBytes[1] = (byte) dt.Month;
                            break;
                        case 2:
                            writeBytes[1] = (byte) dt.Day;
                            break;
                        case 3:
                            writeBytes[1] = (byte) dt.Hour;
                            break;
                        case 4:
                            writeBytes[1] = (byte) dt.Minute;
                            break;
                        case 5:
                            writeBytes[1] = (byte) dt.Second;
                            break;
                    }

                    data.RequestData = GetWriteRequest(writeCodesPair.Item1, writeBytes);
                    data.Error = ErrorEnum.Ok;
                    return;
                }
            }
            
            // Reached for any other format, and for Format 5 when no raw value exists.
            data.Error = ErrorEnum.ErrorWrite_CodeMissing;
        }

        /// <summary>
        /// Builds an 8-byte function 6 frame: an address placeholder, function code 6, the register
        /// high and low bytes, two data bytes and two checksum placeholders. For example, register
        /// 0x0102 with data 0x12 0x34 gives 00 06 01 02 12 34 00 00.
        /// </summary>
        protected byte[] GetWriteRequest(int registerAddr, byte[] requestData)
        {
            if (requestData.Length > RegisterStoreSize) return Enumerable.Empty<byte>().ToArray();
            var requestBytes = new List<byte>
            {
                0x00,
                0x06,
                (byte) (registerAddr >> 8), (byte) (registerAddr & 0xff),
                requestData[0], requestData[1],
                0x00, 0x00
            };
            var result = requestBytes.ToArray();
            return result;
        }

        /// <summary>
        /// Starts every read frame with an address placeholder byte; each Format block then appends
        /// its own function and register bytes.
        /// </summary>
        protected virtual void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var request = new List<byte>();
            request.Add(0x00);

            // Функция чтения вычисленного параметра, имеет свой набор байт
            if (data.EquipTask.ReqParam.Format == 17)
            {
                request.Add((byte) data.EquipTask.ReqParam.FunctionNumber);
            }

            // Format 5 asks for six registers starting at the low byte of ReadCode, one for each
            // date and time component decoded in OnProcessResponse.
            if (data.EquipTask.ReqParam.Format == 5)
            {
                request.Add((byte) data.EquipTask.ReqParam.FunctionNumber);
                request.Add(0x00);
                request.Add((byte) data.EquipTask.ReqParam.ReadCode);
                request.Add(0x00);
                request.Add(0x06);
            }

            if (data.EquipTask.ReqParam.Format == 3
                || data.EquipTask.ReqParam.Format == 4
                || data.EquipTask.ReqParam.Format == 6  // (Плотность, Q)
                || data.EquipTask.ReqParam.Format == 8  // Заводской номер
                || data.EquipTask.ReqParam.Format == 9  // Заводской номер (в HEX)
            )
            {
                request.Add((byte) data.EquipTask.ReqParam.FunctionNumber);
                request.Add((byte) (data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte) (data.EquipTask.ReqParam.ReadCode & 0xff));
                // Read->Size :
                var size = data.EquipTask.ReqParam.RawDataSize > 0 ? data.EquipTask.ReqParam.RawDataSize : VspCommonHelper.GetDataSizeByTypeCode((TypeCode) data.EquipTask.ReqParam.RawDataType); // В байтах
                if (size == 0)
                {
                    data.Error = ErrorEnum.ErrorReadSizeMissing;
                    return;
                }

                // Размер передается в словах. 1 слово = две байта
                size = size % 2 == 0 ? size >> 1 : (size + 1) >> 1;
                request.Add((byte) (size >> 8));
                request.Add((byte) (size & 0xff));
            }

            // Format 7 always reads 4 registers (8 bytes): a 4-byte integer counter and a 4-byte
            // float part, which ParseParam combines.
            if (data.EquipTask.ReqParam.Format == 7)
            {
                request.Add((byte) data.EquipTask.ReqParam.FunctionNumber);
                request.Add((byte) (data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte) (data.EquipTask.ReqParam.ReadCode & 0xff));
                request.Add(0x00);
                request.Add(0x04);
            }

            // Архив
            if (data.EquipTask.ReqParam.FunctionNumber == 65)
            {
                ProcessArchiveRequest(data, request);
            }

            // A frame holding only the address byte means no format or archive branch contributed
            // anything.
            if (request.Count <= 1)
            {
                data.Error = ErrorEnum.ErrorBadDataSize;
                return;
            }
            // CRC16 (заполняет сам контроллер)
            request.Add(0x00);
            request.Add(0x00);
            data.RequestData = request.ToArray();
            data.Error = ErrorEnum.Ok;
        }

        #endregion Process request

        #region Process response

        /// <summary>
        /// Turns a device reply into data.Value, data.Error and data.TableKey, branching on
        /// ReqParam.Format. Formats 3 to 9 are handed to ParseParam, which also handles write
        /// echoes.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var strData = String.Empty;
            // Данные
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                // Код ошибки
                data.Error = (ErrorEnum) (270 + data.ResponseData[2]);
                return;
            }

            if (data.EquipTask.ReqParam.Format == 17)
            {
                // Чтение версии ПО и единиц измерения
                var measureUnit = GetMeasureUnitInfo(data);
                if (measureUnit == null)
                {
                    data.Error = ErrorEnum.ErrorNotFound_MeasureUnit;
                    return;
                }

                // The Format 17 result has the form tab, version, tab, unit name, form feed.
                strData = '\t' + GetEquipVersion(data) + '\t' + measureUnit.Name + '\f';
            }
            else if (data.EquipTask.ReqParam.Format == 5 && data.EquipTask.RequestType != RequestTypeEnum.Write)
            {
                // The six components sit in the low bytes of six registers at reply positions 4,
                // 6, 8, 10, 12 and 14, with the year stored as an offset from 2000. Format 5
                // writes skip this branch and reach ParseParam through the list below.
                var time = new DateTime(2000 + data.ResponseData[4], data.ResponseData[6], data.ResponseData[8], data.ResponseData[10], data.ResponseData[12], data.ResponseData[14]);
                var measureUnit = GetMeasureUnitInfo(data);
                if (measureUnit == null)
                {
                    data.Error = ErrorEnum.ErrorNotFound_MeasureUnit;
                    return;
                }

                strData = "\t" + time.ToString(DateTimeFormat, CultureInfo.InvariantCulture) + "\t" + measureUnit.Name + '\f';
            }
            else if (data.EquipTask.ReqParam.Format == 3
                || data.EquipTask.ReqParam.Format == 4
                || data.EquipTask.ReqParam.Format == 5
                || data.EquipTask.ReqParam.Format == 6
                || data.EquipTask.ReqParam.Format == 7
                || data.EquipTask.ReqParam.Format == 8
                || data.EquipTask.ReqParam.Format == 9)
            {
                ParseParam(data);
                return;
            }
            else if (data.EquipTask.ReqParam.Format == 165)
            {
                // With no row key, the reply is treated as the archive header.
                if (data.EquipTask.RowKey == null)
                {
                    data.Value = ProcessArchiveHeaderResponse(data);
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                var rawBytes = GetCleanedArchiveData(data.ResponseData);
                // A record made only of 0xFF bytes is reported as the row index followed by a
                // no-data marker, not as a decoded record.
                if (rawBytes.All(x => x == 255))
                {
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = $"\t{data.EquipTask.RowKey.GetIndex()}\f\t{"Нет данных"}\f";
                    data.Error = ErrorEnum.Ok;
                    return;
                }

                strData = "\t" + data.EquipTask.RowKey.GetIndex().ToString() + '\f';

                // The first six bytes of the trimmed record are the record timestamp, with the
                // year as an offset from 2000.
                var time = new DateTime(2000 + rawBytes[0], rawBytes[1], rawBytes[2], rawBytes[3], rawBytes[4], rawBytes[5]);
                strData += "\t" + time.ToString(DateTimeFormat, CultureInfo.InvariantCulture) + '\f';

                // The record fields after the timestamp are decoded using the table layout for the
                // default software version group.
                strData += GetRecordString(rawBytes, data.EquipTask, EquipTypeInfo.GetVersionGroup(GetDefaultSoftwareVersion()));
                data.Value = strData;
                data.Error = ErrorEnum.Ok;
                data.TableKey = data.EquipTask.RowKey;
                return;
            }
            else if (data.EquipTask.ReqParam.Format == 65)
            {
                bool complete;
                strData = ProcessArchiveResponse(data, out complete);
                // While the archive read is incomplete, Value, Error, TableKey and Stage are left
                // as they are.
                if (!complete) return;
            }

            var tableKey = data.EquipTask.RowKey;
            // For time-keyed rows whose first value parses in DateTimeFormat, the row key is
            // rebuilt from that parsed time.
            if (tableKey != null && tableKey.Type == TableKeyTypeEnum.Time && !StringHelper.IsNullOrWhiteSpace(strData))
            {
                var values = ResponseData.GetValues(strData);
                DateTime dt;
                if (values.Length > 0 && DateTime.TryParseExact(values[0], DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                {
                    // В таком случае состовляем новый ключ по дате.
                    tableKey = new TableKey(dt);
                }
            }

            data.TableKey = tableKey;
            data.Value = strData;
            data.Error = ErrorEnum.Ok;
            // Stage is reset before the completion hook runs.
            data.EquipTask.Stage = 0;
            OnProcessResponseComplete(data);
        }

        /// <summary>
        /// Hook for subclasses. It runs only at the end of the general path, not after ParseParam,
        /// Format 165, or an early return.
        /// </summary>
        protected virtual void OnProcessResponseComplete(ProcessResponseData data)
        {
        }

        #endregion

        #region Работа с архивными таблицами

        /// <summary>
        /// Из полученной строки обрезает ненужные байты 
        /// </summary>
        protected byte[] GetCleanedArchiveData(byte[] rawBytes)
        {
            // Removes the first 7 bytes and the last 2 bytes of the reply, so the result is 9
            // bytes shorter than the input.
            var trimResponseBytes = 9; //количество вырезаемых байт
            var trimmedBytes = new byte[rawBytes.Length - trimResponseBytes];
            Array.Copy(rawBytes, 7, trimmedBytes, 0, rawBytes.Length - 9);
            return trimmedBytes;
        }

        /// <summary>
        /// Appends a tab, the value and a form feed for each field that has a device type and a
        /// StoreNatural. The value is read at the field's Offset. A field whose type matches none
        /// of the checks below still produces an empty tab and form feed pair.
        /// </summary>
        protected virtual string GetRecordString(byte[] sourceData, EquipTask equipTask, int version = 0, int? paramId = null, int? algorithm = null)
        {
            
            var strData = new StringBuilder();
            foreach (var fieldInfo in GetFieldsForReadValues(equipTask, paramId, algorithm))
            {
                if (fieldInfo.DataTypeRealDevice == null) continue;
                if (fieldInfo.StoreNatural == null) continue;
                int offset = fieldInfo.DataTypeRealDevice.Offset;
                strData.Append("\t");

                if (fieldInfo.DataTypeRealDevice.Type == typeof(byte))
                    strData.Append(sourceData[offset]);

                if (fieldInfo.DataTypeRealDevice.Type == typeof(short))
                    strData.Append(BitConverter.ToInt16(sourceData, offset));

                if (fieldInfo.DataTypeRealDevice.Type == typeof(ushort))
                    strData.Append(BitConverter.ToUInt16(sourceData, offset));

                if (fieldInfo.DataTypeRealDevice.Type == typeof(uint))
                    strData.Append(BitConverter.ToUInt32(sourceData, offset));

                if (fieldInfo.DataTypeRealDevice.Type == typeof(int))
                    strData.Append(BitConverter.ToInt32(sourceData, offset));

                if (fieldInfo.DataTypeRealDevice.Type == typeof(float))
                {
                    // Floats copy Size bytes first, so Size must be at least 4 for ToSingle to
                    // succeed.
                    var fBytes = new byte[fieldInfo.DataTypeRealDevice.Size];
                    Array.Copy(sourceData, offset, fBytes, 0, fBytes.Length);
                    strData.Append(BitConverter.ToSingle(fBytes, 0).ToString(CultureInfo.InvariantCulture));
                }

                if (fieldInfo.DataTypeRealDevice.Type == typeof(string))
                {
                    var strBytes = new byte[fieldInfo.DataTypeRealDevice.Size];
                    Array.Copy(sourceData, offset, strBytes, 0, strBytes.Length);
                    // String fields are decoded as UTF-16 little-endian over Size bytes.
                    strData.Append(Encoding.Unicode.GetString(strBytes));
                }

                strData.Append("\f");
            }

            return strData.ToString();
        }

        protected virtual IEnumerable<TableFieldInfo> GetFieldsForReadValues(EquipTask equipTask, int? paramId = null, int? algorithm = null)
        {
            // The table is chosen by paramId when it is given, otherwise by the task's
            // ReqParam.Id.
            return EquipTypeInfo.Tables[paramId ?? equipTask.ReqParam.Id].Fields;
        }

        /// <summary>
        /// Returns a tab, the date and a form feed taken from the record header, falling back to
        /// the row key time when the header holds no usable date.
        /// </summary>
        protected virtual string GetParsedDate(byte[] data, EquipTask equipTask)
        {
            var parsedDate = GetParsedDateTime(data, equipTask);
            if (parsedDate != null)
            {
                return $"\t{parsedDate.Value.ToString(DateTimeFormat, CultureInfo.InvariantCulture)}\f";
            }
            return $"\t{GetArchiveRowTime(equipTask).ToString(DateTimeFormat, CultureInfo.InvariantCulture)}\f";
        }

        protected DateTime? GetParsedDateTime(byte[] data, EquipTask equipTask)
        {
            if (data == null) return null;
            byte[] bytesForCheckEmpty = new byte[4];
            Array.Copy(data, 0, bytesForCheckEmpty, 0, 4);
            // The header is treated as empty when any of its first four bytes is 0xFF or when all
            // four are zero.
            if (bytesForCheckEmpty.Any(x => x == 255) || bytesForCheckEmpty.All(x => x == 0))
            {
                return null;
            }

            int year = data[0] + 2000;
            int month = data[1];
            int day = data[2];
            // An hour above 23 is clamped to 23. The time is set to minute 59 second 59, so a
            // stored hour of 30 becomes 23:59:59.
            int hour = data[3] > 23 ? 23 : data[3];
            
            return new DateTime(year, month, day, hour, 59, 59);
        }

        /// <summary>
        /// Derives the end time of an archive row from its key. An hour row ends at the end of its
        /// hour, a day row (or any unknown type) at 23:59:59, and a month row on the contract day.
        /// </summary>
        protected virtual DateTime GetArchiveRowTime(EquipTask data)
        {
            var parsedRowKeyDt = data.RowKey.GetTime();
            switch (data.TableInfo.GetArchiveType())
            {
                case ArchiveTypeEnum.Hour:
                    return new DateTime(parsedRowKeyDt.Year, parsedRowKeyDt.Month, parsedRowKeyDt.Day, parsedRowKeyDt.Hour, 59, 59);
                case ArchiveTypeEnum.Month:
                    {
                        int month = DateTime.DaysInMonth(parsedRowKeyDt.Year, parsedRowKeyDt.Month);
                        string contractDayString = string.Empty;
                        int contractDay = 1;
                        var resultParsingAgrh = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractDay", data.Equip.EquipDef.Settings);
                        contractDayString = resultParsingAgrh;
                        // ContractDay from the equipment settings must parse as 1 to 30; it is
                        // capped at the month length, so 30 in a 28-day month gives day 28.
                        // Otherwise the row ends on the last day of the month.
                        if (resultParsingAgrh != null &&
                            int.TryParse(contractDayString, out contractDay) &&
                            contractDay >= 1 &&
                            contractDay < 31)
                        {
                            return new DateTime(parsedRowKeyDt.Year, parsedRowKeyDt.Month, Math.Min(contractDay, month), 23, 59, 59);
                        }
                        return new DateTime(parsedRowKeyDt.Year, parsedRowKeyDt.Month, month, 23, 59, 59);
                    }
                case ArchiveTypeEnum.Day:
                default:
                    return new DateTime(parsedRowKeyDt.Year, parsedRowKeyDt.Month, parsedRowKeyDt.Day, 23, 59, 59);
            }
        }

        #endregion
        
        protected string GetStringFromFloat(float val)
        {
            // NaN and infinity give an empty string, not a number.
            if (!float.IsNaN(val) && !float.IsInfinity(val))
            {
                return val.ToString("R", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        string GetStringFromDouble(double val)
        {
            if (!double.IsNaN(val) && !double.IsInfinity(val))
            {
                return val.ToString("R", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Handles write echoes and decodes read replies for Formats 3 to 9. For writes it either
        /// sends the next register block or reports the written value; for reads it decodes the raw
        /// value, then applies type conversion, the algorithm and the transformation, and formats
        /// the result with its unit.
        /// </summary>
        protected virtual void ParseParam(ProcessResponseData data)
        {
            // Конвертируем UnitRaw в Unit и DataRaw в Data
            // Получаем формат данных
            // Обрабатываем данные (применяем формулы к data)
            // Конечные преобразования и запись в базу Value

            // Обработка данных
            object rawData = null;
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                // Проверяем, не разбито ли значение на блоки
                var writeCodesPair = data.EquipTask.Tag as TWriteCodesPair;
                if (writeCodesPair != null)
                {
                    // A function 6 echo repeats the register address in bytes 2 and 3; a mismatch
                    // with the expected register stops the write with ErrorReadParams.
                    var currentWriteCode = (data.ResponseData[2] << 8) + data.ResponseData[3];
                    if (currentWriteCode != writeCodesPair.Item1)
                    {
                        data.Error = ErrorEnum.ErrorReadParams;
                        return;
                    }
                    // Вычисляем размер и проверяем последний ли это блок, если нет - то запрашиваем следующий
                    var writeRegisterCountSize = data.EquipTask.ReqParam.WriteCode + (data.EquipTask.ReqParam.RawDataSize == 0
                                                    ? VspCommonHelper.GetDataSizeByTypeCode((TypeCode) data.EquipTask.ReqParam.DataType)
                                                    : data.EquipTask.ReqParam.RawDataSize) / 2;
                    if (data.EquipTask.ReqParam.Format == 5
                        || data.EquipTask.ReqParam.Format == 3
                        || data.EquipTask.ReqParam.Format == 6
                        || data.EquipTask.ReqParam.Format == 8)
                    {
                        // Format 5 advances the component index by one, the other formats advance
                        // the byte offset by two, and the register always advances by one.
                        var tuple = data.EquipTask.ReqParam.Format == 5
                            ? new TWriteCodesPair(writeCodesPair.Item1 + 1, writeCodesPair.Item2+1)
                            : new TWriteCodesPair(writeCodesPair.Item1 + 1, writeCodesPair.Item2 + 2);
                        data.EquipTask.Tag = tuple;
                        // While the next register is still below the end, the next frame is built
                        // at once and the method returns without setting Error. For WriteCode 100
                        // and 4 bytes, the pair (101, 2) is sent, and (102, 4) ends the write.
                        if (writeRegisterCountSize > tuple.Item1)
                        {
                            OnProcessRequest(data);
                            return;
                        }
                    }

                    var measureUnit = GetMeasureUnitInfo(data);
                    if (measureUnit == null)
                    {
                        data.Error = ErrorEnum.ErrorNotFound_MeasureUnit;
                        return;
                    }

                    data.Value = string.Format("\t{0}\t{1}\f", data.EquipTask.ValueWrite, measureUnit.Name);
                    data.Error = ErrorEnum.Ok;
                    return;
                }
            }
            else
            {
                // Если массив
                if (data.EquipTask.ReqParam.Format == 6)
                {
                    byte[] sourceArr;
                    if (!TryGetResponseBlock(data.ResponseData, out sourceArr))
                    {
                        data.Error = ErrorEnum.ErrorBadDataSize;
                        return;
                    }
                    // Меняем местами. Т.к. mb слово передает старшие разряды первыми, а ВКТ7 отправляет как есть
                    for (int index = 0; index + 1 < sourceArr.Length; index += 2)
                    {
                        var switchB = sourceArr[index];
                        sourceArr[index] = sourceArr[index + 1];
                        sourceArr[index + 1] = switchB;
                    }

                    // The text ends at the first zero byte and is decoded with code page 1251.
                    var lengthWithoutEmptyBites = Array.FindIndex(sourceArr, c => c == 0x00);
                    if (lengthWithoutEmptyBites == -1)
                    {
                        lengthWithoutEmptyBites = sourceArr.Length;
                    }
                    Array.Resize(ref sourceArr, lengthWithoutEmptyBites);
                    rawData = Encoding.GetEncoding(1251).GetString(sourceArr);
                }
                else if (data.EquipTask.ReqParam.Format == 8) // Заводской номер
                {
                    byte[] sourceArr;
                    if (!TryGetResponseBlock(data.ResponseData, out sourceArr))
                    {
                        data.Error = ErrorEnum.ErrorBadDataSize;
                        return;
                    }

                    // Control characters are dropped from the decoded text.
                    rawData = new string(Encoding.GetEncoding(1251).GetString(sourceArr).Where(c => !char.IsControl(c)).ToArray());
                }
                else if (data.EquipTask.ReqParam.Format == 7)
                {
                    var tempNormal = new byte[4];
                    var tempAdditional = new byte[4];
                    // The integer counter is at reply bytes 3 to 6 and the float part at bytes 7
                    // to 10; each is reversed before decoding.
                    Array.Copy(data.ResponseData, 3, tempNormal, 0, 4);
                    Array.Copy(data.ResponseData, 7, tempAdditional, 0, 4);

                    Array.Reverse(tempNormal);
                    Array.Reverse(tempAdditional);

                    var normalValue = (uint) VspCommonHelper.GetRawDataValue(tempNormal, 0, TypeCode.UInt32);
                    var additionalValue = (float) VspCommonHelper.GetRawDataValue(tempAdditional, 0, TypeCode.Single);
                    // The value is the integer counter plus its fractional float part. The sum is
                    // computed in double, so large counters keep their low digits.
                    rawData = (double) normalValue + additionalValue;
                }
                else if (data.EquipTask.ReqParam.Format == 9) // Заводской номер(в HEX)
                {
                    byte[] sourceArr;
                    if (!TryGetResponseBlock(data.ResponseData, out sourceArr))
                    {
                        data.Error = ErrorEnum.ErrorBadDataSize;
                        return;
                    }

                    rawData = HexString.FromBytes(sourceArr);
                }
                else
                {
                    var typeCode = (TypeCode) data.EquipTask.ReqParam.RawDataType;
                    if (typeCode != TypeCode.Empty)
                    {
                        byte[] sourceArr;
                        if (!TryGetResponseBlock(data.ResponseData, out sourceArr))
                        {
                            data.Error = ErrorEnum.ErrorBadDataSize;
                            return;
                        }
                        // Меняем местами. Т.к. mb слово передает старшие бинты первыми, а ВКТ7 отправляет как есть
                        Array.Reverse(sourceArr);
                        rawData = VspCommonHelper.GetRawDataValue(sourceArr, 0, typeCode);
                    }
                }
                
                if (rawData == null)
                {
                    data.Error = ErrorEnum.ErrorBadDataSize;
                    return;
                }

                var val = rawData;

                // Конвертируем RawDataType в DataType
                var dataType = (TypeCode) data.EquipTask.ReqParam.DataType;
                // Converts only when the decoded .NET type differs from DataType.
                if (dataType != Type.GetTypeCode(rawData.GetType()))
                {
                    val = Convert.ChangeType(val, dataType);
                }

                // Если есть алгоритм конвертирования - применяем его
                if (_algorithmFuncs == null)
                    _algorithmFuncs = GetFuncsAlgorithm();
                if (_algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                {
                    // For example, algorithm 2 turns a raw 12345 into 12.345f.
                    val = _algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(val);
                }

                // Делаем трансформацию значения (если необходимо)
                val = GetTransformation(val, data);

                // throwOnError is true here, so a formatting failure propagates out of ParseParam.
                var valString = ConvertDataValueToStrValue(val, true);

                var measureUnit = GetMeasureUnitInfo(data);
                if (measureUnit == null)
                {
                    data.Error = ErrorEnum.ErrorNotFound_MeasureUnit;
                    return;
                }

                data.Value = string.Format("\t{0}\t{1}\f", valString, measureUnit.Name);
            }

            data.Error = ErrorEnum.Ok;
        }
        
        /// <summary>
        /// Takes the data block whose length is given by the byte count in byte 2. For example, 01
        /// 03 04 AA BB CC DD plus a checksum gives AA BB CC DD; a count longer than the remaining
        /// bytes returns false.
        /// </summary>
        private static bool TryGetResponseBlock(byte[] response, out byte[] block)
        {
            block = null;
            if (response == null || response.Length < 3) return false;
            int length = response[2];
            if (length > response.Length - 3) return false;
            block = new byte[length];
            Array.Copy(response, 3, block, 0, length);
            return true;
        }

        /// <summary>
        /// Identity hook for read values; it runs after the algorithm is applied.
        /// </summary>
        protected virtual object GetTransformation(object dataValue, ProcessResponseData data)
        {
            return dataValue;
        }
        
        /// <summary>
        /// Identity hook for written values; it runs after the reverse algorithm is applied.
        /// </summary>
        protected virtual object GetTransformationToBack(object dataValue, ProcessRequestData data)
        {
            return dataValue;
        }
        
        /// <summary>
        /// Read algorithms divide the value by 100, 1000 or 10000 and return a float.
        /// </summary>
        protected virtual Dictionary<int, TAlgFunc> GetFuncsAlgorithm()
        {
            return new Dictionary<int, TAlgFunc>
                {
                    { 1, value => Convert.ToSingle(value) / 100.0f },
                    { 2, value => Convert.ToSingle(value) / 1000.0f },
                    { 3, value => Convert.ToSingle(value) / 10000.0f },
                };
        }

        /// <summary>
        /// Reverse algorithms multiply by the same factors. Single returns a float, the listed
        /// integer types return a double, and any other type code returns the value unchanged.
        /// </summary>
        protected virtual Dictionary<int, Func<object, TypeCode, object>> GetConvertToBackFuncsAlgorithm()
        {
            return new Dictionary<int, Func<object, TypeCode, object>>
                {
                    {
                        1, (value, typeCode) =>
                        {
                            switch (typeCode)
                            {
                                case TypeCode.UInt32: return Convert.ToDouble(value) * 100;
                                case TypeCode.UInt16: return Convert.ToDouble(value) * 100;
                                case TypeCode.Int16: return Convert.ToDouble(value) * 100;
                                case TypeCode.Single: return Convert.ToSingle(value) * 100f;
                                case TypeCode.Byte: return Convert.ToDouble(value) * 100;
                            }

                            return value;
                        }
                    },
                    {
                        2, (value, typeCode) =>
                        {
                            switch (typeCode)
                            {
                                case TypeCode.UInt32: return Convert.ToDouble(value) * 1000;
                                case TypeCode.UInt16: return Convert.ToDouble(value) * 1000;
                                case TypeCode.Int16: return Convert.ToDouble(value) * 1000;
                                case TypeCode.Single: return Convert.ToSingle(value) * 1000f;
                                case TypeCode.Byte: return Convert.ToDouble(value) * 1000;
                            }

                            return value;
                        }
                    },
                    {
                        3, (value, typeCode) =>
                        {
                            switch (typeCode)
                            {
                                case TypeCode.UInt32: return Convert.ToDouble(value) * 10000;
                                case TypeCode.UInt16: return Convert.ToDouble(value) * 10000;
                                case TypeCode.Int16: return Convert.ToDouble(value) * 10000;
                                case TypeCode.Single: return Convert.ToSingle(value) * 10000f;
                                case TypeCode.Byte: return Convert.ToDouble(value) * 10000;
                            }

                            return value;
                        }
                    }
                };
        }

        #endregion// Private methods
    }
}
