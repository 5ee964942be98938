namespace ObvaTo.Forms
{
	/// <summary>
	/// Work run by the About form.
	/// </summary>
	public enum VspFormAboutWorkTypeEnum
	{
		/// <summary>
		/// Получить лицензию
		/// </summary>
		GetLicense,

		/// <summary>
		/// Удалить лицензию
		/// </summary>
		RemoveLicense
	}
}
