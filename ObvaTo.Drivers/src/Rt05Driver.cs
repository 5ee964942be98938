/*
 * Implements a serial driver for a TemTesmart-style device, turning each equipment task into a
 * request frame and its response into a text value. Every request starts with 0x55, the bus
 * address and its complement, then a function-specific body and a trailing zero byte.
 * OnCompleteRequestData can then overwrite the frame's ends with a protocol address and sum.
 * Archive rows are read as a small state machine driven by EquipTask.Stage. The TemTesmart_ADAF
 * finder kept in EquipTask.Tag first locates the record address, then the record is fetched in
 * MaxBytesInRequest-sized chunks into EquipTask.TempData and decoded once complete.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Archive tasks share state across calls through EquipTask.Tag, Stage and TempData, so those
    /// three must be reset together whenever a row finishes or is abandoned.
    /// </summary>
    public class Rt05Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// When ReqParam.Format equals this value, the read length comes from RawDataSize and the
        /// payload is returned as a hex string.
        /// </summary>
        public const int FORMAT_HEXSTRING = 0x190;

        /// <summary>
        /// Without an explicit protocol the driver uses Protocols.TemTesmart.
        /// </summary>
        public Rt05Driver(ObvaTo.Data.EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.TemTesmart) { }
        public Rt05Driver(ObvaTo.Data.EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        /// <summary>
        /// The number of archive chunk stages is SizeOfArchiveRecord / MaxBytesInRequest; with the
        /// defaults 32 / 32 a record is fetched in exactly one chunk.
        /// </summary>
        protected virtual int SizeOfArchiveRecord => 32;

        /// <summary>
        /// Also sent as the length byte of every archive read and used as the chunk step when
        /// computing chunk addresses.
        /// </summary>
        protected virtual byte MaxBytesInRequest => 32;

        protected virtual int SizeOfJournalRecord => 16;

        /// <summary>
        /// Maps a comma byte from the record to a divisor of 10^(comma-1) for comma 2 to 6, e.g.
        /// comma 4 gives 1000; any other value, including 0 and 1, gives 1.
        /// </summary>
        private int CoefficientOfReductionQ(int comma)
        {
            switch (comma)
            {
                case 6:
                    return 100000;
                case 5:
                    return 10000;
                case 4:
                    return 1000;
                case 3:
                    return 100;
                case 2:
                    return 10;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Divisor for M and V fields, 10^(comma-2) for comma 3 to 5, e.g. comma 4 gives 100; other
        /// values give 1, so it is one decade smaller than the Q divisor for the same comma.
        /// </summary>
        private int CoefficientOfReductionMV(int comma)
        {
            switch (comma)
            {
                case 5:
                    return 1000;
                case 4:
                    return 100;
                case 3:
                    return 10;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Patches the finished frame in place, so RequestData must already have its final length.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // The protocol address bytes overwrite the start of the frame.
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(address, 0, data.RequestData, 0, address.Length);
            }
            // The sum covers every byte except the last After bytes and is written right-aligned
            // at the end of the frame.
            if (Protocol.StuffRequest.After > 0)
            {
                byte[] sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            }
        }

        /// <summary>
        /// Builds the full frame in a list; on any failure it sets data.Error and leaves
        /// RequestData untouched.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var list = new List<byte>();
            list.Add(0x55);
            list.Add((byte)Equip.EquipDef.BusAddress);
            list.Add((byte)(0xFF - Equip.EquipDef.BusAddress));
            // Function 0x11 is answered through GetEquipVersion, and its body is three zero bytes.
            if (data.EquipTask.ReqParam.FunctionNumber == 0x11)
            {
                list.Add(0x00);
                list.Add(0x00);
                list.Add(0x00);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x41)
            {
                ProcessArchiveRequest(data, list);
            }
            else
            {
                // Generic register read: fixed bytes 0x0F 0x01 0x03, the 16-bit ReadCode high byte
                // first, then a one-byte length.
                list.Add(0x0F);
                list.Add(0x01);
                list.Add(0x03);
                list.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 0x08));
                list.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                int size;
                // Format 100 is decoded as a BCD date/time in OnProcessResponse and always asks
                // for 7 bytes.
                if (data.EquipTask.ReqParam.Format == 100)
                    size = 7;
                else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING)
                    size = data.EquipTask.ReqParam.RawDataSize;
                else
                    size = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.RawDataType);

                // The length must fit in the single length byte, so zero or values of 256 and
                // above are rejected.
                if ((size == 0) || ((size >> 0x08) > 0))
                {
                    data.Error = ErrorEnum.ProcessRequestReadInternal;
                    return;
                }
                list.Add((byte)size);
            }
            // Only the three header bytes means ProcessArchiveRequest added nothing, for example
            // because the stage was out of range.
            if (list.Count <= 3)
            {
                data.Error = ErrorEnum.ProcessRequestReadInternal;
            }
            else
            {
                // An error already set by ProcessArchiveRequest is kept rather than replaced with
                // Ok.
                if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                    return;
                // Trailing byte that completes the frame before OnCompleteRequestData writes into
                // its tail.
                list.Add(0x00);
                data.RequestData = new byte[list.Count];
                list.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Whatever an override stores in Tag is cast to ArchiveDateAddressFinder when building
        /// requests and to TemTesmart_ADAF when parsing, so it must satisfy both.
        /// </summary>
        protected virtual void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            equipTask.Tag = new TemTesmart_ADAF(equipTask, recordSize);
        }

        /// <summary>
        /// Branch order decides the parser: function 0x11 wins, then Format 50, the hex format and
        /// Format 100, and only then function 0x41, so an archive task with one of those formats is
        /// not parsed as an archive.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string equipVersion = string.Empty;
            // Byte 4 of the response must match the byte sent at that position, otherwise the
            // response is rejected.
            if (data.EquipTask.RequestData[4] != data.EquipTask.ResponseData[4])
                data.Error = ErrorEnum.OnProcessResponse;
            else
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 0x11)
                    equipVersion = DriverHelper.SetFrames(GetEquipVersion(data));
                else if (data.EquipTask.ReqParam.Format == 50)
                    equipVersion = DriverHelper.SetFrames(GetSoftwareVersion(data));
                else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING)
                    equipVersion = DriverHelper.SetFrames(GetHEXStringParam(data));
                else if (data.EquipTask.ReqParam.Format == 100)
                {
                    // Bytes 12, 11, 10, 8, 7 and 6 are passed in that order; byte 9 is not used.
                    DateTime dt = GetDateTimeFromBCD(data.ResponseData[12], data.ResponseData[11], data.ResponseData[10], data.ResponseData[8], 
                        data.ResponseData[7], data.ResponseData[6]);
                    equipVersion = DriverHelper.SetFrames(ConvertDataValueToStrValue(dt, true));
                }
                else if (data.EquipTask.ReqParam.FunctionNumber == 0x41)
                {
                    if (data.EquipTask.ReqParam.ArrayFormat == 63)
                        equipVersion = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                    else
                        equipVersion = DriverHelper.SetFramesAndJoin(GetParsedJournal(data));
                }
                else
                    equipVersion = DriverHelper.SetFrames(GetParsedParam(data));
                if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                    return;
                data.TableKey = data.EquipTask.RowKey;
                data.Value = equipVersion;
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Appends the archive-specific body to a frame that already holds the three header bytes.
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // The structure request uses the same three-zero body as the version request.
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                // Tag is created only when the archive structure response is parsed, so a data
                // read before that fails.
                if (data.EquipTask.Tag == null)
                {
                    data.Error = ErrorEnum.ProcessRequestReadInternal;
                    return;
                }
                ArchiveDateAddressFinder tag = (ArchiveDateAddressFinder)data.EquipTask.Tag;
                // Stage 0 lets the finder build its own address-search request.
                if (data.EquipTask.Stage == 0)
                {
                    if (!tag.FillNextRequest(request))
                    {
                        data.Error = ErrorEnum.ProcessRequestReadInternal;
                        return;
                    }
                }
                else if ((data.EquipTask.Stage >= 1) && (data.EquipTask.Stage <= (SizeOfArchiveRecord / MaxBytesInRequest)))
                {
                    // Chunk n reads from the record address plus MaxBytesInRequest*(n-1); with the
                    // defaults only stage 1 exists and reads from the record address itself.
                    FillRequestReadArchive(data, request, (int)tag.GetAddress() + (MaxBytesInRequest * (data.EquipTask.Stage - 1)));
                }
            }
            else
            {
                // Journal rows (ArrayFormat 0x40) are addressed directly by row index at 16 bytes
                // each, e.g. index 5 reads from address 80.
                if (data.EquipTask.ReqParam.ArrayFormat == 0x40)
                {
                    long address = data.EquipTask.RowKey.GetIndex() * 16;
                    FillRequestReadArchive(data, request, address);
                }
                else
                    data.Error = ErrorEnum.ProcessRequestReadInternal;
            }
        }

        /// <summary>
        /// Read body: bytes 12, 3, 5, the 32-bit address most significant byte first, then the
        /// chunk length; address 0x0102 becomes 00 00 01 02.
        /// </summary>
        private void FillRequestReadArchive(ProcessRequestData data, List<byte> request, long address)
        {
            request.Add(12);
            request.Add(3);
            request.Add(5);
            request.Add((byte)(address >> 24));
            request.Add((byte)(address >> 16));
            request.Add((byte)(address >> 8));
            request.Add((byte)address);
            request.Add(MaxBytesInRequest);
        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            return GetStringParam(data);
        }

        /// <summary>
        /// Reads the first two payload bytes as an Int16 in machine byte order and divides by 100,
        /// e.g. 300 becomes "3.00"; a payload shorter than two bytes makes BitConverter throw.
        /// </summary>
        private string GetSoftwareVersion(ProcessResponseData data)
        {
            int payloadLength = data.ResponseData[5];
            byte[] buffer = new byte[payloadLength];
            Array.Copy(data.ResponseData, 6, buffer, 0, payloadLength);
            return (BitConverter.ToInt16(buffer, 0) / 100d).ToString(".00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Payload length is in byte 5 and the payload starts at byte 6, the same layout the other
        /// parsers use.
        /// </summary>
        private string GetStringParam(ProcessResponseData data)
        {
            int count = data.ResponseData[5];
            byte[] bytes = new byte[count];
            Array.Copy(data.ResponseData, 6, bytes, 0, count);
            // Decodes with the system default code page and drops control characters such as
            // padding zeros.
            var s = Encoding.Default.GetString(bytes, 0, bytes.Length).Where(c => !Char.IsControl(c)).ToArray();
            return new string(s);
        }

        /// <summary>
        /// Take limits the copy to what the response actually holds, unlike the Array.Copy parsers.
        /// </summary>
        protected virtual string GetHEXStringParam(ProcessResponseData data)
        {
            return GetHexFromBuffer(data.ResponseData.Skip(0x06).Take(data.ResponseData[5]).ToArray());
        }

        protected string GetHexFromBuffer(byte[] buffer)
        {
            IEnumerable<byte> value = buffer;
            return "0x" + HexString.FromBytes(ref value);
        }

        /// <summary>
        /// Returns "value&lt;TAB&gt;unit" for reads, or the written value unchanged for write
        /// requests.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object rawDataValue = null;

            if (data.EquipTask.RequestType == RequestTypeEnum.WriteParameter)
            {
                return data.EquipTask.ValueWrite;
            }

            TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
            // An Empty data type leaves the value null, which is reported as RawDataValue.
            if (dataType != TypeCode.Empty)
            {
                int count = data.ResponseData[5];
                byte[] buffer = new byte[count];
                Array.Copy(data.ResponseData, 6, buffer, 0, count);
                rawDataValue = GetRawDataValue(buffer, 0, dataType);
            }
            if (rawDataValue == null)
            {
                data.Error = ErrorEnum.RawDataValue;
                return string.Empty;
            }
            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.MeasureUnitInfo;
                return string.Empty;
            }
            // An optional conversion registered under AlgorithmCode is applied before formatting.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                rawDataValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](rawDataValue);
            }
            string text = ConvertDataValueToStrValue(rawDataValue, true);
            return $"{text}\t{measureUnitInfo.Name}";
        }

        /// <summary>
        /// Decodes from the start of the given buffer.
        /// </summary>
        protected virtual object GetRawDataValue(byte[] buffer, int startIndex, TypeCode typeCode)
        {
            return VspCommonHelper.GetRawDataValue(buffer, 0, typeCode);
        }

        /// <summary>
        /// Outside the structure request this returns a single item, the row key's index, and does
        /// not decode the record bytes.
        /// </summary>
        protected virtual IEnumerable<string> GetParsedJournal(ProcessResponseData data)
        {
            List<string> str = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                if (data.EquipTask.Tag == null)
                {
                    InitializeArchiveDateFinder(data.EquipTask, SizeOfArchiveRecord);
                }
                data.Error = ErrorEnum.Ok;
                return GetFieldNameStrings(data, true);
            }
            // The index string becomes the only output item.
            str.Add(data.EquipTask.RowKey.GetIndex().ToString());
            return str;
        }

        /// <summary>
        /// Чтение всего архива. Алгоритм опроса:
        /// 1. Запросить адрес конца архива, это будет означать последнюю полную запись. В первом ответе мы узнаем адрес.
        /// 2. По адресу конца архива найти (посредством запросов) конец последней записи и вычислить позицию строки (адрес).
        /// 3. Прочитать первые 4 байта записи, в которых хранится время. Сравнить это время c RowKey. Если время не соответствует, то прекратить опрос.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            // The stage numbering here must match ProcessArchiveRequest, which builds the request
            // for each stage this method advances to.
            List<string> list = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                if (data.EquipTask.Tag == null)
                    InitializeArchiveDateFinder(data.EquipTask, SizeOfArchiveRecord);
                data.Error = ErrorEnum.Ok;
                return GetFieldNameStrings(data, true);
            }
            // A data response without a finder cannot be placed in a record, so it is treated as a
            // request error.
            if (data.EquipTask.Tag == null)
            {
                data.Error = ErrorEnum.ProcessRequestReadInternal;
                return list;
            }
            TemTesmart_ADAF adaf = (TemTesmart_ADAF)data.EquipTask.Tag;
            // At stage 0 each response goes to the finder, which may need several rounds before
            // the address is known.
            if (data.EquipTask.Stage == 0)
            {
                adaf.ResponseAnswer(data);
                if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                    return list;
                // More search rounds are needed; the stage stays 0 and the next request is issued
                // straight away.
                if (adaf.HaveRequests())
                {
                    OnProcessRequest(data);
                    return list;
                }
                // An empty address means no record matches, so the finder is reset and the row is
                // reported as having no data.
                if (adaf.IsEmptyAddress())
                {
                    data.Error = ErrorEnum.Ok;
                    adaf.Refresh();
                    return GetStringsNoData(data.EquipTask);
                }
                // Address found: move to stage 1 so the next request reads the first chunk.
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return list;
            }
            else if ((data.EquipTask.Stage >= 1) && (data.EquipTask.Stage < (SizeOfArchiveRecord / MaxBytesInRequest)))
            {
                // Intermediate chunks skip the six header bytes; with the default sizes this
                // branch is never reached.
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(6).Take(MaxBytesInRequest));
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return list;
            }
            else if (data.EquipTask.Stage == (SizeOfArchiveRecord / MaxBytesInRequest))
            {
                // The last chunk completes TempData, whose first four bytes hold the record time.
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(6).Take(MaxBytesInRequest));
                DateTime date;
                // A time that cannot be read or does not equal the row key's time abandons the
                // row; state is reset so the next row starts from stage 0.
                if (!adaf.FillDateTimeFromBuffer(out date, data.EquipTask.TempData.Take(4).ToArray()) || (data.EquipTask.RowKey.GetTime() != date))
                {
                    data.EquipTask.Stage = 0;
                    adaf.Refresh();
                    data.EquipTask.TempData.Clear();
                    data.Error = ErrorEnum.Ok;
                    return GetStringsNoData(data.EquipTask);
                }
                // The date is the first output column, so ParseGluedArchive skips the first field.
                list.Add(date.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                list.AddRange(ParseGluedArchive(data));
                // Reset after success too, otherwise the next row would append to this row's
                // bytes.
                data.EquipTask.Stage = 0;
                adaf.Refresh();
                data.EquipTask.TempData.Clear();
                data.Error = ErrorEnum.Ok;
                return list;
            }
            data.Error = ErrorEnum.GetParsedArchive;
            return list;
        }

        /// <summary>
        /// Decodes the assembled record in TempData using each field's offsets; it returns early
        /// with the items decoded so far if a field name has no digit.
        /// </summary>
        protected virtual IEnumerable<string> ParseGluedArchive(ProcessResponseData data)
        {
            List<string> items = new List<string>();
            var xx = this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields;
            // Collects the byte at each "Comma" field's offset in field order; the digit in an M,
            // V or Q name, minus one, picks its entry.
            var comaQ = xx.Where(f => f.Name.StartsWith("Comma")).Select(f =>data.EquipTask.TempData[f.DataTypeRealDevice.Offset]).ToArray();
            object rawDataValue;
            // Fields without DataTypeRealDevice or StoreNatural produce no column.
            foreach (var fieldInfo in xx.Skip(1))
            {
                if ((fieldInfo.DataTypeRealDevice != null) && (fieldInfo.StoreNatural != null))
                {
                    rawDataValue = null;
                    if (fieldInfo.DataTypeRealDevice.Type == typeof(double))
                    {
                        if (fieldInfo.DataTypeRealDevice.Bag == null)
                            continue;
                        if (fieldInfo.Name.Length == 2 && (fieldInfo.Name.StartsWith("M") || fieldInfo.Name.StartsWith("V")))
                        {
                            // GetNumericValue returns -1 for a non-digit, e.g. "M2" gives 2 while
                            // "MX" is rejected.
                            int index = (int)char.GetNumericValue(fieldInfo.Name[1]);
                            if (index != -1)
                            {
                                IEnumerable<byte> integerBytes = data.EquipTask.TempData.Skip((int)fieldInfo.DataTypeRealDevice.Bag).Take(4).Reverse();
                                IEnumerable<byte> fractionBytes = data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(4).Reverse();
                                // The integer part is read from the offset in Bag and the fraction
                                // from Offset, four reversed bytes each; e.g. M1 with comma 5 is
                                // divided by 1000.
                                rawDataValue = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionMV(comaQ[index - 1]);
                            }
                            else
                            {
                                data.Error = ErrorEnum.MeasureUnitInfo;
                                return items;
                            }
                        }
                        else if (fieldInfo.Name.Length == 2 && fieldInfo.Name.StartsWith("Q"))
                        {
                            int index = (int)char.GetNumericValue(fieldInfo.Name[1]);
                            if (index != -1)
                            {
                                IEnumerable<byte> integerBytes = data.EquipTask.TempData.Skip((int)fieldInfo.DataTypeRealDevice.Bag).Take(4).Reverse();
                                IEnumerable<byte> fractionBytes = data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(4).Reverse();
                                // Same combination as M and V, but scaled by the Q divisor, so
                                // comma 5 here divides by 10000.
                                rawDataValue = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionQ(comaQ[index - 1]);
                            }
                            else
                            {
                                data.Error = ErrorEnum.MeasureUnitInfo;
                                return items;
                            }
                        }
                        else
                        {
                            // Other double fields are combined the same way with no scaling.
                            IEnumerable<byte> integerBytes = data.EquipTask.TempData.Skip((int)fieldInfo.DataTypeRealDevice.Bag).Take(4).Reverse();
                            IEnumerable<byte> fractionBytes = data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(4).Reverse();
                            rawDataValue = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single);
                        }
                    }
                    else
                        rawDataValue = GetRawDataValue(
                            data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(fieldInfo.DataTypeRealDevice.Size).ToArray(),
                            0, Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type));

                    items.Add(ConvertDataValueToStrValue(rawDataValue, true));
                }
            }
            return items;
        }

        protected override bool? OnStopRequestOnError(EquipRequest equipRequest, ErrorEnum error)
        {
            return OnStopRequestOnErrorInternal(equipRequest, error);
        }

        /// <summary>
        /// Public and static, so it can be called without a driver instance.
        /// </summary>
        public static bool? OnStopRequestOnErrorInternal(EquipRequest equipRequest, ErrorEnum error)
        {
            // Returns true once two minutes (120000 ms) have passed since the request timestamp;
            // with no timestamp it returns null.
            if (equipRequest.RequestTimeStamp.HasValue)
                return VspCommonHelper.GetTickCountDiff(equipRequest.RequestTimeStamp.Value) >= ((int)TimeSpan.FromMinutes(2).TotalMilliseconds);
            return null;
        }

    }

}
