/*
 * Builds request frames for a device and turns its checked replies into answer text in
 * ClientTask.m_Answer, made of tab-prefixed, form-feed-ended fields. FillRequestRead and
 * UnpackAnswer alternate for every exchange: the first writes a frame chosen by m_Format, and the
 * second validates the reply and either completes the answer or records the next step in the task.
 * Plain formats read a single value at m_ReadCode. Format 15 walks a ring-buffer archive of
 * 256-byte records, keeping its position, the device pointer and the bounding dates as strings in
 * TempData and its sub-step in iStage, and finally unpacks one record through the Tem104Param
 * table. Checksum, BCD and date helpers support both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the Sp3Driver read, write and unpack entry points. The only instance field is the
    /// constant Tem104Param table, so everything that must survive from a request to its reply
    /// lives in the ClientTask: m_ReadCode, iStage, TempData and pAddStruct.
    /// </summary>
    internal class Sp3Driver_Tem104 : Sp3Driver
    {
        /// <summary>
        /// Keys into task.TempData that carry the format-15 archive walk between calls. Values are
        /// strings, so numbers pass through int.Parse and dates through the invariant dd.MM.yyyy
        /// HH:mm:ss pattern. Offset counts records back from the device's archive pointer, with 1
        /// meaning the newest record, and Algorithm holds the walk's phase: "-1", "0", "1" or "2".
        /// </summary>
        const string Offset = "Offset";
        const string Algorithm = "Algorithm";
        /// <summary>
        /// An empty TheOldestRecord means no oldest date is known, and IsLeftOfTheLeftBorder then
        /// bounds the walk by record count instead of by date.
        /// </summary>
        const string TheYoungestRecord = "TheYoungestRecord";
        const string TheOldestRecord = "TheOldestRecord";
        /// <summary>
        /// Set to "0" at the start of each format-15 task.
        /// </summary>
        const string TaskCount = "TaskCount";
        /// <summary>
        /// Raw 32-bit pointer read from the device in step "-1", kept as a decimal string;
        /// GetDisplacedAddressByOffset turns it into a record index inside the current archive
        /// region.
        /// </summary>
        const string ArchiveStartAddress = "ArchiveStartAddress";

        /// <summary>
        /// Checksum on every frame: the byte sum of the first iNum bytes, wrapping mod 256,
        /// subtracted from 255. For 0x55, 0x01, 0xFE the sum 0x154 wraps to 0x54 and the result is
        /// 0xAB. With iNum 0 it returns 0xFF.
        /// </summary>
        byte CSSum(byte[] buffer, int iNum)
        {
            byte res = 0;

            for (int i = 0; i < iNum; i++)
            {
                res += buffer[i];
            }

            // 255 minus the sum is the bitwise complement of the sum, so adding every covered byte
            // plus this one always gives 0xFF.
            res = (byte) (255 - res);
            return res;
        }

        /// <summary>
        /// Same complement checksum read through a VspSpan, where index 0 is the span's own start;
        /// UnpackAnswer uses it on the assembled 256-byte archive record.
        /// </summary>
        byte CSSum(VspSpan<byte> buffer, int iNum)
        {
            byte res = 0;

            for (int i = 0; i < iNum; i++)
            {
                res += buffer[i];
            }

            res = (byte) (255 - res);
            return res;
        }

        /// <summary>
        /// Reads a packed-BCD byte as decimal by printing it in hex and parsing that text as
        /// decimal: 0x59 prints as "59" and gives 59. A byte with a nibble above 9, such as 0x1A,
        /// prints "1A" and int.Parse throws FormatException. FillDateTimeFromBuffer catches that;
        /// the format-5 and format-7 paths of UnpackAnswer do not.
        /// </summary>
        int ConvBCDECtoInt(int ttt)
        {
            return int.Parse(ttt.ToString("X"));
        }

        /// <summary>
        /// Completes the task with a no-data result: the task time formatted like a record header
        /// with its DopUkazatel field, then the fixed Нет данных text as the only value. Every
        /// caller sets bClear to false straight after, which ends the walk there.
        /// </summary>
        void FillRequestNoData(ClientTask task)
        {
            task.m_Answer = Sp3DriverHelper.FormatDateTime(task.taskTime, true, 1) + "\tDopUkazatel\f" + "\tНет данных\f";
        }

        /// <summary>
        /// Capacity, in records, of the archive selected by m_ParPar: 1536 for 1500, 384 for 1501,
        /// and 128 or 120 for 1502 depending on whether m_iUnits1 is 0 or 1. Any other m_ParPar or
        /// m_iUnits1 value, including the 2 and 3 that the unit branch of UnpackAnswer handles,
        /// gives 0, so every positive offset then counts as beyond capacity.
        /// </summary>
        int GetMaxRecordsCount(ClientTask myTask, UzelDesc myUzel)
        {
            if (myUzel.m_iUnits1 == 0)
            {
                if (myTask.m_ParPar == 1500) return 1536;
                if (myTask.m_ParPar == 1501) return 384;
                if (myTask.m_ParPar == 1502) return 128;
            }
            else if (myUzel.m_iUnits1 == 1)
            {
                if (myTask.m_ParPar == 1500) return 1536;
                if (myTask.m_ParPar == 1501) return 384;
                if (myTask.m_ParPar == 1502) return 120;
            }

            return 0;
        }

        /// <summary>
        /// Decides whether a walk position lies beyond the oldest record. With no oldest date
        /// stored it compares the offset with the capacity, so Offset 1537 on the 1500 archive is
        /// outside; with a stored date it compares dateX against it and ignores offsetX.
        /// </summary>
        bool IsLeftOfTheLeftBorder(ClientTask myTask, UzelDesc myUzel, int offsetX, DateTime dateX)
        {
            string s = myTask.TempData.Get(TheOldestRecord);
            if (s == string.Empty)
            {
                return offsetX > GetMaxRecordsCount(myTask, myUzel);
            }
            else
            {
                // Throws FormatException if a non-empty value is not in this pattern; within this
                // class the key is only ever written with this pattern or as an empty string.
                DateTime d = DateTime.ParseExact(s, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                
                return dateX < d;
            }
        }

        /// <summary>
        /// Start address of each archive region in device memory, the same for both m_iUnits1
        /// values. The regions sit back to back: 1536 records of 0x100 bytes from 0x200000 end at
        /// 0x260000, and 384 records from there end at 0x278000. Anything unmatched returns -1.
        /// </summary>
        int GetArchiveStartAddressInMemory(ClientTask myTask, UzelDesc myUzel)
        {
            if (myUzel.m_iUnits1 == 0)
            {
                if (myTask.m_ParPar == 1500) return 0x200000;
                if (myTask.m_ParPar == 1501) return 0x260000;
                if (myTask.m_ParPar == 1502) return 0x278000;
            }
            else if (myUzel.m_iUnits1 == 1)
            {
                if (myTask.m_ParPar == 1500) return 0x200000;
                if (myTask.m_ParPar == 1501) return 0x260000;
                if (myTask.m_ParPar == 1502) return 0x278000;
            }

            return -1;
        }

        /// <summary>
        /// Turns the Offset kept in TempData into the address of that record, counting back from
        /// the device pointer and wrapping inside a ring of GetMaxRecordsCount records. Both
        /// TempData values must already be set or int.Parse throws. Example on the 1500 archive
        /// with pointer 0x200500: index 5; Offset 3 gives index 2 and address 0x200200; Offset 7
        /// gives 5 - 7 + 1536 = 1534 and address 0x25FE00.
        /// </summary>
        int GetDisplacedAddressByOffset(ClientTask task, UzelDesc myUzel)
        {
            int maxRecordsCount = GetMaxRecordsCount(task, myUzel);
            int tempOffset = int.Parse(task.TempData.Get(Offset));
            // Shifting right by 8 turns the byte distance from the region start into a record
            // index, since each record occupies 0x100 bytes.
            int tempX = (int.Parse(task.TempData.Get(ArchiveStartAddress)) - GetArchiveStartAddressInMemory(task, myUzel)) >> 8;

            // Stepping back stays inside the region when the index is at least the offset;
            // otherwise it wraps once to the far end of the ring.
            if (tempX >= tempOffset)
            {
                tempX -= tempOffset;
            }
            else
            {
                tempX = tempX - tempOffset + maxRecordsCount;
            }

            // Shifting left by 8 turns the index back into a byte distance before the region base
            // is added again.
            return (tempX << 8) + GetArchiveStartAddressInMemory(task, myUzel);
        }

        /// <summary>
        /// Number of archive steps from firstDate to secondDate: whole hours for 1500, whole days
        /// for 1501 and calendar months for 1502, with hours and days truncated toward zero. Equal
        /// dates or any other m_ParPar give 0, and hours or days come out negative when secondDate
        /// is earlier. Callers add 1 to turn a distance from the newest record into an Offset.
        /// </summary>
        int GetRecordsCountBetween(ClientTask myTask, DateTime firstDate, DateTime secondDate)
        {
            if (firstDate == secondDate)
            {
                return 0;
            }

            int iGlubina = 0;

            if (myTask.m_ParPar == 1500)
            {
                iGlubina = (int) (secondDate - firstDate).TotalHours;
            }
            else if (myTask.m_ParPar == 1501)
            {
                iGlubina = (int) (secondDate - firstDate).TotalDays;
            }
            else if (myTask.m_ParPar == 1502)
            {
                // Months are counted from the calendar fields alone, so the day and time inside
                // each month do not matter.
                int yearFirst = Sp3DriverHelper.GetYear(firstDate);
                int monthFirst = Sp3DriverHelper.GetMonth(firstDate);

                int yearSecond = Sp3DriverHelper.GetYear(secondDate);
                int monthSecond = Sp3DriverHelper.GetMonth(secondDate);
                // Whole years beyond the first are added as 12 months each and the start year
                // moved up, leaving a gap of one or zero years. From month 3 of year Y to month 2
                // of year Y+3: temp 2 adds 24 and moves the start to Y+2, then 12 - 3 = 9 and 2
                // more give 35. When secondDate's year is earlier, neither branch below matches
                // and the result stays 0.
                if ((yearSecond - yearFirst) >= 2)
                {
                    int temp = (yearSecond - yearFirst) - 1;
                    iGlubina = temp * 12;
                    yearFirst += temp;
                }

                if ((yearSecond - yearFirst) == 1)
                {
                    iGlubina += 12 - monthFirst;
                    iGlubina += monthSecond;
                }
                else if ((yearSecond - yearFirst) == 0)
                {
                    iGlubina += monthSecond - monthFirst;
                }
            }

            return iGlubina;
        }

        /// <summary>
        /// How far the span between the stored oldest and youngest dates exceeds the archive
        /// capacity, plus one. On the 1500 archive, dates 1540 hours apart give 1540 - 1536 + 1 =
        /// 5. Both TempData dates must be set, or ParseExact throws.
        /// </summary>
        int GetNumberOfBadRecords(ClientTask myTask, UzelDesc myUzel)
        {
            return GetRecordsCountBetween(myTask, DateTime.ParseExact(myTask.TempData.Get(TheOldestRecord), "dd.MM.yyyy HH:mm:ss", 
                                            CultureInfo.InvariantCulture), DateTime.ParseExact(myTask.TempData.Get(TheYoungestRecord), "dd.MM.yyyy HH:mm:ss", 
                                            CultureInfo.InvariantCulture))
                                            - GetMaxRecordsCount(myTask, myUzel) + 1;
        }

        /// <summary>
        /// Decodes the record timestamp at the start of buffer into dateToBeFilled and returns 0 on
        /// success or 1 on failure. Bytes 0 to 3 are packed-BCD hour, day, month and two-digit
        /// year; the 1501 archive ignores the hour byte and the 1502 archive ignores hour and day,
        /// fixing them at 0 and 1. Minutes and seconds are always zero.
        /// </summary>
        int FillDateTimeFromBuffer(ClientTask myTask, ref DateTime dateToBeFilled, VspSpan<byte> buffer)
        {
            try
            {
                int tempDay = 0;
                int tempHour = 0;
                int tempMon, tempYear;

                if (myTask.m_ParPar == 1500)
                {
                    tempHour = buffer[0];
                    tempHour = ConvBCDECtoInt(tempHour);

                    tempDay = buffer[1];
                    tempDay = ConvBCDECtoInt(tempDay);
                }
                else if (myTask.m_ParPar == 1501)
                {
                    tempHour = 0;

                    tempDay = buffer[1];
                    tempDay = ConvBCDECtoInt(tempDay);
                }
                else if (myTask.m_ParPar == 1502)
                {
                    tempHour = 0;
                    tempDay = 1;
                }

                tempMon = buffer[2];
                tempMon = ConvBCDECtoInt(tempMon);

                tempYear = buffer[3];
                tempYear = ConvBCDECtoInt(tempYear);
                // Two-digit years of 50 or less land in the 2000s and the rest in the 1900s, so 49
                // and 51 fall into different centuries.
                tempYear += tempYear <= 50 ? 2000 : 1900;

                // An unknown m_ParPar leaves the day at 0, so this constructor throws just as it
                // does for an out-of-range month, day or hour.
                dateToBeFilled = new DateTime(tempYear, tempMon, tempDay, tempHour, 0, 0);

                return tempYear <= 1950 ? 1 : 0;
            }
            catch
            {
                // Any failure, whether an invalid BCD digit or an impossible date, reads as 1 and
                // leaves dateToBeFilled unchanged, since the assignment is the last step of the
                // try block.
                return 1;
            }
        }

        /// <summary>
        /// Fills bytes 3 to 10 of a request that reads a record's timestamp: four fixed command
        /// bytes and the 32-bit address from m_ReadCode. The caller writes bytes 0 to 2 and appends
        /// the checksum at byte 11. With needCalcAddress true, m_ReadCode is first recomputed from
        /// the current Offset; otherwise the address already in m_ReadCode goes out, as after
        /// UnpackAnswer jumps to the region base.
        /// </summary>
        void FillBufferRequestReadDate(ClientTask myTask, UzelDesc myUzel, byte[] buffer, bool needCalcAddress)
        {
            buffer[3] = 0x0F;
            buffer[4] = 0x03;
            buffer[5] = 0x05;
            buffer[6] = 0x04;

            if (needCalcAddress)
            {
                myTask.m_ReadCode = GetDisplacedAddressByOffset(myTask, myUzel);
            }

            // The address goes out most significant byte first.
            buffer[7] = (byte)(myTask.m_ReadCode >> 24);
            buffer[8] = (byte)(myTask.m_ReadCode >> 16);
            buffer[9] = (byte)(myTask.m_ReadCode >> 8);
            buffer[10] = (byte)(myTask.m_ReadCode);
        }

        /// <summary>
        /// Inverse of ConvBCDECtoInt for 0 to 99: 47 gives 4 * 16 + 7 = 0x47. Values of 100 or more
        /// do not fit in two BCD digits.
        /// </summary>
        byte ConvIntToBCDEC(int i)
        {
            return (byte)(((i / 10) * 16) + (i % 10));
        }

        /// <summary>
        /// XOR of the first iLen bytes; an empty range gives 0.
        /// </summary>
        byte CSXor(byte[] buffer, int iLen)
        {
            int i;
            byte c = 0;

            for (i = 0; i < iLen; i++)
            {
                c ^= buffer[i];
            }

            return c;
        }

        /// <summary>
        /// Plain byte sum of the first iLen bytes, wrapping mod 256, without the complement that
        /// CSSum applies.
        /// </summary>
        byte CSAdd(byte[] buffer, int iLen)
        {
            int i;
            byte iRes = 0;

            for (i = 0; i < iLen; i++)
            {
                iRes += buffer[i];
            }

            return iRes;
        }

        /// <summary>
        /// Decodes a three-byte floating value: byte 0 holds a sign bit and a 7-bit exponent biased
        /// by 64, and bytes 1 and 2 a 16-bit mantissa taken as a fraction of 65536. For 0xC1, 0x80,
        /// 0x00 the exponent is 1 and the mantissa 0.5, giving 0.5 * 2 = 1.0.
        /// </summary>
        float ConvFP(byte[] pByte)
        {
            byte exponentByte = pByte[0];
            int mantissa = pByte[1];
            mantissa <<= 8;
            mantissa += pByte[2];

            // A clear top bit yields a negative result and a set top bit a positive one.
            bool isNegative = (exponentByte & 0x80) <= 0;

            float exponent = (exponentByte & 0x7F) - 64;
            double value = mantissa;
            value /= 65536d;
            value *= Math.Pow(2d, exponent);

            if (isNegative)
            {
                value = -value;
            }

            return (float)value;
        }

        /// <summary>
        /// Hex text of the first iNumDig bytes, two digits each, so BCD bytes 0x12, 0x34 read back
        /// as "1234".
        /// </summary>
        string GetBCD(byte[] buffer, int iNumDig)
        {
            string res = "";

            for (int i = 0; i < iNumDig; i++)
            {
                res += buffer[i].ToString("X2");
            }

            return res;
        }

        /// <summary>
        /// Checks one reply and turns it into the task's answer or its next step. Returns 0 when
        /// the reply was used, 2 when the frame or its header bytes do not match what was asked,
        /// and 23 when the stored integer part of a format-6 value cannot be parsed. Multi-step
        /// formats update m_ReadCode, iStage and TempData so that the next FillRequestRead asks for
        /// the right data.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            int i, iNum;

            DateTime MinDate = DateTime.MinValue;
            int iErrorYear;

            VspSpan<byte> tempReadBuffer;

            // Replies are copied into a fixed 300-byte buffer; longer ones are cut to 300 bytes,
            // and the checksum check then reads position 299.
            byte[] cReadBuf = new byte[300];
            int iLen;
            double dTemp;

            byte cTemp;
            uint iTemp;
            string sRes = "";

            myTask.bClear = false;

            iLen = Sp3DriverHelper.GetSize(Answer);

            if (iLen > 300) iLen = 300;

            for (i = 0; i < iLen; i++)
            {
                cReadBuf[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
            }

            // The last byte must equal 255 minus the byte sum of everything before it, the same
            // rule CSSum applies to requests. The reply must also start with 0xAA, where requests
            // start with 0x55.
            cTemp = 0;
            
            for (i = 0; i < iLen - 1; i++)
            {
                cTemp += cReadBuf[i];
            }

            cTemp = (byte)(255 - cTemp);

            if (cReadBuf[iLen - 1] != cTemp) return 2;
            if (cReadBuf[0] != 0xAA) return 2;
            
            // Обработка приёма
            switch (myTask.m_Format)
            {
                case 1:
                case 8:
                    // Reply byte 4 echoes the request's byte 4, and byte 5 must equal the data
                    // length the request asked for (1, 2 or 4 in the plain formats), with the data
                    // starting at byte 6.
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 1) return 2;

                    // Formats 1 and 8 give the single data byte as an unsigned number.
                    sRes = cReadBuf[6].ToString();

                    break;

                case 2:
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 4) return 2;

                    // The four data bytes arrive most significant first; swapping 0 with 3 and 1
                    // with 2 puts them in the order BitConverter reads on a little-endian machine.
                    // Example: 00 00 01 02 becomes 258.
                    tempReadBuffer = new VspSpan<byte>(cReadBuf);
                    tempReadBuffer.Offset = 6;
                    cTemp = tempReadBuffer[0];
                    tempReadBuffer[0] = tempReadBuffer[3];
                    tempReadBuffer[3] = cTemp;
                    cTemp = tempReadBuffer[1];
                    tempReadBuffer[1] = tempReadBuffer[2];
                    tempReadBuffer[2] = cTemp;
                    iNum = BitConverter.ToInt32(tempReadBuffer.Take(4).ToArray(), 0);

                    sRes = "" + iNum;

                    break;

                case 3:
                case 9:
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 2) return 2;

                    tempReadBuffer = new VspSpan<byte>(cReadBuf);
                    tempReadBuffer.Offset = 6;
                    // Two-byte form of the same swap, read as a signed 16-bit value, so 0xFF 0xFE
                    // gives -2.
                    cTemp = tempReadBuffer[0];
                    tempReadBuffer[0] = tempReadBuffer[1];
                    tempReadBuffer[1] = cTemp;
                    iNum = BitConverter.ToInt16(tempReadBuffer.Take(2).ToArray(), 0);

                    sRes = "" + iNum;

                    break;

                case 4:
                case 10:
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 4) return 2;
                    tempReadBuffer = new VspSpan<byte>(cReadBuf);
                    tempReadBuffer.Offset = 6;
                    cTemp = tempReadBuffer[0];
                    tempReadBuffer[0] = tempReadBuffer[3];
                    tempReadBuffer[3] = cTemp;
                    cTemp = tempReadBuffer[1];
                    tempReadBuffer[1] = tempReadBuffer[2];
                    tempReadBuffer[2] = cTemp;
                    // Same swap, then read as a single-precision float and formatted by
                    // Sp3DriverHelper.Format.
                    float temp = BitConverter.ToSingle(tempReadBuffer.Take(4).ToArray(), 0);

                    sRes = Sp3DriverHelper.Format(temp);
                    break;

                case 5:
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 4) return 2;
                    sRes = "";
                    // Byte 6 is the hour and bytes 7, 8 and 9 the day, month and two-digit year,
                    // all BCD, giving dd.MM.yyyy HH:00:00 with the same 50 cut-off for the century
                    // as FillDateTimeFromBuffer.
                    sRes += ConvBCDECtoInt(cReadBuf[7]).ToString("D2") + ".";
                    sRes += ConvBCDECtoInt(cReadBuf[8]).ToString("D2") + ".";
                    iErrorYear = ConvBCDECtoInt(cReadBuf[9]);
                    iErrorYear += iErrorYear <= 50 ? 2000 : 1900;
                    sRes = sRes + iErrorYear.ToString("D4") + " ";
                    sRes += ConvBCDECtoInt(cReadBuf[6]).ToString("D2") + ":00:00";

                    break;

                case 6:
                    if (cReadBuf[4] != 1) return 2;
                    if (cReadBuf[5] != 4) return 2;
                    // Format 6 takes two exchanges. In stage 0 the reply from m_ReadCode is a
                    // big-endian integer, parked as text in m_Answer with iStage set to 1, so the
                    // next request reads from m_WriteCode instead.
                    if (myTask.iStage == 0)
                    {
                        tempReadBuffer = new VspSpan<byte>(cReadBuf);
                        tempReadBuffer.Offset = 6;
                        cTemp = tempReadBuffer[0];
                        tempReadBuffer[0] = tempReadBuffer[3];
                        tempReadBuffer[3] = cTemp;
                        cTemp = tempReadBuffer[1];
                        tempReadBuffer[1] = tempReadBuffer[2];
                        tempReadBuffer[2] = cTemp;
                        iNum = BitConverter.ToInt32(tempReadBuffer.Take(4).ToArray(), 0);
                        myTask.m_Answer = "" + iNum;
                        myTask.bClear = true;
                        myTask.iStage = 1;

                        return 0;
                    }

                    // Stage 1: the reply is a big-endian float added to the integer kept in
                    // m_Answer and printed with seven decimals, so 1234 and 0.5 give 1234.5000000.
                    // If m_Answer no longer parses into an int, the method returns 23.
                    tempReadBuffer = new VspSpan<byte>(cReadBuf);
                    tempReadBuffer.Offset = 6;
                    cTemp = tempReadBuffer[0];
                    tempReadBuffer[0] = tempReadBuffer[3];
                    tempReadBuffer[3] = cTemp;
                    cTemp = tempReadBuffer[1];
                    tempReadBuffer[1] = tempReadBuffer[2];
                    tempReadBuffer[2] = cTemp;
                    float temp2 = BitConverter.ToSingle(tempReadBuffer.Take(4).ToArray(), 0);
                    if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out iNum))
                    {
                        return 23;
                    }

                    dTemp = (double)iNum + temp2;

                    sRes = dTemp.ToString("f7", CultureInfo.InvariantCulture);

                    break;

                case 7:
                    if (cReadBuf[4] != 2) return 2;
                    if (cReadBuf[5] != 16) return 2;

                    sRes = "";
                    // Format 7 reads a 16-byte block and takes BCD fields from alternate
                    // positions: day, month and year at 13, 14 and 15, then hours at 10, minutes
                    // at 8 and seconds at 6, giving dd.MM.yyyy HH:mm:ss.
                    sRes += ConvBCDECtoInt(cReadBuf[13]).ToString("D2") + ".";
                    sRes += ConvBCDECtoInt(cReadBuf[14]).ToString("D2") + ".";
                    iNum = cReadBuf[15];
                    iErrorYear = ConvBCDECtoInt(iNum);
                    iErrorYear += iErrorYear <= 50 ? 2000 : 1900;
                    sRes = sRes + iErrorYear.ToString("D4") + " ";
                    sRes += ConvBCDECtoInt(cReadBuf[10]).ToString("D2") + ":";
                    sRes += ConvBCDECtoInt(cReadBuf[8]).ToString("D2") + ":";
                    sRes += ConvBCDECtoInt(cReadBuf[6]).ToString("D2");

                    break;

                case 11:
                    // Format 11 expects byte 4 to be 0 and turns the number of data bytes given in
                    // byte 5 into text, one character at a time, through StringHelper.ToCharWin.
                    if (cReadBuf[4] != 0) return 2;

                    sRes = "";
                    for (i = 0; i < cReadBuf[5]; i++)
                    {
                        sRes += StringHelper.ToCharWin(cReadBuf[i + 6]).ToString();
                    }

                    break;

                case 50:
                    if (cReadBuf[4] != 1) return 2;
                    // Format 50 is the same text read, accepted only with 5 or 6 data bytes.
                    if ((cReadBuf[5] != 5) && (cReadBuf[5] != 6)) return 2;

                    sRes = "";
                    for (i = 0; i < cReadBuf[5]; i++)
                    {
                        sRes += StringHelper.ToCharWin(cReadBuf[i + 6]).ToString();
                    }

                    break;

                case 15:
                    // The first format-15 call, with m_mLen and m_mStart both 0, returns only the
                    // column list: each Tem104Param name as a tab-prefixed, form-feed-ended field,
                    // in the same table order the values are later written in. The loop would stop
                    // at an entry whose two offsets are both 0, but the table has none, so every
                    // name is listed. Only the frame checks look at this reply.
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                    {
                        myTask.m_Answer = "";
                        for (i = 0; i < Tem104Param.Length; i++)
                        {
                            if ((Tem104Param[i].iOffset1 == 0) && (Tem104Param[i].iOffset2 == 0)) break;

                            string sName = Tem104Param[i].cName;
                            myTask.m_Answer += '\t';
                            myTask.m_Answer += sName;
                            myTask.m_Answer += '\f';
                        }

                        myTask.bClear = false;

                        return 0;
                    }

                    // Step "-1": the reply is the device's 32-bit archive pointer, saved as
                    // ArchiveStartAddress. Setting Offset to 1 and the step to "0" makes the next
                    // request read the timestamp of the record just behind the pointer.
                    if (myTask.TempData.Get(Algorithm) == "-1")
                    {
                        if (cReadBuf[4] != 1) return 2;
                        if (cReadBuf[5] != 4) return 2;

                        tempReadBuffer = new VspSpan<byte>(cReadBuf);
                        tempReadBuffer.Offset = 6;
                        cTemp = tempReadBuffer[0];
                        tempReadBuffer[0] = tempReadBuffer[3];
                        tempReadBuffer[3] = cTemp;
                        cTemp = tempReadBuffer[1];
                        tempReadBuffer[1] = tempReadBuffer[2];
                        tempReadBuffer[2] = cTemp;
                        iNum = BitConverter.ToInt32(tempReadBuffer.Take(4).ToArray(), 0);
                        sRes = "" + iNum;
                        myTask.TempData[ArchiveStartAddress] = sRes;
                        myTask.TempData[Offset] = "1";
                        myTask.iStage = 0;
                        myTask.bClear = true;
                        myTask.TempData[Algorithm] = "0";

                        return 0;
                    }
               
                    // Step "0" runs twice. The first pass, with no youngest date yet, reads the
                    // record at Offset 1 as the newest. The second pass, with Offset 0, reads the
                    // slot at the pointer itself and, if its date is valid, stores it as
                    // TheOldestRecord before estimating where the wanted record lies.
                    if (myTask.TempData.Get(Algorithm) == "0")
                    {
                        if (cReadBuf[4] != 3) return 2;
                        if (cReadBuf[5] != 4) return 2;

                        if (myTask.TempData.Get(TheYoungestRecord) == string.Empty)
                        {
                            // The timestamp starts at reply byte 6, right after the frame header.
                            if (FillDateTimeFromBuffer(myTask, ref MinDate, new VspSpan<byte>(cReadBuf, 6)) == 0)
                            {
                                // A requested time later than the newest record cannot be in the
                                // archive, so the task ends with no data; an unreadable newest
                                // timestamp ends it the same way.
                                if (myTask.taskTime > MinDate)
                                {
                                    FillRequestNoData(myTask);
                                    myTask.bClear = false;
                                    return 0;
                                }

                                myTask.TempData[TheYoungestRecord] = MinDate.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                myTask.bClear = true;
                                // Offset 0 addresses the slot at the pointer itself for the second
                                // pass.
                                myTask.TempData[Offset] = "0";

                                return 0;
                            }
                            else
                            {
                                FillRequestNoData(myTask);
                                myTask.bClear = false;
                                return 0;
                            }
                        }
                        else
                        {
                            DateTime dateYoungestRecord = DateTime.ParseExact(myTask.TempData.Get(TheYoungestRecord), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                            int tempOffset = 0;

                            if (FillDateTimeFromBuffer(myTask, ref MinDate, new VspSpan<byte>(cReadBuf, 6)) == 0)
                            {
                                // A slot at the pointer dated after the newest record breaks the
                                // ring order, so the reply is rejected with 2.
                                if (dateYoungestRecord < MinDate)
                                {
                                    return 2;
                                }
                                else
                                {
                                    myTask.TempData[TheOldestRecord] = MinDate.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                                    // The first estimate of the wanted record is its distance from
                                    // the newest record plus one: on the 1500 archive, a task time
                                    // three hours before the newest gives Offset 4. In stage 1 the
                                    // oldest date came from the region base and the estimate is
                                    // kept as is.
                                    if (myTask.iStage != 0)
                                    {
                                        tempOffset = GetRecordsCountBetween(myTask, myTask.taskTime, dateYoungestRecord) + 1;
                                    }
                                    else
                                    {
                                        tempOffset = GetRecordsCountBetween(myTask, myTask.taskTime, dateYoungestRecord) + 1;

                                        // In stage 0 the estimate is reduced by
                                        // GetNumberOfBadRecords when it lies past capacity by no
                                        // more than the span between oldest and newest dates. With
                                        // capacity 1536 and dates 1540 hours apart, an estimate of
                                        // 1538 exceeds capacity by 2, within 1540, so 5 is taken
                                        // off and Offset becomes 1533.
                                        int removableOffset = GetNumberOfBadRecords(myTask, myUzel);

                                        if ((tempOffset - GetMaxRecordsCount(myTask, myUzel) > 0) &&
                                            (tempOffset - GetMaxRecordsCount(myTask, myUzel) <= GetRecordsCountBetween(myTask,
                                                DateTime.ParseExact(myTask.TempData.Get(TheOldestRecord), "dd.MM.yyyy HH:mm:ss",CultureInfo.InvariantCulture),
                                                DateTime.ParseExact(myTask.TempData.Get(TheYoungestRecord), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture))))
                                        {
                                            tempOffset -= removableOffset;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The slot at the pointer has no valid date. Stage 0 retries once
                                // at the start of the archive region: m_ReadCode is set to the
                                // base, and stage 1 makes the next request keep that address
                                // rather than recompute it. If that read also fails, no oldest
                                // date is kept and the estimate is used unchecked.
                                if (myTask.iStage == 0)
                                {
                                    myTask.m_ReadCode = GetArchiveStartAddressInMemory(myTask, myUzel);
                                    myTask.iStage = 1;
                                    myTask.bClear = true;

                                    return 0;
                                }
                                else if (myTask.iStage == 1)
                                {
                                    tempOffset = GetRecordsCountBetween(myTask, myTask.taskTime, dateYoungestRecord) + 1;
                                    myTask.TempData[TheOldestRecord] = "";
                                }
                            }

                            // With an oldest date known, a task time before it lies outside the
                            // archive: the task ends with no data, and the state moves to step "2"
                            // with Offset one past capacity.
                            string tempString = myTask.TempData.Get(TheOldestRecord);
                            if (tempString != string.Empty)
                            {
                                DateTime tempDate = DateTime.ParseExact(tempString, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                if (myTask.taskTime < tempDate)
                                {
                                    FillRequestNoData(myTask);
                                    myTask.bClear = false;
                                    myTask.iStage = 0;
                                    myTask.TempData[Offset] = (GetMaxRecordsCount(myTask, myUzel) + 1).ToString();
                                    myTask.TempData[Algorithm] = "2";

                                    return 0;
                                }
                            }
                            else
                            {
                                if (tempOffset > GetMaxRecordsCount(myTask, myUzel))
                                {
                                    tempOffset = GetRecordsCountBetween(myTask, myTask.taskTime, dateYoungestRecord) + 1;
                                }
                            }

                            // Step "1" follows, starting from the estimated Offset.
                            myTask.TempData[Offset] = tempOffset.ToString();
                            myTask.TempData[Algorithm] = "1";
                            myTask.iStage = 0;
                            myTask.bClear = true;
                        }

                        return 0;
                    }

                    // Step "1" corrects the estimate by reading timestamps one record at a time.
                    // Offsets past capacity step toward the newest record without reading the
                    // date. An older date also steps newer by lowering Offset; an equal date
                    // switches to step "2" stage 1 to fetch the record, a newer date to step "2"
                    // stage 0 to search older, and an unreadable date restarts step "2" at Offset
                    // 1.
                    if (myTask.TempData.Get(Algorithm) == "1")
                    {
                        if (cReadBuf[4] != 3) return 2;
                        if (cReadBuf[5] != 4) return 2;

                        int tempOffsetX = int.Parse(myTask.TempData.Get(Offset));

                        if (tempOffsetX > GetMaxRecordsCount(myTask, myUzel))
                        {
                            tempOffsetX--;
                        }
                        else
                        {
                            if (FillDateTimeFromBuffer(myTask, ref MinDate, new VspSpan<byte>(cReadBuf, 6)) == 0)
                            {
                                if (MinDate < myTask.taskTime)
                                {
                                    tempOffsetX--;
                                }
                                else if (MinDate == myTask.taskTime)
                                {
                                    myTask.TempData[Algorithm] = "2";
                                    myTask.iStage = 1;
                                }
                                else
                                {
                                    myTask.TempData[Algorithm] = "2";
                                    myTask.iStage = 0;
                                }
                            }
                            else
                            {
                                myTask.iStage = 0;
                                myTask.TempData[Algorithm] = "2";
                                myTask.TempData[Offset] = "1";
                                myTask.iStage = 0;
                                myTask.bClear = true;

                                return 0;
                            }
                        }

                        // Walking past the newest record leaves Offset at 1 and hands over to step
                        // "2" at stage 0.
                        if (tempOffsetX <= 0)
                        {
                            myTask.TempData[Offset] = "1";
                            myTask.TempData[Algorithm] = "2";
                            myTask.iStage = 0;
                        }
                        else
                        {
                            myTask.TempData[Offset] = "" + tempOffsetX;
                        }

                        myTask.bClear = true;
                        
                        return 0;
                    }

                    // Step "2" stage 0 checks the timestamp at Offset and moves one record older
                    // per exchange until it equals the task time; stages 1 to 4 then fetch that
                    // record.
                    if (myTask.TempData.Get(Algorithm) == "2")
                    {
                        switch (myTask.iStage)
                        {
                            case 0:
                                if (cReadBuf[4] != 3) return 2;
                                if (cReadBuf[5] != 4) return 2;

                                int tempOffset3 = int.Parse(myTask.TempData.Get(Offset));

                                // A position past the oldest record, by date or by count, ends the
                                // task with no data.
                                if (IsLeftOfTheLeftBorder(myTask, myUzel, tempOffset3, myTask.taskTime))
                                {
                                    FillRequestNoData(myTask);
                                    myTask.bClear = false;
                                    return 0;
                                }
                                else
                                {
                                    if (FillDateTimeFromBuffer(myTask, ref MinDate, new VspSpan<byte>(cReadBuf, 6)) != 0)
                                    {
                                        tempOffset3++;
                                        FillRequestNoData(myTask);
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    else
                                    {
                                        myTask.bClear = true;

                                        // Record newer than the task time: move one record older,
                                        // unless this record is at most one step from the oldest
                                        // date or the new Offset would pass capacity, both of
                                        // which end with no data. TheOldestRecord must hold a date
                                        // here, since ParseExact throws on an empty one.
                                        if (myTask.taskTime < MinDate)
                                        {
                                            if (GetRecordsCountBetween(myTask, DateTime.ParseExact(myTask.TempData.Get(TheOldestRecord), "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), MinDate) <= 1)
                                            {
                                                FillRequestNoData(myTask);
                                                myTask.bClear = false;
                                                return 0;
                                            }
                                            else
                                            {
                                                tempOffset3++;

                                                if (tempOffset3 > GetMaxRecordsCount(myTask, myUzel))
                                                {
                                                    FillRequestNoData(myTask);
                                                    myTask.bClear = false;
                                                    return 0;
                                                }
                                                else
                                                {
                                                    myTask.bClear = true;
                                                }
                                            }
                                        }
                                        else if (myTask.taskTime == MinDate)
                                        {
                                            // An exact match moves to stage 1, whose request
                                            // recomputes the address from this Offset and reads
                                            // the first 0x40 bytes.
                                            myTask.bClear = true;
                                            myTask.iStage++;
                                        }
                                        else
                                        {
                                            // The walk has passed the task time without an exact
                                            // match, so there is no record for it.
                                            FillRequestNoData(myTask);
                                            myTask.bClear = false;

                                            return 0;
                                        }
                                    }
                                }

                                myTask.TempData[Offset] = "" + tempOffset3;
                                return 0;

                            case 1:
                            case 2:
                            case 3:
                            case 4:
                                // Stages 1 to 4 each read 0x40 bytes and copy them into the
                                // verification buffer, so after stage 4 it holds the whole
                                // 256-byte record. Stage 1 allocates a fresh 258-byte buffer in
                                // the task's pAddStruct, which keeps the pieces between calls.
                                if (cReadBuf[4] != 3) return 2;
                                if (cReadBuf[5] != 0x40) return 2;

                                DOPSTRUCT dopStruct = myTask.pAddStruct;

                                if (myTask.iStage == 1)
                                {
                                    dopStruct.pVerificationBuffer = new byte[258];
                                }

                                tempReadBuffer = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                                // Moves the span to the piece's place: 0, 0x40, 0x80 or 0xC0 for
                                // stages 1 to 4.
                                tempReadBuffer.Offset += 0x40 * (myTask.iStage - 1);

                                VspSpan<byte> sourceBuffer = new VspSpan<byte>(cReadBuf, 6);

                                for (i = 0; i < 0x40; i++)
                                {
                                    tempReadBuffer[i] = sourceBuffer[i];
                                }

                                // Until the fourth piece, advance the read address by 0x40 and ask
                                // again.
                                if (myTask.iStage < 4)
                                {
                                    myTask.m_ReadCode += 0x40;
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    
                                    return 0;
                                }
                                else
                                {
                                    VspSpan<byte> pReadBuffer = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                                    myTask.m_Answer = "";

                                    // The assembled record must begin with a valid timestamp equal
                                    // to the task time, or the task ends with no data.
                                    if (FillDateTimeFromBuffer(myTask, ref MinDate, pReadBuffer) != 0)
                                    {
                                        FillRequestNoData(myTask);
                                        myTask.bClear = false;

                                        return 0;
                                    }
                                    else
                                    {
                                        if (myTask.taskTime != MinDate)
                                        {
                                            FillRequestNoData(myTask);
                                            myTask.bClear = false;

                                            return 0;
                                        }
                                    }

                                    // Проверка КС массива из 256 байт
                                    if (CSSum(pReadBuffer, 0xFD + 2) != pReadBuffer[0xFD + 2])
                                    {
                                        // Byte 0xFF of the record must equal the complement sum of
                                        // bytes 0 to 0xFE; a mismatch ends with no data.
                                        FillRequestNoData(myTask);
                                        myTask.bClear = false;

                                        return 0;
                                    }

                                    // Offset moves one record older and iStage returns to 0,
                                    // leaving step "2" ready to read the next older record.
                                    myTask.TempData[Offset] = "" + (int.Parse(myTask.TempData.Get(Offset)) + 1);

                                    myTask.iStage = 0;

                                    // The answer begins with the record time and the DopUkazatel
                                    // field, then one field per table entry in table order; a
                                    // float that fails VspCommonHelper.IsGood leaves its field
                                    // empty.
                                    myTask.m_Answer = Sp3DriverHelper.FormatDateTime(MinDate, true, 1) + "\tDopUkazatel\f";

                                    // Выделение параметров из буфера
                                    for (i = 0; i < Tem104Param.Length; i++)
                                    {
                                        if ((Tem104Param[i].iOffset1 == 0) && (Tem104Param[i].iOffset2 == 0)) break;
                                        iNum = Tem104Param[i].iOffset1;
                                        sRes = "";

                                        // iFormat chooses the decoding at iOffset1: 1 one unsigned
                                        // byte, 2 signed 32-bit, 3 signed 16-bit, 4 float, 5
                                        // unsigned 16-bit, 6 a 32-bit integer plus a float at
                                        // iOffset2. Every multi-byte value is big-endian and
                                        // swapped before BitConverter reads it.
                                        switch (Tem104Param[i].iFormat)
                                        {
                                            case 1:
                                                cTemp = pReadBuffer[iNum];
                                                sRes = cTemp.ToString();

                                                break;

                                            case 2:
                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, iNum);

                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[3];
                                                tempReadBuffer[3] = cTemp;
                                                cTemp = tempReadBuffer[1];
                                                tempReadBuffer[1] = tempReadBuffer[2];
                                                tempReadBuffer[2] = cTemp;
                                                iNum = BitConverter.ToInt32(tempReadBuffer.Take(4).ToArray(), 0);
                                                sRes = "" + iNum;
                                                
                                                break;

                                            case 3:

                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, iNum);

                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[1];
                                                tempReadBuffer[1] = cTemp;
                                                iNum = BitConverter.ToInt16(tempReadBuffer.Take(2).ToArray(), 0);
                                                sRes = "" + iNum;
                                                
                                                break;

                                            case 4:
                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, iNum);

                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[3];
                                                tempReadBuffer[3] = cTemp;
                                                cTemp = tempReadBuffer[1];
                                                tempReadBuffer[1] = tempReadBuffer[2];
                                                tempReadBuffer[2] = cTemp;

                                                float paramValue = BitConverter.ToSingle(tempReadBuffer.Take(4).ToArray(), 0);

                                                if (VspCommonHelper.IsGood(paramValue))
                                                {
                                                    sRes = Sp3DriverHelper.Format(paramValue);
                                                }
                                                else
                                                {
                                                    sRes = "";
                                                }

                                                break;

                                            case 5:
                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, iNum);

                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[1];
                                                tempReadBuffer[1] = cTemp;
                                                iTemp = BitConverter.ToUInt16(tempReadBuffer.Take(2).ToArray(), 0);
                                                sRes = "" + iTemp;
                                                
                                                break;

                                            case 6:
                                                // Adds the integer at iOffset1 to the float fraction
                                                // at iOffset2 and prints seven decimals, so 100 and
                                                // 0.25 give 100.2500000; a fraction that fails
                                                // IsGood leaves the field empty.
                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, iNum);

                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[3];
                                                tempReadBuffer[3] = cTemp;
                                                cTemp = tempReadBuffer[1];
                                                tempReadBuffer[1] = tempReadBuffer[2];
                                                tempReadBuffer[2] = cTemp;
                                                iNum = BitConverter.ToInt32(tempReadBuffer.Take(4).ToArray(), 0);
                                                tempReadBuffer = new VspSpan<byte>(pReadBuffer.Array, Tem104Param[i].iOffset2);
                                                cTemp = tempReadBuffer[0];
                                                tempReadBuffer[0] = tempReadBuffer[3];
                                                tempReadBuffer[3] = cTemp;
                                                cTemp = tempReadBuffer[1];
                                                tempReadBuffer[1] = tempReadBuffer[2];
                                                tempReadBuffer[2] = cTemp;
                                                float paramFraction = BitConverter.ToSingle(tempReadBuffer.Take(4).ToArray(), 0);
                                                if (VspCommonHelper.IsGood(paramFraction))
                                                {
                                                    dTemp = iNum + paramFraction;

                                                    sRes = dTemp.ToString("f7", CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                    sRes = "";
                                                }
                                                
                                                break;
                                        }

                                        myTask.m_Answer += '\t';
                                        myTask.m_Answer += sRes;
                                        myTask.m_Answer += '\f';
                                    }


                                    myTask.bClear = false;
                                }

                                return 0;
                        }

                        // A stage outside 0 to 4 returns without touching the task.
                        return 0;
                    }

                    // Format 15 reaches this point only when Algorithm holds none of the known
                    // steps, and then answers with an empty value.
                    break;
            }

            // Post-processing for single-value formats. For any unit other than 36, algorithm code
            // 3 divides by 100 and keeps two decimals, so "1234" becomes "12.34".
            if (myTask.m_UnitsID != 36)
            {
                switch (myTask.m_AlgorithmCode)
                {
                    case 3:
                        float fTemp = float.Parse(sRes, CultureInfo.InvariantCulture);
                        fTemp /= 100;

                        sRes = fTemp.ToString("f2", CultureInfo.InvariantCulture);
                        break;
                }

                
            }
            else
            {
                // Unit 36 writes the value together with a unit label chosen by m_iUnits1, and
                // m_iUnits1 1 passes the value through unchanged.
                string sValue = "";
                myTask.bClear = false;

                switch (myUzel.m_iUnits1)
                {
                    // mWt*Hour
                    case 1:
                        myTask.m_Answer = "\t" + sRes + "\tМВт*ч\f";
                        return 0;

                    // GCal
                    default:
                        // Other m_iUnits1 values parse the value and scale it by the factor paired
                        // with the chosen label; a value that matches neither 2 nor 3 keeps its
                        // number and gets an empty label. Format 4 prints through float with G7,
                        // every other format with seven fixed decimals.
                        dTemp = double.Parse(sRes, CultureInfo.InvariantCulture);
                        if (myUzel.m_iUnits1 == 3)
                        {
                            sValue = "ГДж";
                            dTemp *= 1.163;
                        }
                        else if (myUzel.m_iUnits1 == 2)
                        {
                            sValue = "Гкал";
                            dTemp *= 2.7778;
                        }

                        if (myTask.m_Format == 4)
                        {
                            sRes = ((float)dTemp).ToString("G7", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            sRes = dTemp.ToString("f7", CultureInfo.InvariantCulture);
                        }

                        myTask.m_Answer = "\t" + sRes + "\t" + sValue + "\f";
                        return 0;
                }
            }

            // Generic single-value answer: one tab-prefixed, form-feed-ended field.
            myTask.m_Answer = "\t";
            myTask.m_Answer += sRes;
            myTask.m_Answer += '\f';
            myTask.bClear = false;


            return 0;
        }

        /// <summary>
        /// Writes are refused: nothing is added to Request and code 38 is returned.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            return 38;
        }

        /// <summary>
        /// Builds the request for the current step into Request and returns 0, or 2 for an unknown
        /// format or archive kind. Each frame is 0x55, the device address, its bitwise complement,
        /// command bytes chosen by m_Format and a final CSSum checksum, so iLen command bytes go
        /// out as iLen + 1. The archive steps read state that UnpackAnswer left in the task, so the
        /// two must alternate.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int i;
            int iLen = 0;
            byte[] cTemp = new byte[20];

            cTemp[0] = 0x55;
            cTemp[1] = (byte) myTask.EqPhAdr;
            // Address 5 gives the bytes 0x05 and 0xFA.
            cTemp[2] = (byte) ~myTask.EqPhAdr;

            switch (myTask.m_Format)
            {
                case 1:
                case 8:

                    // Plain reads send byte 3 as 0x0F or 0x0C depending on which format of the
                    // pair was chosen, then the 16-bit m_ReadCode high byte first, then the data
                    // length that UnpackAnswer expects back: 1 here, 4 for formats 2, 4, 5, 6 and
                    // 10, and 2 for formats 3 and 9.
                    cTemp[3] = (byte) (myTask.m_Format == 1 ? 0x0F : 0x0C);
                    cTemp[4] = 1;
                    cTemp[5] = 3;
                    cTemp[6] = (byte) (myTask.m_ReadCode >> 8);
                    cTemp[7] = (byte)(myTask.m_ReadCode);
                    cTemp[8] = 1;
                    iLen = 9;

                    break;

                case 2:
                    cTemp[3] = 0x0F;
                    cTemp[4] = 1;
                    cTemp[5] = 3;
                    cTemp[6] = (byte) (myTask.m_ReadCode >> 8);
                    cTemp[7] = (byte)(myTask.m_ReadCode);
                    cTemp[8] = 4;
                    iLen = 9;

                    break;

                case 3:
                case 9:

                    cTemp[3] = (byte) (myTask.m_Format == 3 ? 0x0F : 0x0C);
                    cTemp[4] = 1;
                    cTemp[5] = 3;
                    cTemp[6] = (byte) (myTask.m_ReadCode >> 8);
                    cTemp[7] = (byte)(myTask.m_ReadCode);
                    cTemp[8] = 2;
                    iLen = 9;

                    break;

                case 4:
                case 10:

                    cTemp[3] = (byte) (myTask.m_Format == 4 ? 0x0F : 0x0C);
                    cTemp[4] = 1;
                    cTemp[5] = 3;
                    cTemp[6] = (byte) (myTask.m_ReadCode >> 8);
                    cTemp[7] = (byte)(myTask.m_ReadCode);
                    cTemp[8] = 4;
                    iLen = 9;

                    break;

                case 5:

                    cTemp[3] = 0x0F;
                    cTemp[4] = 1;
                    cTemp[5] = 3;
                    cTemp[6] = (byte) (myTask.m_ReadCode >> 8);
                    cTemp[7] = (byte)(myTask.m_ReadCode);
                    cTemp[8] = 4;
                    iLen = 9;

                    break;

                case 6:

                    cTemp[3] = 0x0F;
                    cTemp[4] = 1;
                    cTemp[5] = 3;

                    // The integer part is read from m_ReadCode in stage 0, and the fraction from
                    // m_WriteCode once UnpackAnswer has moved the task to stage 1.
                    if (myTask.iStage == 0)
                    {
                        cTemp[6] = (byte)(myTask.m_ReadCode >> 8);
                        cTemp[7] = (byte)(myTask.m_ReadCode);
                    }
                    else
                    {
                        cTemp[6] = (byte)(myTask.m_WriteCode >> 8);
                        cTemp[7] = (byte)(myTask.m_WriteCode);
                    }
                    
                    cTemp[8] = 4;
                    iLen = 9;

                    break;

                case 7:

                    // Format 7 asks for a 16-byte block with no address bytes, so the frame has 8
                    // bytes before the checksum.
                    cTemp[3] = 0x0F;
                    cTemp[4] = 2;
                    cTemp[5] = 2;
                    cTemp[6] = 0x10;
                    cTemp[7] = 0x10;
                    iLen = 8;

                    break;

                // Formats 11 and 50 send only three command bytes.
                case 11:
                    cTemp[3] = 0;
                    cTemp[4] = 0;
                    cTemp[5] = 0;
                    iLen = 6;

                    break;

                case 50:
                    cTemp[3] = 0;
                    cTemp[4] = 1;
                    cTemp[5] = 0;
                    iLen = 6;

                    break;

                case 15:
                    // A format-15 task with m_mLen and m_mStart both 0 starts a fresh walk: the
                    // TempData state is reset, and the reply only yields the column list.
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                    {
                        cTemp[3] = 0;
                        cTemp[4] = 0;
                        cTemp[5] = 0;
                        iLen = 6;

                        myTask.TempData[Offset] = "0";
                        myTask.TempData[Algorithm] = "-1";
                        myTask.TempData[TaskCount] = "0";
                    }
                    else if (myTask.TempData.Get(Algorithm) == "-1")
                    {
                        // Step "-1" reads four bytes from one of three fixed addresses, chosen by
                        // archive kind, to fetch the archive pointer; an unknown kind returns 2.
                        cTemp[3] = 0x0F;
                        cTemp[4] = 1;
                        cTemp[5] = 3;
                        cTemp[6] = 0;

                        if (myTask.m_ParPar == 1500)
                        {
                            cTemp[7] = 0xF4;
                        }
                        else if (myTask.m_ParPar == 1501)
                        {
                            cTemp[7] = 0xF8;
                        }
                        else if (myTask.m_ParPar == 1502)
                        {
                            cTemp[7] = 0xFC;
                        }
                        else
                        {
                            return 2;
                        }

                        cTemp[8] = 4;
                        iLen = 9;
                    }
                    else if (myTask.TempData.Get(Algorithm) == "0" || myTask.TempData.Get(Algorithm) == "1")
                    {
                        // Steps "0" and "1" read a timestamp. The address is recomputed from
                        // Offset only in stage 0, so a stage-1 read in step "0" keeps the region
                        // base set by UnpackAnswer.
                        FillBufferRequestReadDate(myTask, myUzel, cTemp, myTask.iStage == 0);

                        iLen = 11;
                    }
                    else if (myTask.TempData.Get(Algorithm) == "2")
                    {
                        switch (myTask.iStage)
                        {
                            case 0:
                                // Stage 0 of step "2" always recomputes the address from Offset.
                                FillBufferRequestReadDate(myTask, myUzel, cTemp, true);

                                iLen = 11;

                                break;

                            default:
                                // Stages 1 to 4 read 0x40 bytes each; stage 1 sets the record
                                // address, and later stages use the m_ReadCode that UnpackAnswer
                                // advanced by 0x40.
                                if (myTask.iStage == 1)
                                {
                                    myTask.m_ReadCode = GetDisplacedAddressByOffset(myTask, myUzel);
                                }

                                cTemp[3] = 0x0F;
                                cTemp[4] = 3;
                                cTemp[5] = 5;
                                cTemp[6] = 0x40;
                                cTemp[7] = (byte)(myTask.m_ReadCode >> 24);
                                cTemp[8] = (byte)(myTask.m_ReadCode >> 16);
                                cTemp[9] = (byte)(myTask.m_ReadCode >> 8);
                                cTemp[10] = (byte)(myTask.m_ReadCode);
                                iLen = 11;
                                break;
                        }
                    }

                    break;

                default:
                    return 2;
            }

            // The checksum goes right after the last command byte and is sent with the frame.
            cTemp[iLen] = CSSum(cTemp, iLen);

            for (i = 0; i < iLen + 1; i++)
            {
                Request.Add(cTemp[i]);
            }

            return 0;
        }

        /// <summary>
        /// Builds a record-header string from myDate when it is close enough to myNeedDate, or from
        /// the task time otherwise, and reports the choice through bRes. Passing bRes as false
        /// forces the task time, and DateTime.MinValue also counts as no match. An exception while
        /// formatting returns an empty string.
        /// </summary>
        string GetDateForAnswer(DateTime myNeedDate, DateTime myDate, ref bool bRes, ClientTask myTask)
        {
            var sRes = "";

            if (bRes == true)
            {
                if (myDate == DateTime.MinValue)
                {
                    bRes = false;
                }
                else
                {
                    bRes = true;

                    try
                    {
                        // A different date still matches when it lies inside the wanted period,
                        // widened a little for rounding.
                        if (myNeedDate != myDate)
                        {
                            bRes = false;
                            TimeSpan ts;
                            // Hourly (1500): a later myDate matches up to the end of the wanted
                            // hour, an earlier one down to three minutes before the hour starts.
                            // Wanted 10:00 accepts 10:40, which is not after 10:59:59, and accepts
                            // 09:58, which is not before 09:57; no slack is added after the hour.
                            if (myTask.m_ParPar == 1500)
                            {
                                ts = new TimeSpan(0, 0 , 3, 0);

                                if (myNeedDate < myDate)
                                {
                                    myNeedDate = new DateTime(Sp3DriverHelper.GetYear(myNeedDate), Sp3DriverHelper.GetMonth(myNeedDate), 
                                                            Sp3DriverHelper.GetDay(myNeedDate), Sp3DriverHelper.GetHour(myNeedDate), 59, 59);

                                    if (myNeedDate >= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                                else
                                {
                                    myNeedDate = new DateTime(Sp3DriverHelper.GetYear(myNeedDate), Sp3DriverHelper.GetMonth(myNeedDate), 
                                                            Sp3DriverHelper.GetDay(myNeedDate), Sp3DriverHelper.GetHour(myNeedDate), 0, 0);
                                    myNeedDate -= ts;

                                    if (myNeedDate <= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                            }
                            else if (myTask.m_ParPar == 1501)
                            {
                                // Daily (1501): the wanted day with three minutes of slack on each
                                // side, from 23:57 of the day before to 00:02:59 of the day after.
                                ts = new TimeSpan(0, 0, 3, 0);

                                if (myNeedDate < myDate)
                                {
                                    myNeedDate = new DateTime(Sp3DriverHelper.GetYear(myNeedDate), Sp3DriverHelper.GetMonth(myNeedDate), 
                                                            Sp3DriverHelper.GetDay(myNeedDate), 23, 59, 59);

                                    myNeedDate += ts;
                                    if (myNeedDate >= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                                else
                                {
                                    myNeedDate = new DateTime(Sp3DriverHelper.GetYear(myNeedDate), Sp3DriverHelper.GetMonth(myNeedDate), 
                                                            Sp3DriverHelper.GetDay(myNeedDate), 0, 0, 0);
                                    myNeedDate -= ts;

                                    if (myNeedDate <= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                            }
                            else if (myTask.m_ParPar == 1502)
                            {
                                // Monthly (1502): from three minutes before the first of the month
                                // to three minutes after 23:59:59 on its last day, found with
                                // DateTime.DaysInMonth.
                                ts = new TimeSpan(0, 0, 3, 0);

                                if (myNeedDate < myDate)
                                {
                                    int tempMon = Sp3DriverHelper.GetMonth(myNeedDate);
                                    int tempYear = Sp3DriverHelper.GetYear(myNeedDate);
                                    int day = DateTime.DaysInMonth(tempYear, tempMon);
                                    myNeedDate = new DateTime(tempYear, tempMon, day, 23, 59, 59);
                                    myNeedDate += ts;

                                    if (myNeedDate >= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                                else
                                {
                                    int tempMon = Sp3DriverHelper.GetMonth(myNeedDate);
                                    int tempYear = Sp3DriverHelper.GetYear(myNeedDate);
                                    myNeedDate = new DateTime(tempYear, tempMon, 1, 0, 0, 0);
                                    myNeedDate -= ts;

                                    if (myNeedDate <= myDate)
                                    {
                                        bRes = true;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the date arithmetic counts as no match.
                        bRes = false;
                    }
                }
            }

            sRes = "";

            try
            {
                if (!bRes)
                {
                    // Without a match the header carries the task time.
                    myDate = myTask.taskTime;
                }

                sRes = Sp3DriverHelper.FormatDateTime(myDate, true, 1) + "\tDopUkazatel\f";
            }
            catch
            {
            }

            return sRes;
        }
        /// <summary>
        /// Layout of one 256-byte archive record: each entry names a column and gives the byte
        /// offset and decoding code that UnpackAnswer uses, and its order sets the order of both
        /// the column list and the values. iFormat 6 entries also give in iOffset2 the offset of a
        /// float fraction; those fractions fill bytes 8 to 55, just before the integers from 0x38.
        /// All fields end before byte 0xFF, the record checksum. The decimal offsets 225, 230 and
        /// 240 equal 0xE1, 0xE6 and 0xF0 and keep the sequence.
        /// </summary>
        ARCTEM104[] Tem104Param = new ARCTEM104[] {
            new ARCTEM104(Offset: 0x38, Offset2: 8, cName: "V1", iFormat: 6),
            new ARCTEM104(Offset: 0x3C, Offset2: 12, cName: "V2", iFormat: 6),
            new ARCTEM104(Offset: 0x40, Offset2: 16, cName: "V3", iFormat: 6),
            new ARCTEM104(Offset: 0x44, Offset2: 20, cName: "V4", iFormat: 6),
            new ARCTEM104(Offset: 0x48, Offset2: 24, cName: "M1", iFormat: 6),
            new ARCTEM104(Offset: 0x4C, Offset2: 28, cName: "M2", iFormat: 6),
            new ARCTEM104(Offset: 0x50, Offset2: 32, cName: "M3", iFormat: 6),
            new ARCTEM104(Offset: 0x54, Offset2: 36, cName: "M4", iFormat: 6),
            new ARCTEM104(Offset: 0x58, Offset2: 40, cName: "Q1", iFormat: 6),
            new ARCTEM104(Offset: 0x5C, Offset2: 44, cName: "Q2", iFormat: 6),
            new ARCTEM104(Offset: 0x60, Offset2: 48, cName: "Q3", iFormat: 6),
            new ARCTEM104(Offset: 0x64, Offset2: 52, cName: "Q4", iFormat: 6),
            new ARCTEM104(Offset: 0x68, Offset2: 0, cName: "Tраб", iFormat: 2),
            new ARCTEM104(Offset: 0x6C, Offset2: 0, cName: "Tнараб1", iFormat: 2),
            new ARCTEM104(Offset: 0x70, Offset2: 0, cName: "Tнараб2", iFormat: 2),
            new ARCTEM104(Offset: 0x74, Offset2: 0, cName: "Tнараб3", iFormat: 2),
            new ARCTEM104(Offset: 0x78, Offset2: 0, cName: "Tнараб4", iFormat: 2),
            new ARCTEM104(Offset: 0x7C, Offset2: 0, cName: "TGmin1", iFormat: 2),
            new ARCTEM104(Offset: 0x80, Offset2: 0, cName: "TGmin2", iFormat: 2),
            new ARCTEM104(Offset: 0x84, Offset2: 0, cName: "TGmin3", iFormat: 2),
            new ARCTEM104(Offset: 0x88, Offset2: 0, cName: "TGmin4", iFormat: 2),
            new ARCTEM104(Offset: 0x8C, Offset2: 0, cName: "TGmax1", iFormat: 2),
            new ARCTEM104(Offset: 0x90, Offset2: 0, cName: "TGmax2", iFormat: 2),
            new ARCTEM104(Offset: 0x94, Offset2: 0, cName: "TGmax3", iFormat: 2),
            new ARCTEM104(Offset: 0x98, Offset2: 0, cName: "TGmax4", iFormat: 2),
            new ARCTEM104(Offset: 0x9C, Offset2: 0, cName: "Tdt1", iFormat: 2),
            new ARCTEM104(Offset: 0xA0, Offset2: 0, cName: "Tdt2", iFormat: 2),
            new ARCTEM104(Offset: 0xA4, Offset2: 0, cName: "Tdt3", iFormat: 2),
            new ARCTEM104(Offset: 0xA8, Offset2: 0, cName: "Tdt4", iFormat: 2),
            new ARCTEM104(Offset: 0xAC, Offset2: 0, cName: "Tош1", iFormat: 2),
            new ARCTEM104(Offset: 0xB0, Offset2: 0, cName: "Tош2", iFormat: 2),
            new ARCTEM104(Offset: 0xB4, Offset2: 0, cName: "Tош3", iFormat: 2),
            new ARCTEM104(Offset: 0xB8, Offset2: 0, cName: "Tош4", iFormat: 2),
            new ARCTEM104(Offset: 0xBC, Offset2: 0, cName: "Ошибки1_1", iFormat: 1),
            new ARCTEM104(Offset: 0xBD, Offset2: 0, cName: "Ошибки1_2", iFormat: 1),
            new ARCTEM104(Offset: 0xBE, Offset2: 0, cName: "Ошибки1_3", iFormat: 1),
            new ARCTEM104(Offset: 0xBF, Offset2: 0, cName: "Ошибки1_4", iFormat: 1),
            new ARCTEM104(Offset: 0xC0, Offset2: 0, cName: "Ошибки2_1", iFormat: 5),
            new ARCTEM104(Offset: 0xC2, Offset2: 0, cName: "Ошибки2_2", iFormat: 5),
            new ARCTEM104(Offset: 0xC4, Offset2: 0, cName: "Ошибки2_3", iFormat: 5),
            new ARCTEM104(Offset: 0xC6, Offset2: 0, cName: "Ошибки2_4", iFormat: 5),
            new ARCTEM104(Offset: 0xC8, Offset2: 0, cName: "t1_1", iFormat: 3),
            new ARCTEM104(Offset: 0xCA, Offset2: 0, cName: "t2_1", iFormat: 3),
            new ARCTEM104(Offset: 0xCC, Offset2: 0, cName: "t3_1", iFormat: 3),
            new ARCTEM104(Offset: 0xCE, Offset2: 0, cName: "t1_2", iFormat: 3),
            new ARCTEM104(Offset: 0xD0, Offset2: 0, cName: "t2_2", iFormat: 3),
            new ARCTEM104(Offset: 0xD2, Offset2: 0, cName: "t3_2", iFormat: 3),
            new ARCTEM104(Offset: 0xD4, Offset2: 0, cName: "t1_3", iFormat: 3),
            new ARCTEM104(Offset: 0xD6, Offset2: 0, cName: "t2_3", iFormat: 3),
            new ARCTEM104(Offset: 0xD8, Offset2: 0, cName: "t3_3", iFormat: 3),
            new ARCTEM104(Offset: 0xDA, Offset2: 0, cName: "t1_4", iFormat: 3),
            new ARCTEM104(Offset: 0xDC, Offset2: 0, cName: "t2_4", iFormat: 3),
            new ARCTEM104(Offset: 0xDE, Offset2: 0, cName: "t3_4", iFormat: 3),
            new ARCTEM104(Offset: 0xE0, Offset2: 0, cName: "P1_1", iFormat: 1),
            new ARCTEM104(Offset: 225, Offset2: 0, cName: "P2_1", iFormat: 1),
            new ARCTEM104(Offset: 0xE2, Offset2: 0, cName: "P3_1", iFormat: 1),
            new ARCTEM104(Offset: 0xE3, Offset2: 0, cName: "P1_2", iFormat: 1),
            new ARCTEM104(Offset: 0xE4, Offset2: 0, cName: "P2_2", iFormat: 1),
            new ARCTEM104(Offset: 0xE5, Offset2: 0, cName: "P3_2", iFormat: 1),
            new ARCTEM104(Offset: 230, Offset2: 0, cName: "P1_3", iFormat: 1),
            new ARCTEM104(Offset: 0xE7, Offset2: 0, cName: "P2_3", iFormat: 1),
            new ARCTEM104(Offset: 0xE8, Offset2: 0, cName: "P3_3", iFormat: 1),
            new ARCTEM104(Offset: 0xE9, Offset2: 0, cName: "P1_4", iFormat: 1),
            new ARCTEM104(Offset: 0xEA, Offset2: 0, cName: "P2_4", iFormat: 1),
            new ARCTEM104(Offset: 0xEB, Offset2: 0, cName: "P3_4", iFormat: 1),
            new ARCTEM104(Offset: 0xEC, Offset2: 0, cName: "Gv1", iFormat: 4),
            new ARCTEM104(Offset: 240, Offset2: 0, cName: "Gv2", iFormat: 4),
            new ARCTEM104(Offset: 0xF4, Offset2: 0, cName: "Gv3", iFormat: 4),
            new ARCTEM104(Offset: 0xF8, Offset2: 0, cName: "Gv4", iFormat: 4)
        };

        
        /// <summary>
        /// One row of Tem104Param: iOffset1 is the value's byte offset in the record, iOffset2 the
        /// offset of the float fraction for iFormat 6 and 0 otherwise, cName the column title, and
        /// iFormat the decoding code. An entry with both offsets 0 would end the table scans in
        /// UnpackAnswer.
        /// </summary>
        struct ARCTEM104
        {
            internal readonly int iOffset1;
            internal readonly int iOffset2;
            internal readonly string cName;
            internal readonly int iFormat;

            internal ARCTEM104(int Offset, int Offset2, string cName, int iFormat)
            {
                iOffset1 = Offset;
                iOffset2 = Offset2;
                this.cName = cName;
                this.iFormat = iFormat;
                return;
            }
        }
    }
}
