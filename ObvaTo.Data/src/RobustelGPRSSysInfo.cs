/*
 * Holds the adapter id of a Robustel GPRS adapter, turns it into a connection adapter key, and
 * round-trips it through a RobustelSysInfo XML element that has one AdapterId child.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// Системная информация адаптера GPRS-модема Robustel; адаптер определяется только AdapterId.
    /// </summary>
    public class RobustelGPRSSysInfo : AdapterSysInfo
    {
        public const string XmlName = "RobustelSysInfo";

        public string AdapterId = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // Only the group and AdapterId form the key; the third part is left null.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Robustel, AdapterId, null);
        }

        public XElement ToXml()
        {
            var retXml = new XElement(XmlName);
            retXml.Add(new XElement("AdapterId", AdapterId));
            return retXml;
        }

        public static RobustelGPRSSysInfo FromXml(XElement xObject)
        {
            // The name is compared with no namespace, so only an unqualified RobustelSysInfo
            // element is accepted.
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            return new RobustelGPRSSysInfo()
            {
                AdapterId = xObject.Element("AdapterId").Value,
            };
        }
    }
}
