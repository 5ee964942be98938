/*
 * Describes a drag payload of equipment items or equipment groups. DragType works out the payload
 * kind from the two arrays, which start empty rather than null.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class EquipDragData
    {
        /// <summary>
        /// Список приборов для перетаскивания.
        /// </summary>
        public DbEquip[] Equips { get; set; } = Array.Empty<DbEquip>();
        /// <summary>
        /// Список групп приборов для перетаскивания.
        /// </summary>
        public DbGroupConnection[] Groups { get; set; } = Array.Empty<DbGroupConnection>();

        public DragTypeEnum DragType
        {
            get
            {
                // Only one non-empty array yields a kind. For example, three equips and no groups
                // gives Equips, while both empty or both filled falls through to None.
                if (this.Equips.Length != 0 && this.Groups.Length == 0)
                    return DragTypeEnum.Equips;
                if (this.Equips.Length == 0 && this.Groups.Length != 0)
                    return DragTypeEnum.Groups;
                return DragTypeEnum.None;
            }
        }

        public enum DragTypeEnum
        {
            None = 0,
            Equips,
            Groups
        }
    }
}
