/*
 * Builds request frames for a computing device and turns its binary replies into text rows in
 * ClientTask.m_Answer, each field prefixed by a tab and ended by a form feed. FillRequestRead and
 * FillRequestWrite choose the frame layout from myTask.m_Format and append a function byte, a
 * two-byte register code, and counts or values to Request. Before building a write frame,
 * FillRequestWrite rescales the user's text by m_AlgorithmCode, or converts flow units when
 * m_ParPar is 1001. UnpackAnswer checks the reply's first byte through CheckAnswer. It then either
 * walks the staged archive exchange for formats 15 and 16, or decodes one value with UnpackFormat
 * and formats it with Algoritm or SpecAlgoritm. State between calls lives in myTask (iStage,
 * bClear, m_Answer) and in myUzel fields filled during archive stages, and the int-returning
 * methods signal failure with a nonzero code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Драйвер ПТК Вычислитель
    /// </summary>
    class Sp3Driver_Rsl : Sp3Driver
    {
        /// <summary>
        /// Writes the column header row for an archive read into myTask.m_Answer, one name per
        /// column. UnpackAnswer calls it at stage 0 of the first archive request. For read codes 0
        /// to 3, the column count matches the value fields UnpackAnswer later emits for that code:
        /// ten for code 0 and four for codes 1 to 3. A read code outside 0 to 5 leaves m_Answer as
        /// it was.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            switch(myTask.m_ReadCode)
            {
                case 0: //итоги за час
                    // The V column pairs with the 48-bit total, and the eight min/max columns plus
                    // Terr pair with the nine 16-bit fields that UnpackAnswer decodes for read
                    // code 0.
                    myTask.m_Answer =
                        "\tV\x0C"
                        + "\tQmax\x0C"
                        + "\tQmin\x0C"
                        + "\thmax\x0C"
                        + "\thmin\x0C"
                        + "\tDmax\x0C"
                        + "\tDmin\x0C"
                        + "\tCmax\x0C"
                        + "\tCmin\x0C"
                        + "\tTerr\x0C";
                    break;
                case 1: //итоги за сутки
                // Codes 2 and 3 share the daily layout, because UnpackAnswer decodes codes 1 to 3
                // from the same record shape.
                case 2:
                case 3:
                    myTask.m_Answer =
                        "\tV\x0C"
                        + "\thmax\x0C"
                        + "\thmin\x0C"
                        + "\tTerr\x0C"
                        ;
                    break;
                case 4: //конфигурация
                    // The configuration row pairs a start timestamp with one configuration byte,
                    // both decoded in UnpackAnswer under read code 4.
                    myTask.m_Answer =
                        "\tДатаВремяНачала\x0C"
                        + "\tКонфигурация\x0C"
                        ;
                    break;
                case 5: //ошибки выделенные
                    // The error row pairs start and end timestamps with one error byte, all
                    // decoded in UnpackAnswer under read code 5.
                    myTask.m_Answer =
                        "\tДатаВремяНачала\x0C"
                        + "\tДатаВремяОкончания\x0C"
                        + "\tОшибки\x0C"
                        ;
                    break;
            }
        }

        
        #region UnpackAnswer (распаковка ответа)

        /// <summary>
        /// Checks only the reply's first byte against the function byte the matching request sent,
        /// and returns 0 on a match. The expected byte depends on the format, on iFlag (0 for a
        /// read, otherwise a write) and, on the first archive request of formats 15 and 16, on
        /// iStage. The expected byte with bit 0x80 set is an error reply and gives 50, or 110 for
        /// formats 15 and 16 when byte 1 is 3. Any other first byte gives 52, fewer than two bytes
        /// gives 51, and an unknown format gives 2.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, Int32 m_mLen, Int32 m_mStart, int iStage)
        {
            byte Address;
            // Every reply carries at least two bytes, and the error branch reads byte 1, so
            // shorter answers stop here.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;
            switch (iFormat)
            {
                // Formats 1, 3 and 14 are read with 0x03, and a write of formats 1 and 3 is
                // acknowledged with 0x10, the multi-register frame FillRequestWrite builds.
                case 1:
                case 3:
                case 14:
                    if (iFlag == 0)
                        Address = 0x03; //3
                    else
                        Address = 0x10; //16
                    break;
                // These formats are read with 0x04 only, so the expected byte ignores iFlag.
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 19:
                    Address = 0x04; //4
                    break;
                // These formats are read with 0x03 and written as a single register with 0x06,
                // matching FillRequestWrite for formats 5, 9 and 11.
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0)
                        Address = 0x03; //3
                    else
                        Address = 0x06; //6
                    break;
                // Format 13 sends the single byte 0x11 and expects it echoed.
                case 13:
                    Address = 0x11; //17
                    break;
                case 15:
                case 16:
                    // On the first archive request (m_mLen and m_mStart both 0), the expected byte
                    // follows the stage sequence FillRequestRead sends for format 15: 0x11, then
                    // 0x04, then 0x03. Every later record request expects 0x41.
                    if ((m_mLen == 0) && (m_mStart == 0))
                    {
                        switch (iStage)
                        {
                            case 0:
                                Address = 0x11; //17
                                break;
                            case 1:
                                Address = 4;
                                break;
                            case 2:
                                Address = 3;
                                break;
                            default:
                                // An unknown stage expects 0, so only a reply starting with 0 or
                                // 0x80 escapes the 52 result.
                                Address = 0;
                                break;
                        }
                    }
                    else
                        Address = 0x41; //65
                    break;
                case 18:
                    // For format 18, a read is acknowledged with 0x04 and a nonzero iFlag expects
                    // 0x10.
                    if (iFlag == 0)
                        Address = 0x04; //4
                    else
                        Address = 0x10; //16
                    break;
                default:
                    return 2;
            }

            // Example: a format 5 write expects 0x06, so a reply starting 0x06 returns 0, 0x86 is
            // an error reply, and 0x03 returns 52.
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == Address)
                return 0;
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == (Address | 0x80))
            {
                Address = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                
                
                // For the archive formats, an error reply whose code byte is 3 becomes 110, which
                // UnpackAnswer turns into a "no data" row instead of a failure.
                if (iFormat == 15 || iFormat == 16)
                {
                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) == 0x03) return 110;
                }
                return 50;
            } 
            return 52;
        }

        /// <summary>
        /// Decodes one value from a checked reply into one of the ref slots and records its kind in
        /// iDataType, for Algoritm to format afterwards. Read replies carry a byte count at index 1
        /// and big-endian data from index 2, so each multi-byte field is copied, reversed and
        /// passed to BitConverter. Write acknowledgements echo the register code at indexes 1 and
        /// 2, followed by a register count or the written value at 3 and 4. Return codes: 51 short
        /// reply, 53 register mismatch, 22 count mismatch, 23 unparsable stored text, 54 byte count
        /// not 2, 2 unhandled format.
        /// </summary>
        int UnpackFormat(
            ref Sp3DriverDataTypeEnum iDataType,
            ref UInt32 dwValue,
            ref Single flValue,
            ref Byte bValue,
            ref SByte chValue,
            ref UInt16 wValue,
            ref Int16 shValue,
            ref String strValue,
            ref Double dValue,
            ref UInt64 i64Value,
            ClientTask myTask,
            Byte[] Answer,
            ref Int32 iFlagReadWrite)
        {
            UInt32 iAddress;

            switch (myTask.m_Format)
            {
                // Format 1 is a 32-bit unsigned integer spread over two registers.
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Example: data bytes 00 00 01 2C are reversed to 2C 01 00 00 and read as
                        // 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // A write acknowledgement carries no data, so the value is taken back from
                        // m_Answer, where FillRequestWrite stored the number it sent.
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        // The echoed register must equal the one written, and FillRequestWrite
                        // puts m_ReadCode there.
                        if (iAddress != myTask.m_ReadCode)
                            return 53;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        // The echoed register count must be 2, the count sent for a 32-bit value.
                        // Anything else yields 22, which UnpackAnswer reports as rejected data.
                        if (iAddress != 0x02)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;
                // Format 2 is the same 32-bit integer read with 0x04, and FillRequestWrite has no
                // frame for it.
                case 2:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                // Format 3 is a 32-bit float laid out the same way as format 1.
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT; //float
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<Byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<Byte>(Answer, 2);
                        // At stage 0 the echoed register must match m_ReadCode, and at any later
                        // stage it must match m_WriteCode.
                        if (myTask.iStage == 0)
                        {
                            if (iAddress != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (iAddress != myTask.m_WriteCode)
                                return 53;
                        }
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        if (iAddress != 0x02)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23;
                    }
                    break;
                case 4:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT; //float
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 5:
                    // Format 5 is one register whose low byte holds the value. Byte 1 must report
                    // 2 data bytes, so the high byte at index 2 is skipped and index 3 is kept.
                    if (iFlagReadWrite == 0)
                    {
                        if(Sp3DriverHelper.GetSize(Answer) < 2+2)
                            return 51;
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                    }
                    else
                    {
                        // A 0x06 acknowledgement echoes the address at indexes 1 and 2 and the
                        // written 16-bit value at 3 and 4, so the byte value is the low half at
                        // index 4.
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (iAddress != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt<byte>(Answer, 4);
                    }
                    break;
                // Format 6 is format 5 read with 0x04 instead of 0x03.
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                        return 51;
                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                    break;
                // Format 9 is an unsigned 16-bit register, and the read and write branches differ
                // only in where the value starts.
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                            return 51;
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (iAddress != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The echoed value starts one byte later than read data, at index 3,
                        // because an acknowledgement has no byte count.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                        return 51;
                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 11:
                    // Format 11 is a signed 16-bit register whose sign comes from the high byte,
                    // so FF 9C reads as -100.
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                            return 51;
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (iAddress != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = BitConverter.ToInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 12:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                        return 51;
                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t6_Short;
                    shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 13:
                    // Format 13 returns text: the bytes from index 2 up to the first zero byte, or
                    // to the end, are decoded by StringHelper.StringFromBytes with 866.
                    if (Sp3DriverHelper.GetSize(Answer) < (2))
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = StringHelper.StringFromBytes(866, Answer.Skip(2).TakeWhile(s => s != 0x00).ToArray(), 0);
                    break;
                case 18:
                    // Format 18 is a 64-bit unsigned value over four registers, read as eight
                    // big-endian bytes after the byte count.
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < (2 + 8))
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t9_8BYTES;
                        i64Value = BitConverter.ToUInt64(Answer.Skip(2).Take(8).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 4)
                            return 51;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (iAddress != myTask.m_ReadCode)
                            return 53;
                        iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        // A format 18 write acknowledgement must echo a count of 4 registers.
                        if (iAddress != 0x04)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t9_8BYTES;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out i64Value))
                            return 23;
                    }
                    break;
                case 19:
                    // Format 19 reads eight registers (16 data bytes) and reports the first
                    // big-endian dword (indexes 2 to 5) minus the fourth (indexes 14 to 17). For
                    // example, 1000 and 400 give 600.
                    if (Sp3DriverHelper.GetSize(Answer) < (2 + 16))
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                    // iAddress serves only as scratch space for the first dword here.
                    iAddress = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                    iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                    iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                    iAddress = (iAddress << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 5);
                                         
                    UInt32 dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, (2 + 12));
                    dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 13));
                    dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 14));
                    dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 15));

                    dwValue = iAddress - dwTemp;
                    break;
                default:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded value into display text in Value, choosing a scale by m_AlgorithmCode.
        /// Codes 1 to 9 read a fixed slot (wValue, shValue, i64Value, dwValue or bValue) regardless
        /// of iDataType, so the task's format must have filled that slot. Any other code prints the
        /// slot named by iDataType and returns 9 for a type with no case here. Numbers use the
        /// invariant culture, so the decimal separator is a dot.
        /// </summary>
        int Algoritm(
            ref Sp3DriverDataTypeEnum iDataType,
            ref UInt32 dwValue,
            ref Single flValue,
            ref Byte bValue,
            ref SByte chValue,
            ref UInt16 wValue,
            ref Int16 shValue,
            ref String strValue,
            ref Double dValue,
            ref UInt64 i64Value,
            ClientTask myTask,
            ref Int32 iFlagReadWrite,
            ref String Value)
        {
            Int32 i;
            Single Value_Float;
            double dTemp;
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    // Hundredths: 1234 prints as 12.34.
                    Value_Float = wValue / 100.0f;
                    Value = Value_Float.ToString("f2", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 2:
                    // Tenths of a signed value: -55 prints as -5.50.
                    Value_Float = (float)shValue / 10.0f;
                    Value = Value_Float.ToString("f2", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 3:
                    // Quarters: 10 prints as 2.50.
                    Value_Float = wValue / 4.0f;
                    Value = Value_Float.ToString("f2", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 4:
                    // Hundredths of the 64-bit slot, where G15 keeps up to 15 significant digits,
                    // so 123456789 prints as 1234567.89.
                    dTemp = i64Value / 100.0;
                    Value = dTemp.ToString("G15", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                //datetime
                case 5:
                    // The value counts minutes. It is multiplied by 60 and shifted by a fixed
                    // offset into the seconds TranslateSecsToDate expects, the same conversion
                    // UnpackAnswer applies to every archive timestamp. Because dwValue is passed
                    // by ref, the caller's copy changes too.
                    dwValue = dwValue * 60 + 946684800;
                    Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
                    break;
                case 6:
                    // Tenths with one decimal: 235 prints as 23.5.
                    Value_Float = wValue / 10.0f;
                    Value = Value_Float.ToString("f1", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 7:
                    // Thousandths of a signed value: -1500 prints as -1.500.
                    Value_Float = shValue / 1000.0f;
                    Value = Value_Float.ToString("f3", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 8:
                    Value_Float = wValue / 1000.0f;
                    Value = Value_Float.ToString("f3", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
                case 9:
                    // Eight binary digits, most significant first: 5 prints as 00000101, and
                    // FillRequestWrite code 9 parses this form back.
                    Value = "";
                    for (i = 7; i >= 0; i--)
                        Value += ((bValue >> i) & 1).ToString();
                    break;
                default:
                    // iDataType stays t0_Unknown unless UnpackFormat set it. t9_8BYTES has no case
                    // here, so a 64-bit value needs algorithm code 4 to avoid 9.
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
                            Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            break;
                        case Sp3DriverDataTypeEnum.t3_BYTE:
                            Value = bValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t4_SByte:
                            Value = chValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t5_UShort:
                            Value = wValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t6_Short:
                            Value = shValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t7_String:
                            Value = strValue;
                            break;
                        case Sp3DriverDataTypeEnum.t8_Double:
                            Value = dValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                            break;
                        default:
                            return 9;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Formats values for tasks with unit id 36, which UnpackAnswer routes here. Only m_ParPar
        /// 1001 is handled: it formats wValue as hundredths, like Algoritm code 1, and takes the
        /// unit text from myUzel.m_iUnits1 instead of the Units list. m_iUnits1 values 1 to 6
        /// select litres or cubic metres per second, minute or hour. Any other unit value returns
        /// 12, and any other m_ParPar returns 11.
        /// </summary>
        int SpecAlgoritm(
            ref Sp3DriverDataTypeEnum iDataType,
            ref UInt32 dwValue,
            ref Single flValue,
            ref Byte bValue,
            ref SByte chValue,
            ref UInt16 wValue,
            ref Int16 shValue,
            ref String strValue,
            ref Double dValue,
            ref UInt64 i64Value,
            ClientTask myTask,
            UzelDesc myUzel,
            ref Int32 iFlagReadWrite,
            ref String Value,
            ref String Unit)
        {
            Single Value_Float;
            if (myTask.m_ParPar == 1001)
            {
                switch (myUzel.m_iUnits1)
                {
                    case 0x01:
                        Unit = "л/с";
                        break;
                    case 0x02:
                        Unit = "л/мин";
                        break;
                    case 0x03:
                        Unit = "л/ч";
                        break;
                    case 0x04:
                        Unit = "м3/с";
                        break;
                    case 0x05:
                        Unit = "м3/мин";
                        break;
                    case 0x06:
                        Unit = "м3/ч";
                        break;
                    default:
                        //неизвестный тип единиц измерения в спеце алгоритме
                        return 12;
                }
                // Example: wValue 1500 with m_iUnits1 set to 6 gives Value 15.00 and Unit м3/ч.
                Value_Float = wValue / 100.0f;
                Value = Value_Float.ToString("f2", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                //неизвестный тип спец алгоритма
                return 11;
            }
            return 0;
        }

        /// <summary>
        /// Entry point for a received reply. After CheckAnswer, it either runs the archive path for
        /// formats 15 and 16 or decodes one value and writes it with its unit as a single row.
        /// Error replies become readable rows: a rejected read returns 101 and a rejected write
        /// returns 100, while an archive code-3 error becomes a "no data" row returning 0. bClear
        /// is false once m_Answer holds a finished row, and the archive stages set it true when
        /// they advance iStage. Other nonzero helper codes are returned unchanged.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // Every slot is initialised here because C# requires definite assignment before
            // passing a variable by ref.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            Single flValue = 0;
            Byte bValue = 0;
            SByte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            String strValue = "";
            Double dValue = 0;
            UInt64 i64Value = 0;
            UInt64 qwValue = 0;

            Int32 iLen = 0;
            Int32 i;

            Int32 iRetValue = 0;

            String Value = "";
            String Unit = "";

            iRetValue = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart, myTask.iStage);
            // The error reply's row text depends on whether the exchange was a read or a write.
            if (iRetValue == 50) //отказ/беда/прочие сбои
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\x0C";
                    myTask.bClear = false;
                    return 101;
                }
                myTask.m_Answer = "\tДанные отвергнуты\x0C";
                myTask.bClear = false;
                return 100;
            } 
            else if (iRetValue == 110)
            {
                //формат дата/время записи детальной
                if (myTask.m_Format == 15 || myTask.m_Format == 16)
                {
                    // Format 15 labels the empty row with the task time, and format 16 labels it
                    // with the record index m_mStart.
                    if (myTask.m_Format == 15) 
                    {
                        DateTime dtTemp = myTask.taskTime;
                        Value = Sp3DriverHelper.FormatDateTime(dtTemp, true, 1);
                    }
                    else 
                    {
                        Value = String.Format("\t{0}\x0C", myTask.m_mStart);
                    }
                    // The DopUkazatel marker follows the label just as it does in data rows, so
                    // empty and filled rows share their leading columns.
                    Value += "\tDopUkazatel\x0C";
                    Value += "\tНет данных\x0C";
                    myTask.m_Answer = Value;
                    myTask.bClear = false;
                    return 0;   
                }
            }
            // The remaining codes (51, 52, 2) go back to the caller.
            if (iRetValue != 0)
                return iRetValue;
            // Archive formats skip UnpackFormat and decode their records here.
            if (myTask.m_Format == 15 || myTask.m_Format == 16)
            {
                //первый запрос непрерывной детальной
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    // On the first archive request, stage 0 answers the 0x11 reply by writing only
                    // the header row. For read code 0 the exchange continues through stages 1 and
                    // 2, which save device settings into myUzel, while other codes finish at once.
                    switch (myTask.iStage)
                    {
                        case 0:
                            FillStruct(myTask);
                            if (myTask.m_ReadCode == 0) 
                            {
                                myTask.iStage++;
                                myTask.bClear = true;
                            }
                            else
                            {
                                myTask.bClear = false;
                            }
                            return 0;
                        case 1:
                            // Stage 1 turns the 32-bit minute count at indexes 2 to 5 into seconds
                            // using the same offset as the record timestamps, and stores it in
                            // myUzel.m_iUnits5.
                            if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                                return 51;
                            dwValue = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                            dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                            dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 5);
                            dwValue = dwValue * 60 + 946684800;
                            myUzel.m_iUnits5 = (Int32)dwValue;
                            myTask.iStage++;
                            myTask.bClear = true;
                            return 0;
                        case 2:
                            // Stage 2 expects a one-register reply with byte count 2, stores its
                            // low byte in myUzel.m_iUnits2, and ends the exchange with bClear
                            // false.
                            if (Sp3DriverHelper.GetSize(Answer) < 2 + 2)
                                return 51;
                            if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02) return 54;
                            dwValue = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            myUzel.m_iUnits2 = (Int32)dwValue;
                            myTask.bClear = false;
                            return 0;
                        // Any later stage returns 0 without touching m_Answer.
                        default:
                            break;
                    }
                    return 0;
                }
                //не первый запрос непрерывной детальной 
                switch (myTask.m_ReadCode)
                {
                    case 0:
                        // A read code 0 record needs 30 bytes, and its timestamp is a 24-bit
                        // minute count at indexes 26 to 28.
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 28)
                            return 51;
                        dwValue = Sp3DriverHelper.GetAt<byte>(Answer, (2 + 24));
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 25));
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 26));
                        dwValue = dwValue * 60 + 946684800;
                        DateTime dtTemp = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                        // The record is kept only when its time falls in the half-open window from
                        // ContractStartTimeOfRow up to, but excluding, ContractStartTimeOfNextRow.
                        // Otherwise the row shows no data under the task time.
                        if (myTask.ContractStartTimeOfRow <= dtTemp && dtTemp < myTask.ContractStartTimeOfNextRow)
                        {

                            Value = Sp3DriverHelper.FormatDateTime(dtTemp, true, 1);
                            String phaze = "\tDopUkazatel\x0C";
                            Value += phaze;
                            // V is a 48-bit big-endian total built from indexes 2 to 7, held in
                            // 64-bit qwValue so the shifts keep every bit. Example: 00 00 00 00 01
                            // 00 gives 256.
                            qwValue = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 5);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 6);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 7);
                            Value += String.Format("\t{0}\x0C", qwValue);
                            // Nine 16-bit big-endian fields follow at indexes 8 to 25, with those
                            // at 12 and 14 signed and the rest unsigned. Together with V they fill
                            // the ten columns FillStruct wrote.
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(10).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToInt16(Answer.Skip(12).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToInt16(Answer.Skip(14).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(16).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(20).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(22).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(24).Take(2).Reverse().ToArray(), 0));
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        else
                        {
                            DateTime dtTemp2 = myTask.taskTime;
                            Value = Sp3DriverHelper.FormatDateTime(dtTemp2, true, 1);
                            String phaze = "\tDopUkazatel\x0C";
                            Value += phaze;
                            Value += "\tНет данных\x0C";
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        break;
                    case 1:
                    case 2:
                    case 3:
                        // Read codes 1 to 3 need 17 bytes, take their timestamp from indexes 14 to
                        // 16, and follow the same time-window rule.
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 15)
                            return 51;

                        dwValue = Sp3DriverHelper.GetAt<byte>(Answer, (2 + 12));
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 13));
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, (2 + 14));
                        dwValue = dwValue * 60 + 946684800;
                        dtTemp = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                        if (myTask.ContractStartTimeOfRow <= dtTemp && dtTemp < myTask.ContractStartTimeOfNextRow)
                        {

                            Value = Sp3DriverHelper.FormatDateTime(dtTemp, true, 1);
                            Value += "\tDopUkazatel\x0C";
                            qwValue = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 5);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 6);
                            qwValue = (qwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 7);
                            Value += String.Format("\t{0}\x0C", qwValue);
                            // After the 48-bit V come two signed 16-bit fields and one unsigned
                            // 16-bit field, matching the four header columns.
                            Value += String.Format("\t{0}\x0C", BitConverter.ToInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToInt16(Answer.Skip(10).Take(2).Reverse().ToArray(), 0));
                            Value += String.Format("\t{0}\x0C", BitConverter.ToUInt16(Answer.Skip(12).Take(2).Reverse().ToArray(), 0));
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        else
                        {
                            DateTime dtTemp2 = myTask.taskTime;
                            Value = Sp3DriverHelper.FormatDateTime(dtTemp2, true, 1);
                            Value += "\tDopUkazatel\x0C";
                            Value += "\tНет данных\x0C";
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        break;
                    case 4:
                        iLen = Sp3DriverHelper.GetSize(Answer);
                        // Read code 4 (configuration) labels the row with m_mStart, then decodes a
                        // 24-bit minute timestamp at indexes 2 to 4 and one byte at index 5, with
                        // no time-window filtering.
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;
                        Value = String.Format("\t{0}\x0C", myTask.m_mStart);
                        String phaze1 = "\tDopUkazatel\x0C";
                        Value += phaze1;
                        // This timestamp is 24-bit, unlike the 32-bit count read in stage 1.
                        dwValue = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        dwValue = dwValue * 60 + 946684800;
                        Value += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), true, 0);
                        Value += String.Format("\t{0}\x0C", Sp3DriverHelper.GetAt<byte>(Answer, 5));
                        myTask.m_Answer = Value;
                        myTask.bClear = false;
                        break;
                    case 5:
                        iLen = Sp3DriverHelper.GetSize(Answer);
                        // Read code 5 needs 10 bytes: start and end timestamps at indexes 2 to 4
                        // and 5 to 7, and an error byte at index 8.
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 8)
                            return 51;
                        Value = String.Format("\t{0}\x0C", myTask.m_mStart);
                        String phaze2 = "\tDopUkazatel\x0C";
                        Value += phaze2;
                        dwValue = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        dwValue = dwValue * 60 + 946684800;
                        Value += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), true, 0);
                        dwValue = Sp3DriverHelper.GetAt<byte>(Answer, 5);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 6);
                        dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 7);
                        dwValue = dwValue * 60 + 946684800;
                        Value += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), true, 0);
                        Value += String.Format("\t{0}\x0C", Sp3DriverHelper.GetAt<byte>(Answer, 8));
                        myTask.m_Answer = Value;
                        myTask.bClear = false;
                        break;
                    default:
                        // Any other archive read code returns 14.
                        return 14;
                }
            }
            else
            {
                // Non-archive formats decode one value first and then format it.
                iRetValue = UnpackFormat(
                        ref iDataType,
                        ref dwValue,
                        ref flValue,
                        ref bValue,
                        ref chValue,
                        ref wValue,
                        ref shValue,
                        ref strValue,
                        ref dValue,
                        ref i64Value,
                        myTask,
                        Answer,
                        ref iFlagReadWrite);
                // Code 22 means a write acknowledgement echoed an unexpected register count, and
                // it is reported as rejected data.
                if (iRetValue == 22)
                {
                    myTask.m_Answer = "\tДанные отвергнуты\x0C";
                    return 100;
                }
                if (iRetValue != 0)
                    return iRetValue;
                // Unit id 36 selects SpecAlgoritm, which picks its own unit text. Any other id
                // must appear in Units, or the call returns 6.
                if (myTask.m_UnitsID != 36)
                {
                    // This is a linear search: a match breaks out with i below the list size, so i
                    // equal to the size after the loop means no match.
                    for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    {
                        if (myTask.m_UnitsID == Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_UnitsID)
                        {
                            Unit = Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_sUnitsSI;
                            break;
                        }
                    }
                    if (i == Sp3DriverHelper.GetSize(Units))
                        return 6;
                    iRetValue = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, ref i64Value, myTask, ref iFlagReadWrite, ref Value);
                    if (iRetValue != 0)
                        return iRetValue;

                }
                else
                {
                    iRetValue = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, ref i64Value, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                    if (iRetValue != 0)
                        return iRetValue;
                }
                // Example: Value 12.34 with its unit yields a tab, 12.34, a tab, the unit text and
                // a form feed.
                myTask.m_Answer = "\t" + Value + "\t" + Unit + "\x0C";
                myTask.bClear = false;
            }
            return 0;
        }

        #endregion

        #region FillRequest (заполнение запроса)

        /// <summary>
        /// Builds a write request. First it turns NewValue into the raw integer or float the device
        /// stores, using the inverse of Algoritm's scale for m_AlgorithmCode or a unit conversion
        /// for m_ParPar 1001. Then it appends a frame chosen by m_Format. Formats 1 and 3 use 0x10
        /// with register count 2 and byte count 4, and keep the sent value in m_Answer for
        /// UnpackFormat. Formats 5, 9 and 11 use 0x06 with one 16-bit value. Parse failures and
        /// exceptions return 13, and other formats return 38.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Commas become dots, so a value typed with a comma decimal separator parses the same
            // way.
            NewValue = NewValue.Replace(",", ".");
            Byte _byte_;
            UInt16 _uint16_;
            Int16 _int16_;
            UInt32 _uint32_;
            Single _float_;

            try
            {
                // For m_ParPar 1001, the value is in the task's MeasureUnit and is converted to
                // the device's flow unit given by myUzel.m_iUnits1, the same 1 to 6 table
                // SpecAlgoritm uses. It is then scaled by 100, like algorithm code 1. A missing
                // MeasureUnit, unparsable text or unknown unit code returns 13.
                if (myTask.m_ParPar == 1001)
                {
                    Double newValDouble;
                    if (!Sp3DriverHelper.Scanf(NewValue, out newValDouble) || parameters.EquipTask.MeasureUnit == null)
                        return 13;
                    MeasureUnitTypeEnum ToUnit;
                    switch (myUzel.m_iUnits1)
                    {
                        case 0x01:
                            ToUnit = MeasureUnitTypeEnum.l_s;
                            break;
                        case 0x02:
                            ToUnit = MeasureUnitTypeEnum.l_min;
                            break;
                        case 0x03:
                            ToUnit = MeasureUnitTypeEnum.l_h;
                            break;
                        case 0x04:
                            ToUnit = MeasureUnitTypeEnum.cub_m_s;
                            break;
                        case 0x05:
                            ToUnit = MeasureUnitTypeEnum.cub_m_min;
                            break;
                        case 0x06:
                            ToUnit = MeasureUnitTypeEnum.cub_m_h;
                            break;
                        default:
                            return 13;
                    }
                    newValDouble = MeasureUnitHelper.Convert(newValDouble, parameters.EquipTask.MeasureUnit.Type, ToUnit);
                    // Sp3DriverHelper.Format renders the scaled float as text, which the format
                    // switch below parses again.
                    NewValue = Sp3DriverHelper.Format((Single)newValDouble * 100f);
                }
                else
                {

                    switch (myTask.m_AlgorithmCode)
                    {
                        // This inverts Algoritm code 1: 12.34 times 100 plus 0.5 is 1234.5,
                        // truncated to 1234. Negative input is refused because the target is
                        // unsigned.
                        case 1:
                            //1/100
                            if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_) || _float_ < 0)
                                return 13;
                            _float_ *= 100f;
                            _float_ += 0.5f;
                            _uint32_ = (UInt32)_float_;
                            NewValue = _uint32_.ToString();
                            break;
                        // This inverts code 2 into a signed 16-bit value: 5.5 becomes 55.
                        case 2:
                            //1/10
                            if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_))
                                return 13;
                            _float_ *= 10f;
                            _float_ += 0.5f;
                            _int16_ = (Int16)_float_;
                            NewValue = _int16_.ToString();
                            break;
                        // This inverts code 3: 2.5 times 4 plus 0.5 is 10.5, sent as 10.
                        case 3:
                            //1/4
                            if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_) || _float_ < 0)
                                return 13;
                            _float_ *= 4.0f;
                            _float_ += 0.5f;
                            _uint32_ = (UInt32)_float_;
                            NewValue = _uint32_.ToString();
                            break;
                        // This inverts code 6 into an unsigned value: 23.5 becomes 235.
                        case 6:
                            //1/10 - uint
                            if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_) || _float_ < 0)
                                return 13;
                            _float_ *= 10f;
                            _float_ += 0.5f;
                            _uint32_ = (UInt32)_float_;
                            NewValue = _uint32_.ToString();
                            break;
                        // This inverts code 7 into a signed 16-bit value: 1.5 becomes 1500.
                        case 7:
                              //1/1000
                              if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_))
                                     return 13;
                              _float_ *= 1000f;
                              _float_ += 0.5f;
                              _int16_ = (Int16)_float_;
                              NewValue = _int16_.ToString();
                              break;
                        // This inverts code 8 into an unsigned value: 0.25 becomes 250.
                        case 8:
                              //1/1000
                              if (!Sp3DriverHelper.Scanf<Single>(NewValue, out _float_) || _float_ < 0)
                                     return 13;
                              _float_ *= 1000f;
                              _float_ += 0.5f;
                              _uint32_ = (UInt32)_float_;
                              NewValue = _uint32_.ToString();
                              break;
                        // This inverts code 9: the text must be exactly eight binary digits, so
                        // 00000101 becomes 5. A non-binary digit makes Convert.ToByte throw, which
                        // the catch turns into 13.
                        case 9:
                            if (Sp3DriverHelper.GetLength(NewValue) != 8)
                                return 13;
                            NewValue = Convert.ToByte(NewValue, 2).ToString();
                            break;
                        // Other codes leave NewValue as typed, and the format switch below parses
                        // it directly.
                        default:
                            //Старый способ работает только со старыми форматами
                            break;
                    }
                }
                
            }
            catch
            {
                // Any exception during the conversion step is reported as 13.
                return 13;
            }
            switch (myTask.m_Format)
            {
                case 1:
                    #region 1
                    // Format 1 sends function 0x10, the register code, a register count of 0 2, a
                    // byte count of 4, then the 32-bit value high byte first.
                    Request.Add(0x10);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    // The text left by the scaling step is parsed again as a 32-bit unsigned
                    // integer, so a fractional value reaches here only through codes that do not
                    // round it.
                    if (!Sp3DriverHelper.Scanf(NewValue, out _uint32_))
                        return 13;
                    Request.Add((Byte)(_uint32_ >> 24));
                    Request.Add((Byte)(_uint32_ >> 16));
                    Request.Add((Byte)(_uint32_ >> 8));
                    Request.Add((Byte)(_uint32_));
                    // Keeping the sent number in m_Answer lets UnpackFormat report it once the
                    // acknowledgement arrives.
                    myTask.m_Answer = _uint32_.ToString();
                    break;
                #endregion
                case 3:
                    #region 3
                    Request.Add(0x10);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (!Sp3DriverHelper.Scanf(NewValue, out _float_))
                        return 13;
                    // The float's bytes are reversed so the most significant byte goes first,
                    // mirroring how UnpackFormat reads format 3.
                    Request.AddRange(BitConverter.GetBytes(_float_).Reverse());

                    myTask.m_Answer = Sp3DriverHelper.Format(_float_);
                    break;
                #endregion
                case 5:
                    #region 5
                    // Format 5 sends function 0x06 with a 16-bit value whose high byte is 0 and
                    // whose low byte holds the value. m_Answer is not set, because UnpackFormat
                    // reads the value back from the echo.
                    Request.Add(0x06);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf<Byte>(NewValue, out _byte_))
                        return 13;
                    Request.Add(0);
                    Request.Add(_byte_);
                    break;
                #endregion
                case 9:
                    #region 9
                    // Format 9 sends an unsigned 16-bit value high byte first, so 300 goes out as
                    // 01 2C.
                    Request.Add(0x06);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf<UInt16>(NewValue, out _uint16_))
                        return 13;
                    Request.Add((Byte)(_uint16_ >> 8));
                    Request.Add((Byte)_uint16_);
                    break;
                #endregion
                case 11:
                    #region 11
                    // Format 11 sends a signed 16-bit value high byte first, so -100 goes out as
                    // FF 9C.
                    Request.Add(0x06);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf<Int16>(NewValue, out _int16_))
                        return 13;
                    Request.Add((Byte)(_int16_ >> 8));
                    Request.Add((Byte)_int16_);
                    break;
                #endregion
                default:
                    // Formats with no write frame here return 38.
                    return 38;
            }
            return 0;
        }
        /// <summary>
        /// Builds a read request for m_Format. Most formats send a function byte, the register code
        /// from m_ReadCode (high byte first) and a 16-bit register count, and CheckAnswer expects
        /// the same function byte back. Formats 15 and 16 run the archive exchange: with m_mLen and
        /// m_mStart both 0 they send setup requests, otherwise a 0x41 request for one record.
        /// m_mLen of -1 returns 39, and unknown formats return 2.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            Int32 _int32_;

            switch (myTask.m_Format)
            {
                // Formats 1 and 3 read two registers for 32-bit values with 0x03.
                case 1:
                case 3:
                    Request.Add(0x03);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    break;
                // Formats 2 and 4 make the same two-register read with 0x04.
                case 2:
                case 4:                
                    Request.Add(0x04);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    break;
                // These formats read one register for 8- and 16-bit values with 0x03.
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    break;
                // These formats make the same one-register read with 0x04.
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x04);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    break;
                // Format 13 is a one-byte request whose whole text reply UnpackFormat decodes.
                case 13:
                    Request.Add(0x11);
                    break;
                case 14:
                    // Format 14 reads six registers with 0x03.
                    Request.Add(0x03);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(6);
                    break;
                case 15:
                    if (myTask.m_mLen == -1)
                    {
                        return 39;
                    }
                    // On the first archive request, iStage (advanced by UnpackAnswer) picks which
                    // setup request goes out.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        switch (myTask.iStage)
                        {
                            case 0: //получение конфигурации
                                Request.Add(0x11);
                                break;
                            case 1: //получение конфигурации
                                // Stage 1 reads two registers at 0x8008 with 0x04, and
                                // UnpackAnswer stores the reply in myUzel.m_iUnits5.
                                Request.Add(0x04);
                                Request.Add(0x80);
                                Request.Add(8);
                                Request.Add(0);
                                Request.Add(2);
                                break;
                            case 2: //получение конфигурации
                                // Stage 2 reads one register at 29 with 0x03, and its low byte
                                // goes to myUzel.m_iUnits2.
                                Request.Add(0x03);
                                Request.Add(0);
                                Request.Add(29);
                                Request.Add(0);
                                Request.Add(1);
                                break;
                            // Any later stage adds nothing, leaving Request empty.
                            default:
                                break;
                        }
                        break;
                    }
                    // A record request is 0x41, the archive code from m_ReadCode, the fixed bytes
                    // 0 1 1 0, then the record time from taskTime as minute, hour, day, month and
                    // a year byte.
                    Request.Add(0x41); //65
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    Request.Add(1);
                    Request.Add(0);
                    // Coarser archives zero the finer fields: code 1 sends minute 0, while codes 2
                    // and 3 send both minute and hour as 0.
                    switch (myTask.m_ReadCode)
                    {
                        case 0: //минуты
                            Request.Add((Byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            break;
                        case 1: //часы
                            Request.Add(0);
                            Request.Add((Byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            break;
                        case 2: //дни
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add((Byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            break;
                        case 3: //месяцы
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add((Byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((Byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            break;
                        // An unknown read code sends no time bytes, only the year.
                        default:
                            break;
                    }
                    // The year is sent as two digits: years from 1970 to 1999 minus 1900, later
                    // years minus 2000. Earlier years return 40.
                    _int32_ = Sp3DriverHelper.GetYear(myTask.taskTime);
                    if (_int32_ >= 1970 && _int32_ <= 1999)
                    {
                        Request.Add((Byte)(_int32_ - 1900));
                    }
                    if (_int32_ > 1999)
                    {
                        Request.Add((Byte)(_int32_ - 2000));
                    }
                    if (_int32_ < 1970)
                    {
                        return 40;
                    }
                    break;
                case 16:
                    if (myTask.m_mLen == -1)
                    {
                        return 39;
                    }
                    // Format 16 sends 0x11 on the first request at any stage. Later requests ask
                    // for record number m_mStart, high byte first, under the archive code.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        Request.Add(0x41);
                        Request.Add((Byte)(myTask.m_ReadCode >> 8));
                        Request.Add((Byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add((Byte)(myTask.m_mStart >> 8));
                        Request.Add((Byte)(myTask.m_mStart));
                    }
                    break;
                case 18:
                    // Format 18 reads four registers, eight bytes, for the 64-bit value.
                    Request.Add(0x04);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(4);
                    break;
                case 19:
                    // Format 19 reads eight registers, sixteen bytes, from which UnpackFormat
                    // takes the difference of two dwords.
                    Request.Add(0x04);
                    Request.Add((Byte)(myTask.m_ReadCode >> 8));
                    Request.Add((Byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(8);
                    break;
                default:
                    return 2;
            }
            return 0;
        }
        #endregion

    }
}
