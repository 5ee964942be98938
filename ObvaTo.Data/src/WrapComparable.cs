/*
 * Wraps any IComparable so that values of mixed types can be ordered together. Values of the same
 * runtime type compare by their own CompareTo, values of different types compare by their full
 * type names, and non-wrapper objects compare the wrapper's type name against theirs. Equality
 * likewise requires the same runtime type as well as Equals.
 */
using System;

namespace ObvaTo.Data
{
    public class WrapComparable : IComparable
    {
        /// <summary>
        /// Нижележащий объект
        /// </summary>
        public IComparable Object { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="obj">Реальный объект</param>
        public WrapComparable(IComparable obj)
        {
            Object = obj ?? throw new NullReferenceException("obj");
        }

        public override bool Equals(object obj)
        {
            WrapComparable other = obj as WrapComparable;
            return other != null &&
                this.Object.GetType() == other.Object.GetType() &&
                this.Object.Equals(other.Object);
        }

        public override int GetHashCode()
        {
            return Object.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // A null argument sorts after this instance, since -1 is returned.
            if (obj == null)
            {
                return -1;
            }
            WrapComparable wrapObj = obj as WrapComparable;
            if (wrapObj != null)
            {
                var type1 = this.Object.GetType();
                var type2 = wrapObj.Object.GetType();
                if (type1 == type2)
                {
                    return this.Object.CompareTo(wrapObj.Object);
                }
                // Example: wrapping 5 and "a" compares "System.Int32" with "System.String", so the
                // number sorts first.
                return type1.FullName.CompareTo(type2.FullName);
            }
            return typeof(WrapComparable).FullName.CompareTo(obj.GetType().FullName);
        }
    }
}
