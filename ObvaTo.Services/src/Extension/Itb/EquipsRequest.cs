/*
 * Builds and reads the XML text of an equipment request. ToString writes a document with optional
 * Login and Password elements and an OnlyWithoutMeasurePoints attribute, and Parse turns such text
 * back into a request, returning null instead of throwing.
 */
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    public class EquipsRequest : RequestBase
    {
        public const string RootName = "EquipsRequest";

        public bool OnlyWithoutMeasurePoints = false;

        public EquipsRequest()
        {
        }

        public override string ToString()
        {
            var xmlns = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            var declaration = new XDeclaration("1.0", "utf-16", null);
            var xElement = new XElement(RootName);
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xElement.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            var xDocument = new XDocument(declaration, xElement);

            // Login and Password are written only when IsNullOrDefaultValue reports false for
            // them, so an unset credential leaves no element at all.
            if (!this.Login.IsNullOrDefaultValue())
            {
                xElement.Add(new XElement("Login", Login));
            }
            if (!this.Password.IsNullOrDefaultValue())
            {
                xElement.Add(new XElement("Password", Password));
            }
            // The flag is always written. LINQ to XML renders a bool as "true" or "false", which
            // bool.Parse in Parse reads back.
            xElement.Add(new XAttribute("OnlyWithoutMeasurePoints", OnlyWithoutMeasurePoints));
            return xDocument.ToStringWithDeclaration();
        }

        public static EquipsRequest Parse(string str)
        {
            try
            {
                var xDoc = XElement.Parse(str);
                // A root with any other name yields null rather than an exception, and so does
                // malformed text.
                if (xDoc.Name != RootName)
                {
                    return null;
                }
                var request = new EquipsRequest();
                // An empty element such as <Login/> is skipped, so Login keeps its default.
                if (!xDoc.Element("Login").IsNullOrDefaultValue() && !xDoc.Element("Login").IsEmpty)
                {
                    request.Login = xDoc.Element("Login").Value;
                }
                if (!xDoc.Element("Password").IsNullOrDefaultValue() && !xDoc.Element("Password").IsEmpty)
                {
                    request.Password = xDoc.Element("Password").Value;
                }
                if (xDoc.TryGetAttributeValue("OnlyWithoutMeasurePoints", out string hours))
                {
                    // A value bool.Parse rejects, for example "1", throws here, and the catch
                    // turns the whole result into null.
                    request.OnlyWithoutMeasurePoints = bool.Parse(hours);
                }
                return request;
            }
            catch { return null; }
        }
    }
}
