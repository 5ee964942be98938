/*
 * Holds a group of measure units in table MeasureUnitGroup with a name and the id of its base
 * unit. Like DbMeasureUnit.MeasureUnitGroupId, BaseMeasureUnitId is a plain int rather than a
 * reference, so the two tables link only by matching ids.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    [DevExpress.Xpo.CustomAttribute("NotNull", @"Name,BaseMeasureUnitId")]
    [DevExpress.Xpo.PersistentAttribute("MeasureUnitGroup")]
    [System.Reflection.Obfuscation]
    public class DbMeasureUnitGroup : DevExpress.Xpo.XPLiteObject {
        private int fId;
        int fBaseMeasureUnitId;
        string fName;
        public DbMeasureUnitGroup(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// The key is not generated, so the caller must supply Id before the first save.
        /// </summary>
        [DevExpress.Xpo.KeyAttribute()]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The column is non-nullable, so every group stores a base unit id, and it reads 0 when
        /// never set.
        /// </summary>
        public int BaseMeasureUnitId {
            get { return fBaseMeasureUnitId; }
            set { SetPropertyValue<int>("BaseMeasureUnitId", ref fBaseMeasureUnitId, value); }
        }
        [DevExpress.Xpo.SizeAttribute(50)]
        public string Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
    }

}
