/*
 * Builds 14-byte read requests for a device and turns its checksummed replies into answer strings
 * on the task, with each field written as a tab, the text, then a form feed. FillRequestRead picks
 * a command letter from myTask.m_Format, fills the argument bytes and puts a byte-sum checksum at
 * index 13. UnpackAnswer checks the same kind of checksum on the reply, then checks that the reply
 * echoes the command letter with its high bit set, and decodes the value for that format. For
 * formats 15 and 16, UnpackAnswer either lists the column names from EskoParam or decodes one
 * archive record using the offsets and formats in that table. A return of 0 means success and 2
 * means a rejected frame or an unknown format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3 {
    class Sp3Driver_Esco_t : Sp3Driver {
        /// <summary>
        /// Adds the first iNum bytes with byte wraparound, so the result is the sum modulo 256: for
        /// example, 0xF0 + 0x20 gives 0x10.
        /// </summary>
        private byte CSSum(byte[] buffer, int iNum) {
            byte ttt = 0;
            for (int i = 0; i < iNum; i++)
                ttt += buffer[i];
            return ttt;
        }

        /// <summary>
        /// Packs 0..99 into two BCD nibbles: 23 becomes 2*16+3 = 0x23; inputs above 99 do not fit
        /// the high nibble.
        /// </summary>
        private byte ConvIntToBCDEC(int i) {
            return (byte)((i / 10) * 16 + i % 10);
        }

        /// <summary>
        /// Reverses BCD by printing the byte in hex and parsing that as decimal: 0x23 gives "23",
        /// which gives 23; a nibble above 9, as in 0x1A, makes int.Parse throw FormatException.
        /// </summary>
        private int ConvBCDECtoInt(int ttt) {
            return int.Parse(ttt.ToString("X"));
        }

        /// <summary>
        /// Decodes a 3-byte float: the first byte holds the sign in bit 0x80 and a 7-bit exponent
        /// biased by 0x40, and the next two bytes are a big-endian mantissa read as a fraction of
        /// 65536.
        /// </summary>
        private float ConvFP(byte[] pByte, int offset) {
            Byte STP, SEP1, SEP2;
            STP = pByte[offset];
            SEP1 = pByte[offset + 1];
            SEP2 = pByte[offset + 2];
            // Example: 0x41 0x80 0x00 gives exponent 1 and mantissa 0x8000/65536 = 0.5, so the
            // value is 0.5 * 2 = 1.0.
            float exponent = (STP & 0x7f) - 0x40;
            Int32 mant = SEP1;
            mant <<= 8;
            mant += SEP2;
            bool sign;
            if ((STP & 0x80) > 0)
                sign = true;
            else
                sign = false;
            double Matn, Matrix;
            Matn = mant;
            Matn /= 65536.0;
            Matrix = Math.Pow(2, exponent);
            Matn *= Matrix;
            if (sign)
                Matn = -Matn;
            return (float)Matn;
        }
        /// <summary>
        /// Writes each byte as two hex digits, so BCD bytes 0x12 0x34 yield "1234"; iNumDig counts
        /// bytes, and the string has twice that many characters.
        /// </summary>
        private string GetBCD(byte[] buffer, int offset, int iNumDig) {
            string s = "";
            for (int i = 0; i < iNumDig; i++)
                s += buffer[offset + i].ToString("X2");
            return s;
        }

        /// <summary>
        /// Text that fails to parse counts as 0; for example "00000012345678" divided by 1e6 gives
        /// "12.345678", and the invariant culture always uses a dot.
        /// </summary>
        private string GetDivDouble14digit(string strTemp, double dblDiv) {
            double d1;
            if (!strTemp.Scanf<double>(out d1))
                d1 = 0.0;
            d1 /= dblDiv;
            return d1.ToString("G14", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Same as the 14-digit version but rounds to 8 significant digits, for the 4-byte BCD
        /// fields.
        /// </summary>
        private string GetDivDouble8digit(string strTemp, double dblDiv) {
            double d1;
            if (!strTemp.Scanf<double>(out d1))
                d1 = 0.0;
            d1 /= dblDiv;
            return d1.ToString("G8", CultureInfo.InvariantCulture);
        }

        #region UnpackAnswer
        /// <summary>
        /// Copies the reply, checks its checksum, decodes by m_Format and writes the result to
        /// myTask.m_Answer; Units, parameters, myUzel and iFlagReadWrite are not read here.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite) {
            int FLen, count, zrt, iGodi, yIdx, i;
            uint xx;
            string s;
            DateTime AnswerTime;
            byte[] recbuf = new byte[150];
            byte cs;
            bool bRes;
            string DopUkazatel = "";
            myTask.bClear = false;

            FLen = Answer.GetSize();
            // Longer replies are cut to the 150-byte buffer, so a frame over 150 bytes ends up
            // checked against its 150th byte.
            if (FLen > 150)
                FLen = 150;
            count = 0;
            for (; count < FLen; count++)
                recbuf[count] = Answer.GetAt(count);
            // The last byte must equal the byte sum of all the bytes before it, the same rule
            // FillRequestRead uses when it builds a request.
            cs = 0;
            count = 0;
            for (count = 0; count < FLen - 1; count++) {
                cs += recbuf[count];
            }
            if (recbuf[FLen - 1] != cs)
                return 2;

            // Formats 1 to 6 need a 14-byte frame whose byte 2 is the request letter plus 128, and
            // their value starts at byte 5 or 6.
            switch (myTask.m_Format) {
                case 1:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'G' + 128)
                        return 2;
                    DopUkazatel = ConvFP(recbuf, 5).Format();
                    break;
                case 2:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'M' + 128)
                        return 2;
                    DopUkazatel = recbuf[5].ToString();
                    break;
                case 3:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'P' + 128)
                        return 2;
                    // Seven BCD bytes from index 6 give a 14-digit string; m_AlgorithmCode can
                    // scale it further down.
                    DopUkazatel = GetBCD(recbuf, 6, 7);
                    break;
                case 4:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'R' + 128)
                        return 2;
                    DopUkazatel = "";
                    // With read code 0, the reply holds text of up to 8 DOS-code characters that
                    // ends at the first zero byte; any other code returns byte 5 as a number.
                    if (myTask.m_ReadCode == 0) {
                        count = 0;
                        for (; count < 8; count++) {
                            if (recbuf[count + 5] == 0)
                                break;
                            DopUkazatel += StringHelper.ToCharDos(recbuf[count + 5]).ToString();
                        }
                    } else
                        DopUkazatel = recbuf[5].ToString();
                    break;
                case 5:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'T' + 128)
                        return 2;
                    DopUkazatel = "";
                    // BCD bytes are printed in the order 9, 10, then 11 plus 2000, then the time
                    // from bytes 7, 6 and 5; for example, 0x15 0x03 0x24 gives "15.03.2024".
                    DopUkazatel += ConvBCDECtoInt(recbuf[9]).ToString("D2") + ".";
                    DopUkazatel += ConvBCDECtoInt(recbuf[10]).ToString("D2") + ".";
                    DopUkazatel += (ConvBCDECtoInt(recbuf[11]) + 2000).ToString("D4") + " ";
                    DopUkazatel += ConvBCDECtoInt(recbuf[7]).ToString("D2") + ":";
                    DopUkazatel += ConvBCDECtoInt(recbuf[6]).ToString("D2") + ":";
                    DopUkazatel += ConvBCDECtoInt(recbuf[5]).ToString("D2");
                    break;
                case 6:
                    if (FLen != 14)
                        return 2;
                    if (recbuf[2] != (byte)'P' + 128)
                        return 2;
                    DopUkazatel = "";
                    // This reply carries the date in bytes 8, 7 and 6 and the time in bytes 9 and
                    // 10, while the seconds are fixed at "00".
                    DopUkazatel += ConvBCDECtoInt(recbuf[8]).ToString("D2") + ".";
                    DopUkazatel += ConvBCDECtoInt(recbuf[7]).ToString("D2") + ".";
                    DopUkazatel += (ConvBCDECtoInt(recbuf[6]) + 2000).ToString("D4") + " ";
                    DopUkazatel += ConvBCDECtoInt(recbuf[9]).ToString("D2") + ":";
                    DopUkazatel += ConvBCDECtoInt(recbuf[10]).ToString("D2") + ":";
                    DopUkazatel += "00";
                    break;
                case 15:
                case 16:
                    // When both m_mLen and m_mStart are zero, the request was an 'R' header
                    // request, and the answer lists the column names instead of values.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0) {
                        if (FLen != 14)
                            return 2;
                        if (recbuf[2] != (byte)'R' + 128)
                            return 2;
                        myTask.m_Answer = "";
                        // The loop stops at the end of the table or at the first entry whose
                        // offset is zero; every entry now has an offset, so all 16 names are
                        // listed.
                        for (count = 0; count < EskoParam.Length && EskoParam[count].iOffset != 0; count++) {
                            s = EskoParam[count].cName;
                            myTask.m_Answer += "\t";
                            myTask.m_Answer += s;
                            myTask.m_Answer += "\f";
                        }
                        myTask.bClear = false;
                        return 0;
                    }
                    // An archive reply is 69 bytes: the fields at bytes 4 to 66 and the checksum
                    // at byte 68.
                    if (FLen != 61 + 8)
                        return 2;
                    if (recbuf[2] != (byte)'A' + 128)
                        return 2;

                    // BCD bytes 4 to 8 hold the year since 2000, month, day, hour and minute, and
                    // they are passed to DateTime in that order.
                    yIdx = ConvBCDECtoInt(recbuf[6]);
                    zrt = ConvBCDECtoInt(recbuf[5]);
                    iGodi = ConvBCDECtoInt(recbuf[4]);
                    iGodi += 2000;
                    count = ConvBCDECtoInt(recbuf[7]);
                    i = ConvBCDECtoInt(recbuf[8]);
                    bRes = true;
                    try {
                        // The DateTime constructor throws on an impossible date such as month 13;
                        // that case becomes MinValue with bRes false, so the no-data answer
                        // follows.
                        AnswerTime = new DateTime(iGodi, zrt, yIdx, count, i, 0);
                    } catch {
                        AnswerTime = DateTime.MinValue;
                        bRes = false;
                    }
                    s = GetDateForAnswer(myTask.taskTime, AnswerTime, ref bRes, myTask);
                    myTask.m_Answer = s;
                    if (!bRes) {
                        myTask.m_Answer += "\tНет данных\f";
                        myTask.bClear = false;
                        return 0;
                    }
                    for (count = 0; count < EskoParam.Length && EskoParam[count].iOffset != 0; count++) {
                        // Table offsets count from byte 4, so Q at offset 5 begins at recbuf[9],
                        // and the last entry, at offset 62, reads byte 66.
                        i = 4 + EskoParam[count].iOffset;
                        s = "";
                        switch (EskoParam[count].iFormat) {
                            case 0:
                                s = GetBCD(recbuf, i, 7);
                                // Seven BCD bytes give 14 digits that are divided by 1e9.
                                s = GetDivDouble14digit(s, 1e9);
                                break;
                            case 1:
                                xx = recbuf[i];
                                // A big-endian 16-bit value in 1/256 units: 0x14 0x80 = 5248 gives
                                // 20.5.
                                xx = xx * 256 + recbuf[i + 1];
                                s = ((float)xx / 256f).Format();
                                break;
                            case 2:
                                xx = recbuf[i];
                                // One byte in hundredths: 150 gives 1.5.
                                s = ((float)xx / 100).Format();
                                break;
                            case 3:
                                s = GetBCD(recbuf, i, 4);
                                // Four BCD bytes divided by 100: "00012345" gives 123.45.
                                s = GetDivDouble8digit(s, 100);
                                break;
                            case 4:
                                xx = recbuf[i];
                                s = xx.ToString();
                                break;
                            case 5:
                                s = GetBCD(recbuf, i, 7);
                                s = GetDivDouble14digit(s, 1e6);
                                break;
                        }
                        myTask.m_Answer += "\t";
                        myTask.m_Answer += s;
                        myTask.m_Answer += "\f";
                    }
                    myTask.bClear = false;
                    return 0;
            }

            // Only formats 1 to 6 get here, because 15 and 16 return earlier; a value that Scanf
            // cannot parse, such as a date or text, turns into "0" under any of these codes.
            switch (myTask.m_AlgorithmCode) {
                case 1:
                    DopUkazatel = GetDivDouble14digit(DopUkazatel, 1e9);
                    break;
                case 2:
                    DopUkazatel = GetDivDouble14digit(DopUkazatel, 1e6);
                    break;
                case 3:
                    DopUkazatel = GetDivDouble14digit(DopUkazatel, 100);
                    break;
            }
            // The answer is set fresh to one field here, unlike the archive path, which starts
            // with the date fields from GetDateForAnswer.
            myTask.m_Answer = "\t";
            myTask.m_Answer += DopUkazatel;
            myTask.m_Answer += "\f";
            myTask.bClear = false;
            return 0;
        }
        #endregion
        #region FillRequest
        /// <summary>
        /// Builds no request bytes and returns 0x26 for any input.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, String NewValue) {
            return 0x26;
        }

        /// <summary>
        /// Frame layout: byte 0 is zero, byte 1 is the physical address cut to one byte, byte 2 is
        /// the command letter, bytes 3 to 12 are arguments and byte 13 is the checksum; only 14 of
        /// the 20 buffer bytes are sent.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request) {
            int itemp;
            byte[] buffer = new byte[20];
            buffer[0] = 0;
            buffer[1] = (byte)myTask.EqPhAdr;
            switch (myTask.m_Format) {
                case 1:
                    buffer[2] = (byte)'G';
                    // The 16-bit read code goes in big-endian order in bytes 3 and 4.
                    buffer[3] = (byte)(myTask.m_ReadCode >> 8);
                    buffer[4] = (byte)myTask.m_ReadCode;
                    for (itemp = 0; itemp < 8; itemp++)
                        buffer[5 + itemp] = 0;
                    break;
                case 2:
                    buffer[2] = (byte)'M';
                    buffer[3] = 0;
                    buffer[4] = 40;
                    for (itemp = 0; itemp < 8; itemp++)
                        buffer[5 + itemp] = 0;
                    break;
                case 3:
                // Formats 3 and 6 send the same 'P' request and differ only in how UnpackAnswer
                // reads the reply.
                case 6:
                    buffer[2] = (byte)'P';
                    buffer[3] = 1;
                    buffer[4] = (byte)'G';
                    buffer[5] = (byte)myTask.m_ReadCode;
                    for (itemp = 0; itemp < 7; itemp++)
                        buffer[6 + itemp] = 0;
                    break;
                case 4:
                    buffer[2] = (byte)'R';
                    buffer[3] = (byte)(myTask.m_ReadCode >> 8);
                    buffer[4] = (byte)myTask.m_ReadCode;
                    for (itemp = 0; itemp < 8; itemp++)
                        buffer[5 + itemp] = 0;
                    break;
                case 5:
                    buffer[2] = (byte)'T';
                    buffer[3] = (byte)'G';
                    buffer[4] = 0;
                    for (itemp = 0; itemp < 8; itemp++)
                        buffer[5 + itemp] = 0;
                    break;
                case 15:
                    // Must use the same m_mLen/m_mStart test as UnpackAnswer, so that a header
                    // request is matched with header decoding.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0) {
                        buffer[2] = (byte)'R';
                        buffer[3] = 0;
                        buffer[4] = 18;
                        for (itemp = 0; itemp < 8; itemp++)
                            buffer[5 + itemp] = 0;
                    } else {
                        buffer[2] = (byte)'A';
                        buffer[3] = 4;
                        // m_ParPar selects the archive type: 1500 gives 0, 1501 gives 1 and any
                        // other value gives 2.
                        if (myTask.m_ParPar == 1500)
                            buffer[4] = 0;
                        else if (myTask.m_ParPar == 1501)
                            buffer[4] = 1;
                        else buffer[4] = 2;
                        DateTime tmx = myTask.taskTime;
                        itemp = tmx.GetYear();
                        // Years above 2000 are sent as two BCD digits: 2024 becomes 24 and then
                        // 0x24.
                        if (itemp > 2000)
                            itemp -= 2000;
                        buffer[5] = ConvIntToBCDEC(itemp);
                        buffer[6] = ConvIntToBCDEC(tmx.GetMonth());
                        buffer[7] = ConvIntToBCDEC(tmx.GetDay());
                        // Only type 0 sends the hour and minute; the other types send zeros there.
                        if (myTask.m_ParPar == 1500) {
                            buffer[8] = ConvIntToBCDEC(tmx.GetHour());
                            buffer[9] = ConvIntToBCDEC(tmx.GetMinute());
                        } else {
                            buffer[8] = 0;
                            buffer[9] = 0;
                        }
                        for (itemp = 0; itemp < 3; itemp++)
                            buffer[10 + itemp] = 0;
                    }
                    break;
                case 16:
                    // The same request as format 15.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0) {
                        buffer[2] = (byte)'R';
                        buffer[3] = 0;
                        buffer[4] = 18;
                        for (itemp = 0; itemp < 8; itemp++)
                            buffer[5 + itemp] = 0;
                    } else {
                        buffer[2] = (byte)'A';
                        buffer[3] = 4;
                        if (myTask.m_ParPar == 1500)
                            buffer[4] = 0;
                        else if (myTask.m_ParPar == 1501)
                            buffer[4] = 1;
                        else buffer[4] = 2;
                        DateTime tm = myTask.taskTime;
                        itemp = tm.GetYear();
                        if (itemp > 2000)
                            itemp -= 2000;
                        buffer[5] = ConvIntToBCDEC(itemp);
                        buffer[6] = ConvIntToBCDEC(tm.GetMonth());
                        buffer[7] = ConvIntToBCDEC(tm.GetDay());
                        if (myTask.m_ParPar == 1500) {
                            buffer[8] = ConvIntToBCDEC(tm.GetHour());
                            buffer[9] = ConvIntToBCDEC(tm.GetMinute());
                        } else {
                            buffer[8] = 0;
                            buffer[9] = 0;
                        }
                        for (itemp = 0; itemp < 3; itemp++)
                            buffer[10 + itemp] = 0;
                    }
                    break;
                // For an unknown format, nothing is added to Request.
                default:
                    return 2;
            }
            // The checksum has to be computed after bytes 0 to 12 are filled, because it covers
            // all of them.
            buffer[13] = CSSum(buffer, 13);
            for (itemp = 0; itemp < 14; itemp++)
                Request.Add(buffer[itemp]);
            return 0;
        }
        /// <summary>
        /// A valid bRes stays true only if the reply time lies in the half-open range from
        /// TimeStamp up to, but not including, TimeStampNext; otherwise the task time is used, and
        /// bRes false tells the caller to add no values.
        /// </summary>
        private string GetDateForAnswer(DateTime myNeedDate, DateTime myDate, ref bool bRes, ClientTask myTask) {
            if (bRes) {
                if (myDate == DateTime.MinValue) {
                    bRes = false;
                } else {
                    try {
                        bRes = (myTask.TimeStamp <= myDate && myDate < myTask.TimeStampNext);
                    } catch {
                        bRes = false;
                    }
                }
            }
            if (bRes) {
                // Both branches add a literal field with the text DopUkazatel after the date.
                return myDate.FormatDateTime(true, 1) + "\tDopUkazatel\f";
            } else {
                return myTask.taskTime.FormatDateTime(true, 1) + "\tDopUkazatel\f";
            }
        }
        #endregion

        /// <summary>
        /// The order of entries sets the column order in both the header and the data answers;
        /// iOffset counts from reply byte 4, and iFormat picks the decoding in UnpackAnswer.
        /// </summary>
        private ARCESKO[] EskoParam = {
			new ARCESKO(5, "Q", 0),
			new ARCESKO(12, "M1", 5),
			new ARCESKO(19, "M2", 5),
			new ARCESKO(26, "M3", 5),
			new ARCESKO(33, "t1", 1),
			new ARCESKO(35, "t2", 1),
			new ARCESKO(37, "tхв", 1),
			new ARCESKO(39, "P1", 2),
			new ARCESKO(40, "P2", 2),
			new ARCESKO(41, "Pхв", 2),
			new ARCESKO(42, "Tн", 3),
			new ARCESKO(46, "TGmin", 3),
			new ARCESKO(50, "TGmax", 3),
			new ARCESKO(54, "Tdtmin", 3),
			new ARCESKO(58, "Terr", 3),
			new ARCESKO(62, "Ошибки", 4)
		};
        /// <summary>
        /// One archive column: its byte offset, the name shown in the header and a format code from
        /// 0 to 5.
        /// </summary>
        private struct ARCESKO {
            internal int iOffset;
            internal string cName;
            internal int iFormat;
            internal ARCESKO(int iOffset, string cName, int iFormat) {
                this.iOffset = iOffset;
                this.cName = cName;
                this.iFormat = iFormat;
            }
        }
    }
}
