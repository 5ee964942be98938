using System.Data;
using System;

namespace ObvaTo.Map
{
    /// <summary>
    /// Equality uses ID only, so two items of the same type with equal IDs are equal whatever their
    /// other fields.
    /// </summary>
    public class ItemT
    {
        /// <summary>
        /// ID объекта
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// True - если выбелен и нажата клавиша ctrl
        /// </summary>
        public bool InUse { get; set; }

        public object AssignObject { get; set; }

        public bool IsRemoved { get; set; }
        /// <summary>
        /// Строка источника данных
        /// </summary>
        public DataRow Row;

        public object Tag { get; set; }

        /// <summary>
        /// ID карты. Подразумевается, что данное поле будет присутствовать в базах, поэтому пусть тут будет
        /// </summary>
        public int? MID = 0;

        public int? CID = 0;

        /// <summary>
        /// Это NULL - значение. Подразумевается, что может быть сервисное значение в элементе списка
        /// </summary>
        public bool IsNullValue { get; set; }

        public DateTime? LastModifed;

        public ItemT() { }

        public ItemT(int ID)
        {
            this.ID = ID;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;
            ItemT it = (ItemT)obj;
            if (it.ID == ID)
                return true;
            return false;

        }

        /// <summary>
        /// The hash is based on ID, as Equals is, so equal items hash alike
        /// and hash-based collections treat them as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public virtual object Ident => this;

        public virtual bool IsGroup => false;

        public virtual bool Attached() { return true; }
    }
}
