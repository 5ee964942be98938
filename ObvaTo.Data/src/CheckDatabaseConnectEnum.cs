namespace ObvaTo.Data
{
	public enum CheckDatabaseConnectEnum
	{
		/// <summary>
		/// None is 0; IsOK is 5 and moves if a member is inserted before it.
		/// </summary>
		None = 0,

		ServerNotConnect,

		BadVersion,

		BaseNotExist,

		ExistBaseNotConnect,

		IsOK,
		// Members used by other parts
		ServerAndDatabaseExist = 6, ServerConnectDatabaseNotExist, Success,
	}
}
