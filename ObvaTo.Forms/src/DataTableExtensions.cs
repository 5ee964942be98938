using System;
using System.Data;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// AddColumn in the parameter names the screens use (allowNull, isPrimaryKey, isReadOnly,
    /// allowEdit, readonly); the column is made by VspDataHelper.AddColumn. The first two booleans keep the
    /// positions of VspDataHelper's (allow null, primary key).
    /// </summary>
    internal static class DataTableExtensions
    {
        public static DataColumn AddColumn(this DataTable table, string name, Type type, bool allowNull = false, bool isPrimaryKey = false, bool isReadOnly = false)
        {
            var column = VspDataHelper.AddColumn(table, name, null, type, allowNull, isPrimaryKey);
            column.ReadOnly = isReadOnly;
            return column;
        }

        public static DataColumn AddColumn(this DataTable table, string name, string caption, Type type, bool allowNull = false, bool isPrimaryKey = false, bool allowEdit = true, bool @readonly = false)
        {
            var column = VspDataHelper.AddColumn(table, name, caption, type, allowNull, isPrimaryKey);
            column.ReadOnly = !allowEdit || @readonly;
            return column;
        }
    }
}
