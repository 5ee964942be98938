/*
 * Builds request frames for a metering device and turns its byte replies into tab-separated text
 * in ClientTask.m_Answer. FillRequestRead and FillRequestWrite pick the first request byte from
 * m_Format, and for writes first convert NewValue from the task's measure unit. UnpackAnswer then
 * runs CheckAnswer to confirm that the reply's first byte matches that choice before decoding
 * anything. Formats 15 and 16 take an archive path that, for format 15, may first fetch a version
 * string into the task and advance iStage before the archive request goes out. All other formats
 * are decoded by UnpackFormat into one typed value, which Algoritm or SpecAlgoritm turns into a
 * value string and unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides UnpackAnswer, FillRequestWrite and FillRequestRead of Sp3Driver and declares no
    /// fields, so everything carried from a request to its reply, such as iStage, ver1 to ver4,
    /// m_sVersion and the written value kept in m_Answer, lives on the ClientTask. Multi-byte
    /// fields are reversed around BitConverter so that, on a little-endian host, they are handled
    /// most-significant byte first.
    /// </summary>
    internal class Sp3Driver_Ter: Sp3Driver
    {
        /// <summary>
        /// Replaces m_Answer with the column header for the archive record type in m_ReadCode; each
        /// name is tab-prefixed and followed by StringHelper.SepField. UnpackAnswer calls it once
        /// the version from an argument-less format 15 or 16 request has parsed. Any code other
        /// than 0 to 4 leaves m_Answer unchanged.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            switch (myTask.m_ReadCode)
            {
                // Code 0 lists seventeen columns, as many as the values UnpackAnswer writes after
                // the date for a code 0 record.
                case 0:
                    myTask.m_Answer = "	t" + StringHelper.SepField;
                    myTask.m_Answer += "	P1" + StringHelper.SepField;
                    myTask.m_Answer += "	P2" + StringHelper.SepField;
                    myTask.m_Answer += "	VрабПр" + StringHelper.SepField;
                    myTask.m_Answer += "	Vст" + StringHelper.SepField;
                    myTask.m_Answer += "	m" + StringHelper.SepField;
                    myTask.m_Answer += "	VстПревЛим" + StringHelper.SepField;
                    myTask.m_Answer += "	E" + StringHelper.SepField;
                    myTask.m_Answer += "	СИ" + StringHelper.SepField;
                    myTask.m_Answer += "	Ttвне" + StringHelper.SepField;
                    myTask.m_Answer += "	TP1вне" + StringHelper.SepField;
                    myTask.m_Answer += "	TP2вне" + StringHelper.SepField;
                    myTask.m_Answer += "	TQвне" + StringHelper.SepField;
                    myTask.m_Answer += "	TQнуль" + StringHelper.SepField;
                    myTask.m_Answer += "	TQмин" + StringHelper.SepField;
                    myTask.m_Answer += "	TотсПит" + StringHelper.SepField;
                    myTask.m_Answer += "	СС" + StringHelper.SepField;
                    break;
                // Codes 1 to 3 share the code 0 list with one extra column before the last, giving
                // the eighteen columns that match their longer 63-byte records.
                case 1:
                case 2:
                case 3:
                    myTask.m_Answer = "	t" + StringHelper.SepField;
                    myTask.m_Answer += "	P1" + StringHelper.SepField;
                    myTask.m_Answer += "	P2" + StringHelper.SepField;
                    myTask.m_Answer += "	VрабПр" + StringHelper.SepField;
                    myTask.m_Answer += "	Vст" + StringHelper.SepField;
                    myTask.m_Answer += "	m" + StringHelper.SepField;
                    myTask.m_Answer += "	VстПревЛим" + StringHelper.SepField;
                    myTask.m_Answer += "	E" + StringHelper.SepField;
                    myTask.m_Answer += "	СИ" + StringHelper.SepField;
                    myTask.m_Answer += "	Ttвне" + StringHelper.SepField;
                    myTask.m_Answer += "	TP1вне" + StringHelper.SepField;
                    myTask.m_Answer += "	TP2вне" + StringHelper.SepField;
                    myTask.m_Answer += "	TQвне" + StringHelper.SepField;
                    myTask.m_Answer += "	TQнуль" + StringHelper.SepField;
                    myTask.m_Answer += "	TQмин" + StringHelper.SepField;
                    myTask.m_Answer += "	TотсПит" + StringHelper.SepField;
                    myTask.m_Answer += "	Vпрев" + StringHelper.SepField;
                    myTask.m_Answer += "	СС" + StringHelper.SepField;
                    break;
                // Code 4 records get a three-column header instead of the measurement columns.
                case 4:
                    myTask.m_Answer = "	ДатаВремя" + StringHelper.SepField;
                    myTask.m_Answer += "	СтароеЗначение" + StringHelper.SepField;
                    myTask.m_Answer += "	Индекс_параметра" + StringHelper.SepField;
                    break;
            }
        }

        /// <summary>
        /// Returns 0 when the reply's first byte equals the byte this format's request starts with.
        /// It returns 50 or 53 when that byte equals the expected byte plus 0x80 (53 only if byte 1
        /// is 3), 52 for any other first byte, 2 for an unknown format and 51 for a reply under two
        /// bytes. iFlag is 0 for reads and nonzero for writes, and only matters where the write
        /// request starts with a different byte. Example: a format 3 write expects 16, so a reply
        /// starting 144 then 3 gives 53, and one starting 3 gives 52.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            byte bCode;

            // Checked first so that the later reads of bytes 0 and 1 always have both bytes
            // present.
            if (Answer.GetSize() < 2)
            {
                return 51;//Прочитанных байт - ария слишком малого размера 
            }

            switch (iFormat)
            {
                // Formats 1 and 3 start their read request with 3 and their write request with 16,
                // as FillRequestRead and FillRequestWrite build them.
                case 1:
                case 3:
                case 14:
                    if (iFlag == 0)
                        bCode = 3;
                    else
                        bCode = 16;
                    break;
                // Read-only formats whose request starts with 4 in FillRequestRead, so iFlag is
                // not consulted.
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    bCode = 4;
                    break;
                // Formats 5 and 9 are read with a request starting with 3 and written with one
                // starting with 6.
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0) bCode = 3;
                    else bCode = 6;
                    break;
                // Format 13 sends the single byte 0x11, which is 17.
                case 13:
                    bCode = 17;
                    break;
                case 15:
                case 16:
                    // Formats 15 and 16 without arguments expect the reply to the 0x11 request.
                    // With m_mLen or m_mStart set, they expect the reply to 0x41, and format 15
                    // also accepts the reply to its 0x11 version request, matching the first byte
                    // FillRequestRead chose.
                    if ((m_mLen == 0 && m_mStart == 0) || (iFormat == 15 && Answer.GetAt(0) == 0x11))
                        bCode = 17;
                    else
                        bCode = 65;
                    break;
                case 17:
                    if (iFlag == 0) bCode = 3;
                    else bCode = 16;
                    break;
                // Format 18 reads with the byte 4 that FillRequestRead puts first.
                case 18:
                    if (iFlag == 0) bCode = 4;
                    else bCode = 16;
                    break;
                default:
                    return 2;//Неизвестный формат
            }

            // Only the first byte is judged here; payload length and content are checked later by
            // UnpackFormat or by the archive parsing in UnpackAnswer.
            if (Answer.GetAt(0) == bCode)
            {
                return 0;//Нет ошибок во время позсылки запроса
            }
            else if (Answer.GetAt(0) == (bCode + 0x80))
            {
                // bCode is reused to hold the second reply byte, the value that separates 53 from
                // 50.
                bCode = Answer.GetAt(1);
                if (bCode == 0x03) return 53;    //Неверный код
                else return 50;                  //УСПД отклонил запрос
            }
            return 52;       //Код запроса отличается от запрашиваемого
        }

        /// <summary>
        /// Decodes the payload of a reply that CheckAnswer already accepted into one of the ref
        /// outputs, and sets iDataType so Algoritm knows which output to format. Reads take the
        /// value from the reply. Format 1 and 3 write acknowledgements carry no value, so it is
        /// parsed back from m_Answer, where FillRequestWrite stored it. Returns 51 for a short
        /// reply, 53 or 54 for a mismatched header byte, 22 when the acknowledgement lacks the 0
        /// and 2 pair, 23 when m_Answer does not parse, and 2 for formats with no case here.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue, ref float flValue, ref byte bValue,
            ref sbyte chValue, ref ushort wValue, ref short shValue,
            ref string strValue, ref double dValue, ClientTask myTask,
            byte[] Answer, ref int iFlagReadWrite)
        {
            uint dwTemp1;
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)// если чтение - то нужно прочитать 6 байтов, а то и ошибку можно увидеть
                    {
                        if (Answer.GetSize() < 6)
                        {
                            return 51;
                        }
                    }
                    else
                        {
                            // A write acknowledgement needs five bytes: the first byte, the two
                            // bytes of m_ReadCode and the 0 and 2 pair the request carried,
                            // checked in that order.
                            if (Answer.GetSize() < 5)
                            {
                                return 51;

                            }
                            // Bytes 1 and 2 are joined high byte first, so 0x01 0x2C gives 300,
                            // which must equal m_ReadCode.
                            dwTemp1 = Answer.GetAt(1);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(2);
                            if (dwTemp1 != myTask.m_ReadCode)
                            {
                                return 53;
                            }

                            // A pair other than 0 and 2 returns 22, which UnpackAnswer reports as
                            // rejected data with code 100 rather than as a raw error.
                            dwTemp1 = Answer.GetAt(3);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(4);
                            if (dwTemp1 != 0x02)
                            {
                                return 22;
                            }

                        }
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    if (iFlagReadWrite == 0)
                    {
                        // Bytes 2 to 5 are reversed before BitConverter so the reply is read
                        // most-significant byte first: 00 00 01 2C gives 300.
                        dwValue = BitConverter.ToUInt32((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);
                    }
                    else
                        {
                            // The acknowledgement holds no value, so the value reported is
                            // recovered from m_Answer, which FillRequestWrite filled with the
                            // number it packed into the request.
                            if (myTask.m_Answer.Scanf(out dwValue) == false)
                            {
                                return 23;
                            }
                        }
                    break;
                // Format 2 is read-only, so only the length is checked before decoding the same
                // four bytes as a format 1 read.
                case 2:
                    if (Answer.GetSize() < 6)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);
                    break;
                case 3:
                    if (iFlagReadWrite == 0)// если чтение - то нужно прочитать 6 байтов, а то и ошибку можно увидеть
                    {
                        if (Answer.GetSize() < 6)
                        {
                            return 51;
                        }
                    }
                    else
                        {
                            if (Answer.GetSize() < 5)
                            {
                                return 51;
                            }
                            dwTemp1 = Answer.GetAt(1);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(2);
                            // At stage 0 the echoed code is compared with m_ReadCode, at any later
                            // stage with m_WriteCode, so iStage must reflect the request that was
                            // actually sent.
                            if (myTask.iStage == 0)
                            {
                                if (dwTemp1 != myTask.m_ReadCode)
                                {
                                    return 53;
                                }
                            }
                            else
                            {
                                if (dwTemp1 != myTask.m_WriteCode)
                                {
                                    return 53;
                                }
                            }
                            dwTemp1 = Answer.GetAt(3);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(4);
                            if (dwTemp1 != 0x02)
                            {
                                return 22;
                            }
                        }
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;

                    if (iFlagReadWrite == 0)
                    {
                        // Same byte order as format 1, but the four bytes are reinterpreted as a
                        // single-precision float.
                        flValue = BitConverter.ToSingle((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);
                    }
                    else
                        {
                            if (myTask.m_Answer.Scanf(out flValue) == false)
                            {
                                return 23;
                            }
                        }
                    break;
                case 4:
                    if (Answer.GetSize() < 6)
                    {
                        return 51;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);
                    break;
                case 5:
                    if (iFlagReadWrite == 0)// если чтение - то нужно прочитать 4 байтов, а то и ошибку можно увидеть
                    {
                        if (Answer.GetSize() < 4)
                        {
                            return 51;
                        }
                        // For a read, byte 1 must be 2 (else 54) and the value is the single byte
                        // at index 3; byte 2 is not read.
                        if (Answer.GetAt(1) != 0x02)
                        {
                            return 54;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);
                    }
                    else
                        {
                            if (Answer.GetSize() < 5)
                            {
                                return 51;
                            }
                            // A write reply must repeat m_ReadCode in bytes 1 and 2, and its byte
                            // 4, where FillRequestWrite placed the written byte, becomes the
                            // reported value.
                            dwTemp1 = Answer.GetAt(1);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(2);
                            if (dwTemp1 != myTask.m_ReadCode)
                            {
                                return 53;
                            }
                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            bValue = Answer.GetAt(4);
                        }
                    break;
                // Read-only counterpart of format 5 with the same reply layout and checks.
                case 6:


                    if (Answer.GetSize() < 4)
                    {
                        return 51;
                    }
                    if (Answer.GetAt(1) != 0x02)
                    {
                        return 54;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);

                    break;
                case 9:
                    if (iFlagReadWrite == 0)// если чтение - то нужно прочитать 4 байтов, а то и ошибку можно увидеть
                    {
                        if (Answer.GetSize() < 4)
                        {
                            return 51;
                        }
                        if (Answer.GetAt(1) != 0x02)
                        {
                            return 54;
                        }
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Bytes 2 and 3 form the value high byte first: 0x01 0x02 gives 258.
                        wValue = BitConverter.ToUInt16((Answer.Skip(2).Take(2).Reverse()).ToArray(), 0);
                    }
                    else
                        {
                            if (Answer.GetSize() < 5)
                            {
                                return 51;
                            }
                            dwTemp1 = Answer.GetAt(1);
                            dwTemp1 = (dwTemp1 << 8) | Answer.GetAt(2);
                            if (dwTemp1 != myTask.m_ReadCode)
                            {
                                return 53;
                            }
                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                            // In a write reply the value sits at bytes 3 and 4, the positions
                            // where FillRequestWrite put the ushort's high and low bytes.
                            wValue = BitConverter.ToUInt16((Answer.Skip(3).Take(2).Reverse()).ToArray(), 0);
                        }
                    break;
                case 10:


                    // Read-only counterpart of format 9 with the same reply layout.
                    if (Answer.GetSize() < 4)
                    {
                        return 51;
                    }
                    if (Answer.GetAt(1) != 0x02)
                    {
                        return 54;
                    }
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16((Answer.Skip(2).Take(2).Reverse()).ToArray(), 0);

                    break;

                case 13:

                    if (Answer.GetSize() < 3)
                    {
                        return 51;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text runs from byte 2 to the first zero byte or the end of the reply and is
                    // decoded with code page 1251; three bytes with a zero at byte 2 give an empty
                    // string.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x00).ToArray());

                    break;

                case 18:

                    // Format 18 needs ten bytes: a four-byte unsigned integer at 2 and a four-byte
                    // float at 6.
                    if (Answer.GetSize() < 10)
                    {
                        return 51;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t8_Double;

                    // The integer and the float are added into one double: 123 and 0.5 give 123.5.
                    dValue = BitConverter.ToUInt32((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);
                    dValue += BitConverter.ToSingle((Answer.Skip(6).Take(4).Reverse()).ToArray(), 0);

                    break;
                default:
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Turns the typed value from UnpackFormat into text in Value. Floats and doubles use G7
        /// with the invariant culture, so the separator is a dot; the integer types use their
        /// default ToString. An iDataType of t0_Unknown or any unlisted type returns 9.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue,
                ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue,
                ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            switch (iDataType)
            {
                case Sp3DriverDataTypeEnum.t1_DWORD:
                    Value = dwValue.ToString();
                    break;
                case Sp3DriverDataTypeEnum.t2_FLOAT:
                    // G7 keeps up to seven significant digits, so 1234.5678f becomes 1234.568.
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
            return 0; //Нет ошибок                                                                                                   
        }

        /// <summary>
        /// Used instead of Algoritm when the task's units id is 36. m_ParPar picks the conversion
        /// and the node's m_iUnits1, m_iUnits2 or m_iUnits3 setting picks the display unit, so both
        /// Value and Unit are produced. Returns 11 for an unknown m_ParPar and 12 for an unknown
        /// unit setting in the chosen branch; FillRequestWrite applies the inverse conversions for
        /// the same m_ParPar values.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue,
                ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue,
                ref short shValue, ref string strValue, ref double dValue, ClientTask myTask,
                                 UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref  string Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1002://V Vрм Vсм
                    // Setting 1 shows the value divided by 1000 with three decimals, so 2500
                    // becomes 2.500 under the кОм label; setting 2 shows it unchanged.
                    switch (myUzel.m_iUnits3)
                    {
                        case 1:
                            Unit = "кОм";
                            Value = (flValue / 1000f).ToString("f3", CultureInfo.InvariantCulture); // Перевод в кОм
                            break;
                        case 2:
                            Unit = "Ом";
                            Value = flValue.ToString("G7", CultureInfo.InvariantCulture); ;
                            break;
                        default:
                            return 12; // Неизвестная Единица измерения
                    }
                    break;

                case 1003://V Vр V
                    // A float value is widened to double through MeasureValue Pack and Unpack and
                    // iDataType becomes t8_Double; a double such as format 18 produces is used as
                    // it is.
                    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
                    {
                        dValue = (double)MeasureValue.Unpack(MeasureValue.Pack(flValue), DataTypeInfo.Double, false);
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    }
                    switch (myUzel.m_iUnits2)
                    {
                        case 1:
                            Unit = "м3";
                            break;
                        case 2:
                            Unit = "л";
                            // The raw value is labelled м3 unscaled, so the л setting multiplies
                            // by 1000: 0.25 becomes 250.000.
                            dValue = dValue * 1000;
                            break;
                        default:
                            return 12; // Неизвестная Единица измерения
                    }
                    Value = dValue.ToString("f3", CultureInfo.InvariantCulture);
                    break;

                case 1004://Vф
                    // The unsigned value is reinterpreted as a signed 32-bit integer before
                    // widening, so 0xFFFFFFFF becomes -1 rather than 4294967295.
                    long iv = (int)dwValue;
                    switch (myUzel.m_iUnits2)
                    {
                        case 1:
                            Unit = "м3";
                            // The raw count is shown as л unchanged and divided by 1000 for м3:
                            // 12345 shows as 12.345 in м3 and 12345 in л.
                            double dTemp = iv;
                            dTemp /= 1000;
                            Value = dTemp.ToString("G7",CultureInfo.InvariantCulture);
                            break;

                        case 2:
                            Unit = "л";
                            Value = iv.ToString();
                            break;

                        default:
                            return 12; // Неизвестная Единица измерения
                    }
                    break;

                case 1005://Vрм
                    switch (myUzel.m_iUnits1)
                    {
                        case 1:
                            Unit = "л/мин";
                            Value = flValue.ToString("f3", CultureInfo.InvariantCulture);
                            break;
                        case 2:
                            Unit = "м3/ч";
                            // Dividing by 1000/60 turns л/мин into м3/ч: 50 becomes 3.000.
                            Value = (flValue / (1000.0f / 60.0f)).ToString("f3", CultureInfo.InvariantCulture);
                            break;
                        default:
                            return 12; // Неизвестная Единица измерения
                    }
                    break;

                default:
                    return 11; // Неизвестный метод обработки
            }
            return 0; //Нет ошибок 
        }

        /// <summary>
        /// Handles every reply. CheckAnswer validates the first byte, then formats 15 and 16 take
        /// the archive path and other formats go through UnpackFormat and then Algoritm or
        /// SpecAlgoritm. On success m_Answer holds tab-separated text ending in SepField and bClear
        /// is false. The exception is the version step of an archive request, which sets bClear
        /// true and iStage to 1. Rejections are written into m_Answer as text and return 100, 101
        /// or 0 rather than a raw error code.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // Every output starts zeroed so Algoritm and SpecAlgoritm see defined values even for
            // fields UnpackFormat does not set.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            int iRet, i;
            string sValue = "", sUnit = "";

            iRet = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);

            // 50 is a rejection answer whose byte 1 is not 3; reads and writes get different text
            // and return 101 and 100 respectively.
            if (iRet == 50)//УСПД отклонил запрос
            {
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "	Функция не поддерживается" + StringHelper.SepField;
                    myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                    return 101;
                }
                else 
                {
                    myTask.m_Answer = "	Данные отвергнуты" + StringHelper.SepField;
                    myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                    return 100;
                }
                
            }
            else if (iRet == 53)//Неверный код
            {
                // For an archive request with arguments, code 53 becomes a no-data row stamped
                // with taskTime, so the caller still receives a dated line.
                if (myTask.m_Format == 15 || myTask.m_Format == 16)//реквизиты
                {
                    if (myTask.m_mLen != 0 || myTask.m_mStart != 0)
                    {
                        DateTime Ket = myTask.taskTime;
                        string Temp2 = Sp3DriverHelper.FormatDateTime(Ket, true, 1/*останется*/);
                        Temp2 += "	DopUkazatel" + StringHelper.SepField;
                        Temp2 += "	Нет данных" + StringHelper.SepField;
                        myTask.m_Answer = Temp2;

                        myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                        return 0;
                    }
                }

                // Any other 53 is written as text but returns 0, unlike the 50 case.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "	Функция не поддерживается" + StringHelper.SepField;
                }
                else
                {
                    myTask.m_Answer = "	Данные отвергнуты" + StringHelper.SepField;
                }
                myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                return 0;
            }
            else if (iRet != 0)
            {
                return iRet;
            }

            // The reply is taken as a version reply when the request had no arguments or starts
            // with 0x11; with arguments, CheckAnswer only lets 0x11 through for format 15.
            if (myTask.m_Format == 15 || myTask.m_Format == 16)//реквизиты
            {
                if ((myTask.m_mLen == 0 && myTask.m_mStart == 0) || Answer.GetAt(0) == 0x11)
                {
                    if (Answer.GetSize() < 3)//получили только код ошибки
                    {
                        return 51;
                    }

                    // The version text starts at byte 2 and stops at the first zero byte, so
                    // trailing padding is dropped.
                    string Temp = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0x00).ToArray());

                    int Ver1, Ver2, Ver3, Ver4;
                    // Only a version that parses into four numbers is kept. After that, the column
                    // header for m_ReadCode is written, and an unparseable version returns 33. For
                    // an archive request with arguments the version was asked first, so stage 1
                    // follows with the archive request instead of the header.
                    if (Sp3DriverHelper.CheckVersionGalleza(Temp, out Ver1, out Ver2, out Ver3, out Ver4))
                    {
                        myTask.m_sVersion = Temp;
                        myTask.ver1 = Ver1;
                        myTask.ver2 = Ver2;
                        myTask.ver3 = Ver3;
                        myTask.ver4 = Ver4;
                        if (myTask.m_mLen != 0 || myTask.m_mStart != 0)
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return 0;
                        }
                        FillStruct(myTask);
                        myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                        return 0;                      //выход в этом случае
                    }
                    else
                    {
                        return 33;
                    }
                }
                else
                {
                    string Temp;
                    uint dwTemp;
                    // Code 4 rows start with a record index, codes 0 to 3 with a timestamp checked
                    // against the task's row interval; any other code returns 14.
                    switch (myTask.m_ReadCode)
                    {
                        case 4:
                            // A reply of exactly three bytes with a zero at byte 2 becomes a
                            // no-data row for index m_mStart; any other reply shorter than 13
                            // bytes returns 51.
                            if (Sp3DriverHelper.GetSize(Answer) < 13)
                            {
                                if (Answer.GetAt(2) == 0 && Sp3DriverHelper.GetSize(Answer) == 3)
                                {
                                    Temp = string.Format("	{0}" + StringHelper.SepField, myTask.m_mStart);
                                    Temp += "	DopUkazatel" + StringHelper.SepField;
                                    Temp += "	Нет данных" + StringHelper.SepField;
                                    myTask.m_Answer = Temp;
                                }
                                else
                                {
                                    return 51;
                                }
                            }
                            else
                            {
                                // A full record has the seconds timestamp at 2 to 5, the index at
                                // 6 and 7, a float at 8 to 11 and a byte at 12, all high byte
                                // first.
                                Temp = string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(6).Take(2).Reverse()).ToArray(), 0));
                                Temp += "	DopUkazatel" + StringHelper.SepField;
                                // A zero timestamp is treated as an empty record, so the date,
                                // float and byte are replaced by the no-data marker.
                                if ((dwTemp = BitConverter.ToUInt32((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0)) == 0)
                                {
                                    Temp += "	Нет данных" + StringHelper.SepField;
                                }
                                else
                                {
                                    Temp += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwTemp), true, 0);

                                    Temp += "	" + Sp3DriverHelper.Format(BitConverter.ToSingle((Answer.Skip(8).Take(4).Reverse()).ToArray(), 0)) + StringHelper.SepField;

                                    Temp += "	" + Answer.GetAt(12).ToString() + StringHelper.SepField;

                                }
                                myTask.m_Answer = Temp;
                            }
                            break;

                        case 1:
                        case 2:
                        case 3:
                            // Codes 1 to 3 need the 63-byte extended record and then share the
                            // parsing of code 0. Code 0 itself needs only 50 bytes.
                            if (Sp3DriverHelper.GetSize(Answer) >= 63)//если получилось все 63 байты
                            {
                                goto case 0;
                            }
                            else return 51;

                        // m_sVersion from the earlier 0x11 exchange is parsed again, refreshing
                        // ver1 to ver4; if it does not parse, 33 is returned before the record is
                        // read.
                        case 0:
                            if (!Sp3DriverHelper.CheckVersionGalleza(myTask.m_sVersion, out myTask.ver1, out myTask.ver2, out myTask.ver3, out myTask.ver4))
                            {
                                return 33;
                            }
                            if (Sp3DriverHelper.GetSize(Answer) < 50)
                            {
                                return 51;
                            }
                            // Bytes 2 to 5 hold the record time in seconds, converted by
                            // TranslateSecsToDate.
                            dwTemp = BitConverter.ToUInt32((Answer.Skip(2).Take(4).Reverse()).ToArray(), 0);

                            DateTime Data = Sp3DriverHelper.TranslateSecsToDate(dwTemp);

                            // The interval is half-open: a record stamped exactly at
                            // ContractStartTimeOfNextRow falls outside and gets the no-data row
                            // below.
                            if (myTask.ContractStartTimeOfRow <= Data && Data < myTask.ContractStartTimeOfNextRow)
                            {
                                // Code 0 writes seventeen values after the date and DopUkazatel:
                                // one ushort, two floats, five uints, one ushort, seven single
                                // bytes from 40 to 46 and the byte at 49. Bytes 47 and 48 are not
                                // read.
                                if (myTask.m_ReadCode == 0)
                                {
                                    Temp = Sp3DriverHelper.FormatDateTime(Data, true, 1/*останется*/);
                                    Temp += "	DopUkazatel" + StringHelper.SepField;
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(8).Take(2).Reverse()).ToArray(), 0));
                                    Temp += "	" + Sp3DriverHelper.Format(BitConverter.ToSingle((Answer.Skip(10).Take(4).Reverse()).ToArray(), 0)) + StringHelper.SepField;
                                    Temp += "	" + Sp3DriverHelper.Format(BitConverter.ToSingle((Answer.Skip(14).Take(4).Reverse()).ToArray(), 0)) + StringHelper.SepField;
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(18).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(22).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(26).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(30).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(34).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(38).Take(2).Reverse()).ToArray(), 0));//Tt
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(40));//TP1
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(41));//TP2
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(42));//TQ
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(43));//TQ0
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(44));//TQmin
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(45));//Totepl
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(46));//X
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(49));//SS
                                    myTask.m_Answer = Temp;
                                    myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                                }
                                else
                                {
                                    // Codes 1 to 3 write eighteen values: the same first eight as
                                    // code 0, then eight ushorts from 38 to 53, a uint at 58 and
                                    // the byte at 62. Bytes 54 to 57 are skipped, and byte 62 is
                                    // why 63 bytes are required.
                                    Temp = Sp3DriverHelper.FormatDateTime(Data, true, 1/*останется*/);
                                    Temp += "	DopUkazatel" + StringHelper.SepField;
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(8).Take(2).Reverse()).ToArray(), 0));
                                    Temp += "	" + Sp3DriverHelper.Format(BitConverter.ToSingle((Answer.Skip(10).Take(4).Reverse()).ToArray(), 0)) + StringHelper.SepField;
                                    Temp += "	" + Sp3DriverHelper.Format(BitConverter.ToSingle((Answer.Skip(14).Take(4).Reverse()).ToArray(), 0)) + StringHelper.SepField;
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(18).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(22).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(26).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(30).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(34).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(38).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(40).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(42).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(44).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(46).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(48).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(50).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt16((Answer.Skip(52).Take(2).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, BitConverter.ToUInt32((Answer.Skip(58).Take(4).Reverse()).ToArray(), 0));
                                    Temp += string.Format("	{0}" + StringHelper.SepField, Answer.GetAt(62));
                                    myTask.m_Answer = Temp;
                                    myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"                                        
                                }
                            }
                            else
                            {
                                // An out-of-range record becomes a no-data row dated one second
                                // before the next row starts, so a next row at 13:00:00 gives
                                // 12:59:59.
                                Data = myTask.ContractStartTimeOfNextRow.AddSeconds(-1);
                                Temp = Sp3DriverHelper.FormatDateTime(Data, true, 1/*останется*/);
                                Temp += "	DopUkazatel" + StringHelper.SepField;
                                Temp += "	Нет данных" + StringHelper.SepField;
                                myTask.m_Answer = Temp;
                                myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                            }
                            break;
                        default:
                            return 14;// Неверный код запроса текущих измерений                                                                                                        
                    }
                    return 0;
                }
            }

            // For non-archive formats, 22 from UnpackFormat means the write acknowledgement lacked
            // the 0 and 2 pair, and it is turned into rejection text with code 100.
            iRet = UnpackFormat(ref iDataType, ref dwValue,
                ref flValue, ref bValue, ref chValue, ref wValue,
                ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            if (iRet == 22)//Отказ запрошенного действия
            {
                myTask.m_Answer = "	Данные отвергнуты" + StringHelper.SepField;
                myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
                return 100;
            }
            else if (iRet != 0)
            {
                return iRet;
            }

            // Units id 36 selects SpecAlgoritm and the node's unit settings. Any other id must
            // appear in Units; its m_sUnitsSI becomes the label, and Algoritm formats the value
            // without conversion.
            if (myTask.m_UnitsID != 36)
            {
                // A break leaves i below the count, so i equal to the count means no match, and an
                // empty Units list returns 6 whenever the id is not 36.
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                    {
                        sUnit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                        break;
                    }
                if (i == Sp3DriverHelper.GetSize(Units))//в массиве полученном при старте не упоминаются единицы измерения с таки идом
                {
                    return 6;//Для заданный единиц не могли быть получены данные (код единиц не существует)
                }

                iRet = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref sValue);
                if (iRet != 0)
                {
                    return iRet;
                }
            }
            else
            {
                iRet = SpecAlgoritm(ref iDataType, ref dwValue,
                ref flValue, ref bValue, ref chValue, ref wValue,
                ref shValue, ref strValue, ref dValue, myTask,
                        myUzel, ref iFlagReadWrite, ref sValue, ref sUnit);

                if (iRet != 0)
                {
                    return iRet;
                }
            }
            // The result line is a tab, the value, a tab, the unit and SepField, for example 3.000
            // followed by the м3/ч label.
            myTask.m_Answer = "	" + sValue + "	" + sUnit + StringHelper.SepField;
            myTask.bClear = false;//признак того что считанная строка записана в m_Answer даже если она пустая, ни в коем случае не заполнять "М_СЕ"
            return 0;
        }

        /// <summary>
        /// Appends a write request for m_Format to Request. Returns 0, 13 when NewValue does not
        /// parse or a special parameter has no MeasureUnit, or 38 for a format that cannot be
        /// written. Commas become dots first, so 1,5 and 1.5 parse the same. For m_ParPar 1002 to
        /// 1005 the value is converted from the task's measure unit into the base unit SpecAlgoritm
        /// reads, then reformatted as text for the format switch to parse again.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            NewValue = NewValue.Replace(",", ".");

            switch (myTask.m_ParPar)
            {
                case 1002:
                    if (!NewValue.Scanf(out double d) || parameters.EquipTask.MeasureUnit == null)
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(d, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Om));
                    break;

                case 1003:
                    if (!NewValue.Scanf(out d) || parameters.EquipTask.MeasureUnit == null)
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(d, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.CubicMetre));
                    break;

                case 1004:
                    if (!NewValue.Scanf(out d) || parameters.EquipTask.MeasureUnit == null)
                        return 13;
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(d, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Litre));
                    break;

                case 1005:
                    if (!NewValue.Scanf(out d) || parameters.EquipTask.MeasureUnit == null)
                        return 13;
                    // Converting to м3/ч and multiplying by 1000/60 gives л/мин, so 3 becomes
                    // about 50, the inverse of the division in SpecAlgoritm.
                    NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(d, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.CubicMetre_Per_Hour) * (1000.0f / 60.0f));
                    break;
            }

            switch (myTask.m_Format)
            {
                // Layout: 16, code high, code low, 0, 2, 4, then the value in four bytes high
                // first; UnpackFormat expects the 0 and 2 pair echoed back.
                case 1:
                    Request.Add(16);//16
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    uint uintValue;
                    if (!NewValue.Scanf(out uintValue))
                    {
                        return 13;
                    }
                    Request.Add((byte)(uintValue >> 24));
                    Request.Add((byte)(uintValue >> 16));
                    Request.Add((byte)(uintValue >> 8));
                    Request.Add((byte)(uintValue));
                    // m_Answer keeps the written value because UnpackFormat reads it from here
                    // instead of from the acknowledgement.
                    myTask.m_Answer = uintValue.ToString();
                    break;

                case 3:
                    Request.Add(16);//16
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    float floatValue;
                    if (!NewValue.Scanf(out floatValue))
                    {
                        return 13;
                    }
                    // GetBytes yields host order, reversed so a little-endian host sends the float
                    // high byte first, as UnpackFormat reads it.
                    Request.AddRange((BitConverter.GetBytes(floatValue)).Reverse());
                    myTask.m_Answer = Sp3DriverHelper.Format(floatValue);
                    break;

                // Write starting with 6: the code, then 0 and the byte, which puts the byte at
                // index 4, the position UnpackFormat reads from the reply.
                case 5:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    byte byteValue;
                    if (!NewValue.Scanf(out byteValue))
                    {
                        return 13;
                    }
                    Request.Add(0);
                    Request.Add(byteValue);
                    break;

                // Like format 5, but the two value bytes are the ushort high then low, so 258 is
                // sent as 1 and 2.
                case 9:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    ushort ushortValue;
                    if (!NewValue.Scanf(out ushortValue))
                    {
                        return 13;
                    }
                    Request.Add((byte)(ushortValue >> 8));
                    Request.Add((byte)(ushortValue));
                    break;

                default:
                    return 38;// Данный тип данных не может быть записан;
            }
            return 0; //Нет ошибок;
        }

        /// <summary>
        /// Appends the read request for m_Format to Request; the first byte chosen here is what
        /// CheckAnswer expects back. Plain formats send that byte, m_ReadCode high and low, 0, and
        /// a final 2, 1 or 4, matching the 4, 2 or 8 value bytes UnpackFormat reads. Formats 13, 15
        /// and 16 send 0x11 or a 0x41 archive request instead, and unknown formats return 2.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                case 2:
                case 4:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;

                case 1:
                case 3:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;

                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;

                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;

                case 13:
                    Request.Add(0x11);
                    break;

                case 15:
                    // m_mLen of -1 returns 39 before anything is appended.
                    if (myTask.m_mLen == -1)
                    {
                        return 39; // Для данного типа данных запрещена передача аргументов
                    }
                    // Without arguments only 0x11 is sent, and UnpackAnswer replies with the
                    // header once the version parses.
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // The parse result is not checked; with ver1 0 at stage 0, 0x11 is sent
                        // alone and UnpackAnswer stores the version and sets iStage to 1. A
                        // nonzero ver1 moves straight to stage 1.
                        Sp3DriverHelper.CheckVersionGalleza(myTask.m_sVersion, out myTask.ver1, out myTask.ver2, out myTask.ver3, out myTask.ver4);
                        if (myTask.ver1 == 0 && myTask.iStage == 0)
                        {
                            Request.Add(0x11);
                            return 0;
                        }
                        else if (myTask.ver1 != 0 && myTask.iStage == 0)
                        {
                            myTask.iStage = 1;
                        }
                        if (myTask.iStage == 1)
                        {
                            // Time-based archive request: 0x41, code high and low, 0, 1, 1, then
                            // second, minute, hour, day, month and a one-byte year taken from
                            // taskTime.
                            Request.Add(0x41);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(1);
                            Request.Add(1);
                            Request.Add((byte)(Sp3DriverHelper.GetSecond(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetMinute(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetHour(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetDay(myTask.taskTime)));
                            Request.Add((byte)(Sp3DriverHelper.GetMonth(myTask.taskTime)));
                            int Year = Sp3DriverHelper.GetYear(myTask.taskTime);
                            // The year byte is an offset from 1900 for years up to 1999 and from
                            // 2000 afterwards; a year before 1970 returns 40.
                            if (Year >= 1970 && Year <= 1999)
                            {
                                Request.Add((byte)(Year - 1900));
                            }
                            if (Year > 1999)
                            {
                                Request.Add((byte)(Year - 2000));
                            }
                            if (Year < 1970)
                            {
                                return 40; //Неверное значение даты и времени
                            }
                        }
                    }
                    break;

                case 16:
                    if (myTask.m_mLen == -1)
                    {
                        return 39; // Для данного типа данных запрещена передача аргументов
                    }
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // Index-based archive request: the bytes 0, 1, 0 are followed by m_mStart
                        // high then low, so a start of 300 is sent as 1 and 44.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));
                    }
                    break;

                // Format 18 ends its request with 4, matching the eight value bytes UnpackFormat
                // adds into one double.
                case 18:
                    Request.Add(4);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;

                default:
                    return 2;// Неизвестный формат;
            }
            return 0; //Нет ошибок;
        }
    }
}
