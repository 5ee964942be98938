/*
 * Holds the port of a GPRS adapter, turns it into an adapter key for the Gprs group, and saves or
 * restores it as a small XML element with one Port child.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    public class GPRSSysInfo : AdapterSysInfo
    {
        public const string XmlName = "GPRSSysInfo";
        public int Port;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The key is built from the port alone, with null in the text identifier slot.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Gprs, null, Port);
        }
        public XElement ToXml()
        {
            var xObject = new XElement(XmlName);
            xObject.Add(new XElement("Port", Port.ToString()));
            return xObject;
        }
        public static GPRSSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName) throw new ArgumentException(xObject.Name.LocalName);
            var sysInfo = new GPRSSysInfo();
            // The Port element must be present. A blank or non-numeric value leaves Port at 0,
            // because TryParse writes 0 to its out argument when it fails.
            if (!StringHelper.IsNullOrWhiteSpace(xObject.Element("Port").Value))
                int.TryParse(xObject.Element("Port").Value, out sysInfo.Port);
            return sysInfo;
        }
    }
}
