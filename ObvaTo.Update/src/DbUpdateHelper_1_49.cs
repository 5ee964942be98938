/*
 * Applies the 1.49 schema steps during AfterRemoveTriggersAndKeys, each gated by the old database
 * version and run in ascending key order. It creates the UserNotificationSystemNode, UserAddress,
 * UserNotificationAddress and UserAccountEvent tables when they are absent. It passes
 * LoRaServer.IsDisabled to UpdateColumnWithDefValue with default false. It drops the EL_1203
 * present hour table when that table lacks Канал1_total, requests V5_итог columns on the TMK
 * tables, and reworks an existing UserAccountEvent table. The base receives version 1.49.14, which
 * is also the key of the last step.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;

using ObvaTo.Data;
using DevExpress.Data.Filtering;

namespace ObvaTo.Update
{
	// версия БД 1.49 соответствует 1.50
	// 51 - 1.50 (GallezaDG 1.51.0)
	public class DbUpdateHelper_1_49: DbUpdateHelper
	{
		private static readonly Version z_Version = new(1, 49, 14);

		public DbUpdateHelper_1_49(SyncBase syncBase, SyncWorkInfo syncInfo) 
			: base(syncBase, syncInfo, z_Version)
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
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 1)) == -1)
			{
				// multi_tenancy
				var tableName = nameof(UserNotificationSystemNode);
				// Each new link table has the same layout: an Id key, two Int32 reference columns
				// and RowVersion; an existing table is not touched.
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, nameof(UserNotificationSystemNode.Id));
					AddColumn(tbl, nameof(UserNotificationSystemNode.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(UserNotificationSystemNode.UserNotificationId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(UserNotificationSystemNode.SystemNodeId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}
			}
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 2)) == -1)
			{
				// multi_tenancy
				var tableName = nameof(UserAddress);
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, nameof(UserAddress.Id));
					AddColumn(tbl, nameof(UserAddress.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(UserAddress.UserId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(UserAddress.AddressId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}

				// multi_tenancy
				tableName = nameof(UserNotificationAddress);
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, nameof(UserNotificationAddress.Id));
					AddColumn(tbl, nameof(UserNotificationAddress.Id), DBColumnType.Int32, false, default, true);
					AddColumn(tbl, nameof(UserNotificationAddress.UserNotificationId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, nameof(UserNotificationAddress.AddressId), DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 5)) == -1 &&
				ExistTable("LoRaServer") && !ExistColumn("LoRaServer", "IsDisabled"))
			{
				// Runs only for an existing LoRaServer without IsDisabled; the column is a
				// non-nullable Boolean, with false and the data layer given as its value source.
				UpdateColumnWithDefValue("LoRaServer", "IsDisabled", DBColumnType.Boolean, false, default, dataLayer, false);
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 6)) == -1) // 'a' 16.03.2021
			{
				const string tableName = "Table_ELDIS_EL_1203_Present_Hour";
				// A table that already has Канал1_total is kept; otherwise the table is dropped
				// and the present statistics for EL_1203_ELDIS are deleted through the data layer.
				if (ExistTable(tableName) && !ExistColumn(tableName, "Канал1_total"))
				{
					DropTable(tableName);
					DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.EL_1203_ELDIS);
				}
			}

			// 'f' 09.04.2021
			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 10)) == -1) // 'a' 16.03.2021
			{
				// удален V5_дог - оставлен V5_итог
				string[] tableNames = { "Table_TMK_N30_Present_Day", "Table_TMK_N30_Present_Month", "Table_TMK_N130_Present_Day", "Table_TMK_N130_Present_Month" };
				// Present tables get V5_итог and V5_итог_Total, and the Natural tables below get
				// only V5_итог; the array variable is reused for both lists.
				foreach (var tableName in tableNames)
				{
					if (ExistTable(tableName))
					{
						UpdateColumn(tableName, "V5_итог", DBColumnType.Double, true);
						UpdateColumn(tableName, "V5_итог_Total", DBColumnType.Double, true);
					}
				}

				tableNames = new[] { "Table_TMK_N30_Natural_Day", "Table_TMK_N30_Natural_Month", "Table_TMK_N130_Natural_Day", "Table_TMK_N130_Natural_Month" };
				foreach (var tableName in tableNames)
				{
					if (ExistTable(tableName))
					{
						UpdateColumn(tableName, "V5_итог", DBColumnType.Double, true);
					}
				}
			}

			if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 49, 14)) == -1) // 'a' 10.08.2021
			{
				string tableName = "UserAccountEvent";
				// A database without the table gets the full layout with an Int64 Id; an existing
				// table is reworked in the else branch instead.
				if (!ExistTable(tableName))
				{
					var tbl = new DBTable(tableName);

					AddPrimaryKey(tbl, "Id");
					AddColumn(tbl, "Id", DBColumnType.Int64, false, default, true);
					AddColumn(tbl, "UserId", DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "Timestamp", DBColumnType.DateTime, false, default, false);
					AddColumn(tbl, "EventCode", DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "StatusCode", DBColumnType.Int32, false, default, false);
					AddColumn(tbl, "Details", DBColumnType.String, true, default, false);
					AddColumn(tbl, "RowVersion", DBColumnType.Int32, false, default, false);

					CreateTable(tbl);
				}
				else
				{
					// Action is dropped only when present, so this step can run again without
					// failing on a missing column.
					if (ExistColumn(tableName, "Action"))
					{
						DropColumn(tableName, "Action");
					}

					// EventCode is passed as a non-nullable Int32, the same as in the create
					// branch above, with -1 as the value given to UpdateColumnWithDefValue.
					UpdateColumnWithDefValue(tableName, "EventCode", DBColumnType.Int32, false, default, dataLayer, -1);
				}
			}
		}
	}
}
