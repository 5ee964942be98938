/*
 * Shows measure-scheme data as one tree with up to four root folders: point groups, balance
 * groups, point lists, and an address hierarchy of addresses, nodes and points. The constructor
 * builds the toolbar and popup commands, the sort and icon tables and the tree event handlers.
 * OnLoadData fills the tree through UpdateObjectNode: OnUpdateObjectNode finds each parent through
 * GetParentObject, and OnFillObjectNodeSettings sets the icon, name, status image and unconfirmed
 * flag. Data events keep the tree current, OnSelectionChanged decides which commands are visible,
 * and OnAction runs them. Drag and drop moves addresses and nodes, with AllowAddObject deciding
 * which targets accept them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspDataControlMeasureSchemes : VspDataControlTree
    {
        /// <summary>
        /// Marker string put in the Tag of the recalculation command. OnAction compares the
        /// action's string user object against it.
        /// </summary>
        private const string Command_DeletePresentData = "DeletePresentData";

        /// <summary>
        /// Root folder nodes, set in OnLoadData only for the branches that are allowed. They stay
        /// null for disabled branches.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode rootNodeMeasureSchemeGroups;
        private DevExpress.XtraTreeList.Nodes.TreeListNode rootNodeBalanceGroups;
        private DevExpress.XtraTreeList.Nodes.TreeListNode rootNodeMeasureSchemeLists;
        private DevExpress.XtraTreeList.Nodes.TreeListNode rootNodeMeasureSchemes;
        /// <summary>
        /// Hidden Boolean column holding each node's unconfirmed status.
        /// TreeListControl_NodeCellStyle reads it to color the name.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn ColumnNotConfirm;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Node icons at fixed indices. SchemeTypeIndexes and OnFillObjectNodeSettings refer to
        /// them by number.
        /// </summary>
        private DevExpress.Utils.ImageCollection imageeTree;
        /// <summary>
        /// Status icons for the second image, reached through GetSecondImageIndex.
        /// </summary>
        private DevExpress.Utils.ImageCollection commonStatusImageCollection;

        /// <summary>
        /// Commands created in the constructor. OnSelectionChanged sets their visibility, and the
        /// actions in their Tags route clicks to OnAction.
        /// </summary>
        protected DevExpress.XtraBars.BarButtonItem BarItemNewCity { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewDistrict { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewStreet { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewHouse { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewGroup { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewEquipList { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemShowPollData { get; private set; }
        protected DevExpress.XtraBars.BarSubItem BarAnalysisMenu { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysis { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisTemperatureGraph { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisTemperatureGraphs { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisDailyTemperatureGraphs { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisRegimeConsumption { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisRegimeConsumptions { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisQualityHws { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisQualitysHws { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisSettings { get; private set; }

        protected DevExpress.XtraBars.BarSubItem BarSubItemViewReport { get; private set; }
        protected DevExpress.XtraBars.BarSubItem BarSubItemMakeReports { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemReportFiles { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessageStatus { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessage { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessageUser { get; private set; }

        protected DevExpress.XtraBars.BarButtonItem BarItemNewNode { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewMeasureScheme { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewMeasureSchemeList { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewBalanceGroup { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarItemNewMeasureSchemeGroup { get; private set; }

        protected DevExpress.XtraBars.BarSubItem BarServiceMenu { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarServiceDeletePresentData { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarServiceViewMeasureSchemeCouters { get; private set; }

        protected DevExpress.XtraBars.BarSubItem BarGroupOperationMenu { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpSeasons { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpOnOffJournal { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpCAAJournal { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpCustomProperties { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpReportCalcProperties { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpReportCollection { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpTemperatureGraph { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpReportTime { get; private set; }

        protected DevExpress.XtraBars.BarButtonItem BarNodeGroupOpNodeSettings { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem BarMSGroupOpContractParameters { get; private set; }

        /// <summary>
        /// These flags choose which branches are loaded and subscribed to. The constructor turns
        /// them all on before it creates the buttons, so a later change by the host affects loading
        /// and subscriptions but not which buttons exist.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowMeasureSchemes { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowMeasureSchemeLists { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelectBalanceGroupEnum AllowBalanceGroups { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowMeasureSchemeGroups { get; set; }

        /// <summary>
        /// Sort rank by node type, used by TreeListControl_CompareNodeValues when two nodes differ
        /// in type.
        /// </summary>
        private Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
        /// <summary>
        /// Sort rank of individual root folders, keyed by the ObjectRoot values stored in the
        /// fields below.
        /// </summary>
        private Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

        /// <summary>
        /// The root folders are taken once into these fields. Later code compares objects against
        /// the fields with ==, and OnLoadData creates the root nodes from the same values.
        /// </summary>
        private ObvaTo.Services.ObjectRoot rootObjectMeasureSchemeGroups = ObvaTo.Services.ObjectRoot.MeasureSchemeGroups;
        private ObvaTo.Services.ObjectRoot rootObjectBalanceGroups = ObvaTo.Services.ObjectRoot.BalanceGroups;
        private ObvaTo.Services.ObjectRoot rootObjectMeasureSchemeLists = ObvaTo.Services.ObjectRoot.MeasureSchemeLists;
        private ObvaTo.Services.ObjectRoot rootObjectMeasureSchemes = ObvaTo.Services.ObjectRoot.MeasureSchemes;



        /// <summary>
        /// Report buttons keyed by report type, so that OnSelectionChanged can show only the types
        /// the selection supports.
        /// </summary>
        protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsViewReport { get; private set; } = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();
        protected Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem> BarItemsMakeReports { get; private set; } = new Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>();
        /// <summary>
        /// Maps an exact SystemType flag combination to an index in imageeTree. The constructor
        /// fills it.
        /// </summary>
        private Dictionary<SchemeSystemTypeEnum, int> SchemeTypeIndexes = new Dictionary<SchemeSystemTypeEnum, int>();

        #region ' Конструкторы '

        /// <summary>
        /// Creates every command in a fixed order: the create buttons at the start of both bars,
        /// the address and object entries in the new-item submenu, and then the report, archive,
        /// analysis, message, service and group operation items from position 5 onward. It then
        /// fills the sort and icon tables and attaches the tree handlers.
        /// </summary>
        public VspDataControlMeasureSchemes()
        {
            // Runs first so that the tree image lists and ImagesTree exist before anything below
            // uses them.
            InitializeComponent();


            // Стандартно разрешены и перечни точек учета и точки учета и балансовые группы и группы точек учета
            AllowMeasureSchemes = true;
            AllowMeasureSchemeLists = true;
            AllowBalanceGroups = SelectBalanceGroupEnum.BalanceGroup;
            AllowMeasureSchemeGroups = true;



            // Инициализировать кнопочное меню
            DevExpress.XtraBars.BarItemLink link1, link2, link3;
            // Collects links that should start a new visual group. It is filled near the end of
            // the constructor.
            List<DevExpress.XtraBars.BarItemLink> barButtonItems = new List<DevExpress.XtraBars.BarItemLink>();

            // Forces link creation for the items already on the bars before new links are inserted
            // at fixed positions.
            this.BarManager.ForceLinkCreate();
            // The plain new button is hidden. New objects are created from the dedicated buttons
            // and the BarItemNewSub submenu.
            this.BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;

            // Images.Add returns the index of the added image, and all the address-type buttons
            // share it.
            int groupIconIndex = ImagesMenu.Images.Add(Properties.Resources.EquipType_Group_16x16, "Group");

            // The create buttons are inserted from position 0 in this order, so the toolbar and
            // popup both start with point group, balance group, list, then equipment list.
            // Disabled branches are left out without gaps.
            int listMenuGroupButIndex = 0;
            if (AllowMeasureSchemeGroups)
            {
                // Each image is inserted at the end of the list, so Images.Count - 1 right after
                // the insert is that image's index. The same pattern is used for every button
                // below.
                this.ImagesMenu.InsertImage(Properties.Resources.MeasureSchemeGroup_16x16, "MeasureSchemeGroup_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
                this.BarItemNewMeasureSchemeGroup = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Создать группу точек учета", this.ImagesMenu.Images.Count - 1);
                this.BarItemNewMeasureSchemeGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureSchemeGroup));
                this.BarItemNewMeasureSchemeGroup.ItemClick += this.BarMenuItemClick;
                // link1 and link2 keep the last toolbar and popup links inserted. The equipment
                // list insert further down is grouped with them.
                link1 = this.MenuBar.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewMeasureSchemeGroup);
                link2 = this.MenuPopup.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewMeasureSchemeGroup);
                listMenuGroupButIndex++;
            }

            if (AllowBalanceGroups != SelectBalanceGroupEnum.None)
            {
                this.ImagesMenu.InsertImage(Properties.Resources.BalanceGroup_16x16, "BalanceGroup_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
                this.BarItemNewBalanceGroup = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Создать балансовую группу", this.ImagesMenu.Images.Count - 1);
                this.BarItemNewBalanceGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbBalanceGroup));
                this.BarItemNewBalanceGroup.ItemClick += this.BarMenuItemClick;
                link1 = this.MenuBar.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewBalanceGroup);
                link2 = this.MenuPopup.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewBalanceGroup);
                listMenuGroupButIndex++;
            }

            this.ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Создать список точек учета", this.ImagesMenu.Images.Count - 1);
            this.BarItemNewMeasureSchemeList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureSchemeList));
            this.BarItemNewMeasureSchemeList.ItemClick += this.BarMenuItemClick;
            link1 = this.MenuBar.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewMeasureSchemeList);
            link2 = this.MenuPopup.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewMeasureSchemeList);
            listMenuGroupButIndex++;

            // Создать кнопку нового списка приборов
            this.ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewEquipList = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Создать список приборов", this.ImagesMenu.Images.Count - 1);
            this.BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
            this.BarItemNewEquipList.ItemClick += this.BarMenuItemClick;
            // The equipment list link is registered as a group with the last link inserted before
            // it, so both menus keep them together.
            this.RegBarGroupItemLink(link1, this.MenuBar.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewEquipList));
            this.RegBarGroupItemLink(link2, this.MenuPopup.ItemLinks.Insert(listMenuGroupButIndex, this.BarItemNewEquipList));



            // Создать кнопки для подменю нового адреса
            this.BarItemNewCity = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Город", groupIconIndex);
            // The address-type buttons go only into BarItemNewSub. Their Tag carries the
            // AddressTypeEnum that OnAction passes on to the address form.
            this.BarItemNewCity.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, AddressTypeEnum.City);
            this.BarItemNewCity.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewCity);

            this.BarItemNewDistrict = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Район", groupIconIndex);
            this.BarItemNewDistrict.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, AddressTypeEnum.District);
            this.BarItemNewDistrict.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewDistrict);

            this.BarItemNewStreet = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Улицу", groupIconIndex);
            this.BarItemNewStreet.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, AddressTypeEnum.Street);
            this.BarItemNewStreet.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewStreet);

            this.BarItemNewHouse = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Дом", groupIconIndex);
            this.BarItemNewHouse.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, AddressTypeEnum.House);
            this.BarItemNewHouse.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewHouse);

            this.BarItemNewGroup = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Группу", groupIconIndex);
            this.BarItemNewGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, AddressTypeEnum.Group);
            this.BarItemNewGroup.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewGroup);




            // The node and point create buttons join the same submenu after the address types.
            this.ImagesMenu.InsertImage(Properties.Resources.NodeR, "Node", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewNode = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Объект учета", this.ImagesMenu.Images.Count - 1);
            this.BarItemNewNode.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbNode));
            this.BarItemNewNode.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewNode);



            this.ImagesMenu.InsertImage(Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewMeasureScheme = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Точку учета", this.ImagesMenu.Images.Count - 1);
            this.BarItemNewMeasureScheme.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureScheme));
            this.BarItemNewMeasureScheme.ItemClick += this.BarMenuItemClick;
            this.BarItemNewSub.ItemLinks.Add(this.BarItemNewMeasureScheme);




            // Each following insert increments the index, so the report, archive, analysis,
            // message, service and group operation items keep this relative order.
            int actionIndex = 5;



            // Добавить кнопки сформировать отчет
            this.ImagesMenu.InsertImage(Properties.Resources.Report_16x16, "Report_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarSubItemViewReport = new DevExpress.XtraBars.BarSubItem(this.BarManager, "Сформировать отчет", this.ImagesMenu.Images.Count - 1);
            this.BarSubItemViewReport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // The report submenu goes on both bars. Only the popup link switches to caption and
            // glyph, while the toolbar keeps the item's CaptionInMenu style.
            link1 = this.MenuBar.ItemLinks.Insert(actionIndex, this.BarSubItemViewReport);
            link2 = link3 = this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarSubItemViewReport);
            link3.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            foreach (ReportTypeEnum reportType in new[]
            {
                 ReportTypeEnum.Daily
                ,ReportTypeEnum.Monthly
                ,ReportTypeEnum.EndOfMonth
                ,ReportTypeEnum.Yearly
                ,ReportTypeEnum.Current
                ,ReportTypeEnum.Archive
            })
            {
                // Every report button reuses the report icon added just above. Count - 1 still
                // points to it because no image is added inside the loop.
                var barButton = new DevExpress.XtraBars.BarButtonItem(this.BarManager, reportType.GetDescription(), this.ImagesMenu.Images.Count - 1);
                // View-report buttons pass true as the second MakeReportSettings argument, and the
                // make-reports buttons below pass false. OnAction hands either one to
                // VspFormCommonHelper.MakeReports together with the whole selection.
                barButton.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, true));
                barButton.ItemClick += this.BarMenuItemClick;
                this.BarSubItemViewReport.ItemLinks.Add(barButton);
                this.BarItemsViewReport[reportType] = barButton;
            }

            actionIndex++;



            // Добавить кнопки сформировать отчеты
            this.ImagesMenu.InsertImage(Properties.Resources.EquipType_MakeReports_16x16, "EquipType_MakeReports_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarSubItemMakeReports = new DevExpress.XtraBars.BarSubItem(this.BarManager, "Сформировать отчеты", this.ImagesMenu.Images.Count - 1);
            this.BarSubItemMakeReports.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // RegBarGroupItemLink joins the make-reports submenu to the view-report links kept in
            // link1 and link2. link3 is reused to restyle the new popup link.
            this.RegBarGroupItemLink(link1, this.MenuBar.ItemLinks.Insert(actionIndex, this.BarSubItemMakeReports));
            this.RegBarGroupItemLink(link2, link3 = this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarSubItemMakeReports));
            link3.UserPaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            foreach (ReportTypeEnum reportType in new[]
            {
                ReportTypeEnum.Daily,
                ReportTypeEnum.Monthly,
            })
            {
                var barButton = new DevExpress.XtraBars.BarButtonItem(this.BarManager, reportType.GetDescription(), this.ImagesMenu.Images.Count - 1);
                barButton.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, false));
                barButton.ItemClick += this.BarMenuItemClick;
                this.BarSubItemMakeReports.ItemLinks.Add(barButton);
                this.BarItemsMakeReports[reportType] = barButton;
            }

            actionIndex++;



            this.ImagesMenu.InsertImage(Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemReportFiles = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Сформированные отчеты", ImagesMenu.Images.Count - 1);
            this.BarItemReportFiles.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormReportFiles));
            this.BarItemReportFiles.ItemClick += this.BarMenuItemClick;
            this.RegBarGroupItemLink(link1, this.MenuBar.ItemLinks.Insert(actionIndex, this.BarItemReportFiles));
            this.RegBarGroupItemLink(link2, this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarItemReportFiles));
            actionIndex++;



            // Создать кнопку вывода данных Входов
            this.ImagesMenu.InsertImage(Properties.Resources.Set_ParamArchive, "ParamArchive_Set_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // The index is found by the key just inserted, which gives the same position as
            // Images.Count - 1.
            this.BarItemShowPollData = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Просмотр собранных данных", ImagesMenu.Images.IndexOf(ImagesMenu.Images["ParamArchive_Set_16x16"]));
            this.BarItemShowPollData.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormPollDataView));
            this.BarItemShowPollData.ItemClick += this.BarMenuItemClick;
            // Poll data viewing is added to the popup menu only, not to the toolbar.
            link2 = this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarItemShowPollData);
            actionIndex++;


            // Создать меню анализа
            this.ImagesMenu.InsertImage(Properties.Resources.Menu_Analysis_16x16, "Menu_Analysis_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // The analysis submenu is popup-only. Its first button reuses the same image, found by
            // key.
            this.BarAnalysisMenu = new DevExpress.XtraBars.BarSubItem(this.BarManager, "Анализ", ImagesMenu.Images.IndexOf(ImagesMenu.Images["Menu_Analysis_16x16"]));
            this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarAnalysisMenu);

            // Создать кнопку вызова формы анализа
            this.BarItemAnalysis = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ", ImagesMenu.Images.Keys.IndexOf("Menu_Analysis_16x16"));
            this.BarItemAnalysis.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysis));
            this.BarItemAnalysis.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysis);

            // Создать кнопку анализа температурного графика
            this.ImagesMenu.InsertImage(Properties.Resources.Analysis_TemperatureGraph_16x16, "Analysis_TemperatureGraph_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemAnalysisTemperatureGraph = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ температурного графика", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisTemperatureGraph.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisTemperatureGraph));
            this.BarItemAnalysisTemperatureGraph.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisTemperatureGraph);

            // Создать кнопку анализа температурных графиков
            this.BarItemAnalysisTemperatureGraphs = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ температурных графиков", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisTemperatureGraphs.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisTemperatureGraphs));
            this.BarItemAnalysisTemperatureGraphs.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisTemperatureGraphs);

            // Создать кнопку анализа температурных графиков (посуточно)
            this.BarItemAnalysisDailyTemperatureGraphs = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ температурных графиков (посуточно)", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisDailyTemperatureGraphs.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisDailyTemperatureGraphs));
            this.BarItemAnalysisDailyTemperatureGraphs.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisDailyTemperatureGraphs);

            // Создать кнопку анализа соблюдения режима теплопотребления
            this.ImagesMenu.InsertImage(Properties.Resources.Analysis_SO_16x16, "Analysis_SO_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemAnalysisRegimeConsumption = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ соблюдения режима теплопотребления", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisRegimeConsumption.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisRegimeConsumption));
            this.BarItemAnalysisRegimeConsumption.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisRegimeConsumption);

            // Создать кнопку анализа соблюдения режимов теплопотребления
            this.BarItemAnalysisRegimeConsumptions = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ соблюдения режимов теплопотребления", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisRegimeConsumptions.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisRegimeConsumptions));
            this.BarItemAnalysisRegimeConsumptions.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisRegimeConsumptions);

            // Создать кнопку анализа качества поставки ТУ
            this.ImagesMenu.InsertImage(Properties.Resources.Analysis_GVS_16x16, "Analysis_GVS_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemAnalysisQualityHws = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ качества поставки ГВС ТУ", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisQualityHws.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisQualityHws));
            this.BarItemAnalysisQualityHws.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisQualityHws);

            // Создать кнопку анализа качества поставки ГВС
            this.BarItemAnalysisQualitysHws = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Анализ качества поставки ГВС", this.ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisQualitysHws.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormAnalysisQualitysHws));
            this.BarItemAnalysisQualitysHws.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisQualitysHws);

            // Создать кнопку вызова формы настроек анализа
            this.ImagesMenu.InsertImage(Properties.Resources.Menu_AnalysisSettings, "Menu_AnalysisSettings", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // The analysis settings button gets its own image and closes the analysis submenu.
            this.BarItemAnalysisSettings = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Параметры анализа", ImagesMenu.Images.Count - 1);
            this.BarItemAnalysisSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFromMeasureSchemesAnalysisSettings));
            this.BarItemAnalysisSettings.ItemClick += this.BarMenuItemClick;
            this.BarAnalysisMenu.ItemLinks.Add(this.BarItemAnalysisSettings);

            actionIndex++;


            this.ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Состояние", this.ImagesMenu.Images.Count - 1);
            this.BarItemSystemMessageStatus.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageStatus));
            this.BarItemSystemMessageStatus.ItemClick += this.BarMenuItemClick;
            // The three message commands are popup-only and grouped together through link2.
            link2 = this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarItemSystemMessageStatus);
            actionIndex++;

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessageUser_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemSystemMessageUser = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Уведомления", this.ImagesMenu.Images.Count - 1);
            this.BarItemSystemMessageUser.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageUser));
            this.BarItemSystemMessageUser.ItemClick += this.BarMenuItemClick;
            this.RegBarGroupItemLink(link2, this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarItemSystemMessageUser));
            actionIndex++;

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemSystemMessage = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Журнал сообщений", this.ImagesMenu.Images.Count - 1);
            this.BarItemSystemMessage.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessage));
            this.BarItemSystemMessage.ItemClick += this.BarMenuItemClick;
            this.RegBarGroupItemLink(link2, this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarItemSystemMessage));
            actionIndex++;

            // The service submenu has no image. It holds the recalculation command, tagged with
            // Command_DeletePresentData, and the counter readings form.
            this.BarServiceMenu = new DevExpress.XtraBars.BarSubItem(this.BarManager, "Дополнительно");
            this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarServiceMenu);

            this.BarServiceDeletePresentData = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Выполнить пересчет приведенных данных");
            this.BarServiceDeletePresentData.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, Command_DeletePresentData);
            this.BarServiceDeletePresentData.ItemClick += this.BarMenuItemClick;
            this.BarServiceMenu.ItemLinks.Add(this.BarServiceDeletePresentData);

            this.ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarServiceViewMeasureSchemeCouters = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Показания счетчиков", this.ImagesMenu.Images.Count - 1);
            this.BarServiceViewMeasureSchemeCouters.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormMeasureSchemeCounters));
            this.BarServiceViewMeasureSchemeCouters.ItemClick += this.BarMenuItemClick;
            this.BarServiceMenu.ItemLinks.Add(this.BarServiceViewMeasureSchemeCouters);

            actionIndex++;

            // The group operation submenu is popup-only. Each of its buttons is made by
            // CreateGroupOperationMenuButtonItem with the image inserted just before it.
            this.BarGroupOperationMenu = new DevExpress.XtraBars.BarSubItem(this.BarManager, "Групповые операции");
            this.MenuPopup.ItemLinks.Insert(actionIndex, this.BarGroupOperationMenu);

            this.ImagesMenu.InsertImage(Properties.Resources.Seasons, "Seasons", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpSeasons = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeSeasons, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.BOReport2_16x16, "BOReport2_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpOnOffJournal = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeOnOffJournal, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.BOReport2_16x16, "BOReport2_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpCAAJournal = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeCAAJournal, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_CustomProperty_16x16, "Menu_CustomProperty_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpCustomProperties = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeCustomProperties, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_TemperatureGraph_16x16, "Menu_TemperatureGraph_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpTemperatureGraph = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeTemperatureGraph, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_Contract_16x16, "Menu_Contract_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpContractParameters = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeContractParameters, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.ReportViewCustomize, "ReportViewCustomize", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpReportCalcProperties = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeReportCalcProperties, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.Report_16x16, "Report_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            // This overload also passes an explicit caption.
            this.BarMSGroupOpReportCollection = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeReportCollection, "Список отчетных форм", this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarMSGroupOpReportTime = CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.MeasureSchemeReportTime, this.ImagesMenu.Images.Count - 1);

            this.ImagesMenu.InsertImage(Properties.Resources.GrOp_Menu_Node, "GrOp_Menu_Node", typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarNodeGroupOpNodeSettings = this.CreateGroupOperationMenuButtonItem(this.BarGroupOperationMenu, GroupOperationEnum.NodeSettings, this.ImagesMenu.Images.Count - 1);

            // The report items and the node settings item are passed to SetBeginGroupForLinks,
            // separating them from the point setting items above them in the submenu.
            UIHelpers.SetBeginGroupForLinks(new[]
            {
                this.BarMSGroupOpReportCalcProperties,
                this.BarMSGroupOpReportCollection,
                this.BarMSGroupOpReportTime,
            });

            UIHelpers.SetBeginGroupForLinks(new[]
            {
                this.BarNodeGroupOpNodeSettings,
            });



            // Every link collected here starts a visual group. The group operations menu joins
            // only when the feature is enabled.
            barButtonItems.AddRange(this.BarItemNewSub.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemOpen.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemNewNode.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemNewMeasureSchemeList.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarSubItemViewReport.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemShowPollData.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemSystemMessageStatus.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarAnalysisMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarItemAnalysisSettings.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            barButtonItems.AddRange(this.BarServiceMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            // The group operations submenu exists even when the feature is off. Only its group
            // start depends on the feature here, and OnSelectionChanged decides its visibility.
            if (VspFeatures.Client.GroupOperations.MeasureScheme.Enabled) barButtonItems.AddRange(this.BarGroupOperationMenu.Links.Cast<DevExpress.XtraBars.BarItemLink>());
            foreach (var item in barButtonItems)
            {
                item.BeginGroup = true;
            }







            // The order of these registrations is the sort order used by CompareNodeValues. Root
            // folders come first, then addresses, nodes and points.
            this.nodeTypeOrders.Add(typeof(ObvaTo.Services.ObjectRoot), this.nodeTypeOrders.Count);
            this.nodeTypeOrders.Add(typeof(DbAddress), this.nodeTypeOrders.Count);
            this.nodeTypeOrders.Add(typeof(DbNode), this.nodeTypeOrders.Count);
            this.nodeTypeOrders.Add(typeof(DbMeasureScheme), this.nodeTypeOrders.Count);

            // Among root folders, this order fixes the display: balance groups, point groups,
            // lists, then all points.
            this.nodeValueOrders.Add(this.rootObjectBalanceGroups, this.nodeValueOrders.Count);
            this.nodeValueOrders.Add(this.rootObjectMeasureSchemeGroups, this.nodeValueOrders.Count);
            this.nodeValueOrders.Add(this.rootObjectMeasureSchemeLists, this.nodeValueOrders.Count);
            this.nodeValueOrders.Add(this.rootObjectMeasureSchemes, this.nodeValueOrders.Count);

            // ColumnName
            this.ColumnName = this.TreeListControl.Columns.Add();
            this.ColumnName.Name = nameof(this.ColumnName);
            this.ColumnName.Caption = "Наименование";
            this.ColumnName.Visible = true;
            // A Custom sort mode routes all ordering through CompareNodeValues. Sorting stays
            // ascending, and users cannot change it because AllowSort is false, so the fixed root
            // and type order always holds.
            this.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.ColumnName.OptionsColumn.AllowSort = false;
            this.ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;

            // ColumnNotConfirm is hidden and kept out of the customization form, so users can
            // neither show nor move it.
            this.ColumnNotConfirm = this.TreeListControl.Columns.Add();
            this.ColumnNotConfirm.Name = nameof(this.ColumnNotConfirm);
            this.ColumnNotConfirm.Visible = false;
            this.ColumnNotConfirm.OptionsColumn.AllowSort = false;
            this.ColumnNotConfirm.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.ColumnNotConfirm.OptionsColumn.ShowInCustomizationForm = false;
            this.ColumnNotConfirm.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;

            // Multiple selection feeds GetSelectedObjects, which drag, delete and the multi-object
            // commands rely on.
            this.TreeListControl.OptionsSelection.MultiSelect = true;


            // The values here are positions in imageeTree, which InitializeComponent fills at
            // fixed indices 0 to 29. Inserting or reordering an image there shifts every index
            // below it, so this table and the literal indices in OnFillObjectNodeSettings must be
            // edited together. The trailing names give the image key expected at each index.
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI] = 2; // MeasureScheme_SO
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CW] = 3; // MeasureScheme_GVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.CW] = 4; // MeasureScheme_SO_GVS

            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.Refill] = 2; // MeasureScheme_SO
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.Refill] = 3; // MeasureScheme_GVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.Refill] = 4; // MeasureScheme_SO_GVS

            this.SchemeTypeIndexes[SchemeSystemTypeEnum.PCC] = 5; // MeasureScheme_HVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.PC] = 6; // MeasureScheme_Electric
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.PG] = 7; // MeasureScheme_GAS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.PS] = 8; // MeasureScheme_PS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.CW] = 9; // MeasureScheme_PS_GVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.Pressure] = 17; // MeasureScheme_Pressure
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.Refill] = 18; // MeasureScheme_Refill
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.SV] = 19; // MeasureScheme_SV
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.STV] = 20; // MeasureScheme_STV
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.Level] = 21; // MeasureScheme_Level
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.PCC | SchemeSystemTypeEnum.Refill] = 22; // MeasureScheme_SO_Refill_HVS
            // These keys were already assigned above. A dictionary indexer overwrites an existing
            // entry, so the later value wins: CI|Refill ends at 23 rather than 2, CW|Refill at 24
            // rather than 3, and CI|CW|Refill at 26 rather than 4. Moving these lines above the
            // earlier block would reverse the result.
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.Refill] = 23; // MeasureScheme_SO_Refill
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.Refill] = 24; // MeasureScheme_GVS_Refill
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.Refill] = 25; // MeasureScheme_SV_Refill
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.Refill] = 26; // MeasureScheme_SO_GVS_Refill
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.PCC | SchemeSystemTypeEnum.Refill] = 27; // MeasureScheme_GVS_Refill_HVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.PCC | SchemeSystemTypeEnum.Refill] = 28; // MeasureScheme_SO_GVS_Refill_HVS
            this.SchemeTypeIndexes[SchemeSystemTypeEnum.CI | SchemeSystemTypeEnum.CW | SchemeSystemTypeEnum.PCC] = 29; // MeasureScheme_SO_GVS_HVS



            // CompareNodeValues drives the Custom sort of ColumnName. The drag handlers replace
            // the tree's built-in node drag with the VspDragObject flow.
            this.TreeListControl.CompareNodeValues += this.TreeListControl_CompareNodeValues;
            this.TreeListControl.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Multiple;
            this.TreeListControl.BeforeDragNode += this.TreeListControl_BeforeDragNode;
            this.TreeListControl.DragOver += this.TreeListControl_DragOver;
            this.TreeListControl.CalcNodeDragImageIndex += this.TreeListControl_CalcNodeDragImageIndex;
            this.TreeListControl.DragDrop += this.TreeListControl_DragDrop;
            this.TreeListControl.CalcNode += this.TreeListControl_CalcNode;
            this.TreeListControl.NodeCellStyle += this.TreeListControl_NodeCellStyle;
        }

        private void TreeListControl_NodeCellStyle(object sender, DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            // Nodes with Id -100000 are skipped before the flag is read.
            if (e.Node.Id == -100000) return;
            if (e.Column == this.ColumnName)
            {
                // The flag is read as a non-nullable bool, which relies on
                // OnFillObjectNodeSettings having set it for every node that is styled.
                if ((bool)e.Node.GetValue(this.ColumnNotConfirm))
                {
                    e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
                }
            }
        }

        private void TreeListControl_CalcNode(object sender, VspTreeListCalcNodeEventArgs e)
        {
            e.HideEmptyImages = true;
        }

        /// <summary>
        /// With a filter set or in getting mode, only points, balance groups and point groups can
        /// be chosen. They are shown if they pass the filter, or always when there is no filter.
        /// Root folders, addresses and nodes stay visible only while they contain a visible item.
        /// Lists and other types are hidden. Without a filter and outside getting mode, Unknown
        /// defers to the base class.
        /// </summary>
        protected override VspTreeListNodeVisibleEnum OnVisibleNode(DevExpress.XtraTreeList.Nodes.TreeListNode node, bool isFitFilter)
        {
            if (this.Filter != null || this.GettingMode != VspDataControlGettingModeEnum.None)
            {
                // These are the only types that can be picked in getting mode, the same set that
                // OnAction and OnSelectionChanged accept for Get.
                if (node.Tag is DbMeasureScheme || node.Tag is DbBalanceGroup || node.Tag is DbMeasureSchemeGroup)
                {
                    if (this.Filter != null)
                    {
                        return (this.Filter.AllowObject(node.Tag)) ? VspTreeListNodeVisibleEnum.Show : VspTreeListNodeVisibleEnum.Hide;
                    }

                    return VspTreeListNodeVisibleEnum.Show;
                }
                else if (node.Tag is ObvaTo.Services.ObjectRoot || node.Tag is DbAddress || node.Tag is DbNode)
                {
                    return VspTreeListNodeVisibleEnum.ShowIfHasVisibleChildren;
                }

                return VspTreeListNodeVisibleEnum.Hide;
            }

            return VspTreeListNodeVisibleEnum.Unknown;
        }

        #endregion


        #region ' Данные (точки учета) '

        /// <summary>
        /// A UnitOfWork passed in Params is reused and marked as not owned, so disposing this
        /// control leaves it open for the caller. Otherwise the control creates its own. This runs
        /// only while Session is null, so repeated calls keep the first session.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (this.Session == null)
            {
                // The first UnitOfWork found among Params.Objects is used.
                var uofw = this.Params.Objects.FirstOrDefault(c => c is UnitOfWork) as UnitOfWork;
                if (uofw != null)
                {
                    this.Session = uofw;
                    this.SessionDontDispose = true;
                }
                else
                {
                    this.Session = VspClient.Default.CreateUnitOfWork(true);
                }

                // Data events for this session are subscribed before the class list is filled
                // below.
                VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Xpo);

                // Subscriptions follow the Allow flags, so a branch that is turned off does not
                // receive change events for its types.
                if (this.AllowMeasureSchemeGroups)
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeGroup)));

                if (this.AllowBalanceGroups != SelectBalanceGroupEnum.None)
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbBalanceGroup)));

                if (this.AllowMeasureSchemeLists)
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeList)));

                if (this.AllowMeasureSchemes)
                {
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbAddress)));
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNode)));
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureScheme)));
                    // DbEquip is subscribed even though it never becomes a node. Equipment changes
                    // are turned into point updates in OnUpdateObjects.
                    this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquip)));
                }
            }
        }


        /// <summary>
        /// Loading runs once, guarded by IsDataLoaded. Root folders are created before their
        /// contents. Within the points branch, addresses are loaded before nodes and nodes before
        /// points, so most parents already exist when their children are added.
        /// </summary>
        protected override void OnLoadData()
        {
            if (this.IsDataLoaded) return;

            // OnCreateSession keeps an existing session, so calling it here only creates one when
            // none exists yet.
            this.OnCreateSession();

            // BeginUpdate and EndUpdate group the whole load into a single redraw.
            this.BeginUpdate();

            if (this.AllowMeasureSchemeGroups)
            {
                // UpdateObjectNode gets a null parent and leaves placement to OnUpdateObjectNode.
                // GetParentObject gives no parent for a root object, so it becomes a top-level
                // node.
                this.rootNodeMeasureSchemeGroups = this.UpdateObjectNode(this.rootObjectMeasureSchemeGroups, null);

                // Each group returned for this Session is added, and GetParentObject places it
                // under the root just created.
                foreach (var MeasureSchemeGroup in StatusInfo.Default.GetDbMeasureSchemeGroups(this.Session))
                {
                    this.UpdateObjectNode(MeasureSchemeGroup, null);
                }
                this.rootNodeMeasureSchemeGroups.Expanded = true;
            }


            if (this.AllowBalanceGroups != SelectBalanceGroupEnum.None)
            {
                this.rootNodeBalanceGroups = this.UpdateObjectNode(this.rootObjectBalanceGroups, null);

                foreach (var BalanceGroup in StatusInfo.Default.GetDbBalanceGroups(this.Session))
                {
                    this.UpdateObjectNode(BalanceGroup, null);
                }
                this.rootNodeBalanceGroups.Expanded = true;
            }
            if (this.AllowMeasureSchemeLists)
            {
                this.rootNodeMeasureSchemeLists = this.UpdateObjectNode(this.rootObjectMeasureSchemeLists, null);

                foreach (var MeasureSchemeList in StatusInfo.Default.GetDbMeasureSchemeLists(this.Session))
                {
                    this.UpdateObjectNode(MeasureSchemeList, null);
                }
                this.rootNodeMeasureSchemeLists.Expanded = true;
            }
            if (this.AllowMeasureSchemes)
            {
                this.rootNodeMeasureSchemes = this.UpdateObjectNode(this.rootObjectMeasureSchemes, null);

                // Sub-addresses whose parent address comes later in this sequence are still placed
                // correctly, because OnUpdateObjectNode creates a missing parent first.
                foreach (var address in StatusInfo.Default.GetDbAddresses(this.Session))
                {
                    this.UpdateObjectNode(address, null);
                }
                foreach (var node in StatusInfo.Default.GetDbNodes(this.Session))
                {
                    this.UpdateObjectNode(node, null);
                }
                foreach (var measureScheme in StatusInfo.Default.GetDbMeasureSchemes(this.Session))
                {
                    this.UpdateObjectNode(measureScheme, null);
                }

                this.rootNodeMeasureSchemes.Expanded = true;
            }

            this.EndUpdate();

            // The tree is initialized before column fitting and focusing, so these calls act on
            // the loaded nodes. With an empty tree, visible index 0 gives no node and nothing is
            // focused.
            this.TreeListControl.ForceInitialize();
            this.TreeListControl.BestFitColumns(false);
            // Focuses the first visible node, normally the first root folder in the fixed root
            // order.
            this.TreeListControl.FocusedNode = this.TreeListControl.GetNodeByVisibleIndex(0);

            // Calling this once here sets the menus for the initial selection. After that, the
            // subscriptions below keep them in step with rights changes.
            OnUserRightsChanged();

            // Subscribing after the first OnUserRightsChanged call means later rights or object
            // changes refresh the menus for whatever is selected then.
            this.SubscribeToUserRightsChanged();           
            this.SubscribeToUserObjectsChanged();

            // Set last, so an exception during loading leaves IsDataLoaded false and a later call
            // loads again.
            this.IsDataLoaded = true;
        }

        /// <summary>
        /// A rights change reruns the selection logic, so OnSelectionChanged reads the new rights
        /// for the current selection.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            this.RaiseSelectionChanged();
        }

        /// <summary>
        /// Status codes come in as single-bit style values 0, 1, 2, 4 and 8 and are packed into the
        /// contiguous indices 0 to 4 of commonStatusImageCollection. For example, status 4 maps to
        /// index 3 and status 8 to index 4. The value -1, and any code not listed such as 3 or 16,
        /// gives -1, which shows no second image.
        /// </summary>
        private int GetSecondImageIndex(CommonStatusEnum commonStatus)
        {
            switch ((int)commonStatus)
            {
                case -1:
                    return -1;
                case 0:
                    return 0; // EquipStatus_Ok
                case 1:
                    return 1; // EquipStatus_NoControl
                case 2:
                    return 2; // EquipStatus_NoData
                case 4:
                    return 3; // EquipStatus_Warning
                case 8:
                    return 4; // EquipStatus_Error
            }

            return -1;
        }

        /// <summary>
        /// Fills icon, name, status image and unconfirmed flag for one object. The node's status
        /// comes from StatusInfo by Id for each persistent type.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, DevExpress.XtraTreeList.Nodes.TreeListNode node, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            // None is the starting status, and types that do not look one up keep it.
            var commonStatus = CommonStatusEnum.None;

            // Types are compared exactly, so a subclass of a listed type matches no branch and
            // gets no image or name set here.
            var objType = obj.GetType();

            if (objType == typeof(ObvaTo.Services.ObjectRoot))
            {
                settings.ImageIndex = 10; // EquipType_RootFolder_16x16
                settings.Name = ((ObvaTo.Services.ObjectRoot)obj).Name;
            }
            else if (objType == typeof(DbMeasureSchemeList))
            {
                settings.ImageIndex = 13; // EquipType_ListOfMeasureSchemes_16x16
                settings.Name = ((DbMeasureSchemeList)obj).Name;

                // Статус list
                commonStatus = StatusInfo.Default.GetMeasureSchemeListCommonStatus(((DbMeasureSchemeList)obj).Id);
            }
            else if (objType == typeof(DbAddress))
            {
                settings.ImageIndex = 11; // EquipType_Group_16x16
                settings.Name = ((DbAddress)obj).Name;

                // Статус адреса
                commonStatus = StatusInfo.Default.GetAddressCommonStatus(((DbAddress)obj).Id);
            }
            else if (objType == typeof(DbNode))
            {
                // Nodes of the Real type use image 0 and all others image 14.
                settings.ImageIndex = (((DbNode)obj).Type == (int)NodeTypeEnum.Real) ? 0 : 14;
                settings.Name = ((DbNode)obj).Name;

                // Статус объекта учета
                commonStatus = StatusInfo.Default.GetNodeCommonStatus(((DbNode)obj).Id);
            }
            else if (objType == typeof(DbMeasureScheme))
            {
                // The key is the scheme's SystemType cast to the flag enum, so only exact flag
                // combinations listed in the constructor match. Any other combination, such as
                // PC|Refill, falls back to index 1. A subset of flags does not match either.
                if (!this.SchemeTypeIndexes.TryGetValue((SchemeSystemTypeEnum)((DbMeasureScheme)obj).SchemeId.SystemType, out int imageIndex))
                    imageIndex = 1; // MeasureScheme_Common

                settings.ImageIndex = imageIndex;
                settings.Name = ((DbMeasureScheme)obj).FullName;

                // Статус точки учета
                commonStatus = StatusInfo.Default.GetMeasureSchemeCommonStatus(((DbMeasureScheme)obj).Id);
            }
            else if (objType == typeof(DbBalanceGroup))
            {
                settings.ImageIndex = 15; // BalanceGroup_16x16
                settings.Name = ((DbBalanceGroup)obj).Name;

                // Статус группы
                commonStatus = StatusInfo.Default.GetBalanceGroupCommonStatus(((DbBalanceGroup)obj).Id);
            }
            else if (objType == typeof(DbMeasureSchemeGroup))
            {
                settings.ImageIndex = 16; // MeasureSchemeGroup_16x16
                settings.Name = ((DbMeasureSchemeGroup)obj).Name;

                // Статус группы
                commonStatus = StatusInfo.Default.GetMeasureSchemeGroupCommonStatus(((DbMeasureSchemeGroup)obj).Id);
            }
            else if (objType == typeof(ObjectMeasureSchemeSymbolSchemes))
            {
                // Symbol scheme objects use images 1 and 12, with their ToString text as the name.
                settings.ImageIndex = 1;
                settings.Name = obj.ToString();
            }
            else if (objType == typeof(ObjectMeasureSchemeSymbolScheme))
            {
                settings.ImageIndex = 12;
                settings.Name = obj.ToString();
            }

            // The status is first reduced by GetMaxCommonStatus, so GetSecondImageIndex only sees
            // one of the listed codes for a combined status. For types not matched above (root
            // folders and the symbol scheme objects), the status is still None at this point.
            settings.SecondImageIndex = this.GetSecondImageIndex(SystemMessageHelper.GetMaxCommonStatus(commonStatus));
            // The value is stored by column position and read back as a bool in
            // TreeListControl_NodeCellStyle. This column must exist before any node is filled,
            // which is why it is created in the constructor ahead of data loading.
            settings.ColumnValues[this.ColumnNotConfirm.AbsoluteIndex] = SystemMessageHelper.GetNotConfirm(commonStatus);
        }

        /// <summary>
        /// Removes the object's node through the ObjectNodes map, the same way for every type.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            this.TreeListControl.ObjectNodes.Remove(objectInfo.Object);
        }

        /// <summary>
        /// An equipment change is traced to the points that use it: equipment, then node equipment
        /// links, then measure schemes. Only points the user is allowed to see are refreshed.
        /// Setting handled keeps the base class from treating DbEquip as a node of its own.
        /// </summary>
        protected override void OnUpdateObjects(XPClassInfo classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
            // Compared by reference with the DbEquip class info. For other classes handled stays
            // false and the base handling runs.
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                handled = true;

                var equips = objectInfos.Select(it => it.Object).OfType<DbEquip>().ToArray();
                // Both queries run on this control's Session. With no DbEquip objects in the
                // event, the arrays stay empty and nothing is updated.
                var nodeEquips = Session.Query<DbNodeEquip>().Where(it => equips.Contains(it.EquipId)).ToArray();
                var MeasureSchemes = Session.Query<DbMeasureScheme>().Where(it => nodeEquips.Contains(it.NodeEquipId)).ToArray();
                foreach (var MeasureScheme in MeasureSchemes)
                {
                    if (StatusInfo.Default.IsAllowedMeasureScheme(MeasureScheme.Id))
                    {
                        this.UpdateObjectNode(MeasureScheme, null);
                    }
                }
            }
        }

        /// <summary>
        /// Each changed object is redrawn only if StatusInfo still allows it. Objects of other
        /// types are ignored here.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Each branch checks with StatusInfo by Id whether the user may see the object before
            // calling UpdateObjectNode.
            if (objectInfo.Object is DbAddress)
            {
                if (StatusInfo.Default.IsAllowedAddress(((DbAddress)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
            else if (objectInfo.Object is DbNode)
            {
                if (StatusInfo.Default.IsAllowedNode(((DbNode)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
            else if (objectInfo.Object is DbMeasureScheme)
            {
                if (StatusInfo.Default.IsAllowedMeasureScheme(((DbMeasureScheme)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
            else if (objectInfo.Object is DbMeasureSchemeList)
            {
                if (StatusInfo.Default.IsAllowedMeasureSchemeList(((DbMeasureSchemeList)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
            else if (objectInfo.Object is DbBalanceGroup)
            {
                if (StatusInfo.Default.IsAllowedBalanceGroup(((DbBalanceGroup)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
            else if (objectInfo.Object is DbMeasureSchemeGroup)
            {
                if (StatusInfo.Default.IsAllowedMeasureSchemeGroup(((DbMeasureSchemeGroup)objectInfo.Object).Id))
                {
                    this.UpdateObjectNode(objectInfo.Object, null);
                }
            }
        }

        /// <summary>
        /// This defines the tree's structure. Lists, balance groups and point groups sit directly
        /// under their root folders. An address or node with no parent address sits under the
        /// all-points root. A point sits under its node. Anything else returns null, which means
        /// top level. The drag and drop rules use the same chain to find ancestors.
        /// </summary>
        private object GetParentObject(object obj)
        {
            if (obj is DbMeasureSchemeList)
            {
                return this.rootObjectMeasureSchemeLists;
            }
            else if (obj is DbAddress)
            {
                // AddressId is cast to object so that ?? can fall back to the ObjectRoot, whose
                // type differs. For example, a street under a city returns the city, while a city
                // with a null AddressId returns rootObjectMeasureSchemes.
                return (object)((DbAddress)obj).AddressId ?? this.rootObjectMeasureSchemes;
            }
            else if (obj is DbNode)
            {
                return (object)((DbNode)obj).AddressId ?? this.rootObjectMeasureSchemes;
            }
            else if (obj is DbMeasureScheme)
            {
                // A point with a null NodeId has no parent and is placed at the top level.
                return ((DbMeasureScheme)obj).NodeId;
            }
            else if (obj is DbBalanceGroup)
            {
                return this.rootObjectBalanceGroups;
            }
            else if (obj is DbMeasureSchemeGroup)
            {
                return this.rootObjectMeasureSchemeGroups;
            }

            return null;
        }

        /// <summary>
        /// If the parent node does not exist yet, it is created first by recursion. A child can
        /// therefore arrive before its parent, both during loading and from data events, and still
        /// land in the right place.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            // parentNode keeps whatever the caller passed unless GetParentObject returns a parent.
            var parentObj = this.GetParentObject(obj);
            if (parentObj != null)
            {
                // A parent object without a node reads as null, which triggers the recursive
                // creation below.
                parentNode = this.TreeListControl.ObjectNodes[parentObj];
                if (parentNode == null)
                {
                    // The recursion climbs as far as needed. For a point whose node and address
                    // are both missing, the address is created first, then the node, then the
                    // point.
                    parentNode = this.UpdateObjectNode(parentObj, null);
                }
            }
        }

        /// <summary>
        /// Nodes of the same type fall into two cases. If both are root folders registered in
        /// nodeValueOrders, their registration order decides: balance groups, then point groups,
        /// then lists, then all points. Otherwise nodes are compared case-insensitively by their
        /// display text. Nodes of different types are ordered by nodeTypeOrders. For example, a
        /// DbAddress (1) sorts before a DbNode (2).
        /// </summary>
        private void TreeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
        {
            // Exact runtime types are compared, so only nodes of the same class share the first
            // branch.
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
            {
                // Both tags must be registered. Any other same-type pair falls through to the name
                // comparison.
                if (this.nodeValueOrders.TryGetValue(e.Node1.Tag, out int order1) && this.nodeValueOrders.TryGetValue(e.Node2.Tag, out int order2))
                {
                    e.Result = order1.CompareTo(order2);
                }
                else
                {
                    // This cast assumes the name column holds strings. ColumnName is declared with
                    // an unbound String type for this reason.
                    e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                }
            }
            else
            {
                // A type missing from nodeTypeOrders gets Count (4), so lists, groups and symbol
                // scheme objects sort after every registered type. Two such types compare equal to
                // each other.
                if (!this.nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out int order1))
                    order1 = this.nodeTypeOrders.Count;
                if (!this.nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out int order2))
                    order2 = this.nodeTypeOrders.Count;

                e.Result = order1.CompareTo(order2);
            }
        }

        #endregion


        #region ' Drag & Drop '

        /// <summary>
        /// The drag image is disabled for every node.
        /// </summary>
        private void TreeListControl_CalcNodeDragImageIndex(object sender, DevExpress.XtraTreeList.CalcNodeDragImageIndexEventArgs e)
        {
            // An image index of -1 shows no drag image.
            e.ImageIndex = -1;
        }
        /// <summary>
        /// This keeps only the topmost objects of a selection. Any object whose ancestor chain, as
        /// given by GetParentObject, reaches another selected object is dropped. For example, if
        /// address A and node N under A are both selected, only A remains, so N moves with A
        /// instead of being reparented twice. A parent that is not itself selected does not remove
        /// anything.
        /// </summary>
        private HashSet<object> GetOnlyParentObjects(IList<object> data)
        {
            // Removal is tested against this shrinking set, but the walk continues past removed
            // objects to higher ancestors. So with P, A under P and C under A all selected, only P
            // remains.
            var objectSet = data.ToHashSet();
            foreach (var obj in data)
            {
                object parent = this.GetParentObject(obj);
                while (parent != null)
                {
                    if (objectSet.Contains(parent))
                    {
                        objectSet.Remove(obj);
                        break;
                    }
                    parent = this.GetParentObject(parent);
                }
            }

            return objectSet;
        }

        private void TreeListControl_DragOver(object sender, DragEventArgs e)
        {
            // DragOver and DragDrop repeat the same rights check, hit test and rules. The effect
            // shown while dragging must predict what the drop will do, so a change to one must be
            // mirrored in the other.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage))
            {
                // When GetData gives null, or a payload other than VspSelectedData, the effect
                // ends as None.
                var obj = VspDragObject.GetData(e.Data);

                if (obj != null && obj.DragObject is VspSelectedData)
                {
                    // The drop target is the node under the cursor. Screen coordinates from the
                    // event are converted to client coordinates before the hit test.
                    DevExpress.XtraTreeList.Nodes.TreeListNode parentNode = this.TreeListControl.CalcHitInfo(this.TreeListControl.PointToClient(new Point(e.X, e.Y))).Node;
                    if (parentNode != null && parentNode.Tag != null)
                    {
                        var data = (VspSelectedData)obj.DragObject;
                        // Equipment-only data over a node shows Copy, and DragDrop then opens the
                        // node form for the same case.
                        if (data.HasAnyEquip && !data.HasAnyMeasureScheme && parentNode.Tag is DbNode)
                        {
                            e.Effect = DragDropEffects.Copy;
                            return;
                        }

                        // Every top-level dragged object must be accepted by the target. A single
                        // refused object turns the whole drop into None.
                        if (this.GetOnlyParentObjects(data.Objects).All(it => AllowAddObject(parentNode.Tag, it)))
                        {
                            e.Effect = DragDropEffects.Move;
                            return;
                        }

                    }
                }
            }

            e.Effect = DragDropEffects.None;
        }

        private void TreeListControl_DragDrop(object sender, DragEventArgs e)
        {
            // Without the Manage right the drop is ignored, as DragOver's None effect showed.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage))
            {
                var obj = VspDragObject.GetData(e.Data);

                if (obj != null && obj.DragObject is VspSelectedData)
                {
                    DevExpress.XtraTreeList.Nodes.TreeListNode parentNode = this.TreeListControl.CalcHitInfo(this.TreeListControl.PointToClient(new Point(e.X, e.Y))).Node;
                    if (parentNode != null && parentNode.Tag != null)
                    {
                        var data = (VspSelectedData)obj.DragObject;
                        // Dropping equipment-only data onto a node is checked before the move
                        // rule. It opens the node form with the equipment instead of moving
                        // anything, which matches the Copy effect set in DragOver.
                        if (data.HasAnyEquip && !data.HasAnyMeasureScheme && parentNode.Tag is DbNode)
                        {
                            // Добавить приборы учета в существующий субучасток
                            var allEquips = data.TotalEquips(Session);
                            // The node form opens standalone for modification, with the dropped
                            // equipment as an extra argument. The drop itself writes nothing.
                            this.OpenForm<VspFormNode, DbNode>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, parentNode.Tag, allEquips);
                            return;
                        }

                        // This repeats DragOver's move test on the same top-level objects, so a
                        // drop that showed Move is checked again against the current data.
                        var parentObjects = this.GetOnlyParentObjects(data.Objects);
                        if (parentObjects.All(it => AllowAddObject(parentNode.Tag, it)))
                        {
                            // Перемещение
                            using (var session = VspClient.Default.CreateUnitOfWork(true))
                            {
                                // The move is written through a new unit of work, so the tree's
                                // own Session is not changed directly. Both the moved objects and
                                // the target are cloned into that unit of work, which is required
                                // because XPO references must belong to the same session. The tree
                                // itself is updated afterwards through the data events subscribed
                                // in OnCreateSession.
                                var clonedObjects = parentObjects.Select(it => VspDataHelper.CloneObject(session, (PersistentBase)it)).ToList();
                                PersistentBase parentObjectClone = null;

                                // When the drop target is a root folder, which is not a
                                // PersistentBase, the parent clone stays null. Assigning null to
                                // AddressId moves the object to the top level.
                                if (parentNode.Tag != null && parentNode.Tag is PersistentBase)
                                {
                                    parentObjectClone = VspDataHelper.CloneObject(session, (PersistentBase)parentNode.Tag);
                                }

                                foreach (var clonedObject in clonedObjects)
                                {
                                    // The cast to DbAddress relies on AllowAddObject. It passes
                                    // only when the target is the all-points root, which gives a
                                    // null clone, or a DbAddress. Other types are not reparented
                                    // in this loop.
                                    if (clonedObject is DbAddress)
                                    {
                                        ((DbAddress)clonedObject).AddressId = (DbAddress)parentObjectClone;
                                    }
                                    else if (clonedObject is DbNode)
                                    {
                                        ((DbNode)clonedObject).AddressId = (DbAddress)parentObjectClone;
                                    }
                                }

                                // All moved objects are committed in one call, so a multi-object
                                // drop is saved together.
                                session.CommitChanges();
                            }
                        }
                    }
                }
            }
        }

        private void TreeListControl_BeforeDragNode(object sender, DevExpress.XtraTreeList.BeforeDragNodeEventArgs e)
        {
            // The tree's built-in node drag is always cancelled. When a drag is allowed, it is
            // started manually with a VspDragObject carrying the selected data, so other controls
            // can read the same payload. Dragging is disabled in getting mode.
            e.CanDrag = false;

            if (this.GettingMode == VspDataControlGettingModeEnum.None)
            {
                // GetSelectedObjects may give null or an empty array, and then no drag starts.
                var selectedObjects = this.GetSelectedObjects();
                if (selectedObjects != null && selectedObjects.Length > 0)
                {
                    var dragObject = new VspSelectedData(selectedObjects);
                    // Copy and Move are both allowed effects, so DragOver can choose either one.
                    DoDragDrop(new VspDragObject(this, dragObject), DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy);
                }
            }
        }

        #endregion


        #region ' Методы '

        /// <summary>
        /// This collects the points under an object. Addresses recurse into sub-addresses and
        /// nodes, and the all-points root takes every point in the Session. The HashSet removes
        /// duplicates. Other objects, such as lists or groups, add nothing.
        /// </summary>
        public void FillMeasureSchemes(HashSet<DbMeasureScheme> measureSchemes, object obj)
        {
            if (obj is DbMeasureScheme)
            {
                measureSchemes.Add((DbMeasureScheme)obj);
            }
            else if (obj is DbNode)
            {
                // AddRange adds each point to the HashSet, and a point reached through several
                // selected objects is kept once.
                measureSchemes.AddRange(Session.Query<DbMeasureScheme>().Where(it => it.NodeId == (DbNode)obj));
            }
            else if (obj is DbAddress)
            {
                foreach (var subaddress in Session.Query<DbAddress>().Where(it => it.AddressId == (DbAddress)obj))
                {
                    this.FillMeasureSchemes(measureSchemes, subaddress);
                }

                foreach (var node in Session.Query<DbNode>().Where(it => it.AddressId == (DbAddress)obj))
                {
                    this.FillMeasureSchemes(measureSchemes, node);
                }
            }
            else if (obj == this.rootObjectMeasureSchemes)
            {
                // Compared by reference with the all-points root. The other root folders add
                // nothing.
                measureSchemes.AddRange(Session.Query<DbMeasureScheme>());
            }
        }

        /// <summary>
        /// This collects an object and everything nested under it for deletion: sub-addresses,
        /// nodes, points, and list items of a list. The collection is depth-first through Session
        /// queries.
        /// </summary>
        private void FillObjectToDelete(PersistentBase obj, HashSet<PersistentBase> objectsToDelete)
        {
            // The object is added before its children are collected, and HashSet.Add ignores one
            // already present.
            objectsToDelete.Add(obj);

            // Добавляем вложенные объекты
            var lObjectsInternal = new List<DevExpress.Xpo.PersistentBase>();
            if (obj is DbAddress) // Адреса
            {
                // Включить подадреса
                lObjectsInternal.AddRange(
                    from it in Session.Query<DbAddress>()
                    where it.AddressId == (DbAddress)obj
                    select it);

                // Включить объекты в адресе
                lObjectsInternal.AddRange(
                    from it in Session.Query<DbNode>()
                    where it.AddressId == (DbAddress)obj
                    select it);
            }
            else if (obj is DbNode) // Объекты
            {
                lObjectsInternal.AddRange(from it in Session.Query<DbMeasureScheme>()
                                          where it.NodeId == (DbNode)obj
                                          select it);
            }
            else if (obj is DbMeasureSchemeList) // Перечни точек учета
            {
                lObjectsInternal.AddRange(from it in Session.Query<DbMeasureSchemeListItem>()
                                          where it.MeasureSchemeListId == (DbMeasureSchemeList)obj
                                          select it);
            }

            // Рекурсивный вызов данного метода для раскрытия объектов
            foreach (var objInternal in lObjectsInternal)
            {
                // Children are gathered into a list first and recursed afterwards, so each level's
                // query completes before the next level starts.
                this.FillObjectToDelete(objInternal, objectsToDelete);
            }
        }

        /// <summary>
        /// Works in three stages. In getting mode it only vets Get. Otherwise, with a non-empty
        /// selection, multi-object actions run on the whole selection: list creation, reports,
        /// group operations, message forms, multi-point analyses and delete. The remaining actions
        /// need exactly one selected object. An empty selection outside getting mode does nothing.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            object singleObj = null;
            var selectedObjects = this.GetSelectedObjects();

            if (this.GettingMode != VspDataControlGettingModeEnum.None)
            {
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    // In getting mode, an empty selection or one with any other type sets Handled.
                    // This stops the get action for that selection.
                    if (selectedObjects == null || selectedObjects.Length <= 0 || selectedObjects.Any(it => it.GetType() != typeof(DbMeasureScheme) && it.GetType() != typeof(DbBalanceGroup) && it.GetType() != typeof(DbMeasureSchemeGroup)))
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (selectedObjects != null && selectedObjects.Length > 0)
            {
                var data = new VspSelectedData(selectedObjects);

                if (e.Action.ActionType == VspDataControlActionEnum.ItemNew)
                {
                    if (e.Action.UserObject is Type)
                    {
                        var type = (Type)e.Action.UserObject;
                        if (type == typeof(DbMeasureSchemeList))
                        {
                            // A new point list is offered from the lists root or from any
                            // selection containing points, and only with the list right. Otherwise
                            // the action does nothing.
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ManageLists) && (data.SingleObject == this.rootObjectMeasureSchemeLists || data.HasAnyMeasureScheme))
                            {
                                VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, this.Session, data);
                            }
                            return;
                        }
                        else if (type == typeof(DbEquipList))
                        {
                            // An equipment list needs equipment in the selection and the
                            // Equip_UseTypes right. Without them the action returns and opens
                            // nothing.
                            if (data.HasAnyEquip && VspClient.Default.UserRights.Allow(UserRightEnum.Equip_UseTypes))
                            {
                                VspFormManager.OpenForm<VspFormEquipList>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, this.Session, data);
                            }
                            return;
                        }
                        else if (type == typeof(DbSymbolScheme) && selectedObjects.Length > 1 && (Type)e.Action.UserObject == typeof(DbSymbolScheme))
                        {
                            // The symbol scheme editor opens only when more than one object is
                            // selected.
                            SymbolSchemeHelper.OpenEditor(this.ParentForm, data, SetTypeEnum.SymbolMeasureScheme);
                            return;
                        }
                    }
                }
                else if (e.Action.ActionType == VspDataControlActionEnum.ItemOpen)
                {
                    // Report buttons carry MakeReportSettings, and the whole selection is passed
                    // on, so reports can run for many points at once.
                    if (e.Action.UserObject is MakeReportSettings)
                    {
                        var settings = (MakeReportSettings)e.Action.UserObject;
                        VspFormCommonHelper.MakeReports(data, settings);
                        return;
                    }
                    else if (e.Action.UserObject is GroupOperationEnum)
                    {
                        var groupOperation = (GroupOperationEnum)e.Action.UserObject;
                        HandleMeasureSchemeGroupOperation(e, data, groupOperation);
                        return;
                    }
                    else if (e.Action.UserObject is Type)
                    {
                        // The three message forms share one way of building their object list and
                        // differ only in the form they open.
                        if (e.Action.UserObject == typeof(VspFormSystemMessage) || e.Action.UserObject == typeof(VspFormSystemMessageUser) || e.Action.UserObject == typeof(VspFormSystemMessageStatus))
                        {
                            var objs = new List<object>();

                            // If the all-points root is selected, only that entry is passed on and
                            // any other selected objects are ignored.
                            if (selectedObjects.Any(it => it == this.rootObjectMeasureSchemes))
                            {
                                objs.Add(SystemMessageShowObject.AllMeaureSchemes);
                            }
                            else
                            {
                                foreach (var obj in selectedObjects)
                                {
                                    if (obj is DbMeasureScheme || obj is DbNode || obj is DbAddress || obj is DbMeasureSchemeList || obj is DbMeasureSchemeGroup || obj is DbBalanceGroup)
                                    {
                                        // Objects of other types, such as the other root folders,
                                        // are skipped. If none remain, no form opens.
                                        objs.Add(SystemMessageShowObject.FormDb(obj));
                                    }
                                }
                            }

                            if (objs.Count > 0)
                            {
                                if (e.Action.UserObject == typeof(VspFormSystemMessage))
                                {
                                    VspFormManager.OpenForm<VspFormSystemMessage>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, objs.ToArray());
                                }
                                else if ((Type)e.Action.UserObject == typeof(VspFormSystemMessageUser))
                                {
                                    VspFormManager.OpenForm<VspFormSystemMessageUser>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, objs.ToArray());
                                }
                                else
                                {
                                    VspFormManager.OpenForm<VspFormSystemMessageStatus>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, objs.ToArray());
                                }
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFormReportFiles))
                        {
                            // Report files open only when the selection resolves to at least one
                            // equipment Id.
                            if (data.TotalEquipIds.Count > 0)
                            {
                                VspFormCommonHelper.ShowReportFiles(data);
                            }
                        }
                        else if (e.Action.UserObject == typeof(VspFormAnalysisTemperatureGraphs))
                        {
                            // ThrowExceptionIfDeny is called before the selection test, so a
                            // missing right stops the action before any form is considered.
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);

                            if (data.HasAnyMeasureSchemeWithAllowTemperatureGraph)
                            {
                                VspFormManager.OpenForm<VspFormAnalysisTemperatureGraphs>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisDailyTemperatureGraphs))
                        {
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);

                            if (data.HasAnyMeasureSchemeWithAllowTemperatureGraph)
                            {
                                VspFormManager.OpenForm<VspFormAnalysisDailyTemperatureGraphs>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisRegimeConsumptions))
                        {
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);

                            if (data.HasAnyMeasureSchemeForAnalysisRegimeComsumption)
                            {
                                VspFormManager.OpenForm<VspFormAnalysisRegimeConsumptions>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, data);
                                e.Handled = true;
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisQualitysHws))
                        {
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);

                            if (data.HasAnyMeasureSchemeForAnalysisQualityHws)
                            {
                                VspFormManager.OpenForm<VspFormAnalysisQualitysHws>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, data);
                                e.Handled = true;
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFromMeasureSchemesAnalysisSettings))
                        {
                            // This form needs both the analysis right and the edit right.
                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon, UserRightEnum.MeasureScheme_EditCommon);

                            // Справедливо для выбранной точки учета и выше
                            if (data.HasAnyMeasureScheme)
                            {
                                VspFormManager.OpenForm<VspFromMeasureSchemesAnalysisSettings>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, data);
                                e.Handled = true;
                            }
                        }
                        else if ((Type)e.Action.UserObject == typeof(VspFormMeasureSchemeCounters))
                        {
                            VspFormManager.OpenForm<VspFormMeasureSchemeCounters>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, data);
                            e.Handled = true;
                        }
                    }
                }
                else if (e.Action.ActionType == VspDataControlActionEnum.ItemDelete)
                {
                    // Deletion is handled entirely by the helper, including confirmation. No later
                    // single-object handling runs for delete.
                    var objectsToDelete = VspFormCommonHelper.GetObjectsToDelete(selectedObjects);
                    if (objectsToDelete.Count > 0)
                    {
                        VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, objectsToDelete,
                            "Удалить выбранные элементы?" +
                            "\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                    }
                    return;
                }

                // singleObj is set only for an exact single selection. Every branch below that
                // needs it does nothing for multiple selections.
                if (selectedObjects.Length == 1)
                {
                    singleObj = selectedObjects[0];
                }

                switch (e.Action.ActionType)
                {
                    case VspDataControlActionEnum.ItemNew:
                        if (e.Action.UserObject is Type)
                        {
                            var type = (Type)e.Action.UserObject;
                            if (type == typeof(DbNode))
                            {
                                // Creating a node needs exactly one selected object. Any object
                                // other than an address gives a node at the top level.
                                if (singleObj == null) return;

                                // A new node gets an address parent only when an address is
                                // selected. From the root it is created at the top level.
                                object parent = null;
                                if (singleObj is DbAddress) parent = singleObj;

                                // The right is checked only after the selection test, so a
                                // multiple selection returns quietly, while a single selection
                                // without the right throws.
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_Manage);
                                this.OpenFormForCreateObject<VspFormNode, DbNode>(parent);
                                e.Handled = true;
                                return;
                            }
                            else if (type == typeof(DbMeasureScheme))
                            {
                                // A new point requires exactly one selected DbNode.
                                if (singleObj == null || singleObj.GetType() != typeof(DbNode)) return;

                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_Manage);
                                this.OpenFormForCreateObject<VspFormMeasureScheme, DbMeasureScheme>(singleObj);
                                e.Handled = true;
                                return;
                            }
                            else if (type == typeof(DbBalanceGroup))
                            {
                                // Balance groups and point groups are created without a parent,
                                // whatever is selected.
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ManageBalanceGroup);
                                this.OpenFormForCreateObject<VspFormBalanceGroup, DbBalanceGroup>();
                                e.Handled = true;
                                return;
                            }
                            else if (type == typeof(DbMeasureSchemeGroup))
                            {
                                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ManageMeasureSchemeGroup);
                                this.OpenFormForCreateObject<VspFormMeasureSchemeGroup, DbMeasureSchemeGroup>();
                                e.Handled = true;
                                return;
                            }
                        }
                        else if (e.Action.UserObject is AddressTypeEnum)
                        {
                            VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage);

                            // The address type comes from the button's Tag. The parent is the
                            // selected address, or null for any other single object and for
                            // multiple selections.
                            var addressType = (AddressTypeEnum)e.Action.UserObject;

                            DbAddress parent = null;

                            if (singleObj != null && singleObj is DbAddress) parent = (DbAddress)singleObj;

                            this.OpenFormForCreateObject<VspFormAddress, DbAddress>(new CreatAddressParams(parent, addressType));

                            e.Handled = true;

                            return;
                        }
                        break;

                    case VspDataControlActionEnum.ItemOpen:

                        // With no user object the single selected object opens in the form for its
                        // exact type. Point lists use this Session in an MDI form, and the others
                        // open in standalone forms.
                        if (singleObj != null)
                        {
                            var type = singleObj.GetType();
                            if (e.Action.UserObject == null)
                            {
                                if (singleObj.GetType() == typeof(DbMeasureSchemeList))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ManageLists);
                                    VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, this.Session, singleObj);
                                    return;
                                }
                                else if (singleObj.GetType() == typeof(DbAddress))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ViewCommon);
                                    VspFormManager.OpenForm<VspFormAddress>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, singleObj);
                                    return;
                                }
                                else if (singleObj.GetType() == typeof(DbNode))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ViewCommon);
                                    VspFormManager.OpenForm<VspFormNode>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, singleObj);
                                    e.Handled = true;
                                    return;
                                }
                                else if (singleObj.GetType() == typeof(DbMeasureScheme))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ViewCommon);
                                    VspFormManager.OpenForm<VspFormMeasureScheme>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, singleObj);
                                    e.Handled = true;
                                    return;
                                }
                                else if (singleObj.GetType() == typeof(DbBalanceGroup))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ViewBalanceGroup);
                                    VspFormManager.OpenForm<VspFormBalanceGroup>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, singleObj);
                                    e.Handled = true;
                                    return;
                                }
                                else if (singleObj.GetType() == typeof(DbMeasureSchemeGroup))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_ViewMeasureSchemeGroup);
                                    VspFormManager.OpenForm<VspFormMeasureSchemeGroup>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, singleObj);
                                    e.Handled = true;
                                    return;
                                }
                            }
                            else if (e.Action.UserObject is Type)
                            {
                                // Poll data and the single-point analyses apply only to a single
                                // DbMeasureScheme. Other types fall through to break.
                                if ((Type)e.Action.UserObject == typeof(VspFormPollDataView))
                                {
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspFormManager.OpenForm<VspFormPollDataView>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, singleObj);
                                        e.Handled = true;
                                        return;
                                    }
                                }
                                else if ((Type)e.Action.UserObject == typeof(VspFormAnalysis))
                                {
                                    // The right is checked before the type, so a user without it
                                    // gets an exception even for a selection that is not a point.
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspFormManager.OpenForm<VspFormAnalysis>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, singleObj);
                                        e.Handled = true;
                                        return;
                                    }
                                }
                                else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisTemperatureGraph))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, singleObj);
                                        e.Handled = true;
                                        return;
                                    }
                                }
                                else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisRegimeConsumption))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspFormManager.OpenForm<VspFormAnalysisRegimeConsumption>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, singleObj);
                                        e.Handled = true;
                                        return;
                                    }
                                }
                                else if ((Type)e.Action.UserObject == typeof(VspFormAnalysisQualityHws))
                                {
                                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Analysis_UseCommon);
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspFormManager.OpenForm<VspFormAnalysisQualityHws>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, singleObj);
                                        e.Handled = true;
                                        return;
                                    }
                                }
                            }
                            else if (e.Action.UserObject is string)
                            {
                                if ((string)e.Action.UserObject == Command_DeletePresentData)
                                {
                                    if (type == typeof(DbMeasureScheme))
                                    {
                                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_EditCommon);

                                        if (DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Вы действительно хотите выполнить пересчет приведенных данных для выбранной точки учета?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                        {
                                            // The recalculation runs in its own short-lived
                                            // session bag, not in this control's Session, and only
                                            // after the user confirms with OK.
                                            using (var uofw = VspClient.Default.CreateSessionBag(true))
                                            {
                                                // DeletePresentMeasureSchemes reports the outcome as
                                                // a bool, which is shown as a success or failure
                                                // message.
                                                if (VspFormCommonHelper.DeletePresentMeasureSchemes(uofw, new[] { (DbMeasureScheme)singleObj }))
                                                {
                                                    DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                }
                                                else
                                                {
                                                    DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                }
                                            }
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The EditCommon right is required for all group operations. The form opens when any point
        /// is selected, or for NodeSettings when any node is selected. If no manager is returned
        /// for the operation, nothing opens.
        /// </summary>
        private void HandleMeasureSchemeGroupOperation(VspDataControlActionEventArgs e, VspSelectedData selectedData, GroupOperationEnum groupOperation)
        {
            // The right is checked first, so a user without it gets an exception even when nothing
            // would open.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_EditCommon);

            // For example, NodeSettings on a single node without points opens the form, while any
            // other operation on the same node does not.
            if ((groupOperation == GroupOperationEnum.NodeSettings && selectedData.HasAnyNode) ||
                (selectedData.HasAnyMeasureScheme))
            {
                var manager = GroupOperationBaseForm.CreateGroupOperationFormManager(groupOperation);
                if (manager == null)
                    return;

                var parameters = new GroupOperationFormParameters(manager, selectedData, groupOperation);
                VspFormManager.OpenForm<GroupOperationBaseForm>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, parameters);
                e.Handled = true;
            }
        }

        /// <summary>
        /// These are the nesting rules for address types. Anything may be placed at the top level.
        /// City and District accept every type. Street accepts House and Group. House accepts only
        /// Group. A Group accepts another Group and otherwise applies its own parent's rules. For
        /// example, for a Street under a Group under a City, the check walks up to the City and
        /// allows it.
        /// </summary>
        private bool AllowAddSubAddress(object parent, AddressTypeEnum addressType)
        {
            // The all-points root accepts every address type.
            if (parent == this.rootObjectMeasureSchemes)
                return true;

            if (parent is DbAddress)
            {
                var pAddress = (DbAddress)parent;

                // The stored number is cast to AddressTypeEnum, and a value outside the listed
                // cases ends in false.
                switch ((AddressTypeEnum)pAddress.Type)
                {
                    case AddressTypeEnum.Group:
                        if (addressType == AddressTypeEnum.Group)
                            return true;

                        // A top-level group has a null AddressId and resolves to the root, which
                        // allows everything. A group chain therefore ends at the first non-group
                        // ancestor or at the root.
                        return AllowAddSubAddress((object)pAddress.AddressId ?? this.rootObjectMeasureSchemes, addressType);

                    // City and District have the same rule. So a Street cannot hold a Street, City
                    // or District, and a House cannot hold a House.
                    case AddressTypeEnum.City:
                        if (addressType == AddressTypeEnum.City || addressType == AddressTypeEnum.House || addressType == AddressTypeEnum.Group || addressType == AddressTypeEnum.Street || addressType == AddressTypeEnum.District)
                            return true;

                        break;

                    case AddressTypeEnum.District:
                        if (addressType == AddressTypeEnum.City || addressType == AddressTypeEnum.House || addressType == AddressTypeEnum.Group || addressType == AddressTypeEnum.Street || addressType == AddressTypeEnum.District)
                            return true;

                        break;

                    case AddressTypeEnum.Street:
                        if (addressType == AddressTypeEnum.House || addressType == AddressTypeEnum.Group)
                            return true;

                        break;

                    case AddressTypeEnum.House:
                        if (addressType == AddressTypeEnum.Group)
                            return true;

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// A drop is refused in three cases: onto the object itself, onto its current parent (which
        /// would be a no-op), or onto any of its own descendants. The loop walks up from the
        /// target, so dropping address A onto a house inside A finds A on the way and fails. This
        /// loop prevents cycles in the AddressId chain.
        /// </summary>
        private bool AllowAddObject(object parent, object obj)
        {
            if (parent == obj || parent == this.GetParentObject(obj))
                return false;

            // Walks up from the target's own parent. For a root folder target GetParentObject
            // gives null and the loop does not run.
            var parentObj = this.GetParentObject(parent);
            while (parentObj != null)
            {
                if (parentObj == obj)
                {
                    return false;
                }
                parentObj = this.GetParentObject(parentObj);
            }


            // After the cycle checks, only DbAddress and DbNode can ever be accepted. They can be
            // dropped only onto the all-points root or onto an address, so every other combination
            // returns false.
            if (parent == this.rootObjectMeasureSchemes)
            {
                if (obj is DbAddress)
                {
                    // The sibling names are loaded with ToArray and then compared in memory with
                    // ordinal string equality. A name differing only in case is therefore not
                    // treated as a duplicate.
                    if (!Session.Query<DbAddress>().Where(it => it.AddressId == null).ToArray().Any(it => it.Name == ((DbAddress)obj).Name))
                    {
                        return true;
                    }
                }
                else if (obj is DbNode)
                {
                    // Top-level nodes are checked for a duplicate name the same way as top-level
                    // addresses.
                    if (!Session.Query<DbNode>().Where(it => it.AddressId == null).ToArray().Any(it => it.Name == ((DbNode)obj).Name))
                    {
                        return true;
                    }
                }
            }
            else if (parent is DbAddress)
            {
                if (obj is DbAddress)
                {
                    // Sibling addresses are those whose AddressId is the target address.
                    if (!Session.Query<DbAddress>().Where(it => it.AddressId == (DbAddress)parent).ToArray().Any(it => it.Name == ((DbAddress)obj).Name))
                    {
                        // For an address, both a unique name among the new siblings and the
                        // nesting rules in AllowAddSubAddress must hold. A node only needs a
                        // unique name.
                        if (this.AllowAddSubAddress((DbAddress)parent, (AddressTypeEnum)((DbAddress)obj).Type))
                        {
                            return true;
                        }
                    }
                }
                else if (obj is DbNode)
                {
                    if (!Session.Query<DbNode>().Where(it => it.AddressId == (DbAddress)parent).ToArray().Any(it => it.Name == ((DbNode)obj).Name))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Menu visibility is recalculated from scratch on every selection change. All flags start
        /// false, so anything not set here ends up hidden.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            var allowGetData = false;

            var allowMeasureSchemeGroupNew = false;
            var allowBalanceGroupNew = false;
            var allowMeasureSchemeListNew = false;
            var allowEquipListNew = false;
            var allowNodeNew = false;
            var allowNodeNewSub = false;

            HashSet<ReportTypeEnum> viewReports = null;

            HashSet<ReportTypeEnum> makeReports = null;

            var allowViewReportFiles = false;
            var allowCreateCity = false;
            var allowCreateDistrict = false;
            var allowCreateStreet = false;
            var allowCreateHouse = false;
            var allowCreateGroup = false;



            var allowDeletePresentData = false;
            var allowArchives = false;
            var allowEdit = false;
            var allowDelete = false;
            var allowAnalysis = false;
            var allowTemperatureGraph = false;
            var allowTemperatureGraphs = false;
            var allowRegimeConsumption = false;
            var allowRegimeConsumptions = false;
            var allowQualityHws = false;
            var allowQualitysHws = false;
            var allowEditSettings = false;
            var allowViewMessagetatus = false;
            var allowViewMeasureSchemeCounters = false;
            var allowViewMessageUser = false;
            var allowViewMessage = false;
            var allowSetAddress = false;
            var allowOperations = false;

            if (e.IsGettingMode)
            {
                // In getting mode, only Get is offered, and only for a non-empty selection made
                // entirely of points, balance groups and point groups.
                allowGetData = e.SelectedObjects != null && e.SelectedObjects.Length > 0 && e.SelectedObjects.All(it => it.GetType() == typeof(DbMeasureScheme) || it.GetType() == typeof(DbBalanceGroup) || it.GetType() == typeof(DbMeasureSchemeGroup));
            }
            else if (e.SelectedObjects != null && e.SelectedObjects.Length > 0)
            {
                // The report sets come from VspSelectedData. They stay null outside this branch,
                // which the visibility code below treats as no reports.
                var data = new VspSelectedData(e.SelectedObjects);
                viewReports = data.GetReportTypesForViewReport();
                makeReports = data.GetReportTypesForMakeReports();
                allowViewReportFiles = data.GetAllowReportFiles();

                // The create commands for point groups and balance groups appear only when their
                // own root folder is the single selection and the right is present.
                if (data.SingleObject == this.rootObjectMeasureSchemeGroups)
                {
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ManageMeasureSchemeGroup))
                        allowMeasureSchemeGroupNew = true;
                }

                if (data.SingleObject == this.rootObjectBalanceGroups)
                {
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ManageBalanceGroup))
                        allowBalanceGroupNew = true;
                }

                // This is the same rule OnAction applies when the new point list command runs.
                if (data.SingleObject == this.rootObjectMeasureSchemeLists || data.HasAnyMeasureScheme)
                {
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ManageLists))
                        allowMeasureSchemeListNew = true;
                }

                if (data.HasAnyEquip && VspClient.Default.UserRights.Allow(UserRightEnum.Equip_UseTypes))
                {
                    allowEquipListNew = true;
                }

                // allowOperations follows the feature switch, so the point group operations stay
                // hidden when the feature is off, even with the right.
                if (data.HasAnyMeasureScheme && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_EditCommon))
                {
                    allowOperations = VspFeatures.Client.GroupOperations.MeasureScheme.Enabled;
                }

                // allowSetAddress controls only the NodeSettings group operation. It needs points
                // or nodes in the selection and the Manage right.
                if (data.HasAnyMeasureScheme || data.HasAnyNode)
                {
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage))
                        allowSetAddress = true;
                }


                // The multi-point analyses need the analysis right. The single-point ones are
                // decided further down, only for a single point.
                if (VspClient.Default.UserRights.Allow(UserRightEnum.Analysis_UseCommon))
                {
                    if (data.HasAnyMeasureSchemeWithAllowTemperatureGraph)
                    {
                        allowTemperatureGraphs = true;
                    }

                    if (data.HasAnyMeasureSchemeForAnalysisRegimeComsumption)
                    {
                        allowRegimeConsumptions = true;
                    }

                    if (data.HasAnyMeasureSchemeForAnalysisQualityHws)
                    {
                        allowQualitysHws = true;
                    }

                    // Справедливо для выбранной точки учета и выше
                    if (data.HasAnyMeasureScheme && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_EditCommon))
                    {
                        allowEditSettings = true;
                    }
                }

                if (data.HasAnyMeasureScheme && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ViewArchives))
                {
                    allowViewMeasureSchemeCounters = true;
                }

                // Проверка на доступ к выбранным объектам
                foreach (var obj in e.SelectedObjects)
                {
                    // The message menus appear if at least one selected object is of a listed
                    // type.
                    if (obj == this.rootObjectMeasureSchemes || obj is DbMeasureScheme || obj is DbNode || obj is DbAddress || obj is DbMeasureSchemeList || obj is DbMeasureSchemeGroup || obj is DbBalanceGroup)
                    {
                        allowViewMessage = allowViewMessageUser = allowViewMessagetatus = true;
                        break;
                    }
                }

                // Проверка на права пользователя.
                var allow = true;
                // Delete is shown only if every selected object is of a type the user may manage.
                // A single root folder or other type in the selection hides it. Lists need only
                // the view right.
                foreach (var obj in e.SelectedObjects)
                {
                    if (obj is DbAddress || obj is DbNode || obj is DbMeasureScheme)
                    {
                        if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureScheme_Manage))
                        {
                            allow = false;
                            break;
                        }
                    }
                    else if (obj is DbMeasureSchemeList)
                    {
                        if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureScheme_ViewLists))
                        {
                            allow = false;
                            break;
                        }
                    }
                    else if (obj is DbBalanceGroup)
                    {
                        if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureScheme_ManageBalanceGroup))
                        {
                            allow = false;
                            break;
                        }
                    }
                    else if (obj is DbMeasureSchemeGroup)
                    {
                        if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureScheme_ManageMeasureSchemeGroup))
                        {
                            allow = false;
                            break;
                        }
                    }
                    else
                    {
                        allow = false;
                        break;
                    }
                }
                // For example, a point selected together with the all-points root hides Delete,
                // because the root falls into the final else.
                allowDelete = allow;

                if (data.SingleObject != null)
                {
                    var singleObj = data.SingleObject;

                    // Address creation is offered per type by AllowAddSubAddress: every type on
                    // the root, only House and Group on a Street. A node can be created from the
                    // root or from any address.
                    if (singleObj == this.rootObjectMeasureSchemes || singleObj is DbAddress)
                    {
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage))
                        {
                            allowCreateCity = AllowAddSubAddress(singleObj, AddressTypeEnum.City);
                            allowCreateDistrict = AllowAddSubAddress(singleObj, AddressTypeEnum.District);
                            allowCreateStreet = AllowAddSubAddress(singleObj, AddressTypeEnum.Street);
                            allowCreateHouse = AllowAddSubAddress(singleObj, AddressTypeEnum.House);
                            allowCreateGroup = AllowAddSubAddress(singleObj, AddressTypeEnum.Group);
                            allowNodeNew = true;
                        }
                    }
                    else if (singleObj is DbNode)
                    {
                        // A single selected node enables creating a point under it, through
                        // allowNodeNewSub.
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Manage))
                            allowNodeNewSub = true;
                    }

                    // Open is enabled when the single object has a form and the user holds the
                    // matching right. These are the same rights OnAction checks when it opens that
                    // form.
                    if (singleObj is DbMeasureSchemeList && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ManageLists))
                    {
                        allowEdit = true;
                    }
                    if (singleObj is DbAddress || singleObj is DbNode || singleObj is DbMeasureScheme)
                    {
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ViewCommon))
                            allowEdit = true;
                    }
                    if (singleObj is DbBalanceGroup && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ViewBalanceGroup))
                    {
                        allowEdit = true;
                    }
                    if (singleObj is DbMeasureSchemeGroup && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ViewMeasureSchemeGroup))
                    {
                        allowEdit = true;
                    }

                    if (singleObj is DbMeasureScheme)
                    {
                        var measureScheme = (DbMeasureScheme)singleObj;
                        // Archive and recalculation items depend on the equipment type linked to
                        // the point. Without linked equipment, or when the type is unknown, both
                        // stay hidden.
                        if (measureScheme.NodeEquipId != null)
                        {
                            // The equipment type is found by the code reached through NodeEquipId,
                            // EquipId and EquipTypeId. FindEquipType may give null, and then both
                            // flags stay false.
                            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                            if (equipType != null)
                            {
                                allowArchives = equipType.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_ViewArchives);
                                allowDeletePresentData = equipType.IsHaveArchives && VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_EditCommon);
                            }
                        }

                        // For a single point, the single-point analyses replace their multi-point
                        // versions. When a single-point form applies, the plural flag set above is
                        // cleared, so both menu items never show together.
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.Analysis_UseCommon))
                        {
                            if (SchemeHelper.AllowAnalysis(measureScheme))
                                allowAnalysis = true;

                            if (SchemeHelper.AllowTemperatureGraph(measureScheme))
                            {
                                allowTemperatureGraph = true;
                                allowTemperatureGraphs = false;
                            }

                            if (SchemeHelper.AllowRegimeConsumption(measureScheme))
                            {
                                allowRegimeConsumption = true;
                                allowRegimeConsumptions = false;
                            }

                            if (SchemeHelper.AllowQualityHws(measureScheme))
                            {
                                allowQualityHws = true;
                                allowQualitysHws = false;
                            }
                        }
                    }
                }
            }


            // Every command gets an explicit visibility on each call, so nothing carries over from
            // the previous selection.
            e.BarSettings[this.BarGet] = BarSetting.SetVisibility(allowGetData);
            e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(allowEdit);
            e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(allowDelete);


            e.BarSettings[this.BarItemNewCity] = BarSetting.SetVisibility(allowCreateCity);
            e.BarSettings[this.BarItemNewDistrict] = BarSetting.SetVisibility(allowCreateDistrict);
            e.BarSettings[this.BarItemNewStreet] = BarSetting.SetVisibility(allowCreateStreet);
            e.BarSettings[this.BarItemNewHouse] = BarSetting.SetVisibility(allowCreateHouse);
            e.BarSettings[this.BarItemNewGroup] = BarSetting.SetVisibility(allowCreateGroup);

            e.BarSettings[this.BarItemNewNode] = BarSetting.SetVisibility(allowNodeNew);
            e.BarSettings[this.BarItemNewMeasureScheme] = BarSetting.SetVisibility(allowNodeNewSub);


            e.BarSettings[this.BarItemNewMeasureSchemeList] = BarSetting.SetVisibility(allowMeasureSchemeListNew);
            e.BarSettings[this.BarItemNewEquipList] = BarSetting.SetVisibility(allowEquipListNew);
            // These buttons exist only when their Allow flags were on in the constructor, so they
            // may be null.
            if (this.BarItemNewBalanceGroup != null)
                e.BarSettings[this.BarItemNewBalanceGroup] = BarSetting.SetVisibility(allowBalanceGroupNew);
            if (this.BarItemNewMeasureSchemeGroup != null)
                e.BarSettings[this.BarItemNewMeasureSchemeGroup] = BarSetting.SetVisibility(allowMeasureSchemeGroupNew);

            // A report button is shown only if its type is in the set. With a null set every
            // report button stays hidden.
            e.BarSettings[this.BarSubItemViewReport] = BarSetting.SetVisibility(viewReports != null ? viewReports.Any() : false);
            foreach (var item in this.BarItemsViewReport)
            {
                e.BarSettings[item.Value] = BarSetting.SetVisibility(viewReports?.Contains(item.Key) ?? false);
            }

            e.BarSettings[this.BarSubItemMakeReports] = BarSetting.SetVisibility(makeReports != null ? makeReports.Any() : false);
            foreach (var item in this.BarItemsMakeReports)
            {
                e.BarSettings[item.Value] = BarSetting.SetVisibility(makeReports?.Contains(item.Key) ?? false);
            }

            e.BarSettings[this.BarItemReportFiles] = BarSetting.SetVisibility(allowViewReportFiles);
            e.BarSettings[this.BarItemShowPollData] = BarSetting.SetVisibility(allowArchives);
            e.BarSettings[this.BarItemAnalysis] = BarSetting.SetVisibility(allowAnalysis);
            e.BarSettings[this.BarItemAnalysisTemperatureGraph] = BarSetting.SetVisibility(allowTemperatureGraph);
            e.BarSettings[this.BarItemAnalysisTemperatureGraphs] = BarSetting.SetVisibility(allowTemperatureGraphs);
            // The daily temperature graph button follows the same flag as the multi-point one.
            e.BarSettings[this.BarItemAnalysisDailyTemperatureGraphs] = BarSetting.SetVisibility(allowTemperatureGraphs);
            e.BarSettings[this.BarItemAnalysisRegimeConsumption] = BarSetting.SetVisibility(allowRegimeConsumption);
            e.BarSettings[this.BarItemAnalysisRegimeConsumptions] = BarSetting.SetVisibility(allowRegimeConsumptions);
            e.BarSettings[this.BarItemAnalysisQualityHws] = BarSetting.SetVisibility(allowQualityHws);
            e.BarSettings[this.BarItemAnalysisQualitysHws] = BarSetting.SetVisibility(allowQualitysHws);
            e.BarSettings[this.BarItemAnalysisSettings] = BarSetting.SetVisibility(allowEditSettings);
            // The analysis submenu is shown when at least one of these flags is set.
            e.BarSettings[this.BarAnalysisMenu] = BarSetting.SetVisibility(allowAnalysis || allowTemperatureGraph || allowTemperatureGraphs || allowRegimeConsumption || allowRegimeConsumptions || allowQualityHws || allowQualitysHws || allowEditSettings);
            e.BarSettings[this.BarItemSystemMessageStatus] = BarSetting.SetVisibility(allowViewMessagetatus);
            e.BarSettings[this.BarItemSystemMessageUser] = BarSetting.SetVisibility(allowViewMessageUser);
            e.BarSettings[this.BarItemSystemMessage] = BarSetting.SetVisibility(allowViewMessage);
            e.BarSettings[this.BarServiceDeletePresentData] = BarSetting.SetVisibility(allowDeletePresentData);
            e.BarSettings[this.BarServiceViewMeasureSchemeCouters] = BarSetting.SetVisibility(allowViewMeasureSchemeCounters);

            // Parent submenus are shown only when at least one of their children can be shown, so
            // empty menus stay hidden.
            e.BarSettings[this.BarServiceMenu] = BarSetting.SetVisibility(allowDeletePresentData || allowViewMeasureSchemeCounters);
            e.BarSettings[this.BarItemNewSub] = BarSetting.SetVisibility(allowCreateCity || allowCreateDistrict || allowCreateStreet || allowCreateHouse || allowCreateGroup || allowNodeNew || allowNodeNewSub);

            // BarGroupOperationMenu is always created in the constructor, so this block runs on
            // every call.
            if (this.BarGroupOperationMenu != null)
            {
                var items = new[]
                {
                    this.BarMSGroupOpContractParameters,
                    this.BarMSGroupOpCustomProperties,
                    this.BarMSGroupOpReportCalcProperties,
                    this.BarMSGroupOpReportCollection,
                    this.BarMSGroupOpReportTime,
                    this.BarMSGroupOpSeasons,
                    this.BarMSGroupOpTemperatureGraph,
                    this.BarMSGroupOpOnOffJournal,
                    this.BarMSGroupOpCAAJournal
                };

                // The group operations menu shows if either point operations or node settings
                // apply. The point items and the node item are then shown separately.
                e.BarSettings[this.BarGroupOperationMenu] = BarSetting.SetVisibility(allowOperations || allowSetAddress);

                foreach (var item in items)
                    e.BarSettings[item] = BarSetting.SetVisibility(allowOperations);

                e.BarSettings[this.BarNodeGroupOpNodeSettings] = BarSetting.SetVisibility(allowSetAddress);
            }
        }

        /// <summary>
        /// Points show FullName, as in the tree, and groups their Name. Any other object falls back
        /// to the base text.
        /// </summary>
        protected override string GetEditValueItemDisplayText(object obj)
        {
            if (obj is DbMeasureScheme)
            {
                return ((DbMeasureScheme)obj).FullName;
            }
            else if (obj is DbBalanceGroup)
            {
                return ((DbBalanceGroup)obj).Name;
            }
            else if (obj is DbMeasureSchemeGroup)
            {
                return ((DbMeasureSchemeGroup)obj).Name;
            }
            return base.GetEditValueItemDisplayText(obj);
        }

        /// <summary>
        /// Only points, balance groups and point groups are returned. Folders, addresses and nodes
        /// are never part of the result.
        /// </summary>
        public override object[] GetVisibleObjects()
        {
            // GetNodeList includes hidden nodes, so the Visible test drops those removed by the
            // filter.
            var nodes = TreeListControl.GetNodeList();
            return nodes.Where(it => it.Visible && (it.Tag is DbMeasureScheme || it.Tag is DbBalanceGroup || it.Tag is DbMeasureSchemeGroup)).Select(it => it.Tag).ToArray();
        }

        /// <summary>
        /// Tree nodes are keyed by objects of this control's Session. An object from another XPO
        /// session is therefore cloned into it before lookup. Passing null, or an object with no
        /// node, just clears the selection.
        /// </summary>
        public void SelectObject(object obj)
        {
            DevExpress.XtraTreeList.Nodes.TreeListNode node = null;


            if (obj != null)
            {
                // Objects that are not XPO simple objects, such as root folders, are looked up as
                // they are.
                if (VspCommonHelper.IsAssignableTo(obj, typeof(IXPSimpleObject)) && ((IXPSimpleObject)obj).Session != this.Session)
                {
                    obj = VspDataHelper.CloneObject(this.Session, (IXPSimpleObject)obj);
                }

                node = this.TreeListControl.ObjectNodes.GetNodeByObject(obj);
            }


            this.TreeListControl.Selection.Clear();
            if (node != null)
            {
                // The node is made visible before it is selected and focused, which expands any
                // collapsed parents.
                this.TreeListControl.MakeNodeVisible(node);
                this.TreeListControl.Selection.Add(node);
                this.TreeListControl.FocusedNode = node;
            }
        }

        /// <summary>
        /// Disposing the container also disposes both image lists, which were created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        /// <summary>
        /// Fills imageeTree at indices 0 to 29 and commonStatusImageCollection at 0 to 4, each
        /// insert followed by SetKeyName for the same index, then assigns them to ImagesTree and
        /// SecondImagesTree.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlMeasureSchemes));
            this.imageeTree = new DevExpress.Utils.ImageCollection(this.components);
            this.commonStatusImageCollection = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageeTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commonStatusImageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // imageeTree
            // 
            this.imageeTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageeTree.ImageStream")));
            this.imageeTree.InsertImage(Properties.Resources.NodeR, "NodeR", typeof(Properties.Resources), 0);
            this.imageeTree.Images.SetKeyName(0, "NodeR");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Properties.Resources), 1);
            this.imageeTree.Images.SetKeyName(1, "MeasureScheme_Common");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(Properties.Resources), 2);
            this.imageeTree.Images.SetKeyName(2, "MeasureScheme_SO");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(Properties.Resources), 3);
            this.imageeTree.Images.SetKeyName(3, "MeasureScheme_GVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(Properties.Resources), 4);
            this.imageeTree.Images.SetKeyName(4, "MeasureScheme_SO_GVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(Properties.Resources), 5);
            this.imageeTree.Images.SetKeyName(5, "MeasureScheme_HVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(Properties.Resources), 6);
            this.imageeTree.Images.SetKeyName(6, "MeasureScheme_Electric");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(Properties.Resources), 7);
            this.imageeTree.Images.SetKeyName(7, "MeasureScheme_GAS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(Properties.Resources), 8);
            this.imageeTree.Images.SetKeyName(8, "MeasureScheme_PS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(Properties.Resources), 9);
            this.imageeTree.Images.SetKeyName(9, "MeasureScheme_PS_GVS");
            this.imageeTree.InsertImage(Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(Properties.Resources), 10);
            this.imageeTree.Images.SetKeyName(10, "EquipType_RootFolder_16x16");
            this.imageeTree.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), 11);
            this.imageeTree.Images.SetKeyName(11, "EquipType_Group_16x16");
            this.imageeTree.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), 12);
            this.imageeTree.Images.SetKeyName(12, "EquipType_ListOfEquips_16x16");
            this.imageeTree.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), 13);
            this.imageeTree.Images.SetKeyName(13, "EquipType_ListOfMeasureSchemes_16x16");
            this.imageeTree.InsertImage(Properties.Resources.NodeO, "NodeO", typeof(Properties.Resources), 14);
            this.imageeTree.Images.SetKeyName(14, "NodeO");
            this.imageeTree.InsertImage(Properties.Resources.BalanceGroup_16x16, "BalanceGroup_16x16", typeof(Properties.Resources), 15);
            this.imageeTree.Images.SetKeyName(15, "BalanceGroup_16x16");
            this.imageeTree.InsertImage(Properties.Resources.MeasureSchemeGroup_16x16, "MeasureSchemeGroup_16x16", typeof(Properties.Resources), 16);
            this.imageeTree.Images.SetKeyName(16, "MeasureSchemeGroup_16x16");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Pressure, "MeasureScheme_Pressure", typeof(Properties.Resources), 17);
            this.imageeTree.Images.SetKeyName(17, "MeasureScheme_Pressure");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Refill, "MeasureScheme_Refill", typeof(Properties.Resources), 18);
            this.imageeTree.Images.SetKeyName(18, "MeasureScheme_Refill");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SV, "MeasureScheme_SV", typeof(Properties.Resources), 19);
            this.imageeTree.Images.SetKeyName(19, "MeasureScheme_SV");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_STV, "MeasureScheme_STV", typeof(Properties.Resources), 20);
            this.imageeTree.Images.SetKeyName(20, "MeasureScheme_STV");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_Level, "MeasureScheme_Level", typeof(Properties.Resources), 21);
            this.imageeTree.Images.SetKeyName(21, "MeasureScheme_Level");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_Refill_HVS, "MeasureScheme_SO_Refill_HVS", typeof(Properties.Resources), 22);
            this.imageeTree.Images.SetKeyName(22, "MeasureScheme_SO_Refill_HVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_Refill, "MeasureScheme_SO_Refill", typeof(Properties.Resources), 23);
            this.imageeTree.Images.SetKeyName(23, "MeasureScheme_SO_Refill");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GVS_Refill, "MeasureScheme_GVS_Refill", typeof(Properties.Resources), 24);
            this.imageeTree.Images.SetKeyName(24, "MeasureScheme_GVS_Refill");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SV_Refill, "MeasureScheme_SV_Refill", typeof(Properties.Resources), 25);
            this.imageeTree.Images.SetKeyName(25, "MeasureScheme_SV_Refill");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS_Refill, "MeasureScheme_SO_GVS_Refill", typeof(Properties.Resources), 26);
            this.imageeTree.Images.SetKeyName(26, "MeasureScheme_SO_GVS_Refill");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_GVS_Refill_HVS, "MeasureScheme_GVS_Refill_HVS", typeof(Properties.Resources), 27);
            this.imageeTree.Images.SetKeyName(27, "MeasureScheme_GVS_Refill_HVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS_Refill_HVS, "MeasureScheme_SO_GVS_Refill_HVS", typeof(Properties.Resources), 28);
            this.imageeTree.Images.SetKeyName(28, "MeasureScheme_SO_GVS_Refill_HVS");
            this.imageeTree.InsertImage(Properties.Resources.MeasureScheme_SO_GVS_HVS, "MeasureScheme_SO_GVS_HVS", typeof(Properties.Resources), 29);
            this.imageeTree.Images.SetKeyName(29, "MeasureScheme_SO_GVS_HVS");
            // 
            // commonStatusImageCollection
            // 
            this.commonStatusImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("commonStatusImageCollection.ImageStream")));
            this.commonStatusImageCollection.InsertImage(Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(Properties.Resources), 0);
            this.commonStatusImageCollection.Images.SetKeyName(0, "EquipStatus_Ok");
            this.commonStatusImageCollection.InsertImage(Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(Properties.Resources), 1);
            this.commonStatusImageCollection.Images.SetKeyName(1, "EquipStatus_NoControl");
            this.commonStatusImageCollection.InsertImage(Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(Properties.Resources), 2);
            this.commonStatusImageCollection.Images.SetKeyName(2, "EquipStatus_NoData");
            this.commonStatusImageCollection.InsertImage(Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(Properties.Resources), 3);
            this.commonStatusImageCollection.Images.SetKeyName(3, "EquipStatus_Warning");
            this.commonStatusImageCollection.InsertImage(Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(Properties.Resources), 4);
            this.commonStatusImageCollection.Images.SetKeyName(4, "EquipStatus_Error");
            // 
            // VspDataControlMeasureSchemes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ImagesTree = this.imageeTree;
            this.Name = "VspDataControlMeasureSchemes";
            this.SecondImagesTree = this.commonStatusImageCollection;
            ((System.ComponentModel.ISupportInitialize)(this.imageeTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commonStatusImageCollection)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
