/*
 * Builds read and write requests for one device family and decodes the device's byte answers into
 * text in ClientTask.m_Answer, with each cell written as a tab, the value and character 12.
 * FillRequestRead and FillRequestWrite choose the request bytes from the task's format number,
 * register code, record index and time. UnpackAnswer validates the first answer byte with
 * CheckAnswer for most formats. It then does one of two things: it renders archive rows through
 * GetDateForAnswer, GetValueFromAnswer and the arcStructure column tables, or it decodes one value
 * with UnpackFormat and formats it with Algoritm or SpecAlgoritm. When mLen and mStart are both
 * zero, the answer is taken as version text and FillStruct writes the header row. Format 18 needs
 * two answers kept in the task's verification buffer, and every method reports an int code where
 * zero means success.
 */
namespace ObvaTo.Drivers.ObvaTo3 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using DevExpress.Xpo;
    using ObvaTo;
    using ObvaTo.Data;
    using ObvaTo.Data.Transport;
    using static ObvaTo.Drivers.ObvaTo3.Sp3DriverHelper;

    /// <inheritdoc />
    internal class Sp3Driver_IvkTer : Sp3Driver {

        #region Private methods
        /// <summary>
        /// Writes the header row of an archive format into m_Answer, replacing what was there.
        /// Format 15 builds it from the names in arcStructure row 0. Formats 23 and 24 get fixed
        /// date and column headers. Format 25 and every other format, including 20, 21 and 22, fall
        /// to the default single-column header and return before the loop.
        /// </summary>
        private void FillStruct(ClientTask myTask) {
            int i, j = 0;
            switch (myTask.m_Format) {
                case 15:
                    j = 0;
                    break;
                case 23:
                    myTask.m_Answer = "\tДатаВремяО" + (char) 12 + "\tКанал" + (char) 12 + "\tОшибка" + (char) 12;
                    return;
                case 24:
                    myTask.m_Answer = "\tДатаВремяР" + (char) 12 + "\tРежим" + (char) 12;
                    return;
                case 25:
                default:
                    myTask.m_Answer = "\tДействие" + (char) 12;
                    return;
            }

            // The loop ends at the end of the table row or at the first entry whose ParamName is
            // empty. All eight entries of row 0 are named, so format 15 gets eight header cells.
            for ( i = 0; i < arcStructure[j].Length && arcStructure[j][i].ParamName != ""; i++ ) {
                string str = arcStructure[j][i].ParamName;
                myTask.m_Answer += "\t";
                myTask.m_Answer += str;
                myTask.m_Answer += (char) 12;
            }

            return;
        }

        /// <summary>
        /// Compares the first answer byte with the byte expected for the format and for iFlag,
        /// which UnpackAnswer passes from iFlagReadWrite. The expected byte is the first byte that
        /// FillRequestRead, or FillRequestWrite when iFlag is nonzero, puts into the request for
        /// the same format. It returns 51 for an answer under two bytes, 2 for an unknown format, 0
        /// on a match, 60 or 50 when the byte matches with bit 0x80 added, and 52 for anything
        /// else.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart) {
            if ( Answer.GetSize() < 2 ) return 51;
            byte correctCRVB;
            switch ( iFormat ) {
                case 1:
                case 3:
                case 14:
                    if ( iFlag == 0 )
                        correctCRVB = 3;
                    else
                        correctCRVB = 16;
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    correctCRVB = 4;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    if ( iFlag == 0 )
                        correctCRVB = 3;
                    else
                        correctCRVB = 6;
                    break;
                case 13:
                    correctCRVB = 0x11;
                    break;
                case 15:
                case 16:
                case 18:
                    // For formats 15, 16 and 18, the expected byte follows the request that was
                    // sent. It is 0x11 after the single-byte request used when mLen and mStart are
                    // both zero. Otherwise it is 65 (0x41), the first byte of the archive request.
                    if ( m_mLen == 0 && m_mStart == 0 )
                        correctCRVB = 0x11;
                    else
                        correctCRVB = 65;
                    break;
                case 17:
                    if ( iFlag == 0 )
                        correctCRVB = 4;
                    else
                        correctCRVB = 0x10;
                    break;
                default:
                    return 2;
            }

            // Worked case: format 5 with iFlag 1 expects 6. An answer starting 0x06 gives 0, 0x86
            // 0x02 gives 60, 0x86 0x05 gives 50, and 0x03 gives 52.
            if ( Answer.GetAt(0) == correctCRVB )
                return 0;

            // The reply carries the expected byte with its high bit set. Its second byte then
            // picks between the two codes, and only a value of 2 yields 60.
            if ( Answer.GetAt(0) == (correctCRVB | 0x80) ) {
                correctCRVB = Answer.GetAt(1);

                if ( correctCRVB == 2 )
                    return 60;
                else
                    return 50;
            }
            else
                return 52;
        }

        /// <summary>
        /// Decodes one value for the single-value formats. It sets iDataType and the one ref field
        /// that matches it, and leaves the other fields as they were. For a read (iFlagReadWrite
        /// zero), the value starts at answer byte 2 and multi-byte values are big-endian. For a
        /// write, the answer must echo the register code in bytes 1–2, or the method returns 53;
        /// the value is then usually parsed from m_Answer. Formats not listed here, such as 7, 8,
        /// 11, 12, 15 and 16, return 2.
        /// </summary>
        private int UnpackFormat(
                ref Sp3DriverDataTypeEnum iDataType,
                ref UInt32 dwValue,
                ref float flValue,
                ref byte bValue,
                ref sbyte chValue,
                ref UInt16 wValue,
                ref Int16 shValue,
                ref string strValue,
                ref double dValue,
                ClientTask myTask,
                byte[] Answer,
                ref int iFlagReadWrite) {
            UInt32 temp32;

            switch ( myTask.m_Format ) {
                case 1:
                    if ( iFlagReadWrite == 0 ) {
                        if ( Answer.GetSize() < 6 ) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Example: the answer 03 04 00 00 01 2C gives bytes 2–5 as 00 00 01 2C.
                        // Reversed, they become 2C 01 00 00, which BitConverter on a little-endian
                        // machine reads as 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        // The echoed code is rebuilt big-endian from bytes 1 and 2. For example,
                        // 0x00 0x64 gives 100, which must equal m_ReadCode.
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);
                        if ( temp32 != myTask.m_ReadCode ) return 53;
                        temp32 = Answer.GetAt(3); temp32 = ( temp32 << 8 ) | Answer.GetAt(4);

                        // Bytes 3–4 must hold 2, the same count FillRequestWrite sent. Any other
                        // value returns 22, which UnpackAnswer turns into the rejected-data text
                        // with code 100.
                        if ( temp32 != 2 ) return 22;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // A write answer carries no value of its own. The result is parsed from
                        // m_Answer, where FillRequestWrite stored the text of the written value
                        // for formats 1, 3 and 14, so a failed parse returns 23.
                        if ( !Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue) ) return 23;
                    }
                    break;
                case 2:
                    if ( Answer.GetSize() < 6 ) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 3:
                    if ( iFlagReadWrite == 0 ) {
                        if ( Answer.GetSize() < 6 ) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);

                        // Format 3 checks the echo against m_ReadCode while iStage is 0 and
                        // against m_WriteCode at any later stage.
                        if ( myTask.iStage == 0 ) {
                            if ( temp32 != myTask.m_ReadCode ) return 53;
                        }
                        else {
                            if ( temp32 != myTask.m_WriteCode ) return 53;
                        }

                        temp32 = Answer.GetAt(3); temp32 = ( temp32 << 8 ) | Answer.GetAt(4);
                        if ( temp32 != 2 ) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if ( !Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue) ) return 23;
                    }
                    break;
                case 4:
                    if ( Answer.GetSize() < 6 ) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 5:
                    if ( iFlagReadWrite == 0 ) {
                        if ( Answer.GetSize() < 4 ) return 51;
                        // Byte formats require answer byte 1 to equal 2 and return 54 otherwise.
                        // The value is then byte 3, the second of the two bytes that follow.
                        if ( Answer.GetAt(1) != 2 ) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);

                        if ( temp32 != myTask.m_ReadCode ) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // In the write echo, the value sits at byte 4, after the code in bytes 1–2
                        // and the zero byte that FillRequestWrite put before it.
                        bValue = Answer.GetAt(4);
                    }
                    break;
                case 6:
                    if ( Answer.GetSize() < 4 ) return 51;
                    if ( Answer.GetAt(1) != 2 ) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);
                    break;
                case 9:
                    if ( iFlagReadWrite == 0 ) {
                        if ( Answer.GetSize() < 4 ) return 51;

                        if ( Answer.GetAt(1) != 2 ) return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);
                        if ( temp32 != myTask.m_ReadCode ) return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The write echo of a 16-bit value starts at byte 3, one byte later than
                        // in a read answer.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if ( Answer.GetSize() < 4 ) return 51;
                    if ( Answer.GetAt(1) != 2 ) return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 13:
                    if ( Answer.GetSize() < 2 ) return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Format 13 needs only two bytes. The text runs from byte 2 to the first NUL,
                    // or to the end, and is decoded with code page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 2).TakeWhile(c => c != '\0').ToArray());
                    break;
                case 14:
                    if ( iFlagReadWrite == 0 ) {
                        if ( Answer.GetSize() < 6 ) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);
                        if ( temp32 != myTask.m_ReadCode ) return 53;
                        temp32 = Answer.GetAt(3); temp32 = ( temp32 << 8 ) | Answer.GetAt(4);
                        if ( temp32 != 2 ) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                        if ( !Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue) ) return 23;
                    }
                    break;
                case 17: // IvkTer
                    if ( iFlagReadWrite == 0 ) {
                        // Format 17 reads eight data bytes, matching the count 4 that
                        // FillRequestRead asks for.
                        if ( Answer.GetSize() < 10 ) return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // The result is the sum of a big-endian unsigned integer at bytes 2–5 and
                        // a big-endian float at bytes 6–9. For example, 12 and 0.25 give 12.25.
                        dValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                    }
                    else {
                        if ( Answer.GetSize() < 5 ) return 51;
                        temp32 = Answer.GetAt(1); temp32 = ( temp32 << 8 ) | Answer.GetAt(2);
                        if ( temp32 != myTask.m_ReadCode ) return 53;
                        temp32 = Answer.GetAt(3); temp32 = ( temp32 << 8 ) | Answer.GetAt(4);
                        // For format 17 the write echo must report 4, not 2, in bytes 3–4.
                        if ( temp32 != 4 ) return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if ( !Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue) ) return 23;
                    }
                    break;

                default:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Turns the decoded value into the Value text. Algorithm code 5 ignores iDataType and
        /// renders dwValue as a seconds count through TranslateSecsToDate and FormatDateTime.
        /// Otherwise the field that matches iDataType is printed. Floats and doubles use G7 with
        /// the invariant culture, so the decimal separator is always a point: 12.25 prints as
        /// "12.25" and 1234567.8 as "1234568". An unknown type, including t0_Unknown, returns 9.
        /// </summary>
        private int Algoritm(
                ref Sp3DriverDataTypeEnum iDataType,
                ref UInt32 dwValue,
                ref float flValue,
                ref byte bValue,
                ref sbyte chValue,
                ref UInt16 wValue,
                ref Int16 shValue,
                ref string strValue,
                ref double dValue,
                ClientTask myTask,
                ref int iFlagReadWrite,
                ref string Value) {
            if ( myTask.m_AlgorithmCode == 5 ) {
                Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
            }
            else {
                switch ( iDataType ) {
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
            }
            return 0;
        }

        /// <summary>
        /// Handles tasks whose m_UnitsID is 36, and only the m_ParPar value 1001. Any other
        /// m_ParPar returns 11 and leaves Value and Unit unchanged. The node's m_iUnits2 picks the
        /// unit. A value of 1 gives litres and multiplies by 1000, so 2.5 becomes 2500; every other
        /// value gives cubic metres with no change.
        /// </summary>
        private int SpecAlgoritm(
                ref Sp3DriverDataTypeEnum iDataType,
                ref UInt32 dwValue,
                ref float flValue,
                ref byte bValue,
                ref sbyte chValue,
                ref UInt16 wValue,
                ref Int16 shValue,
                ref string strValue,
                ref double dValue,
                ClientTask myTask,
                UzelDesc myUzel,
                ref int iFlagReadWrite,
                ref string Value,
                ref string Unit) {
            if ( myTask.m_ParPar == 1001 ) //расход
              {
                switch ( myUzel.m_iUnits2 ) {
                    case 1:
                        Unit = "л";
                        dValue = dValue * 1000;
                        break;
                    case 2:
                        Unit = "м3";
                        break;
                    default:
                        Unit = "м3";
                        break;
                }

                // G14 keeps more digits than the G7 used in Algoritm. Obrezanie then reworks the
                // text in place before UnpackAnswer uses it.
                Value = dValue.ToString("G14", System.Globalization.CultureInfo.InvariantCulture);
                Obrezanie(ref Value);
            }
            else {
                return 11;
            }
            return 0;
        }

        /// <summary>
        /// Builds the date cells of one archive row and reports through bRes whether the row's
        /// values should be shown. Callers pass a buffer that holds the answer shifted one place
        /// right, with pByte[0] as a filler. So pByte[1] is the answer's first byte, pByte[2] its
        /// second, and pByte[3..6] a big-endian seconds count. The parameter i selects which length
        /// byte is expected.
        /// </summary>
        private string GetDateForAnswer(EquipManagerParams parameters, ObvaTo.VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes) {
            string cr;
            uint temp32;
            DateTime dt = DateTime.MinValue;

            // A set high bit in the first answer byte marks an error reply, the same bit that
            // CheckAnswer tests. The record is then treated as absent and no date is decoded.
            if ( ( pByte[1] & 0x80 ) > 0 ) {
                bRes = false;
            }
            else {
                // The second answer byte must match a length chosen by i: 30 for 15, 24 for 20 or
                // 0, 8 for 23, 6 for 24, and 248 for any other value. An i of 25 skips the check.
                // A mismatch clears bRes and jumps past the date decoding.
                if ( i != 25 ) {
                    int dl;

                    switch ( i ) {
                        case 15:
                            dl = 30;
                            break;
                        case 20:
                            dl = 24;
                            break;
                        case 0:
                            dl = 24;
                            break;
                        case 23:
                            dl = 8;
                            break;
                        case 24:
                            dl = 6;
                            break;
                        default:
                            dl = 248;
                            break;
                    }

                    if ( pByte[2] != dl ) {
                        bRes = false;
                        goto L0;
                    }
                }

                // Example: the bytes 00 00 0E 10 combine to 3600 seconds before conversion.
                temp32 = pByte[3];
                temp32 = ( temp32 << 8 ) | pByte[4];
                temp32 = ( temp32 << 8 ) | pByte[5];
                temp32 = ( temp32 << 8 ) | pByte[6];
                dt = Sp3DriverHelper.TranslateSecsToDate(temp32);

                // With a TimeRange row key, the record is valid only when its date lies in
                // [TimeStamp, TimeStampNext), with the end excluded. For any other key type, any
                // decoded date is accepted.
                bRes = parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.TimeRange ? (myTask.TimeStamp <= dt && dt < myTask.TimeStampNext) : true;
            }

L0:
            if ( !bRes && parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.TimeRange ) {
                dt = myTask.TimeStampNext.AddSeconds(-1);
            }

            // Values 0, 15, 20, 26 and 27 pass 1 as the last FormatDateTime argument and add a
            // DopUkazatel cell. Every other value passes 0 and adds no cell.
            switch ( i ) {
                case 0:
                case 15:
                case 20:
                case 26:
                case 27:
                    cr = Sp3DriverHelper.FormatDateTime(dt, true, 1) + "\tDopUkazatel" + (char) 12;
                    break;
                default:
                    cr = Sp3DriverHelper.FormatDateTime(dt, true, 0);
                    break;
            }
            return cr;
        }

        /// <summary>
        /// Renders one archive column as a tab, the value and character 12. The field starts at
        /// pByte index 3 + ParamOffset, which is answer byte 2 + ParamOffset because of the
        /// one-byte shift. ParamType chooses the decoding: 0 float, 1 unsigned 32-bit, 2 single
        /// byte, 3 signed 16-bit, 5 empty cell, 6 text. Any other type, including 4, is read as
        /// unsigned 16-bit. Only the first four bytes of the 100-byte pData scratch array are used.
        /// </summary>
        private string GetValueFromAnswer(ObvaTo.VspSpan<byte> pByte, int iFormat, int Index) {
            int i;
            float tempfl;
            string tempstr;
            byte[] pData = new byte[100];
            Int16 shTemp;
            byte btemp;
            UInt32 ltemp;

            switch ( arcStructure[iFormat][Index].ParamType ) {
                case 0:
                    for ( i = 0; i < 4; i++ ) {
                        pData[i] = pByte[3 + i + arcStructure[iFormat][Index].ParamOffset];
                    }

                    // Swapping the ends reverses the big-endian field into the order BitConverter
                    // reads on a little-endian machine. For example, 41 20 00 00 becomes 00 00 20
                    // 41, which reads as 10.
                    btemp = pData[3];
                    pData[3] = pData[0];
                    pData[0] = btemp;
                    btemp = pData[2];
                    pData[2] = pData[1];
                    pData[1] = btemp;
                    tempfl = BitConverter.ToSingle(pData, 0);
                    tempstr = "\t" + tempfl.ToString("G7", System.Globalization.CultureInfo.InvariantCulture) + (char) 12;
                    break;
                case 2:
                    btemp = pByte[3 + arcStructure[iFormat][Index].ParamOffset];
                    tempstr = "\t" + btemp.ToString() + (char) 12;
                    break;

                case 1:
                    for ( i = 0; i < 4; i++ ) {
                        pData[i] = pByte[3 + i + arcStructure[iFormat][Index].ParamOffset];
                    }

                    btemp = pData[3];
                    pData[3] = pData[0];
                    pData[0] = btemp;
                    btemp = pData[2];
                    pData[2] = pData[1];
                    pData[1] = btemp;
                    ltemp = BitConverter.ToUInt32(pData, 0);
                    tempstr = "\t" + ltemp.ToString() + (char) 12;
                    break;
                case 3:
                    for ( i = 0; i < 2; i++ ) {
                        pData[i] = pByte[3 + i + arcStructure[iFormat][Index].ParamOffset];
                    }

                    btemp = pData[1];
                    pData[1] = pData[0];
                    pData[0] = btemp;
                    shTemp = BitConverter.ToInt16(pData, 0);
                    tempstr = "\t" + shTemp.ToString() + (char) 12;
                    break;
                case 5:
                    tempstr = "\t" + (char) 12;
                    break;
                case 6:
                    // Type 6 ignores ParamOffset. It reads code page 1251 text from pByte index 3,
                    // the answer's byte 2, up to the first NUL.
                    tempstr = "\t" + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != '\0').ToArray()) + (char) 12;
                    break;
                default:
                    for ( i = 0; i < 2; i++ ) {
                        pData[i] = pByte[3 + i + arcStructure[iFormat][Index].ParamOffset];
                    }

                    // The two-byte swap makes FF FE read as -2 under type 3, but as 65534 in this
                    // unsigned branch.
                    btemp = pData[1];
                    pData[1] = pData[0];
                    pData[0] = btemp;
                    ltemp = BitConverter.ToUInt16(pData, 0);
                    tempstr = "\t" + ltemp.ToString() + (char) 12;
                    break;
            }

            return tempstr;
        }
        #endregion
        /// <summary>
        /// Main decoding entry for one answer to myTask. The result goes into m_Answer, and bClear
        /// is set on every path that writes text. Formats are tried in order: 15 and 20, then
        /// 21–24, then 25, then 18, and all other formats are decoded as a single value. It returns
        /// 0 on success, 100 or 101 together with a message cell, and otherwise the error code from
        /// the step that failed, with m_Answer left unchanged.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite) {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            int UnitsID = 0;
            var result = 0;

            string Unit = "";
            string Value = "";
            bool bRes = false;

            // Archive formats skip CheckAnswer, because their answers are checked row by row in
            // GetDateForAnswer. All other formats must pass the first-byte check before decoding.
            if ( myTask.m_Format != 18 && myTask.m_Format != 15 && myTask.m_Format != 20 && myTask.m_Format != 21 && myTask.m_Format != 22 && myTask.m_Format != 23 && myTask.m_Format != 24 && myTask.m_Format != 25 ) {
                if ( ( result = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart) ) != 0 ) {
                    // Error replies, code 50 or 60, become text rather than a bare code. A code 60
                    // on format 15 or 16 instead produces a row with the task time, a DopUkazatel
                    // cell and "no data", and returns success.
                    if ( result == 50 || result == 60 ) {
                        if ( result == 60 ) {
                            if ( myTask.m_Format == 15 || myTask.m_Format == 16 ) {
                                strValue = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);
                                strValue += "\tDopUkazatel" + (char) 12;
                                strValue += "\tНет данных" + (char) 12;
                                myTask.m_Answer = strValue;
                                myTask.bClear = false;
                                return 0;
                            }
                        }

                        // Other error replies give "function not supported" with 101 for a read,
                        // and "data rejected" with 100 for a write.
                        if ( iFlagReadWrite == 0 ) {
                            myTask.m_Answer = "\tФункция не поддерживается" + (char) 12;
                            myTask.bClear = false;
                            return 101;
                        }
                        myTask.m_Answer = "\tДанные отвергнуты" + (char) 12;
                        myTask.bClear = false;
                        return 100;
                    }
                    else
                        return result;
                }
            }

            if ( myTask.m_Format == 15 || myTask.m_Format == 20 ) {
                // With mLen and mStart both zero, the answer replies to the single 0x11 request.
                // The text takes bytes 2 through the third-last byte, drops the last two, and
                // stops at the first NUL. For example, a 20-byte answer yields bytes 2–17.
                // FillVersionGalleza gets that text first, and FillStruct then writes the header
                // row.
                if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != '\0').ToArray());
                    FillVersionGalleza(myTask, strValue);
                    FillStruct(myTask);
                }
                else {
                    // The answer is copied into a new buffer, stored on the task, one position
                    // later, with pByte[0] set to 1. This lines it up with the shifted indexes
                    // that GetDateForAnswer and GetValueFromAnswer expect. The ten spare bytes
                    // stay zero.
                    int size = Answer.GetSize();
                    myTask.pAddStruct.pVerificationBuffer = new byte[size + 10];
                    var pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;

                    for ( int i = 0; i < size; i++ ) {
                        pByte[i + 1] = Answer.GetAt(i);
                    }

                    var dt = GetDateForAnswer(parameters, pByte, myTask, myTask.m_Format, ref bRes);
                    strValue = dt;
                    UnitsID = 0;

                    // Every column of table row 0 is written. A rejected record gets empty cells,
                    // so the row keeps the same number of cells as the header.
                    for ( int i = 0; i < arcStructure[UnitsID].Length && arcStructure[UnitsID][i].ParamName != ""; i++ ) {
                        string str;

                        if ( !bRes ) {
                            str = "\t" + (char) 12;
                        }
                        else {
                            str = GetValueFromAnswer(pByte, UnitsID, i);
                        }

                        strValue += str;
                    }

                    myTask.m_Answer += strValue;
                }

                myTask.bClear = false;
                return 0;
            }

            if ( myTask.m_Format == 21 || myTask.m_Format == 22 || myTask.m_Format == 23 || myTask.m_Format == 24 ) {
                if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != '\0').ToArray());
                    FillVersionGalleza(myTask, strValue);
                    FillStruct(myTask);
                    myTask.bClear = false;
                }
                else {
                    int size = Answer.GetSize();
                    myTask.pAddStruct.pVerificationBuffer = new byte[size + 10];
                    var pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;

                    for ( int i = 0; i < size; i++ ) {
                        pByte[i + 1] = Answer.GetAt(i);
                    }

                    // Rows for formats 21–24 start with the record number and a DopUkazatel cell,
                    // then the date. For example, an mStart of 7 gives a tab, 7, character 12, a
                    // tab, DopUkazatel and character 12.
                    strValue = $"\t{myTask.m_mStart}{(char) 12}\tDopUkazatel{(char) 12}";
                    var dt = GetDateForAnswer(parameters, pByte, myTask, myTask.m_Format, ref bRes);
                    strValue += dt;

                    // Format 23 uses table row 1 and format 24 uses row 2. Formats 21 and 22 keep
                    // row 0 from the initial value of UnitsID.
                    switch ( myTask.m_Format ) {
                        case 23:
                            UnitsID = 1;
                            break;
                        case 24:
                            UnitsID = 2;
                            break;
                        case 25:
                            UnitsID = 3;
                            break;
                    }

                    for ( int i = 0; i < arcStructure[UnitsID].Length && arcStructure[UnitsID][i].ParamName != ""; i++ ) {
                        string str;

                        if ( !bRes ) {
                            str = "\t" + (char) 12;
                        }
                        else {
                            str = GetValueFromAnswer(pByte, UnitsID, i);
                        }

                        strValue += str;
                    }

                    myTask.m_Answer += strValue;
                    myTask.bClear = false;
                }
                return 0;
            }

            // Format 25 rows carry the record number and DopUkazatel but no date and no validity
            // check. Every column of table row 3 is decoded whatever the answer's first bytes
            // hold.
            if ( myTask.m_Format == 25 ) { // IvkTer
                if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != '\0').ToArray());
                    FillVersionGalleza(myTask, strValue);
                    FillStruct(myTask);
                    myTask.bClear = false;
                }
                else {
                    int size = Answer.GetSize();
                    myTask.pAddStruct.pVerificationBuffer = new byte[size + 10];
                    var pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;

                    for ( int i = 0; i < size; i++ ) {
                        pByte[i + 1] = Answer.GetAt(i);
                    }

                    strValue = $"\t{myTask.m_mStart}{(char) 12}\tDopUkazatel{(char) 12}";
                    UnitsID = 3;

                    for ( int i = 0; i < arcStructure[UnitsID].Length && arcStructure[UnitsID][i].ParamName != ""; i++ ) {
                        string str = GetValueFromAnswer(pByte, UnitsID, i);
                        strValue += str;
                    }

                    myTask.m_Answer += strValue;
                    myTask.bClear = false;
                }
                return 0;
            }

            // Format 18 combines two answers, one per stage, into two rows. The first answer is
            // only stored; output is produced after the second answer arrives.
            if ( myTask.m_Format == 18 ) {
                if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != '\0').ToArray());
                    FillVersionGalleza(myTask, strValue);
                    FillStruct(myTask);
                    myTask.bClear = false;
                }
                else {
                    int delta = 0;

                    // m_ParPar chooses the column table and a 253-byte slot per answer. Any other
                    // value leaves delta and UnitsID at 0.
                    switch ( myTask.m_ParPar ) {
                        case 1500:
                        case 1503:
                            delta = 253;
                            UnitsID = 4;
                            break;
                        case 1501:
                        case 1502:
                            UnitsID = 5;
                            delta = 253;
                            break;
                    }

                    int size = Answer.GetSize();

                    // The 1024-byte buffer is allocated once and reused on later calls. This keeps
                    // the first answer stored while the second request is made.
                    if ( myTask.pAddStruct.pVerificationBuffer == null ) {
                        myTask.pAddStruct.pVerificationBuffer = new byte[1024];
                    }

                    var pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);

                    // Stage 0 writes at the start of the buffer and stage 1 one slot further on.
                    // Any later stage skips straight to clearing bClear, with m_Answer unchanged.
                    switch ( myTask.iStage ) {
                        case 0:
                            pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                            break;
                        case 1:
                            pByte.Offset += delta;
                            break;
                        default:
                            goto L0;
                    }

                    // At most delta bytes of the answer are copied. The last two bytes of the slot
                    // are then set to zero.
                    if ( size > delta ) {
                        size = delta;
                    }

                    pByte[0] = 1;

                    for ( int i = 0; i < size; i++ ) {
                        pByte[i + 1] = Answer.GetAt(i);
                    }

                    pByte[delta - 2] = 0;
                    pByte[delta - 1] = 0;

                    // After the first answer, bClear is set, the stage advances and the method
                    // returns with no text. FillRequestRead then builds the next request with the
                    // register code plus 4.
                    if ( myTask.iStage == 0 ) {
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    }

                    myTask.m_Answer = "";
                    string bb = "\tНет данных" + (char) 12;
                    // Output starts from the slot at delta, the second answer. The first pass
                    // calls GetDateForAnswer with i 0, so the length byte must be 24. The second
                    // pass goes back to the buffer start, the first answer, with i 1, so the
                    // expected length is 248.
                    pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                    pByte.Offset += delta;
                    int j = 0;

                    for ( int i = 0; i < 2; i++ ) {
                        var dt = GetDateForAnswer(parameters, pByte, myTask, i, ref bRes);
                        strValue = dt;

                        // j is shared across both passes. The first pass stops at the first entry
                        // of ParamType 5 and steps past it, so the second pass continues with the
                        // columns that follow.
                        for ( ; j < arcStructure[UnitsID].Length && arcStructure[UnitsID][j].ParamName != ""; j++ ) {
                            string str;

                            if ( arcStructure[UnitsID][j].ParamType == 5 ) {
                                j++;
                                break;
                            }

                            if ( !bRes ) {
                                str = "\t" + (char) 12;
                            }
                            else {
                                str = GetValueFromAnswer(pByte, UnitsID, j);
                                // bb holds the "no data" cell and is cleared as soon as any column
                                // is decoded. It is therefore appended only when both records were
                                // rejected.
                                bb = "";
                            }

                            strValue += str;
                        }

                        if ( i == 0 ) {
                            pByte = new ObvaTo.VspSpan<byte>(myTask.pAddStruct.pVerificationBuffer);
                        }
                        else {
                            pByte.Offset += delta;
                        }

                        myTask.m_Answer += strValue;
                    }

                    myTask.m_Answer += bb;
