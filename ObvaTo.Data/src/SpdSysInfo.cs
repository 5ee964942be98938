/*
 * Holds an adapter's identity and clock read from a raw reply buffer, gives it a connection key in
 * the Spd group, and round-trips it through XML.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    public class SpdSysInfo : AdapterSysInfo
    {
        public const string XmlName = "SpdSysInfo";

        public string Id { get; private set; } = string.Empty;

        public DateTime Time { get; private set; }

        public byte DriverType { get; set; }

        public static SpdSysInfo Parse(byte[] buffer)
        {
            // Reads a little-endian int from bytes 7 to 10, so the buffer must hold at least 11
            // bytes. Values above 99999999 are capped to it.
            int serial = buffer[7] + (buffer[8] << 8) + (buffer[9] << 16) + (buffer[10] << 24);
            if (serial > 99999999)
            {
                serial = 99999999;
            }
            // Reads bytes 3 to 6, little-endian, as a uint, so a high top byte cannot make the
            // value negative.
            uint timeStatus = buffer[3] + ((uint)buffer[4] << 8) + ((uint)buffer[5] << 16) + ((uint)buffer[6] << 24);
            // Parse never sets DriverType, so it stays 0.
            SpdSysInfo spdSysInfo = new SpdSysInfo()
            {
                Id = serial.ToString(),
                Time = EquipTypeHelper.UnixTimeStampToDateTime(timeStatus),
            };
            return spdSysInfo;
        }

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Spd, this.Id);
        }

        public XElement ToXml()
        {
            XElement xElement = new XElement(XmlName);
            xElement.Add(new XElement(nameof(this.Id), this.Id));
            // Uses a fixed invariant-culture format that FromXml parses back; seconds survive, but
            // fractions of a second are lost.
            xElement.Add(new XElement(nameof(this.Time), this.Time.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
            xElement.Add(new XElement(nameof(this.DriverType), this.DriverType.ToString()));
            return xElement;
        }

        public static SpdSysInfo FromXml(XElement xObject)
        {
            if (xObject.Name != XmlName)
            {
                // The wrong root name becomes the exception message. A missing child element makes
                // Element return null, and the Value access then throws NullReferenceException.
                throw new ArgumentException(xObject.Name.LocalName);
            }
            SpdSysInfo adapterProperties = new SpdSysInfo()
            {
                Id = xObject.Element(nameof(Id)).Value,
                Time = DateTime.ParseExact(xObject.Element(nameof(Time)).Value, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                DriverType = byte.Parse(xObject.Element(nameof(DriverType)).Value),
            };
            return adapterProperties;
        }
    }
}
