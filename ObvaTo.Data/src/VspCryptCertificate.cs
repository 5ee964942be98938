/*
 * Describes a certificate by subject, issuer, expiry and thumbprint, and converts it to and from a
 * single XML element whose attributes carry those fields. ToXml and FromXml reverse each other for
 * what they store: unset fields are left out on writing and stay at their defaults on reading.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class VspCryptCertificate
    {
        public const string XName = "VspCryptCertificate";

        public string SubjectName { get; set; }

        public string IssuerName { get; set; }

        public DateTime NotAfter { get; set; }

        public string Thumbprint { get; set; }

        public XElement ToXml()
        {
            XElement xeObj = new XElement(XName);

            // DateTime.MinValue counts as unset. The invariant day.month.year hour:minute:second
            // format drops fractions of a second and the DateTime kind, so a round trip loses
            // both.
            if (NotAfter != DateTime.MinValue)
            {
                xeObj.Add(new XAttribute("NotAfter", NotAfter.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }

            if (SubjectName != null)
            {
                xeObj.Add(new XAttribute("SubjectName", SubjectName));
            }

            if (IssuerName != null)
            {
                xeObj.Add(new XAttribute("IssuerName", IssuerName));
            }

            if (Thumbprint != null)
            {
                xeObj.Add(new XAttribute("Thumbprint", Thumbprint));
            }

            return xeObj;
        }

        public static VspCryptCertificate FromXml(XElement xObject)
        {
            // The element name must match with no namespace; otherwise an ArgumentException
            // carrying the element's local name is thrown.
            if (xObject.Name != XName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            XAttribute xa;
            VspCryptCertificate vspObject = new VspCryptCertificate();

            if ((xa = xObject.Attribute("SubjectName")) != null)
            {
                vspObject.SubjectName = xa.Value;
            }

            if ((xa = xObject.Attribute("IssuerName")) != null)
            {
                vspObject.IssuerName = xa.Value;
            }

            if ((xa = xObject.Attribute("Thumbprint")) != null)
            {
                vspObject.Thumbprint = xa.Value;
            }

            if ((xa = xObject.Attribute("NotAfter")) != null)
            {
                // The value must be in exactly the format ToXml writes; otherwise ParseExact
                // throws FormatException.
                vspObject.NotAfter = DateTime.ParseExact(xa.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }

            return vspObject;
        }
    }
}
