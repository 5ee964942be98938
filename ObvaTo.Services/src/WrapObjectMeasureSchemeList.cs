/*
 * Wraps an object linked to a measure scheme list and copies the list id at construction when an
 * object is given. With no object, the id stays 0. CompareTo orders wrappers by that id and
 * returns -1 for a null or other-type argument.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{

    public class WrapObjectMeasureSchemeList : WrapObjectEx, IComparable
    {
        public new IObjectMeasureSchemeList Object { get => (IObjectMeasureSchemeList)base.Object; set => base.Object = value; }

        public int MeasureSchemeListId { get; set; }

        public WrapObjectMeasureSchemeList(IObjectMeasureSchemeList obj) : base(obj)
        {
            if (Object != null)
            {
                MeasureSchemeListId = Object.MeasureSchemeListId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectMeasureSchemeList)obj;
            return MeasureSchemeListId.CompareTo(woa.MeasureSchemeListId);
        }
    }
}
