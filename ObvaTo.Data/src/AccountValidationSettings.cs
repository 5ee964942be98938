/*
 * Account settings copied from another source, plus the passwords array kept exactly as passed in.
 */
namespace ObvaTo.Data
{
    public class AccountValidationSettings : AccountSettingsBase
    {
        public string[] Passwords { get; set; }

        public AccountValidationSettings() { }

        public AccountValidationSettings(IAccountSettings settings, string[] passwords) : base(settings)
        {
            Passwords = passwords;
        }
    }
}
