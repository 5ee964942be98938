/*
 * Holds the IMEI of a GPRS adapter, turns it into a connection key and round-trips it through an
 * XML element named XmlName.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о варианте исполнения и настройках
    /// </summary>
    public class Eldis1203GPRSSysInfo : AdapterSysInfo
    {
        #region Xml

        public const string XmlName = "Eldis1203GPRSSysInfo";

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The key is built from the Eldis1203GPRS group and the IMEI, with null as its third
            // part.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Eldis1203GPRS, this.IMEI, null);
        }

        public XElement ToXml()
        {
            XElement xObject = null;

            xObject = new XElement(XmlName);
            // An empty IMEI writes no child element, and FromXml then leaves the field at its
            // empty default, so the round trip keeps the value.
            if (this.IMEI != string.Empty)
            {
                xObject.Add(new XElement(nameof(this.IMEI), this.IMEI.ToString()));
            }

            return xObject;
        }

        public static Eldis1203GPRSSysInfo FromXml(XElement xObject)
        {
            // Any root name other than XmlName is rejected, with that name's local part as the
            // exception message.
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            Eldis1203GPRSSysInfo eldis1203EthernetSysInfo = new Eldis1203GPRSSysInfo();

            if (xObject.Element(nameof(eldis1203EthernetSysInfo.IMEI)) != null)
            {
                eldis1203EthernetSysInfo.IMEI = xObject.Element(nameof(eldis1203EthernetSysInfo.IMEI)).Value;
            }

            return eldis1203EthernetSysInfo;
        }

        #endregion

        public string IMEI = string.Empty;
    }
}
