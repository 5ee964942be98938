namespace ObvaTo.Data
{
    /// <summary>
    /// Общие форматы данных.
    /// </summary>
    public static class VspDataLib
    {
        /// <summary>
        /// Дата и время с миллисекундами (для записи в XML).
        /// </summary>
        public const string DateTimeFormatMs = "dd.MM.yyyy HH:mm:ss.fff";
    }
}
