/*
 * Read-only parameters for an archive query: the target id, the archive kind, the period bounds,
 * the device-or-point type, the measure unit requested per group, and the sort order.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Enums;

namespace ObvaTo.Services.WebService.Models.Interfaces
{
	[System.Reflection.Obfuscation]
	public interface IArchiveParams
	{
		int Id { get; }

		ArchiveTypeEnum ArchiveType { get; }

		DateTime PeriodStart { get; }

		DateTime PeriodEnd { get; }

		Enums.ArchiveType Type { get; }

		IEnumerable<KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>> Measures { get; }

		SortType Sort { get; }

		int SortIndex { get; }
	}
}