L0:
                    myTask.bClear = false;
                }
                return 0;
            }

            // Every remaining format is a single value. A count mismatch in a write echo, code 22,
            // becomes "data rejected" with 100.
            if ( ( result = UnpackFormat(
                   ref iDataType,
                   ref dwValue,
                   ref flValue,
                   ref bValue,
                   ref chValue,
                   ref wValue,
                   ref shValue,
                   ref strValue,
                   ref dValue,
                   myTask,
                   Answer,
                   ref iFlagReadWrite) ) != 0 ) {
                if ( result == 22 ) {
                    myTask.m_Answer = "\tДанные отвергнуты" + (char) 12;
                    myTask.bClear = false;
                    return 100;
                }
                else
                    return result;
            }
            // A task with m_UnitsID 36 goes to SpecAlgoritm, which chooses the unit from the node.
            // Any other ID takes its unit text from the first Units entry with that ID, and
            // returns 6 when none matches.
            if ( myTask.m_UnitsID != 36 ) {
                int i;

                for ( i = 0; i < Units.GetSize(); i++ ) {
                    if ( myTask.m_UnitsID == Units.GetAt(i).m_UnitsID ) {
                        Unit = Units.GetAt(i).m_sUnitsSI;
                        break;
                    }
                }

                if ( i == Units.GetSize() ) return 6;
                if ( ( result = Algoritm(
                       ref iDataType,
                       ref dwValue,
                       ref flValue,
                       ref bValue,
                       ref chValue,
                       ref wValue,
                       ref shValue,
                       ref strValue,
                       ref dValue,
                       myTask,
                       ref iFlagReadWrite,
                       ref Value) ) != 0 )
                    return result;
            }
            else {
                if ( ( result = SpecAlgoritm(
                       ref iDataType,
                       ref dwValue,
                       ref flValue,
                       ref bValue,
                       ref chValue,
                       ref wValue,
                       ref shValue,
                       ref strValue,
                       ref dValue,
                       myTask,
                       myUzel,
                       ref iFlagReadWrite,
                       ref Value,
                       ref Unit) ) != 0 )
                    return result;
            }

            // The final answer is a tab, the value, a tab, the unit and character 12. For example,
            // 2500 litres gives a tab, 2500, a tab, л and character 12.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + (char) 12;
            myTask.bClear = false;

            return 0;
        }
        /// <summary>
        /// Appends the write request for NewValue to Request. It returns 13 when the value cannot
        /// be parsed and 38 for a format it cannot write. Commas are turned into points before any
        /// parsing, so "12,5" is read as 12.5.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue) {
            byte btemp;
            ushort wtemp;
            uint temp32;
            float ftemp;

            NewValue = NewValue.Replace(",", ".");

            // For m_ParPar 1001, the value is first converted from the task's measure unit to
            // cubic units and written back as float text for the format switch to parse again. A
            // missing MeasureUnit returns 13.
            if ( myTask.m_ParPar == 1001 ) //расход
            {
                if ( !Sp3DriverHelper.Scanf(NewValue, out double value) || parameters.EquipTask.MeasureUnit == null )
                    return 13;

                NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(value, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Cubic));
            }

            switch ( myTask.m_Format ) {
                // The request layout is 0x10, the register code high and low, 0, 2, 4, then four
                // big-endian data bytes. For example, 300 is sent as 00 00 01 2C. The value text
                // is kept in m_Answer, where UnpackFormat parses the result of a write.
                case 1:
                    Request.Add(0x10);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if ( !Sp3DriverHelper.Scanf(NewValue, out temp32) ) return 13;
                    Request.Add((byte) ( temp32 >> 24 ));
                    Request.Add((byte) ( temp32 >> 16 ));
                    Request.Add((byte) ( temp32 >> 8 ));
                    Request.Add((byte) temp32);
                    myTask.m_Answer = temp32.ToString();
                    break;
                case 3:
                    Request.Add(0x10);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if ( !Sp3DriverHelper.Scanf(NewValue, out ftemp) ) return 13;
                    // The float's bytes are reversed, which on a little-endian machine sends them
                    // most significant byte first.
                    Request.AddRange(BitConverter.GetBytes(ftemp).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(ftemp);
                    break;
                case 5:
                    Request.Add(0x06);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    if ( !Sp3DriverHelper.Scanf(NewValue, out temp32) ) return 13;
                    // Only the low byte of the parsed number is sent, so 300 goes out as 0x2C
                    // (44).
                    btemp = (byte) temp32;
                    Request.Add(0);
                    Request.Add(btemp);
                    break;
                case 9:
                    Request.Add(0x06);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    if ( !Sp3DriverHelper.Scanf(NewValue, out wtemp) ) return 13;
                    // The 16-bit value is sent high byte first.
                    Request.Add((byte) ( wtemp >> 8 ));
                    Request.Add((byte) wtemp);
                    break;
                case 14:
                    Request.Add(0x10);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if ( !Sp3DriverHelper.Scanf(NewValue, out DateTime dt) ) return 13;
                    // The date is sent as a big-endian seconds count from DateToSecs. m_Answer
                    // holds that number as text, not the date.
                    temp32 = Sp3DriverHelper.DateToSecs(dt);
                    Request.Add((byte) ( temp32 >> 24 ));
                    Request.Add((byte) ( temp32 >> 16 ));
                    Request.Add((byte) ( temp32 >> 8 ));
                    Request.Add((byte) temp32);
                    myTask.m_Answer = temp32.ToString();
                    break;
                default:
                    return 38;
            }

            return 0;
        }
        /// <summary>
        /// Appends the read request for the format to Request. Most formats share one shape: a
        /// first byte, the register code big-endian, 0, and a count. The count is 2 for 32-bit
        /// values, 1 for byte and 16-bit values, and 4 for format 17. It returns 2 for an unknown
        /// format, 39 when mLen is -1, and 40 for a year before 1970.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request) {
            int year;

            switch ( myTask.m_Format ) {
                case 1:
                case 3:
                    // Example: format 1 with m_ReadCode 0x0102 produces 03 01 02 00 02.
                    Request.Add(0x03);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    break;
                case 2:
                case 4:
                    Request.Add(0x04);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x01);
                    break;
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x04);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x01);
                    break;
                case 13:
                    Request.Add(0x11);
                    break;
                case 14:
                    Request.Add(0x03);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x02);
                    break;
                case 15:
                case 20:
                    {
                        // An mLen of -1 is rejected before any byte is added.
                        if ( myTask.m_mLen == -1 ) return 39;

                        // With mLen and mStart both zero, only 0x11 is sent. UnpackAnswer reads
                        // the answer as version text.
                        if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                            Request.Add(0x11);
                        }
                        else {
                            Request.Add(0x41);
                            Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                            Request.Add((byte) myTask.m_ReadCode);
                            Request.Add(0);
                            Request.Add(0x01);
                            Request.Add(0x01);
                            Request.Add(0);

                            // The two time bytes depend on m_ParPar. 1500 sends 0 then the hour,
                            // 1503 sends the minute then the hour, and 1501 or any other value
                            // sends two zeros. Day and month follow.
                            if ( myTask.m_ParPar == 1500 ) {
                                Request.Add(0);
                                Request.Add((byte) myTask.taskTime.GetHour());
                            }
                            else if ( myTask.m_ParPar == 1501 ) {
                                Request.Add(0);
                                Request.Add(0);
                            }
                            else if ( myTask.m_ParPar == 1503 ) {
                                Request.Add((byte) myTask.taskTime.GetMinute());
                                Request.Add((byte) myTask.taskTime.GetHour());
                            }
                            else {
                                Request.Add(0);
                                Request.Add(0);
                            }

                            Request.Add((byte) myTask.taskTime.GetDay());
                            Request.Add((byte) myTask.taskTime.GetMonth());

                            year = myTask.taskTime.GetYear();

                            // The year is sent as one byte: 1970–1999 as year minus 1900 (1995
                            // gives 95), and 2000 on as year minus 2000 (2024 gives 24). An
                            // earlier year adds no year byte and returns 40.
                            if ( year >= 1970 && year <= 1999 ) {
                                Request.Add((byte) ( year - 1900 ));
                            }

                            if ( year > 1999 ) {
                                Request.Add((byte) ( year - 2000 ));
                            }

                            if ( year < 1970 ) return 40;
                        }
                        break;
                    }
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    {
                        if ( myTask.m_mLen == -1 ) return 39;

                        if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                            Request.Add(0x11);
                        }
                        else {
                            Request.Add(0x41);
                            Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                            Request.Add((byte) myTask.m_ReadCode);
                            Request.Add(0);
                            Request.Add(0x01);
                            Request.Add(0);
                            // The record index mStart goes high byte first, so 300 gives 01 2C.
                            // UnpackAnswer repeats the same number at the start of the row.
                            Request.Add((byte) ( myTask.m_mStart >> 8 ));
                            Request.Add((byte) myTask.m_mStart);
                        }
                        break;
                    }
                case 17:
                    Request.Add(0x04);
                    Request.Add((byte) ( myTask.m_ReadCode >> 8 ));
                    Request.Add((byte) myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(0x04);
                    break;
                case 18:
                    {
                        if ( myTask.m_mLen == -1 ) return 39;

                        if ( myTask.m_mLen == 0 && myTask.m_mStart == 0 ) {
                            Request.Add(0x11);
                        }
                        else {
                            Request.Add(0x41);
                            Request.Add(0);
                            // The register's low byte is m_ReadCode plus 4 for each stage, with a
                            // high byte of 0. For example, 0x20 is used at stage 0 and 0x24 at
                            // stage 1, with the sum cut to one byte.
                            Request.Add((byte) ( myTask.m_ReadCode + ( 4 * myTask.iStage ) ));
                            Request.Add(0);
                            Request.Add(0x01);
                            Request.Add(0x01);
                            Request.Add(0);
                            Request.Add(0);

                            // Only m_ParPar 1500 sends an hour. The minute byte is always 0.
                            if ( myTask.m_ParPar == 1500 ) {
                                Request.Add((byte) myTask.taskTime.GetHour());
                            }
                            else {
                                Request.Add(0);
                            }

                            Request.Add((byte) myTask.taskTime.GetDay());
                            Request.Add((byte) myTask.taskTime.GetMonth());
                            year = myTask.taskTime.GetYear();

                            if ( year >= 1970 && year <= 1999 ) {
                                Request.Add((byte) ( year - 1900 ));
                            }

                            if ( year > 1999 ) {
                                Request.Add((byte) ( year - 2000 ));
                            }

                            if ( year < 1970 ) return 40;
                        }
                        break;
                    }
                default:
                    return 2;
            }
            return 0;
        }

        #region Arrays

        /// <summary>
        /// Column tables indexed by UnitsID. Row 0 has eight columns and serves formats 15, 20, 21
        /// and 22; row 1 serves 23, row 2 serves 24 and row 3 serves 25. GetValueFromAnswer reads
        /// ParamName, ParamOffset and ParamType from each entry. The header and row loops stop at
        /// the end of a row or at the first entry with an empty name.
        /// </summary>
        ARCSTRUCT[][] arcStructure = new ARCSTRUCT[][] {
          new[] {
            new ARCSTRUCT("Vплюс", 4, 0, 0),
            new ARCSTRUCT("Vминус", 8, 0, 0),
            new ARCSTRUCT("Qср", 12, 0, 0),
            new ARCSTRUCT("Rизм", 16, 0, 0),
            new ARCSTRUCT("НС", 20, 4, 0),
            new ARCSTRUCT("Tсс", 22, 4, 0),
            new ARCSTRUCT("Tнер", 26, 4, 0),
            new ARCSTRUCT("ПП", 28, 4, 0),
            },
          new[] {
            new ARCSTRUCT("Канал", 4, 4, 0),
            new ARCSTRUCT("КодОшибки", 6, 4, 0),
            },
          new[] {
            new ARCSTRUCT("Режим", 4, 4, 0),
            },
            new[] {
            new ARCSTRUCT("Описание", 0, 6, 0),
            }
        };

        #endregion Arrays
    }
}
