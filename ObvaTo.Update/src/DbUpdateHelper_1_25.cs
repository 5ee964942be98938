/*
 * Upgrades a database from an older 1.25.x schema to 1.25.14. It adds or alters columns, renames
 * columns, drops columns, clears stored present statistics and converts stored system messages.
 * DbUpdateHelper_1_25 runs one block per intermediate version, in ascending order, inside the
 * AfterRemoveTriggersAndKeys step. A block runs only when the old database version is below that
 * block's version, so a database already at 1.25.6 skips everything up to and including the 1.25.6
 * block. All work goes through one schema-only data layer and session created per step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using ObvaTo.Data;
using Ionic.Zip;

namespace ObvaTo.Update {
	/// <summary>
	/// Upgrade helper for the 1.25 line; passes 1.25.14 to the base class, which the blocks below
	/// step toward.
	/// </summary>
	public class DbUpdateHelper_1_25 : DbUpdateHelper {
		public DbUpdateHelper_1_25(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 25, 14)) { }

		/// <summary>
		/// Performs the work for the given sync step; only AfterRemoveTriggersAndKeys does
		/// anything, and every other step falls through to the empty default.
		/// </summary>
		public override void WorkStep(SyncOperationStepEnum step) {
			// Starts with an empty reflection dictionary; class infos for the message tables are
			// built into it from the existing table metadata further down.
			XPDictionary dic = new ReflectionDictionary();
			using(VspSimpleDataLayer layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dic, SyncInfo.Provider)) {
				using(Session session = new Session(layer)) {
					switch(step) {
						case SyncOperationStepEnum.AfterRemoveTriggersAndKeys: {
							// A result of -1 means the old version is lower, so this block runs
							// only for databases older than 1.25.1; each later block follows the
							// same pattern with its own threshold.
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 1)) == -1) {
								// StoreType and RunType go through UpdateColumnWithDefValue with 1
								// as the last argument, while the remaining schedule columns use
								// plain UpdateColumn.
								UpdateColumnWithDefValue("ReportTask", "StoreType", DBColumnType.Int32, false, 0, layer, 1);
								UpdateColumnWithDefValue("ReportTask", "RunType", DBColumnType.Int32, false, 0, layer, 1);
								UpdateColumn("ReportTask", "RunDataWaitTimeSpan", DBColumnType.String, true, 8);
								UpdateColumn("ReportTask", "RunPeriod", DBColumnType.Int32, true, 0);
								UpdateColumn("ReportTask", "RunDay", DBColumnType.Int32, true, 0);
								UpdateColumn("ReportTask", "RunMonth", DBColumnType.Int32, true, 0);
								UpdateColumn("ReportTask", "RunTimeSpan", DBColumnType.String, true, 8);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 2)) == -1) {
								UpdateColumnWithDefValue("ReportFile", "StoreType", DBColumnType.Int32, false, 0, layer, 1);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 3)) == -1) {
								UpdateColumn("MeasureSchemeProperty", "Name", DBColumnType.String, false, 100);
								UpdateColumn("EquipProperty", "Name", DBColumnType.String, false, 100);
								UpdateColumn("SystemNodeProperty", "Name", DBColumnType.String, false, 100);
								UpdateColumn("SystemProperty", "Name", DBColumnType.String, false, 100);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 4)) == -1) {
								// Only tables listed in the cached set of existing tables are
								// touched; missing ones are skipped silently.
								string[] tables = new[] { "Table_TSRV_SMART_Natural_Hour", "Table_TSRV_SMART_Natural_Day", "Table_TSRV_SMART_Natural_Month", "Table_TSRV_SMART_Present_Hour",
									"Table_TSRV_SMART_Present_Day", "Table_TSRV_SMART_Present_Month" };

								foreach(string tableName in tables) {
									DBTable dbTable;
									if(SyncInfo.ExistDbTables.TryGetValue(tableName, out dbTable)) {
										// Iterates over a copy of the column list and renames by
										// prefix; Replace changes every occurrence, so
										// "Tов_ТС1_Total" becomes "Tотк1_Total".
										foreach(DBColumn dbColumn in dbTable.Columns.ToArray()) {
											if(dbColumn.Name.StartsWith("Тнар")) {
												RenameColumn(tableName, dbColumn.Name, dbColumn.Name.Replace("Тнар", "Tнар"));
											} else if(dbColumn.Name.StartsWith("Tов_ТС1")) {
												RenameColumn(tableName, dbColumn.Name, dbColumn.Name.Replace("Tов_ТС1", "Tотк1"));
											} else if(dbColumn.Name.StartsWith("Tов_ТС2")) {
												RenameColumn(tableName, dbColumn.Name, dbColumn.Name.Replace("Tов_ТС2", "Tотк2"));
											} else if(dbColumn.Name.StartsWith("Tов_ТС3")) {
												RenameColumn(tableName, dbColumn.Name, dbColumn.Name.Replace("Tов_ТС3", "Tотк3"));
											} else if(dbColumn.Name.StartsWith("Tов_ТС4")) {
												// The fourth prefix maps to "Tоткс", not to a
												// numbered name like the first three.
												RenameColumn(tableName, dbColumn.Name, dbColumn.Name.Replace("Tов_ТС4", "Tоткс"));
											}
										}
										// Only the Present_ tables get the per-channel columns;
										// for i = 1..4 this makes twelve columns, plus "Tэп".
										if(tableName.Contains("Table_TSRV_SMART_Present_")) {
											for(int i = 1; i <= 4; i++) {
												UpdateColumn(tableName, $"Tраб_штат{i}", DBColumnType.Double, true, 0);
												UpdateColumn(tableName, $"Tош{i}", DBColumnType.Double, true, 0);
												UpdateColumn(tableName, $"Tф{i}", DBColumnType.Double, true, 0);
											}
											UpdateColumn(tableName, $"Tэп", DBColumnType.Double, true, 0);
										}
									}
								}
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 5)) == -1) {
								// Removes present statistics for the TV7_01 equipment type,
								// presumably so they are rebuilt in the new column layout.
								DeletePresentStatistic(layer, EquipTypeCodeEnum.TV7_01);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 6)) == -1) {
								string[] tablesKG = new[] { "Table_Galleza_KG_Natural_Hour", "Table_Galleza_KG_Natural_Day", "Table_Galleza_KG_Natural_Month", "Table_Galleza_KG_Present_Hour",
									"Table_Galleza_KG_Present_Day", "Table_Galleza_KG_Present_Month" };
								string[] columnsKG = new[] { "VрабИзм", "Tраб", "TотсПР", "TошВыч", "TснТочнВыч" };
								// The KG column changes can run long on large tables, so the
								// timeout is set to 0 for the block and restored in finally even
								// when an update throws.
								int oldTimeOut = SyncInfo.Provider.CommandTimeOut;
								try {
									SyncInfo.Provider.CommandTimeOut = 0;
									foreach(string tableName in tablesKG) {
										if(ExistTable(tableName)) {
											foreach(string columnName in columnsKG) {
												// Progress subtext names the table and column being
												// changed and is cleared again in finally.
												Sync.progressInfo.SetProgressSubText($"Таблица: \"{tableName}\", поле: \"{columnName}\"");
												UpdateColumn(tableName, columnName, DBColumnType.Double, true, 0);
											}
										}
									}
								} finally {
									SyncInfo.Provider.CommandTimeOut = oldTimeOut;
									Sync.progressInfo.SetProgressSubText("");
								}
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 7)) == -1) {
								// Adds EnableCalcWhenIdle to ReportTask, passing false as the
								// default argument.
								UpdateColumnWithDefValue("ReportTask", "EnableCalcWhenIdle", DBColumnType.Boolean, false, 0, layer, false);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 8)) == -1) {
								string[] tablesSmart = new[] { "Table_TSRV_SMART_Present_Hour", "Table_TSRV_SMART_Present_Day", "Table_TSRV_SMART_Present_Month" };
								foreach(string tableName in tablesSmart) {
									if(ExistTable(tableName)) {
										// Re-applies "Tнар" and "Tнар_Total" on the SMART Present
										// tables that exist.
										UpdateColumn(tableName, "Tнар", DBColumnType.Double, true, 0);
										UpdateColumn(tableName, "Tнар_Total", DBColumnType.Double, true, 0);
									}
								}
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 9)) == -1) {
								string[] tablesSmart = new[] { "Table_TSRV_SMART_Natural_Hour", "Table_TSRV_SMART_Natural_Day", "Table_TSRV_SMART_Natural_Month" };
								foreach(string tableName in tablesSmart) {
									if(ExistTable(tableName)) {
										// Drops the per-channel columns from the Natural tables,
										// checking each one first so a partly upgraded table does
										// not fail.
										for(int i = 1; i <= 4; i++) {
											if(ExistColumn(tableName, $"Tраб_штат{i}")) {
												DropColumn(tableName, $"Tраб_штат{i}");
											}
											if(ExistColumn(tableName, $"Tош{i}")) {
												DropColumn(tableName, $"Tош{i}");
											}
										}
									}
								}
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 11)) == -1) {
								// Present statistics for both SMART modem types are cleared before
								// the state columns are resized.
								DeletePresentStatistic(layer, EquipTypeCodeEnum.SMART_Modem_030);
								DeletePresentStatistic(layer, EquipTypeCodeEnum.SMART_Modem_031);
								string[] tablesSmartState = new[] { "Table_TSRV_SMART_Present_Hour", "Table_TSRV_SMART_Present_Day", "Table_TSRV_SMART_Present_Month", "Table_TSRV_026M_03_50_Present_Hour",
									"Table_TSRV_026M_03_50_Present_Day", "Table_TSRV_026M_03_50_Present_Month"
								};
								foreach(string tableName in tablesSmartState) {
									if(ExistTable(tableName)) {
										if(tableName.StartsWith("Table_TSRV_SMART_")) {
											// The state column is a byte array of size 10 for
											// SMART tables and 9 for 026M_03_50 tables.
											UpdateColumn(tableName, "СостИзм", DBColumnType.ByteArray, true, 10);
										} else if(tableName.StartsWith("Table_TSRV_026M_03_50_")) {
											UpdateColumn(tableName, "СостИзм", DBColumnType.ByteArray, true, 9);
										}
									}
								}
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 12)) == -1) {
								// Clears present statistics for every measure scheme rather than
								// for a single equipment type.
								DeletePresentStatisticForAllMeasureSchemes(layer);
							}
							if(VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 25, 13)) == -1) {
								// The message conversion runs only while at least one table still
								// has DriverType; that column is dropped once its table is
								// converted, so a rerun skips the finished table.
								if(ExistColumn("SystemMessageStatus", "DriverType") || ExistColumn("SystemMessage", "DriverType")) {
									int oldTimeOut = SyncInfo.Provider.CommandTimeOut;
									try {
										SyncInfo.Provider.CommandTimeOut = 0;
										// Данный патч будет выполняться очень долго, поэтому нужно запустить явную транзакцию, чтобы не было ошибок по таймауту - перестанет
										// существовать временная таблица с ID оборудования, только потому, что между запросами прошло более 20 секунд (по умолчанию) - timeout
										// в таком случае нужно увеличить не только параметр командного таймаута, но и запусить все запросы в транзакции, после которой происходит
										// очистка данных в текущей сессии (VspDataHelper.Clear).
										SyncInfo.Provider.ExplicitBeginTransaction();
										// Запрашиваем ID и код оборудования
										var statementEquip = new SelectStatement(SyncInfo.ExistDbTables["Equip"], "N0");
										var nodeEquip = new JoinNode(SyncInfo.ExistDbTables["EquipType"], "N1", JoinType.Inner);
										nodeEquip.Condition = CriteriaOperator.And(new BinaryOperator(new QueryOperand("EquipTypeId", "N0"), new QueryOperand("Id", "N1")));
										statementEquip.SubNodes.Add(nodeEquip);
										statementEquip.Operands.Add(new QueryOperand("Id", "N0", DBColumnType.Int32));
										statementEquip.Operands.Add(new QueryOperand("Code", "N1", DBColumnType.Int32));
										// Keeps only equipment with a non-null GroupConnectionId
										// and a type code other than 0; messages for any other
										// equipment fail the lookup and are deleted below.
										statementEquip.Condition = CriteriaOperator.And(new UnaryOperator(UnaryOperatorType.Not, new UnaryOperator(UnaryOperatorType.IsNull, new QueryOperand("GroupConnectionId", "N0"))), new BinaryOperator(new QueryOperand("Code", "N1"), new OperandValue(0), BinaryOperatorType.NotEqual));
										// Column 0 is the Equip Id and column 1 the type code,
										// cast through int to the enum.
										Dictionary<int, EquipTypeCodeEnum> equipsData = layer.SelectData(statementEquip).ResultSet[0].Rows.ToDictionary(it => (int)it.Values[0], it => (EquipTypeCodeEnum)(int)it.Values[1]);
										XPClassInfo classInfo;
										XPMemberInfo equipIdProp, dataDrvProp, dataDataProp, dataGroupProp, dataTypeEventProp, dataTypeProp, timeEventProp, rowVersionProp;
										object objValue;
										int equipId;
										short drvTypeRepr;
										byte[] data;
										AssvDriverInfo drvInfo;
										// Status rows are converted into a per-group bitmask form;
										// EventGroup is added first so the new rows can store the
										// group.
										if(ExistColumn("SystemMessageStatus", "DriverType")) {
											Sync.progressInfo.SetProgressSubText($"Таблица: \"SystemMessageStatus\"");
											UpdateColumn("SystemMessageStatus", "EventGroup", DBColumnType.String, true, 20);
											using(UnitOfWork uow = new UnitOfWork(layer)) {
												// Builds a fresh class info from the live table so
												// the rows can be read and written without compiled
												// persistent classes.
												classInfo = dic.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessageStatus"]);
												equipIdProp = classInfo.FindMember("EquipId");
												dataDrvProp = classInfo.FindMember("DriverType");
												dataDataProp = classInfo.FindMember("Data");
												dataGroupProp = classInfo.FindMember("EventGroup");
												timeEventProp = classInfo.FindMember("TimeEvent");
												dataTypeProp = classInfo.FindMember("Type");
												// The variable named dataTypeEventProp is bound to
												// TimeReceivedUtc and carries that value into each
												// new row.
												dataTypeEventProp = classInfo.FindMember("TimeReceivedUtc");
												rowVersionProp = classInfo.FindMember("RowVersion");
												// Loads all rows with Type 2 and no row limit into a
												// list before the loop, so the deletions and inserts
												// inside it do not disturb the enumeration.
												foreach(XPBaseObject data_obj in uow.GetObjects(classInfo, CriteriaOperator.Parse("[Type] = 2"), null, 0, true, true).Cast<XPBaseObject>().ToList()) {
													objValue = data_obj.GetValue(equipIdProp);
													if(objValue is int) {
														equipId = (int)objValue;
														objValue = data_obj.GetValue(dataDrvProp);
														if(objValue is short) {
															drvTypeRepr = (short)objValue;
															data = data_obj.GetValue(dataDataProp) as byte[];
															EquipTypeCodeEnum typeCode;
															// Conversion needs Data, a known equipment type, a
															// driver found by the stored driver type, and a
															// driver whose possible equipment types include this
															// equipment's type.
															if(data != null && equipsData.TryGetValue(equipId, out typeCode) && AssvHelper.DriversByDriverType.TryGetValue(drvTypeRepr, out drvInfo)
																	&& (EquipTypeHelper.GetPossibleEquipTypeInfos(AssvHelper.GetReprealCode(drvTypeRepr))?.Any(it => it.Code == typeCode) ?? false)) {
																EquipTypeInfo equipType = EquipTypeHelper.FindEquipType(typeCode);
																if(equipType != null) {
																	Dictionary<string, byte[]> data_dict = new Dictionary<string, byte[]>();
																	// Each set bit is mapped through the driver's
																	// SwValues to a group and a bit number; for example,
																	// set bits 3 and 7 mapped to group "A" numbers 0 and
																	// 2 yield one "A" mask with bits 0 and 2 set.
																	foreach(short bit in SystemMessageHelper.GetEnableBits(data)) {
																		AssvEquipEvent swValue;
																		if(drvInfo.SwValues.TryGetValue(bit, out swValue) && !swValue.Group.IsNullOrWhiteSpace() && swValue.Number != -1) {
																			byte[] data_bytes;
																			if(!data_dict.TryGetValue(swValue.Group, out data_bytes)) {
																				// A group is only started if the equipment type
																				// declares it; bits of undeclared groups, or with no
																				// group or number -1, are dropped.
																				if(!equipType.EquipEventGroups.ContainsKey(swValue.Group)) continue;
																				data_bytes = new byte[0];
																			}
																			data_dict[swValue.Group] = SystemMessageHelper.SetBit(data_bytes, drvInfo.SwValues[bit].Number, true);
																		}
																	}
																	foreach(KeyValuePair<string, byte[]> pair in data_dict) {
																		// One new status row per group copies the event time
																		// and received time, sets Type 2 and resets
																		// RowVersion to 0.
																		XPBaseObject data_new_obj = (XPBaseObject)classInfo.CreateNewObject(uow);
																		data_new_obj.SetValue(equipIdProp, equipId);
																		data_new_obj.SetValue(timeEventProp, data_obj.GetValue(timeEventProp));
																		data_new_obj.SetValue(dataTypeProp, 2);
																		data_new_obj.SetValue(dataGroupProp, pair.Key);
																		data_new_obj.SetValue(dataDataProp, pair.Value);
																		data_new_obj.SetValue(dataTypeEventProp, data_obj.GetValue(dataTypeEventProp));
																		data_new_obj.SetValue(rowVersionProp, 0);
																	}
																}
															}
														}
													}
													// The source row is deleted whether or not it
													// produced any new rows, so unconvertible status
													// rows are discarded.
													data_obj.Delete();
												}
												uow.CommitChanges();
											}
											// The column is dropped only after the unit of work
											// has committed the converted rows.
											DropColumn("SystemMessageStatus", "DriverType");
										}
										if(ExistColumn("SystemMessage", "DriverType")) {
											Sync.progressInfo.SetProgressSubText($"Таблица: \"SystemMessage\"");
											// SystemMessage rows are updated in place: group and
											// code are rewritten, and rows that cannot be mapped
											// are deleted together with their SystemMessageUser
											// rows.
											UpdateColumn("SystemMessage", "EventGroup", DBColumnType.String, true, 20);
											using(UnitOfWork uow = new UnitOfWork(layer)) {
												XPClassInfo classInfo_msg = dic.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessage"]);
												XPClassInfo classInfo_msg_us = dic.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessageUser"]);
												XPMemberInfo idProp = classInfo_msg.FindMember("Id");
												XPMemberInfo equipIdProp_msg = classInfo_msg.FindMember("EquipId");
												XPMemberInfo drvTypeProp = classInfo_msg.FindMember("DriverType");
												XPMemberInfo codeProp_msg = classInfo_msg.FindMember("Code");
												XPMemberInfo groupProp_msg = classInfo_msg.FindMember("EventGroup");
												// The total Type 2 count drives the progress
												// percentage and lets an empty table skip the
												// batching entirely.
												int count = uow.GetObjectCount(classInfo_msg, CriteriaOperator.Parse("[Type] = 2"));
												if(count > 0) {
													int lastId = 0;
													int count_p = 0;
													List<XPBaseObject> msg_objs = null;
													SortingCollection sortColl = new SortingCollection(new SortProperty("Id", DevExpress.Xpo.DB.SortingDirection.Ascending));
													do {
														// Keyset paging: each batch takes up to 100000 rows
														// with Id above the last Id seen, in ascending Id
														// order.
														CriteriaOperator criteria = CriteriaOperator.Parse($"[Id] > {lastId} and [Type] = 2");
														msg_objs = uow.GetObjects(classInfo_msg, criteria, sortColl, 100000, true, true).Cast<XPBaseObject>().ToList();
														if(msg_objs.Count > 0) {
															List<int> deleteMessageIds = new List<int>();
															// The last row of an ascending batch holds its
															// highest Id, which becomes the lower bound for the
															// next query.
															lastId = (int)idProp.GetValue(msg_objs.Last());
															foreach(XPBaseObject msg_obj in msg_objs) {
																int id = (int)idProp.GetValue(msg_obj);
																objValue = msg_obj.GetValue(equipIdProp_msg);
																if(objValue is int) {
																	int msgEquipId = (int)objValue;
																	objValue = msg_obj.GetValue(drvTypeProp);
																	if(objValue is short) {
																		short msgDrvTypeRepr = (short)objValue;
																		objValue = msg_obj.GetValue(codeProp_msg);
																		if(objValue is short) {
																			short code = (short)objValue;
																			EquipTypeCodeEnum typeCode;
																			AssvDriverInfo msgDrvInfo;
																			if(equipsData.TryGetValue(msgEquipId, out typeCode) && AssvHelper.DriversByDriverType.TryGetValue(msgDrvTypeRepr, out msgDrvInfo)
																					&& (EquipTypeHelper.GetPossibleEquipTypeInfos(AssvHelper.GetReprealCode(msgDrvTypeRepr))?.Any(it => it.Code == typeCode) ?? false) && msgDrvInfo.SwValues.TryGetValue(code, out AssvEquipEvent swValue)
																					&& !swValue.Group.IsNullOrWhiteSpace() && swValue.Number != -1) {
																				// The group must also exist in the equipment type's
																				// event groups; only then are the group and the new
																				// number written and the row kept.
																				if(EquipTypeHelper.FindEquipType(typeCode)?.EquipEventGroups.ContainsKey(swValue.Group) ?? false) {
																					msg_obj.SetValue(groupProp_msg, swValue.Group);
																					msg_obj.SetValue(codeProp_msg, swValue.Number);
																					continue;
																				}
																			}
																		}
																	}
																}
																// В случае если сообщение содержит ошибки или их невозможно исправить, то удаляем это сообщение
																deleteMessageIds.Add(id);
																msg_obj.Delete();
															}
															if(deleteMessageIds.Count > 0) {
																// Если есть сообщения, которые подлежат удалению, значит для них завезли пользователи, которых также удаляем
																CriteriaOperator criteria_usr = new InOperator("SystemMessageId", deleteMessageIds);
																foreach(XPBaseObject msg_usr_obj in uow.GetObjects(classInfo_msg_us, criteria_usr, null, 0, true, true).Cast<XPBaseObject>().ToList()) {
																	msg_usr_obj.Delete();
																}
															}
															uow.CommitChanges();
															// Commits each batch, then clears the session and
															// forces a collection so memory stays bounded across
															// batches.
															VspDataHelper.Clear(uow); GC.Collect();
															// Percentage is cumulative rows over the total in
															// integer math; for 250000 rows the batches report
															// 40%, 80% and 100%.
															Sync.progressInfo.SetProgressSubText($"Таблица: \"SystemMessage\" - {(count_p += msg_objs.Count) * 100 / count}%");
														}
													} while(msg_objs.Count == 100000);
												}
											}
											DropColumn("SystemMessage", "DriverType");
										}
										// Both conversions commit together in the explicit
										// transaction; any failure rolls it back, ignores errors
										// from the rollback itself and rethrows the original
										// exception.
										SyncInfo.Provider.ExplicitCommitTransaction();
									} catch {
										try {
											SyncInfo.Provider.ExplicitRollbackTransaction();
										} catch { }
										throw;
									} finally {
										// Restores the previous timeout and clears the progress
										// text on success and on failure alike.
										SyncInfo.Provider.CommandTimeOut = oldTimeOut;
										Sync.progressInfo.SetProgressSubText("");
									}
								}
							}
							// All version blocks share this single case; falling out of it ends
							// the step.
							break;
						}
						default:
							break;
					}
				}
			}
		}
	}
}
