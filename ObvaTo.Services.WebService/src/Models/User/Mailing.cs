/*
 * User mailing settings: phone and email contacts, a system-use flag, and limits on file count and
 * file size.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.User
{
    [Obfuscation(Exclude = true)]
    public class Mailing
    {
        public string Phone { get; set; }

        public string Email { get; set; }

        public bool UseSystem { get; set; }

        public int MaxFilesCount { get; set; }

        public int MaxFilesSize { get; set; }
    }
}
