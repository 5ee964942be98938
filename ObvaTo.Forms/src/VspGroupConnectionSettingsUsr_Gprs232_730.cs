/*
 * A settings panel for a connection of type Usr_Gprs232_730, built on VspGroupConnectionSettings
 * and sharing its Props record. The constructor builds the DevExpress editors. OnLoadData then
 * copies Props into them, and Update copies the editor values back. So OnLoadData must run after
 * construction, and Update keeps whatever the user left in the editors. Parity is kept as a
 * position in a fixed list, so load and save have to fill that list in the same order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Настройка соединения, используя подключение через GPRS-модем
    /// </summary>
    class VspGroupConnectionSettingsUsr_Gprs232_730 : VspGroupConnectionSettings
    {
        public VspGroupConnectionSettingsUsr_Gprs232_730()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the editors from Props. Fields that are null in Props leave their editor
        /// unchanged.
        /// </summary>
        protected override void OnLoadData()
        {
            adapter.Properties.MaxLength = 29;
            adapter.Text = Props.Adapter;
            // The box is ticked only when the Disconnect bit is set, whatever other flags
            // Properties holds.
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.Disconnect);

            internalParity.Properties.Items.Clear();
            // The order of these entries is the stored parity code: index 0 through 3 is what
            // Update writes back and what SelectedIndex is set from here.
            internalParity.Properties.Items.AddRange(new List<string> { "Нет", "Чет", "Нечет", "Всегда 1" });
            if (Props.InternalParity != null)
                internalParity.SelectedIndex = Props.InternalParity.Value;
            // With no stored value the editor keeps its current value, which is 1 from the
            // designer on first load. The designer limits it to the range 1–2.
            if (Props.InternalStopBits != null)
                internalStopBits.Value = Props.InternalStopBits.Value;

            // The speed list is filled first, then filled again with the saved speed when one
            // exists, so a record without a speed still gets the full list.
            UpdateSerialPortSpeeds(internalComSpeed, null);
            if(Props.InternalComSpeed != null)
                UpdateSerialPortSpeeds(internalComSpeed, Props.InternalComSpeed.Value);
            
            // The saved timeout is used only when the stored type is a modem or GPRS type;
            // otherwise the panel starts at 30 seconds.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
                timeOut.Value = Props.TimeOut;
            else
                timeOut.Value = 30;
            
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }

        /// <summary>
        /// Writes every field back. The type is always set to Usr_Gprs232_730, whatever type the
        /// record had before.
        /// </summary>
        protected override void Update()
        {
            Props.Type = ConnectionTypeEnum.Usr_Gprs232_730;
            Props.Adapter = adapter.Text;
            // If no item is selected, SelectedItem is null and the cast gives null. A selected
            // item that is not a boxed int would throw InvalidCastException.
            Props.InternalComSpeed = (int?) internalComSpeed.SelectedItem;
            // SelectedIndex -1 means no parity was picked, so the record keeps null; otherwise the
            // stored value is the position in the list filled in OnLoadData.
            Props.InternalParity = internalParity.SelectedIndex == -1 ? (int?) null : internalParity.SelectedIndex;
            // The SpinEdit values are decimals, and the casts drop any fraction. The designer
            // limits stop bits to 1–2 and the timeout to 1–1000 seconds.
            Props.InternalStopBits = (int) internalStopBits.Value;
            Props.TimeOut = (int) timeOut.Value;
            // An empty or whitespace-only phone is saved as null, not as an empty string.
            Props.Phone = string.IsNullOrWhiteSpace(phone.Text) ? null : phone.Text;
            // Saving replaces all property flags with either Disconnect or None, so any other flag
            // set on the record is dropped.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.Disconnect : DbGroupConnectionPropertyEnum.None;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private TextEdit adapter;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        private ComboBoxEdit internalComSpeed;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private ComboBoxEdit internalParity;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.SpinEdit internalStopBits;
        private TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each editor's Properties is set between BeginInit and EndInit, with layout suspended, so
        /// settings apply together. The phone mask takes a plus or a digit, then digits, optionally
        /// followed by a semicolon.
        /// </summary>
        private void InitializeComponent()
        {
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            adapter = new DevExpress.XtraEditors.TextEdit();
            timeOut = new DevExpress.XtraEditors.SpinEdit();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            internalComSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            internalParity = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl7 = new DevExpress.XtraEditors.LabelControl();
            internalStopBits = new DevExpress.XtraEditors.SpinEdit();
            phone = new DevExpress.XtraEditors.TextEdit();
            labelPhone = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(internalComSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(internalParity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(internalStopBits.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(phone.Properties)).BeginInit();
            SuspendLayout();
            // 
            // labelControl6
            // 
            labelControl6.Location = new System.Drawing.Point(12, 13);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(156, 13);
            labelControl6.TabIndex = 0;
            labelControl6.Text = "Идентификатор GPRS-модема:";
            // 
            // adapter
            // 
            adapter.CausesValidation = false;
            adapter.Location = new System.Drawing.Point(197, 10);
            adapter.Name = "adapter";
            adapter.Size = new System.Drawing.Size(158, 20);
            adapter.TabIndex = 1;
            // 
            // timeOut
            // 
            timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Location = new System.Drawing.Point(74, 128);
            timeOut.Name = "timeOut";
            timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            timeOut.Properties.Mask.EditMask = "\\d+";
            timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            timeOut.Size = new System.Drawing.Size(72, 20);
            timeOut.TabIndex = 9;
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(151, 101);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(21, 13);
            labelControl4.TabIndex = 10;
            labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(14, 131);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(50, 13);
            labelControl3.TabIndex = 8;
            labelControl3.Text = "Тайм-аут:";
            // 
            // checkDisconnect
            // 
            checkDisconnect.Location = new System.Drawing.Point(12, 154);
            checkDisconnect.Name = "checkDisconnect";
            checkDisconnect.Properties.AutoWidth = true;
            checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            checkDisconnect.Size = new System.Drawing.Size(339, 20);
            checkDisconnect.TabIndex = 11;
            // 
            // internalComSpeed
            // 
            internalComSpeed.Location = new System.Drawing.Point(74, 70);
            internalComSpeed.Name = "internalComSpeed";
            internalComSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            internalComSpeed.Properties.DropDownRows = 13;
            internalComSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            internalComSpeed.Size = new System.Drawing.Size(111, 20);
            internalComSpeed.TabIndex = 3;
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(12, 73);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(52, 13);
            labelControl2.TabIndex = 2;
            labelControl2.Text = "Скорость:";
            // 
            // labelControl5
            // 
            labelControl5.Location = new System.Drawing.Point(178, 102);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(112, 13);
            labelControl5.TabIndex = 6;
            labelControl5.Text = "Количество стоп-бит:";
            // 
            // internalParity
            // 
            internalParity.Location = new System.Drawing.Point(74, 99);
            internalParity.Name = "internalParity";
            internalParity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            internalParity.Properties.DropDownRows = 13;
            internalParity.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            internalParity.Size = new System.Drawing.Size(72, 20);
            internalParity.TabIndex = 5;
            // 
            // labelControl7
            // 
            labelControl7.Location = new System.Drawing.Point(12, 102);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new System.Drawing.Size(52, 13);
            labelControl7.TabIndex = 4;
            labelControl7.Text = "Четность:";
            // 
            // internalStopBits
            // 
            internalStopBits.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            internalStopBits.Location = new System.Drawing.Point(295, 99);
            internalStopBits.Name = "internalStopBits";
            internalStopBits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            internalStopBits.Properties.Mask.EditMask = "\\d+";
            internalStopBits.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            internalStopBits.Properties.MaxValue = new decimal(new int[] { 2, 0, 0, 0 });
            internalStopBits.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            internalStopBits.Properties.NullText = "1";
            internalStopBits.Size = new System.Drawing.Size(72, 20);
            internalStopBits.TabIndex = 7;
            // 
            // phone
            // 
            phone.CausesValidation = false;
            phone.Location = new System.Drawing.Point(74, 39);
            phone.Name = "phone";
            phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            phone.Properties.MaskSettings.Set("allowBlankInput", true);
            phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            phone.Size = new System.Drawing.Size(160, 20);
            phone.TabIndex = 12;
            // 
            // labelPhone
            // 
            labelPhone.Location = new System.Drawing.Point(12, 42);
            labelPhone.Name = "labelPhone";
            labelPhone.Size = new System.Drawing.Size(48, 13);
            labelPhone.TabIndex = 13;
            labelPhone.Text = "Телефон:";
            // 
            // VspGroupConnectionSettingsUsr_Gprs232_730
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(phone);
            Controls.Add(labelPhone);
            Controls.Add(internalStopBits);
            Controls.Add(labelControl5);
            Controls.Add(internalParity);
            Controls.Add(labelControl7);
            Controls.Add(internalComSpeed);
            Controls.Add(labelControl2);
            Controls.Add(checkDisconnect);
            Controls.Add(timeOut);
            Controls.Add(labelControl4);
            Controls.Add(labelControl3);
            Controls.Add(adapter);
            Controls.Add(labelControl6);
            Name = "VspGroupConnectionSettingsUsr_Gprs232_730";
            Size = new System.Drawing.Size(426, 185);
            ((System.ComponentModel.ISupportInitialize)(adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(internalComSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(internalParity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(internalStopBits.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(phone.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

    }
}
