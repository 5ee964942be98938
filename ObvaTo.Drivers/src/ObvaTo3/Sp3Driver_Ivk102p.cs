/*
 * Turns task settings into request bytes for one kind of device, and turns its binary replies back
 * into text stored in the task's m_Answer as tab-prefixed, form-feed-terminated entries.
 * FillRequestRead and FillRequestWrite build the request frame from m_Format, m_ReadCode and
 * related task fields. UnpackAnswer checks the reply's leading code with CheckAnswer. It then
 * decodes a version string or archive record itself for formats 15 and 16, or passes single values
 * through UnpackFormat, a unit lookup and Algoritm or SpecAlgoritm. The ClientTask carries state
 * between calls in iStage, the stored version fields and m_Answer, which a later step parses
 * again. Intermediate steps set bClear true and advance iStage, which FillRequestRead reads to
 * pick the next request; final results set bClear false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo;
using System.Globalization;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Derives from Sp3Driver and overrides its three entry points. The private helpers that return
    /// int use 0 for success, and UnpackAnswer passes most other codes straight back to its caller.
    /// </summary>
    internal class Sp3Driver_Ivk102p : Sp3Driver
    {
        /// <summary>
        /// Sets m_Answer to the column header list for an archive read code, one name per value
        /// that UnpackAnswer writes for that code's record. Code 0 gets one name and codes 1 to 3
        /// get 17. Codes 6 to 8 add one name before the last, for 18. Codes 4 and 9 append 60 more,
        /// matching the 60 two-byte values read for those codes. Any other code leaves m_Answer as
        /// it was.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                case 0:
                    myTask.m_Answer = "\tP\u000C";
                    break;

                case 1:
                case 2:
                case 3:
                    myTask.m_Answer = "\tP\u000C\tV1\u000C\tV2\u000C\tСИ\u000C\tTV1min\u000C\tTV1max\u000C\tTV2min\u000C\tTV2max\u000C\tTPmin1\u000C\tTPmax1\u000C\tTPmin2\u000C\tTPmax2\u000C\tTссПР1\u000C\tTfПР1\u000C\tTссПР2\u000C\tTfПР2\u000C\tСС\u000C";
                    break;

                case 4:
                    myTask.m_Answer = "\tP\u000C\tV1\u000C\tV2\u000C\tСИ\u000C\tTV1min\u000C\tTV1max\u000C\tTV2min\u000C\tTV2max\u000C\tTPmin1\u000C\tTPmax1\u000C\tTPmin2\u000C\tTPmax2\u000C\tTссПР1\u000C\tTfПР1\u000C\tTссПР2\u000C\tTfПР2\u000C\tСС\u000C\tP0\u000C\tP1\u000C\tP2\u000C\tP3\u000C\tP4\u000C\tP5\u000C\tP6\u000C\tP7\u000C\tP8\u000C\tP9\u000C\tP10\u000C\tP11\u000C\tP12\u000C\tP13\u000C\tP14\u000C\tP15\u000C\tP16\u000C\tP17\u000C\tP18\u000C\tP19\u000C\tP20\u000C\tP21\u000C\tP22\u000C\tP23\u000C\tP24\u000C\tP25\u000C\tP26\u000C\tP27\u000C\tP28\u000C\tP29\u000C\tP30\u000C\tP31\u000C\tP32\u000C\tP33\u000C\tP34\u000C\tP35\u000C\tP36\u000C\tP37\u000C\tP38\u000C\tP39\u000C\tP40\u000C\tP41\u000C\tP42\u000C\tP43\u000C\tP44\u000C\tP45\u000C\tP46\u000C\tP47\u000C\tP48\u000C\tP49\u000C\tP50\u000C\tP51\u000C\tP52\u000C\tP53\u000C\tP54\u000C\tP55\u000C\tP56\u000C\tP57\u000C\tP58\u000C\tP59\u000C";
                    break;

                case 6:
                case 7:
                case 8:
                    myTask.m_Answer = "\tP\u000C\tV1\u000C\tV2\u000C\tСИ\u000C\tTV1min\u000C\tTV1max\u000C\tTV2min\u000C\tTV2max\u000C\tTPmin1\u000C\tTPmax1\u000C\tTPmin2\u000C\tTPmax2\u000C\tTссПР1\u000C\tTfПР1\u000C\tTссПР2\u000C\tTfПР2\u000C\tTвп\u000C\tСС\u000C";
                    break;

                case 9:
                    myTask.m_Answer = "\tP\u000C\tV1\u000C\tV2\u000C\tСИ\u000C\tTV1min\u000C\tTV1max\u000C\tTV2min\u000C\tTV2max\u000C\tTPmin1\u000C\tTPmax1\u000C\tTPmin2\u000C\tTPmax2\u000C\tTссПР1\u000C\tTfПР1\u000C\tTссПР2\u000C\tTfПР2\u000C\tTвп\u000C\tСС\u000C\tP0\u000C\tP1\u000C\tP2\u000C\tP3\u000C\tP4\u000C\tP5\u000C\tP6\u000C\tP7\u000C\tP8\u000C\tP9\u000C\tP10\u000C\tP11\u000C\tP12\u000C\tP13\u000C\tP14\u000C\tP15\u000C\tP16\u000C\tP17\u000C\tP18\u000C\tP19\u000C\tP20\u000C\tP21\u000C\tP22\u000C\tP23\u000C\tP24\u000C\tP25\u000C\tP26\u000C\tP27\u000C\tP28\u000C\tP29\u000C\tP30\u000C\tP31\u000C\tP32\u000C\tP33\u000C\tP34\u000C\tP35\u000C\tP36\u000C\tP37\u000C\tP38\u000C\tP39\u000C\tP40\u000C\tP41\u000C\tP42\u000C\tP43\u000C\tP44\u000C\tP45\u000C\tP46\u000C\tP47\u000C\tP48\u000C\tP49\u000C\tP50\u000C\tP51\u000C\tP52\u000C\tP53\u000C\tP54\u000C\tP55\u000C\tP56\u000C\tP57\u000C\tP58\u000C\tP59\u000C";
                    break;
            }
            return;
        }

        /// <summary>
        /// Checks the first reply byte against the code expected for the format and direction,
        /// where iFlag 0 is a read. A match returns 0. The expected code with bit 0x80 set returns
        /// 53 when byte 1 is 3 and 50 otherwise. Any other first byte returns 52, and an unknown
        /// format returns 2. Example: format 5 on a write expects 6, so a reply starting 0x86 with
        /// byte 1 equal to 2 gives 50.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            byte FCode;
            // Byte 0 and, in the flagged case, byte 1 are read below, so shorter replies stop here
            // with 51.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;
            switch (iFormat)
            {
                // Formats 1, 3, 14 and 17 expect 3 on a read and 16 on a write, the codes
                // FillRequestRead and FillRequestWrite send for formats 1 and 3.
                case 1:
                case 3:
                case 14:
                    if (iFlag == 0)
                    {
                        FCode = 3;
                    }
                    else
                    {
                        FCode = 16;
                    }
                    break;
                // These formats have no write request in FillRequestWrite and always expect 4.
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    FCode = 4;
                    break;
                // The byte and 16-bit formats expect 3 on a read and 6 on a write, matching the
                // single-register write that FillRequestWrite builds for them.
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0)
                    {
                        FCode = 3;
                    }
                    else
                    {
                        FCode = 6;
                    }
                    break;
                case 13:
                    FCode = 17;
                    break;
                // Formats 15 and 16 expect 17 for the unwindowed version read and 65 for a record
                // read. UnpackAnswer passes zeros here during the version stage, so that reply is
                // checked against 17 as well.
                case 15:
                case 16:
                    if (m_mLen == 0 && m_mStart == 0)
                        FCode = 17;
                    else
                        FCode = 65;
                    break;
                case 17:
                    if (iFlag == 0)
                    {
                        FCode = 3;
                    }
                    else
                    {
                        FCode = 16;
                    }
                    break;
                default:
                    return 2;
            }
            if (Sp3DriverHelper.GetAt(Answer, 0) == FCode)
                return 0;

            if (Sp3DriverHelper.GetAt(Answer, 0) == (FCode | 0x80))
            {
                FCode = Sp3DriverHelper.GetAt(Answer, 1);
                if (FCode == 3)
                    return 53;
                else
                    return 50;
            }
            return 52;
        }

        /// <summary>
        /// Decodes a single-value reply into one of the ref outputs and sets iDataType to say which
        /// one holds it. It returns 0 or a nonzero code: 51 for a short reply, 53 when a write echo
        /// names another register, 22 when the echoed count is not 2, 23 when m_Answer will not
        /// parse, 54 when byte 1 is not 2, and 2 for a format with no case. Multi-byte values
        /// arrive high byte first, and each Reverse turns them round for BitConverter on a
        /// little-endian machine. Example: bytes 00 00 01 2C at offsets 2..5 give 300.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue,
                                            ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue,
                                            ref string strValue, ref double dValue,
                                            ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            UInt32 CodeCheck;
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // On a write the reply only echoes the register code at 1..2 and the count
                        // at 3..4, so five bytes are enough. The value itself comes from m_Answer,
                        // which FillRequestWrite set to the text of the number it sent.
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (CodeCheck != myTask.m_ReadCode)
                            return 53;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 3);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        // FillRequestWrite sends a count of 2 for formats 1 and 3. Any other
                        // echoed count returns 22, which UnpackAnswer reports as rejected data
                        // with code 100.
                        if (CodeCheck != 2)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;
                case 2:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;
                    // Parameter 1101 is read in two stages. Stage 0 takes the four bytes as an
                    // unsigned integer and stage 1 takes them as a float, and both are widened
                    // into dValue so UnpackAnswer can add them.
                    if (myTask.m_ParPar == 1101)
                    {
                        if (myTask.iStage == 0)
                        {
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                            dValue = dwValue;
                        }
                        else
                        {
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            flValue = BitConverter.ToSingle(Answer.Skip(2).
                                Take(4).Reverse().ToArray(), 0);
                            dValue = flValue;
                        }
                    }
                    else
                    {
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    break;
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        // Stage 0 expects the echo to name m_ReadCode, and later stages expect
                        // m_WriteCode.
                        if (myTask.iStage == 0)
                        {
                            if (CodeCheck != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (CodeCheck != myTask.m_WriteCode)
                                return 53;
                        }
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 3);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        if (CodeCheck != 2)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23;
                    }
                    break;
                case 4:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 5:
                    // One-register reads carry two data bytes at 2..3, and only the low byte at 3
                    // is kept, so 01 2C yields 0x2C (44). The write echo holds the value at 3..4,
                    // hence byte 4 in the other branch.
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (CodeCheck != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;
                case 7:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        // The cast reinterprets the byte, so 0xFF becomes -1.
                        chValue = (sbyte)(Sp3DriverHelper.GetAt(Answer, 3));
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (CodeCheck != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        chValue = (sbyte)(Sp3DriverHelper.GetAt(Answer, 4));
                    }
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Read replies hold the 16-bit value at 2..3.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (CodeCheck != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The write echo keeps the value one byte later than a read reply, at
                        // 3..4, which is why this skips three bytes.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 11:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        CodeCheck = Sp3DriverHelper.GetAt(Answer, 1);
                        CodeCheck = (CodeCheck << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (CodeCheck != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = BitConverter.ToInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 13:
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Takes every byte from offset 2 to the end, stops at the first zero byte and
                    // decodes the rest with code page 1251. A reply with no zero byte keeps all of
                    // it.
                    strValue = (StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 2).TakeWhile(c => c != 0).ToArray()));
                    break;
                default:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded value into display text in Value. Algorithm codes 2, 6 and 24 take
        /// their input from dwValue or wValue, whatever iDataType says. Every other code formats
        /// the field that iDataType selects, and an unknown type returns 9.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue,
                                            ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue,
                                            ref string strValue, ref double dValue,
                                            ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            DateTime Time;
            switch (myTask.m_AlgorithmCode)
            {
                case 2:
                    // dwValue is a count of seconds that TranslateSecsToDate turns into a date.
                    // FillRequestWrite does the reverse with DateToSecs for the same algorithm
                    // code.
                    Time = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(Time, false, 0);
                    break;
                case 6:
                    // Divides a seconds count by 3600 and keeps two decimals with a point, so 5400
                    // becomes "1.50".
                    Value = ((double)dwValue / (double)3600).ToString("f2", CultureInfo.InvariantCulture);
                    break;
                case 24:
                    // Prints four uppercase hex digits padded with zeros, so 300 becomes "012C".
                    Value = wValue.ToString("X4");
                    break;
                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
                            // G7 keeps up to seven significant digits and the invariant culture
                            // always gives a point, so 1234.5678 prints as "1234.568".
                            Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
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
                            Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                            break;
                        default:
                            return 9;

                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Always returns 11, so UnpackAnswer ends every task whose m_UnitsID is 36 with that code
        /// before writing any result text.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue,
                                            ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue,
                                            ref string strValue, ref double dValue,
                                            ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            return 11;
        }

        /// <summary>
        /// Builds the placeholder row used when no record fits the requested time. The date is
        /// shown as the end of the slot, followed by the DopUkazatel marker and a single fixed text
        /// entry in place of the values. The timestamp uses the same FormatDateTime arguments as a
        /// real record row.
        /// </summary>
        private string GetWrongDate(DateTime myDate, int ReadCode)
        {
            int iHour, iMinute;

            // Any read code not listed below keeps these zeros, which gives 00:00:59 on the task's
            // day.
            iHour = iMinute = 0;
            switch (ReadCode)
            {
                // Codes 1, 4, 6 and 9 close at the end of the hour, so a task time of 14:20
                // becomes 14:59:59.
                case 1:
                case 4:
                case 6:
                case 9:
                    iHour = Sp3DriverHelper.GetHour(myDate);
                    iMinute = 59;
                    break;
                // Codes 2, 3, 7 and 8 close at the end of the day, 23:59:59.
                case 2:
                case 3:
                case 7:
                case 8:
                    iHour = 23;
                    iMinute = 59;
                    break;
                // Code 0 keeps the hour and minute and only sets the seconds to 59.
                case 0:
                    iHour = Sp3DriverHelper.GetHour(myDate);
                    iMinute = Sp3DriverHelper.GetMinute(myDate);
                    break;
            }
            return Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate),
                                            Sp3DriverHelper.GetMonth(myDate),
                                            Sp3DriverHelper.GetDay(myDate),
                                            iHour, iMinute, 59), true, 1) + "\tDopUkazatel\u000C" + "\tНет данных\u000C";
        }

        /// <summary>
        /// Handles one reply. CheckAnswer runs first, and its codes 50 and 53 become messages in
        /// m_Answer. Formats 15 and 16 are then handled here as version strings or archive records.
        /// Every other format goes through UnpackFormat, a unit lookup and Algoritm or
        /// SpecAlgoritm. A return of 0 means m_Answer holds the result, and bClear is set true only
        /// when a further stage is still to run.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = 0.0f;
            byte bValue = 0;
            sbyte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            string strValue = "";
            double dValue = 0;
            int i, j, k;
            string Value = "";
            string Unit = "";
            double Value3;
            DateTime Time;
            bool bOk = false;

            // True when format 15 asks for a record window but no version is stored yet. This
            // reply then answers the version request FillRequestRead sent at stage 0, so
            // CheckAnswer is given a zero window and expects 17 instead of 65.
            bool bVersionStage = myTask.m_Format == 15 && (myTask.m_mLen != 0 || myTask.m_mStart != 0) &&
                                 myTask.ver1 == 0 && myTask.iStage == 0;
            k = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, bVersionStage ? 0 : myTask.m_mLen, bVersionStage ? 0 : myTask.m_mStart);
            if (k == 50)
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается" + "\u000C";
                    myTask.bClear = false;
                    // A flagged reply that is not 53 stores the matching fixed message and returns
                    // 101 on a read and 100 on a write.
                    return 101;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты" + "\u000C";
                    myTask.bClear = false;
                    return 100;
                }
            }
            // Code 53 is not treated as a failure. A windowed archive read gets the GetWrongDate
            // placeholder row built from taskTime, and anything else gets a fixed message; both
            // paths return 0.
            if (k == 53)
            {
                if (myTask.m_Format == 15 || myTask.m_Format == 16)
                {
                    if (myTask.m_mLen != 0 || myTask.m_mStart != 0)
                    {
                        Time = myTask.taskTime;
                        myTask.m_Answer = GetWrongDate(Time, myTask.m_ReadCode);
                        myTask.bClear = false;
                        return 0;
                    }
                }
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается" + "\u000C";
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты" + "\u000C";
                }
                myTask.bClear = false;
                return 0;
            }
            if (k != 0)
            {
                return k;
            }
            if (myTask.m_Format == 15 || myTask.m_Format == 16)
            {
                // With no archive window this reply is the version string. The parsed version is
                // stored and FillStruct sets the column headers, so archive reads of this task
                // depend on this step running first. A windowed read whose version is not known
                // yet asks for it at stage 0; that reply stores the version and moves to stage 1,
                // which sends the record request.
                if ((myTask.m_mLen == 0 && myTask.m_mStart == 0) || bVersionStage)
                {
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
                        return 51;
                    // Drops the two leading bytes and the last two bytes, stops at the first zero
                    // byte and decodes the text with code page 1251.
                    strValue = (StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray()));
                    int v1, v2, v3, v4;
                    // A string that CheckVersionGalleza rejects ends the read with 33 and stores
                    // nothing.
                    if (Sp3DriverHelper.CheckVersionGalleza(strValue, out v1, out v2, out v3, out v4))
                    {
                        myTask.m_sVersion = strValue;
                        myTask.ver1 = v1;
                        myTask.ver2 = v2;
                        myTask.ver3 = v3;
                        myTask.ver4 = v4;
                        if (bVersionStage)
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return 0;
                        }
                        // A plain version read finishes by loading the header list for m_ReadCode.
                        // This replaces m_Answer only for the codes FillStruct lists.
                        FillStruct(myTask);
                        myTask.bClear = false;
                        return 0;
                    }
                    else
                        return 33;
                }
                // Each minimum size is one past the last byte read for that record kind. Code 1
                // reads up to byte 32, so it needs 33 bytes. Code 6 reads one byte more, so 34.
                // Codes 4 and 9 add 60 two-byte values: 33 + 120 = 153 and 34 + 120 = 154. Codes 2
                // and 3 read up to byte 44, so 45, and codes 7 and 8 need 47. Code 0 reads the
                // two-byte value at 8..9, so 10.
                switch (myTask.m_ReadCode)
                {
                    case 4:
                        if (Sp3DriverHelper.GetSize(Answer) < 153)
                            return 51;
                        break;
                    case 1:
                        if (Sp3DriverHelper.GetSize(Answer) < 33)
                            return 51;
                        break;
                    case 2:
                    case 3:
                        if (Sp3DriverHelper.GetSize(Answer) < 45)
                            return 51;
                        break;
                    case 0:
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51;
                        break;
                    case 9:
                        if (Sp3DriverHelper.GetSize(Answer) < 154)
                            return 51;
                        break;
                    case 6:
                        if (Sp3DriverHelper.GetSize(Answer) < 34)
                            return 51;
                        break;
                    case 7:
                    case 8:
                        if (Sp3DriverHelper.GetSize(Answer) < 47)
                            return 51;
                        break;
                    default:
                        // Read codes with no record layout stop with 14 before any byte is
                        // decoded.
                        return 14;
                }
                // Bytes 2..5 hold the record time as a big-endian count of seconds.
                dwValue = Sp3DriverHelper.GetAt(Answer, 2);
                dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt(Answer, 3);
                dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                dwValue = (dwValue << 8) | Sp3DriverHelper.GetAt(Answer, 5);
                Time = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                // Both modes accept the record only when its time falls in the half-open slot from
                // TimeStamp up to TimeStampNext. In parse-only mode the row is then stamped with
                // the slot's last second instead of the device time, so a slot ending at 13:00:00
                // gives 12:59:59.
                if (myTask.IsParseOnly)
                {
                    if (myTask.TimeStamp <= Time && Time < myTask.TimeStampNext)
                    {
                        bOk = true;
                    }
                    else
                    {
                        bOk = false;
                    }
                    Time = myTask.TimeStampNext - new TimeSpan(0, 0, 0, 1);
                }
                else
                {
                    if (myTask.TimeStamp <= Time && Time < myTask.TimeStampNext)
                    {
                        bOk = true;
                    }
                    else
                    {
                        bOk = false;
                    }
                }
                if (bOk)
                {
                    // The layout for codes 1, 4, 6 and 9 is a 16-bit value at 8, two 32-bit values
                    // at 10 and 14, a 16-bit value at 18, then single bytes from 20 onward.
                    if (myTask.m_ReadCode == 1 || myTask.m_ReadCode == 4 || myTask.m_ReadCode == 6 || myTask.m_ReadCode == 9)
                    {
                        strValue = Sp3DriverHelper.FormatDateTime(Time, true, 1);
                        strValue += "\tDopUkazatel\u000C";
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt32(Answer.Skip(10).Take(4).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt32(Answer.Skip(14).Take(4).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0));

                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 20));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 21));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 22));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 23));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 24));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 25));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 26));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, 27));

                        // pos tracks the next unread byte because codes 6 and 9 insert one extra
                        // byte. That byte shifts the closing byte and the 60-value block by one.
                        int pos = 28;
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        if (myTask.m_ReadCode == 6 || myTask.m_ReadCode == 9)
                        {
                            strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        }
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));

                        if (myTask.m_ReadCode == 4 || myTask.m_ReadCode == 9)
                        {
                            // Sixty 16-bit values follow the closing byte, starting at 33 for code
                            // 4 or at 34 for code 9.
                            for (i = 0; i < 60; i++)
                            {
                                strValue += String.Format("\t{0}\u000C", 
                                    BitConverter.ToUInt16(Answer.Skip(pos+ (2*i)).Take(2).Reverse().ToArray(), 0));
                            }
                        }
                        myTask.m_Answer = strValue;
                        myTask.bClear = false;
                    }
                    else if (myTask.m_ReadCode == 2 || myTask.m_ReadCode == 3 ||
                        myTask.m_ReadCode == 7 || myTask.m_ReadCode == 8)
                    {
                        // Codes 2, 3, 7 and 8 share the first four fields with the layout above,
                        // but hold 16-bit values from 20 to 42 in place of single bytes. Codes 7
                        // and 8 add one more 16-bit value before the closing byte.
                        strValue = Sp3DriverHelper.FormatDateTime(Time, true, 1);
                        strValue += "\tDopUkazatel\u000C";
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt32(Answer.Skip(10).Take(4).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt32(Answer.Skip(14).Take(4).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(20).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(22).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(24).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(26).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(28).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(30).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(32).Take(2).Reverse().ToArray(), 0));
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(34).Take(2).Reverse().ToArray(), 0));
                        int pos = 36;
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(pos).Take(2).Reverse().ToArray(), 0));
                        pos += 2;
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(pos).Take(2).Reverse().ToArray(), 0));
                        pos += 2;
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(pos).Take(2).Reverse().ToArray(), 0));
                        pos += 2;
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(pos).Take(2).Reverse().ToArray(), 0));
                        pos += 2;
                        if (myTask.m_ReadCode == 7 || myTask.m_ReadCode == 8)
                        {
                            strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(pos).Take(2).Reverse().ToArray(), 0));
                            pos += 2;
                        }
                        // The closing single byte sits at 44 for codes 2 and 3 and at 46 for codes
                        // 7 and 8.
                        strValue += String.Format("\t{0}\u000C", Sp3DriverHelper.GetAt(Answer, pos++));
                        myTask.m_Answer = strValue;
                        myTask.bClear = false;
                    }
                    else
                    {
                        // Only code 0 reaches this branch, because the size check returned 14 for
                        // every code without a layout. Its row carries just the 16-bit value at 8.
                        strValue = Sp3DriverHelper.FormatDateTime(Time, true, 1);
                        strValue += "\tDopUkazatel\u000C";
                        strValue += String.Format("\t{0}\u000C", BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0));
                        myTask.m_Answer = strValue;
                        myTask.bClear = false;
                    }
                }
                else
                {
                    // A record outside the slot is replaced by the placeholder row for taskTime,
                    // and the read still returns 0.
                    Time = myTask.taskTime;
                    myTask.m_Answer = GetWrongDate(Time, myTask.m_ReadCode);
                    myTask.bClear = false;
                }
                return 0;
            }
            k = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // 22 means the write echo carried an unexpected count. It becomes the rejected-data
            // message and returns 100, the same as a flagged write reply.
            if (k == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты" + "\u000C";
                myTask.bClear = false;
                return 100;
            }
            if (k != 0)
            {
                return k;
            }
            // Units id 36 skips the unit table and goes to SpecAlgoritm. Any other id must be
            // found in Units, and that entry's m_sUnitsSI becomes the unit text.
            if (myTask.m_UnitsID != 36)
            {
                for (j = 0; j < Sp3DriverHelper.GetSize(Units); j++)
                {
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, j).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units, j).m_sUnitsSI;
                        break;
                    }
                }
                // The loop breaks on a match, so j reaching the list size means no entry has this
                // id and the read stops with 6. An empty Units list therefore always gives 6.
                if (j == Sp3DriverHelper.GetSize(Units))
                    return 6;

                k = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                    ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (k != 0)
                {
                    return k;
                }
            }
            else
            {
                k = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                    ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (k != 0)
                {
                    return k;
                }
            }
            // Parameter 1101 is built from two reads. Stage 0 stores its value in m_Answer with up
            // to ten significant digits, sets iStage to 1 and sets bClear to true, after which
            // FillRequestRead asks for m_WriteCode. Stage 1 parses that text back and adds the new
            // value, so it needs m_Answer to still hold the stage-0 text.
            if (myTask.m_ParPar == 1101)
            {
                if (myTask.iStage == 0)
                {
                    myTask.m_Answer = dValue.ToString("G10", CultureInfo.InvariantCulture);
                    myTask.bClear = true;
                    myTask.iStage = 1;
                    return 0;
                }
                else
                {
                    if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out Value3))
                        return 23;
                    Value3 += dValue;
                    // FillVersionGalleza reloads the version fields from m_sVersion before ver4 is
                    // tested.
                    Sp3DriverHelper.FillVersionGalleza(myTask, myTask.m_sVersion);
                    // For these two parameter ids, a version whose fourth part is below 6 scales
                    // the sum by 1000. For example, 12 plus 0.345 gives 12.345, which prints as
                    // "12345.000".
                    if (myTask.m_ParID == 70483 || myTask.m_ParID == 70488)
                    {
                        if (myTask.ver4 < 6)
                            Value3 *= 1000;
                    }
                    myTask.m_Answer = "\t" + Value3.ToString("f3", CultureInfo.InvariantCulture) + "\t" + Unit + "\u000C";
                    myTask.bClear = false;
                    return 0;
                }
            }
            // Every other single value is written as a tab, the text from Algoritm, a tab, the
            // unit text and a form feed.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\u000C";
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Appends a write request for m_Format to Request and returns 0, 13 when NewValue does not
        /// parse, or 38 for a format that cannot be written. Formats 1 and 3 send code 16 with a
        /// two-register, four-byte payload. Formats 5, 7, 9 and 11 send code 6 with one two-byte
        /// register value. The register address is m_ReadCode, high byte first.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request,
            string NewValue)
        {
            byte bValue;
            UInt16 wValue;
            sbyte chValue;
            Int16 shValue;
            UInt32 dwValue;
            float flValue;

            // Decimal commas become points before any parse, so input typed with a comma reaches
            // the parsers with a point.
            NewValue = NewValue.Replace(",", ".");
            // For algorithm code 2 the input is a date. It is turned into seconds and then written
            // as a number, the inverse of what Algoritm shows on a read.
            if (myTask.m_AlgorithmCode == 2)
            {
                DateTime Time;
                if (!Sp3DriverHelper.Scanf(NewValue, out Time))
                    return 13;
                dwValue = Sp3DriverHelper.DateToSecs(Time);
                NewValue = dwValue.ToString();
            }
            switch (myTask.m_Format)
            {
                case 1:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;
                    // The value goes out high byte first, so 300 becomes 00 00 01 2C.
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue >> 0));
                    // The text of the written value is kept in m_Answer because the write echo
                    // does not return it. UnpackFormat parses it back from there.
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 3:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;
                    // The float's bytes are reversed so the most significant byte goes first,
                    // matching how UnpackFormat reverses reply bytes.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    // As for format 1, m_Answer keeps the sent value for the write-echo path of
                    // UnpackFormat.
                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    break;
                case 5:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;
                    // The input is parsed as a 32-bit number and only its low byte is sent, after
                    // a zero high byte, so 300 goes out as 00 2C.
                    bValue = (byte)(dwValue);
                    Request.Add(0);
                    Request.Add(bValue);
                    break;
                case 7:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out chValue))
                        return 13;
                    Request.Add(0);
                    // The signed byte is sent as its two's-complement byte after a zero, so -1
                    // goes out as 00 FF.
                    Request.Add((byte)(chValue));
                    break;
                case 9:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out wValue))
                        return 13;
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)(wValue));
                    break;
                case 11:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out shValue))
                        return 13;
                    // The shift keeps the sign, so -2 goes out as FF FE.
                    Request.Add((byte)(shValue >> 8));
                    Request.Add((byte)(shValue));
                    break;
                default:
                    return 38;
            }
            return 0;
        }

        /// <summary>
        /// Appends a read request for m_Format and returns 0. It returns 2 for an unknown format,
        /// 39 when m_mLen is -1, and 40 when an archive year is before 1970. Most formats send a
        /// leading code, the register address from m_ReadCode high byte first, and a two-byte
        /// register count: 2 for 32-bit values, 1 for 16-bit and byte values, 4 for format 17.
        /// Format 13, and formats 15 and 16 without a window, send only the code 17.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                case 2:
                case 4:
                    if (myTask.m_ParPar == 1101)
                    {
                        if (myTask.iStage == 0)
                        {
                            Request.Add(4);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(2);
                        }
                        else
                        {
                            // Stage 1 of parameter 1101 reads the second part from m_WriteCode.
                            // For format 2, UnpackFormat decodes that reply as a float.
                            Request.Add(4);
                            Request.Add((byte)(myTask.m_WriteCode >> 8));
                            Request.Add((byte)(myTask.m_WriteCode));
                            Request.Add(0);
                            Request.Add(2);
                        }

                    }
                    else
                    {
                        Request.Add(4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                    }
                    break;
                case 1:
                case 3:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                case 13:
                    Request.Add(17);
                    break;
                case 14:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case 15:
                    // An m_mLen of -1 is refused with 39 before anything is added to Request.
                    if (myTask.m_mLen == -1)
                        return 39;
                    // Format 15 reads an archive record by time and format 16 by record number.
                    // With both m_mLen and m_mStart at 0, each sends only code 17, whose reply
                    // UnpackAnswer treats as the version string.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(17);
                    }
                    else
                    {
                        // The stored version string is parsed into the version fields on every
                        // windowed request, so a version found by an earlier version stage is
                        // picked up here.
                        Sp3DriverHelper.CheckVersionGalleza(myTask.m_sVersion, out myTask.ver1, out myTask.ver2, out myTask.ver3, out myTask.ver4);
                        // With no known version (ver1 of 0), stage 0 only asks for the version.
                        // UnpackAnswer stores it and sets iStage to 1, and the next call sends the
                        // record request.
                        if (myTask.ver1 == 0 && myTask.iStage == 0)
                        {
                            Request.Add(17);
                            return 0;
                        }
                        // With a version already known, the version request is skipped and stage 1
                        // starts at once.
                        if (myTask.ver1 != 0 && myTask.iStage == 0)
                        {
                            myTask.iStage = 1;
                        }
                        if (myTask.iStage == 1)
                        {
                            // The request by time is code 65, the address, 0 and 1, then a 1 where
                            // format 16 puts 0. After that come the second, minute, hour, day and
                            // month of taskTime as single bytes, then a year byte.
                            Request.Add(65);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(1);
                            Request.Add(1);
                            Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            // The year is sent as an offset. Years 1970 to 1999 subtract 1900, so
                            // 1985 is 85, and later years subtract 2000, so 2010 is 10. Earlier
                            // years return 40 with the other bytes already in Request.
                            int year = Sp3DriverHelper.GetYear(myTask.taskTime);
                            if (year >= 1970 && year <= 1999)
                                Request.Add((byte)(year - 1900));
                            if (year > 1999)
                                Request.Add((byte)(year - 2000));
                            if (year < 1970)
                                return 40;
                        }
                    }
                    break;
                case 16:
                    if (myTask.m_mLen == -1)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(17);
                    }
                    else
                    {
                        // The windowed request for format 16 starts like format 15's, but puts 0
                        // after the count and then m_mStart. It has no version stage, and its
                        // reply is checked against 65.
                        Request.Add(65);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        // Only the low 16 bits of m_mStart are sent, high byte first, so 300 goes
                        // out as 01 2C.
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));
                    }
                    break;
                case 17:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;
                default:
                    return 2;
            }
            return 0;
        }
    }
}
