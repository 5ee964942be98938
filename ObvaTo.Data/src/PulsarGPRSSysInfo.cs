/*
 * Holds the system information of a PulsarGPRS connection adapter, whose only data is AdapterId.
 * It converts to and from an XML element named PulsarGPRSSysInfo that has a single AdapterId
 * child.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// Системная информация адаптера GPRS-модема Пульсар; адаптер определяется только AdapterId.
    /// </summary>
    public class PulsarGPRSSysInfo : AdapterSysInfo
    {
        public const string XmlName = "PulsarGPRSSysInfo";

        public string AdapterId = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The key holds the PulsarGPRS group and the AdapterId; its third part is always null
            // here.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.PulsarGPRS, AdapterId, null);
        }

        public XElement ToXml()
        {
            var retXml = new XElement(XmlName);
            retXml.Add(new XElement("AdapterId", AdapterId));
            return retXml;
        }

        public static PulsarGPRSSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            // A missing AdapterId child throws NullReferenceException when Value is read.
            return new PulsarGPRSSysInfo()
            {
                AdapterId = xObject.Element("AdapterId").Value,
            };
        }
    }
}
