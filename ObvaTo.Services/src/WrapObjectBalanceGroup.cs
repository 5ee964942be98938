/*
 * Wraps an object tied to a balance group and copies the group id and sub-group when an object is
 * given. With no object, both keep their defaults.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectBalanceGroup : WrapObjectEx, IComparable
    {
        public new IObjectBalanceGroup Object { get => (IObjectBalanceGroup)base.Object; set => base.Object = value; }

        public int BalanceGroupId { get; set; }
        public BalanceSubGroupEnum SubGroup { get; set; }

        public WrapObjectBalanceGroup(IObjectBalanceGroup obj) : base(obj)
        {
            if (Object != null)
            {
                BalanceGroupId = Object.BalanceGroupId.Id;
                // The stored sub-group number is cast straight to the enum.
                SubGroup = (BalanceSubGroupEnum)Object.SubGroup;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectBalanceGroup)obj;
            // Orders by group id, then by sub-group when the ids are equal, and gives -1 for a
            // null or other-type argument.
            var cmp = BalanceGroupId.CompareTo(woa.BalanceGroupId);
            if (cmp == 0)
            {
                cmp = SubGroup.CompareTo(woa.SubGroup);
            }

            return cmp;
        }
    }
}
