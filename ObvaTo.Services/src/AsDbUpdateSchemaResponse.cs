/*
 * Returns an UpdateSchemaResult as its integer value in a Result attribute and casts it back on
 * read.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbUpdateSchemaResponse")]
    public class AsDbUpdateSchemaResponse : VspContentResponse
    {
        public UpdateSchemaResult Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Result", (int)Result));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Result")) != null)
            {
                // The cast does not check that the number names a defined member, so any integer
                // the attribute holds becomes the result.
                Result = (UpdateSchemaResult)int.Parse(xAttribute.Value);
            }
        }
    }
}
