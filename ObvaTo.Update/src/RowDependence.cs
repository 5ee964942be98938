/*
 * Links a parent row to a child row that refers to it through ChildColumn.
 * ScriptManager.CreateData matches on the parent table and row ID and writes out the child's
 * table, row ID and column. The IDs start at -1, meaning unset.
 */
namespace ObvaTo.Update
{
    public class RowDependence
    {
        public string ParentTable { get; set; }
        public int ParentRowID { get; set; }
        public int ParentRowIDNew { get; set; }

        public string ChildTable { get; set; }
        public string ChildColumn { get; set; }
        public int ChildRowID { get; set; }
        public int ChildRowIDNew { get; set; }

        public RowDependence()
        {
            ParentRowID = -1;
            ParentRowIDNew = -1;

            ChildRowID = -1;
            ChildRowIDNew = -1;
        }
    }
}
