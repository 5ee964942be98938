/*
 * One chosen row of a table, given by UID and ID; -1 in either means not set.
 */
namespace ObvaTo.Update
{
    public class DefTableRow
    {
        public int UID { get; set; }
        public int ID { get; set; }
        public string CustomFieldValue { get; set; }

        public DefTableRow()
        {
            UID = -1;
            ID = -1;
        }
    }
}
