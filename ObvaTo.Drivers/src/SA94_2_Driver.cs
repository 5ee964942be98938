/*
 * Supplies the СА94/2-specific parts of SA94BaseDriver: a table number from the "Version" setting,
 * the named fields of an archive record and the record timestamp. Versions containing "MTE1" take
 * a separate path in both GetFieldsSA94ByVersion and ParseArchiveDate. That path looks only at the
 * parameter number (1500 daily, 1501 hourly) and ignores the extended-statistics and
 * special-format flags. For the other versions the special data format has no layout: both methods
 * set data.Error to InvalidParameter and return an empty field list or a false result. Each
 * combination rejected by one method is also rejected by the other.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер для работы с тепловычислителями модели СА94/2 и их модификациями
    /// </summary>
    public class SA94_2_Driver : SA94BaseDriver
    {
        /// <summary>
        /// Only forwards the type info to the base class.
        /// </summary>
        public SA94_2_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }


        /// <summary>
        /// в зависимости от модели и версии оборудования будет возвращаться номер используемой таблицы
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override int GetTableIndex(ProcessRequestData data)
        {
            // The "Version" setting is the only input; nothing else in the request affects the
            // table chosen.
            var settings = data.EquipTask.Equip.EquipDef.Settings["Version"];

            // -1 signals that no table can be chosen when the version is missing.
            if (settings == null)
                //если версия оборудования не задана, определить таблицу не возможно
                return -1;

            //для модификаций 200 и 201
            if (settings.Contains("200 - "))
                return 0;
            // Versions containing "200 - " and "201 - " map to tables 0 and 1 regardless of what
            // follows the prefix.
            if (settings.Contains("201 - "))
                return 1;

            //для модификации MTE1
            if (settings.Contains("MTE1 - "))
            {
                //2. Номер количества струй в версии оборудования           
                if ((settings[7] - '0') * 10 + (settings[8] - '0') <= 0)
                    return 2;

                // The two characters after the 7-character prefix "MTE1 - " are read as a decimal
                // number, and only a value of 0 or less returns 2 above. For example, "MTE1 - 01"
                // gives 0*10+1 = 1 and lands here with table 3, while "MTE1 - 00" gives 0 and
                // table 2.
                return 3;
            }

            //по умолчанию считаем, что это одноструйный измерительный комплекс
            return 0;
        }


        /// <summary>
        /// вернуть массив с информацией об архивных записях в зависимости от выбранной модели и версии ТВ
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override SA94Field[] GetFieldsSA94ByVersion(ProcessRequestData data)
        {
            //тепловычислители модификации MTE1
            if (data.EquipTask.Equip.EquipDef.Settings["Version"].Contains("MTE1"))
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    //1.5. Суточная
                    case 1500:
                        // MTE1 daily record: fourteen entries from 8 to 60 in steps of 4, the same
                        // list as the extended normal daily layout of the other versions further
                        // down.
                        return new[]
                        {
                            new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                            new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4),
                            new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4),
                            new SA94Field("V2", 44, 4), new SA94Field("G1", 48, 4), new SA94Field("G2", 52, 4),
                            new SA94Field("Tраб", 56, 4), new SA94Field("E", 60, 4)
                        };

                    //1.5. Часовая
                    case 1501:
                        // The MTE1 hourly record lists no E at 4 and no P at 28. Its twelve
                        // entries run from 8 to 56, skipping 28.
                        return new[]
                        {
                            new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                            new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("p1", 32, 4),
                            new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4), new SA94Field("V2", 44, 4),
                            new SA94Field("G1", 48, 4), new SA94Field("G2", 52, 4), new SA94Field("Tраб", 56, 4)
                        };

                    // For MTE1 versions any other parameter fails here. Every case of this switch
                    // returns, so the code below is never reached for these versions.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        return new SA94Field[0];
                }

            //Обычный формат записей
            if (IsExtendedStatistics(data) == false)
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // Normal daily layout for non-MTE1 versions: six entries from 8 to 28 in steps
                    // of 4.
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

                        //1.5.2. Специальный формат данных (не поддерживается)
                        data.Error = ErrorEnum.InvalidParameter;
                        // The special data format has no layout for this model, so it is rejected
                        // with the same error and empty result as an unknown parameter.
                        return new SA94Field[0];

                    // The hourly normal layout is the daily one with E added at 4, the only
                    // position below 8 it uses.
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

                        //1.5.2. Специальный формат (не поддерживается)
                        data.Error = ErrorEnum.InvalidParameter;
                        return new SA94Field[0];

                    // Parameter numbers other than 1500 and 1501 are invalid in every branch.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        return new SA94Field[0];
                }


            //Расширенный формат записей (специальный формат данных не поддерживается)
            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                // The extended daily normal layout is the same fourteen-entry list used for MTE1
                // daily records.
                case 1500:
                    //1.5. Тип статистики (суточная)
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

                    //1.5.2. Специальный формат данных (не поддерживается)
                    data.Error = ErrorEnum.InvalidParameter;
                    // Special format rejected as in the normal-format switch.
                    return new SA94Field[0];

                // Extended hourly normal: E moves to 4, and the list then runs without gaps from 8
                // to 56.
                case 1501:
                    //1.5. Тип статистики (часовая)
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

                    //1.5.2. Специальный формат данных (не поддерживается)
                    data.Error = ErrorEnum.InvalidParameter;
                    return new SA94Field[0];

                default:
                    data.Error = ErrorEnum.InvalidParameter;
                    return new SA94Field[0];
            }
        }

        /// <summary>
        /// по массиву байт, полученных из ТВ, определить значение даты
        /// для модификации СА94/2
        /// </summary>
        /// <param name="data"></param>
        /// <param name="record"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        protected override bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date)
        {
            // Date bytes are at 3, 2 and 1 for every version, MTE1 included; the time parts start
            // at 0.
            var dd = record[3];
            var mm = record[2];
            var yy = record[1];
            var hh = 0;
            var mi = 0;
            var ss = 0;

            //1. Тепловычислители модификации MTE1
            if (data.EquipTask.Equip.EquipDef.Settings["Version"].Contains("MTE1"))
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // MTE1 hourly records keep time 00:00:00; only the date bytes are read.
                    case 1501:
                        //1.5 Часовая
                        break;

                    // MTE1 daily records always take hour, minute and second from bytes 5–7, with
                    // no special-format variant.
                    case 1500:
                        //1.5 Суточная
                        hh = record[5];
                        mi = record[6];
                        ss = record[7];

                        break;

                    // Unknown parameters are rejected here, just as the MTE1 branch of
                    // GetFieldsSA94ByVersion rejects them.
                    default:
                        data.Error = ErrorEnum.InvalidParameter;
                        date = DateTime.MinValue;
                        return false;
                }

            #region Остальные модификации

            //2. Остальные модификации
            //Обычный формат записей         
            else
            {
                // For other versions the extended flag only selects which switch runs; both
                // switches accept and reject the same combinations and read the same bytes.
                if (IsExtendedStatistics(data) == false)
                    switch (data.EquipTask.ReqParam.ParamNumber)
                    {
                        //Суточная
                        case 1500:
                            // Normal daily records read the time from bytes 5–7. The special
                            // format fails instead of reading anything, matching its empty field
                            // list.
                            if (IsSpecialDataFormat(data) == false)
                            {
                                hh = record[5];
                                mi = record[6];
                                ss = record[7];
                            }
                            else //not supported
                            {
                                data.Error = ErrorEnum.InvalidParameter;
                                date = DateTime.MinValue;
                                return false;
                            }

                            break;

                        //часовая
                        case 1501:
                            // Hourly normal records need no time bytes, so the case just breaks;
                            // the special format goes on to the error below.
                            if (IsSpecialDataFormat(data) == false)
                            {
                                break;
                            }
                            data.Error = ErrorEnum.InvalidParameter;
                            date = DateTime.MinValue;
                            return false;

                        // Any other parameter number fails after reading only bytes 1–3.
                        default:
                            data.Error = ErrorEnum.InvalidParameter;
                            date = DateTime.MinValue;
                            return false;
                    }
                else
                    //Расширенный формат записей
                    switch (data.EquipTask.ReqParam.ParamNumber)
                    {
                        // Extended daily mirrors the normal daily case exactly.
                        case 1500:
                            //1.5.1. Специальный формат записей не поддерживается
                            if (IsSpecialDataFormat(data) == false)
                            {
                                hh = record[5];
                                mi = record[6];
                                ss = record[7];
                            }
                            else //not supported
                            {
                                data.Error = ErrorEnum.InvalidParameter;
                                date = DateTime.MinValue;
                                return false;
                            }

                            break;

                        // Extended hourly mirrors the normal hourly case: break for the normal
                        // format, error for the special one.
                        case 1501:
                            //Специальный формат записей не поддерживается
                            if (IsSpecialDataFormat(data) == false)
                                break;

                            data.Error = ErrorEnum.InvalidParameter;
                            date = DateTime.MinValue;
                            return false;

                        default:
                            data.Error = ErrorEnum.InvalidParameter;
                            date = DateTime.MinValue;
                            return false;
                    }
            }

            #endregion

            try
            {
                // Only combinations that passed the switches reach the conversion, and the raw
                // bytes are handed to the base helper unchanged.
                date = GetDateTimeFromBCD(dd, mm, yy, hh, mi, ss);
                return true;
            }
            catch
            {
                // An exception thrown while building the date is caught and reported as false with
                // DateTime.MinValue.
                date = DateTime.MinValue;
                return false;
            }
        }
    }
}
