/*
 * User notification settings, holding only whether sound is enabled.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.User
{
    [Obfuscation(Exclude = true)]
    public class Notification
    {
        public bool Sound { get; set; }
    }
}
