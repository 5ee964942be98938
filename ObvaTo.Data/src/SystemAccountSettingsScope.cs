/*
 * Keeps the system-wide password and login-lock rules as system properties and exposes them as
 * IAccountSettings, so they can seed AccountSettingsBase.Merge. FromDb creates the scope and loads
 * it through the session. OnLoad turns the stored dictionary into typed values, and OnSave writes
 * them back. Flags default to false, and numeric rules fall back to the defaults on
 * AccountSettingsBase.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemAccountSettingsScope : SystemPropertiesScope, IAccountSettings
    {
        new public const string Prefix = "SystemAccountSettings";

        /// <summary>
        /// OnLoad and OnSave neither read nor write this flag, so it stays true unless set in code.
        /// </summary>
        public bool UseSystemSettings { get; set; } = true;

        public bool UseUpLoLetters { get; set; }
        public bool UseDigits { get; set; }
        public bool UseSpecialChars { get; set; }
        public bool CheckPasswordLength { get; set; }
        public uint PasswordMinLength { get; set; }
        public uint PasswordExpireDays { get; set; }
        public bool EnablePasswordExpire { get; set; }
        public bool ForcePasswordChange { get; set; }
        public bool LockAccountOnFailedLogin { get; set; }
        public uint LoginAttemptsLimit { get; set; }
        public uint LoginLockDuration { get; set; }
        public bool CheckPasswordRepeat { get; set; }
        public uint PasswordRepeatLimit { get; set; }

        public SystemAccountSettingsScope() : base(Prefix, true)
        {
        }

        /// <summary>
        /// Builds a new scope and fills it with Load using the given session.
        /// </summary>
        public static SystemAccountSettingsScope FromDb(Session session)
        {
            var settings = new SystemAccountSettingsScope();
            settings.Load(session);
            return settings;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            UseUpLoLetters = Get(properties, nameof(UseUpLoLetters), false);
            UseDigits = Get(properties, nameof(UseDigits), false);
            UseSpecialChars = Get(properties, nameof(UseSpecialChars), false);

            CheckPasswordLength = Get(properties, nameof(CheckPasswordLength), false);
            // A missing value falls back to the shared default as it stands at load time, so a
            // changed AccountSettingsBase default shows up only in scopes loaded afterwards.
            PasswordMinLength = Get(properties, nameof(PasswordMinLength), AccountSettingsBase.DefaultPasswordMinLength);

            PasswordExpireDays = Get(properties, nameof(PasswordExpireDays), AccountSettingsBase.DefaultPasswordExpireDays);
            EnablePasswordExpire = Get(properties, nameof(EnablePasswordExpire), false);
            ForcePasswordChange = Get(properties, nameof(ForcePasswordChange), false);

            LockAccountOnFailedLogin = Get(properties, nameof(LockAccountOnFailedLogin), false);
            LoginAttemptsLimit = Get(properties, nameof(LoginAttemptsLimit), AccountSettingsBase.DefaultLoginAttemptsLimit);
            LoginLockDuration = Get(properties, nameof(LoginLockDuration), AccountSettingsBase.DefaultLoginLockDuration);

            CheckPasswordRepeat = Get(properties, nameof(CheckPasswordRepeat), false);
            PasswordRepeatLimit = Get(properties, nameof(PasswordRepeatLimit), AccountSettingsBase.DefaultPasswordRepeatLimit);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing first leaves only the thirteen values written below in the dictionary,
            // dropping any other key it held.
            properties.Clear();

            Set(properties, nameof(UseUpLoLetters), UseUpLoLetters);
            Set(properties, nameof(UseDigits), UseDigits);
            Set(properties, nameof(UseSpecialChars), UseSpecialChars);

            Set(properties, nameof(CheckPasswordLength), CheckPasswordLength);
            Set(properties, nameof(PasswordMinLength), PasswordMinLength);

            Set(properties, nameof(PasswordExpireDays), PasswordExpireDays);
            Set(properties, nameof(EnablePasswordExpire), EnablePasswordExpire);
            Set(properties, nameof(ForcePasswordChange), ForcePasswordChange);

            Set(properties, nameof(LockAccountOnFailedLogin), LockAccountOnFailedLogin);
            Set(properties, nameof(LoginAttemptsLimit), LoginAttemptsLimit);
            Set(properties, nameof(LoginLockDuration), LoginLockDuration);

            Set(properties, nameof(PasswordRepeatLimit), PasswordRepeatLimit);
            Set(properties, nameof(CheckPasswordRepeat), CheckPasswordRepeat);

            return true;
        }
    }
}
