/*
 * Holds a speed together with a code. Equality, hashing, ordering and text all use Speed alone, so
 * two instances with equal speeds but different codes are equal. Equals and CompareTo both go
 * through the private Compare helper.
 */
using System;

namespace ObvaTo.Data
{
    public class AssvEquipSpeed : IComparable
    {
        public int Speed { get; private set; }
        public int Code { get; private set; }

        public AssvEquipSpeed(int speed, int code)
        {
            Speed = speed;
            Code = code;
        }

        public override int GetHashCode()
        {
            return Speed;
        }

        public override string ToString()
        {
            return Speed.ToString();
        }

        private static int Compare(AssvEquipSpeed obj1, AssvEquipSpeed obj2)
        {
            // Identical references, including two nulls, are equal; otherwise a null side sorts
            // before any instance.
            if (obj1 == obj2) return 0;
            if (obj1 == null) return -1;
            if (obj2 == null) return 1;

            return obj1.Speed.CompareTo(obj2.Speed);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is AssvEquipSpeed))
            {
                return false;
            }

            return Compare(this, (AssvEquipSpeed)obj) == 0;
        }

        public int CompareTo(object obj)
        {
            // Null or an object of any other type gives -1.
            if (obj is not AssvEquipSpeed prog)
            {
                return -1;
            }

            return Compare(this, prog);
        }
    }
}
