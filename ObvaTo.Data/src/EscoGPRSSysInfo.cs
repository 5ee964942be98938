/*
 * Holds the id of one GPRS adapter, turns it into a connection adapter key, and saves or loads it
 * as an XML element with a single AdapterId child.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    #region EscoGPRSSysInfo -------------------------------------------

    public class EscoGPRSSysInfo : AdapterSysInfo
    {
        public const string XmlName = "EscoGPRSSysInfo";

        public string AdapterId = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.EscoGPRS, AdapterId);
        }

        public XElement ToXml()
        {
            var result = new XElement(XmlName);
            result.Add(new XElement(nameof(AdapterId), AdapterId.ToString()));

            return result;
        }

        public static EscoGPRSSysInfo FromXml(XElement xObject)
        {
            // Any element not named EscoGPRSSysInfo is rejected with its local name in the
            // exception. A missing AdapterId child makes Element return null, so reading Value
            // throws.
            if (xObject.Name != XmlName)
                throw new ArgumentException(xObject.Name.LocalName);

            EscoGPRSSysInfo result;
            result = new()
            {
                AdapterId = xObject.Element(nameof(AdapterId)).Value,
            };

            return result;
        }
    }

    #endregion ---------------------------------------------------------
}
