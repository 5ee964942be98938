/*
 * Serializes a named list of equipment to and from XML, and fills its id and name from a database
 * row. On write, each equipment is stored only as an Equip child carrying its Id. On read, those
 * ids are resolved against Data.Equips, so the equipment objects must already be loaded there
 * before OnFromXml runs.
 */
namespace ObvaTo.External
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    [ObvaTo.Services.VspContentIdent("EquipList")]
    public class ExternalEquipList : ExternalDataObject
    {
        public int Id { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Starts empty in the constructor; OnFromXml appends to this list rather than replacing
        /// it.
        /// </summary>
        public List<ExternalEquip> Equips { get; private set; }

        public ExternalEquipList()
        {
            Equips = new List<ExternalEquip>();
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            if (Name != null) { xObject.Add(new XAttribute("Name", Name)); }
            // The Equips wrapper is written only for a non-empty list, so ids 3 and 7 give
            // <Equips><Equip Id="3"/><Equip Id="7"/></Equips>, while an empty list adds no child
            // element at all.
            if (Equips.Count > 0)
            {
                var xEquips = new XElement("Equips");
                foreach (var equip in Equips)
                {
                    var xEquip = new XElement("Equip");
                    xEquip.Add(new XAttribute("Id", equip.Id));
                    xEquips.Add(xEquip);
                }
                xObject.Add(xEquips);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            {
                XAttribute xAttr;
                if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
                if ((xAttr = xObject.Attribute("Name")) != null) { Name = xAttr.Value; }
            }

            var xEquips = xObject.Element("Equips");
            if (xEquips != null)
            {
                var xEquipEnumeration = xEquips.Elements("Equip");
                foreach (var xEquip in xEquipEnumeration)
                {
                    // An id missing from Data.Equips yields null, and the next line drops it along
                    // with any equipment lacking EquipType.Info, so the list read back can be
                    // shorter than the one written.
                    var equip = Data.Equips.TryGetValue(int.Parse(xEquip.Attribute("Id").Value), out var externalEquip) ? externalEquip : null;
                    if ((equip?.EquipType?.Info) != null) { Equips.Add(equip); }
                }
            }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            // Only Id and Name are copied from the row; Equips keeps whatever it already held.
            var dbEquip = (Data.SpDef.DbEquipList)obj;

            Id = dbEquip.Id;
            Name = dbEquip.Name;
        }
    }
}
