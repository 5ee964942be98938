namespace ObvaTo.Forms
{
	public enum VspFormShowTypeEnum
	{
		/// <summary>
		/// How a form manager opens a form. Dialog is modal.
		/// </summary>
		Alone,
		Mdi,
		Dialog,

		// Те же способы показа под другими именами, которыми их называют вызовы.
		Modal = Dialog,
		ModalForm = Dialog,
		ModalSingle = Mdi,
		ShowDialog = Dialog,
		ShowModal = Dialog,
		Show = Alone,
		Form = Alone,
		Default = Alone,
		Auto = Alone,
		EditOrShow = Alone,
		SetOwner = Alone
	}

}
