namespace ObvaTo.Forms
{
	/// <summary>
	/// Why a form is opened. Forms may act differently for new and existing items.
	/// </summary>
	public enum VspFormReasonTypeEnum
	{
		Default,
		New,
		Modify
	}
}
