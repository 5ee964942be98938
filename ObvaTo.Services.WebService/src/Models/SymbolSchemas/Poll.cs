/*
 * Requests symbol schema Parameter values under an Int64 Key with Loop and Pause settings, but no
 * Convert flag unlike Set.Poll.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.WebService.Models.SymbolSchemas
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Poll
    {
        public Int64 Key { get; set; }

        public Boolean Loop { get; set; }

        public Int32 Pause { get; set; }

        public IEnumerable<Parameter> Parameters { get; set; }
    }
}
