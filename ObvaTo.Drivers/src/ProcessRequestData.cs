namespace ObvaTo.Drivers {
    using ObvaTo.Data;

    /// <summary>
    /// Данные для команды..
    /// </summary>
    public class ProcessRequestData {
        /// <summary>
        /// Конструктор данных для обработки запроса.
        /// </summary>
        /// <param name="equipTask">Задание.</param>
        public ProcessRequestData(EquipTask equipTask)
            : base() {
            // The task is stored unchecked, so a null task is kept as given and fails only where
            // it is later used.
            EquipTask = equipTask;
            // Every exchange starts as Unknown; the status stays Unknown until a caller sets it.
            Error = ErrorEnum.Unknown;
        }

        /// <summary>
        /// Задание.
        /// </summary>
        public EquipTask EquipTask {
            get;
            // The task is fixed at construction; only the error status and the data can change
            // afterwards.
            private set;
        }

        /// <summary>
        /// Ошибка обмена.
        /// </summary>
        public ErrorEnum Error { get; set; }

        /// <summary>
        /// Данные запроса.
        /// </summary>
        public byte[] RequestData;

        /// <summary>
        /// Если не пусто, то взять из последнего ответа.
        /// </summary>
        public uint? NoResponse;
    }
}
