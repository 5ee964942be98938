/*
 * Reads and writes values and archive records on one device model over a binary register protocol.
 * FillRequestRead and FillRequestWrite turn a ClientTask's format, register codes and stage into
 * request bytes. UnpackAnswer turns the device reply into tab- and form-feed-delimited text in
 * m_Answer. Single values pass through CheckAnswer, UnpackFormat, then Algoritm or SpecAlgoritm,
 * while archive formats 15, 18 and 20 to 25 copy the reply into the task's verification buffer and
 * read it through GetDateForAnswer, GetValueFromAnswer and the arcStructure table. Multi-exchange
 * work keeps its progress in myTask.iStage, m_Answer and that buffer between calls, and
 * UnpackAnswer sets bClear true only where it advances iStage for another exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;
using ObvaTo;
using ObvaTo.Data;


namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides FillRequestRead, FillRequestWrite and UnpackAnswer of Sp3Driver; every other
    /// method is a private helper reached from those three, and arcStructure is the only field.
    /// </summary>
    class Sp3Driver_Tsrv024 : Sp3Driver
    {
        #region Version and structure

        /// <summary>
        /// Builds the column header of an archive format in m_Answer, one tab-name-form-feed pair
        /// per column. Formats 21 to 25 get a fixed header that replaces m_Answer. Formats 15, 18
        /// and 20 append the names from arcStructure rows 1, 0 and 2 to whatever m_Answer already
        /// holds, and any other format leaves it untouched. UnpackAnswer calls this after
        /// FillVersionGalleza when the request was an identification query.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            int i, n;
            switch (myTask.m_Format)
            {
                case 15:
                    n = 1;
                    break;

                case 18:
                    n = 0;
                    break;

                case 20:
                    n = 2;
                    break;

                case 21:
                    myTask.m_Answer = "\tДатаВремяНС\f\tОписаниеНС\f";
                    return;

                case 22:
                    myTask.m_Answer = "\tДатаВремяС\f\tСобытие\f";
                    return;

                case 23:
                    myTask.m_Answer = "\tДатаВремяО\f\tОтказ\f";
                    return;

                case 24:
                    myTask.m_Answer = "\tДатаВремяР\f\tРежим\f";
                    return;

                case 25:
                    myTask.m_Answer = "\tДействие\f";
                    return;

                default:
                    return;
            }

            // Walks row n up to its end or its first entry with an empty name; every name is
            // emitted, so row 0 also lists its ДатаВремя entries as columns.
            for (i = 0; i < (arcStructure[n]).Length; i++)
            {
                if (((arcStructure[n])[i]).ParamName == "")
                    break;

                String out_txt = arcStructure[n][i].ParamName;
                myTask.m_Answer += '\t';
                myTask.m_Answer += out_txt;
                myTask.m_Answer += '\f';
            }
        }

        #endregion

        /// <summary>
        /// Checks the first reply byte against the function code the request used for this format
        /// and direction, where iFlag 0 means read and anything else means write; the expected
        /// codes are the ones FillRequestRead and FillRequestWrite send. Returns 0 on a match, 51
        /// for a reply shorter than two bytes, 2 for an unknown format, 50 or 60 for a device error
        /// reply and 52 for any other first byte.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;

            byte b;

            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 28:
                    // Reads of these formats use function 3 and writes use 0x10, matching the
                    // request builders.
                    if (iFlag == 0)
                        b = 3;
                    else
                        b = 0x10;
                    break;
                
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    // Read-only formats sent with function 4.
                    b = 4;
                    break;
                
                case 5:
                case 7:
                case 9:
                case 11:
                    // Byte and short writes use the single-register function 6.
                    if (iFlag == 0)
                        b = 3;
                    else
                        b = 6;
                    break;

                case 13:
                    b = 0x11;
                    break;

                case 15:
                case 16:
                case 18:
                    // Both zero marks an identification query, which is answered with 0x11;
                    // otherwise an archive request sent with 0x41 is expected. This is the same
                    // rule FillRequestRead uses to choose the function byte.
                    if (m_mLen == 0 && m_mStart == 0)
                        b = 0x11;
                    else
                        b = 0x41;
                    break;                    

                case 17:
                    // Format 17 reads with function 4 and writes with 16 (0x10).
                    if (iFlag == 0)
                        b = 4;
                    else
                        b = 16;
                    break;

                case 29:
                    if (iFlag == 0)
                        b = 3;
                    else
                        b = 16;

                    break;
                default:
                    return 2;
            }

            // Example: a format 2 read expects 4, so a reply starting 04 is accepted.
            if (Sp3DriverHelper.GetAt(Answer, 0) == b)
                return 0;

            // An error reply echoes the function code with bit 0x80 set, e.g. 0x83 for a failed
            // format 1 read, and carries an error code in byte 1. Code 2 maps to 60 and any other
            // code to 50. UnpackAnswer turns both into a not-supported or rejected text.
            if (Sp3DriverHelper.GetAt(Answer, 0) == (b | 0x80))
            {
                b = Sp3DriverHelper.GetAt(Answer, 1);                

                if (b == 2)
                    return 60;

                return 50; 
            }

            return 52;
        }

        /// <summary>
        /// Decodes a checked reply into one typed value and sets iDataType to say which ref
        /// variable holds it. Read replies (iFlagReadWrite 0) carry data from byte 2, with
        /// multi-byte values big-endian. Write replies echo the register address in bytes 1-2 and a
        /// count or value in bytes 3-4; the written value is recovered from m_Answer, where
        /// FillRequestWrite stored it. Returns 0, 51 for a short reply, 53 for an address mismatch,
        /// 22 for an unexpected register count, 23 if m_Answer does not parse, 54 for an unexpected
        /// byte count and 2 for an unhandled format.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, 
            ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            uint dwtmp;
            float ftmp;

            switch (myTask.m_Format)
            {              

                case 1: 
                case 14:
                    if (iFlagReadWrite == 0)
                    {
                        // A read reply needs the function byte, the byte count and four data
                        // bytes.
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Skip(2).Take(4).Reverse() puts the big-endian bytes into the order
                        // BitConverter expects on a little-endian host; for example 00 00 01 2C
                        // gives 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // A write echo needs five bytes: the function code, the address high and
                        // low bytes, and the register count high and low bytes.
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        // The echoed address must be the register the request wrote, otherwise 53
                        // is returned.
                        if (dwtmp != myTask.m_ReadCode)
                            return 53;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 3);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 4);

                        // A 32-bit write spans two registers, so any other echoed count returns
                        // 22, which UnpackAnswer reports as rejected data.
                        if (dwtmp != 2)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The echo carries no value, so the value reported is the text
                        // FillRequestWrite left in m_Answer.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;

                // Format 2 is read-only and always takes the read path.
                case 2:
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case 3: //запись float
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // The same byte reversal as the DWORD case, applied to an IEEE float; 41
                        // 20 00 00 decodes as 10.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        // A two-stage float write (parameters 1016 to 1024) addresses m_WriteCode
                        // in stage 0 and m_ReadCode in stage 1; any other float write addresses
                        // m_ReadCode. This check accepts whichever address the current stage
                        // expects.
                        if (myTask.iStage != 0 || myTask.m_ParPar < 1016 || myTask.m_ParPar > 1024)
                        {
                            if (dwtmp != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (dwtmp != myTask.m_WriteCode)
                                return 53;
                        }

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 3);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 4);

                        if (dwtmp != 2)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // The float is recovered from m_Answer, where FillRequestWrite stored it
                        // after encoding.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23;
                    }
                        break;
                case 4: //чтение float
                    if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 3)
                            return 51;

                        // Byte 1 is the data byte count, which is 2 for a one-register read. The
                        // byte value is the low byte of that register, at index 3.
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;

                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        if (dwtmp != myTask.m_ReadCode)
                            return 53;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // A single-register write echoes the written register value in bytes 3-4,
                        // and the byte value is its low byte.
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;

                // Read-only counterpart of format 5, with the same byte-count check and low-byte
                // value.
                case 6:

                    if (Sp3DriverHelper.GetSize(Answer) < 1 + 3)
                        return 51;

                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54;


                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;

                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;

                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 3)
                            return 51;

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The 16-bit register comes from bytes 2-3 in big-endian order.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        if (dwtmp != myTask.m_ReadCode)
                            return 53;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Bytes 3-4 of the echo hold the 16-bit value that was written.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }

                    break;

                case 10:
                    // When bit 0x80 of byte 0 marks an error reply, both checks are skipped and
                    // the result is an empty string. UnpackAnswer does not run CheckAnswer for
                    // this format, so this is where its error reply is handled.
                    if (Sp3DriverHelper.GetSize(Answer) < 1 + 3 && (Sp3DriverHelper.GetAt(Answer, 0) & 0x80) <= 0)
                        return 51;

                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2 && (Sp3DriverHelper.GetAt(Answer, 0) & 0x80) <= 0)
                        return 54;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;

                    if ((Sp3DriverHelper.GetAt(Answer, 0) & 0x80) > 0)
                        strValue = "";
                    else
                        strValue = String.Format("{0:X8}", BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray()));

                    break;

                case 13:

                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The text runs from byte 2 up to the first zero byte and is decoded with code
                    // page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x0).ToArray(),0);
                    strValue = Sp3DriverHelper.NormalizeGallezaVersion(strValue); //проверка и коррекция полученных значений
                    break;

                case 17:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 8)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // Adds the integer part, read as a signed 32-bit value from bytes 2-5, to
                        // the fractional part, read as a float from bytes 6-9; for example 12 and
                        // 0.75 give 12.75. This mirrors how FillRequestWrite splits a value for
                        // formats 17 and 29.
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        ftmp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue = dValue + ftmp;
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        // Format 17 writes to m_WriteCode, so its echo is checked against that
                        // code, while format 29 is checked against m_ReadCode. Both expect a count
                        // of four registers.
                        if (dwtmp != myTask.m_WriteCode)
                            return 53;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 3);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 4);

                        if (dwtmp != 4)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23;
                    }
                    break;

                case 29:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 8)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        ftmp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue = dValue + ftmp;
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 1 + 2 + 2)
                            return 51;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 1);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 2);

                        if (dwtmp != myTask.m_ReadCode)
                            return 53;

                        dwtmp = Sp3DriverHelper.GetAt(Answer, 3);
                        dwtmp = (dwtmp << 8) + Sp3DriverHelper.GetAt(Answer, 4);

                        if (dwtmp != 4)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23;
                    }
                    break;

                case 28:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 2 + 4)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        byte[] bits = Answer.Skip(2).Take(4).Reverse().ToArray();
                        // After the reversal bits[0] is the least significant byte, so this yields
                        // bit number m_WriteCode of the 32-bit value. For example, m_WriteCode 10
                        // takes bit 2 of bits[1]. m_WriteCode must be below 32 to stay within the
                        // four bytes. The write path of this format sets no value.
                        dwValue = ((uint)bits[myTask.m_WriteCode / 8] >> (myTask.m_WriteCode % 8)) & 1u;
                    }
                    break;

                default:
                    return 2;
            }

            return 0;
        }


      ///////////////////////////////
      private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
          ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            // Turns the decoded value into display text in Value. Algorithm code 5 reads dwValue
            // as a seconds count and formats the date. Code 10 divides dwValue by 3600 and keeps
            // two decimals, so 5400 gives 1.50. Both codes use dwValue whatever iDataType says.
            // Otherwise the text follows iDataType, with floats and doubles at seven significant
            // digits in invariant culture, and 9 is returned if no type was set.
            switch (myTask.m_AlgorithmCode)
            {
                case 5:
                    DateTime Dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(Dt, false, 0);
                    break;

                case 10:

                    Double dvalue = dwValue;
                    dvalue /= 3600;
                    Value = dvalue.ToString("f2", System.Globalization.CultureInfo.InvariantCulture);

                    break;

                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;

                        case Sp3DriverDataTypeEnum.t2_FLOAT:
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

            return 0;
        }

        /// <summary>
        /// Used instead of Algoritm when m_UnitsID is 36. For parameters 1001 to 1005 it converts
        /// the value into the unit chosen on the node through m_iUnits4 or m_iUnits5, and sets both
        /// Value and Unit. Case 1 of each switch keeps the factor 1, so the device value is taken
        /// in that unit. Returns 11 for any other parameter.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, 
            ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1001:                                                  //  Р
                    switch(myUzel.m_iUnits4)
                    {
                        case 1:
                            Unit = "МПа";
                            break;
                        case 2:
                            Unit = "кгс/см2";
                            // 1 MPa is 10.197 kgf/cm2 here; in the default branch 0.6 MPa becomes
                            // 6 bar.
                            flValue *= 10.197f;
                            break;
                        default:
                            Unit = "бар";
                            flValue *= 10;
                            break;
                    }
                    Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case 1002:                                                  //  G
                    switch (myUzel.m_iUnits5)
                    {
                        case 1:
                            Unit = "м3/ч";
                            break;
                        default:
                            Unit = "л/мин";
                            // 16.666668 is 1000/60, so 1.2 m3/h becomes 20 l/min.
                            flValue *= 16.666668f;
                            break;
                    }
                    Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case 1003:                                                  //  Wобр
                    switch (myUzel.m_iUnits5)
                    {
                        case 1:
                            Unit = "м3";
                            break;
                        default:
                            Unit = "л";
                            // This parameter reads dValue, so only a format that decodes into a
                            // double fills it. G14 keeps more digits, and Obrezanie then adjusts
                            // the text in place.
                            dValue *= 1000;
                            break;
                    }
                    Value = dValue.ToString("G14", System.Globalization.CultureInfo.InvariantCulture);
                    Sp3DriverHelper.Obrezanie(ref Value);
                    break;

                case 1004:                                                  //  Qобр
                    switch (myUzel.m_iUnits4)
                    {
                        case 1:
                            Unit = "Гкал";
                            break;
                        case 2:
                            Unit = "ГДж";
                            // Gcal becomes GJ through ×4.1868 and MWh through ×1.163; 10 Gcal is
                            // 41.868 GJ or 11.63 MWh.
                            dValue = dValue * 4.1868;
                            break;
                        default:
                            Unit = "МВт*ч";
                            dValue = dValue * 1.163;
                            break;
                    }
                    Value = dValue.ToString("G14", System.Globalization.CultureInfo.InvariantCulture);
                    Sp3DriverHelper.Obrezanie(ref Value);
                    break;

                case 1005:                                                  //  Q
                    switch (myUzel.m_iUnits4)
                    {
                        case 1:
                            Unit = "Гкал/ч";
                            break;
                        case 2:
                            Unit = "ГДж/ч";
                            // The same factors applied to the hourly float value.
                            flValue *= 4.1868f;
                            break;
                        default:
                            Unit = "MU=96";
                            flValue *= 1.163f;
                            break;
                    }
                    Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    break;

                default:
                    return 11;
            }

            return 0;
        }

        /// <summary>
        /// Reads an archive record's timestamp from the buffer view pByte, where pByte[0] is a
        /// prefix byte and pByte[1] onward is the reply, and returns it formatted for m_Answer. i
        /// selects the expected record: a format number (15, 20 to 25) or, for format 18, the
        /// record index 0 to 3. bRes reports whether the record is usable. When it is not, a
        /// substitute time built from taskTime is formatted instead, so the row still has a date.
        /// </summary>
        private string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            String retstr;
            uint dwtmp;
            DateTime smtxdate = DateTime.MinValue;

            // pByte[1] is reply byte 0. Bit 0x80 there marks an error reply, so the record is
            // treated as absent.
            if ((pByte[1] & 0x80) > 0)
                bRes = false;
            else
            {
                #region Существует запись и не равна 0x80
                bool bLength = true;
                // pByte[2] is reply byte 1, the data length. Records 0 and 20 must be 18 bytes and
                // records 21 to 24 six bytes; 25 is not checked. Every other value of i, including
                // 15 and format-18 records 1 to 3, must be 172 bytes.
                switch (i)
                {
                    case 0:
                    case 20:
                        if (pByte[2] != 18) bLength = false;
                        break;
                    case 25:
                        break;
                    default:
                        if (i >= 21 && i <= 24)
                        {
                            if (pByte[2] != 6) bLength = false;
                        }
                        else
                            if (pByte[2] != 172)
                            {
                                bLength = false;
                            }
                        break;
                }

                if (!bLength)
                    bRes = false;
                else
                {
                    // Bytes 3-6, which are reply bytes 2-5, form a big-endian seconds count that
                    // TranslateSecsToDate converts.
                    dwtmp = pByte[3];
                    dwtmp = (dwtmp << 8) | pByte[4];
                    dwtmp = (dwtmp << 8) | pByte[5];
                    dwtmp = (dwtmp << 8) | pByte[6];
                    smtxdate = Sp3DriverHelper.TranslateSecsToDate(dwtmp);

                    DateTime Dt = myTask.taskTime;
                    bRes = true;
                    // Event records 21 to 25 accept any timestamp. All other records must match
                    // taskTime exactly. The exception is parameters 1500, 1501 and 1502, which
                    // accept a time within the hour, day or month of taskTime, widened by three
                    // minutes on each side.
                    if (i != 21 && i != 22 && i != 23 && i != 24 && i != 25 && Dt != smtxdate)
                    {
                        bRes = false;

                        if (myTask.m_ParPar == 1500)
                        {
                            TimeSpan S = new TimeSpan(0, 0, 3, 0);

                            // Record later than taskTime: with taskTime 10:00:00, the limit
                            // becomes 10:59:59 + 3 min = 11:02:59. A record at 10:58 passes and
                            // one at 11:05 fails.
                            if (Dt < smtxdate)
                            {
                                Dt = new DateTime(Sp3DriverHelper.GetYear(Dt), Sp3DriverHelper.GetMonth(Dt), Sp3DriverHelper.GetDay(Dt),
                                            Sp3DriverHelper.GetHour(Dt), 59, 59);
                                Dt += S;

                                if (Dt >= smtxdate)
                                    bRes = true;
                            }
                            else
                            {
                                // Record earlier than taskTime: the limit is the start of the hour
                                // minus three minutes. With taskTime 10:00:00 the limit is
                                // 09:57:00, so a record at 09:58 passes.
                                Dt = new DateTime(Sp3DriverHelper.GetYear(Dt), Sp3DriverHelper.GetMonth(Dt), Sp3DriverHelper.GetDay(Dt),
                                                Sp3DriverHelper.GetHour(Dt), 0, 0);
                                Dt -= S;

                                if (Dt <= smtxdate)
                                    bRes = true;
                            }
                        }
                        else
                        {
                            if (myTask.m_ParPar == 1501)
                            {
                                TimeSpan S = new TimeSpan(0, 0, 3, 0);

                                if (Dt < smtxdate)
                                {
                                    Dt = new DateTime(Sp3DriverHelper.GetYear(Dt), Sp3DriverHelper.GetMonth(Dt), Sp3DriverHelper.GetDay(Dt),
                                                23, 59, 59);
                                    Dt += S;

                                    if (Dt >= smtxdate)
                                        bRes = true;
                                }
                                else
                                {
                                    Dt = new DateTime(Sp3DriverHelper.GetYear(Dt), Sp3DriverHelper.GetMonth(Dt), Sp3DriverHelper.GetDay(Dt),
                                                    0, 0, 0);
                                    Dt -= S;

                                    if (Dt <= smtxdate)
                                        bRes = true;
                                }
                            }
                            else
                            {
                                if (myTask.m_ParPar == 1502)
                                {
                                    TimeSpan S = new TimeSpan(0, 0, 3, 0);

                                    if (Dt < smtxdate)
                                    {
                                        int m, y;
                                        m = Sp3DriverHelper.GetMonth(Dt);
                                        y = Sp3DriverHelper.GetYear(Dt);
                                        // DaysInMonth supplies the last day of the month, so
                                        // February 2024 ends at the 29th, 23:59:59, before the
                                        // three minutes are added.
                                        int days = DateTime.DaysInMonth(y, m);
                                        Dt = new DateTime(y, m, days,
                                                    23, 59, 59);
                                        Dt += S;

                                        if (Dt >= smtxdate)
                                            bRes = true;
                                    }
                                    else
                                    {
                                        int m, y;
                                        m = Sp3DriverHelper.GetMonth(Dt);
                                        y = Sp3DriverHelper.GetYear(Dt);
                                        Dt = new DateTime(y, m, 1,
                                                        0, 0, 0);
                                        Dt -= S;

                                        if (Dt <= smtxdate)
                                            bRes = true;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // A rejected record still gets a date taken from taskTime. It is moved to the end of
            // the hour for 1500 and to the end of the day for 1501; 1502 and other parameters keep
            // taskTime's own time of day.
            if (!bRes)
            {
                int h = Sp3DriverHelper.GetHour(myTask.taskTime), m = Sp3DriverHelper.GetMinute(myTask.taskTime), s = Sp3DriverHelper.GetSecond(myTask.taskTime);

                switch (myTask.m_ParPar)
                {
                    case 1500:
                        m = 59; s = 59;
                        break;

                    case 1501:
                        h = 23;
                        m = 59; s = 59;
                        break;
                }

                smtxdate = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime),
                            h, m, s);
            }

            // Records 0, 15 and 20 use FormatDateTime mode 1 and add a DopUkazatel column after
            // the date.
            switch (i)
            {
                case 0:
                case 15:
                case 20:
                    retstr = Sp3DriverHelper.FormatDateTime(smtxdate, true, 1) + "\tDopUkazatel\f";
                    break;

                default:
                    retstr = Sp3DriverHelper.FormatDateTime(smtxdate, true, 0);
                    break;
            }

            return retstr;
        }

        /// <summary>
        /// Formats column k of arcStructure row Index from the reply in pByte as one
        /// tab-value-form-feed field. Data starts at pByte[3], which is reply byte 2, and each
        /// column's ParamOffset counts from there. ParamType selects the encoding: 0 is a
        /// big-endian float, 1 a big-endian unsigned 32-bit, 2 a single byte, 3 a big-endian signed
        /// 16-bit and 5 an empty field. Type 6 is code-page-1251 text from the data start up to the
        /// first zero byte, ignoring the offset, and any other type is a big-endian unsigned
        /// 16-bit.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte,int Index, int k)
        {
            string retstr;
            byte b;
            byte[] ch8 = new byte[100];

            switch (arcStructure[Index][k].ParamType)
            {
                case 0:
                    for (int i = 0; i < 4; i++)
                    {
                        ch8[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    }

                    // The swaps reverse the four bytes from device order into BitConverter's
                    // little-endian order; 41 20 00 00 reads as 10.
                    byte tmpb;
                    tmpb = ch8[3];
                    ch8[3] = ch8[0];
                    ch8[0] = tmpb;
                    tmpb = ch8[2];
                    ch8[2] = ch8[1];
                    ch8[1] = tmpb;

                    float X;
                    X = BitConverter.ToSingle(ch8, 0);
                    retstr = "\t" + X.ToString("G7", System.Globalization.CultureInfo.InvariantCulture) + '\f';
                    break;

                case 2:
                    // One byte, printed as a number.
                    b = pByte[3 + arcStructure[Index][k].ParamOffset];
                    retstr = "\t" + b + '\f';
                    break;

                case 1:
                    for (int i = 0; i < 4; i++)
                    {
                        ch8[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    }

                    tmpb = ch8[3];
                    ch8[3] = ch8[0];
                    ch8[0] = tmpb;
                    tmpb = ch8[2];
                    ch8[2] = ch8[1];
                    ch8[1] = tmpb;
                    UInt32 X1;
                    X1 = BitConverter.ToUInt32(ch8, 0);

                    retstr = "\t" + X1 + '\f';
                    break;

                // Two bytes swapped and read as signed, so FF FE gives -2.
                case 3:
                    for (int i = 0; i < 2; i++)
                    {
                        ch8[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    }

                    tmpb = ch8[1];
                    ch8[1] = ch8[0];
                    ch8[0] = tmpb;
                    short X2;
                    X2 = BitConverter.ToInt16(ch8, 0);

                    retstr = "\t" + X2 + '\f';
                    break;

                // Type 5 emits an empty field.
                case 5:
                    retstr = "\t\f";
                    break;

                case 6:
                    // Type 6 ignores ParamOffset and reads the text from pByte[3] up to the first
                    // zero byte.
                    retstr = '\t' + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != 0x0).ToArray(),0) + '\f';
                    break;                    
                           

                default:
                    // Only ch8[0] and ch8[1] are filled, and ch8[2] and ch8[3] stay zero from
                    // allocation. ToUInt32 therefore yields the unsigned 16-bit value, so 01 02
                    // gives 258.
                    for (int i = 0; i < 2; i++)
                    {
                        ch8[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    }

                    tmpb = ch8[1];
                    ch8[1] = ch8[0];
                    ch8[0] = tmpb;

                    X1 = BitConverter.ToUInt32(ch8, 0);

                    retstr = "\t" + X1 + '\f';
                    break;
            }

            return retstr;
        }

        /// <summary>
        /// Appends the read request for the task's format to Request and returns 0 or an error
        /// code. Error codes are 2 for an unknown format, 39 when m_mLen is -1 on an archive
        /// format, and 40 when taskTime's year is before 1970. Most formats share one five-byte
        /// layout: the function code 3 or 4, the register address m_ReadCode in big-endian order,
        /// and a 16-bit register count. CheckAnswer expects the same function code back.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int Y;

            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                case 28:
                    // Parameter 1017 reads four registers instead of two.
                    if (myTask.m_ParPar == 1017)
                    {
                        Request.Add(0x0003); //[1]
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(0x04);
                    }
                    else
                    {
                        Request.Add(0x0003); //[1]
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(0x2); //[4]
                    }
                    break;

                // Function 4, two registers, for read-only 32-bit values.
                case 2:
                case 4:
                    Request.Add(0x0004); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    break;

                // Function 3, one register, for 8- and 16-bit values.
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x0003); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x01);
                    break;

                // Function 4, one register, for read-only 8- and 16-bit values.
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x0004); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x1);
                    break;

                case 13:
                    // Function 0x11 is sent on its own; UnpackFormat case 13 decodes the text
                    // reply.
                    Request.Add(0x11);
                    break;

                case 14:
                    Request.Add(0x0003); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    break;

                case 15:
                case 20:
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            // Both zero means an identification query sent as 0x11, whose reply
                            // UnpackAnswer passes to FillVersionGalleza and FillStruct. Otherwise
                            // a 0x41 archive request is addressed at m_ReadCode with the record
                            // time attached.
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                Request.Add(0x11); //[1]
                            }
                            else
                            {
                                Request.Add(0x41);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)myTask.m_ReadCode);
                                Request.Add(0);
                                Request.Add(0x01);
                                Request.Add(0x01);

                                // The time is sent as second, minute, hour, day, month and a
                                // two-digit year.
                                Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                Y = Sp3DriverHelper.GetYear(myTask.taskTime);

                                // Years 1970 to 1999 send Y-1900 (1998 gives 98) and later years
                                // send Y-2000 (2024 gives 24). Earlier years return 40 after the
                                // preceding bytes have already been appended.
                                if ((Y >= 1970) && (Y <= 1999))
                                {
                                    Request.Add((byte)(Y - 1900));
                                }

                                if (Y > 1999)
                                {
                                    Request.Add((byte)(Y - 2000));
                                }

                                if (Y < 1970)
                                {
                                    return 40;
                                }
                            }
                        }
                        break;

                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                Request.Add(0x11); //[1]
                            }
                            else
                            {
                                Request.Add(0x41);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)myTask.m_ReadCode);
                                Request.Add(0);
                                Request.Add(0x01);
                                // Event archives select a record by number rather than by time:
                                // m_mStart is sent big-endian, so 300 goes out as 01 2C.
                                Request.Add(0x00);

                                Request.Add((byte)(myTask.m_mStart >> 8));
                                Request.Add((byte)myTask.m_mStart);
                            }
                        }
                        break;

                case 17:
                    // Function 4, four registers: the integer and fractional parts that
                    // UnpackFormat adds.
                    Request.Add(0x04); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x4);
                    break;

                case 29:
                    // Format 29 reads the same eight bytes as format 17, but with function 3.
                    Request.Add(0x03); //[1]
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x4);
                    break;

                case 18:
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                Request.Add(0x11); //[1]
                            }
                            else
                            {
                                Request.Add(0x41);
                                Request.Add(0);
                                // Format 18 reads four records in successive stages. Only the low
                                // address byte is sent, and it advances by 3 per stage, so
                                // m_ReadCode 0x20 gives 0x20, 0x23, 0x26 and 0x29 for stages 0 to
                                // 3.
                                Request.Add((byte)(myTask.m_ReadCode + 3 * myTask.iStage));
                                Request.Add(0);
                                Request.Add(0x01);
                                Request.Add(0x01);

                                Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                Y = Sp3DriverHelper.GetYear(myTask.taskTime);

                                if ((Y >= 1970) && (Y <= 1999))
                                {
                                    Request.Add((byte)(Y - 1900));
                                }

                                if (Y > 1999)
                                {
                                    Request.Add((byte)(Y - 2000));
                                }

                                if (Y < 1970)
                                {
                                    return 40;
                                }
                            }
                        }
                        break;

                default:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Appends the write request for NewValue to Request. It stores in m_Answer the value as
        /// encoded, which UnpackFormat parses back once the device has echoed the write. Returns 0,
        /// 13 for an unparsable value or a missing measure unit, or 38 for an unsupported format or
        /// a zero m_WriteCode with format 17.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, String NewValue)
        {
            // Commas become dots so that a value typed with a decimal comma reaches Scanf in the
            // same form as one typed with a dot.
            NewValue = NewValue.Replace(",", ".");

            byte bValue;
            ushort wValue;
            uint dwtmp;
            float f;

            try
            {
                // Parameters 1001, 1002 and 1005 arrive in the task's measure unit and are
                // converted to MPa, m3/h and Gcal/h, the units that SpecAlgoritm leaves unscaled.
                // The catch turns any exception thrown during parsing or conversion into 13.
                switch (myTask.m_ParPar)
                {
                    case 1001:
                        if (!Sp3DriverHelper.Scanf(NewValue, out f))
                            return 13;

                        if (parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(f,
                            parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MegaPascal));

                        break;

                    case 1002:  // G
                        if (!Sp3DriverHelper.Scanf(NewValue, out f))
                            return 13;

                        if (parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(f,
                            parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubicHour));
                        break;

                    case 1005:  // Q
                        if (!Sp3DriverHelper.Scanf(NewValue, out f))
                            return 13;

                        if (parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(f,
                            parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.GigaCaloriePerHour));
                        break;
                }
            }
            catch
            {
                return 13; // неверный код данных
            }

            switch (myTask.m_Format)
            {
                case 1: // запись DWORD
                    // A multiple-register write: function 0x10, the address, a register count of
                    // 2, a byte count of 4, then the value in big-endian order. For example 300 is
                    // sent as 00 00 01 2C.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);

                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwtmp))
                        return 13; // неверный код данных

                    Request.Add((byte)(dwtmp >> 24));
                    Request.Add((byte)(dwtmp >> 16));
                    Request.Add((byte)(dwtmp >> 8));
                    Request.Add((byte)dwtmp);
                    // Saved so that UnpackFormat can report the written value after checking the
                    // echo.
                    myTask.m_Answer = dwtmp.ToString();
                    break;

                case 3: // запись float
                    switch (myTask.m_ParPar)
                    {
                        case 1016:
                        case 1017:
                        case 1018:
                        case 1019:
                        case 1020:
                        case 1021:
                        case 1022:
                        case 1023:
                        case 1024:
                            // Parameters 1016 to 1024 write in two stages. Stage 0 writes a zero
                            // float to m_WriteCode, and stage 1 writes the value to m_ReadCode.
                            // UnpackAnswer advances iStage after the first echo.
                            if (myTask.iStage != 0)
                            {
                                Request.Add(0x10);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)myTask.m_ReadCode);
                                Request.Add(0);
                                Request.Add(0x02);

                                Request.Add(0x04);

                                if (!Sp3DriverHelper.Scanf(NewValue, out f))
                                    return 13; // неверный код данных

                                // BitConverter gives little-endian bytes, which are reversed here
                                // to big-endian; 10.0 goes out as 41 20 00 00.
                                Request.AddRange(BitConverter.GetBytes(f).Reverse().ToArray());
                                myTask.m_Answer = Sp3DriverHelper.Format(f);
                            }
                            else
                            {
                                Request.Add(0x10);
                                Request.Add((byte)(myTask.m_WriteCode >> 8));
                                Request.Add((byte)myTask.m_WriteCode);
                                Request.Add(0);
                                Request.Add(0x02);

                                Request.Add(0x04);

                                Request.Add(0x0);
                                Request.Add(0x0);
                                Request.Add(0x0);
                                Request.Add(0x0);
                                // m_Answer records the zero actually written; UnpackAnswer's stage
                                // 0 write branch does not report it.
                                myTask.m_Answer = Sp3DriverHelper.Format(0.0f);
                            }
                            break;

                        default:
                            Request.Add(0x10);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)myTask.m_ReadCode);
                            Request.Add(0);
                            Request.Add(0x02);

                            Request.Add(0x04);

                            if (!Sp3DriverHelper.Scanf(NewValue, out f))
                                return 13; // неверный код данных

                            Request.AddRange(BitConverter.GetBytes(f).Reverse().ToArray());
                            myTask.m_Answer = Sp3DriverHelper.Format((float)f);
                            break;
                    }
                    break;

                case 5: // запись byte
                    // A single-register write with function 6. The register is sent as 00 followed
                    // by the low byte of the parsed value, so 300 is sent as 44.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out dwtmp))
                        return 13; // неверный код данных

                    bValue = (byte)dwtmp;
                    Request.Add(0);
                    Request.Add(bValue);
                    break;

                case 9: // запись short
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out dwtmp))
                        return 13; // неверный код данных

                    // Values above 65535 keep only their low 16 bits, so 70000 is sent as 4464.
                    wValue = (ushort)dwtmp;
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;

                case 14: // запись даты и времени
                        Request.Add(0x10);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(0x02);

                        Request.Add(0x04);
                        DateTime Dt;
                        if (!Sp3DriverHelper.Scanf(NewValue, out Dt))
                            return 13; // неверный код данных

                        // The date is sent as the big-endian seconds count from DateToSecs, and
                        // m_Answer holds that count rather than the date text.
                        dwtmp = Sp3DriverHelper.DateToSecs(Dt);
                        Request.Add((byte)(dwtmp >> 24));
                        Request.Add((byte)(dwtmp >> 16));
                        Request.Add((byte)(dwtmp >> 8));
                        Request.Add((byte)dwtmp);
                        myTask.m_Answer = Sp3DriverHelper.Format(dwtmp);
                        break;
                //запись целой и дробной части
                case 17:
                    // Format 17 writes to m_WriteCode, so a zero code is refused with 38 before
                    // any byte is added.
                    if (myTask.m_WriteCode == 0)
                        return 38;

                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)myTask.m_WriteCode);
                    Request.Add(0);
                    Request.Add(0x04);

                    Request.Add(8);
                    if (!Sp3DriverHelper.Scanf(NewValue, out f))
                        return 13; // неверный код данных

                    // The value is split into an unsigned integer part and a float fraction, eight
                    // bytes over four registers. 12.75 is sent as 00 00 00 0C followed by the
                    // float 0.75 as 3F 40 00 00.
                    dwtmp = (uint)f;
                    f -= dwtmp;

                    Request.AddRange(BitConverter.GetBytes(dwtmp).Reverse().ToArray());

                    Request.AddRange(BitConverter.GetBytes(f).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(f + dwtmp);
                    break;

                case 29:
                    // Same layout as format 17, but addressed at m_ReadCode and without the
                    // zero-code check.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x04);

                    Request.Add(8);
                    if (!Sp3DriverHelper.Scanf(NewValue, out f))
                        return 13; // неверный код данных

                    dwtmp = (uint)f;
                    f -= dwtmp;

                    Request.AddRange(BitConverter.GetBytes(dwtmp).Reverse().ToArray());

                    Request.AddRange(BitConverter.GetBytes(f).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(f + dwtmp);
                    break;

                default:
                    return 38;
            }

            return 0;
        }

        /// <summary>
        /// Turns a reply into m_Answer text. It first passes raw data through when ver4 is 0x58,
        /// then validates the reply, then dispatches by format to the identification, archive,
        /// staged format-18 or single-value branches. A return of 0 means success or a further
        /// stage. 100 and 101 come with a rejected or not-supported text. Other codes pass through
        /// from the helpers, with 6 when m_UnitsID is not in Units.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            int m_iLength, iRecLen, k;

            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            String strValue = "";
            Double dValue = 0;

          int i = 0;
          int j = 0;
          String Value = "";
          String Unit = "";
          bool result = false;

          int r;
          String dskr;
          String retstr;
          DOPSTRUCT pAddStruct = myTask.pAddStruct;
          // ver4 is read as a char; a value of 0x58 selects raw pass-through.
          Char ver = ((Char) (myTask.ver4));

          // With ver4 0x58, every format except 18 returns the existing m_Answer prefixed with a
          // colon, without reading Answer.
          if ((myTask.m_Format != 18) && (ver == (char)0x58))
          {
            myTask.m_Answer = ":" + myTask.m_Answer;
            myTask.bClear = false;
            return 0;
          }

          // Archive formats and format 10 skip CheckAnswer. The archive branches judge the reply
          // in GetDateForAnswer, and UnpackFormat handles the error reply of format 10 itself.
          if ((myTask.m_Format != 18) &&
              (myTask.m_Format != 15) &&
              (myTask.m_Format != 20) &&
              (myTask.m_Format != 21) &&
              (myTask.m_Format != 22) &&
              (myTask.m_Format != 23) &&
              (myTask.m_Format != 24) &&
              (myTask.m_Format != 25) && (myTask.m_Format != 10))
          {
            r = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);            
            // 50 and 60 are device error replies. A 60 for format 16 produces a "no data" row
            // dated taskTime. Otherwise a read reports "function not supported" with 101 and a
            // write reports "data rejected" with 100.
            if (r == 50 || r == 60)
            {
              if (r == 60)
              {
                if (myTask.m_Format == 15 ||
                                        myTask.m_Format == 16)
                {
                  dskr = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);

                  dskr += "\tDopUkazatel\f";

                  dskr += "\tНет данных\f";
                  myTask.m_Answer = dskr;

                  myTask.bClear = false;
                  return 0;
                }
              }
              if (iFlagReadWrite == 0)
              {
                myTask.m_Answer = "\tФункция не поддерживается\f";

                myTask.bClear = false;

                return 101;
              }
              else
              {
                myTask.m_Answer = "\tДанные отвергнуты\f";

                myTask.bClear = false;

                return 100;
              }
            }
            if (r != 0)
            {
              return r;
            }
          }


          if (myTask.m_Format == 15 ||
              myTask.m_Format == 20)
          {
            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
              // The text runs from reply byte 2 up to the first zero byte and is decoded with code
              // page 1251.
              dskr = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x0).ToArray(), 0);

              Sp3DriverHelper.FillVersionGalleza(myTask, dskr);
              FillStruct(myTask);
            }
            else
            {
              m_iLength = Sp3DriverHelper.GetSize(Answer);

              // The reply is copied one byte to the right into a new buffer with 10 spare bytes,
              // behind a prefix byte of 1. This gives the indexes that GetDateForAnswer and
              // GetValueFromAnswer expect.
              pAddStruct.pVerificationBuffer = new Byte[m_iLength + 10];

              VspSpan<Byte> pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
              myTask.m_Answer = "";

              pByte[0] = 1;
              for (k = 0; k < m_iLength; k++)
              {
                pByte[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
              }

              // The format number is passed as the record selector, so a format 20 reply must
              // carry 18 data bytes and a format 15 reply 172.
              retstr = GetDateForAnswer(pByte, myTask, myTask.m_Format, ref result);

              if (myTask.m_Format == 15)
                j = 1;
              else
                j = 2;

              // If the date check failed, every column is emitted empty so the row keeps its
              // width.
              for (k = 0; k < (arcStructure[j]).Length && (arcStructure[j])[k].ParamName != ""; k++)
              {
                if (!result)
                {
                  dskr = "\t" + '\f';
                }
                else
                {
                  dskr = GetValueFromAnswer(pByte, j, k);
                }
                retstr += dskr;
              }

              myTask.m_Answer += retstr;
            }

            myTask.bClear = false;
            return 0;
          }

          if (myTask.m_Format == 21 ||
              myTask.m_Format == 22 ||
              myTask.m_Format == 23 ||
              myTask.m_Format == 24)
          {
            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
              dskr = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x0).ToArray(), 0);

              Sp3DriverHelper.FillVersionGalleza(myTask, dskr);
              FillStruct(myTask);
            }
            else
            {
              m_iLength = Sp3DriverHelper.GetSize(Answer);

              pAddStruct.pVerificationBuffer = new Byte[m_iLength + 10];

              VspSpan<Byte> pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
              myTask.m_Answer = "";

              pByte[0] = 1;
              for (k = 0; k < m_iLength; k++)
              {
                pByte[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
              }

              // Event rows begin with the record number m_mStart and a DopUkazatel column. The
              // date follows, with any timestamp accepted, and then the single 16-bit description
              // code from row 3.
              dskr = "\t" + myTask.m_mStart + '\f' + "\tDopUkazatel\f";

              retstr = dskr + GetDateForAnswer(pByte, myTask, myTask.m_Format, ref result);
              j = 3;

              for (k = 0; k < (arcStructure[j]).Length && (arcStructure[j])[k].ParamName != ""; k++)
              {
                if (!result)
                {
                  dskr = "\t" + '\f';
                }
                else
                {
                  dskr = GetValueFromAnswer(pByte, j, k);
                }
                retstr += dskr;
              }

              myTask.m_Answer += retstr;
            }

            myTask.bClear = false;
            return 0;
          }

          if (myTask.m_Format == 25)
          {
            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
              dskr = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x0).ToArray(), 0);

              Sp3DriverHelper.FillVersionGalleza(myTask, dskr);
              FillStruct(myTask);
            }
            else
            {
              m_iLength = Sp3DriverHelper.GetSize(Answer);

              pAddStruct.pVerificationBuffer = new Byte[m_iLength + 10];

              VspSpan<Byte> pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
              myTask.m_Answer = "";

              pByte[0] = 1;
              for (k = 0; k < m_iLength; k++)
              {
                pByte[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
              }

              // Format 25 rows have no date; the text field of row 4 follows the record number
              // directly.
              retstr = "\t" + myTask.m_mStart + '\f' + "\tDopUkazatel\f";

              j = 4;

              for (k = 0; k < (arcStructure[j]).Length && (arcStructure[j])[k].ParamName != ""; k++)
              {
                dskr = GetValueFromAnswer(pByte, j, k);
                retstr += dskr;
              }

              myTask.m_Answer += retstr;
            }

            myTask.bClear = false;
            return 0;
          }

          if (myTask.m_Format == 18)
          {
            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
              if (ver == (char)0x58)
              {
                myTask.m_Answer = ":" + myTask.m_Answer;

                myTask.bClear = false;
                return 0;
              }
              else
              {
                dskr = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0x0).ToArray(), 0);

                Sp3DriverHelper.FillVersionGalleza(myTask, dskr);
                FillStruct(myTask);
              }
            }
            else
            {
              // Every parameter selects the same row 0 and a 177-byte slot per record.
              switch (myTask.m_ParPar)
              {
                case 1500:
                  j = 0;
                  iRecLen = 177;
                  break;

                case 1501:
                  j = 0;
                  iRecLen = 177;
                  break;

                case 1502:
                  j = 0;
                  iRecLen = 177;
                  break;

                default:
                  j = 0;
                  iRecLen = 177;
                  break;
              }

              m_iLength = Sp3DriverHelper.GetSize(Answer);

              // The buffer stays on pAddStruct across the four stages and is only allocated here
              // when absent, so records from earlier stages survive until stage 3 reads them.
              if (pAddStruct.pVerificationBuffer == null)
                pAddStruct.pVerificationBuffer = new Byte[1024];

              VspSpan<Byte> pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
              // Each stage stores its reply in its own 177-byte slot, at offsets 0, 177, 354 and
              // 531 for stages 0 to 3. A stage above 3 returns without storing anything.
              switch (myTask.iStage)
              {
                case 0:
                  pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
                  break;

                case 1:
                  pByte.Offset += iRecLen;
                  break;

                case 2:
                  pByte.Offset += 2 * iRecLen;
                  break;

                case 3:
                  pByte.Offset += 3 * iRecLen;
                  break;

                default:
                  myTask.bClear = false;
                  return 0;
              }

              // At most 177 reply bytes are copied, and the last two bytes of the slot are then
              // cleared.
              if (m_iLength > iRecLen) m_iLength = iRecLen;

              // The slot's prefix byte is the equipment address when ver4 is 0x58, and 1
              // otherwise.
              if (ver == (char)0x58)
              {
                pByte[0] = (byte)myTask.EqPhAdr;
              }
              else
              {
                pByte[0] = 1;
              }

              for (k = 0; k < m_iLength; k++)
              {
                pByte[k + 1] = Sp3DriverHelper.GetAt(Answer, k);
              }
              pByte[iRecLen - 2] = 0;
              pByte[iRecLen - 1] = 0;

              // After stages 0 to 2 the next record is needed: iStage is advanced and bClear set
              // true, and m_Answer is left unchanged.
              if (myTask.iStage == 0 || myTask.iStage == 1 || myTask.iStage == 2)
              {
                myTask.bClear = true;

                myTask.iStage++;

                return 0;
              }

              // With ver4 0x58 the first 554 buffer bytes are returned as a colon followed by two
              // uppercase hex digits per byte; 0x0A becomes 0A.
              if (ver == (char)0x58)
              {
                myTask.m_Answer = ":";

                pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);

                for (k = 0; k < 554; k++)
                {
                  myTask.m_Answer += pByte[k].ToString("X2");
                }

                myTask.bClear = false;
                return 0;
              }

              myTask.m_Answer = "";
              // sm1 keeps the "no data" marker unless some record's date check passes.
              String sm1 = "\tНет данных\f";

              #region Обработка данных(записи)
              // Records are emitted in this order: first the stage 3 record at offset 531, which
              // is the 18-byte record i 0. Then come stages 0, 1 and 2 as records 1 to 3, since
              // after i 0 the view jumps back to offset 0 and then moves by 177 each time.
              pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
              pByte.Offset += 531;
              int l0 = 0;
              for (i = 0; i < 4; i++)
              {
                retstr = GetDateForAnswer(pByte, myTask, i, ref result);

                // l0 is not reset between records; it continues through row 0. Each entry of
                // ParamType 5 ends one record's group and is skipped, so the four groups of row 0
                // map onto the four records in turn.
                for (; l0 < (arcStructure[j]).Length && (arcStructure[j])[l0].ParamName != ""; l0++)
                {
                    if ((arcStructure[j])[l0].ParamType == 5)
                    {
                      l0++;
                      break;
                    }

                    if (!result)
                    {
                      dskr = "\t" + '\f';
                    }
                    else
                    {
                      dskr = GetValueFromAnswer(pByte, j, l0);
                      sm1 = "";
                    }
                    retstr += dskr;
                }

                if (i == 0)
                  pByte = new VspSpan<Byte>(pAddStruct.pVerificationBuffer);
                else
                  pByte.Offset += iRecLen;

                myTask.m_Answer += retstr;
              }

              // The marker is appended only if no record's date was accepted, because an accepted
              // record clears sm1.
              myTask.m_Answer += sm1;
              #endregion
            }

            myTask.bClear = false;
            return 0;
          }


          // All remaining formats carry a single value.
          r = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
              ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
          // 22 is an unexpected register count in a write echo, reported as rejected data with
          // 100.
          if (r == 22)
          {
            myTask.m_Answer = "\tДанные отвергнуты\f";

            myTask.bClear = false;
            return 100;
          }
          else
          {
            if (r != 0)
            {
              return r;
            }
          }

          // Units ID 36 selects SpecAlgoritm, which chooses the unit itself. Any other ID must
          // appear in Units, whose m_sUnitsSI becomes the label; otherwise 6 is returned.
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
            if (i == Sp3DriverHelper.GetSize(Units))
            {
              return 6;
            }

            r = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
            if (r != 0)
            {
              return r;
            }
          }
          else
          {
            r = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
        ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
            if (r != 0)
            {
              return r;
            }
          }
          switch (myTask.m_ParPar)
          {
            case 1016:
            case 1017:
            case 1018:
            case 1019:
            case 1020:
            case 1021:
            case 1022:
            case 1023:
            case 1024:
              // Parameters 1016 to 1024 take two exchanges. When reading, stage 0 keeps its text
              // in m_Answer and asks for stage 1. Stage 1 then adds its own dValue to that first
              // value, so "100" and 0.25 give 100.25.
              if (iFlagReadWrite == 0)
              {
                if (myTask.iStage == 0)
                {
                  myTask.m_Answer = Value;
                  myTask.bClear = true;
                  myTask.iStage = 1;
                  return 0;
                }

                else
                {

                  if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                    return 23; // неверный код данных

                  Double R = flValue;
                  R = R + dValue;

                  myTask.m_Answer = '\t' + R.ToString("G7", System.Globalization.CultureInfo.InvariantCulture) + '\t' +
                                      Unit + '\f';
                  myTask.bClear = false;
                  return 0;
                }
              }
              else
              {
                // When writing, the stage 0 echo of the zero write to m_WriteCode only advances to
                // stage 1. The stage 1 echo reports the value written.
                if (myTask.iStage == 0)
                {
                  myTask.bClear = true;
                  myTask.iStage = 1;
                  return 0;
                }
                myTask.m_Answer = '\t' + Value + '\t' + Unit + '\f';
                myTask.bClear = false;
                return 0;
              }
            default:
              // A single value ends as tab, value, tab, unit, form feed.
              myTask.m_Answer = '\t' + Value + '\t' + Unit + '\f';
              myTask.bClear = false;
              return 0;
          }
        }

        /// <summary>
        /// Column layouts for archive replies, one row each: row 0 for format 18, row 1 for format
        /// 15, row 2 for format 20, row 3 for formats 21 to 24 and row 4 for format 25. FillStruct
        /// reads the names as column headers, and GetValueFromAnswer reads the offsets and types.
        /// In row 0 the ДатаВремя entries split the columns into four groups, one for each record
        /// read in the four format-18 stages, and the first group matches row 2.
        /// </summary>
        private ARCSTRUCT[][] arcStructure = new ARCSTRUCT[][]
        {
            new ARCSTRUCT[]
            {
                new ARCSTRUCT("Wсум", 4, 0, 0), new ARCSTRUCT("Mсум", 8, 0, 0), new ARCSTRUCT("Статус", 12, 4, 0), new ARCSTRUCT("tнв", 14, 3, 0),

                new ARCSTRUCT("ДатаВремя1", 0, 5, 0), new ARCSTRUCT("Tнар1", 4, 4, 0),
                new ARCSTRUCT("Tпр11", 6, 4, 0), new ARCSTRUCT("Tпр12", 8, 4, 0), new ARCSTRUCT("Tпр13", 10, 4, 0), new ARCSTRUCT("Tпр14", 12, 4, 0),
                new ARCSTRUCT("Tкнс1_0", 14, 4, 0), new ARCSTRUCT("Tкнс1_1", 16, 4, 0), new ARCSTRUCT("Tкнс1_2", 18, 4, 0), new ARCSTRUCT("Tкнс1_3", 20, 4, 0),
                new ARCSTRUCT("Tкнс1_4", 22, 4, 0), new ARCSTRUCT("Tкнс1_5", 24, 4, 0), new ARCSTRUCT("Tкнс1_6", 26, 4, 0), new ARCSTRUCT("Tкнс1_7", 28, 4, 0),
                new ARCSTRUCT("Tкнс1_8", 30, 4, 0), new ARCSTRUCT("Tкнс1_9", 32, 4, 0), new ARCSTRUCT("Tкнс1_10", 34, 4, 0), new ARCSTRUCT("Tкнс1_11", 36, 4, 0),
                new ARCSTRUCT("Tкнс1_12", 38, 4, 0), new ARCSTRUCT("Tкнс1_13", 40, 4, 0), new ARCSTRUCT("Tкнс1_14", 42, 4, 0), new ARCSTRUCT("Tкнс1_15", 44, 4, 0),
                new ARCSTRUCT("Tкнс1_16", 46, 4, 0), new ARCSTRUCT("Tкнс1_17", 48, 4, 0), new ARCSTRUCT("Tкнс1_18", 50, 4, 0), new ARCSTRUCT("Tкнс1_19", 52, 4, 0),
                new ARCSTRUCT("Tкнс1_20", 54, 4, 0), new ARCSTRUCT("Tкнс1_21", 56, 4, 0), new ARCSTRUCT("Tкнс1_22", 58, 4, 0), new ARCSTRUCT("Tкнс1_23", 60, 4, 0),
                new ARCSTRUCT("Tкнс1_24", 62, 4, 0), new ARCSTRUCT("Tкнс1_25", 64, 4, 0), new ARCSTRUCT("Tкнс1_26", 66, 4, 0), new ARCSTRUCT("Tкнс1_27", 68, 4, 0),
                new ARCSTRUCT("Tкнс1_28", 70, 4, 0), new ARCSTRUCT("Tкнс1_29", 72, 4, 0), new ARCSTRUCT("Tкнс1_30", 74, 4, 0), new ARCSTRUCT("Tкнс1_31", 76, 4, 0),
                new ARCSTRUCT("СП_Стат1", 78, 4, 0), new ARCSTRUCT("НС1", 80, 1, 0),
                new ARCSTRUCT("Wтс1", 84, 0, 0), new ARCSTRUCT("Wгв1", 88, 0, 0), new ARCSTRUCT("Mтс1", 92, 0, 0),
                new ARCSTRUCT("W11", 96, 0, 0), new ARCSTRUCT("W12", 100, 0, 0), new ARCSTRUCT("W13", 104, 0, 0), new ARCSTRUCT("W14", 108, 0, 0),
                new ARCSTRUCT("M11", 112, 0, 0), new ARCSTRUCT("M12", 116, 0, 0), new ARCSTRUCT("M13", 120, 0, 0), new ARCSTRUCT("M14", 124, 0, 0),
                new ARCSTRUCT("V11", 128, 0, 0), new ARCSTRUCT("V12", 132, 0, 0), new ARCSTRUCT("V13", 136, 0, 0), new ARCSTRUCT("V14", 140, 0, 0),
                new ARCSTRUCT("tвз11", 144, 4, 0), new ARCSTRUCT("tвз12", 146, 4, 0), new ARCSTRUCT("tвз13", 148, 4, 0), new ARCSTRUCT("tвз14", 150, 4, 0),
                new ARCSTRUCT("t11", 152, 3, 0), new ARCSTRUCT("t12", 154, 3, 0), new ARCSTRUCT("t13", 156, 3, 0), new ARCSTRUCT("t14", 158, 3, 0),
                new ARCSTRUCT("P11", 160, 4, 0), new ARCSTRUCT("P12", 162, 4, 0), new ARCSTRUCT("P13", 164, 4, 0), new ARCSTRUCT("P14", 166, 4, 0),
                new ARCSTRUCT("tхв1", 168, 4, 0),

                new ARCSTRUCT("ДатаВремя2", 0, 5, 0), new ARCSTRUCT("Tнар2", 4, 4, 0),
                new ARCSTRUCT("Tпр21", 6, 4, 0), new ARCSTRUCT("Tпр22", 8, 4, 0), new ARCSTRUCT("Tпр23", 10, 4, 0), new ARCSTRUCT("Tпр24", 12, 4, 0),
                new ARCSTRUCT("Tкнс2_0", 14, 4, 0), new ARCSTRUCT("Tкнс2_1", 16, 4, 0), new ARCSTRUCT("Tкнс2_2", 18, 4, 0), new ARCSTRUCT("Tкнс2_3", 20, 4, 0),
                new ARCSTRUCT("Tкнс2_4", 22, 4, 0), new ARCSTRUCT("Tкнс2_5", 24, 4, 0), new ARCSTRUCT("Tкнс2_6", 26, 4, 0), new ARCSTRUCT("Tкнс2_7", 28, 4, 0),
                new ARCSTRUCT("Tкнс2_8", 30, 4, 0), new ARCSTRUCT("Tкнс2_9", 32, 4, 0), new ARCSTRUCT("Tкнс2_10", 34, 4, 0), new ARCSTRUCT("Tкнс2_11", 36, 4, 0),
                new ARCSTRUCT("Tкнс2_12", 38, 4, 0), new ARCSTRUCT("Tкнс2_13", 40, 4, 0), new ARCSTRUCT("Tкнс2_14", 42, 4, 0), new ARCSTRUCT("Tкнс2_15", 44, 4, 0),
                new ARCSTRUCT("Tкнс2_16", 46, 4, 0), new ARCSTRUCT("Tкнс2_17", 48, 4, 0), new ARCSTRUCT("Tкнс2_18", 50, 4, 0), new ARCSTRUCT("Tкнс2_19", 52, 4, 0),
                new ARCSTRUCT("Tкнс2_20", 54, 4, 0), new ARCSTRUCT("Tкнс2_21", 56, 4, 0), new ARCSTRUCT("Tкнс2_22", 58, 4, 0), new ARCSTRUCT("Tкнс2_23", 60, 4, 0),
                new ARCSTRUCT("Tкнс2_24", 62, 4, 0), new ARCSTRUCT("Tкнс2_25", 64, 4, 0), new ARCSTRUCT("Tкнс2_26", 66, 4, 0), new ARCSTRUCT("Tкнс2_27", 68, 4, 0),
                new ARCSTRUCT("Tкнс2_28", 70, 4, 0), new ARCSTRUCT("Tкнс2_29", 72, 4, 0), new ARCSTRUCT("Tкнс2_30", 74, 4, 0), new ARCSTRUCT("Tкнс2_31", 76, 4, 0),
                new ARCSTRUCT("СП_Стат2", 78, 4, 0), new ARCSTRUCT("НС2", 80, 1, 0),
                new ARCSTRUCT("Wтс2", 84, 0, 0), new ARCSTRUCT("Wгв2", 88, 0, 0), new ARCSTRUCT("Mтс2", 92, 0, 0),
                new ARCSTRUCT("W21", 96, 0, 0), new ARCSTRUCT("W22", 100, 0, 0), new ARCSTRUCT("W23", 104, 0, 0), new ARCSTRUCT("W24", 108, 0, 0),
                new ARCSTRUCT("M21", 112, 0, 0), new ARCSTRUCT("M22", 116, 0, 0), new ARCSTRUCT("M23", 120, 0, 0), new ARCSTRUCT("M24", 124, 0, 0),
                new ARCSTRUCT("V21", 128, 0, 0), new ARCSTRUCT("V22", 132, 0, 0), new ARCSTRUCT("V23", 136, 0, 0), new ARCSTRUCT("V24", 140, 0, 0),
                new ARCSTRUCT("tвз21", 144, 4, 0), new ARCSTRUCT("tвз22", 146, 4, 0), new ARCSTRUCT("tвз23", 148, 4, 0), new ARCSTRUCT("tвз24", 150, 4, 0),
                new ARCSTRUCT("t21", 152, 3, 0), new ARCSTRUCT("t22", 154, 3, 0), new ARCSTRUCT("t23", 156, 3, 0), new ARCSTRUCT("t24", 158, 3, 0),
                new ARCSTRUCT("P21", 160, 4, 0), new ARCSTRUCT("P22", 162, 4, 0), new ARCSTRUCT("P23", 164, 4, 0), new ARCSTRUCT("P24", 166, 4, 0),
                new ARCSTRUCT("tхв2", 168, 4, 0),

                new ARCSTRUCT("ДатаВремя3", 0, 5, 0), new ARCSTRUCT("Tнар3", 4, 4, 0),
                new ARCSTRUCT("Tпр31", 6, 4, 0), new ARCSTRUCT("Tпр32", 8, 4, 0), new ARCSTRUCT("Tпр33", 10, 4, 0), new ARCSTRUCT("Tпр34", 12, 4, 0),
                new ARCSTRUCT("Tкнс3_0", 14, 4, 0), new ARCSTRUCT("Tкнс3_1", 16, 4, 0), new ARCSTRUCT("Tкнс3_2", 18, 4, 0), new ARCSTRUCT("Tкнс3_3", 20, 4, 0),
                new ARCSTRUCT("Tкнс3_4", 22, 4, 0), new ARCSTRUCT("Tкнс3_5", 24, 4, 0), new ARCSTRUCT("Tкнс3_6", 26, 4, 0), new ARCSTRUCT("Tкнс3_7", 28, 4, 0),
                new ARCSTRUCT("Tкнс3_8", 30, 4, 0), new ARCSTRUCT("Tкнс3_9", 32, 4, 0), new ARCSTRUCT("Tкнс3_10", 34, 4, 0), new ARCSTRUCT("Tкнс3_11", 36, 4, 0),
                new ARCSTRUCT("Tкнс3_12", 38, 4, 0), new ARCSTRUCT("Tкнс3_13", 40, 4, 0), new ARCSTRUCT("Tкнс3_14", 42, 4, 0), new ARCSTRUCT("Tкнс3_15", 44, 4, 0),
                new ARCSTRUCT("Tкнс3_16", 46, 4, 0), new ARCSTRUCT("Tкнс3_17", 48, 4, 0), new ARCSTRUCT("Tкнс3_18", 50, 4, 0), new ARCSTRUCT("Tкнс3_19", 52, 4, 0),
                new ARCSTRUCT("Tкнс3_20", 54, 4, 0), new ARCSTRUCT("Tкнс3_21", 56, 4, 0), new ARCSTRUCT("Tкнс3_22", 58, 4, 0), new ARCSTRUCT("Tкнс3_23", 60, 4, 0),
                new ARCSTRUCT("Tкнс3_24", 62, 4, 0), new ARCSTRUCT("Tкнс3_25", 64, 4, 0), new ARCSTRUCT("Tкнс3_26", 66, 4, 0), new ARCSTRUCT("Tкнс3_27", 68, 4, 0),
                new ARCSTRUCT("Tкнс3_28", 70, 4, 0), new ARCSTRUCT("Tкнс3_29", 72, 4, 0), new ARCSTRUCT("Tкнс3_30", 74, 4, 0), new ARCSTRUCT("Tкнс3_31", 76, 4, 0),
                new ARCSTRUCT("СП_Стат3", 78, 4, 0), new ARCSTRUCT("НС3", 80, 1, 0),
                new ARCSTRUCT("Wтс3", 84, 0, 0), new ARCSTRUCT("Wгв3", 88, 0, 0), new ARCSTRUCT("Mтс3", 92, 0, 0),
                new ARCSTRUCT("W31", 96, 0, 0), new ARCSTRUCT("W32", 100, 0, 0), new ARCSTRUCT("W33", 104, 0, 0), new ARCSTRUCT("W34", 108, 0, 0),
                new ARCSTRUCT("M31", 112, 0, 0), new ARCSTRUCT("M32", 116, 0, 0), new ARCSTRUCT("M33", 120, 0, 0), new ARCSTRUCT("M34", 124, 0, 0),
                new ARCSTRUCT("V31", 128, 0, 0), new ARCSTRUCT("V32", 132, 0, 0), new ARCSTRUCT("V33", 136, 0, 0), new ARCSTRUCT("V34", 140, 0, 0),
                new ARCSTRUCT("tвз31", 144, 4, 0), new ARCSTRUCT("tвз32", 146, 4, 0), new ARCSTRUCT("tвз33", 148, 4, 0), new ARCSTRUCT("tвз34", 150, 4, 0),
                new ARCSTRUCT("t31", 152, 3, 0), new ARCSTRUCT("t32", 154, 3, 0), new ARCSTRUCT("t33", 156, 3, 0), new ARCSTRUCT("t34", 158, 3, 0),
                new ARCSTRUCT("P31", 160, 4, 0), new ARCSTRUCT("P32", 162, 4, 0), new ARCSTRUCT("P33", 164, 4, 0), new ARCSTRUCT("P34", 166, 4, 0),
                new ARCSTRUCT("tхв3", 168, 4, 0)
            },
            new ARCSTRUCT[]
            {
                new ARCSTRUCT("Tнар", 4, 4, 0),
                new ARCSTRUCT("Tпр1", 6, 4, 0), new ARCSTRUCT("Tпр2", 8, 4, 0), new ARCSTRUCT("Tпр3", 10, 4, 0), new ARCSTRUCT("Tпр4", 12, 4, 0),
                new ARCSTRUCT("Tкнс0", 14, 4, 0), new ARCSTRUCT("Tкнс1", 16, 4, 0), new ARCSTRUCT("Tкнс2", 18, 4, 0), new ARCSTRUCT("Tкнс3", 20, 4, 0),
                new ARCSTRUCT("Tкнс4", 22, 4, 0), new ARCSTRUCT("Tкнс5", 24, 4, 0), new ARCSTRUCT("Tкнс6", 26, 4, 0), new ARCSTRUCT("Tкнс7", 28, 4, 0),
                new ARCSTRUCT("Tкнс8", 30, 4, 0), new ARCSTRUCT("Tкнс9", 32, 4, 0), new ARCSTRUCT("Tкнс10", 34, 4, 0), new ARCSTRUCT("Tкнс11", 36, 4, 0),
                new ARCSTRUCT("Tкнс12", 38, 4, 0), new ARCSTRUCT("Tкнс13", 40, 4, 0), new ARCSTRUCT("Tкнс14", 42, 4, 0), new ARCSTRUCT("Tкнс15", 44, 4, 0),
                new ARCSTRUCT("Tкнс16", 46, 4, 0), new ARCSTRUCT("Tкнс17", 48, 4, 0), new ARCSTRUCT("Tкнс18", 50, 4, 0), new ARCSTRUCT("Tкнс19", 52, 4, 0),
                new ARCSTRUCT("Tкнс20", 54, 4, 0), new ARCSTRUCT("Tкнс21", 56, 4, 0), new ARCSTRUCT("Tкнс22", 58, 4, 0), new ARCSTRUCT("Tкнс23", 60, 4, 0),
                new ARCSTRUCT("Tкнс24", 62, 4, 0), new ARCSTRUCT("Tкнс25", 64, 4, 0), new ARCSTRUCT("Tкнс26", 66, 4, 0), new ARCSTRUCT("Tкнс27", 68, 4, 0),
                new ARCSTRUCT("Tкнс28", 70, 4, 0), new ARCSTRUCT("Tкнс29", 72, 4, 0), new ARCSTRUCT("Tкнс30", 74, 4, 0), new ARCSTRUCT("Tкнс31", 76, 4, 0),
                new ARCSTRUCT("СП_Стат", 78, 4, 0), new ARCSTRUCT("НС", 80, 1, 0),
                new ARCSTRUCT("Wтс", 84, 0, 0), new ARCSTRUCT("Wгв", 88, 0, 0), new ARCSTRUCT("Mтс", 92, 0, 0),
                new ARCSTRUCT("W1", 96, 0, 0), new ARCSTRUCT("W2", 100, 0, 0), new ARCSTRUCT("W3", 104, 0, 0), new ARCSTRUCT("W4", 108, 0, 0),
                new ARCSTRUCT("M1", 112, 0, 0), new ARCSTRUCT("M2", 116, 0, 0), new ARCSTRUCT("M3", 120, 0, 0), new ARCSTRUCT("M4", 124, 0, 0),
                new ARCSTRUCT("V1", 128, 0, 0), new ARCSTRUCT("V2", 132, 0, 0), new ARCSTRUCT("V3", 136, 0, 0), new ARCSTRUCT("V4", 140, 0, 0),
                new ARCSTRUCT("tвз1", 144, 4, 0), new ARCSTRUCT("tвз2", 146, 4, 0), new ARCSTRUCT("tвз3", 148, 4, 0), new ARCSTRUCT("tвз4", 150, 4, 0),
                new ARCSTRUCT("t1", 152, 3, 0), new ARCSTRUCT("t2", 154, 3, 0), new ARCSTRUCT("t3", 156, 3, 0), new ARCSTRUCT("t4", 158, 3, 0),
                new ARCSTRUCT("P1", 160, 4, 0), new ARCSTRUCT("P2", 162, 4, 0), new ARCSTRUCT("P3", 164, 4, 0), new ARCSTRUCT("P4", 166, 4, 0),
                new ARCSTRUCT("tхв", 168, 4, 0)
            },
            new ARCSTRUCT[]
            {
                new ARCSTRUCT("Wсум", 4, 0, 0), new ARCSTRUCT("Mсум", 8, 0, 0), new ARCSTRUCT("Статус", 12, 4, 0), new ARCSTRUCT("tнв", 14, 3, 0)
            },
            new ARCSTRUCT[]
            {
                new ARCSTRUCT("Описание", 4, 4, 0)
            },
            new ARCSTRUCT[]
            {
                new ARCSTRUCT("Описание", 0, 6, 0)
            }
        };
    }
}
