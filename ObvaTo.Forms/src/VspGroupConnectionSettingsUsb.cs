/*
 * Shows a USB connection settings panel with a device combo box and a timeout spinner, which it
 * fills from and writes back to the shared Props object. OnLoadData and a forced OnUpdateDataPart
 * rebuild the device list through UpdateUsbDevices, which reselects the device already stored in
 * Props. Update then stores Usb as the type, the chosen device and the timeout back into Props.
 */
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Контрол с ручками для Vsp.
    /// </summary>
    internal class VspGroupConnectionSettingsUsb : VspGroupConnectionSettings
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public VspGroupConnectionSettingsUsb()
        {
            InitializeComponent();
        }

        #region VspGroupConnectionSettings

        /// <summary>
        /// Возвращает выбранный тип подключения.
        /// </summary>
        /// <returns>Выбранный тип подключения.</returns>
        protected override ConnectionTypeEnum OnGetSelectedConnectionType()
        {
            // The panel reports Usb whatever its controls hold.
            return ConnectionTypeEnum.Usb;
        }

        /// <summary>
        /// Загружает данные.
        /// </summary>
        protected override void OnLoadData()
        {
            UpdateUsbDevices();

            // A timeout saved under another connection type is not reused; the spinner then starts
            // at 3 seconds, inside its 1 to 1000 range.
            if (Props.Type == ConnectionTypeEnum.Usb)
                timeOut.Value = Props.TimeOut;
            else
                timeOut.Value = 3;
        }

        /// <summary>
        /// Обновляет данные.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts)
        {
            // When false, the current list and selection stay as they are.
            if (forceUpdateSerialPorts)
            {
                UpdateUsbDevices();
            }
        }

        /// <summary>
        /// Обновляет.
        /// </summary>
        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.Usb;
            // The combo value is matched by Equals against the entries of Props.VspUsbDevices, so
            // the stored list entry is kept; no selection or no match gives null.
            Props.VspUsbDevice = vspUsbDevice.EditValue is VspUsbDeviceInfo compositeInfo
                ? Props.VspUsbDevices.FirstOrDefault(it => compositeInfo.Equals(it.VspUsbDevice))
                : null;
            // The spinner value is a decimal, but the digits-only mask and the 1 to 1000 range
            // keep it a whole number that fits in int.
            Props.TimeOut = (int)timeOut.Value;
        }

        #endregion

        protected void UpdateUsbDevices()
        {
            // Read before the items are cleared so the context can mark the same device as
            // selected again.
            var selectedValue = Props.VspUsbDevice?.VspUsbDevice;
            var ctx = VspUsbDeviceContext.GetContext(GroupConnectionControl.ExistDevices, selectedValue, GroupConnectionControl.SerialPortViewOptions);
            vspUsbDevice.Properties.Items.Clear();
            foreach (var device in ctx.VspUsbDevices)
            {
                vspUsbDevice.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(device.Text, device.VspUsbDevice));
            }
            // When the context has no selected entry, the combo is left empty.
            vspUsbDevice.EditValue = ctx.Selected?.VspUsbDevice;
        }

        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        /// <param name="disposing">Флаг - надо освобождать занятые ресурсы или ошибка.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed before the base control, and only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.vspUsbDevice = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspUsbDevice.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 44);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(165, 44);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(85, 41);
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
            this.timeOut.TabIndex = 3;
            // 
            // vspUsbDevice
            // 
            this.vspUsbDevice.Location = new System.Drawing.Point(85, 15);
            this.vspUsbDevice.Name = "vspUsbDevice";
            this.vspUsbDevice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.vspUsbDevice.Size = new System.Drawing.Size(322, 20);
            this.vspUsbDevice.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 18);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(63, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Устройство:";
            // 
            // VspGroupConnectionSettingsUsb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.vspUsbDevice);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.labelControl3);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGroupConnectionSettingsUsb";
            this.Size = new System.Drawing.Size(421, 78);
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspUsbDevice.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Holds designer-created components that Dispose releases.
        /// </summary>
        private IContainer components;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.ImageComboBoxEdit vspUsbDevice;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        #endregion
    }
}
