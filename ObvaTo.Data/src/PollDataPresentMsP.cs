/*
 * Holds an Id and a row version, and converts them to and from an MsParam XML element that carries
 * both as integer attributes.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class PollDataPresentMsP
    {
        public const string XName = "MsParam";

        public int Id { get; set; }

        public int RowVersion { get; set; }

        public XElement ToXml()
        {
            var xResult = new XElement(XName);

            xResult.Add(new XAttribute("Id", Id.ToString()));
            xResult.Add(new XAttribute("RowVersion", RowVersion.ToString()));

            return xResult;
        }
        public static PollDataPresentMsP FromXml(XElement xObject)
        {
            // A wrong element name throws ArgumentException; both attributes are required, so a
            // missing one throws when its Value is read, and non-integer text makes int.Parse
            // throw.
            if (xObject.Name != XName)
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }

            return new PollDataPresentMsP
            {
                Id = int.Parse(xObject.Attribute("Id").Value),
                RowVersion = int.Parse(xObject.Attribute("RowVersion").Value),
            };
        }
    }
}
