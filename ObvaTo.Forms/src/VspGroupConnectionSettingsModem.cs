/*
 * Edits the modem connection of a group. OnLoadData fills the port and speed editors and copies
 * Props into the phone, timeout and adapter checkbox. Update writes them back and turns whatever
 * object the port editor holds into a Port record. The adapter checkbox decides the connection
 * type in both OnGetSelectedConnectionType and Update, and its change event tells the base class
 * to react. A change of port refreshes the speed list, and OnUpdateDataPart reloads the port list
 * only when asked to.
 */
using DevExpress.XtraEditors;
using System;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms {
    /// <summary>
    /// Settings panel for dial-up modem polling; saves port, speed, phone, timeout and connection
    /// type into the group's connection properties.
    /// </summary>
    class VspGroupConnectionSettingsModem : VspGroupConnectionSettings {

        /// <summary>
        /// Designer container, which Dispose releases together with the panel.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit comSpeed;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        private DevExpress.XtraEditors.CheckEdit checkASEV;
        private VspPopupContainerEdit comPort;

        public VspGroupConnectionSettingsModem() {
            InitializeComponent();
        }

        protected override void OnLoadData() {
            // The port editor is set up before the port list and the speeds are loaded, and the
            // stored speed is handed to the speed loader.
            CreateModemPortsControl(comPort);
            UpdateSerialPorts(comPort);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);
            // Setting Checked to a new value raises checkASEV_CheckedChanged, so loading a
            // Modem_ASEV connection also calls UpdateSelectedConnectionType.
            checkASEV.Checked = Props.Type == ConnectionTypeEnum.Modem_ASEV;

            // Set before Text so the loaded phone number is held to the 30-character limit.
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
            // A stored timeout is reused only when the saved type is one the helper accepts;
            // otherwise the previous type's timeout would not fit modem polling, so 30 seconds is
            // used.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type)) {
                timeOut.Value = Props.TimeOut;
            }
            else {
                timeOut.Value = 30;
            }
        }

        /// <summary>
        /// Must agree with the type Update writes, since both read only the adapter checkbox.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType() {
            return checkASEV.Checked ? ConnectionTypeEnum.Modem_ASEV : ConnectionTypeEnum.Modem;
        }

        /// <summary>
        /// Writes the editors back to Props; the adapter checkbox alone decides between ASEV and
        /// Modem.
        /// </summary>
        protected override void Update() {
            Props.Type = checkASEV.Checked ? ConnectionTypeEnum.Modem_ASEV : ConnectionTypeEnum.Modem;
            // RxDelay has no editor here, so each save resets it to the default.
            Props.RxDelay = DbGroupConnection.Default_RxDelay;
            // The speed is saved as null when no speed item is selected.
            Props.ComSpeed = (int?)comSpeed.SelectedItem;
            Props.Phone = phone.Text;
            // The designer limits the spinner to digits between 1 and 1000, so the cast yields
            // whole seconds in that range.
            Props.TimeOut = (int)timeOut.Value;
            // The port editor can hold a serial port, a modem, a modem pool or a string; each maps
            // to its own PortType, checked in this order, and any other value clears the port.
            var serialPortInfo = comPort.EditValue as SerialPortInfo;

            if (serialPortInfo != null) {
                Props.ComPort = new Port() { Type = PortType.Com, Name = serialPortInfo.ToString() };
                return;
            }
            var dbModem = comPort.EditValue as DbModem;
            if (dbModem != null) {
                Props.ComPort = new Port() { Type = PortType.Modem, Id = dbModem.Id, Name = dbModem.Name };
                return;
            }
            var dbModemPool = comPort.EditValue as DbModemPool;
            if (dbModemPool != null) {
                Props.ComPort = new Port() { Type = PortType.Pool, Id = dbModemPool.Id, Name = dbModemPool.Name };
                return;
            }
            // A string value records only the custom port type, with its description as the name.
            if (comPort.EditValue is string) {
                Props.ComPort = new Port() { Type = PortType.AnyModem, Name = VspCommonHelper.GetDescription(PortType.AnyModem) };
                return;
            }
            // Reached when the editor is empty or holds some other type, and the saved connection
            // then has no port.
            Props.ComPort = null;
        }

        private void modemPortEdit_EditValueChanged(object sender, EventArgs e) {
            // Changing the port refreshes the speed list while trying to keep the current speed
            // selected.
            UpdateSerialPortSpeeds(comPort, comSpeed, comSpeed.SelectedItem as int?);
        }

        private void checkASEV_CheckedChanged(object sender, EventArgs e) {
            // Lets the base class react to the switch between Modem_ASEV and Modem.
            UpdateSelectedConnectionType();
        }

        /// <summary>
        /// Only a forced refresh rebuilds the port list; otherwise the current list and selection
        /// stay as they are.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts) {
            if (forceUpdateSerialPorts) {
                UpdateSerialPorts(comPort);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout that wires the port editor's EditValueChanged and the checkbox's
        /// CheckedChanged, so changing those values anywhere after this call runs their handlers.
        /// </summary>
        private void InitializeComponent() {
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            timeOut = new DevExpress.XtraEditors.SpinEdit();
            phone = new DevExpress.XtraEditors.TextEdit();
            labelPhone = new DevExpress.XtraEditors.LabelControl();
            checkASEV = new DevExpress.XtraEditors.CheckEdit();
            comPort = new VspPopupContainerEdit();
            ((System.ComponentModel.ISupportInitialize)(comSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkASEV.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(comPort.Properties)).BeginInit();
            SuspendLayout();
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(12, 18);
            labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            labelControl1.LookAndFeel.UseWindowsXPTheme = true;
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(67, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Порт опроса:";
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(219, 18);
            labelControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            labelControl2.LookAndFeel.UseWindowsXPTheme = true;
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(52, 13);
            labelControl2.TabIndex = 2;
            labelControl2.Text = "Скорость:";
            // 
            // comSpeed
            // 
            comSpeed.Location = new System.Drawing.Point(286, 15);
            comSpeed.Name = "comSpeed";
            comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comSpeed.Properties.DropDownRows = 13;
            comSpeed.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            comSpeed.Properties.LookAndFeel.UseWindowsXPTheme = true;
            comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comSpeed.Size = new System.Drawing.Size(111, 20);
            comSpeed.TabIndex = 3;
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(12, 70);
            labelControl3.LookAndFeel.UseDefaultLookAndFeel = false;
            labelControl3.LookAndFeel.UseWindowsXPTheme = true;
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(50, 13);
            labelControl3.TabIndex = 7;
            labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(165, 70);
            labelControl4.LookAndFeel.UseDefaultLookAndFeel = false;
            labelControl4.LookAndFeel.UseWindowsXPTheme = true;
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(21, 13);
            labelControl4.TabIndex = 9;
            labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Location = new System.Drawing.Point(85, 67);
            timeOut.Name = "timeOut";
            timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            timeOut.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            timeOut.Properties.LookAndFeel.UseWindowsXPTheme = true;
            timeOut.Properties.Mask.EditMask = "\\d+";
            timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Size = new System.Drawing.Size(72, 20);
            timeOut.TabIndex = 8;
            // 
            // phone
            // 
            phone.CausesValidation = false;
            phone.Location = new System.Drawing.Point(85, 41);
            phone.Name = "phone";
            phone.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            phone.Properties.LookAndFeel.UseWindowsXPTheme = true;
            phone.Size = new System.Drawing.Size(160, 20);
            phone.TabIndex = 5;
            // 
            // labelPhone
            // 
            labelPhone.Location = new System.Drawing.Point(12, 44);
            labelPhone.LookAndFeel.UseDefaultLookAndFeel = false;
            labelPhone.LookAndFeel.UseWindowsXPTheme = true;
            labelPhone.Name = "labelPhone";
            labelPhone.Size = new System.Drawing.Size(48, 13);
            labelPhone.TabIndex = 4;
            labelPhone.Text = "Телефон:";
            // 
            // checkASEV
            // 
            checkASEV.Location = new System.Drawing.Point(260, 41);
            checkASEV.Name = "checkASEV";
            checkASEV.Properties.AutoWidth = true;
            checkASEV.Properties.Caption = "через адаптер АСЕВ-040";
            checkASEV.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            checkASEV.Properties.LookAndFeel.UseWindowsXPTheme = true;
            checkASEV.Size = new System.Drawing.Size(146, 17);
            checkASEV.TabIndex = 6;
            checkASEV.CheckedChanged += new System.EventHandler(checkASEV_CheckedChanged);
            // 
            // comPort
            // 
            comPort.Location = new System.Drawing.Point(85, 15);
            comPort.Name = "comPort";
            comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            comPort.Properties.LookAndFeel.UseWindowsXPTheme = true;
            comPort.Size = new System.Drawing.Size(128, 20);
            comPort.TabIndex = 1;
            comPort.EditValueChanged += new System.EventHandler(modemPortEdit_EditValueChanged);
            // 
            // VspGroupConnectionSettingsModem
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(comPort);
            Controls.Add(checkASEV);
            Controls.Add(phone);
            Controls.Add(timeOut);
            Controls.Add(comSpeed);
            Controls.Add(labelPhone);
            Controls.Add(labelControl2);
            Controls.Add(labelControl4);
            Controls.Add(labelControl3);
            Controls.Add(labelControl1);
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspGroupConnectionSettingsModem";
            Size = new System.Drawing.Size(421, 102);
            ((System.ComponentModel.ISupportInitialize)(comSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkASEV.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(comPort.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
