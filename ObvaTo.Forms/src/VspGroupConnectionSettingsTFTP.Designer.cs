namespace ObvaTo.Forms
{
    partial class VspGroupConnectionSettingsTFTP
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsTFTP));
            this.lcTimeOut = new DevExpress.XtraEditors.LabelControl();
            this.lcSec = new DevExpress.XtraEditors.LabelControl();
            this.nseTimeOut = new DevExpress.XtraEditors.SpinEdit();
            this.teIp = new DevExpress.XtraEditors.TextEdit();
            this.lcIp = new DevExpress.XtraEditors.LabelControl();
            this.lcPort = new DevExpress.XtraEditors.LabelControl();
            this.tePort = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.nseTimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teIp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePort.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lcTimeOut
            // 
            this.lcTimeOut.Location = new System.Drawing.Point(12, 44);
            this.lcTimeOut.Name = "lcTimeOut";
            this.lcTimeOut.Size = new System.Drawing.Size(50, 13);
            this.lcTimeOut.TabIndex = 4;
            this.lcTimeOut.Text = "Таймаут:";
            // 
            // lcSec
            // 
            this.lcSec.Location = new System.Drawing.Point(149, 44);
            this.lcSec.Name = "lcSec";
            this.lcSec.Size = new System.Drawing.Size(21, 13);
            this.lcSec.TabIndex = 6;
            this.lcSec.Text = "сек.";
            // 
            // nseTimeOut
            // 
            this.nseTimeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nseTimeOut.Location = new System.Drawing.Point(71, 41);
            this.nseTimeOut.Name = "nseTimeOut";
            this.nseTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.nseTimeOut.Properties.Mask.EditMask = "\\d{1,4}";
            this.nseTimeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.nseTimeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nseTimeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nseTimeOut.Size = new System.Drawing.Size(72, 20);
            this.nseTimeOut.TabIndex = 5;
            // 
            // teIp
            // 
            this.teIp.CausesValidation = false;
            this.teIp.EditValue = "";
            this.teIp.Location = new System.Drawing.Point(71, 15);
            this.teIp.Name = "teIp";
            this.teIp.Properties.Mask.EditMask = resources.GetString("teIp.Properties.Mask.EditMask");
            this.teIp.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.teIp.Properties.Mask.ShowPlaceHolders = false;
            this.teIp.Size = new System.Drawing.Size(147, 20);
            this.teIp.TabIndex = 1;
            // 
            // lcIp
            // 
            this.lcIp.Location = new System.Drawing.Point(12, 18);
            this.lcIp.Name = "lcIp";
            this.lcIp.Size = new System.Drawing.Size(48, 13);
            this.lcIp.TabIndex = 0;
            this.lcIp.Text = "IP-адрес:";
            // 
            // lcPort
            // 
            this.lcPort.Location = new System.Drawing.Point(233, 18);
            this.lcPort.Name = "lcPort";
            this.lcPort.Size = new System.Drawing.Size(29, 13);
            this.lcPort.TabIndex = 2;
            this.lcPort.Text = "Порт:";
            // 
            // tePort
            // 
            this.tePort.EditValue = "69";
            this.tePort.Location = new System.Drawing.Point(277, 15);
            this.tePort.Name = "tePort";
            this.tePort.Properties.Mask.EditMask = "\\d{1,5}";
            this.tePort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.tePort.Size = new System.Drawing.Size(111, 20);
            this.tePort.TabIndex = 3;
            // 
            // VspGroupConnectionSettingsTFTP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tePort);
            this.Controls.Add(this.teIp);
            this.Controls.Add(this.nseTimeOut);
            this.Controls.Add(this.lcSec);
            this.Controls.Add(this.lcPort);
            this.Controls.Add(this.lcIp);
            this.Controls.Add(this.lcTimeOut);
            this.Name = "VspGroupConnectionSettingsTFTP";
            this.Size = new System.Drawing.Size(421, 75);
            ((System.ComponentModel.ISupportInitialize)(this.nseTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teIp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePort.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl lcTimeOut;
        private DevExpress.XtraEditors.LabelControl lcSec;
        private DevExpress.XtraEditors.SpinEdit nseTimeOut;
        private DevExpress.XtraEditors.TextEdit teIp;
        private DevExpress.XtraEditors.LabelControl lcIp;
        private DevExpress.XtraEditors.LabelControl lcPort;
        private DevExpress.XtraEditors.TextEdit tePort;
    }
}
