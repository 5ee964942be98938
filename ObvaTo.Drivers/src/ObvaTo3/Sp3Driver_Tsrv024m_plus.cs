/*
 * Builds request frames for a metering device and turns its replies into rows of cells in the
 * task's m_Answer, each cell a tab, some text and a form feed. FillRequestRead and
 * FillRequestWrite append a function code, a big-endian register address and count, and any
 * payload. UnpackAnswer routes each reply by format. Archive replies are copied behind a 0x01
 * prefix and read through the arcStructure layouts by GetDateForAnswer and GetValueFromAnswer.
 * Plain values go through CheckAnswer, UnpackFormat and then Algoritm or SpecAlgoritm. Multi-round
 * tasks keep their progress in iStage, and STAT_ARCHIV keeps its partial replies in pAddStruct
 * between calls.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Services;
using ObvaTo.Drivers;
using System.Globalization;
using ObvaTo.Data;
using ObvaTo.Data.Transport;


namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Класс драйвера опроса
    /// TSRV-024M/plus
    /// </summary>
    class Sp3Driver_Tsrv024m_plus : Sp3Driver
    {
        //данные архива по номеру контура имеют одинаковую структуру
        //Архив параметров
        private ARCSTRUCT[][] arcStructure =
        {
            //архив по трём контурам
            new ARCSTRUCT[]
            {
            new ARCSTRUCT( "Tнар1",4,1,0 ),
            new ARCSTRUCT( "Tпр11",8,1,0 ),
            new ARCSTRUCT( "Tпр12",12,1,0 ),
            new ARCSTRUCT( "Tпр13",16,1,0 ),
            new ARCSTRUCT( "Tпр14",20,1,0 ),
            new ARCSTRUCT( "Tкнс1_4",24,4,0 ),
            new ARCSTRUCT( "Tкнс1_5",26,4,0 ),
            new ARCSTRUCT( "Tкнс1_10",28,4,0 ),
            new ARCSTRUCT( "Tкнс1_11",30,4,0 ),
            new ARCSTRUCT( "Tкнс1_16",32,4,0 ),
            new ARCSTRUCT( "Tкнс1_17",34,4,0 ),
            new ARCSTRUCT( "Tкнс1_22",36,4,0 ),
            new ARCSTRUCT( "Tкнс1_23",38,4,0 ),
            new ARCSTRUCT( "Tкнс1_25",40,4,0 ),
            new ARCSTRUCT( "Tкнс1_26",42,4,0 ),
            new ARCSTRUCT( "Tкнс1_27",44,4,0 ),
            new ARCSTRUCT( "Tкнс1_28",46,4,0 ),
            new ARCSTRUCT( "Tкнс1_29",48,4,0 ),
            new ARCSTRUCT( "Tкнс1_30",50,4,0 ),
            new ARCSTRUCT( "Tкнс1_31",52,4,0 ),
            new ARCSTRUCT( "СП_Стат1",54,4,0 ),
            new ARCSTRUCT( "НС1",56,1,0 ),
            new ARCSTRUCT( "Wтс1",60,7,0 ),
            new ARCSTRUCT( "Wгв1",68,7,0 ),
            new ARCSTRUCT( "Mтс1",76,7,0 ),
            new ARCSTRUCT( "M11",84,7,0 ),
            new ARCSTRUCT( "M12",92,7,0 ),
            new ARCSTRUCT( "M13",100,7,0 ),
            new ARCSTRUCT( "M14",108,7,0 ),
            new ARCSTRUCT( "V11",116,7,0 ),
            new ARCSTRUCT( "V12",124,7,0 ),
            new ARCSTRUCT( "V13",132,7,0 ),
            new ARCSTRUCT( "V14",140,7,0 ),
            new ARCSTRUCT( "tвз11",148,4,0 ),
            new ARCSTRUCT( "tвз12",150,4,0 ),
            new ARCSTRUCT( "tвз13",152,4,0 ),
            new ARCSTRUCT( "tвз14",154,4,0 ),
            new ARCSTRUCT( "t11",156,3,0 ),
            new ARCSTRUCT( "t12",158,3,0 ),
            new ARCSTRUCT( "t13",160,3,0 ),
            new ARCSTRUCT( "t14",162,3,0 ),
            new ARCSTRUCT( "P11",164,4,0 ),
            new ARCSTRUCT( "P12",166,4,0 ),
            new ARCSTRUCT( "P13",168,4,0 ),
            new ARCSTRUCT( "P14",170,4,0 ),
            new ARCSTRUCT( "tхв1",172,4,0 ),
            new ARCSTRUCT( "tнв1",174,3,0 ),
            new ARCSTRUCT( "ДатаВремя2", 0,5,0 ),
            new ARCSTRUCT( "Tнар2",4,1,0 ),
            new ARCSTRUCT( "Tпр21",8,1,0 ),
            new ARCSTRUCT( "Tпр22",12,1,0 ),
            new ARCSTRUCT( "Tпр23",16,1,0 ),
            new ARCSTRUCT( "Tпр24",20,1,0 ),
            new ARCSTRUCT( "Tкнс2_4",24,4,0 ),
            new ARCSTRUCT( "Tкнс2_5",26,4,0 ),
            new ARCSTRUCT( "Tкнс2_10",28,4,0 ),
            new ARCSTRUCT( "Tкнс2_11",30,4,0 ),
            new ARCSTRUCT( "Tкнс2_16",32,4,0 ),
            new ARCSTRUCT( "Tкнс2_17",34,4,0 ),
            new ARCSTRUCT( "Tкнс2_22",36,4,0 ),
            new ARCSTRUCT( "Tкнс2_23",38,4,0 ),
            new ARCSTRUCT( "Tкнс2_25",40,4,0 ),
            new ARCSTRUCT( "Tкнс2_26",42,4,0 ),
            new ARCSTRUCT( "Tкнс2_27",44,4,0 ),
            new ARCSTRUCT( "Tкнс2_28",46,4,0 ),
            new ARCSTRUCT( "Tкнс2_29",48,4,0 ),
            new ARCSTRUCT( "Tкнс2_30",50,4,0 ),
            new ARCSTRUCT( "Tкнс2_31",52,4,0 ),
            new ARCSTRUCT( "СП_Стат2",54,4,0 ),
            new ARCSTRUCT( "НС2",56,1,0 ),
            new ARCSTRUCT( "Wтс2",60,7,0 ),
            new ARCSTRUCT( "Wгв2",68,7,0 ),
            new ARCSTRUCT( "Mтс2",76,7,0 ),
            new ARCSTRUCT( "M21",84,7,0 ),
            new ARCSTRUCT( "M22",92,7,0 ),
            new ARCSTRUCT( "M23",100,7,0 ),
            new ARCSTRUCT( "M24",108,7,0 ),
            new ARCSTRUCT( "V21",116,7,0 ),
            new ARCSTRUCT( "V22",124,7,0 ),
            new ARCSTRUCT( "V23",132,7,0 ),
            new ARCSTRUCT( "V24",140,7,0 ),
            new ARCSTRUCT( "tвз21",148,4,0 ),
            new ARCSTRUCT( "tвз22",150,4,0 ),
            new ARCSTRUCT( "tвз23",152,4,0 ),
            new ARCSTRUCT( "tвз24",154,4,0 ),
            new ARCSTRUCT( "t21",156,3,0 ),
            new ARCSTRUCT( "t22",158,3,0 ),
            new ARCSTRUCT( "t23",160,3,0 ),
            new ARCSTRUCT( "t24",162,3,0 ),
            new ARCSTRUCT( "P21",164,4,0 ),
            new ARCSTRUCT( "P22",166,4,0 ),
            new ARCSTRUCT( "P23",168,4,0 ),
            new ARCSTRUCT( "P24",170,4,0 ),
            new ARCSTRUCT( "tхв2",172,4,0 ),
            new ARCSTRUCT( "tнв2",174,3,0 ),
            new ARCSTRUCT( "ДатаВремя3", 0,5,0 ),
            new ARCSTRUCT( "Tнар3",4,1,0 ),
            new ARCSTRUCT( "Tпр31",8,1,0 ),
            new ARCSTRUCT( "Tпр32",12,1,0 ),
            new ARCSTRUCT( "Tпр33",16,1,0 ),
            new ARCSTRUCT( "Tпр34",20,1,0 ),
            new ARCSTRUCT( "Tкнс3_4",24,4,0 ),
            new ARCSTRUCT( "Tкнс3_5",26,4,0 ),
            new ARCSTRUCT( "Tкнс3_10",28,4,0 ),
            new ARCSTRUCT( "Tкнс3_11",30,4,0 ),
            new ARCSTRUCT( "Tкнс3_16",32,4,0 ),
            new ARCSTRUCT( "Tкнс3_17",34,4,0 ),
            new ARCSTRUCT( "Tкнс3_22",36,4,0 ),
            new ARCSTRUCT( "Tкнс3_23",38,4,0 ),
            new ARCSTRUCT( "Tкнс3_25",40,4,0 ),
            new ARCSTRUCT( "Tкнс3_26",42,4,0 ),
            new ARCSTRUCT( "Tкнс3_27",44,4,0 ),
            new ARCSTRUCT( "Tкнс3_28",46,4,0 ),
            new ARCSTRUCT( "Tкнс3_29",48,4,0 ),
            new ARCSTRUCT( "Tкнс3_30",50,4,0 ),
            new ARCSTRUCT( "Tкнс3_31",52,4,0 ),
            new ARCSTRUCT( "СП_Стат3",54,4,0 ),
            new ARCSTRUCT( "НС3",56,1,0 ),
            new ARCSTRUCT( "Wтс3",60,7,0 ),
            new ARCSTRUCT( "Wгв3",68,7,0 ),
            new ARCSTRUCT( "Mтс3",76,7,0 ),
            new ARCSTRUCT( "M31",84,7,0 ),
            new ARCSTRUCT( "M32",92,7,0 ),
            new ARCSTRUCT( "M33",100,7,0 ),
            new ARCSTRUCT( "M34",108,7,0 ),
            new ARCSTRUCT( "V31",116,7,0 ),
            new ARCSTRUCT( "V32",124,7,0 ),
            new ARCSTRUCT( "V33",132,7,0 ),
            new ARCSTRUCT( "V34",140,7,0 ),
            new ARCSTRUCT( "tвз31",148,4,0 ),
            new ARCSTRUCT( "tвз32",150,4,0 ),
            new ARCSTRUCT( "tвз33",152,4,0 ),
            new ARCSTRUCT( "tвз34",154,4,0 ),
            new ARCSTRUCT( "t31",156,3,0 ),
            new ARCSTRUCT( "t32",158,3,0 ),
            new ARCSTRUCT( "t33",160,3,0 ),
            new ARCSTRUCT( "t34",162,3,0 ),
            new ARCSTRUCT( "P31",164,4,0 ),
            new ARCSTRUCT( "P32",166,4,0 ),
            new ARCSTRUCT( "P33",168,4,0 ),
            new ARCSTRUCT( "P34",170,4,0 ),
            new ARCSTRUCT( "tхв3",172,4,0 ),
            new ARCSTRUCT( "tнв3",174,3,0 )
            },
            //архив по одному контуру
            new ARCSTRUCT[]
            {
            new ARCSTRUCT( "Tнар",4,1,0 ),
            new ARCSTRUCT( "Tпр1",8,1,0 ),
            new ARCSTRUCT( "Tпр2",12,1,0 ),
            new ARCSTRUCT( "Tпр3",16,1,0 ),
            new ARCSTRUCT( "Tпр4",20,1,0 ),
            new ARCSTRUCT( "Tкнс4",24,4,0 ),
            new ARCSTRUCT( "Tкнс5",26,4,0 ),
            new ARCSTRUCT( "Tкнс10",28,4,0 ),
            new ARCSTRUCT( "Tкнс11",30,4,0 ),
            new ARCSTRUCT( "Tкнс16",32,4,0 ),
            new ARCSTRUCT( "Tкнс17",34,4,0 ),
            new ARCSTRUCT( "Tкнс22",36,4,0 ),
            new ARCSTRUCT( "Tкнс23",38,4,0 ),
            new ARCSTRUCT( "Tкнс25",40,4,0 ),
            new ARCSTRUCT( "Tкнс26",42,4,0 ),
            new ARCSTRUCT( "Tкнс27",44,4,0 ),
            new ARCSTRUCT( "Tкнс28",46,4,0 ),
            new ARCSTRUCT( "Tкнс29",48,4,0 ),
            new ARCSTRUCT( "Tкнс30",50,4,0 ),
            new ARCSTRUCT( "Tкнс31",52,4,0 ),
            new ARCSTRUCT( "СП_Стат",54,4,0 ),
            new ARCSTRUCT( "НС",56,1,0 ),
            new ARCSTRUCT( "Wтс",60,7,0 ),
            new ARCSTRUCT( "Wгв",68,7,0 ),
            new ARCSTRUCT( "Mтс",76,7,0 ),
            new ARCSTRUCT( "M1",84,7,0 ),
            new ARCSTRUCT( "M2",92,7,0 ),
            new ARCSTRUCT( "M3",100,7,0 ),
            new ARCSTRUCT( "M4",108,7,0 ),
            new ARCSTRUCT( "V1",116,7,0 ),
            new ARCSTRUCT( "V2",124,7,0 ),
            new ARCSTRUCT( "V3",132,7,0 ),
            new ARCSTRUCT( "V4",140,7,0 ),
            new ARCSTRUCT( "tвз1",148,4,0 ),
            new ARCSTRUCT( "tвз2",150,4,0 ),
            new ARCSTRUCT( "tвз3",152,4,0 ),
            new ARCSTRUCT( "tвз4",154,4,0 ),
            new ARCSTRUCT( "t1",156,3,0 ),
            new ARCSTRUCT( "t2",158,3,0 ),
            new ARCSTRUCT( "t3",160,3,0 ),
            new ARCSTRUCT( "t4",162,3,0 ),
            new ARCSTRUCT( "P1",164,4,0 ),
            new ARCSTRUCT( "P2",166,4,0 ),
            new ARCSTRUCT( "P3",168,4,0 ),
            new ARCSTRUCT( "P4",170,4,0 ),
            new ARCSTRUCT( "tхв",172,4,0 ),
            new ARCSTRUCT( "tнв",174,3,0 )
            },
            //3-й контур - нет
            new ARCSTRUCT[]
            {
            },
            //4-й контур - Аномалия
            new ARCSTRUCT[]
            {
            new ARCSTRUCT("Описание",4,4,0),
            },
            //5-й контур - Текущий контур
            new ARCSTRUCT[]
            {
            new ARCSTRUCT("Описание",0,6,0),
            },
            //6-й контур - нет
            new ARCSTRUCT[]
            {
            },
        };
        private void FillStruct(ClientTask myTask)
        {
            int i;

            int arc = 0;
            FORMAT format = (FORMAT)myTask.m_Format;
            switch (format)
            {
                case FORMAT.OBSH_ARCHIV: arc = 1; break;
                case FORMAT.STAT_ARCHIV: arc = 0; break;
                case FORMAT.DOP_ARCHIV: arc = 2; break;
                // CURRENT_ARCHIV maps to layout 5, which has no entries, so the header line it
                // gets is empty.
                case FORMAT.CURRENT_ARCHIV: arc = 5; break;
                case FORMAT.ANOM_ARCHIV:
                    // These four archives share one row shape: a date column and one text column,
                    // matching the date cell from GetDateForAnswer plus the single entry of layout
                    // 3.
                    myTask.m_Answer = "\tДатаВремяНС\u000C" + "\tОписаниеНС\u000C";
                    return;
                case FORMAT.ARC_EVENT:
                    myTask.m_Answer = "\tДатаВремяС\u000C" + "\tСобытие\u000C";
                    return;
                case FORMAT.ARC_ERROR:
                    myTask.m_Answer = "\tДатаВремяО\u000C" + "\tОтказ\u000C";
                    return;
                case FORMAT.ARC_REGIM:
                    myTask.m_Answer = "\tДатаВремяР\u000C" + "\tРежим\u000C";
                    return;
                // ARC_REPGEN rows carry no date, so their header has only the action column that
                // matches the single entry of layout 4.
                case FORMAT.ARC_REPGEN:
                    myTask.m_Answer = "\tДействие\u000C";
                    return;
                default: break;
            }
            // The answer is reset before appending, so whatever m_Answer held before is replaced
            // by the header line rather than extended.
            myTask.m_Answer = "";
            for (i = 0; i < arcStructure[arc].Length; i++)
            {
                // An empty name ends the layout early; every entry in the tables above has a name,
                // so in practice the loop runs to the end of the array.
                if (arcStructure[arc][i].ParamName == "") break;
                string buffer = arcStructure[arc][i].ParamName;
                myTask.m_Answer += "\t";
                myTask.m_Answer += buffer;
                myTask.m_Answer += "\u000C";
            }
            return;
        }
        /// <summary>
        /// Checks the first byte of a non-archive reply against the function code that the matching
        /// request used, and returns TR_OK when they match. A reply shorter than two bytes yields
        /// 51, an unknown format 2, and any other first byte 52. When the first byte is the
        /// expected code with bit 0x80 set, the device has reported an error. The code in byte 1
        /// then decides the result: 0x02 gives 60 and anything else gives 50. UnpackAnswer rewrites
        /// both of these into a text answer.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Answer.GetSize() < 2)
                return 51;
            int rfash;
            // The expected code follows FillRequestRead and FillRequestWrite. A REAL read is sent
            // as 0x03 and a REAL write as 0x10, so a read reply must start with 0x03 and an error
            // reply to it with 0x83.
            switch (iFormat)
            {
                case (int)FORMAT.REAL:
                case (int)FORMAT.REAL_1:
                case (int)FORMAT.DATETIME:
                case (int)FORMAT.DISCRET_IN_STATUS:
                    if (iFlag == (int)TASK_TYPE.TT_INQUERY)
                        rfash = 0x03;
                    else
                        rfash = 0x10;
                    break;
                // FillRequestWrite builds no write request for these formats, so the expected code
                // is 0x04 whatever iFlag says.
                case (int)FORMAT.DATA64:
                case (int)FORMAT.DOUBLE:
                case (int)FORMAT.DISCRET_IN:
                case (int)FORMAT.DOUBLE_100:
                case (int)FORMAT.REAL_x10:
                case (int)FORMAT.DOUBLE_1000:
                    rfash = 0x04;
                    break;
                // A single-register write is sent with 0x06, which is how FillRequestWrite writes
                // DISCRET_OUT and REGISTER values, so the echo starts with 0x06.
                case (int)FORMAT.DISCRET_OUT:
                case (int)FORMAT.BYTE:
                case (int)FORMAT.REGISTER:
                case (int)FORMAT.WORD_256:
                    if (iFlag == (int)TASK_TYPE.TT_INQUERY)
                        rfash = 0x03;
                    else
                        rfash = 0x06;
                    break;
                case (int)FORMAT.VERSION:
                    rfash = 0x11;
                    break;
                // Archive requests start with 0x11 for the header request and with 0x41 for a
                // record request. Both are chosen by the same m_mLen/m_mStart test that
                // FillRequestRead uses.
                case (int)FORMAT.OBSH_ARCHIV:
                case (int)FORMAT.CUR_ARCHIV:
                case (int)FORMAT.STAT_ARCHIV:
                    if (m_mLen == 0 && m_mStart == 0)
                        rfash = 0x11;
                    else
                        rfash = 0x41;
                    break;
                // DOUBLE_16 is read with 0x04 but written with 0x10, while DOUBLE_16_SAVE is read
                // with 0x03. The two formats differ in these codes and in the register their
                // writes target.
                case (int)FORMAT.DOUBLE_16:
                    if (iFlag == (int)TASK_TYPE.TT_INQUERY)
                        rfash = 0x04;
                    else
                        rfash = 0x10;
                    break;
                case (int)FORMAT.DOUBLE_16_SAVE:
                    if (iFlag == (int)TASK_TYPE.TT_INQUERY)
                        rfash = 0x03;
                    else
                        rfash = 0x10;
                    break;
                default:
                    return 2;
            }
            // Example with expected code 0x03: a reply starting 03 returns TR_OK, 83 02 returns
            // 60, 83 04 returns 50, and 04 returns 52.
            if (Answer.GetAt(0) == rfash)
            {
                return (int)TASK_RESULTS.TR_OK;
            }
            else if (Answer.GetAt(0) == (rfash + 0x80))
            {
                rfash = Answer.GetAt(1);
                if (rfash == 0x02) return 60;
                return 50;
            }
            return 52;
        }
        /// <summary>
        /// Decodes the value of a non-archive reply into the ref slot that matches its type, and
        /// sets iDataType so Algoritm knows which slot to print; it returns 0 on success. Read
        /// replies carry the function code at byte 0, a byte count at byte 1 and data from byte 2,
        /// with multi-byte values big-endian. Reversing those bytes before BitConverter assumes a
        /// little-endian machine. Write replies echo the register address at bytes 1-2 and, for
        /// 0x10 writes, the register count at bytes 3-4. A short reply gives 51, an address
        /// mismatch 53, a wrong register count 22, and a wrong byte count on one-register reads 54.
        /// </summary>
        private int UnpackFormat
            (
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
             ref int iFlagReadWrite
            )
        {
            UInt32 Rdsz;
            switch ((FORMAT)myTask.m_Format)
            {
                case FORMAT.REAL:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Example: data bytes 00 00 01 2C become 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        // Bytes 1-2 of a 0x10 echo are the register address, rebuilt big-endian:
                        // 01 02 gives 0x0102, which must equal m_ReadCode.
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        // The write echo carries no value. So after the checks, the value shown is
                        // parsed back from m_Answer, where FillRequestWrite left the text of what
                        // it sent; a parse failure gives 23.
                        if (Rdsz != myTask.m_ReadCode)
                            return 53;
                        Rdsz = Answer.GetAt(3);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(4);
                        // One 32-bit value written with 0x10 covers two 16-bit registers. Any
                        // other echoed count returns 22, which UnpackAnswer shows as rejected
                        // data.
                        if (Rdsz != 2)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (myTask.m_Answer.Scanf(out dwValue) == false)
                            return 23;
                    }
                    break;
                case FORMAT.DATA64:
                    if (Answer.GetSize() < 6)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case FORMAT.REAL_1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // Example: bytes 42 C8 00 00 become the float 100.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        // Trend and SVK writes address m_WriteCode at stage 0 and m_ReadCode at
                        // stage 1; any other write addresses m_ReadCode.
                        if (myTask.iStage != 0 || !new[] { (int)SPECFUNCTION.sfSVK, (int)SPECFUNCTION.sfTrend1, (int)SPECFUNCTION.sfTrend2,
                            (int)SPECFUNCTION.sfTrend3, (int)SPECFUNCTION.sfTrend4, (int)SPECFUNCTION.sfTrend5, (int)SPECFUNCTION.sfTrend6,
                            (int)SPECFUNCTION.sfTrend7, (int)SPECFUNCTION.sfTrend8 }.Contains(myTask.m_ParPar))
                        {
                            if (Rdsz != myTask.m_ReadCode)
                                return 53;
                        }
                        else
                        {
                            if (Rdsz != myTask.m_WriteCode)
                                return 53;
                        }
                        Rdsz = Answer.GetAt(3);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(4);

                        if (Rdsz != 2)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (myTask.m_Answer.Scanf(out flValue) == false)
                            return 23;
                    }
                    break;
                case FORMAT.DOUBLE:
                    if (Answer.GetSize() < 6)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    // Decoded as a 4-byte float, exactly like the read path of REAL_1, and stored
                    // in the float slot.
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    break;
                case FORMAT.DISCRET_OUT:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4)
                            return 51;
                        // Byte 1 is the byte count of a one-register read and must be 2; the value
                        // is the low byte of that register, at index 3.
                        if (Answer.GetAt(1) != 0x02)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(3);
                    }
                    else
                    {
                        // A 0x06 echo holds the address at bytes 1-2 and the written register
                        // value at bytes 3-4. The low byte at index 4 becomes the value, so this
                        // path never reads m_Answer.
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        if (Rdsz != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Answer.GetAt(4);
                    }
                    break;
                case FORMAT.DISCRET_IN:
                    if (Answer.GetSize() < 4)
                        return 51;
                    if (Answer.GetAt(1) != 0x02)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Answer.GetAt(3);
                    break;
                case FORMAT.REGISTER:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4)
                            return 51;
                        if (Answer.GetAt(1) != 0x02)
                            return 54;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Example: register bytes 01 F4 become 500.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        if (Rdsz != myTask.m_ReadCode)
                            return 53;
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // The echoed register value at bytes 3-4 is used as the result. That is
                        // why FillRequestWrite does not store any text in m_Answer for REGISTER
                        // writes.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;
                case FORMAT.REAL_x10:
                    if (Answer.GetSize() < 4)
                        return 51;
                    if (Answer.GetAt(1) != 0x02)
                        return 54;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;
                case FORMAT.VERSION:
                    if (Answer.GetSize() < 2)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The version text runs from byte 2 up to the first zero byte and is decoded
                    // with code page 1251 before the helper normalizes it.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != '\0').ToArray());
                    strValue = Sp3DriverHelper.NormalizeGallezaVersion(strValue);
                    break;
                case FORMAT.DATETIME:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The 32-bit value is a count of seconds. The aDateTime case in Algoritm
                        // turns it into a date when the task selects that algorithm.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        if (Rdsz != myTask.m_ReadCode)
                            return 53;
                        Rdsz = Answer.GetAt(3);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(4);
                        if (Rdsz != 2)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (myTask.m_Answer.Scanf(out dwValue) == false)
                            return 23;
                    }
                    break;
                case FORMAT.DOUBLE_16:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 10)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // The value is split across two 32-bit fields: a signed integer part at
                        // bytes 2-5 and a float fraction at bytes 6-9, which is why ten bytes are
                        // required. Example: 00 00 00 05 followed by the float 0.25 gives 5.25.
                        double dbTemp = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        float flTemp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue = dbTemp + flTemp;
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        // FillRequestWrite sends DOUBLE_16 writes to m_WriteCode, so the echo is
                        // compared with that address rather than m_ReadCode. The count must be 4
                        // registers for the eight bytes sent.
                        if (Rdsz != myTask.m_WriteCode)
                            return 53;
                        Rdsz = Answer.GetAt(3);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(4);
                        if (Rdsz != 4)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (myTask.m_Answer.Scanf(out dValue) == false)
                            return 23;
                    }
                    break;
                case FORMAT.DOUBLE_16_SAVE:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 10)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        double dbTemp = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        float flTemp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue = dbTemp + flTemp;
                    }
                    else
                    {
                        if (Answer.GetSize() < 5)
                            return 51;
                        Rdsz = Answer.GetAt(1);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(2);
                        // FillRequestWrite sends DOUBLE_16_SAVE writes to m_ReadCode, so the echo
                        // is checked against it; four registers are expected as for DOUBLE_16.
                        if (Rdsz != myTask.m_ReadCode)
                            return 53;
                        Rdsz = Answer.GetAt(3);
                        Rdsz = (Rdsz << 8) | Answer.GetAt(4);
                        if (Rdsz != 4)
                            return 22;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (myTask.m_Answer.Scanf(out dValue) == false)
                            return 23;
                    }
                    break;
                case FORMAT.DISCRET_IN_STATUS:
                    // For a write reply nothing is decoded, and iDataType keeps the value the
                    // caller passed in.
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6)
                            return 51;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // After Reverse, bytes[0] is the least significant byte of the big-endian
                        // word, so m_WriteCode here is a bit number counted from the low end. For
                        // example, 10 selects bytes[1], shifts it right by 2 and yields bit 10 of
                        // the word as 0 or 1. Only values 0-31 stay inside the four bytes.
                        var bytes = Answer.Skip(2).Take(4).Reverse().ToArray();
                        dwValue = (((uint)bytes[myTask.m_WriteCode / 8]) >> myTask.m_WriteCode % 8) & 0x01U;
                    }
                    break;
                default:
                    return 2;
            }
            return 0;
        }
        /// <summary>
        /// Turns the decoded value into display text in Value, on the path where the task names a
        /// units entry. Some task algorithm codes pick a conversion that ignores iDataType and
        /// reads a fixed slot: aDateTime and aSecToHour read dwValue, and aWordToHex reads wValue.
        /// Any other code prints the slot chosen by iDataType, with floats and doubles in invariant
        /// G7 form. An unset or unknown type returns 9.
        /// </summary>
        private int Algoritm
        (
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
        ref string Value
        )
        {
            DateTime dt;
            double ldtemp;

            int alg = myTask.m_AlgorithmCode;
            switch (alg)
            {
                case (int)ALGORITM.aDateTime:
                    // The seconds count is converted by the helper and then formatted as a date
                    // string.
                    dt = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(dt);
                    break;
                case (int)ALGORITM.aSecToHour:
                    ldtemp = dwValue;
                    // Example: 5400 seconds becomes 1.5 hours and the text "1.50".
                    ldtemp = ldtemp / (double)3600;
                    Value = ldtemp.ToString("f2", CultureInfo.InvariantCulture);
                    break;
                case (int)ALGORITM.aWordToHex:
                    // X8 pads the result to eight hex digits even though the value is 16-bit:
                    // 0x1A2B gives "00001A2B".
                    Value = wValue.ToString("X8");
                    break;
                default:
                    // Each type prints its own slot, so the slot UnpackFormat filled must match
                    // the iDataType it set.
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
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Used when the task has no units entry. The m_ParPar function decides both the unit text
        /// and the scaling from the node's unit settings, and writes both Value and Unit. Pressure,
        /// heat and power use m_iUnits4; flow and volume use m_iUnits5. Pressure, flow and power
        /// read flValue, so they need a float format. Volume and heat read dValue, so they need a
        /// double format. Any other function returns 11.
        /// </summary>
        private int SpecAlgoritm
        (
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
            ref string Unit
        )
        {
            int alg = myTask.m_ParPar;
            switch (alg)
            {
                case (int)SPECFUNCTION.sfPres:
                    switch (myUzel.m_iUnits4)
                    {
                        // Setting 1 keeps the value with the unit МПа. Setting 2 multiplies by
                        // 10.197, so 0.6 becomes 6.1182. Any other setting, including 0,
                        // multiplies by 10, so 0.6 becomes 6 with the unit бар.
                        case 1:
                            Unit = "МПа";
                            break;
                        case 2:
                            Unit = "кгс/см2";
                            flValue = flValue * (float)(10.197);
                            break;
                        default:
                            Unit = "бар";
                            flValue *= 10;
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;
                case (int)SPECFUNCTION.sfFlow:
                    switch (myUzel.m_iUnits5)
                    {
                        // Setting 1 keeps the m3/h value. Every other setting, not only 2,
                        // converts to litres per minute: 1.2 × 16.666667 gives 20.
                        case 1:
                            Unit = "м3/ч";
                            break;
                        case 2:
                        default:
                            Unit = "л/мин";
                            flValue = flValue * (float)(16.666667);
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;
                case (int)SPECFUNCTION.sfVolume:
                    switch (myUzel.m_iUnits5)
                    {
                        // Setting 1 keeps cubic metres; any other setting multiplies by 1000 for
                        // litres. G14 keeps far more digits than the G7 used for float values, and
                        // the text then goes through Sp3DriverHelper.Obrezanie.
                        case 1:
                            Unit = "м3";
                            break;
                        case 2:
                        default:
                            Unit = "л";
                            dValue = dValue * 1000;
                            break;
                    }
                    Value = dValue.ToString("G14", CultureInfo.InvariantCulture);
                    Sp3DriverHelper.Obrezanie(ref Value);
                    break;
                case (int)SPECFUNCTION.sfVolumeT:
                    switch (myUzel.m_iUnits4)
                    {
                        // Example for 10 Gcal: setting 2 gives 41.868 ГДж, and any setting other
                        // than 1 or 2 gives 11.63 МВт*ч.
                        case 1:
                            Unit = "Гкал";
                            break;
                        case 2:
                            Unit = "ГДж";
                            dValue = dValue * 4.1868;
                            break;
                        default:
                            Unit = "МВт*ч";
                            dValue = dValue * 1.163;
                            break;
                    }
                    Value = dValue.ToString("G14", CultureInfo.InvariantCulture);
                    Sp3DriverHelper.Obrezanie(ref Value);
                    break;
                case (int)SPECFUNCTION.sfPower:
                    switch (myUzel.m_iUnits4)
                    {
                        // Uses the same factors as the heat case, applied to the float rate. The
                        // fallback unit text is "MU=96".
                        case 1:
                            Unit = "Гкал/ч";
                            break;
                        case 2:
                            Unit = "ГДж/ч";
                            flValue = flValue * (float)4.1868;
                            break;
                        default:
                            Unit = "MU=96";
                            flValue = flValue * (float)1.163;
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;
                default:
                    return 11;
            }
            return 0;
        }
        /// <summary>
        /// Gives the byte count expected at index 2 of the verification buffer for one archive
        /// record of the given kind; GetDateForAnswer rejects a record whose count differs.
        /// ANOM_ARCHIV, ARC_EVENT, ARC_ERROR and ARC_REGIM expect 6 bytes. DOP_ARCHIV expects 0x12
        /// (18), DOUBLE and CURRENT_ARCHIV expect 0x4E (78), and every other value, OBSH_ARCHIV
        /// included, expects 0xBA (186).
        /// </summary>
        private static int GetRecordLength(int i)
        {
            switch (i)
            {
                case (int)FORMAT.DOP_ARCHIV:
                    return 0x12;
                case (int)FORMAT.DOUBLE:
                case (int)FORMAT.CURRENT_ARCHIV:
                    return 0x4e;
                case (int)FORMAT.ANOM_ARCHIV:
                case (int)FORMAT.ARC_EVENT:
                case (int)FORMAT.ARC_ERROR:
                case (int)FORMAT.ARC_REGIM:
                    return 0x06;
                default:
                    return 0xBA;
            }
        }
        /// <summary>
        /// Builds the date cell that starts an archive row, and reports in bRes whether the
        /// record's values can be used. pByte is the verification buffer: a 0x01 prefix, the
        /// function code at index 1, the byte count at 2 and the record from 3, whose first four
        /// bytes are a big-endian seconds count. An error code (bit 0x80 at index 1) or an
        /// unexpected byte count makes bRes false. For interval archives the record time must also
        /// fall within the window computed below. A rejected record still yields a date cell, built
        /// from the task time instead.
        /// </summary>
        private string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            string buffer;
            uint dt;
            // dtime keeps the record's own time only when the error and count checks pass;
            // otherwise it is replaced below.
            DateTime dtime = DateTime.MinValue;
            if ((pByte[1] & 0x80) > 0)
                bRes = false;
            else if (i != (int)FORMAT.ARC_REPGEN && pByte[2] != GetRecordLength(i))
                bRes = false;
            else
            {
                // The four bytes are joined big-endian: 00 00 0E 10 gives 3600 seconds, which the
                // helper converts to a DateTime.
                dt = pByte[3];
                dt = (dt << 8) | pByte[4];
                dt = (dt << 8) | pByte[5];
                dt = (dt << 8) | pByte[6];
                dtime = Sp3DriverHelper.TranslateSecsToDate(dt);
                // m_TaskTime is a local copy, so the bound calculations below never change the
                // task's own taskTime.
                DateTime m_TaskTime = myTask.taskTime;
                bRes = true;
                // ANOM_ARCHIV, ARC_EVENT, ARC_ERROR, ARC_REGIM and ARC_REPGEN accept any record
                // time; only the other kinds are matched against taskTime.
                if ((i != (int)FORMAT.ANOM_ARCHIV) && (i != (int)FORMAT.ARC_EVENT) &&
                   (i != (int)FORMAT.ARC_ERROR) && (i != (int)FORMAT.ARC_REGIM) && (i != (int)FORMAT.ARC_REPGEN))
                    if (m_TaskTime != dtime)
                    {
                        bRes = false;
                        // For hourly records the match is widened to the task's whole hour plus
                        // three minutes on each side. Example: a task at 10:00:00 accepts a record
                        // at 10:45:00 (upper bound 10:59:59 + 3 min = 11:02:59) or at 09:58:00
                        // (lower bound 10:00:00 − 3 min = 09:57:00), but rejects 11:05:00. For any
                        // other function an exact mismatch stays rejected.
                        if (myTask.m_ParPar == (int)SPECFUNCTION.sfAHour)
                        {
                            TimeSpan ldTime = new TimeSpan(0, 0, 3, 0);
                            if (m_TaskTime < dtime)
                            {
                                m_TaskTime = new DateTime(Sp3DriverHelper.GetYear(m_TaskTime),
                                                          Sp3DriverHelper.GetMonth(m_TaskTime),
                                                          Sp3DriverHelper.GetDay(m_TaskTime),
                                                          Sp3DriverHelper.GetHour(m_TaskTime),
                                                          59,
                                                          59);
                                m_TaskTime += ldTime;
                                if (m_TaskTime >= dtime)
                                {
                                    bRes = true;
                                }
                            }
                            else
                            {
                                m_TaskTime = new DateTime(Sp3DriverHelper.GetYear(m_TaskTime),
                                                          Sp3DriverHelper.GetMonth(m_TaskTime),
                                                          Sp3DriverHelper.GetDay(m_TaskTime),
                                                          Sp3DriverHelper.GetHour(m_TaskTime),
                                                          0,
                                                          0);
                                m_TaskTime -= ldTime;
                                if (m_TaskTime <= dtime)
                                {
                                    bRes = true;
                                }
                            }
                        }
                        else if (myTask.m_ParPar == (int)SPECFUNCTION.sfADay)
                        {
                            TimeSpan ldTime = new TimeSpan(0, 0, 3, 0);
                            if (m_TaskTime < dtime)
                            {
                                m_TaskTime = new DateTime(Sp3DriverHelper.GetYear(m_TaskTime),
                                                          Sp3DriverHelper.GetMonth(m_TaskTime),
                                                          Sp3DriverHelper.GetDay(m_TaskTime),
                                                          23,
                                                          59,
                                                          59);
                                m_TaskTime += ldTime;
                                if (m_TaskTime >= dtime)
                                {
                                    bRes = true;
                                }
                            }
                            else
                            {
                                m_TaskTime = new DateTime(Sp3DriverHelper.GetYear(m_TaskTime),
                                                          Sp3DriverHelper.GetMonth(m_TaskTime),
                                                          Sp3DriverHelper.GetDay(m_TaskTime),
                                                          0,
                                                          0,
                                                          0);
                                m_TaskTime -= ldTime;
                                if (m_TaskTime <= dtime)
                                {
                                    bRes = true;
                                }
                            }
                        }
                        else if (myTask.m_ParPar == (int)SPECFUNCTION.sfAMonth)
                        {
                            TimeSpan ldTime = new TimeSpan(0, 0, 3, 0);
                            int i_year, i_month;
                            if (m_TaskTime < dtime)
                            {
                                i_month = Sp3DriverHelper.GetMonth(m_TaskTime);
                                i_year = Sp3DriverHelper.GetYear(m_TaskTime);
                                int days = DateTime.DaysInMonth(i_year, i_month);
                                m_TaskTime = new DateTime(i_year, i_month, days, 23, 59, 59);
                                m_TaskTime += ldTime;
                                if (m_TaskTime >= dtime)
                                {
                                    bRes = true;
                                }
                            }
                            else
                            {
                                i_month = Sp3DriverHelper.GetMonth(m_TaskTime);
                                i_year = Sp3DriverHelper.GetYear(m_TaskTime);
                                m_TaskTime = new DateTime(i_year, i_month, 1, 0, 0, 0);
                                m_TaskTime -= ldTime;

                                if (m_TaskTime <= dtime)
                                {
                                    bRes = true;
                                }
                            }
                        }
                    }
            }
            // A rejected record's cell shows the task date instead. Hourly tasks move the time to
            // the end of the hour (minute and second 59); daily tasks move it to 23:59:59; other
            // tasks keep the task's own time.
            if (bRes == false)
            {
                var hour = Sp3DriverHelper.GetHour(myTask.taskTime);
                var min = Sp3DriverHelper.GetMinute(myTask.taskTime);
                var sec = Sp3DriverHelper.GetSecond(myTask.taskTime);
                switch (myTask.m_ParPar)
                {
                    case (int)SPECFUNCTION.sfAHour:
                        min = 59;
                        sec = 59;
                        break;
                    case (int)SPECFUNCTION.sfADay:
                        hour = 23;
                        min = 59;
                        sec = 59;
                        break;
                }
                dtime = new DateTime
                    (
                        Sp3DriverHelper.GetYear(myTask.taskTime),
                        Sp3DriverHelper.GetMonth(myTask.taskTime),
                        Sp3DriverHelper.GetDay(myTask.taskTime),
                        hour,
                        min,
                        sec
                    );
            }
            // Interval archive rows get the date with the extra formatting arguments followed by a
            // DopUkazatel cell, matching their header. Other rows get the date alone; in the
            // ANOM_ARCHIV, ARC_EVENT, ARC_ERROR and ARC_REGIM path, UnpackAnswer has already
            // written the DopUkazatel cell before the date.
            switch (i)
            {
                case 0:
                case (int)FORMAT.OBSH_ARCHIV:
                case (int)FORMAT.DOP_ARCHIV:
                case (int)FORMAT.CURRENT_ARCHIV:
                    buffer = Sp3DriverHelper.FormatDateTime(dtime, true, 1) + "\tDopUkazatel\u000C";
                    break;
                default:
                    buffer = Sp3DriverHelper.FormatDateTime(dtime, true);
                    break;
            }
            return buffer;
        }
        /// <summary>
        /// Formats one parameter of a record as a tab, text, form-feed cell, reading it at 3 plus
        /// the entry's ParamOffset in pByte. The 3 skips the prefix, the function code and the byte
        /// count. Multi-byte values arrive big-endian and are reversed by hand in the scratch array
        /// pval before BitConverter reads them. On the STAT_ARCHIV path the span's Offset has
        /// already been moved to the block being read, so the same offsets serve each block.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            string buffer;
            byte[] pval = new byte[100];
            int i;
            switch (arcStructure[Index][k].ParamType)
            {
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_FLOAT:

                    // Example: bytes 41 20 00 00 become the float 10, printed as "10".
                    for (i = 0; i < 4; i++)
                        pval[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    byte ldTemp = pval[3];
                    pval[3] = pval[0];
                    pval[0] = ldTemp;
                    ldTemp = pval[2];
                    pval[2] = pval[1];
                    pval[1] = ldTemp;
                    float ldFTemp = BitConverter.ToSingle(pval, 0);
                    buffer = "\t" + ldFTemp.ToString("G7", CultureInfo.InvariantCulture) + "\u000C";
                    break;
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_BYTE:
                    ldTemp = pByte[3 + arcStructure[Index][k].ParamOffset];
                    buffer = "\t" + ldTemp.ToString() + "\u000C";
                    break;
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_DWORD:
                    for (i = 0; i < 4; i++)
                        pval[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    ldTemp = pval[3];
                    pval[3] = pval[0];
                    pval[0] = ldTemp;
                    ldTemp = pval[2];
                    pval[2] = pval[1];
                    pval[1] = ldTemp;
                    uint dwTemp = BitConverter.ToUInt32(pval, 0);
                    buffer = "\t" + dwTemp.ToString() + "\u000C";
                    break;
                // WORD is read as signed, so FF FE prints -2; unlisted types fall to the default
                // case, which reads the same two bytes unsigned and prints 65534.
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_WORD:
                    for (i = 0; i < 2; i++)
                        pval[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    ldTemp = pval[1];
                    pval[1] = pval[0];
                    pval[0] = ldTemp;
                    short shTemp = BitConverter.ToInt16(pval, 0);
                    buffer = "\t" + shTemp.ToString() + "\u000C";
                    break;
                // Entries of this type produce an empty cell and read nothing from the record.
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_SEC:
                    buffer = "\t" + "\u000C";
                    break;
                // The string starts at the first record byte regardless of ParamOffset, ends at
                // the first zero byte, and is decoded with code page 1251.
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_STRING:
                    buffer = "\t" + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != '\0').ToArray()) + "\u000C";
                    break;
                // The eight bytes are an Int32 integer part followed by a float fraction, and each
                // half is reversed separately. 00 00 00 0C with the float 0.5 prints "12.5000000",
                // because f7 forces seven decimals.
                case (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_DOUBLE:
                    for (i = 0; i < 8; i++)
                        pval[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    ldTemp = pval[3];
                    pval[3] = pval[0];
                    pval[0] = ldTemp;
                    ldTemp = pval[2];
                    pval[2] = pval[1];
                    pval[1] = ldTemp;
                    int ldtemp = BitConverter.ToInt32(pval, 0);
                    ldTemp = pval[7];
                    pval[7] = pval[4];
                    pval[4] = ldTemp;
                    ldTemp = pval[6];
                    pval[6] = pval[5];
                    pval[5] = ldTemp;
                    ldFTemp = BitConverter.ToSingle(pval, 4);
                    double dbTemp = ldtemp + ldFTemp;
                    buffer = "\t" + dbTemp.ToString("f7", CultureInfo.InvariantCulture) + "\u000C";
                    break;
                default:
                    for (i = 0; i < 2; i++)
                        pval[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    ldTemp = pval[1];
                    pval[1] = pval[0];
                    pval[0] = ldTemp;
                    ushort wTemp = BitConverter.ToUInt16(pval, 0);
                    buffer = "\t" + wTemp.ToString() + "\u000C";
                    break;
            }
            return buffer;
        }
        /// <summary>
        /// Entry point for a reply: it writes the text result into m_Answer and returns 0 or an
        /// error code. bClear is set true only together with a stage advance, meaning another
        /// request round follows, and false when the answer is final. Archive formats are handled
        /// by their own blocks and do not reach CheckAnswer. Other formats go through CheckAnswer,
        /// UnpackFormat and then Algoritm or SpecAlgoritm. SVK and trend tasks take two rounds.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            UInt32 dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            UInt16 wValue = 0;
            Int16 shValue = 0;
            string strValue = "";
            double dValue = 0;
            int i = 0; 
            int ret = 0;
            string Value = "";
            string Units2 = "";
            double ldbl;
            float flTemp2;

            bool bRes = false;
            string strTemp;

            // pAddStruct outlives a single call, so the STAT_ARCHIV buffer built below can collect
            // the replies of several stages.
            DOPSTRUCT pAddStruct = myTask.pAddStruct;
            char obmenType = (char)myTask.ver4;

            // With exchange type 'X' the reply is not decoded; m_Answer is only prefixed with a
            // colon. STAT_ARCHIV is excluded here because it handles 'X' itself, during its header
            // step and after collecting its stages.
            if (myTask.m_Format != (int)FORMAT.STAT_ARCHIV &&
               obmenType == 'X')
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return 0;
            }
            FORMAT format = (FORMAT)myTask.m_Format;
            if (myTask.m_Format != (int)FORMAT.STAT_ARCHIV &&
               myTask.m_Format != (int)FORMAT.OBSH_ARCHIV &&
               myTask.m_Format != (int)FORMAT.DOP_ARCHIV &&
               myTask.m_Format != (int)FORMAT.ANOM_ARCHIV &&
               myTask.m_Format != (int)FORMAT.ARC_EVENT &&
               myTask.m_Format != (int)FORMAT.ARC_ERROR &&
               myTask.m_Format != (int)FORMAT.ARC_REGIM &&
               myTask.m_Format != (int)FORMAT.ARC_REPGEN &&
               myTask.m_Format != (int)FORMAT.CURRENT_ARCHIV)
            {
                ret = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
                // 50 and 60 both come from an error reply. For the OBSH_ARCHIV and CUR_ARCHIV
                // formats, 60 (device error code 0x02) becomes a dated "no data" row and returns
                // 0. Every other case becomes a text answer, with code 101 for reads and 100 for
                // writes.
                if (ret == 50 || ret == 60)
                {
                    if (ret == 60)
                    {
                        if (format == FORMAT.OBSH_ARCHIV || format == FORMAT.CUR_ARCHIV)
                        {
                            // The date uses the same formatting arguments as interval archive
                            // rows, so the no-data row has the same shape as a data row.
                            strValue = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);
                            strValue += "\tDopUkazatel\u000C";
                            strValue += "\tНет данных\u000C";
                            myTask.m_Answer = strValue;
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    if (iFlagReadWrite == (int)RW_STATUS.RW_READ)
                    {
                        myTask.m_Answer = "\tФункция не поддерживается\u000C";
                        myTask.bClear = false;
                        return 101;
                    }
                    myTask.m_Answer = "\tДанные отвергнуты\u000C";
                    myTask.bClear = false;
                    return 100;
                }
                // Any other non-zero code, such as 51 for a short reply or 52 for an unexpected
                // function code, is returned with m_Answer left as it was.
                if (ret != 0) return ret;
            }
            if (myTask.m_Format == (int)FORMAT.OBSH_ARCHIV ||
               myTask.m_Format == (int)FORMAT.DOP_ARCHIV ||
               myTask.m_Format == (int)FORMAT.CURRENT_ARCHIV)
            {
                // m_mLen and m_mStart both zero mark the header request, which FillRequestRead
                // sends as a bare 0x11. Its reply carries an identification string from byte 2,
                // and FillStruct then replaces m_Answer with the column header line.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    strTemp = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != '\0').ToArray());
                    
                    Sp3DriverHelper.FillVersionGalleza(myTask, strTemp);
                    FillStruct(myTask);
                }
                else
                {
                    // The reply is copied one byte to the right, behind a 0x01 prefix, so its
                    // indexes match what GetDateForAnswer and GetValueFromAnswer expect: function
                    // code at 1, byte count at 2, record from 3.
                    int dwsize = Answer.GetSize();
                    pAddStruct.pVerificationBuffer = new byte[dwsize + 10];
                    var pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pVerificationBuffer[0] = 0x01;
                    for (i = 0; i < dwsize; i++)
                    {
                        pVerificationBuffer[i + 1] = Answer.GetAt(i);
                    }
                    // The bRes returned here decides whether the columns below hold values or
                    // empty cells.
                    strTemp = GetDateForAnswer(pVerificationBuffer, myTask, myTask.m_Format, ref bRes);
                    Value = strTemp;
                    // ret is reused as the arcStructure layout index, following the same mapping
                    // as FillStruct.
                    if (format == FORMAT.OBSH_ARCHIV)
                    {
                        ret = 1;
                    }
                    else if (format == FORMAT.DOP_ARCHIV)
                    {
                        ret = 2;
                    }
                    else
                    {
                        ret = 5;
                    }
                    for (i = 0; i < arcStructure[ret].Length; i++)
                    {
                        if (arcStructure[ret][i].ParamName == "") break;

                        // A rejected record still gets one empty cell per column, so the row stays
                        // as wide as the header.
                        if (bRes == false)
                        {
                            strTemp = "\t\u000C";
                        }
                        else
                        {
                            strTemp = GetValueFromAnswer(pVerificationBuffer, ret, i);
                        }
                        Value += strTemp;
                    }
                    myTask.m_Answer += Value;
                }
                // bClear false ends the task after one round for these archives.
                myTask.bClear = false;
                return 0;
            }
            if (myTask.m_Format == (int)FORMAT.ANOM_ARCHIV ||
               myTask.m_Format == (int)FORMAT.ARC_EVENT ||
               myTask.m_Format == (int)FORMAT.ARC_ERROR ||
               myTask.m_Format == (int)FORMAT.ARC_REGIM)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    strTemp = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != '\0').ToArray());

                    Sp3DriverHelper.FillVersionGalleza(myTask, strTemp);
                    FillStruct(myTask);
                }
                else
                {
                    int dwsize = Answer.GetSize();
                    pAddStruct.pVerificationBuffer = new byte[dwsize + 10];
                    var pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pVerificationBuffer[0] = 0x01;
                    for (i = 0; i < dwsize; i++)
                    {
                        pVerificationBuffer[i + 1] = Answer.GetAt(i);
                    }
                    // These rows begin with the requested record number m_mStart and a DopUkazatel
                    // cell, followed by the date cell and then the columns of layout 3.
                    strTemp = "\t" + myTask.m_mStart.ToString() + "\u000C";
                    strTemp += "\tDopUkazatel\u000C";
                    Value = GetDateForAnswer(pVerificationBuffer, myTask, myTask.m_Format, ref bRes);
                    strTemp += Value;
                    ret = 3;
                    for (i = 0; i < arcStructure[ret].Length; i++)
                    {
                        if (arcStructure[ret][i].ParamName == "") break;

                        if (bRes == false)
                        {
                            Value = "\t\u000C";
                        }
                        else
                        {
                            Value = GetValueFromAnswer(pVerificationBuffer, ret, i);
                        }
                        strTemp += Value;
                    }
                    myTask.m_Answer += strTemp;
                }
                myTask.bClear = false;
                return 0;
            }
            if (myTask.m_Format == (int)FORMAT.ARC_REPGEN)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    strTemp = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != '\0').ToArray());

                    Sp3DriverHelper.FillVersionGalleza(myTask, strTemp);
                    FillStruct(myTask);
                }
                else
                {
                    int dwsize = Answer.GetSize();
                    pAddStruct.pVerificationBuffer = new byte[dwsize + 10];
                    var pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                    myTask.m_Answer = "";
                    pVerificationBuffer[0] = 0x01;
                    for (i = 0; i < dwsize; i++)
                    {
                        pVerificationBuffer[i + 1] = Answer.GetAt(i);
                    }
                    strTemp = "\t" + myTask.m_mStart.ToString() + "\u000C";
                    strTemp += "\tDopUkazatel\u000C";
                    // ARC_REPGEN rows have no date cell. The values of layout 4 are read straight
                    // from the record with no count or time check, because bRes is not consulted
                    // here.
                    ret = 4;
                    for (i = 0; i < arcStructure[ret].Length; i++)
                    {
                        if (arcStructure[ret][i].ParamName == "") break;

                        Value = GetValueFromAnswer(pVerificationBuffer, ret, i);
                        strTemp += Value;
                    }
                    myTask.m_Answer += strTemp;
                }
                myTask.bClear = false;
                return 0;
            }
            if (myTask.m_Format == (int)FORMAT.STAT_ARCHIV)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    // Only the header step of STAT_ARCHIV passes 'X' answers through unchanged;
                    // the record steps use 'X' while collecting the blocks and when dumping the
                    // buffer.
                    if (obmenType == 'X')
                    {
                        myTask.m_Answer = ":" + myTask.m_Answer;
                        myTask.bClear = false;
                        return 0;
                    }
                    strTemp = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != '\0').ToArray());

                    Sp3DriverHelper.FillVersionGalleza(myTask, strTemp);
                    FillStruct(myTask);
                }
                else
                {
                    // STAT_ARCHIV needs three replies, one per request stage. Each reply goes into
                    // its own 0xBF-byte block of the shared buffer, so that stage 2 can format all
                    // three at once. FillRequestRead moves the register address by three per stage
                    // to fetch them.
                    int addRDSZ = 0;
                    // Only the hourly, daily and monthly functions set a block size. For other
                    // functions addRDSZ stays 0, and every stage writes at the start of the
                    // buffer.
                    switch (myTask.m_ParPar)
                    {
                        case (int)SPECFUNCTION.sfAHour:
                        case (int)SPECFUNCTION.sfADay:
                        case (int)SPECFUNCTION.sfAMonth:
                            addRDSZ = 0xBF;
                            ret = 0;
                            break;
                    }
                    int dwsize = Answer.GetSize();
                    // The 1024-byte buffer is created once and reused, so earlier stages' data
                    // survives until stage 2 reads it; three blocks take 573 bytes.
                    if (pAddStruct.pVerificationBuffer == null)
                        pAddStruct.pVerificationBuffer = new byte[1024];
                    var pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                    // Stages 1 and 2 shift the span by one and two blocks. A stage beyond 2 ends
                    // the task without touching m_Answer.
                    switch (myTask.iStage)
                    {
                        case 0:
                            pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                            break;
                        case 1:
                            pVerificationBuffer.Offset += addRDSZ;
                            break;
                        case 2:
                            pVerificationBuffer.Offset += (2 * addRDSZ);
                            break;
                        default:
                            myTask.bClear = false;
                            return 0;
                    }

                    // A reply longer than a block is cut to the block size so it does not
                    // overwrite the next stage's block.
                    if (dwsize > addRDSZ) dwsize = addRDSZ;
                    // In 'X' mode the block's first byte holds EqPhAdr instead of 0x01, and that
                    // byte appears in the hex dump below.
                    if (obmenType == 'X')
                    {
                        pVerificationBuffer[0] = (byte)myTask.EqPhAdr;
                    }
                    else
                    {
                        pVerificationBuffer[0] = 0x01;
                    }
                    for (i = 0; i < dwsize; i++)
                    {
                        pVerificationBuffer[i + 1] = Answer.GetAt(i);
                    }
                    pVerificationBuffer[addRDSZ - 2] = 0x00;
                    pVerificationBuffer[addRDSZ - 1] = 0x00;
                    // Stages 0 and 1 only store their reply and ask for another round, in the else
                    // branch; stage 2 produces the answer from all three blocks.
                    if ((myTask.iStage != 0) && (myTask.iStage != 1))
                    {
                        if (obmenType == 'X')
                        {
                            // 'X' mode outputs the three raw blocks, 573 = 3 × 0xBF bytes, as
                            // uppercase hex after a colon, without decoding them.
                            myTask.m_Answer = ":";
                            pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                            for (i = 0; i < 573; i++)
                            {
                                myTask.m_Answer += pVerificationBuffer[i].ToString("X2");
                            }
                            myTask.bClear = false;
                            return 0;
                        }
                        myTask.m_Answer = "";
                        // pSuccess stays "no data" only while no value has been read. Any accepted
                        // block clears it, so the text is appended only when every block was
                        // rejected.
                        string pSuccess = "\tНет данных\u000C";
                        pVerificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                        int ki = 0;
                        // Each pass formats one block: its date cell, then the layout-0 parameters
                        // from where the previous pass stopped (ki carries over) up to the next
                        // ARC_TYPE_SEC entry, which is skipped. The span then moves one block on,
                        // so the same ParamOffset values address each block's own record.
                        for (i = 0; i < 3; i++)
                        {
                            // The block index 0, 1 or 2 is passed where the other paths pass a
                            // format, so the count and time checks in GetDateForAnswer are driven
                            // by that index.
                            strTemp = GetDateForAnswer(pVerificationBuffer, myTask, i, ref bRes);
                            Value = strTemp;
                            for (; ki < arcStructure[ret].Length; ki++)
                            {
                                if (arcStructure[ret][ki].ParamName == "") break;
                                if (arcStructure[ret][ki].ParamType == (int)ARCSTRUCT.PARAMTYPE.ARC_TYPE_SEC)
                                {
                                    ki++;
                                    break;
                                }

                                if (bRes == false)
                                {
                                    strTemp = "\t\u000C";
                                }
                                else
                                {
                                    strTemp = GetValueFromAnswer(pVerificationBuffer, ret, ki);
                                    pSuccess = "";
                                }
                                Value += strTemp;
                            }
                            pVerificationBuffer.Offset += addRDSZ;
                            myTask.m_Answer += Value;
                        }
                        myTask.m_Answer += pSuccess;
                    }
                    else
                    {
                        // Tells the caller to send the next stage's request; FillRequestRead uses
                        // the new iStage to pick the register.
                        myTask.bClear = true;
                        myTask.iStage++;
                        return 0;
                    }
                }
                myTask.bClear = false;
                return 0;
            }

            // Every format that reaches this point is a plain value rather than an archive.
            ret = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // 22 means the write echo reported an unexpected register count. It is shown as
            // rejected data, the same way as a device error on a write.
            if (ret == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты\u000C";
                myTask.bClear = false;
                return 100;
            }
            else if (ret != 0)
            {
                return ret;
            }
            if (myTask.m_UnitsID != (int)SPECFUNCTION.sfNoUnits)
            {
                // Linear search of the units list. If no entry has the task's m_UnitsID, the loop
                // ends with i equal to the count and the task fails with 6.
                for (i = 0; i < Units.GetSize(); i++)
                {
                    if (myTask.m_UnitsID == Units.GetAt(i).m_UnitsID)
                    {
                        Units2 = Units.GetAt(i).m_sUnitsSI;
                        break;
                    }
                }
                if (i == Units.GetSize()) return 6;
                // Algoritm fills only Value; the unit text comes from the matched entry's
                // m_sUnitsSI.
                ret = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
                if (ret != 0) return ret;
            }
            else
            {
                // With no units entry, SpecAlgoritm chooses both the scaling and the unit text.
                ret = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Units2);
                if (ret != 0) return ret;
            }
            // SVK and trend values take two rounds. On a read, stage 0 keeps the first value's
            // text in m_Answer and asks for a second round; stage 1 adds dValue from the second
            // reply, so "1234" and 0.56 give 1234.56. On a write, stage 0 only advances, after
            // FillRequestWrite has sent zero to m_WriteCode, and stage 1 reports the written
            // value.
            switch (myTask.m_ParPar)
            {
                case (int)SPECFUNCTION.sfSVK:
                case (int)SPECFUNCTION.sfTrend1:
                case (int)SPECFUNCTION.sfTrend2:
                case (int)SPECFUNCTION.sfTrend3:
                case (int)SPECFUNCTION.sfTrend4:
                case (int)SPECFUNCTION.sfTrend5:
                case (int)SPECFUNCTION.sfTrend6:
                case (int)SPECFUNCTION.sfTrend7:
                case (int)SPECFUNCTION.sfTrend8:
                    if (iFlagReadWrite == (int)RW_STATUS.RW_READ)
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
                            // The stage-0 text is parsed back from m_Answer as a float; if it does
                            // not parse, the task fails with 23.
                            if (myTask.m_Answer.Scanf(out flTemp2) == false)
                                return 23;
                            ldbl = flTemp2 + dValue;
                            myTask.m_Answer = "\t" + ldbl.ToString("G7", CultureInfo.InvariantCulture) + "\t" + Units2 + "\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    else
                    {
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;
                        }
                        else
                        {
                            myTask.m_Answer = "\t" + Value + "\t" + Units2 + "\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                default:
                    // Normal result: one value cell followed by one unit cell.
                    myTask.m_Answer = "\t" + Value + "\t" + Units2 + "\u000C";
                    myTask.bClear = false;
                    return 0;
            }
        }

        /// <summary>
        /// Appends a write request for NewValue to Request. For most formats it also stores the
        /// text of the value sent in m_Answer, which UnpackFormat parses back when the echo
        /// arrives. Each multi-byte field is sent big-endian. A value that cannot be parsed returns
        /// 13, and a format with no write form returns 38.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // A decimal comma is accepted by turning it into a point before any parsing.
            NewValue = NewValue.Replace(",", ".");

            try
            {
                // For pressure, flow and power, the user's value is given in the task's
                // MeasureUnit. It is first converted to MPa, m3/h or Gcal/h, the units whose
                // device values SpecAlgoritm scales when reading. Any failure, including a missing
                // MeasureUnit, is caught and returned as 13.
                switch (myTask.m_ParPar)
                {
                    case (int)SPECFUNCTION.sfPres:
                        float val;
                        
                        if (!Sp3DriverHelper.Scanf(NewValue, out val) || parameters.EquipTask.MeasureUnit == null)
                            throw new FormatException();
                        NewValue = Sp3DriverHelper.Format((float)ObvaTo.Data.MeasureUnitHelper.Convert(
                            val,
                            parameters.EquipTask.MeasureUnit.Type,
                            MeasureUnitTypeEnum.MegaPascal));
                        break;
                    case (int)SPECFUNCTION.sfFlow:
                        if (!Sp3DriverHelper.Scanf(NewValue, out val) || parameters.EquipTask.MeasureUnit == null)
                            throw new FormatException();

                        NewValue = Sp3DriverHelper.Format((float)ObvaTo.Data.MeasureUnitHelper.Convert(
                            val,
                            parameters.EquipTask.MeasureUnit.Type,
                            MeasureUnitTypeEnum.MeterCubicHour));

                        break;
                    case (int)SPECFUNCTION.sfPower:
                        if (!Sp3DriverHelper.Scanf(NewValue, out val) || parameters.EquipTask.MeasureUnit == null)
                            throw new FormatException();

                        NewValue = Sp3DriverHelper.Format((float)ObvaTo.Data.MeasureUnitHelper.Convert(
                            val,
                            parameters.EquipTask.MeasureUnit.Type,
                            MeasureUnitTypeEnum.GigaCaloriePerHour));

                        break;

                }
            }
            catch
            {
                return 13;
            }

            switch ((FORMAT)myTask.m_Format)
            {
                // A 0x10 request writes two registers: address, count 0x0002, byte count 4, then
                // the value. Example: m_ReadCode 0x0102 and value 300 give 10 01 02 00 02 04 00 00
                // 01 2C.
                case FORMAT.REAL:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    uint l1;
                    if (Sp3DriverHelper.Scanf(NewValue, out l1) == false)
                        return 13;
                    Request.Add((byte)(l1 >> 24));
                    Request.Add((byte)(l1 >> 16));
                    Request.Add((byte)(l1 >> 8));
                    Request.Add((byte)(l1));
                    // The decimal text of the sent value is what UnpackFormat parses once the echo
                    // passes its checks.
                    myTask.m_Answer = l1.ToString();
                    break;
                case FORMAT.REAL_1:
                    switch (myTask.m_ParPar)
                    {
                        case (int)SPECFUNCTION.sfSVK:
                        case (int)SPECFUNCTION.sfTrend1:
                        case (int)SPECFUNCTION.sfTrend2:
                        case (int)SPECFUNCTION.sfTrend3:
                        case (int)SPECFUNCTION.sfTrend4:
                        case (int)SPECFUNCTION.sfTrend5:
                        case (int)SPECFUNCTION.sfTrend6:
                        case (int)SPECFUNCTION.sfTrend7:
                        case (int)SPECFUNCTION.sfTrend8:
                            // From stage 1 on, the new float goes to m_ReadCode. GetBytes returns
                            // machine order, and Reverse turns it into big-endian on a
                            // little-endian machine.
                            if (myTask.iStage != 0)
                            {
                                Request.Add(0x10);
                                Request.Add((byte)(myTask.m_ReadCode >> 8));
                                Request.Add((byte)(myTask.m_ReadCode));
                                Request.Add(0);
                                Request.Add(2);
                                Request.Add(4);
                                if (Sp3DriverHelper.Scanf(NewValue, out float fl1) == false)
                                    return 13;
                                Request.AddRange(BitConverter.GetBytes(fl1).Reverse().ToArray());
                                myTask.m_Answer = Sp3DriverHelper.Format(fl1);
                                break;
                            }
                            else
                            {
                                // Stage 0 first writes four zero bytes to m_WriteCode.
                                // UnpackFormat checks that echo against m_WriteCode, and
                                // UnpackAnswer then starts stage 1.
                                Request.Add(0x10);
                                Request.Add((byte)(myTask.m_WriteCode >> 8));
                                Request.Add((byte)(myTask.m_WriteCode));
                                Request.Add(0);
                                Request.Add(2);
                                Request.Add(4);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                Request.Add(0);
                                myTask.m_Answer = Sp3DriverHelper.Format(0.0f);
                                break;
                            }
                        default:
                            Request.Add(0x10);
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);
                            Request.Add(2);
                            Request.Add(4);
                            if (Sp3DriverHelper.Scanf(NewValue, out float fl2) == false)
                                return 13;
                            Request.AddRange(BitConverter.GetBytes(fl2).Reverse().ToArray());
                            myTask.m_Answer = Sp3DriverHelper.Format(fl2);
                            break;
                    }
                    break;
                case FORMAT.DISCRET_OUT:
                    // 0x06 writes one register, and only the low byte of the parsed value is sent,
                    // so 300 goes out as 0x2C (44). m_Answer is not set here because UnpackFormat
                    // takes the value from the echo.
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (Sp3DriverHelper.Scanf(NewValue, out uint dwVal) == false)
                        return 13;
                    byte dblVal = (byte)dwVal;
                    Request.Add(0);
                    Request.Add(dblVal);
                    break;
                case FORMAT.REGISTER:
                    Request.Add(0x06);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    if (Sp3DriverHelper.Scanf(NewValue, out uint dwRegVal) == false)
                        return 13;
                    // The value is cut to 16 bits before being sent high byte first, so 70000
                    // becomes 4464.
                    ushort wval = (ushort)dwRegVal;
                    Request.Add((byte)(wval >> 8));
                    Request.Add((byte)(wval));
                    break;
                case FORMAT.DATETIME:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);
                    if (Sp3DriverHelper.Scanf(NewValue, out DateTime stime) == false)
                        return 13;
                    // The date is sent as a 32-bit seconds count, the same form UnpackFormat reads
                    // for DATETIME.
                    uint l2 = Sp3DriverHelper.DateToSecs(stime);
                    Request.Add((byte)(l2 >> 24));
                    Request.Add((byte)(l2 >> 16));
                    Request.Add((byte)(l2 >> 8));
                    Request.Add((byte)(l2));
                    myTask.m_Answer = Sp3DriverHelper.Format(l2);

                    break;
                case FORMAT.DOUBLE_16:
                    // A zero write address is refused with 38 before anything is appended.
                    if (myTask.m_WriteCode == 0)
                        return 38;
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_WriteCode >> 8));
                    Request.Add((byte)(myTask.m_WriteCode));
                    Request.Add(0);
                    Request.Add(4);
                    Request.Add(8);
                    if (Sp3DriverHelper.Scanf(NewValue, out float fl3) == false)
                        return 13;
                    // The value is split into a whole-number UInt32 and the float remainder, sent
                    // as four registers: 12.75 becomes 00 00 00 0C followed by the float 0.75. The
                    // input is parsed as a float, so only about seven significant digits survive.
                    l1 = (uint)fl3;
                    fl3 -= (float)l1;
                    Request.AddRange(BitConverter.GetBytes(l1).Reverse().ToArray());
                    Request.AddRange(BitConverter.GetBytes(fl3).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(fl3 + l1);
                    break;
                // Uses the same encoding as DOUBLE_16, but addressed to m_ReadCode and without the
                // zero-address check.
                case FORMAT.DOUBLE_16_SAVE:
                    Request.Add(0x10);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    Request.Add(8);
                    if (Sp3DriverHelper.Scanf(NewValue, out float fld) == false) return 13;
                    l1 = (uint)fld;
                    fld -= (float)l1;
                    Request.AddRange(BitConverter.GetBytes(l1).Reverse().ToArray());
                    Request.AddRange(BitConverter.GetBytes(fld).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(fld + (float)l1);
                    break;
                default:
                    return 38;
            }
            return 0;
        }
        /// <summary>
        /// Appends the read request for the task's format. Register reads send the function code,
        /// the big-endian address m_ReadCode and a big-endian register count. The count sets the
        /// reply size that UnpackFormat checks; for example, two registers give a 6-byte reply.
        /// Archive formats send 0x11 for the header request, or 0x41 with a time or record number
        /// for a record. Unlisted formats return 2.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int i;
            switch ((FORMAT)myTask.m_Format)
            {
                case FORMAT.REAL:
                case FORMAT.REAL_1:
                case FORMAT.DISCRET_IN_STATUS:
                    // sfRMVK asks for four registers instead of two.
                    if(myTask.m_ParPar == (int)SPECFUNCTION.sfRMVK)
                    {
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(4);
                    }
                    else
                    {
                        Request.Add(0x03);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(2);
                    }
                    break;
                case FORMAT.DATA64:
                case FORMAT.DOUBLE:
                    // 0x04 reads two registers for DATA64 and DOUBLE, giving the 6-byte reply
                    // their decoding needs.
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case FORMAT.DISCRET_OUT:
                case FORMAT.REGISTER:
                    // One-register reads give a 4-byte reply: code, count 2 and the register's two
                    // bytes, as UnpackFormat expects.
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                case FORMAT.DISCRET_IN:
                case FORMAT.REAL_x10:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(1);
                    break;
                case FORMAT.VERSION:
                    // The identification request is the bare code 0x11, with no address.
                    Request.Add(0x11);
                    break;
                case FORMAT.DATETIME:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(2);
                    break;
                case FORMAT.OBSH_ARCHIV:
                case FORMAT.DOP_ARCHIV:
                case FORMAT.CURRENT_ARCHIV:
                    // UNDEF_TASK in m_mLen marks an unset archive range, and the request is
                    // refused with 39.
                    if (myTask.m_mLen == SPEC_CONST.UNDEF_TASK)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // Record request: 0x41, the archive address, 0x0001, 0x01, then the task
                        // time as second, minute, hour, day, month and two-digit year. Years
                        // 1970-1999 are sent minus 1900 and later years minus 2000, so 1995 gives
                        // 95 and 2030 gives 30. Earlier years return 40 after part of the frame
                        // has already been appended.
                        Request.Add(0x41);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1);
                        Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        i = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if (i >= 1970 && i <= 1999)
                        {
                            Request.Add((byte)(i - 1900));
                        }
                        if (i > 1999)
                        {
                            Request.Add((byte)(i - 2000));
                        }
                        if (i < 1970)
                        {
                            return 40;
                        }
                    }
                    break;
                case FORMAT.ANOM_ARCHIV:
                case FORMAT.ARC_EVENT:
                case FORMAT.ARC_ERROR:
                case FORMAT.ARC_REGIM:
                case FORMAT.ARC_REPGEN:
                    if (myTask.m_mLen == SPEC_CONST.UNDEF_TASK)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // These records are fetched by number. After 0x41, the address and 0x0001
                        // come 0x00 and m_mStart as a big-endian 16-bit value, so record 300 is
                        // sent as 01 2C.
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
                // Four registers give the ten-byte reply that UnpackFormat needs for the integer
                // and fraction fields.
                case FORMAT.DOUBLE_16:
                    Request.Add(0x04);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;
                case FORMAT.DOUBLE_16_SAVE:
                    Request.Add(0x03);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);
                    Request.Add(4);
                    break;
                case FORMAT.STAT_ARCHIV:
                    if (myTask.m_mLen == SPEC_CONST.UNDEF_TASK)
                        return 39;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                    {
                        Request.Add(0x11);
                    }
                    else
                    {
                        // STAT_ARCHIV addresses a register whose high byte is always 0. The low
                        // byte is m_ReadCode plus 3 per stage, so with m_ReadCode 0x20, stages 0,
                        // 1 and 2 read 0x20, 0x23 and 0x26, and stage 4 uses an offset of 18. The
                        // byte cast wraps sums above 255.
                        Request.Add(0x41);
                        Request.Add(0);
                        if(myTask.iStage == 4)
                        {
                            Request.Add((byte)(myTask.m_ReadCode + 18));
                        }
                        else
                        {
                            Request.Add((byte)(myTask.m_ReadCode + 3 * myTask.iStage));
                        }
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(1);
                        Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        i = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if (i >= 1970 && i <= 1999)
                        {
                            Request.Add((byte)(i - 1900));
                        }
                        if (i > 1999)
                        {
                            Request.Add((byte)(i - 2000));
                        }
                        if (i < 1970)
                        {
                            return 40;
                        }
                    }
                    break;
                default:
                    return 2;
            }
            return 0;
        }

    }
}
