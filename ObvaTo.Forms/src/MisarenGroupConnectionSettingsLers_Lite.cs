/*
 * Edits the settings of an LERS GSM Lite group connection. OnLoadData copies Props into the
 * editors, and Update writes the editors back into Props. Four radio buttons pick the call mode:
 * SMS, modem, VoIP or no call. Their CheckedChanged handlers enable only the editors that mode
 * uses. Loading also subscribes to SIP account data events, and DataEventToObject uses them to
 * keep the SIP list in step with the database.
 */
using System;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsLers_Lite : VspGroupConnectionSettings, ISubscriberToObject, ISubscriber, IDisposable
    {
        public VspGroupConnectionSettingsLers_Lite()
        {
            // The controls are created here, and the two handler calls below read them, so they
            // must come after this call.
            InitializeComponent();
            // The port and speed editors start out following the modem or SMS choice; the
            // designer checks SMS by default.
            checkModem_CheckedChanged(null, null);
            checkSms_CheckedChanged(null, null);
        }
        
        protected override void OnLoadData()
        {
            // Registers this control for DbSipAccount events only, which reach DataEventToObject.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.VspDatabase, new[] {VspDataHelper.XpoClasses.DbSipAccount });

            //Заполним СИП-Аккаунты
            sip.Properties.Items.Clear();
            // The list is cleared first so that a repeated load does not duplicate items. Each
            // item shows the account name, holds the account as its value and uses image 0, the
            // single image in imagesSipAccounts.
            sip.Properties.Items.AddRange(Props.Sips.Select(r => new ImageComboBoxItem(r.Name, r, 0)).ToArray());
            sip.SelectedItem = sip.Properties.Items.GetItem(Props.Sips.FirstOrDefault(r => r.Id == Props.Sip));

            // The port editor is built before it is filled, and the speed list is filled last with
            // Props.ComSpeed as the value to keep.
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);
            
            adapter.Properties.MaxLength = 29;
            adapter.Text = Props.Adapter;
            
            // Only the DisconnectAfter flag is read. Update writes back either that flag or
            // Unknown, so other flags in Props.Properties are not kept.
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectAfter);
            // Checking a radio fires its CheckedChanged handler, which enables the matching
            // editors. Types not listed fall back to the modem radio.
            switch (Props.Type)
            {
                case ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall:
                    checkWithoutCall.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                    checkSipAccount.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Lite:
                    checkModem.Checked = true;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                    checkSms.Checked = true;
                    break;
                default:
                    checkModem.Checked = true;
                    break;
            }

            //Тайм-аут
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
            {
                // The stored timeout is shown only for types the helper accepts; other types start
                // at 30 seconds. The designer limits the spinner to 1..1000.
                timeOut.Value = Props.TimeOut;
            }
            else
            {
                timeOut.Value = 30;
            }

            callText.Text = Props.CallText;
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }

        /// <summary>
        /// This reports Unset when no radio is checked. GetConnectionType below treats the same
        /// case as LERS_GSM_Lite_WithoutCall.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            if (checkModem.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite;
            if (checkSipAccount.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite_SIP;
            if (checkWithoutCall.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall;
            if (checkSms.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite_SMS;
            return ConnectionTypeEnum.Unset;
        }

        /// <summary>
        /// Checks run in the order modem, VoIP, SMS, so this never returns Unset. With no radio
        /// checked it gives WithoutCall.
        /// </summary>
        private ConnectionTypeEnum GetConnectionType()
        {
            if (checkModem.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite;
            if (checkSipAccount.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite_SIP;
            if (checkSms.Checked)
                return ConnectionTypeEnum.LERS_GSM_Lite_SMS;
            return ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall;
        }
        
        protected override void Update()
        {
            var type = GetConnectionType();
            // Port and speed are written only for SMS and modem, and Sip only for VoIP. For other
            // modes those fields keep their old values.
            switch (type)
            {
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                case ConnectionTypeEnum.LERS_GSM_Lite:
                    // The port kind follows the runtime type of EditValue. SerialPortInfo gives a
                    // Com port named by its ToString, a modem or a pool keeps its Id and Name, and
                    // any string means any modem. Anything else, null included, clears ComPort.
                    if (comPort.EditValue is SerialPortInfo portInfo)
                    {
                        Props.ComPort = new Port {Type = PortType.Com, Name = portInfo.ToString()};
                    }
                    else if (comPort.EditValue is DbModem modem)
                    {
                        Props.ComPort = new Port {Type = PortType.Modem, Id = modem.Id, Name = modem.Name};
                    }
                    else if (comPort.EditValue is DbModemPool modemPool)
                    {
                        Props.ComPort = new Port {Type = PortType.Pool, Id = modemPool.Id, Name = modemPool.Name};
                    }
                    else if (comPort.EditValue is string)
                        Props.ComPort = new Port {Type = PortType.AnyModem, Name = PortType.AnyModem.GetDescription()};
                    else
                        Props.ComPort = null;
                    // Unboxes the selected item, so an empty selection stores null.
                    Props.ComSpeed = (int?) comSpeed.SelectedItem;
                    break;
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                    // Sip becomes null when the editor holds no SipAccount.
                    Props.Sip = (sip.EditValue as SipAccount)?.Id;
                    break;
            }
            Props.Type = type;
            Props.Adapter = adapter.Text;
            // The decimal spinner value is truncated to int; the designer bounds it to 1..1000.
            Props.TimeOut = (int)timeOut.Value;
            // An empty or whitespace-only phone is stored as null.
            Props.Phone = phone.Text.IsNullOrWhiteSpace() ? null : phone.Text;
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectAfter : DbGroupConnectionPropertyEnum.Unknown;
            Props.CallText = callText.Text;
        }
        
        public new void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Events may come from a non-UI thread. In that case the same call is posted to the
            // control's thread and this call returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new [] {sender, args});
                return;
            }
            
            // Compares class info by reference, so only SIP account events are handled.
            if (ReferenceEquals(args.ClassInfo, VspDataHelper.XpoClasses.DbSipAccount))
            {
                //Проверяем изменение SIP-аккаунтов
                var sipAccountItem = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(it => ((SipAccount)it.Value).Id == args.Id);

                switch (args.EventType)
                {
                    case DataEventTypeEnum.Edit:
                        var sipAccount = Session.GetObjectByKey<ObvaTo.Data.SpDef.DbSipAccount>(args.Id, true);
                        //Бывает, что аккаунт перемещен в другой объект, тогда удаляем его из этого списка.
                        if (sipAccount == null)
                            break;
                        // An account in this system node is added if it is missing or renamed if
                        // it is listed. An account in another node is taken off the list.
                        if (sipAccount.SystemNodeId.Id == Props.SystemNodeId)
                        {
                            if (sipAccountItem == null)
                                sip.Properties.Items.Add(new ImageComboBoxItem(sipAccount.Name, new SipAccount {Id = sipAccount.Id, Name = sipAccount.Name}, 0));
                            else
                                sipAccountItem.Description = sipAccount.Name;
                        }
                        else
                        {
                            sip.Properties.Items.Remove(sipAccountItem);
                        }
                        break;
                    case DataEventTypeEnum.Remove:
                        if (sipAccountItem != null)
                        {
                            // Whether the item was selected is recorded before removal, because
                            // afterwards it can no longer match the selection.
                            var wasSelected = ReferenceEquals(sip.SelectedItem, sipAccountItem);
                            if (wasSelected)
                                sip.SelectedItem = null;
                            sip.Properties.Items.Remove(sipAccountItem);
                            // This looks for an item whose SipAccount Id is null. No selection
                            // remains if Props.Sips had no such entry.
                            if (wasSelected)
                                sip.SelectedItem = sip.Properties.Items.Cast<ImageComboBoxItem>().FirstOrDefault(r => ((SipAccount) r.Value).Id == null);
                        }
                        break;
                    // A new account joins the list only when an Edit event for it arrives.
                    case DataEventTypeEnum.New:
                        break;
                }
            }
        }

        private void checkModem_CheckedChanged(object sender, EventArgs e)
        {
            // Port and speed are enabled by both this handler and the SMS one, each from the
            // same modem-or-SMS state.
            labComPort.Enabled = comPort.Enabled = labComSpeed.Enabled = comSpeed.Enabled = checkModem.Checked || checkSms.Checked;
            // The SIP account editor is enabled only in VoIP mode.
            labSipAccount.Enabled = sip.Enabled = checkSipAccount.Checked;
            UpdateSelectedConnectionType();
        }

        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // When the port changes, the speed list is refilled for that port, keeping the current
            // speed if one is selected.
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int speed ? speed : (int?) null);
        }
        
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is refilled only when the caller forces it.
            if (forceUpdateSerialPorts)
                UpdateSerialPorts(comPort);
        }

        private void checkSms_CheckedChanged(object sender, EventArgs e)
        {
            labComPort.Enabled = comPort.Enabled = labComSpeed.Enabled = comSpeed.Enabled = checkModem.Checked || checkSms.Checked;
            // The call text is editable only in SMS mode.
            labelCall.Enabled = callText.Enabled = checkSms.Checked;
            UpdateSelectedConnectionType();
        }

        /// <summary>
        /// Answers the subscriber interface with the base control's disposed state.
        /// </summary>
        bool ISubscriber.IsDisposed => base.IsDisposed;
    }
}
