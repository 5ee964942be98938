/*
 * Holds a series of outside-temperature readings and answers per-day lookups and averages. A
 * SortedList keyed by time is built lazily from Values and drives lookup, averaging, LastTime and
 * XML output. GetValueByTime either matches the end-of-day time exactly or interpolates between
 * neighbours that are each less than MaxSpan (one day) away. The averaging methods build on it and
 * return null as soon as any day lacks a value. The FromDb overloads load values through the
 * record's XPO session, optionally limited to a range widened by MaxSpan on each side so the edge
 * days still have neighbours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
	public class TemperatureOutside
	{
		public const string XName = "TemperatureOutside";
		public static readonly TimeSpan MaxSpan = new TimeSpan(1, 0, 0, 0);

		private SortedList<DateTime, TemperatureOutsideValue> valuesByTime;

		public ReadOnlyCollection<TemperatureOutsideValue> Values { get; private set; }

		/// <summary>
		/// The list is built on the first read from Values. GetValueByTime later reads the backing
		/// field directly, which works only because it reads this property first in the same call.
		/// </summary>
		private SortedList<DateTime, TemperatureOutsideValue> ValuesByTime
		{
			get
			{
				if (this.valuesByTime == null)
				{
					this.valuesByTime = this.Values.ToSortedList(it => it.Time);
				}

				return this.valuesByTime;
			}
		}

		/// <summary>
		/// This is null when there are no values.
		/// </summary>
		public DateTime? LastTime => this.ValuesByTime.Values.LastOrDefault()?.Time;

		private TemperatureOutside(IEnumerable<TemperatureOutsideValue> values)
		{
			this.Values = new ReadOnlyCollection<TemperatureOutsideValue>(values.ToList());
		}

		public TemperatureOutsideValue GetValueByTime(DateTime time)
		{
			// Any time on 05.03 becomes 05.03 23:59:59, so an exact match needs a stored value
			// with exactly that time.
			time = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59);

			int index = this.ValuesByTime.Keys.BinarySearchIndexOf(time);

			if (index >= 0)
			{
				return this.ValuesByTime.Values[index];
			}

			// A negative result is treated as the complement of the insertion point. index then
			// points at the first later key, and index - 1 at the last earlier one.
			index = ~index;

			// ближайшее значение до и после
			if (index > 0 && index < this.valuesByTime.Count && (time - this.valuesByTime.Values[index - 1].Time) < TemperatureOutside.MaxSpan && (this.valuesByTime.Values[index].Time - time) < TemperatureOutside.MaxSpan)
			{
				// Both neighbours must lie strictly under one day away. For 05.03 23:59:59, values
				// at 05.03 12:00 and 06.03 06:00 qualify. A value at 04.03 23:59:59, exactly one
				// day before, does not. A time before the first key or after the last also returns
				// null.
				double value = VspCommonHelper.LinearInterpolation(
					time,
					this.valuesByTime.Values[index - 1].Time,
					this.valuesByTime.Values[index - 1].Tnv,
					this.valuesByTime.Values[index].Time,
					this.valuesByTime.Values[index].Tnv);

				// The result carries the normalized end-of-day time, not the time of a stored
				// value.
				return new TemperatureOutsideValue(time, value);
			}

			return null;
		}

		/// <summary>
		/// Averages all stored values. Enumerable.Average throws InvalidOperationException if the
		/// series is empty.
		/// </summary>
		public double Average()
		{
			return this.ValuesByTime.Average(c => c.Value.Tnv);
		}

		/// <summary>
		/// Steps one day at a time from timeStart while the time is not past timeEnd. From 01.03
		/// 10:00 to 03.03 09:00 this yields 01.03 and 02.03 only. If timeStart is after timeEnd,
		/// the list is empty and the result is null.
		/// </summary>
		public double? Average(DateTime timeStart, DateTime timeEnd)
		{
			DateTime time = timeStart;
			var days = new List<DateTime>();

			while (time <= timeEnd)
			{
				days.Add(time);
				time = time.AddDays(1);
			}

			return this.Average(days);
		}

		/// <summary>
		/// This is all-or-nothing: one day without a value returns null instead of averaging the
		/// remaining days.
		/// </summary>
		public double? Average(List<DateTime> times)
		{
			if (times.Count == 0)
			{
				return null;
			}

			var values = new List<double>();

			foreach (DateTime time in times)
			{
				TemperatureOutsideValue value = this.GetValueByTime(time);

				if (value != null)
				{
					values.Add(value.Tnv);
				}
				else
				{
					return null;
				}
			}

			return values.Average();
		}

		/// <summary>
		/// timeEnd is compared by date only. If no value qualifies, the Values element is left out
		/// and the root is empty. Times are written as dd.MM.yyyy, which drops the time of day, and
		/// Tnv uses invariant formatting.
		/// </summary>
		public XElement ToXml(DateTime? timeEnd)
		{
			var ret = new XElement(XName);

			var values = timeEnd == null
				? this.ValuesByTime.Values
				: this.ValuesByTime.Values.Where(it => it.Time.Date <= timeEnd.Value.Date);

			if (values.Any())
			{
				var valuesXml = new XElement("Values");
				ret.Add(valuesXml);

				foreach (TemperatureOutsideValue value in values)
				{
					valuesXml.Add(
							new XElement("Value",
								new XAttribute("Time", value.Time.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)),
								new XAttribute("Tnv", value.Tnv.ToString(CultureInfo.InvariantCulture))));
				}
			}

			return ret;
		}

		private static TemperatureOutside FromDb(IEnumerable<SpDef.DbTemperatureOutsideValue> dbTemperatureGraphValues)
		{
			return new TemperatureOutside(dbTemperatureGraphValues.Select(it => TemperatureOutsideValue.FromDb(it)));
		}

		public static TemperatureOutside FromDb(SpDef.DbTemperatureOutside dbTemperatureOutside)
		{
			if (dbTemperatureOutside == null)
			{
				throw new ArgumentNullException(nameof(dbTemperatureOutside));
			}

			// Loads every value of this reference through its session. ToArray runs the query
			// before the values are converted.
			return TemperatureOutside.FromDb(
					dbTemperatureOutside.Session.Query<SpDef.DbTemperatureOutsideValue>().Where(it => it.Key.TemperatureOutsideId == dbTemperatureOutside).ToArray()
					);
		}

		public static TemperatureOutside FromDb(SpDef.DbTemperatureOutside dbTemperatureOutside, DateTime timeStart, DateTime timeEnd)
		{
			if (dbTemperatureOutside == null)
			{
				throw new ArgumentNullException(nameof(dbTemperatureOutside));
			}

			// The bounds are strict and widened by MaxSpan on both sides, so days at the range
			// edges can still interpolate.
			return TemperatureOutside.FromDb(
					dbTemperatureOutside.Session.Query<SpDef.DbTemperatureOutsideValue>().Where(it => it.Key.TemperatureOutsideId == dbTemperatureOutside && it.Key.Time > (timeStart - MaxSpan) && it.Key.Time < (timeEnd + MaxSpan)).ToArray()
					);
		}

		/// <summary>
		/// The result is keyed by Id, and every input reference gets an entry. One query, run
		/// through the session of the first item, loads values for all references. An empty input
		/// returns an empty dictionary without querying.
		/// </summary>
		public static Dictionary<int, TemperatureOutside> FromDb(IEnumerable<SpDef.DbTemperatureOutside> dbTemperatureOutsides, DateTime timeStart, DateTime timeEnd)
		{
			if (dbTemperatureOutsides == null)
			{
				throw new ArgumentNullException(nameof(dbTemperatureOutsides));
			}

			var ret = new Dictionary<int, TemperatureOutside>();

			if (dbTemperatureOutsides.Any())
			{
				var grouped = dbTemperatureOutsides.First().Session.Query<SpDef.DbTemperatureOutsideValue>()
					.Where(it => dbTemperatureOutsides.Contains(it.Key.TemperatureOutsideId) && it.Key.Time > (timeStart - MaxSpan) && it.Key.Time < (timeEnd + MaxSpan))
					.ToArray()
					.GroupBy(it => it.Key.TemperatureOutsideId)
					.ToDictionary(
						it => it.Key,
						it => it.ToList());

				foreach (SpDef.DbTemperatureOutside dbTemperatureOutside in dbTemperatureOutsides)
				{
					// A reference with no values in the window gets an empty series, so its
					// lookups return null.
					if (!grouped.TryGetValue(dbTemperatureOutside, out List<SpDef.DbTemperatureOutsideValue> dbTemperatureOutsideValues))
					{
						dbTemperatureOutsideValues = new List<SpDef.DbTemperatureOutsideValue>();
					}

					ret[dbTemperatureOutside.Id] = TemperatureOutside.FromDb(dbTemperatureOutsideValues);
				}
			}

			return ret;
		}
	}
}
