/*
 * Applies the 1.51 schema steps during AfterRemoveTriggersAndKeys, each gated by the old database
 * version. The first step renames prefixed columns in the TSRV_044_PRO and TSRV_044_LITE tables by
 * walking the column lists recorded in SyncInfo.ExistDbTables. For the LITE tables it also
 * requests the сум columns. Later steps request a UsbDevice string column on GroupConnection and
 * drop the SVTU_10M_Mx present tables together with their present statistics. The base receives
 * version 1.51.9.
 */
using System;
using System.Linq;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;

namespace ObvaTo.Update
{
	// версия БД 1.49 соответствует 1.50
	// 51 - 1.50 (GallezaDG 1.51.0)
	public class DbUpdateHelper_1_51: DbUpdateHelper
	{
		private static readonly Version z_Version = new(1, 51, 9);

		public DbUpdateHelper_1_51(SyncBase syncBase, SyncWorkInfo syncInfo) 
			: base(syncBase, syncInfo, z_Version)
		{
		}

		public override void WorkStep(SyncOperationStepEnum step)
		{
			var metadata = new DevExpress.Xpo.Metadata.ReflectionDictionary();
			using var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(metadata, SyncInfo.Provider);
			// The session gets a discard name and is not used below; the using declaration still
			// disposes it on return.
			using var _ = new Session(dataLayer);

			if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
			{
				return; // работы только после 
			}

			// обновление объектов БД
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 51, 0)) == -1)
			{
				// 'd' 25.10.2021
				foreach (var tableName in new[] { "Table_TSRV_044_PRO_Natural_Hour", "Table_TSRV_044_PRO_Natural_Day", "Table_TSRV_044_PRO_Natural_Month",
					"Table_TSRV_044_PRO_Present_Hour", "Table_TSRV_044_PRO_Present_Day", "Table_TSRV_044_PRO_Present_Month" })
				{
					// Tables absent from SyncInfo.ExistDbTables are skipped, and the column list
					// comes from that record rather than from a fresh query.
					if (SyncInfo.ExistDbTables.TryGetValue(tableName, out var t))
					{
						// ToArray walks a copy of the column list, so the loop is unaffected if
						// RenameColumn updates the recorded columns.
						foreach (var c in t.Columns.ToArray())
						{
							// Only the first matching prefix applies, and Replace swaps every
							// occurrence in the name; for example, Qтс4_Total becomes Qут_Total.
							if (c.Name.StartsWith("Qтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Qтс4", "Qут"));
							}
							else if (c.Name.StartsWith("Qтс5"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Qтс5", "Qсум"));
							}
							else if (c.Name.StartsWith("Mтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Mтс4", "Mут"));
							}
							else if (c.Name.StartsWith("Mтс5"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Mтс5", "Mсум"));
							}
							else if (c.Name.StartsWith("Tрабтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tрабтс4", "Tрабут"));
							}
							else if (c.Name.StartsWith("Tрабтс5"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tрабтс5", "Tрабсум"));
							}
							else if (c.Name.StartsWith("Tошдтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tошдтс4", "Tфут"));
							}
							else if (c.Name.StartsWith("Tошдтс5"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tошдтс5", "Tфсум"));
							}
						}
					}
				}

				// 'd' 25.10.2021
				foreach (var tableName in new[] { "Table_TSRV_044_LITE_Natural_Hour", "Table_TSRV_044_LITE_Natural_Day", "Table_TSRV_044_LITE_Natural_Month",
					"Table_TSRV_044_LITE_Present_Hour", "Table_TSRV_044_LITE_Present_Day", "Table_TSRV_044_LITE_Present_Month" })
				{
					if (SyncInfo.ExistDbTables.TryGetValue(tableName, out var t))
					{
						// имя колонки является ключом, поэтому конфликта имен быть не может
						foreach (var c in t.Columns.ToArray())
						{
							// The LITE tables follow the same scheme with the тс3 and тс4
							// prefixes; for example, Mтс3_Total becomes Mп_Total.
							if (c.Name.StartsWith("Qтс3"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Qтс3", "Qп"));
							}
							else if (c.Name.StartsWith("Qтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Qтс4", "Qут"));
							}
							else if (c.Name.StartsWith("Mтс3"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Mтс3", "Mп"));
							}
							else if (c.Name.StartsWith("Mтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Mтс4", "Mут"));
							}
							else if (c.Name.StartsWith("Tрабтс3"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tрабтс3", "Tрабп"));
							}
							else if (c.Name.StartsWith("Tрабтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tрабтс4", "Tрабут"));
							}
							else if (c.Name.StartsWith("Tошдтс3"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tошдтс3", "Tфп"));
							}
							else if (c.Name.StartsWith("Tошдтс4"))
							{
								RenameColumn(tableName, c.Name, c.Name.Replace("Tошдтс4", "Tфут"));
							}

							// добавляем защиту
							UpdateColumn(tableName, "Qсум", DBColumnType.Double, true);
							// These nullable Double requests, together with Qсум just above, sit
							// inside the column loop, so they are issued once per recorded column,
							// and a table with no recorded columns gets none.
							UpdateColumn(tableName, "Mсум", DBColumnType.Double, true);
							UpdateColumn(tableName, "Tрабсум", DBColumnType.Double, true);
							UpdateColumn(tableName, "Tфсум", DBColumnType.Double, true);

							// Only Present tables get the _Total columns:
							// Table_TSRV_044_LITE_Present_Day matches, while
							// Table_TSRV_044_LITE_Natural_Day does not.
							if (tableName.Contains("Table_TSRV_044_LITE_Present_")) // Hour, Day, Month
							{
								// добавляем защиту
								UpdateColumn(tableName, "Qсум_Total", DBColumnType.Double, true);
								UpdateColumn(tableName, "Mсум_Total", DBColumnType.Double, true);
								UpdateColumn(tableName, "Tрабсум_Total", DBColumnType.Double, true);
								UpdateColumn(tableName, "Tфсум_Total", DBColumnType.Double, true);
							}
						}
					}
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 51, 3)) == -1) // 'e'/'c' 24.01.2021
			{
				// Unlike the other steps, this call is not guarded by ExistTable.
				UpdateColumn("GroupConnection", "UsbDevice", DBColumnType.String, true);
			}
			// 'a' 03.04.2022
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 51, 8)) == -1)
			{
				foreach (var tableName in new[] { "Table_SVTU_10M_Mx_Present_Day", "Table_SVTU_10M_Mx_Present_Hour" })
				{
					if (ExistTable(tableName))
					{
						DropTable(tableName);
						// DeletePresentStatistic runs once for each dropped table, so it runs
						// twice when both tables exist.
						DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.SVTU_10M_Mx);
					}
				}
			}
		}
	}
}
