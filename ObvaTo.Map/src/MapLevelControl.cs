/*
 * Shows a map's work levels as rows of a flat tree list and keeps each row's caption, layer name
 * and visibility icon in step with the map. Init rebuilds the rows from MapData and subscribes to
 * the map's level add and remove events in Edit mode; UnInit clears them and unsubscribes. Each
 * LevelItem row goes through AddUpdateItem, and the focus handler moves the map's current work
 * level and turns toolbar and popup buttons on or off. The button handlers create, delete or
 * toggle levels through the map and the shared UnitOfWork, then call AddUpdateItem and the focus
 * handler to redraw. Init must run before the buttons or map events are used, because they read
 * session and MapData.Map.
 */
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;
using System.Collections.Generic;

namespace ObvaTo.Map
{
    public partial class MapLevelControl : VspUserControl
    {
        /// <summary>
        /// Set only at the end of a completed Init and cleared by UnInit. UnInit acts only while it
        /// is set, and in View mode the focus handler takes a short path while it is false.
        /// </summary>
        bool isInit = false;

        /// <summary>
        /// UnitOfWork passed to Init. barUnLink and barRemove delete level records through it and
        /// commit at once, and every LevelItem built here is given it.
        /// </summary>
        DevExpress.Xpo.UnitOfWork session;
        /// <summary>
        /// Mode from the last Init call. SelectItem reads it to decide whether to refresh the row
        /// it focuses, and the focus handler reads it to decide on the short path.
        /// </summary>
        MapMode MapMode;

        /// <summary>
        /// Must hold a Map and an itemMap before Init, or Init returns without doing anything.
        /// </summary>
        public MapData MapData { get; set; }

        /// <summary>
        /// Raised by the focus handler on every focus change. AddUpdateItem also raises it when it
        /// refreshes the focused row, so one focus change can raise it more than once.
        /// </summary>
        public event EventHandler SelectedLevelItemChange;

        #region live

        /// <summary>
        /// Null when no row is focused or when the focused row holds a MapLevelInfo rather than a
        /// LevelItem.
        /// </summary>
        public LevelItem SelectedLevelItem
        {
            get
            {
                if (treeList1.FocusedNode != null && treeList1.FocusedNode.Tag is LevelItem)
                {
                    return (LevelItem)treeList1.FocusedNode.Tag;
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the focused row's tag, which can be a LevelItem or a MapLevelInfo.
        /// </summary>
        public object SelectedNodeItem
        {
            get
            {
                if (treeList1.FocusedNode != null)
                {
                    return treeList1.FocusedNode.Tag;
                }
                return null;
            }
        }
        public MapLevelControl()
        {
            InitializeComponent();

            this.LookAndFeelComponents.Add(barManager);

            // Hands the level column to the tree list's own ColumnName property.
            this.treeList1.ColumnName = this.colMapLevel;
        }
        public void Init(DevExpress.Xpo.UnitOfWork Session, MapMode mapMode = MapMode.Edit)
        {
            // The map, its data and itemMap are all read below, so without them the control stays
            // as it was and isInit is left unchanged.
            if (this.MapData == null || this.MapData.Map == null || this.MapData.itemMap == null)
                return;

            this.session = Session;
            this.MapMode = mapMode;

            // All buttons start disabled; the focus handler turns on the ones that fit the focused
            // row.
            this.barCreate.Enabled = false;
            this.barLink.Enabled = false;
            this.barUnLink.Enabled = false;
            this.barRemove.Enabled = false;
            this.barVisible.Enabled = false;

            // Kept before the clear so focus can be restored afterwards by matching the old row's
            // itemMapLevel.
            var focusNode = treeList1.FocusedNode;
            this.treeList1.ClearNodes();

            // Edit mode adds a row for every level type even when no level record exists yet, so a
            // missing level can still be created or linked.
            if (mapMode == MapMode.Edit)
            {
                this.barVisible.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                this.treeList1.SelectImageList = this.images;
                this.bar1.Visible = true;

                // Create and Remove are shown only to users with the SpManager right; Link and
                // UnLink stay hidden until Ctrl+F12.
                if (VspClient.Default.UserRights.Allow(UserRightEnum.SpManager))
                {
                    this.barCreate.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    this.barRemove.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }


                var item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MeasureScheme };
                item.itemMapLevel = item.GetitemMapLevelByData();
                AddUpdateItem(item);


                item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.Node };
                item.itemMapLevel = item.GetitemMapLevelByData();
                AddUpdateItem(item);

                // OpenStreetMap maps get only the measure-scheme and node rows; other maps also
                // get square rows and village and city area rows.
                if (!(this.MapData.Map is OpenStreetMap))
                {
                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.Square };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    AddUpdateItem(item);

                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = AddressTypeEnum.Village };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    AddUpdateItem(item);

                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = AddressTypeEnum.City };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    AddUpdateItem(item);
                }

