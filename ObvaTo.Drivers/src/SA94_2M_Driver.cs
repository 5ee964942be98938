/*
 * Supplies the СА94/2M-specific parts of SA94BaseDriver: a table number derived from the "Version"
 * setting, the named field list of an archive record, and the record's timestamp. The structure
 * matches the СА94/1 driver, but the version prefixes are "300 - ", "301 - " and "M301 - ". Every
 * record layout also carries a second channel (Q2, and in extended form V2 and G2) plus a third
 * temperature T3. The field list and ParseArchiveDate both choose their case from the request's
 * parameter number (1500 daily, 1501 hourly) and from the extended-statistics and special-format
 * flags. Failures are reported through data.Error together with an empty array or a false result
 * with DateTime.MinValue.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// драйвер для работы с тепловычислителями модели СА94/2M и их модификациями
    /// </summary>
    public class SA94_2M_Driver : SA94BaseDriver
    {
        /// <summary>
        /// No driver-specific state; construction is fully delegated to the base class.
        /// </summary>
        public SA94_2M_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }


        /// <summary>
        /// в зависимости от модели и версии оборудования будет возвращаться номер используемой таблицы
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override int GetTableIndex(ProcessRequestData data)
        {
            //2. Номер количества струй в версии оборудования
            var settings = data.EquipTask.Equip.EquipDef.Settings["Version"];

            // -1 marks a missing version. In the two-sensor branch, characters 7 and 8 after the
            // 7-character prefix "M301 - " form a two-digit number: "M301 - 02" gives 2, at most
            // 3, so table 2; "M301 - 04" gives 4 and table 3.
            if (settings == null)
                //если версия оборудования не задана, определить таблицу не возможно
                return -1;

            //для модификации с двумя датчиками расхода
            if (settings.Contains("M301 - "))
                if ((settings[7] - '0') * 10 + (settings[8] - '0') <= 3)
                    return 2; // 3 и менее струй
                else //4 и более струй
                    return 3;
            //для модификации с одним датчиком расхода
            if (settings.Contains("300 - "))
                return 0;
            // "M301 - " has to be checked first because it also contains "301 - "; otherwise those
            // versions would reach this line and return 1. Versions matching no prefix fall
            // through to table 0.
            if (settings.Contains("301 - "))
                return 1;

            //по умолчанию, одноструйный измерительный комплекс
            return 0;
        }


        /// <summary>
        /// вернуть массив с информацией об архивных записях в зависимости от выбранной модели и версии ТВ
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override SA94Field[] GetFieldsSA94ByVersion(ProcessRequestData data)
        {
            //1. Формат записей
            #region Cтатистики

            if (IsExtendedStatistics(data) == false)
            {
                //Обычный формат
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // Normal daily layout: six entries Q1, Q2, T1, T2, T3 and P from 8 to 28 in
                    // steps of 4. The special variant puts Tрабч at 6, narrows T1–T3 to 2 at 16,
                    // 18 and 20, adds Tmax, Tmin and Tdt at 22–26, and puts E where P was, at 28.
                    case 1500:
                        //1.5. Тип статистики (суточная)
                        //1.5.1. Обычный формат данных
                        if (IsSpecialDataFormat(data) == false)
                        {
                            return new[]
                            {
                                new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                                new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4)
                            };
                        }

                        //1.5.2. Специальный формат данных
                        return new[]
                        {
                            new SA94Field("Tрабч", 6, 2), new SA94Field("Q1", 8, 4),
                            new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                            new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                            new SA94Field("E", 28, 4)
                        };

                    // Hourly layouts equal the daily ones except for one leading entry at 4. That
                    // entry is E in the normal form and Tраб in the special form, which replaces
                    // Tрабч at 6 used by the daily special layout.
                    case 1501:
                        //1.5. Тип статистики (часовой)
                        //1.5.1. Обычный формат данных
                        if (IsSpecialDataFormat(data) == false)
                        {
                            return new[]
                            {
                                new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                                new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4),
                                new SA94Field("P", 28, 4)
                            };
                        }

                        //1.5.2. Специальный формат
                        return new[]
                        {
                            new SA94Field("Tраб", 4, 4), new SA94Field("Q1", 8, 4),
                            new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                            new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                            new SA94Field("E", 28, 4)
                        };

                    // Unsupported parameter numbers leave data.Error set and return an empty
                    // array, never null.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        return new SA94Field[0];
                }
            }

            //Расширенный формат записей
            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                // Extended daily normal: fourteen entries run from 8 to 60 without gaps in steps
                // of 4, appending p1, p2, V1, V2, G1, G2, Tраб and E after P. In the special form
                // the flow entries trade places: G1 and G2 sit at 8 and 12, Q1 and Q2 at 40 and
                // 44, and V1 and V2 move to 48 and 52.
                case 1500:
                    //1.5. Тип статистики (суточная)
                    //1.5.1. Обычный формат данных
                    if (IsSpecialDataFormat(data) == false)
                    {
                        return new[]
                        {
                            new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                            new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4),
                            new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4),
                            new SA94Field("V2", 44, 4), new SA94Field("G1", 48, 4), new SA94Field("G2", 52, 4),
                            new SA94Field("Tраб", 56, 4), new SA94Field("E", 60, 4)
                        };
                    }

                    //1.5.2. Специальный формат данных
                    return new[]
                    {
                        new SA94Field("Tрабч", 6, 2), new SA94Field("G1", 8, 4),
                        new SA94Field("G2", 12, 4),
                        new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                        new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                        new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4),
                        new SA94Field("p2", 36, 4), new SA94Field("Q1", 40, 4), new SA94Field("Q2", 44, 4),
                        new SA94Field("V1", 48, 4), new SA94Field("V2", 52, 4), new SA94Field("Tраб", 56, 4)
                    };

                // Extended hourly differs from extended daily in two ways. In the normal form E
                // moves to the front at 4. In the special form Tраб at 4 replaces Tрабч at 6, and
                // Tрабс at 57 with a 3 replaces Tраб at 56 with a 4.
                case 1501:
                    //1.5. Тип статистики (часовой)
                    //1.5.1. Обычный формат данных
                    if (IsSpecialDataFormat(data) == false)
                    {
                        return new[]
                        {
                            new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4),
                            new SA94Field("P", 28, 4), new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4),
                            new SA94Field("V1", 40, 4), new SA94Field("V2", 44, 4), new SA94Field("G1", 48, 4),
                            new SA94Field("G2", 52, 4), new SA94Field("Tраб", 56, 4)
                        };
                    }

                    //1.5.2. Специальный формат данных
                    return new[]
                    {
                        new SA94Field("Tраб", 4, 4), new SA94Field("G1", 8, 4),
                        new SA94Field("G2", 12, 4),
                        new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                        new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                        new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4),
                        new SA94Field("p2", 36, 4), new SA94Field("Q1", 40, 4), new SA94Field("Q2", 44, 4),
                        new SA94Field("V1", 48, 4), new SA94Field("V2", 52, 4), new SA94Field("Tрабс", 57, 3)
                    };

                // Error path shared with the normal-format switch.
                default:
                    data.Error = ErrorEnum.InvalidParameter;
                    return new SA94Field[0];
            }

            #endregion
        }

        /// <summary>
        /// по массиву байт, полученных из ТВ, определить значение даты
        /// для модификации СА94/2M
        /// </summary>
        /// <param name="data"></param>
        /// <param name="record"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        protected override bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date)
        {
            // Day, month and year come from bytes 3, 2 and 1; the time parts stay 0 unless a daily
            // case below fills them.
            var dd = record[3];
            var mm = record[2];
            var yy = record[1];
            var hh = 0;
            var mi = 0;
            var ss = 0;

            //Обычный формат записей СА             
            if (IsExtendedStatistics(data) == false)
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // Hourly records get midnight of the record date as their timestamp.
                    case 1501: //часовая
                        break;

                    //Обычный формат записей СА
                    case 1500: //суточная
                        // The normal daily format reads hour, minute and second from bytes 5, 6
                        // and 7. The special format reads only the hour from byte 5, and its field
                        // list places Tрабч at 6.
                        if (IsSpecialDataFormat(data) == false)
                        {
                            hh = record[5];
                            mi = record[6];
                            ss = record[7];
                        }
                        else
                            hh = record[5];

                        break;

                    // An unknown parameter returns false with DateTime.MinValue before any
                    // conversion is attempted.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        date = DateTime.MinValue;
                        return false;
                }
            //Расширенный формат записей СА
            else
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // This branch is identical to the normal one, so for this model the timestamp
                    // depends only on the parameter number and the special-format flag, never on
                    // IsExtendedStatistics.
                    case 1501: //1.5. Часовая
                        break;

                    case 1500: //Суточная
                        if (IsSpecialDataFormat(data) == false)
                        {
                            hh = record[5];
                            mi = record[6];
                            ss = record[7];
                        }
                        else
                            hh = record[5];

                        break;

                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        date = DateTime.MinValue;
                        return false;
                }
            try
            {
                // Raw byte values go to the base helper unchanged; turning them into a date is its
                // job.
                date = GetDateTimeFromBCD(dd, mm, yy, hh, mi, ss);
                return true;
            }
            catch
            {
                // Any exception raised while building the date becomes a false return with
                // DateTime.MinValue and is not propagated.
                date = DateTime.MinValue;
                return false;
            }
        }
    }
}
