/*
 * Bit flags for column changes that combine, e.g. ColumnType | Nullable = 5.
 */
using System;

namespace ObvaTo.Data
{
	[Flags]
	public enum AlterColumnTypeEnum
	{
		None = 0,
		ColumnType = 1,
		Size = 2,
		Nullable = 4
	}
}
