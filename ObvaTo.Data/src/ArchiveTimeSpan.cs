/*
 * Represents a calendar-aware archive interval as a type tag plus separate year, month, day, hour,
 * minute and second counts, not as a fixed number of ticks. A static constructor fills two
 * read-only lookup tables: one maps archive kinds to one-unit spans, and the other maps span kinds
 * that have no components (only Decade) to their span. FromArchiveType, FromSpanType,
 * GetArchiveType and GetReportSpan all read these tables. Equality, ordering and the comparison
 * operators all go through one field-by-field comparison, and ToString and Parse share a
 * "type=Y:M:D:h:m:s" text form. The seconds helpers only accept spans with no years or months.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ObvaTo;

namespace ObvaTo.Data
{
    public struct ArchiveTimeSpan : IComparable
    {
        /// <summary>
        /// Fixed conversion factors used by GetTotalSeconds; SecondsInMinute also serves as the 60
        /// at which minutes wrap in Difference.
        /// </summary>
        public const int SecondsInMinute = 60;
        public const int SecondsInHour = 60 * SecondsInMinute;
        public const int SecondsInDay = 24 * SecondsInHour;

        /// <summary>
        /// Separators for Parse; splitting on both reads the seven-part ToString form and a bare
        /// six-part form with one Split call.
        /// </summary>
        static readonly char[] Splitters = { '=', ':' };

        /// <summary>
        /// Runs before the first use of a static member, so the tables are filled before the lookup
        /// helpers and GetReportSpan read them.
        /// </summary>
        static ArchiveTimeSpan()
        {
            // Each archive kind maps to exactly one unit of its own component; GetReportSpan
            // relies on these four entries comparing in the order Hour < Day < Month < Year.
            ArchiveSpans = new ReadOnlyDictionary<ArchiveTypeEnum, ArchiveTimeSpan>(new Dictionary<ArchiveTypeEnum, ArchiveTimeSpan>()
            {
                {ArchiveTypeEnum.Year, new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, 1, 0, 0, 0, 0, 0) },
                {ArchiveTypeEnum.Month, new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, 0, 1, 0, 0, 0, 0) },
                {ArchiveTypeEnum.Day, new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, 0, 0, 1, 0, 0, 0) },
                {ArchiveTypeEnum.Hour, new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, 0, 0, 0, 1, 0, 0) },
            });

            // Decade carries no component values and is told apart only by its Type.
            TypedSpans = new ReadOnlyDictionary<ArchiveTimeSpanTypeEnum, ArchiveTimeSpan>(new Dictionary<ArchiveTimeSpanTypeEnum, ArchiveTimeSpan>()
            {
                {ArchiveTimeSpanTypeEnum.Decade, new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.Decade) },
            });
        }

        public static ReadOnlyDictionary<ArchiveTypeEnum, ArchiveTimeSpan> ArchiveSpans { get; set; }
        public static ReadOnlyDictionary<ArchiveTimeSpanTypeEnum, ArchiveTimeSpan> TypedSpans { get; set; }

        /// <summary>
        /// Type is compared before any component, so spans of different types never compare equal
        /// even when all their counts match.
        /// </summary>
        public ArchiveTimeSpanTypeEnum Type { get; }

        /// <summary>
        /// The checking constructor caps Hours at 23 and Minutes and Seconds at 59, but it gives
        /// Years, Months and Days no upper bound.
        /// </summary>
        public int Years { get; private set; }
        public int Months { get; private set; }
        public int Days { get; private set; }
        public int Hours { get; private set; }
        public int Minutes { get; private set; }
        public int Seconds { get; private set; }

        /// <summary>
        /// The struct's default value: all counts are zero and Type holds the enum's default; the
        /// lookup helpers and GetReportSpan return it when nothing matches.
        /// </summary>
        public static readonly ArchiveTimeSpan Empty;

        /// <summary>
        /// Zeroes every field through the default value before setting Type, so every auto-property
        /// is assigned before the struct constructor returns.
        /// </summary>
        private ArchiveTimeSpan(ArchiveTimeSpanTypeEnum type)
        {
            this = default(ArchiveTimeSpan);
            Type = type;
        }

        /// <summary>
        /// Rejects negative counts, and hours, minutes or seconds beyond a single day, hour or
        /// minute, with ArgumentOutOfRangeException named after the argument. All checks run before
        /// any field is assigned.
        /// </summary>
        private ArchiveTimeSpan(ArchiveTimeSpanTypeEnum type, int years, int months, int days, int hours, int minutes, int seconds)
        {
            if (years < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(years));
            }
            if (months < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(months));
            }
            if (days < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(days));
            }
            if (hours < 0 || hours > 23)
            {
                throw new ArgumentOutOfRangeException(nameof(hours));
            }
            if (minutes < 0 || minutes > 59)
            {
                throw new ArgumentOutOfRangeException(nameof(minutes));
            }
            if (seconds < 0 || seconds > 59)
            {
                throw new ArgumentOutOfRangeException(nameof(seconds));
            }
            Type = type;
            Years = years;
            Months = months;
            Days = days;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }

        /// <summary>
        /// Linear scan with ==, which also compares Type. Only a TimeSpan-type span of exactly one
        /// year, month, day or hour matches; anything else, such as two hours, yields None.
        /// </summary>
        public static ArchiveTypeEnum GetArchiveType(ArchiveTimeSpan span)
        {
            foreach (var kv in ArchiveSpans)
            {
                if (kv.Value == span)
                {
                    return kv.Key;
                }
            }
            return ArchiveTypeEnum.None;
        }

        /// <summary>
        /// Returns Empty rather than throwing for a kind absent from the table.
        /// </summary>
        public static ArchiveTimeSpan FromSpanType(ArchiveTimeSpanTypeEnum spanType)
        {
            return TypedSpans.TryGetValue(spanType, out var ats) ? (ats) : (Empty);
        }

        public static ArchiveTimeSpan FromArchiveType(ArchiveTypeEnum archiveType)
        {
            return ArchiveSpans.TryGetValue(archiveType, out var span) ? (span) : (Empty);
        }

        public static ArchiveTimeSpan FromDays(int years, int months, int days)
        {
            return new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, years, months, days, 0, 0, 0);
        }

        /// <summary>
        /// Hours must be 0–23, so a span of a day or more has to be built with FromDays.
        /// </summary>
        public static ArchiveTimeSpan FromTimes(int hours, int minutes = 0, int seconds = 0)
        {
            return new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, 0, 0, 0, hours, minutes, seconds);
        }

        /// <summary>
        /// Builds the calendar difference of two moments, swapping them first so no count is
        /// negative. Each component starts as the raw field difference, wrapped around its unit
        /// when the later field is smaller. It is then lowered by one when dt2's finer fields fall
        /// behind dt1's. Example: from 2020-01-31 10:00 to 2021-03-01 09:00 gives 1 year (March is
        /// past January), 1 month (2, less one because day 1 &lt; 31), 0 days (31 - 31 + 1, less
        /// one because hour 9 &lt; 10), 23 hours, and 0 minutes and seconds.
        /// </summary>
        internal static ArchiveTimeSpan Difference(DateTime dt1, DateTime dt2)
        {
            if (dt1 > dt2)
            {
                var t = dt1;
                dt1 = dt2;
                dt2 = t;
            }
            // Built with the parameterless constructor, so Type keeps its default value and the
            // counts skip the range checks.
            var span = new ArchiveTimeSpan();
            span.Years = dt2.Year - dt1.Year;
            // A whole year counts only when dt2's month, day, hour, minute and second reach dt1's.
            // The nested tests subtract one at the first field where dt2 is behind.
            if (span.Years > 0)
            {
                if (dt2.Month < dt1.Month)
                {
                    span.Years--;
                }
                else if (dt2.Month == dt1.Month)
                {
                    if (dt2.Day < dt1.Day)
                    {
                        span.Years--;
                    }
                    else if (dt2.Day == dt1.Day)
                    {
                        if (dt2.Hour < dt1.Hour)
                        {
                            span.Years--;
                        }
                        else if (dt2.Hour == dt1.Hour)
                        {
                            if (dt2.Minute < dt1.Minute)
                            {
                                span.Years--;
                            }
                            else if (dt2.Minute == dt1.Minute)
                            {
                                if (dt2.Second < dt1.Second)
                                {
                                    span.Years--;
                                }
                            }
                        }
                    }
                }
            }

            span.Months = dt2.Month - dt1.Month;
            // Month wrap: with dt1 in November and dt2 in February, this gives 12 - 11 + 2 = 3.
            if (dt2.Month < dt1.Month)
            {
                span.Months = 12 - dt1.Month + dt2.Month;
            }
            if (span.Months >= 0)
            {
                if (dt2.Day < dt1.Day)
                {
                    span.Months--;
                }
                else if (dt2.Day == dt1.Day)
                {
                    if (dt2.Hour < dt1.Hour)
                    {
                        span.Months--;
                    }
                    else if (dt2.Hour == dt1.Hour)
                    {
                        if (dt2.Minute < dt1.Minute)
                        {
                            span.Months--;
                        }
                        else if (dt2.Minute == dt1.Minute)
                        {
                            if (dt2.Second < dt1.Second)
                            {
                                span.Months--;
                            }
                        }
                    }
                }
            }

            // The borrow above can take a zero difference to -1; adding 12 turns that into 11
            // months.
            if (span.Months < 0)
            {
                span.Months += 12;
            }

            span.Days = dt2.Day - dt1.Day;
            if (dt2.Day < dt1.Day)
            {
                // The day borrow uses the length of dt1's month; for example, 31 January to 1
                // March gives 31 - 31 + 1 = 1.
                span.Days = DateTime.DaysInMonth(dt1.Year, dt1.Month) - dt1.Day + dt2.Day;
            }
            if (span.Days >= 0)
            {
                if (dt2.Hour < dt1.Hour)
                {
                    span.Days--;
                }
                else if (dt2.Hour == dt1.Hour)
                {
                    if (dt2.Minute < dt1.Minute)
                    {
                        span.Days--;
                    }
                    else if (dt2.Minute == dt1.Minute)
                    {
                        if (dt2.Second < dt1.Second)
                        {
                            span.Days--;
                        }
                    }
                }
            }

            // Wraps a -1 left by the hour borrow, using the same month length.
            if (span.Days < 0)
            {
                span.Days += DateTime.DaysInMonth(dt1.Year, dt1.Month);
            }

            span.Hours = dt2.Hour - dt1.Hour;
            if (dt2.Hour < dt1.Hour)
            {
                // Hour wrap: 22:00 to 03:00 gives 24 - 22 + 3 = 5.
                span.Hours = 24 - dt1.Hour + dt2.Hour;
            }
            if (span.Hours >= 0)
            {
                if (dt2.Minute < dt1.Minute)
                {
                    span.Hours--;
                }
                else if (dt2.Minute == dt1.Minute)
                {
                    if (dt2.Second < dt1.Second)
                    {
                        span.Hours--;
                    }
                }
            }

            if (span.Hours < 0)
            {
                span.Hours += 24;
            }

            span.Minutes = dt2.Minute - dt1.Minute;
            if (dt2.Minute < dt1.Minute)
            {
                span.Minutes = ArchiveTimeSpan.SecondsInMinute - dt1.Minute + dt2.Minute;
            }
            if (span.Minutes >= 0)
            {
                if (dt2.Second < dt1.Second)
                {
                    span.Minutes--;
                }
            }

            if (span.Minutes < 0)
            {
                span.Minutes += ArchiveTimeSpan.SecondsInMinute;
            }

            span.Seconds = dt2.Second - dt1.Second;
            if (dt2.Second < dt1.Second)
            {
                // Seconds are the last field, so they take no borrow and only the wrap across 60
                // applies.
                span.Seconds = ArchiveTimeSpan.SecondsInMinute - dt1.Second + dt2.Second;
            }

            return span;
        }

        /// <summary>
        /// Maps a span to the next coarser archive unit. Decade reports by month, and a TimeSpan
        /// goes to the first of Hour, Day, Month and Year that it is strictly below, using the
        /// operators' field-by-field order. Example: 30 minutes is below one hour and yields Hour;
        /// exactly one hour is not below Hour but is below Day, so it yields Day; one year or more
        /// yields Empty.
        /// </summary>
        public static ArchiveTimeSpan GetReportSpan(ArchiveTimeSpan span)
        {
            switch (span.Type)
            {
                case ArchiveTimeSpanTypeEnum.Decade:
                    return ArchiveSpans[ArchiveTypeEnum.Month];
                case ArchiveTimeSpanTypeEnum.TimeSpan:
                    if (span < ArchiveSpans[ArchiveTypeEnum.Hour]) return ArchiveSpans[ArchiveTypeEnum.Hour];
                    if (span < ArchiveSpans[ArchiveTypeEnum.Day]) return ArchiveSpans[ArchiveTypeEnum.Day];
                    if (span < ArchiveSpans[ArchiveTypeEnum.Month]) return ArchiveSpans[ArchiveTypeEnum.Month];
                    if (span < ArchiveSpans[ArchiveTypeEnum.Year]) return ArchiveSpans[ArchiveTypeEnum.Year];
                    else return ArchiveTimeSpan.Empty;
                case ArchiveTimeSpanTypeEnum.Empty:
                default:
                    return ArchiveTimeSpan.Empty;
            }
        }

        /// <summary>
        /// Picks the timestamp format for this span, where the finest non-zero component decides.
        /// minAccuracyLevel forces a level only when it equals the level being tested, and the
        /// tests run from Second down to Month. Example: FromDays(0, 1, 0) gives the Month format
        /// unless minAccuracyLevel names a finer level tested earlier; with Minute it gives the
        /// Minute format. A span with only years falls through to Year.
        /// </summary>
        public DateTimeAccuracyFormat GetDateTimeFormat(DateTimeAccuracyLevelEnum minAccuracyLevel = default(DateTimeAccuracyLevelEnum))
        {
            switch (Type)
            {
                case ArchiveTimeSpanTypeEnum.Decade:
                    return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Day];
                case ArchiveTimeSpanTypeEnum.TimeSpan:
                    if (Seconds > 0 || minAccuracyLevel == DateTimeAccuracyLevelEnum.Second)
                    {
                        return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second];
                    }
                    if (Minutes > 0 || minAccuracyLevel == DateTimeAccuracyLevelEnum.Minute)
                    {
                        return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute];
                    }
                    if (Hours > 0 || minAccuracyLevel == DateTimeAccuracyLevelEnum.Hour)
                    {
                        return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Hour];
                    }
                    if (Days > 0 || minAccuracyLevel == DateTimeAccuracyLevelEnum.Day)
                    {
                        return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Day];
                    }
                    if (Months > 0 || minAccuracyLevel == DateTimeAccuracyLevelEnum.Month)
                    {
                        return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Month];
                    }
                    return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Year];
                case ArchiveTimeSpanTypeEnum.Empty:
                default:
                    break;
            }
            // Empty and any other type get the None entry.
            return VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.None];
        }

        /// <summary>
        /// Each shortcut picks one string from the format chosen by GetDateTimeFormat.
        /// </summary>
        public string GetDateTimeFormatView(DateTimeAccuracyLevelEnum minAccuracyLevel = default(DateTimeAccuracyLevelEnum)) => GetDateTimeFormat(minAccuracyLevel).ViewFormat;
        public string GetDateTimeFormatEdit(DateTimeAccuracyLevelEnum minAccuracyLevel = default(DateTimeAccuracyLevelEnum)) => GetDateTimeFormat(minAccuracyLevel).EditFormat;
        public string GetDateTimeFormatXRBinding(DateTimeAccuracyLevelEnum minAccuracyLevel = default(DateTimeAccuracyLevelEnum)) => GetDateTimeFormat(minAccuracyLevel).XRBindingFormat;

        /// <summary>
        /// Equal spans share Type and every count, so they always hash alike, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)Type ^ Years ^ Months ^ Days ^ Hours ^ Minutes ^ Seconds;
        }

        /// <summary>
        /// Any object that is not an ArchiveTimeSpan, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ArchiveTimeSpan ar))
            {
                return false;
            }
            return CompareToInternal(ar) == 0;
        }

        /// <summary>
        /// Orders by Type, then by Years down to Seconds, stopping at the first field that differs;
        /// only the sign of the result matters. Fields are compared one by one rather than as a
        /// total, so 0 years 13 months ranks below 1 year 0 months.
        /// </summary>
        private int CompareToInternal(ArchiveTimeSpan other)
        {
            if (Type == other.Type)
            {
                if (Years == other.Years)
                {
                    if (Months == other.Months)
                    {
                        if (Days == other.Days)
                        {
                            if (Hours == other.Hours)
                            {
                                if (Minutes == other.Minutes)
                                {
                                    if (Seconds == other.Seconds)
                                    {
                                        return 0;
                                    }
                                    return Seconds - other.Seconds;
                                }
                                return Minutes - other.Minutes;
                            }
                            return Hours - other.Hours;
                        }
                        return Days - other.Days;
                    }
                    return Months - other.Months;
                }
                return Years - other.Years;
            }
            return (int)Type - (int)other.Type;
        }

        /// <summary>
        /// Writes the seven-part form that Parse reads back; a one-hour TimeSpan becomes its type
        /// number followed by "=0:0:0:1:0:0".
        /// </summary>
        public override string ToString() => $"{(int)Type}={Years}:{Months}:{Days}:{Hours}:{Minutes}:{Seconds}";

        /// <summary>
        /// Six parts are read as a TimeSpan's counts, and seven as a type number followed by the
        /// counts; any other number of parts throws InvalidCastException. Values go through the
        /// checking constructor, so out-of-range counts throw ArgumentOutOfRangeException, and
        /// non-numeric parts throw from int.Parse.
        /// </summary>
        public static ArchiveTimeSpan Parse(string str)
        {
            var split = str.Split(Splitters);
            if (split.Length == 6)
            {
                return new ArchiveTimeSpan(ArchiveTimeSpanTypeEnum.TimeSpan, int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]), int.Parse(split[5]));
            }
            else if (split.Length == 7)
            {
                return new ArchiveTimeSpan((ArchiveTimeSpanTypeEnum)int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]), int.Parse(split[5]), int.Parse(split[6]));
            }
            throw new InvalidCastException();
        }

        public static bool operator ==(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) == 0;
        public static bool operator !=(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) != 0;
        public static bool operator <(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) < 0;
        public static bool operator <=(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) <= 0;
        public static bool operator >(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) > 0;
        public static bool operator >=(ArchiveTimeSpan left, ArchiveTimeSpan right) => left.CompareToInternal(right) >= 0;

        public int CompareTo(object obj)
        {
            if (obj is ArchiveTimeSpan)
            {
                return CompareToInternal((ArchiveTimeSpan)obj);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses fixed 60/3600/86400 factors, so it only accepts Empty-typed spans and TimeSpans
        /// with no years or months, whose length varies; anything else throws ArgumentException.
        /// Example: FromTimes(1, 30) gives 30*60 + 1*3600 = 5400.
        /// </summary>
        public int GetTotalSeconds()
        {
            if (Type == ArchiveTimeSpanTypeEnum.Empty ||
                (Type == ArchiveTimeSpanTypeEnum.TimeSpan && Years == 0 && Months == 0))
            {
                return Seconds + (Minutes * SecondsInMinute) + (Hours * SecondsInHour) + (Days * SecondsInDay);
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// True for TimeSpan-type spans without years or months, which are the spans IsPartOf can
        /// measure in seconds.
        /// </summary>
        public bool IsCanBePart()
        {
            return Type == ArchiveTimeSpanTypeEnum.TimeSpan
                && Years == 0
                && Months == 0
                ;
        }

        /// <summary>
        /// Tests whether totalSeconds is a whole multiple of this span. Example: 15 minutes is 900
        /// seconds and 3600 % 900 == 0, so it is part of an hour; negative totals and spans with
        /// years or months give false.
        /// </summary>
        public bool IsPartOf(int totalSeconds)
        {
            if (totalSeconds < 0 || !IsCanBePart())
            {
                return false;
            }
            return totalSeconds % GetTotalSeconds() == 0;
        }
    }
}
