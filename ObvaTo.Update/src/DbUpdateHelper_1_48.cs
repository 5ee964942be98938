/*
 * Applies the 1.48 schema steps during AfterRemoveTriggersAndKeys, each gated by the old database
 * version. The first steps handle Table_LoRa_Messages: a Port column with default value 0, then a
 * nullable DevAddress. Next, the MeasureSchemeOnOffRecord,
 * MeasureSchemeCommercialApprovalAbsenceRecord and UserSystemNode tables are created when absent.
 * The TSRV_044 device tables are then renamed to TSRV_044_PRO, with any table already holding a
 * target name moved aside first. Last, SystemDataEvent.TableId goes to UpdateColumn at size 50.
 * Each new table is described with DBTable, AddPrimaryKey and AddColumn and then passed to
 * CreateTable. The base receives version 1.48.11.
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
	public class DbUpdateHelper_1_48: DbUpdateHelper
	{
		public DbUpdateHelper_1_48(SyncBase syncBase, SyncWorkInfo syncInfo) 
			: base(syncBase, syncInfo, new Version(1, 48, 11))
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
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 1)) == -1 &&
				ExistTable("Table_LoRa_Messages") && !ExistColumn("Table_LoRa_Messages", nameof(Data.SpData.DbTable_LoRa_MessageBase.StoreFieldsClass.Port)))
			{
			   // Runs only when the table exists and lacks Port; the column is a non-nullable
			   // Int32, with 0 and the data layer handed to UpdateColumnWithDefValue.
			   UpdateColumnWithDefValue("Table_LoRa_Messages", nameof(Data.SpData.DbTable_LoRa_MessageBase.StoreFieldsClass.Port), DBColumnType.Int32, false, default, dataLayer, 0);
			}
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 2)) == -1 &&
				ExistTable("Table_LoRa_Messages"))
			{
				// Unlike Port, there is no column check here: DevAddress goes to UpdateColumn as a
				// nullable Int32 whenever the table exists.
				UpdateColumn("Table_LoRa_Messages", nameof(Data.SpData.DbTable_LoRa_MessageBase.StoreFieldsClass.DevAddress), DBColumnType.Int32, true);
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 5)) == -1)
			{
				const string tableName = nameof(MeasureSchemeOnOffRecord);
				// An existing table is left as it is, and its columns are not compared with the
				// list below.
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					// The key is declared on Id before Id itself is added to the DBTable.
					AddPrimaryKey(tbl, nameof(MeasureSchemeOnOffRecord.Id));
					// Id is the only column here with the last AddColumn flag set to true; the
					// other required columns pass false, and PeriodEnd and the audit columns use
					// the shorter overload.
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.MeasureSchemeId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.PeriodStart), DBColumnType.DateTime, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.PeriodEnd), DBColumnType.DateTime);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.OnOffType), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.OnOffKind), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.TimeCreateUtc), DBColumnType.DateTime); // b 22.05.2021
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.TimeLastEditUtc), DBColumnType.DateTime); // b 22.05.2021
					AddColumn(tbl, nameof(MeasureSchemeOnOffRecord.UserIdLastEdit), DBColumnType.Int32); // b 22.05.2021

					CreateTable(tbl);
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 6)) == -1) // a 26.06.2021 (в GallezaDG 48.0.3 переименование - на сервер выбилось раньше) // 'b' 10.08.21
			{
				// для переименования используем упрощенный вариант - поддерживаемые типы оборудования не меняются
				var equipListChange = new[]
				{
					new[] { "TSRV_044", "TSRV_044_PRO" },
				};
				// Each entry pairs an old type code with its new one; here TSRV_044 becomes
				// TSRV_044_PRO.
				for (int i = 0; i < equipListChange.Length; i++)
				{
					var entry = equipListChange[i];
					// The keys are copied with ToArray because RenameTable may change the table
					// list while it is being walked. Tables of the types whose names extend the old
					// one (the new name among them) are not renamed.
					foreach (var oldTableName in SyncInfo.ExistDbTables.Keys.Where(c => c.StartsWith("Table_" + entry[0] + "_") && !Enum.GetNames(typeof(EquipTypeCodeEnum)).Any(n => n.StartsWith(entry[0] + "_") && c.StartsWith("Table_" + n + "_"))).ToArray())
					{
						// For example, Table_TSRV_044_Present_Day becomes
						// Table_TSRV_044_PRO_Present_Day.
						var newTableName = oldTableName.Replace("Table_" + entry[0] + "_", "Table_" + entry[1] + "_");
						// A listed name whose table no longer exists is skipped.
						if (ExistTable(oldTableName))
						{
							// If the target name is taken, that table is renamed to the first free
							// name_WrongN, with N from 1 to 999; for example, with name_Wrong1
							// present it becomes name_Wrong2.
							if (ExistTable(newTableName))
							{
								var hasBackup = false;
								for (int c = 1; c < 1_000; c++)
								{
									var backupName = newTableName + "_Wrong" + c;
									if (!ExistTable(backupName))
									{
										RenameTable(newTableName, backupName);
										hasBackup = true;
										break;
									}
								}
								// If all 999 backup names are taken, the step throws before the
								// rename and leaves both tables as they were.
								if (!hasBackup)
									throw new InvalidOperationException();
							}

							// The old table then takes the freed target name.
							RenameTable(oldTableName, newTableName);
						}
					}
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 8)) == -1)
			{
				// tableName is a variable, not a const, because the UserSystemNode block below
				// reuses it.
				string tableName = nameof(MeasureSchemeCommercialApprovalAbsenceRecord);
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.Id));
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.MeasureSchemeId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.PeriodStart), DBColumnType.DateTime, false, default, false);
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.PeriodEnd), DBColumnType.DateTime);
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.TimeCreateUtc), DBColumnType.DateTime); // b 22.05.2021
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.TimeLastEditUtc), DBColumnType.DateTime); // b 22.05.2021
					AddColumn(tbl, nameof(MeasureSchemeCommercialApprovalAbsenceRecord.UserIdLastEdit), DBColumnType.Int32); // b 22.05.2021
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}


				// multi_tenancy
				tableName = nameof(UserSystemNode);
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, nameof(UserSystemNode.Id));
					AddColumn(tbl, nameof(UserSystemNode.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(UserSystemNode.UserId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(UserSystemNode.SystemNodeId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 48, 9)) == -1) // a 19.07.2021 - старые бд не имеют двух первичных ключей и с разной длиной по столбцу
			{
				var tableName = nameof(SystemDataEvent);
				var keyName = nameof(SystemDataEvent.TableId);
				// Runs only when the table is in SyncInfo.ExistDbTables and its TableId size is
				// not 50; a column already at 50 is left as is.
				if (SyncInfo.ExistDbTables.TryGetValue(tableName, out var tbl) && FindColumn(tbl, keyName).Size != 50)
				{
					// For VspFirebirdConnectionProvider, the primary key is dropped before the key
					// column is altered and rebuilt afterwards; other providers only get the
					// UpdateColumn call.
					if (SyncInfo.Provider is VspFirebirdConnectionProvider)
						DropPrimaryKey(tableName);

					UpdateColumn(tableName, keyName, DBColumnType.String, false, 50);

					if (SyncInfo.Provider is VspFirebirdConnectionProvider)
					{
						// The rebuilt key spans TableId and ObjectId and is set on the same
						// DBTable taken from ExistDbTables before the provider creates it.
						AddPrimaryKey(tbl, nameof(SystemDataEvent.TableId), nameof(SystemDataEvent.ObjectId));
						SyncInfo.Provider.CreatePrimaryKey(tbl);
					}
				}
			}
		}
	}
}
