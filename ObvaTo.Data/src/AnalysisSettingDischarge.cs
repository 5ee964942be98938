/*
 * Stores a single numeric threshold for discharge analysis and round-trips it through a
 * one-element XML string. OnSaveData writes a Discharge element with a SetPoint attribute in
 * invariant culture. OnLoadData parses that element back and rejects any other root name with
 * ArgumentException.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public class AnalysisSettingDischarge : AnalysisSetting
    {
        public double SetPoint { get; set; } = 3d;

        public AnalysisSettingDischarge(SchemeEventMeaning schemeEvent) : base(schemeEvent) { }

        protected override void OnLoadData(string value)
        {
            var rootXml = XElement.Parse(value);

            if (rootXml.Name != "Discharge")
                throw new ArgumentException(rootXml.Name.LocalName);

            // A missing attribute keeps the current value, which is 3 by default; a malformed
            // number makes double.Parse throw FormatException.
            if (rootXml.TryGetAttributeValue(nameof(SetPoint), out string setPointString))
                SetPoint = double.Parse(setPointString, CultureInfo.InvariantCulture);
        }

        protected override string OnSaveData()
        {
            XElement rootXml = new XElement("Discharge");
            rootXml.Add(new XAttribute(nameof(SetPoint), SetPoint.ToString(CultureInfo.InvariantCulture)));
            return rootXml.ToString();
        }

        public override string GetValueText()
        {
            // Formats SetPoint with the current culture, so 3.5 can show as "3,5" even though it
            // is saved as "3.5".
            return $"порог: {SetPoint} раза";
        }
    }
}
