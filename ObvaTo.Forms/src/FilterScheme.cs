/*
 * Lets a DbScheme pass when no SystemType mask is set, or when every flag bit of its system type
 * is also set in the mask.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class FilterScheme
    {
        public SchemeSystemTypeEnum? SystemType { get; set; } = null;

        public FilterScheme() { }

        public FilterScheme(SchemeSystemTypeEnum systemType)
        {
            SystemType = systemType;
        }

        public bool AllowScheme(DbScheme dbScheme)
        {
            if (SystemType != null)
                if (!SystemType.Value.HasFlag((SchemeSystemTypeEnum)dbScheme.SystemType))
                    return false;

            return true;
        }
    }
}
