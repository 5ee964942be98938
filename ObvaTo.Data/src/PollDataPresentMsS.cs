/*
 * Converts one record's id, row version and start time to an element named MsSeason and back.
 * TimeStart is written and read with the same fixed invariant-culture pattern, so a round trip
 * does not depend on the machine's culture.
 */
using System;
using System.Globalization;
using System.Xml.Linq;


namespace ObvaTo.Data
{
    public class PollDataPresentMsS
    {
        public const string XName = "MsSeason";
        public int Id { get; set; }
        public int RowVersion { get; set; }
        public DateTime TimeStart { get; set; }

        public XElement ToXml()
        {
            XElement xElement = new XElement(XName);
            xElement.Add(new XAttribute(nameof(Id), Id.ToString()));
            xElement.Add(new XAttribute(nameof(RowVersion), RowVersion.ToString()));
            // The pattern puts the day first, uses a 24-hour clock and keeps only whole seconds,
            // so fractions of a second and the DateTime Kind are lost.
            xElement.Add(new XAttribute(nameof(TimeStart), TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            return xElement;
        }

        public static PollDataPresentMsS FromXml(XElement xObject)
        {
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);

            return new PollDataPresentMsS
            {
                Id = int.Parse(xObject.Attribute(nameof(Id)).Value),
                RowVersion = int.Parse(xObject.Attribute(nameof(RowVersion)).Value),
                TimeStart = DateTime.ParseExact(xObject.Attribute(nameof(TimeStart)).Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            };
        }
    }
}
