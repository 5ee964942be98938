/*
 * Sends DML statements as a DmlStatements element holding one Item per statement, tagged with the
 * statement's runtime type name and carrying its XML.Serialize text. Reading maps the tag back to
 * InsertStatement, UpdateStatement or DeleteStatement, so each item is deserialized as its
 * concrete type in the original order.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbModifyDataRequest")]
    public class AsDbModifyDataRequest : VspContentRequest
    {
        public ModificationStatement[] DmlStatements { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            XElement xDmlStatements = new XElement("DmlStatements");

            // DmlStatements must be non-null here. The Type attribute records the concrete class
            // because the array is typed only as the base ModificationStatement.
            foreach (ModificationStatement item in DmlStatements)
            {
                XElement xItem = new XElement("Item");

                xItem.Add(new XAttribute("Type", item.GetType().Name));
                xItem.Value = XML.Serialize(item);

                xDmlStatements.Add(xItem);
            }

            xObject.Add(xDmlStatements);
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xDmlStatements = xObject.Element("DmlStatements");

            if (xDmlStatements != null)
            {
                var dmlStatements = new System.Collections.Generic.List<ModificationStatement>();

                foreach (XElement xItem in xDmlStatements.Elements("Item"))
                {
                    // Example: an UpdateStatement written as Item Type="UpdateStatement" fails
                    // this test, matches the next one and is deserialized as UpdateStatement.
                    if (xItem.Attribute("Type").Value == nameof(InsertStatement))
                    {
                        dmlStatements.Add(XML.Deserialize<InsertStatement>(xItem.Value));
                        continue;
                    }
                    if (xItem.Attribute("Type").Value == nameof(UpdateStatement))
                    {
                        dmlStatements.Add(XML.Deserialize<UpdateStatement>(xItem.Value));
                        continue;
                    }
                    if (xItem.Attribute("Type").Value == nameof(DeleteStatement))
                    {
                        dmlStatements.Add(XML.Deserialize<DeleteStatement>(xItem.Value));
                        continue;
                    }

                    // Any other ModificationStatement subclass can be written but not read back,
                    // because its tag matches none of the three names and the read fails here.
                    throw new System.InvalidCastException();
                }

                DmlStatements = dmlStatements.ToArray();
            }
        }
    }
}
