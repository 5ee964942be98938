/*
 * Tree node value for an equipment item's group of sets, shown under a fixed caption.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.EquipsTree
{
    struct ObjectEquipSets
    {
        public DbEquip Equip
        {
            get;
            set;
        }

        public override string ToString()
        {
            return "Наборы";
        }
    }
}
