/*
 * Contract for editors exposing a settable SchemaItem.
 */
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public interface ISchemaItemEditor
    {
        SchemaItem SchemaItem { get; set; }
    }
}
