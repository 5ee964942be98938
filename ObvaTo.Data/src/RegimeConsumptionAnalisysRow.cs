/*
 * Works out the normative consumption for one period, sorts the actual consumption into bands
 * around it, and reports saving or overrun against the contract value. All the arithmetic runs in
 * the value constructor of RegimeConsumptionAnalisysRow. It scales wn by 24 into Wn and derives Qn
 * from Wn directly or through two outdoor temperatures. It then sets one of three ±3 % band flags
 * and fills the saving/overrun pair. RegimeConsumptionAnalysisByDate and
 * RegimeConsumptionAnalysisByMeasureScheme pass their numbers to that constructor and add a date
 * or descriptive per-point columns, each with static PropertyInfo handles.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// The base computation plus the row's date; Time is assigned only after the base constructor
    /// has finished every calculation.
    /// </summary>
    public class RegimeConsumptionAnalysisByDate : RegimeConsumptionAnalisysRow
    {

        [Description("Дата")]
        public DateTime Time { get; private set; }

        public RegimeConsumptionAnalysisByDate(
            DateTime time, 
            double? q, 
            double? wn, 
            double? tnv, 
            double? tnvmin, 
            bool isGvs
            ) : base(q, wn, tnv, tnvmin, isGvs)
        {
            Time = time;
        }
        public static readonly System.Reflection.PropertyInfo TimeProperty = typeof(RegimeConsumptionAnalysisByDate).GetProperty("Time");

    }

    /// <summary>
    /// Adds descriptive per-point columns and day/percent durations for each band; these extra
    /// values are set from outside and are not derived from the base results in this class.
    /// </summary>
    public class RegimeConsumptionAnalysisByMeasureScheme : RegimeConsumptionAnalisysRow
    {

        public int MeasureSchemeId { get; set; }

        [Description("Точка учета")]
        public string MeasureScheme { get; set; }
        [Description("Объект учета")]
        public string Node { get; set; }
        [Description("Источник теплоснабжения")]
        public string Source { get; set; }
        [Description("Справочник Тнв")]
        public string TemperatureOuside { get; set; }
        [Description("Состояние")]
        public string Status { get; set; }

        [Description("Период Q < Qн-3%, сут")]
        public double? ConsumptionFaultLessDuration { get; set; }
        [Description("Период Q < Qн-3%, %")]
        public double? ConsumptionFaultLessPercent { get; set; }
        [Description("Период норма, сут")]
        public double? ConsumptionNormDuration { get; set; }
        [Description("Период норма, %")]
        public double? ConsumptionNormPercent { get; set; }
        [Description("Период Q > Qн+3%, сут")]
        public double? ConsumptionFaultMoreDuration { get; set; }
        [Description("Период Q > Qн+3%, %")]
        public double? ConsumptionFaultMorePercent { get; set; }
        [Description("Схема подключения")]
        public string Scheme { get; set; }
        public bool IsDone { get; set; }

        /// <summary>
        /// Runs the empty base constructor, so Q, Qn, Wn, the flags and saving/overrun all stay
        /// null.
        /// </summary>
        public RegimeConsumptionAnalysisByMeasureScheme()
        {

        }

        public RegimeConsumptionAnalysisByMeasureScheme(
            double? q, 
            double? wn, 
            double? tnv, 
            double? tnvmin, 
            bool isGvs
            ) : base(q, wn, tnv, tnvmin, isGvs)
        {
        }

        /// <summary>
        /// These handles cover the extra columns only; the base class's inherited handles cover Q,
        /// Qn, Wn and the flags, and MeasureSchemeId and IsDone have none.
        /// </summary>
        public static readonly System.Reflection.PropertyInfo MeasureSchemeProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("MeasureScheme");
        public static readonly System.Reflection.PropertyInfo NodeProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("Node");
        public static readonly System.Reflection.PropertyInfo SchemeProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("Scheme");
        public static readonly System.Reflection.PropertyInfo SourceProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("Source");
        /// <summary>
        /// Looked up on this class.
        /// </summary>
        public static readonly System.Reflection.PropertyInfo TemperatureOusideProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("TemperatureOuside");
        public static readonly System.Reflection.PropertyInfo StatusProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("Status");
        public static readonly System.Reflection.PropertyInfo ConsumptionFaultLessDurationProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionFaultLessDuration");
        public static readonly System.Reflection.PropertyInfo ConsumptionNormDurationProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionNormDuration");
        public static readonly System.Reflection.PropertyInfo ConsumptionFaultMoreDurationProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionFaultMoreDuration");
        public static readonly System.Reflection.PropertyInfo ConsumptionFaultLessPercentProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionFaultLessPercent");
        public static readonly System.Reflection.PropertyInfo ConsumptionNormPercentProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionNormPercent");
        public static readonly System.Reflection.PropertyInfo ConsumptionFaultMorePercentProperty = typeof(RegimeConsumptionAnalysisByMeasureScheme).GetProperty("ConsumptionFaultMorePercent");
    }

    /// <summary>
    /// Consumption figures and their classification; the band flags and saving/overrun values have
    /// private setters and only the constructor fills them, while QNotNormaEvent can also be set
    /// from outside.
    /// </summary>
    public class RegimeConsumptionAnalisysRow
    {
        [Description("Фактическое потребление, Гкал")]
        public double? Q { get; set; }
        [Description("Нормативное потребление, Гкал")]
        public double? Qn { get; set; }
        [Description("Договорное значение, Гкал")]
        public double? Wn { get; set; }

        //События

        [Description("Q < Qн-3%")]
        public bool? QLess3PercentEvent { get; private set; }
        [Description("Норма")]
        public bool? QNormaEvent { get; private set; }
        [Description("Q > Qн+3% ")]
        public bool? QMore3PercentEvent { get; private set; }

        [Description("Не норма")]
        public bool? QNotNormaEvent { get; set; }

        [Description("Экономия, Гкал")]
        public double? Saving { get; private set; }
        [Description("Перерасход, Гкал")]
        public double? Overrun { get; private set; }
        [Description("Экономия, %")]
        public double? SavingPercent { get; private set; }
        [Description("Перерасход, %")]
        public double? OverrunPercent { get; private set; }

        /// <summary>
        /// Leaves every value null and does no classification.
        /// </summary>
        public RegimeConsumptionAnalisysRow()
        {

        }
        public RegimeConsumptionAnalisysRow(
            double? q,
            double? wn,
            double? tnv,
            double? tnvmin,
            bool isGvs
            )
        {
            // Q is stored before any early return, so it is kept even when nothing else can be
            // computed.
            Q = q;

            // Lifted multiplication keeps a null wn as null; otherwise, for example, wn = 1 gives
            // Wn = 24.
            Wn = wn * 24;

            // Without Wn the constructor stops here, and Qn, all four event flags and
            // saving/overrun stay null.
            if (!Wn.HasValue)
            {
                return;
            }

            if (isGvs)
            {
                // For isGvs the temperatures are ignored and the norm equals Wn.
                Qn = Wn;
            }
            else
            {
                // A non-isGvs row needs both temperatures; if either is missing, Qn and the flags
                // stay null even though Wn is set.
                if (!tnv.HasValue || !tnvmin.HasValue)
                {
                    return;
                }

                // Qn scales Wn by (tvn − tnv) / (tvn − tnvmin), where tvn comes from
                // TemperatureGraph.GetTemperatureInside for tnvmin. Example: Wn = 24, tvn = 20,
                // tnv = 0, tnvmin = −20 give diff 20, divider 40 and Qn = 12. When tnv equals
                // tnvmin the ratio is 1 and Qn equals Wn.
                var tvn = TemperatureGraph.GetTemperatureInside(tnvmin.Value);
                var diff = tvn - tnv;
                var divider = tvn - tnvmin.Value;

                Qn = VspCommonHelper.Round((Wn * diff) / divider, 3);
            }
            // Rounds again with 3 digits; in the isGvs branch this is the only rounding applied to
            // Qn.
            Qn = VspCommonHelper.Round(Qn, 3);
            // The flags become false only once Qn exists, so null flags mean the norm could not be
            // computed.
            QMore3PercentEvent = false;
            QLess3PercentEvent = false;
            QNormaEvent = false;

            // The norm band is Qn ± 3 %: with Qn = 12 it runs from 11.64 to 12.36, so Q = 12.5
            // sets QMore3PercentEvent. If Q is null, both lifted comparisons are false and
            // QNormaEvent is set.
            if (Q > Qn + (Qn * 0.03)) { QMore3PercentEvent = true; }
            else if (Q < Qn - (Qn * 0.03)) { QLess3PercentEvent = true; }
            else { QNormaEvent = true; }

            // Set at construction as the opposite of QNormaEvent; its public setter lets callers
            // overwrite it later.
            QNotNormaEvent = !QNormaEvent;

            // Saving and overrun are measured against the contract value Wn, not Qn; a null Q or a
            // zero Wn leaves all four values null and avoids dividing by zero.
            if (!Q.HasValue || !Wn.HasValue || Wn.Value == 0) { return; }

            //Процент экономии-перерасхода
            var divide = Q.Value / Wn.Value;
            //Абсолютное значение разници
            double abs = Math.Abs(Q.Value - Wn.Value);

            // Once the values can be computed, the pair that does not apply reads 0 rather than
            // null.
            Saving = 0;
            Overrun = 0;
            SavingPercent = 0;
            OverrunPercent = 0;

            //Если перерасхода нет
            if (divide < 1)
            {
                // Q below Wn (ratio under 1) counts as a saving: Q = 20 and Wn = 24 give abs 4,
                // Saving 4 and SavingPercent 16.67. Q equal to Wn takes the else branch with
                // Overrun 0.
                Saving = VspCommonHelper.Round(abs, 3);
                SavingPercent = VspCommonHelper.Round(((abs / Wn.Value) * 100), 2);
            }
            else
            {
                // The overrun percentage is also relative to Wn: Q = 30 and Wn = 24 give Overrun 6
                // and OverrunPercent 25.
                Overrun = VspCommonHelper.Round(abs, 3);
                OverrunPercent = VspCommonHelper.Round((abs / Wn.Value) * 100, 2);
            }
        }

        /// <summary>
        /// These handles are looked up on the base type, and the derived classes inherit them.
        /// </summary>
        public static readonly System.Reflection.PropertyInfo QProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("Q");
        public static readonly System.Reflection.PropertyInfo QnProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("Qn");
        public static readonly System.Reflection.PropertyInfo WnProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("Wn");

        public static readonly System.Reflection.PropertyInfo QLess3PercentEventProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("QLess3PercentEvent");
        public static readonly System.Reflection.PropertyInfo QNormaEventProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("QNormaEvent");
        public static readonly System.Reflection.PropertyInfo QMore3PercentEventProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("QMore3PercentEvent");

        public static readonly System.Reflection.PropertyInfo QNotNormaEventProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("QNotNormaEvent");

        public static readonly System.Reflection.PropertyInfo SavingProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("Saving");
        public static readonly System.Reflection.PropertyInfo OverrunProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("Overrun");
        public static readonly System.Reflection.PropertyInfo SavingPercentProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("SavingPercent");
        public static readonly System.Reflection.PropertyInfo OverrunPercentProperty = typeof(RegimeConsumptionAnalisysRow).GetProperty("OverrunPercent");
    }
}
