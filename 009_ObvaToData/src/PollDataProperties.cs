namespace ObvaTo.Data
{
    /// <summary>
    /// Настройки сбора данных: разделы, включаемые по отдельности.
    /// </summary>
    public class PollDataProperties
    {
        /// <summary>
        /// Раздел "сбор данных".
        /// </summary>
        public class DataPropertiesBag
        {
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Раздел "контроль сбора данных".
        /// </summary>
        public class ControlPropertiesBag
        {
            public bool Enabled { get; set; }
        }
    }
}
