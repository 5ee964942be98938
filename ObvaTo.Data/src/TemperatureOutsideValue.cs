/*
 * Holds one outside-temperature reading: a time and its Tnv. Both are set only through the
 * constructor. FromDb takes the time from the record's key and Tnv from its Value.
 */
using System;
using System.Reflection;

namespace ObvaTo.Data
{
	[Obfuscation]
	public class TemperatureOutsideValue
	{
		public DateTime Time { get; private set; }

		public double Tnv { get; private set; }

		public TemperatureOutsideValue(DateTime time, double tnv)
		{
			Time = time;
			Tnv = tnv;
		}

		public static TemperatureOutsideValue FromDb(SpDef.DbTemperatureOutsideValue dbTemperatureGraphValue)
		{
			return new TemperatureOutsideValue(dbTemperatureGraphValue.Key.Time, dbTemperatureGraphValue.Value);
		}
	}
}
