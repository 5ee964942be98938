/*
 * Builds Modbus RTU request frames for UVR011 devices and turns their replies into value strings,
 * running most exchanges as several steps that share state through data.EquipTask.Stage and the
 * UVR011TagInfo object kept in data.EquipTask.Tag. For a plain parameter, stage 0 fetches an
 * address structure table, and the next stage reads the register whose address sits in that table
 * at the ReadCode offset. For an archive (format 65, array format 0x3F), the steps fetch the
 * archive configuration, then the timestamps of the first, youngest and oldest slots, and then
 * walk a search index through the circular archive until a record's time equals the requested row
 * time. Each response handler stores what it learned in the tag, increments Stage and calls
 * OnProcessRequest to build the next request at once. The stage numbers used by the request
 * builders and the parsers must therefore match. The only write supported is setting the clock
 * (format 100) as BCD date and time bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBusRTU для устройств УВР011
    /// </summary>
    public class UVR011ModbusDriver : GallezaModBusRTUDriver
    {
        #region Константы
        /// <summary>
        /// Формат архива
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;
        /// <summary>
        /// Формат часов начала договорного времени
        /// </summary>
        public const int FORMAT_CONTRACT_HOUR = 300;
        /// <summary>
        /// Формат минут начала договорного времени
        /// </summary>
        public const int FORMAT_CONTRACT_TIME = 301;
        #endregion Константы

        #region Конструктор
        /// <summary>
        /// Создание нового драйвера ModBusRTU для устройств УВР011
        /// </summary>
        public UVR011ModbusDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        #endregion Конструктор

        #region Формирование запроса
        /// <summary>
        /// Формирование запроса согласно протоколу для ModBus RTU
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The frame is collected in a list and copied into data.RequestData only at the end,
            // so a return made directly in this method leaves RequestData unchanged and reports
            // only data.Error.
            List<byte> request = new List<byte>();

            //Запись "заголовка" запроса
            request.Add(0x00);

            //запрос на архив
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                // The archive check comes before the function-number check, so format 65 takes
                // this path even when FunctionNumber is 0x03; the archive builder appends to the
                // same list after the leading 0x00.
                ProcessArchiveRequest(data, request);
            }
            //стандартный запрос
            else if (data.EquipTask.ReqParam.FunctionNumber == 0x03)
            {
                //запрос структуры (2 версия протокола ModBus)
                if (data.EquipTask.Stage == 0)
                {
                    //запись "заголовка" запроса
                    request.Add(0x03); //код функции
                    // Stage 0 asks for the address structure table; GetParsedParam stores that
                    // reply in a new UVR011TagInfo, which the next stage indexes with ReadCode.
                    request.Add(0x80); //версия протокола 2 ModBus RTU
                    request.Add(0x00); //адрес (старший)
                    request.Add(0x00); //адрес (младший)
                    request.Add(0x08); //размер запроса
                }
                //стандартный запрос
                else
                {
                    // Later stages need the tag left by the stage 0 reply, because without the
                    // table no register address can be resolved.
                    if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is UVR011TagInfo))
                    {
                        data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR;
                        return;
                    }
                    UVR011TagInfo tag = (UVR011TagInfo)(data.EquipTask.Tag);

                    //запись "заголовка" запроса
                    request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

                    //если используется расширенная память - получение адреса считывания из структуры запросов
                    int offset = data.EquipTask.ReqParam.ReadCode;

                    byte[] bufferAdress = new byte[2];

                    // ReadCode is used as a byte offset into the structure table; Array.Copy
                    // throws if fewer than two bytes remain after it.
                    Array.Copy(tag.AdressStructureArray, offset, bufferAdress, 0, 2);
                    // The table holds the address high byte first, and reversing lets BitConverter
                    // read it on a little-endian machine: table bytes 0x12 0x34 give ParamAddress
                    // 0x1234.
                    Array.Reverse(bufferAdress);

                    tag.ParamAddress = BitConverter.ToUInt16(bufferAdress, 0);
                    data.EquipTask.Tag = tag;
                    // The address goes out high byte first, so 0x1234 is sent as 0x12 then 0x34.
                    request.Add((byte)(tag.ParamAddress >> 8));
                    request.Add((byte)(tag.ParamAddress & 0xFF));


                    // RawDataSize counts bytes, but the frame carries a count of 16-bit registers
                    // rounded up: 8 bytes give 4 registers and 5 bytes give 3.
                    int readSize = data.EquipTask.ReqParam.RawDataSize;

                    // A zero size is refused before any count bytes are added.
                    if (readSize == 0)
                    {
                        data.Error = ErrorEnum.ERR_INVALID_REQUEST_READ_DATA_SIZE;
                        return;
                    }

                    //2 байта на запрос согласно протоколу
                    readSize = (((readSize % 2) == 0) ? (readSize >> 1) : ((readSize + 1) >> 1));

                    // The register count is also sent high byte first, so 3 registers become 0x00
                    // 0x03.
                    request.Add((byte)(readSize >> 8));
                    request.Add((byte)(readSize & 0xFF));
                }
            }
            //для логгера
            else if (data.EquipTask.ReqParam.Format == 100)
            {
                // A format 100 request whose function number is not 0x03 gets this fixed
                // clock-read frame; its reply is decoded by the format 100 branch of
                // GetParsedParam, which reads seven time bytes from offset 4.
                request.Add(0x08);//размер
                request.Add(0x80);//версия
                request.Add(0x03);//код операции
                request.Add(0x7F);//адрес (старший)
                request.Add(0xFC);//адрес (младший)
            }

            // A request that matches none of the branches above is sent as the leading 0x00
            // followed by just these two bytes.
            request.Add(0x00);//последний байт Modbus должен быть равным 0 (далее как CRC)
            request.Add(0x00);//последний байт Modbus должен быть равным 0 (далее как CRC)

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Генерация запроса архива согласно протоколу для ModBus RTU
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            //запись адреса начала архивной записи для УВРов
            if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
            {
                //запрос адреса начала архива согласно формату 0х3F
                if (IsGetArchiveStructure(data))
                {
                    // IsGetArchiveStructure decides whether this is the structure step, which
                    // sends the same five bytes as the stage 0 parameter request; when ArrayFormat
                    // is not 0x3F, nothing is appended here.
                    request.Add(0x03); //код функции
                    request.Add(0x80); //версия протокола 2 ModBus RTU
                    request.Add(0x00); //адрес (старший)
                    request.Add(0x00); //адрес (младший)
                    request.Add(0x08); //размер запроса
                }
                else
                {
                    // Every later archive step needs the tag built from the structure reply,
                    // because all slot addresses are derived from it.
                    if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is UVR011TagInfo))
                    {
                        data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR;
                        return;
                    }

                    UVR011TagInfo tag = (UVR011TagInfo)
                                        (data.EquipTask.Tag);

                    //запрос второго байта адреса начала архива согласно формату 0х3F
                    if (data.EquipTask.Stage == 0)
                    {
                        request.Add(0x03); //код функции

                        //если используется расширенная память - получение адреса считывания из структуры запросов
                        int offset = data.EquipTask.ReqParam.ReadCode;

                        byte[] bufferAdress = new byte[2];

                        // As in the parameter path, two bytes of the structure table at ReadCode
                        // are turned into the address, reversed so that BitConverter reads the
                        // high-byte-first pair; here it is the address of the archive
                        // configuration block.
                        Array.Copy(tag.AdressStructureArray, offset, bufferAdress, 0, 2);
                        Array.Reverse(bufferAdress);

                        tag.ParamAddress = BitConverter.ToUInt16(bufferAdress, 0);
                        data.EquipTask.Tag = tag;
                        request.Add((byte)(tag.ParamAddress >> 8));
                        request.Add((byte)(tag.ParamAddress & 0xFF));

                        // Stage 0 always requests 0x82 bytes, which is 130 bytes or 65 registers,
                        // so the count bytes are 0x00 0x41; GetParsedArchive reads the
                        // configuration fields from this reply starting at RawDataOffset.
                        int readSize = 0x82;
                        if (readSize == 0)
                        {
                            data.Error = ErrorEnum.ERR_INVALID_REQUEST_READ_DATA_SIZE;
                            return;
                        }

                        readSize = (((readSize %
                                          2) == 0) ? (readSize >> 1) : ((readSize + 1) >> 1));

                        request.Add((byte)(readSize >> 8));
                        request.Add((byte)(readSize & 0xFF));
                    }
                    //запрос архива
                    else
                    {
                        // From stage 1 on, each frame holds these three bytes, a four-byte record
                        // address sent most significant byte first, and a two-byte register count;
                        // GetParsedArchive takes the timestamp of each reply from offset 5.
                        request.Add(0x08); //код функции
                        request.Add(0x80); //версия ModBus
                        request.Add(0x05); //код запроса архивной записи

                        //запрос начала архива
                        if (data.EquipTask.Stage == 1)
                        {
                            // Stage 1 reads the first slot to obtain StartRecordDateTime; an
                            // address such as 0x00012345 goes out as 00 01 23 45.
                            request.Add((byte)
                                        ((tag.StartArchiveRecordAddress &
                                          0xFF000000) >> 24));
                            request.Add((byte)
                                        ((tag.StartArchiveRecordAddress &
                                          0x00FF0000) >> 16));
                            request.Add((byte)
                                        ((tag.StartArchiveRecordAddress &
                                          0x0000FF00) >> 8));
                            request.Add((byte)
                                        ((tag.StartArchiveRecordAddress &
                                          0x000000FF)));
                        }
                        //запрос последней архивной записи
                        else if (data.EquipTask.Stage == 2)
                        {
                            //формирую индекс последней записи. Для этого беру тек индекс и вычитаю 1 - получается
                            //индекс последней (самой "молодой)" записи
                            if ((tag.CurrentArchiveRecordIndex == 0) &&
                                (tag.ArchiveRecordsCount == tag.ArchiveSize))
                            {
                                // The youngest record is taken as the slot before
                                // CurrentArchiveRecordIndex; at index 0 of a full archive this
                                // wraps to the last slot, so a 100-slot archive gives 99.
                                tag.YoungestArchiveRecordIndex =
                                    (ushort)(tag.ArchiveRecordsCount - 1);
                            }
                            else if ((tag.CurrentArchiveRecordIndex == 0) &&
                                     (tag.ArchiveRecordsCount <
                                      tag.ArchiveSize))
                            {
                                // In an archive that is not yet full and has a current index of 0,
                                // slot 0 is used as the youngest.
                                tag.YoungestArchiveRecordIndex = 0;
                            }
                            else
                            {
                                // A current index of 5 gives youngest index 4.
                                tag.YoungestArchiveRecordIndex =
                                    (ushort)(tag.CurrentArchiveRecordIndex - 1);
                            }

                            // Slot address = start + index × record length; for example, start
                            // 0x1000, length 32 and index 4 give 0x1080.
                            tag.YoungestArchiveRecordAddress =
                                tag.StartArchiveRecordAddress +
                                (uint)tag.YoungestArchiveRecordIndex *
                                (uint)tag.ArchiveRecordLength;

                            data.EquipTask.Tag = tag;

                            request.Add((byte)
                                        ((tag.YoungestArchiveRecordAddress &
                                          0xFF000000) >> 24));
                            request.Add((byte)
                                        ((tag.YoungestArchiveRecordAddress &
                                          0x00FF0000) >> 16));
                            request.Add((byte)
                                        ((tag.YoungestArchiveRecordAddress &
                                          0x0000FF00) >> 8));
                            request.Add((byte)
                                        ((tag.YoungestArchiveRecordAddress &
                                          0x000000FF)));
                        }
                        //запрос самой старой архивной записи
                        else if (data.EquipTask.Stage == 3)
                        {
                            //формирую индекс самой "старой" записи
                            if (tag.ArchiveRecordsCount == tag.ArchiveSize)
                            {
                                // Stage 3 relies on YoungestArchiveRecordIndex from stage 2, so
                                // stage 2 must run first; in a full archive whose current index is
                                // 0, the youngest is the last slot and the oldest is slot 0.
                                if (tag.CurrentArchiveRecordIndex == 0)
                                {
                                    tag.OldestArchiveRecordIndex = 0;
                                }
                                else
                                {
                                    // Otherwise, in a full archive the oldest slot directly
                                    // follows the youngest: current 5, youngest 4, oldest 5.
                                    tag.OldestArchiveRecordIndex =
                                        (ushort)(tag.YoungestArchiveRecordIndex + 1);
                                }
                            }
                            else
                            {
                                // An archive that is not full is taken to begin at slot 0.
                                tag.OldestArchiveRecordIndex = 0;
                            }

                            // The address uses the same formula as for the youngest slot.
                            tag.OldestArchiveRecordAddress =
                                tag.StartArchiveRecordAddress +
                                (uint)tag.OldestArchiveRecordIndex *
                                (uint)tag.ArchiveRecordLength;

                            // An index past the last slot, for example when
                            // CurrentArchiveRecordIndex equals ArchiveSize, puts the address
                            // beyond EndArchiveRecordAddress, and the address then falls back to
                            // the first slot.
                            if (tag.OldestArchiveRecordAddress >
                                tag.EndArchiveRecordAddress)
                            {
                                tag.OldestArchiveRecordAddress =
                                    tag.StartArchiveRecordAddress;
                            }
                            data.EquipTask.Tag = tag;

                            request.Add((byte)
                                        ((tag.OldestArchiveRecordAddress &
                                          0xFF000000) >> 24));
                            request.Add((byte)
                                        ((tag.OldestArchiveRecordAddress &
                                          0x00FF0000) >> 16));
                            request.Add((byte)
                                        ((tag.OldestArchiveRecordAddress &
                                          0x0000FF00) >> 8));
                            request.Add((byte)
                                        ((tag.OldestArchiveRecordAddress &
                                          0x000000FF)));
                        }
                        //запрос записи, полученной из смещения
                        else
                        {
                            // Stage 4 and later read the slot chosen by SearchIndex, which
                            // GetParsedArchive moves by one slot per reply; with start 0x1000,
                            // length 32 and SearchIndex 10, the address is 0x1140.
                            uint addr = tag.StartArchiveRecordAddress + (uint)tag.SearchIndex * (uint)tag.ArchiveRecordLength;
                            data.EquipTask.Tag = tag;

                            request.Add((byte)((addr & 0xFF000000) >> 24));
                            request.Add((byte)((addr & 0x00FF0000) >> 16));
                            request.Add((byte)((addr & 0x0000FF00) >> 8));
                            request.Add((byte)((addr & 0x000000FF)));
                        }

                        // From stage 1 on, the register count comes from RawDataSize, rounded up
                        // as in the parameter path: 37 bytes give 19 registers.
                        int readSize = data.EquipTask.ReqParam.RawDataSize;

                        //2 байта на запрос согласно протоколу
                        if (readSize == 0)
                        {
                            data.Error = ErrorEnum.ERR_INVALID_REQUEST_READ_DATA_SIZE;
                            return;
                        }

                        readSize = (((readSize %
                                          2) == 0) ? (readSize >> 1) : ((readSize + 1) >> 1));

                        request.Add((byte)(readSize >> 8));
                        request.Add((byte)(readSize & 0xFF));
                    }
                }
            }
        }

        /// <summary>
        /// Формирование запроса для записи согласно протоколу для ModBus RTU
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            //УВР-1: запрос текущего времени
            if (data.EquipTask.ReqParam.Format == 100)
            {
                // Without a value to write, no frame is built.
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.INT_ERR_FORMAT_PARSED_DATA_READ_DEV_WRITE_TABLE;
                    return;
                }
                // The frame starts with the same leading 0x00 as read requests and the 0x08 0x80
                // pair of the clock-read frame, with operation byte 0x04 instead of 0x03.
                List<byte> lBuffer = new List<byte>();
                lBuffer.Add(0x00);
                lBuffer.Add(0x08);
                lBuffer.Add(0x80);
                lBuffer.Add(0x04);

                DateTime newDateTime;

                // The text is parsed with the current culture; text that does not parse ends with
                // INT_ERR_FORMAT_DECIMAL_BITFIELD and no frame.
                if (!DateTime.TryParse(data.EquipTask.ValueWrite, out newDateTime))
                {
                    data.Error = ErrorEnum.INT_ERR_FORMAT_DECIMAL_BITFIELD;
                    return;
                }

                // The seven bytes are in the order GetParsedDateTime reads: seconds, minutes,
                // hours, day of week, day, month and two-digit year.
                byte[] dtBytes = new byte[7];
                dtBytes[0] = (byte)newDateTime.Second.Dec2Bcd();
                dtBytes[1] = (byte)newDateTime.Minute.Dec2Bcd();
                dtBytes[2] = (byte)newDateTime.Hour.Dec2Bcd();
                // .NET numbers DayOfWeek from Sunday as 0 to Saturday as 6; GetParsedDateTime
                // skips this byte when reading.
                dtBytes[3] = (byte)((int)newDateTime.DayOfWeek).Dec2Bcd();
                dtBytes[4] = (byte)newDateTime.Day.Dec2Bcd();
                dtBytes[5] = (byte)newDateTime.Month.Dec2Bcd();
                // Only the years after 2000 are sent; GetParsedDateTime adds 2000 back, so only
                // years 2000 to 2099 fit two BCD digits.
                dtBytes[6] = (byte)(newDateTime.Year - 2000).Dec2Bcd();

                lBuffer.AddRange(dtBytes);

                // After the time bytes come 0xFF and then a zero pair, matching the final two
                // bytes of the read frames.
                lBuffer.Add(0xFF);
                lBuffer.Add(0x00);
                lBuffer.Add(0x00);

                data.RequestData = new byte[lBuffer.Count];
                lBuffer.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
            //исключение (запись невозможна)
            else
            {
                // Every other format is refused, and RequestData is not set.
                data.Error = ErrorEnum.INT_ERR_FORMAT_MAC_ADDRESS;
            }
        }
        #endregion Формирование запроса

        #region Обработка ответа
        /// <summary>
        /// Every reply passes through here: a Modbus exception is mapped first, then the archive or
        /// parameter parser runs, and that parser may itself advance Stage and build the next
        /// request.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string parsed = string.Empty;

            // проверка на исключение (запись не прошла)
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                // A Modbus exception reply sets bit 0x80 of the function code and puts the
                // exception code in the next byte; the error is Err270_ModBus offset by that code,
                // so code 2 gives Err270_ModBus + 2.
                data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                return;
            }

            // Archive results are a sequence of strings joined into one value, while a parameter
            // gives a single string.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                parsed = GetParsedArchive(data).SetFramesAndJoin();
            }
            else
            {
                parsed = GetParsedParam(data).SetFrames();
            }
            // Only Ok and INT_ERR_DELETE_COUNT_REQUEST let the parsed text through; any other
            // error set by a parser leaves data.Value and data.TableKey unchanged.
            if (data.Error != ErrorEnum.INT_ERR_DELETE_COUNT_REQUEST && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            // TableKey is set to RowKey after parsing, which replaces any TableKey the archive
            // parser assigned.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = parsed;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Генерация параметра содержащегося в ответе
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            // rv stays null for the Empty type and for a String format that none of the branches
            // handles.
            object rv = null;

            //запись значения
            if (data.EquipTask.RequestType == RequestTypeEnum.RT_WRITE)
            {
                // A write reply is reported as the value that was written, and no decoding is
                // done.
                return data.EquipTask.ValueWrite;
            }

            // запрос структуры данных по протоколу 2
            if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                // запрос 0 этапа структуры
                if (data.EquipTask.Stage == 0)
                {
                    // The stage 0 reply body becomes the structure table in a fresh tag, which
                    // replaces any earlier one.
                    UVR011TagInfo tag = new UVR011TagInfo();
                    tag.AdressStructureArray = GetClearedData(data);
                    data.EquipTask.Tag = tag;

                    // Stage is advanced and the next request is built at once; the empty string
                    // returned carries no value for this reply.
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return string.Empty;
                }

                //обработка запроса
                UVR011TagInfo tagSettings =
                    (UVR011TagInfo)(data.EquipTask.Tag);

                byte[] rawData;
                // DataType holds a TypeCode number: String covers formats filled from
                // configuration or from BCD bytes, Empty gives no value, and every other type is
                // decoded from the reply body.
                switch ((TypeCode)data.EquipTask.ReqParam.DataType)
                {
                    case System.TypeCode.String:
                        //серийный номер счетчика
                        if (data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER)
                        {
                            // The serial number comes from the equipment definition, not from the
                            // device reply.
                            rv = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
                        }
                        //тип устройства
                        else if (data.EquipTask.ReqParam.Format == 50)
                        {
                            rv = "УВР-011";
                        }
                        //часы начала договорного времени
                        else if (data.EquipTask.ReqParam.Format == FORMAT_CONTRACT_HOUR)
                        {
                            // The hour is a single BCD byte at reply offset 10.
                            rv = data.ResponseData[10].BcdToDec();
                        }
                        //минуты начала договорного времени
                        else if (data.EquipTask.ReqParam.Format == FORMAT_CONTRACT_TIME)
                        {
                            // Three BCD bytes at reply offsets 8, 9 and 10 are decoded separately.
                            int mins = data.ResponseData[8].BcdToDec();
                            int hrs = data.ResponseData[9].BcdToDec();
                            int secs = data.ResponseData[10].BcdToDec();

                            rv = string.Format("{0:D2}:{1:D2}:{2:D2}", secs, hrs, mins);
                        }
                        break;
                    case System.TypeCode.Empty:
                        break;
                    default:
                        rawData = GetClearedData(data);

                        // Numeric types need RawDataOffset to find the value in the reply body.
                        if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
                        {
                            data.Error = ErrorEnum.ERR_NULL_OFFSET_AND_BIT;
                            return string.Empty;
                        }

                        int offset = data.EquipTask.ReqParam.RawDataOffset.Value;
                        // The value takes as many bytes as GetDataSizeByTypeCode gives for the
                        // type, counted from the offset; for a four-byte type at offset 4, that is
                        // bytes 4 to 7.
                        int typeSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);


                        byte[] swappedRawData = new byte[typeSize];

                        // The device sends values high byte first, so the slice is reversed before
                        // it is converted on a little-endian machine.
                        Array.Copy(rawData, offset, swappedRawData, 0, typeSize);
                        Array.Reverse(swappedRawData);

                        rv = VspCommonHelper.GetRawDataValue(swappedRawData, 0, (TypeCode)data.EquipTask.ReqParam.DataType);
                        break;
                }

                // Stage is reset to 0 after Refresh, so the next poll of this parameter starts
                // again with the structure request.
                tagSettings.Refresh();
                data.EquipTask.Stage = 0;
                data.EquipTask.Tag = tagSettings;
            }
            //ответ на запрос времени у регулятора
            else if (data.EquipTask.ReqParam.Format == 100)
            {
                // The clock reply carries its seven time bytes from offset 4, one byte earlier
                // than the archive replies.
                byte[] dtBytes = new byte[7];
                Array.Copy(data.ResponseData, 4, dtBytes, 0, dtBytes.Length);

                DateTime outDateTime;
                if (GetParsedDateTime(dtBytes, out outDateTime))
                {
                    rv = outDateTime;
                }
                else
                {
                    // Bytes that do not form a valid date and time end the parse with an error.
                    data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT;
                    return string.Empty;
                }
            }

            // Each non-write result needs measure unit information, including the clock value.
            MeasureUnitInfo mui = GetMeasureUnitInfo(data);

            //если единицы измерения прочитали с устройства проверка что ед. измерения не равны -1,
            if (mui == null)
            {
                data.Error = ErrorEnum.INT_ERR_DIVIDE_BY_ZERO;
                return string.Empty;
            }

            // The result has the form value, tab, unit.
            string returnParse = string.Format("{0}\t{1}", ConvertDataValueToStrValue(rv, true), mui.MeasureUnitToString());

            return returnParse;
        }

        /// <summary>
        /// Stage selects the step: 0 reads the configuration, 1 to 3 read the reference timestamps,
        /// and 4 or more search for the record whose time equals TimeStampRow; steps 0 to 3 and the
        /// record-older branch call OnProcessRequest and return an empty list.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> lstVal = new List<string>();

            // запрос структуры данных по протоколу 2
            if (IsGetArchiveStructure(data))
            {
                // The structure reply is kept in a fresh tag, and the field names are returned;
                // Stage is not changed here.
                UVR011TagInfo tag = new UVR011TagInfo();
                tag.AdressStructureArray = GetClearedData(data);
                data.EquipTask.Tag = tag;

                lstVal = GetFieldNameStrings(data, true).ToList();

                return lstVal;
            }

            //обработка запроса
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is UVR011TagInfo))
            {
                // Every step after the structure step depends on the tag built from that reply.
                data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR;
                return lstVal;
            }

            UVR011TagInfo tagSettings = (UVR011TagInfo)(data.EquipTask.Tag);

            // запрос конфигурации архива
            if (data.EquipTask.Stage == 0)
            {
                // The configuration fields are read from the reply body without its header.
                byte[] buffer = GetClearedData(data);

                // RawDataOffset.Value throws InvalidOperationException when no offset is
                // configured.
                int readOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
                
                // The fields are stored high byte first from RawDataOffset: start address at +0 (4
                // bytes), record length at +4, current index at +6 and record count at +8, and
                // each slice is reversed before BitConverter reads it.
                tagSettings.ArchiveRecordLength = BitConverter.ToUInt16(buffer.Skip(readOffset + 4).Take(2).Reverse().ToArray(), 0);
                tagSettings.ArchiveRecordsCount = BitConverter.ToUInt16(buffer.Skip(readOffset + 8).Take(2).Reverse().ToArray(), 0);
                // ArchiveSize comes from the configured ArrayCount, not from the device.
                tagSettings.ArchiveSize = (ushort)data.EquipTask.ReqParam.ArrayCount;
                tagSettings.StartArchiveRecordAddress = BitConverter.ToUInt32(buffer.Skip(readOffset).Take(4).Reverse().ToArray(), 0);
                // The end address is the address of the last slot: ArrayCount 100, length 32 and
                // start 0x1000 give 0x1000 + 99 × 32 = 0x1C60.
                tagSettings.EndArchiveRecordAddress = tagSettings.StartArchiveRecordAddress + (uint)((data.EquipTask.ReqParam.ArrayCount - 1) * tagSettings.ArchiveRecordLength);
                tagSettings.CurrentArchiveRecordIndex = BitConverter.ToUInt16(buffer.Skip(readOffset + 6).Take(2).Reverse().ToArray(), 0);
                data.EquipTask.Tag = tagSettings;

                // The next request, built now, reads the first slot's timestamp using the
                // addresses just stored.
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return lstVal;
            }
            // запрос временной метки начальной записи
            else if (data.EquipTask.Stage == 1)
            {
                // Archive replies carry their seven BCD time bytes from offset 5.
                byte[] dtBytes = new byte[7];
                Array.Copy(data.ResponseData, 5, dtBytes, 0, dtBytes.Length);

                if (!GetParsedDateTime(dtBytes, out tagSettings.StartRecordDateTime))
                {
                    data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT;
                    return lstVal;
                }
                // A timestamp outside the ArchiveTimeStamp limits stops the sequence with
                // ERR_ARCHIVE_TIME.
                if (tagSettings.StartRecordDateTime < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < tagSettings.StartRecordDateTime)
                {
                    data.Error = ErrorEnum.ERR_ARCHIVE_TIME;
                    return lstVal;
                }

                // The tag is stored back before Stage moves on, so the request builder sees the
                // new timestamp.
                data.EquipTask.Tag = tagSettings;
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return lstVal;
            }
            // запрос временной метки самой новой записи
            else if (data.EquipTask.Stage == 2)
            {
                byte[] dtBytes = new byte[7];
                Array.Copy(data.ResponseData, 5, dtBytes, 0, dtBytes.Length);

                if (!GetParsedDateTime(dtBytes, out tagSettings.YoungestRecordDateTime))
                {
                    data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT;
                    return lstVal;
                }
                if (tagSettings.YoungestRecordDateTime < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < tagSettings.YoungestRecordDateTime)
                {
                    data.Error = ErrorEnum.ERR_ARCHIVE_TIME;
                    return lstVal;
                }

                data.EquipTask.Tag = tagSettings;
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return lstVal;
            }
            // запрос временной метки самой старой записи архива
            else if (data.EquipTask.Stage == 3)
            {
                byte[] dtBytes = new byte[7];
                Array.Copy(data.ResponseData, 5, dtBytes, 0, dtBytes.Length);

                if (!GetParsedDateTime(dtBytes, out tagSettings.OldestRecordDateTime))
                {
                    data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT;
                    return lstVal;
                }
                if (tagSettings.OldestRecordDateTime < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < tagSettings.OldestRecordDateTime)
                {
                    data.Error = ErrorEnum.ERR_ARCHIVE_TIME;
                    return lstVal;
                }
                
                // The search starts from the distance between the requested row and the youngest
                // record, as GetDifferenceAbs measures it, cast to short.
                short timeShiftLimit = (short)ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, new ArchiveTimeStamp(data.EquipTask.Span, tagSettings.YoungestRecordDateTime));

                // That distance is taken back from the youngest slot, wrapping around the circular
                // archive, to choose the first slot to read.
                tagSettings.SearchIndex = GetDisplacedIndexByOffset(data, timeShiftLimit);
                data.EquipTask.Tag = tagSettings;
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return lstVal;
            }
            // запрос архивных данных и обработка других этапов - проверка этапа не нужна
            else
            {
                // This is the time the row being filled should have.
                ArchiveTimeStamp archiveStamp = data.EquipTask.TimeStampRow;
                
                //полученная метка времени записи
                byte[] dtBytes = new byte[7];
                Array.Copy(data.ResponseData, 5, dtBytes, 0, dtBytes.Length);

                DateTime recordDt;
                if (!GetParsedDateTime(dtBytes, out recordDt))
                {
                    data.Error = ErrorEnum.ERR_ACCESS_RECORD_BY_ADDR_NOT_COUNT;
                    return lstVal;
                }
                // All three stamps are built with the task's Span, the same as the requested
                // stamp, before they are compared.
                ArchiveTimeStamp recordStamp = new ArchiveTimeStamp(data.EquipTask.Span, recordDt);
                ArchiveTimeStamp oldestStamp = new ArchiveTimeStamp(data.EquipTask.Span, tagSettings.OldestRecordDateTime);
                ArchiveTimeStamp youngestStamp = new ArchiveTimeStamp(data.EquipTask.Span, tagSettings.YoungestRecordDateTime);

                // если метки времени не в пределах архива
                if (archiveStamp < oldestStamp || archiveStamp > youngestStamp)
                {
                    //запись считанного времени в данные тега
                    tagSettings.SearchIndex = IndexDecrement(data, tagSettings.SearchIndex);
                    data.EquipTask.Tag = tagSettings;

                    //вычисление и установка временной метки записи в таблице (метка записи = метка договорного времени)
                    ArchiveTimeStamp rowContractStartStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                    // A requested time outside the oldest-to-youngest range is reported as a
                    // no-data row keyed at the contract-start-aligned time of RowKey.
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowContractStartStamp));

                    //заметка для администратора о том что метка времени в архиве не попадает в диапазон между m_start_contr_time и m_end_contr_time
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowContractStartStamp));
                }
                //если метка времени записи считанной из буффера больше той метки которая должна быть считана
                else if (recordStamp > archiveStamp)
                {
                    //запись считанного времени в данные тега
                    tagSettings.SearchIndex = IndexDecrement(data, tagSettings.SearchIndex);
                    data.EquipTask.Tag = tagSettings;

                    //вычисление и установка временной метки записи в таблице (метка записи = метка договорного времени)
                    ArchiveTimeStamp rowContractStartStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                    // A record newer than wanted moves the index one slot back, but no further
                    // request is built here; the row is reported as no data, as in the branch
                    // above.
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowContractStartStamp));

                    //заметка для администратора о том что метка времени в архиве не попадает в диапазон между m_start_contr_time и m_end_contr_time
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowContractStartStamp));
                }
                //если метки времени записи и договорного времени равны - данные добавляются к отчеты
                //(по текущему тегу нужно будет остановаить опрос, т.к. опрашиваются записи снизу вверх, а метка записи найдена)
                else if (ArchiveTimeStamp.GetDifferenceAbs(archiveStamp, recordStamp) == 0)
                {
                    //запись считанного времени в данные тега
                    tagSettings.SearchIndex = IndexDecrement(data, tagSettings.SearchIndex);
                    data.EquipTask.Tag = tagSettings;

                    // A match gives the record time first, followed by one string for each field
                    // from ParseArchive.
                    lstVal.Add(recordDt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    //получение данных архива
                    lstVal.AddRange(ParseArchive(data));
                    // The record's own time becomes the table key.
                    data.TableKey = new TableKey(recordDt);
                }
                //в остальных случаях - смещение индекса по одному и продолжение опроса архива
                else
                {
                    //запись считанного времени в данные тега
                    tagSettings.SearchIndex = IndexIncrement(data, tagSettings.SearchIndex);
                    // A record older than wanted moves the index one slot forward and sends
                    // another request; the empty list means no row has been found yet.
                    data.EquipTask.Tag = tagSettings;

                    //опрос устройства
                    OnProcessRequest(data);

                    //ошибок нет - строки уже сгенерированы в корректном формате
                    return lstVal;
                }

                return lstVal;
            }
        }
        /// <summary>
        /// Получение цифрового смещения записи согласно положению в циклическом архиве
        /// </summary>
        /// <param name="data">Данные запроса и ответа</param>
        /// <param name="offset">Значение смещения слева направо</param>
        /// <returns>Индекс структуры по счету с левой стороны</returns>
        public ushort GetDisplacedIndexByOffset(ProcessResponseData data, short offset)
        {
            // Reads the archive counts and the youngest and oldest indexes already stored in the
            // tag by the earlier stages.
            UVR011TagInfo tagSettings = (UVR011TagInfo)(data.EquipTask.Tag);
            ushort arcIndex;

            // The index is counted back from the youngest slot; youngest 49 with offset 10 gives
            // 39.
            short displacedIndex = (short)(tagSettings.YoungestArchiveRecordIndex - offset);

            //если значение смещения выходит за пределы по нулевому индексу (ноль)
            if (tagSettings.ArchiveRecordsCount < tagSettings.ArchiveSize && offset >= tagSettings.ArchiveRecordsCount)
            {
                // In an archive that is not full, an offset reaching the record count points
                // before the first record, so slot 0 is used.
                arcIndex = 0;
            }
            //если значение смещения выходит за пределы по размерности архива (ограничивается первый старый индекс)
            else if (tagSettings.ArchiveRecordsCount == tagSettings.ArchiveSize && offset >= tagSettings.ArchiveSize)
            {
                // In a full archive, an offset of a whole archive length or more is limited to the
                // oldest slot.
                arcIndex = tagSettings.OldestArchiveRecordIndex;
            }
            else if (displacedIndex >= 0)
            {
                // A non-negative result lies inside the archive without wrapping.
                arcIndex = (ushort)displacedIndex;
            }
            else if (displacedIndex + tagSettings.ArchiveSize >= 0)
            {
                // A negative result wraps around the end: size 100, youngest 4 and offset 10 give
                // -6 + 100 = 94.
                arcIndex = (ushort)(displacedIndex + tagSettings.ArchiveSize);
            }
            else
            {
                // Anything still below zero falls back to slot 0.
                arcIndex = 0;
            }

            return arcIndex;
        }
        /// <summary>
        /// Инкремент индекса архива с учетом циклической памяти
        /// </summary>
        /// <param name="data">Данные запроса и ответа</param>
        /// <param name="index">Текущий индекс</param>
        /// <returns>Индекс в пределах размерности архива</returns>
        public ushort IndexIncrement(ProcessResponseData data, ushort index)
        {
            // The tag must already hold the archive counts from the configuration step.
            UVR011TagInfo tagSettings = (UVR011TagInfo)(data.EquipTask.Tag);

            // The last valid slot is ArchiveSize − 1 in a full archive and ArchiveRecordsCount − 1
            // otherwise; stepping past it wraps to 0.
            index++;
            if (tagSettings.ArchiveRecordsCount == tagSettings.ArchiveSize)
            {
                if (index > (ushort)(tagSettings.ArchiveSize - 1))
                {
                    index = 0;
                }
            }
            else
            {
                // With 50 records in a larger archive, index 49 becomes 50, which exceeds 49, so
                // it wraps to 0; a count of 0 makes the limit 65535 after the ushort cast.
                if (index > (ushort)(tagSettings.ArchiveRecordsCount - 1))
                {
                    index = 0;
                }
            }

            return index;
        }
        /// <summary>
        /// Декремент индекса архива с учетом циклической памяти
        /// </summary>
        /// <param name="data">Данные запроса и ответа</param>
        /// <param name="index">Текущий индекс</param>
        /// <returns>Индекс в пределах размерности архива</returns>
        public ushort IndexDecrement(ProcessResponseData data, ushort index)
        {
            UVR011TagInfo tagSettings = (UVR011TagInfo)(data.EquipTask.Tag);

            // Any index above 0 simply steps back one slot.
            if (index != 0)
            {
                index--;
            }
            else if (tagSettings.ArchiveRecordsCount == tagSettings.ArchiveSize)
            {
                // In a full archive, 0 wraps to the last slot, so 100 slots give 99.
                index = (ushort)(tagSettings.ArchiveSize - 1);
            }
            else
            {
                // Otherwise 0 wraps to the last recorded slot, so 50 records give 49.
                index = (ushort)(tagSettings.ArchiveRecordsCount - 1);
            }

            return index;
        }
        /// <summary>
        /// Разбор записи архива в строки разобранных записей
        /// </summary>
        protected IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            // Values are produced in field order and follow the record time that the caller puts
            // first in the list.
            List<string> outRawStrings = new List<string>();

            //поля с типом данных устройства и с признаком хранения
            IEnumerable<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                                                              .Where(f => f.DataTypeRealDevice != null &&
                                                                          f.StoreNatural != null);

            //распарсивание строк согласно формату запроса архива заданного в момент создания тегов
            object rawValue = null;
            //выбор всех полей для запроса со 2го (первое поле пропускается)
            foreach (TableFieldInfo field in fields.Skip(1))
            {
                //отсеивание полей, не сохраняемых и не запрашиваемых с устройства
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    // The field's device type decides both whether bytes are read and how they are
                    // converted.
                    TypeCode typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    if (typeCode != TypeCode.Empty)
                    {
                        // Size and Offset are byte positions in the record body without its
                        // five-byte header.
                        int areaSize = field.DataTypeRealDevice.Size;
                        byte[] swappedRawData = new byte[areaSize];

                        // The record body is sliced again for every field; Array.Copy throws if
                        // Offset plus Size goes past the body.
                        Array.Copy(GetClearedUVR011Archive(data), field.DataTypeRealDevice.Offset, swappedRawData, 0, areaSize);
                        // Stored values are high byte first and are reversed before conversion on
                        // a little-endian machine.
                        Array.Reverse(swappedRawData);

                        rawValue = VspCommonHelper.GetRawDataValue(swappedRawData, 0, typeCode);
                    }

                    // rawValue is declared outside the loop, so a field whose type code is Empty
                    // repeats the previous field's value, or null for the first field.
                    outRawStrings.Add(ConvertDataValueToStrValue(rawValue, true));
                }
            }

            return outRawStrings;
        }
        /// <summary>
        /// Получение очищенного архива УВР011 (без заголовка)
        /// </summary>
        private byte[] GetClearedUVR011Archive(ProcessResponseData data)
        {
            // Skips the five header bytes and takes as many bytes as byte 4 gives: 0x20 there
            // yields bytes 5 to 36.
            return data.ResponseData.Skip(5).Take(data.ResponseData[4]).ToArray();
        }
        /// <summary>
        /// Получение разобранной временной метки
        /// </summary>
        private bool GetParsedDateTime(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            // Any failure to build the time, such as a month of 13 or a buffer shorter than seven
            // bytes, is caught and reported as false.
            try
            {
                int seconds = receivedBuffer[0].BcdToDec();
                int minutes = receivedBuffer[1].BcdToDec();
                int hours = receivedBuffer[2].BcdToDec();
                // Byte 3 holds the day of week in the frame written by
                // OnProcessRequestWriteInternal and is not used here.
                int day = receivedBuffer[4].BcdToDec();
                int month = receivedBuffer[5].BcdToDec();
                int year = receivedBuffer[6].BcdToDec();

                // Two-digit years are taken as 2000 to 2099; DateTime throws
                // ArgumentOutOfRangeException on an invalid combination, such as February 30.
                dateTimeValue = new DateTime(2000 + year, month, day, hours, minutes, seconds);

                return true;
            }
            catch
            {
                // On failure, the out value is DateTime.MinValue, and callers report their own
                // error.
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }

        #endregion Обработка ответа
    }
}
