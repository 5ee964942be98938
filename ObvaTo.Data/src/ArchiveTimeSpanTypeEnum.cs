namespace ObvaTo.Data
{
	public enum ArchiveTimeSpanTypeEnum
	{
		/// <summary>
		/// Empty is 0, so a default-initialized value reads as Empty.
		/// </summary>
		Empty = 0,
		TimeSpan,
		Decade,
		// Members used by other parts
		Month = 3, Period,
	}
}
