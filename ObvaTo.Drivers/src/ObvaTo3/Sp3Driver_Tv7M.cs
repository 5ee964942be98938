/*
 * Builds request frames for a device addressed by a function byte, a two-byte register address and
 * a two-byte count, and turns its replies into tab- and form-feed-delimited text in the task's
 * m_Answer. FillRequestRead and FillRequestWrite fill the outgoing byte list. UnpackAnswer then
 * either checks the reply with CheckAnswer, decodes one value through UnpackFormat and formats it
 * with Algoritm or SpecAlgoritm, or, for archive formats 15, 17 and 18, runs a staged exchange.
 * Those staged formats keep state on the task between calls: UnpackAnswer advances myTask.iStage,
 * which FillRequestRead reads to pick the next request, and copies each reply into the task's
 * pVerificationBuffer, so the record is decoded against the arcStructure tables once the last
 * stage arrives. bClear is set true after each intermediate stage and false whenever a final
 * answer or refusal message is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.Transport;
using ObvaTo;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Device-specific subclass of Sp3Driver whose entry points are the three internal overrides
    /// UnpackAnswer, FillRequestWrite and FillRequestRead; every other method here is a private
    /// helper called by one of them.
    /// </summary>
    class Sp3Driver_Tv7M : Sp3Driver
    {
        /// <summary>
        /// Appends one header field per entry of the archive table that matches the format (15 uses
        /// table 0, 17 table 1, 18 table 2) to m_Answer; format 16 and any other format return
        /// without adding anything. UnpackAnswer calls it after a version reply, so the client gets
        /// column names in the order the row loops later emit values.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            int column = 0;
            int j = 0;
            switch (myTask.m_Format)
            {
                case 15:
                    j = 0;
                    break;
                case 17:
                    j = 1;
                    break;
                case 18:
                    j = 2;
                    break;
                case 16:
                    return;
                default:
                    return;
            }
            // Stops at the first entry whose ParamName is empty, or at the end of the table; the
            // row loops in UnpackAnswer test the empty name alone, so every table needs such an
            // entry at its end.
            while (column < arcStructure[j].Length && arcStructure[j][column].ParamName != "")
            {
                string s = arcStructure[j][column].ParamName;
                // Each header is framed as a tab, the name and a form feed, the same framing
                // GetValueFromAnswer gives each value, so header k lines up with field k of a row.
                myTask.m_Answer += "\t";
                myTask.m_Answer += s;
                myTask.m_Answer += "\u000C";
                column++;
            }
        }
        /// <summary>
        /// Compares the first reply byte with the function code that the request for this format
        /// and direction used, returning 0 on a match. Other results are 51 for a reply shorter
        /// than 2 bytes, 2 for an unlisted format, 60 or 50 for an error reply and 52 for any other
        /// first byte. For example, a format-3 write expects 16, so a reply starting 0x90 0x02 is
        /// an error reply with code 2 and returns 60.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // Two bytes are the least an error reply needs, because its code is read from byte 1
            // below.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return (51);
            byte Function;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 19:
                case 30:
                case 33:
                    {
                        // iFlag is UnpackAnswer's read/write flag: 0 expects function 3, which
                        // FillRequestRead_Vsp3 sends for these formats, and any other value
                        // expects 16, the multi-register write FillRequestWrite sends for formats
                        // 1, 3 and 14.
                        if (iFlag == 0)
                            Function = 3;
                        else
                            Function = 16;
                    }
                    break;
                // These formats expect function 4 for both reads and writes.
                case 2:
                case 6:
                case 8:
                case 12:
                    {
                        Function = 4;
                    }
                    break;
                case 4:
                case 5:
                case 7:
                case 9:
                case 10:
                case 11:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    {
                        // Single-register formats: a read expects 3, since FillRequestRead_Vsp3
                        // asks for one register with function 3, and a write expects 6, the
                        // single-register write FillRequestWrite sends for formats 5, 9 and 22.
                        if (iFlag == 0)
                            Function = 3;
                        else
                            Function = 6;
                    }
                    break;
                case 13:
                    {
                        // Format 13 expects 17, the bare one-byte request FillRequestRead_Vsp3
                        // sends for it.
                        Function = (17);
                    }
                    break;
                case 15:
                case 16:
                case 18:
                    {
                        // A version query (m_mLen and m_mStart both 0) expects 17 and anything
                        // else 65. UnpackAnswer skips CheckAnswer for formats 15 and 18, so from
                        // there only format 16 arrives in this branch.
                        if (m_mLen == 0 && m_mStart == 0)
                            Function = (17);
                        else
                            Function = 65;
                    }
                    break;
                // UnpackAnswer skips CheckAnswer for format 17, so this branch is not reached from
                // there.
                case 17:
                    {
                        if (iFlag == 0)
                            Function = 4;
                        else
                            Function = 16;
                    }
                    break;
                default:
                    return (2);
            }

            // An exact echo of the expected function is a normal reply.
            if (Answer.GetAt(0) == Function)
                return (0);
            // The expected function with its top bit set marks an error reply, e.g. 3 comes back
            // as 0x83.
            if (Answer.GetAt(0) == (Function | 0x80))
            {
                // Function is reused to hold the code the device puts in byte 1; code 2 gives 60
                // and every other code 50, and UnpackAnswer turns both into a refusal message.
                Function = Answer.GetAt(1);

                if (Function == 2)
                    return (60);
                return (50);
            }
            // Any other first byte, such as a reply to a different function, is reported as 52.
            return (52);
        }
        /// <summary>
        /// Decodes the reply of a single-value format into one of the typed ref slots and sets
        /// iDataType to name that slot for Algoritm or SpecAlgoritm. With iFlagReadWrite 0 the
        /// value comes from the data bytes after the function byte and byte count; otherwise the
        /// reply is a write echo whose address (bytes 1-2) and, for multi-register writes, register
        /// count (bytes 3-4) are checked before the value is taken. Returns 0, or 51 for a short
        /// reply, 53 for a wrong address, 22 for a wrong count, 54 for a wrong byte count, 23 for
        /// unparsable text and 2 for an unknown format.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
            ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
            ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            uint dwValue2;
            byte[] Structure;

            switch (myTask.m_Format)
            {
                case 1:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // Function byte, byte count and four data bytes make 6.
                            if (Sp3DriverHelper.GetSize(Answer) < 6)
                                return (51);
                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                            // Two registers, each high byte first, with the second register (bytes
                            // 4-5) as the upper half: bytes 2..5 of 00 02 00 01 give 0x00010002,
                            // that is 65538. FillRequestWrite's format-1 branch sends values in
                            // this same order.
                            dwValue = Answer.GetAt(4);
                            dwValue = (dwValue << 8) | Answer.GetAt(5);
                            dwValue = (dwValue << 8) | Answer.GetAt(2);
                            dwValue = (dwValue << 8) | Answer.GetAt(3);
                        }
                        else
                        {
                            // A write echo holds function, address and register count, which is 5
                            // bytes.
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            // The echoed address must be the m_ReadCode the write was sent to.
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);
                            dwValue2 = Answer.GetAt(3);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(4);
                            // Two registers were written, so the echoed count must be 2; another
                            // count returns 22, which UnpackAnswer reports as rejected data.
                            if (dwValue2 != 2)
                                return (22);

                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                            // The echo carries no value, so the value is parsed back from
                            // m_Answer, where FillRequestWrite left the text of what it sent.
                            if (false == Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                                return (23);
                        }
                    }
                    break;
                case 3:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 6)
                                return (51);
                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;

                            // Same register layout as format 1, laid out little-endian for
                            // BitConverter on a little-endian machine: bytes 2..5 of 00 00 3F 80
                            // become 00 00 80 3F, read as 1.0f.
                            Structure = new byte[4];

                            Structure[0] = Answer.GetAt(3);
                            Structure[1] = Answer.GetAt(2);
                            Structure[2] = Answer.GetAt(5);
                            Structure[3] = Answer.GetAt(4);

                            flValue = BitConverter.ToSingle(Structure, 0);
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);

                            // Format 3 is the only format that checks the echo against a stage:
                            // stage 0 expects m_ReadCode and any later stage m_WriteCode.
                            if (myTask.iStage == 0)
                            {
                                if (dwValue2 != myTask.m_ReadCode)
                                    return (53);
                            }
                            else
                            {
                                if (dwValue2 != myTask.m_WriteCode)
                                    return (53);
                            }

                            dwValue2 = Answer.GetAt(3);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(4);
                            if (dwValue2 != 2)
                                return (22);

                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;

                            // As for format 1, the value is parsed from the text FillRequestWrite
                            // stored in m_Answer.
                            if (false == Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                                return (23);
                        }
                    }
                    break;
                // Format 4 is decoded the same way for both directions: one register shown as four
                // upper-case hex digits, so 01 A0 gives 01A0.
                case 4:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (51);

                        // Byte 1 is the byte count; one register must give 2, otherwise the result
                        // is 54.
                        if (Answer.GetAt(1) != 2)
                            return (54);

                        iDataType = Sp3DriverDataTypeEnum.t7_String;

                        wValue = Answer.GetAt(2);
                        wValue = (ushort)((wValue << 8) | Answer.GetAt(3));

                        strValue = wValue.ToString("X4");
                    }
                    break;
                // Read path: one register, high byte first. Write path: the single-register write
                // echoes address and value, so the value is taken from bytes 3-4 of the echo and
                // no count is checked.
                case 5:
                case 9:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (51);

                            if (Answer.GetAt(1) != 2)
                                return (54);

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                            wValue = Answer.GetAt(2);
                            wValue = (ushort)((wValue << 8) | Answer.GetAt(3));
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                            wValue = Answer.GetAt(3);
                            wValue = (ushort)((wValue << 8) | Answer.GetAt(4));
                            // Reversing bytes 3-4 and reading them little-endian gives the word
                            // high byte first, so an echo of 01 2C gives 300.
                            wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                        }
                    }
                    break;
                // Format 10 has no write branch; it applies the byte-count check and register
                // decoding of format 5's read.
                case 10:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (51);

                        if (Answer.GetAt(1) != 2)
                            return (54);

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                        wValue = Answer.GetAt(2);
                        wValue = (ushort)((wValue << 8) | Answer.GetAt(3));
                        // Bytes 2-3 reversed and read little-endian give the register high byte
                        // first: 00 0A gives 10.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                // Format 14 read: three registers (byte count 6) hold six one-byte date and time
                // fields, two per register.
                case 14:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 7)
                                return (51);

                            if (Answer.GetAt(1) != 6)
                                return (54);

                            iDataType = Sp3DriverDataTypeEnum.t7_String;

                            // Output is day.month.year hour:minute:second from bytes 3, 2, 5 (plus
                            // 2000), 4, 7 and 6, so within each register the second byte is
                            // printed before the first.
                            strValue = string.Format("{0:d2}.{1:d2}.{2:d4} {3:d2}:{4:d2}:{5:d2}", (int)(Answer.GetAt(3)), (int)(Answer.GetAt(2)), (int)(Answer.GetAt(5)) + 2000, (int)(Answer.GetAt(4)), (int)(Answer.GetAt(7)), (int)(Answer.GetAt(6)));
                        }
                        else
                        {
                            // Write echo: the address must match m_ReadCode and the count must be
                            // 2, the two registers FillRequestWrite sends for format 14.
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);
                            dwValue2 = Answer.GetAt(3);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(4);
                            if (dwValue2 != 2)
                                return (22);

                            iDataType = Sp3DriverDataTypeEnum.t7_String;

                            // The echo is not decoded; the text FillRequestWrite stored in
                            // m_Answer is passed through as the value.
                            strValue = myTask.m_Answer;
                        }
                    }
                    break;
                case 19:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 10)
                                return (51);
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;

                            // Four registers in eight data bytes: each register's bytes are
                            // swapped into a little-endian array while register order is kept, so
                            // the first register holds the lowest 16 bits of the double.
                            Structure = new byte[8];

                            Structure[0] = Answer.GetAt(3);
                            Structure[1] = Answer.GetAt(2);
                            Structure[2] = Answer.GetAt(5);
                            Structure[3] = Answer.GetAt(4);
                            Structure[4] = Answer.GetAt(7);
                            Structure[5] = Answer.GetAt(6);
                            Structure[6] = Answer.GetAt(9);
                            Structure[7] = Answer.GetAt(8);

                            dValue = BitConverter.ToDouble(Structure, 0);
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);
                            dwValue2 = Answer.GetAt(3);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(4);
                            // A double spans four registers, so the echoed count must be 4.
                            if (dwValue2 != 4)
                                return (22);

                            iDataType = Sp3DriverDataTypeEnum.t8_Double;

                            if (false == Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                                return (23);
                        }
                    }
                    break;
                case 20:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (51);

                            if (Answer.GetAt(1) != 2)
                                return (54);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            // Only byte 3, the low byte of the register, is kept, so the value
                            // lies in 0..255.
                            shValue = Answer.GetAt(3);
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            // In a single-register write echo byte 4 is the low byte of the echoed
                            // value.
                            shValue = Answer.GetAt(4);
                        }
                    }
                    break;
                case 21:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (51);

                            if (Answer.GetAt(1) != 2)
                                return (54);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            // Format 21 keeps the high byte instead: byte 2 on a read, byte 3 in a
                            // write echo.
                            shValue = Answer.GetAt(2);
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            shValue = Answer.GetAt(3);
                        }
                    }
                    break;
                case 22:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (51);

                            if (Answer.GetAt(1) != 2)
                                return (54);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            shValue = Answer.GetAt(2);
                            // The whole register as a signed value, high byte first: FF FE gives
                            // -2.
                            shValue = (short)((shValue << 8) | Answer.GetAt(3));
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (51);
                            dwValue2 = Answer.GetAt(1);
                            dwValue2 = (dwValue2 << 8) | Answer.GetAt(2);
                            if (dwValue2 != myTask.m_ReadCode)
                                return (53);

                            iDataType = Sp3DriverDataTypeEnum.t6_Short;

                            shValue = Answer.GetAt(3);
                            // The same word taken from bytes 3-4 of a write echo.
                            shValue = (short)((shValue << 8) | Answer.GetAt(4));
                        }
                    }
                    break;
                case 30:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2)
                            return (51);

                        iDataType = Sp3DriverDataTypeEnum.t7_String;

                        // Drops the function byte and byte count; the size check above lets an
                        // empty payload through, which yields an empty string.
                        var newAnswer = Answer.Skip(2).Take(Sp3DriverHelper.GetSize(Answer) - 2).ToArray();
                        // Swaps each byte pair so characters come out in order; with an odd count
                        // the last byte stays in place. Register bytes 42 41 00 43 become 41 42 43
                        // 00.
                        for (int i = 0; i < newAnswer.Length - 1; i += 2)
                        {
                            byte tempIn = newAnswer[i];
                            newAnswer[i] = newAnswer[i + 1];
                            newAnswer[i + 1] = tempIn;
                        }

                        // Text ends at the first zero byte, so 41 42 43 00 decodes as ABC;
                        // StringFromBytes is given code page 1251.
                        strValue = StringHelper.StringFromBytes(
                                encoding: 1251,
                                bytes: newAnswer.TakeWhile(c => c != 0).ToArray(),
                                firstCharIndex: 0);
                    }
                    break;
                // Format 33 has no write branch: the two-register layout of format 1, read through
                // BitConverter.ToUInt32 instead of shifts.
                case 33:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return (51);
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                        Structure = new byte[4];

                        Structure[0] = Answer.GetAt(3);
                        Structure[1] = Answer.GetAt(2);
                        Structure[2] = Answer.GetAt(5);
                        Structure[3] = Answer.GetAt(4);

                        dwValue = BitConverter.ToUInt32(Structure, 0);
                    }
                    break;
                default:
                    return (2);
            }
            return (0);
        }
        /// <summary>
        /// Turns the decoded slot into Value text, chosen first by m_AlgorithmCode and otherwise by
        /// iDataType. Codes 10 and 33 extract a bit field from wValue or dwValue with m_WriteCode
        /// as the mask, 11 prints dwValue as eight hex digits and 13 divides dwValue by 60, each
        /// ignoring iDataType. Any other code formats the slot iDataType names, returning 9 when
        /// the type is not listed and 0 otherwise.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
            ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite,
            ref string Value)
        {
            Value = "";
            ushort wValue2;
            int i;
            uint dwValue2;

            switch (myTask.m_AlgorithmCode)
            {
                case 10:
                    {
                        // Shifts value and mask right together until the mask's lowest bit is set:
                        // wValue 0xB4 with mask 0xF0 moves 4 places to 0x0B and 0x0F.
                        wValue2 = wValue;
                        i = myTask.m_WriteCode;
                        // The 16-step bound ends the loop when the mask is 0, which then yields 0.
                        for (int k = 0; k < 16; k++)
                        {
                            if ((i & 0x1) != 0)
                                break;
                            wValue2 = (ushort)(wValue2 >> 1);
                            i = i >> 1;
                        }
                        // Masks the aligned value, giving 11 in the example above.
                        wValue2 = (ushort)(wValue2 & i);
                        Value = wValue2.ToString();
                    }
                    break;
                case 33:
                    {
                        // Same extraction over the 32 bits of dwValue, bounded at 32 steps.
                        dwValue2 = dwValue;
                        i = myTask.m_WriteCode;
                        for (int k = 0; k < 32; k++)
                        {
                            if ((i & 0x1) != 0)
                                break;
                            dwValue2 = dwValue2 >> 1;
                            i = i >> 1;
                        }
                        dwValue2 &= (uint)(i);
                        Value = dwValue2.ToString();
                    }
                    break;
                case 11:
                    {
                        dwValue2 = dwValue;
                        // X8 pads to eight upper-case hex digits: 255 gives 000000FF.
                        Value = dwValue2.ToString("X8");
                    }
                    break;
                case 13:
                    {
                        dwValue2 = dwValue;
                        // Integer division drops the remainder: 125 gives 2.
                        dwValue2 = dwValue2 / 60;
                        Value = dwValue2.ToString();
                    }
                    break;
                default:
                    {
                        // Other codes format whichever slot iDataType names.
                        switch (iDataType)
                        {
                            case Sp3DriverDataTypeEnum.t1_DWORD:
                                Value = dwValue.ToString();
                                break;
                            case Sp3DriverDataTypeEnum.t2_FLOAT:
                                // G7 with the invariant culture gives up to seven significant
                                // digits and always a dot as decimal separator.
                                Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                                break;
                            case Sp3DriverDataTypeEnum.t3_BYTE:
                                Value = bValue.ToString();
                                break;
                            case Sp3DriverDataTypeEnum.t4_SByte:
                                Value = chValue.ToString();
                                break;
                            case Sp3DriverDataTypeEnum.t5_UShort:
                                // For m_ReadCode 1 or 2 the word is shown as high byte, a dot, and
                                // the low byte padded to two digits: 0x0305 gives 3.05. GetBytes
                                // puts the low byte first on a little-endian machine, hence v[1]
                                // before v[0].
                                if (myTask.m_ReadCode == 1 || myTask.m_ReadCode == 2)
                                {
                                    var v = BitConverter.GetBytes(wValue);
                                    Value = v[1].ToString() + "." + v[0].ToString("D2");
                                }
                                else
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
                                // t0_Unknown and any unlisted type return 9 with Value still
                                // empty.
                                return (9);
                        }
                    }
                    break;
            }
            return (0);
        }
        /// <summary>
        /// Used instead of Algoritm when m_UnitsID is 36; it sets Value and Unit from
        /// m_AlgorithmCode and the node's unit settings. Codes 1 to 3 convert to an alternative
        /// unit when m_iUnits1 is 2, codes 4 and 6 only choose the label by m_iUnits3, and any
        /// other code leaves Value and Unit as passed in and still returns 0.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
            ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel,
            ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    {
                        // An m_iUnits1 of 2 converts megapascals to kgf/cm2 by the factor 10.197,
                        // so 0.5 becomes 5.0985; FillRequestWrite divides by the same factor.
                        if (myUzel.m_iUnits1 == 2)
                        {
                            Unit = "кгс/см2";
                            flValue *= 10.197f;
                        }
                        else
                            Unit = "МПа";
                        Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    }
                    break;
                case 2:
                    {
                        if (myUzel.m_iUnits1 == 2)
                        {
                            // Gigajoules to gigacalories by 0.2388, so 100 becomes 23.88; G14
                            // keeps more digits for the double totals.
                            dValue *= 0.2388;
                            Unit = "Гкал";
                        }
                        else
                            Unit = "ГДж";
                        Value = dValue.ToString("G14", CultureInfo.InvariantCulture);
                    }
                    break;
                case 3:
                    {
                        if (myUzel.m_iUnits1 == 2)
                        {
                            // Same factor for the rate, which is read as a float.
                            flValue *= 0.2388f;
                            Unit = "Гкал/ч";
                        }
                        else
                            Unit = "ГДж/ч";
                        Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    }
                    break;
                case 4:
                    {
                        // Here the setting only picks the label; the value is not scaled.
                        if (myUzel.m_iUnits3 == 2)
                            Unit = "кВт";
                        else
                            Unit = "м3/ч";
                        Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    }
                    break;
                case 6:
                    {
                        if (myUzel.m_iUnits3 == 2)
                            Unit = "кВт*ч";
                        else
                            Unit = "м3";
                        Value = dValue.ToString("G14", CultureInfo.InvariantCulture);
                    }
                    break;
            }
            return (0);
        }
        /// <summary>
        /// Reads the record time from the reply image that pByte starts at and returns it as
        /// formatted date text, with bRes telling whether the image is a valid reply whose time
        /// matches the task. i chooses the output form (0, 15 and 17 append an extra field) and
        /// exempts codes 21 to 25 from the time comparison. When bRes ends false, the returned time
        /// is built from myTask.taskTime instead of the record.
        /// </summary>
        string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            string rStr;
            DateTime rdt = DateTime.MinValue;
            DateTime tDate = DateTime.MinValue;
            TimeSpan ts;
            int yr, m, d, h, min, s;

            // pByte[1] holds the function byte of the copied reply; a set top bit means an error
            // reply.
            if ((pByte[1] & 0x80) > 0)
                bRes = false;
            else
            {
                // pByte[2] is the byte count, which must be 250, the full 125-register block that
                // the stage-1 requests ask for.
                if (pByte[2] != 250)
                    bRes = false;
                else
                {
                    // Data byte 0 (pByte[3]) is the month, followed by day, hour and year minus
                    // 2000, the order in which the stage-0 request sends them.
                    d = pByte[4];
                    m = pByte[3];
                    yr = pByte[6] + 2000;
                    h = pByte[5];

                    // An impossible date makes the constructor throw; the catch leaves rdt at
                    // DateTime.MinValue, which cannot match a real task time and fails every check
                    // below.
                    try
                    {
                        rdt = new DateTime(yr, m, d, h, 0, 0, 0, DateTimeKind.Utc);
                        rStr = Sp3DriverHelper.FormatDateTime(rdt, false, 0);
                    }
                    catch { };

                    // tDate is the task's requested time, the reference for the tolerance checks.
                    try
                    {
                        tDate = myTask.taskTime;
                        rStr = Sp3DriverHelper.FormatDateTime(rdt, false, 0);
                    }
                    catch { };

                    bRes = true;
                    // Codes 21 to 25 accept any valid record time; UnpackAnswer passes only 0 and
                    // 1, so its calls always compare.
                    if (i != 21 && i != 22 && i != 23 && i != 24 && i != 25)
                    {
                        // An exact match keeps bRes true; otherwise it is false unless a tolerance
                        // below accepts the record.
                        if (tDate != rdt)
                        {
                            bRes = false;

                            // Hourly archive (m_ParPar 1500): a later record passes up to 3
                            // minutes after the end of the task's hour and an earlier one down to
                            // 3 minutes before its start. With a task at 10:20, records from
                            // 09:57:00 to 11:02:59 pass.
                            if (myTask.m_ParPar == 1500)
                            {
                                ts = new TimeSpan(0, 0, 3, 0);
                                if (tDate < rdt)
                                {
                                    tDate = new DateTime(Sp3DriverHelper.GetYear(tDate), Sp3DriverHelper.GetMonth(tDate),
                                        Sp3DriverHelper.GetDay(tDate), Sp3DriverHelper.GetHour(tDate), 59, 59);
                                    tDate += ts;
                                    if (tDate >= rdt)
                                        bRes = true;
                                }
                                else
                                {
                                    tDate = new DateTime(Sp3DriverHelper.GetYear(tDate), Sp3DriverHelper.GetMonth(tDate),
                                        Sp3DriverHelper.GetDay(tDate), Sp3DriverHelper.GetHour(tDate), 0, 0);
                                    tDate -= ts;
                                    if (tDate <= rdt)
                                        bRes = true;
                                }
                            }
                            else if (myTask.m_ParPar == 1501)
                            {
                                ts = new TimeSpan(0, 0, 3, 0);
                                if (tDate < rdt)
                                {
                                    tDate = new DateTime(Sp3DriverHelper.GetYear(tDate), Sp3DriverHelper.GetMonth(tDate),
                                        Sp3DriverHelper.GetDay(tDate), 23, 59, 59);
                                    tDate += ts;
                                    if (tDate >= rdt)
                                        bRes = true;
                                }
                                else
                                {
                                    tDate = new DateTime(Sp3DriverHelper.GetYear(tDate), Sp3DriverHelper.GetMonth(tDate),
                                        Sp3DriverHelper.GetDay(tDate), 0, 0, 0);
                                    tDate -= ts;
                                    if (tDate <= rdt)
                                        bRes = true;
                                }
                            }
                            else if (myTask.m_ParPar == 1502)
                            {
                                ts = new TimeSpan(0, 0, 3, 0);
                                if (tDate < rdt)
                                {
                                    m = Sp3DriverHelper.GetMonth(tDate);
                                    yr = Sp3DriverHelper.GetYear(tDate);
                                    d = DateTime.DaysInMonth(yr, m);
                                    tDate = new DateTime(yr, m, d, 23, 59, 59);
                                    tDate += ts;
                                    if (tDate >= rdt)
                                        bRes = true;
                                }
                                else
                                {
                                    m = Sp3DriverHelper.GetMonth(tDate);
                                    yr = Sp3DriverHelper.GetYear(tDate);
                                    tDate = new DateTime(yr, m, 1, 0, 0, 0);
                                    tDate -= ts;
                                    if (tDate <= rdt)
                                        bRes = true;
                                }
                            }
                        }
                    }
                }
            }

            // A rejected record is replaced by the task time: 1500 sets minute and second to 59,
            // 1501 also sets the hour to 23, and 1502 and other codes keep the task's own time of
            // day. A 1501 task at 10:20:05 gives 23:59:59 of its day.
            if (bRes == false)
            {
                h = Sp3DriverHelper.GetHour(myTask.taskTime);
                min = Sp3DriverHelper.GetMinute(myTask.taskTime);
                s = Sp3DriverHelper.GetSecond(myTask.taskTime);

                if (myTask.m_ParPar == 1501)
                    h = 23;
                if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501)
                {
                    min = 59;
                    s = 59;
                }
                rdt = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime),
                    Sp3DriverHelper.GetDay(myTask.taskTime), h, min, s);
            }
            // Codes 0, 15 and 17 format with flag value 1 and append a DopUkazatel field; every
            // other code formats with 0.
            switch (i)
            {
                case 0:
                case 15:
                case 17:
                    {
                        rStr = Sp3DriverHelper.FormatDateTime(rdt, true, 1);
                        rStr += "\tDopUkazatel\u000C";
                    }
                    break;
                default:
                    rStr = Sp3DriverHelper.FormatDateTime(rdt, true, 0);
                    break;
            }
            return (rStr);
        }
        /// <summary>
        /// Formats field k of archive table Index from the image pByte points at, reading at 3 +
        /// ParamOffset so that offset 0 is the first data byte after the leading slot, function
        /// byte and byte count. ParamType selects the decoding, and every result is framed as a
        /// tab, the text and a form feed, with an empty field when there is nothing to show.
        /// </summary>
        string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            string rStr;
            // A fresh zeroed array on each call; the default branch depends on its bytes 2-3 being
            // zero.
            byte[] Structure = new byte[100];
            float fValue1;
            byte bValue;
            uint dwValue;
            double dValue;
            short shValue;

            switch (arcStructure[Index][k].ParamType)
            {
                // Type 0: a float over two registers, bytes swapped within each register and
                // register order kept, the layout UnpackFormat uses for format 3.
                case 0:
                    for (int j = 0; j < 4; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[1];
                    Structure[1] = Structure[0];
                    Structure[0] = bValue;
                    bValue = Structure[2];
                    Structure[2] = Structure[3];
                    Structure[3] = bValue;
                    fValue1 = BitConverter.ToSingle(Structure, 0);
                    // A value VspCommonHelper.IsGood rejects is written as an empty field rather
                    // than as text.
                    if (VspCommonHelper.IsGood(fValue1))
                        rStr = "\t" + fValue1.ToString("G", CultureInfo.InvariantCulture) + "\u000C";
                    else
                        rStr = "\t\u000C";
                    break;
                // Type 1: the same layout read as an unsigned 32-bit integer.
                case 1:
                    for (int j = 0; j < 4; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[1];
                    Structure[1] = Structure[0];
                    Structure[0] = bValue;
                    bValue = Structure[2];
                    Structure[2] = Structure[3];
                    Structure[3] = bValue;
                    dwValue = BitConverter.ToUInt32(Structure, 0);
                    rStr = "\t" + dwValue.ToString() + "\u000C";
                    break;
                // Type 2: one raw byte, 0..255.
                case 2:
                    bValue = pByte[3 + arcStructure[Index][k].ParamOffset];
                    rStr = "\t" + bValue.ToString() + "\u000C";
                    break;
                // Type 3: one register as a signed 16-bit value, high byte first.
                case 3:
                    for (int j = 0; j < 2; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[1];
                    Structure[1] = Structure[0];
                    Structure[0] = bValue;
                    shValue = BitConverter.ToInt16(Structure, 0);
                    rStr = "\t" + shValue.ToString() + "\u000C";
                    break;
                // Type 5 gives an empty field; UnpackAnswer's format-15 and format-18 loops handle
                // that type themselves before calling here.
                case 5:
                    rStr = "\t\u000C";
                    break;
                // Type 7: a 32-bit integer followed by a float, each fully big-endian, added
                // together, so an integer of 12 and a float of 0.5 give 12.5.
                case 7:
                    for (int j = 0; j < 8; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[3];
                    Structure[3] = Structure[0];
                    Structure[0] = bValue;
                    bValue = Structure[2];
                    Structure[2] = Structure[1];
                    Structure[1] = bValue;
                    // Reversing bytes 0-3 makes the big-endian integer readable little-endian; it
                    // is signed and widened to long before the sum.
                    long iValue = BitConverter.ToInt32(Structure, 0);
                    bValue = Structure[7];
                    Structure[7] = Structure[4];
                    Structure[4] = bValue;
                    bValue = Structure[6];
                    Structure[6] = Structure[5];
                    Structure[5] = bValue;
                    // Bytes 4-7 are reversed the same way and read from index 4.
                    fValue1 = BitConverter.ToSingle(Structure, 4);
                    dValue = (double)iValue + fValue1;
                    rStr = "\t" + dValue.ToString("G", CultureInfo.InvariantCulture) + "\u000C";
                    break;
                // Type 8: a double over four registers, bytes swapped within each register and
                // register order kept, as in UnpackFormat's format 19.
                case 8:
                    for (int j = 0; j < 8; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[1];
                    Structure[1] = Structure[0];
                    Structure[0] = bValue;
                    bValue = Structure[2];
                    Structure[2] = Structure[3];
                    Structure[3] = bValue;
                    bValue = Structure[5];
                    Structure[5] = Structure[4];
                    Structure[4] = bValue;
                    bValue = Structure[6];
                    Structure[6] = Structure[7];
                    Structure[7] = bValue;
                    dValue = BitConverter.ToDouble(Structure, 0);
                    rStr = "\t" + dValue.ToString("G", CultureInfo.InvariantCulture) + "\u000C";
                    break;
                // Any other type: one register, high byte first, read as unsigned through ToUInt32
                // over bytes 0-3 while bytes 2-3 are still zero, so 01 00 gives 256.
                default:
                    for (int j = 0; j < 2; j++)
                        Structure[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    bValue = Structure[1];
                    Structure[1] = Structure[0];
                    Structure[0] = bValue;
                    dwValue = BitConverter.ToUInt32(Structure, 0);
                    rStr = "\t" + dwValue.ToString() + "\u000C";
                    break;
            }
            return (rStr);
        }
        /// <summary>
        /// Turns one reply into the client-facing text in myTask.m_Answer and returns 0 on success,
        /// 100 or 101 with a refusal message, or a code from the helpers. Single-value formats are
        /// checked by CheckAnswer, decoded by UnpackFormat and formatted with a unit. Formats 15,
        /// 17 and 18 are driven stage by stage: each call stores the reply in the task's buffer and
        /// advances iStage, and the last stage builds one row from the whole buffer.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            int i = 0;
            string Value = "";
            string Unit = "";
            bool bDrop = false;
            // rgVDop is the task's own extra structure; its pVerificationBuffer carries reply
            // bytes from one stage's call to the next.
            DOPSTRUCT rgVDop = myTask.pAddStruct;

            // Only single-value formats go through CheckAnswer; the staged formats take replies
            // unchecked, and GetDateForAnswer later tests their function and byte-count bytes.
            if (myTask.m_Format != 18 && myTask.m_Format != 17 && myTask.m_Format != 15)
            {
                int Status = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
                // Error replies become a message: a read gets the function-not-supported text and
                // 101, a write the data-rejected text and 100.
                if (Status == 50 || Status == 60)
                {
                    if (iFlagReadWrite == 0)
                    {
                        myTask.m_Answer = "\tФункция не поддерживается\u000C";
                        myTask.bClear = false;
                        return (101);
                    }
                    else
                    {
                        myTask.m_Answer = "\tДанные отвергнуты\u000C";
                        myTask.bClear = false;
                        return (100);
                    }
                }
                // Other failures, such as 51 or 52, return without touching m_Answer.
                if (Status != 0)
                    return (Status);
            }

            // Format 15 requests are built only by FillRequestRead_Vsp4, when ProductVersion[0] is
            // at least 4 and m_ParPar is 1500 to 1502.
            if (myTask.m_Format == 15)
            {
                // m_mLen and m_mStart both 0 mark the version query, the one-register read of
                // address 1; its reply supplies a version string and the answer becomes the column
                // headers.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    string ver = "";
                    int len = Sp3DriverHelper.GetSize(Answer);
                    // Each byte from index 2 on, past function and byte count, is appended as
                    // decimal text until a 0 or 10 byte, leaving the last two bytes out: bytes 4
                    // and 1 give 41.
                    for (int j = 2; j < len - 2; j++)
                    {
                        if (Sp3DriverHelper.GetAt(Answer, j) == 0 || Sp3DriverHelper.GetAt(Answer, j) == 10)
                            break;
                        else
                            ver += Sp3DriverHelper.GetAt(Answer, j).ToString();
                    }
                    Sp3DriverHelper.FillVersionGalleza(myTask, ver);
                    // FillStruct appends to m_Answer, so the headers follow whatever m_Answer
                    // already holds.
                    FillStruct(myTask);
                    myTask.bClear = false;

                    return 0;
                }
                int Len = Sp3DriverHelper.GetSize(Answer);

                #region Variables
                // Allocated once per DOPSTRUCT and reused by every later stage; 1024 bytes leave
                // room for both images of format 18, whose highest write is byte 795.
                if (rgVDop.pVerificationBuffer == null)
                    rgVDop.pVerificationBuffer = new byte[1024];
                VspSpan<byte> pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                #endregion
                // Stage 0 is the reply to the function-16 request and holds nothing to keep, so it
                // only advances the stage.
                switch (myTask.iStage)
                {
                    case 0:
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    case 1:
                        {
                            pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                            // Stage 1 copies the whole reply from slot 1, so the function byte
                            // lands at 1, the byte count at 2 and data byte n at 3 + n, the
                            // positions GetDateForAnswer and GetValueFromAnswer read.
                            for (i = 0; i < Len; i++)
                                pByte[i + 1] = Answer.GetAt(i);
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    case 2:
                        {
                            int Size = 253;
                            int Full = 292;
                            // Stage 2 writes from absolute byte 253 = 3 + 250, right after the 250
                            // data bytes of stage 1, so the two reads form one contiguous image;
                            // the stage-2 request starts at the register right after the stage-1
                            // block.
                            pByte.Offset += Size;
                            if (Len > Full)
                                Len = Full;
                            // Function byte and byte count are dropped (i + 2), and Len is capped
                            // at 292 so at most 290 bytes are copied.
                            for (i = 0; i < Len - 2; i++)
                                pByte[i] = Answer.GetAt(i + 2);
                            // The answer is rebuilt from scratch for this record.
                            myTask.m_Answer = "";
                            string Flag = "\tНет данных\u000C";
                            {
                                // Indexing restarts at the image base before decoding.
                                pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                                int j = 0, k;
                                // The row starts with the record time; bDrop comes back true only
                                // when the image is valid and its time matches the task, and only
                                // then are values written.
                                string row = GetDateForAnswer(pByte, myTask, 0, ref bDrop), field;
                                for (k = 0; arcStructure[j][k].ParamName != ""; k++)
                                {
                                    // An entry of type 5 moves the view 211 bytes on and reads a
                                    // date from there, which also resets bDrop for the entries
                                    // after it.
                                    if (arcStructure[j][k].ParamType == 5)
                                    {
                                        pByte.Offset += 211;
                                        field = GetDateForAnswer(pByte, myTask, 1, ref bDrop);
                                    }
                                    else
                                    {
                                        // With bDrop false each field is written empty, keeping
                                        // the column count equal to the header count.
                                        if (bDrop == false)
                                            field = "\t\u000C";
                                        else
                                        {
                                            field = GetValueFromAnswer(pByte, j, k);
                                            // Flag is cleared once any value is written, so the
                                            // no-data text ends the row only when no field was
                                            // decoded.
                                            Flag = "";
                                        }
                                    }
                                    row += field;
                                }
                                myTask.m_Answer += row;
                                myTask.m_Answer += Flag;
                            }
                        }
                        break;
                }
                // Stage 2 and any higher stage end here with bClear false.
                myTask.bClear = false;
                return (0);
            }

            // Format 17 follows format 15's scheme with table 1, the register blocks built by
            // FillRequestRead_Vsp3 and no type-5 handling.
            if (myTask.m_Format == 17)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    string ver = "";
                    int len = Sp3DriverHelper.GetSize(Answer);
                    for (int j = 2; j < len - 2; j++)
                    {
                        if (Sp3DriverHelper.GetAt(Answer, j) == 0 || Sp3DriverHelper.GetAt(Answer, j) == 10)
                            break;
                        else
                            ver += Sp3DriverHelper.GetAt(Answer, j).ToString();
                    }
                    Sp3DriverHelper.FillVersionGalleza(myTask, ver);
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                int Len = Sp3DriverHelper.GetSize(Answer);

                #region Variables
                if (rgVDop.pVerificationBuffer == null)
                    rgVDop.pVerificationBuffer = new byte[1024];
                VspSpan<byte> pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                #endregion
                switch (myTask.iStage)
                {
                    case 0:
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    case 1:
                        {
                            int Size = 253;
                            pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                            // Len is capped at 253, so the copy ends at slot 253 at most.
                            if (Len > Size)
                                Len = Size;

                            // Slot 0 is set to 1 and the reply follows from slot 1, giving the
                            // same slot layout as format 15's stage 1.
                            pByte[0] = 1;
                            for (i = 0; i < Len; i++)
                                pByte[i + 1] = Answer.GetAt(i);

                            // Slots 253 and 254 are zeroed; stage 2 overwrites them when its reply
                            // carries at least two data bytes.
                            pByte[Size] = 0;
                            pByte[Size + 1] = 0;
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    case 2:
                        {
                            int Size = 253, Full = 292;
                            // As in format 15, stage-2 data continues the image at absolute byte
                            // 253.
                            pByte.Offset += Size;
                            if (Len > Full)
                                Len = Full;
                            for (i = 0; i < Len - 2; i++)
                                pByte[i] = Answer.GetAt(i + 2);
                            myTask.m_Answer = "";
                            string Flag = "\tНет данных\u000C";
                            {
                                pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                                int j = 1, k;
                                string row = GetDateForAnswer(pByte, myTask, 0, ref bDrop), field;
                                for (k = 0; arcStructure[j][k].ParamName != ""; k++)
                                {
                                    // Without type-5 handling the loop writes every table-1 field
                                    // from the one image, each empty when bDrop is false.
                                    if (bDrop == false)
                                        field = "\t\u000C";
                                    else
                                    {
                                        field = GetValueFromAnswer(pByte, j, k);
                                        Flag = "";
                                    }
                                    row += field;
                                }
                                myTask.m_Answer += row;
                                myTask.m_Answer += Flag;
                            }
                        }
                        break;
                }
                myTask.bClear = false;
                return (0);
            }

            // Format 18 stores two images: stages 1 and 2 fill the first from byte 0 with the
            // register blocks format 15 reads, stages 4 and 5 fill the second from byte 292 with
            // the blocks format 17 reads, and stages 0 and 3 are the replies to the two
            // function-16 requests.
            if (myTask.m_Format == 18)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    string ver = "";
                    int len = Sp3DriverHelper.GetSize(Answer);
                    for (int j = 2; j < len - 2; j++)
                    {
                        if (Sp3DriverHelper.GetAt(Answer, j) == 0 || Sp3DriverHelper.GetAt(Answer, j) == 10)
                            break;
                        else
                            ver += Sp3DriverHelper.GetAt(Answer, j).ToString();
                    }
                    Sp3DriverHelper.FillVersionGalleza(myTask, ver);
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }
                int Len = Sp3DriverHelper.GetSize(Answer);

                #region Variables
                if (rgVDop.pVerificationBuffer == null)
                    rgVDop.pVerificationBuffer = new byte[1024];
                VspSpan<byte> pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                #endregion
                // Every stage below 5 returns from this switch; stage 5, and any higher stage,
                // which matches no case, goes on to the row building after it.
                switch (myTask.iStage)
                {
                    case 0:
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    case 1:
                        {
                            int Size = 253;
                            pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                            if (Len > Size)
                                Len = Size;

                            pByte[0] = 1;
                            for (i = 0; i < Len; i++)
                                pByte[i + 1] = Answer.GetAt(i);

                            pByte[Size] = 0;
                            pByte[Size + 1] = 0;
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    case 2:
                        {
                            int Size = 253, Full = 292;

                            pByte.Offset += Size;
                            if (Len > Full)
                                Len = Full;
                            for (i = 0; i < Len - 2; i++)
                                pByte[i] = Answer.GetAt(i + 2);
                            // Unlike formats 15 and 17, stage 2 is not the last: it only stores
                            // its data and advances.
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    // Stage 3 is the reply to the second function-16 request and is not stored.
                    case 3:
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    case 4:
                        {
                            int Size = 253, Full = 292;

                            // Stage 4 starts the second image at absolute byte 292 with stage 1's
                            // slot layout: function byte at 293, byte count at 294 and data byte n
                            // at 295 + n.
                            pByte.Offset += Full;
                            if (Len > Size)
                                Len = Size;

                            pByte[0] = 1;
                            for (i = 0; i < Len; i++)
                                pByte[i + 1] = Answer.GetAt(i);

                            pByte[Size] = 0;
                            pByte[Size + 1] = 0;
                            myTask.bClear = true;
                            myTask.iStage++;
                            return 0;
                        }
                    case 5:
                        {
                            int Size = 253, First = 545;

                            // Stage 5 appends at absolute byte 545 = 292 + 253, continuing the
                            // second image as stage 2 continues the first.
                            pByte.Offset += First;
                            if (Len > Size)
                                Len = Size;
                            // With Len capped at 253, at most 251 data bytes are copied, ending at
                            // absolute byte 795 inside the 1024-byte buffer.
                            for (i = 0; i < Len - 2; i++)
                                pByte[i] = Answer.GetAt(i + 2);

                        }
                        break;
                }

                myTask.m_Answer = "";
                string Flag = "\tНет данных\u000C";
                {
                    // Decoding starts at the first image with table 2.
                    pByte = new VspSpan<byte>(rgVDop.pVerificationBuffer);
                    int j = 2, k;
                    string row = GetDateForAnswer(pByte, myTask, 0, ref bDrop), field;
                    for (k = 0; arcStructure[j][k].ParamName != ""; k++)
                    {
                        if (arcStructure[j][k].ParamType == 5)
                        {
                            // The type-5 entry moves the view 292 bytes on, to the second image,
                            // and its GetDateForAnswer call checks that image and resets bDrop for
                            // the entries after it.
                            pByte.Offset += 292;

                            field = GetDateForAnswer(pByte, myTask, 1, ref bDrop);
                        }
                        else
                        {
                            if (bDrop == false)
                                field = "\t\u000C";
                            else
                            {
                                field = GetValueFromAnswer(pByte, j, k);
                                Flag = "";
                            }
                        }
                        row += field;
                    }
                    myTask.m_Answer += row;
                    myTask.m_Answer += Flag;
                }
                myTask.bClear = false;
                return 0;
            }

            // All other formats decode one value through UnpackFormat.
            int Status2 = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                                        ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // A wrong register count in a write echo is reported to the client as rejected data,
            // returning 100.
            if (Status2 == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты\u000C";
                myTask.bClear = false;
                return 100;
            }
            if (Status2 != 0)
                return Status2;

            // m_UnitsID 36 selects SpecAlgoritm, which picks the unit itself; every other id needs
            // a matching entry in Units for its unit text.
            if (myTask.m_UnitsID != 36)
            {
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                {
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                        break;
                    }
                }
                // The loop ran past the end without a match, so the id has no unit and the status
                // is 6.
                if (i == Sp3DriverHelper.GetSize(Units))
                    return 6;
                Status2 = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                                        ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (Status2 != 0)
                    return Status2;
            }
            else
            {
                Status2 = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                    ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (Status2 != 0)
                    return Status2;
            }

            // A NaN anywhere in the text, such as a float read as NaN, leaves the value empty.
            if (Value.IndexOf("NaN") != -1)
                Value = "";
            // The answer is one value and its unit, each after a tab, closed by a form feed.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\u000C";
            myTask.bClear = false;
            return (0);
        }
        /// <summary>
        /// Appends the write request for the task's format to Request from the text in NewValue,
        /// returning 0, 13 when the text does not parse, or 38 for a format with no write. Formats
        /// 1, 3 and 14 use the two-register write (function 16) and leave in m_Answer the text
        /// UnpackFormat reads back when the echo arrives; 5, 9 and 22 use the single-register write
        /// (function 6), whose echo carries the value. Bytes already added stay in Request when
        /// parsing fails.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Commas become dots, so 1,5 and 1.5 reach Scanf as the same text.
            NewValue = NewValue.Replace(",", ".");
            byte bByte;
            ushort wValue;
            uint dwValue;
            float flValue;
            short shValue;
            DateTime tDate;

            switch (myTask.m_Format)
            {
                case 1:
                    {
                        // Function 16 writing two registers (4 bytes), low register first with its
                        // bytes high first, the order format 1 reads: 131073 is sent as 00 01 00 02.
                        Request.Add(16);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        Request.Add(4);
                        if (false == Sp3DriverHelper.Scanf(NewValue, out dwValue))
                            return (13);
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                        // UnpackFormat parses this text back as the written value once the echo
                        // confirms the write.
                        myTask.m_Answer = dwValue.ToString();
                    }
                    break;
                case 3:
                    {
                        Request.Add(16);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        Request.Add(4);
                        if (false == Sp3DriverHelper.Scanf(NewValue, out flValue))
                            return (13);

                        // Undoes SpecAlgoritm's display conversion so the device receives its own
                        // unit: with m_iUnits1 of 2, 23.88 entered for code 2 or 3 is sent as 100.
                        switch (myTask.m_AlgorithmCode)
                        {
                            case 1:
                                {
                                    // Code 1 divides by 10.197, turning 5.0985 back into 0.5.
                                    if (myUzel.m_iUnits1 == 2)
                                        flValue = (flValue / 10.197f);
                                }
                                break;
                            case 2:
                                {
                                    if (myUzel.m_iUnits1 == 2)
                                        flValue = (flValue / 0.2388f);

                                }
                                break;
                            case 3:
                                {
                                    if (myUzel.m_iUnits1 == 2)
                                        flValue = (flValue / 0.2388f);
                                }
                                break;
                        }

                        // Takes the float's IEEE bits as an integer so they can be sent in the
                        // register order of format 1.
                        dwValue = BitConverter.ToUInt32(BitConverter.GetBytes(flValue), 0);
                        // m_Answer holds the converted value, which UnpackFormat later reports for
                        // the write.
                        myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                    }
                    break;
                case 5:
                    {
                        Request.Add(6);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (false == Sp3DriverHelper.Scanf(NewValue, out dwValue))
                            return (13);
                        // Format 5 sends 0 as high byte and the value cut to 8 bits, so 300 is
                        // sent as 44.
                        bByte = (byte)dwValue;
                        Request.Add(0);
                        Request.Add(bByte);
                    }
                    break;
                case 9:
                    {
                        Request.Add(6);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (false == Sp3DriverHelper.Scanf(NewValue, out dwValue))
                            return (13);
                        // Format 9 keeps the low 16 bits, so 70000 is sent as 4464.
                        wValue = (ushort)dwValue;
                        Request.Add((byte)(wValue >> 8));
                        Request.Add((byte)wValue);
                    }
                    break;
                case 22:
                    {
                        Request.Add(6);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (false == Sp3DriverHelper.Scanf(NewValue, out shValue))
                            return (13);
                        // The signed value's bits go high byte first, so -2 is sent as FF FE,
                        // which UnpackFormat's format 22 reads back as -2.
                        wValue = (ushort)shValue;
                        Request.Add((byte)(wValue >> 8));
                        Request.Add((byte)wValue);
                    }
                    break;
                case 14:
                    {
                        Request.Add(16);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                        Request.Add(4);
                        if (false == Sp3DriverHelper.Scanf(NewValue, out tDate))
                            return (13);
                        // The date is sent as the number DateToSecs returns, most significant byte
                        // first, unlike the register order of format 1.
                        dwValue = Sp3DriverHelper.DateToSecs(tDate);
                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        // m_Answer gets this number as text, which UnpackFormat's format-14 write
                        // path passes through unchanged.
                        myTask.m_Answer = Sp3DriverHelper.Format(dwValue);
                    }
                    break;
                default:
                    // Formats without a write, including 4, 10, 19, 30 and 33, return 38.
                    return (38);
            }
            return (0);
        }
        /// <summary>
        /// Chooses the request builder: FillRequestRead_Vsp4 for format 15 when ProductVersion[0]
        /// is at least 4 and m_ParPar is 1500, 1501 or 1502, and FillRequestRead_Vsp3 for
        /// everything else, which has no case for format 15 and returns 2 for it.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            if (myTask.ProductVersion[0] >= 4 && myTask.m_Format == 15)
            {
                if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501 || myTask.m_ParPar == 1502)
                {
                    return FillRequestRead_Vsp4(myTask, myUzel, Request);
                }
            }
            return FillRequestRead_Vsp3(myTask, myUzel, Request);
        }

        /// <summary>
        /// Builds read requests as function byte, address high and low byte, then register count
        /// high and low byte, with m_ReadCode as the address for single-value formats. For formats
        /// 17 and 18 the iStage that UnpackAnswer advances chooses between the function-16 request
        /// and fixed block reads. Returns 0, 2 for an unknown format, 39 when m_mLen is -1, or 40
        /// for a year before 1970.
        /// </summary>
        int FillRequestRead_Vsp3(ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int Year;

            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                case 33:
                    {
                        // Two registers for the 32-bit formats: m_ReadCode 0x0102 gives 03 01 02
                        // 00 02.
                        Request.Add(3);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                    }
                    break;
                case 4:
                case 5:
                case 7:
                case 9:
                case 10:
                case 11:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    {
                        // One register for the 16-bit and single-byte formats.
                        Request.Add(3);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                    }
                    break;
                case 13:
                    {
                        // Format 13 is the bare function byte with no address or count.
                        Request.Add(17);
                    }
                    break;
                case 14:
                    {
                        Request.Add(3);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        // Three registers hold the six date and time bytes UnpackFormat formats.
                        Request.Add(3);
                    }
                    break;
                case 19:
                    {
                        Request.Add(3);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        // Four registers hold the double.
                        Request.Add(4);
                    }
                    break;
                case 17:
                    {
                        // An m_mLen of -1 refuses the request with 39.
                        if (myTask.m_mLen == -1)
                            return (39);

                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            // Version query: one register at address 1.
                            Request.Add(3);
                            Request.Add(0);
                            Request.Add(1);
                            Request.Add(0);
                            Request.Add(1);
                        }
                        else
                        {
                            if (myTask.iStage == 0)
                            {
                                // Stage 0: a function-16 write of six registers (12 bytes) at
                                // address 99 carrying month, day, hour, year, two bytes of 59, the
                                // m_ReadCode word and four zero bytes.
                                Request.Add(16);
                                Request.Add(0);
                                Request.Add(99);
                                Request.Add(0); //	Длина структуры в словах
                                Request.Add(6);
                                Request.Add(12);

                                int n1 = myUzel.m_iUnits4;
                                int n2 = myUzel.m_iUnits5;

                                // Out-of-range node settings fall back to hour 0 and day 1.
                                if (n1 < 0 || n1 > 23)
                                    n1 = 0;
                                if (n2 <= 0 || n2 > 31)
                                    n2 = 1;

                                Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                // Hourly and daily tasks (1500, 1501) send the task's day, others
                                // the node's day n2; only hourly tasks send the task's hour,
                                // others n1.
                                if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501)
                                    Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                else
                                    Request.Add((byte)(n2));
                                if (myTask.m_ParPar == 1500)
                                    Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                else
                                    Request.Add((byte)(n1));

                                // The year goes as one byte: 1970 to 1999 minus 1900, later years
                                // minus 2000, so 2030 goes as 30.
                                Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                                if (Year >= 1970 && Year <= 1999)
                                    Request.Add((byte)(Year - 1900));
                                if (Year > 1999)
                                    Request.Add((byte)(Year - 2000));
                                // Earlier years add no year byte and return 40, leaving a short
                                // request in the list.
                                if (Year < 1970)
                                    return (40);
                                Request.Add(59);
                                Request.Add(59);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)(myTask.m_ReadCode));
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                            }
                            else
                            {
                                if (myTask.iStage == 1)
                                {
                                    // Stage 1: 125 registers (250 bytes, the byte count
                                    // GetDateForAnswer requires) from address 0x1C88.
                                    Request.Add(3);
                                    Request.Add(28);
                                    Request.Add(136);
                                    Request.Add(0);
                                    Request.Add(125);
                                }
                                else
                                {
                                    // Later stages: 35 registers from 0x1D05, the register right
                                    // after the stage-1 block (0x1C88 + 125), so the two replies
                                    // join into one image of 320 data bytes.
                                    Request.Add(3);
                                    Request.Add(29);
                                    Request.Add(5);
                                    Request.Add(0);
                                    Request.Add(35);
                                }
                            }
                        }
                    }
                    break;
                case 18:
                    {
                        if (myTask.m_mLen == -1)
                            return (39);
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(3);
                            Request.Add(0);
                            Request.Add(1);
                            Request.Add(0);
                            Request.Add(1);
                        }
                        else
                        {
                            // Format 18 sends the function-16 request twice, at stages 0 and 3,
                            // each followed by a pair of block reads.
                            if (myTask.iStage == 0 || myTask.iStage == 3)
                            {
                                Request.Add(16);
                                Request.Add(0);
                                Request.Add(99);
                                Request.Add(0); //	Длина структуры в словах
                                Request.Add(6);
                                Request.Add(12);

                                int n1 = myUzel.m_iUnits4;
                                int n2 = myUzel.m_iUnits5;

                                if (n1 < 0 || n1 > 23)
                                    n1 = 0;
                                if (n2 <= 0 || n2 > 31)
                                    n2 = 1;

                                Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501)
                                    Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                else
                                    Request.Add((byte)(n2));
                                if (myTask.m_ParPar == 1500)
                                    Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                else
                                    Request.Add((byte)(n1));

                                Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                                if (Year >= 1970 && Year <= 1999)
                                    Request.Add((byte)(Year - 1900));
                                if (Year > 1999)
                                    Request.Add((byte)(Year - 2000));
                                if (Year < 1970)
                                    return (40);
                                Request.Add(59);
                                Request.Add(59);
                                Request.Add(0);
                                // The word after the two 59 bytes is 1 at stage 0 and 3 at stage
                                // 3.
                                if (myTask.iStage == 0)
                                    Request.Add(1);
                                else
                                    Request.Add(3);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                            }
                            else
                            {
                                if (myTask.iStage == 1)
                                {
                                    // Stage 1 reads 125 registers from 0x1B88, the same block
                                    // format 15 reads first.
                                    Request.Add(3);
                                    Request.Add(27);
                                    Request.Add(136);
                                    Request.Add(0);
                                    Request.Add(125);
                                }
                                else if (myTask.iStage == 2)
                                {
                                    // Stage 2 reads 18 registers from 0x1C05, right after the
                                    // stage-1 block, so the first image holds 250 + 36 data bytes.
                                    Request.Add(3);
                                    Request.Add(28);
                                    Request.Add(5);
                                    Request.Add(0);
                                    Request.Add(18);
                                }
                                else if (myTask.iStage == 4)
                                {
                                    // Stages 4 and 5 read the same two blocks as format 17's
                                    // stages 1 and 2, for the second image.
                                    Request.Add(3);
                                    Request.Add(28);
                                    Request.Add(136);
                                    Request.Add(0);
                                    Request.Add(125);
                                }
                                else if (myTask.iStage == 5)
                                {
                                    Request.Add(3);
                                    Request.Add(29);
                                    Request.Add(5);
                                    Request.Add(0);
                                    Request.Add(35);
                                }
                            }
                        }
                    }
                    break;
                // Five registers, the ten bytes of text UnpackFormat swaps and decodes.
                case 30:
                    {
                        Request.Add(3);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(5);
                    }
                    break;
                default:
                    return (2);
            }
            return (0);
        }
        /// <summary>
        /// Builds the requests for format 15, whose replies UnpackAnswer's format-15 branch
        /// consumes: the version query, the stage-0 function-16 request and two block reads. For
        /// any other format it adds nothing to Request and still returns 0.
        /// </summary>
        int FillRequestRead_Vsp4(ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            if (myTask.m_Format == 15)
            {
                if (myTask.m_mLen == -1)
                    return (39);

                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    Request.Add(3);
                    Request.Add(0);
                    Request.Add(1);
                    Request.Add(0);
                    Request.Add(1);
                }
                else
                {
                    if (myTask.iStage == 0)
                    {
                        Request.Add(16);
                        Request.Add(0);
                        Request.Add(99);
                        Request.Add(0); //	Длина структуры в словах
                        Request.Add(6);
                        Request.Add(12);

                        int n1 = myUzel.m_iUnits4;
                        int n2 = myUzel.m_iUnits5;

                        if (n1 < 0 || n1 > 23)
                            n1 = 0;
                        if (n2 <= 0 || n2 > 31)
                            n2 = 1;

                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501)
                            Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        else
                            Request.Add((byte)(n2));
                        if (myTask.m_ParPar == 1500)
                            Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        else
                            Request.Add((byte)(n1));

                        int Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if (Year >= 1970 && Year <= 1999)
                            Request.Add((byte)(Year - 1900));
                        if (Year > 1999)
                            Request.Add((byte)(Year - 2000));
                        if (Year < 1970)
                            return (40);
                        Request.Add(59);
                        Request.Add(59);
                        // The word after the two 59 bytes is a zero byte followed by the low byte
                        // of m_ReadCode, where format 17 sends the whole m_ReadCode word.
                        Request.Add(0);
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                    }
                    else if (myTask.m_Format == 15)
                    {
                        // Stage 1 reads 125 registers from 0x1B88 and any later stage 18 registers
                        // from 0x1C05, the same blocks as format 18's first image.
                        if (myTask.iStage == 1)
                        {
                            Request.Add(3);
                            Request.Add(27);
                            Request.Add(136);
                            Request.Add(0);
                            Request.Add(125);
                        }
                        else
                        {
                            Request.Add(3);
                            Request.Add(28);
                            Request.Add(5);
                            Request.Add(0);
                            Request.Add(18);
                        }
                    }
                }
            }
            return (0);
        }
        /// <summary>
        /// Field tables for the archive rows: FillStruct and UnpackAnswer use index 0 for format
        /// 15, 1 for format 17 and 2 for format 18, reading each entry's ParamName, ParamOffset and
        /// ParamType. Table 2 repeats table 0's entries, then one more entry, then table 1's
        /// entries with their names suffixed, in line with the two images format 18 stores. Offsets
        /// count from the first data byte of an image and must fall inside the bytes that the block
        /// reads fetch.
        /// </summary>
        ARCSTRUCT[][] arcStructure = new ARCSTRUCT[][]
        {
                new ARCSTRUCT[]
                {
                    new ARCSTRUCT("t1",4,0,0),
                    new ARCSTRUCT("P1",8,0,0),
                    new ARCSTRUCT("V1",12,0,0),
                    new ARCSTRUCT("M1",16,0,0),
                    new ARCSTRUCT("t2",20,0,0),
                    new ARCSTRUCT("P2",24,0,0),
                    new ARCSTRUCT("V2",28,0,0),
                    new ARCSTRUCT("M2",32,0,0),
                    new ARCSTRUCT("t3",36,0,0),
                    new ARCSTRUCT("P3",40,0,0),
                    new ARCSTRUCT("V3",44,0,0),
                    new ARCSTRUCT("M3",48,0,0),
                    new ARCSTRUCT("t4",52,0,0),
                    new ARCSTRUCT("P4",56,0,0),
                    new ARCSTRUCT("V4",60,0,0),
                    new ARCSTRUCT("M4",64,0,0),
                    new ARCSTRUCT("t5",68,0,0),
                    new ARCSTRUCT("P5",72,0,0),
                    new ARCSTRUCT("V5",76,0,0),
                    new ARCSTRUCT("M5",80,0,0),
                    new ARCSTRUCT("t6",84,0,0),
                    new ARCSTRUCT("P6",88,0,0),
                    new ARCSTRUCT("V6",92,0,0),
                    new ARCSTRUCT("M6",96,0,0),
                    new ARCSTRUCT("t7",100,0,0),
                    new ARCSTRUCT("P7",104,0,0),
                    new ARCSTRUCT("V7",108,0,0),
                    new ARCSTRUCT("M7",112,0,0),
                    new ARCSTRUCT("tнв_ТВ1",116,0,0),
                    new ARCSTRUCT("tх_ТВ1",120,0,0),
                    new ARCSTRUCT("Pх_ТВ1",124,0,0),
                    new ARCSTRUCT("dt_ТВ1",128,0,0),
                    new ARCSTRUCT("dM_ТВ1",132,0,0),
                    new ARCSTRUCT("Qтв_ТВ1",136,0,0),
                    new ARCSTRUCT("Q12_ТВ1",140,0,0),
                    new ARCSTRUCT("Qг_ТВ1",144,0,0),
                    new ARCSTRUCT("ВНР_ТВ1",148,4,0),
                    new ARCSTRUCT("ВОС_ТВ1",150,4,0),
                    new ARCSTRUCT("tнв_ТВ2",152,0,0),
                    new ARCSTRUCT("tх_ТВ2",156,0,0),
                    new ARCSTRUCT("Pх_ТВ2",160,0,0),
                    new ARCSTRUCT("dt_ТВ2",164,0,0),
                    new ARCSTRUCT("dM_ТВ2",168,0,0),
                    new ARCSTRUCT("Qтв_ТВ2",172,0,0),
                    new ARCSTRUCT("Q12_ТВ2",176,0,0),
                    new ARCSTRUCT("Qг_ТВ2",180,0,0),
                    new ARCSTRUCT("ВНР_ТВ2",184,4,0),
                    new ARCSTRUCT("ВОС_ТВ2",186,4,0),
                    new ARCSTRUCT("tнв_ТВ3",188,0,0),
                    new ARCSTRUCT("tх_ТВ3",192,0,0),
                    new ARCSTRUCT("Pх_ТВ3",196,0,0),
                    new ARCSTRUCT("dt_ТВ3",200,0,0),
                    new ARCSTRUCT("dM_ТВ3",204,0,0),
                    new ARCSTRUCT("Qтв_ТВ3",208,0,0),
                    new ARCSTRUCT("Q12_ТВ3",212,0,0),
                    new ARCSTRUCT("Qг_ТВ3",216,0,0),
                    new ARCSTRUCT("ВНР_ТВ3",220,4,0),
                    new ARCSTRUCT("ВОС_ТВ3",222,4,0),
                    new ARCSTRUCT("ДП",224,0,0),
                    new ARCSTRUCT("НС1",229,2,0),
                    new ARCSTRUCT("НС2",228,2,0),
                    new ARCSTRUCT("НС3",231,2,0),
                    new ARCSTRUCT("НС4",230,2,0),
                    new ARCSTRUCT("НС5",233,2,0),
                    new ARCSTRUCT("НС6",232,2,0),
                    new ARCSTRUCT("НС7",235,2,0),
                    new ARCSTRUCT("НС_ТВ1",236,4,0),
                    new ARCSTRUCT("НС_ТВ2",238,4,0),
                    new ARCSTRUCT("НС_ТВ3",240,4,0),
                    new ARCSTRUCT("НС_ДП",242,2,0),
                    new ARCSTRUCT("События",244,4,0),
                    new ARCSTRUCT("TрабСеть",248,4,0),
                    new ARCSTRUCT("TрабДисп",250,4,0),
                    new ARCSTRUCT("TбезПит",252,4,0),
                    new ARCSTRUCT("АктБД_ТВ1",255,2,0),
                    new ARCSTRUCT("СИ_ТВ1",254,2,0),
                    new ARCSTRUCT("КТЗ_ТВ1",257,2,0),
                    new ARCSTRUCT("ФРТ_ТВ1",256,2,0),
                    new ARCSTRUCT("АктБД_ТВ2",259,2,0),
                    new ARCSTRUCT("СИ_ТВ2",258,2,0),
                    new ARCSTRUCT("КТЗ_ТВ2",261,2,0),
                    new ARCSTRUCT("ФРТ_ТВ2",260,2,0),
                    new ARCSTRUCT("АктБД_ТВ3",263,2,0),
                    new ARCSTRUCT("СИ_ТВ3",262,2,0),
                    new ARCSTRUCT("КТЗ_ТВ3",265,2,0),
                    new ARCSTRUCT("ФРТ_ТВ3",264,2,0),
                    new ARCSTRUCT("АппНеиспр",266,4,0),
                    new ARCSTRUCT("КСН",268,4,0),
                    new ARCSTRUCT("Испtх_ТВ1",271,2,0),
                    new ARCSTRUCT("Испtнв_ТВ1",270,2,0),
                    new ARCSTRUCT("Испtх_ТВ2",273,2,0),
                    new ARCSTRUCT("Испtнв_ТВ2",272,2,0),
                    new ARCSTRUCT("Испtх_ТВ3",275,2,0),
                    new ARCSTRUCT("Испtнв_ТВ3",274,2,0),
                    new ARCSTRUCT("ПризнакПустойТрубы",277,2,0),
                    new ARCSTRUCT("ПризнакиРеверса",276,2,0),
                    new ARCSTRUCT("СобытияРеверса",279,2,0),
                    new ARCSTRUCT("Qсум",280,0,0),

                    new ARCSTRUCT("ИспQсум",284,4,0),

                    new ARCSTRUCT("",0,0,0)
                },
                new ARCSTRUCT[]
                {
                    new ARCSTRUCT("V1",4,8,0),
                    new ARCSTRUCT("M1",12,8,0),
                    new ARCSTRUCT("V2",20,8,0),
                    new ARCSTRUCT("M2",28,8,0),
                    new ARCSTRUCT("V3",36,8,0),
                    new ARCSTRUCT("M3",44,8,0),
                    new ARCSTRUCT("V4",52,8,0),
                    new ARCSTRUCT("M4",60,8,0),
                    new ARCSTRUCT("V5",68,8,0),
                    new ARCSTRUCT("M5",76,8,0),
                    new ARCSTRUCT("V6",84,8,0),
                    new ARCSTRUCT("M6",92,8,0),
                    new ARCSTRUCT("V7",100,8,0),
                    new ARCSTRUCT("M7",108,8,0),
                    new ARCSTRUCT("dM_ТВ1",116,8,0),
                    new ARCSTRUCT("Qтв_ТВ1",124,8,0),
                    new ARCSTRUCT("Q12_ТВ1",132,8,0),
                    new ARCSTRUCT("Qг_ТВ1",140,8,0),
                    new ARCSTRUCT("ВНР_ТВ1",148,4,0),
                    new ARCSTRUCT("ВОС_ТВ1",150,4,0),
                    new ARCSTRUCT("TVmin_ТВ1",152,4,0),
                    new ARCSTRUCT("TVmax_ТВ1",154,4,0),
                    new ARCSTRUCT("Tdt_ТВ1",156,4,0),
                    new ARCSTRUCT("TбезПит_ТВ1",158,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ1",160,4,0),
                    new ARCSTRUCT("dM_ТВ2",162,8,0),
                    new ARCSTRUCT("Qтв_ТВ2",170,8,0),
                    new ARCSTRUCT("Q12_ТВ2",178,8,0),
                    new ARCSTRUCT("Qг_ТВ2",186,8,0),
                    new ARCSTRUCT("ВНР_ТВ2",194,4,0),
                    new ARCSTRUCT("ВОС_ТВ2",196,4,0),
                    new ARCSTRUCT("TVmin_ТВ2",198,4,0),
                    new ARCSTRUCT("TVmax_ТВ2",200,4,0),
                    new ARCSTRUCT("Tdt_ТВ2",202,4,0),
                    new ARCSTRUCT("TбезПит_ТВ2",204,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ2",206,4,0),
                    new ARCSTRUCT("dM_ТВ3",208,8,0),
                    new ARCSTRUCT("Qтв_ТВ3",216,8,0),
                    new ARCSTRUCT("Q12_ТВ3",224,8,0),
                    new ARCSTRUCT("Qг_ТВ3",232,8,0),
                    new ARCSTRUCT("ВНР_ТВ3",240,4,0),
                    new ARCSTRUCT("ВОС_ТВ3",242,4,0),
                    new ARCSTRUCT("TVmin_ТВ3",244,4,0),
                    new ARCSTRUCT("TVmax_ТВ3",246,4,0),
                    new ARCSTRUCT("Tdt_ТВ3",248,4,0),
                    new ARCSTRUCT("TбезПит_ТВ3",250,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ3",252,4,0),
                    new ARCSTRUCT("ДП",254,8,0),
                    new ARCSTRUCT("TрабСеть",262,1,0),
                    new ARCSTRUCT("TрабДисп",266,1,0),
                    new ARCSTRUCT("TбезПит",270,1,0),
                    new ARCSTRUCT("АктБД_ТВ1",275,2,0),
                    new ARCSTRUCT("СИ_ТВ1",274,2,0),
                    new ARCSTRUCT("КТЗ_ТВ1",277,2,0),
                    new ARCSTRUCT("ФРТ_ТВ1",276,2,0),
                    new ARCSTRUCT("АктБД_ТВ2",279,2,0),
                    new ARCSTRUCT("СИ_ТВ2",278,2,0),
                    new ARCSTRUCT("КТЗ_ТВ2",281,2,0),
                    new ARCSTRUCT("ФРТ_ТВ2",280,2,0),
                    new ARCSTRUCT("АктБД_ТВ3",283,2,0),
                    new ARCSTRUCT("СИ_ТВ3",282,2,0),
                    new ARCSTRUCT("КТЗ_ТВ3",285,2,0),
                    new ARCSTRUCT("ФРТ_ТВ3",284,2,0),
                    new ARCSTRUCT("События",286,4,0),
                    new ARCSTRUCT("КСН",288,4,0),
                    new ARCSTRUCT("Испtх_ТВ1",291,2,0),
                    new ARCSTRUCT("Испtх_ТВ2",293,2,0),
                    new ARCSTRUCT("Испtх_ТВ3",295,2,0),
                    new ARCSTRUCT("Испtнв_ТВ1",290,2,0),
                    new ARCSTRUCT("Испtнв_ТВ2",292,2,0),
                    new ARCSTRUCT("Испtнв_ТВ3",294,2,0),
                    new ARCSTRUCT("ИспQсум",296,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ1",300,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ2",302,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ3",304,4,0),
                    new ARCSTRUCT("Tреверса_ТВ1",306,4,0),
                    new ARCSTRUCT("Tреверса_ТВ2",308,4,0),
                    new ARCSTRUCT("Tреверса_ТВ3",310,4,0),

                    new ARCSTRUCT("Qсум",312,8,0),

                    new ARCSTRUCT("",0,0,0)
                },
                new ARCSTRUCT[]
                {
                    new ARCSTRUCT("t1",4,0,0),
                    new ARCSTRUCT("P1",8,0,0),
                    new ARCSTRUCT("V1",12,0,0),
                    new ARCSTRUCT("M1",16,0,0),
                    new ARCSTRUCT("t2",20,0,0),
                    new ARCSTRUCT("P2",24,0,0),
                    new ARCSTRUCT("V2",28,0,0),
                    new ARCSTRUCT("M2",32,0,0),
                    new ARCSTRUCT("t3",36,0,0),
                    new ARCSTRUCT("P3",40,0,0),
                    new ARCSTRUCT("V3",44,0,0),
                    new ARCSTRUCT("M3",48,0,0),
                    new ARCSTRUCT("t4",52,0,0),
                    new ARCSTRUCT("P4",56,0,0),
                    new ARCSTRUCT("V4",60,0,0),
                    new ARCSTRUCT("M4",64,0,0),
                    new ARCSTRUCT("t5",68,0,0),
                    new ARCSTRUCT("P5",72,0,0),
                    new ARCSTRUCT("V5",76,0,0),
                    new ARCSTRUCT("M5",80,0,0),
                    new ARCSTRUCT("t6",84,0,0),
                    new ARCSTRUCT("P6",88,0,0),
                    new ARCSTRUCT("V6",92,0,0),
                    new ARCSTRUCT("M6",96,0,0),
                    new ARCSTRUCT("t7",100,0,0),
                    new ARCSTRUCT("P7",104,0,0),
                    new ARCSTRUCT("V7",108,0,0),
                    new ARCSTRUCT("M7",112,0,0),
                    new ARCSTRUCT("tнв_ТВ1",116,0,0),
                    new ARCSTRUCT("tх_ТВ1",120,0,0),
                    new ARCSTRUCT("Pх_ТВ1",124,0,0),
                    new ARCSTRUCT("dt_ТВ1",128,0,0),
                    new ARCSTRUCT("dM_ТВ1",132,0,0),
                    new ARCSTRUCT("Qтв_ТВ1",136,0,0),
                    new ARCSTRUCT("Q12_ТВ1",140,0,0),
                    new ARCSTRUCT("Qг_ТВ1",144,0,0),
                    new ARCSTRUCT("ВНР_ТВ1",148,4,0),
                    new ARCSTRUCT("ВОС_ТВ1",150,4,0),
                    new ARCSTRUCT("tнв_ТВ2",152,0,0),
                    new ARCSTRUCT("tх_ТВ2",156,0,0),
                    new ARCSTRUCT("Pх_ТВ2",160,0,0),
                    new ARCSTRUCT("dt_ТВ2",164,0,0),
                    new ARCSTRUCT("dM_ТВ2",168,0,0),
                    new ARCSTRUCT("Qтв_ТВ2",172,0,0),
                    new ARCSTRUCT("Q12_ТВ2",176,0,0),
                    new ARCSTRUCT("Qг_ТВ2",180,0,0),
                    new ARCSTRUCT("ВНР_ТВ2",184,4,0),
                    new ARCSTRUCT("ВОС_ТВ2",186,4,0),
                    new ARCSTRUCT("tнв_ТВ3",188,0,0),
                    new ARCSTRUCT("tх_ТВ3",192,0,0),
                    new ARCSTRUCT("Pх_ТВ3",196,0,0),
                    new ARCSTRUCT("dt_ТВ3",200,0,0),
                    new ARCSTRUCT("dM_ТВ3",204,0,0),
                    new ARCSTRUCT("Qтв_ТВ3",208,0,0),
                    new ARCSTRUCT("Q12_ТВ3",212,0,0),
                    new ARCSTRUCT("Qг_ТВ3",216,0,0),
                    new ARCSTRUCT("ВНР_ТВ3",220,4,0),
                    new ARCSTRUCT("ВОС_ТВ3",222,4,0),
                    new ARCSTRUCT("ДП",224,0,0),
                    new ARCSTRUCT("НС1",229,2,0),
                    new ARCSTRUCT("НС2",228,2,0),
                    new ARCSTRUCT("НС3",231,2,0),
                    new ARCSTRUCT("НС4",230,2,0),
                    new ARCSTRUCT("НС5",233,2,0),
                    new ARCSTRUCT("НС6",232,2,0),
                    new ARCSTRUCT("НС7",235,2,0),
                    new ARCSTRUCT("НС_ТВ1",236,4,0),
                    new ARCSTRUCT("НС_ТВ2",238,4,0),
                    new ARCSTRUCT("НС_ТВ3",240,4,0),
                    new ARCSTRUCT("НС_ДП",242,2,0),
                    new ARCSTRUCT("События",244,4,0),
                    new ARCSTRUCT("TрабСеть",248,4,0),
                    new ARCSTRUCT("TрабДисп",250,4,0),
                    new ARCSTRUCT("TбезПит",252,4,0),
                    new ARCSTRUCT("АктБД_ТВ1",255,2,0),
                    new ARCSTRUCT("СИ_ТВ1",254,2,0),
                    new ARCSTRUCT("КТЗ_ТВ1",257,2,0),
                    new ARCSTRUCT("ФРТ_ТВ1",256,2,0),
                    new ARCSTRUCT("АктБД_ТВ2",259,2,0),
                    new ARCSTRUCT("СИ_ТВ2",258,2,0),
                    new ARCSTRUCT("КТЗ_ТВ2",261,2,0),
                    new ARCSTRUCT("ФРТ_ТВ2",260,2,0),
                    new ARCSTRUCT("АктБД_ТВ3",263,2,0),
                    new ARCSTRUCT("СИ_ТВ3",262,2,0),
                    new ARCSTRUCT("КТЗ_ТВ3",265,2,0),
                    new ARCSTRUCT("ФРТ_ТВ3",264,2,0),
                    new ARCSTRUCT("АппНеиспр",266,4,0),
                    new ARCSTRUCT("КСН",268,4,0),
                    new ARCSTRUCT("Испtх_ТВ1",271,2,0),
                    new ARCSTRUCT("Испtнв_ТВ1",270,2,0),
                    new ARCSTRUCT("Испtх_ТВ2",273,2,0),
                    new ARCSTRUCT("Испtнв_ТВ2",272,2,0),
                    new ARCSTRUCT("Испtх_ТВ3",275,2,0),
                    new ARCSTRUCT("Испtнв_ТВ3",274,2,0),
                    new ARCSTRUCT("ПризнакПустойТрубы",277,2,0),
                    new ARCSTRUCT("ПризнакиРеверса",276,2,0),
                    new ARCSTRUCT("СобытияРеверса",279,2,0),
                    new ARCSTRUCT("Qсум",280,0,0),

                    new ARCSTRUCT("ИспQсум",284,4,0),
                    new ARCSTRUCT("ДатаВремя2",0,5,0),

                    new ARCSTRUCT("V1_итог",4,8,0),
                    new ARCSTRUCT("M1_итог",12,8,0),
                    new ARCSTRUCT("V2_итог",20,8,0),
                    new ARCSTRUCT("M2_итог",28,8,0),
                    new ARCSTRUCT("V3_итог",36,8,0),
                    new ARCSTRUCT("M3_итог",44,8,0),
                    new ARCSTRUCT("V4_итог",52,8,0),
                    new ARCSTRUCT("M4_итог",60,8,0),
                    new ARCSTRUCT("V5_итог",68,8,0),
                    new ARCSTRUCT("M5_итог",76,8,0),
                    new ARCSTRUCT("V6_итог",84,8,0),
                    new ARCSTRUCT("M6_итог",92,8,0),
                    new ARCSTRUCT("V7_итог",100,8,0),
                    new ARCSTRUCT("M7_итог",108,8,0),
                    new ARCSTRUCT("dM_ТВ1_итог",116,8,0),
                    new ARCSTRUCT("Qтв_ТВ1_итог",124,8,0),
                    new ARCSTRUCT("Q12_ТВ1_итог",132,8,0),
                    new ARCSTRUCT("Qг_ТВ1_итог",140,8,0),
                    new ARCSTRUCT("ВНР_ТВ1_итог",148,4,0),
                    new ARCSTRUCT("ВОС_ТВ1_итог",150,4,0),
                    new ARCSTRUCT("TVmin_ТВ1_итог",152,4,0),
                    new ARCSTRUCT("TVmax_ТВ1_итог",154,4,0),
                    new ARCSTRUCT("Tdt_ТВ1_итог",156,4,0),
                    new ARCSTRUCT("TбезПит_ТВ1_итог",158,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ1_итог",160,4,0),
                    new ARCSTRUCT("dM_ТВ2_итог",162,8,0),
                    new ARCSTRUCT("Qтв_ТВ2_итог",170,8,0),
                    new ARCSTRUCT("Q12_ТВ2_итог",178,8,0),
                    new ARCSTRUCT("Qг_ТВ2_итог",186,8,0),
                    new ARCSTRUCT("ВНР_ТВ2_итог",194,4,0),
                    new ARCSTRUCT("ВОС_ТВ2_итог",196,4,0),
                    new ARCSTRUCT("TVmin_ТВ2_итог",198,4,0),
                    new ARCSTRUCT("TVmax_ТВ2_итог",200,4,0),
                    new ARCSTRUCT("Tdt_ТВ2_итог",202,4,0),
                    new ARCSTRUCT("TбезПит_ТВ2_итог",204,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ2_итог",206,4,0),
                    new ARCSTRUCT("dM_ТВ3_итог",208,8,0),
                    new ARCSTRUCT("Qтв_ТВ3_итог",216,8,0),
                    new ARCSTRUCT("Q12_ТВ3_итог",224,8,0),
                    new ARCSTRUCT("Qг_ТВ3_итог",232,8,0),
                    new ARCSTRUCT("ВНР_ТВ3_итог",240,4,0),
                    new ARCSTRUCT("ВОС_ТВ3_итог",242,4,0),
                    new ARCSTRUCT("TVmin_ТВ3_итог",244,4,0),
                    new ARCSTRUCT("TVmax_ТВ3_итог",246,4,0),
                    new ARCSTRUCT("Tdt_ТВ3_итог",248,4,0),
                    new ARCSTRUCT("TбезПит_ТВ3_итог",250,4,0),
                    new ARCSTRUCT("Ttнеиспр_ТВ3_итог",252,4,0),
                    new ARCSTRUCT("ДП_итог",254,8,0),
                    new ARCSTRUCT("TрабСеть_итог",262,1,0),
                    new ARCSTRUCT("TрабДисп_итог",266,1,0),
                    new ARCSTRUCT("TбезПит_итог",270,1,0),
                    new ARCSTRUCT("АктБД_ТВ1_итог",275,2,0),
                    new ARCSTRUCT("СИ_ТВ1_итог",274,2,0),
                    new ARCSTRUCT("КТЗ_ТВ1_итог",277,2,0),
                    new ARCSTRUCT("ФРТ_ТВ1_итог",276,2,0),
                    new ARCSTRUCT("АктБД_ТВ2_итог",279,2,0),
                    new ARCSTRUCT("СИ_ТВ2_итог",278,2,0),
                    new ARCSTRUCT("КТЗ_ТВ2_итог",281,2,0),
                    new ARCSTRUCT("ФРТ_ТВ2_итог",280,2,0),
                    new ARCSTRUCT("АктБД_ТВ3_итог",283,2,0),
                    new ARCSTRUCT("СИ_ТВ3_итог",282,2,0),
                    new ARCSTRUCT("КТЗ_ТВ3_итог",285,2,0),
                    new ARCSTRUCT("ФРТ_ТВ3_итог",284,2,0),
                    new ARCSTRUCT("События_итог",286,4,0),
                    new ARCSTRUCT("КСН_итог",288,4,0),
                    new ARCSTRUCT("Испtх_ТВ1_итог",291,2,0),
                    new ARCSTRUCT("Испtх_ТВ2_итог",293,2,0),
                    new ARCSTRUCT("Испtх_ТВ3_итог",295,2,0),
                    new ARCSTRUCT("Испtнв_ТВ1_итог",290,2,0),
                    new ARCSTRUCT("Испtнв_ТВ2_итог",292,2,0),
                    new ARCSTRUCT("Испtнв_ТВ3_итог",294,2,0),
                    new ARCSTRUCT("ИспQсум_итог",296,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ1_итог",300,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ2_итог",302,4,0),
                    new ARCSTRUCT("TпустойТр_ТВ3_итог",304,4,0),
                    new ARCSTRUCT("Tреверса_ТВ1_итог",306,4,0),
                    new ARCSTRUCT("Tреверса_ТВ2_итог",308,4,0),
                    new ARCSTRUCT("Tреверса_ТВ3_итог",310,4,0),
                    new ARCSTRUCT("Qсум_итог",312,8,0),
                    new ARCSTRUCT("",0,0,0)
                }
        };
    }
}
