/*
 * Edits an optical-probe group connection held in a DbGroupConnection record. LoadData keeps the
 * record, fills the COM-port list and sets the timeout spinner. ValidateData checks that a port is
 * picked, and SaveData writes the choices back into the same record. GroupConnectionControl must
 * be set before LoadData or UpdateSerialPorts runs, because the port list is built from its known
 * serial ports and device filter. SaveData clears the record's network, adapter and phone fields
 * so that only serial settings remain.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    public partial class VspGroupConnectionSettingsOptoIEC : XtraUserControl, IVspGroupConnectionSettings
    {
        /// <summary>
        /// Record handed in by LoadData and changed in place by SaveData; it stays null until
        /// LoadData runs, which makes ValidateData return false with no message.
        /// </summary>
        private DbGroupConnection _groupConnection;

        public VspGroupConnectionControl GroupConnectionControl { get; set; }

        public VspGroupConnectionSettingsOptoIEC()
        {
            InitializeComponent();
        }

        public void LoadData(DbGroupConnection groupConnection, ConnectionGroupTypeEnum connectionType)
        {
            _groupConnection = groupConnection;

            this.UpdateSerialPorts(_groupConnection.ComPort);

            // Only types that carry a timeout keep the stored value; any other type starts at 3
            // seconds, inside the spinner's 1 to 1000 range.
            var connectionTypeEnum = (ConnectionTypeEnum)groupConnection.Type;
            switch (connectionTypeEnum)
            {
                case ConnectionTypeEnum.OptoRS232:
                case ConnectionTypeEnum.OptoUSB:
                case ConnectionTypeEnum.OptoUSBOrRS232:
                case ConnectionTypeEnum.OptoAny:
                case ConnectionTypeEnum.TFTP:
                    this.nseTimeOut.Value = groupConnection.TimeOut;
                    break;
                default:
                    this.nseTimeOut.Value = 3;
                    break;
            }
        }

        public void UpdateSerialPorts(int? portToSelect)
        {
            // With no port given, the number of the entry now selected is passed on, so a refresh
            // of the list aims at the user's current choice.
            if (!portToSelect.HasValue)
            {
                portToSelect = SerialPortHelper.GetSerialPortNumber(this.cbePort.SelectedItem as string);
            }

            var serialPortContext = SerialPortHelper.GetSerialPorts(this.GroupConnectionControl.ExistSerialPorts, portToSelect, GroupConnectionControl.GetSerialDevicesInfoFilter());

            // The items are replaced in full, and the selection is then set from the helper's
            // result.
            this.cbePort.Properties.Items.Clear();
            this.cbePort.Properties.Items.AddRange(serialPortContext.SerialPorts);
            this.cbePort.SelectedItem = serialPortContext.Selected;
        }

        public bool ValidateData()
        {
            if (_groupConnection == null)
                return false;

            // SelectedIndex is -1 when nothing is picked, for example when the list came back
            // empty.
            if (this.cbePort.SelectedIndex == -1)
            {
                this.cbePort.Focus();
                XtraMessageBox.Show(this, "Необходимо выбрать COM-порт!", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        public bool SaveData()
        {
            if (!ValidateData())
            {
                return false;
            }

            // Fields of other transports are cleared, so a record switched from a phone connection
            // keeps no stale number; speed is fixed at 9600 and the type is always saved as
            // OptoAny, whatever it was loaded as.
            _groupConnection.Properties = 0;
            _groupConnection.NetworkAddress = null;
            _groupConnection.NetworkPort = null;
            _groupConnection.AdapterId = null;
            _groupConnection.AdapterPassword = null;
            _groupConnection.PhoneNumber = null;
            _groupConnection.PhoneIMEI = null;
            _groupConnection.SipAccountId = null;
            _groupConnection.RxDelay = DbGroupConnection.Default_RxDelay;
            _groupConnection.Type = (int) ConnectionTypeEnum.OptoAny;
            _groupConnection.ComPort = SerialPortHelper.GetSerialPortNumber(this.cbePort.SelectedItem as string);
            _groupConnection.ComSpeed = 9600;
            _groupConnection.TimeOut = (int)this.nseTimeOut.Value;

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
