/*
 * Round-trips a user, a domain and a password through one XML element, storing each value as an
 * attribute named after its property. ToXml builds the element and FromXml reads it back. Both use
 * XName as the element name unless a name is passed in. FromXml refuses an element whose name
 * differs, throwing ArgumentException with that element's local name.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class DomainUpdateProperties
    {
        #region ==================== Constants


        /// <summary>
        /// Static but not readonly, so assigning it changes the element name used by both
        /// parameterless ToXml and FromXml.
        /// </summary>
        public static string XName = "Domain.UpdateProperties";


        #endregion

        #region ==================== Properties


        public String User { get; set; }
        public String Domain { get; set; }
        public String Password { get; set; }


        #endregion

        #region ==================== Methods (Xml)


        public XElement ToXml()
        {
            return ToXml(XName);
        }
        /// <summary>
        /// A null property makes the XAttribute constructor throw ArgumentNullException, so all
        /// three values must be set before calling.
        /// </summary>
        public XElement ToXml(string xName)
        {
            var result = new XElement(xName);
            result.Add(new XAttribute(nameof(Domain), Domain));
            result.Add(new XAttribute(nameof(User), User));
            result.Add(new XAttribute(nameof(Password), Password));
            return result;
        }
        public static DomainUpdateProperties FromXml(XElement xObject)
        {
            return FromXml(xObject, XName);
        }
        /// <summary>
        /// A missing attribute makes Attribute(...) return null, so reading .Value throws
        /// NullReferenceException rather than ArgumentException.
        /// </summary>
        public static DomainUpdateProperties FromXml(XElement xObject, string xName)
        {
            // проверить
            if (xObject.Name != xName) throw new ArgumentException(xObject.Name.LocalName);

            // создать объект
            var result = new DomainUpdateProperties()
            {
                Domain = xObject.Attribute(nameof(Domain)).Value,
                User = xObject.Attribute(nameof(User)).Value,
                Password = xObject.Attribute(nameof(Password)).Value,
            };
            return result;
        }


        #endregion
    }
}
