using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Разделитель окна, положение которого сохраняется в конфигурации формы.
	/// </summary>
	public class VspSplitContainerControl : SplitContainerControl
	{
	}
}
