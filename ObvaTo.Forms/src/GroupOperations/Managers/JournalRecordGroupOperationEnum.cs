/*
 * Journal group operations, each with a Description text, except None, which is zero and the
 * default.
 */
using System.ComponentModel;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public enum JournalRecordGroupOperationEnum
	{
		None = 0,
		[Description("Добавить новую запись")]
		ADD = 1,
		[Description("Обновить существующую запись")]
		UPDATE = 2,
		[Description("Объединить все записи за указанный период")]
		JOIN = 3,
		[Description("Удалить все записи за указанный период")]
		REMOVE = 4
	}
}
