/*
 * Holds view options for analysis: a measure unit for each unit group, in a dictionary that starts
 * empty, and a set of visible unit groups that is null until assigned.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class AnalysisViewSettings
    {
        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnits
        {
            get;
            private set;
        }

        public HashSet<MeasureUnitGroupTypeEnum> VisibleMeasureUnitGroups
        {
            get;
            set;
        }

        public AnalysisViewSettings()
        {
            MeasureUnits = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
        }
    }
}
