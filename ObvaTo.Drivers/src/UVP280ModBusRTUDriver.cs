/*
 * Builds Modbus request frames for a UVP-280 device and parses its replies into strings, both for
 * single parameters and for archive rows. Parameter reads and writes are converted by format code
 * and data type. 32- and 64-bit values are reordered according to the equipment's ByteOrder1 and
 * ByteOrder2 settings. Archive polling takes several steps. A structure response creates the
 * tag-info array kept in EquipTask.Tag and, for multi-pipe devices, the list of active pipes. Each
 * later response is handed to the current tag info, and further requests are issued through
 * OnProcessRequest until every active pipe has answered and one row can be produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Inherits frame handling from GallezaModBusRTUDriver and overrides request building, response
    /// parsing and archive handling; the TCP driver derives from it.
    /// </summary>
    public class UVP280ModBusRTUDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Format codes compared with ReqParam.Format; 300 to 303 select the special read and write
        /// conversions below, such as the software version scaled by 100 or the IP address byte
        /// handling.
        /// </summary>
        public const int FORMAT_SOFTWARE_VERSION = 300;
        public const int FORMAT_BYTE_ORDER = 301;
        public const int FORMAT_IP_ADDRESS = 302;
        public const int FORMAT_TIME_CORRECTION = 303;

        /// <summary>
        /// Format code that routes a request to the archive path instead of a single register read,
        /// both when the request is built and when the reply is parsed.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;

        #region Свойства и поля

        /// <summary>
        /// One-based numbers of pipes whose bit is set in the Units1 setting; it is assigned only
        /// when a multi-pipe structure response is parsed, and both ProcessArchiveRequest and
        /// GetParsedArchive index it with CurrentIndex, so a multi-pipe data request relies on that
        /// response having been processed first.
        /// </summary>
        private List<int> ActivePipeNumbers { get; set; }
        /// <summary>
        /// Position in ActivePipeNumbers of the pipe being polled; it advances after each pipe's
        /// complete answer and is reset to 0 whenever an archive row is finished or replaced by a
        /// no-data row.
        /// </summary>
        private int CurrentIndex { get; set; }

        #endregion

        public UVP280ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Builds a read frame: a placeholder address byte, then either the archive request or the
        /// function number, then two placeholder bytes. Functions 3 and 4 also get a big-endian
        /// start register and register count; other function numbers get only the function byte.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> request = new List<byte>();
            request.Add(0); //Байт адреса.

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else
            {
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

                if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
                {
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                    int count;
                    // Strings take their byte length from RawDataSize; every other type takes the
                    // size of its TypeCode.
                    if (data.EquipTask.ReqParam.DataType == (int)TypeCode.String)
                    {
                        count = data.EquipTask.ReqParam.RawDataSize;
                    }
                    else
                    {
                        count = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                    }
                    // A zero byte count, including a zero RawDataSize for a string, ends the build
                    // with an error before RequestData is assigned.
                    if (count == 0)
                    {
                        data.Error = ErrorEnum.GallezaFormULNotInHistoryFlashError;
                        return;
                    }
                    // Converts bytes to 16-bit registers, rounding up: 4 bytes give 2 registers, 5
                    // bytes give 3.
                    count = count % 2 == 0 ? count >> 1 : (count + 1) >> 1;
                    request.Add((byte)(count >> 8));
                    request.Add((byte)(count & 0xFF));
                }
            }
            request.Add(0); //CRC
            request.Add(0);

            // RequestData is assigned only after the whole frame is assembled, so the early return
            // above leaves it as it was.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Appends the archive part of the frame. The structure request and the case with no active
        /// pipes use the same fixed five bytes; otherwise the tag info for the single channel or
        /// for the current active pipe writes its own request.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x03);
                request.Add(0x07);
                request.Add(0x0F);
                request.Add(0);
                request.Add(0x01);
                return;
            }

            //Подготавливаем массив канальных/трубных приборов.
            UVP280TagInfo[] uvp280TagInfos = (UVP280TagInfo[])data.EquipTask.Tag;

            // A RawDataSize of 1 marks a single-channel device with one tag info; larger values
            // give one tag info per pipe.
            if (data.EquipTask.ReqParam.RawDataSize == 1)
            {
                uvp280TagInfos[0].FillRequestArchive(data, request);
            }
            else
            {
                if (ActivePipeNumbers.Count == 0)
                {
                    request.Add(0x03);
                    request.Add(0x07);
                    request.Add(0x0F);
                    request.Add(0);
                    request.Add(0x01);
                }
                else
                {
                    // Pipe numbers are one-based, so pipe 3 uses element 2 of the array.
                    uvp280TagInfos[ActivePipeNumbers[CurrentIndex] - 1].FillRequestArchive(data, request);
                }
            }
            // Stores the array back after FillRequestArchive, so Tag holds the state that the
            // response side reads.
            data.EquipTask.Tag = uvp280TagInfos;
        }

        /// <summary>
        /// Builds a write only for function 3; any other function number is rejected with a format
        /// error. The value text is converted according to its format, reversed into the protocol
        /// byte order, and wrapped by WriteRegisterRequest.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 3)
            {
                object value = null;
                if (data.EquipTask.ValueWrite == null)
                {
                    data.Error = ErrorEnum.GallezaFormULWriteValueSourceError;
                    return;
                }
                TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (typeCode == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.GallezaFormULNotType;
                    return;
                }
                // A RawDataSize of 0 falls back to the size of the data type.
                int rawDataSize = data.EquipTask.ReqParam.RawDataSize == 0
                    ? VspCommonHelper.GetDataSizeByTypeCode(typeCode)
                    : data.EquipTask.ReqParam.RawDataSize;

                byte[] bytes = new byte[rawDataSize];
                switch (data.EquipTask.ReqParam.Format)
                {
                    // Writing in MAC address format is refused here with a format error.
                    case FORMAT_MAC_ADDRESS:
                        data.Error = ErrorEnum.GallezaFormULFormatError;
                        return;
                    case FORMAT_BYTE_ORDER:
                        bytes = HexString.ToBytes(ref data.EquipTask.ValueWrite);
                        break;
                    case FORMAT_IP_ADDRESS:
                        IPAddress ipAddress;
                        if (!IPAddress.TryParse(data.EquipTask.ValueWrite, out ipAddress))
                        {
                            data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                            return;
                        }

                        // The parsed address bytes are packed into a UInt32 with BitConverter and
                        // split again, then reversed and passed through SetOrderOfBytesToWrite for
                        // ByteOrder1.
                        value = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);
                        //В протоколе порядок байт инвертирован.
                        bytes = VspCommonHelper.GetBytes(value);
                        Array.Reverse(bytes);

                        if (value == null || bytes == null || bytes.Length > rawDataSize)
                        {
                            data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                            return;
                        }

                        SetOrderOfBytesToWrite(data, bytes);

                        break;
                    case FORMAT_TIME_CORRECTION:
                        value = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode);
                        //В протоколе точность коррекции 10 сек.
                        if (value == null || (short)value < -99 || (short)value > 99)
                        {
                            data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                            return;
                        }
                        //10 сек = 1 ед. коррекции.
                        value = (short)((short)value * 101);
                        bytes = VspCommonHelper.GetBytes(value);
                        if (value == null || bytes == null || bytes.Length > rawDataSize)
                        {
                            data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                            return;
                        }
                        //В протоколе порядок байт инвертирован.
                        Array.Reverse(bytes);

                        break;
                    default:
                        value = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode);
                        if (value == null)
                        {
                            data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                            return;
                        }
                        bytes = VspCommonHelper.GetBytes(value);
                        // DateTime values skip the size check; every other type must fit in
                        // rawDataSize.
                        if (value.GetType() != typeof(DateTime))
                        {
                            if (bytes == null || bytes.Length > rawDataSize)
                            {
                                data.Error = ErrorEnum.GallezaFormULWriteConvertUserDataError;
                                return;
                            }
                        }
                        //В протоколе порядок байт инвертирован.
                        Array.Reverse(bytes);

                        // Only 32- and 64-bit types get the ByteOrder1/ByteOrder2 rearrangement
                        // after the reversal; shorter values are only reversed.
                        if (typeCode == TypeCode.Int32 || typeCode == TypeCode.UInt32 ||
                            typeCode == TypeCode.Single || typeCode == TypeCode.Double)
                        {
                            SetOrderOfBytesToWrite(data, bytes);
                        }
                        break;
                }

                // A one-byte value is padded to two bytes so it fills one register: bytes {0x05}
                // become {0x05, 0x00}.
                byte[] d = rawDataSize == 1 ? new byte[2] : new byte[bytes.Length];
                Array.Copy(bytes, 0, d, 0, bytes.Length);

                //Данное ограничение ТОЛЬКО для определённых параметров данного прибора.
                if (d.Length > 12)
                {
                    // Values over 12 bytes, that is more than six registers, produce an empty
                    // RequestData, and the method still reports Ok.
                    data.RequestData = Enumerable.Empty<byte>().ToArray();
                }
                else
                {
                    data.RequestData = WriteRegisterRequest(data, d);
                }
                data.Error = ErrorEnum.Ok;
            }
            else
            {
                data.Error = ErrorEnum.GallezaFormULFormatError;
            }
        }

        /// <summary>
        /// Chooses the write byte order from ByteOrder1 for 4-byte values and from ByteOrder2 for
        /// doubles. The ascending pattern keeps the buffer, the descending pattern returns SwapByte
        /// mode 0 of it, and any other setting keeps it. A type that is none of these, with
        /// RawDataSize not 4, sets a type error.
        /// </summary>
        private byte[] SetOrderOfBytesToWrite(ProcessRequestData data, byte[] buffer)
        {
            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (typeCode == TypeCode.Int32 || typeCode == TypeCode.UInt32 ||
                typeCode == TypeCode.Single || data.EquipTask.ReqParam.RawDataSize == 4)
            {
                string s = data.EquipTask.Equip.EquipDef.Settings["ByteOrder1"];
                if (s == "0x0123")
                {
                    return buffer;
                }
                if (s == "0x3210")
                {
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                }
            }
            else if (typeCode == TypeCode.Double)
            {
                string s = data.EquipTask.Equip.EquipDef.Settings["ByteOrder2"];
                if (s == "0x01234567")
                {
                    return buffer;
                }
                if (s == "0x76543210")
                {
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                }
            }
            else
            {
                data.Error = ErrorEnum.GallezaFormULNotType;
            }
            return buffer;
        }

        /// <summary>
        /// Flags a Modbus exception reply, parses the payload in either case, and stores the result
        /// only when no error other than Unknown is set.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;

            // A set high bit in the function byte marks an exception reply; its code in byte 2
            // maps to error 270 plus the code, so exception 2 gives error value 272.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = (ErrorEnum)(270 + data.ResponseData[2]);
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                value = DriverHelper.SetFrames(GetParsedParam(data));                
            }

            // Parsing can also set Error, so this check covers both the exception flag and parse
            // failures; on error, Value and TableKey are left untouched.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Handles both archive stages. A structure reply builds the tag infos and returns column
        /// headers. A data reply feeds the current tag info and then ends in one of three ways. It
        /// may issue the next request itself and return an empty list. It may finish a row with the
        /// date plus parsed values, when the device's end archive date matches the expected row.
        /// Otherwise it returns a no-data row. A finished row or a no-data row resets the tag
        /// infos, Stage and CurrentIndex.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> stringList = new List<string>();

            if (IsGetArchiveStructure(data))
            {
                //Создаём массив объектов-исполнителей.
                UVP280TagInfo[] uvp280TagInfos = new UVP280TagInfo[data.EquipTask.ReqParam.RawDataSize];
                if (data.EquipTask.ReqParam.RawDataSize == 1)
                {
                    //Заполняем канальный теплоэнергоконтроллер.
                    uvp280TagInfos[0] = new UVP280TagInfo(data.EquipTask.ReqParam.ChannelNumber);
                }
                else
                {
                    // Units1 is a bitmask of active pipes: with 3 pipes and Units1 = 5 (binary
                    // 101), ActivePipeNumbers becomes [1, 3].
                    int u = data.EquipTask.Equip.EquipDef.Settings.Units1;
                    ActivePipeNumbers = new List<int>();
                    //Заполняем объект-исполнитель каждого трубопровода.
                    for (int i = 1; i <= uvp280TagInfos.Length; i++)
                    {
                        uvp280TagInfos[i - 1] = new UVP280TagInfo(i);
                        if (((u >> (i - 1)) & 1) == 1)
                        {
                            ActivePipeNumbers.Add(i);
                        }
                    }
                }

                // Saving the array in Tag lets the following request and response steps share
                // per-pipe state.
                data.EquipTask.Tag = uvp280TagInfos;

                //Формируем заголовк колонок.
                stringList.AddRange(GetFieldNameStrings(data, false));
            }
            else //Если в запросе структуры архива не было, то обрабатываем, как ответ на запрос значений-параметров.
            {
                //Подготавливаем массив канальных/трубных приборов.
                UVP280TagInfo[] uvp280TagInfos = (UVP280TagInfo[])data.EquipTask.Tag;

                // The row the task expects; a data row is produced only if the device's reported
                // end archive date has zero difference from it.
                ArchiveTimeStamp currentTimeStamp = data.EquipTask.TimeStampRow;

                #region Канальные устройства

                if (data.EquipTask.ReqParam.RawDataSize == 1)
                {
                    // A UnitCode1 setting of "0" skips the device answer and returns a no-data row
                    // for the contract day of RowKey.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == "0")
                    {
                        uvp280TagInfos[0].Refresh();
                        data.EquipTask.Stage = 0;
                        data.EquipTask.Tag = uvp280TagInfos;

                        // RowKey's time is mapped to its contract-day start and back to an archive
                        // time, so TableKey and the no-data row share the same timestamp.
                        ArchiveTimeStamp dtArchiveTimeStamp = data.EquipTask.TableContractTime.
                            ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp));
                    }
                    else
                    {
                        //Обрабатываем ответ от энергоконтроллера.
                        uvp280TagInfos[0].ResponseAnswer(data);
                        data.EquipTask.Tag = uvp280TagInfos;
                        if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                        {
                            return stringList;
                        }
                        // When the tag info still needs more exchanges, the next request is built
                        // here, and an empty list signals that the row is not finished.
                        if (uvp280TagInfos[0].NeedRetry())
                        {
                            OnProcessRequest(data);
                            return stringList;
                        }

                        // Without a received end archive date, the result is a no-data row.
                        if (uvp280TagInfos[0].ReceivedEndArchiveDate != null)
                        {
                            ArchiveTimeStamp dtArchiveTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, 
                                uvp280TagInfos[0].ReceivedEndArchiveDate.Value);

                            if (ArchiveTimeStamp.GetDifferenceAbs(currentTimeStamp, dtArchiveTimeStamp) == 0)
                            {
                                //Контрактные сутки, которые необходимо сделать архивными.
                                ArchiveTimeStamp contractArchiveTimeStamp = data.EquipTask.TableContractTime.
                                    ArchiveToContractStart(dtArchiveTimeStamp);
                                //Получивим архивную дату из контрактных суток.
                                DateTime d = data.EquipTask.TableContractTime.
                                    ContractStartToArchiveTime(contractArchiveTimeStamp);
                                // The row starts with the archive time formatted in Russian
                                // culture, followed by one value per archive field from
                                // ParseArchive.
                                stringList.Add(d.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                                stringList.AddRange(ParseArchive(data));

                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.
                                    ContractStartToArchiveTime(contractArchiveTimeStamp));

                                // Refresh is called only after ParseArchive has read this tag
                                // info's dictionaries.
                                uvp280TagInfos[0].Refresh();
                                data.EquipTask.Stage = 0;
                                data.EquipTask.Tag = uvp280TagInfos;
                            }
                            else
                            {
                                uvp280TagInfos[0].Refresh();
                                data.EquipTask.Stage = 0;
                                data.EquipTask.Tag = uvp280TagInfos;

                                ArchiveTimeStamp contractArchiveTimeStamp = data.EquipTask.TableContractTime.
                                    ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.
                                    ContractStartToArchiveTime(contractArchiveTimeStamp));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractArchiveTimeStamp));
                            }
                        }
                        else
                        {
                            uvp280TagInfos[0].Refresh();
                            data.EquipTask.Stage = 0;
                            data.EquipTask.Tag = uvp280TagInfos;

                            ArchiveTimeStamp dtArchiveTimeStamp = data.EquipTask.TableContractTime.
                                ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.
                                ContractStartToArchiveTime(dtArchiveTimeStamp));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp));
                        }
                    }
                }
                #endregion

                else
                {
                    // With no active pipes, or with UnitCode1 "0", every tag info is reset and a
                    // no-data row is returned without reading any pipe.
                    if (ActivePipeNumbers.Count == 0 ||
                        data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == "0")
                    {
                        for (int i = 0; i < uvp280TagInfos.Length; i++)
                        {
                            uvp280TagInfos[i].Refresh();
                        }
                        data.EquipTask.Tag = uvp280TagInfos;
                        data.EquipTask.Stage = 0;
                        CurrentIndex = 0;
                        ArchiveTimeStamp dtArchiveTimeStamp = data.EquipTask.TableContractTime.
                            ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp));

                    }
                    if (ActivePipeNumbers.Count != 0)
                    {
                        uvp280TagInfos[ActivePipeNumbers[CurrentIndex] - 1].ResponseAnswer(data);
                        data.EquipTask.Tag = uvp280TagInfos;

                        if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                        {
                            return stringList;
                        }
                        // A pipe that needs more exchanges keeps CurrentIndex unchanged, so the
                        // next request goes to the same pipe.
                        if (uvp280TagInfos[ActivePipeNumbers[CurrentIndex] - 1].NeedRetry())
                        {
                            OnProcessRequest(data);
                            return stringList;
                        }

                        // After a pipe's answer is complete, polling moves to the next active
                        // pipe. With ActivePipeNumbers [1, 3], the second completion brings
                        // CurrentIndex to 2 and finishes the row.
                        CurrentIndex++;
                        if (CurrentIndex < ActivePipeNumbers.Count)
                        {
                            // Stage is reset to 0 before the request for the next pipe is built.
                            data.EquipTask.Stage = 0;
                            OnProcessRequest(data);
                            return stringList;
                        }
                        else if (CurrentIndex == ActivePipeNumbers.Count)
                        {
                            // The row date comes from the first tag info in array order that has
                            // an end archive date, because GroupBy keeps groups in order of first
                            // occurrence.
                            if (uvp280TagInfos.Any(i => i.ReceivedEndArchiveDate != null))
                            {
                                ArchiveTimeStamp? dtArchiveTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, uvp280TagInfos.
                                    Where(i => i.ReceivedEndArchiveDate != null).
                                    GroupBy(i => (DateTime)i.ReceivedEndArchiveDate).
                                    FirstOrDefault().Key);

                                if (ArchiveTimeStamp.GetDifferenceAbs(currentTimeStamp, dtArchiveTimeStamp.Value) ==
                                    0)
                                {
                                    //Контрактные сутки, которые необходимо сделать архивными.
                                    ArchiveTimeStamp contractArchiveTimeStamp = data.EquipTask.TableContractTime.
                                        ArchiveToContractStart(dtArchiveTimeStamp.Value);
                                    //Получивим архивную дату из контрактных суток.
                                    DateTime d = data.EquipTask.TableContractTime.
                                        ContractStartToArchiveTime(contractArchiveTimeStamp);
                                    stringList.Add(d.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                                    stringList.AddRange(ParseArchive(data));

                                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.
                                        ContractStartToArchiveTime(contractArchiveTimeStamp));

                                    for (int i = 0; i < uvp280TagInfos.Length; i++)
                                    {
                                        uvp280TagInfos[i].Refresh();
                                    }

                                    data.EquipTask.Stage = 0;
                                    CurrentIndex = 0;
                                    data.EquipTask.Tag = uvp280TagInfos;
                                }
                                else
                                {
                                    for (int i = 0; i < uvp280TagInfos.Length; i++)
                                    {
                                        uvp280TagInfos[i].Refresh();
                                    }

                                    data.EquipTask.Tag = uvp280TagInfos;
                                    data.EquipTask.Stage = 0;
                                    CurrentIndex = 0;

                                    ArchiveTimeStamp dtArchiveTimeStamp1 =
                                        data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(
                                            data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                                    data.TableKey =
                                        new TableKey(
                                            data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                                dtArchiveTimeStamp1));
                                    return
                                        GetStringsNoData(
                                            data.EquipTask.TableContractTime.ContractStartToArchiveTime(
                                                dtArchiveTimeStamp1));
                                }
                            }
                            else
                            {
                                for (int i = 0; i < uvp280TagInfos.Length; i++)
                                {
                                    uvp280TagInfos[i].Refresh();
                                }

                                data.EquipTask.Tag = uvp280TagInfos;
                                data.EquipTask.Stage = 0;
                                CurrentIndex = 0;

                                ArchiveTimeStamp dtArchiveTimeStamp1 = data.EquipTask.TableContractTime.
                                    ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp1));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(dtArchiveTimeStamp1));
                            }
                        }
                    }
                }
            }
            return stringList;
        }

        /// <summary>
        /// Builds the values of one archive row, in the order of the table fields that have
        /// StoreNatural set and are not named Time. Each field name carries a pipe number after an
        /// underscore and an optional _итог suffix, which picks the total dictionary instead of the
        /// delta one. A missing entry gives an empty string.
        /// </summary>
        IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> stringList = new List<string>();

            List<TableFieldInfo> notTimeTableFieldInfos = new List<TableFieldInfo>();

            //Получаем поля InfoTable, какие есть в последнем архиве.
            notTimeTableFieldInfos = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(info =>
                {
                    if (info.StoreNatural != null && !info.Name.Equals("Time"))
                    {
                        return true;
                    }
                    return false;
                }).ToList();

            object value;
            UVP280TagInfo[] uvp280TagInfos = (UVP280TagInfo[])data.EquipTask.Tag;
            string s;
            foreach (TableFieldInfo tableFieldInfo in notTimeTableFieldInfos)
            {
                value = null;
                //Временные поля в БД обрабатывать не будем.
                if (tableFieldInfo.StoreNatural != null)
                {
                    int i = 0;
                    int.TryParse(Regex.Match(tableFieldInfo.Name, @"(?<=_)\d+").Value, out i);
                    bool isTotal = tableFieldInfo.Name.EndsWith(string.Format("{0}_итог", i));
                    int trimEndLenght = isTotal ? 6 : 1;
                    // For "Q_2_итог", i is 2, isTotal is true and 1 + 6 characters are trimmed,
                    // leaving "Q"; for "Q_2", 1 + 1 characters are trimmed, also leaving "Q". If
                    // no digits follow an underscore, TryParse leaves i at 0.
                    string paramName = tableFieldInfo.Name.Substring(0, tableFieldInfo.Name.Length - (i.ToString().Length + trimEndLenght));

                    Dictionary<string, string> dictionary;
                    // A single-channel device always uses the first tag info, whatever number the
                    // field name carries.
                    if (data.EquipTask.ReqParam.RawDataSize == 1)
                    {
                        dictionary = isTotal ? uvp280TagInfos[0].TotalArchiveResponsesDictionary : uvp280TagInfos[0].DeltaArchiveResponsesDictionary;
                    }
                    else
                    {
                        dictionary = isTotal ? uvp280TagInfos[i - 1].TotalArchiveResponsesDictionary : uvp280TagInfos[i - 1].DeltaArchiveResponsesDictionary;
                    }

                    if (dictionary != null && dictionary.TryGetValue(paramName, out s))
                    {
                        //Если параметр на время, то его корректируем.
                        if (tableFieldInfo.Settings != null && tableFieldInfo.Settings.MeasureUnitGroup != null && tableFieldInfo.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Time)
                        {
                            // Duration text is summed into seconds from numbers tagged ч, м and с:
                            // "2ч 15м 30с" gives 2*3600 + 15*60 + 30 = 8130.
                            uint hour = 0;
                            uint minute = 0;
                            uint second = 0;

                            MatchCollection matches = new Regex(@"([\d]*)([^\d]*)").Matches(s);
                            var res = new List<string>(matches.Count);
                            for (int i1 = 0; i1 < matches.Count; ++i1)
                            {
                                if (matches[i1].Groups[2].Value.Contains("ч"))
                                {
                                    hour = uint.Parse(matches[i1].Groups[1].Value);
                                }
                                else if (matches[i1].Groups[2].Value.Contains("м"))
                                {
                                    minute = uint.Parse(matches[i1].Groups[1].Value);
                                }
                                else if (matches[i1].Groups[2].Value.Contains("с"))
                                {
                                    second = uint.Parse(matches[i1].Groups[1].Value);
                                }
                            }

                            value = hour * 60 * 60 + minute * 60 + second;
                        }
                        //Иначе обычное число, либо дата.
                        else
                        {
                            // Other text gives its first numeric token, converted as a Double; if
                            // there is no number, value stays null.
                            Regex regex = new Regex(@"[-+]?[\d]*\.?[\d]+([eE][-+][\d]+)?");
                            Match match = regex.Match(s);
                            if (match.Success)
                            {
                                value = ConvertStrValueToDataValue(data, match.Groups[0].Value, TypeCode.Double, false);
                            }
                        }
                        stringList.Add(ConvertDataValueToStrValue(value, true));
                    }
                    else
                    {
                        stringList.Add(string.Empty);
                    }
                }
            }

            return stringList;
        }

        /// <summary>
        /// Turns the cleaned register bytes into "value&lt;TAB&gt;unit" text. Write requests return
        /// the written text unchanged. A parse failure or a missing measure unit sets an error and
        /// returns an empty string.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            //Если запрос на запись, то просто отправляем на проверку и выходим.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                return data.EquipTask.ValueWrite;
            }

            object value = null;
            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;

            byte[] clearData = GetClearedData(data);

            #region Конвертирование в параметре.

            if (data.EquipTask.ReqParam.Format == FORMAT_DATE_TIME)
            {
                // Date and time arrive as six 16-bit words: day, month, year since 2000, hour,
                // minute and second, read after SwapByte mode 1. An invalid combination such as
                // month 13 sets a parse error and leaves value null.
                ModBusRTUProtocol.SwapByte(clearData, 1);
                int day = BitConverter.ToInt16(clearData, 0);
                int month = BitConverter.ToInt16(clearData, 2);
                int year = BitConverter.ToInt16(clearData, 4) + 2000;
                int hour = BitConverter.ToInt16(clearData, 6);
                int minuts = BitConverter.ToInt16(clearData, 8);
                int seconds = BitConverter.ToInt16(clearData, 10);

                try
                {
                    value = new DateTime(year, month, day, hour, minuts, seconds);
                }
                catch
                {
                    data.Error = ErrorEnum.GallezaFormULParseUserDataError;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_SOFTWARE_VERSION)
            {
                ModBusRTUProtocol.SwapByte(clearData, 0);
                // The version is one 16-bit word divided by 100, so a raw 123 reads as 1.23.
                value = (double)BitConverter.ToInt16(clearData, 0) / 100;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_BYTE_ORDER)
            {
                IEnumerable<byte> hexBytes = clearData;
                bool withPrefix = true;
                // The raw bytes are returned as hex text with a prefix, matching the hex parsing
                // used when this format is written.
                value = HexString.FromBytes(ref hexBytes, ref withPrefix);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_IP_ADDRESS)
            {
                //В протоколе порядок байт инвертирован.
                SetOrderOfBytesToRead(data, clearData);

                // After the ByteOrder1 adjustment, the first four bytes are read as a UInt32 and
                // turned back into address bytes for the dotted text.
                value = new IPAddress(BitConverter.GetBytes(BitConverter.ToUInt32(clearData, 0))).ToString();
            }
            else
            {
                // Wider numeric types follow the configured byte order; all other types get
                // SwapByte mode 0 before decoding.
                if (typeCode == TypeCode.Int32 || typeCode == TypeCode.UInt32
                    || typeCode == TypeCode.Single || typeCode == TypeCode.Double)
                {
                    SetOrderOfBytesToRead(data, clearData);
                    value = VspCommonHelper.GetRawDataValue(clearData, 0, typeCode);
                }
                else
                {
                    ModBusRTUProtocol.SwapByte(clearData, 0);
                    value = VspCommonHelper.GetRawDataValue(clearData, 0, typeCode);
                }
            }
            #endregion
            if (value == null)
            {
                data.Error = ErrorEnum.GallezaFormULParseUserDataError;
                return string.Empty;
            }

            MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);

            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.GallezaFormULParseDataMeasureUnitError;
                return string.Empty;
            }

            return $"{ConvertDataValueToStrValue(value, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }

        /// <summary>
        /// Read-side counterpart of SetOrderOfBytesToWrite with the choices inverted. The ascending
        /// pattern and any unrecognised setting return SwapByte mode 0 of the buffer; only the
        /// descending pattern keeps it unchanged. Other types set a type error.
        /// </summary>
        private byte[] SetOrderOfBytesToRead(ProcessResponseData data, byte[] buffer)
        {
            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            if (typeCode == TypeCode.Int32 || typeCode == TypeCode.UInt32 ||
                typeCode == TypeCode.Single || data.EquipTask.ReqParam.RawDataSize == 4)
            {
                string s = data.EquipTask.Equip.EquipDef.Settings["ByteOrder1"];
                if (s == "0x0123")
                {
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                }
                if (s == "0x3210")
                {
                    return buffer;
                }
                return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
            }
            else if (typeCode == TypeCode.Double)
            {
                string s = data.EquipTask.Equip.EquipDef.Settings["ByteOrder2"];
                if (s == "0x01234567")
                {
                    return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
                }
                if (s == "0x76543210")
                {
                    return buffer;
                }
                return buffer = ModBusRTUProtocol.SwapByte(buffer, 0);
            }
            else
            {
                data.Error = ErrorEnum.GallezaFormULNotType;
            }
            return buffer;
        }
    }
}
