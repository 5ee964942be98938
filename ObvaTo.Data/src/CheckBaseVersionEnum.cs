/*
 * Outcomes of checking a database and its version; None is 0 and Error 7, and the later members
 * continue from 8.
 */
namespace ObvaTo.Data
{
	public enum CheckBaseVersionEnum
	{
		None = 0,
		BaseIsEmpty,
		BaseNotAsoi,
		BaseVersionLess,
		BaseVersionLarger,
		BaseIsOK,
		BaseUpdate,
		Error,
		// Members used by other parts
		BackupRestore = 8, EqualsOfBackup, Normal, Success, UpdateVersion,
	}
}
