/*
 * Builds read requests for one device type, wraps them with address and checksum bytes, and turns
 * the replies into strings for result tables. Plain parameters take one request and one response.
 * An archive record takes several round trips. A structure request puts an address finder into
 * EquipTask.Tag. Stage 0 then uses that finder to locate the record. Stages 1 to 6 each fetch a
 * 64-byte block into EquipTask.TempData, and the last stage checks the record and parses it. The
 * request and response sides must agree on Stage, Tag and TempData, because both read them and
 * only the response side advances or resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Request building starts in OnProcessRequestReadInternal, framing is finished in
    /// OnCompleteRequestData, and parsing goes through OnProcessResponse, which dispatches on
    /// FunctionNumber and Format in the same spirit as the request builder.
    /// </summary>
    public class TemTesmartDriver : DriverStandartBaseValues
    {
        #region Фиксаторы лицевой стороны
        /// <summary>
        /// Тип памяти
        /// </summary>
        public const int FORMAT_MEMORYTYPE = 10;

        /// <summary>
        /// Длинное число с плавающей запятой (Коэффицент приведения Q)
        /// </summary>
        public const int FORMAT_LONGFLOATCOMMAQ = 103;
        /// <summary>
        /// Длинное число с плавающей запятой (Коэффицент приведения MV)
        /// </summary>
        public const int FORMAT_LONGFLOATCOMMAMV = 104;

        /// <summary>
        /// Строка байт в шестнадцатеричном виде
        /// </summary>
        public const int FORMAT_HEXSTRING = 400;
        #endregion Фиксаторы лицевой стороны

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="equipTypeInfo">Metadata for the device</param>
        public TemTesmartDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.TemTesmart)
        {
        }
        /// <summary>
        /// Конструктор (для наследников)
        /// </summary>
        /// <param name="equipTypeInfo">Metadata for the device</param>
        /// <param name="protocol">Протокол</param>
        public TemTesmartDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }
        #endregion Конструкторы

        #region Методы
        #region Open virtuals

        /// <summary>
        /// An archive record is fetched in SizeOfArchiveRecord / MaxBytesInRequest blocks, which is
        /// 384 / 64 = 6 blocks here. The division is an integer division, so an override whose size
        /// is not a multiple of the block length would leave the tail of the record unread.
        /// </summary>
        protected virtual int SizeOfArchiveRecord { get { return 384; } }
        /// <summary>
        /// This value is also sent as the length byte of each archive block request, and it is used
        /// as the slice length when collected blocks are appended to TempData.
        /// </summary>
        protected virtual byte MaxBytesInRequest { get { return 64; } }
        /// <summary>
        /// Maps the decimal-position setting of a flow channel to a divisor. For example, 4 gives
        /// 1000, and any value outside 2 to 6 (including 0, 1 and negatives) gives 1, so the value
        /// is left unscaled.
        /// </summary>
        private int CoefficientOfReductionQ(int comma)
        {
            switch (comma)
            {
                case 6: return 100000;
                case 5: return 10000;
                case 4: return 1000;
                case 3: return 100;
                case 2: return 10;
                default: return 1;
            }
        }
        /// <summary>
        /// Same idea as CoefficientOfReductionQ but with a smaller table: 5 gives 1000, 4 gives
        /// 100, 3 gives 10, and anything else gives 1.
        /// </summary>
        private int CoefficientOfReductionMV(int comma)
        {
            switch (comma)
            {
                case 5: return 1000;
                case 4: return 100;
                case 3: return 10;
                default: return 1;
            }
        }

        /// <summary>
        /// Runs after the body is built. It puts the bus address from the protocol into the first
        /// bytes, then computes the protocol checksum over everything except the trailing stuffing
        /// bytes and writes it over the end of the buffer.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                // The address bytes overwrite the start of RequestData in place, so the request
                // builder must already have reserved that many leading bytes.
                var addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(addr, 0,
                    data.RequestData, 0,
                    addr.Length);
            }

            // Накинуть CRC
            if (Protocol.StuffRequest.After > 0)
            {
                // The sum covers bytes 0 up to Length - After. Its result is copied onto the last
                // sum.Length bytes, which is where the builder's trailing zero byte sits.
                var sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                Array.Copy(sum, 0,
                    data.RequestData, data.RequestData.Length - sum.Length,
                    sum.Length);
            }
        }
        /// <summary>
        /// Adds count bytes from offset with byte arithmetic, which wraps modulo 256, and returns
        /// 0xFF minus that sum. For example, 0x55 + 0x01 + 0xFE = 0x154, which wraps to 0x54, and
        /// the result is 0xFF - 0x54 = 0xAB.
        /// </summary>
        private byte[] GetSumBaseFF(List<byte> buffer, Int32 count, Int32 offset = 0)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += buffer[offset + i];
            }
            return new byte[] { (byte)(0xff - sum) };
        }
        /// <summary>
        /// Treats the last byte as the checksum and compares it with the 0xFF-based sum of all
        /// preceding bytes. The list needs at least one byte.
        /// </summary>
        private bool CheckSumBaseFF(List<byte> buffer)
        {
            return GetSumBaseFF(buffer, buffer.Count - 1)[0] == buffer[buffer.Count - 1];
        }
        /// <summary>
        /// Returns the two's-complement negation of the wrapped byte sum, so that all bytes plus
        /// the checksum add up to 0 modulo 256. For example, a sum of 0x54 gives 0xAC, and 0x54 +
        /// 0xAC = 0x100, which wraps to 0.
        /// </summary>
        private byte[] GetSumBaseZero(List<byte> buffer, Int32 count, Int32 offset = 0)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += buffer[offset + i];
            }
            return new byte[] { (byte)(0 - sum) };
        }
        /// <summary>
        /// Checks a buffer whose last byte is a zero-based checksum of the rest. GetParsedArchive
        /// applies it to the whole collected archive record for equipment type code 154.
        /// </summary>
        private bool CheckSumBaseZero(List<byte> buffer)
        {
            return GetSumBaseZero(buffer, buffer.Count - 1)[0] == buffer[buffer.Count - 1];
        }

        /// <summary>
        /// Every frame starts with 0x55, the bus address and its complement (0xFF - address). The
        /// body depends on the parameter. FunctionNumber 17 is checked first, then Format 50, then
        /// the archive function, and everything else is a plain register read. A trailing zero byte
        /// is then added for the checksum.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var request = new List<byte>();
            request.Add(0x55);
            request.Add((byte)Equip.EquipDef.BusAddress);
            // For address 5 the header is 55 05 FA. Both bytes are truncated to one byte, so only
            // the low 8 bits of the bus address are used.
            request.Add((byte)(0xff - Equip.EquipDef.BusAddress));
            if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                // Byte 4 of this body is 0x00, and OnProcessResponse compares that byte against
                // the reply.
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
            }
            else if (data.EquipTask.ReqParam.Format == 50)
            {
                ///FUNC = 03h Чтение информации о регуляторе
                ///--устройство и тип вер. прошивки
                request.Add(0x00);
                // Byte 4 here is 0x01, the same value a plain register read places there.
                request.Add(0x01);
                request.Add(0x00);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 65) // Чтение и запись архива (смотри 13_3. Формат передачи данных в режиме чтения и записи архива)
            {
                // ProcessArchiveRequest either appends the archive body or sets an error. If it
                // appends nothing, the frame stays at three bytes and the length check below
                // rejects it.
                ProcessArchiveRequest(data, request);
            }
            else
            {
                // A plain read body is 0F 01 03, then the 16-bit ReadCode high byte first, then
                // one byte for the number of bytes to read.
                request.Add(0x0F);
                request.Add(0x01);
                request.Add(0x03);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff));

                // При запросе формата 100 необходимо отправить количество байт 6, то есть только дату
                // Это специфическая логика
                Int32 count;
                if (data.EquipTask.ReqParam.Format == 100)
                {
                    // Format 100 is a six-byte BCD date and time, which OnProcessResponse reads
                    // from response bytes 6 to 11.
                    count = 6;
                }
                else if (data.EquipTask.ReqParam.Format == 102 || data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAQ || data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAMV)
                {
                    // The glued formats read two values of the data type's size with RawDataSize
                    // bytes between them. If the size is 4 and RawDataSize is 8, count is 4 + 8 +
                    // 4 = 16. GetGluedLongFloat later takes the first value as the fraction and
                    // the last as the integer part.
                    var s = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                    count = s + data.EquipTask.ReqParam.RawDataSize + s;
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING || data.EquipTask.ReqParam.Format == FORMAT_MEMORYTYPE)
                {
                    count = data.EquipTask.ReqParam.RawDataSize;
                }
                else
                {
                    count = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                }

                // The count must fit in the single length byte. A count of 0 (such as an empty
                // type) or 256 and above (where count >> 8 is nonzero) is rejected before anything
                // is sent.
                if (count == 0 || (count >> 8) > 0)
                {
                    data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                    return;
                }
                request.Add((byte)count);
            }

            //если запросить не смогли (неизвестная единица измерения то выходим с ошибкой
            if (request.Count <= 3)
            {
                data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                return;
            }

            //все пучком запрос составлен
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            // The trailing zero byte is the slot that OnCompleteRequestData fills with the
            // checksum.
            request.Add(0x00);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Virtual so a derived driver can supply its own finder. Whatever is stored in Tag is
        /// later cast both to ArchiveDateAddressFinder and to TemTesmart_ADAF, and those casts
        /// throw if the object is neither.
        /// </summary>
        protected virtual void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            equipTask.Tag = new TemTesmart_ADAF(equipTask, recordSize);
        }

        /// <summary>
        /// Address and checksum checks happen before this method is reached. Here the reply is
        /// matched to its request, one of several parsers is chosen, and the result is stored only
        /// if no parser reported an error. Payload data starts at byte 6, and byte 5 gives its
        /// length.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var parsedParam = String.Empty;

            //ПРОВЕРКА АДРЕСА и CRC производится фреймами выше, тут только основной функционал
            if (data.EquipTask.RequestData[4] != data.EquipTask.ResponseData[4]) // проверка на какой вопрос ответ 
            {
                // Byte 4 is the command byte the builder wrote: 0x00 for the info and structure
                // requests, 0x01 for register reads, and 0x03 for archive block reads. A mismatch
                // means this reply belongs to a different request.
                data.Error = ErrorEnum.TemTesmart_NotAddressToRequest;
                return;
            }

            if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                parsedParam = DriverHelper.SetFrames(GetEquipVersion(data));
            }
            else if (data.EquipTask.ReqParam.Format == 50)
            {
                parsedParam = DriverHelper.SetFrames(GetStringParam(data));
            }
            else if (data.EquipTask.ReqParam.Format == 80)
            {
                // Format 80 takes one BCD byte, the first payload byte, and converts it to
                // decimal. For example, 0x42 becomes 42.
                parsedParam = DriverHelper.SetFrames(ConvertDataValueToStrValue(BitwiseHelper.BcdToDec(data.ResponseData[6]), true));
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_MEMORYTYPE)
            {
                parsedParam = DriverHelper.SetFrames(GetStringMemoryType(data));
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING)
            {
                parsedParam = DriverHelper.SetFrames(GetHEXStringParam(data));
            }
            else if (data.EquipTask.ReqParam.Format == 100)
            {
                // The six BCD bytes are passed from byte 11 down to byte 6, which is the reverse
                // of the order they arrive in.
                var dt = GetDateTimeFromBCD(data.ResponseData[11], data.ResponseData[10],
                  data.ResponseData[9], data.ResponseData[8], data.ResponseData[7], data.ResponseData[6]);

                parsedParam = DriverHelper.SetFrames(ConvertDataValueToStrValue(dt, true));
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 65) // Чтение и запись архива
            {
                // Archive parsing can return an empty list while it is still collecting blocks. In
                // that case the mid-stage request has already been issued from inside
                // GetParsedArchive.
                parsedParam = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                parsedParam = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // Parsers report failure through data.Error instead of throwing. Checking it here
            // keeps a partial or empty string from being stored as the value.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            data.TableKey = data.EquipTask.RowKey;
            data.Value = parsedParam;

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// A structure request sends three zero bytes. An archive of ArrayFormat 63 requires the
        /// finder that GetParsedArchive creates when the structure reply arrives, so the structure
        /// must be read before any record. Any other array format is reported as an error.
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                if (data.EquipTask.Tag == null)
                {
                    data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                    return;
                }

                var address = (ArchiveDateAddressFinder)data.EquipTask.Tag;

                // At stage 0 the finder writes its own search request, used to locate the record
                // address.
                if (data.EquipTask.Stage == 0)
                {
                    if (!address.FillNextRequest(request))
                    {
                        data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                        return;
                    }
                }
                else
                    if (data.EquipTask.Stage >= 1 && data.EquipTask.Stage <= (SizeOfArchiveRecord / MaxBytesInRequest))
                {
                    // Stage n reads the block at the record address plus 64 × (n − 1). For
                    // example, stage 3 reads from address + 128. A stage beyond 6 appends nothing,
                    // and the caller then rejects the three-byte frame.
                    FillRequestReadArchive(data, request, (Int32)address.GetAddress() + (MaxBytesInRequest * (data.EquipTask.Stage - 1)));
                    return;
                }
            }
            else
            {
                data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                return;
            }
        }

        /// <summary>
        /// The block read body is 0F 03 05, the block length, and then the 32-bit address high byte
        /// first. For example, 0x00012340 is sent as 00 01 23 40.
        /// </summary>
        private void FillRequestReadArchive(ProcessRequestData data, List<byte> request, long address)
        {
            request.Add(0x0F);
            request.Add(0x03);
            request.Add(0x05);
            request.Add(MaxBytesInRequest);
            request.Add((byte)(address >> 24));
            request.Add((byte)(address >> 16));
            request.Add((byte)(address >> 8));
            request.Add((byte)(address & 0xff));
        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            return GetStringParam(data);
        }

        private string GetStringParam(ProcessResponseData data)
        {
            // Byte 5 of the response is taken as the payload length, and that many bytes are
            // copied starting at byte 6. A length past the end of the array makes Array.Copy
            // throw.
            var numberOfBytesInSegment = data.ResponseData[5];
            var buffer = new byte[numberOfBytesInSegment];

            Array.Copy(data.ResponseData, 6,
                buffer, 0,
                numberOfBytesInSegment);

            // The bytes are decoded with the platform default encoding, and control characters
            // such as NUL padding are removed from the decoded text.
            return new string(Encoding.Default.GetString(buffer, 0, buffer.Length).Where(c => !char.IsControl(c)).ToArray());
        }

        protected virtual string GetHEXStringParam(ProcessResponseData data)
        {
            // Uses the same length-prefixed slice as GetStringParam, rendered as hex with a "0x"
            // prefix.
            return GetHexFromBuffer(data.ResponseData.Skip(6).Take(data.ResponseData[5]).ToArray());
        }

        protected string GetHexFromBuffer(byte[] buffer)
        {
            return "0x" + HexString.FromBytes(buffer);
        }

        private string GetStringMemoryType(ProcessResponseData data)
        {
            // bodyOtved, byte[5] = 0x02 содержит тип памяти
            var buffer = new byte[2];
            // Only the two payload bytes at 6 and 7 are examined.
            Array.Copy(data.ResponseData, 6,
                buffer, 0,
                2);
            var resultString = String.Empty;

            // Only the exact pair 1F 25 maps to "1Mb". Every other pair, including an unexpected
            // one, is reported as "512Kb".
            if (buffer[0] == 0x1F && buffer[1] == 0x25)
            {
                resultString = "1Mb";
            }
            else
            {
                resultString = "512Kb";
            }

            return resultString;
        }

        /// <summary>
        /// For a write task the stored value is simply the value that was written. For a read, the
        /// value is decoded, passed through the registered algorithm for the parameter if there is
        /// one, and returned as the value, a tab, and the unit name.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            Object valueObject = null;

            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }
            if (data.EquipTask.ReqParam.Format == 102
                || data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAQ
                || data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAMV)
            {
                // GetGluedLongFloat reports its own failures by setting data.Error and returning
                // an empty string, which is not null. OnProcessResponse then sees the error and
                // discards the result.
                valueObject = GetGluedLongFloat(data);
            }
            else
            {
                var typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                // TypeCode.Empty leaves valueObject null, which is reported below as a parse
                // failure.
                if (typeCode != TypeCode.Empty)
                {
                    var numberOfBytesInSegment = data.ResponseData[5];
                    var buffer = new byte[numberOfBytesInSegment];
                    Array.Copy(data.ResponseData, 6,
                        buffer, 0,
                        numberOfBytesInSegment);

                    valueObject = GetRawDataValue(buffer, 0, typeCode);
                }
            }

            if (valueObject == null)
            {
                data.Error = ErrorEnum.FailedToParseResponse;
                return String.Empty;
            }

            var unitsMeasureInfo = GetMeasureUnitInfo(data);

            // Смотрим в заготовленных единицах измерения
            if (unitsMeasureInfo == null)
            {
                data.Error = ErrorEnum.UnitOfMeasurementIsNotDefined;
                return String.Empty;
            }

            // Algorithm functions are looked up by AlgorithmCode and applied to the decoded value
            // before formatting. Codes without an entry leave the value unchanged.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                valueObject = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](valueObject);

            return String.Format("{0}\t{1}", ConvertDataValueToStrValue(valueObject, true), unitsMeasureInfo.Name);
        }

        /// <summary>
        /// The payload holds a fraction value at byte 6, then RawDataSize bytes of gap, then an
        /// integer value, each of the data type's size. Both are byte-reversed and combined as an
        /// Int32 integer part plus a Single fraction. The Q and MV formats then divide by a
        /// per-channel divisor.
        /// </summary>
        protected virtual Object GetGluedLongFloat(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.Format == 102)
            {
                var size = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                var integerBytes = data.ResponseData.Skip(6 + size + data.EquipTask.ReqParam.RawDataSize).Take(size).Reverse();
                var fractionBytes = data.ResponseData.Skip(6).Take(size).Reverse();

                return GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single);
            }
            if (data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAQ)
            {
                var size = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                Int32 comma;
                // The divisor comes from the setting "CoefficientOfReduction" followed by the
                // channel number. For example, channel 2 reads "CoefficientOfReduction2", and a
                // value of 3 divides Q results by 100.
                if (!Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["CoefficientOfReduction" + data.EquipTask.ReqParam.ChannelNumber], out comma))
                {
                    data.Error = ErrorEnum.FailedToParseResponse;
                    return String.Empty;
                }

                var integerBytes = data.ResponseData.Skip(6 + size + data.EquipTask.ReqParam.RawDataSize).Take(size).Reverse();
                var fractionBytes = data.ResponseData.Skip(6).Take(size).Reverse();

                return GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionQ(comma);
            }
            if (data.EquipTask.ReqParam.Format == FORMAT_LONGFLOATCOMMAMV)
            {
                var size = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                Int32 comma;
                if (!Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["CoefficientOfReduction" + data.EquipTask.ReqParam.ChannelNumber], out comma))
                {
                    data.Error = ErrorEnum.FailedToParseResponse;
                    return String.Empty;
                }

                var integerBytes = data.ResponseData.Skip(6 + size + data.EquipTask.ReqParam.RawDataSize).Take(size).Reverse();
                var fractionBytes = data.ResponseData.Skip(6).Take(size).Reverse();

                return GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionMV(comma);
            }
            else
            {
                data.Error = ErrorEnum.FailedToParseResponse;
                return String.Empty;
            }
        }

        /// <summary>
        /// Array.Reverse works in place, so the caller's array is left reversed. The value is then
        /// read from index 0.
        /// </summary>
        protected virtual Object GetRawDataValue(byte[] buffer, Int32 startIndex, TypeCode typeCode)
        {
            Array.Reverse(buffer);
            return VspCommonHelper.GetRawDataValue(buffer, 0, typeCode);
        }

        /// <summary>
        /// Handles the archive state machine. A structure reply creates the finder and returns
        /// field names. Stage 0 feeds replies to the finder until it yields an address. Stages 1 to
        /// 5 append blocks and request the next one. Stage 6 completes and parses the record. An
        /// empty list with an Ok error means a follow-up request has already been issued.
        /// </summary>
        protected override IEnumerable<String> GetParsedArchive(ProcessResponseData data)
        {
            var result = new List<String>();

            //если есть структура архива то ответим только нею больше ничего не делаем
            if (IsGetArchiveStructure(data))
            {
                if (data.EquipTask.Tag == null)
                {
                    // The finder is created only once per task, so later structure replies keep
                    // the existing finder and its state.
                    InitializeArchiveDateFinder(data.EquipTask, SizeOfArchiveRecord);
                }

                data.Error = ErrorEnum.Ok;
                return GetFieldNameStrings(data, true);
            }

            // Parameter 1502 with a ReportingDay setting of "0" is answered as having no data,
            // without contacting the device.
            if (IsNoMonthlyArchive(data))
            {
                data.Error = ErrorEnum.Ok;
                return GetStringsNoData(data.EquipTask);
            }

            if (data.EquipTask.Tag == null)
            {
                data.Error = ErrorEnum.TemTesmart_ArchiveTypeDoesNotFile;
                return result;
            }

            var address = (TemTesmart_ADAF)data.EquipTask.Tag;

            if (data.EquipTask.Stage == 0)
            {
                // The finder consumes the reply to its own search request. It may set data.Error,
                // queue more search requests, or settle on an address.
                address.ResponseAnswer(data); // Pop Address or PartsRequests

                if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                {
                    return result;
                }

                if (address.HaveRequests())
                {
                    // More search requests are pending, so the next one is sent while Stage stays
                    // at 0.
                    OnProcessRequest(data);
                    return result;
                }

                if (address.IsEmptyAddress())
                {
                    data.Error = ErrorEnum.Ok;

                    // No record exists for the requested time. The finder is reset so the next row
                    // starts a new search.
                    address.Refresh();
                    return GetStringsNoData(data.EquipTask);
                }

                // With an address found, Stage moves to 1 and the first block request is sent.
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return result;
            }
            if (data.EquipTask.Stage >= 1 && data.EquipTask.Stage < (SizeOfArchiveRecord / MaxBytesInRequest))
            {
                // Copies up to 64 payload bytes from offset 6 into TempData, so that after six
                // blocks TempData holds the whole 384-byte record in order.
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(6).Take(MaxBytesInRequest));

                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return result;
            }
            if (data.EquipTask.Stage == (SizeOfArchiveRecord / MaxBytesInRequest))
            {
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(6).Take(MaxBytesInRequest));

                DateTime dateFromStartArchive;
                // The first four record bytes must decode to a date equal to the row's time. For
                // type code 154, the whole record must also pass the zero-sum checksum. Any
                // failure is treated as no data rather than an error.
                if (!address.FillDateTimeFromBuffer(out dateFromStartArchive, data.EquipTask.TempData.Take(4).ToArray()) || data.EquipTask.RowKey.GetTime() != dateFromStartArchive || ((int)data.EquipTask.ReqParam.EquipTypeCode.GetValueOrDefault() == 154 && !CheckSumBaseZero(data.EquipTask.TempData)))
                {
                    // Stage, finder and TempData are reset on both outcomes. Otherwise the next
                    // row would append to a stale buffer or continue from the wrong stage.
                    data.EquipTask.Stage = 0;
                    address.Refresh();
                    data.EquipTask.TempData.Clear();
                    data.Error = ErrorEnum.Ok;
                    return GetStringsNoData(data.EquipTask);
                }

                result.Add(dateFromStartArchive.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                result.AddRange(ParseGluedArchive(data));

                data.EquipTask.Stage = 0;
                address.Refresh();
                data.EquipTask.TempData.Clear();

                data.Error = ErrorEnum.Ok;
                return result;
            }

            // Any stage outside 0 to 6 means the counter got out of step with the collected
            // blocks.
            data.Error = ErrorEnum.TemTesmart_UnexpectedStage;
            return result;
        }

        protected virtual bool IsNoMonthlyArchive(ProcessResponseData data)
        {
            // Settings values are compared as strings, so only the exact text "0" counts.
            return data.EquipTask.ReqParam.ParamNumber == 1502 && data.EquipTask.Equip.EquipDef.Settings["ReportingDay"] == "0";
        }

        //Запрашиваем и необходимые клеим тоже
        protected virtual IEnumerable<String> ParseGluedArchive(ProcessResponseData data)
        {
            var result = new List<String>();
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields;

            // comma[k] holds the digit byte of the (k+1)-th Comma field in table order. For
            // example, M2, V2 or Q2 use comma[1].
            var comma = fields
                .Where(f => f.Name.StartsWith("Comma"))
                .Select(f => (Int32)data.EquipTask.TempData[f.DataTypeRealDevice.Offset]).ToArray();

            foreach (TableFieldInfo tableField in fields.Skip(1))
            {
                // Fields without a device-side type or a StoreNatural entry produce no output at
                // all. This shifts later values left in the result instead of leaving a blank.
                if (tableField.DataTypeRealDevice == null || tableField.StoreNatural == null)
                {
                    continue;
                }

                Object value = null;

                if (tableField.DataTypeRealDevice.Type == typeof(double))
                {
                    // For double fields, Bag holds the offset of the 4-byte integer part and
                    // Offset holds the 4-byte fraction part. A double with no Bag is skipped.
                    if (tableField.DataTypeRealDevice.Bag == null)
                    {
                        continue;
                    }

                    if (tableField.Name.Length == 2 && (tableField.Name.StartsWith("M") || tableField.Name.StartsWith("V")))
                    {
                        // The second character of the name picks the scaling digit.
                        // GetNumericValue returns -1 for a non-digit, which stops parsing with an
                        // error and returns only the values gathered so far.
                        var index = (int)Char.GetNumericValue(tableField.Name[1]);
                        if (index != -1)
                        {
                            var integerBytes = (data.EquipTask.TempData.Skip((int)tableField.DataTypeRealDevice.Bag).Take(4)).Reverse();
                            var fractionBytes = (data.EquipTask.TempData.Skip(tableField.DataTypeRealDevice.Offset).Take(4)).Reverse();
                            // For example, with comma[index - 1] equal to 4, the MV divisor is
                            // 100, so an integer part of 1234 plus a fraction of 0.5 becomes
                            // 12.345.
                            value = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionMV(comma[index - 1]);
                        }
                        else
                        {
                            data.Error = ErrorEnum.UnitOfMeasurementIsNotDefined;
                            return result;
                        }
                    }
                    else if (tableField.Name.Length == 2 && tableField.Name.StartsWith("Q"))
                    {
                        var index = (int)Char.GetNumericValue(tableField.Name[1]);
                        if (index != -1)
                        {
                            var integerBytes = (data.EquipTask.TempData.Skip((int)tableField.DataTypeRealDevice.Bag).Take(4)).Reverse();
                            var fractionBytes = (data.EquipTask.TempData.Skip(tableField.DataTypeRealDevice.Offset).Take(4)).Reverse();
                            // Flow fields use the larger Q table. For example, a digit of 4
                            // divides by 1000 instead of 100.
                            value = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single) / CoefficientOfReductionQ(comma[index - 1]);
                        }
                        else
                        {
                            data.Error = ErrorEnum.UnitOfMeasurementIsNotDefined;
                            return result;
                        }
                    }
                    else
                    {
                        var integerBytes = (data.EquipTask.TempData.Skip((int)tableField.DataTypeRealDevice.Bag).Take(4)).Reverse();
                        var fractionBytes = (data.EquipTask.TempData.Skip(tableField.DataTypeRealDevice.Offset).Take(4)).Reverse();
                        // Double fields whose names do not match the M, V or Q pattern are
                        // combined the same way but left unscaled.
                        value = GetFormattedLongFloat(integerBytes, fractionBytes, TypeCode.Int32, TypeCode.Single);
                    }
                }
                else
                {
                    // Non-double fields take Size bytes at Offset, byte-reversed by
                    // GetRawDataValue before decoding as the field's CLR type.
                    value = GetRawDataValue(data.EquipTask.TempData.Skip(tableField.DataTypeRealDevice.Offset).Take(tableField.DataTypeRealDevice.Size).ToArray(), 0, Type.GetTypeCode(tableField.DataTypeRealDevice.Type));
                }

                result.Add(ConvertDataValueToStrValue(value, true));
            }

            return result;
        }
        #endregion Open virtuals

        #region Unusable

        /// <summary>
        /// Delegates to the static helper so other drivers can share the same timeout rule.
        /// </summary>
        protected override Boolean? OnStopRequestOnError(EquipRequest equipRequest, ErrorEnum error)
        {
            return OnStopRequestOnErrorInternal(equipRequest, error);
        }

        /// <summary>
        /// Returns null when the request has no timestamp. Otherwise it returns true once
        /// GetTickCountDiff reports 120000 or more since the request was sent, and false before
        /// that. The error value is never consulted.
        /// </summary>
        public static Boolean? OnStopRequestOnErrorInternal(EquipRequest equipRequest, ErrorEnum error)
        {
            return equipRequest.RequestTimeStamp.HasValue
                ? (Boolean?)(VspCommonHelper.GetTickCountDiff(equipRequest.RequestTimeStamp.Value) >= 120000)
                : null;
        }
        #endregion Unusable
        #endregion Методы
    }
}
