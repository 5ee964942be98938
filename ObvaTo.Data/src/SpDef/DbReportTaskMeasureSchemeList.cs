/*
 * Maps one ReportTaskMeasureSchemeList row that links a report task to a DbMeasureSchemeList;
 * these rows make up the task's ReportTaskMeasureSchemeLists collection, with both references
 * marked NotNull through the Custom attribute.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Задание для формирования отчетов - Перечни схем измерений
	/// </summary>
	[Obfuscation]
	[Persistent("ReportTaskMeasureSchemeList"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "ReportTaskId,MeasureSchemeListId")]
	public class DbReportTaskMeasureSchemeList : XPLiteObject
	{
		private int fId;
		private DbReportTask fReportTaskId;
		private DbMeasureSchemeList fMeasureSchemeListId;

		public DbReportTaskMeasureSchemeList(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Composite unique index on ReportTaskId and MeasureSchemeListId: one task can reference a
		/// given list only once, while different tasks can share the same list; a duplicate pair
		/// fails on commit.
		/// </summary>
		[Indexed("MeasureSchemeListId", Name = "iReportTaskMeasureSchemeList1", Unique = true)]
		[Association("DbReportTaskMeasureSchemeListReferencesDbReportTask")]
		public DbReportTask ReportTaskId
        {
			get { return fReportTaskId; }
			set { SetPropertyValue<DbReportTask>("ReportTaskId", ref fReportTaskId, value); }
		}

		[Association("DbReportTaskMeasureSchemeListReferencesDbMeasureSchemeList")]
		public DbMeasureSchemeList MeasureSchemeListId
        {
			get { return fMeasureSchemeListId; }
			set { SetPropertyValue<DbMeasureSchemeList>("MeasureSchemeListId", ref fMeasureSchemeListId, value); }
		}
	}
}
