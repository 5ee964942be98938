/*
 * Holds one number for this analysis, tied to a common parameter that is looked up at
 * construction. Unlike the other settings, it saves and loads the bare number as an
 * invariant-culture string with no XML wrapper.
 */
using System.Globalization;

namespace ObvaTo.Data
{
    public class AnalysisSettingNotBalance : AnalysisSetting
    {
        public CommonParamInfo CommonParam { get; private set; }

        public double Value { get; set; }

        public AnalysisSettingNotBalance(SchemeEventMeaning schemeEvent, CommonParamEnum commonParam, double value) : base(schemeEvent)
        {
            CommonParam = CommonParamHelper.FindCommonParam(commonParam);
            Value = value;
        }

        protected override void OnLoadData(string value)
        {
            // The stored text must be a plain invariant-culture number such as "5.5"; anything
            // else throws.
            Value = double.Parse(value, CultureInfo.InvariantCulture);
        }

        protected override string OnSaveData()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        public override string GetValueText()
        {
            return $"{Value} %";
        }
    }
}
