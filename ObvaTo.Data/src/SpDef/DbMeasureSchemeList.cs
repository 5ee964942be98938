/*
 * Represents a named list of measure schemes in table MeasureSchemeList. The list holds no scheme
 * references itself. Membership lives in DbMeasureSchemeListItem rows, whose MeasureSchemeListId
 * reference pairs with MeasureSchemeListItems through the shared association name. The other
 * collections expose rows of user, report task, notification, balance group and property classes
 * that point at this list. Each collection is filled from the referencing side, so adding an
 * element to it sets that element's reference to this list.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    /// <summary>
    /// RowVersion serves as the optimistic lock column and, together with Name, is listed under
    /// NotNull in the class's custom metadata.
    /// </summary>
    [DevExpress.Xpo.OptimisticLockingAttribute("RowVersion")]
    [DevExpress.Xpo.CustomAttribute("NotNull", @"RowVersion,Name")]
    [DevExpress.Xpo.PersistentAttribute("MeasureSchemeList")]
    [System.Reflection.Obfuscation]
    public class DbMeasureSchemeList : DevExpress.Xpo.XPLiteObject, IIdProvider, INameProvider {
        private int fId;
        string fName;
        public DbMeasureSchemeList(DevExpress.Xpo.Session session)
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
        /// The Name column is limited to 80 characters.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(80)]
        public string Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
        /// <summary>
        /// Each collection pairs with a reference property that carries the same association name
        /// on the element class. GetCollection builds the collection on first access and hands back
        /// that instance afterwards.
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("DbUserMeasureSchemeListReferencesDbMeasureSchemeList")]
        public XPCollection<DbUserMeasureSchemeList> UserMeasureSchemeLists {
            get { return GetCollection<DbUserMeasureSchemeList>("UserMeasureSchemeLists"); }
        }
        /// <summary>
        /// Pairs with DbMeasureSchemeListItem.MeasureSchemeListId. Removing an item here clears
        /// that reference instead of deleting the item row.
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeListItemReferencesDbMeasureSchemeList")]
        public XPCollection<DbMeasureSchemeListItem> MeasureSchemeListItems {
            get { return GetCollection<DbMeasureSchemeListItem>("MeasureSchemeListItems"); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbReportTaskMeasureSchemeListReferencesDbMeasureSchemeList")]
        public XPCollection<DbReportTaskMeasureSchemeList> ReportTaskMeasureSchemeLists {
            get { return GetCollection<DbReportTaskMeasureSchemeList>("ReportTaskMeasureSchemeLists"); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbUserNotificationMeasureSchemeListReferencesDbMeasureSchemeList")]
        public XPCollection<DbUserNotificationMeasureSchemeList> UserNotificationMeasureSchemeLists {
            get { return GetCollection<DbUserNotificationMeasureSchemeList>("UserNotificationMeasureSchemeLists"); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbBalanceGroupItemReferencesDbMeasureSchemeList")]
        public XPCollection<DbBalanceGroupItem> BalanceGroupItems {
            get { return GetCollection<DbBalanceGroupItem>("BalanceGroupItems"); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeListPropertyReferencesDbMeasureSchemeList")]
        public XPCollection<DbMeasureSchemeListProperty> MeasureSchemeListProperties {
            get { return GetCollection<DbMeasureSchemeListProperty>("MeasureSchemeListProperties"); }
        }
    }

}
