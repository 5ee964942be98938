/*
 * Groups SetParameter entries under an Int64 Key, together with Loop, Pause and Convert settings.
 * Write uses the same Key and parameter shape without these settings.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.WebService.Models.Set
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Poll
    {
        public Int64 Key { get; set; }

        public Boolean Loop { get; set; }

        public Int32 Pause { get; set; }

        public Boolean Convert { get; set; }

        public IEnumerable<SetParameter> Parameters { get; set; }
    }
}
