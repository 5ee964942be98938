/*
 * Extends an archive time-stamp interval with a flag for whether rows exist and a row property. It
 * converts to and from an XML element whose times use a fixed invariant day-first format with
 * whole seconds. Combine sorts intervals by start and merges runs that touch or overlap and share
 * both values. FillEmptyIntervals calls Combine, then inserts row-less intervals with property
 * None into every gap, optionally out to given outer bounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class ArchiveTimeStampIntervalEx : ArchiveTimeStampInterval
    {
        public bool RowsExist { get; private set; }

        public DbBaseArchivePropertyEnum RowsProperty { get; private set; }

        public ArchiveTimeStampIntervalEx(ArchiveTimeStamp timeStart, ArchiveTimeStamp timeEnd, bool rowsExist, DbBaseArchivePropertyEnum rowsProperty) : base(timeStart, timeEnd)
        {
            RowsExist = rowsExist;
            RowsProperty = rowsProperty;
        }

        /// <summary>
        /// Row times and a non-None property are written only when present, with the property
        /// stored as its integer value; FromXml reads the same attribute names.
        /// </summary>
        public XElement ToXml()
        {
            var an = new XElement(XName);
            // This format drops sub-second parts, so a round trip keeps times only to the second.
            an.Add(new XAttribute("Start", TimeStart.Time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeStart.RowTime.HasValue)
            {
                an.Add(new XAttribute("RowStart", TimeStart.RowTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }
            an.Add(new XAttribute("End", TimeEnd.Time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (TimeEnd.RowTime.HasValue)
            {
                an.Add(new XAttribute("RowEnd", TimeEnd.RowTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }
            an.Add(new XAttribute("RowsExist", RowsExist.ToString()));
            if (RowsProperty != DbBaseArchivePropertyEnum.None)
            {
                an.Add(new XAttribute("RowsProperty", ((int)RowsProperty).ToString()));
            }
            return an;
        }

        /// <summary>
        /// The span is not stored in the XML and must be supplied to rebuild both time stamps.
        /// Start and End are required; a missing RowsExist means true, and a missing RowsProperty
        /// means enum value 0. A wrong element name throws ArgumentException carrying that name.
        /// </summary>
        public static ArchiveTimeStampIntervalEx FromXml(XElement xObject, ArchiveTimeSpan span)
        {
            if (xObject.Name != XName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }
            DateTime? timeRowStart = null;
            XAttribute xa;
            if ((xa = xObject.Attribute("RowStart")) != null)
            {
                timeRowStart = DateTime.ParseExact(xa.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var timeStart = new ArchiveTimeStamp(span, DateTime.ParseExact(xObject.Attribute("Start").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), timeRowStart);

            DateTime? timeRowEnd = null;
            if ((xa = xObject.Attribute("RowEnd")) != null)
            {
                timeRowEnd = DateTime.ParseExact(xa.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var timeEnd = new ArchiveTimeStamp(span, DateTime.ParseExact(xObject.Attribute("End").Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), timeRowEnd);

            var rowsExist = (xa = xObject.Attribute("RowsExist")) != null ? bool.Parse(xa.Value) : true;
            var rowsProperty = (DbBaseArchivePropertyEnum)((xa = xObject.Attribute("RowsProperty")) != null ? int.Parse(xa.Value) : 0);

            return new ArchiveTimeStampIntervalEx(timeStart, timeEnd, rowsExist, rowsProperty);
        }

        public static List<ArchiveTimeStampIntervalEx> Combine(IEnumerable<ArchiveTimeStampIntervalEx> source)
        {
            // Sorting first lets each merge look only at the next interval.
            var array = source.OrderBy(c => c.TimeStart).ToArray();
            var list = new List<ArchiveTimeStampIntervalEx>();
            for (int i = 0; i < array.Length; i++)
            {
                var tsStart = array[i].TimeStart;
                var tsEnd = array[i].TimeEnd;
                // Advances i over following intervals that start no later than tsEnd + 1 and have
                // the same RowsExist and RowsProperty as their predecessor. The end is widened
                // only when the next interval ends later, so a contained interval leaves it
                // unchanged. Example: with matching values, 1–3, 4–6 and 5–5 merge into 1–6.
                for (; i < array.Length - 1 && array[i + 1].TimeStart <= tsEnd + 1 && array[i + 1].RowsExist == array[i].RowsExist && array[i + 1].RowsProperty == array[i].RowsProperty; i++)
                {
                    if (array[i + 1].TimeEnd > tsEnd)
                    {
                        tsEnd = array[i + 1].TimeEnd;
                    }
                }
                // i now points at the last merged interval, whose values equal those of the run's
                // first.
                list.Add(new ArchiveTimeStampIntervalEx(tsStart, tsEnd, array[i].RowsExist, array[i].RowsProperty));
            }
            return list;
        }

        public static List<ArchiveTimeStampIntervalEx> FillEmptyIntervals(IEnumerable<ArchiveTimeStampIntervalEx> source)
        {
            // An empty source has no bounds to take, so there is nothing to fill.
            if (source.Count() == 0)
            {
                return new List<ArchiveTimeStampIntervalEx>();
            }
            // The bounds are the earliest start and latest end, so no leading or trailing gap
            // arises.
            return FillEmptyIntervals(source, source.Min(c => c.TimeStart), source.Max(c => c.TimeEnd));
        }

        /// <summary>
        /// The source is combined first, so gaps are found only between merged intervals. Each gap
        /// becomes an interval with RowsExist false and property None, running from one step past
        /// the previous end to one step before the next start. An empty source returns an empty
        /// list even when bounds are given.
        /// </summary>
        public static List<ArchiveTimeStampIntervalEx> FillEmptyIntervals(IEnumerable<ArchiveTimeStampIntervalEx> source, ArchiveTimeStamp tsStart, ArchiveTimeStamp tsEnd)
        {
            var list = new List<ArchiveTimeStampIntervalEx>();
            if (source.Count() > 0)
            {
                var array = Combine(source).OrderBy(c => c.TimeStart).ToArray();
                // Leading gap, added when tsStart lies before the first interval.
                if (tsStart < array[0].TimeStart)
                {
                    list.Add(new ArchiveTimeStampIntervalEx(tsStart, array[0].TimeStart - 1, false, DbBaseArchivePropertyEnum.None));
                }
                for (var i = 0; i < array.Length; i++)
                {
                    list.Add(new ArchiveTimeStampIntervalEx(array[i].TimeStart, array[i].TimeEnd, array[i].RowsExist, array[i].RowsProperty));
                    // A gap exists only when the next start lies beyond the step after this end,
                    // so touching intervals get none.
                    if (i < array.Length - 1 && array[i].TimeEnd + 1 < array[i + 1].TimeStart)
                    {
                        list.Add(new ArchiveTimeStampIntervalEx(array[i].TimeEnd + 1, array[i + 1].TimeStart - 1, false, DbBaseArchivePropertyEnum.None));
                    }
                }
                // Trailing gap, added up to tsEnd.
                if (array[array.Length - 1].TimeEnd < tsEnd)
                {
                    list.Add(new ArchiveTimeStampIntervalEx(array[array.Length - 1].TimeEnd + 1, tsEnd, false, DbBaseArchivePropertyEnum.None));
                }
            }
            return list;
        }
    }
}
