/*
 * Wraps an object linked to a measure scheme and copies the scheme id at construction when an
 * object is given. With no object, the id stays 0. CompareTo orders by that id and returns -1 for
 * a null or other-type argument.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectMeasureScheme : WrapObject, IComparable
    {
        public new IObjectMeasureScheme Object { get => (IObjectMeasureScheme)base.Object; set => base.Object = value; }

        public int MeasureSchemeId { get; set; }

        public WrapObjectMeasureScheme(IObjectMeasureScheme obj) : base(obj)
        {
            if (Object != null)
            {
                MeasureSchemeId = Object.MeasureSchemeId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectMeasureScheme)obj;
            return MeasureSchemeId.CompareTo(woa.MeasureSchemeId);
        }
    }
}
