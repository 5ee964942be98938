/*
 * Builds request frames for reading and writing one device's values, and parses its binary replies
 * into tab-separated text in the task's m_Answer. FillRequestRead and FillRequestWrite append a
 * function byte, a two-byte code and further fields to Request according to the task's format.
 * FillRequestWrite first normalises and converts the user's new value, then keeps the value it
 * sends in m_Answer. UnpackAnswer checks the reply's first byte with CheckAnswer and then takes
 * one of two paths: journal records, where it emits a header row from FillStruct or one data row
 * per reply; or a single value, decoded by UnpackFormat and rendered through Algoritm or
 * SpecAlgoritm. Multi-byte fields are big-endian on the wire and are read either by shifting bytes
 * in or by reversing them before BitConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the three Sp3Driver entry points for this device family and keeps no fields of its
    /// own. The request builders and the reply parser agree only through the task's m_Format,
    /// m_ReadCode, m_WriteCode, m_mLen, m_mStart and m_Answer values.
    /// </summary>
    internal class Sp3Driver_Ursv5xx : Sp3Driver
    {
        private void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                // These three codes share an 18-column header: two leading counters, then four
                // groups of four columns, in the same order as the 18 values UnpackAnswer reads
                // from offsets 6 to 65 of a 66-byte reply.
                case (int)SpDriverReadCodeEnum.ReadNSJ2:
                case (int)SpDriverReadCodeEnum.ReadNSC2:
                case (int)SpDriverReadCodeEnum.ReadNSN2:
                    myTask.m_Answer =
"\tОбщиеНС\u000c" +
"\tОтказы\u000c" +
"\tV1плюс\u000c" +
"\tV1минус\u000c" +
"\tTотк1\u000c" +
"\tНС1\u000c" +
"\tV2плюс\u000c" +
"\tV2минус\u000c" +
"\tTотк2\u000c" +
"\tНС2\u000c" +
"\tV3плюс\u000c" +
"\tV3минус\u000c" +
"\tTотк3\u000c" +
"\tНС3\u000c" +
"\tV4плюс\u000c" +
"\tV4минус\u000c" +
"\tTотк4\u000c" +
"\tНС4\u000c";
                    break;
                // Fourteen columns: two leading counters and four groups of three. UnpackAnswer's
                // ReadNSA1 branch emits 14 values from offsets 6 to 49 in this order, with no
                // counterpart to the 4-byte fields of the 18-column layout.
                case (int)SpDriverReadCodeEnum.ReadNSA1:
                    myTask.m_Answer =
"\tОбщиеНС\u000c" +
"\tОтказы\u000c" +
"\tV1плюс\u000c" +
"\tV1минус\u000c" +
"\tНС1\u000c" +
"\tV2плюс\u000c" +
"\tV2минус\u000c" +
"\tНС2\u000c" +
"\tV3плюс\u000c" +
"\tV3минус\u000c" +
"\tНС3\u000c" +
"\tV4плюс\u000c" +
"\tV4минус\u000c" +
"\tНС4\u000c";
                    break;
                // Six columns shared by all four dose codes. The dose branch of UnpackAnswer fills
                // them from one byte at offset 2, two timestamps, one 32-bit integer and two
                // singles.
                case (int)SpDriverReadCodeEnum.ReadDose1:
                case (int)SpDriverReadCodeEnum.ReadDose2:
                case (int)SpDriverReadCodeEnum.ReadDose3:
                case (int)SpDriverReadCodeEnum.ReadDose4:
                    myTask.m_Answer =
"\tДозатор\u000c" +
"\tВремяНачала\u000c" +
"\tВремяОкончания\u000c" +
"\tВремяДозирования\u000c" +
"\tЗаданнаяДоза\u000c" +
"\tИзмереннаяДоза\u000c";
                    break;
                // Four columns: two timestamps followed by a type and a number. ReadPogS1 below
                // uses the same layout with different names for the last two columns, and
                // UnpackAnswer parses all six codes alike.
                case (int)SpDriverReadCodeEnum.ReadPogJ1:
                case (int)SpDriverReadCodeEnum.ReadPogC1:
                case (int)SpDriverReadCodeEnum.ReadPogN1:
                case (int)SpDriverReadCodeEnum.ReadPogA1:
                case (int)SpDriverReadCodeEnum.ReadPogMtime1:
                    myTask.m_Answer =
"\tДатаВремяОкончания\u000c" +
"\tДатаВремяНачала\u000c" +
"\tТипНС\u000c" +
"\tНомерНС\u000c";
                    break;
                case (int)SpDriverReadCodeEnum.ReadPogS1:
                    myTask.m_Answer =
"\tДатаВремяОкончания\u000c" +
"\tДатаВремяНачала\u000c" +
"\tТипОтказа\u000c" +
"\tНомерОтказа\u000c";
                    break;
                // Two columns, matching the timestamp and the 16-bit value that the ReadEventSyst
                // branch of UnpackAnswer emits.
                case (int)SpDriverReadCodeEnum.ReadEventSyst:
                    myTask.m_Answer =
"\tДатаВремя\u000c" +
"\tРежим\u000c";
                    break;
                // A single column, filled by UnpackAnswer with the text decoded from the reply.
                case (int)SpDriverReadCodeEnum.ReadEventMain:
                    myTask.m_Answer =
"\tДействие\u000c";
                    break;
            }
        }

        /// <summary>
        /// Returns the length of the month containing myDate in seconds; UnpackAnswer uses it as
        /// the expected period of a monthly record. For example, April gives 30 × 86,400 =
        /// 2,592,000 seconds.
        /// </summary>
        private uint GetSecInMonth(DateTime myDate)
        {
            switch (Sp3DriverHelper.GetMonth(myDate))
            {
                // Months with 31 days give 31 × 24 × 60 × 60 = 2,678,400 seconds. The uint cast on
                // the first factor makes the whole product unsigned.
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return (uint)31 * 24 * 60 * 60;
                case 4:
                case 6:
                case 9:
                case 11:
                    return (uint)30 * 24 * 60 * 60;
                // The year picks between 29 and 28 days by year % 4 == 0, giving 2,505,600 or
                // 2,419,200 seconds.
                default:
                    if (Sp3DriverHelper.GetYear(myDate) % 4 == 0) return (uint)29 * 24 * 60 * 60;
                    else return (uint)28 * 24 * 60 * 60;
            }
        }

        /// <summary>
        /// Validates the first byte of a reply against the function byte expected for the task's
        /// format and direction: iFlag 0 for a read, any other value for a write. The expected
        /// bytes mirror what FillRequestRead and FillRequestWrite send; a Float read goes out with
        /// 0x03, a Float write with 0x10. Returns 0 on a match, 50 when the byte is the expected
        /// one with bit 0x80 set, 51 for a reply shorter than 2 bytes, 52 for any other first byte,
        /// and 2 for a format it has no case for.
        /// </summary>
        private int CheckAnswer(int iFormat, Byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // This check runs before anything else, so a 0- or 1-byte reply gives 51 for every
            // format, including the record formats that skip the byte comparison below.
            if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
            Byte CorrectByte;
            switch (iFormat)
            {
                case (int)SpDriverFormatEnum.Time:
                case (int)SpDriverFormatEnum.Float:
                case (int)SpDriverFormatEnum.Event:
                    // These formats are read with 0x03; Time and Float are written with 0x10.
                    if (iFlag == 0) CorrectByte = 0x03;
                    else CorrectByte = 0x10;
                    break;
                // These formats have no iFlag branch. FillRequestWrite returns 38 for each of
                // them, so only their 0x04 reads produce a reply to check.
                case (int)SpDriverFormatEnum.Integer32:
                case (int)SpDriverFormatEnum.Temperature:
                case (int)SpDriverFormatEnum.Byte:
                case (int)SpDriverFormatEnum.NSC:
                case (int)SpDriverFormatEnum.Integer16:
                case (int)SpDriverFormatEnum.NSA:
                    CorrectByte = 0x04;
                    break;
                // Read with 0x03; Boolean and S3 writes are sent with 0x06.
                case (int)SpDriverFormatEnum.Boolean:
                case (int)SpDriverFormatEnum.NSJ:
                case (int)SpDriverFormatEnum.S3:
                case (int)SpDriverFormatEnum.NSN:
                    if (iFlag == 0) CorrectByte = 0x03;
                    else CorrectByte = 0x06;
                    break;
                // String reads send only the byte 0x11, and the reply must start with it.
                case (int)SpDriverFormatEnum.Str:
                    CorrectByte = 0x11;
                    break;
                // Record replies are accepted without comparing their first byte, because
                // UnpackAnswer inspects it itself; for instance, it takes 0xc1 as an empty record.
                case (int)SpDriverFormatEnum.RecordsSys:
                case (int)SpDriverFormatEnum.RecordsJourNSC:
                    return 0;
                case (int)SpDriverFormatEnum.JournalValues:
                    if (iFlag == 0) CorrectByte = 0x03;
                    else CorrectByte = 0x10;
                    break;
                // Journal events are read with 0x01. For the 0x05 expected on a write,
                // FillRequestWrite has no frame: it returns 38 for this format.
                case (int)SpDriverFormatEnum.JournalEvents:
                    if (iFlag == 0) CorrectByte = 0x01;
                    else CorrectByte = 0x05;
                    break;
                // Read with 0x04; UserIndex and Total are written with 0x10.
                case (int)SpDriverFormatEnum.UserIndex:
                case (int)SpDriverFormatEnum.Total:
                case (int)SpDriverFormatEnum.Integer64:
                case (int)SpDriverFormatEnum.Float32:
                    if (iFlag == 0) CorrectByte = 0x04;
                    else CorrectByte = 0x10;
                    break;
                // RealTime is read with 0x04 but written with the single-value function 0x06.
                case (int)SpDriverFormatEnum.RealTime:
                    if (iFlag == 0) CorrectByte = 0x04;
                    else CorrectByte = 0x06;
                    break;
                // Formats not listed, SysPar among them, return 2 before any byte is compared.
                default:
                    return 2;
            }
            if (Sp3DriverHelper.GetAt(Answer, 0) == CorrectByte) return 0;
            // An error reply repeats the expected byte with its top bit set. For an expected 0x03
            // the device answers 0x83, which gives 50; UnpackAnswer turns that into a
            // not-supported text for reads or a rejected text for writes.
            if (Sp3DriverHelper.GetAt(Answer, 0) == (CorrectByte | 0x80))
            {
                CorrectByte = Sp3DriverHelper.GetAt(Answer, 1);
                return 50;
            }
            return 52;
        }

        /// <summary>
        /// Decodes a non-record reply into one of the ref value slots and sets iDataType to name
        /// the slot holding the result. Read replies carry their data big-endian from offset 2.
        /// Write replies, when iFlagReadWrite is nonzero, echo the code at offsets 1–2; for 0x10
        /// writes a count follows at 3–4, and the value is parsed back from m_Answer, where
        /// FillRequestWrite stored it. Returns 0, or 51 for a short reply, 53 for a wrong code, 22
        /// for a wrong count, 23 when m_Answer will not parse, 54 when byte 1 is not 0x02, and 2
        /// for an unknown format.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue,
            ref Byte bValue, ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue,
            ref double dValue, ClientTask myTask, Byte[] Answer, ref int iFlagReadWrite)
        {
            uint dwResult;
            switch (myTask.m_Format)
            {
                case (int)SpDriverFormatEnum.Time:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Skip(2).Take(4) selects offsets 2 to 5. Reverse turns the big-endian
                        // field into the byte order BitConverter expects on a little-endian host,
                        // so bytes 00 00 0E 10 give 3600.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        // The code echo is assembled high byte first from offsets 1 and 2.
                        // FillRequestWrite sends a Time write with m_ReadCode, so that is the
                        // value it must match.
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_ReadCode) return 53;
                        dwResult=Sp3DriverHelper.GetAt(Answer, 3);
                        // The echoed count must be 2, the count FillRequestWrite puts in its 0x10
                        // frames. Returning 22 makes UnpackAnswer answer with a rejected text and
                        // return 100.
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (dwResult != 2) return 22; 
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The reported value is the one FillRequestWrite stored in m_Answer, not a
                        // value read from the reply.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue)) return 23;
                    }
                    break;
                case (int)SpDriverFormatEnum.Integer32:
                    // Integer32 is only read, so it has no write branch; offsets 2 to 5 are taken
                    // as an unsigned big-endian value.
                    if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case (int)SpDriverFormatEnum.Float:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // Uses the same reversal as the 32-bit integers, but the four bytes are
                        // taken as an IEEE single: 3F 80 00 00 gives 1.0.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        // iStage selects the code the echo must carry: m_ReadCode at stage 0,
                        // m_WriteCode at any other stage.
                        if (myTask.iStage == 0)
                        {
                            if (dwResult != myTask.m_ReadCode) return 53;
                        }
                        else
                        {
                            if (dwResult != myTask.m_WriteCode) return 53;
                        }
                        dwResult = Sp3DriverHelper.GetAt(Answer, 3);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (dwResult != 2) return 22; 
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue)) return 23;
                    }
                    break;
                // Float32 reads ask for a count of 4 (see FillRequestRead) and need 10 bytes. A
                // signed 32-bit integer at offsets 2 to 5 and a single at 6 to 9 are summed into a
                // double, so an integer 1234 and a single 0.5 give 1234.5.
                case (int)SpDriverFormatEnum.Float32:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 10) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        float tempfl = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue = dValue + tempfl;
                    }
                    else
                    {
                        // Float32 write replies are checked against m_WriteCode and a count of 4,
                        // and the value comes back from m_Answer as a double.
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_WriteCode) return 53;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 3);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (dwResult != 4) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue)) return 23;
                    }
                    break;
                case (int)SpDriverFormatEnum.Temperature:
                    // Temperature is read-only and is decoded exactly like a Float read.
                    if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case (int)SpDriverFormatEnum.Boolean:
                    if (iFlagReadWrite == 0)
                    {
                        // A one-unit read returns two data bytes at offsets 2 and 3. Byte 1 must
                        // be 0x02, otherwise the result is 54; the Boolean value is the low byte
                        // at offset 3.
                        if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02) return 54; 
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        // The 0x06 write echoes the code at offsets 1 and 2 and the written
                        // two-byte value at 3 and 4. Taking the low byte at offset 4 matches the
                        // single value byte FillRequestWrite placed after a 0x00.
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;
                case (int)SpDriverFormatEnum.Byte:
                    // Byte is read-only and is decoded like a Boolean read.
                    if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;
                case (int)SpDriverFormatEnum.S3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02) return 54; 
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Both data bytes form an unsigned 16-bit value, high byte first: 01 2C
                        // gives 300.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In the 0x06 echo the value sits at offsets 3 and 4, one position later
                        // than in a read reply.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case (int)SpDriverFormatEnum.Integer16:
                    // Integer16 is read-only and is decoded like an S3 read.
                    if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case (int)SpDriverFormatEnum.Str:
                    // Only the two leading bytes are required; if no text follows them, the result
                    // is an empty string.
                    if (Sp3DriverHelper.GetSize(Answer) < 2) return 51; 
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The text starts at offset 2 and ends at the first zero byte or the end of
                    // the reply; the bytes are passed to StringFromBytes with code page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;
                case (int)SpDriverFormatEnum.RealTime:
                    if (iFlagReadWrite == 0)
                    {
                        // RealTime is read as a single from offsets 2 to 5.
                        if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // A RealTime write uses 0x06, so the reply is the two-byte echo. The code
                        // at offsets 1 and 2 is checked against m_WriteCode, and the value at 3
                        // and 4 is reported as an unsigned 16-bit number, which changes the result
                        // type from float to t5_UShort.
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_WriteCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case (int)SpDriverFormatEnum.UserIndex:
                    // UserIndex reads are unsigned 32-bit values. Writes are checked against
                    // m_WriteCode, the code FillRequestWrite sends for this format, and the value
                    // is parsed back from m_Answer.
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (dwResult != myTask.m_WriteCode) return 53;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 3);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (dwResult != 2) return 22; 
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue)) return 23;
                    }
                    break;
                case (int)SpDriverFormatEnum.Total:
                    // Total is read as a single. On a write the echo is matched by stage, as for
                    // Float, and the value is parsed back from m_Answer.
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
                        dwResult = Sp3DriverHelper.GetAt(Answer, 1);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (myTask.iStage == 0)
                        {
                            if (dwResult != myTask.m_ReadCode) return 53;
                        }
                        else
                        {
                            if (dwResult != myTask.m_WriteCode) return 53;
                        }
                        dwResult = Sp3DriverHelper.GetAt(Answer, 3);
                        dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (dwResult != 2) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue)) return 23;
                    }
                    break;
                // Formats with no case here, among them Event, Integer64, NSJ, NSN, NSC, NSA and
                // the journal formats, return 2 even after CheckAnswer has accepted them.
                default:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded slot into display text in Value, for tasks whose unit comes from the
        /// Units list. Two algorithm codes override the data type: TimeNormcode treats dwValue as a
        /// seconds count and formats the date TranslateSecsToDate gives for it, and SignedStage
        /// prints wValue as bits. Any other code formats the slot that iDataType names. Returns 0,
        /// or 9 when iDataType names no slot handled here.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue,
            ref Byte bValue, ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue,
            ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            int i;
            switch (myTask.m_AlgorithmCode)
            {
                case (int)ClientTaskAlgorithmCodeEnum.TimeNormcode:
                    // Only dwValue is read, so this algorithm gives a meaningful date only for
                    // formats that fill dwValue, such as Time or UserIndex.
                    DateTime dt2 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(dt2, false, 0);
                    break;
                case (int)ClientTaskAlgorithmCodeEnum.SignedStage:
                    UInt16 wValue2 = wValue;
                    Value = "";
                    // Bits are written from bit 15 down to bit 0, always 16 characters: a wValue
                    // of 5 becomes 0000000000000101.
                    for (i = 15; i >= 0; i--) Value += (((wValue2 >> i) & 1) == 1) ? "1" : "0";
                    break;
                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
                            // G7 with the invariant culture prints at most seven significant
                            // digits and uses a dot as separator, so 1234.5678 becomes 1234.568.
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
                            // The double from Float32 is also cut to seven significant digits, so
                            // 123456.789 prints as 123456.8.
                            Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                            break;
                        // Reached only when iDataType names none of the eight slots.
                        default:
                            return 9;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Runs instead of Algoritm when the task's m_UnitsID is 36. For the parameters listed by
        /// m_ParPar, it picks a unit label from myUzel.m_iUnits1 and rescales the value to match.
        /// Setting 2 multiplies by 1000 to label litres, so the incoming value is treated as cubic
        /// metres, or cubic metres per hour for flows. Returns 0, 12 for a unit setting other than
        /// 1, 2 or 3, or 11 for a parameter not listed.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue,
            ref Byte bValue, ref SByte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, 
            ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            int i = myTask.m_ParPar;

            switch (i)
            {
                // These parameters are formatted from flValue, the slot the single-precision
                // formats fill. Settings 1 and 3 both label the value in cubic metres and leave it
                // unchanged.
                case (int)GallezaDeviceParametersEnum.PPG_2:
                case (int)GallezaDeviceParametersEnum.PPG_4:
                case (int)GallezaDeviceParametersEnum.PPG_6:
                case (int)GallezaDeviceParametersEnum.PPG_8:
                case (int)GallezaDeviceParametersEnum.PPG_3:
                case (int)GallezaDeviceParametersEnum.PPG_5:
                case (int)GallezaDeviceParametersEnum.PPG_7:
                case (int)GallezaDeviceParametersEnum.PPG_9:
                case (int)GallezaDeviceParametersEnum.Totalizer1V1:
                case (int)GallezaDeviceParametersEnum.TotalizerPos:
                case (int)GallezaDeviceParametersEnum.TotalizerNeg:
                case (int)GallezaDeviceParametersEnum.NonSignificantTotalizer:
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                        case 3:
                            Unit = "м3";               
                            break;
                        // Litres: 1.5 in flValue becomes 1500.
                        case 2:
                            Unit = "л";
                            flValue *= (float)1000;
                            break;
                        // Any other unit setting aborts with 12 before Value or the number is
                        // formatted.
                        default:
                            return 12;
                    }
                    // G8 keeps one more digit than Algoritm's G7: 12345.678 stays 12345.678 where
                    // G7 would print 12345.68.
                    Value = flValue.ToString("G8", CultureInfo.InvariantCulture);
                    break;
                // This group is formatted from dValue, the double that the Float32 format fills,
                // so its scaling acts on dValue.
                case (int)GallezaDeviceParametersEnum.PPG_32:
                case (int)GallezaDeviceParametersEnum.PPG_34:
                case (int)GallezaDeviceParametersEnum.PPG_36:
                case (int)GallezaDeviceParametersEnum.PPG_38:
                case (int)GallezaDeviceParametersEnum.PPG_33:
                case (int)GallezaDeviceParametersEnum.PPG_35:
                case (int)GallezaDeviceParametersEnum.PPG_37:
                case (int)GallezaDeviceParametersEnum.PPG_39:
                case (int)GallezaDeviceParametersEnum.PPG_40:
                case (int)GallezaDeviceParametersEnum.PPG_41:
                case (int)GallezaDeviceParametersEnum.PPG_42:
                case (int)GallezaDeviceParametersEnum.PPG_43:
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                        case 3:
                            Unit = "м3";
                            break;
                        case 2:
                            Unit = "л";
                            // Litres again: 2.25 becomes 2250.
                            dValue *= (double)1000;
                            break;
                        default:
                            return 12;
                    }
                    Value = dValue.ToString("G8", CultureInfo.InvariantCulture);
                    break;
                // Flow rates, scaled by unit setting. Setting 1 keeps the per-hour value; setting
                // 2 gives litres per minute by × 1000 ÷ 60, so 3.6 becomes about 60; setting 3
                // gives per second by ÷ 3600, so 3.6 becomes about 0.001.
                case (int)GallezaDeviceParametersEnum.PPG_20:
                case (int)GallezaDeviceParametersEnum.PPG_22:
                case (int)GallezaDeviceParametersEnum.PPG_24:
                case (int)GallezaDeviceParametersEnum.PPG_26:
                case (int)GallezaDeviceParametersEnum.PPG_28:
                case (int)GallezaDeviceParametersEnum.PPG_44:
                case (int)GallezaDeviceParametersEnum.PPG_46:
                case (int)GallezaDeviceParametersEnum.PPG_48:
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                            Unit = "м3/ч";
                            break;
                        case 2:
                            Unit = "л/мин";
                            flValue *= (float)1000;
                            flValue /= (float)60;
                            break;
                        case 3:
                            Unit = "м3/с";
                            flValue /= (float)3600;
                            break;
                        default:
                            return 12;
                    }
                    Value = flValue.ToString("G8", CultureInfo.InvariantCulture);
                    break;
                // A parameter outside the three groups gives 11, even though its unit ID is 36.
                default:
                    return 11;
            }
            return 0;
        }

	    /// <summary>
	    /// Builds a placeholder row for a period with no usable record. It starts with a timestamp
	    /// built from myDate, minutes and seconds set to 59, and ends with the DopUkazatel cell and
	    /// a fixed no-data text. ReadCode 0 keeps the hour of myDate; any other value sets the hour
	    /// to 23. So 14:25:10 becomes 14:59:59 or 23:59:59.
	    /// </summary>
	    private string GetWrongDate(DateTime myDate, int ReadCode)
        {
            string Value;
            if (ReadCode == 0) Value = Sp3DriverHelper.FormatDateTime(
                new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), 
                    Sp3DriverHelper.GetHour(myDate), 59, 59), true, 1);
            else Value = Sp3DriverHelper.FormatDateTime(
                new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), 23, 59, 59), true, 1);
            // The timestamp and DopUkazatel cell match the start of a real data row; a single
            // no-data cell then stands in for the row's values.
            Value += "\tDopUkazatel\u000c";
            Value += "\tНет данных\u000c";
            return Value;
        }

        /// <summary>
        /// Parses one device reply for the task and leaves the result text in m_Answer. After
        /// CheckAnswer, record formats take a separate path keyed by m_ReadCode, emitting a header
        /// row or one tab-separated data row, or a placeholder row when the record is empty. Other
        /// formats go through UnpackFormat and then Algoritm or SpecAlgoritm to produce a single
        /// value and unit. Returns 0 on success, 100 or 101 with an explanatory text when the
        /// device rejects a write or a function, and other nonzero codes from the helpers or for
        /// short replies.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // Every slot is initialised because C# requires ref arguments to be definitely
            // assigned. Only the slot that UnpackFormat names in iDataType carries a result.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = (float)0.0;
            Byte bValue = 0;
            SByte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            string strValue = "";
            double dValue = 0;
            int Result;
            int n;
            string Value = "";
            string Unit = "";
            string sTemp;
            UInt32 dwResult;
            DateTime dt1=DateTime.MinValue;
            Boolean Correct = false;
            // When ver4, cast to a signed byte, equals 88, the reply is not examined at all:
            // m_Answer just gets a colon prefix and 0 is returned.
            if ((sbyte)myTask.ver4 == 88)
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return 0; 
            }
            // From here the reply must pass CheckAnswer; 50 means the device answered with an
            // error byte.
            Result = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            if (Result == 50)
            {
                // For a read, the error gives a not-supported text and 101; for a write, it gives
                // a rejected text and 100.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\u000c";
                    myTask.bClear = false;
                    return 101;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты\u000c";
                    myTask.bClear = false;
                    return 100;
                }
            }
            // Short replies, unexpected first bytes and unknown formats stop here with
            // CheckAnswer's code.
            if (Result != 0) return Result;
            // Record formats are decoded here and never reach UnpackFormat, which has no cases for
            // them.
            if ((myTask.m_Format == (int)SpDriverFormatEnum.RecordsSys) || (myTask.m_Format == (int)SpDriverFormatEnum.RecordsJourNSC))
            {
                // Both values zero is the header request, for which FillRequestRead sent only
                // 0x11. The reply's content is ignored and the column names are returned instead.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                switch (myTask.m_ReadCode)
                {
                    case (int)SpDriverReadCodeEnum.ReadNSJ2:
                    case (int)SpDriverReadCodeEnum.ReadNSC2:
                    case (int)SpDriverReadCodeEnum.ReadNSN2:
                        // A first byte of 0xc1 marks an empty record; a placeholder is built for
                        // the task time instead of parsing.
                        if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 0) == 0xc1)
                        {
                            dt1 = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(dt1, myTask.m_ReadCode);
                            myTask.bClear = false;
                            break;
                        }
                        // A full record needs offsets 0 to 65: a 4-byte timestamp at 2 to 5 and 60
                        // bytes of values.
                        if (Sp3DriverHelper.GetSize(Answer) < 66) return 51;
                        // The timestamp is assembled high byte first. A zero timestamp marks the
                        // record as unusable and leads to the placeholder row.
                        dwValue = Sp3DriverHelper.GetAt(Answer, 2);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 3);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 5);
                        if (dwValue == 0) Correct = false;
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            Correct = true;
                            // When the first element of ProductVersion is 4 or more, the record
                            // counts only if its time falls in the half-open window from
                            // ContractStartTimeOfRow up to, but not including,
                            // ContractStartTimeOfNextRow. The row is then stamped one second
                            // before the next row starts: a next row at 01:00:00 gives 00:59:59.
                            if (myTask.ProductVersion[0] >= 4)
                            {
                                Correct = ((myTask.ContractStartTimeOfRow <= dt1) && (dt1 < myTask.ContractStartTimeOfNextRow));
                                dt1 = myTask.ContractStartTimeOfNextRow - new TimeSpan(0, 0, 0, 1);
                            }
                            // Tests for an empty record: every value byte must be zero except the
                            // four 4-byte fields at offsets 18, 32, 46 and 60, which must all hold
                            // one common value.
                            if ((Sp3DriverHelper.GetAt(Answer, 6) == 0) && (Sp3DriverHelper.GetAt(Answer, 7) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 8) == 0) && (Sp3DriverHelper.GetAt(Answer, 9) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 10) == 0) && (Sp3DriverHelper.GetAt(Answer, 11) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 12) == 0) && (Sp3DriverHelper.GetAt(Answer, 13) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 14) == 0) && (Sp3DriverHelper.GetAt(Answer, 15) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 16) == 0) && (Sp3DriverHelper.GetAt(Answer, 17) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 22) == 0) && (Sp3DriverHelper.GetAt(Answer, 23) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 24) == 0) && (Sp3DriverHelper.GetAt(Answer, 25) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 26) == 0) && (Sp3DriverHelper.GetAt(Answer, 27) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 28) == 0) && (Sp3DriverHelper.GetAt(Answer, 29) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 30) == 0) && (Sp3DriverHelper.GetAt(Answer, 31) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 36) == 0) && (Sp3DriverHelper.GetAt(Answer, 37) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 38) == 0) && (Sp3DriverHelper.GetAt(Answer, 39) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 40) == 0) && (Sp3DriverHelper.GetAt(Answer, 41) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 42) == 0) && (Sp3DriverHelper.GetAt(Answer, 43) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 44) == 0) && (Sp3DriverHelper.GetAt(Answer, 45) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 50) == 0) && (Sp3DriverHelper.GetAt(Answer, 51) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 52) == 0) && (Sp3DriverHelper.GetAt(Answer, 53) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 54) == 0) && (Sp3DriverHelper.GetAt(Answer, 55) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 56) == 0) && (Sp3DriverHelper.GetAt(Answer, 57) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 58) == 0) && (Sp3DriverHelper.GetAt(Answer, 59) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 64) == 0) && (Sp3DriverHelper.GetAt(Answer, 65) == 0) &&
                                (Sp3DriverHelper.GetAt(Answer, 18) == Sp3DriverHelper.GetAt(Answer, 32)) &&
                                (Sp3DriverHelper.GetAt(Answer, 18) == Sp3DriverHelper.GetAt(Answer, 46)) &&
                                (Sp3DriverHelper.GetAt(Answer, 18) == Sp3DriverHelper.GetAt(Answer, 60)) &&
                                (Sp3DriverHelper.GetAt(Answer, 19) == Sp3DriverHelper.GetAt(Answer, 33)) &&
                                (Sp3DriverHelper.GetAt(Answer, 19) == Sp3DriverHelper.GetAt(Answer, 47)) &&
                                (Sp3DriverHelper.GetAt(Answer, 19) == Sp3DriverHelper.GetAt(Answer, 61)) &&
                                (Sp3DriverHelper.GetAt(Answer, 20) == Sp3DriverHelper.GetAt(Answer, 34)) &&
                                (Sp3DriverHelper.GetAt(Answer, 20) == Sp3DriverHelper.GetAt(Answer, 48)) &&
                                (Sp3DriverHelper.GetAt(Answer, 20) == Sp3DriverHelper.GetAt(Answer, 62)) &&
                                (Sp3DriverHelper.GetAt(Answer, 21) == Sp3DriverHelper.GetAt(Answer, 35)) &&
                                (Sp3DriverHelper.GetAt(Answer, 21) == Sp3DriverHelper.GetAt(Answer, 49)) &&
                                (Sp3DriverHelper.GetAt(Answer, 21) == Sp3DriverHelper.GetAt(Answer, 63)))
                            {
                                // The common 4-byte value, assembled high byte first from offsets
                                // 18 to 21.
                                dwResult = Sp3DriverHelper.GetAt(Answer, 18);
                                dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 19);
                                dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 20);
                                dwResult = (dwResult << 8) + Sp3DriverHelper.GetAt(Answer, 21);
                                // dwValue is reused here to hold the period length in seconds for
                                // the read code: 3600 for ReadNSJ2, 86,400 for ReadNSC2, and the
                                // month length for ReadNSN2. The month is taken from dt1 after any
                                // contract-window stamping above.
                                switch (myTask.m_ReadCode)
                                {
                                    case (int)SpDriverReadCodeEnum.ReadNSJ2:
                                        dwValue = 3600;
                                        break;
                                    case (int)SpDriverReadCodeEnum.ReadNSC2:
                                        dwValue = 24 * 3600;
                                        break;
                                    case (int)SpDriverReadCodeEnum.ReadNSN2:
                                        dwValue = GetSecInMonth(dt1);
                                        break;
                                }
                                // A record whose other bytes are zero and whose four 4-byte fields
                                // each equal the full period is treated as empty; for ReadNSJ2
                                // that period is 3600. With any other common value the record is
                                // still emitted.
                                if (dwResult == dwValue) Correct = false;                                
                            }
                        }
                        if (Correct)
                        {
                            // The row starts with the timestamp and the DopUkazatel cell, followed
                            // by 18 values in the order of the header FillStruct gives for these
                            // codes.
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 1);
                            myTask.m_Answer = sTemp + "\tDopUkazatel\u000c";
                            // Each field is reversed before BitConverter so its big-endian bytes
                            // read correctly on a little-endian host. Singles use G7 with the
                            // invariant culture, as in Algoritm.
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(14).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            // The 4-byte fields at 18, 32, 46 and 60 are the ones the empty-record
                            // test compares with the period length.
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt32(Answer.Skip(18).Take(4).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(22).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(24).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(28).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt32(Answer.Skip(32).Take(4).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(36).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(38).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(42).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt32(Answer.Skip(46).Take(4).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(50).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(52).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(56).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt32(Answer.Skip(60).Take(4).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(64).Take(2).Reverse().ToArray(), 0)));
                            myTask.bClear = false;
                        }
                        else
                        {
                            // Zero timestamps, records outside the contract window and empty
                            // records all end here, with a placeholder dated from taskTime rather
                            // than from the record.
                            dt1 = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(dt1, myTask.m_ReadCode);
                            myTask.bClear = false;
                        }
                        break;
                    // ReadNSA1 records have no period fields, and their placeholders differ: they
                    // are stamped with taskTime as it is, without the end-of-hour or end-of-day
                    // rounding GetWrongDate applies.
                    case (int)SpDriverReadCodeEnum.ReadNSA1:
                        if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 0) == 0xc1)
                        {
                            dt1 = myTask.taskTime;
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 1);
                            myTask.m_Answer = sTemp + "\tDopUkazatel\u000c";
                            myTask.m_Answer += "\tНет данных\u000c";
                            myTask.bClear = false;
                            break;
                        }
                        // A full record covers offsets 0 to 49.
                        if (Sp3DriverHelper.GetSize(Answer) < 50) return 51;
                        dwValue = Sp3DriverHelper.GetAt(Answer, 2);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 3);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 5);
                        // Here a zero timestamp is converted like any other; only the value bytes
                        // decide emptiness.
                        dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                        Correct = true;
                        // Same contract window and stamping as for the 18-column records.
                        if (myTask.ProductVersion[0] >= 4)
                        {
                            Correct = ((myTask.ContractStartTimeOfRow <= dt1) && (dt1 < myTask.ContractStartTimeOfNextRow));
                            dt1 = myTask.ContractStartTimeOfNextRow - new TimeSpan(0, 0, 0, 1);
                        }
                        // A record whose value bytes 6 to 49 are all zero is empty.
                        if ((Sp3DriverHelper.GetAt(Answer, 6) == 0) && (Sp3DriverHelper.GetAt(Answer, 7) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 8) == 0) && (Sp3DriverHelper.GetAt(Answer, 9) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 10) == 0) && (Sp3DriverHelper.GetAt(Answer, 11) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 12) == 0) && (Sp3DriverHelper.GetAt(Answer, 13) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 14) == 0) && (Sp3DriverHelper.GetAt(Answer, 15) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 16) == 0) && (Sp3DriverHelper.GetAt(Answer, 17) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 18) == 0) && (Sp3DriverHelper.GetAt(Answer, 19) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 20) == 0) && (Sp3DriverHelper.GetAt(Answer, 21) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 22) == 0) && (Sp3DriverHelper.GetAt(Answer, 23) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 24) == 0) && (Sp3DriverHelper.GetAt(Answer, 25) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 26) == 0) && (Sp3DriverHelper.GetAt(Answer, 27) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 28) == 0) && (Sp3DriverHelper.GetAt(Answer, 29) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 30) == 0) && (Sp3DriverHelper.GetAt(Answer, 31) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 32) == 0) && (Sp3DriverHelper.GetAt(Answer, 33) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 34) == 0) && (Sp3DriverHelper.GetAt(Answer, 35) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 36) == 0) && (Sp3DriverHelper.GetAt(Answer, 37) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 38) == 0) && (Sp3DriverHelper.GetAt(Answer, 39) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 40) == 0) && (Sp3DriverHelper.GetAt(Answer, 41) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 42) == 0) && (Sp3DriverHelper.GetAt(Answer, 43) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 44) == 0) && (Sp3DriverHelper.GetAt(Answer, 45) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 46) == 0) && (Sp3DriverHelper.GetAt(Answer, 47) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 48) == 0) && (Sp3DriverHelper.GetAt(Answer, 49) == 0)) Correct = false;
                        if (Correct)
                        {
                            // Fourteen values follow in header order: two 16-bit counters, then
                            // four groups of two singles and one 16-bit value.
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 1);
                            myTask.m_Answer = sTemp + "\tDopUkazatel\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(14).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(20).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(24).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(28).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(30).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(34).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(38).Take(2).Reverse().ToArray(), 0)));
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(40).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(44).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                            myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(48).Take(2).Reverse().ToArray(), 0)));
                            myTask.bClear = false; 
                        }
                        else
                        {
                            dt1 = myTask.taskTime;
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 1);
                            myTask.m_Answer = sTemp + "\tDopUkazatel\u000c";
                            myTask.m_Answer += "\tНет данных\u000c";
                            myTask.bClear = false;
                        }
                        break;
                    // Dose rows are labelled with m_mStart rather than with a timestamp.
                    case (int)SpDriverReadCodeEnum.ReadDose1:
                    case (int)SpDriverReadCodeEnum.ReadDose2:
                    case (int)SpDriverReadCodeEnum.ReadDose3:
                    case (int)SpDriverReadCodeEnum.ReadDose4:
                        // Offsets 0 to 22 must be present: a byte, two timestamps, a 32-bit value
                        // and two singles.
                        if (Sp3DriverHelper.GetSize(Answer) < 23) return 51;
                        // Each row begins with m_mStart and the DopUkazatel cell. The trailing tab
                        // opens the next cell, which holds either the fixed no-data text or the
                        // fields below.
                        myTask.m_Answer = "\t" + myTask.m_mStart + "\u000c";
                        myTask.m_Answer += "\tDopUkazatel\u000c\t" ;
                        Correct = true;
                        // A slot whose bytes 2 to 22 are all zero is empty.
                        if ((Sp3DriverHelper.GetAt(Answer, 2) == 0) && (Sp3DriverHelper.GetAt(Answer, 3) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 4) == 0) && (Sp3DriverHelper.GetAt(Answer, 5) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 6) == 0) && (Sp3DriverHelper.GetAt(Answer, 7) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 8) == 0) && (Sp3DriverHelper.GetAt(Answer, 9) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 10) == 0) && (Sp3DriverHelper.GetAt(Answer, 11) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 12) == 0) && (Sp3DriverHelper.GetAt(Answer, 13) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 14) == 0) && (Sp3DriverHelper.GetAt(Answer, 15) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 16) == 0) && (Sp3DriverHelper.GetAt(Answer, 17) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 18) == 0) && (Sp3DriverHelper.GetAt(Answer, 19) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 20) == 0) && (Sp3DriverHelper.GetAt(Answer, 21) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 22) == 0)) Correct = false;
                        if (!Correct)
                        {
                            myTask.m_Answer += "Нет данных\u000c";
                            myTask.bClear = false;
                            break;
                        }
                        // The byte at offset 2 is emitted as a plain number.
                        sTemp = String.Format("\t{0}\u000c", (Sp3DriverHelper.GetAt(Answer, 2)));
                        myTask.m_Answer += sTemp;
                        // Start and end times are 4-byte second counts at offsets 3 to 6 and 7 to
                        // 10. A zero count adds an empty string instead of calling
                        // TranslateSecsToDate.
                        dwValue = Sp3DriverHelper.GetAt(Answer, 3);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 5);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 6);
                        if (dwValue == 0) sTemp = "";
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 0);
                        }
                        myTask.m_Answer += sTemp;                        
                        dwValue = Sp3DriverHelper.GetAt(Answer, 7);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 8);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 9);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 10);
                        if (dwValue == 0) sTemp = "";
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 0);
                        }
                        myTask.m_Answer += sTemp;
                        // The last three fields: an unsigned 32-bit value at 11 to 14, and singles
                        // at 15 to 18 and 19 to 22.
                        myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt32(Answer.Skip(11).Take(4).Reverse().ToArray(), 0)));
                        myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(15).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                        myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(19).Take(4).Reverse().ToArray(), 0).ToString("G7", CultureInfo.InvariantCulture) + "\u000c";
                        myTask.bClear = false;
                        break;
                    // The six Pog codes share one 14-byte layout and differ only in the header
                    // FillStruct gives them.
                    case (int)SpDriverReadCodeEnum.ReadPogJ1:
                    case (int)SpDriverReadCodeEnum.ReadPogC1:
                    case (int)SpDriverReadCodeEnum.ReadPogN1:
                    case (int)SpDriverReadCodeEnum.ReadPogA1:
                    case (int)SpDriverReadCodeEnum.ReadPogMtime1:
                    case (int)SpDriverReadCodeEnum.ReadPogS1:
                        if (Sp3DriverHelper.GetSize(Answer) < 14) return 51;
                        myTask.m_Answer = "\t" + myTask.m_mStart + "\u000c";
                        myTask.m_Answer += "\tDopUkazatel\u000c\t";
                        Correct = true;
                        // Only bytes 2 to 11 decide emptiness; the number at offsets 12 and 13 is
                        // not tested.
                        if ((Sp3DriverHelper.GetAt(Answer, 2) == 0) && (Sp3DriverHelper.GetAt(Answer, 3) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 4) == 0) && (Sp3DriverHelper.GetAt(Answer, 5) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 6) == 0) && (Sp3DriverHelper.GetAt(Answer, 7) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 8) == 0) && (Sp3DriverHelper.GetAt(Answer, 9) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 10) == 0) && (Sp3DriverHelper.GetAt(Answer, 11) == 0)) Correct = false;
                        if (!Correct)
                        {
                            myTask.m_Answer += "Нет данных\u000c";
                            myTask.bClear = false;
                            break;
                        }
                        // Two timestamps, at offsets 2 to 5 and 6 to 9, in header order. As for
                        // doses, a zero count adds nothing to the row.
                        dwValue = Sp3DriverHelper.GetAt(Answer, 2);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 3);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 5);
                        if (dwValue == 0) sTemp = "";
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 0);
                        }
                        myTask.m_Answer += sTemp;
                        dwValue = Sp3DriverHelper.GetAt(Answer, 6);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 7);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 8);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 9);
                        if (dwValue == 0) sTemp = "";
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 0);
                        }
                        myTask.m_Answer += sTemp;
                        sTemp = "\t";
                        // Only the low four bits of the 16-bit field at offsets 10 and 11 are
                        // kept: 0x0123 gives 3.
                        dwValue = (uint)((BitConverter.ToUInt16(Answer.Skip(10).Take(2).Reverse().ToArray(), 0)) & 0x0f);
                        myTask.m_Answer += sTemp + dwValue + "\u000c";
                        // The 16-bit number at offsets 12 and 13 is emitted whole.
                        myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(12).Take(2).Reverse().ToArray(), 0)));
                        myTask.bClear = false;
                        break;
                    case (int)SpDriverReadCodeEnum.ReadEventSyst:
                        // The length check requires 8 bytes, because the mode below reads a 16-bit
                        // value from bytes 6..7.
                        if (Sp3DriverHelper.GetSize(Answer) < 8) return 51;
                        // The row prefix and empty test follow the same pattern as the other
                        // indexed journals, here over bytes 2 to 6.
                        myTask.m_Answer = "\t" + myTask.m_mStart + "\u000c";
                        myTask.m_Answer += "\tDopUkazatel\u000c\t";
                        Correct = true;
                        if ((Sp3DriverHelper.GetAt(Answer, 2) == 0) && (Sp3DriverHelper.GetAt(Answer, 3) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 4) == 0) && (Sp3DriverHelper.GetAt(Answer, 5) == 0) &&
                            (Sp3DriverHelper.GetAt(Answer, 6) == 0)) Correct = false;
                        if (!Correct)
                        {
                            myTask.m_Answer += "Нет данных\u000c";
                            myTask.bClear = false;
                            break;
                        }
                        // The 4-byte timestamp at offsets 2 to 5, converted only when nonzero.
                        dwValue = Sp3DriverHelper.GetAt(Answer, 2);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 3);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        dwValue = (dwValue << 8) + Sp3DriverHelper.GetAt(Answer, 5);
                        if (dwValue == 0) sTemp = "";
                        else
                        {
                            dt1 = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            sTemp = (string)Sp3DriverHelper.FormatDateTime(dt1, true, 0);
                        }
                        myTask.m_Answer += sTemp;
                        // The mode is the 16-bit value at offsets 6 and 7, high byte first.
                        myTask.m_Answer += String.Format("\t{0}\u000c", (BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0)));
                        myTask.bClear = false;
                        break;
                    // Event texts need no length check beyond CheckAnswer's two bytes. The text
                    // starts at offset 2 and ends at the first zero byte or the end of the reply,
                    // so a 2-byte reply gives an empty text.
                    case (int)SpDriverReadCodeEnum.ReadEventMain:
                        n = Sp3DriverHelper.GetSize(Answer);
                        myTask.m_Answer = "\t" + myTask.m_mStart + "\u000c";
                        myTask.m_Answer += "\tDopUkazatel\u000c\t";
                        myTask.m_Answer += "\t" + StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0) + "\u000c";
                        myTask.bClear = false;
                        break; 
                    // A record format whose read code has no branch returns 14.
                    default:
                        return 14;
                }
                // Every record branch that does not return early ends here with 0.
                return 0;
            }
            // Non-record formats: UnpackFormat fills one slot and sets iDataType.
            Result = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                myTask, Answer, ref iFlagReadWrite);
	        // A 22, meaning a wrong count in a write echo, is reported like a device refusal: the
	        // fixed rejected text and 100.
	        if (Result == 22)
	        {
	            myTask.m_Answer = "\tДанные отвергнуты\u000c";
	            return 100; 
	        }
            if (Result != 0) return Result;
            // Unit ID 36 switches to SpecAlgoritm, which chooses the unit itself from the node
            // settings; any other ID is looked up in Units.
            if (myTask.m_UnitsID != 36)
            {
                // The first entry with a matching m_UnitsID supplies m_sUnitsSI; later duplicates
                // are ignored.
                for (n = 0; n < Sp3DriverHelper.GetSize(Units); n++)
                {
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, n).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units, n).m_sUnitsSI;
                        break;
                    }
                }
                // n equals the list size only when the loop ran to the end without a match, an
                // empty list included, and then 6 is returned.
                if (n==Sp3DriverHelper.GetSize(Units)) return 6;
                Result = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, 
                    ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (Result != 0) return Result;
            }
            else
            {
                Result = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, 
                    ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (Result != 0) return Result;
            }
            // A single-value answer is one cell holding the value and the unit, separated by a
            // tab.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\u000c";
            myTask.bClear = false; 
            return 0; 
        }

        /// <summary>
        /// Builds a write request for the task from the user's text NewValue. It first converts the
        /// value: for the listed parameters from the task's measure unit into the device unit, and
        /// for TimeNormcode from a date into seconds. The format then decides the frame, and for
        /// 0x10 frames the sent value is kept in m_Answer for UnpackFormat to parse back once the
        /// write is echoed. Returns 0, 13 when a value cannot be parsed or a measure unit is
        /// missing, and 38 for formats that cannot be written.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Commas become dots before parsing, so 1,5 and 1.5 give the same value.
            NewValue = NewValue.Replace(",", ".");
            byte bt;
            UInt16 wValue;
            UInt32 V;
            float fl;
            double dl;
            DateTime dt;

            // The conversion step depends on m_ParPar. Its result replaces NewValue as text and is
            // parsed again in the format step.
            switch (myTask.m_ParPar)
            {
                case (int)GallezaDeviceParametersEnum.PPG_2:
                case (int)GallezaDeviceParametersEnum.PPG_4:
                case (int)GallezaDeviceParametersEnum.PPG_6:
                case (int)GallezaDeviceParametersEnum.PPG_8:
                case (int)GallezaDeviceParametersEnum.PPG_3:
                case (int)GallezaDeviceParametersEnum.PPG_5:
                case (int)GallezaDeviceParametersEnum.PPG_7:
                case (int)GallezaDeviceParametersEnum.PPG_9:
                case (int)GallezaDeviceParametersEnum.Totalizer1V1:
                case (int)GallezaDeviceParametersEnum.TotalizerPos:
                case (int)GallezaDeviceParametersEnum.TotalizerNeg:
                case (int)GallezaDeviceParametersEnum.NonSignificantTotalizer:
                    // Totals need both a parsable number and a MeasureUnit on the equipment task.
                    // The value is converted from that unit to OurPpgLOld, narrowed to float and
                    // formatted back into text.
                    if (!Sp3DriverHelper.Scanf(NewValue, out dl) || (null == parameters.EquipTask.MeasureUnit))
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dl, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.OurPpgLOld));
                    break;
                case (int)GallezaDeviceParametersEnum.PPG_32:
                case (int)GallezaDeviceParametersEnum.PPG_34:
                case (int)GallezaDeviceParametersEnum.PPG_36:
                case (int)GallezaDeviceParametersEnum.PPG_38:
                case (int)GallezaDeviceParametersEnum.PPG_33:
                case (int)GallezaDeviceParametersEnum.PPG_35:
                case (int)GallezaDeviceParametersEnum.PPG_37:
                case (int)GallezaDeviceParametersEnum.PPG_39:
                case (int)GallezaDeviceParametersEnum.PPG_40:
                case (int)GallezaDeviceParametersEnum.PPG_41:
                case (int)GallezaDeviceParametersEnum.PPG_42:
                case (int)GallezaDeviceParametersEnum.PPG_43:
                    // Same conversion as the first group, for the parameters that SpecAlgoritm
                    // formats from dValue.
                    if (!Sp3DriverHelper.Scanf(NewValue, out dl) || (null == parameters.EquipTask.MeasureUnit))
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dl, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.OurPpgLOld));
                    break;
                case (int)GallezaDeviceParametersEnum.PPG_20:
                case (int)GallezaDeviceParametersEnum.PPG_22:
                case (int)GallezaDeviceParametersEnum.PPG_24:
                case (int)GallezaDeviceParametersEnum.PPG_26:
                case (int)GallezaDeviceParametersEnum.PPG_28:
                case (int)GallezaDeviceParametersEnum.PPG_44:
                case (int)GallezaDeviceParametersEnum.PPG_46:
                case (int)GallezaDeviceParametersEnum.PPG_48:
                    // Flow rates convert to OurPpgSOld instead of OurPpgLOld.
                    if (!Sp3DriverHelper.Scanf(NewValue, out dl) || (null == parameters.EquipTask.MeasureUnit))
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dl, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.OurPpgSOld));
                    break;
                default:
                    // Other parameters pass through unchanged, except that a TimeNormcode date is
                    // parsed and replaced by the seconds count from DateToSecs; the Time frame
                    // below writes that count as four bytes.
                    if (myTask.m_AlgorithmCode == (int)ClientTaskAlgorithmCodeEnum.TimeNormcode)
                    {
                        if (!Sp3DriverHelper.Scanf(NewValue, out dt)) return 13;
                        V = Sp3DriverHelper.DateToSecs(dt);
                        NewValue = V.ToString();
                    }
                    break;
            }
            switch (myTask.m_Format)
            {
                // A 0x10 frame: function byte, the code high byte first, a count of 2 as 00 02, a
                // byte count of 4, then the value high byte first. Time uses m_ReadCode, the code
                // UnpackFormat expects in its echo.
                case (int)SpDriverFormatEnum.Time:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out V)) return 13;
                    // A V of 0x01020304 is sent as 01 02 03 04.
                    Request.Add((byte)(V >> 24));
                    Request.Add((byte)(V >> 16));
                    Request.Add((byte)(V >> 8));
                    Request.Add((byte)V);
                    // Kept so UnpackFormat can report the written value from m_Answer when the
                    // device echoes the write.
                    myTask.m_Answer = V.ToString();
                    break;
                // The same frame as Time, but addressed with m_WriteCode.
                case (int)SpDriverFormatEnum.UserIndex:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)myTask.m_WriteCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out V)) return 13;
                    Request.Add((byte)(V >> 24));
                    Request.Add((byte)(V >> 16));
                    Request.Add((byte)(V >> 8));
                    Request.Add((byte)V);
                    myTask.m_Answer = V.ToString();
                    break;
                // Float uses the 0x10 frame with m_ReadCode and sends the IEEE single high byte
                // first.
                case (int)SpDriverFormatEnum.Float:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out fl)) return 13;
                    // GetBytes gives host byte order, and Reverse makes it big-endian on a
                    // little-endian host, so 1.0 goes out as 3F 80 00 00.
                    Request.AddRange(BitConverter.GetBytes(fl).Reverse().ToArray());
                    // Formatted back into m_Answer for the same parse at echo time as the integer
                    // formats.
                    myTask.m_Answer = Sp3DriverHelper.Format(fl);
                    break;
                // Total is the Float frame addressed with m_WriteCode.
                case (int)SpDriverFormatEnum.Total:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)myTask.m_WriteCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out fl)) return 13;
                    Request.AddRange(BitConverter.GetBytes(fl).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(fl);
                    break;
                // A 0x06 frame carries the code and one two-byte value directly, with no counts.
                // Boolean sends 00 and the low byte of the parsed number, so both 1 and 257 go out
                // as 00 01.
                case (int)SpDriverFormatEnum.Boolean:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out V)) return 13;
                    bt = (byte)(V);
                    Request.Add(0x00);
                    Request.Add(bt);
                    break;
                // S3 sends the low 16 bits of the number, high byte first: 70000 becomes 4464 and
                // is sent as 11 70.
                case (int)SpDriverFormatEnum.S3:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out V)) return 13;
                    wValue = (UInt16)(V);
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;
                // RealTime uses the same two-byte frame as S3 but with m_WriteCode, the code
                // UnpackFormat checks in the echo.
                case (int)SpDriverFormatEnum.RealTime:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)myTask.m_WriteCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out V)) return 13;
                    wValue = (UInt16)(V);
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;
                // Read-only formats, and any format not listed, return 38 before anything is added
                // to Request.
                case (int)SpDriverFormatEnum.Integer32:
                case (int)SpDriverFormatEnum.Temperature:
                case (int)SpDriverFormatEnum.Byte:
                case (int)SpDriverFormatEnum.NSC:
                case (int)SpDriverFormatEnum.Integer16:
                case (int)SpDriverFormatEnum.NSA:
                case (int)SpDriverFormatEnum.Str:
                case (int)SpDriverFormatEnum.Event:
                case (int)SpDriverFormatEnum.RecordsSys:
                case (int)SpDriverFormatEnum.RecordsJourNSC:
                case (int)SpDriverFormatEnum.JournalValues:
                case (int)SpDriverFormatEnum.JournalEvents:
                case (int)SpDriverFormatEnum.SysPar:
                default:
                    return 38; 
            }
            return 0;
        }

        /// <summary>
        /// Builds the read request for the task's format. Most frames are a function byte,
        /// m_ReadCode high byte first and a two-byte count. Each counted unit pairs with two data
        /// bytes in the reply sizes UnpackFormat checks: a count of 1 needs a 4-byte reply, 2 needs
        /// 6 bytes, 4 needs 10 bytes. Record formats build either the one-byte header request or a
        /// 0x41 record request. Returns 0, 2 for an unknown format, 39 when m_mLen is -1, and 40
        /// for a task year before 1970.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                // Function 0x03 with a count of 2, answered with four data bytes.
                case (int)SpDriverFormatEnum.Time:
                case (int)SpDriverFormatEnum.Float:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                // Function 0x04 with a count of 2.
                case (int)SpDriverFormatEnum.Integer32:
                case (int)SpDriverFormatEnum.Temperature:
                case (int)SpDriverFormatEnum.UserIndex:
                case (int)SpDriverFormatEnum.RealTime:
                case (int)SpDriverFormatEnum.Total:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                // Function 0x03 with a count of 1, answered with two data bytes.
                case (int)SpDriverFormatEnum.Boolean:
                case (int)SpDriverFormatEnum.NSJ:
                case (int)SpDriverFormatEnum.S3:
                case (int)SpDriverFormatEnum.NSN:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                // Function 0x04 with a count of 1.
                case (int)SpDriverFormatEnum.Byte:
                case (int)SpDriverFormatEnum.NSC:
                case (int)SpDriverFormatEnum.Integer16:
                case (int)SpDriverFormatEnum.NSA:
                case (int)SpDriverFormatEnum.Integer64:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                // String reads are the single byte 0x11, with no code or count.
                case (int)SpDriverFormatEnum.Str:
                    Request.Add(0x11);
                    break;
                // Event reads use 0x03 with a count of 6.
                case (int)SpDriverFormatEnum.Event:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x06);
                    break;
                case (int)SpDriverFormatEnum.RecordsSys:
                    // An m_mLen of -1 is refused with 39 before anything is added to Request.
                    if (myTask.m_mLen == -1)
                        return 39; 
                    // m_mLen and m_mStart both 0 request the header; UnpackAnswer answers it with
                    // FillStruct instead of parsing the reply.
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) Request.Add(0x11);
                    else
                    {
                        // Otherwise a 0x41 frame: the code high byte first, 00 01, 01, then the
                        // task time as second, minute, hour, day, month and a two-digit year.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x01);
                        Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                        int n = Sp3DriverHelper.GetYear(myTask.taskTime);
                        // Years 1970 to 1999 are sent as the year minus 1900, later years as the
                        // year minus 2000: 1985 goes as 85, 2024 as 24.
                        if ((n >= 1970) && (n <= 1999)) Request.Add((byte)(n - 1900));
                        if (n > 1999) Request.Add((byte)(n - 2000));
                        // A year before 1970 returns 40 after the five other time bytes are
                        // already in Request.
                        if (n < 1970) return 40;
                    }
                    break;
                // Journal record requests address a record by the index in m_mStart instead of by
                // time.
                case (int)SpDriverFormatEnum.RecordsJourNSC:
                    if (myTask.m_mLen == -1)
                        return 39; 
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) Request.Add(0x11);
                    else
                    {
                        // A 0x41 frame: the code, 00 01, 00, then m_mStart high byte first, so 300
                        // goes as 01 2C.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x00);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)myTask.m_mStart);
                    }
                    break;
                // Journal values use 0x03 with a count of 4.
                case (int)SpDriverFormatEnum.JournalValues:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;
                // Journal events use function 0x01 with a count of 1.
                case (int)SpDriverFormatEnum.JournalEvents:
                    Request.Add(0x01);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                // Float32 asks for a count of 4 with 0x04, giving the 8 data bytes that
                // UnpackFormat adds together as an integer and a single.
                case (int)SpDriverFormatEnum.Float32:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;
                // Formats not listed, SysPar included, return 2 with nothing added.
                default:
                    return 2; 
            }
            return 0;
        }
    }
}
