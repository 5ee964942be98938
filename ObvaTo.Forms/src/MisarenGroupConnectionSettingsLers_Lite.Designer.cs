namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsLers_Lite
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsLers_Lite));
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.sip = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imagesSipAccounts = new DevExpress.Utils.ImageCollection(this.components);
            this.checkWithoutCall = new DevExpress.XtraEditors.CheckEdit();
            this.checkSipAccount = new DevExpress.XtraEditors.CheckEdit();
            this.checkModem = new DevExpress.XtraEditors.CheckEdit();
            this.labSipAccount = new DevExpress.XtraEditors.LabelControl();
            this.labComPort = new DevExpress.XtraEditors.LabelControl();
            this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
            this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            this.comPort = new ObvaTo.Forms.VspPopupContainerEdit();
            this.checkSms = new DevExpress.XtraEditors.CheckEdit();
            this.callText = new DevExpress.XtraEditors.TextEdit();
            this.labelCall = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSms.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.callText.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(12, 13);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(156, 13);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "Идентификатор GPRS-модема:";
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(197, 10);
            this.adapter.Name = "adapter";
            this.adapter.Size = new System.Drawing.Size(158, 20);
            this.adapter.TabIndex = 1;
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(78, 223);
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
            this.timeOut.TabIndex = 12;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(156, 226);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 23;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 226);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 21;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 245);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
            this.checkDisconnect.TabIndex = 13;
            // 
            // sip
            // 
            this.sip.Location = new System.Drawing.Point(132, 177);
            this.sip.Name = "sip";
            this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sip.Properties.SmallImages = this.imagesSipAccounts;
            this.sip.Properties.Sorted = true;
            this.sip.Size = new System.Drawing.Size(286, 20);
            this.sip.TabIndex = 10;
            // 
            // imagesSipAccounts
            // 
            this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
            this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(Properties.Resources), 0);
            this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
            // 
            // checkWithoutCall
            // 
            this.checkWithoutCall.Location = new System.Drawing.Point(12, 197);
            this.checkWithoutCall.Name = "checkWithoutCall";
            this.checkWithoutCall.Properties.AutoWidth = true;
            this.checkWithoutCall.Properties.Caption = "Без вызова";
            this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkWithoutCall.Properties.RadioGroupIndex = 0;
            this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
            this.checkWithoutCall.TabIndex = 11;
            this.checkWithoutCall.TabStop = false;
            this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
            // 
            // checkSipAccount
            // 
            this.checkSipAccount.Location = new System.Drawing.Point(12, 156);
            this.checkSipAccount.Name = "checkSipAccount";
            this.checkSipAccount.Properties.AutoWidth = true;
            this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
            this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkSipAccount.Properties.RadioGroupIndex = 0;
            this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
            this.checkSipAccount.TabIndex = 9;
            this.checkSipAccount.TabStop = false;
            this.checkSipAccount.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
            // 
            // checkModem
            // 
            this.checkModem.Location = new System.Drawing.Point(12, 117);
            this.checkModem.Name = "checkModem";
            this.checkModem.Properties.AutoWidth = true;
            this.checkModem.Properties.Caption = "Вызов через модем";
            this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkModem.Properties.RadioGroupIndex = 0;
            this.checkModem.Size = new System.Drawing.Size(117, 17);
            this.checkModem.TabIndex = 6;
            this.checkModem.TabStop = false;
            this.checkModem.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
            // 
            // labSipAccount
            // 
            this.labSipAccount.Location = new System.Drawing.Point(35, 180);
            this.labSipAccount.Name = "labSipAccount";
            this.labSipAccount.Size = new System.Drawing.Size(66, 13);
            this.labSipAccount.TabIndex = 18;
            this.labSipAccount.Text = "SIP-аккаунт:";
            // 
            // labComPort
            // 
            this.labComPort.Location = new System.Drawing.Point(35, 140);
            this.labComPort.Name = "labComPort";
            this.labComPort.Size = new System.Drawing.Size(67, 13);
            this.labComPort.TabIndex = 13;
            this.labComPort.Text = "Порт опроса:";
            // 
            // labComSpeed
            // 
            this.labComSpeed.Location = new System.Drawing.Point(283, 140);
            this.labComSpeed.Name = "labComSpeed";
            this.labComSpeed.Size = new System.Drawing.Size(52, 13);
            this.labComSpeed.TabIndex = 15;
            this.labComSpeed.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(341, 137);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comSpeed.Size = new System.Drawing.Size(74, 20);
            this.comSpeed.TabIndex = 8;
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(74, 39);
            this.phone.Name = "phone";
            this.phone.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
            this.phone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 2;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 42);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(48, 13);
            this.labelPhone.TabIndex = 10;
            this.labelPhone.Text = "Телефон:";
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(132, 137);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Size = new System.Drawing.Size(140, 20);
            this.comPort.TabIndex = 7;
            this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // checkSms
            // 
            this.checkSms.EditValue = true;
            this.checkSms.Location = new System.Drawing.Point(12, 75);
            this.checkSms.Name = "checkSms";
            this.checkSms.Properties.AutoWidth = true;
            this.checkSms.Properties.Caption = "Вызов через СМС";
            this.checkSms.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkSms.Properties.RadioGroupIndex = 0;
            this.checkSms.Size = new System.Drawing.Size(108, 17);
            this.checkSms.TabIndex = 4;
            this.checkSms.CheckedChanged += new System.EventHandler(this.checkSms_CheckedChanged);
            // 
            // callText
            // 
            this.callText.CausesValidation = false;
            this.callText.Location = new System.Drawing.Point(132, 95);
            this.callText.Name = "callText";
            this.callText.Size = new System.Drawing.Size(160, 20);
            this.callText.TabIndex = 5;
            // 
            // labelCall
            // 
            this.labelCall.Location = new System.Drawing.Point(35, 98);
            this.labelCall.Name = "labelCall";
            this.labelCall.Size = new System.Drawing.Size(73, 13);
            this.labelCall.TabIndex = 30;
            this.labelCall.Text = "Текст вызова:";
            // 
            // VspGroupConnectionSettingsLers_Lite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelCall);
            this.Controls.Add(this.callText);
            this.Controls.Add(this.checkSms);
            this.Controls.Add(this.comPort);
            this.Controls.Add(this.sip);
            this.Controls.Add(this.checkWithoutCall);
            this.Controls.Add(this.checkSipAccount);
            this.Controls.Add(this.checkModem);
            this.Controls.Add(this.labSipAccount);
            this.Controls.Add(this.labComPort);
            this.Controls.Add(this.labComSpeed);
            this.Controls.Add(this.comSpeed);
            this.Controls.Add(this.phone);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.adapter);
            this.Controls.Add(this.labelControl6);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGroupConnectionSettingsLers_Lite";
            this.Size = new System.Drawing.Size(426, 275);
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSms.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.callText.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit adapter;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        private DevExpress.XtraEditors.ImageComboBoxEdit sip;
        private DevExpress.XtraEditors.CheckEdit checkWithoutCall;
        private DevExpress.XtraEditors.CheckEdit checkSipAccount;
        private DevExpress.XtraEditors.CheckEdit checkModem;
        private DevExpress.XtraEditors.LabelControl labSipAccount;
        private DevExpress.XtraEditors.LabelControl labComPort;
        private DevExpress.XtraEditors.LabelControl labComSpeed;
        private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        private DevExpress.Utils.ImageCollection imagesSipAccounts;
        private VspPopupContainerEdit comPort;
        private DevExpress.XtraEditors.CheckEdit checkSms;
        private DevExpress.XtraEditors.TextEdit callText;
        private DevExpress.XtraEditors.LabelControl labelCall;
    }
}
