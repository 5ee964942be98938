/*
 * Builds and reads the XML request for calculated measurements. ToString writes the date range,
 * the Density, thws and tcw values, optional credentials and every metering point with its
 * parameter names under a root named RootName. Parse rebuilds an object from such text, but it is
 * looser than ToString: HouseCode, the three numeric values and the parameter list may be absent,
 * and constructor defaults or a fixed set of nine parameter names fill the gaps. Any failure while
 * parsing makes Parse return null rather than throw.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace ObvaTo.Services.Extension.Itb
{
    public class CalculatedMeasurementsRequest : MeasurementsRequest
    {
        public const string RootName = "CalculatedMeasurementsRequest";

        /// <summary>
        /// Sets the values that Parse keeps when an element is missing or empty: totals off, no
        /// metering points, Density 1, thws 65 and tcw 5.
        /// </summary>
        public CalculatedMeasurementsRequest() : base()
        {
            IsReturnTotalValues = false;
            MeteringPoints = new List<MeteringPointRequest>();

            Density = 1;
            thws = 65;
            tcw = 5;
        }

        public Double Density { get; set; }
        public Double thws { get; set; }
        public Double tcw { get; set; }

        public override string ToString()
        {
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            // Children added to root after the document is built still appear in the output,
            // because a parentless element is placed into the XDocument itself rather than cloned.
            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            XElement root = new XElement(RootName);
            root.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            root.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            // XAttribute writes the bool as lowercase true or false, and bool.Parse in Parse reads
            // that back case-insensitively.
            root.Add(new XAttribute("IsReturnTotalValues", IsReturnTotalValues));
            XDocument xDoc = new XDocument(declaration, root);

            // Dates are written to the second, with no fraction or offset. Parse uses ParseExact
            // with the same pattern, so the two format strings must stay in step.
            root.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            root.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            root.Add(new XElement("Density", Density));
            root.Add(new XElement("thws", thws));
            root.Add(new XElement("tcw", tcw));

            // Unset credentials are left out entirely, and Parse then leaves Login and Password
            // untouched.
            if (!Login.IsNullOrDefaultValue()) root.Add(new XElement("Login", Login));
            if (!Password.IsNullOrDefaultValue()) root.Add(new XElement("Password", Password));

            foreach (MeteringPointRequest mp in MeteringPoints)
            {
                XElement xMp = new XElement("MeteringPoint");
                xMp.Add(new XAttribute("MeteringPointCode", mp.Key.MeteringPointCode));
                xMp.Add(new XAttribute("FactoryNumber", mp.Key.FactoryNumber));
                // HouseCode is always written here, although Parse treats the attribute as
                // optional.
                xMp.Add(new XAttribute("HouseCode", mp.Key.HouseCode));
                xMp.Add(new XElement("ArchiveType", mp.ArchiveType));
                xMp.Add(new XElement("ResourceCode", mp.ResourceCode));

                XElement xParameters = new XElement("Parameters");
                foreach (Parameter parameter in mp.Parameters)
                {
                    // Only the parameter name is serialised, so any other Parameter data is lost
                    // on a round trip through Parse.
                    xParameters.Add(new XElement("Parameter", new XElement("Name", parameter.Name)));
                }
                xMp.Add(xParameters);

                root.Add(xMp);
            }
            return xDoc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Распарсить строку запроса ТЭРа в объект 
        /// </summary>
        /// <param name="str">строковое представление запроса ТЭРа</param>
        /// <returns>Указатель на объект запроса ТЭРа, или null в случае некорректной строки запроса ТЭР</returns>
        public static new CalculatedMeasurementsRequest Parse(string str)
        {
            try
            {
                XElement xRoot = XElement.Parse(str);
                // Well-formed XML whose root is not RootName yields null instead of a partly
                // filled object.
                if (xRoot.Name != RootName) return null;

                CalculatedMeasurementsRequest res = new CalculatedMeasurementsRequest();

                // A missing attribute keeps the constructor's false.
                if (xRoot.Attribute("IsReturnTotalValues") != null) res.IsReturnTotalValues = bool.Parse(xRoot.Attribute("IsReturnTotalValues").Value);
                // BeginDate and EndDate are required. A missing element makes .Value throw, and
                // the catch turns that into a null result.
                res.BeginDate = DateTime.ParseExact(xRoot.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                res.EndDate = DateTime.ParseExact(xRoot.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                // These values are optional: a missing or empty element keeps the constructor
                // default. For example, no Density element leaves Density at 1.
                if (!xRoot.Element("Density").IsNullOrDefaultValue() && !xRoot.Element("Density").IsEmpty) res.Density = xRoot.Element("Density").Value.StringToDouble().Value;
                if (!xRoot.Element("thws").IsNullOrDefaultValue() && !xRoot.Element("thws").IsEmpty) res.thws = xRoot.Element("thws").Value.StringToDouble().Value;
                if (!xRoot.Element("tcw").IsNullOrDefaultValue() && !xRoot.Element("tcw").IsEmpty) res.tcw = xRoot.Element("tcw").Value.StringToDouble().Value;
                if (!xRoot.Element("Login").IsNullOrDefaultValue() && !xRoot.Element("Login").IsEmpty) res.Login = xRoot.Element("Login").Value;
                if (!xRoot.Element("Password").IsNullOrDefaultValue() && !xRoot.Element("Password").IsEmpty) res.Password = xRoot.Element("Password").Value;

                MeteringPointRequest smp = null;
                foreach (XElement xMp in xRoot.Elements("MeteringPoint"))
                {
                    smp = new MeteringPointRequest();
                    smp.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = int.Parse(xMp.Attribute("MeteringPointCode").Value),
                        FactoryNumber = xMp.Attribute("FactoryNumber").Value
                    };
                    // Without the attribute, HouseCode keeps whatever MeteringPointKey gives it by
                    // default.
                    if (xMp.Attribute("HouseCode") != null) smp.Key.HouseCode = int.Parse(xMp.Attribute("HouseCode").Value);
                    smp.ArchiveType = xMp.Element("ArchiveType").Value;
                    smp.ResourceCode = int.Parse(xMp.Element("ResourceCode").Value);
                    XElement xParams = xMp.Element("Parameters");
                    if (!xParams.IsNullOrDefaultValue())
                    {
                        foreach (XElement xParam in xParams.Elements("Parameter"))
                        {
                            smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter()
                            {
                                Name = xParam.Element("Name").Value
                            });
                        }
                    }
                    // Defaults apply both when Parameters is absent and when it has no Parameter
                    // children. For example, an empty Parameters element yields the nine names V
                    // through W, while a single Parameter named Q yields only Q.
                    if (xParams.IsNullOrDefaultValue() || smp.Parameters.Count == 0)
                    {
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "V" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "M" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "MU" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "Q" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "VNR" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "VOS" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "T" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "PA" });
                        smp.Parameters.Add(new ObvaTo.Services.Extension.Parameter { Name = "W" });
                    }
                    res.MeteringPoints.Add(smp);
                }
                return res;
            }
            catch
            {
                // Every exception is swallowed here, whether from malformed XML, a missing
                // required element or an unparseable number, so callers only ever see null.
                return null;
            }
        }
    }
}
