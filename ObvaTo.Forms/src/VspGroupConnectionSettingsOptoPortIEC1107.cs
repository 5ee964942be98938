/*
 * Edits an optical-port connection. OnLoadData fills the serial port list and picks a timeout, and
 * Update always saves the type as OptoPort with a fixed speed of 9600. The port list is rebuilt
 * again only when OnUpdateDataPart is forced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms {
    /// <summary>
    /// Settings panel for optical-port polling: a serial port and a timeout, saved as an OptoPort
    /// connection.
    /// </summary>
    class VspGroupConnectionSettingsOptoPortIEC1107 : VspGroupConnectionSettings {

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit comPort;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit timeOut;

        public VspGroupConnectionSettingsOptoPortIEC1107() {
            InitializeComponent();
        }

        protected override void OnLoadData() {
            UpdateSerialPorts(comPort);
            // A stored timeout is reused only for the listed types; any other saved type falls
            // back to 3 seconds.
            switch (Props.Type) {
                // For example, a saved GPRS connection with TimeOut 20 shows 20, while a saved
                // Modem connection shows 3.
                case ConnectionTypeEnum.SerialPort:
                case ConnectionTypeEnum.TcpIp:
                case ConnectionTypeEnum.GPRS:
                case ConnectionTypeEnum.OptoPort:
                case ConnectionTypeEnum.Reserve:
                    timeOut.Value = Props.TimeOut;
                    break;
                default:
                    timeOut.Value = 3;
                    break;
            }
        }

        /// <summary>
        /// Without the force flag the current port list and selection are left as they are.
        /// </summary>
        protected override void OnUpdateDataPart(bool forceUpdateSerialPorts) {
            if (forceUpdateSerialPorts) {
                UpdateSerialPorts(comPort);
            }
        }

        /// <summary>
        /// The type is fixed whatever was loaded, so saving turns any connection of the group into
        /// OptoPort.
        /// </summary>
        protected override void Update() {
            Props.Type = ConnectionTypeEnum.OptoPort;
            // With no port selected (index -1), the port is cleared instead of reading
            // SelectedItem.
            Props.ComPort = comPort.SelectedIndex == -1 ? null : new Port() { Type = PortType.Com, Name = comPort.SelectedItem.ToString() };
            // The speed has no editor here, so every save writes 9600.
            Props.ComSpeed = 9600;
            // The digits-only mask and the 1 to 1000 range on the spinner keep this cast to whole
            // seconds.
            Props.TimeOut = (int)timeOut.Value;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// No event handlers are wired here, so edits to the port or timeout take effect only when
        /// Update runs.
        /// </summary>
        private void InitializeComponent() {
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            comPort = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            timeOut = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(comPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).BeginInit();
            SuspendLayout();
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(12, 18);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(55, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "COM-порт:";
            // 
            // comPort
            // 
            comPort.Location = new System.Drawing.Point(73, 15);
            comPort.Name = "comPort";
            comPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comPort.Properties.DropDownRows = 13;
            comPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comPort.Size = new System.Drawing.Size(124, 20);
            comPort.TabIndex = 1;
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(12, 44);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(50, 13);
            labelControl3.TabIndex = 2;
            labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(153, 44);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(21, 13);
            labelControl4.TabIndex = 4;
            labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Location = new System.Drawing.Point(73, 41);
            timeOut.Name = "timeOut";
            timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            timeOut.Properties.Mask.EditMask = "\\d+";
            timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Size = new System.Drawing.Size(72, 20);
            timeOut.TabIndex = 3;
            // 
            // VspGroupConnectionSettingsOptoPortIEC1107
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(timeOut);
            Controls.Add(comPort);
            Controls.Add(labelControl4);
            Controls.Add(labelControl3);
            Controls.Add(labelControl1);
            Name = "VspGroupConnectionSettingsOptoPortIEC1107";
            Size = new System.Drawing.Size(421, 76);
            ((System.ComponentModel.ISupportInitialize)(comPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
