/*
 * A temperature graph analysis row tied to a date. It adds the time of the values, an optional
 * previous-period time, and collections of on/off and commercial-approval-absence records.
 * Description attributes give the captions, and static PropertyInfo fields hold the reflection
 * lookups for these properties.
 */
using System;

namespace ObvaTo.Data
{
	public class TemperatureGraphAnalysisRowByDate : TemperatureGraphAnalysisRow
	{
		[System.ComponentModel.Description("Дата")]
		public DateTime Time { get; private set; }

		[System.ComponentModel.Description("Дата пп.")]
		public DateTime TimePrev { get; private set; }

		[System.ComponentModel.Description("Отключения")]
		public MeasureSchemeOnOffRecordCollection OnOffRecords { get; set; }

		[System.ComponentModel.Description("Отсутствие комм. допуска")]
		public MeasureSchemeCommercialApprovalAbsenceRecordCollection CAARecords { get; set; }

		/// <summary>
		/// Each property is resolved once, when the type initializes. Using nameof keeps the lookup
		/// tied to the property if it is renamed.
		/// </summary>
		public static readonly System.Reflection.PropertyInfo TimeProperty = typeof(TemperatureGraphAnalysisRowByDate).GetProperty(nameof(Time));
		public static readonly System.Reflection.PropertyInfo TimePrevProperty = typeof(TemperatureGraphAnalysisRowByDate).GetProperty(nameof(TimePrev));
		public static readonly System.Reflection.PropertyInfo OnOffRecordsProperty = typeof(TemperatureGraphAnalysisRowByDate).GetProperty(nameof(OnOffRecords));
		public static readonly System.Reflection.PropertyInfo CAARecordsProperty = typeof(TemperatureGraphAnalysisRowByDate).GetProperty(nameof(CAARecords));

		public TemperatureGraphAnalysisRowByDate(DateTime time, double? tnv, double? t1, double? t2)
			: base(tnv, t1, t2)
		{
			Time = time;
		}

		public TemperatureGraphAnalysisRowByDate(DateTime time, double? tnv, double? t1, double? t2, double? m1, double? m2)
			: base(tnv, t1, t2, m1, m2)
		{
			Time = time;
		}

		/// <summary>
		/// Only this constructor sets TimePrev. The other two leave it at default(DateTime), which
		/// is DateTime.MinValue.
		/// </summary>
		public TemperatureGraphAnalysisRowByDate(
			DateTime time,
			double? tnv, double? t1, double? t2, double? m1, double? m2,
			DateTime timePrev, double? tnvPrev, double? t1Prev, double? t2Prev, double? m1Prev, double? m2Prev
			)
			: base(tnv, t1, t2, m1, m2, tnvPrev, t1Prev, t2Prev, m1Prev, m2Prev)
		{
			Time = time;
			TimePrev = timePrev;
		}
	}
}
