/*
 * A range of TimeSpan values that can round-trip through an XML element and can test times of day
 * across midnight. ToXml and FromXml use the invariant "c" format for both attributes, for example
 * "08:30:00", so a saved element parses back to equal values.
 */
namespace ObvaTo;

using System;
using System.Globalization;
using System.Xml.Linq;

public class TimeSpanRange : Range<TimeSpan>
{
    public const string XName = nameof(TimeSpanRange);

    public TimeSpanRange(TimeSpan start, TimeSpan end)
        : base(start, end)
    {
    }

    public XElement ToXml()
    {
        return ToXml(XName);
    }

    public XElement ToXml(string xName)
    {
        var x = new XElement(xName);
        x.Add(new XAttribute("Start", Start.ToString("c", CultureInfo.InvariantCulture)));
        x.Add(new XAttribute("End", End.ToString("c", CultureInfo.InvariantCulture)));

        return x;
    }

    public bool ContainsEx(TimeSpan other)
    {
        // Drops days and fractions of a second, keeping only hours, minutes and seconds.
        other = new TimeSpan(other.Hours, other.Minutes, other.Seconds);

        bool result;
        // Decides the wrap by hours and minutes only. A start at or before the end is a plain
        // range, while a start after the end crosses midnight.
        if (Start.Hours < End.Hours || Start.Hours == End.Hours && Start.Minutes <= End.Minutes)
        {
            result = Start <= other && other <= End;
        }
        else
        {
            // With Start 22:00 and End 06:00, both 23:00 and 05:00 are inside, while 12:00 is not.
            result = Start <= other || other <= End;
        }

        return result;
    }

    public bool ContainsEx(TimeSpanRange other)
    {
        // Only the two endpoints are tested, not the span between them.
        return ContainsEx(other.Start) && ContainsEx(other.End);
    }

    public static TimeSpanRange FromXml(XElement xObject)
    {
        return FromXml(xObject, XName);
    }

    public static TimeSpanRange FromXml(XElement xObject, string xName)
    {
        // A wrong element name throws ArgumentException carrying that name. A missing attribute
        // throws when its Value is read.
        if (xObject.Name != xName)
        {
            throw new ArgumentException(xObject.Name.LocalName);
        }

        return new TimeSpanRange(
            TimeSpan.ParseExact(xObject.Attribute("Start")!.Value, "c", CultureInfo.InvariantCulture),
            TimeSpan.ParseExact(xObject.Attribute("End")!.Value, "c", CultureInfo.InvariantCulture));
    }
}
