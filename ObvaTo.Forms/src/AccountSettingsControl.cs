/*
 * Copies an IAccountSettings object's password-complexity, expiry and login-lock options into
 * checkboxes and spin editors, and writes them back. OnLoadData fills the controls from
 * AccountSettings and then sets which editors are enabled; SaveAccountSettings reads the controls
 * back, converting spin values to unsigned integers. SystemSettingsMode hides the "use system
 * settings" checkbox and forces it checked. The CheckedChanged handlers keep dependent editors
 * enabled only while their governing checkbox is checked. AccountSettings must be set first; while
 * it is null, loading and saving both return without doing anything.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class AccountSettingsControl: VspDataControl
    {
        /// <summary>
        /// Backing field for SystemSettingsMode, written only by UpdateSystemSettingsMode.
        /// </summary>
        bool systemSettingsMode;
        public AccountSettingsControl()
        {
            InitializeComponent();
        }

        public IAccountSettings AccountSettings { get; set; }

        public bool SystemSettingsMode
        {
            get => systemSettingsMode;
            set
            {
                UpdateSystemSettingsMode(value);
            }
        }

        void UpdateSystemSettingsMode(bool systemSettingsModeValue)
        {
            systemSettingsMode = systemSettingsModeValue;
            if(systemSettingsMode){
                // The field is already set at this point, so the CheckedChanged handler this may
                // raise returns early and both groups stay enabled.
                useSystemSettingsCheck.Checked = true;
                useSystemSettingsCheck.Visible = false;

                // Moves both groups up by 23 pixels into the space left by the hidden checkbox.
                passwordPropsGroup.Top = passwordPropsGroup.Top - 23;
                loginPropsGroup.Top = loginPropsGroup.Top - 23;
            } else
                useSystemSettingsCheck.Visible = true;
        }

        protected override void OnLoadData()
        {
            if (AccountSettings == null)
                return;
            if(!SystemSettingsMode)
                useSystemSettingsCheck.Checked = AccountSettings.UseSystemSettings;
            pwDigitsCheck.Checked = AccountSettings.UseDigits;
            pwUpLoLetersCheck.Checked = AccountSettings.UseUpLoLetters;
            pwPunktCheck.Checked = AccountSettings.UseSpecialChars;

            pwLengthCheck.Checked = AccountSettings.CheckPasswordLength;
            pwRepeatCheck.Checked = AccountSettings.CheckPasswordRepeat;
            pwMinLengthEdit.EditValue = AccountSettings.PasswordMinLength;
            pwExpireDaysEdit.EditValue = AccountSettings.PasswordExpireDays;
            requestPwChangeAtLoginCheck.Checked = AccountSettings.EnablePasswordExpire;
            forcePwdChangeCheck.Checked = AccountSettings.ForcePasswordChange;
            loginLockCheck.Checked = AccountSettings.LockAccountOnFailedLogin;
            loginLockLimitEdit.EditValue = AccountSettings.LoginAttemptsLimit;
            loginLockDurationEdit.EditValue = AccountSettings.LoginLockDuration;
            pwRepeatLimitEdit.EditValue = AccountSettings.PasswordRepeatLimit;

            useSystemSettingsCheck.Checked = AccountSettings.UseSystemSettings;
            // Setting Checked to its current value may not raise CheckedChanged, so the dependent
            // editors' enabled state is set explicitly here.
            UpdateControlsState();
        }

        public void SaveAccountSettings()
        {
            if (AccountSettings == null)
                return;
            AccountSettings.UseSystemSettings = useSystemSettingsCheck.Checked;
            AccountSettings.UseDigits = pwDigitsCheck.Checked;
            AccountSettings.UseUpLoLetters = pwUpLoLetersCheck.Checked;
            AccountSettings.UseSpecialChars = pwPunktCheck.Checked;

            AccountSettings.CheckPasswordLength = pwLengthCheck.Checked;
            // The editor accepts only whole numbers from 1 to 128, so a decimal EditValue such as
            // 8m converts to 8u.
            AccountSettings.PasswordMinLength = Convert.ToUInt32(pwMinLengthEdit.EditValue);

            AccountSettings.PasswordExpireDays = Convert.ToUInt32(pwExpireDaysEdit.EditValue);
            AccountSettings.EnablePasswordExpire = requestPwChangeAtLoginCheck.Checked;
            AccountSettings.ForcePasswordChange = forcePwdChangeCheck.Checked;

            AccountSettings.LockAccountOnFailedLogin = loginLockCheck.Checked;
            AccountSettings.LoginAttemptsLimit = Convert.ToUInt32(loginLockLimitEdit.EditValue);
            // No MinValue is set for this editor, and the label beside it marks 0 as a lock with
            // no end.
            AccountSettings.LoginLockDuration = Convert.ToUInt32(loginLockDurationEdit.EditValue);

            AccountSettings.CheckPasswordRepeat = pwRepeatCheck.Checked;
            AccountSettings.PasswordRepeatLimit = Convert.ToUInt32(pwRepeatLimitEdit.EditValue);
        }

        /// <summary>
        /// The expiry days and forced-change editors follow requestPwChangeAtLoginCheck; the
        /// attempt limit and lock duration editors follow loginLockCheck.
        /// </summary>
        void UpdateControlsState()
        {
            pwExpireDaysEdit.Enabled = requestPwChangeAtLoginCheck.Checked;
            forcePwdChangeCheck.Enabled = requestPwChangeAtLoginCheck.Checked;
            loginLockLimitEdit.Enabled = loginLockCheck.Checked;
            loginLockDurationEdit.Enabled = loginLockCheck.Checked;
        }


        private void requestPwChangeAtLoginCheck_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsState();
        }

        private void useSystemSettingsCheck_CheckedChanged(object sender, EventArgs e)
        {
            // In system mode the checkbox is forced checked, so returning here keeps both groups
            // enabled instead of disabling them.
            if(SystemSettingsMode)
                return;
            passwordPropsGroup.Enabled = !useSystemSettingsCheck.Checked;
            loginPropsGroup.Enabled = !useSystemSettingsCheck.Checked;
        }

        private void loginLockCheck_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsState();
        }
    }
}
