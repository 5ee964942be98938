/*
 * Edits a group's GPRS connection settings. OnLoadData fills the IMEI, phone, timeout and
 * disconnect controls from Props, and Update writes them back.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsEldis210x_GPRS : VspGroupConnectionSettings
    {
        public VspGroupConnectionSettingsEldis210x_GPRS()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // An IMEI is fifteen digits, and the designer mask allows only digits.
            adapter.Properties.MaxLength = 15;
            adapter.Text = Props.Adapter;

            checkDisconnect.Checked = Props.Properties.HasFlag(Data.DbGroupConnectionPropertyEnum.AutoDisconnect);

            // Only connection types the helper accepts keep their stored timeout. Any other type
            // starts at 30 seconds.
            if (Data.ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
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
            Props.Type = Data.ConnectionTypeEnum.Eldis210x_GPRS;
            Props.Adapter = adapter.Text;
            Props.TimeOut = (int)timeOut.Value;
            // Blank or whitespace-only input is stored as null.
            Props.Phone = StringHelper.IsNullOrWhiteSpace(phone.Text) ? null : phone.Text;

            // This overwrites every flag, so flags other than AutoDisconnect are dropped.
            Props.Properties = checkDisconnect.Checked ? Data.DbGroupConnectionPropertyEnum.AutoDisconnect : Data.DbGroupConnectionPropertyEnum.None;
        }
    }
}
