/*
 * Returns one boolean as a Result attribute; the result is left unchanged on read when the
 * attribute is absent.
 */
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbShrinkDatabaseResponse")]
    public class AsDbShrinkDatabaseResponse : VspContentResponse
    {
        public bool Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // XAttribute writes the bool as lowercase true or false, which bool.Parse accepts
            // because it ignores case.
            xObject.Add(new XAttribute("Result", Result));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Result")) != null)
            {
                Result = bool.Parse(xAttribute.Value);
            }
        }
    }
}
