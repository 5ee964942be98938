/*
 * Links a user notification to a measure-scheme group, one row per pair. It implements
 * IObjectMeasureSchemeGroup so the link can be handled alongside other measure-scheme-group links.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("UserNotificationMeasureSchemeGroup"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "UserNotificationId,MeasureSchemeGroupId")
    ]
    [System.Reflection.Obfuscation]
    public class DbUserNotificationMeasureSchemeGroup : XPLiteObject, IObjectMeasureSchemeGroup {
        int fId;
        /// <summary>
        /// The unique index covers UserNotificationId plus MeasureSchemeGroupId, so the same group
        /// cannot be added twice to one notification.
        /// </summary>
        [Indexed("MeasureSchemeGroupId", Name = "iUserNotificationMeasureSchemeGroup1", Unique = true), Association("DbUserNotificationMeasureSchemeGroupReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId {
            get { return fUserNotificationId; }
            set { SetPropertyValue<DbUserNotification>("UserNotificationId", ref fUserNotificationId, value); }
        }
        DbUserNotification fUserNotificationId;
        /// <summary>
        /// The association name must match the collection on DbMeasureSchemeGroup, which XPO fills
        /// from these rows.
        /// </summary>
        [Association("DbUserNotificationMeasureSchemeGroupReferencesDbMeasureSchemeGroup")]
        public DbMeasureSchemeGroup MeasureSchemeGroupId {
            get { return fMeasureSchemeGroupId; }
            set { SetPropertyValue<DbMeasureSchemeGroup>("MeasureSchemeGroupId", ref fMeasureSchemeGroupId, value); }
        }
        DbMeasureSchemeGroup fMeasureSchemeGroupId;

        public DbUserNotificationMeasureSchemeGroup(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [ Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
    }
}
