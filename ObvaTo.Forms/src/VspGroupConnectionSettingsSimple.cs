/*
 * Builds the simple connection panels. Each one stacks captioned editors top-down through AddRow
 * in its constructor, then fills those editors from Props in OnLoadData. Update copies the editor
 * values back to Props and also sets Props.Type to the panel's own kind. The name strings given to
 * AddRow must stay equal to the keys the validation reports; otherwise an error can no longer find
 * its editor. There is no shared state between panels: each one reads and writes only the Props of
 * its base.
 */
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    // Settings panels of the simple connection kinds that VspGroupConnectionItem maps (None, ASDV,
    // SPD, Internet_TFTP). Each edits the fields its
    // ObvaTo.Api GroupConnectionType validates and saves; the editors carry the names of the
    // validation keys, so VspGroupConnectionSettings.ValidateData focuses them.

    /// <summary>Base of these panels: label + editor rows.</summary>
    internal class VspGroupConnectionSettingsRows : VspGroupConnectionSettings
    {
        /// <summary>
        /// This is the top of the next row, starting 8 px below the panel's top edge.
        /// </summary>
        private int nextTop = 8;

        /// <summary>
        /// Each row takes 28 px. The label sits at x 8, lowered 3 px to line up with the editor's
        /// text, and the editor sits at x 160 and is 200 px wide. After every row the panel's
        /// height becomes the next row's top plus 8, so three rows leave nextTop at 92 and Height
        /// at 100.
        /// </summary>
        protected T AddRow<T>(string caption, T editor, string name) where T : BaseEdit
        {
            Controls.Add(new LabelControl { Text = caption, Location = new Point(8, nextTop + 3) });
            editor.Name = name;
            editor.Location = new Point(160, nextTop);
            editor.Width = 200;
            Controls.Add(editor);
            nextTop += 28;
            Height = nextTop + 8;
            return editor;
        }
    }

    /// <summary>No connection: nothing to set.</summary>
    internal class VspGroupConnectionSettingsNone : VspGroupConnectionSettingsRows
    {
        protected override void Update()
        {
            // This panel adds no rows, so Update only records the kind and AddRow never changes
            // the height.
            Props.Type = ConnectionTypeEnum.None;
        }
    }

    /// <summary>ASDV archive reader on a COM port: the port and its speed.</summary>
    internal class VspGroupConnectionSettingsASDV : VspGroupConnectionSettingsRows
    {
        private readonly ComboBoxEdit comPort;
        private readonly ImageComboBoxEdit comSpeed;

        public VspGroupConnectionSettingsASDV()
        {
            comPort = AddRow("COM-порт:", new ComboBoxEdit(), "comPort");
            // The port must be picked from the list; names cannot be typed in.
            comPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comSpeed = AddRow("Скорость:", new ImageComboBoxEdit(), "comSpeed");
        }

        protected override void OnLoadData()
        {
            UpdateSerialPorts(comPort);
            // The speed list depends on whether the connection type options allow an automatic
            // speed, and Props.ComSpeed is passed as the current value.
            UpdateSerialPortSpeeds2(comSpeed, GroupConnectionControl.GroupConnectionTypeService.Options.HasAutoSpeed, Props.ComSpeed);
        }

        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is rebuilt only when the caller asks for it, so a selection made in
            // the meantime is otherwise kept.
            if (forceUpdateSerialPorts)
                UpdateSerialPorts(comPort);
        }

        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.AsdvRs;
            // With no selection the port is null; otherwise it is a Com port named by the item's
            // text.
            Props.ComPort = comPort.SelectedIndex != -1 ? new Port { Type = PortType.Com, Name = comPort.SelectedItem.ToString() } : null;
            // The speed is the selected item's Value unboxed to int, so the speed items must carry
            // int values. With no selection it is null.
            Props.ComSpeed = comSpeed.SelectedItem != null ? (int?)((ImageComboBoxItem)comSpeed.SelectedItem).Value : null;
        }
    }

    /// <summary>SPD adapter: its identifier, phone number and time-out.</summary>
    internal class VspGroupConnectionSettingsSPD : VspGroupConnectionSettingsRows
    {
        private readonly TextEdit adapter;
        private readonly TextEdit phone;
        private readonly SpinEdit timeOut;

        public VspGroupConnectionSettingsSPD()
        {
            adapter = AddRow("Идентификатор адаптера:", new TextEdit(), "adapter");
            adapter.Properties.MaxLength = 8;
            phone = AddRow("Телефон:", new TextEdit(), "phone");
            phone.Properties.MaxLength = 30;
            timeOut = AddRow("Тайм-аут, с:", new SpinEdit(), "timeOut");
            timeOut.Properties.IsFloatValue = false;
            timeOut.Properties.MinValue = 1;
            timeOut.Properties.MaxValue = 1000;
        }

        protected override void OnLoadData()
        {
            adapter.Text = Props.Adapter;
            phone.Text = Props.Phone;
            // A time-out of zero or less in Props is shown as 30 s, which lies inside the spin
            // range of 1 to 1000.
            timeOut.Value = Props.TimeOut > 0 ? Props.TimeOut : 30;
        }

        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.SPD;
            Props.Adapter = adapter.Text;
            // A blank phone number is stored as null, while the adapter is stored exactly as
            // typed, even when empty.
            Props.Phone = phone.Text.IsNullOrWhiteSpace() ? null : phone.Text;
            // The spin editor holds a decimal. Integer mode keeps it whole, so the cast loses
            // nothing.
            Props.TimeOut = (int)timeOut.Value;
        }
    }

    /// <summary>Device reached over the Internet by TFTP: address, port and time-out.</summary>
    internal class VspGroupConnectionSettingsInternet_TFTP : VspGroupConnectionSettingsRows
    {
        private readonly TextEdit networkAddress;
        private readonly SpinEdit networkPort;
        private readonly SpinEdit timeOut;

        public VspGroupConnectionSettingsInternet_TFTP()
        {
            networkAddress = AddRow("IP-адрес:", new TextEdit(), "networkAddress");
            networkPort = AddRow("Порт:", new SpinEdit(), "networkPort");
            networkPort.Properties.IsFloatValue = false;
            networkPort.Properties.MinValue = 1;
            networkPort.Properties.MaxValue = 65535;
            timeOut = AddRow("Тайм-аут, с:", new SpinEdit(), "timeOut");
            timeOut.Properties.IsFloatValue = false;
            timeOut.Properties.MinValue = 1;
            timeOut.Properties.MaxValue = 1000;
        }

        protected override void OnLoadData()
        {
            networkAddress.Text = Props.NetworkAddress;
            // A missing port is shown as 69, the standard TFTP port.
            networkPort.Value = Props.NetworkPort ?? 69;
            // A time-out of zero or less is shown as the default of 5 s.
            timeOut.Value = Props.TimeOut > 0 ? Props.TimeOut : 5;
        }

        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.Internet_TFTP;
            // The address is stored as typed; nothing here parses or checks it.
            Props.NetworkAddress = networkAddress.Text;
            Props.NetworkPort = (int)networkPort.Value;
            Props.TimeOut = (int)timeOut.Value;
        }
    }
}
