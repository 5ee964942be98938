/*
 * Returns a list of VspCryptCertificate objects, each converted by its own ToXml and FromXml
 * inside a VspCryptCertificates element, after the base response content.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Response:As\\Certificates")]
    public class VspCertificatesResponse : VspContentResponse
    {
        public VspCertificatesResponse()
        {
            // Creating the list here lets OnToXml read Count and OnFromXml add items without null
            // checks.
            this.cryptCertificates = new List<VspCryptCertificate>();
        }

        public List<VspCryptCertificate> cryptCertificates { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // An empty list writes no element at all, and reading then leaves the list empty.
            if (cryptCertificates.Count > 0)
            {
                XElement xResult = new XElement("VspCryptCertificates");

                foreach (VspCryptCertificate item in cryptCertificates)
                {
                    xResult.Add(item.ToXml());
                }

                xObject.Add(xResult);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XElement xVspCryptCertificates;

            if ((xVspCryptCertificates = xObject.Element("VspCryptCertificates")) != null)
            {
                // Every child element goes to VspCryptCertificate.FromXml whatever its name, and
                // items are appended to the existing list rather than replacing it.
                foreach (XElement xVspCryptCertificate in xVspCryptCertificates.Elements())
                {
                    this.cryptCertificates.Add(VspCryptCertificate.FromXml(xVspCryptCertificate));
                }
            }
        }
    }
}
