/*
 * Talks to a meter in numbered stages. OnProcessRequest builds the frame for the task's current
 * Stage, and OnCompleteRequestData writes the bus address and checksum into that frame.
 * OnProcessResponse decodes the reply and either sets a value or advances Stage and calls
 * OnProcessRequest for the next frame. Stage 0 sends StartSequence with an identification request,
 * and its reply fills DVC_L, DVC_H and VX, which then steer device-specific choices throughout.
 * ParamNumber 1000–1499 reads single values through ParseParam, and 1500 upward reads archive
 * records through GetRecordString. The frame counter, identity bytes and currentChanel persist
 * between calls, so one task's stages must run in order on one instance.
 */
namespace ObvaTo.Drivers
{
    using Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using ObvaTo.Drivers.Ports;

    /// <summary>
    /// OnCompleteRequestData overwrites bytes that OnProcessRequest leaves as placeholders: the
    /// address byte and the two trailing zero bytes. The two methods must therefore agree on the
    /// frame layout: a 0x10 header at index 0, or at index StartSequence.Length for stage-0 frames,
    /// then the address, then the rest.
    /// </summary>
    public class M4ExtendedDriver : LogikaDriverBase
    {
        /// <summary>
        /// Running frame counter. Every frame written by OnProcessRequest stores it at byte 3 after
        /// the 0x10 header and then increments it. OnProcessResponse compares byte 3 of the reply
        /// with that same request byte. Because it is a byte, in the default unchecked context it
        /// wraps from 255 back to 0.
        /// </summary>
        private byte id;

        /// <summary>
        /// Taken from byte 8 of a stage-0 reply. Together with DVC_H it forms the identity pair
        /// that the device-specific branches test, for example 0x54/0x2b or 0x47/0x2a. It stays
        /// zero until the first such reply, so none of those branches can match before then.
        /// </summary>
        private byte DVC_L;

        /// <summary>
        /// Taken from byte 9 of a stage-0 reply. It is always tested together with DVC_L and never
        /// on its own.
        /// </summary>
        private byte DVC_H;

        /// <summary>
        /// Taken from byte 10 of a stage-0 reply. It is passed to M4Driver.GetNameDevice together
        /// with DVC_L and DVC_H when the device name string is built.
        /// </summary>
        private byte VX;

        /// <summary>
        /// Channel byte written into archive requests. It is set from ReqParam.ArrayStart when
        /// Stage is 1. OnProcessResponse increments it when it needs the same archive from a second
        /// measure system, so stages 2–4 address the next channel.
        /// </summary>
        private byte currentChanel;


        /// <summary>
        /// Adds no state of its own. Everything device-specific depends on the fields above, which
        /// start at zero.
        /// </summary>
        public M4ExtendedDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Finishes a frame that OnProcessRequest built: it copies the encoded bus address over the
        /// placeholder address byte and writes the checksum into the last bytes. Stage 0 frames
        /// carry StartSequence in front, so every offset is shifted by its length.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // Protocol.GetAddress supplies the address bytes. Their length decides how many bytes
            // after the 0x10 header are overwritten.
            var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);

