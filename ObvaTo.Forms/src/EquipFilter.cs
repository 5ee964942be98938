/*
 * Decides whether an object passes an equipment filter: it must be a DbEquip, may need a group
 * connection, and must pass the nested equipment type filter.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class EquipFilter : ObjectFilter
    {
        public bool OnlyWithConnection { get; set; }

        public EquipTypeFilter EquipType { get; private set; }

        public override bool AllowObject(object obj)
        {
            var equip = obj as DbEquip;
            if (equip == null)
            {
                return false;
            }
            // When OnlyWithConnection is set, equipment with no GroupConnectionId is rejected
            // before the type filter is consulted.
            if (OnlyWithConnection && equip.GroupConnectionId == null)
            {
                return false;
            }
            if (!EquipType.AllowObject(equip.EquipTypeId))
            {
                return false;
            }
            return true;
        }

        public EquipFilter() : base()
        {
            EquipType = new EquipTypeFilter();
        }
    }
}
