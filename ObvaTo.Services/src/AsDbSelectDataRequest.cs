/*
 * Sends select statements as a Selects element with one Item per statement. Each item holds
 * XML.Serialize text and a Type attribute set to the runtime type name. Reading rebuilds the array
 * in order and accepts only the SelectStatement tag.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbSelectDataRequest")]
    public class AsDbSelectDataRequest : VspContentRequest
    {
        public SelectStatement[] Selects { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            XElement xSelects = new XElement("Selects");

            // Selects must be non-null here; an empty array produces an empty Selects element and
            // reads back as an empty array.
            foreach (SelectStatement item in Selects)
            {
                XElement xItem = new XElement("Item");

                xItem.Add(new XAttribute("Type", item.GetType().Name));
                xItem.Value = XML.Serialize(item);

                xSelects.Add(xItem);
            }

            xObject.Add(xSelects);
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xSelects = xObject.Element("Selects");

            if (xSelects != null)
            {
                var selects = new System.Collections.Generic.List<SelectStatement>();

                foreach (XElement xItem in xSelects.Elements("Item"))
                {
                    if (xItem.Attribute("Type").Value == nameof(SelectStatement))
                    {
                        selects.Add(XML.Deserialize<SelectStatement>(xItem.Value));
                        continue;
                    }

                    // A subclass of SelectStatement is tagged with its own name, so it ends the
                    // read here.
                    throw new System.InvalidCastException();
                }

                Selects = selects.ToArray();
            }
        }
    }
}
