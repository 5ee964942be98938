/*
 * Builds request frames and decodes replies for one device type on top of the Sp3Driver base.
 * FillRequestRead and FillRequestWrite append a leading code byte and big-endian fields to a byte
 * list. UnpackAnswer turns the reply into tab-separated text kept in myTask.m_Answer. It first has
 * CheckAnswer compare the reply's first byte with the code the request used, then either lays out
 * archive records itself (format 16) or has UnpackFormat pull a typed value into one of several
 * ref slots, which Algoritm or SpecAlgoritm render with a unit. On writes, FillRequestWrite stores
 * the sent value in myTask.m_Answer and UnpackFormat re-parses it once the device echoes the
 * address and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the base driver's three entry points; the private helpers are called only from
    /// UnpackAnswer, and each returns an int code where 0 means success and any other value is
    /// passed straight back to the caller.
    /// </summary>
    class Sp3Driver_Ursv110 : Sp3Driver
    {
        /// <summary>
        /// Writes the header row of column names for a format-16 archive, used when both m_mLen and
        /// m_mStart are zero; the number of names per m_ReadCode matches the number of values
        /// UnpackAnswer later writes after the "DopUkazatel" column for that code.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                case 0:
                    {
                        // Parameter 2000 on code 0 has two columns, matching the float plus 0/1
                        // flag that UnpackAnswer emits for that case, instead of the three columns
                        // used otherwise.
                        if (myTask.m_ParPar == 2000)
                        {
                            myTask.m_Answer = "\tДоза" + Resources.Delimiter;
                            myTask.m_Answer += "\tКодСобытия" + Resources.Delimiter;
                        }
                        else
                        {
                            myTask.m_Answer = "\tVплюс" + Resources.Delimiter;
                            myTask.m_Answer += "\tVминус" + Resources.Delimiter;
                            myTask.m_Answer += "\tTНС" + Resources.Delimiter;
                        }
                        break;
                    }
                case 1:
                case 2:
                case 3:
                    {
                        myTask.m_Answer = "\tVплюс" + Resources.Delimiter;
                        myTask.m_Answer += "\tVминус" + Resources.Delimiter;
                        myTask.m_Answer += "\tTНС" + Resources.Delimiter;
                        break;
                    }
                // Codes 4 and 5 list an event code and two timestamps, matching the byte and two
                // seconds values read at offsets 2 to 10 of the record.
                case 4:
                case 5:
                    {
                        myTask.m_Answer = "\tКодСобытия" + Resources.Delimiter;
                        myTask.m_Answer += "\tДатаВремяНачала" + Resources.Delimiter;
                        myTask.m_Answer += "\tДатаВремяОкончания" + Resources.Delimiter;
                        break;
                    }
            }
        }
        /// <summary>
        /// Checks the reply's first byte against the code the request for this format and direction
        /// would have used; iFlag 0 selects the read code, any other value the write code. Returns
        /// 51 if the reply has fewer than 2 bytes, 2 for an unknown format, 0 on a match, 50 when
        /// the byte equals the code with the high bit set, and 52 for anything else.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Answer.GetSize() < 2)
                return 51;
            Byte bCode = 0;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 9:
                case 14:
                case 17:
                    {
                        // For these formats a read expects 0x03 and a write expects 0x10, the same
                        // leading bytes FillRequestRead and FillRequestWrite put in their frames.
                        if (iFlag == 0)
                            bCode = 0x03;
                        else
                            bCode = 0x10;
                        break;
                    }
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    {
                        bCode = 0x04;
                        break;
                    }
                case 5:
                case 7:
                case 11:
                    {
                        if (iFlag == 0)
                            bCode = 0x03;
                        else
                            bCode = 0x06;
                        break;
                    }
                case 13:
                    {
                        bCode = 0x11;
                        break;
                    }
                case 15:
                case 16:
                    {
                        // Mirrors FillRequestRead for format 16: both zero means the single-byte
                        // 0x11 header request was sent, otherwise the 0x41 record request.
                        if ((m_mLen == 0) && (m_mStart == 0))
                            bCode = 0x11;
                        else
                            bCode = 0x41;
                        break;
                    }
                default:
                    return 2;
            }
            if (Answer.GetAt<byte>(0) == bCode)
                return 0;
            // Example: a read that expects 0x03 and receives 0x83 gives 50, which UnpackAnswer
            // turns into a text message rather than an error code.
            if (Answer.GetAt<byte>(0) == (bCode | 0x80))
            {
                bCode = Answer.GetAt<byte>(1);
                return 50;
            }
            return 52;
        }
        /// <summary>
        /// Extracts one typed value from the reply, or on a write checks the echo, and reports its
        /// kind in iDataType so that Algoritm's default branch knows which ref slot to format. Only
        /// formats 1, 3, 9 and 13 are handled; any other returns 2. Multi-byte values start at
        /// offset 2 and are big-endian, so the bytes are reversed before BitConverter reads them on
        /// a little-endian host.
        /// </summary>
        int UnpackFormat(
            ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref UInt16 wValue,
            ref Int16 shValue,
            ref String strValue,
            ref double dValue,
            ClientTask myTask,
            byte[] Answer,
            ref int iFlagReadWrite)
        {
            switch (myTask.m_Format)
            {
                case 1:
                    {
                        // Read path: 6 bytes are needed, the two leading bytes plus the 4-byte
                        // value; e.g. bytes 2..5 of 00 00 01 2C give dwValue 300.
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 6)
                                return 51;
                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // Write path: bytes 1-2 must echo the written address (else 53) and
                            // bytes 3-4 the written count of 2 (else 22, which UnpackAnswer
                            // reports as data rejected). The value itself is not in the reply; it
                            // is re-parsed from m_Answer, where the request builder left it.
                            if (Answer.GetSize() < 5)
                                return 51;
                            UInt32 dwNr = Answer.GetAt<byte>(1);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(2);
                            if (dwNr != myTask.m_ReadCode)
                                return 53;
                            dwNr = Answer.GetAt<byte>(3);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(4);
                            if (dwNr != 2)
                                return 22;
                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            if (!myTask.m_Answer.Scanf(out dwValue))
                                return 23;
                        }
                        break;
                    }
                case 3:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 6)
                                return 51;
                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                            flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return 51;
                            UInt32 dwNr = Answer.GetAt<byte>(1);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(2);
                            // Stage 0 compares the echo with the read code, later stages with the
                            // write code.
                            if (myTask.iStage == 0)
                            {
                                if (dwNr != myTask.m_ReadCode)
                                    return 53;
                            }
                            else
                            {
                                if (dwNr != myTask.m_WriteCode)
                                    return 53;
                            }
                            dwNr = Answer.GetAt<byte>(3);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(4);
                            if (dwNr != 2)
                                return 22;
                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                            if (!myTask.m_Answer.Scanf(out flValue))
                                return 23;
                        }
                        break;
                    }
                case 9:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // A 16-bit value needs only 4 bytes on read, while the write echo
                            // still needs 5.
                            if (Answer.GetSize() < 4)
                                return 51;
                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                            wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return 51;
                            UInt32 dwNr = Answer.GetAt<byte>(1);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(2);
                            // Parameter 1001 is written at m_WriteCode by FillRequestWrite, so its
                            // echo is checked against that code; every other parameter uses
                            // m_ReadCode.
                            if (dwNr != (myTask.m_ParPar == 1001 ? myTask.m_WriteCode : myTask.m_ReadCode))
                                return 53;
                            dwNr = Answer.GetAt<byte>(3);
                            dwNr = (dwNr << 8) + Answer.GetAt<byte>(4);
                            // A 16-bit write sends a count of 1, so the echoed count must be 1
                            // here rather than 2.
                            if (dwNr != 1)
                                return 22;
                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                            if (!myTask.m_Answer.Scanf(out wValue))
                                return 23;
                        }
                        break;
                    }
                case 13:
                    {
                        if (Answer.GetSize() < 3)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        // Takes the bytes from offset 2 up to, not including, the first zero byte
                        // and passes code page 1251 for decoding; with no zero byte the rest of
                        // the reply is used.
                        strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                        break;
                    }
                default:
                    return 2;
            }
            return 0;
        }
        /// <summary>
        /// Turns the unpacked value into display text, chosen by m_AlgorithmCode; codes 1 to 11
        /// read a fixed slot regardless of iDataType, and any other code formats whichever slot
        /// iDataType names. Returns 9 only when iDataType is not one of the eight known kinds, e.g.
        /// still t0_Unknown.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref UInt16 wValue,
            ref Int16 shValue,
            ref String strValue,
            ref double dValue,
            ClientTask myTask,
            ref int iFlagReadWrite,
            ref String Value
            )
        {
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    {
                        // Treats dwValue as a count of seconds and formats it as a date and time.
                        Value = dwValue.TranslateSecsToDate().FormatDateTime(false, 0);
                        break;
                    }
                case 2:
                    {
                        // Clears bit 6 and writes the low 8 bits, most significant first; e.g.
                        // wValue 0xC1 masks to 0x81 and gives "10000001".
                        UInt16 Bits = (UInt16)(wValue & 0xBF);
                        Value = "";
                        for (int iStep = 7; iStep >= 0; iStep--)
                            Value += (((Bits >> iStep) & 1) == 1) ? "1" : "0";
                        break;
                    }
                case 3:
                    {
                        // Zero counts as non-negative here, so 0.0 gives "1".
                        Value = (flValue >= 0.0F) ? "1" : "0";
                        break;
                    }
                case 4:
                    {
                        // The float is truncated toward zero before use; e.g. 12.9 gives "12".
                        UInt32 dwBits = (UInt32)flValue;
                        Value = dwBits.ToString();
                        break;
                    }
                case 5:
                    {
                        Value = (flValue != 0.0F) ? "1" : "0";
                        break;
                    }
                case 6:
                    {
                        // Tests bit 7 of the truncated float; e.g. 130.0 becomes 130, and 130 &
                        // 128 is nonzero, giving "1".
                        UInt32 dwBits = (UInt32)flValue;
                        dwBits &= 128;
                        Value = (dwBits != 0) ? "1" : "0";
                        break;
                    }
                case 7:
                    {
                        UInt32 dwBits = (UInt32)flValue;
                        dwBits &= 2;
                        Value = (dwBits != 0) ? "1" : "0";
                        break;
                    }
                case 8:
                    {
                        // Keeps only the bits set in 0x1E3E and writes all 16 bits, most
                        // significant first, so masked-out positions always show "0".
                        UInt16 Bits = (UInt16)(wValue & 0x1E3E);
                        Value = "";
                        for (int iStep = 15; iStep >= 0; iStep--)
                            Value += (((Bits >> iStep) & 1) == 1) ? "1" : "0";
                        break;
                    }
                case 9:
                    {
                        UInt32 dwBits = (UInt32)flValue;
                        dwBits &= 0x0000008;
                        Value = (dwBits != 0) ? "1" : "0";
                        break;
                    }
                case 10:
                    {
                        UInt32 dwBits = (UInt32)flValue;
                        dwBits &= 0x0000004;
                        Value = (dwBits != 0) ? "1" : "0";
                        break;
                    }
                case 11:
                    {
                        // Writes the low 6 bits of the truncated float, most significant first;
                        // e.g. 5.0 gives "000101".
                        UInt16 Bits = (UInt16)flValue;
                        Value = "";
                        for (int iStep = 5; iStep >= 0; iStep--)
                            Value += (((Bits >> iStep) & 1) == 1) ? "1" : "0";
                        break;
                    }
                default:
                    {
                        switch (iDataType)
                        {
                            case Sp3DriverDataTypeEnum.t1_DWORD:
                                Value = dwValue.ToString();
                                break;
                            case Sp3DriverDataTypeEnum.t2_FLOAT:
                                // G7 with the invariant culture always uses a dot as decimal
                                // separator, whatever the host locale.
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
            }
            return 0;
        }
        /// <summary>
        /// Formats flValue for parameters 1010, 1003, 1011 and 1012 and sets the unit by
        /// myUzel.m_iUnits1, where 1 and 2 give a volume or a mass variant of the unit. Returns 12
        /// when m_iUnits1 is neither 1 nor 2 and 11 for any other parameter; nothing is written to
        /// Value in either case. The value always has four decimals, e.g. 12.5 gives "12.5000".
        /// </summary>
        int SpecAlgoritm(
    ref Sp3DriverDataTypeEnum iDataType,
    ref uint dwValue,
    ref float flValue,
    ref byte bValue,
    ref sbyte chValue,
    ref UInt16 wValue,
    ref Int16 shValue,
    ref String strValue,
    ref double dValue,
    ClientTask myTask,
    UzelDesc myUzel,
    ref int iFlagReadWrite,
    ref String Value,
    ref String Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1010:
                    {
                        switch (myUzel.m_iUnits1)
                        {
                            case 1:
                                Unit = "м3/имп";
                                break;
                            case 2:
                                Unit = "т/имп";
                                break;
                            default:
                                return 12;
                        }
                        Value = flValue.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                case 1003:
                case 1011:
                    {
                        switch (myUzel.m_iUnits1)
                        {
                            case 1:
                                Unit = "м3";
                                break;
                            case 2:
                                Unit = "т";
                                break;
                            default:
                                return 12;
                        }
                        Value = flValue.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                case 1012:
                    {
                        switch (myUzel.m_iUnits1)
                        {
                            case 1:
                                Unit = "м3/ч";
                                break;
                            case 2:
                                Unit = "т/ч";
                                break;
                            default:
                                return 12;
                        }
                        Value = flValue.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                default:
                    return 11;
            }
            return 0;
        }
        /// <summary>
        /// Entry point for a reply: on success m_Answer holds the display text, bClear is set
        /// false, and 0 is returned. The order matters: CheckAnswer must pass before any offset is
        /// read, and the Units list is consulted only after UnpackFormat has filled the value.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters,
            ClientTask myTask,
            UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = 0.0F;
            byte bValue = 0;
            sbyte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            String strValue = "";
            double dValue = 0.0;
            int result, iStep3;
            String Value = "";
            String Unit = "";
            // Проверка получения правильного ответа
            result = CheckAnswer(myTask.m_Format,
                Answer,
                iFlagReadWrite,
                myTask.m_mLen,
                myTask.m_mStart);
            // A reply flagged with the high bit is not an error code for the caller: a read gets a
            // "function not supported" text with 101, and a write gets a "data rejected" text with
            // 100.
            if (result == 50)
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается" + Resources.Delimiter;
                    myTask.bClear = false;
                    return 101;
                }
                myTask.m_Answer = "\tДанные отвергнуты" + Resources.Delimiter;
                myTask.bClear = false;
                return 100;
            }
            if (result != 0)
            {
                return result;
            }
            // Format 16 never goes through UnpackFormat; each record layout below is written
            // directly into m_Answer as a row.
            if (myTask.m_Format == 16)
            {
                // Both zero means the header request was sent, so the reply carries no data and
                // only the column names are written.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                switch (myTask.m_ReadCode)
                {
                    case 0:
                        {
                            // Parameter 2000 needs exactly 14 bytes: longer replies give 99,
                            // shorter ones 51. The seconds value sits at bytes 10..13 in every
                            // layout for codes 0 to 3.
                            if (myTask.m_ParPar == 2000)
                            {
                                if (Answer.GetSize() > 14)
                                    return 99;
                                if (Answer.GetSize() < 14)
                                    return 51;
                                UInt32 d = Answer.GetAt<byte>(10);
                                d = (d << 8) + Answer.GetAt<byte>(11);
                                d = (d << 8) + Answer.GetAt<byte>(12);
                                d = (d << 8) + Answer.GetAt<byte>(13);
                                myTask.m_Answer = d.TranslateSecsToDate().FormatDateTime(true, 1);
                                myTask.m_Answer += "\tDopUkazatel" + Resources.Delimiter;
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += (BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0)).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                                myTask.m_Answer += Resources.Delimiter;
                                float fTemp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                                // For this parameter the second float is reported only as a flag:
                                // exactly 0.0 gives "0", any other value "1".
                                if (fTemp == 0.0F)
                                    myTask.m_Answer += "0";
                                else
                                    myTask.m_Answer += "1";
                            }
                            else
                            {
                                // Unlike codes 1 to 3, a short reply here returns 99 rather than
                                // 51. Bytes 14..15 hold a 16-bit count.
                                if (Answer.GetSize() < 16)
                                    return 99;
                                UInt32 d = Answer.GetAt<byte>(10);
                                d = (d << 8) + Answer.GetAt<byte>(11);
                                d = (d << 8) + Answer.GetAt<byte>(12);
                                d = (d << 8) + Answer.GetAt<byte>(13);
                                myTask.m_Answer = d.TranslateSecsToDate().FormatDateTime(true, 1);
                                myTask.m_Answer += "\tDopUkazatel" + Resources.Delimiter;
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                                myTask.m_Answer += Resources.Delimiter;
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                                myTask.m_Answer += Resources.Delimiter;
                                myTask.m_Answer += String.Format("\t{0}" + Resources.Delimiter, BitConverter.ToUInt16(Answer.Skip(14).Take(2).Reverse().ToArray(), 0));
                            }
                            break;
                        }
                    case 1:
                        {
                            if (Answer.GetSize() < 16)
                                return 51;
                            UInt32 d = Answer.GetAt<byte>(10);
                            d = (d << 8) + Answer.GetAt<byte>(11);
                            d = (d << 8) + Answer.GetAt<byte>(12);
                            d = (d << 8) + Answer.GetAt<byte>(13);
                            myTask.m_Answer = d.TranslateSecsToDate().FormatDateTime(true, 1);
                            myTask.m_Answer += "\tDopUkazatel" + Resources.Delimiter;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            myTask.m_Answer += Resources.Delimiter;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            myTask.m_Answer += Resources.Delimiter;
                            myTask.m_Answer += String.Format("\t{0}" + Resources.Delimiter, BitConverter.ToUInt16(Answer.Skip(14).Take(2).Reverse().ToArray(), 0));
                        }
                        break;
                    case 2:
                    case 3:
                        {
                            // Codes 2 and 3 need two more bytes than code 1 because the last field
                            // at bytes 14..17 is 32-bit instead of 16-bit.
                            if (Answer.GetSize() < 18)
                                return 51;
                            UInt32 d = Answer.GetAt<byte>(10);
                            d = (d << 8) + Answer.GetAt<byte>(11);
                            d = (d << 8) + Answer.GetAt<byte>(12);
                            d = (d << 8) + Answer.GetAt<byte>(13);

                            myTask.m_Answer = d.TranslateSecsToDate().FormatDateTime(true, 1);
                            myTask.m_Answer += "\tDopUkazatel" + Resources.Delimiter;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            myTask.m_Answer += Resources.Delimiter;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0).ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            myTask.m_Answer += Resources.Delimiter;
                            myTask.m_Answer += String.Format("\t{0}" + Resources.Delimiter, BitConverter.ToUInt32(Answer.Skip(14).Take(4).Reverse().ToArray(), 0));
                            break;
                        }
                    case 4:
                    case 5:
                        {
                            // The row begins with the requested record number m_mStart rather than
                            // a timestamp, followed by the byte at offset 2 and two seconds values
                            // at bytes 3..6 and 7..10.
                            if (Answer.GetSize() < 12)
                                return 51;
                            myTask.m_Answer = String.Format("\t{0}" + Resources.Delimiter, myTask.m_mStart);
                            myTask.m_Answer += "\tDopUkazatel" + Resources.Delimiter;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += Answer.GetAt<byte>(2) + Resources.Delimiter;
                            UInt32 d = Answer.GetAt<byte>(3);
                            d = (d << 8) + Answer.GetAt<byte>(4);
                            d = (d << 8) + Answer.GetAt<byte>(5);
                            d = (d << 8) + Answer.GetAt<byte>(6);
                            // A zero seconds value is written as an empty field, so the row keeps
                            // its column count.
                            if (d == 0)
                                myTask.m_Answer += "\t" + Resources.Delimiter;
                            else
                                myTask.m_Answer += d.TranslateSecsToDate().FormatDateTime(true, 0);
                            d = Answer.GetAt<byte>(7);
                            d = (d << 8) + Answer.GetAt<byte>(8);
                            d = (d << 8) + Answer.GetAt<byte>(9);
                            d = (d << 8) + Answer.GetAt<byte>(10);
                            if (d == 0)
                                myTask.m_Answer += "\t" + Resources.Delimiter;
                            else
                                myTask.m_Answer += d.TranslateSecsToDate().FormatDateTime(true, 0);
                            break;
                        }
                    default:
                        // A record request for any m_ReadCode other than 0 to 5 is reported as 14.
                        return 14;
                }
                myTask.bClear = false;
                return 0;
            }
            result = UnpackFormat(ref iDataType,
                ref dwValue,
                ref flValue,
                ref bValue,
                ref chValue,
                ref wValue,
                ref shValue,
                ref strValue,
                ref dValue,
                myTask,
                Answer,
                ref
                iFlagReadWrite);
            // Code 22 comes only from a write echo whose count does not match, and is shown as
            // "data rejected" with 100.
            if (result == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты" + Resources.Delimiter;
                return 100;
            }
            if (result != 0)
            {
                return result;
            }
            // Unit ID 0x24 routes to SpecAlgoritm, which picks the unit from the node's settings;
            // every other ID needs its unit in the Units list.
            if (myTask.m_UnitsID != 0x24)
            {
                // Linear search where the first entry with a matching ID wins; if the loop runs to
                // the end, including on an empty list, 6 is returned.
                for (iStep3 = 0; iStep3 < Units.GetSize(); iStep3++)
                {
                    if (myTask.m_UnitsID == Units.GetAt<UnitsDescription>(iStep3).m_UnitsID)
                    {
                        Unit = Units.GetAt<UnitsDescription>(iStep3).m_sUnitsSI;
                        break;
                    }
                }
                if (iStep3 == Units.GetSize())
                {
                    return 6;
                }
                result = Algoritm(ref iDataType,
                    ref dwValue,
                    ref flValue,
                    ref bValue,
                    ref chValue,
                    ref wValue,
                    ref shValue,
                    ref strValue,
                    ref dValue,
                    myTask,
                    ref iFlagReadWrite,
                    ref Value);
                if (result != 0)
                {
                    return result;
                }
            }
            else
            {
                result = SpecAlgoritm(ref iDataType,
                    ref dwValue,
                    ref flValue,
                    ref bValue,
                    ref chValue,
                    ref wValue,
                    ref shValue,
                    ref strValue,
                    ref dValue,
                    myTask,
                    myUzel,
                    ref iFlagReadWrite,
                    ref Value,
                    ref Unit);
                if (result != 0)
                {
                    return result;
                }
            }
            // The final row is a tab, the value, a tab, the unit and the delimiter.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + Resources.Delimiter;
            myTask.bClear = false;
            return 0;
        }
        /// <summary>
        /// Builds a write frame for parameters 1001, 1002 and 1003 only, returning 38 for any other
        /// parameter or for a format other than 3 or 9. On success it also stores the value it sent
        /// in m_Answer, which UnpackFormat's write path parses back once the device confirms.
        /// Commas are turned into dots first so that input like "1,5" parses as 1.5.
        /// </summary>
        internal override int FillRequestWrite(
    EquipManagerParams parameters,
    ClientTask myTask,
    UzelDesc myUzel,
    List<byte> Request,
    String NewValue)
        {
            if ((myTask.m_ParPar != 1001) &&
                (myTask.m_ParPar != 1002) &&
                (myTask.m_ParPar != 1003))
            {
                return 38;
            }
            NewValue = NewValue.Replace(",", ".");
            // Parameter 1003 is converted from the task's measure unit into the unit type chosen
            // by m_iUnits1, then turned back into text before the format-specific parsing below.
            // Returns 13 if the text does not parse, the task has no measure unit, or m_iUnits1 is
            // neither 1 nor 2.
            if (myTask.m_ParPar == 1003)
            {
                double dValue;
                if (!NewValue.Scanf(out dValue) || parameters.EquipTask.MeasureUnit == null)
                {
                    return 13;
                }
                uint Divider;
                switch (myUzel.m_iUnits1)
                {
                    case 1:
                        Divider = 5;
                        break;
                    case 2:
                        Divider = 17;
                        break;
                    default:
                        return 13;
                }
                // The numbers in Divider are cast straight to the measure-unit enum, so they are
                // enum members, not arithmetic divisors.
                NewValue = Sp3DriverHelper.Format(Data.MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, (Data.MeasureUnitTypeEnum)Divider));
            }
            switch (myTask.m_Format)
            {
                case 3:
                    {
                        // Layout: 0x10, the address as two big-endian bytes, a count of 2 as two
                        // bytes, a byte count of 4, then the float's four bytes reversed into
                        // big-endian order.
                        Request.Add(0x10);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        Request.Add(4);
                        float ftemp;
                        if (!NewValue.Scanf(out ftemp))
                            return 13;
                        Request.AddRange(BitConverter.GetBytes(ftemp).Reverse().ToArray());
                        // Storing the text form here is what lets UnpackFormat recover the written
                        // float when the reply arrives.
                        myTask.m_Answer = Sp3DriverHelper.Format(ftemp);
                        break;
                    }
                case 9:
                    {
                        Request.Add(0x10);
                        // Parameter 1001 is addressed at m_WriteCode; parameters 1002 and 1003
                        // reuse m_ReadCode, and UnpackFormat checks the echo the same way.
                        if (myTask.m_ParPar == 1001)
                        {
                            Request.Add((byte)(myTask.m_WriteCode >> 8));
                            Request.Add((byte)(myTask.m_WriteCode));
                        }
                        else
                        {
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                        }
                        Request.Add(0);
                        // Count 1 and byte count 2 cover one 16-bit value, sent high byte first;
                        // e.g. 300 is sent as 0x01, 0x2C.
                        Request.Add(1);
                        Request.Add(2);
                        UInt16 iNumber;
                        if (!NewValue.Scanf(out iNumber))
                            return 13;
                        Request.Add((byte)(iNumber >> 8));
                        Request.Add((byte)iNumber);
                        myTask.m_Answer = iNumber.ToString();
                        break;
                    }
                default:
                    return 38;
            }
            return 0;
        }
        /// <summary>
        /// Builds a read frame by format: formats 1 and 3 request two units at m_ReadCode, format 9
        /// requests one, format 13 is the single byte 0x11, and format 16 asks for the archive
        /// header or one record. Returns 2 for any other format and 39 where no request is to be
        /// sent.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                    {
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        break;
                    }
                case 9:
                    {
                        // Code 120 with parameter 1002 is never read; 39 is returned before
                        // anything is added to Request.
                        if (myTask.m_ReadCode == 120 && myTask.m_ParPar == 1002)
                        {
                            return 39;
                        }
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        break;
                    }
                case 13:
                    {
                        Request.Add(0x11);
                        break;
                    }
                case 16:
                    {
                        // An m_mLen of -1 sends nothing and returns 39.
                        if (myTask.m_mLen == -1)
                            return 39;
                        // With both m_mLen and m_mStart zero only the header byte 0x11 is sent,
                        // which CheckAnswer and UnpackAnswer recognise by the same test.
                        if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                            Request.Add(0x11);
                        else
                        {
                            Request.Add(0x41);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(1);
                            Request.Add(0);
                            // Only the low 16 bits of m_mStart are sent, high byte first; e.g.
                            // record 300 is sent as 0x01, 0x2C.
                            Request.Add((byte)(myTask.m_mStart >> 8));
                            Request.Add((byte)(myTask.m_mStart));
                        }
                        break;
                    }
                default:
                    return 2;
            }
            return 0;
        }
    }
}
