/*
 * Links a user notification to a node, with an integer SubGroup stored on the link. It implements
 * IObjectNode, and a unique index allows each notification-node pair only once.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("UserNotificationNode"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "RowVersion,UserNotificationId,NodeId,SubGroup")
    ]
    [System.Reflection.Obfuscation]
    public class DbUserNotificationNode : XPLiteObject, IObjectNode {
        int fId;
        /// <summary>
        /// The index spans UserNotificationId and NodeId and is unique; saving a duplicate pair
        /// fails even when SubGroup differs.
        /// </summary>
        [Indexed("NodeId", Name = "iUserNotificationNode", Unique = true), Association("DbUserNotificationNodeReferencesDbUserNotification")]
        public DbUserNotification UserNotificationId {
            get { return fUserNotificationId; }
            set { SetPropertyValue<DbUserNotification>("UserNotificationId", ref fUserNotificationId, value); }
        }
        DbUserNotification fUserNotificationId;
        [Association("DbUserNotificationNodeReferencesDbNode")]
        public DbNode NodeId {
            get { return fNodeId; }
            set { SetPropertyValue<DbNode>("NodeId", ref fNodeId, value); }
        }
        DbNode fNodeId;
        /// <summary>
        /// Plain int, so a row saved without setting it stores zero.
        /// </summary>
        public int SubGroup {
            get { return fSubGroup; }
            set { SetPropertyValue<int>("SubGroup", ref fSubGroup, value); }
        }
        int fSubGroup;

        public DbUserNotificationNode(Session session) : base(session) { }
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
