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
        /// Checks that the first reply byte is the function code expected for this format and
        /// direction. It returns 0 on a match. It returns 51 when the reply is shorter than 2 bytes
        /// and 2 for an unknown format. It returns 52 when the byte matches neither the code nor
        /// the code with bit 7 set. A code with bit 7 set returns 53 when the second byte is 3,
        /// otherwise 50.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
            byte num;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                    {
                        // iFlag selects the expected code: 0 expects 3 and anything else expects
                        // 16.
                        num = (iFlag == 0 ? (byte)3 : (byte)16);
                        break;
                    }
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    {
                        num = 4;
                        break;
                    }
                case 5:
                case 7:
                case 9:
                case 11:
                    {
                        num = (iFlag == 0 ? (byte)3 : (byte)6);
                        break;
                    }
                case 13:
                    {
                        num = 17;
                        break;
                    }
                case 15:
                case 16:
                    {
                        // When length and start are both zero the expected code is 17, otherwise
                        // 65. This is the same condition under which format 15 sends only a header
                        // request.
                        num = ((m_mLen == 0 && m_mStart == 0) ? (byte)17 : (byte)65);
                        break;
                    }
                case 17:
                    {
                        num = (iFlag == 0 ? (byte)3 : (byte)16);
                        break;
                    }
                default:
                    {
                        return 2;
                    }
            }
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == num) return 0;
            // An error reply echoes the expected code with bit 7 set, for example 3 becomes 131.
            // Any other first byte is treated as malformed.
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) != (num | 128)) return 52;
            num = Sp3DriverHelper.GetAt<byte>(Answer, 1);
            if (num == 3) return 53;
            return 50;
        }

        /// <summary>
        /// Returns half of iLen rounded up, for example 7 gives 4 and 8 gives 4.
        /// </summary>
        private int GetFirstCount(int iLen)
        {
            int num;
            if ((iLen & 1) != 1)
            {
                num = iLen >> 1;
            }
            else
            {
                num = (iLen >> 1) + 1;
            }
            return num;
        }

        /// <summary>
        /// Builds the column header line from the archive parameter names, one tab-prefixed,
        /// form-feed-terminated field per name. It always uses table 0, whatever the format.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            int num = 0;
            if (myTask.m_Format == 15) num = 0;
            myTask.m_Answer = "";
            // The loop stops at the first empty name as well as at the end of the table.
            for (int i = 0; i < this.arcStructure[num].Length && this.arcStructure[num][i].ParamName != ""; i++)
            {
                myTask.m_Answer = string.Concat(myTask.m_Answer, "\t", this.arcStructure[num][i].ParamName, "\f");
            }
        }

        /// <summary>
        /// Decodes one archive field from the staged buffer. Each slot starts with a marker byte,
        /// followed by the reply bytes, so reply byte n sits at slot position n + 1. The extra 3
        /// skips the marker and the two leading reply bytes, so iOffset is relative to the data
        /// after them.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            byte num;
            string str;
            float single;
            byte[] numArray = new byte[8];
            switch (this.arcStructure[Index][k].iType)
            {
                case 0:
                    {
                        // The device sends multi-byte values most significant byte first. They are
                        // reversed here because BitConverter reads in machine order, which is
                        // little-endian on the usual platforms. For example, bytes 41 20 00 00
                        // become 10.0f.
                        for (int i = 0; i < 4; i++)
                        {
                            numArray[i] = pByte[3 + i + this.arcStructure[Index][k].iOffset];
                        }
                        num = numArray[3];
                        numArray[3] = numArray[0];
                        numArray[0] = num;
                        num = numArray[2];
                        numArray[2] = numArray[1];
                        numArray[1] = num;
                        single = BitConverter.ToSingle(numArray, 0);
                        // Values that are not finite and usable are written as an empty field so
                        // the column count is kept. For entries in group 3, values outside -150 to
                        // 150 are also left empty.
                        if (!VspCommonHelper.IsGood(single) || (this.arcStructure[Index][k].iGruppa == 3 && (-150f > single || single > 150f)))
                        {
                            str = "\t\f";
                            break;
                        }
                        else
                        {
                            str = string.Concat("\t", single.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\f");
                            break;
                        }
                    }
                case 1:
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            numArray[j] = pByte[3 + j + this.arcStructure[Index][k].iOffset];
                        }
                        num = numArray[3];
                        numArray[3] = numArray[0];
                        numArray[0] = num;
                        num = numArray[2];
                        numArray[2] = numArray[1];
                        numArray[1] = num;
                        str = string.Format("\t{0}\f", BitConverter.ToUInt32(numArray, 0));
                        break;
                    }
                case 2:
                    {
                        str = string.Format("\t{0}\f", pByte[3 + this.arcStructure[Index][k].iOffset]);
                        break;
                    }
                case 3:
                    {
                        for (int l = 0; l < 2; l++)
                        {
                            numArray[l] = pByte[3 + l + this.arcStructure[Index][k].iOffset];
                        }
                        num = numArray[1];
                        numArray[1] = numArray[0];
                        numArray[0] = num;
                        str = string.Format("\t{0}\f", BitConverter.ToInt16(numArray, 0));
                        break;
                    }
                // Type 5 never reads the buffer and always yields an empty field.
                case 5:
                    {
                        str = "\t\f";
                        break;
                    }
                // Type 6 is a zero-terminated single-byte text field of at most 251 characters.
                // Bytes are mapped through the Windows code page helper.
                case 6:
                    {
                        str = "\t";
                        int num1 = 0;
                        do
                        {
                            num = pByte[3 + num1 + this.arcStructure[Index][k].iOffset];
                            if (num == 0) break;
                            string str1 = str;
                            char charWin = StringHelper.ToCharWin(num);
                            str = string.Concat(str1, charWin.ToString());
                            num1++;
                        }
                        while (num1 <= 250);
                        str = string.Concat(str, "\f");
                        break;
                    }
                case 8:
                    {
                        for (int m = 0; m < 8; m++)
                        {
                            numArray[m] = pByte[3 + m + this.arcStructure[Index][k].iOffset];
                        }
                        num = numArray[7];
                        numArray[7] = numArray[0];
                        numArray[0] = num;
                        num = numArray[6];
                        numArray[6] = numArray[1];
                        numArray[1] = num;
                        num = numArray[5];
                        numArray[5] = numArray[2];
                        numArray[2] = num;
                        num = numArray[4];
                        numArray[4] = numArray[3];
                        numArray[3] = num;
                        str = string.Concat("\t", Sp3DriverHelper.Format(BitConverter.ToDouble(numArray, 0)), "\f");
                        break;
                    }
                // Any type not listed above, including type 4 used by the table, is read as a
                // big-endian signed 16-bit value. For example, bytes 00 05 give 5.
                default:
                    {
                        for (int n = 0; n < 2; n++)
                        {
                            numArray[n] = pByte[3 + n + this.arcStructure[Index][k].iOffset];
                        }
                        num = numArray[1];
                        numArray[1] = numArray[0];
                        numArray[0] = num;
                        str = string.Format("\t{0}\f", BitConverter.ToInt16(numArray, 0));
                        break;
                    }
            }
            return str;
        }

        /// <summary>
        /// Writing to the device is not supported. This always returns code 38 and leaves Request
        /// empty.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            return 38;
        }

        /// <summary>
        /// Each request is a function byte followed by four bytes. By the pattern of the cases
        /// these look like a start address and a count, but the code never names them. Format 15
        /// may add more bytes for its staged archive read.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int num;
            int num1 = myTask.m_Format;
            switch (num1)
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
                        // The channel is encoded as m_ParCh times 9. The byte cast means channels
                        // above 28 wrap around, since 29 * 9 = 261.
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
                case 15:
                    {
                        // An archive length of -1 is rejected with code 39 before anything is
                        // added to Request.
                        if (myTask.m_mLen == -1) return 39;
                        // With zero start and length the archive read only fetches the header. It
                        // sends the same request as the version read in format 0.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(3);
                            Request.Add(14);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(1);
                            break;
                        }
                        // The archive is read in stages. Stage 0 selects the record by time,
                        // stages 1 and 2 read two 54-byte blocks, and stage 3 reads 30 more.
                        // UnpackAnswer advances iStage after each reply.
                        switch (myTask.iStage)
                        {
                            case 0:
                                {
                                    Request.Add(16);
                                    Request.Add(11);
                                    Request.Add(0);
                                    Request.Add(0);
                                    Request.Add(4);
                                    Request.Add(8);
                                    // The year is sent big-endian in two bytes. Month and day each
                                    // follow a zero high byte.
                                    num = Sp3DriverHelper.GetYear(myTask.taskTime);
                                    Request.Add((byte)((num >> 8 & 255)));
                                    Request.Add((byte)(num & 255));
                                    Request.Add(0);
                                    Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                    Request.Add(0);
                                    Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                    Request.Add(0);
                                    // m_ParPar 1500 marks an hourly archive, whose last byte is
                                    // the hour. Otherwise the node's m_iUnits1 value is sent in
                                    // that position.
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
                            case 1:
                            case 2:
                                {
                                    Request.Add(4);
                                    // Stage 2 uses 129, and stage 1 uses 65 for the hourly archive
                                    // or 1 for other archives.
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
        /// Parses a reply into m_Answer as tab-separated values ending in a form feed, with the
        /// unit name appended for single-value formats. It returns 6 when the reply is shorter than
        /// the layout needs and 0 otherwise, except where noted. bClear is true only while a staged
        /// archive read still needs another request.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            int num1;
            int num2;
            int num3;
            int num4;
            int num5;
            int num6;
            int num7;
            byte num8;
            int num9;
            int num10;
            int num11;
            int num12;
            int num13 = 0;
            bool bReadFloat = false;
            byte[] numArray = new byte[10];
            myTask.bClear = false;
            byte num14;
            DOPSTRUCT dopstruct = myTask.pAddStruct;
            // Lookup texts for configuration codes. The device code is used as an index into these
            // arrays through GetAt.
            string[] strArrays = new string[] { "СУ1л", "СУ1к", "СУ2л", "СУ2к", "СУ1лп", "СУ1кп", "СУ3л", "СУ3к", "Пропорц. I", "F", "Ирвис", "не изм." };
            string[] strArrays1 = new string[] { "50П", "Pt50", "100П", "Pt100", "50М", "Cu50", "100М", "Cu100", "500П", "Pt500", "не изм." };
            string[] strArrays2 = new string[] { "не измеряется", "измер. абсолютное", "измер. избыточное", "договорное" };
            string[] strArrays4 = new string[] { "P1", "P2", "P3", "P4", "P5", "P6", "P7", "не использ." };
            num13 = Sp3DriverHelper.GetSize(Answer);
            int num15 = myTask.m_Format;
            switch (num15)
            {
                case 0:
                    {
                        if (num13 < 4)
                        {
                            return 6;
                        }
                        // The version byte holds major and minor in its nibbles, so 0x23 gives
                        // "2.3". A byte with a zero high nibble is printed as the whole value with
                        // ".0", so 0x05 gives "5.0".
                        num14 = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        if ((num14 & 240) != 0)
                        {
                            myTask.m_Answer = string.Format("\t{0}.{1}\t{2}\f", (num14 & 240) >> 4, num14 & 15, Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID));
                        }
                        else
                        {
                            myTask.m_Answer = string.Format("\t{0}.0\t{1}\f", num14, Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID));
                        }
                        myTask.bClear = false;
                        break;
                    }
                case 1:
                    {
                        if (num13 < 16)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        // The identifier text starts at reply byte 2 and is at most 13 characters
                        // long. It ends at the first control character.
                        for (int i = 0; i < 13; i++)
                        {
                            num14 = Sp3DriverHelper.GetAt<byte>(Answer, 2 + i);
                            if (num14 < 32)
                            {
                                break;
                            }
                            myTask.m_Answer = string.Concat(myTask.m_Answer, ((char)num14).ToString());
                        }
                        object[] m_Answer = new object[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" };
                        myTask.m_Answer = string.Concat(m_Answer);
                        break;
                    }
                case 2:
                    {
                        if (num13 < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        num3 = 2;
                        // There are three pipelines with a 6-byte block each, starting at reply
                        // byte 2. Within a block, byte 0 is the differential pressure code, byte 1
                        // the flow meter type, byte 2 the pressure mode and byte 3 the temperature
                        // sensor.
                        for (int j = 0; j < 3; j++)
                        {
                            object[] objArray = new object[] { myTask.m_Answer, "G", j + 1, "=", Sp3DriverHelper.GetAt<string>(strArrays, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 1)), "," };
                            myTask.m_Answer = string.Concat(objArray);
                            object[] objArray1 = new object[] { myTask.m_Answer, "P", j + 1, "=", Sp3DriverHelper.GetAt<string>(strArrays2, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 2)), "," };
                            myTask.m_Answer = string.Concat(objArray1);
                            object[] m_Answer1 = new object[] { myTask.m_Answer, "t", j + 1, "=", Sp3DriverHelper.GetAt<string>(strArrays1, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6 + 3)), "," };
                            myTask.m_Answer = string.Concat(m_Answer1);
                            object[] objArray2 = new object[] { myTask.m_Answer, "dP", j + 1, "=", Sp3DriverHelper.GetAt<string>(strArrays4, Sp3DriverHelper.GetAt<byte>(Answer, num3 + j * 6)), " " };
                            myTask.m_Answer = string.Concat(objArray2);
                        }
                        object[] m_Answer2 = new object[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" };
                        myTask.m_Answer = string.Concat(m_Answer2);
                        break;
                    }
                case 3:
                    {
                        if (num13 < 12)
                        {
                            return 6;
                        }
                        // The year is two big-endian bytes. Month, day, hour and minute sit on the
                        // odd bytes after it, with seconds set to 0.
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
                        if (num13 < 50)
                        {
                            return 6;
                        }
                        bReadFloat = true;
                        break;
                    }
                case 5:
                    {
                        if (num13 < 26)
                        {
                            return 6;
                        }
                        bReadFloat = true;
                        break;
                    }
                case 6:
                    {
                        if (num13 < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
                        myTask.m_Answer = string.Concat(myTask.m_Answer, string.Format("{0}", Sp3DriverHelper.GetAt<byte>(Answer, 33)));
                        myTask.m_Answer = string.Concat(new string[] { myTask.m_Answer, "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 7:
                    {
                        if (num13 < 34)
                        {
                            return 6;
                        }
                        myTask.m_Answer = "\t";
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
                        if (num13 < 41)
                        {
                            return 6;
                        }
                        // Each channel record is 10 bytes starting at byte 2, so channel 2 starts
                        // at byte 12. Channel 0 is read from byte 32 instead.
                        num9 = (myTask.m_ParCh - 1) * 10 + 2;
                        if (myTask.m_ParCh == 0)
                        {
                            num9 = 32;
                        }
                        num1 = Sp3DriverHelper.GetAt<byte>(Answer, num9) * 256 + Sp3DriverHelper.GetAt<byte>(Answer, num9 + 1);
                        num2 = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 3);
                        num10 = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 5);
                        num11 = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 7);
                        num12 = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 9);
                        // DateTime throws on an impossible date, such as month 0 from an empty
                        // record. That case is reported as 501 instead of propagating.
                        try
                        {
                            myTask.m_Answer = string.Concat(new string[] { "\t", Sp3DriverHelper.FormatDateTime(new DateTime(num1, num2, num10, num11, num12, 0), false, 0), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        }
                        catch
                        {
                            return 501;
                        }
                        break;
                    }
                case 9:
                    {
                        if (num13 < 58)
                        {
                            return 6;
                        }
                        num9 = 2;
                        // m_ReadCode is the byte offset of the wanted value within the data after
                        // the two leading reply bytes.
                        num9 = num9 + myTask.m_ReadCode;
                        for (int l = 0; l < 8; l++)
                        {
                            // The big-endian 8-byte double is reversed byte by byte into machine
                            // order.
                            numArray[l] = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 7 - l);
                        }
                        double single = BitConverter.ToDouble(numArray, 0);
                        myTask.m_Answer = string.Concat(new string[] { "\t", single.ToString("G14", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 10:
                    {
                        if (num13 < 34)
                        {
                            return 6;
                        }
                        bReadFloat = true;
                        break;
                    }
                case 11:
                    {
                        if (num13 < 34)
                        {
                            return 6;
                        }
                        num9 = 2;
                        num9 = num9 + myTask.m_ReadCode;
                        // A big-endian signed 16-bit value at the requested offset.
                        numArray[0] = Sp3DriverHelper.GetAt<byte>(Answer, num9 + 1);
                        numArray[1] = Sp3DriverHelper.GetAt<byte>(Answer, num9);
                        short num16 = BitConverter.ToInt16(numArray, 0);
                        myTask.m_Answer = string.Concat(new string[] { "\t", num16.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
                        break;
                    }
                case 15:
                    {
                        // Header-only pass: the answer is just the parameter-name line from
                        // FillStruct.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            if (num13 < 4)
                            {
                                return 6;
                            }
                            num14 = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            this.FillStruct(myTask);
                            myTask.bClear = false;
                            break;
                        }
                        else
                        {
                            this.ParseVersion(myTask);
                            // The staging buffer is kept in pAddStruct across calls, so the stages
                            // of one record share it. It is split into slots at 0, 200 and 400, of
                            // sizes 200, 200 and 100. num21 is the capacity of the current slot.
                            int num21 = 500;
                            if (dopstruct.pVerificationBuffer == null)
                            {
                                dopstruct.pVerificationBuffer = new byte[500];
                            }
                            VspSpan<byte> vspSpan = new VspSpan<byte>(dopstruct.pVerificationBuffer);
                            switch (myTask.iStage)
                            {
                                case 0:
                                case 1:
                                    {
                                        // The first reply byte decides whether the device has the
                                        // record. GetAnswerData also writes the record's timestamp
                                        // column into m_Answer.
                                        num8 = Sp3DriverHelper.GetAt<byte>(Answer, 0);
                                        if (!this.GetAnswerData(myTask, num8))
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
                                            num21 = 200;
                                            break;
                                        }
                                    }
                                case 2:
                                    {
                                        vspSpan.Offset = 200;
                                        num21 = 200;
                                        break;
                                    }
                                case 3:
                                    {
                                        vspSpan.Offset = 400;
                                        num21 = 100;
                                        break;
                                    }
                                default:
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                            }
                            // Longer replies are cut to the slot size so one stage cannot
                            // overwrite the next slot.
                            if (num13 > num21)
                            {
                                num13 = num21;
                            }
                            if (num13 > 0)
                            {
                                // Slot byte 0 is set to 1 and the reply is copied shifted by one.
                                // This is why GetValueFromAnswer adds 3 to each offset.
                                vspSpan[0] = 1;
                                for (int n = 0; n < num13; n++)
                                {
                                    vspSpan[n + 1] = Sp3DriverHelper.GetAt<byte>(Answer, n);
                                }
                                vspSpan[num13 - 2] = 0;
                                vspSpan[num13 - 1] = 0;
                            }
                            if (myTask.iStage < 3)
                            {
                                myTask.bClear = true;
                                myTask.iStage++;
                                return 0;
                            }
                            else
                            {
                                // After stage 3 all slots are filled, and every table entry is
                                // decoded from the slot of its group. Values are appended after
                                // the timestamp column written at stage 0.
                                for (int o = 0; o < this.arcStructure[0].Length && this.arcStructure[0][o].ParamName != ""; o++)
                                {
                                    vspSpan = new VspSpan<byte>(dopstruct.pVerificationBuffer);
                                    bool num22 = true;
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
                                                // Slot byte 2 holds reply byte 1. When it is below
                                                // 72, the group 2 offsets for a pipeline are moved
                                                // back by its pipe index, 0 to 2.
                                                if (vspSpan[2] < 72)
                                                {
                                                    vspSpan.Offset = vspSpan.Offset - this.arcStructure[0][o].iPipe;
                                                }
                                                break;
                                            }
                                    }
                                    string str = (num22 ? this.GetValueFromAnswer(vspSpan, 0, o) : "\t\f");
                                    myTask.m_Answer = string.Concat(myTask.m_Answer, str);
                                }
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
            // A single big-endian float at the requested offset, shared by formats 4, 5 and 10.
            if (bReadFloat)
            {
                num9 = 2;
                num9 = num9 + myTask.m_ReadCode;
                for (int p = 0; p < 4; p++)
                {
                    numArray[p] = Sp3DriverHelper.GetAt<byte>(Answer, num9 + p);
                }
                num14 = numArray[3];
                numArray[3] = numArray[0];
                numArray[0] = num14;
                num14 = numArray[2];
                numArray[2] = numArray[1];
                numArray[1] = num14;
                float single2 = BitConverter.ToSingle(numArray, 0);
                myTask.m_Answer = string.Concat(new string[] { "\t", single2.ToString("G7", System.Globalization.CultureInfo.InvariantCulture), "\t", Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID), "\f" });
            }
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Writes the record's timestamp as the first column and reports whether the device
        /// returned data. Hourly records are stamped at HH:59:59 of the task hour, and other
        /// records at 23:59:59 of the task day.
        /// </summary>
        private bool GetAnswerData(ClientTask myTask, int ver1)
        {
            if (myTask.m_ParPar == 1500)
            {
                object[] objArray = new object[] { Sp3DriverHelper.FormatDateTime(new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, myTask.taskTime.Hour, 59, 59), true, 1), "\tDopUkazatel", "\f" };
                myTask.m_Answer = string.Concat(objArray);
            }
            else
            {
                object[] m_Answer = new object[] { Sp3DriverHelper.FormatDateTime(new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 23, 59, 59), true, 1), "\tDopUkazatel", "\f" };
                myTask.m_Answer = string.Concat(m_Answer);
            }
            // Bit 7 of the first reply byte marks an error reply. The row then gets a "Нет данных"
            // column and the staged read stops.
            if ((ver1 & 128) == 128)
            {
                object[] objArray1 = new object[] { myTask.m_Answer, "\t", "Нет данных", "\f" };
                myTask.m_Answer = string.Concat(objArray1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parameter layout for three pipelines. Each entry gives the name, group, offset, type and
        /// pipe. The group selects the buffer slot (0 at 0, 1 at 200, 2 at 400). The offset is
        /// relative to the data after the slot's marker and the two leading reply bytes. Type 0 is
        /// a float, 8 a double and 4 a 16-bit integer. Order here is the column order of the
        /// output, and an empty name ends the list.
        /// </summary>
        private Sp3Driver_Vkg2.ARCSTRUCT[][] arcStructure = new Sp3Driver_Vkg2.ARCSTRUCT[][] {
            new Sp3Driver_Vkg2.ARCSTRUCT[] { new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр1", 0, 12, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр1", 0, 16, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр1", 0, 20, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр1", 0, 24, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр1", 0, 28, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр1", 0, 32, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр1", 0, 36, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр1", 0, 40, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр1", 0, 44, 0, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр1", 1, 28, 8, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр1", 1, 36, 8, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр1", 2, 0, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр1", 2, 2, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр1", 2, 4, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр1", 2, 6, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр1", 2, 8, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр1", 2, 10, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр1", 2, 12, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр1", 2, 14, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр1", 2, 16, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр1", 2, 18, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр1", 2, 20, 4, 0), new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр2", 0, 48, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр2", 0, 52, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр2", 0, 56, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр2", 0, 60, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр2", 0, 64, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр2", 0, 68, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр2", 0, 72, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр2", 0, 76, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр2", 0, 80, 0, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр2", 1, 72, 8, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр2", 1, 80, 8, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр2", 2, 24, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр2", 2, 26, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр2", 2, 28, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр2", 2, 30, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр2", 2, 32, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр2", 2, 34, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр2", 2, 36, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр2", 2, 38, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр2", 2, 40, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр2", 2, 42, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр2", 2, 44, 4, 1), new Sp3Driver_Vkg2.ARCSTRUCT("t_Тр3", 0, 84, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("P_Тр3", 0, 88, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Pб_Тр3", 0, 92, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("dP_Тр3", 0, 96, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_Тр3", 0, 100, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_Тр3", 0, 104, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("RO_Тр3", 0, 108, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("CO2_Тр3", 0, 112, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("N2_Тр3", 0, 116, 0, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vс_итог_Тр3", 1, 116, 8, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Vр_итог_Тр3", 1, 124, 8, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmax_Тр3", 2, 46, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Ttmin_Тр3", 2, 48, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TPmax_Тр3", 2, 50, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TPmin_Тр3", 2, 52, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGmax_Тр3", 2, 54, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGmin_Тр3", 2, 56, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TG_Тр3", 2, 58, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TGsost_Тр3", 2, 60, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("Tbalanced_Тр3", 2, 62, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TNoCnt_Тр3", 2, 64, 4, 2), new Sp3Driver_Vkg2.ARCSTRUCT("TNoPower_Тр3", 2, 66, 4, 2) } };

        /// <summary>
        /// One archive column: header name, buffer group, byte offset, value type and pipeline
        /// index.
        /// </summary>
        private struct ARCSTRUCT
        {
            internal string ParamName;

            internal int iGruppa;

            internal int iOffset;

            internal int iType;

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
