/*
 * Timestamped row holding a value with its average, deviation and Hi and Lo bounds, all nullable,
 * plus an event flag; only Time is fixed at construction.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowOutOfAvg : IAnalysisRow
    {
        public DateTime Time { get; private set; }
        public double? Value { get; set; }
        public double? Avg { get; set; }
        public double? Deviation { get; set; }
        public double? Hi { get; set; }
        public double? Lo { get; set; }
        public bool HasEvent { get; set; }

        public AnalysisRowOutOfAvg(DateTime time)
        {
            Time = time;
        }
    }
}
