/*
 * Carries a command string and an optional argument object as XML attributes of the request
 * element. OnToXml writes them and OnFromXml reads them back, leaving a property unchanged when
 * its attribute is absent.
 */
using DevExpress.Xpo.DB;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbDoRequest")]
    public class AsDbDoRequest : VspContentRequest
    {
        public string Command { get; set; }

        public System.Object Args { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Command must be set before writing, because an XAttribute cannot take a null value.
            xObject.Add(new XAttribute("Command", Command));

            if (Args != null)
            {
                xObject.Add(new XAttribute("Args", XML.Serialize(Args)));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Command")) != null)
            {
                Command = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("Args")) != null)
            {
                Args = XML.Deserialize<object>(xAttribute.Value);
            }
        }
    }
}
