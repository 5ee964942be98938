namespace ObvaTo.Forms
{
    partial class VspGroupConnectionSettingsOptoIEC
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.lcPort = new DevExpress.XtraEditors.LabelControl();
            this.cbePort = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcTimeOut = new DevExpress.XtraEditors.LabelControl();
            this.lcSec = new DevExpress.XtraEditors.LabelControl();
            this.nseTimeOut = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cbePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nseTimeOut.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lcPort
            // 
            this.lcPort.Location = new System.Drawing.Point(12, 18);
            this.lcPort.Name = "lcPort";
            this.lcPort.Size = new System.Drawing.Size(55, 13);
            this.lcPort.TabIndex = 0;
            this.lcPort.Text = "COM-порт:";
            // 
            // cbePort
            // 
            this.cbePort.Location = new System.Drawing.Point(73, 15);
            this.cbePort.Name = "cbePort";
            this.cbePort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbePort.Properties.DropDownRows = 13;
            this.cbePort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbePort.Size = new System.Drawing.Size(124, 20);
            this.cbePort.TabIndex = 1;
            // 
            // lcTimeOut
            // 
            this.lcTimeOut.Location = new System.Drawing.Point(12, 44);
            this.lcTimeOut.Name = "lcTimeOut";
            this.lcTimeOut.Size = new System.Drawing.Size(49, 13);
            this.lcTimeOut.TabIndex = 2;
            this.lcTimeOut.Text = "Таймаут:";
            // 
            // lcSec
            // 
            this.lcSec.Location = new System.Drawing.Point(153, 44);
            this.lcSec.Name = "lcSec";
            this.lcSec.Size = new System.Drawing.Size(21, 13);
            this.lcSec.TabIndex = 4;
            this.lcSec.Text = "сек.";
            // 
            // nseTimeOut
            // 
            this.nseTimeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nseTimeOut.Location = new System.Drawing.Point(73, 41);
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
            this.nseTimeOut.TabIndex = 3;
            // 
            // VspGroupConnectionSettingsOptoIEC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nseTimeOut);
            this.Controls.Add(this.cbePort);
            this.Controls.Add(this.lcSec);
            this.Controls.Add(this.lcTimeOut);
            this.Controls.Add(this.lcPort);
            this.Name = "VspGroupConnectionSettingsOptoIEC";
            this.Size = new System.Drawing.Size(421, 76);
            ((System.ComponentModel.ISupportInitialize)(this.cbePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nseTimeOut.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl lcPort;
        private DevExpress.XtraEditors.ComboBoxEdit cbePort;
        private DevExpress.XtraEditors.LabelControl lcTimeOut;
        private DevExpress.XtraEditors.LabelControl lcSec;
        private DevExpress.XtraEditors.SpinEdit nseTimeOut;
    }
}
