/*
 * Shows modems and modem pools in a three-level tree (a root, its pools, and modems under their
 * pool or directly under the root) and lets the user create, open, delete and regroup them. The
 * constructor adds the menu items, columns and event handlers. On first load, UpdateData builds
 * the nodes and starts a polling loop that refreshes each modem's device status every second.
 * OnUpdateObjectNode picks each node's parent and OnFillObjectNodeSettings fills its cells. Menu
 * actions and drag-and-drop edit the shared Modems and ModemPools lists and then refresh the
 * affected nodes; deleted items are only flagged IsRemoved, so later rebuilds and polls skip them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms;

public class VspModemPoolControl : VspDataControlTree
{
    /// <summary>
    /// Rank of each node type when two sibling nodes of different types are compared. The
    /// constructor fills it as root 0, pool 1, modem 2.
    /// </summary>
    private readonly Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
    /// <summary>
    /// Per-object sort rank. It is used only when both compared nodes have an entry here; otherwise
    /// same-type nodes are compared by their column values.
    /// </summary>
    private readonly Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

    /// <summary>
    /// The single root object. OnSelectionChanged compares against this reference to tell when the
    /// root is selected.
    /// </summary>
    private readonly ObjectRoot Object_ModemAndPools = ObjectRoot.ModemAndPools;

    private TreeListNode nodeModemAndPools;

    private TreeListColumn ColumnNote, ColumnStatus;

    internal DbSystemNode SystemNode { get; set; }
    internal List<WrapModem> Modems { get; set; }
    internal List<WrapModemPool> ModemPools { get; set; }

    /// <summary>
    /// Device info from the last status poll, keyed by device name. It stays null until the first
    /// poll returns, and is set to null again whenever a poll returns no list.
    /// </summary>
    private Dictionary<string, DeviceDescription> DeviceDescriptions;

    protected BarButtonItem BarItemNewModemPool { get; private set; }
    protected BarButtonItem BarItemNewModem { get; private set; }

    /// <summary>
    /// Cancelled from the Disposed handler, which ends the status polling loop started in
    /// OnLoadData.
    /// </summary>
    private CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();

    private IContainer components;
    private ImageCollection imagesTree;

    public VspModemPoolControl()
    {
        this.InitializeComponent();

        // greate menu bars
        var groups = new List<BarItemLink>();
        // The base bar links must exist before new links are inserted next to them and before
        // BarItemOpen.Links is read for grouping below.
        this.BarManager.ForceLinkCreate();
        this.BarItemNew.Visibility = BarItemVisibility.Never;
        this.BarItemNewSub.Visibility = BarItemVisibility.Never;

        const int pos = 0;
        int barPos = pos;
        BarItemLink barLink, popupLink;
        // new modem pool item
        {
            // The image is appended at the end of the menu image list, so Images.Count - 1 on the
            // next line is its index.
            this.ImagesMenu.InsertImage(Resources.ModemPool_16x16, nameof(Resources.ModemPool_16x16), typeof(Resources), ImagesMenu.Images.Count);
            this.BarItemNewModemPool = new BarButtonItem(this.BarManager, "Создать модемный пул", this.ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(WrapModemPool)),
            };
            this.BarItemNewModemPool.ItemClick += this.BarMenuItemClick;
            // The pool item goes to position 0 of both bar and popup; barPos then becomes 1, so
            // the modem item lands right after it.
            barLink = this.MenuBar.ItemLinks.Insert(barPos, this.BarItemNewModemPool);
            popupLink = this.MenuPopup.ItemLinks.Insert(barPos, this.BarItemNewModemPool);
            ++barPos;
        }

        // new modem item
        {
            this.ImagesMenu.InsertImage(Resources.GroupConnection_Modem_16x16, nameof(Resources.GroupConnection_Modem_16x16), typeof(Resources), ImagesMenu.Images.Count);
            this.BarItemNewModem = new BarButtonItem(this.BarManager, "Создать модем", this.ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(WrapModem)),
            };
            this.BarItemNewModem.ItemClick += this.BarMenuItemClick;
            // Links the modem item into the same group as the pool item's link, once in the bar
            // and once in the popup.
            this.RegBarGroupItemLink(barLink, this.MenuBar.ItemLinks.Insert(barPos, this.BarItemNewModem));
            this.RegBarGroupItemLink(popupLink, this.MenuPopup.ItemLinks.Insert(barPos, this.BarItemNewModem));
        }

        // set groups
        groups.AddRange(this.BarItemNewModemPool.Links.Cast<BarItemLink>());
        groups.AddRange(this.BarItemOpen.Links.Cast<BarItemLink>());

        // BeginGroup draws a separator before the new-pool links and before the open links, which
        // sets the create items apart from the rest.
        foreach (var g in groups)
            g.BeginGroup = true;

        // Each Add uses the current Count as the rank, so the order of these three lines is the
        // sort order of node types.
        this.nodeTypeOrders.Add(typeof(ObjectRoot), this.nodeTypeOrders.Count);
        this.nodeTypeOrders.Add(typeof(WrapModemPool), this.nodeTypeOrders.Count);
        this.nodeTypeOrders.Add(typeof(WrapModem), this.nodeTypeOrders.Count);

        this.ColumnName = this.TreeListControl.Columns.Add();
        this.ColumnName.Name = nameof(this.ColumnName);
        this.ColumnName.Caption = "Наименование";
        this.ColumnName.Visible = true;
        // Custom sort mode makes the tree raise CompareNodeValues, and AllowSort = false keeps the
        // user from changing the order through the header.
        this.ColumnName.SortMode = ColumnSortMode.Custom;
        this.ColumnName.SortOrder = SortOrder.Ascending;
        this.ColumnName.OptionsColumn.AllowSort = false;
        this.ColumnName.UnboundType = UnboundColumnType.String;

        this.ColumnNote = this.TreeListControl.Columns.Add();
        this.ColumnNote.Name = nameof(this.ColumnNote);
        this.ColumnNote.Caption = "Примечание";
        this.ColumnNote.Visible = true;
        this.ColumnNote.OptionsColumn.AllowSort = false;
        this.ColumnNote.UnboundType = UnboundColumnType.String;

        this.ColumnStatus = this.TreeListControl.Columns.Add();
        this.ColumnStatus.Name = nameof(this.ColumnStatus);
        this.ColumnStatus.Caption = "Состояние";
        this.ColumnStatus.Visible = true;
        this.ColumnStatus.OptionsColumn.AllowSort = false;
        this.ColumnStatus.UnboundType = UnboundColumnType.String;

        this.TreeListControl.OptionsView.AutoWidth = false;
        this.TreeListControl.OptionsMenu.EnableColumnMenu = false;
        this.TreeListControl.OptionsMenu.EnableFooterMenu = false;
        this.TreeListControl.OptionsSelection.MultiSelect = true;

        this.TreeListControl.CompareNodeValues += this.TreeListControl_CompareNodeValues;
        this.TreeListControl.CalcNode += this.TreeListControl_CalcNode;

        // drag&drop
        this.TreeListControl.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Multiple;
        this.TreeListControl.BeforeDragNode += this.TreeListControl_BeforeDragNode;
        this.TreeListControl.DragOver += this.TreeListControl_DragOver;
        this.TreeListControl.DragDrop += this.TreeListControl_DragDrop;
        this.TreeListControl.CalcNodeDragImageIndex += this.TreeListControl_CalcNodeDragImageIndex;

        this.Disposed += this.VspModemPoolControl_Disposed;
    }

    /// <summary>
    /// Orders sibling nodes. Nodes of the same type use nodeValueOrders when both have an entry,
    /// else SmartComparer on their values. Nodes of different types use nodeTypeOrders. For
    /// example, a pool (1) against a modem (2) gives -1, so pools come before modems. A type
    /// missing from the table gets Count, which is 3, and sorts after all known types.
    /// </summary>
    private void TreeListControl_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
    {
        if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
        {
            if (this.nodeValueOrders.TryGetValue(e.Node1.Tag, out int order1) &&
                this.nodeValueOrders.TryGetValue(e.Node2.Tag, out int order2))
            {
                e.Result = order1.CompareTo(order2);
            }
            else
            {
                e.Result = SmartComparer.StaticCompare(e.NodeValue1, e.NodeValue2);
            }
        }
        else
        {
            if (!this.nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out int sortOrderOfType1))
                sortOrderOfType1 = this.nodeTypeOrders.Count;
            if (!this.nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out int sortOrderOfType2))
                sortOrderOfType2 = this.nodeTypeOrders.Count;
            e.Result = sortOrderOfType1.CompareTo(sortOrderOfType2);
        }
    }

    /// <summary>
    /// Hides empty image slots so nodes without an image take up no extra indent.
    /// </summary>
    private void TreeListControl_CalcNode(object sender, VspTreeListCalcNodeEventArgs e)
    {
        e.HideEmptyImages = true;
    }

    protected override void OnLoadData()
    {
        // Runs only once, so the polling loop below is never started twice.
        if (this.IsDataLoaded)
            return;

        this.UpdateData();

        // The task is not awaited. The loop runs on its own until the token is cancelled when the
        // control is disposed.
        this.PeriodicUpdateStatusAsync(TimeSpan.FromSeconds(1), this.CancellationTokenSource.Token);
    }

    /// <summary>
    /// Rebuilds all nodes. The root comes first because pools and modems attach under it, and pools
    /// come before modems so a modem usually finds its pool's node already there. Items marked
    /// IsRemoved are skipped.
    /// </summary>
    private void UpdateData()
    {
        this.BeginUpdate();

        this.nodeModemAndPools = this.UpdateObjectNode(this.Object_ModemAndPools, null);

        // update pools
        foreach (var c in this.ModemPools.Where(c => !c.IsRemoved))
            this.UpdateObjectNode(c, null);

        // update modems
        foreach (var c in this.Modems.Where(c => !c.IsRemoved))
            this.UpdateObjectNode(c, null);

        // группы разворачиваем по умолчанию
        if (this.nodeModemAndPools.Nodes.Count > 0)
            this.nodeModemAndPools.Expanded = true;

        // Column best-fit runs after EndUpdate and ForceInitialize, so widths are measured on the
        // finished node set.
        this.EndUpdate();
        this.TreeListControl.ForceInitialize();
        this.TreeListControl.BestFitColumns(false);
    }

    protected override void OnUpdateFilter()
    {
        this.TreeListControl.FilterNodes();
    }

    /// <summary>
    /// Chooses the parent for an object's node. The root has no parent, pools hang under the root,
    /// and a modem hangs under its pool or under the root when it has none. Other types leave
    /// parentNode as it came in.
    /// </summary>
    protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode, object exData)
    {
        if (objType == typeof(ObjectRoot))
        {
            parentNode = null;
        }
        else if (objType == typeof(WrapModemPool))
        {
            parentNode = this.nodeModemAndPools;
        }
        else if (objType == typeof(WrapModem))
        {
            var item = (WrapModem)obj;
            if (item.ModemPool != null)
            {
                // If the modem's pool has no node yet, the pool node is created on the spot so the
                // modem always has a parent to attach to.
                parentNode = this.TreeListControl.ObjectNodes[item.ModemPool];
                if (parentNode == null)
                    parentNode = this.UpdateObjectNode(item.ModemPool, null);
            }
            else
            {
                parentNode = this.nodeModemAndPools;
            }
        }
    }

    /// <summary>
    /// Fills the image, name and cells of a node by object type. The image indices 0, 1 and 2 match
    /// the order of images inserted in InitializeComponent. Any other object type throws.
    /// </summary>
    protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
    {
        {
            if (obj is ObjectRoot objObjectRoot)
            {
                settings.ImageIndex = 0;
                settings.Name = objObjectRoot.Name;
                settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = "";
                settings.ColumnValues[this.ColumnStatus.AbsoluteIndex] = "";
            }
            else if (obj is WrapModemPool objWrapModemPool)
            {
                settings.ImageIndex = 1;
                settings.Name = objWrapModemPool.Name;
                settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = "";
                settings.ColumnValues[this.ColumnStatus.AbsoluteIndex] = "";
            }
            else if (obj is WrapModem objWrapModem)
            {
                settings.ImageIndex = 2;
                settings.Name = objWrapModem.ToString();
                // An empty ComSpeeds list is shown as "all exchange speeds"; otherwise the list is
                // packed into one text by SerialPortHelper.
                if (objWrapModem.ComSpeeds.Count == 0)
                    settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = "Все скорости обмена";
                else
                    settings.ColumnValues[this.ColumnNote.AbsoluteIndex] = SerialPortHelper.PackSpeedsToString(objWrapModem.ComSpeeds);
                // The status is looked up by the modem's COM port name among the polled device
                // names. Before the first poll, or when no device matches, the cell is empty.
                if (this.DeviceDescriptions != null && this.DeviceDescriptions.TryGetValue(objWrapModem.ComPort, out DeviceDescription devDesc))
                    settings.ColumnValues[this.ColumnStatus.AbsoluteIndex] = devDesc.DeviceStatus;
                else
                    settings.ColumnValues[this.ColumnStatus.AbsoluteIndex] = "";
            }
            else
            {
                throw new Exception("Неизвестный объект");
            }
        }
    }

    /// <summary>
    /// Handles menu actions in two modes. In getting mode it only checks an ItemGet. In edit mode
    /// it returns at once when ReadOnly, then handles delete, new and open. New and open run modal
    /// dialogs and mark the action handled when the requested type matched.
    /// </summary>
    protected override void OnAction(VspDataControlActionEventArgs e)
    {
        object obj = null;
        {
            var objArr = this.GetSelectedObjects();
            if (this.GettingMode != VspDataControlGettingModeEnum.None)
            {
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    // The get action is marked handled when nothing is selected or when the
                    // selection holds anything other than a modem or pool, such as the root.
                    if (objArr == null || objArr.Length == 0 || objArr.Any(c => c.GetType() != typeof(WrapModem) && c.GetType() != typeof(WrapModemPool)))
                        e.Handled = true;
                }
            }
            else
            {
                if (this.ReadOnly)
                    return;
                if (e.Action.ActionType == VspDataControlActionEnum.ItemDelete)
                {
                    if (objArr != null && objArr.Length > 0)
                    {
                        // The confirmation is asked only when the selection has at least one modem
                        // or pool. With only the root selected, nothing happens.
                        if (objArr.Any(c => c is WrapModem || c is WrapModemPool) && XtraMessageBox.Show(this.ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            foreach (var item in objArr)
                            {
                                if (item is WrapModem objWrapModem)
                                {
                                    objWrapModem.IsRemoved = true;
                                    this.RemoveObjectNode(objWrapModem);
                                }
                                else if (item is WrapModemPool objWrapModemPool)
                                {
                                    // Deleting a pool first flags and removes every modem in it,
                                    // so no modem is left pointing at a removed pool.
                                    this.Modems.Where(c => c.ModemPool == objWrapModemPool).ForEach(c =>
                                    {
                                        c.IsRemoved = true;
                                        this.RemoveObjectNode(c);
                                    });
                                    objWrapModemPool.IsRemoved = true;
                                    this.RemoveObjectNode(objWrapModemPool);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The single selected object, if there is exactly one. It is the pool handed
                    // to the new-modem dialog and the target of ItemOpen; with several items
                    // selected it stays null.
                    if (objArr != null && objArr.Length == 1)
                        obj = objArr[0];

                    switch (e.Action.ActionType)
                    {
                        case VspDataControlActionEnum.ItemNew:
                            if ((Type)e.Action.UserObject == typeof(WrapModemPool))
                            {
                                // The dialog receives the pool list. A new pool is added to
                                // ModemPools and shown only when the dialog returns one.
                                if (VspFormManager.OpenForm<VspFormModemPool>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, this.ModemPools) is WrapModemPool newObj)
                                {
                                    this.ModemPools.Add(newObj);
                                    this.UpdateObjectNode(newObj);
                                }
                                e.Handled = true;
                            }
                            else if ((Type)e.Action.UserObject == typeof(WrapModem))
                            {
                                // obj as WrapModemPool is the selected pool, or null when the
                                // single selection is not a pool or when several items are
                                // selected.
                                if (VspFormManager.OpenForm<VspFormModem>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, this.ModemPools, this.Modems, this.SystemNode, obj as WrapModemPool) is WrapModem newObj)
                                {
                                    this.Modems.Add(newObj);
                                    this.UpdateObjectNode(newObj);
                                }
                                e.Handled = true;
                            }
                            break;
                        case VspDataControlActionEnum.ItemOpen:
                            if (obj != null)
                            {
                                var objType = obj.GetType();
                                if (objType == typeof(WrapModemPool))
                                {
                                    // The edited pool comes back from the dialog and its node is
                                    // refreshed inside BeginUpdate and EndUpdate.
                                    if (VspFormManager.OpenForm<VspFormModemPool>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, this.ModemPools, obj) is WrapModemPool newObj)
                                    {
                                        this.BeginUpdate();
                                        this.UpdateObjectNode(newObj);
                                        this.EndUpdate();
                                    }
                                    e.Handled = true;
                                }
                                else if (objType == typeof(WrapModem))
                                {
                                    // After editing, the modem's node is refreshed, which also
                                    // moves it if its pool changed, since OnUpdateObjectNode picks
                                    // the parent from ModemPool.
                                    if (VspFormManager.OpenForm<VspFormModem>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, this.ModemPools, this.Modems, this.SystemNode, obj) is WrapModem newObj)
                                    {
                                        this.BeginUpdate();
                                        this.UpdateObjectNode(newObj);
                                        this.EndUpdate();
                                    }
                                    e.Handled = true;
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides which menu items are visible from the selection. For example, the root alone shows
    /// both create items. A pool alone shows new modem, open and delete. A modem alone shows open
    /// and delete. Two modems show only delete, because open needs exactly one modem or pool. In
    /// getting mode only Get can appear.
    /// </summary>
    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
    {
        bool enabledGet = false;
        bool enabledNewPool = false;
        bool enabledNew = false;
        bool enabledOpen = false;
        bool enabledDelete = false;

        if (e.IsGettingMode)
        {
            enabledGet = e.SelectedObjects != null && e.SelectedObjects.Length > 0 &&
                e.SelectedObjects.All(c => c is WrapModem || c is WrapModemPool);
        }
        else
        {
            if (e.SelectedObjects != null && e.SelectedObjects.Length > 0 && !this.ReadOnly)
            {
                enabledOpen = e.SelectedObjects.Count(c => c is WrapModem || c is WrapModemPool) == 1;
                enabledDelete = e.SelectedObjects.Any(c => c is WrapModem || c is WrapModemPool);
                if (e.SelectedObjects.Length == 1)
                {
                    var obj = e.SelectedObjects[0];
                    if (obj == this.Object_ModemAndPools)
                    {
                        enabledNewPool = true;
                        enabledNew = true;
                    }
                    else if (obj is WrapModemPool)
                    {
                        enabledNew = true;
                    }
                }
            }
        }

        e.BarSettings[this.BarGet] = BarSetting.SetVisibility(enabledGet);
        e.BarSettings[this.BarItemNewModemPool] = BarSetting.SetVisibility(enabledNewPool);
        e.BarSettings[this.BarItemNewModem] = BarSetting.SetVisibility(enabledNew);
        e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(enabledOpen);
        e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(enabledDelete);
    }

    /// <summary>
    /// Starts a drag only outside getting mode and only when every selected object is a modem.
    /// Pools and the root cannot be dragged.
    /// </summary>
    private void TreeListControl_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
    {
        e.CanDrag = false;
        if (this.GettingMode != VspDataControlGettingModeEnum.None)
            return;
        var objArr = this.GetSelectedObjects();
        if (objArr == null || objArr.Length == 0)
            return;


        if (objArr.All(c => c is WrapModem))
        {
            var dragObj = new VspSelectedData(objArr);
            this.DoDragDrop(new VspDragObject(this, dragObj), DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Scroll);
        }
    }

    /// <summary>
    /// An image index of -1 means no position image is drawn while dragging.
    /// </summary>
    private void TreeListControl_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
    {
        e.ImageIndex = -1;
    }

    /// <summary>
    /// Accepts a drop only when the control is editable, no modifier key is held, and the data came
    /// from this same control. A drop on the root is allowed if at least one dragged modem is in a
    /// pool. A drop on a pool is allowed if at least one modem is in another pool or in none. For
    /// example, two modems already in pool P dropped on P give None.
    /// </summary>
    private void TreeListControl_DragOver(object sender, DragEventArgs e)
    {
        if (!this.ReadOnly && ModifierKeys == Keys.None)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.SourceControl == this && data.DragObject is VspSelectedData dragData)
            {
                var info = this.TreeListControl.CalcHitInfo(this.TreeListControl.PointToClient(new Point(e.X, e.Y)));
                var node = info.Node;
                if (node != null && node.Tag != null)
                {
                    if (dragData.Objects.All(c => c is WrapModem))
                    {
                        // очистка пула
                        if (node.Tag is ObjectRoot && dragData.Objects.Cast<WrapModem>().Any(c => c.ModemPool != null))
                        {
                            e.Effect = DragDropEffects.Move;
                            return;
                        }

                        if (node.Tag is WrapModemPool pool && dragData.Objects.Cast<WrapModem>().Any(c => c.ModemPool != pool))
                        {
                            e.Effect = DragDropEffects.Move;
                            return;
                        }
                    }
                }
            }
        }
        e.Effect = DragDropEffects.None;
    }

    /// <summary>
    /// Applies the move that DragOver allowed. A drop on the root clears each modem's pool, and a
    /// drop on a pool assigns it. Each refreshed node then moves to its new parent through
    /// OnUpdateObjectNode. A drop on a modem node changes nothing.
    /// </summary>
    private void TreeListControl_DragDrop(object sender, DragEventArgs e)
    {
        if (!this.ReadOnly && ModifierKeys == Keys.None)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.SourceControl == this && data.DragObject is VspSelectedData dragData)
            {
                var info = this.TreeListControl.CalcHitInfo(this.TreeListControl.PointToClient(new Point(e.X, e.Y)));
                var node = info.Node;
                if (node != null && node.Tag != null)
                {
                    if (dragData.Objects.All(c => c is WrapModem))
                    {
                        this.BeginUpdate();
                        if (node.Tag is ObjectRoot)
                        {
                            // очистка пула
                            dragData.Objects.Cast<WrapModem>().ForEach(c => c.ModemPool = null);
                            // Pools are assigned to all modems before any node is refreshed, so
                            // every node is placed by its final pool.
                            dragData.Objects.Cast<WrapModem>().ForEach(c => this.UpdateObjectNode(c));
                        }
                        else if (node.Tag is WrapModemPool pool)
                        {
                            dragData.Objects.Cast<WrapModem>().ForEach(c => c.ModemPool = pool);
                            dragData.Objects.Cast<WrapModem>().ForEach(c => this.UpdateObjectNode(c));
                        }
                        this.EndUpdate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls device status every interval and refreshes the status cell of every modem not marked
    /// removed. Cancellation can interrupt either the request or the delay; the resulting
    /// OperationCanceledException is caught, so the loop ends without error when the control is
    /// disposed.
    /// </summary>
    private async Task PeriodicUpdateStatusAsync(TimeSpan interval, CancellationToken cancellationToken)
    {
        try
        {
            while (true)
            {
                var list = await VspClient.Default.GetDevicesAsync(this.SystemNode.Id, cancellationToken);
                // This check after the await keeps a finished request from updating nodes after
                // the control has started disposing.
                cancellationToken.ThrowIfCancellationRequested();
                // A null reply sets DeviceDescriptions to null, so every status cell shows empty
                // until a later poll returns a list.
                this.DeviceDescriptions = list?.ToDictionary(it => it.DeviceName);

                foreach (var c in this.Modems.Where(c => !c.IsRemoved))
                    this.UpdateObjectNode(c);
                // The wait starts only after the refresh, so polls are spaced one interval apart
                // plus the request time.
                await Task.Delay(interval, cancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Stops the polling loop when the control is disposed, so it no longer touches the tree.
    /// </summary>
    private void VspModemPoolControl_Disposed(object sender, EventArgs e)
    {
        this.CancellationTokenSource.Cancel();
    }

    protected override void Dispose(bool disposing)
    {
        // The components container owns imagesTree and is released here along with it.
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Loads the tree images. Their insertion order sets indices 0, 1 and 2, which
    /// OnFillObjectNodeSettings uses for root, pool and modem.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        var resources = new ComponentResourceManager(typeof(VspModemPoolControl));
        this.imagesTree = new ImageCollection(this.components);
        ((ISupportInitialize)this.imagesTree).BeginInit();
        this.SuspendLayout();
        // imagesTree
        this.imagesTree.ImageStream = (ImageCollectionStreamer)resources.GetObject("imagesTree.ImageStream");
        this.imagesTree.InsertImage(Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Resources), 0);
        this.imagesTree.Images.SetKeyName(0, "EquipType_Group_16x16");
        this.imagesTree.InsertImage(Resources.ModemPool_16x16, "ModemPool_16x16", typeof(Resources), 1);
        this.imagesTree.Images.SetKeyName(1, "ModemPool_16x16");
        this.imagesTree.InsertImage(Resources.GroupConnection_Modem_16x16, "GroupConnection_Modem_16x16", typeof(Resources), 2);
        this.imagesTree.Images.SetKeyName(2, "GroupConnection_Modem_16x16");
        // VspModemPoolControl
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.ImagesTree = this.imagesTree;
        this.LookAndFeel.UseDefaultLookAndFeel = false;
        this.LookAndFeel.UseWindowsXPTheme = true;
        this.Name = "VspModemPoolControl";
        ((ISupportInitialize)this.imagesTree).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
