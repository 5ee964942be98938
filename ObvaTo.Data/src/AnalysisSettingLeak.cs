/*
 * Holds the threshold and shift for leak analysis and serialises them as attributes of a Leak XML
 * element in invariant culture, so a decimal point reads back the same under any UI locale.
 * Loading rejects any other root element, and an absent attribute keeps its current value.
 * GetValueText builds the display text and adds the shift only when it is nonzero.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public class AnalysisSettingLeak : AnalysisSetting
    {
        public SchemeParamInfo SchemeParam { get; private set; }

        public double SetPoint { get; set; } = 67d;

        public int TimeShift { get; set; } = 0;

        public AnalysisSettingLeak(SchemeEventMeaning schemeEvent) : base(schemeEvent) { }

        protected override void OnLoadData(string value)
        {
            var rootXml = XElement.Parse(value);

            // Comparing the XName against a plain string matches only an unqualified "Leak"; an
            // element in any namespace is rejected.
            if (rootXml.Name != "Leak")
                throw new ArgumentException(rootXml.Name.LocalName);

            if (rootXml.TryGetAttributeValue(nameof(SetPoint), out string setPointString))
                SetPoint = double.Parse(setPointString, CultureInfo.InvariantCulture);

            // int.Parse rejects a fractional value such as "1.5" with FormatException, so
            // TimeShift must be saved as a whole number.
            if (rootXml.TryGetAttributeValue(nameof(TimeShift), out string timeShiftString))
                TimeShift = int.Parse(timeShiftString, CultureInfo.InvariantCulture);
        }

        protected override string OnSaveData()
        {
            XElement rootXml = new XElement("Leak");
            rootXml.Add(new XAttribute(nameof(SetPoint), SetPoint.ToString(CultureInfo.InvariantCulture)));
            rootXml.Add(new XAttribute(nameof(TimeShift), TimeShift.ToString(CultureInfo.InvariantCulture)));
            return rootXml.ToString();
        }

        public override string GetValueText()
        {
            string result = $"порог: {SetPoint} %";

            // A zero shift is left out: SetPoint 67 and TimeShift 0 give "порог: 67 %", while
            // TimeShift -2 also appends " ; сдвиг: -2 ч.".
            if (TimeShift != 0)
                result += $" ; сдвиг: {TimeShift} ч.";

            return result;
        }
    }
}
