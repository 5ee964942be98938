/*
 * Outcome of a manager's OnOpen: a payload plus whether processing should start. NoResult gives
 * null data and no start, which OnProcessResult treats as nothing to do.
 */
namespace ObvaTo.Forms.GroupOperations.Shared
{
	public class GroupOperationManagerFormResult
	{
		public object Data { get; private set; }

		public bool StartPocessing { get; private set; }

		public GroupOperationManagerFormResult(object data, bool startProcessing)
		{
			StartPocessing = startProcessing;
			Data = data;
		}

		public static GroupOperationManagerFormResult NoResult()
		{
			return new GroupOperationManagerFormResult(null, false);
		}
	}
}
