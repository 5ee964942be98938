using System.ComponentModel;
using System.Reflection;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс, содержащий строку для отчета
    /// </summary>
    public partial class TemperatureGraphAnalysisRow
    {
        /// <summary>
        /// Температура наружного воздуха
        /// </summary>
        public static readonly PropertyInfo TnvProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Tnv));
        /// <summary>
        /// Температура наружного воздуха
        /// </summary>
        [Description("tнв, °C")]
        public double? Tnv { get; set; }

        /// <summary>
        /// Расчетная действительная температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1));
        /// <summary>
        /// Расчетная действительная температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1, °C")]
        public double? T1
        {
            get;
            set;
        }

        /// <summary>
        /// Расчетная действительная температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2));
        /// <summary>
        /// Расчетная действительная температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2, °C")]
        public double? T2
        {
            get;
            set;
        }

        /// <summary>
        /// Расчетная ожидаемая температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1grProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1gr));
        /// <summary>
        /// Расчетная ожидаемая температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1 гр., °C")]
        public double? T1gr
        {
            // Holds the schedule supply temperature from the graph, rounded to 2 decimals. It
            // stays null until Аnalyze finds a usable graph value.
            get;
            private set;
        }

        /// <summary>
        /// Расчетная максимальная температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1grmaxProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1grmax));
        /// <summary>
        /// Расчетная максимальная температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1 гр. макс., °C")]
        public double? T1grmax
        {
            // The upper supply limit. It is set only when the row is analyzed against outdoor
            // temperature; in the other modes it stays null.
            get;
            private set;
        }

        /// <summary>
        /// Расчетная минимальная температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1grminProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1grmin));
        /// <summary>
        /// Расчетная минимальная температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1 гр. мин., °C")]
        public double? T1grmin
        {
            // The lower supply limit. Like the upper one, it is filled only when the row is
            // analyzed against outdoor temperature.
            get;
            private set;
        }

        /// <summary>
        /// Расчетное отклонение температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo Dt1Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt1));
        /// <summary>
        /// Расчетное отклонение температура воды в подающем трубопроводе
        /// </summary>
        [Description("dt1, °C")]
        public double? Dt1
        {
            // Equals T1 - T1gr, rounded to 2 decimals. For example, T1 95 and T1gr 90 give 5.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно процентное Отклонение температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo Dt1PerProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt1Per));
        /// <summary>
        /// Расчетно процентное Отклонение температура воды в подающем трубопроводе
        /// </summary>
        [Description("dt1, %")]
        public double? Dt1Per
        {
            // Equals 100 * Dt1 / T1gr, rounded to 3 decimals. For example, 5 over 90 gives 5.556.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Перегрев воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1MoreEventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1MoreEvent));
        /// <summary>
        /// Расчетно Перегрев воды в подающем трубопроводе
        /// </summary>
        [Description("Перегрев t1")]
        public bool? T1MoreEvent
        {
            // Null when there is no threshold, no schedule value or no deviation. Otherwise it is
            // true when the deviation is above the threshold.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Недогрев воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1LessEventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1LessEvent));
        /// <summary>
        /// Расчетно Недогрев воды в подающем трубопроводе
        /// </summary>
        [Description("Недогрев t1")]
        public bool? T1LessEvent
        {
            // True only for a negative deviation whose size is above the threshold. A positive
            // deviation always gives false.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Отклонение воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1EventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1Event));
        /// <summary>
        /// Расчетно Отклонение воды в подающем трубопроводе
        /// </summary>
        [Description("Отклонение t1")]
        public bool? T1Event
        {
            get
            {
                // The result is null only when both flags are unknown. If one flag is false and
                // the other is null, the result is false, not null.
                if (T1MoreEvent == null && T1LessEvent == null)
                    return null;

                return T1MoreEvent == true || T1LessEvent == true;
            }
        }

        /// <summary>
        /// Расчетная ожидаемая температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2grProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2gr));
        /// <summary>
        /// Расчетная ожидаемая температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2 гр., °C")]
        public double? T2gr
        {
            // Holds the schedule return temperature from the graph, rounded to 2 decimals.
            get;
            private set;
        }

        /// <summary>
        /// Расчетная максимальная температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2grmaxProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2grmax));
        /// <summary>
        /// Расчетная максимальная температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2 гр. макс., °C")]
        public double? T2grmax
        {
            // The upper return limit. It is assigned on every analysis that reaches the return
            // step, and stays null when there is no threshold.
            get;
            private set;
        }

        /// <summary>
        /// Расчетная минимальная температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2grminProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2grmin));
        /// <summary>
        /// Расчетная минимальная температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2 гр. мин., °C")]
        public double? T2grmin
        {
            get;
            private set;
        }

        /// <summary>
        /// Расчетное стклонение температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo Dt2Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt2));
        /// <summary>
        /// Расчетное стклонение температура воды в обратном трубопроводе
        /// </summary>
        [Description("dt2, °C")]
        public double? Dt2
        {
            // Equals T2 - T2gr. When the flag is set and the supply is overheated, the supply
            // excess is subtracted as well.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно процентное Отклонение температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo Dt2PerProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt2Per));
        /// <summary>
        /// Расчетно процентное Отклонение температура воды в обратном трубопроводе
        /// </summary>
        [Description("dt2, %")]
        public double? Dt2Per
        {
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Перегрев воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2MoreEventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2MoreEvent));
        /// <summary>
        /// Расчетно Перегрев воды в обратном трубопроводе
        /// </summary>
        [Description("Перегрев t2")]
        public bool? T2MoreEvent
        {
            // Forced to false whenever the supply side already shows a deviation, so a single
            // cause is not flagged on both pipes.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Недогрев воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2LessEventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2LessEvent));
        /// <summary>
        /// Расчетно Недогрев воды в обратном трубопроводе
        /// </summary>
        [Description("Недогрев t2")]
        public bool? T2LessEvent
        {
            // Follows the same rule as T2MoreEvent: it is suppressed when T1Event is true.
            get;
            private set;
        }

        /// <summary>
        /// Расчетно Отклонение воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2EventProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2Event));
        /// <summary>
        /// Расчетно Отклонение воды в обратном трубопроводе
        /// </summary>
        [Description("Отклонение t2")]
        public bool? T2Event
        {
            get
            {
                // The result is null only when both return flags are unknown.
                if (T2MoreEvent == null && T2LessEvent == null)
                    return null;

                return T2MoreEvent == true || T2LessEvent == true;
            }
        }

        /// <summary>
        /// Расчетный действительный расход воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo M1Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M1));
        /// <summary>
        /// Расчетный действительный расход воды в подающем трубопроводе
        /// </summary>
        [Description("M1, т/ч")]
        public double? M1 { get; set; }

        /// <summary>
        /// Расчетный действительный расход воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo M2Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M2));
        /// <summary>
        /// Расчетный действительный расход воды в обратном трубопроводе
        /// </summary>
        [Description("M2, т/ч")]
        public double? M2 { get; set; }

        /// <summary>
        /// Расчетный действительный договорной расход воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo M1contractProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M1contract));
        /// <summary>
        /// Расчетный действительный договорной расход воды в подающем трубопроводе
        /// </summary>
        [Description("M1дог, т/ч")]
        public double? M1contract
        {
            // Set only by the flow analysis, and only when the schedule temperatures differ. In
            // closed mode the actual temperatures must differ too.
            get;
            private set;
        }

        /// <summary>
        /// Расчетный действительный договорной расход воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo M2contractProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M2contract));
        /// <summary>
        /// Расчетный действительный договорной расход воды в обратном трубопроводе
        /// </summary>
        [Description("M2дог, т/ч")]
        public double? M2contract
        {
            get;
            private set;
        }

        /// <summary>
        /// Рейтинг подающего трубопровода
        /// </summary>
        public static readonly PropertyInfo ratingT1Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT1));
        /// <summary>
        /// Рейтинг подающего трубопровода
        /// </summary>
        [Description("Рейтинг t1")]
        public double? ratingT1 { get; set; }

        /// <summary>
        /// Рейтинг обратного трубопровода
        /// </summary>
        public static readonly PropertyInfo ratingT2Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT2));
        /// <summary>
        /// Рейтинг обратного трубопровода
        /// </summary>
        [Description("Рейтинг t2")]
        public double? ratingT2 { get; set; }

        /// <summary>
        /// Рейтинг подающего трубопровода без округления
        /// </summary>
        public static readonly PropertyInfo ratingT1TempProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT1_temp));
        /// <summary>
        /// Рейтинг подающего трубопровода без округления
        /// </summary>
        [Description("Рейтинг t1")]
        public double? ratingT1_temp
        {
            // Equals (T1 - T1gr) * M1 / 100, rounded to 3 decimals. For example, a 5 degree excess
            // at a flow of 10 gives 0.5.
            get;
            private set;
        }

        /// <summary>
        /// Рейтинг обратного трубопровода без округления
        /// </summary>
        public static readonly PropertyInfo ratingT2TempProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT2_temp));
        /// <summary>
        /// Рейтинг обратного трубопровода без округления
        /// </summary>
        [Description("Рейтинг t2")]
        public double? ratingT2_temp
        {
            // Equals (T2 - T2gr) * M2 / 100, rounded to 3 decimals. It is null when any of its
            // inputs is null.
            get;
            private set;
        }

        /// <summary>
        /// Расчетное отклонение расхода воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo DM1PerProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(DM1Per));
        /// <summary>
        /// Расчетное отклонение расхода воды в подающем трубопроводе
        /// </summary>
        [Description("Отклонение M1, %")]
        public double? DM1Per
        {
            // Equals 100 * (M1 - M1contract) divided by T1gr, rounded to 3 decimals.
            get;
            private set;
        }

        /// <summary>
        /// Расчетное отклонение расхода воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo DM2PerProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(DM2Per));
        /// <summary>
        /// Расчетное отклонение расхода воды в обратном трубопроводе
        /// </summary>
        [Description("Отклонение M2, %")]
        public double? DM2Per
        {
            get;
            private set;
        }

        /// <summary>
        /// Температура наружного воздуха за предыдущий период
        /// </summary>
        public static readonly PropertyInfo TnvPropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(TnvPrev));
        /// <summary>
        /// Температура наружного воздуха за предыдущий период
        /// </summary>
        [Description("tнв.пп., °C")]
        public double? TnvPrev { get; set; }

        /// <summary>
        /// Расчетная действительная температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1Prev));
        /// <summary>
        /// Расчетная действительная температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1 пп., °C")]
        public double? T1Prev
        {
            get;
            set;
        }

        /// <summary>
        /// Расчетная действительная температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2Prev));
        /// <summary>
        /// Расчетная действительная температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2 пп., °C")]
        public double? T2Prev
        {
            get;
            set;
        }

        /// <summary>
        /// Расчетная ожидаемая температура воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo T1grPropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T1grPrev));
        /// <summary>
        /// Расчетная ожидаемая температура воды в подающем трубопроводе
        /// </summary>
        [Description("t1 гр.пп., °C")]
        public double? T1grPrev
        {
            // Set only by АnalyzePrev from the graph value for the previous period.
            get;
            private set;
        }

        /// <summary>
        /// Расчетная ожидаемая температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo T2grPropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(T2grPrev));
        /// <summary>
        /// Расчетная ожидаемая температура воды в обратном трубопроводе
        /// </summary>
        [Description("t2 гр.пп., °C")]
        public double? T2grPrev
        {
            get;
            private set;
        }

        /// <summary>
        /// Расчетный действительный расход воды в подающем трубопроводе
        /// </summary>
        public static readonly PropertyInfo M1PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M1Prev));
        /// <summary>
        /// Расчетный действительный расход воды в подающем трубопроводе
        /// </summary>
        [Description("M1 пп., т/ч")]
        public double? M1Prev { get; set; }

        /// <summary>
        /// Расчетный действительный расход воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo M2PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(M2Prev));
        /// <summary>
        /// Расчетный действительный расход воды в обратном трубопроводе
        /// </summary>
        [Description("M2 пп., т/ч")]
        public double? M2Prev { get; set; }

        /// <summary>
        /// Расчетное отклонение температура воды в подающем трубопроводе, %
        /// </summary>
        public static readonly PropertyInfo Dt1PerPropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt1PerPrev));
        /// <summary>
        /// Расчетное отклонение температура воды в подающем трубопроводе, %
        /// </summary>
        [Description("dt1 пп., %")]
        public double? Dt1PerPrev
        {
            // Equals 100 * (T1Prev - T1grPrev) / T1grPrev. The degree difference itself is not
            // stored.
            get;
            private set;
        }

        /// <summary>
        /// Расчетное стклонение температура воды в обратном трубопроводе
        /// </summary>
        public static readonly PropertyInfo Dt2PerPropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Dt2PerPrev));
        /// <summary>
        /// Расчетное стклонение температура воды в обратном трубопроводе
        /// </summary>
        [Description("dt2 пп., %")]
        public double? Dt2PerPrev
        {
            get;
            private set;
        }

        /// <summary>
        /// Рейтинг подающего трубопровода пп
        /// </summary>
        public static readonly PropertyInfo ratingT1PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT1Prev));
        /// <summary>
        /// Рейтинг подающего трубопровода пп
        /// </summary>
        [Description("Рейтинг t1 пп.")]
        public double? ratingT1Prev { get; set; }

        /// <summary>
        /// Рейтинг обратного трубопровода пп
        /// </summary>
        public static readonly PropertyInfo ratingT2PropertyPrev = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(ratingT2Prev));
        /// <summary>
        /// Рейтинг обратного трубопровода пп
        /// </summary>
        [Description("Рейтинг t2 пп.")]
        public double? ratingT2Prev { get; set; }

        /// <summary>
        /// Рейтинг подающего трубопровода без округления
        /// </summary>
        [Description("Рейтинг t1")]
        public double? ratingT1Prev_temp
        {
            // Equals (T1Prev - T1grPrev) * M1Prev / 100, rounded to 3 decimals.
            get;
            private set;
        }

        /// <summary>
        /// Рейтинг обратного трубопровода без округления
        /// </summary>
        [Description("Рейтинг t2")]
        public double? ratingT2Prev_temp
        {
            get;
            private set;
        }

        /// <summary>
        /// Изменение рейтинга подающего трубопровода
        /// </summary>
        public static readonly PropertyInfo deltaRatingT1Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(deltaRatingT1));
        /// <summary>
        /// Изменение рейтинга подающего трубопровода
        /// </summary>
        [Description("Δ Рейтинг t1 пп.")]
        public double? deltaRatingT1 { get; set; }

        /// <summary>
        /// Изменение рейтинга обратного трубопровода
        /// </summary>
        public static readonly PropertyInfo deltaRatingT2Property = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(deltaRatingT2));
        /// <summary>
        /// Изменение рейтинга обратного трубопровода
        /// </summary>
        [Description("Δ Рейтинг t2 пп.")]
        public double? deltaRatingT2 { get; set; }

        /// <summary>
        /// Потребитель
        /// </summary>
        public static readonly PropertyInfo ConsumerProperty = typeof(TemperatureGraphAnalysisRow).GetProperty(nameof(Consumer));
        /// <summary>
        /// Потребитель
        /// </summary>
        [Description("Потребитель")]
        public string Consumer { get; set; }
    }
}
