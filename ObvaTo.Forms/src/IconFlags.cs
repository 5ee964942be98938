namespace ObvaTo.Forms
{
	/// <summary>
	/// Shell icon flags. LargeIcon is zero, so large is simply the absence of SmallIcon.
	/// </summary>
	public enum IconFlags : int
	{
		Icon					=	0x100,
		LinkOverlay				=	0x8000,
		Selected				=	0x10000,
		LargeIcon				=	0x00,
		SmallIcon				=	0x01,
		OpenIcon				=	0x02,
		ShellIconSize			=	0x04
	}
}
