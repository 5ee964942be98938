/*
 * Event setting that pairs a temperature parameter and a mass-flow parameter with their
 * thresholds, held in a TWIValue. The base class drives persistence through OnLoadData and
 * OnSaveData, which round-trip the thresholds as TWIValue's XML string, and GetValueText renders
 * them for display.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class AnalysisSettingNullMass : AnalysisSetting
    {
        /// <summary>
        /// Код параметра температуры воды
        /// </summary>
        public SchemeParamInfo TemperatureParam { get; private set; }
        /// <summary>
        /// Код параметра массового расхода воды
        /// </summary>
        public SchemeParamInfo WeightParam { get; private set; }
        /// <summary>
        /// Пороговые значения температуры и массового расхода с единицами измерения
        /// </summary>
        public TWIValue Value { get; private set; }

        public AnalysisSettingNullMass(SchemeEventMeaning schemeEvent, SchemeParamInfo temperatureParam, SchemeParamInfo weightParam, TWIValue twiValue) :
            base(schemeEvent)
        {
            this.TemperatureParam = temperatureParam;
            this.WeightParam = weightParam;
            this.Value = twiValue;
        }

        protected override void OnLoadData(string value)
        {
            Value = TWIValue.Parse(value);
        }

        protected override string OnSaveData()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Lists only the thresholds that are set, joined by "; ". For Temperature 70 and no Weight
        /// the text is "t &gt;= 70" followed by the temperature unit; with neither set it is an
        /// empty string.
        /// </summary>
        public override string GetValueText()
        {
            List<string> values = new List<string>();

            if (this.Value.Temperature != null)
            {
                values.Add($"t >= {this.Value.Temperature} {this.Value.TemperatureMeasureUnit}");
            }

            if (this.Value.Weight != null)
            {
                values.Add($"M <= {this.Value.Weight} {this.Value.WeightMeasureUnit}");
            }

            return string.Join("; ", values);
        }
    }
}
