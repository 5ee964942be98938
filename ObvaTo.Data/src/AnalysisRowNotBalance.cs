/*
 * Timestamped analysis row with a value and its set point, the four nullable inputs SoIn, SoOut,
 * GvsIn and GvsOut, and an event flag; the constructor sets only Time, and the rest stays null
 * until assigned.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowNotBalance : IAnalysisRow
    {
        public DateTime Time { get; private set; }
        public double? Value { get; set; }
        public double? SetPoint { get; set; }
        public double? SoIn { get; set; }
        public double? SoOut { get; set; }
        public double? GvsIn { get; set; }
        public double? GvsOut { get; set; }
        public bool HasEvent { get; set; }

        public AnalysisRowNotBalance(DateTime time)
        {
            Time = time;
        }
    }
}
