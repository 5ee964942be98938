/*
 * Returns a result string and the report bytes after the base response content: the string as a
 * Result attribute, the bytes as Base64 text of a Report element.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Response:As\\SignReport")]
    public class VspSignReportResponse : VspContentResponse
    {
        public string Result { get; set; }

        public byte[] Report { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // Null values are not written, and a missing attribute or element leaves the matching
            // property null on read.
            if (Result != null)
            {
                xObject.Add(new XAttribute("Result", Result));
            }

            if (Report != null)
            {
                xObject.Add(new XElement("Report", Convert.ToBase64String(Report)));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Result")) != null)
            {
                Result = xAttribute.Value;
            }

            XElement xReport;

            if ((xReport = xObject.Element("Report")) != null)
            {
                Report = Convert.FromBase64String(xReport.Value);
            }
        }
    }
}
