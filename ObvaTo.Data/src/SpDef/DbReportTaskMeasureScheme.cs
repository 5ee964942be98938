/*
 * Maps one ReportTaskMeasureScheme row that links a report task to a DbMeasureScheme; these rows
 * make up the task's ReportTaskMeasureSchemes collection, and saving the row commits the link
 * along with the session.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Задание для формирования отчетов - Схемы измерений
	/// </summary>
	[Obfuscation]
	[Persistent("ReportTaskMeasureScheme"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "ReportTaskId,MeasureSchemeId")]
	public class DbReportTaskMeasureScheme : XPLiteObject
	{
		private int fId;
		private DbReportTask fReportTaskId;
		private DbMeasureScheme fMeasureSchemeId;

		public DbReportTaskMeasureScheme(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Composite unique index on ReportTaskId and MeasureSchemeId: each measurement scheme can
		/// appear at most once per task, while the same scheme can still belong to different tasks.
		/// </summary>
		[Indexed("MeasureSchemeId", Name = "iReportTaskMeasureScheme1", Unique = true)]
		[Association("DbReportTaskMeasureSchemeReferencesDbReportTask")]
		public DbReportTask ReportTaskId
        {
			get { return fReportTaskId; }
			set { SetPropertyValue<DbReportTask>("ReportTaskId", ref fReportTaskId, value); }
		}

		[Association("DbReportTaskMeasureSchemeReferencesDbMeasureScheme")]
		public DbMeasureScheme MeasureSchemeId
        {
			get { return fMeasureSchemeId; }
			set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
		}
	}
}
