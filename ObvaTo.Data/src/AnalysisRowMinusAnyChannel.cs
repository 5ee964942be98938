/*
 * Timestamped row holding a list of nullable values with one shared set point and event flag.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class AnalysisRowMinusAnyChannel
    {
        public DateTime Time;
        public bool HasEvent;
        public List<double?> Values;
        public double? SetPoint;
    }
}
