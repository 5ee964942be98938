/*
 * SIP account settings: registrar, proxy and STUN servers, domain, user and authentication names,
 * and a password, plus integer thread count, protocol and expiry values whose units and codes this
 * type does not define.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class SipAccount
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string RegistrarServer { get; set; }
        public string ProxyServer { get; set; }
        public string StunServer { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string AuthenticationName { get; set; }
        public string Password { get; set; }
        public int CountThread { get; set; }
        public int Protocol { get; set; }
        public int Expires { get; set; }
    }
}
