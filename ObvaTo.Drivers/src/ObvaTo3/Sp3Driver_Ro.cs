using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    class Sp3Driver_Ro : Sp3Driver
    {
        #region Обработка ответа
        /// <summary>
        /// Checks that the reply function code fits the request format: an exact match returns 0,
        /// the same code with the high bit 0x80 set means the instrument rejected the request (50),
        /// anything else is 52.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51; // длина ответа не соответствует протоколу ТМ

            byte reqFormat;
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                case 30:
                case 31:
                    // Reads use function 3 and writes function 0x10, so iFlag picks which reply
                    // code is expected.
                    reqFormat = (byte)(iFlag == 0 ? 3 : 0x10);
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    reqFormat = 4;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    // Single-register formats write with function 6, so the reply for a write
                    // carries 6 in place of 3.
                    reqFormat = (byte)(iFlag == 0 ? 3 : 6);
                    break;
                case 13:
                    reqFormat = 17;
                    break;
                case 15:
                case 16:
                    // With no length and no start the request is the plain function 17 query;
                    // otherwise a 0x41 reply is expected.
                    reqFormat = (byte)((m_mLen == 0 && m_mStart == 0) ? 17 : 0x41);
                    break;
                case 17:
                    reqFormat = (byte)(iFlag == 0 ? 3 : 0x10);
                    break;
                case 18:
                    // Coil formats read with function 1 and write with function 5.
                    reqFormat = (byte)(iFlag == 0 ? 1 : 5);
                    break;
                default:
                    return 2; // внутренняя ошибка ТМ
            }

            if (Sp3DriverHelper.GetAt(Answer, 0) == reqFormat)
                return 0;
            if (Sp3DriverHelper.GetAt(Answer, 0) == (reqFormat | 0x80))
                return 50; // прибор обнаружил ошибку в запросе
            return 52; // прибор ответил запросом неправильного формата
        }

        /// <summary>
        /// Fills exactly one typed buffer from the reply and sets iDataType to say which one; the
        /// other buffers keep the values they came in with.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, 
            ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, 
            ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            int i;
            uint wCode;

            switch (myTask.m_Format)
            {
                case 1:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // Bytes 2-5 hold a big-endian value; they are reversed because
                        // BitConverter reads in machine order, little-endian on the usual hosts.
                        // Example: 00 00 01 2C gives 300.
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray());
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        // The parameter code comes back big-endian in bytes 1-2 and must equal the
                        // code that was written, or the reply belongs to another request.
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        wCode = Sp3DriverHelper.GetAt(Answer, 3);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        // Bytes 3-4 echo the register count; format 1 writes two registers, so any
                        // other count means the instrument did not take the value as sent.
                        if (wCode != 2)
                            return 22; // некорректная длина данных
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        // The value shown after a write is the text stored in m_Answer by
                        // FillRequestWrite, not data from the reply, which only confirms the
                        // write.
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23; // не прочиталась строка ответа
                    }
                    break;
                case 2:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray());
                    break;
                case 3:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray());
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        // At stage 0 the echo is checked against the read code and at later stages
                        // against the write code, so one float task can confirm both steps.
                        if (myTask.iStage == 0)
                        {
                            if ((long)wCode != myTask.m_ReadCode)
                                return 53; // ТМ.ответ не на тот запрос
                        }
                        else
                        {
                            if ((long)wCode != myTask.m_WriteCode)
                                return 53; // ТМ.ответ не на тот запрос
                        }
                        wCode = Sp3DriverHelper.GetAt(Answer, 3);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        if (wCode != 2)
                            return 22; // некорректная длина данных
                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                            return 23; // не прочиталась строка ответа
                    }
                    break;
                case 4:
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray());
                    break;
                case 5:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        // Byte 1 is the returned data byte count, which must be 2 for one
                        // register; the value is taken from the low byte 3 only.
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54; // некорректная длина данных ТМ.ответ
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;
                case 6:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54; // некорректная длина данных ТМ.ответ
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                    break;
                case 7:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54; // некорректная длина данных ТМ.ответ
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 3);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 4);
                    }
                    break;
                case 9:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return 54; // некорректная длина данных ТМ.ответ
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray());
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        // In the write echo the value sits in bytes 3-4, one byte later than in a
                        // read reply, where bytes 1-2 carry other fields.
                        wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray());
                    }
                    break;
                case 8:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54; // некорректная длина данных ТМ.ответ
                    iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                    chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 3);
                    break;
                case 10:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54; // некорректная длина данных ТМ.ответ
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray());
                    break;
                case 11:
                case 12:
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                        return 54; // некорректная длина данных ТМ.ответ
                    iDataType = Sp3DriverDataTypeEnum.t6_Short;
                    shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray());
                    break;
                case 13:
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
                        return 51; // длина ответа не соответствует протоколу ТМ
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
                    // Text runs from byte 2 up to the first zero byte or the end of the buffer and
                    // is decoded as code page 1251.
                    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                    break;
                case 18:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 3)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        // Only the low bit of the status byte is kept, so the result is always 0
                        // or 1.
                        bValue = (byte)(Sp3DriverHelper.GetAt(Answer, 2) & 0x01);
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = (byte)(Sp3DriverHelper.GetAt(Answer, 3) & 0x01);
                    }
                    break;
                case 30:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 44)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        strValue = "";
                        // The 42 data bytes 2..43 become 84 hex characters, the same form that
                        // format 30 writes take in FillRequestWrite.
                        for (i = 2; i < 44; i++)
                            strValue += Sp3DriverHelper.GetAt(Answer, i).ToString("X2");
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        wCode = Sp3DriverHelper.GetAt(Answer, 3);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        // 0x15 is the echoed count of 21 registers, which is the 42 bytes a format
                        // 30 write sends.
                        if (wCode != 0x15)
                            return 22; // некорректная длина данных
                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        strValue = myTask.m_Answer;
                    }
                    break;
                case 31:
                    if (iFlagReadWrite == 0)
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 10)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;

                        ushort year;
                        // The instrument sends a two-digit year: below 70 maps to 20xx, 70 and
                        // above to 19xx. Example: 24 gives 2024, 95 gives 1995.
                        year = (ushort)((Sp3DriverHelper.GetAt(Answer, 7) < 70) ? 2000 + Sp3DriverHelper.GetAt(Answer, 7) : 1900 + Sp3DriverHelper.GetAt(Answer, 7));
                        // Byte order in the reply is hour 3, minute 4, second 5, two-digit year 7,
                        // month 8, day 9; an out-of-range byte makes the DateTime constructor
                        // throw instead of returning a code.
                        DateTime dt = new DateTime(year, Sp3DriverHelper.GetAt(Answer, 8), Sp3DriverHelper.GetAt(Answer, 9), Sp3DriverHelper.GetAt(Answer, 3), Sp3DriverHelper.GetAt(Answer, 4), Sp3DriverHelper.GetAt(Answer, 5));
                        dwValue = dt.DateToSecs();
                    }
                    else
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 5)
                            return 51; // длина ответа не соответствует протоколу ТМ
                        wCode = Sp3DriverHelper.GetAt(Answer, 1);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                        if ((long)wCode != myTask.m_ReadCode)
                            return 53; // ТМ.ответ не на тот запрос
                        wCode = Sp3DriverHelper.GetAt(Answer, 3);
                        wCode = (wCode << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                        // A format 31 write covers four registers, so the echoed count must be 4.
                        if (wCode != 0x04)
                            return 22; // некорректная длина данных
                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                            return 23; // не прочиталась строка ответа
                    }
                    break;
                default:
                    return 2; // внутренняя ошибка ТМ
            }
            return 0;
        }

        /// <summary>
        /// Turns the decoded buffer into display text. Algorithm codes 3 and 6-10 override the data
        /// type; any other code formats by iDataType alone.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, 
            ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, 
            ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            int i;

            switch (myTask.m_AlgorithmCode)
            {
                case 3:
                    TimeSpan ts = TimeSpan.FromSeconds(dwValue);
                    // Days are folded into hours so durations over a day still show, e.g. 90061 s
                    // gives "25-01-01".
                    Value = $"{ts.Days * 24 + ts.Hours:D2}-{ts.Minutes:D2}-{ts.Seconds:D2}";
                    break;
                case 6:
                    if ((bValue & 1) == 0)
                        Value = "0";
                    else
                        Value = "1";
                    break;
                case 7:
                    Value = "";
                    // Lists set bits by position with "-" for clear ones, low bit first; e.g. 5
                    // gives "0 - 2 - - - - - ".
                    for (i = 0; i < 8; i++)
                    {
                        if (((bValue >> i) & 1) == 1)
                            Value += $"{i} ";
                        else
                            Value += "- ";
                    }
                    break;
                case 8:
                    if (bValue == 0)
                        Value = "0";
                    else
                        Value = "1";
                    break;
                case 9:
                    Value = "";
                    for (i = 0; i < 32; i++)
                    {
                        if (((dwValue >> i) & 1) == 1)
                            Value += $"{i} ";
                        else
                            Value += "- ";
                    }
                    break;
                case 10:
                    Value = Sp3DriverHelper.TranslateSecsToDate(dwValue).FormatDateTime(false);
                    break;
                default:
                    switch (iDataType)
                    {
                        case Sp3DriverDataTypeEnum.t1_DWORD:
                            Value = dwValue.ToString();
                            break;
                        case Sp3DriverDataTypeEnum.t2_FLOAT:
                            // Invariant culture keeps the decimal point no matter the host locale,
                            // matching how FillRequestWrite parses input.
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
                            return 9; // недопустимая длина единицы измерения
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// На основе данных ДАННЫЕ в бинарном виде формируется символьная строка CURVAL.
        /// </summary>
        /// <param name="myTask">Класс описатель приема сообщения.</param>
        /// <param name="myUzel">Класс описатель узла управленя работой модуля.</param>
        /// <param name="Answer">Буфер ответных данных из устройства.</param>
        /// <param name="Units">Список классов описателей единиц измерения.</param>
        /// <param name="iFlagReadWrite">Признак операции чтения-записи</param>
        /// <returns>Код ошибки</returns>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, 
            byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;  // тип полученных данных 
            UInt32 dwValue = 0;  // целочисленный буфер полученных данных DWORD
            float flValue = 0;   // буфер полученных данных float
            byte bValue = 0;      // буфер полученных данных byte
            sbyte chValue = 0;   // буфер полученных данных char
            ushort wValue = 0;   // буфер полученных данных ushort
            short shValue = 0;   // буфер полученных данных short
            string strValue = ""; // буфер полученных строковых данных
            double dValue = 0;
            int i;
            string szResult = "", m_szUnitsDescr = "";

            // Проверяем ответ
            int iResult = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);

            // A rejected request is not passed on as a protocol error: the task gets a readable
            // message and code 101 for reads or 100 for writes.
            if (iResult == 50)
            {
                if (iFlagReadWrite == 0)
                    myTask.m_Answer = "\tФункция не поддерживается" + (char)0x0C;
                else
                    myTask.m_Answer = "\tДанные отвергнуты" + (char)0x0C;
                myTask.bClear = false;
                return (iFlagReadWrite == 0) ? 101 : 100;
            }
            if (iResult != 0)
                return iResult;

            // Извлекаем ответные данные в буфер
            iResult = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
            // A wrong echoed length on a write is reported the same way as data the instrument
            // rejected.
            if (iResult == 22)
            {
                myTask.m_Answer = "\tДанные отвергнуты" + (char)0x0C;
                myTask.bClear = false;
                return 100;
            }
            if (iResult != 0)
                return iResult;

            // The units ID must match an entry in Units; if the loop runs to the end, i equals the
            // count and code 6 is returned.
            for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
            {
                if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
                {
                    m_szUnitsDescr = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                    break;
                }
            }
            if (i == Sp3DriverHelper.GetSize(Units))
                return 6;  // Ошибка в идентификаторе единиц измерения


            iResult = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref szResult);
            if (iResult != 0)
                return iResult;

            // The result line is tab, value, tab, units, then form feed 0x0C, the same end marker
            // the error messages use.
            myTask.m_Answer = "\t" + szResult + "\t" + m_szUnitsDescr + (char)0x0C;
            myTask.bClear = false;
            return 0;
        }
        #endregion

        #region Формирование запроса
        /// <summary>
        /// На основе ID параметра в символьном представлении формируется 
        /// запрос записи ID_выч_. При этом также формируется значение параметра 
        /// в бинарном виде. Также CURVAL конвертируется в ID измеряемой величиныи 
        /// кторое выносится для дальнейшей обработки. 
        /// </summary>
        /// <param name="myTask">Класс описатель приема сообщения.</param>
        /// <param name="myUzel">Класс описатель узла управленя работой модуля.</param>
        /// <param name="Request">Сформированный запрос.</param>
        /// <param name="NewValue">CURVAL в символьном представлении.</param>
        /// <returns>Код ошибки</returns>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Writes to parameter 34110 are always refused with code 38.
            if (myTask.m_ParID == 34110)
                return 38;    // чтобы второй СП3 не стартовал

            // Заменяем "," на ".", так как CultureInfo.InvariantCulture.NumberFormat не помогает
            NewValue = NewValue.Replace(",", ".");

            int i;
            byte bValue;
            ushort wValue;
            uint dwValue;
            float flValue;

            // Durations come in as "H-M-S" and are turned into seconds before format parsing.
            // "24-0-0" is allowed as exactly 86400; otherwise hours must be 0-23 and minutes and
            // seconds 0-59. Missing parts or non-numeric parts make Parse throw.
            if (myTask.m_AlgorithmCode == 3)
            {
                // Example: "01-30-15" gives 1*3600 + 30*60 + 15 = 5415.
                string[] t = NewValue.Split('-');
                uint h = uint.Parse(t[0]);
                uint m = uint.Parse(t[1]);
                uint s = uint.Parse(t[2]);
                if (h == 24 && m == 0 && s == 0)
                    dwValue = 86400;
                else if (h > 23 || m > 59 || s > 59)
                    return 13;
                else
                    dwValue = h * 3600 + m * 60 + s;
                NewValue = dwValue.ToString();
            }

            switch (myTask.m_Format)
            {
                case 1:
                    Request.Add(16);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x02);  // младший = 2
                    // Byte count 4 is two registers, given big-endian, most significant byte
                    // first.
                    Request.Add(0x04);  // Длина данных
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;   // Неправильный символьный формат данных
                    Request.Add((byte)(dwValue >> 24));
                    Request.Add((byte)(dwValue >> 16));
                    Request.Add((byte)(dwValue >> 8));
                    Request.Add((byte)dwValue);
                    myTask.m_Answer = dwValue.ToString();
                    break;
                case 3:
                    Request.Add(16);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x02);  // младший = 2
                    Request.Add(0x04);  // Длина данных

                    if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                        return 13;   // Неправильный символьный формат данных
                    // The float bytes are reversed so they go out big-endian, the same order
                    // UnpackFormat reverses on reading.
                    Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                    myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                    break;
                case 5:
                    Request.Add(6);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    if (!Sp3DriverHelper.Scanf(NewValue, out bValue))
                        return 13;   // Неправильный символьный формат данных
                    // A single register is written as a high byte of zero followed by the value
                    // byte.
                    Request.Add(0);
                    Request.Add(bValue);
                    break;
                case 7:
                    Request.Add(6);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    if (!sbyte.TryParse(NewValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out sbyte chValue))
                        return 13;   // Неправильный символьный формат данных
                    Request.Add(0);
                    Request.Add((byte)chValue);
                    break;
                case 9:
                    Request.Add(6);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший

                    if (!Sp3DriverHelper.Scanf(NewValue, out wValue))
                        return 13;   // Неправильный символьный формат данных
                    Request.Add((byte)(wValue >> 8));
                    Request.Add((byte)wValue);
                    break;
                case 18:
                    Request.Add(5);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                        return 13;   // Неправильный символьный формат данных
                    // Coil writes take only 0 or 1, sent as 0x0000 or 0xFF00; any other number
                    // returns 13.
                    if (dwValue == 0)
                        Request.Add(0);
                    else if (dwValue == 1)
                        Request.Add(0xFF);
                    else
                        return 13;
                    Request.Add(0);
                    break;
                case 30:
                    Request.Add(16);                                // Функция - запись параметра
                    Request.Add((byte)(myTask.m_ReadCode >> 8));   // Код параметра (старший байт)
                    Request.Add((byte)myTask.m_ReadCode);           // Код параметра (младший байт)
                    Request.Add(0x0);                               // Смещение параметра
                    // Register count 0x15 (21) with byte count 0x2A (42); the input must be
                    // exactly 84 hex characters, two per byte.
                    Request.Add(0x15);
                    Request.Add(0x2A);                              // Длина данных
                    //Вход/Выход 1...Вход 12
                    if (Sp3DriverHelper.GetLength(NewValue) != 84)
                        return 13;   // Неправильный символьный формат данных
                    for (i = 0; i < 84; i += 2)
                    {
                        bValue = 0;
                        // A character that is not hex makes Convert.ToByte throw instead of
                        // returning 13.
                        bValue = Convert.ToByte(("" + NewValue[i] + NewValue[i + 1]), 16);
                        Request.Add(bValue);
                    }
                    myTask.m_Answer = NewValue;
                    break;
                case 31:
                    Request.Add(16);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x04);  // младший = 4
                    Request.Add(0x08);  // Длина данных
                    {
                        DateTime DTValue;
                        if (!Sp3DriverHelper.Scanf(NewValue, out DTValue))
                            return 13;   // Неправильный символьный формат данных
                        uint nYear;
                        nYear = (uint)DTValue.GetYear();
                        // Years after 2000 are stored as year-2000 and others as year-1900, to
                        // match the two-digit decoding on reading; the year 2000 itself is sent as
                        // 100.
                        if (nYear > 2000)
                            nYear -= 2000;
                        else nYear -= 1900;
                        // Eight bytes across four registers: 0, hour, minute, second, 0, year,
                        // month, day, the layout read back in UnpackFormat.
                        Request.Add(0x0);
                        Request.Add((byte)DTValue.GetHour());
                        Request.Add((byte)DTValue.GetMinute());
                        Request.Add((byte)DTValue.GetSecond());
                        Request.Add(0x0);
                        Request.Add((byte)nYear);
                        Request.Add((byte)DTValue.GetMonth());
                        Request.Add((byte)DTValue.GetDay());
                        dwValue = DTValue.DateToSecs();
                        myTask.m_Answer = dwValue.ToString();
                    }
                    break;
                default:
                    return 38;  // Проблемы в  конфигурационном файла DuasTDTU_2004.xml в Equipment/Sp3/Format
            }
            return 0;
        }
        #endregion

        #region Формирование запроса чтения
        /// <summary>
        /// На основе ID параметра в символьном представлении формируется 
        /// запрос чтения ID_изм_. Запрос формируется в зависимости от ID_формата запроса. 
        /// </summary>
        /// <param name="myTask">Класс описатель приема сообщения.</param>
        /// <param name="myUzel">Класс описатель узла управленя работой модуля.</param>
        /// <param name="Request">Сформированный запрос.</param>
        /// <returns>Код ошибки</returns>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            // Each read request is function code, big-endian parameter code, then a big-endian
            // register count: 2 for 32-bit values, 4 for date-time, 21 for the 42-byte block, 1
            // for single registers and coils.
            switch (myTask.m_Format)
            {
                case 2:
                case 4:
                    Request.Add(4);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x02);  // младший = 2
                    break;
                case 1:
                case 3:
                    Request.Add(3);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x02);  // младший = 2
                    break;
                case 31:
                    Request.Add(3);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x04);  // младший = 4
                    break;
                case 30:
                    Request.Add(3);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x15);  // младший = 21
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    Request.Add(3);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x01);  // младший = 1
                    break;
                case 6:
                case 8:
                case 10:
                case 12:
                    Request.Add(4);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x01);  // младший = 1
                    break;
                case 13:
                    // Format 13 sends only the function byte, with no parameter code or count.
                    Request.Add(17);   // Код функции
                    break;
                case 18:
                    Request.Add(1);   // Код функции
                    Request.Add((byte)(myTask.m_ReadCode >> 8));  // Код параметра старший байт
                    Request.Add((byte)myTask.m_ReadCode);   // младший
                    Request.Add(0x0);   // Код смещения старший байт
                    Request.Add(0x01);  // младший = 1
                    break;
                default:
                    return 2;  // внутренняя ошибка ТМ
            }
            return 0;
        }
        #endregion
    }
}
