/*
 * Builds request frames for a metering device and turns its replies into either a single parameter
 * string or one joined archive row, moving through a staged exchange. Stage 0 sends a five-byte
 * identification frame and stage 1 a ten-byte command frame carrying the function number. A lone
 * 0xE5 reply to either moves the task to the next stage and builds the next request at once. From
 * stage 2 on, format 65 reads an archive record in two halves and any other format reads one value
 * at a configured offset. A TSVData object kept on EquipTask.Tag carries the archive halves, their
 * timestamp and a half-selector flag between calls. OnCompleteRequestData then writes the bus
 * address and checksum into each built frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TSV_1_V2Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Format codes compared with ReqParam.Format: 65 sends stage 2 and later into archive
        /// handling, and 300 to 303 pick special decoders in GetParsedParam, next to the literal
        /// 100 handled there for date-time values.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;
        public const int FORMAT_SOFTWAREVERSIONANDSUBVERSION = 300;
        public const int FORMAT_MANUFACTURER_CODE = 301;
        public const int FORMAT_49_BITS = 302;
        public const int FORMAT_46_BITS = 303;

        public TSV_1_V2Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Patches each finished frame in place, so the request builders leave placeholder zeros
        /// where the address and checksum go. For the five-byte short frame the address goes from
        /// index 2 and the checksum covers indexes 1 and 2 (count 5-1-2 = 2) and lands at index 3.
        /// For the ten-byte long frame the address goes from index 5 and the checksum covers
        /// indexes 4 to 7 (count 10-4-2 = 4) and lands at index 8.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // && binds tighter than ||, so only frames that start with 0x10 or 0x68 and also end
            // with 0x16 are patched; any other byte array is left as built.
            if ((data.RequestData[0] == 0x10) && (data.RequestData[data.RequestData.Length - 1] == 0x16)
                ||
                (data.RequestData[0] == 0x68) && (data.RequestData[data.RequestData.Length - 1] == 0x16))
            {
                byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                int offsetAdr = (data.RequestData[0] == 0x68) ? 5 : 2;
                Array.Copy(address, 0, data.RequestData, offsetAdr, address.Length);

                int startPos = (data.RequestData[0] == 0x68) ? 4 : 1;

                // The checksum is computed after the address copy so that it includes the address
                // byte; swapping these two steps would leave a checksum that no longer matches the
                // frame.
                var xorVal = Protocol.GetSum(ref data.RequestData, startPos, data.RequestData.Length - startPos - 2);
                Array.Copy(xorVal, 0, data.RequestData, data.RequestData.Length - 2, xorVal.Length);
            }
        }

        /// <summary>
        /// Picks the frame by stage: 0 identification, 1 command, and from 2 on either the archive
        /// or the value request by format. The frame is assembled in a list and then copied into
        /// RequestData, and OnCompleteRequestData fills in the address and checksum afterwards.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The TSVData is created only when Tag is null or holds another type, so archive state
            // survives across repeated calls for the same task; a Tag of any other type is
            // replaced and its content dropped.
            if ((data.EquipTask.Tag == null) || (data.EquipTask.Tag.GetType() != typeof(TSVData)))
            {
                data.EquipTask.Tag = new TSVData();
            }

            List<byte> request = new List<byte>();

            if (data.EquipTask.Stage == 0)
            {
                ProcessIdentificationRequest(data, request);
            }
            else if (data.EquipTask.Stage == 1)
            {
                ProcessSendCommandRequest(data, request);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else
            {
                ProcessGetValuesRequest(data, request);
            }

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            // The error is reset to Ok for every built request, which clears any error left on the
            // data by an earlier step.
            data.Error = ErrorEnum.Ok;
        }

        private void ProcessIdentificationRequest(ProcessRequestData data, List<byte> request)
        {
            // Short frame with a fixed control byte 0x40; indexes 2 and 3 stay zero until the
            // address and checksum are written into them.
            request.Add(0x10);
            request.Add(0x40);
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x16);
        }

        private void ProcessSendCommandRequest(ProcessRequestData data, List<byte> request)
        {
            // Long frame: the two 0x68 bytes enclose two equal length bytes, and index 5 (address)
            // and index 8 (checksum) are placeholders.
            request.Add(0x68);
            request.Add(0x04);
            request.Add(0x04);
            request.Add(0x68);
            request.Add(0x53);
            request.Add(0x00);
            request.Add(0x50);      //направление передачи 0 - от мастера (от избранного абонента)
            // Only the low byte of FunctionNumber is sent; for example 0x1A3 becomes 0xA3.
            request.Add((byte)(data.EquipTask.ReqParam.FunctionNumber & 0xFF));
            request.Add(0x00);
            request.Add(0x16);      //ограничение кадра
        }

        private void ProcessGetValuesRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(0x10);
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x16);
        }

        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // IsGetArchiveStructure, inherited from the base class, decides whether this archive
            // task wants the field layout or a data record.
            if (IsGetArchiveStructure(data))
            {
                ProcessStructureRequest(data, request);
            }
            else
            {
                ProcessArchiveRecordRequest(data, request);
            }
        }

        private void ProcessStructureRequest(ProcessRequestData data, List<byte> request)
        {
            // Sends the same ten-byte command frame as stage 1; the cast keeps the low byte of
            // FunctionNumber just as the & 0xFF mask does there.
            var driverData = (TSVData)data.EquipTask.Tag;
            request.Add(0x68);
            request.Add(0x04);
            request.Add(0x04);
            request.Add(0x68);
            request.Add(0x53);
            request.Add(0x00);
            request.Add(0x50);      //направление передачи 0 - от мастера (от избранного абонента)
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x00);
            request.Add(0x16);      //ограничение кадра
        }

        private void ProcessArchiveRecordRequest(ProcessRequestData data, List<byte> request)
        {
            var driverData = (TSVData)data.EquipTask.Tag;
            // The flag set in GetParsedArchive chooses the half: 0x5B asks for the first half and
            // 0x7B for the second, with address and checksum filled in later as for any short
            // frame.
            if (!driverData.FirstHalfOfArchiveСonsumed)
            {
                request.Add(0x10);
                request.Add(0x5B);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x16);
            }
            else
            {
                request.Add(0x10);
                request.Add(0x7B);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x16);
            }
        }

        /// <summary>
        /// Turns a reply into the value stored for the task row. Stages 0 and 1 only look for a
        /// one-byte acknowledgement. Later stages produce either one value with its unit or an
        /// archive row joined into a single framed string.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string processedValue = string.Empty;

            if (data.EquipTask.Stage == 0)
            {
                // A first byte of 0xE5 counts as success for this stage; the stage is advanced and
                // the next request is built on the same data object, so nothing is stored for this
                // reply.
                if (data.ResponseData[0] == 0xE5)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }
            }
            else if (data.EquipTask.Stage == 1)
            {
                if (data.ResponseData[0] == 0xE5)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                // An empty list from GetParsedArchive means another request has already been
                // issued for the same row, so an empty string is stored in that case.
                processedValue = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                processedValue = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // Only Ok and ERROR_VALUE_MINUS_ONE let the value through, and both are stored as Ok;
            // any other error set by the parsers leaves Value and TableKey unset.
            if ((data.Error != ErrorEnum.ERROR_VALUE_MINUS_ONE)
                &&
                (data.Error != ErrorEnum.Ok))
            {
                return;
            }

            data.TableKey = data.EquipTask.RowKey;
            data.Value = processedValue;
            data.Error = ErrorEnum.Ok;
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object val = null;
            // Without a raw offset nothing can be located in the reply, so the read fails before
            // the format is even looked at.
            if (!data.EquipTask.ReqParam.RawDataOffset.HasValue)
            {
                data.Error = ErrorEnum.ERROR_DATA_READ;
                return String.Empty;
            }

            // The software version format reads its own two bytes and ignores RawDataType and
            // RawDataSize.
            if (data.EquipTask.ReqParam.Format == FORMAT_SOFTWAREVERSIONANDSUBVERSION)
            {
                val = GetSoftwareInfo(data);
            }
            else
            {
                int offset = data.EquipTask.ReqParam.RawDataOffset.Value;

                var typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (typeCode != TypeCode.Empty)
                {
                    int size = 0;
                    // A size of 0 means the width comes from the type code, so an explicit
                    // RawDataSize overrides the natural width of the type.
                    if (data.EquipTask.ReqParam.RawDataSize == 0)
                    {
                        size = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                    }
                    else
                    {
                        size = data.EquipTask.ReqParam.RawDataSize;
                    }

                    // Both checks reduce to offset + size <= length - 2, which keeps the field
                    // clear of the two closing bytes (checksum and 0x16). With a 20-byte reply,
                    // offset 10 and size 8, the checks give 7 and 0, so bytes 10 to 17 are read;
                    // at size 9 the second check gives -1 and nothing is read.
                    if (((data.ResponseData.Length - 1) - 2 - offset >= 0)
                        &&
                        ((data.ResponseData.Length - 1) - 2 - (offset + (size - 1)) >= 0))
                    {
                        byte[] receivedData = new byte[size];
                        Array.Copy(data.ResponseData, offset, receivedData, 0, size);
                        switch (data.EquipTask.ReqParam.Format)
                        {
                            case 100:
                                val = GetParsedDateTime(data, receivedData);
                                break;
                            case FORMAT_MANUFACTURER_CODE:
                                // The manufacturer code is the upper nibble of the first byte, so
                                // 0x3A gives 3.
                                val = (byte)((receivedData[0] & 0xF0) >> 4);
                                break;
                            case FORMAT_49_BITS:
                                // BitConverter reads eight bytes in host byte order, so size must
                                // be at least 8; the mask 2^49-1 keeps the low 49 bits, and the
                                // 46-bit case below keeps 2^46-1 in the same way.
                                val = BitConverter.ToUInt64(receivedData, 0) & 562949953421311;
                                break;
                            case FORMAT_46_BITS:
                                val = BitConverter.ToUInt64(receivedData, 0) & 70368744177663;
                                break;
                            default:
                                val = VspCommonHelper.GetRawDataValue(receivedData, 0, typeCode);
                                break;
                        }

                        // A null from the decoders counts as a read failure. A date that fails to
                        // parse is not null here, because GetParsedDateTime returns
                        // DateTime.MinValue and records the error itself.
                        if (val == null)
                        {
                            data.Error = ErrorEnum.ERROR_DATA_READ;
                            return String.Empty;
                        }
                    }
                }
            }

            // A missing measure unit is a configuration error and stops the value even after
            // successful decoding.
            var mu = GetMeasureUnitInfo(data);
            if (mu == null)
            {
                data.Error = ErrorEnum.ERROR_DATA_INIT;
                return String.Empty;
            }

            // The algorithm table is keyed by AlgorithmCode; codes with no entry leave the raw
            // decoded value unchanged.
            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
            {
                val = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](val);
            }

            // The result is the value text and the unit text separated by a tab.
            return $"{ConvertDataValueToStrValue(val, true)}\t{MeasureUnitHelper.MeasureUnitToString(mu)}";
        }

        /// <summary>
        /// A record counts as empty when every byte from index 19 up to the two closing bytes is
        /// 0xFF. The reply must hold at least 21 bytes; at exactly 21 bytes the slice is empty and
        /// All returns true, so the record counts as empty.
        /// </summary>
        private protected virtual bool IsEmptyArchiveRecord(ProcessResponseData data)
        {
            bool emptyRecord = false;

            byte[] receivedBytes = new byte[data.ResponseData.Length - 19 - 2];
            Array.Copy(data.ResponseData, 19, receivedBytes, 0, receivedBytes.Length);

            if (receivedBytes.All((val) => { return val == 0xFF; }))
            {
                emptyRecord = true;
            }

            return emptyRecord;
        }

        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> result = new List<string>();
            var driverData = (TSVData)data.EquipTask.Tag;

            // A structure request returns the field names instead of values and changes no archive
            // state.
            if (IsGetArchiveStructure(data))
            {
                data.EquipTask.Tag = driverData;
                result = GetFieldNameStrings(data, true).ToList();
                return result;
            }
            else
            {
                data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);
                ArchiveTimeStamp requestTimeStamp = data.EquipTask.TimeStampRow;
                // With the flag cleared, this reply answers the 0x5B request for the first half of
                // the record.
                if (!driverData.FirstHalfOfArchiveСonsumed)
                {
                    //байт 15 - число передач архива
                    driverData.TransmissionCount = data.ResponseData.ElementAt(15);

                    // A DateTime.MinValue second-half date means no second half is waiting, so
                    // this reply starts a new record: it is kept raw, the flag is set and the 0x7B
                    // request for the second half goes out at once.
                    if (driverData.SecondReceivedArchiveDate == DateTime.MinValue) //получен первый архив
                    {
                        driverData.FirstArchiveArray = new byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, 0, driverData.FirstArchiveArray, 0, data.ResponseData.Length);
                        driverData.FirstHalfOfArchiveСonsumed = true;
                        driverData.RetryCount++;
                        data.EquipTask.Tag = driverData;
                        OnProcessRequest(data);
                        return result;
                    }
                    else //получен второй архив
                    {
                        // A second half was kept earlier with a date older than the requested row,
                        // and the first half was requested again; the row is built only if that
                        // kept date now matches the requested timestamp.
                        ArchiveTimeStamp receivedTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, driverData.SecondReceivedArchiveDate);
                        if (receivedTimeStamp == requestTimeStamp) //получен ожидаемый архив
                        {
                            // ParseArchive picks fields whose IsSecondHalf equals the flag, so the
                            // flag is set before the second call to get the second-half fields and
                            // cleared afterwards for the next record.
                            driverData.FirstArchiveValues = ParseArchive(data);
                            driverData.FirstHalfOfArchiveСonsumed = true;
                            driverData.SecondArchiveValues = ParseArchive(data);
                            driverData.FirstHalfOfArchiveСonsumed = false;

                            // The received timestamp is moved to contract-start form and back to
                            // get the archive time written as the row's first column, in
                            // dd.MM.yyyy HH:mm:ss.
                            ArchiveTimeStamp acts = data.EquipTask.TableContractTime.ArchiveToContractStart(receivedTimeStamp);
                            DateTime ret = data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts);
                            result.Add(ret.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                            //склеиваем результирующую посылку
                            result.AddRange(driverData.FirstArchiveValues);
                            result.AddRange(driverData.SecondArchiveValues);

                            // All halves and the second-half date are cleared so that the next
                            // record starts again from the first-half branch.
                            driverData.FirstArchiveArray = null;
                            driverData.FirstArchiveValues = null;
                            driverData.SecondArchiveArray = null;
                            driverData.SecondArchiveValues = null;
                            driverData.SecondReceivedArchiveDate = DateTime.MinValue;
                            driverData.RetryCount++;
                            data.EquipTask.Tag = driverData;

                            return result;
                        }
                        else
                        {
                            // The kept second half belongs to another time, so the state is reset
                            // and the row is reported as having no data, keyed to the row's own
                            // archive time.
                            driverData.FirstHalfOfArchiveСonsumed = false;
                            driverData.SecondReceivedArchiveDate = DateTime.MinValue;
                            ArchiveTimeStamp acts = data.EquipTask.TableContractTime.ArchiveToContractStart(
                                new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts));
                            return GetStringsNoData(
                                data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts));
                        }
                    }
                }
                else //запрос получения 2й полуминуты минуты
                {
                    //байт 15 - число передач архива
                    var transmitionCount = data.ResponseData.ElementAt(15);

                    //если получен непустой архив
                    if (!IsEmptyArchiveRecord(data))
                    {
                        // The date is read only from a non-empty second half and is kept on
                        // TSVData so that a later first-half reply can be matched against it.
                        driverData.SecondReceivedArchiveDate = ArchiveRecordTimeStampToDateTime(data);
                        //формируем таймстамп полученного архива
                        ArchiveTimeStamp receivedTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, driverData.SecondReceivedArchiveDate);

                        //если полученный архив новее или равен тому, что ожидается
                        if (receivedTimeStamp >= requestTimeStamp)
                        {
                            //если получен новый архив (не тот, что ожидается)
                            if (ArchiveTimeStamp.GetDifferenceAbs(receivedTimeStamp, requestTimeStamp) != 0)
                            {
                                // A newer record than the one wanted means the device has moved
                                // on, so all halves are dropped and the exchange restarts from the
                                // first half.
                                driverData.FirstHalfOfArchiveСonsumed = false;
                                driverData.FirstArchiveArray = null;
                                driverData.FirstArchiveValues = null;
                                driverData.SecondArchiveArray = null;
                                driverData.SecondArchiveValues = null;
                                driverData.SecondReceivedArchiveDate = DateTime.MinValue;
                                data.EquipTask.Tag = driverData;
                                OnProcessRequest(data);
                                return result;
                            }

                            // Timestamps are equal: the second half is stored before parsing
                            // because ParseArchive reads the stored arrays, not ResponseData. With
                            // the flag still set, the first call yields the second-half fields;
                            // clearing it makes the next call yield the first-half fields from
                            // FirstArchiveArray.
                            driverData.SecondArchiveArray = new byte[data.ResponseData.Length];
                            Array.Copy(data.ResponseData, 0, driverData.SecondArchiveArray, 0, data.ResponseData.Length);
                            driverData.SecondArchiveValues = ParseArchive(data);
                            driverData.FirstHalfOfArchiveСonsumed = false;
                            driverData.FirstArchiveValues = ParseArchive(data);

                            ArchiveTimeStamp acts = data.EquipTask.TableContractTime.ArchiveToContractStart(receivedTimeStamp);
                            DateTime ret = data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts);
                            result.Add(ret.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                            result.AddRange(driverData.FirstArchiveValues);
                            result.AddRange(driverData.SecondArchiveValues);

                            driverData.FirstArchiveArray = null;
                            driverData.FirstArchiveValues = null;
                            driverData.SecondArchiveArray = null;
                            driverData.SecondArchiveValues = null;
                            driverData.SecondReceivedArchiveDate = DateTime.MinValue;
                            data.EquipTask.Tag = driverData;
                            return result;
                        }
                        else
                        {
                            // An older record keeps this second half and its date, then asks for
                            // the first half again, which leads into the matching branch above.
                            driverData.SecondArchiveArray = new byte[data.ResponseData.Length];
                            Array.Copy(data.ResponseData, 0, driverData.SecondArchiveArray, 0, data.ResponseData.Length);
                            driverData.FirstHalfOfArchiveСonsumed = false;
                            data.EquipTask.Tag = driverData;
                            OnProcessRequest(data);
                            return result;
                        }
                    }
                    else //получен пустой архив
                    {
                        // An all-0xFF second half ends the attempt as a no-data row for the
                        // requested time. SecondReceivedArchiveDate is not cleared here, so a
                        // later first-half reply follows the match branch.
                        driverData.FirstHalfOfArchiveСonsumed = false;
                        driverData.FirstArchiveArray = null;
                        driverData.FirstArchiveValues = null;
                        driverData.SecondArchiveArray = null;
                        driverData.SecondArchiveValues = null;
                        data.EquipTask.Tag = driverData;

                        ArchiveTimeStamp acts = data.EquipTask.TableContractTime.ArchiveToContractStart(
                            new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts));
                        return GetStringsNoData(
                            data.EquipTask.TableContractTime.ContractStartToArchiveTime(acts));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value strings for the fields of the current half, in table order. Each field
        /// reads Size bytes at its Offset within the whole stored reply of its own half, so the
        /// needed array must already be stored. Bag must be a TSVArchiveStructure, or the cast
        /// throws.
        /// </summary>
        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var internalData = (TSVData)data.EquipTask.Tag;

            List<string> fieldValues = new List<string>();
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id]
                .Fields.Where((info) =>
                {
                    // Fields named "Time" are skipped because the row time is built separately
                    // from the record timestamp.
                    return ((info.StoreNatural != null) &&
                    (info.DataTypeRealDevice != null) &&
                    (info.Name != "Time") &&
                    ((TSVArchiveStructure)info.DataTypeRealDevice.Bag).IsSecondHalf == internalData.FirstHalfOfArchiveСonsumed);
                }).ToList();

            object value = null;
            foreach (var field in fields)
            {
                if ((field.DataTypeRealDevice != null) && (field.StoreNatural != null))
                {
                    var typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);

                    if (typeCode != TypeCode.Empty)
                    {
                        int size = field.DataTypeRealDevice.Size;
                        byte[] receivedBytes = new byte[size];
                        Array.Copy(((TSVArchiveStructure)field.DataTypeRealDevice.Bag).IsSecondHalf ? internalData.SecondArchiveArray : internalData.FirstArchiveArray, field.DataTypeRealDevice.Offset, receivedBytes, 0, size);
                        value = VspCommonHelper.GetRawDataValue(receivedBytes, 0, typeCode);
                    }

                    fieldValues.Add(ConvertDataValueToStrValue(value, true));
                }
            }
            return fieldValues;
        }

        /// <summary>
        /// The major part is the low nibble of the byte at the offset and the minor part is the
        /// byte 18 positions later, each padded to two digits: 0x13 and 7 give "03.07".
        /// </summary>
        private string GetSoftwareInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.RawDataOffset.HasValue)
            {
                int offset = data.EquipTask.ReqParam.RawDataOffset.Value;
                var x = data.ResponseData[offset];
                byte verh = (byte)(x & 0x0F);
                byte niz = data.ResponseData[offset + 18];
                return $"{verh:D2}.{niz:D2}";
            }
            data.Error = ErrorEnum.ERROR_DATA_READ;
            return String.Empty;
        }
        /// <summary>
        /// Reads six bytes in the order seconds, minutes, hours, day, month, year, each through
        /// BcdToDec, with the year counted from 2000, so a year value of 23 gives 2023.
        /// </summary>
        private DateTime GetParsedDateTime(ProcessResponseData data, byte[] receivedBuffer)
        {
            DateTime val = DateTime.MinValue;

            int sec = BitwiseHelper.BcdToDec(receivedBuffer[0]);
            int min = BitwiseHelper.BcdToDec(receivedBuffer[1]);
            int hour = BitwiseHelper.BcdToDec(receivedBuffer[2]);
            int day = BitwiseHelper.BcdToDec(receivedBuffer[3]);
            int month = BitwiseHelper.BcdToDec(receivedBuffer[4]);
            int year = BitwiseHelper.BcdToDec(receivedBuffer[5]);

            try
            {
                val = new DateTime(2000 + year, month, day, hour, min, sec);
            }
            catch
            {
                // An impossible date, such as month 0, leaves DateTime.MinValue and sets
                // ERROR_DATA_PARSE, which later stops OnProcessResponse from storing the value.
                data.Error = ErrorEnum.ERROR_DATA_PARSE;
            }
            return val;
        }

        private DateTime ArchiveRecordTimeStampToDateTime(ProcessResponseData data)
        {
            //формирование таймстампа записи полученного архива
            uint dt = BitConverter.ToUInt32((data.ResponseData.Skip(187).Take(4)).ToArray(), 0);
            // The four bytes at index 187 of the reply are a count of seconds added to 2000-03-01
            // 00:00 UTC, so 86400 gives 2000-03-02 00:00. The reply must hold at least 191 bytes
            // for the four-byte read, and that read is outside the try block.
            DateTime val = DateTime.MinValue;
            try
            {
                val = new DateTime(2000, 3, 1, 0, 0, 0, DateTimeKind.Utc);
                val = val.AddSeconds(dt);
            }
            catch
            {
                data.Error = ErrorEnum.ERROR_DATA_PARSE;
            }
            return val;
        }
    }
}
