/*
 * Links a user notification to an address in the UserNotificationAddress table, one row per pair.
 * The unique index over both references lets an address be added to a notification only once, and
 * the database rejects a second identical link on save. Both ends are associations, so each side
 * can list these rows through its paired collection.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Persistent("UserNotificationAddress"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "UserNotificationId,AddressId")]
    public class DbUserNotificationAddress : XPLiteObject, IObjectAddress
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbUserNotification fUserNotificationId;
        /// <summary>
        /// The index columns are UserNotificationId followed by AddressId, so the index also serves
        /// lookups of all the addresses for one notification.
        /// </summary>
        [Association(@"DbUserNotificationAddressReferencesDbUserNotification"), Indexed(@"AddressId", Name="iUserNotificationAddress1", Unique=true)]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue<DbUserNotification>(nameof(UserNotificationId), ref fUserNotificationId, value); }
        }
        DbAddress fAddressId;
        [Association(@"DbUserNotificationAddressReferencesDbAddress")]
        public DbAddress AddressId
        {
            get { return fAddressId; }
            set { SetPropertyValue<DbAddress>(nameof(AddressId), ref fAddressId, value); }
        }

        public DbUserNotificationAddress(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
