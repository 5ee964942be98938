/*
 * Row of a temperature graph analysis by date that also records the measure scheme it belongs to.
 * Each of the three constructors passes its readings to the matching base constructor and then
 * copies the scheme's Id and FullName, so every row is tied to one scheme.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class TemperatureGraphAnalysisRowByDateAndMeasureScheme : TemperatureGraphAnalysisRowByDate
    {
        public int MeasureSchemeId { get; set; }
        /// <summary>
        /// Точка учета
        /// </summary>
        [Description("Точка учета")]
        public string MeasureScheme { get; set; }

        public TemperatureGraphAnalysisRowByDateAndMeasureScheme(DbMeasureScheme dbMmeasureScheme, DateTime time,
            double? tnv, double? t1, double? t2) : base(time, tnv, t1, t2)
        {
            // FullName is copied as a string, so the row keeps the name the scheme had when the
            // row was built.
            MeasureScheme = dbMmeasureScheme.FullName;
            MeasureSchemeId = dbMmeasureScheme.Id;
        }

        public TemperatureGraphAnalysisRowByDateAndMeasureScheme(DbMeasureScheme dbMmeasureScheme, DateTime time,
            double? tnv, double? t1, double? t2, double? m1, double? m2) : base(time, tnv, t1, t2, m1, m2)
        {
            MeasureScheme = dbMmeasureScheme.FullName;
            MeasureSchemeId = dbMmeasureScheme.Id;
        }

        public TemperatureGraphAnalysisRowByDateAndMeasureScheme(DbMeasureScheme dbMmeasureScheme, DateTime time,
            double? tnv, double? t1, double? t2, double? m1, double? m2, DateTime timePrev, double? tnvPrev, double? t1Prev, double? t2Prev, double? m1Prev, double? m2Prev) : 
            base(time, tnv, t1, t2, m1, m2, timePrev, tnvPrev, t1Prev, t2Prev, m1Prev, m2Prev)
        {
            MeasureScheme = dbMmeasureScheme.FullName;
            MeasureSchemeId = dbMmeasureScheme.Id;
        }

        /// <summary>
        /// The PropertyInfo for MeasureScheme is looked up once, when the type is initialized, and
        /// nameof keeps the lookup in step with a rename of the property.
        /// </summary>
        public static readonly PropertyInfo MeasureSchemeProperty = typeof(TemperatureGraphAnalysisRowByDateAndMeasureScheme).GetProperty(nameof(MeasureScheme));
    }
}
