/*
 * Named group of modems with a nullable Id, reusing the same Modem settings type that SystemNode
 * lists directly.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemNode
{
    [System.Reflection.Obfuscation]
    public class Pool
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<Modem> Modems { get; set; }
    }
}
