/*
 * Wraps a link between a report task and an equipment list and holds just the list Id while
 * editing. SaveData creates, fills or deletes the stored DbReportTaskEquipList, and CompareTo
 * sorts wrappers by list Id.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapReportTaskEquipList : WrapObjectEx, IComparable
    {
        public new DbReportTaskEquipList Object
        {
            get { return (DbReportTaskEquipList)(base.Object); }
            protected set { base.Object = value; }
        }

        public int EquipListId { get; set; }

        /// <summary>
        /// When obj is null, EquipListId stays 0 until assigned.
        /// </summary>
        public WrapReportTaskEquipList(DbReportTaskEquipList obj) : base(obj)
        {
            if (Object != null)
            {
                EquipListId = Object.EquipListId.Id;
            }
        }

        /// <summary>
        /// The owning DbReportTask must come in args[0]. When IsRemoved is set, the row is deleted
        /// unless saving as a copy, and a copy always gets a fresh row. Outside a UnitOfWork the
        /// row is saved here directly.
        /// </summary>
        public override void SaveData(DevExpress.Xpo.Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs) Delete();
                return;
            }

            if (saveAs || Object == null)
            {
                Object = new DbReportTaskEquipList(session);
            }

            Object.ReportTaskId = (DbReportTask)args[0];
            Object.EquipListId = session.GetObjectByKey<DbEquipList>(EquipListId, true);
            if ((!(session is DevExpress.Xpo.UnitOfWork))) session.Save(Object);
        }

        /// <summary>
        /// Any null or foreign-type argument yields -1; otherwise list Ids are compared, so 10
        /// against 4 is positive.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
            {
                return -1;
            }

            var other = (WrapReportTaskEquipList)obj;
            return this.EquipListId.CompareTo(other.EquipListId);
        }
    }
}
