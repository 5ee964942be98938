/*
 * Reads and writes the port settings and read flag for incoming SMS, either as prefixed entries in
 * a string dictionary or as attributes of an XML element. Load and InternalFromXml read the same
 * three values, ReadAssvSmsEnable, PortName and PortSpeed, the last two held by the base class.
 * Save and ToXml write them back in matching form.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class SmsAssvProperties : BaseSmsProperties
    {
        public bool ReadAssvSmsEnable { get; set; }

        public void Load(string prefix, Dictionary<string, string> properties)
        {
            string property = null;

            // A full PortName wins. Otherwise a bare Port value becomes a name, so "3" becomes
            // "COM3". Save never writes the Port key, so the old form is replaced on the next
            // save.
            if (properties.TryGetValue(prefix + ".PortName", out property))
                PortName = property;
            else if (properties.TryGetValue(prefix + ".Port", out property))
                PortName = "COM" + property;

            // int.Parse and bool.Parse throw FormatException on malformed text; a missing key
            // leaves the current value.
            if (properties.TryGetValue(prefix + ".PortSpeed", out property))
                PortSpeed = int.Parse(property);

            if (properties.TryGetValue(prefix + ".ReadAssvSmsEnable", out property))
                ReadAssvSmsEnable = bool.Parse(property);
        }

        public void Save(string prefix, Dictionary<string, string> properties)
        {
            properties[prefix + ".ReadAssvSmsEnable"] = ReadAssvSmsEnable.ToString();

            // A blank PortName is left out, so a later Load finds no PortName key.
            if (!string.IsNullOrWhiteSpace(PortName))
                properties[prefix + ".PortName"] = PortName;

            properties[prefix + ".PortSpeed"] = PortSpeed.ToString();
        }

        private void InternalFromXml(XElement xObject)
        {
            if (xObject.TryGetAttributeValue(nameof(ReadAssvSmsEnable), out string s))
                ReadAssvSmsEnable = bool.Parse(s);

            if (xObject.TryGetAttributeValue(nameof(PortName), out s))
                PortName = s;
            else if (xObject.TryGetAttributeValue("Port", out s))
                PortName = "COM" + s;

            if (xObject.TryGetAttributeValue(nameof(PortSpeed), out s))
                PortSpeed = int.Parse(s);
        }

        public static SmsAssvProperties FromXml(XElement xObject)
        {
            // Only an element named exactly RootName, with no XML namespace, is accepted; any
            // other throws ArgumentException carrying the element's local name.
            if (xObject.Name != RootName)
                throw new ArgumentException(xObject.Name.LocalName);
            var properties = new SmsAssvProperties();
            properties.InternalFromXml(xObject);
            return properties;
        }

        public XElement ToXml()
        {
            var xProperties = new XElement(RootName);
            xProperties.Add(new XAttribute(nameof(ReadAssvSmsEnable), ReadAssvSmsEnable));

            if (!string.IsNullOrWhiteSpace(PortName))
                xProperties.Add(new XAttribute(nameof(PortName), PortName));

            xProperties.Add(new XAttribute(nameof(PortSpeed), PortSpeed));

            return xProperties;
        }

        public static string RootName = nameof(SmsAssvProperties);
    }
}
