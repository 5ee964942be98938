/*
 * Represents the time slot of an archive record: a DateTime cut down to the grid of an
 * ArchiveTimeSpan, plus an optional row time. The constructor checks the span and the 2000–2065
 * year range, then aligns the time to the span, with decades snapping to days 1, 11 and 21. The
 * ++, --, + and - operators shift a stamp with MoveTime and then pass the result back through that
 * constructor, so their results stay aligned and in range. ToInt and GetTimeFromInt convert
 * between a stamp and a packed integer that counts seconds using fixed 31-day months and 12-month
 * years. GetDifferenceAbs counts whole spans between two stamps that share a span; equality uses
 * span and time, while ordering and hashing use time alone.
 */
using System;
using System.Globalization;


namespace ObvaTo.Data
{
    /// <summary>
    /// Временная характеристика записи в архиве
    /// </summary>
    public struct ArchiveTimeStamp : IComparable
    {
        /// <summary>
        /// This default value skips all validation: Time is DateTime.MinValue and RowTime is null,
        /// so calling ToInt on it throws because year 1 is outside 2000–2065.
        /// </summary>
        public static readonly ArchiveTimeStamp Empty = new ArchiveTimeStamp();

        /// <summary>
        /// Число, соответствующее одному году (12 месяцев по 31 дню)
        /// </summary>
        public const int ValueOnYear = 32140800;

        /// <summary>
        /// Число, соответствующее одному месяцу (31 день)
        /// </summary>
        public const int ValueOnMonth = 2678400;

        /// <summary>
        /// Число, соответствующее началу 2000 года
        /// </summary>
        public const int ValueOnYear2000 = 0;

        /// <summary>
        /// Число, соответствующее началу 2066 года
        /// </summary>
        public const int ValueOnYear2066 = 2121292800;

        /// <summary>
        /// Together with MaxTimeValue, this bounds the same 2000–2065 year range that the
        /// constructor and ToInt enforce.
        /// </summary>
        public static readonly DateTime MinTimeValue = new DateTime(2000, 1, 1, 0, 0, 0);

        public static readonly DateTime MaxTimeValue = new DateTime(2065, 12, 31, 23, 59, 59, 999);

        /// <summary>
        /// Decodes the packed integer with GetTimeFromInt, then runs the full validation and
        /// alignment of the DateTime constructor.
        /// </summary>
        public ArchiveTimeStamp(ArchiveTimeSpan span, int timeStamp, DateTime? rowTime = null) : this(span, GetTimeFromInt(timeStamp), rowTime)
        {            
        }

