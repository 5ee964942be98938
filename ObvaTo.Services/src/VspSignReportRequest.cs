/*
 * Sends a report's bytes for signing together with node id, subject name, thumbprint and an
 * optional password. Scalar values go in attributes, and the report goes as Base64 text in a
 * Report element.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\SignReport")]
    public class VspSignReportRequest : VspContentRequest
    {
        /// <summary>
        /// Has no default other than 0 and is always written. OnFromXml parses its attribute
        /// without a presence check, so the attribute must be there.
        /// </summary>
        public int SystemNodeId { get; set; }

        public string SubjectName { get; set; }

        public string Thumbprint { get; set; }

        public string Password { get; set; }

        public byte[] Report { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));

            if (SubjectName != null)
            {
                xObject.Add(new XAttribute("SubjectName", SubjectName));
            }

            if (Thumbprint != null)
            {
                xObject.Add(new XAttribute("Thumbprint", Thumbprint));
            }

            if (Password != null)
            {
                // Paired with the call passing true in OnFromXml; the helper and both flags must
                // be kept in step across the two methods.
                xObject.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(Password, false)));
            }

            if (Report != null)
            {
                xObject.Add(new XElement("Report", Convert.ToBase64String(Report)));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            SystemNodeId = int.Parse(xObject.Attribute("SystemNodeId").Value);

            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("SubjectName")) != null)
            {
                SubjectName = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("Thumbprint")) != null)
            {
                Thumbprint = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("Password")) != null)
            {
                Password = CryptHelper.CryptStringToStringUTF8(xAttribute.Value, true);
            }

            XElement xReport;

            if ((xReport = xObject.Element("Report")) != null)
            {
                // FromBase64String throws a FormatException if the element text is not valid
                // Base64.
                Report = Convert.FromBase64String(xReport.Value);
            }
        }
    }
}
