/*
 * Builds request frames for device registers and archives from a ClientTask, then turns the
 * replies into text fields, each opened by a tab and closed by a form feed, stored in
 * ClientTask.m_Answer. FillRequestRead and FillRequestWrite choose the function code and frame
 * layout from m_Format, and UnpackAnswer later checks the reply with CheckAnswer against that same
 * code. Archive formats f15 and f16 are decoded inside UnpackAnswer, while other formats go
 * through UnpackFormat, a units lookup and Algoritm. The task object carries state between these
 * calls: m_Answer, iStage, bClear, m_sVersion and ver1..ver4.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using ObvaTo;
using ObvaTo.Data.Transport;
using System.Collections.Generic;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the three Sp3Driver entry points FillRequestRead, FillRequestWrite and
    /// UnpackAnswer. The other methods are private helpers called from UnpackAnswer, so all
    /// decoding runs through that one method.
    /// </summary>
    internal class Sp3Driver_Ivk102 : Sp3Driver
    {
        /// <summary>
        /// Writes the column header row for an archive kind into m_Answer after a plain version
        /// read. Each label is one tab and form-feed field. The label count per kind matches the
        /// number of values UnpackAnswer emits for a record of that kind after its timestamp and
        /// DopUkazatel fields: one for kind 0, thirteen for kinds 1 to 3, and seventy-three for
        /// kind 4. Any other m_ReadCode leaves m_Answer as it was.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                // Kind 0 records carry a single value, the 16-bit field at offsets 8..9, so one
                // label is enough.
                case 0:
                    myTask.m_Answer = "\tP\u000C";
                    break;
                // Kind 4 repeats the thirteen labels of kinds 1 to 3 and adds P0..P59, one for
                // each of the sixty two-byte values read at offsets 29 to 148.
                case 4:
                    myTask.m_Answer = "\tP\u000C" +
                        "\tV1\u000C" +
                        "\tV2\u000C" +
                        "\tСИ\u000C" +
                        "\tTV1min\u000C" +
                        "\tTV1max\u000C" +
                        "\tTV2min\u000C" +
                        "\tTV2max\u000C" +
                        "\tTPmin1\u000C" +
                        "\tTPmax1\u000C" +
                        "\tTPmin2\u000C" +
                        "\tTPmax2\u000C" +
                        "\tСС\u000C" +
                        "\tP0\u000C" +
                        "\tP1\u000C" +
                        "\tP2\u000C" +
                        "\tP3\u000C" +
                        "\tP4\u000C" +
                        "\tP5\u000C" +
                        "\tP6\u000C" +
                        "\tP7\u000C" +
                        "\tP8\u000C" +
                        "\tP9\u000C" +
                        "\tP10\u000C" +
                        "\tP11\u000C" +
                        "\tP12\u000C" +
                        "\tP13\u000C" +
                        "\tP14\u000C" +
                        "\tP15\u000C" +
                        "\tP16\u000C" +
                        "\tP17\u000C" +
                        "\tP18\u000C" +
                        "\tP19\u000C" +
                        "\tP20\u000C" +
                        "\tP21\u000C" +
                        "\tP22\u000C" +
                        "\tP23\u000C" +
                        "\tP24\u000C" +
                        "\tP25\u000C" +
                        "\tP26\u000C" +
                        "\tP27\u000C" +
                        "\tP28\u000C" +
                        "\tP29\u000C" +
                        "\tP30\u000C" +
                        "\tP31\u000C" +
                        "\tP32\u000C" +
                        "\tP33\u000C" +
                        "\tP34\u000C" +
                        "\tP35\u000C" +
                        "\tP36\u000C" +
                        "\tP37\u000C" +
                        "\tP38\u000C" +
                        "\tP39\u000C" +
                        "\tP40\u000C" +
                        "\tP41\u000C" +
                        "\tP42\u000C" +
                        "\tP43\u000C" +
                        "\tP44\u000C" +
                        "\tP45\u000C" +
                        "\tP46\u000C" +
                        "\tP47\u000C" +
                        "\tP48\u000C" +
                        "\tP49\u000C" +
                        "\tP50\u000C" +
                        "\tP51\u000C" +
                        "\tP52\u000C" +
                        "\tP53\u000C" +
                        "\tP54\u000C" +
                        "\tP55\u000C" +
                        "\tP56\u000C" +
                        "\tP57\u000C" +
                        "\tP58\u000C" +
                        "\tP59\u000C";
                    break;
                // Kinds 1, 2 and 3 share the same thirteen labels, even though kinds 2 and 3 lay
                // the values out in the record differently from kind 1.
                case 1:
                case 2:
                case 3:
                    myTask.m_Answer =
                        "\tP\u000C" +
                        "\tV1\u000C" +
                        "\tV2\u000C" +
                        "\tСИ\u000C" +
                        "\tTV1min\u000C" +
                        "\tTV1max\u000C" +
                        "\tTV2min\u000C" +
                        "\tTV2max\u000C" +
                        "\tTPmin1\u000C" +
                        "\tTPmax1\u000C" +
                        "\tTPmin2\u000C" +
                        "\tTPmax2\u000C" +
                        "\tСС\u000C";
                    break;
            }
        }

        /// <summary>
        /// Checks that a reply belongs to the request that was sent. It works out the function code
        /// that request used and compares it with byte 0. iFlag is 0 for a read and nonzero for a
        /// write, and m_mLen and m_mStart only matter for the archive formats. The result is CAR_OK
        /// on a match, CAR_NOT_SUPPORT or CAR_REJECT for a device error reply, CAR_BADFUNCT for any
        /// other first byte, and a warning code for a short reply or an unknown format.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // The two-byte minimum lets the error path below read byte 1 without bounds trouble.
            if (Answer.GetSize() < 2)
                return WARNING_WRONG_ANSW_SIZE;
            // Holds the expected function code. Further down it is reused to hold the device's
            // error byte.
            byte bFormat = 0;
            switch (iFormat)
            {
                // These formats are read with READ_TEXT_4 and written with WRITE_OBJECT_4, which
                // are the codes FillRequestRead and FillRequestWrite put in byte 0 for them.
                case (int)Sp3FormatEnum.f1_Char16:
                case (int)Sp3FormatEnum.f3_Char128:
                case (int)Sp3FormatEnum.f14_Read1Time:
                    if (iFlag == 0)
                        bFormat = (byte)BuffFunctionCode.READ_TEXT_4;
                    else
                        bFormat = (byte)BuffFunctionCode.WRITE_OBJECT_4;
                    break;
                // FillRequestWrite builds no frame for these formats, so only the read code
                // READ_OBJECT_4 is expected, whatever iFlag holds.
                case (int)Sp3FormatEnum.f2_Float:
                case (int)Sp3FormatEnum.f4_Int32:
                case (int)Sp3FormatEnum.f6_Uint8F:
                case (int)Sp3FormatEnum.f8_Int8:
                case (int)Sp3FormatEnum.f10_Uint16:
                case (int)Sp3FormatEnum.f12_Uint8:
                    bFormat = (byte)BuffFunctionCode.READ_OBJECT_4;
                    break;
                // These are single-register formats. Reads use READ_TEXT_4, and writes of f5 and
                // f9 use WRITE_TEXT_4, as FillRequestWrite sends them.
                case (int)Sp3FormatEnum.f5_Uint8:
                case (int)Sp3FormatEnum.f7_Int32:
                case (int)Sp3FormatEnum.f9_Int16:
                case (int)Sp3FormatEnum.f11_Uint32:
                    if (iFlag == 0)
                        bFormat = (byte)BuffFunctionCode.READ_TEXT_4;
                    else
                        bFormat = (byte)BuffFunctionCode.WRITE_TEXT_4;
                    break;
                // The text-info request is a bare one-byte frame, and its reply starts with the
                // same TRANSLATED_INFO code.
                case (int)Sp3FormatEnum.f13_CharF:
                    bFormat = (byte)BuffFunctionCode.TRANSLATED_INFO;
                    break;
                case (int)Sp3FormatEnum.f15_DatePack:
                case (int)Sp3FormatEnum.f16_DatePack:
                    // The expected reply code must match what FillRequestRead sent for the same
                    // m_mLen and m_mStart, so the version-read and record-read branches have to
                    // stay in step.
                    if (m_mLen == 0 && m_mStart == 0)
                        bFormat = (byte)BuffFunctionCode.TRANSLATED_INFO;
                    else
                        bFormat = (byte)BuffFunctionCode.WRITE_TEXT_5_SOBYTIE;
                    break;
                // f17 reads four registers with READ_TEXT_4, and its write branch expects
                // WRITE_OBJECT_4.
                case (int)Sp3FormatEnum.f17_set_fullmessagenumber:
                    if (iFlag == 0)
                        bFormat = (byte)BuffFunctionCode.READ_TEXT_4;
                    else
                        bFormat = (byte)BuffFunctionCode.WRITE_OBJECT_4;
                    break;

                // Formats with no case here, including any unknown number, are refused before byte
                // 0 is looked at.
                default:
                    return WARNING_UNIMPLEMENTED_FORMAT;
            }
            // Only the first byte is compared here. The length and content of the rest are checked
            // later, by UnpackFormat or by the archive decoder in UnpackAnswer.
            if (Answer.GetAt(0) == bFormat)
                return (int)CheckAnswerResult.CAR_OK;
            else
            {
                // The device flags an error by echoing the function code with the high bit set.
                // Byte 1 then holds the error code, and WRONG_ADDR means the register is not there
                // on this unit.
                if (Answer.GetAt(0) == (bFormat | 0x80))
                {
                    // Only WRONG_ADDR is told apart. Every other error code in byte 1 becomes
                    // CAR_REJECT.
                    bFormat = Answer.GetAt(1);
                    if (bFormat == (byte)BuffErrorCode.WRONG_ADDR)
                        return (int)CheckAnswerResult.CAR_NOT_SUPPORT;
                    else
                        return (int)CheckAnswerResult.CAR_REJECT;
                }
                else
                    return (int)CheckAnswerResult.CAR_BADFUNCT;
            }
        }

        /// <summary>
        /// Decodes a checked reply into one typed value according to m_Format. The ref parameters
        /// work as a tagged union: iDataType names the single variable that was set, and Algoritm
        /// later reads that one, or dwValue for the date and hour algorithms. For write echoes,
        /// where iFlagReadWrite is nonzero, the value comes from the echo itself or from the text
        /// left in m_Answer. The result is RESULT_OK, a size or format warning, or a
        /// CheckAnswerResult code for an echo that does not match.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue, ref byte bValue,
                         ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue,
                         ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            switch (myTask.m_Format)
            {
                // f1 values are 32-bit unsigned integers. A read takes them from the four data
                // bytes, and a write takes them back from the text FillRequestWrite stored. For
                // example, a read reply whose bytes 2..5 are 00 00 01 2C gives dwValue 300.
                case (int)Sp3FormatEnum.f1_Char16:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return WARNING_WRONG_ANSW_SIZE;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The four data bytes after the two header bytes arrive big-endian; they
                        // are reversed because BitConverter uses host order, which is
                        // little-endian on the usual platforms.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return WARNING_WRONG_ANSW_SIZE;
                        // Code is assembled big-endian from bytes 1 and 2, so bytes 01 02 give
                        // register 0x0102 (258). It is compared with m_ReadCode exactly as
                        // FillRequestWrite wrote it into the request.
                        UInt32 Code;
                        Code = Answer.GetAt(1);
                        Code <<= 8;
                        Code |= Answer.GetAt(2);
                        // A write echo carries the register in bytes 1..2 and the register count
                        // in bytes 3..4. Both must match what was sent, or the write is taken as
                        // going elsewhere.
                        if (Code != myTask.m_ReadCode)
                            return (int)CheckAnswerResult.CAR_WRONG_ADDRERSS;
                        Code = Answer.GetAt(3);
                        Code <<= 8;
                        Code |= Answer.GetAt(4);
                        // A count of 2 matches the register count 0x0002 that FillRequestWrite
                        // sends in every f1 write frame.
                        if (Code != 2)
                            return (int)CheckAnswerResult.CAR_ERROR_7CF;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // On a write the echo carries no data, so the value shown is the one
                        // FillRequestWrite left in m_Answer.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return WARNING_WRONG_BUTTON_VALUE;
                    }
                    break;
                // f2 needs six bytes: the function code, one header byte and four data bytes.
                // Outside parameter 1101, the four bytes are an unsigned integer.
                case (int)Sp3FormatEnum.f2_Float:
                    if (Answer.GetSize() < 6)
                        return WARNING_WRONG_ANSW_SIZE;
                    // Parameter 1101 is read with two requests, and the stage decides what the
                    // four bytes mean. At stage 0 they are an unsigned integer, and at stage 1 an
                    // IEEE single-precision float. Both are widened to a double in dValue so
                    // UnpackAnswer can add them.
                    if (myTask.m_ParPar == 1101)
                        if (myTask.iStage == 0)
                        {
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                            dValue = dwValue;
                        }
                        else
                        {
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                            dValue = flValue;
                        }
                    else
                    {
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    break;
                // f3 holds a 32-bit float in big-endian byte order. For example, data bytes 3F 80
                // 00 00 decode to 1.0.
                case (int)Sp3FormatEnum.f3_Char128:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return WARNING_WRONG_ANSW_SIZE;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return WARNING_WRONG_ANSW_SIZE;
                        UInt32 Code;
                        Code = Answer.GetAt(1);
                        Code <<= 8;
                        Code |= Answer.GetAt(2);
                        // At stage 0 the echo is matched against m_ReadCode and afterwards against
                        // m_WriteCode. The write request itself always uses m_ReadCode.
                        if (myTask.iStage == 0)
                        {
                            if (Code != myTask.m_ReadCode)
                                return (int)CheckAnswerResult.CAR_WRONG_ADDRERSS;
                        }
                        else
                        {
                            if (Code != myTask.m_WriteCode)
                                return (int)CheckAnswerResult.CAR_WRONG_ADDRERSS;
                        }
                        Code = Answer.GetAt(3);
                        Code <<= 8;
                        Code |= Answer.GetAt(4);
                        // As for f1, the echoed register count must be the 2 that FillRequestWrite
                        // sends.
                        if (Code != 2)
                            return (int)CheckAnswerResult.CAR_ERROR_7CF;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return WARNING_WRONG_BUTTON_VALUE;
                    }
                    break;
                case (int)Sp3FormatEnum.f4_Int32:
                    if (Answer.GetSize() < 6)
                        return WARNING_WRONG_ANSW_SIZE;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                // f5 reads one register. The reply is the function code, the byte count 2, and
                // then the two register bytes, of which only the low byte at offset 3 is kept. For
                // example, a reply of code, 02, 00, 2A gives bValue 42, and a high byte other than
                // zero is ignored.
                case (int)Sp3FormatEnum.f5_Uint8:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4)
                            return WARNING_WRONG_ANSW_SIZE;
                        // Byte 1 is the data length the device reports; single-register reads must
                        // say 2, or the reply is refused as a global error.
                        if (Answer.GetAt(1) != 2)
                            return (int)CheckAnswerResult.CAR_ERROR_GLOBAL;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return WARNING_WRONG_ANSW_SIZE;
                        UInt32 Code;
                        Code = Answer.GetAt(1);
                        Code <<= 8;
                        Code |= Answer.GetAt(2);
                        if (Code != myTask.m_ReadCode)
                            return (int)CheckAnswerResult.CAR_WRONG_ADDRERSS;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // In a write echo the byte value is at offset 4, the low byte of the
                        // two-byte field after the address.
                        bValue = Answer.GetAt(4);
                    }
                    break;
                // f6 is decoded like an f5 read. It has no write path, so iFlagReadWrite is not
                // checked.
                case (int)Sp3FormatEnum.f6_Uint8F:
                    if (Answer.GetSize() < 4)
                        return WARNING_WRONG_ANSW_SIZE;
                    if (Answer.GetAt(1) != 2)
                        return (int)CheckAnswerResult.CAR_ERROR_GLOBAL;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);
                    break;
                // f9 yields an unsigned 16-bit value from a single register, taken from bytes 2..3
                // on a read and bytes 3..4 on a write echo. For example, read bytes 01 2C give
                // 300.
                case (int)Sp3FormatEnum.f9_Int16:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4)
                            return WARNING_WRONG_ANSW_SIZE;
                        if (Answer.GetAt(1) != 2)
                            return (int)CheckAnswerResult.CAR_ERROR_GLOBAL;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return WARNING_WRONG_ANSW_SIZE;
                        UInt32 Code;
                        Code = Answer.GetAt(1);
                        Code <<= 8;
                        Code |= Answer.GetAt(2);
                        if (Code != myTask.m_ReadCode)
                            return (int)CheckAnswerResult.CAR_WRONG_ADDRERSS;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In a write echo the 16-bit value starts at offset 3, right after the
                        // address.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                // f10 is decoded like an f9 read and, like f6, has no write branch.
                case (int)Sp3FormatEnum.f10_Uint16:
                    if (Answer.GetSize() < 4)
                        return WARNING_WRONG_ANSW_SIZE;
                    if (Answer.GetAt(1) != 2)
                        return (int)CheckAnswerResult.CAR_ERROR_GLOBAL;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                // f13 is the TRANSLATED_INFO reply, where everything after byte 1 is text. Three
                // bytes is the least accepted, so at least one text byte is present.
                case (int)Sp3FormatEnum.f13_CharF:
                    if (Answer.GetSize() < 3)
                        return WARNING_WRONG_ANSW_SIZE;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text is decoded as code page 1251 and cut at the first zero byte.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 2).TakeWhile(c => c != 0).ToArray());
                    break;
                // A format with no case here ends with WARNING_UNIMPLEMENTED_FORMAT, even when
                // CheckAnswer accepted its reply.
                default:
                    return WARNING_UNIMPLEMENTED_FORMAT;
            }
            return NativeInterop.Constants.RESULT_OK;
        }

        /// <summary>
        /// Turns the unpacked value into display text in Value. Two algorithm codes read dwValue
        /// whatever iDataType says. Every other code formats by iDataType, and floats and doubles
        /// are printed with seven significant digits in invariant culture, so the decimal separator
        /// is always a dot.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue, ref byte bValue,
                     ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue,
                     ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            DateTime dt;
            switch (myTask.m_AlgorithmCode)
            {
                case (int)Sp3AlgorithmEnum.CODE_FORMAT1:
                    dt = Sp3DriverHelper.TranslateSecsToDate(in dwValue);
                    // CODE_FORMAT1 treats the 32-bit value as a seconds count and shows it as a
                    // date, whatever type was unpacked.
                    Value = dt.FormatDateTime(false, 0);
                    break;
                // Like CODE_FORMAT1, this reads only dwValue, which only the f1 and f2 branches of
                // UnpackFormat set.
                case (int)Sp3AlgorithmEnum.CODE_SEC_TO_HOUR_2:
                    // For example, 5400 seconds gives "1.50" hours.
                    Value = (dwValue / (3600.0)).ToString("f2", CultureInfo.InvariantCulture);
                    break;
                default:
                    {
                        switch ((int)iDataType)
                        {
                            case (int)Sp3DriverDataTypeEnum.t1_DWORD:
                                Value = dwValue.ToString();
                                break;
                            case (int)Sp3DriverDataTypeEnum.t2_FLOAT:
                                // G7 keeps at most seven significant digits. For example, a float
                                // of 123.456789 is shown as 123.4568.
                                Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                                break;
                            case (int)Sp3DriverDataTypeEnum.t3_BYTE:
                                Value = bValue.ToString();
                                break;
                            case (int)Sp3DriverDataTypeEnum.t4_SByte:
                                Value = chValue.ToString();
                                break;
                            case (int)Sp3DriverDataTypeEnum.t5_UShort:
                                Value = wValue.ToString();
                                break;
                            case (int)Sp3DriverDataTypeEnum.t6_Short:
                                Value = shValue.ToString();
                                break;
                            case (int)Sp3DriverDataTypeEnum.t7_String:
                                Value = strValue;
                                break;
                            case (int)Sp3DriverDataTypeEnum.t8_Double:
                                Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                                break;
                            // A data type not listed here returns WARNING_WRONG_TYPEDATA and
                            // leaves Value as it was.
                            default:
                                return WARNING_WRONG_TYPEDATA;
                        }
                        break;
                    }
            }
            return (int)NativeInterop.Constants.RESULT_OK;
        }

        /// <summary>
        /// Runs in place of the units lookup and Algoritm for units ID 36. It leaves every ref
        /// argument untouched, and UnpackAnswer returns its result at once, so m_Answer is not
        /// written for these tasks.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue, ref byte bValue,
                        ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue,
                        ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            return WARNING_UNIMPLEMENTED_UNITSID;
        }

        /// <summary>
        /// Builds the answer row for an archive slot that has no usable record. The row holds the
        /// formatted date, the DopUkazatel field and one fixed message field. For example, a myDate
        /// of 10:15 gives 10:59:59 for kind 1, 23:59:59 for kind 2, and 10:15:59 for kind 0.
        /// </summary>
        string GetWrongDate(DateTime myDate, int ReadCode)
        {
            // A missing record gets a placeholder time at the end of its period: minute 59 of the
            // hour for the hourly kinds (1 and 4), and 23:59:59 of the day for kinds 2 and 3.
            var Hour = 0;
            var Minute = 0;
            switch (ReadCode)
            {
                case 1:
                case 4:
                    Hour = myDate.GetHour();
                    Minute = 59;
                    break;
                case 2:
                case 3:
                    Hour = 23;
                    Minute = 59;
                    break;
                // Kind 0 and any unknown kind keep both the hour and the minute of myDate.
                case 0:
                default:
                    Hour = myDate.GetHour();
                    Minute = myDate.GetMinute();
                    break;
            }

            // The year, month and day of myDate are kept as given. The hour and minute come from
            // the switch above, and the seconds are always 59.
            var result =
                        new DateTime(myDate.GetYear(), myDate.GetMonth(),
                            myDate.GetDay(), Hour, Minute, 59).FormatDateTime(true, 1) + "\tDopUkazatel\u000C";
            return result + "\tНет данных\u000C";
        }

        /// <summary>
        /// Handles each reply. It checks the reply, turns device error replies into messages in
        /// m_Answer, decodes archive records directly, and sends every other format through
        /// UnpackFormat, the units lookup and Algoritm. bClear is set to true only where iStage
        /// moves to 1 for another request; every other successful path sets it to false. Warnings
        /// for a bad size, format or units ID leave m_Answer and bClear untouched.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, 
            byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // These locals receive the value from UnpackFormat. Only the one named by iDataType is
            // set, and the others keep the zeros and empty strings given here.
            var iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = 0;
            Byte bValue = 0;
            SByte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            string strValue = "";
            double dValue = 0;
            int I, Result;
            string Value = "";
            string SI = "";
            double dParValue;
            DateTime dt;
            bool CanRecord = false;
            // bVersionStage is true when an f15 record read still needs the version: archive
            // parameters are set, ver1 is 0 and the task is at stage 0. This matches the case in
            // which FillRequestRead sends a TRANSLATED_INFO request, so the reply has to be
            // checked and decoded as a version reply.
            bool bVersionStage = myTask.m_Format == (int)Sp3FormatEnum.f15_DatePack &&
                                 (myTask.m_mLen != 0 || myTask.m_mStart != 0) &&
                                 myTask.ver1 == 0 && myTask.iStage == 0;
            // Passing zero for both archive parameters makes CheckAnswer expect TRANSLATED_INFO,
            // the code of the version request.
            Result = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, bVersionStage ? 0 : myTask.m_mLen, bVersionStage ? 0 : myTask.m_mStart);
            // The message written, and the warning returned, both depend on whether the task was a
            // read or a write.
            if (Result == (int)CheckAnswerResult.CAR_REJECT)
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\u000C";
                    myTask.bClear = false;
                    return NativeInterop.Constants.WARNING_TASK_REJECT;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты\u000C";
                    myTask.bClear = false;
                    return NativeInterop.Constants.WARNING_BUTTON_REJECT;
                }
            }
            if (Result == (int)CheckAnswerResult.CAR_NOT_SUPPORT)
            {
                // If a record read is refused with a wrong-address error, the archive slot is
                // reported as "no data" and not as an unsupported function.
                if (myTask.m_Format == (int)Sp3FormatEnum.f15_DatePack ||
                    myTask.m_Format == (int)Sp3FormatEnum.f16_DatePack)
                    if (myTask.m_mLen != 0 || myTask.m_mStart != 0)
                    {
                        // The placeholder uses taskTime, which f15 requests also send as their
                        // search time, because no record timestamp could be read.
                        dt = myTask.taskTime;
                        myTask.m_Answer = GetWrongDate(dt, myTask.m_ReadCode);
                        myTask.bClear = false;
                        return NativeInterop.Constants.RESULT_OK;
                    }
                // Unlike CAR_REJECT, this path writes the same messages but returns RESULT_OK.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\u000C";
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты\u000C";
                }
                myTask.bClear = false;
                return NativeInterop.Constants.RESULT_OK;
            }
            // CAR_BADFUNCT and the size and format warnings from CheckAnswer go back to the caller
            // unchanged.
            if (Result != NativeInterop.Constants.RESULT_OK)
                return Result;
            // Archive formats never reach UnpackFormat, and every branch in this block returns.
            if (myTask.m_Format == (int)Sp3FormatEnum.f15_DatePack ||
                myTask.m_Format == (int)Sp3FormatEnum.f16_DatePack)
            {
                // With both m_mLen and m_mStart at zero the archive request was a version read, so
                // the reply holds the version text and not a record.
                if ((myTask.m_mLen == 0 && myTask.m_mStart == 0) || bVersionStage)
                {
                    if (Answer.GetSize() < 3)
                        return WARNING_WRONG_ANSW_SIZE;
                    // The text starts after the two header bytes and drops the last two bytes,
                    // then stops at the first zero byte. If the reply is exactly 3 bytes long,
                    // Take gets a negative count and yields nothing, so Value is empty.
                    Value = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray());
                    int ver1, ver2, ver3, ver4;
                    // The version is stored on the task only when it parses. FillStruct then
                    // writes the column headers that match m_ReadCode into m_Answer.
                    if (Sp3DriverHelper.CheckVersionGalleza(Value, out ver1, out ver2, out ver3, out ver4))
                    {
                        myTask.m_sVersion = Value;
                        myTask.ver1 = ver1;
                        myTask.ver2 = ver2;
                        myTask.ver3 = ver3;
                        myTask.ver4 = ver4;
                        // During the version stage of a record read, the version is stored and
                        // stage 1 begins. The next FillRequestRead call then sends the record
                        // request, because iStage is 1.
                        if (bVersionStage)
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return NativeInterop.Constants.RESULT_OK;
                        }
                        // For a plain version read, with both archive parameters at zero, the
                        // reply becomes the header row from FillStruct. That row replaces m_Answer
                        // only for kinds 0 to 4.
                        FillStruct(myTask);
                        myTask.bClear = false;
                        return NativeInterop.Constants.RESULT_OK;
                    }
                    else
                        return WARNING_WRONG_UNIT_TYPE;
                }
                else
                {
                    // Each archive kind needs a minimum length, and it is checked before any byte
                    // past offset 5 is read, so every offset used below lies inside the reply.
                    switch (myTask.m_ReadCode)
                    {
                        case 4:
                            // 149 bytes hold the header plus 60 two-byte values, read at offsets
                            // 29 to 148 below: 29 + 2*60 = 149.
                            if (Answer.GetSize() < 149)
                                return WARNING_WRONG_ANSW_SIZE;
                            break;
                        case 1:
                            // The highest byte read for this record kind is offset 28, so 29 bytes
                            // is the least that can be decoded.
                            if (Answer.GetSize() < 29)
                                return WARNING_WRONG_ANSW_SIZE;
                            break;
                        case 2:
                        case 3:
                            // The highest byte read for this record kind is offset 36, so 37 bytes
                            // is the least that can be decoded.
                            if (Answer.GetSize() < 37)
                                return WARNING_WRONG_ANSW_SIZE;
                            break;
                        case 0:
                            // Only the two-byte value at offsets 8..9 is read, so 10 bytes is the
                            // least that can be decoded.
                            if (Answer.GetSize() < 10)
                                return WARNING_WRONG_ANSW_SIZE;
                            break;
                        // Kinds other than 0 to 4 are refused before the timestamp is read.
                        default:
                            return WARNING_WRONG_WRITE_ADDR;
                    }
                    // Bytes 2..5 form a big-endian 32-bit seconds count that is the record's
                    // timestamp; TranslateSecsToDate turns it into a date.
                    dwValue = Answer.GetAt(2);
                    dwValue <<= 8;
                    dwValue |= Answer.GetAt(3);
                    dwValue <<= 8;
                    dwValue |= Answer.GetAt(4);
                    dwValue <<= 8;
                    dwValue |= Answer.GetAt(5);
                    // For example, bytes 2..5 of 00 00 0E 10 give 3600 seconds.
                    dt = Sp3DriverHelper.TranslateSecsToDate(in dwValue);
                    CanRecord = true;
                    // In parse-only mode the record is still checked against the window, but the
                    // reported time is replaced by the last second before TimeStampNext. For
                    // example, with TimeStampNext at 13:00:00 the record is stamped 12:59:59.
                    if (myTask.IsParseOnly)
                    {
                        // The window is half-open: a record at exactly TimeStamp is kept, one at
                        // exactly TimeStampNext is not.
                        if (myTask.TimeStamp <= dt && dt < myTask.TimeStampNext)
                        {
                            CanRecord = true;
                        }
                        else
                        {
                            CanRecord = false;
                        }

                        // Taking one second off TimeStampNext keeps the stamp inside the half-open
                        // window.
                        dt = (myTask.TimeStampNext - new TimeSpan(0, 0, 0, 1));
                    }
                    else
                    {
                        if (myTask.TimeStamp <= dt && dt < myTask.TimeStampNext)
                        {
                            CanRecord = true;
                        }
                        else
                        {
                            CanRecord = false;
                        }
                    }
                    // Only a record inside the window becomes a data row. The row starts with the
                    // formatted timestamp and the DopUkazatel field, followed by one field per
                    // value, matching the label count FillStruct writes for the kind. Bytes 6 and
                    // 7 are not read by any kind.
                    if (CanRecord)
                    {
                        // Kinds 1 and 4 share the first thirteen values: a 16-bit value at offset
                        // 8, two 32-bit values at 10 and 14, a 16-bit value at 18, and single
                        // bytes at 20 through 28. All multi-byte values are big-endian.
                        if (myTask.m_ReadCode == 1 || myTask.m_ReadCode == 4)
                        {
                            Value = dt.FormatDateTime(true, 1);
                            Value += "\tDopUkazatel\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt32(Answer.Skip(10).Take(4).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt32(Answer.Skip(14).Take(4).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{Answer.GetAt(20)}\u000C";
                            Value += $"\t{Answer.GetAt(21)}\u000C";
                            Value += $"\t{Answer.GetAt(22)}\u000C";
                            Value += $"\t{Answer.GetAt(23)}\u000C";
                            Value += $"\t{Answer.GetAt(24)}\u000C";
                            Value += $"\t{Answer.GetAt(25)}\u000C";
                            Value += $"\t{Answer.GetAt(26)}\u000C";
                            Value += $"\t{Answer.GetAt(27)}\u000C";
                            Value += $"\t{Answer.GetAt(28)}\u000C";
                            // Kind 4 adds sixty unsigned 16-bit values after offset 28.
                            if (myTask.m_ReadCode == 4)
                            {
                                for (I = 0; I < 60; I++)
                                    Value += $"\t{BitConverter.ToUInt16(Answer.Skip(29 + 2 * I).Take(2).Reverse().ToArray(), 0)}\u000C";
                            }
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        else if (myTask.m_ReadCode == 2 || myTask.m_ReadCode == 3)
                        {
                            // Kinds 2 and 3 read the same first four values as kind 1, then eight
                            // 16-bit values at offsets 20 to 35 and a single byte at 36, thirteen
                            // values in all.
                            Value = dt.FormatDateTime(true, 1);
                            Value += "\tDopUkazatel\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt32(Answer.Skip(10).Take(4).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt32(Answer.Skip(14).Take(4).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(20).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(22).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(24).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(26).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(28).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(30).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(32).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(34).Take(2).Reverse().ToArray(), 0)}\u000C";
                            Value += $"\t{Answer.GetAt(36)}\u000C";
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                        else
                        {
                            // Only kind 0 gets here, because the size switch returned for every
                            // other kind. It gives one 16-bit value from offsets 8..9.
                            Value = dt.FormatDateTime(true, 1);
                            Value += "\tDopUkazatel\u000C";
                            Value += $"\t{BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}\u000C";
                            myTask.m_Answer = Value;
                            myTask.bClear = false;
                        }
                    }
                    else
                    {
                        // A record outside the requested window is reported as "no data" at the
                        // task time, so the caller still gets a row for that slot.
                        dt = myTask.taskTime;
                        myTask.m_Answer = GetWrongDate(dt, myTask.m_ReadCode);
                        myTask.bClear = false;
                    }
                    return NativeInterop.Constants.RESULT_OK;
                }
            }
            // Non-archive replies are decoded here. For writes, iFlagReadWrite lets UnpackFormat
            // check the echo.
            Result = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                                       ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // A write echo with a register count other than 2 is treated as refused data. Like
            // CAR_REJECT on a write, it returns WARNING_BUTTON_REJECT.
            if (Result == (int)CheckAnswerResult.CAR_ERROR_7CF)
            {
                myTask.m_Answer = "\tДанные отвергнуты\u000C";
                myTask.bClear = false;
                return NativeInterop.Constants.WARNING_BUTTON_REJECT;
            }
            // CAR_WRONG_ADDRERSS, CAR_ERROR_GLOBAL and the warning codes are returned without
            // touching m_Answer.
            if (Result != NativeInterop.Constants.RESULT_OK)
                return Result;
            // Units ID 36 goes to SpecAlgoritm, which always returns
            // WARNING_UNIMPLEMENTED_UNITSID, so such tasks never produce a value.
            if (myTask.m_UnitsID != 36)
            {
                // The units list is searched in order, and the first entry with the task's
                // m_UnitsID wins, so a duplicated ID uses the earlier entry's SI text.
                for (I = 0; I < Units.GetSize(); I++)
                    if (myTask.m_UnitsID == Units.GetAt(I).m_UnitsID)
                    {
                        SI = Units.GetAt(I).m_sUnitsSI;
                        break;
                    }
                if (I == Units.GetSize())
                    return WARNING_WRONG_UNITS_ID;
                Result = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (Result != NativeInterop.Constants.RESULT_OK)
                    return Result;
            }
            else
            {
                Result = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                                                      ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref SI);
                if (Result != NativeInterop.Constants.RESULT_OK)
                    return Result;
            }
            // Parameter 1101 takes two passes. Stage 0 reads the whole part from m_ReadCode and
            // stores it in m_Answer with bClear set so the task runs again. Stage 1 reads a float
            // from m_WriteCode and adds it to that stored value.
            if (myTask.m_ParPar == 1101)
            {
                if (myTask.iStage == 0)
                {
                    // G10 keeps the full range of the 32-bit integer. For example, 4294967295
                    // stays exact, while G7 would round it.
                    myTask.m_Answer = dValue.ToString("G10", CultureInfo.InvariantCulture);
                    myTask.bClear = true;
                    myTask.iStage = 1;
                    return NativeInterop.Constants.RESULT_OK;
                }
                else
                {
                    // The stage-0 value comes back from m_Answer as text. If it does not parse, no
                    // sum is formed and WARNING_WRONG_BUTTON_VALUE is returned. For example, a
                    // stored 12345 plus a stage-1 float of 0.25 gives 12345.25.
                    if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dParValue))
                        return WARNING_WRONG_BUTTON_VALUE;
                    dParValue += dValue;
                    Sp3DriverHelper.FillVersionGalleza(myTask, myTask.m_sVersion);
                    // For these two parameters, firmware whose fourth version field is 6 or higher
                    // returns the sum scaled by 1000, so it is divided back. For example, 12345.0
                    // becomes 12.345.
                    if (myTask.m_ParID == 41277 || myTask.m_ParID == 41282)
                    {
                        if (myTask.ver4 >= 6)
                            dParValue /= 1000.0;
                    }
                    // The sum is printed with three decimals in invariant culture and followed by
                    // the SI text. For example, 12345.25 gives 12345.250, or 12.345 after the
                    // division by 1000.
                    myTask.m_Answer = "\t" + dParValue.ToString("f3", CultureInfo.InvariantCulture) + "\t" + SI + "\u000C";
                    myTask.bClear = false;
                    return NativeInterop.Constants.RESULT_OK;
                }
            }
            else
            {
                // Every other successful read or write ends here. For a byte value of 42, the
                // answer is a tab, 42, a tab, the SI text and a form feed.
                myTask.m_Answer = "\t" + Value + "\t" + SI + "\u000C";
                myTask.bClear = false;
                return NativeInterop.Constants.RESULT_OK;
            }
        }

        /// <summary>
        /// Builds the write frame for the task's register from the user's text. For f1 and f3 it
        /// also stores the value in m_Answer, in the form the reply will report it. Only f1, f3, f5
        /// and f9 can be written, and the date algorithm first turns a date into a seconds count so
        /// that one of these numeric branches encodes it.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // A comma is turned into a dot first so that input with either decimal separator will
            // parse.
            NewValue = NewValue.Replace(",", ".");

            // Date input is turned into the device's seconds count before the format switch, so
            // the numeric branches below encode it.
            if (myTask.m_AlgorithmCode == (int)Sp3AlgorithmEnum.CODE_FORMAT1)
            {
                if (!NewValue.Scanf(out DateTime tmpValue))
                {
                    return WARNING_WRONG_INPUT_DATA;
                }
                var dw = Sp3DriverHelper.DateToSecs(in tmpValue);
                NewValue = dw.ToString();
            }

            switch (myTask.m_Format)
            {
                // f1 writes two registers as one 32-bit unsigned value using WRITE_OBJECT_4. For
                // example, register 0x0102 with input 300 gives the code followed by 01 02 00 02
                // 04 00 00 01 2C.
                case (int)Sp3FormatEnum.f1_Char16:
                    {
                        Request.Add((byte)BuffFunctionCode.WRITE_OBJECT_4);
                        // Every write frame has the function code, then the register address
                        // big-endian, then the count 0x0002, then a byte count of 4, then the data
                        // big-endian.
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)0);
                        Request.Add(2);
                        Request.Add((byte)4);
                        if (!Sp3DriverHelper.Scanf(NewValue, out UInt32 tmpValue))
                        {
                            return WARNING_WRONG_INPUT_DATA;
                        }
                        Request.Add((byte)(tmpValue >> 24));
                        Request.Add((byte)(tmpValue >> 16));
                        Request.Add((byte)(tmpValue >> 8));
                        Request.Add((byte)(tmpValue));
                        // The written value is kept in m_Answer, so when the write echo comes back
                        // UnpackAnswer can show it.
                        myTask.m_Answer = tmpValue.ToString();
                        break;
                    }

                case (int)Sp3FormatEnum.f3_Char128:
                    {
                        Request.Add((byte)BuffFunctionCode.WRITE_OBJECT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)0);
                        Request.Add(2);
                        Request.Add((byte)4);
                        if (!Sp3DriverHelper.Scanf(NewValue, out float tmpValue))
                        {
                            return WARNING_WRONG_INPUT_DATA;
                        }
                        // The float's bytes are reversed to send them big-endian, to match the
                        // byte order used in the reply.
                        Request.AddRange(BitConverter.GetBytes(tmpValue).Reverse().ToArray());
                        // The float is stored as text through Format, and UnpackFormat parses it
                        // back when the write echo arrives.
                        myTask.m_Answer = tmpValue.Format();
                        break;
                    }

                // f5 writes one register with WRITE_TEXT_4 and has no count or byte-count fields.
                // The frame is the address, a zero high byte and the value byte, five bytes in
                // all. m_Answer is not set, because UnpackFormat takes the value from the echo.
                case (int)Sp3FormatEnum.f5_Uint8:
                    {
                        Request.Add((byte)BuffFunctionCode.WRITE_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (!Sp3DriverHelper.Scanf(NewValue, out UInt32 tmpValue))
                        {
                            return WARNING_WRONG_INPUT_DATA;
                        }
                        // Only the low byte is sent, so input of 256 or more wraps around. For
                        // example, 300 becomes 44.
                        byte bTmpValue = (byte)tmpValue;
                        Request.Add(0);
                        Request.Add(bTmpValue);
                        break;
                    }

                // f9 writes one register as a 16-bit value, high byte first. As with f5,
                // UnpackFormat reads the value back from the echo, so m_Answer is not set.
                case (int)Sp3FormatEnum.f9_Int16:
                    {
                        Request.Add((byte)BuffFunctionCode.WRITE_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (!Sp3DriverHelper.Scanf(NewValue, out UInt16 tmpValue))
                        {
                            return WARNING_WRONG_INPUT_DATA;
                        }
                        Request.Add((byte)(tmpValue >> 8));
                        Request.Add((byte)(tmpValue));
                        break;
                    }

                // Every other format is refused before anything is added to Request.
                default:
                    return WARNING_CAN_NOT_WRITE;
            }

            return NativeInterop.Constants.RESULT_OK;
        }

        /// <summary>
        /// Builds the read frame for a task. A register read is the function code, the big-endian
        /// register address and a big-endian register count sent as 0 followed by the count byte.
        /// f13 is the bare code. f15 and f16 build archive requests whose shape depends on m_mLen,
        /// m_mStart, the stored version and iStage.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                // f2 and f4 read two registers, which gives four data bytes.
                case (int)Sp3FormatEnum.f2_Float:
                case (int)Sp3FormatEnum.f4_Int32:
                    {
                        // For parameter 1101, the second stage reads from m_WriteCode instead of
                        // m_ReadCode, so one task covers two registers whose results UnpackAnswer
                        // adds together.
                        if (myTask.m_ParPar == 1101)
                            if (myTask.iStage == 0)
                            {
                                Request.Add((byte)BuffFunctionCode.READ_OBJECT_4);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)(myTask.m_ReadCode));
                                Request.Add(0);
                                Request.Add(2);
                            }
                            else
                            {
                                Request.Add((byte)BuffFunctionCode.READ_OBJECT_4);
                                Request.Add((byte)(myTask.m_WriteCode >> 8));
                                Request.Add((byte)(myTask.m_WriteCode));
                                Request.Add(0);
                                Request.Add(2);
                            }
                        else
                        {
                            Request.Add((byte)BuffFunctionCode.READ_OBJECT_4);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(2);
                        }
                        break;
                    }

                // f1 and f3 read two registers with READ_TEXT_4, the code CheckAnswer expects for
                // them.
                case (int)Sp3FormatEnum.f1_Char16:
                case (int)Sp3FormatEnum.f3_Char128:
                    {
                        Request.Add((byte)BuffFunctionCode.READ_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        break;
                    }

                case (int)Sp3FormatEnum.f5_Uint8:
                case (int)Sp3FormatEnum.f7_Int32:
                case (int)Sp3FormatEnum.f9_Int16:
                case (int)Sp3FormatEnum.f11_Uint32:
                    {
                        Request.Add((byte)BuffFunctionCode.READ_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        // These formats read one register, which gives a two-byte payload. The
                        // two-register reads above give four bytes.
                        Request.Add(1);
                        break;
                    }

                // These one-register formats use READ_OBJECT_4, unlike f5, f7, f9 and f11 above.
                case (int)Sp3FormatEnum.f6_Uint8F:
                case (int)Sp3FormatEnum.f8_Int8:
                case (int)Sp3FormatEnum.f10_Uint16:
                case (int)Sp3FormatEnum.f12_Uint8:
                    {
                        Request.Add((byte)BuffFunctionCode.READ_OBJECT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        break;
                    }

                // f13 has no address. The one-byte frame asks for the text reply that UnpackFormat
                // decodes.
                case (int)Sp3FormatEnum.f13_CharF:
                    {
                        Request.Add((byte)BuffFunctionCode.TRANSLATED_INFO);
                        break;
                    }

                // f14 sends the same frame as f1 and f3.
                case (int)Sp3FormatEnum.f14_Read1Time:
                    {
                        Request.Add((byte)BuffFunctionCode.READ_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        break;
                    }

                // f15 has three request shapes: a version read when both archive parameters are 0,
                // a version read at stage 0 when no version is known, and a time-addressed record
                // read at stage 1.
                case (int)Sp3FormatEnum.f15_DatePack:
                    {
                        // An m_mLen of -1 means the archive length is not known yet, and the
                        // caller has to supply it before any request is built.
                        if (myTask.m_mLen == -1)
                            return WARNING_NEEDLEN;

                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add((byte)BuffFunctionCode.TRANSLATED_INFO);
                        }
                        else
                        {
                            // If m_sVersion does not parse, ver1 is likely to stay 0, and the
                            // first stage then asks for the version instead.
                            Sp3DriverHelper.CheckVersionGalleza(myTask.m_sVersion, out myTask.ver1, out myTask.ver2,
                                                        out myTask.ver3, out myTask.ver4);
                            // CheckVersionGalleza writes the version fields straight into the
                            // task, so UnpackAnswer sees the same ver1 when it works out
                            // bVersionStage.
                            if (myTask.ver1 == 0 && myTask.iStage == 0)
                            {
                                Request.Add((byte)BuffFunctionCode.TRANSLATED_INFO);
                                return NativeInterop.Constants.RESULT_OK;
                            }
                            // Once a version is known, the version-read stage is skipped and the
                            // record request is sent straight away.
                            if (myTask.ver1 != 0 && myTask.iStage == 0)
                                myTask.iStage = 1;

                            // Stage 1 is reached either from the line above or after UnpackAnswer
                            // has stored a version and set iStage.
                            if (myTask.iStage == 1)
                            {
                                // The record frame is the code, the register address and the count
                                // 0x0001, then a 1 and six time bytes. For example, seconds 0,
                                // minutes 30 and hour 14 are sent as 00 1E 0E.
                                Request.Add((byte)BuffFunctionCode.WRITE_TEXT_5_SOBYTIE);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)(myTask.m_ReadCode));
                                Request.Add(0);
                                Request.Add(1);
                                // The archive is searched by time: the seconds, minutes, hours,
                                // day and month of taskTime follow, then the year.
                                Request.Add(1);
                                Request.Add((byte)myTask.taskTime.GetSecond());
                                Request.Add((byte)myTask.taskTime.GetMinute());
                                Request.Add((byte)myTask.taskTime.GetHour());
                                Request.Add((byte)myTask.taskTime.GetDay());
                                Request.Add((byte)myTask.taskTime.GetMonth());

                                var iyear = myTask.taskTime.GetYear();
                                // The year is packed into one byte as an offset from 1900 for
                                // 1970..1999 and from 2000 after that. For example, 2023 is sent
                                // as 23.
                                if (iyear >= 1970 && iyear <= 1999)
                                    Request.Add((byte)(iyear - 1900));
                                if (iyear > 1999)
                                    Request.Add((byte)(iyear - 2000));
                                // Years before 1970 are refused. The frame built so far is left in
                                // Request.
                                if (iyear < 1970)
                                    return WARNING_NOT_SUPPORT_YEAR;
                            }
                        }
                        break;
                    }

                // f16 needs no version and no stage. It asks for the version text only when both
                // archive parameters are 0.
                case (int)Sp3FormatEnum.f16_DatePack:
                    {
                        if (myTask.m_mLen == -1)
                            return WARNING_NEEDLEN;
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add((byte)BuffFunctionCode.TRANSLATED_INFO);
                        }
                        else
                        {
                            // For example, an m_mStart of 300 ends the frame with 00 01 2C. Only
                            // the low 16 bits of m_mStart are sent.
                            Request.Add((byte)BuffFunctionCode.WRITE_TEXT_5_SOBYTIE);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(1);
                            // This archive kind is addressed by record index and not by time;
                            // m_mStart is sent as a big-endian 16-bit number.
                            Request.Add(0);
                            Request.Add((byte)(myTask.m_mStart >> 8));
                            Request.Add((byte)(myTask.m_mStart));
                        }
                        break;
                    }

                // f17 reads four registers in one request, which gives eight data bytes.
                case (int)Sp3FormatEnum.f17_set_fullmessagenumber:
                    {
                        Request.Add((byte)BuffFunctionCode.READ_TEXT_4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(4);
                        break;
                    }

                // Formats with no read frame are refused with WARNING_WRONG_SP3_FORMAT, and
                // nothing is added to Request.
                default:
                    return WARNING_WRONG_SP3_FORMAT;
            }

            return NativeInterop.Constants.RESULT_OK;
        }
    }
}
