/*
 * Declares a values-changed event delegate taking a sender and plain EventArgs.
 */
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Data.SymbolSchema
{
    public delegate void ValuesChangedEventHandler(object sender, System.EventArgs e);
}
