/*
 * Orders parameter kinds by a fixed priority list. Kinds found in Orders sort by their position in
 * it. Kinds missing from it sort after every listed kind, and among themselves by enum value. The
 * CommonParamInfo overload puts nulls last and otherwise compares the two items' Type values
 * through the enum overload. One shared instance is created on first read of Value. Orders is a
 * public, settable list, so editing it changes the order for every caller that uses that shared
 * instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class CommonParamComparer : IComparer<CommonParamInfo>, IComparer<CommonParamEnum>
    {
        #region Статические свойства

        /// <summary>
        /// Backing field for Value; it stays null until Value is first read.
        /// </summary>
        private static CommonParamComparer value;

        public static CommonParamComparer Value
        {
            get
            {
                // Built on first access; later reads return the same instance.
                if (value == null)
                    value = new CommonParamComparer();

                return CommonParamComparer.value;
            }
        }

        #endregion

        #region Свойства

        /// <summary>
        /// An entry's index in this list is its sort rank. IndexOf scans the list from the start,
        /// so each comparison costs time proportional to its length. If a kind appears twice, only
        /// its first position counts.
        /// </summary>
        public List<CommonParamEnum> Orders { get; set; }

        #endregion

        #region Конструкторы

        public CommonParamComparer()
        {
            // Array order is the rank order: Temperature gets rank 0, TemperatureAverage 1,
            // TemperatureColdWater 2, and Weight 5.
            CommonParamEnum[] orders =
            {
                CommonParamEnum.Temperature, CommonParamEnum.TemperatureAverage, CommonParamEnum.TemperatureColdWater,
                CommonParamEnum.TemperatureOutside, CommonParamEnum.TemperatureInside,

                CommonParamEnum.Weight, CommonParamEnum.WeightConsumedTS, CommonParamEnum.WeightConsumedSO,
                CommonParamEnum.WeightConsumedGVS, CommonParamEnum.WeightConsumedRefill, CommonParamEnum.WeightConsumedPs,
                CommonParamEnum.WeightColdWater, CommonParamEnum.WeightConsumedGas,

                CommonParamEnum.VolumeDirect, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume,
                CommonParamEnum.VolumeStandart, CommonParamEnum.VolumeWork, CommonParamEnum.VolumeConsumedTS,
                CommonParamEnum.VolumeConsumedSO, CommonParamEnum.VolumeConsumedGVS, CommonParamEnum.VolumeConsumedRefill,
                CommonParamEnum.VolumeColdWater, CommonParamEnum.VolumeConsumedHVSDirect,
                CommonParamEnum.VolumeConsumedHVSReverse, CommonParamEnum.VolumeConsumedHVS,
                CommonParamEnum.VolumeStandartGas, CommonParamEnum.VolumeWorkGas, CommonParamEnum.VolumeMoreLimitGas,
                CommonParamEnum.VolumeMoreDayNormGas,

                CommonParamEnum.ThermalEnergy, CommonParamEnum.ThermalEnergyConsumedTS,
                CommonParamEnum.ThermalEnergyConsumedSO, CommonParamEnum.ThermalEnergyConsumedGVS,
                CommonParamEnum.ThermalEnergyConsumedRefill, CommonParamEnum.ThermalEnergyConsumedPs,

                CommonParamEnum.ThermalEnergyAtWorkTS, CommonParamEnum.ThermalEnergyAtReverseMoreDirectTS,
                CommonParamEnum.ThermalEnergyAtGLessGminTS, CommonParamEnum.ThermalEnergyAtGMoreGmaxTS,
                CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesTS,
                CommonParamEnum.ThermalEnergyAtSensorFailureTS, CommonParamEnum.ThermalEnergyAtPowerLackTS,
                CommonParamEnum.ThermalEnergyAtStatusWordTS, CommonParamEnum.ThermalEnergyAtLeak,

                CommonParamEnum.ThermalEnergyAtWorkSO, CommonParamEnum.ThermalEnergyAtReverseMoreDirectSO,
                CommonParamEnum.ThermalEnergyAtGLessGminSO, CommonParamEnum.ThermalEnergyAtGMoreGmaxSO,
                CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO,
                CommonParamEnum.ThermalEnergyAtSensorFailureSO, CommonParamEnum.ThermalEnergyAtPowerLackSO,
                CommonParamEnum.ThermalEnergyAtStatusWordSO,

                CommonParamEnum.ThermalEnergyAtWorkGVS, CommonParamEnum.ThermalEnergyAtReverseMoreDirectGVS,
                CommonParamEnum.ThermalEnergyAtGLessGminGVS, CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS,
                CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS,
                CommonParamEnum.ThermalEnergyAtSensorFailureGVS, CommonParamEnum.ThermalEnergyAtPowerLackGVS,
                CommonParamEnum.ThermalEnergyAtStatusWordGVS,

                CommonParamEnum.ThermalEnergyAtWorkPs, CommonParamEnum.ThermalEnergyAtGLessGminPs,
                CommonParamEnum.ThermalEnergyAtGMoreGmaxPs, CommonParamEnum.ThermalEnergyAtSaturatedPs,
                CommonParamEnum.ThermalEnergyAtSensorFailurePs, CommonParamEnum.ThermalEnergyAtPowerLackPs,
                CommonParamEnum.ThermalEnergyAtStatusWordPs,

                CommonParamEnum.Pressure, CommonParamEnum.PressureAbsolute, CommonParamEnum.PressureAverage,
                CommonParamEnum.PressureColdWater, CommonParamEnum.PressureAbsoluteColdWater,

                CommonParamEnum.TimeWork, CommonParamEnum.TimeWorkSO, CommonParamEnum.TimeWorkGVS,
                CommonParamEnum.TimeWorkRefill, CommonParamEnum.TimeWorkPs, CommonParamEnum.TimeWorkHVS,
                CommonParamEnum.TimeWorkGas,

                CommonParamEnum.TimeIdle, CommonParamEnum.TimeIdlePowerLack, CommonParamEnum.TimeIdleWorkOutRegim,
                CommonParamEnum.TimeIdleStatusWord, CommonParamEnum.TimeIdleSensorFailure, CommonParamEnum.TimeIdleFailure,

                CommonParamEnum.TimeIdleSO, CommonParamEnum.TimeGLessGminSO, CommonParamEnum.TimeGMoreGmaxSO,
                CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO, CommonParamEnum.TimeIdleSensorFailureSO,
                CommonParamEnum.TimeIdleStatusWordSO, CommonParamEnum.TimeReverseMoreDirectSO,
                CommonParamEnum.TimeIdleFailureSO,

                CommonParamEnum.TimeIdleGVS, CommonParamEnum.TimeGLessGminGVS, CommonParamEnum.TimeGMoreGmaxGVS,
                CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS, CommonParamEnum.TimeIdleSensorFailureGVS,
                CommonParamEnum.TimeIdleStatusWordGVS, CommonParamEnum.TimeReverseMoreDirectGVS,
                CommonParamEnum.TimeIdleFailureGVS,

                CommonParamEnum.TimeIdleRefill,

                CommonParamEnum.TimeIdlePs, CommonParamEnum.TimeGLessGminPs, CommonParamEnum.TimeGMoreGmaxPs,
                CommonParamEnum.TimeSaturatedSteamPs, CommonParamEnum.TimeIdleSensorFailurePs,
                CommonParamEnum.TimeIdleStatusWordPs, CommonParamEnum.TimeIdleFailurePs,

                CommonParamEnum.TimeIdleHVS, CommonParamEnum.TimeIdleGas,

                CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolumeDirect, CommonParamEnum.ExpenseVolumeReverse,
                CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseVolumeStandart, CommonParamEnum.ExpenseVolumeWork
            };

            // Copied into a List so that Compare can use IndexOf and callers can change the order
            // after construction.
            Orders = orders.ToList();
        }
        #endregion

        #region Методы

        /// <summary>
        /// Сравнивает элементы.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(CommonParamInfo x, CommonParamInfo y)
        {
            // Two nulls are equal, and a null ranks after any non-null item, so sorting [null, a]
            // gives [a, null].
            if (x == null && y == null)
                return 0;

            if ((x != null) && (y == null))
                return -1;

            if ((x == null) && (y != null))
                return 1;

            // Both items are non-null here, so the comparison depends only on their Type values.
            return Compare(x.Type, y.Type);
        }

        /// <summary>
        /// Сравнивает элементы.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(CommonParamEnum x, CommonParamEnum y)
        {
            // IndexOf returns -1 for a kind that is not in Orders.
            int xi = Orders.IndexOf(x);
            int yi = Orders.IndexOf(y);

            // Neither kind is listed, so the underlying enum values decide, which gives unlisted
            // kinds a fixed order among themselves.
            if ((xi == -1) && (yi == -1))
                return x.CompareTo(y);

            // An unlisted kind goes after a listed one, so the result is positive when only x is
            // missing.
            if ((xi == -1) && (yi != -1))
                return 1;

            if ((xi != -1) && (yi == -1))
                return -1;

            // Both kinds are listed, so the lower index comes first. For example, Temperature (0)
            // against Weight (5) gives a negative result.
            return xi.CompareTo(yi);
        }
        #endregion
    }
}
