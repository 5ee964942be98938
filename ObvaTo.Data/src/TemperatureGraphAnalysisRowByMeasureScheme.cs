/*
 * A temperature graph analysis row for one measure scheme. It adds text columns for the scheme,
 * balance groups, node, connection scheme, temperature graph, outside-temperature reference and
 * status. It also carries on/off records, a dictionary of custom property values and an IsDone
 * flag. Static PropertyInfo fields cache the reflection lookups for the captioned properties.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
	public class TemperatureGraphAnalysisRowByMeasureScheme : TemperatureGraphAnalysisRow
	{
		/// <summary>
		/// Unlike the captioned text columns, MeasureSchemeId has no Description attribute and no
		/// cached PropertyInfo. The same holds for CustomPropertyValues and IsDone.
		/// </summary>
		public int MeasureSchemeId { get; set; }

		[System.ComponentModel.Description("Точка учета")]
		public string MeasureScheme { get; set; }

		[System.ComponentModel.Description("Балансовые группы")]
		public string BalanceGroups { get; set; }

		[System.ComponentModel.Description("Объект учета")]
		public string Node { get; set; }

		[System.ComponentModel.Description("Схема подключения")]
		public string Scheme { get; set; }

		[System.ComponentModel.Description("Температурный график")]
		public string TemperatureGraph { get; set; }

		[System.ComponentModel.Description("Справочник Тнв")]
		public string TemperatureOuside { get; set; }

		[System.ComponentModel.Description("Состояние")]
		public string Status { get; set; }

		[System.ComponentModel.Description("Отключения")]
		public MeasureSchemeOnOffRecordCollection OnOffRecords { get; set; }

		/// <summary>
		/// Nothing here initializes the dictionary, so it stays null until a caller assigns it.
		/// </summary>
		public Dictionary<string, object> CustomPropertyValues { get; set; }

		public bool IsDone { get; set; }

		/// <summary>
		/// Each lookup uses nameof and runs once, when the type initializes. Only properties with a
		/// Description caption get one.
		/// </summary>
		public static readonly System.Reflection.PropertyInfo MeasureSchemeProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(MeasureScheme));
		public static readonly System.Reflection.PropertyInfo BalanceGroupsProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(BalanceGroups));
		public static readonly System.Reflection.PropertyInfo NodeProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(Node));
		public static readonly System.Reflection.PropertyInfo SchemeProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(Scheme));
		public static readonly System.Reflection.PropertyInfo TemperatureGraphProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(TemperatureGraph));
		public static readonly System.Reflection.PropertyInfo TemperatureOusideProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(TemperatureOuside));
		public static readonly System.Reflection.PropertyInfo StatusProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(Status));
		public static readonly System.Reflection.PropertyInfo OnOffRecordsProperty = typeof(TemperatureGraphAnalysisRowByMeasureScheme).GetProperty(nameof(OnOffRecords));

		/// <summary>
		/// This calls the base parameterless constructor. The properties declared here stay null,
		/// zero or false until they are set.
		/// </summary>
		public TemperatureGraphAnalysisRowByMeasureScheme()
		{
		}

		public TemperatureGraphAnalysisRowByMeasureScheme(double? tnv, double? t1, double? t2)
			: base(tnv, t1, t2)
		{
		}
	}
}
