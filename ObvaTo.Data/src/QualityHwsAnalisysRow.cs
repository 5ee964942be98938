/*
 * Sorts a hot-water supply temperature into one of six bands and carries the result as rows for a
 * quality analysis. The value constructor of QualityHwsAnalisysRow stores the volume and
 * temperature and sets the max/min limits to 75 and 60. It then clears all six event flags and
 * calls Calc, which sets one of them to true unless the temperature is NaN.
 * QualityHwsAnalisysByDate adds a timestamp to that row. QualityHwsAnalisysByMeasureScheme is a
 * separate summary for one measuring point that computes nothing itself. Each class keeps static
 * PropertyInfo handles for its properties.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace ObvaTo.Data
{
    /// <summary>
    /// A volume and a temperature with six band flags; the flags have private setters, so only this
    /// class's constructor and Calc write them.
    /// </summary>
    public class QualityHwsAnalisysRow
    {
        [Description("Объем подачи ГВС")]
        public double? VHwsIn { get; set; }
        [Description("Температура подачи ГВС")]
        public double? tHwsIn { get; set; }
        [Description("Максимальная температура подачи ГВС")]
        public double? tHwsInMax { get; set; }
        [Description("Минимальная температура подачи ГВС")]
        public double? tHwsInMin { get; set; }
        // события
        [Description("t1 > 75°С ")]
        public bool? TMore75Event { get; private set; }
        [Description("60°С < t1 ≤ 75°С")]
        public bool? TMore60less75Event { get; private set; }
        [Description("57°С < t1 ≤ 60°С")]
        public bool? TMore57less60Event { get; private set; }
        [Description("54°С < t1 ≤ 57°С")]
        public bool? TMore54less57Event { get; private set; }
        [Description("51°С < t1 ≤ 54°С")]
        public bool? TMore51less54Event { get; private set; }
        [Description("t1 ≤ 51°С")]
        public bool? Tless51Event { get; private set; }

        /// <summary>
        /// Leaves every property null, including the limits and all six flags.
        /// </summary>
        public QualityHwsAnalisysRow()
        {

        }

        public QualityHwsAnalisysRow(
            double? V,
            double? t
            )
        {
            // These limits are stored only; Calc uses its own literal band edges and never reads
            // them.
            tHwsInMax = 75;
            tHwsInMin = 60;
            VHwsIn = V;
            tHwsIn = t;
            TMore75Event = false;
            TMore60less75Event = false;
            TMore57less60Event = false;
            TMore54less57Event = false;
            TMore51less54Event = false;
            Tless51Event = false;

            // A null temperature is treated as 0 by GetValueOrDefault, so it sets Tless51Event
            // while tHwsIn stays null.
            Calc(t.GetValueOrDefault());
        }

        /// <summary>
        /// Tests bands from the top down and returns at the first match, so a boundary value
        /// belongs to the lower band: t = 75 sets TMore60less75Event and t = 60 sets
        /// TMore57less60Event. Calc only sets a flag to true and never clears the others; the
        /// constructor clears them first. A NaN fails every comparison and sets no flag.
        /// </summary>
        public void Calc(double t)
        {
            // Example: t = 58 fails t > 75 and 60 < t ≤ 75, then stops at 57 < t ≤ 60 and sets
            // TMore57less60Event.
            if (t > 75) { TMore75Event = true; return; }
            if (t > 60 && t <= 75) { TMore60less75Event = true; return; }
            if (t > 57 && t <= 60) { TMore57less60Event = true; return; }
            if (t > 54 && t <= 57) { TMore54less57Event = true; return; }
            if (t > 51 && t <= 54) { TMore51less54Event = true; return; }
            if (t <= 51) { Tless51Event = true; return; }
        }

        /// <summary>
        /// The handles are resolved once when the type initialises; Type.GetProperty returns null
        /// when the name string does not match a property, so renaming a property also means
        /// changing its string.
        /// </summary>
        public static readonly PropertyInfo VHwsInProperty = typeof(QualityHwsAnalisysRow).GetProperty("VHwsIn");
        public static readonly PropertyInfo tHwsInProperty = typeof(QualityHwsAnalisysRow).GetProperty("tHwsIn");
        public static readonly PropertyInfo tHwsInMaxProperty = typeof(QualityHwsAnalisysRow).GetProperty("tHwsInMax");
        public static readonly PropertyInfo tHwsInMinProperty = typeof(QualityHwsAnalisysRow).GetProperty("tHwsInMin");

        public static readonly PropertyInfo TMore75EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("TMore75Event");
        public static readonly PropertyInfo TMore60less75EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("TMore60less75Event");
        public static readonly PropertyInfo TMore57less60EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("TMore57less60Event");
        public static readonly PropertyInfo TMore54less57EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("TMore54less57Event");
        public static readonly PropertyInfo TMore51less54EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("TMore51less54Event");
        public static readonly PropertyInfo Tless51EventProperty = typeof(QualityHwsAnalisysRow).GetProperty("Tless51Event");

    }

    /// <summary>
    /// Same band classification as its base, plus the date of the reading; the base constructor,
    /// including Calc, runs before Time is assigned.
    /// </summary>
    public class QualityHwsAnalisysByDate : QualityHwsAnalisysRow
    {
        [Description("Дата")]
        public DateTime Time { get; private set; }

        public QualityHwsAnalisysByDate(
            DateTime time,
            double? V,
            double? t
            ) : base(V, t)
        {
            Time = time;
        }
        /// <summary>
        /// Looked up on this class, so it returns this
        /// type's Time property.
        /// </summary>
        public static readonly PropertyInfo TimeProperty = typeof(QualityHwsAnalisysByDate).GetProperty("Time");

    }

    /// <summary>
    /// A summary for one measuring point that does not derive from QualityHwsAnalisysRow; every
    /// value, including tNormaEvent and IsDone, is set from outside with no logic here.
    /// </summary>
    public class QualityHwsAnalisysByMeasureScheme
    {

        public int MeasureSchemeId { get; set; }
        [Description("Точка учета")]
        public string MeasureScheme { get; set; }
        [Description("Объект учета")]
        public string Node { get; set; }
        [Description("Источник теплоснабжения")]
        public string Source { get; set; }
        [Description("Состояние")]
        public string Status { get; set; }

        /// <summary>
        /// The six volume fields follow the names of the six temperature band flags of
        /// QualityHwsAnalisysRow.
        /// </summary>
        [Description("t1 > 75°С ")]
        public double? VMore75 { get; set; }
        [Description("75°С <  t1 ≤ 60°С")]
        public double? VMore60less75 { get; set; }
        [Description("57°С < t1 ≤ 60°С")]
        public double? VMore57less60 { get; set; }
        [Description("54°С < t1 ≤ 57°С")]
        public double? VMore54less57 { get; set; }
        [Description("51°С < t1 ≤ 54°С")]
        public double? VMore51less54 { get; set; }
        [Description("t1 ≤ 51°С")]
        public double? Vless51 { get; set; }

        [Description("Норма")]
        public bool? tNormaEvent { get; set; }
        [Description("Схема подключения")]
        public string Scheme { get; set; }
        public bool IsDone { get; set; }

        public QualityHwsAnalisysByMeasureScheme()
        {

        }

        /// <summary>
        /// Handles cover the string columns, the volumes and tNormaEvent; MeasureSchemeId and
        /// IsDone have none.
        /// </summary>
        public static readonly PropertyInfo MeasureSchemeProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("MeasureScheme");
        public static readonly PropertyInfo NodeProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("Node");
        public static readonly PropertyInfo SchemeProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("Scheme");
        public static readonly PropertyInfo SourceProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("Source");
        public static readonly PropertyInfo StatusProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("Status");

        public static readonly PropertyInfo VMore75Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("VMore75");
        public static readonly PropertyInfo VMore60less75Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("VMore60less75");
        public static readonly PropertyInfo VMore57less60Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("VMore57less60");
        public static readonly PropertyInfo VMore54less57Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("VMore54less57");
        public static readonly PropertyInfo VMore51less54Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("VMore51less54");
        public static readonly PropertyInfo Vless51Property = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("Vless51");

        public static readonly PropertyInfo tNormaEventProperty = typeof(QualityHwsAnalisysByMeasureScheme).GetProperty("tNormaEvent");
    }
}
