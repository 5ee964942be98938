/*
 * Holds a measure unit row in table MeasureUnit with a name and an optional group id. The group
 * link is a plain nullable int rather than an XPO reference, so the mapping declares no
 * association to DbMeasureUnitGroup.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    [DevExpress.Xpo.CustomAttribute("NotNull", @"Name")]
    [DevExpress.Xpo.PersistentAttribute("MeasureUnit")]
    [System.Reflection.Obfuscation]
    public class DbMeasureUnit : DevExpress.Xpo.XPLiteObject {
        private int fId;
        int? fMeasureUnitGroupId;
        string fName;
        public DbMeasureUnit(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [DevExpress.Xpo.KeyAttribute()]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// A null value means the unit is not tied to any group.
        /// </summary>
        public int? MeasureUnitGroupId {
            get { return fMeasureUnitGroupId; }
            set { SetPropertyValue<int?>("MeasureUnitGroupId", ref fMeasureUnitGroupId, value); }
        }
        [DevExpress.Xpo.SizeAttribute(50)]
        public string Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
    }

}
