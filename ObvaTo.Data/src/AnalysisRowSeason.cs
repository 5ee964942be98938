/*
 * Holds one row of a season analysis: two timestamps, an event flag, four optional readings, and
 * the current and required season values.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisRowSeason : IAnalysisRow
    {
        public DateTime Time { get; set; }

        public DateTime TimeRowStart { get; set; }

        public bool HasEvent { get; set; }

        public double? T1 { get; set; }

        public double? T2 { get; set; }

        public double? Gm1 { get; set; }

        public double? Gm2 { get; set; }
        public SeasonTypeEnum CurSeason { get; set; }
        public SeasonTypeEnum MustSeason { get; set; }

        public AnalysisRowSeason()
        {

        }
    }
}
