/*
 * Wraps an object linked to a node within a balance sub-group and copies the node id and sub-group
 * when an object is given. CompareTo orders by node id, then by sub-group, and returns -1 for a
 * null or other-type argument.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectNode : WrapObject, IComparable
    {
        public new IObjectNode Object { get => (IObjectNode)base.Object; set => base.Object = value; }

        public int NodeId { get; set; }
        public BalanceSubGroupEnum SubGroup { get; set; }

        public WrapObjectNode(IObjectNode obj) : base(obj)
        {
            if (Object != null)
            {
                NodeId = Object.NodeId.Id;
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

            var woa = (WrapObjectNode)obj;
            var cmp = NodeId.CompareTo(woa.NodeId);
            if (cmp == 0)
            {
                cmp = SubGroup.CompareTo(woa.SubGroup);
            }
            
            return cmp;
        }
    }
}