            // Only stage-0 frames start with StartSequence. Every later stage's frame starts
            // directly with 0x10, and the offsets below follow that.
            if (data.EquipTask.Stage == 0)
            {
                Array.Copy(address, 0, data.RequestData, StartSequence.Length + 1, address.Length);
                // The checksum covers everything after the 0x10 header except the two reserved
                // trailing bytes. Worked example for the 34-byte stage-0 frame (20 bytes of 0xff
                // plus 14 frame bytes): the sum starts at index 21 and spans 34 − 20 − 3 = 11
                // bytes, indices 21 to 31. Indices 32 and 33 receive the checksum.
                var cs = Protocol.GetSum(ref data.RequestData, StartSequence.Length + 1, data.RequestData.Length - StartSequence.Length - 3);
                // The checksum is written right-aligned over the trailing zero bytes that
                // OnProcessRequest reserved.
                Array.Copy(cs, 0, data.RequestData, data.RequestData.Length - cs.Length, cs.Length);
            }
            else
            {
                // Without StartSequence the address lands at index 1, directly after 0x10.
                Array.Copy(address, 0, data.RequestData, 1, address.Length);
                // Worked example for a single-parameter read: 7 header bytes, 6 payload bytes and
                // 2 reserved bytes make 15 bytes. The sum then covers indices 1 to 12, which is
                // length 15 − 3 = 12, and the checksum fills indices 13 and 14.
                var cs = Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 3);
                Array.Copy(cs, 0, data.RequestData, data.RequestData.Length - cs.Length, cs.Length);
            }
        }

        /// <summary>
        /// Builds data.RequestData for the current Stage and sets data.Error to Ok, or to an error
        /// code without building anything. It is also called from OnProcessResponse whenever a
        /// reply requires a follow-up frame, so it reads Stage, ReqParam and currentChanel exactly
        /// as OnProcessResponse left them.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            var et = data.EquipTask;
            // A write with no value fails at once with BadOperationParameters and leaves
            // RequestData untouched.
            if ((et.RequestType == RequestTypeEnum.Write) && (et.ValueWrite == null))
            {
                data.Error = ErrorEnum.BadOperationParameters;
                return;
            }

            // Bytes are collected in a list because archive and write frames vary in length.
            // Length fields are patched by index once the payload is known.
            var requestData = new List<byte>();
            
            if (et.RequestType == RequestTypeEnum.Write)
            {
                // Writes are only accepted for parameters whose Format is 1. Any other format is
                // rejected before a frame is built.
                if (data.EquipTask.ReqParam.Format != 1)
                {
                    data.Error = ErrorEnum.InvalidParamBdOrParamPropInDevice;
                    return;
                }

                // Stage 0 of a write is the same identification frame that a read uses. Its reply
                // fills DVC_L, DVC_H and VX before the actual write is sent at Stage 1.
                if (data.EquipTask.Stage == 0)
                {
                    requestData.AddRange(StartSequence);
                    requestData.Add(0x10);
                    requestData.Add((byte)Equip.EquipDef.BusAddress); // Адрес
                    requestData.Add(0x90); // Control
                    // Postfix increment: the frame carries the current counter value, and the next
                    // frame gets the value after it.
                    requestData.Add(id++);
                    requestData.Add(0x00);
                    // The byte after the zero byte that follows the counter is the payload length.
                    // Here it is 5, covering 0x3f and the four zero bytes after it. The final two
                    // zero bytes are the checksum placeholder.
                    requestData.Add(0x5);
                    requestData.Add(0x00);
                    requestData.Add(0x3f);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                }
                else if (data.EquipTask.Stage >= 1)
                {
                    // Frames for Stage 1 and later have no StartSequence. Index 5 (the length
                    // byte) is left at zero here and patched once the payload is complete.
                    requestData.Add(0x10);
                    requestData.Add((byte)Equip.EquipDef.BusAddress); // Адрес
                    requestData.Add(0x90); // Control
                    requestData.Add(id++);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    // ReadCode is split little-endian into two bytes. For example, ReadCode 0x2046
                    // gives RL = 0x46 and RH = 0x20.
                    byte RL = (byte)(data.EquipTask.ReqParam.ReadCode & 0xff);
                    byte RH = (byte)((data.EquipTask.ReqParam.ReadCode & 0xff00) >> 8);
                    byte LenData = 3;

                    requestData.Add(0x77);
                    requestData.Add(0x4A);
                    requestData.Add(LenData);
                    requestData.Add((byte)data.EquipTask.ReqParam.ChannelCode);
                    requestData.Add(RL);
                    requestData.Add(RH);
                    requestData.Add(0x16);
                    // Code page 1251 is a single-byte encoding, so the character count written
                    // here equals the number of encoded bytes that follow.
                    requestData.Add((byte)et.ValueWrite.Length);
                    requestData.AddRange(Encoding.GetEncoding(1251).GetBytes(et.ValueWrite));
                    // The payload is 0x77, 0x4A, LenData, channel, RL, RH, 0x16, length byte and
                    // the text, which is 8 bytes plus the text. LenData + text length + 5 gives
                    // the same count. For a three-character value: 3 + 3 + 5 = 11 = 8 + 3.
                    requestData[5] = (byte)(LenData + et.ValueWrite.Length + 5);
                    // Two zero bytes reserve room for the checksum that OnCompleteRequestData
                    // writes.
                    requestData.Add(0x00);
                    requestData.Add(0x00); // Контрольная сумма
                }
            }
            else
            {
                // Read stage 0 is byte-for-byte the same as write stage 0: start run,
                // identification request, and the counter consumed.
                if (data.EquipTask.Stage == 0)
                {
                    requestData.AddRange(StartSequence);
                    requestData.Add(0x10);
                    requestData.Add((byte)Equip.EquipDef.BusAddress); // Адрес
                    requestData.Add(0x90); // Control
                    requestData.Add(id++);
                    requestData.Add(0x00);
                    requestData.Add(0x5);
                    requestData.Add(0x00);
                    requestData.Add(0x3f);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                }
                else if (data.EquipTask.Stage >= 1)
                {
                    requestData.Add(0x10);
                    requestData.Add((byte)Equip.EquipDef.BusAddress); // Адрес
                    requestData.Add(0x90); // Control
                    requestData.Add(id++);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    requestData.Add(0x00);
                    // Parameters 1000–1499 are read one at a time with a 0x72 request that
                    // addresses a channel and a two-byte ReadCode.
                    if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500)
                    {
                        byte RL = (byte)(data.EquipTask.ReqParam.ReadCode & 0xff);
                        byte RH = (byte)((data.EquipTask.ReqParam.ReadCode & 0xff00) >> 8);
                        byte LenData = 3;

                        requestData.Add(0x72);
                        requestData.Add(0x4A);
                        requestData.Add(LenData);
                        requestData.Add((byte)data.EquipTask.ReqParam.ChannelCode);
                        requestData.Add(RL);
                        requestData.Add(RH);
                        // The payload is 0x72, 0x4A, LenData, channel, RL and RH. That is six
                        // bytes, which is LenData (3) + 3.
                        requestData[5] = (byte)(LenData + 3); // в LenData размер поля OP+PARAM
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber >= 1500 && data.EquipTask.ReqParam.ParamNumber < 1505)
                    {
                        // The channel is taken from ArrayStart only at Stage 1. Later stages keep
                        // whatever currentChanel OnProcessResponse left, which is how the second
                        // measure system gets the next channel.
                        if (data.EquipTask.Stage == 1)
                            currentChanel = (byte)data.EquipTask.ReqParam.ArrayStart;

                        byte TFRM;
                        // The ParamNumber chooses the archive kind. ParamNumber 1504 lies inside
                        // this range but has no case, so it uses the default TFRM 0, the same as
                        // 1500.
                        switch (data.EquipTask.ReqParam.ParamNumber)
                        {
                            case 1500:
                                TFRM = 0; // час
                                break;
                            case 1501:
                                TFRM = 1; // сутки
                                // For 1501, Stages 2 and 4 request TFRM 7 instead of 1.
                                // OnProcessResponse goes through those stages to collect both
                                // buffers, for one channel or for two.
                                if (data.EquipTask.Stage == 2 || data.EquipTask.Stage == 4)
                                    TFRM = 7; // буфер интеграторов
                                break;
                            case 1502:
                                TFRM = 3; // месяц
                                break;
                            case 1503:
                                TFRM = 7; // год
                                break;
                            default:
                                TFRM = 0; // час
                                break;
                        }
                        // The requested record period comes from the task's RowKey time. The start
                        // of the interval is encoded from it to the hour.
                        var absHour = data.EquipTask.RowKey.GetTime();
                        // For the 0x54/0x2b identity, the monthly archive (1502) is requested one
                        // month earlier than the RowKey month.
                        if (DVC_H == 0x2b && DVC_L == 0x54 && data.EquipTask.ReqParam.ParamNumber==1502)
                            absHour = absHour.AddMonths(-1);
                        requestData.Add(0x61);
                        requestData.Add(0x04);
                        requestData.Add(0x05);
                        requestData.Add(0xff); // Тип дат в SD - не используется
                        requestData.Add(0xff); // Тип дат из SL - не используется
                        requestData.Add(currentChanel); // канал
                        requestData.Add(TFRM);
                        requestData.Add(0x01);
                        requestData.Add(0x49); // начало интервала
                        requestData.Add(0x08);
                        // Years are sent as an offset from 2000, so a year of 2000 + n is sent as
                        // n. Month, day and hour follow. Minutes, seconds and the last two bytes
                        // are sent as zero for these archives.
                        requestData.Add((byte)(absHour.Year - 2000));
                        requestData.Add((byte)absHour.Month);
                        requestData.Add((byte)absHour.Day);
                        requestData.Add((byte)absHour.Hour);
                        requestData.Add(0x00);
                        requestData.Add(0x00);
                        requestData.Add(0x00);
                        requestData.Add(0x00);
                        // The end of the interval is one step past the start in the archive's own
                        // unit. TFRM 1 or 7 adds a day, TFRM 3 adds a month, and the rest add an
                        // hour. For example, an hourly start at hour 10 gives an end at hour 11.
                        if (TFRM == 1 || TFRM == 7)
                            absHour = absHour.AddDays(1);
                        else if (TFRM == 3)
                            absHour = absHour.AddMonths(1);
                        else
                            absHour = absHour.AddHours(1);
                        requestData.Add(0x49); // конец интервала
                        requestData.Add(0x08);
                        requestData.Add((byte)(absHour.Year - 2000));
                        requestData.Add((byte)absHour.Month);
                        requestData.Add((byte)absHour.Day);
                        requestData.Add((byte)absHour.Hour);
                        requestData.Add(0x00);
                        requestData.Add(0x00);
                        requestData.Add(0x00);
                        requestData.Add(0x00);

                        // The payload is 8 fixed bytes plus two 10-byte date blocks, which is 28
                        // (0x1c).
                        requestData[5] = 0x1c;
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber > 1504)
                    {
                        // Interval archives (1505 upward) use the same channel rule as the
                        // periodic archives above.
                        if (data.EquipTask.Stage == 1)
                            currentChanel = (byte)data.EquipTask.ReqParam.ArrayStart;

                        byte TFRM;
                        // Codes 1505–1507 select TFRM 4, 5 or 6. Any higher ParamNumber uses TFRM
                        // 4.
                        switch (data.EquipTask.ReqParam.ParamNumber)
                        {
                            case 1505:
                                TFRM = 4; // 15мин
                                break;
                            case 1506:
                                TFRM = 5; // 30мин
                                break;
                            case 1507:
                                TFRM = 6; // 60мин
                                break;
                            default:
                                TFRM = 4; // 15мин
                                break;
                        }

                        // Unlike the periodic archives, the interval comes from the task's Range
                        // and keeps minutes and seconds, so it can span any length.
                        var absHour = data.EquipTask.Range.Start.GetTime();
                        requestData.Add(0x61);
                        requestData.Add(0x04);
                        requestData.Add(0x05);
                        requestData.Add(0xff); // Тип дат в SD - не используется
                        requestData.Add(0xff); // Тип дат из SL - не используется
                        requestData.Add(currentChanel); // канал
                        requestData.Add(TFRM); // 15мин, 30мин, 60 мин
                        // At this position periodic requests send 0x01 and interval requests send
                        // 0xff. The payload length is 28 bytes either way.
                        requestData.Add(0xff);
                        requestData.Add(0x49); // начало интервала
                        requestData.Add(0x08);
                        requestData.Add((byte)(absHour.Year - 2000));
                        requestData.Add((byte)absHour.Month);
                        requestData.Add((byte)absHour.Day);
                        requestData.Add((byte)absHour.Hour);
                        requestData.Add((byte)absHour.Minute);
                        requestData.Add((byte)absHour.Second);
                        requestData.Add(0x00);
                        requestData.Add(0x00);

                        // The end of the interval is Range.End as given. It is not derived from
                        // the start.
                        absHour = data.EquipTask.Range.End.GetTime();
                        requestData.Add(0x49); // конец интервала
                        requestData.Add(0x08);
                        requestData.Add((byte)(absHour.Year - 2000));
                        requestData.Add((byte)absHour.Month);
                        requestData.Add((byte)absHour.Day);
                        requestData.Add((byte)absHour.Hour);
                        requestData.Add((byte)absHour.Minute);
                        requestData.Add((byte)absHour.Second);
                        requestData.Add(0x00);
                        requestData.Add(0x00);

                        // The layout has the same size as the periodic archive request, so the
                        // same length value 0x1c applies.
                        requestData[5] = 0x1c;
                    }
                    // The checksum placeholder is appended for every read frame built at Stage 1
                    // or later.
                    requestData.Add(0x00);
                    requestData.Add(0x00); // Контрольная сумма
                }
            }

            // The list is copied into a new array, so OnCompleteRequestData can patch the address
            // and checksum in place by index.
            data.RequestData = new byte[requestData.Count];
            requestData.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Decodes one reply according to the task's RequestType, Stage and ParamNumber. It ends in
        /// one of three ways: it sets data.Value and data.Error; it sets only an error; or it
        /// changes Stage and calls OnProcessRequest, leaving a new RequestData for another
        /// exchange. Partial replies from multi-stage archive reads are accumulated in
        /// EquipTask.Tag as raw byte arrays.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string strTemp = "";
            // Every index below refers to the cleaned packet. Byte 3 mirrors the request counter,
            // byte 7 is the operation or status, and data starts at byte 8.
            var packet = M4DataProtocol.ClearBuffer(data.ResponseData).ToArray();
            // Status 0x21 marks a device error. Its code in byte 8 is offset by 170 into
            // ErrorEnum, so code 3 becomes (ErrorEnum)173.
            if (packet[7] == 0x21)
            {
                data.Error = (ErrorEnum)(170 + packet[8]);
                return;
            }
            
            // In parse-only mode there is no matching request in hand, so the counter check is
            // skipped.
            if (!data.EquipTask.IsParseOnly)
            {
                // Byte 3 of the request holds the counter value written by OnProcessRequest. The
                // reply must echo it in its own byte 3.
                var busAddress = data.EquipTask.RequestData[3];

                // Stage-0 requests begin with StartSequence, so the counter sits
                // StartSequence.Length bytes further along, at index 23.
                if (data.EquipTask.RequestData.Length > StartSequence.Length &&
                    StartSequence.SequenceEqual(data.EquipTask.RequestData.Take(StartSequence.Length)))
                {
                    busAddress = data.EquipTask.RequestData[3 + StartSequence.Length];
                }

                // Если адрес запроса не равен адрес в пакете она 
                // от другого прибора, завершаем операцию
                if (packet[3] != busAddress)
                {
                    data.Error = ErrorEnum.Err724_Logika_M4_MessageIdMismatch; // Ответ от другого источника
                    return;
                }
            }

            MeasureUnitInfo minfo;
            // A write takes two exchanges: identify at Stage 0, then send the value at Stage 1.
            // This branch always returns.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                // The identification reply only records the identity bytes. It then moves to Stage
                // 1 and builds the 0x77 write frame.
                if (data.EquipTask.Stage == 0)
                {
                    DVC_L = packet[8];
                    DVC_H = packet[9];
                    VX = packet[10];
                    data.EquipTask.Stage = 1;
                    OnProcessRequest(data);
                }
                else
                {
                    // Status 0x77 echoes the write operation. Any other status counts as a
                    // device-side failure.
                    if (packet[7] == 0x77)
                    {
                        // Byte 8 equal to 0x55 is a rejection, and its code in byte 10 is offset
                        // by 170 the same way as status 0x21.
                        if (packet[8] == 0x55)
                        {
                            data.Error = (ErrorEnum)(170 + packet[10]);
                        }
                        else
                        {
                            minfo = GetMeasureUnitInfo(data);
                            data.Error = ErrorEnum.Ok;
                            if (minfo != null)
                            {
                                // The written value is echoed back with the unit name, in the same
                                // tab and form-feed layout as read results.
                                data.Value = string.Format("\t{0}\t{1}\f", data.EquipTask.ValueWrite, minfo.Name);
                            }
                            else
                            {
                                data.Error = ErrorEnum.NotFoundMU;
                            }
                        }
                    }
                    else
                    {
                        data.Error = ErrorEnum.Err170; // Произошла ошибка при выполнении операция на стороне прибора
                    }
                }
                return;
            }

            // Parse-only mode builds a value from a reply without issuing further frames, and then
            // returns.
            if (data.EquipTask.IsParseOnly)
            {
                if (data.EquipTask.RowKey != null)
                {
                    // For a row-based task with a non-blank Settings.Version, Stage 0 is advanced
                    // to 1, so the archive reply below is decoded as data instead of as a header.
                    if (!Equip.EquipDef.Settings.Version.IsNullOrWhiteSpace() && data.EquipTask.Stage == 0)
                    {
                        data.EquipTask.Stage = 1;
                    }
                }

                // Format 0 treats the packet as an identification reply and refreshes the identity
                // bytes. Any other format is decoded as a single value.
                if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500)
                {
                    if (data.EquipTask.ReqParam.Format == 0)
                    {
                        DVC_L = packet[8];
                        DVC_H = packet[9];
                        VX = packet[10];

                        strTemp += "\t";
                        strTemp += M4Driver.GetNameDevice(DVC_L, DVC_H, VX);
                        // The name returned for the identity bytes is followed by byte 10 (VX)
                        // printed as a decimal number.
                        strTemp += packet[10] + "\f";
                    }
                    else
                    {
                        ParseParam(data);
                        return;
                    }
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    // For archives, Stage 0 yields only the column header row.
                    if (data.EquipTask.Stage == 0)
                    {
                        strTemp = GetFieldNameString(data);
                    }
                    else if (packet[8] == 0x49 && packet[9] == 0x00 && packet[10] == 0x30 && packet[11] == 0x00) // нет архива
                    {
                        // Any archive other than 1500 is treated as daily. Its time is truncated
                        // to midnight, while 1500 keeps the hour.
                        bool isDay = data.EquipTask.ReqParam.ParamNumber != 1500;
                        
                        var absHour = data.EquipTask.RowKey.GetTime();
                        absHour = isDay ? new DateTime(absHour.Year, absHour.Month, absHour.Day) : new DateTime(absHour.Year, absHour.Month, absHour.Day, absHour.Hour, 0, 0);
                        strTemp += $"\t{absHour.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";

                        strTemp += "\tНет данных\f";
                    }
                    else
                    {
                        // The record date is the RowKey time adjusted to the configured contract
                        // hour and day, as computed by GetContractArchiveTime.
                        var absHour = GetContractArchiveTime(data);

                        // For the 0x54/0x2b identity the date column is always written. For other
                        // devices it is written only together with a no-data result.
                        if (DVC_H == 0x2b && DVC_L == 0x54)
                        {
                            strTemp += $"\t{absHour.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";
                        }

                        // The packet is decoded against the expected date. A record stamped with
                        // another period turns into the no-data marker.
                        var sret = GetRecordString(packet, absHour, data.EquipTask.Span);
                        if (sret == "\tНет данных\f")
                        {
                            if (DVC_H != 0x2b || DVC_L != 0x54)
                            {
                                strTemp += $"\t{absHour.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";
                            }
                        }
                        strTemp += sret;
                    }
                }
                data.Value = strTemp;
                data.Error = ErrorEnum.Ok;
                return;
            }

            // For a normal read, Stage 0 is the identification reply. Stage moves to 1 before
            // anything else, so the follow-up request is built as a Stage 1 frame.
            if (data.EquipTask.Stage == 0)
            {
                data.EquipTask.Stage++;

                DVC_L = packet[8];
                DVC_H = packet[9];
                VX = packet[10];
                
                if (data.EquipTask.ReqParam.Format == 0 /* value param*/)
                {
                    // ArrayFormat 0x3f asks for the column header. Otherwise the device name is
                    // returned.
                    if (data.EquipTask.ReqParam.ArrayFormat == 0x3f)
                    {
                        strTemp = GetFieldNameString(data);
                    }
                    else
                    {
                        DVC_L = packet[8];
                        DVC_H = packet[9];
                        VX = packet[10];

                        strTemp += "\t";
                        strTemp += M4Driver.GetNameDevice(DVC_L, DVC_H, VX);
                        strTemp += packet[10] + "\f";
                    }

                    data.Value = strTemp;
                    data.Error = ErrorEnum.Ok;
                }
                else
                {
                    // Any other Format continues straight to the Stage 1 parameter or archive
                    // request.
                    OnProcessRequest(data);
                }
            }
            else
            {
                if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500)
                {
                    // Format 10 composes a date and time from two ReadCodes: the date at ReadCode
                    // and the time at ReadCode − 1. It then reads the date again to catch a day
                    // rollover. ReadCode is decremented and incremented in pairs, so it ends at
                    // its original value. TempData holds bytes 3, 4 and 5 of the first date reply
                    // plus a counter.
                    if (data.EquipTask.ReqParam.Format == 10) //"dd.mm.yyyy hh:mm:ss"
                    {
                        if (data.EquipTask.Stage == 1)
                        {
                            // First date reply: the date is stored as dd.MM.yyyy in Tag, and the
                            // switch to Stage 3 makes the next reply the time reply.
                            if (data.EquipTask.Tag == null)
                            {
                                // Day, month and year-from-2000 sit in bytes 10, 11 and 12. A byte
                                // value of 24, for example, prints as year 2024.
                                data.EquipTask.Tag = $"{packet[10]:00}.{packet[11]:00}.{packet[12] + 2000:0000}";
                                data.EquipTask.TempData.Add(packet[3]); // адрес
                                data.EquipTask.TempData.Add(packet[4]); // код функции
                                data.EquipTask.TempData.Add(packet[5]); // дата
                                data.EquipTask.TempData.Add(0); // счетчик
                                
                                // Stage 3 is used only as a marker for "the next reply is the
                                // time". The frame itself is an ordinary Stage 1 parameter read.
                                data.EquipTask.Stage = 3;
                                data.EquipTask.ReqParam.ReadCode--; // Вернуть назад код запроса
                                OnProcessRequest(data);
                                return;
                            }
                            else if (packet[5] != data.EquipTask.TempData[2]) // переход на другие сутки 
                            {

                                // Byte 5 differs from the first date reply, so the date is
                                // replaced and the time is read again. The counter in TempData is
                                // already 1, so that second time reply ends the sequence.
                                data.EquipTask.Tag = $"{packet[10]:00}.{packet[11]:00}.{packet[12] + 2000:0000}";// Установить новые сутки
                                data.EquipTask.Stage = 3;
                                data.EquipTask.ReqParam.ReadCode--; // Вернуть назад код запроса
                                OnProcessRequest(data);
                                return;
                            }
                            // The date did not change, so Tag already holds the full date and time
                            // string.
                            strTemp = (string)data.EquipTask.Tag;
                        }
                        else
                        {
                            strTemp += data.EquipTask.Tag?.ToString();
                            strTemp += " ";
                            // Time bytes are printed in reverse order, HH:mm:ss from bytes 13, 12
                            // and 11, the same layout as type 0x47 in ParseParam.
                            strTemp += $"{packet[13]:00}:{packet[12]:00}:{packet[11]:00}";
                            data.EquipTask.Tag = strTemp;

                            // After the first time reply, the counter at TempData[3] is still 0.
                            // One more date read follows to check whether the day rolled over
                            // while the time was being read.
                            if (data.EquipTask.TempData[3] == 0) // нулевое прибавление счетчика
                            {
                                data.EquipTask.Stage = 1;
                                data.EquipTask.ReqParam.ReadCode++; // Вернуть назад код запроса
                                data.EquipTask.TempData[3]++;
                                OnProcessRequest(data);
                                return;
                            }

                            // After a second time reply there is no further check. ReadCode is
                            // restored and the result is returned.
                            data.EquipTask.ReqParam.ReadCode++; // Вернуть назад код запроса
                        }
                        
                        data.Error = ErrorEnum.Ok;

                        // A missing unit turns an otherwise good read into NotFoundMU, and
                        // data.Value stays unset.
                        minfo = GetMeasureUnitInfo(data);
                        if (minfo != null)
                        {
                            data.Value = $"\t{strTemp}\t{minfo.Name}\f";
                        }
                        else
                        {
                            data.Error = ErrorEnum.NotFoundMU;
                        }
                    }
                    else
                    {
                        // Any Format other than 10 is decoded in one step by ParseParam.
                        ParseParam(data);
                    }
                    return;
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    // Byte 8 = 0x49, byte 9 = 0, byte 10 = 0x30 or 0x16, and byte 11 = 0: an empty
                    // date block followed by an empty record or name. The result is the contract
                    // date plus the no-data marker, with no further stages.
                    if (packet[8] == 0x49 && packet[9] == 0x00 && (packet[10] == 0x30 || packet[10] == 0x16) &&
                        packet[11] == 0x00)
                    {
                        var absHour = GetContractArchiveTime(data);

                        strTemp += $"\t{absHour.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";
                        strTemp += "\tНет данных\f";
                    }
                    else
                    {
                        if (data.EquipTask.Stage == 1)
                        {
                            // Daily archive on any device except 0x47/0x2a: the first buffer is
                            // kept and Stage 2 requests the TFRM 7 buffer for the same channel.
                            if (data.EquipTask.ReqParam.ParamNumber == 1501 /*"NFRM_DAY"*/
                                && (DVC_L != 0x47 || DVC_H != 0x2a)) // REALTIME SD 
                            {
                                data.EquipTask.Tag = packet;
                                data.EquipTask.Stage++;
                                OnProcessRequest(data);
                                return;
                            }
                            else if (DVC_L != 0x54 || DVC_H != 0x2c)
                            {
                                // With two or more measure systems, except on the 0x54/0x2c
                                // device, the same archive is read again for the next channel, and
                                // the two buffers are joined.
                                if (EquipTypeInfo.MeasureSystems.Count >= 2) //REALTIME SD 
                                {
                                    data.EquipTask.Tag = packet;
                                    currentChanel++;
                                    data.EquipTask.Stage++;
                                    OnProcessRequest(data);
                                    return;
                                }
                            }

                            // Single-buffer result: Tag is cleared so that only this packet
                            // reaches GetRecordString.
                            data.EquipTask.Tag = null;
                        }
                        else if (data.EquipTask.Stage == 2)
                        {
                            // On the 0x54/0x2c device the second buffer is always the last one.
                            if (DVC_L == 0x54 && DVC_H == 0x2c) //REALTIME SD 
                            {
                                data.EquipTask.Stage = 1;
                            }
                            else if (EquipTypeInfo.MeasureSystems.Count >= 2)
                            {
                                // Daily archive with two measure systems: after both buffers of
                                // the first channel, Stages 3 and 4 read the same two buffers for
                                // the next channel. Four packets are concatenated in Tag.
                                if (data.EquipTask.ReqParam.ParamNumber == 1501 /*"NFRM_DAY"*/)
                                {
                                    data.EquipTask.Tag = ((byte[])data.EquipTask.Tag).Concat(packet).ToArray();
                                    currentChanel++;
                                    data.EquipTask.Stage++;
                                    OnProcessRequest(data);
                                    return;
                                }

                                // Stage is reset to 1 whenever the sequence ends. The next row
                                // then starts from the first buffer and from ArrayStart again.
                                data.EquipTask.Stage = 1;
                            }
                            else
                            {
                                data.EquipTask.Stage = 1;
                            }

                        }
                        else
                        {
                            // Stage 3 adds its packet and moves on to Stage 4. The Stage 4 reply
                            // falls through to the reset and the final decode.
                            if (data.EquipTask.Stage == 3)
                            {
                                data.EquipTask.Tag = ((byte[])data.EquipTask.Tag).Concat(packet).ToArray();
                                data.EquipTask.Stage++;
                                OnProcessRequest(data);
                                return;
                            }
                             
                            data.EquipTask.Stage = 1;
                        }

                        // The contract-adjusted period is computed once and used both for the date
                        // column and for the period check in GetRecordString.
                        var responseDate = GetContractArchiveTime(data);
                        // The leading date column is written only for periodic archives on the
                        // 0x54/0x2b device. For interval archives the dates come from the records
                        // themselves.
                        if (DVC_H == 0x2b && DVC_L == 0x54 && data.EquipTask.ReqParam.ParamNumber <= 1504)
                        {
                            strTemp += $"\t{responseDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";
                        }

                        // Earlier buffers in Tag are prefixed to this packet. GetRecordString
                        // finds each buffer's 0x10 header to move between them, and counts blocks
                        // for the ТВ label.
                        var sret = GetRecordString(data.EquipTask.Tag != null ? ((byte[]) data.EquipTask.Tag).Concat(packet).ToArray() : packet, responseDate, data.EquipTask.Span);

                        // GetRecordString returns null when a length runs past the buffer or an
                        // unexpected tag appears. That leaves this string null, and the read is
                        // reported as Err170.
                        if (!sret.IsNullOrWhiteSpace()) 
                        {
                            if (sret == "\tНет данных\f")
                            {
                                if (DVC_H != 0x2b || DVC_L != 0x54)
                                {
                                    strTemp += $"\t{responseDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu)}\f";
                                }
                            }

                            strTemp += sret;

                            // Interval archives produce many records in one reply. Each group of
                            // three values from GetRecordString (time, ТВ label, text) becomes its
                            // own Row under the same RowKey. The label is kept only for the
                            // 0x54/0x2b device, which matches the header from GetFieldNameString.
                            if (data.EquipTask.ReqParam.ParamNumber > 1504 && sret != "\tНет данных\f")
                            {
                                var sr = ResponseData.GetValues(sret);
                                for (int i = 0; i < sr.Length; i += 3)
                                {
                                    // strTemp is reset for every row. After the loop it holds only
                                    // the last row, which becomes data.Value below.
                                    strTemp = "\t" + sr[i] + "\f";
                                    if (DVC_H == 0x2b && DVC_L == 0x54)
                                    {
                                        strTemp += "\t" + sr[i + 1] + "\f";
                                    }

                                    strTemp += "\t" + sr[i + 2] + "\f";

                                    var row = new Data.Transport.Row(data.EquipTask.RowKey) { Result = ErrorEnum.Ok, Value = strTemp };

                                    data.EquipTask.Rows.Add(row);
                                }
                                
                                // All rows have been collected in Rows, and RowComplete reports
                                // that to the caller.
                                data.EquipTask.RowComplete = true;
                            }
                        }
                        else
                        {
                            data.Error = ErrorEnum.Err170;
                            return;
                        }
                    }
                }

                // Periodic and parameter results are reported under the task's RowKey.
                data.TableKey = data.EquipTask.RowKey;

                // For interval archives the next table key is one day after Range.End.
                if (data.EquipTask.ReqParam.ParamNumber > 1504)
                    data.NextTableKey = new TableKey(data.EquipTask.Range.End.GetTime() + new TimeSpan(1, 0, 0, 0));

                data.Value = strTemp;
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Returns the reporting timestamp for the task's RowKey, shifted to the equipment's
        /// contract hour and day. Example for a monthly archive (1502) with a RowKey on day 15 at
        /// 10:45, ContractTime 9 and ContractDay 25: the result is day 25 of the same month at
        /// 09:00:00. For hourly 1500 the same RowKey gives 10:00:00 on day 15. Below 1500 the time
        /// is kept unchanged.
        /// </summary>
        private DateTime GetContractArchiveTime(ProcessResponseData data)
        {
            DateTime responseDate = data.EquipTask.RowKey.GetTime();

            int mday = responseDate.Day;
            int mmonth = responseDate.Month;
            int myear = responseDate.Year;
            int mhour = responseDate.Hour;
            int mminute = responseDate.Minute;
            int msecond = responseDate.Second;

            // These defaults apply when the setting is absent, is not an integer, or is out of
            // range: midnight and the first day.
            int contractTime = 0;
            int contractDay = 1;
            if (EquipTypeInfo != null)
            {
                // Settings are read as strings. A negative ContractTime or a ContractDay below 1
                // is ignored and the default kept.
                var iss = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractTime", data.EquipTask.Equip.EquipDef.Settings);
                if (iss != null && int.TryParse(iss, out int ss))
                {
                    if (ss >= 0) contractTime = ss;
                }

                iss = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractDay", data.EquipTask.Equip.EquipDef.Settings);
                if (iss != null && int.TryParse(iss, out ss))
                {
                    if (ss >= 1) contractDay = ss;
                }
            }

            if (contractTime < 0) contractTime = 0;
            if (contractDay < 0) contractDay = 1;

            // Every archive record is aligned to a whole hour, because minutes and seconds are
            // dropped.
            if (data.EquipTask.ReqParam.ParamNumber >= 1500)
            {
                mminute = 0;
                msecond = 0;
                if (data.EquipTask.ReqParam.ParamNumber >= 1501)
                {
                    // Daily and longer archives take the contract hour. Values above 23 leave the
                    // RowKey hour as it is.
                    if (contractTime >= 0 && contractTime <= 23) mhour = contractTime;

                    // Only the monthly archive moves the day. The upper bound of 28 keeps the day
                    // valid in every month.
                    if (data.EquipTask.ReqParam.ParamNumber == 1502 && contractDay >= 1 && contractDay <= 28) mday = contractDay;
                }
            }

            //-- Получить дату отчетного периода
            responseDate = new DateTime(myear, mmonth, mday, mhour, mminute, msecond);
            return responseDate;
        }

        /// <summary>
        /// Decodes a single-value reply into text and attaches the unit name. Byte 8 gives the
        /// value type, byte 9 the sub-type or byte length, and the value starts at byte 10.
        /// Multi-byte numbers are read with BitConverter, so they follow the host's byte order. The
        /// result is written as "\tvalue\tunit\f", or the call fails with NotFoundMU when no unit
        /// is found.
        /// </summary>
        private void ParseParam(ProcessResponseData data)
        {
            string strTemp = "";

            // The response is cleaned again here, independently of the caller, so the method also
            // works when called straight from the parse-only path.
            var packet = M4DataProtocol.ClearBuffer(data.ResponseData).ToArray();
            switch (packet[8])
            {
                case 0x49: // Date time
                    // Byte 9 sets the precision and how many of the year, month, day, hour, minute
                    // and second bytes are used. Missing parts are zero, and values from 6 to 8
                    // all stop at seconds. The DateTime is turned into text with the current
                    // culture's default format.
                    switch (packet[9])
                    {
                        case 0x01: // YEAR
                            strTemp += new DateTime(packet[10] + 2000, 1, 1, 0, 0, 0);
                            break;
                        case 0x02: // Month
                            strTemp += new DateTime(packet[10] + 2000, packet[11], 1, 0, 0, 0);
                            break;
                        case 0x03: // Day
                            strTemp += new DateTime(packet[10] + 2000, packet[11], packet[12], 0, 0, 0);
                            break;
                        case 0x04: // Hour
                            strTemp += new DateTime(packet[10] + 2000, packet[11], packet[12], packet[13], 0, 0);
                            break;
                        case 0x05: // Minute
                            strTemp += new DateTime(packet[10] + 2000, packet[11], packet[12], packet[13], packet[14], 0);
                            break;
                        case 0x06: // Second
                        case 0x07: // Milisecond
                        case 0x08:
                            strTemp += new DateTime(packet[10] + 2000, packet[11], packet[12], packet[13], packet[14], packet[15]);
                            break;
                        default:
                            strTemp += new DateTime();
                            break;
                    }
                    break;
                case 0x04: // byte array
                    // The copy happens only when the declared length fits in the packet. Otherwise
                    // the value stays empty.
                    if (10 + packet[9] <= packet.Length)
                    {
                        byte[] DATA = new byte[packet[9]];
                        Array.Copy(packet, 10, DATA, 0, packet[9]);
                        // The bytes are reversed before hex formatting, so the last received byte
                        // is printed first.
                        Array.Reverse(DATA);
                        strTemp += HexString.FromBytes(DATA, false);
                    }
                    break;
                case 0x16: // string
                    if (10 + packet[9] <= packet.Length)
                        strTemp += Encoding.GetEncoding(1251).GetString(packet, 10, packet[9]);
                    break;
                // Byte 9 gives the width of a signed integer. A width of 3 combines the first two
                // bytes with the third shifted left 16 bits: bytes 0x01, 0x02, 0x03 give 0x030201
                // = 197121.
                case 0x41: // int
                    if (packet[9] == 0x01)
                        strTemp += packet[10];
                    else if (packet[9] == 0x02)
                    {
                        int v = BitConverter.ToInt16(packet, 10);
                        // On the 0x47/0x28 device, ReadCode 0x2046 is printed in hexadecimal and
                        // not in decimal.
                        if ((DVC_L == 0x47) && (DVC_H == 0x28) && (data.EquipTask.ReqParam.ReadCode == 0x2046))
                            strTemp += v.ToString("X");
                        else
                            strTemp += v;
                    }
                    else if (packet[9] == 0x03)
                        strTemp += (BitConverter.ToUInt16(packet, 10) + (packet[12] << 16));
                    else if (packet[9] == 0x04)
                    {
                        int v = BitConverter.ToInt32(packet, 10);
                        // For ReadCodes 0x2040 and 0x2041 only the low 24 bits are kept. This
                        // drops the top byte of the four.
                        if ((data.EquipTask.ReqParam.ReadCode == 0x2040) || (data.EquipTask.ReqParam.ReadCode == 0x2041))
                            v &= 0x00ffffff;
                        // On the 0x46/0x0a device, ReadCodes 0x2044 and 0x2045 are printed in
                        // hexadecimal.
                        if ((DVC_L == 0x46) && (DVC_H == 0x0a) && ((data.EquipTask.ReqParam.ReadCode == 0x2044) || (data.EquipTask.ReqParam.ReadCode == 0x2045)))
                            strTemp += v.ToString("X");
                        else
                            strTemp += v.ToString();
                    }
                    break;
                case 0x43: // float
                    strTemp += GetStringFromFloat(BitConverter.ToSingle(packet, 10));
                    break;
                case 0x44: // time
                    // The value adds a 4-byte integer at byte 10 and a 4-byte float at byte 14.
                    // Integer 5 and float 0.25 give 5.25 before formatting.
                    double tmpl = (double)BitConverter.ToInt32(packet, 10) + (double)BitConverter.ToSingle(packet, 14);

                    strTemp += GetStringFromDouble(tmpl);
                    break;
                case 0x47: // time
                    // The time bytes run seconds, minutes, hours at bytes 11, 12 and 13, and are
                    // printed in reverse as HH:mm:ss.
                    strTemp += packet[13].ToString("00") + ":" + packet[12].ToString("00") + ":" + packet[11].ToString("00");
                    break;
                case 0x48: // date
                    // Day, month and year-from-2000 are printed as dd.MM.yyyy.
                    strTemp += packet[10].ToString("00") + "." + packet[11].ToString("00") + "." + (packet[12] + 2000).ToString("0000");
                    break;
                case 0x4B: // unsigned
                    {
                        switch (packet[9])
                        {
                            case 1:
                                strTemp += packet[10];
                                break;
                            case 2:
                                strTemp += BitConverter.ToUInt16(packet, 10);
                                break;
                            case 3:
                                {
                                    // Three-byte unsigned values are read as four bytes and masked
                                    // to the low 24 bits.
                                    var vv = BitConverter.ToUInt32(packet, 10) & 0xffffff;
                                    strTemp += vv;
                                } break;
                            case 4:
                                {
                                    strTemp += BitConverter.ToUInt32(packet, 10);
                                }
                                break;
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                {
                                    // Widths from 5 to 8 are all read as a full 8-byte UInt64
                                    // starting at byte 10.
                                    strTemp += BitConverter.ToUInt64(packet, 10);
                                }
                                break;
                            default:
                                // Any other width prints the raw bytes as hex in their received
                                // order, if they fit in the packet.
                                if (10 + packet[9] <= packet.Length)
                                    strTemp += HexString.FromBytes(packet.Skip(10).Take(packet[9]), false);
                                break;
                        }
                    }
                    break;
                default:
                    // An unknown type gives an empty value. The reply still counts as successful
                    // if a unit is found.
                    strTemp += "";
                    break;
            }

            data.Error = ErrorEnum.Ok;

            var minfo = GetMeasureUnitInfo(data);
            if (minfo != null)
            {
                data.Value = string.Format("\t{0}\t{1}\f", strTemp, minfo.Name);
            }
            else
            {
                data.Error = ErrorEnum.NotFoundMU;
            }
        }

        /// <summary>
        /// Picks a unit from equipment settings for parameters whose MeasureUnitCode is 0x24. The
        /// unit depends on the device identity pair and on ParamNumber, and each parameter is tied
        /// to its own UnitCodeN setting. The setting values "0" to "3" select a unit from
        /// MeasureUnitHelper. Everything not matched here returns null, including other unit codes,
        /// other devices and missing or unknown setting values.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            // Only code 0x24 has a settings-driven unit. Every other code returns null from this
            // override.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 0x24)
            {
                // The four identity pairs 0x92/0x29, 0x54/0x2b, 0x54/0x2c and 0x92/0x28 share the
                // same rules. ParamNumber 1001 reads UnitCode1 and 1004 reads UnitCode2.
                if (DVC_L == 0x92 && DVC_H == 0x29)
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1001)
                    {
                        // An absent setting returns null straight away, instead of running a
                        // switch on null.
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null)
                            return null;
                        // UnitCode1 "0" selects UNIX_time, and both "1" and "2" select dd_mm_yyyy.
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1004)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
                            return null;
                        // UnitCode2 "0" selects UNIX_time_Sec, "1" selects hh_mm and "2" selects
                        // hh_mm_ss.
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time_Sec];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm_ss];
                        }
                    }
                }
                else if (DVC_L == 0x54 && DVC_H == 0x2b)
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1001)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1004)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time_Sec];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm_ss];
                        }
                    }
                }
                else if (DVC_L == 0x54 && DVC_H == 0x2c)
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1001)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1004)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time_Sec];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm_ss];
                        }
                    }
                }
                else if (DVC_L == 0x92 && DVC_H == 0x28)
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1001)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1004)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null)
                            return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time_Sec];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.hh_mm_ss];
                        }
                    }
                }
                else if (DVC_L == 0x47 && DVC_H == 0x2a)
                {
                    // For this device a missing UnitCode1 returns null for every parameter,
                    // including the ones that read UnitCode2 to UnitCode8.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                    // Each parameter reads its own setting: 1015 reads UnitCode1, 1016 UnitCode2,
                    // 1011 UnitCode3, 1017 UnitCode4, 1018 UnitCode5, 1012 UnitCode6, 1013
                    // UnitCode7 and 1014 UnitCode8. In every case "0" selects Count, "1"
                    // dd_mm_yyyy, "2" UNIX_time and "3" kCal.
                    if (data.EquipTask.ReqParam.ParamNumber == 1015)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1016)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1011)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1017)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1018)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode5"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1012)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode6"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1013)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode7"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1014)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode8"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                }
                else if (DVC_L == 0x47 && DVC_H == 0x28)
                {
                    // For 0x47/0x28, parameters 1011–1014 map in order to UnitCode1–UnitCode4. The
                    // same four-way choice applies, and each parameter checks its own setting for
                    // null.
                    if (data.EquipTask.ReqParam.ParamNumber == 1011)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1012)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1013)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                    else if (data.EquipTask.ReqParam.ParamNumber == 1014)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dd_mm_yyyy];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.UNIX_time];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kCal];
                        }
                    }
                }
            }

            // Reached when no identity pair, parameter or setting value matched.
            return null;
        }

        /// <summary>
        /// Builds the header row that an archive read returns at Stage 0. Each column name is
        /// wrapped as "\tname\f", the same layout as the data rows that follow.
        /// </summary>
        private string GetFieldNameString(ProcessResponseData data)
        {
            string res = "";
            if (data.EquipTask.ReqParam.ParamNumber > 1504)
            {
                // Interval archives from the 0x54/0x2b device have an extra input column. This
                // matches the three values per row kept in OnProcessResponse.
                if (DVC_H == 0x2b && DVC_L == 0x54)
                {
                    res = "\tTime\f" + "\tВвод\f" + "\tЗначение\f";
                }
                else
                {
                    res = "\tTime\f" + "\tЗначение\f";
                }
            }
            else
            {
                // Periodic archives take their column names from the table definition for
                // ReqParam.Id. Only fields with a StoreNatural value are listed, in their defined
                // order.
                foreach (var info in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null))
                {
                    res += "\t";
                    res += info.Name;
                    res += "\f";
                }
            }
            return res;
        }

        /// <summary>
        /// Walks one or more concatenated archive replies from byte 8 onward. The input is a chain
        /// of tagged blocks: a 0x49 date-time block followed by a 0x30 record or a 0x16 name. The
        /// method returns the decoded fields as "\tvalue\f" pieces, the no-data marker when a
        /// record's period differs from ResponseDate, or null when a length runs past the buffer or
        /// an unexpected tag appears.
        /// </summary>
        private string GetRecordString(byte[] data, DateTime ResponseDate, ArchiveTimeSpan archiveTimeSpan)
        {
            string StrAns = "";

            // bflag records that some record or name has been seen. bTBV counts concatenated reply
            // blocks starting from 1. isFilled is set when a record's own date falls in a
            // different period, and is cleared again by a matching 0x48 date field.
            int cur = 8;
            bool bflag = false;
            int bTBV = 1;
            bool isFilled = false;
            // Each pass must begin with a 0x49 date-time tag. The post-increment leaves cur on the
            // byte that acts both as the precision and as the length of the date block.
            while (data[cur++] == 0x49)
            {
                DateTime fWDTime;
                DateTime RespDate;
                // The same byte sets precision and length: 0x04 means four bytes (year, month,
                // day, hour). RespDate is ResponseDate truncated to that precision, so the two
                // dates can be compared.
                switch (data[cur])
                {
                    case 0x01:
                        fWDTime = new DateTime(data[cur + 1] + 2000, 1, 1, 0, 0, 0);
                        RespDate = new DateTime(ResponseDate.Year, 1, 1, 0, 0, 0);
                        break;
                    case 0x02: // Month
                        fWDTime = new DateTime(data[cur + 1] + 2000, data[cur + 2], 1, 0, 0, 0);
                        RespDate = new DateTime(ResponseDate.Year, ResponseDate.Month, 1, 0, 0, 0);
                        break;
                    case 0x03: // Day
                        fWDTime = new DateTime(data[cur + 1] + 2000, data[cur + 2], data[cur + 3], 0, 0, 0);
                        RespDate = new DateTime(ResponseDate.Year, ResponseDate.Month, ResponseDate.Day, 0, 0, 0);
                        break;
                    case 0x04: // Hour
                        fWDTime = new DateTime(data[cur + 1] + 2000, data[cur + 2], data[cur + 3], data[cur + 4], 0, 0);
                        RespDate = new DateTime(ResponseDate.Year, ResponseDate.Month, ResponseDate.Day, ResponseDate.Hour, 0, 0);
                        break;
                    case 0x05: // Minute
                        fWDTime = new DateTime(data[cur + 1] + 2000, data[cur + 2], data[cur + 3], data[cur + 4], data[cur + 5], 0);
                        RespDate = new DateTime(ResponseDate.Year, ResponseDate.Month, ResponseDate.Day, ResponseDate.Hour, ResponseDate.Minute, 0);
                        break;
                    case 0x06: // Second
                    case 0x07: // Milisecond
                    case 0x08:
                        fWDTime = new DateTime(data[cur + 1] + 2000, data[cur + 2], data[cur + 3], data[cur + 4], data[cur + 5], data[cur + 6]);
                        RespDate = new DateTime(ResponseDate.Year, ResponseDate.Month, ResponseDate.Day, ResponseDate.Hour, ResponseDate.Minute, ResponseDate.Second);
                        break;
                    default:
                        fWDTime = new DateTime();
                        RespDate = new DateTime();
                        break;
                }

                // Skips the date block. The length byte plus its content puts cur on the tag that
                // follows, so a 0x04 block moves cur forward by five.
                cur += data[cur];
                cur++;
                // Tag 0x30 starts a record whose length follows. A zero length marks the end of
                // one reply block.
                if (data[cur] == 0x30)
                {
                    cur++;
                    int tsize = data[cur++];// размер строчки архива
                    if (tsize != 0)
                    {
                        // проверить корректность отчетного периода
                        var archiveTime = new ArchiveTimeStamp(archiveTimeSpan, fWDTime);
                        // A record stamped with a different archive period than the requested one
                        // is flagged as no data. A later matching 0x48 field can clear the flag.
                        if (ArchiveTimeStamp.GetDifferenceAbs(new ArchiveTimeStamp(archiveTimeSpan, RespDate), archiveTime) != 0)
                        {
                            isFilled = true;// нет данных за отчетный период
                        }

                        bflag = true;
                        // Lengths above 0x80 use a long form. The low seven bits give the number
                        // of following length bytes, read big-endian: 0x82 0x01 0x2C gives 0x012C
                        // = 300.
                        if (tsize > 0x80)
                        {
                            int tt = tsize & 0x7f;
                            tsize = 0;
                            while (true)
                            {
                                tsize += data[cur++];
                                tt--;
                                if (tt == 0)
                                    break;
                                tsize <<= 8;
                            }
                        }
                        byte uHour = 0, uMinute = 0, uSecond = 0;
                        // Each field costs a format byte, a size byte and size data bytes, all
                        // subtracted from tsize. The loop ends when tsize reaches exactly zero.
                        while (tsize != 0)
                        {
                            // читаем формат и размер
                            if (cur + 2 > data.Length)
                                return null; // Ошибка запроса
                            // Each field has a format byte and a size byte. Both are checked
                            // against the buffer end before the value is read.
                            int format = data[cur++];
                            tsize--;
                            int size = data[cur++];
                            tsize--;
                            if (cur + size > data.Length)
                                return null; // Ошибка запроса

                            switch (format)
                            {
                                // These formats are skipped without output, but their bytes are
                                // still stepped over.
                                case 0x42:
                                case 0x45:
                                case 0x46:
                                case 0x49:
                                case 0x4a:
                                    break;

                                case 0x16:
                                    StrAns += "\t" + Encoding.GetEncoding(1251).GetString(data, cur, size) + "\f";
                                    break;
                                case 0x41:
                                    // Signed integers follow the same width rules as ParseParam.
                                    // Any size other than 3 or 4 is read as two bytes.
                                    if (size == 3)
                                        StrAns += "\t" + (BitConverter.ToUInt16(data, cur) + (data[cur + 2] << 16)) + "\f";
                                    else if (size == 4)
                                        StrAns += "\t" + BitConverter.ToInt32(data, cur) + "\f";
                                    else
                                        StrAns += "\t" + BitConverter.ToInt16(data, cur) + "\f";
                                    break;
                                case 0x43:
                                    StrAns += "\t" + GetStringFromFloat(BitConverter.ToSingle(data, cur)) + "\f";
                                    break;
                                case 0x44:
                                    // An integer part plus a fractional float, read from the same
                                    // field.
                                    double tmpl = (double)BitConverter.ToInt32(data, cur) + (double)BitConverter.ToSingle(data, cur + 4);
                                    StrAns += "\t" + GetStringFromDouble(tmpl) + "\f";
                                    break;
                                // Format 0x05 writes an empty column, so the columns stay aligned.
                                case 0x05:
                                    StrAns += "\t\f";
                                    break;
                                // Unsigned values use the same width rules as ParseParam. In
                                // addition, a 16-byte value prints as hex in received order, and
                                // any other width writes nothing.
                                case 0x4B:
                                    switch (size)
                                    {
                                        case 1:
                                            StrAns += "\t" + data[cur] + "\f";
                                            break;
                                        case 2:
                                            StrAns += "\t" + BitConverter.ToUInt16(data, cur) + "\f";
                                            break;
                                        case 3:
                                            {
                                                var vv = BitConverter.ToUInt32(data, cur) & 0xffffff;
                                                StrAns += "\t" + vv + "\f";
                                            }
                                            break;
                                        case 4:
                                            {
                                                StrAns += "\t" + BitConverter.ToUInt32(data, cur) + "\f";
                                            }
                                            break;
                                        case 5:
                                        case 6:
                                        case 7:
                                        case 8:
                                            {
                                                StrAns += "\t" + BitConverter.ToUInt64(data, cur) + "\f";
                                            }
                                            break;
                                        case 16:
                                            {
                                                byte[] DATA2 = new byte[16];
                                                Array.Copy(data, cur, DATA2, 0, 16);
                                                StrAns += "\t" + HexString.FromBytes(DATA2, false) + "\f";
                                            }
                                            break;
                                        default:
                                            break;
                                    }

                                    break;
                                // The time field writes no output. It stores seconds, minutes and
                                // hours for the 0x48 date field that follows.
                                case 0x47:
                                    uSecond = data[cur + 1];
                                    uMinute = data[cur + 2];
                                    uHour = data[cur + 3];
                                    break;
                                case 0x48:
                                    // The date field combines day, month and year-from-2000 with
                                    // the most recent time field into one timestamp.
                                    if (bTBV == 1)
                                    {
                                        // In the first reply block this timestamp becomes a column
                                        // and is checked against ResponseDate. A different period
                                        // ends the whole decode with the no-data marker.
                                        DateTime sdt = new DateTime(data[cur + 2] + 2000, data[cur + 1], data[cur], uHour, uMinute, uSecond);

                                        var val = sdt.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu);

                                        StrAns += "\t" + val + "\f";

                                        // проверить корректность отчетного периода
                                        if (ArchiveTimeStamp.GetDifferenceAbs(new ArchiveTimeStamp(archiveTimeSpan, ResponseDate), new ArchiveTimeStamp(archiveTimeSpan, sdt)) != 0)
                                        {
                                            return "\tНет данных\f";
                                        }
                                        else
                                        {
                                            isFilled = false;
                                        }
                                    }
                                    else
                                    {
                                        // In later blocks a date always clears the no-data flag.
                                        // It is printed only on the three listed identity pairs.
                                        isFilled = false;

                                        if ((DVC_L == 0x92 && DVC_H == 0x29)
                                            || (DVC_L == 0x92 && DVC_H == 0x28)
                                            || (DVC_L == 0x47 && DVC_H == 0x28)) //"UNIX_time" - для временных архивов
                                        {
                                            StrAns += "\t" + new DateTime(data[cur + 2] + 2000, data[cur + 1], data[cur], uHour, uMinute, uSecond).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\f";
                                        }
                                    }

                                    break;
                                default:
                                    break;
                            }

                            // The cursor moves past the value whether or not the format produced
                            // any output.
                            cur += size;
                            tsize -= size;
                        }
                    }
                    else
                    {
                        // An empty record before any data means the archive has nothing for this
                        // period.
                        if (tsize == 0 && !bflag)
                        {
                            return "\tНет данных\f";
                        }
                        cur += 2;
                        // Moves to the next concatenated reply by finding its header: 0x10 at
                        // offset 0, 0x90 at offset 2 and 0x00 at offset 4, which is the frame
                        // layout OnProcessRequest writes.
                        while ((cur + 4 < data.Length) && !((data[cur] == 0x10) && (data[cur + 2] == 0x90) && (data[cur + 4] == 0x00)))
                        {
                            cur++;
                        }
                        // Eight bytes past the header is where the first tag sits, the same offset
                        // cur starts from.
                        cur += 8;
                        // Counting blocks gives each following name its ТВ number.
                        bTBV++;
                        if (cur >= data.Length)
                            break;

                        continue;
                    }
                    if (cur >= data.Length)
                        break;
                    continue;
                }

                // Tag 0x16 carries a name string. Interval archives emit the block date, a ТВ
                // label and the name, which are the three values OnProcessResponse groups into a
                // row.
                if (data[cur] == 0x16)
                {
                    cur++;
                    int namesz = data[cur++];
                    // An empty name ends the walk if something was already read. As the first item
                    // it means no data.
                    if (namesz == 0)
                    {
                        if (bflag)
                        {
                            break;
                        }
                        return "\tНет данных\f";
                    }
                    if (cur + namesz > data.Length)
                        return null; // Ошибка запроса
                    bflag = true;
                    StrAns += "\t" + fWDTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + "\f";
                    StrAns += "\tТВ" + bTBV + "\f";
                    StrAns += "\t" + Encoding.GetEncoding(1251).GetString(data, cur, namesz) + "\f";
                    cur += namesz;
                    if (cur >= data.Length)
                        break;
                    continue;
                }
                // Any tag other than 0x30 or 0x16 after a date block fails the decode.
                return null; // Ошибка запроса
            }

            // A period mismatch that no later date field cleared turns the whole result into the
            // no-data marker.
            if (isFilled)
                return "\tНет данных\f";
            else return StrAns;
        }

        // Метод вызывается перед установкой параметров порта.
        // Производные классы, которые должны работать на 
        // определёных условиях параметра порта переопределяют 
        // данный метод.
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            // Only the M4ModbusP and M4ModbusS equipment codes change the stop bits. Every other
            // setting is left as the base configured it.
            switch (EquipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.M4ModbusP:
                case EquipTypeCodeEnum.M4ModbusS:
                    portProperties.StopBits = System.IO.Ports.StopBits.One;    // Поправки по указнию с.224 АЖШХ.424319.001-33 34 Руководство по эксплуатации
                    break;
            }
            // Modem connections get RTS enabled, in addition to any stop-bit change.
            switch (Equip.GroupConnectionDef.Type)
            {
                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.ModemDialUp:
                    portProperties.RtsEnable = true;
                    break;
            }
        }

        // Метод вызывается перед отправкой буфера в драйвер порта.
        // Данный метод должен содержать реакцию драйвера порта на 
        // буфер.
        protected override int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
        {
            // Returns the length unchanged, so the full buffer is sent as given.
            return len;
        }

        //4 Вызывается после отправки первой части буфера в драйвер порта (актуально для большо буфера, который дробиться).
        protected override int OnAfterSendingPartBuffer(TsSerialProperties portProperties, int len)
        {
            // Passes the sent length through unchanged.
            return len;
        }

        // 5 Вызывается после отправки всего буфера в драйвер порта.
        protected override void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
        {
            // For modem connections the stream is flushed once the whole buffer is sent. Direct
            // connections are left as they are.
            switch (Equip.GroupConnectionDef.Type)
            {
                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.ModemDialUp:
                    portProperties.FlushStream();
                    break;
            }
        }

        /// <summary>
        /// Twenty 0xff bytes placed in front of every stage-0 frame only. Its Length sets the
        /// offsets used in OnCompleteRequestData, and the prefix is compared in OnProcessResponse
        /// to tell stage-0 requests apart. It is one static array shared by every instance.
        /// </summary>
        public static byte[] StartSequence = {
            0xff, 0xff, 0xff, 0xff, 0xff,
            0xff, 0xff, 0xff, 0xff, 0xff,
            0xff, 0xff, 0xff, 0xff, 0xff,
            0xff, 0xff, 0xff, 0xff, 0xff,
        };
    }
}
