namespace ObvaTo.Forms
{
	partial class ItemViewerText
	{
		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.LabelControl EditValueText;
		public DevExpress.XtraEditors.SimpleButton ButCancel;
		public DevExpress.XtraEditors.SimpleButton ButOK;
		private DevExpress.XtraEditors.TextEdit EditValue;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemViewerText));
			this.EditValueText = new DevExpress.XtraEditors.LabelControl();
			this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
			this.ButOK = new DevExpress.XtraEditors.SimpleButton();
			this.EditValue = new DevExpress.XtraEditors.TextEdit();
			this.SuspendLayout();
			// 
			// EditValueText
			// 
			this.EditValueText.AutoSize = true;
			this.EditValueText.Location = new System.Drawing.Point(12, 9);
			this.EditValueText.Name = "EditValueText";
			this.EditValueText.Size = new System.Drawing.Size(137, 13);
			this.EditValueText.TabIndex = 0;
			this.EditValueText.Text = "Введите новое значение:";
			// 
			// ButCancel
			// 
			this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButCancel.Location = new System.Drawing.Point(305, 53);
			this.ButCancel.Name = "ButCancel";
			this.ButCancel.Size = new System.Drawing.Size(75, 23);
			this.ButCancel.TabIndex = 3;
			this.ButCancel.Text = "Отмена";
			this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
			// 
			// ButOK
			// 
			this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButOK.Location = new System.Drawing.Point(224, 53);
			this.ButOK.Name = "ButOK";
			this.ButOK.Size = new System.Drawing.Size(75, 23);
			this.ButOK.TabIndex = 2;
			this.ButOK.Text = "Записать";
			this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
			// 
			// EditValue
			// 
			this.EditValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.EditValue.Location = new System.Drawing.Point(12, 25);
			this.EditValue.Name = "EditValue";
			this.EditValue.Size = new System.Drawing.Size(368, 21);
			this.EditValue.TabIndex = 1;
			// 
			// ItemViewerText
			// 
			this.AcceptButton = this.ButOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.ButCancel;
			this.ClientSize = new System.Drawing.Size(392, 88);
			this.Controls.Add(this.EditValue);
			this.Controls.Add(this.ButCancel);
			this.Controls.Add(this.ButOK);
			this.Controls.Add(this.EditValueText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ItemViewerText.IconOptions.Icon")));
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 115);
			this.Name = "ItemViewerText";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Запись нового значения";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
