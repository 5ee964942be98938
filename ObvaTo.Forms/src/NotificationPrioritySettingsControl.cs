/*
 * A DevExpress user control that edits one notification priority level: two channel checkboxes for
 * email and SMS, and a daily time window. LoadData fills the editors from a PrioritySettings
 * object and then marks the data as loaded. SaveData builds a new object from whatever the editors
 * currently show. Checkbox changes refresh the editors' enabled state only after loading.
 * ValidateData compares this level against another instance of the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using ObvaTo.Data;

namespace ObvaTo.Forms
{
 public class NotificationPrioritySettingsControl : VspUserControl
 {
  private IContainer components = null;
  private GroupControl group;
  private LabelControl labelControl3;
  private LabelControl labelControl4;
  private TimeEdit timeAllowEnd;
  private TimeEdit timeAllowStart;
  private CheckEdit checkAllowSendEmail;
  private CheckEdit checkAllowSendSms;
  private LabelControl labelControl7;

  public bool AllowSendEmail => checkAllowSendEmail.Checked;
  public bool AllowSendSms => checkAllowSendSms.Checked;
  /// <summary>
  /// Start is truncated to the whole minute and end is padded to second 59, so 08:00–17:30 becomes
  /// 08:00:00–17:30:59 and the last chosen minute counts as allowed.
  /// </summary>
  public TimeSpanRange AllowSendRange => new TimeSpanRange(new TimeSpan(timeAllowStart.Time.Hour, timeAllowStart.Time.Minute, 0), new TimeSpan(timeAllowEnd.Time.Hour, timeAllowEnd.Time.Minute, 59));
  public string GroupText { get => group.Text; set => group.Text = value; }

  public NotificationPrioritySettingsControl()
  {
   InitializeComponent();
  }

  public void LoadData(UserPropertiesNotifications.PrioritySettings prioritySettings)
  {
   checkAllowSendEmail.Checked = prioritySettings.AllowSendEmail;
   checkAllowSendSms.Checked = prioritySettings.AllowSendSms;
   // TimeEdit holds a DateTime, so each stored TimeSpan is added to today's date. Only the hour
   // and minute are read back, which means a stored end of 17:30:59 shows as 17:30 and saves as
   // 17:30:59 again.
   timeAllowStart.Time = DateTime.Today + prioritySettings.AllowSendRange.Start;
   timeAllowEnd.Time = DateTime.Today + prioritySettings.AllowSendRange.End;
   UpdateEnabled();
   // Set after UpdateEnabled so CheckedChanged does nothing while the checkboxes are being filled
   // in.
   IsDataLoaded = true;
  }

  /// <summary>
  /// The time window is saved even when both channels are off and its editors are disabled.
  /// </summary>
  public UserPropertiesNotifications.PrioritySettings SaveData()
  {
   return new UserPropertiesNotifications.PrioritySettings
   {
    AllowSendEmail = AllowSendEmail,
    AllowSendSms = AllowSendSms,
    AllowSendRange = AllowSendRange
   };
  }

  private void CheckedChanged(object sender, EventArgs e)
  {
   // Before LoadData the editors keep their designer state; LoadData itself sets their enabled
   // state.
   if (IsDataLoaded)
    UpdateEnabled();
  }

  private void UpdateEnabled()
  {
   // The time window only matters when some channel is on, so both time editors are disabled when
   // neither is checked.
   timeAllowStart.Enabled = timeAllowEnd.Enabled = checkAllowSendEmail.Checked || checkAllowSendSms.Checked;
  }

  /// <summary>
  /// This level must allow every channel the other level allows, and its window must take in the
  /// other's window; a null other always passes.
  /// </summary>
  public bool ValidateData(NotificationPrioritySettingsControl other = null)
  {
   if (other != null)
   {
    // On each failure the offending editor gets focus before the warning appears. The method then
    // returns at once, so only the first mismatch is reported.
    if (other.AllowSendEmail && !AllowSendEmail)
    {
       checkAllowSendEmail.Focus();
     XtraMessageBox.Show(this, "Необходимо задать \"Разрешить отправлять Email\"", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
     return false;
    }
    if (other.AllowSendSms && !AllowSendSms)
    {
     checkAllowSendSms.Focus();
     XtraMessageBox.Show(this, "Необходимо задать \"Разрешить отправлять SMS\"", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
     return false;
    }
    // The window is compared only when the other level sends on some channel.
    if (other.AllowSendEmail || other.AllowSendSms)
    {
     if (!AllowSendRange.ContainsEx(other.AllowSendRange))
     {
      timeAllowStart.Focus();
      XtraMessageBox.Show(this, "Необходимо изменить \"Разрешенный интервал отправки сообщений\"", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return false;
     }
    }
   }
   return true;
  }

  /// <summary>
  /// InitializeComponent never assigns components, so it stays null and only base disposal runs
  /// here.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   if (disposing && (components != null))
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  /// <summary>
  /// The designer values make the default window 00:00 to 23:59, which AllowSendRange reads as
  /// 00:00:00–23:59:59 until LoadData runs. Both checkboxes share the CheckedChanged handler.
  /// </summary>
  private void InitializeComponent()
  {
   this.group = new DevExpress.XtraEditors.GroupControl();
   this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
   this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
   this.timeAllowEnd = new DevExpress.XtraEditors.TimeEdit();
   this.timeAllowStart = new DevExpress.XtraEditors.TimeEdit();
   this.checkAllowSendEmail = new DevExpress.XtraEditors.CheckEdit();
   this.checkAllowSendSms = new DevExpress.XtraEditors.CheckEdit();
   this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
   ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
   this.group.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.timeAllowEnd.Properties)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.timeAllowStart.Properties)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.checkAllowSendEmail.Properties)).BeginInit();
   ((System.ComponentModel.ISupportInitialize)(this.checkAllowSendSms.Properties)).BeginInit();
   this.SuspendLayout();
   // 
   // group
   // 
   this.group.Controls.Add(this.labelControl3);
   this.group.Controls.Add(this.labelControl4);
   this.group.Controls.Add(this.timeAllowEnd);
   this.group.Controls.Add(this.timeAllowStart);
   this.group.Controls.Add(this.checkAllowSendEmail);
   this.group.Controls.Add(this.checkAllowSendSms);
   this.group.Controls.Add(this.labelControl7);
   this.group.Dock = System.Windows.Forms.DockStyle.Fill;
   this.group.Location = new System.Drawing.Point(0, 0);
   this.group.Name = "group";
   this.group.Size = new System.Drawing.Size(425, 77);
   this.group.TabIndex = 0;
   this.group.Text = "Уведомления с приоритетом";
   // 
   // labelControl3
   // 
   this.labelControl3.Location = new System.Drawing.Point(325, 48);
   this.labelControl3.Name = "labelControl3";
   this.labelControl3.Size = new System.Drawing.Size(12, 13);
   this.labelControl3.TabIndex = 5;
   this.labelControl3.Tag = "pollDataProperties";
   this.labelControl3.Text = "по";
   // 
   // labelControl4
   // 
   this.labelControl4.Location = new System.Drawing.Point(247, 48);
   this.labelControl4.Name = "labelControl4";
   this.labelControl4.Size = new System.Drawing.Size(5, 13);
   this.labelControl4.TabIndex = 3;
   this.labelControl4.Tag = "pollDataProperties";
   this.labelControl4.Text = "с";
   // 
   // timeAllowEnd
   // 
   this.timeAllowEnd.EditValue = new System.DateTime(2014, 1, 1, 23, 59, 0, 0);
   this.timeAllowEnd.Location = new System.Drawing.Point(343, 45);
   this.timeAllowEnd.Name = "timeAllowEnd";
   this.timeAllowEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
   this.timeAllowEnd.Properties.Mask.EditMask = "t";
   this.timeAllowEnd.Size = new System.Drawing.Size(61, 20);
   this.timeAllowEnd.TabIndex = 6;
   this.timeAllowEnd.Tag = "pollDataProperties";
   // 
   // timeAllowStart
   // 
   this.timeAllowStart.EditValue = new System.DateTime(2014, 1, 1, 0, 0, 0, 0);
   this.timeAllowStart.Location = new System.Drawing.Point(258, 45);
   this.timeAllowStart.Name = "timeAllowStart";
   this.timeAllowStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
   this.timeAllowStart.Properties.Mask.EditMask = "t";
   this.timeAllowStart.Size = new System.Drawing.Size(61, 20);
   this.timeAllowStart.TabIndex = 4;
   this.timeAllowStart.Tag = "pollDataProperties";
   // 
   // checkAllowSendEmail
   // 
   this.checkAllowSendEmail.Location = new System.Drawing.Point(7, 22);
   this.checkAllowSendEmail.Name = "checkAllowSendEmail";
   this.checkAllowSendEmail.Properties.AutoWidth = true;
   this.checkAllowSendEmail.Properties.Caption = "Разрешить отправлять Email";
   this.checkAllowSendEmail.Size = new System.Drawing.Size(167, 19);
   this.checkAllowSendEmail.TabIndex = 0;
   this.checkAllowSendEmail.CheckedChanged += new System.EventHandler(this.CheckedChanged);
   // 
   // checkAllowSendSms
   // 
   this.checkAllowSendSms.Location = new System.Drawing.Point(178, 22);
   this.checkAllowSendSms.Name = "checkAllowSendSms";
   this.checkAllowSendSms.Properties.AutoWidth = true;
   this.checkAllowSendSms.Properties.Caption = "Разрешить отправлять SMS";
   this.checkAllowSendSms.Size = new System.Drawing.Size(163, 19);
   this.checkAllowSendSms.TabIndex = 1;
   this.checkAllowSendSms.CheckedChanged += new System.EventHandler(this.CheckedChanged);
   // 
   // labelControl7
   // 
   this.labelControl7.Location = new System.Drawing.Point(7, 48);
   this.labelControl7.Name = "labelControl7";
   this.labelControl7.Size = new System.Drawing.Size(234, 13);
   this.labelControl7.TabIndex = 2;
   this.labelControl7.Text = "Разрешенный интервал отправки сообщений:";
   // 
   // NotificationPrioritySettingsControl
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
   this.Controls.Add(this.group);
   this.Name = "NotificationPrioritySettingsControl";
   this.Size = new System.Drawing.Size(425, 77);
   ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
   this.group.ResumeLayout(false);
   this.group.PerformLayout();
   ((System.ComponentModel.ISupportInitialize)(this.timeAllowEnd.Properties)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.timeAllowStart.Properties)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.checkAllowSendEmail.Properties)).EndInit();
   ((System.ComponentModel.ISupportInitialize)(this.checkAllowSendSms.Properties)).EndInit();
   this.ResumeLayout(false);
  }
 }
}