        /// <summary>
        /// Составляет временную характеристику из DateTime с ArchiveTimeSpan. ArchiveTimeSpan определяет с какой точностью требуется DateTime, 
        /// т.е. если это минуты, то секунды у этой временной характеристики равняться будут нулю.
        /// </summary>
        /// <param name="span">Тип интервала архивирования</param>
        /// <param name="dateTime">Полное время записи, наиболее близкое к характеристике времени</param>
        public ArchiveTimeStamp(ArchiveTimeSpan span, DateTime dateTime, DateTime? rowTime = null)
        {
            if (span == ArchiveTimeSpan.Empty)
            {
                throw new ArgumentException("Интервал архивирования не может быть пустым.");
            }

            if (dateTime.Year < 2000 || dateTime.Year > 2065)
            {
                throw new ArgumentException("Год не попадает в интервал от 2000 до 2065");
            }

            if (span.Type != ArchiveTimeSpanTypeEnum.Decade)
            {
                bool secExist, minExist, hourExist, dayExist, monExist;
                int sec, min, hour, day, mon, year;

                // For sub-day spans the grid is measured in seconds from midnight, so the span
                // must not mix in days, months or years and must divide a day evenly.
                if (span.Hours != 0 || span.Minutes != 0 || span.Seconds != 0)
                {
                    if (span.Years != 0 || span.Months != 0 || span.Days != 0)
                    {
                        throw new ArgumentException();
                    }

                    // Example: 7 minutes is 420 s and 86400 % 420 is 300, so it throws; 15 minutes
                    // (900 s) passes.
                    if (86400 % (span.Seconds + span.Minutes * 60 + span.Hours * 3600) != 0)
                    {
                        throw new ArgumentException();
                    }

                    int totalSpanSec = span.Seconds + span.Minutes * 60 + span.Hours * 3600;
                    // Integer division floors the seconds since midnight to a multiple of the
                    // span. With 15 minutes, 10:37:20 is 38240 s; 38240/900 = 42 and 42*900 =
                    // 37800 s, which is 10:30:00. Milliseconds are dropped here.
                    TimeSpan spanTime = TimeSpan.FromSeconds((dateTime.Second + dateTime.Minute * 60 + dateTime.Hour * 3600) / totalSpanSec * totalSpanSec);
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, spanTime.Hours, spanTime.Minutes, spanTime.Seconds);
                }
                else if (span.Years + span.Months + span.Days != (span.Years | span.Months | span.Days))
                {
                    // при сложении 0, 2 и 4 битов получается то же значение что и при сложении, если они не пересекаются
                    throw new ArgumentException();
                }

                // Each flag is also set when any finer unit is set, so the finest non-zero unit of
                // the span decides which fields are kept. Finer fields are reset to 0, or to 1 for
                // day and month. For example, a 1-day span turns 2024-05-17 13:45 into 2024-05-17
                // 00:00, and a 1-month span turns it into 2024-05-01.
                secExist = span.Seconds > 0;
                minExist = span.Minutes > 0 | secExist;
                hourExist = span.Hours > 0 | minExist;
                dayExist = span.Days > 0 | hourExist;
                monExist = span.Months > 0 | dayExist;

                sec = secExist ? dateTime.Second : 0;
                min = minExist ? dateTime.Minute : 0;
                hour = hourExist ? dateTime.Hour : 0;
                day = dayExist ? dateTime.Day : 1;
                mon = monExist ? dateTime.Month : 1;
                year = dateTime.Year;

                this.time = new DateTime(year, mon, day, hour, min, sec);
            }
            else
            {
                int day;
                // Decade spans snap to the start of their ten-day block at midnight: days 1–10 go
                // to 1, days 11–20 go to 11, and day 21 up to 31 goes to 21.
                if (dateTime.Day < 11)
                {
                    day = 1;
                }
                else if (dateTime.Day < 21)
                {
                    day = 11;
                }
                else
                {
                    day = 21;
                }

                time = new DateTime(dateTime.Year, dateTime.Month, day, 0, 0, 0);
            }

            this.span = span;
            // rowTime is stored as given, without alignment, and Equals does not compare it.
            this.rowTime = rowTime;
        }       

        private ArchiveTimeSpan span;

        /// <summary>
        /// Интервал архивирования
        /// </summary>
        public ArchiveTimeSpan Span
        { 
            get { return span; }
        }

        private DateTime time;

        public DateTime Time
        {             
            get { return time; }
        }

        private DateTime? rowTime;

        public DateTime? RowTime
        {             
            get { return rowTime; }
        }

        /// <summary>
        /// Получить абсолютную дату из числа
        /// </summary>        
        private static DateTime GetTimeFromInt(int timeStamp)
        {
            // Decodes in mixed radix with 31-day months and 12-month years, the reverse of ToInt:
            // 32140800 + 2678400 + 86400 decodes to 2001-02-02 00:00:00. A value whose day field
            // is 31 for a shorter month makes the DateTime constructor throw.
            int year = timeStamp / ValueOnYear + 2000;
            timeStamp = timeStamp % ValueOnYear;

            int month = timeStamp / ValueOnMonth + 1;
            timeStamp = timeStamp % ValueOnMonth;

            int day = timeStamp / 86400 + 1;
            timeStamp = timeStamp % 86400;

            int hour = timeStamp / 3600;
            timeStamp = timeStamp % 3600;

            int minute = timeStamp / 60;
            timeStamp = timeStamp % 60;

            int second = timeStamp;

            return new DateTime(year, month, day, hour, minute, second);
        }
    
