/*
 * Builds read requests and decodes replies for one device type. Every request starts with byte
 * 0x85. For current parameters it is followed by a function number. For archive format 65 it is
 * followed by either structure code 3 or bytes supplied by a TSSh1M02TagInfo tag. Archive replies
 * are fed back to that tag, which is kept on the task between request and response, and may
 * trigger another request; parameter replies are decoded from a fixed 16-byte window by format and
 * read code, then paired with a measure unit.
 */
using ObvaTo.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers
{
    public class TSSh1M02Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// Selects the archive path in both request building and response parsing; every other
        /// format is treated as a single current-parameter read.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;

        /// <summary>
        /// Formats 300 to 304 each have their own branch in GetParsedParam and bypass the read-code
        /// switch.
        /// </summary>
        public const int FORMAT_COEFFICIENT = 300;
        public const int FORMAT_THERMAL_ENERGY_MEASURE = 301;
        public const int FORMAT_QUANTITY_OF_WATER_MEASURE = 302;
        public const int FORMAT_PRESSURE_STATUS = 303;
        public const int FORMAT_USER_SERIAL_NUMBER = 304;

        public TSSh1M02Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Produces RequestData as the byte list built here, setting Error to Ok only when the
        /// request is complete.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var buffer = new List<byte>();

            buffer.Add(0x85);

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                // Error is reset before the archive step so that the check after it only reacts to
                // errors that step sets.
                data.Error = ErrorEnum.Ok;
                ProcessArchiveRequest(data, buffer);
                if (data.Error != ErrorEnum.Ok)
                {
                    // Returning here leaves RequestData unassigned and keeps the error from
                    // ProcessArchiveRequest.
                    return;
                }
            }
            else
            {
                // The function number is cut to its low byte by the cast, so for example 300 would
                // become 44.
                buffer.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            }

            data.RequestData = new byte[buffer.Count];
            buffer.CopyTo(data.RequestData);

            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Appends the archive part of the request after the leading 0x85.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (IsGetArchiveStructure(data))
            {
                // A structure request is just the two bytes 0x85, 3 and needs no tag.
                request.Add(3);
                return;
            }

            // Any other archive request needs a TSSh1M02TagInfo on the task, because that tag
            // decides which bytes to send.
            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TSSh1M02TagInfo))
            {
                data.Error = ErrorEnum.TagInfoError;
                return;
            }

            var tag = (TSSh1M02TagInfo)data.EquipTask.Tag;
            tag.FillRequestArchive(data, request);
            // The tag is written back so the response side reads the same object that built this
            // request.
            data.EquipTask.Tag = tag;
        }

        /// <summary>
        /// Both branches run their parser first and only then check Error, so a parser failure
        /// leaves Value and TableKey unchanged.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string strData = string.Empty;
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                strData = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                strData = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // Unknown is tolerated alongside Ok, so a reply that set no explicit error is still
            // stored.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            // On both paths the key ends as the task's RowKey, assigned after the parsing calls
            // have run.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = strData;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Returns field names for a structure request; otherwise it returns a corrected record
        /// time followed by field values, no-data strings, or an empty list on error or retry.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> ret = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                // A structure reply starts a fresh tag, so later archive requests begin from empty
                // tag state.
                var newTag = new TSSh1M02TagInfo();
                data.EquipTask.Tag = newTag;
                ret = GetFieldNameStrings(data, true).ToList();

                return ret;
            }

            if (data.EquipTask.Tag == null || !(data.EquipTask.Tag is TSSh1M02TagInfo))
            {
                data.Error = ErrorEnum.TagInfoError;
                return ret;
            }

            TSSh1M02TagInfo tag = (TSSh1M02TagInfo)data.EquipTask.Tag;
            // The task timestamp is read before the tag processes the reply and is later used as
            // the lookup key into the tag's stored answers.
            var taskTimeStamp = data.EquipTask.TimeStampRow;
            // The tag consumes the reply and may set data.Error, which is checked immediately
            // after.
            tag.ResponseAnswer(data);
            data.EquipTask.Tag = tag;
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return ret;
            }

            if (tag.NeedRetry())
            {
                // When the tag wants another exchange, a new request is built from the same data
                // and nothing is returned for this reply.
                OnProcessRequest(data);
                return ret;
            }

            if (tag.ArchiveResponsesDictionary.ContainsKey(taskTimeStamp))
            {
                if (tag.ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out Tuple<DateTime?, byte[], int> dictVal))
                {
                    // Item1 is the time stored with the record and must be non-null here; it is
                    // converted to contract start and back so the reported time matches the
                    // table's contract-aligned rows.
                    var taskTimeStampUsed = new ArchiveTimeStamp(data.EquipTask.Span, dictVal.Item1.Value, null);
                    var contractTimeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(taskTimeStampUsed);
                    var correctedArchiveTime = data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractTimeStamp);

                    // The record time string comes first, then one value per archive field from
                    // ParseArchive.
                    ret.Add(correctedArchiveTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    ret.AddRange(ParseArchive(data, taskTimeStamp));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(contractTimeStamp));
                    data.EquipTask.Tag = tag;
                }
            }
            else
            {
                data.EquipTask.Tag = tag;
                // With no stored answer for this timestamp, the row time is aligned the same way
                // and reported as a no-data row.
                var cts = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime(), null));
                data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(cts));

                return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(cts));
            }

            return ret;
        }

        /// <summary>
        /// Decodes one stored archive record into strings, one per table field that has
        /// StoreNatural and is not named Time, in table field order.
        /// </summary>
        private IEnumerable<string> ParseArchive(ProcessResponseData data, ArchiveTimeStamp taskTimeStamp)
        {
            List<string> ret = new List<string>();

            var listFieldInfo = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && !info.Name.Equals("Time")).ToList();
            object dataValue = null;
            TSSh1M02TagInfo tag = (TSSh1M02TagInfo)data.EquipTask.Tag;
            foreach (var fieldInfo in listFieldInfo.ToList())
            {
                // Offset is the byte position of the field inside the record; fields without
                // device type info default to 0 but are then skipped by the next check.
                int offset = fieldInfo.DataTypeRealDevice?.Offset ?? 0;

                if (fieldInfo.DataTypeRealDevice != null && fieldInfo.StoreNatural != null
                    && tag.ArchiveResponsesDictionary.TryGetValue(taskTimeStamp, out Tuple<DateTime?, byte[], int> dictValue))
                {
                    // Each field decodes from its own copy of the stored record bytes.
                    byte[] receivedBuffer = new byte[dictValue.Item2.Length];
                    Array.Copy(dictValue.Item2, receivedBuffer, dictValue.Item2.Length);
                    if (receivedBuffer != null)
                    {
                        dataValue = null;
                        // Bag must be a TSSh1M02ArchiveStructure or the cast throws. Values are
                        // little-endian and unscaled: read codes 1 to 4 take two bytes, for
                        // example 0x34, 0x12 gives 4660.
                        switch (((TSSh1M02ArchiveStructure)fieldInfo.DataTypeRealDevice.Bag).ReadCode)
                        {
                            case 1:
                            case 2:
                                dataValue = (double)(receivedBuffer[offset + 1] * 256 + receivedBuffer[offset]);
                                break;
                            case 3:
                            case 4:
                                dataValue = (double)(receivedBuffer[offset + 1] * 256 + receivedBuffer[offset]);
                                break;
                            case 5:
                            case 6:
                                // Codes 5 and 6 take a single byte.
                                dataValue = (double)receivedBuffer[offset];
                                break;
                            case 8:
                                // Codes 8, 11, 13 and 15 take three bytes, for example 0x01, 0x00,
                                // 0x01 gives 65537.
                                dataValue = (double)(receivedBuffer[offset + 2] * 65536 + receivedBuffer[offset + 1] * 256 + receivedBuffer[offset]);
                                break;
                            case 11:
                            case 13:
                            case 15:
                                dataValue = (double)(receivedBuffer[offset + 2] * 65536 + receivedBuffer[offset + 1] * 256 + receivedBuffer[offset]);
                                break;
                        }

                        // Read codes not listed leave dataValue null, and that null is still
                        // passed on for conversion, so the field keeps its place in the output.
                        ret.Add(ConvertDataValueToStrValue(dataValue, true));
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the decoded value and unit name joined by a tab, or an empty string when no unit
        /// is found.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataValue = null;
            // RawDataOffset must have a value; it indexes into the 16-byte window, and multi-byte
            // codes read up to offset + 8.
            var offset = data.EquipTask.ReqParam.RawDataOffset.Value;
            byte[] receivedBytes = new byte[16];
            // Only the first 16 reply bytes are used; a shorter ResponseData makes the copy throw.
            Array.Copy(data.ResponseData, 0, receivedBytes, 0, 16);

            if (data.EquipTask.ReqParam.Format == TSSh1M02Driver.FORMAT_USER_SERIAL_NUMBER)
            {
                // The user serial number comes from the equipment definition, not from the reply.
                dataValue = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
            }
            else if (data.EquipTask.ReqParam.Format == TSSh1M02Driver.FORMAT_SERIALNUMBER)
            {
                // The serial number is two bytes, low byte first.
                dataValue = receivedBytes[offset + 1] * 256 + receivedBytes[offset];
            }
            else if (data.EquipTask.ReqParam.Format == 50)
            {
                // Format 50 returns a fixed text regardless of the reply.
                dataValue = "ТСШ";
            }
            else if (data.EquipTask.ReqParam.Format == 100)
            {
                // The date is read from bytes 0 to 4 whatever the offset is.
                if (GetParsedTSShDateTimeFromBCD(receivedBytes, out DateTime dateTime))
                {
                    dataValue = dateTime;
                }
                else
                {
                    data.Error = ErrorEnum.WrongFormat;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_COEFFICIENT)
            {
                dataValue = receivedBytes[offset];
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_ENERGY_MEASURE)
            {
                // Bit 1 of the byte, as 0 or 1; for 0x22 this gives 1.
                dataValue = ((receivedBytes[offset] & 0x02) >> 1);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_QUANTITY_OF_WATER_MEASURE)
            {
                // Bit 5; for 0x22 this also gives 1.
                dataValue = ((receivedBytes[offset] & 0x20) >> 5);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURE_STATUS)
            {
                // Bit 7; any byte of 0x80 or above gives 1.
                dataValue = ((receivedBytes[offset] & 0x80) >> 7);
            }
            else
            {
                // Units1 is used as a decimal exponent for the scaled read codes below.
                int sigFig = data.EquipTask.Equip.EquipDef.Settings.Units1;

                switch (data.EquipTask.ReqParam.ReadCode)
                {
                    case 1:
                    case 2:
                        // Two bytes divided by 100: 0x10, 0x27 is 10000, giving 100.
                        dataValue = ((receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / 100d);
                        break;
                    case 3:
                    case 4:
                        // With Units1 = 2, bytes 0x39, 0x30 (12345) give 123.45.
                        dataValue = ((receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / Math.Pow(10, sigFig));
                        break;
                    case 7:
                        // Code 7 uses one more decimal place than codes 3 and 4.
                        dataValue = ((receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / Math.Pow(10, sigFig + 1));
                        break;
                    case 8:
                    case 10:
                        dataValue = ((receivedBytes[offset + 2] * 65536 + receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / 100d);
                        break;
                    case 11:
                        // A whole part from bytes offset..offset+2 plus a fraction from
                        // offset+3..offset+5 scaled five places further; with Units1 = 0, a whole
                        // part of 5 and a fraction part of 12345 give 5.12345.
                        dataValue = (((receivedBytes[offset + 2] * 65536 + receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / Math.Pow(10, sigFig)) + ((receivedBytes[offset + 5] * 65536 + receivedBytes[offset + 4] * 256 + receivedBytes[offset + 3]) / Math.Pow(10, sigFig + 5)));
                        break;
                    case 17:
                        // Signed 16-bit value in the machine's byte order, starting at offset.
                        dataValue = BitConverter.ToInt16(receivedBytes, offset);
                        break;
                    case 13:
                    case 15:
                        // Like code 11, but the fraction is taken from offset+6..offset+8.
                        dataValue = (((receivedBytes[offset + 2] * 65536 + receivedBytes[offset + 1] * 256 + receivedBytes[offset]) / Math.Pow(10, sigFig)) + ((receivedBytes[offset + 8] * 65536 + receivedBytes[offset + 7] * 256 + receivedBytes[offset + 6]) / Math.Pow(10, sigFig + 5)));
                        break;
                }
            }

            // This runs even after a date error, so a missing unit replaces that error with
            // UnknownMeasureUnit.
            MeasureUnitInfo measureUnit = GetMeasureUnitInfo(data);
            if (measureUnit == null)
            {
                data.Error = ErrorEnum.UnknownMeasureUnit;
                return string.Empty;
            }

            return $"{ConvertDataValueToStrValue(dataValue, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnit)}";
        }

        /// <summary>
        /// Resolves a unit only for MeasureUnitCode 36; every other code returns null without
        /// setting an error.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                MeasureUnitInfo measureUnitInfo;
                MeasureUnitTypeEnum unit;
                // Codes 11 and 12 use the UnitCode2 setting: "0" maps to KVt_h and "1" to Gkal_h.
                if (data.EquipTask.ReqParam.ReadCode == 11 || data.EquipTask.ReqParam.ReadCode == 12)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                    {
                        case "0":
                            unit = MeasureUnitTypeEnum.KVt_h;
                            break;
                        case "1":
                            unit = MeasureUnitTypeEnum.Gkal_h;
                            break;
                        default:
                            data.Error = ErrorEnum.WrongSetting;    //неверный номер единицы измерения мощности
                            return null;
                    }
                }
                else if (data.EquipTask.ReqParam.ReadCode == 7)
                {
                    // Code 7 also reads UnitCode2, but maps it to flow units.
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode2"])
                    {
                        case "0":
                            unit = MeasureUnitTypeEnum.Kg_h;
                            break;
                        case "1":
                            unit = MeasureUnitTypeEnum.T_h;
                            break;
                        default:
                            data.Error = ErrorEnum.WrongSetting;    //неверный номер единицы измерения расходов
                            return null;
                    }
                }
                else if (data.EquipTask.ReqParam.ReadCode == 13 || data.EquipTask.ReqParam.ReadCode == 14 ||
                         data.EquipTask.ReqParam.ReadCode == 15 || data.EquipTask.ReqParam.ReadCode == 16)
                {
                    // Codes 13 to 16 read UnitCode3 for quantity units, while codes 3 and 4 read
                    // UnitCode3 for flow units.
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
                    {
                        case "0":
                            unit = MeasureUnitTypeEnum.M_cube;
                            break;
                        case "1":
                            unit = MeasureUnitTypeEnum.Ton;
                            break;
                        default:
                            data.Error = ErrorEnum.WrongSetting;    //неверный номер единицы измерения количества
                            return null;
                    }
                }
                else if (data.EquipTask.ReqParam.ReadCode == 3 || data.EquipTask.ReqParam.ReadCode == 4)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"])
                    {
                        case "0":
                            unit = MeasureUnitTypeEnum.M_cube_h;
                            break;
                        case "1":
                            unit = MeasureUnitTypeEnum.T_h;
                            break;
                        default:
                            data.Error = ErrorEnum.WrongSetting;    //неверный номер единицы измерения расходов
                            return null;
                    }
                }
                else
                {
                    // Any other read code under unit code 36 is treated as a setting error.
                    data.Error = ErrorEnum.WrongSetting;
                    return null;
                }

                // The chosen enum value must also have an entry in the shared unit table.
                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(unit, out measureUnitInfo))
                {
                    data.Error = ErrorEnum.MeasureUnitDontExist;
                    return null;
                }

                return measureUnitInfo;
            }

            return null;
        }

        /// <summary>
        /// Reads five BCD bytes in the order hours, minutes, day, month, two-digit year after 2000;
        /// for example 0x25 decodes to 25. Seconds are always 0.
        /// </summary>
        private bool GetParsedTSShDateTimeFromBCD(byte[] receivedBuffer, out DateTime dateTimeValue)
        {
            try
            {
                int hours = BitwiseHelper.BcdToDec(receivedBuffer[0]);
                int minutes = BitwiseHelper.BcdToDec(receivedBuffer[1]);
                int date = BitwiseHelper.BcdToDec(receivedBuffer[2]);
                int month = BitwiseHelper.BcdToDec(receivedBuffer[3]);
                int year = BitwiseHelper.BcdToDec(receivedBuffer[4]);

                dateTimeValue = new DateTime(year + 2000, month, date, hours, minutes, 0);
                return true;
            }
            catch
            {
                // Any exception, such as a month of 13 rejected by the DateTime constructor,
                // yields MinValue and false.
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }
    }
}
