/*
 * Turns an SA94 device's "Version" setting into a table index, and turns the requested archive
 * parameter (1500 or 1501) into a list of named record fields and a record timestamp, by
 * overriding three members of SA94BaseDriver. Both the field list and the date parsing depend on
 * IsExtendedStatistics and IsSpecialDataFormat for the same request data. A parameter number other
 * than 1500 or 1501 sets data.Error to ReqPrmWrongResponse, and the caller then gets an empty
 * field array or a false date result with DateTime.MinValue.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class SA94_3_Driver : SA94BaseDriver
    {
        public SA94_3_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        /// <summary>
        /// Reads the "Version" entry from the equipment definition settings. It returns -1 for a
        /// null value or for text that matches none of the three prefixes.
        /// </summary>
        protected override int GetTableIndex(ProcessRequestData data)
        {
            string version = data.EquipTask.Equip.EquipDef.Settings["Version"];
            if (version == null)
                return -1;
            // Checked first because any string containing "M301 - " also contains "301 - ", so
            // reversing the order would return 1 for M301 versions.
            if (version.Contains("M301 - "))
            {
                // Positions 7 and 8 are the two characters after a leading "M301 - ", read as a
                // two-digit number. For example, "M301 - 02" gives 2 and returns 2, while "M301 -
                // 04" gives 4 and returns 3.
                if ((version[7] - '0') * 10 + (version[8] - '0') <= 3)
                    return 2;
                else
                    return 3;
            }
            // "300 - " maps to table 0 and "301 - " to table 1, and only after the M301 case has
            // been excluded.
            if (version.Contains("300 - "))
                return 0;
            if (version.Contains("301 - "))
                return 1;
            return -1;
        }

        /// <summary>
        /// Returns a newly built array of SA94Field entries, each with a name and two numbers. In
        /// these tables the second number advances by the third: Q1 is at 8 with width 4, so Q2
        /// follows at 12.
        /// </summary>
        protected override SA94Field[] GetFieldsSA94ByVersion(ProcessRequestData data)
        {
            // The short tables stop at the entry at 28 with width 4; the extended tables further
            // down continue from 32.
            if (!IsExtendedStatistics(data))
            {
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        // The plain layout gives every value a width-4 slot from 8 to 28. The
                        // special layout squeezes T1, T2, T3, Tmax, Tmin and Tdt into width-2
                        // slots from 16 to 26, adds Tрабч at 6, and puts E at 28 in place of P.
                        if (!IsSpecialDataFormat(data))
                            return new[]
                            {
                                new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4), new SA94Field("T1", 16, 4),
                                new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4), new SA94Field("P", 28, 4)
                            };
                        else
                            return new[]{new SA94Field("Tрабч", 6, 2),  new SA94Field("Q1", 8, 4),  new SA94Field("Q2", 12, 4),
                                                                       new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2),
                                                                       new SA94Field("T3", 20, 2), new SA94Field("Tmax", 22, 2),
                                                                       new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                                                                       new SA94Field("E", 28, 4)
                            };
                    case 1501:
                        // The 1501 plain layout adds E at 4. The special layout uses that slot for
                        // Tраб, with width 4, instead.
                        if (!IsSpecialDataFormat(data))
                            return new[]
                            {
                                new SA94Field("E", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                                new SA94Field("T1", 16, 4), new SA94Field("T2", 20, 4), new SA94Field("T3", 24, 4),
                                new SA94Field("P", 28, 4)
                            };
                        else
                            return new[]{new SA94Field("Tраб", 4, 4), new SA94Field("Q1", 8, 4), new SA94Field("Q2", 12, 4),
                                                                     new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2),
                                                                     new SA94Field("T3", 20, 2), new SA94Field("Tmax", 22, 2),
                                                                     new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                                                                     new SA94Field("E", 28, 4)
                            };
                    // The empty array together with the error code tells the caller that no fields
                    // apply to this parameter.
                    default:
                        data.Error = ErrorEnum.ReqPrmWrongResponse;
                        return new SA94Field[0];
                }
            }
            else
            {
                switch(data.EquipTask.ReqParam.ParamNumber)
                {
                    // In the plain extended 1500 layout, p1, p2, V1, V2, G1, G2, Tраб and E follow
                    // P in width-4 slots from 32 to 60.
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
                        else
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
                        else
                            return new[]{new SA94Field("Tраб", 4, 4), new SA94Field("G1", 8, 4), new SA94Field("G2", 12, 4),
                                new SA94Field("T1", 16, 2), new SA94Field("T2", 18, 2), new SA94Field("T3", 20, 2),
                                new SA94Field("Tmax", 22, 2), new SA94Field("Tmin", 24, 2), new SA94Field("Tdt", 26, 2),
                                new SA94Field("E", 28, 4), new SA94Field("p1", 32, 4), new SA94Field("p2", 36, 4),
                                new SA94Field("Q1", 40, 4), new SA94Field("Q2", 44, 4), new SA94Field("V1", 48, 4),
                                new SA94Field("V2", 52, 4), new SA94Field("Tрабс", 57, 3)
                            };
                    // Same outcome as the short-table default: data.Error is set and no fields are
                    // returned.
                    default:
                        data.Error = ErrorEnum.ReqPrmWrongResponse;
                        return new SA94Field[0];
                }
            }
        }

        /// <summary>
        /// Takes the date from record bytes 1 (year), 2 (month) and 3 (day), and the time from
        /// bytes 5 onward when the parameter carries one. It hands the raw byte values to
        /// GetDateTimeFromBCD.
        /// </summary>
        protected override bool ParseArchiveDate(ProcessRequestData data, byte[] record, out DateTime date)
        {
            int dayOfMonth = record[3], month = record[2], year = record[1];
            // Zero defaults mean a parameter that reads no time bytes yields 00:00:00 on the
            // record's date.
            int hour = 0, min = 0, sec = 0;
            if (!IsExtendedStatistics(data))
                switch (data.EquipTask.ReqParam.ParamNumber)
                {
                    // For 1500, the plain format takes hour, minute and second from bytes 5, 6 and
                    // 7. The special format reads only the hour from byte 5.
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
                    // For parameter 1501 no time bytes are read, so the timestamp is midnight.
                    case 1501:
                        break;
                    // An unknown parameter is rejected before any conversion is tried, and the out
                    // value is still assigned as the language requires.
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
            // The bare catch turns any failure of the conversion into a false return with
            // DateTime.MinValue, so a bad record does not throw out of this method.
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
