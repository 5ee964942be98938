/*
 * Plain settings holder for one LoRa server: a name, a network address, an operator type, and a
 * token, user name and password. Id is nullable.
 */
using ObvaTo.Data;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class LoRaServer
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string NetworkAddress { get; set; }
        public LoRaTypeEnum Operator { get; set; }
        public string Token { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
