/*
 * XPO persistent class for the UserAddress table that pairs one DbUser with one DbAddress. A
 * unique index on UserId and AddressId allows each pair only once, and both references are listed
 * in the NotNull custom attribute.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    /// <summary>
    /// Связь между пользователем и объектом учета
    /// </summary>
    [Persistent("UserAddress")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,AddressId")]
    public class DbUserAddress : XPLiteObject, IObjectAddress
    {
        private int fId;
        private DbUser fUserId;
        private DbAddress fAddressId;

        public DbUserAddress(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Key(true) makes Id a key that is generated on insert.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        /// <summary>
        /// The index covers UserId together with AddressId, so uniqueness applies to the pair, not
        /// to the user alone.
        /// </summary>
        [Indexed("AddressId", Name = "iUserAddress1", Unique = true)]
        [Association("DbUserAddressReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        [Association("DbUserAddressReferencesDbAddress")]
        public DbAddress AddressId
        {
            get { return fAddressId; }
            set { SetPropertyValue("AddressId", ref fAddressId, value); }
        }
    }
}
