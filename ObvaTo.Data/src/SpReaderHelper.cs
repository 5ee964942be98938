/*
 * Reads and writes an MsPresentField's value through static calls by assigning and returning its
 * Value property directly.
 */
namespace ObvaTo.Data
{
    public static class SPReaderHelper
    {
        public static void SetMeasureSchemeFieldValue(MsPresentField Field,object Value)
        {
            Field.Value=Value;
        }
        public static object GetMeasureSchemeFieldValue(MsPresentField Field)
        {
            return Field.Value;
        }
    }
}
