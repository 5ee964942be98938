/*
 * Holds a series of outside air temperatures (Tnv) loaded for one or several outside-temperature
 * sources and answers point lookups and averages over it. Loading widens the requested interval by
 * MaxSpan on both sides, so times near the edges still find an earlier value. A list sorted by
 * TimeStart is built lazily on the first lookup, and a time between stored values takes the
 * temperature of the latest earlier one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	public class DispatcherGraph
	{
		/// <summary>
		/// Margin for loading: the window is (timeStart - 1 day, timeEnd + 1 day), open at both
		/// ends.
		/// </summary>
		public readonly static TimeSpan MaxSpan = new TimeSpan(1, 0, 0, 0);


		private SortedList<DateTime, DispatcherGraphValue> valuesByTime;


		public ReadOnlyCollection<DispatcherGraphValue> Values { get; private set; }
		/// <summary>
		/// Built once from Values; Values is set only in the constructor, so the cache stays in
		/// step.
		/// </summary>
		private SortedList<DateTime, DispatcherGraphValue> ValuesByTime {
			get {
				if(valuesByTime == null) {
					valuesByTime = VspCommonHelper.ToSortedList(Values, it => it.TimeStart);
				}

				return valuesByTime;
			}
		}

		
		private DispatcherGraph(IEnumerable<DispatcherGraphValue> values) {
			Values = new ReadOnlyCollection<DispatcherGraphValue>(values.ToList());
		}




		public DispatcherGraphValue GetValueByTime(DateTime time) {
			// A negative index is taken as the bitwise complement of the insertion point.
			int index = VspCommonHelper.BinarySearchIndexOf(ValuesByTime.Keys, time);
			if(index >= 0) {
				return ValuesByTime.Values[index];
			}

			// With values at 00:00 (Tnv -5) and 06:00 (Tnv -3), 03:00 gives index 1 and a new
			// value at 03:00 with Tnv -5; a time before 00:00 gives index 0 and null.
			index = ~index;
			if(index > 0 && index <= valuesByTime.Count) {
				return new DispatcherGraphValue(time, valuesByTime.Values[index - 1].Tnv);
			}

			return null;
		}

		public double Average() {
			// Enumerable.Average throws InvalidOperationException when there are no values.
			return ValuesByTime.Average(c => c.Value.Tnv);
		}

		public double Average(DateTime timeStart, DateTime timeEnd) {
			// Drops the fractional seconds of timeStart.
			DateTime time = new DateTime(timeStart.Year, timeStart.Month, timeStart.Day, timeStart.Hour, timeStart.Minute, timeStart.Second);
			var values = new List<DispatcherGraphValue>();
			// Samples hourly while before timeEnd: 10:00 to 13:00 samples 10:00, 11:00 and 12:00;
			// times with no earlier value are skipped, and if none remain Average throws.
			for(; time < timeEnd; time += new TimeSpan(0, 1, 0, 0)) {
				var value = GetValueByTime(time);
				if(value != null) {
					values.Add(value);
				}
			}
			return values.Average(c => c.Tnv);
		}

		private static DispatcherGraph FromDb(IEnumerable<DbDispatcherGraphValue> dbTemperatureGraphValues) {
			return new DispatcherGraph(dbTemperatureGraphValues.Select(it => DispatcherGraphValue.FromDb(it)));
		}

		public static DispatcherGraph FromDb(DbTemperatureOutside dbTemperatureOutside, DateTime timeStart, DateTime timeEnd) {
			if(dbTemperatureOutside == null) throw new ArgumentNullException("dbDispatcherGraph");

			return FromDb(dbTemperatureOutside.Session.Query<DbDispatcherGraphValue>().Where(it => it.Key.TemperatureOutsideId == dbTemperatureOutside && it.Key.TimeStart > timeStart - MaxSpan && it.Key.TimeStart < timeEnd + MaxSpan).ToArray());
		}
		public static Dictionary<int, DispatcherGraph> FromDb(IEnumerable<DbTemperatureOutside> dbTemperatureOutsides, DateTime timeStart, DateTime timeEnd) {
			if(dbTemperatureOutsides == null) throw new ArgumentNullException("dbDispatcherGraph");

			var result = new Dictionary<int, DispatcherGraph>();
			// With no sources, no query runs and the dictionary stays empty.
			if(dbTemperatureOutsides.Any()) {
				var dictTemperatureGraphValuesByOutside = dbTemperatureOutsides.First().Session.Query<DbDispatcherGraphValue>()
					.Where(it => dbTemperatureOutsides.Contains(it.Key.TemperatureOutsideId) && it.Key.TimeStart > timeStart - MaxSpan && it.Key.TimeStart < timeEnd + MaxSpan)
					.ToArray()
					.GroupBy(it => it.Key.TemperatureOutsideId)
					.ToDictionary(it => it.Key, it => it.ToList());

				foreach(var dbTemperatureOutside in dbTemperatureOutsides) {
					// A source with no rows in the window still gets an empty graph.
					if(!dictTemperatureGraphValuesByOutside.TryGetValue(dbTemperatureOutside, out List<DbDispatcherGraphValue> dbTemperaturesGraphValues)) {
						dbTemperaturesGraphValues = new List<DbDispatcherGraphValue>();
					}
					// Keyed by Id, so sources sharing an Id keep the last graph built.
					result[dbTemperatureOutside.Id] = FromDb(dbTemperaturesGraphValues);
				}
			}

			return result;
		}
	}

	public class DispatcherGraphValue
	{
		/// <summary>
		/// Время начала замера
		/// </summary>
		public DateTime TimeStart { get; private set; }
		/// <summary>
		/// Время окончания замера
		/// </summary>
		public DateTime TimeEnd { get; private set; }
		/// <summary>
		/// Температура наружного воздуха
		/// </summary>
		public double Tnv { get; private set; }




		/// <summary>
		/// Leaves TimeEnd at default(DateTime); GetValueByTime uses this for values it derives
		/// between stored times.
		/// </summary>
		public DispatcherGraphValue(DateTime timeStart, double tnv) {
			TimeStart = timeStart;
			Tnv = tnv;
		}

		public DispatcherGraphValue(DateTime timeStart, DateTime timeEnd, double tnv) {
			TimeStart = timeStart;
			TimeEnd = timeEnd;
			Tnv = tnv;
		}




		public static DispatcherGraphValue FromDb(DbDispatcherGraphValue dbTemperatureGraphValue) {
			return new DispatcherGraphValue(dbTemperatureGraphValue.Key.TimeStart, dbTemperatureGraphValue.Key.TimeEnd, dbTemperatureGraphValue.Value);
		}
	}
}
