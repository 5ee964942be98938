/*
 * Links a notification rule to a measure scheme as a row of the UserNotificationMeasureScheme
 * table and exposes it through IObjectMeasureScheme. The association on UserNotificationId fills
 * DbUserNotification.UserNotificationMeasureSchemes. Both references are tagged NotNull in custom
 * metadata. RowVersion makes a save over a row changed elsewhere fail instead of overwriting it.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotificationMeasureScheme")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserNotificationId,MeasureSchemeId")]
    public class DbUserNotificationMeasureScheme : XPLiteObject, IObjectMeasureScheme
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
        /// Unique over the rule and MeasureSchemeId, so adding the same scheme to one rule twice
        /// fails on commit, while other rules may use that scheme.
        /// </summary>
        [Indexed("MeasureSchemeId", Unique = true, Name = "iUserNotificationMeasureScheme")]
        [Association(@"DbUserNotificationMeasureSchemeReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue("UserNotificationId", ref fUserNotificationId, value); }
        }

        private DbMeasureScheme fMeasureSchemeId;
        [Association(@"DbUserNotificationMeasureSchemeReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }

        public DbUserNotificationMeasureScheme(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
