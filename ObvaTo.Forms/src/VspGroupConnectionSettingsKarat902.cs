/*
 * Edits the settings of one connection that can work in three modes: calling through a modem port,
 * calling through a VoIP SIP account, or without a call. OnLoadData copies the inherited Props
 * values into the editors. The three radio buttons pick the mode and enable only that mode's
 * editors. Update writes the editors back into Props. DataEventToObject handles SIP account change
 * events from the client subscription and keeps the SIP drop-down in step with the database while
 * the panel is open.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsKarat902 : VspGroupConnectionSettings, ISubscriberToObject, ISubscriber
    {
        public VspGroupConnectionSettingsKarat902()
        {
            InitializeComponent();
            // The handler ignores its arguments, so null is passed. This aligns the enabled state
            // of the editors with the designer default, in which the modem radio is checked,
            // before any data is loaded.
            check_CheckedChanged(null, null);
        }

        protected override void OnLoadData()
        {
            // Routes change events for DbSipAccount objects to DataEventToObject for as long as
            // this control is subscribed.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataEventsToObject, VspDataHelper.XpoClasses.DbSipAccount);

            sip.Properties.Items.Clear();
            sip.Properties.Items.AddRange(Props.Sips.Select(r => new ImageComboBoxItem(r.Name, r, 0)).ToArray());
            // The stored selection is found by matching each account's Id against Props.Sip.
            sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            // Together with the designer mask "\d+", the adapter field accepts at most 12 digits.
            adapter.Properties.MaxLength = 12;
            adapter.Text = Props.Adapter;

            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.ForceDisconnectWhenNoTasks);

            // The SIM markers are only adjusted for a connection that already has an Id. A new
            // connection keeps both "*" labels visible, as the designer creates them.
            if (Props.Id.HasValue)
            {
                var simNumber = GroupConnectionPropertiesTs.FromDb(Session, Props.Id.Value).SimNumber;
                switch (simNumber)
                {
                    case SimNumberEnum.Second:
                        // The inner assignment shows labelSim2, and its negated result hides
                        // labelSim1, so exactly one marker is visible.
                        labelSim1.Visible = !(labelSim2.Visible = true);
                        break;
                    default:
                        labelSim2.Visible = !(labelSim1.Visible = true);
                        break;
                }
            }

            // Checking one radio unchecks the others in RadioGroupIndex 0 and fires
            // check_CheckedChanged, which enables the matching editors.
            switch (Props.Type)
            {
                case ConnectionTypeEnum.Karat902_WithoutCall:
                    checkWithoutCall.Checked = true;
                    break;

                case ConnectionTypeEnum.Karat902_SIP:
                    checkSipAccount.Checked = true;
                    break;

                default:
                    checkModem.Checked = true;
                    break;
            }

            // The stored timeout is only used for types that IsModemOrGprsConnectionTimeOut
            // accepts; otherwise the field shows 30 seconds. The spin editor limits the value to
            // 1–1000.
            timeOut.Value = ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type) ? Props.TimeOut : 30;

            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;

            phone2.Properties.MaxLength = 30;
            phone2.Text = Props.Phone2;
        }

        /// <summary>
        /// Returns the enum default when no radio is checked, whereas GetConnectionType below falls
        /// back to Karat902_WithoutCall.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType() =>
            checkModem.Checked ? ConnectionTypeEnum.Karat902 : checkSipAccount.Checked ? ConnectionTypeEnum.Karat902_SIP :
            checkWithoutCall.Checked ? ConnectionTypeEnum.Karat902_WithoutCall : default(ConnectionTypeEnum);

        /// <summary>
        /// Used by Update, so saving with no radio checked stores Karat902_WithoutCall.
        /// </summary>
        private ConnectionTypeEnum GetConnectionType() => checkModem.Checked ? ConnectionTypeEnum.Karat902 :
            checkSipAccount.Checked ? ConnectionTypeEnum.Karat902_SIP : ConnectionTypeEnum.Karat902_WithoutCall;

        private void check_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment enables the port and speed editors only in modem mode, and
            // the SIP combo only in SIP mode. Without-call mode disables both groups.
            labComPort.Enabled = comPort.Enabled = labComSpeed.Enabled = comSpeed.Enabled = checkModem.Checked;
            labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;

            UpdateSelectedConnectionType();
        }

        protected override void Update()
        {
            // Only the fields of the chosen mode are written. For example, switching to SIP leaves
            // Props.ComPort and Props.ComSpeed with their previous values.
            var connectionType = GetConnectionType();
            switch (connectionType)
            {
                case ConnectionTypeEnum.Karat902_SIP:
                    Props.Sip = (sip.EditValue as SipAccount)?.Id;
                    break;

                case ConnectionTypeEnum.Karat902:
                {
                    // The runtime type of the selected value decides the Port kind. A serial port
                    // becomes Com, named by its ToString. A modem or pool carries its Id and Name.
                    // Any string stands for the AnyModem entry and uses the enum description as
                    // its name. Anything else, including null, clears the port.
                    switch (comPort.EditValue)
                    {
                        case SerialPortInfo serial:
                        {
                            Props.ComPort = new Port
                            {
                                Type = Api.Services.Enums.PortType.Com,
                                Name = serial.ToString()
                            };
                            break;
                        }
                        case DbModem modem:
                        {
                            Props.ComPort = new Port
                            {
                                Type = Api.Services.Enums.PortType.Modem,
                                Id = modem.Id,
                                Name = modem.Name
                            };
                            break;
                        }
                        case DbModemPool pool:
                        {
                            Props.ComPort = new Port
                            {
                                Type = Api.Services.Enums.PortType.Pool,
                                Id = pool.Id,
                                Name = pool.Name
                            };
                            break;
                        }
                        case string _:
                        {
                            Props.ComPort = new Port
                            {
                                Type = Api.Services.Enums.PortType.AnyModem,
                                Name = Api.Services.Enums.PortType.AnyModem.GetDescription()
                            };
                            break;
                        }
                        default:
                        {
                            Props.ComPort = null;
                            break;
                        }
                    }

                    // SelectedItem is an object, so an unselected speed is stored as null.
                    Props.ComSpeed = (int?) comSpeed.SelectedItem;
                    break;
                }
            }

            Props.Type = connectionType;
            Props.Adapter = adapter.Text;
            Props.TimeOut = (int) timeOut.Value;
            // A blank or whitespace-only phone is stored as null rather than an empty string.
            Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
            Props.Phone2 = !phone2.Text.IsNullOrWhiteSpace() ? phone2.Text : null;
            // The whole flag value is replaced, so ForceDisconnectWhenNoTasks is the only flag
            // this panel carries into Props.Properties.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.ForceDisconnectWhenNoTasks : DbGroupConnectionPropertyEnum.None;
        }

        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Data events can arrive off the UI thread. The call is re-posted through BeginInvoke
            // and this invocation returns; the editors are touched only on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbSipAccount)
            {
                // The cast assumes that every combo item holds a SipAccount. editItem is null when
                // the account is not listed.
                var editItem = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);
                switch (args.EventType)
                {
                    case DataEventTypeEnum.ObjectChanged:
                        var item = Session.GetObjectByKey<DbSipAccount>(args.Id, true);
                        // A changed account that can no longer be loaded is ignored. One from this
                        // connection's system node is added or renamed. One from another node is
                        // removed from the list.
                        if (item != null)
                        {
                            if (item.SystemNodeId.Id == Props.SystemNodeId)
                            {
                                if (editItem == null)
                                {
                                    sip.Properties.Items.Add(new ImageComboBoxItem(item.Name, new SipAccount
                                    {
                                        Id = item.Id,
                                        Name = item.Name
                                    }, 0));
                                }
                                else
                                {
                                    editItem.Description = item.Name;
                                }
                            }
                            else
                            {
                                sip.Properties.Items.Remove(editItem);
                            }
                        }
                        break;
                    case DataEventTypeEnum.ObjectDeleted when editItem != null:
                        // Whether the deleted item was selected is captured before removal,
                        // because the selection is cleared first.
                        var wasSelected = ReferenceEquals(sip.SelectedItem, editItem);
                        if (wasSelected)
                        {
                            sip.SelectedItem = null;
                        }
                        sip.Properties.Items.Remove(editItem);
                        // A deleted selection falls back to the entry whose account has no Id, if
                        // the list holds one.
                        if (wasSelected)
                        {
                            sip.SelectedItem = sip.Properties.Items.FirstOrDefault(r => !((SipAccount)r.Value).Id.HasValue);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the speed list for the newly chosen port. The current speed is passed on only
        /// when it is an int.
        /// </summary>
        private void modemPortEdit_EditValueChanged(object sender, EventArgs e) =>
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int speed ? speed : (int?)null);

        /// <summary>
        /// The port list is refreshed only on request; otherwise the current list and selection are
        /// kept.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            if (forceUpdateSerialPorts)
            {
                UpdateSerialPorts(comPort);
            }
        }

        /// <summary>
        /// Maps ISubscriber.IsDisposed onto the control's own IsDisposed.
        /// </summary>
        bool ISubscriber.IsDisposed => IsDisposed;
    }
}
