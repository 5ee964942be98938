/*
 * A DevExpress TreeList subclass that keeps an index from each node's Tag object to its node. It
 * also runs its own row filter, spreads check states up and down the tree through overridable
 * events, and keeps some nodes disabled. Node add, remove and clear notifications keep the index
 * in step, and ObjectNodes reads it. A custom row filter combines the tree's filter criteria, a
 * checked-state filter and a VisibleNode handler, and can show a parent because of its children.
 * OnAfterLoadData runs once after data arrives: it locks down some columns and snapshots the
 * column layout, which the column header menu can restore later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms
{
    [ToolboxItem(true)]
    public class VspTreeList : TreeList, IDataLoaded
    {
        #region Property

        /// <summary>
        /// Filled only by SaveColumnsConfigurationForRestore. While it is null, the column menu
        /// adds no reset item and RestoreColumnsConfiguration does nothing.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public ConfigurationElementWithColumns ColumnsConfigurationForRestore
        {
            get;
            set;
        }

        /// <summary> Флаг. Разрешен ли вызов методов загрузки конфигурации формы.
        /// <br/> В основном предназначен для организаций многопоточности. Можно загружать DataSource для VspTrreeList на фоне, а во время загрузки представления запрещать загрузку конфигурации выводя сообщение о обновлении данных и повторной загрузки конфигурации.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public bool AllowLoadConfiguration
        {
            get;
            set;
        } = true;

        /// <summary> Флаг. Разрешен ли вызов методов сохранения конфигурации формы.
        /// <br/> В основном предназначен для организаций многопоточности. Можно загружать DataSource для VspTrreeList на фоне, а во время загрузки представления запрещать сохранение конфигурации выводя сообщение о обновлении данных и повторной загрузки конфигурации.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public bool AllowSaveConfiguration
        {
            get;
            set;
        } = true;

        /// <summary> Признак того, что данные первоначально загрузились. Это устанавливается VspFormManager'ом после загрузки данных (для последующей организации своих подписок при необходимости).
        /// <br/> Этот флаг определяет установку значений по умолчанию для некоторых вещей в GridColumn'ах
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public bool IsDataLoaded
        {
            // Set only at the end of OnAfterLoadData, where it also acts as the guard that makes
            // the column setup run once.
            get;
            private set;
        }

        /// <summary>
        /// Created in the constructor. It reads the protected dictObjectsNodes index, so lookups
        /// reflect nodes added or removed up to now.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public ObjectNodeCollection ObjectNodes
        {
            get;
            private set;
        }

        /// <summary> Флаг того, что при фильтрации списка лист всегда показывать ноды с дочерними нодами, что бы что бы можно было посмотреть все дочерние ноды
        /// </summary>
        [DefaultValue(true)]public bool UseFilterWithRecursion
        {
            // Passed to GetNodeVisible. When true, a node that fails the filter is still shown if
            // any descendant passes. The constructor sets it to true, matching the DefaultValue
            // attribute.
            get;
            set;
        }

        #region Disabled Nodes

        /// <summary>
        /// Nodes are matched by reference. Members cannot take focus (RaiseBeforeFocusNode) and are
        /// drawn in the gray text color. Change it through SetEnableNode so the node is repainted.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public HashSet<TreeListNode> DisabledNodes
        {
            get;
            private set;
        }

        #endregion //Disabled Nodes
        #region Disabled Nodes

        /// <summary>
        /// In OnAfterLoadData this column is kept out of the customization form, and narrow visible
        /// columns to its left are pinned in place.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public TreeListColumn ColumnName
        {
            get;
            set;
        }

        /// <summary>
        /// Affects checking in two ways. A Ctrl+click on an unchecked node still checks its
        /// children when this is true. The new state is also applied to the whole selection rather
        /// than only the clicked node.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public bool MultiCheck
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for CheckedFilter.
        /// </summary>
        private CheckedFilterEnum checkedFilter;
        /// <summary>
        /// Changing the value re-runs FilterNodes, and setting the same value does nothing. While
        /// it is not None, GetNodeVisible rejects nodes whose check state differs, and
        /// RaiseNodeChanged refilters each node whose check changes.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]public CheckedFilterEnum CheckedFilter
        {
            get { return checkedFilter; }
            set
            {
                if (checkedFilter != value)
                {
                    checkedFilter = value;
                    FilterNodes();
                }
            }
        }

        #endregion //Disabled Nodes

        #endregion

        /// <summary>
        /// Supplies the tree's own view-info type, which the base control uses for layout and
        /// drawing.
        /// </summary>
        protected override TreeListViewInfo CreateViewInfo()
        {
            return new VspTreeListViewInfo(this);
        }

        #region Event

        /// <summary>
        /// Raised by RaiseHideEmptyImages with a node. Only the handler's HideEmptyImages value is
        /// read back.
        /// </summary>
        public event VspTreeListCalcNodeEventHandler? CalcNode;
        /// <summary>
        /// Raised for every node evaluated by GetNodeVisible, including the recursive child checks.
        /// The handler sees whether the node fits and may set Visible to override the result.
        /// </summary>
        public event EquipsTreeVisibleNodeEventHandler? VisibleNode;

        /// <summary>
        /// Receives the actual list of nodes that will get the new state, and the caller iterates
        /// that same list after the handler returns. Adding or removing entries therefore changes
        /// which nodes are updated.
        /// </summary>
        public event EventHandler<VspTreeListCheckNodeFilterArgs>? CheckNodeFilter;
        /// <summary>
        /// If a handler sets Handled, the default check logic for that node is skipped, but its
        /// ancestors are still recomputed afterwards.
        /// </summary>
        public event EventHandler<VspTreeListCheckNodeProcessArgs>? CheckNodeProcess;
        /// <summary>
        /// A handler that clears CanCheck blocks the node from taking the proposed state. With no
        /// subscriber every change is allowed.
        /// </summary>
        public event EventHandler<CheckNodeEventArgs>? CheckNodeEnabled;
        /// <summary>
        /// A handler that sets Handled keeps that parent's state from being recomputed from its
        /// children. The upward walk still continues to higher ancestors.
        /// </summary>
        public event EventHandler<VspTreeListCheckParentNodeArgs>? CheckParentNodeProcess;

        #endregion

        #region Переопределения TreeList - Для работы кнопок Esc и Enter

        /// <summary> Флаг. Разрешено ли закрытие редактора.
        /// <br/> False - устанавливается перед сменой фокусной colum На false. True - при любой другой смене фокуса в TreeList.
        /// <br/> Это нужно для правильной работы кнопок Esc и Enter.
        /// </summary>
        private bool allowCloseEditor = true;

        /// <summary>
        /// Reset to true on every focused column or focused node change below, and can be set to
        /// false from elsewhere in the assembly through this property.
        /// </summary>
        internal bool AllowCloseEditor
        {
            get => allowCloseEditor;
            set => allowCloseEditor = value;
        }

        /// <summary>
        /// Resets the flag before the base raises the change, so handlers of the change already see
        /// it as true.
        /// </summary>
        protected override void RaiseFocusedColumnChanged(int newVisibleIndex, int oldVisibleIndex)
        {
            allowCloseEditor = true;
            base.RaiseFocusedColumnChanged(newVisibleIndex, oldVisibleIndex);
        }

        protected override void RaiseFocusedNodeChanged(TreeListNode oldNode, TreeListNode newNode)
        {
            allowCloseEditor = true;
            base.RaiseFocusedNodeChanged(oldNode, newNode);
        }

        #endregion

        #region Object-Node Function

        /// <summary>
        /// Two-level index: the outer key is the exact runtime type of a node's Tag, the inner key
        /// is the Tag object itself. Nodes with a null Tag are not indexed. Two nodes with equal
        /// Tags of the same type make Dictionary.Add throw in OnNodeAdd.
        /// </summary>
        protected Dictionary<Type, Dictionary<object, TreeListNode>> dictObjectsNodes = new Dictionary<Type, Dictionary<object, TreeListNode>>();

        #endregion

        #region Начальная настройка в конструкторе

        /// <summary>
        /// ObjectNodes and DisabledNodes are created before InitializeComponent, so both exist
        /// before any node notification arrives. CustomRowFilter routes all filtering through
        /// GetNodeVisible.
        /// </summary>
        public VspTreeList()
        {
            ObjectNodes = new ObjectNodeCollection(this);
            DisabledNodes = new HashSet<TreeListNode>();
            UseFilterWithRecursion = true;

            OptionsBehavior.AllowExpandAnimation = DefaultBoolean.False;
            InitializeComponent();
            CustomRowFilter += OnCustomRowFilter;
        }

        #endregion //Начальная настройка в конструкторе

        #region Загрузка данных

        /// <summary>
        /// Does nothing after the first call. ForceInitialize makes sure the columns are built
        /// before they are adjusted. The layout snapshot is taken after every adjustment, so a
        /// later reset returns to this adjusted state.
        /// </summary>
        public void OnAfterLoadData()
        {
            if (!IsDataLoaded)
            {
                ForceInitialize();

                #region Выставляем базовые варианты для колонч азображения

                foreach (TreeListColumn column in Columns)
                {
                    // Same default as OnColumnAdded, applied again to every column present at this
                    // point.
                    if (column.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Default)
                    {
                        column.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
                    }
                    // Fixed columns can be neither hidden through the customization form nor
                    // dragged.
                    if (column.Fixed != FixedStyle.None)
                    {
                        column.OptionsColumn.AllowMoveToCustomizationForm = false;
                        column.OptionsColumn.ShowInCustomizationForm = false;

                        column.OptionsColumn.AllowMove = false;
                    }
                }

                if (ColumnName != null)
                {
                    ColumnName.OptionsColumn.AllowMoveToCustomizationForm = false;
                    ColumnName.OptionsColumn.ShowInCustomizationForm = false;
                }

                // Example: with ColumnName at visible index 2, visible columns at indexes 0 and 1
                // that are 32 pixels wide or less get pinned. A wider column there stays movable.
                // ToArray takes the column list once before changing options.
                if (ColumnName != null && ColumnName.VisibleIndex >= 0)
                {
                    foreach (var column in Columns.Where(c => c.VisibleIndex >= 0 && c.VisibleIndex < ColumnName.VisibleIndex).ToArray())
                    {
                        if (column.Width <= 32)
                        {
                            column.OptionsColumn.AllowMoveToCustomizationForm = false;
                            column.OptionsColumn.ShowInCustomizationForm = false;

                            column.OptionsColumn.AllowMove = false;
                        }
                    }
                }

                // Columns hidden at this moment are taken out of the customization form, so the
                // user cannot bring them back through it.
                foreach (var column in Columns.Where(c => !c.Visible).ToArray())
                {
                    column.OptionsColumn.AllowMoveToCustomizationForm = false;
                    column.OptionsColumn.ShowInCustomizationForm = false;
                }

                OptionsMenu.EnableColumnMenu = true;
                OptionsCustomization.AllowColumnMoving = true;
                OptionsCustomization.AllowColumnResizing = true;

                #endregion

                // Replaces any earlier snapshot with the layout as adjusted above.
                SaveColumnsConfigurationForRestore();

                IsDataLoaded = true;
            }
        }

        #endregion //Загрузка данных

        #region PopupMenuShowing

        /// <summary> Показываем корректный список в меню выбора столбцов, что бы оно не расширялось на половину экрана.
        /// </summary>
        protected override void RaisePopupMenuShowing(PopupMenuShowingEventArgs e)
        {
            // Only the column header menu is reworked here, and the base call is made only for
            // other menus. Items are matched by the caption the active TreeListLocalizer gives, so
            // a changed caption would no longer be found.
            if (e.Menu.TreeList.OptionsMenu.EnableColumnMenu && e.Menu.MenuType == TreeListMenuType.Column)
            {
                var itemsToRemove = new List<TreeListStringId>();
                // The four sorting items go when sorting is off for the tree or when no column
                // allows sorting.
                if (!e.Menu.TreeList.OptionsCustomization.AllowSort || !e.Menu.TreeList.Columns.Any(c => c.OptionsColumn.AllowSort))
                {
                    itemsToRemove.Add(TreeListStringId.MenuColumnSortDescending);
                    itemsToRemove.Add(TreeListStringId.MenuColumnSortAscending);
                    itemsToRemove.Add(TreeListStringId.MenuColumnRemoveColumnSorting);
                    itemsToRemove.Add(TreeListStringId.MenuColumnClearSorting);
                }

                // Hide goes when quick hiding is off or when no column may reach the customization
                // form.
                if (!e.Menu.TreeList.OptionsCustomization.AllowQuickHideColumns || !e.Menu.TreeList.Columns.Any(c => c.OptionsColumn.AllowMoveToCustomizationForm || c.OptionsColumn.ShowInCustomizationForm))
                {
                    itemsToRemove.Add(TreeListStringId.MenuColumnHide);
                }

                foreach (var itemToHide in itemsToRemove)
                {
                    var item = (e.Menu as DXSubMenuItem)!.Items.FirstOrDefault(c => c.Caption == TreeListLocalizer.Active.GetLocalizedString(itemToHide));
                    if (item != null)
                    {
                        item.Visible = false;
                    }
                }

                #region Если не скрыли Hide, то добавляем отступ перед Hide
                {
                    // A Hide item that is still present starts a new group.
                    var item = (e.Menu as DXSubMenuItem)!.Items.FirstOrDefault(c => c.Caption == TreeListLocalizer.Active.GetLocalizedString(TreeListStringId.MenuColumnHide));
                    if (item != null) // Добавляем отступ перед последней группой
                    {
                        item.BeginGroup = true;
                    }
                }
                #endregion //Если не скрыли Hide, то добавляем отступ перед Hide

                #region Если не скрыли BestFit, то убираем отступ BestFit
                {
                    // BestFit loses its group separator.
                    var item = (e.Menu as DXSubMenuItem)!.Items.FirstOrDefault(c => c.Caption == TreeListLocalizer.Active.GetLocalizedString(TreeListStringId.MenuColumnBestFit));
                    if (item != null)
                    {
                        item.BeginGroup = false;
                    }
                }
                #endregion //Если не скрыли BestFit, то убираем отступ BestFit

                // Every visible item gets the large or small icon size, depending on the menu
                // manager's setting.
                var isLargeIcons = VspFormCommonHelper.IsLargeIcons(MenuManager);
                
                // A separator set on a hidden item would disappear with it, so it moves to the
                // next visible item. Example: A visible, B hidden with BeginGroup, C visible
                // without it. Walking back from C meets B, which is hidden and starts a group, so
                // C gets BeginGroup. The walk stops at the first visible item found.
                for (var i = 0; i < (e.Menu as DXSubMenuItem)!.Items.Count; i++)
                {
                    if ((e.Menu as DXSubMenuItem)!.Items[i].Visible)
                    {
                        (e.Menu as DXSubMenuItem)!.Items[i]!.ImageOptions.SvgImageSize = isLargeIcons ? VspFormCommonHelper.IconSizeLarge : VspFormCommonHelper.IconSizeSmall;

                        if (!(e.Menu as DXSubMenuItem)!.Items[i].BeginGroup && i > 0)
                        {
                            for (var j = i - 1; j >= 0; j--)
                            {
                                if ((e.Menu as DXSubMenuItem)!.Items[j].Visible)
                                {
                                    break;
                                }

                                if ((e.Menu as DXSubMenuItem)!.Items[j].BeginGroup)
                                {
                                    (e.Menu as DXSubMenuItem)!.Items[i].BeginGroup = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The reset item exists only once a snapshot has been taken. Its Tag is what
                // Item_Click checks.
                if (ColumnsConfigurationForRestore != null)
                {
                    var item = new DXMenuItem("Сбросить настройки отображения");
                    item.Tag = "ClearView";
                    item.Click += Item_Click;
                    item.BeginGroup = true;

                    (e.Menu as DXSubMenuItem)!.Items.Add(item);
                }

                // If every item ended up hidden, the menu is not shown at all.
                e.Allow = (e.Menu as DXSubMenuItem)!.Items.Any(c => c.Visible);
            }
            else
            {
                base.RaisePopupMenuShowing(e);
            }
        }

        /// <summary>
        /// Restores the snapshot only for the reset item, and only after the user confirms with OK
        /// in the message box.
        /// </summary>
        private void Item_Click(object? sender, EventArgs e)
        {
            if (sender is DXMenuItem menuItem)
            {
                if (menuItem.Tag is string value && value == "ClearView" && ColumnsConfigurationForRestore != null &&
                    XtraMessageBox.Show(this, "Вы действительно хотите выполнить сброс настроек отображения?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    RestoreColumnsConfiguration();
                }
            }
        }

        #endregion //PopupMenuShowing

        #region Save/Restore Columns Configuration

        /// <summary>
        /// Each call creates a new configuration object and fills it from the current columns, so
        /// only the latest snapshot is kept.
        /// </summary>
        public void SaveColumnsConfigurationForRestore()
        {
            ColumnsConfigurationForRestore = new VspFormConfigurationTreeList();
            VspFormEngine.SaveControlWithColumns(this, ColumnsConfigurationForRestore);
        }

        /// <summary>
        /// Applies the stored snapshot back to the columns. It does nothing if no snapshot has been
        /// taken.
        /// </summary>
        public void RestoreColumnsConfiguration()
        {
            if (ColumnsConfigurationForRestore != null)
            {
                VspFormEngine.LoadTreeListColumns(this, ColumnsConfigurationForRestore);
            }
        }

        #endregion //Save/Restore Columns Configuration

        #region Object-Node Function

        /// <summary>
        /// Indexes the whole subtree, so a node that arrives with children gets all of them indexed
        /// as well.
        /// </summary>
        private void OnNodeAdd(TreeListNode node)
        {
            foreach (TreeListNode child in node.Nodes) // Сначала наследников добавляем, ибо если предок не null, то будет взят путь предка и он будет создан как предок у предка, а не наследника
            {
                OnNodeAdd(child);
            }

            if (node.Tag is not null)
            {
                var type = node.Tag.GetType();

                if (!dictObjectsNodes.TryGetValue(type, out var dctNodes))
                {
                    dctNodes = new Dictionary<object, TreeListNode>();
                    dictObjectsNodes.Add(type, dctNodes);
                }

                dctNodes.Add(node.Tag, node);
            }
        }

        /// <summary>
        /// Removes the subtree's entries. It also drops a type bucket once it is empty, so
        /// GetObjectsByType then returns null rather than an empty dictionary.
        /// </summary>
        private void OnNodeRemove(TreeListNode node)
        {
            foreach (TreeListNode child in node.Nodes)
            {
                OnNodeRemove(child);
            }

            if (node.Tag is not null)
            {
                var type = node.Tag.GetType();

                if (dictObjectsNodes.TryGetValue(type, out var dctNodes))
                {
                    dctNodes.Remove(node.Tag);

                    if (dctNodes.Count == 0)
                    {
                        dictObjectsNodes.Remove(type);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the root collection empties the whole index at once. Clearing a child
        /// collection removes only that subtree's entries. Both happen before the base clears the
        /// nodes, while they can still be walked.
        /// </summary>
        protected override void OnClearNodes(TreeListNodes nodes)
        {
            if (Nodes == nodes)
            {
                dictObjectsNodes.Clear();
            }
            else
            {
                foreach (TreeListNode child in nodes)
                {
                    OnNodeRemove(child);
                }
            }
            base.OnClearNodes(nodes);
        }

        /// <summary>
        /// The index is updated before the base call, so code reacting to the node change can
        /// already find the node through ObjectNodes.
        /// </summary>
        protected override void RaiseNodeChanged(NodeChangedEventArgs e)
        {
            switch (e.ChangeType)
            {
                case NodeChangeTypeEnum.AddNode:
                    OnNodeAdd(e.Node);
                    break;
                case NodeChangeTypeEnum.RemoveNode:
                    OnNodeRemove(e.Node);
                    break;
                case NodeChangeTypeEnum.CheckChanged:
                    // Re-evaluates just the node whose check changed, so it can appear or vanish
                    // under the checked filter.
                    if (CheckedFilter != CheckedFilterEnum.None)
                    {
                        DoFilterNode(e.Node);
                    }

                    break;
            }

            base.RaiseNodeChanged(e);
        }

        #endregion

        #region Выбор текущего и выделенных объектов в TreeList: по клику, ctrl+клику, при правом клике

        /// <summary>
        /// Focus and a one-node selection are set together inside BeginSelection and EndSelection.
        /// The selection is built from FocusedNode as read back, so it holds whichever node the
        /// tree actually focused.
        /// </summary>
        private void SetFocusedSingleNode(TreeListNode node)
        {
            FocusedNode = node;
            BeginSelection();
            Selection.Clear();
            if (FocusedNode != null)
            {
                Selection.Add(FocusedNode);
            }

            EndSelection();
        }

        // При клике на свободное место - обновляем focused
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Left click on the fictive node makes it the sole selection. A plain left click on a
            // cell of an unselected node does the same. A right click focuses the node under the
            // cursor and drops the selection unless that node was selected or a modifier is held.
            // The base handler runs last in every case.
            var treeListHitInfo = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                if (treeListHitInfo.Node is not null)
                {
                    if (treeListHitInfo.Node.Id == VspTreeListNode.FictiveNodeId)
                    {
                        /* Если была выбрана Нода с Id == VspTreeListNode.FictiveNodeId
                         * необходимо убрать выделение с всех других Node и в качестве выбранной Node выбрать это ноду с Id == VspTreeListNode.FictiveNodeId
                         */
                        SetFocusedSingleNode(treeListHitInfo.Node);
                    }
                    else if (treeListHitInfo.HitInfoType == HitInfoType.Cell)
                    {
                        // Clicking an already selected cell keeps the multi-selection, so a drag
                        // or a context action can work on all of it; a Ctrl or Shift click leaves
                        // the selection to the tree.
                        if (!treeListHitInfo.Node.Selected && !ModifierKeys.HasFlag(Keys.Control) && !ModifierKeys.HasFlag(Keys.Shift))
                        {
                            SetFocusedSingleNode(treeListHitInfo.Node);
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right && treeListHitInfo.Node is not null)
            {
                if (!treeListHitInfo.Node.Selected && !ModifierKeys.HasFlag(Keys.Control) && !ModifierKeys.HasFlag(Keys.Shift))
                {
                    Selection.Clear();
                }

                FocusedNode = treeListHitInfo.Node;
            }

            base.OnMouseDown(e);
        }

        // При отпускании Левой кнопки мыши - если ноди не выбрана, то необходимо ее выбрать, но только если при выборе нет дополнительно нажатых клавишь Ctrl и Shitf
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A plain left release on a node outside its cells and expand button, such as its
            // indent or image area, makes that node the sole selection. Nothing happens if it
            // already is.
            var treeListHitInfo = CalcHitInfo(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                if (treeListHitInfo.Node is not null && treeListHitInfo.HitInfoType != HitInfoType.Button && treeListHitInfo.HitInfoType != HitInfoType.Cell
                    && !ModifierKeys.HasFlag(Keys.Control) && !ModifierKeys.HasFlag(Keys.Shift))
                {
                    if (Selection.Count != 1 || Selection[0] != treeListHitInfo.Node)
                    {
                        SetFocusedSingleNode(treeListHitInfo.Node);
                    }
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Drops the collapsed node's direct children from the selection. Deeper descendants are
        /// not visited.
        /// </summary>
        protected override void RaiseAfterCollapse(TreeListNode node)
        {
            if (node.HasChildren)
            {
                foreach (TreeListNode childNode in node.Nodes)
                {
                    Selection.Remove(childNode);
                }
            }

            base.RaiseAfterCollapse(node);
        }
        #endregion //Выбор текущего и выделенных объектов в TreeList: по клику, ctrl+клику, при правом клике

        #region Фильтр списка - с рекурсией или по флагу

        /// <summary>
        /// Only Show and Hide results take over from the tree's own filtering, setting visibility
        /// and Handled. Any other value from a VisibleNode handler leaves the node to the base
        /// filter.
        /// </summary>
        private void OnCustomRowFilter(object sender, FilterNodeEventArgs e)
        {
            var res = GetNodeVisible(e.Node, UseFilterWithRecursion);
            if (res == VspTreeListNodeVisibleEnum.Show || res == VspTreeListNodeVisibleEnum.Hide)
            {
                var visible = (res == VspTreeListNodeVisibleEnum.Show);
                if (e.Node.Visible != visible)
                {
                    e.Node.Visible = visible;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// A node fits when there are no filter criteria or the criteria match it, and it also
        /// matches CheckedFilter. For a fitting node the handler's value wins unless it is Unknown.
        /// For a failing node the handler can force any value except Show; otherwise the node gets
        /// ShowIfHasVisibleChildren. That case returns Show if any child, checked recursively,
        /// returns Show, and Hide otherwise. Example: parent "Pumps" fails the text "valve", child
        /// "Valve 3" passes, so with recursion on the parent shows.
        /// </summary>
        private VspTreeListNodeVisibleEnum GetNodeVisible(TreeListNode node, bool useFilterWithRecursion)
        {
            var fit = (FilterHelper.FilterCriteria == null || FilterHelper.Fit(node));

            switch (CheckedFilter)
            {
                case CheckedFilterEnum.Checked:
                    if (node.CheckState != CheckState.Checked)
                    {
                        fit = false;
                    }

                    break;
                case CheckedFilterEnum.Unchecked:
                    if (node.CheckState != CheckState.Unchecked)
                    {
                        fit = false;
                    }

                    break;
            }

            EquipsTreeVisibleNodeEventArgs? e = null;
            if (VisibleNode != null)
            {
                e = new EquipsTreeVisibleNodeEventArgs(node, fit);
                VisibleNode(this, e);
            }

            VspTreeListNodeVisibleEnum res;
            if (fit) // Если подходит по фильтру
            {
                if (e != null && e.Visible != VspTreeListNodeVisibleEnum.Unknown)
                {
                    res = e.Visible;
                }
                else
                {
                    res = VspTreeListNodeVisibleEnum.Show;
                }
            }
            else if (e != null && e.Visible != VspTreeListNodeVisibleEnum.Unknown && e.Visible != VspTreeListNodeVisibleEnum.Show)
            {
                res = e.Visible;
            }
            else
            {
                res = VspTreeListNodeVisibleEnum.ShowIfHasVisibleChildren;
            }

            if (res == VspTreeListNodeVisibleEnum.ShowIfHasVisibleChildren)
            {
                if (node.HasChildren && useFilterWithRecursion)
                {
                    foreach (TreeListNode child in node.Nodes)
                    {
                        if (GetNodeVisible(child, useFilterWithRecursion) == VspTreeListNodeVisibleEnum.Show)
                        {
                            return VspTreeListNodeVisibleEnum.Show;
                        }
                    }
                }

                res = VspTreeListNodeVisibleEnum.Hide;
            }

            return res;
        }
        #endregion //Фильтр списка - с рекурсией или по флагу

        #region Переопределение базового функционала (обработка клавишь и форматирование ячеек и т.п.)

        /// <summary>
        /// New columns filter by substring unless a condition was set explicitly.
        /// </summary>
        protected override void OnColumnAdded(TreeListColumn column)
        {
            base.OnColumnAdded(column);

            if (column.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Default)
            {
                column.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }
        }

        /// <summary>
        /// Returns the focused node's Tag, or null when no node is focused or its Tag is null.
        /// </summary>
        public object? GetFocusedObject()
        {
            return FocusedNode == null ? null : FocusedNode.Tag;
        }

        /// <summary>
        /// Returns Tags in selection order. A selected node without a Tag contributes a null entry.
        /// </summary>
        public object[] GetSelectedObjects()
        {
            return Selection.Cast<TreeListNode>().Select(it => it.Tag).ToArray();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Left and Right collapse and expand at once and are consumed, except on the fictive
            // node and when the key goes to a child of the tree list (a cell editor or the find
            // panel), which gets it to move its caret.
            if (msg.HWnd == Handle && FocusedNode != null && FocusedNode.Id != VspTreeListNode.FictiveNodeId)
            {
                if (keyData == Keys.Left)
                {
                    FocusedNode.Expanded = false;
                    return true;
                }

                if (keyData == Keys.Right)
                {
                    FocusedNode.Expanded = true;
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// F3 opens the find panel when it is allowed and consumes the key. Other keys go to the
        /// base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3 && OptionsFind.AllowFindPanel)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                ShowFindPanel();
                return;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Depth-first pre-order over every node, including collapsed and filtered-out ones.
        /// Example: root A with children A1 and A2, then root B, gives A, A1, A2, B.
        /// </summary>
        public List<TreeListNode> GetAllNodes()
        {
            var result = new List<TreeListNode>();
            GetAllNodesInternal(Nodes, ref result);
            return result;
        }

        private void GetAllNodesInternal(TreeListNodes nodes, ref List<TreeListNode> result)
        {
            foreach (TreeListNode node in nodes)
            {
                result.Add(node);
                if (node.HasChildren)
                {
                    GetAllNodesInternal(node.Nodes, ref result);
                }
            }
        }

        public bool GetEnableNode(TreeListNode node)
        {
            return !DisabledNodes.Contains(node);
        }

        /// <summary>
        /// Adding or removing an entry twice has no further effect. RefreshNode repaints the node
        /// so the gray text appears or goes.
        /// </summary>
        public void SetEnableNode(TreeListNode Node, bool enabled)
        {
            if (enabled)
            {
                DisabledNodes.Remove(Node);
            }
            else
            {
                DisabledNodes.Add(Node);
            }

            RefreshNode(Node);
        }

        /// <summary>
        /// Overwrites any earlier value of canFocus with the disabled check, and the base can still
        /// change it after that.
        /// </summary>
        protected override void RaiseBeforeFocusNode(TreeListNode oldNode, TreeListNode node, ref bool canFocus)
        {
            canFocus = !DisabledNodes.Contains(node);
            base.RaiseBeforeFocusNode(oldNode, node, ref canFocus);
        }

        /// <summary>
        /// Disabled nodes get gray text, and the base call is skipped for them, so
        /// CustomDrawNodeCell handlers never see those cells.
        /// </summary>
        protected override void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e)
        {
            if (DisabledNodes.Contains(e.Node))
            {
                e.Appearance.ForeColor = LookAndFeelHelper.GetSystemColor(UserLookAndFeel.Default.ActiveLookAndFeel, SystemColors.GrayText);
            }
            else
            {
                base.RaiseCustomDrawNodeCell(e);
            }
        }

        #endregion //Переопределение базового функционала (обработка клавишь и форматирование ячеек и т.п.)

        #region Рутинные вспомогательные функции

        /// <summary>
        /// Returns false for a null node, for the fictive node and when CalcNode has no subscriber.
        /// Otherwise it returns the handler's HideEmptyImages.
        /// </summary>
        internal bool RaiseHideEmptyImages(TreeListNode? node)
        {
            if (node == null || node.Id == VspTreeListNode.FictiveNodeId)
            {
                return false;
            }

            if (CalcNode == null)
            {
                return false;
            }

            var args = new VspTreeListCalcNodeEventArgs(node, false);
            CalcNode(this, args);
            return args.HideEmptyImages;
        }

        #region CheckNode

        /// <summary>
        /// Entry point for a check toggle from the tree: AllowCheckNode works out and vets the new
        /// state, and DoCheckNodes applies it if allowed.
        /// </summary>
        public void SetCheckStateWithRecursion(CheckNodeEventArgs e)
        {
            var args = AllowCheckNode(e);
            if (args is not null)
            {
                DoCheckNodes(args);
            }
        }

        /// <summary>
        /// Unchecked becomes Checked; Checked or Indeterminate becomes Unchecked. Example: a
        /// Ctrl+click on an unchecked parent without MultiCheck yields a null child state, so only
        /// the parent itself is checked. If CheckNodeEnabled refuses, CanCheck is cleared and null
        /// is returned.
        /// </summary>
        public VspTreeListCheckNodeArgs? AllowCheckNode(CheckNodeEventArgs e)
        {
            var ctrl = ModifierKeys.HasFlag(Keys.Control);

            CheckState state;
            CheckState? stateForChilds;

            switch (e.PrevState)
            {
                case CheckState.Unchecked:
                    state = CheckState.Checked;
                    stateForChilds = (!ctrl || MultiCheck) ? CheckState.Checked : null;
                    break;
                default:
                    state = CheckState.Unchecked;
                    stateForChilds = CheckState.Unchecked;
                    break;
            }

            // Проверяем что можно поставить состояние state
            if (!RaiseCheckNodeEnabled(e.Node, state))
            {
                e.CanCheck = false;
                return null;
            }
            else
            {
                e.State = state;
                return new VspTreeListCheckNodeArgs(e, stateForChilds);
            }
        }

        /// <summary>
        /// CanCheck is cleared so the tree does not toggle the node itself, and the states are set
        /// by SetCheckStateWithRecursion instead. With MultiCheck, clicking a selected node applies
        /// to the whole selection. Clicking an unselected node applies to that node plus the
        /// selection, the clicked node first.
        /// </summary>
        public void DoCheckNodes(VspTreeListCheckNodeArgs args)
        {
            args.CheckNodeArgs.CanCheck = false;

            List<TreeListNode> nodes;
            if (MultiCheck)
            {
                if (Selection.Contains(args.CheckNodeArgs.Node))
                {
                    nodes = Selection.ToList();
                }
                else
                {
                    nodes = new List<TreeListNode> { args.CheckNodeArgs.Node };
                    nodes.AddRange(Selection);
                }
            }
            else
            {
                nodes = new List<TreeListNode> { args.CheckNodeArgs.Node };
            }

            CheckNodeFilter?.Invoke(this, new VspTreeListCheckNodeFilterArgs(args.CheckNodeArgs.Node, args.CheckNodeArgs.PrevState, args.CheckNodeArgs.State, args.StateForChilds, nodes));

            foreach (var node in nodes)
            {
                SetCheckStateWithRecursion(node, args.CheckNodeArgs.State, args.StateForChilds);
            }
        }

        /// <summary>
        /// With no subscriber every state is allowed.
        /// </summary>
        private bool RaiseCheckNodeEnabled(TreeListNode node, CheckState state)
        {
            if (CheckNodeEnabled == null)
            {
                return true;
            }

            var e = new CheckNodeEventArgs(node, node.CheckState, state);
            CheckNodeEnabled(this, e);
            return e.CanCheck;
        }

        /// <summary>
        /// With no subscriber this returns false, so the default logic runs.
        /// </summary>
        private bool RaiseCheckNodeProcess(TreeListNode node, CheckState state, CheckState? stateForChilds, LevelDirectionEnum levelDirection)
        {
            if (CheckNodeProcess == null)
            {
                return false;
            }

            var e = new VspTreeListCheckNodeProcessArgs(node, node.CheckState, state, stateForChilds, levelDirection);
            CheckNodeProcess(this, e);
            return e.Handled;
        }

        /// <summary>
        /// With no subscriber this returns false, so the parent is recomputed.
        /// </summary>
        private bool RaiseCheckParentNodeProcess(TreeListNode node)
        {
            if (CheckParentNodeProcess == null)
            {
                return false;
            }

            var e = new VspTreeListCheckParentNodeArgs(node);
            CheckParentNodeProcess(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Does nothing when the node already has the target state, and its children are then left
        /// as they are too.
        /// </summary>
        public void SetCheckStateWithRecursionIfNeed(TreeListNode node, CheckState stateForNode, CheckState? stateForChilds)
        {
            if (node.CheckState != stateForNode)
            {
                SetCheckStateWithRecursion(node, stateForNode, stateForChilds);
            }
        }

        /// <summary>
        /// Sets the state on the node and the same state on all its children.
        /// </summary>
        public void SetCheckStateWithRecursion(TreeListNode node, CheckState state) => SetCheckStateWithRecursion(node, state, state);

        /// <summary>
        /// Sets the state on the node and, when it may be changed, the same state on all its children.
        /// </summary>
        public void SetCheckStateWithRecursionIfNeed(TreeListNode node, CheckState state) => SetCheckStateWithRecursionIfNeed(node, state, state);

        /// <summary>
        /// Используется для установки галки для всех дочерних нод
        /// </summary>
        /// <param name="node">Узел</param>
        /// <param name="stateForNode">Задаваемое значение для ноды</param>
        /// <param name="stateForChilds">Задаваемое значение для детей ноды при рекурсивном обходе. Очень часто это <see cref="CheckState.Checked"/> или <see cref="CheckState.Unchecked"/>; если null, то дочерние ноды не изменяются</param>
        public void SetCheckStateWithRecursion(TreeListNode node, CheckState stateForNode, CheckState? stateForChilds)
        {
            // A blocked node returns at once and its ancestors are not recomputed. For a node with
            // children and a child state, the children are set and the node's own state is derived
            // from them, not taken from stateForNode. Example: checking a node with three children
            // where CheckNodeEnabled blocks one gives two Checked and one Unchecked, so the node
            // ends Indeterminate.
            if (!RaiseCheckNodeProcess(node, stateForNode, stateForChilds, LevelDirectionEnum.None))
            {
                if (!RaiseCheckNodeEnabled(node, stateForNode))
                {
                    return;
                }

                if (node.HasChildren && stateForChilds != null)
                {
                    UpdateCheckStateForChilds(node, stateForChilds.Value);
                    UpdateCheckStateForParents(node);
                }
                else
                {
                    SetNodeCheckState(node, stateForNode);
                }
            }

            UpdateCheckStateForParents(node.ParentNode);
        }

        /// <summary>
        /// With a CheckNodeFilter subscriber, the children are copied into a list the handler may
        /// trim or extend. Each child is skipped if handled or blocked. A child with children is
        /// recursed into and then recomputed, while a leaf gets the state directly. After each
        /// child the ancestors above the node are recomputed as well.
        /// </summary>
        private void UpdateCheckStateForChilds(TreeListNode node, CheckState state)
        {
            IEnumerable<TreeListNode> nodes;

            if (CheckNodeFilter == null)
            {
                nodes = node.Nodes;
            }
            else
            {
                CheckNodeFilter(this, new VspTreeListCheckNodeFilterArgs(node, node.CheckState, state, state, (List<TreeListNode>)(nodes = node.Nodes.ToList())));
            }

            foreach (var child in nodes)
            {
                if (!RaiseCheckNodeProcess(child, state, state, LevelDirectionEnum.Down))
                {
                    if (!RaiseCheckNodeEnabled(child, state))
                    {
                        continue;
                    }

                    if (child.HasChildren)
                    {
                        UpdateCheckStateForChilds(child, state);
                        UpdateCheckStateForParents(child);
                    }
                    else
                    {
                        SetNodeCheckState(child, state);
                    }
                }

                UpdateCheckStateForParents(node.ParentNode);
            }
        }

        /// <summary> Обновление состояния для всех родительских нод.
        /// <br/> Используется если вручную изменяют дочерние ноды
        /// </summary>
        /// <param name="parent">Узел, который проверяют на необходимость изменения состояния</param>
        public void UpdateCheckStateForParents(TreeListNode? parent)
        {
            // Walks up to the root. All children Checked gives Checked; any child not Unchecked,
            // including an Indeterminate one, gives Indeterminate; otherwise Unchecked. Example:
            // children Checked and Unchecked give Indeterminate. A node without children keeps its
            // state but the walk goes on.
            while (parent != null)
            {
                if (parent.HasChildren && !RaiseCheckParentNodeProcess(parent))
                {
                    if (parent.Nodes.All(c => c.CheckState == CheckState.Checked))
                    {
                        SetNodeCheckState(parent, CheckState.Checked);
                    }
                    else if (parent.Nodes.Any(c => c.CheckState != CheckState.Unchecked))
                    {
                        SetNodeCheckState(parent, CheckState.Indeterminate);
                    }
                    else
                    {
                        SetNodeCheckState(parent, CheckState.Unchecked);
                    }
                }

                parent = parent.ParentNode;
            }
        }

        #endregion

        #endregion //Рутинные вспомогательные функции

        #region Обработка уничтожения / отключения контрола

        /// <summary>
        /// ClearNodes runs first, which through OnClearNodes also empties the object index, before
        /// the components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearNodes();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion //Обработка уничтожения / отключения контрола

        #region Генерируемый код конструктора

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "")]
        IContainer components;
        /// <summary>
        /// Inside BeginInit/EndInit and a suspended layout, it hides the expand and collapse menu
        /// items. It also turns off the focused-cell appearance and focus rectangle, hides
        /// horizontal and vertical grid lines, and shows the indent in the row style.
        /// </summary>
        private void InitializeComponent()
        {
            #pragma warning disable MA0026
            #pragma warning disable CA1416

            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();

            #region Настраиваем параметры TreeList

            OptionsMenu.ShowExpandCollapseItems = false;

            #region OptionsSelection

            OptionsSelection.EnableAppearanceFocusedCell = false;
            OptionsView.FocusRectStyle = DrawFocusRectStyle.None;

            #endregion

            #region OptionsView

            OptionsView.ShowHorzLines = false;
            OptionsView.ShowIndentAsRowStyle = true;
            OptionsView.ShowVertLines = false;

            #endregion

            #endregion
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);

            #pragma warning restore CA1416
            #pragma warning restore MA0026
        }

        #endregion //Генерируемый код конструктора

        /// <summary>
        /// Read and edit access to the tree's object index. Lookups use the object's exact runtime
        /// type, so asking with a base type finds nothing.
        /// </summary>
        public sealed class ObjectNodeCollection
        {
            private VspTreeList tree;

            internal ObjectNodeCollection(VspTreeList parent){
                tree = parent;
            }

            public TreeListNode? this[object obj]
            {
                get => GetNodeByObject(obj);
            }

            /// <summary>
            /// Returns null for a null object, an unindexed type or an unknown object.
            /// </summary>
            public TreeListNode? GetNodeByObject(object obj)
            {
                TreeListNode? result = null;
                if (obj != null)
                {
                    if (tree.dictObjectsNodes.TryGetValue(obj.GetType(), out var d))
                    {
                        d.TryGetValue(obj, out result);
                    }
                }
                return result;
            }

            /// <summary>
            /// The read-only wrapper is a view over the live inner dictionary, so it reflects later
            /// node additions and removals.
            /// </summary>
            public ReadOnlyDictionary<object, TreeListNode>? GetObjectsByType(Type objType)
            {
                return tree.dictObjectsNodes.TryGetValue(objType, out var d) ? new ReadOnlyDictionary<object, TreeListNode>(d) : null;
            }

            /// <summary>
            /// Builds a new dictionary with each key cast to T, so the result is a snapshot. T must
            /// be the exact runtime type, or the result is null.
            /// </summary>
            public ReadOnlyDictionary<T, TreeListNode>? GetObjectsByType<T>()
            {
                return tree.dictObjectsNodes.TryGetValue(typeof(T), out var d)
                    ? new ReadOnlyDictionary<T, TreeListNode>(d.ToDictionary(c => (T)c.Key, c => c.Value))
                    : null;
            }

            /// <summary>
            /// Deletes the node found for the object; its index entries go through the node-removal
            /// notification.
            /// </summary>
            public void Remove(object obj)
            {
                tree.DeleteNode(GetNodeByObject(obj));
            }

            public TreeListNode Add(object obj, TreeListNode? parentNode, params object[] columnValues)
            {
                // The object becomes the new node's Tag, which is the key the index uses.
                return tree.AppendNode(columnValues, parentNode, obj);
            }

            public TreeListNode Add(object obj, TreeListNode? parentNode, int stateImageIndex, params object[] columnValues)
            {
                // Same as the other overload, then sets the node's state image index.
                var node = tree.AppendNode(columnValues, parentNode, obj);
                node.StateImageIndex = stateImageIndex;
                return node;
            }
        }
    }
}
