/*
 * Sends a flag and an array of DBTable schemas. The flag goes in an attribute, and the tables go
 * in a Tables element whose Item children carry XML.Serialize text and the runtime type name.
 * Reading restores the flag only when its attribute exists and rebuilds the table array in order,
 * accepting only items typed DBTable.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbUpdateSchemaRequest")]
    public class AsDbUpdateSchemaRequest : VspContentRequest
    {
        public bool DontCreateIfFirstTableNotExist { get; set; }

        public DBTable[] Tables { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Written through XAttribute's object conversion as lowercase true or false;
            // bool.Parse reads either case.
            xObject.Add(new XAttribute("DontCreateIfFirstTableNotExist", DontCreateIfFirstTableNotExist));

            XElement xTables = new XElement("Tables");

            // Tables must be non-null here; an empty array yields an empty Tables element and
            // reads back as an empty array.
            foreach (DBTable item in Tables)
            {
                XElement xItem = new XElement("Item");

                xItem.Add(new XAttribute("Type", item.GetType().Name));
                xItem.Value = XML.Serialize(item);

                xTables.Add(xItem);
            }

            xObject.Add(xTables);
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("DontCreateIfFirstTableNotExist")) != null)
            {
                DontCreateIfFirstTableNotExist = bool.Parse(xAttribute.Value);
            }

            XElement xTables = xObject.Element("Tables");

            if (xTables != null)
            {
                var tables = new System.Collections.Generic.List<DBTable>();

                foreach (XElement xItem in xTables.Elements("Item"))
                {
                    if (xItem.Attribute("Type").Value == nameof(DBTable))
                    {
                        tables.Add(XML.Deserialize<DBTable>(xItem.Value));
                        continue;
                    }

                    throw new System.InvalidCastException();
                }

                Tables = tables.ToArray();
            }
        }
    }
}
