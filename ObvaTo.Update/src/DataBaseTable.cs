/*
 * Loads one table's rows from an XML data file into memory. LoadFromFile creates the table and
 * calls LoadData. LoadData reads the root's CopyMode and optional CustomFieldName attributes, then
 * turns each Row's Value children into entries keyed by column name, each parsed into the type its
 * Type attribute names. A reload keeps the earlier CustomFieldName when the file lacks that
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Update
{
    /// <summary>
    /// Row data of one table loaded from a Name.dbtd file in a directory.
    /// </summary>
    public class DataBaseTable
    {
        public string Name { get; private set; }
        public List<DataBaseTableRow> Rows { get; private set; }
        /// <summary>
        /// Stays No until LoadData replaces it with the file's CopyMode attribute.
        /// </summary>
        public DataCopyModeEnum CopyMode { get; set; }
        public string CustomFieldName { get; set; }
        public bool IsDone { get; set; }

        public DataBaseTable(string name)
        {
            Name = name;
            Rows = new List<DataBaseTableRow>();
            CopyMode = DataCopyModeEnum.No;
            CustomFieldName = null;
            IsDone = false;
        }

        internal void LoadData(string dirPath)
        {
            // The path is the normalized directory plus Name plus ".dbtd", e.g. "Meter" gives
            // "Meter.dbtd".
            var element = System.Xml.Linq.XElement.Load(VspUtils.NormalizePath(dirPath, true) + Name + "." + DatabaseProject.TableDataExtension);
            // Clearing first makes a second LoadData call replace the rows instead of appending to
            // them.
            Rows.Clear();
            // A missing CopyMode attribute throws on .Value, and a text naming no enum member
            // makes Enum.Parse throw.
            CopyMode = (DataCopyModeEnum)System.Enum.Parse(typeof(DataCopyModeEnum), element.Attribute("CopyMode").Value);
            if (element.Attribute("CustomFieldName") != null)
                CustomFieldName = element.Attribute("CustomFieldName").Value;
            List<XElement> xRows = element.Elements("Row").ToList();
            for (int i = 0; i < xRows.Count; i++)
            {
                var item = new DataBaseTableRow();
                List<XElement> xValues = xRows[i].Elements("Value").ToList();
                for (int j = 0; j < xValues.Count; j++)
                {
                    string key = xValues[j].Attribute("Name").Value;
                    // Binary values are hex text in the element (as ScriptManager.CreateData writes
                    // them); other types are parsed into the stored type, e.g. "System.Int64"
                    // gives a long and "System.Guid" a Guid.
                    Type type = Type.GetType(xValues[j].Attribute("Type").Value);
                    // An unresolvable type name gives null here, which sends the value to the last
                    // branch, where Convert.ChangeType throws.
                    if (type == typeof(string))
                        item.Values.Add(key, xValues[j].Attribute("Value").Value);
                    else if (type == typeof(bool))
                        item.Values.Add(key, bool.Parse(xValues[j].Attribute("Value").Value));
                    else if (type == typeof(double))
                        item.Values.Add(key, StringHelper.StringToDouble(xValues[j].Attribute("Value").Value));
                    else if (type == typeof(float))
                        item.Values.Add(key, StringHelper.StringToFloat(xValues[j].Attribute("Value").Value));
                    else if (type == typeof(Guid))
                        item.Values.Add(key, new Guid(xValues[j].Attribute("Value").Value));
                    else if (type == typeof(byte[]))
                        item.Values.Add(key, StreamHelper.ToBytes(xValues[j].Value));
                    else
                        item.Values.Add(key, Convert.ChangeType(xValues[j].Attribute("Value").Value, type, CultureInfo.InvariantCulture));
                }
                Rows.Add(item);
            }
        }

        /// <summary>
        /// The name is set before loading because LoadData builds the file path from it.
        /// </summary>
        public static DataBaseTable LoadFromFile(string dirPath, string tableName)
        {
            var result = new DataBaseTable(tableName);
            result.LoadData(dirPath);
            return result;
        }
    }
}
