/*
 * Wraps a link between a report task and an equipment item and keeps only the equipment Id for
 * editing. SaveData turns the wrapper into a stored DbReportTaskEquip or deletes it, and CompareTo
 * orders wrappers by equipment Id.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapReportTaskEquip : WrapObjectEx, IComparable
    {
        public new DbReportTaskEquip Object
        {
            get { return (DbReportTaskEquip)(base.Object); }
            protected set { base.Object = value; }
        }

        public int EquipId { get; set; }

        /// <summary>
        /// A null object leaves EquipId at 0 until the caller sets it.
        /// </summary>
        public WrapReportTaskEquip(DbReportTaskEquip obj) : base(obj)
        {
            if (Object != null)
            {
                EquipId = Object.EquipId.Id;
            }
        }

        /// <summary>
        /// args[0] must be the owning DbReportTask. A removed wrapper deletes its row only when
        /// saveAs is false, and saveAs always builds a new row. Save is called explicitly only
        /// outside a UnitOfWork.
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
                Object = new DbReportTaskEquip(session);
            }

            Object.ReportTaskId = (DbReportTask)args[0];
            Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId, true);
            if ((!(session is DevExpress.Xpo.UnitOfWork))) session.Save(Object);
        }

        /// <summary>
        /// Null or another type returns -1; equal Ids return 0, and Id 3 against Id 8 returns a
        /// negative value.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
            {
                return -1;
            }

            var other = (WrapReportTaskEquip)obj;
            return this.EquipId.CompareTo(other.EquipId);
        }
    }
}
