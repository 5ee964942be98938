/*
 * Builds and decodes Pulsar protocol frames for derived Pulsar drivers. Read and write handlers
 * build a frame from four address placeholder bytes, a function byte, a total-length byte, a
 * payload, a two-byte request id taken from the shared RequestId counter, and two checksum
 * placeholders. OnCompleteRequestData then writes the bus address and checksum into those
 * placeholders. OnProcessResponse turns device error codes into ErrorEnum values, or sends a reply
 * to GetParsedParam, GetParsedArchive or the derived GetParsedJournal. Multi-step reads, such as
 * pulse weight and archives, keep their progress in EquipTask.Stage and a PulsarTagInfo in
 * EquipTask.Tag, and each step calls OnProcessRequest again until the last reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers {
    /// <summary>
    /// Derived drivers must supply ParseArchive. They may override GetActualArchiveFields,
    /// GetParsedJournal and ParseSpecificParamInternal, whose base versions return null so that the
    /// generic paths below are used.
    /// </summary>
    public abstract class PulsarBaseDriver : DriverStandartBaseValues {
        /// <summary>
        /// These format codes are compared with ReqParam.Format to choose how a request is built
        /// and how a reply is decoded. FORMAT_ARCHIVE routes replies through the archive and
        /// journal paths.
        /// </summary>
        public const int FORMAT_ARCHIVE               = 0x41;
        /// <summary>
        /// Besides selecting BCD encoding of a write value, this number is cast to ErrorEnum and
        /// reported as the error for every write value rejected in OnProcessRequestWriteInternal.
        /// </summary>
        public const int FORMAT_RADIOMODULE_NUMBER_BCD = 312;
        /// <summary>
        /// Pulse weight is read in two stages. The first reads the number of pulse inputs, and the
        /// second reads the weight register.
        /// </summary>
        public const int FORMAT_PULSEWEIGHT = 310;
        /// <summary>
        /// With this format, the write value is the text "old|new", for example "1234|5678", and it
        /// is sent as an eight-byte payload.
        /// </summary>
        public const int FORMAT_OLD_NEW_PASSWORD = 315;

        /// <summary>
        /// Called only after every stage of an archive read has arrived and the record holds data.
        /// It returns the value strings that follow the timestamp in the output row.
        /// </summary>
        protected abstract IEnumerable<string> ParseArchive(ProcessResponseData data);
        /// <summary>
        /// This counter is shared by every request this instance builds. Only its low 16 bits are
        /// sent, high byte first, so 0x1234 goes out as 12 34, and 65536 goes out as 00 00.
        /// </summary>
        public uint RequestId;

        public PulsarBaseDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Pulsar) {
        }

        /// <summary>
        /// Fills the placeholders left by the request builders. The address overwrites the first
        /// address.Length bytes. The checksum is computed over every byte except the last two, then
        /// written over the final crc.Length bytes.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data) {
            var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            Array.Copy(address, 0, data.RequestData, 0, address.Length);
            // The checksum must be computed after the address copy, because the address bytes are
            // part of the summed range.
            var crc = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
            Array.Copy(crc, 0, data.RequestData, data.RequestData.Length - crc.Length, crc.Length);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data) {
            // A fresh PulsarTagInfo replaces a missing or foreign Tag so that the later casts to
            // PulsarTagInfo succeed. An existing one is kept, because it carries state between
            // stages of the same task.
            if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(PulsarTagInfo)) {
                data.EquipTask.Tag = new PulsarTagInfo();
            }
            // These four zero bytes reserve room for the bus address written by
            // OnCompleteRequestData.
            var request = new List<byte>();
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x00);
            switch (data.EquipTask.ReqParam.FunctionNumber) {
                // Function 0x03 uses a fixed body and does not take an id from RequestId.
                case 0x03:
                    request.Add(0x03);
                    request.Add(0x02);
                    request.Add(0x46);
                    request.Add(0x00);
                    request.Add(0x01);
                    break;
                case 0x0A: // Параметры настройки [9DD1] 0,f,e&d
                    ProcessReadSettingRequest(data, request);
                    break;
                case 0x04: // Текущие дата и время [9DD0] 0,4,a
                    ProcessReadDateTimeRequest(data, request);
                    break;
                // These function numbers share one request that selects a single channel by bit
                // mask.
                case 0x01:// Текущий объем вещества [A9D3] 0,1,e,f1
                case 0x07:
                case 0x09:
                case 0x0E:
                case 0x19:
                    ProcessReadCurrentRequest(data, request);
                    break;
                case 0x44:
                    ProcessReadAntiSabotageCounterRequest(data, request);
                    break;
                case 0x06:
                    ProcessArchiveRequest(data, request);
                    break;
                // These functions add no body, so the frame holds only the six zero bytes of
                // address and checksum placeholders.
                case 0x02: // Мгновенный расход [9BB1] 0,1,0
                case 0x05:
                case 0x08: // Скорость [9DD1] 0,1,0
                case 0x0B:
                case 0x0C:
                case 0x0D:
                    break;
            }
            // These two bytes reserve the checksum that OnCompleteRequestData writes over the last
            // two bytes.
            request.Add(0x00);
            request.Add(0x00);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }
        /// <summary>
        /// The length byte 0x0A counts the whole frame: 4 address + 1 function + 1 length + 2 id +
        /// 2 checksum = 10.
        /// </summary>
        private protected void ProcessReadDateTimeRequest(ProcessRequestData data, List<byte> request) {
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x0A);
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
        }
        void ProcessReadAntiSabotageCounterRequest(ProcessRequestData data, List<byte> request) {
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x0A);
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
        }
        /// <summary>
        /// The length byte 0x0C = 12 is the frame of 10 plus a two-byte register number, sent low
        /// byte first. For the pulse weight format, stage 0 asks for register 0x0013, whose first
        /// reply byte GetParsedParam stores as the number of pulse inputs. Later stages ask for
        /// ReadCode.
        /// </summary>
        private protected void ProcessReadSettingRequest(ProcessRequestData data, List<byte> request) {
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x0C);
            if (data.EquipTask.ReqParam.Format == FORMAT_PULSEWEIGHT) {
                if (data.EquipTask.Stage == 0) {
                    request.Add(0x13);
                    request.Add(0x00);
                } else {
                    request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                }
            } else {
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
            }
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
        }
        /// <summary>
        /// The length byte 0x0E = 14 is the frame of 10 plus a four-byte channel mask.
        /// </summary>
        void ProcessReadCurrentRequest(ProcessRequestData data, List<byte> request) {
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x0E);
            // ReadCode is a 1-based channel number turned into a single bit, then sent as four
            // little-endian bytes. For example, ReadCode 3 gives 1 << 2 = 0x04, sent as 04 00 00
            // 00. Because C# masks shift counts to five bits, ReadCode 0 would give bit 31.
            var commandNum = 1 << (data.EquipTask.ReqParam.ReadCode - 1);
            request.Add((byte)commandNum);
            request.Add((byte)(commandNum >> 0x08));
            request.Add((byte)(commandNum >> 0x10));
            request.Add((byte)(commandNum >> 0x18));
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
        }
        /// <summary>
        /// Uses the same layout as the current-value request, with the mask fixed to channel 1.
        /// </summary>
        void ProcessCommunicationTestRequest(ProcessRequestData data, List<byte> request) {
            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x0E);
            request.Add(0x01);
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x00);
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
        }
        /// <summary>
        /// Builds either the archive structure query or one archive read for a single channel.
        /// GetParsedArchive calls back here through OnProcessRequest once per stage.
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request) {
            if (IsGetArchiveStructure(data)) {
                // Получаем структуру архива
                request.Add(0x04);     //[7DD0] 0,4,a – запрос архивной структуры
                // A fixed frame: function 4, length 10, and 00 01 in the request id position
                // instead of a value from the counter.
                request.Add(0x0a);
                request.Add(0x00);
                request.Add(0x01);
            } else {
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                // The length byte 0x1C = 28 counts 4 address + 1 function + 1 length + 4 channel
                // mask + 2 archive type + 6 start time + 6 end time + 2 id + 2 checksum.
                request.Add(0x1C);    // [7DD2] 0,6,1c – запрос на чтение архивных записей за временной период

                var commandList = new List<TableFieldInfo>();

                // Only fields that have both StoreNatural and DataTypeRealDevice are kept.
                // GetParsedArchive uses the same filter, so Stage indexes the same list on both
                // sides.
                commandList = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                    .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

                // Stage n reads the field at index n + 1, skipping the first field of the list.
                var curIndex = data.EquipTask.Stage;
                // Subtraction binds tighter than <<, so this is 1 << (ChannelNumber - 1). For
                // example, channel 2 gives mask 0x02, sent as 02 00 00 00.
                var channelNum = 1 << ((PulsarArchiveStructure)commandList[1 + curIndex].DataTypeRealDevice.Bag).ChannelNumber - 1;
                request.Add((byte)channelNum);
                request.Add((byte)(channelNum >> 0x08));
                request.Add((byte)(channelNum >> 0x10));
                request.Add((byte)(channelNum >> 0x18));
                // ReadCode is sent as two bytes, low byte first, and selects which archive is
                // read.
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));

                // The year is sent as an offset from 2000, so 2023 becomes 23. Only years 2000 to
                // 2255 fit in the byte.
                var timeRangeBegin = data.EquipTask.RowKey.GetTime();
                request.Add((byte)(timeRangeBegin.Year - 2000));
                request.Add((byte)timeRangeBegin.Month);
                request.Add((byte)timeRangeBegin.Day);
                request.Add((byte)timeRangeBegin.Hour);
                request.Add((byte)timeRangeBegin.Minute);
                request.Add((byte)timeRangeBegin.Second);

                // The end of the range repeats the start, so each request names a single archive
                // time point.
                request.Add((byte)(timeRangeBegin.Year - 2000));
                request.Add((byte)timeRangeBegin.Month);
                request.Add((byte)timeRangeBegin.Day);
                request.Add((byte)timeRangeBegin.Hour);
                request.Add((byte)timeRangeBegin.Minute);
                request.Add((byte)timeRangeBegin.Second);

                RequestId++;
                var rid = RequestId;
                request.Add((byte)(rid >> 0x08));
                request.Add((byte)(rid & 0xFF));
            }
        }
        /// <summary>
        /// Builds a register write frame. It accepts only the listed write codes, encodes
        /// ValueWrite according to Format, and leaves the same address and checksum placeholders as
        /// the read path.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data) {
            if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(PulsarTagInfo)) {
                data.EquipTask.Tag = new PulsarTagInfo();
            }
            if (data.EquipTask.ReqParam.WriteCode == 0x38 || // Сетевой адрес
                data.EquipTask.ReqParam.WriteCode == 0x34 ||
                data.EquipTask.ReqParam.WriteCode == 0x0B || // Пароль
                data.EquipTask.ReqParam.WriteCode == 0x08 || // Версия ПО
                data.EquipTask.ReqParam.WriteCode == 0x0F || // Тип и исполнения вычислителя, Модификация ПО
                data.EquipTask.ReqParam.WriteCode == 0x05
                ) {
                var request = new List<byte>();
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                // The first three checks stop before RequestData is replaced, each with its own
                // error code.
                if (data.EquipTask.ValueWrite == null) {
                    data.Error = ErrorEnum.FORMAT_ERROR_VALUE_WRITE_IS_NULL;
                    return;
                }
                var dataWriteTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
                if (dataWriteTypeCode == TypeCode.Empty) {
                    data.Error = ErrorEnum.WRITE_DATA_TYPE_IS_WDSC_EMPTY;
                    return;
                }
                // A RawDataSize of 0 means the size is taken from the type code. For example, a
                // UInt32 type code gives 4 bytes.
                var dataWriteSize = data.EquipTask.ReqParam.RawDataSize == 0 ?
                    dataWriteTypeCode.GetDataSizeByTypeCode() : data.EquipTask.ReqParam.RawDataSize;
                if (dataWriteSize == 0) {
                    data.Error = ErrorEnum.WRITE_DATA_TYPE_SIZE_UNDEFIND;
                    return;
                }
                object dataWriteValue = null;
                byte[] dataRequest = null;
                // Format 100 writes a date as six bytes: year minus 2000, month, day, hour,
                // minute, second. Here dataWriteSize must be exactly 6, because a smaller array
                // fails on the indexing and a larger one fails on the copy into the six-byte
                // payload.
                if (data.EquipTask.ReqParam.Format == 100) {
                    var bufferDate = new DateTime();
                    if (!DateTime.TryParse(data.EquipTask.ValueWrite, out bufferDate)) {
                        data.Error = (ErrorEnum)FORMAT_RADIOMODULE_NUMBER_BCD;
                        return;
                    }
                    var dataDateArray = new byte[dataWriteSize];
                    dataDateArray[0] = (byte)(bufferDate.Year - 2000);
                    dataDateArray[1] = (byte)(bufferDate.Month);
                    dataDateArray[2] = (byte)bufferDate.Day;
                    dataDateArray[3] = (byte)bufferDate.Hour;
                    dataDateArray[4] = (byte)bufferDate.Minute;
                    dataDateArray[5] = (byte)bufferDate.Second;
                    dataRequest = new byte[6];
                    Array.Copy(dataDateArray, 0, dataRequest, 0, dataDateArray.Length);
                } else if (data.EquipTask.ReqParam.Format == FORMAT_RADIOMODULE_NUMBER_BCD) {
                    dataWriteValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, dataWriteTypeCode, false);
                    // The limit 99999999 is the largest number of eight decimal digits, which is
                    // what four BCD bytes can hold.
                    if (dataWriteValue == null || (uint)dataWriteValue > 99999999) {
                        data.Error = (ErrorEnum)FORMAT_RADIOMODULE_NUMBER_BCD;
                        return;
                    }
                    var dataRequestSource = ((uint)dataWriteValue).Dec2Bcd().GetBytes();
                    dataRequest = new byte[4];
                    Array.Copy(dataRequestSource, 0, dataRequest, 0, dataRequestSource.Length);
                } else if (data.EquipTask.ReqParam.Format == FORMAT_OLD_NEW_PASSWORD) {
                    // Accepts two digit runs separated by "|", with optional whitespace around
                    // each part.
                    var regex = new Regex(@"^\s*(?<old_password>\d+)\s*[|]\s*(?<new_password>\d+)\s*$");
                    var match = regex.Match(data.EquipTask.ValueWrite);
                    if (match.Success) {
                        var bufferOldPassword = (uint)0;
                        // If a digit run exceeds uint.MaxValue, TryParse fails and leaves the
                        // password as 0.
                        uint.TryParse(match.Groups["old_password"].Value, out bufferOldPassword);

                        var bufferNewPassword = (uint)0;
                        uint.TryParse(match.Groups["new_password"].Value, out bufferNewPassword);

                        var dataOldPassword = bufferOldPassword.GetBytes();
                        var dataNewPassword = bufferNewPassword.GetBytes();

                        // The new password goes in the first four bytes and the old password in
                        // the next four. dataWriteSize must be 8 for both copies and the final
                        // copy to fit.
                        var dataSource = new byte[dataWriteSize];
                        Array.Copy(dataNewPassword, 0, dataSource, 0, 4);
                        Array.Copy(dataOldPassword, 0, dataSource, 4, 4);

                        dataRequest = new byte[8];
                        Array.Copy(dataSource, 0, dataRequest, 0, dataSource.Length);
                    } else {
                        data.Error = (ErrorEnum)FORMAT_RADIOMODULE_NUMBER_BCD;
                        return;
                    }
                } else {
                    dataWriteValue = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, dataWriteTypeCode, false);
                    var dataWriteValueArray = dataWriteValue.GetBytes();
                    // The encoded value must not be longer than dataWriteSize. It is copied to the
                    // start of the payload, and the remaining bytes stay zero.
                    if (dataWriteValue == null || dataWriteValueArray == null || dataWriteValueArray.Length > dataWriteSize) {
                        data.Error = (ErrorEnum)FORMAT_RADIOMODULE_NUMBER_BCD;
                        return;
                    } else {
                        // Codes 0x38 and 0x0b take an eight-byte payload. Codes 0x34, 0x08 and
                        // 0x0f take a four-byte payload. These sizes match the length bytes chosen
                        // in WriteRegisterRequest.
                        switch (data.EquipTask.ReqParam.WriteCode) {
                            case 0x38:
                            case 0x0b:
                                dataRequest = new byte[8];
                                break;
                            case 0x34:
                            case 0x08:
                            case 0x0f:
                                dataRequest = new byte[4];
                                break;
                        }
                        Array.Copy(dataWriteValueArray, 0, dataRequest, 0, dataWriteValueArray.Length);
                    }
                }
                // Appends function, length, selector, payload and request id after the four
                // address placeholders.
                request.AddRange(WriteRegisterRequest(data, dataRequest));
                request.Add(0x00); // Контрольная сумма
                request.Add(0x00);

                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);

                data.Error = ErrorEnum.Ok;
            } else {
                data.Error = ErrorEnum.FORMAT_ERROR;
            }
        }
        /// <summary>
        /// Returns the part of a write frame between the address and the checksum. Write codes 0x34
        /// and 0x38 are sent as function 0x03. Every other code is sent as itself. The length byte
        /// is chosen per code to match the payload size.
        /// </summary>
        byte[] WriteRegisterRequest(ProcessRequestData data, byte[] dataRequest) {
            var request = new List<byte>();
            var writeCode = data.EquipTask.ReqParam.WriteCode;
            if (writeCode == 0x34 || writeCode == 0x38) {
                request.Add(0x03);
            } else {
                request.Add((byte)data.EquipTask.ReqParam.WriteCode);
            }
            switch (data.EquipTask.ReqParam.WriteCode) {
                // 0x14 = 20 counts 4 address + 1 function + 1 length + 2 register + 8 payload + 2
                // id + 2 checksum.
                case 0x0b: // Пароль
                    request.Add(0x14);
                    request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    break;
                case 0x38: // Сетевой адрес
                case 0x34:
                case 0x08: // Версия ПО
                case 0x0f: // Тип и исполнения вычислителя, Модификация ПО
                    // 0x16 = 22 fits a four-byte channel mask plus an eight-byte payload. 0x12 =
                    // 18 fits the same mask plus a four-byte payload. The mask is built from
                    // ReadCode in the same way as in ProcessReadCurrentRequest.
                    if (data.EquipTask.ReqParam.WriteCode == 0x38) {
                        request.Add(0x16);
                    } else {
                        request.Add(0x12);
                    }
                    var commandNum = 1 << (data.EquipTask.ReqParam.ReadCode - 1);
                    request.Add((byte)commandNum);
                    request.Add((byte)(commandNum >> 0x08));
                    request.Add((byte)(commandNum >> 0x10));
                    request.Add((byte)(commandNum >> 0x18));
                    break;
                case 0x05:
                    // 0x10 = 16 fits a six-byte payload with no selector, which is the size of the
                    // Format 100 date.
                    request.Add(0x10);
                    break;
            }
            foreach (var item in dataRequest) {
                request.Add(item);
            }
            RequestId++;
            var rid = RequestId;
            request.Add((byte)(rid >> 0x08));
            request.Add((byte)(rid & 0xFF));
            return request.ToArray();
        }
        /// <summary>
        /// A zero in byte 4, the function position, marks an error reply whose code is in byte 6.
        /// Some of these codes still produce a value. Any other reply is decoded by request type
        /// and format, and success sets TableKey, Value and Error together.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data) {
            var val = string.Empty;
            if (data.ResponseData[4] == 0x00) {
                var tag = (PulsarTagInfo)data.EquipTask.Tag;
                switch (data.ResponseData[6]) {
                    case 0x00:
                        // An archive reply with a 0x00 code and a zero in byte 7 becomes a "no
                        // data" row. That row is keyed by the requested row time after it is
                        // mapped to contract start and back.
                        if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE && data.ResponseData[7] == 0x00) {
                            var archiveTimeStampNew = data.EquipTask.TimeStampRow;
                            var archiveTimeStampCalc = data.EquipTask.TableContractTime.ArchiveToContractStart(archiveTimeStampNew);
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));
                            val = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc)));
                            data.Value = val;
                            data.Error = ErrorEnum.Ok;
                        }
                        break;
                    case 0x01:
                        data.Error = ErrorEnum.RESPONSE_ERROR_COPY_ERROR_OR_NO_NEW_DATA_ARE_REQUESTED;
                        break;
                    case 0x02:
                        if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE) { // Нештатная ситуация
                            // For the three listed 23M360 variants, a 0x02 code on an archive read
                            // is still parsed as archive data, and returns before the
                            // not-supported error is set.
                            if ((int)data.EquipTask.ReqParam.EquipTypeCode.GetValueOrDefault() == (int)EquipTypeCodeExt.Pulsar23M360_360ir ||
                                (int)data.EquipTask.ReqParam.EquipTypeCode.GetValueOrDefault() == (int)EquipTypeCodeExt.Pulsar23M360_460ir ||
                                (int)data.EquipTask.ReqParam.EquipTypeCode.GetValueOrDefault() == (int)EquipTypeCodeExt.Pulsar23M360_460irh
                                ) {
                                var valEnd = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                                data.Value = valEnd;
                                data.Error = ErrorEnum.Ok;
                                return;
                            }
                        }
                        data.Error = ErrorEnum.RESPONSE_ERROR_THIS_COMMAND_NOT_SUPPORT_BY_EQUIP;
                        break;
                    case 0x03:
                        data.Error = ErrorEnum.RESPONSE_ERROR_EMPTY_DATA_RESPONSE_OR_REGISTER_NOT_SUPPORT;
                        break;
                    case 0x04:
                        // If the requested channel is beyond the number of pulse inputs found in
                        // stage 0, the value 1 is reported in the DLE unit. The tag and Stage are
                        // then reset so the next read starts from stage 0.
                        if (data.EquipTask.ReqParam.Format == FORMAT_PULSEWEIGHT && data.EquipTask.ReqParam.ChannelNumber > tag.NumberOfPulseInputs) {
                            val = string.Format("\t{0}\t{1}\f",
                                GetStringFromFloat(1),
                                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.DLE].Name);
                            tag.Refresh();
                            data.EquipTask.Stage = 0;
                            data.Value = val;
                            data.Error = ErrorEnum.Ok;
                            return;
                        } else if (data.EquipTask.ReqParam.Format == FORMAT_OLD_NEW_PASSWORD) {
                            val = string.Format("\t{0}\t{1}\f",
                                string.Empty,
                                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Undefind].Name);
                            data.Value = val;
                            data.Error = ErrorEnum.Ok;
                            return;
                        } else {
                            data.Error = ErrorEnum.REQUEST_ERROR_THE_COMMAND_IS_NOT_SUPPORTED_BY_THIS_DEVICE;
                            break;
                        }
                    case 0x05:
                        data.Error = ErrorEnum.REQUEST_ERROR_ERROR_RS_CKECK_SUM;
                        break;
                    case 0x06:
                        data.Error = ErrorEnum.REQUEST_ERROR_NO_DATA_READ_WITH_RS_ERROR;
                        break;
                    case 0x07:
                        data.Error = ErrorEnum.REQUEST_ERROR_THE_ADDRESS_OF_THE_DEVICE_IS_NOT_TRUE;
                        break;
                    case 0x08:
                        data.Error = ErrorEnum.REQUEST_ERROR_SENDING_THIS_RESPONSE_IS_NOT_UNABLE_ERROR_CHECKSUM_RS;
                        break;
                }
                // Every error reply ends here. A code not listed above leaves data.Error as it
                // was.
                return;
            }
            if (data.EquipTask.RequestType == RequestTypeEnum.Write) {
                // A successful write reports back the value that was written.
                val = DriverHelper.SetFrames(data.EquipTask.ValueWrite);
            } else {
                if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE) {// прочли архив
                    if (data.EquipTask.ReqParam.ArrayFormat == MemoryCellInputOuputArrayFormat.TableRecordFormatted) {
                        val = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                    } else if (data.EquipTask.ReqParam.ArrayFormat == MemoryCellInputOuputArrayFormat.TableRecordRaw) {
                        // A raw-table archive read returns either the structure field names or
                        // journal rows. Journal rows are added straight to EquipTask.Rows, with
                        // RowComplete set, instead of going through Value.
                        if (IsGetArchiveStructure(data)) {// архива структура
                            val = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, true));
                        } else {// находимся в журнале пульсар 23м502
                            var rows = GetParsedJournal(data);
                            // GetParsedJournal reports failure through data.Error. Any error other
                            // than Ok or CancelByCustomReason is returned as is, before the rows
                            // are added.
                            if (data.Error != ErrorEnum.CancelByCustomReason && data.Error != ErrorEnum.Ok) {
                                return;
                            } else {
                                data.EquipTask.Rows.AddRange(rows);
                                data.Error = ErrorEnum.Ok;
                                data.EquipTask.RowComplete = true;
                                return;
                            }
                        }
                    }
                } else {
                    val = DriverHelper.SetFrames(GetParsedParam(data));
                }
            }
            // The parsers may have set an error. CancelByCustomReason passes this check and is
            // replaced by Ok below.
            if (data.Error != ErrorEnum.CancelByCustomReason && data.Error != ErrorEnum.Ok) {
                return;
            }
            data.TableKey = data.EquipTask.RowKey;
            data.Value = val;
            data.Error = ErrorEnum.Ok;
        }
        /// <summary>
        /// A null result makes GetParsedArchive fall back to the archive fields configured in
        /// EquipTypeInfo for the table.
        /// </summary>
        protected virtual IEnumerable<TableFieldInfo> GetActualArchiveFields(ProcessResponseData data) {
            return null;
        }
        protected virtual IEnumerable<Row> GetParsedJournal(ProcessResponseData data) {
            return null;
        }

        /// <summary>
        /// Handles both the structure reply and the staged data replies. On a data reply it either
        /// issues the next stage and returns an empty list, or, after the last stage, returns a
        /// full row or a "no data" row. It resets Stage and the response dictionary in both final
        /// cases.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data) {
            var ret = new List<string>();
            if (IsGetArchiveStructure(data)) {// только что запрошен ArchiveStructure
                                              // Если структура, то данная функция считает, что пришла структура архива
                var tag = (PulsarTagInfo)data.EquipTask.Tag;
                // структура архива не определена стандартно в ini, считаем как в пульсаре 23м502
                tag.ArchiveFields = this.GetActualArchiveFields(data);
                if (tag.ArchiveFields != null) {// пульсар 23м502
                    ret = tag.ArchiveFields.Select(f => f.Name).ToList();
                } else {// пульсар 23м360
                    ret = GetFieldNameStrings(data, true).ToList();
                }
                return ret;
            } else { // архива данные
                var tag = (PulsarTagInfo)data.EquipTask.Tag;
                var timeStamp = data.EquipTask.TimeStampRow;
                // Each stage's reply is added to tag.ArchiveResponsesDictionary, and the row is
                // assembled only once all stages are present.
                tag.FillResponseArchiveDictionary(data, EquipTypeInfo);
                var fields = new List<TableFieldInfo>();

                if (tag.ArchiveFields != null) {// пульсар 23м502
                    fields = tag.ArchiveFields.ToList();
                } else {// пульсар 23м360
                    fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id]
                        .Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
                }
                var curIndex = data.EquipTask.Stage;
                // количество заголовков превышает кол-во записи архива, выполняем новый запрос
                if (data.EquipTask.Stage < fields.Count - 2 /* минус два заголовка во всех архивов */) {
                    data.EquipTask.Stage++;
                    // The next channel is requested through OnProcessRequest. The empty list
                    // returned here is the interim result for this reply.
                    OnProcessRequest(data);
                    return ret;
                } else {// все записи

                    // The row time is the first date that appears in exactly fields.Count - 1
                    // responses, meaning every stage answered for it. It must also equal the
                    // requested TimeStampRow.
                    var date = tag.ArchiveResponsesDictionary.Values
                        .GroupBy(date => date.Item1)
                        .Where(i => i.Count() == fields.Count - 1)
                        .FirstOrDefault()?.Key;
                    if (date != null && ArchiveTimeStamp.GetDifferenceAbs(timeStamp, date.Value) == 0) {
                        // If every response's first four bytes match the F0/F1/FF FF FF FF marker
                        // pattern, the record is treated as holding no data.
                        var hasDataRecord = !tag.ArchiveResponsesDictionary.All(
                            record =>
                            (record.Value.Item2[0] == 0xF0 || record.Value.Item2[0] == 0xF1 || record.Value.Item2[0] == 0xFF)
                            && record.Value.Item2[1] == 0xFF && record.Value.Item2[2] == 0xFF && record.Value.Item2[3] == 0xFF);
                        if (hasDataRecord) {
                            var archiveTimeStampNew = date.Value;
						    var archiveTimeStampCalc = data.EquipTask.TableContractTime.ArchiveToContractStart(archiveTimeStampNew);
						    var dtNew = data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc);

                            // The row starts with the contract-adjusted timestamp in dd.MM.yyyy
                            // HH:mm:ss form, followed by the values from ParseArchive.
                            ret.Add(dtNew.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
						    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));

                            ret.AddRange(ParseArchive(data));
                            // Resetting Stage and clearing the collected responses lets the next
                            // row start again from the first channel.
                            data.EquipTask.Stage = 0;
                            tag.ArchiveResponsesDictionary.Clear();
                            data.EquipTask.Tag = tag;
                        } else {
                            data.EquipTask.Stage = 0;
                            tag.ArchiveResponsesDictionary.Clear();
                            data.EquipTask.Tag = tag;
                            var archiveTimeStampNew = data.EquipTask.TimeStampRow;
                            var archiveTimeStampCalc = data.EquipTask.TableContractTime.ArchiveToContractStart(archiveTimeStampNew);
                            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));
                            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));
                        }
                    } else {// на дату архив отсутствует, вставляем Нет данных
                        // No complete set of responses matched the requested time, so a "no data"
                        // row is returned for it.
                        data.EquipTask.Stage = 0;
                        tag.ArchiveResponsesDictionary.Clear();
                        data.EquipTask.Tag = tag;
                        var archiveTimeStampNew = data.EquipTask.TimeStampRow;
                        var archiveTimeStampCalc = data.EquipTask.TableContractTime.ArchiveToContractStart(archiveTimeStampNew);
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));
                        return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(archiveTimeStampCalc));
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// A non-null result from a derived driver takes the place of the format-based decoding in
        /// GetParsedParam.
        /// </summary>
        protected virtual object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode) {
            return null;
        }
        /// <summary>
        /// Copies the value bytes from the reply, decodes them, and returns the value and unit
        /// separated by a tab. It returns an empty string, with data.Error set, if no unit is
        /// defined.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data) {
            object val = null;
            var byteSize = 0;
            var dataTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (data.EquipTask.ReqParam.RawDataSize == 0) {
                byteSize = dataTypeCode.GetDataSizeByTypeCode();
            } else {
                byteSize = data.EquipTask.ReqParam.RawDataSize;
            };
            var buffer = new byte[byteSize];
            var responseOffset = 6;
            // Если указано значение в поле RawDataOffset, то к offset для ответа добавляем
            responseOffset = !data.EquipTask.ReqParam.RawDataOffset.HasValue ? 6 :
                6 + (int)data.EquipTask.ReqParam.RawDataOffset.Value;
            Array.Copy(data.ResponseData, responseOffset, buffer, 0, byteSize);
            val = ParseSpecificParamInternal(data, buffer, dataTypeCode);
            if (val == null) {
                switch (data.EquipTask.ReqParam.Format) {
                    case 100:
                        val = GetParsedDateTime(data);
                        break;
                    case FORMAT_PULSEWEIGHT:
                        var tag = (PulsarTagInfo)data.EquipTask.Tag;
                        // Stage 0 stores buffer[0] as the number of pulse inputs and re-issues the
                        // request. ProcessReadSettingRequest then asks for ReadCode, and the empty
                        // string is the interim result.
                        if (data.EquipTask.Stage == 0) {
                            tag.NumberOfPulseInputs = buffer[0]; // Кол-во каналов с одним параметром
                            data.EquipTask.Tag = tag;
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return string.Empty;
                        } else {
                            val = buffer.GetRawDataValue(0, dataTypeCode); //вес импульса воды
                            tag.Refresh(); // стираем информацию о кол-во каналов
                            data.EquipTask.Stage = 0;
                        }
                        break;
                    default:
                        if (data.EquipTask.ReqParam.Format == FORMAT_SERIALNUMBER) {
                            // The serial number is decoded from the first four bytes of the reply,
                            // the positions that requests fill with the bus address, and not from
                            // buffer.
                            val = GetLongFromBCD(data.ResponseData.Take(4).ToArray());
                        } else {
                            val = buffer.GetRawDataValue(0, dataTypeCode);
                        }
                        break;
                }
            }
            var unitInfo = GetMeasureUnitInfo(data);

            if (unitInfo == null) {
                data.Error = ErrorEnum.READ_FORMAT_ERROR_UNIT_IS_NOT_DEFINED;
                return string.Empty;
            }

            return string.Format("{0}\t{1}",
                ConvertDataValueToStrValue(val, true),
                MeasureUnitHelper.MeasureUnitToString(unitInfo));
        }
        /// <summary>
        /// Reads six bytes from byte 6: year offset from 2000, month, day, hour, minute and second.
        /// For example, 23 5 14 10 30 0 gives 14.05.2023 10:30:00. Invalid values return
        /// DateTime.MinValue with a conversion error set.
        /// </summary>
        DateTime GetParsedDateTime(ProcessResponseData data) {
            var i = 6;
            var buffDate = DateTime.MinValue;
            var year = data.ResponseData[i + 0];
            var month = data.ResponseData[i + 1];
            var day = data.ResponseData[i + 2];
            var hour = data.ResponseData[i + 3];
            var minute = data.ResponseData[i + 4];
            var second = data.ResponseData[i + 5];
            try {
                buffDate = new DateTime(2000 + year, month, day, hour, minute, second);
            } catch {
                data.Error = ErrorEnum.READ_FORMAT_ERROR_CONVERT_TO_DATETIME_FAILURE;
            }
            return buffDate;
        }
        /// <summary>
        /// Reads the same six-byte date layout starting at byte 10. Any failure, including a reply
        /// too short for those bytes, returns false with DateTime.MinValue.
        /// </summary>
        bool FillDateTimeFromArchive(out DateTime dateToBeFilled, ProcessResponseData data) {
            try {
                var i = 10;
                var year = data.ResponseData[i + 0];
                var month = data.ResponseData[i + 1];
                var day = data.ResponseData[i + 2];
                var hour = data.ResponseData[i + 3];
                var minute = data.ResponseData[i + 4];
                var second = data.ResponseData[i + 5];
                dateToBeFilled = new DateTime(
                    2000 + year, month, day,
                    hour, minute, second
                );
                return true;
            } catch {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
        }
    }
}
