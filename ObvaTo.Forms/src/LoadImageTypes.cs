namespace ObvaTo.Forms
{
	/// <summary>
	/// Image kinds for Win32 LoadImage: bitmap, icon or cursor.
	/// </summary>
	public enum LoadImageTypes : int
	{
		IMAGE_BITMAP	=	0,
		IMAGE_ICON	=	1,
		IMAGE_CURSOR	=	2
	}
}
