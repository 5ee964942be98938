/*
 * Edits the connection settings held in the inherited Props object: an adapter number of up to 15
 * digits, two phone numbers, a choice between a modem call and a connection without a call, the
 * polling port and its speed, a timeout and a forced-disconnect flag. OnLoadData copies Props into
 * the editors, and Update copies the editors back, so Props is the state both methods share. The
 * two check editors form one radio group wired to a single handler. That handler enables the port
 * and speed editors and then calls UpdateSelectedConnectionType. The port and speed lists come
 * from base-class helpers, and changing the port rebuilds the speed list.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using DevExpress.XtraEditors.Mask;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Настройки подключения к контроллеру
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "Может путать местными None")]
    internal class VspGroupConnectionSettingsBitCordSprutNet : VspGroupConnectionSettings
    {
        /// <summary>
        /// InitializeComponent does not assign this, so the null check in Dispose finds it null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// A RegEx mask limits typing to digits, and OnLoadData caps the length at 15 characters.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit adapter;
        /// <summary>
        /// The value is limited to 1..1000, and the label next to it gives the unit as seconds.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        private DevExpress.XtraEditors.TextEdit phone2;
        private DevExpress.XtraEditors.LabelControl labelPhone2;
        /// <summary>
        /// Its EditValue can be a SerialPortInfo, a DbModem, a DbModemPool or a string, and Update
        /// maps each one to a Port of a different PortType.
        /// </summary>
        private VspPopupContainerEdit modemPortEdit;
        private DevExpress.XtraEditors.CheckEdit checkWithoutCall;
        private DevExpress.XtraEditors.CheckEdit checkModem;
        private DevExpress.XtraEditors.LabelControl labComPort;
        private DevExpress.XtraEditors.LabelControl labComSpeed;
        /// <summary>
        /// Its items are read back as nullable ints, and text editing is disabled, so only listed
        /// speeds can be picked.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comSpeed;

        public VspGroupConnectionSettingsBitCordSprutNet()
        {
            InitializeComponent();
            // The handler ignores its arguments. Calling it here enables the port and speed
            // controls to match the initial modem check before any data is loaded.
            checkModem_CheckedChanged(null, null);
        }

        
        protected override void OnLoadData()
        {
            // The port popup is set up and filled before the speed list is built, and the stored
            // speed is passed so it can be preselected.
            CreateModemPortsControl(modemPortEdit);
            UpdateSerialPorts(modemPortEdit);
            UpdateSerialPortSpeeds(comSpeed, Props.ComSpeed);

            // ADAPTER
            adapter.Properties.MaxLength = 15;
            adapter.Text = Props.Adapter;

            // PROPERTIES
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.ForceDisconnect);

            // TYPE
            ConnectionTypeEnum type = Props.Type;
            // Every type except the one without a call is shown as a modem call, including None. Both checks share
            // radio group 0, so checking one clears the other.
            switch (type)
            {
                case ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall:
                    // The shared radio group means this also unchecks the modem option and fires
                    // checkModem_CheckedChanged.
                    checkWithoutCall.Checked = true;
                    break;
                default:
                    checkModem.Checked = true;
                    break;
            }

            // TIMEOUT
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type)) timeOut.Value = Props.TimeOut;
            else timeOut.Value = 30;

            // PHONES
            phone.Properties.MaxLength = 30;
            // The phone mask lets a number start with + or a digit, continue with digits, and end
            // with either one ; or more digits.
            phone.Text = Props.Phone;

            phone2.Properties.MaxLength = 30;
            phone2.Text = Props.Phone2;
        }

        /// <summary>
        /// This returns None when neither option is checked. GetConnectionType falls back to the type without a call in
        /// that case, so the reported type and the saved type can differ.
        /// </summary>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            // This is checked first, so the modem call wins if both options were ever set.
            if (checkModem.Checked) return ConnectionTypeEnum.BitCordSprutNet_Modem;
            if (checkWithoutCall.Checked) return ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall;
            return ConnectionTypeEnum.None;
        }
        
        private ConnectionTypeEnum GetConnectionType()
        {
            // Only the modem type or the one without a call can come out of here. The port block in Update therefore always
            // runs.
            if(checkModem.Checked) return ConnectionTypeEnum.BitCordSprutNet_Modem;
            // This is reached whenever the modem option is off, whether or not the no-call option
            // is checked.
            return ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall;
        }

        /// <summary>
        /// Port and speed are written for both types, so with the no-call option the values left in
        /// the disabled editors are still saved.
        /// </summary>
        protected override void Update()
        {
            ConnectionTypeEnum type = GetConnectionType();

            // COM PORT
            if (type == ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall || type == ConnectionTypeEnum.BitCordSprutNet_Modem)
            {
                if (modemPortEdit.EditValue is SerialPortInfo port)
                {
                    // A serial port is saved by its text form only, with no Id.
                    Props.ComPort = new Port
                    {
                        Type = PortType.Com,
                        Name = port.ToString(),
                    };
                }
                else if (modemPortEdit.EditValue is DbModem modem)
                {
                    // Modems and pools are saved by both Id and Name, so they can be found again
                    // by Id.
                    Props.ComPort = new Port
                    {
                        Type = PortType.Modem,
                        Id = modem.Id,
                        Name = modem.Name,
                    };
                }
                else if (modemPortEdit.EditValue is DbModemPool pool)
                {
                    Props.ComPort = new Port
                    {
                        Type = PortType.Pool,
                        Id = pool.Id,
                        Name = pool.Name,
                    };
                }
                else if (modemPortEdit.EditValue is string)
                {
                    // Any string value stands for the any-modem choice, and the saved name is the
                    // description of PortType.AnyModem, not the string itself.
                    Props.ComPort = new Port
                    {
                        Type = PortType.AnyModem,
                        Name = VspCommonHelper.GetDescription(PortType.AnyModem),
                    };
                }
                else Props.ComPort = null;

                // An empty speed selection is saved as null.
                Props.ComSpeed = (int?) comSpeed.SelectedItem;
            }

            // COMMON
            Props.Type = type;
            // The adapter text is saved as typed, and empty text is kept, unlike the phone fields.
            Props.Adapter = adapter.Text;
            // The spin editor limits the value to 1..1000, so the cast always fits.
            Props.TimeOut = (int) timeOut.Value;
            // Blank or whitespace phone numbers are stored as null rather than as empty text.
            Props.Phone = !string.IsNullOrWhiteSpace(phone.Text) ? phone.Text : null;
            Props.Phone2 = !string.IsNullOrWhiteSpace(phone2.Text) ? phone2.Text : null;
            // This replaces the whole flag set. Any stored flag other than ForceDisconnect is
            // cleared on save.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.ForceDisconnect : DbGroupConnectionPropertyEnum.None;
        }

        /// <summary>
        /// Both check editors are wired here, and the handler reads only checkModem, so a change to
        /// either one gives the same enabled state.
        /// </summary>
        private void checkModem_CheckedChanged(object sender, EventArgs e)
        {
            // The port and speed only matter for a call through the modem, so they are disabled
            // for the no-call option.
            labComPort.Enabled = modemPortEdit.Enabled = labComSpeed.Enabled = comSpeed.Enabled = checkModem.Checked;
            // This runs after the enabled states are set, and it also runs from the constructor
            // before any data is loaded.
            UpdateSelectedConnectionType();
        }

        private void modemPortEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The current speed is passed back so it stays selected when the new port still offers
            // it.
            UpdateSerialPortSpeeds(modemPortEdit, comSpeed, comSpeed.SelectedItem as int?);
        }

        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // The port list is rebuilt only when the caller forces it, so an open selection is not
            // reset on other refreshes.
            if (forceUpdateSerialPorts) UpdateSerialPorts(modemPortEdit);
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true, which is the explicit Dispose
            // path rather than finalization.
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// checkModem starts checked and timeOut starts at 1. Both check editors use the
        /// UserDefined style with RadioGroupIndex 0, so they act as radio buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            this.phone2 = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
            this.modemPortEdit = new VspPopupContainerEdit();
            this.checkWithoutCall = new DevExpress.XtraEditors.CheckEdit();
            this.checkModem = new DevExpress.XtraEditors.CheckEdit();
            this.labComPort = new DevExpress.XtraEditors.LabelControl();
            this.labComSpeed = new DevExpress.XtraEditors.LabelControl();
            this.comSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.modemPortEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(220, 15);
            this.adapter.Name = "adapter";
            this.adapter.Properties.Mask.EditMask = "\\d+";
            this.adapter.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.adapter.Size = new System.Drawing.Size(130, 20);
            this.adapter.TabIndex = 1;
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(71, 180);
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
            this.timeOut.TabIndex = 13;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(149, 183);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 14;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 183);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 209);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(339, 20);
            this.checkDisconnect.TabIndex = 15;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(12, 18);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(148, 13);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "IMEI GPRS-модема (15 цифр):";
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(74, 44);
            this.phone.Name = "phone";
            this.phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 3;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 47);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(57, 13);
            this.labelPhone.TabIndex = 2;
            this.labelPhone.Text = "Телефон 1:";
            // 
            // phone2
            // 
            this.phone2.CausesValidation = false;
            this.phone2.Location = new System.Drawing.Point(74, 70);
            this.phone2.Name = "phone2";
            this.phone2.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone2.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone2.Size = new System.Drawing.Size(160, 20);
            this.phone2.TabIndex = 5;
            // 
            // labelPhone2
            // 
            this.labelPhone2.Location = new System.Drawing.Point(12, 73);
            this.labelPhone2.Name = "labelPhone2";
            this.labelPhone2.Size = new System.Drawing.Size(57, 13);
            this.labelPhone2.TabIndex = 4;
            this.labelPhone2.Text = "Телефон 2:";
            // 
            // modemPortEdit
            // 
            this.modemPortEdit.Location = new System.Drawing.Point(132, 122);
            this.modemPortEdit.Name = "modemPortEdit";
            this.modemPortEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.modemPortEdit.Size = new System.Drawing.Size(140, 20);
            this.modemPortEdit.TabIndex = 8;
            this.modemPortEdit.EditValueChanged += new System.EventHandler(this.modemPortEdit_EditValueChanged);
            // 
            // checkWithoutCall
            // 
            this.checkWithoutCall.Location = new System.Drawing.Point(12, 148);
            this.checkWithoutCall.Name = "checkWithoutCall";
            this.checkWithoutCall.Properties.AutoWidth = true;
            this.checkWithoutCall.Properties.Caption = "Без вызова";
            this.checkWithoutCall.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.checkWithoutCall.Properties.RadioGroupIndex = 0;
            this.checkWithoutCall.Size = new System.Drawing.Size(80, 20);
            this.checkWithoutCall.TabIndex = 11;
            this.checkWithoutCall.TabStop = false;
            this.checkWithoutCall.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
            // 
            // checkModem
            // 
            this.checkModem.EditValue = true;
            this.checkModem.Location = new System.Drawing.Point(12, 96);
            this.checkModem.Name = "checkModem";
            this.checkModem.Properties.AutoWidth = true;
            this.checkModem.Properties.Caption = "Вызов через модем";
            this.checkModem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.checkModem.Properties.RadioGroupIndex = 0;
            this.checkModem.Size = new System.Drawing.Size(120, 20);
            this.checkModem.TabIndex = 6;
            this.checkModem.CheckedChanged += new System.EventHandler(this.checkModem_CheckedChanged);
            // 
            // labComPort
            // 
            this.labComPort.Location = new System.Drawing.Point(35, 125);
            this.labComPort.Name = "labComPort";
            this.labComPort.Size = new System.Drawing.Size(67, 13);
            this.labComPort.TabIndex = 7;
            this.labComPort.Text = "Порт опроса:";
            // 
            // labComSpeed
            // 
            this.labComSpeed.Location = new System.Drawing.Point(286, 125);
            this.labComSpeed.Name = "labComSpeed";
            this.labComSpeed.Size = new System.Drawing.Size(52, 13);
            this.labComSpeed.TabIndex = 9;
            this.labComSpeed.Text = "Скорость:";
            // 
            // comSpeed
            // 
            this.comSpeed.Location = new System.Drawing.Point(344, 122);
            this.comSpeed.Name = "comSpeed";
            this.comSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comSpeed.Properties.DropDownRows = 13;
            this.comSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comSpeed.Size = new System.Drawing.Size(74, 20);
            this.comSpeed.TabIndex = 10;
            // 
            // VspGroupConnectionSettingsBitCordSprutNet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.comSpeed);
            this.Controls.Add(this.modemPortEdit);
            this.Controls.Add(this.checkWithoutCall);
            this.Controls.Add(this.checkModem);
            this.Controls.Add(this.labComPort);
            this.Controls.Add(this.labComSpeed);
            this.Controls.Add(this.phone2);
            this.Controls.Add(this.labelPhone2);
            this.Controls.Add(this.phone);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.adapter);
            this.Name = "VspGroupConnectionSettingsBitCordSprutNet";
            this.Size = new System.Drawing.Size(430, 242);
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.modemPortEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWithoutCall.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkModem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comSpeed.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
