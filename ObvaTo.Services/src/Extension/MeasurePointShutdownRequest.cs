/*
 * Holds a request that lists metering points and moves it to and from XML whose root is named
 * MeasurePointShutdownRequest. Parse checks the root name and then builds the object from the
 * element. Reading and writing both let RequestBase handle its own part first, then deal with one
 * MeteringPoint child per list entry.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class MeasurePointShutdownRequest : RequestBase
    {
        public const string RootName = "MeasurePointShutdownRequest";
        public List<MeteringPointItb> MeteringPoints { get; set; } = new List<MeteringPointItb>();

        #region CONSTRUCTORS
        public MeasurePointShutdownRequest()
        {
        }
        public MeasurePointShutdownRequest(XElement xElement)
        {
            this.OnFromXml(xElement);
        }
        #endregion

        #region PUBLIC_METHODS
        /// <summary>
        /// Base content is read first, then each direct MeteringPoint child is added in document
        /// order. Entries are appended, so a second call on the same object duplicates them.
        /// </summary>
        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);
            xElement.Elements("MeteringPoint").ForEach(xEl => 
            {
                this.MeteringPoints.Add(new MeteringPointItb(xEl));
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
        /// <summary>
        /// The base part is written first, then one MeteringPoint child per list entry in list
        /// order; the same element is returned for chaining.
        /// </summary>
        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);
            this.MeteringPoints.ForEach(meteringPoint => 
            {
                xElement.Add(meteringPoint.ToXml("MeteringPoint"));
            });
            return xElement;
        }
        /// <summary>
        /// Any parse error, or a root with a different name, gives null rather than an exception.
        /// </summary>
        public static MeasurePointShutdownRequest Parse(string str)
        {
            try
            {
                var root = XElement.Parse(str);
                if (root.Name != RootName)
                    return null;
                return new MeasurePointShutdownRequest(root);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Gives the bare element text with no XML declaration.
        /// </summary>
        public override string ToString()
        {
            return ToXml().ToString();
        }
        #endregion
    }
}
