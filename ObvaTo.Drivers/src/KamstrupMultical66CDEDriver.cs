/*
 * Serves the Multical 66CDE meter's text protocol: it builds ASCII read commands, then turns the
 * replies into framed single values or archive rows. A read looks up a RequestInfo in the static
 * table by the parameter's Format id, sends its bytes plus CR LF, and sends through
 * OnProcessResponse whatever comes back. Archive reads take two passes: a structure pass (request
 * id 13) stores the meter's current date and time in EquipTask.Tag, and a later pass has
 * ParseArchive use that DateTime to place rows. Every field is read twice, by line splitting and
 * by byte offset, and a mismatch between the two counts as a failed response. GetSettings turns
 * the meter's Mode1/Mode2 settings strings into unit and scaling settings for numeric values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.EquipType.Specified;
using ObvaTo.Data.EquipType.Specified.Multical.Common;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Drivers.Kamstrup;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Driver for the Multical 66CDE meter, using the shared old-Multical base driver with the
    /// Multical66CDE protocol.
    /// </summary>
    public class KamstrupMultical66CDEDriver : KamstrupMulticalOldBaseDriver
    {
        public KamstrupMultical66CDEDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Multical66CDE)
        {
        }

        /// <summary>
        /// Returns null for any id missing from RequestsInfo, so callers must check and treat null
        /// as a parameter error.
        /// </summary>
        public static RequestInfo GetRequestInfoById(int id)
        {
            return RequestsInfo.TryGetValue(id, out var result) ? result : null;
        }

        /// <summary>
        /// Builds the outgoing frame. Each command is the table's request bytes followed by CR (13)
        /// and LF (10).
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var result = new List<byte>();

            RequestInfo requestInfo;

            // Property 2 is the archive path. When the base class reports a structure read, the
            // fixed entry 13 is sent in place of the parameter's own Format.
            if (data.EquipTask.ReqParam.Property == 2 && IsGetArchiveStructure(data))
                requestInfo = GetRequestInfoById(13);
            else
                requestInfo = GetRequestInfoById(data.EquipTask.ReqParam.Format);

            // An unknown Format id leaves RequestData unset and marks the parameter as failed.
            if (requestInfo == null)
            {
                data.Error = ErrorEnum.ParameterVerificationFailed;
                return;
            }

            result.AddRange(requestInfo.Request);
            result.Add(13);
            result.Add(10);

            // data.Error is not changed above once a request is found, so this checks the state
            // the data came in with. Any error other than Ok or Unknown leaves RequestData unset.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            // The list is copied into a new exact-size array, so RequestData holds only the
            // command and the CR LF terminator.
            data.RequestData = new byte[result.Count];
            result.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Sends the reply down one of two paths, chosen by the request string of the Format entry.
        /// Single-value requests go to GetParsedParam, and archive requests go to the structure
        /// check or to ParseArchive. A request string that matches no case leaves generalChecks
        /// empty, so the task still finishes Ok with an empty value.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var generalChecks = string.Empty;

            // This lookup always uses Format, even for a structure read whose command came from
            // entry 13.
            var requestInfo = GetRequestInfoById(data.EquipTask.ReqParam.Format);

            if (requestInfo == null)
            {
                data.Error = ErrorEnum.ParameterVerificationFailed;
                return;
            }

            var requestCode = requestInfo.ReqString;

            switch (requestCode)
            {
                case REQ_1:
                case REQ_2:
                case REQ_3:
                case REQ_4:
                case REQ_B:
                case REQ_C:
                case REQ_D:
                    // GetParsedParam may set data.Error and return an empty string. The check
                    // after the switch stops that from being reported as Ok.
                    generalChecks = DriverHelper.SetFrames(GetParsedParam(data));
                    break;

                case REQ_5:
                case REQ_6:
                case REQ_7:
                case REQ_8:
                case REQ_9:
                case REQ_J:
                    // Structure pass: reads the meter's current date and time and stores it for
                    // the later archive pass. No rows are produced here.
                    if (IsGetArchiveStructure(data))
                    {
                        // The 15 bytes starting at offset 31 should hold the date field, a space
                        // and the time field. Example: "0240115 0134502" parses with "0yyMMdd
                        // 0HHmmss" to 2024-01-15 13:45:02.
                        var date = data.ResponseData.Skip(31).Take(15).ToArray();

                        var code = Encoding.ASCII.GetString(date);

                        var responseStr = Encoding.ASCII.GetString(data.ResponseData);

                        var lines = SplitResponseLine(responseStr);

                        // Fields 3 and 4 of the split reply must give the same text as the
                        // fixed-offset slice. If they differ, the reply counts as corrupted,
                        // reported as a CRC mismatch.
                        var currentDateStr = lines[3] + " " + lines[4];

                        if (code != currentDateStr)
                        {
                            data.Error = ErrorEnum.CrcMissmatch;
                            return;
                        }

                        if (!DateTime.TryParseExact(code, "0yyMMdd 0HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var curDate))
                        {
                            data.Error = ErrorEnum.RangeNotSet;
                            return;
                        }

                        // ParseArchive needs this DateTime in Tag later, both as a precondition
                        // and as the hour count for hourly archives.
                        data.EquipTask.Tag = curDate;
                        data.TableKey = data.EquipTask.RowKey;
                        // The value of a structure read is the list of field names, not data.
                        data.Value = DriverHelper.SetFramesAndJoin(GetFieldNameStrings(data, false));
                        data.Error = ErrorEnum.Ok;
                        return;
                    }

                    // Second pass: turns the archive reply into rows for the requested range. Any
                    // error other than Ok or Unknown drops all rows.
                    var rows = ParseArchive(data);

                    if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                        return;

                    data.EquipTask.Rows.AddRange(rows);

                    data.Error = ErrorEnum.Ok;

                    // The rows added here are the complete result for the task.
                    data.EquipTask.RowComplete = true;
                    return;
            }

            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            data.TableKey = data.EquipTask.RowKey;
            data.Value = generalChecks;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Pulls one value out of the reply and formats it by measure unit or parameter number. The
        /// slice at offset RawDataType with length RawDataSize must match field ReadCode of the
        /// split reply, or field ReadCode plus the next one for date-and-time. Any mismatch or
        /// missing field sets CrcMissmatch and returns an empty string.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object value = null;

            var raw = data.ResponseData.Skip(data.EquipTask.ReqParam.RawDataType).Take(data.EquipTask.ReqParam.RawDataSize).ToArray();

            var raw3 = Encoding.ASCII.GetString(raw);

            var responseStr = Encoding.ASCII.GetString(data.ResponseData);

            var lines = SplitResponseLine(responseStr);

            if (data.EquipTask.ReqParam.MeasureUnitCode == (byte)MeasureUnitTypeEnum.DateAndTime)
            {
                // A date-and-time value spans two fields, so ReadCode+1 must also exist.
                if (lines.Count() < data.EquipTask.ReqParam.ReadCode + 2)
                {
                    data.Error = ErrorEnum.CrcMissmatch;
                    return string.Empty;
                }

                var code = lines[data.EquipTask.ReqParam.ReadCode] + " " + lines[data.EquipTask.ReqParam.ReadCode + 1];

                if (raw3 != code)
                {
                    data.Error = ErrorEnum.CrcMissmatch;
                    return string.Empty;
                }

                if (DateTime.TryParseExact(raw3, "0yyMMdd 0HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    value = date;
            }
            else
            {
                if (lines.Count() < data.EquipTask.ReqParam.ReadCode + 1)
                {
                    data.Error = ErrorEnum.CrcMissmatch;
                    return string.Empty;
                }

                var code = lines[data.EquipTask.ReqParam.ReadCode];

                if (raw3 != code)
                {
                    data.Error = ErrorEnum.CrcMissmatch;
                    return string.Empty;
                }

                if (data.EquipTask.ReqParam.MeasureUnitCode == (byte)MeasureUnitTypeEnum.HourMinutesSeconds)
                {
                    // Example: "0134502" gives "13:45:2". The parts are not zero-padded.
                    if (DateTime.TryParseExact(raw3, "0HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        value = $"{date.Hour}:{date.Minute}:{date.Second}";
                }
                else if (data.EquipTask.ReqParam.MeasureUnitCode == (byte)MeasureUnitTypeEnum.DayMonthYear)
                {
                    // Example: "0240115" gives "15-1-2024".
                    if (DateTime.TryParseExact(raw3, "0yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        value = $"{date.Day}-{date.Month}-{date.Year}";
                }
                else if (data.EquipTask.ReqParam.MeasureUnitCode == (byte)MeasureUnitTypeEnum.MonthOfDateYear)
                {
                    // The characters at index 5-6 must be in 1..28 and those at 3-4 in 1..12, and
                    // the result puts them in that order. Example: "0000315" gives "15-3".
                    if (int.TryParse(raw3.Substring(5, 2), out var monthP) && int.TryParse(raw3.Substring(3, 2), out var day) &&
                        monthP >= 1 && monthP <= 28 && day >= 1 && day <= 12)
                        value = $"{monthP}-{day}";
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1001)
                {
                    // Parameter 1001 keeps only characters 5-6 as a number in 1..28. Parameter
                    // 1002 below keeps characters 3-4 in 1..12.
                    if (int.TryParse(raw3.Substring(5, 2), out var month) && month >= 1 && month <= 28)
                        value = month;
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1002)
                {
                    if (int.TryParse(raw3.Substring(3, 2), out var res) && res >= 1 && res <= 12)
                        value = res;
                }
                else
                {
                    // Both ',' and '.' become the current culture's decimal separator, so TryParse
                    // with the current culture accepts either one from the meter.
                    if (double.TryParse(raw3.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                        .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), out var val))
                    {
                        // A value with a measure unit is scaled by GetSettings and returned at
                        // once as "value<TAB>unit", skipping the shared fallback below.
                        if (data.EquipTask.ReqParam.MeasureUnitCode != (byte)MeasureUnitTypeEnum.Default)
                        {
                            var settings = GetSettings(data);

                            return string.Format("{0}\t{1}", ConvertDataValueToStrValue(settings.Convert.Convert(val), true), settings.MeasureUnit.Type.MeasureUnitToString());
                        }

                        value = val.ToString();
                    }
                }
            }

            // Any parse that fails above, or a value outside its range, falls back to the raw text
            // and gives no error.
            if (value == null)
                value = raw3;

            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return string.Empty;

            if (value == null)
            {
                data.Error = ErrorEnum.ParameterVerificationFailed;
                return string.Empty;
            }

            return ConvertDataValueToStrValue(value, true);
        }

        /// <summary>
        /// Builds unit and conversion settings from the equipment's "Mode1" and "Mode2" strings,
        /// read by character position. Checks go in order: parameters 1003/1004 use an FFGG code,
        /// time-like units get plain settings, 1005/1006 take their group from Mode2, and otherwise
        /// the group is configured or comes from the unit.
        /// </summary>
        private TableFieldSettings GetSettings(ProcessResponseData data)
        {
            var settings = data.EquipTask.Equip.EquipDef.Settings;

            var temp = (MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode;

            // Parameter 1003 reads Mode2 characters 3-4 and 1004 reads characters 5-6. If the
            // number does not parse, the method goes on to the later rules.
            if ((data.EquipTask.ReqParam.ParamNumber == 1003 && int.TryParse(settings["Mode2"].Substring(3, 2), out var codeFGG)) ||
                (data.EquipTask.ReqParam.ParamNumber == 1004 && int.TryParse(settings["Mode2"].Substring(5, 2), out codeFGG)))
                return Multical66CDECodes.GetSettingsByFFGGCode(codeFGG);

            if (temp == MeasureUnitTypeEnum.Months || temp == MeasureUnitTypeEnum.DayMonthYear ||
                temp == MeasureUnitTypeEnum.HourMinutesSeconds || temp == MeasureUnitTypeEnum.DateAndTime)
                return new TableFieldSettings(temp);

            var unitGroup = data.EquipTask.ReqParam.MeasureUnitGroup;

            if (data.EquipTask.ReqParam.ParamNumber == 1005 || data.EquipTask.ReqParam.ParamNumber == 1006)
            {
                // Character 2 of Mode2 selects the unit type for 1005/1006. A character in none of
                // the sets leaves the configured group unchanged.
                var b = settings["Mode2"].Substring(2, 1);

                if (b == "1" || b == "2" || b == "3" || b == "5" || b == "9")
                    unitGroup = (int)MeasureUnitGroupTypeEnum.Energy;
                else if (b == "6" || b == "7")
                {
                    unitGroup = (int)MeasureUnitGroupTypeEnum.VolumePerTime;
                    temp = MeasureUnitTypeEnum.mm;
                }
                else if (b == "0" || b == "4" || b == "8" || b == "A")
                    return new TableFieldSettings(temp);
            }
            else if (!unitGroup.HasValue && data.EquipTask.ReqParam.MeasureUnitCode != (byte)MeasureUnitTypeEnum.Default)
            {
                // With no configured group, the group comes from the unit's entry in
                // MeasureUnitHelper.
                unitGroup = (int)MeasureUnitHelper.MeasureUnits[temp].Group.Type;
            }

            if (unitGroup.HasValue)
            {
                var group = (MeasureUnitGroupTypeEnum)unitGroup.Value;

                string exp;

                // Channel 2 takes its three-character exponent code from Mode1 positions 5-7, and
                // every other channel takes it from positions 2-4.
                if (data.EquipTask.ReqParam.ChannelNumber == 2)
                    exp = settings["Mode1"].Substring(5, 3);
                else
                    exp = settings["Mode1"].Substring(2, 3);

                if (group == MeasureUnitGroupTypeEnum.Energy)
                {
                    // Energy also needs the unit coded by Mode1 character 1.
                    var unit = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(settings["Mode1"].Substring(1, 1));

                    return Multical66CDECodes.GetSettingsByCCC(exp, group, unit);
                }

                // Flow groups skip the code table and always scale by 100.
                if (group == MeasureUnitGroupTypeEnum.VolumePerTime || group == MeasureUnitGroupTypeEnum.VolumePerTimeHeat)
                    return new TableFieldSettings(temp, new ConvertInfo(ConvertTypeEnum.Multiplicate, 100));

                return Multical66CDECodes.GetSettingsByCCC(exp, group, MeasureUnitTypeEnum.Default);
            }

            return new TableFieldSettings(temp);
        }

        /// <summary>
        /// Turns an archive reply into one Row per slot of the requested range. Slots with no
        /// matching record get no-data rows, and every row's Result is Ok. Each reply line becomes
        /// at most one record: its date or InfoCode field starts the record and the other fields
        /// add cells to it. An error during parsing returns the list still empty, since rows are
        /// only added at the end.
        /// </summary>
        protected IEnumerable<Row> ParseArchive(ProcessResponseData data)
        {
            var res = new List<Row>();

            // Tag must hold the DateTime stored by the structure pass, or nothing is parsed.
            if (!(data.EquipTask.Tag is DateTime curDate))
            {
                data.Error = ErrorEnum.DATETIME_PARSE_ERROR;
                return res;
            }

            var requestInfo = GetRequestInfoById(data.EquipTask.ReqParam.Format);

            if (requestInfo == null)
            {
                data.Error = ErrorEnum.ParameterVerificationFailed;
                return res;
            }

            var records = new List<KamstrupArchiveRecord>();

            var lines = SplitLines(data.ResponseData);

            // Only fields that have both a stored type and a device layout are read. Each one's
            // Bag holds its column index in the split line.
            var infos = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null);

            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i];

                var vals = SplitResponseLine(line);

                foreach (var info in infos)
                {
                    if (info.DataTypeRealDevice.Bag == null || !(info.DataTypeRealDevice.Bag is int key))
                    {
                        data.Error = ErrorEnum.ResponseParseError;
                        return res;
                    }

                    var val = vals[key];

                    if (info.StoreNatural.DataType.Type == typeof(DateTime) || info.StoreNatural.DataType.Type == typeof(DateTime?))
                    {
                        // ArrayFormat 64 is the indexed archive: a date there spans two columns
                        // and is added as a cell to the record started by the InfoCode field.
                        if (data.EquipTask.ReqParam.ArrayFormat == 64)
                        {
                            var date = val + " " + vals[key + 1];

                            if (date != new string(line.Skip(info.DataTypeRealDevice.Offset).Take(info.DataTypeRealDevice.Size).ToArray()))
                            {
                                data.Error = ErrorEnum.ResponseParseError;
                                return res;
                            }

                            if (!DateTime.TryParseExact(date, "0yyMMdd 0HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                            {
                                data.Error = ErrorEnum.RangeNotSet;
                                return res;
                            }

                            records.Last().AddCell(ConvertDataValueToStrValue(dateTime, true));
                        }
                        else
                        {
                            if (val != new string(line.Skip(info.DataTypeRealDevice.Offset).Take(info.DataTypeRealDevice.Size).ToArray()))
                            {
                                data.Error = ErrorEnum.ResponseParseError;
                                return res;
                            }

                            // In time-keyed archives the "Time" column starts a new record keyed
                            // by its date. If the date does not parse, the rest of this line is
                            // skipped, and i++ also skips the next line.
                            if (info.Name == "Time")
                            {
                                if (!DateTime.TryParseExact(val, "0yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var arInfoDate))
                                {
                                    i++;
                                    break;
                                }

                                records.Add(new KamstrupArchiveRecord(new TableKey(arInfoDate)));
                            }
                            else
                            {
                                if (!DateTime.TryParseExact(val, "0yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var arInfo))
                                    records.Last().AddCell(ConvertDataValueToStrValue(string.Empty, true));
                                else
                                    records.Last().AddCell(ConvertDataValueToStrValue(arInfo, true));
                            }
                        }
                    }
                    else if (info.Name.StartsWith("InfoCode"))
                    {
                        // In indexed archives the InfoCode column starts the record, keyed by its
                        // line number.
                        if (data.EquipTask.ReqParam.ArrayFormat == 64)
                            records.Add(new KamstrupArchiveRecord(new TableKey(i)));

                        if (val != new string(line.Skip(info.DataTypeRealDevice.Offset).Take(info.DataTypeRealDevice.Size).ToArray()))
                        {
                            data.Error = ErrorEnum.ResponseParseError;
                            return res;
                        }

                        // A code that does not fit a byte is stored as an empty cell, not as an
                        // error.
                        if (byte.TryParse(val, out var code))
                            records.Last().AddCell(ConvertDataValueToStrValue(code, true));
                        else
                            records.Last().AddCell(ConvertDataValueToStrValue(string.Empty, true));
                    }
                    else
                    {
                        if (val != new string(line.Skip(info.DataTypeRealDevice.Offset).Take(info.DataTypeRealDevice.Size).ToArray()))
                        {
                            data.Error = ErrorEnum.ResponseParseError;
                            return res;
                        }

                        val = val.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                            .Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

                        // Text that is not a number is kept as the cell as it stands.
                        if (double.TryParse(val, out var val2))
                            records.Last().AddCell(ConvertDataValueToStrValue(val2, true));
                        else
                            records.Last().AddCell(ConvertDataValueToStrValue(val, true));
                    }
                }
            }

            // Gives hour stamps to one day's records, which all share a date-only key. The day is
            // kept only if it has exactly needLength records. The first record gets the highest
            // hour: three records on day D become D+2h, D+1h and D+0h. Any other count drops the
            // whole day.
            static List<KamstrupArchiveRecord> GetRecordsWithSettedTimes(IGrouping<DateTime, KamstrupArchiveRecord> curDay, int needLength)
            {
                if (needLength <= 0)
                    return new List<KamstrupArchiveRecord>();

                if (curDay.Count() == needLength)
                {
                    var i = curDay.Count() - 1;

                    return curDay.Select(rec =>
                                         {
                                             var newRec = new KamstrupArchiveRecord(new TableKey(curDay.Key.AddHours(i--)));

                                             newRec.AddCellRange(rec.Cells);

                                             return newRec;
                                         })
                                 .ToList();
                }

                return new List<KamstrupArchiveRecord>();
            }

            // Hourly archive handling. The first day in the reply is the current, partial day and
            // must have as many records as the stored hour, or one fewer. Example: stored 13:45
            // needs 13 records (hours 12..0) or else 12 (hours 11..0). Each later day must hold 24
            // records.
            if (requestInfo.ReqString == REQ_7)
            {
                var grp = records.GroupBy(rec => rec.TableKey.GetTime());

                var trimmedRecords = new List<KamstrupArchiveRecord>();

                if (grp.Count() > 0)
                {
                    var rowDate = (DateTime)data.EquipTask.Tag;

                    trimmedRecords = GetRecordsWithSettedTimes(grp.ElementAt(0), rowDate.Hour);

                    if (trimmedRecords.Count() == 0)
                        trimmedRecords = GetRecordsWithSettedTimes(grp.ElementAt(0), rowDate.Hour - 1);

                    foreach (var day in grp.Skip(1))
                    {
                        trimmedRecords.AddRange(GetRecordsWithSettedTimes(day, 24));
                    }
                }

                // Days that fail the count check are dropped, so their slots become no-data rows
                // below.
                records = trimmedRecords;
            }

            var arritem = new List<string>();

            if (data.EquipTask.ReqParam.ArrayFormat == 64)
            {
                // Indexed output walks every index from Start to End inclusive. Find takes the
                // first record with that index.
                for (var index = data.EquipTask.Range.Start.GetIndex(); index <= data.EquipTask.Range.End.GetIndex(); index++)
                {
                    KamstrupArchiveRecord record;

                    if ((record = records.Find(rec => rec.TableKey.GetIndex() == index)) != null)
                    {
                        arritem.Add(ConvertDataValueToStrValue(record.TableKey.GetIndex(), true));
                        arritem.AddRange(record.Cells);

                        res.Add(new Row(record.TableKey)
                                {
                                    Result = ErrorEnum.Ok,
                                    Value = DriverHelper.SetFramesAndJoin(arritem)
                                });
                    }
                    else
                    {
                        // arritem is shared across iterations and cleared after each row, so each
                        // row holds only its own key and cells.
                        arritem.AddRange(GetStringsNoData(index));

                        res.Add(new Row(new TableKey(index))
                                {
                                    Result = ErrorEnum.Ok,
                                    Value = DriverHelper.SetFramesAndJoin(arritem)
                                });
                    }

                    arritem.Clear();
                }
            }
            else
            {
                // Time output walks every archive stamp from TimeStart to TimeEnd inclusive. A
                // record matches when its time, rounded to the task's Span, equals the stamp.
                for (var stamp = data.EquipTask.ArchiveRange.TimeStart;
                     stamp <= data.EquipTask.ArchiveRange.TimeEnd;
                     stamp++)
                {
                    KamstrupArchiveRecord record;

                    // Records keyed by index have DateTime.MinValue as their time, and this check
                    // keeps them out of the match.
                    if ((record = records.Find(rec => rec.TableKey.GetTime() != DateTime.MinValue &&
                                                      new ArchiveTimeStamp(data.EquipTask.Span, rec.TableKey.GetTime()) == stamp)) != null)
                    {
                        arritem.Add(ConvertDataValueToStrValue(record.TableKey.GetTime(), true));
                        arritem.AddRange(record.Cells);

                        res.Add(new Row(record.TableKey)
                                {
                                    Result = ErrorEnum.Ok,
                                    Value = DriverHelper.SetFramesAndJoin(arritem)
                                });
                    }
                    else
                    {
                        arritem.AddRange(GetStringsNoData(stamp.Time));

                        res.Add(new Row(new TableKey(stamp.Time))
                                {
                                    Result = ErrorEnum.Ok,
                                    Value = DriverHelper.SetFramesAndJoin(arritem)
                                });
                    }

                    arritem.Clear();
                }
            }

            return res;
        }

        /// <summary>
        /// Only archive reads (Property 2) that have a row key get a timeout from the request
        /// table, and that is null for an unknown Format. Every other request returns null.
        /// </summary>
        public override int? GetRequestTimeOut(GroupConnectionDef groupConnection, EquipRequest equipRequest)
        {
            if (equipRequest.Task.ReqParam.Property == 2 && equipRequest.Task.RowKey != null)
                return GetRequestInfoById(equipRequest.Task.ReqParam.Format)?.ResponseTimeout;

            return null;
        }

        /// <summary>
        /// Request table keyed by the ids used as Format, plus the fixed id 13 for the structure
        /// read. Each entry holds the command text and its numeric settings, one of which is read
        /// as ResponseTimeout.
        /// </summary>
        private static Dictionary<int, RequestInfo> RequestsInfo = new Dictionary<int, RequestInfo>
                                                                   {
                                                                       {
                                                                           1, new RequestInfo(("/#1"), 79, 1, 0)
                                                                       },
                                                                       {
                                                                           2, new RequestInfo("/#2", 83, 1, 0)
                                                                       },
                                                                       {
                                                                           3, new RequestInfo("/#3", 75, 1, 0)
                                                                       },
                                                                       {
                                                                           4, new RequestInfo("/#4", 71, 1, 0)
                                                                       },
                                                                       {
                                                                           5, new RequestInfo("/#5", 63, 31, 77)
                                                                       },
                                                                       {
                                                                           6, new RequestInfo("/#6", 75, 60, 0)
                                                                       },
                                                                       {
                                                                           7, new RequestInfo("/#7", 75, 960, 0)
                                                                       },
                                                                       {
                                                                           8, new RequestInfo("/#8", 95, 36, 0)
                                                                       },
                                                                       {
                                                                           9, new RequestInfo("/#9", 103, 15, 0)
                                                                       },
                                                                       {
                                                                           10, new RequestInfo("/#J", 31, 10, 0)
                                                                       },
                                                                       {
                                                                           11, new RequestInfo("/#B", 95, 1, 0)
                                                                       },
                                                                       {
                                                                           12, new RequestInfo("/#C", 63, 1, 0)
                                                                       },
                                                                       {
                                                                           13, new RequestInfo("/#D", 70, 1, 0)
                                                                       },
                                                                       {
                                                                           14, new RequestInfo("/?!", 70, 1, 0)
                                                                       }
                                                                   };
    }
}
