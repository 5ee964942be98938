/*
 * Wraps equipment and copies its id, full name and type, either from a linked object's equipment
 * or from a DbEquip directly. Both routes go through FillData, and wrappers are ordered by
 * equipment id.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class WrapObjectEquip : WrapObject, IComparable
    {
        public new IObjectEquip Object { get => (IObjectEquip)base.Object; set => base.Object = value; }

        public int EquipId { get; set; }
        public EquipTypeDef EquipType { get; private set; }
        public string FullName { get; private set; }

        public WrapObjectEquip(IObjectEquip obj) : base(obj)
        {
            if (Object != null)
            {
                FillData(Object.EquipId);
            }
        }

        /// <summary>
        /// Has no linked object, so only the copied values are set.
        /// </summary>
        public WrapObjectEquip(DbEquip equip) : base(null)
        {
            FillData(equip);
        }

        public void FillData(DbEquip equip)
        {
            EquipId = equip.Id;
            FullName = equip.FullName;
            EquipType = EquipTypeDef.FromDb(equip.EquipTypeId);
        }

        public int CompareTo(object obj)
        {
            // A null or other-type argument gives -1.
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectEquip)obj;
            return EquipId.CompareTo(woa.EquipId);
        }
    }
}
