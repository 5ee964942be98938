/*
 * Shows the equipment linked to one node in a grid and lets the user link new or existing
 * equipment to that node. It also holds in-memory wrappers that load and save a node together with
 * its equipment links. The control opens its own unit of work and fills its table from the
 * DbNodeEquip rows of the node named by the NodeEquipFilter. It keeps those rows current through
 * data events for links, equipment and equipment types. Creating or adding equipment commits a new
 * link at once, then shows, selects and raises ItemGet for it. WrapNode keeps its links in
 * WrapNodeEquip entries keyed by equipment id and saves the node before them, so each link can
 * point at it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.Xpo;

using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo;
using ObvaTo.Services;
using ObvaTo.Forms.Properties;
using ObjectFilter = ObvaTo.Data.ObjectFilter;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Управляющий элемент "Список оборудования в группируемом объекте"
    /// </summary>    
    public class VspDbNodeEquipsControl : VspDataControlGrid
    {
        /// <summary>
        /// Holds the most severe current status of the row's equipment as an int, which the image
        /// combo box set up in the constructor turns into an icon.
        /// </summary>
        private DataColumn colStatusIcon;
        private DataColumn colEquipTypeName;
        private DataColumn colSerialNumber;
        private IContainer components;
        private DevExpress.Utils.ImageCollection imageCollection1;

        /// <summary>
        /// Entries of the "new" submenu, created in the constructor; OnSelectionChanged shows or
        /// hides each of them.
        /// </summary>
        protected BarButtonItem BarItemNewCreate { get; private set; }
        protected BarButtonItem BarItemNewAdd { get; private set; }
       
        /// <summary>
        /// Конструктор
        /// </summary>
        public VspDbNodeEquipsControl()
        {
            InitializeComponent();
            BarManager.ForceLinkCreate();

            // The single "new" button is replaced by a submenu with two choices, because a link
            // can be made to new equipment or to existing equipment.
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Always;

            BarItemNewCreate = new BarButtonItem(BarManager, "Добавить новое оборудование", 0);
            // OnAction tells the two entries apart only by the "Create" or "Add" user object in
            // this tag, so the strings here and there must match.
            BarItemNewCreate.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "Create");
            BarItemNewCreate.ItemClick += BarMenuItemClick;
            BarItemNewSub.ItemLinks.Add(BarItemNewCreate);
            
            BarItemNewAdd = new BarButtonItem(BarManager, "Добавить существующее оборудование", 0);
            BarItemNewAdd.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "Add");
            BarItemNewAdd.ItemClick += BarMenuItemClick;
            BarItemNewSub.ItemLinks.Add(BarItemNewAdd);

            // The hidden Object column holds the DbNodeEquip itself; Table.Rows.Find is later
            // called with that entity as the key value.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbNodeEquip), false, true);
            colStatusIcon = VspDataHelper.AddColumn(Table, "StatusIcon", typeof(int), true, false);
            ColumnImage = VspDataHelper.AddColumn(Table, "Icon", typeof(int), true, false);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colEquipTypeName = VspDataHelper.AddColumn(Table, "EquipTypeName", "Модель", typeof(string), false, false);
            colSerialNumber = VspDataHelper.AddColumn(Table, "SerialNumber", "Заводской номер", typeof(string), false, false);
            
            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            GridColumn col;
            RepositoryItemImageComboBox rc;

            col = GridView.Columns[ColumnName.ColumnName];
            col.MinWidth = 150;
            // Rows are sorted by equipment name by default.
            col.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            rc = new RepositoryItemImageComboBox();
            rc.SmallImages = imageCollection1;
            rc.LargeImages = rc.SmallImages;
            rc.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            // This editor has one item, DBNull mapped to image 0. GetObjectImageKey returns DBNull
            // for every object, so each row that shows DBNull here gets the common equipment icon.
            rc.Items.Add(new ImageComboBoxItem(DBNull.Value, 0));

            col = GridView.Columns[ColumnImage.ColumnName];
            col.ColumnEdit = rc;
            col.OptionsColumn.ShowCaption = false;
            col.Width = 20;
            col.OptionsColumn.AllowSize = false;

            rc = new RepositoryItemImageComboBox();
            rc.SmallImages = imageCollection1;
            rc.LargeImages = rc.SmallImages;
            rc.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            // Each status FillRow stores (the most severe one) maps to the image of its name in
            // imageCollection1 as filled in InitializeComponent; -1 means no image is shown for
            // Unknown. Changing the image order means changing these indexes too.
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.Unknown.GetDescription(), (int)CommonStatusEnum.Unknown, -1));
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.Ok.GetDescription(), (int)CommonStatusEnum.Ok, 1));
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.NoControl.GetDescription(), (int)CommonStatusEnum.NoControl, 2));
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.NoData.GetDescription(), (int)CommonStatusEnum.NoData, 3));
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.Warning.GetDescription(), (int)CommonStatusEnum.Warning, 4));
            rc.Items.Add(new ImageComboBoxItem(CommonStatusEnum.Error.GetDescription(), (int)CommonStatusEnum.Error, 5));
            col = GridView.Columns[colStatusIcon.ColumnName];
            col.ColumnEdit = rc;
            col.OptionsColumn.ShowCaption = false;
            col.Width = 20;
            col.OptionsColumn.AllowSize = false;
        }
       
        protected override void OnCreateSession()
        {
            // The unit of work and the subscription are made only once, even though OnLoadData
            // calls this on every load.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
                // These three classes match the three branches of OnUpdateObject: link, equipment
                // and equipment type changes can each alter a visible row.
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNodeEquip)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipType)));
            }
        }
        protected override void OnLoadData()
        {
            // The session must exist before UpdateData, which queries it.
            OnCreateSession();
            UpdateData();
        }
        /// <summary>
        /// Any filter change rebuilds the whole table, because the node may have changed.
        /// </summary>
        protected override void OnUpdateFilter()
        {
            UpdateData();
        }

        public void UpdateData()
        {
            // BeginUpdate and EndUpdate bracket the clear and refill. Without a NodeEquipFilter
            // the table is left empty.
            BeginUpdate();
            Table.Clear();

            var f = Filter as NodeEquipFilter;
            if (f != null)
            {
                // The query selects only the links of the filter's node, and UpdateObject then
                // applies Filter.AllowObject to each of them.
                foreach (DbNodeEquip it in from it in Session.Query<DbNodeEquip>() where it.NodeId.Id == f.NodeId select it)
                    UpdateObject(it);
            }
            EndUpdate();
        }
        
        /// <summary>
        /// Adds, refreshes or removes the row of one link so the table matches the current filter.
        /// A link the filter rejects loses its row, and with no filter at all every link is
        /// removed.
        /// </summary>
        public void UpdateObject(DbNodeEquip nodeEquip)
        {
            var row = Table.Rows.Find(nodeEquip);
            if (Filter != null && Filter.AllowObject(nodeEquip))
            {
                if (row == null)
                {
                    row = Table.NewRow();
                    FillRow(row, nodeEquip);
                    Table.Rows.Add(row);
                }
                else
                    FillRow(row, nodeEquip);
            }
            else
            {
                if (row != null)
                    Table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Drops the row of the link if there is one. The call does nothing when the link has no
        /// row.
        /// </summary>
        public void RemoveObject(DbNodeEquip nodeEquip)
        {
            var row = Table.Rows.Find(nodeEquip);
            if (row != null)
                Table.Rows.Remove(row);
        }

        public override object GetObjectImageKey(object obj)
        {
            return DBNull.Value;
        }

        private void FillRow(DataRow row, DbNodeEquip nodeEquip)
        {
            // The equipment's statuses are reduced to the single maximum status, and its int value
            // selects an item in the status combo box.
            VspDataHelper.SetValue(row, colStatusIcon, (int)SystemMessageHelper.GetMaxCommonStatus(StatusInfo.Default.GetEquipCommonStatus(nodeEquip.EquipId.Id)));
            VspDataHelper.SetValue(row, ColumnObject, nodeEquip);
            VspDataHelper.SetValue(row, ColumnName, nodeEquip.EquipId.Name);
            // The model name is read through EquipId.EquipTypeId, so both references must be set
            // for the link.
            VspDataHelper.SetValue(row, colEquipTypeName, nodeEquip.EquipId.EquipTypeId.Name);
            VspDataHelper.SetValue(row, colSerialNumber, nodeEquip.EquipId.SerialNumber);
        }

        public override void OnFormLoad()
        {
            // Runs after the table is filled, so the column widths fit the loaded data.
            GridView.BestFitColumns();
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            DbNodeEquip nodeEquip = objectInfo.Object as DbNodeEquip;
            if (nodeEquip != null)
                UpdateObject(nodeEquip);
            else
            {
                // A changed equipment item refreshes only the first row that links to it.
                DbEquip equip = objectInfo.Object as DbEquip;
                if (equip != null)
                {
                    var nodeEquip2 = Table.Rows.Cast<DataRow>().Select(it => it.Field<DbNodeEquip>(ColumnObject)).FirstOrDefault(it => it.EquipId == equip);
                    if (nodeEquip2 != null)
                        UpdateObject(nodeEquip2);
                }
                else
                {
                    DbEquipType equipType = objectInfo.Object as DbEquipType;
                    if (equipType != null)
                    {
                        // ToArray collects the matching links before any update, since
                        // UpdateObject may remove rows from the collection that is being
                        // enumerated.
                        foreach (var nodeEquip2 in Table.Rows.Cast<DataRow>().Select(it => it.Field<DbNodeEquip>(ColumnObject)).Where(it => it.EquipId.EquipTypeId == equipType).ToArray())
                            UpdateObject(nodeEquip2);
                    }
                }
            }
        }

        /// <summary>
        /// Only removed links are handled; removing equipment or an equipment type leaves the rows
        /// until the next reload or link event.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            var nodeEquip = objectInfo.Object as DbNodeEquip;
            if (nodeEquip != null)
            {
                var row = Table.Rows.Find(nodeEquip);
                if (row != null)
                    Table.Rows.Remove(row);
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly) return;

            // In getting mode an ItemGet with nothing selected is marked handled. An ItemGet with
            // a selection returns without marking it, so it is left to other handling.
            var nodeEquips = GetSelectedObjects().Cast<DbNodeEquip>().ToArray();
            if (GettingMode != VspDataControlGettingModeEnum.None && e.Action.ActionType == VspDataControlActionEnum.ItemGet)
            {
                if (nodeEquips.Length == 0)
                    e.Handled = true;
                return;
            }

            if (e.Action.ActionType == VspDataControlActionEnum.ItemNew)
            {
                // Equals is used because UserObject is an object and holds the string set in the
                // tag in the constructor.
                if (Equals(e.Action.UserObject, "Create"))
                {
                    CreatEquip();
                    return; 
                }
                else if (Equals(e.Action.UserObject, "Add"))
                {
                    AddEquip();
                    return;
                }
            }
        }
        /// <summary>
        /// Opens the new-equipment form for the filter's equipment type, then links the created
        /// equipment to the node. It does this only when the filter does not require
        /// OnlyWithConnection, the same condition that makes its menu entry visible.
        /// </summary>
        private void CreatEquip()
        {
            // Throws when the user lacks edit rights; AddEquip checks the same right.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeEquipEdit);
            var nodeEquipFilter = Filter as NodeEquipFilter;
            if (nodeEquipFilter != null && !nodeEquipFilter.Equip.OnlyWithConnection)
            {
                var res = VspFormManager.OpenForm<VspFormEquip>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, nodeEquipFilter.Equip.EquipType);
                // The form returns the new equipment id as an int; any other result, such as a
                // cancel, ends the method without a change.
                if (res is Int32)
                {
                    int id = (int)res;
                    // The equipment is looked up again in this control's session, so the new link
                    // and the equipment belong to the same unit of work.
                    var equip = Session.GetObjectByKey<DbEquip>(id);
                    if (equip != null)
                    {
                        var nodeEquip = new DbNodeEquip(Session) { NodeId = Session.GetObjectByKey<DbNode>(nodeEquipFilter.NodeId), EquipId = equip };
                        // The link is committed at once, before the row is added and selected, and
                        // RaiseItemGet passes it on.
                        Session.CommitChanges();
                        UpdateObject(nodeEquip);
                        SetSelectedObjects(new object[] { nodeEquip });
                        RaiseItemGet(nodeEquip);
                    }
                }
            }
        }
        private void AddEquip()
        {            
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeEquipEdit);
            var nodeEquipFilter = Filter as NodeEquipFilter;
            if (nodeEquipFilter != null)
            {
                // NotAdded is set, and the picker is given the ids of the equipment already linked
                // to this node, so the same equipment cannot be linked twice.
                var frmParams = new VspFormEquipsV2.FormParams();
                frmParams.NotAdded = true;
                frmParams.SkipEquipIds = (from it in Session.Query<DbNodeEquip>() where it.NodeId.Id == nodeEquipFilter.NodeId select it.EquipId.Id).ToHashSet();
                // Single getting mode is passed to the picker, and only a result of exactly one id
                // creates a link; any other result does nothing.
                var res = VspFormManager.OpenForm<VspFormEquipsV2>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Single, frmParams, nodeEquipFilter.Equip);
                var equipIds = res as int[];
                if (equipIds != null && equipIds.Length == 1)
                {
                    var nodeEquip = new DbNodeEquip(Session) { NodeId = Session.GetObjectByKey<DbNode>(nodeEquipFilter.NodeId), EquipId = Session.GetObjectByKey<DbEquip>(equipIds[0]) };
                    Session.CommitChanges();
                    UpdateObject(nodeEquip);
                    SetSelectedObjects(new object[] { nodeEquip });
                    RaiseItemGet(nodeEquip);
                }
            }
        }
        
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool itemNew = false, itemNewAdd = false, itemOpen = false, ItemDelete = false;
            // In read-only mode, or without the NodeEquipEdit right, every item below stays
            // hidden.
            if (!ReadOnly)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.NodeEquipEdit))
                {
                    var nodeEquipFilter = Filter as NodeEquipFilter;
                    // New equipment can be created only when the filter does not restrict the list
                    // to equipment with a connection; adding existing equipment has no such
                    // restriction.
                    itemNew = nodeEquipFilter != null && !nodeEquipFilter.Equip.OnlyWithConnection;
                    itemNewAdd = true;
                }
                

                // Open and Delete stay hidden in every case.
                itemOpen = false;
                ItemDelete = false;
            }

            e.BarSettings[BarItemNewCreate] = BarSetting.SetVisibility(itemNew);
            e.BarSettings[BarItemNewAdd] = BarSetting.SetVisibility(itemNewAdd);
            // The submenu is visible when at least one of its two entries is.
            e.BarSettings[BarItemNewSub] = BarSetting.SetVisibility(itemNew || itemNewAdd);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(itemOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(ItemDelete);

        }

        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj != null)
            {
                // A link with no equipment shows an empty string; other objects use the base text.
                if (obj is DbNodeEquip nodeEquip)
                    return nodeEquip.EquipId?.FullName ?? string.Empty;
            }
            return base.GetEditValueItemDisplayText(obj);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(VspDbNodeEquipsControl));
            imageCollection1 = new DevExpress.Utils.ImageCollection(components);
            ((ISupportInitialize)imageCollection1).BeginInit();
            SuspendLayout();
            // 
            // imageCollection1
            // 
            imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
            imageCollection1.InsertImage(Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Resources), 0);
            imageCollection1.Images.SetKeyName(0, "EquipType_Common_16x16");
            imageCollection1.InsertImage(Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(Resources), 1);
            imageCollection1.Images.SetKeyName(1, "EquipStatus_Ok");
            imageCollection1.InsertImage(Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(Resources), 2);
            imageCollection1.Images.SetKeyName(2, "EquipStatus_NoControl");
            imageCollection1.InsertImage(Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(Resources), 3);
            imageCollection1.Images.SetKeyName(3, "EquipStatus_NoData");
            imageCollection1.InsertImage(Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(Resources), 4);
            imageCollection1.Images.SetKeyName(4, "EquipStatus_Warning");
            imageCollection1.InsertImage(Resources.EquipStatus_Error, "EquipStatus_Error", typeof(Resources), 5);
            imageCollection1.Images.SetKeyName(5, "EquipStatus_Error");
            // 
            // VspDbNodeEquipsControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspDbNodeEquipsControl";
            ((ISupportInitialize)imageCollection1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }


    /// <summary>
    /// Holds a copy of one equipment link's display fields, either for a saved DbNodeEquip or for a
    /// DbEquip not linked yet (Object null). SaveData writes it back into a session.
    /// </summary>
    public class WrapNodeEquip : WrapObjectEx, IComparable
    {
        /// <summary>
        /// Сущность базы данных
        /// </summary>
        public new DbNodeEquip Object { get { return (DbNodeEquip)base.Object; } protected set { base.Object = value; } }

        /// <summary>
        /// Идентификатор DbEquip
        /// </summary>
        public int EquipId { get; private set; }
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Тип оборудования
        /// </summary>  
        public string EquipTypeName { get; private set; }
        /// <summary>
        /// Тип исполнения оборудования
        /// </summary>  
        public string EquipTypeModificationName { get; private set; }
        /// <summary>
        /// Заводской номер
        /// </summary>
        public string SerialNumber { get; private set; }
        /// <summary> 
        /// Время последней поверки (null - не определено)
        /// </summary>
        public DateTime? TimeLastChecking { get; private set; }
        /// <summary> 
        /// Время следующей поверки (null - не определено)
        /// </summary> 
        public DateTime? TimeNextChecking { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public WrapNodeEquip(DbNodeEquip obj)
            : base(obj)
        {
            // A link object without data leaves every field at its default, with EquipId 0.
            if (Object != null)
                FillData(Object.EquipId);
        }        
        public WrapNodeEquip(DbEquip equip)
            : base(null)
        {
            FillData(equip);
        }
        
        /// <summary>
        /// Copies the equipment fields. The equipment and its EquipTypeId must be set, but the
        /// modification may be missing, in which case its name is null.
        /// </summary>
        public void FillData(DbEquip equip)
        {
            EquipId = equip.Id;
            Name = equip.Name;
            EquipTypeName = equip.EquipTypeId.Name;
            EquipTypeModificationName = equip.EquipTypeModificationId?.Name;
            SerialNumber = equip.SerialNumber;
            TimeLastChecking = equip.TimeLastChecking;
            TimeNextChecking = equip.TimeNextChecking;
        }

        public int CompareTo(object obj)
        {
            // An object that is null or of another type always sorts as greater than this one.
            // Otherwise the order follows equipment id; for ids 3 and 7, 3 comes first.
            if (obj == null || obj.GetType() != GetType())
                return -1;
            var it = (WrapNodeEquip)obj;
            return EquipId.CompareTo(it.EquipId);
        }
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed link is deleted only in a plain save; a save-as skips it, so the copy has
            // no such link.
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
                return;
            }

            // A save-as always creates a new link, so the source node's links stay untouched.
            if (saveAs || Object == null)
                Object = new DbNodeEquip(session);
            // The caller must pass the owning DbNode as the first argument. The equipment is
            // fetched again by id, so the target session need not be the one the wrapper was
            // loaded from.
            Object.NodeId = (DbNode)args[0];
            Object.EquipId = session.GetObjectByKey<DbEquip>(EquipId);
        }
    }

    public class WrapNode : WrapObjectEx
    {
        /// <summary>
        /// Сущность базы данных
        /// </summary>
        public new DbNode Object { get { return (DbNode)base.Object; } protected set { base.Object = value; } }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Примечание
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Тип группы 
        /// </summary>
        public NodeTypeEnum Type { get; set; }
        /// <summary>
        /// Потребитель
        /// </summary>
        public DbConsumer Consumer { get; set; }      
        /// <summary>
        /// Скрыть в структуре
        /// </summary>
        public bool Hidden { get; set; }        

        /// <summary>
        /// The key is the equipment id, so each piece of equipment appears at most once per node.
        /// </summary>
        public Dictionary<int, WrapNodeEquip> NodeEquips { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public WrapNode(DbNode obj = null)
            : base(obj)
        {
            NodeEquips = new Dictionary<int, WrapNodeEquip>();
            if (obj != null)
                LoadData(obj.Session);
        }

        public override void LoadData(Session session)
        {
            // Loads only once; a second call does nothing until IsDataLoaded is reset.
            if (!IsDataLoaded && Object != null)
            {
                Name = Object.Name;
                Note = Object.Note;
                Type = (NodeTypeEnum)Object.Type;
                Consumer = Object.ConsumerId;
                Hidden = Object.Hidden;
                foreach (var it in from it in session.Query<DbNodeEquip>() where it.NodeId == Object select it)
                    NodeEquips[it.EquipId.Id] = new WrapNodeEquip(it);
                IsDataLoaded = true;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
            }
            else
            {
                if (saveAs || Object == null)
                    Object = new DbNode(session);
                // The caller must pass the node's DbAddress as the first argument.
                Object.AddressId = (DbAddress)args[0];
                Object.Name = Name;
                Object.Note = Note;
                Object.Type = (int)Type;
                Object.ConsumerId = Consumer;
                Object.Hidden = Hidden;
            }
            // A snapshot is enumerated so that removed entries can be taken out of the dictionary
            // inside the loop. Each link receives Object, which after a save-as is the new node.
            foreach (var it in NodeEquips.ToArray())
            {
                it.Value.SaveData(session, saveAs, Object);
                if (it.Value.IsRemoved)
                    NodeEquips.Remove(it.Key);
            }            
        }

    }
}
