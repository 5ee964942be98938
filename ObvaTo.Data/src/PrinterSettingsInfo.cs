/*
 * Holds print options that default to collated printing of one copy. Clone makes a shallow copy,
 * which fully duplicates them because both properties are value types.
 */
using System.Drawing.Printing;

namespace ObvaTo.Data
{
    public class PrinterSettingsInfo : System.ICloneable
    {
        public bool Collate { get; set; }

        public int Copies { get; set; }

        public PrinterSettingsInfo()
        {
            this.Collate = true;
            this.Copies = 1;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
