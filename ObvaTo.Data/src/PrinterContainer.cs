/*
 * Holds a list of printers and a default printer, both filled from inside the assembly. The
 * internal constructor starts with an empty list, and only internal code can set the default.
 */
namespace ObvaTo.Data
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class PrinterContainer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PrinterContainer()
        {
            this.Printers = new List<PrinterInfo>();
        }

        public List<PrinterInfo> Printers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.printers;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.printers = value;
            }
        }

        /// <summary>
        /// Stays null until set, and nothing checks that it is one of the Printers entries.
        /// </summary>
        public PrinterInfo DefaultPrinter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.defaultPrinter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.defaultPrinter = value;
            }
        }

        private List<PrinterInfo> printers;
        private PrinterInfo defaultPrinter;
    }
}
