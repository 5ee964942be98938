/*
 * Holds range limits per measure-unit group and persists them in a flat string dictionary. The
 * constructor seeds a SetPoint for each unit group known to MeasureUnitHelper: fixed ranges for
 * five group types, null bounds in the group's base unit for the rest, and no entry for TimeSpan.
 * OnLoad replaces only entries whose key already exists. OnSave writes every entry under a key
 * built from Prefix and the group type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class BadDataProperties
    {
        public const string Prefix = "Analysis.BadData";

        public Dictionary<MeasureUnitGroupTypeEnum, SetPoint> SetPoints { get; private set; } = new Dictionary<MeasureUnitGroupTypeEnum, SetPoint>();

        public BadDataProperties()
        {
            foreach (var muGroup in MeasureUnitHelper.MeasureUnitGroups.Values)
            {
                SetPoint setPoint = null;
                switch (muGroup.Type)
                {
                    case MeasureUnitGroupTypeEnum.Temperature:
                        setPoint = new SetPoint(-50d, 500d, MeasureUnitTypeEnum.Celsius);
                        break;
                    case MeasureUnitGroupTypeEnum.Pressure:
                        setPoint = new SetPoint(0d, 20d, MeasureUnitTypeEnum.MegaPascal);
                        break;
                    case MeasureUnitGroupTypeEnum.Volume:
                        setPoint = new SetPoint(-100000d, 10000000d, MeasureUnitTypeEnum.MeterCubic);
                        break;
                    case MeasureUnitGroupTypeEnum.Weight:
                        setPoint = new SetPoint(-100000d, 10000000d, MeasureUnitTypeEnum.Ton);
                        break;
                    case MeasureUnitGroupTypeEnum.ThermalEnergy:
                        setPoint = new SetPoint(-100000d, 10000000d, MeasureUnitTypeEnum.GigaCalorie);
                        break;
                    case MeasureUnitGroupTypeEnum.TimeSpan:
                        // TimeSpan groups get no entry, so OnLoad never reads them and OnSave
                        // never writes them.
                        continue;
                    default:
                        // Both bounds are null and the unit is the group's base unit, covering any
                        // group type not listed above.
                        setPoint = new SetPoint(null, null, muGroup.BaseMeasureUnit.Type);
                        break;
                }

                SetPoints[muGroup.Type] = setPoint;
            }
        }

        private string GetName(MeasureUnitGroupTypeEnum unitGroup)
        {
            // For example, Temperature yields "Analysis.BadData.UnitGroup_Temperature".
            return $"{Prefix}.UnitGroup_{unitGroup}";
        }

        public void OnLoad(Dictionary<string, string> properties)
        {
            // ToArray takes a snapshot of the pairs, so the loop overwrites entries of SetPoints
            // without enumerating that same dictionary; groups absent from the properties keep
            // their seeded SetPoint.
            foreach (var setPointTuple in SetPoints.ToArray())
            {
                if (properties.TryGetValue(GetName(setPointTuple.Key), out string value))
                {
                    SetPoints[setPointTuple.Key] = SetPoint.Parse(value);
                }
            }
        }

        public bool OnSave(Dictionary<string, string> properties)
        {
            foreach (var item in SetPoints)
            {
                // Each value is stored with SetPoint.ToString and read back by OnLoad with
                // SetPoint.Parse, so the two formats have to agree; the method returns true in
                // every case.
                properties[GetName(item.Key)] = item.Value.ToString();
            }

            return true;
        }
    }
}
