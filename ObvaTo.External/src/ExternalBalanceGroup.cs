/*
 * Represents a named balance group and its list of items. When written to XML, the items go under
 * a nested Items element, one BalanceGroupItem element each. When read back, the group adds itself
 * to Data.BalanceGroups before it reads its items. When filled from a DbBalanceGroup, only Id and
 * Name are set.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("BalanceGroup")]
    public class ExternalBalanceGroup : ExternalDataObject
    {
        public int Id { get; private set; }

        public string Name { get; private set; }

        public List<ExternalBalanceGroupItem> Items { get; private set; }

        public ExternalBalanceGroup()
        {
            // The list is created here so the serialization methods can call Count and Add without
            // checking for null.
            Items = new List<ExternalBalanceGroupItem>();
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            if (Name != null) xObject.Add(new XAttribute("Name", Name));
            // An empty list writes no Items element, and reading such XML leaves Items empty.
            if (Items.Count > 0)
            {
                XElement xItems = new XElement("Items");
                foreach (ExternalBalanceGroupItem item in Items)
                {
                    xItems.Add(item.ToXml());
                }
                xObject.Add(xItems);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Id")) != null) Id = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("Name")) != null) Name = xAttr.Value;

            // Registers before the items are read, so an item that refers back to this group finds
            // it in the cache. Without this, the item would search for the group's element and
            // parse it again. A missing Id attribute leaves Id at 0, and the group is registered
            // under key 0.
            Data.BalanceGroups[Id] = this;

            XElement xItems = xObject.Element("Items");
            if (xItems != null)
            {
                // Each item gets this group as its parent, which is what ParentBalanceGroup
                // returns. Child elements with any other name are ignored.
                foreach (XElement xItem in xItems.Elements("BalanceGroupItem")) Items.Add(FromXml<ExternalBalanceGroupItem>(Data, xItem, this));
            }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbBalanceGroup dbObject = (DbBalanceGroup)obj;

            Id = dbObject.Id;
            // Items is not filled from the database object.
            Name = dbObject.Name;
        }
    }
}
