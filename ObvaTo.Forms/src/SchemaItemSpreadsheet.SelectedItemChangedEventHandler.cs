/*
 * Declares a delegate type nested in SchemaItemSpreadsheet for handlers taking a sender and
 * ItemChangedEventArgs.
 */
using System.Windows.Forms;

using ObvaTo.Data.SymbolSchema;


namespace ObvaTo.Forms
{
    public partial class SchemaItemSpreadsheet : SchemaItemLabel, ISchemaItemWithValue, ISchemaItemWithAutoSizeCheck
    {
        /// <summary>
        /// Because it is nested, code outside the class refers to it as
        /// SchemaItemSpreadsheet.SelectedItemChangedEventHandler.
        /// </summary>
        public delegate void SelectedItemChangedEventHandler(object sender, ItemChangedEventArgs e);

    }
}
