/*
 * Builds request frames for a register-based device protocol and turns the device's replies into
 * display strings stored on a ClientTask. FillRequestRead and FillRequestWrite append a function
 * code, the big-endian register address from m_ReadCode and format-specific counts or value bytes
 * to the caller's Request list, choosing the layout from myTask.m_Format. UnpackAnswer passes each
 * reply through CheckAnswer, which checks that the first byte echoes the request's function code,
 * then UnpackFormat, which decodes the value, then a unit lookup and Algoritm, which formats it.
 * The result goes to myTask.m_Answer as tab-led fields ending in a form feed. Writes share
 * myTask.m_Answer: FillRequestWrite stores the written value there and UnpackFormat parses it back
 * when the write is acknowledged, so the write request must be built before its reply is unpacked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data.Transport;
using static ObvaTo.Drivers.ObvaTo3.Sp3Driver;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the three protocol hooks of Sp3Driver and declares no fields, so each call works
    /// only on its arguments and on the ClientTask passed in.
    /// </summary>
    internal class Sp3Driver_Ro2 : Sp3Driver
    {
        /// <summary>
        /// Derives the function code the reply must start with from the format, the read/write flag
        /// and, for journal and logic-signal reads, whether m_mLen and m_mStart are both zero;
        /// these codes match the first byte FillRequestRead or FillRequestWrite sends. Example:
        /// SP3REQNEWFORMATREAD with iFlag 0 expects 3, so a reply starting 0x03 gives ERR_NONE,
        /// 0x83 0x03 gives ERR_NODATA, 0x83 with any other second byte gives ERR_REQANSWER, and
        /// anything else ERR_BADCODEANSWER.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // Two bytes are the minimum because an error reply carries its error code in byte 1,
            // which is read below.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
            {
                return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
            }

            byte ReadCode;
            switch (iFormat)
            {
                case ClientTask.SP3REQNEWFORMATREAD:
                case ClientTask.SP3REQOLDFORMATREAD:
                case ClientTask.SP3REQWORDARRAYFORMATREAD:
                    // Long reads use 3, and their writes use 16 (0x10), the code FillRequestWrite
                    // sends for the four-byte formats.
                    ReadCode = (iFlag == 0) ? (byte)3 : (byte)16;
                    break;
                case ClientTask.SP3REQNEWFORMATREADSHORT:
                case ClientTask.SP3REQOLDFORMATREADSHORT:
                case ClientTask.SP3REQBYTEFORMATREADSHORT:
                case 8:
                case ClientTask.SP3REQUSHORTFORMATREADSHORT:
                case 12:
                    // Short reads expect 4 with or without the flag, matching the 0x04
                    // FillRequestRead sends for them.
                    ReadCode = 4;
                    break;
                case ClientTask.SP3REQBYTEFORMATREAD:
                case 7:
                case ClientTask.SP3REQUSHORTFORMATREAD:
                case 11:
                    // Byte and ushort formats are written with the single-register code 6, as
                    // FillRequestWrite builds them.
                    ReadCode = (iFlag == 0) ? (byte)3 : (byte)6;
                    break;
                case ClientTask.SP3REQARRAY200FORMATREAD:
                    ReadCode = 17;
                    break;
                case ClientTask.SP3REQJOURNALFORMATREAD:
                case ClientTask.SP3REQLOGICSIGNALREAD:
                    // A journal or logic-signal read with both m_mLen and m_mStart zero is sent as
                    // the bare code 17; otherwise FillRequestRead builds a 0x41 (65) request.
                    ReadCode = (m_mLen == 0 && m_mStart == 0) ? (byte)17 : (byte)65;
                    break;
                case ClientTask.SP3REQOLDFORMATBITWRITE:
                    // The bit-write format is read with code 4, as FillRequestRead builds it, and
                    // expects 16 when the flag is set.
                    ReadCode = (iFlag == 0) ? (byte)4 : (byte)16;
                    break;
                default:
                    // Unknown formats are rejected before any byte is compared.
                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADFORMAT_READ;
            }

            if (Sp3DriverHelper.GetAt(Answer, 0) == ReadCode)    //Если чтение прошло успешно
            {
                return (int)ObvaTo3UnpackAnswerErr.ERR_NONE;
            }
            else
            {
                // An error reply repeats the expected code with the top bit set, so 0x83 for 3;
                // its second byte is then the error code.
                if (Sp3DriverHelper.GetAt(Answer, 0) == (ReadCode | 0x80))   //Если сигнализатор вернул ошибку
                {
                    ReadCode = Sp3DriverHelper.GetAt(Answer, 1);
                    // Only error code 3 is reported as no data, which UnpackAnswer turns into a
                    // text answer instead of a failure.
                    if (ReadCode == (byte)3)
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                    }
                    else
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_REQANSWER;
                    }
                }
                else
                {
                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADCODEANSWER;
                }
            }
        }

        /// <summary>
        /// Decodes the value from a reply that CheckAnswer has accepted, setting iDataType and one
        /// typed ref output per format; the other outputs keep what the caller passed, and chValue,
        /// shValue and dValue are never set here. Reads (iFlagReadWrite 0) take the value from the
        /// reply itself. Acknowledged writes only check the echoed address and count, and take the
        /// value from myTask.m_Answer, where FillRequestWrite left the written number.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            UInt32 m_ReadCode;
            switch (myTask.m_Format)
            {
                case ClientTask.SP3REQNEWFORMATREAD:
                    {
                        // A read reply is code, byte count, then four value bytes, hence the
                        // six-byte minimum.
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 6)
                            {
                                return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                            }
                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            // Bytes 2 to 5 arrive most significant first; reversing them lets
                            // BitConverter decode them on a little-endian host, so 00 00 01 2C
                            // gives 300.
                            dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // A write acknowledgement is code, two address bytes and two count
                            // bytes, so five bytes suffice.
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                            {
                                return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                            }
                            // Bytes 1 and 2 rebuild the 16-bit register address, high byte first;
                            // a mismatch with the task's address comes back as ERR_NODATA, which
                            // UnpackAnswer returns unchanged.
                            m_ReadCode = Sp3DriverHelper.GetAt(Answer, 1);
                            m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            if (m_ReadCode != myTask.m_ReadCode)
                            {
                                return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                            }

                            m_ReadCode = Sp3DriverHelper.GetAt(Answer, 3);
                            m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            // The acknowledged register count must be the 2 that FillRequestWrite
                            // sent; any other count returns 22, which UnpackAnswer shows as
                            // rejected data.
                            if (m_ReadCode != 2)
                            {
                                return 22;
                            }

                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            // The acknowledgement carries no value, so the number is parsed back
                            // from m_Answer, and 23 is returned if that text does not parse.
                            if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            {
                                return 23;
                            }
                        }
                    }
                    break;

                case ClientTask.SP3REQNEWFORMATREADSHORT:
                    {
                        // Same layout as the long read: six bytes with the value at bytes 2 to 5.
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    break;

                case ClientTask.SP3REQOLDFORMATREAD:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // Same byte order as the DWORD case, but the four bytes are taken as an
                        // IEEE single-precision float.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }
                        m_ReadCode = Sp3DriverHelper.GetAt(Answer, 1);
                        m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        // iStage selects which address the acknowledgement must echo: m_ReadCode
                        // at stage 0, m_WriteCode otherwise.
                        if (myTask.iStage == 0)
                        {
                            if (m_ReadCode != myTask.m_ReadCode)
                            {
                                return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                            }
                        }
                        else
                        {
                            if (m_ReadCode != myTask.m_WriteCode)
                            {
                                return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                            }
                        }

                        m_ReadCode = Sp3DriverHelper.GetAt(Answer, 3);
                        m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        if (m_ReadCode != 2)
                        {
                            return 22;
                        }

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // As in the new format, the written float is recovered from m_Answer,
                        // which FillRequestWrite filled with Sp3DriverHelper.Format(fl).
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                        {
                            return 23;
                        }
                    }
                    break;

                case ClientTask.SP3REQOLDFORMATREADSHORT:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case ClientTask.SP3REQBYTEFORMATREAD:
                    if (iFlagReadWrite == 0)
                    {
                        // A single-register read reply is code, byte count 2, then high and low
                        // byte, so four bytes are the minimum.
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }

                        // A byte count other than 2 returns 54 before any value is taken.
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        {
                            return 54;
                        }

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // Only the low byte of the register is kept; reply 03 02 00 2A gives 42,
                        // and the high byte at index 2 is dropped.
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }

                        m_ReadCode = Sp3DriverHelper.GetAt(Answer, 1);
                        m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        // The acknowledgement echoes the address and then the two value bytes
                        // FillRequestWrite sent (0 and the byte), so the value is read back from
                        // byte 4.
                        if (m_ReadCode != myTask.m_ReadCode)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                        }

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;

                case ClientTask.SP3REQBYTEFORMATREADSHORT:
                    // Same checks as the byte read branch; only the function code checked in
                    // CheckAnswer differs.
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                    }

                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                    {
                        return 54;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;

                case ClientTask.SP3REQUSHORTFORMATREAD:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        {
                            return 54;
                        }

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Bytes 2 and 3 form the value high byte first, so 03 02 04 D2 gives 1234.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                        }

                        m_ReadCode = Sp3DriverHelper.GetAt(Answer, 1);
                        m_ReadCode = (m_ReadCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if (m_ReadCode != myTask.m_ReadCode)
                        {
                            return (int)ObvaTo3UnpackAnswerErr.ERR_NODATA;
                        }

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In a write acknowledgement the echoed value starts at index 3, right
                        // after the two address bytes.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;

                case ClientTask.SP3REQUSHORTFORMATREADSHORT:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                    }

                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                    {
                        return 54;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;

                case ClientTask.SP3REQARRAY200FORMATREAD:
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
                    {
                        return (int)ObvaTo3UnpackAnswerErr.ERR_ANSWERTOOSHORT;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The string runs from byte 2 up to the first zero byte or the end of the
                    // reply and is decoded with code page 1251; a three-byte reply whose last byte
                    // is zero gives an empty string.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile((byte c) => (c != 0)).ToArray(), 0);
                    break;

                default:
                    // Any format without a case here, including the journal, logic-signal and
                    // bit-write formats, ends with ERR_BADFORMAT_READ.
                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADFORMAT_READ;
            }
            return (int)ObvaTo3UnpackAnswerErr.ERR_NONE;
        }

        /// <summary>
        /// Turns the decoded value into the display string Value. The four algorithm codes apply
        /// fixed conversions to dwValue or wValue whatever iDataType says; any other code formats
        /// the typed value that iDataType names. Returns ERR_NONE on success and 9 for a type with
        /// no case.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            switch (myTask.m_AlgorithmCode)
            {
                case ClientTask.ALG_SECSDATATIME:
                    // dwValue is taken as a count of seconds and converted to a date before
                    // formatting.
                    Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in dwValue), false, 0);
                    break;

                case ClientTask.ALG_TIMEHHMMSS:
                {
                        // Hours include whole days, so they can exceed 23: 90061 seconds is 1 day,
                        // 1 hour, 1 minute, 1 second and shows as 25-01-01, the hyphenated form
                        // FillRequestWrite parses back.
                        TimeSpan span = TimeSpan.FromSeconds(dwValue);

                        Value =   	(span.Days * 24 + span.Hours).ToString("D2") + '-' +
                                        span.Minutes.ToString("D2") + '-' +
                                        span.Seconds.ToString("D2");
                }
                    break;

                case ClientTask.ALG_TIMEHHMM:
                {
                        // wValue is a count of minutes, so 1440 shows as 24-00 and 750 as 12-30.
                        TimeSpan span = TimeSpan.FromMinutes(wValue);

                        Value = (span.Days * 24 + span.Hours).ToString("D2") + '-' + span.Minutes.ToString("D2");
                }
                    break;
                case ClientTask.ALG_DIVIDE1TO1000:
                {
                        // Reads wValue, which UnpackFormat fills only for the ushort formats; 1234
                        // is shown as 1.234, with three decimals and a dot whatever the current
                        // culture.
                        float flTemp = wValue;
                        flTemp /= 1000;
                        Value = flTemp.ToString("f3", System.Globalization.CultureInfo.InvariantCulture);
                }
                    break;
                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
                            // G7 with the invariant culture gives up to seven significant digits
                            // and always a dot as separator.
                            Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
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
                            Value = dValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        default:
                            // A type with no case returns 9 and leaves Value unchanged.
                            return 9;
                    }
                    break;
            }

            return (int)ObvaTo3UnpackAnswerErr.ERR_NONE;
        }

        /// <summary>
        /// Returns 11 without touching any argument, so UnpackAnswer ends with 11 whenever this
        /// path is taken.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            return 11;
        }

        /// <summary>
        /// Handles one reply in three stages, any of which may end it early: CheckAnswer checks the
        /// leading code, UnpackFormat decodes the value, and the unit lookup with Algoritm or
        /// SpecAlgoritm builds the text. Device error replies become text answers in m_Answer,
        /// while local decoding failures are returned as codes with m_Answer left as it was. Every
        /// path that writes m_Answer also sets bClear to false.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel,
            byte[] Answer,
            List<UnitsDescription> Units,
            int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;

            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            string strValue = "";
            // Each typed value starts at zero or empty, so one that UnpackFormat does not set
            // formats as 0.
            double dValue = 0;

            int iRet;

            string Value = "";
            string Unit = "";

            iRet = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            // A device error other than code 3 ends here with a message, and the result code
            // depends on whether the task was a read or a write.
            if (iRet == (int)ObvaTo3UnpackAnswerErr.ERR_REQANSWER)
            {
                // Вставляем строки:
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\u000C";
                    myTask.bClear = false;

                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADFUNCTION;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты\u000C";
                    myTask.bClear = false;
                    return (int)ObvaTo3UnpackAnswerErr.ERR_DATAISFORBID;
                }
            }
            // Error code 3 is not a failure: it produces a text answer and a zero return so the
            // task completes.
            if (iRet == (int)ObvaTo3UnpackAnswerErr.ERR_NODATA)
            {
                if (myTask.m_Format == ClientTask.SP3REQJOURNALFORMATREAD || myTask.m_Format == ClientTask.SP3REQLOGICSIGNALREAD)
                {
                    // For journal and logic-signal reads that asked for a specific record, the
                    // answer is a record without data: the requested m_mStart index for logic
                    // signals or the task time for the journal, then the DopUkazatel field and the
                    // no-data text.
                    if (myTask.m_mLen != 0 || myTask.m_mStart != 0)
                    {
                        DateTime dt = myTask.taskTime;
                        if (myTask.m_Format == ClientTask.SP3REQLOGICSIGNALREAD)
                        {
                            myTask.m_Answer = '\t' + Convert.ToString(myTask.m_mStart) + '\u000C';
                            myTask.m_Answer += '\t' + "DopUkazatel" + '\u000C';
                            myTask.m_Answer += '\t' + "Нет данных" + '\u000C';
                        }
                        else
                        {
                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dt, true, 1);
                            myTask.m_Answer += '\t' + "DopUkazatel" + '\u000C';
                            myTask.m_Answer += '\t' + "Нет данных" + '\u000C';
                        }
                        myTask.bClear = false;
                        return 0;
                    }
                }

                // Other formats, and journal reads with m_mLen and m_mStart both zero, get the
                // same not-supported or rejected texts as ERR_REQANSWER but return 0.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = '\t' + "Функция не поддерживается" + '\u000C';
                }
                else
                {
                    myTask.m_Answer = '\t' + "Данные отвергнуты" + '\u000C';
                }
                myTask.bClear = false;
                return 0;
            }
            // ERR_BADCODEANSWER, ERR_ANSWERTOOSHORT and ERR_BADFORMAT_READ pass through with
            // m_Answer unchanged.
            if (iRet != 0)
                return iRet;

            iRet = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // 22 means the write acknowledgement reported a count other than 2; it is shown as
            // rejected data rather than returned raw.
            if (iRet == 22)
            {
                myTask.m_Answer = '\t' + "Данные отвергнуты" + '\u000C';
                myTask.bClear = false;
                return (int)ObvaTo3UnpackAnswerErr.ERR_DATAISFORBID;
            }
            if (iRet != 0)
                return iRet;

            // Units ID 36 skips the lookup and goes to SpecAlgoritm; every other ID must be
            // present in Units.
            if (myTask.m_UnitsID != 36)
            {
                int i = 0;
                // Linear search; with duplicate IDs the first entry's m_sUnitsSI wins.
                for (; i < Sp3DriverHelper.GetSize(Units); i++)
                {
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units,i).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units,i).m_sUnitsSI;
                        break;
                    }
                }

                // The loop leaves i equal to the count only when nothing matched, which includes
                // an empty Units list.
                if (i == Sp3DriverHelper.GetSize(Units))
                    return (int)ObvaTo3UnpackAnswerErr.ERR_UNITID;

                iRet = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (iRet != 0)
                    return iRet;
            }
            else
            {
                iRet = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (iRet != 0)
                    return iRet;
            }
            // Layout of a successful answer: tab, value, tab, unit text, then the form feed that
            // ends every answer record in this class.
            myTask.m_Answer = '\t' + Value + '\t' + Unit + '\u000C';
            myTask.bClear = false;

            return (int)ObvaTo3UnpackAnswerErr.ERR_NONE;
        }


        /// <summary>
        /// Converts the user's text NewValue into the register value for the task's algorithm, then
        /// appends a write request for the task's format to Request. Each algorithm conversion
        /// produces a plain decimal string that the format step parses again; unparsable or
        /// out-of-range input returns 13. For the new and old formats, m_Answer then holds the
        /// written value, which UnpackFormat reads back when the acknowledgement arrives.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Accepts a comma as decimal separator, so "1,5" becomes "1.5" before float or decimal
            // parsing.
            NewValue = NewValue.Replace(",", ".");

            uint dw;
            uint hours, mins, secs;
            byte b;
            UInt16 w;
            try
            {
                // Tasks with any other algorithm code keep NewValue as typed.
                switch (myTask.m_AlgorithmCode)
                {
                    case ClientTask.ALG_SECSDATATIME:
                        DateTime dt;
                        if (!Sp3DriverHelper.Scanf(NewValue, out dt))
                        {
                            // 13 is the common result for any input that cannot be converted or
                            // parsed.
                            return 13;
                        }
                        // Stores the date as seconds, the inverse of the TranslateSecsToDate call
                        // used when reading.
                        dw = Sp3DriverHelper.DateToSecs(in dt);
                        
                        NewValue = dw.ToString();
                        break;

                    case ClientTask.ALG_TIMEHHMMSS:
                    {   
                        // Expects the HH-MM-SS form that Algoritm produces; fewer than three parts
                        // or a non-number throws, and the catch returns 13.
                        string[] masTime = NewValue.Split('-');

                        hours = uint.Parse(masTime[0]);
                        mins = uint.Parse(masTime[1]);
                        secs = uint.Parse(masTime[2]);

                        // 24-00-00 is accepted as a full day of 86400 seconds, while other hours
                        // must be 0 to 23; 01-02-03 gives 3723.
                        if (hours == 24 && mins == 0 && secs == 0)
                            dw = 86400;
                        else
                        {
                            if ((hours > 23) || (mins > 59) || (secs > 59))
                                return 13;

                            dw = hours * 3600 + (mins * 60) + secs;
                        }

                        NewValue = dw.ToString();
                    }
                    break;

                    case ClientTask.ALG_TIMEHHMM:
                        {
                            string[] masTime = NewValue.Split('-');

                            hours = uint.Parse(masTime[0]);
                            mins = uint.Parse(masTime[1]);

                            // Same rule in minutes: 24-00 gives 1440, 12-30 gives 750, and 24-01
                            // returns 13.
                            if (hours == 24 && mins == 0)
                                dw = 1440;
                            else
                            {
                                if ((hours > 23) || (mins > 59))
                                    return 13;

                                dw = hours * 60 + mins;
                            }

                            NewValue = dw.ToString();
                        }
                        break;

                    case ClientTask.ALG_DIVIDE1TO1000:
                        {
                            // The value is shown in thousandths, so "1.234" is written as 1234.
                            double dTemp = double.Parse(NewValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

                            // Multiplied by 1000 and rounded to a whole number, so 1.234 becomes
                            // 1234; Math.Round without a mode rounds exact halves to the even
                            // neighbour.
                            NewValue = Math.Round(dTemp * 1000).ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }
            catch
            {
                // Parse exceptions from any conversion above end here as 13.
                return 13;
            }

            switch (myTask.m_Format)
            {
                // Запись новый формат
                case ClientTask.SP3REQNEWFORMATREAD:
                    // Layout: code 0x10, register address high and low, register count 0 2, byte
                    // count 4, then the four value bytes most significant first; CheckAnswer
                    // expects 16 back for this format when iFlagReadWrite is set.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);

                    // The six header bytes are already in Request when parsing fails here and 13
                    // is returned.
                    if (!Sp3DriverHelper.Scanf(NewValue, out dw))
                    {
                        return 13;
                    }

                    // dw 300 is appended as 00 00 01 2C.
                    Request.Add((byte)(dw >> 24));
                    Request.Add((byte)(dw >> 16));
                    Request.Add((byte)(dw >> 8));
                    Request.Add((byte)(dw));

                    // m_Answer keeps the written number as text so UnpackFormat can parse it back
                    // once the device acknowledges the write.
                    myTask.m_Answer = Convert.ToString(dw);
                    break;

                // Запись старый формат
                case ClientTask.SP3REQOLDFORMATREAD:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);

                    float fl;
                    
                    if (!Sp3DriverHelper.Scanf(NewValue, out fl))
                    {
                        return 13;
                    }

                    // BitConverter gives the float's bytes in host order; reversing sends them
                    // most significant first on a little-endian host, matching how UnpackFormat
                    // reads floats.
                    Request.AddRange(BitConverter.GetBytes(fl).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(fl);
                    break;

                //Запись формат байт
                case ClientTask.SP3REQBYTEFORMATREAD:
                    // Single-register write: code 6, address, then a zero high byte and the value
                    // as low byte; the reply echoes these, and UnpackFormat reads the value from
                    // its byte 4.
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out b))
                    {
                        return 13;
                    }
                    Request.Add(0);
                    Request.Add(b);
                    break;

                //Запись формат беззнаковое целое
                case ClientTask.SP3REQUSHORTFORMATREAD:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out w))
                    {
                        return 13;
                    }
                    // The 16-bit value goes high byte first, so 1234 is sent as 04 D2.
                    Request.Add((byte)(w >> 8));
                    Request.Add((byte)(w));
                    break;

                default:
                    // Only the four long formats can be written; any other format returns
                    // ERR_BADFORMAT_WRITE.
                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADFORMAT_WRITE;
            }
            return (int)ObvaTo3UnpackAnswerErr.ERR_NONE;
        }

        /// <summary>
        /// Appends the read request for the task's format to Request; the leading code chosen here
        /// is the one CheckAnswer later expects when iFlagReadWrite is 0. Most formats send the
        /// code, the big-endian register address from m_ReadCode and a two-byte register count: 2
        /// registers for the 32-bit formats and 1 for byte and ushort.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel,List<byte> Request)
        {
            switch(myTask.m_Format)  
            {
                case ClientTask.SP3REQNEWFORMATREADSHORT:
                case ClientTask.SP3REQOLDFORMATREADSHORT:
                    // Short reads use code 4 rather than the 3 of the long reads; both ask for two
                    // registers.
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case ClientTask.SP3REQNEWFORMATREAD:
                case ClientTask.SP3REQOLDFORMATREAD:
                    Request.Add(0x3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case ClientTask.SP3REQBYTEFORMATREAD:
                case 7:
                case ClientTask.SP3REQUSHORTFORMATREAD:
                case 11:
                    Request.Add(0x3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    // One register is requested; UnpackFormat keeps only its low byte for byte
                    // formats and both bytes for ushort.
                    Request.Add(1);
                    break;
                case ClientTask.SP3REQBYTEFORMATREADSHORT:
                case 8:
                case ClientTask.SP3REQUSHORTFORMATREADSHORT:
                case 12:
                    Request.Add(0x4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
				case ClientTask.SP3REQARRAY200FORMATREAD:
                    // The array read is the bare code 17 with no address; its reply is decoded as
                    // a zero-terminated string.
                    Request.Add(17);
                    break;
                case ClientTask.SP3REQJOURNALFORMATREAD:
                {
                    // An m_mLen of -1 returns 39 before anything is added.
                    if (myTask.m_mLen == -1)
                    {
                        return 39;
                    }
                    // With both m_mLen and m_mStart zero the request is the bare code 17, and
                    // CheckAnswer then expects 17 back instead of 65.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(17);
                    else
                    {
                        // 0x41 is 65, the code CheckAnswer expects for this branch.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1); //Код команды: 1=Указанная дата
                        // The task time follows as six single bytes, seconds first and year last.
                        Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));

                        int iYear = Sp3DriverHelper.GetYear(myTask.taskTime);

                        // The year is sent as an offset: a year from 1970 to 1999 as the year
                        // minus 1900, a later one as the year minus 2000.
                        if ((iYear >= 1970) && (iYear <= 1999))
                        {
                            Request.Add((byte)(iYear - 1900));
                        }
                        if (iYear > 1999)
                        {
                            Request.Add((byte)(iYear - 2000));
                        }
                        // Years before 1970 return 40, but the address, command and five time
                        // bytes are already in Request by then.
                        if (iYear < 1970)
                        {
                            return 40;
                        }

                    }
                }
                    break;
                case ClientTask.SP3REQLOGICSIGNALREAD:
                    if (myTask.m_mLen == -1)
                    {
                        return 39; 
                    }
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(17);
                    else
                    {
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        // Here the byte after the count is 0 instead of the journal's date
                        // command, and m_mStart follows high byte first, so a start of 258 is sent
                        // as 01 02.
                        Request.Add(0);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));
                    }
                    break;

                case ClientTask.SP3REQOLDFORMATBITWRITE:
                    // The bit-write format is read with code 4 and a count of 4 registers;
                    // CheckAnswer expects 4 in the reply when iFlagReadWrite is 0.
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;
                default:
                    // Unknown formats return ERR_BADFORMAT_READ with Request untouched.
                    return (int)ObvaTo3UnpackAnswerErr.ERR_BADFORMAT_READ;
            }
            return (int)ObvaTo3UnpackAnswerErr.ERR_NONE; 
        }
    }
}
