namespace ObvaTo.Data
{
    /// <summary>
    /// Предоставляет настройки полей архива.
    /// </summary>
    public class ArchiveFieldSettings
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="archiveNumber">Номер архива</param>
        public ArchiveFieldSettings(int archiveNumber)
        {
            // Set only here; it stays fixed for the life of the object.
            this.ArchiveNumber = archiveNumber;
        }

        /// <summary>
        /// Номер архива
        /// </summary>
        public int ArchiveNumber { get; private set; }
    }
}
