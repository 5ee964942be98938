/*
 * Builds read requests for a device family and turns its binary replies into tab-and-form-feed
 * text stored in ClientTask.m_Answer. FillRequestRead chooses the request bytes from m_Format, and
 * UnpackAnswer decodes the matching reply for the same format, reading multi-byte numbers
 * most-significant byte first. Format 15 reads one archive record over several calls.
 * ClientTask.iStage counts the exchanges, bClear is set true whenever another stage must follow,
 * and the reply bytes of stages 1 to 3 are collected in the pVerificationBuffer of
 * ClientTask.pAddStruct. When the last stage arrives, each arcStructure entry is decoded from that
 * buffer by GetValueFromAnswer and appended as one field.
 */
using System;
using System.Collections.Generic;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Drivers.ObvaTo3;
using ObvaTo.Guardant;

namespace ObvaTo.Drivers.ObvaTo3
{
    internal class Sp3Driver_Vkg2 : Sp3Driver
    {
        /// <summary>
        /// Takes the first two numbers that Sp3DriverHelper.ParseVersion extracts from m_sVersion
        /// and stores them in ver1 and ver2. When the helper returns null or fewer than two
        /// numbers, the task keeps its previous values. UnpackAnswer calls it before each staged
        /// archive exchange.
        /// </summary>
        private void ParseVersion(ClientTask myTask)
        {
            List<int> pn = Sp3DriverHelper.ParseVersion(myTask.m_sVersion, 2, 2);
            if (pn != null && pn.Count >= 2)
            {
                myTask.ver1 = pn[0];
                myTask.ver2 = pn[1];
            }
        }

