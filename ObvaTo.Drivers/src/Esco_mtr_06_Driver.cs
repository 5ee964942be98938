/*
 * Builds fixed-length command frames for a bus-addressed meter, checks and decodes the replies,
 * and turns them into framed value and unit strings or archive rows. OnProcessRequest chooses a
 * command layout from the request format. OnProcessResponse checks the checksum, length and reply
 * code, decodes the payload and scales it by AlgorithmCode. Archive reads (format 15) keep state
 * across calls in a one-element EscoTagInfo array stored in EquipTask.Tag. That state holds the
 * record index, a retry flag, the previous raw reply and the choice between index-based and
 * date-based reads. ParseFields then cuts archive records into fields using the byte layout
 * returned by GetFields.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers.ObvaTo3;

namespace ObvaTo.Drivers
{

    /// <summary>
    /// Driver for one meter type on the Esco protocol; the rest of the polling pipeline comes from
    /// DriverStandartBaseValues.
    /// </summary>
    public class Esco_mtr_06_Driver : DriverStandartBaseValues
    {

        #region ClassConstructors

        /// <summary>
        /// Passes the equipment description and protocol straight to the base class; the
        /// constructor keeps no state of its own.
        /// </summary>
        public Esco_mtr_06_Driver(EquipTypeInfo equipTypeInfo, EscoTProtocol EscoTProtocol) :
            base(equipTypeInfo, EscoTProtocol)
        {
        }

        #endregion

        #region Other

        /// <summary>
        /// Returns the byte layout of one archive record as name, offset, byte size and decoding
        /// format; derived drivers can override it to supply another layout. ParseFields adds 4 to
        /// each offset before reading.
        /// </summary>
        protected virtual EscoField[] GetFields()
        {
            // The three channel blocks repeat every 76 bytes, e.g. Q_1 at 27, Q_2 at 27+76=103,
            // Q_3 at 103+76=179. Names must match table field names exactly, because lookups
            // compare them with ==.
            return new EscoField[]
            {
                new EscoField(10,  "tхв",        2, 1),
                new EscoField(12, "Pхв",         1, 2),
                new EscoField(13, "tнар",        2, 1),
                new EscoField(15, "Tвкл",        4, 3),
                new EscoField(27,  "Q_1",        7, 0),
                new EscoField(34,  "M1_1",       7, 5),
                new EscoField(41,  "M2_1",       7, 5),
                new EscoField(48,  "M3_1",       7, 5),
                new EscoField(55,  "V1_1",       7, 5),
                new EscoField(62,  "V2_1",       7, 5),
                new EscoField(76,  "t1_1",       2, 1),
                new EscoField(78,  "t2_1",       2, 1),
                new EscoField(80,  "P1_1",       1, 2),
                new EscoField(81,  "P2_1",       1, 2),
                new EscoField(82,  "Tн_1",       4, 3),
                new EscoField(86,  "TGmin_1",    4, 3),
                new EscoField(90,  "TGmax_1",    4, 3),
                new EscoField(94,  "Tdtmin_1",   4, 3),
                new EscoField(98,  "Tтн_1",      4, 3),
                new EscoField(102, "Ошибки_1",   1, 4),
                new EscoField(103,  "Q_2",       7, 0),
                new EscoField(110,  "M1_2",      7, 5),
                new EscoField(117,  "M2_2",      7, 5),
                new EscoField(124,  "M3_2",      7, 5),
                new EscoField(131,  "V1_2",      7, 5),
                new EscoField(138,  "V2_2",      7, 5),
                new EscoField(152,  "t1_2",      2, 1),
                new EscoField(154,  "t2_2",      2, 1),
                new EscoField(156, "P1_2",       1, 2),
                new EscoField(157, "P2_2",       1, 2),
                new EscoField(158, "Tн_2",       4, 3),
                new EscoField(162, "TGmin_2",    4, 3),
                new EscoField(166, "TGmax_2",    4, 3),
                new EscoField(170, "Tdtmin_2",   4, 3),
                new EscoField(174, "Tтн_2",      4, 3),
                new EscoField(178, "Ошибки_2",   1, 4),
                new EscoField(179,  "Q_3",       7, 0),
                new EscoField(186,  "M1_3",      7, 5),
                new EscoField(193,  "M2_3",      7, 5),
                new EscoField(200,  "M3_3",      7, 5),
                new EscoField(207,  "V1_3",      7, 5),
                new EscoField(214,  "V2_3",      7, 5),
                new EscoField(228,  "t1_3",      2, 1),
                new EscoField(230,  "t2_3",      2, 1),
                new EscoField(232, "P1_3",       1, 2),
                new EscoField(233, "P2_3",       1, 2),
                new EscoField(234, "Tн_3",       4, 3),
                new EscoField(238, "TGmin_3",    4, 3),
                new EscoField(242, "TGmax_3",    4, 3),
                new EscoField(246, "Tdtmin_3",   4, 3),
                new EscoField(250, "Tтн_3",      4, 3),
                new EscoField(254, "Ошибки_3",   1, 4)
            };
        }

        /// <summary>
        /// Immutable descriptor of one record field, read only through the static lookup helpers
        /// below, since all its properties are private.
        /// </summary>
        public class EscoField
        {
            /// <summary>
            /// Only the name is null-checked; position, size and format are stored as given with no
            /// range check.
            /// </summary>
            public EscoField(int position, string name, int size, int format)
            {
                this.name = name ?? throw new ArgumentNullException(nameof(name));
                this.position = position;
                this.size = size;
                this.format = format;
            }

            private string name { get; }
            private int position { get; }
            private int size { get; }
            private int format { get; }

            /// <summary>
            /// Returns the offset of the first field whose name matches exactly (case-sensitive),
            /// or -1 when no field matches; an empty sequence also gives -1.
            /// </summary>
            public static int GetPositionByName(IEnumerable<EscoField> fields, string name)
            {
                var result = fields.FirstOrDefault(f => f.name == name);
                return result is not null ? result.position : -1;
            }

            /// <returns>size  or -1 if not found.</returns>
            public static int GetSizeByName(IEnumerable<EscoField> fields, string name)
            {
                var result = fields.FirstOrDefault(f => f.name == name);
                return result is not null ? result.size : -1;
            }

            /// <returns>Format data. Return '-1' if not found.</returns>
            public static int GetFormatByName(IEnumerable<EscoField> fields, string name)
            {
                var result = fields.FirstOrDefault(f => f.name == name);
                return result is not null ? result.format : -1;
            }

            /// <summary>
            /// Returns the field names in table order, duplicates included.
            /// </summary>
            public static string[] GetAllNames(IEnumerable<EscoField> fields)
            {
                return fields.Select(f => f.name).ToArray();
            }
        }

        #endregion

        #region BaseClassRequestResponse

        /// <summary>
        /// Builds the request frame for the current task into data.RequestData. The frame is 0x00,
        /// the bus address, a format-specific command, and a last byte that is overwritten with the
        /// checksum. Every layout below adds 11 command bytes, so each frame is 14 bytes long. An
        /// unknown format sets ErrorUnknownReadValue and leaves RequestData unset.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // The archive state lives in EquipTask.Tag, so it is created only on the first call
            // and then reused by later requests and responses of the same task.
            if (data.EquipTask.Tag == null)
                data.EquipTask.Tag = new EscoTagInfo[1];
            var tags = (EscoTagInfo[])data.EquipTask.Tag;
            {
                if (tags[0] is null)
                {
                    tags[0] = new EscoTagInfo();
                    data.EquipTask.Tag = tags;
                }
            }

            List<byte> listBytes = new List<byte>();

            listBytes.Add(0x00);
            // The bus address is truncated to its low byte.
            listBytes.Add((byte)data.EquipTask.Equip.EquipDef.BusAddress);

            // Formats map to command layouts as follows: 1/2 send 'G' with a 16-bit read code, 3/6
            // send 'P',1,'G' with the low byte of the code, 4 and 24–28 send 'R' with a 16-bit
            // code, and 5 sends 'T','G'.
            switch (data.EquipTask.ReqParam.Format)
            {
                case 1:
                case 2:
                    listBytes.Add((byte) 'G');
                    listBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    listBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode));

                    for (var i = 0; i < 8; i++)
                    {
                        listBytes.Add(0x00);
                    }
                    break;

                // Only the low byte of ReadCode is sent here, so codes above 255 lose their high
                // byte.
                case 3:
                case 6:
                    listBytes.Add((byte)'P');
                    listBytes.Add(0x01);
                    listBytes.Add((byte)'G');
                    listBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode));

                    for (var cc = 0; cc < 7; cc++)
                    {
                        listBytes.Add(0x00);
                    }
                    break;

                case 4:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                    listBytes.Add((byte)'R');
                    listBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    listBytes.Add((byte)(data.EquipTask.ReqParam.ReadCode));

                    for (var i = 0; i < 8; i++)
                    {
                        listBytes.Add(0x00);
                    }

                    break;

                case 5:
                    listBytes.Add((byte)'T');
                    listBytes.Add((byte)'G');
                    listBytes.Add(0x00);
                    for (var i = 0; i < 8; i++)
                    {
                        listBytes.Add(0x00);
                    }
                    break;

                case 15:
                    // On the first stage of a structure read, the index read starts at
                    // RawDataOffset, which must have a value or .Value throws. The index is sent
                    // high byte first, e.g. 300 gives 0x01, 0x2C.
                    if (IsGetArchiveStructure(data) && data.EquipTask.Stage == 0)
                    {
                        listBytes.Add((byte)'A');
                        listBytes.Add(0x01);
                        tags[0].FirstRecordIndex = data.EquipTask.ReqParam.RawDataOffset.Value;
                        tags[0].CurrentRecordIndex = tags[0].FirstRecordIndex;
                        listBytes.Add((byte)(tags[0].CurrentRecordIndex >> 8));
                        listBytes.Add((byte)(tags[0].CurrentRecordIndex & 0xFF));
                        for (var k = 6; k < 13; k++)
                        {
                            listBytes.Add(0x00);
                        }
                    }
                    else if (tags[0].NeedRetry())
                    {

                        // In a date-based read the command carries the archive type (hour 0, day
                        // 1, month 2) followed by the row time in BCD. Other span types also send
                        // 0x00.
                        if (tags[0].readArchiveByDateTime)
                        {
                            listBytes.Add((byte)'A');
                            listBytes.Add(0x04);
                            var typeArchiveStr = ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span);
                            byte typeArchive = 0;
                            switch (typeArchiveStr)
                            {
                                case ArchiveTypeEnum.Hour:
                                    typeArchive = 0x00;
                                    break;
                                case ArchiveTypeEnum.Day:
                                    typeArchive = 0x01;
                                    break;
                                case ArchiveTypeEnum.Month:
                                    typeArchive = 0x02;
                                    break;
                            }

                            listBytes.Add(typeArchive);

                            // ReSharper disable once PossibleInvalidOperationException
                            var dtArchive = data.EquipTask.RowKey.GetTime();
                            // The year is sent as two digits, e.g. 2023 becomes 23 and is encoded
                            // as 0x23; years from 1900 to 1999 subtract 1900.
                            var year = dtArchive.Year;
                            if (year >= 1900 && year <= 1999) year -= 1900;
                            if (year > 1999) year -= 2000;
                            listBytes.Add(ConvIntToBCDEC(year));
                            listBytes.Add(ConvIntToBCDEC(dtArchive.Month));
                            listBytes.Add(ConvIntToBCDEC(dtArchive.Day));
                            listBytes.Add(ConvIntToBCDEC(dtArchive.Hour));
                            listBytes.Add(ConvIntToBCDEC(dtArchive.Minute));
                            for (var i = 10; i < 13; i++)
                            {
                                listBytes.Add(0x00);
                            }
                        }
                        else
                        {
                            // In an index-based retry the record index is incremented before it is
                            // encoded, so each retry asks for the record after the previous one.
                            listBytes.Add((byte)'A');
                            listBytes.Add(0x01);
                            tags[0].CurrentRecordIndex++;
                            listBytes.Add((byte)(tags[0].CurrentRecordIndex >> 8));
                            listBytes.Add((byte)(tags[0].CurrentRecordIndex & 0xFF));
                            for (var k = 6; k < 13; k++)
                            {
                                listBytes.Add(0x00);
                            }
                        }
                    }
                    else
                    {
                        // When no retry is pending, the request falls back to the same 'T','G'
                        // command as format 5.
                        listBytes.Add((byte)'T');
                        listBytes.Add((byte)'G');
                        listBytes.Add(0x00);
                        for (var i = 0; i < 8; i++)
                        {
                            listBytes.Add(0x00);
                        }
                    }
                    break;

                default:
                    data.Error = ErrorEnum.ErrorUnknownReadValue;
                    return;
            }


            // Reserves the last byte; the sum written over it covers every byte before it.
            listBytes.Add(0x00);
            data.RequestData = new byte[listBytes.Count];
            listBytes.CopyTo(data.RequestData);
            // GetSum is asked to cover Length-1 bytes, and its result is copied over the tail of
            // the frame, so the checksum ends the request.
            var bytSum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 1);
            Array.Copy(bytSum, 0, data.RequestData, data.RequestData.Length - bytSum.Length, bytSum.Length);

            // Stores the array back so the updated record indices reach the response handler.
            data.EquipTask.Tag = tags;

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Checks the reply checksum, length and reply code for the request format, then decodes
        /// the payload. Format 15 returns archive data directly. The other formats are scaled by
        /// AlgorithmCode and then framed with the measure unit. Any failed check sets
        /// ExceptionIncorrectData and leaves Value unset.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Assumes OnProcessRequest has already put an EscoTagInfo array into Tag; otherwise
            // the cast or the index fails.
            var tags = (EscoTagInfo[])data.EquipTask.Tag;
            {
                if (tags[0] is null)
                {
                    tags[0] = new EscoTagInfo();
                    data.EquipTask.Tag = tags;
                }
            }

            var strReturn = string.Empty;

            var bytTemp = new byte[300];
            var sendStr = "";
            var iTempReverse = 0;

            var arrByte = data.ResponseData.ToArray();
            var count = arrByte.Length;
            // count is capped at 300 bytes for the checksum loop, while bytTemp still refers to
            // the whole reply array.
            if (count > 300) count = 300;
            bytTemp = arrByte;

            // The checksum is the byte sum of all bytes except the last, wrapping modulo 256. For
            // example, bytes 0xF0 and 0x20 sum to 0x10.
            byte sum = 0;
            for (var i = 0; i < count - 1; i++)
            {
                sum += bytTemp[i];
            }

            if (bytTemp[count - 1] != sum)
            {
                data.Error = ErrorEnum.ExceptionIncorrectData;
                return;
            }

            // Every non-archive reply must be exactly 14 bytes. Byte 2 must be the reply code for
            // the request: 0xC7 for formats 1/2, 0xD0 for 3/6, 0xD2 for 4 and 24–28, and 0xD4 for
            // 5.
            switch (data.EquipTask.ReqParam.Format)
            {
                case 1:
                case 2:
                    if (count != 14 || bytTemp[2] != 0xC7)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    if (data.EquipTask.ReqParam.Format == 1)
                    {
                        // ConvFP reverses bytes 5–8 in place and reads them as a little-endian
                        // float, so the meter's big-endian float is decoded.
                        sendStr = Sp3DriverHelper.Format(ConvFP(bytTemp, 5));
                    }
                    else
                    {
                        sendStr = bytTemp[5].ToString();
                    }
                    break;

                // Turns seven bytes starting at offset 6 into a hex digit string, e.g. 0x12 0x34
                // gives "1234", which AlgorithmCode later scales as a decimal number.
                case 3:
                    if (count != 14 || bytTemp[2] != 0xD0)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    sendStr = GetBCD(bytTemp, 6, 7);
                    break;

                case 4:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    // Read code 0 returns text: up to 8 bytes from offset 5 in code page 1251, cut
                    // at the first zero byte.
                    if (data.EquipTask.ReqParam.ReadCode == 0)
                    {
                        sendStr = StringHelper.StringFromBytes(1251, bytTemp.Skip(5).Take(8).TakeWhile(c => c != 0).ToArray(), 0);
                    }
                    else
                    {
                        sendStr = bytTemp[5].ToString();
                    }
                    break;

                // Formats 24 and 25 differ only in BCD length: 7 bytes (14 digits) or 4 bytes (8
                // digits) from offset 5.
                case 24:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    sendStr = GetBCD(bytTemp, 5, 7);
                    break;

                case 25:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    sendStr = GetBCD(bytTemp, 5, 4);
                    break;

                case 26:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    // Unsigned 16-bit big-endian value, e.g. 0x01 0x2C gives 300.
                    iTempReverse = bytTemp[5] << 8 | bytTemp[6];
                    sendStr = iTempReverse.ToString();
                    break;

                // Reinterprets byte 5 as signed, e.g. 0xF6 gives -10.
                case 27:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    sendStr = ((sbyte)bytTemp[5]).ToString();
                    break;

                // ChannelCode is used here as the maximum text length in bytes, still cut at the
                // first zero.
                case 28:
                    if (count != 14 || bytTemp[2] != 0xD2)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    sendStr = StringHelper.StringFromBytes(1251, bytTemp.Skip(5).Take(data.EquipTask.ReqParam.ChannelCode).TakeWhile(c => c != 0).ToArray(), 0);
                    break;

                case 5:
                    if (count != 14 || bytTemp[2] != 0xD4)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    // The clock reply holds seconds, minutes and hours at bytes 5–7 and day, month
                    // and two-digit year at bytes 9–11, all BCD; the result is dd.MM.yyyy HH:mm:ss
                    // with the year offset by 2000.
                    sendStr = ConvBCDECtoInt(bytTemp[9]).ToString("D2") + ".";
                    sendStr += ConvBCDECtoInt(bytTemp[10]).ToString("D2") + ".";
                    sendStr += (ConvBCDECtoInt(bytTemp[11]) + 2000).ToString("D4") + " ";
                    sendStr += ConvBCDECtoInt(bytTemp[7]).ToString("D2") + ":";
                    sendStr += ConvBCDECtoInt(bytTemp[6]).ToString("D2") + ":";
                    sendStr += ConvBCDECtoInt(bytTemp[5]).ToString("D2");

                    break;

                case 6:
                    if (count != 14 || bytTemp[2] != 0xD0)
                    {
                        data.Error = ErrorEnum.ExceptionIncorrectData;
                        return;
                    }

                    // Here the date is year, month, day at bytes 5–7 and hour, minute at 8–9; the
                    // seconds are always written as 00.
                    sendStr = ConvBCDECtoInt(bytTemp[7]).ToString("D2") + ".";
                    sendStr += ConvBCDECtoInt(bytTemp[6]).ToString("D2") + ".";
                    sendStr += (ConvBCDECtoInt(bytTemp[5]) + 2000).ToString("D4") + " ";
                    sendStr += ConvBCDECtoInt(bytTemp[8]).ToString("D2") + ":";
                    sendStr += ConvBCDECtoInt(bytTemp[9]).ToString("D2") + ":";
                    sendStr += "00";
                    break;

                case 15:

                    // A structure reply returns the field names as header frames and decides the
                    // read mode from the "UnitCode1" setting. A value of 1 selects index reads, an
                    // unparsable value selects date reads, and any other number leaves the mode
                    // unchanged. It then arms a retry so archive reads follow.
                    if (IsGetArchiveStructure(data))
                    {
                        strReturn = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false).ToList());

                        if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode1"], out int unitCode1))
                        {
                            if (unitCode1 == 1) tags[0].readArchiveByDateTime = false;
                        }
                        else
                        {
                            tags[0].readArchiveByDateTime = true;
                        }

                        // Keeps the raw reply so later steps can read the date from its first
                        // bytes.
                        tags[0].PreviousRecord = bytTemp;
                        tags[0].needRetry = true;
                        data.EquipTask.Tag = tags;
                    }
                    else
                    {
                        // Archive replies skip the AlgorithmCode scaling and unit framing below
                        // and return framed rows directly.
                        strReturn = DriverHelper.SetFramesAndJoin(GetParsedArchive(data).ToList());
                    }

                    data.Value = strReturn;
                    data.Error = ErrorEnum.Ok;
                    data.TableKey = data.EquipTask.RowKey;
                    return;
            }

            // Divides the decoded decimal string by a fixed power. For example, BCD
            // "00001234567890" with code 1 gives 1234567890 / 1e9 = 1.23456789.
            switch (data.EquipTask.ReqParam.AlgorithmCode)
            {
                case 1:
                    sendStr = GetDivDouble(sendStr, 1000000000.0);
                    break;
                case 2:
                    sendStr = GetDivDouble(sendStr, 1000000.0);
                    break;
                case 3:
                    sendStr = GetDivDouble(sendStr, 100.0);
                    break;
                case 4:
                    sendStr = GetDivDouble(sendStr, 256.0);
                    break;
                case 5:
                    sendStr = GetDivDouble(sendStr, 10.0);
                    break;
                default:
                    break;
            }

            // A parameter without a known measure unit is rejected even after a successful decode.
            var unit = GetMeasureUnitInfo(data);
            if (unit is null)
            {
                data.Error = ErrorEnum.ErrorUnknownMeasureUnit;
                return;
            }

            strReturn = DriverHelper.SetFrames($"{ConvertDataValueToStrValue(sendStr, true)}\t{MeasureUnitHelper.MeasureUnitToString(unit)}");

            // An error other than Unknown or Ok that is already set on data at this point stops
            // the value from being published.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            data.Value = strReturn;

            data.Error = ErrorEnum.Ok;
            data.TableKey = data.EquipTask.RowKey;
        }

        /// <summary>
        /// Handles one archive reply. While the tag still wants a retry, it stores the reply and
        /// builds the next request into the same data object, returning no rows. Otherwise it
        /// returns the stored record for the task's timestamp, or no-data rows aligned to the
        /// contract start when no record is stored for it.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> archive = new List<string>();

            var tags = (EscoTagInfo[]) data.EquipTask.Tag;

            // ResponseAnswer updates the tag from this reply, which decides whether another
            // request is needed.
            tags[0].ResponseAnswer(data);

            if (tags[0].NeedRetry())
            {
                tags[0].PreviousRecord = data.ResponseData;
                data.EquipTask.Tag = tags;
                // ProcessResponseData is passed as the request data, so the next frame is written
                // into this same object's RequestData.
                OnProcessRequest(data);
                return archive;
            }

            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return archive;
            }

            var taskTimeStamp = data.EquipTask.TimeStampRow; // Timestamp который пришел

            // In date mode the retry flag is set again, so the next task row sends a new date
            // request.
            if (tags[0].readArchiveByDateTime) tags[0].needRetry = true;

            data.EquipTask.Tag = tags;

            // The stored record's first item is its archive time and its second the raw bytes. The
            // row starts with that time in dd.MM.yyyy HH:mm:ss and uses it as the table key.
            if (tags[0].ArchiveResponsesDictionary.ContainsKey(taskTimeStamp))
            {
                if (tags[0].ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out var parsedResponse))
                {
                    var archiveTime = parsedResponse.Item1.Value;
                    archive.Add(archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    archive.AddRange(ParseArchive(data, taskTimeStamp));
                    data.TableKey = new TableKey(archiveTime);
                }
            }
            else
            {
                // Archive vne kontrakta
                var tableContractTime = data.EquipTask.TableContractTime;
                var span = data.EquipTask.Span;
                // Without a stored record, the task time is moved to its contract-start timestamp
                // and back, so the no-data row gets a key aligned to the archive span.
                var taskContractTimeStamp = tableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(span, data.EquipTask.RowKey.GetTime()));
                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(taskContractTimeStamp));
                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(taskContractTimeStamp));
            }

            return archive;
        }

        /// <summary>
        /// Returns the field strings of the record stored for the timestamp. A missing record, or
        /// one of two bytes or fewer, yields a single empty string instead of one entry per field.
        /// </summary>
        protected IEnumerable<string> ParseArchive(ProcessResponseData data, ArchiveTimeStamp taskTimeStamp)
        {
            List<string> archive = new List<string>();

            if (((EscoTagInfo[])data.EquipTask.Tag)[0].ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out var record))
            {
                if (record.Item2.Length > 2)
                {
                    var bytes = new byte[record.Item2.Length];
                    Array.Copy(record.Item2, bytes, record.Item2.Length);
                    // Only table fields with a StoreNatural setting are decoded; their order sets
                    // the order of the output strings.
                    var tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.StoreNatural is not null).ToList();
                    archive.AddRange(ParseFields(data, bytes, tableFields));
                }
                else
                {
                    archive.Add(string.Empty);
                }
            }
            else
            {
                archive.Add(string.Empty);
            }

            return archive;
        }

        /// <summary>
        /// Decodes each table field from the record by name via the GetFields layout, giving one
        /// string per field except Time. Fields unknown to the layout produce the converted null
        /// value. The format code alone decides how many bytes are read; the size column only
        /// confirms that the field exists.
        /// </summary>
        private List<string> ParseFields(ProcessResponseData data, byte[] record, IEnumerable<TableFieldInfo> tableFields)
        {
            List<string> archive = new List<string>();

            object? value;
            var allFields = GetFields();

            foreach (var field in tableFields)
            {
                if (field.StoreNatural is null || field.Name.Equals("Time")) continue;
                value = null;

                var position = EscoField.GetPositionByName(allFields, field.Name);
                var size = EscoField.GetSizeByName(allFields, field.Name);
                if (position == -1 || size == -1)
                {
                    archive.Add(ConvertDataValueToStrValue(value, true));
                    continue;
                }

                // The layout offsets are relative to the data after 4 leading bytes of the record,
                // e.g. Q_1 at 27 is read from index 31.
                position += 4;
                var format = EscoField.GetFormatByName(allFields, field.Name);

                var strTemp = "";
                int intTemp;

                // Format 0 reads 14 BCD digits divided by 1e9, and format 5 reads the same divided
                // by 1e6. Format 1 reads a 16-bit big-endian value over 256, e.g. 0x14 0x80 gives
                // 5248/256 = 20.5. Format 2 reads one byte over 100, e.g. 150 gives 1.5. Format 3
                // reads 8 BCD digits over 100, e.g. 00 12 34 56 gives 1234.56. Format 4 reads the
                // raw byte.
                switch (format)
                {
                    case 0:
                        strTemp = GetBCD(record, position, 7);
                        strTemp = GetDivDouble(strTemp, 1000000000.0);
                        break;
                    case 1:
                        intTemp = record[position];
                        intTemp = intTemp * 256 + record[position + 1];
                        strTemp = Sp3DriverHelper.Format(intTemp / 256.0f);
                        break;
                    case 2:
                        intTemp = record[position];
                        strTemp = Sp3DriverHelper.Format(intTemp / 100.0f);
                        break;
                    case 3:
                        strTemp = GetBCD(record, position, 4);
                        strTemp = GetDivDouble(strTemp, 100.0);
                        break;
                    case 4:
                        intTemp = record[position];
                        strTemp = intTemp.ToString();
                        break;
                    case 5:
                        strTemp = GetBCD(record, position, 7);
                        strTemp = GetDivDouble(strTemp, 1000000.0);
                        break;
                }

                // An unlisted format code adds an empty string, which keeps the output aligned
                // with tableFields.
                archive.Add(strTemp);
            }

            return archive;
        }

        #region CreateRequestRespond


        /// <summary>
        /// Removes a length prefix from an archive reply. If the reply starts with 0xC0, or with
        /// 0x01 and is long enough, byte 1 is the payload length, e.g. [0x01, 0x03, a, b, c] gives
        /// a, b, c. Otherwise byte 0 is the length and the payload follows it.
        /// </summary>
        internal byte[] GetClearedArchiveData(ProcessResponseData data)
        {
            if ((data.ResponseData[0] == 0x01 && data.ResponseData.Length >= data.ResponseData[1] + 1) || data.ResponseData[0] == 0xC0)
            {
                return data.ResponseData
                    .Skip(2)
                    .Take(data.ResponseData[1])
                    .ToArray();
            }

            return data.ResponseData
                .Skip(1)
                .Take(data.ResponseData[0])
                .ToArray();
        }

        /// <summary>
        /// Reads a BCD date from the first four bytes of the stored previous reply: day, month,
        /// hour, two-digit year. It gives an hour-resolution UTC time with the year offset by 2000.
        /// </summary>
        private bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var bytesDate = ((EscoTagInfo[])data.EquipTask.Tag)[0].PreviousRecord;
            var bytes = new byte[4];
            // The previous record must hold at least 4 bytes, and this copy lies outside the try
            // block.
            Array.Copy(bytesDate, 0, bytes, 0, 4);
            try
            {

                for (var i = 0; i < bytes.Length; i++)
                {
                    // Decodes BCD by printing the byte in hex and parsing the result as decimal,
                    // e.g. 0x23 → "23" → 23. A byte with a nibble above 9 fails to parse, and the
                    // method returns false.
                    var hex = bytes[i].ToString("X");
                    bytes[i] = Convert.ToByte(hex, 10);
                }

                // Hour 24 is treated as midnight of the same date, since DateTime does not accept
                // hour 24.
                if (bytes[2] == 24) bytes[2] = 0;
                archiveDate = new DateTime(2000 + bytes[3], bytes[1], bytes[0], bytes[2], 0, 0, 0, DateTimeKind.Utc);
                return true;
            }
            catch (Exception)
            {
                // Impossible dates, such as month 13, throw inside the try and also end here.
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Prepares bytes for GetRawDataValue by length: 4 bytes as a Single, 3 bytes as an Int32,
        /// 2 as an Int16 and 1 as a Byte. Any other length is passed with TypeCode.Empty.
        /// </summary>
        protected object? GetValue(byte[] bytes)
        {
            var dwValue = bytes;
            var typeCode = TypeCode.Empty;
            if (bytes.Length == 4)
            {
                typeCode = TypeCode.Single;
            }
            else if (bytes.Length == 3)
            {
                // The three bytes a, b, c are placed after a zero byte and reversed, giving c, b,
                // a, 0.
                dwValue = new byte[4];
                Array.Copy(bytes, 0, dwValue, 1, 3);
                Array.Reverse(dwValue);
                typeCode = TypeCode.Int32;
            }
            else if (bytes.Length == 2)
            {
                // dwValue is the caller's array here, so the two bytes are swapped in the caller's
                // buffer.
                Array.Reverse(dwValue);
                typeCode = TypeCode.Int16;
            }
            else if (bytes.Length == 1)
            {
                typeCode = TypeCode.Byte;
            }

            return VspCommonHelper.GetRawDataValue(dwValue, 0, typeCode);
        }

        /// <summary>
        /// Swaps bytes offset..offset+3 end to end inside pByte, then reads them little-endian. The
        /// result equals a big-endian read of the original bytes, but pByte stays modified.
        /// </summary>
        private float ConvFP(byte[] pByte, int offset)
        {
            var temp = pByte[offset];
            pByte[offset] = pByte[offset + 3];
            pByte[offset + 3] = temp;

            temp = pByte[offset + 1];
            pByte[offset + 1] = pByte[offset + 2];
            pByte[offset + 2] = temp;
            return BinaryPrimitives.ReadSingleLittleEndian(pByte.Skip(offset).Take(4).ToArray());
        }
        /// <summary>
        /// Returns each byte as two uppercase hex digits, so BCD bytes read as decimal digits, e.g.
        /// {0x01, 0x99} gives "0199".
        /// </summary>
        private string GetBCD(byte[] buffer, int offset, int count)
        {
            var result = "";
            for (var i = 0; i < count; i++)
            {
                result += buffer[offset + i].ToString("X2");
            }

            return result;
        }

        /// <summary>
        /// A string that Scanf cannot parse counts as 0. The quotient is written with up to 10
        /// significant digits in invariant culture, so the decimal separator is always a dot.
        /// </summary>
        private string GetDivDouble(string strTemp, double dblDiv)
        {
            if (!(Sp3DriverHelper.Scanf(strTemp, out double dblTemp))) dblTemp = 0.0;

            dblTemp = dblTemp / dblDiv;
            return dblTemp.ToString("G10", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// BCD byte to integer through its hex text, e.g. 0x59 gives 59; a non-decimal nibble
        /// throws FormatException.
        /// </summary>
        private int ConvBCDECtoInt(int ttt)
        {
            return int.Parse(ttt.ToString("X"));
        }

        /// <summary>
        /// Integer 0–99 to packed BCD, e.g. 59 gives 5*16+9 = 0x59; values of 100 or more do not
        /// fit two digits.
        /// </summary>
        private byte ConvIntToBCDEC(int i)
        {
            return (byte)((i / 10) * 16 + (i % 10));
        }

        #endregion

        #endregion




        #region ReadFuncs

        /// <summary>
        /// Formats a date answer as a tab, the date in de-DE style (dd.MM.yyyy HH:mm:ss) and a form
        /// feed. If the dates differ and bRes was true, then for ParamNumber 1500–1502 bRes ends up
        /// showing only year and month equality. The first two steps AND with a flag already
        /// cleared, and the 1502 step overwrites it.
        /// </summary>
        private string GetDateForAnswer(DateTime myNeedDate, DateTime myDate, ref bool bRes, ProcessRequestData data)
        {
            if (bRes && myNeedDate != myDate)
            {
                bRes = false;
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        bRes = bRes && Sp3DriverHelper.GetHour(myNeedDate) == Sp3DriverHelper.GetHour(myDate);
                        goto case 1501;
                    case 1501:
                        bRes = bRes && Sp3DriverHelper.GetDay(myNeedDate) == Sp3DriverHelper.GetDay(myDate);
                        goto case 1502;
                    case 1502:
                        bRes = Sp3DriverHelper.GetYear(myNeedDate) == Sp3DriverHelper.GetYear(myDate) && Sp3DriverHelper.GetMonth(myNeedDate) == Sp3DriverHelper.GetMonth(myDate);
                        break;
                }
            }

            if (!bRes)
            {
                int i, n, c;
                var s = Sp3DriverHelper.GetSecond(myNeedDate);
                i = Sp3DriverHelper.GetHour(myNeedDate);
                n = Sp3DriverHelper.GetMinute(myNeedDate);
                c = Sp3DriverHelper.GetDay(myNeedDate);
                var j = Sp3DriverHelper.GetMonth(myNeedDate);

                // When the result is false, the needed date is cut down to its period start. 1502
                // gives the first of the month at 00:00:00, 1501 gives midnight, and 1500 gives
                // the whole hour. Other numbers keep every component except milliseconds.
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    case 1502:
                        c = 1;
                        goto case 1501;
                    case 1501:
                        i = 0;
                        goto case 1500;
                    case 1500:
                        n = 0;
                        s = 0;
                        break;
                }


                myDate = new DateTime(Sp3DriverHelper.GetYear(myNeedDate), j, c, i, n, s);
            }

            return "\t" + myDate.ToString(new CultureInfo("de-DE")) + "\f";
        }

        #endregion

        /// <summary>
        /// Requests are built entirely in OnProcessRequest, so this base read hook always throws.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replies are decoded in OnProcessResponse, so this base parse hook always throws.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            throw new NotSupportedException();
        }
    }
}
