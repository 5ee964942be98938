/*
 * Links a user notification to a system node in the UserNotificationSystemNode table. The unique
 * index on both references allows each node only once per notification. Only the notification side
 * is declared as an association.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Persistent("UserNotificationSystemNode"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "UserNotificationId,SystemNodeId")]
    public class DbUserNotificationSystemNode : XPLiteObject, IObjectSystemNode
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
        /// Uniqueness applies to the pair, so the same node may still appear under different
        /// notifications.
        /// </summary>
        [Association(@"DbUserNotificationSystemNodeReferencesDbUserNotification"), Indexed(@"SystemNodeId", Name="iUserNotificationSystemNode", Unique=true)]
        public DbUserNotification UserNotificationId
        {
            get { return fUserNotificationId; }
            set { SetPropertyValue<DbUserNotification>(nameof(UserNotificationId), ref fUserNotificationId, value); }
        }
        DbSystemNode fSystemNodeId;
        /// <summary>
        /// A plain one-way reference without an Association attribute, so finding the links for a
        /// node means querying on this column rather than reading a paired collection.
        /// </summary>
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue<DbSystemNode>(nameof(SystemNodeId), ref fSystemNodeId, value); }
        }
        public DbUserNotificationSystemNode(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
