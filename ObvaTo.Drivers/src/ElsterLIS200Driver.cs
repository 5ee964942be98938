/*
 * Drives an Elster LIS200-family device over a serial link: it builds each request frame, reads
 * the reply, and turns the reply into a stored value or table rows. Each task first moves through
 * a handshake of Stage 0 (identification), Stage 1 (programming mode) and Stage 2 (access code),
 * then sends data requests from Stage 3 onward. OnProcessResponse advances the stage and calls
 * OnProcessRequest again, so one task becomes a chain of request and response pairs. State that
 * spans those exchanges lives in the LIS200Data object kept in EquipTask.Tag: the archive layout,
 * fields, values, half-read flags and the access retry count. Archive and journal reads ask for
 * the structure first, because value parsing uses the fields and offsets that the structure step
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Ports;
using System.Collections;
using System.Linq;
namespace ObvaTo.Drivers
{
    /// <summary>
    /// Framed requests get a checksum in OnCompleteRequestData after they are built, so every
    /// builder that starts with control byte 1 ends with a 0 slot for it.
    /// </summary>
    public class ElsterLIS200Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Compared as the literal 65 when choosing between archive and current-value requests and
        /// when parsing replies.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65; //0x00000041
        /// <summary>
        /// The read code is written into the address as uppercase hex instead of decimal, so
        /// ReadCode 171 is sent as "AB".
        /// </summary>
        public const int FORMAT_READCODENOTHEX = 300; //0x0000012c
        /// <summary>
        /// GetParsedParam subtracts 273.15 from the parsed double for this format.
        /// </summary>
        public const int FORMAT_KELVIN = 301; //0x0000012D
        /// <summary>
        /// GetStringParam keeps only the single uppercased character right after the first '*' in
        /// the reply value.
        /// </summary>
        public const int FORMAT_ARCHIVE_TIME_SPAN = 302;

        public ElsterLIS200Driver(EquipTypeInfo equipTypeInfo, Protocol protocol)
          : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Adds a checksum to frames whose first byte is 2 and second-to-last byte is 3 or 4, or
        /// whose first byte is 1 and second-to-last byte is 3. The identification and
        /// programming-mode frames start with other bytes, so they are sent unchanged.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (data.RequestData[0] == 2 && data.RequestData[data.RequestData.Length - 2] == 3 || data.RequestData[0] == 2 && data.RequestData[data.RequestData.Length - 2] == 4 || data.RequestData[0] == 1 && data.RequestData[data.RequestData.Length - 2] == 3)
            {
                // The sum covers the frame after its leading control byte, with 1 and Length-1 as
                // the range arguments to Protocol.GetSum.
                byte[] sum = this.Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 1);
                // The sum overwrites the last sum.Length bytes, which is where the trailing 0 the
                // builders append sits.
                Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            }
        }

        /// <summary>
        /// Builds the next request from the current Stage, then copies it into RequestData only if
        /// the builder reported no error.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // Replaces any missing or foreign Tag so the casts to LIS200Data later in the chain
            // cannot meet another type.
            if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(LIS200Data))
                data.EquipTask.Tag = new LIS200Data();
            List<byte> request = new List<byte>();
            // When an earlier request in this session already ran the handshake, a fresh task
            // jumps straight to data requests.
            if (data.EquipTask.IsFirstRequestDone && data.EquipTask.Stage == 0)
                data.EquipTask.Stage = 3;
            if (data.EquipTask.Stage == 0)
                ProcessIdentificationRequest(data, request);
            else if (data.EquipTask.Stage == 1)
                ProcessProgrammingModeRequest(data, request);
            else if (data.EquipTask.Stage == 2)
                ProcessAccessCodeRequest(data, request);
            else if (data.EquipTask.ReqParam.Format == 65)
                ProcessArchiveRequest(data, request);
            else
                ProcessCurrentsRequest(data, request);
            // ProcessCurrentsRequest can set MeasureParametrNotApplicable; returning here leaves
            // RequestData untouched and keeps that error.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                return;
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Fixed identification frame. Its first byte is not 1 or 2, so no checksum is added.
        /// </summary>
        private void ProcessIdentificationRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(47);
            request.Add(63);
            request.Add(33);
            request.Add(13);
            request.Add(10);
        }

        /// <summary>
        /// Echoes the byte that OnProcessResponse took from position 4 of the identification reply,
        /// held in TempData, between fixed bytes.
        /// </summary>
        private void ProcessProgrammingModeRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(6);
            request.Add(48);
            request.AddRange(data.EquipTask.TempData);
            request.Add(49);
            request.Add(13);
            request.Add(10);
        }

        /// <summary>
        /// Sends a fixed access string inside a checksummed frame; the reply is handled at Stage 2
        /// in OnProcessResponse.
        /// </summary>
        private void ProcessAccessCodeRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(1);
            request.Add(87);
            request.Add(49);
            request.Add(2);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes("4:171.0"));
            request.Add(40);
            request.Add(48);
            request.Add(41);
            request.Add(3);
            request.Add(0);
        }

        /// <summary>
        /// Builds a single-value read address from the channel code, read code, optional write code
        /// and function number, wrapped in a checksummed frame.
        /// </summary>
        private void ProcessCurrentsRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.ReqParam.ParamNumber == 1002)
            {
                // The first run of digits in the "UnitCode4" setting is taken as a major version.
                // For example, "1.5" gives 1, so version 1.0 is below 2.0 and parameter 1002 is
                // refused, while "2.1" gives 2 and the request is built.
                Match match = new Regex("(\\d+)").Match(data.EquipTask.Equip.EquipDef.Settings["UnitCode4"]);
                if (match.Success && new Version(int.Parse(match.Groups[0].Value), 0) < new Version(2, 0))
                {
                    data.Error = ErrorEnum.MeasureParametrNotApplicable;
                    return;
                }
            }
            request.Add(1);
            request.Add(82);
            request.Add(49);
            request.Add(2);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ChannelCode.ToString()));
            request.Add(58);
            // Format 300 writes the read code in uppercase hex; every other format writes it in
            // decimal.
            if (data.EquipTask.ReqParam.Format == 300)
                request.AddRange(Encoding.GetEncoding(1251).GetBytes(Convert.ToString(data.EquipTask.ReqParam.ReadCode, 16).ToUpper()));
            else
                request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
            // A write code of 0 means none, so that segment and its separator byte are left out.
            if (data.EquipTask.ReqParam.WriteCode != 0)
            {
                request.Add(95);
                request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.WriteCode.ToString()));
            }
            request.Add(46);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.FunctionNumber.ToString()));
            request.Add(40);
            request.Add(49);
            request.Add(41);
            request.Add(3);
            request.Add(0);
        }

        /// <summary>
        /// Chooses among three archive requests: the structure request while IsGetArchiveStructure
        /// holds, a single record read for ArrayFormat 63, and a journal range read otherwise.
        /// </summary>
        protected virtual void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (this.IsGetArchiveStructure(data))
                this.ProcessStructureRequest(data, request, '2');
            else if (data.EquipTask.ReqParam.ArrayFormat == 63)
                this.ProcessReadArchiveRecordRequest(data, request);
            else
                this.ProcessReadJournalRecordRequest(data, request);
        }

        /// <summary>
        /// Asks for the structure of the archive at the read code. The attribute character is
        /// placed after the fixed prefix; ProcessArchiveRequest passes '2'.
        /// </summary>
        protected void ProcessStructureRequest(ProcessRequestData data, List<byte> request, char attribute)
        {
            request.Add(1);
            request.Add(82);
            request.Add(49);
            request.Add(2);

            // Parameter 1504 spreads its archive over two read codes. The first pass asks for
            // ReadCode; once GetParsedArchive sets the flag, the second pass asks for ReadCode+1.
            if (data.EquipTask.ReqParam.ParamNumber == 1504)
            {
                if (!((LIS200Data)data.EquipTask.Tag).FirstHalfOfArchiveStructureСonsumed)
                {
                    request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
                }
                else
                {
                    request.AddRange(Encoding.GetEncoding(1251).GetBytes((data.EquipTask.ReqParam.ReadCode + 1).ToString()));
                }
            }
            else
            {
                request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
            }
            request.Add(58);

            request.Add(86);
            request.Add(46);
            request.Add((byte)attribute);
            request.Add(40);
            request.Add(49);
            request.Add(41);
            request.Add(3);
            request.Add(0);
        }

        /// <summary>
        /// Asks for exactly one archive record by giving the same timestamp as both the start and
        /// the end of the window.
        /// </summary>
        protected void ProcessReadArchiveRecordRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(1);
            request.Add(82);
            request.Add(49);
            request.Add(2);

            // Like the structure request, parameter 1504 reads values from ReadCode and then
            // ReadCode+1, driven by the flag that GetParsedJoinedArchive sets and clears.
            if (data.EquipTask.ReqParam.ParamNumber == 1504)
            {
                if (!((LIS200Data)data.EquipTask.Tag).FirstHalfOfArchiveValuesСonsumed)
                {
                    request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
                }
                else
                {
                    request.AddRange(Encoding.GetEncoding(1251).GetBytes((data.EquipTask.ReqParam.ReadCode + 1).ToString()));
                }
            }
            else
            {
                request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
            }
            request.Add(58);

            request.Add(86);
            request.Add(46);
            request.Add(48);
            request.Add(40);
            request.Add(51);
            request.Add(59);
            // Parameter 1500 asks for the row key time as it is; every other parameter asks for
            // that time with its hour moved to the contract hour.
            DateTime now = data.EquipTask.ReqParam.ParamNumber == 1500 ? data.EquipTask.RowKey.GetTime() : this.GetContractArchiveTime(data);

            string s = now.ToString("yyyy-MM-dd,HH:mm:ss");
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(s));
            request.Add(59);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(s));
            request.Add(59);
            request.Add(49);
            request.Add(41);
            request.Add(3);
            request.Add(0);
        }

        /// <summary>
        /// Asks for all journal records between the task range start and end in one request,
        /// followed by a fixed 250 as the last argument.
        /// </summary>
        private void ProcessReadJournalRecordRequest(ProcessRequestData data, List<byte> request)
        {
            request.Add(1);
            request.Add(82);
            request.Add(51);
            request.Add(2);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.ReqParam.ReadCode.ToString()));
            request.Add(58);
            request.Add(86);
            request.Add(46);
            request.Add(48);
            request.Add(40);
            request.Add(51);
            request.Add(59);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.Range.Start.GetTime().ToString("yyyy-MM-dd,HH:mm:ss")));
            request.Add(59);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes(data.EquipTask.Range.End.GetTime().ToString("yyyy-MM-dd,HH:mm:ss")));
            request.Add(59);
            request.AddRange(Encoding.GetEncoding(1251).GetBytes("250"));
            request.Add(41);
            request.Add(3);
            request.Add(0);
        }

        /// <summary>
        /// Decodes the reply as code page 1251 and checks first for an error marker of the form
        /// "(#digits)"; only without one does it continue with the stage-specific handling.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            Match match1 = new Regex("\\(#(?<errCode>[0-9]+)\\)").Match(input);
            if (match1.Success)
            {
                // Leading zeros are trimmed, so "0103" also matches. Code 103 is stored as a
                // successful no-data row for the row key time, not as an error.
                if (match1.Groups[1].Value.TrimStart(new char[1] { '0' }) == "103")
                {
                    value = DriverHelper.SetFramesAndJoin(this.GetStringsNoData(data.EquipTask.RowKey.GetTime()));
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = value;
                    data.Error = ErrorEnum.Ok;
                }
                else
                    this.CheckElsterResponseError(data);
            }
            else if (data.EquipTask.Stage == 0)
            {
                // Bytes 1 to 3 of the identification reply must read "ELS" in any letter case. A
                // reply shorter than 4 bytes makes the copy throw.
                byte[] signatureBytes = new byte[3];
                Array.Copy(data.ResponseData, 1, signatureBytes, 0, 3);
                if (Encoding.GetEncoding(1251).GetString(signatureBytes).ToUpper() != "ELS")
                {
                    data.Error = ErrorEnum.InvalidDevice;
                }
                else
                {
                    // Keeps reply byte 4 for the programming-mode frame and sends that frame at
                    // once.
                    data.EquipTask.TempData.Add(data.ResponseData[4]);
                    ++data.EquipTask.Stage;
                    this.OnProcessRequest(data);
                }
            }
            else if (data.EquipTask.Stage == 1)
            {
                // Any reply without an error marker counts as acceptance of programming mode.
                ++data.EquipTask.Stage;
                this.OnProcessRequest(data);
            }
            else
            {
                if (data.EquipTask.Stage == 2)
                {
                    // Reply byte 6 accepts the access code, and the chain moves on to the data
                    // request.
                    if (data.ResponseData[0] == 6)
                    {
                        ++data.EquipTask.Stage;
                        this.OnProcessRequest(data);
                        return;
                    }
                    // Reply byte 21 rejects the code. The request is resent while RetryCount is 3
                    // or less, so the fourth rejection ends the task with AccessFailed.
                    if (data.ResponseData[0] == 21)
                    {
                        LIS200Data tag = (LIS200Data)data.EquipTask.Tag;
                        ++tag.RetryCount;
                        data.EquipTask.Tag = tag;
                        if (tag.RetryCount <= 3)
                            this.OnProcessRequest(data);
                        else
                            data.Error = ErrorEnum.AccessFailed;
                        return;
                    }
                }
                else if (data.EquipTask.ReqParam.Format == 65)
                {
                    // GetParsedArchive may re-issue a request and return an empty list while a
                    // two-part read is under way.
                    if (data.EquipTask.ReqParam.ArrayFormat == 63)
                    {
                        value = DriverHelper.SetFramesAndJoin(this.GetParsedArchive(data));
                    }
                    else
                    {
                        value = DriverHelper.SetFramesAndJoin(this.ParseJournalString(data));
                        // ParseJournalString has already stored its rows and filled data itself,
                        // so an empty joined value ends here without overwriting those fields.
                        if (StringHelper.IsNullOrWhiteSpace(value))
                            return;
                    }
                }
                else
                    value = DriverHelper.SetFrames(this.GetParsedParam(data));
                // Parsing helpers signal failure through data.Error; such an error keeps its code
                // and no value is stored.
                if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                    return;
                data.TableKey = data.EquipTask.RowKey;
                data.Value = value;
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Returns field names during the structure step and one archive record's columns
        /// otherwise. Each step stores its results in the Tag so the next exchange can use them.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> columns = new List<string>();
            LIS200Data tag = (LIS200Data)data.EquipTask.Tag;
            if (this.IsGetArchiveStructure(data))
            {
                if (data.EquipTask.ReqParam.ParamNumber == 1504)
                {
                    // For parameter 1504 the first structure reply is stored and the second read
                    // code is requested at once. The second reply is appended, so the
                    // configuration covers both halves before the fields are chosen.
                    if (tag.FirstHalfOfArchiveStructureСonsumed)
                    {
                        tag.ArchiveConfiguration = tag.ArchiveConfiguration.Concat(GetExternalFieldNameStrings(data));
                        tag.FirstHalfOfArchiveValuesСonsumed = false;
                        data.EquipTask.Tag = tag;
                    }
                    else
                    {
                        tag.ArchiveConfiguration = GetExternalFieldNameStrings(data);
                        tag.FirstHalfOfArchiveStructureСonsumed = true;
                        data.EquipTask.Tag = tag;
                        OnProcessRequest(data);
                        return columns;
                    }
                }
                else
                {
                    tag.ArchiveConfiguration = GetExternalFieldNameStrings(data);
                    data.EquipTask.Tag = tag;
                }

                // The field list depends on how many names the device reported; see GetFields.
                tag.ArchiveFields = GetFields(data);
                data.EquipTask.Tag = tag;
                columns = tag.ArchiveFields.Select(f => f.Name).ToList();
                return columns;
            }
            else if (data.EquipTask.ReqParam.ParamNumber == 1504)
            {
                columns.AddRange(GetParsedJoinedArchive(data));
            }
            else
            {
                tag.ArchiveValues = GetArchiveFieldValues(data);
                data.EquipTask.Tag = tag;
                // The third bracketed value of a record holds its timestamp.
                DateTime parsedDateTime = GetParsedDateTime(data, tag.ArchiveValues.ElementAt<string>(2));
                if (data.EquipTask.ReqParam.ParamNumber > 1500)
                {
                    var time = data.EquipTask.TableContractTime.TimeToContractStart(parsedDateTime);
                    // Both times are mapped through TimeToContractStart. If the record does not
                    // fall on the contract time of the row being requested, a no-data row for the
                    // record's own time is produced instead of values.
                    if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TableContractTime.TimeToContractStart(GetContractArchiveTime(data)), time) != 0)
                        columns.AddRange(GetStringsNoData(parsedDateTime));
                    else if (data.EquipTask.ReqParam.ParamNumber == 1501)
                    {
                        var eventIndexInfo = tag.ArchiveFields.Select((item, index) => new { item, index }).FirstOrDefault(c => c.item.Name.Contains("Cоб"));
                        if (tag.ArchiveValues.ElementAt<string>(eventIndexInfo.index).Contains("0x8103"))
                        {
                            columns.Add(parsedDateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            columns.AddRange(ParseArchive(data));
                        }
                        else
                            columns.AddRange(GetStringsNoData(parsedDateTime));
                    }
                    else
                    {
                        columns.Add(parsedDateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        columns.AddRange(ParseArchive(data));
                    }
                }
                else
                {
                    // Parameters up to 1500 keep values only when the event field contains
                    // "0x8104".
                    var eventIndexInfo = tag.ArchiveFields.Select((item, index) => new { item, index }).FirstOrDefault(c => c.item.Name.Contains("Cоб"));
                    if (tag.ArchiveValues.ElementAt<string>(eventIndexInfo.index).Contains("0x8104"))
                    {
                        columns.Add(parsedDateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                        columns.AddRange(this.ParseArchive(data));
                    }
                    else
                        columns.AddRange(this.GetStringsNoData(parsedDateTime));
                }
            }
            return columns;
        }

        /// <summary>
        /// Handles the two-part value read of parameter 1504. The first part is kept and the second
        /// read code is requested, and the second part is appended before the columns are built
        /// from the combined list.
        /// </summary>
        private IEnumerable<string> GetParsedJoinedArchive(ProcessResponseData data)
        {
            List<string> columns = new List<string>();
            LIS200Data dataLis200 = (LIS200Data)data.EquipTask.Tag;
            if (!dataLis200.FirstHalfOfArchiveValuesСonsumed)
            {
                dataLis200.ArchiveValues = GetArchiveFieldValues(data);
                data.EquipTask.Tag = dataLis200;

                DateTime parsedDateTime = GetParsedDateTime(data, dataLis200.ArchiveValues.ElementAt<string>(2));
                var time = data.EquipTask.TableContractTime.TimeToContractStart(parsedDateTime);
                // A first part whose time misses the contract time yields a no-data row, and the
                // second read code is not requested.
                if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TableContractTime.TimeToContractStart(GetContractArchiveTime(data)), time) != 0)
                {
                    columns.AddRange(GetStringsNoData(parsedDateTime));
                }
                else
                {
                    dataLis200.FirstHalfOfArchiveValuesСonsumed = true;
                    data.EquipTask.Tag = dataLis200;
                    this.OnProcessRequest(data);
                    return columns;
                }
            }
            else
            {
                // Appending keeps the offsets of the second half valid only because the structure
                // was joined in the same order.
                dataLis200.ArchiveValues = dataLis200.ArchiveValues.Concat(GetArchiveFieldValues(data));
                dataLis200.FirstHalfOfArchiveValuesСonsumed = false;
                data.EquipTask.Tag = dataLis200;

                DateTime parsedDateTime = GetParsedDateTime(data, dataLis200.ArchiveValues.ElementAt<string>(2));
                columns.Add(parsedDateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                columns.AddRange(ParseArchive(data));
            }
            return columns;
        }

        /// <summary>
        /// Turns the stored flat value list into one string per archive field, in field order.
        /// </summary>
        protected IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> columns = new List<string>();
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            LIS200Data tag = (LIS200Data)data.EquipTask.Tag;
            // This full list is used only to learn whether the device reported fewer names than
            // the table defines.
            List<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where<TableFieldInfo>(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList<TableFieldInfo>();

            // The first field is skipped because callers add the timestamp column themselves.
            foreach (TableFieldInfo fieldInfo in tag.ArchiveFields.Skip(1))
            {
                object value = null;
                TypeCode typeCode = System.Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                // With a shorter configuration the offset comes from the
                // LIS200OlderSoftwareVersion stored in the field's Bag, matching the narrower
                // field set that GetFields chose.
                int index = !(tag.ArchiveConfiguration.Count() < fields.Count()) ? fieldInfo.DataTypeRealDevice.Offset : ((LIS200OlderSoftwareVersion)fieldInfo.DataTypeRealDevice.Bag).Offset;

                if (typeCode != TypeCode.Empty)
                {
                    string archiveValue = tag.ArchiveValues.ElementAt<string>(index);

                    string fieldName = fieldInfo.Name;
                    if (fieldName.Contains("Time_"))
                        value = GetParsedDateTime(data, archiveValue);
                    else if (fieldName.Contains("Cтат_"))
                        value = GetBitFieldParam(archiveValue);
                    else
                    {
                        switch (fieldName)
                        {
                            case "CиcCт":
                            case "Cт2":
                            case "Cт4":
                            case "Cт5":
                            case "Cт6":
                            case "Cт7":
                            case "Cт8":
                                value = GetBitFieldParam(archiveValue);
                                break;
                            case "Cоб":
                                // The value carries a two-character prefix before its hex digits.
                                // For example, "0x8104" is parsed from "8104" as 33028.
                                value = ushort.Parse(archiveValue.Substring(2, archiveValue.Length - 2), NumberStyles.HexNumber);
                                break;
                            case "APXT":
                                value = uint.Parse(archiveValue.Substring(2, archiveValue.Length - 2), NumberStyles.HexNumber);
                                break;
                            case "CRC":
                            case "КС":
                                // The check field becomes 1 only for the exact text "CRC Ok"; any
                                // other text gives 0.
                                value = archiveValue == "CRC Ok" ? 1 : 0;
                                break;
                            default:
                                value = this.ConvertStrValueToDataValue(data, archiveValue, typeCode, false);
                                break;
                        }
                    }
                }
                // A string is added even when value stays null, which keeps one column per field.
                columns.Add(this.ConvertDataValueToStrValue(value, true));
            }
            return columns;
        }

        /// <summary>
        /// During the structure step it returns field names. For values it turns the whole flat
        /// reply into rows added to EquipTask.Rows, then returns null.
        /// </summary>
        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            List<string> columns = new List<string>();
            LIS200Data tag = (LIS200Data)data.EquipTask.Tag;

            if (IsGetArchiveStructure(data))
            {
                tag.ArchiveConfiguration = GetExternalFieldNameStrings(data);
                tag.ArchiveFields = GetFields(data);
                data.EquipTask.Tag = tag;

                columns = tag.ArchiveFields.Select(f => f.Name).ToList();
            }
            else
            {
                tag.ArchiveValues = GetArchiveFieldValues(data);
                data.EquipTask.Tag = tag;
                IEnumerable<TableFieldInfo> archiveFields = tag.ArchiveFields;
                var ksIndexInfo = tag.ArchiveFields.Select((item, index) => new { item, index }).FirstOrDefault(c => c.item.Name.Contains("КС"));
                // A record's length is taken as the position of the "КС" field plus one. For
                // example, with "КС" at index 7, records start at values 0, 8, 16 and so on.
                int k = ksIndexInfo.index + 1;

                for (int i = 0; i < tag.ArchiveValues.Count<string>(); i += k)
                {
                    // Each record's timestamp sits at its third value, the same place as in single
                    // archive records.
                    DateTime parsedDateTime = this.GetParsedDateTime(data, tag.ArchiveValues.ElementAt<string>(i + 2));
                    columns.Add(parsedDateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    foreach (TableFieldInfo tableFieldInfo in archiveFields.Skip<TableFieldInfo>(1))
                    {
                        object value = null;
                        TypeCode typeCode = Type.GetTypeCode(tableFieldInfo.DataTypeRealDevice.Type);
                        int index = tableFieldInfo.DataTypeRealDevice.Offset;
                        if (typeCode != TypeCode.Empty)
                        {
                            // Offsets are relative to the record start, so the field at offset 4
                            // of the second record above is read at index 12.
                            string archiveValue = tag.ArchiveValues.ElementAt<string>(index + i);
                            switch (tableFieldInfo.Name)
                            {
                                case "Cоб":
                                    value = ushort.Parse(archiveValue.Substring(2, archiveValue.Length - 2), NumberStyles.HexNumber);
                                    break;
                                case "КС":
                                    value = archiveValue == "CRC Ok" ? 1 : 0;
                                    break;
                                default:
                                    value = this.ConvertStrValueToDataValue(data, archiveValue, typeCode, false);
                                    break;
                            }
                        }

                        columns.Add(this.ConvertDataValueToStrValue(value, true));
                    }

                    // Each record is stored as its own row keyed by its timestamp, and the column
                    // buffer is cleared for the next record.
                    Row row = new Row(new TableKey(parsedDateTime));
                    row.Result = ErrorEnum.Ok;
                    row.Value = DriverHelper.SetFramesAndJoin(columns);
                    columns.Clear();
                    data.EquipTask.Rows.Add(row);
                }
                data.EquipTask.RowComplete = true;
                data.TableKey = data.EquipTask.RowKey;
                // The next key is set 31 days past the range end.
                TableKey tableKey = new TableKey(data.EquipTask.Range.End.GetTime() + new TimeSpan(31, 0, 0, 0));
                data.NextTableKey = tableKey;
                data.Value = "";
                data.Error = ErrorEnum.Ok;
                columns = null;
            }
            return columns;
        }

        /// <summary>
        /// Maps device error numbers, after trimming leading zeros, to ErrorEnum values. Numbers
        /// not listed here leave data.Error as it was.
        /// </summary>
        private void CheckElsterResponseError(ProcessResponseData data)
        {
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            Match match = new Regex("\\(#(?<errCode>[0-9]+)\\)").Match(input);
            if (!match.Success)
                return;
            switch (match.Groups[1].Value.TrimStart(new char[1] { '0' }))
            {
                case "1":
                    data.Error = ErrorEnum.InvalidCode;
                    break;
                case "2":
                    data.Error = ErrorEnum.WriteToReadOnlyPart;
                    break;
                case "3":
                    data.Error = ErrorEnum.ProtectionFromWriting;
                    break;
                case "4":
                    data.Error = ErrorEnum.AccessRightsViolation;
                    break;
                case "5":
                    data.Error = ErrorEnum.InvalidName;
                    break;
                case "6":
                    data.Error = ErrorEnum.InvalidValue;
                    break;
                case "9":
                    data.Error = ErrorEnum.ArrayReadFunctionNotAllowed;
                    break;
                case "13":
                    data.Error = ErrorEnum.ArrayReadNotSupported;
                    break;
                case "17":
                    data.Error = ErrorEnum.ArrayWriteNotSupported;
                    break;
                case "18":
                    data.Error = ErrorEnum.InvalidStartIndex;
                    break;
                case "19":
                    data.Error = ErrorEnum.InvalidEndIndex;
                    break;
                case "20":
                    data.Error = ErrorEnum.StartGreaterOrEqualEndIndex;
                    break;
                case "100":
                    data.Error = ErrorEnum.InvalidTimeDateValue;
                    break;
                case "101":
                    data.Error = ErrorEnum.InvalidTimeValue;
                    break;
                case "200":
                    data.Error = ErrorEnum.ReadRequestsIntensity;
                    break;
            }
        }

        /// <summary>
        /// Returns the text inside each parenthesised group in order. For example, "(12)(bar)()"
        /// gives "12", "bar" and an empty string.
        /// </summary>
        protected List<string> GetArchiveFieldValues(ProcessResponseData data)
        {
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            MatchCollection matchCollection = new Regex("\\(([^\\)\\(]*)\\)").Matches(input);
            List<string> values = new List<string>(matchCollection.Count);
            for (int i = 0; i < matchCollection.Count; ++i)
                values.Add(matchCollection[i].Groups[1].Value);
            return values;
        }

        /// <summary>
        /// Takes the first run of back-to-back parenthesised groups. Each captured group is
        /// unescaped and stripped of its parentheses to give one field name.
        /// </summary>
        protected IEnumerable<string> GetExternalFieldNameStrings(ProcessResponseData data)
        {
            List<string> fieldNames = new List<string>();
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            Match match = new Regex("(\\(([^\\(\\)]*)\\))+").Match(input);
            if (match.Success)
            {
                CaptureCollection captures = match.Groups[1].Captures;
                for (int i = 0; i < captures.Count; ++i)
                    fieldNames.Add(this.PrepareFieldName(captures[i].Value).Trim(new char[2] { '(', ')' }));
                return fieldNames;
            }
            // Without any group the structure cannot be read; the error stops OnProcessResponse
            // from storing a value.
            data.Error = ErrorEnum.GetArchiveStructureDataParseError;
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Picks the table fields that have both a natural store and a device type. When the device
        /// reported fewer names than that, only fields with a Bag are kept, which is the layout
        /// ParseArchive then indexes through the Bag offsets.
        /// </summary>
        protected IEnumerable<TableFieldInfo> GetFields(ProcessResponseData data)
        {
            LIS200Data tag = (LIS200Data)data.EquipTask.Tag;
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where<TableFieldInfo>((info => info.StoreNatural != null && info.DataTypeRealDevice != null)).ToList();
            if (tag.ArchiveConfiguration.Count() < fields.Count)
                fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where<TableFieldInfo>((info => info.StoreNatural != null && info.DataTypeRealDevice != null && info.DataTypeRealDevice.Bag != null)).ToList();

            return fields;
        }

        /// <summary>
        /// Undoes the device's escaping and re-reads the result as code page 1251, so escaped bytes
        /// come out as their 1251 characters.
        /// </summary>
        private string PrepareFieldName(string value)
        {
            string unescaped = "";
            for (int index = 0; index < value.Length;)
            {
                switch (value[index])
                {
                    case '\\':
                        // A backslash, 'x' and two hex digits become one byte; the check needs all
                        // four characters present, so a cut-off escape at the end is copied as
                        // written.
                        if (index + 3 < value.Length && value[index + 1] == 'x')
                        {
                            unescaped += ((char)byte.Parse(value.Substring(index + 2, 2), NumberStyles.AllowHexSpecifier)).ToString();
                            index += 4;
                            break;
                        }
                        unescaped += value[index++].ToString();
                        break;
                    // '{' is written as the degree sign.
                    case '{':
                        unescaped += "°";
                        ++index;
                        break;
                    default:
                        unescaped += value[index++].ToString();
                        break;
                }
            }
            // Each character is cut to its low byte before decoding, so any character above 0xFF
            // loses its high byte.
            byte[] bytes = new byte[unescaped.Length];
            int byteIndex = 0;
            foreach (char ch in unescaped)
                bytes[byteIndex++] = (byte)ch;
            return Encoding.GetEncoding(1251).GetString(bytes);
        }

        /// <summary>
        /// Maps unit text from the device to a unit type. Empty and unknown text both give
        /// Unitless, and "K" is grouped with Celsius.
        /// </summary>
        private MeasureUnitTypeEnum GetUnit(string unitDesc)
        {
            switch (unitDesc)
            {
                case "":
                    return MeasureUnitTypeEnum.Unitless;
                case "^ap":
                case "^ар":
                case "bar":
                case "Бap":
                case "бар":
                    return MeasureUnitTypeEnum.Bar;
                case "kPa":
                case "кПa":
                    return MeasureUnitTypeEnum.KiloPascal;
                case "m3":
                case "m3/h":
                case "m3|>":
                case "м3|>":
                case "м3|ч":
                    return MeasureUnitTypeEnum.CubicMetreCubicMetreInHour;
                case "°C":
                case "K":
                    return MeasureUnitTypeEnum.Celsius;
                default:
                    return MeasureUnitTypeEnum.Unitless;
            }
        }

        /// <summary>
        /// Parses a single current value by format and data type and returns
        /// "value&lt;TAB&gt;unit". It returns an empty string with ConversionFactorNotAllowed when
        /// no measure unit is configured.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object val = null;
            string stringParam = GetStringParam(data);
            if (data.EquipTask.ReqParam.Format == FORMAT_BITFIELD)
            {
                val = GetBitFieldParam(stringParam);
            }
            else
            {
                TypeCode dataType = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (dataType == TypeCode.DateTime)
                {
                    val = GetParsedDateTime(data, stringParam);
                }
                else if (dataType == TypeCode.String)
                {
                    val = stringParam;
                }
                else
                {
                    val = this.ConvertStrValueToDataValue(data, stringParam, dataType, false);
                }

                // RawDataType 18 replaces the converted value with the unescaped text of the
                // reply.
                if (data.EquipTask.ReqParam.RawDataType == 18)
                    val = PrepareFieldName(stringParam);

                // The cast needs val to be a boxed double, so this format must be paired with a
                // double data type.
                if (data.EquipTask.ReqParam.Format == 301)
                    val = (double)val - 273.15;
            }
            var measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.ConversionFactorNotAllowed;
                return string.Empty;
            }
            // The value is formatted first and the unit text is added after a tab.
            return string.Format("{0}\t{1}", (object)ConvertDataValueToStrValue(val, true), (object)MeasureUnitHelper.MeasureUnitToString(measureUnitInfo));

        }

        /// <summary>
        /// Returns null when the reply has no bracketed text, otherwise a string shaped by the
        /// format.
        /// </summary>
        private string GetStringParam(ProcessResponseData data)
        {
            string strParam = null;
            string input = Encoding.GetEncoding(1251).GetString(data.ResponseData, 0, data.ResponseData.Length);
            // Matches each run of non-parenthesis characters directly before a ')'. For example,
            // "(1)(3)" yields "1" and "3".
            MatchCollection matchCollection = new Regex("[^\\(\\)]+(?=\\))").Matches(input);
            if (matchCollection.Count != 0)
            {
                if (data.EquipTask.ReqParam.Format == FORMAT_BITFIELD)
                {
                    List<string> values = new List<string>(matchCollection.Count);
                    for (int i = 0; i < matchCollection.Count; ++i)
                        values.Add(matchCollection[i].Value);
                    // Bit fields join all values, so "(1)(3)" becomes "1;3" for GetBitFieldParam.
                    strParam = string.Join(";", (IEnumerable<string>)values);
                }
                else
                {
                    strParam = matchCollection[0].Value;
                    // The unit suffix after '*' is cut off. For example, "12.5*bar" gives "12.5".
                    int length = !strParam.Contains('*') ? strParam.Length : strParam.IndexOf('*');
                    if (data.EquipTask.ReqParam.Format == 302)
                        strParam = strParam.Substring(strParam.IndexOf('*') + 1, 1).ToUpper();
                    else
                        strParam = strParam.Substring(0, length);
                }
            }
            return strParam;
        }

        /// <summary>
        /// Returns DateTime.MinValue and sets DateAndTimeReadError when the text does not parse
        /// under the current culture.
        /// </summary>
        protected DateTime GetParsedDateTime(ProcessResponseData data, string sourceValue)
        {
            DateTime result = DateTime.MinValue;
            if (!DateTime.TryParse(sourceValue, out result))
                data.Error = ErrorEnum.DateAndTimeReadError;
            return result;
        }

        /// <summary>
        /// Each listed number n sets bit n-1, and 0 adds nothing. For example, "1;3" gives 1 + 4 =
        /// 5. Text that is not a number makes int.Parse throw.
        /// </summary>
        private int GetBitFieldParam(string sourceString)
        {
            return sourceString.Split(new char[1]
            {
        ';'
            }, StringSplitOptions.RemoveEmptyEntries).Select<string, int>(s => int.Parse(s)).Aggregate<int, int>(0, (s, n) => s + (n > 0 ? 1 << n - 1 : 0));

        }


        /// <summary>
        /// Returns the row key time with only its hour replaced by the "ContractTime" equipment
        /// setting.
        /// </summary>
        protected DateTime GetContractArchiveTime(ProcessRequestData data)
        {
            DateTime dateTime = data.EquipTask.RowKey.GetTime();
            int day = dateTime.Day;
            int month = dateTime.Month;
            int year = dateTime.Year;
            int hour = dateTime.Hour;
            int minute = dateTime.Minute;
            int second = dateTime.Second;
            int result = 0;
            // If the setting is missing or does not parse as a number of 0 or more, result stays
            // 0, so the hour becomes 0.
            if (this.EquipTypeInfo != null)
            {
                string valueFromEquipSettings = this.EquipTypeInfo.GetMeasureParamValueFromEquipSettings("ContractTime", data.EquipTask.Equip.EquipDef.Settings);
                int contractHour;
                if (valueFromEquipSettings != null && int.TryParse(valueFromEquipSettings, out contractHour) && contractHour >= 0)
                    result = contractHour;
            }
            if (result < 0)
                result = 0;
            // Only hours 0 to 23 are applied. For example, with a row key time of 14:30:00, "10"
            // gives 10:30:00, "25" keeps 14:30:00 and a missing setting gives 00:30:00.
            if (result >= 0 && result <= 23)
                hour = result;
            dateTime = new DateTime(year, month, day, hour, minute, second);
            return dateTime;
        }

        /// <summary>
        /// RTS is always enabled. Character framing is set only for the two device codes below; any
        /// other code keeps the port's existing framing.
        /// </summary>
        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            portProperties.RtsEnable = true;
            switch (this.EquipTypeInfo.Code)
            {
                // For this device, protocol 0 selects 8 data bits with no parity, 1 selects 7 bits
                // with even parity, and 2 selects 7 bits with odd parity. Any other protocol value
                // leaves the framing as it was.
                case EquipTypeCodeEnum.Ser36M04R08:
                    if (this.Equip.EquipDef.Protocol == 0)
                    {
                        portProperties.DataBits = 8;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.None;
                        break;
                    }
                    if (this.Equip.EquipDef.Protocol == 1)
                    {
                        portProperties.DataBits = 7;
                        portProperties.StopBits = StopBits.One;
                        portProperties.Parity = Parity.Even;
                        break;
                    }
                    if (this.Equip.EquipDef.Protocol != 2)
                        break;
                    portProperties.DataBits = 7;
                    portProperties.StopBits = StopBits.One;
                    portProperties.Parity = Parity.Odd;
                    break;
                // This device always uses 8 data bits, one stop bit and no parity.
                case EquipTypeCodeEnum.Elster2:
                    portProperties.DataBits = 8;
                    portProperties.StopBits = StopBits.One;
                    portProperties.Parity = Parity.None;
                    break;
            }
        }
    }
}
