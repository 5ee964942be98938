/*
 * Shows equipment records in a DevExpress grid backed by a DataTable, one row per DbEquip, with
 * status icon, model, serial number, linked node names, connection port and checking dates.
 * OnLoadData builds an in-memory map from each equip to its node links, then UpdateTable fills
 * each allowed equip through UpdateRow, FillRow and FillStatus. Data events later patch single
 * rows through OnUpdateObject and OnRemoveObject, which also keep that map current.
 * CustomRowFilter reads the same map to hide equips already linked to nodes while the not-added
 * check item is on. OnAction either hands selected equips back in getting mode or opens create,
 * edit, equip-list and system-message forms, OnSelectionChanged shows the matching bar items, and
 * the mouse handlers drag selected equips out.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspGridControlEquips : VspDataControlGrid
    {
        //DataTable
        private DataColumn colStatusIcon;
        /// <summary>
        /// Column handles kept so FillRow, FillStatus and the grid handlers can address cells by
        /// DataColumn instead of by name string.
        /// </summary>
        private DataColumn colIcon;
        private DataColumn colEquipType;
        private DataColumn colSerialNumber;
        private DataColumn colNode;
        private DataColumn colEndpoint;
        private DataColumn colTimeLastChecking;
        private DataColumn colTimeNextChecking;
        private DataColumn colNotConfirm;

        /// <summary>
        /// Owns imageCollection; disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Filled in InitializeComponent with five status images at indexes 0 to 4 and the common
        /// equip type image at index 5; both image combo editors in the constructor draw from it.
        /// </summary>
        private ImageCollection imageCollection;

        /// <summary>
        /// Maps a status to its image index in imageCollection; indexes 0 to 4 match the order
        /// InitializeComponent inserts the status images. Unknown maps to -1, which matches no
        /// combo item in the status column.
        /// </summary>
        private Dictionary<CommonStatusEnum, int> ImageIndexes = new Dictionary<CommonStatusEnum, int>()
        {
            { CommonStatusEnum.Unknown, -1 },
            { CommonStatusEnum.Ok, 0 },
            { CommonStatusEnum.NoControl, 1 },
            { CommonStatusEnum.NoData, 2 },
            { CommonStatusEnum.Warning, 3 },
            { CommonStatusEnum.Error, 4 },
        };

        protected BarCheckItem BarCheckNotAdded { get; private set; }
        protected BarButtonItem BarItemNewEquipList { get; private set; }
        protected BarButtonItem BarItemSystemMessageStatus { get; private set; }
        protected BarButtonItem BarItemSystemMessage { get; private set; }
        protected BarButtonItem BarItemSystemMessageUser { get; private set; }

        /// <summary>
        /// Has no backing field of its own: reading or writing it goes straight to the check item,
        /// so setting it from code raises CheckedChanged just like a click.
        /// </summary>
        public bool NotAdded
        {
            get { return BarCheckNotAdded.Checked; }
            set { BarCheckNotAdded.Checked = value; }
        }
        /// <summary>
        /// Node id whose links CustomRowFilter ignores while NotAdded is on, so an equip linked
        /// only to this node still counts as not added.
        /// </summary>
        public int NotAddedSkipNodeId { get; set; }
        /// <summary>
        /// Equip ids that CustomRowFilter always hides; null skips this check.
        /// </summary>
        public HashSet<int> SkipEquipIds { get; set; }

        /// <summary>
        /// For each equip, the set of its node links. Built in OnLoadData, kept current by
        /// OnUpdateObject and OnRemoveObject, and read by FillRow for the Node column and by
        /// CustomRowFilter.
        /// </summary>
        private Dictionary<DbEquip, HashSet<DbNodeEquip>> NodeEquips;

        public VspGridControlEquips()
        {
            // Must run first: the image combo editors built below reference imageCollection, which
            // only exists after this call.
            InitializeComponent();

            // Forces the bar manager to finish initializing before new items are created on it and
            // linked into MenuBar and MenuPopup.
            BarManager.ForceInitialize();

            //BarCheckNotAdded
            BarCheckNotAdded = new BarCheckItem(BarManager) { Caption = "Недобавленное в объекты учета", Description = "Оборудование недобавленное в объекты учета" };
            // Toggling the check re-runs the row filter through the handler below.
            BarCheckNotAdded.CheckedChanged += BarCheckNoAdded_CheckedChanged;

            //BarItemNewEquipList
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count); // иконка
            // The icon was appended at the end of ImagesMenu just above, so Count - 1 is its
            // index; the same pattern repeats for each item below.
            BarItemNewEquipList = new BarButtonItem(BarManager, "Создать список приборов", ImagesMenu.Images.Count - 1);
            // OnAction tells this button apart from the plain New button by its UserObject:
            // typeof(DbEquipList) here, null for BarItemNew.
            BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
            BarItemNewEquipList.ItemClick += BarMenuItemClick;

            //BarItemSystemMessageStatus
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count); // иконка
            BarItemSystemMessageStatus = new BarButtonItem(BarManager, "Состояние", ImagesMenu.Images.Count - 1);
            // For ItemOpen the UserObject is the form type; OnAction compares it against the three
            // system message form types to choose which form to open.
            BarItemSystemMessageStatus.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageStatus));
            BarItemSystemMessageStatus.ItemClick += BarMenuItemClick;

            //BarItemSystemMessageUser
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessage_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count); // иконка
            BarItemSystemMessageUser = new BarButtonItem(BarManager, "Уведомления", ImagesMenu.Images.Count - 1);
            BarItemSystemMessageUser.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageUser));
            BarItemSystemMessageUser.ItemClick += BarMenuItemClick;

            //BarItemSystemMessage
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count); // иконка
            BarItemSystemMessage = new BarButtonItem(BarManager, "Журнал сообщений", ImagesMenu.Images.Count - 1);
            BarItemSystemMessage.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessage));
            BarItemSystemMessage.ItemClick += BarMenuItemClick;

            //RegBarItemLink
            MenuBar.ItemLinks.Clear();
            // The bar gets the items in this order; the popup list below repeats it without
            // BarCheckNotAdded.
            MenuBar.ItemLinks.AddRange(new BarItem[]
            {
                BarItemGet,
                BarItemNewEquipList,
                BarItemNew,
                BarItemSystemMessageStatus,
                BarItemSystemMessageUser,
                BarItemSystemMessage,
                BarItemOpen,
                BarItemDelete,
                BarItemFilter,
                BarCheckNotAdded
            });

            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new BarItem[]
            {
                BarItemGet,
                BarItemNewEquipList,
                BarItemNew,
                BarItemSystemMessageStatus,
                BarItemSystemMessageUser,
                BarItemSystemMessage,
                BarItemOpen,
                BarItemDelete,
                BarItemFilter
            });

            // Each call passes one group of items, matching the bar order above; the system
            // message items form one group, open and delete another, filter and the not-added
            // check a third.
            RegBarGroupItemLink(BarItemGet);
            RegBarGroupItemLink(BarItemNewEquipList);
            RegBarGroupItemLink(BarItemNew);
            RegBarGroupItemLink(BarItemSystemMessageStatus, BarItemSystemMessageUser, BarItemSystemMessage);
            RegBarGroupItemLink(BarItemOpen, BarItemDelete);
            RegBarGroupItemLink(BarItemFilter, BarCheckNotAdded);

            vspPrintHelper1.CreateMenu(MenuBar, null);

            //DataTable
            ColumnObject = Table.AddColumn("Object", typeof(DbEquip), false, true);
            colStatusIcon = Table.AddColumn("StatusIcon", "Состояние", typeof(int), true, false);
            colIcon = Table.AddColumn("Icon", typeof(int), true, false);
            ColumnName = Table.AddColumn("Name", "Наименование", typeof(string), false, false);
            colEquipType = Table.AddColumn("EquipType", "Модель", typeof(string), false, false);
            colSerialNumber = Table.AddColumn("SerialNumber", "Заводской номер", typeof(string), false, false);
            colNode = Table.AddColumn("Node", "Объект учета", typeof(string), true, false);
            colEndpoint = Table.AddColumn("EndPoint", "Порт подключения", typeof(string), true, false);
            colTimeLastChecking = Table.AddColumn("TimeLastChecking", "Последняя поверка", typeof(DateTime), true, false);
            colTimeNextChecking = Table.AddColumn("TimeNextChecking", "Следующая поверка", typeof(DateTime), true, false);
            // Holds the not-confirmed flag from FillStatus; the column is hidden below and read
            // only by gridView_RowCellStyle to color the name.
            colNotConfirm = Table.AddColumn("NotConfirm", typeof(bool), false, false);

            //GrideView
            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            // Item values are the image indexes FillStatus writes, so each cell shows the image
            // and tooltip text whose value equals the stored index.
            RepositoryItemImageComboBox iconRepo = new RepositoryItemImageComboBox()
            {
                AutoHeight = false,
                GlyphAlignment = DevExpress.Utils.HorzAlignment.Center,
                Items = 
                {
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Работает нормально", 0, (int)CommonStatusEnum.Ok),
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Контроль архивов отключен", 1, (int)CommonStatusEnum.NoControl),
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нет архива", 2, (int)CommonStatusEnum.NoData),
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нештатная ситуация", 3, 3),
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Критическая ошибка", 4, 4),
                },
                LargeImages = imageCollection,
                SmallImages = imageCollection
            };
            // Status column: a fixed 20-pixel icon column pinned left, with no caption and no auto
            // filter.
            GridColumn colStatus = GridView.Columns[colStatusIcon.ColumnName];
            colStatus.ColumnEdit = iconRepo;
            colStatus.OptionsColumn.AllowMove = false;
            colStatus.OptionsColumn.ShowCaption = false;
            colStatus.OptionsColumn.AllowSize = false;
            colStatus.OptionsFilter.AllowAutoFilter = false;
            colStatus.Width = 20;
            colStatus.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;

            // The type column has a single item with value and image 5; FillRow always writes 5,
            // so each row shows the common equip type icon.
            RepositoryItemImageComboBox iconRepoType = new RepositoryItemImageComboBox()
            {
                AutoHeight = false,
                GlyphAlignment = DevExpress.Utils.HorzAlignment.Center,
                Items =
                {
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Оборудование", 5, 5),
                },
                LargeImages = imageCollection,
                SmallImages = imageCollection
            };
            GridColumn colIc = GridView.Columns[colIcon.ColumnName];
            colIc.ColumnEdit = iconRepoType;
            colIc.OptionsColumn.AllowMove = false;
            colIc.OptionsColumn.ShowCaption = false;
            colIc.OptionsColumn.AllowSize = false;
            colIc.OptionsColumn.AllowSort = DefaultBoolean.False;
            colIc.OptionsFilter.AllowFilter = false;
            colIc.OptionsFilter.AllowAutoFilter = false;
            colIc.Width = 20;
            colIc.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;

            // Name stays pinned left, keeps at least 150 pixels and is the default ascending sort.
            GridColumn name = GridView.Columns[ColumnName.ColumnName];
            name.MinWidth = 150;
            name.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            name.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;

            // Both checking dates are shown as day.month.year without time.
            GridColumn lastChecking = GridView.Columns[colTimeLastChecking.ColumnName];
            lastChecking.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            lastChecking.DisplayFormat.FormatString = "dd.MM.yyyy";
            GridColumn nextChecking = GridView.Columns[colTimeNextChecking.ColumnName];
            nextChecking.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            nextChecking.DisplayFormat.FormatString = "dd.MM.yyyy";

            GridView.Columns[colNotConfirm.ColumnName].Visible = false;

            GridView.MouseMove += GridView_MouseMove;
            GridView.MouseDown += GridView_MouseDown;
            // CustomRowFilter applies the NotAdded and SkipEquipIds rules that the DataTable
            // itself knows nothing about.
            GridView.CustomRowFilter += GridView_CustomRowFilter;
            GridView.RowCellStyle += new RowCellStyleEventHandler(gridView_RowCellStyle);
        }

        /// <summary>
        /// Colors the Name cell with the not-confirmed text color when the row's hidden NotConfirm
        /// flag is set. RowHandle &gt;= 0 limits this to data rows, since group and special rows
        /// have negative handles and no DataRow.
        /// </summary>
        private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var gridView = sender as GridView;
            if (e.Column.FieldName == ColumnName.ColumnName && e.RowHandle >= 0)
            {
                DataRow row = gridView.GetDataRow(e.RowHandle);

                if (row != null)
                {
                    // Field<bool> would throw on a DBNull value; FillStatus writes this flag for
                    // every row it fills.
                    if (row.Field<bool>(colNotConfirm))
                    {
                        e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only once data is loaded, because GridView_CustomRowFilter reads NodeEquips, which
        /// OnLoadData fills. The update pair wraps no changes, so any refresh that re-runs the
        /// filter comes from EndUpdate itself.
        /// </summary>
        private void BarCheckNoAdded_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (IsDataLoaded)
            {
                BeginUpdate();
                EndUpdate();
            }
        }

        /// <summary>
        /// Creates the session once; later calls, including the one at the start of OnLoadData, do
        /// nothing while Session is set.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
                SubscribeToUserObjectsChanged();

                // Registers DbEquip and DbNodeEquip as the tracked classes; OnUpdateObject and
                // OnRemoveObject handle exactly these two types.
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNodeEquip)));
            }
        }

        /// <summary>
        /// NodeEquips must be built before UpdateTable, because FillRow looks each equip up in it.
        /// </summary>
        protected override void OnLoadData()
        {
            OnCreateSession();

            // ToArray pulls all links from the session first, so grouping by EquipId and building
            // the sets happen in memory. Example: links A and B for equip E1 and C for E2 give
            // {E1: {A, B}, E2: {C}}.
            NodeEquips = Session.Query<DbNodeEquip>()
                .ToArray()
                .GroupBy(it => it.EquipId)
                .ToDictionary(it => it.Key, it => it.ToHashSet());

            UpdateTable();
        }

        public override void OnFormLoad()
        {
            // Sizes columns to their content when the form loads.
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Rebuilds the whole table inside one update block so the grid redraws once rather than
        /// per row.
        /// </summary>
        private void UpdateTable()
        {
            BeginUpdate();

            Table.Rows.Clear();
            foreach (DbEquip equip in Session.Query<DbEquip>())
            {
                UpdateRow(equip);
            }

            EndUpdate();
        }

        /// <summary>
        /// Adds, refreshes or removes the single row for an equip. If AllowEquip passes, an
        /// existing row is refilled in place or a new one is filled and added; if it fails, any
        /// existing row is removed. This way a filter or permission change on update takes the row
        /// out as well.
        /// </summary>
        private void UpdateRow(DbEquip equip)
        {
            var row = Table.Rows.Find(equip);

            if (AllowEquip(equip))
            {
                if (row == null)
                {
                    row = Table.NewRow();
                }

                FillRow(row, equip);

                // A row from NewRow stays Detached until added, so only newly created rows are
                // added here; found rows are already attached.
                if (row.RowState == DataRowState.Detached)
                {
                    Table.Rows.Add(row);
                }
            }
            else
            {
                if (row != null)
                {
                    Table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// An equip is shown only if the current Filter, when set, accepts it and StatusInfo allows
        /// its id; both checks must pass.
        /// </summary>
        private bool AllowEquip(DbEquip equip)
        {
            if (Filter != null && !Filter.AllowObject(equip))
            {
                return false;
            }
            if (!StatusInfo.Default.IsAllowedEquip(equip.Id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every visible cell for one equip, then its status. The Node cell stays null when
        /// the equip has no entry in NodeEquips or an empty set, for example after its last link is
        /// removed.
        /// </summary>
        private void FillRow(DataRow row, DbEquip equip)
        {
            row.SetValue(ColumnObject, equip);
            row.SetValue(colIcon, 5);
            row.SetValue(ColumnName, equip.Name);
            row.SetValue(colEquipType, equip.EquipTypeId.Name);
            row.SetValue(colSerialNumber, equip.SerialNumber);

            string node = null;

            HashSet<DbNodeEquip> nodeEquips;
            if (NodeEquips.TryGetValue(equip, out nodeEquips) && nodeEquips.Count > 0)
            {
                // Full names of all linked nodes are joined with "; " through the Concat
                // extension, e.g. two links give "Node1; Node2".
                node = nodeEquips.Select(it => it.NodeId.FullName).ToList().Concat("; ");
            }

            row.SetValue(colNode, node);
            row.SetValue(colEndpoint, equip.GroupConnectionId.GetGroupConnectionDescription());
            row.SetValue(colTimeLastChecking, equip.TimeLastChecking);
            row.SetValue(colTimeNextChecking, equip.TimeNextChecking);

            FillStatus(row, equip.Id);
        }

        /// <summary>
        /// Reduces the equip's status with GetMaxCommonStatus and maps the result through
        /// ImageIndexes, e.g. a Warning result gives index 3 and the warning image. The
        /// not-confirmed flag comes from the unreduced status.
        /// </summary>
        private void FillStatus(DataRow row, int equipId)
        {
            CommonStatusEnum status = StatusInfo.Default.GetEquipCommonStatus(equipId);

            int ic = -1;
            ImageIndexes.TryGetValue(status.GetMaxCommonStatus(), out ic);

            row.SetValue(colStatusIcon, ic);
            row.SetValue(colNotConfirm, SystemMessageHelper.GetNotConfirm(status));
        }

        /// <summary>
        /// For an equip event the row is refreshed directly. For a link event the link is added to
        /// its equip's set, creating the set on first use, and the equip's row is refilled so the
        /// Node column and visibility follow. Links without an equip are ignored.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbEquip equip)
            {
                UpdateRow(equip);
            }
            else if (objectInfo.Object is DbNodeEquip nodeEquips && nodeEquips.EquipId != null)
            {
                if (!NodeEquips.TryGetValue(nodeEquips.EquipId, out var set))
                {
                    set = NodeEquips[nodeEquips.EquipId] = new HashSet<DbNodeEquip>();
                }

                // HashSet makes a repeated update of the same link a no-op rather than a duplicate
                // name in the Node column.
                set.Add(nodeEquips);

                UpdateRow(nodeEquips.EquipId);
            }
        }

        /// <summary>
        /// For an equip, drops its map entry and its row. For a link, takes the link out of its
        /// equip's set and refills that equip's row only when ExistInSession holds for the equip.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbEquip equip)
            {
                NodeEquips.Remove(equip);

                DataRow row = Table.Rows.Find(equip);

                if (row != null)
                {
                    Table.Rows.Remove(row);
                }
            }
            else if (objectInfo.Object is DbNodeEquip nodeEquips)
            {
                if (nodeEquips.EquipId != null
                    && NodeEquips.TryGetValue(nodeEquips.EquipId, out var set))
                {
                    set.Remove(nodeEquips);

                    if (nodeEquips.EquipId.ExistInSession())
                    {
                        UpdateRow(nodeEquips.EquipId);
                    }
                }
            }
        }

        /// <summary>
        /// Selected objects are collected first so each branch works on the same array. In getting
        /// mode only ItemGet is handled, and it always marks the event handled; otherwise ItemNew,
        /// ItemOpen and ItemDelete are handled here and any other action is left unhandled for the
        /// caller.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            DbEquip[] equips = GetSelectedObjects().Cast<DbEquip>().ToArray();

            if (GettingMode != 0)           // выбор объекта
            {
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    e.Handled = true;

                    if (equips.Length > 0)
                    {
                        // Hands the selected equips to whoever opened the control for picking;
                        // with nothing selected the action is still marked handled but nothing is
                        // raised.
                        RaiseItemGet(equips);
                        return;
                    }
                }
            }
            else
            {
                switch (e.Action.ActionType)
                {
                    case VspDataControlActionEnum.ItemNew:
                        {
                            // Null UserObject means the plain New button: the right check runs
                            // first, then an equip form opens with the filter's equip type preset,
                            // if any.
                            if (e.Action.UserObject == null)
                            {
                                e.Handled = true;
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipNew);

                                EquipTypeFilter eqTypeFilter = null;
                                if (Filter is EquipFilter eqFilter)
                                {
                                    // With an only-with-connection filter no equip is created;
                                    // OnSelectionChanged hides New in the same case.
                                    if (eqFilter.OnlyWithConnection)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        eqTypeFilter = eqFilter.EquipType;
                                    }
                                }

                                this.OpenFormForCreateObject<VspFormEquip, DbEquip>(eqTypeFilter);
                            }
                            else
                            {
                                // The equip-list button: without the EquipListNew right or without
                                // any equip in the selection it does nothing, though the action is
                                // still handled.
                                if (Equals(e.Action.UserObject, typeof(DbEquipList)))
                                {
                                    // список приборов
                                    e.Handled = true;
                                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipListNew))
                                    {
                                        var sels = new VspSelectedData(equips);
                                        if (sels.HasAnyEquip)
                                        {
                                            VspFormManager.OpenForm<VspFormEquipList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi,
                                                                                      VspFormReasonTypeEnum.New,
                                                                                      new object[] { sels });
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    case VspDataControlActionEnum.ItemOpen:
                        {
                            // Plain Open requires the EquipModify right and opens a form only for
                            // exactly one selected equip.
                            if (e.Action.UserObject == null)
                            {
                                e.Handled = true;
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);

                                if (equips.Length == 1)
                                {
                                    VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equips[0]);
                                }
                            }
                            else
                            {
                                // The system message buttons carry their form type; each selected
                                // equip is turned into a show object and the matching form opens
                                // with all of them, but only when at least one equip is selected.
                                if (e.Action.UserObject is Type t)
                                {
                                    // системные сообщения
                                    if (t == typeof(VspFormSystemMessage)
                                        || t == typeof(VspFormSystemMessageUser)
                                        || t == typeof(VspFormSystemMessageStatus))
                                    {
                                        e.Handled = true;

                                        var showData = equips
                                            .Select(it => SystemMessageShowObject.FormDb(it))
                                            .ToArray();

                                        if (showData.Length > 0)
                                        {
                                            if (t == typeof(VspFormSystemMessage))
                                            {
                                                VspFormManager.OpenForm<VspFormSystemMessage>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi,
                                                                                              VspFormReasonTypeEnum.Title, showData);
                                            }
                                            else if (t == typeof(VspFormSystemMessageUser))
                                            {
                                                VspFormManager.OpenForm<VspFormSystemMessageUser>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi,
                                                                                                  VspFormReasonTypeEnum.Title, showData);
                                            }
                                            else
                                            {
                                                VspFormManager.OpenForm<VspFormSystemMessageStatus>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi,
                                                                                                    VspFormReasonTypeEnum.Title, showData);
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    // Deletion asks for confirmation with a warning that removal is permanent,
                    // then deletes the objects built from the selected equips.
                    case VspDataControlActionEnum.ItemDelete:
                        {
                            e.Handled = true;

                            if (equips.Length > 0)
                            {
                                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(equips),
                                                                                   "Удалить выбранные элементы?" + Environment.NewLine + Environment.NewLine + "ВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                            }

                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Computes each bar item's visibility from the selection and the user's rights. In getting
        /// mode only Get can show, and only with a selection; otherwise Get stays hidden and the
        /// rest follow their rights and selection size.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            bool hasGet = false;
            bool hasNew = false;
            bool hasOpen = false;
            bool hasDelete = false;
            bool hasNewEquipList = false;
            bool hasSystemMessageList = false;

            if (e.IsGettingMode)
            {
                hasGet = e.SelectedObjects.Length > 0;
            }
            else
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipNew))
                {
                    // Same condition under which OnAction opens the create form: no filter, or an
                    // equip filter without OnlyWithConnection.
                    hasNew = Filter == null || (Filter is EquipFilter eqFilter && !eqFilter.OnlyWithConnection);
                }
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify))
                {
                    hasOpen = e.SelectedObjects.Length == 1;
                }
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipNew))
                {
                    hasDelete = e.SelectedObjects.Length > 0;
                }
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipListNew))
                {
                    // The equip-list item shows only when the selection holds at least one equip,
                    // the same check OnAction makes before opening the list form.
                    var sel = new VspSelectedData(e.SelectedObjects);
                    if (sel.HasAnyEquip)
                    {
                        hasNewEquipList = true;
                    }
                }
                hasSystemMessageList = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemGet] = BarSetting.SetVisibility(hasGet);
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(hasNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(hasOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(hasDelete);
            e.BarSettings[BarItemNewEquipList] = BarSetting.SetVisibility(hasNewEquipList);
            // The three system message items share one setting: visible whenever anything is
            // selected outside getting mode.
            e.BarSettings[BarItemSystemMessageStatus] = e.BarSettings[BarItemSystemMessageUser] = e.BarSettings[BarItemSystemMessage] = BarSetting.SetVisibility(hasSystemMessageList);
        }

        #region Filter

        /// <summary>
        /// Sets e.Handled only when hiding a row, so rows not hidden here still go through the
        /// grid's normal filter. NotAdded hides an equip with at least one link to a node other
        /// than NotAddedSkipNodeId. Example with skip id 7: links only to node 7 keep the row,
        /// links to 7 and 9 hide it, and no map entry or an empty set also keeps it.
        /// </summary>
        private void GridView_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
        {
            // e.ListSourceRow indexes the DataTable rows directly, since the table is the grid's
            // data source.
            DbEquip equip = Table.Rows[e.ListSourceRow]?.Field<DbEquip>(ColumnObject);

            if (equip != null)
            {
                if (NotAdded && NodeEquips.TryGetValue(equip, out var nodeEquipsSet))
                {
                    if (nodeEquipsSet.Count(it => NotAddedSkipNodeId != it.NodeId.Id) > 0)
                    {
                        e.Visible = false;
                        e.Handled = true;
                    }
                }
                if (SkipEquipIds != null && SkipEquipIds.Contains(equip.Id))
                {
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region Drag-Drop Support (DragSource)

        /// <summary>
        /// Row under the last left press on a data row; null when no drag can start.
        /// </summary>
        private GridHitInfo downHitInfo;

        /// <summary>
        /// Once the cursor leaves the system drag rectangle centered on the press point, a drag of
        /// all selected equips starts, but only if the pressed row is in the selection. Example: a
        /// 4×4 drag size and a press at (100, 50) give a rectangle from (98, 48) 4 pixels wide and
        /// high, so reaching x = 102 starts the drag.
        /// </summary>
        private void GridView_MouseMove(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            if (e.Button == MouseButtons.Left && downHitInfo != null)
            {
                Size dragSize = SystemInformation.DragSize;
                Rectangle dragRect = new Rectangle(new Point(downHitInfo.HitPoint.X - dragSize.Width / 2,
                    downHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);

                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    if (GridView.GetSelectedRows().Contains(downHitInfo.RowHandle))
                    {
                        // Start the drag-drop operation.
                        object[] selected = GetSelectedObjects();

                        if (selected.Length > 0)
                        {
                            VspSelectedData selectedData = new VspSelectedData(selected);
                            VspDragObject dragobject = new VspDragObject(this, selectedData);
                            view.GridControl.DoDragDrop(dragobject, DragDropEffects.All);
                        }
                    }

                    // Cleared whether or not a drag started, so one press starts at most one drag;
                    // marking the mouse args handled keeps the grid from processing this move
                    // itself.
                    downHitInfo = null;
                    DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                }
            }
        }

        /// <summary>
        /// Records the hit only for a left press inside a data row: the auto filter row and
        /// negative handles are excluded, so those rows never start a drag.
        /// </summary>
        private void GridView_MouseDown(object sender, MouseEventArgs e)
        {
            GridView view = sender as GridView;
            downHitInfo = null;

            GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
            if (e.Button == MouseButtons.Left
                && hitInfo.InRow && hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0)
            {
                downHitInfo = hitInfo;
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer components, which include imageCollection, before the base
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads imageCollection from resources and inserts six images at fixed indexes 0 to 5 with
        /// key names; ImageIndexes, the status combo items and the type icon value 5 all depend on
        /// these positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGridControlEquips));
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertImage(Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(Properties.Resources), 0);
            this.imageCollection.Images.SetKeyName(0, "EquipStatus_Ok");
            this.imageCollection.InsertImage(Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(Properties.Resources), 1);
            this.imageCollection.Images.SetKeyName(1, "EquipStatus_NoControl");
            this.imageCollection.InsertImage(Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(Properties.Resources), 2);
            this.imageCollection.Images.SetKeyName(2, "EquipStatus_NoData");
            this.imageCollection.InsertImage(Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(Properties.Resources), 3);
            this.imageCollection.Images.SetKeyName(3, "EquipStatus_Warning");
            this.imageCollection.InsertImage(Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(Properties.Resources), 4);
            this.imageCollection.Images.SetKeyName(4, "EquipStatus_Error");
            this.imageCollection.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), 5);
            this.imageCollection.Images.SetKeyName(5, "EquipType_Common_16x16");
            // 
            // VspGridControlEquips
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGridControlEquips";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
