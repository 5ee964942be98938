/*
 * Builds request frames for a meter reached over a byte protocol and turns the replies into
 * strings. OnProcessRequestReadInternal builds each frame: a three-byte header, command bytes
 * chosen by the function number or format, and one trailing placeholder byte.
 * OnCompleteRequestData then writes the protocol address over the start of the frame and the
 * checksum over its end. OnProcessResponse checks that the reply echoes byte 4 of the request and
 * then parses it through the same function and format cases. Archive reads keep their state on the
 * task: EquipTask.Stage, a Tem104k_ADAF finder in EquipTask.Tag, and the record bytes gathered in
 * TempData. The finder is created only when the archive-structure reply is parsed, so that request
 * has to come before any record read.
 */
namespace ObvaTo.Drivers {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO.Ports;
    using System.Linq;
    using System.Net.Sockets;
    using ObvaTo.Data;

    public class Tem104KDriver : DriverStandartBaseValues {
        /// <summary>
        /// Format codes are compared with ReqParam.Format. For 400 and 401 the byte count comes
        /// from RawDataSize, and the reply is shown as hex or as text.
        /// </summary>
        public const int FORMAT_HEXSTRING = 400;
        public const int FORMAT_STRING = 401;
        public const int FORMAT_CURRENTPARAMETERS = 500;


        /// <summary>
        /// Uses the TemTesmart protocol when the caller does not give one.
        /// </summary>
        public Tem104KDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.TemTesmart) {
        }

