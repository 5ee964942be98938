/*
 * Returns a certificate as raw bytes, written after the base content as Base64 text of a
 * Certificate element and decoded back on read.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Response:As\\GetCertificates")]
    public class VspGetCertificatesResponse : VspContentResponse
    {
        public byte[] Certificate { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // A null Certificate writes no element, and reading then leaves the property null.
            if (Certificate != null)
            {
                xObject.Add(new XElement("Certificate", Convert.ToBase64String(Certificate)));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XElement xCertificate;

            if ((xCertificate = xObject.Element("Certificate")) != null)
            {
                Certificate = Convert.FromBase64String(xCertificate.Value);
            }
        }
    }
}
