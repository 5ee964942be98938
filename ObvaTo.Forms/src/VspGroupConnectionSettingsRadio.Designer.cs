namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsRadio
    {
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        private DevExpress.XtraEditors.LabelControl labelRxDelay;
        private DevExpress.XtraEditors.LabelControl labelRxDelayMc;
        private DevExpress.XtraEditors.SpinEdit rxDelay;
        private DevExpress.XtraEditors.CheckEdit checkASEV;
        private VspPopupContainerEdit comPort;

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
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            this.labelRxDelay = new DevExpress.XtraEditors.LabelControl();
            this.labelRxDelayMc = new DevExpress.XtraEditors.LabelControl();
            this.rxDelay = new DevExpress.XtraEditors.SpinEdit();
            this.checkASEV = new DevExpress.XtraEditors.CheckEdit();
            this.comPort = new VspPopupContainerEdit();
            ((System.ComponentModel.ISupportInitialize) (this.comSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.rxDelay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.checkASEV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.comPort.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 18);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(67, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Порт опроса:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(219, 18);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 13);
            this.labelControl2.TabIndex = 2;
            this.labelControl2.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(286, 15);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comSpeed.Size = new System.Drawing.Size(111, 20);
            this.comSpeed.TabIndex = 3;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 70);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 7;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(165, 70);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 9;
            this.labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(85, 67);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.Mask.EditMask = "\\d+";
            this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.timeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.timeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Size = new System.Drawing.Size(72, 20);
            this.timeOut.TabIndex = 8;
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(85, 41);
            this.phone.Name = "phone";
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 5;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 44);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(48, 13);
            this.labelPhone.TabIndex = 4;
            this.labelPhone.Text = "Телефон:";
            // 
            // labelRxDelay
            // 
            this.labelRxDelay.Location = new System.Drawing.Point(203, 70);
            this.labelRxDelay.Name = "labelRxDelay";
            this.labelRxDelay.Size = new System.Drawing.Size(107, 13);
            this.labelRxDelay.TabIndex = 10;
            this.labelRxDelay.Text = "Задержка передачи:";
            // 
            // labelRxDelayMc
            // 
            this.labelRxDelayMc.Location = new System.Drawing.Point(396, 70);
            this.labelRxDelayMc.Name = "labelRxDelayMc";
            this.labelRxDelayMc.Size = new System.Drawing.Size(15, 13);
            this.labelRxDelayMc.TabIndex = 12;
            this.labelRxDelayMc.Text = "мс.";
            // 
            // rxDelay
            // 
            this.rxDelay.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.rxDelay.Location = new System.Drawing.Point(316, 67);
            this.rxDelay.Name = "rxDelay";
            this.rxDelay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rxDelay.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.rxDelay.Properties.Mask.EditMask = "\\d+";
            this.rxDelay.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.rxDelay.Properties.MaxValue = new decimal(new int[] {
            15000,
            0,
            0,
            0});
            this.rxDelay.Size = new System.Drawing.Size(72, 20);
            this.rxDelay.TabIndex = 11;
            // 
            // checkASEV
            // 
            this.checkASEV.Location = new System.Drawing.Point(260, 41);
            this.checkASEV.Name = "checkASEV";
            this.checkASEV.Properties.AutoWidth = true;
            this.checkASEV.Properties.Caption = "через адаптер АСЕВ-040";
            this.checkASEV.Size = new System.Drawing.Size(149, 20);
            this.checkASEV.TabIndex = 6;
            this.checkASEV.CheckedChanged += new System.EventHandler(this.checkASEV_CheckedChanged);
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(85, 15);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Size = new System.Drawing.Size(128, 20);
            this.comPort.TabIndex = 1;
            this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // VspGroupConnectionSettingsRadio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.comPort);
            this.Controls.Add(this.checkASEV);
            this.Controls.Add(this.phone);
            this.Controls.Add(this.rxDelay);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.comSpeed);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelRxDelayMc);
            this.Controls.Add(this.labelRxDelay);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl1);
            this.Name = "VspGroupConnectionSettingsRadio";
            this.Size = new System.Drawing.Size(421, 102);
            ((System.ComponentModel.ISupportInitialize) (this.comSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.rxDelay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.checkASEV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.comPort.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
