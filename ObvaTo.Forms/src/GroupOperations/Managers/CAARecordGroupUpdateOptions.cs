/*
 * Extends the record type with a group operation value, so one object carries both field values
 * and the operation.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class CAARecordGroupUpdateOptions : MeasureSchemeCommercialApprovalAbsenceRecord, IJournalRecordGroupUpdateOptions, ISimpleTimeInterval {
		public JournalRecordGroupOperationEnum Operation { get; set; }
	}
}
