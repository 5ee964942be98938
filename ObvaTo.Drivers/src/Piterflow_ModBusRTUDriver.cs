/*
 * Reads Piterflow devices over Modbus RTU: single parameters via functions 3 or 4, and archives
 * via function 20 (read file record). Archive reading keeps its state in a FileReadDataPiterflow
 * stored in EquipTask.Tag. First the structure record yields the archive size. Then records are
 * read one offset per exchange and stored in a dictionary keyed by timestamp until an empty record
 * or the end of the archive is reached. After that, requested rows are served from the dictionary.
 * Writes are always rejected.
 */
using System;
using ObvaTo.Data;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Archive-reading state of one task, kept in EquipTask.Tag; GetParsedArchive creates it when
    /// the tag is null and updates it on every archive reply.
    /// </summary>
    public class FileReadDataPiterflow
    {
        /// <summary>
        /// Number of records in the archive, read from the structure reply; reading stops once
        /// offset passes it.
        /// </summary>
        public int archiveSize;
        /// <summary>
        /// Collected records keyed by archive timestamp; each value holds the record time and the
        /// 64 data bytes copied by GetCleanedRecordData, and the first record seen for a key is
        /// kept.
        /// </summary>
        public Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>> ArchiveResponsesDictionary { get; set; }

        // признак повтора запроса
        public bool needRetry = true;
        // смещение записи в архиве
        public int offset = 1;

        public FileReadDataPiterflow()
        {
            ArchiveResponsesDictionary = new Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>>();
        }
    }

    public class Piterflow_ModBusRTUDriver : GallezaModBusRTUDriver
    {
        //----------------------------------------------------------------------------
        #region Поля и константы

        public const int FORMAT_SOFTWARE_VERSION = 300;
        /// <summary>
        /// Parameters with this format are decoded as code page 1251 text with NUL characters
        /// removed.
        /// </summary>
        public const int FORMAT_ASCII_STRING = 306;
        /// <summary>
        /// Parameters with this format are shown as a hex code built from the low byte and bits 8
        /// to 11 of a 16-bit word.
        /// </summary>
        public const int FORMAT_ERROR_CODE = 307;
        /// <summary>
        /// Selects the archive path of OnProcessResponse instead of single-parameter parsing.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;

        #endregion

        //----------------------------------------------------------------------------
        #region Конструкторы классов

        // Собственный конструктор класса
        public Piterflow_ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }
        #endregion

        //----------------------------------------------------------------------------     
        #region Методы

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The frame starts with a zero address placeholder and the configured function number,
            // and ends with two zero CRC bytes; OnCompleteRequestData in the transport subclasses
            // fills in or replaces these.
            System.Collections.Generic.List<byte> request = new System.Collections.Generic.List<byte>();

            request.Add(0);
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

            // Function 20 is only supported for array format 63; a false result from
            // FillRequestReadFile becomes ERROR_NO_DATA.
            if (data.EquipTask.ReqParam.FunctionNumber == 20) //0x14
            {
                if (data.EquipTask.ReqParam.ArrayFormat == 63)
                {
                    if (!FillRequestReadFile(data, request))
                    {
                        data.Error = ErrorEnum.ERROR_NO_DATA;
                        return;
                    }
                }
                else
                {
                    data.Error = ErrorEnum.ERROR_FORMAT_IPARCHIVEID;
                    return;
                }
            }
            else
            {
                // Function numbers other than 3, 4 and 20 get no body, so the request is just
                // address, function and CRC placeholders, and data.Error is still Ok.
                if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
                {
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8)); // Добавляем адрес регистра (старший байт)
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0x00ff)); // Добавляем адрес регистра (младший байт)

                    int count;
                    // Strings are read with the configured raw size in bytes; other types use the
                    // byte size of their TypeCode, and a size of 0 is rejected.
                    if (data.EquipTask.ReqParam.DataType == (int)TypeCode.String)
                        count = data.EquipTask.ReqParam.RawDataSize;
                    else
                        count = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);

                    if (count == 0)
                    {
                        data.Error = ErrorEnum.ERROR_FORMAT_IPARCHIVEID;
                        return;
                    }

                    // Bytes are converted to 16-bit registers, rounding up: 4 bytes need 2
                    // registers, and 5 bytes need 3.
                    count = (count % 2 == 0) ? count >> 1 : (count + 1) >> 1;
                    request.Add((byte)(count >> 8)); // Добавляем количество регистров (старший байт)
                    request.Add((byte)(count & 0x00ff)); // Добавляем количество регистров (младший байт)
                }
            }
            request.Add(0); // Код для расчета CRC
            request.Add(0); // Код для расчета CRC

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        //формирует заголовок запроса для чтения архива
        private protected virtual bool FillRequestReadFile(ProcessRequestData data, List<byte> request)
        {
            if ((data.EquipTask.Equip.EquipDef.Settings.Units1 & 0x01) == 0) //stub-заплатка(есть данные за ВЕСЬ период)
                return false;

            // The cast accepts a null tag, but both archive-record branches read it, so
            // GetParsedArchive must already have stored a tag (done while parsing the structure
            // reply).
            FileReadDataPiterflow tag = (FileReadDataPiterflow)data.EquipTask.Tag;
            // формируем запрос структуры архива
            if (IsGetArchiveStructure(data))
            {
                // Per the Modbus read file record layout: sub-request byte count 7, reference type
                // 6, file number (ArrayCode), record number 0 and record length 5, each as a
                // two-byte value.
                request[1] = 20;
                request.Add(7);
                request.Add(6);

                request.Add(0);
                request.Add((byte)data.EquipTask.ReqParam.ArrayCode); //номер структуры архива
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(5); //кол-во байт в архиве
            }
            else
            {
                //формируем запрос архива
                if (tag.needRetry)
                {
                    // Reads record number tag.offset of file ArrayCode, 32 registers (64 bytes)
                    // long; offset 300, for example, is sent as 0x01, 0x2C.
                    request[1] = 20;

                    request.Add(7);
                    request.Add(6);
                    
                    request.Add(0);
                    request.Add((byte)data.EquipTask.ReqParam.ArrayCode); //номер архива
                    // смещение
                    request.Add((byte)(tag.offset >> 8));
                    request.Add((byte)tag.offset);
                    
                    request.Add(0);
                    request.Add(32); //размер данных
                }
                else
                {
                    //запрашиваем данные последнего архива
                    request[1] = 3;

                    request.Add(2);
                    request.Add(78);
                    
                    request.Add(0);
                    request.Add(3); //размеры в регистрах
                }
            }

            return true;
        }
               

        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            // Writing is not supported by this driver; every write request ends with
            // ERROR_INVALID_MODE.
            data.Error = ErrorEnum.ERROR_INVALID_MODE;
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;

            // A set high bit in the function byte marks a Modbus exception reply; its exception
            // code in byte 2 is added to Err270_ModBus, so code 2 gives Err270_ModBus + 2.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                return;
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
                value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            else
                value = DriverHelper.SetFrames(GetParsedParam(data));

            // Parsers report failure through data.Error; Ok and Unknown (the state of a reply
            // that no parser marked) both count as success.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            // The row key is taken from the task for every successful reply, archive or not.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Разбор данных из запроса
        /// </summary>
        /// <param name="data">данные запроса</param>
        /// <param name="archiveDate">разобранное значение даты-времени</param>
        /// <returns></returns>
        private protected virtual bool FillDateTime(ProcessResponseData data, out DateTime archiveDate)
        {
            try
            {
                int seconds = BitwiseHelper.BcdToDec(data.ResponseData[18]);
                int minutes = BitwiseHelper.BcdToDec(data.ResponseData[17]);
                int hours = BitwiseHelper.BcdToDec(data.ResponseData[20]);
                int day = BitwiseHelper.BcdToDec(data.ResponseData[19]);
                int month = BitwiseHelper.BcdToDec(data.ResponseData[22]);
                int year = BitwiseHelper.BcdToDec(data.ResponseData[21]);
                archiveDate = new DateTime(2000 + year, month, day, hours, minutes, seconds);
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Заполнение словаря по чтению архива
        /// </summary>
        /// <param name="data">Данные запроса</param>
        /// <param name="archiveRowTime">Время записи архива</param>
        private void FillResponseArchiveDictionary(ProcessResponseData data, DateTime? archiveRowTime)
        {
            // The key is built from the task's Span and the record time; the caller always passes
            // a non-null time, and a duplicate key leaves the first stored record in place.
            FileReadDataPiterflow tag = (FileReadDataPiterflow)data.EquipTask.Tag;

            byte[] clearedData = GetCleanedRecordData(data);
            var key = new ArchiveTimeStamp(data.EquipTask.Span, archiveRowTime.Value, null);
            if (tag.ArchiveResponsesDictionary.ContainsKey(key) == false)
                tag.ArchiveResponsesDictionary.Add(key, new Tuple<DateTime?, byte[]>(archiveRowTime, clearedData));
        }

        /// <summary>
        /// очистка данных
        /// </summary>
        private byte[] GetCleanedRecordData(ProcessResponseData data)
        {
            // The 64 bytes after the five-byte file-record reply header hold one 32-register
            // record; a shorter reply makes Array.Copy throw.
            int len = 64;
            byte[] clearRecord = new byte[len];
            Array.Copy(data.ResponseData, 5, clearRecord, 0, len);
            return clearRecord;
        }

        /// <summary>
        /// On a structure reply, returns field names and stores the archive size. While needRetry
        /// is set, each reply is stored as a record and OnProcessRequest is called with the updated
        /// tag, and no strings are returned. Once collection has ended, the requested row is served
        /// from the dictionary, or no-data strings are returned.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            System.Collections.Generic.List<string> archiveStrings = new System.Collections.Generic.List<string>();

            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new FileReadDataPiterflow();
            FileReadDataPiterflow tag = (FileReadDataPiterflow)data.EquipTask.Tag;

            if (IsGetArchiveStructure(data))
            {
                archiveStrings.AddRange(GetFieldNameStrings(data, false));
                // The size is the third register of the structure record, big-endian: bytes 9 and
                // 10, since record data starts at byte 5.
                tag.archiveSize = data.ResponseData[9] << 8 | data.ResponseData[10];
            }
            else
            {
                // запрашиваем архив
                // набираем сдвоенные записи
                // добираем недостающие данные из текущего чтения
                if (tag.needRetry)
                {
                    if (IsEmptyArchiveRecord(data))
                    {
                        // An empty record ends collection without advancing offset.
                        tag.needRetry = false;
                    }
                    else
                    {
                        // набираем архив                
                        DateTime archiveDate;
                        // Records whose time does not decode are not stored, but offset still
                        // advances to the next record.
                        if (FillDateTime(data, out archiveDate))
                            FillResponseArchiveDictionary(data, archiveDate);

                        //Увеличиваем counter(= номер текущей записи) на единицу для следующего запроса
                        tag.offset++;
                        // With archiveSize 100, records 1 to 100 are read; after the 100th, offset
                        // is 101 and collection stops.
                        if (tag.offset > tag.archiveSize)
                            tag.needRetry = false;
                    }

                    OnProcessRequest(data);
                    return archiveStrings;
                }

                ArchiveTimeStamp timeStamp = data.EquipTask.TimeStampRow;

                Tuple<DateTime?, byte[]> value;
                if (tag.ArchiveResponsesDictionary.ContainsKey(timeStamp))
                {
                    if (tag.ArchiveResponsesDictionary.TryGetValue(timeStamp, out value))
                    {
                        // The stored time is passed through the contract-time conversions, and the
                        // result supplies both the date string and the table key of the row.
                        ArchiveTimeStamp rowKey1 = new ArchiveTimeStamp(data.EquipTask.Span, value.Item1.Value, null);

                        // The parser gets a copy of the stored bytes rather than the dictionary's
                        // own array.
                        byte[] tmpHex = new byte[value.Item2.Length];
                        Array.Copy(value.Item2, tmpHex, value.Item2.Length);

                        ArchiveTimeStamp rowKey = data.EquipTask.TableContractTime.ArchiveToContractStart(rowKey1);
                        DateTime date = data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowKey);
                        archiveStrings.Add(date.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                        archiveStrings.AddRange(GetParsedFileArchive(data, tmpHex));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowKey));
                        data.EquipTask.Tag = tag;
                    }
                }
                else
                {
                    // если запрошенного значения нет в словаре - возвращаем пустую строчку
                    data.EquipTask.Tag = tag;
                    // A missing row still gets a key and a no-data line for its time, derived from
                    // RowKey through the same contract-time conversions.
                    ArchiveTimeStamp rowKey = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowKey));
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(rowKey));
                }
            }

            return archiveStrings;
        }

        /// <summary>
        /// проверка на пустую запись
        /// </summary>
        /// <param name="data">ответ на запрос</param>
        private protected virtual bool IsEmptyArchiveRecord(ProcessResponseData data)
        {
            // A record counts as empty when all six date bytes (17 to 22) are 0xFF.
            bool isEmptyRecord = false;
            //выделяем дату-время записи
            byte[] newDateTimeMI = new byte[6];
            Array.Copy(data.ResponseData, 17, newDateTimeMI, 0, newDateTimeMI.Length);
            if (newDateTimeMI.All(val => val == 0xff)) //если все байты 0xff, то запись пустая
                isEmptyRecord = true;
            return isEmptyRecord;
        }

        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            // Skips address, function and byte count, takes the number of bytes given in byte 2,
            // then swaps the bytes with mode 1.
            byte[] clearedData = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
            ModBusRTUProtocol.SwapByte(clearedData, 1);
            return clearedData;
        }

        /// <summary>
        /// Decoding depends on Format: 100 for a BCD date-time, software version, hex, text, error
        /// code, or else RawDataType. Any result is returned as "value&lt;TAB&gt;unit", and a
        /// failure returns an empty string with data.Error set.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            // Первый тип запроса запись - просто возвратим записанное значение.
            if (data.EquipTask.RequestType == RequestTypeEnum.WRITE_DECIMAL)
                return data.EquipTask.ValueWrite;

           object resultVal=null;
            TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;

            byte[] clearedData = GetClearedAndSwappedData(data);

            if (data.EquipTask.ReqParam.Format == 100)
            {
                // Bytes 0 to 5 of the swapped data hold seconds, minutes, hours, day, month and a
                // year offset from 2000, all BCD; an invalid date ends with ERROR_ZEROVALUE.
                int seconds = ObvaTo.BitwiseHelper.BcdToDec(clearedData[0]);
                int minutes = ObvaTo.BitwiseHelper.BcdToDec(clearedData[1]);
                int hours = ObvaTo.BitwiseHelper.BcdToDec(clearedData[2]);
                int day = ObvaTo.BitwiseHelper.BcdToDec(clearedData[3]);
                int month = ObvaTo.BitwiseHelper.BcdToDec(clearedData[4]);
                int year = ObvaTo.BitwiseHelper.BcdToDec(clearedData[5]) + 2000;
                try
                {
                    resultVal = new DateTime(year, month, day, hours, minutes, seconds);
                }
                catch
                {
                    data.Error = ErrorEnum.ERROR_ZEROVALUE;
                    return string.Empty;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_SOFTWARE_VERSION)
            {                
                // Printed as byte 1, a dot, then byte 0: swapped data {5, 2} gives "2.5".
                resultVal = string.Format("{0}.{1}", clearedData[1], clearedData[0]);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEX_WITHOUT_INDICATOR)
            {
                // Hex output uses the cleared data before byte swapping, not clearedData.
                IEnumerable<byte> dataHex = GetClearedData(data);
                bool isBigEndian=false;
                resultVal = HexString.FromBytes(ref dataHex,ref isBigEndian);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ASCII_STRING)
            {
                resultVal = System.Text.Encoding.GetEncoding(1251).GetString(clearedData).Replace("\0", "");
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ERROR_CODE)
            {
                // The low byte and bits 8 to 11 are printed in hex: 0x0312 gives "12.3", 0x0012
                // gives "12", and the top four bits are ignored.
                UInt16 value = (UInt16)VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.UInt16);
                int lowByte = value & 0xFF;
                int hiByte = (value & 0xF00) >> 8;
                if (hiByte > 0) resultVal= string.Format("{0}.{1}", lowByte.ToString("X"), hiByte.ToString("X"));// low.hi
                else resultVal = string.Format("{0}", lowByte.ToString("X"));
            }
            else if (dataType != TypeCode.Empty)
                resultVal = VspCommonHelper.GetRawDataValue(clearedData, 0, dataType);
            
            if (resultVal == null)
            {
                data.Error = ErrorEnum.ERROR_INVALID_PASSWORD;
                return string.Empty;
            }

            var unitInfo = GetMeasureUnitInfo(data);
            if (unitInfo == null)
            {
                data.Error = ErrorEnum.ERROR_NOT_UNIT;
                return string.Empty;
            }            
            return String.Format("{0}\t{1}", ConvertDataValueToStrValue(resultVal, true), MeasureUnitHelper.MeasureUnitToString(unitInfo));
        }

        /// <summary>
        /// разбор записи архива
        /// </summary>
        /// <param name="data">данные запроса</param>
        /// <param name="buffer">данные ответа</param>
        /// <returns></returns>
        protected System.Collections.Generic.IEnumerable<string> GetParsedFileArchive(ProcessResponseData data, byte[] buffer)
        {
            // Field index 0 is skipped; GetParsedArchive puts the record date first, and the
            // remaining fields follow in table order.
            System.Collections.Generic.List<string> archiveStrings = new System.Collections.Generic.List<string>();

            // Only fields with both a device data type and StoreNatural set take part, so the
            // indexes count only those fields.
            List<TableFieldInfo> tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

            for (int i = 1; i < tableFields.Count; i++)
            {
                object fieldData = GetFileDataFieldValue(buffer, tableFields[i]);
                archiveStrings.Add(ConvertDataValueToStrValue(fieldData, true));
            }

            return archiveStrings;
        }

        protected object GetFileDataFieldValue(byte[] buffer, ObvaTo.Data.TableFieldInfo fieldInfo)
        {
            // Cuts the field out of the record at its Offset and Size, then swaps the bytes within
            // each 16-bit word: four words for double, one for UInt16, none for Byte, and two for
            // any other type. For example, {0x12, 0x34, 0x56, 0x78} becomes {0x34, 0x12, 0x78,
            // 0x56}.
            byte[] rawData = new byte[fieldInfo.DataTypeRealDevice.Size];
            Array.Copy(buffer, fieldInfo.DataTypeRealDevice.Offset, rawData, 0, fieldInfo.DataTypeRealDevice.Size);
            if (fieldInfo.DataTypeRealDevice.Type == typeof(double))
            {
                Array.Reverse(rawData, 0, 2);
                Array.Reverse(rawData, 2, 2);
                Array.Reverse(rawData, 4, 2);
                Array.Reverse(rawData, 6, 2);
            }
            else if (fieldInfo.DataTypeRealDevice.Type == typeof(UInt16))
                Array.Reverse(rawData, 0, 2);
            else if (fieldInfo.DataTypeRealDevice.Type != typeof(Byte))
            {
                Array.Reverse(rawData, 0, 2);
                Array.Reverse(rawData, 2, 2);
            }

            TypeCode dataType = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
            // The buffer is brought to the byte size of the field's TypeCode before it is decoded
            // from offset 0.
            rawData = GetNormalSizeBuffer(rawData, VspCommonHelper.GetDataSizeByTypeCode(dataType));

            return VspCommonHelper.GetRawDataValue(rawData, 0, dataType);
        }
        #endregion

       
    }
}
