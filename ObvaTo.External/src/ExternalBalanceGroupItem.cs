/*
 * Represents one entry of a balance group: a source flag, a sub-group, and optional references to
 * a measure scheme, a measure scheme list, another balance group and a node. Each reference is
 * written as an Id attribute and looked up in the Data caches on reading. A referenced balance
 * group that is not cached yet is parsed on demand from the XML around this item. The owning group
 * is held as Parent.
 */
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("BalanceGroupItem")]
    public class ExternalBalanceGroupItem : ExternalDataObject
    {
        public int Id { get; internal set; }
        /// <summary>
        /// Returns null whenever Parent is not an ExternalBalanceGroup; the setter skips the
        /// assignment when the value is already Parent.
        /// </summary>
        public ExternalBalanceGroup ParentBalanceGroup
        {
            get
            {
                return Parent as ExternalBalanceGroup;
            }
            internal set
            {
                if (Parent != value) Parent = value;
            }
        }

        public bool IsSource { get; internal set; }
        public BalanceSubGroupEnum SubGroup { get; internal set; }

        public ExternalMeasureScheme MeasureSchemeId { get; internal set; }
        public ExternalMeasureSchemeList MeasureSchemeListId { get; internal set; }
        public ExternalBalanceGroup BalanceGroupId { get; internal set; }

        public ExternalNode NodeId { get; internal set; }

        public ExternalBalanceGroupItem() : base()
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            xObject.Add(new XAttribute("IsSource", IsSource.ToString()));
            // Stored as its integer value and cast back on reading, so an integer with no matching
            // enum member still survives the round trip.
            xObject.Add(new XAttribute("SubGroup", ((int)SubGroup).ToString()));

            if (MeasureSchemeId != null) xObject.Add(new XAttribute("MeasureSchemeId", MeasureSchemeId.Id.ToString()));

            if (MeasureSchemeListId != null) xObject.Add(new XAttribute("MeasureSchemeListId", MeasureSchemeListId.Id.ToString()));

            if (BalanceGroupId != null) xObject.Add(new XAttribute("BalanceGroupId", BalanceGroupId.Id.ToString()));

            if (NodeId != null) xObject.Add(new XAttribute("NodeId", NodeId.Id.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            // These three attributes are required: when one is missing, Attribute returns null and
            // reading .Value throws.
            Id = int.Parse(xObject.Attribute("Id").Value);
            IsSource = bool.Parse(xObject.Attribute("IsSource").Value);
            SubGroup = (BalanceSubGroupEnum)int.Parse(xObject.Attribute("SubGroup").Value);

            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("MeasureSchemeId")) != null) MeasureSchemeId = Data.MeasureSchemes[int.Parse(xAttr.Value)];

            if ((xAttr = xObject.Attribute("MeasureSchemeListId")) != null) MeasureSchemeListId = Data.MeasureSchemeLists[int.Parse(xAttr.Value)];
            
            if ((xAttr = xObject.Attribute("BalanceGroupId")) != null)
            {
                int balanceId = int.Parse(xAttr.Value);

                ExternalBalanceGroup balance;

                // Fallback for a group that has not been read yet. It walks up from the item
                // element through Items and the owning group to the element holding all groups.
                // For example, an item in group 3 that refers to group 7 finds the sibling element
                // with Id="7" there and parses it.
                if (!Data.BalanceGroups.TryGetValue(balanceId, out balance))
                {
                    XElement xBalance = xObject.Parent.Parent.Parent.Elements().FirstOrDefault(c => 
                    {
                        XAttribute a = c.Attribute("Id");
                        // int.Parse throws if any element checked before the match has a
                        // non-numeric Id.
                        return a != null && int.Parse(a.Value) == balanceId;
                    });

                    // A reference that is neither cached nor found among those elements aborts the
                    // whole read.
                    if (xBalance == null) throw new System.InvalidOperationException();

                    balance = FromXml<ExternalBalanceGroup>(Data, xBalance);
                    // The parsed group has already registered itself in its own OnFromXml; this
                    // stores it again under the same Id.
                    Data.BalanceGroups[balance.Id] = balance;
                }

                BalanceGroupId = balance;
            }

            if ((xAttr = xObject.Attribute("NodeId")) != null) NodeId = Data.Nodes[int.Parse(xAttr.Value)];
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbBalanceGroupItem dbObject = (DbBalanceGroupItem)obj;

            Id = dbObject.Id;
            // The owning group must already be in Data.BalanceGroups, keyed by the Id of the
            // database reference.
            ParentBalanceGroup = Data.BalanceGroups[dbObject.ParentBalanceGroupId.Id];
            IsSource = dbObject.IsSource;
            SubGroup = (BalanceSubGroupEnum)dbObject.SubGroup;
            MeasureSchemeId = dbObject.MeasureSchemeId != null ? Data.MeasureSchemes[dbObject.MeasureSchemeId.Id] : null;
            MeasureSchemeListId = dbObject.MeasureSchemeListId != null ? Data.MeasureSchemeLists[dbObject.MeasureSchemeListId.Id] : null;
            // Unlike the XML path, there is no on-demand load here, so the referenced group must
            // already be cached.
            BalanceGroupId = dbObject.BalanceGroupId != null ? Data.BalanceGroups[dbObject.BalanceGroupId.Id] : null;
            NodeId = dbObject.NodeId != null ? Data.Nodes[dbObject.NodeId.Id] : null;
        }
    }
}
