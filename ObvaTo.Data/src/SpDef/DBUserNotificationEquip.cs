/*
 * Links a notification rule to one piece of equipment as a row of the UserNotificationEquip table
 * and exposes it through IObjectEquip. The association on UserNotificationId fills
 * DbUserNotification.UserNotificationEquips. Both references are tagged NotNull in custom
 * metadata, and RowVersion serves optimistic locking.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotificationEquip")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserNotificationId,EquipId")]
    public class DbUserNotificationEquip : XPLiteObject, IObjectEquip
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
        /// Unique over the rule and EquipId: for example, rule 4 with equipment 9 may exist once,
        /// and adding it again fails on commit.
        /// </summary>
        [Indexed("EquipId", Unique = true, Name = "iUserNotificationEquip")]
        [Association(@"DbUserNotificationEquipReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue("UserNotificationId", ref fUserNotificationId, value); }
        }

        private DbEquip fEquipId;
        [Association(@"DbUserNotificationEquipReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue("EquipId", ref fEquipId, value); }
        }

        public DbUserNotificationEquip(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
