/*
 * Groups a field name with three integer properties and one boolean flag into a single value type
 * whose members are internal.
 */
namespace ObvaTo.Data
{
    public struct VKT_7_NS
    {
        /// <summary>
        /// имя поля
        /// </summary>
        internal string FieldName { get; set; }

        internal int VneDiapozona { get; set; }

        internal int VneUstavki { get; set; }

        internal int NetPitania { get; set; }

        internal bool System { get; set; }
    }
}
