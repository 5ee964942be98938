/*
 * The form keeps the map window's toolbar and context menu in step with the map, the user's rights
 * and the current mapMode. It reacts to data-change notifications by painting, re-adding or
 * deleting map objects, and closes itself when its map is removed or the user's default map
 * changes. It also starts a database-only poll of the equipment behind a selected measure scheme.
 * Polling hands per-system-node task lists to dsHelper. The fields percents, lastTask,
 * hasAnyError, userCancelTask and isRunning hold the run state that UpdateProgressBar and
 * UpdateStatusLabel display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Services;
using ObvaTo.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.Map;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    public partial class VspFormMaps : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Sets which bar and menu items are visible from map presence, the EditMapNodes right, map
        /// type and mapMode. With no map, disableAllBarVisibility hides the items and nothing else
        /// runs. In Edit mode the grid add and remove items and the move, edit and delete items
        /// show, while level up and down and the symbol scheme item hide; View mode swaps these.
        /// The split panel and level control are shown in both modes.
        /// </summary>
        private void UpdateVisibility()
        {
            if (mapControl1.Map == null)
            {
                disableAllBarVisibility();
                return;
            }

            // Denying EditMapNodes hides the edit toggle, so this button offers no way into Edit
            // mode for such users.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.EditMapNodes))
            {
                startEdit.Visibility = BarItemVisibility.Never;
            }
            else
            {
                startEdit.Visibility = BarItemVisibility.Always;
            }

            // Both branches hide FindAddress and GisFieldsSettings, so they end up hidden for any
            // map type.
            if (mapControl1.MapType == TypeMapEnum.BingMap || mapControl1.MapType == TypeMapEnum.OpenStreetMap || mapControl1.MapType == TypeMapEnum.HereMaps || mapControl1.MapType == TypeMapEnum.Teleatlas)
            {
                FindAddress.Visibility = BarItemVisibility.Never;
                GisFieldsSettings.Visibility = BarItemVisibility.Never;
            }
            else
            {
                FindAddress.Visibility = BarItemVisibility.Never;
                GisFieldsSettings.Visibility = BarItemVisibility.Never;
            }

            if (mapMode == MapMode.Edit)
            {
                MenuAddGrid.Visibility = BarItemVisibility.Always;
                MenuRemoveGrid.Visibility = BarItemVisibility.Always;
                MenuMapLevelUp.Visibility = BarItemVisibility.Never;
                MenuMapLevelDown.Visibility = BarItemVisibility.Never;

                splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
                mapLevelControl1.Visible = true;

                ConMenuMove.Visibility = BarItemVisibility.Always;
                ConMenuEdit.Visibility = BarItemVisibility.Always;
                ConMenuDelete.Visibility = BarItemVisibility.Always;
                barRemove.Visibility = BarItemVisibility.Always;
                ConMenuDeleteReference.Visibility = BarItemVisibility.Never;
                barSymbolScheme.Visibility = BarItemVisibility.Never;
            }
            else
            {
                MenuAddGrid.Visibility = BarItemVisibility.Never;
                MenuRemoveGrid.Visibility = BarItemVisibility.Never;
                MenuMapLevelUp.Visibility = BarItemVisibility.Always;
                MenuMapLevelDown.Visibility = BarItemVisibility.Always;

                splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
                mapLevelControl1.Visible = true;

                ConMenuMove.Visibility = BarItemVisibility.Never;
                ConMenuEdit.Visibility = BarItemVisibility.Never;
                ConMenuDelete.Visibility = BarItemVisibility.Never;
                barRemove.Visibility = BarItemVisibility.Never;
                ConMenuDeleteReference.Visibility = BarItemVisibility.Never;
                barSymbolScheme.Visibility = BarItemVisibility.Always;
            }
        }

        /// <summary>
        /// Toggles mapMode and mirrors it in the pressed state of startEdit. Any mode other than
        /// View switches to View. XmlMapObjectParams is read from the current map before ReInitMap
        /// runs, and the selection is cleared first.
        /// </summary>
        private void startEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapMode == MapMode.View)
            {
                mapMode = MapMode.Edit;
                startEdit.Down = true;
            }
            else
            {
                mapMode = MapMode.View;
                startEdit.Down = false;
            }

            XmlMapObjectParams = mapControl1.Map.XmlMapObjectParams;
            SelectedItem = null;
            ReInitMap();
        }

        /// <summary>
        /// Returns true when a scheme passes the system-type filter held in the BarItemsMakeFilter
        /// check items. If no item is checked, the result is false. A checked All returns true
        /// without looking at the scheme. Otherwise, the scheme's SystemType, cast to
        /// SchemeSystemTypeEnum, must contain at least one checked flag. For example, if a type
        /// combines flags X and Y and only Y is checked, HasFlag(Y) makes the result true. The
        /// dictionary must hold an All key, or the indexer throws.
        /// </summary>
        private bool IsAllowedFilter(DbMeasureScheme scheme)
        {
            if (BarItemsMakeFilter.Where(c => c.Value.Checked).Count() == 0)
            {
                return false;
            }
            bool result = false;
            if (BarItemsMakeFilter[SchemeSystemTypeEnum.All].Checked != true)
            {
                foreach (var KeyValue in BarItemsMakeFilter)
                {
                    if (KeyValue.Key != SchemeSystemTypeEnum.All && KeyValue.Value.Checked && ((SchemeSystemTypeEnum)scheme.SchemeId.SystemType).HasFlag(KeyValue.Key))
                    {
                        result = true;
                    }
                }
            }
            else
            {
                return true;
            }

            return result;
        }

        /// <summary>
        /// Subscriber callback for data changes. Off the UI thread, it reposts itself through
        /// BeginInvoke and returns without waiting, so every branch below touches controls only on
        /// the UI thread. Work is chosen by args.ClassInfo, and only one branch runs per call.
        /// </summary>
        public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DataEventToCollectionEventHandler(DataEventToCollection), new object[] { sender, args });
                return;
            }

            if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                // Scheme updates are painted only on OpenStreetMap or BingMap maps and only for
                // ids that StatusInfo allows. The object carried in the event is used when it is a
                // DbMeasureScheme. Otherwise the scheme is loaded by id from the form's Session,
                // and a missing row is skipped.
                if (mapControl1.Map is OpenStreetMap || mapControl1.Map is BingMap)
                {
                    foreach (var Object in args.ObjectsToUpdate)
                    {
                        if (StatusInfo.Default.IsAllowedMeasureScheme(Object.Key))
                        {
                            DbMeasureScheme enlar = null;
                            if (Object.Value.Object != null && Object.Value.Object is DbMeasureScheme)
                                enlar = (DbMeasureScheme)Object.Value.Object;
                            else
                                enlar = base.Session.Query<DbMeasureScheme>().FirstOrDefault(c => c.Id == Object.Key);

                            if (enlar != null) mapControl1.Map.AddPaintObject(string.Empty, TypeGroup.Uzl, enlar);
                        }
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbNode)
            {
                // Same lookup and paint path as the scheme branch, for nodes gated by
                // IsAllowedNode.
                if (mapControl1.Map is OpenStreetMap || mapControl1.Map is BingMap)
                {
                    foreach (var Object in args.ObjectsToUpdate)
                    {
                        if (StatusInfo.Default.IsAllowedNode(Object.Key))
                        {
                            DbNode node = null;
                            if (Object.Value.Object != null && Object.Value.Object is DbNode)
                                node = (DbNode)Object.Value.Object;
                            else
                                node = base.Session.Query<DbNode>().FirstOrDefault(c => c.Id == Object.Key);

                            if (node != null) mapControl1.Map.AddPaintObject(string.Empty, TypeGroup.Uzl, node);
                        }
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMapMeasureScheme)
            {
                // A removed scheme link deletes the drawn object stored in allMeasureSchemeObject
                // under that key and drops the entry, so the dictionary and the map stay in step.
                // Keys never drawn are ignored, and updates are not handled in this branch.
                foreach (var Object in args.ObjectsToRemove)
                {
                    if (allMeasureSchemeObject.ContainsKey(Object.Key))
                    {
                        mapControl1.Map.DeleteMapObject(allMeasureSchemeObject[Object.Key], null);
                        allMeasureSchemeObject.Remove(Object.Key);
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMapNode)
            {
                // Same removal pattern as the scheme branch, using allNodeObject.
                foreach (var Object in args.ObjectsToRemove)
                {
                    if (allNodeObject.ContainsKey(Object.Key))
                    {
                        mapControl1.Map.DeleteMapObject(allNodeObject[Object.Key], null);
                        allNodeObject.Remove(Object.Key);
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMapArea)
            {
                // Same removal pattern again, using allAddressObject for map areas.
                foreach (var Object in args.ObjectsToRemove)
                {
                    if (allAddressObject.ContainsKey(Object.Key))
                    {
                        mapControl1.Map.DeleteMapObject(allAddressObject[Object.Key], null);
                        allAddressObject.Remove(Object.Key);
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbRasterMapObject)
            {
                // Raster objects are addressed by their key's string form. Removals delete by that
                // id, and updates re-add by the same id with no object attached.
                foreach (var Object in args.ObjectsToRemove)
                {
                    mapControl1.Map.DeleteMapObject(Object.Key.ToString(), null);
                }

                foreach (var Object in args.ObjectsToUpdate)
                {
                    mapControl1.Map.AddPaintObject(Object.Key.ToString(), TypeGroup.Uzl, null);
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMap)
            {
                // Closes the form only when the removed map is the one shown. Close also raises
                // FormClosing, whose handler calls Stop a second time.
                foreach (var Object in args.ObjectsToRemove)
                {
                    if (mapControl1.IDMap == Object.Key)
                    {
                        Stop();
                        this.Close();
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty)
            {
                // Watches the current user's property named DefaultGis.MapId. An object carried in
                // the event is kept only if it matches that user and name; otherwise the same
                // conditions are queried by id. If the value parses as an int different from
                // IDMap, the form stops, closes and returns, and the remaining updates are
                // ignored. For example, a value of "12" while map 7 is shown closes the form. A
                // non-numeric value leaves the form open.
                foreach (var Object in args.ObjectsToUpdate)
                {
                    DbUserProperty d = null;
                    if (Object.Value.Object != null && Object.Value.Object is DbUserProperty)
                    {
                        d = (DbUserProperty)Object.Value.Object;
                        if (d.UserId.Id != VspClient.Default.UserId || !d.Name.Contains("DefaultGis.MapId"))
                            d = null;
                    }
                    else
                        d = base.Session.Query<DbUserProperty>().Where(c => c.Id == Object.Key && c.UserId.Id == VspClient.Default.UserId && c.Name.Contains("DefaultGis.MapId")).FirstOrDefault();

                    if (d != null)
                    {
                        int idMap = 0;
                        if (Int32.TryParse(d.Value, out idMap) && mapControl1.IDMap != idMap)
                        {
                            Stop();
                            Close();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redraws only when the form is maximized, the map is in the Init state and the type is
        /// VspGis.
        /// </summary>
        private void VspFormMaps_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized && mapControl1.MapState == MapState.Init && mapControl1.MapType == TypeMapEnum.VspGis)
            {
                mapControl1.Map.Redraw();
            }
        }

        public void StopGis()
        {
            // Stop and the closing handler both end up here.
            mapControl1.Stop();
        }

        public void Stop()
        {
            StopGis();
        }

        private void VspFormMaps_FormClosing(object sender, FormClosingEventArgs e)
        {
            Stop();
        }

        private void VspFormMaps_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Redraws the map whenever the form gains focus while the map is in the Init state.
        /// </summary>
        private void VspFormMaps_Activated(object sender, EventArgs e)
        {
            if (mapControl1.MapState == MapState.Init)
            {
                mapControl1.Map.Redraw();
            }
        }

        /// <summary>
        /// Opens the symbol-scheme form modally, owned by ParentForm, for the equipment on the
        /// selected scheme's node equipment. It does nothing unless a scheme is selected and has a
        /// NodeEquipId.
        /// </summary>
        private void barSymbolScheme_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem != null && SelectedItem is DbMeasureScheme)
            {
                var scheme = (DbMeasureScheme)SelectedItem;
                if (scheme.NodeEquipId != null)
                {
                    var equip = scheme.NodeEquipId.EquipId;
                    VspFormManager.OpenForm<VspFormEquipSymbolSchemes>(this.ParentForm, VspFormShowTypeEnum.ShowModal, VspFormReasonTypeEnum.Default, equip);
                }
            }
        }

        /// <summary>
        /// Polls data for the equipment behind the selected scheme. It returns while a run is
        /// active, so runs never overlap, and it also returns when the selection is not a
        /// DbMeasureScheme. VspSelectedData.TotalEquips expands the scheme into its equipment.
        /// </summary>
        private void barReadSelected_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (isRunning)
            {
                return;
            }

            if (SelectedItem is DbMeasureScheme == false)
            {
                return;
            }

            if (SelectedItem == null)
            {
                return;
            }

            ISet<DbMeasureScheme> schemes = new HashSet<DbMeasureScheme> {
                (DbMeasureScheme)SelectedItem,
            };

            DbEquip[] selectedData;
            if (schemes.Count > 0)
            {
                var sel = new VspSelectedData(schemes);
                selectedData = sel.TotalEquips(Session).ToArray();
            }
            else
            {
                return;
            }

            // Так как gpoeqp почти всегда содержит только одно устройство и
            // обработка получилась слишком долгой, то необходимо распределить по java-серверам
            List<DbEquip> selectedDataOther = new List<DbEquip>();
            List<DbEquip> selectedDataJava = new List<DbEquip>();
            // Equipment whose connection type is unknown (null info) or lacks UseJavaServer goes
            // to selectedDataOther; only the Java list is polled below.
            foreach (DbEquip eq in selectedData)
            {
                ConnectionTypeInfo info = ConnectionTypeHelper.FindConnectionType(eq.GroupConnectionId);
                if (info != null && info.Capability.HasFlag(ConnectionTypeCapabilityEnum.UseJavaServer))
                {
                    selectedDataJava.Add(eq);
                }
                else
                {
                    selectedDataOther.Add(eq);
                }
            }

            if (selectedDataJava.Count > 0)
            {
                // Builds one PollTPData task per system node, keyed by node id. Keys are unique
                // because they come from GroupBy, so Add cannot throw for a duplicate key.
                // OnlyDataBase is added to each task's ProcessStyle, and pollDataRequestTask is
                // attached under "task" when set.
                var tasks = new Dictionary<int, List<DsHelperTask>>();

                var groups = selectedDataJava.GroupBy(c => c.GroupConnectionId.SystemNodeId.Id);
                foreach (var items in groups)
                {
                    var listTasks = new List<DsHelperTask>();
                    var task = new DsHelperTask
                    {
                        SystemNodeId = items.Key,
                        Type = DsHelperTaskTypeEnum.PollTPData,
                    };
                    task.ProcessStyle |= RequestProcessStyleEnum.OnlyDataBase;

                    task.Equips.AddRange(items.ToList());
                    if (pollDataRequestTask != null)
                    {
                        task.Objects.Add("task", pollDataRequestTask);
                    }

                    listTasks.Add(task);
                    tasks.Add(items.Key, listTasks);
                }

                if (tasks.Count > 0)
                {
                    // Error and cancel flags and the percentages are reset before starting, so
                    // status and progress reflect only this run. lastTask is set before
                    // UpdateStatusLabel reads it.
                    hasAnyError = false;
                    userCancelTask = false;
                    CleanPercent();

                    lastTask = EquipListTaskEnum.PollData;
                    dsHelper.Start(tasks);
                    UpdateEnabledBarItems();
                    UpdateProgressBar();
                    UpdateStatusLabel();
                }
            }
        }

        /// <summary> Обновить прогресс-бар </summary>
        private void UpdateProgressBar()
        {
            // While running, shows the mean of the per-task percentages. For example, two entries
            // at 40 and 80 show 60 and the caption "Выполняется 60%". With no entries yet, or when
            // idle, the bar is hidden and zeroed, which also avoids dividing by zero.
            if (isRunning)
            {
                if (percents.Count > 0)
                {
                    barStatusProgress.EditValue = (percents.Values.Sum() / percents.Count) /** Считал, что выполняем без дополнительных задач */;
                    barStatusProgress.Caption = string.Format("{0} {1}%", "Выполняется", barStatusProgress.EditValue);
                    barStatusProgress.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    barStatusProgress.EditValue = 0;
                    barStatusProgress.Visibility = BarItemVisibility.Never;
                    barStatusProgress.Caption = string.Empty;
                }
            }
            else
            {
                barStatusProgress.EditValue = 0;
                barStatusProgress.Visibility = BarItemVisibility.Never;
                barStatusProgress.Caption = string.Empty;
            }
        }

        /// <summary> Обновить строку состояния </summary>
        private void UpdateStatusLabel()
        {
            // Picks the caption from lastTask and the run state. While running, only PollData and
            // the two control tasks are recognised; any other value, including None, throws.
            if (isRunning)
            {
                switch (lastTask)
                {
                    case EquipListTaskEnum.PollData:
                        StatusLabel.Caption = "Сбор данных...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        StatusLabel.Caption = "Включение контроля и расписания...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        StatusLabel.Caption = "Выключение контроля и расписания...";
                        break;
                    default:
                        throw new Exception("Выполняется неизвестная задача");
                }
            }
            else
            {
                // After a run, hasAnyError false gives the success text. An error together with
                // userCancelTask gives the stopped-by-user text, and other errors give the plain
                // completed text. Auto-request tasks always report success, and unlisted tasks
                // leave the caption unchanged.
                switch (lastTask)
                {
                    case EquipListTaskEnum.None:
                        StatusLabel.Caption = "Готово";
                        break;
                    case EquipListTaskEnum.PollData:
                        if (!hasAnyError)
                            StatusLabel.Caption = "Сбор данных выполнен успешно";
                        else if (userCancelTask)
                            StatusLabel.Caption = "Сбор данных остановлен пользователем";
                        else
                            StatusLabel.Caption = "Сбор данных завершен";
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        if (!hasAnyError)
                            StatusLabel.Caption = "Включение контроля и расписания выполнено успешно";
                        else if (userCancelTask)
                            StatusLabel.Caption = "Включение контроля и расписания остановлено пользователем";
                        else
                            StatusLabel.Caption = "Включение контроля и расписания завершено";
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        if (!hasAnyError)
                            StatusLabel.Caption = "Выключение контроля и расписания выполнено успешно";
                        else if (userCancelTask)
                            StatusLabel.Caption = "Выключение контроля и расписания остановлено пользователем";
                        else
                            StatusLabel.Caption = "Выключение контроля и расписания завершено";
                        break;
                    case EquipListTaskEnum.SetAutoRequestOn:
                        StatusLabel.Caption = "Включение автовызова выполнено успешно";
                        break;
                    case EquipListTaskEnum.SetAutoRequestOff:
                        StatusLabel.Caption = "Отключение автовызова выполнено успешно";
                        break;
                    default:
                        break;
                }
            }
        }

        private void CleanPercent()
        {
            // Clears progress left over from an earlier run so it is not averaged into the new
            // one.
            percents.Clear();
        }
    }
}