        /// <summary>
        /// Получить десятидневку по дате в десятидневках
        /// </summary>
        private static int GetTotalDecadeNumber(DateTime dateTime)
        {
            // Counts ten-day blocks from year 0, three per month and 36 per year; 2024-05-15 gives
            // 2024*36 + 4*3 + 1 = 72877.
            return dateTime.Year * 36 + (dateTime.Month - 1) * 3 + (dateTime.Day < 11 ? 0 : (dateTime.Day < 21 ? 1 : 2));
        } 

        private static DateTime MoveTime(ArchiveTimeSpan span, DateTime sourceTime, int spanCount)
        {
            if (span.Type == ArchiveTimeSpanTypeEnum.Empty || spanCount == 0)
            {
                return sourceTime;
            }    

            if (span.Type == ArchiveTimeSpanTypeEnum.Decade)
            {
                // Adds whole decades to the running count and converts back: 2024-12-21 is 72899,
                // and adding one gives 72900, which is 2025-01-01. The hour, minute and second of
                // the source are kept.
                int totalDecadeNumber = GetTotalDecadeNumber(sourceTime) + spanCount;
                int computedYear = totalDecadeNumber / 36;  
                int computedTotalDayNumber = totalDecadeNumber % 36;
                int computedMonth = computedTotalDayNumber / 3 + 1;
                int computedDay = (computedTotalDayNumber % 3) * 10 + 1;

                return new DateTime(computedYear, computedMonth, computedDay, sourceTime.Hour, sourceTime.Minute, sourceTime.Second);
            }

            // Only the first non-zero field among Years, Months and Days is applied, checked in
            // that order; AddYears and AddMonths clamp the day to the end of a shorter month.
            if (span.Years > 0)
            {
                return sourceTime.AddYears(span.Years * spanCount);
            }
            
            if (span.Months > 0)
            {
                return sourceTime.AddMonths(span.Months * spanCount);
            }
            
            if (span.Days > 0)
            {
                return sourceTime.AddDays(span.Days * spanCount);
            }

            // Sub-day spans add a tick count; casting spanCount to long keeps the product from
            // overflowing int.
            return sourceTime.AddTicks((span.Hours * 3600 + span.Minutes * 60 + span.Seconds) * (long)spanCount * TimeSpan.TicksPerSecond);            
        }

        /// <summary>
        /// Добавляет к текущей временной характеристике заданное количество итераций архивирования. 
        /// Не делать default-parameter, т.к. компилятор преоборазует в число.
        /// </summary>
        public DateTime Move(int offset)
        {
            // Returns a plain DateTime, not a new stamp, so the result is neither re-aligned nor
            // range-checked.
            return MoveTime(span, time, offset);
        }

        /// <summary>
        /// Добавляет к заданной временной характеристике заданное количество итераций архивирования.
        /// Не делать default-parameter, т.к. компилятор преоборазует в число.
        /// </summary>        
        public static DateTime Move(ArchiveTimeSpan span, DateTime time, int offset)
        {
            return MoveTime(span, time, offset);                      
        }
        
