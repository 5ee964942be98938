/*
 * Outgoing mail server settings: host and port, whether authentication is used with the given user
 * and password, and the sender's address and display name.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class EmailData
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public bool UseAuthentication { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string SenderEmail { get; set; }
        public string SenderName { get; set; }
    }
}
