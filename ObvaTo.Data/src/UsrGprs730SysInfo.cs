/*
 * Identifies a USR GPRS 730 connection adapter by AdapterId, gives the key for looking up that
 * adapter, and round-trips it through an XmlName element with one AdapterId child.
 */
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Adapters;

using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// USR GPRS 730 adapter system information.
    /// </summary>
    public class UsrGprs730SysInfo : AdapterSysInfo
    {
        public const string XmlName = "UsrGprs730SysInfo";

        public string AdapterId = String.Empty;

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.UsrGprs730, AdapterId, null);
        }

        public XElement ToXml()
        {
            var xObject = new XElement(XmlName);
            
            xObject.Add(new XElement(nameof(AdapterId), AdapterId.ToString()));

            return xObject;
        }

        public static UsrGprs730SysInfo FromXml(XElement xObject)
        {
            // A null element, or one with another name, throws ArgumentException carrying that
            // element's local name.
            if (xObject?.Name != XmlName)
                throw new ArgumentException(xObject?.Name.LocalName);

            // The AdapterId child must be present, or the Value access throws.
            return new UsrGprs730SysInfo
            {
                AdapterId = xObject.Element(nameof(AdapterId))!.Value,
            };
        }
    }
}
