/*
 * Carries a certificate record: a numeric id, a password string and a thumbprint, all as plain
 * settable properties.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.Certificate
{
    [Obfuscation]
    public class CertificateModel
    {
        public int Id { get; set; }

        public string Password { get; set; }

        public string Thumbprint { get; set; }
    }
}
