/*
 * Shows servers, connection groups, equipment and equipment lists in one tree, and turns the
 * selection into menu commands, moves and form openings. The constructor builds the menu items and
 * hooks the sort, drag, key and style handlers; OnAction dispatches on each action's UserObject,
 * which is a Type, a command string, report settings or a group operation. OnLoadData builds the
 * tree once, OnUpdateObjectNode picks each parent node, and the data-event overrides place nodes
 * again, all hiding an IsAlone group that holds exactly one equipment item. OnSelectionChanged
 * sets menu visibility from the selection and rights, and drops and Ctrl+V share DragOverAndDrop.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspTreeListControlEquips : VspDataControlTree
    {
        /// <summary>
        /// These strings travel as the UserObject of the service-menu actions and are matched by
        /// the switch in OnAction. The On and Off commands of a pair share one case, where
        /// comparing with the On constant picks the value sent to the adapter control dialog, "1"
        /// for on and "0" for off. If the text of a constant and its case ever differ, the menu
        /// item falls through the switch and does nothing.
        /// </summary>
        private const string Command_SetAssvControlOn = "SetAssvControlOn";
        private const string Command_SetAssvControlOff = "SetAssvControlOff";
        private const string Command_ChangeAssvSettings = "ChangeAssvSettings";
        private const string Command_ChangeAssvAdress = "ChangeAssvAdress";

        /// <summary>
        /// The auto-request pair also shares one case in OnAction. The command equal to the On
        /// constant writes true into the equipment's auto-request setting and the other writes
        /// false, and nothing is committed when the stored value already matches.
        /// </summary>
        private const string Command_SetAutoRequestOn = "SetAutoRequestOn";
        private const string Command_SetAutoRequestOff = "SetAutoRequestOff";

        /// <summary>
        /// DeletePresentData asks for a recalculation on one equipment item after a confirmation.
        /// MakeEquipOnce sets a group's IsAlone flag to true and MakeEquipGroup sets it to false,
        /// both in a separate unit of work, after a confirmation and a fresh check that the group
        /// still has one top-level item.
        /// </summary>
        private const string Command_DeletePresentData = "DeletePresentData";
        private const string Command_MakeEquipOnce = "MakeEquipOnce";
        private const string Command_MakeEquipGroup = "MakeEquipGroup";

        /// <summary>
        /// Root folder nodes, created in OnLoadData only when AllowEquipLists is true.
        /// OnUpdateObjectNode hands them out as the parent of equipment lists and servers, so when
        /// they were never created those objects are placed with a null parent node.
        /// </summary>
        private TreeListNode nodeEquipLists = null!;
        private TreeListNode nodeSystemNodes = null!;
        /// <summary>
        /// ColumnNote shows the connection description of groups, and of top-level equipment shown
        /// outside a group node. ColumnNotConfirm is a hidden Boolean column that carries the
        /// not-confirmed flag from OnFillObjectNodeSettings to TreeListControl_NodeCellStyle.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn ColumnNote = null!;
        private DevExpress.XtraTreeList.Columns.TreeListColumn ColumnNotConfirm = null!;

        /// <summary>
        /// Selection remembered by Ctrl+X and used by the next Ctrl+V, which clears it again; null
        /// means there is nothing to paste.
        /// </summary>
        private VspSelectedData? CutData;

        /// <summary>
        /// Sort ranks used by TreeListControl_CompareNodeValues. nodeTypeOrders ranks nodes of
        /// different runtime types, and nodeValueOrders ranks particular objects of the same type,
        /// which here are only the two root folders. Both are filled once in the constructor with
        /// the current Count as the rank, so the order of the Add calls is the sort order.
        /// </summary>
        private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

        /// <summary>
        /// Report buttons keyed by report type, one dictionary per report submenu, filled in the
        /// constructor so OnSelectionChanged can show only the report types that the current
        /// selection supports.
        /// </summary>
        protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsViewReport { get; private set; } = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();
        protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsMakeReports { get; private set; } = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();

        /// <summary>
        /// Tags of the two root folder nodes. They are keys in nodeValueOrders and are compared
        /// with == against selected objects in OnAction and OnSelectionChanged; with an operand
        /// typed as object that is a reference comparison, which matches because OnLoadData puts
        /// these same instances into the tree.
        /// </summary>
        private ObjectRoot Object_EquipLists = ObjectRoot.EquipLists;
        private ObjectRoot Object_SystemNodes = ObjectRoot.Equips;

        /// <summary>
        /// Image positions found at construction time, -1 until then. ImageTreeIndexOfSet and
        /// ImageTreeIndexOfSetShortCut index imagesTree, while the two MakeEquip fields record
        /// positions at which icons were inserted into ImagesMenu.
        /// </summary>
        protected int ImageTreeIndexOfSet = -1;
        protected int ImageTreeIndexOfSetShortCut = -1;
        protected int ImageTreeIndexOfMakeEquipOnce = -1;
        protected int ImageTreeIndexOfMakeEquipGroup = -1;

        /// <summary>
        /// Not shown in the designer and not serialized. The constructor sets it to true;
        /// OnCreateSession and OnLoadData read it, so a change has to come before data is loaded to
        /// decide whether equipment lists and the two root folders appear and whether list data
        /// events are followed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowEquipLists { get; set; }
        /// <summary>
        /// Builds the menus, the columns and the event hooks. Menu items are inserted at the front
        /// of MenuBar and MenuPopup at a running position, so they come in the order built and
        /// before the links the base class already holds. Button actions are dispatched in OnAction
        /// and shown or hidden in OnSelectionChanged, and each icon is inserted into ImagesMenu
        /// just before the item that uses it.
        /// </summary>
        public VspTreeListControlEquips()
        {
            InitializeComponent();

            AllowEquipLists = true;

            #region BarButton Set
            // link and the two linkBarItemNewSystemNode variables are reused below as the current
            // group heads for both menus, not only for the server item; each new head replaces the
            // previous one.
            DevExpress.XtraBars.BarItemLink link;
            DevExpress.XtraBars.BarItemLink linkBarItemNewSystemNode;
            DevExpress.XtraBars.BarItemLink linkBarItemNewSystemNodePopup;

            BarManager.ForceLinkCreate();
            // The base class's generic New and NewSub items are hidden, since this control offers
            // one New item per object type instead.
            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            // Running insert index shared by both menus. After the poll-data item MenuBar gets no
            // more inserts, so from there on pos counts popup positions only.
            int pos = 0;

            #region BarItemNewEquipList
            // Each icon is added at the end of ImagesMenu, and the next item uses Count - 1, so
            // each image has to be added just before its item.
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewEquipList = new DevExpress.XtraBars.BarButtonItem(BarManager, "Создать список приборов", ImagesMenu.Images.Count - 1);
            // ItemNew with DbEquipList is served only by the selection branch of OnAction, which
            // opens the list form with the selected objects; with nothing selected the action
            // reaches the focused branch, which has no case for this type, so nothing opens.
            BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
            BarItemNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(BarMenuItemClick);
            MenuBar.ItemLinks.Insert(pos, BarItemNewEquipList);
            MenuPopup.ItemLinks.Insert(pos, BarItemNewEquipList);
            pos++;
            #endregion

            #region BarItemNewMeasureSchemeList
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem(BarManager, "Создать список точек учета", ImagesMenu.Images.Count - 1);
            // Same path as the equipment list item: handled only with a non-empty selection, which
            // is passed to the new measure-scheme list form together with this control's Session.
            BarItemNewMeasureSchemeList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureSchemeList));
            BarItemNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(BarMenuItemClick);
            MenuBar.ItemLinks.Insert(pos, BarItemNewMeasureSchemeList);
            MenuPopup.ItemLinks.Insert(pos, BarItemNewMeasureSchemeList);
            pos++;
            #endregion

            #region BarItemNewSystemNode
            ImagesMenu.InsertImage(Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewSystemNode = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить экземпляр сервера", ImagesMenu.Images.Count - 1);
            // Handled in the focused branch of OnAction, which needs the SystemNodeModify right
            // but no particular object. OnSelectionChanged offers it only for the servers root
            // folder, and only in debug builds.
            BarItemNewSystemNode.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbSystemNode));
            BarItemNewSystemNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(BarMenuItemClick);
            // The two links returned here become the current group heads; items passed to
            // RegBarGroupItemLink after this belong to this group until a later item takes over as
            // head.
            linkBarItemNewSystemNode = MenuBar.ItemLinks.Insert(pos, BarItemNewSystemNode);
            linkBarItemNewSystemNodePopup = MenuPopup.ItemLinks.Insert(pos, BarItemNewSystemNode);
            pos++;
            #endregion

            #region BarItemNewGroupConnection
            ImagesMenu.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewGroupConnection = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить группу", ImagesMenu.Images.Count - 1);
            // OnAction opens the group form only when the one selected object is a server, and
            // passes that server to the form as the parent.
            BarItemNewGroupConnection.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbGroupConnection));
            BarItemNewGroupConnection.ItemClick += BarMenuItemClick;
            // RegBarGroupItemLink ties this link to the previous group head.
            RegBarGroupItemLink(linkBarItemNewSystemNode, MenuBar.ItemLinks.Insert(pos, BarItemNewGroupConnection));
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemNewGroupConnection));
            pos++;
            #endregion

            #region BarItemNewEquip
            ImagesMenu.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewEquip = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить прибор", ImagesMenu.Images.Count - 1);
            // With a server or group focused, OnAction opens the new-equipment form for it; with a
            // gateway-type equipment item focused, that item is passed as GateWayEquip; other
            // equipment types open nothing.
            BarItemNewEquip.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquip));
            BarItemNewEquip.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNode, MenuBar.ItemLinks.Insert(pos, BarItemNewEquip));
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemNewEquip));
            pos++;
            #endregion

            #region BarItemNewSymbolSchemeArch
            ImagesMenu.InsertImage(Properties.Resources.SymbolSchemaArch_16x16, "SymbolSchemaArch_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewSymbolSchemeArch = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить мнемосхему архивных параметров", ImagesMenu.Images.Count - 1);
            // Carries the same DbSymbolScheme type as the group symbol-scheme item further down,
            // so both reach SymbolSchemeHelper.OpenEditor with the whole selection in OnAction.
            BarItemNewSymbolSchemeArch.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbSymbolScheme));
            BarItemNewSymbolSchemeArch.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNode, MenuBar.ItemLinks.Insert(pos, BarItemNewSymbolSchemeArch));
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemNewSymbolSchemeArch));
            pos++;
            #endregion

            #region BarSubItemViewReport
            ImagesMenu.InsertImage(Properties.Resources.Report_16x16, "Report_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarSubItemViewReport = new DevExpress.XtraBars.BarSubItem(BarManager, "Сформировать отчет", ImagesMenu.Images.Count - 1);
            BarSubItemViewReport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // The view-report submenu becomes the new group head in both menus. The popup link is
            // also kept in link to change its paint style, so the popup shows caption and glyph
            // while the bar keeps CaptionInMenu.
            linkBarItemNewSystemNode = MenuBar.ItemLinks.Insert(pos, BarSubItemViewReport);
            linkBarItemNewSystemNodePopup = link = MenuPopup.ItemLinks.Insert(pos, BarSubItemViewReport);
            link.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            // One child button per report type; only EquipReport is listed. No image is inserted
            // inside the loop, so each child reuses the submenu icon at Count - 1. The settings
            // carry true here and false in the make-reports loop below, which is the only
            // difference between the two actions.
            foreach (var reportType in new[] { ReportTypeEnum.EquipReport })
            {
                var barItemViewReport = new DevExpress.XtraBars.BarButtonItem(BarManager, VspCommonHelper.GetDescription(reportType), ImagesMenu.Images.Count - 1);
                barItemViewReport.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, true));
                barItemViewReport.ItemClick += BarMenuItemClick;
                BarSubItemViewReport.ItemLinks.Add(barItemViewReport);
                BarItemsViewReport[reportType] = barItemViewReport;
            }
            // The submenu takes one slot in each menu, however many children it holds.
            pos++;
            #endregion

            #region BarSubItemMakeReports
            ImagesMenu.InsertImage(Properties.Resources.EquipType_MakeReports_16x16, "EquipType_MakeReports_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarSubItemMakeReports = new DevExpress.XtraBars.BarSubItem(BarManager, "Сформировать отчеты", ImagesMenu.Images.Count - 1);
            BarSubItemMakeReports.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // The make-reports submenu is tied to the view-report head in both menus, and its
            // popup link gets the same caption-and-glyph style.
            RegBarGroupItemLink(linkBarItemNewSystemNode, MenuBar.ItemLinks.Insert(pos, BarSubItemMakeReports));
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, link = MenuPopup.ItemLinks.Insert(pos, BarSubItemMakeReports));
            link.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            foreach (var reportType in new[] { ReportTypeEnum.EquipReport })
            {
                var barItemMakeReport = new DevExpress.XtraBars.BarButtonItem(BarManager, VspCommonHelper.GetDescription(reportType), ImagesMenu.Images.Count - 1);
                barItemMakeReport.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, false));
                barItemMakeReport.ItemClick += BarMenuItemClick;
                BarSubItemMakeReports.ItemLinks.Add(barItemMakeReport);
                BarItemsMakeReports[reportType] = barItemMakeReport;
            }
            pos++;
            #endregion

            #region BarItemReportFiles
            ImagesMenu.InsertImage(Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemReportFiles = new DevExpress.XtraBars.BarButtonItem(BarManager, "Сформированные отчеты", ImagesMenu.Images.Count - 1);
            // OnAction shows the report files only when the selection yields at least one
            // equipment id, and returns in either case.
            BarItemReportFiles.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormReportFiles));
            BarItemReportFiles.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNode, MenuBar.ItemLinks.Insert(pos, BarItemReportFiles));
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemReportFiles));
            pos++;
            #endregion

            #region BarItemPollData
            ImagesMenu.InsertImage(Properties.Resources.PollData_16x16, "PollData_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // Here the icon index is looked up by the key just given to InsertImage instead of
            // Count - 1; both name the image inserted on the line above.
            BarItemPollData = new DevExpress.XtraBars.BarButtonItem(BarManager, "Выполнить сбор и рассылку данных", ImagesMenu.Images.IndexOf(ImagesMenu.Images["PollData_16x16"]));
            BarItemPollData.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormPollData));
            BarItemPollData.ItemClick += BarMenuItemClick;
            // Poll data starts the next group in both menus; both link variables now point at its
            // links.
            linkBarItemNewSystemNode = MenuBar.ItemLinks.Insert(pos, BarItemPollData);
            linkBarItemNewSystemNodePopup = MenuPopup.ItemLinks.Insert(pos, BarItemPollData);
            pos++;
            #endregion

            #region BarItemShowPollData
            ImagesMenu.InsertImage(Properties.Resources.Set_ParamArchive, "ParamArchive_Set_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemShowPollData = new DevExpress.XtraBars.BarButtonItem(BarManager, "Просмотр собранных данных", ImagesMenu.Images.IndexOf(ImagesMenu.Images["ParamArchive_Set_16x16"]));
            BarItemShowPollData.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormPollDataView));
            BarItemShowPollData.ItemClick += BarMenuItemClick;
            // Shown in the popup only and tied to the poll-data group. OnAction opens the
            // collected-data view for the focused object.
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemShowPollData));
            pos++;
            #endregion

            #region BarItemReadArchive
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ReadArchive_16x16, "EquipType_ReadArchive_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemReadArchive = new DevExpress.XtraBars.BarButtonItem(BarManager, "Выполнить чтение архивов", ImagesMenu.Images.Count - 1);
            BarItemReadArchive.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSetArchive));
            BarItemReadArchive.ItemClick += BarMenuItemClick;
            // Popup only; the read-archive link becomes the popup group head, while the bar keeps
            // poll data as its last head.
            linkBarItemNewSystemNodePopup = MenuPopup.ItemLinks.Insert(pos, BarItemReadArchive);
            pos++;
            #endregion

            // The analysis submenu goes in at pos, and pos moves on only after its two children
            // are added, so the submenu takes one popup slot. It has no action of its own;
            // OnSelectionChanged sets its visibility from its children.
            ImagesMenu.InsertImage(Properties.Resources.Menu_Analysis_16x16, "Menu_Analysis_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarAnalysisMenu = new DevExpress.XtraBars.BarSubItem(
                BarManager,
                "Анализ"
                , ImagesMenu.Images.IndexOf(ImagesMenu.Images["Menu_Analysis_16x16"])
            );
            MenuPopup.ItemLinks.Insert(pos, BarAnalysisMenu);

            #region BarItemAnalysisEquipCustomizing
            ImagesMenu.InsertImage(Properties.Resources.Menu_Analysis_EquipCustomizing_16x16, "Menu_Analysis_EquipCustomizing_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemAnalysisEquipCustomizing = new DevExpress.XtraBars.BarButtonItem(BarManager, "Анализ настроечных параметров прибора", ImagesMenu.Images.Count - 1);
            BarItemAnalysisEquipCustomizing.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisEquipCustomizing));
            BarItemAnalysisEquipCustomizing.ItemClick += BarMenuItemClick;
            BarAnalysisMenu.ItemLinks.Add(BarItemAnalysisEquipCustomizing);
            #endregion
            #region BarItemAnalysisEquipCustomizings
            // No image is inserted for this item, so Count - 1 still names the single-item
            // analysis icon and both analysis items share it.
            BarItemAnalysisEquipCustomizings = new DevExpress.XtraBars.BarButtonItem(BarManager, "Анализ настроечных параметров приборов", ImagesMenu.Images.Count - 1);
            BarItemAnalysisEquipCustomizings.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisEquipCustomizings));
            BarItemAnalysisEquipCustomizings.ItemClick += BarMenuItemClick;
            BarAnalysisMenu.ItemLinks.Add(BarItemAnalysisEquipCustomizings);
            #endregion
            pos++;

            #region BarItemSet
            ImagesMenu.InsertImage(Properties.Resources.EquipType_Set_16x16, "EquipType_Set_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemSet = new DevExpress.XtraBars.BarButtonItem(BarManager, "Наборы", ImagesMenu.Images.Count - 1);
            // Opens the sets form for the focused object. Popup only; it becomes the popup group
            // head for the set and symbol-scheme items that follow.
            BarItemSet.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormEquipSets));
            BarItemSet.ItemClick += BarMenuItemClick;
            linkBarItemNewSystemNodePopup = MenuPopup.ItemLinks.Insert(pos, BarItemSet);
            pos++;
            #endregion
            #region BarItemNewSetGroup
            ImagesMenu.InsertImage(Properties.Resources.EquipType_SetGroup_16x16, "EquipType_SetGroup_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewSetGroup = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить набор на группу приборов", ImagesMenu.Images.Count - 1);
            // Carries DbSet as an ItemNew type, so OnAction opens a new set form with the whole
            // selection and SetTypeEnum.Allow.
            BarItemNewSetGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbSet));
            BarItemNewSetGroup.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemNewSetGroup));
            pos++;
            #endregion
            #region BarItemSymbolScheme
            ImagesMenu.InsertImage(Properties.Resources.SymbolSchemaReal_16x16, "SymbolSchemaReal_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemSymbolScheme = new DevExpress.XtraBars.BarButtonItem(BarManager, "Мнемосхемы", ImagesMenu.Images.Count - 1);
            // Opens the symbol-scheme list for the focused object only, so it needs exactly one
            // selected object.
            BarItemSymbolScheme.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormEquipSymbolSchemes));
            BarItemSymbolScheme.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemSymbolScheme));
            pos++;
            #endregion
            #region BarItemNewSymbolSchemeGroup
            ImagesMenu.InsertImage(Properties.Resources.SymbolSchemaGroup_16_16, "SymbolSchemaGroup_16_16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewSymbolSchemeGroup = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить мнемосхему на группу приборов", ImagesMenu.Images.Count - 1);
            BarItemNewSymbolSchemeGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbSymbolScheme));
            BarItemNewSymbolSchemeGroup.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemNewSymbolSchemeGroup));
            pos++;
            #endregion

            #region BarItemSystemMessageStatus
            // System message status starts the next popup group, and the notifications and message
            // log items are tied to it. All three get the selection, turned into
            // SystemMessageShowObject values, in OnAction.
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem(BarManager, "Состояние", ImagesMenu.Images.Count - 1);
            BarItemSystemMessageStatus.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageStatus));
            BarItemSystemMessageStatus.ItemClick += BarMenuItemClick;
            linkBarItemNewSystemNodePopup = MenuPopup.ItemLinks.Insert(pos, BarItemSystemMessageStatus);
            pos++;
            #endregion
            #region BarItemSystemMessageUser
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessage_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemSystemMessageUser = new DevExpress.XtraBars.BarButtonItem(BarManager, "Уведомления", ImagesMenu.Images.Count - 1);
            BarItemSystemMessageUser.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageUser));
            BarItemSystemMessageUser.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemSystemMessageUser));
            pos++;
            #endregion
            #region BarItemSystemMessage
            ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemSystemMessage = new DevExpress.XtraBars.BarButtonItem(BarManager, "Журнал сообщений", ImagesMenu.Images.Count - 1);
            BarItemSystemMessage.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessage));
            BarItemSystemMessage.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, MenuPopup.ItemLinks.Insert(pos, BarItemSystemMessage));
            pos++;
            #endregion

            #region BarServiceMenu
            // Submenu without an icon placed at the current popup position. pos is not advanced
            // after it, so the group operations menu, when built, goes after it once its own pos++
            // has run.
            BarServiceMenu = new DevExpress.XtraBars.BarSubItem(BarManager, "Дополнительно");
            MenuPopup.ItemLinks.Insert(pos, BarServiceMenu);
            #endregion
            #region BarServiceSetAssvControl
            // Adapter control submenu holding the on and off buttons; both carry command strings
            // rather than types and share one case in OnAction.
            BarServiceSetAssvControl = new DevExpress.XtraBars.BarSubItem(BarManager, "Контроль и расписание адаптера");
            BarServiceMenu.ItemLinks.Add(BarServiceSetAssvControl);

            #region BarServiceSetAssvControlOn
            BarServiceSetAssvControlOn = new DevExpress.XtraBars.BarButtonItem(BarManager, "Включить");
            BarServiceSetAssvControlOn.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_SetAssvControlOn);
            BarServiceSetAssvControlOn.ItemClick += BarMenuItemClick;
            BarServiceSetAssvControl.ItemLinks.Add(BarServiceSetAssvControlOn);
            #endregion
            #region BarServiceSetAssvControlOff
            BarServiceSetAssvControlOff = new DevExpress.XtraBars.BarButtonItem(BarManager, "Выключить");
            BarServiceSetAssvControlOff.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_SetAssvControlOff);
            BarServiceSetAssvControlOff.ItemClick += BarMenuItemClick;
            BarServiceSetAssvControl.ItemLinks.Add(BarServiceSetAssvControlOff);
            #endregion
            #endregion
            #region BarServiceChangeAssvSettings
            ImagesMenu.InsertImage(Properties.Resources.Menu_Assv_16x16, "Menu_Assv_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // Uses the adapter icon; OnAction starts the adapter setup tool only for modem
            // connection types and does nothing for other groups.
            BarServiceChangeAssvSettings = new DevExpress.XtraBars.BarButtonItem(BarManager, "Дистанционная настройка адаптера", ImagesMenu.Images.Count - 1);
            BarServiceChangeAssvSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_ChangeAssvSettings);
            BarServiceChangeAssvSettings.ItemClick += BarMenuItemClick;
            BarServiceMenu.ItemLinks.Add(BarServiceChangeAssvSettings);
            #endregion
            #region BarServiceChangeAdressAssvSettings
            BarServiceChangeAdressAssvSettings = new DevExpress.XtraBars.BarButtonItem(BarManager, "Смена адреса сервера в адаптере");
            // OnAction opens the address dialog first and, when it is not cancelled and SMS
            // sending is configured, the address change form.
            BarServiceChangeAdressAssvSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_ChangeAssvAdress);
            BarServiceChangeAdressAssvSettings.ItemClick += BarMenuItemClick;
            BarServiceMenu.ItemLinks.Add(BarServiceChangeAdressAssvSettings);
            #endregion
            #region BarServiceSetAutoRequest
            // Auto-request submenu with on and off buttons; OnSelectionChanged shows it only for a
            // single equipment item whose type allows polling.
            BarServiceSetAutoRequest = new DevExpress.XtraBars.BarSubItem(BarManager, "Автовызов");
            BarServiceMenu.ItemLinks.Add(BarServiceSetAutoRequest);

            #region BarServiceSetAutoRequestOn
            BarServiceSetAutoRequestOn = new DevExpress.XtraBars.BarButtonItem(BarManager, "Включить");
            BarServiceSetAutoRequestOn.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_SetAutoRequestOn);
            BarServiceSetAutoRequestOn.ItemClick += BarMenuItemClick;
            BarServiceSetAutoRequest.ItemLinks.Add(BarServiceSetAutoRequestOn);
            #endregion
            #region BarServiceSetAutoRequestOff
            BarServiceSetAutoRequestOff = new DevExpress.XtraBars.BarButtonItem(BarManager, "Отключить");
            BarServiceSetAutoRequestOff.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_SetAutoRequestOff);
            BarServiceSetAutoRequestOff.ItemClick += BarMenuItemClick;
            BarServiceSetAutoRequest.ItemLinks.Add(BarServiceSetAutoRequestOff);
            #endregion
            #endregion
            #region BarServiceDeletePresentData
            // Offered only for a single equipment item whose type has archives, and only with the
            // EquipModify right.
            BarServiceDeletePresentData = new DevExpress.XtraBars.BarButtonItem(BarManager, "Выполнить пересчет приведенных данных");
            BarServiceDeletePresentData.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_DeletePresentData);
            BarServiceDeletePresentData.ItemClick += BarMenuItemClick;
            BarServiceMenu.ItemLinks.Add(BarServiceDeletePresentData);
            #endregion
            #region BarServiceMakeEquipOnce
            // The insert position is stored in ImageTreeIndexOfMakeEquipOnce in the same
            // expression, and Count - 1 on the next line names that same image.
            ImagesMenu.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipOnce = ImagesMenu.Images.Count);
            BarServiceMakeEquipOnce = new DevExpress.XtraBars.BarButtonItem(BarManager, "Преобразовать в одиночный прибор", ImagesMenu.Images.Count - 1);
            BarServiceMakeEquipOnce.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_MakeEquipOnce);
            BarServiceMakeEquipOnce.ItemClick += BarMenuItemClick;
            // The make-once link becomes the group head inside the service menu, and the
            // make-group link below is tied to it.
            linkBarItemNewSystemNodePopup = BarServiceMenu.ItemLinks.Add(BarServiceMakeEquipOnce);
            #endregion
            #region BarServiceMakeEquipGroup
            ImagesMenu.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
            BarServiceMakeEquipGroup = new DevExpress.XtraBars.BarButtonItem(BarManager, "Преобразовать в группу приборов", ImagesMenu.Images.Count - 1);
            BarServiceMakeEquipGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_MakeEquipGroup);
            BarServiceMakeEquipGroup.ItemClick += BarMenuItemClick;
            RegBarGroupItemLink(linkBarItemNewSystemNodePopup, BarServiceMenu.ItemLinks.Add(BarServiceMakeEquipGroup));
            #endregion

            #region Групповые операции
            // Built only when at least one group-operation feature is on; otherwise
            // BarGroupOperationsMenu and the items below stay null, which OnSelectionChanged
            // checks before using them.
            if (VspFeatures.Client.GroupOperations.Equip.Enabled || VspFeatures.Client.GroupOperations.GroupConnection.Enabled)
            {
                pos++;

                #region BarGroupOperationsMenu
                BarGroupOperationsMenu = new DevExpress.XtraBars.BarSubItem(
                    BarManager
                    , "Групповые операции"
                );
                MenuPopup.ItemLinks.Insert(pos, BarGroupOperationsMenu);
                #endregion

                #region BarEquipGroupOpColdWater
                ImagesMenu.InsertImage(Properties.Resources.water, "water", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                // CreateGroupOperationMenuButtonItem is given the parent submenu, the operation,
                // and in some calls a caption and an image index; several calls below pass no
                // caption or no image. OnAction sends a GroupOperationEnum user object to
                // HandleEquipGroupOperation.
                BarEquipGroupOpColdWater = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipColdWater, "Рассылка параметров холодной воды", ImagesMenu.Images.Count - 1);
                #endregion
                #region BarEquipGroupOpCustomProperties
                ImagesMenu.InsertImage(Properties.Resources.Menu_CustomProperty_16x16, "Menu_CustomProperty_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpCustomProperties = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipCustomProperties, "Пользовательские параметры", ImagesMenu.Images.Count - 1);
                #endregion
                #region BarEquipGroupOpReportCollection
                ImagesMenu.InsertImage(Properties.Resources.Report_16x16, "Report_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpReportCollection = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipReportCollection, "Список отчетных форм", ImagesMenu.Images.Count - 1);
                #endregion
                #region BarEquipGroupOpReportTime
                ImagesMenu.InsertImage(Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpReportTime = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipReportTime, ImagesMenu.Images.Count - 1);
                #endregion
                #region BarEquipGroupOpReportParameters
                ImagesMenu.InsertImage(Properties.Resources.ReportParameters_16x16, "ReportParameters_16x16", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpReportParameters = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipReportParameters, ImagesMenu.Images.Count - 1);
                #endregion

                #region BarEquipGroupOpPollDataModeSwitcher
                ImagesMenu.InsertImage(Properties.Resources.Equip_PollData, "Equip_PollData", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpPollDataModeSwitcher = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipPollDataModeSwitcher, ImagesMenu.Images.Count - 1);
                #endregion
                #region BarEquipGroupOpPollDataParameters
                ImagesMenu.InsertImage(Properties.Resources.Equip_Settings, "Equip_Settings", typeof(Properties.Resources), ImageTreeIndexOfMakeEquipGroup = ImagesMenu.Images.Count);
                BarEquipGroupOpPollDataParameters = CreateGroupOperationMenuButtonItem(BarGroupOperationsMenu, GroupOperationEnum.EquipPollDataParameters, ImagesMenu.Images.Count - 1);
                #endregion

                // The report items and then the poll-data items are passed to
                // UIHelpers.SetBeginGroupForLinks, which splits the equipment operations into
                // blocks.
                UIHelpers.SetBeginGroupForLinks(BarEquipGroupOpReportCollection, BarEquipGroupOpReportTime, BarEquipGroupOpReportParameters);
                UIHelpers.SetBeginGroupForLinks(BarEquipGroupOpPollDataModeSwitcher, BarEquipGroupOpPollDataParameters);

                // The connection-group submenu sits inside the group operations menu and is
                // created only for its own feature flag, so it can be null while the outer menu
                // exists.
                if (VspFeatures.Client.GroupOperations.GroupConnection.Enabled)
                {
                    #region BarConnectionGroupOpMenu
                    BarConnectionGroupOpMenu = new DevExpress.XtraBars.BarSubItem(
                        BarManager
                        , "Группы подключения"
                    );
                    BarGroupOperationsMenu.ItemLinks.Add(BarConnectionGroupOpMenu);
                    UIHelpers.SetBeginGroupForLinks(BarConnectionGroupOpMenu);
                    #endregion

                    #region BarConnectionGroupOpTimeout
                    // These operation items get neither caption nor image arguments.
                    BarConnectionGroupOpTimeout = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupTimeout);
                    #endregion
                    #region BarConnectionGroupOpTimeoutForLoRa
                    BarConnectionGroupOpTimeoutForLoRa = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupTimeoutForLoRa);
                    #endregion
                    #region BarConnectionGroupOpForcedDisconnect
                    BarConnectionGroupOpForcedDisconnect = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupForcedDisconnect);
                    #endregion

                    #region BarConnectionGroupOpCallModeModem
                    BarConnectionGroupOpCallModeModem = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupCallModeModem);
                    #endregion
                    #region BarConnectionGroupOpCallModeVoIP
                    BarConnectionGroupOpCallModeVoIP = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupCallModeVoIP);
                    #endregion
                    #region BarConnectionGroupOpCallModeSMS
                    BarConnectionGroupOpCallModeSMS = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupCallModeSMS);
                    #endregion
                    #region BarConnectionGroupOpCallModeNoCall
                    BarConnectionGroupOpCallModeNoCall = CreateGroupOperationMenuButtonItem(BarConnectionGroupOpMenu, GroupOperationEnum.ConnectionGroupCallModeNoCall);
                    #endregion

                    // The four call-mode items are passed together to set them apart from the
                    // timeout and disconnect items.
                    UIHelpers.SetBeginGroupForLinks(
                        BarConnectionGroupOpCallModeModem,
                        BarConnectionGroupOpCallModeVoIP,
                        BarConnectionGroupOpCallModeSMS,
                        BarConnectionGroupOpCallModeNoCall
                    );
                }
            }
            #endregion

            // These links begin new groups in the menus.
            var barItems = new List<DevExpress.XtraBars.BarItemLink>();
            barItems.AddRange(BarItemNewSystemNode.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarSubItemViewReport.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarItemPollData.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarItemReadArchive.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarAnalysisMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarItemOpen.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarItemSet.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarItemSystemMessageStatus.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarServiceMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarServiceSetAutoRequest.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarServiceDeletePresentData.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barItems.AddRange(BarServiceMakeEquipOnce.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            // The group operations menu also exists when only the connection feature is on, but it
            // starts a group only when the equipment feature is on; with both off the menu is
            // null, and this test keeps it out of the list.
            if (VspFeatures.Client.GroupOperations.Equip.Enabled)
            {
                barItems.AddRange(BarGroupOperationsMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            }

            // BeginGroup is set on every link of each listed item, in the bar and in the popup
            // alike, including the base class's Open item.
            foreach (var barItem in barItems)
            {
                barItem.BeginGroup = true;
            }
            #endregion

            // 5 is the EquipType_Set_16x16 slot in the imagesTree order of the designer; its
            // shortcut-overlay version is added at the end of the list.
            ImageTreeIndexOfSet = 5;
            imagesTree.InsertImage(
                IconHelper.GetImageWithShortcut_16x16(global::ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16)
                , "EquipType_Set_16x16_Shortcut"
                , (Type)null
                , ImageTreeIndexOfSetShortCut = imagesTree.Images.Count
            );

            // Rank order matters: it is the sort order of different node types in
            // CompareNodeValues.
            nodeTypeOrders.Add(typeof(ObjectRoot), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbSystemNode), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbGroupConnection), nodeTypeOrders.Count);
            nodeTypeOrders.Add(typeof(DbEquip), nodeTypeOrders.Count);

            // Example: the lists folder ranks 0 and the servers folder 1, so under ascending order
            // the lists folder comes first.
            nodeValueOrders.Add(Object_EquipLists, nodeValueOrders.Count);
            nodeValueOrders.Add(Object_SystemNodes, nodeValueOrders.Count);

            // Lets the base class drop empty nodes; OnRemoveEmptyNode below is this class's answer
            // for a given node.
            RemoveEmptyNodes = true;

            // The custom sort mode sends ordering to TreeListControl_CompareNodeValues, and the
            // ascending order turns it on; AllowSort false keeps users from changing that order
            // from the column header.
            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.SortOrder = SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            ColumnNote = TreeListControl.Columns.Add();
            ColumnNote.Name = "ColumnNote";
            ColumnNote.Caption = "Примечание";
            ColumnNote.Visible = true;
            ColumnNote.OptionsColumn.AllowSort = false;
            ColumnNote.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            // Hidden and kept out of the customization form, so users cannot show it; it only
            // stores a per-node flag for the cell style handler.
            ColumnNotConfirm = TreeListControl.Columns.Add();
            ColumnNotConfirm.Name = "ColumnNotConfirm";
            ColumnNotConfirm.Visible = false;
            ColumnNotConfirm.OptionsColumn.AllowSort = false;
            ColumnNotConfirm.OptionsColumn.AllowMoveToCustomizationForm = false;
            ColumnNotConfirm.OptionsColumn.ShowInCustomizationForm = false;
            ColumnNotConfirm.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;

            // AutoWidth off lets BestFitColumns in OnLoadData size the columns to their text, and
            // MultiSelect lets users select several nodes, which the drag, cut, delete, report and
            // group-operation paths work on.
            TreeListControl.OptionsView.AutoWidth = false;
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;
            TreeListControl.OptionsSelection.MultiSelect = true;
            TreeListControl.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(TreeListControl_CompareNodeValues);

            // Multiple-node dragging is enabled, but TreeListControl_BeforeDragNode cancels the
            // built-in drag and starts its own, so drops go through the DragOver and DragDrop
            // handlers.
            TreeListControl.OptionsBehavior.DragNodes = DevExpress.XtraTreeList.DragNodesMode.Multiple;
            TreeListControl.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(TreeListControl_BeforeDragNode);
            TreeListControl.DragOver += new DragEventHandler(TreeListControl_DragOver);
            TreeListControl.DragDrop += new DragEventHandler(TreeListControl_DragDrop);
            TreeListControl.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(TreeListControl_CalcNodeDragImageIndex);
            TreeListControl.CalcNode += TreeListControl_CalcNode;
            TreeListControl.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(TreeListControl_NodeCellStyle);
            TreeListControl.KeyDown += new KeyEventHandler(TreeListControl_KeyDown);
        }
        /// <summary>
        /// Names of nodes whose status has unconfirmed messages are drawn in the not-confirmed text
        /// colour.
        /// </summary>
        private void TreeListControl_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            // The -100000 id is left unstyled, as the code checks it before anything else.
            if (e.Node.Id == -100000)
            {
                return;
            }
            // Only the name cell gets the colour; the note column keeps its normal look.
            if (e.Column != ColumnName)
            {
                return;
            }
            // GetValue gives null for a node whose flag was never filled, and ?? turns that into
            // false, so such names keep the default colour.
            if ((bool)(e.Node.GetValue(ColumnNotConfirm) ?? false))
            {
                e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
            }
        }
        /// <summary>
        /// With a filter or picking mode on, only equipment is matched by the filter, and
        /// containers show only when they have a visible child; with neither on, Unknown leaves the
        /// choice to the base class.
        /// </summary>
        protected override VspTreeListNodeVisibleEnum OnVisibleNode(TreeListNode node, bool isFitFilter)
        {
            // Example: with a filter that accepts E2 but not E1 in group G, E1 is hidden, E2 is
            // shown, and G, its server and the servers folder stay visible through their visible
            // child; an equipment list node is hidden.
            if ((Filter is not null) || (GettingMode != VspDataControlGettingModeEnum.None))
            {
                if (node.Tag is DbEquip)
                {
                    if (Filter is not null)
                    {
                        if (Filter.AllowObject((DbEquip)node.Tag!))
                        {
                            return VspTreeListNodeVisibleEnum.Show;
                        }
                        else
                        {
                            return VspTreeListNodeVisibleEnum.Hide;
                        }
                    }
                    else
                    {
                        return VspTreeListNodeVisibleEnum.Show;
                    }
                }
                else if (node.Tag is ObjectRoot
                    || node.Tag is DbSystemNode
                    || node.Tag is DbGroupConnection)
                {
                    return VspTreeListNodeVisibleEnum.ShowIfHasVisibleChildren;
                }
                else
                {
                    return VspTreeListNodeVisibleEnum.Hide;
                }
            }
            else
            {
                return VspTreeListNodeVisibleEnum.Unknown;
            }
        }

        // Отключает появление "егета" при перетаскивании
        private void TreeListControl_CalcNodeDragImageIndex(object sender, DevExpress.XtraTreeList.CalcNodeDragImageIndexEventArgs e)
        {
            e.ImageIndex = -1;
        }

        /// <summary>
        /// Ctrl+X only remembers the selection and changes nothing in the tree; Ctrl+V applies it
        /// to the focused node through the same path as a drop, with confirmation. The remembered
        /// data is cleared after any paste attempt, so a second Ctrl+V does nothing.
        /// </summary>
        private void TreeListControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Cut and paste are turned off while the control is used to pick objects.
            if (GettingMode != VspDataControlGettingModeEnum.None)
            {
                return;
            }

            // An empty selection clears an earlier cut, so a later Ctrl+V does nothing.
            if (e.Control && e.KeyCode == Keys.X)
            {
                var selectedObjects = GetSelectedObjects();
                if ((selectedObjects != null) && (selectedObjects.Length > 0))
                {
                    CutData = new VspSelectedData(selectedObjects);
                }
                else
                {
                    CutData = null;
                }
            }
            else if (e.Control && e.KeyCode == Keys.V && CutData != null)
            {
                // The focused node's object is the paste target; with nothing focused
                // DragOverAndDrop returns None, and the cut is still cleared below.
                var focusedObject = GetFocusedObject();
                // The pasted objects are selected again only when the move or open was accepted.
                if (DragOverAndDrop(CutData, focusedObject, isDrop: true) != DragDropEffects.None)
                {
                    SetSelectedObjects(CutData.Objects.Cast<object>().ToArray());
                }
                CutData = null;
            }
        }
        /// <summary>
        /// The tree's own node dragging is cancelled, and a custom drag of the whole
        /// multi-selection is started instead, so DragOver and DragDrop get a VspDragObject.
        /// </summary>
        private void TreeListControl_BeforeDragNode(object sender, DevExpress.XtraTreeList.BeforeDragNodeEventArgs e)
        {
            // Set before the picking-mode test, so the built-in drag is cancelled on every call,
            // and in picking mode no drag starts at all.
            e.CanDrag = false;
            if (GettingMode != VspDataControlGettingModeEnum.None)
            {
                return;
            }
            var selectedObjects = GetSelectedObjects();
            if ((selectedObjects != null) && (selectedObjects.Length > 0))
            {
                var dragData = new VspSelectedData(selectedObjects);
                // All effects are allowed at the start; DragOver narrows them to Copy, Move or
                // None for the node under the cursor.
                DoDragDrop(new VspDragObject(this, dragData), DragDropEffects.All);
            }
        }

        /// <summary>
        /// Only the effect is computed here; isDrop is false, so nothing is changed while the
        /// cursor moves.
        /// </summary>
        private void TreeListControl_DragOver(object sender, DragEventArgs e)
        {
            var dragObject = VspDragObject.GetData(e.Data);
            // e.X and e.Y are screen coordinates, so they are turned into client coordinates
            // before the hit test; a point over no node gives null and the None effect below.
            var srcObject = TreeListControl.CalcHitInfo(TreeListControl!.PointToClient(new System.Drawing.Point(e.X, e.Y))).Node;

            // Data dragged from elsewhere that is not a VspSelectedData gives null here and also
            // ends as None.
            var dragData = dragObject?.DragObject! as VspSelectedData;
            if (dragData != null && srcObject != null && srcObject.Tag != null)
            {
                e.Effect = DragOverAndDrop(dragData, srcObject.Tag, isDrop: false);
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Carries out the drop with the same rules DragOver used; the effect DragOverAndDrop
        /// returns is not needed here.
        /// </summary>
        private void TreeListControl_DragDrop(object sender, DragEventArgs e)
        {
            var dragObject = VspDragObject.GetData(e.Data);
            var srcObject = TreeListControl.CalcHitInfo(TreeListControl!.PointToClient(new System.Drawing.Point(e.X, e.Y))).Node;

            var dragData = dragObject?.DragObject! as VspSelectedData;
            if (dragData != null)
            {
                // Only business objects are drop targets; root folder nodes are ignored.
                if (srcObject.Tag is XPBaseObject)
                {
                    DragOverAndDrop(dragData, (XPBaseObject)srcObject.Tag!, isDrop: true);
                }
            }
        }
        /// <summary>
        /// Shared by drag-over, drag-drop and Ctrl+V paste: with isDrop false it only reports the
        /// effect to show, with isDrop true it also performs the change. Copy means an equipment
        /// item that has no group connection is opened in the equipment form with the drop target
        /// as its parent, and Move means a batch move committed in a new unit of work after the
        /// user confirms.
        /// </summary>
        private DragDropEffects DragOverAndDrop(VspSelectedData dragData, object parentObj, bool isDrop)
        {
            // Ctrl+V can pass a null focused object, so both null cases give None before any type
            // test.
            if ((dragData == null) || (parentObj == null))
            {
                return DragDropEffects.None;
            }

            // A target already marked deleted in its session accepts nothing.
            if ((parentObj is XPBaseObject) && ((XPBaseObject)parentObj).IsDeleted)
            {
                return DragDropEffects.None;
            }

            // One right, GroupConnectionModify, gates every target kind, including moving
            // equipment under other equipment.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.GroupConnectionModify))
            {
                return DragDropEffects.None;
            }

            // Dropping on a server: equipment without a group connection goes to the equipment
            // form; otherwise a set of group connections is moved to this server.
            if (parentObj is DbSystemNode parentSystemNode)
            {
                // This single-equipment branch is tested first, so a lone equipment item without a
                // connection never reaches the group-move branch below.
                if ((dragData.SingleObject is DbEquip)
                    && (((DbEquip)dragData.SingleObject!).GroupConnectionId == null))
                {
                    // e here is the dragged equipment. A null type maker, or a type that
                    // AllowEquipType refuses under this target, stops the drop; because the
                    // else-if below is then not tried, the result is the None at the end of the
                    // method.
                    var e = (DbEquip)dragData.SingleObject!;
                    var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)e.EquipTypeId.Code);
                    if (equipTypeMaker != null
                        && EquipTypeHelper.AllowAddEquip(parentObj)
                        && EquipTypeHelper.AllowEquipType(equipTypeMaker, parentObj)
                    )
                    {
                        if (isDrop)
                        {
                            // The form opens in modify mode for the dragged item with the target
                            // as parent; the change itself is left to that form, and Copy only
                            // picks the cursor and the return value.
                            OpenForm<VspFormEquip, DbEquip>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, dragData.SingleObject!, parentObj);
                        }
                        return DragDropEffects.Copy;
                    }
                }
                else if (dragData.EquipDragData!.DragType == EquipDragData.DragTypeEnum.Groups
                    && EquipTypeHelper.AllowAddEquip(parentObj)
                    && dragData.EquipDragData.Groups.Length != 0
                    && dragData.EquipDragData.Groups.All(it => !it!.IsDeleted && (it.SystemNodeId != parentSystemNode))
                )
                {
                    if (isDrop)
                    {
                        // On Cancel nothing is written, and the code still goes on to the Move
                        // return after this if.
                        if (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Переместить объекты?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            using (var session = VspClient.Default.CreateUnitOfWork())
                            {
                                // Target and groups are loaded again in a fresh unit of work, so
                                // changes are made and committed apart from the control's own
                                // Session.
                                var systemNode = session.GetObjectByKey<DbSystemNode>(parentSystemNode.Id);
                                // A return inside the using disposes the unit of work without
                                // CommitChanges, so nothing is saved when the target server is
                                // gone.
                                if (systemNode == null)
                                {
                                    return DragDropEffects.None;
                                }

                                var ids = dragData.EquipDragData.Groups.Select(it => it.Id).ToArray();
                                var tempGroups = session.GetObjectsByKeys<DbGroupConnection>(ids, true, true).ToArray();
                                // Fewer objects than keys means some were deleted or cannot be
                                // read since the drag began; the whole move is then dropped
                                // instead of moving part of it.
                                if (tempGroups.Length != ids.Length)
                                {
                                    return DragDropEffects.None;
                                }

                                foreach (var tempGroup in tempGroups)
                                {
                                    // SIP account, LoRa server, modem pool and modem are cleared
                                    // because they belong to the old server.
                                    tempGroup.SystemNodeId = systemNode;
                                    tempGroup.SipAccountId = null;
                                    tempGroup.LoRaServerId = null;
                                    tempGroup.ModemPoolId = null;
                                    tempGroup.ModemId = null;
                                }

                                // The "Redirect.RedirectEndpoint" property of each moved group is
                                // deleted in the same unit of work, so it is removed in the same
                                // commit as the move.
                                var tempGroupProperties = session.Query<DbGroupConnectionProperty>().Where(it => tempGroups.Contains(it.GroupConnectionId) && it.Name == "Redirect.RedirectEndpoint").ToArray();
                                // The deletes are made in the unit of work only; nothing reaches
                                // the database before the commit below.
                                VspCommonHelper.ForEach(tempGroupProperties, it => it.Delete());

                                // One commit writes the new server, the cleared links and the
                                // deleted properties together.
                                session.CommitChanges();
                            }
                        }
                    }
                    return DragDropEffects.Move;
                }
            }
            else if (parentObj is DbGroupConnection parentGroupConnection)
            {
                if ((dragData.SingleObject is DbEquip)
                    && (((DbEquip)dragData.SingleObject!).GroupConnectionId == null))
                {
                    var e = (DbEquip)dragData.SingleObject!;
                    var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)e.EquipTypeId.Code);
                    if (equipTypeMaker != null
                        && EquipTypeHelper.AllowAddEquip(parentObj)
                        && EquipTypeHelper.AllowEquipType(equipTypeMaker, parentObj)
                    )
                    {
                        if (isDrop)
                        {
                            OpenForm<VspFormEquip, DbEquip>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, dragData.SingleObject!, parentObj);
                        }
                        return DragDropEffects.Copy;
                    }
                }
                else if (dragData.EquipDragData!.DragType == EquipDragData.DragTypeEnum.Equips
                    && EquipTypeHelper.AllowAddEquip(parentObj)
                    && dragData.EquipDragData.Equips.Length != 0
                    && dragData.EquipDragData.Equips.All(it => !it!.IsDeleted && (it.GroupConnectionId != parentGroupConnection) || (it.EquipId?.GroupConnectionId == parentGroupConnection))
                )
                {
                    if (isDrop)
                    {
                        if (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Переместить объекты?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            using (var session = VspClient.Default.CreateUnitOfWork())
                            {
                                // The target group is loaded again in the new unit of work; if it
                                // is gone, the return disposes the session unsaved.
                                var groupConnection = session.GetObjectByKey<DbGroupConnection>(parentGroupConnection.Id);
                                if (groupConnection == null)
                                {
                                    return DragDropEffects.None;
                                }

                                var ids = dragData.EquipDragData.Equips.Select(it => it.Id).ToArray();
                                var tempEquips = session.GetObjectsByKeys<DbEquip>(ids, true, true).ToArray();
                                if (tempEquips.Length != ids.Length)
                                {
                                    return DragDropEffects.None;
                                }

                                // Example: dragging parent P with its sub-item C keeps C under P,
                                // because P is among tempEquips; dragging C alone moves it to the
                                // group and clears its parent.
                                foreach (var tempEquip in tempEquips)
                                {
                                    tempEquip.GroupConnectionId = groupConnection;
                                    // A sub-item keeps its parent equipment only when that parent
                                    // moves with it in the same batch; otherwise it becomes a
                                    // top-level item of the new group.
                                    if (tempEquip.EquipId != null)
                                    {
                                        if (!tempEquips.Contains(tempEquip.EquipId))
                                        {
                                            tempEquip.EquipId = null;
                                        }
                                    }
                                }

                                session.CommitChanges();
                            }
                        }
                    }
                    return DragDropEffects.Move;
                }
            }
            else if (parentObj is DbEquip parentEquip)
            {
                if ((dragData.SingleObject is DbEquip)
                    && (((DbEquip)dragData.SingleObject!).GroupConnectionId == null))
                {
                    var e = (DbEquip)dragData.SingleObject!;
                    var equipTypeMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)e.EquipTypeId.Code);
                    if (equipTypeMaker != null
                        && EquipTypeHelper.AllowAddEquip(parentObj)
                        && EquipTypeHelper.AllowEquipType(equipTypeMaker, parentObj)
                    )
                    {
                        if (isDrop)
                        {
                            OpenForm<VspFormEquip, DbEquip>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, dragData.SingleObject!, parentObj);
                        }
                        return DragDropEffects.Copy;
                    }
                }
                else if (dragData.EquipDragData!.DragType == EquipDragData.DragTypeEnum.Equips
                    && EquipTypeHelper.AllowAddEquip(parentObj)
                    && dragData.EquipDragData.Equips.Length != 0
                )
                {
                    // isOk turns false at the first failing item and the loop stops there, so the
                    // remaining items are not checked.
                    bool isOk = true;
                    foreach (var it in dragData.EquipDragData.Equips)
                    {
                        if (it.IsDeleted)
                        {
                            isOk = false;
                            break;
                        }
                        // Refuses items that are already children of the target and refuses the
                        // target itself, so an item can never become its own parent.
                        if (it.EquipId == parentEquip || it == parentEquip)
                        {
                            isOk = false;
                            break;
                        }
                        // Every dragged item's type must be allowed under the target; one failure
                        // blocks the whole batch.
                        if (!EquipTypeHelper.AllowEquipType(EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)it.EquipTypeId.Code), parentObj))
                        {
                            isOk = false;
                            break;
                        }
                    }

                    if (isOk)
                    {
                        if (isDrop)
                        {
                            if (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Переместить объекты?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                            {
                                using (var session = VspClient.Default.CreateUnitOfWork())
                                {
                                    // The target is loaded again in the fresh unit of work; its
                                    // group connection is then copied to every moved item.
                                    var equip = session.GetObjectByKey<DbEquip>(parentEquip.Id);
                                    if (equip == null)
                                    {
                                        return DragDropEffects.None;
                                    }

                                    var ids = dragData.EquipDragData.Equips.Select(it => it.Id).ToArray();
                                    // Fewer objects than keys ends the move with nothing saved, as
                                    // in the other two move branches.
                                    var tempEquips = session.GetObjectsByKeys<DbEquip>(ids, true, true).ToArray();
                                    if (tempEquips.Length != ids.Length)
                                    {
                                        return DragDropEffects.None;
                                    }

                                    foreach (var tempEquip in tempEquips)
                                    {
                                        // Sub-items take over the parent's group connection so
                                        // that parent and children stay in the same group.
                                        tempEquip.GroupConnectionId = equip.GroupConnectionId;
                                        // Example: moving E1 and E2 under P, which belongs to
                                        // group G, gives both of them the parent P and the group G
                                        // in one commit.
                                        tempEquip.EquipId = equip;
                                    }

                                    session.CommitChanges();
                                }
                            }
                        }
                        return DragDropEffects.Move;
                    }
                }
            }

            // Any other target, such as a root folder or an equipment list, accepts no drop.
            return DragDropEffects.None;
        }

        /// <summary>
        /// Sort order: nodes of different types follow nodeTypeOrders (root, server, group,
        /// equipment), and unknown types go last with Count as their rank. Nodes of the same type
        /// use nodeValueOrders when both are listed there, such as the two root folders; otherwise
        /// they compare by name, ignoring case.
        /// </summary>
        private void TreeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
        {
            // Tag! assumes every node carries a Tag. Types are compared exactly, so an object of a
            // derived type counts as a different type and goes to the rank table.
            if (e.Node1.Tag!.GetType() == e.Node2.Tag!.GetType())
            {
                if (nodeValueOrders.TryGetValue(e.Node1.Tag!, out var order1)
                    && nodeValueOrders.TryGetValue(e.Node2.Tag!, out var order2)
                )
                {
                    e.Result = order1.CompareTo(order2);
                }
                else
                {
                    // Example: two servers named "north" and "North 2" compare by name ignoring
                    // case, so "north" comes first in ascending order.
                    e.Result = StringHelper.CompareIC((string?)e.NodeValue1, (string?)e.NodeValue2);
                }
            }
            else
            {
                if (!nodeTypeOrders.TryGetValue(e.Node1.Tag!.GetType(), out var order1))
                {
                    // Example: an equipment list has no rank, so it gets Count, which is 4, and
                    // sorts after a server ranked 1.
                    order1 = nodeTypeOrders.Count;
                }
                if (!nodeTypeOrders.TryGetValue(e.Node2.Tag!.GetType(), out var order2))
                {
                    order2 = nodeTypeOrders.Count;
                }
                e.Result = order1.CompareTo(order2);
            }
        }

        private void TreeListControl_CalcNode(object sender, VspTreeListCalcNodeEventArgs e)
        {
            e.HideEmptyImages = true;
        }


        /// <summary>
        /// Reuses a UnitOfWork passed in Params and marks it as not owned, so the control does not
        /// dispose it; otherwise it creates its own. Data events are subscribed only for the
        /// classes added here.
        /// </summary>
        protected override void OnCreateSession()
        {
            // The null test makes later calls do nothing, so OnLoadData can call this on each load
            // without a second session or subscription.
            if (Session == null)
            {
                // A UnitOfWork among the Params objects is shared with the opener, and
                // SessionDontDispose keeps this control from disposing it; otherwise the control
                // creates and owns its own.
                if (Params.Objects.FirstOrDefault(c => c is UnitOfWork) is UnitOfWork unit)
                {
                    Session = unit;
                    SessionDontDispose = true;
                }
                else
                {
                    Session = VspClient.Default.CreateUnitOfWork();
                }
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);

                // DbEquipList events are followed only when lists are shown, matching OnLoadData,
                // which loads lists only then.
                if (AllowEquipLists) SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipList)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbGroupConnection)));
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
            }
        }
        /// <summary>
        /// Builds the whole tree once: root folders, equipment lists, servers, groups and
        /// equipment. Groups and equipment are grouped by parent in advance, so each level is a
        /// dictionary lookup.
        /// </summary>
        protected override void OnLoadData()
        {
            // After the first load this returns at once; IsDataLoaded is set only at the very end,
            // after focus and subscriptions.
            if (IsDataLoaded)
            {
                return;
            }

            OnCreateSession();

            // Lookups are built before any node is made: groups keyed by server and equipment
            // keyed by group, so each level below is one dictionary lookup instead of a query per
            // parent.
            var systemNodes = StatusInfo.Default.GetDbSystemNodes(Session!);
            var groupConnections = StatusInfo.Default.GetDbGroupConnections(Session!).GroupBy(it => it.SystemNodeId).ToDictionary(it => it.Key, it => it.ToArray());
            var equips = StatusInfo.Default.GetDbEquipsWithGroupConnection(Session!).GroupBy(it => it.GroupConnectionId!).ToDictionary(it => it.Key, it => it.ToArray());
            // Equipment lists are not read at all when AllowEquipLists is false.
            var equipLists = AllowEquipLists ? StatusInfo.Default.GetDbEquipLists(Session!) : null;

            // BeginUpdate and EndUpdate bracket the node creation so the tree is redrawn once
            // after all nodes exist.
            this.BeginUpdate();

            // The root folders are created only when equipment lists are allowed; without them
            // servers have no root parent.
            if (AllowEquipLists)
            {
                // UpdateObjectNode returns the node it made or updated; the two folder nodes are
                // kept for OnUpdateObjectNode to use as parents.
                nodeEquipLists = UpdateObjectNode(Object_EquipLists, null)!;
                nodeSystemNodes = UpdateObjectNode(Object_SystemNodes, null)!;
            }

            // The folder test also covers the case where lists are off: without the lists folder
            // no list node is made.
            if ((nodeEquipLists != null) && (equipLists != null))
            {
                foreach (var equipList in equipLists!)
                {
                    UpdateObjectNode(equipList, null);
                }
            }

            DbGroupConnection[]? curGroupConnections = null;
            DbEquip[]? curEquips = null;
            foreach (var systemNode in systemNodes!)
            {
                UpdateObjectNode(systemNode, null);
                // A server without groups gets only its own node; TryGetValue fails and the inner
                // loop is skipped.
                if (groupConnections!.TryGetValue(systemNode, out curGroupConnections!))
                {
                    foreach (var groupConnection in curGroupConnections!)
                    {
                        // TryGetValue leaves curEquips null for a group with no equipment, and
                        // such a group keeps its node. Example: an IsAlone group with [E1] gets no
                        // node; an IsAlone group with [E1, E2], or a plain group with [E1], gets
                        // one.
                        equips!.TryGetValue(groupConnection, out curEquips);
                        // A group marked IsAlone that holds exactly one equipment item gets no
                        // node of its own; that item is shown straight under the server. The same
                        // rule is applied in OnUpdateObjectNode and the remove and update
                        // handlers.
                        if (!groupConnection.IsAlone || (curEquips == null) || (curEquips!.Length != 1))
                        {
                            UpdateObjectNode(groupConnection, null);
                        }
                        if (curEquips != null)
                        {
                            foreach (var equip in curEquips!)
                            {
                                // The equips dictionary is passed as exData so OnUpdateObjectNode
                                // can use it instead of querying each group again.
                                UpdateObjectNode(equip, equips);
                            }
                        }
                    }
                }
            }

            if (nodeEquipLists != null)
            {
                // Both folders are opened so servers and lists are visible right after loading.
                nodeEquipLists.Expanded = true;
            }
            if(nodeSystemNodes != null)
            {
                nodeSystemNodes.Expanded = true;
            }

            EndUpdate();

            // ForceInitialize and BestFitColumns run after EndUpdate, so the column widths fit the
            // names just loaded.
            TreeListControl!.ForceInitialize();
            TreeListControl!.BestFitColumns(false);

            // Setting the same focused node raises no focus change, so selection change is raised
            // by hand so the menus are still updated.
            var firstNode = TreeListControl.GetNodeByVisibleIndex(0);
            if (TreeListControl.FocusedNode != firstNode)
            {
                TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
            }
            else
            {
                RaiseSelectionChanged();
            }
            SubscribeToUserObjectsChanged();
            IsDataLoaded = true;
        }

        #region OnUpdateFilter

        protected override void OnUpdateFilter()
        {
            // Reapplies node filtering in the tree, so a changed Filter takes effect without
            // reloading data.
            TreeListControl!.FilterNodes();
        }

        #endregion

        #region OnFillObjectNodeSettings

        /// <summary>
        /// Maps a status to the position of its status icon: Ok gives 0 up to Error at 4, so
        /// Warning gives 3. Any other value, such as the -1 that OnFillObjectNodeSettings starts
        /// with, gives -1.
        /// </summary>
        private int GetSecondImageIndex(CommonStatusEnum commonStatus)
        {
            return commonStatus switch
            {
                CommonStatusEnum.Ok => 0,
                CommonStatusEnum.NoControl => 1,
                CommonStatusEnum.NoData => 2,
                CommonStatusEnum.Warning => 3,
                CommonStatusEnum.Error => 4,
                _ => -1
            };
        }

        /// <summary>
        /// Fills name, images and column values for one node, chosen by exact runtime type. Root
        /// folders have no status, so theirs stays -1, and a type outside the five listed throws.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode? parentNode)
        {
            // -1 is a status outside the named values; GetSecondImageIndex maps values it does not
            // know to -1, which hides the status image.
            CommonStatusEnum commonStatus = unchecked((CommonStatusEnum)(-1));
            Type objType = obj.GetType();
            if (objType == typeof(ObjectRoot))
            {
                // Image indexes refer to the imagesTree order in the designer: 0 server, 1 group,
                // 2 equipment, 3 root folder, 4 equipment list.
                settings.ImageIndex = 3;
                settings.Name = ((ObjectRoot)obj).Name;
            }
            else
                if (objType == typeof(DbEquipList))
            {
                settings.ImageIndex = 4;
                settings.Name = ((DbEquipList)obj).Name;
                // Lists, servers, groups and equipment each read their common status from
                // StatusInfo by Id.
                commonStatus = StatusInfo.Default.GetEquipListCommonStatus(((DbEquipList)obj).Id);
            }
            else if (objType == typeof(DbSystemNode))
            {
                settings.ImageIndex = 0;
                settings.Name = ((DbSystemNode)obj).Name;
                commonStatus = StatusInfo.Default.GetSystemNodeCommonStatus(((DbSystemNode)obj).Id);
            }
            else if (objType == typeof(DbGroupConnection))
            {
                settings.ImageIndex = 1;
                settings.Name = ((DbGroupConnection)obj).Name;
                // Groups write their connection description into the note column.
                settings.ColumnValues[ColumnNote.AbsoluteIndex] = ConnectionTypeHelper.GetGroupConnectionDescription((DbGroupConnection)obj);
                commonStatus = StatusInfo.Default.GetGroupConnectionCommonStatus(((DbGroupConnection)obj).Id);
            }
            else if (objType == typeof(DbEquip))
            {
                DbEquip equip = (DbEquip)obj;
                settings.ImageIndex = 2;
                settings.Name = equip.FullName;
                commonStatus = StatusInfo.Default.GetEquipCommonStatus(equip.Id);
                
                // An equipment item not under a group node, such as one whose IsAlone group is
                // hidden, shows its group's connection description in the note column.
                if (!(parentNode!.Tag is DbGroupConnection) && equip.EquipId == null)
                {
                    settings.ColumnValues[ColumnNote.AbsoluteIndex] = ConnectionTypeHelper.GetGroupConnectionDescription(equip.GroupConnectionId);
                }
            }
            else
            {
                // Any object type not handled above ends here with an exception instead of an
                // empty node.
                throw new Exception("Неизвестный obj");
            }
            // The status passes through SystemMessageHelper.GetMaxCommonStatus before it picks the
            // icon, while GetNotConfirm reads the raw status; the flag lands in the hidden column
            // that TreeListControl_NodeCellStyle reads.
            settings.SecondImageIndex = GetSecondImageIndex(SystemMessageHelper.GetMaxCommonStatus(commonStatus));
            settings.ColumnValues[ColumnNotConfirm.AbsoluteIndex] = SystemMessageHelper.GetNotConfirm(commonStatus);
        }

        #endregion

        #region OnRemoveObject(s)

        /// <summary>
        /// After equipment is removed, its groups are checked again, because a group that now has
        /// one item may have to be hidden, or shown again when it no longer has exactly one.
        /// </summary>
        protected override void OnRemoveObjects(XPClassInfo? classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
            // Only equipment removals are handled here; for other classes handled stays false.
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                handled = true;

                // OfType drops any object that is not a DbEquip.
                var equips = objectInfos.Select(it => it.Object).OfType<DbEquip>().ToArray();
                foreach (var equip in equips!)
                {
                    // The removed nodes go first, so the placing below works on a tree that no
                    // longer holds them.
                    TreeListControl!.ObjectNodes.Remove(equip);

                }

                // Only groups still in the session and allowed for this user are rebuilt.
                var groupConnections = equips.Select(it => it.GroupConnectionId).Distinct().Where(it => it.ExistInSession() && StatusInfo.Default.IsAllowedGroupConnection(it.Id)).ToArray();
                // The query runs in this Session, and the ToArray before the second Where makes
                // the IsAllowedEquip test run in memory. The result, allowed equipment grouped by
                // group, is also passed as exData so OnUpdateObjectNode counts the same items.
                var allowedEquipsInGroupConnections = Session!.Query<DbEquip>().Where(it => groupConnections.Contains(it.GroupConnectionId)).ToArray().Where(it => StatusInfo.Default.IsAllowedEquip(it.Id)).GroupBy(it => it.GroupConnectionId).ToDictionary(it => it.Key, it => it.ToArray());
                foreach (var groupConnection in groupConnections!)
                {
                    // Example: an IsAlone group with E1 and E2 loses E2; E1 is placed again under
                    // the server, as the group now has one allowed item, and then the group node
                    // is removed.
                    if (allowedEquipsInGroupConnections.TryGetValue(groupConnection!, out var curEquips))
                    {
                        foreach (var equip in curEquips)
                        {
                            UpdateObjectNode(equip, allowedEquipsInGroupConnections);
                        }
                    }

                    // When no allowed equipment is left, TryGetValue leaves curEquips null and the
                    // group node is updated instead of removed.
                    if (!groupConnection.IsAlone || curEquips == null || curEquips.Length != 1)
                    {
                        UpdateObjectNode(groupConnection, null);
                    }
                    else
                    {
                        TreeListControl!.ObjectNodes.Remove(groupConnection);
                    }
                }

            }
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            // Removals handled one at a time only drop the node of that object.
            TreeListControl!.ObjectNodes.Remove(objectInfo.Object!);
        }

        #endregion

        #region OnUpdateObject(s)

        /// <summary>
        /// Changes to groups or equipment can change whether a group node is hidden under the
        /// IsAlone rule, so affected groups and all their allowed equipment are placed again.
        /// </summary>
        protected override void OnUpdateObjects(XPClassInfo? classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
            // Updates of groups and of equipment are handled here; other classes leave handled
            // false.
            if (classInfo == VspDataHelper.XpoClasses.DbGroupConnection
                || classInfo == VspDataHelper.XpoClasses.DbEquip
            )
            {
                handled = true;

                List<DbGroupConnection>? groupConnections = null;
                if (classInfo == VspDataHelper.XpoClasses.DbGroupConnection)
                {
                    // A group update checks just the updated groups again.
                    groupConnections = objectInfos.Select(it => it.Object).OfType<DbGroupConnection>().ToList();
                }
                else
                {
                    // An equipment update checks each distinct group of the changed items again;
                    // items without a group are skipped.
                    groupConnections = objectInfos.Select(it => it.Object).OfType<DbEquip>()
                        .Where(it => it.GroupConnectionId != null)
                        .Select(it => it.GroupConnectionId).Distinct().ToList();
                }

                // Unlike OnRemoveObjects, this dictionary holds all of each group's equipment from
                // the Session, not only allowed items, so the IsAlone count below includes items
                // the user may not see, while only allowed items get nodes.
                var allowedEquipsInGroupConnections = Session!.Query<DbEquip>().Where(it => groupConnections.Contains(it.GroupConnectionId)).ToArray().GroupBy(it => it.GroupConnectionId).ToDictionary(it => it.Key, it => it.ToArray());
                foreach (var groupConnection in groupConnections!)
                {
                    // Groups the user may not see are skipped entirely; nothing is added or
                    // removed for them.
                    if (StatusInfo.Default.IsAllowedGroupConnection(groupConnection.Id))
                    {
                        if (allowedEquipsInGroupConnections.TryGetValue(groupConnection!, out var curEquips))
                        {
                            foreach (var equip in curEquips)
                            {
                                if (StatusInfo.Default.IsAllowedEquip(equip.Id))
                                {
                                    UpdateObjectNode(equip, allowedEquipsInGroupConnections);
                                }
                            }
                        }

                        // Example: a group whose IsAlone flag was just set and which has one item
                        // loses its node, and that item, already placed above, stands under the
                        // server.
                        if (!groupConnection.IsAlone || curEquips == null || curEquips.Length != 1)
                        {
                            UpdateObjectNode(groupConnection, null);
                        }
                        else
                        {
                            TreeListControl!.ObjectNodes.Remove(groupConnection);
                        }
                    }
                }
            }
        }
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Only equipment lists and servers are handled here, each after an access check;
            // updates of other types are not handled by this method.
            if (objectInfo.Object!.GetType() == typeof(DbEquipList))
            {
                if (StatusInfo.Default.IsAllowedEquipList(((DbEquipList)objectInfo.Object!).Id))
                {
                    UpdateObjectNode(objectInfo.Object!, null);
                }
            }
            else if (objectInfo.Object!.GetType() == typeof(DbSystemNode))
            {
                if (StatusInfo.Default.IsAllowedSystemNode(((DbSystemNode)objectInfo.Object!).Id))
                {
                    UpdateObjectNode(objectInfo.Object!, null);
                }
            }
        }
        #endregion

        #region OnUpdateObjectNode

        /// <summary>
        /// Chooses the parent node for each type. A missing parent is created on demand through
        /// recursive calls, so children may arrive before their parents.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode? parentNode, object? exData)
        {
            if (objType == typeof(DbEquipList))
            {
                // Equipment lists hang under the lists folder and servers under the servers
                // folder.
                parentNode = nodeEquipLists;
            }
            else if (objType == typeof(DbSystemNode))
            {
                parentNode = nodeSystemNodes;
            }
            else if (objType == typeof(DbGroupConnection))
            {
                var systemNodeId = ((DbGroupConnection)obj).SystemNodeId;
                // A group goes under its server; the server node is created first if it is
                // missing.
                parentNode = TreeListControl!.ObjectNodes[systemNodeId]!;
                if (parentNode == null)
                {
                    parentNode = UpdateObjectNode(systemNodeId, null)!;
                }
            }
            else if (objType == typeof(DbEquip))
            {
                var equip = (DbEquip)obj;
                // A sub-item goes under its parent equipment only when the user may see that
                // parent; otherwise it is placed by the group rules.
                if (equip.EquipId != null && StatusInfo.Default.IsAllowedEquip(equip.EquipId.Id))
                {
                    // Example: sub-item C of equipment P goes under P's node, which is created
                    // first if needed; if P is not allowed, C is placed by the group rules like a
                    // top-level item.
                    parentNode = TreeListControl!.ObjectNodes[equip.EquipId];
                    if (parentNode == null)
                    {
                        parentNode = UpdateObjectNode(equip.EquipId, null)!;
                    }
                }
                else
                {
                    var groupConnectionId = ((DbEquip)obj).GroupConnectionId;
                    DbEquip[]? curChildEquips = null;
                    // The exData dictionary from a batch is used when present; otherwise the
                    // group's equipment is queried from the Session. The queried list includes
                    // sub-items, so a group with one top-level item and one sub-item counts two
                    // and keeps its node.
                    if (exData is Dictionary<DbGroupConnection, DbEquip[]> curEquips)
                    {
                        curEquips.TryGetValue(groupConnectionId, out curChildEquips);
                    }
                    else
                    {
                        curChildEquips = Session!.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnectionId).ToArray();
                    }

                    // Same IsAlone rule as in OnLoadData: the only item of an IsAlone group hangs
                    // straight under the server.
                    if (!groupConnectionId.IsAlone || curChildEquips == null || curChildEquips.Length != 1)
                    {
                        // Normal case: the equipment goes under its group node, created first if
                        // missing.
                        parentNode = TreeListControl!.ObjectNodes[groupConnectionId]!;
                        if (parentNode == null)
                        {
                            parentNode = UpdateObjectNode(groupConnectionId, null)!;
                        }
                    }
                    else
                    {
                        // IsAlone case: the equipment goes under the group's server instead,
                        // created first if missing.
                        parentNode = TreeListControl!.ObjectNodes[groupConnectionId.SystemNodeId]!;
                        if (parentNode == null)
                        {
                            parentNode = UpdateObjectNode(groupConnectionId.SystemNodeId, null)!;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty IsAlone group nodes are always removed, since such groups are never shown without
        /// their one equipment item.
        /// </summary>
        protected override bool OnRemoveEmptyNode(TreeListNode node)
        {
            // A node without a Tag, and any node other than an IsAlone group, gets false from this
            // override.
            if (node.Tag != null)
            {
                if (node.Tag.GetType() == typeof(DbGroupConnection)
                    && ((DbGroupConnection)node.Tag).IsAlone
                )
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region OnAction

        /// <summary>
        /// Connection-group operations need group-modify rights and also accept groups; equipment
        /// operations need equipment-modify rights and at least one equipment item. A failed rights
        /// check throws.
        /// </summary>
        private void HandleEquipGroupOperation(VspDataControlActionEventArgs e, VspSelectedData selectedData, GroupOperationEnum groupOperation)
        {
            // Connection-group operations and equipment operations differ in the right they need
            // and in which selection contents they accept.
            var isConnectionGroupOperation = GroupOperationBaseForm.IsConnectionGroupOperation(groupOperation);

            VspClient.Default.UserRights.ThrowExceptionIfDeny(isConnectionGroupOperation ? UserRightEnum.GroupConnectionModify : UserRightEnum.EquipModify);

            // When neither condition holds, nothing opens and e.Handled stays false.
            if (selectedData.HasAnyEquip
                || isConnectionGroupOperation && selectedData.HasAnyGroupConnection
            )
            {
                var groupOperationFormManager = GroupOperationBaseForm.CreateGroupOperationFormManager(groupOperation);
                // A null manager for the operation ends here without marking the action handled.
                if (groupOperationFormManager == null)
                {
                    return;
                }
                var groupOperationFormParameters = new GroupOperationFormParameters(groupOperationFormManager, selectedData, groupOperation);
                // The operation form opens as an MDI child with the manager, the selection and the
                // operation.
                VspFormManager.OpenForm<GroupOperationBaseForm>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, groupOperationFormParameters);
                e.Handled = true;
            }
        }

        /// <summary>
        /// In picking mode, ItemGet is marked handled, so the base class does not go on with it,
        /// unless the selection holds only equipment. Other actions are first tried on the whole
        /// selection, then on a single focused object.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // focusedNode is set only when exactly one object is selected and no selection branch
            // returned first.
            object? focusedNode = null;
            var selectedObjects = GetSelectedObjects();

            // Picking mode: only ItemGet is inspected; other actions pass through here unhandled.
            if (GettingMode != VspDataControlGettingModeEnum.None)
            {
                #region Режим выбора
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    // Example: a selection of equipment E1 and group G is marked handled, so
                    // nothing is picked; E1 and E2 together pass through.
                    if (selectedObjects == null
                        || selectedObjects.Length == 0
                        || Array.Exists(selectedObjects, it => it.GetType() != typeof(DbEquip)))
                    {
                        e.Handled = true;
                    }
                }
                #endregion
            }
            else
            {
                // Built even for a null or empty selection; the branches below test the array
                // before using it.
                var selectedData = new VspSelectedData(selectedObjects);

                // The multi-selection branches return on their own; the focused-object branches
                // below run only when exactly one object is selected.
                if (selectedObjects != null && selectedObjects.Length != 0)
                {
                    if (e.Action.ActionType == VspDataControlActionEnum.ItemNew)
                    {
                        #region New
                        // These four ItemNew types take the whole selection and return; other
                        // types fall through to the focused branch.
                        if (((Type)e.Action.UserObject!) == typeof(DbEquipList))
                        {
                            VspFormManager.OpenForm<VspFormEquipList>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, Session!, selectedData);
                            return;
                        }
                        else if (((Type)e.Action.UserObject!) == typeof(DbMeasureSchemeList))
                        {
                            VspFormManager.OpenForm<VspFormMeasureSchemeList>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, Session!, selectedData);
                            return;
                        }
                        else if (((Type)e.Action.UserObject!) == typeof(DbSet))
                        {
                            VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, selectedData, SetTypeEnum.Allow);
                            return;
                        }
                        else if (((Type)e.Action.UserObject!) == typeof(DbSymbolScheme))
                        {
                            SymbolSchemeHelper.OpenEditor(ParentForm, selectedData, SetTypeEnum.Allow);
                            return;
                        }
                        #endregion
                    }
                    else if (e.Action.ActionType == VspDataControlActionEnum.ItemOpen)
                    {
                        #region Open

                        // Reports run only when the selection yields equipment ids, and the action
                        // returns either way.
                        if (e.Action.UserObject is MakeReportSettings reportSettings)
                        {
                            if (selectedData.TotalEquipIds.Count > 0)
                            {
                                VspFormCommonHelper.MakeReports(selectedData, reportSettings);
                            }
                            return;
                        }
                        else if (e.Action.UserObject is GroupOperationEnum groupOperation)
                        {
                            // Group operations return here whether or not a form opened.
                            HandleEquipGroupOperation(e, selectedData, groupOperation);
                            return;
                        }
                        else if (e.Action.UserObject is Type)
                        {
                            // The three system-message forms share one path: the selection becomes
                            // SystemMessageShowObject values, and the form type decides which form
                            // opens.
                            if (((Type)e.Action.UserObject) == typeof(VspFormSystemMessage)
                                || ((Type)e.Action.UserObject!) == typeof(VspFormSystemMessageUser)
                                || ((Type)e.Action.UserObject!) == typeof(VspFormSystemMessageStatus)
                            )
                            {
                                var dbObjs = new List<object>();
                                // Selecting the servers folder means all equipment and replaces
                                // every other selected object; otherwise each list, server, group
                                // or equipment item is converted and other objects are skipped.
                                if (selectedObjects.Any(it => it == Object_SystemNodes))
                                {
                                    dbObjs.Add(SystemMessageShowObject.AllEquips);
                                }
                                else
                                {
                                    foreach (var obj in selectedObjects)
                                    {
                                        if (obj is DbEquip || obj is DbGroupConnection || obj is DbSystemNode || obj is DbEquipList)
                                        {
                                            dbObjs.Add(SystemMessageShowObject.FormDb(obj)!);
                                        }
                                    }
                                }

                                // Nothing opens when no selected object could be converted, for
                                // example when only the lists folder is selected.
                                if (dbObjs.Count > 0)
                                {
                                    if (((Type)e.Action.UserObject!) == typeof(VspFormSystemMessage))
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessage>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dbObjs.ToArray());
                                    }
                                    else if (((Type)e.Action.UserObject!) == typeof(VspFormSystemMessageUser))
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessageUser>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dbObjs.ToArray());
                                    }
                                    else
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessageStatus>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, dbObjs.ToArray());
                                    }
                                }
                                return;
                            }
                            else if (((Type)e.Action.UserObject!) == typeof(VspFormReportFiles))
                            {
                                // Report files need equipment ids in the selection; the method
                                // returns either way.
                                if (selectedData.TotalEquipIds.Count > 0)
                                {
                                    VspFormCommonHelper.ShowReportFiles(selectedData);
                                }
                                return;
                            }
                            else if (((Type)e.Action.UserObject!) == typeof(VspFormAnalysisEquipCustomizing))
                            {
                                // The rights check throws before anything opens, and the
                                // single-item analysis also needs the selection to be one
                                // equipment item.
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipCustomizingAnalysis);
                                if ((selectedData.SingleObject as DbEquip) != null)
                                {
                                    VspFormManager.OpenForm<VspFormAnalysisEquipCustomizing>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, (DbEquip)selectedData.SingleObject!);
                                    e.Handled = true;
                                }
                            }
                            else if (((Type)e.Action.UserObject!) == typeof(VspFormAnalysisEquipCustomizings))
                            {
                                // These two analysis branches do not return, so execution goes on
                                // to the focused branch below, which has no case for these types.
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipCustomizingAnalysis);
                                if (selectedData.HasAnyEquipForAnalysisEquipCustomizing)
                                {
                                    VspFormManager.OpenForm<VspFormAnalysisEquipCustomizings>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selectedData);
                                    e.Handled = true;
                                }
                            }
                        }
                        #endregion
                    }
                    else if (e.Action.ActionType == VspDataControlActionEnum.ItemDelete)
                    {
                        #region Delete
                        // GetObjectsToDelete turns the selection into the objects to delete;
                        // servers among them get two extra checks first.
                        var objectsToDelete = VspFormCommonHelper.GetObjectsToDelete(selectedObjects);
                        if (objectsToDelete.Count > 0)
                        {
                            if (objectsToDelete.Any(c => c != null && c.GetType() == typeof(DbSystemNode)))
                            {
                                var systemNodes = objectsToDelete.OfType<DbSystemNode>().ToArray();
                                // The server this client is connected to cannot be deleted.
                                if (systemNodes.Any(c => c.Id == VspClient.Default.SystemNodeId))
                                {
                                    DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Невозможно удалить текущий экземпляр сервера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                // Servers used for licensing or shared tasks cannot be deleted
                                // either.
                                var usedIds = CommonProperties.GetUsedSystemNodeIds(systemNodes[0]!.Session!);
                                if (systemNodes.Any(c => usedIds.Contains(c.Id)))
                                {
                                    DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Невозможно удалить экземпляр сервера, который используется в качестве сервера лицензий или сервера общих задач.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                            // The confirmation and the deletion are both left to
                            // DeleteObjectsFromDbWithConfirm; the delete action returns here
                            // whatever happened.
                            VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm!, objectsToDelete, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                        }
                        return;
                        #endregion
                    }

                    // Only a single selected object becomes the focused object; with several
                    // selected, the focused branch sees null.
                    if (selectedObjects.Length == 1)
                    {
                        focusedNode = selectedObjects[0];
                    }
                }
                // Single-object or empty-selection path for ItemNew; the cast expects ItemNew
                // actions to carry a Type.
                if (e.Action.ActionType == VspDataControlActionEnum.ItemNew)
                {
                    #region New
                    var obj = focusedNode;
                    // Creating a server needs the right but no focused object.
                    if (((Type)e.Action.UserObject!) == typeof(DbSystemNode) && VspClient.Default.UserRights.Allow(UserRightEnum.SystemNodeModify))
                    {
                        OpenFormForCreateObject<VspFormSystemNode, DbSystemNode>();
                        e.Handled = true;
                    }
                    else if (((Type)e.Action.UserObject!) == typeof(DbEquip) && VspClient.Default.UserRights.Allow(UserRightEnum.GroupConnectionModify))
                    {
                        // A focused server or group becomes the parent of the new equipment.
                        if (obj != null && (obj.GetType() == typeof(DbSystemNode) || obj.GetType() == typeof(DbGroupConnection)))
                        {
                            OpenFormForCreateObject<VspFormEquip, DbEquip>(obj);
                            e.Handled = true;
                        }
                        else if (obj != null)
                        {
                            var dbEquip = obj as DbEquip;

                            if (dbEquip != null)
                            {
                                // Gateway equipment types open the new-equipment form with the
                                // selected equipment as the gateway.
                                if (dbEquip.EquipTypeId.Code == (int)EquipTypeCodeEnum.ВКГ)
                                {
                                    OpenFormForCreateObject<VspFormEquip, DbEquip>(new VspFormEquip.VspFormEquipParams() { GateWayEquip = dbEquip });
                                    e.Handled = true;
                                }
                                else if (EquipTypeHelper.LogikaGatewayEquipTypes.Contains((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code))
                                {
                                    OpenFormForCreateObject<VspFormEquip, DbEquip>(new VspFormEquip.VspFormEquipParams() { GateWayEquip = dbEquip });
                                    e.Handled = true;
                                }
                                else if (EquipTypeHelper.PulsarIoTEquipTypes.Contains((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code))
                                {
                                    OpenFormForCreateObject<VspFormEquip, DbEquip>(new VspFormEquip.VspFormEquipParams() { GateWayEquip = dbEquip });
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    else if (((Type)e.Action.UserObject!) == typeof(DbGroupConnection)
                        && VspClient.Default.UserRights.Allow(UserRightEnum.GroupConnectionModify)
                        && obj != null
                        && obj.GetType() == typeof(DbSystemNode)
                    )
                    {
                        // A new group needs the group-modify right and a server as the focused
                        // object, which is passed as its parent.
                        OpenFormForCreateObject<VspFormGroupConnection, DbGroupConnection>(obj);
                        e.Handled = true;
                    }
                    #endregion
                }
                else if (e.Action.ActionType == VspDataControlActionEnum.ItemOpen)
                {
                    #region Open
                    {
                        var obj = focusedNode;
                        if (obj != null)
                        {
                            var objType = obj.GetType();
                            // Type actions open the form named by the type for the focused object,
                            // each as an MDI child.
                            if (e.Action.UserObject is Type userType)
                            {
                                #region Type
                                if (userType == typeof(VspFormEquipSets))
                                {
                                    VspFormManager.OpenForm<VspFormEquipSets>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, obj);
                                    e.Handled = true;
                                }
                                else if (userType == typeof(VspFormSetArchive))
                                {
                                    VspFormManager.OpenForm<VspFormSetArchive>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, obj);
                                    e.Handled = true;
                                }
                                else if (userType == typeof(VspFormEquipSymbolSchemes))
                                {
                                    VspFormManager.OpenForm<VspFormEquipSymbolSchemes>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, obj);
                                    e.Handled = true;
                                }
                                else if (userType == typeof(VspFormPollData))
                                {
                                    // Poll settings are kept in VspFormManager.Objects, so the
                                    // last choice is used again for the next poll. The cast
                                    // assumes the focused object is equipment.
                                    DsPollDataRequestTask requestTask;
                                    VspFormManager.Objects.TryGetValue("Common.PollData.Settings", out var sett);
                                    requestTask = (DsPollDataRequestTask)sett!;
                                    VspFormCommonHelper.PollDataFromEquipWithSettingsRequest(ParentForm!, (DbEquip)obj, ref requestTask);
                                    VspFormManager.Objects["Common.PollData.Settings"] = requestTask;
                                    e.Handled = true;
                                }
                                else if (userType == typeof(VspFormPollDataView))
                                {
                                    VspFormManager.OpenForm<VspFormPollDataView>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, obj);
                                    e.Handled = true;
                                }
                                #endregion
                            }
                            else if (e.Action.UserObject is string)
                            {
                                #region String
                                var userCommand = e.Action.UserObject as string;
                                // Command strings from the service menu; a case whose object type
                                // does not match breaks out, leaving the action unhandled.
                                switch (userCommand)
                                {
                                    case Command_SetAssvControlOn:
                                    case Command_SetAssvControlOff:
                                        #region Command_SetAssvControlOn
                                        // The rights check throws before the object type is
                                        // tested.
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AssvControl);
                                        if (objType == typeof(DbEquip)
                                            || objType == typeof(DbGroupConnection)
                                        )
                                        {
                                            // The dialog gets the focused equipment or group and
                                            // "1" to switch control on or "0" to switch it off.
                                            VspFormManager.OpenForm<VspFormSetAssvControl>(
                                                ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default,
                                                obj,
                                                userCommand == Command_SetAssvControlOn ? "1" : "0");
                                            return;
                                        }
                                        break;
                                    #endregion
                                    case Command_ChangeAssvSettings:
                                        #region Command_ChangeAssvSettings
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AssvControl);
                                        DbGroupConnection? sendTo = null;
                                        // Equipment sends to its group and a group to itself; any
                                        // other type leaves sendTo null and the case breaks.
                                        if (objType == typeof(DbEquip))
                                        {
                                            sendTo = ((DbEquip)obj).GroupConnectionId;
                                        }
                                        else if (objType == typeof(DbGroupConnection))
                                        {
                                            sendTo = (DbGroupConnection)obj;
                                        }

                                        if (sendTo != null)
                                        {
                                            string? startFileName = null;
                                            var connectionType = (ConnectionTypeEnum)sendTo.Type;
                                            if (connectionType == ConnectionTypeEnum.GsmModem
                                                || connectionType == ConnectionTypeEnum.Gsm2GModem
                                                || connectionType == ConnectionTypeEnum.Gsm4GModem
                                                || connectionType == ConnectionTypeEnum.SatelliteModem
                                                || connectionType == ConnectionTypeEnum.RadioModem
                                            )
                                            {
                                                // The adapter setup tool is started only for modem
                                                // connection types, and gets the group id and
                                                // encrypted connection settings.
                                                startFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Assv), "ObvaTo.Adapters.Setup.exe");
                                            }

                                            // Nothing is started for other connection types, yet
                                            // the case still returns. A failed start shows a
                                            // message naming the tool path.
                                            if (!string.IsNullOrWhiteSpace(startFileName) && !VspProcessHelper.Run(startFileName, $"/G={sendTo.Id} /Setting={CryptHelper.Crypt(VspClient.Default.ConnectionInfo.ToXml().ToString())}"))
                                            {
                                                DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, $"Не удалось запустить приложение:\r\n\"{startFileName}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            }
                                            return;
                                        }
                                        break;
                                    #endregion
                                    case Command_ChangeAssvAdress:
                                        #region Command_ChangeAssvAdress
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AssvControl);
                                        if (objType == typeof(DbEquip)
                                            || objType == typeof(DbGroupConnection)
                                        )
                                        {
                                            // A cancelled dialog gives null through the as cast,
                                            // and the command ends.
                                            var sendSettings = VspFormManager.OpenForm<VspFormChangeAdressAssvBySMS>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New) as ChangeAdressAssvParamResult;
                                            if (sendSettings == null)
                                            {
                                                return;
                                            }

                                            // SMS settings are read through this Session; with no
                                            // properties a warning is shown and nothing is sent.
                                            var sendSmsParams = SystemPropertiesSmsSending.FromDb(Session!);
                                            if (sendSmsParams.Properties.Count == 0)
                                            {
                                                DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Не настроены параметры отправки СМС сообщений.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                return;
                                            }

                                            VspFormManager.OpenForm<VspFormAssvChangeAdress>(
                                                ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default,
                                                obj,
                                                sendSettings,
                                                sendSmsParams);
                                            return;
                                        }
                                        break;
                                    #endregion
                                    case Command_SetAutoRequestOn:
                                    case Command_SetAutoRequestOff:
                                        #region Command_SetAutoRequestOn
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);
                                        if (objType == typeof(DbEquip))
                                        {
                                            var dbEquip = (DbEquip)obj;
                                            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                                            // Only types that allow polling are changed; for
                                            // others the case still returns without a message.
                                            if (equipTypeInfo != null && equipTypeInfo.GetAllowPollData() != PollDataTypeEnum.None)
                                            {
                                                var allow = userCommand == Command_SetAutoRequestOn;

                                                var pollDataProp = PollDataProperties.FromDb(Session!, dbEquip);
                                                // Writes and commits only when the value really
                                                // changes.
                                                if (pollDataProp.AutoRequest.Enabled != allow)
                                                {
                                                    pollDataProp.AutoRequest.Enabled = allow;
                                                    pollDataProp.ToDb(Session!, dbEquip);
                                                    // The commit goes through the control's own Session.
                                                    Session!.CommitChanges();
                                                }
                                            }
                                            return;
                                        }
                                        break;
                                    #endregion
                                    case Command_MakeEquipOnce:
                                    case Command_MakeEquipGroup:
                                        #region Command_MakeEquipOnce
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);
                                        if (objType == typeof(DbEquip)
                                            || objType == typeof(DbGroupConnection)
                                        )
                                        {
                                            // Switches a group between lone and group mode in its
                                            // own unit of work. Any failure, including a changed
                                            // group, shows only a general error message.
                                            try
                                            {
                                                using (var session = VspClient.Default.CreateUnitOfWork())
                                                {
                                                    // The group comes from the focused equipment or
                                                    // group and is brought into the new unit of work
                                                    // with VspDataHelper.CloneObject, where the flag is
                                                    // changed.
                                                    var groupConnectionExist = GetDbGroupConnection(obj)!;
                                                    var groupConnection = VspDataHelper.CloneObject(session, groupConnectionExist);
                                                    // Cancel leaves the using without a commit, so
                                                    // nothing changes. The count below uses top-level
                                                    // items only, while OnSelectionChanged counted all
                                                    // of the group's equipment.
                                                    if (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Вы действительно хотите выполнить преобразование?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                                    {
                                                        // The switch is allowed only if the group still has
                                                        // exactly one top-level item; this is checked again
                                                        // because the data may have changed since the menu
                                                        // was built.
                                                        var equipsExist = Session!.Query<DbEquip>().Where(c => c.GroupConnectionId == groupConnectionExist && c.EquipId == null).ToArray();
                                                        if (equipsExist.Length != 1)
                                                        {
                                                            throw new Exception("Группа была изменена.");
                                                        }

                                                        // Example: after MakeEquipOnce the group node
                                                        // disappears, so its single item is selected; after
                                                        // MakeEquipGroup the group node comes back and is
                                                        // selected.
                                                        object? resultObj = null;
                                                        if (userCommand == Command_MakeEquipOnce)
                                                        {
                                                            resultObj = equipsExist![0];
                                                        }
                                                        else
                                                        {
                                                            resultObj = groupConnectionExist;
                                                        }

                                                        groupConnection.IsAlone = userCommand == Command_MakeEquipOnce;
                                                        session.CommitChanges();
                                                        DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                        // SelectObject maps the object into this Session
                                                        // before looking for its node.
                                                        SelectObject(resultObj);
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            }
                                            return;
                                        }
                                        break;
                                    #endregion
                                    case Command_DeletePresentData:
                                        #region Command_DeletePresentData
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);
                                        // The confirmation is asked only for equipment; for other
                                        // types the && stops before the dialog and the case
                                        // breaks.
                                        if (objType == typeof(DbEquip)
                                            && (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Вы действительно хотите выполнить пересчет приведенных данных для выбранного прибора?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                                        {
                                            // A separate session bag is used for the recalculation
                                            // and disposed after it.
                                            using (var session = VspClient.Default.CreateSessionBag())
                                            {
                                                if (VspFormCommonHelper.DeletePresentEquips(session, new DbEquip[] { (DbEquip)obj }))
                                                {
                                                    DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                    return;
                                                }
                                                else
                                                {
                                                    DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm!, "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                }
                                            }
                                            return;
                                        }
                                        break;
                                        #endregion
                                }
                                #endregion
                            }
                            else
                            {
                                #region Objects
                                if (e.Action.UserObject is MakeReportSettings reportSettings)
                                {
                                    if (objType == typeof(DbEquip) && selectedData.TotalEquipIds.Count > 0)
                                    {
                                        VspFormCommonHelper.MakeReports(selectedData, reportSettings);
                                    }
                                    e.Handled = true;
                                }
                                else if (e.Action.UserObject is GroupOperationEnum groupOperation)
                                {
                                    HandleEquipGroupOperation(e, selectedData, groupOperation);
                                }
                                else if (objType == typeof(DbEquipList))
                                {
                                    // Plain open, for actions whose UserObject is neither a Type
                                    // nor a string, opens the editor for the focused object's type
                                    // after a rights check that throws when denied; a group is
                                    // opened under the Equip right.
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipList);
                                    VspFormManager.OpenForm<VspFormEquipList>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, Session!, obj);
                                    e.Handled = true;
                                }
                                else if (objType == typeof(DbSystemNode))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SystemNode);
                                    VspFormManager.OpenForm<VspFormSystemNode>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, obj);
                                    e.Handled = true;
                                }
                                else if (objType == typeof(DbEquip))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Equip);
                                    VspFormManager.OpenForm<VspFormEquip>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, obj);
                                    e.Handled = true;
                                }
                                else if (objType == typeof(DbGroupConnection))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Equip);
                                    VspFormManager.OpenForm<VspFormGroupConnection>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, obj);
                                    e.Handled = true;
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion
                }
            }
        }
        #endregion
        #region SelectObject
        /// <summary>
        /// An object from another session is matched to its copy in this control's Session, since
        /// nodes are keyed by that session's objects.
        /// </summary>
        public void SelectObject(object? obj)
        {
            TreeListNode? node = null;
            if (obj != null)
            {
                // Only XPO objects from a different Session are mapped; other objects are looked
                // up as they are.
                if (VspCommonHelper.IsAssignableTo(obj, typeof(IXPSimpleObject)) && ((IXPSimpleObject)obj).Session != Session)
                {
                    obj = VspDataHelper.CloneObject(Session!, (IXPSimpleObject)obj);
                }
                node = TreeListControl!.ObjectNodes.GetNodeByObject(obj);
            }
            // The selection is cleared even when no node is found, so a missing object leaves
            // nothing selected.
            TreeListControl!.Selection.Clear();
            if (node != null)
            {
                // The node is brought into view first, then selected and focused.
                TreeListControl.MakeNodeVisible(node);
                TreeListControl.Selection.Add(node);
                TreeListControl.FocusedNode = node;
            }
        }
        #endregion

        protected override void OnPopupShowing(VspDataControlPopupShowingEventArgs e)
        {
            // Menu visibility is computed again right before the popup opens, so it matches the
            // current selection.
            RaiseSelectionChanged();
        }

        #region OnSelectionChanged

        /// <summary>
        /// Computes menu visibility from the selection and user rights. All flags start false, so
        /// an empty selection hides every command.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            var barGet = false;
            var barOpen = false;
            var barDelete = false;
            var barNewEquipList = false;
            var barNewMeasureSchemeList = false;
            var barNewSystemNode = false;
            var barNewGroupConnection = false;
            var barNewEquip = false;
            var barItemSet = false;
            var barItemSetGroup = false;
            var barItemReadArchive = false;
            var barItemSymbolScheme = false;
            var barItemNewSymbolSchemeArch = false;
            var barItemNewSymbolSchemeGroup = false;
            var barItemPollData = false;
            var barItemShowPollData = false;
            var barItemAnalysisEquipCustomizing = false;
            var barItemAnalysisEquipCustomizings = false;

            HashSet<ReportTypeEnum>? barSubItemViewReport = null;
            HashSet<ReportTypeEnum>? barSubItemMakeReports = null;
            var barItemReportFiles = false;

            var barItemSystemMessageStatus = false;
            var barItemSystemMessage = false;
            var barItemSystemMessageUser = false;

            var barServiceSetAssvControl = false;
            var barServiceChangeAssvSettings = false;
            var barServiceChangeAdressAssvSettings = false;
            var barServiceSetAutoRequest = false;
            var barServiceDeletePresentData = false;

            var barServiceMakeEquipOnce = false;
            var barServiceMakeEquipGroup = false;

            var barEquipGroupOperations = false;
            var barConnectionGroupOperations = false;

            // In picking mode only the Get item can show, and only when every selected object is
            // equipment.
            if (e.IsGettingMode)
            {
                barGet = (e.SelectedObjects != null && e.SelectedObjects.Length > 0 && e.SelectedObjects.All(it => it.GetType() == typeof(DbEquip)));
            }
            else
            {
                if (e.SelectedObjects != null && e.SelectedObjects.Length > 0)
                {
                    var selectedData = new VspSelectedData(e.SelectedObjects);

                    // The multi-item analysis needs the right and some equipment fit for it; for a
                    // single equipment item it is swapped for the single-item analysis below.
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipCustomizingAnalysis))
                    {
                        barItemAnalysisEquipCustomizings = selectedData.HasAnyEquipForAnalysisEquipCustomizing;
                    }

                    // Report submenus take the sets of report types the selection supports.
                    barSubItemViewReport = selectedData.GetReportTypesForViewReport();
                    barSubItemMakeReports = selectedData.GetReportTypesForMakeReports();
                    barItemReportFiles = selectedData.GetAllowReportFiles();
                    // The new-list item shows when the selection yields any equipment id and the
                    // user has the EquipList right; for the lists folder alone it is set again in
                    // the single-object part.
                    if (selectedData.TotalEquipIds.Count > 0
                        && VspClient.Default.UserRights.Allow(UserRightEnum.EquipList)
                    )
                    {
                        barNewEquipList = true;
                    }

                    // One selected list, server, group, equipment item or the servers folder is
                    // enough for the three message items; the lists folder alone does not show
                    // them.
                    foreach (var it in e.SelectedObjects)
                    {
                        if (it == Object_SystemNodes || it is DbEquip || it is DbGroupConnection || it is DbSystemNode || it is DbEquipList)
                        {
                            barItemSystemMessageStatus = true;
                            barItemSystemMessage = true;
                            barItemSystemMessageUser = true;
                            break;
                        }
                    }

                    // Group sets and group symbol schemes need both rights and some equipment with
                    // UseInRead in the selection.
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipProperties)
                        && VspClient.Default.UserRights.Allow(UserRightEnum.SymbolSchemeAdd)
                        && selectedData.HasAnyEquipWithUseInRead
                    )
                    {
                        barItemSetGroup = true;
                        barItemNewSymbolSchemeGroup = true;
                    }

                    // Delete is offered only when every selected object passes; the first failure
                    // stops the loop, and root folders fail through the last else.
                    bool isAllowModify = true;
                    foreach (var it in e.SelectedObjects)
                    {
                        if (it is DbEquipList)
                        {
                            if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipListModify))
                            {
                                isAllowModify = false;
                                break;
                            }
                        }
                        else
                        {
                            // A server fails when the right is denied, when it is this client's
                            // own server, or when it is in the used-server list.
                            if (it is DbSystemNode)
                            {
                                var systemNode = (DbSystemNode)it;
                                if (VspClient.Default.UserRights.Deny(UserRightEnum.SystemNodeModify)
                                    || systemNode.Id == VspClient.Default.SystemNodeId
                                )
                                {
                                    isAllowModify = false;
                                    break;
                                }
                                else
                                {
                                    if (CommonProperties.GetUsedSystemNodeIds(Session!).Contains(systemNode.Id))
                                    {
                                        isAllowModify = false;
                                        break;
                                    }
                                }
                            }
                            else if (it is DbEquip || it is DbGroupConnection)
                            {
                                if (VspClient.Default.UserRights.Deny(UserRightEnum.GroupConnectionModify))
                                {
                                    isAllowModify = false;
                                    break;
                                }
                            }
                            else
                            {
                                isAllowModify = false;
                                break;
                            }
                        }
                    }

                    if (isAllowModify)
                    {
                        barDelete = true;
                    }

                    // The rest applies to a single selected object only.
                    if (e.SelectedObjects.Length == 1)
                    {
                        var obj = e.SelectedObjects[0];

                        if (obj is ObjectRoot)
                        {
                            if (obj == Object_EquipLists)
                            {
                                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipList))
                                {
                                    barNewEquipList = true;
                                }
                            }
                            else if (obj == Object_SystemNodes)
                            {
                                // Adding a server is offered only in debug builds.
                                if (VspClient.Default.UserRights.Allow(UserRightEnum.SystemNodeModify) && VspGlobal.IsDebug)
                                {
                                    barNewSystemNode = true;
                                }
                            }
                        }

                        // AllowAddEquip decides whether the object can take new equipment,
                        // together with the group-modify right.
                        if (EquipTypeHelper.AllowAddEquip(obj) && VspClient.Default.UserRights.Allow(UserRightEnum.GroupConnectionModify))
                        {
                            barNewEquip = true;
                        }

                        if (obj is DbSystemNode)
                        {
                            // A new group needs the server to have the client setup component and
                            // the user the group-modify right.
                            if (((DbSystemNode)obj).HasComponents(SetupComponent.Client) && VspClient.Default.UserRights.Allow(UserRightEnum.GroupConnectionModify))
                            {
                                barNewGroupConnection = true;
                            }
                        }
                        else if (!(obj is DbGroupConnection) && obj is DbEquip)
                        {
                            // Single equipment item: the poll, recalculation and auto-request
                            // items need its type to be known.
                            var equip = (DbEquip)obj;
                            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                            if (equipType != null)
                            {
                                barItemShowPollData = equipType.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipPollData);
                                barServiceDeletePresentData = equipType.IsHaveArchives && VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify);
                                barServiceSetAutoRequest = equipType.GetAllowPollData() != PollDataTypeEnum.None && VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify);
                            }

                            // Sets, symbol schemes, archive reading and data polling need a
                            // connection type with the Point capability plus their rights; archive
                            // reading also needs a Gateway equipment type.
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipProperties)
                                || VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentCompanyModify))
                            {
                                var connectionType = ConnectionTypeHelper.FindConnectionType(equip.GroupConnectionId);
                                if (connectionType != null && connectionType.Capability.HasFlag(ConnectionTypeCapabilityEnum.Point))
                                {
                                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipProperties))
                                    {
                                        barItemSet = true;
                                        barItemReadArchive = equipType != null && equipType.Capability.HasFlag(EquipTypeCapabilityEnum.Gateway);
                                        barItemSymbolScheme = true;
                                    }

                                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipmentCompanyModify))
                                    {
                                        barItemPollData = true;
                                    }
                                }
                            }

                            if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipCustomizingAnalysis))
                            {
                                // For a single equipment item the single-item analysis replaces
                                // the multi-item one.
                                if (barItemAnalysisEquipCustomizings)
                                {
                                    barItemAnalysisEquipCustomizing = true;
                                    barItemAnalysisEquipCustomizings = false;
                                }
                            }
                        }

                        // For equipment or a group, open needs the Equip right, and the adapter
                        // and mode-switch items depend on the group's connection.
                        if (obj is DbEquip || obj is DbGroupConnection)
                        {
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.Equip))
                            {
                                barOpen = true;
                            }

                            var sendTo = GetDbGroupConnection(obj);
                            if (sendTo != null)
                            {
                                var connectionType = (ConnectionTypeEnum)sendTo.Type;
                                if (connectionType == ConnectionTypeEnum.GsmModem
                                    || connectionType == ConnectionTypeEnum.Gsm2GModem
                                    || connectionType == ConnectionTypeEnum.Gsm4GModem
                                    || connectionType == ConnectionTypeEnum.SatelliteModem
                                )
                                {
                                    // Address change by SMS is offered for GSM and satellite
                                    // modems, but not for radio modems.
                                    barServiceSetAssvControl = barServiceChangeAssvSettings = barServiceChangeAdressAssvSettings = VspClient.Default.UserRights.Allow(UserRightEnum.AssvControl);
                                }
                                else if (connectionType == ConnectionTypeEnum.RadioModem)
                                {
                                    barServiceSetAssvControl = barServiceChangeAssvSettings = VspClient.Default.UserRights.Allow(UserRightEnum.AssvControl);
                                }

                                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify))
                                {
                                    var connectionTypeInfo = ConnectionTypeHelper.FindConnectionType(connectionType);
                                    if (connectionTypeInfo != null)
                                    {
                                        // The count here covers all of the group's equipment,
                                        // sub-items included, so an IsAlone group whose one item
                                        // has a sub-item counts two and neither switch is offered.
                                        var equipsExist = Session!.Query<DbEquip>().Where(c => c.GroupConnectionId == sendTo).ToArray();
                                        // A group with exactly one item can be switched: lone to
                                        // group when the connection and equipment type allow it,
                                        // and group to lone only when the group node itself is
                                        // selected.
                                        if (equipsExist.Length == 1)
                                        {
                                            if (sendTo.IsAlone)
                                            {
                                                if (connectionTypeInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.Separated))
                                                {
                                                    var equipType2 = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipsExist[0].EquipTypeId.Code);
                                                    if (equipType2 != null && equipType2.GetConnectionTypeCase(connectionType).HasFlag(ConnectionTypeCaseEnum.IsAlone))
                                                    {
                                                        barServiceMakeEquipGroup = true;
                                                    }
                                                }
                                            }
                                            else if (obj is DbGroupConnection)
                                            {
                                                barServiceMakeEquipOnce = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (obj is DbEquipList)
                        {
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipList))
                            {
                                barOpen = true;
                            }
                        }
                        else if (obj is DbSystemNode)
                        {
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.SystemNode))
                            {
                                barOpen = true;
                            }

                            // For a single server, delete is decided again from the used ids,
                            // overriding the loop above.
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.SystemNodeModify))
                            {
                                var usedNodeIds = CommonProperties.GetUsedSystemNodeIds(Session!);
                                // The current server is added to the used ids, so it can never be
                                // deleted.
                                VspCommonHelper.Upsert(usedNodeIds, VspClient.Default.SystemNodeId);
                                // Example: if server 7 is in the used list or is this client's
                                // server, delete is hidden even though the loop above allowed it.
                                barDelete = !usedNodeIds.Contains(((DbSystemNode)obj).Id);
                            }
                        }
                    }

                    // Equipment group operations need some equipment, the EquipModify right and
                    // the feature; connection operations also accept a selection with groups but
                    // no equipment.
                    if (selectedData.HasAnyEquip)
                    {
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify))
                        {
                            barEquipGroupOperations = VspFeatures.Client.GroupOperations.Equip.Enabled;
                        }
                    }

                    if (selectedData.HasAnyEquip || selectedData.HasAnyGroupConnection)
                    {
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.GroupConnectionModify))
                        {
                            barConnectionGroupOperations = VspFeatures.Client.GroupOperations.GroupConnection.Enabled;
                        }
                    }

                    if (selectedData.HasAnyEquip && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeList))
                    {
                        barNewMeasureSchemeList = true;
                    }
                }
            }

            // Each flag is written as the visibility of its item; items the base class owns, such
            // as Get, Open and Delete, are included.
            e.BarSettings[BarGet] = BarSetting.SetVisibility(barGet);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(barOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(barDelete);

            e.BarSettings[BarItemNewEquipList] = BarSetting.SetVisibility(barNewEquipList);
            e.BarSettings[BarItemNewMeasureSchemeList] = BarSetting.SetVisibility(barNewMeasureSchemeList);
            e.BarSettings[BarItemNewSystemNode] = BarSetting.SetVisibility(barNewSystemNode);
            e.BarSettings[BarItemNewGroupConnection] = BarSetting.SetVisibility(barNewGroupConnection);
            e.BarSettings[BarItemNewEquip] = BarSetting.SetVisibility(barNewEquip);
            e.BarSettings[BarItemNewSymbolSchemeArch] = BarSetting.SetVisibility(barItemNewSymbolSchemeArch);

            e.BarSettings[BarItemPollData] = BarSetting.SetVisibility(barItemPollData);
            e.BarSettings[BarItemShowPollData] = BarSetting.SetVisibility(barItemShowPollData);
            e.BarSettings[BarItemAnalysisEquipCustomizing] = BarSetting.SetVisibility(barItemAnalysisEquipCustomizing);
            e.BarSettings[BarItemAnalysisEquipCustomizings] = BarSetting.SetVisibility(barItemAnalysisEquipCustomizings);
            // The analysis submenu shows when any child item is visible.
            e.BarSettings[BarAnalysisMenu] = BarSetting.SetVisibility(BarAnalysisMenu!.ItemLinks.Any(c => c.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always));

            e.BarSettings[BarItemSet] = BarSetting.SetVisibility(barItemSet);
            e.BarSettings[BarItemNewSetGroup] = BarSetting.SetVisibility(barItemSetGroup);
            e.BarSettings[BarItemReadArchive] = BarSetting.SetVisibility(barItemReadArchive);
            e.BarSettings[BarItemSymbolScheme] = BarSetting.SetVisibility(barItemSymbolScheme);
            e.BarSettings[BarItemNewSymbolSchemeGroup] = BarSetting.SetVisibility(barItemNewSymbolSchemeGroup);
            // A report submenu shows when its set has any type, and each child button when its
            // type is in the set; a null set hides them all.
            e.BarSettings[BarSubItemViewReport] = BarSetting.SetVisibility(barSubItemViewReport != null ? barSubItemViewReport.Any() : false);
            foreach (var barItem in BarItemsViewReport)
            {
                e.BarSettings[barItem.Value] = BarSetting.SetVisibility(barSubItemViewReport?.Contains(barItem.Key) == true);
            }
            e.BarSettings[BarSubItemMakeReports] = BarSetting.SetVisibility(barSubItemMakeReports != null ? barSubItemMakeReports.Any() : false);
            foreach (var barItem in BarItemsMakeReports)
            {
                e.BarSettings[barItem.Value] = BarSetting.SetVisibility(barSubItemMakeReports?.Contains(barItem.Key) == true);
            }
            e.BarSettings[BarItemReportFiles] = BarSetting.SetVisibility(barItemReportFiles);

            e.BarSettings[BarItemSystemMessageStatus] = BarSetting.SetVisibility(barItemSystemMessageStatus);
            e.BarSettings[BarItemSystemMessage] = BarSetting.SetVisibility(barItemSystemMessage);
            e.BarSettings[BarItemSystemMessageUser] = BarSetting.SetVisibility(barItemSystemMessageUser);

            e.BarSettings[BarServiceSetAssvControl] = BarSetting.SetVisibility(barServiceSetAssvControl);
            e.BarSettings[BarServiceChangeAssvSettings] = BarSetting.SetVisibility(barServiceChangeAssvSettings);
            e.BarSettings[BarServiceChangeAdressAssvSettings] = BarSetting.SetVisibility(barServiceChangeAdressAssvSettings);
            e.BarSettings[BarServiceSetAutoRequest] = BarSetting.SetVisibility(barServiceSetAutoRequest);
            e.BarSettings[BarServiceDeletePresentData] = BarSetting.SetVisibility(barServiceDeletePresentData);
            e.BarSettings[BarServiceMakeEquipOnce] = BarSetting.SetVisibility(barServiceMakeEquipOnce);
            e.BarSettings[BarServiceMakeEquipGroup] = BarSetting.SetVisibility(barServiceMakeEquipGroup);
            // The service submenu shows when any of its items shows.
            e.BarSettings[BarServiceMenu] = BarSetting.SetVisibility(
                barServiceSetAssvControl
                || barServiceChangeAssvSettings
                || barServiceSetAutoRequest
                || barServiceDeletePresentData
                || barServiceMakeEquipOnce
                || barServiceMakeEquipGroup
                || barServiceChangeAdressAssvSettings
            );

            // The group-operation items exist only when the feature was on at construction time,
            // so they are null otherwise.
            if (BarGroupOperationsMenu != null)
            {
                e.BarSettings[BarGroupOperationsMenu] = BarSetting.SetVisibility(barEquipGroupOperations || barConnectionGroupOperations);

                e.BarSettings[BarEquipGroupOpColdWater!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpCustomProperties!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpPollDataModeSwitcher!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpPollDataParameters!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpReportCollection!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpReportParameters!] = BarSetting.SetVisibility(barEquipGroupOperations);
                e.BarSettings[BarEquipGroupOpReportTime!] = BarSetting.SetVisibility(barEquipGroupOperations);

                // The connection submenu exists only when its feature was on, so it has its own
                // null test.
                if (BarConnectionGroupOpMenu != null)
                {
                    e.BarSettings[BarConnectionGroupOpMenu] = BarSetting.SetVisibility(barConnectionGroupOperations);

                    e.BarSettings[BarConnectionGroupOpTimeout!] = BarSetting.SetVisibility(barConnectionGroupOperations);
                    e.BarSettings[BarConnectionGroupOpTimeoutForLoRa!] = BarSetting.SetVisibility(barConnectionGroupOperations);
                    e.BarSettings[BarConnectionGroupOpForcedDisconnect!] = BarSetting.SetVisibility(barConnectionGroupOperations);
                }
            }

        }

        #endregion

        /// <summary>
        /// Returns the equipment behind visible nodes only, in tree node order; folders, lists,
        /// servers and groups are left out.
        /// </summary>
        public override object[] GetVisibleObjects()
        {
            var objs = TreeListControl!.GetNodeList()
                .Where(it => it.Visible && it.Tag != null)
                .Select(it => it.Tag)
                .OfType<DbEquip>()
                .ToArray();
            return objs;
        }

        #region GetEditValueItemDisplayText

        /// <summary>
        /// Equipment shows its FullName; any other object uses the base class's text.
        /// </summary>
        protected override string GetEditValueItemDisplayText(object? obj)
        {
            if ((obj != null) && (obj is DbEquip))
            {
                return ((DbEquip)obj).FullName!;
            }

            return base.GetEditValueItemDisplayText(obj);
        }
        #endregion

        /// <summary>
        /// Gives the group of an equipment item, the group itself for a group, and null for
        /// anything else; menu and action code use it to reach the connection of either kind of
        /// node.
        /// </summary>
        private DbGroupConnection? GetDbGroupConnection(object equipOrGroupConnection)
        {
            DbGroupConnection? newCon = null;
            if (equipOrGroupConnection is DbEquip)
            {
                newCon = ((DbEquip)equipOrGroupConnection).GroupConnectionId;
            }
            else if (equipOrGroupConnection is DbGroupConnection)
            {
                newCon = (DbGroupConnection)equipOrGroupConnection;
            }
            return newCon;
        }
    }
}
