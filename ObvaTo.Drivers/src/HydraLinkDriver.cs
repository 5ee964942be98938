/*
 * Drives a device over a text command protocol. Each request is an ASCII command ended by CR LF,
 * and each reply is decoded from code page 1251 and checked for an {E:...} error block. When the
 * reply carries the HPT marker, it is read as binary after its first 6 bytes. One operation runs
 * as numbered stages: stage 0 sends CALL with the bus address, and each later stage sends the next
 * command from the functions table. OnProcessResponse parses each intermediate reply and calls
 * OnProcessRequest to place the next command, until the last reply becomes a value framed by tabs
 * and a form feed. State that must outlive one round lives in a HydraObject kept in EquipTask.Tag,
 * and archive rows (function 12) need the per-unit fields chosen by a structure request before
 * rows are parsed.
 */
namespace ObvaTo.Drivers
{
    using Data;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Builds on the standard base driver, from which it takes helpers such as GetMeasureUnitInfo,
    /// ConvertDataValueToStrValue, IsGetArchiveStructure and algorithmFuncs.
    /// </summary>
    public class HydraLinkDriver : DriverStandartBaseValues
    {
        /// <summary>
        /// Binds the driver to the HydraLink protocol; this class keeps per-operation state in
        /// EquipTask.Tag, not in its own fields.
        /// </summary>
        public HydraLinkDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.HydraLink)
        {
        }

        #region Fields

        /// <summary>
        /// Command lists by function number: the entry at index Stage - 1 is sent at that stage, so
        /// a list of n commands takes stages 1..n after the CALL stage. A {0} is filled from
        /// ChannelNumber - 1 on odd stages and from ChannelCode on even stages, or, for function
        /// 12, from the current unit and the hour offset. For example, function 6 with
        /// ChannelNumber 2 and ChannelCode 5 sends "VDN 1" and then "/MON G 5".
        /// </summary>
        private static Dictionary<int, string[]> functions = new Dictionary<int, string[]>()
        {
            { 0, new string[] { "/SYS SPC 0" } },
            { 1, new string[] { "VDN {0}", "/SYS SPC 1" } },
            { 2, new string[] { "TIME", "DATE" } },
            { 3, new string[] { "VDC" } },
            { 4, new string[] { "VDN" } },
            { 5, new string[] { ">" } },
            { 6, new string[] { "VDN {0}", "/MON G {0}" } },
            { 7, new string[] { "VDN {0}", "/MON TG {0}" } },
            { 8, new string[] { "VDN {0}", "/MON C {0}" } },
            { 9, new string[] { "VDN {0}", "/MON TC {0}" } },
            { 10, new string[] { "/SYS CFG 0" } },
            { 11, new string[] { "VDN {0}", "/SYS CFG 1" } },
            { 12, new string[] { "VDN {0}", "/ARC/DLD H", "/ARC/DLD SET {0}", "/ARC/DLD =" } },
            { 13, new string[] { "VDN {0}", "/ARC/DLD H" } },
        };

        #endregion

        /// <summary>
        /// Per-task state carried between request and response rounds through EquipTask.Tag; it is
        /// created on the first request and reused afterwards, so its counters persist from one row
        /// to the next.
        /// </summary>
        private class HydraObject
        {
            /// <summary>
            /// Archive header of one virtual unit, decoded from the /ARC/DLD H reply at stage 2 of
            /// function 12.
            /// </summary>
            public class VistHeader
            {
                /// <summary>
                /// Decimal-place counts from header bytes 58 to 61; a field whose descriptor has
                /// numberDot n is divided by 10 dot[n] times.
                /// </summary>
                public byte[] dot = new byte[4];
                /// <summary>
                /// Header byte 4; when its bit 0x80 is clear, multi-byte numbers in the header and
                /// in the records are reversed before BitConverter reads them.
                /// </summary>
                public byte set;
                /// <summary>
                /// Bit mask of fields present in each record: bit i set means the i-th entry of
                /// tableFields has bytes in the record.
                /// </summary>
                public uint content;
                /// <summary>
                /// Upper bound for the hour offset; a requested row further back than this many
                /// hours, or later than the header time, gets a placeholder row.
                /// </summary>
                public ushort numRec;
                public ushort newRec;
                public ushort maxRec;
                /// <summary>
                /// Header time from bytes 16 to 21; the requested row's hour offset is measured
                /// back from it.
                /// </summary>
                public DateTime update;
                /// <summary>
                /// This unit's fields in record order, assigned by GetFieldNameStrings and walked
                /// by GetParsedArchive against the content mask.
                /// </summary>
                public TableFieldInfo[] tableFields;
            }

