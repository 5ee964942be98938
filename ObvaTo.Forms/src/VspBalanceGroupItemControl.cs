/*
 * Shows the items of one balance group in a grid and lets the user add and delete them. The items
 * are wrapper objects held in BalanceGroupItems. OnLoadData builds one DataTable row for each
 * wrapper not flagged as removed, using FillRow, which reads the item's name through the control's
 * own unit of work and picks a type caption and an image index into imageCollection1. OnAction
 * opens the measure-scheme selection dialog with the current items, the skip list and the filter
 * lists, then revives, updates or creates wrappers from the result; deleting only flags wrappers
 * as removed. DoRemoveObject and DoUpdateObject find the wrappers for a changed database object
 * through FindWrapObjects and then drop or refresh them.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using System;
using DevExpress.Xpo.Metadata;
using System.Windows.Forms.Design;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Элемент управления - балансовые группы
    /// </summary>
    public class VspBalanceGroupItemControl : VspDataControlGrid
    {
        /// <summary>
        /// Column holding the readable object type that FillRow writes; the grid sorts on it.
        /// </summary>
        private DataColumn columnTypeName;
        /// <summary>
        /// Integer column holding the image index for each row; the image combo box shows it as a
        /// glyph from imageCollection1, and -1 marks an item that has no identifier.
        /// </summary>
        private DataColumn columnImage;
        /// <summary>
        /// Designer container; imageCollection1 is created inside it, so Dispose releases the
        /// images with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Image list whose positions 0–12 are fixed in InitializeComponent; the indexes used in
        /// FillRow and SchemeTypeIndexes refer to these positions, so reordering the images changes
        /// the icon that each row shows.
        /// </summary>
        private ImageCollection imageCollection1;

        /// <summary>
        /// Балансовая группа
        /// </summary>
        internal DbBalanceGroup BalanceGroup { get; set; }

        /// <summary>
        /// Элементы балансовой группы
        /// </summary>
        internal List<WrapBalanceGroupItem> BalanceGroupItems { get; set; }

        /// <summary>
        /// Элементы балансовой группы второй стороны
        /// </summary>
        internal List<WrapBalanceGroupItem> BalanceGroupItemsSecond { get; set; }

        /// <summary>
        /// Источник
        /// </summary>
        internal bool SourceState { get; set; }

        /// <summary>
        /// Индексы по типам схем
        /// </summary>
        private Dictionary<SchemeSystemTypeEnum, int> SchemeTypeIndexes = new Dictionary<SchemeSystemTypeEnum, int>();

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspBalanceGroupItemControl()
        {
            // Must run first: the image collection has to exist before the image combo box in
            // OnLoadData points at it.
            InitializeComponent();
            // The wrapper itself is stored in a hidden column; Table.Rows.Find(wrapper) later
            // looks rows up by this value, so each wrapper can have at most one row.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapBalanceGroupItem), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", typeof(string), false, false);
            columnTypeName = VspDataHelper.AddColumn(Table, "TypeName", typeof(string), false, false);
            columnImage = VspDataHelper.AddColumn(Table, "Image", typeof(int), false, false);

            /// скрыть кнопку открытия
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            /// индексы картинок по типу схем, чтобы можно было легко перестроить на другие группы 
            SchemeTypeIndexes[SchemeSystemTypeEnum.CO] = 3;
            // Scheme system types that are missing from this map get image 2 in FillRow. For
            // example, CO maps to 3, which InitializeComponent loads as "MeasureScheme_SO".
            SchemeTypeIndexes[SchemeSystemTypeEnum.CW] = 6;
            SchemeTypeIndexes[SchemeSystemTypeEnum.HW] = 4;
            SchemeTypeIndexes[SchemeSystemTypeEnum.EE] = 7;
            SchemeTypeIndexes[SchemeSystemTypeEnum.GS] = 8;
            SchemeTypeIndexes[SchemeSystemTypeEnum.PS] = 9;
            SchemeTypeIndexes[SchemeSystemTypeEnum.OC] = 5;
            SchemeTypeIndexes[SchemeSystemTypeEnum.AC] = 10;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <remarks>
        /// Данные загружаются один раз, после первого вызова данного метода <see cref="VspDataControl.OnFormLoad"/>
        /// </remarks>
        protected override void OnLoadData()
        {
            /// создать для чтения через своё подключение, независимо от основного контекста
            if (Session == null)
            {
                // Only created when no session was assigned from outside; every later lookup in
                // FillRow, GetSkipData and GetFilterData goes through this session.
                Session = VspClient.Default.CreateUnitOfWork(true);
            }

            // When the list is empty the rows are not rebuilt, but the grid columns below are
            // still configured.
            if (BalanceGroupItems.Count > 0)
            {
                // BeginUpdate/EndUpdate bracket the bulk row rebuild; the same pairing is used for
                // every batch of row changes in this control.
                BeginUpdate();
                // Clearing first keeps repeated loads from duplicating rows, which would break
                // Rows.Find lookups by wrapper.
                Table.Rows.Clear();
                // Removed wrappers stay in the list so ItemNew can revive them, but they never get
                // a row.
                foreach (WrapBalanceGroupItem wrapBalanceGroupItem in BalanceGroupItems.Where(c => !c.IsRemoved))
                {
                    var row = Table.NewRow();
                    FillRow(row, wrapBalanceGroupItem);
                    Table.Rows.Add(row);
                }
                EndUpdate();
            }

            /// источник данных для Grid
            InternalGridControl.DataSource = Table;
            // The grid creates its columns from the DataTable, so the columns can only be looked
            // up by name after DataSource is assigned.
            GridColumn column;
            /// Object
            column = GridView.Columns[ColumnObject.ColumnName];
            column.Caption = "Объект";
            column.Visible = false;

            /// Name
            column = GridView.Columns[ColumnName.ColumnName];
            column.Caption = "Наименование";
            // Both Name and TypeName are sorted ascending, so rows are ordered by more than one
            // column.
            column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            column.MinWidth = 200;

            column = GridView.Columns[columnTypeName.ColumnName];
            column.Caption = "Тип объекта";
            column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            column.MinWidth = 150;

            /// Image для типа регулировочной группы
            var repositoryItemImageComboBox = new RepositoryItemImageComboBox();
            repositoryItemImageComboBox.AutoHeight = false;
            repositoryItemImageComboBox.Buttons.AddRange(new EditorButton[]
            {
                new EditorButton(ButtonPredefines.Combo)
            });
            repositoryItemImageComboBox.GlyphAlignment = HorzAlignment.Center;
            // Each item maps the integer value n to image n, so the value in the Image column
            // picks the glyph directly. Values 0–11 have items; -1 has none.
            repositoryItemImageComboBox.Items.AddRange(new ImageComboBoxItem[]
            {
                new ImageComboBoxItem("0", 0, 0),
                new ImageComboBoxItem("1", 1, 1),
                new ImageComboBoxItem("2", 2, 2),
                new ImageComboBoxItem("3", 3, 3),
                new ImageComboBoxItem("4", 4, 4),
                new ImageComboBoxItem("5", 5, 5),
                new ImageComboBoxItem("6", 6, 6),
                new ImageComboBoxItem("7", 7, 7),
                new ImageComboBoxItem("8", 8, 8),
                new ImageComboBoxItem("9", 9, 9),
                new ImageComboBoxItem("10", 10, 10),
                new ImageComboBoxItem("11", 11, 11)
            });
            repositoryItemImageComboBox.Name = "gridColumnImageComboBox";
            // The combo box takes its glyphs from the same collection whose positions FillRow and
            // SchemeTypeIndexes rely on.
            repositoryItemImageComboBox.LargeImages = imageCollection1;
            repositoryItemImageComboBox.SmallImages = imageCollection1;
            // Registering the repository item with the grid lets the column below use it as its
            // editor.
            InternalGridControl.RepositoryItems.Add(repositoryItemImageComboBox);

            /// Image
            column = GridView.Columns[columnImage.ColumnName];
            column.Caption = string.Empty;
            column.OptionsColumn.ShowCaption = false;
            column.OptionsColumn.AllowEdit = false;
            column.OptionsColumn.AllowFocus = false;
            column.OptionsColumn.AllowSize = false;
            column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            column.OptionsColumn.ReadOnly = true;
            column.OptionsFilter.AllowAutoFilter = false;
            column.OptionsFilter.AllowFilter = false;
            // VisibleIndex 0 puts the icon first, to the left of the name; the column is 20 pixels
            // wide, cannot be resized and cannot be edited.
            column.VisibleIndex = 0;
            column.Width = 20;
            column.ColumnEdit = repositoryItemImageComboBox;

            // Column widths are fitted after the rows are filled, and fitted again in OnFormLoad.
            GridView.BestFitColumns();

            // Marks the data as loaded.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Действия при открытии формы
        /// </summary>
        /// <remarks>
        /// Данный метод вызывается всегда после <see cref="OnLoad(System.EventArgs)"/>
        /// </remarks>
        public override void OnFormLoad()
        {
            // Refits the columns once the form is showing.
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Заполнить строку данными
        /// </summary>
        /// <param name="row"></param>
        /// <param name="wrapBalanceGroupItem"></param>
        private void FillRow(DataRow row, WrapBalanceGroupItem wrapBalanceGroupItem)
        {
            // FillRow checks the identifiers in a fixed order: measure scheme, measure-scheme
            // list, balance group, node. The first one with a value decides the name, caption and
            // image, so a wrapper with several identifiers is shown as the first kind.
            string name;
            string typeName;
            int typeImageIndex;
            if (wrapBalanceGroupItem.MeasureSchemeId.HasValue)
            {
                // The true argument makes XPO read the object from the store instead of reusing a
                // cached copy, so names edited elsewhere appear after a refresh.
                var measureScheme = Session.GetObjectByKey<DbMeasureScheme>(wrapBalanceGroupItem.MeasureSchemeId.Value, true);
                name = measureScheme.FullNameWithNode;
                typeName = "Точка учета";
                // The scheme's system type is cast to the enum to look up its image. Any type not
                // in the map falls back to index 2, the common measure-scheme image.
                if (!SchemeTypeIndexes.TryGetValue((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType, out typeImageIndex))
                {
                    typeImageIndex = 2;
                }
            }
            else if (wrapBalanceGroupItem.MeasureSchemeListId.HasValue)
            {
                name = Session.GetObjectByKey<DbMeasureSchemeList>(wrapBalanceGroupItem.MeasureSchemeListId.Value, true).Name;
                typeName = "Список точек учета";
                typeImageIndex = 1;
            }
            else if (wrapBalanceGroupItem.BalanceGroupId.HasValue)
            {
                name = Session.GetObjectByKey<DbBalanceGroup>(wrapBalanceGroupItem.BalanceGroupId.Value, true).Name;
                // The caption depends on the subgroup. Sources and Consumers get their own
                // captions, and any other value gets the plain balance-group caption.
                typeName = wrapBalanceGroupItem.SubGroup == BalanceSubGroupEnum.Sources ? "Балансовая группа (источники)" :
                    (wrapBalanceGroupItem.SubGroup == BalanceSubGroupEnum.Consumers ? "Балансовая группа (потребители)" :
                    "Балансовая группа");
                typeImageIndex = 0;
            }
            else if (wrapBalanceGroupItem.NodeId.HasValue)
            {
                name = Session.GetObjectByKey<DbNode>(wrapBalanceGroupItem.NodeId.Value, true).Name;
                // Example: NodeId set and SubGroup Consumers gives the node's name, the caption
                // "Объект учета (квартирные точки учета)" and image 11, which is "NodeR".
                typeName = wrapBalanceGroupItem.SubGroup == BalanceSubGroupEnum.Sources ? "Объект учета (общедомовые точки учета)" :
                    (wrapBalanceGroupItem.SubGroup == BalanceSubGroupEnum.Consumers ? "Объект учета (квартирные точки учета)" :
                    "Объект учета");
                typeImageIndex = 11;
            }
            else
            {
                name = string.Empty;
                typeName = string.Empty;
                // A wrapper with no identifier gets an empty row; -1 matches no combo box item, so
                // no icon is drawn.
                typeImageIndex = -1;
            }

            // The wrapper is stored in the row as well, which is what lets Rows.Find and the
            // delete action go from a row back to its wrapper.
            row[ColumnObject] = wrapBalanceGroupItem;
            row[ColumnName] = name;
            row[columnTypeName] = typeName;
            row[columnImage] = typeImageIndex;
        }

        /// <summary>
        /// Событие "Объект выбран"
        /// </summary>
        /// <param name="e">Аргументы события <see cref="VspDataControlSelectionChangedEventArgs"/></param>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // The base handler runs first; the two settings below then decide whether New and
            // Delete are shown.
            base.OnSelectionChanged(e);
            var isEnabledNew = false;
            var isEnabledDelete = false;

            // In a read-only control, or while picking objects for another form, neither button is
            // shown. Otherwise New is always shown and Delete only when at least one row is
            // selected.
            if (!ReadOnly && !e.IsGettingMode)
            {
                isEnabledNew = true;
                isEnabledDelete = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isEnabledNew);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isEnabledDelete);
        }

        /// <summary>
        /// Получить выбранные данные
        /// </summary>
        private VspSelectedData GetSelectedData()
        {
            // Only wrappers that are not flagged as removed are passed on, so deleted rows do not
            // count as selected.
            return new VspSelectedData(BalanceGroupItems.Where(c => !c.IsRemoved));
        }

        /// <summary>
        /// Получить данные для фильтра, только на чтение
        /// </summary>
        private VspSelectedData GetSkipData()
        {
            // The skip list stops the selection dialog from offering objects that would create a
            // cycle or a duplicate.
            List<object> objects = new List<object>();
            // A balance group that is not yet saved cannot be a child of any stored group, so the
            // parent walk is skipped for it.
            if (!BalanceGroup.Session.IsNewObject(BalanceGroup))
            {
                /// исключаем из выборки текущую группу и все родительские, чтобы не было рекурсии
                var deletelist = new HashSet<DbBalanceGroup>();
                /// вычислим родительские группы
                var children = new HashSet<DbBalanceGroup>() { BalanceGroup };
                HashSet<DbBalanceGroup> parents;
                int lastCount;
                // Climbs the parent chain level by level until a pass adds no new group. Example:
                // A is inside B and B is inside C. Pass 1 gives deletelist {A,B}; pass 2 adds C;
                // pass 3 finds no parent of C, so the count stays at 3 and the loop stops.
                while (true)
                {
                    // Queries through the control's own session for every item whose
                    // BalanceGroupId is one of the current children, and collects their parent
                    // groups.
                    parents = Session.Query<DbBalanceGroupItem>()
                        .Where(i => children.Contains(i.BalanceGroupId)).Select(i => i.ParentBalanceGroupId)
                        .ToHashSet();
                    deletelist.AddRange(children);
                    lastCount = deletelist.Count;
                    deletelist.AddRange(parents);
                    // If the parents added nothing new, the walk has reached the top, so the loop
                    // stops even if the hierarchy contains a cycle.
                    if (lastCount == deletelist.Count)
                    {
                        break;
                    }
                    children = parents;
                }
                // The current group and all its ancestors are skipped, because adding any of them
                // as an item would make a group contain itself.
                objects.AddRange(deletelist);
            }
            /// добавим дополнительные записи
            objects.AddRange(BalanceGroupItems.Where(c => !c.IsRemoved &&
                (c.BalanceGroupId.HasValue || c.NodeId.HasValue || c.MeasureSchemeListId.HasValue || c.MeasureSchemeId.HasValue)));
            /// добавим дополнительные записи - по-другой стороне
            objects.AddRange(BalanceGroupItemsSecond.Where(c => !c.IsRemoved &&
                (c.BalanceGroupId.HasValue || c.NodeId.HasValue || c.MeasureSchemeListId.HasValue || c.MeasureSchemeId.HasValue)));
            // Items already on this side or on the other side are skipped too, but only wrappers
            // that have an identifier and are not flagged as removed.
            return new VspSelectedData(objects);
        }

        /// <summary>
        /// Получить данные для фильтра, только на чтение
        /// </summary>
        private VspSelectedData GetFilterData()
        {
            // Cast<object> on the first list makes it a sequence of object, so the lists of other
            // entity types can be joined onto it with Concat.
            return new VspSelectedData(
                StatusInfo.Default.GetDbMeasureSchemes(Session).Cast<object>()
                .Concat(StatusInfo.Default.GetDbMeasureSchemeGroups(Session))
                .Concat(StatusInfo.Default.GetDbMeasureSchemeLists(Session))
                .Concat(StatusInfo.Default.GetDbBalanceGroups(Session))
                .Concat(StatusInfo.Default.GetDbAddresses(Session)));
        }

        /// <summary>
        /// Действия пользователя
        /// </summary>
        /// <param name="e">Аргументы действия <see cref="VspDataControlActionEventArgs"/></param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // A read-only control ignores every action, even if a button was left visible.
            if (ReadOnly)
            {
                return;
            }

            // Only ItemNew and ItemDelete are handled; any other action type does nothing here.
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    {
                        /// форма выбора точек учета
                        var param = new VspFormMeasureSchemes.FormParams();
                        // SelectedData shows the current items as already chosen, and SkipData and
                        // FilterData limit what the dialog offers.
                        param.SelectedData = GetSelectedData();
                        param.SkipData = GetSkipData();
                        param.FilterData = GetFilterData();
                        param.AllowBalanceGroups = SelectBalanceGroupEnum.BalanceSubGroup;
                        // The default subgroup follows the side this control edits: Sources when
                        // SourceState is true, Consumers otherwise.
                        param.BalanceSubGroupDefault = SourceState ? BalanceSubGroupEnum.Sources : BalanceSubGroupEnum.Consumers;
                        param.AllowNodeSubGroups = true;
                        /// в режиме множественного выбора
                        if (VspFormManager.OpenForm<VspFormMeasureSchemes>(ParentForm,
                            VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default,
                            VspDataControlGettingModeEnum.Multi, param) is VspSelectedData selectedData)
                        {
                            // New collects wrappers that need a new row (created or revived); edit
                            // collects wrappers that still have a row but whose subgroup may have
                            // changed.
                            List<WrapBalanceGroupItem> newBalanceGroupItems = new List<WrapBalanceGroupItem>();
                            List<WrapBalanceGroupItem> editBalanceGroupItems = new List<WrapBalanceGroupItem>();
                            // Each selected identifier is first matched against every wrapper,
                            // removed ones included, so a deleted item that is picked again reuses
                            // its old wrapper instead of creating a duplicate.
                            WrapBalanceGroupItem wrapMeasureScheme;
                            /// точки учета
                            foreach (var measureSchemeId in selectedData.MeasureSchemeIds)
                            {
                                /// если пользователь выбрал элемент из тех, что были ранее выбраны
                                if ((wrapMeasureScheme = BalanceGroupItems.FirstOrDefault((c) => c.MeasureSchemeId.HasValue && c.MeasureSchemeId.Value == measureSchemeId)) != null)
                                {
                                    // A measure scheme or list that is already active is left as
                                    // it is: it has no subgroup to update, so it goes into neither
                                    // list.
                                    if (wrapMeasureScheme.IsRemoved)
                                    {
                                        wrapMeasureScheme.IsRemoved = false;
                                        newBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                }
                                /// иначе новый объект
                                else
                                {
                                    wrapMeasureScheme = new WrapBalanceGroupItem(null);
                                    wrapMeasureScheme.MeasureSchemeId = measureSchemeId;
                                    newBalanceGroupItems.Add(wrapMeasureScheme);
                                }
                            }
                            /// списки точек учета
                            foreach (var measureSchemeListId in selectedData.MeasureSchemeListIds)
                            {
                                /// если пользователь выбрал элемент из тех, что были ранее выбраны
                                if ((wrapMeasureScheme = BalanceGroupItems.FirstOrDefault((c) => c.MeasureSchemeListId.HasValue && c.MeasureSchemeListId.Value == measureSchemeListId)) != null)
                                {
                                    if (wrapMeasureScheme.IsRemoved)
                                    {
                                        wrapMeasureScheme.IsRemoved = false;
                                        newBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                }
                                /// иначе новый объект
                                else
                                {
                                    // New wrappers are created with null, meaning no stored item
                                    // yet; only the identifier of the chosen object is set.
                                    wrapMeasureScheme = new WrapBalanceGroupItem(null);
                                    wrapMeasureScheme.MeasureSchemeListId = measureSchemeListId;
                                    newBalanceGroupItems.Add(wrapMeasureScheme);
                                }
                            }
                            /// балансовые группы
                            foreach (var balanceSubGroup in selectedData.GetBalanceSubGroups(false))
                            {
                                /// если пользователь выбрал элемент из тех, что были ранее выбраны
                                if ((wrapMeasureScheme = BalanceGroupItems.FirstOrDefault((c) => c.BalanceGroupId.HasValue && c.BalanceGroupId.Value == balanceSubGroup.Key)) != null)
                                {
                                    // For balance groups the subgroup is always overwritten, so
                                    // choosing the same group with a different subgroup changes
                                    // the existing item instead of adding a second one.
                                    wrapMeasureScheme.SubGroup = balanceSubGroup.Value;
                                    if (wrapMeasureScheme.IsRemoved)
                                    {
                                        wrapMeasureScheme.IsRemoved = false;
                                        newBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                    else
                                    {
                                        // An active wrapper with a possibly changed subgroup only
                                        // needs its row refreshed, which the edit loop below does.
                                        editBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                }
                                /// иначе новый объект
                                else
                                {
                                    wrapMeasureScheme = new WrapBalanceGroupItem(null);
                                    wrapMeasureScheme.BalanceGroupId = balanceSubGroup.Key;
                                    wrapMeasureScheme.SubGroup = balanceSubGroup.Value;
                                    newBalanceGroupItems.Add(wrapMeasureScheme);
                                }
                            }
                            /// объекты учета
                            foreach (var nodeSubGroup in selectedData.GetNodeSubGroups(false))
                            {
                                /// если пользователь выбрал элемент из тех, что были ранее выбраны
                                if ((wrapMeasureScheme = BalanceGroupItems.FirstOrDefault((c) => c.NodeId.HasValue && c.NodeId.Value == nodeSubGroup.Key)) != null)
                                {
                                    // Nodes follow the same rule as balance groups: the subgroup
                                    // is overwritten, and active wrappers are only refreshed.
                                    wrapMeasureScheme.SubGroup = nodeSubGroup.Value;
                                    if (wrapMeasureScheme.IsRemoved)
                                    {
                                        wrapMeasureScheme.IsRemoved = false;
                                        newBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                    else
                                    {
                                        editBalanceGroupItems.Add(wrapMeasureScheme);
                                    }
                                }
                                /// иначе новый объект
                                else
                                {
                                    wrapMeasureScheme = new WrapBalanceGroupItem(null);
                                    wrapMeasureScheme.NodeId = nodeSubGroup.Key;
                                    wrapMeasureScheme.SubGroup = nodeSubGroup.Value;
                                    newBalanceGroupItems.Add(wrapMeasureScheme);
                                }
                            }
                            /// добавить строки, сделать обновление
                            if (newBalanceGroupItems.Count > 0 || editBalanceGroupItems.Count > 0)
                            {
                                BeginUpdate();
                                DataRow row;
                                foreach (var balanceGroupItem in editBalanceGroupItems)
                                {
                                    // If an edited wrapper has no row, it is moved to the new list
                                    // so that a row is created for it.
                                    if ((row = Table.Rows.Find(balanceGroupItem)) != null)
                                    {
                                        // Edited and new wrappers are set to this control's side
                                        // before their rows are filled.
                                        balanceGroupItem.IsSource = SourceState;
                                        FillRow(row, balanceGroupItem);
                                    }
                                    else
                                    {
                                        newBalanceGroupItems.Add(balanceGroupItem);
                                    }
                                }

                                // This loop also handles wrappers moved over from the edit loop
                                // above, so it must run after that loop.
                                foreach (var balanceGroupItem in newBalanceGroupItems)
                                {
                                    balanceGroupItem.IsSource = SourceState;
                                    // Revived wrappers were never taken out of BalanceGroupItems,
                                    // so only wrappers not yet in the list are added to it.
                                    if (!BalanceGroupItems.Contains(balanceGroupItem))
                                    {
                                        BalanceGroupItems.Add(balanceGroupItem);
                                    }
                                    // Every wrapper in this loop gets a fresh row: new and revived
                                    // wrappers have no row yet, and moved edit wrappers had none.
                                    row = Table.NewRow();
                                    FillRow(row, balanceGroupItem);
                                    Table.Rows.Add(row);
                                }
                                EndUpdate();
                            }
                        }
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    {
                        // Acts on the selected grid rows; with nothing selected, no confirmation
                        // is shown.
                        var rows = GetSelectedDataRows();
                        if (rows.Length > 0)
                        {
                            if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                            {
                                BeginUpdate();
                                foreach (DataRow row in rows)
                                {
                                    // The wrapper is only flagged as removed and stays in
                                    // BalanceGroupItems, so it drops out of the views that filter
                                    // on IsRemoved and can be revived by ItemNew.
                                    row.Field<WrapBalanceGroupItem>(ColumnObject).IsRemoved = true;
                                    // The row is removed after the flag is set, while it can still
                                    // give back its wrapper.
                                    Table.Rows.Remove(row);
                                }
                                EndUpdate();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds every wrapper that refers to a given database object, removed ones included. An
        /// explicit class and id take priority; otherwise both come from the event object if it
        /// implements IIdProvider. If neither gives a class, or the class is not one of the five
        /// handled, the result is empty.
        /// </summary>
        private List<WrapBalanceGroupItem> FindWrapObjects(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            List<WrapBalanceGroupItem> res = new List<WrapBalanceGroupItem>();
            XPClassInfo xpInfo = null;
            int objId = 0;
            if (xpClassInfo != null)
            {
                xpInfo = xpClassInfo;
                objId = id;
            }
            else if (objectInfo.Object is IIdProvider)
            {
                xpInfo = Session.Dictionary.GetClassInfo(objectInfo.Object);
                objId = ((IIdProvider)objectInfo.Object).Id;
            }
            if (xpInfo != null)
            {
                // A DbBalanceGroupItem is matched by the id of the stored item behind the wrapper;
                // the other classes are matched by the identifier the wrapper refers to.
                if (xpInfo == VspDataHelper.XpoClasses.DbBalanceGroupItem)
                {
                    res.AddRange(BalanceGroupItems.Where(c => (c.Object != null && c.Object.Id == objId)));
                }
                else if (xpInfo == VspDataHelper.XpoClasses.DbBalanceGroup)
                {
                    res.AddRange(BalanceGroupItems.Where(c => (c.BalanceGroupId.HasValue && c.BalanceGroupId.Value == objId)));
                }
                else if (xpInfo == VspDataHelper.XpoClasses.DbMeasureSchemeList)
                {
                    res.AddRange(BalanceGroupItems.Where(c => (c.MeasureSchemeListId.HasValue && c.MeasureSchemeListId.Value == objId)));
                }
                else if (xpInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
                {
                    res.AddRange(BalanceGroupItems.Where(c => (c.MeasureSchemeId.HasValue && c.MeasureSchemeId.Value == objId)));
                }
                else if (xpInfo == VspDataHelper.XpoClasses.DbNode)
                {
                    res.AddRange(BalanceGroupItems.Where(c => (c.NodeId.HasValue && c.NodeId.Value == objId)));
                }
            }
            return res;
        }

        /// <summary>
        /// Unlike ItemDelete, this takes matching wrappers out of BalanceGroupItems completely, so
        /// they cannot be revived. A wrapper with no row, such as one already flagged as removed,
        /// is still removed from the list.
        /// </summary>
        internal void DoRemoveObject(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            var res = FindWrapObjects(objectInfo, xpClassInfo, id);
            if (res.Count > 0)
            {
                DataRow row;
                foreach (var wrapObject in res)
                {
                    if ((row = Table.Rows.Find(wrapObject)) != null)
                    {
                        Table.Rows.Remove(row);
                    }
                    BalanceGroupItems.Remove(wrapObject);
                }
            }
        }

        /// <summary>
        /// No class or id is passed, so only event objects that implement IIdProvider can be
        /// matched.
        /// </summary>
        internal void DoUpdateObject(DataEventObjectInfo objectInfo)
        {
            var res = FindWrapObjects(objectInfo, null, 0);
            if (res.Count > 0)
            {
                DataRow row;
                foreach (var wrapObject in res)
                {
                    // Only wrappers that still have a row are refreshed; removed wrappers have
                    // none and are skipped.
                    if ((row = Table.Rows.Find(wrapObject)) != null)
                    {
                        // The side flag is set again before the row is filled, the same way the
                        // ItemNew action does it.
                        wrapObject.IsSource = SourceState;
                        FillRow(row, wrapObject);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the designer container, and with it imageCollection1, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads 13 images at fixed positions 0–12; FillRow, SchemeTypeIndexes and the combo box
        /// items refer to images by these positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspBalanceGroupItemControl));
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.BalanceGroup_16x16, "BalanceGroup_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "BalanceGroup_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "EquipType_ListOfMeasureSchemes_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "MeasureScheme_Common");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "MeasureScheme_SO");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection1.Images.SetKeyName(4, "MeasureScheme_GVS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection1.Images.SetKeyName(5, "MeasureScheme_SO_GVS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollection1.Images.SetKeyName(6, "MeasureScheme_HVS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imageCollection1.Images.SetKeyName(7, "MeasureScheme_Electric");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            this.imageCollection1.Images.SetKeyName(8, "MeasureScheme_GAS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
            this.imageCollection1.Images.SetKeyName(9, "MeasureScheme_PS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 10);
            this.imageCollection1.Images.SetKeyName(10, "MeasureScheme_PS_GVS");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.NodeR, "NodeR", typeof(global::ObvaTo.Forms.Properties.Resources), 11);
            this.imageCollection1.Images.SetKeyName(11, "NodeR");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.NodeO, "NodeO", typeof(global::ObvaTo.Forms.Properties.Resources), 12);
            this.imageCollection1.Images.SetKeyName(12, "NodeO");
            // 
            // VspBalanceGroupItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspBalanceGroupItemControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
