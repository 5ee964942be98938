/*
 * Stores one message type chosen for a notification rule in the UserNotificationMessageType table,
 * along with an integer source and a free-text Selected value. Its association fills
 * DbUserNotification.UserNotificationMessageTypes. Only the rule reference is tagged NotNull; Type
 * and Source are non-nullable ints that hold 0 on a new row. RowVersion serves optimistic locking.
 */
using DevExpress.Xpo;

using System;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotificationMessageType")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserNotificationId")]
    public class DbUserNotificationMessageType : XPLiteObject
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
        /// Unique over the rule and Type: one row per type per rule. Because Type starts at 0, two
        /// new rows saved for one rule without setting Type collide.
        /// </summary>
        [Indexed("Type", Unique = true, Name = "iUserNotificationMessageType")]
        [Association(@"DbUserNotificationMessageTypeReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue("UserNotificationId", ref fUserNotificationId, value); }
        }

        private int fType;
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue("Type", ref fType, value); }
        }

        private int fSource;
        public int Source
        {
            get { return fSource; }
            set { SetPropertyValue("Source", ref fSource, value); }
        }

        private string fSelected;
        /// <summary>
        /// Unlimited size, so the column is mapped as an unbounded text type rather than the
        /// default 100-character string.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Selected
        {
            get { return fSelected; }
            set { SetPropertyValue("Selected", ref fSelected, value); }
        }

        public DbUserNotificationMessageType(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
