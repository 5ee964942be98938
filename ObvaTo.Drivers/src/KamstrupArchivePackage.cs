/*
 * Collects one batch of archive records column by column. AddCellsToRecords with table keys
 * creates one record per key and starts filling, each later call with strings appends one cell to
 * every record in order, and the call flagged as last marks the batch filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class KamstrupArchivePackage
    {
        public KamstrupArchivePackageStatus Status { get; private set; }
        public int Offset { get; }
        public int Size { get; }
        public List<KamstrupArchiveRecord> Records { get; private set; } = new List<KamstrupArchiveRecord>();
        public List<byte[]> PartsOfDates { get; private set; } = new List<byte[]>();

        public KamstrupArchivePackage(int offset, int size)
        {
            Offset = offset;
            Size = size;
        }
        /// <summary>
        /// Offset stays 0 with this constructor.
        /// </summary>
        public KamstrupArchivePackage(int size)
        {
            Size = size;
        }
        public void AddPartsOfDates(IEnumerable<byte[]> YYMMparts)
        {
            PartsOfDates = YYMMparts.ToList();
            Status = KamstrupArchivePackageStatus.Filling;
        }
        public void AddCellsToRecords(IEnumerable<TableKey> tableKeys)
        {
            Records = tableKeys.Select(key => new KamstrupArchiveRecord(key)).ToList();
            Status = KamstrupArchivePackageStatus.Filling;
        }
        public bool AddCellsToRecords(IEnumerable<string> cells, bool isLastCells = false)
        {
            // A column is rejected with false unless filling has started and the column holds
            // exactly Size cells.
            if (Status != KamstrupArchivePackageStatus.Filling || cells.Count() != Size)
                return false;

            Records = Records.Zip(cells, (r, c) =>
            {
                r.AddCell(c);
                return r;
            }).ToList();

            if (isLastCells) Status = KamstrupArchivePackageStatus.Filled;

            return true;
        }
    }
}
