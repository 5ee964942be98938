namespace ObvaTo.Data
{
	/// <summary>
	/// None is 0, the default for an unset field.
	/// </summary>
	public enum ArchiveTableTypeEnum
	{
		None,
		Natural,
		Present
	}
}
