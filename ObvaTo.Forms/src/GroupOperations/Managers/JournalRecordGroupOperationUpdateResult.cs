/*
 * Outcome of a journal record operation: the record was updated or skipped.
 */
namespace ObvaTo.Forms.GroupOperations.Managers
{
	public enum JournalRecordGroupOperationUpdateResult
	{
		UPDATED,
		SKIPPED
	}
}
