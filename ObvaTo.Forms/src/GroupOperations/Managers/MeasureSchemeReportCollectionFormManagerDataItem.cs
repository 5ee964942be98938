/*
 * Holds data for the report collection group operation: per scheme, its scheme info, equipment
 * type and report count, plus a result pairing selected schemes with their reports.
 */
using ObvaTo.Data;
using ObvaTo.Forms.MeasureSchemeReport;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class MeasureSchemeReportCollectionFormManagerDataItem {
		public SchemeInfo SchemeInfoData { get; set; }

		public EquipTypeInfo EquipTypeInfoData { get; set; }

		public int ReportsCount { get; set; }
	}

	class MeasureSchemeReportCollectionManagerFormResult {
		internal System.Collections.Generic.IEnumerable<ObvaTo.Data.SpDef.DbMeasureScheme> SelectedSchemes { get; set; }

		internal System.Collections.Generic.List<WrapMeasureSchemeReport> Reports { get; set; }
	}
}
