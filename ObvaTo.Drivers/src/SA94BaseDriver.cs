/*
 * Builds SA94 request bytes and parses SA94 replies for meters on a serial bus, as an abstract
 * base whose concrete drivers supply archive date parsing, the table index and the field layout
 * for each version. A read task at stage 0 first sends a bus select sequence. The one-byte reply
 * raises Stage and re-enters OnProcessRequest, which builds the real read in the same call.
 * Current parameters come back as 4-byte frames, statistics as 128-byte blocks, and journals and
 * archives by addressing a block inside a segment. Archive reads use stages 1 to 3 to find where
 * each half of the archive starts and ends, then locate the row's record by estimate, binary or
 * linear search. That search state lives in an SA94_ArchiveData kept in EquipTask.Tag between
 * round trips, so request building and response parsing must agree on Stage and on what Tag holds.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers {
    /// <summary>
    /// Базовый драйвер для устройств, работающих по протоколу SA94
    /// </summary>
    public abstract class SA94BaseDriver : DriverStandartBaseValues {
        #region Enums
        /// <summary>
        /// Function numbers compared with ReqParam.FunctionNumber in both request and response
        /// dispatch. Archives and journals are selected by the literal 65 rather than by a constant
        /// here.
        /// </summary>
        public const int FUNCTIONNUMBER_CURRENTPARAMETERS = 3;
        public const int FUNCTIONNUMBER_STATISTICS = 4;

        /// <summary>
        /// Journal segment numbers. FillRequestReadJournal writes the same values 6 and 7 as
        /// literals, so both places must change together.
        /// </summary>
        public const int SEGMENT_JOURNAL_EVENTS_1 = 6;
        public const int SEGMENT_JOURNAL_EVENTS_2 = 7;

        /// <summary>
        /// Format codes compared with ReqParam.Format. Pressure and input amperage range are
        /// rejected with ERR_UNSUPPORTED_FORMAT unless the extended layout is active.
        /// </summary>
        public const int FORMAT_PRESSURE = 300;
        public const int FORMAT_RANGE_OF_INPUT_AMPERAGE = 302;
        public const int FORMAT_SINGLE_STATISTICS_VALUE = 303;
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор драйвера для устройств, работающих по протоколу SA94
        /// </summary>
        /// <param name="equipTypeInfo">Информация о типе устройства. Описание полей базы данных соответствующего устройства. Настройки передачи данных для комбинаций параметров устройства.</param>
        public SA94BaseDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.SA94_Protocol) { }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Парсит дату архивной записи
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        /// <param name="record">Архивная запись</param>
        /// <param name="date">Результирующая дата во входном буфере или DateTime.MinValue</param>
        protected abstract bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date);
        /// <summary>
        /// Возвращает смещение таблицы устройства
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        protected abstract int GetTableIndex(ProcessRequestData data);
        /// <summary>
        /// Возвращает ассоциированные с набором полей и версией устройства структуры
        /// </summary>
        protected abstract Data.SA94Field[] GetFieldsSA94ByVersion(ProcessRequestData data);
        #endregion

        #region Common methods
        /// <summary>
        /// Возвращает расширенность устройства
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static bool IsExtendedStatistics(ProcessRequestData data) {
            // The fourth character of the Version setting selects the extended layout. That choice
            // changes record size, records per block, blocks per segment, the journal index split
            // and the allowed formats. A Version string shorter than four characters makes the
            // indexer throw IndexOutOfRangeException.
            return data.EquipTask.Equip.EquipDef.Settings["Version"][3] == '1';
        }
        /// <summary>
        /// Возвращает является ли один прибор двухканальным
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static bool IsDualDevice(ProcessRequestData data) {
            // Exactly these four type codes count as dual-channel. GetParsedParam rejects channel
            // 2 on any other type with ERR_CHANNEL_NOT_FOUND.
            if(data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.SA94VAE || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.CPSE_VAE ||
                data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.SA94VAE_AL12 || data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.BARKAN_PG) {
                return true;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Проверяет выставлен ли особый формат данных
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static bool IsSpecialDataFormat(ProcessRequestData data) {
            // True when the Version setting starts with 'M'. An empty Version makes the indexer
            // throw.
            return data.EquipTask.Equip.EquipDef.Settings["Version"][0] == 'M';
        }
        /// <summary>
        /// Возвращает размер одной архивной записи
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static int GetArchiveRecordSize(ProcessRequestData data) {
            // The record size times CountOfArchivesInBlock always gives the 128-byte block: 32 × 4
            // or 64 × 2.
            if(!IsExtendedStatistics(data)) {
                return 32;
            }
            else {
                return 64;
            }
        }
        /// <summary>
        /// Возвращает количество архивных записей в блоке
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static int CountOfArchivesInBlock(ProcessRequestData data) {
            // Dividing a record index by this value gives the block, and the remainder gives the
            // slot inside it. For example, index 9 in the standard layout is block 2, slot 1, at
            // bytes 32..63 of that block.
            if(!IsExtendedStatistics(data)) {
                return 4; //В блоке 128 байт помещается 4 записи 94-го (RecordLength = 32)
            }
            else {
                return 2; //В блоке 128 байт помещается 2 записи 94-го (RecordLength = 64)
            }
        }
        /// <summary>
        /// Возвращает количество блоков в сегменте.
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        public static int CountOfBlocksInSegment(ProcessRequestData data) {
            // Segment capacity in records is this value times CountOfArchivesInBlock: 128 × 4 =
            // 512 in the standard layout and 512 × 2 = 1024 in the extended one. The binary search
            // bounds and the linear search clamp both use that product.
            if(!IsExtendedStatistics(data)) {
                return 128; //В сегменте 128 блоков по 128 байт
            }
            else {
                return 512; //В сегменте 512 блоков по 128 байт
            }
        }
        /// <summary>
        /// Парсит архивную дату
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        /// <param name="block">Блок, в которой производится поиск записи</param>
        /// <param name="recordIndex">Индекс записи в блоке</param>
        /// <param name="date">Результирующая дата во входном буфере или DateTime.MinValue</param>
        protected bool ParseArchiveDate(ProcessRequestData data, byte[] block, int recordIndex, out DateTime date) {
            // Cuts record number recordIndex out of a 128-byte block and passes it to the abstract
            // record overload. In the standard layout, recordIndex 3 yields bytes 96..127. Skip
            // and Take do not throw past the end of the block; they return a shorter or empty
            // array.
            int recordSize = GetArchiveRecordSize(data);
            byte[] record = block.Skip(recordSize * recordIndex).Take(recordSize).ToArray();
            return ParseArchiveDate(data, record, out date);
        }
        #endregion

        #region OnProcessRequest
        /// <summary>
        /// Заполняет data.RequestData с постановкой задачи опроса
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data) {
            // Write tasks skip the select stage entirely and go straight to the write builder.
            if(data.EquipTask.RequestType == RequestTypeEnum.Write) {
                OnProcessRequestWriteInternal(data);
                return;
            }
            // At stage 0 only the select sequence is sent. The read request is built after
            // OnProcessResponse accepts the one-byte reply and increments Stage.
            if(data.EquipTask.Stage == 0) {
                var request = FillRequestSelectDevice(data);
                // Unknown is treated as success here, as in the other error checks in this class.
                // Any other error leaves RequestData as it was.
                if(data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown) {
                    return;
                }
                data.RequestData = request.ToArray();
                data.Error = ErrorEnum.Ok;
                return;
            }
            // Stage 1 and above go to the read builder, which dispatches on FunctionNumber.
            OnProcessRequestReadInternal(data);
        }
        /// <summary>
        /// Формирует запрос выбора устройства по сетевому адресу
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        protected virtual List<byte> FillRequestSelectDevice(ProcessRequestData data) {
            // The empty list is replaced right away by the unselect list, so the select bytes
            // follow the reset byte in a single request.
            List<byte> request = new List<byte>();
            int busAddress = data.EquipTask.Equip.EquipDef.BusAddress;

            //Сброс устройств на шине RS-485
            request = FillRequestUnselectDevice(data);

            //Выбор устройства по сетевому адресу
            request.Add((byte)((busAddress >> 14) | 0xC0));
            // Bits above 14 of the address are ORed with 0xC0 into the first byte, and the lower
            // 14 bits follow as two 7-bit bytes. For bus address 300 the whole request is FF C0 02
            // 2C.
            request.Add((byte)((busAddress & 0x3FFF) >> 7));
            request.Add((byte)((busAddress & 0x3FFF) & 0x7F));

            // Setting Ok lets the check in OnProcessRequest pass and clears any Unknown state.
            data.Error = ErrorEnum.Ok;
            return request;
        }
        /// <summary>
        /// Формирует запрос опроса для сброса выбора устройства.
        /// </summary>
        protected virtual List<byte> FillRequestUnselectDevice(ProcessRequestData data) {
            // A single 0xFF resets selection on the bus. Derived drivers can override this to
            // prepend a different reset.
            return new List<byte>() { 0xFF };
        }
        /// <summary>
        /// Формирует запрос опроса мгновенных параметров. data.EquipTask.ReqParam.ReadCode - номер испрашиваемого блока.
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        protected virtual List<byte> FillRequestReadCurrentParameters(ProcessRequestData data) {
            // ReadCode serves as the block number of the current-parameter read.
            return FillRequestReadCurrentParameters(data.EquipTask.ReqParam.ReadCode);
        }
        /// <summary>
        /// Формирует запрос опроса мгновенных параметров.
        /// </summary>
        /// <param name="position">Номер испрашиваемого блока.</param>
        protected virtual List<byte> FillRequestReadCurrentParameters(int position) {
            // Only the low four bits of position are kept, with the high bit set. Position 10
            // becomes 0x8A and 11 becomes 0x8B, while 16 wraps to 0x80.
            return new List<byte>() { (byte)((position & 0x0F) | 128) };
        }
        /// <summary>
        /// Формирует запрос опроса статистики
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        protected virtual List<byte> FillRequestReadStatistics(ProcessRequestData data) {
            List<byte> request = new List<byte>();
            // RawDataOffset.Value throws InvalidOperationException when the offset is null. The
            // block number is the offset divided by 128; offset 300 gives block 2. The byte cast
            // holds offsets below 32768.
            byte blockOffset = (byte)(data.EquipTask.ReqParam.RawDataOffset.Value / 128);//cмещение блока; 128 = размер блока
            // Format 50 always reads block 2 whatever the offset. GetParsedParam still uses the
            // offset to pick bytes inside the returned block.
            if(data.EquipTask.ReqParam.Format == 50) {//ASCII
                request.Add(0xA0);
                request.Add(2);
            }
            else {
                request.Add(0xA0);
                request.Add(blockOffset);
            }

            return request;
        }
        #endregion

        #region OnProcessRequestRead
        /// <summary>
        /// Заполняет data.RequestData c постановкой задачи опроса на чтение. 
        /// Протокол имеет два типа запроса: запрос блока данных и запрос архивной записи.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data) {
            // If FunctionNumber matches no branch, the list stays empty and an empty RequestData
            // is stored with Ok.
            List<byte> request = new List<byte>();

            // Function 65 covers both archives and journals. ProcessArchiveRequest appends to this
            // same list instead of returning a new one.
            if(data.EquipTask.ReqParam.FunctionNumber == 65) {
                ProcessArchiveRequest(data, request);
            }
            else if(data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_CURRENTPARAMETERS) {
                // Format 100 takes two 4-byte replies. While Tag is null, block ReadCode is read.
                // Once GetParsedDateTime has stored the first reply in Tag, the next request reads
                // block ReadCode + 1.
                if(data.EquipTask.ReqParam.Format == 100) {
                    //Если запрос на дату, то следующим идет запрос на время
                    if(data.EquipTask.Tag == null) {
                        request = FillRequestReadCurrentParameters(data);
                    }
                    else {
                        request = FillRequestReadCurrentParameters(data.EquipTask.ReqParam.ReadCode + 1);
                    }
                }
                else {
                    request = FillRequestReadCurrentParameters(data);
                }
            }
            //Запрос статистики
            else if(data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_STATISTICS) {
                // Statistics requests carry only the block number derived from RawDataOffset.
                request = FillRequestReadStatistics(data);
            }

            // Errors set by the builders, such as ERR_WRONG_TABLE_IND or ERR_TAG_IS_NULL, stop
            // here and no new request bytes are stored.
            if(data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown) {
                return;
            }
            // The request goes into a new array sized to the list.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }
        /// <summary>
        /// Обрабатывает опрос архивных данных
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request) {
            // The structure step reads current-parameter blocks 10 and 11 in turn, using the same
            // Tag-null test as format 100. ArrayFormat 64 goes to the journal and 63 to the
            // measurement archive. Any other ArrayFormat adds nothing.
            if(IsGetArchiveStructure(data)) {
                //Если запрос на дату, то следующим идет запрос на время
                if(data.EquipTask.Tag == null) {
                    request.AddRange(FillRequestReadCurrentParameters(10));
                }
                else {
                    request.AddRange(FillRequestReadCurrentParameters(11));
                }
            }
            else if(data.EquipTask.ReqParam.ArrayFormat == 64) {
                FillRequestReadJournal(data, request);
            }
            else if(data.EquipTask.ReqParam.ArrayFormat == 63) {
                FillRequestReadArchive(data, request);
            }
        }
        /// <summary>
        /// Builds the archive request for the current Stage. It reads the SA94_ArchiveData in Tag,
        /// which GetParsedArchive filled from the replies before.
        /// </summary>
        private void FillRequestReadArchive(ProcessRequestData data, List<byte> request) {
            // Tag must already hold the archive state created by the structure step. Otherwise the
            // request is abandoned with ERR_TAG_IS_NULL.
            if(data.EquipTask.Tag == null || !(data.EquipTask.Tag is SA94_ArchiveData)) {
                data.Error = ErrorEnum.ERR_TAG_IS_NULL;
                return;
            }
            SA94_ArchiveData saD = (SA94_ArchiveData)data.EquipTask.Tag;
            //1. Запрашиваем первую дату (FirstHalf)
            if(data.EquipTask.Stage == 1) {
                switch(data.EquipTask.ReqParam.ParamNumber) {
                    case 1500:
                        request.AddRange(FillRequestReadBlock128Bytes(data, 2, 0));
                        return;
                    case 1501:
                        request.AddRange(FillRequestReadBlock128Bytes(data, 4, 0));
                        return;
                    // Parameter numbers other than these two end the archive read with
                    // ERR_NO_DATA.
                    default:
                        data.Error = ErrorEnum.ERR_NO_DATA;
                        return;
                }
            }
            //2. Запрашиваем вторую дату (SecondHalf)
            if(data.EquipTask.Stage == 2) {
                switch(data.EquipTask.ReqParam.ParamNumber) {
                    case 1500:
                        request.AddRange(FillRequestReadBlock128Bytes(data, 3, 0));
                        return;
                    case 1501:
                        request.AddRange(FillRequestReadBlock128Bytes(data, 5, 0));
                        return;
                    default:
                        data.Error = ErrorEnum.ERR_NO_DATA;
                        return;
                }
            }
            // Stage 3 reads the last block of one half to learn that half's end date.
            // GetParsedArchive takes the last record of that block.
            if(data.EquipTask.Stage == 3) {
                // defaultDate is one ArchiveTimeStamp step before the device time, converted to
                // contract start time. It becomes the end date of whichever half is not read here.
                ArchiveTimeStamp defaultStamp = new ArchiveTimeStamp(data.EquipTask.Span, saD.DeviceTime) - 1;
                DateTime defaultDate = data.EquipTask.TableContractTime.ArchiveToContractStartTime(defaultStamp);

                // Only the first half has data. The second half's end is cleared and the first
                // half's last block is read.
                if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                    saD.SecondHalfEndDate = DateTime.MinValue;
                    //читаем конец первой половины, последний блок
                    request.AddRange(FillRequestReadBlock128Bytes(data, 2 + 2 * data.EquipTask.ReqParam.ReadCode, CountOfBlocksInSegment(data) - 1));
                    return;
                }
                else if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                    saD.FirstHalfEndDate = DateTime.MinValue;
                    //читаем конец второй половины, последний блок
                    request.AddRange(FillRequestReadBlock128Bytes(data, 3 + 2 * data.EquipTask.ReqParam.ReadCode, CountOfBlocksInSegment(data) - 1));
                    return;
                }
                else if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                    // Both halves have data. The half with the earlier start has its last block
                    // read, and the later-started half takes defaultDate as its end.
                    if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                        request.AddRange(FillRequestReadBlock128Bytes(data, 2 + 2 * data.EquipTask.ReqParam.ReadCode, CountOfBlocksInSegment(data) - 1));//читаем конец первой половины, последний блок
                        saD.SecondHalfEndDate = defaultDate;
                    }
                    else {
                        request.AddRange(FillRequestReadBlock128Bytes(data, 3 + 2 * data.EquipTask.ReqParam.ReadCode, CountOfBlocksInSegment(data) - 1));//читаем конец второй половины, последний блок
                        saD.FirstHalfEndDate = defaultDate;
                    }
                    // When neither start date is set, nothing is added. GetParsedArchive has
                    // already stopped at stage 2 with ERR_ARCHIVE_IS_EMPTY, so stage 3 is not
                    // reached in that case.
                    data.EquipTask.Tag = saD;
                    return;
                }
            }
            else {
                // From stage 4 on, the request reads the block expected to hold the record for the
                // row's time. How that block is found depends on saD.SearchAlgorithm.
                DateTime taskDate = data.EquipTask.RowKey.GetTime();
                ArchiveTimeStamp ats = data.EquipTask.TimeStampRow;
                int blockIndex = 0;
                int segmentIndex = 0;
                // The estimate takes the distance in archive steps from the half's start stamp to
                // the row's stamp. CalcBlockIndex divides it by records per block and also stores
                // it in SearchIndex. A distance of 9 in the standard layout reads block 2.
                if(saD.SearchAlgorithm == 0) {//Приближенный поиск
                    if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                        // Rows outside the filled half still get a request, for segment 0, block
                        // 0, so that a reply arrives. GetParsedArchive makes the same range check
                        // and answers with no-data strings.
                        if(taskDate < saD.FirstHalfStartDate || taskDate > saD.FirstHalfEndDate) {
                            request.AddRange(FillRequestReadBlock128Bytes(data, 0, 0));
                            return;
                        }
                        segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        ArchiveTimeStamp ats0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.FirstHalfStartDate);
                        if(CalcBlockIndex(data, ats0, ats, out blockIndex)) {
                            request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                        }
                    }
                    else if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                        if(taskDate < saD.SecondHalfStartDate || taskDate > saD.SecondHalfEndDate) {
                            request.AddRange(FillRequestReadBlock128Bytes(data, 0, 0));
                            return;
                        }
                        segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        ArchiveTimeStamp ats0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.SecondHalfStartDate);
                        if(CalcBlockIndex(data, ats0, ats, out blockIndex)) {
                            request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                        }
                    }
                    else if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                        // With both halves filled, the earlier-started half holds the older
                        // records. Rows before its start are out of range, rows before the later
                        // start belong to the earlier half, and the rest belong to the later half.
                        ArchiveTimeStamp ats0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.FirstHalfStartDate);
                        ArchiveTimeStamp ats1 = new ArchiveTimeStamp(data.EquipTask.Span, saD.SecondHalfStartDate);
                        if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                            if(taskDate < saD.FirstHalfStartDate) {
                                request.AddRange(FillRequestReadBlock128Bytes(data, 0, 0));
                                return;
                            }
                            else if(taskDate < saD.SecondHalfStartDate) {
                                segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                                if(CalcBlockIndex(data, ats0, ats, out blockIndex)) {
                                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                                }
                            }
                            else {
                                segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                                if(CalcBlockIndex(data, ats1, ats, out blockIndex)) {
                                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                                }
                            }
                        }
                        else {
                            // Mirror of the branch above for when the second half started first.
                            if(taskDate < saD.SecondHalfStartDate) {
                                request.AddRange(FillRequestReadBlock128Bytes(data, 0, 0));
                                return;
                            }
                            else if(taskDate < saD.FirstHalfStartDate) {
                                segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                                if(CalcBlockIndex(data, ats1, ats, out blockIndex)) {
                                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                                }
                            }
                            else {
                                segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                                if(CalcBlockIndex(data, ats0, ats, out blockIndex)) {
                                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                                }
                            }
                        }
                    }
                }
                else if(saD.SearchAlgorithm == 1) {//Бинарный поиск
                    // Binary search picks the segment by the same date rules. The segment stays 0
                    // when the row falls outside a half that is the only one filled.
                    if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                        if(taskDate >= saD.FirstHalfStartDate && taskDate <= saD.FirstHalfEndDate) {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                        if(taskDate >= saD.SecondHalfStartDate && taskDate <= saD.SecondHalfEndDate) {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                        if(taskDate < saD.SecondHalfStartDate) {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                        else {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else {
                        if(taskDate < saD.FirstHalfStartDate) {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                        else {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    // The block is the one holding the midpoint of the current bounds. Left 0 and
                    // Right 511 in the standard layout give midpoint 255, so block 63; the
                    // response side reads slot 255 % 4 = 3.
                    blockIndex = (saD.LeftIndex + saD.RightIndex) / 2 / CountOfArchivesInBlock(data);
                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                }
                else if(saD.SearchAlgorithm == 2) {//Линейный поиск
                    // Linear search picks the segment with the same rules as binary search.
                    if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                        if(taskDate >= saD.FirstHalfStartDate && taskDate <= saD.FirstHalfEndDate) {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                        if(taskDate >= saD.SecondHalfStartDate && taskDate <= saD.SecondHalfEndDate) {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                        if(taskDate < saD.SecondHalfStartDate) {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                        else {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    else {
                        if(taskDate < saD.FirstHalfStartDate) {
                            segmentIndex = 3 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                        else {
                            segmentIndex = 2 + 2 * data.EquipTask.ReqParam.ReadCode;
                        }
                    }
                    // The block is the one holding SearchIndex. SearchIndex 6 in the standard
                    // layout is block 1, and the response side reads slot 2.
                    blockIndex = saD.SearchIndex / CountOfArchivesInBlock(data);
                    request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
                }

                // The updated state is written back to Tag for the response step.
                data.EquipTask.Tag = saD;
            }
        }
        private void FillRequestReadJournal(ProcessRequestData data, List<byte> request) {
            // Maps a journal event index from the row key to a segment and block. A block holds 16
            // events of 8 bytes, so 128 bytes.
            int queryIndex = data.EquipTask.RowKey.GetIndex();

            int blockIndex = 0;
            int segmentIndex = 0;

            if(!IsExtendedStatistics(data)) {
                // In the standard layout each segment holds 2016 events after skipping the first
                // 32 slots, which is two blocks. Index 0 is block 2 of segment 6, and index 2020
                // becomes (2020 + 32 − 2016) / 16 = 2 in segment 7. The last accepted index, 4031,
                // lands in block 127.
                if(queryIndex < 2016) {
                    blockIndex = (queryIndex + 32) / 16; //16 событий журнала в блоке
                    segmentIndex = 6;
                }
                else {
                    blockIndex = (queryIndex + 32 - 2016) / 16;
                    segmentIndex = 7;
                }
            }
            else {
                // The extended layout has no skipped slots and 8192 events per segment, which fill
                // exactly 512 blocks. Index 8200 is block 0 of segment 7.
                if(queryIndex < 8192) {
                    blockIndex = queryIndex / 16; //16 событий журнала в блоке
                    segmentIndex = 6;
                }
                else {
                    blockIndex = (queryIndex - 8192) / 16;
                    segmentIndex = 7;
                }
            }
            request.AddRange(FillRequestReadBlock128Bytes(data, segmentIndex, blockIndex));
        }
        /// <summary>
        /// Формирует запрос опроса блока данных (128 байт) по номеру сегмента и номеру блока в сегменте.
        /// </summary>
        protected virtual List<byte> FillRequestReadBlock128Bytes(ProcessRequestData data, int segmentIndex, int blockIndex) {
            List<byte> request = new List<byte>();
            // The table index from the concrete driver chooses between the two-byte and the
            // three-byte block address.
            int tableIndex = GetTableIndex(data);

            // The short form is 0xA0 with the segment in the low three bits, then a 7-bit block
            // number, so it reaches blocks 0..127. Segment 2, block 5 gives A2 05.
            if(tableIndex == 0) {
                request.Add((byte)(0xA0 | ((segmentIndex) & 0x07)));
                request.Add((byte)((blockIndex) & 0x7F));
            }
            else if(tableIndex == 1 || tableIndex == 2 || tableIndex == 3) {
                request.Add(0xB7);
                request.Add((byte)(0x40 | (((segmentIndex) & 0x07) << 3) | ((blockIndex & 0x1C0) >> 6)));
                request.Add((byte)(blockIndex & 0x3F));
            }
            else {
                // Any other table index returns an empty list with ERR_WRONG_TABLE_IND, which the
                // read builder then does not send.
                data.Error = ErrorEnum.ERR_WRONG_TABLE_IND;
            }

            return request;
        }
        #endregion

        #region OnProcessResponse
        /// <summary>
        /// Заполняет data.TableKey, data.Value, значение параметра устройства или выдержки из архива / журнала
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data) {
            //Ответ на запрос выбора устройства - 1 байт
            if(data.EquipTask.Stage == 0) {
                // The select reply must be exactly one byte. On success Stage is raised and
                // OnProcessRequest builds the next request in the same call, so this call leaves
                // new RequestData rather than a parsed value.
                if(VspCommonHelper.IsNullOrDefaultValue(data.ResponseData)) {
                    data.Error = ErrorEnum.ERR_RESPONSE_IS_NULL;
                }
                else if(data.ResponseData.Length != 1) {
                    data.Error = ErrorEnum.ERR_RESPONSE_LENGTH_IS_WRONG;
                }
                else {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                }
                return;
            }
            // Stage 1 and above go through the value, archive and journal parsers.
            OnProcessResponceInternal(data);
        }
        /// <summary>
        /// Заполняет data.TableKey, data.Value, значение параметра устройства или выдержки из архива / журнала
        /// </summary>
        protected virtual void OnProcessResponceInternal(ProcessResponseData data) {
            // An empty archive result returns without touching TableKey or Value. That is what
            // happens on every step that only issued a further request.
            string responseValue = string.Empty;
            if(data.EquipTask.ReqParam.FunctionNumber == 65) {
                if(data.EquipTask.ReqParam.ArrayFormat == 63) {
                    IEnumerable<string> sourceStrings = GetParsedArchive(data);
                    if(sourceStrings.Count() == 0) {
                        return;
                    }
                    responseValue = DriverHelper.SetFramesAndJoin(sourceStrings);
                }
                else {//Журнал
                    responseValue = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
                    // A blank journal result also returns early. This keeps any no-data Value that
                    // ParseJournalString has already written.
                    if(StringHelper.IsNullOrWhiteSpace(responseValue)) {
                        return;
                    }
                }
            }
            else {
                // Functions other than 65 yield one framed "value, tab, unit" string.
                responseValue = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // Parser errors leave TableKey and Value unset.
            if(data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown) {
                return;
            }
            // TableKey is set to the task's row key, replacing any key the archive parser
            // assigned.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = responseValue;
            data.Error = ErrorEnum.Ok;
        }
        /// <summary>
        /// Возвращает значение параметра устройства
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data) {
            // value stays null for function numbers other than 3 and 4. It may still be changed by
            // an algorithm function before formatting.
            object value = null;

            //Мгновенные параметры
            if(data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_CURRENTPARAMETERS) {
                // Each current-parameter reply must be exactly four bytes.
                if(data.ResponseData.Length != 4) {
                    data.Error = ErrorEnum.ERR_RESPONSE_LENGTH_IS_WRONG;
                    return string.Empty;
                }

                switch(data.EquipTask.ReqParam.Format) {
                    // Format 100 takes two round trips. On the first reply GetParsedDateTime
                    // stores the bytes, issues the next request and returns DateTime.MinValue.
                    case 100:
                        value = GetParsedDateTime(data);
                        break;
                    // Pressure requires the extended layout. Without it the read fails with
                    // ERR_UNSUPPORTED_FORMAT.
                    case FORMAT_PRESSURE:
                        if(!IsExtendedStatistics(data)) {
                            data.Error = ErrorEnum.ERR_UNSUPPORTED_FORMAT;
                            return string.Empty;
                        }
                        value = ParseSA94Single(data.ResponseData);
                        break;
                    default:
                        // Every other format is read as a 4-byte SA94 float. ParseSA94Single
                        // rewrites byte 0 of ResponseData in place.
                        value = ParseSA94Single(data.ResponseData);
                        break;
                }
            }

            //Статистика
            else if(data.EquipTask.ReqParam.FunctionNumber == FUNCTIONNUMBER_STATISTICS) {
                // A statistics reply is a 128-byte block. The element length comes from
                // RawDataSize, or from the size of RawDataType when RawDataSize is 0.
                int elementLength = 0;
                TypeCode typeCodeElement = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if(data.EquipTask.ReqParam.RawDataSize == 0) {//0 == Undefined
                    elementLength = VspCommonHelper.GetDataSizeByTypeCode(typeCodeElement);
                }
                else {
                    elementLength = data.EquipTask.ReqParam.RawDataSize;
                }

                //Не может быть без указания смещения
                if(!data.EquipTask.ReqParam.RawDataOffset.HasValue) {
                    data.Error = ErrorEnum.ERR_NO_DATA;
                    return string.Empty;
                }

                // Only the offset inside the block is kept. Offset 300 is block 2, so bytes 44 to
                // 44 + length − 1 of the reply are copied. Array.Copy throws ArgumentException if
                // the reply is shorter.
                int baseIndex = data.EquipTask.ReqParam.RawDataOffset.Value;
                byte blockOffset = (byte)(baseIndex / 128); //Смещение запрашиваемого блока
                baseIndex -= blockOffset * 128; //Индекс байта значения параметра в запрашиваемом блоке (128 байт)

                byte[] rawDataValueBytes = new byte[elementLength];
                Array.Copy(data.ResponseData, baseIndex, rawDataValueBytes, 0, elementLength);

                switch(data.EquipTask.ReqParam.Format) {
                    case 100:
                        value = GetParsedDateTimeFromStatistics(data, rawDataValueBytes);
                        break;
                    case 50://ASCII
                        // The bytes are decoded with the system default encoding, and NUL padding
                        // is removed.
                        value = System.Text.Encoding.Default.GetString(rawDataValueBytes).Replace("\0", "");
                        break;
                    // Both formats need the extended layout. Channel 2 is refused on
                    // single-channel devices.
                    case FORMAT_PRESSURE:
                    case FORMAT_RANGE_OF_INPUT_AMPERAGE:
                        if(!IsExtendedStatistics(data)) {
                            data.Error = ErrorEnum.ERR_UNSUPPORTED_FORMAT;
                            return string.Empty;
                        }
                        if(data.EquipTask.ReqParam.ChannelNumber == 2 && !IsDualDevice(data)) {
                            data.Error = ErrorEnum.ERR_CHANNEL_NOT_FOUND;
                            return string.Empty;
                        }

                        byte[] parsedRawDataValueFrom1501 = new byte[elementLength];
                        //Байты перевернуты
                        Array.Reverse(rawDataValueBytes);
                        Array.Copy(rawDataValueBytes, parsedRawDataValueFrom1501, elementLength);

                        //Тип данных элемента
                        value = VspCommonHelper.GetRawDataValue(parsedRawDataValueFrom1501, 0, typeCodeElement);
                        break;
                    // FORMAT_SINGLE_STATISTICS_VALUE needs an element of at least four bytes,
                    // because ParseSA94Single reads indices 0 to 3.
                    case FORMAT_SINGLE_STATISTICS_VALUE:
                        // Parses the element at the offset.
                        value = ParseSA94Single(rawDataValueBytes);
                        break;
                    default:
                        if(data.EquipTask.ReqParam.ChannelNumber == 2 && !IsDualDevice(data)) {
                            data.Error = ErrorEnum.ERR_CHANNEL_NOT_FOUND;
                            return string.Empty;
                        }
                        //Для 3-байтных значений буфер дополняется до 4 байт
                        byte[] parsedRawDataValueFrom1500 = elementLength == 3 ? new byte[elementLength + 1] : new byte[elementLength];
                        //Байты перевернуты
                        Array.Reverse(rawDataValueBytes);
                        // After reversal a 3-byte value sits in bytes 0..2 and byte 3 stays zero.
                        // For example, 01 02 03 becomes 03 02 01 00, which reads as 0x010203 when
                        // the type is 4 bytes wide.
                        Array.Copy(rawDataValueBytes, parsedRawDataValueFrom1500, elementLength);

                        //Тип данных элемента
                        value = VspCommonHelper.GetRawDataValue(parsedRawDataValueFrom1500, 0, typeCodeElement);
                        break;
                }
            }

            // When the base class has a function registered for AlgorithmCode, it transforms the
            // value before formatting.
            if(algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode)) {
                value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](value);
            }

            // A measure unit is required. Without one the read fails instead of returning a bare
            // number.
            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if(measureUnitInfo == null) {
                data.Error = ErrorEnum.ERR_DATATYPE_OR_MSRUNIT_UNKNOWN;
                return string.Empty;
            }

            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }
        /// <summary>
        /// Builds a date from two 4-byte replies. The first reply is stored in Tag, and calling
        /// OnProcessRequest then sends the ReadCode + 1 request. Year, month and day come from
        /// bytes 3, 2 and 1 of the second reply. Hour, minute and second come from bytes 1, 2 and 3
        /// of the first. Byte 0 of both replies is ignored.
        /// </summary>
        private DateTime GetParsedDateTime(ProcessResponseData data) {
            DateTime date = DateTime.MinValue;
            if(data.ResponseData.Length != 4) {
                data.Error = ErrorEnum.ERR_RESPONSE_LENGTH_IS_WRONG;
            }
            // if first response
            if(data.EquipTask.Tag == null) {
                // Storing the raw reply makes Tag non-null, so the next request reads the next
                // block.
                data.EquipTask.Tag = data.ResponseData;
                OnProcessRequest(data);
            }
            // if second response
            else {
                if(!(data.EquipTask.Tag is byte[])) {
                    data.Error = ErrorEnum.ERR_FIELD_UNKNOWN;
                }
                byte[] firstRawResponseData = (byte[])data.EquipTask.Tag;
                try {
                    // Nibbles that do not form a valid date make the DateTime constructor throw.
                    // The error becomes ERR_WRONG_BCD_DATE and DateTime.MinValue is returned.
                    date = GetDateTimeFromBCD(data.ResponseData[3], data.ResponseData[2], data.ResponseData[1], firstRawResponseData[1], firstRawResponseData[2], firstRawResponseData[3]);
                }
                catch {
                    data.Error = ErrorEnum.ERR_WRONG_BCD_DATE;
                }
            }

            return date;
        }
        /// <summary>
        /// In the statistics timestamp, day, month and year are at bytes 0..2 and hour, minute and
        /// second at 4..6. Byte 3 is not read, and the element must be at least seven bytes.
        /// </summary>
        private DateTime GetParsedDateTimeFromStatistics(ProcessResponseData data, byte[] receivedBuffer) {
            DateTime dateTime = DateTime.MinValue;
            byte ss1 = receivedBuffer[6];//секунды сохранения статистики
            byte mm1 = receivedBuffer[5];//минуты сохранения статистики
            byte hh1 = receivedBuffer[4];//часы сохранения статистики
            byte dd1 = receivedBuffer[0];//день сохранения статистики
            byte mm2 = receivedBuffer[1];//месяц сохранения статистики
            byte yy1 = receivedBuffer[2];//год сохранения статистики
            try {
                dateTime = GetDateTimeFromBCD(yy1, mm2, dd1, hh1, mm1, ss1);
            }
            catch {
                data.Error = ErrorEnum.ERR_WRONG_BCD_DATE;
            }

            return dateTime;
        }
        /// <summary>
        /// In an 8-byte journal event, byte 0 holds the event code and flag, which
        /// ParseJournalString reads. Day, month and year are at bytes 1..3 and hour, minute and
        /// second at 5..7. Byte 4 is not read.
        /// </summary>
        private bool FillDateTimeFromJournal(ProcessResponseData data, byte[] receivedBuffer, out DateTime deviceTime) {
            byte yy = receivedBuffer[3];
            byte mo = receivedBuffer[2];
            byte dd = receivedBuffer[1];
            byte hh = receivedBuffer[5];
            byte mm = receivedBuffer[6];
            byte ss = receivedBuffer[7];
            try {
                deviceTime = GetDateTimeFromBCD(yy, mo, dd, hh, mm, ss);
                return true;

            }
            catch {
                data.Error = ErrorEnum.ERR_WRONG_BCD_DATE;
                deviceTime = DateTime.MinValue;
                return false;
            }
        }
        /// <summary>
        /// Converts an SA94 float to IEEE single. Byte 0 is the exponent, byte 1 holds the sign and
        /// the high mantissa, and bytes 2 and 3 hold the low mantissa. The exponent drops by 2, or
        /// to 0 when it is 0 or 1. Its low bit becomes the top of the third IEEE byte, and its
        /// upper bits plus the sign form the top byte. SA94 81 00 00 00 gives 1.0f. Byte 0 of the
        /// caller's array is overwritten.
        /// </summary>
        private float ParseSA94Single(byte[] bytes) {
            byte sign = (byte)(bytes[1] & 0x80);
            bytes[0] = ((bytes[0] & 0xFE) == 0 ? (byte)(0) : (byte)(bytes[0] - 2));

            return BitConverter.ToSingle(new byte[] {
                bytes[3],
                bytes[2],
                (byte)(((bytes[0] & 0x01) * 128) | (bytes[1] & 0x7F)),
                (byte)(((bytes[0] & 0xFE) >> 1) | sign)
            }, 0);
        }
        /// <summary>
        /// Парсит архив журнала аварий
        /// </summary>
        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data) {
            // Returns journal columns: index, time and the remaining fields. It returns an empty
            // list when it has answered directly through Value or has only issued another request.
            List<string> result = new List<string>();
            // The structure step repeats the two-round date and time read. The combined date is
            // only checked for valid BCD, and the result is the list of field names.
            if(IsGetArchiveStructure(data)) {
                //Если ответ на дату, сохраняем его и следующим идет ответ на время
                if(data.EquipTask.Tag == null) {
                    data.EquipTask.Tag = data.ResponseData;
                    OnProcessRequest(data);
                    return result;
                }
                //Если ответ на время, разбираем и возвращаем
                else if(!(data.EquipTask.Tag is byte[])) {
                    data.Error = ErrorEnum.ERR_FIELD_UNKNOWN;
                    return result;
                }

                byte[] firstRawResponseData = (byte[])data.EquipTask.Tag;
                try {
                    DateTime dateTime = GetDateTimeFromBCD(data.ResponseData[3], data.ResponseData[2], data.ResponseData[1], firstRawResponseData[1], firstRawResponseData[2], firstRawResponseData[3]);
                }
                catch {
                    data.Error = ErrorEnum.ERR_WRONG_BCD_DATE;
                    return result;
                }

                // The result is the names from GetFieldNameStrings; the parsed date itself is not
                // used further.
                result = GetFieldNameStrings(data, true).ToList();
            }
            else {
                int jEventIndex = data.EquipTask.RowKey.GetIndex();
                // The standard layout holds event indices 0..4031, that is 2016 per segment.
                // Beyond that, Value is written directly as a no-data line for the index. The
                // empty result keeps OnProcessResponceInternal from overwriting it.
                if(!IsExtendedStatistics(data) && jEventIndex > 4031) {//Максимально допустимый индекс - 4031
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = $"\t{jEventIndex}\u000C\tНет данных\u000C";
                    data.Error = ErrorEnum.Ok;
                    return result;
                }

                byte[] rspBuffer = new byte[data.ResponseData.Length];
                Array.Copy(data.ResponseData, rspBuffer, data.ResponseData.Length);

                // A block that is all 0xFF is treated as unwritten and produces the same no-data
                // line.
                if(!rspBuffer.All(val => val == 0xFF)) {
                    // Only fields that have both a device data type and a storage setting take
                    // part.
                    var mapFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);

                    int position = 0;
                    if(!IsExtendedStatistics(data)) {
                        if(jEventIndex < 2016) {
                            // The slot within the block uses the same arithmetic as
                            // FillRequestReadJournal, with a remainder instead of a quotient.
                            // Index 2020 gives slot 4, so bytes 32..39.
                            position = (jEventIndex + 32) % 16;//16 записей в блоке
                        }
                        else {
                            position = (jEventIndex + 32 - 2016) % 16;//16 записей в блоке
                        }
                    }
                    else {
                        if(jEventIndex < 8192) {
                            position = jEventIndex % 16;//16 записей в блоке
                        }
                        else {
                            position = (jEventIndex - 8192) % 16;//16 записей в блоке
                        }
                    }

                    //8 байт в одной записи журнала 94
                    byte[] rawJournalEventBytes = new byte[8];
                    rawJournalEventBytes = rspBuffer.Skip(position * 8).Take(8).ToArray();

                    // An event with an invalid BCD date becomes a no-data line with Ok. This
                    // replaces the ERR_WRONG_BCD_DATE set by FillDateTimeFromJournal.
                    if(!FillDateTimeFromJournal(data, rawJournalEventBytes, out DateTime eventTime)) {
                        data.TableKey = data.EquipTask.RowKey;
                        data.Value = $"\t{jEventIndex}\u000C\tНет данных\u000C";
                        data.Error = ErrorEnum.Ok;
                        return result;
                    }

                    // The first two columns are the event index and its time, formatted with the
                    // Russian culture.
                    result.Add(jEventIndex.ToString());
                    result.Add(eventTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    //Возвращает все параметры конкретной записи архива
                    object value = null;
                    // The first two mapped fields are skipped, matching the two columns already
                    // added.
                    foreach(TableFieldInfo fi in mapFields.Skip(2)) {
                        switch(fi.Name) {
                            // The low seven bits of byte 0 give the event code and the top bit
                            // gives the flag. Byte 0x85 yields code 5 and flag 1.
                            case "НС":
                                value = (byte)(rawJournalEventBytes[0] & 0x7F);
                                break;
                            case "Флаг_устр_НС":
                                value = (byte)((rawJournalEventBytes[0] & 0x80) >> 7);
                                break;
                        }

                        result.Add(ConvertDataValueToStrValue(value, true));
                    }
                }
                else {
                    // Unwritten block case: the no-data line is written directly and the empty
                    // result is returned.
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = $"\t{jEventIndex}\u000C\tНет данных\u000C";
                    data.Error = ErrorEnum.Ok;
                    return result;
                }
            }

            return result;
        }
        /// <summary>
        /// Парсит архив журнала измерений
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data) {
            // A new state object is used only by the structure step. Every later step takes the
            // one stored in Tag.
            List<string> result = new List<string>();
            SA94_ArchiveData saD = new SA94_ArchiveData();

            // The structure step reads device date and time in two round trips. It stores them as
            // DeviceTime in a fresh state that replaces the raw bytes in Tag, and returns "Time"
            // followed by the version's field headers.
            if(IsGetArchiveStructure(data)) {
                //Если ответ на дату, сохраняем его и следующим идет ответ на время
                if(data.EquipTask.Tag == null) {
                    data.EquipTask.Tag = data.ResponseData;
                    OnProcessRequest(data);
                    return result;
                }
                //Если ответ на время, разбираем и возвращаем
                else if(!(data.EquipTask.Tag is byte[])) {
                    data.Error = ErrorEnum.ERR_FIELD_UNKNOWN;
                    return result;
                }

                byte[] firstRawResponseData = (byte[])data.EquipTask.Tag;
                DateTime dateTime;
                try {
                    dateTime = GetDateTimeFromBCD(data.ResponseData[3], data.ResponseData[2], data.ResponseData[1], firstRawResponseData[1], firstRawResponseData[2], firstRawResponseData[3]);
                }
                catch {
                    data.Error = ErrorEnum.ERR_WRONG_BCD_DATE;
                    return result;
                }

                // DeviceTime later bounds the search: rows at or after it have no data, and it
                // supplies the default end date of a half.
                saD.DeviceTime = dateTime;
                data.EquipTask.Tag = saD;
                result.Add("Time");
                result.AddRange(GetSA94FieldNameHeaders(data));
            }
            else {
                // Every non-structure step needs the state left by the structure step.
                if(data.EquipTask.Tag == null || !(data.EquipTask.Tag is SA94_ArchiveData)) {
                    data.Error = ErrorEnum.ERR_TAG_IS_NULL;
                    return result;
                }
                saD = (SA94_ArchiveData)data.EquipTask.Tag;

                // Stage 1 takes the first record of block 0 of the first half as that half's
                // start. An all-0xFF block means the half is empty. A date that will not parse
                // returns without advancing Stage.
                if(data.EquipTask.Stage == 1) {
                    //Начало первой половины архива
                    byte[] responseData = data.ResponseData;
                    if(responseData.All(x => x == 0xFF)) {
                        saD.FirstHalfStartDate = DateTime.MinValue;
                    }
                    else {
                        if(!ParseArchiveDate(data, responseData, 0, out saD.FirstHalfStartDate)) {
                            return result;
                        }
                    }
                    data.EquipTask.Tag = saD;
                    // Raising Stage and calling OnProcessRequest issues the stage 2 read from
                    // inside this response.
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return result;
                }
                else if(data.EquipTask.Stage == 2) {
                    //Начало второй половины архива
                    byte[] responseData = data.ResponseData;
                    if(responseData.All(x => x == 0xFF)) {
                        saD.SecondHalfStartDate = DateTime.MinValue;
                    }
                    else {
                        if(!ParseArchiveDate(data, responseData, 0, out saD.SecondHalfStartDate)) {
                            return result;
                        }
                    }
                    data.EquipTask.Tag = saD;
                    // With both halves empty there is nothing to search, so the task ends with
                    // ERR_ARCHIVE_IS_EMPTY.
                    if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                        data.Error = ErrorEnum.ERR_ARCHIVE_IS_EMPTY;
                        return result;
                    }
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return result;
                }
                //Вычисляем конечные даты половин
                else if(data.EquipTask.Stage == 3) {
                    //Последняя запись в блоке
                    int FROM = !IsExtendedStatistics(data) ? 3 : 1;

                    // The last record of the block, slot 3 of 4 or slot 1 of 2, holds the latest
                    // date in the half. That is bytes 96..127 in the standard layout or 64..127 in
                    // the extended one.
                    int recordSize = GetArchiveRecordSize(data);
                    var record = data.ResponseData.Skip(recordSize * FROM).Take(recordSize).ToArray();

                    // With both halves filled, the earlier-started half was read, matching the
                    // request side. An unwritten last record there fails with
                    // ERR_ARCHIVE_HALF_END_IS_EMPTY.
                    if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                        if(!record.All(x => x == 0xFF)) {
                            if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                                if(!ParseArchiveDate(data, record, out saD.FirstHalfEndDate)) {
                                    return result;
                                }
                            }
                            else {
                                if(!ParseArchiveDate(data, record, out saD.SecondHalfEndDate)) {
                                    return result;
                                }
                            }
                        }
                        else {
                            data.Error = ErrorEnum.ERR_ARCHIVE_HALF_END_IS_EMPTY;
                            return result;
                        }
                    }
                    else {
                        // With one half filled, an unwritten last record means the first half is
                        // still partly empty, and its end is set to the step before DeviceTime.
                        // The same condition with only the second half filled fails with
                        // ERR_ARCHIVE_END_IS_FILLWITHFF.
                        if(record.All(x => x == 0xFF)) {
                            if(saD.FirstHalfStartDate != DateTime.MinValue) {
                                ArchiveTimeStamp lastStamp = new ArchiveTimeStamp(data.EquipTask.Span, saD.DeviceTime) - 1;
                                DateTime rcDate1 = data.EquipTask.TableContractTime.ArchiveToContractStartTime(lastStamp);
                                saD.FirstHalfEndDate = rcDate1;
                            }
                            else if(saD.SecondHalfStartDate != DateTime.MinValue) {
                                data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                                return result;
                            }
                        }
                        else {
                            if(saD.FirstHalfStartDate != DateTime.MinValue) {
                                if(!ParseArchiveDate(data, record, out saD.FirstHalfEndDate)) {
                                    return result;
                                }
                            }
                            else if(saD.SecondHalfStartDate != DateTime.MinValue) {
                                if(!ParseArchiveDate(data, record, out saD.SecondHalfEndDate)) {
                                    return result;
                                }
                            }
                        }
                    }

                    // The binary search bounds span the whole segment: 0..511 in the standard
                    // layout and 0..1023 in the extended one. The stage 4 request is issued next.
                    saD.LeftIndex = 0;
                    saD.RightIndex = CountOfBlocksInSegment(data) * CountOfArchivesInBlock(data) - 1;
                    data.EquipTask.Tag = saD;
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return result;
                }
                else {
                    // From stage 4 on, each reply is checked against the row's stamp, and the
                    // search either returns the record or changes its state and asks for another
                    // block.
                    DateTime taskDate = data.EquipTask.RowKey.GetTime();
                    ArchiveTimeStamp ats = data.EquipTask.TimeStampRow;

                    if(saD.SearchAlgorithm == 0) {//Приближенный поиск
                        ArchiveTimeStamp dateTimeSb = new ArchiveTimeStamp(data.EquipTask.Span, saD.DeviceTime);
                        // Rows at or after the device time have no record yet. The no-data answer
                        // is keyed by the contract end time of the row's interval.
                        if(ats >= dateTimeSb) {
                            ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                        }

                        // index is the slot inside the block. CalcArchiveIndex computes it from
                        // the same start stamp that CalcBlockIndex used when building the request.
                        int index = -1;

                        if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate == DateTime.MinValue) {
                            // The date checks mirror those in FillRequestReadArchive, so this is
                            // the reply to the segment 0 placeholder read.
                            if(taskDate < saD.FirstHalfStartDate || taskDate > saD.FirstHalfEndDate) {
                                ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                            }
                            ArchiveTimeStamp dateTime0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.FirstHalfStartDate);

                            if(!CalcArchiveIndex(data, dateTime0, ats, out index)) {
                                return result;
                            }
                        }
                        else if(saD.FirstHalfStartDate == DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                            if(taskDate < saD.SecondHalfStartDate || taskDate > saD.SecondHalfEndDate) {
                                ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                            }
                            ArchiveTimeStamp dateTime0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.SecondHalfStartDate);

                            if(!CalcArchiveIndex(data, dateTime0, ats, out index)) {
                                return result;
                            }
                        }
                        else if(saD.FirstHalfStartDate != DateTime.MinValue && saD.SecondHalfStartDate != DateTime.MinValue) {
                            ArchiveTimeStamp dateTime0 = new ArchiveTimeStamp(data.EquipTask.Span, saD.FirstHalfStartDate);
                            ArchiveTimeStamp dateTime1 = new ArchiveTimeStamp(data.EquipTask.Span, saD.SecondHalfStartDate);

                            if(saD.FirstHalfStartDate < saD.SecondHalfStartDate) {
                                if(taskDate < saD.FirstHalfStartDate) {
                                    ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                }
                                else if(taskDate < saD.SecondHalfStartDate) {
                                    if(!CalcArchiveIndex(data, dateTime0, ats, out index)) {
                                        return result;
                                    }
                                }
                                else if(taskDate >= saD.SecondHalfStartDate) {
                                    if(!CalcArchiveIndex(data, dateTime1, ats, out index)) {
                                        return result;
                                    }
                                }
                                else {
                                    data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                                    return result;
                                }
                            }
                            else if(saD.FirstHalfStartDate > saD.SecondHalfStartDate) {
                                if(taskDate < saD.SecondHalfStartDate) {
                                    ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                }
                                else if(taskDate < saD.FirstHalfStartDate) {
                                    if(!CalcArchiveIndex(data, dateTime1, ats, out index)) {
                                        return result;
                                    }
                                }
                                else if(taskDate >= saD.FirstHalfStartDate) {
                                    if(!CalcArchiveIndex(data, dateTime0, ats, out index)) {
                                        return result;
                                    }
                                }
                                else {
                                    data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                                    return result;
                                }
                            }
                            else {
                                data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                                return result;
                            }
                        }
                        else {
                            data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                            return result;
                        }

                        if(index == -1) {
                            data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                            return result;
                        }
                        // The record at slot index is cut from the returned block.
                        int recordSize = GetArchiveRecordSize(data);
                        byte[] record = data.ResponseData.Skip(recordSize * index).Take(recordSize).ToArray();
                        // A record that will not parse switches to binary search with the bounds
                        // left by stage 3, and the next block is requested at once.
                        if(!ParseArchiveDate(data, record, out DateTime rawRecordDate)) {
                            saD.SearchAlgorithm = 1;
                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }

                        ArchiveTimeStamp recordDate = new ArchiveTimeStamp(data.EquipTask.Span, rawRecordDate);
                        // The estimate hit the row. SearchIndex is moved back one so that the next
                        // row continues with a linear step. If it falls below 0, the next row uses
                        // the estimate again.
                        if(ArchiveTimeStamp.GetDifferenceAbs(ats, recordDate) == 0) {
                            saD.SearchIndex--;
                            if(saD.SearchIndex < 0) {
                                saD.SearchAlgorithm = 0;
                            }
                            else {
                                saD.SearchAlgorithm = 2;
                            }
                            data.EquipTask.Tag = saD;

                            List<TableFieldInfo> mapFields = GetTableFields(data);
                            ArchiveTimeStamp ars1 = data.EquipTask.TableContractTime.TimeToContractStart(rawRecordDate);
                            // The row time is written as the contract end time of the record's
                            // interval, followed by one string per mapped field.
                            result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars1).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(ParseFields(data, record, mapFields));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars1));
                        }
                        else {
                            // The estimate missed, so binary search takes over and the next block
                            // is requested.
                            saD.SearchAlgorithm = 1;
                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }
                    }
                    else if(saD.SearchAlgorithm == 1) {//Бинарный поиск
                        // When the bounds are at most one apart, linear search starts from
                        // RightIndex.
                        if(saD.RightIndex - saD.LeftIndex <= 1) {
                            saD.SearchIndex = saD.RightIndex;
                            saD.SearchAlgorithm = 2;

                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }

                        int index = -1;
                        // The midpoint gives the slot as its remainder, matching the block chosen
                        // on the request side from its quotient. Midpoint 255 in the standard
                        // layout is slot 3.
                        int middleIndex = (saD.LeftIndex + saD.RightIndex) / 2;
                        index = middleIndex % CountOfArchivesInBlock(data);
                        if(index == -1) {
                            data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                            return result;
                        }
                        int recordSize = GetArchiveRecordSize(data);
                        byte[] record = data.ResponseData.Skip(recordSize * index).Take(recordSize).ToArray();
                        // A record that will not parse is treated as lying above the target, so
                        // the right bound moves to the midpoint.
                        if(!ParseArchiveDate(data, record, out DateTime rawRecordDate)) {
                            saD.RightIndex = middleIndex;
                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }

                        ArchiveTimeStamp recordDate = new ArchiveTimeStamp(data.EquipTask.Span, rawRecordDate);
                        // On a hit, linear search continues from the record before the midpoint
                        // for the next row.
                        if(ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, recordDate) == 0) {
                            saD.SearchAlgorithm = 2;
                            saD.SearchIndex = middleIndex;
                            saD.SearchIndex--;

                            List<TableFieldInfo> mapFields = GetTableFields(data);
                            ArchiveTimeStamp ars0 = data.EquipTask.TableContractTime.TimeToContractStart(rawRecordDate);
                            result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars0).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(ParseFields(data, record, mapFields));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars0));
                        }
                        else {
                            // Halves the range toward the row. The bounds move to the midpoint
                            // itself rather than one past it, which is why the loop ends on a
                            // width of 1.
                            if(data.EquipTask.TimeStampRow < recordDate) {
                                saD.RightIndex = middleIndex;
                            }
                            else {
                                saD.LeftIndex = middleIndex;
                            }
                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }
                    }
                    else if(saD.SearchAlgorithm == 2) {//Линейный поиск
                        // Linear search ran past the first record without a hit, so the row gets
                        // no-data strings for its task.
                        if(saD.SearchIndex < 0) {
                            return GetStringsNoData(data.EquipTask);
                        }
                        // An index beyond the segment is clamped to the last record, 511 or 1023,
                        // and requested again.
                        if(saD.SearchIndex >= CountOfBlocksInSegment(data) * CountOfArchivesInBlock(data)) {
                            saD.SearchIndex = CountOfBlocksInSegment(data) * CountOfArchivesInBlock(data) - 1;
                            data.EquipTask.Tag = saD;
                            OnProcessRequest(data);
                            return result;
                        }

                        int index = -1;
                        // The slot inside the block is the remainder of SearchIndex, matching the
                        // block the request side chose from its quotient.
                        index = saD.SearchIndex % CountOfArchivesInBlock(data);
                        if(index == -1) {
                            data.Error = ErrorEnum.ERR_ARCHIVE_END_IS_FILLWITHFF;
                            return result;
                        }
                        int recordSize = GetArchiveRecordSize(data);
                        byte[] record = data.ResponseData.Skip(recordSize * index).Take(recordSize).ToArray();
                        // In linear search an unparseable record means the row has no data; unlike
                        // the other modes, the search does not switch.
                        if(!ParseArchiveDate(data, record, out DateTime rawRecordDate)) {
                            ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                        }

                        ArchiveTimeStamp recordDate = new ArchiveTimeStamp(data.EquipTask.Span, rawRecordDate);
                        // On a hit, the index steps back one for the next row. When it falls below
                        // 0, estimation restarts with full bounds.
                        if(ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, recordDate) == 0) {
                            //Регулировка индекса в линейном алгоритме
                            saD.SearchIndex--;
                            if(saD.SearchIndex < 0) {
                                saD.SearchAlgorithm = 0;
                                saD.LeftIndex = 0;
                                saD.RightIndex = CountOfBlocksInSegment(data) * CountOfArchivesInBlock(data) - 1;
                            }
                            data.EquipTask.Tag = saD;

                            List<TableFieldInfo> mapFields = GetTableFields(data);
                            ArchiveTimeStamp ars2 = data.EquipTask.TableContractTime.TimeToContractStart(rawRecordDate);
                            result.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars2).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            result.AddRange(ParseFields(data, record, mapFields));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(ars2));
                        }
                        else {
                            // A record newer than the row means stepping back one record and
                            // requesting again. A record older than the row means the row is
                            // missing, so no data is returned.
                            if(data.EquipTask.TimeStampRow < recordDate) {
                                //Регулировка индекса в линейном алгоритме
                                saD.SearchIndex--;
                                if(saD.SearchIndex < 0) {
                                    saD.SearchAlgorithm = 0;
                                    saD.LeftIndex = 0;
                                    saD.RightIndex = CountOfBlocksInSegment(data) * CountOfArchivesInBlock(data) - 1;
                                }
                                data.EquipTask.Tag = saD;

                                OnProcessRequest(data);
                                return result;
                            }
                            else {
                                ArchiveTimeStamp noDataStamp = data.EquipTask.TableContractTime.TimeToContractStart(data.EquipTask.RowKey.GetTime());
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(noDataStamp));
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Парсит строку журнала измерений
        /// </summary>
        private List<string> ParseFields(ProcessResponseData data, byte[] record, IEnumerable<TableFieldInfo> tableFields) {
            // Converts one archive record into one string per table field that the version's
            // SA94Field list locates by name. Each field takes size bytes at its position, so
            // output order follows tableFields.
            List<string> result = new List<string>();

            object value;
            var fields = GetFieldsSA94ByVersion(data);
            foreach(TableFieldInfo fi in tableFields) {
                if(fi.DataTypeRealDevice != null && fi.StoreNatural != null) {
                    int pos;
                    if((pos = SA94Field.GetPositionByName(fields, fi.Name)) != -1) {
                        int size;
                        if((size = SA94Field.GetSizeByName(fields, fi.Name)) != -1) {
                            value = null;

                            // DataTypeRealDevice.Bag must hold an SA94Field, or the cast throws
                            // InvalidCastException. Fields without the special-format flag are
                            // SA94 floats.
                            if(!((SA94Field)fi.DataTypeRealDevice.Bag).IsSpecialDataFormatField) {
                                value = ParseSA94Single(record.Skip(pos).Take(size).ToArray());
                            }
                            else {
                                switch(fi.Settings.MeasureUnitGroup.Type) {
                                    case MeasureUnitGroupTypeEnum.Pressure:
                                        // Pressure fields are big-endian integers. With parameter
                                        // 1501 and the extended layout, names containing "Tрабс"
                                        // are read as Int32 over size + 1 bytes, and the others as
                                        // Int16 doubled. Parameter 1500 reads a plain Int16. Other
                                        // cases leave the value null.
                                        if(data.EquipTask.ReqParam.ParamNumber == 1501 && IsExtendedStatistics(data)) {
                                            if(fi.Name.Contains("Tрабс")) {
                                                value = BitConverter.ToInt32(record.Skip(pos).Take(size + 1).Reverse().ToArray(), 0);
                                            }
                                            else {
                                                value = BitConverter.ToInt16(record.Skip(pos).Take(size).Reverse().ToArray(), 0) * 2;
                                            }
                                        }
                                        else if(data.EquipTask.ReqParam.ParamNumber == 1500) {
                                            value = BitConverter.ToInt16(record.Skip(pos).Take(size).Reverse().ToArray(), 0);
                                        }
                                        break;
                                    case MeasureUnitGroupTypeEnum.AVERAGE_COUNT:
                                        // A 4-byte field is an SA94 float. Otherwise it is a
                                        // big-endian Int16 in hundredths, so 0x04D2 gives 12.34.
                                        if(size == 4) {
                                            value = ParseSA94Single(record.Skip(pos).Take(size).ToArray());
                                        }
                                        else {
                                            value = BitConverter.ToInt16(record.Skip(pos).Take(size).Reverse().ToArray(), 0) / 100d;
                                        }
                                        break;
                                    default:
                                        // Any other unit group is read as a big-endian Int16.
                                        value = VspCommonHelper.GetRawDataValue(record.Skip(pos).Take(size).Reverse().ToArray(), 0, TypeCode.Int16);//Все остальное
                                        break;
                                }
                            }

                            // Every located field adds one string, even when value stayed null.
                            result.Add(ConvertDataValueToStrValue(value, true));
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Возвращает имена полей архивной записи для версии устройства
        /// </summary>
        protected string[] GetSA94FieldNameHeaders(ProcessRequestData data) {
            // Header names come from the version's SA94Field list.
            return SA94Field.GetAllNames(GetFieldsSA94ByVersion(data));
        }
        protected List<TableFieldInfo> GetTableFields(ProcessRequestData data) {
            // Keeps table fields that have both a storage setting and a device data type, then
            // orders them by the version headers.
            IEnumerable<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null);
            return GetIntersectionOfFieldsByVersion(data, fields);
        }
        /// <summary>
        /// The result follows header order. Headers without a matching table field are dropped, and
        /// null headers give a null result.
        /// </summary>
        protected List<TableFieldInfo> GetIntersectionOfFieldsByVersion(ProcessRequestData data, IEnumerable<TableFieldInfo> fields) {
            List<TableFieldInfo> result = new List<TableFieldInfo>();

            string[] fieldNames = GetSA94FieldNameHeaders(data);
            if(fieldNames == null) {
                return null;
            }

            foreach(string header in fieldNames) {
                TableFieldInfo fi;
                // The first table field whose name matches the header exactly is used.
                if((fi = fields.FirstOrDefault(f => f.Name == header)) != null) {
                    result.Add(fi);
                }
            }

            return result;
        }
        #endregion

        #region Common calculation methods
        /// <summary>
        /// Вычисляет индекс блока в смещении
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        /// <param name="firstDate">Первая дата, на основе которой происходят вычисления</param>
        /// <param name="taskTime">Дата задачи</param>
        /// <param name="blockIndex">Результирующее смещение в сегменте [0-N]</param>
        /// <returns>True - если вычисления верны, False - если была обнаружена ошибка</returns>
        protected bool CalcBlockIndex(ProcessRequestData data, DateTime firstDate, DateTime taskTime, out int blockIndex) {
            // Converts the record count between the two dates into a block number by dividing by
            // records per block.
            blockIndex = GetCountBetweenArchiveRecords(data, firstDate, taskTime) / CountOfArchivesInBlock(data);

            return (data.Error == ErrorEnum.Unknown || data.Error == ErrorEnum.Ok);
        }
        /// <summary>
        /// Besides the block number, this overload stores the distance as SearchIndex. The response
        /// side uses it as the starting point when estimation gives way to linear search.
        /// </summary>
        protected bool CalcBlockIndex(ProcessRequestData data, ArchiveTimeStamp firstDateStamp, ArchiveTimeStamp taskTimeStamp, out int blockIndex) {
            if(data.EquipTask.Tag == null || !(data.EquipTask.Tag is SA94_ArchiveData)) {
                data.Error = ErrorEnum.ERR_TAG_IS_NULL;
            }
            SA94_ArchiveData saD = (SA94_ArchiveData)data.EquipTask.Tag;

            // The distance counts archive steps between the half's start stamp and the row stamp.
            int cntwn = ArchiveTimeStamp.GetDifferenceAbs(firstDateStamp, taskTimeStamp);
            saD.SearchIndex = cntwn;
            data.EquipTask.Tag = saD;
            blockIndex = cntwn / CountOfArchivesInBlock(data);

            return (data.Error == ErrorEnum.Unknown || data.Error == ErrorEnum.Ok);
        }
        /// <summary>
        /// Вычисляет смещение архивной записи в блоке с записями
        /// </summary>
        /// <param name="data">Данные для обработки запроса опроса</param>
        /// <param name="firstDate">Первая дата, на основе которой происходят вычисления</param>
        /// <param name="taskTime">Дата задачи</param>
        /// <param name="archiveIndex">Результирующее смещение в блоке с архивными записями [0-N]</param>
        /// <returns>True - если вычисления верны, False - если была обнаружена ошибка</returns>
        protected bool CalcArchiveIndex(ProcessRequestData data, DateTime firstDate, DateTime taskTime, out int archiveIndex) {
            // The remainder of the record count gives the slot inside the block chosen by
            // CalcBlockIndex.
            archiveIndex = GetCountBetweenArchiveRecords(data, firstDate, taskTime) % CountOfArchivesInBlock(data);

            return (data.Error == ErrorEnum.Unknown || data.Error == ErrorEnum.Ok);
        }
        protected bool CalcArchiveIndex(ProcessRequestData data, ArchiveTimeStamp firstDateStamp, ArchiveTimeStamp taskTimeStamp, out int archiveIndex) {
            int cntwn = ArchiveTimeStamp.GetDifferenceAbs(firstDateStamp, taskTimeStamp);
            // With a distance of 9 in the standard layout the slot is 1. The block, 2, comes from
            // the matching CalcBlockIndex call.
            archiveIndex = cntwn % CountOfArchivesInBlock(data);

            return (data.Error == ErrorEnum.Unknown || data.Error == ErrorEnum.Ok);
        }
        #endregion

        #region Common parse static methods
        /// <summary>
        /// Парсит год, месяц, день, часы, минуты, секунды в формате BCD в дату
        /// </summary>
        public static DateTime GetDateTimeFromBCD(int bcdYear, int bcdMonth, int bcdDay, int bcdHour, int bcdMin, int bcdSec) {
            // Two-digit years below 95 fall in the 2000s and the rest in the 1900s, so 0x24 gives
            // 2024 and 0x97 gives 1997. Out-of-range fields make the DateTime constructor throw
            // ArgumentOutOfRangeException, which the callers catch.
            int year = BitwiseHelper.BcdToDec(bcdYear);
            return new DateTime(year < 95 ? year + 2000 : year + 1900, BitwiseHelper.BcdToDec(bcdMonth), BitwiseHelper.BcdToDec(bcdDay), BitwiseHelper.BcdToDec(bcdHour), BitwiseHelper.BcdToDec(bcdMin), BitwiseHelper.BcdToDec(bcdSec));
        }
        #endregion

        /// <summary>
        /// RTS is always enabled. For the listed types, Protocol 0, 1 and 2 select 8 data bits and
        /// one stop bit with no, even or odd parity. Other Protocol values and other types keep the
        /// existing framing.
        /// </summary>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties) {
            portProperties.RtsEnable = true;
            switch(EquipTypeInfo.Code) {
                case EquipTypeCodeEnum.SA94VI:
                case EquipTypeCodeEnum.SA94VAE:
                case EquipTypeCodeEnum.CPSE_VAE:
                case EquipTypeCodeEnum.SA94VAE_AL12:
                case EquipTypeCodeEnum.BARKAN_PG:
                    if(Equip.EquipDef.Protocol == 0) {
                        portProperties.DataBits = 8;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.None;
                    }
                    else if(Equip.EquipDef.Protocol == 1) {
                        portProperties.DataBits = 8;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.Even;
                    }
                    else if(Equip.EquipDef.Protocol == 2) {
                        portProperties.DataBits = 8;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.Odd;
                    }
                    break;
            }
        }
    }
}
