using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Политика учетных записей пользователя (системные настройки и настройки его групп) и проверка пароля по ней.
    /// </summary>
    public static class AccountSettingsHelper
    {
        /// <summary>
        /// Системные настройки, ужесточенные настройками тех групп пользователя, что не берут системные
        /// (AccountSettingsBase.Merge(scopes, systemSettings)).
        /// </summary>
        public static IAccountSettings GetAccountSettings(DbUser user, IEnumerable<DbUserGroup> userGroups)
        {
            var session = user.Session;
            var groups = (userGroups ?? Enumerable.Empty<DbUserGroup>()).Where(it => it != null)
                .Select(it => (IAccountSettings)GroupAccountSettingsScope.FromDb(session, it)).ToList();
            return AccountSettingsBase.Merge(groups, SystemAccountSettingsScope.FromDb(session));
        }

        /// <summary>
        /// Проверка пароля пользователя; прежние пароли (для CheckPasswordRepeat) читаются из журнала его учетной записи.
        /// </summary>
        public static bool ValidatePasswordSettings(Session session, DbUser user, IAccountSettings settings, string password, out string message)
        {
            var passwords = settings.CheckPasswordRepeat
                ? UserAccountEventHelper.GetUserPasswords(session, user, settings.PasswordRepeatLimit)
                : new string[0];
            message = null;
            return ValidatePasswordSettings(new AccountValidationSettings(settings, passwords), password, ref message);
        }

        /// <summary>
        /// Проверка пароля (открытого текста) по правилам политики; error - все нарушения, по строке на каждое.
        /// Прежние пароли в settings.Passwords хранятся как хеши (CryptHelper.GetHashFromString).
        /// </summary>
        public static bool ValidatePasswordSettings(AccountValidationSettings settings, string password, ref string error)
        {
            password = password ?? string.Empty;
            var errors = new List<string>();

            if (settings.CheckPasswordLength && password.Length < settings.PasswordMinLength)
                errors.Add($"Длина пароля должна быть не менее {settings.PasswordMinLength} символов.");
            if (settings.UseUpLoLetters && !(password.Any(char.IsUpper) && password.Any(char.IsLower)))
                errors.Add("Пароль должен содержать заглавные и строчные буквы.");
            if (settings.UseDigits && !password.Any(char.IsDigit))
                errors.Add("Пароль должен содержать цифры.");
            if (settings.UseSpecialChars && !password.Any(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c)))
                errors.Add("Пароль должен содержать специальные символы.");
            if (settings.CheckPasswordRepeat && settings.Passwords != null && settings.Passwords.Length > 0)
            {
                var hash = CryptHelper.GetHashFromString(password);
                if (settings.Passwords.Contains(hash))
                    errors.Add("Пароль совпадает с одним из ранее использованных.");
            }

            if (errors.Count == 0)
                return true;
            error = string.Join(Environment.NewLine, errors);
            return false;
        }
    }
}
