/*
 * Holds the name of one column taking part in a foreign key. It can be read from a Column element
 * or built from a plain name, and Save writes it back as a Column element with a Name attribute.
 */
using System.Xml.Linq;

namespace ObvaTo.Update
{
    public class SqlForeignKeyColumn : SqlObject
    {
        public string Name { get; private set; }

        public SqlForeignKeyColumn(XElement element)
        {
            Name = element.Attribute("Name").Value;
        }

        public SqlForeignKeyColumn(string ForeignKeyColumn)
        {
            Name = ForeignKeyColumn;
        }

        public override XElement Save()
        {
            XElement xelement = new XElement("Column");
            xelement.Add(new XAttribute("Name", Name));
            return xelement;
        }
    }
}
