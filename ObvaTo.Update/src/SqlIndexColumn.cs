/*
 * Holds one indexed column: its name and whether it is sorted ascending. Both values are read from
 * and written to a Column element.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Update
{
    public class SqlIndexColumn : SqlObject
    {
        public string Name { get; private set; }

        public bool Asc { get; private set; }

        public SqlIndexColumn(XElement element)
        {
            Name = element.Attribute("Name").Value;
            Asc = Boolean.Parse(element.Attribute("Asc").Value);
        }

        /// <summary>
        /// Only the name is set here; Asc stays false and is saved as false.
        /// </summary>
        public SqlIndexColumn(string indexname)
        {
            Name = indexname;
        }

        public override XElement Save()
        {
            XElement xelement = new XElement("Column");
            xelement.Add(new XAttribute("Name", Name));
            xelement.Add(new XAttribute("Asc", Asc));
            return xelement;
        }
    }
}
