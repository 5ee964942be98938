/*
 * Combinable report parameter modes. Unknown is zero, and a value of 3 sets both single and
 * export.
 */
using System;

namespace ObvaTo.Forms
{
	[Flags]
	public enum VspFormReportParametersMode
	{
		Unknown						= 0,
		SingleMode					= 1,
		ExportMode					= 2
	}
}
