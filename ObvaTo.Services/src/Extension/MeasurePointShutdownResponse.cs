/*
 * Holds a response that gives, for each metering point, a list of shutdown periods, and moves it
 * to and from XML rooted at MeasurePointShutdownResponse. Each MeteringPoint child becomes a
 * MeteringPointTimePeriods<ShutdownPeriod>, which reads the point from the element's attributes
 * and the periods from its Period children. Writing reverses this after ResponseBase has written
 * its part. ToString differs from the request class: it wraps the element in a document with a
 * UTF-16 declaration and xsi and xsd namespace prefixes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class MeasurePointShutdownResponse : ResponseBase
    {
        public const string RootName = "MeasurePointShutdownResponse";
        #region PUBLIC_FIELDS
        /// <summary>
        /// One entry per MeteringPoint element, kept in document order.
        /// </summary>
        public List<MeteringPointTimePeriods<ShutdownPeriod>> MeteringPointShutdownList { get; set; } = new List<MeteringPointTimePeriods<ShutdownPeriod>>();
        #endregion

        #region CONSTRUCTORS
        public MeasurePointShutdownResponse()
        {
        }
        public MeasurePointShutdownResponse(XElement xElement)
        {
            this.OnFromXml(xElement);
        }
        #endregion

        #region PUBLIC_METHODS
        /// <summary>
        /// Entries are appended, so reading twice into one object duplicates them.
        /// </summary>
        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);
            xElement.Elements("MeteringPoint").ForEach(it =>
            {
                this.MeteringPointShutdownList.Add(new MeteringPointTimePeriods<ShutdownPeriod>(it));
            });
        }
        public XElement ToXml()
        {
            return ToXml(RootName);
        }
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }
        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);
            this.MeteringPointShutdownList.ForEach(it => 
            {
                xElement.Add(it.ToXml("MeteringPoint"));
            });
            return xElement;
        }
        /// <summary>
        /// Returns null on malformed text or a root with another name, instead of throwing.
        /// </summary>
        public static MeasurePointShutdownResponse Parse(string str)
        {
            try
            {
                var root = XElement.Parse(str);
                if (root.Name != RootName)
                    return null;
                return new MeasurePointShutdownResponse(root);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike ToXml, the result carries an XML declaration and the xsi/xsd prefix declarations.
        /// XDocument.ToString leaves the declaration out, so the text goes through
        /// ToStringWithDeclaration instead.
        /// </summary>
        public override string ToString()
        {
            XDeclaration dec = new XDeclaration("1.0", "utf-16", null);
            var el = ToXml(RootName);
            el.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            el.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            var doc = new XDocument(dec, el);
            return doc.ToStringWithDeclaration();
        }
        #endregion
    }
}
