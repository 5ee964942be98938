/*
 * Holds port, modem, modem pool, part-count and notification settings for SMS, and moves them to
 * and from prefixed dictionary entries and XML attributes. Load and InternalFromXml accept the
 * same values and the same Port fallback. Save and ToXml write them back in matching form, so a
 * loaded object saved again gives the same keys, except that a Port value is rewritten as
 * PortName.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class SmsProperties : BaseSmsProperties
    {
        /// <summary>
        /// Used when no MaxPartCount is stored.
        /// </summary>
        public const int DefaultMessageSmsPartCount = 5;

        /// <summary>
        /// Null means not set. Load leaves these null when the key is absent, and Save and ToXml
        /// skip them while null.
        /// </summary>
        public int? ModemId { get; set; }
        public int? ModemPoolId { get; set; }

        /// <summary>
        /// Stored under MaxPartCount in both the dictionary and XML, not under this property's
        /// name.
        /// </summary>
        public int MessageSmsPartCount { get; set; } = DefaultMessageSmsPartCount;

        public bool NotificationTextSend { get; set; }

        public void Load(string prefix, Dictionary<string, string> properties)
        {
            string property = null;

            // A bare Port value such as "2" becomes "COM2" only when no PortName key exists.
            if (properties.TryGetValue(prefix + ".PortName", out property))
                PortName = property;
            else if (properties.TryGetValue(prefix + ".Port", out property))
                PortName = "COM" + property;

            if (properties.TryGetValue(prefix + ".ModemId", out property))
                ModemId = int.Parse(property);

            if (properties.TryGetValue(prefix + ".ModemPoolId", out property))
                ModemPoolId = int.Parse(property);

            if (properties.TryGetValue(prefix + ".MaxPartCount", out property))
                MessageSmsPartCount = int.Parse(property);

            if (properties.TryGetValue(prefix + ".PortSpeed", out property))
                PortSpeed = int.Parse(property);

            if (properties.TryGetValue(prefix + ".NotificationTextSend", out property))
                NotificationTextSend = bool.Parse(property);
        }

        public void Save(string prefix, Dictionary<string, string> properties)
        {
            if (!string.IsNullOrWhiteSpace(PortName))
                properties[prefix + ".PortName"] = PortName;

            if (ModemId.HasValue)
                properties[prefix + ".ModemId"] = ModemId.Value.ToString();

            if (ModemPoolId.HasValue)
                properties[prefix + ".ModemPoolId"] = ModemPoolId.Value.ToString();

            // Part count, port speed and the notification flag are always written, even at default
            // values, while the port name and ids are written only when present.
            properties[prefix + ".MaxPartCount"] = MessageSmsPartCount.ToString();

            properties[prefix + ".PortSpeed"] = PortSpeed.ToString();

            properties[prefix + ".NotificationTextSend"] = NotificationTextSend.ToString();
        }

        private void InternalFromXml(XElement xObject)
        {
            if (xObject.TryGetAttributeValue(nameof(PortName), out string s))
                PortName = s;
            else if (xObject.TryGetAttributeValue("Port", out s))
                PortName = "COM" + s;

            if (xObject.TryGetAttributeValue(nameof(ModemId), out s))
                ModemId = int.Parse(s);

            if (xObject.TryGetAttributeValue(nameof(ModemPoolId), out s))
                ModemPoolId = int.Parse(s);

            // This literal attribute name must stay in step with ToXml, which writes the same
            // name.
            if (xObject.TryGetAttributeValue("MaxPartCount", out s))
                MessageSmsPartCount = int.Parse(s);

            if (xObject.TryGetAttributeValue(nameof(PortSpeed), out s))
                PortSpeed = int.Parse(s);

            if (xObject.TryGetAttributeValue(nameof(NotificationTextSend), out s))
                NotificationTextSend = bool.Parse(s);
        }

        public static SmsProperties FromXml(XElement xObject)
        {
            // Rejects any element whose name is not RootName by throwing ArgumentException with
            // its local name.
            if (xObject.Name != RootName)
                throw new ArgumentException(xObject.Name.LocalName);
            var properties = new SmsProperties();
            properties.InternalFromXml(xObject);
            return properties;
        }

        public XElement ToXml()
        {
            var xProperties = new XElement(RootName);

            if (!string.IsNullOrWhiteSpace(PortName))
                xProperties.Add(new XAttribute(nameof(PortName), PortName));

            if (ModemId.HasValue)
                xProperties.Add(new XAttribute(nameof(ModemId), ModemId.Value));

            if (ModemPoolId.HasValue)
                xProperties.Add(new XAttribute(nameof(ModemPoolId), ModemPoolId.Value));

            xProperties.Add(new XAttribute("MaxPartCount", MessageSmsPartCount));

            xProperties.Add(new XAttribute(nameof(PortSpeed), PortSpeed));

            xProperties.Add(new XAttribute(nameof(NotificationTextSend), NotificationTextSend));

            return xProperties;
        }
                
        /// <summary>
        /// Differs from the class name, so FromXml rejects an element named SmsProperties.
        /// </summary>
        public static string RootName = "SMSProperties";
    }
}
