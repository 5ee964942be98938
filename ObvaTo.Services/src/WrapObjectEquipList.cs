/*
 * Wraps an object linked to an equipment list and copies the list id at construction when an
 * object is given. With no object, the id stays 0. CompareTo orders by that id and returns -1 for
 * a null or other-type argument.
 */
using System;
using ObvaTo.Data;

using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class WrapObjectEquipList : WrapObject, IComparable
    {
        public new IObjectEquipList Object { get => (IObjectEquipList)base.Object; set => base.Object = value; }

        public int EquipListId { get; set; }

        public WrapObjectEquipList(IObjectEquipList obj) : base(obj)
        {
            if (Object != null)
            {
                EquipListId = Object.EquipListId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectEquipList)obj;
            return EquipListId.CompareTo(woa.EquipListId);
        }
    }
}
