/*
 * Stores a metering point's properties as string name/value pairs that map one to one onto XML
 * attributes. The indexer treats null as absent: setting null removes the key and reading a
 * missing key gives null. The integer helpers convert through it, and OnFromXml and ToXml copy
 * every pair to or from an element's attributes.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension
{
    public class MeteringPointBase
    {
        public Dictionary<string, string> Data = new Dictionary<string, string>();

        /// <summary>
        /// A missing or non-numeric Id reads as 0, so 0 cannot be told apart from absent.
        /// </summary>
        public virtual int Id { get { return this.GetIntValue("Id") ?? 0; } }

        public string this[string name]
        {
            set
            {
                if (value == null)
                    this.Data.Remove(name);
                else
                    this.Data[name] = value;
            }
            get
            {
                if (!this.Data.TryGetValue(name, out string value))
                    return null;
                return value;
            }
        }

        #region CONSTRUCTORS
        public MeteringPointBase()
        {

        }
        #endregion

        #region PUBLIC_METHODS
        /// <summary>
        /// "12" gives 12; "abc", "" or a missing key gives null.
        /// </summary>
        public int? GetIntValue(string name)
        {
            return int.TryParse(this[name], out var v) ? v : (int?)null;
        }
        /// <summary>
        /// Passing null removes the key instead of storing an empty value.
        /// </summary>
        public void SetIntValue(string name, int? val)
        {
            this[name] = val != null ? val.ToString() : null;
        }
        /// <summary>
        /// Every attribute is copied by local name, overwriting keys already present. Keys not in
        /// the element stay, and child elements are ignored.
        /// </summary>
        public void OnFromXml(XElement xElement)
        {
            xElement.Attributes().ForEach(it =>
            {
                this.Data[it.Name.LocalName] = it.Value;
            });
        }
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }
        /// <summary>
        /// Adds one attribute per entry; if xElement already has an attribute of the same name,
        /// XElement.Add throws.
        /// </summary>
        public XElement ToXml(XElement xElement)
        {
            this.Data.ForEach(it => 
            {
                xElement.Add(new XAttribute(it.Key, it.Value));
            });
            return xElement;
        }
        #endregion
    }
}
