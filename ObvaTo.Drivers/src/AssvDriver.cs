/*
 * Builds request frames for one device family, and turns its replies into value strings. It works
 * in two modes, chosen by whether EquipTypeInfo is set. With no type info, adapter commands are
 * built, and several of them run as multi-step exchanges: a password first, then the actual
 * command, or repeated chunked reads. Each reply advances EquipTask.Stage and calls
 * OnProcessRequest again until the exchange ends. With type info, a fixed frame wraps a function
 * number, and OnCompleteRequestData fills in the bus address and checksum before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{
    public class AssvDriver : DriverStandartBaseValues
    {
        /// <summary>
        /// With no EquipTypeInfo the driver runs in adapter mode, and every branch below tests for
        /// that null.
        /// </summary>
        public AssvDriver() : base(null, Protocols.SpData) { }
        public AssvDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.SpData) { }

        /// <summary>
        /// Runs only in typed mode. It copies the bus address into the frame from offset 2. It then
        /// computes the checksum over the bytes from offset 2 up to four short of the end. The
        /// result is written over the last sum.Length bytes, so the address must be written first
        /// or the checksum would cover stale bytes.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (EquipTypeInfo != null)
            {
                var arrayBuffer = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(arrayBuffer, 0, data.RequestData, 2, arrayBuffer.Length);
                var sum = Protocol.GetSum(ref data.RequestData, 2, data.RequestData.Length - 4);
                Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            }
        }

        /// <summary>
        /// Returns exactly 6 bytes: the adapter password in code page 866, each byte XORed with 78.
        /// A shorter password leaves trailing zero bytes, and a longer one is cut at 6.
        /// </summary>
        private byte[] GetAdapterPasswordBytes()
        {
            var adapterCodeBytes = new byte[6];
            var bytes = StringHelper.StringToBytes(866, Equip.AdapterPassword);
            for (var i = 0; i < bytes.Length && i < 6; i++)
                adapterCodeBytes[i] = (byte)(78 ^ bytes[i]);
            return adapterCodeBytes;
        }

        /// <summary>
        /// Fills data.RequestData with the payload for the current request type and stage. If no
        /// branch adds a byte, RequestData and Error are left unchanged.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var adapterCodeBytes = new List<byte>();

            if (EquipTypeInfo == null)
            {
                switch (data.EquipTask.RequestType)
                {
                    case RequestTypeEnum.ResetValue:
                    case RequestTypeEnum.ResetGallezaProtectingCommandChannel:
                        adapterCodeBytes.Add(0);
                        break;

                    case RequestTypeEnum.GetTuningName:
                    case RequestTypeEnum.GetTuningCode:
                        {
                            // WriteCode holds the total byte count wanted and TempData holds what
                            // earlier chunks returned, so dataSize is the remainder. When nothing
                            // remains, no request is built.
                            var dataSize = data.EquipTask.ReqParam.WriteCode - data.EquipTask.TempData.Count;
                            if (dataSize <= 0)
                                break;
                            // The read address moves forward by the bytes already received, and
                            // each chunk is capped at 255 bytes. Example: WriteCode 600, 255
                            // already read: dataSize becomes 345, is capped to 255, and reading
                            // starts at ReadCode+255.
                            var readCode = data.EquipTask.ReqParam.ReadCode + data.EquipTask.TempData.Count;
                            if (dataSize > byte.MaxValue)
                                dataSize = byte.MaxValue;
                            // Address is sent low byte first, as two bytes, followed by the
                            // one-byte length.
                            adapterCodeBytes.Add((byte)((readCode) & 0xff));
                            adapterCodeBytes.Add((byte)(((readCode) & 0xff00) >> 8));
                            adapterCodeBytes.Add((byte)dataSize);
                        }
                        break;

                    case RequestTypeEnum.ReadParam:
                    case RequestTypeEnum.ReadTuning:
                    case RequestTypeEnum.WriteTuning:
                        if (data.EquipTask.RequestType == RequestTypeEnum.ReadTuning || data.EquipTask.RequestType == RequestTypeEnum.WriteTuning)
                        {
                            if (data.EquipTask.ReqParam.ReadCode != 0)  // Уставки
                            {
                                // From protocol version 1.1, if this equipment already recorded a
                                // successful password step under NameOfPasswordState, the stage
                                // jumps to 1 and the password exchange is skipped.
                                if (data.EquipTask.Equip.AssvSysInfo?.ProtocolVersion != null && new Version(1, 1) <= data.EquipTask.Equip.AssvSysInfo?.ProtocolVersion)
                                {
                                    // Начиная с версии 1.1 есть пароль 
                                    if (data.EquipTask.Equip.TempData.TryGetValue(NameOfPasswordState, out var r))
                                    {
                                        if (r is ErrorEnum passwordState && passwordState == ErrorEnum.Ok)
                                            data.EquipTask.Stage = 1;
                                    }
                                }
                            }
                        }
                        // Stage 0 sends only the password; a later stage sends the command itself.
                        if (data.EquipTask.Stage == 0)
                        {
                            // Пароль
                            adapterCodeBytes.AddRange(GetAdapterPasswordBytes());
                        }
                        else
                        {
                            // ValueWrite is parsed as a hex string, and its bytes follow the
                            // address as the command data.
                            var bytes = HexString.ToBytes(ref data.EquipTask.ValueWrite);

                            // WriteTuning sends ReadCode as four little-endian bytes. ReadParam
                            // and ReadTuning send only its low two bytes.
                            if (data.EquipTask.RequestType == RequestTypeEnum.WriteTuning)
                            {
                                adapterCodeBytes.Add((byte)((data.EquipTask.ReqParam.ReadCode) & 0xff));
                                adapterCodeBytes.Add((byte)(((data.EquipTask.ReqParam.ReadCode) & 0xff00) >> 8));
                                adapterCodeBytes.Add((byte)(((data.EquipTask.ReqParam.ReadCode) & 0xff0000) >> 16));
                                adapterCodeBytes.Add((byte)(((data.EquipTask.ReqParam.ReadCode) & 0xff000000) >> 24));
                            }
                            else
                            {
                                adapterCodeBytes.Add((byte)((data.EquipTask.ReqParam.ReadCode) & 0xff));
                                adapterCodeBytes.Add((byte)(((data.EquipTask.ReqParam.ReadCode) & 0xff00) >> 8));
                            }
                            adapterCodeBytes.AddRange(bytes);
                        }
                        break;

                    case RequestTypeEnum.GetEventSystem:
                        {
                            // Three stages: password, then a fixed three-byte command, then the
                            // event request with a start flag and the current local time.
                            if (data.EquipTask.Stage == 0)
                            {// Пароль
                                adapterCodeBytes.AddRange(GetAdapterPasswordBytes());
                            }
                            else if (data.EquipTask.Stage == 1)
                            {
                                // Считаем кол-во событий
                                adapterCodeBytes.Add(0x07);
                                adapterCodeBytes.Add(0x01);
                                adapterCodeBytes.Add(0x10);
                            }
                            else
                            {
                                // ValueWrite "1" sends flag 1, anything else sends 0. The time
                                // follows as minute, hour, day and month, each one byte, then the
                                // year minus 2000 as a single byte.
                                adapterCodeBytes.Add(data.EquipTask.ValueWrite == "1" ? (byte)1 : (byte)0); // Все события / С первого события
                                var currentTime = DateTime.Now;
                                adapterCodeBytes.Add((byte)currentTime.Minute);
                                adapterCodeBytes.Add((byte)currentTime.Hour);
                                adapterCodeBytes.Add((byte)currentTime.Day);
                                adapterCodeBytes.Add((byte)currentTime.Month);
                                adapterCodeBytes.Add((byte)(currentTime.Year - 2000));
                            }
                        }
                        break;

                    case RequestTypeEnum.ReadEventSystem:
                        // ReadEvent
                        adapterCodeBytes.Add(1); //Количество
                        adapterCodeBytes.Add(1); //FLAG RIC DESC READ
                        // The third byte is 1 only when ValueWrite is exactly "1".
                        adapterCodeBytes.Add(data.EquipTask.ValueWrite == "1" ? (byte)1 : (byte)0);
                        break;
                }
            }
            else
            {
                // Fixed frame bytes surround the function number written at index 6.
                // OnCompleteRequestData later overwrites from offset 2 with the bus address, and
                // the tail with the checksum.
                adapterCodeBytes.Add(16); // Addr MSaddr MSword DataSize Func PDU DataSize
                adapterCodeBytes.Add(1);
                adapterCodeBytes.Add(0);
                adapterCodeBytes.Add(0x80);
                adapterCodeBytes.Add(16);
                adapterCodeBytes.Add(31);
                adapterCodeBytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                adapterCodeBytes.Add(16);
                adapterCodeBytes.Add(2);
                switch (data.EquipTask.ReqParam.FunctionNumber)
                {
                    // Function 0x32 takes a two-byte code and a two-byte size, both low byte
                    // first. Function 0x90 takes a four-byte code. Any other function number adds
                    // no parameter bytes.
                    case 0x32:
                        adapterCodeBytes.Add((byte)data.EquipTask.ReqParam.ReadCode);
                        adapterCodeBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        adapterCodeBytes.Add((byte)data.EquipTask.ReqParam.RawDataSize);
                        adapterCodeBytes.Add((byte)(data.EquipTask.ReqParam.RawDataSize >> 8));
                        break;
                    case 0x90:
                        adapterCodeBytes.Add((byte)data.EquipTask.ReqParam.ReadCode);
                        adapterCodeBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                        adapterCodeBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 16));
                        adapterCodeBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 24));
                        break;

                }
                adapterCodeBytes.Add(16);
                adapterCodeBytes.Add(3);
                adapterCodeBytes.Add(0);
                adapterCodeBytes.Add(0);
            }

            // Only a non-empty payload replaces RequestData and marks the step Ok.
            if (adapterCodeBytes.Count > 0)
            {
                data.RequestData = adapterCodeBytes.ToArray();
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Decodes the reply. Either it finishes the task by setting Value and Error, or it
        /// advances Stage and rebuilds the request for the next step of the same task.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var package = SpDataProtocol.Unpack(data.ResponseData);

            if (EquipTypeInfo == null)
            {
                switch (data.EquipTask.RequestType)
                {
                    case RequestTypeEnum.GetTuningName:
                    case RequestTypeEnum.GetTuningCode:
                        // A missing or unparsable package ends this task with SetToReadNextEquip,
                        // and the partial TempData stays as it is.
                        if (package == null)
                        {
                            data.Error = ErrorEnum.SetToReadNextEquip;
                            return;
                        }
                        data.EquipTask.TempData.AddRange(package.Data);
                        // While fewer bytes than WriteCode have arrived, the next chunk is
                        // requested. Its address and size come from the grown TempData count.
                        if (data.EquipTask.TempData.Count < data.EquipTask.ReqParam.WriteCode)
                        {
                            // Требуется продолжение чтения
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return;
                        }
                        IEnumerable<byte> tempBytes = data.EquipTask.TempData;
                        // Once all chunks are in, the accumulated bytes are returned as one hex
                        // string.
                        data.Value = HexString.FromBytes(ref tempBytes);
                        data.Error = ErrorEnum.Ok;
                        return;

                    case RequestTypeEnum.GetEventSystem:
                        // Replies to stages 0 and 1 only move the exchange forward. The stage 2
                        // reply finishes with an empty value.
                        if (data.EquipTask.Stage == 0 || data.EquipTask.Stage == 1)
                        {
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return;
                        }
                        data.Value = string.Empty;
                        data.Error = ErrorEnum.Ok;
                        return;

                    case RequestTypeEnum.ReadEventSystem:
                        data.Value = string.Empty;
                        data.Error = ErrorEnum.Ok;
                        return;

                    // Запись без ответа сутройства
                    case RequestTypeEnum.ResetValue:
                    case RequestTypeEnum.ResetGallezaProtectingCommandChannel:
                        data.Value = string.Empty;
                        data.Error = ErrorEnum.Ok;
                        return;

                    case RequestTypeEnum.ReadTuning:
                    case RequestTypeEnum.WriteTuning:

                        // A stage 0 reply here means the password step went through. It is stored
                        // on the equipment, not the task, so later tasks for the same equipment
                        // can skip it.
                        if (data.EquipTask.Stage == 0)
                        {
                            data.EquipTask.Equip.TempData[NameOfPasswordState] = ErrorEnum.Ok;
                        }
                        break;
                }
                // Shared tail for ReadTuning, WriteTuning and ReadParam: after the password stage
                // the command is sent, and any later reply finishes with an empty value.
                if (data.EquipTask.Stage == 0)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }

                data.Value = string.Empty;
                data.Error = ErrorEnum.Ok;
            }
            else
            {
                MeasureUnitInfo muInfo = null;
                if (package == null)
                {
                    data.Error = ErrorEnum.SetToReadNextEquip;
                    return;
                }

                var value = String.Empty;
                // An empty data block cannot be decoded by any branch below, which all index into
                // package.Data.
                if (package.Data.Length == 0)
                {
                    data.Error = ErrorEnum.ArgumentIsWrong;
                    return;
                }

                // Functions other than 0x33 and 0x91 leave value empty, yet still produce a
                // formatted result with a unit.
                switch (package.Function)
                {
                    case 0x33: // Тип параметра: строка ASCII
                        // DataType is a TypeCode number, and 18 is TypeCode.String. The reply is
                        // decoded as code page 1251, and every character that is not a letter or
                        // digit is dropped.
                        if (data.EquipTask.ReqParam.DataType == 18)
                        {
                            value = new string(Encoding.GetEncoding(1251).GetString(package.Data, 0, package.Data.Length).Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());
                        }
                        break;
                    case 0x91:
                        // The first data byte selects how the rest of the block is laid out.
                        var fc = package.Data[0];
                        switch (fc)
                        {
                            case 0x03: // ASCII
                                // Data[1] holds the string length, and the text starts at offset
                                // 2.
                                value = Encoding.GetEncoding(1251).GetString(package.Data, 2, package.Data[1]);
                                break;

                            case 0x06: // TM
                                value = package.Data[2].ToString();
                                break;

                            case 0x09:// TI 
                                {
                                    var bytes = new byte[4];
                                    // Eight bytes starting at ChannelCode+2 hold a four-byte
                                    // unsigned integer part and then a four-byte float fraction.
                                    // Each half is byte-swapped before decoding, and the two are
                                    // added.
                                    Array.Copy(package.Data, data.EquipTask.ReqParam.ChannelCode + 2, bytes, 0, 4);
                                    bytes = ModBusRTUProtocol.SwapByte(bytes);
                                    var integerPart = (uint)VspCommonHelper.GetRawDataValue(bytes, 0, TypeCode.UInt32);

                                    Array.Copy(package.Data, data.EquipTask.ReqParam.ChannelCode + 6, bytes, 0, 4);
                                    bytes = ModBusRTUProtocol.SwapByte(bytes);
                                    var fractionPart = (float)VspCommonHelper.GetRawDataValue(bytes, 0, TypeCode.Single);
                                    var totalValue = integerPart + (double)fractionPart;
                                    value = ConvertDataValueToStrValue(totalValue, true);
                                    // Channels are grouped by 17, and each group's unit byte sits
                                    // 17 bytes after its start. ChannelCode 1 reads Data[19], and
                                    // ChannelCode 18 reads Data[36]. A unit byte of 0xFF maps to
                                    // the Imp unit.
                                    var muIndex = package.Data[2 + ((data.EquipTask.ReqParam.ChannelCode - 1) / 17) * 17 + 17];
                                    muInfo = muIndex == 0xFF ? MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Imp] : MeasureUnitHelper.MeasureUnits[(MeasureUnitTypeEnum)muIndex];
                                }
                                break;

                            case 0x0a:
                                {
                                    byte[] bytes;
                                    // DataType 8 is TypeCode.UInt16, read as two swapped bytes.
                                    // Any other type reads one byte at ChannelCode+2, then decodes
                                    // it with that type code.
                                    if (data.EquipTask.ReqParam.DataType == 8)
                                    {
                                        bytes = new byte[2];
                                        Array.Copy(package.Data, data.EquipTask.ReqParam.ChannelCode + 2, bytes, 0, 2);
                                        bytes = ModBusRTUProtocol.SwapByte(bytes);
                                    }
                                    else
                                    {
                                        bytes = new byte[1];
                                        Array.Copy(package.Data, data.EquipTask.ReqParam.ChannelCode + 2, bytes, 0, 1);
                                    }

                                    var val = VspCommonHelper.GetRawDataValue(bytes, 0, (TypeCode)data.EquipTask.ReqParam.DataType);
                                    value = ConvertDataValueToStrValue(val, true);
                                }
                                break;

                            default:
                                data.Error = ErrorEnum.ArgumentIsWrong;
                                return;
                        }
                        break;
                }

                // When the reply gave no unit, the unit comes from GetMeasureUnitInfo for this
                // request.
                if (muInfo == null)
                    muInfo = GetMeasureUnitInfo(data);

                // The result is tab, value, tab, unit text, then a form feed.
                data.Value = $"\t{value}\t{MeasureUnitHelper.MeasureUnitToString(muInfo)}\f";
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Key into Equip.TempData, shared by the request and response paths to remember that the
        /// password step succeeded.
        /// </summary>
        public const string NameOfPasswordState = "Assv.Password.State";

        /// <summary>
        /// Only the reset of the protecting command channel gets a 15000 timeout. All other request
        /// types return null, with no driver-specific value.
        /// </summary>
        public override int? GetRequestTimeOut(GroupConnectionDef groupConnection, EquipRequest equipRequest)
        {
            if (equipRequest.RequestType == RequestTypeEnum.ResetGallezaProtectingCommandChannel)
                return 15000;

            return null;
        }

        /// <summary>
        /// This driver does not support parsing a parameter here, and any call throws.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            throw new NotSupportedException();
        }
    }
}
