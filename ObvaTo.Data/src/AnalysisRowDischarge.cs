/*
 * Holds one timestamped row of discharge analysis data: nullable readings and derived values plus
 * an event flag, with Time fixed by the constructor and every other member settable later.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowDischarge : IAnalysisRow
    {
        public DateTime Time { get; private set; }
        public double? Direct { get; set; }
        public double? Reverse { get; set; }
        public double? Delta { get; set; }
        public double? Avg { get; set; }
        public double? Value { get; set; }
        public double? SetPoint { get; set; }
        public bool HasEvent { get; set; }

        public AnalysisRowDischarge(DateTime time)
        {
            Time = time;
        }
    }
}
