/*
 * Holds one point of a temperature graph: outside temperature Tnv with its T1 and T2 values. It is
 * set only through the constructor or built by FromDb from a database record.
 */
namespace ObvaTo.Data
{
	public class TemperatureGraphValue
	{
		public double Tnv { get; private set; }

		public double T1 { get; private set; }

		public double T2 { get; private set; }

		public TemperatureGraphValue(double tnv, double t1, double t2)
		{
			Tnv = tnv;
			T1 = t1;
			T2 = t2;
		}

		public static TemperatureGraphValue FromDb(SpDef.DbTemperatureGraphValue dbTemperatureGraphValue)
		{
			return new TemperatureGraphValue(dbTemperatureGraphValue.Tnv, dbTemperatureGraphValue.T1, dbTemperatureGraphValue.T2);
		}
	}
}
