using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Простое окно ввода: поля (подпись и редактор) сверху, кнопки ОК и Отмена снизу.
	/// ОК вызывает OnOk; окно закрывается, если OnOk вернул true (результат он кладет в Params.Result).
	/// </summary>
	public class VspFormDialog : VspForm
	{
		protected TableLayoutPanel FieldsPanel { get; private set; }
		protected SimpleButton ButOk { get; private set; }
		protected SimpleButton ButCancel { get; private set; }

		public VspFormDialog()
		{
			SuspendLayout();
			FieldsPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8), AutoScroll = true };
			FieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			FieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
			ButCancel = new SimpleButton { Text = "Отмена", Size = new Size(90, 23), DialogResult = DialogResult.Cancel };
			ButOk = new SimpleButton { Text = "ОК", Size = new Size(90, 23) };
			ButCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
			ButOk.ImageOptions.Image = Properties.Resources.Action_Ok;
			ButCancel.Click += (s, e) => Close();
			ButOk.Click += (s, e) =>
			{
				if (OnOk())
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			};
			buttons.Controls.Add(ButCancel);
			buttons.Controls.Add(ButOk);
			Controls.Add(FieldsPanel);
			Controls.Add(buttons);
			AcceptButton = ButOk;
			CancelButton = ButCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(440, 160);
			ResumeLayout(false);
		}

		/// <summary>Добавляет строку: подпись и редактор.</summary>
		protected T AddField<T>(string caption, T editor) where T : Control
		{
			int row = FieldsPanel.RowCount++;
			FieldsPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			if (caption != null)
				FieldsPanel.Controls.Add(new LabelControl { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			editor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// Without a caption the editor takes both columns.
			FieldsPanel.Controls.Add(editor, caption == null ? 0 : 1, row);
			if (caption == null)
				FieldsPanel.SetColumnSpan(editor, 2);
			return editor;
		}

		/// <summary>Ставит на место полей формы один элемент во всю форму.</summary>
		protected T SetContent<T>(T control, Size clientSize, bool sizable) where T : Control
		{
			control.Dock = DockStyle.Fill;
			Controls.Remove(FieldsPanel);
			Controls.Add(control);
			control.BringToFront();
			if (sizable)
				FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = clientSize;
			return control;
		}

		/// <summary>Сообщение о неверном вводе и фокус на поле.</summary>
		protected bool Warn(Control control, string message)
		{
			control?.Focus();
			XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>Проверка ввода и запись результата в Params.Result.</summary>
		protected virtual bool OnOk() => true;
	}
}
