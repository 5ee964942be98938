/*
 * Maps one membership row of the EquipListItem table, tying a DbEquip to a DbEquipList.
 */
using DevExpress.Xpo;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("EquipListItem")]
    [Custom("NotNull", "EquipId,EquipListId")]
    public class DbEquipListItem : XPLiteObject
    {
        public DbEquipListItem(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbEquipList fEquipListId;
        /// <summary>
        /// The unique index spans EquipListId and EquipId, so a piece of equipment can appear at
        /// most once per list. The database rejects a save that repeats a pair.
        /// </summary>
        [Indexed("EquipId", Name = "iEquipListItem1", Unique = true)]
        [Association("DbEquipListItemReferencesDbEquipList")]
        public DbEquipList EquipListId
        {
            get { return fEquipListId; }
            set { SetPropertyValue(nameof(EquipListId), ref fEquipListId, value); }
        }

        DbEquip fEquipId;
        [Association("DbEquipListItemReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue(nameof(EquipId), ref fEquipId, value); }
        }
    }
}