            public class VistArchive
            {
                /// <summary>
                /// Payload of the last /ARC/DLD = reply for this unit, with the 6-byte HPT prefix
                /// already removed.
                /// </summary>
                public byte[] archive;
            }

            /// <summary>
            /// The hh:mm:ss text kept from the TIME reply until the DATE reply arrives.
            /// </summary>
            public string Time;
            /// <summary>
            /// Zero-based index of the unit being read; it goes into the VDN command and picks the
            /// headers and archives slots.
            /// </summary>
            public int currentVirtualEquip;
            /// <summary>
            /// Unit count from the UnitCode1 setting, 1 to 3; it stays 0 when the setting is null.
            /// </summary>
            public int countVirtualEquip;
            /// <summary>
            /// Whole hours between the header time and the requested row time, sent in /ARC/DLD
            /// SET.
            /// </summary>
            public int indexRow;
            /// <summary>
            /// Three slots, matching the largest allowed countVirtualEquip.
            /// </summary>
            public VistHeader[] headers = new VistHeader[]
            {
                new VistHeader(), new VistHeader(), new VistHeader()
            };
            public VistArchive[] archives = new VistArchive[]
            {
                new VistArchive(), new VistArchive(), new VistArchive()
            };
        }

        #region Overrides of DriverStandart

