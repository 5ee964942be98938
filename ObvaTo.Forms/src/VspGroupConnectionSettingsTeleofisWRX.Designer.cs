namespace ObvaTo.Forms
{
    partial class VspGroupConnectionSettingsTeleofisWRX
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblAdapterId = new DevExpress.XtraEditors.LabelControl();
            this.txtAdapterId = new DevExpress.XtraEditors.TextEdit();
            this.txtTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lblSeconds = new DevExpress.XtraEditors.LabelControl();
            this.lblTimeout = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.txtAdapterId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTimeout.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAdapterId
            // 
            this.lblAdapterId.Location = new System.Drawing.Point(13, 14);
            this.lblAdapterId.Name = "lblAdapterId";
            this.lblAdapterId.Size = new System.Drawing.Size(130, 13);
            this.lblAdapterId.TabIndex = 1;
            this.lblAdapterId.Text = "Adapter ID:";
            // 
            // txtAdapterId
            // 
            this.txtAdapterId.CausesValidation = false;
            this.txtAdapterId.Location = new System.Drawing.Point(231, 11);
            this.txtAdapterId.Name = "txtAdapterId";
            this.txtAdapterId.Properties.Mask.EditMask = "\\d+";
            this.txtAdapterId.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtAdapterId.Size = new System.Drawing.Size(130, 20);
            this.txtAdapterId.TabIndex = 2;
            // 
            // txtTimeout
            // 
            this.txtTimeout.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtTimeout.Location = new System.Drawing.Point(74, 40);
            this.txtTimeout.Name = "txtTimeout";
            this.txtTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.txtTimeout.Properties.Mask.EditMask = "\\d+";
            this.txtTimeout.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.txtTimeout.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.txtTimeout.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtTimeout.Size = new System.Drawing.Size(72, 20);
            this.txtTimeout.TabIndex = 16;
            // 
            // lblSeconds
            // 
            this.lblSeconds.Location = new System.Drawing.Point(154, 43);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(21, 13);
            this.lblSeconds.TabIndex = 17;
            this.lblSeconds.Text = "sec.";
            // 
            // lblTimeout
            // 
            this.lblTimeout.Location = new System.Drawing.Point(13, 43);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(50, 13);
            this.lblTimeout.TabIndex = 15;
            this.lblTimeout.Text = "Timeout:";
            // 
            // VspGroupConnectionSettingsTeleofisWRX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtTimeout);
            this.Controls.Add(this.lblSeconds);
            this.Controls.Add(this.lblTimeout);
            this.Controls.Add(this.txtAdapterId);
            this.Controls.Add(this.lblAdapterId);
            this.Name = "VspGroupConnectionSettingsTeleofisWRX";
            this.Size = new System.Drawing.Size(421, 75);
            ((System.ComponentModel.ISupportInitialize)(this.txtAdapterId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtTimeout.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblAdapterId;
        private DevExpress.XtraEditors.TextEdit txtAdapterId;
        private DevExpress.XtraEditors.SpinEdit txtTimeout;
        private DevExpress.XtraEditors.LabelControl lblSeconds;
        private DevExpress.XtraEditors.LabelControl lblTimeout;
    }
}
