/*
 * Holds the shared state of an index-based archive search: TargetIndex, null until a subclass sets
 * it, and continueSearch, which alone decides HaveRequests; Refresh resets both.
 * ResponceAnswerAlgorithm reads the requested time but changes no state and returns Ok.
 */
namespace ObvaTo.Drivers
{
	public abstract class ArchiveDateIndexFinder
	{
		public int? TargetIndex { get; protected set; }
		protected bool isIndexingFromLastRecord { get; private set; }

		protected EquipTask equipTask;
		private int algorithm = 0;

		public virtual bool HaveRequests()
		{
			return continueSearch;
		}

		public virtual void Refresh()
		{
			continueSearch = true;
			TargetIndex = null;
		}


		public abstract void ResponseAnswer(ProcessResponseData data);
		protected virtual ObvaTo.Data.ErrorEnum ResponceAnswerAlgorithm(byte[] buffer)
		{
			var requestDate = equipTask.RowKey.GetTime();
			return Data.ErrorEnum.Ok;
		}

		protected bool continueSearch = true;

		public ArchiveDateIndexFinder(EquipTask equipTask, bool isIndexingFromLastRecord)
		{
			this.equipTask = equipTask;
			this.isIndexingFromLastRecord = isIndexingFromLastRecord;
		}
	}
}
