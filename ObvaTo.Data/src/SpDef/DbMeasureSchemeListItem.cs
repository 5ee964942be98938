/*
 * Links one measure scheme to one measure scheme list and forms the membership rows behind
 * DbMeasureSchemeList.MeasureSchemeListItems. Both references are listed as NotNull. A unique
 * index over list and scheme keeps a scheme from appearing twice in the same list. Unlike the list
 * class, this class declares no optimistic lock column.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    [DevExpress.Xpo.CustomAttribute("NotNull", @"MeasureSchemeId,MeasureSchemeListId")]
    [DevExpress.Xpo.PersistentAttribute("MeasureSchemeListItem")]
    [System.Reflection.Obfuscation]
    public class DbMeasureSchemeListItem : DevExpress.Xpo.XPLiteObject {
        private int fId;
        DbMeasureSchemeList fMeasureSchemeListId;
        DbMeasureScheme fMeasureSchemeId;
        public DbMeasureSchemeListItem(DevExpress.Xpo.Session session)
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
        /// The index combines MeasureSchemeListId with MeasureSchemeId. A scheme can still belong
        /// to several different lists, with one row per list.
        /// </summary>
        [DevExpress.Xpo.IndexedAttribute("MeasureSchemeId", Name = @"iMeasureSchemeListItem1", Unique = true)]
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeListItemReferencesDbMeasureSchemeList")]
        public DbMeasureSchemeList MeasureSchemeListId {
            get { return fMeasureSchemeListId; }
            set { SetPropertyValue<DbMeasureSchemeList>("MeasureSchemeListId", ref fMeasureSchemeListId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeListItemReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
    }

}