        public Tem104KDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol) {
        }

        /// <summary>
        /// Размер одной записи архива (бинарный)
        /// </summary>
        protected virtual int SizeOfArchiveRecord { get { return 48; } }

        /// <summary>
        /// Максимум байт в одном запросе (независимо от размера записи)
        /// </summary>
        protected virtual byte MaxBytesInRequest { get { return 48; } }

        /// <summary>
        /// Дополняет параметры в пакете перед окончательной отправкой
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data) {
            // The address bytes go to index 0 onward and replace the header bytes that
            // OnProcessRequestReadInternal placed there, for as many bytes as GetAddress returns.
            if (this.Protocol.StuffRequest.Before > 0) {
                var addr = this.Protocol.GetAddress(this.Equip.EquipDef.BusAddress);
                Array.Copy(addr, 0, data.RequestData, 0, addr.Length);
            }
            if (this.Protocol.StuffRequest.After > 0) {
                // The checksum covers every byte except the last After bytes, which are reserved
                // for it. It is then copied so that it ends on the last byte of the frame.
                var sum = this.Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - this.Protocol.StuffRequest.After);
                Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            }
        }

        /// <summary>
        /// Обработка запроса. Часть первая: формирование исходящего буфера
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data) {
            // Frame layout: index 0 is 0x55, index 1 is the bus address, index 2 is its complement
            // (address 5 gives 250), and the command bytes start at index 3.
            var request = new List<byte>();
            // 0 - источник - компьютер
            request.Add(0x55);
            // 1 - пункт назначения
            request.Add((byte)this.Equip.EquipDef.BusAddress);
            // 2 - код компьютера
            request.Add((byte)(255 - this.Equip.EquipDef.BusAddress));
            // ЗАПРОС ВЕРСИИ ПО (Ф17)
            if (data.EquipTask.ReqParam.FunctionNumber == 17) {
                // The version query has three zero command bytes. The archive-structure request in
                // ProcessArchiveRequest uses the same bytes.
                request.Add(0);
                request.Add(0);
                request.Add(0);
            // ЗАПРОС ВРЕМЕНИ ПРИБОРА (F10)
            } else if (data.EquipTask.ReqParam.Format == 50) {
                request.Add(0);
                request.Add(1);
                request.Add(0);
            // ЗАПРОС АРХИВА
            } else if (data.EquipTask.ReqParam.FunctionNumber == 65) {
                ProcessArchiveRequest(data, request);
            // ЗАПРОС ДАТЫ
            } else if (data.EquipTask.ReqParam.Format == 100) {
                // In the format 100 reply, OnProcessResponse reads the seven bytes at indexes 6 to
                // 12.
                request.Add(0x0F);
                request.Add(0x02);
                request.Add(0x02);
                request.Add(0x00);
                request.Add(0x07);
            } else if (data.EquipTask.ReqParam.Format == FORMAT_CURRENTPARAMETERS) {
                // Current parameters use command 0x0C and not 0x0F. Their size always comes from
                // the data type and never from RawDataSize.
                request.Add(0x0C);
                request.Add(0x01);
                request.Add(0x03);
                // ReadCode is split into its high and low bytes, so 0x1234 is sent as 0x12 then
                // 0x34.
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                var size = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                // The size must fit in one byte. A size of 0 or of 256 and above stops the frame
                // with a driver error.
                if (size == 0 || size >> 8 > 0) {
                    data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                    return;
                }
                request.Add((byte)size);
            // ЗАПРОС СТАНДАРТНЫЙ
            } else {
                request.Add(0x0F);
                request.Add(0x01);
                request.Add(0x03);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                int size;
                // Formats 102, 400 and 401 take the byte count given for the parameter. Every
                // other format takes it from the data type, so 4 for a type of four bytes.
                if (data.EquipTask.ReqParam.Format == 102) {
                    size = data.EquipTask.ReqParam.RawDataSize;
                } else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING || data.EquipTask.ReqParam.Format == FORMAT_STRING) {
                    size = data.EquipTask.ReqParam.RawDataSize;
                } else {
                    size = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                }
                if (size == 0 || size >> 8 > 0) {
                    data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                    return;
                }
                request.Add((byte)size);
            }
            // 8 - алгоритм: контрольная сумма всех байт заголовок-данные
            if (request.Count <= 3) {
                data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                return;
            }
            // An error set by ProcessArchiveRequest after it wrote bytes is caught here, so no
            // frame is produced.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok) {
                return;
            }
            // This zero reserves the last byte, which OnCompleteRequestData can overwrite with the
            // checksum.
            request.Add(0);
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Инициализирует обработчик ADAF_TEM104K
        /// </summary>
        protected virtual void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize) {
            // The finder is stored on the task, so the request and response stages of later
            // archive reads share the same search state. Its record size defaults to 48 bytes.
            equipTask.Tag = new Tem104k_ADAF(equipTask, recordSize);
        }

        /// <summary>
        /// Обработка запроса. Часть вторая: разбор полученного ответа
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data) {
            string result = string.Empty;
            // Byte 4 is the second command byte: 0x01 for a plain read, 0x02 for the date, 0x03
            // for an archive block. A reply that does not echo it is rejected as an answer to some
            // other request.
            if (data.EquipTask.RequestData[4] != data.EquipTask.ResponseData[4]) {
                data.Error = ErrorEnum.ERROR_UNKNOWN_REQUEST;
                return;
            }
            // ЧТЕНИЕ ВЕРСИИ ПО (Ф17)
            if (data.EquipTask.ReqParam.FunctionNumber == 17) {
                // The cases follow the same order as in the request builder, so every reply is
                // parsed by the case that built its request.
                result = DriverHelper.SetFrames(GetEquipVersion(data));
            // ЧТЕНИЕ ВРЕМЕНИ ПРИБОРА (F10)
            } else if (data.EquipTask.ReqParam.Format == 50) {
                result = DriverHelper.SetFrames(GetASCIIZStringParam(data));
            // ЧТЕНИЕ ДАТЫ
            } else if (data.EquipTask.ReqParam.Format == 80) {
                // Format 80 is sent as a standard read. Here only payload byte 6 is decoded from
                // BCD to decimal.
                result = DriverHelper.SetFrames(ConvertDataValueToStrValue(
                        ObvaTo.BitwiseHelper.BcdToDec(data.ResponseData[3 + 3]), true));
            // ЧТЕНИЕ DateTime (в BCD)
            } else if (data.EquipTask.ReqParam.Format == 100) {
                // The timestamp is stored as BCD at fixed offsets: seconds at 6, minutes at 7,
                // hours at 8, year at 10, month at 11, day at 12. Index 9 is not read.
                DateTime date = GetDateTimeFromBCD(
                    data.ResponseData[12], // day
                    data.ResponseData[11], // month
                    data.ResponseData[10], // year
                    data.ResponseData[8],  // hours
                    data.ResponseData[7],  // minutes
                    data.ResponseData[6]   // seconds
                );
                result = DriverHelper.SetFrames(ConvertDataValueToStrValue(date, true));
            } else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING) {
                result = DriverHelper.SetFrames(GetHEXStringParam(data));
            // ЧТЕНИЕ STRING
            } else if (data.EquipTask.ReqParam.Format == FORMAT_STRING) {
                result = DriverHelper.SetFrames(GetStringParam(data));
            } else if (data.EquipTask.ReqParam.FunctionNumber == 65) {
                // ЧТЕНИЕ АРХИВОВ
                result = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            } else {
                result = DriverHelper.SetFrames(GetParsedParam(data));
            }
            // Parsers report failure by setting data.Error. In that case the partial result is
            // dropped and no value or table key is set.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok) {
                return;
            }
            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Создаёт запрос для архива
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request) {
            // The structure request has no address. Its reply is what creates the finder in
            // GetParsedArchive.
            if (IsGetArchiveStructure(data)) {
                request.Add(0);
                request.Add(0);
                request.Add(0);
                return;
            }
            // Only array format 63, the search by date, is supported. Every other array format is
            // a driver error.
            if (data.EquipTask.ReqParam.ArrayFormat == 63) {
                if (data.EquipTask.Tag == null) {
                    data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                    return;
                } else {
                    // At stage 0 the finder writes its next search command. At any later stage the
                    // found record is read at the finder's address.
                    ArchiveDateAddressFinder adaf = (ArchiveDateAddressFinder)data.EquipTask.Tag;
                    if (data.EquipTask.Stage == 0) {
                        if (!adaf.FillNextRequest(request)) {
                            data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER; // Ошибка заполнения запроса
                            return;
                        }
                    } else {
                        this.FillRequestReadArchive(data, request, (int)adaf.GetAddress());
                        return;
                    }
                }
            } else {
                data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                return;
            }
        }

        private void FillRequestReadArchive(ProcessRequestData data, List<byte> request, long address) {
            // Example: address 0x0230 with the default block gives 0x0F 0x03 0x03 0x02 0x30 0x30.
            // Only the low 16 bits of the address are sent.
            request.Add(0x0F);
            request.Add(0x03);
            request.Add(0x03);
            request.Add((byte)(address >> 8));
            request.Add((byte)(address & 0xFF));
            request.Add(this.MaxBytesInRequest);
        }

        /// <summary>
        /// Обработка ответа на версию интерфейса связи (проверка связи)
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data) {
            // The version reply is laid out like a string reply and is parsed the same way.
            return GetStringParam(data);
        }

        /// <summary>
        /// Разбор строки
        /// </summary>
        private string GetStringParam(ProcessResponseData data) {
            // Reply layout: byte 5 is the payload length and the payload starts at index 6. The
            // payload is decoded with code page 1251, and control characters are removed.
            var length = data.ResponseData[5];
            var buffer = new byte[length];
            Array.Copy(data.ResponseData, 3 + 3, buffer, 0, length);
            return new string(System.Text.Encoding.GetEncoding(1251).GetString(buffer, 0, buffer.Length).Where(c => !char.IsControl(c)).ToArray());
        }

        /// <summary>
        /// Разбор ASCIIZ-строки
        /// </summary>
        private string GetASCIIZStringParam(ProcessResponseData data) {
            var length = data.ResponseData[5];
            var buffer = new byte[length];
            Array.Copy(data.ResponseData, 3 + 3, buffer, 0, length);
            // The text ends at the first zero byte. Without one, the whole payload length is used.
            int index = Array.IndexOf(buffer, (byte)0, 0);
            if (index < 0) {
                index = length;
            }
            return new string(System.Text.Encoding.GetEncoding(1251).GetString(buffer, 0, index).Where(c => !char.IsControl(c)).ToArray());
        }

        protected virtual string GetHEXStringParam(ProcessResponseData data) {
            // Takes the same payload window as the string parsers, index 6 onward for byte 5
            // bytes, and prefixes the hex text with "0x".
            return GetHexFromBuffer(data.ResponseData.Skip(3 + 3).Take(data.ResponseData[5]).ToArray());
        }

        protected string GetHexFromBuffer(byte[] buffer) {
            return "0x" + HexString.FromBytes(buffer);
        }

        protected override string GetParsedParam(ProcessResponseData data) {
            object value = null;
            // Replies to write requests are not parsed. The value that was written is returned as
            // the result.
            if (data.EquipTask.RequestType == RequestTypeEnum.Setting) {
                return data.EquipTask.ValueWrite;
            }

            if (data.EquipTask.ReqParam.Format == 102) {//HEX
                value = GetGluedLongFloat(data);
            } else {
                TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (dataType != TypeCode.Empty) {
                    // The payload is copied into a fresh buffer because GetRawDataValue reverses
                    // the buffer in place.
                    var length = data.ResponseData[5];
                    var buffer = new byte[length];
                    Array.Copy(data.ResponseData, 3 + 3, buffer, 0, length);
                    value = this.GetRawDataValue(buffer, 0, dataType);
                }
            }
            // A data type of Empty never sets value, so it ends here as a parse error.
            if (value == null) {
                data.Error = ErrorEnum.ERROR_PARSE_DATATYPE;
                return string.Empty;
            }
            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null) {
                data.Error = ErrorEnum.ERROR_PARSE_MEASUREUNIT;
                return string.Empty;
            }
            // Algorithm codes without an entry leave the value unchanged.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode)) {
                value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](value);
            }
            // The result is the value text, a tab, then the unit name.
            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(value, true), measureUnitInfo.Name);
        }

        protected virtual object GetGluedLongFloat(ProcessResponseData data) {
            if (data.EquipTask.ReqParam.Format == 102) {
                int rawDataSize = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);

                // The integer part is at bytes 6 to 9 and the float part at bytes 10 to 13. Each
                // group is reversed before it is passed to GetFormattedLongFloat.
                var arrBytes1 = data.ResponseData.Skip(3 + 3).Take(4).Reverse();
                var arrBytes2 = data.ResponseData.Skip(3 + 7).Take(4).Reverse();
                return GetFormattedLongFloat(arrBytes1, arrBytes2, System.TypeCode.Int32, System.TypeCode.Single);
            } else {
                // An empty string is returned here, not null, so the caller's null check does not
                // catch this case. The error is caught later by the check in OnProcessResponse.
                data.Error = ErrorEnum.ERROR_PARSE_DATATYPE;
                return string.Empty;
            }
        }

        protected virtual object GetRawDataValue(byte[] buffer, int startIndex, TypeCode typeCode) {
            // The whole buffer is reversed, which turns the device's byte order around before
            // decoding from index 0. Callers must therefore pass a buffer that holds exactly one
            // value, and that buffer is changed.
            Array.Reverse(buffer);
            return ObvaTo.VspCommonHelper.GetRawDataValue(buffer, 0, typeCode);
        }

        /// <summary>
        /// Обработка ответов на запросы архива
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data) {
            var result = new List<string>();
            // The structure reply sets up the finder once, with the record size of this class, and
            // returns the archive's field names.
            if (IsGetArchiveStructure(data)) {
                if (data.EquipTask.Tag == null) {
                    this.InitializeArchiveDateFinder(data.EquipTask, this.SizeOfArchiveRecord);
                }
                data.Error = ErrorEnum.Ok;
                return GetFieldNameStrings(data, true);
            }

            // The monthly archive (1502) and, on older firmware, the hourly archive (1500) are
            // answered with a no-data row and no device read.
            if (IsNoMonthlyArchive(data) || IsNoHourlyArchive(data)) {
                data.Error = ErrorEnum.Ok;
                return GetStringsNoData(data.EquipTask);
            }

            if (data.EquipTask.Tag == null) {
                data.Error = ErrorEnum.ERROR_RELATIONAL_DRIVER;
                return result;
            }
            // The finder is cast to Tem104k_ADAF because ResponseAnswer, FillDateTimeFromBuffer
            // and Refresh are used here.
            Tem104k_ADAF adaf = (Tem104k_ADAF)data.EquipTask.Tag;
            // Предварительная обработка ответа
            if (data.EquipTask.Stage == 0) {
                // Разобрать ответ
                adaf.ResponseAnswer(data);
                // If ResponseAnswer rejects the search reply, the error stops the archive read and
                // the stage stays at 0.
                if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok) {
                    return result;
                }
                // Определить что делать дальше
                if (adaf.HaveRequests()) {
                    // Прямо сейчас формировать запрос и передавать его потоку общения
                    this.OnProcessRequest(data);
                    // No row is ready yet. The next search frame was built from this response
                    // data, and the empty result stands for "still working".
                    return result;
                } else if (adaf.IsEmptyAddress()) {
                    data.Error = ErrorEnum.Ok;
                    // The finder found no address, so it is reset and the row is reported empty.
                    adaf.Refresh();
                    return GetStringsNoData(data.EquipTask);
                } else {
                    // Raising the stage makes ProcessArchiveRequest build the record read at the
                    // found address.
                    data.EquipTask.Stage++;
                    this.OnProcessRequest(data);
                    return result;
                }
            } else if (data.EquipTask.Stage == 1) {
                // Формируем запись архива
                data.EquipTask.TempData.AddRange(data.ResponseData.Skip(3 + 3).Take(MaxBytesInRequest));

                DateTime tmpdt;
                // The first four record bytes hold the record time. If that time cannot be read or
                // differs from the row key, the slot counts as empty, and the stage, finder and
                // buffer are reset.
                if (!adaf.FillDateTimeFromBuffer(out tmpdt, data.EquipTask.TempData.Take(4).ToArray()) || data.EquipTask.RowKey.GetTime() != tmpdt) {
                    // Не подходит время, считаем что это пустой архив
                    data.EquipTask.Stage = 0;
                    adaf.Refresh();
                    data.EquipTask.TempData.Clear();
                    data.Error = ErrorEnum.Ok;
                    return GetStringsNoData(data.EquipTask);
                }
                // Сформировать время это первая часть
                result.Add(tmpdt.ToString("dd.MM.yyyy HH:mm:ss", ObvaTo.VspGlobal.CultureRu));
                // The result holds the formatted record time first, then one string per parsed
                // field.
                result.AddRange(ParseGluedArchive(data));

                // Сбрасываем stage:
                data.EquipTask.Stage = 0;
                // Обновить время запроса следующей записи
                adaf.Refresh();
                // TempData is cleared so the next record starts from an empty buffer.
                data.EquipTask.TempData.Clear();
                data.Error = ErrorEnum.Ok;
                return result;
            }
            // Неизвестный stage при запросе архива
            data.Error = ErrorEnum.ERROR_WRONG_REQUEST_STAGE;
            // Any stage other than 0 or 1 is reported as a wrong-stage error and returns no row.
            return result;
        }

        protected virtual bool IsNoMonthlyArchive(ProcessResponseData data) {
            // Parameter 1502 is always treated as having no archive, whatever the firmware.
            if (data.EquipTask.ReqParam.ParamNumber == 1502){//month
                return true;
            }
            return false;
        }

        protected virtual bool IsNoHourlyArchive(ProcessResponseData data) {
            // Example: parts 2 and 7 give Version(2,7), which is lower than 2.8 (from "2.08"), so
            // parameter 1500 is reported as having no data.
            var versionParts = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], 2, 2);
            var versionFirmware = new System.Version(versionParts[0], versionParts[1]);
            if (data.EquipTask.ReqParam.ParamNumber == 1500 && versionFirmware < System.Version.Parse("2.08")){//hour
                return true;
            }
            return false;
        }

        protected virtual IEnumerable<string> ParseGluedArchive(ProcessResponseData data) {
            List<string> result = new List<string>();

            // Only fields that have both a device layout and a storage mapping are parsed.
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where<ObvaTo.Data.TableFieldInfo>(f => f.DataTypeRealDevice != null && f.StoreNatural != null);

            int[] res = fields.Where(f => f.Name.StartsWith("Comma")).Select(f => (int)data.EquipTask.TempData[f.DataTypeRealDevice.Offset]).ToArray();

            // The first field that matches is skipped. The record timestamp is added to the result
            // by the caller.
            foreach (var field in fields.Skip(1)) {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null) {
                    object value = null;
                    // A double value is stored as two 4-byte parts: Bag gives the offset of the
                    // integer part and Offset gives the offset of the float part. A double field
                    // without Bag is left out of the result.
                    if (field.DataTypeRealDevice.Type == typeof(double)) {
                        if (field.DataTypeRealDevice.Bag == null) {
                            continue;
                        }
                        var arrBytes1 = data.EquipTask.TempData.Skip((int)field.DataTypeRealDevice.Bag).Take(4).Reverse();
                        var arrBytes2 = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(4).Reverse();
                        value = GetFormattedLongFloat(arrBytes1, arrBytes2, System.TypeCode.Int32, System.TypeCode.Single);
                    } else {
                        // Any other type reads Size bytes at Offset. GetRawDataValue reverses them
                        // before decoding.
                        value = GetRawDataValue(data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray()
                            , 0
                            , Type.GetTypeCode(field.DataTypeRealDevice.Type)
                        );
                    }
                    result.Add(ConvertDataValueToStrValue(value, true));
                }
            }
            return result;
        }
        #region Static methods
        /// <summary>
        /// A timestamp older than 2 * 60 * 1000 = 120000 milliseconds stops the request. Without a
        /// timestamp, null is returned and the decision is left to the caller. The error code does
        /// not change the outcome.
        /// </summary>
        public static bool? OnStopRequestOnErrorInternal(EquipRequest equipRequest, ErrorEnum error) {
            if (equipRequest.RequestTimeStamp != null) {
                uint time = ObvaTo.VspCommonHelper.GetTickCountDiff(equipRequest.RequestTimeStamp.Value);
                return (time >= 2 * 60 * 1000);
            }
            return null;
        }
        #endregion
        #region DriverBase implemention
        /// <summary>
        /// Forwards to the static helper, so the two-minute rule is the same everywhere it is used.
        /// </summary>
        protected override bool? OnStopRequestOnError(EquipRequest equipRequest, ErrorEnum error) {
            return Tem104KDriver.OnStopRequestOnErrorInternal(equipRequest, error);
        }
        #endregion
    }
}
