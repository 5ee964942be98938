/*
 * Holds a view's rows, created empty, plus start and end rows whose setters are internal.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
	public class MakeViewResult
	{
		public List<DbBaseArchivePresent> Rows { get; private set; }
		public DbBaseArchivePresent RowStart { get; internal set; }
		public DbBaseArchivePresent RowEnd { get; internal set; }

		public MakeViewResult()
		{
			Rows = new List<DbBaseArchivePresent>();
		}
	}
}
