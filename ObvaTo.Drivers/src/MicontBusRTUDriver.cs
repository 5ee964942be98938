/*
 * Builds request frames for a metering device bus and turns its replies into text values, on top
 * of GallezaModBusRTUDriver. Reads are multi-step exchanges. Each reply handler keeps its progress
 * in a MicontTagInfo stored on EquipTask.Tag, moves Stage or an index, and calls OnProcessRequest.
 * That call makes OnProcessRequestReadInternal build the next frame from the same fields. Archive
 * reads first fetch a structure block in 512-byte pieces, which gives record length, record count
 * and column layout. They then walk from StartRecordIndex to a dated record and search by
 * SearchRecordIndex until a record's timestamp matches the requested row. Plain parameters use
 * function 1 (segmented like the structure) or function 2 (a single read), and writes accept only
 * the date/time format 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data;
using System.Text;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер-парсер-генератор комуниционых команд.
    /// Устройство: МИКОНТ
    /// Протокол: MicontBUS_RTU
    /// </summary>
    public class MicontBusRTUDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Format codes compared with ReqParam.Format: 300 selects serial-number text parsing in
        /// GetStringParam, 301 to 305 select the unit-dependent filtering in ParseParam, and 65
        /// routes reads and replies through the archive path.
        /// </summary>
        public const int FORMAT_PASSPORT_SERIAL_NUMBER = 300;
        public const int FORMAT_GI = 301;
        public const int FORMAT_QI = 302;
        public const int FORMAT_GN = 303;
        public const int FORMAT_QN = 304;
        public const int FORMAT_QNA = 305;
        public const int FORMAT_ARCHIVE = 65;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="equipTypeInfo">Информация об устройстве.</param>
        /// <param name="protocol">Протокол.</param>
        public MicontBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Выполняет формирование сообытия запроса чтения для внутренней дополнительной обработки.
        /// </summary>
        /// <param name="data">Данные для выполнения запроса.</param>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Every read frame has the same layout: address byte, function code, two-byte address
            // (low byte first), optional little-endian length and offset fields, then two
            // ServiceInformation bytes.
            List<byte> request = new List<byte>();

            request.Add((byte)GallezaProtocolByteCode.Address);

            // Archive format is checked before FunctionNumber, so an archive request never reaches
            // the function 1 or function 2 branches.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 1)
            {
                // Stage 0 asks only for the total block length; GetParsedParam reads it as four
                // bytes at reply offset 4, creates the tag and moves to stage 1.
                if (data.EquipTask.Stage == 0)
                {
                    // ReadCode is split into low and high bytes; for example ReadCode 0x0B02 is
                    // sent as 02 then 0B.
                    request.Add((byte)FunctionCode.ReadMicont_001_1);
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00FF));  //AddrL
                    request.Add((byte)((data.EquipTask.ReqParam.ReadCode & 0xFF00) >> 8));  //AddrH
                } else
                {
                    request.Add((byte)FunctionCode.ReadMicont_001_2);
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00FF));  //AddrL
                    request.Add((byte)((data.EquipTask.ReqParam.ReadCode & 0xFF00) >> 8));  //AddrH

                    // Stage 1 and later need the MicontTagInfo built while parsing the stage 0
                    // reply; without it the method returns before any frame is stored in
                    // RequestData.
                    if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is MicontTagInfo))
                    {
                        data.Error = ErrorEnum.InvalidTag;
                        return;
                    }

                    var tag = (MicontTagInfo)data.EquipTask.Tag;
                    // The whole block is read in RecordSegmentsCount pieces of up to 512 bytes,
                    // while each piece's offset advances by 512.
                    // Example: a length of 1300 gives 3 segments of 512, 512 and 276 bytes,
                    // requested at offsets 0, 512 and 1024.
                    int size = Math.Min(512, tag.FullRecordLength - 512 * tag.RecordSegmentIndex);
                    // Size never exceeds 512, so the two length bytes are enough; the last piece
                    // carries the remainder of FullRecordLength.
                    request.Add((byte)(size & 0x00FF));  //LengthL
                    request.Add((byte)((size & 0xFF00) >> 8));  //LengthH

                    // The byte offset of the piece inside the block is sent as four little-endian
                    // bytes; segment index 2 gives 1024, sent as 00 04 00 00.
                    int offset = 512 * tag.RecordSegmentIndex;
                    request.Add((byte)(offset & 0x000000FF));  //AddrL
                    request.Add((byte)((offset & 0x0000FF00) >> 8));  //AddrL
                    request.Add((byte)((offset & 0x00FF0000) >> 16));  //AddrH
                    request.Add((byte)((offset & 0xFF000000) >> 24));  //AddrH
                }
                

            }
            else
            if (data.EquipTask.ReqParam.FunctionNumber == 2)
            {
                // Function 2 fetches the whole value in one exchange, so no tag or stage tracking
                // is involved.
                request.Add((byte)FunctionCode.ReadMicont_023);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00FF));  //AddrL
                request.Add((byte)((data.EquipTask.ReqParam.ReadCode & 0xFF00) >> 8));  //AddrH

                // An explicit RawDataSize wins; only when it is zero or negative is the size taken
                // from RawDataType through the helper. A resulting zero means nothing can be
                // requested, so the request is rejected.
                int length = data.EquipTask.ReqParam.RawDataSize > 0 ? data.EquipTask.ReqParam.RawDataSize : VspCommonHelper.GetDataSizeByTypeCode((TypeCode)(data.EquipTask.ReqParam.RawDataType));
                if (length == 0)
                {
                    data.Error = ErrorEnum.InvalidRequestParam;
                    return;
                }

                request.Add((byte)(length & 0x00FF));  //LengthL
                request.Add((byte)((length & 0xFF00) >> 8));  //LengthH
            }

            // Both trailing bytes are added on every read path, including archive frames built by
            // ProcessArchiveRequest.
            request.Add((byte)GallezaProtocolByteCode.ServiceInformation);   //XID LongType
            request.Add((byte)GallezaProtocolByteCode.ServiceInformation);

            // The list is copied into a fresh array of exactly its length; RequestData is what
            // gets sent for this step.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Подготавливает запрос для архивных записей (МИКОНТ).
        /// </summary>
        /// <param name="data">Данные для выполнения запроса.</param>
        /// <param name="request">Буфер запроса.</param>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request) {
            // The archive structure must be read first, because record requests use
            // ArchiveRecordLength, StartRecordIndex and the column layout that only the structure
            // reply fills in.
            if (IsGetArchiveStructure(data)) {
                FillRequestArchiveStructure(data, request);
            } else {
                FillRequestArchive(data, request);
            }
        }
        
        /// <summary>
        /// Подготавливает запрос для архивных записей (МИКОНТ) для получения структуры
        /// </summary>
        /// <param name="data">Данные для выполнения запроса.</param>
        /// <param name="request">Буфер запроса.</param>
        private void FillRequestArchiveStructure(ProcessRequestData data, List<byte> request) {
            // Структура архива считывается с адреса 0x0b
            if (data.EquipTask.Stage == 0)
            {
                // Structure stage 0 sends the same short length query as function 1 stage 0, but
                // always for address 0x0B00 (low byte 00, high byte 0B) instead of ReadCode.
                request.Add((byte)FunctionCode.ReadMicont_001_1);
                request.Add((byte)0x00);  // AddrL
                request.Add((byte)0x0b);  // AddrH

            } else
            {
                // Later structure stages fetch 512-byte pieces of the block at 0x0B00 using
                // RecordSegmentIndex from the tag, which GetArchiveStructure advances after each
                // piece.
                request.Add((byte)FunctionCode.ReadMicont_001_2);
                request.Add((byte)0x00);  // AddrL
                request.Add((byte)0x0b);  // AddrH

                if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is MicontTagInfo))
                {
                    data.Error = ErrorEnum.InvalidTag;
                    return;
                }

                var tag = (MicontTagInfo)data.EquipTask.Tag;
                // For example, a 700-byte structure with segment index 1 requests 188 bytes at
                // offset 512.
                int size = Math.Min(512, tag.FullRecordLength - 512 * tag.RecordSegmentIndex);
                request.Add((byte)(size & 0x00FF));  //LengthL
                request.Add((byte)((size & 0xFF00) >> 8));  //LengthH

                int offset = 512 * tag.RecordSegmentIndex;
                request.Add((byte)(offset & 0x000000FF));  //AddrL
                request.Add((byte)((offset & 0x0000FF00) >> 8));  //AddrL
                request.Add((byte)((offset & 0x00FF0000) >> 16));  //AddrH
                request.Add((byte)((offset & 0xFF000000) >> 24));
            }
        }

        /// <summary>
        /// Подготавливает запрос для архивных записей (МИКОНТ).
        /// </summary>
        /// <param name="data">Данные для выполнения запроса.</param>
        /// <param name="request">Буфер запроса.</param>
        private void FillRequestArchive(ProcessRequestData data, List<byte> request) {
            
            // Record reads depend on the tag filled by GetArchiveStructure; a missing or foreign
            // tag stops frame building.
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is MicontTagInfo))
            {
                data.Error = ErrorEnum.InvalidTag;
                return;
            }

            var tag = (MicontTagInfo)data.EquipTask.Tag;

            // Фаза, где считывается начальная запись архива
            if (data.EquipTask.Stage == 0)
            {
                // Records are read from address 0x0B01, one record at a time. The offset is record
                // length times record index, so length 64 and StartRecordIndex 3 give offset 192,
                // sent as C0 00 00 00.
                request.Add((byte)FunctionCodeDecimalBitfield.ReadTuple3);
                request.Add((byte)0x01);  // AddrL
                request.Add((byte)0x0b);  // AddrH

                // Запрашивается только начальная запись, чтобы узнать, какая из записей следующая
                request.Add((byte)(tag.ArchiveRecordLength & 0x00FF));  // LengthL
                request.Add((byte)((tag.ArchiveRecordLength & 0xFF00) >> 8)); 
                int offset = tag.ArchiveRecordLength * tag.StartRecordIndex;
                request.Add((byte)(offset & 0x000000FF));  //AddrL
                request.Add((byte)((offset & 0x0000FF00) >> 8));  //AddrL
                request.Add((byte)((offset & 0x00FF0000) >> 16));  //AddrH
                request.Add((byte)((offset & 0xFF000000) >> 24));
            }
            // Запись, которую необходимо считать
            else if (data.EquipTask.Stage == 1)
            {
                // Same frame as stage 0, but it reads the record chosen by the search logic in
                // GetParsedArchive through SearchRecordIndex.
                request.Add((byte)FunctionCodeDecimalBitfield.ReadTuple3);
                request.Add((byte)0x01);  // AddrL
                request.Add((byte)0x0b);  // AddrH

                request.Add((byte)(tag.ArchiveRecordLength & 0x00FF));  // LengthL
                request.Add((byte)((tag.ArchiveRecordLength & 0xFF00) >> 8));
                int offset = tag.ArchiveRecordLength * tag.SearchRecordIndex;
                request.Add((byte)(offset & 0x000000FF));  //AddrL
                request.Add((byte)((offset & 0x0000FF00) >> 8));  //AddrH
                request.Add((byte)((offset & 0x00FF0000) >> 16));  //Addr
                request.Add((byte)((offset & 0xFF000000) >> 24));
            }
        }

        /// <summary>
        /// Выполняет формирование сообытия запроса записи для внутренней дополнительной обработки.
        /// </summary>
        /// <param name="data">Данные для выполнения запроса.</param>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Only format 100 (setting date and time) is writable; any other format falls through
            // to InvalidRequestFormat.
            if (data.EquipTask.ReqParam.Format == 100)  //Set Date and Time
            {
                // A null value is rejected before any bytes are built, so no frame is produced.
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.InvalidRequestValueWrite;
                    return;
                }
                List<byte> request = new List<byte>();

                request.Add((byte)GallezaProtocolByteCode.Address);
                // The write frame starts like a read: address byte, write function code and
                // ReadCode split into low and high bytes.
                request.Add((byte)FunctionCode.WriteMicont_004);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00FF));  //AddrL
                request.Add((byte)((data.EquipTask.ReqParam.ReadCode & 0xFF00) >> 8));  //AddrH

                // Length follows the same rule as function 2 reads: RawDataSize if positive, else
                // the size for RawDataType; zero aborts.
                int length = data.EquipTask.ReqParam.RawDataSize > 0 ? data.EquipTask.ReqParam.RawDataSize : VspCommonHelper.GetDataSizeByTypeCode((TypeCode)(data.EquipTask.ReqParam.RawDataType));
                if(length == 0)
                {
                    data.Error = ErrorEnum.InvalidRequestParam;
                    return;
                }

                request.Add((byte)(length & 0x00FF));  //LengthL
                request.Add((byte)((length & 0xFF00) >> 8));  //LengthH

                // ValueWrite is parsed with the current culture rules of DateTime.TryParse; text
                // it cannot read gives InvalidRequestValueWriteFormat.
                if (!DateTime.TryParse(data.EquipTask.ValueWrite, out DateTime dateTimeValue))
                {
                    data.Error = ErrorEnum.InvalidRequestValueWriteFormat;
                    return;
                }

                // The seven payload bytes are second, minute, hour, day, month and a two-byte year
                // with the low byte first. GetParsedParam decodes the same layout when format 100
                // is read back.
                var date = new byte[7];
                date[0] = (byte)dateTimeValue.Second;
                date[1] = (byte)dateTimeValue.Minute;
                date[2] = (byte)dateTimeValue.Hour;
                date[3] = (byte)dateTimeValue.Day;
                date[4] = (byte)dateTimeValue.Month;

                // Convert.ToUInt16 keeps the year in range because DateTime years are 1 to 9999;
                // the helper's first byte is stored as the low byte.
                var bytes = VspCommonHelper.GetBytes(Convert.ToUInt16(dateTimeValue.Year));
                date[5] = bytes[0];  //LoByte
                date[6] = bytes[1];  //HiByte

                request.AddRange(date);

                // An 0xFF byte follows the date payload and comes before the two service bytes.
                request.Add((byte)0xFF);
                request.Add((byte)GallezaProtocolByteCode.ServiceInformation);   //XID LongType
                request.Add((byte)GallezaProtocolByteCode.ServiceInformation);

                // Error is set to Ok only after RequestData holds the complete frame.
                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);

                data.Error = ErrorEnum.Ok;
            }
            else
            {
                data.Error = ErrorEnum.InvalidRequestFormat;
            }
        }

        /// <summary>
        /// Выполняет формирование сообытия данных ответа для внутренней дополнительной обработки.
        /// </summary>
        /// <param name="data">Данные для обработки ответа.</param>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;

            // The high nibble of the second reply byte carries the device result code. Nibbles 0
            // and 1 (1 is NETREZ.OK) pass through, and higher ones map to errors; for example 0x63
            // masks to 0x60, which is ERRCMD.
            if (data.ResponseData[1] >> 4 > 1)   //NETREZ
            {
                // A nibble from 0xB0 upward matches no case, so Error keeps its earlier value, but
                // the reply is still abandoned by the return below.
                switch ((NETREZ)(byte)(data.ResponseData[1] & 0xF0))
                {
                    case NETREZ.WAIT:   //while executing a command
                        data.Error = ErrorEnum.Response_Arch_WAIT;
                        break;

                    case NETREZ.BUSY:   //whle previous command executing
                        data.Error = ErrorEnum.Response_Arch_BUSY;
                        break;

                    case NETREZ.UCMD:   //command not supported
                        data.Error = ErrorEnum.Response_Arch_UCMD;
                        break;

                    case NETREZ.ERRVAR:
                        data.Error = ErrorEnum.Response_Arch_ERRVAR;
                        break;

                    case NETREZ.ERRCMD:   //command error or wrong execution sequence
                        data.Error = ErrorEnum.Response_Arch_ERRCMD;
                        break;

                    case NETREZ.ERRARG:   //wrong arguments in command parameters
                        data.Error = ErrorEnum.Response_Arch_ERRARG;
                        break;

                    case NETREZ.ERRBSIZE:   //size(length) is not equal to xLen
                        data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                        break;

                    case NETREZ.ERRBADDR:   //no physical memory to operate
                        data.Error = ErrorEnum.Response_Arch_ERRBADDR;
                        break;

                    case NETREZ.ERRPWD:   //incorrect parameters settings password or device locked
                        data.Error = ErrorEnum.Response_Arch_ERRPWD;
                        break;
                }

                return;
            }

            // Archive replies produce a list of strings joined into framed text, while other
            // formats produce one framed value.
            if (data.EquipTask.ReqParam.Format == 65)
            {
                value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                value = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // Any error other than InvalidResponseData stops here without storing a value;
            // InvalidResponseData is turned into Ok below.
            if ((data.Error != ErrorEnum.InvalidResponseData && data.Error != ErrorEnum.Ok))
            {
                return;
            }

            // The result is filed under the task's RowKey with the parsed text as its value.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Выполняет присваивание значения параметра из ответа.
        /// </summary>
        /// <param name="data">Данные для обработки ответа.</param>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;

            // For writes the reply carries nothing to decode, so the value that was sent is echoed
            // back.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }

            // Function 1 follows the same staged block read as GetArchiveStructure: length first,
            // then 512-byte pieces gathered into FullRequiredRecordArray.
            if (data.EquipTask.ReqParam.FunctionNumber == 1) {
                if (data.EquipTask.Stage == 0)
                {
                    var tag = new MicontTagInfo();
                    // The total length is four bytes at reply offset 4; a missing or non-positive
                    // length stops the read with Response_ArchiveRecordLength.
                    if (!HasRange(data.ResponseData, 4, 4))
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return string.Empty;
                    }
                    var lenBytesBuffer = new byte[4];
                    Array.Copy(data.ResponseData, 4, lenBytesBuffer, 0, 4);
                    tag.FullRecordLength = BitConverter.ToInt32(lenBytesBuffer, 0);
                    if (tag.FullRecordLength <= 0)
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return string.Empty;
                    }
                    // Segment count is the length divided by 512, rounded up: 512 bytes give 1
                    // segment and 513 bytes give 2.
                    tag.RecordSegmentsCount = (int)Math.Ceiling(tag.FullRecordLength / 512.0);
                    tag.FullRequiredRecordArray = new byte[tag.FullRecordLength];

                    data.EquipTask.Tag = tag;
                    data.EquipTask.Stage++;

                    // The next frame is built immediately with Stage 1 on the new tag; the empty
                    // string returned here is not a value but a sign that another exchange
                    // follows.
                    OnProcessRequest(data);

                    return string.Empty;
                }
                // From stage 1 on, the tag stored during stage 0 is reused and cast directly.
                var recordTag = ((MicontTagInfo)data.EquipTask.Tag);

                // Each piece reply holds its byte count at offset 4 and its payload from offset
                // 10. Both the reply and the target slot in FullRequiredRecordArray are
                // range-checked before copying.
                if (!HasRange(data.ResponseData, 4, 2))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return string.Empty;
                }
                var recordLenBuffer = new byte[2];
                Array.Copy(data.ResponseData, 4, recordLenBuffer, 0, 2);
                var recordLen = BitConverter.ToUInt16(recordLenBuffer, 0);

                // The piece is placed at 512 times its index, which matches the offset sent in the
                // request.
                var offset = recordTag.RecordSegmentIndex * 512;

                if (!HasRange(data.ResponseData, 10, recordLen) || !HasRange(recordTag.FullRequiredRecordArray, offset, recordLen))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return string.Empty;
                }
                var recordBuffer = new byte[recordLen];
                Array.Copy(data.ResponseData, 10, recordBuffer, 0, recordLen);

                // Если считали не все полностью, то можно считывать дальше
                if (recordTag.RecordSegmentIndex < recordTag.RecordSegmentsCount - 1) {
                    Array.Copy(recordBuffer, 0, recordTag.FullRequiredRecordArray, offset, recordBuffer.Length);
                    recordTag.RecordSegmentIndex++;
                    // Запрос на следующую часть запроса
                    data.EquipTask.Stage = 1;
                    OnProcessRequest(data);
                    return string.Empty;
                }

                // Запись записей завершена
                Array.Copy(recordBuffer, 0, recordTag.FullRequiredRecordArray, offset, recordBuffer.Length);

                // Преобразование для дат
                if (data.EquipTask.ReqParam.Format == 100)
                {
                    // The assembled block is decoded with the same seven-byte layout the write
                    // path sends: second, minute, hour, day, month, then a little-endian year at
                    // bytes 5 and 6.
                    if (recordTag.FullRequiredRecordArray.Length < 7)
                    {
                        data.Error = ErrorEnum.Response_GetDateTime_Error;
                        return string.Empty;
                    }
                    var second = recordTag.FullRequiredRecordArray[0];
                    var minute = recordTag.FullRequiredRecordArray[1];
                    var hour = recordTag.FullRequiredRecordArray[2];
                    var day = recordTag.FullRequiredRecordArray[3];
                    var month = recordTag.FullRequiredRecordArray[4];
                    var year = BitConverter.ToUInt16(recordTag.FullRequiredRecordArray, 5);
                    try
                    {
                        // The DateTime constructor throws on impossible fields such as month 13.
                        // The catch records the error, and OnProcessResponse then drops the value.
                        value = new DateTime(year, month, day, hour, minute, second);
                    }
                    catch
                    {
                        data.Error = ErrorEnum.Response_GetDateTime_Error;
                    }
                } else
                {
                    // A missing RawDataOffset means the value starts at byte 0 of the assembled
                    // block.
                    var offset1 = (data.EquipTask.ReqParam.RawDataOffset.HasValue) ? data.EquipTask.ReqParam.RawDataOffset.Value : 0;
                    var typeCode1 = (TypeCode)(data.EquipTask.ReqParam.DataType);

                    int length1 = 0;
                    // A RawDataSize of zero falls back to the size of the DataType type code;
                    // otherwise exactly RawDataSize bytes are decoded.
                    if (data.EquipTask.ReqParam.RawDataSize == 0)
                    {
                        length1 = VspCommonHelper.GetDataSizeByTypeCode(typeCode1);
                    }
                    else
                    {
                        length1 = data.EquipTask.ReqParam.RawDataSize;
                    }

                    // The offset and length must fit inside the assembled block, so an offset of
                    // 10 with length 4 needs at least 14 bytes.
                    if (!HasRange(recordTag.FullRequiredRecordArray, offset1, length1))
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return string.Empty;
                    }
                    var dataArray1 = new byte[length1];
                    Array.Copy(recordTag.FullRequiredRecordArray, offset1, dataArray1, 0, length1);

                    value = VspCommonHelper.GetRawDataValue(dataArray1, 0, typeCode1);
                }
            }
            else
            if (data.EquipTask.ReqParam.FunctionNumber == 2)
            {
                // String parameters have their own layout in GetStringParam; TypeCode.Empty leaves
                // value null and goes straight to unit formatting.
                var typeCode = (TypeCode)(data.EquipTask.ReqParam.DataType);
                if (typeCode == TypeCode.String)
                {
                    value = GetStringParam(data);
                }
                else
                    if (typeCode != TypeCode.Empty)
                {
                    // Function 2 replies keep a two-byte payload length at offset 4 but start the
                    // payload at offset 6, unlike the offset 10 of segmented replies.
                    if (!HasRange(data.ResponseData, 4, 2))
                    {
                        data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                        return string.Empty;
                    }
                    var lengthBuffer = new byte[2];
                    Array.Copy(data.ResponseData, 4, lengthBuffer, 0, 2);
                    var length = BitConverter.ToUInt16(lengthBuffer, 0);

                    if (!HasRange(data.ResponseData, 6, length))
                    {
                        data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                        return string.Empty;
                    }
                    var dataBuffer = new byte[length];
                    Array.Copy(data.ResponseData, 6, dataBuffer, 0, length);

                    // Параметр преобразуется в дату
                    if (data.EquipTask.ReqParam.Format == 100)
                    {
                        // Format 100 needs the full seven date bytes; a shorter payload is
                        // reported as a date error instead of an index failure.
                        if (dataBuffer.Length < 7)
                        {
                            data.Error = ErrorEnum.Response_GetDateTime_Error;
                            return string.Empty;
                        }
                        var second = dataBuffer[0];
                        var minute = dataBuffer[1];
                        var hour = dataBuffer[2];
                        var day = dataBuffer[3];
                        var month = dataBuffer[4];
                        var year = BitConverter.ToUInt16(dataBuffer, 5);
                        try
                        {
                            value = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch
                        {
                            data.Error = ErrorEnum.Response_GetDateTime_Error;
                        }
                    }
                    else
                    {
                        // Обычный параметр
                        var offset = (data.EquipTask.ReqParam.RawDataOffset.HasValue) ? data.EquipTask.ReqParam.RawDataOffset.Value : 0;

                        // Here the byte count always comes from the type code, and RawDataSize is
                        // not consulted.
                        int length1 = VspCommonHelper.GetDataSizeByTypeCode(typeCode);

                        if (!HasRange(dataBuffer, offset, length1))
                        {
                            data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                            return string.Empty;
                        }
                        var dataArray1 = new byte[length1];
                        Array.Copy(dataBuffer, offset, dataArray1, 0, length1);

                        // The extracted bytes go through ParseParam, which may return null
                        // depending on the channel's unit setting.
                        value = ParseParam(data, dataArray1, typeCode);
                    }
                }
            }

            // Every non-write result must have a measure unit. Without one the value is dropped
            // and InvalidRequestMeasureUnit is reported.
            var measureUnitInfo = GetMeasureUnitInfo(data);

            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.InvalidRequestMeasureUnit;
                return string.Empty;
            }

            // The result is the value text and the unit text separated by a tab character.
            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }

        /// <summary>
        /// Decides whether a decoded value is reported for formats 301 to 305, based on the channel
        /// setting "UnitCode" plus channel number in the equipment settings. Settings 1 to 4 and
        /// setting 5 admit opposite measure units, and setting 0 admits none. Any setting outside
        /// "0" to "5" leaves the value null, as does a measure unit that no branch checks.
        /// </summary>
        private object ParseParam(ProcessResponseData data, byte[] valueBuffer, TypeCode dataTypeCode)
        {
            object value = null;

            if (data.EquipTask.ReqParam.Format == FORMAT_GI) // -Выбор формата параметров уч. точек
            {
                // Under format 301, ImpulseCount values are kept only for settings 1 to 4, and
                // FlowRate values only for setting 5.
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.ImpulseCount) // Кол-во импульсов
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = null;
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
                else
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.FlowRate) // Расход
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = null;
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
            }
            else
            if (data.EquipTask.ReqParam.Format == FORMAT_QI) // -Выбор формата параметров уч. точек
            {
                // Under format 302, GCalHour follows the settings 1 to 4 rule, while every other
                // measure unit follows the setting 5 rule in the else branch.
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.GCalHour) // Теплосодержание часовое тепло
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = null;
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
                else
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = null;
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
            }

            else
            if (data.EquipTask.ReqParam.Format == FORMAT_GN) // -Выбор формата параметров уч. точек/Значения в нормированных
                                                              // единицах измерений при чтении получаем в одинарной точности с плавающей точкой (float)
            {
                // Under format 303, GCal is kept for settings 1 to 4 and Tons for setting 5; other
                // measure units stay null.
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.GCal) // Энергия тепла гКал
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = null;
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
                else
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.Tons) // Расход тонны
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = null;
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
            }
            else
            if (data.EquipTask.ReqParam.Format == FORMAT_QN) // -Выбор формата параметров уч. точек
            {
                // Under format 304, TonsSteamHour is kept for settings 1 to 4, and any other unit
                // only for setting 5.
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.TonsSteamHour)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = null;
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }

                }
                else
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = null;
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
            }
            else
            if (data.EquipTask.ReqParam.Format == FORMAT_QNA) // -Выбор формата параметров уч. точек Арх
            {
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.TonsSteamHour) // Расход пара тонны в час
                {
                    // Format 305 looks up the setting eight channels higher; channel 2 reads
                    // "UnitCode10".
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ChannelNumber + 8).ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = null;
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                    
                }
                else
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)KnownMeasureUnitGroupCodes.Tons) // Расход тонны
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode" + (data.EquipTask.ReqParam.ChannelNumber + 8).ToString()])
                    {
                        case "1": // если 1/2/3/4 (Не импульсы, 2 на сутки, 2 на месяц, 2 всегда)
                        case "2":
                        case "3":
                        case "4":
                            value = null;
                            break;
                        case "5": // если 5 (Сброс в сумматоре)
                            value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
                            break;
                        case "0": // если 0 (Кол-во импульсов)
                            value = null;
                            break;
                    }
                }
            } 
            else
            {
                // Formats outside 301 to 305 are decoded directly, with no dependence on settings.
                value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, dataTypeCode);
            }
            return value;
        }

        /// <summary>
        /// Выполняет разбор ответа запроса с архивными значениями и возвращает список строкового представления архивных значений.
        /// </summary>
        /// <param name="data">Данные для обработки ответа.</param>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            // Drives the archive exchange. It returns the header row when the structure is read,
            // nothing while more requests are pending, one data row on a timestamp match, and a
            // no-data row when the requested time has no record.
            var values = new List<string>();

            if (IsGetArchiveStructure(data))
            {
                values.AddRange(GetArchiveStructure(data));
            }
            else
            {
                // Record parsing needs the tag filled by GetArchiveStructure, which holds record
                // length, record count, column layout and the search indexes.
                if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is MicontTagInfo))
                {
                    data.Error = ErrorEnum.InvalidTag;
                    return values;
                }

                var tag = (MicontTagInfo)data.EquipTask.Tag;

                // Стадия, где считывается первая запись и длина архива
                if (data.EquipTask.Stage == 0)
                {
                    // Stage 0 walks forward from StartRecordIndex until it meets a dated record.
                    // That record's time then sets the first search position.
                    if (!HasRange(data.ResponseData, 4, 2))
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return values;
                    }
                    var receivedBufferLenArray = new byte[2];
                    Array.Copy(data.ResponseData, 4, receivedBufferLenArray, 0, 2);

                    var receivedBufferLen = BitConverter.ToUInt16(receivedBufferLenArray, 0);

                    // The record payload starts at reply offset 10 and has the length given at
                    // offset 4.
                    if (!HasRange(data.ResponseData, 10, receivedBufferLen))
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return values;
                    }
                    var receivedBuffer = new byte[receivedBufferLen];
                    Array.Copy(data.ResponseData, 10, receivedBuffer, 0, receivedBufferLen);

                    // A record made only of 0xFF bytes is treated as an empty slot and skipped. An
                    // empty payload also counts as all-0xFF, so a zero-length reply is skipped
                    // too.
                    if (!receivedBuffer.All(val => val == 0xff))
                    {
                        // Получение информации для поиска следующей записи
                        if (receivedBuffer.Length < 16)
                        {
                            data.Error = ErrorEnum.Response_ArchiveRecordLength;
                            return values;
                        }
                        // Bytes 13, 14 and 15 of a record are read as frame and control fields, so
                        // at least 16 bytes are required.
                        var control = receivedBuffer[15];
                        var rolloverFrame = receivedBuffer[13]; // Сумма индексов архивных записей, полностью сохраненных в предыдущих кадрах
                        var rolloverFrameLeft = receivedBuffer[14]; // Индекс последней записи в текущем кадре

                        // Совместимость с протоколом обмена ТВ7. Запрет на работу в режиме совместимости с протоколом обмена ТВ7
                        if ((control & 0b10000000) == 0 || (control & 0b01100000) != 0b01100000)
                        {

                            // Проверка на то, что в кадре запись одна
                            if (rolloverFrame == 0)
                            {

                                // Проверка на то, что запись - это заголовок архива или какая-то запись
                                if (rolloverFrameLeft != 0 && rolloverFrameLeft <= tag.NormalArchiveConfiguration.Count)
                                {
                                    // Bits 6 and 5 of the control byte pick the header layout. For
                                    // values 0x40 and 0x60 no case runs, and StartRecordDateTime
                                    // keeps whatever it held before.
                                    switch (receivedBuffer[15] & 0b01100000)
                                    {
                                        // Форматный байт 0. Заголовок стандартный
                                        case 0b00000000:
                                            if (!GetDateTimeFromStandardHeader(receivedBuffer, out tag.StartRecordDateTime))
                                            {
                                                data.Error = ErrorEnum.Response_GetDateTime_Error;
                                                return values;
                                            }
                                            break;

                                        // Форматный байт 1, Расширенный заголовок для режимных архивов.
                                        case 0b00100000:
                                            if (!GetDateTimeFromExtendedHeader(receivedBuffer, out tag.StartRecordDateTime))
                                            {
                                                data.Error = ErrorEnum.Response_GetDateTime_Error;
                                                return values;
                                            }
                                            break;
                                    }

                                    // Если время не в пределах архива - возвращает ошибку
                                    if (tag.StartRecordDateTime < ArchiveTimeStamp.MinTimeValue || tag.StartRecordDateTime > ArchiveTimeStamp.MaxTimeValue)
                                    {
                                        data.Error = ErrorEnum.DateOutOfRangeValue;
                                        return values;
                                    }

                                    var earliestTagTime = new ArchiveTimeStamp(data.EquipTask.Span, tag.StartRecordDateTime);
                                    // Необходимо запрашивать запись с индексом равным разнице между пришедшей и необходимой записью
                                    var difference = (short)GetDifferenceBetweenMicontArchiveRecords(earliestTagTime, data.EquipTask.TimeStampRow);
                                    tag.SearchRecordIndex = GetDisplacedIndexByOffset(data, difference);

                                    // Переход к следующей стадии запроса архива
                                    data.EquipTask.Tag = tag;
                                    // Stage 1 makes the next frame read SearchRecordIndex rather
                                    // than StartRecordIndex.
                                    data.EquipTask.Stage++;
                                    OnProcessRequest(data);
                                    return values;
                                }

                                // Если запись - заголовок архива
                                tag.StartRecordIndex++;
                                data.EquipTask.Tag = tag;

                                OnProcessRequest(data);
                                return values;
                            }

                            // Если в кадре несколько записей
                            tag.StartRecordIndex++;
                            data.EquipTask.Tag = tag;
                            OnProcessRequest(data);
                            return values;
                        }

                        tag.StartRecordIndex++;
                        data.EquipTask.Tag = tag;

                        OnProcessRequest(data);
                        return values;
                    } else
                    // Если пришедшая запись архива состоит из 0xFF
                    {
                        tag.StartRecordIndex++;
                        data.EquipTask.Tag = tag;

                        OnProcessRequest(data);
                        return values;
                    }
                }

                // Стадия, где происходит поиск нужной записи

                if (!HasRange(data.ResponseData, 4, 2))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
                var receivedBufferLenArray2 = new byte[2];
                Array.Copy(data.ResponseData, 4, receivedBufferLenArray2, 0, 2);

                var receivedBufferLen2 = BitConverter.ToUInt16(receivedBufferLenArray2, 0);

                if (!HasRange(data.ResponseData, 10, receivedBufferLen2))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
                var receivedBuffer2 = new byte[receivedBufferLen2];
                Array.Copy(data.ResponseData, 10, receivedBuffer2, 0, receivedBufferLen2);

                if (!receivedBuffer2.All(val => val == 0xff))
                {
                    // Получение информации для поиска следующей записи
                    if (receivedBuffer2.Length < 16)
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordLength;
                        return values;
                    }
                    var control = receivedBuffer2[15];
                    var rolloverFrame = receivedBuffer2[13];
                    var rolloverFrameLeft = receivedBuffer2[14];
                    // The requested time stays fixed for this row, while tag.ReceivedDateStamp
                    // remembers the last dated record seen during the search.
                    var currentDateStamp = data.EquipTask.TimeStampRow;

                    // Совместимость с протоколом обмена ТВ7. Запрет на работу в режиме совместимости с протоколом обмена ТВ7
                    if ((control & 0b10000000) == 0 || (control & 0b01100000) != 0b01100000)
                    {

                        // Проверка на то, что в кадре запись одна
                        if (rolloverFrame == 0)
                        {

                            // Проверка на то, что запись - это заголовок архива или какая-то запись
                            if (rolloverFrameLeft != 0 && rolloverFrameLeft <= tag.NormalArchiveConfiguration.Count)
                            {
                                // Определение времени записи
                                var receivedDate = ArchiveTimeStamp.MinTimeValue;
                                // Same header decoding as stage 0. If neither case runs,
                                // receivedDate stays at the archive minimum time.
                                switch (receivedBuffer2[15] & 0b01100000)
                                {
                                    case 0b00000000:
                                        if (!GetDateTimeFromStandardHeader(receivedBuffer2, out receivedDate))
                                        {
                                            data.Error = ErrorEnum.Response_GetDateTime_Error;
                                            return values;
                                        }
                                        break;

                                    case 0b00100000:
                                        if (!GetDateTimeFromExtendedHeader(receivedBuffer2, out receivedDate))
                                        {
                                            data.Error = ErrorEnum.Response_GetDateTime_Error;
                                            return values;
                                        }
                                        break;
                                }

                                var receivedDateStamp = new ArchiveTimeStamp(data.EquipTask.Span, receivedDate);

                                // Проверка на то, что время получаемой записи больше, чем запрошенное
                                var archiveDateCompare = receivedDateStamp > currentDateStamp;
                                // A record newer than requested means the search has gone too far,
                                // so the index steps back one record.
                                if (archiveDateCompare)
                                {
                                    // Проверка на разницу ближайшей записи
                                    var difference = ArchiveTimeStamp.GetDifferenceAbs(receivedDateStamp, tag.ReceivedDateStamp);

                                    // A zero difference from the previous record means the same
                                    // time was seen again, so the search only steps back and asks
                                    // again without producing a row.
                                    if (difference == 0)
                                    {
                                        tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);
                                        data.EquipTask.Tag = tag;
                                        OnProcessRequest(data);
                                        return values;
                                    }

                                    // Otherwise the previous record was older and this one newer,
                                    // so nothing exists for the requested time. A no-data row is
                                    // returned under the row time moved to contract start and
                                    // back.
                                    tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);
                                    tag.ReceivedDateStamp = new ArchiveTimeStamp(data.EquipTask.Span, receivedDate);
                                    data.EquipTask.Tag = tag;

                                    // Установка времени записи в зависимости от договорного времени
                                    var contractStartDataStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(
                                        new ArchiveTimeStamp(data.EquipTask.Span,
                                            data.EquipTask.RowKey.GetTime()));

                                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                        contractStartDataStamp));
                                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                        contractStartDataStamp));
                                }

                                // Если время пришедшей записи совпадает с требуемым, то парсинг архива
                                if (ArchiveTimeStamp.GetDifferenceAbs(currentDateStamp, receivedDateStamp) == 0)
                                {
                                    // On an exact match the index still steps back, ready for the
                                    // next row, and the row gets the record time followed by one
                                    // text value per normal column.
                                    tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);
                                    tag.ReceivedDateStamp = new ArchiveTimeStamp(data.EquipTask.Span, receivedDate);
                                    data.EquipTask.Tag = tag;
                                    // The time text uses the Russian culture in the day.month.year
                                    // hours:minutes:seconds pattern.
                                    values.Add(receivedDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                                    values.AddRange(ParseArchive(data, receivedBuffer2));

                                    data.TableKey = new TableKey(receivedDate);
                                }
                                else
                                {
                                    // An older record means the target is further on, so the index
                                    // moves forward with wrap-around and the search continues.
                                    tag.SearchRecordIndex = IndexIncrement(data, tag.SearchRecordIndex);
                                    tag.ReceivedDateStamp = new ArchiveTimeStamp(data.EquipTask.Span, receivedDate);
                                    data.EquipTask.Tag = tag;

                                    OnProcessRequest(data);
                                    return values;
                                }

                            }
                            else
                            {
                                // Если получен конец архива
                                if (data.EquipTask.ArchiveRange.TimeEnd == currentDateStamp)
                                {
                                    tag.SearchRecordIndex = IndexIncrement(data, tag.SearchRecordIndex);

                                    data.EquipTask.Tag = tag;
                                    OnProcessRequest(data);

                                    return values;
                                }

                                // Когда предыдущая запись меньше, чем нужная, и текущая запись является заголовком архива
                                if (tag.ReceivedDateStamp.Time != DateTime.MinValue && tag != null &&
                                    tag.ReceivedDateStamp < currentDateStamp)
                                {
                                    tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                                    data.EquipTask.Tag = tag;

                                    // Установка времени записи в зависимости от договорного времени
                                    var contractStartDataStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(
                                        new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));

                                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                        contractStartDataStamp));
                                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                        contractStartDataStamp));
                                }

                                // Otherwise the search steps back past the header and asks again.
                                tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                                data.EquipTask.Tag = tag;
                                OnProcessRequest(data);
                                return values;
                            }
                        }
                        else
                        {
                            // Если получен конец архива
                            if (data.EquipTask.ArchiveRange.TimeEnd == currentDateStamp)
                            {
                                tag.SearchRecordIndex = IndexIncrement(data, tag.SearchRecordIndex);

                                data.EquipTask.Tag = tag;
                                OnProcessRequest(data);

                                return values;
                            }

                            // Когда предыдущая запись меньше, чем нужная, и текущая запись является заголовком архива
                            if (tag.ReceivedDateStamp.Time != DateTime.MinValue && tag != null &&
                                tag.ReceivedDateStamp < currentDateStamp)
                            {
                                tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                                data.EquipTask.Tag = tag;

                                // Установка времени записи в зависимости от договорного времени
                                var contractStartDataStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(
                                    new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));

                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                    contractStartDataStamp));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                    contractStartDataStamp));
                            }

                            tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                            data.EquipTask.Tag = tag;
                            OnProcessRequest(data);
                            return values;
                        }
                    }
                    else
                    {
                        // Если получен конец архива
                        if (data.EquipTask.ArchiveRange.TimeEnd == currentDateStamp)
                        {
                            tag.SearchRecordIndex = IndexIncrement(data, tag.SearchRecordIndex);

                            data.EquipTask.Tag = tag;
                            OnProcessRequest(data);

                            return values;
                        }

                        // Когда предыдущая запись меньше, чем нужная, и текущая запись является заголовком архива
                        if (tag.ReceivedDateStamp.Time != DateTime.MinValue && tag != null &&
                            tag.ReceivedDateStamp < currentDateStamp)
                        {
                            tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                            data.EquipTask.Tag = tag;

                            // Установка времени записи в зависимости от договорного времени
                            var contractStartDataStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(
                                new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));

                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                contractStartDataStamp));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                contractStartDataStamp));
                        }

                        tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                        data.EquipTask.Tag = tag;
                        OnProcessRequest(data);
                        return values;
                    }

                }

                // На случай, когда последняя запись архива - FF, а не дата
                tag.SearchRecordIndex = IndexDecrement(data, tag.SearchRecordIndex);

                data.EquipTask.Tag = tag;

                // Установка времени записи в зависимости от договорного времени
                var contractStartDataStamp1 = data.EquipTask.TableContractTime.ArchiveToContractStart(
                    new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));

                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                    contractStartDataStamp1));
                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                    contractStartDataStamp1));
            }

            return values;
        }

        /// <summary>
        /// Maps a period offset from StartRecordIndex onto the cyclic record range from
        /// StartRecordIndex to ArchiveRecordsCount - 1. With start 10 and count 100, offset 30
        /// gives 40, offset 95 is clamped to 99, offset -20 wraps to 90 and offset -5 falls back to
        /// 10.
        /// </summary>
        public ushort GetDisplacedIndexByOffset(ProcessResponseData data, short offset) {
            var tag = (MicontTagInfo)data.EquipTask.Tag;
            ushort resultIndex;
            // The sum is kept as short so negative offsets stay negative for the wrap test.
            var sum = (short)(tag.StartRecordIndex + offset);
            if (sum >= tag.ArchiveRecordsCount) {
                resultIndex = (ushort)(tag.ArchiveRecordsCount - 1);
            } else if (sum >= tag.StartRecordIndex && sum < tag.ArchiveRecordsCount) {
                resultIndex = (ushort)sum;
            }
            else if (sum + tag.ArchiveRecordsCount >= tag.StartRecordIndex && sum + tag.ArchiveRecordsCount < tag.ArchiveRecordsCount) {
                resultIndex = (ushort)(sum + tag.ArchiveRecordsCount);
            }
            else {
                resultIndex = tag.StartRecordIndex;
            }

            return resultIndex;
        }

        /// <summary>
        /// Уменьшение индекса с проверкой достижения максимального значения индекса
        /// </summary>
        /// <param name="index">Текущий индекс</param>
        /// <returns>Декрементированный индекс</returns>
        public ushort IndexDecrement(ProcessResponseData data, ushort index) {
            // Indexes cycle within the range from StartRecordIndex to ArchiveRecordsCount - 1.
            // With start 10 and count 100, 11 becomes 10 and 10 wraps to 99.
            var tag = (MicontTagInfo)data.EquipTask.Tag;
            if (index != 0 && index > tag.StartRecordIndex) {
                index--;
            }
            else {
                index = (ushort)(tag.ArchiveRecordsCount - 1);
            }

            return index;
        }

        /// <summary>
        /// Mirror of IndexDecrement: with start 10 and count 100, 42 becomes 43 and 99 wraps to 10.
        /// </summary>
        public ushort IndexIncrement(ProcessResponseData data, ushort index) {
            var tag = (MicontTagInfo)data.EquipTask.Tag;
            index++;
            if (index > (ushort)(tag.ArchiveRecordsCount - 1)) {
                index = tag.StartRecordIndex;
            }

            return index;
        }

        /// <summary>
        /// Reads the archive structure block at 0x0B00 in stages. Stage 0 learns the block length,
        /// each later stage stores one 512-byte piece, and the finished block yields record length,
        /// record count and column descriptions. It then resets Stage to 0 so the following archive
        /// request starts the record walk.
        /// </summary>
        private IEnumerable<string> GetArchiveStructure(ProcessResponseData data) {
            var values = new List<string>();

            // Если это самый первый запрос на получение архива
            if (data.EquipTask.Stage == 0)
            {

                // Сюда сохранится вся полученная информация
                var tag = new MicontTagInfo();

                // Получение полной длины
                if (!HasRange(data.ResponseData, 4, 4))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
                var lenBytesBuffer = new byte[4];
                Array.Copy(data.ResponseData, 4, lenBytesBuffer, 0, 4);
                tag.FullRecordLength = BitConverter.ToInt32(lenBytesBuffer, 0);
                if (tag.FullRecordLength <= 0)
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
                
                // Формирование списка сегментов, которые нужно получить
                tag.RecordSegmentsCount = (int) Math.Ceiling(tag.FullRecordLength / 512.0);
                tag.FullRequiredRecordArray = new byte[tag.FullRecordLength];
                
                data.EquipTask.Tag = tag;

                data.EquipTask.Stage++;

                OnProcessRequest(data);

                return values;
            }
            var recordTag = ((MicontTagInfo)data.EquipTask.Tag);

            // Each piece reply gives its byte count at offset 4 and its data from offset 10, both
            // checked against the reply and the target array.
            if (!HasRange(data.ResponseData, 4, 2))
            {
                data.Error = ErrorEnum.Response_ArchiveRecordLength;
                return values;
            }
            var recordLenBuffer = new byte[2];
            Array.Copy(data.ResponseData, 4, recordLenBuffer, 0, 2);
            var recordLen = BitConverter.ToUInt16(recordLenBuffer, 0);

            var offset = recordTag.RecordSegmentIndex * 512;

            if (!HasRange(data.ResponseData, 10, recordLen) || !HasRange(recordTag.FullRequiredRecordArray, offset, recordLen))
            {
                data.Error = ErrorEnum.Response_ArchiveRecordLength;
                return values;
            }
            var recordBuffer = new byte[recordLen];
            Array.Copy(data.ResponseData, 10, recordBuffer, 0, recordLen);

            // Если нужно считать записи, начиная с нуля
            if (recordTag.RecordSegmentIndex == 0) {

                // Проверка на то, что указанная в записи длина - число, кратное 512
                if (recordBuffer.Length >= 12 && BitConverter.ToUInt16(recordBuffer, 10) >= 512 && BitConverter.ToUInt16(recordBuffer, 10) % 512 == 0) {
                    if (BitConverter.ToUInt16(recordBuffer, 0) == 19777) {
                        Array.Copy(recordBuffer, 0, recordTag.FullRequiredRecordArray, offset, recordBuffer.Length);
                        recordTag.RecordSegmentIndex++;

                        data.EquipTask.Tag = recordTag;

                        // Запрос на следующую часть запроса
                        data.EquipTask.Stage = 1;
                        OnProcessRequest(data);

                        return values;
                    } else
                    {
                        data.Error = ErrorEnum.Response_ArchiveRecordStart;
                        return values;
                    }
                }
                else {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
            } else

            // Если считаны не все записи
            if (recordTag.RecordSegmentIndex < recordTag.RecordSegmentsCount - 1) {
                Array.Copy(recordBuffer, 0, recordTag.FullRequiredRecordArray, offset, recordBuffer.Length);
                recordTag.RecordSegmentIndex++;

                data.EquipTask.Tag = recordTag;

                // Запрос на следующую часть запроса
                data.EquipTask.Stage = 1;
                OnProcessRequest(data);

                return values;
            }

            // Запись записей завершена
            Array.Copy(recordBuffer, 0, recordTag.FullRequiredRecordArray, offset, recordBuffer.Length);

            // Определение длины одной записи и количества записей в архиве
            if (recordTag.FullRequiredRecordArray.Length < 371)
            {
                data.Error = ErrorEnum.Response_ArchiveRecordLength;
                return values;
            }
            // Record length (word at byte 6) and record count (word at byte 8) drive the offset
            // arithmetic in FillRequestArchive and the wrap limits in the index helpers.
            recordTag.ArchiveRecordLength = BitConverter.ToUInt16(recordTag.FullRequiredRecordArray, 6);
            recordTag.ArchiveRecordsCount = BitConverter.ToUInt16(recordTag.FullRequiredRecordArray, 8);

            // Определение структуры архива в соответствии с руководством программиста

            var varTypesCount = recordTag.FullRequiredRecordArray[370];  // varty в FullRequiredRecordArray, который имеет тип PreArchiveHeader
            var includedVarTypesCount = recordTag.FullRequiredRecordArray[369];

            // Each column description is 8 bytes, starting at byte 371, and there are as many as
            // the two counts at bytes 369 and 370 added together; 3 and 2 give 5 entries covering
            // bytes 371 to 410.
            var allNamesArray = new byte[(varTypesCount + includedVarTypesCount) * 8];
            if (!HasRange(recordTag.FullRequiredRecordArray, 371, allNamesArray.Length))
            {
                data.Error = ErrorEnum.Response_ArchiveRecordLength;
                return values;
            }
            Array.Copy(recordTag.FullRequiredRecordArray, 371, allNamesArray, 0, allNamesArray.Length);
            var rawByteList = new List<byte>[varTypesCount + includedVarTypesCount];
            for (var i = 0; i < varTypesCount + includedVarTypesCount; i++) {
                rawByteList[i] = allNamesArray.Skip(i * 8).Take(8).ToList();
            }

            foreach (var singleName in rawByteList)
            {
                // The column name is bytes 1 to 5 of the entry decoded with code page 866, with
                // NUL characters removed and spaces trimmed.
                var name = Encoding.GetEncoding(866).GetString(singleName.ToArray(), 1, 5).Replace("\0", "").Trim();
                // Bit 0 of byte 7 selects the value type, bit 7 of byte 7 clear marks the column
                // as part of the normal archive, and bit 0 of byte 6 sets the duplicate flag.
                var type = (MicontVarType) ((singleName[7] & 0b00000001) == 0 ? 0 : 1);
                var isReadFromNormalArchive = (singleName[7] & 0b10000000) == 0;
                var isDuplicateTag = (singleName[6] & 0b00000001) == 1;
                recordTag.FullArchiveConfiguration.Add((name, type, isReadFromNormalArchive, isDuplicateTag));
            }

            // Отбор записей нормального архива
            recordTag.NormalArchiveConfiguration = recordTag.FullArchiveConfiguration.Where(name => name.isReadFromNormalArchive).ToList();
            // Only entries with isReadFromNormalArchive set are kept. Their order fixes the column order
            // that ParseArchive uses.
            data.EquipTask.Tag = recordTag;

            // Тут возврат к предыдущей фазе
            data.EquipTask.Stage = 0;

            // The returned header row is "Time" followed by the normal column names, matching the
            // order of values in data rows.
            values.Add("Time");
            values.AddRange(recordTag.NormalArchiveConfiguration.Select(name => name.name).ToList());
            return values;
        }

        /// <summary>
        /// Выполняет разбор ответа запроса с архивными значениями 
        /// и возвращает список строкового представления архивных значений в соотвествии с конфигурацией архива устройства.
        /// </summary>
        /// <param name="data">Данные для обработки ответа.</param>
        /// <param name="receivedBuffer">Буфер полученных архивных значений.</param>
        protected IEnumerable<string> ParseArchive(ProcessResponseData data, byte[] receivedBuffer)
        {
            // Each normal archive column takes four bytes, placed one after another from record
            // byte 16 onward.
            var values = new List<string>();

            object value = null;
            foreach (var (item, index) in ((MicontTagInfo)data.EquipTask.Tag).NormalArchiveConfiguration.Select(
                (item, index) => (item, index)))
            {
                // Column index 2 is read from bytes 24 to 27. A record too short for a column ends
                // parsing with an error, and only the values read so far are returned.
                var loc = 16 + index * 4;
                if (!HasRange(receivedBuffer, loc, 4))
                {
                    data.Error = ErrorEnum.Response_ArchiveRecordLength;
                    return values;
                }
                // Float and UInt32 columns are decoded with BitConverter; any other type gives an
                // empty cell so the columns stay aligned.
                switch (item.type)
                {
                    case MicontVarType.Float:
                        value = BitConverter.ToSingle(receivedBuffer, loc);
                        break;
                    case MicontVarType.UInt32:
                        value = BitConverter.ToUInt32(receivedBuffer, loc);
                        break;
                    default:
                        value = string.Empty;
                        break;
                }
                values.Add(ConvertDataValueToStrValue(value, true));
            }

            return values;
        }

        /// <summary>
        /// Получить дату записи из ответа
        /// </summary>
        /// <param name="receivedBuffer">Полученный буфер</param>
        /// <param name="dateTimeValue">DateTime зачение</param>
        private bool GetDateTimeFromSearch(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            // Layout read here: year as a word at bytes 2 and 3, then month, day, hour, minute and
            // second in bytes 4 to 8. A short buffer or an impossible date returns false with
            // DateTime.MinValue.
            try
            {
                var year = BitConverter.ToUInt16(receivedBuffer, 2);
                var month = receivedBuffer[4];
                var day = receivedBuffer[5];
                var hour = receivedBuffer[6];
                var minute = receivedBuffer[7];
                var second = receivedBuffer[8];

                dateTimeValue = new DateTime(year, month, day, hour, minute, second);
                return true;
            }
            catch
            {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Получить дату записи из ответа
        /// </summary>
        /// <param name="receivedBuffer">Полученный буфер</param>
        /// <param name="dateTimeValue">DateTime зачение</param>
        private bool GetDateTimeFromStandardHeader(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            try
            {
                // The standard header starts with the year word at bytes 0 and 1, followed by
                // month, day, hour, minute and second bytes.
                var year = BitConverter.ToUInt16(receivedBuffer, 0);
                var month = receivedBuffer[2];
                var day = receivedBuffer[3];
                var hour = receivedBuffer[4];
                var minute = receivedBuffer[5];
                var second = receivedBuffer[6];
                // Reading the flags word also requires the buffer to reach byte 8; a shorter
                // buffer throws and the method returns false.
                var flags = BitConverter.ToUInt16(receivedBuffer, 7);

                dateTimeValue = new DateTime(year, month, day, hour, minute, second);
                return true;
            }
            catch
            {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }

        private bool GetDateTimeFromExtendedHeader(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            try
            {
                // Fields are packed into three little-endian words. Word 0 holds a 4-bit field and
                // a 12-bit field, word 1 holds 6-, 5- and 5-bit fields, and word 2 holds 10- and
                // 6-bit fields; for example, word 0 equal to 0x1234 gives 4 and 0x123.
                var memBlockAddr = BitConverter.ToUInt16(receivedBuffer, 0) & 0xF;
                var year = (BitConverter.ToUInt16(receivedBuffer, 0) & 0xFFF0) >> 4;
                var second = BitConverter.ToUInt16(receivedBuffer, 2) & 0b0000000000111111;
                var day = (BitConverter.ToUInt16(receivedBuffer, 2) & 0b0000011111000000) >> 6;
                var hour = (BitConverter.ToUInt16(receivedBuffer, 2) & 0b1111100000000000) >> 11;
                var recordTime = BitConverter.ToUInt16(receivedBuffer, 4) & 0b0000001111111111;
                var minute = (BitConverter.ToUInt16(receivedBuffer, 4) & 0b1111110000000000) >> 10;


                // The seven extracted values go to the DateTime constructor in the order written.
                // Any value it rejects throws, and the method returns false with
                // DateTime.MinValue.
                dateTimeValue = new DateTime(year, memBlockAddr, hour, day, second, minute, recordTime);
                return true;
            }
            catch
            {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Выполняет разбор ответа запроса строкового параметра.
        /// </summary>
        /// <param name="data">Данные для обработки ответа.</param>
        private string GetStringParam(ProcessResponseData data)
        {
            // String replies put the payload length at offset 4 and the payload from offset 6,
            // like other function 2 replies.
            if (!HasRange(data.ResponseData, 4, 2))
            {
                data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                return string.Empty;
            }
            var lengthBuffer = new byte[2];
            Array.Copy(data.ResponseData, 4, lengthBuffer, 0, 2);
            var length = BitConverter.ToUInt16(lengthBuffer, 0);

            if (!HasRange(data.ResponseData, 6, length))
            {
                data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                return string.Empty;
            }
            var dataBuffer = new byte[length];
            Array.Copy(data.ResponseData, 6, dataBuffer, 0, length);

            // RawDataOffset defaults to 0. For format 300 it is a record number, and for other
            // formats it is a byte offset.
            var offset = (data.EquipTask.ReqParam.RawDataOffset.HasValue) ? data.EquipTask.ReqParam.RawDataOffset.Value : 0;

            if (data.EquipTask.ReqParam.Format == FORMAT_PASSPORT_SERIAL_NUMBER)
            {
                // Format 300 payloads hold 19-byte text records after one leading byte; offset 2
                // selects bytes 39 to 57.
                const int RECORD_LENGTH = 19;
                const int FIRST_RECORD = 1;

                length = RECORD_LENGTH;

                if (!HasRange(dataBuffer, FIRST_RECORD + offset * RECORD_LENGTH, length))
                {
                    data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                    return string.Empty;
                }
                var dataArray = new byte[length];
                Array.Copy(dataBuffer, FIRST_RECORD + offset * RECORD_LENGTH, dataArray, 0, length);
                // The record is decoded with code page 866, and NUL characters and surrounding
                // spaces are removed.
                var value = Encoding.GetEncoding(866).GetString(dataArray, 0, dataArray.Length).Replace("\0", "").Trim();

                // Only the trailing run matched by the pattern is returned. No match gives an
                // empty string without setting an error.
                var regex = new Regex(@"[\d.\d-\d]+$");
                var regexMatch = regex.Match(value);

                if (regexMatch.Success)
                    return regexMatch.Groups[0].Value;
                return string.Empty;
            }

            // Other string formats take exactly RawDataSize bytes from the offset; a RawDataSize
            // of 0 yields an empty string.
            length = (ushort)data.EquipTask.ReqParam.RawDataSize;
            if (!HasRange(dataBuffer, offset, length))
            {
                data.Error = ErrorEnum.Response_Arch_ERRBSIZE;
                return string.Empty;
            }
            var dataArray1 = new byte[length];
            Array.Copy(dataBuffer, offset, dataArray1, 0, length);
            return Encoding.GetEncoding(866).GetString(dataArray1, 0, dataArray1.Length).Replace("\0", "").Trim();
        }

        /// <summary>
        /// Getting difference in MICONT archive records.
        /// </summary>
        /// <returns>Difference between archive records for MICONT device</returns>
        private int GetDifferenceBetweenMicontArchiveRecords(ArchiveTimeStamp timeStart, ArchiveTimeStamp timeEnd)
        {
            // Both stamps must share one non-empty span, otherwise ArgumentException is thrown.
            // The stage 0 caller builds both with the task's span.
            if (timeStart.Span != timeEnd.Span || timeStart.Span == ArchiveTimeSpan.Empty)
            {
                throw new ArgumentException();
            }
            var difference = 0;
            // A span with zero days, hours, minutes and seconds gives 0 rather than dividing by
            // zero.
            if (timeStart.Span.Days == 0 && timeStart.Span.Hours == 0 && timeStart.Span.Minutes == 0 && timeStart.Span.Seconds == 0)
            {
                return difference;
            }
            // Elapsed seconds divided by the span length in seconds, truncated toward zero. With a
            // 3600-second span, 10:00 to 15:30 gives 5.5, which becomes 5, and the reverse gives
            // -5.
            var differenceSpec = (int)((timeEnd.Time - timeStart.Time).TotalSeconds / (double)(timeStart.Span.Seconds + timeStart.Span.Minutes * 60 + timeStart.Span.Hours * 3600 + timeStart.Span.Days * 24 * 3600));
            difference = differenceSpec;

            return difference;
        }

        /// <summary>
        /// Проверяет, что буфер содержит count байт, начиная с offset.
        /// </summary>
        private static bool HasRange(byte[] buffer, int offset, int count)
        {
            // Compares the remaining length instead of offset + count, which avoids integer
            // overflow. A 16-byte buffer with offset 10 allows a count of 6 but not 7.
            return buffer != null && offset >= 0 && count >= 0 && offset <= buffer.Length && buffer.Length - offset >= count;
        }

        #region enum
        /// <summary>
        /// Result codes carried in the high nibble of the second reply byte. OK is 0x10, and every
        /// code above it is mapped to a Response_Arch error in OnProcessResponse.
        /// </summary>
        private enum NETREZ : byte
        {
            OK = 0x10,
            WAIT = 0x20,
            BUSY = 0x30,
            UCMD = 0x40,
            ERRVAR = 0x50,
            ERRCMD = 0x60,
            ERRARG = 0x70,
            ERRBSIZE = 0x80,
            ERRBADDR = 0x90,
            ERRPWD = 0xa0
        }
        #endregion
    }
}
