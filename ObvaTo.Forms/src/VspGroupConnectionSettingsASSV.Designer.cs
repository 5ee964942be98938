using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	partial class VspGroupConnectionSettingsASSV
	{
		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsASSV));
			this.labComPort = new DevExpress.XtraEditors.LabelControl();
			this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
			this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.timeOut = new DevExpress.XtraEditors.SpinEdit();
			this.phone = new DevExpress.XtraEditors.TextEdit();
			this.labelPhone = new DevExpress.XtraEditors.LabelControl();
			this.mode = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.adapter = new DevExpress.XtraEditors.TextEdit();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.password = new DevExpress.XtraEditors.TextEdit();
			this.checkDirectEquipRequests = new DevExpress.XtraEditors.CheckEdit();
			this.checkModem = new DevExpress.XtraEditors.CheckEdit();
			this.checkSipAccount = new DevExpress.XtraEditors.CheckEdit();
			this.labSipAccount = new DevExpress.XtraEditors.LabelControl();
			this.sip = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.imagesSipAccounts = new DevExpress.Utils.ImageCollection(this.components);
			this.checkWithoutCall = new DevExpress.XtraEditors.CheckEdit();
			this.checkRedirectEndpoints = new DevExpress.XtraEditors.CheckEdit();
			this.endPoint = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.imagesRedirectEndpoints = new DevExpress.Utils.ImageCollection(this.components);
			this.phone2 = new DevExpress.XtraEditors.TextEdit();
			this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
			this.labelSim1 = new DevExpress.XtraEditors.LabelControl();
			this.labelSim2 = new DevExpress.XtraEditors.LabelControl();
			this.comPort = new VspPopupContainerEdit();
			this.dropDownPhone1 = new DevExpress.XtraEditors.DropDownButton();
			this.popupPhone = new DevExpress.XtraBars.PopupMenu(this.components);
			this.barUseVoiceCall = new DevExpress.XtraBars.BarButtonItem();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.bar2 = new DevExpress.XtraBars.Bar();
			this.bar3 = new DevExpress.XtraBars.Bar();
			this.dropDownPhone2 = new DevExpress.XtraEditors.DropDownButton();
			this.popupPhone2 = new DevExpress.XtraBars.PopupMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.password.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDirectEquipRequests.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndpoints.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.endPoint.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupPhone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupPhone2)).BeginInit();
			this.SuspendLayout();
			// 
			// labComPort
			// 
			this.labComPort.Location = new System.Drawing.Point(35, 144);
			this.labComPort.Name = "labComPort";
			this.labComPort.Size = new System.Drawing.Size(67, 13);
			this.labComPort.TabIndex = 15;
			this.labComPort.Text = "Порт опроса:";
			// 
			// labComSpeed
			// 
			this.labComSpeed.Location = new System.Drawing.Point(286, 144);
			this.labComSpeed.Name = "labComSpeed";
			this.labComSpeed.Size = new System.Drawing.Size(52, 13);
			this.labComSpeed.TabIndex = 17;
			this.labComSpeed.Text = "Скорость:";
			// 
			// comSpeed
			// 
			this.comSpeed.Location = new System.Drawing.Point(344, 141);
			this.comSpeed.Name = "comSpeed";
			this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comSpeed.Properties.DropDownRows = 13;
			this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comSpeed.Size = new System.Drawing.Size(74, 20);
			this.comSpeed.TabIndex = 18;
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(12, 246);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(50, 13);
			this.labelControl3.TabIndex = 23;
			this.labelControl3.Text = "Тайм-аут:";
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(152, 246);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(21, 13);
			this.labelControl4.TabIndex = 25;
			this.labelControl4.Text = "сек.";
			// 
			// timeOut
			// 
			this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.timeOut.Location = new System.Drawing.Point(74, 243);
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
			this.timeOut.TabIndex = 24;
			// 
			// phone
			// 
			this.phone.CausesValidation = false;
			this.phone.Location = new System.Drawing.Point(74, 67);
			this.phone.Name = "phone";
			this.phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
			this.phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
			this.phone.Size = new System.Drawing.Size(160, 20);
			this.phone.TabIndex = 5;
			// 
			// labelPhone
			// 
			this.labelPhone.Location = new System.Drawing.Point(12, 70);
			this.labelPhone.Name = "labelPhone";
			this.labelPhone.Size = new System.Drawing.Size(57, 13);
			this.labelPhone.TabIndex = 4;
			this.labelPhone.Text = "Телефон 1:";
			// 
			// mode
			// 
			this.mode.Location = new System.Drawing.Point(328, 67);
			this.mode.Name = "mode";
			this.mode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.mode.Properties.DropDownRows = 13;
			this.mode.Properties.Items.AddRange(new object[] {
            "GPRS",
            "CSD"});
			this.mode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.mode.Size = new System.Drawing.Size(92, 20);
			this.mode.TabIndex = 9;
			this.mode.SelectedIndexChanged += new System.EventHandler(this.comboMode_SelectedIndexChanged);
			// 
			// labelControl5
			// 
			this.labelControl5.Location = new System.Drawing.Point(286, 70);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(36, 13);
			this.labelControl5.TabIndex = 8;
			this.labelControl5.Text = "Режим:";
			// 
			// labelControl6
			// 
			this.labelControl6.Location = new System.Drawing.Point(12, 18);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(200, 13);
			this.labelControl6.TabIndex = 0;
			this.labelControl6.Text = "Идентификатор адаптера (до 8 цифр):";
			// 
			// adapter
			// 
			this.adapter.CausesValidation = false;
			this.adapter.Location = new System.Drawing.Point(290, 15);
			this.adapter.Name = "adapter";
			this.adapter.Properties.Mask.EditMask = "\\d+";
			this.adapter.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.adapter.Size = new System.Drawing.Size(130, 20);
			this.adapter.TabIndex = 1;
			// 
			// labelControl7
			// 
			this.labelControl7.Location = new System.Drawing.Point(12, 44);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(267, 13);
			this.labelControl7.TabIndex = 2;
			this.labelControl7.Text = "Пароль для дистанционной настройки (6 символов):";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(290, 41);
			this.password.Name = "password";
			this.password.Size = new System.Drawing.Size(130, 20);
			this.password.TabIndex = 3;
			// 
			// checkDirectEquipRequests
			// 
			this.checkDirectEquipRequests.Location = new System.Drawing.Point(190, 243);
			this.checkDirectEquipRequests.Name = "checkDirectEquipRequests";
			this.checkDirectEquipRequests.Properties.AutoWidth = true;
			this.checkDirectEquipRequests.Properties.Caption = "Не использовать оптимизацию запросов";
			this.checkDirectEquipRequests.Size = new System.Drawing.Size(226, 17);
			this.checkDirectEquipRequests.TabIndex = 26;
			// 
			// checkModem
			// 
			this.checkModem.EditValue = true;
			this.checkModem.Location = new System.Drawing.Point(12, 119);
			this.checkModem.Name = "checkModem";
			this.checkModem.Properties.AutoWidth = true;
			this.checkModem.Properties.Caption = "Вызов через модем";
			this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkModem.Properties.RadioGroupIndex = 0;
			this.checkModem.Size = new System.Drawing.Size(117, 17);
			this.checkModem.TabIndex = 14;
			this.checkModem.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// checkSipAccount
			// 
			this.checkSipAccount.Location = new System.Drawing.Point(12, 167);
			this.checkSipAccount.Name = "checkSipAccount";
			this.checkSipAccount.Properties.AutoWidth = true;
			this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
			this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkSipAccount.Properties.RadioGroupIndex = 0;
			this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
			this.checkSipAccount.TabIndex = 19;
			this.checkSipAccount.TabStop = false;
			this.checkSipAccount.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// labSipAccount
			// 
			this.labSipAccount.Location = new System.Drawing.Point(35, 195);
			this.labSipAccount.Name = "labSipAccount";
			this.labSipAccount.Size = new System.Drawing.Size(66, 13);
			this.labSipAccount.TabIndex = 20;
			this.labSipAccount.Text = "SIP-аккаунт:";
			// 
			// sip
			// 
			this.sip.Location = new System.Drawing.Point(132, 192);
			this.sip.Name = "sip";
			this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.sip.Properties.SmallImages = this.imagesSipAccounts;
			this.sip.Properties.Sorted = true;
			this.sip.Size = new System.Drawing.Size(286, 20);
			this.sip.TabIndex = 21;
			// 
			// imagesSipAccounts
			// 
			this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
			this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
			// 
			// checkWithoutCall
			// 
			this.checkWithoutCall.Location = new System.Drawing.Point(12, 218);
			this.checkWithoutCall.Name = "checkWithoutCall";
			this.checkWithoutCall.Properties.AutoWidth = true;
			this.checkWithoutCall.Properties.Caption = "Без вызова";
			this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.checkWithoutCall.Properties.RadioGroupIndex = 0;
			this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
			this.checkWithoutCall.TabIndex = 22;
			this.checkWithoutCall.TabStop = false;
			this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
			// 
			// checkRedirectEndpoints
			// 
			this.checkRedirectEndpoints.Location = new System.Drawing.Point(12, 270);
			this.checkRedirectEndpoints.Name = "checkRedirectEndpoints";
			this.checkRedirectEndpoints.Properties.AutoWidth = true;
			this.checkRedirectEndpoints.Properties.Caption = "Перенаправление входящих:";
			this.checkRedirectEndpoints.Size = new System.Drawing.Size(170, 17);
			this.checkRedirectEndpoints.TabIndex = 27;
			this.checkRedirectEndpoints.CheckedChanged += new System.EventHandler(this.checkRedirectEndpoints_CheckedChanged);
			// 
			// endPoint
			// 
			this.endPoint.Location = new System.Drawing.Point(188, 270);
			this.endPoint.Name = "endPoint";
			this.endPoint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.endPoint.Properties.SmallImages = this.imagesRedirectEndpoints;
			this.endPoint.Size = new System.Drawing.Size(230, 20);
			this.endPoint.TabIndex = 28;
			// 
			// imagesRedirectEndpoints
			// 
			this.imagesRedirectEndpoints.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesRedirectEndpoints.ImageStream")));
			this.imagesRedirectEndpoints.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_RedirectEndpoint_16x16, "GroupConnection_RedirectEndpoint_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imagesRedirectEndpoints.Images.SetKeyName(0, "GroupConnection_RedirectEndpoint_16x16");
			// 
			// phone2
			// 
			this.phone2.CausesValidation = false;
			this.phone2.Location = new System.Drawing.Point(74, 93);
			this.phone2.Name = "phone2";
			this.phone2.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
			this.phone2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.phone2.Size = new System.Drawing.Size(160, 20);
			this.phone2.TabIndex = 11;
			// 
			// labelPhone2
			// 
			this.labelPhone2.Location = new System.Drawing.Point(12, 96);
			this.labelPhone2.Name = "labelPhone2";
			this.labelPhone2.Size = new System.Drawing.Size(57, 13);
			this.labelPhone2.TabIndex = 10;
			this.labelPhone2.Text = "Телефон 2:";
			// 
			// labelSim1
			// 
			this.labelSim1.Location = new System.Drawing.Point(266, 70);
			this.labelSim1.Name = "labelSim1";
			this.labelSim1.Size = new System.Drawing.Size(6, 13);
			this.labelSim1.TabIndex = 7;
			this.labelSim1.Text = "*";
			// 
			// labelSim2
			// 
			this.labelSim2.Location = new System.Drawing.Point(266, 96);
			this.labelSim2.Name = "labelSim2";
			this.labelSim2.Size = new System.Drawing.Size(6, 13);
			this.labelSim2.TabIndex = 13;
			this.labelSim2.Text = "*";
			// 
			// comPort
			// 
			this.comPort.Location = new System.Drawing.Point(132, 141);
			this.comPort.Name = "comPort";
			this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comPort.Size = new System.Drawing.Size(140, 20);
			this.comPort.TabIndex = 16;
			this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
			// 
			// dropDownPhone1
			// 
			this.dropDownPhone1.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
			this.dropDownPhone1.DropDownControl = this.popupPhone;
			this.dropDownPhone1.Location = new System.Drawing.Point(234, 66);
			this.dropDownPhone1.MenuManager = this.barManager;
			this.dropDownPhone1.Name = "dropDownPhone1";
			this.dropDownPhone1.Size = new System.Drawing.Size(29, 22);
			this.dropDownPhone1.TabIndex = 6;
			this.dropDownPhone1.Text = "...";
			// 
			// popupPhone
			// 
			this.popupPhone.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barUseVoiceCall)});
			this.popupPhone.Manager = this.barManager;
			this.popupPhone.Name = "popupPhone";
			// 
			// barUseVoiceCall
			// 
			this.barUseVoiceCall.Caption = "Использовать голосовой вызов";
			this.barUseVoiceCall.Id = 0;
			this.barUseVoiceCall.Name = "barUseVoiceCall";
			this.barUseVoiceCall.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barUseVoiceCall_ItemClick);
			// 
			// barManager
			// 
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barUseVoiceCall});
			this.barManager.MaxItemId = 1;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager;
			this.barDockControlTop.Size = new System.Drawing.Size(430, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 296);
			this.barDockControlBottom.Manager = this.barManager;
			this.barDockControlBottom.Size = new System.Drawing.Size(430, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Manager = this.barManager;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 296);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(430, 0);
			this.barDockControlRight.Manager = this.barManager;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 296);
			// 
			// bar1
			// 
			this.bar1.BarName = "Tools";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 1;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar1.Text = "Tools";
			this.bar1.Visible = false;
			// 
			// bar2
			// 
			this.bar2.BarName = "Main menu";
			this.bar2.DockCol = 0;
			this.bar2.DockRow = 0;
			this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar2.OptionsBar.MultiLine = true;
			this.bar2.OptionsBar.UseWholeRow = true;
			this.bar2.Text = "Main menu";
			// 
			// bar3
			// 
			this.bar3.BarName = "Status bar";
			this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.bar3.DockCol = 0;
			this.bar3.DockRow = 0;
			this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.bar3.OptionsBar.AllowQuickCustomization = false;
			this.bar3.OptionsBar.DrawDragBorder = false;
			this.bar3.OptionsBar.UseWholeRow = true;
			this.bar3.Text = "Status bar";
			this.bar3.Visible = false;
			// 
			// dropDownPhone2
			// 
			this.dropDownPhone2.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
			this.dropDownPhone2.DropDownControl = this.popupPhone2;
			this.dropDownPhone2.Location = new System.Drawing.Point(234, 92);
			this.dropDownPhone2.MenuManager = this.barManager;
			this.dropDownPhone2.Name = "dropDownPhone2";
			this.dropDownPhone2.Size = new System.Drawing.Size(29, 22);
			this.dropDownPhone2.TabIndex = 12;
			this.dropDownPhone2.Text = "...";
			// 
			// popupPhone2
			// 
			this.popupPhone2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barUseVoiceCall)});
			this.popupPhone2.Manager = this.barManager;
			this.popupPhone2.Name = "popupPhone2";
			// 
			// VspGroupConnectionSettingsASSV
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.dropDownPhone2);
			this.Controls.Add(this.dropDownPhone1);
			this.Controls.Add(this.comPort);
			this.Controls.Add(this.labelSim2);
			this.Controls.Add(this.labelSim1);
			this.Controls.Add(this.phone2);
			this.Controls.Add(this.labelPhone2);
			this.Controls.Add(this.checkRedirectEndpoints);
			this.Controls.Add(this.endPoint);
			this.Controls.Add(this.sip);
			this.Controls.Add(this.checkWithoutCall);
			this.Controls.Add(this.checkSipAccount);
			this.Controls.Add(this.checkModem);
			this.Controls.Add(this.checkDirectEquipRequests);
			this.Controls.Add(this.labSipAccount);
			this.Controls.Add(this.labComPort);
			this.Controls.Add(this.labComSpeed);
			this.Controls.Add(this.password);
			this.Controls.Add(this.comSpeed);
			this.Controls.Add(this.adapter);
			this.Controls.Add(this.phone);
			this.Controls.Add(this.timeOut);
			this.Controls.Add(this.mode);
			this.Controls.Add(this.labelPhone);
			this.Controls.Add(this.labelControl7);
			this.Controls.Add(this.labelControl6);
			this.Controls.Add(this.labelControl5);
			this.Controls.Add(this.labelControl4);
			this.Controls.Add(this.labelControl3);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspGroupConnectionSettingsASSV";
			this.Size = new System.Drawing.Size(430, 296);
			((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.password.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDirectEquipRequests.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndpoints.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.endPoint.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupPhone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupPhone2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
