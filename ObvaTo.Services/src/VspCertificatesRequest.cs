/*
 * Asks for certificates by node id, optional subject name and a root flag, stored as attributes of
 * the request element. Reading restores each value only when its attribute is present.
 */
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\Certificates")]
    public class VspCertificatesRequest : VspContentRequest
    {
        /// <summary>
        /// Defaults to 1, and stays 1 after reading when the SystemNodeId attribute is absent.
        /// </summary>
        public int SystemNodeId { get; set; } = 1;

        public string SubjectName { get; set; }

        public bool RootCertificate { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));

            if (SubjectName != null)
            {
                xObject.Add(new XAttribute("SubjectName", SubjectName));
            }

            // Always written, as True or False from bool.ToString, and bool.Parse reads it back.
            xObject.Add(new XAttribute("RootCertificate", RootCertificate.ToString()));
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
        }
    }
}
