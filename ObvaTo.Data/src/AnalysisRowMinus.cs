/*
 * Plain mutable record of one timestamped value, its set point and an event flag.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowMinus
    {
        public DateTime Time;
        public bool HasEvent;
        public double? Value;
        public double? SetPoint;
    }
}
