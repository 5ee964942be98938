/*
 * Wraps a single ModificationResult as the serialized text of a Data element. Reading requires
 * that element: if it is missing, Element returns null and reading Value throws.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbModifyDataResponse")]
    public class AsDbModifyDataResponse : VspContentResponse
    {
        public ModificationResult ModificationResult { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XElement("Data", XML.Serialize(ModificationResult)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            ModificationResult = XML.Deserialize<ModificationResult>(xObject.Element("Data").Value);
        }
    }
}
