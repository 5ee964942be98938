/*
 * Archive kinds: Hour to Year (1–4) carry Russian display names via Description, None is 0, and
 * the later members continue from 5 without descriptions.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
	public enum ArchiveTypeEnum
	{
		None,
		[Description("Часовой архив")]
		Hour,
		[Description("Суточный архив")]
		Day,
		[Description("Месячный архив")]
		Month,
		[Description("Годовой архив")]
		Year,
		// Members used by other parts
		All = 5, Archive, AverageHours, Averaged, CurrentValues, DZO, Event, Generic, Half, HalfHour, Hour24, Integral, Min10,
		Min60, Minute, Natural, One, Other, Quarter, RawData, Realtime, Regular, TU, Total, TwoHour, TwoMinute, Unknown,
	}
}
