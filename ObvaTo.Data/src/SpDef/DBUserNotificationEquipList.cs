/*
 * Links a notification rule to an equipment list as a row of the UserNotificationEquipList table
 * and exposes it through IObjectEquipList. Its association on UserNotificationId fills
 * DbUserNotification.UserNotificationEquipLists. Both references are tagged NotNull, and
 * RowVersion guards concurrent saves.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotificationEquipList")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserNotificationId,EquipListId")]
    public class DbUserNotificationEquipList : XPLiteObject, IObjectEquipList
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
        /// Composite unique index on the rule and EquipListId, so a rule covers a given list at
        /// most once while one list may serve many rules.
        /// </summary>
        [Indexed("EquipListId", Unique = true, Name = "iUserNotificationEquipList")]
        [Association(@"DbUserNotificationEquipListReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue("UserNotificationId", ref fUserNotificationId, value); }
        }

        private DbEquipList fEquipListId;
        [Association(@"DbUserNotificationEquipListReferencesDbEquipList")]
        public DbEquipList EquipListId
        {
            get { return fEquipListId; }
            set { SetPropertyValue("EquipListId", ref fEquipListId, value); }
        }

        public DbUserNotificationEquipList(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
