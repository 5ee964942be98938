namespace ObvaTo.Data
{
    /// <summary>
    /// Старая версия пакета
    /// </summary>
    public class LIS200OlderSoftwareVersion
    {
        #region Свойства

        /// <summary>
        /// Смещение
        /// </summary>
        public int Offset { get; private set; }
        #endregion

        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="offset"></param>
        public LIS200OlderSoftwareVersion(int offset)
        {
            this.Offset = offset;
        }
        #endregion

    }
}
