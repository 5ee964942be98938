/*
 * Turns an XPO class's table into a Table XML element for the schema snapshot. The element carries
 * the copy settings and, as children, the columns, indexes and foreign keys of classInfo.Table.
 * The class info is kept so each column can look up its matching persistent property when deciding
 * Nullable.
 */
using System.Xml.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Update
{
    public class SqlTable : SqlObject
    {
        public DBTable Table { get; private set; }
        public DataCopyModeEnum CopyMode { get; set; }
        public bool DynamicKey { get;  set; }
        public bool OnlyIsSystem { get; set; }
        /// <summary>
        /// Overrides the field name for records in the metadata; it is written only when not null.
        /// </summary>
        public string CustomFieldName { get; set; } //для записей в метаданных, переопределяет имя поля

        private XPClassInfo classInfo;
        /// <summary>
        /// The defaults are no data copy, no dynamic key and not only-system rows; callers can
        /// change them through the public setters before calling Save.
        /// </summary>
        public SqlTable(XPClassInfo classinfo)
        {
            this.classInfo = classinfo;
            this.CopyMode = DataCopyModeEnum.No;
            this.DynamicKey = false;
            this.OnlyIsSystem = false; 
            this.Table = classinfo.Table;
        }

        public override XElement Save()
        {

            XElement xelement = new XElement("Table");
            xelement.Add(new XAttribute("Name", Table.Name));
            xelement.Add(new XAttribute("CopyMode", CopyMode));
            xelement.Add(new XAttribute("DynamicKey", DynamicKey));
            xelement.Add(new XAttribute("OnlyIsSystem", OnlyIsSystem));
            if(CustomFieldName != null)
                xelement.Add(new XAttribute("CustomFieldName", CustomFieldName));
            // Children are written in a fixed order: all columns first, then indexes, then foreign
            // keys, each in the order the table's collections list them.
            foreach (DBColumn column in Table.Columns)
            {
                SqlColumn SqlColumn = new SqlColumn(classInfo, column);
                xelement.Add(SqlColumn.Save());
            }
            foreach (DBIndex index in Table.Indexes)
            {
                SqlIndex SqlIndex = new SqlIndex(index);
                xelement.Add(SqlIndex.Save());
            }
            foreach (DBForeignKey foreignKey in Table.ForeignKeys)
            {
                SqlForeignKey SqlForeignKey = new SqlForeignKey(foreignKey);
                xelement.Add(SqlForeignKey.Save());
            }
            return xelement;
        }
    }
}
