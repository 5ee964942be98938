namespace ObvaTo.Forms
{
	public partial class VspFormSetDataSource
	{
		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			labName = new DevExpress.XtraEditors.LabelControl();
			panelControl2 = new DevExpress.XtraEditors.PanelControl();
			butOk = new DevExpress.XtraEditors.SimpleButton();
			butCancel = new DevExpress.XtraEditors.SimpleButton();
			textName = new DevExpress.XtraEditors.TextEdit();
			((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
			panelControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)textName.Properties).BeginInit();
			SuspendLayout();
			// 
			// labName
			// 
			labName.Location = new System.Drawing.Point(19, 13);
			labName.Name = "labName";
			labName.Size = new System.Drawing.Size(77, 13);
			labName.TabIndex = 0;
			labName.Text = "Наименование:";
			// 
			// panelControl2
			// 
			panelControl2.Controls.Add(butOk);
			panelControl2.Controls.Add(butCancel);
			panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelControl2.Location = new System.Drawing.Point(0, 436);
			panelControl2.Name = "panelControl2";
			panelControl2.Size = new System.Drawing.Size(566, 45);
			panelControl2.TabIndex = 100;
			// 
			// butOk
			// 
			butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			butOk.ImageOptions.Image = Properties.Resources.Action_Save;
			butOk.Location = new System.Drawing.Point(348, 10);
			butOk.Name = "butOk";
			butOk.Size = new System.Drawing.Size(100, 23);
			butOk.TabIndex = 0;
			butOk.Text = "Сохранить";
			butOk.Click += butOk_Click;
			// 
			// butCancel
			// 
			butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
			butCancel.Location = new System.Drawing.Point(454, 10);
			butCancel.Name = "butCancel";
			butCancel.Size = new System.Drawing.Size(100, 23);
			butCancel.TabIndex = 1;
			butCancel.Text = "Отмена";
			butCancel.Click += butCancel_Click;
			// 
			// textName
			// 
			textName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			textName.Location = new System.Drawing.Point(116, 10);
			textName.Name = "textName";
			textName.Size = new System.Drawing.Size(438, 20);
			textName.TabIndex = 1;
			textName.EditValueChanged += textName_EditValueChanged;
			// 
			// VspFormSetDataSource
			// 
			AcceptButton = butOk;
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			CancelButton = butCancel;
			ClientSize = new System.Drawing.Size(566, 481);
			Controls.Add(textName);
			Controls.Add(panelControl2);
			Controls.Add(labName);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			MaximizeBox = false;
			Name = "VspFormSetDataSource";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Источник параметров";
			((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
			panelControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)textName.Properties).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl labName;
		private DevExpress.XtraEditors.PanelControl panelControl2;
		private DevExpress.XtraEditors.SimpleButton butOk;
		private DevExpress.XtraEditors.SimpleButton butCancel;
		private DevExpress.XtraEditors.TextEdit textName;
	}
}
