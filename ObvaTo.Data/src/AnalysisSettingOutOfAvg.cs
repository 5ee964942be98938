/*
 * Keeps the threshold and averaging count for out-of-average analysis, along with the scheme
 * parameter passed to the constructor. Both numbers are written as attributes of an OutOfAvg
 * element in invariant culture and read back the same way. A different root name throws
 * ArgumentException, and a missing attribute keeps the defaults of 20 and 21.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public class AnalysisSettingOutOfAvg : AnalysisSetting
    {
        public SchemeParamInfo SchemeParam { get; private set; }

        public double SetPoint { get; set; } = 20d;

        public int Count { get; set; } = 21;

        public AnalysisSettingOutOfAvg(SchemeEventMeaning schemeEvent, SchemeParamInfo schemeParam) : base(schemeEvent) 
        {
            SchemeParam = schemeParam;
        }

        protected override void OnLoadData(string value)
        {
            var rootXml = XElement.Parse(value);

            if (rootXml.Name != "OutOfAvg")
                throw new ArgumentException(rootXml.Name.LocalName);

            if (rootXml.TryGetAttributeValue(nameof(SetPoint), out string setPointString))
                SetPoint = double.Parse(setPointString, CultureInfo.InvariantCulture);

            // Count is read with int.Parse, so a value such as "21.0" throws FormatException.
            if (rootXml.TryGetAttributeValue(nameof(Count), out string countString))
                Count = int.Parse(countString, CultureInfo.InvariantCulture);
        }

        protected override string OnSaveData()
        {
            XElement rootXml = new XElement("OutOfAvg");
            rootXml.Add(new XAttribute(nameof(SetPoint), SetPoint.ToString(CultureInfo.InvariantCulture)));
            rootXml.Add(new XAttribute(nameof(Count), Count.ToString(CultureInfo.InvariantCulture)));
            return rootXml.ToString();
        }

        public override string GetValueText()
        {
            // Shows the threshold as a percent and Count in days; the defaults give "порог: 20 % ;
            // период: 21 дн.".
            return $"порог: {SetPoint} % ; период: {Count} дн.";
        }
    }
}
