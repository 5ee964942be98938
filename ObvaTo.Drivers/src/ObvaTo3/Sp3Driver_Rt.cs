/*
 * Builds read requests for a Modbus-style device and turns the device's replies into tab-separated
 * text rows in ClientTask.m_Answer. FillRequestRead chooses a function code and a register range
 * from m_Format, m_ParPar, m_mLen, m_mStart and iStage. UnpackAnswer first checks the reply's
 * function byte with CheckAnswer. It then either decodes the multi-stage archive reads of format
 * 23 itself, or decodes one value through UnpackFormat and renders it through Algoritm or
 * SpecAlgoritm. Multi-stage reads need the caller to repeat the request/reply cycle: UnpackAnswer
 * advances iStage and sets bClear, and the next FillRequestRead builds the request for the new
 * stage. Archive positions are passed between calls through pAddStruct.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo;
using ObvaTo.Data.Transport;
using static ObvaTo.Constant;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Read-only driver variant: every write request is refused. Every reply handled here is
    /// indexed from its function byte at position 0, and byte 1 holds a byte count, a register word
    /// or an exception code depending on the reply.
    /// </summary>
    internal class Sp3Driver_Rt : Sp3Driver
    {
        /// <summary>
        /// Writes the column header row for an archive read into m_Answer once the header-only
        /// exchange finishes. ParPar 1001–1004 get a record-time and value pair, 1005 gets four
        /// fields F1–F4, and 1006 gets event time, old value and new value. Any other ParPar leaves
        /// m_Answer unchanged.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ParPar)
            {
                case 1001:
                case 1002:
                case 1003:
                case 1004:
                    {
                        // Each column is a tab, the title and STR_COLUMN_DELIMITER, the same shape
                        // that UnpackAnswer uses for the data rows that follow.
                        myTask.m_Answer =
                        "\tВремяЗаписи" + STR_COLUMN_DELIMITER +
                        "\tЗначение" + STR_COLUMN_DELIMITER;
                        break;
                    }

                case 1005:
                    {
                        myTask.m_Answer =
                        "\tF1" + STR_COLUMN_DELIMITER +
                        "\tF2" + STR_COLUMN_DELIMITER +
                        "\tF3" + STR_COLUMN_DELIMITER +
                        "\tF4" + STR_COLUMN_DELIMITER;
                        break;
                    }

                case 1006:
                    {
                        myTask.m_Answer =
                        "\tВремяСобытия" + STR_COLUMN_DELIMITER +
                        "\tСтароеЗначение" + STR_COLUMN_DELIMITER +
                        "\tНовоеЗначение" + STR_COLUMN_DELIMITER;
                        break;
                    }
            }
        }

        /// <summary>
        /// Derives the function byte the reply should start with from the format and from the
        /// read/write flag, the stage or the archive window, mirroring the request FillRequestRead
        /// built. It returns ERROR_COMM_OK when byte 0 matches. It returns
        /// ERROR_COMM_RESPONCE_ERROR when byte 0 is the expected code with the 0x80 bit set, which
        /// is how Modbus marks an exception reply, and ERROR_COMM_ILLEGAL_RESPONSE otherwise.
        /// Unknown formats return ERROR_COMM_UNKNOWN_REQUEST before any byte is compared.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart, int iStage)
        {
            // Two bytes are the minimum for both a normal reply (function plus first data byte)
            // and an exception reply (function plus exception code), so shorter input is rejected
            // before GetAt is used.
            if (Answer.GetSize() < 2)
                return ERROR_COMM_INVALID_LENGTH;

            byte bExpect;

            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 19:
                case 22:
                case 24:
                    {
                        // Reads (iFlag 0) are answered with function 3, read holding registers.
                        // With the flag set, the reply is expected to carry 16, the Modbus
                        // write-multiple-registers code.
                        if (iFlag == 0)
                            bExpect = 3;
                        else
                            bExpect = 16;
                        break;
                    }

                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    {
                        // These formats are read with function 4, read input registers, in
                        // FillRequestRead, and no write variant is distinguished for them.
                        bExpect = 4;
                        break;
                    }

                case 5:
                case 7:
                case 9:
                case 11:
                    {
                        // One-register formats: reads expect 3, and a set flag expects 6, the
                        // Modbus single-register write code.
                        if (iFlag == 0)
                            bExpect = 3;
                        else
                            bExpect = 6;
                        break;
                    }

                case 13:
                    {
                        // Format 13 is requested with the single byte 0x11 (report server ID), so
                        // the reply must echo 17.
                        bExpect = 17;
                        break;
                    }

                case 15:
                case 16:
                    {
                        // Mirrors FillRequestRead for formats 15 and 16. With zero length and
                        // start the request is 0x11, so 17 comes back; otherwise the request
                        // starts with 0x41 and 65 is expected. For example m_mLen 0 with m_mStart
                        // 3 expects 65.
                        if (m_mLen == 0 && m_mStart == 0)
                            bExpect = 17;
                        else
                            bExpect = 65;
                        break;
                    }

                case 17:
                    {
                        if (iFlag == 0)
                            bExpect = 3;
                        else
                            bExpect = 16;
                        break;
                    }

                case 20:
                case 21:
                    {
                        // Formats 20 and 21 switch on iStage rather than on iFlag, so the second
                        // pass of their two-stage exchange expects 6.
                        if (iStage == 0)
                            bExpect = 3;
                        else
                            bExpect = 6;
                        break;
                    }

                case 23:
                    {
                        // Only the first, header-only stage of an archive read sends 0x11. Every
                        // later stage of format 23, and every read with a non-zero length or
                        // start, uses function 3.
                        if (m_mLen == 0 && m_mStart == 0 && iStage == 0)
                            bExpect = 17;
                        else
                            bExpect = 3;
                        break;
                    }

                default:
                    {
                        return ERROR_COMM_UNKNOWN_REQUEST;
                    }
            }

            // Example: when 3 is expected, a first byte of 0x03 passes, 0x83 is an exception
            // reply, and any other byte, such as 0x04, is an illegal response.
            if (Answer.GetAt(0) == bExpect)
                return ERROR_COMM_OK;
            else if (Answer.GetAt(0) == (bExpect | 0x80))
            {
                bExpect = Answer.GetAt(1);
                return ERROR_COMM_RESPONCE_ERROR;
            }
            return ERROR_COMM_ILLEGAL_RESPONSE;
        }

        /// <summary>
        /// Decodes one value from the reply according to m_Format, stores it in the matching ref
        /// output, and sets iDataType so that Algoritm knows which output to format. With
        /// iFlagReadWrite 0 the data follow the function byte and the byte count. Otherwise bytes
        /// 1–2 hold a register word that is checked against the task's register code, and for
        /// formats 1, 3, 19 and 22 bytes 3–4 hold a status word that must match a fixed value. Only
        /// the outputs of the chosen type are written; the others keep their incoming values.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue,
                                 ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue,
                                 ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer,
                                 ref int iFlagReadWrite)
        {
            uint uCode;

            switch (myTask.m_Format)
            {
                case 1:
                    {
                        // Read reply: byte 1 is the byte count, and bytes 2–5 hold the 32-bit
                        // value, most significant byte first. Reversing the four bytes lets
                        // BitConverter, which follows host byte order, read them on a
                        // little-endian machine; for example 00 00 01 00 becomes 256.
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 6)
                                return ERROR_COMM_INVALID_LENGTH;
                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                            dwValue = BitConverter.ToUInt32(
                                Answer
                            .Skip(2)
                            .Take(4)
                            .Reverse()
                            .ToArray()
                            , 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            // Bytes 1–2 are joined high byte first, so 0x00 and 0x4C give 76, and
                            // the result must equal m_ReadCode or ERROR_COMM_INVALID_CODE is
                            // returned.
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;
                            uCode = Answer.GetAt(3);
                            uCode = uCode << 8 | Answer.GetAt(4);
                            // Bytes 3–4 are joined the same way and must equal QUALITY_GOOD.
                            // UnpackAnswer turns the ERROR_COMM_INVALID_DATA returned here into a
                            // "data rejected" answer row.
                            if (uCode != QUALITY_GOOD)
                                return ERROR_COMM_INVALID_DATA;

                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            // On this path the value is not taken from the reply bytes; it is
                            // parsed from the text already in m_Answer, and a parse failure gives
                            // ERROR_COMM_TRANS_TYPE.
                            if (myTask.m_Answer.Scanf(out dwValue) == false)
                                return ERROR_COMM_TRANS_TYPE;
                        }
                        break;
                    }

                case 3:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 6)
                                return ERROR_COMM_INVALID_LENGTH;
                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;

                            // Same layout as format 1, but the four bytes are an IEEE single; for
                            // example 3F 80 00 00, reversed, gives 1.0.
                            flValue = BitConverter.ToSingle(
                                Answer
                            .Skip(2)
                            .Take(4)
                            .Reverse()
                            .ToArray()
                            , 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (myTask.iStage == 0)
                            {// IEC61131-3 read request
                                if (uCode != (uint)myTask.m_ReadCode)
                                    return ERROR_COMM_INVALID_CODE;
                            }
                            else
                            {// IEC61131-3 write request
                                if (uCode != (uint)myTask.m_WriteCode)
                                    return ERROR_COMM_INVALID_CODE;
                            }
                            uCode = Answer.GetAt(3);
                            uCode = uCode << 8 | Answer.GetAt(4);
                            if (uCode != QUALITY_GOOD)
                                return ERROR_COMM_INVALID_DATA;

                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                            // As in format 1, the float comes from the text in m_Answer rather
                            // than from the reply bytes.
                            if (myTask.m_Answer.Scanf(out flValue) == false)
                                return ERROR_COMM_TRANS_TYPE;
                        }
                        break;
                    }

                case 9:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 4)
                                return ERROR_COMM_INVALID_LENGTH;
                            // A one-register read must report exactly two data bytes. Any other
                            // count is a length mismatch, even when the reply is long enough.
                            if (Answer.GetAt(1) != 2)
                                return ERROR_COMM_MODBUS_LENGTH;//Two bytes expected!

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                            // Bytes 2–3 are the register value, high byte first: 01 2C gives 300.
                            wValue = BitConverter.ToUInt16(
                                Answer
                            .Skip(2)
                            .Take(2)
                            .Reverse()
                            .ToArray()
                            , 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                            // The value here sits at bytes 3–4, one byte later than in the read
                            // branch, directly after the two-byte word checked above.
                            wValue = BitConverter.ToUInt16(
                                Answer
                            .Skip(3)// 3 !!!
                            .Take(2)
                            .Reverse()
                            .ToArray()
                            , 0);
                        }
                        break;
                    }

                case 13:
                    {
                        // The text starts at byte 2 and ends at the first zero byte or at the end
                        // of the reply. It is decoded with code page 1251 (Windows Cyrillic), and
                        // a two-byte reply gives an empty string.
                        if (Answer.GetSize() < 2)
                            return ERROR_COMM_INVALID_LENGTH;

                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        strValue = StringHelper.StringFromBytes(1251, Answer
                        .Skip(2)
                        .TakeWhile(c => c != 0x00)
                        .ToArray(), 0);
                        break;
                    }

                case 19:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 6)
                                return ERROR_COMM_INVALID_LENGTH;

                            // Two registers give four data bytes. The string stops at the first
                            // byte below 0x20, so zero padding ends it early; for example 41 42 00
                            // 00 yields "AB".
                            if (Answer.GetAt(1) != 4)
                                return ERROR_COMM_MODBUS_LENGTH;//Four bytes expected!

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            strValue = StringHelper.StringFromBytes(1251, Answer
                            .Skip(2)
                            .Take(4)
                            .TakeWhile(c => c >= 0x20)
                            .ToArray(), 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;
                            uCode = Answer.GetAt(3);
                            uCode = uCode << 8 | Answer.GetAt(4);
                            if (uCode != QUALITY_GOOD)
                                return ERROR_COMM_INVALID_DATA;

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            // After the register and status checks pass, the string is whatever
                            // text m_Answer already holds.
                            strValue = myTask.m_Answer;
                        }
                        break;
                    }

                case 20:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 4)
                                return ERROR_COMM_INVALID_LENGTH;
                            if (Answer.GetAt(1) != 2)
                                return ERROR_COMM_MODBUS_LENGTH;//Two bytes expected!

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            // Of the register's two data bytes, format 20 keeps byte 2, the high
                            // byte, and format 21 below keeps byte 3, the low byte. For a register
                            // 12 34, format 20 gives 0x12 and format 21 gives 0x34.
                            bValue = Answer.GetAt(2);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            // On this path the byte right after the two-byte word is used here,
                            // while format 21 takes the byte after that.
                            bValue = Answer.GetAt(3);
                        }
                        break;
                    }

                case 21:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 4)
                                return ERROR_COMM_INVALID_LENGTH;
                            if (Answer.GetAt(1) != 2)
                                return ERROR_COMM_MODBUS_LENGTH;//Two bytes expected!

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            bValue = Answer.GetAt(3);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer.GetAt(1);
                            uCode = uCode << 8 | Answer.GetAt(2);
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            bValue = Answer.GetAt(4);
                        }
                        break;
                    }

                case 22:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Answer.GetSize() < 16)
                                return ERROR_COMM_INVALID_LENGTH;

                            // Seven registers give 14 data bytes, and the text is cut at the first
                            // byte below 0x20 within them.
                            if (Answer.GetAt(1) != 14)
                                return ERROR_COMM_MODBUS_LENGTH;//Fourteen bytes expected!

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            strValue = StringHelper.StringFromBytes(1251, Answer
                            .Skip(2)
                            .Take(14)
                            .TakeWhile(c => c >= 0x20)
                            .ToArray(), 0);
                        }
                        else
                        {
                            if (Answer.GetSize() < 5)
                                return ERROR_COMM_INVALID_LENGTH;
                            uCode = Answer[1];
                            uCode = uCode << 8 | Answer[2];
                            if (uCode != (uint)myTask.m_ReadCode)
                                return ERROR_COMM_INVALID_CODE;
                            // Bytes 3–4 must form the value 7 here; any other value is reported as
                            // ERROR_COMM_INVALID_DATA.
                            uCode = Answer[3];
                            uCode = uCode << 8 | Answer[4];
                            if (uCode != 7)
                                return ERROR_COMM_INVALID_DATA;

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            strValue = myTask.m_Answer;
                        }
                        break;
                    }

                case 24:
                    {
                        // Format 24 is requested as two registers, but only bytes 3–4 are decoded:
                        // the low byte of the first register and the high byte of the second. With
                        // data bytes 00 12 34 56 at positions 2–5, the result is 0x1234, which is
                        // 4660.
                        if (Answer.GetSize() < 6)
                            return ERROR_COMM_INVALID_LENGTH;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(
                            Answer
                        .Skip(3)
                        .Take(2)
                        .Reverse()
                        .ToArray()
                        , 0);
                        break;
                    }

                default:
                    {
                        // Formats with no case here, for example 2 or 5, which CheckAnswer does
                        // accept, stop with ERROR_COMM_UNKNOWN_REQUEST.
                        return ERROR_COMM_UNKNOWN_REQUEST;
                    }
            }

            return ERROR_COMM_OK;
        }

        /// <summary>
        /// Renders the decoded value as text in Value. Two algorithm codes override the data type:
        /// ALGO_1EXPRESION treats dwValue as a seconds count and formats the resulting date, and
        /// ALGO_8CHANELBATE2STRING writes bValue as eight binary digits. Otherwise the output
        /// selected by iDataType is converted, and t0_Unknown or any unlisted type returns
        /// ERROR_COMM_UNKNOW_FORMAT.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                         ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                         ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            int i;

            if (myTask.m_AlgorithmCode == ALGO_1EXPRESION)
            {
                Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in dwValue), false, 0);
            }
            else if (myTask.m_AlgorithmCode == ALGO_8CHANELBATE2STRING)
            {
                Value = "";
                for (i = 7; i >= 0; i--)
                {
                    // Bits are emitted from bit 7 down to bit 0, so bValue 5 gives "00000101" and
                    // 0xA0 gives "10100000".
                    Value += (bValue >> i) & 0x01;
                }
            }
            else
            {
                switch (iDataType)
                {
                    case Sp3DriverDataTypeEnum.t1_DWORD:
                        {
                            Value = dwValue.ToString();
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t2_FLOAT:
                        {
                            // G7 with the invariant culture always uses a dot as the decimal
                            // separator and keeps at most seven significant digits: 3.14159274
                            // becomes "3.141593".
                            Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t3_BYTE:
                        {
                            Value = bValue.ToString();
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t4_SByte:
                        {
                            Value = chValue.ToString();
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t5_UShort:
                        {
                            Value = wValue.ToString();
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t6_Short:
                        {
                            Value = shValue.ToString();
                            break;
                        }

                    case Sp3DriverDataTypeEnum.t7_String:
                        {
                            Value = strValue;
                            break;
                        }
                    case Sp3DriverDataTypeEnum.t8_Double:
                        {
                            Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                            break;
                        }

                    default:
                        {
                            return ERROR_COMM_UNKNOW_FORMAT;
                        }
                }
            }

            return ERROR_COMM_OK;
        }

        /// <summary>
        /// Handles tasks whose m_UnitsID is PARPAR_1EXPRESION. For ParPar 1101–1104 the unit name
        /// comes from the task's EquipSettings, and the value is flValue in the same G7 invariant
        /// form that Algoritm uses. Any other ParPar returns ERROR_COMM_UNKNOW_PARPAR and leaves
        /// Value and Unit unchanged.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                         ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                         ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1101:
                case 1102:
                case 1103:
                case 1104:
                    {
                        // ParPar minus 1100 selects the settings key, so 1103 reads
                        // "MeasureUnitName3". A non-string entry, including null, or an empty
                        // string gives "-".
                        Unit = myTask.EquipSettings[$"MeasureUnitName{myTask.m_ParPar - 1100}"] is string s1 && s1 != string.Empty ? s1 : "-";
                        Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                        break;
                    }

                default:
                    {
                        return ERROR_COMM_UNKNOW_PARPAR;
                    }
            }

            return ERROR_COMM_OK;
        }

        /// <summary>
        /// Strips every character listed in sSpec and turns each space into an underscore, so "Flow
        /// (m3/h) rate" becomes "Flow_m3h_rate".
        /// </summary>
        private string ExcludeInvalidSymbols(string sTable)
        {
            int i;
            string sTemp;
            string sSpec = "-+=()[]{}<>~!@$%^&*/;.,?|'\"";

            // Each pass finds the first listed character at position i and joins the i characters
            // before it with the characters after it, which drops that character. The loop ends
            // when none remain, so an input made only of listed characters ends up empty.
            while ((i = sTable.IndexOfAny(sSpec.ToArray())) >= 0)
            {
                sTemp = sTable.Right(sTable.GetLength() - i - 1);
                sTable = sTable.Left(i);

                sTable += sTemp;
            }

            // Spaces are replaced one at a time, after the removal pass. Other whitespace, such as
            // tabs, is left as it is.
            while ((i = sTable.IndexOf(" ")) != -1)
            {
                sTable = sTable.Left(i) + '_' + sTable.Right(sTable.GetLength() - i - 1);
            }

            return sTable;
        }

        /// <summary>
        /// Entry point for a reply: it validates the function byte, reports device exception
        /// replies as text in m_Answer, then dispatches on format and ParPar. Format 23 with ParPar
        /// 1005, 1006 or 1001–1004 is decoded here stage by stage. Everything else goes through
        /// UnpackFormat and then Algoritm or SpecAlgoritm, and ends as a "\tvalue\tunit" row.
        /// bClear is set to true each time iStage is advanced for another exchange, and to false
        /// when m_Answer holds a final row or message.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // Every output starts at zero or empty, so the values UnpackFormat does not write
            // reach Algoritm as these defaults.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0.0;
            int i, h;
            uint uCode;
            string sValue = "";
            string sUnit = "";
            DateTime dtTime;
            TimeSpan tsDifference;
            DOPSTRUCT dsStruct;
            ushort wStart;

            h = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart, myTask.iStage);
            // An exception reply is not returned as a bare error. m_Answer gets a text row
            // ("function not supported" for reads, "data rejected" for writes) with bClear false,
            // and the distinct codes ERROR_COMM_INVALID2 and ERROR_COMM_INVALID1 tell the caller
            // which case occurred.
            if (h == ERROR_COMM_RESPONCE_ERROR)
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается" + STR_COLUMN_DELIMITER;
                    myTask.bClear = false;
                    return ERROR_COMM_INVALID2;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты" + STR_COLUMN_DELIMITER;
                    myTask.bClear = false;
                    return ERROR_COMM_INVALID1;
                }
            }
            else if (h != ERROR_COMM_OK)
                return h;

            #region EventsStruct
            // Hourly record for ParPar 1005. With zero length and start, the 0x11 reply only
            // produces the header row from FillStruct. Otherwise stage 0 reads a 32-bit device
            // time (two registers at 0x4C), and stage 1 reads the four-register record whose
            // address FillRequestRead derives from taskTime.
            if (myTask.m_Format == 23 && myTask.m_ParPar == 1005)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return ERROR_COMM_OK;
                }
                else
                {
                    if (myTask.iStage == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return ERROR_COMM_INVALID_LENGTH;
                        if (Answer.GetAt(1) != 4)
                            return ERROR_COMM_MODBUS_LENGTH;//Four bytes expected!

                        // Bytes 2–5 are joined most significant first into a seconds count: 00 00
                        // 0E 10 gives 3600.
                        uCode = Answer.GetAt(2);
                        uCode = uCode << 8 | Answer.GetAt(3);
                        uCode = uCode << 8 | Answer.GetAt(4);
                        uCode = uCode << 8 | Answer.GetAt(5);

                        dtTime = Sp3DriverHelper.TranslateSecsToDate(in uCode);

                        // dtActualHour is the start of the hour after taskTime; a task at 14:25
                        // gives 15:00 on the same day.
                        DateTime dtActualHour = new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, myTask.taskTime.Hour, 0, 0).AddHours(1);

                        // When the device time is before that boundary, the answer is a no-data
                        // row stamped at the last second of the task's hour, and no second read
                        // follows.
                        if (dtTime < dtActualHour)
                        {
                            dtTime = dtActualHour.AddSeconds(-1);//HH:59:59
                            myTask.m_Answer = dtTime.FormatDateTime(true, 1);
                            myTask.m_Answer += "\tDopUkazatel" + STR_COLUMN_DELIMITER;
                            myTask.m_Answer += "\tНет данных" + STR_COLUMN_DELIMITER;

                            myTask.bClear = false;
                            return ERROR_COMM_OK;
                        }
                        else
                        {
                            // A device time more than 766 hours past the boundary, for example 800
                            // hours, also yields the no-data row. Only a time from the boundary up
                            // to 766 hours later moves on to stage 1.
                            tsDifference = dtTime - dtActualHour;
                            if (tsDifference.TotalHours > 766d)
                            {
                                dtTime = dtActualHour.AddSeconds(-1);//HH:59:59
                                myTask.m_Answer = dtTime.FormatDateTime(true, 1);
                                myTask.m_Answer += "\tDopUkazatel" + STR_COLUMN_DELIMITER;
                                myTask.m_Answer += "\tНет данных" + STR_COLUMN_DELIMITER;

                                myTask.bClear = false;
                                return ERROR_COMM_OK;
                            }
                            else
                            {
                                // Advancing iStage with bClear true makes the next FillRequestRead
                                // build the record read for stage 1 instead of another time read.
                                myTask.iStage++;
                                myTask.bClear = true;
                                return ERROR_COMM_OK;
                            }
                        }
                    }
                    else
                    {
                        // Stage 1 expects four registers, that is eight data bytes, which are
                        // appended as four 16-bit columns after the time and DopUkazatel columns.
                        if (Answer.GetSize() < 10)
                            return ERROR_COMM_INVALID_LENGTH;
                        if (Answer.GetAt(1) != 8)
                            return ERROR_COMM_MODBUS_LENGTH;//Eight bytes expected!

                        // The row is stamped at HH:59:59 of the task's hour, the same stamp the
                        // no-data rows use.
                        myTask.m_Answer = new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, myTask.taskTime.Hour, 59, 59).FormatDateTime(true, 1);
                        myTask.m_Answer += "\tDopUkazatel" + STR_COLUMN_DELIMITER;

                        // Each field is two bytes, high byte first, at offsets 2, 4, 6 and 8;
                        // bytes 01 00 give 256.
                        wValue = BitConverter.ToUInt16(
                            Answer
                        .Skip(2)
                        .Take(2)
                        .Reverse()
                        .ToArray()
                        , 0);
                        myTask.m_Answer += "\t" + wValue + STR_COLUMN_DELIMITER;
                        wValue = BitConverter.ToUInt16(
                            Answer
                        .Skip(4)
                        .Take(2)
                        .Reverse()
                        .ToArray()
                        , 0);
                        myTask.m_Answer += "\t" + wValue + STR_COLUMN_DELIMITER;
                        wValue = BitConverter.ToUInt16(
                            Answer
                        .Skip(6)
                        .Take(2)
                        .Reverse()
                        .ToArray()
                        , 0);
                        myTask.m_Answer += "\t" + wValue + STR_COLUMN_DELIMITER;
                        wValue = BitConverter.ToUInt16(
                            Answer
                        .Skip(8)
                        .Take(2)
                        .Reverse()
                        .ToArray()
                        , 0);
                        myTask.m_Answer += "\t" + wValue + STR_COLUMN_DELIMITER;

                        myTask.bClear = false;
                        return ERROR_COMM_OK;
                    }
                }
            }
            #endregion

            #region New
            else if (myTask.m_Format == 23 && myTask.m_ParPar == 1006)
            {
                // ParPar 1006 uses positions that wrap modulo 192. With zero length and start,
                // stage 0 only advances the stage (its request was 0x11), and stage 1 reads one
                // register whose two bytes go into pAddStruct before the header row is written.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    switch (myTask.iStage)
                    {
                        case 0:
                            {
                                // The stage-0 reply carries nothing to decode; CheckAnswer has
                                // already checked its function byte, and the stage is advanced so
                                // that the next request is the fixed one-register read for this
                                // ParPar.
                                myTask.iStage++;
                                myTask.bClear = true;
                                return ERROR_COMM_OK;
                            }
                        case 1:
                            {
                                if (Answer.GetSize() < 4)
                                    return ERROR_COMM_INVALID_LENGTH;
                                if (Answer.GetAt(1) != 2)
                                    return ERROR_COMM_MODBUS_LENGTH;//Two bytes expected!

                                // Without a pAddStruct object there is nowhere to put the two
                                // bytes, so code 78 is returned.
                                if (myTask.pAddStruct == null)
                                    return 78;
                                else
                                    dsStruct = (DOPSTRUCT)myTask.pAddStruct;

                                // The register's low byte goes to iLen and its high byte to iDop1,
                                // so a register 05 2A gives iDop1 5 and iLen 42. Later record
                                // reads of this task take their index from pAddStruct's iLen and
                                // iDop1.
                                dsStruct.iLen = Answer.GetAt(3);
                                dsStruct.iDop1 = Answer.GetAt(2);

                                FillStruct(myTask);
                                myTask.bClear = false;
                                return ERROR_COMM_OK;
                            }
                        default:
                            {
                                // A header exchange at any stage past 1 returns code 74.
                                return 74;
                            }
                    }
                }
                else
                {
                    // Record read: the reply must carry four registers (eight data bytes), and
                    // pAddStruct must provide iLen and iDop1.
                    if (Answer.GetSize() < 10)
                        return ERROR_COMM_INVALID_LENGTH;
                    if (Answer.GetAt(1) != 8)
                        return ERROR_COMM_MODBUS_LENGTH;//Eight bytes expected!

                    if (myTask.pAddStruct == null)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else
                        dsStruct = (DOPSTRUCT)myTask.pAddStruct;

                    // All positions must lie within 0–191. wStart counts back m_mStart entries
                    // from iLen and wraps below zero: with iLen 10, m_mStart 3 gives 7, and
                    // m_mStart 12 gives 192 - 2 = 190. FillRequestRead uses the same formula to
                    // choose the register, so any change must be made in both places.
                    if (dsStruct.iLen > 191 || dsStruct.iLen < 0)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else if (dsStruct.iDop1 > 191 || dsStruct.iDop1 < 0)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else if (myTask.m_mStart > 191 || myTask.m_mStart < 0)
                        return ERROR_COMM_ADD_DATA_INVALID2;
                    else if (myTask.m_mStart > dsStruct.iLen)
                        wStart = (ushort)(192 - (myTask.m_mStart - dsStruct.iLen));
                    else
                        wStart = (ushort)(dsStruct.iLen - myTask.m_mStart);

                    // When iDop1 ≤ iLen, only a wStart within iDop1..iLen is accepted, and
                    // anything else yields the no-data row; for example, iDop1 3 and iLen 10
                    // reject wStart 2 and 11.
                    if (dsStruct.iDop1 <= dsStruct.iLen)
                    {
                        if (wStart < dsStruct.iDop1 || wStart > dsStruct.iLen)
                        {
                            myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                            myTask.bClear = false;
                            return ERROR_COMM_OK;
                        }
                    }
                    else
                    {
                        // When iDop1 > iLen the accepted range wraps, and wStart is rejected only
                        // when it lies strictly between iLen and iDop1. With iDop1 150 and iLen
                        // 20, wStart 100 gives no data, while 10 and 170 pass.
                        if (wStart < dsStruct.iDop1 && wStart > dsStruct.iLen)
                        {
                            myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                            myTask.bClear = false;
                            return ERROR_COMM_OK;
                        }
                    }

                    // Both positions equal to 1 also give the no-data row, whatever wStart is.
                    if (dsStruct.iDop1 == 1 && dsStruct.iLen == 1)
                    {
                        myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                        myTask.bClear = false;
                        return ERROR_COMM_OK;
                    }

                    // Data row: the requested index m_mStart, the DopUkazatel column, the time
                    // from bytes 2–5, then two 16-bit values from bytes 6–7 and 8–9, in the order
                    // of the header's three columns.
                    myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}";

                    uCode = Answer.GetAt(2);
                    uCode = uCode << 8 | Answer.GetAt(3);
                    uCode = uCode << 8 | Answer.GetAt(4);
                    uCode = uCode << 8 | Answer.GetAt(5);

                    myTask.m_Answer += Sp3DriverHelper.TranslateSecsToDate(in uCode).FormatDateTime(true, 0);

                    wValue = BitConverter.ToUInt16(Answer
                    .Skip(6)
                    .Take(2)
                    .Reverse()
                    .ToArray(), 0);
                    myTask.m_Answer += $"\t{wValue}{STR_COLUMN_DELIMITER}";

                    wValue = BitConverter.ToUInt16(Answer
                    .Skip(8)
                    .Take(2)
                    .Reverse()
                    .ToArray(), 0);
                    myTask.m_Answer += $"\t{wValue}{STR_COLUMN_DELIMITER}";

                    myTask.bClear = false;
                    return ERROR_COMM_OK;
                }
            }

            else if (myTask.m_Format == 23 &&
                     (myTask.m_ParPar >= 1001 && myTask.m_ParPar <= 1004))
            {
                // ParPar 1001–1004 work like 1006, but positions wrap modulo 256 and each record
                // holds a time and a float. The header exchange stores the same two bytes, and any
                // stage past 1 returns 75.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    switch (myTask.iStage)
                    {
                        case 0:
                            {
                                myTask.iStage++;
                                myTask.bClear = true;
                                return ERROR_COMM_OK;
                            }
                        case 1:
                            {
                                if (Answer.GetSize() < 4)
                                    return ERROR_COMM_INVALID_LENGTH;
                                if (Answer.GetAt(1) != 2)
                                    return ERROR_COMM_MODBUS_LENGTH;//Two bytes expected!

                                if (myTask.pAddStruct == null)
                                    return 78;
                                else
                                    dsStruct = (DOPSTRUCT)myTask.pAddStruct;

                                dsStruct.iLen = Answer.GetAt(3);
                                dsStruct.iDop1 = Answer.GetAt(2);

                                FillStruct(myTask);
                                myTask.bClear = false;
                                return ERROR_COMM_OK;
                            }
                        default:
                            {
                                return 75;
                            }
                    }
                }
                else
                {
                    if (Answer.GetSize() < 10)
                        return ERROR_COMM_INVALID_LENGTH;
                    if (Answer.GetAt(1) != 8)
                        return ERROR_COMM_MODBUS_LENGTH;//Eight bytes expected!

                    if (myTask.pAddStruct == null)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else
                        dsStruct = (DOPSTRUCT)myTask.pAddStruct;

                    // Same index arithmetic as the 1006 branch, with 256 in place of 192: iLen 10
                    // with m_mStart 12 gives wStart 254.
                    if (dsStruct.iLen > 255 || dsStruct.iLen < 0)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else if (dsStruct.iDop1 > 255 || dsStruct.iDop1 < 0)
                        return ERROR_COMM_ADD_DATA_INVALID;
                    else if (myTask.m_mStart > 255 || myTask.m_mStart < 0)
                        return ERROR_COMM_ADD_DATA_INVALID2;
                    else if (myTask.m_mStart > dsStruct.iLen)
                        wStart = (ushort)(256 - (myTask.m_mStart - dsStruct.iLen));
                    else
                        wStart = (ushort)(dsStruct.iLen - myTask.m_mStart);

                    // Same acceptance rules as for 1006: a plain range when iDop1 ≤ iLen and a
                    // wrapped range otherwise; iDop1 0 with iLen 255 accepts every index.
                    if (dsStruct.iDop1 <= dsStruct.iLen)
                    {
                        if (wStart < dsStruct.iDop1 || wStart > dsStruct.iLen)
                        {
                            myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                            myTask.bClear = false;
                            return ERROR_COMM_OK;
                        }
                    }
                    else
                    {
                        if (wStart < dsStruct.iDop1 && wStart > dsStruct.iLen)
                        {
                            myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                            myTask.bClear = false;
                            return ERROR_COMM_OK;
                        }
                    }

                    if (dsStruct.iDop1 == 1 && dsStruct.iLen == 1)
                    {
                        myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}\tНет данных{STR_COLUMN_DELIMITER}";
                        myTask.bClear = false;
                        return ERROR_COMM_OK;
                    }

                    myTask.m_Answer = $"\t{myTask.m_mStart}{STR_COLUMN_DELIMITER}\tDopUkazatel{STR_COLUMN_DELIMITER}";

                    // Bytes 2–5 are the record's seconds count and bytes 6–9 an IEEE single, both
                    // high byte first. The float is written with the same G7 invariant formatting
                    // used for single values.
                    uCode = Answer.GetAt(2);
                    uCode = uCode << 8 | Answer.GetAt(3);
                    uCode = uCode << 8 | Answer.GetAt(4);
                    uCode = uCode << 8 | Answer.GetAt(5);

                    myTask.m_Answer += Sp3DriverHelper.TranslateSecsToDate(in uCode).FormatDateTime(true, 0);

                    flValue = BitConverter.ToSingle(Answer
                    .Skip(6)
                    .Take(4)
                    .Reverse()
                    .ToArray(), 0);

                    myTask.m_Answer += $"\t{flValue.ToString("G7", CultureInfo.InvariantCulture)}{STR_COLUMN_DELIMITER}";

                    myTask.bClear = false;
                    return ERROR_COMM_OK;
                }
            }
            #endregion

            else
            {
                // Formats other than these archives decode a single value. Of UnpackFormat's
                // errors, only ERROR_COMM_INVALID_DATA from a failed status check becomes a "data
                // rejected" row; every other error is passed straight back.
                h = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue,
                    ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
                if (h == ERROR_COMM_INVALID_DATA)
                {
                    myTask.m_Answer = "\tДанные отвергнуты" + STR_COLUMN_DELIMITER;
                    return ERROR_COMM_INVALID1;
                }
                else if (h != ERROR_COMM_OK)
                    return h;

                // Formats 20 and 21 with the flag set take two passes. On stage 0 the decoded byte
                // is put into m_Answer and iStage is advanced with bClear true. CheckAnswer then
                // expects function 6 on the next reply, and only that pass reaches the unit lookup
                // and the final row.
                if (iFlagReadWrite == 1 && (myTask.m_Format == 20 || myTask.m_Format == 21))
                {
                    if (myTask.iStage == 0)
                    {
                        myTask.m_Answer = $"\t{bValue}{STR_COLUMN_DELIMITER}";
                        myTask.iStage++;
                        myTask.bClear = true;
                        return ERROR_COMM_OK;
                    }
                }

                // Ordinary parameters look up their unit by m_UnitsID in Units. PARPAR_1EXPRESION
                // instead routes to SpecAlgoritm, which takes the unit from the equipment
                // settings.
                if (myTask.m_UnitsID != PARPAR_1EXPRESION)
                {
                    // Linear search that stops at the first match, so if several entries share an
                    // ID, the first entry's m_sUnitsSI is used. Falling off the end leaves i equal
                    // to the count, which the next check reports as ERROR_COMM_NULLUNITS; the same
                    // happens when Units is empty.
                    for (i = 0; i < Units.GetSize(); i++)
                    {
                        if (myTask.m_UnitsID == Units.GetAt(i).m_UnitsID)
                        {
                            sUnit = Units.GetAt(i).m_sUnitsSI;
                            break;
                        }
                    }

                    if (i == Units.GetSize())
                        return ERROR_COMM_NULLUNITS;

                    h = Algoritm(
                        ref iDataType, ref dwValue, ref flValue, ref bValue,
                        ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                        myTask, ref iFlagReadWrite, ref sValue);
                    if (h != ERROR_COMM_OK)
                        return h;
                }
                else
                {
                    h = SpecAlgoritm(
                        ref iDataType, ref dwValue, ref flValue, ref bValue,
                        ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                        myTask, myUzel, ref iFlagReadWrite, ref sValue, ref sUnit);
                    if (h != ERROR_COMM_OK)
                        return h;
                }

                // Final row: tab, value, tab, unit, then the delimiter; for example "\t12.5\tm3"
                // followed by STR_COLUMN_DELIMITER.
                myTask.m_Answer = "\t" + sValue + "\t" + sUnit + STR_COLUMN_DELIMITER;
                myTask.bClear = false;
            }

            return ERROR_COMM_OK;
        }

        /// <summary>
        /// Every write is refused with ERROR_COMM_PAROMETR, whatever NewValue holds, and Request is
        /// left untouched.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            return ERROR_COMM_PAROMETR;
        }

        /// <summary>
        /// Appends a request for the task to Request, starting with the function byte. Plain reads
        /// are the function, the high and low byte of m_ReadCode, then a register count of 1, 2 or
        /// 7 depending on the format. Archive formats use m_mLen, m_mStart, iStage, ParPar and
        /// pAddStruct to choose among a one-byte 0x11 request, a 0x41 request, a fixed register, or
        /// a computed record address.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            #region Switch1
            switch (myTask.m_Format)
            {
                #region 1, 3, 19, 24
                case 1:
                case 3:
                case 19:
                case 24:
                    {
                        // Function 3 for two registers starting at m_ReadCode; register 0x012C
                        // produces 03 01 2C 00 02.
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x02);
                        break;
                    }
                #endregion
                #region 2, 4
                case 2:
                case 4:
                    {
                        // Function 4, read input registers, with the same two-register layout.
                        Request.Add(0x04);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x02);
                        break;
                    }
                #endregion
                #region 5, 7, 9, 11, 20, 21
                case 5:
                case 7:
                case 9:
                case 11:
                case 20:
                case 21:
                    {
                        // One-register read with function 3; for reads, CheckAnswer then expects 3
                        // back.
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);
                        break;
                    }
                #endregion
                #region 6, 8, 10, 12
                case 6:
                case 8:
                case 10:
                case 12:
                    {
                        Request.Add(0x04);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);
                        break;
                    }
                #endregion
                #region 13
                case 13:
                    {
                        // A single function byte with no data: report server ID, whose text reply
                        // UnpackFormat decodes for format 13.
                        Request.Add(0x11);
                        break;
                    }
                #endregion
                #region 15
                case 15:
                    {
                        // With m_mLen -1 nothing is appended and ERROR_COMM_ADD_DATA_NEEDED is
                        // returned.
                        if (myTask.m_mLen == -1)
                            return ERROR_COMM_ADD_DATA_NEEDED;

                        // Zero length and start send only the 0x11 request. Otherwise a 0x41
                        // request carries the register, the bytes 00 01 01, and the task time as
                        // second, minute, hour, day, month and a one-byte year.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            Request.Add(0x11);
                        else
                        {
                            Request.Add(0x41);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0x00);
                            Request.Add(0x01);
                            Request.Add(0x01);
                            Request.Add((byte)myTask.taskTime.GetSecond());
                            Request.Add((byte)myTask.taskTime.GetMinute());
                            Request.Add((byte)myTask.taskTime.GetHour());
                            Request.Add((byte)myTask.taskTime.GetDay());
                            Request.Add((byte)myTask.taskTime.GetMonth());
                            // Years 1970–1999 are sent as the year minus 1900 and later years as
                            // the year minus 2000; earlier years return ERROR_COMM_INVALID_TIME.
                            int year = myTask.taskTime.GetYear();
                            if (year >= 1970 && 1999 >= year)
                                Request.Add((byte)(year - 1900));
                            if (year > 1999)
                                Request.Add((byte)(year - 2000));
                            if (year < 1970)
                                return ERROR_COMM_INVALID_TIME;
                        }
                        break;
                    }
                #endregion
                #region 16
                case 16:
                    {
                        if (myTask.m_mLen == -1)
                            return ERROR_COMM_ADD_DATA_NEEDED;

                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            Request.Add(0x11);
                        else
                        {
                            // Format 16 sends 0x41, the register, then 00 01 00, then m_mStart as
                            // a 16-bit value high byte first; m_mStart 300 adds 01 2C.
                            Request.Add(0x41);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0x00);
                            Request.Add(0x01);
                            Request.Add(0x00);
                            Request.Add((byte)((myTask.m_mStart) >> 8));// n? POINTER
                            Request.Add((byte)(myTask.m_mStart));
                        }
                        break;
                    }
                #endregion
                #region 22
                case 22:
                    {
                        // Seven registers, which is 14 bytes, the byte count UnpackFormat checks
                        // for format 22.
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x07);
                        break;
                    }
                #endregion
                #region 23
                case 23:
                    {
                        if (myTask.m_mLen == -1)
                            return ERROR_COMM_ADD_DATA_NEEDED;

                        // Header exchange of format 23. Stage 0 sends 0x11, and stage 1 reads one
                        // register at a fixed address chosen by ParPar, whose two bytes
                        // UnpackAnswer stores in pAddStruct. ParPar 1005 has no stage-1 header
                        // read and gets ERROR_COMM_INVALID_PARPAR, and any stage beyond 1 returns
                        // 47.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            switch (myTask.iStage)
                            {
                                case 0:
                                    Request.Add(0x11);
                                    break;
                                case 1:
                                    {
                                        switch (myTask.m_ParPar)
                                        {
                                            case 1001:
                                                Request.Add(0x03);
                                                Request.Add(0x00);
                                                Request.Add(0x69);
                                                Request.Add(0x00);
                                                Request.Add(0x01);
                                                break;
                                            case 1002:
                                                Request.Add(0x03);
                                                Request.Add(0x00);
                                                Request.Add(0x6a);
                                                Request.Add(0x00);
                                                Request.Add(0x01);
                                                break;
                                            case 1003:
                                                Request.Add(0x03);
                                                Request.Add(0x00);
                                                Request.Add(0x6b);
                                                Request.Add(0x00);
                                                Request.Add(0x01);
                                                break;
                                            case 1004:
                                                Request.Add(0x03);
                                                Request.Add(0x00);
                                                Request.Add(0x6c);
                                                Request.Add(0x00);
                                                Request.Add(0x01);
                                                break;
                                            case 1006:
                                                Request.Add(0x03);
                                                Request.Add(0x00);
                                                Request.Add(0x68);
                                                Request.Add(0x00);
                                                Request.Add(0x01);
                                                break;
                                            default:
                                                return ERROR_COMM_INVALID_PARPAR;
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        return 47;
                                    }
                            }
                        }
                        else
                        {
                            // Record reads address entry wStart at m_ReadCode + 4 * wStart and
                            // request four registers.
                            switch (myTask.m_ParPar)
                            {
                                case 1001:
                                case 1002:
                                case 1003:
                                case 1004:
                                    {
                                        Request.Add(0x03);
                                        if (myTask.pAddStruct == null)
                                            return ERROR_COMM_ADD_DATA_INVALID;
                                        else
                                        {
                                            var dsStruct = (DOPSTRUCT)myTask.pAddStruct;
                                            ushort wStart;
                                            // Same range checks and wrap formula as UnpackAnswer
                                            // uses for these ParPar. For example, iLen 10 with
                                            // m_mStart 3 gives wStart 7, and with m_ReadCode 0x100
                                            // the address is 0x11C.
                                            if (dsStruct.iLen > 255 || dsStruct.iLen < 0)
                                                return ERROR_COMM_ADD_DATA_INVALID;
                                            else if (dsStruct.iDop1 > 255 || dsStruct.iDop1 < 0)
                                                return ERROR_COMM_ADD_DATA_INVALID;
                                            else if (myTask.m_mStart > 255 || myTask.m_mStart < 0)
                                                return ERROR_COMM_ADD_DATA_INVALID2;
                                            else if (myTask.m_mStart > dsStruct.iLen)
                                                wStart = (ushort)(256 - (myTask.m_mStart - dsStruct.iLen));
                                            else
                                                wStart = (ushort)(dsStruct.iLen - myTask.m_mStart);

                                            // The cast keeps only the low 16 bits, so a sum past
                                            // 0xFFFF wraps around.
                                            wStart = (ushort)(myTask.m_ReadCode + wStart * 4);
                                            Request.Add((byte)(wStart >> 8));
                                            Request.Add((byte)(wStart));
                                            Request.Add(0x00);
                                            Request.Add(0x04);
                                        }
                                        break;
                                    }
                                case 1005:
                                    {
                                        // Stage 0 reads the two-register device time at 0x4C,
                                        // which UnpackAnswer compares with the task's hour.
                                        if (myTask.iStage == 0)
                                        {
                                            Request.Add(0x03);
                                            Request.Add(0x00);
                                            Request.Add(0x4c);
                                            Request.Add(0x00);
                                            Request.Add(0x02);
                                        }
                                        else
                                        {
                                            // InMem is the time from the Unix epoch to the start
                                            // of the hour after taskTime. Its whole hours, taken
                                            // modulo 768, pick the record slot: 1000 hours gives
                                            // slot 232 and address m_ReadCode + 928.
                                            TimeSpan InMem = new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, myTask.taskTime.Hour, 0, 0).AddHours(1) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);// (0-59 Min)+60

                                            ushort wStart = (ushort)((long)InMem.TotalHours % 768);

                                            wStart = (ushort)(myTask.m_ReadCode + wStart * 4);
                                            Request.Add(0x03);
                                            Request.Add((byte)(wStart >> 8));
                                            Request.Add((byte)(wStart));
                                            Request.Add(0x00);
                                            Request.Add(0x04);
                                        }
                                        break;
                                    }
                                case 1006:
                                    {
                                        Request.Add(0x03);
                                        if (myTask.pAddStruct == null)
                                            return ERROR_COMM_ADD_DATA_INVALID;
                                        else
                                        {
                                            var dsStruct = (DOPSTRUCT)myTask.pAddStruct;
                                            ushort wStart;
                                            // Unlike the 1001–1004 branch, only iLen and m_mStart
                                            // are range-checked here, against 0–191, and the index
                                            // wraps at 192: iLen 5 with m_mStart 9 gives wStart
                                            // 188.
                                            if (dsStruct.iLen > 191 || dsStruct.iLen < 0)
                                                return ERROR_COMM_ADD_DATA_INVALID;
                                            else if (myTask.m_mStart > 191 || myTask.m_mStart < 0)
                                                return ERROR_COMM_ADD_DATA_INVALID2;
                                            else if (myTask.m_mStart > dsStruct.iLen)
                                                wStart = (ushort)(192 - (myTask.m_mStart - dsStruct.iLen));
                                            else
                                                wStart = (ushort)(dsStruct.iLen - myTask.m_mStart);

                                            wStart = (ushort)(myTask.m_ReadCode + wStart * 4);
                                            Request.Add((byte)(wStart >> 8));
                                            Request.Add((byte)(wStart));
                                            Request.Add(0x00);
                                            Request.Add(0x04);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Any other ParPar returns code 40 without appending
                                        // anything.
                                        return 40;
                                    }
                            }
                        }
                        break;
                    }
                #endregion
                default:
                    {
                        // Formats with no request layout here, such as 14 or 17, return
                        // ERROR_COMM_UNKNOWN_REQUEST and leave Request unchanged.
                        return ERROR_COMM_UNKNOWN_REQUEST;
                    }
            }

            #endregion

            // Reaching this point means a complete request for the chosen format and stage has
            // been appended.
            return ERROR_COMM_OK;
        }
    }
}
