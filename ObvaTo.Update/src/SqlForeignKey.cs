/*
 * Describes a foreign key as a name, the referenced table and an ordered list of its columns. It
 * can be read from a ForeignKey element or built from an XPO DBForeignKey. Save writes a
 * ForeignKey element with one Column child per column, in list order, which the XML constructor
 * reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo.DB;

namespace ObvaTo.Update
{
    public class SqlForeignKey : SqlObject
    {
        public string Name { get; private set; }

        public string ReferencedTable { get; private set; }

        public List<SqlForeignKeyColumn> ForeignKeyColumns { get; private set; }

        /// <summary>
        /// Name and ReferencedTable attributes are required; each Column child becomes one
        /// SqlForeignKeyColumn, keeping document order.
        /// </summary>
        public SqlForeignKey(XElement element)
        {
            ForeignKeyColumns = new List<SqlForeignKeyColumn>();
            Name = element.Attribute("Name").Value;
            ReferencedTable = element.Attribute("ReferencedTable").Value;
            List<XElement> elements = element.Elements("Column").ToList();
            for (int i = 0; i < elements.Count; i++)
            {
                ForeignKeyColumns.Add(new SqlForeignKeyColumn(elements[i]));
            }
        }

        public SqlForeignKey(DBForeignKey foreignKey)
        {
            ForeignKeyColumns = new List<SqlForeignKeyColumn>();
            // A null key name is stored as an empty string, so Save always has a value for the
            // Name attribute.
            if (foreignKey.Name != null)
            {
                Name = foreignKey.Name;
            }
            else
            {
                Name = "";
            }
            // PrimaryKeyTable, the table the key points to, becomes ReferencedTable.
            ReferencedTable = foreignKey.PrimaryKeyTable;
            // Both the count and the names come from the key's own Columns.
            for (int i = 0; i < foreignKey.Columns.Count; i++)
            {
                ForeignKeyColumns.Add(new SqlForeignKeyColumn(foreignKey.Columns[i]));
            }
        }

        public override XElement Save()
        {
            XElement xelement = new XElement("ForeignKey");
            xelement.Add(new XAttribute("Name", Name));
            xelement.Add(new XAttribute("ReferencedTable", ReferencedTable));
            // Column children are added after the attributes, in the same order as
            // ForeignKeyColumns.
            for (int i = 0; i < ForeignKeyColumns.Count; i++)
            {
                xelement.Add(ForeignKeyColumns[i].Save());
            }
            return xelement;
        }
    }
}
