namespace ObvaTo.Forms
{
	/// <summary>
	/// What a report source points at.
	/// </summary>
	public enum ReportSourceTypeEnum
	{
		/// <summary>
		/// Отчет
		/// </summary>
		Report,

		/// <summary>
		/// Объект отчета
		/// </summary>
		ReportObject,
	}
}
