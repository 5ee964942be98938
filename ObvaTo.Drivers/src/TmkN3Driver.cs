/*
 * Decodes replies from the TMK-N3 device held in data.EquipTask.TempData: single parameters by
 * ReqParam.Format, hourly and daily archive records, and archive timestamps. Each archive parser
 * walks the table fields configured for ReqParam.Id and decodes each field by rules chosen from
 * its name. It returns the strings from ConvertDataValueToStrValue in field order, or
 * GetStringsNoData with a ValidationError as soon as a name matches no rule; the fixed-layout G/V
 * path throws instead. ExtendedVersion selects the fixed-byte layout for G1–G4 and V5 in hourly
 * records, SoftwareVersion selects how the year is packed, and a decoded date that DateTime
 * rejects makes TryParseArchiveDate return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Driver of TMK-N3 device
    /// </summary>
    public class TmkN3Driver : TmkNBaseDriver
    {
        /// <summary>
        /// Runs the TmkNBaseDriver constructor and then sets TmkNBaseHelper to a TmkN3Helper;
        /// TmkN5Driver in turn replaces this helper after this constructor returns.
        /// </summary>
        public TmkN3Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
            TmkNBaseHelper = new TmkN3Helper();
        }

        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            // All branches read the buffer from GetBufferStandartParam; the two identification
            // branches reorder it in place.
            byte[] b = GetBufferStandartParam(data);

            if (data.EquipTask.ReqParam.Format == 401)
            {
                ushort wordValue = BitConverter.ToUInt16(b, 0);
                // Masks to 14 bits and drops the two lowest. For 0x0C80 = 3200 the mask keeps 3200
                // and the shift gives 800, so the division below returns 40.0.
                wordValue = (ushort)((wordValue & 0x3FFF) >> 2);
                return wordValue / 20.0;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                Array.Reverse(b);
                return GetLongFromBCD(b);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                // Clears the high nibble of byte 5 before the reversal, so at least six bytes are
                // needed; 0xA7 becomes 0x07.
                b[5] = (byte)(b[5] & 0x0F);
                Array.Reverse(b);
                return GetLongFromBCD(b);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                return null;
            }

            return null;
        }
        
        protected override IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            var parsedValues = new List<string>();
            // An ExtendedVersion that does not parse stops the parse before any field is read and
            // yields GetStringsNoData with a ValidationError.
            if (!int.TryParse(data.EquipTask.Equip.EquipDef.Settings["ExtendedVersion"], out int extendedVersion))
            {
                data.Error = ErrorEnum.ValidationError;
                return GetStringsNoData(data.EquipTask);
            }

            // Only fields that have both DataTypeRealDevice and StoreNatural are used, and the
            // output strings follow their order.
            foreach (TableFieldInfo field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).Skip(1)) //skip CatchTime
            {
                object parsedValue = null;

                if (field.Name.Length == 2 && field.Name.StartsWith("Q"))
                {
                    // The field's Offset and Size select the bytes, and the buffer from
                    // GetNormalSizeBuffer is read as a four-byte unsigned value.
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    b = GetNormalSizeBuffer(b);
                    parsedValue = BitConverter.ToUInt32(b, 0); //Wt
                }
                else if (field.Name.Length == 2 && (field.Name.StartsWith("G") || field.Name.StartsWith("V")))
                {
                    // The fixed layout applies only when both low bits of ExtendedVersion are set;
                    // 3 or 0xA3 qualify, 2 or 0xA2 do not.
                    if ((extendedVersion & 0b11) == 0b11)
                    {
                        // G1, G2, G3, G4 and V5 take byte pairs 8–9, 10–11, 12–13, 14–15 and 16–17
                        // as bits 0–15. Bits 3 to 7 of byte 25, in that order, supply bit 16 of
                        // each.
                        byte[] b = new byte[4] { 0, 0, 0, 0 };

                        if (field.Name.StartsWith("G1"))
                        {
                            b[0] = data.EquipTask.TempData[8];
                            b[1] = data.EquipTask.TempData[9];
                            b[2] = (byte)((data.EquipTask.TempData[25] & 0b0000_1000) >> 3);
                        }
                        else if (field.Name.StartsWith("G2"))
                        {
                            b[0] = data.EquipTask.TempData[10];
                            b[1] = data.EquipTask.TempData[11];
                            b[2] = (byte)((data.EquipTask.TempData[25] & 0b0001_0000) >> 4);
                        }
                        else if (field.Name.StartsWith("G3"))
                        {
                            b[0] = data.EquipTask.TempData[12];
                            b[1] = data.EquipTask.TempData[13];
                            b[2] = (byte)((data.EquipTask.TempData[25] & 0b0010_0000) >> 5);
                        }
                        else if (field.Name.StartsWith("G4"))
                        {
                            b[0] = data.EquipTask.TempData[14];
                            b[1] = data.EquipTask.TempData[15];
                            // Bit 6 of byte 25 lands in bit 0 of b[2], so when it is set, 65536 is
                            // added to G4.
                            b[2] = (byte)((data.EquipTask.TempData[25] & 0b0100_0000) >> 6);
                        }
                        else if (field.Name.StartsWith("V5"))
                        {
                            b[0] = data.EquipTask.TempData[16];
                            b[1] = data.EquipTask.TempData[17];
                            b[2] = (byte)((data.EquipTask.TempData[25] & 0b1000_0000) >> 7);
                        }
                        else
                        {
                            // A two-letter G or V name outside these five throws here, instead of
                            // setting ValidationError like the other unmatched names.
                            throw new NotSupportedException();
                        }

                        // On a little-endian machine, bytes 0x10 and 0x27 with the flag set give
                        // 0x12710 = 75536.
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
                    // Only the low 11 bits remain, so 0x8123 gives 291.
                    parsedValue = BitConverter.ToUInt16(b, 0) & 0x07FF;
                }
                else if (field.Name == "Tраб1" || field.Name == "Tраб3")
                {
                    // Tраб1 and Tраб3 share the six-bit rule, so 0xC5 gives 5. Any other Tраб name
                    // matches no branch and ends in a ValidationError.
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
                    // Bit 7 of byte 26 adds 256 to the field byte, so a field byte of 5 with that
                    // bit set gives 261.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] + (Convert.ToInt16(data.EquipTask.TempData[26] & 0x80) << 1);
                }
                else if (field.Name == "Ошибки_2" || field.Name == "Ошибки_3" || field.Name == "Ошибки_4")
                {
                    // These three names are single raw bytes with no masking.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset];
                }
                else
                {
                    // Strings already collected are dropped; the caller gets GetStringsNoData with
                    // a ValidationError.
                    data.Error = ErrorEnum.ValidationError;
                    return GetStringsNoData(data.EquipTask);
                }

                // One string is added per field, in field order.
                parsedValues.Add(ConvertDataValueToStrValue(parsedValue, true));
            }

            return parsedValues;
        }

        /// <summary>
        /// Вытаскивает архивные записи из буфера и возвращает их в строковом выражении
        /// </summary>
        /// <param name="data">Буфер данных</param>
        /// <returns>Архивные записи во входном буфере</returns>
        protected override IEnumerable<string> ParseDailyArchive(ProcessResponseData data)
        {
            var parsedValues = new List<string>();

            // As in the hourly parser, fields without DataTypeRealDevice or StoreNatural are left
            // out, and the first remaining one is skipped.
            foreach (TableFieldInfo field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).Skip(1))
            {
                object parsedValue = null;

                // In this record Q, G and V are all read as four-byte unsigned values from the
                // field's own offset, whatever ExtendedVersion is.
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
                else if (field.Name == "Tраб1" || field.Name == "Tраб3")
                {
                    byte[] b = data.EquipTask.TempData.Skip(field.DataTypeRealDevice.Offset).Take(field.DataTypeRealDevice.Size).ToArray();
                    // A two-byte word keeps 15 bits here, so 0x8010 gives 16, while the hourly
                    // record keeps six bits of one byte.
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
                    // The extra bit 8 comes from bit 7 of byte 36 in this record.
                    parsedValue = data.EquipTask.TempData[field.DataTypeRealDevice.Offset] + (Convert.ToInt16(data.EquipTask.TempData[36] & 0x80) << 1);
                }
                else if (field.Name == "Ошибки_2" || field.Name == "Ошибки_3" || field.Name == "Ошибки_4")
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
            // Unlike the N2 driver, function number 83 does not consult ExtendedVersion; the year
            // and month come from the request time and the day and hour from the record.
            if (data.EquipTask.ReqParam.FunctionNumber == 83)
            {
                DateTime requestTimeStamp = data.EquipTask.RowKey.GetTime();

                // The tens digit of the day is the high nibble of byte 19, the units digit is the
                // high nibble of byte 21, and the hour is the whole of byte 1 without a mask.
                int dd1 = data.EquipTask.TempData[19] >> 4;
                int dd0 = data.EquipTask.TempData[21] >> 4;
                byte ss = data.EquipTask.TempData[1];

                // Passes the day as tens times 10 plus units through BcdToDec, with the time fixed
                // at 59:59. A day beyond the request month's length or an hour above 23 makes
                // DateTime throw, and the method returns false without setting data.Error.
                try
                {
                    archiveDate = new DateTime(requestTimeStamp.Year, requestTimeStamp.Month, BitwiseHelper.BcdToDec(dd1) * 10 + BitwiseHelper.BcdToDec(dd0), BitwiseHelper.BcdToDec(ss), 59, 59);
                    return true;
                }
                catch
                {
                    //нужно загружать в прошлом периоде - попадаем сюда
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 82)
            {
                DateTime requestTimeStamp = data.EquipTask.RowKey.GetTime();

                try
                {
                    // The year stays 2000 if SoftwareVersion does not parse.
                    int year = 2000;
                    if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["SoftwareVersion"], out int softwareVersion))
                    {
                        if (softwareVersion == 1)
                        {
                            // For version 1, the year offset is bits 7–6 of byte 1 times 8 plus
                            // bits 7–5 of byte 2. Byte 1 = 0x40 and byte 2 = 0x60 give 2011.
                            year += ((data.EquipTask.TempData[1] & 0b1100_0000) >> 6 << 3) + ((data.EquipTask.TempData[2] & 0b1110_0000) >> 5); //узнаем реальный год записи
                        }
                        else
                        {
                            // Other versions build a 5-bit value from bit 7 of byte 1 (bit 4),
                            // bits 7–5 of byte 2 (bits 3–1) and bit 6 of byte 1 (bit 0) and pass
                            // it to BcdToDec. Byte 1 = 0x80 and byte 2 = 0x20 give 0x12.
                            year += BitwiseHelper.BcdToDec(((data.EquipTask.TempData[1] & 0b1000_0000) >> 3) + ((data.EquipTask.TempData[2] & 0b1110_0000) >> 4) + ((data.EquipTask.TempData[1] & 0b0100_0000) >> 6));
                        }
                    }

                    // The month comes from the low five bits of byte 2 and the day from the low
                    // six bits of byte 1, with the time fixed at 23:59:59. An invalid month or day
                    // is caught below and returns false.
                    archiveDate = new DateTime(year, BitwiseHelper.BcdToDec(data.EquipTask.TempData[2] & 0b0001_1111), BitwiseHelper.BcdToDec(data.EquipTask.TempData[1] & 0b0011_1111), 23, 59, 59);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }
            // Only this fall-through, reached by any function number other than 82 and 83, sets
            // data.Error in this method.
            data.Error = ErrorEnum.GetArchDateFromDeviceFailed; //запрашивались не архивы - какие еще даты можно получить? Похоже что для TMK нет способа запросить дату и время
            archiveDate = DateTime.MinValue;
            return false;
        }
    }
}
