/*
 * Pairs the latest record with the total record count for one dictionary entry.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class CAARecordDataDictItem {
		public MeasureSchemeCommercialApprovalAbsenceRecord LastRecord { get; set; }
		public int TotalRecordCount { get; set; }
	}
}
