/*
 * Joins a node to a piece of equipment by id and copies that link between a database row and XML
 * attributes. On read, the node comes from Data.Nodes and the equipment from Data.Equips, so both
 * must be loaded before this object.
 */
namespace ObvaTo.External
{
    using System.Xml.Linq;

    [ObvaTo.Services.VspContentIdent("NodeEquip")]
    public class ExternalNodeEquip : ExternalDataObject
    {
        public int Id { get; set; }

        public ExternalNode Node { get; set; }

        public ExternalEquip Equip { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            if (Node != null) { xObject.Add(new XAttribute("NodeId", Node.Id.ToString())); }
            if (Equip != null) { xObject.Add(new XAttribute("EquipId", Equip.Id.ToString())); }
        }

        protected override void OnFromXml(XElement xObject)
        {
            {
                XAttribute xAttr;
                if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
                if ((xAttr = xObject.Attribute("NodeId")) != null) { Node = Data.Nodes[int.Parse(xAttr.Value)]; }
                // An equipment id that Data.Equips does not hold sets Equip to null.
                if ((xAttr = xObject.Attribute("EquipId")) != null) { Equip = Data.Equips.TryGetValue(int.Parse(xAttr.Value), out var equip) ? equip : null; }
            }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var nodeEquip = (Data.SpDef.DbNodeEquip)obj;

            Id = nodeEquip.Id;
            // Both sides are resolved through Data.UpdateObject with the row's ids as given, with
            // no null checks in between.
            Node = (ExternalNode)Data.UpdateObject(nodeEquip.NodeId);
            Equip = (ExternalEquip)Data.UpdateObject(nodeEquip.EquipId);
        }
    }
}
