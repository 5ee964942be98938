namespace ObvaTo.Forms
{
    partial class VspPollDataItemControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.timeControlPeriodSec = new DevExpress.XtraEditors.TimeEdit();
            this.labelRetryTime = new DevExpress.XtraEditors.LabelControl();
            this.labelRetryTimeUnit = new DevExpress.XtraEditors.LabelControl();
            this.timeRetry = new DevExpress.XtraEditors.TimeEdit();
            this.labelArchivePeriod = new DevExpress.XtraEditors.LabelControl();
            this.timeControlPeriodNum = new DevExpress.XtraEditors.SpinEdit();
            this.comboPeriodType = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.timeControlPeriodSec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeRetry.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeControlPeriodNum.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPeriodType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // timeControlPeriodSec
            // 
            this.timeControlPeriodSec.EditValue = new System.DateTime(2014, 1, 1, 1, 0, 0, 0);
            this.timeControlPeriodSec.Location = new System.Drawing.Point(365, 17);
            this.timeControlPeriodSec.Name = "timeControlPeriodSec";
            this.timeControlPeriodSec.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeControlPeriodSec.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeControlPeriodSec.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeControlPeriodSec.Properties.Mask.EditMask = "HH:mm:ss";
            this.timeControlPeriodSec.Size = new System.Drawing.Size(70, 20);
            this.timeControlPeriodSec.TabIndex = 3;
            this.timeControlPeriodSec.Tag = "controlProperties";
            // 
            // labelRetryTime
            // 
            this.labelRetryTime.Location = new System.Drawing.Point(10, 38);
            this.labelRetryTime.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelRetryTime.LookAndFeel.UseWindowsXPTheme = true;
            this.labelRetryTime.Name = "labelRetryTime";
            this.labelRetryTime.Size = new System.Drawing.Size(175, 13);
            this.labelRetryTime.TabIndex = 4;
            this.labelRetryTime.Tag = "controlProperties";
            this.labelRetryTime.Text = "При ошибках, повторять каждые:";
            // 
            // labelRetryTimeUnit
            // 
            this.labelRetryTimeUnit.Location = new System.Drawing.Point(301, 38);
            this.labelRetryTimeUnit.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelRetryTimeUnit.LookAndFeel.UseWindowsXPTheme = true;
            this.labelRetryTimeUnit.Name = "labelRetryTimeUnit";
            this.labelRetryTimeUnit.Size = new System.Drawing.Size(28, 13);
            this.labelRetryTimeUnit.TabIndex = 6;
            this.labelRetryTimeUnit.Tag = "controlProperties";
            this.labelRetryTimeUnit.Text = "чч:мн";
            // 
            // timeRetry
            // 
            this.timeRetry.EditValue = new System.DateTime(2014, 1, 1, 2, 0, 0, 0);
            this.timeRetry.Location = new System.Drawing.Point(225, 35);
            this.timeRetry.Name = "timeRetry";
            this.timeRetry.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeRetry.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeRetry.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeRetry.Properties.Mask.EditMask = "t";
            this.timeRetry.Size = new System.Drawing.Size(70, 20);
            this.timeRetry.TabIndex = 5;
            this.timeRetry.Tag = "controlProperties";
            // 
            // labelArchivePeriod
            // 
            this.labelArchivePeriod.Location = new System.Drawing.Point(10, 10);
            this.labelArchivePeriod.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelArchivePeriod.LookAndFeel.UseWindowsXPTheme = true;
            this.labelArchivePeriod.Name = "labelArchivePeriod";
            this.labelArchivePeriod.Size = new System.Drawing.Size(188, 13);
            this.labelArchivePeriod.TabIndex = 0;
            this.labelArchivePeriod.Tag = "controlProperties";
            this.labelArchivePeriod.Text = "Периодичность пополнения данных:";
            // 
            // timeControlPeriodNum
            // 
            this.timeControlPeriodNum.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeControlPeriodNum.Location = new System.Drawing.Point(225, 7);
            this.timeControlPeriodNum.Name = "timeControlPeriodNum";
            this.timeControlPeriodNum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeControlPeriodNum.Properties.IsFloatValue = false;
            this.timeControlPeriodNum.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.timeControlPeriodNum.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.timeControlPeriodNum.Properties.Mask.EditMask = "N00";
            this.timeControlPeriodNum.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.timeControlPeriodNum.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeControlPeriodNum.Size = new System.Drawing.Size(70, 20);
            this.timeControlPeriodNum.TabIndex = 1;
            this.timeControlPeriodNum.Tag = "controlProperties";
            // 
            // comboPeriodType
            // 
            this.comboPeriodType.EditValue = "дн.";
            this.comboPeriodType.Location = new System.Drawing.Point(301, 7);
            this.comboPeriodType.Name = "comboPeriodType";
            this.comboPeriodType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboPeriodType.Properties.Items.AddRange(new object[] {
            "чч:мн:сс",
            "час.",
            "дн.",
            "мес."});
            this.comboPeriodType.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.comboPeriodType.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.comboPeriodType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboPeriodType.Size = new System.Drawing.Size(90, 20);
            this.comboPeriodType.TabIndex = 2;
            this.comboPeriodType.Tag = "controlProperties";
            this.comboPeriodType.SelectedIndexChanged += new System.EventHandler(this.comboPeriodType_SelectedIndexChanged);
            // 
            // VspPollDataItemControl
            // 
            this.Controls.Add(this.labelRetryTime);
            this.Controls.Add(this.labelRetryTimeUnit);
            this.Controls.Add(this.timeControlPeriodSec);
            this.Controls.Add(this.timeRetry);
            this.Controls.Add(this.labelArchivePeriod);
            this.Controls.Add(this.timeControlPeriodNum);
            this.Controls.Add(this.comboPeriodType);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspPollDataItemControl";
            this.Size = new System.Drawing.Size(457, 68);
            ((System.ComponentModel.ISupportInitialize)(this.timeControlPeriodSec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeRetry.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeControlPeriodNum.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPeriodType.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.TimeEdit timeControlPeriodSec;
        private DevExpress.XtraEditors.LabelControl labelRetryTime;
        private DevExpress.XtraEditors.LabelControl labelRetryTimeUnit;
        private DevExpress.XtraEditors.TimeEdit timeRetry;
        private DevExpress.XtraEditors.LabelControl labelArchivePeriod;
        private DevExpress.XtraEditors.SpinEdit timeControlPeriodNum;
        private DevExpress.XtraEditors.ComboBoxEdit comboPeriodType;
    }
}
