/*
 * Looks up the permitted minimum and maximum of a sensor reading in an equipment type
 * modification, together with the unit those limits are expressed in.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class SensorHelper
    {
        public static bool GetSensorMinMax(DbEquipTypeModification equipTypeModificationId, SensorTypeEnum sensorType,
           out double? min, out double? max, out MeasureUnitTypeEnum mu)
        {
            // Each supported sensor type reads its own pair of nullable limits, passed through as
            // stored, so a caller may get a missing bound. Any other type throws
            // NotSupportedException, so the method returns true or throws and never returns false.
            switch (sensorType)
            {
                case SensorTypeEnum.ExpenseVolume:
                    // A null modification makes this property access throw NullReferenceException.
                    min = equipTypeModificationId.Gvmin;
                    max = equipTypeModificationId.Gvmax;
                    mu = MeasureUnitTypeEnum.MeterCubicHour;
                    break;

                case SensorTypeEnum.ExpenseWeight:
                    min = equipTypeModificationId.Gmmin;
                    max = equipTypeModificationId.Gmmax;
                    mu = MeasureUnitTypeEnum.TonPerHour;
                    break;

                case SensorTypeEnum.Pressure:
                    min = equipTypeModificationId.Pmin;
                    max = equipTypeModificationId.Pmax;
                    mu = MeasureUnitTypeEnum.MegaPascal;
                    break;

                case SensorTypeEnum.Temperature:
                    min = equipTypeModificationId.Tmin;
                    max = equipTypeModificationId.Tmax;
                    mu = MeasureUnitTypeEnum.Celsius;
                    break;

                default: throw new NotSupportedException();
            }

            return true;
        }
    }
}
