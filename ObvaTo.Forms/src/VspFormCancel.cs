/*
 * Small modal question shown while an operation runs: Yes closes with DialogResult.Yes and No
 * closes with DialogResult.No, with no further logic.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Вопрос о прерывании выполняющейся операции: Да (прервать) / Нет. Окно закрывает
	/// его владелец, если операция завершится раньше ответа.
	/// </summary>
	public class VspFormCancel : XtraForm
	{
		public VspFormCancel()
		{
			var label = new LabelControl { Text = "Прервать выполнение операции?", Location = new Point(16, 18), AutoSize = true };
			var butYes = new SimpleButton { Text = "Да", DialogResult = DialogResult.Yes, Location = new Point(110, 52), Size = new Size(80, 23) };
			var butNo = new SimpleButton { Text = "Нет", DialogResult = DialogResult.No, Location = new Point(200, 52), Size = new Size(80, 23) };
			Controls.AddRange(new Control[] { label, butYes, butNo });
			// Esc, and Enter when no button holds focus, both resolve to No.
			AcceptButton = butNo;
			CancelButton = butNo;
			Text = VspFormManager.AppCaptionName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(296, 88);
		}
	}
}
