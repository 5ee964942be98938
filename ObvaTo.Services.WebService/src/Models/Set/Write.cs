/*
 * Sends SetParameter values under a Key, like Poll but without Loop, Pause or Convert.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.WebService.Models.Set
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Write
    {
        public Int64 Key { get; set; }

        public IEnumerable<SetParameter> Parameters { get; set; }
    }
}
