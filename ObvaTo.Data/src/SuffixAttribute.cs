/*
 * Attribute carrying one suffix string, set when it is applied.
 */
using System;

namespace ObvaTo.Data
{
    public class SuffixAttribute : Attribute
    {
        public string Suffix { get; private set; }

        public SuffixAttribute(string suffix)
        {
            Suffix = suffix;
        }
    }
}
