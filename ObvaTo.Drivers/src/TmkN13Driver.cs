/*
 * Decodes TMK-N13 heat meter responses: single parameter values by format code, the fields of
 * hourly and daily archive records, and archive record timestamps. The format decoding and the
 * daily date rules match the N12 driver, but the record layouts differ, with wider heat values and
 * a ninth error bit. The constructor installs the N13 helper, and the buffer, BCD and no-data
 * helpers come from the base driver. The archive parsers walk the requested table's fields, read
 * the task's TempData according to each field name, and report failures through data.Error with a
 * no-data result.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObvaTo.Data;

    /// <summary>
    /// Представляет драйвер теплосчетчика TMK-N13.
    /// </summary>
    public class TmkN13Driver : TmkNBaseDriver
    {
        #region constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса драйвера Тмк-н13.
        /// </summary>
        /// <param name="equipTypeInfo">Тип оборудования, для которого создается драйвер.</param>
        public TmkN13Driver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo) 
        {
            this.TmkNBaseHelper = new TmkN13Helper();
        }

        #endregion constructors

        #region methods

        /// <inheritdoc/>
        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            // The byte is decoded as a mantissa and an exponent: the low five bits plus 4, times 8
            // when the top bit is set, plus 1. For 0x05 this gives 9 + 1 = 10.
            if (data.EquipTask.ReqParam.Format == 406)
            {
                var dataByte = this.GetBufferPartByteParam(data);
                return ((dataByte & 0x1f) + 4) * Math.Pow(8.0, dataByte >> 7) + 1.0;
            }

            if (data.EquipTask.ReqParam.Format == 407)
            {
                var dataByte = this.GetBufferPartByteParam(data);
                // Format 407 also multiplies by bits 5-6 plus one. For 0x65 this gives 9 * 1 * 4 +
                // 1 = 37.
                return ((dataByte & 0x1f) + 4) * Math.Pow(8.0, dataByte >> 7) * ((dataByte >> 5 & 3) + 1) + 1.0;
            }

            var tempBuffer = this.GetBufferStandartParam(data);
            if (data.EquipTask.ReqParam.Format == 401)
            {
                // The word is masked to 14 bits, shifted right by 2 and divided by 20. For 0x0190
                // this gives 100 / 20 = 5.0.
                return ((BitConverter.ToUInt16(tempBuffer, 0) & 0x3fff) >> 2) / 20.0;
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                Array.Reverse(tempBuffer);
                // Reversed in place, so the last received byte is the first one the BCD conversion
                // reads.
                return GetLongFromBCD(tempBuffer);
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                // The high nibble of byte 5 is cleared first, so the buffer must hold at least six
                // bytes or the indexer throws.
                tempBuffer[5] = (byte)(tempBuffer[5] & 0x0f);
                Array.Reverse(tempBuffer);
                return GetLongFromBCD(tempBuffer);
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                // The mantissa is byte 0 plus the low nibble of byte 1, scaled by 2 raised to the
                // high nibble of byte 1. For 0xFF 0x1F this gives 4095 * 2 = 8190.
                return (tempBuffer[0] + ((tempBuffer[1] & 0x0f) << 8)) * Math.Pow(2, (tempBuffer[1] & 0xf0) >> 4);
            }

            return null;
        }

        protected override IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            // Fields are walked in table order after the first one, and only those with both a
            // device data type and StoreNatural produce a string.
            foreach (var field in this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    object value = null;
                    // Every two-letter Q, G and V field in the hourly record is assembled from
                    // fixed record bytes; the field offsets are not used.
                    if (field.Name.Length == 2 && (field.Name.StartsWith("Q") || field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                    {
                        var code = new byte[4];
                        if (field.Name.StartsWith("Q1"))
                        {
                            code[0] = data.EquipTask.TempData[2];
                            code[1] = data.EquipTask.TempData[3];
                            code[2] = data.EquipTask.TempData[4];
                            // Heat values are 25 bits: three bytes plus bit 6 of byte 26 (byte 27
                            // for Q3) as bit 24. The bytes 0x01 0x00 0x00 with that bit set read
                            // as 0x01000001 = 16777217.
                            code[3] = (byte)((data.EquipTask.TempData[26] & 0x40) >> 6);
                        }
                        else if (field.Name.StartsWith("Q3"))
                        {
                            code[0] = data.EquipTask.TempData[5];
                            code[1] = data.EquipTask.TempData[6];
                            code[2] = data.EquipTask.TempData[7];
                            code[3] = (byte)((data.EquipTask.TempData[27] & 0x40) >> 6);
                        }
                        else if (field.Name.StartsWith("G1"))
                        {
                            code[0] = data.EquipTask.TempData[8];
                            code[1] = data.EquipTask.TempData[9];
                            // Flow values take two bytes plus one bit of byte 25 as bit 16. Bits 3
                            // to 7 of that byte serve G1, G2, G3, G4 and V5 in turn.
                            code[2] = (byte)((data.EquipTask.TempData[25] & 0x08) >> 3);
                        }
                        else if (field.Name.StartsWith("G2"))
                        {
                            code[0] = data.EquipTask.TempData[10];
                            code[1] = data.EquipTask.TempData[11];
                            code[2] = (byte)((data.EquipTask.TempData[25] & 0x10) >> 4);
                        }
                        else if (field.Name.StartsWith("G3"))
                        {
                            code[0] = data.EquipTask.TempData[12];
                            code[1] = data.EquipTask.TempData[13];
                            code[2] = (byte)((data.EquipTask.TempData[25] & 0x20) >> 5);
                        }
                        else if (field.Name.StartsWith("G4"))
                        {
                            code[0] = data.EquipTask.TempData[14];
                            code[1] = data.EquipTask.TempData[15];
                            code[2] = (byte)((data.EquipTask.TempData[25] & 0x40) >> 6);
                        }
                        else if (field.Name.StartsWith("V5"))
                        {
                            code[0] = data.EquipTask.TempData[16];
                            code[1] = data.EquipTask.TempData[17];
                            code[2] = (byte)((data.EquipTask.TempData[25] & 0x80) >> 7);
                        }
                        else
                        {
                            // Other two-letter names, such as Q2, throw, and nothing here catches
                            // it.
                            throw new NotSupportedException();
                        }

                        value = BitConverter.ToUInt32(code, 0);
                    }
                    else if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                    {
                        var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        value = BitConverter.ToUInt16(code, 0) & 0x7ff;
                    }
                    else if (field.Name.Length == 3 && field.Name.StartsWith("t"))
                    {
                        // Unlike the N12 record, a three-letter t value is the raw byte at the
                        // field's offset.
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                    }
                    else if (field.Name.Length == 5 && field.Name.StartsWith("Tраб"))
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] & 0x3f;
                    }
                    else if (field.Name == "Ошибки_дополн")
                    {
                        // This is a 9-bit value: the field's byte supplies bits 0-7 and bit 7 of
                        // byte 26 supplies bit 8. The byte 0x12 with byte 26 = 0x80 gives 0x0112 =
                        // 274. This branch must stay above the generic error branch, whose prefix
                        // also matches this name.
                        value = BitConverter.ToUInt16(new byte[] { 
                            data.EquipTask.TempData[field.DataTypeRealDevice.Offset],
                            (byte)((data.EquipTask.TempData[26] & 0x80) >> 7) }, 0);
                    }
                    else if (field.Name.StartsWith("Ошибки"))
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                    }
                    else if (field.Name.Length == 2 && field.Name.StartsWith("P"))
                    {
                        value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                    }
                    else
                    {
                        // An unknown field name discards the whole record as no data.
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
                    if (field.Name.Length == 2 && (field.Name.StartsWith("Q") || field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                    {
                        // Daily heat and flow values are read from each field's own offset, rather
                        // than assembled from fixed bytes as in the hourly record.
                        var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        code = GetNormalSizeBuffer(code);
                        value = BitConverter.ToUInt32(code, 0);
                    }
                    else
                    {
                        if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                        {
                            var code = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                            // The daily two-letter t value keeps all 16 bits, whereas the hourly
                            // one is masked to 11.
                            value = BitConverter.ToUInt16(code, 0);
                        }
                        else if (field.Name.Length == 3 && field.Name.StartsWith("t"))
                        {
                            value = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                        }
                        else if (field.Name.Length == 5 && field.Name.StartsWith("Tраб"))
                        {
                            var buff = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                            // Working time keeps 15 bits. The bytes 0x10 0xFF give 0xFF10 & 0x7FFF
                            // = 32528.
                            value = BitConverter.ToUInt16(buff, 0) & 0x7FFF;
                        }
                        else if (field.Name == "Ошибки_дополн")
                        {
                            // In the daily layout, the ninth bit comes from bit 7 of byte 36.
                            value = BitConverter.ToUInt16(new byte[] {
                            data.EquipTask.TempData[field.DataTypeRealDevice.Offset],
                            (byte)((data.EquipTask.TempData[36] & 0x80) >> 7)}, 0);
                        }
                        else if (field.Name.StartsWith("Ошибки"))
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

        /// <summary>
        /// Function 83 stamps an hourly record and function 82 a daily one. The daily branch
        /// matches the N12 driver bit for bit, while the hourly day digits sit in other bytes.
        /// </summary>
        protected override bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            if(data.EquipTask.ReqParam.FunctionNumber == 83)
            {
                var YearDateTime = data.EquipTask.RowKey.GetTime();

                // hour1 and hour2 are the high nibbles of bytes 19 and 21, so 0x1A and 0x5B give 1
                // and 5. They are read outside the try, so a short record throws out of this
                // method.
                var hour1 = data.EquipTask.TempData[19] >> 4;
                var hour2 = data.EquipTask.TempData[21] >> 4;

                try
                {
                    // Year and month come from the row key. hour1 and hour2 form the tens and
                    // units of the day (15 in the example), the low six bits of byte 1 give the
                    // hour, and minute and second are fixed at 59.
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
            
            if(data.EquipTask.ReqParam.FunctionNumber == 82)
            {
                var YearDateTime = data.EquipTask.RowKey.GetTime();

                try
                {
                    // Without a parsable SoftwareVersion setting, the year stays 2000.
                    var year = 2000;
                    if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], out var SoftwareVersion))
                    {
                        if (SoftwareVersion == 1)
                        {
                            // Version 1 stores a binary offset. Byte 1 = 0x80 and byte 2 = 0x20
                            // give (2 << 3) + 1 = 17, so the year is 2017.
                            year += (((data.EquipTask.TempData[1] & 192) >> 6) << 3) + ((data.EquipTask.TempData[2] & 224) >> 5);
                        }
                        else
                        {
                            // Other versions store a BCD offset. Byte 1 = 0x80 and byte 2 = 0x40
                            // give 0x10 + 0x04 + 0 = 0x14, so the year is 2014.
                            year += BitwiseHelper.BcdToDec(((int)(data.EquipTask.TempData[1] & 128) >> 3) + ((int)(data.EquipTask.TempData[2] & 224) >> 4) + ((int)(data.EquipTask.TempData[1] & 64) >> 6));
                        }
                    }

                    // The month comes from the low five bits of byte 2 and the day from the low
                    // six bits of byte 1, and the record is stamped 23:59:59.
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
                    // The catch also covers the settings lookup, so any exception raised there
                    // returns false as well.
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }

            // Other function numbers mark the archive block header as missing.
            data.Error = ErrorEnum.ArchiveBlockHeaderIsMissed;
            archiveDate = DateTime.MinValue;
            return false;
        }

        #endregion methods
    }
}
