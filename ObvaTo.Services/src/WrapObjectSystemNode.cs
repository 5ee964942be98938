/*
 * Wraps an object linked to a system node and copies the node id at construction when an object is
 * given. With no object, the id stays 0. CompareTo orders by that id and returns -1 for a null or
 * other-type argument.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectSystemNode : WrapObject, IComparable
    {
        public new IObjectSystemNode Object { get => (IObjectSystemNode)base.Object; set => base.Object = value; }

        public int SystemNodeId { get; set; }

        public WrapObjectSystemNode(IObjectSystemNode obj) : base(obj)
        {
            if (Object != null)
            {
                SystemNodeId = Object.SystemNodeId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectSystemNode)obj;
            return SystemNodeId.CompareTo(woa.SystemNodeId);
        }
    }
}
