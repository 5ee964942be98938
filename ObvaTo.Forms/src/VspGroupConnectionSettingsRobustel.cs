/*
 * A DevExpress WinForms panel that edits a group's Robustel connection settings. Three radio
 * buttons choose between calling through a modem, calling through VoIP and no call, and they
 * enable either the port and speed editors or the SIP account editor. OnLoadData copies Props into
 * the editors and subscribes the panel to SIP account data events. Update writes the editors back
 * into Props, storing port, speed or SIP only for the chosen type. DataEventToObject keeps the SIP
 * list current, while the port-change handler and OnUpdateDataPart refresh the speed and port
 * lists.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Mask;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    ///     Содержимое группы для устройства "Спектр-РТС", специфичное для подключения "Робостель"
    /// </summary>
    internal class VspGroupConnectionSettingsRobustel : VspGroupConnectionSettings, ISubscriberToObject
    {
        #region Конструктор - деструктор

        /// <summary>
        ///     Конструктор класса
        /// </summary>
        public VspGroupConnectionSettingsRobustel()
        {
            // This must come first, because the handler below reads checkModem, comPort and sip,
            // and those fields only exist once the designer code has created them.
            InitializeComponent();

            // Run the handler once after the designer sets checkModem to true, so the port, speed
            // and SIP editors start enabled or disabled to match the selected radio button.
            check_CheckedChanged(null, null);
        }

        #endregion

        #region Реализация абстрактных методов

        /// <summary>
        ///     Обработчик события - загрузка данных в вынутых параметрах
        /// </summary>
        protected override void OnLoadData()
        {
            // Subscribing before the list is filled lets DataEventToObject keep the SIP list in
            // step with saves and deletes of SIP accounts.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Id, VspDataHelper.XpoClasses.DbSipAccount);

            // Clearing first stops a repeated load from listing accounts twice. Each item shows
            // the account name, carries the account object as its value and uses image 0 from
            // imagesSipAccounts.
            sip.Properties.Items.Clear();
            sip.Properties.Items.AddRange(
                Props.Sips.Select(
                    r => new ImageComboBoxItem(r.Name, r, 0)).
                    ToArray());
            // If no account matches Props.Sip, FirstOrDefault yields null and GetItem receives
            // null.
            sip.SelectedItem = sip.Properties.Items.GetItem(
                Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

            // The port editor is prepared and filled before the speeds are loaded; Props.ComSpeed
            // goes to the speed list as the stored value.
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);

            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            // Идентификатор адаптера
            adapter.Properties.MaxLength = 28;
            adapter.Text = Props.Adapter;

            // Only this one flag is read. Update writes either this flag or None back into
            // Props.Properties, so any other bits set there do not survive a save.
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectModemIfNoTask);

            // SIM-карта
            if (Props.Id != null)
            {
                // Группа уже существует в базе
                SimNumberEnum simNumber = GroupConnectionPropertiesTs.FromDb(Session, Props.Id.Value).SimNumber;
                // The SIM number is read from the database record for the group, not from Props.
                switch (simNumber)
                {
                    case SimNumberEnum.SimCard2:
                        // Exactly one SIM marker is shown: the assignment inside the parentheses
                        // sets one label visible and its value, negated, hides the other. Any
                        // value other than SimCard2 marks SIM 1. For a group not yet saved, both
                        // markers keep their designer visibility.
                        labelSim1.Visible = !(labelSim2.Visible = true);
                        break;
                    default:
                        labelSim2.Visible = !(labelSim1.Visible = true);
                        break;
                }
            }

            // Тип соединения
            switch (Props.Type)
            {
                // The three buttons share radio group 0, so checking one unchecks the others and
                // fires check_CheckedChanged, which updates the enabled editors. Any other stored
                // type, including a non-Robustel one, falls to the modem button.
                case ConnectionTypeEnum.Robustel_GPRS_WithoutCall:
                    checkWithoutCall.Checked = true;
                    break;

                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                    checkSipAccount.Checked = true;
                    break;

                default:
                    checkModem.Checked = true;
                    break;
            }

            // Тайм-аут
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
            {
                spinTimeOut.Value = Props.TimeOut;
            }
            else
            {
                // Connection types without a modem or GPRS timeout get 30 seconds, which stays
                // inside the spin editor's range of 1 to 1000.
                spinTimeOut.Value = 30;
            }

            // The phone masks allow an optional leading plus or a digit, then digits, with an
            // optional trailing semicolon; for example "+12345;" passes.
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;

            phone2.Properties.MaxLength = 30;
            phone2.Text = Props.Phone2;
        }

        /// <summary>
        ///     Обработчик события - получение выбранного типа соединения
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            // The buttons share a radio group, so normally only one is checked. The order of
            // checks matters only if several were checked.
            if (checkModem.Checked)
            {
                return ConnectionTypeEnum.Robustel_GPRS;
            }

            if (checkSipAccount.Checked)
            {
                return ConnectionTypeEnum.Robustel_GPRS_SIP;
            }

            // With none of the three radio buttons checked, the enum's default value is returned,
            // not one of the three Robustel types.
            return checkWithoutCall.Checked
                ? ConnectionTypeEnum.Robustel_GPRS_WithoutCall
                : default(ConnectionTypeEnum);
        }

        /// <summary>
        ///     Получить выбранный тип соединения
        /// </summary>
        private ConnectionTypeEnum GetConnectionType()
        {
            if (checkModem.Checked)
            {
                return ConnectionTypeEnum.Robustel_GPRS;
            }

            // Unlike OnGetSelectedConnectionType, this falls back to Robustel_GPRS_WithoutCall when neither
            // modem nor SIP is checked, so Update always stores one of the three Robustel types.
            return checkSipAccount.Checked
                ? ConnectionTypeEnum.Robustel_GPRS_SIP
                : ConnectionTypeEnum.Robustel_GPRS_WithoutCall;
        }

        /// <summary>
        ///     Обработчик события - изменение выбранного типа организации опроса
        /// </summary>
        private void check_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment gives all four controls the modem state. Selecting "without
            // call" therefore disables both the port/speed editors and the SIP editors.
            labComSpeed.Enabled = comSpeed.Enabled = comPort.Enabled = labComPort.Enabled = checkModem.Checked;
            labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;

            // This also runs from the constructor with null arguments, so the handler must not use
            // sender or e.
            UpdateSelectedConnectionType();
        }

        /// <summary>
        ///     Обновить данные в настраиваемых параметрах
        /// </summary>
        protected override void Update()
        {
            // Port, speed and SIP are written only for the type that uses them. The fields of the
            // inactive types keep their previous values in Props.
            switch (GetConnectionType())
            {
                case ConnectionTypeEnum.Robustel_GPRS:
                    // The value's runtime type decides the port type. A plain string stands for
                    // TCP, and its text is not used; the name comes from the enum description. Any
                    // other value, including null, clears the port.
                    switch (comPort.EditValue)
                    {
                        case SerialPortInfo serialPort:
                            Props.ComPort = new Port
                            {
                                Type = PortType.Com,
                                Name = serialPort.ToString()
                            };
                            break;

                        // Modem and pool ports keep both Id and Name, while a COM port carries
                        // only its name.
                        case DbModem modem:
                            Props.ComPort = new Port
                            {
                                Type = PortType.Modem,
                                Id = modem.Id,
                                Name = modem.Name
                            };
                            break;

                        case DbModemPool modemPool:
                            Props.ComPort = new Port
                            {
                                Type = PortType.Pool,
                                Id = modemPool.Id,
                                Name = modemPool.Name
                            };
                            break;

                        case string _:
                            Props.ComPort = new Port
                            {
                                Type = PortType.AnyModem,
                                Name = PortType.AnyModem.GetDescription()
                            };
                            break;

                        default:
                            Props.ComPort = null;
                            break;
                    }

                    // Cast to int? so that an empty speed selection is stored as null.
                    Props.ComSpeed = (int?) comSpeed.SelectedItem;
                    break;

                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                    // A missing or non-SipAccount selection stores null as the SIP id.
                    Props.Sip = (sip.EditValue as SipAccount)?.Id;
                    break;
            }

            // Type is written after the switch. It reads the same check boxes, so it matches the
            // branch that ran above.
            Props.Type = GetConnectionType();
            Props.Adapter = adapter.Text;
            // The digits-only mask and the 1 to 1000 range keep the spin value whole, so the cast
            // loses nothing; 45 is stored as 45 seconds.
            Props.TimeOut = ((int) spinTimeOut.Value);
            // A blank or whitespace-only phone is stored as null, never as an empty string.
            Props.Phone = phone.Text.IsNullOrWhiteSpace() ? null : phone.Text;
            Props.Phone2 = phone2.Text.IsNullOrWhiteSpace() ? null : phone2.Text;

            // Настройки
            Props.Properties = checkDisconnect.Checked
                ? DbGroupConnectionPropertyEnum.DisconnectModemIfNoTask
                : DbGroupConnectionPropertyEnum.None;
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// The subscriber reports disposal, so events are not delivered to a closed panel.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;

        /// <summary>
        ///     Обработчик события - событие в базе, которое свойственно конкретному объекту
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events can arrive off the UI thread. They are re-posted asynchronously to the
            // control's thread before the combo items are touched.
            if (InvokeRequired)
            {
                // The handler re-posts itself with the same arguments. On the UI thread
                // InvokeRequired is false, so the second call falls through to the list update,
                // and the return keeps the worker thread away from the controls.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            // Events for other classes are ignored.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount)
            {
                // Items are matched by Id; item stays null when no listed account has args.Id.
                ImageComboBoxItem item = sip.Properties.Items.Cast<ImageComboBoxItem>()
                    .FirstOrDefault(it => ((SipAccount) it.Value).Id == args.Id);

                switch (args.EventType)
                {
                    case DataEventTypeEnum.Save: // обновление данных
                        // The object is reloaded from the database, not taken from the session
                        // cache, so the new name and node are seen.
                        DbSipAccount dbSipAccount = Session.GetObjectByKey<DbSipAccount>(args.Id, true);
                        // If the account is no longer in the database, the Save event changes
                        // nothing.
                        if (dbSipAccount == null)
                        {
                            break;
                        }

                        // An account that moved to another system node leaves the list. Remove is
                        // called even when no item matched.
                        if (dbSipAccount.SystemNodeId.Id == Props.SystemNodeId)
                        {
                            // An account that is new to this node is added. The editor is Sorted,
                            // so it lands in name order.
                            if (item == null)
                            {
                                sip.Properties.Items.Add(new ImageComboBoxItem(dbSipAccount.Name,
                                    new SipAccount
                                    {
                                        Id = dbSipAccount.Id,
                                        Name = dbSipAccount.Name
                                    }, 0));
                            }
                            else
                            {
                                // Renaming in place keeps the current selection on the same item.
                                item.Description = dbSipAccount.Name;
                            }
                        }
                        else
                        {
                            sip.Properties.Items.Remove(item);
                        }
                        break;

                    case DataEventTypeEnum.Remove: // удаление данных
                        // Removal of an account that is not listed is ignored.
                        if (item != null)
                        {
                            // The selection is cleared before its item is removed, so the editor
                            // never holds a removed item.
                            var wasSelected = ReferenceEquals(sip.SelectedItem, item);
                            if (wasSelected)
                            {
                                sip.SelectedItem = null;
                            }

                            sip.Properties.Items.Remove(item);
                            // A removed selection falls back to the item with a null Id, if any.
                            if (wasSelected)
                                sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r =>
                                    ((SipAccount) r.Value).Id == null);
                        }
                        break;
                }
            }
        }

        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The current speed is passed so it can stay selected if the newly chosen port
            // supports it. Anything that is not an int passes as null.
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int v ? v : (int?) null);
        }

        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is rebuilt only on request, because rebuilding it is costlier than the
            // other updates.
            if (forceUpdateSerialPorts)
            {
                // получить список доступных портов
                UpdateSerialPorts(comPort);
            }
        }
        #endregion

        #region Освобождение ресурсов

        /// <summary>
        ///     Освободить занятые ресурсы
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns imagesSipAccounts, which the designer created with this container,
            // so disposing it also frees the image collection.
            if (disposing)
            {
                components?.Dispose();
            }
            // The base class is disposed whether or not managed resources were released here.
            base.Dispose(disposing);
        }

        #endregion

        #region Дизайнер
        /// <summary>
        /// Creates and lays out the editors between BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout. checkModem starts checked, all three check boxes share radio
        /// group 0 and check_CheckedChanged, comPort changes trigger a speed refresh, and the
        /// timeout accepts only digits from 1 to 1000.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsRobustel));
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.spinTimeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.phone2 = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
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
            this.labelSim2 = new DevExpress.XtraEditors.LabelControl();
            this.labelSim1 = new DevExpress.XtraEditors.LabelControl();
            this.comPort = new ObvaTo.Forms.VspPopupContainerEdit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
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
            this.labelControl6.Location = new System.Drawing.Point(12, 18);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(167, 13);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "Идентификатор адаптера (hex):";
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(220, 15);
            this.adapter.Name = "adapter";
            this.adapter.Size = new System.Drawing.Size(198, 20);
            this.adapter.TabIndex = 1;
            // 
            // spinTimeOut
            // 
            this.spinTimeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinTimeOut.Location = new System.Drawing.Point(71, 218);
            this.spinTimeOut.Name = "spinTimeOut";
            this.spinTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTimeOut.Properties.Mask.EditMask = "\\d+";
            this.spinTimeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.spinTimeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinTimeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinTimeOut.Size = new System.Drawing.Size(72, 20);
            this.spinTimeOut.TabIndex = 18;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(149, 221);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 19;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 221);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 17;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 247);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(336, 17);
            this.checkDisconnect.TabIndex = 20;
            // 
            // phone2
            // 
            this.phone2.CausesValidation = false;
            this.phone2.Location = new System.Drawing.Point(74, 71);
            this.phone2.Name = "phone2";
            this.phone2.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
            this.phone2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.phone2.Size = new System.Drawing.Size(160, 20);
            this.phone2.TabIndex = 6;
            // 
            // labelPhone2
            // 
            this.labelPhone2.Location = new System.Drawing.Point(12, 74);
            this.labelPhone2.Name = "labelPhone2";
            this.labelPhone2.Size = new System.Drawing.Size(57, 13);
            this.labelPhone2.TabIndex = 5;
            this.labelPhone2.Text = "Телефон 2:";
            // 
            // sip
            // 
            this.sip.Location = new System.Drawing.Point(132, 170);
            this.sip.Name = "sip";
            this.sip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.sip.Properties.SmallImages = this.imagesSipAccounts;
            this.sip.Properties.Sorted = true;
            this.sip.Size = new System.Drawing.Size(286, 20);
            this.sip.TabIndex = 15;
            // 
            // imagesSipAccounts
            // 
            this.imagesSipAccounts.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesSipAccounts.ImageStream")));
            this.imagesSipAccounts.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_SipAccount_16x16, "GroupConnection_SipAccount_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesSipAccounts.Images.SetKeyName(0, "GroupConnection_SipAccount_16x16");
            // 
            // checkWithoutCall
            // 
            this.checkWithoutCall.Location = new System.Drawing.Point(12, 196);
            this.checkWithoutCall.Name = "checkWithoutCall";
            this.checkWithoutCall.Properties.AutoWidth = true;
            this.checkWithoutCall.Properties.Caption = "Без вызова";
            this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Standard;
            this.checkWithoutCall.Properties.RadioGroupIndex = 0;
            this.checkWithoutCall.Size = new System.Drawing.Size(77, 17);
            this.checkWithoutCall.TabIndex = 16;
            this.checkWithoutCall.TabStop = false;
            this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkSipAccount
            // 
            this.checkSipAccount.Location = new System.Drawing.Point(12, 145);
            this.checkSipAccount.Name = "checkSipAccount";
            this.checkSipAccount.Properties.AutoWidth = true;
            this.checkSipAccount.Properties.Caption = "Вызов через VoIP";
            this.checkSipAccount.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Standard;
            this.checkSipAccount.Properties.RadioGroupIndex = 0;
            this.checkSipAccount.Size = new System.Drawing.Size(108, 17);
            this.checkSipAccount.TabIndex = 13;
            this.checkSipAccount.TabStop = false;
            this.checkSipAccount.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // checkModem
            // 
            this.checkModem.EditValue = true;
            this.checkModem.Location = new System.Drawing.Point(12, 97);
            this.checkModem.Name = "checkModem";
            this.checkModem.Properties.AutoWidth = true;
            this.checkModem.Properties.Caption = "Вызов через модем";
            this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Standard;
            this.checkModem.Properties.RadioGroupIndex = 0;
            this.checkModem.Size = new System.Drawing.Size(117, 17);
            this.checkModem.TabIndex = 8;
            this.checkModem.CheckedChanged += new System.EventHandler(this.check_CheckedChanged);
            // 
            // labSipAccount
            // 
            this.labSipAccount.Location = new System.Drawing.Point(35, 173);
            this.labSipAccount.Name = "labSipAccount";
            this.labSipAccount.Size = new System.Drawing.Size(66, 13);
            this.labSipAccount.TabIndex = 14;
            this.labSipAccount.Text = "SIP-аккаунт:";
            // 
            // labComPort
            // 
            this.labComPort.Location = new System.Drawing.Point(35, 122);
            this.labComPort.Name = "labComPort";
            this.labComPort.Size = new System.Drawing.Size(67, 13);
            this.labComPort.TabIndex = 9;
            this.labComPort.Text = "Порт опроса:";
            // 
            // labComSpeed
            // 
            this.labComSpeed.Location = new System.Drawing.Point(286, 122);
            this.labComSpeed.Name = "labComSpeed";
            this.labComSpeed.Size = new System.Drawing.Size(52, 13);
            this.labComSpeed.TabIndex = 11;
            this.labComSpeed.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(344, 119);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comSpeed.Size = new System.Drawing.Size(74, 20);
            this.comSpeed.TabIndex = 12;
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(74, 45);
            this.phone.Name = "phone";
            this.phone.Properties.Mask.EditMask = "([+]|\\d)\\d*([;]|\\d*)";
            this.phone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 3;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 48);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(57, 13);
            this.labelPhone.TabIndex = 2;
            this.labelPhone.Text = "Телефон 1:";
            // 
            // labelSim2
            // 
            this.labelSim2.Location = new System.Drawing.Point(240, 74);
            this.labelSim2.Name = "labelSim2";
            this.labelSim2.Size = new System.Drawing.Size(6, 13);
            this.labelSim2.TabIndex = 7;
            this.labelSim2.Text = "*";
            // 
            // labelSim1
            // 
            this.labelSim1.Location = new System.Drawing.Point(240, 48);
            this.labelSim1.Name = "labelSim1";
            this.labelSim1.Size = new System.Drawing.Size(6, 13);
            this.labelSim1.TabIndex = 4;
            this.labelSim1.Text = "*";
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(132, 119);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Size = new System.Drawing.Size(140, 20);
            this.comPort.TabIndex = 10;
            this.comPort.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // VspGroupConnectionSettingsRobustel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.comPort);
            this.Controls.Add(this.labelSim2);
            this.Controls.Add(this.labelSim1);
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
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.spinTimeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.adapter);
            this.Controls.Add(this.labelControl6);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGroupConnectionSettingsRobustel";
            this.Size = new System.Drawing.Size(437, 277);
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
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

        private LabelControl labelControl6;
        /// <summary>
        /// Holds the adapter identifier, limited to 28 characters in OnLoadData and stored into
        /// Props as typed.
        /// </summary>
        private TextEdit adapter;
        /// <summary>
        /// Holds the timeout in seconds, from 1 to 1000. OnLoadData writes 30 when the stored type
        /// has no modem or GPRS timeout.
        /// </summary>
        private SpinEdit spinTimeOut;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private CheckEdit checkDisconnect;
        private TextEdit phone2;
        private LabelControl labelPhone2;
        /// <summary>
        /// Item values are the SIP account objects whose Id Update stores; DataEventToObject adds,
        /// renames and removes items.
        /// </summary>
        private ImageComboBoxEdit sip;
        private CheckEdit checkWithoutCall;
        private CheckEdit checkSipAccount;
        /// <summary>
        /// This button is checked by the designer, so a fresh panel starts in modem mode with port
        /// and speed enabled.
        /// </summary>
        private CheckEdit checkModem;
        private LabelControl labSipAccount;
        private LabelControl labComPort;
        private LabelControl labComSpeed;
        /// <summary>
        /// Text typing is disabled, so a value comes only from the item list; Update reads the
        /// selected item as int? for the speed.
        /// </summary>
        private ComboBoxEdit comSpeed;
        private TextEdit phone;
        private LabelControl labelPhone;
        /// <summary>
        /// These two "*" markers sit beside the two phone numbers. For a saved group OnLoadData
        /// shows exactly one, matching the SIM number stored in the database.
        /// </summary>
        private LabelControl labelSim2;
        private LabelControl labelSim1;
        private DevExpress.Utils.ImageCollection imagesSipAccounts;
        /// <summary>
        /// Its edit value may be a SerialPortInfo, DbModem, DbModemPool or string, and Update maps
        /// each to a port type; any other value clears the port.
        /// </summary>
        private VspPopupContainerEdit comPort;
        /// <summary>
        /// Owns imagesSipAccounts and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
