namespace ObvaTo
{
    /// <summary>
    /// Точность отображения даты/времени; ключ VspGlobal.DateTimeFormats.
    /// </summary>
    public enum DateTimeAccuracyLevelEnum
    {
        None,
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond,
        // Used by the web service
        S2
    }

    /// <summary>
    /// Формат даты/времени для показа и для ввода.
    /// </summary>
    public sealed class DateTimeAccuracyFormat
    {
        public string ViewFormat { get; private set; }

        public string EditFormat { get; private set; }

        /// <summary>
        /// Формат для привязок отчета, например "{0:dd.MM.yyyy}".
        /// </summary>
        public string XRBindingFormat => "{0:" + ViewFormat + "}";

        public DateTimeAccuracyFormat(string viewFormat, string editFormat)
        {
            ViewFormat = viewFormat;
            EditFormat = editFormat;
        }
    }

    /// <summary>
    /// Стандартный формат даты/времени (VspGlobal.StandardDateTimeFormat7).
    /// </summary>
    public sealed class StandardDateTimeFormat
    {
        public string ShortText { get; private set; }

        public StandardDateTimeFormat(string shortText)
        {
            ShortText = shortText;
        }
    }

    /// <summary>
    /// Часовой пояс со смещением от UTC (VspGlobal.TimeZones).
    /// </summary>
    public sealed class VspTimeZone
    {
        public string Name { get; private set; }

        public System.TimeSpan Offset { get; private set; }

        public VspTimeZone(System.TimeSpan offset)
        {
            Offset = offset;
            Name = "UTC" + (offset < System.TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
