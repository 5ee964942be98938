using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using ObvaTo.Client.Properties;
using ObvaTo.Forms;
using ObvaTo.Map;

namespace ObvaTo.Client
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;
        private RibbonControl ribbon;
        private DockManager dockManager;
        private DockPanel dockPanelObjects;
        private DockPanel dockPanelEquips;
        private ControlContainer dockPanelEquipsContainer;
        private VspTreeListControlEquips treeEquips;
        private DockPanel dockPanelMeasureSchemes;
        private ControlContainer dockPanelMeasureSchemesContainer;
        private VspDataControlMeasureSchemes treeMeasureSchemes;
        private Services.TsHelper tsHelper;
        private VspThread syncDataEventsWorker;
        private Timer timerDataEvent;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ribbon = new RibbonControl();
            dockManager = new DockManager(components);
            dockPanelObjects = new DockPanel();
            dockPanelEquips = new DockPanel();
            dockPanelEquipsContainer = new ControlContainer();
            treeEquips = new VspTreeListControlEquips();
            dockPanelMeasureSchemes = new DockPanel();
            dockPanelMeasureSchemesContainer = new ControlContainer();
            treeMeasureSchemes = new VspDataControlMeasureSchemes();
            tsHelper = new Services.TsHelper(components);
            syncDataEventsWorker = new VspThread(components);
            timerDataEvent = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)ribbon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).BeginInit();
            SuspendLayout();
            // 
            // ribbon: one page, its groups of buttons
            // 
            var pageMain = new RibbonPage("Главная") { Name = "pageMain" };
            ribbon.Pages.Add(pageMain);
            pageMain.Groups.AddRange(new[]
            {
                Group("Основные",
                    Button("Найти прибор", barFindEquip_ItemClick, Resources.FindEquip),
                    Button("Найти прибор и собрать данные", barFindEquipAndPoll_ItemClick, Resources.PollEquip),
                    Button("Принять данные из АСДВ", barReadAsdv_ItemClick, Resources.LoadAsdv)),
                Group("Объекты",
                    Button("Приборы", (s, e) => Open<VspFormEquipsV2>(), Resources.МенюОбработкаПриборов),
                    Button("Режимы работы точек учета", (s, e) => Open<VspFormMeasureSchemesSeasons>()),
                    Button("Схемы подключения", (s, e) => Open<VspFormSchemes>()),
                    Button("Наборы", (s, e) => Open<VspFormSets>()),
                    Button("Карта объектов", (s, e) => Open<VspFormMap>()),
                    Button("Карты", (s, e) => Open<VspFormMaps>())),
                Group("Отчеты",
                    Button("Отчеты", (s, e) => Open<VspFormReports>()),
                    Button("Сформированные отчеты", (s, e) => Open<VspFormReportFiles>()),
                    Button("Шаблоны имен файлов отчетов", (s, e) => Open<VspFormReportFileNameTemplates>())),
                Group("Справочники",
                    Button("Территории", (s, e) => Open<VspFormTerritories>()),
                    Button("Температурные графики", (s, e) => Open<VspFormTemperatureGraphs>()),
                    Button("Температура наружного воздуха", (s, e) => Open<VspFormTemperatureOutsides>()),
                    Button("Пользовательские параметры", (s, e) => Open<VspFormCustomProperties>()),
                    Button("Измеряемые параметры приборов", (s, e) => Open<VspFormEquipMeasureParams>())),
                Group("Сообщения",
                    Button("Состояние", (s, e) => OpenMessages<VspFormSystemMessageStatus>()),
                    Button("Уведомления", (s, e) => OpenMessages<VspFormSystemMessageUser>()),
                    Button("Журнал сообщений", (s, e) => OpenMessages<VspFormSystemMessage>())),
                Group("Сервис",
                    Button("Импорт данных", (s, e) => Open<VspFormDataImport>(), Resources.МенюУтилита),
                    Button("Экспорт данных", (s, e) => Open<VspFormDataExport>()),
                    Button("Сеансы опроса", (s, e) => Open<VspFormTransportSessions>())),
                Group("Администрирование",
                    Button("Пользователи", (s, e) => Open<VspFormUsers>()),
                    Button("Группы пользователей", (s, e) => Open<VspFormUserGroups>())),
                Group("Прочее",
                    Button("О программе", barAbout_ItemClick, Resources.МенюОПрограмме),
                    Button("Сменить пользователя", barChangeUser_ItemClick),
                    Button("Выход", barExit_ItemClick, Resources.МенюВыход)),
            });
            ribbon.Name = "ribbon";
            // 
            // treeEquips: servers, connection groups, devices and device lists
            // 
            treeEquips.Dock = DockStyle.Fill;
            treeEquips.Name = "treeEquips";
            dockPanelEquipsContainer.Controls.Add(treeEquips);
            dockPanelEquips.Controls.Add(dockPanelEquipsContainer);
            dockPanelEquips.ID = new System.Guid("0c5d7e8a-2b41-4f7e-9a63-5d2e1f0b7a19");
            dockPanelEquips.Name = "dockPanelEquips";
            dockPanelEquips.Text = "Приборы";
            // 
            // treeMeasureSchemes: nodes, measure points, balance groups and their lists
            // 
            treeMeasureSchemes.Dock = DockStyle.Fill;
            treeMeasureSchemes.Name = "treeMeasureSchemes";
            dockPanelMeasureSchemesContainer.Controls.Add(treeMeasureSchemes);
            dockPanelMeasureSchemes.Controls.Add(dockPanelMeasureSchemesContainer);
            dockPanelMeasureSchemes.ID = new System.Guid("9e3b1c47-6d28-4a5f-b0e1-7c4a2d9f3e19");
            dockPanelMeasureSchemes.Name = "dockPanelMeasureSchemes";
            dockPanelMeasureSchemes.Text = "Точки учета";
            // 
            // dockPanelObjects: the two object trees as tabs
            // 
            dockPanelObjects.Controls.Add(dockPanelEquips);
            dockPanelObjects.Controls.Add(dockPanelMeasureSchemes);
            dockPanelObjects.Tabbed = true;
            dockPanelObjects.ActiveChild = dockPanelEquips;
            dockPanelObjects.Dock = DockingStyle.Left;
            dockPanelObjects.ID = new System.Guid("6f1f2a0e-59f4-4c43-9d3e-2c1b8e0a1c19");
            dockPanelObjects.Name = "dockPanelObjects";
            dockPanelObjects.Options.ShowCloseButton = false;
            dockPanelObjects.OriginalSize = new Size(360, 200);
            dockPanelObjects.Size = new Size(360, 500);
            dockPanelObjects.Text = "Объекты";
            // 
            // dockManager
            // 
            dockManager.Form = this;
            dockManager.RootPanels.AddRange(new[] { dockPanelObjects });
            // 
            // syncDataEventsWorker
            // 
            syncDataEventsWorker.ThreadName = "SyncDataEventsWorker";
            syncDataEventsWorker.Work += syncDataEventsWorker_Work;
            // 
            // timerDataEvent
            // 
            timerDataEvent.Interval = 1000;
            timerDataEvent.Tick += timerDataEvent_Tick;
            // 
            // FormMain
            // 
            ClientSize = new Size(1200, 800);
            Controls.Add(ribbon);
            IsMdiContainer = true;
            Name = "FormMain";
            WindowState = FormWindowState.Maximized;
            FormClosing += FormMain_FormClosing;
            Shown += FormMain_Shown;
            ((System.ComponentModel.ISupportInitialize)ribbon).EndInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).EndInit();
            ResumeLayout(false);
        }

        private static RibbonPageGroup Group(string text, params BarItem[] items)
        {
            var group = new RibbonPageGroup(text);
            group.ItemLinks.AddRange(items);
            return group;
        }

        private BarButtonItem Button(string caption, ItemClickEventHandler click, Image image = null)
        {
            var item = new BarButtonItem { Caption = caption };
            item.ImageOptions.LargeImage = image;
            item.ItemClick += click;
            ribbon.Items.Add(item);
            return item;
        }
    }
}
