/*
 * Pairs a set of selected measure schemes with the group update options to apply to them, as one
 * result object.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class CAAJournalFormManagerFormResult {
		public IEnumerable<DbMeasureScheme> SelectedSchemes { get; set; }
		public CAARecordGroupUpdateOptions Options { get; set; }
	}
}
