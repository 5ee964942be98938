/*
 * Maps one ReportTaskEquip row that links a report task to a DbEquip object; these rows make up
 * the task's ReportTaskEquips collection, so a task can cover many pieces of equipment.
 */
#region using

using DevExpress.Xpo;
using System.Reflection;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Задание для формирования отчетов - Объекты
	/// </summary>
	[Obfuscation]
	[Persistent("ReportTaskEquip"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "ReportTaskId,EquipId")]
	public class DbReportTaskEquip : XPLiteObject
	{
		private int fId;
		private DbReportTask fReportTaskId;
		private DbEquip fEquipId;

		public DbReportTaskEquip(Session session) : base(session) { }
		
		public override void AfterConstruction() { base.AfterConstruction(); }

		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Together with EquipId this forms a unique index, so a given piece of equipment can be
		/// attached to a task only once, and a duplicate pair fails when it is committed.
		/// </summary>
		[Indexed("EquipId", Name = "iReportTaskEquip1", Unique = true)]
		[Association("DbReportTaskEquipReferencesDbReportTask")]
		public DbReportTask ReportTaskId
        {
			get { return fReportTaskId; }
			set { SetPropertyValue<DbReportTask>("ReportTaskId", ref fReportTaskId, value); }
		}

		[Association("DbReportTaskEquipReferencesDbEquip")]
		public DbEquip EquipId
        {
			get { return fEquipId; }
			set { SetPropertyValue<DbEquip>("EquipId", ref fEquipId, value); }
		}
	}
}
