/*
 * SMTP settings tied to a system node: a target email, server host and port, user and password,
 * and the sender's address and name.
 */
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class SmtpData
    {
        public string Email { get; set; }
        public int SystemNodeId { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// Starts at 25, the standard SMTP port, so it keeps that value when a payload leaves it
        /// out.
        /// </summary>
        public int Port { get; set; } = 25;
        public string User { get; set; }
        public string Password { get; set; }
        public string SenderEmail { get; set; }
        public string SenderName { get; set; }
    }
}
