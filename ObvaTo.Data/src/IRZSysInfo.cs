/*
 * Carries an iRZ adapter's imei and encapsulation flag, builds the iRZ adapter key from the imei
 * with no port, and round-trips these two values through XML.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    public class iRZSysInfo : AdapterSysInfo
    {
        public const string XmlName = "iRZSysInfo";
        public string imei = string.Empty;
        public bool encapsulation;
        /// <summary>
        /// ToXml never writes data or position, so an instance read back through FromXml has them
        /// at their defaults.
        /// </summary>
        public byte[] data;
        public int position;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.iRZ, imei, null);
        }
        public XElement ToXml()
        {
            var xObject = new XElement(XmlName);
            xObject.Add(new XElement("imei", imei.ToString()));
            xObject.Add(new XElement("encapsulation", encapsulation.ToString()));
            return xObject;
        }
        public static iRZSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName) throw new ArgumentException(xObject.Name.LocalName);
            var sysInfo = new iRZSysInfo();
            sysInfo.imei = xObject.Element("imei").Value;
            bool result;
            // bool.ToString writes True or False, which TryParse reads back; any other text leaves
            // encapsulation false.
            if (bool.TryParse(xObject.Element("encapsulation").Value, out result)) sysInfo.encapsulation = result;
            return sysInfo;
        }
    }
}
