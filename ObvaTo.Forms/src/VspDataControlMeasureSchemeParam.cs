/*
 * Maps a report scheme's channels and parameters to the measuring channels and measure parameters
 * of an equipment type, with a sensor for each parameter. LoadData (from a stored measure scheme)
 * or SetDefault (from defaults the equipment type proposes) fills two trees: treeChannels has one
 * row per scheme channel and one column per measure channel group, and treeParams has channel
 * nodes whose child parameter nodes hold archive, current and sensor cells. Editing a channel cell
 * re-derives that channel's parameters through SetParamsByChannel. Editing a parameter cell goes
 * through SetParam. In both cases FillChannelNodes then recomputes every channel cell from the
 * parameters. Save reads the parameter tree back through GetMeasureSchemeParamInfos and updates
 * DbMeasureSchemeParam records in Session, so measureScheme must already have been set by
 * LoadData.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.XtraTreeList;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms {
    /// <summary>
    /// Настройки соответствия каналов и параметров формулы принятой точки учета отчета
    /// </summary>
    public partial class VspDataControlMeasureSchemeParam: VspUserControl {
        #region Properties
        /// <summary>
        /// Set by LoadData from measureScheme.SchemeId or directly by SetDefault; Save uses it to
        /// query the scheme's channels from the database.
        /// </summary>
        private SpDef.DbScheme scheme;

        /// <summary>
        /// Конфигурация прибора учета
        /// </summary>
        private SpDef.DbMeasureScheme measureScheme { get; set; }

        /// <summary>
        /// Тип оборудавания
        /// </summary>
        private EquipTypeInfo equipTypeInfo;

        /// <summary>
        /// Система измерения исполнения прибора
        /// </summary>
        private MeasureSystem equipMeasureSystem;

        /// <summary>
        /// Popup list behind the sensor column's editor. LoadData replaces this instance with a new
        /// one that has the ItemGet and UpdateEditValue handlers attached; the instance created
        /// here has none.
        /// </summary>
        VspDbNodeEquipsControl msParamNodeEquipsControl = new VspDbNodeEquipsControl();
        #endregion Properties
        #region Init
        public VspDataControlMeasureSchemeParam() {
            InitializeComponent();

            // Grid lines are switched on here, after InitializeComponent, because the designer
            // code does not set them.
            treeChannels.OptionsView.ShowHorzLines = true;
            treeChannels.OptionsView.ShowVertLines = true;
            treeParams.OptionsView.ShowHorzLines = true;
            treeParams.OptionsView.ShowVertLines = true;

            comboChannelEditor.AddDeleteButton();
            comboParamEditor.AddDeleteButton();
        }

        /// <summary>
        /// Rebuilds both trees from a stored measure scheme. LoadData has to run once the control
        /// is on a form that implements IVspForm, because the popup container comes from that
        /// form's Engine; a null ParentForm or any other form type makes that line throw.
        /// </summary>
        public void LoadData(DbMeasureScheme measureScheme) {
            //Приостановка проверки на заполнение полей перед загрузкой
            IsDataLoaded = false;

            this.measureScheme = measureScheme;

            // A new popup control is created on every call and wired to this control's handlers,
            // so each load gets its own popup list for choosing a single sensor.
            msParamNodeEquipsControl = new VspDbNodeEquipsControl();
            msParamNodeEquipsControl.GettingMode = VspDataControlGettingModeEnum.Single;
            msParamNodeEquipsControl.Name = nameof(msParamNodeEquipsControl);
            msParamNodeEquipsControl.UpdateEditValue += NodeEquipsControl_UpdateEditValue;
            msParamNodeEquipsControl.ItemGet += NodeEquipsControl_ItemGet;
            msParamNodeEquipsEditor.PopupControl = (PopupContainerControl)((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(msParamNodeEquipsControl);
            // The popup is as wide as the sensor column is at load time and 240 pixels high.
            msParamNodeEquipsEditor.PopupFormSize = new System.Drawing.Size(colNodeEquip.Width, 240);
            msParamNodeEquipsEditor.CloseOnLostFocus = true;
            msParamNodeEquipsEditor.CloseOnOuterMouseClick = true;
            msParamNodeEquipsEditor.SetButtonVisible(ButtonPredefines.Delete, true);

            // equipTypeInfo and equipMeasureSystem are cleared first and assigned only when found.
            equipTypeInfo = null;
            equipMeasureSystem = null;
            // The equipment type comes from the equipment of the measure scheme's node equip.
            // Without a node equip it stays null, and both Fill methods then leave their trees
            // empty.
            if(this.measureScheme.NodeEquipId != null) {
                equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)this.measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
            }

            if (equipTypeInfo != null) {
                if (measureScheme.EquipSystemNumber.HasValue) {
                    // The measure system is picked by number from the type's systems. If no number
                    // is stored or none matches, it stays null and is passed on as null to the
                    // GetPossible... lookups.
                    equipMeasureSystem = equipTypeInfo.MeasureSystems.FirstOrDefault(it => it.Number == measureScheme.EquipSystemNumber.Value);
                }
            }

            scheme = measureScheme.SchemeId;
            SchemeInfo reportScheme = null;
            // Maps each resolved scheme parameter to its stored archive, current and sensor
            // values; both Fill methods use it to seed their cells.
            Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = new Dictionary<SchemeParamInfo, MeasureParamTuple>();
            SchemeParamInfo schemeParam = null;
            MeasureParam archiveMeasureParam = null;
            MeasureParam measureParam = null;

            if (scheme != null && equipTypeInfo != null) {
                reportScheme = SchemeInfo.Load(FileStore.FromDatabase(scheme));

                if (reportScheme != null) {
                    // Each stored record is resolved back to a parameter of the loaded scheme. A
                    // channel-bound record looks up its CommonParam in the matching scheme
                    // channel, and any other record looks it up at scheme level. A record whose
                    // channel or parameter is no longer in the scheme gets a null schemeParam and
                    // is dropped.
                    foreach (var measureSchemeParam in Session.Query<DbMeasureSchemeParam>().Where(it => it.MeasureSchemeId == measureScheme)) {
                        schemeParam = null;
                        archiveMeasureParam = null;
                        measureParam = null;

                        if (measureSchemeParam.SchemeChannelId != null) {
                            // The stored channel is turned into a key and compared with Equals
                            // against the keys of the loaded scheme's channels.
                            var channelKey = SchemeChannelKey.FormOther(measureSchemeParam.SchemeChannelId);
                            var schemeChannel = reportScheme.Channels.FirstOrDefault(it => channelKey.Equals(it.Key));

                            if(schemeChannel != null) {
                                schemeChannel.SchemeParams.TryGetValue((CommonParamEnum)measureSchemeParam.CommonParam, out schemeParam);
                            }
                        }
                        else {
                            reportScheme.SchemeParams.TryGetValue((CommonParamEnum)measureSchemeParam.CommonParam, out schemeParam);
                        }

                        // Stored names are resolved against the equipment type. An empty or
                        // unknown name leaves the value null.
                        if (!measureSchemeParam.ArchiveMeasureParam.IsNullOrWhiteSpace()) {
                            archiveMeasureParam = equipTypeInfo.FindMeasureParam(measureSchemeParam.ArchiveMeasureParam);
                        }

                        if (!measureSchemeParam.CurrentMeasureParam.IsNullOrWhiteSpace()) {
                            measureParam = equipTypeInfo.FindMeasureParam(measureSchemeParam.CurrentMeasureParam);
                        }

                        // A record is kept only if its parameter resolved and at least one of the
                        // three values is present. If two records resolve to the same parameter,
                        // the later one overwrites the earlier in the dictionary.
                        if(schemeParam != null && (archiveMeasureParam != null || measureParam != null || measureSchemeParam.NodeEquipId != null)) {
                            schemeMeasureParams[schemeParam] = new MeasureParamTuple {
                                Archive = archiveMeasureParam,
                                Current = measureParam,
                                NodeEquip = measureSchemeParam.NodeEquipId
                            };
                        }
                    }
                }
            }            
            
            FillTreeChannel(reportScheme, schemeMeasureParams);
            FillTreeParams(reportScheme, schemeMeasureParams);
            // Turns the fill checks back on, which were held off by setting IsDataLoaded to false
            // at the start.
            IsDataLoaded = true;
        }

        /// <summary>
        /// When an item is picked in the sensor popup, it is written into the open treeParams
        /// editor and the event is marked handled. With no open editor, nothing happens and Handled
        /// is left untouched.
        /// </summary>
        private void NodeEquipsControl_ItemGet(object sender, VspDataControlItemGetEventArgs e) {
            if (treeParams.ActiveEditor != null) {
                treeParams.ActiveEditor.EditValue = e.EditValue;
                e.Handled = true;
            }
        }

        /// <summary>
        /// After the popup's data changes, every parameter node's sensor value is re-mapped through
        /// GetNewEditValue with the same filter used for editing. If GetFilter gives null, for
        /// example for a parameter with no sensor kind, the new value stays null, so a non-null
        /// cell is cleared.
        /// </summary>
        private void NodeEquipsControl_UpdateEditValue(object sender, EventArgs e) {
            var nodesByParam = treeParams.ObjectNodes.GetObjectsByType<SchemeParamInfo>();
            
            if(nodesByParam != null) {
                foreach (var item in nodesByParam) {
                    object newEditValue = null;
                    var editValue = item.Value.GetValue(colNodeEquip);

                    if (editValue != null) {
                        var filter = GetFilter(item.Key);

                        if (filter != null) {
                            newEditValue = msParamNodeEquipsControl.GetNewEditValue(editValue, filter);
                        }

                        if(!object.Equals(newEditValue, editValue)) {
                            item.Value.SetValue(colNodeEquip, newEditValue);
                        }
                    }
                }
            }

            treeParams.Refresh();
        }
        #endregion Init
        #region Data
        /// <summary>
        /// Проверка правильности заполнения данных на форме
        /// </summary>
        /// <returns>Заполнение корректно</returns>
        public bool ValidateData() {
            // Closing the editors posts any pending edit into the nodes before the data is read.
            // This check always returns true.
            treeChannels.CloseEditor();
            treeParams.CloseEditor();

            return true;
        }

        /// <summary>
        /// Collects one entry per parameter node, skipping channel nodes. The sensor cell is turned
        /// back into a DbNodeEquip through FromEditValue using Session. Nodes whose three cells are
        /// all empty produce no entry, so Save deletes their records.
        /// </summary>
        public List<MeasureSchemeParamInfo> GetMeasureSchemeParamInfos() {
            List<MeasureSchemeParamInfo> result = new List<MeasureSchemeParamInfo>();
            var nodeEquips = treeParams.ObjectNodes.GetObjectsByType(typeof(SchemeParamInfo));

            if (nodeEquips != null) {
                SchemeParamInfo schemeParam = null;
                MeasureParam archiveMeasureParam = null;
                MeasureParam measureParam = null;
                SpDef.DbNodeEquip nodeEquip = null;
                TreeListNode node = null;

                foreach (var item in nodeEquips) {
                    schemeParam = (SchemeParamInfo)item.Key;
                    node = item.Value;
                    archiveMeasureParam = (MeasureParam)node.GetValue(colArchiveParam);
                    measureParam = (MeasureParam)node.GetValue(colCurrentParam);
                    nodeEquip = (SpDef.DbNodeEquip)msParamNodeEquipsEditor.FromEditValue(Session, node.GetValue(colNodeEquip));

                    if(archiveMeasureParam != null || measureParam != null || nodeEquip != null) {
                        result.Add(new MeasureSchemeParamInfo(schemeParam, archiveMeasureParam, measureParam, nodeEquip));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        public bool Save() {
            // Save needs channel keys to be unique within the scheme, because ToDictionary throws
            // on a duplicate key. Existing records go into a set. Each one matched below is taken
            // out of the set, and whatever is left at the end is deleted. Changes are only made on
            // Session objects; nothing here commits them. The method always returns true.
            var channelsByKey = Session.Query<DbSchemeChannel>().Where(it => it.SchemeId == scheme).ToDictionary(it => SchemeChannelKey.FormOther(it));
            var measureSchemeParamsExist = Session.Query<DbMeasureSchemeParam>().Where(it => it.MeasureSchemeId == measureScheme).ToHashSet();
            DbMeasureSchemeParam measureSchemeParam = null;
            DbSchemeChannel channel = null;

            foreach (var schemeParam in GetMeasureSchemeParamInfos()) {
                measureSchemeParam = null;
                channel = null;

                // A parameter whose channel key is not found among the database channels is
                // skipped. Its existing record, if there is one, stays in the set and is deleted
                // by the loop below.
                if(schemeParam.SchemeParam.ChannelKey != null && !channelsByKey.TryGetValue(schemeParam.SchemeParam.ChannelKey, out channel)) {
                    //Channel удалили (странно!)
                }
                else {
                    //Ассоциированы ли запись а реестром схемы и реестром параметров схемы?
                    measureSchemeParam = measureSchemeParamsExist.FirstOrDefault(it => it.SchemeChannelId == channel && it.CommonParam == (int)schemeParam.SchemeParam.CommonParam.Type);

                    // With no match, a new record is created in Session for this measure scheme,
                    // channel and parameter code.
                    if (measureSchemeParam == null) {
                        measureSchemeParam = new DbMeasureSchemeParam(Session) {
                            MeasureSchemeId = measureScheme,
                            SchemeChannelId = channel,
                            CommonParam = (int)schemeParam.SchemeParam.CommonParam.Type
                        };
                    }
                    else {
                        measureSchemeParamsExist.Remove(measureSchemeParam);
                    }

                    // Only the parameter names are stored, and null when a cell is empty, which is
                    // what LoadData resolves again through FindMeasureParam.
                    measureSchemeParam.ArchiveMeasureParam = schemeParam.ArchiveMeasureParam?.Name;
                    measureSchemeParam.CurrentMeasureParam = schemeParam.CurrentMeasureParam?.Name;
                    measureSchemeParam.NodeEquipId = schemeParam.NodeEquip;
                }
            }

            foreach (var measureSchemeParamToDelete in measureSchemeParamsExist) {
                measureSchemeParamToDelete.Delete();
            }

            return true;
        }
        #endregion Data
        #region Fill
        /// <summary>
        /// Adds a root node for a scheme channel, with its name in the first cell and empty archive
        /// and current cells. It passes 0 where AddParamNode passes 1, matching imageTree, where
        /// Scheme_Channel comes before Scheme_CommonParam.
        /// </summary>
        private TreeListNode AddChannelNode(SchemeChannelInfo channel, Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = null) {
            return treeParams.ObjectNodes.Add(channel, null,  0, channel.Key.Name, null, null);
        }

        /// <summary>
        /// Adds a parameter node whose archive, current and sensor cells are seeded from the
        /// dictionary entry, if there is one. The sensor goes through ToEditValue so the popup
        /// editor can show it.
        /// </summary>
        private TreeListNode AddParamNode(SchemeParamInfo param, Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = null) {
            object rArchive = null;
            object rCurrent = null;
            SpDef.DbNodeEquip nodeEquip = null;

            if(schemeMeasureParams != null) {
                MeasureParamTuple tuple = null;

                if(schemeMeasureParams.TryGetValue(param, out tuple)) {
                    rArchive = tuple.Archive;
                    rCurrent = tuple.Current;
                    nodeEquip = (SpDef.DbNodeEquip)msParamNodeEquipsEditor.ToEditValue(tuple.NodeEquip);
                }
            }

            TreeListNode parentNode = null;

            // A channel-bound parameter is placed under its channel's node, so channel nodes must
            // already exist; FillTreeParams adds them first. Scheme-level parameters become root
            // nodes.
            if(param.Parent != null && param.Parent is SchemeChannelInfo) {
                parentNode = treeParams.ObjectNodes[param.Parent];
            }
            
            return treeParams.ObjectNodes.Add(param, parentNode, 1, param.CommonParam.Description, rArchive, rCurrent, nodeEquip);
        }

        private void FillTreeChannel(SchemeInfo reportScheme, Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = null) {
            treeChannels.Nodes.Clear();
            
            // The column list is copied with ToArray before removing, because removing from the
            // collection while enumerating it directly would fail. Only colSchemeChannel survives,
            // and columns for the new equipment type are rebuilt below.
            foreach (TreeListColumn column in treeChannels.Columns.ToArray()) {
                if (column != colSchemeChannel) {
                    treeChannels.Columns.Remove(column);
                }
            }

            if (reportScheme != null && equipTypeInfo != null) {
                // Channel groups are ordered by Number, and each gets a column tagged with its
                // group. The rest of the code finds group columns through that Tag.
                var measureChannelGroups = equipTypeInfo.MeasureChannelGroups.OrderBy(it => it.Number).ToArray();

                foreach (var measureChannelGroup in measureChannelGroups) {
                    TreeListColumn treeListColumn = new TreeListColumn();
                    treeListColumn.Name = measureChannelGroup.Name;
                    treeListColumn.Caption = measureChannelGroup.Name;
                    treeListColumn.Tag = measureChannelGroup;
                    treeListColumn.Visible = true;
                    treeListColumn.OptionsColumn.AllowSort = false;
                    treeListColumn.ColumnEdit = comboChannelEditor;
                    treeListColumn.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;                   
                    treeChannels.Columns.Add(treeListColumn);
                }

                object[] rowCells = null;

                foreach (var channel in reportScheme.Channels.OrderBy(it => it, SchemeChannelComparer.Value)) {                    
                    // A row has one cell for the name and one per group. With three groups,
                    // rowCells has four entries, and cell i holds the channel derived for group
                    // i-1.
                    rowCells = new object[measureChannelGroups.Length + 1];
                    rowCells[0] = channel.Key.Name;

                    if (schemeMeasureParams != null) {
                        // This channel's values are the dictionary entries whose parameter has
                        // this channel as Parent. Their archive and current parameters are pooled
                        // and the nulls dropped before the channel for each group is derived.
                        var channelMeasureParams = schemeMeasureParams.Where(it => it.Key.Parent == channel).Select(it => it.Value).ToArray();

                        for (int i = 1; i <= measureChannelGroups.Length; i++) {
                            rowCells[i] = GetMeasureChannel(channelMeasureParams.Select(it => it.Archive).Concat(channelMeasureParams.Select(it => it.Current)).Where(it => it != null), measureChannelGroups[i - 1]);
                        }
                    }

                    treeChannels.ObjectNodes.Add(channel, null, 0, rowCells);
                }
            }
        }

        /// <summary>
        /// Derives the single measuring channel that the given parameters use within one group,
        /// comparing channels by reference. Channels A and A give A, channels A and B give the
        /// string "&lt;Разные&gt;", and no parameter in the group gives null. Once the result is
        /// that string, it stays that string.
        /// </summary>
        private object GetMeasureChannel(IEnumerable<MeasureParam> measureParams, MeasureChannelGroup measureGroup) {
            object result = null;

            foreach(var measureParam in measureParams) {
                if(measureParam.MeasureChannel != null && measureParam.MeasureChannel.Group == measureGroup) {
                    if (result == null) {
                        result = measureParam.MeasureChannel;
                    }
                    else if(result != measureParam.MeasureChannel) {
                        result = "<Разные>";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads one channel row back as a group-to-channel map. Cells holding null or the
        /// "&lt;Разные&gt;" string are skipped, because the as cast yields null for them.
        /// </summary>
        private Dictionary<MeasureChannelGroup, MeasureChannel> GetChannels(SchemeChannelInfo schemeChannel) {
            Dictionary<MeasureChannelGroup, MeasureChannel> result = new Dictionary<MeasureChannelGroup, MeasureChannel>();
            TreeListNode channelNode = treeChannels.ObjectNodes[schemeChannel];

            if(channelNode != null) {
                foreach (TreeListColumn column in treeChannels.Columns) {
                    if (column.Tag != null && column.Tag is MeasureChannelGroup) {
                        MeasureChannel measureChannel = channelNode.GetValue(column) as MeasureChannel;

                        if (measureChannel != null) {
                            result[(MeasureChannelGroup)column.Tag] = measureChannel;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Заполнение дерева параметров
        /// </summary>
        private void FillTreeParams(SchemeInfo reportScheme, Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = null) {
            // Channel nodes are all added before any parameter node, so AddParamNode can find its
            // parent. Parameters are added in CommonParamComparer order, and only those
            // AllowSchemeParam lets through.
            treeParams.Nodes.Clear();

            if (reportScheme != null && equipTypeInfo != null) {
                foreach (var channel in reportScheme.Channels.OrderBy(it => it, SchemeChannelComparer.Value)) {
                    AddChannelNode(channel, schemeMeasureParams);
                }

                foreach (var param in reportScheme.AllSchemeParams.OrderBy(it => it.CommonParam, CommonParamComparer.Value)) {
                    if (AllowSchemeParam(param, schemeMeasureParams)) {
                        AddParamNode(param, schemeMeasureParams);
                    }
                }
            }
        }
        #endregion Fill
        #region Editor Event
        private void treeChannels_ShowingEditor(object sender, CancelEventArgs e) {
            // The item list is rebuilt every time an editor opens. On a non-group column or a
            // non-channel row, the editor still opens but with an empty list.
            comboChannelEditor.Items.Clear();

            // The types must match exactly, so a subclass of MeasureChannelGroup or
            // SchemeChannelInfo in a Tag would also lead to an empty list.
            if (treeChannels.FocusedColumn == null || treeChannels.FocusedColumn.Tag == null || treeChannels.FocusedColumn.Tag.GetType() != typeof(MeasureChannelGroup) || treeChannels.FocusedNode == null || treeChannels.FocusedNode.Tag == null || treeChannels.FocusedNode.Tag.GetType() != typeof(SchemeChannelInfo)) {
                return;
            }
            
            if (equipTypeInfo == null) {
                return;
            }

            // The choices are the channels the equipment type allows for this scheme channel and
            // group under the selected measure system.
            foreach (MeasureChannel measureChannel in equipTypeInfo.GetPossibleMeasureChannels((SchemeChannelInfo)treeChannels.FocusedNode.Tag, (MeasureChannelGroup)treeChannels.FocusedColumn.Tag, equipMeasureSystem)) {
                comboChannelEditor.Items.Add(new ImageComboBoxItem(measureChannel.Name, measureChannel));
            }
        }

        /// <summary>
        /// Decides whether the focused cell may be edited and prepares the choices for it. Other
        /// columns, such as colName, are not handled here; the designer already makes colName
        /// read-only.
        /// </summary>
        private void treeParams_ShowingEditor(object sender, CancelEventArgs e) {
            if (treeParams.FocusedColumn == colArchiveParam || treeParams.FocusedColumn == colCurrentParam) {
                comboParamEditor.Items.Clear();
                SchemeParamInfo schemeParam = treeParams.FocusedNode?.Tag as SchemeParamInfo;

                if (schemeParam != null && equipTypeInfo != null) {
                    // Archive and current columns list the parameters of the matching measure
                    // type, leaving out those AllowMeasureParam rejects because of channels
                    // already taken in treeChannels.
                    foreach (MeasureParam p in equipTypeInfo.GetPossibleMeasureParams(schemeParam, treeParams.FocusedColumn == colArchiveParam ? MeasureTypeEnum.Archive : MeasureTypeEnum.Current, equipMeasureSystem)) {
                        if (AllowMeasureParam(schemeParam, p)) {
                            comboParamEditor.Items.Add(new ImageComboBoxItem(p.Name, p));
                        }
                    }
                }
                else {
                    // Channel rows, and any row when no equipment type is loaded, cannot edit
                    // archive or current values.
                    e.Cancel = true;
                    return;
                }
            }
            else if(treeParams.FocusedColumn == colNodeEquip) {
                SchemeParamInfo schemeParam = treeParams.FocusedNode?.Tag as SchemeParamInfo;

                if (schemeParam != null) {
                    // The sensor popup is limited to sensors of this parameter's kind on the
                    // measure scheme's node. A parameter with no sensor kind gets a null filter,
                    // and editing is cancelled.
                    msParamNodeEquipsControl.Filter = GetFilter(schemeParam);

                    if(msParamNodeEquipsControl.Filter == null) {
                        e.Cancel = true;
                        return;
                    }
                }
                else {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Turns a parameter's sensor kind into a node-equipment filter that sets exactly one flag
        /// of the equipment type. Any other kind returns null, meaning no sensor can be chosen. It
        /// reads measureScheme.NodeId, so LoadData must have run first.
        /// </summary>
        private NodeEquipFilter GetFilter(SchemeParamInfo schemeParam) {
            NodeEquipFilter nodeEquipFilter = new NodeEquipFilter();

            switch (schemeParam.CommonParam.Sensor) {
                case SensorTypeEnum.Temperature:
                    nodeEquipFilter.Equip.EquipType.IsTemperatureSensor = true;
                    break;
                case SensorTypeEnum.Pressure:
                    nodeEquipFilter.Equip.EquipType.IsPressureSensor = true;
                    break;
                case SensorTypeEnum.ExpenseVolume:
                    nodeEquipFilter.Equip.EquipType.IsExpenseVolumeSensor = true;
                    break;
                case SensorTypeEnum.ExpenseWeight:
                    nodeEquipFilter.Equip.EquipType.IsExpenseWeightSensor = true;
                    break;
                default:
                    return null;
            }

            nodeEquipFilter.NodeId = measureScheme.NodeId.Id;

            return nodeEquipFilter;
        }
        #endregion Editor Event
        #region Value Event
        /// <summary>
        /// Only a channel-bound parameter whose measure parameter has a channel in a group without
        /// the UniqueItem flag is checked. Scanning the rows in that group's column, the first row
        /// that decides wins: this parameter's own row allows only the channel it already holds,
        /// and any other row holding the same channel forbids it.
        /// </summary>
        private bool AllowMeasureParam(SchemeParamInfo schemeParam, MeasureParam measureParam) {
            if (schemeParam.Parent is SchemeChannelInfo && measureParam.MeasureChannel != null) {
                var measureChannelGroup = measureParam.MeasureChannel.Group;

                if (!measureChannelGroup.Flags.HasFlag(MeasureChannelGroupFlagsEnum.UniqueItem)) {
                    // The group column is found by reference equality of Tag with the group object
                    // that FillTreeChannel stored there.
                    var groupColumn = treeChannels.Columns.FirstOrDefault(it => it.Tag != null && it.Tag == measureChannelGroup);
                    
                    if(groupColumn != null) {
                        // Example: rows X and Y, where X holds c1 in this group. For a parameter
                        // under X, a measure parameter on c1 is allowed, while one on c2 or c3 is
                        // rejected at X's row. If X's cell were empty and Y held c2, a measure
                        // parameter on c2 would be rejected and one on c3 allowed.
                        foreach (TreeListNode channelNode in treeChannels.Nodes) {
                            var channel = channelNode.GetValue(groupColumn) as MeasureChannel;

                            if (channel != null) {
                                if (channelNode.Tag == schemeParam.Parent) {
                                    if (channel == measureParam.MeasureChannel) {
                                        continue;
                                    }
                                    return false;
                                }
                                else {
                                    if (channel == measureParam.MeasureChannel) {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the channel shown for one scheme channel and group, or null when the row or
        /// column is missing or the cell holds something that is not a MeasureChannel.
        /// </summary>
        private MeasureChannel GetMeasureChannel(SchemeChannelInfo schemeChannel, MeasureChannelGroup group) {
            TreeListNode channelNode = treeChannels.ObjectNodes[schemeChannel];
            TreeListColumn treeListColumn = treeChannels.Columns.FirstOrDefault(it => it.Tag != null && it.Tag == group);

            if(channelNode != null && treeListColumn != null) {
                return channelNode.GetValue(treeListColumn) as MeasureChannel;
            }

            return null;
        }

        private void treeParams_CellValueChanging(object sender, CellValueChangedEventArgs e) {
            if (equipTypeInfo == null) {
                return;
            }

            // The change is ignored unless it is on a tagged node in a known column.
            if (e.Node == null || e.Node.Id == -100000 || e.Node.Tag == null || e.Column == null) {
                return;
            }

            // Archive and current changes go through SetParam, and then every channel cell is
            // recomputed from the parameters.
            if (e.Column == colArchiveParam || e.Column == colCurrentParam) {
                if (e.Node.Tag is SchemeParamInfo) {
                    SetParam(e.Node, e.Column, (MeasureParam)e.Value);

                    FillChannelNodes();
                }
            }
            else if(e.Column == colNodeEquip) {
                if (e.Node.Tag is SchemeParamInfo) {
                    // The sensor value is written as is. Its only link to other cells is through
                    // GetFilter when the editor opens.
                    e.Node.SetValue(e.Column, e.Value);
                }
            }
        }

        /// <summary>
        /// Puts a measure parameter into a node according to its Type flags, not only in the column
        /// that was edited, so a parameter flagged Archive and Current fills both cells. Then the
        /// same parameter is cleared from every other parameter node, so each measure parameter
        /// sits on at most one node.
        /// </summary>
        private void SetParam(TreeListNode node, TreeListColumn column, MeasureParam measureParam) {
            MeasureParam param = null;
            if (measureParam != null) {
                if (measureParam.Type.HasFlag(MeasureTypeEnum.Archive)) {
                    node.SetValue(colArchiveParam, measureParam);
                }
                if (measureParam.Type.HasFlag(MeasureTypeEnum.Current)) {
                    node.SetValue(colCurrentParam, measureParam);
                }

                var nodeParams = treeParams.ObjectNodes.GetObjectsByType(typeof(SchemeParamInfo));
                if (nodeParams != null) {
                    foreach (TreeListNode treeNode in nodeParams.Values) {
                        if (treeNode != node) {
                            MeasureParam otherParam = treeNode.GetValue(colArchiveParam) as MeasureParam;
                            
                            param = otherParam;
                            if (otherParam != null && param == measureParam) {
                                treeNode.SetValue(colArchiveParam, null);
                            }

                            otherParam = treeNode.GetValue(colCurrentParam) as MeasureParam;

                            param = otherParam;
                            if (otherParam != null && param == measureParam) {
                                treeNode.SetValue(colCurrentParam, null);
                            }
                        }
                    }
                }
            }
            else {
                // Clearing a cell when both cells hold the same object, or are both null, clears
                // both. So a parameter picked into both columns is removed from both at once,
                // while clearing one of two different parameters clears only the given column.
                MeasureParam archiveMeasureParam = node.GetValue(colArchiveParam) as MeasureParam;
                MeasureParam currentMeasureParam = node.GetValue(colCurrentParam) as MeasureParam;

                if (archiveMeasureParam == currentMeasureParam) {
                    node.SetValue(colArchiveParam, null);
                    node.SetValue(colCurrentParam, null);
                }
                else {
                    node.SetValue(column, null);
                }
            }
        }

        /// <summary>
        /// Recomputes every channel row's group cells from the archive and current parameters under
        /// the matching channel node in treeParams, looked up by the same SchemeChannelInfo object.
        /// A row with no matching node is left unchanged.
        /// </summary>
        private void FillChannelNodes() {
            MeasureParam param = null;

            foreach (TreeListNode channelNode in treeChannels.Nodes) {
                TreeListNode paramChannelNode = treeParams.ObjectNodes[channelNode.Tag];

                if(paramChannelNode != null) {
                    List<MeasureParam> channelMeasureParams = new List<MeasureParam>();

                    foreach (TreeListNode node in paramChannelNode.Nodes) {
                        param = node.GetValue(colArchiveParam) as MeasureParam;

                        if (param != null) {
                            channelMeasureParams.Add(param);
                        }

                        param = node.GetValue(colCurrentParam) as MeasureParam;

                        if (param != null) {
                            channelMeasureParams.Add(param);
                        }
                    }

                    foreach (TreeListColumn channelGroupColumn in treeChannels.Columns) {
                        if (channelGroupColumn.Tag != null && channelGroupColumn.Tag.GetType() == typeof(MeasureChannelGroup)) {
                            var measureChannelGroup = (MeasureChannelGroup)channelGroupColumn.Tag;
                            var measureChannel = GetMeasureChannel(channelMeasureParams, measureChannelGroup);
                            channelNode.SetValue(channelGroupColumn, measureChannel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A parameter that already has values in the dictionary is always shown. Time durations,
        /// pulse multiplicity and every parameter whose enum value lies from TotalEnergy1 to
        /// TotalVolume4 are shown too. The rest are shown only if Visible is set and some measure
        /// parameter of the equipment type lists this common parameter.
        /// </summary>
        private bool AllowSchemeParam(SchemeParamInfo schemeParam, Dictionary<SchemeParamInfo, MeasureParamTuple> schemeMeasureParams = null) {
            if (schemeMeasureParams != null && schemeMeasureParams.ContainsKey(schemeParam)) {
                return true;
            }

            CommonParamEnum schemeParamEnum = schemeParam.CommonParam.Type;
            
            if(schemeParamEnum == CommonParamEnum.TimeDuration1 || 
                schemeParamEnum == CommonParamEnum.TimeDuration2 ||
                (schemeParamEnum >= CommonParamEnum.TotalEnergy1 && schemeParamEnum <= CommonParamEnum.TotalVolume4) ||
                schemeParamEnum == CommonParamEnum.PulseMultiplicity
            ) {
                return true;
            }

            if(equipTypeInfo == null) {
                return false;
            }

            if(!schemeParam.Visible) {
                return false;
            }

            return equipTypeInfo.GetMeasureParams().Any(it => it.CommonParams != null && it.CommonParams.Contains(schemeParam.CommonParam.Type));
        }

        #endregion Value Event
        #region Public
        /// <summary>
        /// Fills both trees from the default mapping that the equipment type proposes for this
        /// scheme and these measure systems, instead of from stored records. It does not change
        /// measureScheme or IsDataLoaded, so Save and GetFilter keep using what LoadData set.
        /// </summary>
        internal void SetDefault(SpDef.DbScheme scheme, EquipTypeInfo equipTypeInfo, MeasureSystem measureSystem, SchemeMeasureSystem schemeMeasureSystem) {
            this.scheme = scheme;
            this.equipTypeInfo = equipTypeInfo;
            this.equipMeasureSystem = measureSystem;

            try {
                treeParams.BeginUnboundLoad();
                
                SchemeInfo reportScheme = null;
                Dictionary<SchemeParamInfo, MeasureParamTuple> channelsMeasureParams = null;

                if (scheme != null && equipTypeInfo != null) {
                    reportScheme = SchemeInfo.Load(FileStore.FromDatabase(scheme));

                    if (reportScheme != null) {
                        channelsMeasureParams = equipTypeInfo.GetMeasureParams(reportScheme, measureSystem, schemeMeasureSystem);
                    }
                }

                FillTreeChannel(reportScheme, channelsMeasureParams);
                FillTreeParams(reportScheme, channelsMeasureParams);
            }
            finally {
                // The finally block makes sure EndUnboundLoad always pairs with BeginUnboundLoad,
                // even if loading the scheme throws.
                treeParams.EndUnboundLoad();
            }
        }

        /// <summary>
        /// Re-derives the archive and current parameters of one scheme channel after its channel in
        /// one group changes. A null schemeChannel or group throws NullReferenceException.
        /// </summary>
        private void SetParamsByChannel(SchemeChannelInfo schemeChannel, MeasureChannelGroup group, MeasureChannel channel) {
            if(schemeChannel == null) {
                throw new NullReferenceException("schemeChannel");
            }

            if(group == null) {
                throw new NullReferenceException("group");
            }

            // For each measure type, this keeps the parameters already chosen in this pass, so
            // GetMeasureParam does not give the same measure parameter to two parameters of the
            // channel.
            Dictionary<MeasureTypeEnum, HashSet<MeasureParam>> measureParams = new Dictionary<MeasureTypeEnum, HashSet<MeasureParam>>();
            measureParams[MeasureTypeEnum.Archive] = new HashSet<MeasureParam>();
            measureParams[MeasureTypeEnum.Current] = new HashSet<MeasureParam>();
            TreeListNode channelNode = treeParams.ObjectNodes[schemeChannel];

            if (channelNode != null) {
                foreach (TreeListNode node in channelNode.Nodes) {
                    if (node.Tag != null && node.Tag.GetType() == typeof(SchemeParamInfo)) {
                        SchemeParamInfo schemeParam = (SchemeParamInfo)node.Tag;
                        
                        foreach (var treeListColumn in new TreeListColumn[] { colArchiveParam, colCurrentParam }) {
                            var measureParamValue = node.GetValue(treeListColumn) as MeasureParam;
                            MeasureParam measureParam = null;

                            if (channel != null) {
                                var paramType = (treeListColumn == colArchiveParam) ? MeasureTypeEnum.Archive : MeasureTypeEnum.Current;
                                // With a channel chosen, a found parameter is placed through
                                // SetParam, which also removes it from other nodes. If none is
                                // found, the cell is cleared only when its current value belongs
                                // to this group, which leaves values from other groups alone.
                                measureParam = equipTypeInfo.GetMeasureParam(schemeParam, paramType, channel, measureParams[paramType]);

                                if (measureParam != null) {
                                    measureParams[paramType].Add(measureParam);
                                    SetParam(node, treeListColumn, measureParam);
                                }
                                else if (measureParamValue != null && measureParamValue.MeasureChannel != null && measureParamValue.MeasureChannel.Group == group) {
                                    SetParam(node, treeListColumn, null);
                                }
                            }
                            else if (measureParamValue != null && measureParamValue.MeasureChannel != null && measureParamValue.MeasureChannel.Group == group) {
                                SetParam(node, treeListColumn, null);
                            }
                        }
                    }
                }
            }
        }

        private void treeChannels_CellValueChanging(object sender, CellValueChangedEventArgs e) {
            if (equipTypeInfo == null) {
                return;
            }

            // The types must match exactly, so only scheme channel rows and group columns trigger
            // re-derivation.
            if (e.Node == null || e.Node.Id == -100000 || e.Node.Tag == null || e.Node.Tag.GetType() != typeof(SchemeChannelInfo) || e.Column == null || e.Column.Tag == null || e.Column.Tag.GetType() != typeof(MeasureChannelGroup)) {
                return;
            }

            // The parameters are re-derived first, and then every channel cell is recomputed from
            // the resulting parameters.
            SetParamsByChannel((SchemeChannelInfo)e.Node.Tag, (MeasureChannelGroup)e.Column.Tag, (MeasureChannel)e.Value);
            FillChannelNodes();
        }
        #endregion Public
    }
}
