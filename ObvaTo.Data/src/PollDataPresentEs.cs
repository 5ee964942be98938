/*
 * Turns an equipment-setting poll marker (Id, RowVersion, start time) into an EquipSetting XML
 * element and reads it back. It has the same layout as the EquipAssign counterpart.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public class PollDataPresentEs
    {
        public const string XName = "EquipSetting";

        public int Id { get; set; }
        public int RowVersion { get; set; }
        public DateTime TimeStart { get; set; }

        public XElement ToXml()
        {
            XElement xObject = new XElement(XName);

            xObject.Add(new XAttribute("Id", this.Id.ToString()));
            xObject.Add(new XAttribute("RowVersion", this.RowVersion.ToString()));
            // The fixed invariant-culture pattern has no fractional seconds or time zone, so a
            // round trip loses sub-second precision. The parsed value comes back with Kind
            // Unspecified.
            xObject.Add(new XAttribute("TimeStart", this.TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));

            return xObject;
        }

        public static PollDataPresentEs FromXml(XElement xObject)
        {
            // The element name must be exactly EquipSetting with no namespace. If an attribute is
            // missing, .Value throws NullReferenceException, and a malformed number or date throws
            // FormatException.
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);

            return new PollDataPresentEs
            {
                Id = Int32.Parse(xObject.Attribute("Id").Value),
                RowVersion = Int32.Parse(xObject.Attribute("RowVersion").Value),
                TimeStart = DateTime.ParseExact(xObject.Attribute("TimeStart").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            };
        }
    }


}
