/*
 * Builds request frames that read or write device registers and archive records, and turns the
 * device's replies into tab-separated text rows stored in the task's m_Answer. FillRequestRead and
 * FillRequestWrite pick the function code and payload from the task's format. UnpackAnswer first
 * checks the reply's function byte with CheckAnswer. It then either decodes an archive record
 * (formats 15 and 16) field by field, or decodes one value through UnpackFormat and prints it with
 * Algoritm, or with SpecAlgoritm for units id 36. The ClientTask is the shared state: its format,
 * codes, archive start and length and period bounds drive both directions, and for 32-bit writes
 * m_Answer carries the written value until the acknowledgement is unpacked.
 */
namespace ObvaTo.Drivers.ObvaTo3
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ObvaTo.Data;
    using ObvaTo.Data.Transport;
    using static Sp3DriverHelper;

    /// <summary>
    /// Driver whose reply bytes begin at the function code: index 0 is the function, index 1 is the
    /// byte count or the high byte of the echoed address, and data follows. Multi-byte fields are
    /// big-endian; they are reversed before BitConverter, which reads them little-endian on
    /// little-endian hosts.
    /// </summary>
    class Sp3Driver_Ursv5xxC : Sp3Driver
    {
        /// <summary>
        /// Result codes returned by the methods below; 0 is success. UnpackAnswer passes most other
        /// codes straight back, except exception replies and a wrong register count in a write
        /// acknowledgement, which it turns into a text row plus code 100 or 101.
        /// </summary>
        const int ERROR_UNPACK_NO_ERROR = 0;
        const int ERROR_UNPACK_UNKNOWN_FORMAT = 2;
        const int ERROR_UNPACK_WRONG_UNITS = 6;
        const int ERROR_UNPACK_UNKNOWN_DATA_TYPE = 9;
        const int ERROR_UNPACK_WRONG_PARAMETR = 11;
        const int ERROR_UNPACK_UNKNOWN_UNITS = 12;
        const int ERROR_WRITE_DATE_FORMAT = 13;
        const int ERROR_UNPACK_WRONG_READ_CODE = 14;
        const int ERROR_UNPACK_WRONG_SIZE = 22;
        const int ERROR_UNPACK_SCANF = 23;
        const int ERROR_WRITE_WRONG_FORMAT = 38;
        const int ERROR_UNPACK_UNIQUE_PARAMETR = 39;
        const int ERROR_UNPACK_BAD_YEAR = 40;
        const int ERROR_UNPACK_ERROR_FLAG = 50;
        const int ERROR_UNPACK_SIZE = 51;
        const int ERROR_UNPACK_WRONG_READWRITE = 52;
        const int ERROR_UNPACK_WRONG_CODE = 53;
        const int ERROR_UNPACK_WRONG_BYTE_COUNT = 54;
        const int ERROR_UNPACK_INVALID_DATA = 60;
        /// <summary>
        /// Returned after an exception reply to a write, or when a write acknowledgement reports
        /// the wrong register count; m_Answer then holds the rejection text.
        /// </summary>
        const int ERROR_UNPACK_INVALID_DATA_WRITE = 100;
        /// <summary>
        /// UnpackAnswer returns this when a read (iFlagReadWrite 0) gets an exception reply;
        /// m_Answer then holds the unsupported-function text.
        /// </summary>
        const int ERROR_UNPACK_FOR_WRITE = 101;

        /// <summary>
        /// Writes the column header row for the archive selected by m_ReadCode; it is used when the
        /// archive request had zero start and zero length. Each label is preceded by a tab and
        /// followed by the split symbol. The label count matches the value fields UnpackAnswer
        /// emits for the same read code, e.g. 18 for codes 0 to 2: two counters plus four channels
        /// of four values each. Read codes above 15 leave m_Answer unchanged.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                // Codes 0 to 2 share one layout: two general counters, then four channel groups of
                // four columns each.
                case 0:
                case 1:
                case 2:
                    myTask.m_Answer = "\tОбщиеНС" + C2ModbusMap.SplitSymbolCString +
                                    "\tОтказы" + C2ModbusMap.SplitSymbolCString +
                                    "\tV1плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV1минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tTотк1" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС1" + C2ModbusMap.SplitSymbolCString +
                                    "\tV2плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV2минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tTотк2" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС2" + C2ModbusMap.SplitSymbolCString +
                                    "\tV3плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV3минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tTотк3" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС3" + C2ModbusMap.SplitSymbolCString +
                                    "\tV4плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV4минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tTотк4" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС4" + C2ModbusMap.SplitSymbolCString;
                    break;
                // Code 3 drops the third label of every channel group, matching the float, float,
                // 16-bit groups that UnpackAnswer decodes for this code.
                case 3:
                    myTask.m_Answer = "\tОбщиеНС" + C2ModbusMap.SplitSymbolCString +
                                    "\tОтказы" + C2ModbusMap.SplitSymbolCString +
                                    "\tV1плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV1минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС1" + C2ModbusMap.SplitSymbolCString +
                                    "\tV2плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV2минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС2" + C2ModbusMap.SplitSymbolCString +
                                    "\tV3плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV3минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС3" + C2ModbusMap.SplitSymbolCString +
                                    "\tV4плюс" + C2ModbusMap.SplitSymbolCString +
                                    "\tV4минус" + C2ModbusMap.SplitSymbolCString +
                                    "\tНС4" + C2ModbusMap.SplitSymbolCString;
                    break;
                // Six columns, matching the two timestamps, the 32-bit value, the two floats and
                // the 16-bit value decoded for codes 4 to 7.
                case 4:
                case 5:
                case 6:
                case 7:
                    myTask.m_Answer = "\tДатаВремяНачала" + C2ModbusMap.SplitSymbolCString +
                                    "\tДатаВремяОкончания" + C2ModbusMap.SplitSymbolCString +
                                    "\tВремяДозирования" + C2ModbusMap.SplitSymbolCString +
                                    "\tЗаданнаяДоза" + C2ModbusMap.SplitSymbolCString +
                                    "\tИзмереннаяДоза" + C2ModbusMap.SplitSymbolCString +
                                    "\tДозатор" + C2ModbusMap.SplitSymbolCString;
                    break;
                // Four columns, matching the two timestamps and the two 16-bit words decoded for
                // codes 8 to 13.
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    myTask.m_Answer = "\tДатаВремяОкончания" + C2ModbusMap.SplitSymbolCString +
                                    "\tДатаВремяНачала" + C2ModbusMap.SplitSymbolCString +
                                    "\tТипНС" + C2ModbusMap.SplitSymbolCString +
                                    "\tНомерНС" + C2ModbusMap.SplitSymbolCString;
                    break;
                case 13:
                    myTask.m_Answer = "\tДатаВремяОкончания" + C2ModbusMap.SplitSymbolCString +
                                    "\tДатаВремяНачала" + C2ModbusMap.SplitSymbolCString +
                                    "\tТипОтказа" + C2ModbusMap.SplitSymbolCString +
                                    "\tНомерОтказа" + C2ModbusMap.SplitSymbolCString;
                    break;
                // Two columns, matching the timestamp and the 16-bit word decoded for code 14.
                case 14:
                    myTask.m_Answer = "\tДатаВремя" + C2ModbusMap.SplitSymbolCString +
                                    "\tРежим" + C2ModbusMap.SplitSymbolCString;
                    break;
                // One column for the text record decoded for code 15.
                case 15:
                    myTask.m_Answer = "\tДействие" + C2ModbusMap.SplitSymbolCString;
                    break;
            }
        }
        /// <summary>
        /// Works out the function code the reply must carry from the format and direction, and
        /// compares it with byte 0. Reads expect 0x03 or 0x04 and writes 0x10 or 0x06.
        /// Identification expects 0x11, and archive formats 15 and 16 expect 0x11 for the header
        /// request and 0x41 otherwise, matching FillRequestRead. Returns NO_ERROR on a match,
        /// INVALID_DATA or ERROR_FLAG for an exception reply, UNKNOWN_FORMAT for unlisted formats,
        /// and WRONG_READWRITE for any other function byte.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            byte bFunc;

            // Byte 0 is always read, and byte 1 is read for an exception, so a reply shorter than
            // two bytes is refused first.
            if (GetSize(Answer) < 2)
                return ERROR_UNPACK_SIZE;

            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 33:
                    // Holding-register formats: a read expects 0x03, and a write (iFlagReadWrite
                    // nonzero) expects 0x10, write multiple registers.
                    bFunc = (byte)((iFlag == 0) ? 0x03 : 0x10);
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                case 31:
                    // Input-register formats expect 0x04 whatever iFlagReadWrite is.
                    bFunc = 0x04;
                    break;
                case 32:
                    bFunc = (byte)((iFlag == 0) ? 0x04 : 0x10);
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                case 30:
                    // Single-register formats are written with 0x06, as FillRequestWrite does for
                    // formats 5 and 9.
                    bFunc = (byte)((iFlag == 0) ? 0x03 : 0x06);
                    break;
                case 13:
                    bFunc = 0x11;
                    break;
                case 15:
                case 16:
                    // Must agree with the request: FillRequestRead sends 0x11 when m_mLen and
                    // m_mStart are both zero, and 0x41 otherwise.
                    bFunc = (byte)(((m_mLen == 0) && (m_mStart == 0)) ? 0x11 : 0x41);
                    break;
                case 17:
                    bFunc = (byte)((iFlag == 0) ? 0x03 : 0x10);
                    break;
                case 20:
                case 22:
                case 23:
                case 24:
                    bFunc = (byte)((iFlag == 0) ? 0x04 : 0x10);
                    break;
                default:
                    return ERROR_UNPACK_UNKNOWN_FORMAT;
            }

            // A Modbus exception reply sets bit 0x80 of the function code, e.g. 0x83 for a failed
            // 0x03, and carries the exception code in byte 1.
            if (GetAt(Answer, 0) == bFunc)
                return ERROR_UNPACK_NO_ERROR;
            else if (GetAt(Answer, 0) == (bFunc | (byte)0x80))
            {
                bFunc = GetAt(Answer, 1);
                switch (bFunc)
                {
                    // Invalid-object and invalid-data exceptions get their own code because
                    // UnpackAnswer turns INVALID_DATA on formats 15 and 16 into a no-data row
                    // instead of an error.
                    case (byte)ErrModbusCode.ERR_INVALID_OBJECT:
                    case (byte)ErrModbusCode.ERR_INVALID_DATA:
                        return ERROR_UNPACK_INVALID_DATA;
                    default:
                        return ERROR_UNPACK_ERROR_FLAG;
                }
            }

            // Neither the expected code nor its exception form, e.g. a reply to a different
            // request.
            return ERROR_UNPACK_WRONG_READWRITE;
        }

        /// <summary>
        /// Decodes one value from a plain register reply into the ref slot for the format, and sets
        /// iDataType so Algoritm knows which slot to print. Read replies (iFlagReadWrite 0) carry
        /// the byte count at index 1 and data from index 2. Write acknowledgements echo the
        /// register address at 1–2 and the count or value at 3–4. So 32-bit formats parse the value
        /// back from m_Answer, where FillRequestWrite stored it, while single-register formats take
        /// it from the echo. Returns WRONG_SIZE when the echoed register count is wrong.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                         ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask,
                        byte[] Answer, ref int iFlagReadWrite)
        {
            uint l;

            switch (myTask.m_Format)
            {
                case 1:
                case 33:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 6)
                            return ERROR_UNPACK_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2–5 hold the value big-endian; reversing them lets BitConverter
                        // read it on a little-endian host, e.g. 00 00 01 2C gives 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        // The echoed start address must equal m_ReadCode, which FillRequestWrite
                        // also uses as the register address.
                        l = (uint)GetAt(Answer, 1);
                        l = (l << 8) | (uint)GetAt(Answer, 2);
                        if (l != myTask.m_ReadCode)
                            return ERROR_UNPACK_WRONG_CODE;

                        l = (uint)GetAt(Answer, 3);
                        l = (l << 8) | (uint)GetAt(Answer, 4);
                        // A 32-bit value spans two registers, so the acknowledged register count
                        // must be 2.
                        if (l != 0x02)
                            return ERROR_UNPACK_WRONG_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The acknowledgement carries no data, so the value reported is the text
                        // FillRequestWrite left in m_Answer.
                        if (Scanf(myTask.m_Answer, out dwValue) == false)
                            return ERROR_UNPACK_SCANF;
                    }
                    break;
                // Same decoding as formats 1 and 33; only the function code that CheckAnswer
                // expects differs.
                case 2:
                case 32:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 6)
                            return ERROR_UNPACK_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        l = (uint)GetAt(Answer, 1);
                        l = (l << 8) | (uint)GetAt(Answer, 2);
                        if (l != myTask.m_ReadCode)
                            return ERROR_UNPACK_WRONG_CODE;

                        l = (uint)GetAt(Answer, 3);
                        l = (l << 8) | (uint)GetAt(Answer, 4);
                        if (l != 0x02)
                            return ERROR_UNPACK_WRONG_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (Scanf(myTask.m_Answer, out dwValue) == false)
                            return ERROR_UNPACK_SCANF;
                    }
                    break;
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 6)
                            return ERROR_UNPACK_SIZE;

                        // The same four big-endian bytes read as an IEEE single-precision float.
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        l = (uint)GetAt(Answer, 1);
                        l = (l << 8) | (uint)GetAt(Answer, 2);
                        // iStage 0 compares the echoed address with m_ReadCode; any later stage
                        // compares it with m_WriteCode.
                        if (myTask.iStage == 0)
                        {
                            if (l != myTask.m_ReadCode)
                                return ERROR_UNPACK_WRONG_CODE;
                        }
                        else
                        {
                            if (l != myTask.m_WriteCode)
                                return ERROR_UNPACK_WRONG_CODE;
                        }

                        l = (uint)GetAt(Answer, 3);
                        l = (l << 8) | (uint)GetAt(Answer, 4);
                        if (l != 0x02)
                            return ERROR_UNPACK_WRONG_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (Scanf(myTask.m_Answer, out flValue) == false)
                            return ERROR_UNPACK_SCANF;
                    }
                    break;
                // Input-register float with no write branch; CheckAnswer expects 0x04 for this
                // format in either direction.
                case 4:
                    if (GetSize(Answer) < 6)
                        return ERROR_UNPACK_SIZE;

                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                // One register: byte 1 must be the byte count 2, and the value is the low byte at
                // index 3. The high byte at index 2 is dropped, e.g. 00 2A gives 42.
                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 4)
                            return ERROR_UNPACK_SIZE;

                        if (GetAt(Answer, 1) != 0x02)
                            return ERROR_UNPACK_WRONG_BYTE_COUNT;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = GetAt(Answer, 2 + 1);
                    }
                    else
                    {
                        // A 0x06 acknowledgement echoes the address at 1–2 and the written
                        // register at 3–4; its low byte at index 4 is the value.
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        l = (uint)(GetAt(Answer, 1));
                        l = ((l << 8) | (uint)(GetAt(Answer, 2)));
                        if (l != myTask.m_ReadCode)
                            return ERROR_UNPACK_WRONG_CODE;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = GetAt(Answer, 2 + 2);
                    }
                    break;
                case 6:
                    if (GetSize(Answer) < 4)
                        return ERROR_UNPACK_SIZE;

                    if (GetAt(Answer, 1) != 0x02)
                        return ERROR_UNPACK_WRONG_BYTE_COUNT;

                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = GetAt(Answer, 2 + 1);
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 4)
                            return ERROR_UNPACK_SIZE;

                        if (GetAt(Answer, 1) != 0x02)
                            return ERROR_UNPACK_WRONG_BYTE_COUNT;

                        // Whole register at bytes 2–3, big-endian, e.g. 01 02 gives 258.
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        l = (uint)(GetAt(Answer, 1));
                        l = ((l << 8) | (uint)(GetAt(Answer, 2)));
                        if (l != myTask.m_ReadCode)
                            return ERROR_UNPACK_WRONG_CODE;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The written 16-bit value as echoed at bytes 3–4.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if (GetSize(Answer) < 4)
                        return ERROR_UNPACK_SIZE;

                    if (GetAt(Answer, 1) != 0x02)
                        return ERROR_UNPACK_WRONG_BYTE_COUNT;

                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                // Identification reply: text from index 2 up to the first zero byte, or to the end
                // if there is none, decoded with code page 1251.
                case 13:
                    if (GetSize(Answer) < 2)
                        return ERROR_UNPACK_SIZE;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile((byte c) => c != 0).ToArray(), 0);
                    break;
                case 24:
                    if (iFlagReadWrite == 0)
                    {
                        if (GetSize(Answer) < 10)
                            return ERROR_UNPACK_SIZE;

                        // Ten bytes: function, byte count, a signed 32-bit integer at 2–5 and a
                        // float at 6–9, added into one double, e.g. 12 and 0.25 give 12.25.
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue = dValue + BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (GetSize(Answer) < 5)
                            return ERROR_UNPACK_SIZE;

                        l = (uint)(GetAt(Answer, 1));
                        l = ((l << 8) | (uint)(GetAt(Answer, 2)));
                        // Unlike formats 1 to 3, the acknowledgement is compared with m_WriteCode
                        // and must report four registers.
                        if (l != myTask.m_WriteCode)
                            return ERROR_UNPACK_WRONG_CODE;

                        l = (uint)(GetAt(Answer, 3));
                        l = ((l << 8) | (uint)(GetAt(Answer, 4)));
                        if (l != 0x04)
                            return ERROR_UNPACK_WRONG_SIZE;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (Scanf(myTask.m_Answer, out dValue) == false)
                            return ERROR_UNPACK_SCANF;
                    }
                    break;
                default:
                    return ERROR_UNPACK_UNKNOWN_FORMAT;
            }

            return ERROR_UNPACK_NO_ERROR;
        }

        /// <summary>
        /// Turns the decoded value into text. With algorithm DirectWithSecondsToDate, dwValue is
        /// taken as device seconds and printed as a day, month and time, whatever iDataType says.
        /// Otherwise the slot named by iDataType is printed. Floats and doubles use G7 with the
        /// invariant culture, so the decimal separator is a dot. t0_Unknown and unlisted types give
        /// UNKNOWN_DATA_TYPE.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask,
                     ref int iFlagReadWrite, ref string Value)
        {
            if (myTask.m_AlgorithmCode == (byte)ConversionAlgorithmEnum.DirectWithSecondsToDate)
                Value = FormatDateTime(TranslateSecsToDate(dwValue), false, EnumDateFormat.ddmm_HHMMSS);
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
                        return ERROR_UNPACK_UNKNOWN_DATA_TYPE;
                }

            return ERROR_UNPACK_NO_ERROR;
        }
        /// <summary>
        /// Used instead of Algoritm when the task's units id is 36. The unit text comes from the
        /// node's m_iUnits1, and the value is rescaled to match it, with the parameter chosen by
        /// m_ParPar. Parameters other than 1021, 1006–1008 and 1017 give WRONG_PARAMETR.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
                         ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
                         ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            switch (myTask.m_ParPar)
            {
                // 1021 comes from the float slot. Unit setting 1 keeps it as is. Setting 2
                // multiplies by 1000 and divides by 60, e.g. 1.2 gives 20. Setting 3 divides by
                // 3600, e.g. 7.2 gives 0.002. Other settings fail with UNKNOWN_UNITS and Value
                // stays empty.
                case 1021:
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                            Unit = "м3/ч";
                            break;
                        case 2:
                            Unit = "л/мин";
                            flValue = flValue * 1000f;
                            flValue = flValue / 60.0f;
                            break;
                        case 3:
                            Unit = "м3/с";
                            flValue = flValue / 3600f;
                            break;
                        default:
                            return ERROR_UNPACK_UNKNOWN_UNITS;
                    }

                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;
                // Taken from dValue, which UnpackFormat fills only for format 24. Unit setting 2
                // multiplies by 1000, e.g. 1.5 gives 1500; any other setting keeps the value and
                // the cubic-metre unit.
                case 1006:
                case 1007:
                case 1008:
                    if (myUzel.m_iUnits1 == 2)
                    {
                        Unit = "л";
                        dValue = dValue * 1000.0;
                    }
                    else
                        Unit = "м3";

                    // G8 keeps one more significant digit than the G7 used elsewhere.
                    Value = dValue.ToString("G8", CultureInfo.InvariantCulture);
                    break;

                // Same rescaling as above, applied to the float slot.
                case 1017:
                    if (myUzel.m_iUnits1 == 2)
                    {
                        Unit = "л";
                        flValue = flValue * 1000.0f;
                    }
                    else
                        Unit = "м3";

                    Value = flValue.ToString("G8", CultureInfo.InvariantCulture);
                    break;

                default:
                    return ERROR_UNPACK_WRONG_PARAMETR;
            }

            return ERROR_UNPACK_NO_ERROR;
        }
        /// <summary>
        /// Builds a no-data archive row stamped at the end of the period that holds myDate. Read
        /// code 0 rounds to the end of that hour, e.g. 14:20:05 gives 14:59:59; any other code
        /// rounds to 23:59:59 of that day. The row has the same leading shape as a real record: the
        /// date, the marker column, then the no-data text in place of values.
        /// </summary>
        string GetWrongDate(DateTime myDate, int ReadCode)
        {
            string sValue;

            if (ReadCode == 0)
                sValue = FormatDateTime(new DateTime(GetYear(myDate), GetMonth(myDate), GetDay(myDate), GetHour(myDate), 59, 59), true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss);
            else
                sValue = FormatDateTime(new DateTime(GetYear(myDate), GetMonth(myDate), GetDay(myDate), 23, 59, 59), true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss);

            sValue = sValue + "\t" +
                      "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

            sValue = sValue + "\t" +
                      "Нет данных" + C2ModbusMap.SplitSymbolCString;

            return sValue;
        }

        /// <summary>
        /// Entry point for a device reply. It validates the reply, writes the task's text row into
        /// m_Answer and sets bClear to false. Formats 15 and 16 are decoded here by read code. All
        /// other formats go through UnpackFormat, then the units lookup with Algoritm, or
        /// SpecAlgoritm for units id 36, and end as a tab, value, tab, unit row. Error codes from
        /// the helpers are returned as they come.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // One slot per possible type; UnpackFormat fills only the one named by iDataType, and
            // the rest keep these zero or empty values.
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
            int iTemp;
            string Value = "";
            string UnitSI = "";
            string sValue;
            string sTemp;
            uint TempInt32;
            ushort TempInt16;
            byte TempInt8;
            DateTime myDate;
            bool bData;

            // ver4 88 skips decoding: the existing m_Answer is kept with a leading colon and
            // reported as success.
            if (myTask.ver4 == 88)
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;

                return ERROR_UNPACK_NO_ERROR;
            }

            // Only exception replies become text rows here; a short reply, unknown format or wrong
            // function byte is returned as the error code.
            iTemp = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
            if ((iTemp == ERROR_UNPACK_ERROR_FLAG) ||
                     (iTemp == ERROR_UNPACK_INVALID_DATA))
            {
                // For format 15, an invalid-data exception means the requested period has no
                // record, so a no-data row stamped from taskTime is produced instead of an error.
                if ((iTemp == ERROR_UNPACK_INVALID_DATA) && (myTask.m_Format == 15))
                {
                    myDate = myTask.taskTime;
                    myTask.m_Answer = GetWrongDate(myDate, myTask.m_ReadCode);
                    myTask.bClear = false;
                    return ERROR_UNPACK_NO_ERROR;
                }
                else if ((iTemp == ERROR_UNPACK_INVALID_DATA) && (myTask.m_Format == 16))
                {
                    myDate = myTask.taskTime;
                    sValue = "\t" + myTask.m_mStart.ToString() + C2ModbusMap.SplitSymbolCString;

                    sValue = sValue + "\t" +
                              "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

                    sValue = sValue + "\t" +
                              "Нет данных" + C2ModbusMap.SplitSymbolCString;

                    myTask.m_Answer = sValue;
                    myTask.bClear = false;

                    return ERROR_UNPACK_NO_ERROR;
                }
                else
                    if (iFlagReadWrite == 0)
                {
                    // Any other exception gives a text row and code 101 for a read, or code 100
                    // for a write.
                    myTask.m_Answer = "\tФункция не поддерживается" + C2ModbusMap.SplitSymbolCString;
                    myTask.bClear = false;
                    return ERROR_UNPACK_FOR_WRITE;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты" + C2ModbusMap.SplitSymbolCString;
                    myTask.bClear = false;
                    return ERROR_UNPACK_INVALID_DATA_WRITE;
                }
            }
            else
                if (iTemp != ERROR_UNPACK_NO_ERROR)
                return iTemp;

            // Archive formats: the header request (zero start and length) is answered with the
            // column labels from FillStruct. Every other request is decoded by read code below
            // into the timestamp or index, the marker column, and one tab-prefixed field per
            // header label.
            if ((myTask.m_Format == 15) || (myTask.m_Format == 16))
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return ERROR_UNPACK_NO_ERROR;
                }
                switch (myTask.m_ReadCode)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (GetSize(Answer) < 2)
                            return ERROR_UNPACK_SIZE;

                        // 0xC1 is the exception form of function 0x41; byte 1 holds the device's
                        // error code, and the period is reported as having no record.
                        if (GetAt(Answer, 0) == 0xC1)
                        {
                            TempInt8 = GetAt(Answer, 1);     //Error Code
                            myDate = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(myDate, myTask.m_ReadCode);
                            myTask.bClear = false;
                            return ERROR_UNPACK_NO_ERROR;
                        }

                        // Record time as big-endian seconds at bytes 2–5, turned into a date by
                        // TranslateSecsToDate.
                        TempInt32 = (uint)GetAt(Answer, 2);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 3);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 4);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 5);
                        myDate = TranslateSecsToDate(TempInt32);

                        // The record counts only if its time lies in the requested row, from
                        // ContractStartTimeOfRow inclusive to ContractStartTimeOfNextRow
                        // exclusive. Either way the row is stamped one second before the next row,
                        // e.g. a next row at 11:00:00 gives 10:59:59. A record from another period
                        // becomes a no-data row through GetWrongDate for that stamp.
                        bData = (myTask.ContractStartTimeOfRow <= myDate) && (myDate < myTask.ContractStartTimeOfNextRow);
                        myDate = myTask.ContractStartTimeOfNextRow - TimeSpan.FromSeconds(1);

                        if (bData)
                        {
                            sValue = FormatDateTime(myDate, true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss) +
                                            "\t" + "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

                            // Full record: function and count (2), time (4), two 16-bit counters
                            // (4), and four channel groups of float, float, 32-bit, 16-bit (14
                            // each), 66 bytes in all.
                            if (GetSize(Answer) < 2 + 4 + 2 * 2 + 4 * (4 + 4 + 4 + 2))
                                return ERROR_UNPACK_SIZE;

                            // i walks the fields after the timestamp, and each read advances it by
                            // the field width; the order must match the FillStruct labels.
                            i = 2 + 4;
                            for (var ii = 0; ii < 2; ++ii)
                            {
                                TempInt16 = BitConverter.ToUInt16(Answer.Skip(i).Take(2).Reverse().ToArray(), 0);
                                i = i + 2;
                                sValue = sValue + ("\t" +
                                    (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);
                            }

                            for (var ii = 0; ii < 4; ++ii)
                            {
                                flValue = BitConverter.ToSingle(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                                i = i + 4;
                                sValue = sValue + ("\t" +
                                    (flValue).ToString("G7", CultureInfo.InvariantCulture) + C2ModbusMap.SplitSymbolCString);

                                flValue = BitConverter.ToSingle(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                                i = i + 4;
                                sValue = sValue + ("\t" +
                                    (flValue).ToString("G7", CultureInfo.InvariantCulture) + C2ModbusMap.SplitSymbolCString);

                                TempInt32 = BitConverter.ToUInt32(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                                i = i + 4;
                                sValue = sValue + ("\t" +
                                    (TempInt32).ToString() + C2ModbusMap.SplitSymbolCString);

                                TempInt16 = BitConverter.ToUInt16(Answer.Skip(i).Take(2).Reverse().ToArray(), 0);
                                i = i + 2;
                                sValue = sValue + ("\t" +
                                    (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);
                            }

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                        }
                        else
                        {
                            myTask.m_Answer = GetWrongDate(myDate, myTask.m_ReadCode);
                            myTask.bClear = false;
                        }
                        break;
                    case 3:
                        if (GetSize(Answer) < 2)
                            return ERROR_UNPACK_SIZE;

                        // Exception form of 0x41; for this code the no-data row is stamped with
                        // taskTime itself, not rounded as GetWrongDate would do.
                        if (GetAt(Answer, 0) == 0xC1)
                        {
                            TempInt8 = GetAt(Answer, 1);     //Error Code
                            myDate = myTask.taskTime;
                            sValue = FormatDateTime(myDate, true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss);

                            sValue = sValue + "\t" +
                                      "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

                            sValue = sValue + "\t" +
                                      "Нет данных" + C2ModbusMap.SplitSymbolCString;

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                            return ERROR_UNPACK_NO_ERROR;
                        }

                        // Laid out like codes 0–2, but each channel group is float, float, 16-bit
                        // (10 bytes), 50 bytes in all.
                        if (GetSize(Answer) < 2 + 4 + 2 * 2 + 4 * (4 + 4 + 2))
                            return ERROR_UNPACK_SIZE;

                        TempInt32 = (uint)GetAt(Answer, 2);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 3);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 4);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 5);
                        myDate = TranslateSecsToDate(TempInt32);

                        bData = true;
                        // The period-window test and the end-of-row stamp apply only when the
                        // first product version number is 4 or more. Older versions keep the
                        // device time as the stamp and accept any record with nonzero data.
                        if (myTask.ProductVersion[0] >= 4)
                        {
                            bData = (myTask.ContractStartTimeOfRow <= myDate) &&
                                (myDate < myTask.ContractStartTimeOfNextRow);

                            myDate = myTask.ContractStartTimeOfNextRow - TimeSpan.FromSeconds(1);
                        }

                        // If data bytes 6–49 are all zero, the record is empty whatever its
                        // timestamp, and a no-data row is produced.
                        if ((GetAt(Answer, 6) == 0) && (GetAt(Answer, 7) == 0) && (GetAt(Answer, 8) == 0) && (GetAt(Answer, 9) == 0) &&
                            (GetAt(Answer, 10) == 0) && (GetAt(Answer, 11) == 0) && (GetAt(Answer, 12) == 0) && (GetAt(Answer, 13) == 0) &&
                            (GetAt(Answer, 14) == 0) && (GetAt(Answer, 15) == 0) && (GetAt(Answer, 16) == 0) && (GetAt(Answer, 17) == 0) &&
                            (GetAt(Answer, 18) == 0) && (GetAt(Answer, 19) == 0) && (GetAt(Answer, 20) == 0) && (GetAt(Answer, 21) == 0) &&
                            (GetAt(Answer, 22) == 0) && (GetAt(Answer, 23) == 0) && (GetAt(Answer, 24) == 0) && (GetAt(Answer, 25) == 0) &&
                            (GetAt(Answer, 26) == 0) && (GetAt(Answer, 27) == 0) && (GetAt(Answer, 28) == 0) && (GetAt(Answer, 29) == 0) &&
                            (GetAt(Answer, 30) == 0) && (GetAt(Answer, 31) == 0) && (GetAt(Answer, 32) == 0) && (GetAt(Answer, 33) == 0) &&
                            (GetAt(Answer, 34) == 0) && (GetAt(Answer, 35) == 0) && (GetAt(Answer, 36) == 0) && (GetAt(Answer, 37) == 0) &&
                            (GetAt(Answer, 38) == 0) && (GetAt(Answer, 39) == 0) && (GetAt(Answer, 40) == 0) && (GetAt(Answer, 41) == 0) &&
                            (GetAt(Answer, 42) == 0) && (GetAt(Answer, 43) == 0) && (GetAt(Answer, 44) == 0) && (GetAt(Answer, 45) == 0) &&
                            (GetAt(Answer, 46) == 0) && (GetAt(Answer, 47) == 0) && (GetAt(Answer, 48) == 0) && (GetAt(Answer, 49) == 0))
                            bData = false;

                        if (bData)
                        {
                            sValue = FormatDateTime(myDate, true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss) +
                                            "\t" + "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

                            i = 2 + 4;
                            for (var ii = 0; ii < 2; ++ii)
                            {
                                TempInt16 = BitConverter.ToUInt16(Answer.Skip(i).Take(2).Reverse().ToArray(), 0);
                                i = i + 2;
                                sValue = sValue + ("\t" +
                                    (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);
                            }

                            for (var ii = 0; ii < 4; ++ii)
                            {
                                flValue = BitConverter.ToSingle(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                                i = i + 4;
                                sValue = sValue + ("\t" +
                                    (flValue).ToString("G7", CultureInfo.InvariantCulture) + C2ModbusMap.SplitSymbolCString);

                                flValue = BitConverter.ToSingle(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                                i = i + 4;
                                sValue = sValue + ("\t" +
                                    (flValue).ToString("G7", CultureInfo.InvariantCulture) + C2ModbusMap.SplitSymbolCString);

                                TempInt16 = BitConverter.ToUInt16(Answer.Skip(i).Take(2).Reverse().ToArray(), 0);
                                i = i + 2;
                                sValue = sValue + ("\t" +
                                    (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);
                            }

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                        }
                        else
                        {
                            // No-data rows for this code use taskTime, not the period stamp
                            // computed above.
                            myDate = myTask.taskTime;
                            sValue = FormatDateTime(myDate, true, EnumDateFormat.dd_mm_yyyy_hh_mm_ss);

                            sValue = sValue + "\t" +
                                      "DopUkazatel" + C2ModbusMap.SplitSymbolCString;

                            sValue = sValue + "\t" +
                                      "Нет данных" + C2ModbusMap.SplitSymbolCString;

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                        }
                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        // Records addressed by index m_mStart: the row begins with that index and
                        // the marker column instead of a date, and the value fields follow the
                        // trailing tab.
                        if (GetSize(Answer) < 23)
                            return ERROR_UNPACK_SIZE;

                        sValue = "\t" + myTask.m_mStart.ToString() + C2ModbusMap.SplitSymbolCString;
                        sValue = sValue + "\t" +
                                "DopUkazatel" + C2ModbusMap.SplitSymbolCString + "\t";

                        bData = true;
                        // All of bytes 2–22 zero means the slot at that index is empty.
                        if (
                            (GetAt(Answer, 2) == 0) && (GetAt(Answer, 3) == 0) && (GetAt(Answer, 4) == 0) && (GetAt(Answer, 5) == 0) &&
                            (GetAt(Answer, 6) == 0) && (GetAt(Answer, 7) == 0) && (GetAt(Answer, 8) == 0) && (GetAt(Answer, 9) == 0) &&
                            (GetAt(Answer, 10) == 0) && (GetAt(Answer, 11) == 0) && (GetAt(Answer, 12) == 0) && (GetAt(Answer, 13) == 0) &&
                            (GetAt(Answer, 14) == 0) && (GetAt(Answer, 15) == 0) && (GetAt(Answer, 16) == 0) && (GetAt(Answer, 17) == 0) &&
                            (GetAt(Answer, 18) == 0) && (GetAt(Answer, 19) == 0) && (GetAt(Answer, 20) == 0) && (GetAt(Answer, 21) == 0) && (GetAt(Answer, 22) == 0))
                            bData = false;

                        if (!bData)
                        {
                            sValue = sValue + "Нет данных" + C2ModbusMap.SplitSymbolCString;

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                            break;
                        }

                        // Two timestamps as big-endian seconds at 2–5 and 6–9. A zero timestamp
                        // gives empty text instead of being converted to a date.
                        i = 2;
                        for (var ii = 0; ii < 2; ++ii)
                        {
                            TempInt32 = (uint)GetAt(Answer, i++);
                            TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);
                            TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);
                            TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);

                            if (TempInt32 == 0)
                                sTemp = "";
                            else
                            {
                                myDate = TranslateSecsToDate(TempInt32);
                                sTemp = FormatDateTime(myDate, true, EnumDateFormat.ddmm_HHMMSS);
                            }

                            sValue = sValue + sTemp;
                        }

                        // Then a 32-bit value at 10–13, two floats at 14–21 and a 16-bit value at
                        // 22–23, in header order.
                        TempInt32 = (uint)GetAt(Answer, i++);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, i++);

                        sValue = sValue + ("\t" +
                            (TempInt32).ToString() + C2ModbusMap.SplitSymbolCString);

                        for (var ii = 0; ii < 2; ++ii)
                        {
                            flValue = BitConverter.ToSingle(Answer.Skip(i).Take(4).Reverse().ToArray(), 0);
                            i = i + 4;
                            sValue = sValue + ("\t" +
                                (flValue).ToString("G7", CultureInfo.InvariantCulture) + C2ModbusMap.SplitSymbolCString);
                        }

                        TempInt16 = BitConverter.ToUInt16(Answer.Skip(i).Take(2).Reverse().ToArray(), 0);
                        i = i + 2;
                        sValue = sValue + ("\t" +
                            (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);

                        myTask.m_Answer = sValue;
                        myTask.bClear = false;
                        break;

                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                        // Records of two timestamps and two 16-bit words, read up to byte 13; if
                        // bytes 2–11 are all zero, the slot is empty.
                        if (GetSize(Answer) < 14)
                            return ERROR_UNPACK_SIZE;

                        sValue = string.Format("\t{0}{1}", myTask.m_mStart, C2ModbusMap.SplitSymbolCString);
                        sValue = sValue + "\t" +
                                "DopUkazatel" + C2ModbusMap.SplitSymbolCString + "\t";

                        bData = true;
                        if ((GetAt(Answer, 2) == 0) && (GetAt(Answer, 3) == 0) && (GetAt(Answer, 4) == 0) && (GetAt(Answer, 5) == 0) &&
                            (GetAt(Answer, 6) == 0) && (GetAt(Answer, 7) == 0) && (GetAt(Answer, 8) == 0) && (GetAt(Answer, 9) == 0) &&
                            (GetAt(Answer, 10) == 0) && (GetAt(Answer, 11) == 0))
                            bData = false;

                        if (!bData)
                        {
                            sValue = sValue + "Нет данных" + C2ModbusMap.SplitSymbolCString;
                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                            break;
                        }

                        TempInt32 = (uint)GetAt(Answer, 2);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 3);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 4);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 5);

                        if (TempInt32 == 0)
                            sTemp = "";
                        else
                        {
                            myDate = TranslateSecsToDate(TempInt32);
                            sTemp = FormatDateTime(myDate, true, EnumDateFormat.ddmm_HHMMSS);
                        }

                        sValue = sValue + sTemp;

                        TempInt32 = (uint)GetAt(Answer, 6);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 7);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 8);
                        TempInt32 = (TempInt32 << 8) | (uint)GetAt(Answer, 9);

                        if (TempInt32 == 0)
                            sTemp = "";
                        else
                        {
                            myDate = TranslateSecsToDate(TempInt32);
                            sTemp = FormatDateTime(myDate, true, EnumDateFormat.ddmm_HHMMSS);
                        }

                        sValue = sValue + sTemp;

                        TempInt16 = BitConverter.ToUInt16(Answer.Skip(10).Take(2).Reverse().ToArray(), 0);
                        // Only the low four bits of the type word are kept, e.g. 0x0123 gives 3.
                        TempInt16 = (ushort)(TempInt16 & 0x000f);
                        sValue = sValue + ("\t" + (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);

                        // The second word at bytes 12–13 is printed whole.
                        TempInt16 = BitConverter.ToUInt16(Answer.Skip(12).Take(2).Reverse().ToArray(), 0);
                        sValue = sValue + ("\t" + (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);

                        myTask.m_Answer = sValue;
                        myTask.bClear = false;
                        break;

                    // Time at 2–5 and a 16-bit word at 6–7; the emptiness test covers bytes 2–6.
                    case 14:
                        if (GetSize(Answer) < 8)
                            return ERROR_UNPACK_SIZE;

                        sValue = "\t" + myTask.m_mStart.ToString() + C2ModbusMap.SplitSymbolCString;
                        sValue = sValue + "\t" +
                                "DopUkazatel" + C2ModbusMap.SplitSymbolCString + "\t";

                        bData = true;
                        if ((GetAt(Answer, 2) == 0) && (GetAt(Answer, 3) == 0) && (GetAt(Answer, 4) == 0) && (GetAt(Answer, 5) == 0) &&
                            (GetAt(Answer, 6) == 0))
                            bData = false;

                        if (!bData)
                        {
                            sValue = sValue + "Нет данных" + C2ModbusMap.SplitSymbolCString;

                            myTask.m_Answer = sValue;
                            myTask.bClear = false;
                            break;
                        }

                        TempInt32 = (uint)GetAt(Answer, 2);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 3);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 4);
                        TempInt32 = TempInt32 << 8 | (uint)GetAt(Answer, 5);

                        if (TempInt32 == 0)
                            sTemp = "";
                        else
                        {
                            myDate = TranslateSecsToDate(TempInt32);
                            sTemp = FormatDateTime(myDate, true, EnumDateFormat.ddmm_HHMMSS);
                        }

                        sValue = sValue + sTemp;

                        TempInt16 = BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0);
                        sValue = sValue + ("\t" + (TempInt16).ToString() + C2ModbusMap.SplitSymbolCString);

                        myTask.m_Answer = sValue;
                        myTask.bClear = false;
                        break;
                    // Text record: code page 1251 bytes from index 2 up to the first zero byte.
                    case 15:
                        sValue = "\t" + myTask.m_mStart.ToString() + C2ModbusMap.SplitSymbolCString +
                                "\t" + "DopUkazatel" + C2ModbusMap.SplitSymbolCString + "\t";

                        sValue = sValue + "\t" +
                            StringHelper.StringFromBytes(1251,
                            Answer.Skip(2).TakeWhile((byte c) => c != 0).ToArray(), 0) + C2ModbusMap.SplitSymbolCString;

                        myTask.m_Answer = sValue;
                        myTask.bClear = false;
                        break;
                    default:
                        // Read codes above 15 are not decoded.
                        return ERROR_UNPACK_WRONG_READ_CODE;
                }
                return ERROR_UNPACK_NO_ERROR;
            }

            // Non-archive formats: decode one value first, and only a success goes on to
            // formatting.
            iTemp = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                                ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);

            // A wrong register count in a write acknowledgement is reported like an exception
            // reply to a write: rejection text and code 100.
            if (iTemp == ERROR_UNPACK_WRONG_SIZE)
            {
                myTask.m_Answer = "\tДанные отвергнуты" + C2ModbusMap.SplitSymbolCString;
                myTask.bClear = false;
                return ERROR_UNPACK_INVALID_DATA_WRITE;
            }
            else
                if (iTemp != ERROR_UNPACK_NO_ERROR)
                return iTemp;


            // For units id 36, SpecAlgoritm picks the unit from the node settings. Any other id
            // must appear in Units, and the matching entry's SI text becomes the unit column.
            if (myTask.m_UnitsID != 36)
            {
                for (i = 0; i < GetSize(Units); i++)
                {
                    if (myTask.m_UnitsID == GetAt(Units, i).m_UnitsID)
                    {
                        UnitSI = GetAt(Units, i).m_sUnitsSI;
                        break;
                    }
                }
                // The loop leaves i equal to the count only when no entry matched, including when
                // Units is empty.
                if (i == GetSize(Units))
                    return ERROR_UNPACK_WRONG_UNITS;

                iTemp = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                                    ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);

                if (iTemp != ERROR_UNPACK_NO_ERROR)
                    return iTemp;

            }
            else
            {
                iTemp = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                                 ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value,
                                 ref UnitSI);

                if (iTemp != ERROR_UNPACK_NO_ERROR)
                    return iTemp;
            }

            // Result row: tab, value, tab, unit, split symbol.
            myTask.m_Answer = "\t" + Value +
                              "\t" + UnitSI + C2ModbusMap.SplitSymbolCString;

            myTask.bClear = false;

            return ERROR_UNPACK_NO_ERROR;
        }

        /// <summary>
        /// Builds a write frame from NewValue for register m_ReadCode: function code and big-endian
        /// address, then the value. 32-bit formats send count 2, byte count 4 and four value bytes;
        /// single-register formats send one 16-bit word. 32-bit formats keep the parsed value in
        /// m_Answer so UnpackAnswer can report it after the acknowledgement. Input that cannot be
        /// parsed gives WRITE_DATE_FORMAT, and unlisted formats give WRITE_WRONG_FORMAT.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            byte bValue;
            ushort wValue;
            uint dwValue;
            float flValue;
            DateTime myDate;

            // Decimal commas become dots before any parsing, so input typed with a comma is parsed
            // with a dot separator.
            NewValue = NewValue.Replace(",", ".");
            // Date input is turned into device seconds by DateToSecs; the format branch below then
            // parses it as an integer.
            if (myTask.m_AlgorithmCode == (byte)ConversionAlgorithmEnum.DirectWithSecondsToDate)
            {
                if (Scanf(NewValue, out myDate) == false)
                    return ERROR_WRITE_DATE_FORMAT;

                dwValue = DateToSecs(myDate);
                NewValue = dwValue.ToString();
            }

            // Parameter 1021 is entered in the task's measure unit and converted to SI before
            // encoding. A missing measure unit fails with the same code as input that cannot be
            // parsed.
            if (myTask.m_ParPar == 1021)
            {
                if ((Scanf(NewValue, out flValue) == false) || (parameters.EquipTask.MeasureUnit == null))
                    return ERROR_WRITE_DATE_FORMAT;


                NewValue = Format((float)MeasureUnitHelper.Convert(flValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.SystemInternational));
            }

            switch (myTask.m_Format)
            {
                case 1:
                    // 0x10 write multiple registers: address, count 2, byte count 4, then the
                    // value high byte first, e.g. 300 gives 00 00 01 2C.
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (Scanf(NewValue, out dwValue) == false)
                        return ERROR_WRITE_DATE_FORMAT;

                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 3:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (Scanf(NewValue, out flValue) == false)
                        return ERROR_WRITE_DATE_FORMAT;

                    // Float bytes reversed into big-endian order, the reverse of what the read
                    // path undoes.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    myTask.m_Answer = Format(flValue);

                    break;
                case 5:
                    // 0x06 write single register. The value is cut to a byte and sent as 00 and
                    // that byte, e.g. 300 gives 00 2C. m_Answer is not set here.
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));

                    if (Scanf(NewValue, out dwValue) == false)
                        return ERROR_WRITE_DATE_FORMAT;

                    bValue = (byte)dwValue;
                    Request.Add(0);
                    Request.Add((byte)bValue);
                    break;
                case 9:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));

                    if (Scanf(NewValue, out dwValue) == false)
                        return ERROR_WRITE_DATE_FORMAT;

                    // Cut to 16 bits, e.g. 70000 gives 4464 (0x1170), sent high byte first.
                    wValue = (ushort)dwValue;
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)(wValue));
                    break;
                // Same frame as format 1.
                case 32:
                case 33:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (Scanf(NewValue, out dwValue) == false)
                        return ERROR_WRITE_DATE_FORMAT;

                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = dwValue.ToString();

                    break;
                default:
                    return ERROR_WRITE_WRONG_FORMAT;
            }
            return ERROR_UNPACK_NO_ERROR;
        }

        /// <summary>
        /// Builds the read frame for the task's format: function code, big-endian start register
        /// m_ReadCode and register count. 32-bit formats ask for 2 registers, 16-bit ones for 1 and
        /// format 24 for 4. CheckAnswer and UnpackFormat expect the matching function code and
        /// reply length.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                case 33:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case 2:
                case 4:
                case 32:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case 5:
                case 9:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                case 6:
                case 10:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                // Identification request: function 0x11 alone, with no address.
                case 13:
                    Request.Add(0x11);
                    break;
                case 15:
                    // m_mLen -1 is refused before any byte is added.
                    if (myTask.m_mLen == -1)
                        return ERROR_UNPACK_UNIQUE_PARAMETR;

                    // Zero start and length ask for the header, which UnpackAnswer answers with
                    // the FillStruct labels.
                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        Request.Add(0x11);
                    else
                    {
                        // 0x41 archive request: register m_ReadCode, count 1, mode byte 1, then
                        // the time the device should look up.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1);                                         //Reed in Indirect Mode

                        int iTemp;
                        // Period end: one second before the next row start, or taskTime when no
                        // next row is set, e.g. a next row at 11:00:00 gives 10:59:59.
                        DateTime lastDayOfPeriod = myTask.taskTime;
                        if (myTask.ContractStartTimeOfNextRow != DateTime.MinValue)
                            lastDayOfPeriod = myTask.ContractStartTimeOfNextRow.AddSeconds(-1);

                        // Sent as seconds, minutes, hours, day and month, then a one-byte year.
                        Request.Add((byte)lastDayOfPeriod.Second);
                        Request.Add((byte)lastDayOfPeriod.Minute);
                        Request.Add((byte)lastDayOfPeriod.Hour);
                        Request.Add((byte)lastDayOfPeriod.Day);
                        Request.Add((byte)lastDayOfPeriod.Month);

                        // Years 1970–1999 are sent as year minus 1900 and later ones as year minus
                        // 2000, e.g. 1995 gives 95 and 2031 gives 31. Earlier years return
                        // BAD_YEAR after the other time bytes were already added.
                        iTemp = lastDayOfPeriod.Year;
                        if ((iTemp >= 1970) && (iTemp <= 1999))
                            Request.Add((byte)(iTemp - 1900));

                        if (iTemp > 1999)
                            Request.Add((byte)(iTemp - 2000));

                        if (iTemp < 1970)
                            return ERROR_UNPACK_BAD_YEAR;
                    }
                    break;
                case 16:
                    if (myTask.m_mLen == -1)
                        return ERROR_UNPACK_UNIQUE_PARAMETR;

                    if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        Request.Add(0x11);
                    else
                    {
                        // Indexed archive request: mode byte 0, then the record index m_mStart,
                        // big-endian.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);                                         //Not Reed in Indirect Mode
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));
                    }
                    break;
                case 24:
                    // Four input registers; the ten-byte reply is decoded as integer plus float by
                    // UnpackFormat format 24.
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;
                default:
                    return ERROR_UNPACK_UNKNOWN_FORMAT;
            }

            return ERROR_UNPACK_NO_ERROR;
        }
    }
}
