/*
 * Describes an index: its name, uniqueness, duplicate-key flag and ordered list of indexed
 * columns. It can be read from an Index element or built from an XPO DBIndex. Save writes an Index
 * element with one Column child per column, which the XML constructor reads back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo.DB;

namespace ObvaTo.Update
{
    public class SqlIndex : SqlObject
    {
        public string Name { get; private set; }

        public bool IsUnique { get; private set; }

        public bool IgnoreDuplicateKeys { get; private set; }

        public List<SqlIndexColumn> IndexedColumns { get; private set; }

        /// <summary>
        /// Name, IsUnique and IgnoreDuplicateKeys are required attributes; the column order follows
        /// the Column children.
        /// </summary>
        public SqlIndex(XElement element)
        {
            IndexedColumns = new List<SqlIndexColumn>();
            Name = element.Attribute("Name").Value;
            IsUnique = bool.Parse(element.Attribute("IsUnique").Value);
            IgnoreDuplicateKeys = bool.Parse(element.Attribute("IgnoreDuplicateKeys").Value);
            List<XElement> elements = element.Elements("Column").ToList();
            for (int i = 0; i < elements.Count; i++)
            {
                IndexedColumns.Add(new SqlIndexColumn(elements[i]));
            }
        }

        /// <summary>
        /// IgnoreDuplicateKeys is not set here, so it stays false. Each column is built from its
        /// name alone, so its Asc stays false as well.
        /// </summary>
        public SqlIndex(DBIndex index)
        {
            IndexedColumns = new List<SqlIndexColumn>();
            Name = index.Name;
            IsUnique = index.IsUnique;
            for (int i = 0; i < index.Columns.Count; i++)
            {
                IndexedColumns.Add(new SqlIndexColumn(index.Columns[i]));
            }
        }

        public override XElement Save()
        {
            XElement ret = new XElement("Index");
            ret.Add(new XAttribute("Name", Name));
            ret.Add(new XAttribute("IsUnique", IsUnique));
            ret.Add(new XAttribute("IgnoreDuplicateKeys", IgnoreDuplicateKeys));
            // Column children follow the attributes, in the same order as IndexedColumns.
            for (int i = 0; i < IndexedColumns.Count; i++)
            {
                XElement saveData = IndexedColumns[i].Save();
                ret.Add(saveData);
            }
            return ret;
        }
    }
}
