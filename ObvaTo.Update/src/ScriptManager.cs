/*
 * Turns a database project into XML. CreateDefines writes one definition per table that has a
 * matching XPO class; CreateData reads one table's rows over an open SqlConnection and serialises
 * them. Both find the class by matching the table name in VspDataHelper.XpoDictionary and skip
 * tables that have none, CreateData by returning null. CreateData picks its query from the table's
 * copy mode and loads the results into a DataTable. It then writes each row as a list of its
 * non-null column values, and in mode No it also lists the child rows that depend on each row,
 * taken from the caller's dependency list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Data.SqlClient;

namespace ObvaTo.Update
{
    public static class ScriptManager
    {
        /// <summary>
        /// Definitions follow the order of project.Tables; each SqlTable receives the four copy
        /// settings before it is saved.
        /// </summary>
        public static XElement CreateDefines(DatabaseProject project)
        {
            XElement xElementDatabaseDefines = new XElement("DatabaseDefines");
            foreach (var table in project.Tables)
            {
                var classInfo = ObvaTo.Data.VspDataHelper.XpoDictionary.Classes.Cast<DevExpress.Xpo.Metadata.XPClassInfo>().FirstOrDefault(c => c.TableName == table.Name);
                if (classInfo != null)
                {
                    var sqlTable = new SqlTable(classInfo);
                    sqlTable.CopyMode = table.CopyMode;
                    sqlTable.DynamicKey = table.DynamicKey;
                    sqlTable.OnlyIsSystem = table.OnlyIsSystem;
                    sqlTable.CustomFieldName = table.CustomFieldName;
                    xElementDatabaseDefines.Add(sqlTable.Save());
                }
            }
            return xElementDatabaseDefines;
        }
        /// <summary>
        /// Создания файла с данными таблиц базы данных.
        /// Индексы не сохраняются.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="defTable"></param>
        /// <param name="rowDependencies"></param>
        /// <returns></returns>
        public static XElement CreateData(SqlConnection connection, DefTable defTable, List<RowDependence> rowDependencies)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            var classInfo = ObvaTo.Data.VspDataHelper.XpoDictionary.Classes.Cast<DevExpress.Xpo.Metadata.XPClassInfo>().FirstOrDefault(c => c.TableName == defTable.Name);
            if (classInfo == null)
                return null;
            var dbTable = classInfo.Table;
            var dataTable = new DataTable();
            List<RowDependence> dependencies = null;
            List<int> parentsRowIds = null;

            //выбрать все необходимые данные
            var cols = dbTable.Columns;
            if (cols == null)
                return null;
            var sbColumns = new StringBuilder();
            // DateTime columns are left out of the select list, so they never appear in the
            // output; the other column names are quoted in brackets.
            for (int i = 0; i < cols.Count; i++)
            {
                if (cols[i].ColumnType == DevExpress.Xpo.DB.DBColumnType.DateTime)
                    continue;
                if (sbColumns.Length > 0)
                    sbColumns.Append(", ");
                sbColumns.Append("[" + cols[i].Name + "]");
            }
            switch (defTable.CopyMode)
            {
                case DataCopyModeEnum.All:
                case DataCopyModeEnum.IfExistParent:
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        // All and IfExistParent both read the whole table here; this method
                        // applies no parent filter.
                        cmd.CommandText = "SELECT " + sbColumns.ToString() + " FROM [" + dbTable.Name + "]";
                        dataTable.Load(cmd.ExecuteReader());
                    }
                    break;
                case DataCopyModeEnum.AllByUID:
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        cmd.CommandText = "SELECT " + sbColumns.ToString() + " FROM [" + dbTable.Name + "] WHERE UID is not null";
                        dataTable.Load(cmd.ExecuteReader());
                    }
                    // UID must be unique among the loaded rows. For example, UIDs 5, 7, 5 give
                    // three values but only two distinct ones, so the method throws.
                    var UIDs = dataTable.AsEnumerable().Select(it => it.Field<int>("UID")).ToArray();
                    if (UIDs.Length != UIDs.Distinct().Count())
                        throw new Exception("В таблице '" + defTable.Name + "' UID не уникален.");
                    break;
                case DataCopyModeEnum.AllByCustomField:
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        // Closing brackets in the custom field name are doubled so that it stays a
                        // single quoted identifier.
                        cmd.CommandText = "SELECT " + sbColumns.ToString() + " FROM [" + dbTable.Name + "] WHERE [" + defTable.CustomFieldName.Replace("]", "]]") + "] is not null";
                        dataTable.Load(cmd.ExecuteReader());
                    }
                    var fields = dataTable.AsEnumerable().Select(it => it.Field<object>(defTable.CustomFieldName)).ToArray();
                    // Values are compared with object equality, so a repeated custom field value
                    // ends the export with an exception, as for UID.
                    if (fields.Length != fields.Distinct().Count())
                        throw new Exception("В таблице '" + defTable.Name + "' " + defTable.CustomFieldName + " не уникален.");
                    break;
                case DataCopyModeEnum.No:
                    // In mode No the table is copied only as far as other rows depend on it: each
                    // distinct parent ID listed for this table in rowDependencies is fetched with
                    // its own parameterised query.
                    parentsRowIds = rowDependencies.Where(c => c.ParentTable == defTable.Name).Select(c => c.ParentRowID).Distinct().ToList();
                    // rowDependencies is read only in this mode; Enumerable.Where throws if it is
                    // null.
                    dependencies = rowDependencies.Where(c => c.ParentTable == defTable.Name).ToList();
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        cmd.CommandText = "SELECT " + sbColumns.ToString() + " FROM [" + dbTable.Name + "] WHERE ID = @ID";
                        // One command and one parameter are reused: each ID gets a new parameter
                        // value and a new reader, and all of them load into the same DataTable.
                        cmd.Parameters.Add("ID", SqlDbType.Int);
                        for (int j = 0; j < parentsRowIds.Count; j++)
                        {
                            cmd.Parameters["ID"].Value = parentsRowIds[j];
                            dataTable.Load(cmd.ExecuteReader());
                        }
                    }
                    break;
                case DataCopyModeEnum.Selected:
                case DataCopyModeEnum.SelectedByCustomField:
                    // The selected modes fetch the IDs stored in defTable.Rows, with one query per
                    // row.
                    parentsRowIds = defTable.Rows.Select(c => c.ID).ToList();
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = connection;
                        cmd.CommandText = "SELECT " + sbColumns.ToString() + " FROM [" + dbTable.Name + "] WHERE ID = @ID";
                        cmd.Parameters.Add("ID", SqlDbType.Int);
                        for (int j = 0; j < parentsRowIds.Count; j++)
                        {
                            cmd.Parameters["ID"].Value = parentsRowIds[j];
                            dataTable.Load(cmd.ExecuteReader());
                        }
                    }
                    break;
            }

            // A copy mode not handled above leaves the DataTable empty, which gives an element
            // with its attributes and no rows.
            var xTableData = new XElement("DatabaseTableData");
            xTableData.Add(new XAttribute("TableName", defTable.Name));
            xTableData.Add(new XAttribute("CopyMode", defTable.CopyMode));
            xTableData.Add(new XAttribute("OnlyIsSystem", defTable.OnlyIsSystem));
            if (!StringHelper.IsNullOrWhiteSpace(defTable.CustomFieldName))
                xTableData.Add(new XAttribute("CustomFieldName", defTable.CustomFieldName));
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // OnlyIsSystem filters rows only when the table has an IsSystem column; otherwise
                // every row is kept.
                if (defTable.OnlyIsSystem && dataTable.Columns.Contains(DatabaseProject.FieldIsSystem) && dataTable.Rows[i].Field<bool>(DatabaseProject.FieldIsSystem) == false) continue;
                var xRow = new XElement("Row");
                {
                    //Составляем зависимости
                    if (dataTable.Columns.Contains("Id"))
                    {
                        int ID = dataTable.Rows[i].Field<int>("Id");
                        // Only mode No writes dependence lists; a row with no matching
                        // dependencies still gets an empty DependenceRows element.
                        if (defTable.CopyMode == DataCopyModeEnum.No)
                        {
                            var rows = dependencies.Where(c => c.ParentRowID == ID).ToList();
                            XElement xDependenceRows = new XElement("DependenceRows");
                            for (int j = 0; j < rows.Count; j++)
                            {
                                // Each dependence names the child row and the child's column that
                                // refers to this row.
                                XElement xDependenceRow = new XElement("Row");
                                xDependenceRow.Add(new XAttribute("Table", rows[j].ChildTable));
                                xDependenceRow.Add(new XAttribute("Key", rows[j].ChildRowID));
                                xDependenceRow.Add(new XAttribute("Column", rows[j].ChildColumn));
                                xDependenceRows.Add(xDependenceRow);
                            }
                            xRow.Add(xDependenceRows);
                        }
                    }
                }
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    // Null columns are left out, so a missing Value element stands for a null
                    // column.
                    if (!dataTable.Rows[i].IsNull(j))
                    {
                        var xValue = new XElement("Value");
                        xValue.Add(new XAttribute("Name", dataTable.Columns[j].ColumnName));
                        // The type is written as the .NET type name of the column, for example
                        // System.Int32.
                        xValue.Add(new XAttribute("Type", dataTable.Columns[j].DataType));
                        // Binary data goes into CDATA as a hex string; other values go into a
                        // Value attribute in their XML text form.
                        if (dataTable.Columns[j].DataType == typeof(byte[]))
                        {
                            byte[] data = (byte[])dataTable.Rows[i][j];
                            xValue.Add(new XCData(StreamHelper.ToHexString(data)));
                        }
                        else
                            xValue.Add(new XAttribute("Value", dataTable.Rows[i][j]));
                        xRow.Add(xValue);
                    }
                }
                xTableData.Add(xRow);
            }
            return xTableData;
        }
    }
}
