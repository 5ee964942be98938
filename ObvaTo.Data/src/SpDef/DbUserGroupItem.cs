/*
 * Makes a DbUser a member of a DbUserGroup, one row per membership, with both references listed in
 * the NotNull custom entry.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserGroupItem")]
    [Custom("NotNull", "UserGroupId,UserId")]
    public partial class DbUserGroupItem : XPLiteObject
    {
        public DbUserGroupItem(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserGroupItem
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbUserGroup fUserGroupId;
        /// <summary>
        /// The unique index over UserGroupId and UserId keeps a user from being added to the same
        /// group twice, while one user may still belong to several groups.
        /// </summary>
        [Indexed("UserId", Name = "iUserGroupItem", Unique = true), Association("DbUserGroupItemReferencesDbUserGroup")]
        public DbUserGroup UserGroupId
        {
            get { return fUserGroupId; }
            set { SetPropertyValue<DbUserGroup>(nameof(UserGroupId), ref fUserGroupId, value); }
        }

        DbUser fUserId;
        [Association("DbUserGroupItemReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }
    }

}
