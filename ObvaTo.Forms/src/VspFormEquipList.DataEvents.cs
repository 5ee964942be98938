using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
#if NETCOREAPP3_0
using System.Text.Json;
#else
using Newtonsoft.Json;
#endif
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraMap;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.Xpo;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
	public partial class VspFormEquipList : VspForm, ISubscriberToCollection {

		#region Events
		public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args) {
			if (InvokeRequired) {
				BeginInvoke(new DataEventToCollectionEventHandler(DataEventToCollection), new object[] { sender, args });
				return;
			}

			if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquipList) {
				if (wrapEquipList.Object != null) {
					if (args.ObjectsToRemove.ContainsKey(wrapEquipList.Object.Id)) {
						//Объект перечня удален
						Close(true);
						return;
					}
					else if (args.ObjectsToUpdate.ContainsKey(wrapEquipList.Object.Id)) {
						//Объект перечня обновлен
						var equipList = Session.GetObjectByKey<DbEquipList>(wrapEquipList.Object.Id, true, false);
						if (equipList != null) {
							wrapEquipList.Name = equipList.Name;
							barName.EditValue = wrapEquipList.Name;

							SetFormText();
						}
					}
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquipListItem) {
				if (wrapEquipList.Object != null) {
					var hasChange = false;
					BeginUpdate();

					var wrapEquipListItemByEquipListItemDict = wrapEquipList.WrapEquipListItems.Where(it => it.Object != null).ToDictionary(it => it.Object.Id);
					var wrapEquipListItemByEquipDict = wrapEquipList.WrapEquipListItems.ToDictionary(it => it.EquipId);

					WrapEquipListItem item = null;
					foreach (int id in args.ObjectsToRemove.Keys) {
						if (wrapEquipListItemByEquipListItemDict.TryGetValue(id, out item)) {
							RemoveItem(item);
							hasChange = true;
						}
					}

					var wrapEquipListItemRows = new List<WrapEquipListItem>();

					foreach (int id in args.ObjectsToUpdate.Keys) {
						var eli = Session.GetObjectByKey<DbEquipListItem>(id, true, false);
						if (eli != null && eli.EquipListId == wrapEquipList.Object) {
							if (wrapEquipListItemByEquipListItemDict.TryGetValue(id, out item)) {
								var row = table.Rows.Find(item.EquipId);
								item.FillData(eli);

								if (row != null)
									FillDataRow(row, item);
							}
							else if (wrapEquipListItemByEquipDict.TryGetValue(eli.EquipId.Id, out item)) {

								if (item.Object == null)
									item.Assign(eli);

								var row = table.Rows.Find(item.EquipId);
								item.FillData(eli);

								if (row != null)
									FillDataRow(row, item);
							}
							else {
								item = new WrapEquipListItem(wrapEquipList, eli);
								wrapEquipList.WrapEquipListItems.Add(item);
								wrapEquipListItemRows.Add(item);
							}

						}
						else if (wrapEquipListItemByEquipListItemDict.TryGetValue(id, out item)) {
							RemoveItem(item);
							hasChange = true;
						}
					}

					if (wrapEquipListItemRows.Count > 0) {
						var equipIds = wrapEquipListItemRows.Select(it => it.EquipId).ToArray();
						UpdateCustomPropertiesData(equipIds);
						StatisticBag.UpdateEquipStatistics(Session, equipIds);
						StatisticBag.UpdateEquipTimeSpans(Session, equipIds);
						StatisticBag.UpdateLastEquipPollDataSources(Session, equipIds);
						foreach (var it in wrapEquipListItemRows) {
							var row = table.NewRow();
							FillDataRow(row, it);
							table.Rows.Add(row);
						}
						hasChange = true;
					}

					EndUpdate();

					if (hasChange) {
						UpdateStatusCounts();
					}
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					BeginUpdate();

					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (args.ObjectsToRemove.ContainsKey(item.EquipId)) {
							RemoveItem(item);
						}
						else if (args.ObjectsToUpdate.ContainsKey(item.EquipId)) {
							var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
							if (equip != null) {
								item.FillData(equip);

								FillRow(item.EquipId);
							}
						}
					}

					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbGroupConnection) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					BeginUpdate();

					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (args.ObjectsToUpdate.ContainsKey(item.GroupConnectionId)) {
							var groupConnection = Session.GetObjectByKey<DbGroupConnection>(item.GroupConnectionId, true, false);
							if (groupConnection != null) {
								var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
								if (equip != null) {
									item.FillData(equip);

									FillRow(item.EquipId);

								}
							}
						}
					}

					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemNode) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					BeginUpdate();

					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (args.ObjectsToUpdate.ContainsKey(item.SystemNodeId)) {
							var systemNode = Session.GetObjectByKey<DbSystemNode>(item.SystemNodeId, true, false);
							if (systemNode != null) {
								var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
								if (equip != null) {
									item.FillData(equip);

									FillRow(item.EquipId);
								}
							}
						}
					}

					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquipProperty) {
				var updateRowIds = new HashSet<int>();
				string equipPropertyName = null;
				int equipPropertyEquipId = 0;

				if (args.ObjectsToRemove.Count > 0) {
					foreach (var equipStatistics in StatisticBag.EquipStatistics.ToArray()) {
						foreach (var statsIdPair in equipStatistics.Value.TableStatistics.ToArray()) {
							if (statsIdPair.Value.GetType() == typeof(PollDataTableStatistic) && args.ObjectsToRemove.ContainsKey(((PollDataTableStatistic)statsIdPair.Value).Id.Value) ||
									statsIdPair.Value.GetType() == typeof(PollDataCurrentStatistic) && args.ObjectsToRemove.ContainsKey(((PollDataCurrentStatistic)statsIdPair.Value).Id.Value)) {
								updateRowIds.Add(equipStatistics.Key);
								equipStatistics.Value.TableStatistics.Remove(statsIdPair.Key);
							}
						}
						if (equipStatistics.Value.TableStatistics.Count == 0)
							StatisticBag.EquipStatistics.Remove(equipStatistics.Key);
					}
					foreach (var pair in args.ObjectsToRemove) {
						equipPropertyName = null;
						equipPropertyEquipId = 0;
						foreach (var dataPair in pair.Value.Properties) {
							switch (dataPair.Key) {
								case "Name":
									equipPropertyName = dataPair.Value;
									break;
								case "EquipId":
									equipPropertyEquipId = int.Parse(dataPair.Value);
									break;
							}
						}
						if (!equipPropertyName.IsNullOrWhiteSpace() && equipPropertyEquipId != 0 && table.Rows.Find(equipPropertyEquipId) != null) {
							if (equipPropertyName == "LastEquipTimeUtcOffset") {
								updateRowIds.Add(equipPropertyEquipId);
								StatisticBag.EquipTimeSpans.Remove(equipPropertyEquipId);
							}
							else if (equipPropertyName == "LastEquipPollDataSource") {
								updateRowIds.Add(equipPropertyEquipId);
								StatisticBag.EquipPollDataSources.Remove(equipPropertyEquipId);
							}

						}
					}
				}
				{
					var updateMeterIds = new List<int>();
					var updateTimeSpanIds = new List<int>();
					var updateEquipPollDataSourceIds = new List<int>();
					foreach (var pair in args.ObjectsToUpdate) {
						equipPropertyName = null;
						equipPropertyEquipId = 0;
						foreach (var dataPair in pair.Value.Properties) {
							switch (dataPair.Key) {
								case "Name":
									equipPropertyName = dataPair.Value;
									break;
								case "EquipId":
									equipPropertyEquipId = int.Parse(dataPair.Value);
									break;
							}
						}
						if (!equipPropertyName.IsNullOrWhiteSpace() && equipPropertyEquipId != 0 && table.Rows.Find(equipPropertyEquipId) != null) {
							if (equipPropertyName.StartsWith(string.Format("{0}.{1}", "PollDataTableStatistic", ArchiveTableTypeEnum.Present)) ||
									equipPropertyName.StartsWith("PollDataCurrentStatistic"))
								updateMeterIds.Add(pair.Key);
							else if (equipPropertyName == "LastEquipTimeUtcOffset")
								updateTimeSpanIds.Add(pair.Key);
							else if (equipPropertyName == "LastEquipPollDataSource")
								updateEquipPollDataSourceIds.Add(pair.Key);
						}
					}

					if (updateMeterIds.Count > 0) {
						foreach (var equipProperty in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, updateMeterIds, true).Cast<DbEquipProperty>().ToArray()) {
							if (equipProperty != null) {
								var stat = StatisticBag.ParseEquipStatistic(equipProperty);
								if (stat != null) {
									StatisticBag.UpdateEquipStatistic(equipProperty.EquipId, stat);
									updateRowIds.Add(equipProperty.EquipId.Id);
								}
							}
						}
					}
					if (updateTimeSpanIds.Count > 0) {
						foreach (var equipProperty in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, updateTimeSpanIds, true).Cast<DbEquipProperty>().ToArray()) {
							if (equipProperty != null) {
								StatisticBag.UpdateEquipTimeSpan(equipProperty);
								updateRowIds.Add(equipProperty.EquipId.Id);
							}
						}
					}
					if (updateEquipPollDataSourceIds.Count > 0) {
						foreach (var equipProperty in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, updateEquipPollDataSourceIds, true).Cast<DbEquipProperty>().ToArray()) {
							if (equipProperty != null) {
								StatisticBag.UpdateLastEquipPollDataSource(equipProperty);
								updateRowIds.Add(equipProperty.EquipId.Id);
							}
						}
					}
					if (updateRowIds.Count > 0) {
						BeginUpdate();
						foreach (var updateRowId in updateRowIds)
							FillRow(updateRowId);
						EndUpdate();
					}
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureScheme) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					HashSet<int> updateEquipIds = null;
					if (args.ObjectsToUpdate.Count > 0) {
						//При необходимости обновляем статистики по схеме замеров
						updateEquipIds = Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, args.ObjectsToUpdate.Keys, true).
							Cast<DbMeasureScheme>().Where(it => it.NodeEquipId != null).Select(it => it.NodeEquipId.EquipId.Id).ToHashSet();
					}

					//Обновляем строки перечня
					BeginUpdate();
					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						var isDataToUpdate = false;
						if (updateEquipIds != null && updateEquipIds.Contains(item.EquipId))
							isDataToUpdate = true;
						else if (item.MeasureSchemeIds != null) {
							foreach (var it in item.MeasureSchemeIds)
								if (args.ObjectsToUpdate.ContainsKey(it) || args.ObjectsToRemove.ContainsKey(it)) {
									isDataToUpdate = true;
									break;
								}
						}
						if (isDataToUpdate) {
							var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
							if (equip != null) {
								item.FillData(equip);
								FillRow(item.EquipId);
							}
						}
					}
					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbNode) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					var nodes = Session.GetObjectsByKeys<DbNode>(args.ObjectsToUpdate.Keys, true);

					//Обновляем строки перечня
					BeginUpdate();
					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (item.NodeIds != null) {
							if (item.NodeIds.Any(it => args.ObjectsToUpdate.ContainsKey(it))) {
								var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
								if (equip != null) {
									item.FillData(equip);

									FillRow(item.EquipId);
								}
							}
						}
					}
					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbAddress) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					var addresses = Session.GetObjectsByKeys<DbAddress>(args.ObjectsToUpdate.Keys, true);

					//Обновляем строки перечня
					BeginUpdate();
					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (item.AddressIds != null) {
							if (item.AddressIds.Any(it => args.ObjectsToUpdate.ContainsKey(it))) {
								var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
								if (equip != null) {
									item.FillData(equip);

									FillRow(item.EquipId);
								}
							}
						}
					}
					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbUser) {
				if (wrapEquipList.WrapEquipListItems.Count > 0) {
					var users = Session.GetObjectsByKeys<DbUser>(args.ObjectsToUpdate.Keys, true);

					//Обновляем строки перечня
					BeginUpdate();
					foreach (var item in wrapEquipList.WrapEquipListItems.ToArray()) {
						if (item.UserIdLastEdit != null) {
							if (item.UserIdLastEdit.Any(it => args.ObjectsToUpdate.ContainsKey(it))) {
								var equip = Session.GetObjectByKey<DbEquip>(item.EquipId, true, false);
								if (equip != null) {
									item.FillData(equip);

									FillRow(item.EquipId);
								}
							}
						}
					}
					EndUpdate();
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbCustomProperty) {
				if (args.ObjectsToUpdate.Count > 0) {
					var updated = false;
					var customProps = Session.GetObjectsByKeys<DbCustomProperty>(args.ObjectsToUpdate.Keys, true);
					foreach (var customProp in customProps) {
						if (((CustomPropertyObjectTypeEnum)customProp.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip) && ((CustomPropertyDisplayInEnum)customProp.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.EquipList)) {
							if (UpdateCustomPropertyColumn(customProp)) updated = true;
						}
						else
							RemoveCustomPropertyColumn(customProp.Id);
					}
					if (updated) {
						BeginUpdate();
						foreach (DataRow row in table.Rows)
							FillDataRow(row, row.Field<WrapEquipListItem>(gridControl.ColumnObject));
						EndUpdate();
					}
				}
				if (args.ObjectsToRemove.Count > 0) {
					foreach (var key in args.ObjectsToRemove.Keys)
						RemoveCustomPropertyColumn(key);
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquipCustomProperty) {
				var updateRowIds = new HashSet<int>();
				if (args.ObjectsToRemove.Count > 0) {
					foreach (var equipCustomPropertyData in EquipCustomPropertiesData.ToArray()) {
						foreach (var customPropertyPair in equipCustomPropertyData.Value.ToArray()) {
							if (args.ObjectsToRemove.ContainsKey(customPropertyPair.Value.Id)) {
								updateRowIds.Add(equipCustomPropertyData.Key);
								equipCustomPropertyData.Value.Remove(customPropertyPair.Key);
							}
						}
						if (equipCustomPropertyData.Value.Count == 0)
							EquipCustomPropertiesData.Remove(equipCustomPropertyData.Key);
					}
				}
				{
					var updateKeys = new List<int>();
					foreach (var pair in args.ObjectsToUpdate) {
						var equipId = 0;
						foreach (var dataPair in pair.Value.Properties) {
							if (dataPair.Key == "EquipId")
								equipId = int.Parse(dataPair.Value);
						}

						if (equipId != 0 && table.Rows.Find(equipId) != null) {
							updateKeys.Add(pair.Key);
						}
					}

					if (updateKeys.Count > 0) {
						foreach (var equipCustomProperty in Session.GetObjectsByKeys<DbEquipCustomProperty>(updateKeys, true).ToArray()) {
							SetEquipCustomProperty(equipCustomProperty);
							updateRowIds.Add(equipCustomProperty.EquipId.Id);
						}
					}
					if (updateRowIds.Count > 0) {
						BeginUpdate();
						foreach (var updateRowId in updateRowIds)
							FillRow(updateRowId);
						EndUpdate();
					}
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemProperty || args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty) {
				var isTimerRun = false;
				if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemProperty) {
					if (args.ObjectsToUpdate.Any(c => c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))
							|| args.ObjectsToRemove.Any(c => c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))) {
						isTimerRun = true;
					}
				}
				if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty) {
					if (args.ObjectsToUpdate.Any(c => c.Value.Properties.Any(p => p.Key == "UserId" && p.Value == VspClient.Default.UserId.ToString()) &&
									c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))
							|| args.ObjectsToRemove.Any(c => c.Value.Properties.Any(p => p.Key == "UserId" && p.Value == VspClient.Default.UserId.ToString()) &&
									c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))) {
						isTimerRun = true;
					}
				}
				if (isTimerRun)
					timerPollDataView_Tick(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
