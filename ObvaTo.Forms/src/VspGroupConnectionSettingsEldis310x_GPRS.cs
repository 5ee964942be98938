/*
 * A settings panel for a GPRS connection that edits the shared Props record. OnLoadData copies the
 * adapter identifier, two phone numbers, the timeout and the Disconnect flag from Props into
 * editors, and Update writes the editor values back. InitializeComponent builds those editors and
 * their regular-expression input masks.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    internal class VspGroupConnectionSettingsEldis310x_GPRS : VspGroupConnectionSettings
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.TextEdit phone;
        private DevExpress.XtraEditors.LabelControl labelPhone;
        private DevExpress.XtraEditors.CheckEdit checkDisconnect;
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit adapter;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit phone2;
        private DevExpress.XtraEditors.LabelControl labelPhone2;

        public VspGroupConnectionSettingsEldis310x_GPRS()
        {
            // The editors created here must exist before OnLoadData or Update read or write them.
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Caps input at the identifier's 15 digits; the digit mask does not require all 15.
            adapter.Properties.MaxLength = 15;
            adapter.Text = Props.Adapter;

            // Only the Disconnect bit is tested, so other flags in Props.Properties do not tick
            // the box.
            checkDisconnect.Checked = (Props.Properties & DbGroupConnectionPropertyEnum.Disconnect) == DbGroupConnectionPropertyEnum.Disconnect;
            // A stored timeout is used only for connection types that carry one; otherwise the
            // field starts at 30 seconds.
            if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(Props.Type))
            {
                timeOut.Value = Props.TimeOut;
            }
            else
            {
                timeOut.Value = 30;
            }

            phone.Properties.MaxLength = 30;
            phone.Text = Props.Phone;
            
            phone2.Properties.MaxLength = 30;
            phone2.Text = Props.Phone2;
        }

        /// <summary>
        /// Mirrors OnLoadData field by field, reading the editors back into Props.
        /// </summary>
        protected override void Update()
        {
            // Saving always sets the type to GPRS, whatever type was loaded.
            Props.Type = ConnectionTypeEnum.Eldis310x_GPRS;
            Props.Adapter = adapter.Text;

            // The spin editor keeps the value between 1 and 1000, and the cast to int truncates
            // any fraction toward zero.
            Props.TimeOut = (int)timeOut.Value;
            // Blank or whitespace-only numbers are saved as null, not as empty text.
            Props.Phone = !StringHelper.IsNullOrWhiteSpace(phone.Text) ? phone.Text : null;
            Props.Phone2 = !StringHelper.IsNullOrWhiteSpace(phone2.Text) ? phone2.Text : null;
            // Replaces the whole flag set, so any flag other than Disconnect that was loaded is
            // cleared on save.
            Props.Properties = checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.Disconnect : DbGroupConnectionPropertyEnum.None;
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
        /// Both phone masks accept a leading plus sign or digit, then digits, with an optional
        /// trailing semicolon, for example +79001234567; while the adapter and timeout masks accept
        /// digits only.
        /// </summary>
        private void InitializeComponent()
        {
            this.phone = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone = new DevExpress.XtraEditors.LabelControl();
            this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.phone2 = new DevExpress.XtraEditors.TextEdit();
            this.labelPhone2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // phone
            // 
            this.phone.CausesValidation = false;
            this.phone.Location = new System.Drawing.Point(71, 51);
            this.phone.Name = "phone";
            this.phone.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone.Properties.MaskSettings.Set("allowBlankInput", true);
            this.phone.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone.Size = new System.Drawing.Size(160, 20);
            this.phone.TabIndex = 31;
            // 
            // labelPhone
            // 
            this.labelPhone.Location = new System.Drawing.Point(12, 54);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new System.Drawing.Size(57, 13);
            this.labelPhone.TabIndex = 32;
            this.labelPhone.Text = "Телефон 1:";
            // 
            // checkDisconnect
            // 
            this.checkDisconnect.Location = new System.Drawing.Point(12, 136);
            this.checkDisconnect.Name = "checkDisconnect";
            this.checkDisconnect.Properties.AutoWidth = true;
            this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
            this.checkDisconnect.Size = new System.Drawing.Size(339, 20);
            this.checkDisconnect.TabIndex = 30;
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.timeOut.Location = new System.Drawing.Point(71, 110);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.timeOut.Properties.MaskSettings.Set("allowBlankInput", true);
            this.timeOut.Properties.MaskSettings.Set("mask", "\\d+");
            this.timeOut.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            this.timeOut.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.timeOut.Size = new System.Drawing.Size(72, 20);
            this.timeOut.TabIndex = 28;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(149, 113);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 29;
            this.labelControl4.Text = "сек.";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(12, 113);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 27;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(221, 15);
            this.adapter.Name = "adapter";
            this.adapter.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.adapter.Properties.MaskSettings.Set("allowBlankInput", true);
            this.adapter.Properties.MaskSettings.Set("mask", "\\d+");
            this.adapter.Size = new System.Drawing.Size(130, 20);
            this.adapter.TabIndex = 26;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(12, 18);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(148, 13);
            this.labelControl6.TabIndex = 25;
            this.labelControl6.Text = "IMEI GPRS-модема (15 цифр):";
            // 
            // phone2
            // 
            this.phone2.CausesValidation = false;
            this.phone2.Location = new System.Drawing.Point(71, 80);
            this.phone2.Name = "phone2";
            this.phone2.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.phone2.Properties.MaskSettings.Set("allowBlankInput", true);
            this.phone2.Properties.MaskSettings.Set("mask", "([+]|\\d)\\d*([;]|\\d*)");
            this.phone2.Size = new System.Drawing.Size(160, 20);
            this.phone2.TabIndex = 34;
            // 
            // labelPhone2
            // 
            this.labelPhone2.Location = new System.Drawing.Point(12, 83);
            this.labelPhone2.Name = "labelPhone2";
            this.labelPhone2.Size = new System.Drawing.Size(57, 13);
            this.labelPhone2.TabIndex = 33;
            this.labelPhone2.Text = "Телефон 2:";
            // 
            // VspGroupConnectionSettingsEldis310x_GPRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.phone2);
            this.Controls.Add(this.labelPhone2);
            this.Controls.Add(this.phone);
            this.Controls.Add(this.labelPhone);
            this.Controls.Add(this.checkDisconnect);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.adapter);
            this.Controls.Add(this.labelControl6);
            this.Name = "VspGroupConnectionSettingsEldis310x_GPRS";
            this.Size = new System.Drawing.Size(380, 172);
            ((System.ComponentModel.ISupportInitialize)(this.phone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDisconnect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phone2.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
