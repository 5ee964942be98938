/*
 * Edits the connection settings for one group using an Eldis1203 GPRS link: the modem IMEI, phone,
 * timeout and forced-disconnect flag. OnLoadData copies the shared Props object into the editors,
 * and Update writes the editors back into the same Props. The constructor must call
 * InitializeComponent first, because it creates the editors that both methods use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObvaTo.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    internal class VspGroupConnectionSettingsEldis1203_GPRS : VspGroupConnectionSettings
    {
        private IContainer components = null;
        private CheckEdit checkDisconnect;
        private SpinEdit timeOut;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private TextEdit adapter;
        private LabelControl labelControl6;
        private TextEdit phone;
        private LabelControl labelPhone;

        public VspGroupConnectionSettingsEldis1203_GPRS()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // 15 matches the IMEI length; the digit mask still accepts shorter input.
            adapter.Properties.MaxLength = 15;
            adapter.Text = Props.Adapter;
            // Only the ForcedDisconnect bit is shown, and other stored flags don't affect the
            // checkbox.
            checkDisconnect.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.ForcedDisconnect);
            // Keep a stored timeout only if the current type uses one; otherwise start from 30
            // seconds, within the 1–1000 range.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type)) timeOut.Value = Props.TimeOut;
            else timeOut.Value = 30;
            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
        }
        protected override void Update()
        {
            // The type is overwritten on every save, whatever type was loaded.
            Props.Type = ConnectionTypeEnum.Eldis1203_GPRS;
            Props.Adapter = adapter.Text;
            // The spinner is limited to 1–1000, so the decimal always fits the int cast.
            Props.TimeOut = (int)timeOut.Value;
            // Blank or whitespace-only input is saved as null, not an empty string.
            Props.Phone = !phone.Text.IsNullOrWhiteSpace() ? phone.Text : null;
            // This replaces the whole flag set, so any flag other than ForcedDisconnect is cleared
            // on save.
            Props.Properties =
                (checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.ForcedDisconnect : DbGroupConnectionPropertyEnum.None);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The regex masks allow only digits for the IMEI and timeout. The phone must start with +
        /// or a digit, then digits, with an optional trailing semicolon. The timeout starts at 1
        /// here, and OnLoadData replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(18, 107);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(339, 20);
            this.checkDisconnect.TabIndex = 11;
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(77, 81);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.timeOut.Properties.MaskSettings.Set("allowBlankInput", true);
            this.timeOut.Properties.MaskSettings.Set("mask", "\\d+");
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
            this.timeOut.Size = new System.Drawing.Size(62, 20);
            this.timeOut.TabIndex = 9;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(145, 84);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 10;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(18, 84);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 8;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(196, 10);
            this.adapter.Name = "adapter";
            this.adapter.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.adapter.Properties.MaskSettings.Set("allowBlankInput", true);
            this.adapter.Properties.MaskSettings.Set("mask", "\\d+");
            this.adapter.Size = new System.Drawing.Size(111, 20);
            this.adapter.TabIndex = 7;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(18, 13);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(148, 13);
            this.labelControl6.TabIndex = 6;
            this.labelControl6.Text = "IMEI GPRS-модема (15 цифр):";
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(77, 46);
            this.phone.Name = "phone";
            this.phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone.Properties.MaskSettings.Set("allowBlankInput", true);
            this.phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 23;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(18, 47);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(48, 13);
            this.labelPhone.TabIndex = 24;
            this.labelPhone.Text = "Телефон:";
            // 
            // VspGroupConnectionSettingsEldis1203_GPRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.phone);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.adapter);
            this.Controls.Add(this.labelControl6);
            this.Name = "VspGroupConnectionSettingsEldis1203_GPRS";
            this.Size = new System.Drawing.Size(365, 142);
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