                // Subscribed only in Edit mode, so View mode rows do not follow levels added or
                // removed on the map.
                this.MapData.Map.AddWorkLevelEvent += Map_AddWorkLevelEvent;
                this.MapData.Map.RemoveWorkLevelEvent += Map_RemoveWorkLevelEvent;

            }
            else if (mapMode == MapMode.View)
            {
                // View mode is read-only: no create, remove or visibility buttons, no toolbar, and
                // no state icons in the tree.
                this.barCreate.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barRemove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.barVisible.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                this.treeList1.SelectImageList = null;
                this.bar1.Visible = false;


                LevelItem item;

                item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MeasureScheme };
                item.itemMapLevel = item.GetitemMapLevelByData();
                // In View mode a row is added only when GetitemMapLevelByData finds an existing
                // level.
                if (item.itemMapLevel != null)
                    AddUpdateItem(item);

                item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.Node };
                item.itemMapLevel = item.GetitemMapLevelByData();
                if (item.itemMapLevel != null)
                    AddUpdateItem(item);

                // View mode leaves out the square and area rows for Bing maps as well as
                // OpenStreetMap maps.
                if (!(this.MapData.Map is OpenStreetMap || this.MapData.Map is BingMap))
                {
                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.Square };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    if (item.itemMapLevel != null)
                        AddUpdateItem(item);

                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = AddressTypeEnum.Village };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    if (item.itemMapLevel != null)
                        AddUpdateItem(item);

                    item = new LevelItem(session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = AddressTypeEnum.City };
                    item.itemMapLevel = item.GetitemMapLevelByData();
                    if (item.itemMapLevel != null)
                        AddUpdateItem(item);
                }

                // For the three Zulu map types, each of the map's own levels is shown as an extra
                // row tagged with its level info, skipping any whose name contains the literal
                // "ВЗЛЕТСП". These rows always start with icon 1, whatever the level's actual
                // visibility.
                if (this.MapData.Map is ZuluMap8 || this.MapData.Map is ZuluMap7 || this.MapData.Map is ZuluMap)
                {
                    foreach (var levelInfo in this.MapData.Map.GetMapLevels().Where(c => !c.Name.Contains("ВЗЛЕТСП")))
                    {
                        var node = treeList1.Nodes.Where(c => c.Tag == levelInfo).FirstOrDefault();

                        string name = "";
                        if (node == null)
                            node = this.treeList1.AppendNode(new object[] { levelInfo.Name, name }, null, levelInfo);
                        node.ImageIndex = 1;
                        node.SelectImageIndex = 1;
                    }
                }

            }
            // Only a LevelItem focus is restored. SelectItem looks for a new row with the same
            // itemMapLevel reference, so if that reference was null it focuses the first row whose
            // level is also null.
            if (focusNode != null && focusNode.Tag is LevelItem)
            {
                SelectItem(((LevelItem)focusNode.Tag).itemMapLevel);
            }

            isInit = true;
        }

        /// <summary>
        /// Fired by the map when a work level is added. Each row whose LevelItem EqualsEx the new
        /// level gets it attached, is redrawn, and the focus handler is rerun so the buttons and
        /// current work level match the new state.
        /// </summary>
        private void Map_AddWorkLevelEvent(object sendet, WorkLevelEventArgs e)
        {
            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                if ((treeList1.Nodes[i].Tag as LevelItem).EqualsEx(e.item))
                {
                    (treeList1.Nodes[i].Tag as LevelItem).itemMapLevel = e.item;
                    AddUpdateItem(treeList1.Nodes[i].Tag as LevelItem);
                    treeList1_FocusedNodeChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Fired by the map when a work level is removed. Rows are matched by reference to the
        /// removed level, which is detached so the row shows as missing (icon 0, empty name).
        /// </summary>
        private void Map_RemoveWorkLevelEvent(object sendet, WorkLevelEventArgs e)
        {

            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                if ((treeList1.Nodes[i].Tag as LevelItem).itemMapLevel == e.item)
                {
                    (treeList1.Nodes[i].Tag as LevelItem).itemMapLevel = null;
                    AddUpdateItem(treeList1.Nodes[i].Tag as LevelItem);
                    treeList1_FocusedNodeChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Does nothing unless Init completed. Removing handlers that were never added, as after a
        /// View mode Init, has no effect in C#.
        /// </summary>
        public void UnInit()
        {
            if (isInit == true)
            {
                this.treeList1.ClearNodes();

                this.barCreate.Enabled = false;
                this.barLink.Enabled = false;
                this.barUnLink.Enabled = false;
                this.barRemove.Enabled = false;
                this.barVisible.Enabled = false;


                this.MapData.Map.AddWorkLevelEvent -= Map_AddWorkLevelEvent;
                this.MapData.Map.RemoveWorkLevelEvent -= Map_RemoveWorkLevelEvent;

                this.isInit = false;

            }


        }

        /// <summary>
        /// Focuses the first LevelItem row whose itemMapLevel is the same reference as item. In
        /// View mode that row is also redrawn; in other modes the loop stops after focusing it.
        /// </summary>
        public void SelectItem(DbMapLevel item)
        {
            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                if (this.treeList1.Nodes[i].Tag is LevelItem && (this.treeList1.Nodes[i].Tag as LevelItem).itemMapLevel == item)
                {
                    this.treeList1.FocusedNode = treeList1.Nodes[i];
                    if (this.MapMode != MapMode.View)
                    {
                        break;
                    }
                    AddUpdateItem(treeList1.Nodes[i].Tag as LevelItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the row tagged with this exact LevelItem or appends a new one, then writes its
        /// caption, layer name and icon. Icon 0 ("ButResetDef") marks a missing level, 1 ("Layer2")
        /// a visible level and 2 ("Слой_1") a hidden one. For example, an existing level the map
        /// reports as hidden gets its layer name and icon 2.
        /// </summary>
        public void AddUpdateItem(LevelItem item)
        {
            var node = treeList1.Nodes.Where(c => c.Tag == item).FirstOrDefault();

            string name = "";
            int imageIndex = 0;

            if (item.LevelExist)
            {
                name = this.MapData.Map.GetWorkLevelName(item.itemMapLevel);
                if (this.MapData.Map.GetWorkLevelVisible(item.itemMapLevel))
                    imageIndex = 1;
                else
                    imageIndex = 2;
            }

            // A new row takes the LevelItem as its tag, which the other handlers cast back to read
            // the level.
            if (node == null)
                node = this.treeList1.AppendNode(new object[] { item.ToString(), name }, null, item);
            else
            {
                // Cells are written only when their text has changed.
                if (node.GetValue(colMapLevel).ToString() != item.ToString())
                    node.SetValue(colMapLevel, item.ToString());
                if (node.GetValue(colMapLayerName).ToString() != name)
                    node.SetValue(colMapLayerName, name);

                // A refreshed focused row tells listeners its level data may have changed, even
                // though focus has not moved.
                if (this.treeList1.FocusedNode == node && this.SelectedLevelItemChange != null)
                    this.SelectedLevelItemChange.Invoke(this, EventArgs.Empty);
            }

            // ImageIndex and SelectImageIndex are kept equal, so a row shows the same icon whether
            // focused or not.
            if (node.ImageIndex != imageIndex)
            {
                node.ImageIndex = imageIndex;
                node.SelectImageIndex = imageIndex;
            }

        }

        /// <summary>
        /// The level column is set to custom descending sort, so this decides row order. Two
        /// LevelItems are ordered by their CompareTo; any pair involving a MapLevelInfo row gets
        /// -1.
        /// </summary>
        private void treeList1_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
        {
            e.Result = -1;

            if (e.Node1.Tag is LevelItem && e.Node2.Tag is LevelItem)
            {
                e.Result = ((LevelItem)e.Node1.Tag).CompareTo((LevelItem)e.Node2.Tag);
            }
        }

        /// <summary>
        /// Opens the link dialog modally for the current MapData; this handler itself does not
        /// refresh the rows afterwards.
        /// </summary>
        private void barLink_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspFormManager.OpenForm<FormLinkLayer>(this.ParentForm, VspFormShowTypeEnum.ShowDialog, VspFormReasonTypeEnum.None, this.MapData);
        }

        /// <summary>
        /// Also called directly with null arguments after a level changes, to recompute button
        /// states for the current focus.
        /// </summary>
        private void treeList1_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            this.barCreate.Enabled = false;
            this.barLink.Enabled = false;
            this.barUnLink.Enabled = false;
            this.barRemove.Enabled = false;
            this.barVisible.Enabled = false;
            // In View mode before Init completes, only the visibility button is updated. Nothing
            // is written to the map and the rows are not redrawn.
            if (this.isInit == false && this.MapMode == MapMode.View)
            {
                if (this.treeList1.FocusedNode != null && this.treeList1.FocusedNode.Tag is LevelItem)
                {
                    this.barVisible.Enabled = ((LevelItem)this.treeList1.FocusedNode.Tag).LevelExist;
                    
                }
                return;
            }

            if (this.treeList1.FocusedNode != null)
            {
                bool lEnabled = false;
                if (treeList1.FocusedNode.Tag is LevelItem)
                {
                    // A focused LevelItem row becomes the map's current work level, which is null
                    // when the level does not exist.
                    this.MapData.Map.CurrentWorkLevel = ((LevelItem)treeList1.FocusedNode.Tag).itemMapLevel;
                    lEnabled = ((LevelItem)treeList1.FocusedNode.Tag).LevelExist;
                    // Create and Link only apply to a missing level, UnLink and visibility only to
                    // an existing one.
                    this.barCreate.Enabled = !lEnabled;
                    this.barLink.Enabled = !lEnabled;
                    this.barUnLink.Enabled = lEnabled;
                    // Remove is enabled only for an existing level whose map layer name contains
                    // "#ВЗЛЕТСП".
                    this.barRemove.Enabled = lEnabled && this.MapData.Map.GetWorkLevelName(((LevelItem)treeList1.FocusedNode.Tag).itemMapLevel).Contains("#ВЗЛЕТСП");
                    this.barVisible.Enabled = lEnabled;
                }
                else if (treeList1.FocusedNode.Tag is MapLevelInfo)
                {
                    barVisible.Enabled = true;
                }

            }
            else this.MapData.Map.CurrentWorkLevel = null;

            // Raised before the rows are redrawn below, so listeners see the new focus first.
            if (this.SelectedLevelItemChange != null)
                this.SelectedLevelItemChange.Invoke(this, EventArgs.Empty);

            // Redraws every LevelItem row, because changing the current work level can change
            // names or visibility shown in other rows.
            foreach (TreeListNode node in this.treeList1.Nodes)
            {

                if (node.Tag is LevelItem)
                {
                    AddUpdateItem((LevelItem)node.Tag);
                    
                }
            }

        }
        /// <summary>
        /// Refreshes a MapLevelInfo row using the same icon scheme as LevelItem rows (1 visible, 2
        /// hidden); its layer name cell is always left empty.
        /// </summary>
        public void AddUpdateItem(MapLevelInfo item)
        {
            var node = treeList1.Nodes.Where(c => c.Tag == item).FirstOrDefault();

            string name = "";
            int imageIndex = 0;

            if (this.MapData.Map.GetLevelVisible(item))
                imageIndex = 1;
            else
                imageIndex = 2;

            if (node == null)
                node = this.treeList1.AppendNode(new object[] { item.ToString(), name }, null, item);

            if (node.ImageIndex != imageIndex)
            {
                node.ImageIndex = imageIndex;
                node.SelectImageIndex = imageIndex;
            }

        }
        /// <summary>
        /// Toggles the focused row's layer. Work levels are flipped through
        /// Get/SetWorkLevelVisible, plain map levels through Get/SetLevelVisible, and the row's
        /// icon is redrawn.
        /// </summary>
        private void barVisible_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.treeList1.FocusedNode == null || this.treeList1.FocusedNode.Tag == null)
                return;

            // When the map itself is in View mode, LevelItem rows cannot be toggled; MapLevelInfo
            // rows still can.
            if (this.MapData.Map.MapMode == MapMode.View && this.treeList1.FocusedNode.Tag is LevelItem)
                return;

            if (this.treeList1.FocusedNode.Tag is LevelItem)
            {
                if (this.treeList1.FocusedNode != null && (this.treeList1.FocusedNode.Tag as LevelItem).LevelExist)
                {
                    this.MapData.Map.SetWorkLevelVisible((this.treeList1.FocusedNode.Tag as LevelItem).itemMapLevel, !this.MapData.Map.GetWorkLevelVisible((this.treeList1.FocusedNode.Tag as LevelItem).itemMapLevel));
                    AddUpdateItem(treeList1.FocusedNode.Tag as LevelItem);
                }
            }
            else if (this.treeList1.FocusedNode.Tag is MapLevelInfo)
            {
                this.MapData.Map.SetLevelVisible(this.treeList1.FocusedNode.Tag as MapLevelInfo, !this.MapData.Map.GetLevelVisible(this.treeList1.FocusedNode.Tag as MapLevelInfo));
                AddUpdateItem(treeList1.FocusedNode.Tag as MapLevelInfo);
            }


        }
        /// <summary>
        /// A left or right click on a row's state icon toggles visibility. A right click on a row
        /// first focuses it, which moves the current work level and sets the buttons, and then
        /// opens the popup menu at the cursor.
        /// </summary>
        private void treeList1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var hi = treeList1.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hi.Node != null && hi.HitInfoType == DevExpress.XtraTreeList.HitInfoType.SelectImage)
            {
                barVisible_ItemClick(null,null);
            }
            if (hi.Node != null && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.treeList1.FocusedNode = hi.Node;
                this.popupMenu.ShowPopup(this.treeList1.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
            }
        }

        #endregion

        #region Form

        /// <summary>
        /// Matches rows by the level record's Id rather than by reference.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode GetNode(DbMapLevel item)
        {
            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                if ((treeList1.Nodes[i].Tag as LevelItem).itemMapLevel.Id == item.Id)
                    return treeList1.Nodes[i];
            }
            return null;
        }
        /// <summary>
        /// Returns the first row whose LevelItem has the given address district level.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode GetNode(AddressTypeEnum item)
        {
            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                if ((treeList1.Nodes[i].Tag as LevelItem).itemAddressDistrictLevel == item)
                    return treeList1.Nodes[i];
            }
            return null;
        }

        /// <summary>
        /// Works only on a missing level: it clears the item's map objects, drops its level
        /// reference and asks the map to create a level for the LevelItem. The row and buttons are
        /// then redrawn.
        /// </summary>
        private void barCreate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            //создание слоя

            if (this.treeList1.FocusedNode != null && !((LevelItem)this.treeList1.FocusedNode.Tag).LevelExist)
            {
                ((LevelItem)this.treeList1.FocusedNode.Tag).ClearMapObjects();
                ((LevelItem)this.treeList1.FocusedNode.Tag).itemMapLevel = null;
                this.MapData.Map.CreateLevel(((LevelItem)this.treeList1.FocusedNode.Tag));

                AddUpdateItem(treeList1.FocusedNode.Tag as LevelItem);

                treeList1_FocusedNodeChanged(null, null);
            }
        }

        private void barUnLink_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            //Отвязка слоев

            if (this.treeList1.FocusedNode != null && ((LevelItem)this.treeList1.FocusedNode.Tag).LevelExist)
            {
                // Deletes only the level record in the shared session and commits; the map layer
                // itself is not removed here.
                this.session.Delete(((LevelItem)this.treeList1.FocusedNode.Tag).itemMapLevel);

                this.session.CommitChanges();
            }
        }

        /// <summary>
        /// After the user confirms, a layer whose name contains "#VZ" marker text "#ВЗЛЕТСП" is
        /// removed from the map and its objects cleared. The level record is deleted and committed
        /// in every confirmed case.
        /// </summary>
        private void barRemove_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            //Удаление слоев
            if (this.treeList1.FocusedNode != null && ((LevelItem)this.treeList1.FocusedNode.Tag).LevelExist)
            {
                if (DevExpress.XtraEditors.XtraMessageBox.Show(this, $"Вы действительно хотите удалить '{this.treeList1.FocusedNode.Tag.ToString()}'?", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                {
                    var name = this.MapData.Map.GetWorkLevelName(((LevelItem)this.treeList1.FocusedNode.Tag).itemMapLevel);
                    if (!string.IsNullOrWhiteSpace(name) && name.Contains("#ВЗЛЕТСП"))
                    {
                        this.MapData.Map.RemoveLevel(((LevelItem)this.treeList1.FocusedNode.Tag).itemMapLevel);
                        ((LevelItem)this.treeList1.FocusedNode.Tag).ClearMapObjects();
                    }

                    this.session.Delete(((LevelItem)this.treeList1.FocusedNode.Tag).itemMapLevel);
                    this.session.CommitChanges();

                    // Redraws the row and reruns the focus handler so the buttons reflect the
                    // delete.
                    AddUpdateItem(treeList1.FocusedNode.Tag as LevelItem);

                    treeList1_FocusedNodeChanged(null, null);
                }
            }
        }

        #endregion

        #region XDesigner

        /// <summary>
        /// Only AddressTypeEnum items are handled; each gets a new MapArea row for that district
        /// level, with whatever level GetitemMapLevelByData finds.
        /// </summary>
        public void OnItemAdded(object sender, object item)
        {
            if (item.GetType() == typeof(AddressTypeEnum))
            {
                var mapLevelItem = new LevelItem(this.session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = (AddressTypeEnum)item };
                mapLevelItem.itemMapLevel = mapLevelItem.GetitemMapLevelByData();
                AddUpdateItem(mapLevelItem);
            }
        }

        /// <summary>
        /// For an AddressTypeEnum item, adds a MapArea row when none exists for that district level
        /// and removes the existing row when one does.
        /// </summary>
        public void OnItemUpdated(object sender, object item)
        {
            if (item.GetType() == typeof(AddressTypeEnum))
            {
                var node = GetNode((AddressTypeEnum)item);
                if (node == null)
                {
                    var mapLevelItem = new LevelItem(this.session) { MapData = this.MapData, TypeLevel = TypeLevelEnum.MapArea, itemAddressDistrictLevel = (AddressTypeEnum)item };
                    mapLevelItem.itemMapLevel = mapLevelItem.GetitemMapLevelByData();
                    AddUpdateItem(mapLevelItem);
                }
                else
                {
                    this.treeList1.Nodes.Remove(node);
                }

            }
        }

        /// <summary>
        /// Removes the MapArea row for a removed AddressTypeEnum item; other item types are
        /// ignored.
        /// </summary>
        public void OnItemRemoved(object sender, object item)
        {
            if (item.GetType() == typeof(AddressTypeEnum))
            {
                var node = GetNode((AddressTypeEnum)item);
                if (node != null)
                {
                    this.treeList1.Nodes.Remove(node);
                }
            }
        }

        #endregion

        public void OnCollectionChanged(object sender, CollectionChangedEventArgs e)
        {

        }

        private void treeList1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Passes when KeyData has every bit of both Control and F12 set and the user holds the
            // SpManager right. Each time it does, the layer-name column and the Link and UnLink
            // buttons are shown or hidden in turn.
            if (((int)e.KeyData & ((int)System.Windows.Forms.Keys.F12 | (int)System.Windows.Forms.Keys.Control)) == ((int)System.Windows.Forms.Keys.F12 | (int)System.Windows.Forms.Keys.Control) && VspClient.Default.UserRights.Allow(UserRightEnum.SpManager))
            {
                this.colMapLayerName.Visible = !this.colMapLayerName.Visible;
                this.barLink.Visibility = this.barLink.Visibility == BarItemVisibility.Never ? BarItemVisibility.Always : BarItemVisibility.Never;
                this.barUnLink.Visibility = this.barUnLink.Visibility == BarItemVisibility.Never ? BarItemVisibility.Always : BarItemVisibility.Never;

            }
        }
    }
}
