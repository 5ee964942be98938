/*
 * Enumerations for the analysis screens: the kind of analysis to run and the ways to show its
 * result, with Russian captions held in Description attributes.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObvaTo.Data.Analysis
{
    [SuppressMessage("Style", "IDE1006:Стили именования", Justification = "<Ожидание>")]
    public enum AnalyseTypeEnum
    {
        [Description("Анализ")]
        Analyze = 0,
        [Description("Анализ температурного графика")]
        Temperature = 1,
        [Description("Анализ качества поставки ГВС ТУ")]
        TemperatureQualityHws = 2,
        // Members used by other parts (appended after the existing values; no existing value changed)
        ObjectTemperature = 3,
        /// <summary>
        /// QualityHws takes 4 by counting on from ObjectTemperature = 3, so QualityHwsHours is 5
        /// and TemperatureGraph is 6; none of 3 to 6 carries a Description.
        /// </summary>
        QualityHws,
        QualityHwsHours,
        TemperatureGraph,
    }

    [SuppressMessage("Style", "IDE1006:Стили именования", Justification = "<Ожидание>")]
    public enum TypeVisualizationEnum
    {
        [Description("Таблица")]
        Table = 0,
        [Description("График по дате")]
        ChartByDate = 1,
        [Description("График по tнв")]
        ChartByTnv = 2
    }

    /// <summary>
    /// Shares Table = 0 and ChartByDate = 1 with TypeVisualizationEnum, so those two convert by
    /// cast; ChartByTnv (2) has no member here.
    /// </summary>
    [SuppressMessage("Style", "IDE1006:Стили именования", Justification = "<Ожидание>")]
    public enum TypeVisualizationEnumQualityHws
    {
        [Description("Таблица")]
        Table = 0,
        [Description("График по дате")]
        ChartByDate = 1
    }
}
