using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Data
{
    public class TemperatureGraph
    {
        public const string XName = "TemperatureGraph";

        public ReadOnlyCollection<TemperatureGraphValue> Values { get; private set; }

        private SortedList<double, TemperatureGraphValue> valuesByTnv;
        private SortedList<double, TemperatureGraphValue> ValuesByTnv
        {
            get
            {
                if (valuesByTnv == null)
                {
                    // Built on first use and cached. Two points with the same Tnv would collide as
                    // keys in the sorted list.
                    valuesByTnv = Values.ToSortedList(it => it.Tnv);
                }

                return valuesByTnv;
            }
        }

        private SortedList<double, TemperatureGraphValue> valuesByT1;
        private SortedList<double, TemperatureGraphValue> ValuesByT1
        {
            get
            {
                if (valuesByT1 == null)
                {
                    // Several points can share one T1 value; only the one with the highest T2 is
                    // kept, so a reverse lookup on a flat stretch of the chart returns a single
                    // point.
                    valuesByT1 = Values.GroupBy(it => it.T1).ToSortedList(it => it.Key,
                        it => it.OrderByDescending(value => value.T2).First());
                }

                return valuesByT1;
            }
        }


        private TemperatureGraph(IEnumerable<TemperatureGraphValue> values)
        {
            Values = new ReadOnlyCollection<TemperatureGraphValue>(values.ToList());
        }

        public TemperatureGraphValue GetValueByTnv(double tnv)
        {
            var index = ValuesByTnv.Keys.BinarySearchIndexOf(tnv);

            if (index >= 0)
            {
                return ValuesByTnv.Values[index];
            }

            // A miss gives the bitwise complement of the insertion point, so index is the first
            // stored key above tnv and index - 1 is the one below it.
            index = ~index;

            // Interpolation happens only strictly between two stored points. Values below the
            // lowest or above the highest key, or any lookup on an empty chart, return null rather
            // than being extrapolated.
            if (index > 0 && index < ValuesByTnv.Count)
            {
                // Worked example: with points at Tnv -10 (T1 70) and Tnv 0 (T1 50), a Tnv of -5
                // gives T1 60. T2 is found from the same two points in the same way.
                var t1 = VspCommonHelper.LinearInterpolation(tnv, 
                    ValuesByTnv.Values[index - 1].Tnv, ValuesByTnv.Values[index - 1].T1,
                    ValuesByTnv.Values[index].Tnv, ValuesByTnv.Values[index].T1);
                var t2 = VspCommonHelper.LinearInterpolation(tnv,
                     ValuesByTnv.Values[index - 1].Tnv, ValuesByTnv.Values[index - 1].T2,
                    ValuesByTnv.Values[index].Tnv, ValuesByTnv.Values[index].T2);
                return new TemperatureGraphValue(tnv, t1, t2);
            }

            return null;
        }

        public TemperatureGraphValue GetValueByT1(double t1)
        {
            var index = ValuesByT1.Keys.BinarySearchIndexOf(t1);

            if (index >= 0)
            {
                return ValuesByT1.Values[index];
            }

            // Same scheme as the Tnv lookup, but keyed by supply temperature, with Tnv and T2
            // interpolated from T1.
            index = ~index;

            if (index > 0 && index < ValuesByT1.Count)
            {
                var tnv = VspCommonHelper.LinearInterpolation(t1,
                    ValuesByT1.Values[index - 1].T1, ValuesByT1.Values[index - 1].Tnv,
                    ValuesByT1.Values[index].T1, ValuesByT1.Values[index].Tnv);
                var t2 = VspCommonHelper.LinearInterpolation(t1,
                    ValuesByT1.Values[index - 1].T1, ValuesByT1.Values[index - 1].T2,
                    ValuesByT1.Values[index].T1, ValuesByT1.Values[index].T2);
                return new TemperatureGraphValue(tnv, t1, t2);
            }

            return null;
        }

        public XElement ToXml()
        {
            var xml = new XElement(XName);

            // A chart with no points is written as an empty element with no Values child.
            if (ValuesByTnv.Values.Any())
            {
                var xValues = new XElement("Values");
                xml.Add(xValues);
                foreach (var value in ValuesByTnv.Values)
                {
                    // Invariant culture keeps the decimal separator as a dot whatever the thread
                    // culture is.
                    xValues.Add(
                        new XElement("Value",
                            new XAttribute("Tnv", value.Tnv.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("T1", value.T1.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("T2", value.T2.ToString(CultureInfo.InvariantCulture))));
                }
            }

            return xml;
        }

        /// <summary>
        /// At -30 or above the result is 18; below -30 it is 20.
        /// </summary>
        public static double GetTemperatureInside(double temperatureOutside) => temperatureOutside >= -30D ? 18 : 20;

        private static TemperatureGraph FromDb(IEnumerable<DbTemperatureGraphValue> dbTemperatureGraphValues) => 
            new TemperatureGraph(dbTemperatureGraphValues.Select(it => TemperatureGraphValue.FromDb(it)));

        public static TemperatureGraph FromDb(DbTemperatureGraph dbTemperatureGraph)
        {
            if (dbTemperatureGraph == null)
            {
                throw new ArgumentNullException(nameof(dbTemperatureGraph));
            }

            return FromDb(dbTemperatureGraph.Session.Query<DbTemperatureGraphValue>()
                .Where(it => it.TemperatureGraphId == dbTemperatureGraph).ToArray());
        }

        public static Dictionary<int, TemperatureGraph> FromDb(IEnumerable<DbTemperatureGraph> dbTemperatureGraphs)
        {
            if (dbTemperatureGraphs == null)
            {
                throw new ArgumentNullException(nameof(dbTemperatureGraphs));
            }

            var r = new Dictionary<int, TemperatureGraph>();

            if (dbTemperatureGraphs.Any())
            {
                // Values for all the graphs are fetched in a single query and then grouped in
                // memory, which avoids one query per graph. All the graphs are assumed to share
                // the first graph's session.
                var dbTemperatureGraphValuesByGraph = dbTemperatureGraphs.First().Session
                    .Query<DbTemperatureGraphValue>()
                    .Where(it => dbTemperatureGraphs.Contains(it.TemperatureGraphId))
                    .ToArray()
                    .GroupBy(it => it.TemperatureGraphId)
                    .ToDictionary(it => it.Key, it => it.ToList());

                foreach (var dbTemperatureGraph in dbTemperatureGraphs)
                {
                    // A graph with no stored values still gets an entry, holding an empty chart.
                    if (!dbTemperatureGraphValuesByGraph.TryGetValue(dbTemperatureGraph, out var dbTemperatureGraphValues))
                    {
                        dbTemperatureGraphValues = new List<DbTemperatureGraphValue>();
                    }

                    r[dbTemperatureGraph.Id] = FromDb(dbTemperatureGraphValues);
                }
            }

            return r;
        }

        /// <summary>
        /// Takes the Tnv of the point with the lowest T1, using the lowest Tnv to break ties.
        /// Returns null when the graph has no values. The graph argument is dereferenced without a
        /// null check.
        /// </summary>
        public static double? GetTnvCut(DbTemperatureGraph dbTemperatureGraph) => dbTemperatureGraph.Session
            .Query<DbTemperatureGraphValue>()
            .Where(it => it.TemperatureGraphId == dbTemperatureGraph)
            .OrderBy(it => it.T1)
            .ThenBy(it => it.Tnv)
            .FirstOrDefault()?.Tnv;
    }
}
