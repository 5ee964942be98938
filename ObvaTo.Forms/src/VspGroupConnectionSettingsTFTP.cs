/*
 * Edits a TFTP group connection held in a DbGroupConnection record. LoadData copies the record's
 * network address, port and timeout into the editors. ValidateData requires a non-blank address
 * that passes the editor's own validation, and SaveData writes the values back into the same
 * record. SaveData clears the serial, adapter and phone fields and saves the type as TFTP.
 * UpdateSerialPorts is kept only for the shared interface and does nothing here.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    public partial class VspGroupConnectionSettingsTFTP : XtraUserControl, IVspGroupConnectionSettings
    {
        /// <summary>
        /// Record set by LoadData and changed in place by SaveData; while it is null, ValidateData
        /// returns false with no message.
        /// </summary>
        private DbGroupConnection _groupConnection;

        public VspGroupConnectionControl GroupConnectionControl { get; set; }

        public VspGroupConnectionSettingsTFTP()
        {
            InitializeComponent();
        }

        public void LoadData(DbGroupConnection groupConnection, ConnectionGroupTypeEnum connectionType)
        {
            _groupConnection = groupConnection;

            var connectionTypeEnum = (ConnectionTypeEnum) groupConnection.Type;

            this.teIp.Text = groupConnection.NetworkAddress;
            // When the record has no port, tePort keeps its current text, which starts as 69 from
            // the designer.
            if (_groupConnection.NetworkPort.HasValue)
            {
                this.tePort.Text = _groupConnection.NetworkPort.Value.ToString();
            }

            // Types that carry a timeout keep their stored value; any other type starts at 5
            // seconds, inside the spinner's 1 to 1000 range.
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
                    this.nseTimeOut.Value = 5;
                    break;
            }
        }

        /// <summary>
        /// TFTP uses no COM port, so there is no list to refresh.
        /// </summary>
        public void UpdateSerialPorts(int? portToSelect)
        {
        }

        public bool ValidateData()
        {
            if (_groupConnection == null)
                return false;

            // Blank or whitespace-only text gets its own message before the format check runs.
            if (StringHelper.IsNullOrWhiteSpace(this.teIp.Text))
            {
                this.teIp.Focus();
                // The editor's error text is cleared, so the message box alone reports the
                // problem.
                this.teIp.ErrorText = null;
                XtraMessageBox.Show(this, "Необходимо указать IP-адрес устройства!", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Runs the editor's validation; a false result means the address text was rejected.
            if (!this.teIp.DoValidate())
            {
                this.teIp.Focus();
                this.teIp.ErrorText = null;
                XtraMessageBox.Show(this, "Задан неверный IP-адрес устройства!", VspFormManager.AppCaptionName,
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

            // Fields of other transports are cleared, so a record switched from a serial
            // connection keeps no COM port or speed.
            _groupConnection.ComPort = null;
            _groupConnection.ComSpeed = null;
            _groupConnection.Properties = 0;
            _groupConnection.AdapterId = null;
            _groupConnection.AdapterPassword = null;
            _groupConnection.PhoneNumber = null;
            _groupConnection.PhoneIMEI = null;
            _groupConnection.SipAccountId = null;
            _groupConnection.RxDelay = DbGroupConnection.Default_RxDelay;
            _groupConnection.Type = (int) ConnectionTypeEnum.TFTP;
            _groupConnection.NetworkAddress = this.teIp.Text;
            int port;
            // Text that does not parse, such as an empty field, falls back to 69; the text "1069"
            // is saved as 1069.
            if (!int.TryParse(this.tePort.Text, out port))
            {
                port = 69;
            }
            _groupConnection.NetworkPort = port;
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
