/*
 * Edits a radio group connection, with or without the ASEV-040 adapter. OnLoadData fills the port
 * picker, speed list and fields from Props, and Update writes them back. The checkbox chooses
 * between Radio and Radio_ASEV. Changes to the checkbox and to the port call base-class helpers
 * that refresh the selected type and the speed list.
 */
using System;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsRadio: VspGroupConnectionSettings
    {
        public VspGroupConnectionSettingsRadio()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            // For radio, the phone field holds a call sign, so its label is swapped.
            labelPhone.Text = "Позывной:";
            // A missing stored delay falls back to DbGroupConnection.Default_RxDelay. The editor
            // is capped at 15000 ms and steps by 100.
            rxDelay.Value = Props.RxDelay ?? DbGroupConnection.Default_RxDelay;
            labelRxDelay.Visible = true;
            rxDelay.Visible = true;
            labelRxDelayMc.Visible = true;

            checkASEV.Checked = Props.Type == ConnectionTypeEnum.Radio_ASEV;
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
            timeOut.Value = ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type) ? Props.TimeOut : 30;
        }

        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            return checkASEV.Checked ? ConnectionTypeEnum.Radio_ASEV : ConnectionTypeEnum.Radio;
        }

        protected override void Update()
        {
            Props.Type = checkASEV.Checked ? ConnectionTypeEnum.Radio_ASEV : ConnectionTypeEnum.Radio;
            Props.RxDelay = (int)rxDelay.Value;
            // This unboxes to null when no speed is selected.
            Props.ComSpeed = (int?)comSpeed.SelectedItem;
            Props.Phone = phone.Text;
            Props.TimeOut = (int)timeOut.Value;

            // The picked item is mapped to a Port by its runtime type. For example, a DbModem
            // becomes a Modem port with its Id and Name. Any string means any modem, and its text
            // is ignored. Null or any other value clears ComPort.
            switch (comPort.EditValue)
            {
                case SerialPortInfo serialPortInfo:
                    Props.ComPort = new Port { Type = PortType.Com, Name = serialPortInfo.ToString() };
                    break;
                case DbModem dbModem:
                    Props.ComPort = new Port { Type = PortType.Modem, Id = dbModem.Id, Name = dbModem.Name };
                    break;
                case DbModemPool dbModemPool:
                    Props.ComPort = new Port { Type = PortType.Pool, Id = dbModemPool.Id, Name = dbModemPool.Name };
                    break;
                case string _:
                    Props.ComPort = new Port { Type = PortType.AnyModem, Name = VspCommonHelper.GetDescription(PortType.AnyModem) };
                    break;
                default:
                    Props.ComPort = null;
                    break;
            }
        }

        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The speeds are rebuilt for the new port, keeping the current speed only when one is
            // selected.
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem is int i ? (int?)i : null);
        }

        private void checkASEV_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSelectedConnectionType();
        }

        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is rebuilt only when the caller forces it.
            if (forceUpdateSerialPorts)
            {
                UpdateSerialPorts(comPort);
            }
        }
    }
}
