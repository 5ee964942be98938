/*
 * Builds request frames from a task's format and register codes, and turns device replies into
 * tab-prefixed, form-feed-terminated text fields in myTask.m_Answer. FillRequestRead and
 * FillRequestWrite append the function byte, register address and count (and, for writes, the
 * value) to Request. UnpackAnswer then takes the reply. It validates the function byte through
 * CheckAnswer and handles archive formats 15 and 16 itself. It passes other formats through
 * UnpackFormat to decode typed values, and through Algoritm or SpecAlgoritm to render them with a
 * unit. For several write formats, the text FillRequestWrite leaves in m_Answer is parsed again by
 * UnpackFormat as the value to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Driver variant whose methods decide, by myTask.m_Format, myTask.m_ReadCode and
    /// myTask.m_AlgorithmCode, which bytes are sent and how the reply bytes are read.
    /// </summary>
    internal class Sp3Driver_Ursv311 : Sp3Driver
    {
        /// <summary>
        /// Writes archive column headers into m_Answer when an archive format is read with m_mLen
        /// and m_mStart both zero. UnpackAnswer calls it in that case instead of decoding records.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            // Read codes 0, 1 and 2 share the five-column layout that UnpackAnswer later emits for
            // their records. Read code 3 has a two-column layout. Any other code leaves m_Answer
            // as it was.
            switch (myTask.m_ReadCode)
            {
                case 0:
                case 1:
                case 2:
                    myTask.m_Answer = "\tVплюс\u000C" +
                                      "\tVминус\u000C" +
                                      "\tНС\u000C" +
                                      "\tTНС\u000C" +
                                      "\tTнар\u000C";
                    break;
                case 3:
                    myTask.m_Answer = "\tДатаВремя\u000C" +
                                      "\tРежим\u000C";
                    break;
            }
        }

        /// <summary>
        /// Works out which function byte the reply must start with for this format and direction,
        /// then classifies the first reply byte. Returns 0 for a match and 60 or 50 when the
        /// expected byte comes back with bit 0x80 set. Returns 52 for any other first byte, 51 for
        /// a reply under two bytes, and 2 for a format with no mapping.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // Stays null for formats outside every case, which is how an unsupported format is
            // detected below.
            byte? bFunc = null;
            // Two bytes are the minimum because both the function byte and, in the error form, the
            // byte after it are read below.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 32:
                case 33:
                    // Reads expect 0x03 and writes expect 0x10. These are the same function bytes
                    // FillRequestRead and FillRequestWrite put first for formats 1 and 32.
                    bFunc = (byte)(iFlag == 0 ? 0x03 : 0x10);
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 31:
                    bFunc = 0x04;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                case 30:
                    // Single-register formats: reads use 0x03, and writes use 0x06, matching the
                    // 0x06 frames FillRequestWrite builds for formats 5 and 9.
                    bFunc = (byte)(iFlag == 0 ? 0x03 : 0x06);
                    break;
                case 13:
                    bFunc = 0x11;
                    break;
                case 15:
                case 16:
                    // Must mirror FillRequestRead. With both m_mLen and m_mStart zero, only the
                    // 0x11 byte is sent, otherwise a 0x41 archive request is sent.
                    if (m_mLen == 0 && m_mStart == 0)
                        bFunc = 0x11;
                    else
                        bFunc = 0x41;
                    break;
                case 17:
                    bFunc = (byte)(iFlag == 0 ? 0x03 : 0x10);
                    break;
                case 20:
                case 22:
                case 23:
                case 24:
                    if (iFlag == 0)
                        bFunc = 0x04;
                    else
                        bFunc = 0x10;
                    break;
            }
            // Reached for format numbers that no case above lists, for example 18 or 25.
            if (bFunc == null)
                return 2;

            if (Sp3DriverHelper.GetAt(Answer, 0) == bFunc)
                return 0;
            // The error form echoes the expected byte with the high bit set. For example, with
            // format 5 written (bFunc 0x06), a reply of 0x86, 0x02 gives 60, while 0x86, 0x01
            // gives 50.
            if (Sp3DriverHelper.GetAt(Answer, 0) == (bFunc | 0x80))
            {
                var x = Sp3DriverHelper.GetAt(Answer, 1);
                if (x == 2 || x == 3)
                    return 60;

                return 50;
            }
            // The first byte is neither the expected function byte nor its error form.
            return 52;
        }

        /// <summary>
        /// Decodes the reply body into exactly one of the ref value slots and sets iDataType to say
        /// which slot holds the result. Algoritm depends on that tag. Returns 0 on success, 51 for
        /// a short reply, 53 for a register echo mismatch, 22 for an unexpected register count, 23
        /// when m_Answer cannot be parsed, and 2 for an unhandled format.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            byte[] Answer,
            ref int iFlagReadWrite)
        {
            // Read replies carry the value from byte 2 onward. Write replies echo the register
            // address in bytes 1–2 and the register count in bytes 3–4.
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2..5 arrive most significant first. Reversing them lets
                        // BitConverter read them correctly on a little-endian host, so bytes 00 00
                        // 01 2C give 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        // Rebuilds the echoed 16-bit register address from bytes 1 and 2. For
                        // example, 0x01 and 0x2C give 0x012C, which must equal m_ReadCode.
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);

                        if (x != myTask.m_ReadCode)
                            return 53;
                        x = Sp3DriverHelper.GetAt(Answer, 3);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                        // A four-byte write covers two registers, so any echoed count other than 2
                        // makes UnpackAnswer report the data as rejected.
                        if (x != 0x0002)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The value is not in the write reply, so the text FillRequestWrite stored
                        // in m_Answer when building the request is parsed back as the written
                        // value.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;
                case 2:
                case 32:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                        if (x != myTask.m_ReadCode)
                            return 53;
                        x = Sp3DriverHelper.GetAt(Answer, 3);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                        if (x != 0x0002)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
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
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                        // For float writes, iStage selects which code the echoed register address
                        // is compared with: m_ReadCode at stage 0, m_WriteCode otherwise.
                        if (myTask.iStage == 0)
                        {
                            if (x != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (x != myTask.m_WriteCode)
                                return 53;
                        }
                        x = Sp3DriverHelper.GetAt(Answer, 3);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                        if (x != 0x0002)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23;
                    }
                    break;
                case 4:
                    // Format 4 is only read, so iFlagReadWrite is ignored here.
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        // In a single-register read reply, byte 1 must be 0x02, a two-byte
                        // payload. The byte value is then the low byte at index 3.
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                        if (x != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // A single-register write reply echoes the address in bytes 1–2 and the
                        // written value in bytes 3–4. Only the low byte, at index 4, is kept.
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Bytes 2 and 3 form the value high byte first, for example 0x01, 0x2C
                        // gives 300.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                        if (x != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In the write echo the value starts one byte later than in a read reply,
                        // at index 3.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 13:
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text runs from byte 2 up to the first zero byte, or to the end of the reply,
                    // and is decoded with code page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;
                case 24:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // The value is a signed 32-bit whole part in bytes 2..5 plus a float part
                        // in bytes 6..9, both sent most significant first. For example, 1200 plus
                        // 0.25 yields 1200.25.
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;
                        uint x = Sp3DriverHelper.GetAt(Answer, 1);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                        // Unlike formats 1 and 2, this write check compares the echo with
                        // m_WriteCode and expects a count of 4 registers for the eight-byte value.
                        if (x != myTask.m_WriteCode)
                            return 53;
                        x = Sp3DriverHelper.GetAt(Answer, 3);
                        x = x << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                        if (x != 0x0004)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23;
                    }
                    break;
                // Formats with no case here, such as 7, 8, 11, 14, 17, 30, 31 and 33, end with 2
                // even when CheckAnswer accepted the reply.
                default:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Renders the decoded value as text in Value. The task's algorithm code is checked first.
        /// Only when no special algorithm applies does it fall back on the iDataType tag set by
        /// UnpackFormat, returning 9 when the tag matches no type.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            ref int iFlagReadWrite,
            ref string Value)
        {
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    {
                        // Algorithm 1 scales a 16-bit value down by ten, so a raw 235 becomes
                        // "23.5". This is the inverse of the multiply by ten in FillRequestWrite.
                        float z = wValue / 10.0f;
                        Value = z.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    break;
                case 5:
                    // Algorithm 5 treats dwValue as a seconds count and shows it as a date and
                    // time. It is paired with DateToSecs in FillRequestWrite.
                    Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in dwValue), false, 0);
                    break;
                default:
                    // Floats and doubles use "G7" with the invariant culture, so the decimal
                    // separator is always a dot whatever the machine's locale.
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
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
                            return 9;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Handles tasks whose m_UnitsID is 36, which UnpackAnswer sends here instead of through
        /// the units table. As written it always returns 11 and leaves Value and Unit untouched.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            UzelDesc myUzel,
            ref int iFlagReadWrite,
            ref string Value,
            ref string Unit)
        {
            return 11;
        }

        /// <summary>
        /// Builds the placeholder answer for an archive period with no record. The period's end
        /// time is used as the row key, followed by the marker field and a "Нет данных" field.
        /// </summary>
        string GetWrongDate(DateTime myDate, int ReadCode)
        {
            string Answer;
            // Read code 0 is keyed to the last second of the task's hour, so 14:20 becomes
            // 14:59:59. Any other code uses the last second of the day, 23:59:59.
            if (ReadCode == 0)
                Answer = Sp3DriverHelper.FormatDateTime(new DateTime(myDate.Year, myDate.Month, myDate.Day, myDate.Hour, 59, 59), true, 1);
            else
                Answer = Sp3DriverHelper.FormatDateTime(new DateTime(myDate.Year, myDate.Month, myDate.Day, 23, 59, 59), true, 1);
            Answer += "\t" + "DopUkazatel" + "\u000C";
            Answer += "\t" + "Нет данных" + "\u000C";
            return Answer;
        }

        /// <summary>
        /// Entry point for a reply. It returns 0 with text in m_Answer, 100 or 101 when the device
        /// refused the request, or another non-zero code from the checks and helpers it calls.
        /// Archive formats 15 and 16 are parsed inline. All other formats are decoded, matched to a
        /// unit and rendered as one "\tvalue\tunit\f" field.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters,
            ClientTask myTask,
            UzelDesc myUzel,
            byte[] Answer,
            List<UnitsDescription> Units,
            int iFlagReadWrite)
        {
            // Each slot stays at its default unless UnpackFormat fills it. iDataType starting as
            // t0_Unknown makes Algoritm return 9 if no decoder set it.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            double dValue = 0;
            string strValue = "";
            int i, icode;
            string strTemp = "";
            string Value = "";
            string Unit = "";

            // When ver4 is 0x58 the reply bytes are not parsed at all. The existing m_Answer gets
            // a ':' prefix and 0 is returned.
            if (myTask.ver4 == 0x58)
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return 0;
            }

            // CheckAnswer must run first. Every later step assumes the reply's first byte is the
            // expected function byte.
            icode = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            // An error-form reply is turned into answer text, not passed back as a raw code.
            if (icode == 50 || icode == 60)
            {
                // For a time-keyed archive, error detail 2 or 3 is shown as an empty period rather
                // than a failure.
                if (icode == 60 && myTask.m_Format == 15)
                {
                    var dtTmp = myTask.taskTime;
                    myTask.m_Answer = GetWrongDate(dtTmp, myTask.m_ReadCode);
                    myTask.bClear = false;
                    return 0;
                }
                // For an index-keyed archive the row key is the requested index m_mStart instead
                // of a time.
                if (icode == 60 && myTask.m_Format == 16)
                {
                    strTemp = "\t" + myTask.m_mStart + "\u000C";
                    strTemp += "\t" + "DopUkazatel" + "\u000C";
                    strTemp += "\t" + "Нет данных" + "\u000C";
                    myTask.m_Answer = strTemp;
                    myTask.bClear = false;
                    return 0;
                }
                // Other error-form replies to a read produce text plus 101, while refused writes
                // produce text plus 100.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\t" + "Функция не поддерживается" + "\u000C";
                    myTask.bClear = false;
                    return 101;
                }
                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\u000C";
                myTask.bClear = false;
                return 100;
            }
            // Passes 51, 52 or 2 straight to the caller.
            if (icode != 0)
                return icode;

            // Archive formats bypass UnpackFormat and Algoritm and write their multi-field rows
            // directly.
            if (myTask.m_Format == 15 || myTask.m_Format == 16)
            {
                // Both zero means a header query was sent as a bare 0x11 byte, so only the column
                // header text is produced.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }

                switch (myTask.m_ReadCode)
                {
                    case 0x00:
                    case 0x01:
                    case 0x02:
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 2)
                                return 51;
                            if (Sp3DriverHelper.GetAt(Answer, 0) == 0xC1)
                            {
                                var z = Sp3DriverHelper.GetAt(Answer, 1);
                                var dtTmp = myTask.taskTime;
                                myTask.m_Answer = GetWrongDate(dtTmp, myTask.m_ReadCode);
                                myTask.bClear = false;
                                break;
                            }

                            // Bytes 2..5 form the record's time as a seconds count, most
                            // significant first. For example, 0x00 0x01 0x02 0x03 gives
                            // 0x00010203.
                            uint fieldPP = Sp3DriverHelper.GetAt(Answer, 2);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 3);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 5);
                            DateTime timePP = Sp3DriverHelper.TranslateSecsToDate(in fieldPP);
                            bool checkPP = true;

                            // Unless row-key checking is switched off, a record whose time differs
                            // from the requested taskTime is kept only if it lies within three
                            // minutes outside the requested period. Otherwise the period is
                            // reported empty.
                            if (!parameters.EquipTask.IsNotCheckRowKey && myTask.taskTime != timePP)
                            {
                                TimeSpan _interval;
                                dwValue = fieldPP;
                                var dtOld = myTask.taskTime;
                                switch (myTask.m_ReadCode)
                                {
                                    // Hourly check. For a task time of 10:00:00, a record at 11:01
                                    // is compared with 10:59:59 plus 3 minutes, which is 11:02:59,
                                    // so it is kept. A record at 11:05 would not be.
                                    case 0x00:
                                        checkPP = false;
                                        _interval = new TimeSpan(0, 0, 3, 0);
                                        // When the record is earlier than the task time, the
                                        // hour's start minus 3 minutes is the lower bound instead.
                                        if (dtOld < timePP)
                                        {
                                            dtOld = new DateTime(Sp3DriverHelper.GetYear(dtOld), Sp3DriverHelper.GetMonth(dtOld),
                                                Sp3DriverHelper.GetDay(dtOld), Sp3DriverHelper.GetHour(dtOld), 59, 59);
                                            dtOld += _interval;
                                            if (dtOld >= timePP)
                                                checkPP = true;
                                        }
                                        else
                                        {
                                            dtOld = new DateTime(Sp3DriverHelper.GetYear(dtOld), Sp3DriverHelper.GetMonth(dtOld),
                                                Sp3DriverHelper.GetDay(dtOld), Sp3DriverHelper.GetHour(dtOld), 0, 0);
                                            dtOld -= _interval;
                                            if (dtOld <= timePP)
                                                checkPP = true;
                                        }
                                        break;
                                    case 0x01:
                                        checkPP = false;
                                        _interval = new TimeSpan(0, 0, 3, 0);
                                        // Daily check: same rule with the day's bounds, 00:00:00
                                        // minus 3 minutes and 23:59:59 plus 3 minutes.
                                        if (dtOld < timePP)
                                        {
                                            dtOld = new DateTime(Sp3DriverHelper.GetYear(dtOld), Sp3DriverHelper.GetMonth(dtOld),
                                                Sp3DriverHelper.GetDay(dtOld), 23, 59, 59);
                                            dtOld += _interval;
                                            if (dtOld >= timePP)
                                                checkPP = true;
                                        }
                                        else
                                        {
                                            dtOld = new DateTime(Sp3DriverHelper.GetYear(dtOld), Sp3DriverHelper.GetMonth(dtOld),
                                                Sp3DriverHelper.GetDay(dtOld), 0, 0, 0);
                                            dtOld -= _interval;
                                            if (dtOld <= timePP)
                                                checkPP = true;
                                        }
                                        break;
                                    case 0x02:
                                        checkPP = false;
                                        _interval = new TimeSpan(0, 0, 3, 0);
                                        if (dtOld < timePP)
                                        {
                                            // Monthly check: DaysInMonth supplies the last day so
                                            // the upper bound is the month's final second plus 3
                                            // minutes. The lower bound is the 1st at 00:00:00
                                            // minus 3 minutes.
                                            var iMonth = Sp3DriverHelper.GetMonth(dtOld);
                                            var iYear = Sp3DriverHelper.GetYear(dtOld);
                                            var iDay = DateTime.DaysInMonth(iYear, iMonth);
                                            dtOld = new DateTime(iYear, iMonth, iDay, 23, 59, 59);
                                            dtOld += _interval;
                                            if (dtOld >= timePP)
                                                checkPP = true;
                                        }
                                        else
                                        {
                                            var iMonth = Sp3DriverHelper.GetMonth(dtOld);
                                            var iYear = Sp3DriverHelper.GetYear(dtOld);
                                            dtOld = new DateTime(iYear, iMonth, 1, 0, 0, 0);
                                            dtOld -= _interval;
                                            if (dtOld <= timePP)
                                                checkPP = true;
                                        }
                                        break;
                                }
                            }
                            // The row key written is the record's own time, not taskTime, so a
                            // record within the margin is reported at the time the device stored.
                            if (checkPP)
                            {
                                strTemp = Sp3DriverHelper.FormatDateTime(timePP, true, 1);
                                strTemp += "\t" + "DopUkazatel" + "\u000C";
                                // Read code 0 rows carry two 16-bit counters at the end and need
                                // 30 bytes. Other codes carry two 32-bit counters and need 34.
                                if (myTask.m_ReadCode == 0)
                                {
                                    if (Sp3DriverHelper.GetSize(Answer) < 30)
                                        return 51;
                                }
                                else
                                {
                                    if (Sp3DriverHelper.GetSize(Answer) < 34)
                                        return 51;
                                }

                                // Layout after the 6-byte header: two pairs of 32-bit whole part
                                // plus float fraction at 6..21, a 16-bit value at 22..23, and two
                                // skipped bytes at 24..25. Then two counters follow from byte 26,
                                // ending at byte 29 for code 0 or 33 otherwise.
                                var offset = 6;
                                for (i = 0; i < 2; i++)
                                {
                                    // Each total adds the unsigned whole part and the float
                                    // fraction. For example, 1500 and 0.125 become "1500.125".
                                    dValue = (double)BitConverter.ToUInt32(Answer.Skip(offset).Take(4).Reverse().ToArray(), 0) +
                                             BitConverter.ToSingle(Answer.Skip(offset + 4).Take(4).Reverse().ToArray(), 0);
                                    strTemp = strTemp + "\t" + dValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture) +
                                              "\u000C";
                                    offset += 8;
                                }

                                strTemp += "\t" + BitConverter.ToUInt16(Answer.Skip(offset).Take(2).Reverse().ToArray(), 0) + "\u000C";
                                offset += 2;
                                // Bytes 24 and 25 are stepped over and produce no field.
                                offset += 2;
                                for (i = 0; i < 2; i++)
                                {
                                    if (myTask.m_ReadCode == 0)
                                    {
                                        strTemp += "\t" + BitConverter.ToUInt16(Answer.Skip(offset).Take(2).Reverse().ToArray(), 0) + "\u000C";
                                        offset += 2;
                                    }
                                    else
                                    {
                                        strTemp += "\t" + BitConverter.ToUInt32(Answer.Skip(offset).Take(4).Reverse().ToArray(), 0) + "\u000C";
                                        offset += 4;
                                    }
                                }
                                myTask.m_Answer = strTemp;
                                myTask.bClear = false;
                            }
                            else
                            {
                                var dtTmp = myTask.taskTime;
                                myTask.m_Answer = GetWrongDate(dtTmp, myTask.m_ReadCode);
                                myTask.bClear = false;
                            }
                            break;
                        }
                    // Index-keyed record: bytes 2..5 hold a time in seconds and bytes 6..7 a
                    // 16-bit value.
                    case 0x03:
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 8)
                                return 51;
                            strTemp = "\t" + myTask.m_mStart + "\u000C";
                            strTemp += "\t" + "DopUkazatel" + "\u000C";
                            var checkPP = true;
                            // Zero in bytes 2 through 6 marks an empty slot, which is reported
                            // with "Нет данных" instead of a time and value.
                            if (Sp3DriverHelper.GetAt(Answer, 2) == 0 &&
                                Sp3DriverHelper.GetAt(Answer, 3) == 0 &&
                                Sp3DriverHelper.GetAt(Answer, 4) == 0 &&
                                Sp3DriverHelper.GetAt(Answer, 5) == 0 &&
                                Sp3DriverHelper.GetAt(Answer, 6) == 0)
                                checkPP = false;
                            if (checkPP == false)
                            {
                                strTemp = strTemp + "\t" + "Нет данных" + "\u000C";
                                myTask.m_Answer = strTemp;
                                myTask.bClear = false;
                                break;
                            }

                            uint fieldPP = Sp3DriverHelper.GetAt(Answer, 2);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 3);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            fieldPP = (fieldPP << 8) | Sp3DriverHelper.GetAt(Answer, 5);
                            // A zero time with a non-zero byte 6 still yields a row, with an empty
                            // time field.
                            if (fieldPP == 0)
                                strTemp = strTemp + "\t" + "" + "\u000C";
                            else
                                strTemp = strTemp +
                                          Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in fieldPP), true, 0);
                            strTemp += "\t" + BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0) + "\u000C";
                            myTask.m_Answer = strTemp;
                            myTask.bClear = false;
                            break;
                        }

                    // Archive read codes other than 0–3 return 14 without touching m_Answer.
                    default:
                        return 14;
                }
                return 0;
            }

            // Non-archive path: decode the value first, then look up the unit, then format the
            // text.
            icode = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                myTask, Answer, ref iFlagReadWrite);
            // A wrong register count in a write echo is reported as "Данные отвергнуты" with code
            // 100, the same as an error-form reply to a write.
            if (icode == 22)
            {
                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\u000C";
                myTask.bClear = false;
                return 100;
            }

            if (icode != 0)
                return icode;
            // A unit ID of 36 is routed to SpecAlgoritm, which needs no entry in the units table.
            if (myTask.m_UnitsID != 36)
            {
                // Linear search for the first entry with the task's unit ID. The break leaves i at
                // the match, so i equal to the list size afterwards means no entry was found,
                // giving 6.
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                        break;
                    }
                if (i == Sp3DriverHelper.GetSize(Units))
                    return 6;
                icode = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue,
                    ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (icode != 0)
                    return icode;
            }
            else
            {
                icode = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue,
                    ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (icode != 0)
                    return icode;
            }

            // The final answer is one field holding value and unit separated by a tab, for example
            // "\t23.5\t°C\f" when the table gives that unit.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\u000C";
            myTask.bClear = false;

            return 0;
        }

        /// <summary>
        /// Appends a write frame for the task's format to Request. It returns 13 when NewValue
        /// cannot be parsed and 38 for formats without a write frame. The value is first converted
        /// by the task's algorithm code, so the device receives the raw form that UnpackFormat and
        /// Algoritm later turn back into text.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request,
            string NewValue)
        {
            // Commas become dots so input such as "12,5" parses the same as "12.5".
            NewValue = NewValue.Replace(",", ".");

            byte bValue;
            ushort hValue;
            uint dwValue;
            float flValue;

            // Any exception during conversion, for example a bad date, is reported as 13 like a
            // parse failure.
            try
            {
                switch (myTask.m_AlgorithmCode)
                {
                    case 1:
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                            return 13;
                        // Algorithm 1 sends tenths, so "23.5" becomes the raw value 235. The cast
                        // drops any fraction beyond one decimal place.
                        NewValue = ((ushort)(flValue * 10)).ToString();
                        break;
                    case 5:
                        if (!Sp3DriverHelper.Scanf(NewValue, out DateTime dt))
                            return 13;
                        // Algorithm 5 replaces a date string with its seconds count, which the
                        // format switch then parses as an unsigned number.
                        dwValue = Sp3DriverHelper.DateToSecs(in dt);
                        NewValue = dwValue.ToString();
                        break;
                }
            }
            catch
            {
                return 13;
            }

            // Frames built here are for function 0x10 (several registers) or 0x06 (one register),
            // matching the write branches of CheckAnswer.
            switch (myTask.m_Format)
            {
                case 1:
                    // Frame layout: function 0x10, register high and low byte, register count
                    // 0x0002, then a byte count of 4 for the four value bytes that follow.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;
                    // The 32-bit value is sent most significant byte first. For example, 300 goes
                    // out as 00 00 01 2C.
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);
                    // Stored so UnpackFormat can report the written value once the device echoes
                    // the write, since the echo carries no value.
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 32:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 3:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;
                    // Reversing BitConverter's little-endian float bytes sends the float most
                    // significant byte first, matching how UnpackFormat reads floats.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    break;
                case 5:
                    // Function 0x06 writes one register: address, then a 16-bit value.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out bValue))
                        return 13;
                    // A byte value fills only the low half of the register, so the high byte is
                    // sent as zero.
                    Request.Add(0x00);
                    Request.Add(bValue);
                    break;
                case 9:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    if (!Sp3DriverHelper.Scanf(NewValue, out hValue))
                        return 13;
                    // A 16-bit value is sent high byte first. For example, 300 gives 0x01, 0x2C.
                    Request.Add((byte)(hValue >> 8));
                    Request.Add((byte)hValue);
                    break;
                default:
                    return 38;
            }
            return 0;
        }

        /// <summary>
        /// Appends a read frame to Request: mostly function byte, register address and a register
        /// count, with special frames for formats 13, 15 and 16. Returns 2 for formats it has no
        /// frame for.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int i;

            // The count is the number of 16-bit registers: 1 for 2-byte values, 2 for 4-byte
            // values, 4 for the 8-byte formats 17, 24 and 31, and 10 for format 30.
            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                case 32:
                case 33:
                    // Function 0x03 is used for these read/write formats and 0x04 for read-only
                    // formats 2 and 4, matching CheckAnswer.
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 2:
                case 4:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                case 6:
                case 8:
                case 12:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                case 10:
                    {
                        ushort regId;
                        // For three parameter IDs the register depends on the device version.
                        if (myTask.m_ParID == 60479 ||
                            myTask.m_ParID == 60480 ||
                            myTask.m_ParID == 60481)
                        {
                            var list = Sp3DriverHelper.ParseVersion(myTask.m_sVersion, 4, 4);
                            if (list != null && list[0] == 78 && list[1] == 0)
                            {
                                if ((list[2] == 10 && list[3] >= 4) || list[2] > 10)
                                {
                                    if (myTask.m_ParID == 60479)
                                        regId = 0x4001;
                                    else if (myTask.m_ParID == 60480)
                                        regId = 0x4002;
                                    else
                                        regId = 0x4003;
                                }
                                else
                                    regId = (ushort)myTask.m_ReadCode;
                            }
                            else
                                regId = (ushort)myTask.m_ReadCode;
                        }
                        else
                            regId = (ushort)myTask.m_ReadCode;

                        Request.Add(0x04);
                        Request.Add((byte)(regId >> 8));
                        Request.Add((byte)regId);
                        Request.Add(0x00);
                        Request.Add(0x01);
                    }
                    break;
                // Format 13 sends the bare 0x11 byte with no address or count.
                case 13:
                    Request.Add(0x11);
                    break;
                case 14:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 15:
                    if (myTask.m_mLen == -1)
                        return 39; //невозможно прочитать, поскольку не определена глубина просмотра архива
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(0x11);
                    else
                    {
                        // Archive request by time: function 0x41, the read code as the archive
                        // number, the fixed bytes 00 01 01, then the task time as second, minute,
                        // hour, day, month and a one-byte year.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x01);
                        Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        i = Sp3DriverHelper.GetYear(myTask.taskTime);
                        // The year is sent as two digits. 1970 gives 70 and 2000 gives 0.
                        if (i >= 1970 && i <= 1999)
                            Request.Add((byte)((i - 1900)));
                        if (i > 1999)
                            Request.Add((byte)(i - 2000));
                        if (i < 1970)
                            return 40; // двухбайтный формат даты-времени не поддерживается
                    }
                    break;
                case 16:
                    if (myTask.m_mLen == -1)
                        return 39; //невозможно прочитать, поскольку не определена глубина просмотра архива
                    // Same bare 0x11 header query as format 15.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(0x11);
                    else
                    {
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        // The 0x00 byte, in place of 0x01 in the time request, is followed by the
                        // record index m_mStart sent high byte first.
                        Request.Add(0x00);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)myTask.m_mStart);
                    }
                    break;
                case 17:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;
                case 30:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x0A);
                    break;
                case 31:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;
                case 24:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;
                // Formats without a read frame here return 2.
                default:
                    return 2;
            }
            return 0;
        }

    }
}
