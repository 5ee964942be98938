using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Предоставляет доступ к свойствам обработки журнала для групповых операций
	/// </summary>
	public interface IJournalRecordGroupUpdateOptions : ISimpleTimeInterval
	{
		/// <summary>
		/// Способ обработки
		/// </summary>
		JournalRecordGroupOperationEnum Operation { get; set; }
	}
}