        /// <summary>
        /// Nothing extra is done when a request completes; follow-up work happens in
        /// OnProcessResponse.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {

        }

        /// <summary>
        /// This driver builds its requests in OnProcessRequest, so this entry point is rejected.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// True for an archive row read (function 12, not a structure request) still at stage 0;
        /// such reads skip the CALL command and start at stage 1 with VDN.
        /// </summary>
        private bool IsFirstRequestArchiveRow(ProcessRequestData data)
        {
            return !IsGetArchiveStructure(data) && data.EquipTask.ReqParam.FunctionNumber == 12 && data.EquipTask.Stage == 0;
        }
        
        /// <summary>
        /// Builds the command for the current stage into data.RequestData. It is also called from
        /// OnProcessResponse after each intermediate reply, so Stage and the Tag state alone decide
        /// what is sent.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            // Writes are rejected before any state is created.
            if (data.EquipTask.RequestType == RequestTypeEnum.WriteAndVerification)
            {
                data.Error = ErrorEnum.Err310_WriteValueIsNotSupported;
                return;
            }
            HydraObject hydraObject = (HydraObject)data.EquipTask.Tag;
            // First round of the task. A non-numeric UnitCode1, or one outside 1..3, ends with
            // Err142, and the Tag stays unset.
            if (hydraObject == null)
            {
                hydraObject = new HydraObject();
                hydraObject.currentVirtualEquip = 0;
                if (data.EquipTask.Equip.EquipDef.Settings["UnitCode1"] != null)
                {
                    if (!int.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode1"], out hydraObject.countVirtualEquip))
                    {
                        data.Error = ErrorEnum.Err142;
                        return;
                    }
                    if (hydraObject.countVirtualEquip < 1 || hydraObject.countVirtualEquip > 3)
                    {
                        data.Error = ErrorEnum.Err142;
                        return;
                    }
                }
            }
            string request = string.Empty;
            // Archive rows go straight to the VDN command instead of CALL.
            if (IsFirstRequestArchiveRow(data))
            {
                data.EquipTask.Stage++;
            }

            if (data.EquipTask.Stage == 0)
            {
                // Stage 0 addresses the device by bus address; for example, address 7 sends "CALL
                // 7" and CR LF.
                request = $"CALL {Equip.EquipDef.BusAddress}\r\n";
            }
            else
            {
                if (data.EquipTask.ReqParam.FunctionNumber == 12)
                {
                    // Stage 1 sends VDN with the current unit, stages 2 and 4 send fixed commands,
                    // and stage 3 sends SET with the hour offset. Any other stage sends an empty
                    // request.
                    switch (data.EquipTask.Stage)
                    {
                        case 1: request = $"{string.Format(functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1], hydraObject.currentVirtualEquip)}\r\n"; break;
                        case 2:
                        case 4: request = $"{functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1]}\r\n"; break;
                        case 3: request = $"{string.Format(functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1], hydraObject.indexRow)}\r\n"; break;
                        default: break;
                    }
                }
                else
                {
                    // string.Format ignores the argument when the command has no placeholder. When
                    // the chosen number is 0 or less, the command text is sent unformatted.
                    if (data.EquipTask.Stage % 2 > 0)
                    {
                        if (data.EquipTask.ReqParam.ChannelNumber > 0)
                        {
                            request = $"{string.Format(functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1], data.EquipTask.ReqParam.ChannelNumber - 1)}\r\n";
                        }
                        else
                        {
                            request = $"{functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1]}\r\n";
                        }
                    }
                    else if (data.EquipTask.Stage % 2 == 0)
                    {
                        if (data.EquipTask.ReqParam.ChannelCode > 0)
                        {
                            request = $"{string.Format(functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1], data.EquipTask.ReqParam.ChannelCode)}\r\n";
                        }
                        else
                        {
                            request = $"{functions[data.EquipTask.ReqParam.FunctionNumber][data.EquipTask.Stage - 1]}\r\n";
                        }
                    }
                }
            }
            // Store the state back so the response handler and later rounds see the same object.
            data.EquipTask.Tag = hydraObject;
            data.RequestData = Encoding.ASCII.GetBytes(request);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// True when buffer is non-null and holds count bytes starting at offset; for example, a
        /// 62-byte buffer passes (0, 62) and fails (1, 62).
        /// </summary>
        private static bool HasBytes(byte[] buffer, long offset, int count)
        {
            return buffer != null && offset >= 0 && count >= 0 && buffer.Length - offset >= count;
        }

        /// <summary>
        /// Finds the first match of pattern1 in source and, when pattern2 is given, the first match
        /// of pattern2 inside it, which replaces source. It returns false, leaving source
        /// unchanged, if source is blank or a pattern finds nothing; a blank pattern2 returns true
        /// with source unchanged. For example, "{TIME=12:30:05}" with pattern2 \d{2}:\d{2}:\d{2}
        /// turns source into "12:30:05".
        /// </summary>
        private bool regularParam(ref string source, string pattern1, string pattern2)
        {
            if (source.IsNullOrWhiteSpace()) 
                return false;

            Regex regex = new Regex(pattern1);
            var matchCollection = regex.Matches(source);
            if (matchCollection.Count > 0)
            {
                var matchs = matchCollection[0].Groups;
                if (matchs.Count > 0)
                {
                    if (pattern2.IsNullOrWhiteSpace()) 
                        return true;

                    Regex regex2 = new Regex(pattern2);
                    matchCollection = regex2.Matches(matchs[0].Value);
                    if (matchCollection.Count > 0)
                    {
                        matchs = matchCollection[0].Groups;
                        if (matchs.Count > 0)
                        {
                            source = matchs[0].Value;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the reply for the current stage. An intermediate reply is checked, stored in the
        /// Tag and answered by building the next request in the same object. The reply to the last
        /// command becomes data.Value: tab-separated cells closed by a form feed, with TableKey set
        /// to the row key.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;
            HydraObject hydraObject = (HydraObject)data.EquipTask.Tag;
            // Every reply is first read as code page 1251 text, even a binary one, to look for the
            // error and HPT markers.
            value = Encoding.GetEncoding(1251).GetString(data.ResponseData);

            // An {E:...} block marks a device error. The code after E: (3 to 5 non-space
            // characters, for example "E:NPAR") is mapped to a VIST error, and no value is
            // returned.
            if (regularParam(ref value, @"\w*{E:[\S*\s*]*\}", @"E:\S{3,5}"))
            {
                if (value.Contains("CMD"))
                {
                    data.Error = ErrorEnum.VIST_CMD;
                }
                else if (value.Contains("NPAR"))
                {
                    data.Error = ErrorEnum.VIST_NPAR;
                }
                else if (value.Contains("PARAM"))
                {
                    data.Error = ErrorEnum.VIST_PARAM;
                }
                else if (value.Contains("PWD"))
                {
                    data.Error = ErrorEnum.VIST_PWD;
                }
                else
                {
                    data.Error = ErrorEnum.VIST_UNKNOWN;
                }
                data.Value = string.Empty;
                return;
            }

            byte[] responseBytes = null;
            // Binary replies carry HPT in their prefix, so the first 6 bytes are dropped and the
            // binary parsers below index from the start of the payload. Without the marker,
            // responseBytes stays null and every HasBytes check fails with Err91.
            if (value.Contains("HPT"))
            {
                responseBytes = data.ResponseData.Skip(6).ToArray();
                value = Encoding.GetEncoding(1251).GetString(responseBytes);
            }
            data.Error = ErrorEnum.Ok;
            // Stage 0 is the CALL reply, or the only round of an archive structure request.
            if (data.EquipTask.Stage == 0)
            {
                if (IsGetArchiveStructure(data) && data.EquipTask.ReqParam.FunctionNumber == 12)
                {
                    // Structure request: returns the selected field names and, as a side effect,
                    // assigns each unit's tableFields.
                    value = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data));
                }
                else
                {
                    // The CALL reply carries nothing to parse, so move to stage 1 and place its
                    // command.
                    data.EquipTask.Tag = hydraObject;
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }
            }
            else
            {
                // Commands remain after this stage, so this reply is intermediate. For example,
                // function 6 has two commands, so its stage 1 reply to VDN lands here and its
                // stage 2 reply goes to the final parsing below.
                if (functions[data.EquipTask.ReqParam.FunctionNumber].Length > data.EquipTask.Stage)
                {
                    switch (data.EquipTask.ReqParam.FunctionNumber)
                    {
                        case 2:
                            // Keeps the TIME reply's hh:mm:ss for joining with the DATE reply at
                            // the final stage.
                            if (!regularParam(ref value, @"\w*{TIME=[\S*\s*]*\}", @"\d{2}:\d{2}:\d{2}"))
                            {
                                data.Value = string.Empty;
                                data.Error = ErrorEnum.Err91;
                                return;
                            }
                            hydraObject.Time = value;
                            break;
                        case 12:
                            switch (data.EquipTask.Stage)
                            {
                                case 2:
                                    // Header reply: every byte read below lies within the first 62
                                    // payload bytes.
                                    if (!HasBytes(responseBytes, 0, 62))
                                    {
                                        data.Value = string.Empty;
                                        data.Error = ErrorEnum.Err91;
                                        return;
                                    }
                                    hydraObject.headers[hydraObject.currentVirtualEquip].set = responseBytes[4];
                                    hydraObject.headers[hydraObject.currentVirtualEquip].set = responseBytes[4];
                                    // For example, on a little-endian host with the bit clear,
                                    // bytes 00 00 00 05 at offset 6 are reversed and give content
                                    // 5.
                                    bool needReverse = (hydraObject.headers[hydraObject.currentVirtualEquip].set & 0x80) <= 0;
                                    byte[] bytes = new byte[4];
                                    Array.Copy(responseBytes, 6, bytes, 0, 4);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    hydraObject.headers[hydraObject.currentVirtualEquip].content = BitConverter.ToUInt32(bytes, 0);
                                    bytes = new byte[2];
                                    Array.Copy(responseBytes, 10, bytes, 0, 2);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    hydraObject.headers[hydraObject.currentVirtualEquip].numRec = BitConverter.ToUInt16(bytes, 0);
                                    Array.Copy(responseBytes, 12, bytes, 0, 2);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    hydraObject.headers[hydraObject.currentVirtualEquip].newRec = BitConverter.ToUInt16(bytes, 0);
                                    Array.Copy(responseBytes, 14, bytes, 0, 2);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                    hydraObject.headers[hydraObject.currentVirtualEquip].maxRec = BitConverter.ToUInt16(bytes, 0);
                                    // Bytes 16 to 18 hold hour, minute and second; bytes 19 to 21
                                    // hold day, month and a two-digit year.
                                    hydraObject.headers[hydraObject.currentVirtualEquip].update = new DateTime(responseBytes[21] + 2000, responseBytes[20], responseBytes[19], responseBytes[16], responseBytes[17], responseBytes[18]);
                                    hydraObject.headers[hydraObject.currentVirtualEquip].dot[0] = responseBytes[58];
                                    hydraObject.headers[hydraObject.currentVirtualEquip].dot[1] = responseBytes[59];
                                    hydraObject.headers[hydraObject.currentVirtualEquip].dot[2] = responseBytes[60];
                                    hydraObject.headers[hydraObject.currentVirtualEquip].dot[3] = responseBytes[61];
                                    // Whole hours from the requested row time up to the header
                                    // time, truncated toward zero; for example, header 12:00 and
                                    // row 09:00 give 3, later sent as /ARC/DLD SET 3.
                                    TimeSpan ts = hydraObject.headers[hydraObject.currentVirtualEquip].update - data.EquipTask.RowKey.GetTime();
                                    hydraObject.indexRow = (int)ts.TotalHours;
                                    // An out-of-range row is answered with its time and a fixed
                                    // text. The unit index is reset and Stage is set to 1, and no
                                    // next request is built here.
                                    if (hydraObject.indexRow > hydraObject.headers[hydraObject.currentVirtualEquip].numRec || hydraObject.indexRow < 0)
                                    {
                                        value = $"\t{data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss")}\u000C\tНет данных\u000C";
                                        data.TableKey = data.EquipTask.RowKey;
                                        data.Value = value;
                                        hydraObject.currentVirtualEquip = 0;
                                        data.EquipTask.Stage = 1;
                                        return;
                                    }
                                    break;
                                case 3:
                                    // Reply to SET: the range check is repeated, and an
                                    // out-of-range row gets the same placeholder without resetting
                                    // the unit or the stage.
                                    if (hydraObject.indexRow > hydraObject.headers[hydraObject.currentVirtualEquip].numRec || hydraObject.indexRow < 0)
                                    {
                                        value = $"\t{data.EquipTask.RowKey.GetTime().ToString("dd.MM.yyyy HH:mm:ss")}\u000C\tНет данных\u000C";
                                        data.TableKey = data.EquipTask.RowKey;
                                        data.Value = value;
                                        return;
                                    }
                                    break;
                            }
                            break;
                    }
                    // Save state, advance the stage, and put the next command into this same
                    // object, which the call uses as its request data.
                    data.EquipTask.Tag = hydraObject;
                    data.EquipTask.Stage++;
                    OnProcessRequest(data);
                    return;
                }
                // Reply to the function's last command. Functions without a case here (4, 5, 7 and
                // 9) return the decoded reply text as is.
                switch (data.EquipTask.ReqParam.FunctionNumber)
                {
                    case 0:
                        // The reply is split on NUL characters, and ReadCode picks the item.
                        // ReadCode 0 needs two items and joins them in reverse, so items "A" and
                        // "B" give a tab, "B A" and a form feed. A negative ReadCode or too few
                        // items gives Err91.
                        string[] readStrs = value.Split('\x00');
                        if (data.EquipTask.ReqParam.ReadCode < 0 || readStrs.Length <= data.EquipTask.ReqParam.ReadCode + (data.EquipTask.ReqParam.ReadCode == 0 ? 1 : 0))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err91;
                            return;
                        }
                        if (data.EquipTask.ReqParam.ReadCode == 0)
                        {
                            value = $"\t{readStrs[data.EquipTask.ReqParam.ReadCode + 1]} {readStrs[data.EquipTask.ReqParam.ReadCode]}\u000C";
                        }
                        else
                        {
                            value = $"\t{readStrs[data.EquipTask.ReqParam.ReadCode]}\u000C";
                        }
                        break;
                    case 1:
                    case 10:
                    case 11:
                    case 13:
                        // DataType names the value found at payload offset ReadCode; its size sets
                        // how many bytes are taken: 8, 4, 2, or 1 for any other type.
                        TypeCode rawTypeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                        byte[] rawdata;
                        int rawsize = 0;
                        switch (rawTypeCode)
                        {
                            case TypeCode.Int64:
                            case TypeCode.UInt64:
                                rawsize = 8;
                                break;
                            case TypeCode.Int32:
                            case TypeCode.UInt32:
                                rawsize = 4;
                                break;
                            case TypeCode.Int16:
                            case TypeCode.UInt16:
                                rawsize = 2;
                                break;
                            default:
                                rawsize = 1;
                                break;
                        }
                        if (!HasBytes(responseBytes, data.EquipTask.ReqParam.ReadCode, rawsize))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err91;
                            return;
                        }
                        rawdata = new byte[rawsize];
                        Array.Copy(responseBytes, data.EquipTask.ReqParam.ReadCode, rawdata, 0, rawsize);
                        // These values are always reversed, whatever the device's set byte.
                        Array.Reverse(rawdata);
                        object varwData = rawdata.GetRawDataValue(0, rawTypeCode);
                        if (varwData == null)
                        {
                            data.Error = ErrorEnum.Err104;
                            data.Value = string.Empty;
                            return;
                        }
                        // A positive WriteCode makes the payload byte at that offset choose the
                        // algorithm; otherwise the configured AlgorithmCode does. A key missing
                        // from algorithmFuncs leaves the value unchanged.
                        byte funcNum = 0;
                        if (data.EquipTask.ReqParam.WriteCode > 0)
                        {
                            if (!HasBytes(responseBytes, data.EquipTask.ReqParam.WriteCode, 1))
                            {
                                data.Value = string.Empty;
                                data.Error = ErrorEnum.Err91;
                                return;
                            }
                            funcNum = responseBytes[data.EquipTask.ReqParam.WriteCode];
                            if (algorithmFuncs.ContainsKey(funcNum))
                            {
                                varwData = algorithmFuncs[funcNum](varwData);
                            }
                        }
                        else
                        {
                            if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                            {
                                varwData = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](varwData);
                            }
                        }
                        value = ConvertDataValueToStrValue(varwData, true);
                        // Without a measure unit, the value stays unframed text and Err105 is
                        // reported.
                        var measure = GetMeasureUnitInfo(data);
                        if (measure != null)
                        {
                            value = $"\t{value}\t{measure.Name}\u000C";
                        }
                        else
                        {
                            data.Error = ErrorEnum.Err105;
                        }
                        break;
                    case 2:
                        // The date is taken from the DATE reply, joined to the stored TIME text
                        // and parsed with the current culture. The dots in the second pattern
                        // match any character.
                        if (!regularParam(ref value, @"\w*{DATE=[\S*\s*]*\}", @"\d{2}.\d{2}.\d{2}"))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err91;
                            return;
                        }
                        if (!DateTime.TryParse($"{hydraObject.Time} {value}", out DateTime dateTime))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err252_EquipTimeInvalidFormat;
                            return;
                        }

                        value = $"\t{dateTime.ToString("dd.MM.yyyy HH:mm:ss")}\u000C";
                        break;
                    case 3:
                        // VDC reply: one or two digits, read as a count.
                        if (!regularParam(ref value, @"\w*{VDC=[\S*\s*]*\}", @"\d{1,2}"))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err91;
                            return;
                        }
                        int heatSystemCount = 0;
                        if (!int.TryParse(value, out heatSystemCount))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err95;
                            return;
                        }
                        value = $"\t{heatSystemCount}\u000C";
                        break;
                    case 6:
                        {
                            // Bytes 1 to 4 form the acknowledgement; they are read without
                            // reordering, which does not affect the nonzero test. With a nonzero
                            // acknowledgement and at least 10 bytes, bytes 5 to 8 hold an int and
                            // byte 9 the decimal places, so 12345 with 2 gives 123.45. Otherwise
                            // the result is Err173.
                            if (!HasBytes(responseBytes, 0, 5))
                            {
                                data.Value = string.Empty;
                                data.Error = ErrorEnum.Err91;
                                return;
                            }
                            var ack = BitConverter.ToInt32(responseBytes, 1);
                            var needReverse = (responseBytes[0] & 0x80) <= 0;
                            if (ack != 0 && responseBytes.Length >= 10)
                            {
                                byte[] bytesf = new byte[4];
                                Array.Copy(responseBytes, 5, bytesf, 0, 4);
                                if (needReverse)
                                {
                                    Array.Reverse(bytesf);
                                }
                                int intF_ = BitConverter.ToInt32(bytesf, 0);
                                byte resG = responseBytes[9];
                                float fF_ = intF_;
                                for (int i = 0; i < resG; i++)
                                {
                                    fF_ /= 10;
                                }

                                var measureInfo = GetMeasureUnitInfo(data);
                                if (measureInfo != null)
                                {
                                    value = $"\t{fF_.ToString("R", CultureInfo.InvariantCulture)}\t{measureInfo.Name}\u000C";
                                }
                                else
                                {
                                    data.Error = ErrorEnum.Err105;
                                }
                            }
                            else
                            {
                                data.Error = ErrorEnum.Err173;
                            }
                        }
                        break;
                    case 8:
                        {
                            if (!HasBytes(responseBytes, 0, 5))
                            {
                                data.Value = string.Empty;
                                data.Error = ErrorEnum.Err91;
                                return;
                            }
                            var ack = BitConverter.ToUInt32(responseBytes, 1);
                            var needReverse = (responseBytes[0] & 0x80) <= 0;
                            if (ack != 0)
                            {
                                long uVal_ = 0;
                                byte resG = 0;

                                // RawDataType chooses the layout: a 32-bit value at 5 to 8 with
                                // scale byte 9, a 16-bit value at 5 and 6 with scale byte 7, or
                                // one byte at 5 with scale byte 6. Each layout has its own minimum
                                // length.
                                TypeCode valueTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;

                                switch (valueTypeCode)
                                {
                                    case TypeCode.Int32:
                                    case TypeCode.UInt32:
                                        if (!HasBytes(responseBytes, 0, 10))
                                        {
                                            data.Value = string.Empty;
                                            data.Error = ErrorEnum.Err91;
                                            return;
                                        }
                                        var bytes = new byte[4];
                                        Array.Copy(responseBytes, 5, bytes, 0, 4);
                                        if (needReverse)
                                        {
                                            Array.Reverse(bytes);
                                        }
                                        uVal_ = valueTypeCode == TypeCode.UInt32 ? (long)BitConverter.ToUInt32(bytes, 0) : BitConverter.ToInt32(bytes, 0);
                                        resG = responseBytes[9];
                                        break;
                                    case TypeCode.Int16:
                                    case TypeCode.UInt16:
                                        if (!HasBytes(responseBytes, 0, 8))
                                        {
                                            data.Value = string.Empty;
                                            data.Error = ErrorEnum.Err91;
                                            return;
                                        }
                                        bytes = new byte[2];
                                        Array.Copy(responseBytes, 5, bytes, 0, 2);
                                        if (needReverse)
                                        {
                                            Array.Reverse(bytes);
                                        }
                                        uVal_ = valueTypeCode == TypeCode.UInt16 ? (int)BitConverter.ToUInt16(bytes, 0) : (int)BitConverter.ToInt16(bytes, 0);
                                        resG = responseBytes[7];
                                        break;
                                    default:
                                        if (!HasBytes(responseBytes, 0, 7))
                                        {
                                            data.Value = string.Empty;
                                            data.Error = ErrorEnum.Err91;
                                            return;
                                        }
                                        uVal_ = responseBytes[5];
                                        resG = responseBytes[6];
                                        break;
                                }
                                
                                // Single divides by 10 once per scale step; for example, 16-bit
                                // bytes 04 D2 with scale 1 give 123.4 when the set bit is clear on
                                // a little-endian host. Other types print the integer and ignore
                                // the scale.
                                valueTypeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                                switch (valueTypeCode)
                                {
                                    case TypeCode.Single:
                                        float fVal_ = uVal_;
                                        for (int i = 0; i < resG; i++)
                                        {
                                            fVal_ /= 10;
                                        }
                                        value = fVal_.ToString("R", CultureInfo.InvariantCulture);
                                        break;
                                    default:
                                        value = uVal_.ToString();
                                        break;
                                }
                                
                                var measureInfo = GetMeasureUnitInfo(data);
                                if (measureInfo != null)
                                {
                                    value = $"\t{value}\t{measureInfo.Name}\u000C";
                                }
                                else
                                {
                                    data.Error = ErrorEnum.Err105;
                                }
                            }
                            else
                            {
                                data.Error = ErrorEnum.Err173;
                            }
                        }
                        break;
                    case 12:
                        // Reply to /ARC/DLD = for the current unit: store it and, while units
                        // remain, return to stage 1 to send VDN for the next one.
                        if (!HasBytes(responseBytes, 0, 6))
                        {
                            data.Value = string.Empty;
                            data.Error = ErrorEnum.Err91;
                            return;
                        }
                        hydraObject.archives[hydraObject.currentVirtualEquip].archive = responseBytes;
                        hydraObject.currentVirtualEquip++;
                        if (hydraObject.currentVirtualEquip < hydraObject.countVirtualEquip)
                        {
                            data.EquipTask.Tag = hydraObject;
                            data.EquipTask.Stage = 1;
                            OnProcessRequest(data);
                            return;
                        }
                        // All units are read: build the row, reset the unit index and Stage to 1,
                        // and advance indexRow. With a count of 0, the row holds only the
                        // timestamp.
                        value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
                        hydraObject.currentVirtualEquip = 0;
                        hydraObject.indexRow++;
                        data.EquipTask.Stage = 1;
                        break;
                }
            }
            data.TableKey = data.EquipTask.RowKey;
            data.Value =value;
        }

        /// <summary>
        /// Selects the table's fields that have a device type with a Bag whose heatsystem does not
        /// exceed the unit count, and returns their names, DateTime fields included. For each unit
        /// it also stores that unit's non-DateTime fields, in table order, in headers[unit -
        /// 1].tableFields. GetParsedArchive reads those arrays, so this must run on the same Tag
        /// before rows are parsed.
        /// </summary>
        protected IEnumerable<string> GetFieldNameStrings(ProcessResponseData data)
        {
            var hydraObject = (HydraObject)data.EquipTask.Tag;

            var archiveFields =
            EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info =>
                info.StoreNatural != null
                && info.DataTypeRealDevice != null
                && info.DataTypeRealDevice.Bag != null
                && ((VistArchive)info.DataTypeRealDevice.Bag).heatsystem.Value <= hydraObject.countVirtualEquip);

            // heatsystem numbers units from 1, while the header slots start at 0.
            for (var index = 1; index <= hydraObject.countVirtualEquip; index++)
            {
                hydraObject.headers[index - 1].tableFields = archiveFields.Where(c => 
                                                                    c.DataTypeRealDevice != null 
                                                                    && c.DataTypeRealDevice.Bag != null 
                                                                    && ((VistArchive)c.DataTypeRealDevice.Bag).heatsystem.Value == index
                                                                    && c.DataTypeRealDevice.Type != typeof(DateTime)).ToArray();
            }
            
            // The query is deferred, so the filter runs again when the caller enumerates the
            // names.
            return archiveFields.Select(f => f.Name);
        }

        /// <summary>
        /// Builds one archive row: the timestamp from the first unit's record, then one cell per
        /// field of each unit in turn. Values in each record start at byte 7 and exist only for
        /// fields whose bit is set in the header's content mask.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            HydraObject hydraObject = (HydraObject)data.EquipTask.Tag;
            List<string> varStrings = new List<string>();

            byte[] buff = hydraObject.archives[0].archive;
            // Record bytes 0, 3, 4 and 5 hold hour, day, month and a two-digit year; minutes and
            // seconds are set to zero.
            DateTime dateTime = new DateTime(buff[5] + 2000, buff[4], buff[3], buff[0], 0, 0);

            varStrings.Add(dateTime.ToString("dd.MM.yyyy HH:mm:ss"));
            for (int hIndex = 0; hIndex < hydraObject.countVirtualEquip; hIndex++)
            {
                var indexBytes = 7;
                for (int fieldIndex = 0; fieldIndex < hydraObject.headers[hIndex].tableFields.Length; fieldIndex++)
                {
                    var needReverse = (hydraObject.headers[hIndex].set & 0x80) <= 0;
                    // Example: content 5 (binary 101) means fields 0 and 2 are present, so field 1
                    // gets an empty cell and takes no bytes, and field 2 is read right after field
                    // 0.
                    if (((hydraObject.headers[hIndex].content & (1 << fieldIndex))) > 0)
                    {
                        byte[] bytes = null;
                        var typeCode = ((VistArchive)hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Bag).type;
                        var haveNumberDot = ((VistArchive)hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Bag).numberDot.HasValue;
                        var numberDot = haveNumberDot ? ((VistArchive)hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Bag).numberDot.Value : 0;
                        var haveFailValue = ((VistArchive)hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Bag).failValue.HasValue;
                        var failValue = haveFailValue ? ((VistArchive)hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Bag).failValue.Value : 0;
                        // Reads 4, 2 or 1 bytes by the descriptor's type; if the record is too
                        // short, bytes stays null and the cell is empty.
                        switch (typeCode)
                        {
                            case TypeCode.Int32:
                            case TypeCode.UInt32:
                                if (HasBytes(hydraObject.archives[hIndex].archive, indexBytes, 4))
                                {
                                    bytes = new byte[4];
                                    Array.Copy(hydraObject.archives[hIndex].archive, indexBytes, bytes, 0, 4);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                }
                                break;
                            case TypeCode.Int16:
                            case TypeCode.UInt16:
                                if (HasBytes(hydraObject.archives[hIndex].archive, indexBytes, 2))
                                {
                                    bytes = new byte[2];
                                    Array.Copy(hydraObject.archives[hIndex].archive, indexBytes, bytes, 0, 2);
                                    if (needReverse)
                                    {
                                        Array.Reverse(bytes);
                                    }
                                }
                                break;
                            default:
                                if (HasBytes(hydraObject.archives[hIndex].archive, indexBytes, 1))
                                {
                                    bytes = new byte[1];
                                    bytes[0] = hydraObject.archives[hIndex].archive[indexBytes];
                                }
                                break;
                        }

                        if (bytes != null)
                        {
                            var value = bytes.GetRawDataValue(0, typeCode);
                            // A value equal to the descriptor's failValue becomes an empty cell.
                            if (haveFailValue && ((int)Convert.ChangeType(value, typeof(int))) == failValue)
                            {
                                varStrings.Add(string.Empty);
                            }
                            else 
                            { 
                                // numberDot picks which of the header's four dot counts applies;
                                // for example, raw 2500 with dot[numberDot] 2 gives 25.
                                if (haveNumberDot)
                                {
                                    double fVal_ = (double)Convert.ChangeType(value, typeof(double));
                                    for (int i = 0; i < hydraObject.headers[hIndex].dot[numberDot]; i++)
                                    {
                                        fVal_ /= 10;
                                    }
                                    value = fVal_;
                                }
                                varStrings.Add(ConvertDataValueToStrValue(value, true));
                            }
                        }
                        else
                        {
                            varStrings.Add(string.Empty);
                        }

                        // The offset advances by the field's declared Size, which need not equal
                        // the number of bytes read, and it advances even when the read failed.
                        indexBytes += hydraObject.headers[hIndex].tableFields[fieldIndex].DataTypeRealDevice.Size;
                    }
                    else
                    {
                        varStrings.Add(string.Empty);
                    }
                }
            }

            return varStrings;
        }

        /// <summary>
        /// Version and single-parameter parsing are not offered by this driver; both throw.
        /// </summary>
        protected override string GetEquipVersion(ProcessResponseData data)
        {
            throw new NotSupportedException();
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
