using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Запись временного интевала для анализа балансов или разностей.
    /// Значения могут быть null.
    /// </summary>
    public class AnalysisRowNullMass : IAnalysisRow
    {
        /// <summary>
        /// Время записи
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// Температура воды
        /// </summary>
        public double? Temperature { get; set; }
        /// <summary>
        /// Массовый расход воды
        /// </summary>
        public double? Weight { get; set; }
        /// <summary>
        /// Порог температуры воды
        /// </summary>
        public double? TemperatureThreshold { get; set; }
        /// <summary>
        /// Порог массового расхода воды
        /// </summary>
        public double? WeightThreshold { get; set; }
        /// <summary>
        /// Имеются события
        /// </summary>
        public bool HasEvent { get; set; }

        /// <summary>
        /// All other fields start null or false until the analysis fills them.
        /// </summary>
        public AnalysisRowNullMass(DateTime time)
        {
            this.Time = time;
        }
    }
}
