/*
 * Handles dropping addresses, nodes and measure schemes onto the GIS map and the map's context
 * menu and level commands. A drop in edit mode draws a map object or reuses one, then writes a
 * link row (DbMapArea, DbMapNode or DbMapMeasureScheme) that ties the item to the user's default
 * map. It also records the new object in the in-memory dictionary for that item type, keyed by the
 * link row Id. The move, edit and delete menu handlers act on the current SelectedItem and use
 * GetIDMap to find its drawn object through those link rows. The remaining methods keep the level
 * caption and navigation in sync, and clear the selection whenever the level caption is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxZuluOcx;
using DevExpress.Map;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    public partial class VspFormMaps : VspForm
    {
        /// <summary>
        /// Accepts a drop only when a map with a current work level is loaded, the user has the
        /// map-node edit right, the map is in Init state and the form is in Edit mode. If any check
        /// fails, the drop is ignored without a message.
        /// </summary>
        private void VspFormMaps_DragDrop(object sender, DragEventArgs e)
        {
            //попадание групп объектов в карту...

            if (mapControl1.Map == null)
                return;
            if (mapControl1.Map.CurrentWorkLevel == null)
                return;

            if (!VspClient.Default.UserRights.Allow(UserRightEnum.MapNodeEdit))
                return;

            if (mapControl1.MapState != MapState.Init)
                return;

            if (mapMode == MapMode.Edit)
            {
                // The payload must be a VspSelectedData that came from another control. Drags
                // started from this form are ignored, so the map never re-links its own objects.
                var dragData = VspDragObject.GetData(e.Data);
                if (dragData == null)
                    return;

                if (dragData.SourceControl == this)
                    return;

                if (!(dragData.DragObject is VspSelectedData))
                    return;

                DbAddress itemAddress;
                VspSelectedData selectedItems = (VspSelectedData)dragData.DragObject;

                DbMapLevel currentLevel = mapControl1.Map.CurrentWorkLevel;

                System.Drawing.Point pt = new System.Drawing.Point(e.X, e.Y);
                // Drag event coordinates are in screen space. They must be converted to map client
                // coordinates before hit-testing or placing objects.
                System.Drawing.Point clientPt = this.mapControl1.PointToClient(pt);

                // Loaded once so that every new link row below points at the user's default map.
                // It is null if no map matches that id.
                var xpMap = Session.Query<DbMap>().FirstOrDefault(it => it.Id == userPropertiesDefaultGis.MapId);

                // This branch runs only when the selection resolves to a single address and the
                // current level is an area level whose AddressType equals that address's type.
                // Otherwise the node and measure scheme branches are tried in turn.
                if (selectedItems.TryGetSingleObject<DbAddress>(Session, out itemAddress) && currentLevel.TypeLevel == (int)TypeLevelEnum.MapArea && currentLevel.AddressType == itemAddress.Type)
                {
                    // An address gets at most one area per map. If a link row already exists, the
                    // drop does nothing.
                    DbMapArea xpObj = Session.Query<DbMapArea>().FirstOrDefault(it => it.AddressId.Id == itemAddress.Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                    if (xpObj == null)
                    {

                        // Focusing the map and selecting the level in the level list before
                        // hit-testing keeps the list on the level being edited.
                        mapControl1.Map.Control.Select();
                        mapLevelControl1.SelectItem(currentLevel);

                        // First tries to reuse a drawn area under the cursor on this level. If no
                        // area row on this map links to it yet, the address is attached to it and
                        // the handler ends without drawing anything.
                        string layerNameID = mapControl1.Map.FindObjectsByPoint(clientPt.X, clientPt.Y, currentLevel);
                        if (!layerNameID.IsNullOrWhiteSpace())
                        {
                            // If the area under the cursor is already linked, execution falls
                            // through and a new area is drawn at the same point.
                            if (!Session.Query<DbMapArea>().Any(it => it.MapObjectId == layerNameID && it.MapId.Id == userPropertiesDefaultGis.MapId))
                            {
                                xpObj = new DbMapArea(Session);
                                xpObj.MapId = xpMap;
                                xpObj.AddressId = itemAddress;
                                xpObj.MapObjectId = layerNameID;
                                // Persists the link to the reused area. Unlike a newly drawn area,
                                // the reused one is not added to allAddressObject.
                                Session.CommitChanges();
                                SelectedItem = itemAddress;
                                return;
                            }
                        }

                        // AddArea draws a new area at the drop point. An empty or whitespace
                        // result means nothing was created, so no link row is written.
                        layerNameID = mapControl1.Map.AddArea(clientPt.X, clientPt.Y, currentLevel);
                        if (!layerNameID.IsNullOrWhiteSpace())
                        {
                            xpObj = new DbMapArea(Session);
                            xpObj.MapId = xpMap;
                            xpObj.AddressId = itemAddress;
                            xpObj.MapObjectId = layerNameID;
                            Session.CommitChanges();
                            // Records link row Id to map object id. The Id is read after
                            // CommitChanges, so the dictionary uses the persisted key.
                            allAddressObject.Add(xpObj.Id, layerNameID);
                            // Makes the just-linked item the current selection, which the context
                            // menu handlers act on.
                            SelectedItem = itemAddress;
                        }
                    }
                }
                else
                {
                    DbNode itemNode;
                    // Nodes are accepted only on a Node level. A node that already has a link row
                    // on this map is left as it is.
                    if (selectedItems.TryGetSingleObject<DbNode>(Session, out itemNode) && currentLevel.TypeLevel == (int)TypeLevelEnum.Node)
                    {
                        //проверить в текущем уровне есть ли такой Узел.
                        DbMapNode xpObj = Session.Query<DbMapNode>().FirstOrDefault(it => it.NodeId.Id == itemNode.Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                        if (xpObj == null)
                        {
                            mapControl1.Map.Control.Select();
                            // AddUzl places a Node-type object for this node at the drop point and
                            // returns its map object id. An empty result skips the link row.
                            string layerNameID = mapControl1.Map.AddUzl(clientPt.X, clientPt.Y, TypeLevelEnum.Node, itemNode);

                            if (!layerNameID.IsNullOrWhiteSpace())
                            {
                                xpObj = new DbMapNode(Session);
                                xpObj.MapId = xpMap;
                                xpObj.NodeId = itemNode;
                                xpObj.MapObjectId = layerNameID;
                                Session.CommitChanges();
                                // Keeps allNodeObject in step with the new row, so a later delete
                                // can remove the entry by the same Id.
                                allNodeObject.Add(xpObj.Id, layerNameID);
                                SelectedItem = itemNode;
                            }
                        }
                    }
                    else
                    {
                        DbMeasureScheme itemScheme;
                        // Same flow as for nodes, but for measure schemes on a MeasureScheme
                        // level, tracked in allMeasureSchemeObject.
                        if (selectedItems.TryGetSingleObject<DbMeasureScheme>(Session, out itemScheme) && currentLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme)
                        {
                            //проверить в текущем уровне есть ли такой объект.
                            var xpObj = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MeasureSchemeId.Id == itemScheme.Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                            if (xpObj == null)
                            {
                                mapControl1.Map.Control.Select();
                                string layerNameID = mapControl1.Map.AddUzl(clientPt.X, clientPt.Y, TypeLevelEnum.MeasureScheme, itemScheme);

                                if (!layerNameID.IsNullOrWhiteSpace())
                                {
                                    xpObj = new DbMapMeasureScheme(Session);
                                    xpObj.MapId = xpMap;
                                    xpObj.MeasureSchemeId = itemScheme;
                                    xpObj.MapObjectId = layerNameID;
                                    Session.CommitChanges();
                                    allMeasureSchemeObject.Add(xpObj.Id, layerNameID);

                                    SelectedItem = itemScheme;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the drawn object id of an address, node or measure scheme on the default map by
        /// querying the matching link table. It returns an empty string for a null item, and null
        /// for other types or when no link row exists. Otherwise it returns the stored MapObjectId.
        /// Callers test only for null.
        /// </summary>
        private string GetIDMap(XPBaseObject item)
        {
            string ret = null;

            if (item == null)
                return string.Empty;

            if (item is DbAddress)
            {
                DbMapArea findXpObj = Session.Query<DbMapArea>().FirstOrDefault(it => it.AddressId.Id == ((DbAddress)item).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                if (findXpObj != null)
                {
                    ret = findXpObj.MapObjectId;
                }
            }
            else
            if (item is DbNode)
            {
                DbMapNode findXpObj = Session.Query<DbMapNode>().FirstOrDefault(it => it.NodeId.Id == ((DbNode)item).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                if (findXpObj != null)
                {
                    ret = findXpObj.MapObjectId;
                }
            }
            else
            if (item is DbMeasureScheme)
            {
                DbMapMeasureScheme findXpObj = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MeasureSchemeId.Id == ((DbMeasureScheme)item).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                if (findXpObj != null)
                {
                    ret = findXpObj.MapObjectId;
                }
            }
            return ret;
        }

        /// <summary>
        /// Starts moving the drawn object of the selected item. Nothing happens if the item has no
        /// link on this map.
        /// </summary>
        private void ConMenuMove_ItemClick(object sender, ItemClickEventArgs e)
        {
            //для перемещения объектов на карте. 

            string id = GetIDMap(SelectedItem);

            if (id != null)
            {
                mapControl1.Map.MoveMapObject(id, SelectedItem);
            }
        }

        /// <summary>
        /// Focuses the map, starts editing the linked object and selects it, so the object being
        /// edited is shown as selected.
        /// </summary>
        private void ConMenuEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            string id = GetIDMap(SelectedItem);
            if (id != null)
            {
                mapControl1.Map.Control.Select();
                mapControl1.Map.EditObject(id);
                mapControl1.Map.SelectObject(id);
            }
        }

        /// <summary>
        /// After confirmation, removes both the drawn object and its link row. Nothing is done
        /// without a map or when the map mode is None.
        /// </summary>
        private void ConMenuDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.Map == null)
                return;

            if (mapMode == MapMode.None)
                return;

            string id = GetIDMap(SelectedItem);
            if (id != null)
            {
                // The three type checks are separate ifs. A confirmed delete clears SelectedItem,
                // so the later checks no longer match. A declined prompt leaves the selection
                // unchanged.
                if (SelectedItem is DbNode)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить " + (SelectedItem as DbNode).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        mapControl1.Map.DeleteMapObject(id, SelectedItem);

                        var xpObjDelete = Session.Query<DbMapNode>().FirstOrDefault(it => it.NodeId.Id == ((DbNode)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

                        // The dictionary is keyed by the link row Id, so its entry is removed
                        // while the row object is still at hand.
                        if (xpObjDelete != null && allNodeObject.ContainsKey(xpObjDelete.Id))
                        {
                            allNodeObject.Remove(xpObjDelete.Id);
                        }

                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                        // Clearing the selection keeps the menus from acting on an item that no
                        // longer has a drawn object.
                        SelectedItem = null;
                    }
                }
                if (SelectedItem is DbMeasureScheme)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить " + (SelectedItem as DbMeasureScheme).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        mapControl1.Map.DeleteMapObject(id, SelectedItem);

                        var xpObjDelete = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MeasureSchemeId.Id == ((DbMeasureScheme)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

                        if (xpObjDelete != null && allMeasureSchemeObject.ContainsKey(xpObjDelete.Id))
                        {
                            allMeasureSchemeObject.Remove(xpObjDelete.Id);
                        }
                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                        SelectedItem = null;
                    }
                }
                if (SelectedItem is DbAddress)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить " + (SelectedItem as DbAddress).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        mapControl1.Map.DeleteMapObject(id, SelectedItem);

                        var xpObjDelete = Session.Query<DbMapArea>().FirstOrDefault(it => it.AddressId.Id == ((DbAddress)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

                        if (xpObjDelete != null && allAddressObject.ContainsKey(xpObjDelete.Id))
                        {
                            allAddressObject.Remove(xpObjDelete.Id);
                        }
                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                        SelectedItem = null;
                    }
                }
                // Runs whether or not a deletion was confirmed, so the bar items reflect the
                // current selection.
                UpdateEnabledBarItems();
            }
        }

        /// <summary>
        /// After confirmation, deletes only the link row of the selected item. The drawn object
        /// stays on the map, and the dictionaries and SelectedItem are not changed.
        /// </summary>
        private void ConMenuDeleteReference_ItemClick(object sender, ItemClickEventArgs e)
        {
            //Удаление обьекта привязки.
            string id = GetIDMap(SelectedItem);
            if (id != null)
            {
                if (SelectedItem is DbNode)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить привязку " + (SelectedItem as DbNode).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        var xpObjDelete = Session.Query<DbMapNode>().FirstOrDefault(it => it.NodeId.Id == ((DbNode)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

                        // If no link row is found, the prompt has still been shown but nothing is
                        // deleted.
                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                    }
                }
                if (SelectedItem is DbMeasureScheme)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить привязку " + (SelectedItem as DbMeasureScheme).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        var xpObjDelete = Session.Query<DbMapMeasureScheme>().FirstOrDefault(it => it.MeasureSchemeId.Id == ((DbMeasureScheme)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                    }
                }
                if (SelectedItem is DbAddress)
                {
                    if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить привязку " + (SelectedItem as DbAddress).FullName + "?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        var xpObjDelete = Session.Query<DbMapArea>().FirstOrDefault(it => it.AddressId.Id == ((DbAddress)SelectedItem).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
                        if (xpObjDelete != null)
                        {
                            Session.Delete(xpObjDelete);
                            Session.CommitChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the current level's description in the status bar, or hides that bar item when no
        /// map is loaded.
        /// </summary>
        private void UpdateCurrentLevelString()
        {
            //обновление текущего уровня карты. 
            if (mapControl1.Map == null)
            {
                barCurrentLevel.Visibility = BarItemVisibility.Never;

                return;
            }

            barCurrentLevel.Visibility = BarItemVisibility.Always;

            string curLevelName = string.Empty;
            DbMapLevel[] wl = mapControl1.Map.WorkLevels;

            // The index must be a valid position in WorkLevels and not -1, which means no current
            // level. Otherwise the caption shows an empty level name.
            if (wl.Count() > mapControl1.Map.IndexCurrentWorkLevel && mapControl1.Map.IndexCurrentWorkLevel != -1)
            {
                if (mapControl1.Map != null)
                {
                    curLevelName = VspCommonHelper.GetDescription((TypeLevelEnum)wl[mapControl1.Map.IndexCurrentWorkLevel].TypeLevel);
                }
                // Strips this marker text from the enum description before it is displayed.
                curLevelName = curLevelName.Replace("#SOLREVEX", string.Empty);
            }

            barCurrentLevel.Caption = string.Format("Текущий уровень: {0}", curLevelName);
            // Refreshing the level clears the selection, so the bar items and the selected-object
            // caption are reset to match.
            SelectedItem = null;
            UpdateEnabledBarItems();
            UpdateCaptionSelectedObject(null);
        }

        /// <summary>
        /// Only in Init state: zooms the map up, then selects the new current level in the level
        /// list. The list is not touched when the index is -1.
        /// </summary>
        private void MenuMapLevelUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.MapState == MapState.Init)
            {
                mapControl1.Map.ZoomUp();//увеличиваем.
                //после увеличения текущий становится на единицу выше. 
                if (mapControl1.Map.IndexCurrentWorkLevel != -1)
                {
                    mapLevelControl1.SelectItem(mapControl1.Map.WorkLevels[mapControl1.Map.IndexCurrentWorkLevel]);
                }
            }
        }

        /// <summary>
        /// Steps down one work level only from index 1 or above, so level 0 is the lowest
        /// reachable. For example, index 2 becomes 1 and the list selects WorkLevels[1].
        /// </summary>
        private void MenuMapLevelDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.MapState == MapState.Init)
            {
                if (mapControl1.Map.IndexCurrentWorkLevel > 0)
                {
                    mapControl1.Map.IndexCurrentWorkLevel--;//уменьшаем.
                    if (mapControl1.Map.IndexCurrentWorkLevel != -1)
                    {
                        mapLevelControl1.SelectItem(mapControl1.Map.WorkLevels[mapControl1.Map.IndexCurrentWorkLevel]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets each of these bar items to Never, so none of them is shown until something sets its
        /// visibility again.
        /// </summary>
        void disableAllBarVisibility()
        {
            FindAddress.Visibility = BarItemVisibility.Never;
            GisFieldsSettings.Visibility = BarItemVisibility.Never;
            MenuAddGrid.Visibility = BarItemVisibility.Never;
            MenuRemoveGrid.Visibility = BarItemVisibility.Never;
            MenuMapLevelUp.Visibility = BarItemVisibility.Never;
            MenuMapLevelDown.Visibility = BarItemVisibility.Never;
            startEdit.Visibility = BarItemVisibility.Never;
            MenuMapScale.Visibility = BarItemVisibility.Never;
            MenuFullMap.Visibility = BarItemVisibility.Never;
            barReadSelected.Visibility = BarItemVisibility.Never;
            barStop.Visibility = BarItemVisibility.Never;
            barSettings.Visibility = BarItemVisibility.Never;
            barViewReport.Visibility = BarItemVisibility.Never;
            barMakeReports.Visibility = BarItemVisibility.Never;
            barReportFiles.Visibility = BarItemVisibility.Never;
            barAnalysisMenu.Visibility = BarItemVisibility.Never;
            barShowPollData.Visibility = BarItemVisibility.Never;
            barSystemMessageStatus.Visibility = BarItemVisibility.Never;
            barSystemMessageUser.Visibility = BarItemVisibility.Never;
            barOpen.Visibility = BarItemVisibility.Never;
            barRemove.Visibility = BarItemVisibility.Never;
            MapSize.Visibility = BarItemVisibility.Never;
            MapNodeSize.Visibility = BarItemVisibility.Never;
            barSystemMessage.Visibility = BarItemVisibility.Never;
            barSubFilter.Visibility = BarItemVisibility.Never;
        }
    }
}
