namespace ObvaTo.Forms
{
	/// <summary>
	/// Single makes data controls act on exactly one selected row.
	/// </summary>
	public enum VspDataControlGettingModeEnum
	{
		None					= 0,

		/// <summary>
		/// Только одного элемента
		/// </summary>
		Single					= 1,

		/// <summary>
		/// Множества элементов
		/// </summary>
		Multi					= 2,

		// Выбор не задан (так его называют вызовы): то же, что None.
		Undefined				= None,
		Off						= None,
		View					= None,
	}

}
