/*
 * Extends the Modbus ASCII driver with archive reading through Modbus function 20 (Read File
 * Record), a BCD date-time write, and extra value formats for single parameters. An archive read
 * runs in stages kept in EquipTask.Stage. Stage 0 reads a header record to find the newest
 * record's index and fixes the ring bounds. Stage 1 reads the newest record's date, stage 2 the
 * oldest one's, and stage 3 walks records from a computed index until it meets the requested row.
 * The state shared between stages lives in a FileReadDataTerm stored in EquipTask.Tag, and each
 * response handler advances Stage and calls OnProcessRequest to build the next request. Other
 * function codes go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Ring-buffer state for one archive search. It is kept in EquipTask.Tag between stages, so
    /// changes made through any reference to it carry over to the next request.
    /// </summary>
    public class FileReadDataTerm
    {   
        /// <summary>
        /// Stage 0 sets the index from the header record, and stage 1 sets the date from that
        /// record's timestamp bytes.
        /// </summary>
        public DateTime YoungestRecordDateTime;
        public ushort YoungestRecordIndex;
        
        /// <summary>
        /// The index is the slot after the newest record, wrapping to StartArchiveIndex; stage 2
        /// reads the date from that slot.
        /// </summary>
        public DateTime OldestRecordDateTime;
        public ushort OldestRecordIndex;

        /// <summary>
        /// Inclusive bounds of the record numbers forming the ring, chosen by ParamNumber in stage
        /// 0; stage 2 raises StartArchiveIndex by one for each all-zero oldest record it meets.
        /// </summary>
        public ushort StartArchiveIndex;
        public ushort EndArchiveIndex;
        
        /// <summary>
        /// Number of slots in the ring; every configured case sets it to EndArchiveIndex -
        /// StartArchiveIndex + 1, e.g. 0x2FF - 0x100 + 1 = 0x200.
        /// </summary>
        public int ArchiveSize;

        /// <summary>
        /// Record number read in stage 3. It starts from GetDisplacedIndexByOffset and then moves
        /// one slot at a time with IndexIncrement or IndexDecrement.
        /// </summary>
        public ushort SearchIndex;
        
        public DateTime RequiredArchiveDate;

        /// <summary>
        /// Moves one slot forward, wrapping past the end; with bounds 0x100..0x2FF, 0x2FF becomes
        /// 0x100 and 0x150 becomes 0x151.
        /// </summary>
        public ushort IndexIncrement(ushort index)
        {
            index++;
            if (index > EndArchiveIndex)
                index = StartArchiveIndex;
            return index;
        }

        /// <summary>
        /// Moves one slot back, wrapping below the start; with bounds 0x100..0x2FF, 0x100 becomes
        /// 0x2FF.
        /// </summary>
        public ushort IndexDecrement(ushort index)
        {
            index--;
            if (index < StartArchiveIndex)
                index = EndArchiveIndex;
            return index;
        }
    };
    public class TermModBusASCIIDriver : GallezaModBusASCIIDriver
    {
        #region Контсанты - множители формата преобразования данных

        /// <summary>
        /// Values matched against ReqParam.Format in GetParsedParam to select a device-specific
        /// decoding.
        /// </summary>
        public const Int32 FORMAT_DEVICE_IDENTIFIER = 300,
                           FORMAT_SERIAL_NUMBER_BCD = 301,
                           FORMAT_HIGH_BYTE = 302,
                           FORMAT_LOW_BYTE = 303,
                           FORMAT_SUMMER_TIME = 304,
                           FORMAT_DAY_MONTH_BCD = 305,
                           FORMAT_AVERAGE = 306;

        #endregion

        #region Конструкторы

        public TermModBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        #endregion
        
        /// <summary>
        /// Builds the request frame for function 0x14: address byte, function byte, an optional
        /// body, and two trailing bytes. Any other function code is built by the base class.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 0x14)
            {

                List<byte> request = new List<byte>();
                request.Add(0);
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                // An archive-structure query at stage 0 is sent as function 3 with a fixed
                // register block, although the task's function number stays 0x14.
                if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 0)
                {
                    request[1] = 3; //номер функции НЕ 20, а 3               
                    request.Add(0x80);    //функция запроса структуры архива - всегда значения 80 00 00 04, это установленное правило
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x04);
                }
                else if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)  //если формат = 63 
                {
                    // A false result leaves RequestData unset and reports an archive search error.
                    if (FillRequestReadFile(data, request) == false)
                    {
                        data.Error = ErrorEnum.ARCHIVE_SEARCH;
                        return;
                    }

                }
                request.Add(0);
                request.Add(0); //CRC - затычка
                // Copies the list into RequestData. Without format 0x3F and without a structure
                // query, the frame holds only the address, the function and the two trailing
                // bytes.
                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
            else
                base.OnProcessRequest(data);
        }
        /// <summary>
        /// Заполняет запрос чтению куска файла архива.
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns>true запрос заполнен, false ошибка.</returns>
        bool FillRequestReadFile(ProcessRequestData data, List<byte> request)
        {
            // Function 20 sub-request: byte count 7, reference type 6, file 1, record 8, length
            // 0x18 registers (48 bytes). This header record holds the newest indices that
            // GetArchiveHeadInfo reads.
            if (data.EquipTask.Stage == 0)
            {
                request[1] = 0x14;
                request.Add(0x07);
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x01);
                request.Add(0x00);
                request.Add(0x08);
                request.Add(0x00);
                request.Add(0x18);
            }
            else if(data.EquipTask.Stage == 1)
            {
                // Reads 0x78 registers (240 bytes) starting at the newest record's index,
                // big-endian; the timestamp at byte 228 of that data gives the newest date.
                FileReadDataTerm readParams = (FileReadDataTerm)data.EquipTask.Tag;
                request[1] = 0x14;
                request.Add(0x07);
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x01);
                request.Add((byte)(readParams.YoungestRecordIndex >> 8));
                request.Add((byte)(readParams.YoungestRecordIndex & 0x00ff));
                request.Add(0x00);
                request.Add(0x78);
            }
            else if(data.EquipTask.Stage == 2)
            {
                // Same 240-byte read at the oldest index; stage 2 may repeat it after moving
                // StartArchiveIndex.
                FileReadDataTerm readParams = (FileReadDataTerm)data.EquipTask.Tag;
                request[1] = 0x14;
                request.Add(0x07);
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x01);
                request.Add((byte)(readParams.OldestRecordIndex >> 8));
                request.Add((byte)(readParams.OldestRecordIndex & 0x00ff));
                request.Add(0x00);
                request.Add(0x78);
            }
            else if (data.EquipTask.Stage == 3)
            {
                // Same 240-byte read at SearchIndex; stage 3 repeats it while walking toward the
                // requested time.
                FileReadDataTerm readParams = (FileReadDataTerm)data.EquipTask.Tag;
                request[1] = 0x14;
                request.Add(0x07);
                request.Add(0x06);
                request.Add(0x00);
                request.Add(0x01);
                request.Add((byte)(readParams.SearchIndex >> 8));
                request.Add((byte)(readParams.SearchIndex & 0x00ff));
                request.Add(0x00);
                request.Add(0x78);
            }
            // A stage above 3 adds no sub-request and still reports success.
            return true;
        } 

        /// <summary>
        /// Sets the device clock. Only function 3 with format 123 and Property other than 1 is
        /// accepted; every other write ends with an error and no request.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if(data.EquipTask.ReqParam.FunctionNumber == 0x03 && data.EquipTask.ReqParam.Format == 123 && data.EquipTask.ReqParam.Property != 1)
            {
                //запись даты-времени
                if(data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.FORMAT_IP_ADRESS;
                    return;
                }
                // The buffer size comes from the parameter's RawDataSize. The seven BCD bytes
                // below fill indices 0 to 6.
                Int32 size = data.EquipTask.ReqParam.RawDataSize;
                Byte[] rawData = new Byte[size];               
                DateTime dateWrite;
                if(!DateTime.TryParse(data.EquipTask.ValueWrite, out dateWrite))
                {
                    data.Error = ErrorEnum.CONTROLLER_PARAM;
                    return;
                }
                object val = dateWrite;    

                // Byte order is second, minute, hour, day of week (Sunday = 0 in .NET), day,
                // month, year. The format 123 read in GetParsedParam uses the same layout and
                // skips byte 3.
                rawData[0] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Second);
                rawData[1] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Minute);
                rawData[2] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Hour);
                rawData[3] = (Byte)BitwiseHelper.Dec2Bcd((Int32)dateWrite.DayOfWeek);
                rawData[4] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Day);
                rawData[5] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Month);
                rawData[6] = (Byte)BitwiseHelper.Dec2Bcd(dateWrite.Year);
              
                if (val == null || rawData == null || rawData.Length != size)
                {
                    data.Error = ErrorEnum.CONTROLLER_PARAM;
                    return;
                }

                Byte[] newValData = new Byte[rawData.Length];
                Array.Copy(rawData, 0, newValData, 0, rawData.Length);

                // A value longer than 8 bytes yields an empty request instead of a register write.
                if (newValData.Length > 8)
                    data.RequestData = Enumerable.Empty<Byte>().ToArray();
                else
                    data.RequestData = WriteRegisterRequest(data, newValData);

                data.Error = ErrorEnum.Ok;
            }            
            else
                data.Error = ErrorEnum.FORMAT_MAC_ADDRESS;
        }

        /// <summary>
        /// Maps a record count back from the newest record to a slot in the ring. Example with
        /// bounds 0x100..0x2FF (256..767, size 512): newest 300 and offset 100 give 200, which is
        /// below 256, so the result is 200 + 512 = 712. Any offset of 512 or more returns the
        /// oldest index.
        /// </summary>
        public ushort GetDisplacedIndexByOffset(ProcessResponseData data, short offset)
        {
            FileReadDataTerm readParams = (FileReadDataTerm)data.EquipTask.Tag;
            ushort result;

            // The subtraction is done in int and stored as short, so a result below
            // StartArchiveIndex or below zero stays signed for the wrap checks.
            short displacedIndex = (short)(readParams.YoungestRecordIndex - offset);

            // An offset as large as the ring cannot be reached by stepping back, so the search
            // starts at the oldest record.
            if (offset >= readParams.ArchiveSize)  // не чтён
            {
                result = readParams.OldestRecordIndex;
            }
            else // Внутри или за пределами архива
            {
                if (displacedIndex >= readParams.StartArchiveIndex)   // внутри архива
                    result = (ushort)displacedIndex;
                else if (displacedIndex + readParams.ArchiveSize >= readParams.StartArchiveIndex)  // перелёт
                    result = (ushort)(displacedIndex + readParams.ArchiveSize);
                else  // за пределами в меньшую сторону
                    result = readParams.OldestRecordIndex;

            }
            return result;
        }

        /// <summary>
        /// Handles function 0x14 responses: converts ASCII frames to binary, reports device
        /// exceptions, and then either returns the archive structure or advances the staged search.
        /// Each stage that needs another read stores its state in Tag, increments Stage where it
        /// moves on, and rebuilds RequestData by calling OnProcessRequest on the same data object.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 0x14)
            {
                if (ModBusAsciiProtocol.IsModBusAscii(data.ResponseData))//преобразовать ASCII-фрейм в RTU-фрейм
                    data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);

                if ((data.ResponseData[1] & 0x80) > 0)
                {   //исключительные ответы прибора
                    // Device exceptions set the high bit of the function code. Byte 2 is the
                    // exception code, added to ErrorEnum.Exception.
                    data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                    return;
                }

                String strJoins = String.Empty;

                // A missing Tag, or one of another type, is replaced with fresh state; an existing
                // FileReadDataTerm is reused with all its fields.
                if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(FileReadDataTerm))
                {
                    data.EquipTask.Tag = new FileReadDataTerm();
                }

                FileReadDataTerm readParams = (FileReadDataTerm)data.EquipTask.Tag;

                // The structure query returns the joined field names without touching the search
                // state.
                if (IsGetArchiveStructure(data))
                {
                    strJoins = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
                }
                else
                {
                    // Stage 0 reads the newest index from the header and sets the ring bounds for
                    // the chosen archive.
                    if (data.EquipTask.Stage == 0)
                    {
                        Byte[] clearData = GetClearedDataFunction20(data);
                        readParams.YoungestRecordIndex = GetArchiveHeadInfo(data, clearData);

                        switch (data.EquipTask.ReqParam.ParamNumber)
                        {
                            // Each ParamNumber selects its own ring of record numbers. An unlisted
                            // number leaves the bounds as they already were in Tag.
                            case 1500:
                                readParams.StartArchiveIndex = 0x300;

                                // For 1500 the ring depends on the software version: from 1.30
                                // upward it ends at 0x8FF with 0x600 slots, otherwise at 0x7FF
                                // with 0x500. If the version cannot be split, the end and size are
                                // not set here.
                                List<Int32> verParts = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], 2, 2);
                                if (verParts != null)
                                {
                                    var ver = new Version(verParts[0], verParts[1]);

                                    if (ver >= new Version(1, 30))
                                    {
                                        readParams.EndArchiveIndex = 0x8FF;
                                        readParams.ArchiveSize = 0x600;
                                    }
                                    else
                                    {
                                        readParams.EndArchiveIndex = 0x7FF;
                                        readParams.ArchiveSize = 0x500;
                                    }
                                }
                                break;
                            case 1501:
                                readParams.StartArchiveIndex = 0x100;
                                readParams.EndArchiveIndex = 0x2FF;
                                readParams.ArchiveSize = 0x200;
                                break;
                            case 1502:
                                readParams.StartArchiveIndex = 0x10;
                                readParams.EndArchiveIndex = 0xff;
                                readParams.ArchiveSize = 0xf0;
                                break;
                        }
                        // Stores the state, moves to stage 1, and builds the read of the newest
                        // record.
                        data.EquipTask.Tag = readParams;
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return;

                    }
                    else if (data.EquipTask.Stage == 1)
                    {
                        Byte[] clearData = GetClearedDataFunction20(data);
                        // A timestamp that cannot form a valid date is reported as an archive
                        // checksum error.
                        if(!FillDateTimeFromArchive(clearData, out readParams.YoungestRecordDateTime))
                        {
                            data.Error = ErrorEnum.CHECKSUM_ARCHIVE;
                            return;
                        }

                        // Newest dates outside the ArchiveTimeStamp limits are rejected as an
                        // invalid archive.
                        if (readParams.YoungestRecordDateTime < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < readParams.YoungestRecordDateTime)
                        {
                            data.Error = ErrorEnum.ARCHIVE_INVALID;
                            return;
                        }

                        // перескакиваем на индекс старшей записи
                        readParams.OldestRecordIndex = (ushort)(readParams.YoungestRecordIndex + 1);
                        // The oldest record sits just after the newest one in the ring. With
                        // bounds 0x100..0x2FF and newest 0x2FF, the oldest index becomes 0x100.
                        if (readParams.OldestRecordIndex > readParams.EndArchiveIndex)
                            readParams.OldestRecordIndex = readParams.StartArchiveIndex;

                        data.EquipTask.Tag = readParams;
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return;

                    }
                    else if (data.EquipTask.Stage == 2)
                    {
                        Byte[] clearData = GetClearedDataFunction20(data);
                        Byte[] timeStampBytes = new Byte[4];
                        Array.Copy(clearData, 228, timeStampBytes, 0, 4);

                        // The record is parsed as the oldest one when any of its bytes is nonzero.
                        // An all-zero record goes to the else branch.
                        if (!clearData.All(val => val == 0) || !timeStampBytes.All(val => val == 0))
                        {
                            if (!FillDateTimeFromArchive(clearData, out readParams.OldestRecordDateTime))
                            {
                                data.Error = ErrorEnum.CHECKSUM_ARCHIVE;
                                return;
                            }

                            if (readParams.OldestRecordDateTime < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < readParams.OldestRecordDateTime)
                            {
                                data.Error = ErrorEnum.ARCHIVE_INVALID;
                                return;
                            }

                            // The absolute difference from GetDifferenceAbs between the requested
                            // row and the newest record, cast to Int16, is used as the number of
                            // records to step back from the newest one.
                            Int16 offest = (Int16)ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, readParams.YoungestRecordDateTime));
                            readParams.SearchIndex = GetDisplacedIndexByOffset(data, offest);
                            data.EquipTask.Tag = readParams;
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return;
                        }
                        else 
                        {
                            // An all-zero slot is dropped from the ring by raising
                            // StartArchiveIndex. The same stage repeats on the next slot, and
                            // Stage is not incremented.
                            readParams.StartArchiveIndex++;
                            readParams.OldestRecordIndex = readParams.StartArchiveIndex;
                            data.EquipTask.Tag = readParams;
                            OnProcessRequest(data);
                            return;
                        }

                    }
                    else if (data.EquipTask.Stage == 3)
                    {
                        // Stage 3 compares the record at SearchIndex with the requested row and
                        // either returns a row or moves one slot and reads again.
                        Byte[] clearData = GetClearedDataFunction20(data);

                        DateTime dateTimeRead;
                        if (!FillDateTimeFromArchive(clearData, out dateTimeRead))
                        {
                            data.Error = ErrorEnum.CHECKSUM_ARCHIVE;
                            return;
                        }


                        // All four are timestamps at the task's Span: the requested row, the
                        // record just read, and the oldest and newest archive bounds.
                        ArchiveTimeStamp timeStampFromArchive = data.EquipTask.TimeStampRow;
                        ArchiveTimeStamp timeStampWhatLook = new ArchiveTimeStamp(data.EquipTask.Span, dateTimeRead);
                        ArchiveTimeStamp timeStampOld = new ArchiveTimeStamp(data.EquipTask.Span, readParams.OldestRecordDateTime);
                        ArchiveTimeStamp timeStampNew = new ArchiveTimeStamp(data.EquipTask.Span, readParams.YoungestRecordDateTime);

                        // A requested time outside the archive's range yields a no-data row.
                        // SearchIndex still moves one slot back, and the change persists in Tag.
                        if (timeStampFromArchive < timeStampOld || timeStampFromArchive > timeStampNew)    // в запрошенной точке нет замера
                        {
                            readParams.SearchIndex = readParams.IndexDecrement(readParams.SearchIndex);

                            // The row key passes through ArchiveToContractStart and then
                            // ContractStartToArchiveTime, so the no-data row carries the
                            // contract-aligned time of the requested row.
                            data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime())))));


                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()))));


                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        else if (timeStampWhatLook > timeStampFromArchive) // с прошлых классов мы знаем, что больший индекс это отстуствующий замер, но другой, перебор назад
                        {
                            // The record read is newer than the requested time, so the requested
                            // time has no record. A no-data row is returned and the index steps
                            // back.
                            readParams.SearchIndex = readParams.IndexDecrement(readParams.SearchIndex);
                            data.Value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime())))));

                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()))));

                            data.Error = ErrorEnum.Ok;
                            return;
                        }

                        else if (ArchiveTimeStamp.GetDifferenceAbs(timeStampFromArchive, new ArchiveTimeStamp(data.EquipTask.Span, dateTimeRead)) == 0)
                        {   
                            // Exact match: the index steps back one slot, so a following stage-3
                            // read starts at the previous record.
                            readParams.SearchIndex = readParams.IndexDecrement(readParams.SearchIndex);

                            // The row starts with the record's contract-aligned time formatted
                            // with the Russian culture, followed by the parsed field values.
                            strJoins = DriverHelper.SetFrames(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                            data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, dateTimeRead))).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu))
                                + DriverHelper.SetFramesAndJoin(GetParsedArchive(data));

                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                            data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, dateTimeRead))));

                            data.Value = strJoins;
                            data.Error = ErrorEnum.Ok;
                            return;
                        }
                        else
                        {
                            // The record read is older than the requested time, so the search
                            // steps forward one slot and reads again at the same stage.
                            readParams.SearchIndex = readParams.IndexIncrement(readParams.SearchIndex);
                            data.EquipTask.Tag = readParams;
                            OnProcessRequest(data);
                            return;
                        }
                    }
                }
                // Only the structure query reaches this point; its result is keyed by the task's
                // RowKey.
                data.Value = strJoins;
                data.Error = ErrorEnum.Ok;
                data.TableKey = data.EquipTask.RowKey;
                return;
            }

            base.OnProcessResponse(data);
        }

        /// <summary>
        /// Decodes one archive record into display strings, one for each table field that has both
        /// a device data type and a StoreNatural setting. Each field's bytes are taken from the
        /// record data at its device Offset and Size.
        /// </summary>
        protected override IEnumerable<String> GetParsedArchive(ProcessResponseData data)
        {
            List<String> resultStrings = new List<String>();
            var fieldsTable = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
            
            Object val = null;
            // The first matching field is skipped; stage 3 adds the record's time before these
            // values.
            foreach (var field in fieldsTable.Skip(1)) // разбор по-филдно
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    TypeCode typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);

                    // With an Empty type code, val keeps the previous field's value, or null for
                    // the first field, and that value is added.
                    if (typeCode != TypeCode.Empty)
                    {
                        Int32 size = field.DataTypeRealDevice.Size;
                        Byte[] rawData = new Byte[size];
                        Array.Copy(GetClearedDataFunction20(data), field.DataTypeRealDevice.Offset, rawData, 0, size);

                        // Multi-byte values arrive big-endian and are byte-swapped before
                        // decoding; single bytes are used as they are.
                        if (typeCode != TypeCode.Byte)
                            rawData = ModBusRTUProtocol.SwapByte(rawData, 0);

                        val = VspCommonHelper.GetRawDataValue(rawData, 0, typeCode);
                    }
                    resultStrings.Add(ConvertDataValueToStrValue(val, true));
                }
            }
            return resultStrings;
        }

        /// <summary>
        /// Decodes a single parameter according to ReqParam.Format and DataType, applies any
        /// registered algorithm, and returns "value&lt;TAB&gt;unit". A command returns the written
        /// value unchanged.
        /// </summary>
        protected override String GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.Command)
                return data.EquipTask.ValueWrite;

            Object val = null;
            TypeCode code = (TypeCode)data.EquipTask.ReqParam.DataType;
            Byte[] rawDataFc20 = GetClearedData(data);

            if (code == TypeCode.String)
            {
                // The data is decoded as text, split on spaces, and the token at RawDataOffset is
                // taken.
                if (data.EquipTask.ReqParam.Format == FORMAT_DEVICE_IDENTIFIER)
                    val = Regex.Split(Encoding.Default.GetString(rawDataFc20), " ")[data.EquipTask.ReqParam.RawDataOffset.Value];
                else if (data.EquipTask.ReqParam.Format == FORMAT_SERIAL_NUMBER_BCD)
                {
                    // The big-endian bytes are reversed for BitConverter, masked to the low 20
                    // bits (five BCD digits), then reversed back before BCD decoding.
                    Array.Reverse(rawDataFc20);
                    rawDataFc20 = BitConverter.GetBytes(BitConverter.ToInt32(rawDataFc20,0) & 0b_0000_1111_1111_1111_1111_1111);
                    Array.Reverse(rawDataFc20);
                    val = GetLongFromBCD(rawDataFc20);
                 }
                else if (data.EquipTask.ReqParam.Format == FORMAT_BITFIELD) // битовое поле, преобразуем в HEX
                {
                    IEnumerable<Byte> bytes = rawDataFc20;
                    bool bit = false;
                    val = HexString.FromBytes(ref bytes, ref bit);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH_BCD)
                {
                    // Byte 0 is the BCD day and byte 1 the BCD month. This format returns "MM-DD"
                    // with its unit directly, bypassing the unit lookup and the algorithm step.
                    Int32 day = BitwiseHelper.BcdToDec(rawDataFc20[0]);
                    Int32 month = BitwiseHelper.BcdToDec(rawDataFc20[1]);

                    return String.Format("{0:D2}-{1:D2}\t{2}", month, day, MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.DAY_MONTH].Name);
                }
                else if (data.EquipTask.ReqParam.Format == 123)
                    val = DriverStandartBaseValues.GetDateTimeFromBCD(rawDataFc20[6], rawDataFc20[5], rawDataFc20[4], rawDataFc20[2], rawDataFc20[1], rawDataFc20[0]);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HIGH_BYTE)
                val = rawDataFc20[0];
            else if (data.EquipTask.ReqParam.Format == FORMAT_LOW_BYTE)
                val = rawDataFc20[1];
            else if (data.EquipTask.ReqParam.Format == FORMAT_SUMMER_TIME)
                val = (rawDataFc20[0] & 0x04) >> 2;
            else if (data.EquipTask.ReqParam.Format == FORMAT_AVERAGE)
            {
                // Two big-endian Int32 values, a sum in bytes 0 to 3 and a count in bytes 4 to 7,
                // give an integer average. For example, a sum of 100 and a count of 8 give 12.
                byte[] summa = new byte[4];
                Array.Copy(rawDataFc20.Take(4).ToArray(), summa, summa.Length);
                Array.Reverse(summa);

                byte[] number = new byte[4];
                Array.Copy(rawDataFc20.Skip(4).Take(4).ToArray(), number, number.Length);
                Array.Reverse(number);

                Int32 num = BitConverter.ToInt32(number, 0);

                // A zero count leaves val null, so no division takes place.
                if (num != 0)
                    val = BitConverter.ToInt32(summa, 0) / num;
            }
            else
            {
                // Every other format is decoded from offset 0 with the parameter's type code after
                // the SwapByte call with ChannelCode.
                ModBusRTUProtocol.SwapByte(rawDataFc20, data.EquipTask.ReqParam.ChannelCode);
                val = VspCommonHelper.GetRawDataValue(rawDataFc20, 0, code);
            }

            MeasureUnitInfo unit = GetMeasureUnitInfo(data);

            // Without unit information the parameter is reported as a configuration table error
            // with an empty value.
            if (unit == null)
            {
                data.Error = ErrorEnum.CONFIGURATION_TABLE;
                return String.Empty;
            }
            // алгоритм

            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                val = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](val);

            // The value and its unit are separated by a tab.
            return String.Format("{0}\t{1}", ConvertDataValueToStrValue(val, true), MeasureUnitHelper.MeasureUnitToString(unit));
        }

        /// <summary>
        /// The function 20 response holds address, function, response length, sub-response length
        /// and reference type before the record data, so five bytes are skipped. The length byte
        /// includes the last two of those, so 2 is subtracted: 240 data bytes give a length of 242.
        /// </summary>
        private Byte[] GetClearedDataFunction20(ProcessResponseData data)
        {
            return data.ResponseData.Skip(5).Take(data.ResponseData[2] - 2).ToArray();
            // удаление адреса, функции, количества байт и CRC из полученного сообщения
        }

        /// <summary>
        /// Reads the newest record's index from the header record. The 16-byte block for the
        /// archive (0, 16 or 32 by ParamNumber; 0 for others) holds a big-endian UInt16 at its byte
        /// 4, reversed here for BitConverter.
        /// </summary>
        private UInt16 GetArchiveHeadInfo(ProcessResponseData data, Byte[] receivedBuffer)
        {
            Int32 offset = 0;
            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                case 1500:
                    offset = 0;
                    break;
                case 1501:
                    offset = 16;
                    break;
                case 1502:
                    offset = 32;
                    break;
            }

            Byte[] rawDataFc20 = new Byte[2];
            Array.Copy(receivedBuffer.Skip(offset + 4).Take(2).ToArray(), rawDataFc20, rawDataFc20.Length);
            Array.Reverse(rawDataFc20);

            return BitConverter.ToUInt16(rawDataFc20, 0);
        }

        /// <summary>
        /// The timestamp occupies bytes 228 to 231 of the record data: year after 2000, month, day
        /// and hour, as plain binary values. A short buffer or an impossible date throws; the
        /// exception is caught and turned into false with DateTime.MinValue.
        /// </summary>
        private Boolean FillDateTimeFromArchive(Byte[] receivedBuffer, out DateTime archiveDate)
        {
            try
            {
                Int32 offset = 228;
                var year = receivedBuffer[offset];
                var month = receivedBuffer[offset + 1];
                var day = receivedBuffer[offset + 2];
                var hour = receivedBuffer[offset + 3];

                archiveDate = new DateTime(2000 + year, month, day, hour, 0, 0);
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }
    }

}
