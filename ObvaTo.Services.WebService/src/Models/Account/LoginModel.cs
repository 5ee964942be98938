/*
 * Carries login form input: user name and password, plus a flag and a new password for a password
 * change.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.Account
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class LoginModel
    {
        public string User { get; set; }

        public string Password { get; set; }

        public bool ChangePassword { get; set; }

        public string NewPassword { get; set; }
    }
}
