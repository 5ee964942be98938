/*
 * Edits the GPRS connection settings of a connection group, held in the base panel's Props and
 * Session. The constructor builds the controls and runs the radio handler once. OnLoadData then
 * copies Props into the editors and subscribes to SIP account data events. Update writes the
 * editors back into Props. While the panel is open, DataEventToObject keeps the SIP account list
 * in step with saves and deletions made elsewhere. The three radio buttons decide the connection
 * type, which editors are enabled and which values Update stores.
 */
using DevExpress.XtraEditors.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Группа соединения. Настройки GPRS-соединения.
    /// </summary>
    internal class VspGroupConnectionSettingsGPRS : VspGroupConnectionSettings, ISubscriberToObject, ISubscriber
    {
        /// <summary>
        /// Builds the panel; no data is loaded here, so the editors show designer values until
        /// OnLoadData runs.
        /// </summary>
        public VspGroupConnectionSettingsGPRS()
        {
            // Must come before the handler call below, because the handler reads check boxes and
            // labels that only exist once this has run.
            InitializeComponent();

            // Runs the toggle handler once so that the port, speed and SIP controls start enabled
            // or disabled to match the designer's default choice, which is the modem option.
            check_CheckedChanged(null, null);
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        protected override void OnLoadData()
        {
            // Subscribes before the list is filled so changes to SIP accounts made elsewhere reach
            // DataEventToObject.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Forms, VspDataHelper.XpoClasses.DbSipAccount);

            // SIP-аккаунты
            sip.Properties.Items.Clear();
            // Each item's value is the SipAccount itself, which is why Update and
            // DataEventToObject can cast item values back to SipAccount; index 0 is the single
            // image put into imagesSipAccounts by the designer.
            sip.Properties.Items.AddRange(Props.Sips.Select(r =>
            {
                return new ImageComboBoxItem(r.Name, r, 0); // 0 - иконка по умолчанию
            })
            .ToArray());
            // Selects the item holding the account whose Id matches the stored one; with no match
            // the lookup gets null.
            sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

            // Выбор компортов и скоростей
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            // The stored speed Props.ComSpeed goes to the speed helper after the port editor has
            // been prepared and filled by the two calls above.
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            // Порт
            networkPort.Properties.MaxLength = 5;
            // With no stored port the editor keeps its designer value of 1024, the lowest port it
            // accepts.
            if (Props.NetworkPort != null) {
                // NetworkPort is nullable, so the value is unwrapped only after the null check
                // above.
                networkPort.Value = Props.NetworkPort.Value;
            }

            // Флаги
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.CloseEmptySocket);
            // Properties is a flag set; each check box reads its own bit on its own, so both can
            // be on at once.
            checkDontListenSocket.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DontListenSocket);

            // SIM-карта
            if (Props.Id != null)
            {
                // Only a group that already has an Id has a stored SIM choice; for a new group
                // neither asterisk label is touched, so both keep the designer default of being
                // visible.
                var sim = GroupConnectionPropertiesTs.FromDb(Session, Props.Id.Value).SimNumber;
                // The asterisk marks which of the two phone numbers belongs to the SIM card in
                // use; anything other than Sim2 marks the first.
                switch (sim) {
                    case SimNumberEnum.Sim2:
                        labelSim2.Visible = true;
                        labelSim1.Visible = false;
                        break;
                    case SimNumberEnum.Sim1:
                    default:
                        labelSim1.Visible = true;
                        labelSim2.Visible = false;
                        break;
                }
            }

            // Телефон, тип подключения и тайм-аут
            switch (Props.Type) {
                // An unknown or missing type falls back to the modem option, the same default as
                // in the designer.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications:
                default:
                    // Setting Checked raises CheckedChanged, so check_CheckedChanged runs and
                    // enables only the editors that belong to the chosen type.
                    checkModem.Checked = true;
                    break;
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP: 
                    checkSipAccount.Checked = true;
                    break;
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall: 
                    checkWithoutCall.Checked = true;
                    break;
            }
            // The stored timeout is used only for types that carry one; all other types show a
            // default of 30 seconds, which is inside the editor's range of 1 to 1000.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type)) {
                // The stored value goes straight into an editor whose range the designer sets to 1
                // through 1000.
                timeOut.Value = Props.TimeOut;
            }
            else timeOut.Value = 30;
            
            // Телефон 1
            phone.Properties.MaxLength = 30;
            // A null phone shows as empty text, and Update turns blank text back into null, so an
            // absent phone survives a load and save unchanged.
            phone.Text = Props.Phone;

            // Телефон 2
            phone2.Properties.MaxLength = 30;
            phone2.Text = Props.Phone2;
        }

        /// <summary>
        /// Возвращает выбранный тип соединения
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            // The checks run in a fixed order (modem, VoIP, no call), and the first one that is
            // checked wins.
            if (checkModem.Checked) return ConnectionTypeEnum.GPRS_WithoutIdentifications;
            else if (checkSipAccount.Checked) return ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP;
            else if (checkWithoutCall.Checked) return ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall;
            else return ConnectionTypeEnum.None;
        }

        /// <summary>
        /// Used when saving, where every setting needs a concrete connection type.
        /// </summary>
        private ConnectionTypeEnum GetConnectionType()
        {
            // Same order as OnGetSelectedConnectionType, but the last branch has no test, so the
            // result is the no-call type whenever neither of the first two is checked.
            if (checkModem.Checked) return ConnectionTypeEnum.GPRS_WithoutIdentifications;
            else if (checkSipAccount.Checked) return ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP;
            else return ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall;
        }

        /// <summary>
        /// Срабатывает при изменении состояния выбора (toggle).
        /// </summary>
        private void check_CheckedChanged(object sender, EventArgs e)
        {
            // Выбор порта для модема
            comPort.Enabled = labComPort.Enabled = comSpeed.Enabled = labComSpeed.Enabled = checkModem.Checked;

            // SIP-аккаунт
            sip.Enabled = labSipAccount.Enabled = checkSipAccount.Checked;

            // Called on each CheckedChanged of the three radio buttons, and once from the
            // constructor with null arguments.
            UpdateSelectedConnectionType();
        }

        /// <summary>
        /// Обновление свойств из контролов
        /// </summary>
        protected override void Update()
        {
            // Unlike OnGetSelectedConnectionType, this never returns None: with neither modem nor
            // VoIP checked the type is taken as no call.
            var connType = GetConnectionType();

            // Тип подключения
            switch (connType)
            {
                // For VoIP only the account Id is stored; the modem port and speed keep their old
                // values.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP:
                    {
                        // SIP-аккаунт
                        Props.Sip = (sip.EditValue as SipAccount)?.Id;
                    }
                    break;
                // Port and speed are stored only for the modem type; for the no-call type both Sip
                // and ComPort keep whatever Props already held.
                case ConnectionTypeEnum.GPRS_WithoutIdentifications:
                    {
                        // Порт опроса
                        switch (comPort.EditValue)
                        {
                            // A plain serial port is stored by name alone, taken from its
                            // ToString; no Id is set for the Com type.
                            case SerialPortInfo serialPortInfo:
                                {
                                    Props.ComPort = new Port
                                    {
                                        Type = Api.Services.Enums.PortType.Com,
                                        Name = serialPortInfo.ToString()
                                    };
                                }
                                break;
                            // A single modem is stored with both its database Id and its name.
                            case DbModem dbModem:
                                {
                                    Props.ComPort = new Port
                                    {
                                        Type = Api.Services.Enums.PortType.Modem,
                                        Id = dbModem.Id,
                                        Name = dbModem.Name
                                    };
                                }
                                break;
                            // A modem pool is stored the same way as a modem, with Id and name,
                            // but with the Pool port type.
                            case DbModemPool dbModemPool:
                                {
                                    Props.ComPort = new Port
                                    {
                                        Type = Api.Services.Enums.PortType.Pool,
                                        Id = dbModemPool.Id,
                                        Name = dbModemPool.Name
                                    };
                                }
                                break;
                            // The Upp entry is carried in the editor as a plain string, so the
                            // stored name comes from the enum description, not from the value.
                            case string upp:
                                {
                                    Props.ComPort = new Port
                                    {
                                        Type = Api.Services.Enums.PortType.AnyModem,
                                        Name = Api.Services.Enums.PortType.AnyModem.GetDescription()
                                    };
                                }
                                break;
                            // Any other value, including an empty choice, leaves the group with no
                            // polling port.
                            default:
                                Props.ComPort = null;
                                break;
                        }

                        // Скорость соединения
                        Props.ComSpeed = (int?)comSpeed.SelectedItem;
                    }
                    break;
            }

            // The type is stored for every choice, including the no-call type that the switch
            // above does not handle.
            Props.Type = connType;

            // Порт
            Props.NetworkPort = (int)networkPort.Value;

            // Тайм-аут
            Props.TimeOut = (int)timeOut.Value;

            // Телефон 1
            Props.Phone = !StringHelper.IsNullOrWhiteSpace(phone.Text) ? phone.Text : null;

            // Телефон 2
            Props.Phone2 = !StringHelper.IsNullOrWhiteSpace(phone2.Text) ? phone2.Text : null;

            // Flags are rebuilt from the check boxes each time, so a flag not shown on this panel
            // is cleared on save.
            var dbProps = DbGroupConnectionPropertyEnum.None;

            // Принудительно разрывать соединение при отсутствии задач
            if (checkDisconnect.Checked) dbProps |= DbGroupConnectionPropertyEnum.CloseEmptySocket;

            // Не прослушивать порт
            if (checkDontListenSocket.Checked) dbProps |= DbGroupConnectionPropertyEnum.DontListenSocket;

            // Replaces the whole flag set. Example: CloseEmptySocket checked and DontListenSocket
            // unchecked gives None | CloseEmptySocket, and any other bit Props held before is
            // dropped.
            Props.Properties = dbProps;
        }

        /// <summary>
        /// Callback for the data-event subscription made in OnLoadData; only SIP account events
        /// change the panel, and events for any other class are ignored.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // InvokeRequired is true when the event arrives off the thread that created the
            // control.
            if (InvokeRequired) {
                // Data events can arrive on a worker thread, so the call is queued to the UI
                // thread and this invocation returns at once.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount)
            {
                // Looks the account up in the list before the switch, so both the Saved and the
                // Deleted branch work on the same item; it is null when the account is not listed
                // yet.
                var item = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);
                // Event types other than Saved and Deleted leave the list as it is.
                switch (args.EventType)
                {
                    case DataEventTypeEnum.Saved:
                        {
                            // Reloads the account through the panel's Session; when the key finds
                            // no object, nothing is changed.
                            var dbSipAccount = Session.GetObjectByKey<DbSipAccount>(args.Id);
                            if (dbSipAccount != null)
                            {
                                // Only accounts of this group's communication node belong in the
                                // list; an account saved under another node is taken out of it.
                                if (dbSipAccount.SystemNodeId.Id == Props.SystemNodeId)
                                {
                                    // A new account is added with the same item shape as in
                                    // OnLoadData. The designer sets Sorted, so the combo box
                                    // orders its items by description. A known account only gets
                                    // its description renamed, and its value keeps the old
                                    // SipAccount.
                                    if (item == null) sip.Properties.Items.Add(new ImageComboBoxItem(dbSipAccount.Name, new SipAccount { Id = dbSipAccount.Id, Name = dbSipAccount.Name }, 0));
                                    else item.Description = dbSipAccount.Name;
                                }
                                else sip.Properties.Items.Remove(item); // удалить, если оказался в другом коммуникационном узле
                            } 
                        }
                        break;
                    case DataEventTypeEnum.Deleted:
                        // A deletion for an account that is not in the list does nothing.
                        if (item != null) { 
                            // The selection is cleared before the item is removed so the editor
                            // never keeps a value that is no longer in its list.
                            var wasSelected = sip.SelectedItem == item;
                            if (wasSelected) sip.SelectedItem = null;
                            sip.Properties.Items.Remove(item);
                            // When the selected account is deleted the selection moves to the item
                            // whose account Id is null, or stays empty if the list holds no such item.
                            if (wasSelected) sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => !((SipAccount)r.Value).Id.HasValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Raised each time the port choice changes, including while OnLoadData fills the editor.
        /// </summary>
        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Скорость порта
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int i ? i : (int?)null);
        }

        /// <summary>
        /// The base class calls this with a flag; when the flag is false the port editor is left
        /// exactly as it is.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is rebuilt only on request, which keeps the user's choice when nothing
            // has changed.
            if (forceUpdateSerialPorts) UpdateSerialPorts(comPort);
        }

        /// <summary>
        /// Disposes the designer's component container, which owns imagesSipAccounts, and then lets
        /// the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsGPRS));
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.networkPort = new DevExpress.XtraEditors.SpinEdit();
            this.imagesSipAccounts = new DevExpress.Utils.ImageCollection(this.components);
            this.comPort = new ObvaTo.Forms.VspPopupContainerEdit();
            this.phone2 = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
            this.sip = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.checkWithoutCall = new DevExpress.XtraEditors.CheckEdit();
            this.checkSipAccount = new DevExpress.XtraEditors.CheckEdit();
            this.checkModem = new DevExpress.XtraEditors.CheckEdit();
            this.labSipAccount = new DevExpress.XtraEditors.LabelControl();
            this.labComPort = new DevExpress.XtraEditors.LabelControl();
            this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
            this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            this.labelSim2 = new DevExpress.XtraEditors.LabelControl();
            this.labelSim1 = new DevExpress.XtraEditors.LabelControl();
            this.checkDontListenSocket = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDontListenSocket.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(12, 18);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(102, 13);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "Порт подключения:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 257);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
            this.checkDisconnect.TabIndex = 21;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(149, 228);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 20;
            this.labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(71, 225);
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
            this.timeOut.TabIndex = 19;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 228);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 18;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // networkPort
            // 
            this.networkPort.EditValue = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.networkPort.Location = new System.Drawing.Point(120, 15);
            this.networkPort.Name = "networkPort";
            this.networkPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.networkPort.Properties.Mask.EditMask = "\\d+";
            this.networkPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.networkPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.networkPort.Properties.MinValue = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.networkPort.Size = new System.Drawing.Size(98, 20);
            this.networkPort.TabIndex = 1;
            // 
            // imagesSipAccounts
            // 
            this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
            this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(135, 128);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Size = new System.Drawing.Size(140, 20);
            this.comPort.TabIndex = 11;
            this.comPort.EditValueChanged += new EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // phone2
            // 
            this.phone2.CausesValidation = false;
            this.phone2.Location = new System.Drawing.Point(77, 80);
            this.phone2.Name = "phone2";
            this.phone2.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone2.Properties.MaskSettings.Set("allowBlankInput", true);
            this.phone2.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone2.Size = new System.Drawing.Size(160, 20);
            this.phone2.TabIndex = 7;
            // 
            // labelPhone2
            // 
            this.labelPhone2.Location = new System.Drawing.Point(15, 83);
            this.labelPhone2.Name = "labelPhone2";
            this.labelPhone2.Size = new System.Drawing.Size(57, 13);
            this.labelPhone2.TabIndex = 6;
            this.labelPhone2.Text = "Телефон 2:";
            // 
            // sip
            // 
            this.sip.Location = new System.Drawing.Point(135, 179);
            this.sip.Name = "sip";
            this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sip.Properties.SmallImages = this.imagesSipAccounts;
            this.sip.Properties.Sorted = true;
            this.sip.Size = new System.Drawing.Size(286, 20);
            this.sip.TabIndex = 16;
            // 
            // checkWithoutCall
            // 
            this.checkWithoutCall.Location = new System.Drawing.Point(15, 205);
            this.checkWithoutCall.Name = "checkWithoutCall";
            this.checkWithoutCall.Properties.AutoWidth = true;
            this.checkWithoutCall.Properties.Caption = "Без вызова";
            this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkWithoutCall.Properties.RadioGroupIndex = 0;
            this.checkWithoutCall.TabStop = false;
            this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
            this.checkWithoutCall.TabIndex = 17;
            this.checkWithoutCall.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkSipAccount
            // 
            this.checkSipAccount.Location = new System.Drawing.Point(15, 154);
            this.checkSipAccount.Name = "checkSipAccount";
            this.checkSipAccount.Properties.AutoWidth = true;
            this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
            this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkSipAccount.Properties.RadioGroupIndex = 0;
            this.checkSipAccount.TabStop = false;
            this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
            this.checkSipAccount.TabIndex = 14;
            this.checkSipAccount.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkModem
            // 
            this.checkModem.EditValue = true;
            this.checkModem.Location = new System.Drawing.Point(15, 106);
            this.checkModem.Name = "checkModem";
            this.checkModem.Properties.AutoWidth = true;
            this.checkModem.Properties.Caption = "Вызов через модем";
            this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkModem.Properties.RadioGroupIndex = 0;
            this.checkModem.Size = new System.Drawing.Size(117, 17);
            this.checkModem.TabIndex = 9;
            this.checkModem.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // labSipAccount
            // 
            this.labSipAccount.Location = new System.Drawing.Point(38, 182);
            this.labSipAccount.Name = "labSipAccount";
            this.labSipAccount.Size = new System.Drawing.Size(66, 13);
            this.labSipAccount.TabIndex = 15;
            this.labSipAccount.Text = "SIP-аккаунт:";
            // 
            // labComPort
            // 
            this.labComPort.Location = new System.Drawing.Point(38, 131);
            this.labComPort.Name = "labComPort";
            this.labComPort.Size = new System.Drawing.Size(67, 13);
            this.labComPort.TabIndex = 10;
            this.labComPort.Text = "Порт опроса:";
            // 
            // labComSpeed
            // 
            this.labComSpeed.Location = new System.Drawing.Point(289, 131);
            this.labComSpeed.Name = "labComSpeed";
            this.labComSpeed.Size = new System.Drawing.Size(52, 13);
            this.labComSpeed.TabIndex = 12;
            this.labComSpeed.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(347, 128);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comSpeed.Size = new System.Drawing.Size(74, 20);
            this.comSpeed.TabIndex = 13;
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(77, 54);
            this.phone.Name = "phone";
            this.phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone.Properties.MaskSettings.Set("allowBlankInput", true);
            this.phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 4;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(15, 57);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(57, 13);
            this.labelPhone.TabIndex = 3;
            this.labelPhone.Text = "Телефон 1:";
            // 
            // labelSim2
            // 
            this.labelSim2.Location = new System.Drawing.Point(243, 83);
            this.labelSim2.Name = "labelSim2";
            this.labelSim2.Size = new System.Drawing.Size(6, 13);
            this.labelSim2.TabIndex = 8;
            this.labelSim2.Text = "*";
            // 
            // labelSim1
            // 
            this.labelSim1.Location = new System.Drawing.Point(243, 57);
            this.labelSim1.Name = "labelSim1";
            this.labelSim1.Size = new System.Drawing.Size(6, 13);
            this.labelSim1.TabIndex = 5;
            this.labelSim1.Text = "*";
            // 
            // checkDontListenSocket
            // 
            this.checkDontListenSocket.Location = new System.Drawing.Point(243, 16);
            this.checkDontListenSocket.Name = "checkDontListenSocket";
            this.checkDontListenSocket.Properties.AutoWidth = true;
            this.checkDontListenSocket.Properties.Caption = "Не прослушивать порт";
            this.checkDontListenSocket.Size = new System.Drawing.Size(136, 17);
            this.checkDontListenSocket.TabIndex = 2;
            // 
            // VspGroupConnectionSettingsGPRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.checkDontListenSocket);
            this.Controls.Add(this.labelSim2);
            this.Controls.Add(this.labelSim1);
            this.Controls.Add(this.comPort);
            this.Controls.Add(this.phone2);
            this.Controls.Add(this.labelPhone2);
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
            this.Controls.Add(this.networkPort);
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl6);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGroupConnectionSettingsGPRS";
            this.Size = new System.Drawing.Size(437, 277);
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesSipAccounts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSipAccount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDontListenSocket.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SpinEdit networkPort;
        /// <summary>
        /// Container created first in InitializeComponent and handed to imagesSipAccounts, so
        /// disposing it in Dispose also disposes the image list.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.Utils.ImageCollection imagesSipAccounts;
        /// <summary>
        /// Its edit value can be a SerialPortInfo, DbModem, DbModemPool or string, the four cases
        /// Update maps to a Port; any other value clears the polling port.
        /// </summary>
        private VspPopupContainerEdit comPort;
        private DevExpress.XtraEditors.TextEdit phone2;
        private DevExpress.XtraEditors.LabelControl labelPhone2;
        /// <summary>
        /// Items carry SipAccount values; OnLoadData fills them, DataEventToObject changes them,
        /// and the selected one supplies Props.Sip for the VoIP type.
        /// </summary>
        private DevExpress.XtraEditors.ImageComboBoxEdit sip;
        private DevExpress.XtraEditors.CheckEdit checkWithoutCall;
        private DevExpress.XtraEditors.CheckEdit checkSipAccount;
        private DevExpress.XtraEditors.CheckEdit checkModem;
        private DevExpress.XtraEditors.LabelControl labSipAccount;
        private DevExpress.XtraEditors.LabelControl labComPort;
        private DevExpress.XtraEditors.LabelControl labComSpeed;
        /// <summary>
        /// Its items are read back in Update with an int? cast, and the current item is passed on
        /// when the port changes if it is an int.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        /// <summary>
        /// Asterisk next to the second phone; OnLoadData makes it and labelSim1 mutually exclusive
        /// once a group Id exists.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelSim2;
        private DevExpress.XtraEditors.LabelControl labelSim1;
        /// <summary>
        /// Maps to the DontListenSocket bit of Props.Properties, both on load and on save.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkDontListenSocket;

        /// <summary>
        /// Gives the subscription code access to the control's disposed state through the
        /// ISubscriber interface.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;
    }
}
