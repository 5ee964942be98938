namespace ObvaTo.Forms
{
    partial class VspDatabaseConnectionControl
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
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboProviders = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.scrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboProviders.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(0, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(60, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Провайдер:";
            // 
            // comboProviders
            // 
            this.comboProviders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboProviders.Location = new System.Drawing.Point(150, 0);
            this.comboProviders.Name = "comboProviders";
            this.comboProviders.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboProviders.Size = new System.Drawing.Size(276, 20);
            this.comboProviders.TabIndex = 1;
            this.comboProviders.SelectedIndexChanged += new System.EventHandler(this.comboProviders_SelectedIndexChanged);
            // 
            // scrollableControl
            // 
            this.scrollableControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollableControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.scrollableControl.Appearance.Options.UseBackColor = true;
            this.scrollableControl.Location = new System.Drawing.Point(0, 26);
            this.scrollableControl.Name = "scrollableControl";
            this.scrollableControl.Size = new System.Drawing.Size(426, 119);
            this.scrollableControl.TabIndex = 4;
            // 
            // VspDatabaseConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.scrollableControl);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comboProviders);
            this.Name = "VspDatabaseConnectionControl";
            this.Size = new System.Drawing.Size(426, 145);
            ((System.ComponentModel.ISupportInitialize)(this.comboProviders.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboProviders;
        private DevExpress.XtraEditors.XtraScrollableControl scrollableControl;
    }
}
