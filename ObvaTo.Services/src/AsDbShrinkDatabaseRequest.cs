/*
 * Carries no data: both overrides add and read nothing, so the request is told apart only by its
 * content ident.
 */
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbShrinkDatabaseRequest")]
    public class AsDbShrinkDatabaseRequest : VspContentRequest
    {
        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }
}
