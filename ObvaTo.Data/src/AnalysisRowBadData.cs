using System;

namespace ObvaTo.Data
{
    public class AnalysisRowBadData : IAnalysisRow
    {
        public DateTime Time { get; set; }
        public bool HasEvent { get; set; }

        /// <summary>
        /// Описание недостоверности данных строки (null - ошибок нет).
        /// </summary>
        public string Error { get; set; }
    }
}
