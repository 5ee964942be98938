/*
 * Applies the 1.47 schema steps during AfterRemoveTriggersAndKeys, each gated by the old database
 * version. The first step loads matching rows of the Scheme table through the session and builds
 * each scheme's per-period table names from its Guid. It then passes three consumed-value columns
 * and their _Total twins to UpdateColumn. The second step drops Table_LoRa_Messages when it lacks
 * the EquipId column.
 */
using System;

using System.Linq;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;
using DevExpress.Data.Filtering;

namespace ObvaTo.Update
{
	// версия БД
	public class DbUpdateHelper_1_47: DbUpdateHelper
	{
		public DbUpdateHelper_1_47(SyncBase syncBase, SyncWorkInfo syncInfo) 
			: base(syncBase, syncInfo, new Version(1, 47, 7))
		{
		}

		public override void WorkStep(SyncOperationStepEnum step)
		{
			var metadata = new DevExpress.Xpo.Metadata.ReflectionDictionary();
			using var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(metadata, SyncInfo.Provider);
			using var session = new Session(dataLayer);

			if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
			{
				return; // работы только после 
			}

			// обновление объектов БД
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 47, 2)) == -1)
			{
				// MeasurePeriod.ToString() yields the enum member names, so the suffixes are Hour,
				// Day and Month.
				var periodNames = new[] { MeasurePeriod.Hour.ToString(), MeasurePeriod.Day.ToString(), MeasurePeriod.Month.ToString() };
				var enthalpyConsumedColumnNames = new[] { "ThermalEnergyConsumedTS", "WeightConsumedTS", "VolumeConsumedTS" };

				var types = metadata.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Scheme"]);
				// Selects schemes whose SystemType has the 128 bit set; for example, 129 passes
				// and 1 does not.
				var filter = CriteriaOperator.Parse("[SystemType] & 128 = 128");
				// ToArray loads every matching scheme before any column change starts.
				foreach (var scheme in session.GetObjects(types, filter, null, 0, true, true).Cast<XPBaseObject>().ToArray())
				{
					// The stored Guid must be in the hyphenated D form or ParseExact throws; the N
					// form drops the hyphens, so 0f8fad5b-d9cb-469f-a165-70867728950e becomes
					// 0f8fad5bd9cb469fa16570867728950e.
					var schemeGuid = Guid.ParseExact((string)scheme.GetMemberValue("Guid"), "D").ToString("N");
					foreach (var periodName in periodNames)
					{
						// For example, Table_Scheme_G0f8fad5bd9cb469fa16570867728950e_Hour;
						// periods without a table are skipped.
						var tableName = "Table_Scheme_G" + schemeGuid + "_" + periodName;
						if (ExistTable(tableName))
						{
							foreach (var columnName in enthalpyConsumedColumnNames)
							{
								var c = columnName ?? "";

								UpdateColumn(tableName, c, DBColumnType.Double, true);
								// ThermalEnergyConsumedTS is followed by
								// ThermalEnergyConsumedTS_Total, so each existing table gets six
								// UpdateColumn calls.
								c += "_Total";
								UpdateColumn(tableName, c, DBColumnType.Double, true);
							}
						}
					}
				}
			}

			// Only a table still without EquipId is dropped, and its stored rows go with it; a
			// table that already has the column is kept.
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 47, 5)) == -1 &&
				ExistTable("Table_LoRa_Messages") && !ExistColumn("Table_LoRa_Messages", nameof(Data.SpData.DbTable_LoRa_MessageBase.StoreFieldsClass.EquipId)))
			{
				DropTable("Table_LoRa_Messages");
			}
		}
	}
}
