namespace ObvaTo.Forms
{
	partial class GroupConnectionGroupOpSMSForm
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupConnectionGroupOpSMSForm));
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.butOk = new DevExpress.XtraEditors.SimpleButton();
			this.butCancel = new DevExpress.XtraEditors.SimpleButton();
			this.labelCall = new DevExpress.XtraEditors.LabelControl();
			this.callText = new DevExpress.XtraEditors.TextEdit();
			this.comPort = new ObvaTo.Forms.VspPopupContainerEdit();
			this.labComPort = new DevExpress.XtraEditors.LabelControl();
			this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
			this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.callText.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl2
			// 
			this.panelControl2.Controls.Add(this.butOk);
			this.panelControl2.Controls.Add(this.butCancel);
			this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelControl2.Location = new System.Drawing.Point(0, 69);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new System.Drawing.Size(406, 47);
			this.panelControl2.TabIndex = 6;
			// 
			// butOk
			// 
			this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
			this.butOk.Location = new System.Drawing.Point(193, 12);
			this.butOk.Name = "butOk";
			this.butOk.Size = new System.Drawing.Size(100, 23);
			this.butOk.TabIndex = 7;
			this.butOk.Text = "Установить";
			this.butOk.Click += new System.EventHandler(butOk_Click);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
			this.butCancel.Location = new System.Drawing.Point(299, 12);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(100, 23);
			this.butCancel.TabIndex = 8;
			this.butCancel.Text = "Отмена";
			this.butCancel.Click += new System.EventHandler(butCancel_Click);
			// 
			// labelCall
			// 
			this.labelCall.Location = new System.Drawing.Point(12, 43);
			this.labelCall.Name = "labelCall";
			this.labelCall.Size = new System.Drawing.Size(73, 13);
			this.labelCall.TabIndex = 4;
			this.labelCall.Text = "Текст вызова:";
			// 
			// callText
			// 
			this.callText.CausesValidation = false;
			this.callText.Location = new System.Drawing.Point(109, 40);
			this.callText.Name = "callText";
			this.callText.Size = new System.Drawing.Size(160, 20);
			this.callText.TabIndex = 5;
			// 
			// comPort
			// 
			this.comPort.Location = new System.Drawing.Point(109, 9);
			this.comPort.Name = "comPort";
			this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comPort.Size = new System.Drawing.Size(140, 20);
			this.comPort.TabIndex = 1;
			// 
			// labComPort
			// 
			this.labComPort.Location = new System.Drawing.Point(12, 12);
			this.labComPort.Name = "labComPort";
			this.labComPort.Size = new System.Drawing.Size(67, 13);
			this.labComPort.TabIndex = 0;
			this.labComPort.Text = "Порт опроса:";
			// 
			// labComSpeed
			// 
			this.labComSpeed.Location = new System.Drawing.Point(263, 12);
			this.labComSpeed.Name = "labComSpeed";
			this.labComSpeed.Size = new System.Drawing.Size(52, 13);
			this.labComSpeed.TabIndex = 2;
			this.labComSpeed.Text = "Скорость:";
			// 
			// comSpeed
			// 
			this.comSpeed.Location = new System.Drawing.Point(321, 9);
			this.comSpeed.Name = "comSpeed";
			this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comSpeed.Properties.DropDownRows = 13;
			this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.comSpeed.Size = new System.Drawing.Size(74, 20);
			this.comSpeed.TabIndex = 3;
			// 
			// GroupConnectionGroupOpSMSForm
			// 
			this.AcceptButton = this.butOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(406, 116);
			this.Controls.Add(this.comPort);
			this.Controls.Add(this.labComPort);
			this.Controls.Add(this.labComSpeed);
			this.Controls.Add(this.comSpeed);
			this.Controls.Add(this.labelCall);
			this.Controls.Add(this.callText);
			this.Controls.Add(this.panelControl2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("GroupConnectionGroupOpSMSForm.IconOptions.Icon")));
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GroupConnectionGroupOpSMSForm";
			this.Text = "Режим вызова через СМС";
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.callText.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private DevExpress.XtraEditors.PanelControl panelControl2;
		private DevExpress.XtraEditors.SimpleButton butOk;
		private DevExpress.XtraEditors.SimpleButton butCancel;
		private DevExpress.XtraEditors.LabelControl labelCall;
		private DevExpress.XtraEditors.TextEdit callText;
		private ObvaTo.Forms.VspPopupContainerEdit comPort;
		private DevExpress.XtraEditors.LabelControl labComPort;
		private DevExpress.XtraEditors.LabelControl labComSpeed;
		private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
	}
}
