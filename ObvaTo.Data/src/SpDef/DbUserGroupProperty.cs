/*
 * Stores a named string value for a DbUserGroup and lets it be removed through the IBaseProperty
 * interface, with RowVersion as the optimistic lock field. No index is declared on UserGroupId and
 * Name, so a group may hold several properties with the same name.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserGroupProperty"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name,Value,UserGroupId")]
    public partial class DbUserGroupProperty : XPLiteObject, IBaseProperty
    {
        public DbUserGroupProperty(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserGroupProperty
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbUserGroup fUserGroupId;
        [Association("DbUserGroupPropertyReferencesDbUserGroup")]
        public DbUserGroup UserGroupId
        {
            get { return fUserGroupId; }
            set { SetPropertyValue<DbUserGroup>(nameof(UserGroupId), ref fUserGroupId, value); }
        }

        string fName;
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }

        string fValue;
        [Size(SizeAttribute.Unlimited)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
        }

        /// <summary>
        /// Inside this explicit implementation, this.Delete() calls the XPO Delete of the object
        /// and not this method, so it does not recurse.
        /// </summary>
        void IBaseProperty.Delete()
        {
            this.Delete();
        }
    }


}
