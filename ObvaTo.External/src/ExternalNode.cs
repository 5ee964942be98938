/*
 * Describes a node with an optional address, a name, a note and an integer type, and copies these
 * between a database row and XML attributes. The address is stored as its id and resolved through
 * Data.Addresses on read, so addresses must be loaded first.
 */
namespace ObvaTo.External
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    [ObvaTo.Services.VspContentIdent("Node")]
    public class ExternalNode : ExternalDataObject
    {
        public int Id { get; set; }

        public ExternalAddress Address { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Neither serialization nor OnFromObject touches this list, and nothing here initializes
        /// it, so it stays null until set from outside.
        /// </summary>
        public List<ExternalNodeEquip> NodeEquips { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            if (Address != null) { xObject.Add(new XAttribute("AddressId", Address.Id.ToString())); }
            if (Name != null) { xObject.Add(new XAttribute("Name", Name)); }
            if (Note != null) { xObject.Add(new XAttribute("Note", Note)); }
            // Type is written even when it is 0, unlike the optional attributes above.
            xObject.Add(new XAttribute("Type", Type.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;
            if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
            if ((xAttr = xObject.Attribute("AddressId")) != null) { Address = Data.Addresses[int.Parse(xAttr.Value)]; }
            if ((xAttr = xObject.Attribute("Name")) != null) { Name = xAttr.Value; }
            if ((xAttr = xObject.Attribute("Note")) != null) { Note = xAttr.Value; }
            if ((xAttr = xObject.Attribute("Type")) != null) { Type = int.Parse(xAttr.Value); }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var node = (Data.SpDef.DbNode)obj;

            Id = node.Id;
            // A null address id gives a null Address instead of a lookup.
            Address = node.AddressId != null ? (ExternalAddress)Data.UpdateObject(node.AddressId) : null;
            Name = node.Name;
            Note = node.Note;
            Type = node.Type;
        }
    }
}
