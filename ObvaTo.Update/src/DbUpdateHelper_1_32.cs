/*
 * Brings a database schema up to version 1.32.20, but only through the steps that its old version
 * has not yet passed. WorkStep does its work only at the AfterRemoveTriggersAndKeys step. It then
 * runs a series of version checks in rising order, and each check can create tables, add, change
 * or drop columns, or delete rows. A block runs only when comparing SyncInfo.Args.DBVersionOld
 * with that block's version gives -1, which means the old version sorts before it. So a database
 * at 1.32.12 skips every block up to and including 1.32.12 and runs the blocks from 1.32.14 on.
 * Later blocks can undo earlier ones, so the order of the blocks matters.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

using ObvaTo.Data;

namespace ObvaTo.Update
{
	public class DbUpdateHelper_1_32 : DbUpdateHelper
	{
		/// <summary>
		/// Passes 1.32.20 to the base constructor, the same version as the last block in WorkStep.
		/// </summary>
		public DbUpdateHelper_1_32(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 32, 20))
		{
		}

		public override void WorkStep(SyncOperationStepEnum step)
		{
			// This dictionary is only used to build the class info that the 1.32.9 block needs for
			// its row delete.
			XPDictionary dict = new ReflectionDictionary();

			// Opens the session over the existing schema. Both the data layer and the session are
			// disposed when the method returns, whichever blocks have run.
			using (var workDataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dict, SyncInfo.Provider))
			using (var session = new Session(workDataLayer))
			{
				// Any other step leaves the database untouched.
				if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
				{
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 7)) == -1)
					{
						// Each table is created only if it is absent, so a table that already
						// exists keeps its columns as they are.
						if (!ExistTable("UserMeasureSchemeGroup"))
						{
							//---UserMeasureSchemeGroup-CREATE-------------------------
							DBTable userMeasureSchemeGroupDbTable = new DBTable("UserMeasureSchemeGroup");

							AddPrimaryKey(userMeasureSchemeGroupDbTable, "Id");
							AddColumn(userMeasureSchemeGroupDbTable, "Id", DBColumnType.Int32, false, 0, true);
							AddColumn(userMeasureSchemeGroupDbTable, "UserId", DBColumnType.Int32, false, 0);
							AddColumn(userMeasureSchemeGroupDbTable, "MeasureSchemeGroupId", DBColumnType.Int32, false, 0);
							AddColumn(userMeasureSchemeGroupDbTable, "RowVersion", DBColumnType.Int32);

							CreateTable(userMeasureSchemeGroupDbTable);
						}

						if (!ExistTable("UserNotificationMeasureSchemeGroup"))
						{
							//---UserNotificationMeasureSchemeGroup-CREATE-------------------------
							DBTable userNotMeasureSchemeGroupDbTable = new DBTable("UserNotificationMeasureSchemeGroup");

							AddPrimaryKey(userNotMeasureSchemeGroupDbTable, "Id");
							AddColumn(userNotMeasureSchemeGroupDbTable, "Id", DBColumnType.Int32, false, 0, true);
							AddColumn(userNotMeasureSchemeGroupDbTable, "UserNotificationId", DBColumnType.Int32, false, 0);
							AddColumn(userNotMeasureSchemeGroupDbTable, "MeasureSchemeGroupId", DBColumnType.Int32, false, 0);
							AddColumn(userNotMeasureSchemeGroupDbTable, "RowVersion", DBColumnType.Int32);

							CreateTable(userNotMeasureSchemeGroupDbTable);
						}
					}

					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 9)) == -1)
					{
						// Rows whose MeasureSchemeId is null are deleted first, so that no null
						// value is left when the next line redefines the column with the false
						// flag. The table info is read from ExistDbTables by its name.
						XPClassInfo ncls = dict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["MeasureSchemeGroupItem"]);
						session.Delete(ncls, CriteriaOperator.Parse("[MeasureSchemeId] is null"));

						UpdateColumn("MeasureSchemeGroupItem", "MeasureSchemeId", DBColumnType.Int32, false, 0);
					}

					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 10)) == -1)
					{
						if (!ExistTable("ModemPool"))
						{
							//--- ModemPool -CREATE-------------------------
							DBTable modemPoolDbDbTable = new DBTable("ModemPool");

							AddPrimaryKey(modemPoolDbDbTable, "Id");
							AddColumn(modemPoolDbDbTable, "Id", DBColumnType.Int32, false, 0, true);
							AddColumn(modemPoolDbDbTable, "SystemNodeId", DBColumnType.Int32, false, 0);
							AddColumn(modemPoolDbDbTable, "Name", DBColumnType.String, false, 20);
							AddColumn(modemPoolDbDbTable, "RowVersion", DBColumnType.Int32);

							CreateTable(modemPoolDbDbTable);
						}

						if (!ExistTable("Modem"))
						{
							//--- Modem  -CREATE-------------------------
							DBTable modemDbDbTable = new DBTable("Modem");

							AddPrimaryKey(modemDbDbTable, "Id");
							AddColumn(modemDbDbTable, "Id", DBColumnType.Int32, false, 0, true);
							AddColumn(modemDbDbTable, "SystemNodeId", DBColumnType.Int32, false, 0);
							AddColumn(modemDbDbTable, "ModemPoolId", DBColumnType.Int32, true, 0);
							AddColumn(modemDbDbTable, "ComPort", DBColumnType.Int32, true, 0);
							AddColumn(modemDbDbTable, "ComSpeeds", DBColumnType.String, true, 100);
							AddColumn(modemDbDbTable, "ModemInitString", DBColumnType.String, true, 255);
							AddColumn(modemDbDbTable, "RowVersion", DBColumnType.Int32);

							CreateTable(modemDbDbTable);
						}
						else
						{
							// If Modem already exists it is not recreated; only ModemInitString is
							// redefined to match the 255-length definition above.
							UpdateColumn("Modem", "ModemInitString", DBColumnType.String, true, 255);
						}

						// ModemPoolItem is dropped only if it appears in ExistDbTables, so a
						// missing table is skipped quietly.
						if (SyncInfo.ExistDbTables.TryGetValue("ModemPoolItem", out var modemPoolItemDbDbTable))
						{
							DropTable(modemPoolItemDbDbTable);
						}

						UpdateColumn("GroupConnection", "ModemId", DBColumnType.Int32);
						UpdateColumn("GroupConnection", "ModemPoolId", DBColumnType.Int32);
						// GroupConnection gains ModemInitString here, and the 1.32.17 block drops
						// it again. A database older than 1.32.10 runs both, so the column is
						// added and then removed.
						UpdateColumn("GroupConnection", "ModemInitString", DBColumnType.String, true, 255);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 11)) == -1)
					{
						if (!ExistTable("MeasureSchemeGroupProperty"))
						{
							//--- MeasureSchemeGroupProperty  -CREATE-------------------------
							DBTable modemDbDbTable = new DBTable("MeasureSchemeGroupProperty");

							AddPrimaryKey(modemDbDbTable, "Id");
							AddColumn(modemDbDbTable, "Id", DBColumnType.Int32, false, 0, true);
							AddColumn(modemDbDbTable, "MeasureSchemeGroupId", DBColumnType.Int32, false, 0);
							AddColumn(modemDbDbTable, "Name", DBColumnType.String, false, 100);
							AddColumn(modemDbDbTable, "Value", DBColumnType.String);
							AddColumn(modemDbDbTable, "RowVersion", DBColumnType.Int32);

							CreateTable(modemDbDbTable);
						}
					}

					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 12)) == -1)
					{
						// ModemPool.Name was created with length 20 in the 1.32.10 block and is
						// widened to 50 here. The Modem table created there has no Name column, so
						// this line is what supplies it.
						UpdateColumn("ModemPool", "Name", DBColumnType.String, false, 50);
						UpdateColumn("Modem", "Name", DBColumnType.String, false, 50);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 14)) == -1)
					{
						// Drops the TemperatureOutsideCalcValue table if it exists, before
						// CalculateValue is added to TemperatureOutside as a nullable Double.
						if (SyncInfo.ExistDbTables.TryGetValue("TemperatureOutsideCalcValue", out var temperatureOutsideCalcValue))
						{
							DropTable(temperatureOutsideCalcValue);
						}

						UpdateColumn("TemperatureOutside", "CalculateValue", DBColumnType.Double, true);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 15)) == -1)
					{
						UpdateColumn("Equip", "TimeNextChecking", DBColumnType.DateTime, true);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 17)) == -1)
					{
						// Runs for any database older than 1.32.17, including one that never had
						// this column added by the 1.32.10 block.
						DropColumn("GroupConnection", "ModemInitString");
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 18)) == -1)
					{
						UpdateColumn("Equip", "Parity", DBColumnType.Int32, true);
						UpdateColumn("Equip", "StopBits", DBColumnType.Int32, true);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 19)) == -1)
					{
						UpdateColumn("ReportFile", "SignFile", DBColumnType.ByteArray, true);
					}
					if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 32, 20)) == -1)
					{
						// Unlike SignFile above, this ByteArray column is given an explicit size
						// argument of 30.
						UpdateColumn("SystemMessageStatus", "Data", DBColumnType.ByteArray, true, 30);
					}
				}
			}
		}

	}

}
