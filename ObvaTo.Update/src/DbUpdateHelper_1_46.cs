/*
 * Applies the 1.46 schema steps to an existing database, and only during the
 * AfterRemoveTriggersAndKeys step. Each step is keyed by a version and runs when VspCompareTo of
 * the stored old database version against that key gives -1, the CompareTo result for an earlier
 * version, so a database already past a step skips it. The first step passes Tотс_пит columns to
 * UpdateColumn for the TSRV_044 and TSRV_024M_New tables. The second step replaces the integer
 * ComPort column of GroupConnection and Modem with a text ComPortName column inside a transaction.
 * It copies the values through an XPO unit of work before the old column is dropped. The base
 * receives version 1.46.8, which is also the key of the last step.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;

namespace ObvaTo.Update
{
	// версия БД
	// версия БД 1.44 соответствует 1.46
	// 47 - 1.46 (GallezaDG 1.47.0)
	public class DbUpdateHelper_1_46: DbUpdateHelper
	{
		public DbUpdateHelper_1_46(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, new Version(1, 46, 8))
		{
		}

		public override void WorkStep(SyncOperationStepEnum step)
		{
			var metadata = new DevExpress.Xpo.Metadata.ReflectionDictionary();
			using var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(metadata, SyncInfo.Provider);
			using var session = new Session(dataLayer);


			// Other step values return here, after the data layer and session above have been
			// opened; the using declarations dispose them on the way out.
			if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
			{
				return; // работы только после 
			}

			// обновление объектов БД
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 46, 7)) == -1)
			{
			   // Present tables get both Tотс_пит and its _Total companion as nullable Double,
			   // while the Natural tables below get only the plain column.
			   foreach (var table in new[] { "Table_TSRV_044_Present_Hour", "Table_TSRV_044_Present_Day", "Table_TSRV_044_Present_Month", "Table_TSRV_024M_New_Present_Hour", "Table_TSRV_024M_New_Present_Day", "Table_TSRV_024M_New_Present_Month" })
			   {
				  // Tables missing from the database are skipped, so a device type without tables
				  // gets no UpdateColumn call.
				  if (ExistTable(table))
				  {
					  UpdateColumn(table, "Tотс_пит", DBColumnType.Double, true);
					  UpdateColumn(table, "Tотс_пит_Total", DBColumnType.Double, true);
				  }
			   }
			   foreach (var table in new[] { "Table_TSRV_044_Natural_Hour", "Table_TSRV_044_Natural_Day", "Table_TSRV_044_Natural_Month", "Table_TSRV_024M_New_Natural_Hour", "Table_TSRV_024M_New_Natural_Day", "Table_TSRV_024M_New_Natural_Month" })
			   {
				  if (ExistTable(table))
				  {
					  UpdateColumn(table, "Tотс_пит", DBColumnType.Double, true);
				  }
			   }
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 46, 8)) == -1) // a 09.04.2021
			{
				foreach (var tableName in new[] { nameof(GroupConnection), nameof(Modem) })
				{
					// The check makes the step repeatable: a table that already has ComPortName is
					// left alone, and its ComPort is not dropped.
					if (!ExistColumn(tableName, nameof(GroupConnection.ComPortName)))
					{
						try
						{
							BeginTransaction();
							UpdateColumn(tableName, nameof(GroupConnection.ComPortName), DBColumnType.String, true, 20);

							// Class info is built from the table description in
							// SyncInfo.ExistDbTables, so rows can be read and written by member
							// name without a compiled persistent class.
							var types = metadata.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);
							using (var uow = new UnitOfWork(dataLayer))
							{
								// The arguments are no criteria, no sorting, top 0 (no row limit),
								// deleted rows included and a forced reload, so every row of the
								// table is visited.
								foreach (XPBaseObject group in uow.GetObjects(types, null, null, 0, true, true))
								{
									// Rows whose ComPort is null or not an int keep a null
									// ComPortName; for example, ComPort 3 becomes "COM3".
									if (group.GetMemberValue("ComPort") is int comPort)
									{
										group.SetMemberValue(nameof(GroupConnection.ComPortName), $"COM{comPort}");
									}
								}
								// The changes are committed before ComPort is dropped, because the
								// copy reads from that column.
								uow.CommitChanges();
							}

							DropColumn(tableName, "ComPort");

							CommitTransaction();
						}
						catch
						{
							// Any failure rolls back and rethrows, so the update stops instead of
							// moving on to the next table.
							RollbackTransaction();
							throw;
						}
					}
				}
			}
		}
	}
}
