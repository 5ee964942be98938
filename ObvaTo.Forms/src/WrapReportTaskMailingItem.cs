using DevExpress.Xpo;
using System;
using ObvaTo.External;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Обертка <see cref="DbReportTaskMailingItem"/>
    /// </summary>
    public class WrapReportTaskMailingItem : WrapObjectEx, IComparable
    {
        public new DbReportTaskMailingItem Object
        {
            get { return (DbReportTaskMailingItem)base.Object; }
            protected set { base.Object = value; }
        }
        public int UserId
        {
            get;
            set;
        }
        /// <summary>
        /// Создает экземпляр типа обертки <see cref="WrapReportTaskMailingItem"/> для заданного объекта 
        /// </summary>
        /// <param name="obj">Объект</param>
        public WrapReportTaskMailingItem(DbReportTaskMailingItem obj)
            : base(obj)
        {
            // New wrappers are built with null, so their UserId stays 0 until assigned.
            if (Object != null)
            {
                UserId = Object.UserId.Id;
            }            
        }
        /// <summary>
        /// Сохраняет (если required=true) все измененные значения для основного объекта обертки
        /// </summary>
        /// <param name="session"></param>
        /// <param name="saveAs">Принудительное сохранение всех полей в новый объект</param>
        /// <param name="args">Дополнительные, пользовательские параметры</param>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed item is deleted only in a normal save; with saveAs it is skipped, so no
            // copy is created.
            if (IsRemoved && !saveAs)
            {
                Delete();
                return;
            }

            if (IsRemoved)
                return;

            //Если не задан основной объект или required=true создаем новый и устанавливаем все его свойства
            if (saveAs || (Object == null))
            {
                // saveAs always creates a new record, so the existing one is left linked to its
                // old report task.
                Object = new DbReportTaskMailingItem(session);
            }
            // args[0] must be the DbReportTask; a missing or differently typed argument throws
            // here.
            Object.ReportTaskId = (DbReportTask)args[0];
            Object.UserId = session.GetObjectByKey<DbUser>(UserId, true);

            // A UnitOfWork saves its changed objects on commit, so an explicit Save is needed only
            // for other sessions.
            if (!(session is UnitOfWork))
                session.Save(Object);
        }

        public int CompareTo(object obj)
        {
            // A null or a different type always ranks before this item.
            if (obj == null || obj.GetType() != GetType())
                return -1;

            WrapReportTaskMailingItem item = (WrapReportTaskMailingItem)obj;

            return UserId.CompareTo(item.UserId);
        }
    }
}
