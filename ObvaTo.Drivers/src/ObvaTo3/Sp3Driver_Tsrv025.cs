/*
 * Builds request frames for one device type, checks and decodes its replies, and leaves each
 * result as tab/form-feed separated text in the task's m_Answer. A caller first fills a request
 * with FillRequestRead or FillRequestWrite and then passes the reply to UnpackAnswer with the same
 * ClientTask. ClientTask carries all state between these calls: m_Answer holds a column header,
 * the text of a written value or the final row; m_mLen and m_mStart steer the archive walk; iStage
 * and bClear chain several requests for one task. Plain register values go through CheckAnswer,
 * UnpackFormat and then Algoritm or SpecAlgoritm. Archive records are cut into columns using the
 * arcStructure tables, and format 18 collects stage replies in a buffer kept on the task's
 * pAddStruct.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the three Sp3Driver entry points and keeps every decoding helper private. The only
    /// instance field is arcStructure, and no method here assigns to it, so all per-request state
    /// lives on the ClientTask and its pAddStruct rather than on the driver object.
    /// </summary>
    class Sp3Driver_Tsrv025 : Sp3Driver
    {
        #region Algoritm

        /// <summary>
        /// Checks the first byte of a reply against the function code expected for the format and
        /// direction. It returns 0 on a match and 50 or 60 when the device sent the error form
        /// (expected code with 0x80 set); error codes 2 and 3 give 60. It returns 52 for any other
        /// first byte, 51 for a reply under 2 bytes, and 2 for an unknown format.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // The size test comes first so that the later reads of bytes 0 and 1 stay in range. A
            // one-byte reply can hold neither a function code nor an error code, so it is refused
            // before any format is looked at.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
            {
                return 51;
            }

            byte chFirst;
            // iFlag 0 means a read and any other value means a write. For example, format 3
            // expects function 3 when reading and 16 when writing. Formats 2, 4, 6, 8, 10, 12, 41
            // and 42 expect 4 whatever iFlag says, because only read requests are built for them
            // as register reads.
            switch (iFormat)
            {
                case 1:
                case 3:
                    if (iFlag == 0)
                    {
                        chFirst = 3;
                    }
                    else
                    {
                        chFirst = 16;
                    }
                    break;

                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 41:
                case 42:
                    chFirst = 4;
                    break;

                // Format 32 reads with function 4 and writes with 16. Formats 1 and 3 write with
                // the same function but read with 3.
                case 32:
                    if (iFlag == 0)
                    {
                        chFirst = 4;
                    }
                    else
                    {
                        chFirst = 16;
                    }
                    break;

                // Formats 5, 7, 9 and 11 write a single register, so their write reply carries
                // function 6 rather than the multi-register 16 used by formats 1, 3 and 17.
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0)
                    {
                        chFirst = 3;
                    }
                    else
                    {
                        chFirst = 6;
                    }
                    break;

                // Format 13 is the version request built as the single byte 17. It expects 17 back
                // in either direction.
                case 13:
                    chFirst = 17;
                    break;

                case 15:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                    // The archive formats start with a version request (17) when m_mLen and
                    // m_mStart are both zero, and use function 65 afterwards, so the expected
                    // first byte follows the same switch.
                    if ((m_mLen == 0) && (m_mStart == 0))
                    {
                        chFirst = 17;
                    }
                    else
                    {
                        chFirst = 65;
                    }
                    break;

                // Format 17 reads its four registers with function 4, matching the double request
                // built in FillRequestRead. Its write form expects 16.
                case 17:
                    if (iFlag == 0)
                    {
                        chFirst = 4;
                    }
                    else
                    {
                        chFirst = 16;
                    }
                    break;

                // Format 21 reads with function 3. The register count for this format comes from
                // m_WriteCode.
                case 21:
                    if (iFlag == 0)
                    {
                        chFirst = 3;
                    }
                    else
                    {
                        chFirst = 16;
                    }
                    break;

                default:
                    return 2;
            }

            // Only an exact match with the expected code counts as success. The byte count and the
            // payload length beyond the two-byte minimum are not checked here; UnpackFormat checks
            // them for each format.
            if (Sp3DriverHelper.GetAt(Answer, 0) == chFirst)
            {
                return 0;
            }

            // The device marks an error by setting the high bit of the function code and placing
            // the error code in the second byte.
            if (Sp3DriverHelper.GetAt(Answer, 0) == (chFirst | 0x80))
            {
                // chFirst is reused to hold the device's error code. For example, an expected 3
                // answered by 0x83 0x02 gives 60, while 0x83 0x01 gives 50. UnpackAnswer turns
                // both into a "not supported" or "rejected" text.
                chFirst = Sp3DriverHelper.GetAt(Answer, 1);
                if ((chFirst == 2) || (chFirst == 3))
                {
                    return 60;
                }
                return 50;
            }

            // Any other first byte gives 52, including a reply meant for a different function.
            // UnpackAnswer returns this code unchanged, without touching m_Answer.
            return 52;
        }

        /// <summary>
        /// Builds the tab/form-feed column header for an archive format, with one "\t" + name +
        /// "\f" per column. The loop stops at the table end or at an empty name.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            int idx;
            // The table index chosen here must match the one UnpackAnswer uses when it decodes
            // rows. Formats 15, 22, 23 and 27 map to tables 1, 2, 3 and 4 on both sides, so each
            // header column lines up with one value column.
            switch (myTask.m_Format)
            {
                case 18:
                    // Format 18 uses the flat table 0 for the daily archive (1501) and table 5 for
                    // the other archives.
                    if (myTask.m_ParPar == 1501)
                    {
                        idx = 0;
                    }
                    else
                    {
                        // Table 5 has the same entries as table 0 up to the ДатаВремя3 row and
                        // stops there. Table 0 is walked in three slices for a non-daily format 18
                        // archive, and that walk also stops at ДатаВремя3, so the header and the
                        // rows have the same columns.
                        idx = 5;
                    }
                    break;

                case 15: idx = 1; break;
                case 22: idx = 2; break;
                case 23: idx = 3; break;
                case 27: idx = 4; break;
                case 24:
                    // Formats 24, 25 and 26 read single event records by record number. They get a
                    // fixed two-column header written directly instead of a table lookup, and the
                    // method returns before the generic loop.
                    myTask.m_Answer = "\tДатаВремя1\f\tОписание\f";
                    return;

                case 25:
                    myTask.m_Answer = "\tДатаВремя2\f\tОписание\f";
                    return;

                case 26:
                    myTask.m_Answer = "\tДатаВремя3\f\tКонтрольнаяСумма\f";
                    return;

                // Any other format, including 16, leaves m_Answer exactly as it was.
                default:
                    return;
            }

            // m_Answer is reset so the header is built from scratch. For example, table 4 yields
            // "\tWраб\f\tWGmin\f" and so on, ending with "\tWут\f".
            myTask.m_Answer = "";
            // None of the entries in arcStructure has an empty name, so for these tables the loop
            // always runs to the table length.
            for (int i = 0; ((i < arcStructure[idx].Length) && (arcStructure[idx][i].ParamName != "")); i++)
            {
                string ParamName = arcStructure[idx][i].ParamName;
                myTask.m_Answer += "\t";
                myTask.m_Answer += ParamName;
                myTask.m_Answer += "\f";
            }
        }

        /// <summary>
        /// Decodes the reply payload for m_Format into one typed out-value and sets iDataType.
        /// Returns 51 for a short reply, 53 for an echoed address that does not match, 54 for a
        /// wrong byte count, 22 for a rejected write, 23 when the stored written text cannot be
        /// parsed, and 2 for an unknown format.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            // Each case checks the reply length before indexing into it, so a short reply gives 51
            // instead of reading past the end. Read replies carry the payload from index 2, after
            // the function code and the byte count. Write replies echo the register address from
            // index 1, right after the function code.
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        // Six bytes are the function code, the byte count and two registers. For
                        // example, the payload 00 00 01 F4 gives 500.
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                        {
                            return 51;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Register data starts after the function and byte-count bytes and is
                        // big-endian, so the 4 bytes are reversed before BitConverter reads them.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // Five bytes cover the function code, the two-byte echoed address and the
                        // two-byte echoed register count.
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        // A write reply echoes the register address in bytes 1..2 and the register
                        // count in bytes 3..4; the value reported back is the text stored in
                        // m_Answer when the request was built, not bytes from the reply.
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        if (Code != myTask.m_ReadCode)
                        {
                            return 53;
                        }
                        Code = Sp3DriverHelper.GetAt(Answer, 3);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 4);
                        // A four-byte value spans two registers. Any other echoed count returns
                        // 22, which UnpackAnswer reports as "Данные отвергнуты" with code 100.
                        if (Code != 2)
                        {
                            return 22;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The value reported is not taken from the reply. It is the decimal text
                        // FillRequestWrite stored in m_Answer, parsed back; a write of 500 stored
                        // "500", so dwValue becomes 500.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                        {
                            return 23;
                        }
                    }
                    break;

                // Format 2 has the same payload layout as format 1. Only the request function
                // differs: FillRequestRead uses 4 for format 2 and 3 for format 1.
                case 2:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                        {
                            return 51;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        if (Code != myTask.m_ReadCode)
                        {
                            return 53;
                        }
                        Code = Sp3DriverHelper.GetAt(Answer, 3);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 4);
                        if (Code != 2)
                        {
                            return 22;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                        {
                            return 23;
                        }
                    }
                    break;

                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                        {
                            return 51;
                        }
                        // For example, the payload 41 20 00 00 is reversed to 00 00 20 41, which
                        // BitConverter reads as 10.0f.
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        // During a counter reset (1016 to 1024), stage 0 writes to m_WriteCode and
                        // stage 1 to m_ReadCode; other writes go to m_ReadCode. The echoed address
                        // is checked against the address actually written at that stage.
                        if (myTask.iStage != 0 || myTask.m_ParPar < 1016 || myTask.m_ParPar > 1024)
                        {
                            if (Code != myTask.m_ReadCode)
                            {
                                return 53;
                            }
                        }
                        else
                        {
                            if (Code != myTask.m_WriteCode)
                            {
                                return 53;
                            }
                        }
                        Code = Sp3DriverHelper.GetAt(Answer, 3);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 4);
                        if (Code != 2)
                        {
                            return 22;
                        }
                        // At stage 0 of a counter reset, the text parsed here is the formatted 0.0
                        // that FillRequestWrite stored when it built the zeroing request.
                        // UnpackAnswer then moves the task to stage 1 instead of formatting this
                        // value.
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                        {
                            return 23;
                        }
                    }
                    break;

                // Format 4 ignores iFlagReadWrite and always decodes a read reply. Its layout is
                // the same as a format 3 read: a big-endian float at bytes 2..5.
                case 4:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                        {
                            return 51;
                        }
                        // The byte count at index 1 must be 2, which is one register. A reply
                        // sized for any other register count gives 54 even when it is long enough.
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        {
                            return 54;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // For a single-byte register the low byte of the 16-bit word is at index
                        // 3; index 2 holds the high byte and is ignored.
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        // Unlike formats 1 to 3, a single-register write echo has no
                        // register-count field to check, so only the address is compared before
                        // the value is taken.
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        if (Code != myTask.m_ReadCode)
                        {
                            return 53;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // A single-register write reply echoes the address and then the written
                        // word; index 4 is its low byte.
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;

                // Format 6 is the read-only counterpart of format 5, requested with function 4. It
                // uses the same one-register byte-count check and the same low-byte rule.
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                    {
                        return 51;
                    }
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                    {
                        return 54;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;

                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                        {
                            return 51;
                        }
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        {
                            return 54;
                        }
                        // Bytes 2 and 3 are one register, high byte first. For example, 04 E2
                        // gives 1250.
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        if (Code != myTask.m_ReadCode)
                        {
                            return 53;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The write echo keeps the value at bytes 3..4, one byte later than a read
                        // reply, where bytes 2..3 follow the byte count.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;

                // Format 10 is the read-only counterpart of format 9, requested with function 4
                // and decoded the same way as a format 9 read.
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                    {
                        return 51;
                    }
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                    {
                        return 54;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;

                case 13:
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                    {
                        return 51;
                    }
                    // The version text starts at index 2 and runs to the first zero byte, or to
                    // the end of the reply if there is none. It is decoded with code page 1251.
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    strValue = Sp3DriverHelper.NormalizeGallezaVersion(strValue);
                    break;

                case 17:
                    if (iFlagReadWrite == 0)
                    {
                        // Ten bytes are the function code, the byte count and four registers: a
                        // big-endian int32 at bytes 2..5 and a big-endian float at bytes 6..9.
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                        {
                            return 51;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;

                        int w_i = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        float w_f = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);

                        // The double register pair holds an integer part followed by a float
                        // fraction, and the two are summed. For example, 1234 and 0.5 give 1234.5.
                        dValue = (double)w_i + w_f;
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return 51;
                        }
                        uint Code = Sp3DriverHelper.GetAt(Answer, 1);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 2);
                        if (Code != myTask.m_ReadCode)
                        {
                            return 53;
                        }
                        Code = Sp3DriverHelper.GetAt(Answer, 3);
                        Code <<= 8; Code |= Sp3DriverHelper.GetAt(Answer, 4);
                        // A double write covers four registers, so the echoed count must be 4
                        // rather than the 2 checked by the float and dword formats.
                        if (Code != 4)
                        {
                            return 22;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                        {
                            return 23;
                        }
                    }
                    break;

                case 21:
                    // Eighteen bytes are the two header bytes plus eight registers. For example,
                    // registers 0x0005 and 0x010A at the start give text beginning "5,10", because
                    // only the low byte of each register is kept.
                    if (Sp3DriverHelper.GetSize(Answer) < 18)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = "";
                    for (int i = 0; i < 8; i++)
                    {
                        // Only the low byte of each of eight 16-bit registers is used, and the
                        // values are joined with commas.
                        strValue += Sp3DriverHelper.GetAt(Answer, 2 + i * 2 + 1).ToString();
                        strValue += i < 7 ? "," : "";
                    }
                    break;

                case 41:
                    // Fourteen bytes are the header plus three 32-bit registers, the six registers
                    // FillRequestRead asks for. Register bytes 00 00 12 34 print as "3412", so the
                    // result is always 12 hex digits.
                    if (Sp3DriverHelper.GetSize(Answer) < 14)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = "";
                    for (int n = 0; n < 3; n++)
                    {
                        // For each 32-bit register the low half-word is taken, with byte 3 printed
                        // before byte 2.
                        strValue += Sp3DriverHelper.GetAt(Answer, 2 + n * 4 + 3).ToString("X2");
                        strValue += Sp3DriverHelper.GetAt(Answer, 2 + n * 4 + 2).ToString("X2");
                    }
                    break;

                case 42:
                    // Ten bytes are the header plus two 32-bit registers. For example, 12 34 56 78
                    // followed by 00 00 9A BC gives "78563412BC9A".
                    if (Sp3DriverHelper.GetSize(Answer) < 10)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = "";
                    for (int n = 0; n < 2; n++)
                    {
                        // The first register gives all four bytes in reverse order and the second
                        // gives only its two low bytes, so the output is 12 hex digits.
                        for (int m = 3; m >= (n == 0 ? 0 : 2); m--)
                        {
                            strValue += Sp3DriverHelper.GetAt(Answer, 2 + n * 4 + m).ToString("X2");
                        }
                    }
                    break;

                // Formats with no case here, such as 7, 8, 11, 12 and 14, return 2. UnpackAnswer
                // passes 2 back to its caller without setting m_Answer.
                default:
                    return 2;
            }

            return 0;
        }
        /// <summary>
        /// Formats the decoded value as text by m_AlgorithmCode, or by iDataType when no algorithm
        /// applies. Returns 9 for an unsupported type.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            // The algorithm code takes priority over the decoded type. Codes 5, 11 and 13 always
            // use dwValue, and codes 12 and 40 always use wValue, whatever iDataType UnpackFormat
            // set.
            switch (myTask.m_AlgorithmCode)
            {
                case 5: // формат даты
                    // Codes 5 and 13 differ only in the last argument passed to FormatDateTime: 0
                    // for code 5 and 2 for code 13.
                    DateTime d = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(d, false, 0);
                    break;

                case 11:
                    double param2 = dwValue;
                    // Divides the raw count by 3600, so a count in seconds becomes hours. For
                    // example, 7200 gives "2.00".
                    param2 /= 3600.0;
                    Value = param2.ToString("f2", CultureInfo.InvariantCulture);
                    break;

                case 12: // тип ошибки
                    // wValue is at most 16 bits but is printed with eight hex digits, so the top
                    // four digits are always zero. For example, 0x1A gives "0000001A".
                    Value = wValue.ToString("X8", CultureInfo.InvariantCulture);
                    break;

                case 13: // формат даты
                    d = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(d, false, 2);
                    break;

                case 40:
                    // The word is in hundredths. For example, 2345 gives "23.45".
                    Value = (wValue / 100f).ToString("f2", CultureInfo.InvariantCulture);
                    break;

                default:
                    // Without a matching algorithm code, the value is printed according to its
                    // type. Floats and doubles use G7 in the invariant culture, so the decimal
                    // separator is always a point; integer types are printed in plain decimal; a
                    // string is passed through.
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;

                        case Sp3DriverDataTypeEnum.t2_FLOAT:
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
                            // G7 keeps seven significant digits, so a format 17 double such as
                            // 1234567.25 prints as "1234567".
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
        /// Converts a value from the device unit to the unit chosen for the node. It returns 12 for
        /// an unknown unit choice and 11 for a parameter it does not handle.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            // Only m_ParPar 1002 and 1004 to 1008 are handled. Each case first gets the value into
            // one field (dValue, or flValue for pressure), then scales it by the node's unit
            // choice and formats it with a fixed number of decimals. The device value is taken to
            // be in the first unit of each list.
            int parPar = myTask.m_ParPar;
            switch (parPar)
            {
                case 1002: // Тепло
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        // Floats are sent through a pack and unpack step before being widened to
                        // double, which applies whatever rounding that step does rather than a
                        // plain cast.
                        dValue = (double)ObvaTo.Data.MeasureValue.Unpack(
                            ObvaTo.Data.MeasureValue.Pack(flValue),
                            ObvaTo.Data.DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    // m_iUnits1 selects the heat unit. Choice 1 keeps the device value as it is,
                    // with three decimals.
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                            Unit = "Гкал";
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "ГДж";
                            // 1 Gcal = 4.1868 GJ. For example, 2.000 Gcal gives 8.374 GJ.
                            dValue *= 4.1868;
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 3:
                            // For example, 2.000 Gcal gives 2.326 MWh.
                            Unit = "МВт*ч";
                            // 1 Gcal = 1.163 MWh.
                            dValue *= 1.163;
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                case 1004: // Объемный расход
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        dValue = (double)ObvaTo.Data.MeasureValue.Unpack(
                            ObvaTo.Data.MeasureValue.Pack(flValue),
                            ObvaTo.Data.DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    // m_iUnits6 selects the volume-flow unit, and both choices keep four decimals.
                    switch (myUzel.m_iUnits6)
                    {
                        case 1:
                            Unit = "м3/ч";
                            Value = dValue.ToString("f4", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "л/мин";
                            // 1 m3/h = 1000 l / 60 min = 16.667 l/min.
                            dValue *= 16.666667;
                            Value = dValue.ToString("f4", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                case 1005: // Массовый расход
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        dValue = (double)ObvaTo.Data.MeasureValue.Unpack(
                            ObvaTo.Data.MeasureValue.Pack(flValue),
                            ObvaTo.Data.DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    // m_iUnits5 selects the mass-flow unit. For example, 2.5 t/h is shown as
                    // 2500.0000 kg/h.
                    switch (myUzel.m_iUnits5)
                    {
                        case 1:
                            Unit = "т/ч";
                            Value = dValue.ToString("f4", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "кг/ч";
                            dValue *= 1000;
                            Value = dValue.ToString("f4", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                case 1006: // Объем
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        dValue = (double)ObvaTo.Data.MeasureValue.Unpack(
                            ObvaTo.Data.MeasureValue.Pack(flValue),
                            ObvaTo.Data.DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    // m_iUnits3 selects the volume unit. For example, 12.345 m3 becomes 12345.000
                    // l.
                    switch (myUzel.m_iUnits3)
                    {
                        case 1:
                            Unit = "м3";
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "л";
                            dValue *= 1000;
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                case 1007: // Давление
                    if (myTask.m_Format == 9)
                    {
                        // Format 9 carries pressure as a word in thousandths of an MPa. For
                        // example, 1250 gives 1.250 MPa, or 12.746 kgf/cm2 after ×10.197.
                        flValue = (float)wValue / 1000;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    }
                    // Pressure works on flValue, not dValue. A format 9 word was converted just
                    // above; for any other format, the float UnpackFormat left in flValue is used
                    // as is.
                    switch (myUzel.m_iUnits4)
                    {
                        case 1:
                            Unit = "МПа";
                            Value = flValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "кгс/см2";
                            flValue *= 10.197f;
                            Value = flValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 3:
                            Unit = "бар";
                            // 1 MPa is 10 bar, so 1.250 MPa is shown as 12.500 bar.
                            flValue *= 10.0f;
                            Value = flValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                case 1008: // Масса
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        dValue = (double)ObvaTo.Data.MeasureValue.Unpack(
                            ObvaTo.Data.MeasureValue.Pack(flValue),
                            ObvaTo.Data.DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    // m_iUnits2 selects the mass unit. For example, 3.5 t becomes 3500.000 kg.
                    switch (myUzel.m_iUnits2)
                    {
                        case 1:
                            Unit = "т";
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "кг";
                            dValue *= 1000;
                            Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 12;
                    }
                    break;

                // Any other m_ParPar gives 11. UnpackAnswer calls this method only when m_UnitsID
                // is 36, so a task with that units ID must use one of the parameters above.
                default:
                    return 11;
            }

            return 0;
        }

        /// <summary>
        /// Builds a "no data" archive row stamped at the end of the requested period: hh:59:59 for
        /// the hourly archive (1500), and 23:59:59 of the same day for any other value.
        /// </summary>
        private string GetWrongDate(DateTime myDate, int iParNumber)
        {
            // For example, a task time of 10:17 on the hourly archive produces 10:59:59. For any
            // other archive number, the same task time produces 23:59:59 of that day.
            string strDate;
            if (iParNumber == 1500)
            {
                strDate = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), Sp3DriverHelper.GetHour(myDate), 59, 59), true, 1);
            }
            else
            {
                strDate = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), 23, 59, 59), true, 1);
            }
            // The row has the same leading columns as a decoded archive row: the date, then the
            // DopUkazatel column. A single text column follows in place of the values.
            strDate += "\tDopUkazatel\f";
            strDate += "\tНет данных\f";
            return strDate;
        }

        /// <summary>
        /// Reads the record timestamp at offset 3 of the buffered reply and decides in bRes whether
        /// it belongs to the requested period. The timestamp is accepted if it is exact, or if it
        /// lies in the requested hour, day or month (for 1500, 1501 and 1502) widened by 3 minutes
        /// on the side where it falls.
        /// </summary>
        private string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            string strDate;
            // pByte holds a one-byte marker ahead of the reply, so offset 3 is reply byte 2, just
            // after the function code and the byte count. The four timestamp bytes are big-endian,
            // so they are reversed before BitConverter reads them.
            uint dw = BitConverter.ToUInt32(pByte.Skip(3).Take(4).Reverse().ToArray(), 0);
            DateTime dTime = Sp3DriverHelper.TranslateSecsToDate(dw);
            DateTime dTask = myTask.taskTime;
            TimeSpan myTS;

            bRes = true;
            // An exact match always passes. The windows below only widen what counts as the
            // requested period, and only for m_ParPar 1500, 1501 and 1502.
            if (!(dTask == dTime))
            {
                bRes = false;
                if (myTask.m_ParPar == 1500)
                {
                    myTS = (new TimeSpan(0, 0, 3, 0));
                    if (dTask < dTime)
                    {
                        // When the device time is later, the limit is the end of the period plus 3
                        // minutes. For example, a 10:00 task accepts up to 11:02:59.
                        dTask = new DateTime(Sp3DriverHelper.GetYear(dTask), Sp3DriverHelper.GetMonth(dTask), Sp3DriverHelper.GetDay(dTask), Sp3DriverHelper.GetHour(dTask), 59, 59);
                        dTask = dTask + (myTS);
                        if (dTask >= dTime)
                        {
                            bRes = true;
                        }
                    }
                    else
                    {
                        // When the device time is earlier than the task time, the limit is the
                        // start of the hour minus 3 minutes. For example, a 10:00 task accepts
                        // device times from 09:57:00 onward.
                        dTask = new DateTime(Sp3DriverHelper.GetYear(dTask), Sp3DriverHelper.GetMonth(dTask), Sp3DriverHelper.GetDay(dTask), Sp3DriverHelper.GetHour(dTask), 0, 0);
                        dTask = dTask - (myTS);
                        if (dTask <= dTime)
                        {
                            bRes = true;
                        }
                    }
                }
                else if (myTask.m_ParPar == 1501)
                {
                    myTS = (new TimeSpan(0, 0, 3, 0));
                    if (dTask < dTime)
                    {
                        // For example, a daily task at 00:00 accepts later device times up to
                        // 00:02:59 of the next day.
                        dTask = new DateTime(Sp3DriverHelper.GetYear(dTask), Sp3DriverHelper.GetMonth(dTask), Sp3DriverHelper.GetDay(dTask), 23, 59, 59);
                        dTask = dTask + myTS;
                        if (dTask >= dTime) bRes = true;
                    }
                    else
                    {
                        // On the early side, the day starts at 00:00 minus 3 minutes, so 23:57 of
                        // the previous day is the earliest device time accepted.
                        dTask = new DateTime(Sp3DriverHelper.GetYear(dTask), Sp3DriverHelper.GetMonth(dTask), Sp3DriverHelper.GetDay(dTask), 0, 0, 0);
                        dTask = dTask - myTS;
                        if (dTask <= dTime) bRes = true;
                    }
                }
                else if (myTask.m_ParPar == 1502)
                {
                    myTS = (new TimeSpan(0, 0, 3, 0));
                    if (dTask < dTime)
                    {
                        int m, y, d;
                        m = Sp3DriverHelper.GetMonth(dTask);
                        y = Sp3DriverHelper.GetYear(dTask);
                        // DaysInMonth puts the upper limit on the month's last day, so for a
                        // February task the limit is the 28th or the 29th depending on the year.
                        d = System.DateTime.DaysInMonth(y, m);
                        dTask = new DateTime(y, m, d, 23, 59, 59);
                        dTask = dTask + myTS;
                        if (dTask >= dTime) bRes = true;
                    }
                    else
                    {
                        int m, y;
                        m = Sp3DriverHelper.GetMonth(dTask);
                        y = Sp3DriverHelper.GetYear(dTask);
                        // The monthly lower limit is 00:00 on the 1st of the month minus 3
                        // minutes, which falls late on the previous month's last day.
                        dTask = new DateTime(y, m, 1, 0, 0, 0);
                        dTask = dTask - myTS;
                        if (dTask <= dTime) bRes = true;
                    }
                }
            }
            // A rejected timestamp is replaced by the task time moved to the end of its hour or
            // day, so the row still carries the requested period.
            if (!bRes)
            {
                int hour = Sp3DriverHelper.GetHour(myTask.taskTime);
                int min = Sp3DriverHelper.GetMinute(myTask.taskTime);
                int sec = Sp3DriverHelper.GetSecond(myTask.taskTime);
                // For 1502 and any other archive number, a rejected row keeps the task time
                // exactly. Only 1500 is moved to the end of its hour and only 1501 to the end of
                // its day.
                switch (myTask.m_ParPar)
                {
                    case 1500:
                        min = 59;
                        sec = 59;
                        break;

                    case 1501:
                        hour = 23;
                        min = 59;
                        sec = 59;
                        break;
                }
                dTime = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime), hour, min, sec);
            }

            // Format codes and slice indices share this switch. For those listed, the date is
            // followed by the DopUkazatel marker; the others get the date only.
            switch (i)
            {
                case 0:
                case 15:
                case 22:
                case 23:
                case 27:
                    strDate = Sp3DriverHelper.FormatDateTime(dTime, true, 1);
                    strDate += "\tDopUkazatel\f";  // приложим факт истинности даты в архиве
                    break;

                default:
                    strDate = Sp3DriverHelper.FormatDateTime(dTime, true, 0);
                    break;
            }

            return strDate;
        }

        /// <summary>
        /// Formats one archive column from its table entry. ParamType 0 is a float, 1 a uint32, 2 a
        /// byte, 3 an int16, 5 empty, 6 a string, and 7 an integer plus a float fraction; any other
        /// type is a uint16. Every value is big-endian and is read at 3 + ParamOffset in the
        /// buffered reply.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            string sParam;
            // m_b is scratch space for the bytes of one field. The swaps below reverse the
            // big-endian bytes in place before BitConverter reads them in host order.
            byte[] m_b = new byte[100];

            switch (arcStructure[Index][k].ParamType)
            {
                case 0:
                    for (int i4 = 0; i4 < 4; i4++)
                    {
                        m_b[i4] = pByte[3 + i4 + arcStructure[Index][k].ParamOffset];
                    }

                    // Swapping bytes 0 and 3, then 1 and 2, turns 3F C0 00 00 into 00 00 C0 3F,
                    // which reads as 1.5.
                    byte b0 = m_b[3];
                    m_b[3] = m_b[0]; m_b[0] = b0;
                    b0 = m_b[2];
                    m_b[2] = m_b[1]; m_b[1] = b0;

                    float fl0 = BitConverter.ToSingle(m_b, 0);
                    sParam = "\t" + fl0.ToString("G7", CultureInfo.InvariantCulture) + "\f";
                    break;

                case 2:
                    // A byte field needs no swap, so 0xC8 prints as 200.
                    b0 = pByte[3 + arcStructure[Index][k].ParamOffset];
                    sParam = "\t" + b0.ToString() + "\f";
                    break;

                case 1:
                    for (int i5 = 0; i5 < 4; i5++)
                    {
                        m_b[i5] = pByte[3 + i5 + arcStructure[Index][k].ParamOffset];
                    }

                    b0 = m_b[3];
                    m_b[3] = m_b[0]; m_b[0] = b0;
                    b0 = m_b[2];
                    m_b[2] = m_b[1]; m_b[1] = b0;

                    uint d0 = BitConverter.ToUInt32(m_b, 0);
                    sParam = "\t" + d0.ToString() + "\f";
                    break;

                case 3:
                    for (int i6 = 0; i6 < 2; i6++)
                    {
                        m_b[i6] = pByte[3 + i6 + arcStructure[Index][k].ParamOffset];
                    }

                    // The value is read as signed: FF 38 gives -200, while the same bytes under
                    // the default branch give 65336.
                    b0 = m_b[1];
                    m_b[1] = m_b[0]; m_b[0] = b0;

                    short w0 = BitConverter.ToInt16(m_b, 0);
                    sParam = "\t" + w0.ToString() + "\f";
                    break;

                case 5:
                    // Tables 1 to 4 have no ParamType 5 entries, and the table 0 loop in
                    // UnpackAnswer breaks on such an entry before calling here. In UnpackAnswer's
                    // decoding, therefore, this branch only matters for a table laid out
                    // differently.
                    sParam = "\t\f";
                    break;

                case 6:
                    // The string type ignores ParamOffset and always reads from offset 3.
                    sParam = "\t" + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != 0).ToArray(), 0) + "\f";
                    break;

                case 7:
                    // Eight bytes hold a big-endian int32 followed by a big-endian float, each
                    // swapped separately. For example, 00 00 00 64 and 3E 80 00 00 give 100 + 0.25
                    // = 100.25.
                    for (int i7 = 0; i7 < 8; i7++)
                    {
                        m_b[i7] = pByte[3 + i7 + arcStructure[Index][k].ParamOffset];
                    }

                    b0 = m_b[3];
                    m_b[3] = m_b[0]; m_b[0] = b0;
                    b0 = m_b[2];
                    m_b[2] = m_b[1]; m_b[1] = b0;

                    int i0 = BitConverter.ToInt32(m_b, 0);

                    b0 = m_b[7];
                    m_b[7] = m_b[4]; m_b[4] = b0;
                    b0 = m_b[6];
                    m_b[6] = m_b[5]; m_b[5] = b0;

                    fl0 = BitConverter.ToSingle(m_b, 4);

                    double d = (double)i0 + fl0;
                    sParam = "\t" + d.ToString("G7", CultureInfo.InvariantCulture) + "\f";
                    break;

                // ParamType 4, and any other code not listed, lands here as an unsigned 16-bit
                // field. The result is stored in the uint d0 that is also used by case 1.
                default:
                    for (int i9 = 0; i9 < 2; i9++)
                    {
                        m_b[i9] = pByte[3 + i9 + arcStructure[Index][k].ParamOffset];
                    }

                    b0 = m_b[1];
                    m_b[1] = m_b[0]; m_b[0] = b0;

                    d0 = BitConverter.ToUInt16(m_b, 0);
                    sParam = "\t" + d0.ToString() + "\f";
                    break;
            }

            return sParam;
        }

        #endregion

        /// <summary>
        /// Builds a read request for m_Format. Returns 39 when the archive walk is marked finished
        /// (m_mLen -1), 40 for a task year before 1970, and 2 for an unknown format.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            // Year is used only by the archive cases that append a timestamp to the request.
            int Year;
            // Register requests are five bytes: the function, the address high and low bytes, and
            // a two-byte register count whose high byte is 0 here. The count sets the reply size
            // UnpackFormat expects: 2 registers give a 6-byte reply, 1 gives 4 and 4 give 10.
            switch (myTask.m_Format)
            {
                case 1:
                case 3: // "4 Float r r" - генерация: {03, DI, DA1, 0, 2}; обработка: {03, DI, DA1, T/4, DAN1...DAN(4*T/4)}
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    break;

                case 2:
                case 4: // генерация: {04, DI, DA1, 0, 2}; обработка: {04, DI, DA1, T/4, DAN1...DAN(4*T/4)}
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    break;

                case 5:
                case 7:
                case 9:
                case 11: // "1 Byte r r" - генерация: {03, DI, DA1, 0, 1}; обработка: {03, DI, DA1, T/4, DAN1...DAN(T/4)}
                    // One register is requested because a byte or a word fits in a single 16-bit
                    // register. UnpackFormat then requires a byte count of 2 in the reply.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    break;

                case 6:
                case 8:
                case 10:
                case 12: // "1 Word/Short r r" - генерация: {04, DI, DA1, 0, 1}; обработка: {04, DI, DA1, T/4, DAN1...DAN(2*T/4)}
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    break;

                // The version request is the bare function code. CheckAnswer expects the same code
                // back, and the text starts at reply index 2.
                case 13: // "Версия" - генерация: {17}; обработка: {17, 1251 }
                    Request.Add(17);
                    break;

                case 15:
                case 22:
                case 23:
                case 27: // "Календарная дата 1", "Часовая дата 1", "Минутная дата 1", "BITPACK"
                    // m_mLen and m_mStart drive the archive walk. -1 ends it with 39. Both zero
                    // asks for the version, whose reply makes UnpackAnswer build the column
                    // header. Any other combination asks for one record.
                    if (myTask.m_mLen == -1) // завершение
                    {
                        return 39;
                    }
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // "версия" - генерация: {17}
                    {
                        Request.Add(17);
                    }
                    else
                    {
                        // The timed archive request is function 65, the two address bytes, 0, 1,
                        // then a 1, and after it the task time as second, minute, hour, day, month
                        // and a one-byte year, eleven bytes in all. The record-number requests
                        // below put a 0 in that fifth position instead.
                        Request.Add(65);

                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1);
                        // Each time field is cast to a single byte, which covers every valid
                        // second, minute, hour, day and month. The order runs from the smallest
                        // unit to the largest.
                        Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));

                        Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                        // The year is sent as one byte offset from its century, so 1970..1999 and
                        // 2000 onward both map to 0..99. 2024 is sent as 24 and 1985 as 85. Years
                        // before 1970 are refused with 40, but only after the rest of the request
                        // has been added.
                        if ((Year >= 1970) && (Year <= 1999))
                        {
                            Request.Add((byte)(Year - 1900));
                        }
                        if (Year > 1999)
                        {
                            Request.Add((byte)(Year - 2000));
                        }
                        if (Year < 1970)
                        {
                            return 40;
                        }
                    }
                    break;

                case 16: // "Группа параметров 8 бит R"
                    if (myTask.m_mLen == -1) // завершение
                    {
                        return 39;
                    }
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // "версия" - генерация: {17}
                    {
                        Request.Add(17);
                    }
                    else // генерация: {65,DI,DA,0,1,0,НомерПараметра}
                    {
                        // The record-number request sends m_mStart as a big-endian word after 65,
                        // the address, 0, 1 and 0. For example, record 300 is sent as 01 2C.
                        Request.Add(65);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)myTask.m_mStart);
                    }
                    break;

                // Four registers carry the int32 integer part and the float fraction that
                // UnpackFormat adds together into one double.
                case 17: // "4 Double r r" - генерация: {04, DI, DA1, 0, 4}; обработка: {04, DI, DA1, T/4, DAN1...DAN(8*T/4)}
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(4);
                    break;

                // Format 18 takes its address from iStage instead of sending m_ReadCode directly,
                // so iStage must already hold the stage being fetched. UnpackAnswer raises it
                // after storing each stage's reply and sets bClear, which leads to this method
                // being called again.
                case 18:
                    if (myTask.m_mLen == -1)
                    {
                        return 39;
                    }
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // "версия" - генерация: {17}
                    {
                        Request.Add(17);
                    }
                    else
                    {
                        Request.Add(65);
                        Request.Add(0);
                        // Stage 3 of this archive reads a fixed address; stages 0..2 step through
                        // three addresses apart from m_ReadCode. For example, with m_ReadCode 2,
                        // stage 2 requests address 8.
                        if (myTask.iStage == 3)
                        {
                            Request.Add(9);
                        }
                        else
                        {
                            // The cast keeps only the low byte, and the high address byte is fixed
                            // at 0, so m_ReadCode + 3 * iStage has to fit in 0..255.
                            Request.Add((byte)(myTask.m_ReadCode + 3 * myTask.iStage));
                        }
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1);
                        Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));

                        Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if ((Year >= 1970) && (Year <= 1999))
                        {
                            Request.Add((byte)(Year - 1900));
                        }
                        if (Year > 1999)
                        {
                            Request.Add((byte)(Year - 2000));
                        }
                        if (Year < 1970)
                        {
                            return 40;
                        }
                    }
                    break;

                // Format 21 sends m_WriteCode as the two-byte register count, where other formats
                // send a fixed count. UnpackFormat then reads eight registers from the reply.
                case 21: // генерация: { 03, DI, DA1, WI, WA }
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)myTask.m_WriteCode);
                    break;

                case 24:
                case 25:
                case 26:
                    if (myTask.m_mLen == -1) // завершение
                    {
                        return 39;
                    }
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // "версия" - генерация: {17}
                    {
                        Request.Add(17);
                    }
                    else // генерация: {65,DI,DA,0,1,0,НомерПараметра}
                    {
                        Request.Add(65);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)myTask.m_mStart);
                    }
                    break;

                // Six registers are three 32-bit values, which matches the 14-byte minimum checked
                // in UnpackFormat (2 header bytes plus 12).
                case 41:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(6);
                    break;

                // Four registers are two 32-bit values, which matches the 10-byte minimum checked
                // in UnpackFormat (2 header bytes plus 8).
                case 42:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(4);
                    break;

                // Formats with no read request, such as 14 and 32, return 2 and leave Request as
                // it was.
                default:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Converts the entered value to the device unit and then builds the write request for
        /// m_Format. A parse or conversion failure returns 13, and an unsupported format returns
        /// 38.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Commas are replaced so that decimals entered with a comma separator still parse.
            NewValue = NewValue.Replace(",", ".");

            byte chValue;
            ushort wValue;
            uint dwValue;
            float flValue;
            double dValue;
            DateTime d;

            // The work has two phases. The first switch converts NewValue into the device unit and
            // back to text; the second parses that text into wire bytes. Parameters and algorithm
            // codes not listed in the first switch pass NewValue through unchanged, apart from the
            // comma replacement.
            int trialNumber = myTask.m_ParPar;
            try
            {
                switch (trialNumber)
                {
                    case 1002: // Тепло
                        // A missing MeasureUnit is refused with 13 because the source unit of the
                        // conversion is read from it. For example, a value entered in GJ is
                        // converted to Gcal before it is sent.
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        // The write sends the value converted into the same unit that reading
                        // treats as the device's base unit.
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.GigaCalorie));
                        break;

                    case 1004: // Объемный расход
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubicHour));
                        break;

                    case 1005: // Массовый расход
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.TonPerHour));
                        break;

                    case 1006: // Объем
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubic));
                        break;

                    case 1007: // Давление
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        // Pressure is converted in double and, unlike the other quantities, is not
                        // narrowed to float before Format in the non-word case.
                        dValue = MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MegaPascal);
                        if (myTask.m_Format == 9)
                        {
                            // Format 9 writes pressure as a word in thousandths; (ushort) wraps
                            // values outside 0..65535 without reporting an error.
                            wValue = (ushort)(dValue * 1000.0);
                            NewValue = wValue.ToString();
                        }
                        else
                        {
                            NewValue = Sp3DriverHelper.Format(dValue);
                        }
                        break;

                    case 1008: // Масса
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return 13;
                        }
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Ton));
                        break;

                    default:
                        // Parameters without a unit conversion fall back to the algorithm code.
                        // These are the codes Algoritm uses when reading: 5 and 13 for seconds
                        // counts, and 40 for hundredths of a degree.
                        switch (myTask.m_AlgorithmCode)
                        {
                            case 5: // Текущее время
                                if (!Sp3DriverHelper.Scanf(NewValue, out d))
                                {
                                    return 13;
                                }
                                // DateToSecs turns the parsed date into a 32-bit count, which is
                                // passed on as decimal text so that the integer formats below can
                                // parse it like any other number.
                                dwValue = Sp3DriverHelper.DateToSecs(d);
                                NewValue = dwValue.ToString();
                                break;

                            case 13: // Лето-зима
                                string[] DaMo = NewValue.Split('.');
                                // The input is read as hour.day.month and placed in 1970, so only
                                // the seconds from the start of that year are sent. For example,
                                // "2.31.3" gives 31 March 02:00.
                                DateTime DateInTask = new DateTime(1970, int.Parse(DaMo[2]), int.Parse(DaMo[1]), int.Parse(DaMo[0]), 0, 0);
                                dwValue = Sp3DriverHelper.DateToSecs(DateInTask);
                                NewValue = dwValue.ToString();
                                break;

                            case 40: // темп.воздуха
                                if (!Sp3DriverHelper.Scanf(NewValue, out flValue) || parameters.EquipTask.MeasureUnit == null)
                                {
                                    return 13;
                                }
                                flValue = ((float)MeasureUnitHelper.Convert(flValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Celsius));
                                if ((myTask.m_Format == 9) || (myTask.m_Format == 10))
                                {
                                    // Formats 9 and 10 carry hundredths, the scale Algoritm's code
                                    // 40 divides out when reading. For example, 23.45 is sent as
                                    // 2345.
                                    wValue = (ushort)(flValue * 100f);
                                    NewValue = wValue.ToString();
                                }
                                else
                                {
                                    NewValue = Sp3DriverHelper.Format(flValue);
                                }
                                break;
                        }
                        break;
                }
            }
            catch
            {
                // Any exception from the steps above becomes 13. Examples are an int.Parse
                // failure, a DaMo with fewer than three parts, or a month of 13 rejected by the
                // DateTime constructor.
                return 13;
            }

            // From here on, NewValue holds text in device units, and each case parses it again for
            // its own wire layout. The cases that set m_Answer store there the text UnpackFormat
            // reports once the device echoes the write.
            switch (myTask.m_Format)
            {
                case 1: // "4 Byte w r" - генерация: {16, DI, DA1, 0, 2, 4, 4 байта}
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    {
                        return 13;
                    }
                    // Big-endian order, high byte first. For example, 500 is sent as 00 00 01 F4.
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = dwValue.ToString();
                    break;

                case 3: // "4 Float w r" - генерация: {16, DI, DA1, 0, 2, 4, TF4, TF3, TF2, TF1}
                    switch (trialNumber)
                    {
                        // обнуление счетчика
                        case 1016:
                        case 1017:
                        case 1018:
                        case 1019:
                        case 1020:
                        case 1021:
                        case 1022:
                        case 1023:
                        case 1024:
                            // A counter reset takes two stages: stage 0 writes 0.0 to m_WriteCode,
                            // and later stages write the value to m_ReadCode.
                            if (myTask.iStage != 0)
                            {
                                Request.Add(16);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)myTask.m_ReadCode);
                                Request.Add(0);
                                Request.Add(2);
                                Request.Add(4);
                                if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                                {
                                    return 13;
                                }
                                // GetBytes is little-endian on the host, so the bytes are reversed
                                // to send the float big-endian, as the device expects.
                                Request.AddRange(BitConverter.GetBytes(flValue).Reverse());
                                myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                            }
                            else
                            {
                                Request.Add(16);
                                Request.Add((byte)(myTask.m_WriteCode >> 8));
                                Request.Add((byte)myTask.m_WriteCode);
                                Request.Add(0);
                                Request.Add(2);
                                Request.Add(4);
                                // Four zero bytes are the big-endian encoding of 0.0f, written to
                                // the m_WriteCode register at stage 0 of a counter reset.
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                myTask.m_Answer = Sp3DriverHelper.Format(0.0f);
                            }
                            break;

                        default:
                            Request.Add(16);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)myTask.m_ReadCode);
                            Request.Add(0);
                            Request.Add(2);
                            Request.Add(4);
                            if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                            {
                                return 13;
                            }
                            Request.AddRange(BitConverter.GetBytes(flValue).Reverse());
                            myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                            break;
                    }
                    break;

                case 5:
                    // Function 6 writes one register, so there is no count field: the written word
                    // follows the address directly. m_Answer is not set here, because UnpackFormat
                    // takes the format 5 result from the echoed word instead.
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    {
                        return 13;
                    }
                    // The byte write sends a high byte of 0, so a value above 255 loses its upper
                    // bits.
                    chValue = (byte)dwValue;
                    Request.Add(0);
                    Request.Add(chValue);
                    break;

                case 7:  // "1 Byte w r" - генерация: {06, DI, DA1, 0, VB1}
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    {
                        return 13;
                    }
                    Request.Add(0);
                    Request.Add((byte)dwValue);
                    break;

                case 9: // "1 Word w r" - генерация: {06, DI, DA1, VW1}
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    {
                        return 13;
                    }
                    // For example, 1250 is sent as 04 E2. UnpackFormat reads the value back from
                    // bytes 3..4 of the echo, so m_Answer is not needed for format 9.
                    wValue = (ushort)dwValue;
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;

                case 11: // "2 Byte w" - генерация: {06, DI, DA1, VW1}
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    {
                        return 13;
                    }
                    wValue = (ushort)dwValue;
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;

                // Format 14 writes a date as the 4-byte count from DateToSecs in big-endian order.
                // The decimal count is also kept in m_Answer.
                case 14: // "Часовая дата 1 w" - генерация: {16, DI, DA1, 0, 2, 4, секунды}
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (!Sp3DriverHelper.Scanf(NewValue, out d))
                    {
                        return 13;
                    }
                    dwValue = Sp3DriverHelper.DateToSecs(d);
                    Request.AddRange(BitConverter.GetBytes(dwValue).Reverse());
                    myTask.m_Answer = dwValue.ToString();
                    break;

                // Formats with no write layout, including the read-only ones such as 4, 6 and 10,
                // return 38 after any conversion above has already run.
                default:
                    return 38;
            }
            return 0;
        }

        /// <summary>
        /// Decodes one reply for myTask, leaves the text result in m_Answer and returns 0 or an
        /// error code. Archive formats 15, 22, 23, 27, 18 and 24 to 26 are decoded directly here;
        /// every other format goes through CheckAnswer, UnpackFormat and then Algoritm or
        /// SpecAlgoritm. Paths that finish a result set bClear false, while bClear true together
        /// with a raised iStage asks for another request for the same task.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // The typed locals start at zero and t0_Unknown. UnpackFormat fills one of them and
            // sets iDataType, and the same set is then passed by ref to the formatting step.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;

            // dopData is the task's own extra structure. Its pVerificationBuffer holds the copied
            // archive reply, and for format 18 it keeps the stage replies from one call to the
            // next.
            DOPSTRUCT dopData = myTask.pAddStruct;
            // ver4 is compared as a character, and only 'X' changes what is returned.
            char what = (char)myTask.ver4;
            // With ver4 'X' the stored answer is only given a ':' prefix and passed on as is,
            // except for format 18, which still has to gather its stages into a raw dump.
            if (myTask.m_Format != 18 && what == 'X')
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return 0;
            }

            int iRC;
            // Archive formats 15, 22, 23 and 18 skip the generic check because their version step
            // and their archive step expect different first bytes, and they decode their own error
            // replies.
            if ((myTask.m_Format != 15) && (myTask.m_Format != 22) && (myTask.m_Format != 23) && (myTask.m_Format != 18))
            {
                // CheckAnswer is given m_mLen and m_mStart so that formats 24 to 27 expect
                // function 17 on their version step and 65 afterwards.
                iRC = this.CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
                if ((iRC == 50) || (iRC == 60))
                {
                    if (iRC == 60)
                    {
                        // The format tested here is never 15, because format 15 skipped the check
                        // above; only format 16 reaches GetWrongDate on this path, and it is
                        // passed m_ReadCode as the archive number.
                        if (myTask.m_Format == 15 || myTask.m_Format == 16)
                        {
                            DateTime dateInTask = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(dateInTask, myTask.m_ReadCode);
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    // Both 50 and 60 end here unless the 60 case returned above. The text and code
                    // depend only on direction: reads return 101 and writes return 100.
                    if (iFlagReadWrite == 0)
                    {
                        myTask.m_Answer = "\tФункция не поддерживается\f";
                        myTask.bClear = false;
                        return 101;
                    }
                    myTask.m_Answer = "\tДанные отвергнуты\f";
                    myTask.bClear = false;
                    return 100;
                }
                // Any other nonzero code (51, 52 or 2) is returned with m_Answer and bClear left
                // untouched.
                if (iRC != 0)
                {
                    return iRC;
                }
            }

            int k;
            string strData = "";
            string strAnswer;
            bool bRes = false;
            // Format 27 arrives here after passing CheckAnswer. Formats 15, 22 and 23 arrive
            // unchecked and recognise the error form of function 65 themselves below.
            if ((myTask.m_Format == 15) || (myTask.m_Format == 22) || (myTask.m_Format == 23) || (myTask.m_Format == 27))
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // версия
                {
                    // The version reply is read like format 13: from index 2 up to the first zero
                    // byte, in code page 1251.
                    string m_sSPversion = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, m_sSPversion);
                    // FillStruct runs after the version is stored and replaces m_Answer with the
                    // column header for this format. The records read later produce rows that
                    // match that header.
                    this.FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                if (Sp3DriverHelper.GetSize(Answer) < 2)
                {
                    return 51;
                }
                // 0xC1 is the error form of function 65 (high bit set on 0x41). Error code 3 is
                // turned into a "no data" row for the requested time; other error codes return 0
                // and leave m_Answer unchanged.
                if (Sp3DriverHelper.GetAt(Answer, 0) == (0xC0 | 1))
                {
                    if (Sp3DriverHelper.GetAt(Answer, 1) == 3)
                    {
                        DateTime dateInTask = myTask.taskTime;
                        myTask.m_Answer = GetWrongDate(dateInTask, myTask.m_ParPar);
                        myTask.bClear = false;
                    }
                    return 0;
                }
                else
                {
                    int size, number;
                    VspSpan<byte> pByte;
                    switch (myTask.m_Format)
                    {
                        case 15: // 1 Byte - календарная дата
                            // Each minimum is where the last field of its table ends. In format
                            // 15, tнв at offset 232 is two bytes at reply indices 234 and 235,
                            // giving 236. In the same way, P6 at 134 gives 138, Pгвс at 58 gives
                            // 62, and Wут at 40, a four-byte float, gives 46. After its own check,
                            // each format jumps to case 27, whose 46-byte check is then already
                            // met.
                            if (Sp3DriverHelper.GetSize(Answer) < 236)
                            {
                                return 51;
                            }
                            goto case 27;

                        case 22: // 1 Byte - часовая дата
                            if (Sp3DriverHelper.GetSize(Answer) < 138)
                            {
                                return 51;
                            }
                            goto case 27;

                        case 23: // 1 Byte - минутная дата
                            if (Sp3DriverHelper.GetSize(Answer) < 62)
                            {
                                return 51;
                            }
                            goto case 27;

                        case 27: // BITPACK
                            if (Sp3DriverHelper.GetSize(Answer) < 46)
                            {
                                return 51;
                            }

                            // size is the full reply length. The buffer gets 10 spare bytes beyond
                            // it on top of the shifted copy.
                            size = Sp3DriverHelper.GetSize(Answer);
                            // The copy is shifted one byte to the right behind a marker byte, so
                            // reply byte k sits at k + 1; that is why the date and the value
                            // offsets are read from index 3 onward.
                            dopData.pVerificationBuffer = new byte[size + 10];
                            pByte = new VspSpan<byte>(dopData.pVerificationBuffer);
                            myTask.m_Answer = "";
                            pByte[0] = 1;
                            for (k = 0; k < size; k++)
                            {
                                pByte[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
                            }
                            bRes = false;
                            // The hourly, daily and monthly windows in GetDateForAnswer apply only
                            // to m_ParPar 1500..1502; any other archive passes the date check only
                            // on an exact match.
                            string strDate = GetDateForAnswer(pByte, myTask, myTask.m_Format, ref bRes);
                            // The table number matches FillStruct: 15 uses table 1, 22 table 2, 23
                            // table 3, and 27, through default, table 4.
                            switch (myTask.m_Format)
                            {
                                case 15:
                                    number = 1;

                                    break;

                                case 22:
                                    number = 2;
                                    break;

                                case 23:
                                    number = 3;
                                    break;

                                default:
                                    number = 4;
                                    break;
                            }
                            for (k = 0; (k < arcStructure[number].Length) && (arcStructure[number][k].ParamName != ""); k++)
                            {
                                strAnswer = "\t\f";
                                // When the device timestamp falls outside the accepted window,
                                // every column is still emitted as an empty field, so the column
                                // count matches the header built by FillStruct.
                                if (bRes)
                                {
                                    strAnswer = GetValueFromAnswer(pByte, number, k); // для параметра получаем его значение
                                }
                                strDate += strAnswer;
                            }
                            // m_Answer was cleared above, so the result is exactly one row: the
                            // date, the DopUkazatel column and one column per table entry.
                            myTask.m_Answer += strDate;
                            myTask.bClear = false;
                            break;

                        default:
                            return 14;
                    }
                    return 0;
                }
            }

            VspSpan<byte> pByte7;
            if (myTask.m_Format == 18)
            {
                // The version step of format 18 only records the version and builds the header.
                // The record stages start once m_mLen or m_mStart is nonzero.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // "версия"
                {
                    if (what == 'X')
                    {
                        myTask.m_Answer = ":" + myTask.m_Answer;
                        myTask.bClear = false;
                        return 0;
                    }
                    string m_sSPversion2 = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, m_sSPversion2);
                    // The version step does not clear pVerificationBuffer; stage 0 later
                    // overwrites the start of it.
                    this.FillStruct(myTask);
                }
                else
                {
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                    {
                        myTask.bClear = false;
                        return 51;
                    }
                    // stageSize caps how many reply bytes are kept, and stage_1_offset is where
                    // that stage's slot starts in the shared buffer. The offsets 0, 241, 384 and
                    // 451 are each the previous offset plus the previous stage size.
                    int stageSize, stage_1_offset;
                    switch (myTask.iStage)
                    {
                        case 1:
                            stageSize = 143;
                            stage_1_offset = 241;
                            break;

                        case 2:
                            stageSize = 67;
                            stage_1_offset = 384;
                            break;

                        case 3:
                            stageSize = 51;
                            stage_1_offset = 451;
                            break;

                        // Any iStage above 3 also takes the stage 0 sizes here, but it returns at
                        // the next switch without storing anything.
                        default:
                            stageSize = 241;
                            stage_1_offset = 0;
                            break;
                    }

                    int size = Sp3DriverHelper.GetSize(Answer);
                    // The buffer is allocated once and reused across stages; stages 1..3 write at
                    // fixed offsets into it, so it must outlive one call and hold at least 451 +
                    // 51 = 502 bytes.
                    if (dopData.pVerificationBuffer == null)
                    {
                        dopData.pVerificationBuffer = new byte[512];
                    }

                    pByte7 = new VspSpan<byte>(dopData.pVerificationBuffer);
                    switch (myTask.iStage)
                    {
                        case 0:
                            pByte7 = new VspSpan<byte>(dopData.pVerificationBuffer);
                            break;

                        case 1:
                            // Stages 1 to 3 move the span start to their own slot, so index 0 of
                            // pByte7 is that slot's marker byte, and the reply follows from index
                            // 1.
                            pByte7.Offset += stage_1_offset;
                            break;

                        case 2:
                            pByte7.Offset += stage_1_offset;
                            break;

                        case 3:
                            pByte7.Offset += stage_1_offset;
                            break;

                        default:
                            myTask.bClear = false;
                            return 0;
                    }
                    // Copying is capped at the stage size so a long reply cannot run into the next
                    // stage's slot. With a 1-byte marker and a 241-byte slot, stage 0 spans buffer
                    // offsets 0..241, which is where stage 1 begins.
                    if (size > stageSize)
                    {
                        size = stageSize;
                    }

                    // The first byte of each slot is 1 normally, or the device's physical address
                    // when the raw dump is requested. The decoding below reads only from index 3
                    // onward, so it never uses this byte.
                    if (what == 'X')
                    {
                        pByte7[0] = (byte)myTask.EqPhAdr;
                    }
                    else
                    {
                        pByte7[0] = 1;
                    }

                    for (k = 0; k < size; k++)
                    {
                        pByte7[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
                    }

                    // The last two bytes of each stage slot are cleared, so any tail past the
                    // copied data reads as zero rather than as stale bytes from an earlier poll.
                    pByte7[stageSize - 2] = 0;
                    pByte7[stageSize - 1] = 0;
                    // The daily archive (1501) is read in four stages (0..3) and the others in
                    // three (0..2). Returning with bClear set and iStage raised asks for the next
                    // request before anything is decoded.
                    if (myTask.m_ParPar == 1501)
                    {
                        if (myTask.iStage < 3)
                        {
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    }
                    else
                    {
                        if (myTask.iStage < 2)
                        {
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    }

                    if (what == 'X')
                    {
                        string bin = ":";
                        pByte7 = new VspSpan<byte>(dopData.pVerificationBuffer);
                        int binSize = -1;
                        // The raw dump covers exactly the filled stages: 241 + 143 + 67 + 51 = 502
                        // bytes for the daily archive, and 241 + 143 + 67 = 451 for the others.
                        if (myTask.m_ParPar == 1501)
                        {
                            binSize = 502;
                        }
                        else
                        {
                            binSize = 451;
                        }
                        // Each byte becomes two hex digits, so the daily dump is ':' followed by
                        // 1004 characters and the others by 902.
                        for (k = 0; k < binSize; k++)
                        {
                            bin += pByte7[k].ToString("X2");
                        }

                        myTask.m_Answer = bin;
                        myTask.bClear = false;
                        return 0;
                    }

                    myTask.m_Answer = "";
                    // _strAnswer starts as the "Нет данных" marker and is emptied once any slice
                    // yields a value.
                    string _strAnswer = "\tНет данных\f";
                    pByte7 = new VspSpan<byte>(dopData.pVerificationBuffer);
                    // number1 walks table 0 across all slices. For a non-daily archive the third
                    // slice stops at ДатаВремя3 and the last part of the table is never reached,
                    // which matches the table 5 header FillStruct built.
                    int number1 = 0;
                    int stageCycle;
                    if (myTask.m_ParPar == 1501) // для суточного
                    {
                        stageCycle = 4;
                    }
                    else
                    {
                        stageCycle = 3;
                    }

                    for (int q = 0; q < stageCycle; q++)
                    {
                        // Each archive slice starts with its own timestamp; GetDateForAnswer reads
                        // it at offset 3, just after the marker byte and the two header bytes of
                        // the stored reply, so pByte7 must point at the start of the current
                        // slice.
                        strAnswer = GetDateForAnswer(pByte7, myTask, q, ref bRes);
                        // number1 is not reset between slices: the flat table lists all slices in
                        // order, and each ParamType 5 entry (the ДатаВремя rows) ends one slice
                        // and starts the next.
                        for (; (number1 < arcStructure[0].Length) && (arcStructure[0][number1].ParamName != ""); number1++)
                        {
                            // A ParamType 5 row marks where the next slice begins; the index is
                            // advanced past it so the next pass starts with that slice's first
                            // value, not the date row.
                            if (arcStructure[0][number1].ParamType == 5)
                            {
                                number1++;
                                break;
                            }
                            strData = "\t\f";
                            if (bRes)
                            {
                                strData = GetValueFromAnswer(pByte7, 0, number1);
                                // Once any slice carries a matching date, the trailing "Нет
                                // данных" marker is dropped; it is appended only when every slice
                                // failed the date check.
                                _strAnswer = "";
                            }
                            strAnswer += strData;
                        }

                        // These steps must equal the stage sizes used while filling the buffer
                        // (241, 143, 67, 51), or the slices are read from the wrong offsets.
                        if (q == 0)
                        {
                            pByte7.Offset += 241;
                        }
                        else if (q == 1)
                        {
                            pByte7.Offset += 143;
                        }
                        else if (q == 2)
                        {
                            pByte7.Offset += 67;
                        }
                        else
                        {
                            pByte7.Offset += 51;
                        }

                        // Each slice appends its date and its columns. A slice whose date failed
                        // still adds one empty column per entry, so the row keeps the header's
                        // width.
                        myTask.m_Answer += strAnswer;
                    }

                    myTask.m_Answer += _strAnswer;
                }
                myTask.bClear = false;
                return 0;
            }

            if (myTask.m_Format == 24 || myTask.m_Format == 25 || myTask.m_Format == 26)
            {
                // The version step of formats 24 to 26 only sets the fixed header; the version
                // text in the reply is not parsed.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0)) // версия
                {
                    this.FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                if (Sp3DriverHelper.GetSize(Answer) < 7)
                {
                    return 51;
                }

                // The first column is the record number that was asked for in m_mStart, not one
                // taken from the reply.
                strData = "\t" + myTask.m_mStart.ToString() + "\f";
                strData += "\tDopUkazatel\f";
                bRes = true;
                // Four zero bytes in the timestamp field are treated as an empty event record:
                // only the record number and the "Нет данных" marker are returned.
                if ((Sp3DriverHelper.GetAt(Answer, 2) == 0) && (Sp3DriverHelper.GetAt(Answer, 3) == 0) && (Sp3DriverHelper.GetAt(Answer, 4) == 0) && (Sp3DriverHelper.GetAt(Answer, 5) == 0))
                {
                    bRes = false;
                }

                if (!bRes)
                {
                    strData += "\tНет данных\f";
                    myTask.m_Answer = strData;
                    myTask.bClear = false;
                    return 0;
                }

                // This is the same big-endian timestamp as in GetDateForAnswer, read here directly
                // from reply bytes 2..5 because there is no marker byte in front.
                uint dw = Sp3DriverHelper.GetAt(Answer, 2);
                dw <<= 8;
                dw |= Sp3DriverHelper.GetAt(Answer, 3);
                dw <<= 8;
                dw |= Sp3DriverHelper.GetAt(Answer, 4);
                dw <<= 8;
                dw |= Sp3DriverHelper.GetAt(Answer, 5);

                if (dw == 0)
                {
                    strAnswer = "";
                }
                else
                {
                    DateTime dTime = Sp3DriverHelper.TranslateSecsToDate(dw);
                    strAnswer = Sp3DriverHelper.FormatDateTime(dTime, true, 0);
                }

                strData += strAnswer;
                // The 16-bit field after the timestamp is big-endian on the wire, so it is
                // reversed before BitConverter reads it on a little-endian host.
                wValue = BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0);
                strData += "\t" + wValue.ToString() + "\f";
                myTask.m_Answer = strData;
                myTask.bClear = false;
                return 0;
            }

            // The remaining formats are single register values: UnpackFormat decodes the payload,
            // and then one of the two formatters turns it into text.
            iRC = this.UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // 22 means the device echoed a write with a different register count. It is reported
            // the same way as an error reply to a write, with "Данные отвергнуты" and 100.
            if (iRC == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты\f";
                myTask.bClear = false;
                return 100;
            }
            if (iRC != 0)
            {
                return iRC;
            }
            // A counter reset has zeroed m_WriteCode at stage 0; the value itself is written to
            // m_ReadCode at stage 1, whose reply gives the result.
            if (iFlagReadWrite != 0 && myTask.m_Format == 3 && myTask.iStage == 0 && myTask.m_ParPar >= 1016 && myTask.m_ParPar <= 1024)
            {
                myTask.bClear = true;
                myTask.iStage = 1;
                return 0;
            }

            string sUnits = "";
            // Units ID 36 selects the unit-converting path, whose unit comes from the node
            // settings; any other ID must appear in Units, or 6 is returned.
            if (myTask.m_UnitsID != 36)
            {
                for (k = 0; k < Sp3DriverHelper.GetSize(Units); k++)
                {
                    UnitsDescription unit = Sp3DriverHelper.GetAt(Units, k);
                    if (myTask.m_UnitsID == unit.m_UnitsID)
                    {
                        sUnits = unit.m_sUnitsSI;
                        break;
                    }
                }
                // k equals the list size only when the loop found no matching unit, because the
                // loop stops early with break on a match.
                if (k == Sp3DriverHelper.GetSize(Units))
                {
                    return 6;
                }
                iRC = this.Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref strData);
                if (iRC != 0)
                {
                    return iRC;
                }
            }
            else
            {
                iRC = this.SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref strData, ref sUnits);
                if (iRC != 0)
                {
                    return iRC;
                }
            }

            // The final answer has two columns, the value and its unit. The unit is either the SI
            // text found in Units or the one SpecAlgoritm chose from the node settings.
            myTask.m_Answer = "\t" + strData + "\t" + sUnits + "\f";
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Column layouts for archive records, indexed by the table number shared by FillStruct and
        /// UnpackAnswer. Table 0 is the flat layout for the format 18 slices, tables 1 to 4 are the
        /// single-record layouts for formats 15, 22, 23 and 27, and table 5 is the header for
        /// non-daily format 18. Each entry gives a column name, a byte offset counted from the
        /// record's timestamp and a ParamType code for GetValueFromAnswer. In table 0, the entries
        /// with ParamType 5 and offset 0 mark where one slice ends and the next begins.
        /// </summary>
        private ARCSTRUCT[][] arcStructure = new ARCSTRUCT[][]
        {
            new[]
            {
                new ARCSTRUCT("Tнар", 4, 1, 0),
                new ARCSTRUCT("Tпит", 8, 1, 0),
                new ARCSTRUCT("Tотк", 12, 1, 0),
                new ARCSTRUCT("Tнс", 16, 1, 0),
                new ARCSTRUCT("Tреж", 20, 1, 0),
                new ARCSTRUCT("Tнс1", 24, 1, 0),
                new ARCSTRUCT("Tнс4", 28, 1, 0),
                new ARCSTRUCT("TGнп", 32, 1, 0),
                new ARCSTRUCT("TGвп", 36, 1, 0),
                new ARCSTRUCT("TG3нп", 40, 1, 0),
                new ARCSTRUCT("TG3вп", 44, 1, 0),
                new ARCSTRUCT("СтатусТС", 48, 1, 0),
                new ARCSTRUCT("Отказы_1", 52, 1, 0),
                new ARCSTRUCT("Отказы_2", 56, 4, 0),
                new ARCSTRUCT("НС_1", 58, 1, 0),
                new ARCSTRUCT("НС_2", 62, 4, 0),
                new ARCSTRUCT("W1тс", 64, 7, 0),
                new ARCSTRUCT("W2тс", 72, 7, 0),
                new ARCSTRUCT("W3тс", 80, 7, 0),
                new ARCSTRUCT("M1тс", 88, 7, 0),
                new ARCSTRUCT("M2тс", 96, 7, 0),
                new ARCSTRUCT("M3тс", 104, 7, 0),
                new ARCSTRUCT("V1тс", 112, 7, 0),
                new ARCSTRUCT("V2тс", 120, 7, 0),
                new ARCSTRUCT("V3тс", 128, 7, 0),
                new ARCSTRUCT("M_1", 136, 0, 0),
                new ARCSTRUCT("M_2", 140, 0, 0),
                new ARCSTRUCT("M_3", 144, 0, 0),
                new ARCSTRUCT("M_4", 148, 0, 0),
                new ARCSTRUCT("M_5", 152, 0, 0),
                new ARCSTRUCT("M_6", 156, 0, 0),
                new ARCSTRUCT("V_1", 160, 0, 0),
                new ARCSTRUCT("V_2", 164, 0, 0),
                new ARCSTRUCT("V_3", 168, 0, 0),
                new ARCSTRUCT("V_4", 172, 0, 0),
                new ARCSTRUCT("V_5", 176, 0, 0),
                new ARCSTRUCT("V_6", 180, 0, 0),
                new ARCSTRUCT("tвз_1", 184, 4, 0),
                new ARCSTRUCT("tвз_2", 186, 4, 0),
                new ARCSTRUCT("tвз_3", 188, 4, 0),
                new ARCSTRUCT("tвз_4", 190, 4, 0),
                new ARCSTRUCT("tвз_5", 192, 4, 0),
                new ARCSTRUCT("tвз_6", 194, 4, 0),
                new ARCSTRUCT("t_1", 196, 4, 0),
                new ARCSTRUCT("t_2", 198, 4, 0),
                new ARCSTRUCT("t_3", 200, 4, 0),
                new ARCSTRUCT("t_4", 202, 4, 0),
                new ARCSTRUCT("t_5", 204, 4, 0),
                new ARCSTRUCT("t_6", 206, 4, 0),
                new ARCSTRUCT("P_1", 208, 4, 0),
                new ARCSTRUCT("P_2", 210, 4, 0),
                new ARCSTRUCT("P_3", 212, 4, 0),
                new ARCSTRUCT("P_4", 214, 4, 0),
                new ARCSTRUCT("P_5", 216, 4, 0),
                new ARCSTRUCT("P_6", 218, 4, 0),
                new ARCSTRUCT("tхв", 220, 4, 0),
                new ARCSTRUCT("Pхв", 222, 4, 0),
                new ARCSTRUCT("Vхв", 224, 7, 0),
                new ARCSTRUCT("tнв", 232, 3, 0),
                new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
                new ARCSTRUCT("M1", 4, 7, 0),
                new ARCSTRUCT("M2", 12, 7, 0),
                new ARCSTRUCT("M3", 20, 7, 0),
                new ARCSTRUCT("M4", 28, 7, 0),
                new ARCSTRUCT("M5", 36, 7, 0),
                new ARCSTRUCT("M6", 44, 7, 0),
                new ARCSTRUCT("V1", 52, 7, 0),
                new ARCSTRUCT("V2", 60, 7, 0),
                new ARCSTRUCT("V3", 68, 7, 0),
                new ARCSTRUCT("V4", 76, 7, 0),
                new ARCSTRUCT("V5", 84, 7, 0),
                new ARCSTRUCT("V6", 92, 7, 0),
                new ARCSTRUCT("tвз1", 100, 4, 0),
                new ARCSTRUCT("tвз2", 102, 4, 0),
                new ARCSTRUCT("tвз3", 104, 4, 0),
                new ARCSTRUCT("tвз4", 106, 4, 0),
                new ARCSTRUCT("tвз5", 108, 4, 0),
                new ARCSTRUCT("tвз6", 110, 4, 0),
                new ARCSTRUCT("t1", 112, 4, 0),
                new ARCSTRUCT("t2", 114, 4, 0),
                new ARCSTRUCT("t3", 116, 4, 0),
                new ARCSTRUCT("t4", 118, 4, 0),
                new ARCSTRUCT("t5", 120, 4, 0),
                new ARCSTRUCT("t6", 122, 4, 0),
                new ARCSTRUCT("P1", 124, 4, 0),
                new ARCSTRUCT("P2", 126, 4, 0),
                new ARCSTRUCT("P3", 128, 4, 0),
                new ARCSTRUCT("P4", 130, 4, 0),
                new ARCSTRUCT("P5", 132, 4, 0),
                new ARCSTRUCT("P6", 134, 4, 0),
                new ARCSTRUCT("ДатаВремя2", 0, 5, 0),
                new ARCSTRUCT("TоткГВС", 4, 1, 0),
                new ARCSTRUCT("M1гвс", 8, 7, 0),
                new ARCSTRUCT("M2гвс", 16, 7, 0),
                new ARCSTRUCT("M3гвс", 24, 7, 0),
                new ARCSTRUCT("V1гвс", 32, 7, 0),
                new ARCSTRUCT("V2гвс", 40, 7, 0),
                new ARCSTRUCT("V3гвс", 48, 7, 0),
                new ARCSTRUCT("tгвс", 56, 4, 0),
                new ARCSTRUCT("Pгвс", 58, 4, 0),
                new ARCSTRUCT("ДатаВремя3", 0, 5, 0),
                new ARCSTRUCT("Wраб", 4, 0, 0),
                new ARCSTRUCT("WGmin", 8, 0, 0),
                new ARCSTRUCT("WGmax", 12, 0, 0),
                new ARCSTRUCT("Wdt", 16, 0, 0),
                new ARCSTRUCT("Wотк", 20, 0, 0),
                new ARCSTRUCT("Wнс", 24, 0, 0),
                new ARCSTRUCT("WG3min", 28, 0, 0),
                new ARCSTRUCT("WG3max", 32, 0, 0),
                new ARCSTRUCT("Wпит", 36, 0, 0),
                new ARCSTRUCT("Wут", 40, 0, 0)
            },
            new[]
            {
                new ARCSTRUCT("Tнар", 4, 1, 0),
                new ARCSTRUCT("Tпит", 8, 1, 0),
                new ARCSTRUCT("Tотк", 12, 1, 0),
                new ARCSTRUCT("Tнс", 16, 1, 0),
                new ARCSTRUCT("Tреж", 20, 1, 0),
                new ARCSTRUCT("Tнс1", 24, 1, 0),
                new ARCSTRUCT("Tнс4", 28, 1, 0),
                new ARCSTRUCT("TGнп", 32, 1, 0),
                new ARCSTRUCT("TGвп", 36, 1, 0),
                new ARCSTRUCT("TG3нп", 40, 1, 0),
                new ARCSTRUCT("TG3вп", 44, 1, 0),
                new ARCSTRUCT("СтатусТС", 48, 1, 0),
                new ARCSTRUCT("Отказы_1", 52, 1, 0),
                new ARCSTRUCT("Отказы_2", 56, 4, 0),
                new ARCSTRUCT("НС_1", 58, 1, 0),
                new ARCSTRUCT("НС_2", 62, 4, 0),
                new ARCSTRUCT("W1тс", 64, 7, 0),
                new ARCSTRUCT("W2тс", 72, 7, 0),
                new ARCSTRUCT("W3тс", 80, 7, 0),
                new ARCSTRUCT("M1тс", 88, 7, 0),
                new ARCSTRUCT("M2тс", 96, 7, 0),
                new ARCSTRUCT("M3тс", 104, 7, 0),
                new ARCSTRUCT("V1тс", 112, 7, 0),
                new ARCSTRUCT("V2тс", 120, 7, 0),
                new ARCSTRUCT("V3тс", 128, 7, 0),
                new ARCSTRUCT("M_1", 136, 0, 0),
                new ARCSTRUCT("M_2", 140, 0, 0),
                new ARCSTRUCT("M_3", 144, 0, 0),
                new ARCSTRUCT("M_4", 148, 0, 0),
                new ARCSTRUCT("M_5", 152, 0, 0),
                new ARCSTRUCT("M_6", 156, 0, 0),
                new ARCSTRUCT("V_1", 160, 0, 0),
                new ARCSTRUCT("V_2", 164, 0, 0),
                new ARCSTRUCT("V_3", 168, 0, 0),
                new ARCSTRUCT("V_4", 172, 0, 0),
                new ARCSTRUCT("V_5", 176, 0, 0),
                new ARCSTRUCT("V_6", 180, 0, 0),
                new ARCSTRUCT("tвз_1", 184, 4, 0),
                new ARCSTRUCT("tвз_2", 186, 4, 0),
                new ARCSTRUCT("tвз_3", 188, 4, 0),
                new ARCSTRUCT("tвз_4", 190, 4, 0),
                new ARCSTRUCT("tвз_5", 192, 4, 0),
                new ARCSTRUCT("tвз_6", 194, 4, 0),
                new ARCSTRUCT("t_1", 196, 4, 0),
                new ARCSTRUCT("t_2", 198, 4, 0),
                new ARCSTRUCT("t_3", 200, 4, 0),
                new ARCSTRUCT("t_4", 202, 4, 0),
                new ARCSTRUCT("t_5", 204, 4, 0),
                new ARCSTRUCT("t_6", 206, 4, 0),
                new ARCSTRUCT("P_1", 208, 4, 0),
                new ARCSTRUCT("P_2", 210, 4, 0),
                new ARCSTRUCT("P_3", 212, 4, 0),
                new ARCSTRUCT("P_4", 214, 4, 0),
                new ARCSTRUCT("P_5", 216, 4, 0),
                new ARCSTRUCT("P_6", 218, 4, 0),
                new ARCSTRUCT("tхв", 220, 4, 0),
                new ARCSTRUCT("Pхв", 222, 4, 0),
                new ARCSTRUCT("Vхв", 224, 7, 0),
                new ARCSTRUCT("tнв", 232, 3, 0)
            },
            new[]
            {
                new ARCSTRUCT("M1", 4, 7, 0),
                new ARCSTRUCT("M2", 12, 7, 0),
                new ARCSTRUCT("M3", 20, 7, 0),
                new ARCSTRUCT("M4", 28, 7, 0),
                new ARCSTRUCT("M5", 36, 7, 0),
                new ARCSTRUCT("M6", 44, 7, 0),
                new ARCSTRUCT("V1", 52, 7, 0),
                new ARCSTRUCT("V2", 60, 7, 0),
                new ARCSTRUCT("V3", 68, 7, 0),
                new ARCSTRUCT("V4", 76, 7, 0),
                new ARCSTRUCT("V5", 84, 7, 0),
                new ARCSTRUCT("V6", 92, 7, 0),
                new ARCSTRUCT("tвз1", 100, 4, 0),
                new ARCSTRUCT("tвз2", 102, 4, 0),
                new ARCSTRUCT("tвз3", 104, 4, 0),
                new ARCSTRUCT("tвз4", 106, 4, 0),
                new ARCSTRUCT("tвз5", 108, 4, 0),
                new ARCSTRUCT("tвз6", 110, 4, 0),
                new ARCSTRUCT("t1", 112, 4, 0),
                new ARCSTRUCT("t2", 114, 4, 0),
                new ARCSTRUCT("t3", 116, 4, 0),
                new ARCSTRUCT("t4", 118, 4, 0),
                new ARCSTRUCT("t5", 120, 4, 0),
                new ARCSTRUCT("t6", 122, 4, 0),
                new ARCSTRUCT("P1", 124, 4, 0),
                new ARCSTRUCT("P2", 126, 4, 0),
                new ARCSTRUCT("P3", 128, 4, 0),
                new ARCSTRUCT("P4", 130, 4, 0),
                new ARCSTRUCT("P5", 132, 4, 0),
                new ARCSTRUCT("P6", 134, 4, 0)
            },
            new[]
            {
                new ARCSTRUCT("TоткГВС", 4, 1, 0),
                new ARCSTRUCT("M1гвс", 8, 7, 0),
                new ARCSTRUCT("M2гвс", 16, 7, 0),
                new ARCSTRUCT("M3гвс", 24, 7, 0),
                new ARCSTRUCT("V1гвс", 32, 7, 0),
                new ARCSTRUCT("V2гвс", 40, 7, 0),
                new ARCSTRUCT("V3гвс", 48, 7, 0),
                new ARCSTRUCT("tгвс", 56, 4, 0),
                new ARCSTRUCT("Pгвс", 58, 4, 0)
            },
            new[]
            {
                new ARCSTRUCT("Wраб", 4, 0, 0),
                new ARCSTRUCT("WGmin", 8, 0, 0),
                new ARCSTRUCT("WGmax", 12, 0, 0),
                new ARCSTRUCT("Wdt", 16, 0, 0),
                new ARCSTRUCT("Wотк", 20, 0, 0),
                new ARCSTRUCT("Wнс", 24, 0, 0),
                new ARCSTRUCT("WG3min", 28, 0, 0),
                new ARCSTRUCT("WG3max", 32, 0, 0),
                new ARCSTRUCT("Wпит", 36, 0, 0),
                new ARCSTRUCT("Wут", 40, 0, 0)
            },

            // hourly
            new[]
            {
                new ARCSTRUCT("Tнар", 4, 1, 0),
                new ARCSTRUCT("Tпит", 8, 1, 0),
                new ARCSTRUCT("Tотк", 12, 1, 0),
                new ARCSTRUCT("Tнс", 16, 1, 0),
                new ARCSTRUCT("Tреж", 20, 1, 0),
                new ARCSTRUCT("Tнс1", 24, 1, 0),
                new ARCSTRUCT("Tнс4", 28, 1, 0),
                new ARCSTRUCT("TGнп", 32, 1, 0),
                new ARCSTRUCT("TGвп", 36, 1, 0),
                new ARCSTRUCT("TG3нп", 40, 1, 0),
                new ARCSTRUCT("TG3вп", 44, 1, 0),
                new ARCSTRUCT("СтатусТС", 48, 1, 0),
                new ARCSTRUCT("Отказы_1", 52, 1, 0),
                new ARCSTRUCT("Отказы_2", 56, 4, 0),
                new ARCSTRUCT("НС_1", 58, 1, 0),
                new ARCSTRUCT("НС_2", 62, 4, 0),
                new ARCSTRUCT("W1тс", 64, 7, 0),
                new ARCSTRUCT("W2тс", 72, 7, 0),
                new ARCSTRUCT("W3тс", 80, 7, 0),
                new ARCSTRUCT("M1тс", 88, 7, 0),
                new ARCSTRUCT("M2тс", 96, 7, 0),
                new ARCSTRUCT("M3тс", 104, 7, 0),
                new ARCSTRUCT("V1тс", 112, 7, 0),
                new ARCSTRUCT("V2тс", 120, 7, 0),
                new ARCSTRUCT("V3тс", 128, 7, 0),
                new ARCSTRUCT("M_1", 136, 0, 0),
                new ARCSTRUCT("M_2", 140, 0, 0),
                new ARCSTRUCT("M_3", 144, 0, 0),
                new ARCSTRUCT("M_4", 148, 0, 0),
                new ARCSTRUCT("M_5", 152, 0, 0),
                new ARCSTRUCT("M_6", 156, 0, 0),
                new ARCSTRUCT("V_1", 160, 0, 0),
                new ARCSTRUCT("V_2", 164, 0, 0),
                new ARCSTRUCT("V_3", 168, 0, 0),
                new ARCSTRUCT("V_4", 172, 0, 0),
                new ARCSTRUCT("V_5", 176, 0, 0),
                new ARCSTRUCT("V_6", 180, 0, 0),
                new ARCSTRUCT("tвз_1", 184, 4, 0),
                new ARCSTRUCT("tвз_2", 186, 4, 0),
                new ARCSTRUCT("tвз_3", 188, 4, 0),
                new ARCSTRUCT("tвз_4", 190, 4, 0),
                new ARCSTRUCT("tвз_5", 192, 4, 0),
                new ARCSTRUCT("tвз_6", 194, 4, 0),
                new ARCSTRUCT("t_1", 196, 4, 0),
                new ARCSTRUCT("t_2", 198, 4, 0),
                new ARCSTRUCT("t_3", 200, 4, 0),
                new ARCSTRUCT("t_4", 202, 4, 0),
                new ARCSTRUCT("t_5", 204, 4, 0),
                new ARCSTRUCT("t_6", 206, 4, 0),
                new ARCSTRUCT("P_1", 208, 4, 0),
                new ARCSTRUCT("P_2", 210, 4, 0),
                new ARCSTRUCT("P_3", 212, 4, 0),
                new ARCSTRUCT("P_4", 214, 4, 0),
                new ARCSTRUCT("P_5", 216, 4, 0),
                new ARCSTRUCT("P_6", 218, 4, 0),
                new ARCSTRUCT("tхв", 220, 4, 0),
                new ARCSTRUCT("Pхв", 222, 4, 0),
                new ARCSTRUCT("Vхв", 224, 7, 0),
                new ARCSTRUCT("tнв", 232, 3, 0),
                new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
                new ARCSTRUCT("M1", 4, 7, 0),
                new ARCSTRUCT("M2", 12, 7, 0),
                new ARCSTRUCT("M3", 20, 7, 0),
                new ARCSTRUCT("M4", 28, 7, 0),
                new ARCSTRUCT("M5", 36, 7, 0),
                new ARCSTRUCT("M6", 44, 7, 0),
                new ARCSTRUCT("V1", 52, 7, 0),
                new ARCSTRUCT("V2", 60, 7, 0),
                new ARCSTRUCT("V3", 68, 7, 0),
                new ARCSTRUCT("V4", 76, 7, 0),
                new ARCSTRUCT("V5", 84, 7, 0),
                new ARCSTRUCT("V6", 92, 7, 0),
                new ARCSTRUCT("tвз1", 100, 4, 0),
                new ARCSTRUCT("tвз2", 102, 4, 0),
                new ARCSTRUCT("tвз3", 104, 4, 0),
                new ARCSTRUCT("tвз4", 106, 4, 0),
                new ARCSTRUCT("tвз5", 108, 4, 0),
                new ARCSTRUCT("tвз6", 110, 4, 0),
                new ARCSTRUCT("t1", 112, 4, 0),
                new ARCSTRUCT("t2", 114, 4, 0),
                new ARCSTRUCT("t3", 116, 4, 0),
                new ARCSTRUCT("t4", 118, 4, 0),
                new ARCSTRUCT("t5", 120, 4, 0),
                new ARCSTRUCT("t6", 122, 4, 0),
                new ARCSTRUCT("P1", 124, 4, 0),
                new ARCSTRUCT("P2", 126, 4, 0),
                new ARCSTRUCT("P3", 128, 4, 0),
                new ARCSTRUCT("P4", 130, 4, 0),
                new ARCSTRUCT("P5", 132, 4, 0),
                new ARCSTRUCT("P6", 134, 4, 0),
                new ARCSTRUCT("ДатаВремя2", 0, 5, 0),
                new ARCSTRUCT("TоткГВС", 4, 1, 0),
                new ARCSTRUCT("M1гвс", 8, 7, 0),
                new ARCSTRUCT("M2гвс", 16, 7, 0),
                new ARCSTRUCT("M3гвс", 24, 7, 0),
                new ARCSTRUCT("V1гвс", 32, 7, 0),
                new ARCSTRUCT("V2гвс", 40, 7, 0),
                new ARCSTRUCT("V3гвс", 48, 7, 0),
                new ARCSTRUCT("tгвс", 56, 4, 0),
                new ARCSTRUCT("Pгвс", 58, 4, 0)
            }
        };
    }
}
