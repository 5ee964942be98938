namespace ObvaTo.Forms
{
    partial class NodeSettingsGroupOpForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeSettingsGroupOpForm));
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.consumersEdit = new VspPopupContainerEdit();
            this.nodeTypeCombo = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.nodeTypeCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.consumerCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.hiddenCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.checkHidden = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.consumersEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeTypeCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeTypeCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.consumerCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hiddenCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHidden.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(304, 14);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(410, 14);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 88);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(522, 49);
            this.panelControl2.TabIndex = 7;
            // 
            // consumersEdit
            // 
            this.consumersEdit.Location = new System.Drawing.Point(136, 35);
            this.consumersEdit.Name = "consumersEdit";
            this.consumersEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.consumersEdit.Size = new System.Drawing.Size(374, 20);
            this.consumersEdit.TabIndex = 4;
            // 
            // nodeTypeCombo
            // 
            this.nodeTypeCombo.Location = new System.Drawing.Point(136, 9);
            this.nodeTypeCombo.Name = "nodeTypeCombo";
            this.nodeTypeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.nodeTypeCombo.Size = new System.Drawing.Size(112, 20);
            this.nodeTypeCombo.TabIndex = 2;
            // 
            // nodeTypeCheckEdit
            // 
            this.nodeTypeCheckEdit.Location = new System.Drawing.Point(12, 10);
            this.nodeTypeCheckEdit.Name = "nodeTypeCheckEdit";
            this.nodeTypeCheckEdit.Properties.Caption = "Тип:";
            this.nodeTypeCheckEdit.Size = new System.Drawing.Size(118, 17);
            this.nodeTypeCheckEdit.TabIndex = 1;
            this.nodeTypeCheckEdit.CheckedChanged += new System.EventHandler(this.StateCheckEdit_Changed);
            // 
            // consumerCheckEdit
            // 
            this.consumerCheckEdit.Location = new System.Drawing.Point(12, 36);
            this.consumerCheckEdit.Name = "consumerCheckEdit";
            this.consumerCheckEdit.Properties.Caption = "Потребитель:";
            this.consumerCheckEdit.Size = new System.Drawing.Size(118, 17);
            this.consumerCheckEdit.TabIndex = 3;
            this.consumerCheckEdit.CheckedChanged += new System.EventHandler(this.StateCheckEdit_Changed);
            // 
            // hiddenCheckEdit
            // 
            this.hiddenCheckEdit.Location = new System.Drawing.Point(12, 61);
            this.hiddenCheckEdit.Name = "hiddenCheckEdit";
            this.hiddenCheckEdit.Properties.Caption = "Не отображать эту часть адреса:";
            this.hiddenCheckEdit.Size = new System.Drawing.Size(203, 17);
            this.hiddenCheckEdit.TabIndex = 5;
            this.hiddenCheckEdit.CheckedChanged += new System.EventHandler(this.StateCheckEdit_Changed);
            // 
            // checkHidden
            // 
            this.checkHidden.Location = new System.Drawing.Point(213, 57);
            this.checkHidden.Name = "checkHidden";
            this.checkHidden.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.checkHidden.Properties.Appearance.Options.UseBackColor = true;
            this.checkHidden.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.checkHidden.Properties.Columns = 2;
            this.checkHidden.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Да"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Нет")});
            this.checkHidden.Size = new System.Drawing.Size(100, 25);
            this.checkHidden.TabIndex = 6;
            // 
            // NodeSettingsGroupOpForm
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(522, 137);
            this.Controls.Add(this.checkHidden);
            this.Controls.Add(this.hiddenCheckEdit);
            this.Controls.Add(this.consumerCheckEdit);
            this.Controls.Add(this.nodeTypeCheckEdit);
            this.Controls.Add(this.consumersEdit);
            this.Controls.Add(this.nodeTypeCombo);
            this.Controls.Add(this.panelControl2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("NodeSettingsGroupOpForm.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodeSettingsGroupOpForm";
            this.Text = "Параметры объекта учета";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.consumersEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeTypeCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nodeTypeCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.consumerCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hiddenCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHidden.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private VspPopupContainerEdit consumersEdit;
        private DevExpress.XtraEditors.ImageComboBoxEdit nodeTypeCombo;
        private DevExpress.XtraEditors.CheckEdit nodeTypeCheckEdit;
        private DevExpress.XtraEditors.CheckEdit consumerCheckEdit;
        private DevExpress.XtraEditors.CheckEdit hiddenCheckEdit;
        private DevExpress.XtraEditors.RadioGroup checkHidden;
    }
}
