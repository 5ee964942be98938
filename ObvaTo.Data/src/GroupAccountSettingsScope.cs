/*
 * Keeps a user group's password and login-lock policy as typed properties, persisted as name/value
 * strings under the "AccountSettings" scope of UserGroupPropertiesScope. FromDb creates an
 * instance and calls Load, which passes the stored strings to OnLoad. OnLoad fills every property
 * through Get, supplying a fallback for each. OnSave empties the dictionary and writes all
 * fourteen properties back through Set. Each stored key is the property's own name via nameof, so
 * renaming a property changes the key it reads and writes.
 */
namespace ObvaTo.Data {
    using System.Collections.Generic;
    using DevExpress.Xpo;
    using ObvaTo.Data.SpDef;

    public class GroupAccountSettingsScope : UserGroupPropertiesScope, IAccountSettings {

        public bool UseSystemSettings { get; set; }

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
        /// <summary>
        /// Passes the scope name "AccountSettings" and true for removeNotExistProperties to
        /// UserGroupPropertiesScope, which throws ArgumentNullException for a null userGroup.
        /// </summary>
        public GroupAccountSettingsScope(DbUserGroup userGroup) : base(userGroup, "AccountSettings", true) {
        }

        /// <summary>
        /// For a group not yet saved, UserGroupPropertiesScope.LoadFromDb returns no stored
        /// properties without querying.
        /// </summary>
        public static GroupAccountSettingsScope FromDb(Session session, DbUserGroup userGroup) {
            var result = new GroupAccountSettingsScope(userGroup);
            result.Load(session);
            return result;
        }

        protected override void OnLoad(Dictionary<string, string> properties) {
            // UseSystemSettings alone among the flags gets true as its fallback. The other flags
            // get false, and the limits take AccountSettingsBase constants.
            UseSystemSettings = Get(properties, nameof(UseSystemSettings), true);
            UseUpLoLetters = Get(properties, nameof(UseUpLoLetters), false);
            UseDigits = Get(properties, nameof(UseDigits), false);
            UseSpecialChars = Get(properties, nameof(UseSpecialChars), false);
            CheckPasswordLength = Get(properties, nameof(CheckPasswordLength), false);
            // The explicit uint type argument keeps the limit values typed as uint, matching the
            // AccountSettingsBase defaults.
            PasswordMinLength = Get<uint>(properties, nameof(PasswordMinLength), AccountSettingsBase.DefaultPasswordMinLength);
            PasswordExpireDays = Get<uint>(properties, nameof(PasswordExpireDays), AccountSettingsBase.DefaultPasswordExpireDays);
            EnablePasswordExpire = Get(properties, nameof(EnablePasswordExpire), false);
            ForcePasswordChange = Get(properties, nameof(ForcePasswordChange), false);
            LockAccountOnFailedLogin = Get(properties, nameof(LockAccountOnFailedLogin), false);
            LoginAttemptsLimit = Get<uint>(properties, nameof(LoginAttemptsLimit), AccountSettingsBase.DefaultLoginAttemptsLimit);
            LoginLockDuration = Get<uint>(properties, nameof(LoginLockDuration), AccountSettingsBase.DefaultLoginLockDuration);
            CheckPasswordRepeat = Get(properties, nameof(CheckPasswordRepeat), false);
            PasswordRepeatLimit = Get<uint>(properties, nameof(PasswordRepeatLimit), AccountSettingsBase.DefaultPasswordRepeatLimit);
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            // Clearing first leaves the dictionary holding exactly the fourteen keys written
            // below. The write order differs from the read order, which does not matter for
            // dictionary keys.
            properties.Clear();
            Set(properties, nameof(UseSystemSettings), UseSystemSettings);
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
