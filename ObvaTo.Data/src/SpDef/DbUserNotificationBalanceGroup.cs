/*
 * Assigns a DbBalanceGroup to a DbUserNotification with an int SubGroup, and exposes the row
 * through IObjectBalanceGroup. Each reference carries an XPO association name, which XPO pairs
 * with a collection of the same name on the referenced class. RowVersion is the optimistic lock
 * field.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserNotificationBalanceGroup"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,UserNotificationId,BalanceGroupId,SubGroup")]
    public partial class DbUserNotificationBalanceGroup : XPLiteObject, IObjectBalanceGroup
    {
        public DbUserNotificationBalanceGroup(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserNotificationBalanceGroup
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbUserNotification fUserNotificationId;
        /// <summary>
        /// The unique index over UserNotificationId and BalanceGroupId allows each balance group
        /// once per notification. SubGroup sits outside the index, so one notification cannot list
        /// the same group under two SubGroup values.
        /// </summary>
        [Indexed("BalanceGroupId", Name = "iUserNotificationBalanceGroup", Unique = true), Association("DbUserNotificationBalanceGroupReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue<DbUserNotification>(nameof(UserNotificationId), ref fUserNotificationId, value); }
        }

        DbBalanceGroup fBalanceGroupId;
        [Association("DbUserNotificationBalanceGroupReferencesDbBalanceGroup")]
        public DbBalanceGroup BalanceGroupId
        {
            get { return fBalanceGroupId; }
            set { SetPropertyValue<DbBalanceGroup>(nameof(BalanceGroupId), ref fBalanceGroupId, value); }
        }

        int fSubGroup;
        public int SubGroup
        {
            get { return fSubGroup; }
            set { SetPropertyValue<int>(nameof(SubGroup), ref fSubGroup, value); }
        }
    }
}
