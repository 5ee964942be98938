/*
 * Holds a heating temperature schedule as rows pairing an outdoor temperature Tnv with
 * temperatures T1 and T2, and answers lookups by either Tnv or T1, interpolating between rows. The
 * FromDb overloads query the DbTemperatureGraphValue rows of one or several graphs through an XPO
 * Session and wrap them read-only. Lookups go through two sorted indexes that are built on first
 * use, one keyed by Tnv and one by T1. ToXml writes the rows in Tnv order.
 * CalculateTemperatureGraphValues derives a schedule from design values without the database, and
 * GetTnvCut reads one Tnv straight from the database.
 */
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
    /// <summary>
    /// Values is set only in the constructor, so the two lazily built indexes below never go stale.
    /// </summary>
    public class TemperatureGraph
    {
        /// <summary>
        /// Name of the root element written by ToXml.
        /// </summary>
        public const string XName = "TemperatureGraph";

        public ReadOnlyCollection<TemperatureGraphValue> Values { get; private set; }

        private SortedList<double, TemperatureGraphValue> valuesByTnv;
        private SortedList<double, TemperatureGraphValue> ValuesByTnv
        {
            get
            {
                if (valuesByTnv == null)
                {
                    // Built once on first use, with rows in ascending Tnv.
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
                    // Several rows may share a T1, and only the row with the highest T2 is kept
                    // for each, so the keys are unique. For rows (0, 70, 50) and (-5, 70, 52) the
                    // index keeps the second.
                    valuesByT1 = Values.GroupBy(it => it.T1).ToSortedList(it => it.Key,
                        it => it.OrderByDescending(value => value.T2).First());
                }

                return valuesByT1;
            }
        }


        private TemperatureGraph(IEnumerable<TemperatureGraphValue> values)
        {
            // ToList copies the rows, so later changes to the source do not reach the graph, and a
            // lazy Select passed in by FromDb runs once here.
            Values = new ReadOnlyCollection<TemperatureGraphValue>(values.ToList());
        }

        public TemperatureGraphValue GetValueByTnv(double tnv)
        {
            var index = ValuesByTnv.Keys.BinarySearchIndexOf(tnv);

            // An exact key returns the stored row itself.
            if (index >= 0)
            {
                return ValuesByTnv.Values[index];
            }

            // A negative result is complemented to the position of the first key above tnv.
            index = ~index;

            // Only a tnv strictly between the smallest and largest key is interpolated. Below the
            // first key (index 0), above the last (index Count) or in an empty graph the result is
            // null. With keys -20 and -10 and tnv -15, index is 1, so rows 0 and 1 are used.
            if (index > 0 && index < ValuesByTnv.Count)
            {
                var t1 = VspCommonHelper.LinearInterpolation(tnv, 
                    ValuesByTnv.Values[index - 1].Tnv, ValuesByTnv.Values[index - 1].T1,
                    ValuesByTnv.Values[index].Tnv, ValuesByTnv.Values[index].T1);
                var t2 = VspCommonHelper.LinearInterpolation(tnv,
                     ValuesByTnv.Values[index - 1].Tnv, ValuesByTnv.Values[index - 1].T2,
                    ValuesByTnv.Values[index].Tnv, ValuesByTnv.Values[index].T2);
                // A new row is built around the requested tnv and is not added to the graph.
                return new TemperatureGraphValue(tnv, t1, t2);
            }

            return null;
        }

        public TemperatureGraphValue GetValueByT1(double t1)
        {
            // Same scheme keyed on T1, using the deduplicated index, with Tnv and T2 interpolated.
            var index = ValuesByT1.Keys.BinarySearchIndexOf(t1);

            if (index >= 0)
            {
                return ValuesByT1.Values[index];
            }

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

            // An empty graph gives a bare root element with no Values child.
            if (ValuesByTnv.Values.Any())
            {
                var xValues = new XElement("Values");
                xml.Add(xValues);
                foreach (var value in ValuesByTnv.Values)
                {
                    // The invariant culture keeps '.' as the decimal separator whatever the thread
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
        /// Returns 18 for -30 or warmer and 20 below it, so -30 gives 18 and -31 gives 20.
        /// </summary>
        public static double GetTemperatureInside(double temperatureOutside) => temperatureOutside >= -30D ? 18 : 20;

        /// <summary>
        /// The heating schedule from its design values: one row per degree from +10 °C down to the design outdoor
        /// temperature tnv inclusive (tnv = -26 gives 37 rows), with the indoor temperature of tnv, the mixed water
        /// temperature T3 = min(t1, 95) and the heater exponent N = 0.3. Supply temperatures outside t1min..t1max
        /// are held at the limit. Values are rounded to one decimal; a NaN or infinite result is given as 0.
        /// </summary>
        public static IEnumerable<TemperatureGraphValue> CalculateTemperatureGraphValues(decimal tnv, decimal t1, decimal t2, decimal? t1max, decimal? t1min)
        {
            double designTnv = (double)tnv, designT1 = (double)t1, designT2 = (double)t2, n = 0.3;
            // The (int) cast truncates toward zero, so tnv -30.5 picks 18. The loop steps by whole
            // degrees from 10, so a fractional tnv such as -26.5 ends at -26, and a tnv above 10
            // yields an empty list.
            double tv = GetTemperatureInside((int)tnv), t3Design = designT1 > 95 ? 95 : designT1;
            var result = new List<TemperatureGraphValue>();
            for (double outside = 10; outside >= designTnv; outside--)
            {
                // a is 1 at outside = tnv, where the formulas below reduce to t3 = t3Design, ret =
                // t2 and supply = t1. The last row therefore repeats the design values unless a
                // limit applies.
                var a = (tv - outside) / (tv - designTnv);
                // When t1 is 95 or less, t3Design equals t1, so b is 0 and supply equals t3.
                var b = (designT1 - t3Design) / (t3Design - designT2);
                var t3 = tv + 0.5 * (t3Design - designT2) * a + 0.5 * (t3Design + designT2 - 2.0 * tv) * Math.Pow(a, 1.0 / (1.0 + n));
                var ret = t3 - (t3Design - designT2) * a;
                var supply = (1.0 + b) * t3 - b * ret;

                double t11, t22;
                // T1min is checked before T1max, so if both applied the minimum would win.
                if (t1min != null && supply < (double)t1min)
                {
                    t11 = (double)t1min;
                    // The limit keeps the t1 - t2 drop in proportion to the distance from the outdoor
                    // temperature. For t1 = 60, t2 = 45, tnv = 5 and T1min = 70: t22 = 70 - 65/55*15 ≈ 52.3.
                    t22 = t11 - (t11 - outside) / (supply - outside) * (supply - ret);
                }
                else if (t1max != null && supply > (double)t1max)
                {
                    t11 = (double)t1max;
                    t22 = t11 - (t11 - outside) / (supply - outside) * (supply - ret);
                }
                else
                {
                    // Within the limits, the computed pair is kept as is.
                    t11 = supply;
                    t22 = ret;
                }

                // Only t11 is tested. When it is invalid, both temperatures are written as 0 and
                // the outdoor temperature is kept.
                bool invalid = double.IsNaN(t11) || double.IsInfinity(t11);
                // Math.Round uses its default to-even midpoint rule.
                result.Add(new TemperatureGraphValue(Math.Round(outside, 1), invalid ? 0 : Math.Round(t11, 1), invalid ? 0 : Math.Round(t22, 1)));
            }
            return result;
        }

        /// <summary>
        /// Each database row is mapped by TemperatureGraphValue.FromDb.
        /// </summary>
        private static TemperatureGraph FromDb(IEnumerable<DbTemperatureGraphValue> dbTemperatureGraphValues) => 
            new TemperatureGraph(dbTemperatureGraphValues.Select(it => TemperatureGraphValue.FromDb(it)));

        public static TemperatureGraph FromDb(DbTemperatureGraph dbTemperatureGraph)
        {
            if (dbTemperatureGraph == null)
            {
                throw new ArgumentNullException(nameof(dbTemperatureGraph));
            }

            // ToArray runs the query here, before the rows are mapped.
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
                // One query fetches the rows of all the graphs through the first graph's Session,
                // and they are then grouped in memory by graph.
                var dbTemperatureGraphValuesByGraph = dbTemperatureGraphs.First().Session
                    .Query<DbTemperatureGraphValue>()
                    .Where(it => dbTemperatureGraphs.Contains(it.TemperatureGraphId))
                    .ToArray()
                    .GroupBy(it => it.TemperatureGraphId)
                    .ToDictionary(it => it.Key, it => it.ToList());

                foreach (var dbTemperatureGraph in dbTemperatureGraphs)
                {
                    // A graph with no stored rows still gets an entry, holding an empty graph.
                    // Entries are keyed by Id, so a repeated Id keeps the last graph.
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
        /// Returns the Tnv of the row with the lowest T1, with the lowest Tnv winning ties, or null
        /// when the graph has no rows. It queries the database directly rather than using a loaded
        /// graph.
        /// </summary>
        public static double? GetTnvCut(DbTemperatureGraph dbTemperatureGraph) => dbTemperatureGraph.Session
            .Query<DbTemperatureGraphValue>()
            .Where(it => it.TemperatureGraphId == dbTemperatureGraph)
            .OrderBy(it => it.T1)
            .ThenBy(it => it.Tnv)
            .FirstOrDefault()?.Tnv;
    }
}