        /// <summary>
        /// Получить год, месяц и день в виде числа
        /// </summary>
        /// <returns></returns>
        public int ToInt()
        {
            // Интервал 2000-2065 годов - дата "0" 
            if (time.Year < 2000 || time.Year > 2065)
            {
                throw new ArgumentException();
            }

            // Uses the same finest-unit cascade as the constructor, while decades keep day and
            // month but not the time of day. Each kept field adds its weight: 2001-02-02 with a
            // day span gives 86400 + 2678400 + 32140800 = 34905600. The largest value, 2065-12-31
            // 23:59:59, is 2121292799, one below ValueOnYear2066, so it fits in an int.
            bool secExist, minExist, hourExist, dayExist, monExist;

            if (span.Type == ArchiveTimeSpanTypeEnum.Decade)
            {
                secExist = minExist = hourExist = false;
                dayExist = monExist = true;
            }
            else
            {
                secExist = span.Seconds > 0;
                minExist = span.Minutes > 0 | secExist;
                hourExist = span.Hours > 0 | minExist;
                dayExist = span.Days > 0 | hourExist;
                monExist = span.Months > 0 | dayExist;
            }

            int result = 0;

            if (secExist)
            {
                result += time.Second;
            }

            if (minExist)
            {
                result += time.Minute * 60;
            }

            if (hourExist)
            {
                result += time.Hour * 3600;
            }

            if (dayExist)
            {
                result += (time.Day - 1) * 86400;
            }

            if (monExist)
            {
                result += ((time.Month - 1) * ValueOnMonth);
            }

            result += ((time.Year - 2000) * ValueOnYear);

            return result;
        }

        /// <summary>
        /// Counts rows inclusively: hourly stamps at 10:00 and 12:00 differ by 2 and cover 3 rows.
        /// </summary>
        public static int GetIntervalRowCount(ArchiveTimeStamp timeStart, ArchiveTimeStamp timeEnd)
        {
            return GetDifferenceAbs(timeStart, timeEnd) + 1;
        }

        public static int GetDifferenceAbs(ArchiveTimeStamp timeStart, ArchiveTimeStamp timeEnd)
        {
            // Both stamps must share one non-empty span. The argument order does not matter,
            // because the stamps are put into time order below.
            if (timeStart.span != timeEnd.span || timeStart.span == ArchiveTimeSpan.Empty)
            {
                throw new ArgumentException();
            }

            ArchiveTimeStamp firstTime, lastTime;

            if (timeStart.time <= timeEnd.time)
            {
                firstTime = timeStart;
                lastTime = timeEnd;
            }
            else 
            {
                firstTime = timeEnd;
                lastTime = timeStart;
            }

            int intervalCount;

            if (timeStart.span.Type == ArchiveTimeSpanTypeEnum.Decade)
            {
                int firstTotalDecadeNumber = GetTotalDecadeNumber(firstTime.time);
                int lastTotalDecadeNumber = GetTotalDecadeNumber(lastTime.time);

                intervalCount = lastTotalDecadeNumber - firstTotalDecadeNumber;              
            }
            else 
            {
                // Fixed-length spans, counting a day as 86400 s, divide the elapsed seconds and
                // truncate: a 30-minute span from 10:00 to 11:45 gives 6300/1800 = 3.5, which
                // becomes 3.
                if (timeStart.span.Days != 0 || timeStart.span.Hours != 0 || timeStart.span.Minutes != 0 || timeStart.span.Seconds != 0)
                {
                    TimeSpan diffTime = lastTime.time - firstTime.time;
                    double totalSpanSec = (double)timeStart.span.Seconds + timeStart.span.Minutes * 60 + timeStart.span.Hours * 3600 + timeStart.span.Days * 86400;
                    intervalCount = (int)(diffTime.TotalSeconds / totalSpanSec);
                }
                else
                {
                    // Month and year spans count calendar months or years from
                    // ArchiveTimeSpan.Difference; Math.Max keeps the year divisor at least 1.
                    ArchiveTimeSpan diffSpan = ArchiveTimeSpan.Difference(firstTime.Time, lastTime.Time);
                    intervalCount = timeStart.span.Months > 0 ? (diffSpan.Years * 12 + diffSpan.Months) / timeStart.span.Months : diffSpan.Years / Math.Max(1, timeStart.span.Years);
                }
            } 
            
            return intervalCount;
        }