        /// <summary>
        /// Checks a reply's leading byte against the function code expected for iFormat and returns
        /// 0 on a match or an error code otherwise. For several formats iFlag picks between two
        /// expected codes, and for formats 15 and 16 the code depends on whether m_mLen and
        /// m_mStart are both zero. Replies shorter than 2 bytes give 51, and unknown formats give 2
        /// before the first byte is looked at.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // The first byte and, on an error reply, the second byte are both read below, so
            // anything shorter is rejected here.
            if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
            byte code;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                    {
                        // An iFlag of zero expects 3 and any other value expects 16. For example,
                        // format 14 with iFlag 1 accepts a reply starting with 16, or 144 as an
                        // error reply.
                        code = (iFlag == 0 ? (byte)3 : (byte)16);
                        break;
                    }
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    {
                        code = 4;
                        break;
                    }
                case 5:
                case 7:
                case 9:
                case 11:
                    {
                        code = (iFlag == 0 ? (byte)3 : (byte)6);
                        break;
                    }
                case 13:
                    {
                        code = 17;
                        break;
                    }
                case 15:
                case 16:
                    {
                        // The structure-only read, where m_mLen and m_mStart are both zero,
                        // expects 17. Any other start or length expects 65.
                        code = ((m_mLen == 0 && m_mStart == 0) ? (byte)17 : (byte)65);
                        break;
                    }
                case 17:
                    {
                        code = (iFlag == 0 ? (byte)3 : (byte)16);
                        break;
                    }
                default:
                    {
                        return 2;
                    }
            }
            // A leading byte equal to the code with bit 7 set marks an error reply whose second
            // byte carries the reason. For format 2 (code 4), the reply 0x84 0x03 returns 53 and
            // 0x84 0x01 returns 50. A reply starting with 0x05 returns 52 because it matches
            // neither form.
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == code) return 0;
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) != (code | 128)) return 52;
            code = Sp3DriverHelper.GetAt<byte>(Answer, 1);
            if (code == 3) return 53;
            return 50;
        }

        /// <summary>
        /// Returns half of iLen rounded up: 4 gives 2, and 5 gives (5 &gt;&gt; 1) + 1 = 3. Zero
        /// gives 0. For a negative odd value the arithmetic shift rounds toward minus infinity
        /// before the 1 is added, so -3 gives -1.
        /// </summary>
        private int GetFirstCount(int iLen)
        {
            int firstCount;
            if ((iLen & 1) != 1)
            {
                firstCount = iLen >> 1;
            }
            else
            {
                firstCount = (iLen >> 1) + 1;
            }
            return firstCount;
        }

        /// <summary>
        /// Replaces m_Answer with the column header of the archive record: one "\t" + ParamName +
        /// "\f" field per arcStructure entry, in table order. UnpackAnswer later appends values
        /// with the same loop bounds, so the names line up with the values. The loop stops at the
        /// end of the table or at the first entry with an empty ParamName.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            int table = 0;
            if (myTask.m_Format == 15) table = 0;
            myTask.m_Answer = "";
            for (int i = 0; i < this.arcStructure[table].Length && this.arcStructure[table][i].ParamName != ""; i++)
            {
                myTask.m_Answer = string.Concat(myTask.m_Answer, "\t", this.arcStructure[table][i].ParamName, "\f");
            }
        }

        /// <summary>
        /// Decodes the arcStructure[Index][k] field from pByte and returns it as one "\t" + text +
        /// "\f" field. The field's bytes start at pByte index 3 + iOffset. The staging buffer holds
        /// a 1 at index 0 and reply byte n at index n + 1, so iOffset counts from reply byte 2. For
        /// example, Vс_Тр1 (offset 28, type 0) is read from buffer indices 31 to 34, which hold
        /// reply bytes 30 to 33. iType chooses the decoding; unlisted types, including the 4 used
        /// in the table, fall to the default two-byte signed read.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            byte b;
            string field;
            float floatValue;
            // Scratch array sized for the widest field, the 8-byte double of type 8.
            byte[] bytes = new byte[8];
            switch (this.arcStructure[Index][k].iType)
            {
                // Type 0 is a 4-byte float sent most-significant byte first. The two swaps reverse
                // the bytes into the little-endian order that BitConverter reads on little-endian
                // machines.
                case 0:
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            bytes[i] = pByte[3 + i + this.arcStructure[Index][k].iOffset];
                        }
                        b = bytes[3];
                        bytes[3] = bytes[0];
                        bytes[0] = b;
                        b = bytes[2];
                        bytes[2] = bytes[1];
                        bytes[1] = b;
                        floatValue = BitConverter.ToSingle(bytes, 0);
                        // Values that VspCommonHelper.IsGood rejects become an empty field.
                        // Entries with iGruppa 3 must also lie within -150 to 150 inclusive, so
                        // 150.5 gives "\t\f" while -150 is kept.
                        if (!VspCommonHelper.IsGood(floatValue) || (this.arcStructure[Index][k].iGruppa == 3 && (-150f > floatValue || floatValue > 150f)))
                        {
                            field = "\t\f";
                            break;
                        }
                        else
                        {
                            // G7 with the invariant culture prints up to seven significant digits
                            // with a dot separator whatever the machine's locale, so 12.5 becomes
                            // "12.5".
                            field = string.Concat("\t", floatValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\f");
                            break;
                        }
                    }
                // Type 1 is a 4-byte unsigned integer, byte-reversed like type 0 and printed in
                // decimal with no range check.
                case 1:
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            bytes[j] = pByte[3 + j + this.arcStructure[Index][k].iOffset];
                        }
                        b = bytes[3];
                        bytes[3] = bytes[0];
                        bytes[0] = b;
                        b = bytes[2];
                        bytes[2] = bytes[1];
                        bytes[1] = b;
                        field = string.Format("\t{0}\f", BitConverter.ToUInt32(bytes, 0));
                        break;
                    }
                // Type 2 is one unsigned byte, printed as 0 to 255.
                case 2:
                    {
                        field = string.Format("\t{0}\f", pByte[3 + this.arcStructure[Index][k].iOffset]);
                        break;
                    }
                // Type 3 is a 2-byte signed integer, most-significant byte first, so 0xFF 0xFE
                // prints as -2.
                case 3:
                    {
                        for (int l = 0; l < 2; l++)
                        {
                            bytes[l] = pByte[3 + l + this.arcStructure[Index][k].iOffset];
                        }
                        b = bytes[1];
                        bytes[1] = bytes[0];
                        bytes[0] = b;
                        field = string.Format("\t{0}\f", BitConverter.ToInt16(bytes, 0));
                        break;
                    }
                // Type 5 reads no bytes and always yields an empty field.
                case 5:
                    {
                        field = "\t\f";
                        break;
                    }
                // Type 6 is a zero-terminated byte string converted one byte at a time by
                // StringHelper.ToCharWin. At most 251 bytes (indices 0 to 250) are read when no
                // zero byte appears, and a zero first byte gives an empty field.
                case 6:
                    {
                        field = "\t";
                        int charIndex = 0;
                        do
                        {
                            b = pByte[3 + charIndex + this.arcStructure[Index][k].iOffset];
                            if (b == 0) break;
                            string fieldSoFar = field;
                            char charWin = StringHelper.ToCharWin(b);
                            field = string.Concat(fieldSoFar, charWin.ToString());
                            charIndex++;
                        }
                        while (charIndex <= 250);
                        field = string.Concat(field, "\f");
                        break;
                    }
                // Type 8 is an 8-byte double, most-significant byte first. The four swaps reverse
                // all eight bytes before BitConverter reads them, and Sp3DriverHelper.Format turns
                // the value into text.
                case 8:
                    {
                        for (int m = 0; m < 8; m++)
                        {
                            bytes[m] = pByte[3 + m + this.arcStructure[Index][k].iOffset];
                        }
                        b = bytes[7];
                        bytes[7] = bytes[0];
                        bytes[0] = b;
                        b = bytes[6];
                        bytes[6] = bytes[1];
                        bytes[1] = b;
                        b = bytes[5];
                        bytes[5] = bytes[2];
                        bytes[2] = b;
                        b = bytes[4];
                        bytes[4] = bytes[3];
                        bytes[3] = b;
                        field = string.Concat("\t", Sp3DriverHelper.Format(BitConverter.ToDouble(bytes, 0)), "\f");
                        break;
                    }
                // Every other type, including type 4 used by the group 2 entries, is read like
                // type 3 as a big-endian 16-bit signed integer.
                default:
                    {
                        for (int n = 0; n < 2; n++)
                        {
                            bytes[n] = pByte[3 + n + this.arcStructure[Index][k].iOffset];
                        }
                        b = bytes[1];
                        bytes[1] = bytes[0];
                        bytes[0] = b;
                        field = string.Format("\t{0}\f", BitConverter.ToInt16(bytes, 0));
                        break;
                    }
            }
            return field;
        }

        /// <summary>
        /// Returns 38 for every write request and adds nothing to Request.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            return 38;
        }

        /// <summary>
        /// Appends the request bytes for myTask.m_Format to Request and returns 0. It returns 2 for
        /// a format with no request here, and 39 for format 15 when m_mLen is -1. Most formats send
        /// a fixed five-byte request. Formats 4 and 9 add the channel, and format 15 sends a
        /// different request for each value of iStage.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int year;
            int format = myTask.m_Format;
            switch (format)
            {
                case 0:
                    {
                        Request.Add(3);
                        Request.Add(14);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(1);
                        break;
                    }
                case 1:
                    {
                        Request.Add(3);
                        Request.Add(15);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        break;
                    }
                case 2:
                // Formats 2, 6 and 7 share one request; UnpackAnswer then reads different bytes of
                // the same reply for each.
                case 6:
                case 7:
                    {
                        Request.Add(3);
                        Request.Add(10);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(40);
                        break;
                    }
                case 3:
                    {
                        Request.Add(3);
                        Request.Add(11);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(10);
                        break;
                    }
                case 4:
                    {
                        Request.Add(3);
                        Request.Add(1);
                        // The product is cast to byte, so it wraps past 255: m_ParCh 2 sends 18,
                        // while m_ParCh 29 gives 261 and sends 5.
                        Request.Add((byte)(myTask.m_ParCh * 9));
                        Request.Add(0);
                        Request.Add(18);
                        break;
                    }
                case 5:
                    {
                        Request.Add(3);
                        Request.Add(3);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(6);
                        break;
                    }
                case 8:
                    {
                        Request.Add(3);
                        Request.Add(24);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        break;
                    }
                case 9:
                    {
                        Request.Add(3);
                        // Same layout as format 4 with a different second byte, and the same wrap
                        // of m_ParCh * 9 applies.
                        Request.Add(129);
                        Request.Add((byte)(myTask.m_ParCh * 9));
                        Request.Add(0);
                        Request.Add(18);
                        break;
                    }
                case 10:
                    {
                        Request.Add(3);
                        Request.Add(20);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        break;
                    }
                case 11:
                    {
                        Request.Add(3);
                        Request.Add(149);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        break;
                    }
                // Format 15 is the staged archive read. UnpackAnswer advances myTask.iStage after
                // each accepted reply, and the inner switch picks the next request from it.
                case 15:
                    {
                        if (myTask.m_mLen == -1) return 39;
                        // With m_mLen and m_mStart both zero, only the archive structure is
                        // wanted. The format 0 request is sent, and UnpackAnswer answers with the
                        // column header from FillStruct.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(3);
                            Request.Add(14);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(1);
                            break;
                        }
                        switch (myTask.iStage)
                        {
                            // Stage 0 sends function 16 followed by 11, 0, 0, 4 and a count of 8.
                            // The count matches the eight data bytes after it: the year as high
                            // then low byte, then month, day and a last value, each preceded by a
                            // zero byte.
                            case 0:
                                {
                                    Request.Add(16);
                                    Request.Add(11);
                                    Request.Add(0);
                                    Request.Add(0);
                                    Request.Add(4);
                                    Request.Add(8);
                                    year = Sp3DriverHelper.GetYear(myTask.taskTime);
                                    Request.Add((byte)((year >> 8 & 255)));
                                    Request.Add((byte)(year & 255));
                                    Request.Add(0);
                                    Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                    Request.Add(0);
                                    Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                    Request.Add(0);
                                    // An m_ParPar of 1500 sends the hour of taskTime in the last
                                    // position; any other value sends myUzel.m_iUnits1 instead.
                                    if (myTask.m_ParPar == 1500)
                                    {
                                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                    }
                                    else
                                    {
                                        Request.Add((byte)myUzel.m_iUnits1);
                                    }
                                    break;
                                }
                            // Stages 1 and 2 send function 4, then a selector byte, then 9, 0, 54.
                            // The selector is 129 on stage 2; on stage 1 it is 65 when m_ParPar is
                            // 1500 and 1 otherwise.
                            case 1:
                            case 2:
                                {
                                    Request.Add(4);
                                    if (myTask.iStage == 2)
                                    {
                                        Request.Add(129);
                                    }
                                    else if (myTask.m_ParPar != 1500)
                                    {
                                        Request.Add(1);
                                    }
                                    else
                                    {
                                        Request.Add(65);
                                    }
                                    Request.Add(9);
                                    Request.Add(0);
                                    Request.Add(54);
                                    break;
                                }
                            // Stage 3 sends function 4 with 5, 11, 0, 30, and its reply fills the
                            // last 100-byte slot of the staging buffer.
                            case 3:
                                {
                                    Request.Add(4);
                                    Request.Add(5);
                                    Request.Add(11);
                                    Request.Add(0);
                                    Request.Add(30);
                                    break;
                                }
                        }
                        // An iStage outside 0 to 3 matches no inner case, so nothing is added to
                        // Request and 0 is still returned.
                        break;
                    }
                default:
                    {
                        return 2;
                    }
            }
            return 0;
        }

        /// <summary>
        /// Decodes Answer for myTask.m_Format into myTask.m_Answer and returns 0. It returns 6 when
        /// the reply is shorter than the format needs, and 501 when format 8 holds an impossible
        /// date. Formats 4, 5 and 10 only check the length and set bReadFloat, so the shared float
        /// reader after the switch decodes them. Format 15 keeps state across calls in
        /// myTask.iStage and pAddStruct and returns 0 after every stage, with bClear telling
        /// whether another request must follow. Formats without a case leave m_Answer unchanged.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            int year;
            int month;
            int num3;
            int num4;
            int num5;
            int num6;
            int num7;
            byte firstByte;
            int offset;
            int day;
            int hour;
            int minute;
            int answerLength = 0;
            bool bReadFloat = false;
            byte[] bytes = new byte[10];
            // Cleared at entry so every path that finishes without another stage leaves it false;
            // only the staged format 15 paths set it true.
            myTask.bClear = false;
            byte b;
            DOPSTRUCT dopstruct = myTask.pAddStruct;
            // Lookup tables for format 2. Each of the four bytes per group indexes one of them
            // through Sp3DriverHelper.GetAt.
            string[] flowMeterTypes = new string[] { "СУ1л", "СУ1к", "СУ2л", "СУ2к", "СУ1лп", "СУ1кп", "СУ3л", "СУ3к", "Пропорц. I", "F", "Ирвис", "не изм." };
            string[] temperatureSensors = new string[] { "50П", "Pt50", "100П", "Pt100", "50М", "Cu50", "100М", "Cu100", "500П", "Pt500", "не изм." };
            string[] pressureModes = new string[] { "не измеряется", "измер. абсолютное", "измер. избыточное", "договорное" };
            string[] differentialPressureCodes = new string[] { "P1", "P2", "P3", "P4", "P5", "P6", "P7", "не использ." };
            // Each case below compares this size with the reply length it needs before reading any
            // bytes.
            answerLength = Sp3DriverHelper.GetSize(Answer);
            int format = myTask.m_Format;
            switch (format)
            {
                case 0:
                    {
                        if (answerLength < 4)
                        {
                            return 6;
                        }
                        // Byte 3 holds a value split into two nibbles, so 0x21 prints as "2.1".
                        // When the high nibble is zero, the whole byte is printed with ".0", so
                        // 0x05 gives "5.0".
                        b = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        if ((b & 240) != 0)
                        {
                            myTask.m_Answer = string.Format("\t{0}.{1}\t{2}\f", (b & 240) >> 4, b & 15, Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID));
                        }
                        else
                        {
                            myTask.m_Answer = string.Format("\t{0}.0\t{1}\f", b, Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID));
                        }
                        myTask.bClear = false;
                        break;
                    }
                case 1:
                    {
                        if (answerLength < 16)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        // Copies up to 13 characters starting at byte 2 and stops early at the
                        // first control byte below 32. Bytes are cast straight to char rather than
                        // passed through StringHelper.ToCharWin as in GetValueFromAnswer.
                        for (int i = 0; i < 13; i++)
                        {
                            b = Sp3DriverHelper.GetAt<byte>(Answer, 2 + i);
                            if (b < 32)
                            {
                                break;
                            }
                            myTask.m_Answer = string.Concat(myTask.m_Answer, ((char)b).ToString());
                        }
                        object[] parts = new object[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" };
                        myTask.m_Answer = string.Concat(parts);
                        break;
                    }
                case 2:
                    {
                        if (answerLength < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        // Three six-byte groups start at byte 2, one per index j. Within a group,
                        // offset 0 indexes differentialPressureCodes, 1 flowMeterTypes, 2
                        // pressureModes and 3 temperatureSensors. The third group therefore uses
                        // bytes 14 to 17, and the output lists G, P, t and dP in that order for
                        // each group.
                        num3 = 2;
                        for (int j = 0; j < 3; j++)
                        {
                            object[] gParts = new object[] { myTask.m_Answer, "G", j + 1, "=", Sp3DriverHelper.GetAt<string>(flowMeterTypes, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 1)), "," };
                            myTask.m_Answer = string.Concat(gParts);
                            object[] pParts = new object[] { myTask.m_Answer, "P", j + 1, "=", Sp3DriverHelper.GetAt<string>(pressureModes, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 2)), "," };
                            myTask.m_Answer = string.Concat(pParts);
                            object[] tParts = new object[] { myTask.m_Answer, "t", j + 1, "=", Sp3DriverHelper.GetAt<string>(temperatureSensors, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 3)), "," };
                            myTask.m_Answer = string.Concat(tParts);
                            object[] dpParts = new object[] { myTask.m_Answer, "dP", j + 1, "=", Sp3DriverHelper.GetAt<string>(differentialPressureCodes, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6)), " " };
                            myTask.m_Answer = string.Concat(dpParts);
                        }
                        object[] parts = new object[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" };
                        myTask.m_Answer = string.Concat(parts);
                        break;
                    }
                case 3:
                    {
                        if (answerLength < 12)
                        {
                            return 6;
                        }
                        // The year comes from bytes 2 and 3, high byte first, and month, day, hour
                        // and minute come from the odd bytes 5 to 11. DateTime's constructor
                        // throws on impossible parts, and no catch surrounds it here as it does in
                        // format 8, so such a reply ends the call with an exception.
                        num3 = Sp3DriverHelper.GetAt<byte>(Answer, 2) * 256 + Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        num4 = Sp3DriverHelper.GetAt<byte>(Answer, 5);
                        num5 = Sp3DriverHelper.GetAt<byte>(Answer, 7);
                        num6 = Sp3DriverHelper.GetAt<byte>(Answer, 9);
                        num7 = Sp3DriverHelper.GetAt<byte>(Answer, 11);
                        myTask.m_Answer = string.Concat(new string[] { "\t", Sp3DriverHelper.FormatDateTime(new DateTime(num3, num4, num5, num6, num7, 0), false, 0), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 4:
                    {
                        if (answerLength < 50)
                        {
                            return 6;
                        }
                        // Formats 4, 5 and 10 only check the length here; the float itself is read
                        // after the switch at byte 2 + m_ReadCode.
                        bReadFloat = true;
                        break;
                    }
                case 5:
                    {
                        if (answerLength < 26)
                        {
                            return 6;
                        }
                        bReadFloat = true;
                        break;
                    }
                case 6:
                    {
                        if (answerLength < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        // Format 6 reports the single byte at index 33 as a decimal number.
                        myTask.m_Answer = string.Concat(myTask.m_Answer, string.Format("{0}", Sp3DriverHelper.GetAt<byte>(Answer, 33)));
                        myTask.m_Answer = string.Concat(new string[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 7:
                    {
                        if (answerLength < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        // Format 7 lists the eight bytes 20 to 27 as comma-separated decimals,
                        // such as "1,0,0,3,0,0,0,0".
                        num3 = 20;
                        myTask.m_Answer = string.Concat(myTask.m_Answer, string.Format("{0}", Sp3DriverHelper.GetAt<byte>(Answer, num3)));
                        for (int q = 1; q < 8; q++)
                        {
                            myTask.m_Answer = string.Concat(myTask.m_Answer, string.Format(",{0}", Sp3DriverHelper.GetAt<byte>(Answer, num3 + q)));
                        }
                        myTask.m_Answer = string.Concat(new string[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 8:
                    {
                        if (answerLength < 41)
                        {
                            return 6;
                        }
                        // Each channel owns a ten-byte date block starting at byte 2: m_ParCh 1
                        // reads from 2, 2 from 12 and 3 from 22, while m_ParCh 0 selects the block
                        // at 32. Inside a block, the year takes the first two bytes, high byte
                        // first, and month, day, hour and minute sit at +3, +5, +7 and +9.
                        offset = (myTask.m_ParCh - 1) * 10 + 2;
                        if (myTask.m_ParCh == 0)
                        {
                            offset = 32;
                        }
                        year = Sp3DriverHelper.GetAt<byte>(Answer, offset) * 256 + Sp3DriverHelper.GetAt<byte>(Answer, offset + 1);
                        month = Sp3DriverHelper.GetAt<byte>(Answer, offset + 3);
                        day = Sp3DriverHelper.GetAt<byte>(Answer, offset + 5);
                        hour = Sp3DriverHelper.GetAt<byte>(Answer, offset + 7);
                        minute = Sp3DriverHelper.GetAt<byte>(Answer, offset + 9);
                        // An impossible date such as month 0 makes DateTime throw. The catch turns
                        // that into 501 and leaves m_Answer unchanged.
                        try
                        {
                            myTask.m_Answer = string.Concat(new string[] { "\t", Sp3DriverHelper.FormatDateTime(new DateTime(year, month, day, hour, minute, 0), false, 0), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        }
                        catch
                        {
                            return 501;
                        }
                        break;
                    }
                case 9:
                    {
                        if (answerLength < 58)
                        {
                            return 6;
                        }
                        // m_ReadCode is a byte offset counted from byte 2. The eight bytes from
                        // there are copied in reverse, so bytes[0] receives the last,
                        // least-significant one. The double is printed with up to 14 significant
                        // digits.
                        offset = 2;
                        offset = offset + myTask.m_ReadCode;
                        for (int l = 0; l < 8; l++)
                        {
                            bytes[l] = Sp3DriverHelper.GetAt<byte>(Answer, offset + 7 - l);
                        }
                        double doubleValue = BitConverter.ToDouble(bytes, 0);
                        myTask.m_Answer = string.Concat(new string[] { "\t", doubleValue.ToString("G14", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 10:
                    {
                        if (answerLength < 34)
                        {
                            return 6;
                        }
                        bReadFloat = true;
                        break;
                    }
                case 11:
                    {
                        if (answerLength < 34)
                        {
                            return 6;
                        }
                        // Format 11 reads a big-endian 16-bit signed value at byte 2 + m_ReadCode;
                        // the swapped copy puts the low byte first for BitConverter.
                        offset = 2;
                        offset = offset + myTask.m_ReadCode;
                        bytes[0] = Sp3DriverHelper.GetAt<byte>(Answer, offset + 1);
                        bytes[1] = Sp3DriverHelper.GetAt<byte>(Answer, offset);
                        short shortValue = BitConverter.ToInt16(bytes, 0);
                        myTask.m_Answer = string.Concat(new string[] { "\t", shortValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 15:
                    {
                        // The structure-only request from FillRequestRead gets a short reply here,
                        // and after the length check m_Answer is rebuilt by FillStruct as the
                        // column header.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            if (answerLength < 4)
                            {
                                return 6;
                            }
                            b = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            this.FillStruct(myTask);
                            myTask.bClear = false;
                            break;
                        }
                        else
                        {
                            this.ParseVersion(myTask);
                            // The staging buffer is kept in pAddStruct across calls, so the stages
                            // of one record share it. It is split into slots at 0, 200 and 400, of
                            // sizes 200, 200 and 100. slotSize is the capacity of the current slot.
                            int slotSize = 500;
                            // The buffer is allocated only on the first staged call. Later stages
                            // and later records reuse the same 500 bytes, so bytes a short reply
                            // does not overwrite keep their earlier contents.
                            if (dopstruct.pVerificationBuffer == null)
                            {
                                dopstruct.pVerificationBuffer = new byte[500];
                            }
                            VspSpan<byte> vspSpan = new VspSpan<byte>(dopstruct.pVerificationBuffer);
                            switch (myTask.iStage)
                            {
                                // Stages 0 and 1 both test the reply's first byte with
                                // GetAnswerData, which also writes the record's timestamp into
                                // m_Answer. A byte with bit 7 set ends the read with a no-data
                                // field. Otherwise stage 0 advances to stage 1 without storing
                                // anything, and stage 1 goes on to store its reply.
                                case 0:
                                case 1:
                                    {
                                        firstByte = Sp3DriverHelper.GetAt<byte>(Answer, 0);
                                        if (!this.GetAnswerData(myTask, firstByte))
                                        {
                                            myTask.bClear = false;
                                            return 0;
                                        }
                                        else if (myTask.iStage == 0)
                                        {
                                            myTask.bClear = true;
                                            myTask.iStage++;
                                            return 0;
                                        }
                                        else
                                        {
                                            // Stage 1 stores into the first slot, where the span's
                                            // Offset stays 0.
                                            slotSize = 200;
                                            break;
                                        }
                                    }
                                case 2:
                                    {
                                        vspSpan.Offset = 200;
                                        slotSize = 200;
                                        break;
                                    }
                                case 3:
                                    {
                                        vspSpan.Offset = 400;
                                        // The last slot ends at the buffer's end, so the stage 3
                                        // reply keeps at most 100 bytes.
                                        slotSize = 100;
                                        break;
                                    }
                                default:
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                            }
                            // Replies longer than the slot are cut to its size before copying.
                            if (answerLength > slotSize)
                            {
                                answerLength = slotSize;
                            }
                            // The slot's first byte is set to 1 and reply byte n goes to slot
                            // index n + 1. The last two positions of the copied length are then
                            // zeroed. For example, a 60-byte reply fills slot indices 1 to 60,
                            // after which indices 58 and 59 are set to 0.
                            if (answerLength > 0)
                            {
                                vspSpan[0] = 1;
                                for (int n = 0; n < answerLength; n++)
                                {
                                    vspSpan[n + 1] = Sp3DriverHelper.GetAt<byte>(Answer, n);
                                }
                                vspSpan[answerLength - 2] = 0;
                                vspSpan[answerLength - 1] = 0;
                            }
                            // Stages 1 and 2 return here asking for the next request; only the
                            // stage 3 reply leads to decoding.
                            if (myTask.iStage < 3)
                            {
                                myTask.bClear = true;
                                myTask.iStage++;
                                return 0;
                            }
                            else
                            {
                                // Decodes the arcStructure entries in table order, with the same
                                // loop bounds FillStruct used for the header, and appends each
                                // field to m_Answer. A fresh span is made per entry because the
                                // group 2 case moves Offset.
                                for (int o = 0; o < this.arcStructure[0].Length && this.arcStructure[0][o].ParamName != ""; o++)
                                {
                                    vspSpan = new VspSpan<byte>(dopstruct.pVerificationBuffer);
                                    bool decodeValue = true;
                                    // iGruppa picks the slot that holds the entry's bytes: 0 for
                                    // the stage 1 reply, 1 for stage 2 and 2 for stage 3. A group
                                    // with no case here keeps Offset 0.
                                    switch (this.arcStructure[0][o].iGruppa)
                                    {
                                        case 0:
                                            {
                                                vspSpan.Offset = 0;
                                                break;
                                            }
                                        case 1:
                                            {
                                                vspSpan.Offset = 200;
                                                break;
                                            }
                                        case 2:
                                            {
                                                vspSpan.Offset = 400;
                                                // Index 2 of the stage 3 slot holds reply byte 1.
                                                // When it is below 72, the slot start moves back by
                                                // the entry's iPipe. For example, TG_Тр3 (group 2,
                                                // offset 58, pipe 2) is then read from buffer bytes
                                                // 459 and 460 instead of 461 and 462.
                                                if (vspSpan[2] < 72)
                                                {
                                                    vspSpan.Offset = vspSpan.Offset - this.arcStructure[0][o].iPipe;
                                                }
                                                break;
                                            }
                                    }
                                    string field = (decodeValue ? this.GetValueFromAnswer(vspSpan, 0, o) : "\t\f");
                                    myTask.m_Answer = string.Concat(myTask.m_Answer, field);
                                }
                                // All fields are appended at this point, so no further request is
                                // signalled.
                                myTask.bClear = false;
                                return 0;
                            }
                        }
                    }
                default:
                    {
                        break;
                    }
            }
            // Shared reader for formats 4, 5 and 10: a 4-byte float at byte 2 + m_ReadCode,
            // most-significant byte first. It is reversed for BitConverter and printed with up to
            // seven significant digits in the invariant culture. Unlike type 0 in
            // GetValueFromAnswer, no IsGood check is made here.
            if (bReadFloat)
            {
                offset = 2;
                offset = offset + myTask.m_ReadCode;
                for (int p = 0; p < 4; p++)
                {
                    bytes[p] = Sp3DriverHelper.GetAt<byte>(Answer, offset + p);
                }
                b = bytes[3];
                bytes[3] = bytes[0];
                bytes[0] = b;
                b = bytes[2];
                bytes[2] = bytes[1];
                bytes[1] = b;
                float floatValue = BitConverter.ToSingle(bytes, 0);
                myTask.m_Answer = string.Concat(new string[] { "\t", floatValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
            }
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Writes the record's timestamp and the DopUkazatel marker into m_Answer and reports
        /// whether the reply carries data. With m_ParPar 1500 the time is minute 59, second 59 of
        /// taskTime's hour; otherwise it is 23:59:59 of taskTime's day. ver1 receives the reply's
        /// first byte here. With bit 7 set, as in 0x84, a no-data field is appended and false is
        /// returned, while 0x04 returns true.
        /// </summary>
        private bool GetAnswerData(ClientTask myTask, int ver1)
        {
            if (myTask.m_ParPar == 1500)
            {
                object[] parts = new object[] { Sp3DriverHelper.FormatDateTime(new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, myTask.taskTime.Hour, 59, 59), true, 1), "\tDopUkazatel", "\f" };
                myTask.m_Answer = string.Concat(parts);
            }
            else
            {
                object[] parts = new object[] { Sp3DriverHelper.FormatDateTime(new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 23, 59, 59), true, 1), "\tDopUkazatel", "\f" };
                myTask.m_Answer = string.Concat(parts);
            }
            if ((ver1 & 128) == 128)
            {
                object[] parts = new object[] { myTask.m_Answer, "\t", "Нет данных", "\f" };
                myTask.m_Answer = string.Concat(parts);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Layout of the archive record: one inner table of 66 entries. For each of three pipes it
        /// holds nine type 0 floats from the stage 1 reply, two type 8 doubles from the stage 2
        /// reply, and eleven type 4 values, decoded as 16-bit integers, from the stage 3 reply. The
        /// floats of pipe 1 start at offset 12, and each pipe's block is 36 bytes further on, so
        /// t_Тр2 is at 48 and t_Тр3 at 84. FillStruct and UnpackAnswer walk the entries in this
        /// order.
        /// </summary>
        private Sp3Driver_Vkg2.ARCSTRUCT[][] arcStructure = new Sp3Driver_Vkg2.ARCSTRUCT[][] {
            new Sp3Driver_Vkg2.ARCSTRUCT[] { new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр1", 0, 12, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр1", 0, 16, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр1", 0, 20, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр1", 0, 24, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр1", 0, 28, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр1", 0, 32, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр1", 0, 36, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр1", 0, 40, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр1", 0, 44, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр1", 1, 28, 8, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр1", 1, 36, 8, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр1", 2, 0, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр1", 2, 2, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр1", 2, 4, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр1", 2, 6, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр1", 2, 8, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр1", 2, 10, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр1", 2, 12, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр1", 2, 14, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр1", 2, 16, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр1", 2, 18, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр1", 2, 20, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр2", 0, 48, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр2", 0, 52, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр2", 0, 56, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр2", 0, 60, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр2", 0, 64, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр2", 0, 68, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр2", 0, 72, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр2", 0, 76, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр2", 0, 80, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр2", 1, 72, 8, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр2", 1, 80, 8, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр2", 2, 24, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр2", 2, 26, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр2", 2, 28, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр2", 2, 30, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр2", 2, 32, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр2", 2, 34, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр2", 2, 36, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр2", 2, 38, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр2", 2, 40, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр2", 2, 42, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр2", 2, 44, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр3", 0, 84, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр3", 0, 88, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр3", 0, 92, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр3", 0, 96, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр3", 0, 100, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр3", 0, 104, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр3", 0, 108, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр3", 0, 112, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр3", 0, 116, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр3", 1, 116, 8, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр3", 1, 124, 8, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр3", 2, 46, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр3", 2, 48, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр3", 2, 50, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр3", 2, 52, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр3", 2, 54, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр3", 2, 56, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр3", 2, 58, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр3", 2, 60, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр3", 2, 62, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр3", 2, 64, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр3", 2, 66, 4, 2) } };

        /// <summary>
        /// One column of the archive record: its display name, the slot group it is read from, its
        /// byte offset counted from reply byte 2, its decoding type for GetValueFromAnswer and its
        /// pipe index.
        /// </summary>
        private struct ARCSTRUCT
        {
            internal string ParamName;

            /// <summary>
            /// Selects the staging slot: 0 starts at buffer offset 0, 1 at 200 and 2 at 400.
            /// </summary>
            internal int iGruppa;

            /// <summary>
            /// The field's first byte in the staging buffer is at the slot start plus 3 plus this
            /// offset.
            /// </summary>
            internal int iOffset;

            /// <summary>
            /// Decoding code: 0 float, 1 unsigned 32-bit, 2 byte, 3 signed 16-bit, 5 empty, 6
            /// zero-terminated string, 8 double. Any other value is read as signed 16-bit.
            /// </summary>
            internal int iType;

            /// <summary>
            /// Zero-based pipe number. For group 2 entries it also moves the slot start back by
            /// this many bytes when the stage 3 reply's byte 1 is below 72.
            /// </summary>
            internal int iPipe;

            internal ARCSTRUCT(string ParamName, int iGruppa, int iOffset, int iType, int iPipe)
            {
                this.ParamName = ParamName;
                this.iGruppa = iGruppa;
                this.iOffset = iOffset;
                this.iType = iType;
                this.iPipe = iPipe;
            }
        }
    }
}
