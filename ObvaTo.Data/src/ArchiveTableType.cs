/*
 * Pairs a TableInfo with an ArchiveTableTypeEnum value in a struct whose properties are set only
 * by its constructor.
 */
namespace ObvaTo.Data
{
    public struct ArchiveTableType
    {
        public ArchiveTableType(TableInfo tableInfo, ArchiveTableTypeEnum tableType) : this()
        {
            this.TableInfo = tableInfo;           
            TableType = tableType;
        }

        public TableInfo TableInfo { get; private set; }
        public ArchiveTableTypeEnum TableType { get; private set; }
    }
}
