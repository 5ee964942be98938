namespace ObvaTo.Forms
{
	partial class VspEquipAnalysisCustomizingControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
			this.spinMarginOfError = new DevExpress.XtraEditors.SpinEdit();
			this.checkEnabled = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.comboProject = new ObvaTo.Forms.VspPopupContainerEdit();
			this.comboStandart = new ObvaTo.Forms.VspPopupContainerEdit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinMarginOfError.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnabled.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboProject.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboStandart.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// groupControl1
			// 
			this.groupControl1.Controls.Add(this.spinMarginOfError);
			this.groupControl1.Controls.Add(this.checkEnabled);
			this.groupControl1.Controls.Add(this.labelControl4);
			this.groupControl1.Controls.Add(this.labelControl3);
			this.groupControl1.Controls.Add(this.labelControl2);
			this.groupControl1.Controls.Add(this.labelControl1);
			this.groupControl1.Controls.Add(this.comboProject);
			this.groupControl1.Controls.Add(this.comboStandart);
			this.groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupControl1.Location = new System.Drawing.Point(0, 0);
			this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.groupControl1.LookAndFeel.UseWindowsXPTheme = true;
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new System.Drawing.Size(464, 137);
			this.groupControl1.TabIndex = 0;
			this.groupControl1.Text = "Настройки анализа";
			// 
			// spinMarginOfError
			// 
			this.spinMarginOfError.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.spinMarginOfError.Location = new System.Drawing.Point(175, 109);
			this.spinMarginOfError.Name = "spinMarginOfError";
			this.spinMarginOfError.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinMarginOfError.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.spinMarginOfError.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.spinMarginOfError.Properties.Mask.EditMask = "g3";
			this.spinMarginOfError.Properties.MaxValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.spinMarginOfError.Size = new System.Drawing.Size(82, 20);
			this.spinMarginOfError.TabIndex = 6;
			// 
			// checkEnabled
			// 
			this.checkEnabled.Location = new System.Drawing.Point(10, 30);
			this.checkEnabled.Name = "checkEnabled";
			this.checkEnabled.Properties.AutoWidth = true;
			this.checkEnabled.Properties.Caption = "Выполнять анализ настроечных параметров";
			this.checkEnabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.checkEnabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.checkEnabled.Size = new System.Drawing.Size(247, 17);
			this.checkEnabled.TabIndex = 0;
			this.checkEnabled.CheckedChanged += new System.EventHandler(this.checkEnabled_CheckedChanged);
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(265, 112);
			this.labelControl4.LookAndFeel.UseDefaultLookAndFeel = false;
			this.labelControl4.LookAndFeel.UseWindowsXPTheme = true;
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(11, 13);
			this.labelControl4.TabIndex = 7;
			this.labelControl4.Text = "%";
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(10, 112);
			this.labelControl3.LookAndFeel.UseDefaultLookAndFeel = false;
			this.labelControl3.LookAndFeel.UseWindowsXPTheme = true;
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(134, 13);
			this.labelControl3.TabIndex = 5;
			this.labelControl3.Text = "Допустимая погрешность:";
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(10, 86);
			this.labelControl2.LookAndFeel.UseDefaultLookAndFeel = false;
			this.labelControl2.LookAndFeel.UseWindowsXPTheme = true;
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(144, 13);
			this.labelControl2.TabIndex = 3;
			this.labelControl2.Text = "Набор проектных настроек:";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(10, 60);
			this.labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.labelControl1.LookAndFeel.UseWindowsXPTheme = true;
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(143, 13);
			this.labelControl1.TabIndex = 1;
			this.labelControl1.Text = "Набор эталонных настроек:";
			// 
			// comboProject
			// 
			this.comboProject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.comboProject.Location = new System.Drawing.Point(175, 83);
			this.comboProject.Name = "comboProject";
			this.comboProject.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboProject.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.comboProject.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.comboProject.Size = new System.Drawing.Size(282, 20);
			this.comboProject.TabIndex = 4;
			// 
			// comboStandart
			// 
			this.comboStandart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.comboStandart.Location = new System.Drawing.Point(175, 57);
			this.comboStandart.Name = "comboStandart";
			this.comboStandart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboStandart.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.comboStandart.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.comboStandart.Size = new System.Drawing.Size(282, 20);
			this.comboStandart.TabIndex = 2;
			// 
			// VspEquipAnalysisCustomizingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.groupControl1);
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspEquipAnalysisCustomizingControl";
			this.Size = new System.Drawing.Size(464, 137);
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinMarginOfError.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEnabled.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboProject.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboStandart.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private VspPopupContainerEdit comboStandart;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.GroupControl groupControl1;
		private DevExpress.XtraEditors.CheckEdit checkEnabled;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private VspPopupContainerEdit comboProject;
		private DevExpress.XtraEditors.SpinEdit spinMarginOfError;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
	}
}
