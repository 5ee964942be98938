/*
 * Maps one ReportTaskEquipList row that links a report task to a DbEquipList; these rows make up
 * the task's ReportTaskEquipLists collection, and both references are marked NotNull through the
 * Custom attribute.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Задание для формирования отчетов - Перечни объектов
	/// </summary>
	[Obfuscation]
	[Persistent("ReportTaskEquipList"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "ReportTaskId,EquipListId")]
	public class DbReportTaskEquipList : XPLiteObject
	{
		private int fId;
		private DbReportTask fReportTaskId;
		private DbEquipList fEquipListId;

		public DbReportTaskEquipList(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Unique index on this column plus EquipListId, so one task cannot reference the same list
		/// twice; the database rejects a duplicate pair when the row is saved.
		/// </summary>
		[Indexed("EquipListId", Name = "iReportTaskEquipList1", Unique = true)]
		[Association("DbReportTaskEquipListReferencesDbReportTask")]
		public DbReportTask ReportTaskId
        {
			get { return fReportTaskId; }
			set { SetPropertyValue<DbReportTask>("ReportTaskId", ref fReportTaskId, value); }
		}

		[Association("DbReportTaskEquipListReferencesDbEquipList")]
		public DbEquipList EquipListId
        {
			get { return fEquipListId; }
			set { SetPropertyValue<DbEquipList>("EquipListId", ref fEquipListId, value); }
		}
	}
}