        /// <summary>
        /// Получить самую маленькую временную характеристику (по времени)
        /// </summary>
        public static ArchiveTimeStamp Min(ArchiveTimeStamp obj1, ArchiveTimeStamp obj2)
        {
            // Compares by Time only, so on a tie both Min and Max return obj1.
            return obj1.CompareTo(obj2) > 0 ? obj2 : obj1;
        }

        /// <summary>
        /// Получить самую большую временную характеристику (по времени)
        /// </summary>        
        public static ArchiveTimeStamp Max(ArchiveTimeStamp obj1, ArchiveTimeStamp obj2)
        {            
            return obj1.CompareTo(obj2) < 0 ? obj2 : obj1;
        }
        
        public override int GetHashCode()
        {
            // Hashes time only, which stays consistent with Equals because equal stamps always
            // have equal times.
            return time.GetHashCode();
        }
        
        public override bool Equals(object obj)
        {
            if (!(obj is ArchiveTimeStamp))
            {
                return false;
            }

            return EqualsInternal((ArchiveTimeStamp)obj);
        }

        private bool EqualsInternal(ArchiveTimeStamp other)
        {
            // Both span and time must match, but the ordering operators compare time alone. Two
            // stamps with the same time and different spans are therefore unequal, yet neither is
            // less than the other.
            return span == other.span && time == other.time;
        }
        
        public override string ToString()
        {
            // Takes the format from the span's GetDateTimeFormatView and applies it with the
            // invariant culture, so the text does not depend on the current locale.
            return time.ToString(span.GetDateTimeFormatView(), CultureInfo.InvariantCulture);
        }
        
        public static bool operator ==(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return left.EqualsInternal(right);
        }
        
        public static bool operator !=(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return !left.EqualsInternal(right);
        }
        
        public static bool operator <(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return left.time < right.time;
        }
        
        public static bool operator <=(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return left.time <= right.time;
        }

        public static bool operator >(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return left.time > right.time;
        }
        
        public static bool operator >=(ArchiveTimeStamp left, ArchiveTimeStamp right)
        {
            return left.time >= right.time;
        }

        /// <summary>
        /// Получить следующий архивный отчетный период (час, сутки и т.д.) по расписанию
        /// </summary>        
        public static ArchiveTimeStamp operator ++(ArchiveTimeStamp left)
        {
            // Moves both time and rowTime by one span and rebuilds the stamp through the
            // constructor. That re-aligns the result and throws ArgumentException once the year
            // leaves 2000–2065; the same holds for --, + and -.
            return new ArchiveTimeStamp(left.span, MoveTime(left.span, left.time, 1), left.RowTime == null ? null : MoveTime(left.span, left.rowTime.Value, 1));
        }

        /// <summary>
        /// Получить предыдущий архивный отчетный период (час, сутки и т.д.) по расписанию
        /// </summary>        
        public static ArchiveTimeStamp operator --(ArchiveTimeStamp left)
        {
            return new ArchiveTimeStamp(left.span, MoveTime(left.span, left.time, -1), left.RowTime == null ? null : MoveTime(left.span, left.rowTime.Value, -1));
        }

        public static ArchiveTimeStamp operator +(ArchiveTimeStamp left, int step)
        {
            return new ArchiveTimeStamp(left.span, MoveTime(left.span, left.time, step), left.RowTime == null ? null : MoveTime(left.span, left.rowTime.Value, step));
        }

        public static ArchiveTimeStamp operator -(ArchiveTimeStamp left, int step)
        {
            return new ArchiveTimeStamp(left.span, MoveTime(left.span, left.time, -step), left.RowTime == null ? null : MoveTime(left.span, left.rowTime.Value, -step));
        }

        public int CompareTo(object obj)
        {
            if (!(obj is ArchiveTimeStamp))
            {
                // Any object that is not an ArchiveTimeStamp, including null, compares as equal
                // (0) instead of throwing.
                return 0;
            }

            return this.Time.CompareTo(((ArchiveTimeStamp)obj).Time);
        } 
    }    
}
