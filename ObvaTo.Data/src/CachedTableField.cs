/*
 * Immutable pair of a field name and a group-field flag, whose ToString appends ", IsGroupField"
 * when the flag is set.
 */
namespace ObvaTo.Data
{
    internal struct CachedTableField
    {
        internal readonly string Name;
        internal readonly bool IsGroupField;

        internal CachedTableField(string name, bool isGroupField)
        {
            Name = name;
            IsGroupField = isGroupField;
        }

        public override string ToString()
        {
            return IsGroupField ? Name + ", IsGroupField" : Name;
        }
    }
}
