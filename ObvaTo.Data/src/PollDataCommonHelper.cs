/*
 * Shared helpers for poll data types and archive types. A static constructor fills fixed lookup
 * tables: Latin-to-Cyrillic look-alike letters and three ordered sequences of archive and current
 * poll types. Methods convert between the PollDataTypeEnum flags, ArchiveTypeEnum values and
 * AsdvJobPollDataTypeEnum flags. They pick the finest archive or accuracy level out of a flag set
 * and round times to the start or end of an accuracy period. GetStartScopeDateTime parses a scope
 * text such as "All", a year, or a year with a month into a start time. All state is static and
 * set once, before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public static class PollDataCommonHelper
    {
        #region Fields

        /// <summary>
        /// Maps each Latin letter that has a Cyrillic look-alike to that Cyrillic letter. Only the
        /// listed letters are covered, so lowercase b, h, m, t and y have no entry. EqualFieldNames
        /// uses it to treat mixed-alphabet field names as the same.
        /// </summary>
        public static ReadOnlyDictionary<char, char> LetterDublers;

        /// <summary>
        /// Archive types from the shortest period to the longest; none of the methods shown here
        /// read it.
        /// </summary>
        public static ReadOnlyCollection<ArchiveTypeEnum> ArchiveTypesAtSpanOrder { get; private set; }
        public static ReadOnlyCollection<ArchiveTypeEnum> ArchiveTypesAtPollOrder { get; private set; }
        public static ReadOnlyCollection<PollDataTypeEnum> CurrentTypesAtPollOrder { get; private set; }

        #endregion

        #region Constructors

        static PollDataCommonHelper()
        {
            LetterDublers = new ReadOnlyDictionary<char, char>(new Dictionary<char, char>()
            {
                {'A', 'А'}, {'B', 'В'}, {'C', 'С'}, {'E', 'Е'}, {'H', 'Н'}, {'K', 'К'}, {'M', 'М'}, {'O', 'О'}, {'P', 'Р'}, {'T', 'Т'}, {'X', 'Х'}, {'Y', 'У'},
                {'a', 'а'}, {'c', 'с'}, {'e', 'е'}, {'k', 'к'}, {'o', 'о'}, {'p', 'р'}, {'x', 'х'}
            });

            ArchiveTypesAtSpanOrder = new ReadOnlyCollection<ArchiveTypeEnum>(new[]
                                                                                  {
                                                                                      ArchiveTypeEnum.Hour,
                                                                                      ArchiveTypeEnum.Day,
                                                                                      ArchiveTypeEnum.Month
                                                                                  });
            // GetArchiveTypes walks this sequence, so its result lists Day before Month before
            // Hour. Ties in GetArchiveTypeMin are settled by this same order.
            ArchiveTypesAtPollOrder = new ReadOnlyCollection<ArchiveTypeEnum>(new[]
                                                                                  {
                                                                                      ArchiveTypeEnum.Day,
                                                                                      ArchiveTypeEnum.Month,
                                                                                      ArchiveTypeEnum.Hour
                                                                                  });
            // The order in which current data kinds are polled. Later entries rely on results from
            // earlier ones, so entries must not be reordered.
            CurrentTypesAtPollOrder = new ReadOnlyCollection<PollDataTypeEnum>(new[]
                                                                                  {
                                                                                      //--- Важен порядок, при котором опрашивается памать 
                                                                                      // для определения версии прибора
                                                                                      PollDataTypeEnum.EquipEvents,
                                                                                      //--- Важен порядок, при котором опрашивается памать 
                                                                                      // для ВТ-10 с ОС 1.98
                                                                                      PollDataTypeEnum.SetParams,
                                                                                      PollDataTypeEnum.EquipCustomizing,
                                                                                      PollDataTypeEnum.EquipDatabaseParams,
                                                                                      //--- Важен порядок, при котором опрашивается памать 
                                                                                      // для определения версии прибора
                                                                                      PollDataTypeEnum.SetDataColdWater,
                                                                                      //--- Вед. порядок не важен, но задаётся после
                                                                                      // PollDataTypeEnum.SetDataColdWater
                                                                                      //         для определения интервала записи
                                                                                      PollDataTypeEnum.ColdWater
                                                                                  });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Names are equal when they are identical, or when they have the same length and each
        /// differing position holds a Latin letter and its Cyrillic twin from LetterDublers. For
        /// example, "TEMP" matches the same word typed with Cyrillic Т, Е, М and Р. Two null names
        /// are equal through the first check.
        /// </summary>
        public static bool EqualFieldNames(string fieldName1, string fieldName2)
        {
            if (fieldName1 == fieldName2) return true;

            // Пержде чем проверить совпадения имён по буквам, оценить длинну имён
            if (fieldName1.Length == fieldName2.Length)
            {
                char symLat;

                // Есть отличие, проверить совпадения имён по буквам
                for (int i = 0; i < fieldName1.Length; i++)
                {
                    if (fieldName1[i] != fieldName2[i])
                    {
                        // The lookup runs in both directions because only Latin letters are keys,
                        // so the argument order does not matter. A position fails only when
                        // neither character maps to the other.
                        if (!LetterDublers.TryGetValue(fieldName1[i], out symLat) || fieldName2[i] != symLat)
                        {
                            if (!LetterDublers.TryGetValue(fieldName2[i], out symLat) || fieldName1[i] != symLat)
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>Выделить типы архивов, объединяемые в данном типе опроса данных</summary>
        /// <param name="pollDataType"></param>
        /// <returns></returns>
        public static List<ArchiveTypeEnum> GetArchiveTypes(PollDataTypeEnum pollDataType)
        {
            // Adds an archive type when the flag that GetPollDataType gives for it is set in
            // pollDataType. For example, ArchiveHour|ArchiveMonth yields [Month, Hour]. An empty
            // list means the type has no archive flags.
            List<ArchiveTypeEnum> list = new List<ArchiveTypeEnum>();

            foreach (ArchiveTypeEnum archiveType in ArchiveTypesAtPollOrder)
            {
                PollDataTypeEnum dt = GetPollDataType(archiveType);

                if (dt != PollDataTypeEnum.None && pollDataType.HasFlag(dt))
                {
                    list.Add(archiveType);
                }
            }

            return list;
        }

        /// <summary>Получить среди типов архивов, объединяемых в данном типе опроса данных, тип архива 
        /// с минимальным временным шагом</summary>
        /// <param name="pollDataType"></param>
        /// <returns></returns>
        public static ArchiveTypeEnum GetArchiveTypeMin(PollDataTypeEnum pollDataType)
        {
            List<ArchiveTypeEnum> archives = GetArchiveTypes(pollDataType);

            if (archives.Count == 0) return ArchiveTypeEnum.None;

            // Keeps the archive whose ArchiveTimeSpan compares smallest. The first candidate
            // always wins because minSpan starts unset. Later ones replace it only when strictly
            // smaller, so equal spans keep the earlier type in poll order.
            var min = ArchiveTypeEnum.None;
            ArchiveTimeSpan? minSpan = null;

            foreach (var archiveType in archives)
            {
                var span = ArchiveTimeSpan.ArchiveSpans[archiveType];

                if (!minSpan.HasValue || span < minSpan.Value)
                {
                    minSpan = span;
                    min = archiveType;
                }
            }

            return min;
        }

        /// <summary>
        /// Copies only the hour, day and month archive flags into the job flag set; every other
        /// poll bit is dropped. GetPollDataType(AsdvJobPollDataTypeEnum) below does the reverse
        /// mapping.
        /// </summary>
        public static AsdvJobPollDataTypeEnum GetAsdvPollDataType(PollDataTypeEnum dataType)
        {
            AsdvJobPollDataTypeEnum asdvType = AsdvJobPollDataTypeEnum.None;

            if (dataType.HasFlag(PollDataTypeEnum.ArchiveHour)) asdvType |= AsdvJobPollDataTypeEnum.Hour;
            if (dataType.HasFlag(PollDataTypeEnum.ArchiveDay)) asdvType |= AsdvJobPollDataTypeEnum.Day;
            if (dataType.HasFlag(PollDataTypeEnum.ArchiveMonth)) asdvType |= AsdvJobPollDataTypeEnum.Month;

            return asdvType;
        }

        public static PollDataTypeEnum GetPollDataType(AsdvJobPollDataTypeEnum dataType)
        {
            PollDataTypeEnum asdvType = PollDataTypeEnum.None;

            if (dataType.HasFlag(AsdvJobPollDataTypeEnum.Hour)) asdvType |= PollDataTypeEnum.ArchiveHour;
            if (dataType.HasFlag(AsdvJobPollDataTypeEnum.Day)) asdvType |= PollDataTypeEnum.ArchiveDay;
            if (dataType.HasFlag(AsdvJobPollDataTypeEnum.Month)) asdvType |= PollDataTypeEnum.ArchiveMonth;

            return asdvType;
        }

        /// <summary>
        /// Maps a single archive type to its flag; any other value, including None, gives
        /// PollDataTypeEnum.None.
        /// </summary>
        public static PollDataTypeEnum GetPollDataType(ArchiveTypeEnum archiveType)
        {
            if (archiveType == ArchiveTypeEnum.Hour)
            {
                return PollDataTypeEnum.ArchiveHour;
            }
            if (archiveType == ArchiveTypeEnum.Day)
            {
                return PollDataTypeEnum.ArchiveDay;
            }
            if (archiveType == ArchiveTypeEnum.Month)
            {
                return PollDataTypeEnum.ArchiveMonth;
            }
            return PollDataTypeEnum.None;
        }

        /// <summary>
        /// Uses exact equality, so a value with more than one flag set, such as
        /// ArchiveHour|ArchiveDay, returns ArchiveTypeEnum.None.
        /// </summary>
        public static ArchiveTypeEnum GetArchiveType(this PollDataTypeEnum pollDataType)
        {
            if (pollDataType == PollDataTypeEnum.ArchiveHour)
            {
                return ArchiveTypeEnum.Hour;
            }
            if (pollDataType == PollDataTypeEnum.ArchiveDay)
            {
                return ArchiveTypeEnum.Day;
            }
            if (pollDataType == PollDataTypeEnum.ArchiveMonth)
            {
                return ArchiveTypeEnum.Month;
            }
            return ArchiveTypeEnum.None;
        }

        /// <summary>
        /// Returns the finest level the flag set needs. Any current data forces Hour; otherwise the
        /// first archive flag found in the order hour, day, month decides. For example,
        /// ArchiveDay|ArchiveMonth gives Day, and a set with neither currents nor archives gives
        /// defValue.
        /// </summary>
        public static DateTimeAccuracyLevelEnum GetPollDataAccuracyMinOrDefault(PollDataTypeEnum pollDataType,
                                                                  DateTimeAccuracyLevelEnum defValue = DateTimeAccuracyLevelEnum.None)
        {
            if (pollDataType.HasAnyCurrent()) return DateTimeAccuracyLevelEnum.Hour;

            // Особенности точности определяются по типу как сумма всех зависимых архивов
            if (pollDataType.HasFlag(PollDataTypeEnum.ArchiveHour)) return DateTimeAccuracyLevelEnum.Hour;
            if (pollDataType.HasFlag(PollDataTypeEnum.ArchiveDay)) return DateTimeAccuracyLevelEnum.Day;
            if (pollDataType.HasFlag(PollDataTypeEnum.ArchiveMonth)) return DateTimeAccuracyLevelEnum.Month;

            return defValue;
        }

        #region Методы работы с точностью

        /// <summary>
        /// Truncates time to the start of the period, keeping its Kind. Even the Second case drops
        /// milliseconds and smaller parts because the constructor takes no fraction. Unlisted
        /// levels return time unchanged.
        /// </summary>
        public static DateTime GetAccuracyTimeStart(DateTimeAccuracyLevelEnum minAccuracyLevel, DateTime time)
        {
            switch (minAccuracyLevel)
            {
                case DateTimeAccuracyLevelEnum.Second:
                    return new DateTime(time.Year, time.Month, time.Day, 
                        time.Hour, time.Minute, time.Second, time.Kind);
                case DateTimeAccuracyLevelEnum.Minute:
                    return new DateTime(time.Year, time.Month, time.Day, 
                        time.Hour, time.Minute, 0, time.Kind);
                case DateTimeAccuracyLevelEnum.Hour:
                    return new DateTime(time.Year, time.Month, time.Day, 
                        time.Hour, 0, 0, time.Kind);
                case DateTimeAccuracyLevelEnum.Day:
                    return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
                case DateTimeAccuracyLevelEnum.Month:
                    return new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind);
                case DateTimeAccuracyLevelEnum.Year:
                    return new DateTime(time.Year, 1, 1, 0, 0, 0, time.Kind);
            }

            return time;
        }

        /// <summary>
        /// Moves time to the last whole second of its period, keeping its Kind. For Month,
        /// DaysInMonth handles month length, so February in a leap year ends on the 29th at
        /// 23:59:59. Fractions of a second are always zero except in the default case.
        /// </summary>
        public static DateTime GetAccuracyTimeEnd(DateTimeAccuracyLevelEnum minAccuracyLevel, DateTime time)
        {
            switch (minAccuracyLevel)
            {
                case DateTimeAccuracyLevelEnum.Second:
                    return new DateTime(time.Year, time.Month, time.Day,
                        time.Hour, time.Minute, time.Second, time.Kind);
                case DateTimeAccuracyLevelEnum.Minute:
                    return new DateTime(time.Year, time.Month, time.Day, 
                        time.Hour, time.Minute, 59, time.Kind);
                case DateTimeAccuracyLevelEnum.Hour:
                    return new DateTime(time.Year, time.Month, time.Day, 
                        time.Hour, 59, 59, time.Kind);
                case DateTimeAccuracyLevelEnum.Day:
                    return new DateTime(time.Year, time.Month, time.Day, 23, 59, 59, time.Kind);
                case DateTimeAccuracyLevelEnum.Month:
                    return new DateTime(time.Year, time.Month, DateTime.DaysInMonth(time.Year, time.Month),
                        23, 59, 59, time.Kind);
                case DateTimeAccuracyLevelEnum.Year:
                    return new DateTime(time.Year, 12, DateTime.DaysInMonth(time.Year, 12),
                        23, 59, 59, time.Kind);
            }

            return time;
        }

        #endregion

        #region Расширения PollDataTypeEnum

        /// <summary>
        /// Checks the three archive flags one by one, whereas GetArchives masks with All_Archives.
        /// </summary>
        public static bool HasAnyArchive(this PollDataTypeEnum pollDataType)
        {
            return pollDataType.HasFlag(PollDataTypeEnum.ArchiveHour)
                || pollDataType.HasFlag(PollDataTypeEnum.ArchiveDay)
                || pollDataType.HasFlag(PollDataTypeEnum.ArchiveMonth);
        }

        public static bool HasAnyCurrent(this PollDataTypeEnum pollDataType)
        {
            return ((pollDataType & PollDataTypeEnum.All_Currents) != 0);
        }

        public static PollDataTypeEnum GetArchives(this PollDataTypeEnum pollDataType)
        {
            return pollDataType & PollDataTypeEnum.All_Archives;
        }

        public static PollDataTypeEnum GetCurrents(this PollDataTypeEnum pollDataType)
        {
            return pollDataType & PollDataTypeEnum.All_Currents;
        }

        #endregion

        #region Разное

        /// <summary>Вычислить дату начала для заданного интервала</summary>
        /// <param name="scopeName"></param>
        /// <returns></returns>
        public static DateTime? GetStartScopeDateTime(string scopeName)
        {
            // Blank input means no scope. "All" must match exactly and maps to the earliest
            // archive time.
            if (StringHelper.IsNullOrWhiteSpace(scopeName)) return null;
            if (scopeName == "All") return ArchiveTimeStamp.MinTimeValue;

            char? keyCode = null;
            string tmp = string.Empty;
            Dictionary<char, string> intervals = new Dictionary<char, string>();

            // Splits the text at each 'Y' or 'M': the characters after a marker, up to the next
            // marker or the end, become that marker's value. Text before the first marker is
            // discarded, and the extra pass at i == Length flushes the last value. For example,
            // "Y12M3" gives {Y:"12", M:"3"}.
            for (int i = 0; i <= scopeName.Length; i++)
            {
                if (i == scopeName.Length || scopeName[i] == 'Y' || scopeName[i] == 'M')
                {
                    // Only the first occurrence of each marker is kept, so later duplicates are
                    // dropped silently.
                    if (keyCode != null && !intervals.ContainsKey((char)keyCode)) intervals.Add((char)keyCode, tmp);

                    if (i < scopeName.Length)
                    {
                        keyCode = scopeName[i];
                        tmp = string.Empty;
                    }

                    continue;
                }

                tmp += scopeName[i].ToString();
            }

            string intVal;
            int intValNum;
            string intMon;
            int intMonNum;

            // Режим только Год и Месяц
            if (intervals.Count == 2 &&
                intervals.TryGetValue('Y', out intVal) && !StringHelper.IsNullOrWhiteSpace(intVal) &&
                int.TryParse(intVal, out intValNum) &&
                intervals.TryGetValue('M', out intMon) && !StringHelper.IsNullOrWhiteSpace(intMon) &&
                int.TryParse(intMon, out intMonNum))
            {
                // Count 2 means both markers were present, since only Y and M can be keys. The
                // year must lie within the ArchiveTimeStamp year range and the month within 1 to
                // 12. Otherwise the method falls through to null without trying the year-only
                // case. The result has DateTimeKind.Unspecified.
                if (ArchiveTimeStamp.MinTimeValue.Year <= intValNum && intValNum <= ArchiveTimeStamp.MaxTimeValue.Year &&
                    1 <= intMonNum && intMonNum <= 12)
                {
                    return new DateTime(intValNum, intMonNum, 1, 0, 0, 0);
                }
            }
            // Режим только Год
            else if (intervals.Count == 1 && intervals.TryGetValue('Y', out intVal) &&
                     !StringHelper.IsNullOrWhiteSpace(intVal) && int.TryParse(intVal, out intValNum) &&
                     ArchiveTimeStamp.MinTimeValue.Year <= intValNum && intValNum <= ArchiveTimeStamp.MaxTimeValue.Year)
            {
                // A year alone gives the first of January of that year; a month alone, or any
                // unparsable value, reaches the final null.
                return new DateTime(intValNum, 1, 1, 0, 0, 0);
            }

            // Also reached for any text that has neither marker, since intervals is then empty.
            return null;
        }

        #endregion

        #endregion
    }
}
