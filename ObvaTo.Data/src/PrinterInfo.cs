/*
 * Describes a printer by its full name, display name and printer type. It can be built directly or
 * from a DevExpress PrinterItem.
 */
using DevExpress.XtraPrinting;
using DevExpress.Xpo;



namespace ObvaTo.Data
{
    public class PrinterInfo
    {
        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public int PrinterType { get; private set; }

        public PrinterInfo(string name, string displayName, int printerType)
        {
            this.Name = name;
            this.DisplayName = displayName;
            this.PrinterType = printerType;
        }

        /// <summary>
        /// Takes the item's full name as Name and stores its PrinterType enum as an int.
        /// </summary>
        public PrinterInfo(DevExpress.Printing.PrinterItem printerItem)
            : this(printerItem.FullName, printerItem.DisplayName, (int)printerItem.PrinterType)
        {
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
