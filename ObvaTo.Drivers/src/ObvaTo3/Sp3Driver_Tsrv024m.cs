/*
 * Builds SP3 request frames for one metering device from a ClientTask and turns the device's
 * replies into tab and form-feed delimited text in myTask.m_Answer. FillRequestRead and
 * FillRequestWrite put a control word first, then a big-endian variable code and count, or for
 * archives a date or record number. UnpackAnswer takes one of two paths. Archive and journal
 * replies are decoded against the arcStructure layout tables through GetDateForAnswer and
 * GetValueFromAnswer. Single variables go through CheckAnswer and UnpackFormat, then Algoritm or
 * SpecAlgoritm. Multi-reply reads keep their progress in myTask.iStage, m_Answer and
 * pAddStruct.pVerificationBuffer, and set bClear when another request is needed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the three Sp3Driver entry points, and UnpackAnswer is the only caller of every
    /// private helper. Integer results are status codes: 0 means success, and other values such as
    /// 2, 13, 38, 39, 51 or 100 report protocol or parameter problems back to the caller.
    /// </summary>
    internal class Sp3Driver_Tsrv024m : Sp3Driver
    {
        /// <summary>
        /// Layout tables for archive and journal replies. Row 0 serves format 18, row 1 format 15,
        /// row 2 format 20, row 3 formats 21 to 24, row 4 format 25, row 5 format 26, row 6 format
        /// 27 and row 7 format 19. Each entry gives a column name, a byte offset counted from reply
        /// byte 2, and a type code read by GetValueFromAnswer. In rows 0 and 7 the type-5
        /// ДатаВремяN entries close one block and offsets restart, because each block comes from a
        /// different reply. FillStruct builds headers from the rows UnpackAnswer reads, so both
        /// must stay in step.
        /// </summary>
        ARCSTRUCT[][] arcStructure = new ARCSTRUCT[][]{
new ARCSTRUCT[]
{
new ARCSTRUCT("Wсум", 4, 0, 0),
new ARCSTRUCT("Mсум", 8, 0, 0),
new ARCSTRUCT("Статус", 12, 4, 0),
new ARCSTRUCT("tнв", 14, 3, 0),
new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
new ARCSTRUCT("Tнар1", 4, 4, 0),
new ARCSTRUCT("Tпр11", 6, 4, 0),
new ARCSTRUCT("Tпр12", 8, 4, 0),
new ARCSTRUCT("Tпр13", 10, 4, 0),
new ARCSTRUCT("Tпр14", 12, 4, 0),
new ARCSTRUCT("Tкнс1_0", 14, 4, 0),
new ARCSTRUCT("Tкнс1_1", 16, 4, 0),
new ARCSTRUCT("Tкнс1_2", 18, 4, 0),
new ARCSTRUCT("Tкнс1_3", 20, 4, 0),
new ARCSTRUCT("Tкнс1_4", 22, 4, 0),
new ARCSTRUCT("Tкнс1_5", 24, 4, 0),
new ARCSTRUCT("Tкнс1_6", 26, 4, 0),
new ARCSTRUCT("Tкнс1_7", 28, 4, 0),
new ARCSTRUCT("Tкнс1_8", 30, 4, 0),
new ARCSTRUCT("Tкнс1_9", 32, 4, 0),
new ARCSTRUCT("Tкнс1_10", 34, 4, 0),
new ARCSTRUCT("Tкнс1_11", 36, 4, 0),
new ARCSTRUCT("Tкнс1_12", 38, 4, 0),
new ARCSTRUCT("Tкнс1_13", 40, 4, 0),
new ARCSTRUCT("Tкнс1_14", 42, 4, 0),
new ARCSTRUCT("Tкнс1_15", 44, 4, 0),
new ARCSTRUCT("Tкнс1_16", 46, 4, 0),
new ARCSTRUCT("Tкнс1_17", 48, 4, 0),
new ARCSTRUCT("Tкнс1_18", 50, 4, 0),
new ARCSTRUCT("Tкнс1_19", 52, 4, 0),
new ARCSTRUCT("Tкнс1_20", 54, 4, 0),
new ARCSTRUCT("Tкнс1_21", 56, 4, 0),
new ARCSTRUCT("Tкнс1_22", 58, 4, 0),
new ARCSTRUCT("Tкнс1_23", 60, 4, 0),
new ARCSTRUCT("Tкнс1_24", 62, 4, 0),
new ARCSTRUCT("Tкнс1_25", 64, 4, 0),
new ARCSTRUCT("Tкнс1_26", 66, 4, 0),
new ARCSTRUCT("Tкнс1_27", 68, 4, 0),
new ARCSTRUCT("Tкнс1_28", 70, 4, 0),
new ARCSTRUCT("Tкнс1_29", 72, 4, 0),
new ARCSTRUCT("Tкнс1_30", 74, 4, 0),
new ARCSTRUCT("Tкнс1_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат1", 78, 4, 0),
new ARCSTRUCT("НС1", 80, 1, 0),
new ARCSTRUCT("Wтс1", 84, 0, 0),
new ARCSTRUCT("Wгв1", 88, 0, 0),
new ARCSTRUCT("Mтс1", 92, 0, 0),
new ARCSTRUCT("W11", 96, 0, 0),
new ARCSTRUCT("W12", 100, 0, 0),
new ARCSTRUCT("W13", 104, 0, 0),
new ARCSTRUCT("W14", 108, 0, 0),
new ARCSTRUCT("M11", 112, 0, 0),
new ARCSTRUCT("M12", 116, 0, 0),
new ARCSTRUCT("M13", 120, 0, 0),
new ARCSTRUCT("M14", 124, 0, 0),
new ARCSTRUCT("V11", 128, 0, 0),
new ARCSTRUCT("V12", 132, 0, 0),
new ARCSTRUCT("V13", 136, 0, 0),
new ARCSTRUCT("V14", 140, 0, 0),
new ARCSTRUCT("tвз11", 144, 4, 0),
new ARCSTRUCT("tвз12", 146, 4, 0),
new ARCSTRUCT("tвз13", 148, 4, 0),
new ARCSTRUCT("tвз14", 150, 4, 0),
new ARCSTRUCT("t11", 152, 3, 0),
new ARCSTRUCT("t12", 154, 3, 0),
new ARCSTRUCT("t13", 156, 3, 0),
new ARCSTRUCT("t14", 158, 3, 0),
new ARCSTRUCT("P11", 160, 4, 0),
new ARCSTRUCT("P12", 162, 4, 0),
new ARCSTRUCT("P13", 164, 4, 0),
new ARCSTRUCT("P14", 166, 4, 0),
new ARCSTRUCT("tхв1", 168, 4, 0),
new ARCSTRUCT("ДатаВремя2", 0, 5, 0),
new ARCSTRUCT("Tнар2", 4, 4, 0),
new ARCSTRUCT("Tпр21", 6, 4, 0),
new ARCSTRUCT("Tпр22", 8, 4, 0),
new ARCSTRUCT("Tпр23", 10, 4, 0),
new ARCSTRUCT("Tпр24", 12, 4, 0),
new ARCSTRUCT("Tкнс2_0", 14, 4, 0),
new ARCSTRUCT("Tкнс2_1", 16, 4, 0),
new ARCSTRUCT("Tкнс2_2", 18, 4, 0),
new ARCSTRUCT("Tкнс2_3", 20, 4, 0),
new ARCSTRUCT("Tкнс2_4", 22, 4, 0),
new ARCSTRUCT("Tкнс2_5", 24, 4, 0),
new ARCSTRUCT("Tкнс2_6", 26, 4, 0),
new ARCSTRUCT("Tкнс2_7", 28, 4, 0),
new ARCSTRUCT("Tкнс2_8", 30, 4, 0),
new ARCSTRUCT("Tкнс2_9", 32, 4, 0),
new ARCSTRUCT("Tкнс2_10", 34, 4, 0),
new ARCSTRUCT("Tкнс2_11", 36, 4, 0),
new ARCSTRUCT("Tкнс2_12", 38, 4, 0),
new ARCSTRUCT("Tкнс2_13", 40, 4, 0),
new ARCSTRUCT("Tкнс2_14", 42, 4, 0),
new ARCSTRUCT("Tкнс2_15", 44, 4, 0),
new ARCSTRUCT("Tкнс2_16", 46, 4, 0),
new ARCSTRUCT("Tкнс2_17", 48, 4, 0),
new ARCSTRUCT("Tкнс2_18", 50, 4, 0),
new ARCSTRUCT("Tкнс2_19", 52, 4, 0),
new ARCSTRUCT("Tкнс2_20", 54, 4, 0),
new ARCSTRUCT("Tкнс2_21", 56, 4, 0),
new ARCSTRUCT("Tкнс2_22", 58, 4, 0),
new ARCSTRUCT("Tкнс2_23", 60, 4, 0),
new ARCSTRUCT("Tкнс2_24", 62, 4, 0),
new ARCSTRUCT("Tкнс2_25", 64, 4, 0),
new ARCSTRUCT("Tкнс2_26", 66, 4, 0),
new ARCSTRUCT("Tкнс2_27", 68, 4, 0),
new ARCSTRUCT("Tкнс2_28", 70, 4, 0),
new ARCSTRUCT("Tкнс2_29", 72, 4, 0),
new ARCSTRUCT("Tкнс2_30", 74, 4, 0),
new ARCSTRUCT("Tкнс2_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат2", 78, 4, 0),
new ARCSTRUCT("НС2", 80, 1, 0),
new ARCSTRUCT("Wтс2", 84, 0, 0),
new ARCSTRUCT("Wгв2", 88, 0, 0),
new ARCSTRUCT("Mтс2", 92, 0, 0),
new ARCSTRUCT("W21", 96, 0, 0),
new ARCSTRUCT("W22", 100, 0, 0),
new ARCSTRUCT("W23", 104, 0, 0),
new ARCSTRUCT("W24", 108, 0, 0),
new ARCSTRUCT("M21", 112, 0, 0),
new ARCSTRUCT("M22", 116, 0, 0),
new ARCSTRUCT("M23", 120, 0, 0),
new ARCSTRUCT("M24", 124, 0, 0),
new ARCSTRUCT("V21", 128, 0, 0),
new ARCSTRUCT("V22", 132, 0, 0),
new ARCSTRUCT("V23", 136, 0, 0),
new ARCSTRUCT("V24", 140, 0, 0),
new ARCSTRUCT("tвз21", 144, 4, 0),
new ARCSTRUCT("tвз22", 146, 4, 0),
new ARCSTRUCT("tвз23", 148, 4, 0),
new ARCSTRUCT("tвз24", 150, 4, 0),
new ARCSTRUCT("t21", 152, 3, 0),
new ARCSTRUCT("t22", 154, 3, 0),
new ARCSTRUCT("t23", 156, 3, 0),
new ARCSTRUCT("t24", 158, 3, 0),
new ARCSTRUCT("P21", 160, 4, 0),
new ARCSTRUCT("P22", 162, 4, 0),
new ARCSTRUCT("P23", 164, 4, 0),
new ARCSTRUCT("P24", 166, 4, 0),
new ARCSTRUCT("tхв2", 168, 4, 0),
new ARCSTRUCT("ДатаВремя3", 0, 5, 0),
new ARCSTRUCT("Tнар3", 4, 4, 0),
new ARCSTRUCT("Tпр31", 6, 4, 0),
new ARCSTRUCT("Tпр32", 8, 4, 0),
new ARCSTRUCT("Tпр33", 10, 4, 0),
new ARCSTRUCT("Tпр34", 12, 4, 0),
new ARCSTRUCT("Tкнс3_0", 14, 4, 0),
new ARCSTRUCT("Tкнс3_1", 16, 4, 0),
new ARCSTRUCT("Tкнс3_2", 18, 4, 0),
new ARCSTRUCT("Tкнс3_3", 20, 4, 0),
new ARCSTRUCT("Tкнс3_4", 22, 4, 0),
new ARCSTRUCT("Tкнс3_5", 24, 4, 0),
new ARCSTRUCT("Tкнс3_6", 26, 4, 0),
new ARCSTRUCT("Tкнс3_7", 28, 4, 0),
new ARCSTRUCT("Tкнс3_8", 30, 4, 0),
new ARCSTRUCT("Tкнс3_9", 32, 4, 0),
new ARCSTRUCT("Tкнс3_10", 34, 4, 0),
new ARCSTRUCT("Tкнс3_11", 36, 4, 0),
new ARCSTRUCT("Tкнс3_12", 38, 4, 0),
new ARCSTRUCT("Tкнс3_13", 40, 4, 0),
new ARCSTRUCT("Tкнс3_14", 42, 4, 0),
new ARCSTRUCT("Tкнс3_15", 44, 4, 0),
new ARCSTRUCT("Tкнс3_16", 46, 4, 0),
new ARCSTRUCT("Tкнс3_17", 48, 4, 0),
new ARCSTRUCT("Tкнс3_18", 50, 4, 0),
new ARCSTRUCT("Tкнс3_19", 52, 4, 0),
new ARCSTRUCT("Tкнс3_20", 54, 4, 0),
new ARCSTRUCT("Tкнс3_21", 56, 4, 0),
new ARCSTRUCT("Tкнс3_22", 58, 4, 0),
new ARCSTRUCT("Tкнс3_23", 60, 4, 0),
new ARCSTRUCT("Tкнс3_24", 62, 4, 0),
new ARCSTRUCT("Tкнс3_25", 64, 4, 0),
new ARCSTRUCT("Tкнс3_26", 66, 4, 0),
new ARCSTRUCT("Tкнс3_27", 68, 4, 0),
new ARCSTRUCT("Tкнс3_28", 70, 4, 0),
new ARCSTRUCT("Tкнс3_29", 72, 4, 0),
new ARCSTRUCT("Tкнс3_30", 74, 4, 0),
new ARCSTRUCT("Tкнс3_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат3", 78, 4, 0),
new ARCSTRUCT("НС3", 80, 1, 0),
new ARCSTRUCT("Wтс3", 84, 0, 0),
new ARCSTRUCT("Wгв3", 88, 0, 0),
new ARCSTRUCT("Mтс3", 92, 0, 0),
new ARCSTRUCT("W31", 96, 0, 0),
new ARCSTRUCT("W32", 100, 0, 0),
new ARCSTRUCT("W33", 104, 0, 0),
new ARCSTRUCT("W34", 108, 0, 0),
new ARCSTRUCT("M31", 112, 0, 0),
new ARCSTRUCT("M32", 116, 0, 0),
new ARCSTRUCT("M33", 120, 0, 0),
new ARCSTRUCT("M34", 124, 0, 0),
new ARCSTRUCT("V31", 128, 0, 0),
new ARCSTRUCT("V32", 132, 0, 0),
new ARCSTRUCT("V33", 136, 0, 0),
new ARCSTRUCT("V34", 140, 0, 0),
new ARCSTRUCT("tвз31", 144, 4, 0),
new ARCSTRUCT("tвз32", 146, 4, 0),
new ARCSTRUCT("tвз33", 148, 4, 0),
new ARCSTRUCT("tвз34", 150, 4, 0),
new ARCSTRUCT("t31", 152, 3, 0),
new ARCSTRUCT("t32", 154, 3, 0),
new ARCSTRUCT("t33", 156, 3, 0),
new ARCSTRUCT("t34", 158, 3, 0),
new ARCSTRUCT("P31", 160, 4, 0),
new ARCSTRUCT("P32", 162, 4, 0),
new ARCSTRUCT("P33", 164, 4, 0),
new ARCSTRUCT("P34", 166, 4, 0),
new ARCSTRUCT("tхв3", 168, 4, 0),
new ARCSTRUCT("ДатаВремя4", 0,5, 0),
new ARCSTRUCT("Wтс1итог", 4, 7, 0),
new ARCSTRUCT("Wтс2итог", 12, 7, 0),
new ARCSTRUCT("Wтс3итог", 20, 7, 0),
new ARCSTRUCT("Mтс1итог", 28, 7, 0),
new ARCSTRUCT("Mтс2итог", 36, 7, 0),
new ARCSTRUCT("Mтс3итог", 44, 7, 0),
new ARCSTRUCT("Wгв1итог", 52, 7, 0),
new ARCSTRUCT("Wгв2итог", 60, 7, 0),
new ARCSTRUCT("Wгв3итог", 68, 7, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Tнар", 4, 4, 0),
new ARCSTRUCT("Tпр1", 6, 4, 0),
new ARCSTRUCT("Tпр2", 8, 4, 0),
new ARCSTRUCT("Tпр3", 10, 4, 0),
new ARCSTRUCT("Tпр4", 12, 4, 0),
new ARCSTRUCT("Tкнс0", 14, 4, 0),
new ARCSTRUCT("Tкнс1", 16, 4, 0),
new ARCSTRUCT("Tкнс2", 18, 4, 0),
new ARCSTRUCT("Tкнс3", 20, 4, 0),
new ARCSTRUCT("Tкнс4", 22, 4, 0),
new ARCSTRUCT("Tкнс5", 24, 4, 0),
new ARCSTRUCT("Tкнс6", 26, 4, 0),
new ARCSTRUCT("Tкнс7", 28, 4, 0),
new ARCSTRUCT("Tкнс8", 30, 4, 0),
new ARCSTRUCT("Tкнс9", 32, 4, 0),
new ARCSTRUCT("Tкнс10", 34, 4, 0),
new ARCSTRUCT("Tкнс11", 36, 4, 0),
new ARCSTRUCT("Tкнс12", 38, 4, 0),
new ARCSTRUCT("Tкнс13", 40, 4, 0),
new ARCSTRUCT("Tкнс14", 42, 4, 0),
new ARCSTRUCT("Tкнс15", 44, 4, 0),
new ARCSTRUCT("Tкнс16", 46, 4, 0),
new ARCSTRUCT("Tкнс17", 48, 4, 0),
new ARCSTRUCT("Tкнс18", 50, 4, 0),
new ARCSTRUCT("Tкнс19", 52, 4, 0),
new ARCSTRUCT("Tкнс20", 54, 4, 0),
new ARCSTRUCT("Tкнс21", 56, 4, 0),
new ARCSTRUCT("Tкнс22", 58, 4, 0),
new ARCSTRUCT("Tкнс23", 60, 4, 0),
new ARCSTRUCT("Tкнс24", 62, 4, 0),
new ARCSTRUCT("Tкнс25", 64, 4, 0),
new ARCSTRUCT("Tкнс26", 66, 4, 0),
new ARCSTRUCT("Tкнс27", 68, 4, 0),
new ARCSTRUCT("Tкнс28", 70, 4, 0),
new ARCSTRUCT("Tкнс29", 72, 4, 0),
new ARCSTRUCT("Tкнс30", 74, 4, 0),
new ARCSTRUCT("Tкнс31", 76, 4, 0),
new ARCSTRUCT("СП_Стат", 78, 4, 0),
new ARCSTRUCT("НС", 80, 1, 0),
new ARCSTRUCT("Wтс", 84, 0, 0),
new ARCSTRUCT("Wгв", 88, 0, 0),
new ARCSTRUCT("Mтс", 92, 0, 0),
new ARCSTRUCT("W1", 96, 0, 0),
new ARCSTRUCT("W2", 100, 0, 0),
new ARCSTRUCT("W3", 104, 0, 0),
new ARCSTRUCT("W4", 108, 0, 0),
new ARCSTRUCT("M1", 112, 0, 0),
new ARCSTRUCT("M2", 116, 0, 0),
new ARCSTRUCT("M3", 120, 0, 0),
new ARCSTRUCT("M4", 124, 0, 0),
new ARCSTRUCT("V1", 128, 0, 0),
new ARCSTRUCT("V2", 132, 0, 0),
new ARCSTRUCT("V3", 136, 0, 0),
new ARCSTRUCT("V4", 140, 0, 0),
new ARCSTRUCT("tвз1", 144, 4, 0),
new ARCSTRUCT("tвз2", 146, 4, 0),
new ARCSTRUCT("tвз3", 148, 4, 0),
new ARCSTRUCT("tвз4", 150, 4, 0),
new ARCSTRUCT("t1", 152, 3, 0),
new ARCSTRUCT("t2", 154, 3, 0),
new ARCSTRUCT("t3", 156, 3, 0),
new ARCSTRUCT("t4", 158, 3, 0),
new ARCSTRUCT("P1", 160, 4, 0),
new ARCSTRUCT("P2", 162, 4, 0),
new ARCSTRUCT("P3", 164, 4, 0),
new ARCSTRUCT("P4", 166, 4, 0),
new ARCSTRUCT("tхв", 168, 4, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Wсум", 4, 0, 0),
new ARCSTRUCT("Mсум", 8, 0, 0),
new ARCSTRUCT("Статус", 12, 4, 0),
new ARCSTRUCT("tнв", 14, 3, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Описание", 4, 4, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Описание", 0, 6, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Wтс1итог", 4, 7, 0),
new ARCSTRUCT("Wтс2итог", 12, 7, 0),
new ARCSTRUCT("Wтс3итог", 20, 7, 0),
new ARCSTRUCT("Mтс1итог", 28, 7, 0),
new ARCSTRUCT("Mтс2итог", 36, 7, 0),
new ARCSTRUCT("Mтс3итог", 44, 7, 0),
new ARCSTRUCT("Wгв1итог", 52, 7, 0),
new ARCSTRUCT("Wгв2итог", 60, 7, 0),
new ARCSTRUCT("Wгв3итог", 68, 7, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Tнар1итог", 4, 1, 0),
new ARCSTRUCT("Tнар2итог", 8, 1, 0),
new ARCSTRUCT("Tнар3итог", 12, 1, 0),
new ARCSTRUCT("Tдат1итог", 16, 1, 0),
new ARCSTRUCT("Tдат2итог", 20, 1, 0),
new ARCSTRUCT("Tдат3итог", 24, 1, 0),
new ARCSTRUCT("TНС1итог", 28, 1, 0),
new ARCSTRUCT("TНС2итог", 32, 1, 0),
new ARCSTRUCT("TНС3итог", 36, 1, 0),
new ARCSTRUCT("Tпит1итог", 40, 1, 0),
new ARCSTRUCT("Tпит2итог", 44, 1, 0),
new ARCSTRUCT("Tпит3итог", 48, 1, 0),
new ARCSTRUCT("M11итог", 52, 7, 0),
new ARCSTRUCT("M12итог", 60, 7, 0),
new ARCSTRUCT("M13итог", 68, 7, 0),
new ARCSTRUCT("M14итог", 76, 7, 0),
new ARCSTRUCT("M21итог", 84, 7, 0),
new ARCSTRUCT("M22итог", 92, 7, 0),
new ARCSTRUCT("M23итог", 100, 7, 0),
new ARCSTRUCT("M24итог", 108, 7, 0),
new ARCSTRUCT("M31итог", 116, 7, 0),
new ARCSTRUCT("M32итог", 124, 7, 0),
new ARCSTRUCT("M33итог", 132, 7, 0),
new ARCSTRUCT("M34итог", 140, 7, 0),
new ARCSTRUCT("V11итог", 148, 7, 0),
new ARCSTRUCT("V12итог", 156, 7, 0),
new ARCSTRUCT("V13итог", 164, 7, 0),
new ARCSTRUCT("V14итог", 172, 7, 0),
new ARCSTRUCT("V21итог", 180, 7, 0),
new ARCSTRUCT("V22итог", 188, 7, 0),
new ARCSTRUCT("V23итог", 196, 7, 0),
new ARCSTRUCT("V24итог", 204, 7, 0),
new ARCSTRUCT("V31итог", 212, 7, 0),
new ARCSTRUCT("V32итог", 220, 7, 0),
new ARCSTRUCT("V33итог", 228, 7, 0),
new ARCSTRUCT("V34итог", 236, 7, 0)
},
new ARCSTRUCT[]
{
new ARCSTRUCT("Wсум", 4, 0, 0),
new ARCSTRUCT("Mсум", 8, 0, 0),
new ARCSTRUCT("Статус", 12, 4, 0),
new ARCSTRUCT("tнв", 14, 3, 0),
new ARCSTRUCT("ДатаВремя1", 0, 5, 0),
new ARCSTRUCT("Tнар1", 4, 4, 0),
new ARCSTRUCT("Tпр11", 6, 4, 0),
new ARCSTRUCT("Tпр12", 8, 4, 0),
new ARCSTRUCT("Tпр13", 10, 4, 0),
new ARCSTRUCT("Tпр14", 12, 4, 0),
new ARCSTRUCT("Tкнс1_0", 14, 4, 0),
new ARCSTRUCT("Tкнс1_1", 16, 4, 0),
new ARCSTRUCT("Tкнс1_2", 18, 4, 0),
new ARCSTRUCT("Tкнс1_3", 20, 4, 0),
new ARCSTRUCT("Tкнс1_4", 22, 4, 0),
new ARCSTRUCT("Tкнс1_5", 24, 4, 0),
new ARCSTRUCT("Tкнс1_6", 26, 4, 0),
new ARCSTRUCT("Tкнс1_7", 28, 4, 0),
new ARCSTRUCT("Tкнс1_8", 30, 4, 0),
new ARCSTRUCT("Tкнс1_9", 32, 4, 0),
new ARCSTRUCT("Tкнс1_10", 34, 4, 0),
new ARCSTRUCT("Tкнс1_11", 36, 4, 0),
new ARCSTRUCT("Tкнс1_12", 38, 4, 0),
new ARCSTRUCT("Tкнс1_13", 40, 4, 0),
new ARCSTRUCT("Tкнс1_14", 42, 4, 0),
new ARCSTRUCT("Tкнс1_15", 44, 4, 0),
new ARCSTRUCT("Tкнс1_16", 46, 4, 0),
new ARCSTRUCT("Tкнс1_17", 48, 4, 0),
new ARCSTRUCT("Tкнс1_18", 50, 4, 0),
new ARCSTRUCT("Tкнс1_19", 52, 4, 0),
new ARCSTRUCT("Tкнс1_20", 54, 4, 0),
new ARCSTRUCT("Tкнс1_21", 56, 4, 0),
new ARCSTRUCT("Tкнс1_22", 58, 4, 0),
new ARCSTRUCT("Tкнс1_23", 60, 4, 0),
new ARCSTRUCT("Tкнс1_24", 62, 4, 0),
new ARCSTRUCT("Tкнс1_25", 64, 4, 0),
new ARCSTRUCT("Tкнс1_26", 66, 4, 0),
new ARCSTRUCT("Tкнс1_27", 68, 4, 0),
new ARCSTRUCT("Tкнс1_28", 70, 4, 0),
new ARCSTRUCT("Tкнс1_29", 72, 4, 0),
new ARCSTRUCT("Tкнс1_30", 74, 4, 0),
new ARCSTRUCT("Tкнс1_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат1", 78, 4, 0),
new ARCSTRUCT("НС1", 80, 1, 0),
new ARCSTRUCT("Wтс1", 84, 0, 0),
new ARCSTRUCT("Wгв1", 88, 0, 0),
new ARCSTRUCT("Mтс1", 92, 0, 0),
new ARCSTRUCT("W11", 96, 0, 0),
new ARCSTRUCT("W12", 100, 0, 0),
new ARCSTRUCT("W13", 104, 0, 0),
new ARCSTRUCT("W14", 108, 0, 0),
new ARCSTRUCT("M11", 112, 0, 0),
new ARCSTRUCT("M12", 116, 0, 0),
new ARCSTRUCT("M13", 120, 0, 0),
new ARCSTRUCT("M14", 124, 0, 0),
new ARCSTRUCT("V11", 128, 0, 0),
new ARCSTRUCT("V12", 132, 0, 0),
new ARCSTRUCT("V13", 136, 0, 0),
new ARCSTRUCT("V14", 140, 0, 0),
new ARCSTRUCT("tвз11", 144, 4, 0),
new ARCSTRUCT("tвз12", 146, 4, 0),
new ARCSTRUCT("tвз13", 148, 4, 0),
new ARCSTRUCT("tвз14", 150, 4, 0),
new ARCSTRUCT("t11", 152, 3, 0),
new ARCSTRUCT("t12", 154, 3, 0),
new ARCSTRUCT("t13", 156, 3, 0),
new ARCSTRUCT("t14", 158, 3, 0),
new ARCSTRUCT("P11", 160, 4, 0),
new ARCSTRUCT("P12", 162, 4, 0),
new ARCSTRUCT("P13", 164, 4, 0),
new ARCSTRUCT("P14", 166, 4, 0),
new ARCSTRUCT("tхв1", 168, 4, 0),
new ARCSTRUCT("ДатаВремя2", 0, 5, 0),
new ARCSTRUCT("Tнар2", 4, 4, 0),
new ARCSTRUCT("Tпр21", 6, 4, 0),
new ARCSTRUCT("Tпр22", 8, 4, 0),
new ARCSTRUCT("Tпр23", 10, 4, 0),
new ARCSTRUCT("Tпр24", 12, 4, 0),
new ARCSTRUCT("Tкнс2_0", 14, 4, 0),
new ARCSTRUCT("Tкнс2_1", 16, 4, 0),
new ARCSTRUCT("Tкнс2_2", 18, 4, 0),
new ARCSTRUCT("Tкнс2_3", 20, 4, 0),
new ARCSTRUCT("Tкнс2_4", 22, 4, 0),
new ARCSTRUCT("Tкнс2_5", 24, 4, 0),
new ARCSTRUCT("Tкнс2_6", 26, 4, 0),
new ARCSTRUCT("Tкнс2_7", 28, 4, 0),
new ARCSTRUCT("Tкнс2_8", 30, 4, 0),
new ARCSTRUCT("Tкнс2_9", 32, 4, 0),
new ARCSTRUCT("Tкнс2_10", 34, 4, 0),
new ARCSTRUCT("Tкнс2_11", 36, 4, 0),
new ARCSTRUCT("Tкнс2_12", 38, 4, 0),
new ARCSTRUCT("Tкнс2_13", 40, 4, 0),
new ARCSTRUCT("Tкнс2_14", 42, 4, 0),
new ARCSTRUCT("Tкнс2_15", 44, 4, 0),
new ARCSTRUCT("Tкнс2_16", 46, 4, 0),
new ARCSTRUCT("Tкнс2_17", 48, 4, 0),
new ARCSTRUCT("Tкнс2_18", 50, 4, 0),
new ARCSTRUCT("Tкнс2_19", 52, 4, 0),
new ARCSTRUCT("Tкнс2_20", 54, 4, 0),
new ARCSTRUCT("Tкнс2_21", 56, 4, 0),
new ARCSTRUCT("Tкнс2_22", 58, 4, 0),
new ARCSTRUCT("Tкнс2_23", 60, 4, 0),
new ARCSTRUCT("Tкнс2_24", 62, 4, 0),
new ARCSTRUCT("Tкнс2_25", 64, 4, 0),
new ARCSTRUCT("Tкнс2_26", 66, 4, 0),
new ARCSTRUCT("Tкнс2_27", 68, 4, 0),
new ARCSTRUCT("Tкнс2_28", 70, 4, 0),
new ARCSTRUCT("Tкнс2_29", 72, 4, 0),
new ARCSTRUCT("Tкнс2_30", 74, 4, 0),
new ARCSTRUCT("Tкнс2_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат2", 78, 4, 0),
new ARCSTRUCT("НС2", 80, 1, 0),
new ARCSTRUCT("Wтс2", 84, 0, 0),
new ARCSTRUCT("Wгв2", 88, 0, 0),
new ARCSTRUCT("Mтс2", 92, 0, 0),
new ARCSTRUCT("W21", 96, 0, 0),
new ARCSTRUCT("W22", 100, 0, 0),
new ARCSTRUCT("W23", 104, 0, 0),
new ARCSTRUCT("W24", 108, 0, 0),
new ARCSTRUCT("M21", 112, 0, 0),
new ARCSTRUCT("M22", 116, 0, 0),
new ARCSTRUCT("M23", 120, 0, 0),
new ARCSTRUCT("M24", 124, 0, 0),
new ARCSTRUCT("V21", 128, 0, 0),
new ARCSTRUCT("V22", 132, 0, 0),
new ARCSTRUCT("V23", 136, 0, 0),
new ARCSTRUCT("V24", 140, 0, 0),
new ARCSTRUCT("tвз21", 144, 4, 0),
new ARCSTRUCT("tвз22", 146, 4, 0),
new ARCSTRUCT("tвз23", 148, 4, 0),
new ARCSTRUCT("tвз24", 150, 4, 0),
new ARCSTRUCT("t21", 152, 3, 0),
new ARCSTRUCT("t22", 154, 3, 0),
new ARCSTRUCT("t23", 156, 3, 0),
new ARCSTRUCT("t24", 158, 3, 0),
new ARCSTRUCT("P21", 160, 4, 0),
new ARCSTRUCT("P22", 162, 4, 0),
new ARCSTRUCT("P23", 164, 4, 0),
new ARCSTRUCT("P24", 166, 4, 0),
new ARCSTRUCT("tхв2", 168, 4, 0),
new ARCSTRUCT("ДатаВремя3", 0, 5, 0),
new ARCSTRUCT("Tнар3", 4, 4, 0),
new ARCSTRUCT("Tпр31", 6, 4, 0),
new ARCSTRUCT("Tпр32", 8, 4, 0),
new ARCSTRUCT("Tпр33", 10, 4, 0),
new ARCSTRUCT("Tпр34", 12, 4, 0),
new ARCSTRUCT("Tкнс3_0", 14, 4, 0),
new ARCSTRUCT("Tкнс3_1", 16, 4, 0),
new ARCSTRUCT("Tкнс3_2", 18, 4, 0),
new ARCSTRUCT("Tкнс3_3", 20, 4, 0),
new ARCSTRUCT("Tкнс3_4", 22, 4, 0),
new ARCSTRUCT("Tкнс3_5", 24, 4, 0),
new ARCSTRUCT("Tкнс3_6", 26, 4, 0),
new ARCSTRUCT("Tкнс3_7", 28, 4, 0),
new ARCSTRUCT("Tкнс3_8", 30, 4, 0),
new ARCSTRUCT("Tкнс3_9", 32, 4, 0),
new ARCSTRUCT("Tкнс3_10", 34, 4, 0),
new ARCSTRUCT("Tкнс3_11", 36, 4, 0),
new ARCSTRUCT("Tкнс3_12", 38, 4, 0),
new ARCSTRUCT("Tкнс3_13", 40, 4, 0),
new ARCSTRUCT("Tкнс3_14", 42, 4, 0),
new ARCSTRUCT("Tкнс3_15", 44, 4, 0),
new ARCSTRUCT("Tкнс3_16", 46, 4, 0),
new ARCSTRUCT("Tкнс3_17", 48, 4, 0),
new ARCSTRUCT("Tкнс3_18", 50, 4, 0),
new ARCSTRUCT("Tкнс3_19", 52, 4, 0),
new ARCSTRUCT("Tкнс3_20", 54, 4, 0),
new ARCSTRUCT("Tкнс3_21", 56, 4, 0),
new ARCSTRUCT("Tкнс3_22", 58, 4, 0),
new ARCSTRUCT("Tкнс3_23", 60, 4, 0),
new ARCSTRUCT("Tкнс3_24", 62, 4, 0),
new ARCSTRUCT("Tкнс3_25", 64, 4, 0),
new ARCSTRUCT("Tкнс3_26", 66, 4, 0),
new ARCSTRUCT("Tкнс3_27", 68, 4, 0),
new ARCSTRUCT("Tкнс3_28", 70, 4, 0),
new ARCSTRUCT("Tкнс3_29", 72, 4, 0),
new ARCSTRUCT("Tкнс3_30", 74, 4, 0),
new ARCSTRUCT("Tкнс3_31", 76, 4, 0),
new ARCSTRUCT("СП_Стат3", 78, 4, 0),
new ARCSTRUCT("НС3", 80, 1, 0),
new ARCSTRUCT("Wтс3", 84, 0, 0),
new ARCSTRUCT("Wгв3", 88, 0, 0),
new ARCSTRUCT("Mтс3", 92, 0, 0),
new ARCSTRUCT("W31", 96, 0, 0),
new ARCSTRUCT("W32", 100, 0, 0),
new ARCSTRUCT("W33", 104, 0, 0),
new ARCSTRUCT("W34", 108, 0, 0),
new ARCSTRUCT("M31", 112, 0, 0),
new ARCSTRUCT("M32", 116, 0, 0),
new ARCSTRUCT("M33", 120, 0, 0),
new ARCSTRUCT("M34", 124, 0, 0),
new ARCSTRUCT("V31", 128, 0, 0),
new ARCSTRUCT("V32", 132, 0, 0),
new ARCSTRUCT("V33", 136, 0, 0),
new ARCSTRUCT("V34", 140, 0, 0),
new ARCSTRUCT("tвз31", 144, 4, 0),
new ARCSTRUCT("tвз32", 146, 4, 0),
new ARCSTRUCT("tвз33", 148, 4, 0),
new ARCSTRUCT("tвз34", 150, 4, 0),
new ARCSTRUCT("t31", 152, 3, 0),
new ARCSTRUCT("t32", 154, 3, 0),
new ARCSTRUCT("t33", 156, 3, 0),
new ARCSTRUCT("t34", 158, 3, 0),
new ARCSTRUCT("P31", 160, 4, 0),
new ARCSTRUCT("P32", 162, 4, 0),
new ARCSTRUCT("P33", 164, 4, 0),
new ARCSTRUCT("P34", 166, 4, 0),
new ARCSTRUCT("tхв3", 168, 4, 0),
new ARCSTRUCT("ДатаВремя4", 0,5, 0),
new ARCSTRUCT("Wтс1итог", 4, 7, 0),
new ARCSTRUCT("Wтс2итог", 12, 7, 0),
new ARCSTRUCT("Wтс3итог", 20, 7, 0),
new ARCSTRUCT("Mтс1итог", 28, 7, 0),
new ARCSTRUCT("Mтс2итог", 36, 7, 0),
new ARCSTRUCT("Mтс3итог", 44, 7, 0),
new ARCSTRUCT("Wгв1итог", 52, 7, 0),
new ARCSTRUCT("Wгв2итог", 60, 7, 0),
new ARCSTRUCT("Wгв3итог", 68, 7, 0),
new ARCSTRUCT("ДатаВремя5", 0,5, 0),
new ARCSTRUCT("Tнар1_итог", 4, 1, 0),
new ARCSTRUCT("Tнар2_итог", 8, 1, 0),
new ARCSTRUCT("Tнар3_итог", 12, 1, 0),
new ARCSTRUCT("Tдат1_итог", 16, 1, 0),
new ARCSTRUCT("Tдат2_итог", 20, 1, 0),
new ARCSTRUCT("Tдат3_итог", 24, 1, 0),
new ARCSTRUCT("TНС1_итог", 28, 1, 0),
new ARCSTRUCT("TНС2_итог", 32, 1, 0),
new ARCSTRUCT("TНС3_итог", 36, 1, 0),
new ARCSTRUCT("Tпит1_итог", 40, 1, 0),
new ARCSTRUCT("Tпит2_итог", 44, 1, 0),
new ARCSTRUCT("Tпит3_итог", 48, 1, 0),
new ARCSTRUCT("M11_итог", 52, 7, 0),
new ARCSTRUCT("M12_итог", 60, 7, 0),
new ARCSTRUCT("M13_итог", 68, 7, 0),
new ARCSTRUCT("M14_итог", 76, 7, 0),
new ARCSTRUCT("M21_итог", 84, 7, 0),
new ARCSTRUCT("M22_итог", 92, 7, 0),
new ARCSTRUCT("M23_итог", 100, 7, 0),
new ARCSTRUCT("M24_итог", 108, 7, 0),
new ARCSTRUCT("M31_итог", 116, 7, 0),
new ARCSTRUCT("M32_итог", 124, 7, 0),
new ARCSTRUCT("M33_итог", 132, 7, 0),
new ARCSTRUCT("M34_итог", 140, 7, 0),
new ARCSTRUCT("V11_итог", 148, 7, 0),
new ARCSTRUCT("V12_итог", 156, 7, 0),
new ARCSTRUCT("V13_итог", 164, 7, 0),
new ARCSTRUCT("V14_итог", 172, 7, 0),
new ARCSTRUCT("V21_итог", 180, 7, 0),
new ARCSTRUCT("V22_итог", 188, 7, 0),
new ARCSTRUCT("V23_итог", 196, 7, 0),
new ARCSTRUCT("V24_итог", 204, 7, 0),
new ARCSTRUCT("V31_итог", 212, 7, 0),
new ARCSTRUCT("V32_итог", 220, 7, 0),
new ARCSTRUCT("V33_итог", 228, 7, 0),
new ARCSTRUCT("V34_итог", 236, 7, 0)
}
};
        /// <summary>
        /// Checks the first reply byte against the control word that the request for this format
        /// used. A plain match returns 0. The same word with bit 0x80 set is a device error: a
        /// second byte of 0x02 gives 60 and any other gives 50. Any other first byte gives 52. For
        /// example, a read of format 3 expects 3, and a reply starting 0x83 0x02 returns 60.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            // Both the control word and the device error code byte may be read below, so a reply
            // shorter than two bytes is rejected first with 51.
            if (Answer.Length < 2)
                return 51;  // неверный формат ответа от прибора
            byte controlWord;
            // The expected control word depends on the format and, for several formats, on whether
            // iFlag marks a read (0) or a write. The values mirror the first request byte that
            // FillRequestRead and FillRequestWrite produce for those formats.
            switch (iFormat)
            {
                // Функции цифровых переменных nn, nnc, nnncсум, nnch, dddd, nnncc 
                case 1:
                case 3:
                case 14:
                case 28:
                    // Reads of formats 1, 3, 14 and 28 expect control word 3. Writes expect 16,
                    // the multi-register write that FillRequestWrite builds for formats 1, 3 and
                    // 14.
                    if (iFlag == 0)    // чтение
                        controlWord = 3;   // Чтение переменных
                    else              // запись
                        controlWord = 16;  // Запись переменных
                    break;

                // Функции цифровых переменных N, C, NNC 
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    // Formats 2, 4, 6, 8, 10 and 12 are read-only and expect control word 4
                    // whatever iFlag says.
                    controlWord = 4;   // Чтение переменных
                    break;

                // Функции цифровых переменных S, SC, NC
                case 5:
                case 7:
                case 9:
                case 11:
                    // Single-register formats 5, 7, 9 and 11 write with control word 6, whose
                    // frame carries no count field.
                    if (iFlag == 0)    // чтение
                        controlWord = 3;   // Чтение переменных
                    else              // запись
                        controlWord = 6;   // Запись переменных
                    break;

                // Функции цифровых переменных NCh
                case 13:
                    // Format 13 is the bare version request, control word 17.
                    controlWord = 17;  // Чтение версии прибора
                    break;

                // Функции цифровых переменных M, MM, DM, DMM, DMM(ТСРВ-023)
                case 15:
                case 16:
                case 18:
                case 19:
                case 26:
                case 27:
                    // Archive formats expect 17 when both m_mLen and m_mStart are 0, because that
                    // request asks for the version. Otherwise they expect 65, the archive record
                    // request, just as FillRequestRead decides.
                    if ((m_mLen == 0) && (m_mStart == 0))
                        controlWord = 17;  // Чтение версии прибора
                    else
                        controlWord = 65;  // Чтение архива
                    break;

                // Функции цифровых переменных M1, M2, M3, DM1, DM2, DM3 
                case 17: if (iFlag == 0) controlWord = 4; // Чтение переменных
                    else controlWord = 16;  // Запись переменных
                    break;

                // Format 29 differs from format 17 only in reading with control word 3 instead of
                // 4.
                case 29: if (iFlag == 0) controlWord = 3; // Чтение переменных
                    else controlWord = 16;  // Запись переменных
                    break;

                // An unlisted format has no known request, so its reply cannot be matched and 2 is
                // returned.
                default:
                    return 2;           // ответ не соответствует запросу 
            }

            // On the normal path only the first byte is compared. Length and content are checked
            // later by the format-specific decoders.
            if (Answer[0] == controlWord)  // нормальный ответ
                return 0;
            else if (Answer[0] == (controlWord | 0x80))  // это сообщение об ошибке
            {
                // The byte after an error control word carries the device's error code. It is
                // reused here in controlWord to choose between 60 and 50.
                controlWord = Answer[1];
                if (controlWord == 0x02)
                    return 60;  // за запрошенный период нет данных в архиве тепловычислителя
                else
                    return 50;  // запрос к неподдерживаемым узлам системы 
            }
            else
                return 52; // неверный или поврежденный формат ответа и сообщения об ошибке 
        }

        /// <summary>
        /// Writes the column header of an archive or journal read into myTask.m_Answer.
        /// UnpackAnswer calls it after the version reply that opens such a read. Formats 21 to 25
        /// replace m_Answer with a fixed header. Formats 15, 18, 19, 20, 26 and 27 append one tab,
        /// name and form feed per entry of their arcStructure row. Any other format leaves m_Answer
        /// untouched. For row 2 the appended text is \tWсум\f\tMсум\f\tСтатус\f\ttнв\f.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            int arc_index, arc_stucture_len;
            // Maps the data format to its arcStructure row. UnpackAnswer uses the same
            // format-to-row pairs when it reads the values, so the header columns line up with the
            // value cells.
            switch (myTask.m_Format)
            {
                // Архив вычислителя №n (1…4)
                // Формат данных 15
                case 15: arc_index = 1; break;

                // Накопленные значения для расчетных устройств
                // Формат данных 18
                case 18: arc_index = 0; break;

                // Накопленные значения для расчетных устройств D
                // Формат данных 19
                case 19: arc_index = 7; break;

                // Максимумы за период n
                // Формат данных 20
                case 20: arc_index = 2; break;

                // Относительные переменные (дельта) №n (1…4)
                // Формат данных 26
                case 26: arc_index = 5; break;

                // Накопленные значения для круглосуточного архива
                // Формат данных 27
                case 27: arc_index = 6; break;

                // Текущие значения
                // Формат данных 16
                case 16:
                // Formats 16 and 17 return here with no header.
                case 17:
                    return;

                // 16 последних НС
                // Формат данных 21
                case 21:
                    // Formats 21 to 24 get a fixed date-and-text header. Because it is assigned
                    // rather than appended, anything already in m_Answer is discarded.
                    myTask.m_Answer = "\tДатаВремяНС\f\tОписаниеНС\f";
                    return;

                // 16 последних С
                // Формат данных 22
                case 22:
                    myTask.m_Answer = "\tДатаВремяС\f\tСобытие\f";
                    return;

                // 16 последних О
                // Формат данных 23
                case 23:
                    myTask.m_Answer = "\tДатаВремяО\f\tОтказ\f";
                    return;

                // 16 последних Р
                // Формат данных 24
                case 24:
                    myTask.m_Answer = "\tДатаВремяР\f\tРежим\f";
                    return;

                // Журнал действий
                // Формат данных 25
                case 25:
                    // Format 25 has a single column; its records are decoded without a date.
                    myTask.m_Answer = "\tДействие\f";
                    return;

                default:
                    return;
            }
            //
            arc_stucture_len = arcStructure[arc_index].Length;
            // The loop stops early at an empty name, the same end marker UnpackAnswer honours, so
            // header and value cells keep the same count.
            for (int i = 0; i < arc_stucture_len; ++i)
            {
                if (arcStructure[arc_index][i].ParamName == "")
                    break;
                string st = arcStructure[arc_index][i].ParamName;
                myTask.m_Answer += "\t";
                myTask.m_Answer += st;
                myTask.m_Answer += "\f";
            }
            return;
        }

        /// <summary>
        /// Decodes the timestamp of one reply block and reports through bRes whether the block's
        /// values belong to the requested time. pByte is the reply shifted by one place: pByte[1]
        /// is the control word, pByte[2] the length byte, and pByte[3..6] a big-endian seconds
        /// count. i is a format number for single-record reads, or a block index 0 to 5 for formats
        /// 18 and 19. It picks both the expected length and whether the date gets an extra
        /// DopUkazatel cell.
        /// </summary>
        private string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i,
            ref bool bRes)
        {
            string st;
            //
            DateTime dt = DateTime.MinValue;

            // An error bit in the control word means there is no usable record. bRes stays false
            // and the date falls back to the computed archive time below.
            if ((pByte[1] & 0x80) > 0)
                bRes = false;
            else
            {
                bool bLayoutOk = true;
                // Format 25 skips the length check. Every other caller must see exactly the length
                // byte its layout implies.
                if (i != 25)
                {
                    int tUs2 = 0;
                    // Block indexes and format numbers share this switch. 0 and 20 expect 18; 4
                    // and 26 expect 78; 5 and 27 expect 246; event formats 21 to 24 expect 6.
                    // Everything else, including format 15 and blocks 1 to 3, expects 172.
                    switch (i)
                    {
                        case 0: // текущие значения
                            tUs2 = 18;
                            break;
                        case 4: // Архив вычислителя №n (1…4)
                            tUs2 = 78;
                            break;
                        case 5: // Относительные переменные (дельта) №n (1…4)
                            tUs2 = 246;
                            break;
                        case 20: // максимумы(V-I) за период n
                            tUs2 = 18;
                            break;
                        case 26: // Архив вычислителя №n (1…4) Времени 3
                            tUs2 = 78;
                            break;
                        case 27: // Относительные переменные (дельта) №n (1…4) Времени 4
                            tUs2 = 246;
                            break;
                        case 21: // 16 последних НС
                        case 22: // 16 последних С
                        case 23: // 16 последних О
                        case 24: // 16 последних Р
                            tUs2 = 6;
                            break;
                        default:
                            tUs2 = 172;
                            break;
                    }
                    //                   
                    if (pByte[2] != tUs2)
                    {
                        // A length mismatch clears bRes and skips date decoding, so dt stays
                        // DateTime.MinValue until the fallback below replaces it.
                        bRes = false;
                        bLayoutOk = false;  // Вычислитель не поддерживает Версию 5 макета данных
                    }
                }
                //
                //
                if (bLayoutOk)
                {
                    uint dwValue;
                    // Assembles the seconds count most significant byte first before
                    // TranslateSecsToDate turns it into a DateTime. For example, bytes 00 00 0E 10
                    // give 3600.
                    dwValue = pByte[3];
                    dwValue = (dwValue << 8) + (uint)pByte[4];
                    dwValue = (dwValue << 8) + (uint)pByte[5];
                    dwValue = (dwValue << 8) + (uint)pByte[6];
                    dt = Sp3DriverHelper.TranslateSecsToDate(in dwValue);

                    // f starts as the requested time. The tolerance branches below move it to the
                    // edge of the requested period before comparing.
                    DateTime f = myTask.taskTime;
                    bRes = true;
                    // Event, journal and format 27 records are accepted whenever their date
                    // decodes; other callers must also match the requested time. When the first
                    // ProductVersion element is at least 4, a record passes only if it lies in the
                    // half-open interval from ContractStartTimeOfRow up to, but excluding,
                    // ContractStartTimeOfNextRow. Older versions use exact matching with
                    // tolerances.
                    if ((i != 21) && (i != 22) && (i != 23) && (i != 24) && (i != 25) && (i != 27))
                        if (myTask.ProductVersion[0] >= 4)
                            bRes = ((myTask.ContractStartTimeOfRow <= dt) && (dt < myTask.ContractStartTimeOfNextRow));
                        else
                        {
                            // Under the older rule an exact match with taskTime is accepted at
                            // once. Otherwise bRes starts false, and m_ParPar picks the period the
                            // record may fall in: 1500 hour, 1501 day, 1502 month, 1507 minute.
                            // Any other m_ParPar rejects every inexact time.
                            if (f != dt)
                            {
                                bRes = false;
                                //
                                if (myTask.m_ParPar == 1500)
                                {
                                    // Hour tolerance. A later record is accepted up to HH:59:59
                                    // plus 3 minutes, an earlier one down to HH:00:00 minus 3
                                    // minutes. With taskTime 10:00:00, a record at 11:02:30 passes
                                    // because the limit is 11:02:59. A record at 09:56:00 fails
                                    // because the limit is 09:57:00.
                                    TimeSpan _3Min = new TimeSpan(0, 0, 3, 0);
                                    if (f < dt)
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), Sp3DriverHelper.GetHour(f), 59, 59);
                                        f = f + _3Min;
                                        if (f >= dt)
                                            bRes = true;
                                    }
                                    else
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), Sp3DriverHelper.GetHour(f), 0, 0);
                                        f = f - _3Min;
                                        if (f <= dt)
                                            bRes = true;
                                    }
                                }
                                else if (myTask.m_ParPar == 1501)
                                {
                                    // Day tolerance works the same way around 00:00:00 and
                                    // 23:59:59 of the requested day, again with 3 minutes of slack
                                    // on each side.
                                    TimeSpan _3Min = new TimeSpan(0, 0, 3, 0);
                                    if (f < dt)
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), 23, 59, 59);
                                        f = f + _3Min;
                                        if (f >= dt)
                                            bRes = true;
                                    }
                                    else
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), 0, 0, 0);
                                        f = f - _3Min;
                                        if (f <= dt)
                                            bRes = true;
                                    }
                                }
                                else if (myTask.m_ParPar == 1502)
                                {
                                    // Month tolerance uses DaysInMonth for the last day of the
                                    // requested month. For a 30-day month the later limit is
                                    // therefore the 30th at 23:59:59 plus 3 minutes, which is
                                    // 00:02:59 on the first of the next month.
                                    TimeSpan _3Min = new TimeSpan(0, 0, 3, 0);
                                    if (f < dt)
                                    {
                                        int month = Sp3DriverHelper.GetMonth(f);
                                        var year = Sp3DriverHelper.GetYear(f);
                                        int DaysCount = DateTime.DaysInMonth(year, month);
                                        f = new DateTime(year, month, DaysCount, 23, 59, 59);
                                        f = f + _3Min;
                                        if (f >= dt)
                                            bRes = true;
                                    }
                                    else
                                    {
                                        int month = Sp3DriverHelper.GetMonth(f);
                                        var year = Sp3DriverHelper.GetYear(f);
                                        f = new DateTime(year, month, 1, 0, 0, 0);
                                        f = f - _3Min;
                                        if (f <= dt)
                                            bRes = true;
                                    }
                                }
                                else if (myTask.m_ParPar == 1507)
                                {
                                    // Minute tolerance allows 3 seconds either side of the
                                    // requested minute. For taskTime 12:30:00, records from
                                    // 12:29:57 to 12:31:02 pass.
                                    TimeSpan sec = new TimeSpan(0, 0, 0, 3);
                                    if (f < dt)
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), Sp3DriverHelper.GetHour(f), Sp3DriverHelper.GetMinute(f), 59);
                                        f = f + sec;
                                        if (f >= dt)
                                            bRes = true;
                                    }
                                    else
                                    {
                                        f = new DateTime(Sp3DriverHelper.GetYear(f), Sp3DriverHelper.GetMonth(f), Sp3DriverHelper.GetDay(f), Sp3DriverHelper.GetHour(f), Sp3DriverHelper.GetMinute(f), 0);
                                        f = f - sec;
                                        if (f <= dt)
                                            bRes = true;
                                    }
                                }
                            }
                        }
                }
            }
            //
            if (!bRes)
            {
                // A rejected record still produces a date cell. dt is replaced by the contract
                // archive time computed from taskTime, the archive type given by m_ParPar, and
                // equipment settings 6 and 7, while the callers blank the values.
                ArchiveTypeEnum archiveType;
                switch (myTask.m_ParPar)
                {
                    case 1500:
                        archiveType = ArchiveTypeEnum.Hour;
                        break;
                    case 1501:
                        archiveType = ArchiveTypeEnum.Day;
                        break;
                    case 1502:
                        archiveType = ArchiveTypeEnum.Month;
                        break;
                    default:
                        archiveType = ArchiveTypeEnum.CurrentValues;
                        break;
                }
                dt = Sp3DriverHelper.GetContractArchiveTimeGalleza(myTask.taskTime, archiveType,
                                                                                                myTask.EquipSettings.GetSetting(6), myTask.EquipSettings.GetSetting(7));
            }
            // Block 0 and formats 15, 20, 26 and 27 format the date with FormatDateTime mode 1 and
            // add a DopUkazatel cell. Every other caller gets mode 0 and no extra cell.
            switch (i)
            {
                case 15:
                case 20:
                case 0:
                case 26:
                case 27:
                    st = Sp3DriverHelper.FormatDateTime(dt, true, 1) + "\tDopUkazatel\f";
                    break;

                default:
                    st = Sp3DriverHelper.FormatDateTime(dt, true, 0);
                    break;
            }
            //
            return st;
            //
        }

        /// <summary>
        /// Formats entry k of row Index as tab, text and form feed. The field starts at pByte[3 +
        /// offset], which is reply byte 2 + offset because pByte holds a marker byte before the
        /// reply. Multibyte values arrive big-endian and are reversed into the scratch array b
        /// before BitConverter reads them.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            int j;
            float flVal;
            string st;
            byte[] b = new byte[100];
            //
            switch (arcStructure[Index][k].ParamType)
            {
                case 0:  // float
                    // Float: the four bytes are copied, then reversed by two swaps. Wire bytes 41
                    // 20 00 00 become 00 00 20 41 and read as 10. G7 keeps up to seven significant
                    // digits and uses a dot as decimal separator.
                    for (j = 0; j < 4; ++j)
                    {
                        b[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    }
                    byte bt = b[3];
                    b[3] = b[0];
                    b[0] = bt;
                    bt = b[2];
                    b[2] = b[1];
                    b[1] = bt;
                    flVal = BitConverter.ToSingle(b, 0);
                    st = "\t" + flVal.ToString("G7",
                        CultureInfo.InvariantCulture) + "\f";
                    break;
                // A single byte needs no reordering.
                case 2:  // byte
                    bt = pByte[3 + arcStructure[Index][k].ParamOffset];
                    st = "\t" + bt.ToString() + "\f";
                    break;
                case 1:  // uint32
                    // uint32 uses the same two-swap reversal as the float case, so wire bytes 00
                    // 00 01 00 read as 256.
                    for (j = 0; j < 4; ++j)
                    {
                        b[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    }
                    bt = b[3];
                    b[3] = b[0];
                    b[0] = bt;
                    bt = b[2];
                    b[2] = b[1];
                    b[1] = bt;
                    uint vv = BitConverter.ToUInt32(b, 0);
                    st = "\t" + vv.ToString() + "\f";
                    break;
                case 3:  // int16
                    // int16 swaps its two bytes and is signed, so wire bytes FF FE read as -2.
                    for (j = 0; j < 2; ++j)
                    {
                        b[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    }
                    bt = b[1];
                    b[1] = b[0];
                    b[0] = bt;
                    short val = BitConverter.ToInt16(b, 0);
                    st = "\t" + val.ToString() + "\f";
                    break;
                // Type-5 entries only mark block boundaries and yield an empty cell.
                case 5:  // пустой
                    st = "\t\f";
                    break;
                case 6:  // строка
                    // The string starts at pByte[3] whatever the entry offset, runs to the first
                    // zero byte, and is decoded with code page 1251. The buffer UnpackAnswer
                    // passes for format 25 is zero beyond the copied reply, so the scan ends there
                    // at the latest.
                    st = "\t" + StringHelper.StringFromBytes(1251, pByte.Skip(3).TakeWhile(c => c != 0).ToArray(), 0) + "\f";
                    break;
                case 7:  // для времени 4
                    // Type 7 is eight bytes: a big-endian int32 whole part followed by a
                    // big-endian float fraction, added as a double. Bytes 00 00 00 0A 3F 00 00 00
                    // give 10 + 0.5, printed with seven decimals as 10.5000000.
                    for (j = 0; j < 8; ++j)                      //  перевернуть
                    {
                        b[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    }
                    bt = b[3];
                    b[3] = b[0];
                    b[0] = bt;
                    bt = b[2];
                    b[2] = b[1];
                    b[1] = bt;
                    // Only the first four bytes have been reversed when ToInt32 runs. The second
                    // four are reversed afterwards and read by ToSingle from index 4.
                    long vf = BitConverter.ToInt32(b, 0);
                    bt = b[7];
                    b[7] = b[4];
                    b[4] = bt;
                    bt = b[6];
                    b[6] = b[5];
                    b[5] = bt;
                    flVal = BitConverter.ToSingle(b, 4);
                    double v = vf + flVal;
                    st = "\t" + v.ToString("f7",
                        CultureInfo.InvariantCulture) + "\f";
                    break;
                // Any other type code, including 4, is read as a big-endian uint16, so 01 2C gives
                // 300.
                default:  // uint16
                    for (j = 0; j < 2; ++j)
                    {
                        b[j] = pByte[3 + j + arcStructure[Index][k].ParamOffset];
                    }
                    bt = b[1];
                    b[1] = b[0];
                    b[0] = bt;
                    ushort vh = BitConverter.ToUInt16(b, 0);
                    st = "\t" + vh.ToString() + "\f";
                    break;
            }
            return st;
        }

        /// <summary>
        /// Decodes a single-variable reply by m_Format into one of the ref outputs and sets
        /// iDataType to name which one, returning 0 or an error code. Reads take the value from
        /// reply byte 2 onward, big-endian. Writes check that the reply repeats the variable code
        /// in bytes 1 and 2 and, for several formats, a count in bytes 3 and 4. They then reparse
        /// the written value that FillRequestWrite left in m_Answer instead of reading it from the
        /// reply.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            byte[] Answer,
            ref int iFlagReadWrite)
        {
            uint iTemp;
            float fTemp = 0;
            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)    // чтение
                    {
                        // The four value bytes start at reply byte 2, so at least six bytes are
                        // required.
                        if (Answer.Length < 6)
                            return 51;  // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Skip(2).Take(4).Reverse() turns the big-endian field into the order
                        // BitConverter reads, so 00 01 00 00 becomes 65536.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else       // запись
                    {
                        if (Answer.Length < 5)
                            return 51;  // неверный формат ответа от прибора

                        // Write confirmations carry the variable code as a 16-bit big-endian value
                        // in bytes 1 and 2. A different code than m_ReadCode returns 53.
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        //  Сравнить код запрошенной переменной с кодом в ответе
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу
                        // Bytes 3 and 4 must equal 2, the count FillRequestWrite places at request
                        // bytes 3 and 4 for this format. UnpackAnswer turns 22 into the Данные
                        // отвергнуты answer.
                        iTemp = Sp3DriverHelper.GetAt(Answer, 3);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (iTemp != 0x02)
                            return 22; // длина данных не соответствует описанию в Спецификации

                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The confirmed value is the text FillRequestWrite stored in m_Answer. If
                        // it cannot be parsed back, 23 is returned.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                    }
                    break;

                case 2: // расчетные устройства ВСТ
                    {
                        // Format 2 is read-only, so iFlagReadWrite is not consulted. It uses the
                        // same four-byte unsigned decoding as a format 1 read.
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    break;

                case 3:  // напряжение на входе,мощность
                    //***************************************************************************
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // Float read: same byte reversal as format 1, then the four bytes are read
                        // as a single-precision value.
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else      // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        // The reply must echo the read code, except at stage 0 of parameters
                        // 1016 to 1024, whose first request goes to the write code.
                        if (myTask.iStage != 0 || myTask.m_ParPar < 1016 || myTask.m_ParPar > 1024)
                        {
                            if (iTemp != myTask.m_ReadCode)
                                return 53; // код переменной в ответе не соответствует запросу
                        }
                        else
                        {
                            if (iTemp != myTask.m_WriteCode)
                                return 53; // код переменной в ответе не соответствует запросу
                        }
                        //
                        iTemp = Sp3DriverHelper.GetAt(Answer, 3);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (iTemp != 0x02)
                            return 22; // длина данных не соответствует описанию в Спецификации 02 - для float

                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // For float writes m_Answer holds the value formatted by
                        // Sp3DriverHelper.Format. At stage 0 of parameters 1016 to 1024 it holds
                        // 0.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                    }
                    break;

                case 4: // расчетные устройства ВСТ
                    //***************************************************************************
                    {
                        // Format 4 is the read-only counterpart of format 3's float read.
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    break;

                case 5:  // состояние модуля
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        // Single-byte variables need four reply bytes. Byte 1 must be 0x02,
                        // otherwise 54 is returned. The value is byte 3, the second of the two
                        // bytes after it, matching the 0 and value bytes FillRequestWrite sends.
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // неверный формат ответа от прибора
                        //
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else      // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // For a write the value is taken from reply byte 4, the position of the
                        // value byte in the request frame.
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;

                case 6:  // состояние модуля
                    //***************************************************************************
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // неверный формат ответа от прибора
                    //
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                    //
                    //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    // Format 6 is the read-only counterpart of format 5's read branch.
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;

                case 7:  // код ошибки
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // неверный формат ответа от прибора
                        //
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54; // 54 (0x36)Один из типов данных не соответствует типу данных запрошенной переменной
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        // The byte is reinterpreted as signed, so 0xFF gives -1.
                        chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else      // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;

                case 8:  // код ошибки
                    //***************************************************************************
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // неверный формат ответа от прибора
                    //
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                    //
                    //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                    iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                    // Format 8 is the read-only counterpart of format 7's read branch.
                    chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 3);
                    break;

                case 9:  // время наработки ПУ
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // неверный формат ответа от прибора
                        //
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Two-byte value from reply bytes 2 and 3, big-endian, so 0E 10 gives
                        // 3600.
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else      // запись
                    {
                        //***************************************************************************
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In a write confirmation the value sits one byte later, in bytes 3 and 4,
                        // where the request frame carried it.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;

                case 10:  // время наработки ПУ
                    //***************************************************************************
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // неверный формат ответа от прибора
                    //
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                    //
                    //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    // Format 10 is the read-only counterpart of format 9's read branch.
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;

                case 11:  // состояние ПУ
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // неверный формат ответа от прибора
                        //
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                            return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // Signed 16-bit read, so FF FF gives -1.
                        shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    }
                    else       // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу
                        //
                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // As for format 9, write confirmations carry the value in bytes 3 and 4.
                        shValue = BitConverter.ToInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                    }
                    break;

                case 12:  // состояние ПУ
                    //***************************************************************************
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // неверный формат ответа от прибора
                    //
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 0x02)
                        return 54; // 54 (0x36) Один из типов данных не соответствует типу данных запрошенной переменной
                    //
                    //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                    iDataType = Sp3DriverDataTypeEnum.t6_Short;
                    // Format 12 is the read-only counterpart of format 11's read branch.
                    shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                    break;

                case 13:  // Версия прибора
                    // A version reply needs only two bytes. When nothing follows them, the version
                    // string is empty.
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 51; // неверный формат ответа от прибора
                    //
                    // преобразовать ответ в строку
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // The version text starts at reply byte 2, ends at the first zero byte, is
                    // decoded with code page 1251, and then passes through
                    // NormalizeGallezaVersion.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    strValue = Sp3DriverHelper.NormalizeGallezaVersion(strValue);
                    break;

                case 14:  // время н/с
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The date-time is read as a raw seconds count here. Algoritm turns it
                        // into text when m_AlgorithmCode is 5.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
                    else       // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        // A date-time write confirmation checks code and count like format 1, then
                        // reparses the seconds count that FillRequestWrite stored in m_Answer.
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу

                        iTemp = Sp3DriverHelper.GetAt(Answer, 3);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (iTemp != 0x02)
                            return 22; // длина данных не соответствует описанию в Спецификации

                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                    }
                    break;

                case 17: //Расчетные устройства ВСТ
                    if (iFlagReadWrite == 0)    // чтение
                    {
                        // Format 17 reads an eight-byte value, so ten reply bytes are needed: a
                        // big-endian int32 whole part in bytes 2 to 5 plus a big-endian float
                        // fraction in bytes 6 to 9. 00 00 00 64 followed by 3E 80 00 00 gives
                        // 100.25.
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51; // неверный формат ответа от прибора
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        fTemp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue += fTemp;
                    }
                    else       // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        // Format 17 writes go to m_WriteCode, so the code is compared with that.
                        // The count must be 4, as FillRequestWrite sends it.
                        if (iTemp != myTask.m_WriteCode)
                            return 53; // код переменной в ответе не соответствует запросу

                        iTemp = Sp3DriverHelper.GetAt(Answer, 3);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (iTemp != 0x04)
                            return 22; // длина данных не соответствует описанию в Спецификации

                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        // The written double is reparsed from m_Answer, where FillRequestWrite
                        // stored whole part plus fraction.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                    }
                    break;

                // Format 29 decodes like format 17. Its writes use m_ReadCode, both in the request
                // and in this check.
                case 29: // расчетные устройства ВСТ
                    if (iFlagReadWrite == 0)    // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        fTemp = BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        dValue += fTemp;
                    }
                    else       // запись
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // неверный формат ответа от прибора

                        //  Сравнить код запрошенной переменной с кодом в ответе
                        iTemp = Sp3DriverHelper.GetAt(Answer, 1);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 2);
                        if (iTemp != myTask.m_ReadCode)
                            return 53; // код переменной в ответе не соответствует запросу

                        iTemp = Sp3DriverHelper.GetAt(Answer, 3);
                        iTemp = (iTemp << 8) + Sp3DriverHelper.GetAt(Answer, 4);
                        if (iTemp != 0x04)
                            return 22; // длина данных не соответствует описанию в Спецификации

                        //  Интерпретировать ответное сообщение в соответствии с выбранным форматом
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                    }
                    break;

                case 28: // Статус
                    if (iFlagReadWrite == 0)   // чтение
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // неверный формат ответа от прибора

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Format 28 extracts one bit of a 32-bit status word, with m_WriteCode as
                        // the bit number. After reversal b[0] is the least significant byte, so
                        // bit 10 is bit 2 of b[1], which is reply byte 4. The result is 0 or 1.
                        byte[] b = Answer.Skip(2).Take(4).Reverse().ToArray();
                        dwValue = (uint)((b[myTask.m_WriteCode / 8] >> (myTask.m_WriteCode % 8)) & 0x01);
                    }
                    break;

                // 2 marks a format this decoder does not know.
                default:
                    return 2;      // нет поддержки формата запроса/ответа
            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded value into text in Value. m_AlgorithmCode 5, 10 and 12 apply fixed
        /// conversions. Any other code formats whichever output iDataType names, using invariant
        /// culture for float and double.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            ref int iFlagReadWrite,
            ref string Value)
        {
            switch (myTask.m_AlgorithmCode)
            {
                case 5: // Дата-время в секундах
                    // Code 5 reads dwValue as a seconds count, the same encoding GetDateForAnswer
                    // decodes from archive records, and prints it without the extra mode.
                    DateTime dt = Sp3DriverHelper.TranslateSecsToDate(in dwValue);
                    Value = Sp3DriverHelper.FormatDateTime(dt, false, 0);
                    break;

                case 10: // время наработки ПУ
                    //***************************************************************************
                    double tf = dwValue;
                    tf /= 3600;
                    Value = tf.ToString("f2", CultureInfo.InvariantCulture);
                    break;

                case 12: // состояние ПУ
                    // Code 12 prints wValue as eight hexadecimal digits with leading zeros, so
                    // 0x00A5 becomes 000000A5.
                    Value = wValue.ToString("X8", CultureInfo.InvariantCulture);
                    break;

                default: // формат определен автоматически
                    // With no algorithm code the type picked by UnpackFormat decides. An unset
                    // iDataType falls to the default branch and returns 9.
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
                            // Doubles use G7, so a large accumulated value such as 12345678.25
                            // prints as 1.234568E+07. SpecAlgoritm uses G14 for parameters 1003
                            // and 1004.
                            Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                            break;

                        default:
                            return 9;    // в ответе получен неизвестный формат переменной
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Handles variables whose unit depends on the metering node settings, which UnpackAnswer
        /// routes here for m_UnitsID 36. m_ParPar 1001 to 1005 pick which unit setting of myUzel
        /// applies. The device value is taken as MPa, m³/h, m³, Gcal or Gcal/h and is scaled when
        /// another unit is configured, with the label written to Unit. Any other m_ParPar returns
        /// 11.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType,
            ref uint dwValue,
            ref float flValue,
            ref byte bValue,
            ref sbyte chValue,
            ref ushort wValue,
            ref short shValue,
            ref string strValue,
            ref double dValue,
            ClientTask myTask,
            UzelDesc myUzel,
            ref int iFlagReadWrite,
            ref string Value,
            ref string Unit)
        {
            switch (myTask.m_ParPar)
            {
                case 1001: // Пирн1…3 Т
                    // Pressure: setting 1 keeps MPa, 2 converts to kgf/cm² with factor 10.197, and
                    // any other value gives bar with factor 10, so 0.6 MPa shows as 6.
                    switch (myUzel.m_iUnits4)
                    {
                        case 1:
                            Unit = "МПа";
                            break;

                        case 2:
                            Unit = "кгс/см2";
                            flValue = flValue * 10.197F;
                            break;

                        default:
                            Unit = "бар";
                            flValue = flValue * 10.0F;
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;

                case 1002: // Gт1...3
                    // Flow: only setting 1 keeps m³/h. Every other value converts to litres per
                    // minute with 1000/60, about 16.666668, so 1.2 m³/h shows as 20.
                    switch (myUzel.m_iUnits5)
                    {
                        case 1:
                            Unit = "м3/ч";
                            break;

                        case 2:
                        default:
                            Unit = "л/мин";
                            flValue = flValue * 16.666668F;
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;

                case 1003: // Mт1...3
                    // Volume uses the double dValue, which UnpackFormat fills for formats 17 and
                    // 29. Litres multiply by 1000, and the G14 text is then passed through
                    // Obrezanie.
                    switch (myUzel.m_iUnits3)
                    {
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

                case 1004:
                    // Heat quantity: setting 1 keeps Gcal, 2 converts to GJ at 4.1868 per Gcal,
                    // and any other value uses factor 1.163. So 2.5 Gcal becomes 10.467 GJ.
                    switch (myUzel.m_iUnits1)
                    {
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

                case 1005: // Qmax…min
                    // Heat power applies the same factors as 1004, in single precision on flValue.
                    switch (myUzel.m_iUnits2)
                    {
                        case 1:
                            Unit = "Гкал/ч";
                            break;

                        case 2:
                            Unit = "ГДж/ч";
                            flValue = flValue * 4.1868F;
                            break;

                        default:
                            Unit = "MU=96";
                            flValue = flValue * 1.163F;
                            break;
                    }
                    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                    break;

                default:
                    return 11;    // неизвестный тип данных
            }
            return 0;
        }

        /// <summary>
        /// Builds a read request frame into Request and returns 0 or an error code. Byte 0 is the
        /// control word: 3 or 4 for variables, 17 for the version, 65 for archive records. For
        /// variable reads it is followed by the 16-bit variable code and a 16-bit count, both
        /// big-endian. Archive formats send a version request when m_mLen and m_mStart are both 0,
        /// and otherwise request a record by date or by record number.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            switch (myTask.m_Format)
            {
                // Функции цифровых переменных nn, nnc , dddd
                // Функции цифровых переменных nnncc
                case 1:
                case 3:
                case 28:
                    // Parameter 1017 asks for a count of 4; the rest of this group ask for 2. For
                    // m_ReadCode 0x0123 the usual frame is 03 01 23 00 02.
                    if (myTask.m_ParPar == 1017)
                    {
                        Request.Add(3);  // Управляющее слово - команда чтения переменных
                        Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);                    // Кол-во переменных
                        Request.Add(4);
                    }
                    else
                    {
                        Request.Add(3);  // Управляющее слово - команда чтения переменных
                        Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);                    // Кол-во переменных
                        Request.Add(2);
                    }
                    break;

                // Функции цифровых переменных N
                case 2:
                case 4:
                    // Formats 2 and 4 read with control word 4 and count 2, the control word
                    // CheckAnswer expects for them.
                    Request.Add(4);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(2);
                    break;

                // Функции цифровых переменных S, SC, NC, NNC
                case 5:
                case 7:
                case 9:
                case 11:
                    // Single-register variables ask for count 1. UnpackFormat then expects reply
                    // byte 1 to be 2.
                    Request.Add(3);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(1);
                    break;

                case 6:
                case 8:
                case 10:
                case 12:
                    // Formats 6, 8, 10 and 12 are the read-only variants and use control word 4.
                    Request.Add(4);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(1);
                    break;

                case 13:
                    // The version request is the control word alone.
                    Request.Add(17);  // Управляющее слово - команда чтения версии ВСТ
                    break;

                case 14: // время н/с
                    // Format 14 reads its seconds count with control word 3 and count 2.
                    Request.Add(3);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(2);
                    break;

                // Функции цифровых переменных M, MM, DM, DMM, DMM(TСРВ-023)
                case 15:
                case 20:
                case 26:
                case 27:
                    // An m_mLen of -1 is rejected with 39 before anything is added to Request.
                    if (myTask.m_mLen != -1)
                    {
                        // Format 27 needs the fourth version character, after ParseVersion, to be
                        // at least 29. Older devices get 501 and no frame.
                        if (myTask.m_Format == 27)
                        {
                            Sp3DriverHelper.ParseVersion(myTask);
                            if (myTask.ver4 < '\u001d') // 29
                                return 501;
                        }
                        if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        {
                            // запрос текущих значений по каждому архиву
                            Request.Add(17);  // Управляющее слово - команда чтения версии ВСТ
                        }
                        else
                        {
                            // The archive request addresses a record by date: mode byte 1, then
                            // seconds, minutes, hours, day, month and a one-byte year. 14:05:30 is
                            // sent as 1E 05 0E. Years 1970 to 1999 are sent as year minus 1900 and
                            // later years as year minus 2000.
                            Request.Add(65); //  Чтение архивных значений
                            Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);                    // Кол-во переменных
                            Request.Add(1);
                            Request.Add(1);  // 1 - последняя дата(начиная с указанной), 2 - порядковый номер записи
                            Request.Add((byte)myTask.taskTime.Second);
                            Request.Add((byte)myTask.taskTime.Minute);
                            Request.Add((byte)myTask.taskTime.Hour);
                            Request.Add((byte)myTask.taskTime.Day);
                            Request.Add((byte)myTask.taskTime.Month);
                            int year = myTask.taskTime.Year;
                            if (year >= 1970 && year <= 1999)
                                Request.Add((byte)(year - 1900));
                            if (year > 1999)
                                Request.Add((byte)(year - 2000));
                            // Years before 1970 cannot be encoded and return 40.
                            if (year < 1970)
                                return 40; //  Запрос архива, который вы пытаетесь получить, не поддерживается в заданном диапазоне времени или номерном интервате
                        }
                    }
                    else
                        return 39;             // Неверное задание параметров функции
                    break;

                // Функции цифровых переменных S, SC
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    if (myTask.m_mLen != -1)
                    {
                        if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        {
                            // запрос текущих значений по каждому архиву
                            Request.Add(17);  // Управляющее слово - команда чтения версии ВСТ
                        }
                        else
                        {
                            // Event and journal records are addressed by number: mode byte 0, then
                            // m_mStart as a 16-bit big-endian record number. Record 5 ends the
                            // frame with 00 00 05.
                            Request.Add(65); // действие или ошибки
                            // For journal format 25 on devices whose fourth version character is
                            // below 29, the variable code is one lower than m_ReadCode.
                            if (myTask.m_Format == 25)
                            {
                                Sp3DriverHelper.ParseVersion(myTask);
                                if (myTask.ver4 < '\u001d') // 29
                                {
                                    Request.Add((byte)((myTask.m_ReadCode - 1) >> 8)); // Код переменной
                                    Request.Add((byte)(myTask.m_ReadCode - 1));
                                }
                                else
                                {
                                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                                    Request.Add((byte)(myTask.m_ReadCode));
                                }
                            }
                            else
                            {
                                Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                                Request.Add((byte)(myTask.m_ReadCode));
                            }
                            Request.Add(0);                    // Кол-во переменных
                            Request.Add(1);
                            Request.Add(0);  // 1 - последняя дата(начиная с указанной), 2 - порядковый номер записи
                            Request.Add((byte)(myTask.m_mStart >> 8));
                            Request.Add((byte)(myTask.m_mStart));  // 1 - последняя запись, 0 - порядковый номер записи
                        }
                    }
                    else
                        return 39;             // Неверное задание параметров функции
                    break;

                //функции цифровых переменных М1, М2,М3,дм1,дм2,дм3
                case 17:
                    // Format 17 reads with control word 4 and count 4, giving the eight-byte
                    // integer-plus-fraction value UnpackFormat decodes.
                    Request.Add(4);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(4);
                    break;

                case 29:
                    // Format 29 asks for the same eight bytes with control word 3.
                    Request.Add(3);  // Управляющее слово - команда чтения переменных
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);                    // Кол-во переменных
                    Request.Add(4);
                    break;

                case 18: // -	накопленные значения для расчетных устройств
                    if (myTask.m_mLen != -1)
                    {
                        if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        {
                            Request.Add(17);  // Управляющее слово - команда чтения переменных
                        }
                        else
                        {
                            // Format 18 reads several archive variables in successive stages. The
                            // high code byte is fixed at 0. The low byte is m_ReadCode + 3 ×
                            // iStage for stages 0 to 3 and m_ReadCode + 18 at stage 4. With
                            // m_ReadCode 1 the stages request 1, 4, 7, 10 and 19.
                            Request.Add(65); //  Чтение архивных значений
                            Request.Add(0);  // Код переменной 
                            if (myTask.iStage == 4)
                                Request.Add((byte)(myTask.m_ReadCode + 18));
                            else
                                Request.Add((byte)(myTask.m_ReadCode + 3 * myTask.iStage));
                            Request.Add(0);                    // Кол-во переменных
                            Request.Add(1);
                            Request.Add(1);  // 1 - последняя дата(начиная с указанной), 2 - порядковый номер записи
                            Request.Add((byte)myTask.taskTime.Second);
                            Request.Add((byte)myTask.taskTime.Minute);
                            Request.Add((byte)myTask.taskTime.Hour);
                            Request.Add((byte)myTask.taskTime.Day);
                            Request.Add((byte)myTask.taskTime.Month);
                            int year = myTask.taskTime.Year;
                            if (year >= 1970 && year <= 1999)
                                Request.Add((byte)(year - 1900));
                            if (year > 1999)
                                Request.Add((byte)(year - 2000));
                            if (year < 1970)
                                return 40; //  Запрос архива, который вы пытаетесь получить, не поддерживается в заданном диапазоне времени или номерном интервате 
                        }
                    }
                    else
                        return 39;             // Неверное задание параметров функции
                    break;

                case 19:  // накопленные значения для расчетных устройств D
                    if (myTask.m_mLen != -1)
                    {
                        if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                        {
                            Request.Add(17);  // Управляющее слово - команда чтения переменных
                        }
                        else
                        {
                            Request.Add(65); //  Чтение архивных значений
                            Request.Add(0);  // Код переменной
                            // Format 19 follows the same stage scheme and adds stage 5. There the
                            // variable is 9 on devices whose fourth version character is below 29
                            // and 21 otherwise, whatever m_ReadCode is.
                            if (myTask.iStage == 4)
                                Request.Add((byte)(myTask.m_ReadCode + 18));
                            else if (myTask.iStage == 5)
                            {
                                Sp3DriverHelper.ParseVersion(myTask);
                                if (myTask.ver4 < '\u001d') // 29
                                    Request.Add(9);
                                else
                                    Request.Add(21);
                            }
                            else
                                Request.Add((byte)(myTask.m_ReadCode + 3 * myTask.iStage));
                            Request.Add(0);                        // Кол-во переменных
                            Request.Add(1);
                            Request.Add(1);  // 1 - последняя дата(начиная с указанной), 2 - порядковый номер записи
                            Request.Add((byte)myTask.taskTime.Second);
                            Request.Add((byte)myTask.taskTime.Minute);
                            Request.Add((byte)myTask.taskTime.Hour);
                            Request.Add((byte)myTask.taskTime.Day);
                            Request.Add((byte)myTask.taskTime.Month);
                            int year = myTask.taskTime.Year;
                            if (year >= 1970 && year <= 1999)
                                Request.Add((byte)(year - 1900));
                            if (year > 1999)
                                Request.Add((byte)(year - 2000));
                            if (year < 1970)
                                return 40; //  Запрос архива, который вы пытаетесь получить, не поддерживается в заданном диапазоне времени или номерном интервате 
                        }
                    }
                    else
                        return 39;             // Неверное задание параметров функции
                    break;
                // Any format not listed returns 2 and adds nothing to Request.
                default:
                    return 2;   // нет поддержки формата запроса/ответа
            }
            //
            return 0;		// все хорошо
        }

        /// <summary>
        /// Builds a write frame and stores the value being written, as text, in myTask.m_Answer,
        /// where UnpackFormat reads it back after the device confirms. Commas in NewValue become
        /// dots first. For parameters 1001, 1002 and 1005 the value is converted from the task's
        /// measure unit to MPa, m³/h or Gcal/h, the units SpecAlgoritm treats as the device's own.
        /// A parse failure, a missing unit or an exception there returns 13.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Преобразовать NewValue->myTask->m_Answer

            NewValue = NewValue.Replace(",", ".");

            try
            {
                switch (myTask.m_ParPar)
                {
                    case 1001:
                        if ((!Sp3DriverHelper.Scanf(NewValue, out float fVal)) ||
                            (parameters.EquipTask.MeasureUnit == null)
                           )
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(fVal,
                                    parameters.EquipTask.MeasureUnit.Type,
                                    MeasureUnitTypeEnum.MegaPascal));
                        break;

                    case 1002:
                        if ((!Sp3DriverHelper.Scanf(NewValue, out float fVal1)) || (parameters.EquipTask.MeasureUnit == null))
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(fVal1,
                                    parameters.EquipTask.MeasureUnit.Type,
                                    MeasureUnitTypeEnum.MeterCubicHour));

                        break;

                    case 1005:
                        if ((!Sp3DriverHelper.Scanf(NewValue, out float fVal2)) || (parameters.EquipTask.MeasureUnit == null))
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(fVal2,
                                    parameters.EquipTask.MeasureUnit.Type,
                                    MeasureUnitTypeEnum.GigaCaloriePerHour));
                        break;
                }
            }
            catch
            {
                return 13;    // невозможно записать параметр с указанными атрибутами
            }

            uint dwValue;
            float flValue;
            ushort wValue;
            //
            switch (myTask.m_Format)
            {
                //Функции цифровых переменных N
                case 1:
                    // Подготовить фрейм запроса
                    // Запись Переменных 
                    Request.Add(16);
                    // Format 1 writes a 32-bit unsigned value big-endian after count 2 and byte
                    // count 4. Writing 1000 to code 0x0010 yields 10 00 10 00 02 04 00 00 03 E8.
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    Request.Add(0);  // Кол-во переменных
                    Request.Add(2);
                    Request.Add(4);
                    // 
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    //
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)(dwValue));
                    myTask.m_Answer = dwValue.ToString();
                    break;

                //Функции цифровых переменных nn, nnc
                case 3:
                    // и запись их значений.
                    if ((myTask.m_ParPar >= 1016) && (myTask.m_ParPar <= 1024))
                        if (myTask.iStage != 0)
                        {
                            // Подготовить фрейм запроса
                            //Запись Переменных 
                            Request.Add(16);
                            // For parameters 1016 to 1024 at any stage after 0, the float goes to
                            // m_ReadCode. UnpackFormat checks that code in the confirmation.
                            Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                            Request.Add((byte)(myTask.m_ReadCode));
                            Request.Add(0);  // Кол-во переменных
                            Request.Add(2);
                            Request.Add(4);
                            if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                                return 13;    // невозможно записать параметр с указанными атрибутами
                            // GetBytes plus Reverse sends the float most significant byte first,
                            // so 1.5 becomes 3F C0 00 00.
                            Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                            myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                        }
                        else
                        {
                            // Подготовить фрейм запроса
                            // запись Переменных 
                            Request.Add(16);
                            // At stage 0 of parameters 1016 to 1024, NewValue is not sent. Four
                            // zero bytes go to m_WriteCode and m_Answer records 0, which
                            // UnpackFormat reparses after the confirmation.
                            Request.Add((byte)(myTask.m_WriteCode >> 8)); // Код переменной
                            Request.Add((byte)(myTask.m_WriteCode));
                            Request.Add(0);  // Кол-во переменных
                            Request.Add(2);
                            Request.Add(4);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                            myTask.m_Answer = Sp3DriverHelper.Format((float)0);
                        }
                    else
                    {
                        // Подготовить фрейм запроса
                        //Запись Переменных 
                        Request.Add(16);
                        Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);  // Кол-во переменных
                        Request.Add(2);
                        Request.Add(4);
                        //  
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        //
                        Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                        myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    }
                    break;

                //Функции цифровых переменных S
                case 5:
                    //Подготовить фрейм запроса
                    // Запись Переменных 
                    Request.Add(6);
                    // Format 5 uses control word 6 with a two-byte value: 0, then the low byte of
                    // the parsed number. 300 is sent as 00 2C.
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    // 
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    //
                    Request.Add(0);
                    Request.Add((byte)dwValue);
                    break;

                // Функции цифровых переменных SC
                case 7:
                    // Подготовить фрейм запроса
                    // Запись Переменной 
                    Request.Add(6);
                    // Format 7 builds the same single-byte frame as format 5.
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    // Значение переменной 
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    //
                    Request.Add(0);
                    Request.Add((byte)dwValue);
                    break;

                // Функции цифровых переменных NC
                case 9:
                    // Подготовить фрейм запроса
                    //Запись Переменной 
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    // Значение переменной 
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    // Only the low 16 bits are sent, so 70000 (0x11170) goes out as 11 70.
                    wValue = (ushort)(dwValue & 0xffff);
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)(wValue));
                    break;

                // Функции цифровых переменных NNC
                case 11:
                    // Подготовить фрейм запроса
                    //Запись Переменной 
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_ReadCode));
                    // Значение переменной 
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    // Format 11 sends the same two-byte form as format 9.
                    wValue = (ushort)(dwValue & 0xffff);
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)(wValue));
                    break;

                // время н/с
                case 14:
                    //и запись их значений.
                    {
                        // Подготовить фрейм запроса
                        //Запись Переменних 
                        Request.Add(16);
                        Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);  // Кол-во переменных
                        Request.Add(2);
                        Request.Add(4);
                        // 
                        if (!Sp3DriverHelper.Scanf(NewValue, out DateTime dtVal))
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        // Format 14 parses a date-time and sends it as the seconds count that
                        // TranslateSecsToDate turns back into a date when reading.
                        dwValue = Sp3DriverHelper.DateToSecs(in dtVal);
                        //
                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        myTask.m_Answer = Sp3DriverHelper.Format(dwValue);
                    }
                    break;

                // Функции цифровых переменных M1, M2, M3, DM, DM2, DM3
                case 17:
                    // и запись их значений.
                    if (myTask.m_WriteCode == 0)
                        return 38;   // запись переменной невозможна
                    //
                    // Подготовить фрейм запроса
                    //Запись Переменных 
                    Request.Add(16);
                    // Format 17 writes to m_WriteCode with count 4 and byte count 8: the whole
                    // part as uint32, then the fraction as float, both big-endian. 123.75 goes out
                    // as 00 00 00 7B then 3F 40 00 00. A zero m_WriteCode has already returned 38.
                    Request.Add((byte)(myTask.m_WriteCode >> 8)); // Код переменной
                    Request.Add((byte)(myTask.m_WriteCode));
                    Request.Add(0);  // Кол-во переменных
                    Request.Add(4);
                    Request.Add(8);
                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;    // невозможно записать параметр с указанными атрибутами
                    //
                    dwValue = (uint)flValue;
                    flValue -= dwValue;
                    Request.AddRange(BitConverter.GetBytes(dwValue).Reverse().ToArray());
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(dwValue + flValue);
                    break;

                //Функции цифровых переменных M3, DM3
                case 29:
                    // и запись их значений.
                    {
                        // Подготовить фрейм запроса
                        //Запись Переменных 
                        Request.Add(16);
                        // Format 29 sends the same eight-byte value as format 17, but to
                        // m_ReadCode, which UnpackFormat also checks for this format.
                        Request.Add((byte)(myTask.m_ReadCode >> 8)); // Код переменной
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add(0);  // Кол-во переменных
                        Request.Add(4);
                        Request.Add(8);
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                            return 13;    // невозможно записать параметр с указанными атрибутами
                        //
                        dwValue = (uint)flValue;
                        flValue -= dwValue;
                        Request.AddRange(BitConverter.GetBytes(dwValue).Reverse().ToArray());
                        Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                        myTask.m_Answer = Sp3DriverHelper.Format(dwValue + flValue);
                    }
                    break;

                // Formats without a write frame, including every archive and journal format,
                // return 38.
                default:
                    return 38;
            }

            return 0;	// все хорошо
        }

        /// <summary>
        /// Decodes one reply into myTask.m_Answer and returns 0 or an error code. Archive and
        /// journal formats are parsed here against arcStructure. Formats 18 and 19 gather several
        /// replies in pAddStruct.pVerificationBuffer before emitting one row. Other formats go
        /// through CheckAnswer, UnpackFormat, then Algoritm or SpecAlgoritm, and end as tab, value,
        /// tab, unit, form feed. bClear is set true whenever iStage advances to ask for another
        /// reply, and false when the answer is final.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;
            // curPos is reused as a byte index, an arcStructure row index and a unit table index
            // in different branches.
            int curPos = 0;
            int res;
            string Value = null, Units_SI = null;
            // pAddStruct carries pVerificationBuffer between calls. Formats 18 and 19 keep it
            // across stages; single-record archive formats replace it for each reply.
            DOPSTRUCT pFac = myTask.pAddStruct;	// д-н д-х структуры
            // ver4 is tested both as the character 'X' and numerically against 29. For formats
            // other than 18 and 19, 'X' returns the existing m_Answer with a leading colon and
            // leaves the reply undecoded.
            char ff = (char)myTask.ver4;
            if (myTask.m_Format != 18 && myTask.m_Format != 19 &&
                ff == 'X')
            {
                myTask.m_Answer = ":" + myTask.m_Answer;
                myTask.bClear = false;
                return (0);
            }

            // Archive and journal formats skip this check. For them, GetDateForAnswer examines the
            // error bit and the length byte per record.
            if (myTask.m_Format != 18 && myTask.m_Format != 15 &&
                myTask.m_Format != 19 && myTask.m_Format != 20 &&
                myTask.m_Format != 21 && myTask.m_Format != 22 &&
                myTask.m_Format != 23 && myTask.m_Format != 24 &&
                myTask.m_Format != 25 && myTask.m_Format != 26 &&
                myTask.m_Format != 27)
            {
                //  Проверить данные в ответном сообщении на соответствие управляющему слову
                res = CheckAnswer(myTask.m_Format,
                                               Answer,
                                               iFlagReadWrite,
                                               myTask.m_mLen,
                                               myTask.m_mStart
                                             );

                //  Перехватить сообщение об ошибке
                if ((res == 50) || (res == 60))     // // запрос слишком длинный или за запрошенный период нет данных в архиве
                {
                    // Code 60 for format 15 or 16 still produces a row: the requested date, the
                    // DopUkazatel cell and Нет данных, returned as success.
                    if (res == 60)
                    {
                        if (myTask.m_Format == 15 || myTask.m_Format == 16)
                        {
                            string pret = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);
                            pret += "\tDopUkazatel\f";
                            pret += "\tНет данных\f";
                            myTask.m_Answer = pret;
                            myTask.bClear = false;
                            return 0; // нет данных
                        }
                    }

                    //  в результате чтения ответом будет являться строка
                    //  "Функция не поддерживается" (Теплосчетчик)
                    if (iFlagReadWrite == 0)
                    {
                        // Any other 50 or 60 becomes a text answer. Reads return 101 with Функция
                        // не поддерживается; writes return 100 with Данные отвергнуты.
                        myTask.m_Answer = "\tФункция не поддерживается\f";
                        myTask.bClear = false;
                        return 101;
                    }

                    //  в результате записи ответом будет являться строка "Данные отвергнуты" (Теплосчетчик)
                    myTask.m_Answer = "\tДанные отвергнуты\f";
                    myTask.bClear = false;
                    return 100;
                }
                else if (res != 0)
                    return res;
            }
            //
            //
            if (myTask.m_Format == 15 || myTask.m_Format == 20 ||
                myTask.m_Format == 26 || myTask.m_Format == 27)
            {
                // With m_mLen and m_mStart both 0 the reply answers the version request. Its text
                // runs from byte 2 up to a zero or line feed and never reaches the last two bytes.
                // It sets the version, and FillStruct then writes the header.
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    string pret = "";
                    int l = Answer.Length;
                    for (curPos = 2; curPos < l - 2; ++curPos)    // длина
                    {
                        if (Answer[curPos] == 0 || Answer[curPos] == 10)
                            break;
                        pret += (char)Answer[curPos];
                    }
                    // определить полную версию прибора
                    Sp3DriverHelper.FillVersionGalleza(myTask, pret);
                    FillStruct(myTask);
                }
                else
                {
                    // For a record, the reply is copied into a fresh buffer one byte further on,
                    // with 1 at index 0, so the decoders' pByte[3 + offset] lands on reply byte 2
                    // + offset. The buffer is ten bytes longer than the reply and stays zero
                    // beyond it.
                    int l = Sp3DriverHelper.GetSize(Answer);
                    pFac.pVerificationBuffer = new byte[l + 10];
                    var mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    myTask.m_Answer = "";
                    mypFac[0] = 1;

                    for (int i = 0; i < l; ++i)
                    {
                        mypFac[i + 1] = Sp3DriverHelper.GetAt(Answer, i);
                    }
                    bool bRes = false;
                    // The format number is passed as i. Format 15 therefore expects length 172, 20
                    // expects 18, 26 expects 78 and 27 expects 246.
                    string pStr = GetDateForAnswer(mypFac, myTask, myTask.m_Format, ref bRes);
                    string str = pStr;
                    if (myTask.m_Format == 15)
                        curPos = 1;
                    else if (myTask.m_Format == 20)
                        curPos = 2;
                    else if (myTask.m_Format == 26)
                        curPos = 5;
                    else
                        curPos = 6;

                    int m = 0;
                    for (; m < arcStructure[curPos].Length; ++m)
                    {
                        if (arcStructure[curPos][m].ParamName == "")
                            break;
                        //
                        string pS;
                        // When the date check failed, every field becomes an empty cell, so the
                        // column count still matches the header.
                        if (bRes == false)
                            pS = "\t\f";
                        else
                            pS = GetValueFromAnswer(mypFac, curPos, m);
                        str += pS;
                    }
                    myTask.m_Answer += str;
                }
                myTask.bClear = false;
                //
                return 0; // конец разбора ответа
            }
            //
            //
            if (myTask.m_Format == 21 || myTask.m_Format == 22 ||
                myTask.m_Format == 23 || myTask.m_Format == 24)
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    string pret = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    // определить полную версию прибора
                    Sp3DriverHelper.FillVersionGalleza(myTask, pret);
                    FillStruct(myTask);
                }
                else
                {
                    int l = Sp3DriverHelper.GetSize(Answer);
                    pFac.pVerificationBuffer = new byte[l + 10];
                    var mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    myTask.m_Answer = "";
                    mypFac[0] = 1;

                    for (int i = 0; i < l; ++i)
                    {
                        mypFac[i + 1] = Sp3DriverHelper.GetAt(Answer, i);
                    }
                    // Event rows begin with the record number m_mStart and a DopUkazatel cell,
                    // followed by the date and the row 3 value, a uint16 at offset 4.
                    string pStr = "\t" + myTask.m_mStart.ToString() + "\f" + "\tDopUkazatel\f";
                    bool bRes = false;
                    string str = GetDateForAnswer(mypFac, myTask, myTask.m_Format, ref bRes);
                    pStr += str;
                    switch (myTask.m_Format)
                    {
                        case 21: // 16 последних НС
                        case 22: // 16 последних С
                        case 23: // 16 последних О
                        case 24: // 16 последних Р
                            curPos = 3;
                            break;
                        default:  // Журнал действий
                            curPos = 4;
                            break;
                    }

                    int m = 0;
                    for (; m < arcStructure[curPos].Length; ++m)
                    {
                        if (arcStructure[curPos][m].ParamName == "")
                            break;
                        //
                        string pS;
                        if (bRes == false)
                            pS = "\t\f";
                        else
                            pS = GetValueFromAnswer(mypFac, curPos, m);
                        pStr += pS;
                    }
                    myTask.m_Answer += pStr;
                }
                myTask.bClear = false;
                //
                return 0; // конец разбора ответа
            }
            //
            //
            if (myTask.m_Format == 25)
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    string pret = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    // определить полную версию прибора
                    Sp3DriverHelper.FillVersionGalleza(myTask, pret);
                    FillStruct(myTask);
                }
                else
                {
                    int l = Sp3DriverHelper.GetSize(Answer);
                    pFac.pVerificationBuffer = new byte[l + 10];
                    var mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    myTask.m_Answer = "";
                    mypFac[0] = 1;

                    for (int i = 0; i < l; ++i)
                    {
                        mypFac[i + 1] = Sp3DriverHelper.GetAt(Answer, i);
                    }
                    // Journal records get no date check. The row 4 text is decoded unconditionally
                    // after the record number.
                    string pStr = "\t" + myTask.m_mStart.ToString() + "\f" + "\tDopUkazatel\f";
                    curPos = 4;

                    int m = 0;
                    for (; m < arcStructure[curPos].Length; ++m)
                    {
                        if (arcStructure[curPos][m].ParamName == "")
                            break;
                        //
                        string pS = GetValueFromAnswer(mypFac, curPos, m);
                        pStr += pS;
                    }
                    myTask.m_Answer += pStr;
                }
                myTask.bClear = false;
                //
                return 0; // конец разбора ответа
            }
            //
            if (myTask.m_Format == 18)
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    if (ff == 'X')
                    {
                        myTask.m_Answer = ":" + myTask.m_Answer;
                        myTask.bClear = false;
                        return (0);
                    }
                    string pret = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    // определить полную версию прибора
                    Sp3DriverHelper.FillVersionGalleza(myTask, pret);
                    FillStruct(myTask);
                }
                else
                {
                    //
                    int AllSize = 177;
                    // Row 0 of arcStructure is the combined layout for format 18.
                    curPos = 0;// - для часов
                    int l = Sp3DriverHelper.GetSize(Answer);
                    if (pFac.pVerificationBuffer == null)
                        pFac.pVerificationBuffer = new byte[1024];
                    var mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    switch (myTask.iStage)
                    {
                        case 0:
                            mypFac.Offset = 0;
                            break;
                        case 1:
                            mypFac.Offset += AllSize;
                            break;
                        case 2:
                            mypFac.Offset += 2 * AllSize;
                            break;
                        case 3:
                            mypFac.Offset += 3 * AllSize;
                            break;
                        case 4:
                            mypFac.Offset += 3 * AllSize + 23;
                            break;
                        default:
                            myTask.bClear = false;
                            return 0;
                    }
                    if (l > AllSize)
                        l = AllSize;
                    // In 'X' mode the marker byte is the device's physical address instead of 1.
                    if (ff == 'X')
                        mypFac[0] = (byte)(myTask.EqPhAdr);
                    else
                        mypFac[0] = 1;
                    for (int i = 0; i < l; ++i)
                    {
                        mypFac[i + 1] = Sp3DriverHelper.GetAt(Answer, i);
                    }
                    mypFac[AllSize - 2] = 0;
                    mypFac[AllSize - 1] = 0;
                    // Stages 0 to 3 only store their reply. Advancing iStage with bClear true
                    // leads to the next request, whose variable code FillRequestRead derives from
                    // iStage.
                    switch (myTask.iStage)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            myTask.bClear = true;
                            ++myTask.iStage;
                            return 0;
                    }
                    //
                    if (ff == 'X')
                    {
                        // In 'X' mode the first 637 bytes of the buffer (531 + 23 + 83) are
                        // returned as hexadecimal text after a colon instead of decoded values.
                        myTask.m_Answer = ":";
                        for (int i = 0; i < 637; ++i)
                        {
                            myTask.m_Answer += pFac.pVerificationBuffer[i].ToString("X2");
                        }
                        myTask.bClear = false;
                        return (0);
                    }
                    //
                    string str, DNE = "\tНет данных\f";
                    myTask.m_Answer = "";
                    mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    // Decoding starts with the stage 3 slot at 531, whose 18-byte block fills the
                    // first four columns. It then returns to slot 0 for the three 172-byte blocks
                    // and ends with the 78-byte block at 554.
                    mypFac.Offset = 3 * AllSize;
                    l = 0;
                    bool bRes = false;
                    for (int m = 0; m < 5; ++m)
                    {
                        // m doubles as the block index for GetDateForAnswer, which derives the
                        // expected length byte from it.
                        string pStr = GetDateForAnswer(mypFac, myTask, m, ref bRes);
                        //
                        str = pStr;
                        //
                        for (; l < arcStructure[curPos].Length; ++l)
                        {
                            if (arcStructure[curPos][l].ParamName == "")
                                break;
                            // A type-5 entry ends the current block. l moves past it so the next
                            // block resumes at the following column; that entry's column is filled
                            // by the next block's date string.
                            if (arcStructure[curPos][l].ParamType == 5)
                            {
                                l++;
                                break;
                            }
                            string pS;
                            if (bRes == false)
                                pS = "\t\f";
                            else
                            {
                                pS = GetValueFromAnswer(mypFac, curPos, l);
                                // A block with an accepted date clears DNE, so Нет данных is
                                // appended only when all five blocks were rejected.
                                DNE = "";
                            }
                            //                                  	  
                            str += pS;
                        }
                        //
                        switch (m)
                        {
                            case 0:
                                mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                                break;
                            case 3:
                                mypFac.Offset += AllSize + 23;
                                break;
                            default:
                                mypFac.Offset += AllSize;
                                break;
                        }
                        //
                        myTask.m_Answer += str;
                    }
                    //
                    myTask.m_Answer += DNE;
                    //
                    //
                }
                myTask.bClear = false;
                return 0;
            }
            //
            if (myTask.m_Format == 19)
            {
                if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
                {
                    if (ff == 'X')
                    {
                        myTask.m_Answer = ":" + myTask.m_Answer;
                        myTask.bClear = false;
                        return (0);
                    }
                    string pret = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    // определить полную версию прибора
                    Sp3DriverHelper.FillVersionGalleza(myTask, pret);
                    FillStruct(myTask);
                }
                else
                {
                    // Format 19 adds a sixth reply. Slots are 177 bytes at 0, 177 and 354, then 23
                    // bytes at 531, 83 at 554 and 251 at 637, 888 bytes in all. Each copy is cut
                    // to its slot size before the last two slot bytes are zeroed.
                    curPos = 7;
                    int AllSize = 177;
                    int l = Sp3DriverHelper.GetSize(Answer);
                    if (pFac.pVerificationBuffer == null)
                        pFac.pVerificationBuffer = new byte[1024];
                    var mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                    switch (myTask.iStage)
                    {
                        case 0:
                            mypFac.Offset = 0;
                            break;
                        case 1:
                            mypFac.Offset += AllSize;
                            break;
                        case 2:
                            mypFac.Offset += 2 * AllSize;
                            break;
                        case 3:
                            mypFac.Offset += 3 * AllSize;
                            AllSize = 23;
                            break;
                        case 4:
                            mypFac.Offset += 3 * AllSize + 23;
                            AllSize = 83;
                            break;
                        case 5:
                            mypFac.Offset += 3 * AllSize + 23 + 83;
                            AllSize = 251;
                            break;
                    }
                    if (l > AllSize)
                        l = AllSize;
                    if (ff == 'X')
                        mypFac[0] = (byte)(myTask.EqPhAdr);
                    else
                        mypFac[0] = 1;
                    for (int i = 0; i < l; ++i)
                    {
                        mypFac[i + 1] = Sp3DriverHelper.GetAt(Answer, i);
                    }
                    mypFac[AllSize - 2] = 0;
                    mypFac[AllSize - 1] = 0;
                    // Stages 0 to 4 store their reply and advance. Stage 5 falls through to
                    // decoding.
                    switch (myTask.iStage)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            myTask.bClear = true;
                            ++myTask.iStage;
                            return 0;
                    }
                    //
                    Sp3DriverHelper.ParseVersion(myTask);
                    // ParseVersion runs first because ver4 is tested against 'X' here and against
                    // 29 in the block loop.
                    if (ff == 'X')
                    {
                        myTask.m_Answer = ":";
                        mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                        for (int i = 0; i < 888; ++i)
                        {
                            myTask.m_Answer += mypFac[i].ToString("X2");
                        }
                    }
                    else
                    {
                        //
                        string str, DNE = "\tНет данных\f";
                        myTask.m_Answer = "";
                        mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                        // Block offsets follow format 18 up to block 4. Block 5 then reads the
                        // 246-byte record at 637 after a further step of 83.
                        mypFac.Offset += 3 * 177;
                        l = 0;
                        bool bRes = false;
                        for (int m = 0; m < 6; ++m)
                        {
                            string pStr = GetDateForAnswer(mypFac, myTask, m, ref bRes);
                            //
                            str = pStr;
                            //
                            if (myTask.ver4 < '\u001d' && m == 5) // 29
                            {
                                // Devices below version character 29 were asked for variable 9 at
                                // stage 5. Block 5 keeps its date but all of its columns stay
                                // empty.
                                for (; l < arcStructure[curPos].Length; ++l)
                                {
                                    if (arcStructure[curPos][l].ParamName == "")
                                        break;
                                    str += "\t\f";
                                }
                            }
                            else
                            {
                                for (; l < arcStructure[curPos].Length; ++l)
                                {
                                    if (arcStructure[curPos][l].ParamName == "")
                                        break;
                                    if (arcStructure[curPos][l].ParamType == 5)
                                    {
                                        l++;
                                        break;
                                    }
                                    string pS;
                                    if (bRes == false)
                                        pS = "\t\f";
                                    else
                                    {
                                        pS = GetValueFromAnswer(mypFac, curPos, l);
                                        DNE = "";
                                    }
                                    //                                  	  
                                    str += pS;
                                }
                            }
                            switch (m)
                            {
                                case 0:
                                    mypFac = new VspSpan<byte>(pFac.pVerificationBuffer);
                                    break;
                                case 3:
                                    mypFac.Offset += 177 + 23;
                                    break;
                                case 4:
                                    mypFac.Offset += 83;
                                    break;
                                default:
                                    mypFac.Offset += 177;
                                    break;
                            }
                            //
                            myTask.m_Answer += str;
                        }
                        //
                        myTask.m_Answer += DNE;
                    }
                    //
                }
                myTask.bClear = false;
                return 0; 	// конец разбора ответа
            }
            //
            //
            res = UnpackFormat(ref iDataType, ref dwValue,
                ref flValue,
                ref bValue,
                ref chValue,
                ref wValue,
                ref shValue,
                ref strValue,
                ref dValue,
                myTask,
                Answer, ref iFlagReadWrite);
            //
            //===========================================================
            //  Функции ReadVar и WriteVar возвращают код ошибки для всех событий. 
            //  Отвергнутый сервером Данные не всегда являются ошибкой. 
            //  Обрабатывайте ситуацию только если функция ReadVar вернула 22.
            //
            if (res == 22)
            {
                // Only 22, a wrong count in a write confirmation, becomes the Данные отвергнуты
                // answer with 100. Other nonzero codes are returned unchanged.
                myTask.m_Answer = "\tДанные отвергнуты\f";
                myTask.bClear = false;
                return 100; // Данные отвергнуты по SP3
            }
            else if (res != 0)
                return res;
            //  Если значение является измерением, преобразовать полученный код в 
            //  строку согласно значению атрибута Units.
            //  Алгоритм поиска единиц измерения
            if (myTask.m_UnitsID != 36)       // Если у переменной определены единицы измерения.  
            {
                // Looks up the SI unit name by m_UnitsID. If the loop runs off the end, curPos
                // equals the size and 6 is returned.
                for (curPos = 0; curPos < Sp3DriverHelper.GetSize(Units); ++curPos)
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, curPos).m_UnitsID)
                    {
                        Units_SI = Sp3DriverHelper.GetAt(Units, curPos).m_sUnitsSI;
                        break;
                    }

                if (curPos == Sp3DriverHelper.GetSize(Units))
                    return 6;           // код единицы измерения за границами диапазона

                //       исполняйте алгоритм
                res = Algoritm(ref iDataType,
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
                    ref Value);
                //
                if (res != 0)
                    return res;   // ошибка
            }
            else if (myTask.m_UnitsID == 36)
            {
                // SPECIAL USTRO - ALGORITH par=1001-1005
                // особый алгоритм и определение единицы измерения
                res = SpecAlgoritm(ref iDataType,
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
                    ref Units_SI);
                //
                if (res != 0)
                    return res;   // ошибка
            }
            //VALUE BUILD
            switch (myTask.m_ParPar)
            {
                //  Надо прочитать описательное поле и взять точки перехвата.
                case 1016:
                case 1017:
                case 1018:
                case 1019:
                case 1020:
                case 1021:
                case 1022:
                case 1023:
                case 1024:
                    if (iFlagReadWrite == 0)    // чтение
                    {
                        // Parameters 1016 to 1024 take two replies. On a read, stage 0 keeps its
                        // formatted Value in m_Answer and asks for another reply. At stage 1 that
                        // text is parsed back and added to dValue from the current reply to give
                        // the reported value.
                        if (myTask.iStage == 0)
                        {
                            myTask.m_Answer = Value;
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;    // конец разбора ответа
                        }
                        else if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out float fVal))
                            return 23; // неверный формат данных или тип данных не соответствует описанию в Спецификации
                        //       fVal - смещение перехвата:
                        else
                        {
                            // The sum is printed with G7 and followed by the unit in the usual
                            // value-unit cell.
                            double dVal = fVal + dValue;
                            myTask.m_Answer = "\t" + dVal.ToString("G7", CultureInfo.InvariantCulture) + "\t" + Units_SI + "\f";
                            myTask.bClear = false;
                            return 0;    // конец разбора ответа
                        }
                    }
                    else       // запись
                    {
                        // On a write, stage 0 confirms the zero written to m_WriteCode and
                        // produces no answer. Stage 1 reports the written value from Value with
                        // its unit.
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;    // конец разбора ответа
                        }
                        else
                        {
                            myTask.m_Answer = "\t" + Value + "\t" + Units_SI + "\f";
                            myTask.bClear = false;
                            return 0;    // конец разбора ответа
                        }
                    }
                default:
                    {
                        // Other single-variable answers become one cell holding value and unit,
                        // and the task is marked finished.
                        myTask.m_Answer = "\t" + Value + "\t" + Units_SI + "\f";
                        myTask.bClear = false;
                        return 0;    // конец разбора ответа
                    }
            }
        }
    }
}
