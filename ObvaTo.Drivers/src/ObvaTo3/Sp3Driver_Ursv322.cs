/*
 * Builds request frames and decodes replies for a device addressed with Modbus-style function
 * codes, keyed by each task's format number, register address (m_ReadCode) and read/write flag.
 * FillRequestRead or FillRequestWrite appends a frame to Request. When the reply arrives,
 * UnpackAnswer runs CheckAnswer to match the function byte, then either decodes archive records
 * (formats 15 and 16) itself or passes the bytes through UnpackFormat and Algoritm to get text.
 * Results go back into myTask.m_Answer as tab-prefixed fields, each ended by a 0x0C byte, and
 * successful paths set bClear to false. For writes, FillRequestWrite leaves the written value as
 * text in m_Answer, and the write branch of UnpackFormat parses it back, so the two calls must run
 * in that order on the same task.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Subclass of Sp3Driver that overrides three request and reply hooks; every private member
    /// below is a helper reached from UnpackAnswer.
    /// </summary>
    class Sp3Driver_Ursv322 : Sp3Driver
    {

        /// <summary>
        /// Writes the column labels for an archive, each as a tab-prefixed field ended by 0x0C:
        /// eight labels for read codes 0, 1 and 2 and two for read code 3. These are the same
        /// counts as the value fields UnpackAnswer emits after the timestamp and DopUkazatel for
        /// those codes. Any other read code leaves m_Answer unchanged.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {

            switch (myTask.m_ReadCode)
            {

                case 0:
                case 1:
                case 2:
                     myTask.m_Answer = "\t" + "Vплюс" + "\x0C";
                     myTask.m_Answer += "\t" + "Vминус" + "\x0C";
                     myTask.m_Answer += "\t" + "НС" + "\x0C";
                     myTask.m_Answer += "\t" + "Tнар" + "\x0C";
                     myTask.m_Answer += "\t" + "TНС" + "\x0C";
                     myTask.m_Answer += "\t" + "P" + "\x0C";
                     myTask.m_Answer += "\t" + "Pmin" + "\x0C";
                     myTask.m_Answer += "\t" + "Pmax" + "\x0C";
                    break;

                case 3:
                    myTask.m_Answer = "\t" + "ДатаВремя" + "\x0C";
                    myTask.m_Answer += "\t" + "Режим" + "\x0C";
                    break;
            }
        }

        /// <summary>
        /// Picks the function byte the reply must start with from the format and, for most formats,
        /// from the read/write flag (0 read, nonzero write), then compares it with Answer[0]. It
        /// returns 0 on a match. It returns 60 or 50 when the byte is that code with bit 7 set (the
        /// exception form). It returns 52 for any other byte, 51 for a reply under two bytes and 2
        /// for an unknown format.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {

            // Two bytes are required because the exception path below reads Answer[1].
            if (Answer.GetSize() < 2) return 51;

            int iHREF;
            switch (iFormat)
            {

                // Two-register formats expect read holding registers (0x03) or write multiple
                // registers (0x10), which is what FillRequestRead and FillRequestWrite send for
                // formats 1 and 3.
                case 1:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                case 3:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                // Single-register formats are written with 0x06, so the write reply starts with
                // 0x06.
                case 5:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x06;
                    break;

                case 7:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x06;
                    break;

                case 9:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x06;
                    break;

                case 11:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x06;
                    break;

                // Format 13 is always sent as a bare 0x11 by FillRequestRead, so the flag is not
                // consulted.
                case 13:
                    iHREF = 0x11;
                    break;

                case 14:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                // Archive formats send 0x11 for the header query when m_mLen and m_mStart are both
                // zero and 0x41 otherwise, mirroring FillRequestRead; the read/write flag plays no
                // part.
                case 15:
                    if ((m_mLen == 0) && (m_mStart == 0)) iHREF = 0x11;
                    else iHREF = 0x41;
                    break;

                case 16:
                    if ((m_mLen == 0) && (m_mStart == 0)) iHREF = 0x11;
                    else iHREF = 0x41;
                    break;

                case 17:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                // Input-register formats are only read, so 0x04 is expected whatever the flag
                // says.
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 31:
                    iHREF = 0x04;
                    break;

                case 32:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                case 33:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x10;
                    break;

                // These formats read with 0x04 but expect 0x10 on a write reply.
                case 20:
                case 22:
                case 23:
                case 24:
                    if (iFlag == 0) iHREF = 0x04;
                    else iHREF = 0x10;
                    break;

                case 30:
                    if (iFlag == 0) iHREF = 0x03;
                    else iHREF = 0x06;
                    break;

                // Format 35 uses the coil codes: 0x01 to read and 0x05 to write.
                case 35:
                    if (iFlag == 0) iHREF = 0x01;
                    else iHREF = 0x05;
                    break;

                default:
                    return 2;

            }

            byte bHREF;

            bHREF = (byte)iHREF;
            if (Answer.GetAt(0) == bHREF) return 0;
            // Example: with an expected code of 0x06, a reply 0x86 0x02 returns 60, a reply 0x86
            // 0x04 returns 50 and a reply starting 0x83 returns 52.
            bHREF = (byte)(iHREF | 0x80);
            if (Answer.GetAt(0) == bHREF)
            {

                bHREF = Answer.GetAt(1);
                // Exception codes 2 and 3 give 60, which UnpackAnswer turns into a no-data record
                // for archive formats 15 and 16 instead of an error.
                if ((bHREF == 0x02) || (bHREF == 0x03)) return 60;

                return 50;
            }

            return 52;
        }

        /// <summary>
        /// Decodes the value of a non-archive reply into one of the ref outputs and sets iDataType
        /// to say which one Algoritm should print. Read replies carry a byte count at index 1 and
        /// big-endian data from index 2. Write replies echo the register address at indexes 1–2
        /// and, for multi-register writes, the register count at 3–4. It returns 51 for a short
        /// reply, 53 for an address mismatch, 22 for a count mismatch, 54 for a wrong byte count,
        /// 23 when m_Answer cannot be parsed and 2 for an unknown format.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {

            uint dwTmp;
            switch (myTask.m_Format)
            {

                case 1:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2–5 are reversed because BitConverter reads in host order; on a
                        // little-endian host the big-endian bytes 00 00 01 2C read as 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        // A 0x10 write reply echoes the start register and the register count.
                        // Both are checked against what FillRequestWrite sent: m_ReadCode and 2.
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        dwTmp = Answer.GetAt(3);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(4);
                        if (dwTmp != 0x02) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The write reply holds no value, so the number reported is the one
                        // FillRequestWrite stored as text in m_Answer.
                        if (!myTask.m_Answer.Scanf(out dwValue)) return 23;

                    }
                    break;

                case 2:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        dwTmp = Answer.GetAt(3);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(4);
                        if (dwTmp != 0x02) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!myTask.m_Answer.Scanf(out dwValue)) return 23;

                    }
                    break;

                case 32:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        dwTmp = Answer.GetAt(3);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(4);
                        if (dwTmp != 0x02) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!myTask.m_Answer.Scanf(out dwValue)) return 23;

                    }
                    break;

                case 3:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // The same reversal applies to a float: 3F C0 00 00 reads as 1.5.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        // For format 3 writes, the echoed register is checked against m_ReadCode
                        // at stage 0 and against m_WriteCode at any later stage.
                        if ((myTask.iStage == 0) && (dwTmp != myTask.m_ReadCode)) return 53;
                        if ((myTask.iStage != 0) && (dwTmp != myTask.m_WriteCode)) return 53;
                        dwTmp = Answer.GetAt(3);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(4);
                        if (dwTmp != 0x02) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!myTask.m_Answer.Scanf(out flValue)) return 23;

                    }
                    break;

                // Format 4 is read-only input data, so the read/write flag is ignored.
                case 4:
                    if (Answer.GetSize() < 6) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case 5:
                    if (iFlagReadWrite == 0)
                    {

                        // For a one-register read, the byte count at index 1 must be 2, and only
                        // the low byte at index 3 is kept.
                        if (Answer.GetSize() < 4) return 51;
                        if (Answer.GetAt(1) != 0x02) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);

                    }
                    else
                    {

                        // A 0x06 write reply echoes the address at 1–2 and the value at 3–4; the
                        // low byte of the echoed value becomes the result.
                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(4);
                    }
                    break;

                case 6:
                    if (Answer.GetSize() < 4) return 51;
                    if (Answer.GetAt(1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);
                    break;

                case 9:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 4) return 51;
                        if (Answer.GetAt(1) != 0x02) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The two data bytes at indexes 2–3 are big-endian, so 01 00 gives 256.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);

                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Here the echoed value at indexes 3–4 is the result, not text from
                        // m_Answer.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);

                    }
                    break;

                case 10:
                    if (Answer.GetSize() < 4) return 51;
                    if (Answer.GetAt(1) != 0x02) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;

                case 13:
                    if (Answer.GetSize() < 2) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text starts at index 2 and stops at the first zero byte or at the end of the
                    // reply; it is decoded with code page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;

                case 24:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 10) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // Eight data bytes: a signed 32-bit whole part at 2–5 plus a float at 6–9.
                        // For example, 1234 and 0.5 give 1234.5.
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue = dValue + BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        // Format 24 write replies must echo m_WriteCode and a count of 4
                        // registers.
                        if (dwTmp != myTask.m_WriteCode) return 53;
                        dwTmp = Answer.GetAt(3);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(4);
                        if (dwTmp != 0x04) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!myTask.m_Answer.Scanf(out dValue)) return 23;

                    }
                    break;

                case 35:
                    if (iFlagReadWrite == 0)
                    {

                        if (Answer.GetSize() < 3) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // A 0x01 reply holds the byte count at index 1 and the coil bits at index
                        // 2; the whole byte is returned.
                        wValue = Answer.GetAt(2);

                    }
                    else
                    {

                        if (Answer.GetSize() < 5) return 51;
                        dwTmp = Answer.GetAt(1);
                        dwTmp = (dwTmp << 8) | Answer.GetAt(2);
                        if (dwTmp != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The echoed coil value is not decoded; the "0" or "1" that
                        // FillRequestWrite stored in m_Answer is returned instead.
                        if (!myTask.m_Answer.Scanf(out wValue)) return 23;

                    }
                    break;

                default:
                    return 2;

            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded value into text in Value. Algorithm code 5 treats dwValue as a seconds
        /// count and formats it as a date, whatever iDataType says. Otherwise the field named by
        /// iDataType is printed, with floats and doubles shown to seven significant digits in
        /// invariant culture, so the decimal separator is a dot. It returns 9 when iDataType names
        /// no known type.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {

            switch (myTask.m_AlgorithmCode)
            {
                case 5:
                    Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
                    break;
                default:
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
        /// Returns 11 without touching any argument, so UnpackAnswer ends with 11 for every task
        /// whose m_UnitsID is 36.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {

            return 11;
        }

        /// <summary>
        /// Builds a placeholder archive record for when the device has no matching data. The
        /// timestamp is the last second of the task's hour for read code 0 and of its day for any
        /// other code, followed by the DopUkazatel field and the "Нет данных" (no data) field. For
        /// example, a task time of 14:20 with read code 0 gives 14:59:59.
        /// </summary>
        private string GetWrongDate(DateTime myDate, int ReadCode)
        {

            string strMyAnswer;
            if (ReadCode == 0)
            {
                strMyAnswer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), Sp3DriverHelper.GetHour(myDate), 59, 59), true, 1);
            }
            else
            {
                strMyAnswer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), 23, 59, 59), true, 1);
            }

            strMyAnswer += "\t" + "DopUkazatel" + "\x0C";
            strMyAnswer += "\t" + "Нет данных" + "\x0C";

            return strMyAnswer;
        }

        /// <summary>
        /// Decodes a reply into myTask.m_Answer. The ver4 'X' case passes through without looking
        /// at the reply. Otherwise CheckAnswer's verdict picks the path: device exceptions become
        /// no-data, not-supported or rejected text, and archive formats 15 and 16 are decoded here.
        /// Every other format goes through UnpackFormat, a unit lookup, and then Algoritm or
        /// SpecAlgoritm. It returns 100 or 101 for rejected or unsupported requests and passes
        /// other helper failure codes through.
        /// </summary>
        override internal int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, System.Collections.Generic.List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // After UnpackFormat only the output named by iDataType is meaningful; the others keep
            // these zero defaults.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            int i;
            int iRet;
            string Value = "", Unit = "";
            // When ver4 is 'X', the reply bytes are not inspected; a ':' is prefixed to whatever
            // m_Answer already holds and 0 is returned.
            if ((ushort)myTask.ver4 == 'X')
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return 0;
            }

            iRet = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            // Both codes mean the device answered with an exception frame.
            if ((iRet == 50) || (iRet == 60))
            {
                // Exception code 2 or 3 on a time-based archive read is reported as GetWrongDate's
                // placeholder for the task time, and 0 is returned.
                if ((iRet == 60) && (myTask.m_Format == 15))
                {
                    DateTime timeNow = myTask.taskTime;
                    myTask.m_Answer = GetWrongDate(timeNow, myTask.m_ReadCode);
                    myTask.bClear = false;
                    return 0;
                }

                // For indexed archive records (format 16), the placeholder carries the requested
                // record number m_mStart in place of a timestamp.
                if ((iRet == 60) && (myTask.m_Format == 16))
                {
                    DateTime timeNow = myTask.taskTime;
                    string strMyAnswer;
                    strMyAnswer = "\t" + String.Format("{0}", myTask.m_mStart) + "\x0C";
                    strMyAnswer += "\t" + "DopUkazatel" + "\x0C";
                    strMyAnswer += "\t" + "Нет данных" + "\x0C";

                    myTask.m_Answer = strMyAnswer;
                    myTask.bClear = false;
                    return 0;
                }

                // Any other exception returns 101 with not-supported text for a read, or 100 with
                // rejected text for a write.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\t" + "Функция не поддерживается" + "\x0C";
                    myTask.bClear = false;
                    return 101;
                }
                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\x0C";
                myTask.bClear = false;
                return 100;
            }
            if (iRet != 0) return iRet;

            // Archive formats are decoded entirely here and never reach UnpackFormat.
            if ((myTask.m_Format == 15) || (myTask.m_Format == 16))
            {

                // Both being zero means FillRequestRead sent the 0x11 header query, so the reply
                // content is ignored and only the column labels are returned.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {

                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;

                }

                uint dwSecs;
                DateTime timeNow;
                DateTime timeThen;
                bool bFlag;
                // Read codes 0, 1 and 2 return a timed record whose period is an hour, a day or a
                // month respectively, as the boundary checks below show. Code 3 returns an indexed
                // record.
                switch (myTask.m_ReadCode)
                {

                    case 0:
                    case 1:
                    case 2:
                        if (Answer.GetSize() < 2) return 51;
                        if (Answer.GetAt(0) == 0xc1)
                        {
                            timeNow = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(timeNow, myTask.m_ReadCode);
                            myTask.bClear = false;
                            break;
                        }
                        
                        // Bytes 2–5 hold the record time as a big-endian seconds count, which
                        // TranslateSecsToDate converts to a DateTime.
                        dwSecs = Answer.GetAt(2);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(3);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(4);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(5);
                        timeThen = Sp3DriverHelper.TranslateSecsToDate(dwSecs);

                        timeNow = myTask.taskTime;

                        // A record whose time equals the task time is accepted outright. Otherwise
                        // it must fall inside the task's period widened by three minutes on each
                        // side.
                        bFlag = true;
                        if (timeNow != timeThen)
                        {
                            switch (myTask.m_ReadCode)
                            {

                                // Example: task time 10:20 and record time 11:01. The record is
                                // later, so the limit is 10:59:59 plus 3 minutes, which is
                                // 11:02:59, and the record is accepted; a record at 11:05 would be
                                // rejected. An earlier record must be at or after 09:57:00.
                                case 0:
                                    bFlag = false;
                                    TimeSpan tsDelta = new TimeSpan(0, 0, 3, 0);
                                    if (timeNow < timeThen)
                                    {

                                        timeNow = new DateTime(Sp3DriverHelper.GetYear(timeNow), Sp3DriverHelper.GetMonth(timeNow), Sp3DriverHelper.GetDay(timeNow), Sp3DriverHelper.GetHour(timeNow), 59, 59); 
                                        timeNow = timeNow + tsDelta;

                                        if (timeNow >= timeThen) bFlag = true;

                                    }
                                    else {

                                        timeNow = new DateTime(Sp3DriverHelper.GetYear(timeNow), Sp3DriverHelper.GetMonth(timeNow), Sp3DriverHelper.GetDay(timeNow), Sp3DriverHelper.GetHour(timeNow), 0, 0); 
                                        timeNow = timeNow - tsDelta;

                                        if (timeNow <= timeThen) bFlag = true;
                                    }
                                    break;

                                // Daily period: a record is accepted from 23:57:00 of the previous
                                // day up to 00:02:59 after the task's day ends.
                                case 1:
                                    bFlag = false;
                                    TimeSpan tsDelta1 = new TimeSpan(0, 0, 3, 0);
                                    if (timeNow < timeThen)
                                    {

                                        timeNow = new DateTime(Sp3DriverHelper.GetYear(timeNow), Sp3DriverHelper.GetMonth(timeNow), Sp3DriverHelper.GetDay(timeNow), 23, 59, 59);
                                        timeNow = timeNow + tsDelta1;

                                        if (timeNow >= timeThen) bFlag = true;

                                    }
                                    else
                                    {

                                        timeNow = new DateTime(Sp3DriverHelper.GetYear(timeNow), Sp3DriverHelper.GetMonth(timeNow), Sp3DriverHelper.GetDay(timeNow), 0, 0, 0);
                                        timeNow = timeNow - tsDelta1;

                                        if (timeNow <= timeThen) bFlag = true;
                                    }
                                    break;

                                // Monthly period: the upper limit is 23:59:59 on the last day of
                                // the task's month, found with DaysInMonth, plus 3 minutes. The
                                // lower limit is midnight on the first of the month minus 3
                                // minutes.
                                case 2:
                                    bFlag = false;
                                    int iDay, iMonth, iYear;
                                    TimeSpan tsDelta2 = new TimeSpan(0, 0, 3, 0);
                                    if (timeNow < timeThen)
                                    {
                                        iMonth = Sp3DriverHelper.GetMonth(timeNow);
                                        iYear = Sp3DriverHelper.GetYear(timeNow);
                                        iDay = DateTime.DaysInMonth(iYear, iMonth);
                                        timeNow = new DateTime(iYear, iMonth, iDay, 23, 59, 59);
                                        timeNow = timeNow + tsDelta2;

                                        if (timeNow >= timeThen) bFlag = true;

                                    }
                                    else
                                    {

                                        iMonth = Sp3DriverHelper.GetMonth(timeNow);
                                        iYear = Sp3DriverHelper.GetYear(timeNow);
                                        timeNow = new DateTime(iYear, iMonth, 1, 0, 0, 0);
                                        timeNow = timeNow - tsDelta2;

                                        if (timeNow <= timeThen) bFlag = true;
                                    }
                                    break;

                            }

                        }

                        // The reply length is checked only after the record is accepted: hourly
                        // records need at least 28 bytes and the others at least 40.
                        if (bFlag)
                        {
                            if (myTask.m_ReadCode == 0)
                            {
                                if (Answer.GetSize() < 28) return 51;
                            }
                            else
                            {
                                if (Answer.GetSize() < 40) return 51;
                            }

                            // An accepted record is labelled with the device's own time, not the
                            // task time.
                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(timeThen, true, 1);

                            myTask.m_Answer += "\t" + "DopUkazatel" + "\x0C";

                            // Data starts after the function byte, byte count and 4-byte
                            // timestamp. Eight value fields follow, the same count as FillStruct's
                            // labels for these codes.
                            int iFrom = 6;
                            // The first two values are 4-byte floats in hourly records. Longer
                            // periods store each as a 4-byte unsigned whole part plus a 4-byte
                            // float added to it, so 1000 and 0.25 give 1000.25.
                            for (i = 0; i < 2; i++)
                            {
                                if (myTask.m_ReadCode == 0)
                                {
                                    myTask.m_Answer += "\t" + Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(iFrom).Take(4).Reverse().ToArray(), 0)) + "\x0C";
                                    iFrom += 4;
                                }
                                else
                                {
                                    double dvalue, dsign;
                                    dvalue = BitConverter.ToUInt32(Answer.Skip(iFrom).Take(4).Reverse().ToArray(), 0);
                                    dsign = BitConverter.ToSingle(Answer.Skip(iFrom + 4).Take(4).Reverse().ToArray(), 0);
                                    dvalue += dsign;

                                    myTask.m_Answer += "\t" + dvalue.ToString("G7", CultureInfo.InvariantCulture) + "\x0C";
                                    iFrom += 8;
                                }
                            }

                            // Next comes one 16-bit field, then two fields that are 16-bit in
                            // hourly records and 32-bit in others, then three 16-bit fields. The
                            // last field ends at offset 26 in hourly records and at 38 in the
                            // others.
                            myTask.m_Answer += "\t" + BitConverter.ToUInt16(Answer.Skip(iFrom).Take(2).Reverse().ToArray(), 0) + "\x0C"; ;
                            iFrom += 2;

                            for (i = 0; i < 2; i++)
                            {
                                if (myTask.m_ReadCode == 0)
                                {
                                    myTask.m_Answer += "\t" + BitConverter.ToUInt16(Answer.Skip(iFrom).Take(2).Reverse().ToArray(), 0) + "\x0C"; ;
                                    iFrom += 2;
                                }
                                else
                                {
                                    myTask.m_Answer += "\t" + BitConverter.ToUInt32(Answer.Skip(iFrom).Take(4).Reverse().ToArray(), 0) + "\x0C"; ;
                                    iFrom += 4;
                                }
                            }

                            for (i = 0; i < 3; i++)
                            {
                                myTask.m_Answer += "\t" + BitConverter.ToUInt16(Answer.Skip(iFrom).Take(2).Reverse().ToArray(), 0) + "\x0C"; ;
                                iFrom += 2;
                            }

                            myTask.bClear = false;
                            break;
                        }
                        else
                        {
                            // A record outside the widened period is reported as a no-data
                            // placeholder for the task time rather than with a mismatched time.
                            timeNow = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(timeNow, myTask.m_ReadCode);
                            myTask.bClear = false;
                            break;
                        }


                    // An indexed record echoes the requested number m_mStart, then gives a
                    // timestamp from bytes 2–5 and a 16-bit field from bytes 6–7.
                    case 3:
                        if (Answer.GetSize() < 8) return 51;

                        myTask.m_Answer = "\t" + String.Format("{0}", myTask.m_mStart) + "\x0C";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\x0C";

                        bFlag = true;
                        // When bytes 2 through 6 are all zero, the slot is treated as empty and
                        // gets the no-data text.
                        if ((Answer.GetAt(2) == 0) && (Answer.GetAt(3) == 0) && (Answer.GetAt(4) == 0) && (Answer.GetAt(5) == 0) && (Answer.GetAt(6) == 0))
                        {
                            bFlag = false;
                        }

                        if (!bFlag)
                        {
                            myTask.m_Answer += "\t" + "Нет данных" + "\x0C";
                            myTask.bClear = false;
                            break;
                        }

                        dwSecs = Answer.GetAt(2);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(3);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(4);
                        dwSecs = (dwSecs << 8) | Answer.GetAt(5);
                        // If the seconds count is zero but byte 6 is not, the time field is left
                        // empty and the 16-bit field is still emitted.
                        if (dwSecs == 0)
                        {
                            myTask.m_Answer += "\t" + "" + "\x0C";
                        }
                        else
                        {
                            timeThen = Sp3DriverHelper.TranslateSecsToDate(dwSecs);
                            myTask.m_Answer += Sp3DriverHelper.FormatDateTime(timeThen, true, 0);
                        }

                        myTask.m_Answer += "\t" + BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0) + "\x0C"; 
                        myTask.bClear = false;
                        break;


                    // Any other read code returns 14 and leaves m_Answer unchanged.
                    default:
                        return 14;

                }

                return 0;

            }
            
            // Non-archive formats start by decoding the raw value.
            iRet = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, 
            ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // Code 22 means a write reply echoed the wrong register count; it is reported the same
            // way as a device rejection.
            if (iRet == 22)
            {
                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\x0C";
                myTask.bClear = false;
                return 100;
            }
            if (iRet != 0) return iRet;

            // Unit 36 skips the unit lookup and goes to SpecAlgoritm.
            if (myTask.m_UnitsID != 36)
            {

                // Linear search for the unit text. If the loop finishes without a match, i equals
                // the list size and 6 is returned; this includes an empty list.
                for (i = 0; i < Units.GetSize(); i++)
                {

                    if (myTask.m_UnitsID == Units.GetAt(i).m_UnitsID)
                    {

                        Unit = Units.GetAt(i).m_sUnitsSI;
                        break;

                    }
                }

                if (i == Units.GetSize()) return 6;

                iRet = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (iRet != 0) return iRet;

            }
            else
            {
                iRet = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (iRet != 0) return iRet;
            }

            // Final form is a single record: a tab, the value, a tab, the unit text and 0x0C.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\x0C";
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Appends a write frame for the task's register to Request. For formats 1, 32, 3 and 35 it
        /// also stores the value as text in m_Answer, which UnpackFormat reports when the reply
        /// arrives. It returns 13 when NewValue cannot be parsed for the format, 38 for a format it
        /// cannot write, and 0 otherwise.
        /// </summary>
        override internal int FillRequestWrite(EquipManagerParams parameters,ClientTask myTask, UzelDesc myUzel, System.Collections.Generic.List<byte> Request, string NewValue)
        {
            // A decimal comma is accepted: "1,5" becomes "1.5" before parsing.
            NewValue = NewValue.Replace(",", ".");

            byte bValue;
            ushort shValue;
            uint dwValue;
            float flValue;

            // Algorithm code 5 takes a date, converts it to a seconds count with DateToSecs and
            // rewrites NewValue as that number, so the format cases below parse it as an integer.
            if (myTask.m_AlgorithmCode == 5)
            {
                DateTime myDate;
                if (!NewValue.Scanf(out myDate)) return 13;
                dwValue = Sp3DriverHelper.DateToSecs(myDate);
                NewValue = dwValue.ToString();
            }

            switch (myTask.m_Format)
            {

                case 1:

                    // A 0x10 frame holds the register address, a count of 2 (00 02), a byte count
                    // of 4, then the value with its most significant byte first. For example, 300
                    // gives 00 00 01 2C.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!NewValue.Scanf(out dwValue)) return 13;
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    // UnpackFormat's write branch parses this text back as the reported value.
                    myTask.m_Answer = dwValue.ToString();
                    break;

                case 32:

                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!NewValue.Scanf(out dwValue)) return 13;
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = dwValue.ToString();
                    break;

                case 3:

                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!NewValue.Scanf(out flValue)) return 13;
                    // GetBytes returns host order; reversing it sends the float big-endian on a
                    // little-endian host, so 1.5 goes out as 3F C0 00 00.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    break;

                case 5:

                    // A single-register write (0x06) sends the address, then a 16-bit value whose
                    // high byte is 0 and low byte is the parsed byte. m_Answer is not set for this
                    // format.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!NewValue.Scanf(out bValue)) return 13;
                    Request.Add(0x00);
                    Request.Add(bValue);
                    break;

                case 9:

                    // The same 0x06 frame, but with a full 16-bit value sent high byte first.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!NewValue.Scanf(out shValue)) return 13;
                    Request.Add((byte)(shValue >> 8));
                    Request.Add((byte)(shValue));
                    break;

                case 35:

                    // A coil write (0x05) sends 0xFF00 for any nonzero input and 0x0000 for zero,
                    // and m_Answer holds "1" or "0" to match. For example, "7" sends FF 00.
                    Request.Add(0x05);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));

                    if (!NewValue.Scanf(out dwValue)) return 13;
                    if (dwValue == 0)
                    {
                        shValue = 0x0000;
                        myTask.m_Answer = "0";
                    }
                    else
                    {
                        shValue = 0xff00;
                        myTask.m_Answer = "1";
                    }
                    Request.Add((byte)(shValue >> 8));
                    Request.Add((byte)(shValue));

                    break;

                default:
                    return 38;

            }

            return 0;

        }

        /// <summary>
        /// Appends a read frame chosen by format. Most formats send a function code, the 16-bit
        /// register address from m_ReadCode and a register count; formats 15 and 16 use the archive
        /// layout. It returns 2 for unknown formats, 39 when m_mLen is -1 on an archive format, 40
        /// for a task year before 1970, and 0 otherwise.
        /// </summary>
        override internal int FillRequestRead(EquipManagerParams parameters,ClientTask myTask, UzelDesc myUzel, System.Collections.Generic.List<byte> Request)
        {

            switch (myTask.m_Format)
            {

                // Reads two holding registers (0x03) for 32-bit values.
                case 1:
                case 3:
                case 32:
                case 33:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;

                // The same two-register read, but from input registers (0x04).
                case 2:
                case 4:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;

                // Reads one holding register.
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;

                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;

                // A bare 0x11 with no address; UnpackFormat decodes the reply as text.
                case 13:
                    Request.Add(0x11);
                    break;

                case 14:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;

                // Time-based archive read.
                case 15:
                    if (myTask.m_mLen == -1) return 39;

                    // Both being zero asks for the header with 0x11, and UnpackAnswer then returns
                    // FillStruct's labels.
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // A 0x41 frame carries the archive code from m_ReadCode, then 00 01 01,
                        // then the task time as six single bytes, seconds first.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x01);

                        Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                        Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                        // The year goes out as two digits: years 1970 to 1999 minus 1900, later
                        // years minus 2000.
                        int iYear = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if ((iYear >= 1970) && (iYear <= 1999))
                        {
                            Request.Add((byte)(iYear - 1900));
                        }
                        if (iYear > 1999)
                        {
                            Request.Add((byte)(iYear - 2000));
                        }
                        // For a year before 1970, the five time bytes already appended stay in
                        // Request when 40 is returned.
                        if (iYear < 1970) return 40;
                    }
                    break;

                // Indexed archive read: a 0x41 frame with 00 01 00 and the record number m_mStart
                // sent high byte first; UnpackAnswer echoes m_mStart in its reply text.
                case 16:
                    if (myTask.m_mLen == -1) return 39;

                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x00);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));
                    }
                    break;

                // Reads four holding registers.
                case 17:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;

                // Reads ten holding registers (0x0a).
                case 30:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x0a);
                    break;

                // Reads four input registers. Format 24 sends the same frame and decodes the 8
                // data bytes as a whole part plus a float.
                case 31:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;

                case 24:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;

                // Reads one coil with 0x01; UnpackFormat returns the coil byte.
                case 35:
                    Request.Add(0x01);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;

                default:
                    return 2;

            }

            return 0;
        }

    }
}
