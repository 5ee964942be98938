namespace ObvaTo.Forms
{
	public enum VspFormShowTypeEnum
	{
		/// <summary>
		/// How a form manager opens a form. Dialog is modal.
		/// </summary>
		Alone,
		Mdi,
		Dialog

	}

}
