/*
 * Attaches a piece of equipment to a node as a row in table NodeEquip. The two collections reach
 * the measure schemes and scheme parameters that point at this node-equipment link. A unique index
 * over node and equipment stops the same equipment being attached twice to one node. A separate
 * index on EquipId serves lookups from the equipment side.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    /// <summary>
    /// This index covers EquipId alone. The unique index below leads with NodeId, so it does not
    /// serve queries that filter by equipment only.
    /// </summary>
    [DevExpress.Xpo.IndicesAttribute("EquipId")]
    [DevExpress.Xpo.CustomAttribute("NotNull", @"NodeId,EquipId")]
    [DevExpress.Xpo.PersistentAttribute("NodeEquip")]
    [System.Reflection.Obfuscation]
    public class DbNodeEquip : DevExpress.Xpo.XPLiteObject, IObjectEquip {
        private int fId;
        DbNode fNodeId;
        DbEquip fEquipId;
        public DbNodeEquip(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [DevExpress.Xpo.KeyAttribute(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The index is unique over NodeId and EquipId. The same equipment can still be linked to
        /// different nodes.
        /// </summary>
        [DevExpress.Xpo.IndexedAttribute("EquipId", Name = @"iNodeEquip1", Unique = true)]
        [DevExpress.Xpo.AssociationAttribute("DbNodeEquipReferencesDbNode")]
        public DbNode NodeId {
            get { return fNodeId; }
            set { SetPropertyValue<DbNode>("NodeId", ref fNodeId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbNodeEquipReferencesDbEquip")]
        public DbEquip EquipId {
            get { return fEquipId; }
            set { SetPropertyValue<DbEquip>("EquipId", ref fEquipId, value); }
        }
        /// <summary>
        /// Both collections list rows of other classes whose reference carries the matching
        /// association name, and they are loaded on first access.
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeReferencesDbNodeEquip")]
        public XPCollection<DbMeasureScheme> MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeParamReferencesDbNodeEquip")]
        public XPCollection<DbMeasureSchemeParam> MeasureSchemeParams { get { return GetCollection<DbMeasureSchemeParam>("MeasureSchemeParams"); } }
    }

}
