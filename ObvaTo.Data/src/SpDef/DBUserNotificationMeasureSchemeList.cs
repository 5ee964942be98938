/*
 * Links a notification rule to a measure scheme list as a row of the
 * UserNotificationMeasureSchemeList table and exposes it through IObjectMeasureSchemeList. The
 * association on UserNotificationId fills DbUserNotification.UserNotificationMeasureSchemeLists.
 * Both references are tagged NotNull in custom metadata. RowVersion serves optimistic locking, so
 * a stale save fails rather than overwriting the row.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotificationMeasureSchemeList")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserNotificationId,MeasureSchemeListId")]
    public class DbUserNotificationMeasureSchemeList : XPLiteObject, IObjectMeasureSchemeList
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DbUserNotification fUserNotificationId;
        /// <summary>
        /// Composite unique index on the rule and MeasureSchemeListId: each list can be attached to
        /// a given rule only once, though one list may serve many rules.
        /// </summary>
        [Indexed("MeasureSchemeListId", Unique = true, Name = "iUserNotificationMeasureSchemeList")]
        [Association(@"DbUserNotificationMeasureSchemeListReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue("UserNotificationId", ref fUserNotificationId, value); }
        }

        private DbMeasureSchemeList fMeasureSchemeListId;
        [Association(@"DbUserNotificationMeasureSchemeListReferencesDbMeasureSchemeList")]
        public DbMeasureSchemeList MeasureSchemeListId
        {
            get { return fMeasureSchemeListId; }
            set { SetPropertyValue("MeasureSchemeListId", ref fMeasureSchemeListId, value); }
        }

        public DbUserNotificationMeasureSchemeList(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
