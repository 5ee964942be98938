/*
 * Call-mode dialog output, kept untyped, together with the group connections it applies to.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class GroupConnectionCallModeManagerFormResult
    {
        public object ResultData { get; set; }
        public IEnumerable<DbGroupConnection> SelectedConnections { get; set; }
    }
}
