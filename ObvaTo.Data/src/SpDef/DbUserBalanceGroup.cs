/*
 * Assigns a DbBalanceGroup to a DbUser with an int SubGroup, and exposes the row through
 * IObjectBalanceGroup so code written against that interface can use it. RowVersion is the
 * optimistic lock field.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("UserBalanceGroup"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,UserId,BalanceGroupId,SubGroup")]
    public partial class DbUserBalanceGroup : XPLiteObject, IObjectBalanceGroup
    {
        public DbUserBalanceGroup(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbUserBalanceGroup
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
        /// The unique index on UserId plus BalanceGroupId allows one row per user and balance
        /// group, so a user cannot be given the same group twice under different SubGroup values.
        /// </summary>
        [Indexed("BalanceGroupId", Name = "iUserBalanceGroup1", Unique = true), Association("DbUserBalanceGroupReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue<DbUser>(nameof(UserId), ref fUserId, value); }
        }

        DbBalanceGroup fBalanceGroupId;
        [Association("DbUserBalanceGroupReferencesDbBalanceGroup")]
        public DbBalanceGroup BalanceGroupId
        {
            get { return fBalanceGroupId; }
            set { SetPropertyValue<DbBalanceGroup>(nameof(BalanceGroupId), ref fBalanceGroupId, value); }
        }

        /// <summary>
        /// SubGroup is a plain int with no range check in this class.
        /// </summary>
        int fSubGroup;
        public int SubGroup
        {
            get { return fSubGroup; }
            set { SetPropertyValue<int>(nameof(SubGroup), ref fSubGroup, value); }
        }
    }


}
