/*
 * Decodes TMK-N12 heat meter responses: single parameter values chosen by format code, archive
 * record timestamps, and the fields of hourly and daily archive records. The constructor installs
 * the N12 helper, while the buffer accessors, the BCD and buffer-size helpers and the no-data
 * result come from the base driver. Both archive parsers walk the field layout of the requested
 * table, pick a decoding rule from each field name and read the raw record held in the task's
 * TempData, as the date parser also does. Failures surface through data.Error together with a
 * no-data result or a false return.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObvaTo.Data;

    /// <summary>
    /// Представляет драйвер теплосчетчика TMK-N12.
    /// </summary>
    public class TmkN12Driver : TmkNBaseDriver
    {
        #region constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса драйвера Тмк-н12.
        /// </summary>
        /// <param name="equipTypeInfo">Тип оборудования, для которого создается драйвер.</param>
        public TmkN12Driver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo) 
        {
            this.TmkNBaseHelper = new TmkN12Helper();
        }

        #endregion constructors

        #region methods

        /// <inheritdoc/>
        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            // Formats 406 and 407 decode one byte: the low five bits plus 4 form a mantissa and
            // the top bit selects a factor of 8. For 0x85 this gives (5 + 4) * 8 + 1 = 73; for
            // 0x05 the factor is 1, giving 10.
            if (data.EquipTask.ReqParam.Format == 406)
            {
                var dataByte = this.GetBufferPartByteParam(data);
                return ((dataByte & 0x1f) + 4) * Math.Pow(8.0, dataByte >> 7) + 1.0;
            }

            if (data.EquipTask.ReqParam.Format == 407)
            {
                var dataByte =this.GetBufferPartByteParam(data);
                // Bits 5-6 plus one add a further factor, because the shift binds tighter than the
                // &. For 0xE5 this gives (5 + 4) * 8 * (3 + 1) + 1 = 289.
                return ((dataByte & 0x1f) + 4) * Math.Pow(8.0, dataByte >> 7) * ((dataByte >> 5 & 3) + 1) + 1.0;
            }

            // The standard buffer is fetched only after the single-byte formats have returned, so
            // formats 406 and 407 never read it.
            var tempBuffer = this.GetBufferStandartParam(data);
            if (data.EquipTask.ReqParam.Format == 401)
            {
                // Keeps the low 14 bits, drops the lowest two and divides by 20. The bytes 0x90
                // 0x01 read little-endian as 400, giving 100 / 20 = 5.0.
                return ((BitConverter.ToUInt16(tempBuffer, 0) & 0x3fff) >> 2) / 20.0;
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                Array.Reverse(tempBuffer);
                return GetLongFromBCD(tempBuffer);
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                // Only the low nibble of byte 5 is kept before the in-place reverse, so the buffer
                // must hold at least six bytes or the indexer throws.
                tempBuffer[5] = (byte)(tempBuffer[5] & 0x0f);
                Array.Reverse(tempBuffer);
                return GetLongFromBCD(tempBuffer);
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                // A 12-bit mantissa is built from byte 0 plus the low nibble of byte 1 as bits
                // 8-11, then multiplied by 2 raised to the high nibble of byte 1. For 0x10 0x21
                // this gives (16 + 256) * 4 = 1088.
                return (tempBuffer[0] + ((tempBuffer[1] & 0x0f) << 8)) * Math.Pow(2, (tempBuffer[1] & 0xf0) >> 4);
            }

            return null;
        }

        /// <summary>
        /// Function 83 stamps an hourly record and function 82 a daily one. An impossible date
        /// built inside the try yields false with DateTime.MinValue instead of an exception.
        /// </summary>
        protected override bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            if (data.EquipTask.ReqParam.FunctionNumber == 83)
            {
                var YearDateTime = data.EquipTask.RowKey.GetTime();

                var hour1 = (data.EquipTask.TempData[1] >> 6);
                // hour1 is the top two bits of byte 1. hour2 joins bits 6-7 of byte 15 (as bits
                // 2-3) with bits 6-7 of byte 16, so its range is 0-15. Bytes 0x94, 0x40 and 0xC0
                // give hour1 = 2 and hour2 = 4 + 3 = 7. Both are read outside the try, so a record
                // shorter than 17 bytes throws out of this method.
                var hour2 = (byte)((data.EquipTask.TempData[15] & 0xc0) >> 4) + (byte)(data.EquipTask.TempData[16] >> 6);

                try
                {
                    // Year and month come from the row key, not from the record. The digits hour1
                    // and hour2 form the tens and units of the day (27 in the example), the low
                    // six bits of byte 1 (0x14 there) give the hour, and minute and second are
                    // fixed at 59.
                    archiveDate = new DateTime(
                     YearDateTime.Year,
                     YearDateTime.Month,
                     (BitwiseHelper.BcdToDec(hour1) * 10) + BitwiseHelper.BcdToDec(hour2),
                     BitwiseHelper.BcdToDec(data.EquipTask.TempData[1] & 0x3f),
                     59,
                     59);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }

            if (data.EquipTask.ReqParam.FunctionNumber == 82)
            {
                var YearDateTime = data.EquipTask.RowKey.GetTime();

                try
                {
                    // The year offset is added to 2000 only when the SoftwareVersion setting
                    // parses as an integer; otherwise the year stays 2000.
                    var year = 2000;
                    if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], out var SoftwareVersion))
                    {
                        if (SoftwareVersion == 1)
                        {
                            // Version 1 stores the offset in binary: bits 6-7 of byte 1 become
                            // bits 3-4, and bits 5-7 of byte 2 become bits 0-2. Bytes 0x40 and
                            // 0x61 give 8 + 3 = 11, so the year is 2011.
                            year += (((data.EquipTask.TempData[1] & 192) >> 6) << 3) + ((data.EquipTask.TempData[2] & 224) >> 5);
                        }
                        else
                        {
                            // Other versions assemble a BCD value from bit 7 of byte 1 (as 0x10),
                            // bits 5-7 of byte 2 (as bits 1-3) and bit 6 of byte 1 (as bit 0).
                            // Bytes 0xC0 and 0x20 give 0x10 + 0x02 + 0x01 = 0x13, so the year is
                            // 2013.
                            year += BitwiseHelper.BcdToDec(((int)(data.EquipTask.TempData[1] & 128) >> 3) + ((int)(data.EquipTask.TempData[2] & 224) >> 4) + ((int)(data.EquipTask.TempData[1] & 64) >> 6));
                        }
                    }

                    // The month is the low five bits of byte 2 and the day the low six bits of
                    // byte 1, both in BCD. The top bits of the same bytes carry the year, and the
                    // record is stamped 23:59:59.
                    archiveDate = new DateTime(
                     year,
                     BitwiseHelper.BcdToDec(data.EquipTask.TempData[2] & 0x1f),
                     BitwiseHelper.BcdToDec(data.EquipTask.TempData[1] & 0x3f),
                     23,
                     59,
                     59);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }

            // Any other function number is reported as a missing archive block header.
            data.Error = ErrorEnum.ArchiveBlockHeaderIsMissed;
            archiveDate = DateTime.MinValue;
            return false;
        }

        protected override IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            // The first table field is never read from the record, and fields that lack a device
            // data type or StoreNatural are skipped. The result therefore holds one string per
            // remaining field, in table order.
            foreach (var field in this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    object value = null;
                    if ((field.Name.Length == 2 && field.Name.StartsWith("Q")))
                    {
                        var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        code = GetNormalSizeBuffer(code);
                        // An empty normalised buffer drops every value parsed so far and returns
                        // no data for the whole record.
                        if (code.Length == 0)
                        {
                            data.Error = ErrorEnum.NoDataReturned;
                            return GetStringsNoData(data.EquipTask);
                        }

                        value = BitConverter.ToUInt32(code, 0);
                    }
                    else if (field.Name.Length == 2 && (field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                    {
                        // Flow values are 17 bits: two record bytes plus one flag bit of byte 17
                        // as bit 16. G1 with bytes 0x10 0x27 and bit 0 set reads as 0x012710 =
                        // 75536. Any other two-letter G or V name throws, and nothing here catches
                        // it.
                        var code = new byte[4];
                        if (field.Name.StartsWith("G1"))
                        {
                            code[0] = data.EquipTask.TempData[5];
                            code[1] = data.EquipTask.TempData[6];
                            code[2] = (byte)((data.EquipTask.TempData[17] & 1) >> 0);
                        }
                        else if (field.Name.StartsWith("G2"))
                        {
                            code[0] = data.EquipTask.TempData[7];
                            code[1] = data.EquipTask.TempData[8];
                            code[2] = (byte)((data.EquipTask.TempData[17] & 2) >> 1);
                        }
                        else if (field.Name.StartsWith("V3"))
                        {
                            code[0] = data.EquipTask.TempData[9];
                            code[1] = data.EquipTask.TempData[10];
                            code[2] = (byte)((data.EquipTask.TempData[17] & 4) >> 2);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }

                        value = BitConverter.ToUInt32(code, 0);
                    }
                    else if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                    {
                        var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        // Keeps 11 bits of the little-endian word, so the field size must be at
                        // least 2. The bytes 0xE8 0x83 give 0x83E8 & 0x7FF = 1000.
                        value = BitConverter.ToUInt16(code, 0) & 0x7ff;
                    }
                    else if (field.Name.Length == 3 && field.Name.StartsWith("t"))
                    {
                        // The field offset is ignored here: the high nibble of byte 14 becomes the
                        // high nibble and the high nibble of byte 12 the low one. Bytes 0x5A and
                        // 0x3C give 0x53 = 83.
                        value = (byte)((data.EquipTask.TempData[14] & 0xf0) + ((data.EquipTask.TempData[12] & 0xf0) >> 4));
                    }
                    else if (field.Name.Length == 5 && field.Name.StartsWith("Tраб"))
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] & 0x3f;
                    }
                    else if (field.Name == "Ошибки_A")
                    {
                        // Bits 3-7 come from the field's own byte, bit 2 from bit 3 of byte 14 and
                        // bit 1 from bit 3 of byte 12. The bytes 0xFF, 0x08 and 0x08 give 248 + 4
                        // + 2 = 254.
                        value = (data.EquipTask.TempData[field.DataTypeRealDevice.Offset] & 0xf8)
                            + ((data.EquipTask.TempData[14] & 0x8) >> 1)
                            + ((data.EquipTask.TempData[12] & 0x8) >> 2);
                    }
                    else if (field.Name == "Ошибки_B" || field.Name == "Ошибки_C")
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                    }
                    else if (field.Name.Length == 2 && field.Name.StartsWith("P"))
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                    }
                    else
                    {
                        // An unrecognised field name aborts the whole record with NoDataReturned.
                        data.Error = ErrorEnum.NoDataReturned;
                        return GetStringsNoData(data.EquipTask);
                    }

                    result.Add(this.ConvertDataValueToStrValue(value, true));
                }
            }

            return result;
        }

        protected override IEnumerable<string> ParseDailyArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            foreach (var field in this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    object value = null;
                    // Unlike the hourly record, every two-letter Q, G and V field is read from its
                    // own offset. The three-letter t value and the error bits come from bytes 19
                    // and 17 instead of 14 and 12.
                    if (field.Name.Length == 2 && (field.Name.StartsWith("Q") || field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                    {
                        var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        code = GetNormalSizeBuffer(code);
                        // An empty normalised buffer aborts the whole record as "no data", as in
                        // the hourly parser.
                        if (code.Length == 0)
                        {
                            data.Error = ErrorEnum.NoDataReturned;
                            return GetStringsNoData(data.EquipTask);
                        }

                        value = BitConverter.ToUInt32(code, 0);
                    }
                    else
                    {
                        if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                        {
                            var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                            value = BitConverter.ToUInt16(code, 0) & 0x7ff;
                        }
                        else if (field.Name.Length == 3 && field.Name.StartsWith("t"))
                        {
                            value = (byte)((data.EquipTask.TempData[19] & 0xf0) + ((data.EquipTask.TempData[17] & 0xf0) >> 4));
                        }
                        else if (field.Name.Length == 5 && field.Name.StartsWith("Tраб"))
                        {
                            var buff = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                            // Working time here is an 11-bit little-endian word rather than six
                            // bits of one byte.
                            value = BitConverter.ToUInt16(buff, 0) & 0x7ff;
                        }
                        else if (field.Name == "Ошибки_A")
                        {
                            value = (data.EquipTask.TempData[field.DataTypeRealDevice.Offset] & 0xf8) 
                                + ((data.EquipTask.TempData[19] & 0x8) >> 1) 
                                + ((data.EquipTask.TempData[17] & 0x8) >> 2);
                        }
                        else if (field.Name == "Ошибки_B" || field.Name == "Ошибки_C")
                        {
                            value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                        }
                        else if (field.Name.Length == 2 && field.Name.StartsWith("P"))
                        {
                            value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                        }
                        else
                        {
                            data.Error = ErrorEnum.NoDataReturned;
                            return GetStringsNoData(data.EquipTask);
                        }
                    }

                    result.Add(this.ConvertDataValueToStrValue(value, true));
                }
            }

            return result;
        }

        #endregion methods
    }
}
