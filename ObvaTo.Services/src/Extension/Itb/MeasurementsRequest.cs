/*
 * Carries a request for measurements over a time range from a list of metering points and converts
 * it to and from XML. ToString writes the flag as a root attribute, then the range, optional
 * credentials and one MeteringPoint element per entry. Parse reads the same layout back into a new
 * instance. The two methods must agree on element names and on the fixed date pattern, or a
 * written request will not parse back.
 */
namespace ObvaTo.Services.Extension.Itb
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Linq;

    public class MeasurementsRequest : RequestBase
    {
        public const string RootName = "MeasurementsRequest";

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<MeteringPointRequest> MeteringPoints { get; set; }

        public bool IsReturnTotalValues;

        /// <summary>
        /// Starts with the flag false and an empty list, so Parse and other callers can add points
        /// without a null check.
        /// </summary>
        public MeasurementsRequest()
        {
            this.IsReturnTotalValues = false;
            this.MeteringPoints = new List<MeteringPointRequest>();
        }

        public override string ToString()
        {
            XNamespace xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            XDeclaration xDeclaration = new XDeclaration("1.0", "utf-16", null);

            // The element is built before the document and has no parent when passed in, so the
            // document attaches this same object and the elements added after the document is
            // created still reach the output.
            XElement element = new XElement(RootName);
            element.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            element.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            // A bool attribute is written as lowercase true or false, which Boolean.Parse in Parse
            // accepts.
            element.Add(new XAttribute("IsReturnTotalValues", this.IsReturnTotalValues));

            var xDocument = new XDocument(xDeclaration, element);

            // Dates use the invariant culture and a pattern with whole seconds and no zone, so a
            // time of 10:15:30.750 is written as 10:15:30 and parses back without the fraction and
            // with an unspecified kind.
            element.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            element.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
            // Credentials are written only when VspCommonHelper.IsNullOrDefaultValue reports
            // false, so an unset login produces no element at all.
            if (!VspCommonHelper.IsNullOrDefaultValue(this.Login))
            {
                element.Add(new XElement("Login", this.Login));
            }

            if (!VspCommonHelper.IsNullOrDefaultValue(this.Password))
            {
                element.Add(new XElement("Password", this.Password));
            }

            foreach (var item in MeteringPoints)
            {
                var meteringPoint = new XElement("MeteringPoint");
                meteringPoint.Add(new XAttribute("MeteringPointCode", item.Key.MeteringPointCode));
                meteringPoint.Add(new XAttribute("FactoryNumber", item.Key.FactoryNumber));
                meteringPoint.Add(new XAttribute("HouseCode", item.Key.HouseCode));

                meteringPoint.Add(new XElement("ArchiveType", item.ArchiveType));
                meteringPoint.Add(new XElement("ResourceCode", item.ResourceCode));

                var parameters = new XElement("Parameters");
                // Only each parameter's name is sent, and each becomes a Parameter element holding
                // a single Name child.
                foreach (var parameter in item.Parameters)
                {
                    parameters.Add(new XElement("Parameter", new XElement("Name", parameter.Name)));
                }

                meteringPoint.Add(parameters);

                element.Add(meteringPoint);
            }

            return xDocument.ToStringWithDeclaration();
        }

        public static MeasurementsRequest Parse(string str)
        {
            try
            {
                // Every failure inside the try ends in the catch and yields null rather than a
                // partly filled request. This covers malformed XML, a missing required element or
                // attribute, and a number or date that does not parse.
                var xDocument = XElement.Parse(str);

                if (xDocument.Name != RootName)
                {
                    return null;
                }

                MeasurementsRequest measurementsRequest = new MeasurementsRequest();

                if (xDocument.Attribute("IsReturnTotalValues") != null)
                {
                    measurementsRequest.IsReturnTotalValues = Boolean.Parse(xDocument.Attribute("IsReturnTotalValues").Value);
                }

                measurementsRequest.BeginDate = DateTime.ParseExact(xDocument.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                measurementsRequest.EndDate = DateTime.ParseExact(xDocument.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

                // A self-closing Login element is skipped. An element with a start and end tag but
                // no text is not empty in IsEmpty's sense, so it sets Login to an empty string.
                if (!VspCommonHelper.IsNullOrDefaultValue(xDocument.Element("Login"))
                    && !xDocument.Element("Login").IsEmpty)
                {
                    measurementsRequest.Login = xDocument.Element("Login").Value;
                }

                if (!VspCommonHelper.IsNullOrDefaultValue(xDocument.Element("Password"))
                    && !xDocument.Element("Password").IsEmpty)
                {
                    measurementsRequest.Password = xDocument.Element("Password").Value;
                }

                MeteringPointRequest mp = null;
                foreach (var item in xDocument.Elements("MeteringPoint"))
                {
                    // The MeteringPointCode, FactoryNumber and HouseCode attributes are all
                    // required here; a missing or non-numeric one throws and the whole parse
                    // returns null.
                    mp = new MeteringPointRequest();
                    mp.Key = new MeteringPointKey()
                    {
                        MeteringPointCode = int.Parse(item.Attribute("MeteringPointCode").Value),
                        FactoryNumber = item.Attribute("FactoryNumber").Value,
                        HouseCode = Int32.Parse(item.Attribute("HouseCode").Value),
                    };

                    mp.ArchiveType = item.Element("ArchiveType").Value;
                    mp.ResourceCode = int.Parse(item.Element("ResourceCode").Value);

                    var parameters = item.Element("Parameters");
                    if (!VspCommonHelper.IsNullOrDefaultValue(parameters))
                    {
                        foreach (XElement parElement in parameters.Elements("Parameter"))
                        {
                            mp.Parameters.Add(new Parameter()
                            {
                                Name = parElement.Element("Name").Value
                            });
                        }
                    }
                    #region Для совместимости с 3.x
                    // When the Parameters element is absent or lists no Parameter children, the
                    // point gets a fixed set of nine names instead of none. For example, an input
                    // with an empty Parameters element still asks for V, M, MU, Q, VNR, VOS, T, PA
                    // and W.
                    if (VspCommonHelper.IsNullOrDefaultValue(parameters) || mp.Parameters.Count == 0)
                    {
                        mp.Parameters.Add(new Parameter() { Name = "V" });//объем
                        mp.Parameters.Add(new Parameter() { Name = "M" });//масса
                        mp.Parameters.Add(new Parameter() { Name = "MU" });//масса с уч.условий
                        mp.Parameters.Add(new Parameter() { Name = "Q" });//энергия
                        mp.Parameters.Add(new Parameter() { Name = "VNR" });//v норм
                        mp.Parameters.Add(new Parameter() { Name = "VOS" });//v ос
                        mp.Parameters.Add(new Parameter() { Name = "T" });//температура
                        mp.Parameters.Add(new Parameter() { Name = "PA" });//давление
                        mp.Parameters.Add(new Parameter() { Name = "W" });//скорость
                    }
                    #endregion

                    measurementsRequest.MeteringPoints.Add(mp);
                }

                return measurementsRequest;
            }
            catch
            {
                return null;
            }
        }
    }
}
