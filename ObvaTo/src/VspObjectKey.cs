using System;

namespace ObvaTo
{
    /// <summary>
    /// Ключ объекта
    /// </summary>
    public abstract class VspObjectKey: IComparable
    {
        #region functions

        /// <summary>
        /// Хэш код объекта
        /// </summary>
        /// <returns>Хэш</returns>
        public override int GetHashCode()
        {
            // Subclasses must return equal hash codes for keys that OnCompare reports as equal, or
            // dictionary lookups will miss.
            return OnGetHashCode();
        }

        /// <summary>
        /// Получить хэш объекта
        /// </summary>
        /// <returns>Хэш</returns>
        protected abstract Int32 OnGetHashCode();

        /// <summary>
        /// Проверят объекты на равенство
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>True - объекты равны</returns>
        public override bool Equals(Object obj)
        {
            // An object that is not a VspObjectKey, including null, is never equal to this key.
            if (!(obj is VspObjectKey))
            {
                return false;
            }
            return Compare(this, (VspObjectKey)obj) == 0;
        }

        #region operators

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="objectKey1">Объект-источник</param>
        /// <param name="objectKey2">Объект сравнения</param>
        private static Int32 Compare(VspObjectKey objectKey1, VspObjectKey objectKey2)
        {
            #region compare

            // This check also covers two null keys, so comparing null with null gives 0 and ==
            // returns true.
            if (ReferenceEquals(objectKey1, objectKey2))
            {
                return 0;
            }
            // A null key sorts before any non-null key.
            if (objectKey1 is null)
            {
                return -1;
            }
            if (objectKey2 is null)
            {
                return 1;
            }

            // Keys of different concrete types always compare as -1 in both directions, so sorting
            // a mix of types has no consistent order. OnCompare only ever receives a key of its
            // own type.
            if (objectKey1.GetType() != objectKey2.GetType())
            {
                return -1;
            }

            return objectKey1.OnCompare(objectKey2);

            #endregion
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator ==(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) == 0;
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator !=(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) != 0;
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator <(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) < 0;
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator <=(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) <= 0;
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator >(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) > 0;
        }

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="left">Объект-источник</param>
        /// <param name="right">Объект сравнения</param>
        public static Boolean operator >=(VspObjectKey left, VspObjectKey right)
        {
            return Compare(left, right) >= 0;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>-1, 0, 1</returns>
        public Int32 CompareTo(Object obj)
        {
            // A non-key argument, including null, returns -1 instead of throwing
            // ArgumentException.
            if (!(obj is VspObjectKey))
            {
                return -1;
            }
            return Compare(this, (VspObjectKey)obj);
        }

        #endregion

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="other">Объект для срафнения</param>
        protected abstract Int32 OnCompare(VspObjectKey other);

        #endregion
    }
}
