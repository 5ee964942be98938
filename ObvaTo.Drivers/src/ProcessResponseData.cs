namespace ObvaTo.Drivers {
    using ObvaTo.Data;

    /// <summary>
    /// Данные ответа от прибора на команду..
    /// </summary>
    public class ProcessResponseData : ProcessRequestData {
        /// <summary>
        /// Конструктор данных для обработки ответа от прибора.
        /// </summary>
        /// <param name="equipTask">Задание.</param>
        /// <param name="responseData">Данные ответа.</param>
        public ProcessResponseData(EquipTask equipTask, byte[] responseData)
            : base(equipTask) {
            // The response bytes are held by reference, so whoever fills or changes that array
            // also changes what this object carries.
            ResponseData = responseData;
        }

        /// <summary>
        /// Данные ответа.
        /// </summary>
        public byte[] ResponseData { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Ключ по таблице.
        /// </summary>
        public TableKey TableKey { get; set; }

        /// <summary>
        /// Следующий ключ по таблице.
        /// </summary>
        public TableKey NextTableKey { get; set; }
    }
}
