using ObvaTo.Data;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Событие запрашивающее метод родителя о работе с ошибкой
	/// </summary>
	public delegate void VspFormErrorEventHandler(object sender, VspFormErrorEventArgs e);
}
