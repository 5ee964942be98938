/*
 * Maps an SA94 device's configured "Version" setting and the requested archive parameter to a
 * table index, a list of named record fields, and a record timestamp, through three overrides of
 * SA94BaseDriver. The field list and the date parsing branch on the same inputs: parameter number
 * 1500 or 1501, whether extended statistics apply, and whether the special data format applies.
 * Any other parameter number sets data.Error to ReqPrmWrongResponse and yields an empty field list
 * or a failed date.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class SA94_3A_Driver : SA94BaseDriver
    {
        public SA94_3A_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        /// <summary>
        /// Returns 0, 1, 2 or 3 according to the version text, or -1 when the setting is null or
        /// matches no known prefix.
        /// </summary>
        protected override int GetTableIndex(ProcessRequestData data)
        {
            string version = data.EquipTask.Equip.EquipDef.Settings["Version"];
            if (version == null)
                return -1;
            // This test must come before the "301 - " test below, because "M301 - " also contains
            // "301 - " and would otherwise map to 1.
            if (version.Contains("M301 - "))
            {
                // Reads characters 7 and 8, the two positions right after a leading "M301 - ", as
                // a two-digit decimal. For example, "M301 - 03" gives 0*10+3 = 3 and returns 2,
                // while "M301 - 12" gives 12 and returns 3.
                if ((version[7] - '0') * 10 + (version[8] - '0') <= 3)
                    return 2;
                return 3;
            }
            if (version.Contains("300 - "))
                return 0;
            if (version.Contains("301 - "))
                return 1;
            return -1;
        }

        /// <summary>
        /// Picks one of four fixed field tables for each of parameters 1500 and 1501, chosen by the
        /// extended-statistics flag and the special-format flag. Each call builds a new array.
        /// </summary>
        protected override SA94Field[] GetFieldsSA94ByVersion(ProcessRequestData data)
        {
            // Without extended statistics, every layout ends at the entry starting at 28 with
            // width 4.
            if (!IsExtendedStatistics(data))
            {
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        // In the plain format every value takes a width-4 slot. The special format
                        // instead packs T1 through Tdt into width-2 slots from 16 to 26, and moves
                        // E to 28.
                        if (!IsSpecialDataFormat(data))
                            return new[]
                            {
                                new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                                new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4)
                            };

                        return new[]{new SA94Field("Tрабч", 6, 2), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                            new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                            new SA94Field("E", 28, 4)
                        };
                    // For 1501, the slot at 4 holds E in the plain format and Tраб in the special
                    // format, where 1500 has Tрабч at 6 with width 2.
                    case 1501:
                        if (!IsSpecialDataFormat(data))
                            return new[]
                            {
                                new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                                new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4),
                                new SA94Field("P", 28, 4)
                            };
                        return new[]{new SA94Field("Tраб", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                            new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                            new SA94Field("E", 28, 4)
                        };
                    // The caller receives an empty array and the error code together, so an
                    // unknown parameter produces no fields.
                    default:
                        data.Error = ErrorEnum.ReqPrmWrongResponse;
                        return new SA94Field[0];
                }
            }

            // Extended statistics append p1, p2, V1, V2, G1, G2 and related entries after position
            // 32, reaching 60 in the plain 1500 layout.
            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                case 1500:
                    if (!IsSpecialDataFormat(data))
                        return new[]
                        {
                            new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                            new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4),
                            new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4),
                            new SA94Field("V2", 44, 4), new SA94Field("G1", 48, 4), new SA94Field("G2", 52, 4),
                            new SA94Field("Tраб", 56, 4), new SA94Field("E", 60, 4)
                        };

                    // In the extended special layout, G1 and G2 take slots 8 and 12, which hold Q1
                    // and Q2 in the short layout. Q1 and Q2 move to 40 and 44.
                    return new[]{
                        new SA94Field("Tрабч", 6, 2), new SA94Field("G1", 8, 4), new SA94Field("G2", 12, 4), new SA94Field("T1", 16, 2),
                        new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2), new SA94Field("Tmax", 22, 2),
                        new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2), new SA94Field("E", 28, 4),
                        new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4), new SA94Field("Q1", 40, 4), new SA94Field("Q2", 44, 4),
                        new SA94Field("V1", 48, 4), new SA94Field("V2", 52, 4), new SA94Field("Tраб", 56, 4)
                    };
                case 1501:
                    if (!IsSpecialDataFormat(data))
                        return new[]
                        {
                            new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                            new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4),
                            new SA94Field("P", 28, 4),
                            new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4), new SA94Field("V1", 40, 4),
                            new SA94Field("V2", 44, 4), new SA94Field("G1", 48, 4), new SA94Field("G2", 52, 4),
                            new SA94Field("Tраб", 56, 4)
                        };
                    // The final entry here, Tрабс, starts at 57 with width 3, unlike the Tраб
                    // entry at 56 with width 4 in the plain layout.
                    return new[]{new SA94Field("Tраб", 4, 4), new SA94Field("G1", 8, 4), new SA94Field("G2", 12, 4),
                        new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                        new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                        new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4),
                        new SA94Field("Q1", 40, 4), new SA94Field("Q2", 44, 4), new SA94Field("V1", 48, 4),
                        new SA94Field("V2", 52, 4), new SA94Field("Tрабс", 57, 3)
                    };
                default:
                    data.Error = ErrorEnum.ReqPrmWrongResponse;
                    return new SA94Field[0];
            }
        }

        /// <summary>
        /// Builds the record's timestamp from its leading bytes: year at index 1, month at 2, and
        /// day at 3. Hour, minute and second start at zero, so a parameter that reads no time bytes
        /// gets midnight.
        /// </summary>
        protected override bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date)
        {
            int dayOfMonth = record[3], month = record[2], year = record[1];
            int hour = 0, min = 0, sec = 0;
            if (!IsExtendedStatistics(data))
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // For parameter 1500, the plain format reads hour, minute and second from
                    // bytes 5–7. The special format reads only the hour from byte 5, which leaves
                    // minutes and seconds at zero.
                    case 1500:
                        if (!IsSpecialDataFormat(data))
                        {
                            hour = record[5];
                            min = record[6];
                            sec = record[7];
                        }
                        else
                            hour = record[5];

                        break;
                    // Parameter 1501 reads no time bytes, so its date is taken as 00:00:00.
                    case 1501:
                        break;
                    default:
                        data.Error = ErrorEnum.ReqPrmWrongResponse;
                        date = DateTime.MinValue;
                        return false;
                }
            else
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        if (!IsSpecialDataFormat(data))
                        {
                            hour = record[5];
                            min = record[6];
                            sec = record[7];
                        }
                        else
                            hour = record[5];

                        break;
                    case 1501:
                        break;
                    default:
                        data.Error = ErrorEnum.ReqPrmWrongResponse;
                        date = DateTime.MinValue;
                        return false;
                }

            // Any exception from the conversion, such as an out-of-range value, is turned into a
            // false result with DateTime.MinValue instead of propagating.
            try
            {
                date = GetDateTimeFromBCD(dayOfMonth, month, year, hour, min, sec);
                return true;
            }
            catch
            {
                date = DateTime.MinValue;
                return false;
            }
        }
    }
}
