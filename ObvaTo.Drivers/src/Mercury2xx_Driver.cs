/*
 * Drives a meter through staged request/response exchanges. OnProcessRequest builds each command
 * frame, OnCompleteRequestData patches the bus address and checksum into it, and OnProcessResponse
 * parses the reply. After parsing, OnProcessResponse either emits a row of tab/form-feed delimited
 * fields or advances EquipTask.Stage and calls OnProcessRequest to build the next command. Stage 0
 * sends the first six password characters; later stages depend on ReqParam.Format: formats 3 and 4
 * read single parameters by ReadCode, formats 5 and 8 read interval archive records, 6 reads day
 * archives and 7 month archives. State that must survive between round trips (decoded meter time,
 * per-tariff byte blocks, current tariff, archive address and offset, month array text) lives in a
 * Mercury2xxData object in EquipTask.Tag, which the day and month paths drop once a row is
 * complete. Settings UnitCode3 to UnitCode10 and UsingTransformationRatio choose tariff counts,
 * archive kind and scaling factors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Services;
using static ObvaTo.VspGlobal;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Prefix=0
    /// Suffix=1
    /// 
    /// BaudRate=19200,9600 
    /// 
    /// UnitCode3=0 - Кол-во тарифов
    /// UnitCode4=1 - Разрешение отрицательных значений получ./отдан.
    /// UnitCode5=2 - Глубина в часах
    /// UnitCode6=0 - Коэфф. транс. по току: 1:5
    /// UnitCode7=0 - Коэфф. транс. по напряжению: 1:2
    /// UnitCode8=1 - Архивы: 0- индив.,1-энергия
    /// UnitCode9=1 - Увелич. в (до 100) коэффициентов: Ктт,Ктн
    /// UnitCode10=1 - Увелич. в (до 10) раз: коэффициент трансформации: по току, по напряжению
    /// </summary>
    public class Mercury2xx_Driver : Driver
    {
        /// <summary>
        /// Passes both arguments to the base Driver; the class declares no fields, so all per-task
        /// state is kept in EquipTask.Tag.
        /// </summary>
        public Mercury2xx_Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) :
            base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Runs on a finished frame. A nonzero StuffRequest.Before writes the bus address over the
        /// start of the frame, and a nonzero StuffRequest.After writes a checksum over its end. The
        /// address is written first because the checksum range includes it.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] _buffer = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(_buffer, 0, data.RequestData, 0, _buffer.Length);
            }

            if (Protocol.StuffRequest.After > 0)
            {
                // GetSum is handed the frame from index 0 up to, but not including, its trailing
                // StuffRequest.After bytes.
                byte[] _buffer = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                // The checksum is placed right-aligned over the final _buffer.Length bytes; a
                // frame built successfully by OnProcessRequest ends with two zero bytes reserved
                // for this.
                Array.Copy(_buffer, 0, data.RequestData, data.RequestData.Length - _buffer.Length, _buffer.Length);
            }
        }

        /// <summary>
        /// Builds the command for the current EquipTask.Stage into data.RequestData as a leading
        /// zero byte, a command body and two trailing zero bytes. Stage 0 is the password command
        /// for every format; from stage 1 on, the body comes from the builder for ReqParam.Format.
        /// OnProcessResponse calls back here after changing Stage, tariff or offset, so every
        /// follow-up command of a multi-step read is produced here too. A builder error is stored
        /// in data.Error and RequestData is left as it was.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            EquipTask childTask = data.EquipTask;
            // Write tasks are rejected before any frame is built.
            if (childTask.RequestType == RequestTypeEnum.FromWriteBuffer)
            {
                data.Error = ErrorEnum.Mercury2xx_NotImplemented;
                return;
            }

            List<byte> request = new List<byte>();
            // Placeholder at index 0; OnCompleteRequestData may overwrite it with the bus address.
            request.Add(0);
            // The stage 0 frame is 0, 0x01, 0x01, six password bytes and the two trailing zeros,
            // eleven bytes in all.
            if (data.EquipTask.Stage == 0)
            {
                request.Add(0x01);  //level password
                request.Add(0x01);  //level password
                // Exactly the first six characters of EquipDef.Password are sent. A digit becomes
                // its numeric value, so '7' is sent as byte 7, while any other character is sent
                // as its own character code cut to a byte, so 'A' goes out as 0x41.
                for (int i = 0; i <= 5; i++)
                {
                    char chr = data.EquipTask.Equip.EquipDef.Password[i];
                    if (chr >= '0' && chr <= '9')
                    {
                        request.Add((byte)(data.EquipTask.Equip.EquipDef.Password[i] - '0'));
                    }
                    else
                    {
                        request.Add((byte)data.EquipTask.Equip.EquipDef.Password[i]);
                    }
                }
            }
            else
            {
                // A format not listed here adds no body, so its frame is just the leading byte and
                // the two trailing zeros.
                switch (childTask.ReqParam.Format)
                {
                    case 3:
                        {
                            ErrorEnum error = FillRequestFormat3(request, data);
                            if (error != ErrorEnum.Ok)
                            {
                                data.Error = error;
                                return;
                            }
                            break;
                        }
                    case 4:
                        {
                            ErrorEnum error = FillRequestFormat4(request, data);
                            if (error != ErrorEnum.Ok)
                            {
                                data.Error = error;
                                return;
                            }
                            break;
                        }
                    // Formats 5 and 8 share one builder, which branches on Format only where the
                    // archive address is assembled.
                    case 5:
                    case 8:
                        {
                            ErrorEnum error = FillIntrevalArchiveRequest(request, data);
                            if (error != ErrorEnum.Ok)
                            {
                                data.Error = error;
                                return;
                            }
                            break;
                        }
                    case 6:
                        {
                            ErrorEnum error = FillDayArchiveRequest(request, data);
                            if (error != ErrorEnum.Ok)
                            {
                                data.Error = error;
                                return;
                            }
                            break;
                        }
                    case 7:
                        {
                            ErrorEnum error = FillMounthArchiveRequest(request, data);
                            if (error != ErrorEnum.Ok)
                            {
                                data.Error = error;
                                return;
                            }
                            break;
                        }
                }
            }

            request.Add(0x00);  //lenght=0
            request.Add(0x00); //param=0

            // Копируем буфер во внешний массив
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            // Ok is set only here, so an error returned by a builder above is never overwritten.
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Parses one reply and decides what comes next. A finished archive row sets data.Value,
        /// TableKey and Error at the end; formats 3 and 4 set Value and Error and return early. A
        /// reply that needs another command updates the tag or Stage, calls OnProcessRequest and
        /// returns without setting Value. Each field is written as a tab, the text and a form feed.
        /// A missing record gives a "no data" row holding only the requested time. When RowKey is
        /// null, the archive formats return the column header line from GetFieldNameString instead
        /// of data.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = "";
            // The tag carries every value needed across round trips of one task. It is created on
            // first use here and in the request builders.
            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new Mercury2xxData();
            Mercury2xxData tag = ((Mercury2xxData)data.EquipTask.Tag);

            // Stage 0 is the reply to the password command. For archive rows (RowKey set), the
            // tariff and archive settings are checked here, before any archive command is sent.
            if (data.EquipTask.Stage == 0)
            {
                if (data.EquipTask.RowKey != null)
                {
                    int unitCode5;
                    // UnitCode3 picks the tariff loop: "0" reads five tariff blocks (tarif 0 to 4)
                    // and "1" reads two (0 and 1). No other value is accepted.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] != "0" && data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] != "1")
                    {
                        data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                        return;
                    }
                    // UnitCode4 decides later whether all-ones counters print as zero, so only "0"
                    // or "1" is allowed.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] != "0" && data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] != "1")
                    {
                        data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                        return;
                    }
                    // Interval archives also need UnitCode5 to parse as an integer from 0 to 5.
                    if (data.EquipTask.ReqParam.Format == 5 || data.EquipTask.ReqParam.Format == 8)
                    {
                        if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode5"], out unitCode5))
                        {
                            if (unitCode5 < 0 || unitCode5 > 5)
                            {
                                data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                                return;
                            }
                        }
                        else
                        {
                            data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                            return;
                        }
                    }
                    // Each archive row starts its tariff loop at tariff 0.
                    tag.tarif = 0;
                    // A month row can skip stages 1 and 2 when the tag already holds both the
                    // meter date and the programmed-array date. If AllowMonthRequest accepts the
                    // requested month, the next command is the stage 3 tariff read.
                    if (data.EquipTask.ReqParam.Format == 7)
                    {
                        if (!tag.date.IsNullOrDefaultValue() && !tag.ProgArrayMinMonthTime.IsNullOrDefaultValue())
                        {
                            if (!AllowMonthRequest(data))
                                value = String.Format("\t{0}\f\tНет данных\f", data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                            else
                            {
                                data.EquipTask.Stage = 3;
                                OnProcessRequest(data);
                                return;
                            }
                        }
                        else
                        {
                            // Without those two dates, the month read starts at stage 1, which
                            // fetches either the meter clock or the energy record.
                            data.EquipTask.Stage = 1;
                            OnProcessRequest(data);
                            return;
                        }
                    }
                }

                // A good password reply is exactly four bytes, with the low nibble of byte 1 at
                // zero; a status of 0x80 passes and 0x05 fails. Only then does the task move to
                // stage 1.
                if ((data.ResponseData[1] & 0x0F) == 0 && data.ResponseData.Count() == 4)
                {
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }

                data.Error = ErrorEnum.Mercury2xx_ResponseError;
                return;
            }

            // From here each Format has its own stage machine. A Stage number below names the
            // reply to the command built at that stage.
            switch (data.EquipTask.ReqParam.Format)
            {
                case 3:
                case 4:
                    {
                        // The outer case already limits Format to 3 or 4, so this inner switch
                        // only picks the unpacker.
                        switch (data.EquipTask.ReqParam.Format)
                        {
                            case 3: value = UnpackAnswerFormat3(data); break;
                            case 4: value = UnpackAnswerFormat4(data); break;
                            default:
                                data.Error = ErrorEnum.GroundScanLengthResponse;
                                return;
                        }

                        MeasureUnitInfo measure = GetMeasureUnitInfo(data);
                        // An empty unpack result stores a single empty field. A value is paired
                        // with its measure unit name, and a value whose unit lookup gives null
                        // ends in a setup mismatch.
                        if (StringHelper.IsNullOrWhiteSpace(value))
                            data.Value = "\t\f";
                        else if (measure != null)
                            data.Value = String.Format("\t{0}\t{1}\f", value, measure.Name);
                        else
                        {
                            data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                            return;
                        }
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                case 5:
                case 8:
                    {
                        // Interval records are matched against the requested row time, or against
                        // the current clock when there is no RowKey.
                        DateTime presenttime = DateTime.Now;
                        if (data.EquipTask.RowKey != null)
                            presenttime = data.EquipTask.RowKey.GetTime();

                        switch (data.EquipTask.Stage) //0.Дата и время начала архива, 1.Чтение интервала архивирования, 2.Интервальный архив
                        {
                            // Stage 1 is the reply to 0x08, 0x13, which gives the time and archive
                            // address of the latest record; without a RowKey only the header is
                            // returned.
                            case 1:
                                {
                                    if (data.EquipTask.RowKey == null)
                                    {
                                        value = GetFieldNameString(data);
                                        break;
                                    }
                                    else
                                    {
                                        // With a RowKey the reply must be 12 bytes; bytes 1 to 9
                                        // are kept in tag.buffer[0..8] for the stage 2 address
                                        // calculation.
                                        if (data.EquipTask.RowKey != null && data.ResponseData.Length != 12)
                                        {
                                            data.Error = ErrorEnum.GroundScanLengthResponse;
                                            return;
                                        }


                                        // Layout kept in the tag: [0] and [1] are raw archive
                                        // address bytes and [2] is raw. Then, BCD-decoded: [3]
                                        // hour, [4] minute, [5] day, [6] month, [7] year past
                                        // 2000. [8] is the raw interval length in minutes.
                                        for (int i = 0; i <= 8; i++)
                                        {
                                            if (i >= 3 && i <= 7)
                                                tag.buffer[i] = Get10x(data.ResponseData[i + 1]);
                                            else
                                                tag.buffer[i] = data.ResponseData[i + 1];
                                        }

                                        // An all-zero time stops the read with an error. Get10x
                                        // maps invalid BCD to zero, so a time made of bad nibbles
                                        // also ends here.
                                        if (tag.buffer[3] + tag.buffer[4] + tag.buffer[5] + tag.buffer[6] + tag.buffer[7] == 0)
                                        {
                                            data.Error = ErrorEnum.GroundScanLengthResponse;
                                            return;
                                        }

                                        // Only intervals of 15, 30, 45 or 60 minutes pass. Stage 2
                                        // divides by this value, so zero must never get through.
                                        if (tag.buffer[8] != 15 && tag.buffer[8] != 30 && tag.buffer[8] != 45 && tag.buffer[8] != 60)
                                        {
                                            data.Error = ErrorEnum.GroundScanLengthResponse;
                                            return;
                                        }

                                        DateTime meterTime;
                                        try
                                        {
                                            // An impossible calendar value, such as month 13,
                                            // throws here and yields a "no data" row instead of an
                                            // error.
                                            meterTime = new DateTime(tag.buffer[7] + 2000, tag.buffer[6], tag.buffer[5], tag.buffer[3], tag.buffer[4], 0);
                                        }
                                        catch
                                        {
                                            value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                            break;
                                        }

                                        // A requested time after the latest record has no record
                                        // yet. Otherwise the task moves to stage 2, which reads
                                        // the record at a computed address.
                                        if (presenttime > meterTime)
                                        {
                                            value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                            break;
                                        }
                                        else
                                        {
                                            data.EquipTask.Stage++;
                                            OnProcessRequest(data);
                                            return;
                                        }
                                    }
                                }
                            case 2:
                                {
                                    // Scratch copy of one record; only indexes 0 to 15 are filled.
                                    byte[] buffer = new byte[34];

                                    // A record reply must be 18 bytes; any other length gives a
                                    // "no data" row rather than an error.
                                    if (data.ResponseData.Length != 18)
                                    {
                                        value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        break;
                                    }

                                    // Record layout: [0] status. Then, BCD-decoded: [1] hour, [2]
                                    // minute, [3] day, [4] month, [5] year past 2000. [6] is the
                                    // interval in minutes, followed by four two-byte counters at
                                    // [7..8], [9..10], [11..12] and [13..14].
                                    for (int i = 0; i <= 15; i++)
                                    {
                                        if (i >= 1 && i <= 5)
                                            buffer[i] = Get10x(data.ResponseData[i + 1]);
                                        else
                                            buffer[i] = data.ResponseData[i + 1];
                                    }
                                    // A record whose interval differs from the one read at stage 1
                                    // is not used.
                                    if (tag.buffer[8] != buffer[6])
                                    {
                                        value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        break;
                                    }

                                    DateTime meterTime;
                                    try
                                    {
                                        meterTime = new DateTime(buffer[5] + 2000, buffer[4], buffer[3], buffer[1], buffer[2], 0);
                                    }
                                    catch
                                    {
                                        value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        break;
                                    }
                                    TimeSpan interval = new TimeSpan(0, 0, buffer[6], 0);

                                    // A record stamped meterTime covers the interval that ends at
                                    // it, so it matches when end < requested time <= meterTime.
                                    // With a 30-minute interval, a record at 12:30 matches
                                    // requests after 12:00 up to and including 12:30.
                                    DateTime end = meterTime - interval;
                                    if (presenttime > meterTime || presenttime <= end)
                                    {
                                        // On the first miss, the distance between the requested
                                        // time and the record found becomes tag.Offset, and stage
                                        // 2 is requested again. tag.jump limits this correction to
                                        // one try per tag.
                                        if (!tag.jump)
                                        {
                                            tag.jump = true;
                                            TimeSpan span = data.EquipTask.RowKey.GetTime() - meterTime;

                                            // Example: requested 12:00, record found at 12:30,
                                            // interval 30 give a span of -30 minutes and Offset
                                            // -1. FillIntrevalArchiveRequest subtracts Offset from
                                            // its step count, so the retry reads one record
                                            // further back.
                                            tag.Offset = ((int)span.TotalMinutes) / buffer[6];
                                            OnProcessRequest(data);
                                            return;
                                        }
                                        value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        break;
                                    }

                                    // A matched record yields the time, the interval, the status
                                    // field or fields, and the four counters, each as its own
                                    // field.
                                    value = String.Format("\t{0}\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));

                                    value += String.Format("\t{0}\f", buffer[6]);
                                    // Format 5 shows the low four status bits. Format 8 shows the
                                    // low five bits plus bits 5-6 plus one, so a status of 0x45
                                    // gives 5 and 3.
                                    if (data.EquipTask.ReqParam.Format == 5)
                                        value += String.Format("\t{0}\f", (buffer[0] & 0x0F));
                                    else
                                    {
                                        value += String.Format("\t{0}\f", (buffer[0] & 0x1F));
                                        value += String.Format("\t{0}\f", ((buffer[0] >> 5) & 0x03) + 1);
                                    }


                                    // Counters are little-endian: bytes 0x10, 0x27 give 0x2710 =
                                    // 10000. An A+ or R+ value of 0xFFFF always prints as 0.
                                    if (buffer[7] == 0xFF && buffer[8] == 0xFF) //A+
                                        value += String.Format("\t0\f");
                                    else
                                        value += String.Format("\t{0}\f", (buffer[7] + (buffer[8] << 8)));

                                    // For A- and R-, the 0xFFFF-to-zero rule applies only when
                                    // UnitCode4 is "1"; with "0", the raw 65535 is printed.
                                    if (buffer[9] == 0xFF && buffer[10] == 0xFF &&
                                        data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == "1") //A-
                                        value += String.Format("\t0\f");
                                    else
                                        value += String.Format("\t{0}\f", (buffer[9] + (buffer[10] << 8)));

                                    if (buffer[11] == 0xFF && buffer[12] == 0xFF) //R+
                                        value += String.Format("\t0\f");
                                    else
                                        value += String.Format("\t{0}\f", (buffer[11] + (buffer[12] << 8)));

                                    if (buffer[13] == 0xFF && buffer[14] == 0xFF &&
                                        data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == "1") //R-
                                        value += String.Format("\t0\f");
                                    else
                                        value += String.Format("\t{0}\f", (buffer[13] + (buffer[14] << 8)));

                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                // Day archive; presenttime is the requested row time, or now for the header pass.
                case 6:
                    {
                        DateTime presenttime;
                        if (data.EquipTask.RowKey != null)
                            presenttime = data.EquipTask.RowKey.GetTime();
                        else
                            presenttime = DateTime.Now;

                        switch (data.EquipTask.Stage)   //0.Текущее время, 1.Получить данные тарифов, 2.Получить максимум за вечер
                        {
                            case 1:
                                {
                                    if (data.EquipTask.RowKey == null)
                                    {
                                        value = GetFieldNameString(data);
                                        break;
                                    }
                                    else
                                    {
                                        int unitCode8;

                                        // UnitCode8 chooses the stage 1 reply. For 0, it is the
                                        // meter clock, from the same 0x04, 0x00 command that
                                        // format 3 code 0xAB27 uses. For any other number, it is a
                                        // day energy record for the current tariff.
                                        if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode8"], out unitCode8))
                                        {
                                            if (unitCode8 == 0)
                                            {
                                                // The clock reply is 11 bytes. Its eight BCD bytes
                                                // go to tag.buffer[0..7] as second, minute, hour, an
                                                // unused byte, day, month, and year past 2000.
                                                if (data.EquipTask.RowKey != null && data.ResponseData.Length != 11)
                                                {
                                                    data.Error = ErrorEnum.GroundScanLengthResponse;
                                                    return;
                                                }


                                                for (int i = 0; i <= 7; i++)
                                                {
                                                    tag.buffer[i] = Get10x(data.ResponseData[i + 1]);
                                                }

                                                DateTime meterTime;

                                                try
                                                {
                                                    meterTime = new DateTime(tag.buffer[6] + 2000, tag.buffer[5], tag.buffer[4], tag.buffer[2], tag.buffer[1], tag.buffer[0]);
                                                }
                                                catch
                                                {
                                                    value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                                    break;
                                                }

                                                // The day archive is read only when the meter clock
                                                // shows the requested day; otherwise the row is "no
                                                // data".
                                                if ((meterTime.Year != presenttime.Year) || (meterTime.Month != presenttime.Month) || (meterTime.Day != presenttime.Day))
                                                {
                                                    value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                                    break;
                                                }
                                                else
                                                {
                                                    // Stage 2 then selects tariff blocks one by one,
                                                    // starting from tag.tarif, which stage 0 reset to 0.
                                                    data.EquipTask.Stage++;
                                                    OnProcessRequest(data);
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                // Energy-record path: each reply must be 19 bytes,
                                                // and its 16 data bytes are stored as block
                                                // tag.tarif at tag.buffer[tarif*16], so tariff 2
                                                // fills indexes 32 to 47.
                                                if (data.ResponseData.Length != 19)
                                                {
                                                    value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                                    break;
                                                }

                                                for (int i = 0; i < 16; i++)
                                                {
                                                    tag.buffer[(tag.tarif * 16) + i] = data.ResponseData[i + 1];
                                                }

                                                // The loop ends at tariff 1 when UnitCode3 is "1"
                                                // and at tariff 4 when it is "0". Until then tarif
                                                // is incremented and stage 1 is rebuilt, and
                                                // FillDayArchiveRequest puts the new tariff into the
                                                // command.
                                                if ((data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1" && tag.tarif == 1)
                                                || (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "0" && tag.tarif == 4))
                                                {
                                                    // When only two tariffs were read, blocks 2 to 4 are
                                                    // cleared, so the output still has five blocks of
                                                    // four values.
                                                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1")
                                                    {
                                                        for (int j = 2; j <= 4; j++)
                                                        {
                                                            for (int i = 0; i < 16; i++)
                                                            {
                                                                tag.buffer[(j * 16) + i] = 0;
                                                            }
                                                        }
                                                    }

                                                    value = String.Format("\t{0}\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));

                                                    UInt32 val = 0;
                                                    for (int j = 0; j <= 4; j++)
                                                    {
                                                        for (int i = 0; i < 4; i++)
                                                        {
                                                            // Each four-byte group is two little-endian 16-bit
                                                            // words, high word first: bytes 0x01, 0x00, 0x10,
                                                            // 0x27 give 65536 + 0x2710 = 75536. Five blocks of
                                                            // four groups give twenty fields after the time.
                                                            val = (uint)((tag.buffer[(j * 16) + (i * 4)] << 16) +
                                                                         (tag.buffer[(j * 16) + 1 + (i * 4)] << 24) +
                                                                         tag.buffer[(j * 16) + 2 + (i * 4)] +
                                                                         (tag.buffer[(j * 16) + 3 + (i * 4)] << 8));

                                                            value += String.Format("\t{0}\f", val);
                                                        }
                                                    }

                                                    // The row is complete: Stage is set back to 1 and
                                                    // the tag is dropped, so no tariff, date or block
                                                    // from this row carries into the next.
                                                    data.EquipTask.Stage = 1;
                                                    data.EquipTask.Tag = null;
                                                    break;
                                                }
                                                else
                                                {
                                                    tag.tarif++;
                                                    OnProcessRequest(data);
                                                    return;
                                                }
                                            }
                                        }
                                        // Reached only when UnitCode8 does not parse, because
                                        // every parsed branch above breaks or returns.
                                        data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                                        return;
                                    }
                                }
                            // Stage 2 replies hold one tariff block selected by 0x05, 0x50. It is
                            // stored 10 bytes in, at tag.buffer[tarif*16 + 10], so indexes 0 to 9
                            // keep the clock read at stage 1.
                            case 2:
                                {
                                    if (data.ResponseData.Length != 19)
                                    {
                                        value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        break;
                                    }

                                    for (int i = 0; i < 16; i++)
                                    {
                                        tag.buffer[(tag.tarif * 16) + 10 + i] = data.ResponseData[i + 1];
                                    }

                                    // After the last tariff, the stage 1 clock bytes are turned
                                    // back into meterTime; a bad value gives a "no data" row.
                                    if ((data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1" && tag.tarif == 1)
                                    || (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "0" && tag.tarif == 4))
                                    {
                                        DateTime meterTime;
                                        try
                                        {
                                            meterTime = new DateTime(tag.buffer[6] + 2000, tag.buffer[5], tag.buffer[4], tag.buffer[2], tag.buffer[1], tag.buffer[0]);
                                        }
                                        catch
                                        {
                                            value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                            break;
                                        }

                                        // Only the day part is kept in tag.date, and it becomes
                                        // the time printed on the finished row.
                                        meterTime = new DateTime(meterTime.Year, meterTime.Month, meterTime.Day, 0, 0, 0);
                                        tag.date = meterTime;

                                        // With two tariffs, blocks 2 to 4, indexes 42 to 89, are
                                        // zeroed.
                                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1")
                                        {
                                            for (int j = 2; j <= 4; j++)
                                            {
                                                for (int i = 0; i < 16; i++)
                                                {
                                                    tag.buffer[(j * 16) + 10 + i] = 0;
                                                }
                                            }
                                        }
                                        // Stage 3 reads the clock again to confirm the day did not
                                        // change while the tariff blocks were being read.
                                        data.EquipTask.Stage++;
                                        OnProcessRequest(data);
                                        return;
                                    }
                                    else
                                    {
                                        tag.tarif++;
                                        OnProcessRequest(data);
                                        return;
                                    }
                                }
                            case 3:
                                {
                                    if (data.ResponseData.Length != 11)
                                    {
                                        data.Error = ErrorEnum.GroundScanLengthResponse;
                                        return;
                                    }

                                    // The second clock read goes to tag.buffer[90..97], just past
                                    // the last tariff byte at 89, in the same order as the first.
                                    for (int i = 0; i <= 7; i++)
                                    {
                                        tag.buffer[90 + i] = Get10x(data.ResponseData[i + 1]);
                                    }

                                    // Year, month and day of both clock reads must agree, compared
                                    // at indexes 6/96, 5/95 and 4/94.
                                    if (tag.buffer[6] == tag.buffer[96] && tag.buffer[5] == tag.buffer[95] && tag.buffer[4] == tag.buffer[94])
                                    {
                                        value = String.Format("\t{0}\f", tag.date.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        UInt32 val = 0;
                                        for (int j = 0; j <= 4; j++)
                                        {
                                            for (int i = 0; i < 4; i++)
                                            {
                                                // Same word order as the energy path, read from the
                                                // +10 block positions.
                                                val = (uint)((tag.buffer[(j * 16) + 10 + (i * 4)] << 16) +
                                                             (tag.buffer[(j * 16) + 11 + (i * 4)] << 24) +
                                                             tag.buffer[(j * 16) + 12 + (i * 4)] +
                                                             (tag.buffer[(j * 16) + 13 + (i * 4)] << 8));

                                                value += String.Format("\t{0}\f", val);
                                            }
                                        }

                                        data.EquipTask.Stage = 1;
                                        data.EquipTask.Tag = null;
                                        break;
                                    }

                                    // If the day differs, the read goes back to stage 1 with the
                                    // same tag and builds a new stage 1 command.
                                    data.EquipTask.Stage = 1;
                                    OnProcessRequest(data);
                                    return;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                // Month archive; its stages are listed in the comment below.
                case 7:
                    {
                        DateTime presenttime;
                        if (data.EquipTask.RowKey != null)
                            presenttime = data.EquipTask.RowKey.GetTime();
                        else
                            presenttime = DateTime.Now;
                        //0- Опрос текущего времени счетчика,
                        //1- Запрос параметров месяца
                        //2- запрос данных для доставания нужного месяца
                        //3- Получить данные
                        switch (data.EquipTask.Stage)
                        {
                            case 1:
                                {
                                    if (data.EquipTask.RowKey == null)
                                    {
                                        value = GetFieldNameString(data);
                                        break;
                                    }
                                    else
                                    {
                                        int night;

                                        // The same UnitCode8 switch as the day archive, held here
                                        // in a variable named night.
                                        if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode8"], out night))
                                        {
                                            if (night == 0)
                                            {
                                                #region Дата и время начала архива
                                                if (data.EquipTask.RowKey != null && data.ResponseData.Length != 11)
                                                {
                                                    data.Error = ErrorEnum.GroundScanLengthResponse;
                                                    return;
                                                }


                                                for (int i = 0; i <= 7; i++)
                                                {
                                                    tag.buffer[i] = Get10x(data.ResponseData[i + 1]);
                                                }
                                                try
                                                {
                                                    // The clock reply sets tag.date to the full meter
                                                    // date and time, which AllowMonthRequest and the
                                                    // finished row both use.
                                                    tag.date = new DateTime(tag.buffer[6] + 2000, tag.buffer[5], tag.buffer[4], tag.buffer[2], tag.buffer[1], tag.buffer[0]);
                                                }
                                                catch
                                                {
                                                    value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                                    break;
                                                }
                                                // 0xFE is the array index sent at stage 2 and also
                                                // tells the stage 2 reply check to expect 123 bytes.
                                                // ArrayValues collects the reply as hex text.
                                                tag.ArrayIndex = 0xFE;
                                                tag.ArrayValues = String.Empty;
                                                #endregion
                                                data.EquipTask.Stage++;
                                                OnProcessRequest(data);
                                                return;
                                            }
                                            else
                                            {
                                                // Energy-record path, with the same tariff loop as
                                                // the day archive.
                                                if (data.ResponseData.Length != 19)
                                                {
                                                    value += String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                                    break;
                                                }

                                                for (int i = 0; i < 16; i++)
                                                {
                                                    tag.buffer[(tag.tarif * 16) + i] = data.ResponseData[i + 1];
                                                }

                                                if ((data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1" && tag.tarif == 1)
                                                || (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "0" && tag.tarif == 4))
                                                {
                                                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1")
                                                    {
                                                        for (int j = 2; j <= 4; j++)
                                                        {
                                                            for (int i = 0; i < 16; i++)
                                                            {
                                                                tag.buffer[(j * 16) + 10 + i] = 0;
                                                            }
                                                        }
                                                    }

                                                    value = String.Format("\t{0}\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));

                                                    UInt32 val = 0;
                                                    for (int j = 0; j <= 4; j++)
                                                    {
                                                        for (int i = 0; i < 4; i++)
                                                        {
                                                            val = (uint)((tag.buffer[(j * 16) + (i * 4)] << 16) +
                                                                         (tag.buffer[(j * 16) + 1 + (i * 4)] << 24) +
                                                                         tag.buffer[(j * 16) + 2 + (i * 4)] +
                                                                         (tag.buffer[(j * 16) + 3 + (i * 4)] << 8));

                                                            value += String.Format("\t{0}\f", val);
                                                        }
                                                    }

                                                    data.EquipTask.Stage = 1;
                                                    data.EquipTask.Tag = null;
                                                    break;
                                                }
                                                else
                                                {
                                                    tag.tarif++;
                                                    OnProcessRequest(data);
                                                    return;
                                                }
                                            }
                                        }
                                        data.Error = ErrorEnum.Mercury2xx_SetupMismatch;
                                        return;
                                    }
                                }
                            case 2:  //0xFE=обработка полученных индексов массива
                                {
                                    // Array replies are 123 bytes for index 0xFE and 15 bytes for
                                    // any other index. A wrong length is an error, not a "no data"
                                    // row.
                                    if (data.ResponseData.Length != ((tag.ArrayIndex != 0xFE) ? 15 : 123))
                                    {
                                        data.Error = ErrorEnum.Mercury2xx_WrongArrayLength;
                                        return;
                                    }
                                    StringBuilder temp = new StringBuilder(tag.ArrayValues);
                                    // Each byte between the leading byte and the last two is
                                    // appended as two hex characters, so a 123-byte reply adds 120
                                    // bytes, or 240 characters.
                                    for (int i = 0; i < data.ResponseData.Length - 3; i++)
                                    {
                                        IEnumerable<byte> bytes = new byte[] { data.ResponseData[i + 1] };
                                        temp.Append(HexString.FromBytes(ref bytes));
                                    }
                                    tag.ArrayValues = temp.ToString();
                                    value = tag.ArrayValues;
                                    //Обработка полученных данных

                                    if (value.Length < 240)
                                    {
                                        data.Error = ErrorEnum.Mercury2xx_WrongArrayLength;
                                        return;
                                    }

                                    // The text, at least 240 characters long, is read as ten
                                    // entries of 12 bytes (24 characters). Each entry starts with
                                    // BCD day, month and year. From entry byte 4 on, bit j*8+bt is
                                    // tested, and only bit 32 matters, which is bit 0 of entry
                                    // byte 8.
                                    DateTime? end = null;
                                    for (int i = 0; i < 10; i++)
                                    {
                                        string temp2;
                                        int day, month, year;
                                        int index = i * 24;

                                        temp2 = value.Substring(index, 2);
                                        // Each two-character slice is turned back into one byte
                                        // and BCD-decoded, so "15" gives 15 and "1A" gives 0.
                                        day = Get10x(HexString.ToBytes(ref temp2)[0]);

                                        temp2 = value.Substring(index + 2, 2);
                                        month = Get10x(HexString.ToBytes(ref temp2)[0]);

                                        temp2 = value.Substring(index + 4, 2);
                                        year = 2000 + Get10x(HexString.ToBytes(ref temp2)[0]);

                                        if (day > 0 && month > 1)
                                        {
                                            DateTime dt = new DateTime(year, month, day, 0, 0, 0);
                                            for (int j = 0; j < 7; j++)
                                            {
                                                temp2 = value.Substring(index + ((4 + j) * 2));
                                                byte code = HexString.ToBytes(ref temp2)[0];

                                                for (int bt = 0; bt < 8; bt++)
                                                {
                                                    // end becomes the latest entry date that has bit 32
                                                    // set, or stays null when no entry has it.
                                                    if (((code & (1 << bt)) > 0) && (((j * 8) + bt) == 32))
                                                    {
                                                        if (end != null)
                                                        {
                                                            if (dt > end)
                                                            {
                                                                end = dt;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            end = dt;
                                                        }
                                                       
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // That date is stored in ProgArrayMinMonthTime;
                                    // AllowMonthRequest only checks whether it is set.
                                    tag.ProgArrayMinMonthTime = end;

                                    // If the month is allowed, the tariff loop starts at 0 in
                                    // stage 3; otherwise a "no data" row is returned.
                                    if (!AllowMonthRequest(data))
                                        value = String.Format("\t{0}\f\tНет данных\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                    else
                                    {
                                        tag.tarif = 0;
                                        data.EquipTask.Stage++;
                                        OnProcessRequest(data);
                                        return;
                                    }
                                    break;
                                }
                            case 3:
                                {
                                    // Each stage 3 reply carries one tariff block for the month
                                    // chosen by the 0x05, 0x30 | month command, and it must be 19
                                    // bytes.
                                    if (data.ResponseData.Length != 19)
                                    {
                                        data.Error = ErrorEnum.GroundScanLengthResponse;
                                        return;
                                    }

                                    for (int i = 0; i < 16; i++)
                                    {
                                        tag.buffer[(tag.tarif * 16) + 10 + i] = data.ResponseData[i + 1];
                                    }

                                    if ((data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1" && tag.tarif == 1)
                                    || (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "0" && tag.tarif == 4))
                                    {
                                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == "1")
                                        {
                                            for (int j = 2; j <= 4; j++)
                                            {
                                                for (int i = 0; i < 16; i++)
                                                {
                                                    tag.buffer[(j * 16) + 10 + i] = 0;
                                                }
                                            }
                                        }

                                        // Months are compared as year*12 + month - 1, so adjacent
                                        // months differ by one even across a year boundary:
                                        // December of year Y gives Y*12+11 and January of Y+1
                                        // gives Y*12+12. The row time is the meter date when it
                                        // lies in the requested month, otherwise the requested
                                        // time.
                                        int targetYear = tag.date.Year * 12 + (tag.date.Month - 1);
                                        int requestYear = presenttime.Year * 12 + (presenttime.Month - 1);
                                        if (targetYear == requestYear)
                                            value = String.Format("\t{0}\f", tag.date.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        else
                                            value = String.Format("\t{0}\f", presenttime.ToString("dd.MM.yyyy HH:mm:ss", CultureRu));
                                        UInt32 val = 0;
                                        for (int j = 0; j <= 4; j++)
                                        {
                                            for (int i = 0; i < 4; i++)
                                            {
                                                val = (uint)((tag.buffer[(j * 16) + 10 + (i * 4)] << 16) +
                                                             (tag.buffer[(j * 16) + 11 + (i * 4)] << 24) +
                                                             tag.buffer[(j * 16) + 12 + (i * 4)] +
                                                             (tag.buffer[(j * 16) + 13 + (i * 4)] << 8));

                                                value += String.Format("\t{0}\f", val);
                                            }
                                        }

                                        // Stage is set back to 1 and the tag is dropped, as in the
                                        // day archive.
                                        data.EquipTask.Stage = 1;
                                        data.EquipTask.Tag = null;
                                    }
                                    else
                                    {
                                        tag.tarif++;
                                        OnProcessRequest(data);
                                        return;
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                        break;
                    }
                default:
                    break;
            }
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Decides whether the month of RowKey can be read, using tag.date from the stage 1 clock
        /// read and, when set, ProgArrayMinMonthTime from stage 2. RowKey must be set. If the task
        /// has no tag, one is created, and its empty date makes the answer false.
        /// </summary>
        private bool AllowMonthRequest(ProcessResponseData data)
        {
            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new Mercury2xxData();
            Mercury2xxData tag = ((Mercury2xxData)data.EquipTask.Tag);

            // Without a meter date, no month can be judged.
            if (tag.date.IsNullOrDefaultValue())
                return false;

            DateTime date = tag.date;
            int targetYear = (date.Year * 12) + (date.Month - 1);//Год+номер месяца, в котором запрошены данные, для сравнения
            int requestYear = (data.EquipTask.RowKey.GetTime().Year * 12) + (data.EquipTask.RowKey.GetTime().Month - 1);
            // A requested month later than the meter's month has no data yet.
            if (targetYear < requestYear)
                return false;

            DateTime nextMonth;//Проверка, возможно запрошен следующий месяц, а данных за него нет, поскольку месяц еще не наступил
            // The boundary is the first day of the month after the meter month, one year earlier.
            // For a December meter date that is January 1 of the same year, and for a May date in
            // year Y it is June 1 of year Y-1.
            if (date.Month == 12)
                nextMonth = new DateTime(date.Year, 1, 1, 0, 0, 0);
            else
                nextMonth = new DateTime(date.Year - 1, date.Month + 1, 1, 0, 0, 0);

            if (data.EquipTask.RowKey.GetTime() < nextMonth)
                return false;

            //Проверка попадания запрошенного времени в диапазон значений, запрограммированных для получения массива
            if (!tag.ProgArrayMinMonthTime.IsNullOrDefaultValue())
            {
                // Once the array date is known, the request must also fall on or after the first
                // day of the meter month. Together with the month check above, this leaves only
                // the meter's own month.
                DateTime monthStart = tag.date;
                monthStart = new DateTime(monthStart.Year, monthStart.Month, 1, 0, 0, 0);
                if (data.EquipTask.RowKey.GetTime() < monthStart)//запрошенное время не попадает в диапазон
                {
                    return false;
                }            
            }
            return true;
        }

        /// <summary>
        /// Builds the header line: one field per table column that has a StoreNatural setting. For
        /// the two table spans tested below, UnitCode8 splits the columns by whether their names
        /// contain "итог". With 0, the columns without it are kept; with any other number, only
        /// those with it are kept and a Time field comes first. An unparsable UnitCode8 keeps every
        /// column.
        /// </summary>
        private string GetFieldNameString(ProcessResponseData data)
        {
            string value = String.Empty;
            TableFieldInfo[] fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null).ToArray();
            if(data.EquipTask.TableInfo.Span == ArchiveTimeSpan.FromDays(0, 0, 1)
                || data.EquipTask.TableInfo.Span == ArchiveTimeSpan.FromDays(0,1,0))//Если минутник или месячный            
            {
                int night;
                if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode8"], out night))
                {
                    if (night == 0)
                    {
                        fields = fields.Where(c => !c.Name.Contains("итог")).ToArray();

                    }
                    else
                    {
                        value = "\tTime\f";
                        fields = fields.Where(c => c.Name.Contains("итог")).ToArray();

                    }
                }
            }

            foreach (TableFieldInfo field in fields)
            {
                value += String.Format("\t{0}\f", field.Name);
            }
            return value;
        }

        /// <summary>
        /// Format 4 supports only read code 0xAB1A, whose body is the single byte 0x00;
        /// UnpackAnswerFormat4 prints reply byte 1.
        /// </summary>
        private ErrorEnum FillRequestFormat4(List<byte> request, ProcessRequestData data)
        {
            if (data.EquipTask.ReqParam.ReadCode == 0xAB1A)//43802 Получить количество просмотров индикатора
            {
                request.Add(0x00);
            }
            else
                return ErrorEnum.RequestCodeIsInvalid;

            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Maps a format 3 ReadCode to a command body: a command byte, a parameter byte and, for
        /// code ranges, a third byte from the code's position in its range. Unknown codes return
        /// RequestCodeIsInvalid. Several codes share one command and differ only in how
        /// UnpackAnswerFormat3 reads the reply; for example, 0xAB20 to 0xAB24 all send 0x08, 0x12.
        /// </summary>
        private ErrorEnum FillRequestFormat3(List<byte> request, ProcessRequestData data)
        {
            int month;
            int prevmonth;

            // Current and previous month come from the PC clock, not the meter; in January,
            // prevmonth wraps to 12.
            DateTime now = DateTime.Today;
            month = now.Month;
            prevmonth = month - 1;
            if (prevmonth == 0)
                prevmonth = 12;

            int code = data.EquipTask.ReqParam.ReadCode;
            switch (code)
            {
                case 0xAB18:
                case 0xAB19:
                    request.Add(0x08);
                    request.Add(0x00);
                    break;
                case 0xAB1B:
                    request.Add(0x08);
                    request.Add(0x03);
                    break;
                case 0xAB1C:
                case 0xAB1D:
                    request.Add(0x08);
                    request.Add(0x07);
                    break;
                case 0xAB1E:
                    request.Add(0x08);
                    request.Add(0x09);
                    break;
                case 0xAB1F:
                    request.Add(0x08);
                    request.Add(0x0A);
                    break;
                case >= 0xAB20 and <= 0xAB24:
                case 0xABDF:
                case 0xABE3:
                case 0xAC84:
                    request.Add(0x08);
                    request.Add(0x12);
                    break;
                case 0xAB25:
                case 0xAB26:
                    request.Add(0x08);
                    request.Add(0x17);
                    break;
                case 0xAB27:
                case 0xAB28:
                    request.Add(0x04);
                    request.Add(0x00);
                    break;
                // Forty codes map onto indexes 0 to 9 by remainder, so 0xAB2C and 0xAB36 both send
                // 0. The unpacker then chooses which timestamp of the reply to show.
                case >= 0xAB2C and <= 0xAB53:
                    request.Add(0x04);
                    request.Add(0x01);
                    request.Add((byte)((code - 0xAB2C) % 10));
                    break;
                // Ten codes send index 0 to 9 directly; 0xAB57 sends 3.
                case >= 0xAB54 and <= 0xAB5D:
                    request.Add(0x04);
                    request.Add(0x14);
                    request.Add((byte)(code - 0xAB54));
                    break;
                // Codes 0xAB5E to 0xAB77 all use 0x08, 0x11, with a third byte made of a group
                // pattern ORed with a small index; 0xAB63 gives 0x04 | 1 = 0x05.
                case >= 0xAB5E and <= 0xAB61:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x00 | (code - 0xAB5E)));
                    break;
                case >= 0xAB62 and <= 0xAB65:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x04 | (code - 0xAB62)));
                    break;
                case >= 0xAB66 and <= 0xAB69:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x08 | (code - 0xAB66)));
                    break;
                case >= 0xAB6A and <= 0xAB6D:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x30 | (code - 0xAB6A)));
                    break;
                // These two groups subtract one less than their first code, so the index runs 1 to
                // 3: 0xAB6E gives 0x11 and 0xAB73 gives 0x23.
                case >= 0xAB6E and <= 0xAB70:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x10 | (code - 0xAB6D)));
                    break;
                case >= 0xAB71 and <= 0xAB73:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x20 | (code - 0xAB70)));
                    break;
                case 0xAB74:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add(0x40);
                    break;
                // 0xAB74 sends 0x40 alone, and 0xAB75 to 0xAB77 send 0x51 to 0x53.
                case >= 0xAB75 and <= 0xAB77:
                    request.Add(0x08);
                    request.Add(0x11);
                    request.Add((byte)(0x50 | (code - 0xAB74)));
                    break;
                // A hundred codes in five groups of twenty: the quotient by 20 picks the group
                // byte and the remainder by 5 picks tariff 0 to 4. 0xABA7 is index 47, so group
                // 0x20 and tariff 2; UnpackAnswerFormat3 then uses (47 / 5) % 4 = 1 to take the
                // second value of the reply.
                case >= 0xAB78 and <= 0xABDB:
                    {
                        byte[] groups = { 0x00, 0x10, 0x20, 0x40, 0x50 };
                        request.Add(0x05);
                        request.Add(groups[(code - 0xAB78) / 20]);
                        request.Add((byte)((code - 0xAB78) % 5));
                        break;
                    }
                case 0xABDC:
                case 0xABDD:
                    request.Add(0x08);
                    request.Add(0x02);
                    break;
                case 0xABE1:
                    request.Add(0x08);
                    request.Add(0x13);
                    break;
                // A hundred and sixty codes in eight groups of twenty, built the same way. Groups
                // three to six embed the current or previous month, so in March they are 0x33,
                // 0xB3, 0x32 and 0xB2.
                case >= 0xABE4 and <= 0xAC83:
                    {
                        int[] groups = { 0x90, 0xA0, 0x30 + month, 0xB0 + month, 0x30 + prevmonth, 0xB0 + prevmonth, 0xC0, 0xD0 };
                        request.Add(0x05);
                        request.Add((byte)groups[(code - 0xABE4) / 20]);
                        request.Add((byte)((code - 0xABE4) % 5));
                        break;
                    }
                default:
                    return ErrorEnum.RequestCodeIsInvalid;
            }

            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Builds day archive bodies. Stage 1 asks for the meter clock when UnitCode8 is 0, or for
        /// the day record of the requested date and current tariff otherwise. Stage 2 selects a
        /// tariff block after a clock read, and stage 3 reads the clock again. The date is sent as
        /// BCD day, month and year past 2000, so day 25 becomes 0x25.
        /// </summary>
        private ErrorEnum FillDayArchiveRequest(List<byte> request, ProcessRequestData data)
        {
            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new Mercury2xxData();
            Mercury2xxData tag = ((Mercury2xxData)data.EquipTask.Tag);

            switch (data.EquipTask.Stage)
            {
                case 1: //Отправить запрос
                    {
                        // The header pass without a RowKey sends 0x08, 0x03; its reply is not
                        // parsed, and GetFieldNameString supplies the header.
                        if (data.EquipTask.RowKey == null)
                        {
                            request.Add(0x08);
                            request.Add(0x03);
                        }
                        else
                        {
                            int unitCode8;

                            if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode8"], out unitCode8))
                            {
                                if (unitCode8 == 0)
                                {
                                    request.Add(0x04);
                                    request.Add(0x00);
                                }
                                else
                                {
                                    // Energy record command: 0x18, the channel code, BCD day,
                                    // month and two-digit year, then the tariff number from the
                                    // tag.
                                    request.Add(0x18);
                                    request.Add((byte)data.EquipTask.ReqParam.ChannelCode);
                                    DateTime datetime = data.EquipTask.RowKey.GetTime();
                                    request.Add(IntToBCD((uint)datetime.Day)[0]);
                                    request.Add(IntToBCD((uint)datetime.Month)[0]);
                                    request.Add(IntToBCD((uint)datetime.Year - 2000)[0]);
                                    request.Add(tag.tarif);
                                }
                            }
                            else
                                return ErrorEnum.Mercury2xx_SetupMismatch;

                        }
                        break;
                    }
                // OnProcessResponse advances tag.tarif between calls, so repeated stage 2 commands
                // walk through the tariffs.
                case 2: //Установить тариф
                    {
                        request.Add(0x05);
                        request.Add(0x50);
                        request.Add(tag.tarif);
                        break;
                    }
                case 3: //Получить данные
                    {
                        request.Add(0x04);
                        request.Add(0x00);
                        break;
                    }
                default: break;
            }
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Packs the low decimal digits of a number into bytes of two BCD nibbles, least
        /// significant byte first: 23 gives 0x23, and 1234 with bytesize 2 gives 0x34, 0x12. Digits
        /// beyond bytesize*2 are dropped, so 123 in one byte gives 0x23.
        /// </summary>
        public byte[] IntToBCD(uint numericvalue, int bytesize = 1)
        {
            byte[] res = new byte[bytesize];
            for (int i = 0; i < bytesize; i++)
            {
                res[i] = 0;
            }
            for (int i = 0; i < (bytesize * 2); i++)
            {
                uint digit = numericvalue % 10;
                // Even digit positions fill the low nibble and odd ones the high nibble of byte
                // i/2.
                res[i / 2] |= (byte)(digit << ((i % 2) * 4));
                numericvalue = numericvalue / 10;
            }
            return res;
        }

        /// <summary>
        /// Builds month archive bodies. Stage 1 has the same shape as the day builder. Stage 2
        /// reads the programmed array at tag.ArrayIndex. Stage 3 selects tariff tag.tarif for the
        /// requested month with the byte 0x30 | month, so 0x35 for May and 0x3C for December.
        /// </summary>
        private ErrorEnum FillMounthArchiveRequest(List<byte> request, ProcessRequestData data)
        {
            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new Mercury2xxData();
            Mercury2xxData tag = ((Mercury2xxData)data.EquipTask.Tag);

            switch (data.EquipTask.Stage)
            {
                case 1: //Отправить запрос
                    {
                        if (data.EquipTask.RowKey == null)
                        {
                            request.Add(0x08);
                            request.Add(0x03);
                        }
                        else
                        {
                            int unitCode8;

                            if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode8"], out unitCode8))
                            {
                                if (unitCode8 == 0)
                                {
                                    request.Add(0x04);
                                    request.Add(0x00);
                                }
                                else
                                {
                                    request.Add(0x18);
                                    request.Add((byte)data.EquipTask.ReqParam.ChannelCode);
                                    DateTime datetime = data.EquipTask.RowKey.GetTime();
                                    request.Add(IntToBCD((uint)datetime.Day)[0]);
                                    request.Add(IntToBCD((uint)datetime.Month)[0]);
                                    request.Add(IntToBCD((uint)datetime.Year - 2000)[0]);
                                    request.Add(tag.tarif);
                                }
                            }
                            else
                                return ErrorEnum.Mercury2xx_SetupMismatch;

                        }
                        break;
                    }
                case 2: //Чтение массива
                    {  
                    request.Add(0x04);
                    request.Add(0x13);
                    request.Add((byte)tag.ArrayIndex);
                    break;
                    }
                case 3: //Установить тариф
                    {
                        request.Add(0x05);
                        request.Add((byte)(0x30 | data.EquipTask.RowKey.GetTime().Month));
                        request.Add(tag.tarif);
                        break;
                    }
                default: break;
            }
            return ErrorEnum.Ok;
        }
        /// <summary>
        /// Builds interval archive bodies. Stage 1 sends 0x08, 0x13 to get the latest record and
        /// its archive address. Stage 2 turns the distance between that record and the requested
        /// time into a record count and addresses that record. It relies on the tag filled by the
        /// stage 1 reply, including a nonzero interval in tag.buffer[8].
        /// </summary>
        private ErrorEnum FillIntrevalArchiveRequest(List<byte> request, ProcessRequestData data)
        {
            Mercury2xxData tag = ((Mercury2xxData)data.EquipTask.Tag);

            int atime = 0;						//абсолютное время интервального архива
            int moffset = 0;

            switch (data.EquipTask.Stage)
            {
                case 1: //Отправить запрос
                    {
                        // The header pass sends 0x08, 0x03; its reply is replaced by the header
                        // from GetFieldNameString.
                        if (data.EquipTask.RowKey == null)
                        {
                            request.Add(0x08);
                            request.Add(0x03);
                        }
                        else
                        {
                            request.Add(0x08);
                            request.Add(0x13);
                        }
            break;
                    }
                case 2: //Запросить нужный интервал архива
                {
                    // The stored address bytes form atime. Format 5 joins them as a plain 16-bit
                    // value, and format 8 shifts them four bits further, so 0x01, 0x23 give 0x0123
                    // or 0x1230.
                    if (data.EquipTask.ReqParam.Format == 5)
                        atime = (tag.buffer[0] << 8) | (tag.buffer[1]);
                    else
                        atime = (tag.buffer[0] << 12) | (tag.buffer[1] << 4);

                    DateTime meterTime = new DateTime(tag.buffer[7] + 2000, tag.buffer[6], tag.buffer[5], tag.buffer[3], tag.buffer[4], 0);

                    // A requested time after the latest record returns an error here; the stage 1
                    // reply has already turned that case into a "no data" row.
                    if (data.EquipTask.RowKey.GetTime() > meterTime)
                        return ErrorEnum.GroundScanLengthResponse;

                    TimeSpan span = meterTime - data.EquipTask.RowKey.GetTime();

                    // moffset is the number of whole intervals back from the latest record, less
                    // tag.Offset: 60 minutes back at 30-minute intervals with Offset 0 gives 2.
                    moffset = (((int)span.TotalMinutes) / tag.buffer[8]) - tag.Offset;
                    
                    // Each record step moves the address back by 16, so atime 0x1230 with moffset
                    // 2 becomes 0x1210.
                    atime -= moffset << 4;

                    request.Add(0x06);
                    // The address goes out as bit 16 of atime moved into bit 7 and ORed with 3,
                    // then bits 15-8, then bits 7-0, then 0x0F. For 0x1210 the bytes are 0x03,
                    // 0x12, 0x10, 0x0F.
                    request.Add((byte)(((atime >> 9) & 0x80) | 3));
                    request.Add((byte)((atime >> 8) & 0xFF));
                    request.Add((byte)(atime & 0xFF));
                    request.Add(0x0F);
                    break;
                }
                default:
                    break;
            }
            return ErrorEnum.Ok;
        }

        /// <summary>
        /// Turns a format 3 reply into display text according to ReadCode. Byte 0 of the reply is
        /// skipped, and the fields are raw bytes, BCD values decoded with Get10x, hex, or bit
        /// fields. Date-times print as day.month.year hour:minute:second with 2000 added to the
        /// year. It returns null for replies it withholds and an empty string for codes without a
        /// case.
        /// </summary>
        private string UnpackAnswerFormat3(ProcessResponseData data)
        {
            string result = "";
            byte[] buffer;
            uint val;
            int tmp;
            int code = data.EquipTask.ReqParam.ReadCode;

            switch (code)
            {
                // Four raw bytes printed as two-digit decimals and joined, without BCD decoding.
                case 0xAB18:
                    result = String.Format("{0}{1}{2}{3}", data.ResponseData[1].ToString("00"), data.ResponseData[2].ToString("00"),
                                                           data.ResponseData[3].ToString("00"), data.ResponseData[4].ToString("00"));
                    break;
                case 0xAB19:
                    result = String.Format("{0}.{1}.{2}", data.ResponseData[5].ToString("00"), data.ResponseData[6].ToString("00"), data.ResponseData[7].ToString("00"));
                    break;
                case 0xAB1B:
                    result = String.Format("{0}.{1}.{2}", data.ResponseData[1].ToString("0"), data.ResponseData[2].ToString("0"), data.ResponseData[3].ToString("0"));
                    break;
                case 0xAB1C:
                    // Three BCD bytes joined with dots: bytes 1-3 for 0xAB1C and bytes 4-6 for
                    // 0xAB1D.
                    result = String.Format("{0}.{1}.{2}", Get10x(data.ResponseData[1]).ToString("00"), Get10x(data.ResponseData[2]).ToString("0"), Get10x(data.ResponseData[3]).ToString("00"));
                    break;
                case 0xAB1D:
                    result = String.Format("{0}.{1}.{2}", Get10x(data.ResponseData[4]).ToString("00"), Get10x(data.ResponseData[5]).ToString("0"), Get10x(data.ResponseData[6]).ToString("00"));
                    break;
                case 0xAB1E:
                    result = String.Format("{0}", (data.ResponseData[2] & 0x08).ToString("0"));
                    break;
                case 0xAB1F:
                    result = String.Format("{0}{1}{2}{3}{4}{5}", data.ResponseData[1].ToString("X2"), data.ResponseData[2].ToString("X2"),
                                                             data.ResponseData[3].ToString("X2"), data.ResponseData[4].ToString("X2"),
                                                             data.ResponseData[5].ToString("X2"), data.ResponseData[6].ToString("X2"));
                    break;
                // 0xAB20 to 0xAB23 decode bit fields of reply byte 1. Bits 7-6 and bits 5-4 each
                // map 0 to 3 onto 0.2, 0.5, 1.0 and 2.0; bits 3-2 map 0 and 1 onto 57.7 and 230;
                // bits 1-0 map 0, 1, 2 onto 5, 1, 10. Unmapped patterns return null. Byte 0x95
                // gives 1.0, 0.5, 230 and 1.
                case 0xAB20:
                    tmp = (data.ResponseData[1] & 0xC0) >> 6;
                    switch (tmp)
                    {
                        case 0x00: result = String.Format("0.2"); break;
                        case 0x01: result = String.Format("0.5"); break;
                        case 0x02: result = String.Format("1.0"); break;
                        case 0x03: result = String.Format("2.0"); break;
                        default: return null;
                    }
                    break;
                case 0xAB21:
                    tmp = (data.ResponseData[1] & 0x30) >> 4;
                    switch (tmp)
                    {
                        case 0x00: result = String.Format("0.2"); break;
                        case 0x01: result = String.Format("0.5"); break;
                        case 0x02: result = String.Format("1.0"); break;
                        case 0x03: result = String.Format("2.0"); break;
                        default: return null;
                    }
                    break;
                case 0xAB22:
                    tmp = (data.ResponseData[1] & 0x0C) >> 2;
                    switch (tmp)
                    {
                        case 0x00: result = String.Format("57.7"); break;
                        case 0x01: result = String.Format("230"); break;
                        default: return null;
                    }
                    break;
                case 0xAB23:
                    tmp = (data.ResponseData[1] & 0x03);
                    switch (tmp)
                    {
                        case 0x00: result = String.Format("5"); break;
                        case 0x01: result = String.Format("1"); break;
                        case 0x02: result = String.Format("10"); break;
                        default: return null;
                    }
                    break;
                // Single bits or small fields of reply byte 2: 0xAB24 takes the low nibble, 0xAB25
                // bit 0, 0xAB26 bits 3-1 plus one (1 to 8), 0xABDF bit 7 and 0xAC84 bit 5.
                case 0xAB24:
                    result = String.Format("{0}", (data.ResponseData[2] & 0x0F));
                    break;
                case 0xABDF:
                    result = String.Format("{0}", ((data.ResponseData[2] & 0x80) >> 7));
                    break;
                case 0xAC84:
                    result = String.Format("{0}", ((data.ResponseData[2] & 0x20) >> 5));
                    break;
                case 0xAB25:
                    result = String.Format("{0}", (data.ResponseData[2] & 0x01));
                    break;
                case 0xAB26:
                    result = String.Format("{0}", 1 + ((data.ResponseData[2] & 0x0E) >> 1));
                    break;
                // Eight BCD bytes: second, minute, hour, an unused byte, day, month, year.
                case 0xAB27:
                    buffer = new byte[8];
                    for (int i = 0; i <= 7; i++)
                        buffer[i] = Get10x(data.ResponseData[i + 1]);
                    result = String.Format("{0}.{1}.{2} {3}:{4}:{5}", buffer[4].ToString("00"), buffer[5].ToString("00"), (buffer[6] + 2000).ToString("0000"), buffer[2].ToString("00"), buffer[1].ToString("00"), buffer[0].ToString("00"));
                    break;
                // Prints "0" when BCD byte 8 is nonzero, and "1" when it is zero or not valid BCD.
                case 0xAB28:
                    buffer = new byte[1];
                    buffer[0] = Get10x(data.ResponseData[8]);
                    result = String.Format("{0}", ((buffer[0] > 0)?"0":"1"));
                    break;
                // Each reply holds two six-byte BCD timestamps of second, minute, hour, day,
                // month, year. Codes 0xAB2C-0xAB35 and 0xAB40-0xAB49 show the first one, and the
                // other twenty codes show the second. A zero day or month prints DateTime.MinValue
                // in the same layout.
                case >= 0xAB2C and <= 0xAB53:
                    buffer = new byte[12];
                    for (int i = 0; i <= 11; i++)
                        buffer[i] = Get10x(data.ResponseData[i + 1]);
                    if ((code >= 0xAB2C && code <= 0xAB35) || (code >= 0xAB40 && code <= 0xAB49))
                    {
                        if (buffer[3] != 0 && buffer[4] != 0)
                            result = String.Format("{0}.{1}.{2} {3}:{4}:{5}", buffer[3].ToString("00"), buffer[4].ToString("00"), (buffer[5] + 2000).ToString("0000"), buffer[2].ToString("00"), buffer[1].ToString("00"), buffer[0].ToString("00"));
                        else
                            result = String.Format("{0}", DateTime.MinValue.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        if (buffer[9] != 0 && buffer[10] != 0)
                            result = String.Format("{0}.{1}.{2} {3}:{4}:{5}", buffer[9].ToString("00"), buffer[10].ToString("00"), (buffer[11] + 2000).ToString("0000"), buffer[8].ToString("00"), buffer[7].ToString("00"), buffer[6].ToString("00"));
                        else
                            result = String.Format("{0}", DateTime.MinValue.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    break;
                // One BCD timestamp followed by six raw bytes printed as hex; a zero day or month
                // prints an all-zero placeholder instead.
                case >= 0xAB54 and <= 0xAB5D:
                    buffer = new byte[12];
                    for (int i = 0; i <= 11; i++)
                        if (i <= 5)
                            buffer[i] = Get10x(data.ResponseData[i + 1]);
                        else
                            buffer[i] = data.ResponseData[i + 1];
                    if (buffer[3] != 0 && buffer[4] != 0)
                        result = String.Format("{0}.{1}.{2} {3}:{4}:{5} {6}{7}{8}{9}{10}{11}", buffer[3].ToString("00"), buffer[4].ToString("00"), (buffer[5] + 2000).ToString("0000"), buffer[2].ToString("00"), buffer[1].ToString("00"), buffer[0].ToString("00"),
                                                                                        buffer[6].ToString("X2"), buffer[7].ToString("X2"), buffer[8].ToString("X2"), buffer[9].ToString("X2"), buffer[10].ToString("X2"), buffer[11].ToString("X2"));
                    else
                        result = String.Format("00.00.0000 00:00:00 000000000000");
                    break;
                // A 22-bit value built from the low six bits of byte 1 on top, then byte 3, then
                // byte 2, so 0x01, 0x10, 0x27 gives 75536. Codes from 0xAB6A divide it by 1000
                // without ratios; the others divide by 100 and apply both ratio groups, giving
                // 755.36 before scaling.
                case >= 0xAB5E and <= 0xAB6D:
                    val = ((uint)(data.ResponseData[1] & 0x3F) << 16) + ((uint)data.ResponseData[3] << 8) + data.ResponseData[2];
                    if (code >= 0xAB6A)
                        result = String.Format("{0}", ((Double)val / 1000).ToString("F3", System.Globalization.CultureInfo.InvariantCulture));
                    else
                        result = String.Format("{0}", GetPresentValueWithTR(data, (Double)val / 100, true, true).ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    break;
                // The same 22-bit value. Up to 0xAB70 it is divided by 100 with only the
                // UnitCode7/UnitCode10 factors, up to 0xAB73 by 1000 with only the
                // UnitCode6/UnitCode9 factors, and the rest by 100 without factors.
                case >= 0xAB6E and <= 0xAB77:
                    val = ((uint)(data.ResponseData[1] & 0x3F) << 16) + ((uint)data.ResponseData[3] << 8) + data.ResponseData[2];
                    if (code <= 0xAB70)
                        result = String.Format("{0}", GetPresentValueWithTR(data, (Double)val / 100, false, true).ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    else if (code <= 0xAB73)
                        result = String.Format("{0}", GetPresentValueWithTR(data, (Double)val / 1000, true, false).ToString("F3", System.Globalization.CultureInfo.InvariantCulture));
                    else if (code >= 0xAB75 && val == 0xFFFFFF)
                        result = String.Format("-.--");
                    else
                        result = String.Format("{0}", ((Double)val / 100).ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    break;
                // Covers both the five-group and the eight-group energy ranges from
                // FillRequestFormat3. The reply must be 19 bytes. The code's index divided by 5,
                // modulo 4, picks one of four 4-byte values, each stored as two little-endian
                // words, high word first.
                case (>= 0xAB78 and <= 0xABDB) or (>= 0xABE4 and <= 0xAC83):
                    if (data.ResponseData.Length != 19)
                        return null;
                    int first = (code <= 0xABDB) ? 0xAB78 : 0xABE4;
                    int offset = ((code - first) / 5 % 4) * 4;
                    // Example: offset 4 reads bytes 6, 5, 8, 7 from high to low, so bytes 5 to 8
                    // of 0x01, 0x00, 0x10, 0x27 give 0x00012710 = 75536, printed as 75.536 before
                    // ratios.
                    val = ((uint)data.ResponseData[offset + 2] << 24) + ((uint)data.ResponseData[offset + 1] << 16) + ((uint)data.ResponseData[offset + 4] << 8) + data.ResponseData[offset + 3];

                    // The value is withheld as null in three cases: UnitCode4 is neither "0" nor
                    // "1"; the value is all ones while UnitCode4 is "1"; or UnitCode6 or UnitCode7
                    // is not a number of at least 1.
                    if (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] != "0" && data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] != "1")
                        return null;
                    if ( val == 0xFFFFFFFF && data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == "1")
                        return null;
                    if (!ExistTRA(data))
                        return null;
                    if (!ExistTRV(data))
                        return null;

                    result = String.Format("{0}", GetPresentValueWithTR(data, (Double)val / 1000, true, true).ToString("F3", System.Globalization.CultureInfo.InvariantCulture));
                    break;
                // Big-endian 16-bit counts from the 0x08, 0x02 reply: bytes 1-2 for 0xABDC and
                // bytes 3-4 for 0xABDD.
                case 0xABDC:
                    result = String.Format("{0}", (data.ResponseData[1] << 8) + data.ResponseData[2]);
                    break;
                case 0xABDD:
                    result = String.Format("{0}", (data.ResponseData[3] << 8) + data.ResponseData[4]);
                    break;
                // Byte 9 printed as a number; zero gives null.
                case 0xABE1:
                    if (data.ResponseData[9] == 0)
                        return null;
                    result = String.Format("{0}", data.ResponseData[9]);
                    break;
                // Bit 6 of reply byte 6, printed as 0 or 1.
                case 0xABE3:
                    result = String.Format("{0}", ((data.ResponseData[6] >> 6) & 1));
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Format 4 reply: byte 1 as an unsigned decimal number.
        /// </summary>
        private string UnpackAnswerFormat4(ProcessResponseData data)
        {
            return data.ResponseData[1].ToString();
        }

        /// <summary>
        /// True only when UnitCode6 parses to an integer of at least 1. It gates both the energy
        /// readings and the UnitCode6/UnitCode9 scaling.
        /// </summary>
        private bool ExistTRA(ProcessResponseData data)
        {
            int res = 0;
            if (!Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode6"], out res))
                return false;
            if (res < 1)
                return false;
            return true;
        }

        /// <summary>
        /// The same test for UnitCode7, which gates the UnitCode7/UnitCode10 scaling.
        /// </summary>
        private bool ExistTRV(ProcessResponseData data)
        {
            int res = 0;
            if (!Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode7"], out res))
                return false;
            if (res < 1)
                return false;
            return true;
        }

        /// <summary>
        /// Scales a reading by the configured factors, only when UsingTransformationRatio is "1".
        /// useTRA multiplies by UnitCode6 and UnitCode9, and useTRV by UnitCode7 and UnitCode10,
        /// each factor only if it parses. For example, 755.36 with UnitCode6 at 5 and the other
        /// three at 1 gives 3776.8.
        /// </summary>
        private double GetPresentValueWithTR(ProcessResponseData data, double value, bool useTRA, bool useTRV)
        {
            double CurrentValue = value;

            if (data.EquipTask.Equip.EquipDef.Settings["UsingTransformationRatio"] == "1")
            {
                if (useTRA && ExistTRA(data))
                {
                    int KTT;
                    if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode6"], out KTT))
                        CurrentValue = CurrentValue * KTT;

                    int MnKTT;
                    if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode9"], out MnKTT))
                        CurrentValue = CurrentValue * MnKTT;
                }

                if (useTRV && ExistTRV(data))
                {
                    int KTN;
                    if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode7"], out KTN))
                        CurrentValue = CurrentValue * KTN;

                    int MnKTN;
                    if (Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode10"], out MnKTN))
                        CurrentValue = CurrentValue * MnKTN;
                }
            }
            return CurrentValue;
        }

        /// <summary>
        /// Decodes one packed BCD byte, so 0x47 gives 47. A nibble above 9, as in 0x4A, makes the
        /// result 0, so callers see bad BCD as zero.
        /// </summary>
        private byte Get10x(byte code)
        {
            byte hi = (byte)(code >> 4);
            byte lo = (byte)(code & 15);

            if (hi > 9 || lo > 9)
                return 0;

            return (byte)((hi * 10) + lo);
        }
    }
}
