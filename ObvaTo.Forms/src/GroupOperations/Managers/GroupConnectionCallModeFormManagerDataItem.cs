/*
 * Per-connection data item holding a group flag and connection type information.
 */
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class GroupConnectionCallModeFormManagerDataItem
    {
        public bool IsGroup { get; set; }
        public ConnectionTypeInfo ConnTypeInfo { get; set; }
    }
}
