using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Общие группы входящих и исходящих параметры для счётчиков
    /// </summary>
    public enum CommonParamGroupEnum
    {
        /// <summary>
        /// Не определена
        /// </summary>
        None = 0,

        /// <summary>
        /// Потребленная тепловая энергия
        /// </summary>
        [Description("Потребленная тепловая энергия")]
        ThermalEnergyConsumed = 1,

        /// <summary>
        /// Тепло накопленное при отсутствии НС и отказов
        /// </summary>
        [Description("Тепло накопленное при отсутствии НС и отказов")]
        ThermalEnergyAtWork = 2,

        /// <summary>
        /// Тепло накопленное при Gпод. &lt; Gпод.min
        /// </summary>
        [Description("Тепло накопленное при Gпод. < Gпод.min")]
        ThermalEnergyAtGLessGmin = 3,

        /// <summary>
        /// Тепло накопленное при Gпод. &gt; Gпод.max
        /// </summary>
        [Description("Тепло накопленное при Gпод. > Gпод.max")]
        ThermalEnergyAtGMoreGmax = 4,

        /// <summary>
        /// Тепло накопленное при Gпод. &lt; Gпод.min и Gпод. &gt; Gпод.max
        /// </summary>
        [Description("Тепло накопленное при Gпод. < Gпод.min и Gпод. > Gпод.max")]
        ThermalEnergyAtGLessGminAndGMoreGmax = 5,

        /// <summary>
        /// Тепло накопленное при tпод - tобр &lt; dt
        /// </summary>
        [Description("Тепло накопленное при tпод - tобр < dt")]
        ThermalEnergyAtDeltaTMoreDifferenceTemperatures = 6,

        /// <summary>
        /// Тепло накопленное при отказах датчиков
        /// </summary>
        [Description("Тепло накопленное при отказах датчиков")]
        ThermalEnergyAtSensorFailure = 7,

        /// <summary>
        /// Тепло накопленное при отсутствии питания
        /// </summary>
        [Description("Тепло накопленное при отсутствии питания")]
        ThermalEnergyAtPowerLack = 8,

        /// <summary>
        /// Тепло накопленное при НС
        /// </summary>
        [Description("Тепло накопленное при НС")]
        ThermalEnergyAtStatusWord = 9,

        /// <summary>
        /// Тепло накопленное при Gобр &gt; k * Gпод
        /// </summary>
        [Description("Тепло накопленное при Gобр > k * Gпод")]
        ThermalEnergyAtReverseMoreDirect = 10,

        /// <summary>
        /// Суммарная масса
        /// </summary>
        [Description("Суммарная масса")]
        WeightConsumed = 11,

        /// <summary>
        /// Суммарный объем
        /// </summary>
        [Description("Суммарный объем")]
        VolumeConsumed = 12,

        /// <summary>
        /// Время работы
        /// </summary>
        [Description("Время работы")]
        TimeWork = 13,

        /// <summary>
        /// Время простоя при отказе датчиков
        /// </summary>
        [Description("Время простоя при отказе датчиков")]
        TimeIdleSensorFailure = 14,

        /// <summary>
        /// Время простоя при действии НС
        /// </summary>
        [Description("Время простоя при действии НС")]
        TimeIdleStatusWord = 15,

        /// <summary>
        /// Время простоя
        /// </summary>
        [Description("Время простоя")]
        TimeIdle = 16,

        /// <summary>
        /// Время простоя при функциональном отказе
        /// </summary>
        [Description("Время простоя при функциональном отказе")]
        TimeIdleFailure = 17,

        /// <summary>
        /// Время G &gt; Gmax
        /// </summary>
        [Description("Время G > Gmax")]
        TimeGMoreGmax = 18,

        /// <summary>
        /// Время G &lt; Gmin
        /// </summary>
        [Description("Время G < Gmin")]
        TimeGLessGmin = 19,

        /// <summary>
        /// Время P &gt; Pmax
        /// </summary>
        [Description("Время P > Pmax")]
        TimePMorePmax = 20,

        /// <summary>
        /// Время P &lt; Pmin
        /// </summary>
        [Description("Время P < Pmin")]
        TimePLessPmin = 21,

        /// <summary>
        /// Время tпод-tобр &lt; dt
        /// </summary>
        [Description("Время tпод-tобр < dt")]
        TimeDeltaTMoreDifferenceTemperatures = 22,

        /// <summary>
        /// Время при насыщенном состояниии пара
        /// </summary>
        [Description("Время при насыщенном состояниии пара")]
        TimeSaturatedSteam = 23,
        
        /// <summary>
        /// Время Gобр &gt; k * Gпод
        /// </summary>
        [Description("Время Gобр > k * Gпод")]
        TimeReverseMoreDirect = 24,

        /// <summary>
        /// No Description attribute here, so code reading descriptions gets nothing for this
        /// member.
        /// </summary>
        TimeIdleSensorNotLink = 25,
        
        /// <summary>
        /// Разность температур
        /// </summary>
        [Description("Разность температур")]
        DifferenceOfTemperatures = 26,

        /// <summary>
        /// Расход объемный суммарный
        /// </summary>
        [Description("Расход объемный суммарный")]
        ExpenseVolumeSystem = 27,

        /// <summary>
        /// Расход объемный суммарный при стандартных условиях
        /// </summary>
        [Description("Расход объемный суммарный при стандартных условиях")]
        ExpenseVolumeStandartSystem = 28,

        /// <summary>
        /// Расход массовый суммарный
        /// </summary>
        [Description("Расход массовый суммарный")]
        ExpenseWeightSystem = 29,

        /// <summary>
        /// Суммарный объем при прямом направлении
        /// </summary>
        [Description("Суммарный объем при прямом направлении")]
        VolumeConsumedDirect = 30,

        /// <summary>
        /// Суммарный объем при обратном направлении
        /// </summary>
        [Description("Суммарный объем при обратном направлении")]
        VolumeConsumedReverse = 31,

        /// <summary>
        /// Тепловая мощность
        /// </summary>
        [Description("Тепловая мощность")]
        ThermalPowerSystem = 32,
        // Members used by other parts
        AbsolutePressure = 33, Energy, EpCalculated, Volume, VolumeSet,
    }
}
