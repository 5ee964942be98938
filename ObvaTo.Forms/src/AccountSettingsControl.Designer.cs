namespace ObvaTo.Forms
{
    partial class AccountSettingsControl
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
            this.loginLockCheck = new DevExpress.XtraEditors.CheckEdit();
            this.passwordPropsGroup = new DevExpress.XtraEditors.GroupControl();
            this.pwRepeatLimitEdit = new DevExpress.XtraEditors.SpinEdit();
            this.pwRepeatCheck = new DevExpress.XtraEditors.CheckEdit();
            this.pwMinLengthEdit = new DevExpress.XtraEditors.SpinEdit();
            this.pwLengthCheck = new DevExpress.XtraEditors.CheckEdit();
            this.pwPunktCheck = new DevExpress.XtraEditors.CheckEdit();
            this.pwDigitsCheck = new DevExpress.XtraEditors.CheckEdit();
            this.pwUpLoLetersCheck = new DevExpress.XtraEditors.CheckEdit();
            this.loginPropsGroup = new DevExpress.XtraEditors.GroupControl();
            this.forcePwdChangeCheck = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.loginLockDurationLabel = new DevExpress.XtraEditors.LabelControl();
            this.loginLockDurationEdit = new DevExpress.XtraEditors.SpinEdit();
            this.loginLockLimitEdit = new DevExpress.XtraEditors.SpinEdit();
            this.pwExpireLabel1 = new DevExpress.XtraEditors.LabelControl();
            this.pwExpireDaysEdit = new DevExpress.XtraEditors.SpinEdit();
            this.requestPwChangeAtLoginCheck = new DevExpress.XtraEditors.CheckEdit();
            this.passwordPolicyGroup = new DevExpress.XtraEditors.GroupControl();
            this.useSystemSettingsCheck = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.loginLockCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordPropsGroup)).BeginInit();
            this.passwordPropsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pwRepeatLimitEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwRepeatCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwMinLengthEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwLengthCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwPunktCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwDigitsCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwUpLoLetersCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginPropsGroup)).BeginInit();
            this.loginPropsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.forcePwdChangeCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginLockDurationEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginLockLimitEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwExpireDaysEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestPwChangeAtLoginCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordPolicyGroup)).BeginInit();
            this.passwordPolicyGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.useSystemSettingsCheck.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // loginLockCheck
            // 
            this.loginLockCheck.Location = new System.Drawing.Point(8, 91);
            this.loginLockCheck.Name = "loginLockCheck";
            this.loginLockCheck.Properties.Caption = "Блокировать аккаунт, если кол-во неуспешных попыток входа больше, чем:";
            this.loginLockCheck.Size = new System.Drawing.Size(419, 17);
            this.loginLockCheck.TabIndex = 14;
            this.loginLockCheck.CheckedChanged += new System.EventHandler(this.loginLockCheck_CheckedChanged);
            // 
            // passwordPropsGroup
            // 
            this.passwordPropsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordPropsGroup.Controls.Add(this.pwRepeatLimitEdit);
            this.passwordPropsGroup.Controls.Add(this.pwRepeatCheck);
            this.passwordPropsGroup.Controls.Add(this.pwMinLengthEdit);
            this.passwordPropsGroup.Controls.Add(this.pwLengthCheck);
            this.passwordPropsGroup.Controls.Add(this.pwPunktCheck);
            this.passwordPropsGroup.Controls.Add(this.pwDigitsCheck);
            this.passwordPropsGroup.Controls.Add(this.pwUpLoLetersCheck);
            this.passwordPropsGroup.Location = new System.Drawing.Point(7, 45);
            this.passwordPropsGroup.Name = "passwordPropsGroup";
            this.passwordPropsGroup.Size = new System.Drawing.Size(622, 152);
            this.passwordPropsGroup.TabIndex = 1;
            this.passwordPropsGroup.Text = "Сложность пароля";
            // 
            // pwRepeatLimitEdit
            // 
            this.pwRepeatLimitEdit.EditValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.pwRepeatLimitEdit.Location = new System.Drawing.Point(395, 118);
            this.pwRepeatLimitEdit.Name = "pwRepeatLimitEdit";
            this.pwRepeatLimitEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.pwRepeatLimitEdit.Properties.IsFloatValue = false;
            this.pwRepeatLimitEdit.Properties.MaskSettings.Set("mask", "N00");
            this.pwRepeatLimitEdit.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.pwRepeatLimitEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pwRepeatLimitEdit.Size = new System.Drawing.Size(56, 20);
            this.pwRepeatLimitEdit.TabIndex = 8;
            // 
            // pwRepeatCheck
            // 
            this.pwRepeatCheck.Location = new System.Drawing.Point(8, 119);
            this.pwRepeatCheck.Name = "pwRepeatCheck";
            this.pwRepeatCheck.Properties.Caption = "Не допускать повторения паролей. Кол-во хранимых старых паролей:";
            this.pwRepeatCheck.Size = new System.Drawing.Size(381, 17);
            this.pwRepeatCheck.TabIndex = 7;
            // 
            // pwMinLengthEdit
            // 
            this.pwMinLengthEdit.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pwMinLengthEdit.Location = new System.Drawing.Point(235, 95);
            this.pwMinLengthEdit.Name = "pwMinLengthEdit";
            this.pwMinLengthEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.pwMinLengthEdit.Properties.IsFloatValue = false;
            this.pwMinLengthEdit.Properties.MaskSettings.Set("mask", "N00");
            this.pwMinLengthEdit.Properties.MaxValue = new decimal(new int[] {
            128,
            0,
            0,
            0});
            this.pwMinLengthEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pwMinLengthEdit.Size = new System.Drawing.Size(56, 20);
            this.pwMinLengthEdit.TabIndex = 6;
            // 
            // pwLengthCheck
            // 
            this.pwLengthCheck.Location = new System.Drawing.Point(8, 96);
            this.pwLengthCheck.Name = "pwLengthCheck";
            this.pwLengthCheck.Properties.Caption = "Минимальная длина пароля в символах:";
            this.pwLengthCheck.Size = new System.Drawing.Size(227, 17);
            this.pwLengthCheck.TabIndex = 5;
            // 
            // pwPunktCheck
            // 
            this.pwPunktCheck.Location = new System.Drawing.Point(8, 73);
            this.pwPunktCheck.Name = "pwPunktCheck";
            this.pwPunktCheck.Properties.Caption = "Должен быть хотя бы один символ из набора !@#$%^&&*()_+=|/\\~][`.,?\'\":;}{";
            this.pwPunktCheck.Size = new System.Drawing.Size(419, 17);
            this.pwPunktCheck.TabIndex = 4;
            // 
            // pwDigitsCheck
            // 
            this.pwDigitsCheck.Location = new System.Drawing.Point(8, 50);
            this.pwDigitsCheck.Name = "pwDigitsCheck";
            this.pwDigitsCheck.Properties.Caption = "Должна быть хотя бы одна цифра";
            this.pwDigitsCheck.Size = new System.Drawing.Size(201, 17);
            this.pwDigitsCheck.TabIndex = 3;
            // 
            // pwUpLoLetersCheck
            // 
            this.pwUpLoLetersCheck.Location = new System.Drawing.Point(8, 27);
            this.pwUpLoLetersCheck.Name = "pwUpLoLetersCheck";
            this.pwUpLoLetersCheck.Properties.Caption = "Должны присутствовать буквы в верхнем и нижнем регистре";
            this.pwUpLoLetersCheck.Size = new System.Drawing.Size(343, 17);
            this.pwUpLoLetersCheck.TabIndex = 2;
            // 
            // loginPropsGroup
            // 
            this.loginPropsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.loginPropsGroup.Controls.Add(this.forcePwdChangeCheck);
            this.loginPropsGroup.Controls.Add(this.labelControl1);
            this.loginPropsGroup.Controls.Add(this.loginLockDurationLabel);
            this.loginPropsGroup.Controls.Add(this.loginLockDurationEdit);
            this.loginPropsGroup.Controls.Add(this.loginLockLimitEdit);
            this.loginPropsGroup.Controls.Add(this.loginLockCheck);
            this.loginPropsGroup.Controls.Add(this.pwExpireLabel1);
            this.loginPropsGroup.Controls.Add(this.pwExpireDaysEdit);
            this.loginPropsGroup.Controls.Add(this.requestPwChangeAtLoginCheck);
            this.loginPropsGroup.Location = new System.Drawing.Point(7, 203);
            this.loginPropsGroup.Name = "loginPropsGroup";
            this.loginPropsGroup.Size = new System.Drawing.Size(622, 150);
            this.loginPropsGroup.TabIndex = 9;
            this.loginPropsGroup.Text = "Вход в систему";
            // 
            // forcePwdChangeCheck
            // 
            this.forcePwdChangeCheck.Location = new System.Drawing.Point(22, 68);
            this.forcePwdChangeCheck.Name = "forcePwdChangeCheck";
            this.forcePwdChangeCheck.Properties.Caption = "Принудительно требовать сменить пароль, если журнал смены паролей пуст";
            this.forcePwdChangeCheck.Size = new System.Drawing.Size(417, 17);
            this.forcePwdChangeCheck.TabIndex = 13;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(269, 114);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(82, 13);
            this.labelControl1.TabIndex = 18;
            this.labelControl1.Text = "(0 - бессрочная)";
            // 
            // loginLockDurationLabel
            // 
            this.loginLockDurationLabel.Location = new System.Drawing.Point(22, 114);
            this.loginLockDurationLabel.Name = "loginLockDurationLabel";
            this.loginLockDurationLabel.Size = new System.Drawing.Size(179, 13);
            this.loginLockDurationLabel.TabIndex = 16;
            this.loginLockDurationLabel.Text = "Срок действия блокировки, часов:";
            // 
            // loginLockDurationEdit
            // 
            this.loginLockDurationEdit.EditValue = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.loginLockDurationEdit.Location = new System.Drawing.Point(207, 111);
            this.loginLockDurationEdit.Name = "loginLockDurationEdit";
            this.loginLockDurationEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.loginLockDurationEdit.Properties.IsFloatValue = false;
            this.loginLockDurationEdit.Properties.MaskSettings.Set("mask", "N00");
            this.loginLockDurationEdit.Properties.MaxValue = new decimal(new int[] {
            720,
            0,
            0,
            0});
            this.loginLockDurationEdit.Size = new System.Drawing.Size(56, 20);
            this.loginLockDurationEdit.TabIndex = 17;
            // 
            // loginLockLimitEdit
            // 
            this.loginLockLimitEdit.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.loginLockLimitEdit.Location = new System.Drawing.Point(427, 90);
            this.loginLockLimitEdit.Name = "loginLockLimitEdit";
            this.loginLockLimitEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.loginLockLimitEdit.Properties.IsFloatValue = false;
            this.loginLockLimitEdit.Properties.MaskSettings.Set("mask", "N00");
            this.loginLockLimitEdit.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.loginLockLimitEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.loginLockLimitEdit.Size = new System.Drawing.Size(56, 20);
            this.loginLockLimitEdit.TabIndex = 15;
            // 
            // pwExpireLabel1
            // 
            this.pwExpireLabel1.Location = new System.Drawing.Point(22, 45);
            this.pwExpireLabel1.Name = "pwExpireLabel1";
            this.pwExpireLabel1.Size = new System.Drawing.Size(151, 13);
            this.pwExpireLabel1.TabIndex = 11;
            this.pwExpireLabel1.Text = "Срок действия пароля, дней:";
            // 
            // pwExpireDaysEdit
            // 
            this.pwExpireDaysEdit.EditValue = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.pwExpireDaysEdit.Location = new System.Drawing.Point(179, 42);
            this.pwExpireDaysEdit.Name = "pwExpireDaysEdit";
            this.pwExpireDaysEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.pwExpireDaysEdit.Properties.IsFloatValue = false;
            this.pwExpireDaysEdit.Properties.MaskSettings.Set("mask", "N00");
            this.pwExpireDaysEdit.Properties.MaxValue = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.pwExpireDaysEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pwExpireDaysEdit.Size = new System.Drawing.Size(56, 20);
            this.pwExpireDaysEdit.TabIndex = 12;
            // 
            // requestPwChangeAtLoginCheck
            // 
            this.requestPwChangeAtLoginCheck.Location = new System.Drawing.Point(9, 22);
            this.requestPwChangeAtLoginCheck.Name = "requestPwChangeAtLoginCheck";
            this.requestPwChangeAtLoginCheck.Properties.Caption = "Требовать смену пароля при входе в систему при истечении срока действия";
            this.requestPwChangeAtLoginCheck.Size = new System.Drawing.Size(419, 17);
            this.requestPwChangeAtLoginCheck.TabIndex = 10;
            this.requestPwChangeAtLoginCheck.CheckedChanged += new System.EventHandler(this.requestPwChangeAtLoginCheck_CheckedChanged);
            // 
            // passwordPolicyGroup
            // 
            this.passwordPolicyGroup.Controls.Add(this.useSystemSettingsCheck);
            this.passwordPolicyGroup.Controls.Add(this.loginPropsGroup);
            this.passwordPolicyGroup.Controls.Add(this.passwordPropsGroup);
            this.passwordPolicyGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.passwordPolicyGroup.Location = new System.Drawing.Point(0, 0);
            this.passwordPolicyGroup.Margin = new System.Windows.Forms.Padding(0);
            this.passwordPolicyGroup.Name = "passwordPolicyGroup";
            this.passwordPolicyGroup.Size = new System.Drawing.Size(635, 361);
            this.passwordPolicyGroup.TabIndex = 2;
            this.passwordPolicyGroup.Text = "Настройки паролей и входа в систему";
            // 
            // useSystemSettingsCheck
            // 
            this.useSystemSettingsCheck.Location = new System.Drawing.Point(7, 22);
            this.useSystemSettingsCheck.Name = "useSystemSettingsCheck";
            this.useSystemSettingsCheck.Properties.Caption = "Использовать системные настройки";
            this.useSystemSettingsCheck.Size = new System.Drawing.Size(209, 17);
            this.useSystemSettingsCheck.TabIndex = 0;
            this.useSystemSettingsCheck.CheckedChanged += new System.EventHandler(this.useSystemSettingsCheck_CheckedChanged);
            // 
            // AccountSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.passwordPolicyGroup);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AccountSettingsControl";
            this.Size = new System.Drawing.Size(635, 361);
            ((System.ComponentModel.ISupportInitialize)(this.loginLockCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordPropsGroup)).EndInit();
            this.passwordPropsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pwRepeatLimitEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwRepeatCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwMinLengthEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwLengthCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwPunktCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwDigitsCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwUpLoLetersCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginPropsGroup)).EndInit();
            this.loginPropsGroup.ResumeLayout(false);
            this.loginPropsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.forcePwdChangeCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginLockDurationEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginLockLimitEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwExpireDaysEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestPwChangeAtLoginCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordPolicyGroup)).EndInit();
            this.passwordPolicyGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.useSystemSettingsCheck.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.CheckEdit loginLockCheck;
        private DevExpress.XtraEditors.GroupControl passwordPropsGroup;
        private DevExpress.XtraEditors.SpinEdit pwMinLengthEdit;
        private DevExpress.XtraEditors.CheckEdit pwLengthCheck;
        private DevExpress.XtraEditors.CheckEdit pwPunktCheck;
        private DevExpress.XtraEditors.CheckEdit pwDigitsCheck;
        private DevExpress.XtraEditors.CheckEdit pwUpLoLetersCheck;
        private DevExpress.XtraEditors.GroupControl loginPropsGroup;
        private DevExpress.XtraEditors.SpinEdit loginLockLimitEdit;
        private DevExpress.XtraEditors.LabelControl pwExpireLabel1;
        private DevExpress.XtraEditors.SpinEdit pwExpireDaysEdit;
        private DevExpress.XtraEditors.CheckEdit requestPwChangeAtLoginCheck;
        private DevExpress.XtraEditors.GroupControl passwordPolicyGroup;
        private DevExpress.XtraEditors.SpinEdit pwRepeatLimitEdit;
        private DevExpress.XtraEditors.CheckEdit pwRepeatCheck;
        private DevExpress.XtraEditors.CheckEdit useSystemSettingsCheck;
        private DevExpress.XtraEditors.LabelControl loginLockDurationLabel;
        private DevExpress.XtraEditors.SpinEdit loginLockDurationEdit;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit forcePwdChangeCheck;
    }
}
