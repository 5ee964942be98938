/*
 * Holds a polling period as a unit type and a count, shifts a DateTime by it, and converts it to
 * and from a "Type+Value" string. ToString writes the enum name and the number, and Parse and
 * TryParse split on '+' to read them back. Parse throws on bad input, while TryParse returns null.
 */
using System;
using System.Globalization;


namespace ObvaTo.Data
{
    /// <summary>
    /// Информация по периоду опроса данных. Например, авто-получение показаний через каждый час.
    /// </summary>
    public class PollDataPeriod
    {
        public PollDataPeriod(PollDataPeriodTypeEnum type, int value)
        { 
            Type = type;
            Value = value;
        }

        /// <summary>
        /// Тип: сек, час, день и т.д.
        /// </summary>
        public PollDataPeriodTypeEnum Type { get; private set; }

        /// <summary>
        /// Кол-во: 2 (сек, час, день и т.д.), 3 (сек, час, день и т.д.)
        /// </summary>
        public int Value { get; private set; }

        public override string ToString()
        {
            // Value is printed through double with the round-trip format and the invariant
            // culture, which gives plain digits for an int. For example, EveryHour with 2 prints
            // "EveryHour+2", which int.Parse reads back.
            return string.Format("{0}+{1}", Type.ToString(), ((double)Value).ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Добавить к указанному времени.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public DateTime AddToTime(DateTime dateTime)
        {
            switch (Type)
            {
                // EveryTimeSpan counts Value in seconds.
                case PollDataPeriodTypeEnum.EveryTimeSpan:
                    dateTime = dateTime.AddSeconds(Value);
                    break;
                case PollDataPeriodTypeEnum.EveryHour:
                    dateTime = dateTime.AddHours(Value);
                    break;
                case PollDataPeriodTypeEnum.EveryDay:
                    dateTime = dateTime.AddDays(Value);
                    break;
                case PollDataPeriodTypeEnum.EveryMonth:
                    // AddMonths clamps the day to the end of a shorter month, so January 31 plus
                    // one month lands on the last day of February.
                    dateTime = dateTime.AddMonths(Value);
                    break;
                default:
                    throw new InvalidOperationException("Неизвестный PollDataPeriodType");
            }
            return dateTime;
        }

        public static PollDataPeriod Parse(string s)
        {            
            string[] args = s.Split('+');
            // Parts after a second '+' are ignored. A string without '+' makes args[1] throw
            // IndexOutOfRangeException, and bad names or numbers throw from Enum.Parse or
            // int.Parse.
            return new PollDataPeriod((PollDataPeriodTypeEnum)Enum.Parse(typeof(PollDataPeriodTypeEnum), args[0]), int.Parse(args[1]));
        }

        /// <summary>
        /// Возвращает null, если строка неверная
        /// </summary>
        public static PollDataPeriod TryParse(string s)
        {
            if (s == null)
            {
                return null;
            }

            string[] args = s.Split('+');

            // Reads the same format as Parse, but each failure point returns null instead of
            // throwing.
            if (args.Length < 2)
            {
                return null;
            }

            PollDataPeriodTypeEnum type;
            if (!Enum.TryParse(args[0], out type))
            {
                return null;
            }

            int value;
            if (!int.TryParse(args[1], out value))
            {
                return null;
            }

            return new PollDataPeriod(type, value);
        }
    }
}
