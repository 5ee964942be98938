/*
 * Represents an address record that can be written to XML attributes, read back from them, or
 * filled from a DbAddress. The parent address is stored only as its Id. When reading XML, that Id
 * is looked up in the shared Data.Addresses cache, so the parent has to be loaded before any child
 * that points to it.
 */
using System.Xml.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("Address")]
    public class ExternalAddress : ExternalDataObject
    {
        public int Id { get; set; }

        public ExternalAddress Address { get; set; }

        public string Name { get; set; }
        public int Type { get; set; }
        public bool Hidden { get; set; }

        public ExternalAddress() : base()
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));

            // A null parent writes no AddressId attribute, so reading the XML back leaves Address
            // null.
            if (Address != null) xObject.Add(new XAttribute("AddressId", Address.Id.ToString()));
            if (Name != null) xObject.Add(new XAttribute("Name", Name));
            xObject.Add(new XAttribute("Type", Type.ToString()));
            xObject.Add(new XAttribute("Hidden", Hidden.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr = xObject.Attribute("Id");
            if (xAttr != null) Id = int.Parse(xAttr.Value);

            // Resolves the parent only through the cache; the parent must already be registered in
            // Data.Addresses.
            if ((xAttr = xObject.Attribute("AddressId")) != null) Address = Data.Addresses[int.Parse(xAttr.Value)];
            if ((xAttr = xObject.Attribute("Name")) != null) Name = xAttr.Value;
            if ((xAttr = xObject.Attribute("Type")) != null) Type = int.Parse(xAttr.Value);
            // bool.Parse accepts the "True"/"False" text that Hidden.ToString() writes, ignoring
            // case.
            if ((xAttr = xObject.Attribute("Hidden")) != null) Hidden = bool.Parse(xAttr.Value);
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbAddress dbObject = (DbAddress)obj;

            Id = dbObject.Id;
            // Gets the parent through Data.UpdateObject rather than the XML cache and casts the
            // result to ExternalAddress.
            Address = dbObject.AddressId != null ? (ExternalAddress)Data.UpdateObject(dbObject.AddressId) : null;
            Name = dbObject.Name;
            Type = dbObject.Type;
            Hidden = dbObject.Hidden;
        }
    }
}
