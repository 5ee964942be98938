/*
 * Builds request frames for Pulsar IoT transmitters, read directly or through a gateway, and turns
 * the replies into parameter values, archive rows and transmitter journal rows. A read runs in
 * stages kept in data.EquipTask.Stage, with the collected data kept in a PulsarIoTTagInfo in
 * data.EquipTask.Tag. Stage 0 sends a function 10 request. Stage 1 pulls the transmitter list
 * block by block with function 18. Stage 2 reads the message dates of the transmitter whose serial
 * equals BusAddress with function 16. Stage 3 fetches one message with function 17. Each response
 * handler moves Stage forward and sets needRetry, and the Get* parse methods then call
 * OnProcessRequest again so the frame for the next stage is built. The frame body is framed by
 * four leading and two trailing placeholder bytes, which OnCompleteRequestData later fills with
 * the address and checksum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{

    /// <summary>
    /// Драйвер прибора Пульсар-IoT
    /// Функции 4, 10, 16, 17, 18
    /// 316 (unsigned long) IP адрес GPRS-модема/шлюза: x.x.x.x
    /// 317 (другая) Cтрока списка передатчиков
    /// 318 (другая) Строка списка дат сообщений
    /// 319 (другая) Заводской серийный номер
    /// 320 (другая) Параметр из блока данных сообщения передатчика
    /// </summary>
    public class PulsarIoTDriver : PulsarBaseDriver
    {
        #region Константы (форматы параметров)
        /// <summary>
        /// Формат параметра: IP адрес GPRS-модема/шлюза: x.x.x.x
        /// </summary>
        public const int FORMAT_IP_ADDRESS = 316;
        /// <summary>
        /// Формат параметра: Cтрока списка передатчиков
        /// </summary>
        public const int FORMAT_LIST_OF_TRANSMITTERS = 317;
        /// <summary>
        /// Формат параметра: Cтрока списка дат сообщений
        /// </summary>
        public const int FORMAT_LIST_OF_TRANSMITTER_DATES = 318;
        /// <summary>
        /// Формат параметра: заводской серийный номер
        /// </summary>
        public const int FORMAT_USER_SERIAL_NUMBER = 319;
        /// <summary>
        /// Формат параметра: параметр из блока данных сообщения передатчика
        /// </summary>
        public const int FORMAT_NARROWBAND_MARKER_PARAM = 320;

        #endregion


        #region Переменные

        /// <summary>
        /// Требуется повторный запрос данных
        /// </summary>
        bool needRetry;

        #endregion


        #region Конструкторы

        public PulsarIoTDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        #endregion


        #region Методы

        /// <summary>
        /// Заполнение адреса и контрольной суммы запроса
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // Writes the address over the four leading zero bytes reserved by
            // OnProcessRequestReadInternal and the checksum over the two trailing ones, so it must
            // run after the body has been built.
            byte[] sum;
            // A plain PulsarIoT with no gateway is addressed by its own BusAddress; in every other
            // case the frame is addressed to the gateway.
            if (!Equip.EquipDef.BusAddressGatewayEquip.HasValue && Equip.EquipDef.EquipTypeCode == EquipTypeEnum.PulsarIoT)
            {
                byte[] address = this.Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(address, 0, data.RequestData, 0, address.Length);
            }
            else
            {
                byte[] gatewayAddress = this.Protocol.GetAddress(Equip.EquipDef.BusAddressGatewayEquip.Value);
                Array.Copy(gatewayAddress, 0, data.RequestData, 0, gatewayAddress.Length);
            }
            // The checksum covers every byte except the last two. For a 12-byte serial request it
            // is computed over bytes 0–9 and then copied into the tail of the frame.
            sum = this.Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
            Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
        }

        /// <summary>
        /// Формирование запроса чтения
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Two set-ups are accepted: a PulsarIoT with no gateway, or another device type with a
            // gateway. Any other combination builds no frame and reports
            // PulsarIoTWrongGatewaySettings.
            if (!Equip.EquipDef.BusAddressGatewayEquip.HasValue && Equip.EquipDef.EquipTypeCode == EquipTypeEnum.PulsarIoT
                || Equip.EquipDef.BusAddressGatewayEquip.HasValue && Equip.EquipDef.EquipTypeCode != EquipTypeEnum.PulsarIoT)
            {
                // These four zero bytes hold the place of the address that OnCompleteRequestData
                // writes in later.
                List<byte> request = new List<byte>();
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                // Function numbers not listed here add no body, which leaves a six-byte frame of
                // placeholders that is still marked Ok.
                switch (data.EquipTask.ReqParam.FunctionNumber)
                {
                    case 10:
                        ProcessReadSettingRequest(data, request);
                        break;
                    case 4:
                        ProcessReadDateTimeRequest(data, request);
                        break;
                    case 18:
                        // Array format 64 selects the transmitter journal; any other format reads
                        // the transmitter list as a single parameter.
                        if (data.EquipTask.ReqParam.ArrayFormat == 64)
                        {
                            ProcessTransmittersJournalRequest(data, request);
                        }
                        else
                        {
                            ProcessReadListOfTransmittersRequest(data, request);
                        }
                        break;
                    case 16:
                        ProcessReadListOfTransmitterDatesRequest(data, request);
                        break;
                    case 17:
                        // Array format 63 selects the archive read; any other format reads the
                        // latest (current) message.
                        if (data.EquipTask.ReqParam.ArrayFormat == 63)
                        {
                            ProcessArchiveRequest(data, request);
                        }
                        else
                        {
                            ProcessReadCurrentRequest(data, request);
                        }
                        break;
                }
                // These two trailing bytes are reserved for the checksum that
                // OnCompleteRequestData fills in.
                request.Add(0);
                request.Add(0);
                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
                return;
            }
            data.Error = ErrorEnum.PulsarIoTWrongGatewaySettings;
        }

        /// <summary>
        /// At stage 0 the serial request is sent. At every later stage the next block of the
        /// transmitter list is requested, using the segment index kept in the tag.
        /// </summary>
        private protected void ProcessReadListOfTransmittersRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.Stage == 0)
            {
                FillRequestReadSerial(data, request);
                return;
            }
            FillRequestReadTransmitterBlock(data, request);
        }

        /// <summary>
        /// Three stages: the serial request, then blocks of the transmitter list, then this
        /// device's date list. A stage above 2 adds no body.
        /// </summary>
        private protected void ProcessReadListOfTransmitterDatesRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.Stage == 0)
            {
                FillRequestReadSerial(data, request);
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                FillRequestReadTransmitterBlock(data, request);
                return;
            }
            if (data.EquipTask.Stage == 2)
            {
                FillRequestReadTransmitterDates(data, request);
            }
        }

        /// <summary>
        /// Four stages. Stage 3 asks for the message at the latest date that stage 2 collected.
        /// </summary>
        private void ProcessReadCurrentRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.Stage == 0)
            {
                FillRequestReadSerial(data, request);
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                FillRequestReadTransmitterBlock(data, request);
                return;
            }
            if (data.EquipTask.Stage == 2)
            {
                FillRequestReadTransmitterDates(data, request);
                return;
            }
            if (data.EquipTask.Stage == 3)
            {
                FillRequestReadCurrent(data, request);
            }
        }

        /// <summary>
        /// The first step is chosen by IsGetArchiveStructure instead of by Stage == 0.
        /// GetFieldNameStrings advances Stage after that first step.
        /// </summary>
        protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                FillRequestReadSerial(data, request);
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                FillRequestReadTransmitterBlock(data, request);
                return;
            }
            if (data.EquipTask.Stage == 2)
            {
                FillRequestReadTransmitterDates(data, request);
                return;
            }
            if (data.EquipTask.Stage == 3)
            {
                FillRequestReadArchive(data, request);
            }
        }

        /// <summary>
        /// The journal needs only the serial step and the transmitter list blocks; the stage-1
        /// request is repeated until the list is complete.
        /// </summary>
        private protected void ProcessTransmittersJournalRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                FillRequestReadSerial(data, request);
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                FillRequestReadTransmitterBlock(data, request);
            }
        }

        /// <summary>
        /// Запрос серийного номера
        /// </summary>
        private protected void FillRequestReadSerial(ProcessRequestData data, List<byte> request)
        {
            // The byte after the function code equals the total frame length: 4 address bytes + 6
            // body bytes + 2 checksum bytes = 12.
            request.Add(10);
            request.Add(12);
            request.Add(1);
            request.Add(0);
            // Each frame gets a new id, and only its low 16 bits are sent, high byte first. For
            // example, an id of 0x10203 goes out as 0x02, 0x03.
            RequestId++;
            uint requestId = RequestId;
            request.Add((byte)(requestId >> 8));
            request.Add((byte)(requestId & 255u));
        }

        /// <summary>
        /// Запрос очередного блока списка передатчиков
        /// </summary>
        private protected void FillRequestReadTransmitterBlock(ProcessRequestData data, List<byte> request)
        {
            // Function 18 with a frame length of 12: 4 address bytes, 2 header bytes, a 2-byte
            // segment index, a 2-byte id and a 2-byte checksum.
            request.Add(18);
            request.Add(12);
            // The block index lives in the tag, which the stage-0 response creates; without that
            // tag no index or id is appended.
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is PulsarIoTTagInfo))
            {
                data.Error = ErrorEnum.WrongTaskTag;
                return;
            }
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            // The segment index is sent low byte first. For example, segment 258 is sent as 0x02,
            // 0x01.
            request.Add((byte)tagInfo.ListOfTransmittersSegmentIndex);
            request.Add((byte)(tagInfo.ListOfTransmittersSegmentIndex >> 8));
            data.EquipTask.Tag = tagInfo;
            RequestId++;
            uint requestId = RequestId;
            request.Add((byte)(requestId >> 8));
            request.Add((byte)(requestId & 255u));
        }

        /// <summary>
        /// Запрос списка дат сообщений передатчика
        /// </summary>
        private protected void FillRequestReadTransmitterDates(ProcessRequestData data, List<byte> request)
        {
            request.Add(16);
            request.Add(14);
            // Function 16 with a frame length of 14. The transmitter serial is BusAddress, sent as
            // four bytes low first. It is the same value that is matched against Item1 of the
            // parsed transmitter list.
            request.Add((byte)Equip.EquipDef.BusAddress);
            request.Add((byte)(Equip.EquipDef.BusAddress >> 8));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 16));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 24));
            RequestId++;
            uint requestId = RequestId;
            request.Add((byte)(requestId >> 8));
            request.Add((byte)(requestId & 255u));
        }

        /// <summary>
        /// Запрос последнего сообщения передатчика
        /// </summary>
        private protected void FillRequestReadCurrent(ProcessRequestData data, List<byte> request)
        {
            // Relies on the tag holding a non-empty date list that was collected at stage 2.
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            request.Add(17);
            request.Add(22);
            request.Add((byte)Equip.EquipDef.BusAddress);
            request.Add((byte)(Equip.EquipDef.BusAddress >> 8));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 16));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 24));
            // The sort is by calendar day only and OrderBy is stable, so among messages on the
            // same day the one that comes last in list order is taken.
            DateTime lastDate = tagInfo.ListOfTransmitterDates.OrderBy(i => i.Date).Last();
            // The year is sent as its offset from 2000 in a single byte, followed by month, day,
            // hour, minute and second. The frame length of 22 is 4 + 2 + 4 + 6 + 2 + 2 + 2.
            request.Add((byte)(lastDate.Year - 2000));
            request.Add((byte)lastDate.Month);
            request.Add((byte)lastDate.Day);
            request.Add((byte)lastDate.Hour);
            request.Add((byte)lastDate.Minute);
            request.Add((byte)lastDate.Second);
            request.Add(0);
            request.Add(0);
            RequestId++;
            uint requestId = RequestId;
            request.Add((byte)(requestId >> 8));
            request.Add((byte)(requestId & 255u));
        }

        /// <summary>
        /// Запрос архивного сообщения передатчика
        /// </summary>
        private protected void FillRequestReadArchive(ProcessRequestData data, List<byte> request)
        {
            // Uses the same 22-byte function 17 layout as FillRequestReadCurrent, but the date is
            // chosen per archive row.
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            request.Add(17);
            request.Add(22);
            request.Add((byte)Equip.EquipDef.BusAddress);
            request.Add((byte)(Equip.EquipDef.BusAddress >> 8));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 16));
            request.Add((byte)(Equip.EquipDef.BusAddress >> 24));
            ArchiveTimeStamp timeStamp = data.EquipTask.TimeStampRow;
            DateTime messageTime;
            uint requestId;
            // When the row's timestamp has a mapped message time, that time is requested and kept
            // in MessageTaskTime. GetParsedArchive later checks the returned message against it.
            if (tagInfo.TransmitterDatesDictionary.TryGetValue(timeStamp, out messageTime))
            {
                tagInfo.MessageTaskTime = messageTime;
                data.EquipTask.Tag = tagInfo;
                request.Add((byte)(tagInfo.MessageTaskTime.Year - 2000));
                request.Add((byte)tagInfo.MessageTaskTime.Month);
                request.Add((byte)tagInfo.MessageTaskTime.Day);
                request.Add((byte)tagInfo.MessageTaskTime.Hour);
                request.Add((byte)tagInfo.MessageTaskTime.Minute);
                request.Add((byte)tagInfo.MessageTaskTime.Second);
            }
            else
            {
                // With no mapping, the row key's own time is requested, and MessageTaskTime keeps
                // whatever value it already had.
                DateTime rowTime = data.EquipTask.RowKey.GetTime();
                request.Add((byte)(rowTime.Year - 2000));
                request.Add((byte)rowTime.Month);
                request.Add((byte)rowTime.Day);
                request.Add((byte)rowTime.Hour);
                request.Add((byte)rowTime.Minute);
                request.Add((byte)rowTime.Second);
            }
            request.Add(0);
            request.Add(0);
            RequestId++;
            requestId = RequestId;
            request.Add((byte)(requestId >> 8));
            request.Add((byte)(requestId & 255u));
        }

        /// <summary>
        /// Проверка ответа
        /// </summary>
        protected override ErrorEnum CheckResponse(EquipRequest equipRequest)
        {
            // For a gateway set-up the response is checked in this order: address against the
            // gateway address, checksum, data, then the protocol-level response. The first failure
            // is returned.
            if (!Equip.EquipDef.BusAddressGatewayEquip.HasValue && Equip.EquipDef.EquipTypeCode == EquipTypeEnum.PulsarIoT)
            {
                return base.CheckResponse(equipRequest);
            }
            if (!Equip.Driver.Protocol.CheckAddress(ref equipRequest.ResponseData, Equip.EquipDef.BusAddressGatewayEquip.Value))
            {
                return ErrorEnum.WrongAddress;
            }
            if (!Equip.Driver.Protocol.CheckSum(ref equipRequest.ResponseData))
            {
                return ErrorEnum.WrongCheckSum;
            }
            if (!Equip.Driver.Protocol.CheckData(ref equipRequest.ResponseData))
            {
                return ErrorEnum.WrongData;
            }
            ErrorEnum error;
            if ((error = Equip.Driver.Protocol.CheckResponse(ref equipRequest)) != ErrorEnum.Ok)
            {
                return error;
            }
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Functions 16, 17 and 18 are collected over several exchanges. The method returns an
        /// empty string on error, null while another request has been issued, and
        /// "value&lt;TAB&gt;unit" once the value is ready. Every other function goes to the base
        /// driver.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 18 || data.EquipTask.ReqParam.FunctionNumber == 16 || data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                object value = null;
                switch (data.EquipTask.ReqParam.FunctionNumber)
                {
                    case 18:
                        GetTransmittersArray(data);
                        break;
                    case 16:
                        GetTransmitterDatesArray(data);
                        break;
                    case 17:
                        GetCurrentMessageArray(data);
                        break;
                }
                // Unknown is not treated as a failure. Because the error check runs before
                // NeedRetry, a handler that set both an error and needRetry stops here without
                // sending another request.
                if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                {
                    return string.Empty;
                }
                // When an intermediate stage is done, the next request is built from the same data
                // and null is returned in place of a value.
                if (NeedRetry())
                {
                    OnProcessRequest(data);
                    return null;
                }
                // ParseIoTParam also resets Stage to 0 and refreshes the tag, so the next read of
                // this task starts over from the serial request.
                value = ParseIoTParam(data);
                MeasureUnitInfo measureUnitInfo = GetMeasureUnitInfo(data);
                // A missing unit fails the whole parameter even though the value has already been
                // parsed.
                if (measureUnitInfo == null)
                {
                    data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
                    return string.Empty;
                }
                return string.Format("{0}\t{1}", ConvertDataValueToStrValue(value, true), MeasureUnitHelper.MeasureUnitToString(measureUnitInfo));
            }
            return base.GetParsedParam(data);
        }

        /// <summary>
        /// The content of the stage-0 reply is not inspected. It only starts a fresh tag and moves
        /// the task to the transmitter list blocks.
        /// </summary>
        private void GetTransmittersArray(ProcessResponseData data)
        {
            if (data.EquipTask.Stage == 0)
            {
                PulsarIoTTagInfo tagInfo = new PulsarIoTTagInfo();
                data.EquipTask.Tag = tagInfo;
                data.EquipTask.Stage++;
                needRetry = true;
                return;
            }
            GetFullTransmittersArray(data);
        }

        /// <summary>
        /// Сбор полного списка передатчиков по блокам
        /// </summary>
        private void GetFullTransmittersArray(ProcessResponseData data)
        {
            // Appends one reply's list block to the tag. An empty block ends the list, and only at
            // that point are the records parsed.
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is PulsarIoTTagInfo))
            {
                data.Error = ErrorEnum.WrongTaskTag;
                return;
            }
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            // Byte 5 is the frame length, and the 10 overhead bytes are 6 header bytes, the 2-byte
            // id and the 2-byte checksum. For example, a length byte of 40 gives 30 payload bytes
            // starting at index 6.
            int blockLength = data.ResponseData[5] - 10;
            if (blockLength > 0)
            {
                byte[] block = data.ResponseData.Skip(6).Take(blockLength).ToArray();
                // The offset is the length collected so far. Segment 0 starts a new array and
                // later segments grow it, so the blocks are stored end to end in the order they
                // arrived.
                int offset = tagInfo.FullTransmittersArray?.Length ?? 0;
                if (tagInfo.ListOfTransmittersSegmentIndex == 0)
                {
                    tagInfo.FullTransmittersArray = new byte[blockLength];
                }
                else
                {
                    Array.Resize(ref tagInfo.FullTransmittersArray, tagInfo.FullTransmittersArray.Length + blockLength);
                }
                Array.Copy(block, 0, tagInfo.FullTransmittersArray, offset, blockLength);
                // Advancing the segment index makes the next FillRequestReadTransmitterBlock ask
                // for the following block while Stage stays at 1.
                tagInfo.ListOfTransmittersSegmentIndex++;
                data.EquipTask.Tag = tagInfo;
                data.EquipTask.Stage = 1;
                needRetry = true;
                return;
            }
            // An empty block after at least one filled one marks the end of the list. needRetry
            // becomes false so callers can act on the complete list.
            if (blockLength == 0 && tagInfo.ListOfTransmittersSegmentIndex > 0)
            {
                ParseListOfTransmittersInfo(data);
                tagInfo.IsReceivedFullTrasmittersList = true;
                data.EquipTask.Tag = tagInfo;
                needRetry = false;
                return;
            }
            // This is reached when the very first block is empty, or when the length byte is below
            // 10.
            data.Error = ErrorEnum.PulsarIoTTransmittersListEmpty;
        }

        /// <summary>
        /// Same staged flow as the current read, but it finishes once the date list has been
        /// parsed.
        /// </summary>
        private void GetTransmitterDatesArray(ProcessResponseData data)
        {
            if (data.EquipTask.Stage == 0)
            {
                PulsarIoTTagInfo tagInfo = new PulsarIoTTagInfo();
                data.EquipTask.Tag = tagInfo;
                data.EquipTask.Stage++;
                needRetry = true;
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                GetFullTransmittersArray(data);
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                // While the list is still incomplete the block request is repeated. If
                // GetFullTransmittersArray set an error, GetParsedParam stops on that error before
                // it checks needRetry.
                if (!tagInfo.IsReceivedFullTrasmittersList)
                {
                    needRetry = true;
                    return;
                }
                // The device counts as present only if some transmitter serial (Item1) equals this
                // equipment's BusAddress.
                if (tagInfo.ListOfTransmittersInfo.Any(item => item.Item1 == Equip.EquipDef.BusAddress))
                {
                    needRetry = true;
                    data.EquipTask.Stage = 2;
                    return;
                }
                data.Error = ErrorEnum.PulsarIoTTransmitterNotFound;
                return;
            }
            if (data.EquipTask.Stage == 2)
            {
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                // The payload length is the length byte minus 10, as in GetFullTransmittersArray.
                // Any non-empty payload is taken as the complete date list.
                if (data.ResponseData[5] - 10 > 0)
                {
                    ParseListOfTransmitterDates(data);
                    tagInfo.IsReceivedFullDatesList = true;
                    data.EquipTask.Tag = tagInfo;
                    needRetry = false;
                    return;
                }
                data.Error = ErrorEnum.PulsarIoTDatesListEmpty;
            }
        }

        /// <summary>
        /// Adds stage 3 on top of the date flow: the message at the latest date is fetched and kept
        /// for ParseIoTParam.
        /// </summary>
        private void GetCurrentMessageArray(ProcessResponseData data)
        {
            if (data.EquipTask.Stage == 0)
            {
                PulsarIoTTagInfo tagInfo = new PulsarIoTTagInfo();
                data.EquipTask.Tag = tagInfo;
                data.EquipTask.Stage++;
                needRetry = true;
                return;
            }
            if (data.EquipTask.Stage == 1)
            {
                GetFullTransmittersArray(data);
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                if (!tagInfo.IsReceivedFullTrasmittersList)
                {
                    needRetry = true;
                    return;
                }
                if (tagInfo.ListOfTransmittersInfo.Any(item => item.Item1 == Equip.EquipDef.BusAddress))
                {
                    needRetry = true;
                    data.EquipTask.Stage = 2;
                    return;
                }
                data.Error = ErrorEnum.PulsarIoTTransmitterNotFound;
                return;
            }
            if (data.EquipTask.Stage == 2)
            {
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                if (data.ResponseData[5] - 10 > 0)
                {
                    ParseListOfTransmitterDates(data);
                    // Unlike the date read, the flow does not stop after the dates; it moves on to
                    // stage 3 and requests the message.
                    data.EquipTask.Stage = 3;
                    tagInfo.IsReceivedFullDatesList = true;
                    data.EquipTask.Tag = tagInfo;
                    needRetry = true;
                    return;
                }
                data.Error = ErrorEnum.PulsarIoTDatesListEmpty;
                return;
            }
            if (data.EquipTask.Stage == 3)
            {
                int messageLength = data.ResponseData[5] - 10;
                if (messageLength > 0)
                {
                    byte[] message = data.ResponseData.Skip(6).Take(messageLength).ToArray();
                    // Bytes 8–13 of the message hold its timestamp, the same bytes
                    // GetParsedArchive decodes. When all six are 0xFF, the transmitter has no
                    // message for the requested date.
                    if (!message.Skip(8).Take(6).ToArray().All(x => x == 255))
                    {
                        PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                        tagInfo.FullMessageByDateArray = new byte[messageLength];
                        Array.Copy(message, 0, tagInfo.FullMessageByDateArray, 0, messageLength);
                        data.EquipTask.Tag = tagInfo;
                        needRetry = false;
                        return;
                    }
                    data.Error = ErrorEnum.PulsarIoTMessageNotFound;
                    return;
                }
                data.Error = ErrorEnum.PulsarIoTMessageNotFound;
            }
        }

        /// <summary>
        /// Разбор параметра по собранным данным передатчиков
        /// </summary>
        private object ParseIoTParam(ProcessResponseData data)
        {
            // Works only on data already collected in the tag. The chosen format decides which
            // collected piece becomes the value.
            object value = null;
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            switch (data.EquipTask.ReqParam.Format)
            {
                // Produces the transmitter serials as decimal numbers joined by commas, in the
                // order they were parsed.
                case FORMAT_LIST_OF_TRANSMITTERS:
                    List<string> transmitters = new List<string>();
                    foreach (var transmitter in tagInfo.ListOfTransmittersInfo)
                    {
                        transmitters.Add(transmitter.Item1.ToString());
                    }
                    value = string.Join(",", transmitters);
                    break;
                case FORMAT_LIST_OF_TRANSMITTER_DATES:
                    // The dates are joined with DateTime's default ToString, so their text follows
                    // the current culture.
                    value = string.Join(",", tagInfo.ListOfTransmitterDates);
                    break;
                // Format 100 returns the DateTime picked by the same day-only ordering that
                // FillRequestReadCurrent uses.
                case 100:
                    value = tagInfo.ListOfTransmitterDates.OrderBy(i => i.Date).Last();
                    break;
                case FORMAT_NARROWBAND_MARKER_PARAM:
                    // The message has 16 fixed bytes, then a VDI block, then 2 bytes, then the
                    // data. For example, VDI bytes 0x85, 0x02 give a block length of 2, so the
                    // data starts at 16 + 2 + 2 = 20.
                    int blockLength = GetVDIBlockLength(tagInfo.FullMessageByDateArray.Skip(16));
                    int dataOffset = 16 + blockLength + 2;
                    TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                    int dataSize = 0;
                    // A RawDataSize of 0 means the size is taken from the type code; a non-zero
                    // value overrides it.
                    if (data.EquipTask.ReqParam.RawDataSize == 0)
                    {
                        dataSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                    }
                    else
                    {
                        dataSize = data.EquipTask.ReqParam.RawDataSize;
                    }
                    byte[] rawData = new byte[dataSize];
                    // RawDataOffset is counted from the start of the data area, not from the start
                    // of the message.
                    Array.Copy(tagInfo.FullMessageByDateArray, dataOffset + data.EquipTask.ReqParam.RawDataOffset.Value, rawData, 0, dataSize);
                    value = VspCommonHelper.GetRawDataValue(rawData, 0, typeCode);
                    // If the parameter's algorithm code has an entry in algorithmFuncs, that
                    // function is applied to the decoded value.
                    if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                    {
                        value = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](value);
                    }
                    break;
                // The serial number format yields no value here.
                case FORMAT_USER_SERIAL_NUMBER:
                    break;
            }
            // Resetting Stage, clearing needRetry and calling Refresh makes the next request for
            // this task begin again at stage 0.
            data.EquipTask.Stage = 0;
            needRetry = false;
            tagInfo.Refresh();
            data.EquipTask.Tag = tagInfo;
            return value;
        }

        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            // A unit is chosen only for unit code 36 on a parameter whose number is its channel
            // number plus 1000. Every other parameter gets null from here.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36 && data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1000)
            {
                int meausureUnitValue;
                List<MeasureUnitInfo> measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                // The unit comes from the equipment setting "UnitCode" + channel code. If parsing
                // fails, the value is 0, and the first integral unit whose Type converts to 0 is
                // returned, or null if none does.
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelCode.ToString()], out meausureUnitValue);
                return measureUnits.FirstOrDefault(item => (int)item.Type == meausureUnitValue);
            }
            return null;
        }

        /// <summary>
        /// Разбор полного списка передатчиков
        /// </summary>
        private void ParseListOfTransmittersInfo(ProcessResponseData data)
        {
            // Splits the collected list into records and appends one (serial, time, signal, state,
            // device type) tuple per record to the tag.
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            byte[] transmittersArray = new byte[tagInfo.FullTransmittersArray.Length];
            Array.Copy(tagInfo.FullTransmittersArray, 0, transmittersArray, 0, transmittersArray.Length);
            List<byte[]> records = new List<byte[]>();
            int position = 0;
            // Each record is 12 fixed bytes followed by a VDI block that starts at byte 12. For
            // example, a record whose byte 12 has the high bit clear is 13 bytes long.
            while (position < transmittersArray.Length)
            {
                int blockLength = GetVDIBlockLength(transmittersArray.Skip(12 + position));
                int recordLength = 12 + blockLength;
                byte[] record = transmittersArray.Skip(position).Take(recordLength).ToArray();
                records.Add(record);
                position += recordLength;
            }
            foreach (byte[] record in records)
            {
                byte[] serialArray = new byte[4];
                Array.Copy(record, 0, serialArray, 0, serialArray.Length);
                // Bytes 0–3 are read as the serial in BitConverter's host byte order.
                uint serial = BitConverter.ToUInt32(serialArray, 0);
                byte[] timeArray = new byte[6];
                Array.Copy(record, 4, timeArray, 0, timeArray.Length);
                DateTime time;
                // A bad timestamp stops parsing with WrongDateTime. Tuples added from earlier
                // records stay in the list.
                if (!GetFullFormatDateTimeIoT(timeArray, out time))
                {
                    data.Error = ErrorEnum.WrongDateTime;
                    return;
                }
                float signal;
                // Byte 10 is turned into 50 minus its value. For example, 32 becomes 18. The
                // values 0 and 255 both give 0.
                if (record[10] != 0 && record[10] != 255)
                {
                    signal = (float)(50d - record[10]);
                }
                else
                {
                    signal = 0f;
                }
                byte state = record[11];
                // Byte 11 is stored as the state, and the low 7 bits of the first VDI byte are
                // stored as the device type.
                byte deviceType = (byte)(record[12] & 127);
                tagInfo.ListOfTransmittersInfo.Add((serial, time, signal, state, deviceType));
            }
            data.EquipTask.Tag = tagInfo;
        }

        /// <summary>
        /// Разбор списка дат сообщений передатчика
        /// </summary>
        private void ParseListOfTransmitterDates(ProcessResponseData data)
        {
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            // Each date takes 6 bytes, and any leftover bytes are ignored. For example, a length
            // byte of 28 leaves 18 payload bytes, which is 3 dates.
            int datesCount = (data.ResponseData[5] - 10) / 6;
            byte[] datesArray = new byte[data.ResponseData[5] - 10];
            Array.Copy(data.ResponseData, 6, datesArray, 0, datesArray.Length);
            List<byte[]> dates = new List<byte[]>();
            for (int i = 0; i < datesCount; i++)
            {
                byte[] date = datesArray.Skip(i * 6).Take(6).ToArray();
                dates.Add(date);
            }
            foreach (byte[] date in dates)
            {
                byte[] timeArray = new byte[6];
                Array.Copy(date, 0, timeArray, 0, timeArray.Length);
                DateTime time;
                // An invalid date stops parsing. Dates read before it stay in the list, but
                // IsReceivedFullDatesList is not set.
                if (!GetFullFormatDateTimeIoT(timeArray, out time))
                {
                    data.Error = ErrorEnum.WrongDateTime;
                    return;
                }
                tagInfo.ListOfTransmitterDates.Add(time);
                // Only format 65 builds the map from archive timestamp to message time that
                // FillRequestReadArchive and GetParsedArchive look up.
                if (data.EquipTask.ReqParam.Format == 65)
                {
                    if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Month)
                    {
                        DateTime archiveTime;
                        ArchiveTimeStamp timeStamp;
                        if (EquipTypeInfo?.Code == EquipTypeEnum.PulsarIoT353)
                        {
                            // The shift back is ((Day + 17) % 9) * 2 months. For example, day 1
                            // gives 18 % 9 = 0 months, and day 5 gives 22 % 9 = 4, so 8 months
                            // back.
                            archiveTime = time.AddMonths(-((time.Day + 17) % 9 * 2));
                            timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, archiveTime, null);
                        }
                        else
                        {
                            // Moving back Day months and then forward one month means day 1 keeps
                            // its month and day 3 moves back two months.
                            archiveTime = time.AddMonths(-time.Day).AddMonths(1);
                            timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, archiveTime, null);
                        }
                        // When several dates fall on the same timestamp, the first one read is
                        // kept and the later ones are ignored.
                        if (!tagInfo.TransmitterDatesDictionary.TryGetValue(timeStamp, out _))
                        {
                            tagInfo.TransmitterDatesDictionary.Add(timeStamp, time);
                        }
                    }
                    else if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.Day)
                    {
                        // For a day archive, the key is the message time itself, aligned to the
                        // task's span.
                        ArchiveTimeStamp timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, time, null);
                        if (!tagInfo.TransmitterDatesDictionary.TryGetValue(timeStamp, out _))
                        {
                            tagInfo.TransmitterDatesDictionary.Add(timeStamp, time);
                        }
                    }
                }
            }
            tagInfo.IsReceivedFullDatesList = true;
            data.EquipTask.Tag = tagInfo;
        }

        /// <summary>
        /// Получение даты и времени из 6 байт (год от 2000, месяц, день, час, минута, секунда)
        /// </summary>
        private bool GetFullFormatDateTimeIoT(byte[] timeArray, out DateTime receivedTime)
        {
            // DateTime rejects invalid fields, such as month 0 or the 255 bytes that mark missing
            // data. A short array fails the same way. The catch turns any such failure into false
            // with DateTime.MinValue.
            try
            {
                int year = timeArray[0];
                int month = timeArray[1];
                int day = timeArray[2];
                int hour = timeArray[3];
                int minute = timeArray[4];
                int second = timeArray[5];
                receivedTime = new DateTime(2000 + year, month, day, hour, minute, second);
                return true;
            }
            catch
            {
                receivedTime = DateTime.MinValue;
                return false;
            }
        }

        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            switch (data.EquipTask.ReqParam.Format)
            {
                case FORMAT_IP_ADDRESS:
                    // The four buffer bytes go through UInt32 and back in the same host order, so
                    // the octets come out in buffer order as a dotted string.
                    return new IPAddress(BitConverter.GetBytes(BitConverter.ToUInt32(buffer, 0))).ToString();
                case FORMAT_USER_SERIAL_NUMBER:
                    // The serial number is taken from the equipment definition, not from the reply
                    // buffer.
                    return data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
                case 50:
                    // Format 50 returns the model number as text for the listed IoT types and null
                    // for every other type.
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT408)
                    {
                        return "408";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT407)
                    {
                        return "407";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT371)
                    {
                        return "371";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT415)
                    {
                        return "415";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT352)
                    {
                        return "352";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT326)
                    {
                        return "326";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT385)
                    {
                        return "385";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT366)
                    {
                        return "366";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT379)
                    {
                        return "379";
                    }
                    if (data.EquipTask.ReqParam.EquipTypeCode == EquipTypeEnum.PulsarIoT353)
                    {
                        return "353";
                    }
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds archive rows across the same stages. Stage 3 is repeated once per row, and each
        /// call returns either the row's time plus its values or the strings for a row without
        /// data.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            // The structure step returns the field names. GetFieldNameStrings also creates a fresh
            // tag and advances Stage to 1.
            if (IsGetArchiveStructure(data))
            {
                result = GetFieldNameStrings(data, true).ToList();
                return result;
            }
            if (data.EquipTask.Stage == 1)
            {
                GetFullTransmittersArray(data);
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                if (!tagInfo.IsReceivedFullTrasmittersList)
                {
                    needRetry = true;
                }
                else if (tagInfo.ListOfTransmittersInfo.Any(item => item.Item1 == Equip.EquipDef.BusAddress))
                {
                    needRetry = true;
                    data.EquipTask.Stage = 2;
                }
                else
                {
                    data.Error = ErrorEnum.PulsarIoTTransmitterNotFound;
                }
            }
            else if (data.EquipTask.Stage == 2)
            {
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                if (data.ResponseData[5] - 10 > 0)
                {
                    // The date map is parsed only once per tag, so later rows reuse it instead of
                    // adding duplicate dates.
                    if (!tagInfo.IsReceivedFullDatesList && tagInfo.TransmitterDatesDictionary.Count == 0)
                    {
                        ParseListOfTransmitterDates(data);
                    }
                    data.EquipTask.Stage = 3;
                    needRetry = true;
                }
                else
                {
                    data.Error = ErrorEnum.PulsarIoTDatesListEmpty;
                }
            }
            else if (data.EquipTask.Stage == 3)
            {
                PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
                ArchiveTimeStamp timeStamp = data.EquipTask.TimeStampRow;
                int messageLength = data.ResponseData[5] - 10;
                if (messageLength > 0)
                {
                    // A row whose timestamp is not in the date map was not requested by its mapped
                    // time, so its reply is not used and the row is reported without data.
                    if (tagInfo.TransmitterDatesDictionary.ContainsKey(timeStamp))
                    {
                        data.EquipTask.Stage = 3;
                        needRetry = true;
                        byte[] message = data.ResponseData.Skip(6).Take(messageLength).ToArray();
                        tagInfo.FullMessageByDateArray = new byte[messageLength];
                        Array.Copy(message, 0, tagInfo.FullMessageByDateArray, 0, messageLength);
                        byte[] messageTimeArray = message.Skip(8).Take(6).ToArray();
                        DateTime messageTime;
                        if (!GetFullFormatDateTimeIoT(messageTimeArray, out messageTime))
                        {
                            data.Error = ErrorEnum.WrongDateTime;
                            return result;
                        }
                        ArchiveTimeStamp messageTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, messageTime, null);
                        ArchiveTimeStamp taskTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, tagInfo.MessageTaskTime, null);
                        // The message is accepted only if its own time falls in the same archive
                        // span as the MessageTaskTime that FillRequestReadArchive requested.
                        if (ArchiveTimeStamp.GetDifferenceAbs(messageTimeStamp, taskTimeStamp) == 0)
                        {
                            int blockLength = GetVDIBlockLength(tagInfo.FullMessageByDateArray.Skip(16));
                            int dataOffset = 16 + blockLength + 2;
                            byte[] rawData = new byte[data.EquipTask.ReqParam.RawDataSize];
                            Array.Copy(tagInfo.FullMessageByDateArray, dataOffset + data.EquipTask.ReqParam.RawDataOffset.Value, rawData, 0, rawData.Length);
                            // A field whose raw bytes are all 0xFF has no value. With a
                            // RawDataSize of 0 the array is empty, All returns true, and the row
                            // is reported without data.
                            if (!rawData.All(val => val == 255))
                            {
                                // The row time is the row timestamp converted to the contract
                                // start and then back to archive time. It becomes both the first
                                // string of the row and the table key.
                                ArchiveTimeStamp contractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                                DateTime archiveTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart);
                                result.Add(archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                                result.AddRange(ParseArchive(data));
                                data.EquipTask.Stage = 3;
                                // Stage stays 3 for the next row, and needRetry is cleared because
                                // this row is complete.
                                needRetry = false;
                                data.EquipTask.Tag = tagInfo;
                            }
                            else
                            {
                                data.EquipTask.Stage = 3;
                                data.EquipTask.Tag = tagInfo;
                                ArchiveTimeStamp contractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                            }
                        }
                        else
                        {
                            data.EquipTask.Stage = 3;
                            data.EquipTask.Tag = tagInfo;
                            ArchiveTimeStamp contractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                        }
                    }
                    else
                    {
                        data.EquipTask.Stage = 3;
                        data.EquipTask.Tag = tagInfo;
                        ArchiveTimeStamp contractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                    }
                }
                else
                {
                    data.EquipTask.Stage = 3;
                    data.EquipTask.Tag = tagInfo;
                    ArchiveTimeStamp contractStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractStart));
                }
            }
            // Reached for stages 1 and 2 and after a row with data. An error stops the flow;
            // otherwise a pending retry sends the next stage's request.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return result;
            }
            if (NeedRetry())
            {
                OnProcessRequest(data);
                return result;
            }
            return result;
        }

        /// <summary>
        /// The values come from the message kept in the tag, one string per field that has both
        /// StoreNatural and DataTypeRealDevice.
        /// </summary>
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            List<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null)
                .ToList();
            object value = null;
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            int blockLength = GetVDIBlockLength(tagInfo.FullMessageByDateArray.Skip(16));
            int dataOffset = 16 + blockLength + 2;
            // The first filtered field is skipped. The values returned here are added after the
            // time string that GetParsedArchive puts first.
            foreach (TableFieldInfo field in fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    TypeCode typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    int size = field.DataTypeRealDevice.Size;
                    byte[] rawData = new byte[size];
                    // Each field's offset is counted from the data area that follows the VDI
                    // block, as in ParseIoTParam.
                    Array.Copy(tagInfo.FullMessageByDateArray, dataOffset + field.DataTypeRealDevice.Offset, rawData, 0, size);
                    value = VspCommonHelper.GetRawDataValue(rawData, 0, typeCode);
                    result.Add(ConvertDataValueToStrValue(value, true));
                }
            }
            return result;
        }

        /// <summary>
        /// Format 63 returns only fields with a real device type, format 64 returns all fields, and
        /// any other format returns an empty list.
        /// </summary>
        internal override IEnumerable<string> GetFieldNameStrings(ProcessResponseData data, bool onlyWithDataTypeRealDevice)
        {
            List<string> result = new List<string>();
            if (data.EquipTask.ReqParam.ArrayFormat == 63)
            {
                result = base.GetFieldNameStrings(data, true).ToList();
            }
            else if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                result = base.GetFieldNameStrings(data, false).ToList();
            }
            // Besides the names, this call starts a fresh tag, advances Stage and asks for another
            // request. It therefore serves as the structure stage's response handler.
            PulsarIoTTagInfo tagInfo = new PulsarIoTTagInfo();
            data.EquipTask.Tag = tagInfo;
            data.EquipTask.Stage++;
            needRetry = true;
            return result;
        }

        /// <summary>
        /// Each call adds one block of the transmitter list. Once the list is complete, one row is
        /// returned per transmitter.
        /// </summary>
        protected override IEnumerable<Row> GetParsedJournal(ProcessResponseData data)
        {
            List<Row> rows = new List<Row>();
            GetFullTransmittersArray(data);
            PulsarIoTTagInfo tagInfo = (PulsarIoTTagInfo)data.EquipTask.Tag;
            if (!tagInfo.IsReceivedFullTrasmittersList)
            {
                needRetry = true;
            }
            else
            {
                List<string> values = new List<string>();
                foreach (var transmitter in tagInfo.ListOfTransmittersInfo.Select((item, index) => new { item, index }))
                {
                    // The columns are, in order: index, serial, time, signal, state, device type
                    // number and its description from the tag.
                    values.Add(transmitter.index.ToString());
                    values.Add(transmitter.item.Item1.ToString());
                    values.Add(transmitter.item.Item2.ToString());
                    values.Add(transmitter.item.Item3.ToString());
                    values.Add(transmitter.item.Item4.ToString());
                    values.Add(transmitter.item.Item5.ToString());
                    values.Add(tagInfo.GetIoTDeviceDescription(transmitter.item.Item5));
                    // Rows are keyed by the zero-based position of the transmitter in the parsed
                    // list.
                    Row row = new Row(new TableKey(transmitter.index))
                    {
                        Result = ErrorEnum.Ok,
                        Value = DriverHelper.SetFramesAndJoin(values)
                    };
                    values.Clear();
                    rows.Add(row);
                }
            }
            // While the list is incomplete, an empty row list is returned and the next block is
            // requested.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return rows;
            }
            if (NeedRetry())
            {
                OnProcessRequest(data);
                return rows;
            }
            return rows;
        }

        /// <summary>
        /// Длина блока VDI: байты со старшим битом 1 продолжают блок (не более 16)
        /// </summary>
        protected virtual int GetVDIBlockLength(byte[] dataArray)
        {
            // Counts the leading bytes that have the high bit set, looking at no more than 16
            // bytes. The length is that count plus 1, capped at 16. For example, 0x81, 0x82, 0x03
            // gives 3; a lone 0x05 or empty input gives 1; sixteen high-bit bytes give 16.
            int continuationCount = dataArray.Take(16).TakeWhile(val => (val & 128) > 0).Count();
            int length = 1;
            if (continuationCount == 16)
            {
                length = 16;
            }
            else if (continuationCount > 0)
            {
                length = continuationCount + 1;
            }
            return length;
        }

        /// <summary>
        /// Длина блока VDI: байты со старшим битом 1 продолжают блок (не более 16)
        /// </summary>
        protected virtual int GetVDIBlockLength(IEnumerable<byte> dataArray)
        {
            // Same rule as the array overload; it lets callers pass a Skip() sequence without
            // building an array.
            int continuationCount = dataArray.Take(16).TakeWhile(val => (val & 128) > 0).Count();
            int length = 1;
            if (continuationCount == 16)
            {
                length = 16;
            }
            else if (continuationCount > 0)
            {
                length = continuationCount + 1;
            }
            return length;
        }

        #endregion


        /// <summary>
        /// Требуется еще один запрос данных
        /// </summary>
        bool NeedRetry()
        {

            // Returns the flag set by the last response handler, which decides whether the parse
            // methods send another stage request.
            return needRetry;

        }

    }

}
