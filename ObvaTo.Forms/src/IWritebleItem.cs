/*
 * Writable schema item with current, start and pending values, a unit and a DoWrite flag. SetValue
 * takes a value type and a real flag that defaults to true.
 */
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public interface IWritebleItem
    {
        string Value { get; set; }
        string ValueToWrite { get; set; }
        bool DoWrite { get; set; }
        string StartValue { get; set; }
        string Unit { get; set; }

        void SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit, bool real = true);
    }
}
