/*
 * Edits one group connection's settings through a WinForms panel of DevExpress editors. OnLoadData
 * copies the adapter identifier, phone, timeout and forced-disconnect flag from Props into the
 * editors, and Update writes the edited values back into the same Props object.
 * InitializeComponent must run first, in the constructor, since both methods use the editors it
 * creates.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms {
  internal class VspGroupConnectionSettingsEsco_GPRS : VspGroupConnectionSettings {
    private IContainer components = null;
    private DevExpress.XtraEditors.LabelControl labelControl6;
    private DevExpress.XtraEditors.TextEdit adapter;
    private DevExpress.XtraEditors.SpinEdit timeOut;
    private DevExpress.XtraEditors.LabelControl labelControl4;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private DevExpress.XtraEditors.CheckEdit checkDisconnect;
    private DevExpress.XtraEditors.TextEdit phone;
    private DevExpress.XtraEditors.LabelControl labelPhone;

    public VspGroupConnectionSettingsEsco_GPRS() {
      this.InitializeComponent();
    }

    protected override void OnLoadData() {
      // With the digits-only mask, this caps the identifier at 11 digits; shorter input still
      // passes.
      this.adapter.Properties.MaxLength = 11;
      this.adapter.Text = this.Props.Adapter;
      // Only the DisconnectForced bit is tested; other flags set on Props do not affect the check
      // box.
      this.checkDisconnect.Checked = this.Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DisconnectForced);
      // The stored timeout is used only if the stored type has one; otherwise the panel shows 30
      // seconds.
      if (ConnectionTypeHelper.IsModemOrGprsConnectionTimeOut(this.Props.Type))
        this.timeOut.Value = (Decimal) this.Props.TimeOut;
      else
        this.timeOut.Value = new Decimal(30);
      this.phone.Properties.MaxLength = 30;
      this.phone.Text = this.Props.Phone;
    }

    protected override void Update() {
      // Saving always sets EscoGprs, whatever type was loaded.
      this.Props.Type = ConnectionTypeEnum.Esco_GPRS;
      this.Props.Adapter = this.adapter.Text;
      // The spin editor keeps the value between 1 and 1000 and its mask allows digits only, so the
      // cast stores a whole number in that range.
      this.Props.TimeOut = (int) this.timeOut.Value;
      // A blank or whitespace-only phone is stored as null.
      this.Props.Phone = !StringHelper.IsNullOrWhiteSpace(this.phone.Text) ? this.phone.Text : (string) null;
      // Replaces all flags, clearing any besides DisconnectForced.
      this.Props.Properties = this.checkDisconnect.Checked ? DbGroupConnectionPropertyEnum.DisconnectForced : DbGroupConnectionPropertyEnum.None;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// BeginInit on each editor's properties and SuspendLayout hold off updates until all settings
    /// are applied; the matching EndInit calls and ResumeLayout follow at the end.
    /// </summary>
    private void InitializeComponent() {
      this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
      this.adapter = new DevExpress.XtraEditors.TextEdit();
      this.timeOut = new DevExpress.XtraEditors.SpinEdit();
      this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
      this.checkDisconnect = new DevExpress.XtraEditors.CheckEdit();
      this.phone = new DevExpress.XtraEditors.TextEdit();
      this.labelPhone = new DevExpress.XtraEditors.LabelControl();
      this.adapter.Properties.BeginInit();
      this.timeOut.Properties.BeginInit();
      this.checkDisconnect.Properties.BeginInit();
      this.phone.Properties.BeginInit();
      this.SuspendLayout();
      this.labelControl6.Location = new System.Drawing.Point(12, 18);
      this.labelControl6.Name = "labelControl6";
      this.labelControl6.Size = new System.Drawing.Size(190, 13);
      this.labelControl6.TabIndex = 0;
      this.labelControl6.Text = "Идентификатор адаптера (11 цифр):";
      this.adapter.CausesValidation = false;
      this.adapter.Location = new System.Drawing.Point(220, 15);
      this.adapter.Name = "adapter";
      this.adapter.Properties.Mask.EditMask = "\\d+";
      this.adapter.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.adapter.Size = new System.Drawing.Size(130, 20);
      this.adapter.TabIndex = 1;
      this.timeOut.EditValue = (object) new Decimal(new int[4] { 1, 0, 0, 0 });
      this.timeOut.Location = new System.Drawing.Point(71, 90);
      this.timeOut.Name = "timeOut";
      this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
      this.timeOut.Properties.Mask.EditMask = "\\d+";
      this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.timeOut.Properties.MaxValue = new Decimal(new int[4] { 1000, 0, 0, 0 });
      this.timeOut.Properties.MinValue = new Decimal(new int[4] { 1, 0, 0, 0 });
      this.timeOut.Size = new System.Drawing.Size(72, 20);
      this.timeOut.TabIndex = 3;
      this.labelControl4.Location = new System.Drawing.Point(149, 93);
      this.labelControl4.Name = "labelControl4";
      this.labelControl4.Size = new System.Drawing.Size(21, 13);
      this.labelControl4.TabIndex = 4;
      this.labelControl4.Text = "сек.";
      this.labelControl3.Location = new System.Drawing.Point(12, 93);
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new System.Drawing.Size(50, 13);
      this.labelControl3.TabIndex = 2;
      this.labelControl3.Text = "Тайм-аут:";
      this.checkDisconnect.Location = new System.Drawing.Point(12, 119);
      this.checkDisconnect.Name = "checkDisconnect";
      this.checkDisconnect.Properties.AutoWidth = true;
      this.checkDisconnect.Properties.Caption = "Принудительно разрывать соединение при отсутствии задач";
      this.checkDisconnect.Size = new System.Drawing.Size(339, 20);
      this.checkDisconnect.TabIndex = 5;
      this.phone.CausesValidation = false;
      this.phone.Location = new System.Drawing.Point(71, 56);
      this.phone.Name = "phone";
      this.phone.Properties.MaskSettings.Set("MaskManagerType", (object) typeof (DevExpress.Data.Mask.RegExpMaskManager));
      this.phone.Properties.MaskSettings.Set("allowBlankInput", (object) true);
      this.phone.Properties.MaskSettings.Set("mask", (object) "([+]|\\d)\\d*([;]|\\d*)");
      this.phone.Size = new System.Drawing.Size(160, 20);
      this.phone.TabIndex = 25;
      this.labelPhone.Location = new System.Drawing.Point(12, 57);
      this.labelPhone.Name = "labelPhone";
      this.labelPhone.Size = new System.Drawing.Size(48, 13);
      this.labelPhone.TabIndex = 26;
      this.labelPhone.Text = "Телефон:";
      this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add((System.Windows.Forms.Control) this.phone);
      this.Controls.Add((System.Windows.Forms.Control) this.labelPhone);
      this.Controls.Add((System.Windows.Forms.Control) this.checkDisconnect);
      this.Controls.Add((System.Windows.Forms.Control) this.timeOut);
      this.Controls.Add((System.Windows.Forms.Control) this.labelControl4);
      this.Controls.Add((System.Windows.Forms.Control) this.labelControl3);
      this.Controls.Add((System.Windows.Forms.Control) this.adapter);
      this.Controls.Add((System.Windows.Forms.Control) this.labelControl6);
      this.Name = "VspGroupConnectionSettingsEsco_GPRS";
      this.Size = new System.Drawing.Size(380, 155);
      this.adapter.Properties.EndInit();
      this.timeOut.Properties.EndInit();
      this.checkDisconnect.Properties.EndInit();
      this.phone.Properties.EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
