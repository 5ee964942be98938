#nullable enable

using System;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Mutable per-read state for one meter exchange; fields are public and set by the driver
    /// between requests, so values persist across chunked reads.
    /// </summary>
    class Mercury2xxData
    {
        /// <summary>
        /// Буфер для данных
        /// </summary>
		public byte[] buffer;
        /// <summary>
        /// Доп. значение для отправляемого кадра
        /// </summary>
        public byte tarif;

        public DateTime date;

        /// <summary>
        /// Starts empty rather than null, so appending collected values needs no null check.
        /// </summary>
        public string ArrayValues = string.Empty;

        public int ArrayIndex;

        /// <summary>
        /// Null until an earliest month time has been recorded.
        /// </summary>
        public DateTime? ProgArrayMinMonthTime;

        /// <summary>
        /// Сдвиг для чтения данных
        /// </summary>
        public int Offset;

        /// <summary>
        /// Флаг, указывающий на то, что за один раз данные прочитаны не будут и
        /// нужно будет просить данные несколько раз, сдвигая Offset
        /// </summary>
        public bool jump;

        /// <summary>
        /// Создаём буфер под максимальный размер
        /// </summary>
        public Mercury2xxData() => buffer = new byte[128];
    }
}
