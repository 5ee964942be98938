using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Holds the state kept between steps of a binary search over the device archive. The data is
    /// tracked as two halves, each with its own start and end date.
    /// </summary>
    public class SA94_ArchiveData
    {
        /// <summary>
        /// время устройства на начало поиска
        /// </summary>
        public DateTime DeviceTime;

        /// <summary>
        /// дата начала первой половины присутствия данных
        /// </summary>
        public DateTime FirstHalfStartDate;

        /// <summary>
        /// дата окончания первой половины присутствия данных
        /// </summary>
        public DateTime FirstHalfEndDate;

        /// <summary>
        /// время начала второй половины присутствия данных
        /// </summary>
        public DateTime SecondHalfStartDate;

        /// <summary>
        /// дата окончания второй половины присутствия данных
        /// </summary>
        public DateTime SecondHalfEndDate;

        /// <summary>
        /// алгоритм, выбранный для бинарного поиска
        /// </summary>
        public int SearchAlgorithm;

        /// <summary>
        /// текущий индекс поиска
        /// </summary>
        public int SearchIndex;

        /// <summary>
        /// левый индекс поиска
        /// </summary>
        public int LeftIndex;

        /// <summary>
        /// правый индекс поиска
        /// </summary>
        public int RightIndex;
    }
}
