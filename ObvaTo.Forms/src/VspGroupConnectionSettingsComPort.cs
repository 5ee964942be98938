/*
 * Edits the serial connection settings of a group connection. The connection is either a direct
 * serial port, optionally through an RS-485 converter, or an Ethernet converter reached by
 * address, port and protocol, with a timeout shared by both. OnLoadData copies the shared Props
 * object into the controls, and Update copies the controls back into it, so Props holds what the
 * user set only after OnLoadData has filled the controls. All three checkboxes share one handler.
 * It switches which fields are enabled and then asks the base class to refresh the selected type,
 * which OnGetSelectedConnectionType derives from the same checkboxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Mask;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{    
    internal class VspGroupConnectionSettingsComPort : VspGroupConnectionSettings
    {
        /// <summary>
        /// Holds the designer components, which Dispose releases when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private LabelControl labelControl1;
        private ComboBoxEdit comPort;
        /// <summary>
        /// checkRS and checkRSNet are radio-style boxes in group 0, so checking one clears the
        /// other.
        /// </summary>
        private CheckEdit checkRS;
        private CheckEdit checkRSNet;
        private LabelControl labelControl2;
        /// <summary>
        /// A plain checkbox outside that radio group; it only refines the direct-port choice into
        /// RS-485 or RS-232.
        /// </summary>
        private CheckEdit checkRS485;
        private LabelControl labelControl3;
        private LabelControl labelControl4;
        private SpinEdit timeOut;
        private TextEdit networkAddress;
        private LabelControl labelControl5;
        private LabelControl labelControl6;
        private TextEdit networkPort;
        private ImageComboBoxEdit networkProtocol;
        private LabelControl labelControl7;
        private ImageComboBoxEdit comSpeed;

        public VspGroupConnectionSettingsComPort()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to all three checkboxes. The port, speed and RS-485 boxes follow checkRS. For
        /// example, with the archive-reader option off, checking checkRSNet clears checkRS, which
        /// disables those three boxes and enables the address, port and protocol boxes.
        /// </summary>
        private void checkRS_CheckedChanged(object sender, EventArgs e)
        {
            this.comPort.Enabled = this.checkRS.Checked;
            this.comSpeed.Enabled = this.checkRS.Checked;
            this.checkRS485.Enabled = this.checkRS.Checked;
            // The Ethernet option stays enabled unless the archive-reader option is on and the
            // network type is not an archive-reader type.
            this.checkRSNet.Enabled = !GroupConnectionControl.GroupConnectionTypeService.Options.MustBeInArchiveReader || ConnectionTypeHelper.IsArchiveReaderType(ConnectionTypeEnum.ComPort_RSEthernet);
            // The network fields need checkRSNet to be both enabled and checked, so a disabled
            // Ethernet box keeps them locked even while it stays checked.
            this.networkAddress.Enabled = this.checkRSNet.Enabled && checkRSNet.Checked;
            this.networkPort.Enabled = this.checkRSNet.Enabled && checkRSNet.Checked;
            this.networkProtocol.Enabled = this.checkRSNet.Enabled && checkRSNet.Checked;

            this.UpdateSelectedConnectionType();
        }

        /// <summary>
        /// The Ethernet option takes precedence; the RS-485 box counts only when it is off.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {           
            if (!this.checkRSNet.Checked)
            {
                if (!this.checkRS485.Checked)
                    return ConnectionTypeEnum.ComPort_RS232;
                else
                    return ConnectionTypeEnum.ComPort_RS485;
            }
            else
                return ConnectionTypeEnum.ComPort_RSEthernet;
        }

        protected override void OnLoadData()
        {            
            // Both lists are refilled before any checkbox is set, so every load starts from the
            // current ports and a speed list with nothing selected.
            this.UpdateSerialPorts(this.comPort);
            base.UpdateSerialPortSpeeds2(this.comSpeed, GroupConnectionControl.GroupConnectionTypeService.Options.HasAutoSpeed, null);

            // An Ethernet setup checks checkRSNet, which clears checkRS through the radio group;
            // any other saved type, including non-serial ones, falls into the direct-port branch.
            if (Props.Type == ConnectionTypeEnum.ComPort_RSEthernet)
            {
                this.checkRSNet.Checked = true;
                this.networkAddress.Text = Props.NetworkAddress;
                // A null saved port becomes an empty string here, and Update turns that back into
                // null.
                this.networkPort.Text = Props.NetworkPort.ToString();
            }
            else
            {
                this.checkRS.Checked = true;
                // The RS-485 box is set only in this branch, so an Ethernet setup leaves the box
                // in whatever state it already had.
                this.checkRS485.Checked = Props.Type == ConnectionTypeEnum.ComPort_RS485;
                if (Props.ComSpeed != null)
                {
                    // Filled a second time, now passing the saved speed so it can be selected; a
                    // network setup keeps the list from the first fill.
                    base.UpdateSerialPortSpeeds2(this.comSpeed, GroupConnectionControl.GroupConnectionTypeService.Options.HasAutoSpeed, Props.ComSpeed);
                }
            }

            // A saved timeout is kept only for these connection types; any other saved type starts
            // at 3 seconds, which lies within the spinner's range of 1 to 1000.
            if (Props.Type == ConnectionTypeEnum.ComPort_RS232 || Props.Type == ConnectionTypeEnum.ComPort_RS485 || Props.Type == ConnectionTypeEnum.ComPort_RSEthernet || Props.Type == ConnectionTypeEnum.Modem || Props.Type == ConnectionTypeEnum.Udp)
                this.timeOut.Value = Props.TimeOut;
            else
                this.timeOut.Value = 3;

            // The protocol items are added on the first load only, so the saved protocol is
            // selected only on that first load; a later load keeps the current choice.
            if (this.networkProtocol.Properties.Items.Count == 0)
            {
                this.networkProtocol.Properties.Items.Add(new ImageComboBoxItem("TCP", NetworkProtocolEnum.Tcp, -1));
                this.networkProtocol.Properties.Items.Add(new ImageComboBoxItem("UDP", NetworkProtocolEnum.Udp, -1));

                // The saved integer is cast to NetworkProtocolEnum because the items hold enum
                // values, and GetItem finds an item by its value.
                if (Props.NetworkProtocol != null)
                    this.networkProtocol.SelectedItem = networkProtocol.Properties.Items.GetItem((NetworkProtocolEnum)Props.NetworkProtocol.Value);
                else
                    this.networkProtocol.SelectedIndex = 0;
            }

            // With the archive-reader option on, loading fails when the type derived from the
            // checkboxes is not an archive-reader type.
            if (GroupConnectionControl.GroupConnectionTypeService.Options.MustBeInArchiveReader && !ConnectionTypeHelper.IsArchiveReaderType(this.GetSelectedConnectionType()))
                throw new InvalidOperationException();

            // Called directly because setting Checked raises the event only when the value
            // changes, and the enabled states must also match the initial state.
            this.checkRS_CheckedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the serial port list is refreshed, and only when forced; no other control is
        /// touched here.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            if (forceUpdateSerialPorts)
                this.UpdateSerialPorts(this.comPort);
        }

        /// <summary>
        /// Only the fields of the selected mode are written back; the other mode's saved fields
        /// keep their old values.
        /// </summary>
        protected override void Update()
        {
            // Any state with checkRS unchecked is saved as the Ethernet type, including the case
            // where neither radio box is checked.
            if (checkRS.Checked)
            {
                Props.Type = (checkRS485.Checked ? ConnectionTypeEnum.ComPort_RS485 : ConnectionTypeEnum.ComPort_RS232);
                // When no port is selected, the saved port becomes null.
                Props.ComPort = (this.comPort.SelectedIndex != -1 ? new Port { Type = PortType.Com, Name = this.comPort.SelectedItem.ToString() } : null);
                Props.ComSpeed = (comSpeed.SelectedItem != null ? (int?)((ImageComboBoxItem)comSpeed.SelectedItem).Value : null);
            }
            else
            {               
                Props.Type = ConnectionTypeEnum.ComPort_RSEthernet;
                Props.NetworkAddress = this.networkAddress.Text;
                // An empty or blank port box saves null. The mask limits typed text to 1 through
                // 65535, so the parse does not overflow.
                Props.NetworkPort = (!StringHelper.IsNullOrWhiteSpace(this.networkPort.Text) ? (int?)int.Parse(this.networkPort.Text) : null);
                // The protocol enum is stored as its integer value, which OnLoadData later casts
                // back to find the matching item.
                Props.NetworkProtocol = (this.networkProtocol.SelectedItem != null ? (int?)(int)((ImageComboBoxItem)networkProtocol.SelectedItem).Value : null);
            }

            // The spinner's range keeps the saved timeout between 1 and 1000 seconds.
            Props.TimeOut = (int)this.timeOut.Value;
        }

        /// <summary>
        /// Releases the designer container before the base control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. Each editor's Properties is set between BeginInit and
        /// EndInit, and layout stays suspended until every control has been added. The timeout
        /// box's mask accepts digits only.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsComPort));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comPort = new DevExpress.XtraEditors.ComboBoxEdit();
            this.checkRS = new DevExpress.XtraEditors.CheckEdit();
            this.checkRSNet = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkRS485 = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.networkAddress = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.networkPort = new DevExpress.XtraEditors.TextEdit();
            this.networkProtocol = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.comSpeed = new DevExpress.XtraEditors.ImageComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRSNet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRS485.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkProtocol.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(36, 36);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(29, 13);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Порт:";
            // 
            // comPort
            // 
            this.comPort.Location = new System.Drawing.Point(92, 33);
            this.comPort.Name = "comPort";
            this.comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comPort.Properties.DropDownRows = 13;
            this.comPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comPort.Size = new System.Drawing.Size(124, 20);
            this.comPort.TabIndex = 2;
            // 
            // checkRS
            // 
            this.checkRS.Location = new System.Drawing.Point(10, 10);
            this.checkRS.Name = "checkRS";
            this.checkRS.Properties.Caption = "Прямое подключение";
            this.checkRS.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkRS.Properties.RadioGroupIndex = 0;
            this.checkRS.Size = new System.Drawing.Size(166, 17);
            this.checkRS.TabIndex = 0;
            this.checkRS.TabStop = false;
            this.checkRS.CheckedChanged += new System.EventHandler(this.checkRS_CheckedChanged);
            // 
            // checkRSNet
            // 
            this.checkRSNet.Location = new System.Drawing.Point(10, 90);
            this.checkRSNet.Name = "checkRSNet";
            this.checkRSNet.Properties.Caption = "Подключение через Ethernet преобразователь";
            this.checkRSNet.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkRSNet.Properties.RadioGroupIndex = 0;
            this.checkRSNet.Size = new System.Drawing.Size(282, 17);
            this.checkRSNet.TabIndex = 10;
            this.checkRSNet.TabStop = false;
            this.checkRSNet.CheckedChanged += new System.EventHandler(this.checkRS_CheckedChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(231, 36);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(52, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Скорость:";
            // 
            // checkRS485
            // 
            this.checkRS485.Location = new System.Drawing.Point(216, 59);
            this.checkRS485.Name = "checkRS485";
            this.checkRS485.Properties.Caption = "через преобразователь RS-485";
            this.checkRS485.Size = new System.Drawing.Size(193, 17);
            this.checkRS485.TabIndex = 9;
            this.checkRS485.CheckedChanged += new System.EventHandler(this.checkRS_CheckedChanged);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 177);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 17;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(148, 177);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 19;
            this.labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(68, 174);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.Mask.EditMask = "\\d+";
            this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.timeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.timeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Size = new System.Drawing.Size(72, 20);
            this.timeOut.TabIndex = 18;
            // 
            // networkAddress
            // 
            this.networkAddress.CausesValidation = false;
            this.networkAddress.EditValue = "";
            this.networkAddress.Location = new System.Drawing.Point(92, 113);
            this.networkAddress.Name = "networkAddress";
            this.networkAddress.Properties.Mask.EditMask = resources.GetString("networkAddress.Properties.Mask.EditMask");
            this.networkAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.networkAddress.Properties.Mask.ShowPlaceHolders = false;
            this.networkAddress.Size = new System.Drawing.Size(147, 20);
            this.networkAddress.TabIndex = 12;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(33, 116);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(35, 13);
            this.labelControl5.TabIndex = 11;
            this.labelControl5.Text = "Адрес:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(254, 116);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(29, 13);
            this.labelControl6.TabIndex = 13;
            this.labelControl6.Text = "Порт:";
            // 
            // networkPort
            // 
            this.networkPort.CausesValidation = false;
            this.networkPort.Location = new System.Drawing.Point(298, 113);
            this.networkPort.Name = "networkPort";
            this.networkPort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){" +
    "0,3})";
            this.networkPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.networkPort.Size = new System.Drawing.Size(111, 20);
            this.networkPort.TabIndex = 14;
            // 
            // networkProtocol
            // 
            this.networkProtocol.Location = new System.Drawing.Point(92, 139);
            this.networkProtocol.Name = "networkProtocol";
            this.networkProtocol.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.networkProtocol.Size = new System.Drawing.Size(100, 20);
            this.networkProtocol.TabIndex = 16;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(33, 143);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(53, 13);
            this.labelControl7.TabIndex = 15;
            this.labelControl7.Text = "Протокол:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(298, 33);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Size = new System.Drawing.Size(111, 20);
            this.comSpeed.TabIndex = 4;
            // 
            // VspGroupConnectionSettingsComPort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;   
            this.Controls.Add(this.networkProtocol);
            this.Controls.Add(this.networkPort);
            this.Controls.Add(this.networkAddress);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.checkRS485);
            this.Controls.Add(this.checkRSNet);
            this.Controls.Add(this.checkRS);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.comPort);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.comSpeed);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGroupConnectionSettingsComPort";
            this.Size = new System.Drawing.Size(421, 200);
            ((System.ComponentModel.ISupportInitialize)(this.comPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRSNet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRS485.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.networkProtocol.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
