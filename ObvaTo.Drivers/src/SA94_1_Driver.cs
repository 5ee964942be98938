/*
 * Adapts the shared SA94 driver to the СА94/1 heat calculator by overriding three SA94BaseDriver
 * hooks: a table number picked from the equipment "Version" setting, the list of named fields in
 * one archive record, and the timestamp read from that record's leading bytes. The field list and
 * the date reading both branch on the same inputs. These are the requested parameter number (1500
 * daily, 1501 hourly per the code's comments) and the base-class flags for extended statistics and
 * special data format. A change to one record layout therefore usually needs a matching change in
 * the other method. Unknown parameter numbers are reported by setting data.Error to
 * InvalidParameter rather than by throwing.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// драйвер для работы с тепловычислителями модели СА94/1 и их модификациями
    /// </summary>
    public class SA94_1_Driver : SA94BaseDriver
    {
        /// <summary>
        /// Adds no state of its own; the equipment type info is handed straight to SA94BaseDriver.
        /// </summary>
        public SA94_1_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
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

            // A null version yields -1, outside the 0–3 range returned otherwise. In the
            // two-sensor branch below, characters 7 and 8, just after the 7-character prefix "M101
            // - ", are read as two decimal digits: "M101 - 03" gives 0*10+3 = 3, at most 3, so
            // table 2, while "M101 - 12" gives 12 and table 3.
            if (settings == null)
                //если версия оборудования не задана, определить таблицу не возможно
                return -1;

            //для модификации с двумя датчиками расхода
            if (settings.Contains("M101 - "))
                if ((settings[7] - '0') * 10 + (settings[8] - '0') <= 3)
                    return 2; //3 и менее струй в модификации
                else //4 и более струй в модификации
                    return 3;

            //для модификации с одним датчиком расхода
            if (settings.Contains("100 - "))
                return 0;
            // The "M101 - " prefix is tested before this one because it contains "101 - " as a
            // substring; in the other order every M101 version would return 1 here. Versions
            // matching no prefix fall through to table 0.
            if (settings.Contains("101 - "))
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
            if (IsExtendedStatistics(data) == false)
            {
                //Обычный формат
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // Daily parameter; which of its two layouts applies is decided by
                    // IsSpecialDataFormat.
                    case 1500:
                        //1.5. Тип статистики (суточная)
                        //1.5.1. Обычный формат данных
                        if (IsSpecialDataFormat(data) == false)
                        {
                            // Normal daily layout: four entries whose first number starts at 8,
                            // just past record bytes 1–3 and 5–7 that ParseArchiveDate reads as
                            // the date and time.
                            return new[]
                            {
                                new SA94Field("Q1", 8, 4), new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4),
                                new SA94Field("P", 28, 4)
                            };
                        }

                        //1.5.2. Специальный формат данных
                        return new[]
                        {
                            new SA94Field("Tрабч", 6, 2), new SA94Field("Q1", 8, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("Tmax", 22, 2),
                            new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2), new SA94Field("E", 28, 4)
                        };

                    // Hourly parameter; its normal layout starts with E at 4, and ParseArchiveDate
                    // reads only the date bytes 1–3 for this parameter.
                    case 1501:
                        //1.5. Тип статистики (часовой)
                        //1.5.1. Обычный формат данных
                        if (IsSpecialDataFormat(data) == false)
                        {
                            return new[]
                            {
                                new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("T1", 16, 4),
                                new SA94Field("T2", 20, 4), new SA94Field("P", 28, 4)
                            };
                        }

                        //1.5.2. Специальный формат
                        return new[]
                        {
                            new SA94Field("Tраб", 4, 4), new SA94Field("Q1", 8, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("Tmax", 22, 2),
                            new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2), new SA94Field("E", 28, 4)
                        };

                    // Any parameter number other than 1500 or 1501 is not an archive type this
                    // model handles.
                    default:
                        // The error is recorded on the request and an empty array is returned
                        // instead of null, so a caller looping over the fields simply gets
                        // nothing.
                        data.Error = ErrorEnum.InvalidParameter;
                        return new SA94Field[0];
                }
            }

            //Расширенный формат записей
            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                // The extended normal layout keeps the normal daily fields at the same positions
                // and appends p1, p2, V1, G1, Tраб and E from 32 to 60. The special variant starts
                // with Tрабч at 6, uses 2 for the temperatures, and swaps the flow entries: G1 at
                // 8 and Q1 at 40.
                case 1500: //Суточная
                    //1.5.1. Обычный формат данных
                    if (IsSpecialDataFormat(data) == false)
                    {
                        return new[]
                        {
                            new SA94Field("Q1", 8, 4), new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4),
                            new SA94Field("P", 28, 4), new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4),
                            new SA94Field("V1", 40, 4), new SA94Field("G1", 48, 4), new SA94Field("Tраб", 56, 4),
                            new SA94Field("E", 60, 4)
                        };
                    }
                    //1.5.2. Специальный формат данных
                    return new[]
                    {
                        new SA94Field("Tрабч", 6, 2), new SA94Field("G1", 8, 4),
                        new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2),
                        new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                        new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4),
                        new SA94Field("p2", 36, 4), new SA94Field("Q1", 40, 4), new SA94Field("V1", 48, 4),
                        new SA94Field("Tраб", 56, 4)
                    };

                // Hourly extended layouts mirror the daily ones, except that E or Tраб leads at 4,
                // and the special one ends with Tрабс at 57 with a 3 instead of Tраб at 56 with a
                // 4.
                case 1501: //1.5. Часовая
                    //1.5.1. Обычный формат данных
                    if (IsSpecialDataFormat(data) == false)
                    {
                        return new[]
                        {
                            new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("T1", 16, 4),
                            new SA94Field("T2", 20, 4), new SA94Field("P", 28, 4), new SA94Field("p1", 32, 4),
                            new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4), new SA94Field("G1", 48, 4),
                            new SA94Field("Tраб", 56, 4)
                        };
                    }

                    //1.5.2. Специальный формат данных
                    return new[]
                    {
                        new SA94Field("Tраб", 4, 4), new SA94Field("G1", 8, 4),
                        new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2),
                        new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                        new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4),
                        new SA94Field("p2", 36, 4), new SA94Field("Q1", 40, 4), new SA94Field("V1", 48, 4),
                        new SA94Field("Tрабс", 57, 3)
                    };

                default:
                    // Same unknown-parameter handling as in the normal-format switch.
                    data.Error = ErrorEnum.InvalidParameter;
                    return new SA94Field[0];
            }
        }

        /// <summary>
        /// по массиву байт, полученных из ТВ, определить значение даты
        /// для модификации СА94/1
        /// </summary>
        /// <param name="data"></param>
        /// <param name="record"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        protected override bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date)
        {
            // Bytes 3, 2 and 1 hold day, month and year. Hour, minute and second default to 0 and
            // are filled only for daily records.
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
                    // Hourly records keep time 00:00:00; only the date bytes are used.
                    case 1501: //часовая
                        break;

                    case 1500: //суточная
                        // Normal daily records carry hour, minute and second in bytes 5–7. The
                        // special format carries only the hour in byte 5, and its field list
                        // places Tрабч at 6.
                        if (IsSpecialDataFormat(data) == false)
                        {
                            hh = record[5];
                            mi = record[6];
                            ss = record[7];
                        }
                        else
                        {
                            hh = record[5];
                        }

                        break;

                    // An unknown parameter fails before any date decoding, with the same error
                    // code the field list uses.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        date = DateTime.MinValue;
                        return false;
                }
            //Расширенный формат записей СА
            else
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // The extended branch repeats the normal branch case for case, so the extended
                    // flag never changes where the date lies in a record for this model.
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
                        {
                            hh = record[5];
                        }

                        break;

                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        date = DateTime.MinValue;
                        return false;
                }
            try
            {
                // The raw byte values are passed unchanged; their decoding and any range check
                // belong to GetDateTimeFromBCD.
                date = GetDateTimeFromBCD(dd, mm, yy, hh, mi, ss);
                return true;
            }
            catch
            {
                // Any exception from the conversion becomes a false result with DateTime.MinValue
                // instead of propagating.
                date = DateTime.MinValue;
                return false;
            }
        }
    }
}
