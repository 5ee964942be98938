namespace ObvaTo.Forms
{
	/// <summary>
	/// Explicit values, so keep them when adding new members.
	/// </summary>
	public enum VspDataControlActionEnum
	{
		Unknown					= 0,
		ItemGet					= 1,
		ItemNew					= 2,
		ItemOpen				= 3,
		ItemDelete				= 4,
		Filter					= 5,
		CheckedFilter			= 6,
	}
}
