/*
 * Builds and shows a modal error dialog with an icon, the message, an OK button, an optional
 * button that ends the process, and an optional details button. The details button shows or hides
 * a read-only memo with debug information and resizes the window to match. The constructor is
 * private, so TryShow is the only way in. TryShow opens nothing while any instance of this form is
 * still among Application.OpenForms, so errors raised while one is shown do not pile up dialogs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Окно ошибки: сообщение, подробности (по кнопке) и, если не скрыто, закрытие программы.
	/// </summary>
	public class VspFormError : XtraForm
	{
		/// <summary>
		/// Held as a field so the details-button handler can toggle it after construction; it
		/// starts hidden.
		/// </summary>
		private readonly MemoEdit memoDetail;

		private VspFormError(Exception error, VspFormErrorModeEnum mode, string text, Icon icon)
		{
			// A null icon falls back to the standard system error icon.
			var picture = new PictureBox { Image = (icon ?? SystemIcons.Error).ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
			// The message is chosen in order: explicit text, then error.Message, then empty when
			// both are null. A fixed width of 440 with vertical autosize wraps long text and grows
			// the label's height, which moves label.Bottom.
			var label = new LabelControl { Text = text ?? error?.Message ?? string.Empty, Location = new Point(56, 12), AutoSizeMode = LabelAutoSizeMode.Vertical, Width = 440 };
			// The buttons go below the message, however many lines it takes.
			int top = Math.Max(72, label.Bottom + 12);
			// The memo sits 38 pixels below the button row and is filled only when an error object
			// is given.
			memoDetail = new MemoEdit { Location = new Point(12, top + 38), Size = new Size(484, 180), Visible = false, Text = error == null ? string.Empty : VspCommonHelper.GetDebugInformation(error) };
			memoDetail.Properties.ReadOnly = true;
			var butOk = new SimpleButton { Text = "ОК", DialogResult = DialogResult.OK, Location = new Point(416, top), Size = new Size(80, 23) };
			// HasFlag tests single bits, so with VspFormErrorModeEnum.None both optional buttons
			// stay visible.
			var butDetail = new SimpleButton { Text = "Подробнее", Location = new Point(326, top), Size = new Size(84, 23), Visible = !mode.HasFlag(VspFormErrorModeEnum.HideDetailButton) };
			var butCloseApp = new SimpleButton { Text = "Закрыть программу", Location = new Point(12, top), Size = new Size(130, 23), Visible = !mode.HasFlag(VspFormErrorModeEnum.HideCloseAppButton) };
			butDetail.Click += (s, e) =>
			{
				memoDetail.Visible = !memoDetail.Visible;
				// Example: with top = 72 the shown height is 302, which fits the memo (top + 38 to
				// top + 218) plus a 12-pixel margin. The hidden height is 106, which fits the
				// 23-pixel buttons.
				ClientSize = new Size(508, top + (memoDetail.Visible ? 230 : 34));
			};
			// Exit code 1 ends the process at once, so ShowDialog and TryShow never return to
			// their caller.
			butCloseApp.Click += (s, e) => Environment.Exit(1);
			Controls.AddRange(new Control[] { picture, label, butCloseApp, butDetail, butOk, memoDetail });
			AcceptButton = butOk;
			// Enter and Esc both press OK, so any keyboard close gives DialogResult.OK.
			CancelButton = butOk;
			Text = VspFormManager.AppCaptionName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// The dialog opens collapsed: the button row plus its margin, with no room for the
			// memo.
			ClientSize = new Size(508, top + 34);
		}

		/// <summary>
		/// Показывает ошибку; пока открыто другое окно ошибки, новое не показывается. Сбой показа не выходит наружу.
		/// </summary>
		public static void TryShow(IWin32Window owner, Exception error, VspFormErrorModeEnum mode = VspFormErrorModeEnum.None, string text = null, Icon icon = null)
		{
			try
			{
				if (Application.OpenForms.OfType<VspFormError>().Any())
					return;
				// The using block disposes the form only after the modal loop ends, so one
				// dialog's controls never outlive it.
				using (var form = new VspFormError(error, mode, text, icon))
				{
					form.ShowDialog(owner);
				}
			}
			catch
			{
			}
		}
	}
}
