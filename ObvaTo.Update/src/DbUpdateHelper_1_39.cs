/*
 * Upgrades a database to version 1.39.10 during AfterRemoveTriggersAndKeys. Three gated blocks
 * reshape LoRaServer columns, correct the Guid of one EquipType row through a unit of work, and
 * migrate Table_LoRa_Messages. The message-table block runs inside an explicit transaction with
 * the command timeout disabled. It rebuilds the primary key and index around a new Type column,
 * then rereads the table definition into SyncInfo.ExistDbTables.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using ObvaTo.Data;

namespace ObvaTo.Update
{
	public class DbUpdateHelper_1_39 : DbUpdateHelper
	{
		public DbUpdateHelper_1_39(SyncBase syncBase, SyncWorkInfo syncInfo)
			: base(syncBase, syncInfo, new Version(1, 39, 10)) { }

		static Version dbVersionLoRaServerMigration1 = new Version(1, 39, 1);
		static Version dbVersionEquipLoRaRouter = new Version(1, 39, 2);
		static Version dbVersionLoRaMessage = new Version(1, 39, 3);

		public override void WorkStep(SyncOperationStepEnum step)
		{
			var reflectionDictionary = new ReflectionDictionary();
			using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(reflectionDictionary, SyncInfo.Provider))
			using (Session ses = new Session(dataLayer))
			{
				switch (step)
				{
					case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
						{
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionLoRaServerMigration1) == -1)
							{
								// NetworkAddress becomes a non-null string of length 200,
								// NetworkPort a nullable Int32, and UserName a nullable string of
								// length 80.
								UpdateColumn("LoRaServer", "NetworkAddress", DBColumnType.String, false, 200);
								UpdateColumn("LoRaServer", "NetworkPort", DBColumnType.Int32, true, 0);
								UpdateColumn("LoRaServer", "UserName", DBColumnType.String, true, 80);
							}
							if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionEquipLoRaRouter) == -1)
							{
								XPClassInfo ciEquipType = reflectionDictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["EquipType"]);
								// The searched value has seven hex digits in its first group, and
								// a found row is rewritten to the same value with a leading zero.
								// FindObject returns at most one object, so only one matching row
								// changes.
								CriteriaOperator criteriaEquipLoRaRouter = CriteriaOperator.Parse("[Guid] = ?", "BACF9B7-4924-4745-812A-DCC8D020214C");
								using (UnitOfWork uow = new UnitOfWork(dataLayer))
								{
									XPBaseObject etEquipLoRaRouter = uow.FindObject(ciEquipType, criteriaEquipLoRaRouter) as XPBaseObject;
									if (etEquipLoRaRouter != null)
									{
										etEquipLoRaRouter.SetMemberValue("Guid", "0BACF9B7-4924-4745-812A-DCC8D020214C");
										// Changes are committed only when a row was found;
										// otherwise the unit of work is disposed with nothing
										// saved.
										uow.CommitChanges();
									}
								}
							}
							// The block needs the table in the cache, an existing primary key, and
							// an old version below 1.39.3. TryGetValue comes first, so tbl is
							// assigned before PrimaryKey is read.
							if (SyncInfo.ExistDbTables.TryGetValue("Table_LoRa_Messages", out DBTable tbl) && tbl.PrimaryKey != null && VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, dbVersionLoRaMessage) == -1)
							{
								var cmdTimeout = SyncInfo.Provider.CommandTimeOut;
								try
								{
									SyncInfo.Provider.CommandTimeOut = 0;   //таймаут бесконечный на операции ниже
									BeginTransaction();

									if (ExistColumn(tbl.Name, "ContentData"))   //больше не нужен
										DropColumn(tbl.Name, "ContentData");   

									///Добавим новые поля в таблицу Messages
									UpdateColumn(tbl.Name, "ProcessError", DBColumnType.Int32, true, 0);
									UpdateColumn(tbl.Name, "ProcessTimeUtc", DBColumnType.DateTime, true, 0);
									UpdateColumn(tbl.Name, "ProcessRetryCount", DBColumnType.Byte, true, 0);

									//для нового поля Type проведем оновление или создание с обновлением ключа
									if (!ExistColumn(tbl.Name, "Type"))
									{
										// The key and index are rebuilt only when Type did not
										// exist, so a table that already has the column keeps its
										// current key. Type is added with default 2 before the key
										// includes it.
										UpdateColumnWithDefValue(tbl.Name, "Type", DBColumnType.Int32, false, 0, dataLayer, 2);

										// The old key and index are dropped before the new ones
										// are created; the index is recreated under the same name,
										// with Type inserted after DevAddress.
										DropPrimaryKey(tbl.Name);   //нужно дропнуть
										DropIndex(tbl.Name, "iTable_LoRa_Messages1");   //дропнем старый индекс, потом обратно создадим

										AddPrimaryKey(tbl, "DevEUI", "DevAddress", "Type", "TimeUtc");  //создадим новый ключ
										// The key set on tbl by AddPrimaryKey is passed here to
										// the provider, which creates it in the database.
										SyncInfo.Provider.CreatePrimaryKey(tbl);
										CreateIndex(tbl.Name, "iTable_LoRa_Messages1", new[] { "DevEUI", "DevAddress", "Type", "TimeUtc", "IsDone", "ContentType" }, true);
									}

									CommitTransaction();

									//Обновим структуру обновленной таблицы в кэше
									SyncInfo.ExistDbTables[tbl.Name] = SyncInfo.Provider.GetDBTableFromBase(tbl.Name);
								}
								catch
								{
									try
									{
										// A failure during rollback is swallowed, so the bare
										// throw rethrows the original exception with its stack
										// trace.
										RollbackTransaction();
									}
									catch { }
									throw;
								}
								finally
								{
									// The saved timeout is restored whether the migration
									// succeeded or failed.
									SyncInfo.Provider.CommandTimeOut = cmdTimeout;
								}
							}
						}
						break;
				}
			}
		}
	}
}
