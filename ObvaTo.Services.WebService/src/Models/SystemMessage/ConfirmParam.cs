/*
 * Carries a sequence of integer ids, which may be null or empty when a request leaves it out.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.SystemMessage
{
    [System.Reflection.Obfuscation]
    public class ConfirmParam
    {
        public IEnumerable<int> Ids { get; set; }
    }
}
