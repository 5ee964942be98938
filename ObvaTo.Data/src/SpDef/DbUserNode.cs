/*
 * Assigns a DbNode to a DbUser with an int SubGroup and exposes the row through IObjectNode.
 * UserId, NodeId and SubGroup are in the NotNull custom entry, and RowVersion is the optimistic
 * lock field.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserNode"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,NodeId,SubGroup")]
    public partial class DbUserNode : XPLiteObject, IObjectNode
    {
        public DbUserNode(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserNode
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbUser fUserId;
        /// <summary>
        /// Uniqueness covers only UserId and NodeId, not SubGroup, so a user cannot hold the same
        /// node under two different SubGroup values.
        /// </summary>
        [Indexed("NodeId", Name = "iUserNode1", Unique = true), Association("DbUserNodeReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }

        DbNode fNodeId;
        [Association("DbUserNodeReferencesDbNode")]
        public DbNode NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue<DbNode>(nameof(NodeId), ref fNodeId, value); }
        }

        int fSubGroup;
        public int SubGroup
        {
            get { return fSubGroup; }
            set { SetPropertyValue<int>(nameof(SubGroup), ref fSubGroup, value); }
        }
    }


}
