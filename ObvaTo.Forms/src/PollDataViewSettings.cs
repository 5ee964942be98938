/*
 * Holds display options for poll data: a measure unit per group type, the visible groups, and hide
 * and convert flags, each hide flag with its own enabled switch.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class PollDataViewSettings
    {
        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnits { get; private set; }
        /// <summary>
        /// The constructor never sets this, so it stays null until assigned.
        /// </summary>
        public HashSet<MeasureUnitGroupTypeEnum> VisibleMeasureUnitGroups { get; set; }


        public bool HideEmptyFields { get; set; }
        public bool HideDeltaFields { get; set; }
        public bool HideTotalFields { get; set; }
        public bool ConvertValueDisplayText { get; set; }

        public bool HideEmptyFieldsEnabled { get; set; } = true;
        public bool HideDeltaFieldsEnabled { get; set; } = true;
        public bool HideTotalFieldsEnabled { get; set; } = true;


        public PollDataViewSettings()
        {
            MeasureUnits = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
            // Delta and total hiding start off.
            HideEmptyFields = true;
            ConvertValueDisplayText = true;
        }
    }
}
