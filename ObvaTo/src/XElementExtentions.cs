/*
 * Reads typed values from child elements and attributes of an XElement in two styles. The Get
 * methods expect the node to exist and its text to parse, and let the exception escape if not. The
 * Try methods return false for a missing node or unparsable text, leaving the out value at its
 * default. Each typed Try overload first gets the raw text through the string overload of the same
 * kind, then parses it.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

namespace ObvaTo
{
    public static class XElementExtentions
    {
        public static DateTime GetElementValueDateTime(this XElement root, string name, params string[] formats)
        {
            // The text must match one of the given formats exactly under the invariant culture; a
            // missing element makes the .Value access throw instead of giving a default.
            return DateTime.ParseExact(root.Element(name).Value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static bool GetElementValueBoolen(this XElement root, string name)
        {
            return Boolean.Parse(root.Element(name).Value);
        }

        public static double GetElementValueDouble(this XElement root, string name)
        {
            // Doubles are parsed with the invariant culture, so "1.5" reads the same whatever the
            // machine's regional settings are.
            return Double.Parse(root.Element(name).Value, CultureInfo.InvariantCulture);
        }

        public static Int32 GetElementValueInt(this XElement root, string name)
        {
            // Unlike the double readers, integers are parsed with the current culture.
            return Int32.Parse(root.Element(name).Value);
        }

        public static string GetElementValue(this XElement root, string name)
        {
            // The lookup matches the full XName, so a child in a namespace is not found by a plain
            // name; Value joins the text of all descendants.
            return root.Element(name).Value;
        }

        public static DateTime GetAttributeValueDateTime(this XElement root, string name, params string[] formats)
        {
            return DateTime.ParseExact(root.Attribute(name).Value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public static bool GetAttributeValueBoolen(this XElement root, string name)
        {
            return Boolean.Parse(root.Attribute(name).Value);
        }

        public static double GetAttributeValueDouble(this XElement root, string name)
        {
            return Double.Parse(root.Attribute(name).Value, CultureInfo.InvariantCulture);
        }

        public static Int32 GetAttributeValueInt(this XElement root, string name)
        {
            return Int32.Parse(root.Attribute(name).Value);
        }

        public static string GetAttributeValue(this XElement root, string name)
        {
            return root.Attribute(name).Value;
        }

        public static bool TryGetElementValue(this XElement root, string name, out DateTime value, params string[] formats)
        {
            // The out value is set first because the early return below must leave it assigned; if
            // parsing fails, TryParseExact sets it back to default as well.
            value = default(DateTime);

            string input;
            if (!TryGetElementValue(root, name, out input))
                return false;

            return DateTime.TryParseExact(input, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        public static bool TryGetElementValue(this XElement root, string name, out bool value)
        {
            value = default(bool);

            string input;
            if (!TryGetElementValue(root, name, out input))
                return false;

            return Boolean.TryParse(input, out value);
        }

        public static bool TryGetElementValue(this XElement root, string name, out double value)
        {
            value = default(double);
            
            string input;
            if (!TryGetElementValue(root, name, out input))
                return false;

            // NumberStyles.Any accepts more than the Get reader does, for example parentheses for
            // a negative number, so "(5)" gives -5 here but fails in GetElementValueDouble.
            return Double.TryParse(input, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryGetElementValue(this XElement root, string name, out Int32 value)
        {
            value = default(Int32);

            string input;
            if (!TryGetElementValue(root, name, out input))
                return false;

            // Uses the current culture, like GetElementValueInt.
            return Int32.TryParse(input, out value);
        }

        public static bool TryGetElementValue(this XElement root, string name, out string value)
        {
            value = null;

            var element = root.Element(name);
            if (element != null)
                value = element.Value;

            // Success means only that the element exists: an empty element gives "" and true, and
            // the typed overloads then fail when they parse it.
            return element != null;
        }

        public static bool TryGetAttributeValue(this XElement root, string name, out DateTime value, params string[] formats)
        {
            value = default(DateTime);

            string input;
            if (!TryGetAttributeValue(root, name, out input))
                return false;

            return DateTime.TryParseExact(input, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        public static bool TryGetAttributeValue(this XElement root, string name, out bool value)
        {
            value = default(bool);

            string input;
            if (!TryGetAttributeValue(root, name, out input))
                return false;

            return Boolean.TryParse(input, out value);
        }

        public static bool TryGetAttributeValue(this XElement root, string name, out double value)
        {
            value = default(double);

            string input;
            if (!TryGetAttributeValue(root, name, out input))
                return false;

            // Uses the same wider NumberStyles.Any parsing as the element overload.
            return Double.TryParse(input, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        public static bool TryGetAttributeValue(this XElement root, string name, out Int32 value)
        {
            value = default(Int32);

            string input;
            if (!TryGetAttributeValue(root, name, out input))
                return false;

            return Int32.TryParse(input, out value);
        }

        public static bool TryGetAttributeValue(this XElement root, string name, out string value)
        {
            value = null;

            var element = root.Attribute(name);
            if (element != null)
                value = element.Value;

            // Follows the same rule as the element form: the result is true whenever the attribute
            // exists, even if its value is empty.
            return element != null;
        }

        public static bool TryGetElement(this XElement root, string name, out XElement xElement)
        {
            // xElement is null when no child has that name.
            xElement = root.Element(name);
            return xElement != null;
        }

        public static IEnumerable<XElement> ElementsByLocalName(this XElement root, string localName)
        {
            // Compares only the local name, so children in any namespace match; only direct
            // children are searched, and the filter runs lazily when the result is enumerated.
            return root.Elements().Where(c => c.Name.LocalName == localName);
        }
    }

}
