/*
 * Persists a named user group with an int Code and exposes three collections of rows that
 * reference it: member items, properties and notifications. XPO fills each collection from the
 * reference on the other class that carries the same Association name. Setting that reference to
 * this group in the same session makes the row appear in the matching collection here.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserGroup"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name")]
    public partial class DbUserGroup : XPLiteObject
    {
        public DbUserGroup(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserGroup
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        string fName;
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }

        /// <summary>
        /// Code has no index or uniqueness rule in this class, so two groups may share a Code.
        /// </summary>
        int fCode;
        public int Code
        {
            get { return fCode; }
            set { SetPropertyValue<int>(nameof(Code), ref fCode, value); }
        }

        [Association("DbUserGroupItemReferencesDbUserGroup")]
        public XPCollection<DbUserGroupItem> UserGroupItems { get { return GetCollection<DbUserGroupItem>(nameof(UserGroupItems)); } }

        [Association("DbUserGroupPropertyReferencesDbUserGroup")]
        public XPCollection<DbUserGroupProperty> UserGroupProperties { get { return GetCollection<DbUserGroupProperty>(nameof(UserGroupProperties)); } }

        [Association("DbUserNotificationReferencesDbUserGroup")]
        public XPCollection<DbUserNotification> UserNotifications { get { return GetCollection<DbUserNotification>(nameof(UserNotifications)); } }
    }

}
