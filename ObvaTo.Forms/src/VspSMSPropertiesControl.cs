/*
 * A DevExpress user control for editing SMS sending settings: the sending target, the serial port
 * speed, the maximum number of parts in a multi-part SMS, and whether notification text is sent.
 * LoadData opens a unit of work, copies a SystemPropertiesSmsSending into the editors, builds the
 * target popup once and fills the port and speed lists. Save validates the editors and writes them
 * into a caller-supplied SmsProperties. SystemNodeId and devices must be set before LoadData, and
 * the hosting form must implement IVspForm. The test button writes the on-screen values into a
 * throwaway SmsProperties and opens a dialog with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using DevExpress.XtraBars;
using ObvaTo.Data.SpDef;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    class VspSMSPropertiesControl : VspUserControl
    {
        /// <summary>
        /// Besides driving the test button, this value filters out modems and pools that belong to
        /// other nodes in UpdateSerialPorts.
        /// </summary>
        public int? SystemNodeId
        {
            get => systemNodeId;
            set
            {
                systemNodeId = value;
                // Before LoadData the button state is set by LoadData itself.
                if (IsDataLoaded)
                    UpdateEnable();
            }
        }

        private int? systemNodeId;

        /// <summary>
        /// The settings given to LoadData, read only to fill the editors; Save writes to the
        /// SmsProperties it is passed, not to this object.
        /// </summary>
        SystemPropertiesSmsSending properties;

        /// <summary>
        /// Passed unchanged to SerialPortHelper.GetSerialPorts to build the port list, so it has to
        /// be filled before LoadData.
        /// </summary>
        public List<DeviceDescription> devices;

        private IContainer components;
        private GroupControl groupControl7;
        private SimpleButton butTest;
        private VspPopupContainerEdit modemPortEdit;
        private LabelControl labelPort;
        private ComboBoxEdit comboComPortSpeed;
        private LabelControl labelSpeed;
        private LabelControl labelPart;
        private SpinEdit spinMaxPart;
        private CheckEdit checkUseSendText;

        public VspSMSPropertiesControl()
        {
            InitializeComponent();
        }

        public void LoadData(SystemPropertiesSmsSending properties)
        {
            // The unit of work must exist before UpdatePort, because UpdateSerialPorts resolves
            // stored modem and pool ids through Session.
            Session = VspClient.Default.CreateUnitOfWork(true);

            spinMaxPart.Value = properties.Sms.MessageSmsPartCount;
            // The checkbox is the inverse of NotificationTextSend: checked means only the presence
            // of notifications is reported. Save inverts it back.
            checkUseSendText.Checked = !properties.Sms.NotificationTextSend;

            // Stored before UpdatePort, since UpdateSerialPorts and UpdateSerialPortSpeeds read
            // the stored target and speed from this field.
            this.properties = properties;


            UpdatePort();
            UpdateEnable();

            // Set last, so from here on a change to SystemNodeId refreshes the button immediately.
            IsDataLoaded = true;
        }

        void UpdatePort()
        {
            // SystemNodeId must be set before LoadData, or Value throws here.
            CreateModemPortsControl(modemPortEdit, SystemNodeId.Value);
            UpdateSerialPorts(modemPortEdit);
            // A null PortSpeed keeps whatever speed the combo already shows.
            UpdateSerialPortSpeeds(comboComPortSpeed, properties.Sms.PortSpeed);
        }

        protected void CreateModemPortsControl(VspPopupContainerEdit modemPortEdit, int SystemNodeId)
        {
            // The popup is built once; later calls only refresh ports and selection.
            if (modemPortEdit.Properties.PopupControl != null)
                return;

            var modemPortsControl = new VspObjectModemPortsControl()
            {
                Name = "modemPortsControl",
                SystemNodeId = SystemNodeId,
            };
            // Requires the control to be hosted in a form that implements IVspForm, otherwise the
            // cast throws.
            modemPortEdit.Properties.PopupControl = ((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(modemPortsControl);
            // The popup is as wide as the editor and 240 pixels tall.
            modemPortEdit.Properties.PopupFormSize = new Size(modemPortEdit.Width, 240);
            modemPortEdit.Properties.CloseOnLostFocus = true;
            modemPortEdit.Properties.CloseOnOuterMouseClick = true;
        }

        protected void UpdateSerialPorts(VspPopupContainerEdit modemPortEdit)
        {
            object v = null;

            // The editor's current value survives only when no settings have been loaded;
            // otherwise the stored choice replaces it.
            v = modemPortEdit.EditValue;

            // Priority of the stored choice: port name, then modem, then pool; with none of them
            // set the choice is "AnyModem".
            if (properties != null)
            {
                if (!properties.Sms.PortName.IsNullOrWhiteSpace())
                {
                    v = new SerialPortInfo(properties.Sms.PortName, true);
                }
                else if (properties.Sms.ModemId.HasValue)
                {
                    // If the key lookup yields null, the check further down turns the value into
                    // "AnyModem".
                    v = Session.GetObjectByKey<DbModem>(properties.Sms.ModemId.Value);
                }
                else if (properties.Sms.ModemPoolId.HasValue)
                {
                    v = Session.GetObjectByKey<DbModemPool>(properties.Sms.ModemPoolId.Value);
                }
                else
                {
                    v = "AnyModem";
                }
            }

            var viewOptions = new SerialPortViewOptions();

            // The stored port name is passed so the helper can mark that port as selected; for a
            // modem, pool or "AnyModem" no name is passed.
            var serialPorts = SerialPortHelper.GetSerialPorts(devices, (v as SerialPortInfo)?.PortName, viewOptions);
            // A saved port name is replaced by the helper's selected entry, so a port absent from
            // the device list ends up as null and then "AnyModem".
            if (v == null || v is SerialPortInfo)
            {
                v = serialPorts.Selected;
            }

            // A stored modem or pool from a different system node is replaced by "AnyModem", as is
            // an unresolved value, so the panel never shows another node's device.
            if
                (
                v == null
                ||
                (
                v is DbModem && ((DbModem)v).SystemNodeId.Id != SystemNodeId.Value
                ||
                v is DbModemPool && ((DbModemPool)v).SystemNodeId.Id != SystemNodeId.Value
                )
                )
            {
                v = "AnyModem";
            }

            // The popup's data control is refreshed with the new port list; the as-cast skips this
            // when the popup holds some other control.
            var popupControl = modemPortEdit.Properties.GetDataControl() as VspObjectModemPortsControl;
            if (popupControl != null)
            {
                popupControl.SerialPortContext = serialPorts;
                popupControl.LoadData();
            }

            // Save reads the target back from EditValue by its type, so the value set here decides
            // which of port name, modem or pool is saved.
            modemPortEdit.EditValue = modemPortEdit.Properties.ToEditValue(v);
        }

        protected void UpdateSerialPortSpeeds(ComboBoxEdit comboComPortSpeed, int? speedToSelect)
        {
            // With no stored speed the current selection is kept across the item rebuild.
            if (speedToSelect == null)
            {
                // The items are boxed ints, so the as-cast returns the selected speed, or null if
                // nothing is selected.
                speedToSelect = comboComPortSpeed.SelectedItem as int?;
            }

            comboComPortSpeed.Properties.Items.Clear();

            foreach (var speed in SerialPortHelper.ComPortSpeeds)
            {
                // Items are added as ints so that the int? casts here and in Save match them, e.g.
                // a stored 9600 selects the 9600 item.
                comboComPortSpeed.Properties.Items.Add((int)speed);
            }

            if (speedToSelect != null)
            {
                comboComPortSpeed.SelectedItem = speedToSelect.Value;
            }
        }

        public bool ValidateData()
        {
            // The spin editor allows up to 65635, so the 250-part limit is enforced only here.
            if (spinMaxPart.Value > 250)
            {
                spinMaxPart.Select();
                XtraMessageBox.Show(this, "Превышено максимальное количество частей в составном СМС.",
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // The combo has no free text editing, so -1 means nothing was chosen.
            if (comboComPortSpeed.SelectedIndex == -1)
            {
                comboComPortSpeed.Focus();
                XtraMessageBox.Show(this, "Не задана скорость.",
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        void UpdateEnable()
        {
            // The test dialog needs a system node, so the button is off without one.
            butTest.Enabled = SystemNodeId != null;
        }

        public bool Save(SmsProperties properties)
        {
            if (!ValidateData())
                return false;

            // Inverted back, so a checked box saves NotificationTextSend = false.
            properties.NotificationTextSend = !checkUseSendText.Checked;
            // The spin editor holds a decimal with float values disabled, so the cast only drops
            // the decimal type.
            properties.MessageSmsPartCount = (int)spinMaxPart.Value;
            // The 9600 fallback applies only if the selection is null, which validation normally
            // prevents.
            properties.PortSpeed = (int?)comboComPortSpeed.SelectedItem ?? (int)ComPortSpeedEnum.s9600;

            // All three targets are cleared first so at most one is saved; "AnyModem" or any other
            // value leaves all three null.
            properties.PortName = null;
            properties.ModemId = null;
            properties.ModemPoolId = null;

            // Only one branch can match, so exactly one of PortName, ModemId and ModemPoolId is
            // set, or none when the editor holds "AnyModem".
            if (modemPortEdit.EditValue is SerialPortInfo portInfo)
            {
                properties.PortName = portInfo.PortName;
            }
            else
            {
                var modem = modemPortEdit.EditValue as DbModem;
                if (modem != null)
                {
                    properties.ModemId = modem.Id;
                }
                else
                {
                    var modemPool = modemPortEdit.EditValue as DbModemPool;
                    if (modemPool != null)
                    {
                        properties.ModemPoolId = modemPool.Id;
                    }
                }
            }

            return true;
        }

        void butTest_Click(object sender, EventArgs e)
        {
            // Checked before Save so that invalid input stops the test with a warning instead of
            // opening the dialog.
            if (!ValidateData())
                return;
            // SystemNodeId is one of the dialog's arguments, so the test stops without it.
            if (SystemNodeId == null)
                return;

            var properties = new SmsProperties();
            // Settings go into a fresh SmsProperties object, so the test uses the unsaved values
            // on screen without changing the stored settings.
            Save(properties);

            // The dialog receives the unsaved settings and the node id, in that order, as its
            // arguments.
            VspFormManager.OpenForm<VspFormSMSTest>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, new object[] { properties, SystemNodeId });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. The part-count editor starts at 5 within a range of 1 to 65635,
        /// and typing in the speed combo is disabled, which ValidateData relies on. The test
        /// button's Click event is wired to butTest_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl7 = new GroupControl();
            this.checkUseSendText = new CheckEdit();
            this.spinMaxPart = new SpinEdit();
            this.labelPart = new LabelControl();
            this.comboComPortSpeed = new ComboBoxEdit();
            this.labelSpeed = new LabelControl();
            this.labelPort = new LabelControl();
            this.modemPortEdit = new VspPopupContainerEdit();
            this.butTest = new SimpleButton();
            ((ISupportInitialize)(this.groupControl7)).BeginInit();
            this.groupControl7.SuspendLayout();
            ((ISupportInitialize)(this.checkUseSendText.Properties)).BeginInit();
            ((ISupportInitialize)(this.spinMaxPart.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboComPortSpeed.Properties)).BeginInit();
            ((ISupportInitialize)(this.modemPortEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl7
            // 
            this.groupControl7.Controls.Add(this.checkUseSendText);
            this.groupControl7.Controls.Add(this.spinMaxPart);
            this.groupControl7.Controls.Add(this.labelPart);
            this.groupControl7.Controls.Add(this.comboComPortSpeed);
            this.groupControl7.Controls.Add(this.labelSpeed);
            this.groupControl7.Controls.Add(this.labelPort);
            this.groupControl7.Controls.Add(this.modemPortEdit);
            this.groupControl7.Controls.Add(this.butTest);
            this.groupControl7.Dock = DockStyle.Fill;
            this.groupControl7.Location = new Point(0, 0);
            this.groupControl7.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl7.LookAndFeel.UseWindowsXPTheme = true;
            this.groupControl7.Name = "groupControl7";
            this.groupControl7.Size = new Size(437, 170);
            this.groupControl7.TabIndex = 0;
            this.groupControl7.Text = "Настройки отправки SMS-сообщений";
            // 
            // checkUseSendText
            // 
            this.checkUseSendText.EditValue = true;
            this.checkUseSendText.Location = new Point(7, 105);
            this.checkUseSendText.Name = "checkUseSendText";
            this.checkUseSendText.Properties.AutoWidth = true;
            this.checkUseSendText.Properties.Caption = "Посылать сообщения только о наличии уведомлений";
            this.checkUseSendText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.checkUseSendText.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.checkUseSendText.RightToLeft = RightToLeft.Yes;
            this.checkUseSendText.Size = new Size(292, 17);
            this.checkUseSendText.TabIndex = 24;
            // 
            // spinMaxPart
            // 
            this.spinMaxPart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.spinMaxPart.EditValue = new decimal(new int[] { 5, 0, 0, 0 });
            this.spinMaxPart.Location = new Point(147, 79);
            this.spinMaxPart.Name = "spinMaxPart";
            this.spinMaxPart.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.spinMaxPart.Properties.IsFloatValue = false;
            this.spinMaxPart.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.spinMaxPart.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.spinMaxPart.Properties.Mask.EditMask = "N00";
            this.spinMaxPart.Properties.MaxValue = new decimal(new int[] { 65635, 0, 0, 0 });
            this.spinMaxPart.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinMaxPart.Size = new Size(60, 20);
            this.spinMaxPart.TabIndex = 23;
            // 
            // labelPart
            // 
            this.labelPart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelPart.Location = new Point(7, 82);
            this.labelPart.Name = "labelPart";
            this.labelPart.Size = new Size(126, 13);
            this.labelPart.TabIndex = 21;
            this.labelPart.Text = "Частей в СМС, не более:";
            // 
            // comboComPortSpeed
            // 
            this.comboComPortSpeed.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboComPortSpeed.Location = new Point(147, 54);
            this.comboComPortSpeed.Name = "comboComPortSpeed";
            this.comboComPortSpeed.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.comboComPortSpeed.Properties.DropDownRows = 13;
            this.comboComPortSpeed.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.comboComPortSpeed.Size = new Size(128, 20);
            this.comboComPortSpeed.TabIndex = 20;
            // 
            // labelSpeed
            // 
            this.labelSpeed.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelSpeed.Location = new Point(7, 57);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new Size(52, 13);
            this.labelSpeed.TabIndex = 19;
            this.labelSpeed.Text = "Скорость:";
            // 
            // labelPort
            // 
            this.labelPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelPort.Location = new Point(7, 31);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new Size(134, 13);
            this.labelPort.TabIndex = 18;
            this.labelPort.Text = "Порт отсылки сообщений:";
            // 
            // modemPortEdit
            // 
            this.modemPortEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.modemPortEdit.Location = new Point(147, 28);
            this.modemPortEdit.Name = "modemPortEdit";
            this.modemPortEdit.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.modemPortEdit.Size = new Size(128, 20);
            this.modemPortEdit.TabIndex = 17;
            // 
            // butTest
            // 
            this.butTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butTest.Location = new Point(231, 139);
            this.butTest.LookAndFeel.UseDefaultLookAndFeel = false;
            this.butTest.LookAndFeel.UseWindowsXPTheme = true;
            this.butTest.Name = "butTest";
            this.butTest.Size = new Size(199, 23);
            this.butTest.TabIndex = 15;
            this.butTest.Text = "Отправить тестовое сообщение";
            this.butTest.Click += new EventHandler(this.butTest_Click);
            // 
            // VspSMSPropertiesControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.groupControl7);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspSMSPropertiesControl";
            this.Size = new Size(437, 170);
            ((ISupportInitialize)(this.groupControl7)).EndInit();
            this.groupControl7.ResumeLayout(false);
            this.groupControl7.PerformLayout();
            ((ISupportInitialize)(this.checkUseSendText.Properties)).EndInit();
            ((ISupportInitialize)(this.spinMaxPart.Properties)).EndInit();
            ((ISupportInitialize)(this.comboComPortSpeed.Properties)).EndInit();
            ((ISupportInitialize)(this.modemPortEdit.Properties)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
