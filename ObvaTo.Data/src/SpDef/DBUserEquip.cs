/*
 * Links a user to one piece of equipment as a row of the UserEquip table and exposes the link
 * through IObjectEquip. Both references are tagged NotNull in custom metadata. RowVersion serves
 * optimistic locking, so concurrent edits of the same link are caught on save.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserEquip")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,EquipId")]
    public class DbUserEquip : XPLiteObject, IObjectEquip
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DbUser fUserId;
        /// <summary>
        /// Unique index over UserId and EquipId: adding the same user and equipment pair a second
        /// time fails on commit.
        /// </summary>
        [Indexed("EquipId", Unique = true, Name = "iUserEquip1")]
        [Association(@"DbUserEquipReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbEquip fEquipId;
        [Association(@"DbUserEquipReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue("EquipId", ref fEquipId, value); }
        }

        public DbUserEquip(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
