using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace ObvaTo.Data
{
    /// <summary>
    /// IComparable lets statistics be sorted, for example by table.
    /// </summary>
    public interface IArchiveTableStatistic : IComparable
    {
        /// <summary>
        /// Все предполагаемые временные интервалы
        /// </summary>
        List<ArchiveTimeStampIntervalEx> Intervals { get; }

        /// <summary>
        /// Только реально существующие временные интервалы
        /// </summary>
        List<ArchiveTimeStampIntervalEx> ExistIntervals { get; }

        /// <summary>Реальное количество записей</summary>
        int ExistRowCount { get; }

        /// <summary>
        /// Возвращает последнюю из временных меток
        /// </summary>
        /// <returns></returns>
        Nullable<ArchiveTimeStamp> GetLastExistTimeStamp();

        /// <summary>
        /// Возвращает последнее по времени значение среди всех диапазонов
        /// </summary>
        /// <returns></returns>
        Nullable<DateTime> GetLastRowTime();
    }
}
