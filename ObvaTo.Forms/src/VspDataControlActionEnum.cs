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
		CallMethod				= 7,
		MakeReport				= 8,

		// Те же действия под другими именами, которыми их называют вызовы.
		New						= ItemNew,
		Open					= ItemOpen,
		OpenEdit				= ItemOpen,
		Delete					= ItemDelete,
	}
}
