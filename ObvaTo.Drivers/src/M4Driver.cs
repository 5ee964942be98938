/*
 * Builds binary request frames for a serial metering device, fills in their bus address and
 * checksum, and turns each reply into text cells, each opened by a tab and closed by a form feed.
 * Every task is a small state machine driven by EquipTask.Stage. OnProcessRequest writes the frame
 * for the current stage, OnCompleteRequestData patches address and checksum into it, and
 * OnProcessResponse reads the reply. The reply then either moves Stage on and builds the next
 * frame, or sets Value and Error as the result. Parameter numbers 1000–1499 read or write single
 * values, and 1500 and above read archive records; partial results between stages live in
 * EquipTask.Tag and TempData. Helpers convert the device float layout, lay out archive records
 * field by field and compute the timestamp shown with each record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
    public partial class M4Driver : LogikaDriverBase
    {
        /// <summary>
        /// Identification bytes copied from bytes 3, 4 and 5 of a stage-0 reply and passed to
        /// GetNameDevice. They belong to the driver instance, so each stage-0 reply overwrites what
        /// the previous task left.
        /// </summary>
        private byte DVC_L;
        private byte DVC_H;
        private byte VX;

        public M4Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        #region Protocol

        /// <summary>
        /// Twenty 0xFF bytes placed before every session-opening frame. Its length is the offset of
        /// the real frame, used when patching address and checksum and when locating the command
        /// byte of a sent request.
        /// </summary>
        public static byte[] StartSequence = new byte[] {
            0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff,
            0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

        /// <summary>
        /// Patches the bus address and checksum into the placeholder bytes OnProcessRequest left.
        /// The condition mirrors the stages at which OnProcessRequest prefixes StartSequence, so
        /// the frame base is 20 for those frames and 0 otherwise. The address goes at base + 1, and
        /// the sum covers from base + 1 to just before the checksum slot. Example for a 9-byte
        /// frame without prefix: indices 1..6 are summed and a one-byte checksum lands at index 7.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            var addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            int summaInd;
            byte[] cs;

            if ((data.EquipTask.RequestType == RequestTypeEnum.Write && data.EquipTask.Stage == 0) ||
                (data.EquipTask.RequestType != RequestTypeEnum.Write &&
                 (data.EquipTask.Stage == 0 ||
                  ((data.EquipTask.Stage == 2 && data.EquipTask.ReqParam.Format != 21) || data.EquipTask.Stage == 4))))
            {
                // With the prefix, 0x10 sits at index 20, so the address starts at 21 and the
                // summed span is Length − 23 bytes; a 29-byte session frame gives 6.
                Array.Copy(addr, 0, data.RequestData, StartSequence.Length + 1, addr.Length);
                cs = Protocol.GetSum(ref data.RequestData, StartSequence.Length + 1, data.RequestData.Length - StartSequence.Length - 3);
                // The checksum is written just before the closing 0x16, over the 0x00 placeholder
                // when it is one byte long.
                summaInd = data.RequestData.Length - cs.Length - 1; Array.Copy(cs, 0, data.RequestData, summaInd, cs.Length);
                return;
            }

            Array.Copy(addr, 0, data.RequestData, 1, addr.Length);
            cs = Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 3);
            summaInd = data.RequestData.Length - cs.Length - 1;
            Array.Copy(cs, 0, data.RequestData, summaInd, cs.Length);
        }

        /// <summary>
        /// Builds the unpatched frame for the current Stage: optional StartSequence, 0x10, an
        /// address placeholder 0x00, a command byte, parameters, a checksum placeholder 0x00 and
        /// 0x16. OnProcessResponse changes Stage and calls back here for each following frame.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            var equipTask = data.EquipTask;
            // A write without a value fails with Err142 and leaves RequestData as it was.
            if (equipTask.RequestType == RequestTypeEnum.Write && equipTask.ValueWrite == null)
            {
                data.Error = ErrorEnum.Err142;
                return;
            }

            var buffer = new List<byte>();
            // Format 21 is tested before RequestType, so reads and writes with this format both
            // use these frames.
            if (data.EquipTask.ReqParam.Format == 21)
            {
                if (data.EquipTask.Stage == 0)
                {
                    buffer.AddRange(StartSequence);
                    buffer.Add(Convert.ToByte(0x10));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x3f));
                    buffer.Add(Convert.ToByte(data.EquipTask.ReqParam.ChannelNumber));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x16));
                }
                else
                {
                    // Later format-21 stages address a two-byte code, low byte first. Stage 1 uses
                    // WriteCode with command 0x52 and then 0x04; other stages use ReadCode with
                    // command 0x45 and then 0x01. Example: ReadCode 0x1234 gives 0x45, 0x34, 0x12,
                    // 0x01.
                    buffer.Add(Convert.ToByte(0x10));
                    buffer.Add(Convert.ToByte(0x00));

                    byte bt;
                    byte bt1;

                    if (data.EquipTask.Stage == 1)
                    {
                        bt = (byte)(data.EquipTask.ReqParam.WriteCode & 0xFF);
                        bt1 = (byte)((data.EquipTask.ReqParam.WriteCode >> 8) & 0xFF);
                        buffer.Add(Convert.ToByte(0x52));
                    }
                    else
                    {
                        bt = (byte)(data.EquipTask.ReqParam.ReadCode & 0xFF);
                        bt1 = (byte)((data.EquipTask.ReqParam.ReadCode >> 8) & 0xFF);
                        buffer.Add(Convert.ToByte(0x45));
                    }

                    buffer.Add(bt);
                    buffer.Add(bt1);

                    if (data.EquipTask.Stage == 1)
                    {
                        buffer.Add(Convert.ToByte(0x04));
                    }
                    else
                    {
                        buffer.Add(Convert.ToByte(0x01));
                    }
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x16));
                }
            }
            else if (equipTask.RequestType == RequestTypeEnum.Write)
            {
                // The write sequence opens a session at stage 0, sends command 0x44 with WriteCode
                // at stage 1 and sends command 0x44 with the value text at stage 2.
                if (data.EquipTask.Stage == 0)
                {
                    buffer.AddRange(StartSequence);
                    buffer.Add(Convert.ToByte(0x10));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x3f));
                    buffer.Add(Convert.ToByte(data.EquipTask.ReqParam.ChannelNumber));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x16));
                }
                else if (data.EquipTask.Stage == 1)
                {
                    buffer.Add(Convert.ToByte(0x10));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x44));
                    byte bt = (byte)(data.EquipTask.ReqParam.WriteCode & 0xFF);
                    byte bt1 = (byte)((data.EquipTask.ReqParam.WriteCode >> 8) & 0xFF);
                    buffer.Add(bt);
                    buffer.Add(bt1);
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x16));
                }
                else if (data.EquipTask.Stage == 2)
                {
                    buffer.Add(Convert.ToByte(0x10));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x44));
                    // Each character becomes one byte. Spaces then pad the text to 63 bytes, since
                    // the loop runs 63 − length times: "12.5" gets 59 spaces. Text of 63
                    // characters or more gets no padding.
                    buffer.AddRange(equipTask.ValueWrite.ToCharArray().Select(c => (byte)c));
                    for (int i = 0; i <= (62 - equipTask.ValueWrite.Length); i++)
                    {
                        buffer.Add(Convert.ToByte(' '));
                    }
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x00));
                    buffer.Add(Convert.ToByte(0x16));
                }
            }
            else if (data.EquipTask.Stage == 0 || data.EquipTask.Stage == 2 || data.EquipTask.Stage == 4)
            {
                // Read session frames: stage 0 opens the first session, and stage 2 reopens it
                // with channel byte 0x02 for the second part of an archive record when there are
                // two or more measure systems. Stage 4 reopens it before the next record.
                buffer.AddRange(StartSequence);
                buffer.Add(Convert.ToByte(0x10));
                buffer.Add(Convert.ToByte(0x00));
                buffer.Add(Convert.ToByte(0x3f));
                switch (data.EquipTask.Stage)
                {
                    case 0:
                    case 4:
                        // Single parameters (1000–1499) send ChannelNumber. Archive parameters
                        // send 0 when EquipTypeInfo lists one measure system and 1 otherwise.
                        if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500)
                            buffer.Add(Convert.ToByte(data.EquipTask.ReqParam.ChannelNumber));
                        else if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                            buffer.Add(Convert.ToByte(EquipTypeInfo.MeasureSystems.Count == 1 ? 0 : 1));
                        break;
                    case 2:
                        buffer.Add(Convert.ToByte(0x02));
                        break;
                }

                buffer.Add(Convert.ToByte(0x00));
                buffer.Add(Convert.ToByte(0x00));
                buffer.Add(Convert.ToByte(0x00));
                buffer.Add(Convert.ToByte(0x00));
                buffer.Add(Convert.ToByte(0x16));
            }
            else if (data.EquipTask.Stage == 1 || data.EquipTask.Stage == 3)
            {
                // Read frames at stages 1 and 3. For 1000–1499 the command is 0x52 when Format is
                // 10 or more and 0x45 otherwise, followed by ReadCode low byte first. The next
                // byte is 0x03 for Format 10, AlgorithmCode above 10 and 0x01 below. Example:
                // Format 11, ReadCode 0x0102, AlgorithmCode 4 gives 0x52, 0x02, 0x01, 0x04.
                buffer.Add(Convert.ToByte(0x10));
                buffer.Add(Convert.ToByte(0x00));

                if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500)
                {
                    byte bt = (byte)((data.EquipTask.ReqParam.ReadCode >> 0) & 0xFF);
                    byte bt1 = (byte)((data.EquipTask.ReqParam.ReadCode >> 8) & 0xFF);
                    if (data.EquipTask.ReqParam.Format >= 10)
                    {
                        buffer.Add(Convert.ToByte(0x52));
                    }
                    else
                    {
                        buffer.Add(Convert.ToByte(0x45));
                    }
                    buffer.Add(bt);
                    buffer.Add(bt1);
                    if (data.EquipTask.ReqParam.Format == 10)
                    {
                        buffer.Add(Convert.ToByte(0x03));
                    }
                    else if (data.EquipTask.ReqParam.Format > 10)
                    {
                        buffer.Add(Convert.ToByte(data.EquipTask.ReqParam.AlgorithmCode));
                    }
                    else
                    {
                        buffer.Add(Convert.ToByte(0x01));
                    }

                    buffer.Add(Convert.ToByte(0));
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    // Archive reads select a record by the RowKey time: a selector character per
                    // parameter number, with unknown numbers falling back to the 1500 layout, then
                    // year, month and two more bytes that depend on the archive.
                    int ParamNumber = data.EquipTask.ReqParam.ParamNumber;
                    DateTime archiveTime = data.EquipTask.RowKey.GetTime();
                    switch (ParamNumber)
                    {
                        case 1500:
                            buffer.Add(Convert.ToByte('H'));
                            break;
                        case 1501:
                            buffer.Add(Convert.ToByte('Y'));
                            break;
                        case 1502:
                            buffer.Add(Convert.ToByte('M'));
                            break;
                        case 1503:
                            buffer.Add(Convert.ToByte('A'));
                            break;
                        default:
                            buffer.Add(Convert.ToByte('H'));
                            break;
                    }

                    // The year is sent as year − 1900, so 2024 becomes 124; Convert.ToByte throws
                    // OverflowException for years outside 1900–2155.
                    buffer.Add(Convert.ToByte(archiveTime.Year - 2000 + 100));
                    buffer.Add(Convert.ToByte(archiveTime.Month));
                    switch (ParamNumber)
                    {
                        case 1500:
                            buffer.Add(Convert.ToByte(archiveTime.Day));
                            buffer.Add(Convert.ToByte(archiveTime.Hour));
                            break;
                        case 1501:
                            buffer.Add(Convert.ToByte(archiveTime.Day));
                            buffer.Add(Convert.ToByte(0x00));
                            break;
                        case 1502:
                            buffer.Add(Convert.ToByte(0x00));
                            buffer.Add(Convert.ToByte(0x00));
                            break;
                        case 1503:
                            // The day is rounded down to the start of its ten-day period: 1–10
                            // becomes 1, 11–20 becomes 11 and 21 onward becomes 21, so the 15th
                            // sends 11.
                            var day = (byte)archiveTime.Day;
                            if (day >= 1 && day < 11)
                            {
                                day = 1;
                            }
                            else if (day >= 11 && day < 21)
                            {
                                day = 11;
                            }
                            else
                            {
                                day = 21;
                            }
                            buffer.Add(Convert.ToByte(day));
                            buffer.Add(Convert.ToByte(0x00));
                            break;
                        default:
                            buffer.Add(Convert.ToByte(archiveTime.Day));
                            buffer.Add(Convert.ToByte(archiveTime.Hour));
                            break;
                    }
                }

                // Checksum placeholder before the closing 0x16, shared by both branches.
                buffer.Add(Convert.ToByte(0));
                buffer.Add(Convert.ToByte(0x16));
            }

            // The list is copied into a new array of exact size, which replaces the frame of the
            // previous stage.
            data.RequestData = new byte[buffer.Count];
            buffer.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Maps the identification byte pair to a model name prefix ending in "Ver ". For two of
        /// the pairs the version byte also chooses between two names, and unknown pairs return an
        /// empty string. Callers append vx in decimal, so vx 0x0B is followed by 11.
        /// </summary>
        internal static string GetNameDevice(byte dvcL, byte dvcH, byte vx)
        {
            string tmp = "";
            if (0x92 == dvcL && 0x29 == dvcH)
            {
                if (vx >= 0x80)
                {
                    tmp += "СПТ941.20 Ver ";
                }
                else
                {
                    tmp = "СПТ941.11 Ver ";
                }
            }
            else if (0x54 == dvcL && 0x29 == dvcH) tmp = "СПТ941 Ver ";
            else if (0x54 == dvcL && 0x2A == dvcH) tmp = "СПТ942 Ver ";
            else if (0x54 == dvcL && 0x2B == dvcH)
            {
                if (vx >= 0x0A && vx <= 0x1F)
                {
                    tmp += "СПТ943.1 Ver ";
                }
                else
                {
                    tmp = "СПТ943 Ver ";
                }
            }
            else if (0x47 == dvcL && 0x29 == dvcH) tmp = "СПГ741 Ver ";
            else if (0x47 == dvcL && 0x2A == dvcH) tmp += "СПГ742 Ver ";
            else if (0x54 == dvcL && 0x2C == dvcH) tmp = "СПТ944 Ver ";
            else if (0x92 == dvcL && 0x28 == dvcH) tmp = "СПТ940 Ver ";
            else if (0x46 == dvcL && 0x0A == dvcH) tmp = "ЛГК410 Ver ";
            else if (0x47 == dvcL && 0x28 == dvcH) tmp = "СПГ740 Ver ";
            return tmp;
        }

        /// <summary>
        /// Parses one reply and decides what comes next. Device error replies are rejected first,
        /// then the echoed command byte is checked, and then the write, parse-only and live-read
        /// paths follow. A live read either changes Stage and rebuilds RequestData through
        /// OnProcessRequest, leaving Value unset, or finishes with Value and Error.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string text = "";

            // Code below expects byte 2 of buf to be the echoed command or 0x21, with data
            // starting at byte 3.
            var buf = M4DataProtocol.ClearBuffer(data.ResponseData).ToArray();

            // A 0x21 reply carries an error code in byte 3, which is added to
            // MessageTransmitFirst; code 1 gives MessageTransmitFirst + 1. Code 0x03 passes,
            // because the archive helpers turn it into empty or no-data cells.
            if (buf[2] == 0x21 && buf[3] != 0x03)
            {
                data.Error = ErrorEnum.MessageTransmitFirst + buf[3];
                return;
            }

            if (!data.EquipTask.IsParseOnly)
            {
                // The sent command byte is at index 2, or at 22 when the request began with
                // StartSequence. The reply must echo it unless it is a 0x21 reply, and parse-only
                // tasks skip this check.
                byte reqInd = data.EquipTask.RequestData[2];
                if (data.EquipTask.RequestData.Length > StartSequence.Length &&
                    StartSequence.SequenceEqual(data.EquipTask.RequestData.Take(StartSequence.Length)))
                {
                    reqInd = data.EquipTask.RequestData[2 + StartSequence.Length];
                }

                if (buf[2] != 0x21 && buf[2] != reqInd)
                {
                    data.Error = ErrorEnum.Err725_Logika_RequestCodeMismatch;
                    return;
                }
            }

            // Write replies: stage 0 keeps the identification bytes and builds the WriteCode
            // frame, and stage 1 builds the value frame. Here a 0x21 reply can only carry code
            // 0x03, so it fails as MessageTransmitFirst + 3.
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
            {
                if (data.EquipTask.Stage == 0)
                {
                    DVC_L = buf[3];
                    DVC_H = buf[4];
                    VX = buf[5];
                    data.EquipTask.Stage = 1;
                    OnProcessRequest(data);
                    return;
                }
                else if (data.EquipTask.Stage == 1)
                {
                    if (buf[2] == 0x21)
                    {
                        data.Error = ErrorEnum.MessageTransmitFirst + buf[3];
                        return;
                    }
                    data.EquipTask.Stage = 2;
                    OnProcessRequest(data);
                    return;
                }
                else
                {
                    if (buf[2] == 0x21)
                    {
                        data.Error = ErrorEnum.MessageTransmitFirst + buf[3];
                        return;
                    }
                }

                // After the value frame succeeds, the written value is reported with its unit.
                // Without a unit, Err105 replaces the Ok set just before.
                var ui = GetMeasureUnitInfo(data);
                data.Error = ErrorEnum.Ok;

                if (ui != null)
                    data.Value = $"\t{data.EquipTask.ValueWrite}\t{ui.Name}\f";
                else
                    data.Error = ErrorEnum.Err105;
                return;
            }

            // Parse-only tasks decode buf and always finish in this branch.
            if (data.EquipTask.IsParseOnly)
            {
                // For a row-bound reply, with RowKey set and a Version setting present, stage 0 is
                // moved to the first stage of the type when that is above 0. The archive branch
                // below then produces a record instead of the header row.
                if (data.EquipTask.RowKey != null &&
                    !Equip.EquipDef.Settings.Version.IsNullOrWhiteSpace() &&
                    data.EquipTask.Stage == 0)
                {
                    var firstStage = EquipTypeInfo.GetFirstStage();
                    if (firstStage > 0)
                        data.EquipTask.Stage = firstStage;
                }

                // Parameter 1000 is decoded by Format. Format 0 gives the device name plus
                // version, and format 3 gives "1" when byte 5 is 0x0A or 0x0B and "0" otherwise.
                // Format 2 gives eight bytes of text at AlgorithmCode + 7, and any other format a
                // device float at AlgorithmCode + 3.
                if (data.EquipTask.ReqParam.ParamNumber == 1000)
                {
                    if (data.EquipTask.ReqParam.Format == 0)
                    {
                        DVC_L = buf[3];
                        DVC_H = buf[4];
                        VX = buf[5];
                        text += GetNameDevice(DVC_L, DVC_H, VX);
                        text += buf[5];
                    }
                    else if (data.EquipTask.ReqParam.Format == 3)
                    {
                        if (buf[5] == 0x02 || buf[5] == 0x03)
                        {
                            text += "0";
                        }
                        else if (buf[5] == 0x0A || buf[5] == 0x0B)
                        {
                            text += "1";
                        }
                        else
                        {
                            text += "0";
                        }

                        data.Value = text;
                        data.Error = ErrorEnum.Ok;
                    }
                    else
                    {
                        switch (data.EquipTask.ReqParam.Format)
                        {
                            case 2:
                                text += Encoding.Default.GetString(buf, (data.EquipTask.ReqParam.AlgorithmCode) + 4 + 3, 8).Trim();
                                break;
                            default:
                                int k = (data.EquipTask.ReqParam.AlgorithmCode) + 3;
                                text += GetStringFromFloat(BitConverter.ToSingle(ConvertFloat(buf, k), 0));
                                break;
                        }
                    }

                    // Text that is empty or holds a NUL becomes an empty cell; other text becomes
                    // one cell.
                    text = text.IsNullOrWhiteSpace() || text.Contains('\0') ? $"\t" + '\f' : $"\t{text}\f";
                }
                else if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    // For archive parameters, stage 0 yields the header row of field names. Later
                    // stages yield a timestamp cell followed by the record, decoded in isAsdv
                    // mode.
                    if (data.EquipTask.Stage == 0)
                    {
                        text = GetFieldNameString(data);
                    }
                    else
                    {
                        DateTime archiveTime = data.EquipTask.RowKey.GetTime();
                        archiveTime = GetContractArchiveTime(data);
                        text = text + "\t" + archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + '\f';
                        var recStr = GetRecordString(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields, buf, true);
                        text += recStr;
                    }
                }


                data.Value = text;
                data.Error = ErrorEnum.Ok;
                return;
            }

            // For a live stage-0 reply, Stage becomes 1 and the identification bytes are kept.
            // Formats 0 and 3 finish from this reply alone, and ArrayFormat 0x3F gives the
            // field-name header instead of the device name. Other formats build the stage-1 read
            // frame.
            if (data.EquipTask.Stage == 0)
            {
                data.EquipTask.Stage++;
                DVC_L = buf[3];
                DVC_H = buf[4];
                VX = buf[5];
                if (data.EquipTask.ReqParam.Format == 0)
                {
                    if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
                    {
                        text = GetFieldNameString(data);
                    }
                    else
                    {
                        text += "\t";
                        text += GetNameDevice(DVC_L, DVC_H, VX);
                        text += buf[5] + "\f";
                    }
                    data.Value = text;
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                else if (data.EquipTask.ReqParam.Format == 3)
                {
                    if (buf[5] == 0x02 || buf[5] == 0x03)
                    {
                        text += "\t0\f";
                    }
                    else if (buf[5] == 0x0A || buf[5] == 0x0B)
                    {
                        text += "\t1\f";
                    }
                    else
                    {
                        text += "\t0\f";
                    }

                    data.Value = text;
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                else
                {
                    OnProcessRequest(data);
                }
                return;
            }
            else if (data.EquipTask.Stage == 2 && data.EquipTask.ReqParam.Format != 21)
            {
                // The stage-2 session frame was answered, so the same record is read again at
                // stage 3. Format 21 is excluded because its stage 2 is itself a read.
                data.EquipTask.Stage++;
                OnProcessRequest(data);
                return;
            }
            else if (data.EquipTask.Stage == 4)
            {
                // A reply to the stage-4 session frame sent before the next record resumes reading
                // at stage 1.
                data.EquipTask.Stage = 1;
                OnProcessRequest(data);
                return;
            }
            if (data.EquipTask.ReqParam.ParamNumber >= 1000 && data.EquipTask.ReqParam.ParamNumber < 1500) //Intep Cod && Read Cod
            {
                // For formats 5, 6, 7, 2, 21 and the default, AlgorithmCode is a byte offset into
                // the data that starts at buf[3]. Formats 5–7 print bytes as two-digit fields,
                // highest offset first: format 5 with buf[A+4] = 12 and buf[A+3] = 5 gives
                // "12:05".
                switch (data.EquipTask.ReqParam.Format)
                {
                    case 5:
                        text = text + buf[data.EquipTask.ReqParam.AlgorithmCode + 4].ToString("00") + ":" + buf[data.EquipTask.ReqParam.AlgorithmCode + 3].ToString("00");
                        break;
                    case 6:
                        text = text + buf[data.EquipTask.ReqParam.AlgorithmCode + 5].ToString("00") + "." + buf[data.EquipTask.ReqParam.AlgorithmCode + 4].ToString("00") + "." + buf[data.EquipTask.ReqParam.AlgorithmCode + 3].ToString("00");
                        break;
                    case 7:
                        text = text + buf[data.EquipTask.ReqParam.AlgorithmCode + 4].ToString("00") + "д" + buf[data.EquipTask.ReqParam.AlgorithmCode + 3].ToString("00") + "м";
                        break;
                    // Format 21 sums values from two reads. The stage-1 reply gives a device
                    // float, kept in Tag. The stage-2 reply gives an Int32 followed by a device
                    // float at AlgorithmCode + 3, and the result is Int32 + float + Tag.
                    case 21:
                        if (data.EquipTask.Stage == 1)
                        {
                            data.EquipTask.Tag = BitConverter.ToSingle(ConvertFloat(buf, 3), 0);
                            data.EquipTask.Stage++;
                            OnProcessRequest(data);
                            return;
                        }
                        else
                        {
                            if (data.EquipTask.TempData.Count() == 0)
                            {
                                // The 8-byte pair must fit inside the 64 data bytes of one reply.
                                // Otherwise the first 64 − AlgorithmCode bytes go to TempData and
                                // ReadCode + 1 is read at stage 3. Example: AlgorithmCode 60 keeps
                                // 4 bytes here and takes the other 4 from buf[3..6] of the next
                                // reply.
                                if ((data.EquipTask.ReqParam.AlgorithmCode + 8) > 64)
                                {
                                    var d = new byte[64 - data.EquipTask.ReqParam.AlgorithmCode];
                                    Array.Copy(buf, data.EquipTask.ReqParam.AlgorithmCode + 3, d, 0,
                                        d.Length);
                                    data.EquipTask.TempData.AddRange(d);
                                    data.EquipTask.ReqParam.ReadCode++;
                                    data.EquipTask.Stage++;
                                    OnProcessRequest(data);
                                    return;
                                }
                                else
                                {
                                    var i = BitConverter.ToInt32(buf, data.EquipTask.ReqParam.AlgorithmCode + 3);
                                    var tmpValue = BitConverter.ToSingle(ConvertFloat(buf,
                                        data.EquipTask.ReqParam.AlgorithmCode + 3 + 4), 0);
                                    var tmpSum = i + tmpValue;
                                    text += GetStringFromFloat(tmpSum + (float)data.EquipTask.Tag);
                                }
                            }
                            else
                            {
                                // Joins the saved head with the start of this reply into one pair,
                                // then steps ReadCode back to its value before the split.
                                var tmpb2 = new byte[8];
                                Array.Copy(data.EquipTask.TempData.ToArray(), tmpb2, data.EquipTask.TempData.Count());
                                Array.Copy(buf, 3, tmpb2, data.EquipTask.TempData.Count(),
                                    8 - data.EquipTask.TempData.Count());
                                var i = BitConverter.ToInt32(tmpb2, 0);
                                var tmpValue = BitConverter.ToSingle(ConvertFloat(tmpb2, 4), 0);
                                var tmpSum = i + tmpValue;
                                text += GetStringFromFloat(tmpSum + (float)data.EquipTask.Tag);
                                data.EquipTask.ReqParam.ReadCode--;
                            }
                        }

                        break;
                    case 12:
                        // Integer of AlgorithmCode bytes at buf[3], read low byte first on
                        // little-endian hosts: 4 gives Int32, 3 unsigned 24-bit, 2 Int16 and
                        // anything else one byte. Example for bytes 01 02 03 with width 3: 0x0201
                        // + (0x03 << 16) = 197121.
                        if (data.EquipTask.ReqParam.AlgorithmCode == 4)
                        {
                            text = text + BitConverter.ToInt32(buf, 3);
                        }
                        else if (data.EquipTask.ReqParam.AlgorithmCode == 3)
                        {
                            text = text + (BitConverter.ToUInt16(buf, 3) + (buf[5] << 16));
                        }
                        else if (data.EquipTask.ReqParam.AlgorithmCode == 2)
                        {
                            text = text + BitConverter.ToInt16(buf, 3);
                        }
                        else
                        {
                            text += buf[3];
                        }
                        break;
                    case 10:
                        // Format 10 builds "dd.MM.yyyy hh:mm:ss" from three reads: the date at
                        // ReadCode, the time at ReadCode + 3 at stage 3, then the date again.
                        // TempData keeps the first date bytes, and its element 3 is a flag set
                        // once the time has been read.
                        if (data.EquipTask.Stage == 1)
                        {
                            if (data.EquipTask.Tag == null)
                            {
                                // Bytes 3, 4, 5 are year, month, day. Year bytes of 98 and above
                                // count from 1900 and lower ones from 2000, so 124, 3, 15 gives
                                // "15.03.2024" and 23 gives 2023.
                                if (buf[3] >= 98)
                                {
                                    data.EquipTask.Tag = buf[5].ToString("00") + "." + buf[4].ToString("00") + "." + (buf[3] - 100 + 2000).ToString("0000");
                                }
                                else
                                {
                                    data.EquipTask.Tag = buf[5].ToString("00") + "." + buf[4].ToString("00") + "." + (buf[3] + 2000).ToString("0000");
                                }

                                data.EquipTask.TempData.Add(buf[3]);
                                data.EquipTask.TempData.Add(buf[4]);
                                data.EquipTask.TempData.Add(buf[5]);
                                data.EquipTask.TempData.Add(0x00);
                                data.EquipTask.Stage = 3;
                                data.EquipTask.ReqParam.ReadCode += 3;
                                OnProcessRequest(data);
                                return;
                            }
                            else
                            {
                                // If the day byte changed between the two date reads, the date is
                                // rebuilt and the time read again. The flag is already set, so
                                // that time read finishes the value.
                                if (buf[5] != data.EquipTask.TempData[2])
                                {
                                    if (buf[3] >= 98)
                                    {
                                        data.EquipTask.Tag = buf[5].ToString("00") + "." + buf[4].ToString("00") + "." + (buf[3] - 100 + 2000).ToString("0000");
                                    }
                                    else
                                    {
                                        data.EquipTask.Tag = buf[5].ToString("00") + "." + buf[4].ToString("00") + "." + (buf[3] + 2000).ToString("0000");
                                    }

                                    data.EquipTask.Stage = 3;
                                    data.EquipTask.ReqParam.ReadCode += 3;
                                    OnProcessRequest(data);
                                    return;
                                }

                                text = (string)data.EquipTask.Tag;
                            }
                        }
                        else
                        {
                            // The time comes from bytes 3–5 and is appended to the date in Tag. On
                            // the first time reply the flag is set and the date is read once more;
                            // ReadCode returns to its base either way.
                            text += data.EquipTask.Tag?.ToString();
                            text += " ";
                            text = text + buf[3].ToString("00") + ":" + buf[4].ToString("00") + ":" + buf[5].ToString("00");
                            data.EquipTask.Tag = text;
                            if (data.EquipTask.TempData[3] == 0x00)
                            {
                                data.EquipTask.Stage = 1;
                                data.EquipTask.ReqParam.ReadCode -= 3;
                                data.EquipTask.TempData[3]++;
                                OnProcessRequest(data);
                                return;
                            }
                            else
                            {
                                data.EquipTask.ReqParam.ReadCode -= 3;
                            }
                        }

                        break;
                    case 11:
                        // Format 11 reads the float at buf[3], whatever AlgorithmCode is.
                        text += GetStringFromFloat(BitConverter.ToSingle(ConvertFloat(buf, 3), 0));
                        break;
                    case 2:
                        text += Encoding.Default.GetString(buf, (data.EquipTask.ReqParam.AlgorithmCode) + 4 + 3, 8).Trim();
                        break;
                    default:
                        var k = (data.EquipTask.ReqParam.AlgorithmCode) + 3;
                        text += GetStringFromFloat(BitConverter.ToSingle(ConvertFloat(buf, k), 0));
                        break;

                }
                // An empty result becomes an empty cell and needs no unit. A non-empty result
                // without a unit fails with Err105 and leaves Value unset.
                var ui = GetMeasureUnitInfo(data);

                if (text.IsNullOrWhiteSpace())
                {
                    data.Value = $"\t" + '\f';
                }
                else if (ui != null)
                {
                    data.Value = $"\t{text}\t{ui.Name}\f";
                }
                else
                {
                    data.Error = ErrorEnum.Err105;
                    return;
                }

                data.Error = ErrorEnum.Ok;
                return;
            }
            // With fewer than two measure systems, the stage-1 reply is the whole record. With two
            // or more, the stage-1 reply is kept in Tag and a stage-2 session frame and a stage-3
            // read fetch the second part. Stage is then left at 4, so the next record begins with
            // a session frame.
            if (data.EquipTask.ReqParam.ParamNumber >= 1500)
            {
                if ((data.EquipTask.Stage == 1 && EquipTypeInfo.MeasureSystems.Count < 2) ||
                    (data.EquipTask.Stage == 3 && EquipTypeInfo.MeasureSystems.Count >= 2))
                {
                    if (EquipTypeInfo.MeasureSystems.Count >= 2)
                    {
                        data.EquipTask.Stage++;
                    }

                    DateTime archiveTime = data.EquipTask.RowKey.GetTime();

                    archiveTime = GetContractArchiveTime(data);
                    //Дата и время архива Формат: ДД.ММ.ГГГГ ЧЧ:ММ:СС
                    text = text + "\t" + archiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) +
                        '\f';

                    // The first reply is placed first, so GetRecordString reads it from offset 3
                    // and finds the second reply at asdv2.
                    text += GetRecordString(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields, EquipTypeInfo.MeasureSystems.Count >= 2 ? ((byte[])data.EquipTask.Tag).Concat(buf).ToArray() : buf);
                }
                else if (data.EquipTask.Stage == 1 && EquipTypeInfo.MeasureSystems.Count >= 2)
                {
                    // Keeps the first part and builds the session frame with channel byte 0x02.
                    data.EquipTask.Tag = buf;
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }
            }
            // Paths not handled above, such as parameter numbers below 1000, end here with an
            // empty Value and Ok.
            data.TableKey = data.EquipTask.RowKey;

            // For 1503, NextTableKey steps back to the previous ten-day start: days 1–10 give the
            // 21st of the previous month, 11–20 the 1st and 21 onward the 11th. So 15 March gives
            // 1 March and 5 March gives 21 February, and the time of day is dropped.
            if (data.EquipTask.ReqParam.ParamNumber == 1503)
            {
                var revTime = data.EquipTask.RowKey.GetTime();
                var day = revTime.Day;
                var month = revTime.Month;
                var year = revTime.Year;
                if (day >= 1 && day < 11)
                {
                    revTime = new DateTime(year, month, 21);
                    revTime = revTime.AddMonths(-1);
                }
                else if (day >= 11 && day < 21)
                {
                    revTime = new DateTime(year, month, 1);
                }
                else
                {
                    revTime = new DateTime(year, month, 11);
                }
                data.NextTableKey = new TableKey(revTime);
            }
            data.Value = text;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Only unit code 36 is resolved here; anything else returns null. For CalculationSPT943,
        /// parameters 1011–1018 read settings UnitCode1–UnitCode8, where "0" is Atm, "1" MPa, "2"
        /// Psi and "3" kgs2m. For other types, 1001 and 1004 both read UnitCode1, each with its own
        /// table. A missing or unknown setting returns null.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.CalculationSPT943)
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1011)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1012)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1013)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1014)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode4"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1015)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode5"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode5"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1016)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode6"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode6"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1017)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode7"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode7"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1018)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode8"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode8"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Atm];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "3":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgs2m];
                            default:
                                return null;
                        }
                    }
                }
                else
                {
                    if (data.EquipTask.ReqParam.ParamNumber == 1001)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Psi];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgC];
                            default:
                                return null;
                        }
                    }
                    if (data.EquipTask.ReqParam.ParamNumber == 1004)
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] == null) return null;
                        switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"])
                        {
                            case "0":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.NM3];
                            case "1":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.C1];
                            case "2":
                                return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.mh];
                            default:
                                return null;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Computes the timestamp shown with an archive record from RowKey, and 1503 snaps the day
        /// to 1, 11 or 21 and keeps the time. CalculationExpense943 moves the time to the end of
        /// the period: 1500 gets 59:59, 1501 also hour 23, and 1502 and above also the last day of
        /// the month, so 10.02.2024 becomes 29.02.2024 23:59:59. Other types zero minutes and
        /// seconds and apply ContractTime from 1501 and ContractDay from 1502.
        /// </summary>
        private DateTime GetContractArchiveTime(ProcessResponseData data)
        {
            DateTime archiveTime = data.EquipTask.RowKey.GetTime();
            int d = archiveTime.Day;
            int m = archiveTime.Month;
            int y = archiveTime.Year;
            int h = archiveTime.Hour;
            int mi = archiveTime.Minute;
            int s = archiveTime.Second;
            if (data.EquipTask.ReqParam.ParamNumber == 1503)
            {
                d = (byte)archiveTime.Day;
                if (d >= 1 && d < 11)
                {
                    d = 1;
                }
                else if (d >= 11 && d < 21)
                {
                    d = 11;
                }
                else
                {
                    d = 21;
                }

                archiveTime = new DateTime(y, m, d, h, mi, s);
                return archiveTime;
            }

            int contractHour = 0;
            int contractDay = 1;
            if (EquipTypeInfo != null)
            {
                // A missing or non-numeric setting keeps the defaults of hour 0 and day 1, as do
                // an hour below 0 and a day below 1.
                var contractH = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractTime", data.EquipTask.Equip.EquipDef.Settings);
                if (contractH != null && int.TryParse(contractH, out var ch) && ch >= 0)
                {
                    contractHour = ch;
                }

                var contractD = EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractDay", data.EquipTask.Equip.EquipDef.Settings);
                if (contractD != null && int.TryParse(contractD, out var cd) && cd >= 1)
                {
                    contractDay = cd;
                }
            }

            if (EquipTypeInfo.Code == EquipTypeCodeEnum.CalculationExpense943)
            {
                if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    mi = 59;
                    s = 59;
                    if (data.EquipTask.ReqParam.ParamNumber >= 1501)
                    {
                        h = 23;
                        if (data.EquipTask.ReqParam.ParamNumber >= 1502)
                        {
                            d = DateTime.DaysInMonth(y, m);
                        }
                    }
                }
            }
            else
            {
                if (data.EquipTask.ReqParam.ParamNumber >= 1500)
                {
                    mi = 0;
                    s = 0;
                    if (data.EquipTask.ReqParam.ParamNumber >= 1501)
                    {
                        // A contract hour above 23 is ignored, keeping the RowKey hour.
                        // ContractTime 9 with RowKey 05.03.2024 14:30 gives 05.03.2024 09:00:00.
                        if (contractHour >= 0 && contractHour <= 23)
                        {
                            h = contractHour;
                        }

                        if (data.EquipTask.ReqParam.ParamNumber >= 1502)
                        {
                            // Only days 1–28 are applied, so the date exists in every month; a
                            // larger ContractDay keeps the RowKey day.
                            if (contractDay >= 1 && contractDay <= 28)
                            {
                                d = contractDay;
                            }
                        }
                    }
                }
            }

            archiveTime = new DateTime(y, m, d, h, mi, s);
            return archiveTime;
        }

        /// <summary>
        /// Header row with one "\tname\f" cell per field of table ReqParam.Id that has StoreNatural
        /// and either a device data type or a DateTime store type.
        /// </summary>
        private string GetFieldNameString(ProcessResponseData data)
        {
            string str = "";
            foreach (TableFieldInfo info in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => (info.StoreNatural != null && info.DataTypeRealDevice != null) ||
                                                                                                                    (info.StoreNatural != null && info.StoreNatural.DataType.Type == typeof(DateTime))))
            {
                str += '\t';
                str += info.Name;
                str += '\f';
            }

            return str;
        }

        /// <summary>
        /// Copies four bytes at position and moves bits so that BitConverter.ToSingle reads an IEEE
        /// 754 single. In the device layout, byte 3 holds the whole exponent and bit 7 of byte 2
        /// holds the sign. The exponent's low bit moves into bit 7 of byte 2 and the sign into bit
        /// 7 of byte 3. Example: 00 00 00 7F becomes 00 00 80 3F, which is 1.0, and 00 00 80 7F
        /// becomes −1.0.
        /// </summary>
        private byte[] ConvertFloat(byte[] buf, int position)
        {
            var p = new byte[] { buf[position], buf[position + 1], buf[position + 2], buf[position + 3] };
            byte a = p[2];
            byte b = p[3];
            byte c = 0;
            if ((a & (1 << 7)) == (1 << 7))
            {
                c |= 0x80;
            }

            if ((b & 1) == 1)
            {
                a |= 0x80;
            }
            else
            {
                a &= 0x7f;
            }

            b >>= 1;
            b &= 0x7f;
            b |= c;
            p[2] = a;
            p[3] = b;
            return p;
        }

        /// <summary>
        /// Turns a reply, or two concatenated replies, into one cell per field that has both a
        /// device type and StoreNatural. Reading runs sequentially from offset 3, advancing by each
        /// field's Size. When the position lands exactly on asdv1 it jumps to the second reply at
        /// asdv2. A 0x21, 0x03 reply in either part produces empty cells, or one no-data cell when
        /// both parts are empty.
        /// </summary>
        private string GetRecordString(ReadOnlyCollection<TableFieldInfo> fields, byte[] buffer, bool isAsdv = false)
        {
            var textResult = "";
            int k = 3;
            int i = 0;
            bool restAsdv = false;
            // An empty first reply gives empty cells for its archive-1 fields and moves reading to
            // index 6. It also starts the loop at the first field whose ArchiveNumber is above 1.
            if (buffer[2] == 0x21 && buffer[3] == 0x03)
            {
                textResult += GetEmptyRecord(fields, 1);
                k = 6;
                restAsdv = true;
                foreach (var tableFieldInfo in fields)
                {
                    if (tableFieldInfo.DataTypeRealDevice != null && tableFieldInfo.DataTypeRealDevice.ArchiveNumber > 1) break;
                    i++;
                }
            }

            int asdv1;
            int asdv2;
            // The asdv1 and asdv2 offsets depend on the equipment type; unlisted types share the
            // FlowArchive values.
            switch (EquipTypeInfo.Code)
            {
                case EquipTypeCodeEnum.FlowArchive:
                    asdv1 = 0x47;
                    asdv2 = 0x49;
                    break;
                case EquipTypeCodeEnum.CalculationExpense943:
                    asdv1 = 0x20;
                    asdv2 = 0x22;
                    break;
                case EquipTypeCodeEnum.MonthArchive:
                    asdv1 = 0x37;
                    asdv2 = 0x45;
                    break;
                default:
                    asdv1 = 0x47;
                    asdv2 = 0x49;
                    break;
            }
            // In isAsdv mode an empty first part jumps to the second reply at asdv2 instead of
            // index 6.
            if (isAsdv)
            {
                if (restAsdv)
                {
                    k = asdv1;
                    restAsdv = false;
                }
            }
            for (int j = i; j < fields.Count; j++)
            {
                if (fields[j].DataTypeRealDevice != null && fields[j].StoreNatural != null)
                {
                    // The next bytes belong to the second reply. Reading stops if that reply lies
                    // past the buffer and emits empty archive-2 cells if it is a 0x21, 0x03 reply;
                    // otherwise its three header bytes are skipped.
                    if ((k == asdv1) || restAsdv)
                    {
                        if (!restAsdv)
                        {
                            k = asdv2;
                        }

                        if (k >= buffer.Length)
                        {
                            break;
                        }

                        if (buffer[k + 2] == 0x21 && buffer[k + 3] == 0x03)
                        {
                            if (restAsdv)
                            {
                                textResult = "\tНет данных\f";
                                break;
                            }
                            else
                            {
                                textResult += GetEmptyRecord(fields, 2);
                                break;
                            }
                        }

                        k += 3;
                    }

                    restAsdv = false;
                    textResult += "\t";
                    // A nonzero Offset overrides the running position, and later fields continue
                    // from there.
                    if (fields[j].DataTypeRealDevice.Offset != 0)
                    {
                        k = fields[j].DataTypeRealDevice.Offset;
                    }

                    // Integers are read by Size: 1 byte, 2 signed, 3 unsigned 24-bit, anything
                    // else 4 signed. Types other than integers and float give an empty cell but
                    // still advance by Size.
                    if (fields[j].DataTypeRealDevice.Type == typeof(int) || fields[j].DataTypeRealDevice.Type == typeof(short))
                    {
                        int value;
                        switch (fields[j].DataTypeRealDevice.Size)
                        {
                            case 1:
                                value = buffer[k];
                                break;
                            case 2:
                                value = BitConverter.ToInt16(buffer, k);
                                break;
                            case 3:
                                value = BitConverter.ToUInt16(buffer, k);
                                value += buffer[k + 2] << 16;
                                break;
                            default:
                                value = BitConverter.ToInt32(buffer, k);
                                break;
                        }

                        textResult += value.ToString();
                    }
                    else if (fields[j].DataTypeRealDevice.Type == typeof(float))
                    {
                        textResult += GetStringFromFloat(BitConverter.ToSingle(ConvertFloat(buffer, k), 0));
                    }

                    k += fields[j].DataTypeRealDevice.Size;
                    textResult += '\f';
                }
            }

            // restAsdv is still set when the loop ended before any field consumed it, and then the
            // whole record becomes one no-data cell.
            if (restAsdv)
            {
                textResult = "\tНет данных" + '\f';
            }
            return textResult;
        }

        /// <summary>
        /// Produces one empty cell "\t\f" per field with both types set whose ArchiveNumber matches
        /// or is 0, keeping the column count; three such fields give "\t\f\t\f\t\f".
        /// </summary>
        private string GetEmptyRecord(IEnumerable<TableFieldInfo> fields, int archiveNumber)
        {
            var textResult = fields.Where(info =>
                info.StoreNatural != null && info.DataTypeRealDevice != null && (info.DataTypeRealDevice.ArchiveNumber == archiveNumber || info.DataTypeRealDevice.ArchiveNumber == 0)).
                Aggregate("",
                    (current, info) =>
                        current +
                        "\t\f");

            return textResult;
        }
        #endregion
    }
}
