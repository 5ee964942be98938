/*
 * Pairs an equipment item with one of its sets as a tree node value; its hash XORs the non-null
 * references, and its display text is the set's name or a fixed label when Set is null.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.EquipsTree
{
    struct ObjectEquipSet
    {
        public DbEquip Equip
        {
            get;
            set;
        }
        public DbSet Set
        {
            get;
            set;
        }

        public override int GetHashCode()
        {
            // With both parts null the hash stays 0.
            int hash = 0;
            if (Equip != null)
            {
                hash ^= Equip.GetHashCode();
            }
            if (Set != null)
            {
                hash ^= Set.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            if (Set == null)
            {
                return "Неизвестный набор";
            }
            return Set.Name;
        }
    }
}
