/*
 * Edits a PulsarGPRS group connection: OnLoadData copies the shared Props into the modem
 * identifier, phone, timeout and disconnect editors, and Update writes them back with the type set
 * to PulsarGPRS.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsPulsarGPRS: VspGroupConnectionSettings
    {
        public VspGroupConnectionSettingsPulsarGPRS()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            adapter.Properties.MaxLength = 30;
            adapter.Text = Props.Adapter;
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectWhenNoJobAvailable);
            // A stored timeout is shown only if the current type uses one; otherwise the editor
            // starts at 30.
            timeOut.Value = ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type) ? Props.TimeOut : 30;
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }

        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.PulsarGPRS;
            Props.Adapter = adapter.Text;
            Props.TimeOut = (int)timeOut.Value;
            // A blank or whitespace phone is saved as null.
            Props.Phone = phone.Text.IsNullOrWhiteSpace() ? null : phone.Text;
            // This replaces the whole flag set, so no other flags are kept.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectWhenNoJobAvailable : DbGroupConnectionPropertyEnum.None;
        }
    }
}
