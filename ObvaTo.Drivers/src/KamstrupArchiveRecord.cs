/*
 * Holds one archive row: the table key it belongs to and its cell values, kept in the order they
 * were added.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class KamstrupArchiveRecord
    {
        public TableKey TableKey { get; }
        public List<string> Cells { get; private set; } = new List<string>();

        public KamstrupArchiveRecord(TableKey tableKey)
        {
            TableKey = tableKey;
        }

        public void AddCell(string cell)
        {
            Cells.Add(cell);
        }
        public void AddCellRange(List<string> cells)
        {
            Cells.AddRange(cells);
        }
    }
}
