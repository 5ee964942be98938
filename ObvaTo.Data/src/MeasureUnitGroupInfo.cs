/*
 * Gathers the measure units of one group type under a caption and a required base unit. The
 * internal constructor copies the given units into the group's own list and sets each unit's Group
 * to this instance. The base unit gets its Group set only if it is also in that sequence.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MeasureUnitGroupInfo
    {
        public MeasureUnitGroupTypeEnum Type { get; private set; }
        public List<MeasureUnitInfo> MeasureUnits { get; private set; }
        public MeasureUnitInfo BaseMeasureUnit { get; private set; }
        public string Caption { get; private set; }
        internal MeasureUnitGroupInfo(MeasureUnitGroupTypeEnum type, string caption, MeasureUnitInfo baseMeasureUnit, IEnumerable<MeasureUnitInfo> measureUnits)
        {
            if (baseMeasureUnit == null)
            {
                throw new ArgumentNullException("baseMeasureUnit");
            }
            Type = type;
            Caption = caption;
            BaseMeasureUnit = baseMeasureUnit;
            // Because the units are copied, later changes to the caller's sequence do not reach
            // this group. A null sequence throws ArgumentNullException from the List constructor.
            MeasureUnits = new List<MeasureUnitInfo>(measureUnits);
            foreach (var item in MeasureUnits)
            {
                item.Group = this;
            }
        }

        public override string ToString()
        {
            if (BaseMeasureUnit != null)
            {
                return string.Format("{0}, {1}", Type, BaseMeasureUnit);
            }
            else
            {
                return string.Format("{0}", Type);
            }
        }
    }
}
