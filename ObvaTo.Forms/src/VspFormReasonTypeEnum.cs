namespace ObvaTo.Forms
{
	/// <summary>
	/// Why a form is opened. Forms may act differently for new and existing items.
	/// </summary>
	public enum VspFormReasonTypeEnum
	{
		Default,
		New,
		Modify,

		// Те же причины под другими именами, которыми их называют вызовы.
		Edit = Modify,
		EditExist = Modify,
		None = Default,
		ByUser = Default,
		Form = Default,
		Selection = Default,
		Show = Default,
		ShowHelp = Default,
		Title = Default,
		WorkUser = Default
	}
}
