/*
 * Builds request frames for device tasks and parses the device's replies into tab-prefixed,
 * form-feed-ended text fields in ClientTask.m_Answer. FillRequestRead and FillRequestWrite choose
 * a function code and byte layout from m_Format. UnpackAnswer first runs CheckAnswer on the
 * reply's first byte and handles error replies, keeping a retry count in TempData. Archive formats
 * 15 and 16 are decoded inside UnpackAnswer; other formats go through UnpackFormat, a units lookup
 * and Algoritm to produce one value-and-unit field. Multi-byte values travel big-endian, and for
 * formats 1 and 3 FillRequestWrite leaves the written value in m_Answer so that the write branch
 * of UnpackFormat can read it back.
 */
#region

using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using ObvaTo.Data.Transport;

#endregion

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the Sp3Driver hooks for this device family and declares no fields. Everything it
    /// reads or writes goes through the task, reply bytes and request list passed in.
    /// </summary>
    internal class Sp3Driver_VemEx : Sp3Driver
    {
        /// <summary>
        /// Writes a fixed header of column names into m_Answer for the archive kind in m_ReadCode.
        /// The column counts match the fields the record decoders in UnpackAnswer emit after the
        /// key and DopUkazatel fields: six for kinds 0-2, three for kind 3, five for kind 6, three
        /// for kind 5, two for kind 4 and one for kind 7. Any other kind leaves m_Answer unchanged.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                case 0:
                case 1:
                case 2:
                    myTask.m_Answer = "\t" + "Vплюс" + "\f" +
                                      "\t" + "Vминус" + "\f" +
                                      "\t" + "НС" + "\f" +
                                      "\t" + "Tнс1" + "\f" +
                                      "\t" + "Tнс2" + "\f" +
                                      "\t" + "Tпр" + "\f";
                    break;
                case 3:
                    myTask.m_Answer = "\t" + "Vплюс" + "\f" +
                                      "\t" + "Vминус" + "\f" +
                                      "\t" + "НС" + "\f";
                    break;
                case 6:
                    myTask.m_Answer = "\t" + "ДатаВремяНачала" + "\f" +
                                      "\t" + "ДатаВремяОкончания" + "\f" +
                                      "\t" + "ВремяДозирования" + "\f" +
                                      "\t" + "ЗаданнаяДоза" + "\f" +
                                      "\t" + "ИзмереннаяДоза" + "\f";
                    break;
                case 5:
                    myTask.m_Answer = "\t" + "ДатаВремяНачала" + "\f" +
                                      "\t" + "ДатаВремяОкончания" + "\f" +
                                      "\t" + "ТипНС" + "\f";
                    break;
                case 4:
                    myTask.m_Answer = "\t" + "ДатаВремяСменыРежима" + "\f" +
                                      "\t" + "Режим" + "\f";
                    break;
                case 7:
                    myTask.m_Answer = "\t" + "Действие" + "\f";
                    break;
            }
        }

        /// <summary>
        /// Compares the reply's first byte with the function code the matching request used and
        /// turns the outcome into a status: 0 on a match, 2 for an unknown format and 51 for fewer
        /// than two bytes. A first byte equal to the expected code with bit 0x80 set is an error
        /// reply whose second byte is the error code; 2 gives 52, 3 gives 53 and any other value
        /// 50. Any other first byte also gives 52. Example: a format 3 write expects 16, so a reply
        /// starting 0x90 0x03 returns 53.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // Two bytes is the minimum because an error reply carries its code at index 1.
            if (Answer.GetSize() < 2) return 51;
            byte bCode;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                    // iFlag 0 is a read. For these formats FillRequestRead sends 3 and
                    // FillRequestWrite sends 0x10, which is 16.
                    if (iFlag == 0) bCode = 3;
                    else bCode = 16;
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    // FillRequestRead sends 4 for all of these formats, and none of them has a
                    // write layout.
                    bCode = 4;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    // Writes of formats 5 and 9 use the single-value code 6 that FillRequestWrite
                    // puts in the frame.
                    if (iFlag == 0) bCode = 3;
                    else bCode = 6;
                    break;
                case 13:
                    // FillRequestRead sends a bare 0x11, which is 17, for format 13.
                    bCode = 17;
                    break;
                case 15:
                case 16:
                    // This mirrors FillRequestRead. With no length and no start it sends 0x11
                    // (17); otherwise it sends the archive request 0x41 (65).
                    if (m_mLen == 0 && m_mStart == 0)
                    {
                        bCode = 17;
                    }
                    else
                    {
                        bCode = 65;
                    }

                    break;
                case 17:
                    // Format 17 is read with code 4, and a write reply is expected to carry 16.
                    if (iFlag == 0) bCode = 4;
                    else bCode = 16;
                    break;
                default:
                    return 2;
            }

            if (Answer.GetAt(0) == bCode) return 0;
            // Example: if 3 is expected, an error reply begins with 0x83.
            if (Answer.GetAt(0) == (bCode | 0x80))
            {
                byte errCode = Answer.GetAt(1);
                if (errCode == 2)
                    return 52;
                if (errCode == 3)
                    return 53;
                return 50;
            }

            return 52;
        }

        /// <summary>
        /// Decodes the value of an already checked reply into the ref slot for its type and sets
        /// iDataType so that Algoritm knows which slot to print. Read data starts at index 2. Write
        /// echoes carry the register at indices 1-2 and, for formats 1 and 3, a register count at
        /// 3-4. Returns 0 on success, 51 for a short reply, 53 for a register mismatch, 22 for a
        /// wrong count, 23 when m_Answer does not parse, 54 for a wrong byte count, and 2 for an
        /// unknown format or a format 17 write.
        /// </summary>
        private int
            UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            uint dwVal;
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2-5 are big-endian. Reversing them lets BitConverter read them on
                        // a little-endian host; for example, 00 00 01 2C becomes 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return 51;
                        // Bytes 1-2 are the echoed register. For example, 0x01 0x0A gives 266,
                        // which must equal m_ReadCode.
                        dwVal = Answer.GetAt(1);
                        dwVal = (dwVal << 8) | Answer.GetAt(2);
                        if (dwVal != myTask.m_ReadCode) return 53;
                        dwVal = Answer.GetAt(3);
                        dwVal = (dwVal << 8) | Answer.GetAt(4);
                        // Bytes 3-4 echo the register count, and FillRequestWrite sends 2 for a
                        // four-byte value. Any other count returns 22, which UnpackAnswer reports
                        // as rejected data with status 100.
                        if (dwVal != 0x0002) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The echo carries no value, so the number that FillRequestWrite left in
                        // m_Answer is parsed back as the result.
                        if (!(myTask.m_Answer.Scanf(out dwValue))) return 23;
                    }

                    break;
                case 2:
                    if (Answer.GetSize() < 6) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return 51;
                        dwVal = Answer.GetAt(1);
                        dwVal = (dwVal << 8) | Answer.GetAt(2);
                        // At stage 0 the echoed register is compared with m_ReadCode; at any later
                        // stage it is compared with m_WriteCode.
                        if (myTask.iStage == 0)
                        {
                            if (dwVal != myTask.m_ReadCode) return 53;
                        }
                        else if (dwVal != myTask.m_WriteCode) return 53;
                        dwVal = Answer.GetAt(3);
                        dwVal = (dwVal << 8) | Answer.GetAt(4);
                        if (dwVal != 0x0002) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!(myTask.m_Answer.Scanf(out flValue))) return 23;
                    }

                    break;
                case 4:
                    if (Answer.GetSize() < 6) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return 51;
                        // Byte 1 is the byte count and must be 2, one register. The value taken is
                        // the register's low byte at index 3; the high byte at index 2 is dropped.
                        if (Answer.GetAt(1) != 0x0002) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return 51;
                        dwVal = Answer.GetAt(1);
                        dwVal = (dwVal << 8) | Answer.GetAt(2);
                        if (dwVal != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // In the write echo, byte 3 is the high byte that FillRequestWrite set to
                        // 0, and byte 4 is the written byte.
                        bValue = Answer.GetAt(4);
                    }

                    break;
                case 6:
                    if (Answer.GetSize() < 4) return 51;
                    if (Answer.GetAt(1) != 0x0002) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return 51;
                        if (Answer.GetAt(1) != 0x0002) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Example: bytes 2-3 of 0x12 0x34 yield 0x1234, which is 4660.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return 51;
                        dwVal = Answer.GetAt(1);
                        dwVal = (dwVal << 8) | Answer.GetAt(2);
                        if (dwVal != myTask.m_ReadCode) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The write echo holds the written value at bytes 3-4, after the register
                        // at bytes 1-2.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }

                    break;
                case 10:
                    if (Answer.GetSize() < 4) return 51;
                    if (Answer.GetAt(1) != 0x0002) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 13:
                    if (Answer.GetSize() < 3) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The text runs from index 2 up to the first zero byte or the end of the reply
                    // and is decoded with code page 1251. With the three-byte minimum there is
                    // room for at least one text byte.
                    strValue = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;
                case 15:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }

                    break;
                case 17:
                    if (iFlagReadWrite == 0)
                    {
                        // Ten bytes are needed. A signed 32-bit whole part at bytes 2-5 and a
                        // float at bytes 6-9 are added together; for example, 12 and 0.25f give
                        // 12.25.
                        if (Answer.GetSize() < 10) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                    }
                    else return 2;

                    break;
                default:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Turns the decoded value into text in Value. Algorithm code 0x19 overrides the data type
        /// and prints dwValue as a seconds count converted to a date by the helper. Otherwise it
        /// prints the slot named by iDataType, with floating values in G7 and the invariant
        /// culture, so that, for example, 1234.5678 prints as 1234.568 with a dot. An unknown type
        /// returns 9.
        /// </summary>
        private int
            Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                ClientTask myTask,
                ref int iFlagReadWrite,
                ref string Value)
        {
            if (myTask.m_AlgorithmCode == 0x19)
                Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
            else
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

            return 0;
        }

        /// <summary>
        /// UnpackAnswer calls this when m_UnitsID is 36. It returns 11 without setting Value or
        /// Unit, and UnpackAnswer passes that code back.
        /// </summary>
        private int
            SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                ClientTask myTask, UzelDesc myUzel,
                ref int iFlagReadWrite,
                ref string Value,
                ref string Unit)
        {
            return 11;
        }

        /// <summary>
        /// Builds the no-data row for a time-keyed archive. It holds the last second of the task's
        /// period (TimeStampNext minus one second) as the date field, the DopUkazatel field and the
        /// no-data text, so the row has the same shape as a decoded record.
        /// </summary>
        private string GetWrongDate(ClientTask clientTask, DateTime myDate)
        {
            var s = Sp3DriverHelper.FormatDateTime(clientTask.TimeStampNext.AddSeconds(-1), true, 1)
                    + "\t" + "DopUkazatel" + "\f";
            s += "\t" + "Нет данных" + "\f";
            return s;
        }

        /// <summary>
        /// Entry point for a reply. It returns 0 when m_Answer holds a result or when a retry is
        /// wanted, 100 or 101 with a text answer when the device refuses, and other codes passed up
        /// from the helpers. Error replies must be handled before the format branches, because
        /// those branches assume the reply's first byte was the expected function code.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel,
            byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            var iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            var strValue = "";
            double dValue = 0;
            int i, ret;
            var Value = "";
            var Unit = "";
            // 50 or 52 here means an error reply with an unlisted code or an unexpected first
            // byte; 53 means error code 3.
            ret = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            if (ret == 50 || ret == 52)
            {
                // Retries happen only when the first element of ProductVersion is 4 or more and
                // IsParseOnly is false.
                if (myTask.ProductVersion[0] >= 4 && !myTask.IsParseOnly)
                {
                    string m_retry;
                    var m_len = myTask.m_mLen.ToString();
                    var m_start = myTask.m_mStart.ToString();

                    int newRetry;
                    // The counter in TempData keeps counting only while the same m_mLen and
                    // m_mStart are requested; a new pair restarts it at 1 and stores that pair.
                    // Example: three failures for the same record give counts 1, 2 and 3. The
                    // first two return 0 with bClear set, and the third falls through to the error
                    // text.
                    if (myTask.TempData.TryGetValue("Retry", out m_retry) && myTask.TempData.Get("m_mLen") == m_len &&
                        myTask.TempData.Get("m_mStart") == m_start)
                        newRetry = int.Parse(m_retry) + 1;
                    else
                    {
                        newRetry = 1;
                        myTask.TempData["m_mLen"] = m_len;
                        myTask.TempData["m_mStart"] = m_start;
                    }

                    myTask.TempData["Retry"] = newRetry.ToString();
                    if (newRetry < 3)
                    {
                        myTask.bClear = true;
                        return 0;
                    }
                }
            }

            // When retries are used up or do not apply, a read is reported as not supported with
            // 101, and a write as rejected with 100.
            if (ret == 50 || ret == 52)
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\t" + "Функция не поддерживается" + "\f";
                    myTask.bClear = false;
                    return 101;
                }

                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\f";
                myTask.bClear = false;
                return 100;
            }

            if (ret == 53) //Если ответ содержит ошибку
            {
                //Недопустимый диапазон аргументов (для получения архивов)
                if ((myTask.m_Format == 15 || myTask.m_Format == 16) && (myTask.m_mLen != 0 || myTask.m_mStart != 0))
                {
                    // An error-3 reply to a positioned archive request produces a no-data row and
                    // status 0, so the caller receives a row instead of a failure.
                    var dt = myTask.taskTime;
                    // Format 16 keys the row by m_mStart, while format 15 rows get the period's
                    // last second through GetWrongDate.
                    if (myTask.m_Format == 16)
                    {
                        //Инициализация результата
                        myTask.m_Answer = $"\t{myTask.m_mStart}" + "\f";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                        myTask.m_Answer += "\t" + "Нет данных" + "\f";
                    }
                    else
                    {
                        dt = myTask.taskTime;
                        myTask.m_Answer = GetWrongDate(myTask, dt);
                    }

                    myTask.bClear = false;
                    return 0;
                }

                // Other error-3 replies also return 0, unlike the 50/52 path, with only the text
                // answer set.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\t" + "Функция не поддерживается" + "\f";
                    myTask.bClear = false;
                    return 0;
                }

                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\f";
                myTask.bClear = false;
                return 0;
            }

            // Codes 2 and 51 from CheckAnswer stop here.
            if (ret != 0)
                return ret;

            if (myTask.m_Format == 15 || myTask.m_Format == 16)
            {
                // Zero length and zero start is the header request (0x11). Its reply body is not
                // decoded, and the fixed column header from FillStruct is returned instead.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }

                DateTime dt;
                switch (myTask.m_ReadCode) //Код вида архива
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        // Kinds 0-3 are time-keyed records. Bytes 2-5 hold the record time in
                        // seconds, followed by floats at 6-9 and 10-13 and a 16-bit value at
                        // 14-15.
                        if (Answer.GetSize() < 2) return 51;
                        // 0xC1 is the archive code 0x41 with the error bit set. Such a reply
                        // produces the no-data row for the period.
                        if (Answer.GetAt(0) == 0xC1)
                        {
                            var code = Answer.GetAt(1);
                            myTask.m_Answer = GetWrongDate(myTask, myTask.taskTime);
                            myTask.bClear = false;
                        }
                        else
                        {
                            // The minimum sizes follow the record layouts: 16 bytes for kind 3, 24
                            // for kind 0 (two 16-bit values and one 32-bit value more), and 28 for
                            // kinds 1 and 2 (three 32-bit values more).
                            if (Answer.GetSize() < (myTask.m_ReadCode == 3 ? 16 : myTask.m_ReadCode == 0 ? 24 : 28)) return 51;
                            // Bytes 2-5 form a big-endian seconds count; for example, 00 00 0E 10
                            // is 3600.
                            dwValue = Answer.GetAt(2);
                            dwValue = (dwValue << 8) | Answer.GetAt(3);
                            dwValue = (dwValue << 8) | Answer.GetAt(4);
                            dwValue = (dwValue << 8) | Answer.GetAt(5);
                            dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                            var tsdt = myTask.taskTime;
                            var match = true;
                            // A record dated inside [TimeStamp, TimeStampNext) is accepted and
                            // reported at the period's last second; a record outside that window
                            // produces the no-data row. Example: with a 10:00-11:00 window, a
                            // record at 10:59:30 is reported as 10:59:59.
                            if (myTask.TimeStamp <= dt && dt < myTask.TimeStampNext)
                            {
                                match = true;
                                dt = myTask.TimeStampNext.AddSeconds(-1);
                            }
                            else
                            {
                                match = false;
                            }

                            if (match)
                            {
                                myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dt, true, 1);
                                myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                                myTask.m_Answer += "\t" +
                                                   BitConverter.ToSingle(
                                                           Answer.Skip(6).Take(4).Reverse().ToArray(), 0)
                                                       .ToString(
                                                           "G7", CultureInfo.InvariantCulture) + "\f";
                                myTask.m_Answer += "\t" +
                                                   BitConverter.ToSingle(
                                                           Answer.Skip(10).Take(4).Reverse().ToArray(), 0)
                                                       .ToString(
                                                           "G7", CultureInfo.InvariantCulture) + "\f";
                                myTask.m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(14).Take(2).Reverse().ToArray(), 0)}" +
                                                   "\f";
                                // The tail depends on the kind. Kind 0 adds 16-bit values at 16-17
                                // and 18-19 and a 32-bit value at 20-23; kind 3 adds nothing;
                                // kinds 1 and 2 add 32-bit values at 16-19, 20-23 and 24-27.
                                switch (myTask.m_ReadCode)
                                {
                                    case 0:
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt16(Answer.Skip(16).Take(2).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt16(Answer.Skip(18).Take(2).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt32(Answer.Skip(20).Take(4).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        break;
                                    case 3:
                                        break;
                                    default:
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt32(Answer.Skip(16).Take(4).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt32(Answer.Skip(20).Take(4).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        myTask.m_Answer +=
                                            $"\t{BitConverter.ToUInt32(Answer.Skip(24).Take(4).Reverse().ToArray(), 0)}" +
                                            "\f";
                                        break;
                                }

                                myTask.bClear = false;
                            }
                            else
                            {
                                myTask.m_Answer = GetWrongDate(myTask, myTask.taskTime);
                                myTask.bClear = false;
                            }
                        }

                        break;
                    case 6:
                        var size6 = Answer.GetSize();
                        // Kind 6 records need 22 bytes: start and end seconds at 2-5 and 6-9, a
                        // 32-bit value at 10-13, and floats at 14-17 and 18-21.
                        if (Answer.GetSize() < 22) return 51;
                        // Positioned records are keyed by m_mStart and followed by the DopUkazatel
                        // field, which matches the rows built on error 3.
                        myTask.m_Answer = $"\t{myTask.m_mStart}" + "\f";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                        var testRes6 = true;
                        // If bytes 2-21 are all zero the slot is empty, and only the no-data text
                        // is added.
                        if (Answer.GetAt(2) == 0x00 && Answer.GetAt(3) == 0x00 && Answer.GetAt(4) == 0x00 &&
                            Answer.GetAt(5) == 0x00 && Answer.GetAt(6) == 0x00 && Answer.GetAt(7) == 0x00 &&
                            Answer.GetAt(8) == 0x00 && Answer.GetAt(9) == 0x00 && Answer.GetAt(10) == 0x00 &&
                            Answer.GetAt(11) == 0x00 && Answer.GetAt(12) == 0x00 && Answer.GetAt(13) == 0x00 &&
                            Answer.GetAt(14) == 0x00 && Answer.GetAt(15) == 0x00 && Answer.GetAt(16) == 0x00 &&
                            Answer.GetAt(17) == 0x00 && Answer.GetAt(18) == 0x00 && Answer.GetAt(19) == 0x00 &&
                            Answer.GetAt(20) == 0x00 && Answer.GetAt(21) == 0x00)
                        {
                            testRes6 = false;
                        }

                        if (!testRes6)
                        {
                            myTask.m_Answer += "\t" + "Нет данных" + "\f";
                            myTask.bClear = false;
                        }
                        else
                        {
                            dwValue = Answer.GetAt(2);
                            dwValue = (dwValue << 8) | Answer.GetAt(3);
                            dwValue = (dwValue << 8) | Answer.GetAt(4);
                            dwValue = (dwValue << 8) | Answer.GetAt(5);
                            // A zero time gives an empty field instead of a date, so the column
                            // count stays the same.
                            if (dwValue != 0)
                            {
                                dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(dt, true, 0); //метка времени
                            }
                            else myTask.m_Answer += "\t" + "" + "\f";

                            dwValue = Answer.GetAt(6);
                            dwValue = (dwValue << 8) | Answer.GetAt(7);
                            dwValue = (dwValue << 8) | Answer.GetAt(8);
                            dwValue = (dwValue << 8) | Answer.GetAt(9);
                            if (dwValue != 0)
                            {
                                dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(dt, true, 0); //метка времени
                            }
                            else myTask.m_Answer += "\t" + "" + "\f";

                            myTask.m_Answer +=
                                $"\t{BitConverter.ToUInt32(Answer.Skip(10).Take(4).Reverse().ToArray(), 0)}" +
                                "\f";
                            myTask.m_Answer +=
                                "\t" + BitConverter.ToSingle(
                                        Answer.Skip(14).Take(4).Reverse().ToArray(), 0)
                                    .ToString("G7", CultureInfo.InvariantCulture) + "\f";
                            myTask.m_Answer +=
                                "\t" + BitConverter.ToSingle(
                                        Answer.Skip(18).Take(4).Reverse().ToArray(), 0)
                                    .ToString("G7", CultureInfo.InvariantCulture) + "\f";
                            myTask.bClear = false;
                        }

                        break;
                    case 5:
                        // Kind 5 has start and end seconds at 2-5 and 6-9 and one byte at 10, so
                        // 11 bytes is the minimum.
                        if (Answer.GetSize() < 11) return 51;
                        myTask.m_Answer = $"\t{myTask.m_mStart}" + "\f";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                        var testRes5 = true;
                        // If bytes 2-10 are all zero, the no-data text is used.
                        if (Answer.GetAt(2) == 0x00 && Answer.GetAt(3) == 0x00 && Answer.GetAt(4) == 0x00 &&
                            Answer.GetAt(5) == 0x00 && Answer.GetAt(6) == 0x00 && Answer.GetAt(7) == 0x00 &&
                            Answer.GetAt(8) == 0x00 && Answer.GetAt(9) == 0x00 && Answer.GetAt(10) == 0x00)
                        {
                            testRes5 = false;
                        }

                        if (!testRes5)
                        {
                            myTask.m_Answer += "\t" + "Нет данных" + "\f";
                            myTask.bClear = false;
                        }
                        else
                        {
                            dwValue = Answer.GetAt(2);
                            dwValue = (dwValue << 8) | Answer.GetAt(3);
                            dwValue = (dwValue << 8) | Answer.GetAt(4);
                            dwValue = (dwValue << 8) | Answer.GetAt(5);
                            if (dwValue != 0)
                            {
                                dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(dt, true, 0); //метка времени
                            }
                            else myTask.m_Answer += "\t" + "" + "\f";

                            dwValue = Answer.GetAt(6);
                            dwValue = (dwValue << 8) | Answer.GetAt(7);
                            dwValue = (dwValue << 8) | Answer.GetAt(8);
                            dwValue = (dwValue << 8) | Answer.GetAt(9);
                            if (dwValue != 0)
                            {
                                dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(dt, true, 0); //метка времени
                            }
                            else myTask.m_Answer += "\t" + "" + "\f";

                            // The byte at index 10 is printed as a decimal number.
                            myTask.m_Answer += $"\t{Answer.GetAt(10)}" + "\f";
                            myTask.bClear = false;
                        }

                        break;
                    case 4:
                        // Kind 4 has a time at bytes 2-5 and one byte at index 6. If bytes 2-6 are
                        // all zero, there is no data.
                        if (Answer.GetSize() < 7) return 51;
                        myTask.m_Answer = $"\t{myTask.m_mStart}" + "\f";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                        var testRes4 = true;
                        if (Answer.GetAt(2) == 0x00 && Answer.GetAt(3) == 0x00 && Answer.GetAt(4) == 0x00 &&
                            Answer.GetAt(5) == 0x00 && Answer.GetAt(6) == 0x00)
                        {
                            testRes4 = false;
                        }

                        if (!testRes4)
                        {
                            myTask.m_Answer += "\t" + "Нет данных" + "\f";
                            myTask.bClear = false;
                        }
                        else
                        {
                            dwValue = Answer.GetAt(2);
                            dwValue = (dwValue << 8) | Answer.GetAt(3);
                            dwValue = (dwValue << 8) | Answer.GetAt(4);
                            dwValue = (dwValue << 8) | Answer.GetAt(5);
                            if (dwValue != 0)
                            {
                                dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(dt, true, 0); //метка времени
                            }
                            else myTask.m_Answer += "\t" + "" + "\f";

                            myTask.m_Answer += $"\t{Answer.GetAt(6)}" + "\f";
                            myTask.bClear = false;
                        }

                        break;
                    case 7:
                        // CheckAnswer has already required two bytes, so Take(size - 2) is never
                        // negative. The text ends at the first zero byte and is decoded with code
                        // page 1251.
                        var size = Answer.GetSize();
                        myTask.m_Answer = $"\t{myTask.m_mStart}" + "\f";
                        myTask.m_Answer += "\t" + "DopUkazatel" + "\f";
                        myTask.m_Answer += "\t" + StringHelper.StringFromBytes(1251,
                                               Answer.Skip(2).Take(size - 2).TakeWhile(c => c != 0).ToArray(), 0) +
                                           "\f";
                        myTask.bClear = false;
                        break;
                    default:
                        // Any other archive kind returns 14 without changing m_Answer.
                        return 14;
                }

                return 0;
            }

            // For non-archive formats the value is decoded first and formatted afterwards.
            ret = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);

            // 22 marks a wrong register count in a write echo, which is reported the same way as a
            // rejected write.
            if (ret == 22)
            {
                myTask.m_Answer = "\t" + "Данные отвергнуты" + "\f";
                myTask.bClear = false;
                return 100;
            }

            if (ret != 0)
                return ret;

            if (myTask.m_UnitsID != 36) //Нет спец. алгоритма
            {
                // A linear search for the task's units id. The loop index is kept, so reaching the
                // end means no match, and 6 is returned before any value is formatted.
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                        break;
                    }

                if (i == Sp3DriverHelper.GetSize(Units))
                    return 6;
                ret = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                    ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (ret != 0)
                    return ret;
            }
            else
            {
                ret = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                    ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (ret != 0)
                    return ret;
            }

            // The result is a tab, the value, a tab, the unit and a form feed; for example, value
            // 300 with unit U gives \t300\tU\f.
            myTask.m_Answer = $"\t{Value}" + "\t" + Unit + "\f";
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// Appends a write frame for the task's format to Request. It returns 0, 13 when NewValue
        /// does not parse, or 38 for a format with no write layout. The register address m_ReadCode
        /// goes high byte first, and values are written big-endian. For formats 1 and 3 the parsed
        /// value is also left in m_Answer, where UnpackFormat reads it back when the echo arrives.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel,
            List<byte> Request,
            string NewValue)
        {
            // Input such as 1,5 reaches Scanf as 1.5.
            NewValue = NewValue.Replace(",", ".");
            byte bVal;
            ushort shVal;
            DateTime dt;
            uint dwVal;
            float flVal;
            // With algorithm 0x19 the input is a date, converted to seconds and written as a
            // number. This mirrors the read-side conversion in Algoritm.
            if (myTask.m_AlgorithmCode == 0x19)
            {
                if (!(NewValue.Scanf(out dt))) return 13;
                dwVal = dt.DateToSecs();
                NewValue = dwVal.ToString();
            }

            switch (myTask.m_Format)
            {
                case 1:
                    // The frame is code 0x10, register high and low, register count 0x0002, byte
                    // count 4, then the value high byte first. Example: 300 at register 266 gives
                    // 10 01 0A 00 02 04 00 00 01 2C.
                    Request.Add(0x10);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!(NewValue.Scanf(out dwVal))) return 13;
                    Request.Add((byte) (dwVal >> 24));
                    Request.Add((byte) (dwVal >> 16));
                    Request.Add((byte) (dwVal >> 8));
                    Request.Add((byte) dwVal);
                    myTask.m_Answer = dwVal.ToString();
                    break;
                case 3:
                    Request.Add(0x10);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!(NewValue.Scanf(out flVal))) return 13;
                    // GetBytes gives host byte order, so reversing yields big-endian on a
                    // little-endian host, matching the reversal used when reading.
                    Request.AddRange(BitConverter.GetBytes(flVal).Reverse().ToArray());
                    myTask.m_Answer = flVal.Format();
                    break;
                case 5:
                    // This is a single-register write: code 6, the register, a high byte of 0,
                    // then the byte value. CheckAnswer expects 6 back for a format 5 write.
                    Request.Add(0x06);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    if (!(NewValue.Scanf(out bVal))) return 13;
                    Request.Add(0x00);
                    Request.Add(bVal);
                    break;
                case 9:
                    Request.Add(0x06);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    // The 16-bit value is sent high byte first; for example, 4660 becomes 12 34.
                    if (!(NewValue.Scanf(out shVal))) return 13;
                    Request.Add((byte) (shVal >> 8));
                    Request.Add((byte) shVal);
                    break;
                default:
                    // Only formats 1, 3, 5 and 9 can be written.
                    return 38;
            }

            return 0;
        }

        /// <summary>
        /// Appends the read frame for the task's format and returns 0. It returns 2 for an unknown
        /// format, 39 when m_mLen is -1 on an archive format, and 40 for a task date before 1970.
        /// Plain reads are a function code, the register high and low, and a register count: 2 for
        /// 32-bit formats, 1 for 16-bit formats and 4 for format 17. The code chosen for each
        /// format must match the one CheckAnswer expects for that format.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel,
            List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                case 2:
                case 4:
                    Request.Add(0x04);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 1:
                case 3:
                    Request.Add(0x03);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x04);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                case 13:
                    // Format 13 is a bare 0x11 request with no address. Its reply is the text that
                    // UnpackFormat decodes.
                    Request.Add(0x11);
                    break;
                case 14:
                    Request.Add(0x03);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x02);
                    break;
                case 15:
                    if (myTask.m_mLen == -1) return 39;
                    // Zero length and zero start request the header with 0x11, which UnpackAnswer
                    // answers from FillStruct.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(0x11);
                    else
                    {
                        var arm_year = 0;
                        // Time-keyed archive request: 0x41, the archive kind from m_ReadCode, 00
                        // 01, 0x01, then taskTime as second, minute, hour, day, month and a
                        // one-byte year.
                        Request.Add(0x41);
                        Request.Add((byte) (myTask.m_ReadCode >> 8));
                        Request.Add((byte) myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x01);
                        Request.Add((byte) myTask.taskTime.GetSecond());
                        Request.Add((byte) myTask.taskTime.GetMinute());
                        Request.Add((byte) myTask.taskTime.GetHour());
                        Request.Add((byte) myTask.taskTime.GetDay());
                        Request.Add((byte) myTask.taskTime.GetMonth());

                        arm_year = myTask.taskTime.GetYear();
                        // Years are sent as an offset, subtracting 1900 for 1970-1999 and 2000 for
                        // later years; for example, 1998 becomes 98 and 2024 becomes 24. Earlier
                        // years return 40.
                        if (arm_year >= 1970 && arm_year <= 1999) Request.Add((byte) (arm_year - 1900));
                        if (arm_year > 1999) Request.Add((byte) (arm_year - 2000));
                        if (arm_year < 1970)
                            return 40; //Дата вне допустимого диапазона
                    }

                    break;
                case 16:
                    if (myTask.m_mLen == -1) return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        Request.Add(0x11);
                    else
                    {
                        // Index archive request: the same head with 0x00 instead of 0x01, then
                        // m_mStart as a 16-bit record index, high byte first. UnpackAnswer uses
                        // m_mStart as the row key.
                        Request.Add(0x41);
                        Request.Add((byte) (myTask.m_ReadCode >> 8));
                        Request.Add((byte) myTask.m_ReadCode);
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x00);
                        Request.Add((byte) (myTask.m_mStart >> 8));
                        Request.Add((byte) myTask.m_mStart);
                    }

                    break;
                case 17:
                    // Four registers give the eight data bytes that the format 17 branch of
                    // UnpackFormat reads at bytes 2-9.
                    Request.Add(0x04);
                    Request.Add((byte) (myTask.m_ReadCode >> 8));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0x00);
                    Request.Add(0x04);
                    break;

                default:
                    return 2;
            }

            return 0;
        }
    }
}
