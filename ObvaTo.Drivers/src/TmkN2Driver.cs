/*
 * Decodes replies from the TMK-N2 device held in data.EquipTask.TempData: single parameters by
 * ReqParam.Format, hourly and daily archive records field by field, and the timestamp of an
 * archive record. The archive parsers walk the table fields configured for ReqParam.Id, pick a
 * bit-level rule from each field's name, and collect the strings from ConvertDataValueToStrValue
 * in field order. A name that matches no rule sets data.Error to ValidationError and returns
 * GetStringsNoData, except in the fixed-layout G/V path, which throws NotSupportedException. The
 * equipment settings ExtendedVersion and SoftwareVersion choose between byte layouts, and
 * TryParseArchiveDate returns false whenever the decoded values do not form a valid DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Driver of TMK-N2 device
    /// </summary>
    public class TmkN2Driver : TmkNBaseDriver
    {
        /// <summary>
        /// Runs the TmkNBaseDriver constructor first, then sets TmkNBaseHelper to a TmkN2Helper, so
        /// whatever helper the base constructor may have set is replaced.
        /// </summary>
        public TmkN2Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
            TmkNBaseHelper = new TmkN2Helper();
        }

        /// <summary>
        /// Parses response data for request including ReqParam
        /// </summary>
        /// <param name="data">holds the request and the received response</param>
        /// <returns>parsed value</returns>
        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            // The reply bytes come from GetBufferStandartParam; each Format branch below reads
            // this buffer, and the two identification branches change it in place.
            byte[] b = GetBufferStandartParam(data);

            if (data.EquipTask.ReqParam.Format == 401)
            {
                ushort wordValue = BitConverter.ToUInt16(b, 0);
                // Keeps the low 14 bits and then drops the two lowest of them. For 0xC0C8 the mask
                // gives 200 and the shift gives 50, so the division below returns 2.5.
                wordValue = (ushort)((wordValue & 0x3FFF) >> 2);
                return wordValue / 20.0;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                // The buffer is reversed before GetLongFromBCD, so the byte that arrived last is
                // handed over first.
                Array.Reverse(b);
                return GetLongFromBCD(b);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                // Only the low four bits of byte 5 are kept before the reversal, so the buffer
                // must hold at least six bytes; a byte of 0xA7 becomes 0x07.
                b[5] = (byte)(b[5] & 0x0F);
                Array.Reverse(b);
                return GetLongFromBCD(b);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                // FORMAT_DAY_MONTH yields null here, the same as any Format not matched above;
                // TmkN5Driver checks this format for itself before it falls back.
                return null;
            }

            return null;
        }

        protected override IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            var parsedValues = new List<string>();

            // ExtendedVersion must parse as an integer before any field is read. If it does not,
            // the whole record is replaced by GetStringsNoData with a ValidationError.
            if (!int.TryParse(data.EquipTask.Equip.EquipDef.Settings["ExtendedVersion"], out int extendedVersion))
            {
                data.Error = ErrorEnum.ValidationError;
                return GetStringsNoData(data.EquipTask);
            }

            // Only fields with both DataTypeRealDevice and StoreNatural set take part, and the
            // first of them is skipped. The order of the remaining fields fixes the order of the
            // returned strings.
            foreach (TableFieldInfo field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).Skip(1))
            {
                object parsedValue = null;

                if (field.Name.Length == 2 && field.Name.StartsWith("Q"))
                {
                    // The field's Offset and Size pick the raw bytes. The buffer returned by
                    // GetNormalSizeBuffer is then read as a four-byte unsigned value.
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    b = GetNormalSizeBuffer(b);
                    parsedValue = BitConverter.ToUInt32(b, 0); //Wt
                }
                else if (field.Name.Length == 2 && (field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                {
                    // Both low bits of ExtendedVersion must be set for the fixed layout. 163
                    // (0xA3) takes it, while 162 does not and reads from the field's own offset
                    // and size.
                    if ((extendedVersion & 0b11) == 0b11)
                    {
                        // Builds a 17-bit value from two record bytes as bits 0–15 and one flag
                        // bit as bit 16. With bytes 0x10 and 0x27 and the flag set, ToUInt32 on a
                        // little-endian machine gives 0x12710 = 75536.
                        byte[] b = new byte[4] { 0, 0, 0, 0 };

                        if (field.Name.StartsWith("G1"))
                        {
                            b[0] = data.EquipTask.TempData[5];
                            b[1] = data.EquipTask.TempData[6];
                            // Bit 3 of byte 14 supplies bit 16 for G1, bit 4 for G2, and bit 5 for
                            // V3.
                            b[2] = (byte)((data.EquipTask.TempData[14] & 0b0000_1000) >> 3);
                        }
                        else if (field.Name.StartsWith("G2"))
                        {
                            b[0] = data.EquipTask.TempData[7];
                            b[1] = data.EquipTask.TempData[8];
                            b[2] = (byte)((data.EquipTask.TempData[14] & 0b0001_0000) >> 4);
                        }
                        else if (field.Name.StartsWith("V3"))
                        {
                            b[0] = data.EquipTask.TempData[9];
                            b[1] = data.EquipTask.TempData[10];
                            b[2] = (byte)((data.EquipTask.TempData[14] & 0b0010_0000) >> 5);
                        }
                        else
                        {
                            // A two-letter G or V name other than these three throws here, instead
                            // of setting ValidationError like the other unmatched names.
                            throw new NotSupportedException();
                        }

                        parsedValue = BitConverter.ToUInt32(b, 0);
                    }
                    else
                    {
                        byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                        b = GetNormalSizeBuffer(b);

                        if (field.Name.StartsWith("G"))
                        {
                            parsedValue = BitConverter.ToUInt16(b, 0); //мл.м3
                        }
                        else if (field.Name.StartsWith("V"))
                        {
                            parsedValue = BitConverter.ToUInt16(b, 0); //м3/ч
                        }
                        else
                        {
                            data.Error = ErrorEnum.ValidationError;
                            return GetStringsNoData(data.EquipTask);
                        }
                    }
                }
                else if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                {
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    // Keeps only the low 11 bits of the two-byte word, so 0x8123 gives 0x123 =
                    // 291.
                    parsedValue = BitConverter.ToUInt16(b, 0) & 0x07FF;
                }
                else if (field.Name == "Tраб")
                {
                    // Keeps only the low six bits of the single byte, so the value lies in 0–63;
                    // 0xC5 gives 5.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] & 0x3F;
                }
                else if (field.Name.Length == 2 && field.Name.StartsWith("P"))
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else if (field.Name == "tхв")
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else if (field.Name == "Ошибки_1")
                {
                    // Bit 7 of byte 15 becomes bit 8 of the result (0x80 shifted left once is
                    // 256). A field byte of 5 with that bit set gives 261.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] + (Convert.ToInt16(data.EquipTask.TempData[15] & 0x80) << 1);
                }
                else if (field.Name == "Ошибки_2")
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else
                {
                    // Values already parsed for earlier fields are dropped; the caller gets
                    // GetStringsNoData and a ValidationError.
                    data.Error = ErrorEnum.ValidationError;
                    return GetStringsNoData(data.EquipTask);
                }

                // Each decoded value becomes one string, in the order of the selected fields.
                parsedValues.Add(ConvertDataValueToStrValue(parsedValue, true));
            }

            return parsedValues;
        }

        protected override IEnumerable<string> ParseDailyArchive(ProcessResponseData data)
        {
            var parsedValues = new List<string>();

            // Fields are selected as in the hourly parser: entries without DataTypeRealDevice or
            // StoreNatural are left out, and the first remaining one is skipped.
            foreach (TableFieldInfo field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).Skip(1))
            {
                object parsedValue = null;

                // Unlike in the hourly parser, Q, G and V are all read the same way here, from the
                // field's own offset and size as four-byte unsigned values, whatever
                // ExtendedVersion is.
                if (field.Name.Length == 2 && (field.Name.StartsWith("Q") || field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                {
                    //при разборе архивных записей этих параметров в документации есть замечания по расшифровке конкретных бит этих параметров
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    b = GetNormalSizeBuffer(b);
                    parsedValue = BitConverter.ToUInt32(b, 0);
                }
                else if (field.Name.Length == 2 && field.Name.StartsWith("t"))
                {
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    parsedValue = BitConverter.ToUInt16(b, 0) & 0x07FF; //приводим в нормальный вид 11 бит
                }
                else if (field.Name == "Tраб")
                {
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    // Here Tраб spans two bytes and keeps 15 bits, so 0x8010 gives 16; the hourly
                    // record keeps only six bits of one byte.
                    parsedValue = BitConverter.ToUInt16(b, 0) & 0x7FFF; //приводим в нормальный вид 15 бит в двухбайтовом слове
                }
                else if (field.Name.Length == 2 && field.Name.StartsWith("P"))
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else if (field.Name == "tхв")
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else if (field.Name == "Ошибки_1")
                {
                    // In this record the extra bit 8 comes from bit 7 of byte 22 instead of byte
                    // 15.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] + (Convert.ToInt16(data.EquipTask.TempData[22] & 0x80) << 1);
                }
                else if (field.Name == "Ошибки_2")
                {
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else
                {
                    data.Error = ErrorEnum.ValidationError;
                    return GetStringsNoData(data.EquipTask);
                }

                parsedValues.Add(ConvertDataValueToStrValue(parsedValue, true));
            }

            return parsedValues;
        }

        /// <summary>
        /// Слишком сильно специфично для TMK вычислять дату так, будем считать что мы ее спарсили в конкретных драйверах и все
        /// </summary>
        protected override bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            // Function number 83 takes the year and month from the request time and the day and
            // hour from the record. Function number 82 takes the whole date from the record.
            if (data.EquipTask.ReqParam.FunctionNumber == 83)
            {
                // If ExtendedVersion does not parse, the method returns false without setting
                // data.Error, unlike the final fall-through.
                if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["ExtendedVersion"], out int extendedVersion))
                {
                    int dd1;
                    int dd0;
                    int ss;

                    if ((extendedVersion & 0b11) != 0b11)
                    {
                        // Without the fixed layout, the tens digit of the day is the high nibble
                        // of byte 12, the units digit is the high nibble of byte 14, and the hour
                        // is the whole of byte 1.
                        dd1 = data.EquipTask.TempData[12] >> 4;
                        dd0 = data.EquipTask.TempData[14] >> 4;
                        ss = data.EquipTask.TempData[1];
                    }
                    else
                    {
                        // With both low ExtendedVersion bits set, the tens digit is the top two
                        // bits of byte 1 and the hour is its low six bits.
                        dd1 = data.EquipTask.TempData[1] >> 6;
                        dd0 = data.EquipTask.TempData[12] >> 4;
                        ss = data.EquipTask.TempData[1] & 0x3F;
                    }

                    DateTime requestTimeStamp = data.EquipTask.RowKey.GetTime();
                    // The DateTime constructor throws ArgumentOutOfRangeException when the day
                    // exceeds the length of the request's month or the hour exceeds 23. For
                    // example, day 31 with an April request lands in the catch and returns false.
                    try
                    {
                        // The day is tens times 10 plus units, each passed through BcdToDec;
                        // digits 2 and 5 that convert to themselves give day 25. Minutes and
                        // seconds are fixed at 59:59.
                        archiveDate = new DateTime(requestTimeStamp.Year, requestTimeStamp.Month, BitwiseHelper.BcdToDec(dd1) * 10 + BitwiseHelper.BcdToDec(dd0), BitwiseHelper.BcdToDec(ss), 59, 59);
                        return true;
                    }
                    catch //защита от замены летнего/зимнего времени или попадания архива в предыдущий месяц запроса
                    {
                        //нужно загружать в прошлом периоде - попадаем сюда
                        archiveDate = DateTime.MinValue;
                        return false;
                    }
                }
                archiveDate = DateTime.MinValue;
                return false;
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 82)
            {
                DateTime requestTimeStamp = data.EquipTask.RowKey.GetTime();

                try
                {
                    // The year stays 2000 when SoftwareVersion does not parse.
                    int year = 2000;
                    if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], out int softwareVersion))
                    {
                        if (softwareVersion == 1)
                        {
                            // For version 1, the year offset is bits 7–6 of byte 1 times 8 plus
                            // bits 7–5 of byte 2, which covers 0–31. Byte 1 = 0x40 and byte 2 =
                            // 0x60 give 8 + 3, so the year is 2011.
                            year += ((data.EquipTask.TempData[1] & 0b1100_0000) >> 6 << 3) + ((data.EquipTask.TempData[2] & 0b1110_0000) >> 5); //узнаем реальный год записи
                        }
                        else
                        {
                            // Other versions place bit 7 of byte 1 at bit 4, bits 7–5 of byte 2 at
                            // bits 3–1, and bit 6 of byte 1 at bit 0, then pass this 5-bit value
                            // to BcdToDec. Byte 1 = 0x80 and byte 2 = 0x20 give 0x12.
                            year += BitwiseHelper.BcdToDec(((data.EquipTask.TempData[1] & 0b1000_0000) >> 3) + ((data.EquipTask.TempData[2] & 0b1110_0000) >> 4) + ((data.EquipTask.TempData[1] & 0b0100_0000) >> 6));
                        }
                    }

                    // The month is the low five bits of byte 2 and the day the low six bits of
                    // byte 1, each passed through BcdToDec, with the time fixed at 23:59:59. An
                    // invalid month or day throws into the catch, which returns false without
                    // setting data.Error.
                    archiveDate = new DateTime(year, BitwiseHelper.BcdToDec(data.EquipTask.TempData[2] & 0b0001_1111), BitwiseHelper.BcdToDec(data.EquipTask.TempData[1] & 0b0011_1111), 23, 59, 59);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }
            // This is the only path in the method that sets data.Error; it is reached by any
            // function number other than 82 and 83.
            data.Error = ErrorEnum.GetArchDateFromDeviceFailed; //запрашивались не архивы - какие еще даты можно получить? Похоже что для TMK нет способа запросить дату и время
            archiveDate = DateTime.MinValue;
            return false;
        }
    }
}
