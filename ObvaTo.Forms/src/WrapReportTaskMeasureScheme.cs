/*
 * Holds one link between a report task and a measurement scheme, picked by scheme id before any
 * link object exists. SaveData deletes the link when IsRemoved is set. Otherwise it creates or
 * updates the link for the report task passed as args[0], and calls Save itself only outside a
 * UnitOfWork. CompareTo orders wrappers by scheme id.
 */
using DevExpress.Xpo;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	public class WrapReportTaskMeasureScheme : WrapObjectEx, IComparable
	{
		public new DbReportTaskMeasureScheme Object
		{
			get { return (DbReportTaskMeasureScheme)base.Object; }
			protected set { base.Object = value; }
		}

		public int MeasureSchemeId { get; set; }

		public WrapReportTaskMeasureScheme(DbReportTaskMeasureScheme obj)
			: base(obj)
		{
			if (Object != null)
			{
				MeasureSchemeId = Object.MeasureSchemeId.Id;
			}
		}

		public override void SaveData(Session session, bool saveAs, params object[] args)
		{
			// Удаление
			if (IsRemoved)
			{
				// Удаляем
				if (!saveAs)
				{
					Delete();
				}
			}
			// Создание или редактирование
			else
			{
				// Создаем новый объект
				if (saveAs || Object == null)
				{
					// With saveAs a new link is always made, and the wrapped one is replaced.
					Object = new DbReportTaskMeasureScheme(session);
				}
				Object.ReportTaskId = (DbReportTask)args[0];
				Object.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId, true);
				if (!(session is UnitOfWork))
				{
					session.Save(Object);
				}
			}
		}

		public int CompareTo(object obj)
		{
			// Null or another type always sorts before this one.
			if (obj == null || obj.GetType() != GetType())
			{
				return -1;
			}
			WrapReportTaskMeasureScheme o = (WrapReportTaskMeasureScheme)obj;
			return MeasureSchemeId.CompareTo(o.MeasureSchemeId);
		}
	}
}
