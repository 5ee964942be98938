/*
 * Returns an array of DBTable objects as a Result element with one Item child each. Each item's
 * text is its XML.Serialize output and its Type attribute is its runtime type name. Reading
 * accepts only items typed DBTable and rebuilds the array in document order.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbGetStorageTablesResponse")]
    public class AsDbGetStorageTablesResponse : VspContentResponse
    {
        public DBTable[] Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            XElement xResult = new XElement("Result");

            // Result must be non-null here; an empty array still writes an empty Result element.
            foreach (DBTable item in Result)
            {
                XElement xItem = new XElement("Item");

                xItem.Add(new XAttribute("Type", item.GetType().Name));
                xItem.Value = XML.Serialize(item);

                xResult.Add(xItem);
            }

            xObject.Add(xResult);
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xResult = xObject.Element("Result");

            if (xResult != null)
            {
                var result = new System.Collections.Generic.List<DBTable>();

                foreach (XElement xItem in xResult.Elements("Item"))
                {
                    if (xItem.Attribute("Type").Value == nameof(DBTable))
                    {
                        result.Add(XML.Deserialize<DBTable>(xItem.Value));
                        continue;
                    }

                    // An item whose Type is not exactly DBTable, such as one written from a
                    // derived class, stops the whole read here.
                    throw new System.InvalidCastException();
                }

                Result = result.ToArray();
            }
        }
    }
}
