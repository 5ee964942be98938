namespace ObvaTo.Drivers
{
    /// <summary>
    /// Класс описывающй счетчик и его архивы
    /// </summary>
    public class UVR011TagInfo
    {
        public uint ParamAddress;
        public byte[] AdressStructureArray;
        /// <summary>
        /// Адрес самой первой записи
        /// </summary>
        public uint StartArchiveRecordAddress;
        /// <summary>
        /// Время самой первой записи
        /// </summary>
        public System.DateTime StartRecordDateTime;
        /// <summary>
        /// Адрес записи отмечающей конец архива
        /// </summary>
        public uint EndArchiveRecordAddress;
        public ushort ArchiveRecordLength;
        /// <summary>
        /// Counts and indices are ushort, so they range from 0 to 65535.
        /// </summary>
        public ushort ArchiveRecordsCount;
        public ushort ArchiveSize;
        /// <summary>
        /// Адрес записи с самым старым временем
        /// </summary>
        public uint OldestArchiveRecordAddress;
        /// <summary>
        /// Индекс записи с самым старым временем
        /// </summary>
        public ushort OldestArchiveRecordIndex;
        /// <summary>
        /// Время записи с самым старым временем
        /// </summary>
        public System.DateTime OldestRecordDateTime;
        /// <summary>
        /// Адрес записи с самым новым временем
        /// </summary>
        public uint YoungestArchiveRecordAddress;
        /// <summary>
        /// Индекс записи с самым новым временем
        /// </summary>
        public ushort YoungestArchiveRecordIndex;
        /// <summary>
        /// Время записи с самым новым временем
        /// </summary>
        public System.DateTime YoungestRecordDateTime;
        /// <summary>
        /// Текущий индекс записи
        /// </summary>
        public ushort CurrentArchiveRecordIndex;
        /// <summary>
        /// Индекс записи с которой стоит начинать поиск
        /// </summary>
        public ushort SearchIndex;
        /// <summary>
        /// Сбросить все значения через 0
        /// </summary>
        public void Refresh() {
            this.ParamAddress = 0;
            // After a reset this array is null rather than empty, so any code reading it before it
            // is filled again has to check for null.
            this.AdressStructureArray = null;
            this.StartArchiveRecordAddress = 0;
            // DateTime.MinValue marks "no record time known yet", so comparisons against it treat
            // every real record time as later.
            this.StartRecordDateTime = System.DateTime.MinValue;
            this.EndArchiveRecordAddress = 0;
            this.OldestArchiveRecordAddress = 0;
            // Index 0 is also a valid position, so after a reset a zero index alone does not show
            // whether the oldest record has been found.
            this.OldestArchiveRecordIndex = 0;
            this.OldestRecordDateTime = System.DateTime.MinValue;
            this.YoungestArchiveRecordAddress = 0;
            this.YoungestArchiveRecordIndex = 0;
            this.YoungestRecordDateTime = System.DateTime.MinValue;
            this.CurrentArchiveRecordIndex = 0;
            // With SearchIndex back at 0, the next search starts from the first index.
            this.SearchIndex = 0;
            // Length, count and size are reset too, so the layout must be read again before
            // records are located.
            this.ArchiveRecordLength = 0;
            this.ArchiveRecordsCount = 0;
            this.ArchiveSize = 0;
        }
    }
}
