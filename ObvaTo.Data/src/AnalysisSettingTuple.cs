/*
 * Pairs a main analysis setting with an optional summer variant for the same scheme event and
 * picks one by season. The constructor requires a main setting and, when a summer one is given, an
 * equal SchemeEvent, so SchemeEvent and SchemeEventName are read from Main alone.
 */
using System;

namespace ObvaTo.Data
{
    public class AnalysisSettingTuple
    {
        public AnalysisSetting Main { get; set; }

        public AnalysisSetting Summer { get; set; }

        public SchemeEventMeaning SchemeEvent => Main.SchemeEvent;

        public bool Enable
        {
            get
            {
                // The pair counts as enabled when either setting is enabled; a null summer setting
                // counts as disabled.
                return Main.Enable || Summer != null && Summer.Enable;
            }
        }

        public string SchemeEventName
        {
            get
            {
                return SchemeEvent.Name;
            }
        }

        public AnalysisSettingTuple(AnalysisSetting main, AnalysisSetting summer)
        {
            if (main == null)
                throw new NullReferenceException(nameof(main));

            // Equals decides the match, so two distinct SchemeEventMeaning objects pass only if
            // their Equals treats them as the same event.
            if (summer != null && !main.SchemeEvent.Equals(summer.SchemeEvent)) 
                throw new Exception($"{nameof(main)} не соответствует {nameof(summer)}");

            Main = main;
            Summer = summer;
        }

        public AnalysisSetting GetSetting(bool isSummer)
        {
            return isSummer ? Summer : Main;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the chosen setting is of another type, and
        /// with isSummer set and no summer setting it returns null.
        /// </summary>
        public T GetSetting<T>(bool isSummer = false) where T : AnalysisSetting
        {
            return (T)GetSetting(isSummer);
        }
    }
}
