/*
 * Links a user to a system node in the UserSystemNode table, with associations on both ends so
 * that each side can list its links. No unique index is declared here, so the schema itself does
 * not stop the same user and node pair from being stored twice.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Persistent("UserSystemNode"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "UserId,SystemNodeId")]
    public class DbUserSystemNode : XPLiteObject, IObjectSystemNode
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The association name pairs this reference with a collection on DbUser, and XPO keeps a
        /// loaded copy of that collection in step when this value changes.
        /// </summary>
        DbUser fUserId;
        [Association(@"DbUserSystemNodeReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }
        DbSystemNode fSystemNodeId;
        [Association(@"DbUserSystemNodeReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue<DbSystemNode>(nameof(SystemNodeId), ref fSystemNodeId, value); }
        }
        public DbUserSystemNode(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
