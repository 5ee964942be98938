/*
 * Settings panel for a TeleofisWRX group connection. LoadData binds a DbGroupConnection and fills
 * in the adapter id and timeout. ValidateData checks the adapter id and, unless the view is
 * read-only, checks that no other connection already uses it. SaveData validates first and then
 * writes the values back, clearing fields that belong to other connection kinds. LoadData must run
 * before validation or saving, and GroupConnectionControl must be set before ValidateData reads
 * its ReadOnlyView.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;

namespace ObvaTo.Forms
{
    public partial class VspGroupConnectionSettingsTeleofisWRX : XtraUserControl, IVspGroupConnectionSettingsControl
    {
        #region Properties

        /// <summary>
        /// Record bound by LoadData and written by SaveData. While it is still null, ValidateData
        /// returns false.
        /// </summary>
        private DbGroupConnection _groupConnection;

        public VspGroupConnectionControl GroupConnectionControl { get; set; }

        #endregion


        #region Ctor

        public VspGroupConnectionSettingsTeleofisWRX()
        {
            InitializeComponent();
        }

        #endregion


        #region Public methods

        public void LoadData(DbGroupConnection groupConnection, ConnectionGroupTypeEnum connectionType)
        {
            _groupConnection = groupConnection;

            var conn = (ConnectionTypeEnum) groupConnection.Type;

            // Caps input at the exact length of 15 that ValidateData requires.
            txtAdapterId.Properties.MaxLength = 15; // устанавливаем маску длины однако

            txtAdapterId.Text = groupConnection.AdapterId;

            // The stored timeout is kept only for the listed types. A record of any other type
            // starts at 30 seconds, and SaveData then stores that value.
            switch (conn)
            {
                case ConnectionTypeEnum.Gprs:
                case ConnectionTypeEnum.Telemetr:
                case ConnectionTypeEnum.Telemetr1:
                case ConnectionTypeEnum.Telemetr1_2:
                case ConnectionTypeEnum.Telemetr1_3:
                case ConnectionTypeEnum.Telemeh:
                case ConnectionTypeEnum.Slipstream:
                case ConnectionTypeEnum.SlipstreamTethered:
                case ConnectionTypeEnum.McBus:
                case ConnectionTypeEnum.TeleofisWRX:

                    txtTimeout.Value = groupConnection.TimeOut;
                    break;

                default:
                    txtTimeout.Value = 30;

                    break;
            }
        }

        /// <summary>
        /// Has no effect, because this panel has no serial port selector.
        /// </summary>
        public void UpdateSerialPorts(int? portToSelect)
        {
        }

        /// <summary>
        /// Checks run in order, and the first failure focuses the field, shows a warning and
        /// returns false. Length is checked first, so an id of 15 spaces passes that check and is
        /// then caught by the blank check.
        /// </summary>
        public bool ValidateData()
        {
            if (_groupConnection == null)
                return false;

            // проверяем маску
            if (txtAdapterId.Text.Length != 15)
            {
                txtAdapterId.Focus();
                txtAdapterId.ErrorText = null;
                XtraMessageBox.Show(this, Resources.Msg_BadTeleofis, VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // проверяем маску
            if (StringHelper.IsNullOrWhiteSpace(txtAdapterId.Text))
            {
                txtAdapterId.Focus();
                txtAdapterId.ErrorText = null;
                XtraMessageBox.Show(this, Resources.Msg_NoTeleofis, VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // проверяем маску
            if (!txtAdapterId.DoValidate())
            {
                txtAdapterId.Focus();
                txtAdapterId.ErrorText = null;
                XtraMessageBox.Show(this, Resources.Msg_InvalidTeleofis, VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // проверяем, существует ли адаптер с таким же номером, как у нас
            if (!GroupConnectionControl.ReadOnlyView)
            {
                // Searches the TeleofisWRX adapter group for the entered id, passing this record's
                // Id. This check is skipped in a read-only view.
                if (ConnectionTypeHelper.ExistsAdapterConnection(_groupConnection.Session,
                        ConnectionAdapterGroupEnum.TeleofisWRX, txtAdapterId.Text, null, _groupConnection.Id))
                {
                    XtraMessageBox.Show(this, Resources.Msg_ExistsTeleofis, VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            return true;
        }

        public bool SaveData()
        {
            if (!ValidateData())
                return false;

            // Clears settings used by other connection kinds, so the record keeps only the adapter
            // id and timeout. RxDelay is reset to its default.
            _groupConnection.ComPort = null;
            _groupConnection.ComSpeed = null;
            _groupConnection.Properties = 0;
            _groupConnection.NetworkAddress = null;
            _groupConnection.NetworkPort = null;
            _groupConnection.AdapterPassword = null;
            _groupConnection.PhoneNumber = null;
            _groupConnection.PhoneIMEI = null;
            _groupConnection.SipAccountId = null;
            _groupConnection.RxDelay = DbGroupConnection.Default_RxDelay;

            // The type is forced to TeleofisWRX, whatever type the record had when it was loaded.
            _groupConnection.Type = (int) ConnectionTypeEnum.TeleofisWRX;
            _groupConnection.AdapterId = txtAdapterId.Text;
            // The spin edit's decimal value, limited to 1 through 1000, is cast to whole seconds.
            _groupConnection.TimeOut = (int) txtTimeout.Value;

            return true;
        }

        #endregion
    }
}
