/*
 * Requests one certificate selected by node id, subject name, thumbprint and root flag, with an
 * optional password. All of these are attributes of the request element, and each is read back
 * only when present.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\GetCertificates")]
    public class VspGetCertificatesRequest : VspContentRequest
    {
        /// <summary>
        /// Defaults to 1 and keeps that value when the attribute is missing on read.
        /// </summary>
        public int SystemNodeId { get; set; } = 1;

        public string SubjectName { get; set; }

        public string Thumbprint { get; set; }

        public string Password { get; set; }

        public bool RootCertificate { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));

            if (SubjectName != null)
            {
                xObject.Add(new XAttribute("SubjectName", SubjectName));
            }

            // Written even when false, so the reader always sees it.
            xObject.Add(new XAttribute("RootCertificate", RootCertificate.ToString()));

            if (Thumbprint != null)
            {
                xObject.Add(new XAttribute("Thumbprint", Thumbprint));
            }

            if (Password != null)
            {
                // The password goes through CryptHelper.CryptStringToStringUTF8 with false here,
                // and OnFromXml calls it with true on the attribute text. A change to either flag
                // or to the helper must be made on both sides.
                xObject.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(Password, false)));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("SystemNodeId")) != null)
            {
                SystemNodeId = int.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("SubjectName")) != null)
            {
                SubjectName = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("RootCertificate")) != null)
            {
                RootCertificate = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("Thumbprint")) != null)
            {
                Thumbprint = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("Password")) != null)
            {
                Password = CryptHelper.CryptStringToStringUTF8(xAttribute.Value, true);
            }
        }
    }
}
