/*
 * Builds Modbus-style request bodies for one device and turns its answers back into tab-separated
 * text in myTask.m_Answer. FillRequestRead and FillRequestWrite build a request from m_Format,
 * m_ReadCode and the task time. UnpackAnswer checks the answer's first byte, decodes one typed
 * value through UnpackFormat and formats it with Algoritm or SpecAlgoritm. Archive formats 15, 17
 * and 18 run in stages counted by myTask.iStage: a register write that sets the wanted date, then
 * block reads. Those reads are copied into pAddStruct.pVerificationBuffer and decoded field by
 * field through the arcStructure tables. The request builders and UnpackAnswer branch on the same
 * iStage, so each UnpackAnswer call that advances it must come before the next FillRequestRead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Sp3Driver subclass that overrides UnpackAnswer, FillRequestWrite and FillRequestRead. Its
    /// only field is the arcStructure tables, so every value that must last from one request to the
    /// next lives on the ClientTask and its pAddStruct.
    /// </summary>
    internal class Sp3Driver_Tv7 : Sp3Driver
    {
        /// <summary>
        /// Status codes of the checks; Sp3Driver_Tv7M returns the same numbers from the same checks.
        /// </summary>
        private enum Errors
        {
            /// <summary>
            /// Zero is the only success value. These codes are returned as ints next to the literal
            /// codes the methods use themselves: 6, 13, 38, 40, 100 and 101.
            /// </summary>
            NoError = 0,
            Format = 2,
            Algoritm = 9,
            /// <summary>
            /// A write echo reports a register count other than the one sent (2, or 4 for format
            /// 19). UnpackAnswer shows it as rejected data and returns 100.
            /// </summary>
            BackError = 22,
            /// <summary>
            /// The text FillRequestWrite stored in myTask.m_Answer could not be parsed back into
            /// the format's type.
            /// </summary>
            BadConvert = 23,
            NoMem = 39,
            /// <summary>
            /// An error reply whose exception byte is anything other than 2.
            /// </summary>
            ReqFault = 50,
            /// <summary>
            /// The answer is shorter than the last byte the format reads.
            /// </summary>
            BadLen = 51,
            /// <summary>
            /// The first byte is neither the expected function code nor that code with bit 0x80
            /// set.
            /// </summary>
            BadControl = 52,
            /// <summary>
            /// A write echo names a register other than the one the task wrote.
            /// </summary>
            BadParam = 53,
            /// <summary>
            /// The byte-count field of a read answer differs from what the format asked for.
            /// </summary>
            BackLen = 54,
            /// <summary>
            /// An error reply with exception byte 2. UnpackAnswer reports it as an unsupported
            /// function: 101 on a read, 100 on a write.
            /// </summary>
            NoFunction = 60
        }

        #region | ARRAYS |
        /// <summary>
        /// Field tables for archive records: index 0 for format 15, 1 for format 17 and 2 for
        /// format 18. Each offset counts from the first data byte after the function and byte-count
        /// bytes. Bytes 0 to 3 are the record date, so fields start at 4. Table 0 ends at byte 206
        /// and table 1 at byte 220, the byte counts GetDateForAnswer demands. Byte fields are
        /// listed odd offset first (177, then 176). Table 2 is table 0, then a date entry, then
        /// table 1's fields, which UnpackAnswer reads from a second record 211 bytes further on.
        /// </summary>
        private ARCSTRUCT[][] arcStructure = {
            new ARCSTRUCT[] {
                new ARCSTRUCT("t1",        4),
                new ARCSTRUCT("P1",        8),
                new ARCSTRUCT("V1",        12),
                new ARCSTRUCT("M1",        16),
                new ARCSTRUCT("t2",        20),
                new ARCSTRUCT("P2",        24),
                new ARCSTRUCT("V2",        28),
                new ARCSTRUCT("M2",        32),
                new ARCSTRUCT("t3",        36),
                new ARCSTRUCT("P3",        40),
                new ARCSTRUCT("V3",        44),
                new ARCSTRUCT("M3",        48),
                new ARCSTRUCT("t4",        52),
                new ARCSTRUCT("P4",        56),
                new ARCSTRUCT("V4",        60),
                new ARCSTRUCT("M4",        64),
                new ARCSTRUCT("t5",        68),
                new ARCSTRUCT("P5",        72),
                new ARCSTRUCT("V5",        76),
                new ARCSTRUCT("M5",        80),
                new ARCSTRUCT("t6",        84),
                new ARCSTRUCT("P6",        88),
                new ARCSTRUCT("V6",        92),
                new ARCSTRUCT("M6",        96),
                new ARCSTRUCT("tнв_ТВ1",   100),
                new ARCSTRUCT("tх_ТВ1",    104),
                new ARCSTRUCT("Pх_ТВ1",    108),
                new ARCSTRUCT("dt_ТВ1",    112),
                new ARCSTRUCT("dM_ТВ1",    116),
                new ARCSTRUCT("Qтв_ТВ1",   120),
                new ARCSTRUCT("Q12_ТВ1",   124),
                new ARCSTRUCT("Qг_ТВ1",    128),
                new ARCSTRUCT("ВНР_ТВ1",   132, 4),
                new ARCSTRUCT("ВОС_ТВ1",   134, 4),
                new ARCSTRUCT("tнв_ТВ2",   136),
                new ARCSTRUCT("tх_ТВ2",    140),
                new ARCSTRUCT("Pх_ТВ2",    144),
                new ARCSTRUCT("dt_ТВ2",    148),
                new ARCSTRUCT("dM_ТВ2",    152),
                new ARCSTRUCT("Qтв_ТВ2",   156),
                new ARCSTRUCT("Q12_ТВ2",   160),
                new ARCSTRUCT("Qг_ТВ2",    164),
                new ARCSTRUCT("ВНР_ТВ2",   168, 4),
                new ARCSTRUCT("ВОС_ТВ2",   170, 4),
                new ARCSTRUCT("ДП",        172),
                new ARCSTRUCT("НС1",       177, 2),
                new ARCSTRUCT("НС2",       176, 2),
                new ARCSTRUCT("НС3",       179, 2),
                new ARCSTRUCT("НС4",       178, 2),
                new ARCSTRUCT("НС5",       181, 2),
                new ARCSTRUCT("НС6",       180, 2),
                new ARCSTRUCT("НС_ТВ1",    182, 4),
                new ARCSTRUCT("НС_ТВ2",    184, 4),
                new ARCSTRUCT("НС_ДП",     187, 2),
                new ARCSTRUCT("События",   188, 4),
                new ARCSTRUCT("TрабСеть",  192, 4),
                new ARCSTRUCT("TрабДисп",  194, 4),
                new ARCSTRUCT("TбезПит",   196, 4),
                new ARCSTRUCT("АктБД_ТВ1", 199, 2),
                new ARCSTRUCT("СИ_ТВ1",    198, 2),
                new ARCSTRUCT("КТЗ_ТВ1",   201, 2),
                new ARCSTRUCT("ФРТ_ТВ1",   200, 2),
                new ARCSTRUCT("АктБД_ТВ2", 203, 2),
                new ARCSTRUCT("СИ_ТВ2",    202, 2),
                new ARCSTRUCT("КТЗ_ТВ2",   205, 2),
                new ARCSTRUCT("ФРТ_ТВ2",   204, 2)
            },
            new ARCSTRUCT[] {
                new ARCSTRUCT("V1",        4,   8),
                new ARCSTRUCT("M1",        12,  8),
                new ARCSTRUCT("V2",        20,  8),
                new ARCSTRUCT("M2",        28,  8),
                new ARCSTRUCT("V3",        36,  8),
                new ARCSTRUCT("M3",        44,  8),
                new ARCSTRUCT("V4",        52,  8),
                new ARCSTRUCT("M4",        60,  8),
                new ARCSTRUCT("V5",        68,  8),
                new ARCSTRUCT("M5",        76,  8),
                new ARCSTRUCT("V6",        84,  8),
                new ARCSTRUCT("M6",        92,  8),
                new ARCSTRUCT("dM_ТВ1",    100, 8),
                new ARCSTRUCT("Qтв_ТВ1",   108, 8),
                new ARCSTRUCT("Q12_ТВ1",   116, 8),
                new ARCSTRUCT("Qг_ТВ1",    124, 8),
                new ARCSTRUCT("ВНР_ТВ1",   132, 4),
                new ARCSTRUCT("ВОС_ТВ1",   134, 4),
                new ARCSTRUCT("TVmin_ТВ1", 136, 4),
                new ARCSTRUCT("TVmax_ТВ1", 138, 4),
                new ARCSTRUCT("Tdt_ТВ1",   140, 4),
                new ARCSTRUCT("TбезПит_ТВг1", 142, 4),
                new ARCSTRUCT("Ttнеиспр_ТВ1", 144, 4),
                new ARCSTRUCT("dM_ТВ2",    146, 8),
                new ARCSTRUCT("Qтв_ТВ2",   154, 8),
                new ARCSTRUCT("Q12_ТВ2",   162, 8),
                new ARCSTRUCT("Qг_ТВ2",    170, 8),
                new ARCSTRUCT("ВНР_ТВ2",   178, 4),
                new ARCSTRUCT("ВОС_ТВ2",   180, 4),
                new ARCSTRUCT("TVmin_ТВ2", 182, 4),
                new ARCSTRUCT("TVmax_ТВ2", 184, 4),
                new ARCSTRUCT("Tdt_ТВ2",   186, 4),
                new ARCSTRUCT("TбезПит_ТВг2", 188, 4),
                new ARCSTRUCT("Ttнеиспр_ТВ2", 190, 4),
                new ARCSTRUCT("ДП",        192, 8),
                new ARCSTRUCT("TрабСеть",  200, 1),
                new ARCSTRUCT("TрабДисп",  204, 1),
                new ARCSTRUCT("TбезПит",   208, 1),
                new ARCSTRUCT("АктБД_ТВ1", 213, 2),
                new ARCSTRUCT("СИ_ТВ1",    212, 2),
                new ARCSTRUCT("КТЗ_ТВ1",   215, 2),
                new ARCSTRUCT("ФРТ_ТВ1",   214, 2),
                new ARCSTRUCT("АктБД_ТВ2", 217, 2),
                new ARCSTRUCT("СИ_ТВ2",    216, 2),
                new ARCSTRUCT("КТЗ_ТВ2",   219, 2),
                new ARCSTRUCT("ФРТ_ТВ2",   218, 2)
            },
            new ARCSTRUCT[] {
                new ARCSTRUCT("t1",        4),
                new ARCSTRUCT("P1",        8),
                new ARCSTRUCT("V1",        12),
                new ARCSTRUCT("M1",        16),
                new ARCSTRUCT("t2",        20),
                new ARCSTRUCT("P2",        24),
                new ARCSTRUCT("V2",        28),
                new ARCSTRUCT("M2",        32),
                new ARCSTRUCT("t3",        36),
                new ARCSTRUCT("P3",        40),
                new ARCSTRUCT("V3",        44),
                new ARCSTRUCT("M3",        48),
                new ARCSTRUCT("t4",        52),
                new ARCSTRUCT("P4",        56),
                new ARCSTRUCT("V4",        60),
                new ARCSTRUCT("M4",        64),
                new ARCSTRUCT("t5",        68),
                new ARCSTRUCT("P5",        72),
                new ARCSTRUCT("V5",        76),
                new ARCSTRUCT("M5",        80),
                new ARCSTRUCT("t6",        84),
                new ARCSTRUCT("P6",        88),
                new ARCSTRUCT("V6",        92),
                new ARCSTRUCT("M6",        96),
                new ARCSTRUCT("tнв_ТВ1",   100),
                new ARCSTRUCT("tх_ТВ1",    104),
                new ARCSTRUCT("Pх_ТВ1",    108),
                new ARCSTRUCT("dt_ТВ1",    112),
                new ARCSTRUCT("dM_ТВ1",    116),
                new ARCSTRUCT("Qтв_ТВ1",   120),
                new ARCSTRUCT("Q12_ТВ1",   124),
                new ARCSTRUCT("Qг_ТВ1",    128),
                new ARCSTRUCT("ВНР_ТВ1",   132, 4),
                new ARCSTRUCT("ВОС_ТВ1",   134, 4),
                new ARCSTRUCT("tнв_ТВ2",   136),
                new ARCSTRUCT("tх_ТВ2",    140),
                new ARCSTRUCT("Pх_ТВ2",    144),
                new ARCSTRUCT("dt_ТВ2",    148),
                new ARCSTRUCT("dM_ТВ2",    152),
                new ARCSTRUCT("Qтв_ТВ2",   156),
                new ARCSTRUCT("Q12_ТВ2",   160),
                new ARCSTRUCT("Qг_ТВ2",    164),
                new ARCSTRUCT("ВНР_ТВ2",   168, 4),
                new ARCSTRUCT("ВОС_ТВ2",   170, 4),
                new ARCSTRUCT("ДП",        172),
                new ARCSTRUCT("НС1",       177, 2),
                new ARCSTRUCT("НС2",       176, 2),
                new ARCSTRUCT("НС3",       179, 2),
                new ARCSTRUCT("НС4",       178, 2),
                new ARCSTRUCT("НС5",       181, 2),
                new ARCSTRUCT("НС6",       180, 2),
                new ARCSTRUCT("НС_ТВ1",    182, 4),
                new ARCSTRUCT("НС_ТВ2",    184, 4),
                new ARCSTRUCT("НС_ДП",     187, 2),
                new ARCSTRUCT("События",   188, 4),
                new ARCSTRUCT("TрабСеть",  192, 4),
                new ARCSTRUCT("TрабДисп",  194, 4),
                new ARCSTRUCT("TбезПит",   196, 4),
                new ARCSTRUCT("АктБД_ТВ1", 199, 2),
                new ARCSTRUCT("СИ_ТВ1",    198, 2),
                new ARCSTRUCT("КТЗ_ТВ1",   201, 2),
                new ARCSTRUCT("ФРТ_ТВ1",   200, 2),
                new ARCSTRUCT("АктБД_ТВ2", 203, 2),
                new ARCSTRUCT("СИ_ТВ2",    202, 2),
                new ARCSTRUCT("КТЗ_ТВ2",   205, 2),
                new ARCSTRUCT("ФРТ_ТВ2",   204, 2),

                new ARCSTRUCT("ДатаВремя2",   0, 5),

                new ARCSTRUCT("V1_итог",    4, 8),
                new ARCSTRUCT("M1_итог",    12, 8),
                new ARCSTRUCT("V2_итог",    20, 8),
                new ARCSTRUCT("M2_итог",    28, 8),
                new ARCSTRUCT("V3_итог",    36, 8),
                new ARCSTRUCT("M3_итог",    44, 8),
                new ARCSTRUCT("V4_итог",    52, 8),
                new ARCSTRUCT("M4_итог",    60, 8),
                new ARCSTRUCT("V5_итог",    68, 8),
                new ARCSTRUCT("M5_итог",    76, 8),
                new ARCSTRUCT("V6_итог",    84, 8),
                new ARCSTRUCT("M6_итог",    92, 8),
                new ARCSTRUCT("dM_ТВ1_итог",    100, 8),
                new ARCSTRUCT("Qтв_ТВ1_итог",   108, 8),
                new ARCSTRUCT("Q12_ТВ1_итог",   116, 8),
                new ARCSTRUCT("Qг_ТВ1_итог",    124, 8),
                new ARCSTRUCT("ВНР_ТВ1_итог",   132, 4),
                new ARCSTRUCT("ВОС_ТВ1_итог",   134, 4),
                new ARCSTRUCT("TVmin_ТВ1_итог", 136, 4),
                new ARCSTRUCT("TVmax_ТВ1_итог", 138, 4),
                new ARCSTRUCT("Tdt_ТВ1_итог",   140, 4),
                new ARCSTRUCT("TбезПит_ТВг1_итог", 142, 4),
                new ARCSTRUCT("Ttнеиспр_ТВ1_итог", 144, 4),
                new ARCSTRUCT("dM_ТВ2_итог",    146, 8),
                new ARCSTRUCT("Qтв_ТВ2_итог",   154, 8),
                new ARCSTRUCT("Q12_ТВ2_итог",   162, 8),
                new ARCSTRUCT("Qг_ТВ2_итог",    170, 8),
                new ARCSTRUCT("ВНР_ТВ2_итог",   178, 4),
                new ARCSTRUCT("ВОС_ТВ2_итог",   180, 4),
                new ARCSTRUCT("TVmin_ТВ2_итог", 182, 4),
                new ARCSTRUCT("TVmax_ТВ2_итог", 184, 4),
                new ARCSTRUCT("Tdt_ТВ2_итог",   186, 4),
                new ARCSTRUCT("TбезПит_ТВг2_итог", 188, 4),
                new ARCSTRUCT("Ttнеиспр_ТВ2_итог", 190, 4),
                new ARCSTRUCT("ДП_итог",    192, 8),
                new ARCSTRUCT("TрабСеть_итог",  200, 1),
                new ARCSTRUCT("TрабДисп_итог",  204, 1),
                new ARCSTRUCT("TбезПит_итог",   208, 1),
                new ARCSTRUCT("АктБД_ТВ1_итог", 213, 2),
                new ARCSTRUCT("СИ_ТВ1_итог",    212, 2),
                new ARCSTRUCT("КТЗ_ТВ1_итог",   215, 2),
                new ARCSTRUCT("ФРТ_ТВ1_итог",   214, 2),
                new ARCSTRUCT("АктБД_ТВ2_итог", 217, 2),
                new ARCSTRUCT("СИ_ТВ2_итог",    216, 2),
                new ARCSTRUCT("КТЗ_ТВ2_итог",   219, 2),
                new ARCSTRUCT("ФРТ_ТВ2_итог",   218, 2),
            }
        };

        #endregion

        #region | METHODS |

        /// <summary>
        /// Appends one column name per table entry to myTask.m_Answer, in the order UnpackAnswer
        /// later prints the values. Format 15 uses table 0, 17 uses table 1 and 18 uses table 2;
        /// any other format returns with m_Answer unchanged. It appends rather than replaces, so
        /// whatever m_Answer already held stays in front.
        /// </summary>
        private void FillStruct(ClientTask myTask)
        {
            int NumberStruct; // Номер структуры из файла конфигурации

            /* Вычислить по формату номер структуры из файла конфигурации */
            switch (myTask.m_Format)
            {
                case 15: NumberStruct = 0; break;
                case 17: NumberStruct = 1; break;
                case 18: NumberStruct = 2; break;
                default: return; // Для всех остальных форматов описатель DSC не поддерживается
            }

            /* Заполняем DSC */
            for (int i = 0; i < arcStructure[NumberStruct].Length && arcStructure[NumberStruct][i].ParamName != ""; i++)
            {
                var item = arcStructure[NumberStruct][i].ParamName;
                // Each name is framed as a tab, the name and a form feed (0xC), the same framing
                // every value column in this driver uses.
                myTask.m_Answer += new StringBuilder().Append('\t').Append(item).Append((char)0xC).ToString();
            }
        }

        /// <summary>
        /// Checks only the first byte of an answer against the function code the format's request
        /// used. A match gives NoError; the same code with bit 0x80 set is an error reply whose
        /// second byte is the exception code; anything else is BadControl. iFlag chooses between
        /// the read code and the write code. For formats 15, 16 and 18 the choice depends instead
        /// on whether m_mLen and m_mStart are both zero.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            byte TrueAnsByte; // Правильный первый байт ответа //

            // Answers under two bytes fail before any format check, so the error-reply branch
            // below can always read byte 1.
            if (Answer.GetSize() < 2) return (int)Errors.BadLen; // Меньше двух байтов это плохо!

            /* Вычисляем какой первый байт ответа должен быть - справа форматы */
            switch (iFormat)
            {
                // These formats are read with function 3 and written with function 16, the
                // multi-register write.
                case 1: case 3: case 14: case 19:
                case 30: case 33:
                    if (iFlag == 0) TrueAnsByte = 3; else TrueAnsByte = 16;
                    break;
                case 2: case 6: case 8: case 12: TrueAnsByte = 4; break;
                // These formats are read with function 3 and written with function 6, the
                // single-register write that FillRequestWrite uses for formats 5, 7, 9, 11 and 22.
                case 4: case 5: case 7: case 9:
                case 10: case 11: case 20: case 21:
                case 22: case 23: case 24: case 25:
                    if (iFlag == 0) TrueAnsByte = 3; else TrueAnsByte = 6;
                    break;
                case 13: TrueAnsByte = 17; break;
                case 15: case 16: case 18:
                    // A descriptor read (both zero) expects function 17; otherwise the answer must
                    // start with 65.
                    if (m_mLen == 0 && m_mStart == 0) TrueAnsByte = 17; else TrueAnsByte = 65;
                    break;
                case 17:
                    if (iFlag == 0) TrueAnsByte = 4; else TrueAnsByte = 16;
                    break;
                /***********************/
                default: return (int)Errors.Format; // Такой формат ТВ-7 не знает! 
            }

            if (Answer.GetAt(0) == TrueAnsByte) return (int)Errors.NoError;

            // Example: a format 3 read expects 3, so an answer starting 0x83 0x02 gives
            // NoFunction, and 0x83 followed by any other byte gives ReqFault.
            if (Answer.GetAt(0) == (TrueAnsByte | 0x80))	// Обнаружен ответ об ошибке //
            {
                TrueAnsByte = Answer.GetAt(1);

                if (TrueAnsByte == 2) return (int)Errors.NoFunction;

                return (int)Errors.ReqFault;
            }

            // Any other first byte, including a different valid function code, is BadControl.
            return (int)Errors.BadControl;
        }

        /// <summary>
        /// Decodes the answer of a plain read or write into exactly one of the ref outputs and sets
        /// iDataType to name it, so Algoritm knows which output to format. A read (iFlagReadWrite
        /// 0) holds the function byte, a byte count, then data from index 2, with each 16-bit
        /// register high byte first. A write answer echoes the register address in bytes 1 and 2;
        /// multi-register writes add the register count in bytes 3 and 4. For formats 1, 3, 14 and
        /// 19 the written value is taken from myTask.m_Answer, not from the echo.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                   ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            switch (myTask.m_Format)
            {
                /********************************/
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6) return (int)Errors.BadLen;
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                        // The second register (bytes 4 and 5) becomes the high word and the first
                        // (bytes 2 and 3) the low word. Data 00 01 00 02 gives 0x00020001 =
                        // 131073.
                        dwValue = Answer.GetAt(4);
                        dwValue = (dwValue << 8) + Answer.GetAt(5);
                        dwValue = (dwValue << 8) + Answer.GetAt(2);
                        dwValue = (dwValue << 8) + Answer.GetAt(3);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        // The echoed register address must equal m_ReadCode, the register
                        // FillRequestWrite wrote to.
                        uint dwAnswerReadCode = Answer.GetAt(1);
                        dwAnswerReadCode = (dwAnswerReadCode << 8) + Answer.GetAt(2);
                        if (dwAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        uint dw = Answer.GetAt(3);
                        dw = (dw << 8) + Answer.GetAt(4);
                        // A register count other than the two that were written is reported as
                        // BackError, which UnpackAnswer shows as rejected data.
                        if (dw != 0x2) return (int)Errors.BackError;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The value reported is the text FillRequestWrite stored in m_Answer, so
                        // this branch needs that call to have run for the same task.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue)) return (int)Errors.BadConvert;
                    }
                    break;
                /********************************/
                case 2:
                    if (Answer.GetSize() < 6) return (int)Errors.BadLen;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                    // Format 2 takes the first register as the high word, so data 00 01 00 02
                    // gives 0x00010002 = 65538.
                    dwValue = Answer.GetAt(2);
                    dwValue = (dwValue << 8) + Answer.GetAt(3);
                    dwValue = (dwValue << 8) + Answer.GetAt(4);
                    dwValue = (dwValue << 8) + Answer.GetAt(5);
                    break;
                /********************************/
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 6) return (int)Errors.BadLen;
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        // The two bytes of each register are swapped into the little-endian order
                        // BitConverter reads, with the first register as the low half. This is the
                        // same word order as the format 1 read.
                        byte[] buffer = new byte[4];
                        buffer[0] = Answer.GetAt(3);
                        buffer[1] = Answer.GetAt(2);
                        buffer[2] = Answer.GetAt(5);
                        buffer[3] = Answer.GetAt(4);
                        flValue = BitConverter.ToSingle(buffer, 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1); wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        long wNeedReadCode;
                        // Stage 0 expects an echo of m_ReadCode and later stages an echo of
                        // m_WriteCode. The other formats always compare with m_ReadCode.
                        if (myTask.iStage == 0) wNeedReadCode = myTask.m_ReadCode; else wNeedReadCode = myTask.m_WriteCode;
                        if (wAnswerReadCode != wNeedReadCode) return (int)Errors.BadParam;

                        uint dw = Answer.GetAt(3);
                        dw = (dw << 8) + Answer.GetAt(4);
                        if (dw != 0x2) return (int)Errors.BackError;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue)) return (int)Errors.BadConvert;
                    }
                    break;
                /********************************/
                case 4:
                    // Requires a byte count of exactly 2, one register.
                    if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                    if (Answer.GetAt(1) != 0x2) return (int)Errors.BackLen;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    wValue = Answer.GetAt(2); wValue = (ushort)((wValue << 8) + Answer.GetAt(3));
                    // The register is shown as four upper-case hex digits: bytes 0x1A 0x2B give
                    // "1A2B".
                    strValue = String.Format("{0:X4}", wValue);
                    break;
                /********************************/
                case 5:
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                        if (Answer.GetAt(1) != 2) return (int)Errors.BackLen;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // Big-endian unsigned register: bytes 0x01 0x2C give 300.
                        wValue = Answer.GetAt(2);
                        wValue = (ushort)((wValue << 8) + Answer.GetAt(3));
                    }
                    else
                    {
                        // A single-register write (function 6) echoes the address in bytes 1 and 2
                        // and the written value in bytes 3 and 4, so the value is read from the
                        // echo itself.
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1);
                        wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;

                        wValue = Answer.GetAt(3);
                        wValue = (ushort)((wValue << 8) + Answer.GetAt(4));
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray());
                    }
                    break;
                /*******************************/
                case 10:
                    // Same decoding as the format 5 read. Format 10 has no separate write branch.
                    if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                    if (Answer.GetAt(1) != 0x2) return (int)Errors.BackLen;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = Answer.GetAt(2);
                    wValue = (ushort)((wValue << 8) + Answer.GetAt(3));
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray());
                    break;
                /*******************************/
                case 11:
                case 22:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                        if (Answer.GetAt(1) != 0x2) return (int)Errors.BackLen;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // Built as a signed short, so bytes 0xFF 0xFE give -2.
                        shValue = Answer.GetAt(2);
                        shValue = (short)((shValue << 8) + Answer.GetAt(3));
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1);
                        wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = Answer.GetAt(3);
                        shValue = (short)((shValue << 8) + Answer.GetAt(4));
                    }
                    break;
                /********************************/
                case 14:
                    if (iFlagReadWrite == 0)
                    {
                        // Three registers, so the byte count must be 6.
                        if (Answer.GetSize() < 7) return (int)Errors.BadLen;
                        if (Answer.GetAt(1) != 0x6) return (int)Errors.BackLen;

                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        // Within each register the field named first in the output sits in the
                        // second byte. Day comes from byte 3, month from byte 2, year from byte 5
                        // plus 2000, hour from byte 4, minute from byte 7 and second from byte 6.
                        // Each field is zero-padded.
                        strValue = string.Format("{0:d2}.{1:d2}.{2:d4} {3:d2}:{4:d2}:{5:d2}", Answer.GetAt(3), Answer.GetAt(2), Answer.GetAt(5) + 2000,
                            Answer.GetAt(4), Answer.GetAt(7), Answer.GetAt(6));
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1); wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        uint dw = Answer.GetAt(3);
                        dw = (dw << 8) + Answer.GetAt(4);
                        if (dw != 0x2) return (int)Errors.BackError;

                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        // The write answer carries no value, so the text FillRequestWrite left in
                        // m_Answer is passed on unchanged.
                        strValue = myTask.m_Answer;
                    }
                    break;
                /********************************/
                case 19:
                    if (iFlagReadWrite == 0)
                    {
                        // Four registers, decoded like format 3 but over eight bytes: bytes are
                        // swapped within each register, and the first register becomes the lowest
                        // word of the double.
                        if (Answer.GetSize() < 10) return (int)Errors.BadLen;
                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        byte[] buffer = new byte[8];
                        buffer[0] = Answer.GetAt(3);
                        buffer[1] = Answer.GetAt(2);
                        buffer[2] = Answer.GetAt(5);
                        buffer[3] = Answer.GetAt(4);
                        buffer[4] = Answer.GetAt(7);
                        buffer[5] = Answer.GetAt(6);
                        buffer[6] = Answer.GetAt(9);
                        buffer[7] = Answer.GetAt(8);
                        dValue = BitConverter.ToDouble(buffer, 0);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1);
                        wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        uint dw = Answer.GetAt(3);
                        dw = (dw << 8) + Answer.GetAt(4);
                        // Format 19 expects an echo of four registers rather than two.
                        if (dw != 0x4) return (int)Errors.BackError;

                        iDataType = Sp3DriverDataTypeEnum.t8_Double;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue)) return (int)Errors.BadConvert;
                    }
                    break;
                /*******************************/
                case 20:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                        if (Answer.GetAt(1) != 0x2) return (int)Errors.BackLen;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // Format 20 keeps only the second byte of the register, or the echo's byte
                        // 4 on a write. Format 21 keeps only the first byte, or byte 3 on a write.
                        // Register 0x12 0x34 gives 52 here and 18 for format 21.
                        shValue = Answer.GetAt(3);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1);
                        wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = Answer.GetAt(4);
                    }
                    break;
                /*******************************/
                case 21:
                    if (iFlagReadWrite == 0)
                    {
                        if (Answer.GetSize() < 4) return (int)Errors.BadLen;
                        if (Answer.GetAt(1) != 0x2) return (int)Errors.BackLen;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // First byte of the register; format 20 takes the second.
                        shValue = Answer.GetAt(2);
                    }
                    else
                    {
                        if (Answer.GetSize() < 5) return (int)Errors.BadLen;

                        uint wAnswerReadCode = Answer.GetAt(1);
                        wAnswerReadCode = (wAnswerReadCode << 8) + Answer.GetAt(2);
                        if (wAnswerReadCode != myTask.m_ReadCode) return (int)Errors.BadParam;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        shValue = Answer.GetAt(3);
                    }
                    break;
                /*******************************/
                case 30:
                    if (Answer.GetSize() < 2) return (int)Errors.BadLen;

                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    {
                        // Everything after the function and byte-count bytes is taken, including
                        // any trailing bytes, and each byte pair is swapped back into text order.
                        // An odd last byte stays where it is.
                        var pch = Answer.Skip(2).Take(Answer.GetSize() - 2).ToArray();

                        for (int i = 0; i < pch.Length - 1; i += 2)
                        {
                            var tmp = pch[i];

                            pch[i] = pch[i + 1];
                            pch[i + 1] = tmp;
                        }

                        // Decoded with code page 1251 up to the first zero byte. Data 0x42 0x41
                        // 0x00 0x43 swaps to 0x41 0x42 0x43 0x00 and gives "ABC".
                        strValue = StringHelper.StringFromBytes(1251, pch.TakeWhile(c => (c != 0)).ToArray());
                    }
                    break;
                /*********************************/
                case 33:
                    if (Answer.GetSize() < 6) return (int)Errors.BadLen;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                    {
                        // Same word order as the format 1 read, built with BitConverter instead of
                        // shifts.
                        var buffer = new byte[4];
                        buffer[0] = Answer.GetAt(3);
                        buffer[1] = Answer.GetAt(2);
                        buffer[2] = Answer.GetAt(5);
                        buffer[3] = Answer.GetAt(4);

                        dwValue = BitConverter.ToUInt32(buffer, 0);
                    }
                    break;
                /********************************/
                default: return (int)Errors.Format;
            }

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Turns the decoded value into its display text in Value. Algorithm codes 10, 33, 11 and
        /// 13 read wValue or dwValue directly, whatever iDataType says. Every other code formats
        /// the output named by iDataType; an unknown type is the only error.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                    ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            // Cleared first, so an error return leaves no text from an earlier task.
            Value = "";

            switch (myTask.m_AlgorithmCode)
            {
                /********************************/
                case 10:						// Применить маску //
                    {
                        // The mask comes from m_WriteCode. Value and mask shift right together
                        // until the mask's lowest set bit reaches bit 0, then they are ANDed,
                        // which pulls out the masked bit field as a number. Example: value 0x00B4
                        // with mask 0x0030 shifts four times to 0x000B and 0x3, giving 3.
                        ushort maskedValue = wValue;
                        int mask = myTask.m_WriteCode;
                        // The loop stops after 16 shifts, so a zero mask leaves both at zero and
                        // gives the text "0".
                        for (int bit = 0; bit < 16; bit++)
                        {
                            if ((mask & 1) != 0) break;
                            maskedValue >>= 1;
                            mask >>= 1;
                        }
                        maskedValue = (ushort)(maskedValue & mask);
                        Value = String.Format("{0}", maskedValue);
                    }
                    break;
                /********************************/
                case 33:						// Применить маску для DWORD//
                    {
                        // Same extraction over 32 bits for DWORD values; the int mask is cast to
                        // uint for the AND.
                        uint maskedValue = dwValue;
                        int mask = myTask.m_WriteCode;
                        for (int bit = 0; bit < 32; bit++)
                        {
                            if ((mask & 1) != 0) break;
                            maskedValue >>= 1;
                            mask >>= 1;
                        }
                        maskedValue &= (uint)mask;
                        Value = String.Format("{0}", maskedValue);
                    }
                    break;
                /********************************/
                case 11:						// 16ти-ка    для  DWORD//
                    // Eight upper-case hex digits, zero-padded: 255 gives "000000FF".
                    Value = String.Format("{0:X8}", dwValue);
                    break;
                /*******************************/
                case 13:						// Перевод из секунд в минуты для  DWORD//
                    // Integer division drops the remainder, so 125 seconds gives 2. dwValue itself
                    // changes through ref.
                    dwValue /= 60;
                    Value = String.Format("{0}", dwValue);
                    break;
                /******************************/
                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD: Value = String.Format("{0}", dwValue); break;
                        // Floats print with up to seven significant digits in invariant culture,
                        // so the decimal separator is always a dot.
                        case Sp3DriverDataTypeEnum.t2_FLOAT: Value = String.Format("{0}", flValue.ToString("G7", CultureInfo.InvariantCulture)); break;
                        case Sp3DriverDataTypeEnum.t3_BYTE: Value = String.Format("{0}", bValue); break;
                        case Sp3DriverDataTypeEnum.t4_SByte: Value = String.Format("{0}", chValue); break;
                        case Sp3DriverDataTypeEnum.t5_UShort:
                            // For registers 1 and 2 the two bytes print as high.low, with the low
                            // byte zero-padded to two digits: 0x0305 gives "3.05".
                            if (myTask.m_ReadCode == 0x1 || myTask.m_ReadCode == 0x2)	//Печать PPP.FFF
                            {
                                byte[] buffer;
                                buffer = BitConverter.GetBytes(wValue);
                                Value = String.Format("{0}.{1:d2}", buffer[1], buffer[0]);
                            }
                            else Value = String.Format("{0}", wValue);
                            break;
                        case Sp3DriverDataTypeEnum.t6_Short: Value = String.Format("{0}", shValue); break;
                        case Sp3DriverDataTypeEnum.t7_String: Value = String.Format("{0}", strValue); break;
                        case Sp3DriverDataTypeEnum.t8_Double:
                            Value = String.Format("{0}", dValue.ToString("G7", CultureInfo.InvariantCulture));
                            break;
                        default:
                            // Reached for t0_Unknown or any type UnpackFormat did not set.
                            return (int)Errors.Algoritm;
                    }
                    break;
            }

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Unit-converting formatter used instead of Algoritm when m_UnitsID is 36. It picks the
        /// unit text from the node's m_iUnits1 or m_iUnits3 setting and converts the value where
        /// that unit needs it. Only codes 1 to 6 are handled. Any other code returns NoError with
        /// Value and Unit as the caller left them; in UnpackAnswer both are empty.
        /// </summary>
        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                      ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel,
                      ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            switch (myTask.m_AlgorithmCode)
            {
                /***************************/
                //  Давление
                case 1:
                    if (myUzel.m_iUnits1 == 2)								// кгс/см2 //
                    {
                        // Setting 2 multiplies MPa by 10.197 for кгс/см2, so 0.6 becomes 6.1182.
                        Unit = "кгс/см2"; flValue = flValue * 10.197f;
                    }
                    else Unit = "МПа";								// MПа //
                    Value = String.Format("{0}", flValue.ToString("G7", CultureInfo.InvariantCulture));
                    break;
                /****************************/
                //  Потребленная энергия
                case 2:
                    if (myUzel.m_iUnits1 == 2)								// Гкал //
                    {
                        // Setting 2 multiplies by 0.2388 for Гкал, so 100 becomes 23.88. Energy is
                        // a double printed with up to 14 significant digits.
                        dValue = dValue * 0.2388; Unit = "Гкал";
                    }
                    else Unit = "ГДж";										// ГДж //
                    Value = String.Format("{0}", dValue.ToString("G14", CultureInfo.InvariantCulture));
                    break;
                /****************************/
                //  Тепловая мощность
                case 3:
                    if (myUzel.m_iUnits1 == 2)								// Гкал/ч //
                    {
                        // Same factor as case 2, applied to a float power value.
                        flValue = flValue * 0.2388f; Unit = "Гкал/ч";
                    }
                    else Unit = "ГДж/ч";									// ГДж/ч //
                    Value = String.Format("{0}", flValue.ToString("G7", CultureInfo.InvariantCulture));
                    break;
                /****************************/
                //  Расход
                case 4:
                    // Flow and its totals only change the unit label. The number prints as read,
                    // with no conversion.
                    if (myUzel.m_iUnits3 == 2)								// кВт //
                    {
                        Unit = "кВт";
                    }
                    else Unit = "м3/ч";										// м3/ч //
                    Value = String.Format("{0}", flValue.ToString("G7", CultureInfo.InvariantCulture));
                    break;
                /***************************/
                //	Суммарный расход
                case 5:		// float кВт*ч
                    if (myUzel.m_iUnits3 == 2)								// кВт*ч //
                    {
                        Unit = "кВт*ч";
                    }
                    else Unit = "м3";										// м3 //
                    Value = String.Format("{0}", flValue.ToString("G7", CultureInfo.InvariantCulture));
                    break;
                // Same labels as case 5 for a double total, printed with up to 14 significant
                // digits.
                case 6:		// double кВт*ч
                    if (myUzel.m_iUnits3 == 2)								// кВт*ч //
                    {
                        Unit = "кВт*ч";
                    }
                    else Unit = "м3";										// м3  //
                    Value = String.Format("{0}", dValue.ToString("G14", CultureInfo.InvariantCulture));
                    break;
            }

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Reads a record date from a verification buffer laid out as a marker byte, then the
        /// answer's function byte, its byte count and the data. It checks the date against
        /// myTask.taskTime and returns the date column text. bRes says whether the record is
        /// accepted: the byte count must be 206 (i 0 or 15) or 220 (other i), and the date must
        /// equal the task time or fall within the tolerance its period allows. A rejected record
        /// shows the task time instead.
        /// </summary>
        private string GetDateForAnswer(VspSpan<byte> pByte, ClientTask myTask, int i, ref bool bRes)
        {
            string strDateTime;
            var dateTime = DateTime.MinValue;
            DateTime taskTime = DateTime.MinValue;
            int EndByte;

            if ((pByte[(1)] & 0x80) > 0) bRes = false;

            var iYear = 0;
            // i picks the expected byte count. UnpackAnswer passes the format (15 or 17), or for
            // format 18 the record number: 0 for the first record, 1 for the second.
            switch (i)
            {
                case 0:
                case 15: EndByte = 206; break;
                case 1:
                case 17:
                default: EndByte = 220; break;
            }

            // pByte[2] is the answer's byte count, because index 0 is the marker and index 1 the
            // function byte.
            if (pByte[(2)] != EndByte) bRes = false;
            else
            {
                // Data bytes 0 to 3 hold month, day, hour and the year minus 2000; minutes and
                // seconds are taken as zero.
                int answerDay = pByte[(4)];
                int answerMonth = pByte[(3)];
                iYear = pByte[(6)] + 2000;
                int answerHour = pByte[(5)];

                try
                {
                    // An impossible date from the device throws here. The exception is swallowed,
                    // dateTime stays DateTime.MinValue, and the record is judged with that value
                    // below.
                    dateTime = new DateTime(iYear, answerMonth, answerDay, answerHour, 0, 0, 0, DateTimeKind.Utc);

                    strDateTime = Sp3DriverHelper.FormatDateTime(dateTime, false, 0);
                }
                catch { }
                try
                {
                    taskTime = myTask.taskTime;
                    strDateTime = Sp3DriverHelper.FormatDateTime(dateTime, false, 0);
                }
                catch { }

                // The byte count matched, so the record starts as accepted and only the time
                // comparison below can reject it. DateTime equality compares ticks only, so the
                // Utc kind of dateTime does not matter.
                bRes = true;

                //  не сверяем время для типов архивов: 21,22,23,24,25
                //  для 23го типа точное время смещается вперед и сутки начинаются в 23ч (первый активный час 00:00)
                //  для 24бо типа сутки начинаются в 23ч, точное время смещается назад и первый активный час 00:00
                if (!(i == 21 || i == 22 || i == 23 || i == 24 || i == 25)
                    && taskTime != dateTime)
                {
                    /************	Время ответа не совпадает с запросом		*************/
                    bRes = false;

                    // Hourly archive: a later record is accepted up to three minutes after the
                    // requested hour ends; an earlier one, from three minutes before it starts.
                    // Device dates always have zero minutes. So a task at 11:00 accepts a record
                    // stamped 12:00, which is within 12:02:59, and rejects 10:00, which is before
                    // 10:57:00.
                    if (myTask.m_ParPar == 1500)		// Если запрошен час то проверяем на 3 минуты //
                    {
                        var mSPAN_M_3 = new TimeSpan(0, 3, 0);

                        if (taskTime < dateTime)
                        {
                            taskTime = new DateTime(taskTime.Year, taskTime.Month, taskTime.Day,
                            taskTime.Hour, 59, 59);						// Если получили час раньше запрошенного //

                            taskTime = taskTime.Add(mSPAN_M_3);

                            if (taskTime >= dateTime) bRes = true;		// 11:59:59 + 3min = 12:02:59
                        }
                        else
                        {
                            taskTime = new DateTime(taskTime.Year, taskTime.Month, taskTime.Day,
                                taskTime.Hour, 0, 0);						// Если получили час позднее //

                            taskTime = taskTime.Subtract(mSPAN_M_3);

                            if (taskTime <= dateTime) bRes = true;		// 11:00:00 - 3min = 10:57:00
                        }
                    }
                    else if (myTask.m_ParPar == 1501)	// Если запрошен день то проверяем на 3 минуты //
                    {
                        // Daily archive: a later record is accepted up to 00:02:59 of the next
                        // day, and an earlier one from 23:57 of the previous day. A task at 10:00
                        // accepts a record stamped 00:00 of the next day.
                        var mSPAN_M_3 = new TimeSpan(0, 3, 0);

                        if (taskTime < dateTime)
                        {
                            taskTime = new DateTime(taskTime.Year, taskTime.Month, taskTime.Day,
                            23, 59, 59);						// Если получили день раньше запрошенного //
                            taskTime = taskTime.Add(mSPAN_M_3);
                            if (taskTime >= dateTime) bRes = true;
                        }
                        else
                        {
                            taskTime = new DateTime(taskTime.Year, taskTime.Month, taskTime.Day,
                            0, 0, 0);						// Если получили час позднее //
                            taskTime = taskTime.Subtract(mSPAN_M_3);
                            if (taskTime <= dateTime) bRes = true;
                        }
                    }
                    else if (myTask.m_ParPar == 1502)	// Если запрошен месяц то проверяем на 3 минуты //
                    {
                        // Monthly archive: the bounds are three minutes after the last second of
                        // the task's month and three minutes before its first day.
                        // DateTime.DaysInMonth gives the month length, so short months end on
                        // their real last day.
                        var mSPAN_M_3 = new TimeSpan(0, 3, 0);

                        if (taskTime < dateTime)		// Если получили месяц раньше запрошенного //
                        {
                            var iMonth = Sp3DriverHelper.GetMonth(taskTime);
                            iYear = Sp3DriverHelper.GetYear(taskTime);
                            var daysInMonth = System.DateTime.DaysInMonth(iYear, iMonth);
                            taskTime = new DateTime(iYear, iMonth, daysInMonth, 23, 59, 59);

                            taskTime = taskTime.Add(mSPAN_M_3);
                            if (taskTime >= dateTime) bRes = true;
                        }
                        else
                        {
                            var iMonth = Sp3DriverHelper.GetMonth(taskTime);
                            iYear = Sp3DriverHelper.GetYear(taskTime);

                            taskTime = new DateTime(iYear, iMonth, 1, 0, 0, 0);

                            taskTime = taskTime.Subtract(mSPAN_M_3);
                            if (taskTime <= dateTime) bRes = true;
                        }
                    }
                }
            }

            if (!bRes)
            {
                // A rejected record shows the task's own date. For hourly tasks the minutes and
                // seconds become 59:59; for daily tasks the time becomes 23:59:59; other periods
                // keep the task's time of day.
                var iHour = Sp3DriverHelper.GetHour(myTask.taskTime);
                var iMinute = Sp3DriverHelper.GetMinute(myTask.taskTime);
                var iSecond = Sp3DriverHelper.GetSecond(myTask.taskTime);

                switch (myTask.m_ParPar)
                {
                    //  Если запрашивали час - то оставляем, если день - то ставим 23 часа
                    case 1500:
                        iMinute = 59;
                        iSecond = 59;
                        break;
                    case 1501:
                        iHour = 23;
                        iMinute = 59;
                        iSecond = 59;
                        break;
                    default:
                        break;
                }

                dateTime = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime),
                    iHour, iMinute, iSecond);
            }

            // The date of the first record (i 0, 15 or 17) is followed by an extra DopUkazatel
            // column. The second record of format 18 (i 1) gets the date alone.
            switch (i)
            {
                case 0:
                case 15:
                case 17:
                    strDateTime = Sp3DriverHelper.FormatDateTime(dateTime, true, 1) + "\tDopUkazatel" + (char)0xC;
                    break;	// Добавляем поле дополнительного указателя для архивной задачи //
                default:
                    strDateTime = Sp3DriverHelper.FormatDateTime(dateTime, true, 0);
                    break;
            }

            return strDateTime;
        }

        /// <summary>
        /// Decodes one archive field at pByte[3 + ParamOffset] by its ParamType and returns it as a
        /// column framed by a tab and a form feed. The 3 skips the marker, function and byte-count
        /// bytes. Multi-byte fields are reordered into the little-endian layout BitConverter reads.
        /// buf is a fresh zeroed array on every call, which the default case relies on.
        /// </summary>
        private string GetValueFromAnswer(VspSpan<byte> pByte, int Index, int k)
        {
            int i;
            float fValue;
            string Value;
            byte[] buf = new byte[100];
            short wValue;
            byte bValue;
            uint dwValue;
            double dValue;

            switch (arcStructure[Index][k].ParamType)
            {
                case 0: // float
                    // Float: bytes are swapped within each register, so the first register becomes
                    // the low half of the value.
                    for (i = 0; i < 4; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[1]; buf[1] = buf[0]; buf[0] = bValue;
                    bValue = buf[2]; buf[2] = buf[3]; buf[3] = bValue;
                    fValue = BitConverter.ToSingle(buf, 0);
                    // A value that VspCommonHelper.IsGood rejects becomes an empty column rather
                    // than text.
                    if (VspCommonHelper.IsGood(fValue)) Value = new StringBuilder().Append('\t').Append(fValue.ToString("G", CultureInfo.InvariantCulture)).Append((char)0xC).ToString();
                    else Value = new StringBuilder().Append('\t').Append((char)0xC).ToString();
                    break;
                case 1: // DWORD
                    // Same word order as the float, read as an unsigned 32-bit number.
                    for (i = 0; i < 4; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[1]; buf[1] = buf[0]; buf[0] = bValue;
                    bValue = buf[2]; buf[2] = buf[3]; buf[3] = bValue;
                    dwValue = BitConverter.ToUInt32(buf, 0);
                    Value = new StringBuilder().Append('\t').Append(dwValue).Append((char)0xC).ToString();
                    break;
                case 2: // byte
                    // A single byte taken as is. The tables list these in odd/even pairs, so both
                    // bytes of a register are read.
                    bValue = pByte[3 + arcStructure[Index][k].ParamOffset];
                    Value = new StringBuilder().Append('\t').Append(bValue).Append((char)0xC).ToString();
                    break;
                case 3: // short
                    // Big-endian signed 16-bit value.
                    for (i = 0; i < 2; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[1]; buf[1] = buf[0]; buf[0] = bValue;
                    wValue = BitConverter.ToInt16(buf, 0);
                    Value = new StringBuilder().Append('\t').Append(wValue).Append((char)0xC).ToString();
                    break;
                case 5: // дата/время
                    // Date entries give an empty column here. UnpackAnswer handles format 18's
                    // date entry through GetDateForAnswer and does not call this method for it.
                    Value = "\t" + (char)0xC;
                    break;
                case 7: // целая часть + дробная часть
                    // Eight bytes: a big-endian 32-bit integer part, then a big-endian float
                    // fraction, added together. Integer 1234 with fraction 0.5 gives 1234.5.
                    for (i = 0; i < 8; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[3]; buf[3] = buf[0]; buf[0] = bValue;
                    bValue = buf[2]; buf[2] = buf[1]; buf[1] = bValue;
                    long lValue = BitConverter.ToInt32(buf, 0);
                    bValue = buf[7]; buf[7] = buf[4]; buf[4] = bValue;
                    bValue = buf[6]; buf[6] = buf[5]; buf[5] = bValue;
                    fValue = BitConverter.ToSingle(buf, 4);
                    dValue = lValue + fValue;
                    Value = new StringBuilder().Append('\t').Append(dValue.ToString("G", CultureInfo.InvariantCulture)).Append((char)0xC).ToString();
                    break;
                case 8: // double
                    // Double: bytes are swapped within each of four registers, with the first
                    // register lowest.
                    for (i = 0; i < 8; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[1]; buf[1] = buf[0]; buf[0] = bValue;
                    bValue = buf[2]; buf[2] = buf[3]; buf[3] = bValue;
                    bValue = buf[5]; buf[5] = buf[4]; buf[4] = bValue;
                    bValue = buf[6]; buf[6] = buf[7]; buf[7] = bValue;
                    dValue = BitConverter.ToDouble(buf, 0);
                    Value = new StringBuilder().Append('\t').Append(dValue.ToString("G", CultureInfo.InvariantCulture)).Append((char)0xC).ToString();
                    break;
                default:
                    // Any other type, such as the 4 the tables use, is one big-endian register.
                    // buf[2] and buf[3] are still zero, so ToUInt32 gives the 16-bit unsigned
                    // value: 0x01 0x2C gives 300.
                    for (i = 0; i < 2; i++) buf[i] = pByte[3 + i + arcStructure[Index][k].ParamOffset];
                    bValue = buf[1]; buf[1] = buf[0]; buf[0] = bValue;
                    dwValue = BitConverter.ToUInt32(buf, 0);
                    Value = new StringBuilder().Append('\t').Append(dwValue).Append((char)0xC).ToString();
                    break;
            }

            return Value;
        }

        /// <summary>
        /// Entry point for every answer. Non-archive formats go through CheckAnswer, then
        /// UnpackFormat, then Algoritm or SpecAlgoritm. The result is stored in myTask.m_Answer as
        /// tab, value, tab, unit, form feed. Archive formats 15, 17 and 18 skip CheckAnswer and run
        /// a staged exchange on myTask.iStage that builds a whole record row. bClear is set true
        /// after each intermediate stage and false when a call ends the exchange; error returns
        /// leave it unchanged.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer,
                                           List<UnitsDescription> Units, int iFlagReadWrite)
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
            int i;
            int iError;
            string Value = "";
            string StrUnit = "";
            bool bRes = false;

            // pAddStruct carries the verification buffer between calls, so format 18's first
            // record survives until the call that prints it.
            DOPSTRUCT pAddStruct = myTask.pAddStruct;

            if (myTask.m_Format != 18 && myTask.m_Format != 17 && myTask.m_Format != 15)
            {
                iError = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);

                // Функция не поддерживается //
                if (iError == (int)Errors.NoFunction || iError == (int)Errors.ReqFault)
                {
                    // Error replies become a text answer instead of an error code. A read gets the
                    // unsupported-function text and returns 101; a write gets the rejected-data
                    // text and returns 100.
                    if (iFlagReadWrite == 0) { myTask.m_Answer = "\tФункция не поддерживается" + (char)0xC; myTask.bClear = false; return 101; }
                    else { myTask.m_Answer = "\tДанные отвергнуты" + (char)0xC; myTask.bClear = false; return 100; }
                }

                if (iError != (int)Errors.NoError) return iError;
            }

            var dt = Value;
            //  Описатель структуры
            if (myTask.m_Format == 15 || myTask.m_Format == 17) // Формат получения описателя //
            {
                // Both zero selects the descriptor read. The answer from byte 2, minus its last
                // two bytes, is decoded with code page 1251 up to the first zero or line feed and
                // passed to Sp3DriverHelper. FillStruct then appends the column names. Answers
                // shorter than four bytes give empty text.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0) // Получения описателя //
                {
                    dt = StringHelper.StringFromBytes(1251, Answer.Skip(2).
                            Take(Answer.GetSize() - 4).TakeWhile(c => (c != 0) && (c != 0xa)).ToArray());
                    Sp3DriverHelper.FillVersionGalleza(myTask, dt);		// Заполняем версию //
                    FillStruct(myTask);
                    myTask.bClear = false;
                }
                else            // Получение архива по описателю //
                {
                    // Первая фаза запроса - найти по дате //
                    if (myTask.iStage == 0)
                    {
                        // Stage 0 answered the date-setting write, so nothing is printed. iStage
                        // moves to 1 so the next FillRequestRead builds the block read.
                        myTask.bClear = true;
                        myTask.iStage++;
                        return (int)Errors.NoError;
                    }

                    myTask.bClear = false;
                    int size = Answer.GetSize();

                    // Вторая фаза запроса - найти вторую структуру //
                    switch (myTask.m_Format)
                    {
                        // Тип архива - только один
                        case 15:
                            int dwStructSize = size;
                            // A new buffer is made for each record, ten bytes longer than the
                            // answer. Byte 0 holds the marker and the answer starts at byte 1, the
                            // layout that GetDateForAnswer and GetValueFromAnswer index into.
                            pAddStruct.pVerificationBuffer = new byte[dwStructSize + 10];
                            var verificationBufferFor15 = new VspSpan<byte>(pAddStruct.pVerificationBuffer);

                            myTask.m_Answer = "";

                            verificationBufferFor15[0] = 1;

                            // Строим буфер на основании ответа драйвера 
                            for (i = 0; i < size; i++) verificationBufferFor15[i + 1] = Answer.GetAt(i);

                            // Passing the format as i makes GetDateForAnswer require a byte count
                            // of 206 and add the DopUkazatel column.
                            dt = GetDateForAnswer(verificationBufferFor15, myTask, myTask.m_Format, ref bRes);

                            int TypeArc = 0;	// Номер структуры из файла конфигурации //

                            for (i = 0; i < arcStructure[TypeArc].Length && arcStructure[TypeArc][i].ParamName != ""; i++)
                            {
                                string strValue1 = "";

                                // A rejected record still prints one empty column per table entry,
                                // so the row keeps the same number of value columns.
                                if (bRes == false) strValue1 = "\t" + (char)0xC;
                                else strValue1 = GetValueFromAnswer(verificationBufferFor15, TypeArc, i);

                                dt += strValue1;
                            }

                            myTask.m_Answer = dt;

                            break;
                        // Тип архива - три
                        case 17:
                            int dwStructSize17 = size;
                            pAddStruct.pVerificationBuffer = new byte[dwStructSize17 + 10];
                            var verificationBufferFor17 = new VspSpan<byte>(pAddStruct.pVerificationBuffer);

                            myTask.m_Answer = "";
                            verificationBufferFor17[0] = 1;

                            // Строим буфер на основании ответа драйвера 
                            for (i = 0; i < size; i++) verificationBufferFor17[i + 1] = Answer.GetAt(i);

                            // Format 17 needs a byte count of 220 and reads its fields from table
                            // 1.
                            dt = GetDateForAnswer(verificationBufferFor17, myTask, myTask.m_Format, ref bRes);

                            int TypeArc17 = 1;	// Номер структуры из файла конфигурации //

                            for (i = 0; i < arcStructure[TypeArc17].Length && arcStructure[TypeArc17][i].ParamName != ""; i++)
                            {
                                string strValue1 = "";

                                if (bRes == false) strValue1 = "\t" + (char)0xC;
                                else strValue1 = GetValueFromAnswer(verificationBufferFor17, TypeArc17, i);
                                dt += strValue1;
                            }

                            myTask.m_Answer = dt;

                            break;
                    }
                }
                return (int)Errors.NoError;
            }

            // Format 18 joins two records into one row. Stage 0 answers the first date write and
            // stage 1 stores the first record. Stage 2 answers the second date write, and stage 3
            // stores the second record and prints both.
            if (myTask.m_Format == 18)
            {
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0) // Получения описателя //
                {
                    dt = StringHelper.StringFromBytes(1251, Answer.Skip(2).
                        Take(Answer.GetSize() - 4).TakeWhile(c => (c != 0) && (c != 0xa)).ToArray());
                    Sp3DriverHelper.FillVersionGalleza(myTask, dt);		// Заполняем версию //
                    FillStruct(myTask);
                    myTask.bClear = false;
                    return (int)Errors.NoError;
                }

                int TypeArc = 2;	// Номер структуры из файла конфигурации //
                int size = Answer.GetSize();

                // Allocated once, at 1024 bytes, and reused across stages. Both slots fit: 211
                // bytes at offset 0 and 225 at offset 211 end at byte 436.
                if (pAddStruct.pVerificationBuffer == null) pAddStruct.pVerificationBuffer = new byte[1024];

                VspSpan<byte> verificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);

                // Первая фаза запроса - найти первую структуру по дате                  //
                // Вторая фаза запроса - найти вторую структуру за текущие сутки        //
                // Третья фаза запроса - найти вторую структуру за прошедшие сутки 		//
                if (myTask.iStage == 0)
                {
                    myTask.bClear = true;
                    myTask.iStage++;
                    return (int)Errors.NoError;
                }

                // Выбор структуры по фазе запроса
                int SizeStruct;
                switch (myTask.iStage)
                {
                    case 1:
                        // SizeStruct bounds the copy: 211 is one marker byte plus up to 210 answer
                        // bytes.
                        SizeStruct = 211;
                        verificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);
                        break;
                    case 2:
                        // Stage 2 answered the second date write; only iStage advances.
                        myTask.bClear = true;
                        myTask.iStage++;
                        return (int)Errors.NoError;
                    case 3:
                        // The second record goes 211 bytes further into the same buffer; 225 is
                        // one marker byte plus up to 224 answer bytes.
                        verificationBuffer.Offset += 211;
                        SizeStruct = 225;
                        break;
                    // Any later stage ends the exchange without touching m_Answer.
                    default:
                        myTask.bClear = false;
                        return (int)Errors.NoError;
                }
                // A longer answer is cut to the slot size, so the first record cannot run into the
                // second.
                if (size > SizeStruct) size = SizeStruct;
                verificationBuffer[0] = 1;

                // Строим буфер на основании ответа драйвера 
                for (i = 0; i < size; i++) verificationBuffer[i + 1] = Answer.GetAt(i);

                // The last two bytes of the slot are zeroed. With a 210-byte first answer these
                // are answer bytes 208 and 209, the two that follow the 206 data bytes.
                verificationBuffer[SizeStruct - 2] = 0;
                verificationBuffer[SizeStruct - 1] = 0;


                // Если сделали запрос на первый тип структуры - возвращаемся
                if (myTask.iStage == 1)
                {
                    // After storing the first record, stage 1 only advances so the next request is
                    // the second date write.
                    myTask.bClear = true;
                    myTask.iStage++;
                    return (int)Errors.NoError;
                }

                myTask.m_Answer = "";
                // This no-data text goes after the row unless at least one field value is printed;
                // printing a value clears it.
                string strValue2 = "\tНет данных" + (char)0xC;

                // Back to offset 0, the first record, for its date check; i 0 requires a byte
                // count of 206.
                verificationBuffer = new VspSpan<byte>(pAddStruct.pVerificationBuffer);

                dt = GetDateForAnswer(verificationBuffer, myTask, 0, ref bRes);

                for (i = 0; i < arcStructure[TypeArc].Length && arcStructure[TypeArc][i].ParamName != ""; i++)
                {
                    string strValue1;

                    // The date entry marks the switch to the second record. The span moves to
                    // offset 211, and the second date is checked with i 1, which requires a byte
                    // count of 220. Its bRes then decides every field after it, whose offsets
                    // restart at 4 within that record.
                    if (arcStructure[TypeArc][i].ParamType == 5)
                    {
                        verificationBuffer.Offset += 211;
                        strValue1 = GetDateForAnswer(verificationBuffer, myTask, 1, ref bRes);
                    }
                    else if (bRes == false) strValue1 = "\t" + (char)0xC;
                    else
                    {
                        strValue1 = GetValueFromAnswer(verificationBuffer, TypeArc, i);
                        strValue2 = "";
                    }

                    dt += strValue1;
                }

                myTask.m_Answer += dt;

                myTask.m_Answer += strValue2;

                myTask.bClear = false;
                return (int)Errors.NoError;
            }

            // Plain formats: a BackError from the write echo becomes the rejected-data text with
            // code 100, like an error reply. Other decode errors are returned as they are.
            iError = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                                        ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            if (iError == (int)Errors.BackError)
            {
                myTask.m_Answer = "\tДанные отвергнуты" + (char)0xC;
                myTask.bClear = false;
                return 100;
            }
            if (iError != (int)Errors.NoError) return iError;

            /*****************************************************/
            /*   Приступаем к применению алгоритмов получения    */
            /* окончательного значения параметра                 */
            /*****************************************************/
            // Рассчет для обычных формат команд //
            if (myTask.m_UnitsID != 36)
            {
                // Выбираем m_UnitsID среди Units //
                for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                {
                    // The unit text comes from the first Units entry whose m_UnitsID matches. A
                    // miss leaves i equal to the list size, and the method returns 6.
                    if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                    {
                        StrUnit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                        break;
                    }
                }
                // Выбран несуществующий m_UnitsID (ошибка в файле конфигурации)
                if (i == Sp3DriverHelper.GetSize(Units))
                    return 6;

                // Вызываем вариацию алгоритма в соответствии с типом алгоритма
                iError = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue,
                                  ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);

                if (iError != (int)Errors.NoError) return iError;
            }
            else
            {
                // Units ID 36 hands the unit choice to SpecAlgoritm, which reads the node's unit
                // settings and fills StrUnit itself.
                iError = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue,
                                      ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel,
                                      ref iFlagReadWrite, ref Value, ref StrUnit);
                if (iError != (int)Errors.NoError) return iError;
            }

            // Any value text containing NaN, from a float or double that was not a number, prints
            // as an empty value.
            if (Value.IndexOf("NaN") != -1) Value = "";

            // Final answer: tab, value, tab, unit, form feed.
            myTask.m_Answer = "\t" + Value + "\t" + StrUnit + (char)0xC;
            myTask.bClear = false;

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Builds a write request for the task's format into Request. Formats 1, 3 and 14 use
        /// function 16 with two registers; the others use function 6 with one register. The
        /// register is m_ReadCode, high byte first. For formats 1, 3 and 14 the value sent is also
        /// stored in myTask.m_Answer, where UnpackFormat picks it up when the echo arrives. Returns
        /// 13 when NewValue does not parse and 38 for a format this driver cannot write.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Commas are turned into dots before parsing, so "1,5" is parsed as "1.5".
            NewValue = NewValue.Replace(",", ".");

            byte bValue;
            ushort uValue;
            uint dwValue;
            char chValue;
            short iValue;
            float flValue;
            DateTime viClock;

            switch (myTask.m_Format)
            {
                /*************************************/
                case 1:
                    // Function 16: two-byte register address, two registers, four data bytes, then
                    // the value low word first, each word high byte first.
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);

                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;

                    // Example: 0x00020001 is sent as 00 01 00 02, the word order that the format 1
                    // read decodes back.
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    myTask.m_Answer = dwValue.ToString();
                    break;
                /*************************************/
                case 3:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);

                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;

                    // When the node's m_iUnits1 is 2, the entered value is converted back to
                    // device units by dividing by SpecAlgoritm's factors. So 6.1182 кгс/см2
                    // becomes 0.6.
                    switch (myTask.m_AlgorithmCode)
                    {
                        case 1: // давление
                            if (myUzel.m_iUnits1 == 2) flValue = flValue / 10.197f; break;  // введенные кг/см2 -> МПа //
                        case 2: // Потребленная энергия
                            if (myUzel.m_iUnits1 == 2) flValue = flValue / 0.2388f; break;  // введенные кгКалл -> Дж //
                        case 3: // Тепловая мощность
                            if (myUzel.m_iUnits1 == 2) flValue = flValue / 0.2388f; break;  // введенные кгКалл/ч -> ГДж/ч
                    }

                    // The float's bit pattern is taken as an integer and sent low register first,
                    // each register high byte first, matching the format 3 read.
                    dwValue = BitConverter.ToUInt32(BitConverter.GetBytes(flValue), 0);

                    // m_Answer holds the converted value, in device units.
                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);

                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    break;
                /************************************/
                case 5: // byte
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;

                    // Only the low byte is kept and the high byte is sent as zero, so 300 becomes
                    // 44.
                    bValue = (byte)dwValue;

                    Request.Add(0);
                    Request.Add(bValue);
                    break;
                /***********************************/
                case 7: // char
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out chValue))
                        return 13;

                    // The parsed character's low byte is written, with a zero high byte.
                    bValue = (byte)chValue;

                    Request.Add(0);
                    Request.Add(bValue);
                    break;
                /***********************************/
                case 9: // ushort
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;

                    // Values above 65535 are cut to their low 16 bits, so 70000 is sent as 4464.
                    uValue = (ushort)dwValue;

                    Request.Add((byte)(uValue >> 8));
                    Request.Add((byte)uValue);
                    break;
                /**********************************/
                case 11:
                case 22:
                    Request.Add(6);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);

                    if (!Sp3DriverHelper.Scanf(NewValue, out iValue))
                        return 13;

                    // Negative values keep their two's-complement bits: -2 is sent as FF FE.
                    uValue = (ushort)iValue;

                    Request.Add((byte)(uValue >> 8));
                    Request.Add((byte)uValue);
                    break;
                /**********************************/
                case 14:
                    Request.Add(16);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    Request.Add(4);

                    if (!Sp3DriverHelper.Scanf(NewValue, out viClock))
                        return 13;

                    // The parsed time is converted by Sp3DriverHelper.DateToSecs and sent high
                    // register first, unlike the low-register-first order of formats 1 and 3.
                    dwValue = Sp3DriverHelper.DateToSecs(viClock);

                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);

                    myTask.m_Answer = Sp3DriverHelper.Format(dwValue);
                    break;
                /***********************************/
                default: return 38;
            }

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Chooses the request builder. Only format 15 with the monthly period 1502, on a task
        /// whose first ProductVersion element is 4 or more, goes to FillRequestRead_Vsp4.
        /// Everything else goes to FillRequestRead_Vsp3, including monthly format 15 on lower
        /// versions.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            // Если версия больше или равна ##4## и запрашивается суточный архив с периодом чтения ##Месяц## то вызываем другую версию //
            if (myTask.ProductVersion[0] >= 4 && myTask.m_Format == 15 && myTask.m_ParPar == 1502)
                return FillRequestRead_Vsp4(parameters, myTask, myUzel, Request);

            return FillRequestRead_Vsp3(parameters, myTask, myUzel, Request);
        }

        /// <summary>
        /// Builds a read request: function 3, the register m_ReadCode high byte first, and a
        /// register count that depends on the format, so the answer size matches what UnpackFormat
        /// checks. Archive formats build a different request at each stage, so this must be called
        /// with the same myTask.iStage that UnpackAnswer will see for the answer.
        /// </summary>
        private int FillRequestRead_Vsp3(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int yearCode;
            switch (myTask.m_Format)
            {
                /*************************************/
                case 1:
                case 3:
                case 33:
                    // Two registers, four data bytes, for 32-bit values.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(2);
                    break;
                /*************************************/
                case 4:
                case 5:
                case 7:
                case 9:
                case 10:
                case 11:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    // One register, for 16-bit values and the formats that take a single byte of
                    // it.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(1);
                    break;
                /*************************************/
                case 13:
                    // Function 17 alone, with no register or count.
                    Request.Add(17);
                    break;
                /*************************************/
                case 14:
                    // Three registers, for the six bytes of the format 14 time.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(3);
                    break;
                /**************************************/
                case 19:
                    // Four registers, for the eight-byte double of format 19.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(4);
                    break;
                /**************************************/
                case 15: // Архив с описанием структуры
                case 17: // Часовой архив ТВ7 с полями базового и накопительного времени
                    // An m_mLen of -1 is refused with NoMem before any byte is added.
                    if (myTask.m_mLen == -1) return (int)Errors.NoMem;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)			// Получения описателя
                    {
                        // Descriptor request: one register at address 1.
                        Request.Add(0x3);
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add(1);
                    }
                    else
                    {
                        if (myTask.iStage == 0) // Первый запрос (для задач архивных)
                        {
                            // Stage 0 writes 12 bytes (6 registers) at register 99: month, day,
                            // hour, year, fixed minute and second 59, m_ReadCode and four zero
                            // bytes. The date comes from myTask.taskTime, the same time
                            // GetDateForAnswer later checks the returned record against.
                            Request.Add(16);
                            Request.Add(0);
                            Request.Add(99);
                            Request.Add(0);
                            Request.Add(6);
                            Request.Add(12);
                            // Для задач ТВ7 и типов архивов 1502 (месяц) поле День считается фиксированным
                            int iHourPer = myUzel.m_iUnits4;
                            int iDayPer = myUzel.m_iUnits5;

                            // Node settings m_iUnits4 and m_iUnits5 give the hour and day when the
                            // period does not supply them. Out-of-range settings fall back to hour
                            // 0 and day 1.
                            if (iHourPer < 0 || iHourPer > 23) iHourPer = 0;
                            if (iDayPer <= 0 || iDayPer > 31) iDayPer = 1;

                            Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                            // Hourly (1500) and daily (1501) tasks send the task's day; other
                            // periods send the configured day. Only hourly tasks send the task's
                            // hour.
                            if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501) Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                            else Request.Add((byte)iDayPer);
                            if (myTask.m_ParPar == 1500) Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                            else Request.Add((byte)iHourPer);

                            // Years 1970 to 1999 are sent as year minus 1900, later ones as year
                            // minus 2000. Earlier years return 40 and leave the bytes added so far
                            // in Request.
                            yearCode = Sp3DriverHelper.GetYear(myTask.taskTime);
                            if (yearCode >= 1970 && yearCode <= 1999)
                                Request.Add((byte)(yearCode - 1900));
                            if (yearCode > 1999)
                                Request.Add((byte)(yearCode - 2000));
                            if (yearCode < 1970) return 40;

                            Request.Add(59);
                            Request.Add(59); // Фиксируем секундное время //
                            Request.Add((byte)(myTask.m_ReadCode >> 8));
                            Request.Add((byte)myTask.m_ReadCode);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                        }
                        else                // Второй запрос (для задач архивных)
                        {
                            if (myTask.m_Format == 15)
                            {
                                // Later stages read the record. Format 15 reads 103 registers (206
                                // bytes) from address bytes 10, 180; format 17 reads 110 registers
                                // (220 bytes) from 11, 52. These are the byte counts
                                // GetDateForAnswer requires.
                                Request.Add(3);
                                Request.Add(10);
                                Request.Add(180);
                                Request.Add(0);
                                Request.Add(103);
                            }
                            else
                            {
                                Request.Add(3);
                                Request.Add(11);
                                Request.Add(52);
                                Request.Add(0);
                                Request.Add(110);
                            }
                        }
                    }
                    break;
                /********************************************/
                case 18:			// Суточный архив ТВ7 (30 дней)
                    if (myTask.m_mLen == -1) return (int)Errors.NoMem;
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)			// Получения описателя
                    {
                        Request.Add(0x3);
                        Request.Add(0);
                        Request.Add(1);
                        Request.Add(0);
                        Request.Add(1);
                    }
                    else
                    {
                        // Format 18 writes the date twice, at stages 0 and 2, and reads one record
                        // after each write.
                        if (myTask.iStage == 0 || myTask.iStage == 2)	// Первый запрос (для задач архивных)
                        {
                            Request.Add(16);
                            Request.Add(0);
                            Request.Add(99);
                            Request.Add(0);
                            Request.Add(6);
                            Request.Add(12);
                            // Для задач ТВ7 и типов архивов 1502 (месяц) поле День считается фиксированным
                            int iHourPer = myUzel.m_iUnits4;
                            int iDayPer = myUzel.m_iUnits5;

                            if (iHourPer < 0 || iHourPer > 23) iHourPer = 0;
                            if (iDayPer <= 0 || iDayPer > 31) iDayPer = 1;

                            Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                            if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501) Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                            else Request.Add((byte)iDayPer);
                            if (myTask.m_ParPar == 1500) Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                            else Request.Add((byte)iHourPer);
                            yearCode = Sp3DriverHelper.GetYear(myTask.taskTime);
                            if (yearCode >= 1970 && yearCode <= 1999)
                                Request.Add((byte)(yearCode - 1900));
                            if (yearCode > 1999)
                                Request.Add((byte)(yearCode - 2000));
                            if (yearCode < 1970) return 40;
                            Request.Add(59);
                            Request.Add(59); // Фиксируем секундное время //

                            // Where formats 15 and 17 send m_ReadCode, this sends 1 at stage 0 and
                            // 3 at stage 2. With the reads below, this fetches the 206-byte record
                            // first and the 220-byte one second.
                            Request.Add(0);
                            if (myTask.iStage == 0) Request.Add(1);
                            else Request.Add(3);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                            Request.Add(0);
                        }
                        else // Второй и Третий запрос(для задач архивных)
                            if (myTask.iStage == 1)
                        {
                            // Stage 1 reads the 103-register record that UnpackAnswer stores at
                            // offset 0.
                            Request.Add(3);
                            Request.Add(10);
                            Request.Add(180);
                            Request.Add(0);
                            Request.Add(103);
                        }
                        else
                        {
                            // Stage 3, like any other stage that reaches this branch, reads the
                            // 110-register record stored at offset 211.
                            Request.Add(3);
                            Request.Add(11);
                            Request.Add(52);
                            Request.Add(0);
                            Request.Add(110);
                        }
                    }
                    break;
                /************************************/
                case 30: //025 - архив
                    // Five registers, ten bytes of text, for format 30.
                    Request.Add(3);
                    Request.Add((byte)(myTask.m_ReadCode >> 8));
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add(0);
                    Request.Add(5);
                    break;
                /**********************************/
                default: return (int)Errors.Format;
            }

            return (int)Errors.NoError;
        }

        /// <summary>
        /// Read builder for monthly format 15 on ProductVersion 4 and later. It sends a descriptor
        /// read when m_mLen and m_mStart are both zero, a date write at stage 0, and a 103-register
        /// read after that. Any other format returns NoError with Request unchanged;
        /// FillRequestRead only sends format 15 here.
        /// </summary>
        private int FillRequestRead_Vsp4(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int yearCode;

            /***********************************/
            if (myTask.m_Format == 15)              // Архив с ##типом 1## суточные
            {
                if (myTask.m_mLen == -1) return (int)Errors.NoMem;
                /**********************************/
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)			// Получения описателя
                {
                    Request.Add(0x3);
                    Request.Add(0);
                    Request.Add(1);
                    Request.Add(0);
                    Request.Add(1);
                }
                else
                {
                    // Делается один запрос. В этом запросе записываем дату и считываем архив //
                    if (myTask.iStage == 0)
                    {
                        // Same 12-byte date write that FillRequestRead_Vsp3 builds for format 15
                        // at stage 0.
                        Request.Add(16);
                        Request.Add(0);
                        Request.Add(99);
                        Request.Add(0);
                        Request.Add(6);
                        Request.Add(12);
                        // Для задач ТВ7 и типов архивов 1502 (месяц) поле День считается фиксированным
                        int iHourPer = myUzel.m_iUnits4;
                        int iDayPer = myUzel.m_iUnits5;

                        if (iHourPer < 0 || iHourPer > 23) iHourPer = 0;
                        if (iDayPer <= 0 || iDayPer > 31) iDayPer = 1;

                        Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                        if (myTask.m_ParPar == 1500 || myTask.m_ParPar == 1501) Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                        else Request.Add((byte)iDayPer);
                        if (myTask.m_ParPar == 1500) Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                        else Request.Add((byte)iHourPer);

                        yearCode = Sp3DriverHelper.GetYear(myTask.taskTime);
                        if (yearCode >= 1970 && yearCode <= 1999)
                            Request.Add((byte)(yearCode - 1900));
                        if (yearCode > 1999)
                            Request.Add((byte)(yearCode - 2000));
                        if (yearCode < 1970) return 40;

                        Request.Add(59);
                        Request.Add(59); // Фиксируем секундное время //
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)myTask.m_ReadCode);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                        Request.Add(0);
                    }
                    else		// Заново записывается поле для сдвига (для задач архивных)
                    {
                        // Every later stage reads the same 103-register block, whose 206 data
                        // bytes match table 0.
                        Request.Add(3);
                        Request.Add(10);
                        Request.Add(180);
                        Request.Add(0);
                        Request.Add(103);
                    }
                }
            }

            return (int)Errors.NoError;
        }
        #endregion
    }
}
