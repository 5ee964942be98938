/*
 * Holds connection settings for a WMS server and round-trips them through an XML string: ToString
 * writes a WmsConnectParams element and Parse reads it back.
 */
namespace ObvaTo.Data
{
    using System.Xml.Linq;

    public class WmsConnectParams
    {
        public string ServerUri = "http://localhost:6473/ws";
        public string Layer;
        public string User;
        public string Password;

        public override string ToString()
        {
            var rootXe = new XElement("WmsConnectParams");

            rootXe.Add(new XAttribute("ServerUri", ServerUri));
            // A null Layer is written as an empty attribute, so after Parse it comes back as an
            // empty string. User and Password are written only when not blank, and Password passes
            // through CryptStringToStringUTF8 with false here and with true in Parse.
            rootXe.Add(new XAttribute("Layer", Layer ?? string.Empty));
            if (!(string.IsNullOrWhiteSpace(User)))
            {
                rootXe.Add(new XAttribute("User", User));
            }
            if (!(string.IsNullOrWhiteSpace(Password)))
            {
                rootXe.Add(new XAttribute("Password", Password.CryptStringToStringUTF8(false)));
            }

            return rootXe.ToString();
        }

        public static WmsConnectParams Parse(string Data)
        {
            // Blank input yields null instead of an object. The ServerUri and Layer attributes are
            // required, since a missing one makes .Value throw.
            if (Data.IsNullOrWhiteSpace())
            {
                return null;
            }
            var rootXe = XElement.Parse(Data);
            var obj = new WmsConnectParams();

            obj.ServerUri = rootXe.Attribute("ServerUri").Value;
            obj.Layer = rootXe.Attribute("Layer").Value;
            if (rootXe.TryGetAttributeValue("User", out string user))
            {
                obj.User = user;
            }
            if (rootXe.TryGetAttributeValue("Password", out string password))
            {
                obj.Password = password.CryptStringToStringUTF8(true);
            }

            return obj;
        }
    }
}
