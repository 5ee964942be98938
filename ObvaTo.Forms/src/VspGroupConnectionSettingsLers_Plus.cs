/*
 * A settings panel for a group connection that copies the stored settings in Props into editors on
 * load and writes them back in Update. Four radio-style check editors in one group pick the
 * connection kind, and their CheckedChanged handlers enable only the editors that kind uses. The
 * port editor's value is turned into a typed Port when saving, and a data-event subscription keeps
 * the SIP account list in step with changes to the database while the panel is open.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using ObvaTo;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Группа настроек соединения импорта информации с "Интеллектуальных радиомодуль Лерс_plus".
    /// </summary>
    internal class VspGroupConnectionSettingsLers_Plus : VspGroupConnectionSettings, ISubscriberToObject
    {
        /// <summary>
        /// Owns components created with it, such as imagesSipAccounts, and is disposed together
        /// with the control in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit adapter;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        /// <summary>
        /// Each item's value is a SipAccount; DataEventToObject and the delete fallback cast item
        /// values to that type.
        /// </summary>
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
        /// <summary>
        /// The edit value may be a SerialPortInfo, DbModem, DbModemPool or string, and Update maps
        /// each of these to a different PortType.
        /// </summary>
        private VspPopupContainerEdit comPort;
        /// <summary>
        /// The selected index, not the text, is what gets saved, so item order matters.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit internalComPort;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit checkSms;
        private DevExpress.XtraEditors.LabelControl labelCall;
        private DevExpress.XtraEditors.TextEdit callText;

        /// <inheritdoc />
        public VspGroupConnectionSettingsLers_Plus()
        {
            // The editors must exist before the handlers below read and enable them.
            InitializeComponent();
            // The handlers are run once so enabled states match the designer defaults, where SMS
            // is checked. Both handlers set the port and speed editors from the modem-or-SMS state.
            checkModem_CheckedChanged(null, null);
            checkSms_CheckedChanged(null, null);
        }

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Subscribing lets the SIP list follow account adds, edits and deletes made elsewhere
            // while the panel is open.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.SomeClass, VspDataHelper.XpoClasses.DbSipAccount);

            // The list is cleared first so that a repeated load does not add the accounts twice.
            sip.Properties.Items.Clear();
            sip.Properties.Items.AddRange(
                Props.Sips.Select(r =>
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem(r.Name, r, 0)).ToArray());
            // The item is found by its value, which is the account whose Id equals the stored
            // Props.Sip.
            sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

            //Modem
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            internalComPort.Properties.Items.Clear();
            internalComPort.Properties.Items.AddRange(VspUtils.GetDescriptions(typeof(LersPlusComPortsEnum)).ToList());
            // The saved value is an index into the LersPlusComPortsEnum descriptions loaded just
            // above. Reordering that list changes what stored values mean.
            if (Props.InternalComPort.HasValue) internalComPort.SelectedIndex = Props.InternalComPort.Value;

            // Limits typed input in the adapter field to 29 characters.
            adapter.Properties.MaxLength = 29;
            adapter.Text = Props.Adapter;

            // Only the DisconnectIfNoTasks flag is read here. Any other flags in Props.Properties
            // are lost on the next Update.
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectIfNoTasks);

            // Checking one radio unchecks the others in group 0 and fires the CheckedChanged
            // handlers, so the enabled states follow. A stored type outside the four listed, such
            // as Unknown, loads as modem.
            switch (Props.Type)
            {
                case ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall:
                    checkWithoutCall.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                    checkSipAccount.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                    checkSms.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Plus:
                default:
                    checkModem.Checked = true;
                    break;
            }

            // The stored timeout is shown only for types that use it. Other types start at 30
            // seconds, inside the editor's range of 1 to 1000.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
                timeOut.Value = Props.TimeOut;
            else
                timeOut.Value = 30;

            callText.Text = Props.CallText;
            // Limits typed input in the phone field to 30 characters; its mask allows only a
            // leading plus or digit followed by digits.
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }

        /// <summary>
        /// When no option is checked, this returns Unknown. GetConnectionType below falls back to
        /// LERS_GSM_Plus_WithoutCall instead.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            // The editors form one radio group, so normally at most one check is true and the
            // order only matters if that breaks.
            if (checkModem.Checked) return ConnectionTypeEnum.LERS_GSM_Plus;
            if (checkSipAccount.Checked) return ConnectionTypeEnum.LERS_GSM_Plus_SIP;
            if (checkWithoutCall.Checked) return ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall;
            if (checkSms.Checked) return ConnectionTypeEnum.LERS_GSM_Plus_SMS;

            return ConnectionTypeEnum.Unknown;
        }

        /// <summary>
        /// Differs from OnGetSelectedConnectionType only when nothing is checked: it then returns
        /// LERS_GSM_Plus_WithoutCall, not Unknown, so the saved type is always one of the four
        /// Lers_Plus kinds.
        /// </summary>
        private ConnectionTypeEnum GetConnectionType()
        {
            if (checkModem.Checked)
                return ConnectionTypeEnum.LERS_GSM_Plus;
            if (checkSipAccount.Checked)
                return ConnectionTypeEnum.LERS_GSM_Plus_SIP;
            if (checkSms.Checked)
                return ConnectionTypeEnum.LERS_GSM_Plus_SMS;

            return ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall;
        }

        /// <summary>
        /// The SIP account is written only for the SIP type, and port and speed only for modem or
        /// SMS. For other types the previous values are left untouched.
        /// </summary>
        protected override void Update()
        {
            var connectionType = GetConnectionType();

            switch (connectionType)
            {
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                    // With no selection, or with a value that is not a SipAccount, the stored
                    // account becomes null.
                    Props.Sip = (sip.EditValue as SipAccount)?.Id;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Plus:
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                    // The editor value's runtime type decides the port kind. A plain string means
                    // an Ethernet port, and any other value clears the port.
                    switch (comPort.EditValue)
                    {
                        case SerialPortInfo portInfo:

                            // The port is stored by its display text, since a COM port has no
                            // database Id.
                            Props.ComPort = new Port { Type = PortType.Com, Name = portInfo.ToString() };

                            break;
                        case DbModem modem:

                            Props.ComPort = new Port { Type = PortType.Modem, Name = modem.Name, Id = modem.Id };

                            break;
                        case DbModemPool modemPool:

                            Props.ComPort = new Port { Type = PortType.Pool, Name = modemPool.Name, Id = modemPool.Id };
                            break;
                        case string _:

                            // The string's content is not used; only its type selects AnyModem,
                            // whose description becomes the name.
                            Props.ComPort = new Port { Type = PortType.AnyModem, Name = PortType.AnyModem.GetDescription() };
                            break;

                        default:

                            Props.ComPort = null;
                            break;
                    }

                    // An empty speed selection is stored as null.
                    Props.ComSpeed = (int?)comSpeed.SelectedItem;
                    break;
            }

            // The type is written for every kind, after the kind-specific fields above.
            Props.Type = connectionType;
            Props.Adapter = adapter.Text;
            // The spin value is a decimal limited to 1 through 1000, so the cast to int loses
            // nothing. It is saved even for types that ignore it, so the default of 30 set on load
            // is stored for them.
            Props.TimeOut = (int)timeOut.Value;
            // -1 means nothing is selected and is stored as null.
            Props.InternalComPort = internalComPort.SelectedIndex != -1 ? internalComPort.SelectedIndex : (int?)null;
            // A blank or whitespace-only phone is stored as null, not as an empty string.
            Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
            // All property flags are replaced, leaving only DisconnectIfNoTasks or None.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectIfNoTasks : DbGroupConnectionPropertyEnum.None;
            Props.CallText = callText.Text;
        }

        /// <inheritdoc />
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events can arrive off the UI thread. BeginInvoke re-posts the call to the
            // control's thread and returns without waiting, so the handling below always runs on
            // the UI thread.
            if (InvokeRequired)
            {
                // The same method is queued with the same arguments, and it passes this check when
                // it runs on the UI thread.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            // Events for any other persistent class are ignored.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount)
            {
                // The lookup is done once, before the switch, and both branches use it. The cast
                // assumes every item in the list holds a SipAccount.
                var itemEdit = sip.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);

                // Event types other than add and delete make no change.
                switch (args.EventType)
                {
                    case DataEventTypeEnum.AddItem:
                        {
                            // AddItem covers both new and changed accounts. An existing item is
                            // renamed in place, and a missing one is added. Passing true reloads
                            // the object from the store rather than using a cached copy.
                            var dbSip = Session.GetObjectByKey<DbSipAccount>(args.Id, true);
                            // The account may already be gone by the time the event is handled. In
                            // that case the event is ignored.
                            if (dbSip == null)
                                return;

                            //проверяем привязку к нижнему узлу
                            if (dbSip.SystemNodeId.Id != Props.SystemNodeId)
                            {
                                // An account bound to another node is dropped from the list. This
                                // covers an account moved away after it was listed.
                                sip.Properties.Items.Remove(itemEdit);
                                return;
                            }

                            // A new item holds its own SipAccount copy of the Id and name and uses
                            // image 0 from imagesSipAccounts.
                            if (itemEdit == null)
                                sip.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(
                                    dbSip.Name,
                                    new SipAccount { Id = dbSip.Id, Name = dbSip.Name },
                                    0));
                            else
                                itemEdit.Description = dbSip.Name;

                            break;
                        }
                    case DataEventTypeEnum.DeleteItem:
                        {

                            // A deleted account that was never listed needs no change.
                            if (itemEdit == null)
                                return;

                            // The selection is cleared before removal so the editor never keeps a
                            // removed item selected.
                            var wasSelected = sip.SelectedItem == itemEdit;
                            if (wasSelected)
                                sip.SelectedItem = null;

                            sip.Properties.Items.Remove(itemEdit);
                            // After removal the editor falls back to the first item whose account
                            // has no Id. The list is sorted, so that is the first such item in
                            // sort order. If there is none, FirstOrDefault gives null and nothing
                            // is selected.
                            if (wasSelected)
                                sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => !((SipAccount)r.Value).Id.HasValue);
                            break;
                        }
                }
            }
        }

        #region [ EVENTS ]

        /// <summary>
        /// Shared by the modem, SIP and without-call radios. Example: with without-call checked,
        /// both the SIP and port/speed editors are disabled; with SIP checked, only the SIP editor
        /// is enabled.
        /// </summary>
        private void checkModem_CheckedChanged(object sender, EventArgs e)
        {
            labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;
            labComSpeed.Enabled = comSpeed.Enabled = labComPort.Enabled = comPort.Enabled = checkModem.Checked || checkSms.Checked;

            UpdateSelectedConnectionType();
        }

        #endregion

        /// <summary>
        /// Raised whenever the port editor value changes, including when the list is refilled, so
        /// the speed list always matches the current port.
        /// </summary>
        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The speed list is rebuilt for the new port. The current speed is passed along when
            // it is an int.
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int speed ? speed : (int?)null);
        }

        /// <summary>
        /// Called with true when the available serial ports must be re-read, for example after
        /// hardware changes.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is re-read only on request, since the constructor-time list is
            // otherwise kept.
            if (forceUpdateSerialPorts)
                UpdateSerialPorts(comPort);
        }

        /// <summary>
        /// Also sets the port editors, since the modem handler does not fire for SMS alone. The
        /// call text is enabled only when SMS is checked.
        /// </summary>
        private void checkSms_CheckedChanged(object sender, EventArgs e)
        {
            labelCall.Enabled = callText.Enabled = checkSms.Checked;
            labComSpeed.Enabled = comSpeed.Enabled = labComPort.Enabled = comPort.Enabled = checkModem.Checked || checkSms.Checked;
            UpdateSelectedConnectionType();
        }

        private void internalComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Disposes the components container when disposing is true, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds the editors, assigns positions and tab order, places all four
        /// connection checks in radio group 0 with SMS checked by default, limits the timeout to 1
        /// through 1000 with a digits-only mask, and wires the change handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsLers_Plus));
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
            this.comPort = new VspPopupContainerEdit();
            this.internalComPort = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.checkSms = new DevExpress.XtraEditors.CheckEdit();
            this.labelCall = new DevExpress.XtraEditors.LabelControl();
            this.callText = new DevExpress.XtraEditors.TextEdit();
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
            ((System.ComponentModel.ISupportInitialize)(this.internalComPort.Properties)).BeginInit();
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
            this.timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.timeOut.Location = new System.Drawing.Point(78, 241);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.Mask.EditMask = "\\d+";
            this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            this.timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.timeOut.Size = new System.Drawing.Size(72, 20);
            this.timeOut.TabIndex = 12;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(156, 244);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 23;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 244);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 21;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 264);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
            this.checkDisconnect.TabIndex = 13;
            // 
            // sip
            // 
            this.sip.Location = new System.Drawing.Point(132, 195);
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
            this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
            // 
            // checkWithoutCall
            // 
            this.checkWithoutCall.Location = new System.Drawing.Point(12, 215);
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
            this.checkSipAccount.Location = new System.Drawing.Point(12, 174);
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
            this.checkModem.Location = new System.Drawing.Point(12, 135);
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
            this.labSipAccount.Location = new System.Drawing.Point(35, 198);
            this.labSipAccount.Name = "labSipAccount";
            this.labSipAccount.Size = new System.Drawing.Size(66, 13);
            this.labSipAccount.TabIndex = 18;
            this.labSipAccount.Text = "SIP-аккаунт:";
            // 
            // labComPort
            // 
            this.labComPort.Location = new System.Drawing.Point(35, 158);
            this.labComPort.Name = "labComPort";
            this.labComPort.Size = new System.Drawing.Size(67, 13);
            this.labComPort.TabIndex = 13;
            this.labComPort.Text = "Порт опроса:";
            // 
            // labComSpeed
            // 
            this.labComSpeed.Location = new System.Drawing.Point(283, 158);
            this.labComSpeed.Name = "labComSpeed";
            this.labComSpeed.Size = new System.Drawing.Size(52, 13);
            this.labComSpeed.TabIndex = 15;
            this.labComSpeed.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(341, 155);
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
            this.phone.Location = new System.Drawing.Point(74, 59);
            this.phone.Name = "phone";
            this.phone.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
            this.phone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 3;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 62);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(48, 13);
            this.labelPhone.TabIndex = 10;
            this.labelPhone.Text = "Телефон:";
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(132, 155);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Size = new System.Drawing.Size(140, 20);
            this.comPort.TabIndex = 7;
            this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // internalComPort
            // 
            this.internalComPort.Location = new System.Drawing.Point(74, 35);
            this.internalComPort.Name = "internalComPort";
            this.internalComPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.internalComPort.Properties.DropDownRows = 13;
            this.internalComPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.internalComPort.Size = new System.Drawing.Size(124, 20);
            this.internalComPort.TabIndex = 2;
            this.internalComPort.SelectedIndexChanged += new System.EventHandler(this.internalComPort_SelectedIndexChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 38);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(29, 13);
            this.labelControl1.TabIndex = 25;
            this.labelControl1.Text = "Порт:";
            // 
            // checkSms
            // 
            this.checkSms.EditValue = true;
            this.checkSms.Location = new System.Drawing.Point(12, 93);
            this.checkSms.Name = "checkSms";
            this.checkSms.Properties.AutoWidth = true;
            this.checkSms.Properties.Caption = "Вызов через СМС";
            this.checkSms.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkSms.Properties.RadioGroupIndex = 0;
            this.checkSms.Size = new System.Drawing.Size(108, 17);
            this.checkSms.TabIndex = 4;
            this.checkSms.CheckedChanged += new System.EventHandler(this.checkSms_CheckedChanged);
            // 
            // labelCall
            // 
            this.labelCall.Location = new System.Drawing.Point(35, 116);
            this.labelCall.Name = "labelCall";
            this.labelCall.Size = new System.Drawing.Size(73, 13);
            this.labelCall.TabIndex = 32;
            this.labelCall.Text = "Текст вызова:";
            // 
            // callText
            // 
            this.callText.CausesValidation = false;
            this.callText.Location = new System.Drawing.Point(132, 113);
            this.callText.Name = "callText";
            this.callText.Size = new System.Drawing.Size(160, 20);
            this.callText.TabIndex = 5;
            // 
            // VspGroupConnectionSettingsLers_Plus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelCall);
            this.Controls.Add(this.callText);
            this.Controls.Add(this.checkSms);
            this.Controls.Add(this.internalComPort);
            this.Controls.Add(this.labelControl1);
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
            this.Name = "VspGroupConnectionSettingsLers_Plus";
            this.Size = new System.Drawing.Size(426, 297);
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
            ((System.ComponentModel.ISupportInitialize)(this.internalComPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSms.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.callText.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
