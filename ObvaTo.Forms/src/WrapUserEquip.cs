using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Wraps one DbUserEquip row, linking a user to a single piece of equipment; EquipId is kept
    /// apart from the database object so a new, unsaved entry can still carry its value.
    /// </summary>
    public class WrapUserEquip : WrapObjectEx, IComparable
    {
        /// <summary>
        ///     Объект доступ к базе данных
        /// </summary>
        public new DbUserEquip Object
        {
            get
            {
                return (DbUserEquip)base.Object;
            }
            protected set
            {
                base.Object = value;
            }
        }

        private int equipId;

        /// <summary>
        ///     Идентификатор оборудования
        /// </summary>
        public int EquipId
        {
            get { return equipId; }
            set { equipId = value; }
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="obj"></param>
        public WrapUserEquip(DbUserEquip obj)
            : base(obj)
        {
            // A null object means a new entry, and EquipId keeps its default of 0 until it is set.
            if (Object != null)
                EquipId = Object.EquipId.Id;
        }

        /// <summary>
        ///     Сохранение объекта
        /// </summary>
        /// <param name="session">Сессия соединения с БД</param>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            //если объект помечен как удаленный - удаляем его
            if (IsRemoved)
            {
                // With saveAs a removed entry is simply not copied, and the original row stays
                // untouched.
                if (saveAs)
                    return;
                Delete();
            }
            else
            {
                //создаем новый или берем из базы объект для сохранения данных
                if (saveAs || Object == null)
                    Object = new DbUserEquip(session);
                // args[0] must be the owning DbUser; an empty args throws
                // IndexOutOfRangeException.
                Object.UserId = (DbUser)args[0];
                // Only EquipId is stored, so the equipment is looked up again in this session,
                // which keeps the reference valid in a new or saveAs session.
                Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
                //в случае сессии без транзакции сохраняем объект
                if (!(session is UnitOfWork))
                    session.Save(Object);
            }
        }
        #region Реализация интерфейса сравниния

        /// <summary>
        ///     Метод сравнения объектов.
        /// </summary>
        /// <param name="obj">Объект для сравнения.</param>
        /// <returns>Результат сравнения.</returns>
        public int CompareTo(object obj)
        {
            // Null or a different type sorts first, so the comparison is not symmetric across
            // mixed types.
            if (obj == null ||
              obj.GetType() != GetType()) return -1;

            var other = (WrapUserEquip)obj;
            return EquipId.CompareTo(other.EquipId);
        }
        #endregion
    }
}
