/*
 * Holds the SelectedData result as serialized text in a Data element. OnFromXml needs that element
 * to be present and overwrites Result with whatever it deserializes.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbSelectDataResponse")]
    public class AsDbSelectDataResponse : VspContentResponse
    {
        public SelectedData Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XElement("Data", XML.Serialize(Result)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            Result = XML.Deserialize<SelectedData>(xObject.Element("Data").Value);
        }
    }
}
