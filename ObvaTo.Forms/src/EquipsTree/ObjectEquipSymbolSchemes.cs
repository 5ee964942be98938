/*
 * Tree node value for an equipment item's scheme group, shown under a fixed caption.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.EquipsTree
{
    struct ObjectEquipSymbolSchemes
    {
        public DbEquip Equip
        {
            get;
            set;
        }

        public override string ToString()
        {
            return "Мнемосхемы";
        }
    }
}
