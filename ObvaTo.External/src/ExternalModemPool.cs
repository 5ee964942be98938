/*
 * Holds a modem pool's id, name and owning system node, and converts it between a database row,
 * XML attributes and a ModemPoolDef. The system node is stored as its id and resolved through
 * Data.SystemNodes when read back.
 */
namespace ObvaTo.External
{
    using Data;
    using Data.SpDef;
    using Services;
    using System;
    using System.Xml.Linq;

    [VspContentIdent("ModemPool")]
    public class ExternalModemPool : ExternalDataObject
    {
        public int Id { get; internal set; }
        public ExternalSystemNode SystemNode { get; set; }

        public string Name { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // SystemNode is dereferenced without a check here and in ToModemPoolDef, so it must be
            // set first.
            xObject.Add(new XAttribute("SystemNodeId", SystemNode.Id.ToString()));

            if (Name != null) { xObject.Add(new XAttribute("Name", Name)); }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
            // A missing attribute leaves the current value unchanged rather than clearing it.
            if ((xAttr = xObject.Attribute("SystemNodeId")) != null) { SystemNode = Data.SystemNodes[int.Parse(xAttr.Value)]; }
            if ((xAttr = xObject.Attribute("Name")) != null) { Name = xAttr.Value; }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var dbModemPool = (DbModemPool)obj;

            Id = dbModemPool.Id;
            SystemNode = (ExternalSystemNode)Data.UpdateObject(dbModemPool.SystemNodeId);
            Name = dbModemPool.Name;
        }

        internal ModemPoolDef ToModemPoolDef() => new ModemPoolDef()
        {
            Id = Id,
            SystemNodeId = SystemNode.Id,
            Name = Name,
        };
    }
}
