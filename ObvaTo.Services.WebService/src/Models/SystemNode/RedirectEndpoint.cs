/*
 * One named redirect target given as a host and a port number, with a nullable Id.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class RedirectEndpoint
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public int Port { get; set; }
        public string Host { get; set; }
    }
}
