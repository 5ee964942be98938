/*
 * Builds, in code, a small fixed-size dialog that asks whether to abort the setup. Each button
 * carries its own DialogResult, so ShowDialog returns Yes or No without any click handlers.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Запрос на прерывание установки: "Да" (DialogResult.Yes) прерывает, "Нет" продолжает.
    /// </summary>
    public class FormCancel : XtraForm
    {
        public FormCancel()
        {
            Text = VspFormManager.AppCaptionName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 100);
            // With AutoSizeMode set to None, the label keeps a width of 336 pixels, which is the
            // 360-pixel client width minus a 12-pixel margin on each side.
            var label = new LabelControl { Text = "Прервать установку?", Location = new Point(12, 20), AutoSizeMode = LabelAutoSizeMode.None, Size = new Size(336, 20) };
            var butYes = new SimpleButton { Text = "Да", DialogResult = DialogResult.Yes, Location = new Point(172, 64), Size = new Size(85, 24) };
            var butNo = new SimpleButton { Text = "Нет", DialogResult = DialogResult.No, Location = new Point(263, 64), Size = new Size(85, 24) };
            Controls.AddRange(new Control[] { label, butYes, butNo });
            // Enter presses Yes and Escape presses No.
            AcceptButton = butYes;
            CancelButton = butNo;
        }
    }
}
