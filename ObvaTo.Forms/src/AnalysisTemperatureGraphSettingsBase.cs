/*
 * Carries the inputs of a temperature graph analysis: the measure scheme ids to include, the
 * current period's start and end, and the previous period's start.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms
{
    public class AnalysisTemperatureGraphSettingsBase
    {
        public List<int> MeasureSchemeIds
        {
            get;
            set;
        }

        public DateTime TimeStart
        {
            get;
            set;
        }

        public DateTime TimeEnd
        {
            get;
            set;
        }

        public DateTime TimeStartPrev
        {
            get;
            set;
        }
    }
}
