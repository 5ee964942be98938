/*
 * Makes a separate copy of an XPO DBTable description: the name and view flag, then each column,
 * the primary key, each foreign key and each index. Every item is rebuilt through its constructor
 * and added to the new table. The column lists of keys and indexes are passed to those
 * constructors as they are.
 */
namespace ObvaTo.Data
{
    using DevExpress.Xpo.DB;
    using System.Runtime.CompilerServices;

    public class DbHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DBTable CloneDbTable(DBTable table)
        {
            DBTable table2 = new DBTable(table.Name) {
                IsView = table.IsView
            };
            foreach (DBColumn column in table.Columns)
            {
                table2.Columns.Add(new DBColumn(column.Name, column.IsKey, column.DBTypeName, column.Size, column.ColumnType));
            }
            // A source table without a primary key leaves the copy's key unset.
            if (table.PrimaryKey != null)
            {
                table2.PrimaryKey = new DBPrimaryKey(table.PrimaryKey.Name, table.PrimaryKey.Columns);
            }
            foreach (DBForeignKey key in table.ForeignKeys)
            {
                table2.ForeignKeys.Add(new DBForeignKey(key.Columns, key.PrimaryKeyTable, key.PrimaryKeyTableKeyColumns));
            }
            foreach (DBIndex index in table.Indexes)
            {
                table2.Indexes.Add(new DBIndex(index.Name, index.Columns, index.IsUnique));
            }
            return table2;
        }
    }
}
