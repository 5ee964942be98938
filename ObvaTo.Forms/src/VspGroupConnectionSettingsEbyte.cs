/*
 * Fills the adapter, phone, timeout and disconnect controls from Props when loaded, and Update
 * writes them back, always setting the connection type to Ebyte GPRS without call.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsEbyte : VspGroupConnectionSettings
    {
        public VspGroupConnectionSettingsEbyte()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            adapter.Properties.MaxLength = 30;
            adapter.Text = Props.Adapter;

            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectOnNoTask);

            // The stored timeout is kept only if the current type uses a modem or GPRS timeout;
            // otherwise it falls back to 30 seconds.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
            {
                timeOut.Value = Props.TimeOut;
            }
            else
            {
                timeOut.Value = 30;
            }

            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }

        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.Ebyte_GPRS_WithoutCall;
            Props.Adapter = adapter.Text;
            Props.TimeOut = (int)timeOut.Value;
            // A blank or whitespace-only phone is stored as null, not as empty text.
            Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;

            // Assignment replaces the whole flag set, so any other flag previously in
            // Props.Properties is cleared.
            Props.Properties = checkDisconnect.Checked
                ? DbGroupConnectionPropertyEnum.DisconnectOnNoTask
                : DbGroupConnectionPropertyEnum.None;
        }
    }
}
