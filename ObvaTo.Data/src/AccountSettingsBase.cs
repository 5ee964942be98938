/*
 * Holds one set of password and login-lock rules and combines several sets into one. The copy
 * constructor takes a snapshot of any IAccountSettings. The instance Merge then folds another set
 * into this one so the stricter value of each rule wins: flags are ORed, minimum length takes the
 * larger value, and expiry days, attempt limits and repeat limits take the smaller. The two static
 * Merge methods build a fresh copy and merge a sequence into it, starting either from the first
 * element or from the system settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class AccountSettingsBase : IAccountSettings
    {
        /// <summary>
        /// Fallbacks used when stored system settings lack a value. These are public static fields,
        /// so changing one affects every later load.
        /// </summary>
        public static uint DefaultPasswordMinLength = 8;

        public static uint DefaultPasswordExpireDays = 30;

        public static uint DefaultLoginAttemptsLimit = 2;

        public static uint DefaultPasswordRepeatLimit = 10;

        public static uint DefaultLoginLockDuration = 24;

        /// <summary>
        /// Merge never touches this flag, so a merged result keeps the value of the object it was
        /// copied from.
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

        public AccountSettingsBase() { }

        /// <summary>
        /// Copies each rule one by one. A property added to IAccountSettings must also be copied
        /// here, or copies and merges will lose it.
        /// </summary>
        public AccountSettingsBase(IAccountSettings accountSettings)
        {
            UseSystemSettings = accountSettings.UseSystemSettings;

            UseUpLoLetters = accountSettings.UseUpLoLetters;
            UseDigits = accountSettings.UseDigits;
            UseSpecialChars = accountSettings.UseSpecialChars;

            CheckPasswordLength = accountSettings.CheckPasswordLength;
            PasswordMinLength = accountSettings.PasswordMinLength;

            PasswordExpireDays = accountSettings.PasswordExpireDays;
            EnablePasswordExpire = accountSettings.EnablePasswordExpire;
            ForcePasswordChange = accountSettings.ForcePasswordChange;

            LockAccountOnFailedLogin = accountSettings.LockAccountOnFailedLogin;
            LoginAttemptsLimit = accountSettings.LoginAttemptsLimit;
            LoginLockDuration = accountSettings.LoginLockDuration;

            CheckPasswordRepeat = accountSettings.CheckPasswordRepeat;
            PasswordRepeatLimit = accountSettings.PasswordRepeatLimit;
        }

        /// <summary>
        /// Gives 0 when either duration is 0, otherwise the longer one: 24 and 48 give 48, and 0
        /// and 48 give 0.
        /// </summary>
        private uint CalcLoginLockDuration(uint d1, uint d2)
        {
            if (d1 == 0 || d2 == 0)
                return 0;

            return Math.Max(d1, d2);
        }

        /// <summary>
        /// Changes this object in place and returns it, so callers chaining merges keep mutating
        /// the same instance.
        /// </summary>
        public IAccountSettings Merge(IAccountSettings settings)
        {
            UseUpLoLetters |= settings.UseUpLoLetters;
            UseDigits |= settings.UseDigits;
            UseSpecialChars |= settings.UseSpecialChars;

            CheckPasswordLength |= settings.CheckPasswordLength;
            // Only an incoming set that checks length can raise the minimum: 8 merged with 12
            // gives 12, but the 12 is ignored if the incoming set does not check length.
            if (settings.CheckPasswordLength)
                PasswordMinLength = Math.Max(PasswordMinLength, settings.PasswordMinLength);

            // Days and the force flag are combined before EnablePasswordExpire is ORed below,
            // because the ternary must see whether this object had expiry on before the merge.
            if (settings.EnablePasswordExpire)
            {
                ForcePasswordChange |= settings.ForcePasswordChange;
                // Expiry 30 merged with 14 gives 14; a receiver without expiry takes the
                // incoming days value.
                PasswordExpireDays = EnablePasswordExpire ? Math.Min(PasswordExpireDays, settings.PasswordExpireDays) : settings.PasswordExpireDays;
            }
            EnablePasswordExpire |= settings.EnablePasswordExpire;

            // Follows the same order as expiry. With lock already on, attempts 5 and 3 give 3, and
            // the durations go through CalcLoginLockDuration; otherwise both values are taken from
            // the incoming set.
            if (settings.LockAccountOnFailedLogin)
            {
                LoginAttemptsLimit = LockAccountOnFailedLogin ? Math.Min(LoginAttemptsLimit, settings.LoginAttemptsLimit) : settings.LoginAttemptsLimit;
                LoginLockDuration = LockAccountOnFailedLogin ? CalcLoginLockDuration(LoginLockDuration, settings.LoginLockDuration) : settings.LoginLockDuration;
            }
            LockAccountOnFailedLogin |= settings.LockAccountOnFailedLogin;

            CheckPasswordRepeat |= settings.CheckPasswordRepeat;
            // The smaller repeat limit wins, so 10 and 5 give 5. The comparison uses this object's
            // limit even when this object did not check repeats.
            if (settings.CheckPasswordRepeat)
                PasswordRepeatLimit = Math.Min(PasswordRepeatLimit, settings.PasswordRepeatLimit);

            return this;
        }

        /// <summary>
        /// Returns null for an empty sequence. Except uses default equality and yields distinct
        /// items, so the first element and repeated references are skipped. The sequence is
        /// enumerated more than once.
        /// </summary>
        public static IAccountSettings Merge(IEnumerable<IAccountSettings> scopes)
        {
            var first = scopes.FirstOrDefault();

            if (first == null)
                return null;

            var res = new AccountSettingsBase(first);
            var items = scopes.Except(new[] { first });

            foreach (var item in items)
                res.Merge(item);

            return res;
        }

        /// <summary>
        /// Starts from a copy of systemSettings and merges only scopes with UseSystemSettings
        /// false; scopes that defer to the system add nothing. The result's UseSystemSettings is
        /// the one from systemSettings.
        /// </summary>
        public static IAccountSettings Merge(IEnumerable<IAccountSettings> scopes, IAccountSettings systemSettings)
        {
            var res = new AccountSettingsBase(systemSettings);
            
            foreach (var scope in scopes)
                if (!scope.UseSystemSettings)
                    res.Merge(scope);

            return res;
        }
    }
}
