/*
 * Wraps an object linked to a measure scheme group and copies the group id at construction when an
 * object is given. With no object, the id stays 0. CompareTo orders wrappers by that id and
 * returns -1 for a null or other-type argument.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectMeasureSchemeGroup : WrapObjectEx, IComparable
    {
        public new IObjectMeasureSchemeGroup Object { get => (IObjectMeasureSchemeGroup)base.Object; set => base.Object = value; }

        public int MeasureSchemeGroupId { get; set; }

        public WrapObjectMeasureSchemeGroup(IObjectMeasureSchemeGroup obj) : base(obj)
        {
            if (Object != null)
            {
                MeasureSchemeGroupId = Object.MeasureSchemeGroupId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectMeasureSchemeGroup)obj;
            return MeasureSchemeGroupId.CompareTo(woa.MeasureSchemeGroupId);
        }
    }
}
