/*
 * Base control for editing one group connection's settings. LoadData opens a unit of work if there
 * is none, stores the props and options, and runs the OnLoadData hook while IsDataLoaded is false.
 * ValidateData first lets the derived control copy editor values into Props, then asks the item's
 * group type to validate them. SaveData passes Props to the same group type to write into the
 * database record. Shared helpers fill the port, speed, stop-bit, parity and retry editors from
 * SerialPortHelper lists and the session's modem records.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    internal class VspGroupConnectionSettings : VspUserControl
    {
        internal VspGroupConnectionControl GroupConnectionControl { get; set; }
        internal VspGroupConnectionItem GroupConnectionItem { get; set; }
        protected GroupConnectionProps Props { get; set; }
        protected GroupConnectionTypeServiceOptions Options { get; set; }

        internal void LoadData(GroupConnectionProps props, GroupConnectionTypeServiceOptions options)
        {
            if (Session == null)
                Session = ObvaTo.Services.Clients.VspClient.Default.CreateUnitOfWork(true);
            // IsDataLoaded stays false while the derived control fills its editors. During that
            // time UpdateSelectedConnectionType does nothing, and GetSelectedConnectionType skips
            // the override and uses the group type's default.
            IsDataLoaded = false;
            Props = props;
            Options = options;
            OnLoadData();
            IsDataLoaded = true;
        }
        protected virtual void OnLoadData() { }

        internal void UpdateDataPart(bool forceUpdateSerialPorts)
        {
            OnUpdateDataPart(forceUpdateSerialPorts);
        }
        protected virtual void OnUpdateDataPart(bool forceUpdateSerialPorts) { }

        /// <summary>
        /// Derived controls copy editor values into Props here. ValidateData calls it first so that
        /// validation sees the current input.
        /// </summary>
        protected virtual void Update() { }

        public bool ValidateData(DevExpress.Xpo.UnitOfWork session)
        {
            Update();

            JObject errors = GroupConnectionItem.GroupType.Validate(session, Props);

            // Error keys are matched against child control names. Because of the break, only the
            // first matching error is focused and shown.
            foreach (string key in errors.Properties().Select(r => r.Name).Where(r => Controls.ContainsKey(r)))
            {
                Controls[key].Focus();
                XtraMessageBox.Show(this, errors[key].Value<string>(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                break;
            }

            // Validity depends only on whether any error exists. An error whose key names no
            // control still fails validation, but no message is shown for it.
            return !errors.Properties().Any();
        }

        internal bool SaveData(DbGroupConnection group)
        {
            GroupConnectionItem.GroupType.Save(group, Props);

            // The result is always true when Save returns normally.
            return true;
        }

        internal void UpdateSelectedConnectionType()
        {
            if (IsDataLoaded && GroupConnectionControl != null)
                GroupConnectionControl.ConnectionType = GetSelectedConnectionType();
        }
        internal ConnectionTypeEnum GetSelectedConnectionType()
        {
            // Example: before loading, or when the override returns None, the first connection
            // type listed for the item's group type is used. If the group type is not found, or it
            // lists no types, the result stays None.
            ConnectionTypeEnum selectedConnectionType = IsDataLoaded ? OnGetSelectedConnectionType() : ConnectionTypeEnum.None;
            if (selectedConnectionType == ConnectionTypeEnum.None && GroupConnectionItem != null)
            {
                ConnectionGroupTypeInfo connectionGroupTypeInfo = ConnectionTypeHelper.FindConnectionGroupType(GroupConnectionItem.Type);
                if (connectionGroupTypeInfo != null && connectionGroupTypeInfo.ConnectionTypes.Count > 0)
                    selectedConnectionType = connectionGroupTypeInfo.ConnectionTypes[0].Type;
            }
            return selectedConnectionType;
        }
        protected virtual ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            return ConnectionTypeEnum.None;
        }

        protected void CreateModemPortsControl(VspPopupContainerEdit modemPortEdit)
        {
            // The popup is built once. Later calls keep the existing popup control.
            if (modemPortEdit.Properties.PopupControl != null)
                return;
            VspObjectModemPortsControl modemPortsControl = new VspObjectModemPortsControl();
            modemPortsControl.Name = "modemPortsControl";
            modemPortsControl.SystemNodeId = Props.SystemNodeId;
            // ParentForm must implement IVspForm, or the cast throws. The popup is as wide as the
            // editor and 240 pixels high.
            modemPortEdit.Properties.PopupControl = ((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(modemPortsControl);
            modemPortEdit.Properties.PopupFormSize = new Size(modemPortEdit.Width, 240);
            modemPortEdit.Properties.CloseOnLostFocus = true;
            modemPortEdit.Properties.CloseOnOuterMouseClick = true;
        }

        protected void UpdateSerialPorts(ComboBoxEdit comboComPortNumber)
        {
            // The port name from Props.ComPort wins. The combo's current text is used only when
            // that lookup yields null.
            string portName = SerialPortHelper.GetSerialPortName(Props.ComPort?.Name) ?? SerialPortHelper.GetSerialPortName(comboComPortNumber.SelectedItem as string);
            SerialPortContext serialPortContext = SerialPortHelper.GetSerialPorts(GroupConnectionControl.ExistDevices, portName, GroupConnectionControl.SerialPortViewOptions);

            if (comboComPortNumber != null)
            {
                comboComPortNumber.Properties.Items.Clear();
                comboComPortNumber.Properties.Items.AddRange(serialPortContext.SerialPorts.Select(c => c.ToString()).ToList());
                // When the context has no selected port, the combo's selection is cleared.
                comboComPortNumber.SelectedItem = serialPortContext.Selected?.ToString();
            }
        }

        /// <summary>
        /// Turns Props.ComPort into the value the popup edit holds. That is a SerialPortInfo for
        /// Com, a DbModem or DbModemPool loaded by id from Session, or the string "AnyModem".
        /// Props.ComPort must not be null.
        /// </summary>
        protected void UpdateSerialPorts(VspPopupContainerEdit modemPortEdit)
        {
            object portData = null;
            if (Props.ComPort.Type == PortType.Com)
                portData = new SerialPortInfo(SerialPortHelper.GetSerialPortName(Props.ComPort.Name), true);
            else if (Props.ComPort.Type == PortType.Modem)
                portData = Session.GetObjectByKey<DbModem>(Props.ComPort.Id);
            else if (Props.ComPort.Type == PortType.Pool)
                portData = Session.GetObjectByKey<DbModemPool>(Props.ComPort.Id);
            else if (Props.ComPort.Type == PortType.AnyModem)
                portData = "AnyModem";
            
            SerialPortContext serialPortContext = SerialPortHelper.GetSerialPorts(GroupConnectionControl.ExistDevices, (portData as SerialPortInfo)?.PortName, GroupConnectionControl.SerialPortViewOptions);
            // For a COM port, or a port type not handled above, the value becomes the port that
            // the context selected against the existing devices.
            if (portData == null || portData is SerialPortInfo)
                portData = serialPortContext.Selected;

            VspObjectModemPortsControl modemPortsControl = modemPortEdit.Properties.GetDataControl() as VspObjectModemPortsControl;
            if (modemPortsControl != null)
            {
                // The popup gets the fresh context and reloads before the edit value is set, so
                // the value can be shown against current data.
                modemPortsControl.SerialPortContext = serialPortContext;
                modemPortsControl.LoadData();
            }

            modemPortEdit.EditValue = modemPortEdit.Properties.ToEditValue(portData);
        }
        
        protected void UpdateSerialPortSpeeds(DevExpress.XtraEditors.ComboBoxEdit comboComPortSpeed, int? speedToSelect)
        {
            // Without an explicit speed, the current selection is restored after the list is
            // refilled.
            if (!speedToSelect.HasValue)
                speedToSelect = comboComPortSpeed.SelectedItem as int?;

            comboComPortSpeed.Properties.Items.Clear();
            foreach (var v in SerialPortHelper.ComPortSpeeds)
                comboComPortSpeed.Properties.Items.Add((int)v);

            if (speedToSelect.HasValue)
                comboComPortSpeed.SelectedItem = speedToSelect.Value;
        }

        protected void UpdateSerialPortSpeeds2(DevExpress.XtraEditors.ImageComboBoxEdit comboBox, bool allowAutoSpeed, int? speedToSelect)
        {
            comboBox.Properties.Items.Clear();
            // The "Авто" item carries a null value. A null speedToSelect looks it up with
            // GetItem(null).
            if (allowAutoSpeed)
                comboBox.Properties.Items.Add("Авто", null, -1);
            foreach (var v in SerialPortHelper.ComPortSpeeds)
                comboBox.Properties.Items.Add(((int)v).ToString(), (int)v, -1);
            if (speedToSelect.HasValue)
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(speedToSelect.Value);
            else
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(null);
        }

        protected void UpdateSerialPortSpeeds(VspPopupContainerEdit modemPortEdit, DevExpress.XtraEditors.ComboBoxEdit comboComPortSpeed, int? speedToSelect)
        {
            List<ComPortSpeedEnum> speeds;

            // The edit value is converted back to a SerialPortInfo, DbModem, DbModemPool or
            // "AnyModem" string, using Session to load records.
            object portValue = modemPortEdit.Properties.FromEditValue(Session, modemPortEdit.EditValue);
            if (portValue as SerialPortInfo != null)
            {
                speeds = SerialPortHelper.ComPortSpeeds.ToList();
            }
            else if (portValue as DbModem != null)
            {
                DbModem modem = (DbModem)portValue;
                // A modem with an empty speed list is offered every standard speed.
                speeds = modem.ComSpeeds.IsNullOrWhiteSpace() ? SerialPortHelper.ComPortSpeeds.ToList() :
                        SerialPortHelper.UnpackSpeedsFromString(modem.ComSpeeds);
            }
            // modempool || any modem
            else if (portValue as DbModemPool != null || portValue as string == "AnyModem")
            {
                // For a pool, the modems in that pool are used. For "AnyModem", every modem on
                // Props.SystemNodeId is used.
                DbModem[] modems = (portValue as DbModemPool != null) ?
                    Session.Query<DbModem>().Where(c => c.ModemPoolId == (DbModemPool)portValue).ToArray() :
                    Session.Query<DbModem>().Where(c => c.SystemNodeId.Id == Props.SystemNodeId).ToArray();

                // If there are no modems, or any one of them has no speed list, the full standard
                // list is offered instead of the merged lists.
                if (modems.Length == 0 || modems.Any(c => c.ComSpeeds.IsNullOrWhiteSpace()))
                {
                    speeds = SerialPortHelper.ComPortSpeeds.ToList();
                }
                else
                {
                    speeds = new List<ComPortSpeedEnum>();
                    // Example: modems listing 9600,19200 and 19200,38400 are merged into one list
                    // with UpsertRange.
                    modems.ForEach(c => speeds.UpsertRange(SerialPortHelper.UnpackSpeedsFromString(c.ComSpeeds)));
                }
            }
            // none
            else
            {
                speeds = SerialPortHelper.ComPortSpeeds.ToList();
            }

            // Sorting uses the enum's underlying values, which are the same numbers shown in the
            // combo.
            speeds.Sort();
            comboComPortSpeed.Properties.Items.Clear();
            foreach (var speed in speeds)
                comboComPortSpeed.Properties.Items.Add((int)speed);

            // If the requested speed is not among the offered ones, the selection is cleared
            // rather than left on an old speed.
            if (speedToSelect.HasValue && comboComPortSpeed.Properties.Items.Contains(speedToSelect.Value))
                comboComPortSpeed.SelectedItem = speedToSelect.Value;
            else
                comboComPortSpeed.SelectedItem = null;
        }

        internal static void UpdateSerialPortStopBits(DevExpress.XtraEditors.ImageComboBoxEdit comboBox, int? stopBitsToSelect)
        {
            // StopBits.None (0) is treated like null. Example: 2 selects "2", while 0 or null
            // selects "Авто", whose value is StopBits.None.
            System.IO.Ports.StopBits? stopBits = (stopBitsToSelect.HasValue && stopBitsToSelect.Value != (int)System.IO.Ports.StopBits.None) ?
                (System.IO.Ports.StopBits)stopBitsToSelect.Value :
                (System.IO.Ports.StopBits?)null;
            comboBox.Properties.Items.Clear();
            comboBox.Properties.Items.Add("Авто", System.IO.Ports.StopBits.None, -1);
            comboBox.Properties.Items.Add("1", System.IO.Ports.StopBits.One, -1);
            comboBox.Properties.Items.Add("2", System.IO.Ports.StopBits.Two, -1);
            if (stopBits.HasValue)
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(stopBits.Value);
            else
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(System.IO.Ports.StopBits.None);
        }

        internal static void UpdateSerialPortParity(DevExpress.XtraEditors.ImageComboBoxEdit comboBox, int? parity)
        {
            // Here only null means "Авто". Parity.None (0) is a real choice shown as "Нет", which
            // differs from stop bits, where None means automatic.
            System.IO.Ports.Parity? stopBits = parity.HasValue ? (System.IO.Ports.Parity)parity.Value : (System.IO.Ports.Parity?)null;
            comboBox.Properties.Items.Clear();
            comboBox.Properties.Items.Add("Авто", null, -1);
            comboBox.Properties.Items.Add("Нет", System.IO.Ports.Parity.None, -1);
            comboBox.Properties.Items.Add("Нечет", System.IO.Ports.Parity.Odd, -1);
            comboBox.Properties.Items.Add("Чет", System.IO.Ports.Parity.Even, -1);
            comboBox.Properties.Items.Add("Маркер", System.IO.Ports.Parity.Mark, -1);
            comboBox.Properties.Items.Add("Пробел", System.IO.Ports.Parity.Space, -1);
            if (stopBits.HasValue)
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(stopBits.Value);
            else
                comboBox.SelectedItem = comboBox.Properties.Items.GetItem(null);
        }

        internal static void UpdateRetry(DevExpress.XtraEditors.ImageComboBoxEdit comboBox, int? retryToSelect)
        {
            comboBox.Properties.Items.Clear();
            comboBox.Properties.Items.Add("Авто", null, -1);
            comboBox.Properties.Items.Add("1", 1, -1);
            comboBox.Properties.Items.Add("2", 2, -1);
            comboBox.Properties.Items.Add("3", 3, -1);
            comboBox.Properties.Items.Add("4", 4, -1);
            comboBox.Properties.Items.Add("5", 5, -1);
            // Retry counts 1 to 5 map to their own items, and null maps to the "Авто" item.
            comboBox.SelectedItem = (retryToSelect.HasValue) ?
                comboBox.Properties.Items.GetItem(retryToSelect.Value) :
                comboBox.Properties.Items.GetItem(null);
        }

        /// <summary>
        /// The base version only records the node id in Props. CreateModemPortsControl and the
        /// "AnyModem" query in UpdateSerialPortSpeeds read it from there.
        /// </summary>
        internal virtual void OnUpdateSystemNode(int systemNodeId)
        {
            Props.SystemNodeId = systemNodeId;
        }
    }
}
