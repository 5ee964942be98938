/*
 * Links a user to an equipment list as a row of the UserEquipList table and exposes it through
 * IObjectEquipList. Each reference's association gives the matching collection on DbUser and
 * DbEquipList. The RowVersion column makes a save over a concurrently changed row fail rather than
 * overwrite it.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserEquipList")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "UserId,EquipListId")]
    public class DbUserEquipList : XPLiteObject, IObjectEquipList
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
        /// Unique over UserId and EquipListId, so one user can hold many lists but each list only
        /// once.
        /// </summary>
        [Indexed("EquipListId", Unique = true, Name = "iUserEquipList1")]
        [Association(@"DbUserEquipListReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbEquipList fEquipListId;
        [Association(@"DbUserEquipListReferencesDbEquipList")]
        public DbEquipList EquipListId
        {
            get { return fEquipListId; }
            set { SetPropertyValue("EquipListId", ref fEquipListId, value); }
        }

        public DbUserEquipList(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
