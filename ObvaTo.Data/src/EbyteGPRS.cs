/*
 * Adapter system-info types that each build a ConnectionAdapterKey from one identifier and
 * round-trip only that identifier through XML. EbyteGPRSSysInfo keys on AdapterId in the Ebyte
 * group, and the two LERS types key on serial in Lers_Plus and Lers_Lite. ToXml writes an element
 * named by the class's XmlName with that one child. FromXml rejects any other element name before
 * reading the child back, so all other fields come back empty.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    public class EbyteGPRSSysInfo : AdapterSysInfo
    {
        /// <summary>
        /// Shared by ToXml and FromXml. On a mismatch, FromXml throws ArgumentException carrying
        /// the actual local name.
        /// </summary>
        public const string XmlName = "EbyteGPRSSysInfo";

        public string AdapterId = string.Empty;
        /// <summary>
        /// StringId and HexId are not part of either the key or the XML form.
        /// </summary>
        public string StringId = string.Empty;
        public string HexId = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The third key argument is always null, so only the group and AdapterId distinguish
            // Ebyte adapters.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Ebyte, AdapterId, null);
        }

        public XElement ToXml()
        {
            var retXml = new XElement(XmlName);
            retXml.Add(new XElement("AdapterId", AdapterId.ToString()));
            return retXml;
        }

        public static EbyteGPRSSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            // A missing AdapterId child makes Element return null, and reading Value then throws
            // NullReferenceException.
            return new EbyteGPRSSysInfo()
            {
                AdapterId = xObject.Element("AdapterId").Value,
            };
        }
    }

    public class LersPlusSysInfo : AdapterSysInfo
    {
        public const string XmlName = "LersPlusSysInfo";

        /// <summary>
        /// Only serial is used by the key and the XML; no member here reads the other fields.
        /// </summary>
        public string serial = string.Empty;
        public string code = string.Empty;
        public string reason = string.Empty;
        public string versionOS = string.Empty;
        public string versionSoftware = string.Empty;
        public string versionHardware = string.Empty;
        public string mobileOperator = string.Empty;
        public string signalLevel = string.Empty;
        public string settingPort = string.Empty;
        public string defaultPort = string.Empty;
        public string imei = string.Empty;
        public string location = string.Empty;
        public string identSIM = string.Empty;
        public string group = string.Empty;
        public string balance = string.Empty;
        public string time = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // Plus and Lite devices with the same serial still pass different group values to
            // their keys.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Lers_Plus, serial, null);
        }

        public XElement ToXml()
        {
            var retXml = new XElement(XmlName);
            retXml.Add(new XElement("serial", serial.ToString()));
            return retXml;
        }

        public static LersPlusSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            // As with the Ebyte type, a missing serial child throws NullReferenceException.
            return new LersPlusSysInfo()
            {
                serial = xObject.Element("serial").Value,
            };
        }
    }

    /// <summary>
    /// Same fields and XML shape as LersPlusSysInfo, but with a different XmlName and key group, so
    /// each FromXml accepts only its own element name.
    /// </summary>
    public class LersLiteSysInfo : AdapterSysInfo
    {
        public const string XmlName = "LersLiteSysInfo";

        public string serial = string.Empty;
        public string code = string.Empty;
        public string reason = string.Empty;
        public string versionOS = string.Empty;
        public string versionSoftware = string.Empty;
        public string versionHardware = string.Empty;
        public string mobileOperator = string.Empty;
        public string signalLevel = string.Empty;
        public string settingPort = string.Empty;
        public string defaultPort = string.Empty;
        public string imei = string.Empty;
        public string location = string.Empty;
        public string identSIM = string.Empty;
        public string group = string.Empty;
        public string balance = string.Empty;
        public string time = string.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Lers_Lite, serial, null);
        }

        public XElement ToXml()
        {
            var retXml = new XElement(XmlName);
            retXml.Add(new XElement("serial", serial.ToString()));
            return retXml;
        }

        public static LersLiteSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            return new LersLiteSysInfo()
            {
                serial = xObject.Element("serial").Value,
            };
        }
    }
}
