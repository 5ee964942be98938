namespace ObvaTo.Data
{
	/// <summary>
	/// None is 0, the default for an unset field.
	/// </summary>
	public enum ArchiveTableTypeEnum
	{
		None,
		Natural,
		Present,
		// Members used by other parts
		Archive = 3, ArchivePoint, ArchiveSecond, Base, Current, DataTable, Day, Def, Fact, Finally, Fixed, Max, Measure,
		Month, Normal, Real, Stabil,
	}
}
