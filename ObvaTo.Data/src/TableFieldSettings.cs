/*
 * Bundles the settings of a table field: its measure unit, that unit's group, and a value
 * conversion. The unit comes directly, by lookup in MeasureUnitHelper.MeasureUnits, or as Various
 * when only a group is known. Convert is ConvertInfo.None unless a conversion is passed. Every
 * property has a private setter, so settings stay fixed after construction.
 */
using System;

using ObvaTo;

namespace ObvaTo.Data
{
    public class TableFieldSettings
    {
        public ConvertInfo Convert { get; private set; }
        public MeasureUnitInfo MeasureUnit { get; private set; }
        public MeasureUnitGroupInfo MeasureUnitGroup { get; private set; }

        public TableFieldSettings(MeasureUnitInfo measureUnit)
        {
            MeasureUnit = measureUnit;
            // The group is taken from the unit itself, so the two always agree in the unit-based
            // constructors.
            MeasureUnitGroup = measureUnit.Group;
            Convert = ConvertInfo.None;
        }

        public TableFieldSettings(MeasureUnitInfo measureUnit, ConvertInfo convert)
        {
            MeasureUnit = measureUnit;
            MeasureUnitGroup = measureUnit.Group;
            Convert = convert;
        }

        public TableFieldSettings(MeasureUnitTypeEnum measureUnitType)
        {
            MeasureUnit = MeasureUnitHelper.MeasureUnits[measureUnitType];
            MeasureUnitGroup = MeasureUnit.Group;
            Convert = ConvertInfo.None;
        }

        public TableFieldSettings(MeasureUnitTypeEnum measureUnitType, ConvertInfo convert)
        {
            MeasureUnit = MeasureUnitHelper.MeasureUnits[measureUnitType];
            MeasureUnitGroup = MeasureUnit.Group;
            Convert = convert;
        }

        public TableFieldSettings(MeasureUnitGroupTypeEnum measureUnitGroupType)
        {
            // With only a group known, the unit is set to Various and the group is looked up
            // separately, so MeasureUnitGroup need not be the Various unit's own group.
            MeasureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Various];
            MeasureUnitGroup = MeasureUnitHelper.MeasureUnitGroups[measureUnitGroupType];
            Convert = ConvertInfo.None;
        }

        public TableFieldSettings(MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convert)
        {
            MeasureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Various];
            MeasureUnitGroup = MeasureUnitHelper.MeasureUnitGroups[measureUnitGroupType];
            Convert = convert;
        }
    }
}
