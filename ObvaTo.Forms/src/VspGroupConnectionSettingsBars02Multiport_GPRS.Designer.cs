using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    partial class VspGroupConnectionSettingsBars02Multiport_GPRS
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsBars02Multiport_GPRS));
      this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
      this.adapter = new DevExpress.XtraEditors.TextEdit();
      this.timeOut = new DevExpress.XtraEditors.SpinEdit();
      this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
      this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
      this.internalComSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
      this.internalComPort = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
      this.internalParity = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
      this.spinEditStopbitsInternal = new DevExpress.XtraEditors.SpinEdit();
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
      this.comPort = new VspPopupContainerEdit();
      ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalComSpeed.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalComPort.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalParity.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.spinEditStopbitsInternal.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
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
      this.timeOut.Location = new System.Drawing.Point(78, 222);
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
      this.timeOut.TabIndex = 22;
      // 
      // labelControl4
      // 
      this.labelControl4.Location = new System.Drawing.Point(156, 225);
      this.labelControl4.Name = "labelControl4";
      this.labelControl4.Size = new System.Drawing.Size(21, 13);
      this.labelControl4.TabIndex = 23;
      this.labelControl4.Text = "сек.";
      // 
      // labelControl3
      // 
      this.labelControl3.Location = new System.Drawing.Point(12, 225);
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new System.Drawing.Size(50, 13);
      this.labelControl3.TabIndex = 21;
      this.labelControl3.Text = "Тайм-аут:";
      // 
      // checkDisconnect
      // 
      this.checkDisconnect.Location = new System.Drawing.Point(12, 244);
      this.checkDisconnect.Name = "checkDisconnect";
      this.checkDisconnect.Properties.AutoWidth = true;
      this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
      this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
      this.checkDisconnect.TabIndex = 24;
      // 
      // internalComSpeed
      // 
      this.internalComSpeed.Location = new System.Drawing.Point(283, 38);
      this.internalComSpeed.Name = "internalComSpeed";
      this.internalComSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.internalComSpeed.Properties.DropDownRows = 13;
      this.internalComSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.internalComSpeed.Size = new System.Drawing.Size(111, 20);
      this.internalComSpeed.TabIndex = 5;
      // 
      // labelControl2
      // 
      this.labelControl2.Location = new System.Drawing.Point(207, 41);
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new System.Drawing.Size(52, 13);
      this.labelControl2.TabIndex = 4;
      this.labelControl2.Text = "Скорость:";
      // 
      // internalComPort
      // 
      this.internalComPort.Location = new System.Drawing.Point(74, 38);
      this.internalComPort.Name = "internalComPort";
      this.internalComPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.internalComPort.Properties.DropDownRows = 13;
      this.internalComPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.internalComPort.Size = new System.Drawing.Size(124, 20);
      this.internalComPort.TabIndex = 3;
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point(12, 41);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size(29, 13);
      this.labelControl1.TabIndex = 2;
      this.labelControl1.Text = "Порт:";
      // 
      // labelControl5
      // 
      this.labelControl5.Location = new System.Drawing.Point(166, 67);
      this.labelControl5.Name = "labelControl5";
      this.labelControl5.Size = new System.Drawing.Size(112, 13);
      this.labelControl5.TabIndex = 8;
      this.labelControl5.Text = "Количество стоп-бит:";
      // 
      // internalParity
      // 
      this.internalParity.Location = new System.Drawing.Point(74, 64);
      this.internalParity.Name = "internalParity";
      this.internalParity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.internalParity.Properties.DropDownRows = 13;
      this.internalParity.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.internalParity.Size = new System.Drawing.Size(72, 20);
      this.internalParity.TabIndex = 7;
      // 
      // labelControl7
      // 
      this.labelControl7.Location = new System.Drawing.Point(12, 67);
      this.labelControl7.Name = "labelControl7";
      this.labelControl7.Size = new System.Drawing.Size(52, 13);
      this.labelControl7.TabIndex = 6;
      this.labelControl7.Text = "Четность:";
      // 
      // spinEditStopbitsInternal
      // 
      this.spinEditStopbitsInternal.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.spinEditStopbitsInternal.Location = new System.Drawing.Point(283, 64);
      this.spinEditStopbitsInternal.Name = "spinEditStopbitsInternal";
      this.spinEditStopbitsInternal.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.spinEditStopbitsInternal.Properties.Mask.EditMask = "\\d+";
      this.spinEditStopbitsInternal.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.spinEditStopbitsInternal.Properties.MaxValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.spinEditStopbitsInternal.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.spinEditStopbitsInternal.Properties.NullText = "1";
      this.spinEditStopbitsInternal.Size = new System.Drawing.Size(72, 20);
      this.spinEditStopbitsInternal.TabIndex = 9;
      // 
      // sip
      // 
      this.sip.Location = new System.Drawing.Point(132, 176);
      this.sip.Name = "sip";
      this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.sip.Properties.SmallImages = this.imagesSipAccounts;
      this.sip.Properties.Sorted = true;
      this.sip.Size = new System.Drawing.Size(286, 20);
      this.sip.TabIndex = 19;
      // 
      // imagesSipAccounts
      // 
      this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
      this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(Resources), 0);
      this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
      // 
      // checkWithoutCall
      // 
      this.checkWithoutCall.Location = new System.Drawing.Point(12, 196);
      this.checkWithoutCall.Name = "checkWithoutCall";
      this.checkWithoutCall.Properties.AutoWidth = true;
      this.checkWithoutCall.Properties.Caption = "Без вызова";
      this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.checkWithoutCall.Properties.RadioGroupIndex = 0;
      this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
      this.checkWithoutCall.TabIndex = 20;
      this.checkWithoutCall.TabStop = false;
      this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
      // 
      // checkSipAccount
      // 
      this.checkSipAccount.Location = new System.Drawing.Point(12, 155);
      this.checkSipAccount.Name = "checkSipAccount";
      this.checkSipAccount.Properties.AutoWidth = true;
      this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
      this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.checkSipAccount.Properties.RadioGroupIndex = 0;
      this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
      this.checkSipAccount.TabIndex = 17;
      this.checkSipAccount.TabStop = false;
      this.checkSipAccount.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
      // 
      // checkModem
      // 
      this.checkModem.EditValue = true;
      this.checkModem.Location = new System.Drawing.Point(12, 116);
      this.checkModem.Name = "checkModem";
      this.checkModem.Properties.AutoWidth = true;
      this.checkModem.Properties.Caption = "Вызов через модем";
      this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.checkModem.Properties.RadioGroupIndex = 0;
      this.checkModem.Size = new System.Drawing.Size(117, 17);
      this.checkModem.TabIndex = 12;
      this.checkModem.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
      // 
      // labSipAccount
      // 
      this.labSipAccount.Location = new System.Drawing.Point(35, 179);
      this.labSipAccount.Name = "labSipAccount";
      this.labSipAccount.Size = new System.Drawing.Size(66, 13);
      this.labSipAccount.TabIndex = 18;
      this.labSipAccount.Text = "SIP-аккаунт:";
      // 
      // labComPort
      // 
      this.labComPort.Location = new System.Drawing.Point(35, 139);
      this.labComPort.Name = "labComPort";
      this.labComPort.Size = new System.Drawing.Size(67, 13);
      this.labComPort.TabIndex = 13;
      this.labComPort.Text = "Порт опроса:";
      // 
      // labComSpeed
      // 
      this.labComSpeed.Location = new System.Drawing.Point(283, 139);
      this.labComSpeed.Name = "labComSpeed";
      this.labComSpeed.Size = new System.Drawing.Size(52, 13);
      this.labComSpeed.TabIndex = 15;
      this.labComSpeed.Text = "Скорость:";
      // 
      // comSpeed
      // 
      this.comSpeed.Location = new System.Drawing.Point(341, 136);
      this.comSpeed.Name = "comSpeed";
      this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comSpeed.Properties.DropDownRows = 13;
      this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.comSpeed.Size = new System.Drawing.Size(74, 20);
      this.comSpeed.TabIndex = 16;
      // 
      // phone
      // 
      this.phone.CausesValidation = false;
      this.phone.Location = new System.Drawing.Point(74, 90);
      this.phone.Name = "phone";
      this.phone.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
      this.phone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.phone.Size = new System.Drawing.Size(160, 20);
      this.phone.TabIndex = 11;
      // 
      // labelPhone
      // 
      this.labelPhone.Location = new System.Drawing.Point(12, 93);
      this.labelPhone.Name = "labelPhone";
      this.labelPhone.Size = new System.Drawing.Size(48, 13);
      this.labelPhone.TabIndex = 10;
      this.labelPhone.Text = "Телефон:";
      // 
      // comPort
      // 
      this.comPort.Location = new System.Drawing.Point(132, 136);
      this.comPort.Name = "comPort";
      this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comPort.Size = new System.Drawing.Size(140, 20);
      this.comPort.TabIndex = 14;
      this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
      // 
      // VspGroupConnectionSettingsBars02Multiport_GPRS
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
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
      this.Controls.Add(this.spinEditStopbitsInternal);
      this.Controls.Add(this.labelControl5);
      this.Controls.Add(this.internalParity);
      this.Controls.Add(this.labelControl7);
      this.Controls.Add(this.internalComSpeed);
      this.Controls.Add(this.labelControl2);
      this.Controls.Add(this.internalComPort);
      this.Controls.Add(this.labelControl1);
      this.Controls.Add(this.checkDisconnect);
      this.Controls.Add(this.timeOut);
      this.Controls.Add(this.labelControl4);
      this.Controls.Add(this.labelControl3);
      this.Controls.Add(this.adapter);
      this.Controls.Add(this.labelControl6);
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Name = "VspGroupConnectionSettingsBars02Multiport_GPRS";
      this.Size = new System.Drawing.Size(426, 273);
      ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalComSpeed.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalComPort.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.internalParity.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.spinEditStopbitsInternal.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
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
        private DevExpress.XtraEditors.ComboBoxEdit internalComSpeed;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit internalComPort;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.ComboBoxEdit internalParity;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.SpinEdit spinEditStopbitsInternal;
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
    }
}
