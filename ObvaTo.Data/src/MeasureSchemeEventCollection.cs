/*
 * Holds a set of scheme event meanings, converts it to and from an "Events" XML element, and gives
 * two text forms. Membership follows SchemeEventMeaning equality. The same event type with the
 * same scope is kept once, while the same type under different scopes stays as separate entries.
 * FromXml accepts only an element named by XName and adds each "Event" child through
 * SchemeEventMeaning.FromXml.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class MeasureSchemeEventCollection : IBitNumberProvider, IFormattable
    {
        public const string XName = "Events";

        public HashSet<SchemeEventMeaning> Events { get; private set; }

        public MeasureSchemeEventCollection()
        {
            Events = new HashSet<SchemeEventMeaning>();
        }

        public MeasureSchemeEventCollection(IEnumerable<SchemeEventMeaning> events)
        {
            // Duplicates in the input collapse to one entry by SchemeEventMeaning equality.
            Events = events.ToHashSet();
        }

        #region Serialization

        /// <summary>
        /// Serializes the event collection to xml.
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            XElement xObject = new XElement(XName);

            // Child order follows HashSet enumeration, which is neither insertion order nor sorted
            // order.
            foreach (var sceEvent in Events)
            {
                xObject.Add(sceEvent.ToXml("Event"));
            }

            return xObject;
        }

        /// <summary>
        /// Deserializes the event collection from xml.
        /// </summary>
        /// <param name="xObject"></param>
        /// <returns></returns>
        public static MeasureSchemeEventCollection FromXml(XElement xObject)
        {
            if (xObject.Name != XName)
            {
                throw new ArgumentException("xObject");
            }

            var sceEventCollection = new MeasureSchemeEventCollection();

            foreach (var xSceEvent in xObject.Elements("Event"))
            {
                var sceEvent = SchemeEventMeaning.FromXml(xSceEvent);
                // Events whose common event could not be read come back as null and are dropped,
                // so the rest of the load continues.
                if (sceEvent != null)
                {
                    sceEventCollection.Events.Add(sceEvent);
                }
            }

            return sceEventCollection;
        }

        #endregion

        public override string ToString()
        {
            return string.Join("; ", Events.Select(it => it.ToString()));
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Ignores both arguments and lists only the numeric event type codes in ascending
            // order. Scope is left out, so two scopes of type 3 and one of type 7 give "3, 3, 7".
            return string.Join(", ", Events.Select(it => (int)it.CommonEvent.Type).OrderBy(it => it));
        }
    }
}
