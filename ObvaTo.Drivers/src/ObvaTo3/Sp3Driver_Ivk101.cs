/*
 * Builds request frames for a metering device and turns its binary replies into display text on
 * the ClientTask. Nearly every choice is driven by myTask.m_Format and myTask.m_ParPar.
 * FillRequestRead and FillRequestWrite append a function byte, a big-endian register address and a
 * count or value to Request. UnpackAnswer then either decodes one value through CheckAnswer,
 * UnpackFormat and Algoritm or SpecAlgoritm, or walks an arcStructure row through GetDateForAnswer
 * and GetValueFromAnswer to build a tab and form-feed separated record. Record formats first send
 * a version query when m_mLen and m_mStart are both zero, and FillStruct builds that reply's
 * column header. Format 18 spans two requests whose replies meet in the buffer kept in
 * myTask.pAddStruct.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Device-specific Sp3Driver: the three internal overrides are the entry points, and every
    /// private method here is reached only from them.
    /// </summary>
    class Sp3Driver_Ivk101 : Sp3Driver
    {
        /// <summary>
        /// Field layouts for record replies, indexed by the row chosen from format and m_ParPar:
        /// rows 0 and 1 for format 15, 2 and 3 for 20, 4 and 5 for 18, 6 for 23, 7 for 24 and 8 for
        /// 25. Each entry gives a column name, a byte offset counted from the record's four-byte
        /// date and a type code that GetValueFromAnswer reads (0 big-endian float, 4 falls to its
        /// two-byte unsigned default, 5 an empty column, 6 a string). In rows 4 and 5 the type 5
        /// entry splits two records, and offsets restart at 4 after it.
        /// </summary>
        ARCSTRUCT[][] arcStructure =
        {
            new []{
                new ARCSTRUCT("Vплюс1",4, 0, 0),
                new ARCSTRUCT("Vплюс2",8, 0, 0),
                new ARCSTRUCT("Vплюс3",12, 0, 0),
                new ARCSTRUCT("Vплюс4",16, 0, 0),
                new ARCSTRUCT("Vплюс5",20, 0, 0),
                new ARCSTRUCT("Vплюс6",24, 0, 0),
                new ARCSTRUCT("Vплюс7",28, 0, 0),
                new ARCSTRUCT("Vплюс8",32, 0, 0),
                new ARCSTRUCT("Vминус1",36, 0, 0),
                new ARCSTRUCT("Vминус2",40, 0, 0),
                new ARCSTRUCT("Vминус3",44, 0, 0),
                new ARCSTRUCT("Vминус4",48, 0, 0),
                new ARCSTRUCT("Vминус5",52, 0, 0),
                new ARCSTRUCT("Vминус6",56, 0, 0),
                new ARCSTRUCT("Vминус7",60, 0, 0),
                new ARCSTRUCT("Vминус8",64, 0, 0),
                new ARCSTRUCT("Qср1",68, 0, 0),
                new ARCSTRUCT("Qср2",72, 0, 0),
                new ARCSTRUCT("Qср3",76, 0, 0),
                new ARCSTRUCT("Qср4",80, 0, 0),
                new ARCSTRUCT("Qср5",84, 0, 0),
                new ARCSTRUCT("Qср6",88, 0, 0),
                new ARCSTRUCT("Qср7",92, 0, 0),
                new ARCSTRUCT("Qср8",96, 0, 0),
                new ARCSTRUCT("НС1",100, 4, 0),
                new ARCSTRUCT("НС2",102, 4, 0),
                new ARCSTRUCT("НС3",104, 4, 0),
                new ARCSTRUCT("НС4",106, 4, 0),
                new ARCSTRUCT("НС5",108, 4, 0),
                new ARCSTRUCT("НС6",110, 4, 0),
                new ARCSTRUCT("НС7",112, 4, 0),
                new ARCSTRUCT("НС8",114, 4, 0),
                new ARCSTRUCT("Tсс1",116, 4, 0),
                new ARCSTRUCT("Tсс2",118, 4, 0),
                new ARCSTRUCT("Tсс3",120, 4, 0),
                new ARCSTRUCT("Tсс4",122, 4, 0),
                new ARCSTRUCT("Tсс5",124, 4, 0),
                new ARCSTRUCT("Tсс6",126, 4, 0),
                new ARCSTRUCT("Tсс7",128, 4, 0),
                new ARCSTRUCT("Tсс8",130, 4, 0),
                new ARCSTRUCT("Вкл",132, 4, 0),
                new ARCSTRUCT("Tнер",134, 4, 0)
            },

            new []{
                new ARCSTRUCT("Vплюс1",4, 0, 0),
                new ARCSTRUCT("Vплюс2",8, 0, 0),
                new ARCSTRUCT("Vплюс3",12, 0, 0),
                new ARCSTRUCT("Vплюс4",16, 0, 0),
                new ARCSTRUCT("Vплюс5",20, 0, 0),
                new ARCSTRUCT("Vплюс6",24, 0, 0),
                new ARCSTRUCT("Vплюс7",28, 0, 0),
                new ARCSTRUCT("Vплюс8",32, 0, 0),
                new ARCSTRUCT("Vминус1",36, 0, 0),
                new ARCSTRUCT("Vминус2",40, 0, 0),
                new ARCSTRUCT("Vминус3",44, 0, 0),
                new ARCSTRUCT("Vминус4",48, 0, 0),
                new ARCSTRUCT("Vминус5",52, 0, 0),
                new ARCSTRUCT("Vминус6",56, 0, 0),
                new ARCSTRUCT("Vминус7",60, 0, 0),
                new ARCSTRUCT("Vминус8",64, 0, 0),
                new ARCSTRUCT("Qср1",68, 0, 0),
                new ARCSTRUCT("Qср2",72, 0, 0),
                new ARCSTRUCT("Qср3",76, 0, 0),
                new ARCSTRUCT("Qср4",80, 0, 0),
                new ARCSTRUCT("Qср5",84, 0, 0),
                new ARCSTRUCT("Qср6",88, 0, 0),
                new ARCSTRUCT("Qср7",92, 0, 0),
                new ARCSTRUCT("Qср8",96, 0, 0),
                new ARCSTRUCT("НС1",100, 4, 0),
                new ARCSTRUCT("НС2",102, 4, 0),
                new ARCSTRUCT("НС3",104, 4, 0),
                new ARCSTRUCT("НС4",106, 4, 0),
                new ARCSTRUCT("НС5",108, 4, 0),
                new ARCSTRUCT("НС6",110, 4, 0),
                new ARCSTRUCT("НС7",112, 4, 0),
                new ARCSTRUCT("НС8",114, 4, 0),
                new ARCSTRUCT("Tсс1",116, 4, 0),
                new ARCSTRUCT("Tсс2",118, 4, 0),
                new ARCSTRUCT("Tсс3",120, 4, 0),
                new ARCSTRUCT("Tсс4",122, 4, 0),
                new ARCSTRUCT("Tсс5",124, 4, 0),
                new ARCSTRUCT("Tсс6",126, 4, 0),
                new ARCSTRUCT("Tсс7",128, 4, 0),
                new ARCSTRUCT("Tсс8",130, 4, 0),
                new ARCSTRUCT("Вкл",132, 4, 0),
                new ARCSTRUCT("Tнер",134, 4, 0)
            },

            new []{
                new ARCSTRUCT("Vплюс", 4, 0, 0),
                new ARCSTRUCT("Vминус", 8, 0, 0),
                new ARCSTRUCT("Qср", 12, 0, 0),
                new ARCSTRUCT("НС", 16, 4, 0),
                new ARCSTRUCT("Вкл", 18, 4, 0),
                new ARCSTRUCT("Сумм", 20, 4, 0),
                new ARCSTRUCT("Tнер", 22, 4, 0)
            },

            new []{
                new ARCSTRUCT("Vплюс", 4, 0, 0),
                new ARCSTRUCT("Vминус", 8, 0, 0),
                new ARCSTRUCT("Qср", 12, 0, 0),
                new ARCSTRUCT("НС", 16, 4, 0),
                new ARCSTRUCT("Вкл", 18, 4, 0),
                new ARCSTRUCT("Сумм", 20, 4, 0),
                new ARCSTRUCT("Tнер", 22, 4, 0)
            },

            new []{
                new ARCSTRUCT("Vплюс", 4, 0, 0),
                new ARCSTRUCT("Vминус", 8, 0, 0),
                new ARCSTRUCT("Qср", 12, 0, 0),
                new ARCSTRUCT("НС", 16, 4, 0),
                new ARCSTRUCT("Вкл", 18, 4, 0),
                new ARCSTRUCT("Сумм", 20, 4, 0),
                new ARCSTRUCT("Tнер", 22, 4, 0),
                new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
                new ARCSTRUCT("Vплюс1", 4, 0, 0),
                new ARCSTRUCT("Vплюс2", 8, 0, 0),
                new ARCSTRUCT("Vплюс3", 12, 0, 0),
                new ARCSTRUCT("Vплюс4", 16, 0, 0),
                new ARCSTRUCT("Vплюс5", 20, 0, 0),
                new ARCSTRUCT("Vплюс6", 24, 0, 0),
                new ARCSTRUCT("Vплюс7", 28, 0, 0),
                new ARCSTRUCT("Vплюс8", 32, 0, 0),
                new ARCSTRUCT("Vминус1", 36, 0, 0),
                new ARCSTRUCT("Vминус2", 40, 0, 0),
                new ARCSTRUCT("Vминус3", 44, 0, 0),
                new ARCSTRUCT("Vминус4", 48, 0, 0),
                new ARCSTRUCT("Vминус5", 52, 0, 0),
                new ARCSTRUCT("Vминус6", 56, 0, 0),
                new ARCSTRUCT("Vминус7", 60, 0, 0),
                new ARCSTRUCT("Vминус8", 64, 0, 0),
                new ARCSTRUCT("Qср1",68, 0, 0),
                new ARCSTRUCT("Qср2",72, 0, 0),
                new ARCSTRUCT("Qср3",76, 0, 0),
                new ARCSTRUCT("Qср4",80, 0, 0),
                new ARCSTRUCT("Qср5",84, 0, 0),
                new ARCSTRUCT("Qср6",88, 0, 0),
                new ARCSTRUCT("Qср7",92, 0, 0),
                new ARCSTRUCT("Qср8",96, 0, 0),
                new ARCSTRUCT("НС1",100, 4, 0),
                new ARCSTRUCT("НС2",102, 4, 0),
                new ARCSTRUCT("НС3",104, 4, 0),
                new ARCSTRUCT("НС4",106, 4, 0),
                new ARCSTRUCT("НС5",108, 4, 0),
                new ARCSTRUCT("НС6",110, 4, 0),
                new ARCSTRUCT("НС7",112, 4, 0),
                new ARCSTRUCT("НС8",114, 4, 0),
                new ARCSTRUCT("Tсс1",116, 4, 0),
                new ARCSTRUCT("Tсс2",118, 4, 0),
                new ARCSTRUCT("Tсс3",120, 4, 0),
                new ARCSTRUCT("Tсс4",122, 4, 0),
                new ARCSTRUCT("Tсс5",124, 4, 0),
                new ARCSTRUCT("Tсс6",126, 4, 0),
                new ARCSTRUCT("Tсс7",128, 4, 0),
                new ARCSTRUCT("Tсс8",130, 4, 0),
                new ARCSTRUCT("Вкл1",132, 4, 0),
                new ARCSTRUCT("Tнер1",134, 4, 0)
            },

            new []{
                new ARCSTRUCT("Vплюс", 4, 0, 0),
                new ARCSTRUCT("Vминус", 8, 0, 0),
                new ARCSTRUCT("Qср", 12, 0, 0),
                new ARCSTRUCT("НС", 16, 4, 0),
                new ARCSTRUCT("Вкл", 18, 4, 0),
                new ARCSTRUCT("Сумм", 20, 4, 0),
                new ARCSTRUCT("Tнер", 22, 4, 0),
                new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
                new ARCSTRUCT("Vплюс1", 4, 0, 0),
                new ARCSTRUCT("Vплюс2", 8, 0, 0),
                new ARCSTRUCT("Vплюс3", 12, 0, 0),
                new ARCSTRUCT("Vплюс4", 16, 0, 0),
                new ARCSTRUCT("Vплюс5", 20, 0, 0),
                new ARCSTRUCT("Vплюс6", 24, 0, 0),
                new ARCSTRUCT("Vплюс7", 28, 0, 0),
                new ARCSTRUCT("Vплюс8", 32, 0, 0),
                new ARCSTRUCT("Vминус1", 36, 0, 0),
                new ARCSTRUCT("Vминус2", 40, 0, 0),
                new ARCSTRUCT("Vминус3", 44, 0, 0),
                new ARCSTRUCT("Vминус4", 48, 0, 0),
                new ARCSTRUCT("Vминус5", 52, 0, 0),
                new ARCSTRUCT("Vминус6", 56, 0, 0),
                new ARCSTRUCT("Vминус7", 60, 0, 0),
                new ARCSTRUCT("Vминус8", 64, 0, 0),
                new ARCSTRUCT("Qср1",68, 0, 0),
                new ARCSTRUCT("Qср2",72, 0, 0),
                new ARCSTRUCT("Qср3",76, 0, 0),
                new ARCSTRUCT("Qср4",80, 0, 0),
                new ARCSTRUCT("Qср5",84, 0, 0),
                new ARCSTRUCT("Qср6",88, 0, 0),
                new ARCSTRUCT("Qср7",92, 0, 0),
                new ARCSTRUCT("Qср8",96, 0, 0),
                new ARCSTRUCT("НС1",100, 4, 0),
                new ARCSTRUCT("НС2",102, 4, 0),
                new ARCSTRUCT("НС3",104, 4, 0),
                new ARCSTRUCT("НС4",106, 4, 0),
                new ARCSTRUCT("НС5",108, 4, 0),
                new ARCSTRUCT("НС6",110, 4, 0),
                new ARCSTRUCT("НС7",112, 4, 0),
                new ARCSTRUCT("НС8",114, 4, 0),
                new ARCSTRUCT("Tсс1",116, 4, 0),
                new ARCSTRUCT("Tсс2",118, 4, 0),
                new ARCSTRUCT("Tсс3",120, 4, 0),
                new ARCSTRUCT("Tсс4",122, 4, 0),
                new ARCSTRUCT("Tсс5",124, 4, 0),
                new ARCSTRUCT("Tсс6",126, 4, 0),
                new ARCSTRUCT("Tсс7",128, 4, 0),
                new ARCSTRUCT("Tсс8",130, 4, 0),
                new ARCSTRUCT("Вкл1",132, 4, 0),
                new ARCSTRUCT("Tнер1",134, 4, 0)
            },

            new []{
                new ARCSTRUCT("Канал", 4, 4, 0),
                new ARCSTRUCT("КодОшибки", 6, 4, 0)
            },

            new []{
                new ARCSTRUCT("Режим", 4, 4, 0)
            },

            new []{
            new ARCSTRUCT("Описание", 0, 6, 0)
            }
        };

        /// <summary>
        /// Writes the column header for a record format. For formats 15, 18 and 20 it appends a tab
        /// and a form feed around each field name of the chosen arcStructure row to whatever
        /// m_Answer already holds. Formats 23 and 24 replace m_Answer with fixed headers instead,
        /// and every other format gets a one-column fixed header. Example: format 20 with m_ParPar
        /// 1501 selects row 3 and appends seven columns.
        /// </summary>
        void FillStruct(ClientTask myTask)
        {
            int i, iStruct;

            // The row picked here for each format and m_ParPar pair must match the one
            // UnpackAnswer picks when decoding, or header and value columns fall out of step.
            // m_ParPar 1500 and 1503 select the first row of each pair, and any other value
            // selects the second.
            switch (myTask.m_Format)
            {
                case 15:
                    if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
                        iStruct = 0;
                    else
                        iStruct = 1;
                    break;
                case 18:
                    if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
                        iStruct = 4;
                    else
                        iStruct = 5;
                    break;
                case 20:
                    if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
                        iStruct = 2;
                    else
                        iStruct = 3;
                    break;
                case 23:
                    // These fixed headers use assignment, not append, so they replace anything
                    // m_Answer held.
                    myTask.m_Answer = "\tДатаВремяО\f\tКанал\f\tОшибка\f";
                    return;
                case 24:
                    myTask.m_Answer = "\tДатаВремяР\f\tРежим\f";
                    return;
                default:
                    myTask.m_Answer = "\tДействие\f";
                    return;
            }

            // An entry with an empty name would end the header early. No row in arcStructure has
            // one, so each row is listed in full.
            for (i = 0; (i < arcStructure[iStruct].Length) && (arcStructure[iStruct][i].ParamName != ""); i++)
            {
                string sParam = arcStructure[iStruct][i].ParamName;

                myTask.m_Answer += "\t";
                myTask.m_Answer += sParam;
                myTask.m_Answer += "\f";
            }
        }

        /// <summary>
        /// Checks the reply's first byte against the function byte expected for the format and
        /// direction (iFlag 0 for a read). It returns 0 on a match, 51 for a reply under two bytes
        /// and 2 for an unlisted format. It returns 52 when the byte is unrelated, and 50 or 60
        /// when it is the expected byte with bit 0x80 set. m_mLen and m_mStart matter only for
        /// formats 15, 16 and 18.
        /// </summary>
        int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            byte bBaiteRight;

            // Replies of 0 or 1 bytes are refused before any byte is read, so the index 1 read
            // further down is always in range.
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;

            // The expected bytes are the ones FillRequestRead and FillRequestWrite put first.
            // Format 1 expects 0x03 after a read and 0x10 after a write, format 5 expects 0x03 or
            // 0x06, and format 13 expects 0x11.
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                    if (iFlag == 0) bBaiteRight = 0x03;
                    else bBaiteRight = 0x10;
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    bBaiteRight = 0x04;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0) bBaiteRight = 0x03;
                    else bBaiteRight = 0x06;
                    break;
                case 13:
                    bBaiteRight = 0x11;
                    break;
                case 15:
                case 16:
                case 18:
                    // A version query (m_mLen and m_mStart both zero) goes out as 0x11 and a
                    // record request as 0x41, so the reply is expected to echo the one that was
                    // sent.
                    if (m_mLen == 0 && m_mStart == 0)
                        bBaiteRight = 0x11;
                    else
                        bBaiteRight = 0x41;
                    break;
                case 17:
                    if (iFlag == 0) bBaiteRight = 0x04;
                    else bBaiteRight = 0x10;
                    break;
                default:
                    return 2;
            }

            // Example with expected byte 0x03: a reply starting 03 gives 0, a reply 83 02 gives
            // 60, 83 01 gives 50, and 05 gives 52.
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) != bBaiteRight)
            {
                // Only the expected byte with 0x80 added counts as the device refusing the
                // request; any other mismatch is 52 and the second byte is not examined.
                if (Sp3DriverHelper.GetAt<byte>(Answer, 0) != (bBaiteRight | 0x80))
                    return 52;

                // bBaiteRight is reused here to hold the second reply byte, which decides between
                // 60 and 50.
                bBaiteRight = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                if (bBaiteRight == 0x02)
                    return 60;

                return 50;
            }

            return 0;
        }

        /// <summary>
        /// Decodes a single value from a simple reply into the ref slot for its type and sets
        /// iDataType to name that slot, leaving the other slots as they were. Read replies carry
        /// data from byte 2 on. Write replies echo the register address in bytes 1-2 and, for
        /// multi-register writes, the register count in bytes 3-4. Returns 0, 51 for a short reply,
        /// 53 for a wrong echoed address, 22 for a wrong count, 54 for an unexpected byte 1, 23
        /// when m_Answer does not parse and 2 for formats without a case, such as 7 or 8.
        /// </summary>
        int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType,
            ref UInt32 dwValue, ref float flValue, ref byte bValue,
            ref sbyte chValue, ref ushort wValue, ref short shValue,
            ref string strValue, ref double dValue,
            ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            UInt32 dwTemp;

            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2-5 are reversed so that BitConverter on a little-endian machine
                        // reads them most significant byte first: 00 00 01 02 yields 258.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        // A multi-register write reply carries no value. The value shown
                        // afterwards is parsed back from m_Answer, which FillRequestWrite set to
                        // the text of the number it sent.
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (dwTemp != myTask.m_ReadCode)
                            return 53;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        // Exactly two registers must be acknowledged, matching the 00 02 count in
                        // the write frame. Any other count returns 22, which UnpackAnswer reports
                        // as rejected data with code 100.
                        if (dwTemp != 2)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;
                case 2:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        // Format 3 compares the echoed address with m_ReadCode at stage 0 and with
                        // m_WriteCode at any later stage.
                        if (myTask.iStage == 0)
                        {
                            if (dwTemp != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (dwTemp != myTask.m_WriteCode)
                                return 53;
                        }

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        if (dwTemp != 2)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23;
                    }
                    break;
                case 4:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;

                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;

                        // Byte 1 must be 0x02, or 54 is returned. With one register requested the
                        // value sits in bytes 2-3, and only the low byte, byte 3, is kept, so 01
                        // 2C yields 44.
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02)
                            return 54;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (dwTemp != myTask.m_ReadCode)
                            return 53;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // The single-register write echo repeats 06, address high, address low, 00
                        // and the written byte, so byte 4 is the value that was written.
                        bValue = Sp3DriverHelper.GetAt<byte>(Answer, 4);
                    }
                    break;
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;

                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02)
                        return 54;

                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51;

                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02)
                            return 54;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Bytes 2-3 are taken most significant first: 01 2C gives 300.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (dwTemp != myTask.m_ReadCode)
                            return 53;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In the write echo the value follows the two address bytes, so it is read
                        // from bytes 3-4 rather than 2-3.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51;

                    if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0x02)
                        return 54;

                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case 13:
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 51;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text starts after the two leading bytes and stops at the first zero byte or
                    // at the end of the reply. It is decoded with code page 1251, and a two-byte
                    // reply yields an empty string.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;
                case 14:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (dwTemp != myTask.m_ReadCode)
                            return 53;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        if (dwTemp != 2)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23;
                    }
                    break;
                case 17:  // Время/Дата ДП104
                    if (iFlagReadWrite == 0)          // Read
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // The double is the sum of an unsigned 32-bit number from bytes 2-5 and a
                        // float from bytes 6-9, both big-endian. For example, 100 and 0.25 give
                        // 100.25; the reply must hold at least ten bytes.
                        dValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {                                 // Write
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 2);
                        if (dwTemp != myTask.m_ReadCode)
                            return 53;

                        dwTemp = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                        dwTemp = (dwTemp << 8) | Sp3DriverHelper.GetAt<byte>(Answer, 4);
                        // Unlike formats 1, 3 and 14, this write must acknowledge four registers.
                        if (dwTemp != 4)
                            return 22;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23;
                    }
                    break;
                default:
                    return 2;
            }

            return 0;
        }

        /// <summary>
        /// Turns the decoded slot named by iDataType into display text. When m_AlgorithmCode is 5,
        /// iDataType is ignored and dwValue is always read as a seconds count and shown as a date.
        /// Returns 9 for a type without a case.
        /// </summary>
        int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref UInt32 dwValue, ref float flValue, ref byte bValue,
            ref sbyte chValue, ref ushort wValue, ref short shValue,
            ref string strValue, ref double dValue,
            ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            // This test comes before the type switch, so code 5 wins over any data type.
            if (myTask.m_AlgorithmCode == 5)
            {
                DateTime dt;

                dt = Sp3DriverHelper.TranslateSecsToDate(in dwValue);
                Value = Sp3DriverHelper.FormatDateTime(dt, false, 0);
            }
            else
                switch (iDataType)
                {
                    case Sp3DriverDataTypeEnum.t1_DWORD:
                        Value = dwValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t2_FLOAT:
                        // Seven significant digits in the invariant culture give 1234.5678 as
                        // 1234.568 with a point, whatever the machine's separator.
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
                    case Sp3DriverDataTypeEnum.t10_INT32:
                        // The same 32 bits are reinterpreted as signed, so 0xFFFFFFFF prints as
                        // -1.
                        Value = ((int)dwValue).ToString();
                        break;
                    default:
                        // t0_Unknown falls here too, which happens when UnpackFormat never set a
                        // type.
                        return 9;
                }
            return 0;
        }

        /// <summary>
        /// Used instead of Algoritm when m_UnitsID is 36. m_ParPar selects the quantity: 1001 uses
        /// dValue scaled by the node's m_iUnits2, while 1002 and 1003 use flValue scaled by
        /// m_iUnits1. The unit text is written into Unit and the value into Value, and any other
        /// m_ParPar returns 11.
        /// </summary>
        int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType,
                ref UInt32 dwValue, ref float flValue, ref byte bValue,
                ref sbyte chValue, ref ushort wValue, ref short shValue,
                ref string strValue, ref double dValue,
                ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite,
                ref string Value, ref string Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1001:
                    switch (myUzel.m_iUnits2)
                    {
                        // Code 1 multiplies by 1000, so 2.5 becomes 2500. Code 2 and any unlisted
                        // code keep the figure unchanged.
                        case 1: Unit = "л"; dValue = dValue * 1000; break;
                        case 2:
                        default: Unit = "м3"; break;
                    }
                    // The value is written with fourteen significant digits in the invariant
                    // culture, and then Obrezanie edits Value in place.
                    Value = dValue.ToString("G14", System.Globalization.CultureInfo.InvariantCulture);
                    Sp3DriverHelper.Obrezanie(ref Value);
                    break;
                case 1002:
                    switch (myUzel.m_iUnits1)
                    {
                        // Example for 3.6: code 1 gives about 60, code 2 about 1, code 3 gives
                        // 0.001, and code 4 or any unlisted code keeps 3.6.
                        case 1: Unit = "л/мин"; flValue = flValue * 16.66667F; break;
                        case 2: Unit = "л/с"; flValue = flValue * 0.2777778F; break;
                        case 3: Unit = "м3/с"; flValue = flValue / 3600; break;
                        case 4:
                        default: Unit = "м3/ч"; break;
                    }
                    Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case 1003:
                    switch (myUzel.m_iUnits1)
                    {
                        case 1: Unit = "л/мин"; break;
                        // For 1003, code 1 keeps the figure while the others rescale it even in
                        // the default case. 100 gives 100 under code 1, about 1.666667 under code
                        // 2, about 0.001666667 under code 3 and about 6 otherwise.
                        case 2: Unit = "л/с"; flValue = flValue * 0.01666667F; break;
                        case 3: Unit = "м3/с"; flValue = flValue * 0.00001666667F; break;
                        case 4:
                        default: Unit = "м3/ч"; flValue = flValue * 0.06F; break;
                    }
                    Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                default:
                    return 11;
            }
            return 0;
        }

        /// <summary>
        /// Reads a record's date from a reply copied into pByte, where the marker sits at index 0
        /// so reply byte n is at n+1. bRes is set false when the reply's first byte has bit 0x80
        /// set or byte 2 differs from the value expected for i. For Extended row keys it is also
        /// false when the date falls outside the span from TimeStamp up to, but not including,
        /// TimeStampNext. Returns the formatted date, plus a DopUkazatel column when i is 0, 15 or
        /// 20.
        /// </summary>
        string GetDateForAnswer(ObvaTo.Data.Transport.EquipManagerParams parameters, ObvaTo.VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            string strOut;
            uint dwMyDate;
            DateTime myDate = DateTime.MinValue;
            int iDopByte;

            // A first reply byte with bit 0x80 set rejects the record without reading a date, so
            // myDate stays DateTime.MinValue unless the Extended fallback below replaces it.
            if ((pByte[1] & 0x80) > 0)
            {
                bRes = false;
            }
            else
            {
                bool bDopByteOk = true;

                // i is a format number, or in format 18 the record index j. For 25 the second byte
                // is not checked. In format 18, j 0 expects 0x18, while j 1 falls to the default
                // and expects 0x88.
                if (i != 25)
                {
                    switch (i)
                    {
                        case 15:
                            iDopByte = 0x88;
                            break;
                        case 20:
                            iDopByte = 0x18;
                            break;
                        case 0:
                            iDopByte = 0x18;
                            break;
                        case 23:
                            iDopByte = 0x08;
                            break;
                        case 24:
                            iDopByte = 0x06;
                            break;
                        default:
                            iDopByte = 0x88;
                            break;
                    }

                    if (pByte[2] != iDopByte)
                    {
                        bRes = false;
                        bDopByteOk = false;
                    }
                }

                if (bDopByteOk)
                {
                    // Bytes 3-6 form a big-endian seconds count: 00 00 0E 10 gives 3600.
                    dwMyDate = pByte[3];
                    dwMyDate = ((dwMyDate << 8) | pByte[4]);
                    dwMyDate = ((dwMyDate << 8) | pByte[5]);
                    dwMyDate = ((dwMyDate << 8) | pByte[6]);

                    myDate = Sp3DriverHelper.TranslateSecsToDate(in dwMyDate);
                    // Only Extended row keys compare the date with the task interval; all other
                    // keys accept any date once the second byte matched.
                    if (parameters.EquipTask.RowKey.Type == ObvaTo.Data.TableKeyTypeEnum.Extended)
                        bRes = myTask.TimeStamp <= myDate && myDate < myTask.TimeStampNext;
                    else
                        bRes = true;
                }
            }

            // A rejected record is stamped one second before TimeStampNext for Extended keys.
            // Otherwise myDate keeps its value, which is DateTime.MinValue whenever no date was
            // read.
            if (bRes == false)
            {
                if (parameters.EquipTask.RowKey.Type == ObvaTo.Data.TableKeyTypeEnum.Extended)
                    myDate = myTask.TimeStampNext.AddSeconds(-1);
            }

            // Only the formats whose records have no leading m_mStart column, and the first format
            // 18 record, get the DopUkazatel column after the date.
            if (i == 0 || i == 15 || i == 20)
                strOut = Sp3DriverHelper.FormatDateTime(myDate, true, 1) + "\tDopUkazatel\f";
            else
                strOut = Sp3DriverHelper.FormatDateTime(myDate, true, 0);

            return strOut;
        }

        /// <summary>
        /// Formats one field of arcStructure[Index][k] as a tab and form-feed wrapped column,
        /// reading from pByte at 3 plus the field's offset. pByte 3 is reply byte 2, where the date
        /// begins, so offset 4 starts just after the date. Type 0 is a big-endian float, 1 a
        /// big-endian UInt32, 2 a single byte and 3 a big-endian Int16. Type 5 is an empty column,
        /// 6 a zero-terminated code page 1251 string, and any other type (4 in the tables) a
        /// big-endian UInt16.
        /// </summary>
        String GetValueFromAnswer(ObvaTo.VspSpan<byte> pByte, int Index, int k)
        {
            int i;
            String result;
            Single fVal;
            byte[] chData = new byte[100];
            Int16 wVal;
            Byte bByte;
            UInt32 wVal2;

            // The switch reads only ParamType and ParamOffset; the field's name plays no part in
            // decoding.
            switch (arcStructure[Index][k].ParamType)
            {
                case 0: // Single
                    for (i = 0; i < 4; i++)
                        chData[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    // Swapping bytes 0 with 3 and 1 with 2 reverses the order. 3F 80 00 00 becomes
                    // 00 00 80 3F, which BitConverter on a little-endian machine reads as 1.0.
                    bByte = chData[3];
                    chData[3] = chData[0];
                    chData[0] = bByte;
                    bByte = chData[2];
                    chData[2] = chData[1];
                    chData[1] = bByte;
                    fVal = BitConverter.ToSingle(chData, 0);
                    result = "\t" + fVal.ToString("G7", System.Globalization.CultureInfo.InvariantCulture) + "\f";
                    break;
                case 2: // Byte
                    // A single byte needs no reordering and is printed as 0 to 255.
                    bByte = pByte[3 + arcStructure[Index][k].ParamOffset];
                    result = "\t" + bByte.ToString() + "\f";
                    break;
                case 1: // UINT32
                    for (i = 0; i < 4; i++)
                        chData[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bByte = chData[3];
                    chData[3] = chData[0];
                    chData[0] = bByte;
                    bByte = chData[2];
                    chData[2] = chData[1];
                    chData[1] = bByte;
                    wVal2 = BitConverter.ToUInt32(chData, 0);
                    result = "\t" + wVal2.ToString() + "\f";
                    break;
                case 3: // Int16
                    for (i = 0; i < 2; i++)
                        chData[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bByte = chData[1];
                    chData[1] = chData[0];
                    chData[0] = bByte;
                    wVal = BitConverter.ToInt16(chData, 0);
                    result = "\t" + wVal.ToString() + "\f";
                    break;
                case 5: // Reserv 								
                    // The reserved type still emits a column, so the column count always matches
                    // FillStruct's header, which lists this entry's name too.
                    result = "\t\f";
                    break;
                case 6: // String 
                    // The string ignores ParamOffset. It always starts at pByte 3, reply byte 2,
                    // and runs to the first zero byte.
                    result = "\t" + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != 0).ToArray(), 0) + "\f";
                    break;
                default:
                    // Two bytes are swapped, so 01 2C reads as 300. The UInt16 is then widened
                    // into wVal2.
                    for (i = 0; i < 2; i++)
                        chData[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bByte = chData[1];
                    chData[1] = chData[0];
                    chData[0] = bByte;
                    wVal2 = BitConverter.ToUInt16(chData, 0);
                    result = "\t" + wVal2.ToString() + "\f";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds a placeholder record for a reply that CheckAnswer reported as 60. UnpackAnswer
        /// passes m_ParPar as ReadCode. For 1500 the date is minute 59, second 59 of the task's
        /// hour; for any other value it is 23:59:59 of the task's day. A DopUkazatel column and a
        /// fixed text column follow. Example: a task time of 10:15 gives 10:59:59 for 1500 and
        /// 23:59:59 otherwise.
        /// </summary>
        string GetWrongDate(DateTime myDate, int ReadCode)
        {
            string strOut;

            // Rebuilding the DateTime from year, month, day and hour drops the task time's minutes
            // and seconds before the fixed ones are set.
            if (ReadCode == 1500)
                strOut = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), Sp3DriverHelper.GetHour(myDate), 59, 59), true, 1);
            else
                strOut = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myDate), Sp3DriverHelper.GetMonth(myDate), Sp3DriverHelper.GetDay(myDate), 23, 59, 59), true, 1);
            strOut += "\tDopUkazatel\f";

            strOut += "\tНет данных\f";

            return strOut;
        }

        /// <summary>
        /// Handles one device reply. Simple formats go through CheckAnswer and UnpackFormat, then
        /// Algoritm or SpecAlgoritm, and end as a single value and unit column. Formats 15, 18, 20
        /// and 21 to 25 build records from arcStructure instead. Returns 0 on success, and 100 or
        /// 101 with fixed text when the device refuses or rejects. Otherwise it returns the first
        /// nonzero helper code, or 6 for an unknown unit. Every path returning 0 sets bClear false,
        /// except the first stage of format 18.
        /// </summary>
        internal override int UnpackAnswer(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            String Value = "";
            String Unit = "";
            Int32 i, j, iStruktType = 0;
            bool bDateOk = false;
            DateTime myTime;
            // pAddStruct owns the byte buffer that carries the first format 18 reply until the
            // second arrives. The other record formats give it a fresh buffer on each reply.
            DOPSTRUCT myAddStruct = myTask.pAddStruct;

            // Record formats skip CheckAnswer. Their first byte is judged only by
            // GetDateForAnswer's 0x80 test, and their version branches do not look at it.
            if ((myTask.m_Format != 18 && myTask.m_Format != 15 && myTask.m_Format != 20) && (myTask.m_Format != 21 && myTask.m_Format != 22 && myTask.m_Format != 23 && myTask.m_Format != 24 && myTask.m_Format != 25))
            {
                i = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
                // Both 50 and 60 mean the first byte came back with bit 0x80 set; 60 means the
                // second byte was also 0x02.
                if (i == 50 || i == 60)
                {
                    // For 60 in format 15 or 16, the reply becomes a placeholder record dated from
                    // taskTime and counts as success.
                    if (i == 60)
                        if (myTask.m_Format == 15 || myTask.m_Format == 16)
                        {
                            myTime = myTask.taskTime;
                            myTask.m_Answer = GetWrongDate(myTime, myTask.m_ParPar);
                            myTask.bClear = false;
                            return 0;
                        }

                    // Any other refusal returns 101 for a read and 100 for a write, each with
                    // fixed text in m_Answer.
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
                else if (i != 0)
                    return i;
            }

            if (myTask.m_Format == 15 || myTask.m_Format == 20)
            {                 // сведения о состоянии канала
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// устанавливаем версию и заполняем структуру
                {
                    String str;
                    // For a version reply, the text runs from byte 2, stops two bytes before the
                    // end of the reply and ends early at a zero byte. A 20-byte reply yields at
                    // most 16 characters. FillVersionGalleza receives it, and FillStruct then
                    // appends the header.
                    str = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, str);
                    FillStruct(myTask);
                }
                else
                {
                    int iSize = Sp3DriverHelper.GetSize(Answer);
                    // The reply is copied one place to the right behind a marker byte 1, which is
                    // why the readers find reply byte n at index n+1. The ten extra bytes lie past
                    // the copied reply.
                    myAddStruct.pVerificationBuffer = new byte[iSize + 10];
                    ObvaTo.VspSpan<byte> pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;
                    for (i = 0; i < iSize; i++)
                        pByte[i + 1] = Sp3DriverHelper.GetAt<byte>(Answer, i);

                    // strTemp1 starts with the date columns, and each field column is appended to
                    // it in arcStructure order.
                    String strTemp = GetDateForAnswer(parameters, pByte, myTask, myTask.m_Format, ref bDateOk);
                    String strTemp1 = strTemp;

                    // This row choice mirrors FillStruct. Format 15 takes row 0 or 1 and format 20
                    // row 2 or 3, the first of each pair when m_ParPar is 1500 or 1503.
                    if (myTask.m_Format == 15)
                        if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1503)
                            iStruktType = 0;
                        else
                            iStruktType = 1;
                    else
                        if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1503)
                        iStruktType = 2;
                    else
                        iStruktType = 3;

                    for (j = 0; (j < arcStructure[iStruktType].Length) && (arcStructure[iStruktType][j].ParamName != ""); j++)
                    {
                        // A rejected date keeps the column count but leaves every value column
                        // empty.
                        if (bDateOk == false)
                        {
                            strTemp = "\t" + "\f";
                        }
                        else
                        {
                            strTemp = GetValueFromAnswer(pByte, iStruktType, j);
                        }
                        strTemp1 += strTemp;
                    }
                    // m_Answer was emptied above, so it ends up holding only this one record.
                    myTask.m_Answer += strTemp1;
                }
                myTask.bClear = false;
                return 0;
            }


            if (myTask.m_Format == 21 || myTask.m_Format == 22 || myTask.m_Format == 23 || myTask.m_Format == 24)
            {                 // сведения о состоянии канала
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// устанавливаем версию и заполняем структуру
                {
                    String str;
                    str = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, str);
                    FillStruct(myTask);
                }
                else
                {
                    int iSize = Sp3DriverHelper.GetSize(Answer);
                    myAddStruct.pVerificationBuffer = new byte[iSize + 10];
                    ObvaTo.VspSpan<byte> pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;
                    for (i = 0; i < iSize; i++)
                        pByte[i + 1] = Sp3DriverHelper.GetAt<byte>(Answer, i);

                    String strTemp1;

                    // These records start with m_mStart, the record number FillRequestRead sent,
                    // and a DopUkazatel column. GetDateForAnswer adds no second one, because the
                    // format here is never 0, 15 or 20.
                    strTemp1 = string.Format("\t{0}\f\tDopUkazatel\f", myTask.m_mStart);

                    // Format 23 expects 0x08 in the second byte and 24 expects 0x06, while 21 and
                    // 22 fall to the 0x88 default.
                    String strTemp = GetDateForAnswer(parameters, pByte, myTask, myTask.m_Format, ref bDateOk);
                    strTemp1 += strTemp;

                    // Only 23 and 24 change the row. 21 and 22 keep iStruktType at its starting 0,
                    // the first per-channel layout.
                    switch (myTask.m_Format)
                    {
                        case 23:
                            iStruktType = 6;
                            break;
                        case 24:
                            iStruktType = 7;
                            break;
                        case 25:
                            iStruktType = 8;
                            break;
                    }

                    for (j = 0; j < arcStructure[iStruktType].Length && arcStructure[iStruktType][j].ParamName != ""; j++)
                    {
                        if (bDateOk == false)
                        {
                            strTemp = "\t" + "\f";
                        }
                        else
                        {
                            strTemp = GetValueFromAnswer(pByte, iStruktType, j);
                        }
                        strTemp1 += strTemp;
                    }

                    myTask.m_Answer += strTemp1;
                }

                myTask.bClear = false;
                return 0;
            }

            // Format 25 records have no date check. Their single string column from row 8 is
            // always read, starting at reply byte 2.
            if (myTask.m_Format == 25)
            {                 // сведения о состоянии канала
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// устанавливаем версию и заполняем структуру
                {
                    String str;
                    str = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, str);
                    FillStruct(myTask);
                }
                else
                {
                    int iSize = Sp3DriverHelper.GetSize(Answer);
                    myAddStruct.pVerificationBuffer = new byte[iSize + 10];
                    ObvaTo.VspSpan<byte> pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pByte[0] = 1;
                    for (i = 0; i < iSize; i++)
                        pByte[i + 1] = Sp3DriverHelper.GetAt<byte>(Answer, i);

                    String strTemp1;

                    // Format 25 shares the m_mStart and DopUkazatel prefix with 21 to 24 but has
                    // no date columns.
                    strTemp1 = string.Format("\t{0}\f\tDopUkazatel\f", myTask.m_mStart);

                    iStruktType = 8;

                    for (j = 0; j < arcStructure[iStruktType].Length && arcStructure[iStruktType][j].ParamName != ""; j++)
                    {
                        // With no date test here, the string column is filled even when the first
                        // reply byte has bit 0x80 set.
                        String strTemp = GetValueFromAnswer(pByte, iStruktType, j);
                        strTemp1 += strTemp;
                    }

                    myTask.m_Answer += strTemp1;
                }

                myTask.bClear = false;
                return 0;
            }

            // Format 18 needs two record requests whose replies are combined. iStage counts them,
            // and FillRequestRead adds 4 times iStage to the requested address.
            if (myTask.m_Format == 18)
            {                 // сведения об архиве
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {                        // считывает версию
                    String str;
                    str = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Answer.Length - 4).TakeWhile(c => c != 0).ToArray(), 0);
                    Sp3DriverHelper.FillVersionGalleza(myTask, str);
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return 0;
                }

                int iSize = 0, iOffsetBuf = 0;

                // m_ParPar 1500 and 1503 use row 4, and 1501 and 1502 use row 5. Each reply gets a
                // 141-byte slot in the shared buffer: the first at offset 0, the second at 141.
                switch (myTask.m_ParPar)
                {
                    case 1500:  // чтение архива часовых
                    case 1503:
                        iOffsetBuf = 141;
                        iStruktType = 4;
                        break;
                    case 1501:  // чтение архива суточных
                    case 1502:
                        iStruktType = 5;
                        iOffsetBuf = 141;
                        break;
                }

                iSize = Sp3DriverHelper.GetSize(Answer);
                // The buffer is created once, on first use, and kept in pAddStruct so the stage 0
                // reply survives until stage 1. 1024 bytes cover both 141-byte slots.
                if (myAddStruct.pVerificationBuffer == null)
                    myAddStruct.pVerificationBuffer = new byte[1024];
                ObvaTo.VspSpan<byte> pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                // Stage 0 fills the first slot and stage 1 the second. A task already past stage 1
                // returns success and writes nothing.
                switch (myTask.iStage)
                {
                    case 0:
                        pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                        break;
                    case 1:
                        // Moving the view by 141 makes index 0 of the second slot the buffer's
                        // byte 141.
                        pByte.Offset += iOffsetBuf;
                        break;
                    default:
                        myTask.bClear = false;
                        return 0;
                }

                // The copy is capped at the 141-byte slot size, whatever the reply length.
                if (iSize > iOffsetBuf)
                    iSize = iOffsetBuf;

                pByte[0] = 1;
                for (i = 0; i < iSize; i++)
                    pByte[i + 1] = Sp3DriverHelper.GetAt<byte>(Answer, i);

                // After the copy, indexes 139 and 140 of the slot are zero. For a reply of 140
                // bytes or more, this overwrites reply bytes 138 and 139.
                pByte[iOffsetBuf - 2] = 0x00;  // в любом случае пишу ноль для гарантии
                pByte[iOffsetBuf - 1] = 0x00;

                // At stage 0 the method only stores the reply and advances iStage. bClear is set
                // true here, and on no other success path.
                if (myTask.iStage == 0)
                {
                    myTask.bClear = true;
                    myTask.iStage++;
                    return 0;
                }

                myTask.m_Answer = "";
                String strTempOut, strTemp1;

                // The fixed no-data text is appended at the end, unless some field decodes under a
                // valid date, which empties strTemp.
                String strTemp = "\tНет данных\f";

                int k = 0;
                // Pass j 0 reads the second slot (the reply to the stage 1 request) with the seven
                // entries before the type 5 separator. Pass j 1 reads the first slot with the
                // remaining 42 entries. k carries over between the passes.
                pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                pByte.Offset += iOffsetBuf;
                for (j = 0; j < 2; j++)
                {
                    // Passing j as i makes GetDateForAnswer expect 0x18 for the first record and
                    // 0x88 for the second; only the first gets a DopUkazatel column.
                    strTemp1 = GetDateForAnswer(parameters, pByte, myTask, j, ref bDateOk);
                    for (; k < arcStructure[iStruktType].Length && arcStructure[iStruktType][k].ParamName != ""; k++)
                    {
                        // The type 5 entry ends the first record. k is moved past it, so the
                        // second pass starts at the entry after it, and the separator itself
                        // produces no column here.
                        if (arcStructure[iStruktType][k].ParamType == 5)
                        {
                            k++;
                            break;
                        }

                        if (bDateOk == false)
                        {
                            strTempOut = "\t" + "\f";
                        }
                        else
                        {
                            strTempOut = GetValueFromAnswer(pByte, iStruktType, k);
                            strTemp = "";
                        }
                        strTemp1 += strTempOut;
                    }
                    // The second record is read from the first slot, the stage 0 reply; the offset
                    // move after j 1 has no later use.
                    if (j == 0)
                        pByte = new ObvaTo.VspSpan<byte>(myAddStruct.pVerificationBuffer);
                    else
                        pByte.Offset += iOffsetBuf;
                    myTask.m_Answer += strTemp1;
                }
                // strTemp still holds the no-data text only if neither record had a valid date.
                myTask.m_Answer += strTemp;
                myTask.bClear = false;
                return 0;
            }

            // All formats not handled above arrive here as a single value.
            i = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue,
                    ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                    myTask, Answer, ref iFlagReadWrite);
            // 22 means a write reply acknowledged the wrong register count. It is reported like a
            // refused write, with the rejected text and 100.
            if (i == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты\f";
                myTask.bClear = false;
                return 100;
            }
            if (i != 0)
                return i;

            // Unit ID 36 goes to SpecAlgoritm, which takes the unit from the node. Any other ID
            // must be found in Units, or 6 is returned.
            if (myTask.m_UnitsID != 36)   // обычные единицы измерения
            {
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_UnitsID)
                    {
                        Unit = Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_sUnitsSI;
                        break;
                    }

                // The search leaves i equal to the list size only when no entry matched.
                if (i == Sp3DriverHelper.GetSize(Units))
                    return 6;

                // The unit text comes from the list entry's m_sUnitsSI, so Algoritm only formats
                // the number.
                i = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue,
                    ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                    myTask, ref iFlagReadWrite, ref Value);
                if (i != 0)
                    return i;
            }
            else  // специфичные
            {
                // SpecAlgoritm sets both Value and Unit and ignores iDataType.
                i = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue,
                        ref chValue, ref wValue, ref shValue, ref strValue, ref dValue,
                        myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                if (i != 0)
                    return i;
            }

            // The single-value answer is two tab-led columns, value then unit, closed by a form
            // feed.
            myTask.m_Answer = "\t" + Value + "\t" + Unit + "\f";

            myTask.bClear = false;

            return 0;
        }


        /// <summary>
        /// Builds a write request for NewValue. For m_ParPar 1001 to 1003, the user's value is
        /// first converted from the task's measure unit into the unit the device uses; then the
        /// format decides the frame. Returns 13 on a parse or conversion failure, including a
        /// missing MeasureUnit, 38 for formats without a write frame, and 0 otherwise.
        /// </summary>
        internal override int FillRequestWrite(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            byte bValue;
            ushort wValue;
            UInt32 dwValue;
            float flValue;
            double dValue1;
            DateTime dtValue;

            // Every comma becomes a point before any parsing, so "1,5" is handed on as "1.5".
            NewValue = NewValue.Replace(",", ".");

            // Any exception thrown by parsing or unit conversion is also turned into 13.
            try
            {
                switch (myTask.m_ParPar)
                {
                    case 1001:  // 1.не уст. 2.уст. Объём 1
                        // 1001 converts to VolumeCubicMeter, 1002 to FlowCubicMeterPerHour and
                        // 1003 to FlowMilliCubicMeterPerHour divided by 60. Other m_ParPar values
                        // pass NewValue through unchanged.
                        if (!Sp3DriverHelper.Scanf(NewValue, out dValue1) || parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        // The converted number is formatted back into NewValue, which the format
                        // switch below parses again for its own type.
                        NewValue = Sp3DriverHelper.Format(ObvaTo.Data.MeasureUnitHelper.Convert(dValue1, parameters.EquipTask.MeasureUnit.Type, ObvaTo.Data.MeasureUnitTypeEnum.VolumeCubicMeter));
                        break;
                    case 1002:
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue) || parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        NewValue = Sp3DriverHelper.Format((float)
                            ObvaTo.Data.MeasureUnitHelper.Convert((double)flValue, parameters.EquipTask.MeasureUnit.Type,
                            ObvaTo.Data.MeasureUnitTypeEnum.FlowCubicMeterPerHour));
                        break;
                    case 1003:
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue) || parameters.EquipTask.MeasureUnit == null)
                            return 13;

                        // The value is converted to FlowMilliCubicMeterPerHour and then divided by
                        // 60, so 120 in that unit is sent as 2.
                        NewValue = Sp3DriverHelper.Format((float)
                            (ObvaTo.Data.MeasureUnitHelper.Convert((double)flValue, parameters.EquipTask.MeasureUnit.Type,
                            ObvaTo.Data.MeasureUnitTypeEnum.FlowMilliCubicMeterPerHour) / 60));
                        break;
                }
            }
            catch
            {
                return 13;
            }

            // Formats 1, 3 and 14 write two registers with 0x10, and formats 5 and 9 write one
            // with 0x06. These match the bytes CheckAnswer expects when iFlag is nonzero.
            switch (myTask.m_Format)
            {
                case 1:
                    // The frame is 0x10, address high and low, register count 00 02, byte count
                    // 04, then the value most significant byte first. 258 is sent as 00 00 01 02.
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;

                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    // m_Answer keeps the written number so UnpackFormat can parse it back once the
                    // device acknowledges the write.
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 3:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);
                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;

                    // Reversing GetBytes puts the float's most significant byte first on a
                    // little-endian machine, so 1.0 is sent as 3F 80 00 00.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());

                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    break;
                case 5:
                    // A single-register write sends 0x06, the address, 00 and only the value's low
                    // byte, so 300 goes out as 00 2C.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;

                    bValue = (byte)dwValue;
                    Request.Add(0x00);
                    Request.Add(bValue);
                    break;
                case 9:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    // The value must parse as a ushort and is sent high byte first.
                    if (!Sp3DriverHelper.Scanf(NewValue, out wValue))
                        return 13;

                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)(wValue));
                    break;
                case 14:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x02);
                    Request.Add(0x04);

                    // The date text is turned into a seconds count with DateToSecs and sent as
                    // four bytes, high first. m_Answer receives that count as text.
                    if (!Sp3DriverHelper.Scanf(NewValue, out dtValue))
                        return 13;

                    dwValue = Sp3DriverHelper.DateToSecs(in dtValue);

                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = Sp3DriverHelper.Format(dwValue);
                    break;
                default:
                    // Write formats without a frame end here before anything is added to Request.
                    return 38;
            }

            return 0;
        }

        /// <summary>
        /// Builds the read request for the format. Most frames are a function byte (0x03 or 0x04),
        /// the two-byte m_ReadCode address and a two-byte register count. Record formats send 0x11
        /// for the version query and 0x41 for record requests. Returns 2 for unknown formats, 39
        /// when m_mLen is -1, and 40 when the task year is before 1970.
        /// </summary>
        internal override int FillRequestRead(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int iYear, iSize;

            switch (myTask.m_Format)
            {
                case 1:
                case 3:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);

                    // Two registers supply the four data bytes that UnpackFormat reads from reply
                    // bytes 2-5.
                    iSize = 2;

                    Request.Add((byte)(iSize));

                    break;
                case 2:
                case 4:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);

                    iSize = 2;

                    Request.Add((byte)(iSize));

                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    // One register is requested, so UnpackFormat expects 0x02 in reply byte 1.
                    Request.Add(0x01);
                    break;
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    Request.Add(0x01);
                    break;
                case 13:
                    // Format 13 is the bare 0x11 byte with no address; its reply is decoded as
                    // text.
                    Request.Add(0x11);
                    break;
                case 14:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);

                    iSize = 2;

                    Request.Add((byte)(iSize));

                    break;
                case 15:
                case 20:
                    // An m_mLen of -1 returns before any byte is added.
                    if (myTask.m_mLen == -1)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// версионные запросы
                    {
                        // Both counters at zero mark the version query whose reply UnpackAnswer
                        // passes to FillVersionGalleza and FillStruct.
                        Request.Add(0x11);
                    }
                    else
                    {
                        // The record request is 0x41, the address, 00 01, 01, then seconds,
                        // minutes, hours, day, month and a two-digit year of the task time.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);
                        Request.Add(0x01);

                        // 1503 sends the task time's seconds, minutes and hours. 1500 sends only
                        // its hour, with zero minutes and seconds, and every other m_ParPar sends
                        // all three as zero.
                        if (myTask.m_ParPar == 1503)
                        {
                            Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                            Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                            Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        }
                        else if (myTask.m_ParPar == 1500)
                        {
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        }
                        else
                        {
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                        }
                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        iYear = Sp3DriverHelper.GetYear(myTask.taskTime);
                        // The year goes out as two digits: 1995 as 95 and 2023 as 23. A year
                        // before 1970 returns 40 after the earlier bytes are already in Request.
                        if (iYear >= 1970 && iYear <= 1999) Request.Add((byte)(iYear - 1900));
                        if (iYear > 1999) Request.Add((byte)(iYear - 2000));
                        if (iYear < 1970) return 40;
                    }
                    break;

                case 21:
                case 22:
                case 23:
                case 24:
                case 25:     // сведения о состоянии канала
                    if (myTask.m_mLen == -1)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// версионные запросы
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0x00);
                        Request.Add(0x01);

                        Request.Add(0x00);

                        // The record number m_mStart goes high byte first, so 300 is sent as 01
                        // 2C.
                        Request.Add((byte)(myTask.m_mStart >> 8));
                        Request.Add((byte)(myTask.m_mStart));

                    }
                    break;

                case 17:   // дата/время ДП104
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0x00);
                    // Four registers are requested, giving the ten-byte reply that UnpackFormat's
                    // format 17 needs.
                    Request.Add(0x04);
                    break;

                case 18:  // сведения об архиве
                    if (myTask.m_mLen == -1)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)	// версионные запросы
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        Request.Add(0x41);          // Код функции
                        Request.Add(0x00);          // Адрес (код) запрашиваемых данных
                        // Only the low byte of m_ReadCode plus 4 times iStage is sent, after a
                        // fixed 0x00 high byte. An m_ReadCode of 0x20 asks for 0x20 at stage 0 and
                        // 0x24 at stage 1.
                        Request.Add((byte)(myTask.m_ReadCode + 4 * myTask.iStage));
                        Request.Add(0x00);
                        Request.Add(0x01);          // Количество запрашиваемых архивов

                        Request.Add(0x01);          // Номер запрашиваемой архивной записи
                        Request.Add(0x00);
                        Request.Add(0x00);

                        // m_ParPar 1500 sends the task's hour, and every other value sends hour 0.
                        if (myTask.m_ParPar == 1500)
                            Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        else
                            Request.Add(0x00);

                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));         // День начала архивных суток
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));        // Месяц начала архивных суток

                        iYear = Sp3DriverHelper.GetYear(myTask.taskTime);        // Год начала архивных суток
                        if (iYear >= 1970 && iYear <= 1999) Request.Add((byte)(iYear - 1900));
                        if (iYear > 1999) Request.Add((byte)(iYear - 2000));
                        // The year rule is the same as for formats 15 and 20, including returning
                        // 40 after Request has been partly filled.
                        if (iYear < 1970) return 40;
                    }
                    break;

                default:
                    // Formats not listed, such as 16, 19 or 26, add nothing and return 2.
                    return 2;
            }
            return 0;
        }
    }
}
