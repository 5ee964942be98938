using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Wraps one DbUserEquipList row, linking a user to an equipment list; EquipListId is kept
    /// apart from the database object so a new, unsaved entry still carries its value.
    /// </summary>
    public class WrapUserEquipList : WrapObjectEx, IComparable
    {
        /// <summary>
        ///     Объект доступ к базе данных
        /// </summary>
        public new DbUserEquipList Object
        {
            get
            {
                return (DbUserEquipList)base.Object;
            }
            protected set
            {
                base.Object = value;
            }
        }

        private int equipListId;

        /// <summary>
        ///     Идентификатор списка оборудования
        /// </summary>
        public int EquipListId
        {
            get { return equipListId; }
            set { equipListId = value; }
        }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="obj"></param>
        public WrapUserEquipList(DbUserEquipList obj) : base(obj)
        {
            // A null object means a new entry, and EquipListId stays 0 until it is set.
            if (Object != null)
                EquipListId = Object.EquipListId.Id;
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
                // With saveAs a removed entry is skipped rather than deleted, so the source row
                // survives the copy.
                if (saveAs)
                    return;
                Delete();
            }
            else
            {
                //создаем новый или берем из базы объект для сохранения данных
                if (saveAs || Object == null)
                    Object = new DbUserEquipList(session);
                // args[0] must be the owning DbUser; calling without arguments throws
                // IndexOutOfRangeException.
                Object.UserId = (DbUser)args[0];
                // The list is looked up again by key in the given session, so the saved object
                // never refers to an object from another session.
                Object.EquipListId = session.GetObjectByKey<DbEquipList>(EquipListId, true);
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
            // Null or a different type always returns -1, so these sort first and the result is
            // not symmetric.
            if (obj == null ||
              obj.GetType() != GetType()) return -1;

            var other = (WrapUserEquipList)obj;
            return EquipListId.CompareTo(other.EquipListId);
        }
        #endregion
    }
}
