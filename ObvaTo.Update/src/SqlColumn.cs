/*
 * Describes one table column for the XML schema snapshot. One constructor reads it back from a
 * Column element, and the other builds it from XPO class metadata plus a DBColumn. Save writes the
 * same attributes that the XML constructor reads, so a saved column can be loaded again.
 * MaximumLength is written and read only for the byte, byte array, char, sbyte and string column
 * types.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class SqlColumn : SqlObject
    {
        public string Name { get; private set; }

        public bool InPrimaryKey { get; private set; }

        public bool Identity { get; private set; }

        public bool Nullable { get; private set; }

        public DBColumnType SqlDataType { get; private set; }

        public int? MaximumLength { get; private set; }

        /// <summary>
        /// Every attribute except MaximumLength must be present. Boolean.Parse and Enum.Parse
        /// expect text of the form Save writes, such as "True" or a DBColumnType name like
        /// "String".
        /// </summary>
        public SqlColumn(XElement element)
        {
            Name = element.Attribute("Name").Value;
            InPrimaryKey = Boolean.Parse(element.Attribute("InPrimaryKey").Value);
            Identity = Boolean.Parse(element.Attribute("Identity").Value);
            Nullable = Boolean.Parse(element.Attribute("Nullable").Value);
            SqlDataType = (DBColumnType)Enum.Parse(typeof(DBColumnType), element.Attribute("SqlDataType").Value);
            // When the attribute is absent, MaximumLength stays null.
            if (element.Attribute("MaximumLength") != null)
            {
                MaximumLength = Int32.Parse(element.Attribute("MaximumLength").Value);
            }
        }

        public SqlColumn(XPClassInfo classInfo, DBColumn column)
        {
            // Nullable is true only when the persistent property named like the column has type
            // int?. If no property matches, FirstOrDefault returns null and Nullable is false; any
            // other nullable type also gives false.
            Nullable = (from member in classInfo.PersistentProperties.Cast<XPMemberInfo>()
                            where member.Name == column.Name
                            select member.MemberType).FirstOrDefault() == typeof(int?);
            Name = column.Name;
            Identity = column.IsIdentity;
            SqlDataType = column.ColumnType;
            InPrimaryKey = column.IsKey;
            // Size is kept only for these five types; for all others MaximumLength stays null.
            if(column.ColumnType == DBColumnType.Byte || column.ColumnType == DBColumnType.ByteArray ||
                column.ColumnType == DBColumnType.Char || column.ColumnType == DBColumnType.SByte ||
                column.ColumnType == DBColumnType.String)
            {
                MaximumLength = column.Size;
            }
        }

        public override XElement Save()
        {
            XElement xelement = new XElement("Column");
            xelement.Add(new XAttribute("Name", Name));
            xelement.Add(new XAttribute("InPrimaryKey", InPrimaryKey));
            xelement.Add(new XAttribute("Identity", Identity));
            xelement.Add(new XAttribute("Nullable", Nullable));
            xelement.Add(new XAttribute("SqlDataType", SqlDataType.ToString()));
            // This is the same five-type test as in the metadata constructor, so MaximumLength is
            // written exactly for the columns that carry a size.
            if (SqlDataType == DBColumnType.Byte || SqlDataType == DBColumnType.ByteArray ||
                SqlDataType == DBColumnType.Char || SqlDataType == DBColumnType.SByte ||
                SqlDataType == DBColumnType.String)
            {

                xelement.Add(new XAttribute("MaximumLength", MaximumLength));
            }
            return xelement;
        }
    }
}
