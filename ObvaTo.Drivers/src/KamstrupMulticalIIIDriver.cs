/*
 * Builds ASCII requests for a meter that answers in text lines, and turns its replies into single
 * table values or archive rows. OnProcessRequestReadInternal picks a RequestInfo from a static
 * table by the task's Format id and sends its request string. OnProcessResponse looks up the same
 * entry and routes by its request string: single values go to GetParsedParam and archives go to
 * ParseArchive. GetParsedParam compares a field cut at a fixed byte position with the same field
 * found by splitting the line. GetSettings derives units and scaling from the Mode1 and Mode2
 * device settings. Errors travel in data.Error, and once one is set the remaining steps stop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.EquipType.Specified.Multical.Common;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Drivers.Kamstrup;
using static ObvaTo.Data.MulticalMeasureUnitHelper;

namespace ObvaTo.Drivers
{
    public class KamstrupMulticalIIIDriver : KamstrupMulticalOldBaseDriver
    {

        /// <summary>
        /// Passes the MulticalIII protocol to the base driver; per-request behaviour comes from the
        /// overrides below.
        /// </summary>
        public KamstrupMulticalIIIDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.MulticalIII)
        {
        }

        /// <summary>
        /// Request table keyed by the task's ReqParam.Format id; only ids 1 to 5 and 14 exist, and
        /// any other id makes GetRequestInfoById return null, which every caller reports as an
        /// unspecified request error. Only the entry for id 5 has non-zero values in its last two
        /// constructor arguments.
        /// </summary>
        private static Dictionary<int, RequestInfo> RequestsInfo = new Dictionary<int, RequestInfo>()
        {
            {1, new RequestInfo("/#1", 80-1, 1, 0) },
            {2, new RequestInfo("/#2", 84-1, 1, 0) },
            {3, new RequestInfo("/#3", 76-1, 1, 0) },
            {4, new RequestInfo("/#4", 72-1, 1, 0) },
            {5, new RequestInfo("/#5", 64 - 1, 31, 78-1) },
            {14, new RequestInfo("/?!", 71-1, 1, 0) }

        };

        public static RequestInfo GetRequestInfoById(int id)
        {
            // Returns null instead of throwing for an unknown id, so each caller checks the result
            // before use.
            return RequestsInfo.TryGetValue(id, out var result) ? result : null;
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var request = new List<byte>();
            RequestInfo requestInfo;

            // When a whole-table read asks for the archive structure, entry 1 is sent whatever
            // Format holds; the response side still resolves its entry from Format.
            if (data.EquipTask.ReqParam.Property == (byte)TableRangeRowPropertyEnum.All && IsGetArchiveStructure(data))
                requestInfo = GetRequestInfoById(1);
            else
                requestInfo = GetRequestInfoById(data.EquipTask.ReqParam.Format);

            if (requestInfo == null)
            {
                data.Error = ErrorEnum.ErrorDeviceFormedRequestUnspecifiedError;
                return;
            }
            request.AddRange(requestInfo.Request);
            // Each request ends with carriage return and line feed, 0x0D 0x0A.
            request.Add(0x0D);
            request.Add(0x0A);

            // An error already present on data, other than Unknown or Ok, leaves RequestData
            // unset.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                return;
            // RequestData is sized to the exact byte count: the request string plus the two
            // terminator bytes.
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var tableKey = string.Empty;
            // The entry is resolved from Format again, so it matches the request sent, except in
            // the structure case where entry 1 was sent.
            var requestInfo = GetRequestInfoById(data.EquipTask.ReqParam.Format);
            if (requestInfo == null)
            {
                data.Error = ErrorEnum.ErrorDeviceFormedRequestUnspecifiedError;
                return;
            }
            // Switches on the entry's request string against the base class constants; a string
            // that matches none of them leaves tableKey empty, so an empty Value is stored with
            // Ok.
            switch (requestInfo.ReqString)
            {
                //Запрос динамических данных долговременной памяти
                case REQ_1:
                case REQ_2:
                case REQ_3:
                case REQ_4:
                    // GetParsedParam may set data.Error and return an empty string; the error
                    // check after the switch then keeps the Ok result from being written.
                    tableKey = GetParsedParam(data).SetFrames();
                    break;
                //Запрос архива
                case REQ_5:
                    // For a structure request the reply body is not parsed; Value is built from
                    // the table's field names instead.
                    if (IsGetArchiveStructure(data))
                    {
                        data.TableKey = data.EquipTask.RowKey;
                        data.Value = GetFieldNameStrings(data, false).SetFramesAndJoin();
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    // On error ParseArchive returns whatever rows it holds, but they are not added
                    // once data.Error is set.
                    var parsedArchive = ParseArchive(data);
                    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                        return;
                    data.EquipTask.Rows.AddRange(parsedArchive);
                    data.Error = ErrorEnum.Ok;
                    // ParseArchive yields one row for every stamp in the requested range, so the
                    // task's rows are complete after this single reply.
                    data.EquipTask.RowComplete = true;
                    return;
            }
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
                return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = tableKey;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Распаковка ответа на ОДПД
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            //В случае некорректного значения возвращается исходная строка
            object receivedParameter = null;

            // RawDataType serves here as a byte offset into the raw reply and RawDataSize as a
            // length, so the parameter is cut from fixed positions; the split line below gives a
            // second copy of the same field to compare against.
            var receivedCommand = data.ResponseData.Skip(data.EquipTask.ReqParam.RawDataType)
                .Take(data.EquipTask.ReqParam.RawDataSize).ToArray();
            var receivedString = Encoding.ASCII.GetString(receivedCommand);
            // The whole reply is decoded as ASCII and split into fields; ReadCode selects the
            // field.
            var jsonData = Encoding.ASCII.GetString(data.ResponseData);
            var splittedStrings = SplitResponseLine(jsonData);
            //Отдельная проверка для даты
            if (data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.Date)
            {
                // ReadCode is a zero-based field index, so the split line needs at least
                // ReadCode+1 parts. Both branches check this and report a short message.
                if (splittedStrings.Count() < data.EquipTask.ReqParam.ReadCode+1)
                {
                    data.Error = ErrorEnum.ErrorDeviceMessageShorterThanProtocolPermits;
                    return string.Empty;
                }
                var receivedDateString = splittedStrings[data.EquipTask.ReqParam.ReadCode];
                // A mismatch between the fixed-position slice and the split field means the reply
                // layout differs from what the table expects, and it is reported as a short
                // message.
                if (receivedString != receivedDateString)
                {
                    data.Error = ErrorEnum.ErrorDeviceMessageShorterThanProtocolPermits;
                    return string.Empty;
                }
                // The field has seven characters: a leading zero, a two-digit year, month and day.
                // If it does not parse, receivedParameter stays null and the raw string is
                // returned instead.
                if (DateTime.TryParseExact(receivedString, "0yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None,
                    out var date))
                {
                    // Rebuilds the value with zero time so only the calendar day is kept.
                    receivedParameter = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                }
            }
            else 
            {
                // A ReadCode beyond the split parts is reported as a short message.
                if (splittedStrings.Count() < data.EquipTask.ReqParam.ReadCode+1)
                {
                    data.Error = ErrorEnum.ErrorDeviceMessageShorterThanProtocolPermits;
                    return string.Empty;
                }
                var receivedDataString = splittedStrings[data.EquipTask.ReqParam.ReadCode];
                if (receivedString != receivedDataString)
                {
                    data.Error = ErrorEnum.ErrorDeviceMessageShorterThanProtocolPermits;
                    return string.Empty;
                }
                if (data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.Hour)
                {
                    // Same seven-character layout with hours, minutes and seconds; for example
                    // "0090502" becomes "9:5:2", since the parts are not zero-padded.
                    if (DateTime.TryParseExact(receivedString, "0HHmmss", CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out var date))
                    {
                        receivedParameter = $"{date.Hour}:{date.Minute}:{date.Second}";
                    }
                }
                else if (data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.DateDM)
                {
                    if (DateTime.TryParseExact(receivedString, "0yyMMdd", CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out var date))
                    {
                        // Formats as day-month-year without padding.
                        receivedParameter = $"{date.Day}-{date.Month}-{date.Year}";
                    }
                }
                else if (data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.DDMM)
                {
                    // Cuts day and month from the 0yyMMdd layout, where positions 3-4 hold the
                    // month and 5-6 the day. Days above 28 or months outside 1 to 12 fail the
                    // check, so the raw string is returned.
                    if (int.TryParse(receivedString.Substring(5, 2), out var day) &&
                        int.TryParse(receivedString.Substring(3, 2), out var month) &&
                        day >= 1 && day <= 28 && month >= 1 && month <= 12)
                    {
                        receivedParameter = $"{day}-{month}";
                    }
                }
                else if (data.EquipTask.ReqParam.ParamNumber == 1001)
                {
                    if (int.TryParse(receivedString.Substring(5, 2), out var day) && day >= 1 && day <= 28)
                    {
                        receivedParameter = day;
                    }
                }

                else if (data.EquipTask.ReqParam.ParamNumber == 1002)
                {
                    if (int.TryParse(receivedString.Substring(3, 2), out var month) && month >= 1 && month <= 12)
                    {
                        receivedParameter = month;
                    }
                }
                else
                {
                    // Both comma and dot become the current culture's decimal separator before
                    // parsing with that culture, so "12.5" and "12,5" give the same number on any
                    // machine locale.
                    if (double.TryParse(
                        receivedString.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator),
                        out var number))
                    {
                        // With a unit set, the number is converted and returned as the value, a
                        // tab, then the unit text; this return skips the null and error checks at
                        // the end of the method.
                        if (data.EquipTask.ReqParam.MeasureUnitCode != (int)MeasureUnitTypeEnum.None)
                        {
                            //СПЕЦИФИЧНО Для нетиповых параметров настройки устанавливаются по Mode2
                            var tableFieldSettings = GetSettings(data);
                            return
                                $"{ConvertDataValueToStrValue(tableFieldSettings.Convert.Convert(number), true)}\t{tableFieldSettings.MeasureUnit.Type.MeasureUnitToString()}";
                        }

                        receivedParameter = number.ToString();
                    }
                }
            }
            // Any branch that could not parse its value leaves receivedParameter null, so the raw
            // field text is returned as it came.
            if (receivedParameter == null)
            {
                receivedParameter = receivedString;
            }
            if (data.Error != ErrorEnum.Ok && data.Error !=ErrorEnum.Unknown)
            {
                return string.Empty;
            }
            if (receivedParameter == null)
            {
                data.Error = ErrorEnum.ErrorDeviceFormedRequestUnspecifiedError;
                return string.Empty;
            }
            return ConvertDataValueToStrValue(receivedParameter, true);
        }

        //API для вычленения настроек из DeviceInformation
        private TableFieldSettings GetSettings(ProcessResponseData data)
        {
            // The result depends on ParamNumber first and the unit second; Mode1 and Mode2 are
            // read by fixed character positions, so each must be long enough for the substrings
            // taken.
            var measureUnit = (MeasureUnitTypeEnum) data.EquipTask.ReqParam.MeasureUnitCode;
            int? measureGroup = data.EquipTask.ReqParam.MeasureUnitGroup;
            //если одно из этих нетиповых параметров то получаем настройки из значения Mode2
            //вычленяем из Mode2 фрагмент символов параллельно переводя в int
            if (data.EquipTask.ReqParam.ParamNumber == 1003 || data.EquipTask.ReqParam.ParamNumber == 1004)
                if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Mode2"].Substring(3, 2), out var ffgg))
                    //если полученный фрагмент корректен определяем настройку по коду
                    return MulticalIIICodes.GetSettingsByFFGGCode(ffgg);

            // For 1003 and 1004, an unparsable Mode2 slice falls through to the rules below.
            // ParamNumber 1007 takes its group from the first two Mode2 characters, and when they
            // parse the date and time early return is skipped.
            if (data.EquipTask.ReqParam.ParamNumber == 1007 &&
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings["Mode2"].Substring(0, 2), out var dd))
                //через код ДД определяем группу для нетипового параметра
                measureGroup = (int)MulticalIIICodes.GetMeasureGroupByDDCode(dd);
            //если код это дата или время, то настройки определяются только единицей измерения
            else if (measureUnit == MeasureUnitTypeEnum.Day || measureUnit == MeasureUnitTypeEnum.DateDM ||
                     measureUnit == MeasureUnitTypeEnum.Hour || measureUnit == MeasureUnitTypeEnum.Date)
                return new TableFieldSettings(measureUnit);

            //то же самое для кодов 1005(Software version) и 1006(Hardware version)
            if (data.EquipTask.ReqParam.ParamNumber == 1005 || data.EquipTask.ReqParam.ParamNumber == 1006)
            {
                //для них группа это CCC разряд в Mode2
                var ccc = data.EquipTask.Equip.EquipDef.Settings["Mode2"].Substring(2, 1);
                // Mode2 character 2 sets the group: 1, 2, 3, 5 and 9 mean energy; 6 and 7 force
                // kWh with power consumption; 0, 4, 8 and A return the unit alone; any other
                // character keeps the group as given.
                if (ccc == "1" || ccc == "2" || ccc == "3" || ccc == "5" || ccc == "9")
                    measureGroup = (int)MeasureUnitGroupTypeEnum.Energy;
                else if (ccc == "6" || ccc == "7")
                {
                    measureUnit = MeasureUnitTypeEnum.kWh;
                    measureGroup = (int)MeasureUnitGroupTypeEnum.PowerConsumption;
                }
                else if (ccc == "0" || ccc == "4" || ccc == "8" || ccc == "A")
                    return new TableFieldSettings(measureUnit);
            }
            //если группы нет, тогда устанавливаем её по единице измерения
            else if (!measureGroup.HasValue && data.EquipTask.ReqParam.MeasureUnitCode != (int)MeasureUnitTypeEnum.None)
                measureGroup = (int)MeasureUnitHelper.MeasureUnits[measureUnit].Group.Type;
            // Without a group only the unit is known, so the settings carry no conversion.
            if (!measureGroup.HasValue)
                return new TableFieldSettings(measureUnit);
            var type = (MeasureUnitGroupTypeEnum)measureGroup;
            // Mode1 characters 2 to 4 form the three-character CCC code used as the tariff number.
            var tariffNumber = data.EquipTask.Equip.EquipDef.Settings["Mode1"].Substring(2, 3);
            // Energy units also depend on Mode1 character 1, the B code, which is mapped to a unit
            // type.
            if (type == MeasureUnitGroupTypeEnum.Energy)
            {
                //код B это тип измерения переводим его в нормализованный перечисляемый тип
                var measureUnitType =
                    GetMeasureUnitByBCode(data.EquipTask.Equip.EquipDef.Settings["Mode1"].Substring(1, 1));
                //код CCC это номер тарифа
                return MulticalIIICodes.GetSettingsByCCC(tariffNumber, type, measureUnitType);
            }
            // Power values are multiplied by 100 and keep the requested unit.
            if (type == MeasureUnitGroupTypeEnum.PowerConsumption || type == MeasureUnitGroupTypeEnum.PowerFlow)
                return new TableFieldSettings(measureUnit, new ConvertInfo(ConvertTypeEnum.Mul, 100));
            // Other groups resolve from CCC alone, with no unit type.
            return MulticalIIICodes.GetSettingsByCCC(tariffNumber, type, MeasureUnitTypeEnum.None);
        }

        /// <summary>
        /// Turns a multi-line archive reply into one Row per stamp from ArchiveRange.TimeStart to
        /// TimeEnd, both ends included. Each line after the header becomes a KamstrupArchiveRecord
        /// keyed by its Time field, and the other fields become cells in table order. Stamps
        /// without a record get a no-data row. A field whose split value differs from its
        /// fixed-position slice stops parsing with DatabaseError, and the list returned then is
        /// empty, because rows are only built afterwards.
        /// </summary>
        protected IEnumerable<Row> ParseArchive(ProcessResponseData data)
        {
            //Для хранения результата
            var parsedRows = new List<Row>();
            //Проверка ответа на ошибки
            if (GetRequestInfoById(data.EquipTask.ReqParam.Format) == null)
            {
                data.Error = ErrorEnum.ErrorDeviceFormedRequestUnspecifiedError;
                return parsedRows;
            }
            var deviceRawArchive = new List<KamstrupArchiveRecord>();

            //Создаем лист для строк архива, пропуская строку заголовков
            var rows = SplitLines(data.ResponseData).Skip(1).ToList();
            //Создаем лист для полей, принадлежащих к таблице архива
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info =>
                info.StoreNatural != null && info.DataTypeRealDevice != null);

            //Перебираем строки
            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var receivedRow = rows[rowIndex];
                var splittedStrings = SplitResponseLine(receivedRow);
                //Исследуем каждый столбец
                foreach (var field in fields)
                {
                    // Bag must hold an int, the field's column index into the split line; anything
                    // else is treated as a table definition error.
                    if (field.DataTypeRealDevice.Bag == null || !(field.DataTypeRealDevice.Bag is int))
                    {
                        data.Error = ErrorEnum.DatabaseError;
                        return parsedRows;
                    }

                    var fieldIndex = (int) field.DataTypeRealDevice.Bag;

                    var receivedString = splittedStrings[fieldIndex];
                    if (field.StoreNatural != null && (field.StoreNatural.DataType.Type == typeof(DateTime) ||
                                                       field.StoreNatural.DataType.Type == typeof(DateTime?)))
                    {
                        // The split value must equal the characters at Offset and Size of the raw
                        // line, the same two-way check as in GetParsedParam.
                        if (receivedString != string.Concat(receivedRow.Skip(field.DataTypeRealDevice.Offset)
                            .Take(field.DataTypeRealDevice.Size)))
                        {
                            data.Error = ErrorEnum.DatabaseError;
                            return parsedRows;
                        }

                        // The Time field opens a new record, and later fields of the same line
                        // append to the last record, so Time must come before the other fields in
                        // table order.
                        if (field.Name == "Time")
                        {
                            //В первой строке распаршиваем дату
                            if (!DateTime.TryParseExact(receivedString, "0yyMMdd", CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out var time))
                            {
                                // A line whose date does not parse is dropped; the loop moves on
                                // to the next line.
                                break;
                            }

                            //Добавляем новый элемент с датой
                            deviceRawArchive.Add(new KamstrupArchiveRecord(new TableKey(time)));
                        }
                        else
                        {
                            //Парсим дату и добавляем строковое представление к результирующему массиву
                            if (!DateTime.TryParseExact(receivedString, "0yyMMdd", CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out var date))
                            {
                                // An unparsable date is stored as an empty cell, so every record
                                // keeps the same cell count.
                                deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(string.Empty, true));
                            }
                            else
                            {
                                deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(date, true));
                            }
                        }
                    }
                    else if (field.Name.StartsWith("InfoCode"))
                    {
                        if (receivedString != string.Concat(receivedRow.Skip(field.DataTypeRealDevice.Offset)
                            .Take(field.DataTypeRealDevice.Size)))
                        {
                            data.Error = ErrorEnum.DatabaseError;
                            return parsedRows;
                        }

                        // Info codes are parsed as a byte, 0 to 255; any other text becomes an
                        // empty cell.
                        if (byte.TryParse(receivedString, out var infoCode))
                        {
                            deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(infoCode, true));
                        }
                        else
                        {
                            deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(string.Empty, true));
                        }
                    }
                    else
                    {
                        if (receivedString != string.Concat(receivedRow.Skip(field.DataTypeRealDevice.Offset)
                            .Take(field.DataTypeRealDevice.Size)))
                        {
                            data.Error = ErrorEnum.DatabaseError;
                            return parsedRows;
                        }

                        //Остальные значения типа double добавляем к результирующему массиву
                        receivedString = receivedString.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                        if (double.TryParse(receivedString, out var dataValue))
                        {
                            deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(dataValue, true));
                        }
                        else
                        {
                            // A value that is not a number is kept as its normalized text rather
                            // than dropped.
                            deviceRawArchive.Last().AddCell(ConvertDataValueToStrValue(receivedString, true));
                        }
                    }
                }
            }

            // This list is reused for every stamp and cleared at the end of each pass.
            var requestedArchiveDates = new List<string>();
            //Проходим от начала до конца архива
            for (var stamp = data.EquipTask.ArchiveRange.TimeStart;
                stamp <= data.EquipTask.ArchiveRange.TimeEnd;
                stamp++)
            {
                //Получаем запись относящуюся к подходящему времени
                var record = deviceRawArchive.Find(rec => rec.TableKey.GetTime() != DateTime.MinValue &&
                    new ArchiveTimeStamp(data.EquipTask.Span, rec.TableKey.GetTime()) == stamp);
                if (record != null)
                {
                    //Добавляем его, если найден
                    requestedArchiveDates.Add(ConvertDataValueToStrValue(record.TableKey.GetTime(), true));
                    requestedArchiveDates.AddRange(record.Cells);
                    parsedRows.Add(new Row(record.TableKey)
                    {
                        Result = ErrorEnum.Ok,
                        Value = requestedArchiveDates.SetFramesAndJoin()
                    });
                }
                else
                {
                    //Добавляем строку без данных
                    requestedArchiveDates.AddRange(GetStringsNoData(stamp.Time));
                    parsedRows.Add(new Row(new TableKey(stamp.Time))
                    {
                        Result = ErrorEnum.Ok,
                        Value = requestedArchiveDates.SetFramesAndJoin()
                    });
                }
                requestedArchiveDates.Clear();
            }
            return parsedRows;
        }
                
        /// <summary>
        /// Returns the entry's ResponseTimeout only for whole-table reads with a RowKey; other
        /// requests and unknown Format ids give null.
        /// </summary>
        public override int? GetRequestTimeOut(GroupConnectionDef groupConnection, EquipRequest equipRequest)
        {
            if (equipRequest.Task.ReqParam.Property == (byte)TableRangeRowPropertyEnum.All &&
                equipRequest.Task.RowKey != null)
            {
            var requestInfo = GetRequestInfoById(equipRequest.Task.ReqParam.Format);
            return requestInfo?.ResponseTimeout;
            }
            return null;
        }
    }
}
