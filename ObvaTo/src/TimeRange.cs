/*
 * Adds XML reading and writing to a DateTime range: Start and End become attributes of one
 * element, written in a fixed day.month.year 24-hour pattern with the invariant culture, and
 * FromXml parses the same pattern back.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo
{
    public class TimeRange : Range<DateTime>
    {
        public const string XName = "TimeRange";

        public TimeRange(DateTime start, DateTime end) : base(start, end)
        {
        }

        public XElement ToXml()
        {
            return ToXml(XName);
        }

        public XElement ToXml(string xName)
        {
            XElement xObject = new XElement(xName);
            // The pattern keeps only whole seconds, so milliseconds are lost on the way out and
            // the parsed values come back with unspecified Kind.
            xObject.Add(new XAttribute("Start", Start.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            xObject.Add(new XAttribute("End", End.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            return xObject;
        }

        public static TimeRange FromXml(XElement xObject)
        {
            return FromXml(xObject, XName);
        }

        public static TimeRange FromXml(XElement xObject, string xName)
        {
            // The element's full name, namespace included, must equal the expected one, or the
            // exception carries its local name; a missing Start or End attribute fails when .Value
            // is read.
            if (xObject.Name != xName)
                throw new ArgumentException(xObject.Name.LocalName);

            return new TimeRange(
                start: DateTime.ParseExact(xObject.Attribute("Start").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                end: DateTime.ParseExact(xObject.Attribute("End").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}
