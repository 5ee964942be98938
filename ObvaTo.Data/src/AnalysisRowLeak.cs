/*
 * Holds one timestamped row of leak analysis data: overall and night averages, a value, its set
 * point and an event flag, with only Time fixed at construction.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowLeak : IAnalysisRow
    {
        public DateTime Time { get; private set; }
        public double? AvgAll { get; set; }
        public double? AvgNight { get; set; }
        public double? Value { get; set; }
        public double? SetPoint { get; set; }
        public bool HasEvent { get; set; }

        public AnalysisRowLeak(DateTime time)
        {
            Time = time;
        }
    }
}
