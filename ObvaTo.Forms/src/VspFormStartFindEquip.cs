/*
 * Collects the settings for an equipment search task and hands them back to the caller as a
 * FindEquipTask in Params.Result. OnLoadData opens a new unit of work and builds a working
 * DbGroupConnection, either with defaults or copied from a FindEquipTask passed in Params.Objects,
 * then fills the editors. Changing the search group resets the bus address, the password field and
 * the protocol list. On OK the editors are checked, and the connection is copied into a new
 * GroupConnectionDef on the task. While the form is open, server-node insert and remove events
 * arrive through the data subscription and keep the node combo in step.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Implements the subscriber interfaces through DataEventToObject and the explicit
    /// ISubscriber.IsDisposed below, so it can be registered in OnLoadData for server-node data
    /// events.
    /// </summary>
    public class VspFormStartFindEquip : VspForm, ISubscriberToObject, ISubscriber
    {
        #region Поля

        /// <summary>
        /// Working connection bound to the form's session; the connection control edits it, and
        /// butOk_Click copies its fields into the task's GroupConnectionDef.
        /// </summary>
        private DbGroupConnection GroupConnection;
        /// <summary>
        /// Either the task passed in by the caller or one created in OnLoadData; on OK it is filled
        /// and returned as Params.Result.
        /// </summary>
        private FindEquipTask findEquipTask;

        private IContainer components;
        private PanelControl panelControl1;
        private VspGroupConnectionControl vspGroupConnectionControl1;
        private SimpleButton simpleButton2;
        private SimpleButton butOk;
        private SpinEdit spinEquipBusAddress;
        private LabelControl labelControl4;
        private LabelControl labelControl1;
        private LabelControl labelSystemNode;
        private ImageComboBoxEdit comboSystemNode;
        private LabelControl labelEquipProtocol;
        private ImageComboBoxEdit comboEquipProtocol;
        private TextEdit textEquipPassword;
        private LabelControl labelEquipPassword;
        private LabelControl labelControl9;
        private ImageComboBoxEdit comboComPortParity;
        private LabelControl labelControl8;
        private ImageComboBoxEdit comboComPortStopBits;
        private VspPopupContainerEdit comboEquipSearchGroups;
        /// <summary>
        /// Created with the form; OnLoadData puts it into the popup of comboEquipSearchGroups.
        /// </summary>
        private VspControlEquipSearchGroups equipSearchGroupsControl = new VspControlEquipSearchGroups();

        #endregion

        #region Конструктор

        public VspFormStartFindEquip()
        {
            InitializeComponent();
            // Removes the border of the connection control's main group so it sits flush inside
            // panelControl1.
            vspGroupConnectionControl1.GroupMain.BorderStyle = BorderStyles.NoBorder;
        }

        #endregion

        #region Управление формой

        protected override void OnLoadData()
        {
            // Every lookup below (system node, SIP account, modem pool, modem, user) goes through
            // this session, so the objects bound to the editors belong to one unit of work.
            Session = VspClient.Default.CreateUnitOfWork(true);
            DbSystemNode preferSystemNode = null;

            // Only exact types are matched: a subclass of DbSystemNode or FindEquipTask would be
            // ignored. The node is fetched again by Id so the form works with its own session's
            // copy.
            foreach (object obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj.GetType() == typeof(DbSystemNode)) preferSystemNode = Session.GetObjectByKey<DbSystemNode>(((DbSystemNode)obj).Id);
                else if (obj.GetType() == typeof(FindEquipTask)) findEquipTask = (FindEquipTask)obj;
            }

            GroupConnection = new DbGroupConnection(Session);
            GroupConnection.IsAlone = true;
            var systemNodeId = preferSystemNode?.Id;

            // A new task starts with the EQ_ZETEK group, that group's default bus address and
            // protocol 0.
            if (findEquipTask is null) //Если создаются новые параметры поиска
            {
                findEquipTask = new FindEquipTask();
                findEquipTask.EquipSearchGroup = EquipTypeHelper.EquipSearchGroups[EquipSearchGroupEnum.EQ_ZETEK];
                findEquipTask.EquipBusAddress = findEquipTask.EquipSearchGroup.DefaultEquipType.EquipTypeInfo.DefaultBusAddress;
                findEquipTask.Protocol = 0;
            }
            else //Если редактируется текущий параметр
            {
                // A node passed explicitly in Params takes precedence over the node stored in the
                // task.
                if (systemNodeId is null) systemNodeId = findEquipTask.GroupConnection.SystemNodeId;

                GroupConnection.RxDelay = findEquipTask.GroupConnection.RxDelay;

                GroupConnection.Type = (int)findEquipTask.GroupConnection.Type;
                GroupConnection.ComPortName = findEquipTask.GroupConnection.ComPortName;
                GroupConnection.ComSpeed = findEquipTask.GroupConnection.ComSpeed;
                GroupConnection.TimeOut = findEquipTask.GroupConnection.TimeOut;
                GroupConnection.AdapterId = findEquipTask.GroupConnection.AdapterId;
                GroupConnection.AdapterPassword = findEquipTask.GroupConnection.AdapterPassword;
                GroupConnection.NetworkAddress = findEquipTask.GroupConnection.NetworkAddress;
                GroupConnection.NetworkPort = findEquipTask.GroupConnection.NetworkPort;
                GroupConnection.PhoneNumber = findEquipTask.GroupConnection.PhoneNumber;
                GroupConnection.PhoneNumber2 = findEquipTask.GroupConnection.PhoneNumber2;
                GroupConnection.Properties = (int)findEquipTask.GroupConnection.Properties;
                GroupConnection.InternalComPort = findEquipTask.GroupConnection.InternalComPort;
                GroupConnection.InternalComSpeed = findEquipTask.GroupConnection.InternalComSpeed;
                GroupConnection.InternalParity = findEquipTask.GroupConnection.InternalParity;
                GroupConnection.InternalRtsEnable = findEquipTask.GroupConnection.InternalRtsEnable;
                GroupConnection.InternalStopBits = findEquipTask.GroupConnection.InternalStopBits;
                GroupConnection.NetworkProtocol = findEquipTask.GroupConnection.NetworkProtocol;
                // The definition stores plain Ids; each one is resolved to a persistent object in
                // this session, and a null Id leaves the reference null.
                GroupConnection.SipAccountId = findEquipTask.GroupConnection.SipAccountId is null ? null : Session.GetObjectByKey<DbSipAccount>(findEquipTask.GroupConnection.SipAccountId.Value);
                GroupConnection.ModemPoolId = findEquipTask.GroupConnection.ModemPoolId is null ? null : Session.GetObjectByKey<DbModemPool>(findEquipTask.GroupConnection.ModemPoolId.Value);
                GroupConnection.ModemId = findEquipTask.GroupConnection.ModemId is null ? null : Session.GetObjectByKey<DbModem>(findEquipTask.GroupConnection.ModemId.Value);
                // The USB device description is stored on the connection as JSON.
                GroupConnection.UsbDevice = findEquipTask.GroupConnection.VspUsbDevice?.ToJson();
            }

            // With neither an explicit node nor one from the task, the current user's default node
            // is used.
            if (systemNodeId is null)
                systemNodeId = SystemNodeHelper.GetDefaultSystemNodeId(Session.GetObjectByKey<DbUser>(VspClient.Default.UserId));

            VspFormCommonHelper.UpdateComboBoxSystemNode(comboSystemNode, Session, 
                SetupComponent.Server, systemNodeId);
            // Reads back whatever the combo actually selected, which may differ from systemNodeId
            // or be null if that node is not in the list.
            GroupConnection.SystemNodeId = (DbSystemNode)comboSystemNode.EditValue;

            CommonProperties.FromDb(Session);

            // Создание необходимых элементов управления
            equipSearchGroupsControl.GettingMode = VspDataControlGettingModeEnum.Single;
            // The Name is set before the control is wrapped into the popup container.
            equipSearchGroupsControl.Name = "equipSearchGroupsControl";
            comboEquipSearchGroups.Properties.PopupControl = CreateDataControlPopupContainer(equipSearchGroupsControl);
            comboEquipSearchGroups.Properties.PopupFormSize = new Size(equipSearchGroupsControl.Width, 240);
            comboEquipSearchGroups.Properties.CloseOnLostFocus = true;
            comboEquipSearchGroups.Properties.CloseOnOuterMouseClick = true;

            // Assigning the group raises comboEquipSearchGroups_EditValueChanged, which resets the
            // bus address and rebuilds the protocol list. The task's own address and protocol are
            // therefore applied after it, or they would be overwritten.
            comboEquipSearchGroups.EditValue = findEquipTask.EquipSearchGroup;
            spinEquipBusAddress.Value = findEquipTask.EquipBusAddress;
            textEquipPassword.Text = findEquipTask.Password;
            // Items are looked up by value, so GetItem takes the protocol key; groups without
            // protocols leave the combo empty and this step is skipped.
            if (comboEquipProtocol.Properties.Items.Count > 0) comboEquipProtocol.SelectedItem = comboEquipProtocol.Properties.Items.GetItem(findEquipTask.Protocol);

            // The helpers fill the stop-bits and parity combos and select the task's values.
            VspGroupConnectionSettings.UpdateSerialPortStopBits(comboComPortStopBits, findEquipTask.StopBits);
            VspGroupConnectionSettings.UpdateSerialPortParity(comboComPortParity, findEquipTask.Parity);

            // The connection control is initialised only when a server node was resolved.
            if (GroupConnection != null && GroupConnection.SystemNodeId != null)
            {
                vspGroupConnectionControl1.Init(GroupConnection, new GroupConnectionTypeServiceOptions
                {
                    MustBeInSearch = true,
                    MustBeInArchiveReader = VspGlobal.ApplicationType == VspApplicationEnum.GallezaServerStartFindEquipTask,
                    ValidateAdapter = false,
                    HasAutoSpeed = true,
                    AllowSelectFirstPort = true
                });
            }

            // Events for DbSystemNode are delivered to DataEventToObject. IsDataLoaded is set
            // last: until then the spin and node handlers return early, so the programmatic
            // filling above neither writes to the task nor fetches devices.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.FormData, VspDataHelper.XpoClasses.DbSystemNode);
            IsDataLoaded = true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // The connection control validates its editors first, then writes them into
            // GroupConnection; if either step fails, the dialog stays open.
            if (!vspGroupConnectionControl1.ValidateData(Session)) return;
            if (!vspGroupConnectionControl1.SaveData(GroupConnection)) return;

            // Контроль известных полей
            EquipSearchGroupInfo equipSearchGroupInfo = comboEquipSearchGroups.EditValue as EquipSearchGroupInfo;
            if (equipSearchGroupInfo is null)
            {
                XtraMessageBox.Show(this, "Необходимо выбрать искомую группу приборов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DbSystemNode systemNode = comboSystemNode.EditValue as DbSystemNode;
            if (systemNode is null)
            {
                XtraMessageBox.Show(this, "Необходимо выбрать текущий экземпляр сервера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string password = null;
            // A password is demanded only when the group's default equipment type has a non-blank
            // default password. Otherwise the task gets a null password, even if text was typed.
            if (!(equipSearchGroupInfo.DefaultEquipType is null) && !StringHelper.IsNullOrWhiteSpace(equipSearchGroupInfo.DefaultEquipType.EquipTypeInfo.DefaultPassword))
            {
                if (StringHelper.IsNullOrWhiteSpace(textEquipPassword.Text))
                {
                    XtraMessageBox.Show(this, "Для выбранной группы приборов требуется указать пароль.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                password = textEquipPassword.Text;
            }

            // SelectedIndex of -1 means nothing is chosen.
            if (comboComPortStopBits.SelectedIndex == -1)
            {
                comboComPortStopBits.Focus();
                XtraMessageBox.Show(this, "Не заданы стоповые биты.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (comboComPortParity.SelectedIndex == -1)
            {
                comboComPortParity.Focus();
                XtraMessageBox.Show(this, "Не задана четность.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Всё нужное есть, сформируем результат

            findEquipTask.GroupConnection = new GroupConnectionDef();
            // A fresh definition with Id 0 is built on every OK. It mirrors the copy made in
            // OnLoadData, storing referenced objects by Id.
            findEquipTask.GroupConnection.Id = 0;
            findEquipTask.GroupConnection.SystemNodeId = systemNode.Id;
            findEquipTask.GroupConnection.NetworkAddress = GroupConnection.NetworkAddress;
            findEquipTask.GroupConnection.NetworkPort = GroupConnection.NetworkPort;
            findEquipTask.GroupConnection.AdapterId = GroupConnection.AdapterId;
            findEquipTask.GroupConnection.AdapterPassword = GroupConnection.AdapterPassword;
            findEquipTask.GroupConnection.Type = (ConnectionTypeEnum)GroupConnection.Type;
            findEquipTask.GroupConnection.RxDelay = GroupConnection.RxDelay;
            findEquipTask.GroupConnection.TimeOut = GroupConnection.TimeOut;
            findEquipTask.GroupConnection.ComPortName = GroupConnection.ComPortName;
            findEquipTask.GroupConnection.ComSpeed = GroupConnection.ComSpeed;
            findEquipTask.GroupConnection.PhoneNumber = GroupConnection.PhoneNumber;
            findEquipTask.GroupConnection.PhoneNumber2 = GroupConnection.PhoneNumber2;
            findEquipTask.GroupConnection.Properties = (DbGroupConnectionPropertyEnum)GroupConnection.Properties;
            findEquipTask.GroupConnection.InternalParity = GroupConnection.InternalParity;
            findEquipTask.GroupConnection.InternalRtsEnable = GroupConnection.InternalRtsEnable;
            findEquipTask.GroupConnection.InternalComSpeed = GroupConnection.InternalComSpeed;
            findEquipTask.GroupConnection.InternalComPort = GroupConnection.InternalComPort;
            findEquipTask.GroupConnection.InternalStopBits = GroupConnection.InternalStopBits;
            findEquipTask.GroupConnection.NetworkProtocol = GroupConnection.NetworkProtocol;
            findEquipTask.GroupConnection.VspUsbDevice = GroupConnection.GetVspUsbDeviceInfo();
            // A null reference leaves the corresponding Id at its default.
            if (!(GroupConnection.SipAccountId is null)) findEquipTask.GroupConnection.SipAccountId = GroupConnection.SipAccountId.Id;
            if (!(GroupConnection.ModemPoolId is null)) findEquipTask.GroupConnection.ModemPoolId = GroupConnection.ModemPoolId.Id;
            if (!(GroupConnection.ModemId is null)) findEquipTask.GroupConnection.ModemId = GroupConnection.ModemId.Id;

            findEquipTask.EquipBusAddress = (int)spinEquipBusAddress.Value;
            // With no selection the protocol is 0, and a stored value of -1 is also turned into 0.
            // For example, an item with Value -1 yields Protocol 0.
            findEquipTask.Protocol = comboEquipProtocol.SelectedItem is null ? 0 : (int)((ImageComboBoxItem)comboEquipProtocol.SelectedItem).Value;
            if (findEquipTask.Protocol == -1) findEquipTask.Protocol = 0;
            findEquipTask.Password = password;
            findEquipTask.EquipSearchGroup = equipSearchGroupInfo;
            // StopBits.None is stored as null, while other values are stored as their number, so
            // StopBits.One gives 1. For parity every Parity value, Parity.None included, is stored
            // as its number; only a non-Parity item value gives null.
            findEquipTask.StopBits = ((ImageComboBoxItem)comboComPortStopBits.SelectedItem).Value is StopBits stopBits && stopBits != StopBits.None ? (int)stopBits : (int?)null;
            findEquipTask.Parity = ((ImageComboBoxItem)comboComPortParity.SelectedItem).Value is Parity parity ? (int)parity : (int?)null;
            // The result is set before the configuration is saved and the form closes.
            // OnSaveConfiguration then persists the port settings.
            Params.Result = findEquipTask;

            SaveConfiguraton();
            Close();
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            // Cancel closes without setting Params.Result.
            Close();
        }

        #endregion

        #region Работа с данными

        /// <summary>
        /// Ignores a cleared or non-group value. The spinner is re-enabled first so that each case
        /// below decides again whether it stays editable.
        /// </summary>
        private void comboEquipSearchGroups_EditValueChanged(object sender, EventArgs e)
        {
            var value = comboEquipSearchGroups.EditValue;
            EquipSearchGroupInfo equipSearchGroupInfo = value as EquipSearchGroupInfo;
            if (equipSearchGroupInfo is null) return;

            spinEquipBusAddress.Enabled = true;

            switch (equipSearchGroupInfo.Type)
            {
                // Groups not listed get address 1, and the address stays editable.
                default:
                    spinEquipBusAddress.Value = 1;
                    break;

                // This group uses fixed address 63.
                case EquipSearchGroupEnum.EQ_EUROPA:
                    spinEquipBusAddress.Value = 63;
                    spinEquipBusAddress.Enabled = false;
                    break;

                // These groups use fixed address 0.
                case EquipSearchGroupEnum.EQ_VZLJOTP:
                case EquipSearchGroupEnum.EQ_MULTICAL:
                case EquipSearchGroupEnum.EQ_SONOMETER:
                case EquipSearchGroupEnum.EQ_SENSONIC:
                case EquipSearchGroupEnum.EQ_ULTRAHEAT:
                case EquipSearchGroupEnum.EQ_SKS:
                    spinEquipBusAddress.Value = 0;
                    spinEquipBusAddress.Enabled = false;
                    break;

                // The current address is kept but locked.
                case EquipSearchGroupEnum.EQ_VKT7:
                case EquipSearchGroupEnum.EQ_TEM:
                case EquipSearchGroupEnum.EQ_ELF:
                    spinEquipBusAddress.Enabled = false;
                    break;

                // The address is 0 and editable only while the second protocol item is selected.
                // comboEquipProtocol_EditValueChanged re-applies this rule when the protocol
                // changes.
                case EquipSearchGroupEnum.EQ_GALLEZA_SERIES:
                    spinEquipBusAddress.Value = 0;
                    spinEquipBusAddress.Enabled = comboEquipProtocol.SelectedIndex == 1;
                    break;

                // The address is reset to 0 and stays editable.
                case EquipSearchGroupEnum.EQ_IVAR_SMART:
                case EquipSearchGroupEnum.EQ_OBVATO_EKRAN:
                case EquipSearchGroupEnum.EQ_MBUS:
                case EquipSearchGroupEnum.EQ_MODBUS:
                case EquipSearchGroupEnum.EQ_PULSAR:
                case EquipSearchGroupEnum.EQ_KARAT:
                case EquipSearchGroupEnum.EQ_SANEXT:
                    spinEquipBusAddress.Value = 0;
                    break;
            }

            // The password field is shown only for these Galleza groups, prefilled with a
            // non-blank default password. Hiding it does not clear its text, and butOk_Click
            // checks the default password, not this visibility.
            switch (equipSearchGroupInfo.Type)
            {
                case EquipSearchGroupEnum.EQ_GALLEZA_SERIES_NEW:
                case EquipSearchGroupEnum.EQ_GALLEZA_10:
                case EquipSearchGroupEnum.EQ_GALLEZA_10_6:
                case EquipSearchGroupEnum.EQ_GALLEZA30:
                case EquipSearchGroupEnum.EQ_GALLEZA_ER:
                case EquipSearchGroupEnum.EQ_GALLEZA_MR:
                    if (equipSearchGroupInfo.DefaultEquipType != null)
                        if (!String.IsNullOrWhiteSpace(equipSearchGroupInfo.DefaultEquipType.EquipTypeInfo.DefaultPassword))
                            textEquipPassword.Text = equipSearchGroupInfo.DefaultEquipType.EquipTypeInfo.DefaultPassword;
                    labelEquipPassword.Visible = true;
                    textEquipPassword.Visible = true;
                    break;
                default:
                    labelEquipPassword.Visible = false;
                    textEquipPassword.Visible = false;
                    break;
            }

            // Protocols maps an integer key to a description; each item shows the description and
            // carries the key as its value.
            if (EquipTypeHelper.EquipSearchGroups[equipSearchGroupInfo.Type].DefaultEquipType.EquipTypeInfo.Protocols.Count > 0)
            {
                labelEquipProtocol.Enabled = comboEquipProtocol.Enabled = true;
                // The previous selection is remembered by description so that a protocol with the
                // same name stays selected after the list is rebuilt.
                string selectedName = comboEquipProtocol.SelectedItem is null ? null : ((ImageComboBoxItem)comboEquipProtocol.SelectedItem).Description;

                comboEquipProtocol.Properties.Items.BeginUpdate();
                comboEquipProtocol.Properties.Items.Clear();
                foreach (var item in EquipTypeHelper.EquipSearchGroups[equipSearchGroupInfo.Type].DefaultEquipType.EquipTypeInfo.Protocols)
                    comboEquipProtocol.Properties.Items.Add(new ImageComboBoxItem(item.Value, item.Key));
                comboEquipProtocol.Properties.Items.EndUpdate();

                ImageComboBoxItem newSelectedItem = null;
                if (!StringHelper.IsNullOrWhiteSpace(selectedName)) newSelectedItem = comboEquipProtocol.Properties.Items.FirstOrDefault(c => c.Description == selectedName);
                // Otherwise the item with the smallest key is chosen. For example, with keys {2,
                // 5} and no name match, the item with value 2 is selected.
                if (newSelectedItem is null) newSelectedItem = comboEquipProtocol.Properties.Items.FirstOrDefault(c => ((int)c.Value) == EquipTypeHelper.EquipSearchGroups[equipSearchGroupInfo.Type].DefaultEquipType.EquipTypeInfo.Protocols.Keys.Min());
                comboEquipProtocol.SelectedItem = newSelectedItem;
            }
            else
            {
                // Groups without protocols get an empty, disabled combo, and butOk_Click then
                // stores protocol 0.
                labelEquipProtocol.Enabled = comboEquipProtocol.Enabled = false;
                comboEquipProtocol.Properties.Items.BeginUpdate();
                comboEquipProtocol.Properties.Items.Clear();
                comboEquipProtocol.Properties.Items.EndUpdate();
            }
        }

        private void comboEquipProtocol_EditValueChanged(object sender, EventArgs e)
        {
            EquipSearchGroupInfo equipSearchGroupInfo = comboEquipSearchGroups.EditValue as EquipSearchGroupInfo;
            if (equipSearchGroupInfo is null) return;

            // Only the EQ_GALLEZA_SERIES lock depends on the protocol. Because comboEquipProtocol
            // is sorted, index 1 is the second item in description order.
            if (equipSearchGroupInfo.Type == EquipSearchGroupEnum.EQ_GALLEZA_SERIES) spinEquipBusAddress.Enabled = comboEquipProtocol.SelectedIndex == 1;
        }

        private void spinEquipBusAddress_ValueChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded) return;
            // A task created by this form is kept in step with the spinner. A task passed in by
            // the caller is written only on OK.
            if (findEquipTask != null && !Params.Objects.Any(obj => ReferenceEquals(obj, findEquipTask))) findEquipTask.EquipBusAddress = (int)spinEquipBusAddress.Value;
        }

        private void comboSystemNode_EditValueChanged(object sender, EventArgs e)
        {
            // Skipped during OnLoadData, when the combo is filled programmatically.
            if (!IsDataLoaded) return;
            var systemNode = comboSystemNode.EditValue as DbSystemNode;
            GroupConnection.SystemNodeId = systemNode;

            List<DeviceDescription> devices = null;
            if (systemNode != null)
            {
                // The device list is fetched synchronously on every node change, with no
                // cancellation. A null result clears the connection control's device list and
                // shows a warning.
                devices = VspClient.Default.GetDevices(systemNode.Id, CancellationToken.None);
                if (devices != null)
                {
                    vspGroupConnectionControl1.ExistDevices = devices;
                }
                else
                {
                    vspGroupConnectionControl1.ExistDevices = null;
                    XtraMessageBox.Show(this, "Не удалось получить перечень устройств с сервера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                vspGroupConnectionControl1.ExistDevices = null;
            }

            // The connection control is told about the new node only when one is selected.
            if (systemNode != null) vspGroupConnectionControl1.OnUpdateSystemNode(systemNode.Id);
        }

        /// <summary>
        /// Используется для связи с сервером.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Events may arrive on another thread; the call is re-queued on the UI thread with
            // BeginInvoke and handled there later.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });
                return;
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // Finds the combo item whose node has the event's Id; every item value is expected
                // to be a DbSystemNode.
                var item = comboSystemNode.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((DbSystemNode)it.Value).Id == args.Id);

                switch (args.EventType)
                {
                    case DataEventTypeEnum.Insert:
                        // The node is read again by key; if it is not found, the event is dropped.
                        // An Insert for a node already listed only refreshes its caption, so
                        // renames are handled too.
                        var queried = Session.GetObjectByKey<DbSystemNode>(args.Id, true);
                        if (queried is null) return;
                        if (item is null) comboSystemNode.Properties.Items.Add(new ImageComboBoxItem(queried.Name, queried));
                        else item.Description = queried.Name;
                        break;

                    case DataEventTypeEnum.Remove:
                        // The selection is cleared before a selected node is removed, which raises
                        // comboSystemNode_EditValueChanged with a null node.
                        if (comboSystemNode.SelectedItem == item) comboSystemNode.SelectedItem = null;
                        comboSystemNode.Properties.Items.Remove(item);
                        break;
                }
            }
        }

        /// <summary>
        /// Exposes the form's own disposed state to the subscription.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;

        #endregion

        protected override void OnSaveConfiguration()
        {
            // A blank port name never overwrites the stored one. A null speed removes the stored
            // speed, so the last used port is kept while the speed is always the current one.
            if (GroupConnection != null)
            {
                if (!String.IsNullOrWhiteSpace(GroupConnection.ComPortName))
                    FormConfiguration.SetSettingValue("ComPortName", GroupConnection.ComPortName);

                if (GroupConnection.ComSpeed != null)
                    FormConfiguration.SetSettingValue("ComSpeed", (int)GroupConnection.ComSpeed);
                else
                    FormConfiguration.Settings.Remove("ComSpeed");
            }
        }

        private void vspGroupConnectionControl1_ConnectionTypeChanged(object sender, VspDataTypeConnectionChangedEventArgs e)
        {
            // Stop bits and parity apply only to serial-port connection types, so for any other
            // type both combos are disabled.
            comboComPortStopBits.Enabled = comboComPortParity.Enabled = e.ConnectionType.IsSerialPortType();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, if one exists, before the base form.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Код, созданный конструктором форм

        /// <summary>
        /// Designer layout. spinEquipBusAddress accepts digits only, up to 2147483646, so the int
        /// cast in butOk_Click cannot overflow. simpleButton2 doubles as the form's CancelButton,
        /// and butOk as its AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormStartFindEquip));
            this.panelControl1 = new PanelControl();
            this.comboEquipSearchGroups = new VspPopupContainerEdit();
            this.labelControl9 = new LabelControl();
            this.comboComPortParity = new ImageComboBoxEdit();
            this.labelControl8 = new LabelControl();
            this.comboComPortStopBits = new ImageComboBoxEdit();
            this.textEquipPassword = new TextEdit();
            this.labelEquipPassword = new LabelControl();
            this.labelEquipProtocol = new LabelControl();
            this.comboEquipProtocol = new ImageComboBoxEdit();
            this.comboSystemNode = new ImageComboBoxEdit();
            this.labelSystemNode = new LabelControl();
            this.spinEquipBusAddress = new SpinEdit();
            this.labelControl1 = new LabelControl();
            this.labelControl4 = new LabelControl();
            this.vspGroupConnectionControl1 = new VspGroupConnectionControl();
            this.simpleButton2 = new SimpleButton();
            this.butOk = new SimpleButton();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.comboEquipSearchGroups.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboComPortParity.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboComPortStopBits.Properties)).BeginInit();
            ((ISupportInitialize)(this.textEquipPassword.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboEquipProtocol.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboSystemNode.Properties)).BeginInit();
            ((ISupportInitialize)(this.spinEquipBusAddress.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.comboEquipSearchGroups);
            this.panelControl1.Controls.Add(this.labelControl9);
            this.panelControl1.Controls.Add(this.comboComPortParity);
            this.panelControl1.Controls.Add(this.labelControl8);
            this.panelControl1.Controls.Add(this.comboComPortStopBits);
            this.panelControl1.Controls.Add(this.textEquipPassword);
            this.panelControl1.Controls.Add(this.labelEquipPassword);
            this.panelControl1.Controls.Add(this.labelEquipProtocol);
            this.panelControl1.Controls.Add(this.comboEquipProtocol);
            this.panelControl1.Controls.Add(this.comboSystemNode);
            this.panelControl1.Controls.Add(this.labelSystemNode);
            this.panelControl1.Controls.Add(this.spinEquipBusAddress);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.labelControl4);
            this.panelControl1.Controls.Add(this.vspGroupConnectionControl1);
            this.panelControl1.Controls.Add(this.simpleButton2);
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(624, 563);
            this.panelControl1.TabIndex = 0;
            // 
            // comboEquipSearchGroups
            // 
            this.comboEquipSearchGroups.Location = new Point(328, 420);
            this.comboEquipSearchGroups.Name = "comboEquipSearchGroups";
            this.comboEquipSearchGroups.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.comboEquipSearchGroups.Size = new Size(284, 20);
            this.comboEquipSearchGroups.TabIndex = 4;
            this.comboEquipSearchGroups.EditValueChanged += new EventHandler(this.comboEquipSearchGroups_EditValueChanged);
            // 
            // labelControl9
            // 
            this.labelControl9.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.labelControl9.Location = new Point(434, 475);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new Size(52, 13);
            this.labelControl9.TabIndex = 11;
            this.labelControl9.Text = "Четность:";
            // 
            // comboComPortParity
            // 
            this.comboComPortParity.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.comboComPortParity.Location = new Point(501, 472);
            this.comboComPortParity.Name = "comboComPortParity";
            this.comboComPortParity.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.comboComPortParity.Properties.DropDownRows = 13;
            this.comboComPortParity.Size = new Size(111, 20);
            this.comboComPortParity.TabIndex = 12;
            // 
            // labelControl8
            // 
            this.labelControl8.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.labelControl8.Location = new Point(230, 475);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new Size(84, 13);
            this.labelControl8.TabIndex = 9;
            this.labelControl8.Text = "Стоповые биты:";
            // 
            // comboComPortStopBits
            // 
            this.comboComPortStopBits.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.comboComPortStopBits.Location = new Point(328, 472);
            this.comboComPortStopBits.Name = "comboComPortStopBits";
            this.comboComPortStopBits.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.comboComPortStopBits.Properties.DropDownRows = 13;
            this.comboComPortStopBits.Size = new Size(88, 20);
            this.comboComPortStopBits.TabIndex = 10;
            // 
            // textEquipPassword
            // 
            this.textEquipPassword.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.textEquipPassword.Location = new Point(98, 446);
            this.textEquipPassword.Name = "textEquipPassword";
            this.textEquipPassword.Size = new Size(160, 20);
            this.textEquipPassword.TabIndex = 6;
            // 
            // labelEquipPassword
            // 
            this.labelEquipPassword.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelEquipPassword.Location = new Point(51, 449);
            this.labelEquipPassword.Name = "labelEquipPassword";
            this.labelEquipPassword.Size = new Size(41, 13);
            this.labelEquipPassword.TabIndex = 5;
            this.labelEquipPassword.Text = "Пароль:";
            // 
            // labelEquipProtocol
            // 
            this.labelEquipProtocol.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelEquipProtocol.Location = new Point(269, 449);
            this.labelEquipProtocol.Name = "labelEquipProtocol";
            this.labelEquipProtocol.Size = new Size(53, 13);
            this.labelEquipProtocol.TabIndex = 7;
            this.labelEquipProtocol.Text = "Протокол:";
            // 
            // comboEquipProtocol
            // 
            this.comboEquipProtocol.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.comboEquipProtocol.Location = new Point(328, 446);
            this.comboEquipProtocol.Name = "comboEquipProtocol";
            this.comboEquipProtocol.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.comboEquipProtocol.Properties.Sorted = true;
            this.comboEquipProtocol.Size = new Size(284, 20);
            this.comboEquipProtocol.TabIndex = 8;
            this.comboEquipProtocol.EditValueChanged += new EventHandler(this.comboEquipProtocol_EditValueChanged);
            // 
            // comboSystemNode
            // 
            this.comboSystemNode.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.comboSystemNode.Location = new Point(328, 498);
            this.comboSystemNode.Name = "comboSystemNode";
            this.comboSystemNode.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.comboSystemNode.Properties.Sorted = true;
            this.comboSystemNode.Size = new Size(284, 20);
            this.comboSystemNode.TabIndex = 14;
            this.comboSystemNode.EditValueChanged += new EventHandler(this.comboSystemNode_EditValueChanged);
            // 
            // labelSystemNode
            // 
            this.labelSystemNode.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelSystemNode.Location = new Point(174, 501);
            this.labelSystemNode.Name = "labelSystemNode";
            this.labelSystemNode.Size = new Size(148, 13);
            this.labelSystemNode.TabIndex = 13;
            this.labelSystemNode.Text = "Текущий экземпляр сервера:";
            // 
            // spinEquipBusAddress
            // 
            this.spinEquipBusAddress.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.spinEquipBusAddress.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEquipBusAddress.Location = new Point(98, 420);
            this.spinEquipBusAddress.Name = "spinEquipBusAddress";
            this.spinEquipBusAddress.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.spinEquipBusAddress.Properties.Mask.EditMask = "\\d+";
            this.spinEquipBusAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.spinEquipBusAddress.Properties.MaxValue = new decimal(new int[] {
            2147483646,
            0,
            0,
            0});
            this.spinEquipBusAddress.Size = new Size(70, 20);
            this.spinEquipBusAddress.TabIndex = 2;
            this.spinEquipBusAddress.ValueChanged += new EventHandler(this.spinEquipBusAddress_ValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelControl1.Location = new Point(187, 423);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(135, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Искомая группа приборов:";
            // 
            // labelControl4
            // 
            this.labelControl4.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelControl4.Location = new Point(12, 423);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new Size(80, 13);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "Сетевой адрес:";
            // 
            // vspGroupConnectionControl1
            // 
            this.vspGroupConnectionControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.vspGroupConnectionControl1.AutoScroll = true;
            this.vspGroupConnectionControl1.Location = new Point(6, 8);
            this.vspGroupConnectionControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.vspGroupConnectionControl1.Name = "vspGroupConnectionControl1";
            this.vspGroupConnectionControl1.Size = new Size(612, 401);
            this.vspGroupConnectionControl1.TabIndex = 0;
            this.vspGroupConnectionControl1.ConnectionTypeChanged += new EventHandler<VspDataTypeConnectionChangedEventArgs>(this.vspGroupConnectionControl1_ConnectionTypeChanged);
            // 
            // simpleButton2
            // 
            this.simpleButton2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.simpleButton2.DialogResult = DialogResult.Cancel;
            this.simpleButton2.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.simpleButton2.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.simpleButton2.Location = new Point(497, 528);
            this.simpleButton2.Name = "simpleButton2";
            this.simpleButton2.Size = new Size(120, 25);
            this.simpleButton2.TabIndex = 16;
            this.simpleButton2.Text = "Отмена";
            this.simpleButton2.Click += new EventHandler(this.simpleButton2_Click);
            // 
            // butOk
            // 
            this.butOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.butOk.Location = new Point(362, 528);
            this.butOk.Name = "butOk";
            this.butOk.Size = new Size(120, 25);
            this.butOk.TabIndex = 15;
            this.butOk.Text = "Выполнить";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // VspFormStartFindEquip
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.simpleButton2;
            this.ClientSize = new Size(624, 563);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((Icon)(resources.GetObject("VspFormStartFindEquip.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormStartFindEquip";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Поиск прибора";
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((ISupportInitialize)(this.comboEquipSearchGroups.Properties)).EndInit();
            ((ISupportInitialize)(this.comboComPortParity.Properties)).EndInit();
            ((ISupportInitialize)(this.comboComPortStopBits.Properties)).EndInit();
            ((ISupportInitialize)(this.textEquipPassword.Properties)).EndInit();
            ((ISupportInitialize)(this.comboEquipProtocol.Properties)).EndInit();
            ((ISupportInitialize)(this.comboSystemNode.Properties)).EndInit();
            ((ISupportInitialize)(this.spinEquipBusAddress.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
