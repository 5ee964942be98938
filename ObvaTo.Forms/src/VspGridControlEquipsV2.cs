/*
 * Shows the devices that have a connection group in a DevExpress grid backed by a DataTable keyed
 * by device id, with columns for status, archive times, time offset and task state, and keeps
 * those rows in step with the client's data events. OnLoadData fills StatisticBag and the table
 * once. After that, OnUpdateObjectsEx and OnRemoveObjectsEx update rows, system-node menu items
 * and cached statistics as objects change, and a timer refreshes the archive and offset columns.
 * Toolbar and popup buttons carry VspDataControlAction tags that OnAction sends on to forms,
 * reports, deletion and data collection. Collection runs through dsHelper, whose request, response
 * and stop events are moved to the UI thread and write each row's state and the percents behind
 * the status-bar progress and label.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Списка оборудования
    /// </summary>
    public partial class VspGridControlEquipsV2 : VspDataControlGridV2
    {
        /// <summary>
        /// Reads the helper's state on every access rather than caching it, so button states, the
        /// progress bar and the status label always reflect whether a collection task is live at
        /// that moment.
        /// </summary>
        private bool IsRunning => dsHelper.IsRunning;

        /// <summary>
        /// The toolbar items below are created once in the constructor and only read afterwards.
        /// Each one carries a VspDataControlAction in its Tag, and OnAction inspects that action to
        /// decide what the click does.
        /// </summary>
        protected BarButtonItem BarItemDataRead { get; private set; }
        protected BarButtonItem BarItemStop { get; private set; }
        protected BarButtonItem BarItemSettings { get; private set; }
        protected BarButtonItem BarItemClear { get; private set; }
        protected BarButtonItem BarItemPollDataView { get; private set; }
        protected BarButtonItem BarItemSystemMessageStatus { get; private set; }
        protected BarButtonItem BarItemSystemMessage { get; private set; }
        protected BarButtonItem BarItemSystemMessageUser { get; private set; }
        /// <summary>
        /// Keyed by report type. The constructor adds only ReportTypeEnum.View, so First() in the
        /// menu setup always picks that single item. OnSelectionChanged shows an entry only when
        /// its key is among the report types allowed for the current selection.
        /// </summary>
        private readonly Dictionary<ReportTypeEnum, BarButtonItem> BarItemsViewReport = new Dictionary<ReportTypeEnum, BarButtonItem>();

        /// <summary>
        /// Each constant's value equals its own name through nameof. The value is stored as the
        /// string UserObject of an Unknown action, and the string switch in OnAction compares
        /// against these same constants, so renaming one keeps both sides in step.
        /// </summary>
        private const string PollDataStart = nameof(PollDataStart);
        private const string PollDataStop = nameof(PollDataStop);
        private const string PollDataSettings = nameof(PollDataSettings);
        private const string PollDataClear = nameof(PollDataClear);
        private const string PollDataView = nameof(PollDataView);

        /// <summary>
        /// Assigned in the constructor from Table.AddColumn. The same objects serve as keys for
        /// row.SetValue and, through ColumnName, for looking up the matching grid columns, so each
        /// field and its grid column always share one name.
        /// </summary>
        private DataColumn colKey;
        private DataColumn colErrorIcon;
        private DataColumn colStatusIcon;
        private DataColumn colIcon;
        private DataColumn colEquipType;
        private DataColumn colSerialNumber;
        private DataColumn colState;
        private DataColumn colError;
        private DataColumn colLastHourArchiveRow;
        private DataColumn colLastDayArchiveRow;
        private DataColumn colLastMonthArchiveRow;
        private DataColumn colLastCurrentRowTime;
        /// <summary>
        /// Filled by FillEquipTimeSpan from StatisticBag and set to null when no offset is known
        /// for the device.
        /// </summary>
        private DataColumn colEquipTimeSpan; // Разница времени в часах
        private DataColumn colEndpoint;
        private DataColumn colTimeLastChecking;
        private DataColumn colTimeNextChecking;
        /// <summary>
        /// A hidden column. gridView_RowCellStyle reads it to colour the device name, and
        /// FillStatus fills it from the device's status list.
        /// </summary>
        private DataColumn colNotConfirm;//Есть неподтвержденные события

        /// <summary>
        /// The indexes match the order of images in imageCollection; None maps to -1, which shows
        /// no icon.
        /// </summary>
        private Dictionary<CommonStatusEnum, int> ImageIndexes = new Dictionary<CommonStatusEnum, int>
        {
            {CommonStatusEnum.None, -1}, // Нет статуса
            {CommonStatusEnum.Ok, 0},//Все в порядке
            {CommonStatusEnum.NoControl, 1},//Контроль отключен
            {CommonStatusEnum.NoData, 2},//Ожидается синхронизация
            {CommonStatusEnum.NonStandardSituation, 3},//Нештатная ситуация
            {CommonStatusEnum.Error, 4},//Критическая ошибка
        };

        /// <summary>
        /// Filled in the constructor with exactly three entries: hour, day and month. The
        /// column-format loop, the custom cell editor and both tooltip handlers use it to tell
        /// whether a column is an archive-time column, and which archive type it shows.
        /// </summary>
        private Dictionary<string, ArchiveTypeEnum> LastArchiveRowTimeFields = new Dictionary<string, ArchiveTypeEnum>();

        /// <summary>
        /// Caches per-device statistics, time offsets and poll sources for the rows. Every Fill
        /// method reads from it, so the bag has to be updated before a row is refilled; both
        /// UpdateEquips and the property-event handlers keep that order.
        /// </summary>
        private VspFormStatisticBag StatisticBag = new VspFormStatisticBag();
        /// <summary>
        /// Maps device id to its last known collection percent, always 0..100. dsHelper_Request
        /// seeds it, dsHelper_Response overwrites it, dsHelper_Stopped forces it to 100 on failure,
        /// and CleanPercent empties it before a new start. UpdateProgressBar averages its values.
        /// </summary>
        private Dictionary<int, int> percents = new Dictionary<int, int>();

        /// <summary>
        /// Set by any device error in a response or by a failed task stop, and reset only in
        /// PollData_Start. UpdateStatusLabel reads it to choose between the success text and the
        /// finished or stopped texts.
        /// </summary>
        private bool hasAnyError;
        /// <summary>
        /// Set by PollData_Stop and reset by PollData_Start. It only affects the label when
        /// hasAnyError is also set, because UpdateStatusLabel checks hasAnyError first.
        /// </summary>
        private bool userCancelTask;
        /// <summary>
        /// Tells which kind of task the status label describes. PollData_Start sets it to PollData
        /// and CleanData resets it to None; while a task is running, the value None makes
        /// UpdateStatusLabel throw.
        /// </summary>
        private EquipListTaskEnum lastTask;
        /// <summary>
        /// Indexes into imagesState16, not imageCollection.
        /// </summary>
        private const int OkIcon = 0;
        /// <summary>
        /// Written to colErrorIcon for devices that finished with an error, including those that
        /// dsHelper_Stopped marks as failed, which pass the literal 1. It matches the second item
        /// of editImageComboBox1.
        /// </summary>
        private const int ErrorIcon = 1;

        /// <summary>
        /// Created in the constructor with the caption for "ready", and rewritten only by
        /// UpdateStatusLabel.
        /// </summary>
        private BarStaticItem barStatusLabel;
        /// <summary>
        /// Hidden while no task runs. UpdateProgressBar sets its value, caption and visibility from
        /// percents.
        /// </summary>
        private BarEditItem barStatusProgress;
        /// <summary>
        /// Holds the row hit on the last left press over a data row, or null. MouseMove uses it as
        /// the drag origin and clears it after one drag attempt.
        /// </summary>
        private GridHitInfo downHitInfo;

        /// <summary>
        /// Builds the toolbar and menus, the status bar, the DataTable schema and the grid column
        /// setup, then wires the grid events. The DataTable columns must exist before DataSource is
        /// set, and the GridView.Columns lookups by name come after that assignment.
        /// </summary>
        public VspGridControlEquipsV2()
        {
            InitializeComponent();

            // BarManager must be initialised before its controller and items are set up.
            BarManager.ForceInitialize();
            // Large icons are switched on for the bar that the controller's properties apply to.
            BarManager.Controller.PropertiesBar.LargeIcons = true;

            // The single "New" button is replaced by a submenu holding one item per system node.
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Always;

            // An Unknown action whose string UserObject is PollDataStart; OnAction's Unknown
            // branch matches the string and calls PollData_Start with the current selection. The
            // stop, settings, clear and view buttons below follow the same pattern with their own
            // constants.
            BarItemDataRead = new BarButtonItem(BarManager, "Собрать данные с выделенных приборов", AddImage(Resources.Common_DataRead))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, PollDataStart)
            };
            BarItemDataRead.ItemClick += BarMenuItemClick;

            BarItemStop = new BarButtonItem(BarManager, "Остановить", AddImage(Resources.Common_Stop))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, PollDataStop)
            };
            BarItemStop.ItemClick += BarMenuItemClick;

            BarItemSettings = new BarButtonItem(BarManager, "Настройки сбора данных", AddImage(Resources.Common_Settings))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, PollDataSettings)
            };
            BarItemSettings.ItemClick += BarMenuItemClick;

            BarItemClear = new BarButtonItem(BarManager, "Очистить состояния задач", AddImage(Resources.Common_Clear))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, PollDataClear)
            };
            BarItemClear.ItemClick += BarMenuItemClick;

            // One report button is built for each listed report type, and the list has a single
            // entry. The button uses the type's description as its caption and an ItemOpen action
            // holding MakeReportSettings, which OnAction passes to MakeReports together with the
            // selected devices.
            foreach (var reportType in new[] { ReportTypeEnum.View })
            {
                var itemViewReport = new BarButtonItem(BarManager, reportType.GetDescription(), AddImage(Resources.Common_Report))
                {
                    Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, new MakeReportSettings(reportType, true))
                };
                itemViewReport.ItemClick += BarMenuItemClick;

                BarItemsViewReport[reportType] = itemViewReport;
            }

            // Opens the collected-data form, and OnAction does so only when exactly one device is
            // selected.
            BarItemPollDataView = new BarButtonItem(BarManager, "Просмотр собранных данных", AddImage(Resources.Common_Table))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, PollDataView)
            };
            BarItemPollDataView.ItemClick += BarMenuItemClick;

            // These three buttons carry a form Type as their UserObject. OnAction's ItemOpen
            // branch compares that Type and opens the matching system-message form for the
            // selected devices.
            BarItemSystemMessageStatus = new BarButtonItem(BarManager, "Состояние", AddImage(Resources.Common_MailClose_States))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageStatus))
            };
            BarItemSystemMessageStatus.ItemClick += BarMenuItemClick;

            BarItemSystemMessageUser = new BarButtonItem(BarManager, "Уведомления", AddImage(Resources.Common_MailClose_Notifications))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessageUser))
            };
            BarItemSystemMessageUser.ItemClick += BarMenuItemClick;

            BarItemSystemMessage = new BarButtonItem(BarManager, "Журнал сообщений", AddImage(Resources.Common_MailClose))
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, typeof(VspFormSystemMessage))
            };
            BarItemSystemMessage.ItemClick += BarMenuItemClick;

            // The main bar and the popup menu are cleared first and then receive identical item
            // lists, so any links added earlier are replaced and both menus offer the same
            // commands in the same order.
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new BarItem[]
            {
                BarItemGet, BarItemDataRead, BarItemStop, BarItemSettings, BarItemClear, BarItemNewSub, BarItemOpen, BarItemDelete, BarItemFilter, BarItemSystemMessageStatus, BarItemSystemMessageUser, BarItemSystemMessage, BarItemPollDataView,
                BarItemsViewReport.First().Value,
            });
            // Kept in the same order as MenuBar, so both menus stay in step when items are added.
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new BarItem[]
            {
                BarItemGet, BarItemDataRead, BarItemStop, BarItemSettings, BarItemClear, BarItemNewSub, BarItemOpen, BarItemDelete, BarItemFilter, BarItemSystemMessageStatus , BarItemSystemMessageUser, BarItemSystemMessage, BarItemPollDataView,
                BarItemsViewReport.First().Value,
            });

            // Items passed in one call are registered together; the calls follow the menu order,
            // grouping the start and stop pair, the create/open/delete trio and the three message
            // buttons.
            RegBarGroupItemLink(BarItemGet);
            RegBarGroupItemLink(BarItemDataRead, BarItemStop);
            RegBarGroupItemLink(BarItemSettings);
            RegBarGroupItemLink(BarItemClear);
            RegBarGroupItemLink(BarItemNewSub, BarItemOpen, BarItemDelete);
            RegBarGroupItemLink(BarItemFilter);
            RegBarGroupItemLink(BarItemPollDataView);
            RegBarGroupItemLink(BarItemsViewReport.First().Value);
            RegBarGroupItemLink(BarItemSystemMessageStatus, BarItemSystemMessageUser, BarItemSystemMessage);

            // First throws if BarItemNewSub has no link in the popup, which cannot happen here
            // because the AddRange above just added it. The popup link then shows both caption and
            // glyph.
            MenuPopup.ItemLinks
                .First(c => c.Item == BarItemNewSub)
                .UserPaintStyle = BarItemPaintStyle.CaptionGlyph;

            // The status label sits on the left of the status bar and always stays visible; only
            // its caption changes.
            barStatusLabel = new BarStaticItem();
            barStatusLabel.Alignment = BarItemLinkAlignment.Left;
            barStatusLabel.Visibility = BarItemVisibility.Always;
            barStatusLabel.Caption = "Готово";
            BarManager.Items.Add(barStatusLabel);
            StatusBar.AddItem(barStatusLabel);

            // Uses a progress-bar editor; UpdateProgressBar controls its visibility and value.
            barStatusProgress = new BarEditItem(BarManager, new RepositoryItemProgressBar());
            barStatusProgress.EditWidth = 280;
            StatusBar.AddItem(barStatusProgress);

            // Column order matters only for display. "Id" must be the primary key, since rows are
            // found by device id through Rows.Find.
            colKey = Table.AddColumn("Id", typeof(int), true, true);
            // NotConfirm is a bool and is hidden below; gridView_RowCellStyle reads it.
            colNotConfirm = Table.AddColumn("NotConfirm", typeof(bool), false, false);
            // Stores the DbEquip itself in the row, so handlers can get back to the device from
            // any grid row or DataRow.
            ColumnObject = Table.AddColumn("Object", typeof(DbEquip), false, false); // Объект
            // Holds an image index into imagesState16 (OkIcon or ErrorIcon), not into
            // imageCollection.
            colErrorIcon = Table.AddColumn("ErrorIcon", typeof(int), true, false);
            // Holds an index from ImageIndexes into imageCollection, written by FillStatus.
            colStatusIcon = Table.AddColumn("StatusIcon", "Состояние", typeof(int), true, false);
            colIcon = Table.AddColumn("Icon", typeof(int), true, false);
            ColumnName = Table.AddColumn("Name", "Наименование", typeof(string), false, false);
            colEquipType = Table.AddColumn("EquipType", "Модель", typeof(string), false, false);
            colSerialNumber = Table.AddColumn("SerialNumber", "Заводской номер", typeof(string), false, false);
            // State and the two error columns are written only by the collection handlers and
            // UpdateEquipStates, never by FillRow, so refreshing a device keeps its last task
            // result.
            colState = Table.AddColumn("State", "Состояние задачи", typeof(string), true, false);
            colError = Table.AddColumn("Error", typeof(string), true, false);
            colLastHourArchiveRow = Table.AddColumn("LastHourArchiveRow", "Часовой архив", typeof(DateTime), true, false);
            colLastDayArchiveRow = Table.AddColumn("LastDayArchiveRow", "Суточный архив", typeof(DateTime), true, false);
            colLastMonthArchiveRow = Table.AddColumn("LastMonthArchiveRow", "Месячный архив", typeof(DateTime), true, false);
            colLastCurrentRowTime = Table.AddColumn("LastCurrentRowTime", "Текущие данные", typeof(DateTime), true, false);
            colEquipTimeSpan = Table.AddColumn("EquipTimeSpan", "Разница времени (ч.)", typeof(double), true, false);
            colEndpoint = Table.AddColumn("EndPoint", "Порт подключения", typeof(string), true, false);
            colTimeLastChecking = Table.AddColumn("TimeLastChecking", "Последняя поверка", typeof(DateTime), true, false);
            colTimeNextChecking = Table.AddColumn("TimeNextChecking", "Следующая поверка", typeof(DateTime), true, false);

            // The map links each archive-time column to its archive type. Formatting, tooltips and
            // custom editors all look it up by column name.
            LastArchiveRowTimeFields[colLastHourArchiveRow.ColumnName] = ArchiveTypeEnum.Hour;
            LastArchiveRowTimeFields[colLastDayArchiveRow.ColumnName] = ArchiveTypeEnum.Day;
            LastArchiveRowTimeFields[colLastMonthArchiveRow.ColumnName] = ArchiveTypeEnum.Month;

            // Binding the table makes the grid create one column per DataColumn; every lookup
            // below relies on this.
            InternalGridControl.DataSource = Table;

            // Key, flag, error text and object columns are hidden and cannot be shown again from
            // the column chooser. The error text appears only as a tooltip on the error icon.
            foreach (var c in new[] { colKey, colNotConfirm, colError, ColumnObject })
            {
                var gridColumn = GridView.Columns[c.ColumnName];
                gridColumn.Visible = false;
                gridColumn.OptionsColumn.AllowShowHide = false;
            }

            // Converts the integers in ErrorIcon into icons from imagesState16; a DBNull cell
            // matches no item and so shows no icon.
            var editImageComboBox1 = new RepositoryItemImageComboBox();
            // PollData вернул:
            editImageComboBox1.AutoHeight = false;
            editImageComboBox1.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            // Each item uses the same number for its value and its image index, so the stored
            // integer directly selects the picture.
            editImageComboBox1.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Выполнено", OkIcon, OkIcon),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Ошибка", ErrorIcon, ErrorIcon)
            });
            editImageComboBox1.LargeImages = imagesState16;
            var columnErrorIcon = GridView.Columns[colErrorIcon.ColumnName]; // Статус
            columnErrorIcon.ColumnEdit = editImageComboBox1;
            columnErrorIcon.OptionsColumn.AllowMove = false;
            columnErrorIcon.OptionsColumn.ShowCaption = false;
            columnErrorIcon.OptionsColumn.AllowSize = false;
            columnErrorIcon.OptionsFilter.AllowAutoFilter = false;
            columnErrorIcon.Width = 20;
            // Pinning the narrow icon columns to the left keeps the status markers visible during
            // horizontal scrolling.
            columnErrorIcon.Fixed = FixedStyle.Left;

            // The item values come from ImageIndexes, so the icons match what FillStatus writes
            // for each status.
            var editImageComboBox2 = new RepositoryItemImageComboBox();
            editImageComboBox2.AutoHeight = false;
            editImageComboBox2.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            editImageComboBox2.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Работает нормально", ImageIndexes[CommonStatusEnum.Ok], ImageIndexes[CommonStatusEnum.Ok]),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Контроль архивов отключен", ImageIndexes[CommonStatusEnum.NoControl], ImageIndexes[CommonStatusEnum.NoControl]),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нет архива", ImageIndexes[CommonStatusEnum.NoData], ImageIndexes[CommonStatusEnum.NoData]),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нештатная ситуация", ImageIndexes[CommonStatusEnum.NonStandardSituation], ImageIndexes[CommonStatusEnum.NonStandardSituation]),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Критическая ошибка", ImageIndexes[CommonStatusEnum.Error], ImageIndexes[CommonStatusEnum.Error])
            });
            editImageComboBox2.LargeImages = imageCollection;
            editImageComboBox2.SmallImages = imageCollection;
            var columnStatusIcon = GridView.Columns[colStatusIcon.ColumnName]; // State
            columnStatusIcon.ColumnEdit = editImageComboBox2;
            columnStatusIcon.OptionsColumn.AllowMove = false;
            columnStatusIcon.OptionsColumn.ShowCaption = false;
            columnStatusIcon.OptionsColumn.AllowSize = false;
            columnStatusIcon.OptionsFilter.AllowAutoFilter = false;
            columnStatusIcon.Width = 20;
            columnStatusIcon.Fixed = FixedStyle.Left;

            var editImageComboBox3 = new RepositoryItemImageComboBox();
            editImageComboBox3.AutoHeight = false;
            editImageComboBox3.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            // Only one item, with value and image 5, and FillRow always writes 5, so every row
            // shows the same device icon.
            editImageComboBox3.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Оборудование", 5, 5)
            });
            editImageComboBox3.LargeImages = imageCollection;
            editImageComboBox3.SmallImages = imageCollection;
            var columnIcon = GridView.Columns[colIcon.ColumnName]; // Иконка прибора
            columnIcon.ColumnEdit = editImageComboBox3;
            columnIcon.OptionsColumn.AllowMove = false;
            columnIcon.OptionsColumn.ShowCaption = false;
            columnIcon.OptionsColumn.AllowSize = false;
            columnIcon.OptionsColumn.AllowSort = DefaultBoolean.False;
            columnIcon.OptionsFilter.AllowFilter = false;
            columnIcon.OptionsFilter.AllowAutoFilter = false;
            columnIcon.Width = 20;
            columnIcon.Fixed = FixedStyle.Left;

            // The grid starts sorted by device name ascending, and the name column stays pinned
            // left next to the icon columns.
            var columnName = GridView.Columns[ColumnName.ColumnName]; // Наименование
            columnName.MinWidth = 150;
            columnName.SortOrder = ColumnSortOrder.Ascending;
            columnName.Fixed = FixedStyle.Left;

            var columnState = GridView.Columns[colState.ColumnName]; // Состояние
            columnState.MinWidth = 160;

            var columnType = GridView.Columns[colEquipType.ColumnName]; // Тип по интерфейсу
            columnType.MinWidth = 130;

            var columnSerial = GridView.Columns[colSerialNumber.ColumnName]; // Серийный номер
            columnSerial.MinWidth = 100;

            var columnEndpoint = GridView.Columns[colEndpoint.ColumnName]; // Порт подключения
            columnEndpoint.MinWidth = 140;

            // Verification dates are shown without a time part.
            var columnTimeLastChecking = GridView.Columns[colTimeLastChecking.ColumnName];
            columnTimeLastChecking.DisplayFormat.FormatType = FormatType.DateTime;
            columnTimeLastChecking.DisplayFormat.FormatString = "dd.MM.yyyy";

            var columnTimeNextChecking = GridView.Columns[colTimeNextChecking.ColumnName];
            columnTimeNextChecking.DisplayFormat.FormatType = FormatType.DateTime;
            columnTimeNextChecking.DisplayFormat.FormatString = "dd.MM.yyyy";

            // One shared editor instance serves all three archive columns.
            // gridView_CustomRowCellEdit sets its PollDataInfo for each cell, so what a cell shows
            // depends on that handler running for that cell.
            var pollDataInfoEditRepositoryItem = new VspPollDataInfoEditRepositoryItem();
            pollDataInfoEditRepositoryItem.AutoHeight = false;
            pollDataInfoEditRepositoryItem.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
            {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Calendar),
            });
            pollDataInfoEditRepositoryItem.Name = "PollDataInfoEditRepositoryItem";
            InternalGridControl.RepositoryItems.Add(pollDataInfoEditRepositoryItem);

            // Runs three times, once per archive column, and gives each column a format suited to
            // its archive period plus the shared editor.
            foreach (var kv in LastArchiveRowTimeFields)
            {
                var columnLastArchiveRow1 = GridView.Columns[kv.Key];
                columnLastArchiveRow1.DisplayFormat.FormatType = FormatType.DateTime;
                // The format matches the archive's period at minute accuracy.
                columnLastArchiveRow1.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[kv.Value].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Minute);
                columnLastArchiveRow1.Width = 110;
                columnLastArchiveRow1.ColumnEdit = pollDataInfoEditRepositoryItem;
            }

            // Current-data time is shown to the second, unlike the archive columns, whose format
            // depends on the archive period.
            var columnLastCurrentRow = GridView.Columns[colLastCurrentRowTime.ColumnName];
            columnLastCurrentRow.DisplayFormat.FormatType = FormatType.DateTime;
            columnLastCurrentRow.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            columnLastCurrentRow.Width = 120;

            var columnEquipTimeOffset = GridView.Columns[colEquipTimeSpan.ColumnName];
            columnEquipTimeOffset.DisplayFormat.FormatType = FormatType.Numeric;
            // Two decimals, matching the rounding in FillEquipTimeSpan.
            columnEquipTimeOffset.DisplayFormat.FormatString = "f2";
            columnEquipTimeOffset.Width = 120;

            // Every column's auto-filter row matches substrings instead of prefixes.
            foreach (GridColumn gridColumn in GridView.Columns)
            {
                gridColumn.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }

            // Mouse handlers implement dragging of the selected devices; the style and editor
            // handlers colour names and feed archive info to the shared editor.
            GridView.MouseMove += GridView_MouseMove;
            GridView.MouseDown += GridView_MouseDown;
            GridView.RowCellStyle += gridView_RowCellStyle;
            GridView.CustomRowCellEdit += gridView_CustomRowCellEdit;

            // Lets the grid's cells use toolTipController1, whose GetActiveObjectInfo and
            // BeforeShow handlers are below.
            InternalGridControl.ToolTipController = toolTipController1;
        }

        /// <summary>
        /// When data is loaded, an empty BeginUpdate/EndUpdate pair makes the control redo its
        /// update without changing any row; before the first load it does nothing.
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
        /// Creates the session only once, so later calls do nothing. The three classes added here
        /// are the ones handled in OnUpdateObjectsEx and OnRemoveObjectsEx.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
                SubscribeToUserObjectsChanged();
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquipProperty);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            }
        }

        protected override void OnLoadData()
        {
            // The session must exist before the node and device queries below.
            OnCreateSession();

            // System-node menu items are synced before the rows, so the Add-to submenu is ready
            // with the first data.
            UpdateSystemNodes();

            // Only devices that have a connection group are loaded, the same rule AllowEquip
            // applies.
            var equips = Session.Query<DbEquip>().Where(c => c.GroupConnectionId != null).ToArray();
            // View range and system time span are refreshed before UpdateEquips, because FillRow
            // reads them through StatisticBag; the timer later repeats these two calls to detect
            // changes.
            StatisticBag.UpdateStatisticViewRange(Session, VspClient.Default.UserId);
            StatisticBag.UpdateSystemTimeUtcSpan(Session);
            // Rows are cleared before the reload so devices removed in the meantime do not remain.
            Table.Rows.Clear();
            // Passing true makes UpdateEquips load statistics, offsets and poll sources for every
            // device before the rows are filled.
            UpdateEquips(true, equips);

            // With no task running this hides the progress bar.
            UpdateProgressBar();

            // The timer starts only after the first load, so ticks never run before the session
            // and table exist.
            timerPollDataView.Enabled = true;

            // Refreshes button visibility for the current rights, then subscribes so later rights
            // changes come through OnUserRightsChanged.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }

        /// <summary>
        /// Button visibility depends on user rights, so a rights change simply reruns the selection
        /// logic.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Columns are sized to their content once the form has loaded.
        /// </summary>
        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        #region Поиск изменений и установка системных узлов

        /// <summary>
        /// Keeps one "Add to" item per system node: existing items are renamed in place, missing
        /// ones are created, and items for nodes that are gone are removed. The list is then sorted
        /// by node name.
        /// </summary>
        private void UpdateSystemNodes()
        {
            // Reused in the loop as the item found for, or created for, the current node.
            BarItem item;
            // Collects every existing bar item whose tag is an ItemNew action for a system node.
            // Matched entries are removed from this list, so whatever is left at the end belongs
            // to nodes that no longer exist.
            var allItems = BarManager.Items.Where(c => c.Tag is VspDataControlAction action && action.ActionType == VspDataControlActionEnum.ItemNew && action.UserObject is DbSystemNode).ToList();
            foreach (var systemNode in Session.Query<DbSystemNode>())
            {
                // Finds the item whose tag holds this node; the comparison uses the == operator on
                // DbSystemNode.
                if ((item = allItems.FirstOrDefault(c => (DbSystemNode)((VspDataControlAction)c.Tag).UserObject == systemNode)) != null)
                {
                    // The caption is rewritten only when it differs, so a renamed node updates its
                    // item without recreating it.
                    if (item.Caption != "Добавить в \"" + systemNode.Name + "\"")
                    {
                        item.Caption = "Добавить в \"" + systemNode.Name + "\"";
                    }
                    allItems.Remove(item);
                }
                else
                {
                    // New node items use image index 0. Their ItemNew action with the node as
                    // UserObject is what OnAction's DbSystemNode case looks for.
                    item = new BarButtonItem(BarManager, "Добавить в \"" + systemNode.Name + "\"", 0);
                    item.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, systemNode);
                    item.ItemClick += BarMenuItemClick;
                    BarItemNewSub.ItemLinks.Add(item);
                }
            }
            // Removing an item from BarManager.Items takes it off the submenu as well.
            if (allItems.Count > 0)
            {
                allItems.ForEach(c =>
                {
                    // Items for system nodes that no longer exist are removed from the BarManager.
                    BarManager.Items.Remove(c);
                });
            }
            // The cast assumes every link under BarItemNewSub is a system-node action, which holds
            // only while this method is the only one that adds them.
            var items = BarItemNewSub.ItemLinks.Select(c => c.Item).OrderBy(c => ((DbSystemNode)((VspDataControlAction)c.Tag).UserObject).Name).ToArray();
            BarItemNewSub.ItemLinks.Clear();
            BarItemNewSub.ItemLinks.AddRange(items);
        }

        /// <summary>
        /// UpdateEquips
        /// </summary>
        private void UpdateEquips(bool allowLoadStatistic, params DbEquip[] equips)
        {
            // An empty call returns before BeginUpdate, so nothing is redrawn.
            if (equips.Length == 0)
            {
                return;
            }

            // The table update and the grid refresh are grouped between BeginUpdate and EndUpdate;
            // every path from here reaches EndUpdate.
            BeginUpdate();

            DataRow row;

            //Удаление
            var equipsToRemove = equips.Where(c => !AllowEquip(c)).ToArray();
            if (equipsToRemove.Length > 0)
            {
                RemoveEquips(equipsToRemove);
            }

            //Добавление
            var equipsToAdd = equips.Where(c => AllowEquip(c)).ToArray();
            if (equipsToAdd.Length > 0)
            {
                // Only the load path and DbEquip change events ask for statistics. Property events
                // pass false because they have already put fresh values into the bag.
                if (allowLoadStatistic)
                {
                    // All statistic loads are batched over the added ids, so one call covers the
                    // whole set instead of one query per device.
                    var equipIds = equipsToAdd.Select(c => c.Id).ToArray();
                    StatisticBag.UpdateEquipStatistics(Session, equipIds);
                    StatisticBag.UpdateEquipTimeSpans(Session, equipIds);
                    StatisticBag.UpdateLastEquipPollDataSources(Session, equipIds);
                }

                foreach (var equip in equipsToAdd)
                {
                    // An existing row is filled in place and a new row is added only after
                    // FillRow, so the Id key is set before the row joins the table.
                    if ((row = Table.Rows.Find(equip.Id)) == null)
                    {
                        row = Table.NewRow();
                    }
                    FillRow(row, equip);
                    if (row.RowState == DataRowState.Detached)
                    {
                        Table.Rows.Add(row);
                    }
                }
            }

            // Paired with the BeginUpdate above.
            EndUpdate();
        }

        /// <summary>
        /// Удалить оборудования из таблицы
        /// </summary>
        private void RemoveEquips(params DbEquip[] equipsToRemove)
        {
            // Statistic entries are dropped as well as rows, so the bag holds nothing for devices
            // that have left the table.
            BeginUpdate();

            DataRow row;
            foreach (var dbEquip in equipsToRemove)
            {
                StatisticBag.EquipStatistics.Remove(dbEquip.Id);
                StatisticBag.EquipTimeSpans.Remove(dbEquip.Id);
                StatisticBag.EquipPollDataSources.Remove(dbEquip.Id);
                // Devices that are not in the table are skipped, so removing an unknown id does
                // nothing.
                if ((row = Table.Rows.Find(dbEquip.Id)) != null)
                {
                    Table.Rows.Remove(row);
                }
            }

            EndUpdate();
        }

        /// <summary>
        /// A device shows only if it has a connection group, passes the current filter (when one is
        /// set) and is allowed by StatusInfo.
        /// </summary>
        private bool AllowEquip(DbEquip equip)
        {
            // Требуем наличие произвоного прибора
            if (equip.GroupConnectionId == null)
            {
                return false;
            }
            // A null Filter means no filter and lets any device through this check.
            if (Filter != null)
            {
                if (!Filter.AllowObject(equip))
                {
                    return false;
                }
            }
            // The final check comes from StatusInfo, outside this control, so a device can be
            // hidden even when it passes the filter.
            if (!StatusInfo.Default.IsAllowedEquip(equip.Id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rewrites every displayed column that comes from the device or the statistics, but not
        /// the task state and error columns. Both new and existing rows go through here.
        /// </summary>
        private void FillRow(DataRow row, DbEquip equip)
        {
            row.SetValue(ColumnObject, equip);
            row.SetValue(colKey, equip.Id); // Ключ
            // 5 is the device-type icon index used by editImageComboBox3.
            row.SetValue(colIcon, 5);

            row.SetValue(ColumnName, equip.Name);
            // Model name comes from the device's type object.
            row.SetValue(colEquipType, equip.EquipTypeId.Name);
            row.SetValue(colSerialNumber, equip.SerialNumber);
            FillPollDataView(row, equip);
            // Statistic times are UTC and are shown in local time; a device with no current range
            // gets an empty cell.
            row.SetValue(colLastCurrentRowTime, StatisticBag.GetCurrentRange(equip.Id)?.End.ToLocalTime());
            FillEquipTimeSpan(row, equip);
            // The connection group is turned into a readable port description.
            row.SetValue(colEndpoint, ConnectionTypeHelper.GetGroupConnectionDescription(equip.GroupConnectionId));
            row.SetValue(colTimeLastChecking, equip.TimeLastChecking);
            row.SetValue(colTimeNextChecking, equip.TimeNextChecking);
            // Status is filled last, from StatusInfo, so the icon and the unconfirmed flag reflect
            // the device's current status list.
            FillStatus(row, equip.Id);
        }

        private void FillStatus(DataRow row, int equipId)
        {
            // Gets the list of status values for the device; both the icon and the unconfirmed
            // flag are derived from it.
            var statuses = StatusInfo.Default.GetEquipCommonStatus(equipId);

            // The row shows only the most severe status. An unmapped status keeps -1, which shows
            // no icon.
            var patternStatus = statuses.GetMaxCommonStatus();
            int imageIndex = -1;
            ImageIndexes.TryGetValue(patternStatus, out imageIndex);
            row.SetValue(colStatusIcon, imageIndex); // State
            // The flag drives the name colour in gridView_RowCellStyle.
            row.SetValue(colNotConfirm, SystemMessageHelper.GetNotConfirm(statuses));
        }

        /// <summary>
        /// Loops over the three archive columns and writes each one's last archived row time, or
        /// null when none is known.
        /// </summary>
        private void FillPollDataView(DataRow row, DbEquip dbEquip)
        {
            foreach (var kv in LastArchiveRowTimeFields)
            {
                // The bag returns null when it has no statistic for this device and archive type.
                var info = StatisticBag.GetArchiveIntervals(dbEquip.Id, kv.Value);
                if (info != null)
                {
                    var lastRowTime = info.TableStatistic.GetLastRowTime();
                    if (lastRowTime != null)
                    {
                        row.SetValue(kv.Key, lastRowTime);
                        continue;
                    }
                }
                // Reached when either the archive statistic or its last row time is missing; the
                // cell is cleared so an old value does not remain.
                row.SetValue(kv.Key, null);
            }
        }

        /// <summary>
        /// Writes the device's clock offset in hours, or null when the bag has none.
        /// </summary>
        private void FillEquipTimeSpan(DataRow row, DbEquip dbEquip)
        {
            var info = StatisticBag.GetEquipTimeSpan(dbEquip.Id);
            if (info != null)
            {
                // info is checked for null just above, so GetValueOrDefault returns the stored
                // offset.
                var timeSpan = info.GetValueOrDefault();
                // Offset in hours rounded to 2 places, e.g. 1 h 30 min gives 1.5.
                row.SetValue(colEquipTimeSpan, VspCommonHelper.Round(timeSpan.TotalHours, 2));
            }
            else
            {
                row.SetValue(colEquipTimeSpan, null);
            }
        }

        #endregion

        #region Обработка событий обновления объектов

        /// <summary>
        /// OnUpdateObjectsEx
        /// </summary>
        protected override void OnUpdateObjectsEx(DevExpress.Xpo.Metadata.XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            // DbEquip changes go through UpdateEquips, which also removes devices that no longer
            // pass AllowEquip.
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                // базовая информация
                UpdateEquips(true, objectInfoData.Where(c => c.Value.Object != null).Select(c => (DbEquip)c.Value.Object).ToArray());

                // Marks the event as handled for this class.
                handled = true;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // базовая информация
                UpdateSystemNodes();

                handled = true;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbEquipProperty)
            {
                // Статистика сбора данных
                string propertyName;
                int equipId;
                // The three lists hold objectInfoData keys, which are keys of DbEquipProperty
                // objects, not device ids; the objects are loaded by these keys below.
                var tableStatisticKeys = new List<int>();
                var equipTimeSpan = new List<int>();
                var lastEquipPollDataSources = new List<int>();

                foreach (var kv in objectInfoData)
                {
                    // Reset for each message so a value from the previous entry cannot carry over.
                    propertyName = null;
                    equipId = 0;
                    foreach (var kv1 in kv.Value.Properties)
                    {
                        switch (kv1.Key)
                        {
                            case nameof(DbEquipProperty.Name):
                                propertyName = kv1.Value;
                                break;
                            case nameof(DbEquipProperty.EquipId):
                                // The property values arrive as strings, so the device id has to
                                // be parsed here.
                                equipId = int.Parse(kv1.Value);
                                break;
                        }
                    }
                    // Only properties of devices currently in the table are handled; a property
                    // whose message has no Name or EquipId is ignored.
                    if (!propertyName.IsNullOrWhiteSpace() && equipId != 0 && Table.Rows.Find(equipId) != null)
                    {
                        // Prefixes pick out the statistic properties: last-archive tables and
                        // current-data statistics. Time offset and last poll source are matched by
                        // exact name.
                        if (propertyName.StartsWith($"PollDataTableStatistic.{ArchiveTableTypeEnum.Present}") || propertyName.StartsWith("PollDataCurrentStatistic"))
                        {
                            tableStatisticKeys.Add(kv.Key);
                        }
                        else if (propertyName == "LastEquipTimeUtcOffset")
                        {
                            equipTimeSpan.Add(kv.Key);
                        }
                        else if (propertyName == "LastEquipPollDataSource")
                        {
                            lastEquipPollDataSources.Add(kv.Key);
                        }
                    }
                }

                // A set, so a device touched by several properties is refilled only once.
                var equipIdsForUpdate = new HashSet<int>();
                if (tableStatisticKeys.Count > 0)
                {
                    // Обновление статистики
                    IVspObjectKeySupport @object;
                    // Loads the changed property objects; entries that come back null are skipped
                    // below.
                    foreach (var dbEquipProp in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, tableStatisticKeys, true).Cast<DbEquipProperty>().ToArray())
                    {
                        if (dbEquipProp != null)
                        {
                            // ParseEquipStatistic returns null for properties it cannot turn into
                            // a statistic object, and those are skipped without marking the
                            // device.
                            if ((@object = StatisticBag.ParseEquipStatistic(dbEquipProp)) != null)
                            {
                                StatisticBag.UpdateEquipStatistic(dbEquipProp.EquipId, @object);
                                equipIdsForUpdate.Add(dbEquipProp.EquipId.Id);
                            }
                        }
                    }
                }
                if (equipTimeSpan.Count > 0)
                {
                    // Offset properties update StatisticBag.EquipTimeSpans through
                    // UpdateEquipTimeSpan.
                    foreach (var dbEquipProp in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, equipTimeSpan, true).Cast<DbEquipProperty>().ToArray())
                    {
                        if (dbEquipProp != null)
                        {
                            StatisticBag.UpdateEquipTimeSpan(dbEquipProp);
                            equipIdsForUpdate.Add(dbEquipProp.EquipId.Id);
                        }
                    }
                }
                if (lastEquipPollDataSources.Count > 0)
                {
                    // The same steps for the device's last poll data source.
                    foreach (var dbEquipProp in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, lastEquipPollDataSources, true).Cast<DbEquipProperty>().ToArray())
                    {
                        if (dbEquipProp != null)
                        {
                            StatisticBag.UpdateLastEquipPollDataSource(dbEquipProp);
                            equipIdsForUpdate.Add(dbEquipProp.EquipId.Id);
                        }
                    }
                }
                if (equipIdsForUpdate.Count > 0)
                {
                    // false: the statistic bag has just been updated from the changed properties,
                    // so it is not reloaded for these devices.
                    UpdateEquips(false, Session.Query<DbEquip>().Where(c => equipIdsForUpdate.Contains(c.Id)).ToArray());
                }

                // Set even when nothing matched, so all property changes are marked handled here.
                handled = true;
            }
        }

        protected override void OnRemoveObjectsEx(DevExpress.Xpo.Metadata.XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            // Removed devices leave the table and their statistic entries through RemoveEquips;
            // entries without an object are skipped.
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                // базовая информация
                var equips = objectInfoData.Where(c => c.Value.Object != null).Select(c => (DbEquip)c.Value.Object).ToArray();
                RemoveEquips(equips);

                handled = true;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // базовая информация
                UpdateSystemNodes();

                handled = true;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbEquipProperty)
            {
                // Статистика сбора данных
                var equipIdsForUpdate = new HashSet<int>();

                // Runs over a copy of the dictionary, which is why the outer Remove below does not
                // break the loop.
                foreach (var kv in StatisticBag.EquipStatistics.ToArray())
                {
                    foreach (var kv1 in kv.Value.TableStatistics.ToArray())
                    {
                        // Exact type checks, so subclasses of these statistic types are not
                        // matched here.
                        if (kv1.Value.GetType() == typeof(PollDataTableStatistic) && objectInfoData.ContainsKey(((PollDataTableStatistic)kv1.Value).Id.Value)
                            || kv1.Value.GetType() == typeof(PollDataCurrentStatistic) && objectInfoData.ContainsKey(((PollDataCurrentStatistic)kv1.Value).Id.Value))
                        {
                            equipIdsForUpdate.Add(kv.Key);
                            // Removing is safe here because the loop runs over a ToArray copy of
                            // the dictionary.
                            kv.Value.TableStatistics.Remove(kv1.Key);
                        }
                    }
                    // A device left with no table statistics is dropped from the bag so lookups
                    // for it return nothing.
                    if (kv.Value.TableStatistics.Count == 0)
                    {
                        // For example, a device whose only statistic was the removed one loses its
                        // bag entry, and its archive columns clear when UpdateEquips refills the
                        // row.
                        StatisticBag.EquipStatistics.Remove(kv.Key);
                    }
                }
                // Offsets and poll sources are matched from the removal messages themselves, using
                // the Name and EquipId values they carry, as in OnUpdateObjectsEx.
                string propertyName = null;
                int equipId = 0;
                foreach (var kv in objectInfoData)
                {
                    propertyName = null;
                    equipId = 0;
                    foreach (var kv1 in kv.Value.Properties)
                    {
                        switch (kv1.Key)
                        {
                            case nameof(DbEquipProperty.Name):
                                propertyName = kv1.Value;
                                break;
                            case nameof(DbEquipProperty.EquipId):
                                equipId = int.Parse(kv1.Value);
                                break;
                        }
                    }
                    // Dropping the cached offset means FillEquipTimeSpan writes null for this
                    // device on the refill below.
                    if (!propertyName.IsNullOrWhiteSpace() && propertyName == "LastEquipTimeUtcOffset" && equipId != 0 && Table.Rows.Find(equipId) != null)
                    {
                        equipIdsForUpdate.Add(equipId);
                        StatisticBag.EquipTimeSpans.Remove(equipId);
                    }
                    if (!propertyName.IsNullOrWhiteSpace() && propertyName == "LastEquipPollDataSource" && equipId != 0 && Table.Rows.Find(equipId) != null)
                    {
                        equipIdsForUpdate.Add(equipId);
                        StatisticBag.EquipPollDataSources.Remove(equipId);
                    }
                }
                // Passing false keeps UpdateEquips from reloading statistics, so the entries just
                // removed stay removed when the rows are refilled.
                if (equipIdsForUpdate.Count > 0)
                {
                    UpdateEquips(false, Session.Query<DbEquip>().Where(c => equipIdsForUpdate.Contains(c.Id)).ToArray());
                }

                handled = true;
            }
        }

        #endregion

        /// <summary>
        /// The plain New button, with no UserObject, is handled first, whatever the getting mode.
        /// In getting mode only ItemGet is handled; otherwise the switch sends each action type to
        /// its form, report, deletion or collection step.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // The selection is read once and passed to every branch below.
            var equipsSelected = GetSelectedObjects().Cast<DbEquip>().ToArray();

            // Создание объекта
            if (e.Action.ActionType == VspDataControlActionEnum.ItemNew && e.Action.UserObject == null)
            {
                // Set before the rights check, so an action that is refused by exception has still
                // been marked handled.
                e.Handled = true;

                // A missing create right stops the action with an exception.
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipCreate);

                EquipTypeFilter filterEquipType = null;
                if (Filter is EquipFilter filter)
                {
                    // Отказ в создании: указан фильтр OnlyWithConnection
                    if (filter.OnlyWithConnection)
                    {
                        // Returns with Handled already set, so no form opens; OnSelectionChanged
                        // hides the New submenu under the same condition.
                        return;
                    }

                    // The filter's device type is passed on to the new-device form.
                    filterEquipType = filter.EquipType;
                }

                // The new device goes to the current user's default system node.
                var systemNode = SystemNodeHelper.GetDefaultSystemNode(Session.GetObjectByKey<DbUser>(VspClient.Default.UserId), SetupComponent.Client);

                // Returns so the remaining branches never see this action.
                OpenFormForCreateObject<VspFormEquip, DbEquip>(filterEquipType, systemNode);
                return;
            }

            if (GettingMode != VspDataControlGettingModeEnum.None)
            {
                if (e.Action.ActionType == VspDataControlActionEnum.ItemGet)
                {
                    e.Handled = true;
                    if (equipsSelected.Length > 0)
                    {
                        // Only raised when something is selected, although the action counts as
                        // handled either way.
                        RaiseItemGet(equipsSelected);
                    }
                    return;
                }
            }
            else
            {
                switch (e.Action.ActionType)
                {
                    case VspDataControlActionEnum.ItemNew:
                        // A list of devices is created from the selection only when the user has
                        // the list-create right and the selection holds a device; otherwise the
                        // action is handled with no effect.
                        if (Equals(e.Action.UserObject, typeof(DbEquipList)))
                        {
                            e.Handled = true;

                            if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipListCreate))
                            {
                                var selectedData = new VspSelectedData(equipsSelected);
                                if (selectedData.HasAnyEquip)
                                {
                                    VspFormManager.OpenForm<VspFormEquipList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, selectedData);
                                }
                            }
                        }
                        else if (e.Action.UserObject is DbSystemNode systemNode)
                        {
                            e.Handled = true;

                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipCreate);

                            VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, systemNode);
                        }
                        break;

                    case VspDataControlActionEnum.ItemOpen:
                        // A null UserObject is the plain Open button, which edits one device.
                        if (e.Action.UserObject == null)
                        {
                            // Редактирование объекта
                            e.Handled = true;

                            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);

                            // With zero or several devices selected nothing opens, matching
                            // OnSelectionChanged, which shows Open only for one device.
                            if (equipsSelected.Length == 1)
                            {
                                VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equipsSelected[0]);
                            }
                        }
                        else if (e.Action.UserObject is Type formType)
                        {
                            if (formType == typeof(VspFormSystemMessage) || formType == typeof(VspFormSystemMessageUser) || formType == typeof(VspFormSystemMessageStatus))
                            {
                                e.Handled = true;

                                // Each selected device is wrapped for the message forms; with an
                                // empty selection no form opens.
                                var objects = equipsSelected.Select(it => SystemMessageShowObject.FormDb(it)).ToArray();

                                if (objects.Length > 0)
                                {
                                    if (formType == typeof(VspFormSystemMessage))
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessage>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, objects);
                                    }
                                    else if (formType == typeof(VspFormSystemMessageUser))
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessageUser>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, objects);
                                    }
                                    else
                                    {
                                        VspFormManager.OpenForm<VspFormSystemMessageStatus>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, objects);
                                    }
                                }
                            }
                        }
                        else if (e.Action.UserObject is MakeReportSettings reportSettings)
                        {
                            // The report settings from the button's tag are applied to the
                            // selected devices.
                            VspFormCommonHelper.MakeReports(new VspSelectedData(equipsSelected), reportSettings);
                        }
                        break;

                    case VspDataControlActionEnum.ItemDelete:
                        e.Handled = true;

                        // Удаление объекта(ов)
                        if (equipsSelected.Length > 0)
                        {
                            // Deletion asks for confirmation first and warns that the objects are
                            // removed from the database for good.
                            VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(equipsSelected), "Удалить выбранные элементы?" +
                                "\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                        }
                        break;

                    case VspDataControlActionEnum.Unknown:
                        {
                            // Only string UserObjects are treated as named actions; anything else
                            // in an Unknown action is ignored.
                            var actionName = e.Action.UserObject as string;
                            if (actionName != null)
                            {
                                switch (actionName)
                                {
                                    case PollDataStart:
                                        PollData_Start(equipsSelected);
                                        break;

                                    case PollDataStop:
                                        PollData_Stop();
                                        break;

                                    case PollDataSettings:
                                        {
                                            // Device types are looked up by code so the settings
                                            // dialog shows only options that apply to the selected
                                            // models.
                                            var equipTypes = equipsSelected.Select(dbEquip => EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code)).ToArray();
                                            // Earlier settings are read from the shared store so
                                            // the dialog opens with them; when none exist it gets
                                            // null.
                                            var pollDataTask = VspFormManager.Objects.TryGetValue("Common.PollData.Settings", out var val) ? (DsPollDataRequestTask)val : null;
                                            var settings = VspFormManager.OpenForm<VspFormPollDataSettings>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, pollDataTask, equipTypes) as object[];
                                            // The dialog's result is kept only when it returns
                                            // exactly one object; it is stored in the shared form
                                            // objects that PollData_Start reads.
                                            if (settings != null && settings.Length == 1)
                                            {
                                                VspFormManager.Objects["Common.PollData.Settings"] = settings[0] as DsPollDataRequestTask;
                                            }
                                        }
                                        break;

                                    case PollDataClear:
                                        CleanData();
                                        break;

                                    case PollDataView:
                                        // Collected data are viewed for one device at a time.
                                        if (equipsSelected.Length == 1)
                                        {
                                            VspFormManager.OpenForm<VspFormPollDataView>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equipsSelected.First());
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Works out which buttons to show from the user's rights, the filter, the getting mode and
        /// the selected devices. It is rerun after selection changes, rights changes and task start
        /// and stop, so it is the only place that sets the collection buttons.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            bool itemGet_Enabled = false;
            bool itemNew_Enabled = false;
            bool itemOpen_Enabled = false;
            bool itemDelete_Enabled = false;
            bool itemViewReport_Enabled = false;
            bool itemPollDataView_Enabled = false;
            bool itemSystemMessage_Enabled = false;
            HashSet<ReportTypeEnum> reportTypes = null;

            // The create right is checked again for Delete further down, so both creating and
            // deleting depend on it.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipCreate))
            {
                // Creating is offered only with no filter, or an EquipFilter without
                // OnlyWithConnection, matching the refusal in OnAction.
                itemNew_Enabled = Filter == null || Filter is EquipFilter filter && !filter.OnlyWithConnection;
            }
            if (e.IsGettingMode)
            {
                // In getting mode only the Get button can appear; all other flags stay false.
                itemGet_Enabled = e.SelectedObjects.Length > 0;
            }
            else
            {
                // Only DbEquip objects count here, and the set drops duplicates before the counts
                // below.
                var equips = e.SelectedObjects.OfType<DbEquip>().ToHashSet();
                if (equips.Count > 0)
                {
                    // reportTypes stays null when no device is selected, which hides every report
                    // button in the loop further down.
                    reportTypes = new VspSelectedData(equips).GetReportTypesForViewReport();

                    // Собранные данные
                    EquipTypeInfo equipType;

                    // All conditions must hold: exactly one device, a known type code, a type that
                    // has poll data, and the view right.
                    itemPollDataView_Enabled = equips.Count == 1 && (equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equips.First().EquipTypeId.Code)) != null
                        && equipType.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipPollDataView);

                    foreach (var dbEquip in equips)
                    {
                        // Only the first device whose type is known decides whether reports and
                        // poll actions are enabled.
                        if ((equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code)) != null)
                        {
                            itemViewReport_Enabled = equipType.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipPollDataRequest);
                            break;
                        }
                    }

                    // Open is offered for a single device and only with the modify right.
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipModify))
                    {
                        itemOpen_Enabled = equips.Count == 1;
                    }
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipCreate))
                    {
                        itemDelete_Enabled = true;
                    }

                    // Uses the length of the raw selection, but this line is only reached when at
                    // least one device is selected.
                    itemSystemMessage_Enabled = e.SelectedObjects.Length > 0;
                }
            }

            // These four go through e.BarSettings, while the collection buttons below are set on
            // the items directly.
            e.BarSettings[BarItemGet] = BarSetting.SetVisibility(itemGet_Enabled);
            e.BarSettings[BarItemNewSub] = BarSetting.SetVisibility(itemNew_Enabled);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(itemOpen_Enabled);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(itemDelete_Enabled);

            e.BarSettings[BarItemPollDataView] = BarSetting.SetVisibility(itemPollDataView_Enabled);

            // The start, stop and settings buttons follow the running state and so must be
            // refreshed whenever a task starts or stops; that is why dsHelper_Stopped calls
            // RaiseSelectionChanged.
            if (itemViewReport_Enabled)
            {
                BarItemDataRead.Enabled = !IsRunning;
                BarItemStop.Enabled = IsRunning;
                BarItemSettings.Enabled = !IsRunning;
                BarItemClear.Enabled = !IsRunning;
                // Start, Stop and Settings share one visibility value; BarItemClear only has its
                // Enabled state changed here.
                BarItemDataRead.Visibility = BarItemStop.Visibility = BarItemSettings.Visibility = BarSetting.SetVisibility(true).Visibility.Value;
            }
            else
            {
                BarItemDataRead.Visibility = BarItemStop.Visibility = BarItemSettings.Visibility = BarSetting.SetVisibility(false).Visibility.Value;
            }

            // Each report button shows only if its type is among those allowed for the selection;
            // with no selection, all are hidden.
            foreach (var kv in BarItemsViewReport)
            {
                kv.Value.Visibility = BarSetting.SetVisibility(reportTypes == null ? false : reportTypes.Contains(kv.Key)).Visibility.Value;
            }

            // The three message buttons share one setting and appear whenever something is
            // selected outside getting mode.
            e.BarSettings[BarItemSystemMessageStatus] = e.BarSettings[BarItemSystemMessageUser] = e.BarSettings[BarItemSystemMessage] = BarSetting.SetVisibility(itemSystemMessage_Enabled);
        }

        #region Drag-n-Drop

        private void GridView_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a left-button move after a valid press can start a drag.
            var view = (GridView)sender;
            if (e.Button == MouseButtons.Left && downHitInfo != null)
            {
                // For example, with a 4×4 drag size and a press at (100, 50), the rectangle covers
                // x 98..101 and y 48..51, so the drag starts only once the pointer leaves it.
                Size dragSize = SystemInformation.DragSize;
                // The drag starts only once the mouse leaves the system drag rectangle centred on
                // the press point.
                Rectangle dragRect = new Rectangle(new Point(downHitInfo.HitPoint.X - dragSize.Width / 2, downHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);
                if (!dragRect.Contains(new Point(e.X, e.Y)))
                {
                    // Dragging works only from a row that is already selected, so a plain
                    // click-and-move does not drag an unselected row.
                    if (GridView.GetSelectedRows().Contains(downHitInfo.RowHandle))
                    {
                        var selectedObjects = GetSelectedObjects();

                        if (selectedObjects.Length > 0)
                        {
                            var data = new VspSelectedData(selectedObjects);
                            // The drag object carries this control and every selected object, not
                            // just the pressed row.
                            view.GridControl.DoDragDrop(new VspDragObject(this, data), DragDropEffects.All);
                        }
                    }
                    // Cleared after a drag attempt so one press starts at most one drag.
                    downHitInfo = null;
                    // Marks the mouse event handled so the grid does not also process this move.
                    DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
                }
            }
        }

        private void GridView_MouseDown(object sender, MouseEventArgs e)
        {
            var view = (GridView)sender;
            // Cleared on every press, so a press outside a data row or with another button cannot
            // start a drag.
            downHitInfo = null;
            // Grid coordinates from the event are turned into row and column information.
            GridHitInfo hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
            // Only real data rows can start a drag; group rows have negative handles.
            if (e.Button == MouseButtons.Left && hitInfo.InRow && hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle && hitInfo.RowHandle >= 0)
            {
                downHitInfo = hitInfo;
            }
        }

        #endregion

        /// <summary>
        /// Runs every 10 s. It refills the archive and time-offset columns only when the view range
        /// or the system time offset has changed.
        /// </summary>
        private void timerPollDataView_Tick(object sender, EventArgs e)
        {
            // Skipped while the client is not open, since the session queries would need it.
            if (!VspClient.Default.IsOpened)
            {
                return;
            }

            // Any exception during a tick is caught and dropped, so the timer keeps ticking.
            try
            {
                // Both updates run on every tick, since they are separate statements rather than
                // parts of one condition; each result then decides which column family is
                // refilled.
                var isRangeUpdated = StatisticBag.UpdateStatisticViewRange(Session, VspClient.Default.UserId);
                var isTimeSpanUpdated = StatisticBag.UpdateSystemTimeUtcSpan(Session);
                if (isRangeUpdated || isTimeSpanUpdated)
                {
                    BeginUpdate();

                    DbEquip dbEquip;
                    foreach (DataRow row in Table.Rows)
                    {
                        // The device is read from the hidden object column; FillPollDataView and
                        // FillEquipTimeSpan only need its Id.
                        dbEquip = row.Field<DbEquip>(InternalGridControl.ColumnObject);

                        if (isRangeUpdated)
                        {
                            FillPollDataView(row, dbEquip);
                        }
                        if (isTimeSpanUpdated)
                        {
                            FillEquipTimeSpan(row, dbEquip);
                        }
                    }

                    // Paired with the BeginUpdate above.
                    EndUpdate();
                }
            }
            catch { }
        }

        private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var view = (GridView)sender;
            // Only the name cells of data rows are restyled.
            if (e.Column.FieldName == ColumnName.ColumnName && e.RowHandle >= 0)
            {
                var @object = view.GetDataRow(e.RowHandle);
                if (@object != null && @object.Field<bool>(colNotConfirm))
                {
                    // A name is drawn in the not-confirmed colour when the device has events not
                    // yet confirmed, as flagged by FillStatus.
                    e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
                }
            }
        }

        private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            // Only the shared archive editor needs per-cell data; other columns are left alone.
            if (e.RepositoryItem is VspPollDataInfoEditRepositoryItem editRepositoryItem)
            {
                // int.MinValue is also skipped so the painter gets no archive info for rows that
                // are not data rows.
                if (e.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle && e.RowHandle != int.MinValue)
                {
                    // The device comes from the hidden object column of the DataRow behind the
                    // grid row.
                    var dbEquip = (GridView.GetRow(e.RowHandle) as DataRowView).Row.Field<DbEquip>(ColumnObject);
                    // Only the archive-time columns use this repository item, so the field name is
                    // always a key here.
                    var archiveType = LastArchiveRowTimeFields[e.Column.FieldName];

                    // May be null when the bag has no statistic for this archive type.
                    editRepositoryItem.PollDataInfo = StatisticBag.GetArchiveIntervals(dbEquip.Id, archiveType);
                }
                else
                {
                    // Cleared so the shared editor does not keep the previous cell's archive info.
                    editRepositoryItem.PollDataInfo = null;
                }
            }
        }

        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only provides info when no earlier handler has.
            if (e.Info == null)
            {
                GridHitInfo info = GridView.CalcHitInfo(e.ControlMousePosition);

                // Only real data cells with a column qualify; group and header areas get no
                // tooltip.
                if (info.InRow && info.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle && info.RowHandle >= 0 && info.Column != null)
                {
                    // Only these four kinds of column get tooltips: the error icon, the
                    // current-data time, the offset, and the three archive times.
                    if (info.Column.FieldName == colErrorIcon.ColumnName
                        || info.Column.FieldName == colLastCurrentRowTime.ColumnName
                        || info.Column.FieldName == colEquipTimeSpan.ColumnName
                        || LastArchiveRowTimeFields.ContainsKey(info.Column.FieldName))
                    {
                        var val = (GridView.GetRow(info.RowHandle) as DataRowView).Row[info.Column.FieldName];
                        if (val != null)
                        {
                            e.Info = new ToolTipControlInfo();
                            // The row and column form the tooltip object key, so moving to another
                            // cell shows a new tooltip.
                            e.Info.Object = string.Format("{0}:{1}", info.RowHandle, info.Column.FieldName);
                            // The cell value is only a starting text; BeforeShow replaces or hides
                            // it for each of these columns.
                            e.Info.Text = val.ToString();
                        }
                    }
                }
            }
        }

        private void toolTipController1_BeforeShow(object sender, ToolTipControllerShowEventArgs e)
        {
            // Uses the current mouse position in grid coordinates, because the tooltip event does
            // not carry the hit cell.
            var gridPoint = InternalGridControl.PointToClient(Control.MousePosition);
            GridHitInfo hitInfo = GridView.CalcHitInfo(gridPoint);
            if (hitInfo.InRow && hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.InvalidRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null)
            {
                if (hitInfo.Column.FieldName == colErrorIcon.ColumnName)
                {
                    // The tooltip shows the hidden Error column's text for this row.
                    var val = (GridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<String>(colError);
                    // The error-icon tooltip is hidden when there is no error text.
                    if (val != null && !val.IsNullOrWhiteSpace())
                    {
                        e.ToolTip = val;
                    }
                    else
                    {
                        e.Show = false;
                    }
                }
                else if (LastArchiveRowTimeFields.ContainsKey(hitInfo.Column.FieldName))
                {
                    var dbEquip = (GridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<DbEquip>(ColumnObject);
                    var archiveType = LastArchiveRowTimeFields[hitInfo.Column.FieldName];

                    // GetToolTip builds the tooltip from the archive statistic for this device and
                    // type; a null result hides the tooltip.
                    var superTip = VspPollDataInfoEditPainter.GetToolTip(StatisticBag.GetArchiveIntervals(dbEquip.Id, archiveType));
                    if (superTip != null)
                    {
                        e.Show = true;
                        e.AllowHtmlText = DefaultBoolean.True;
                        e.SuperTip = superTip;
                        e.ToolTipType = ToolTipType.SuperTip;
                    }
                    else
                    {
                        e.Show = false;
                    }
                }
                else if (hitInfo.Column.FieldName == colLastCurrentRowTime.ColumnName)
                {
                    var dbEquip = (GridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<DbEquip>(ColumnObject);
                    // The current-data tooltip is built by the bag; when it returns null, nothing
                    // is shown.
                    var superTip = StatisticBag.GetToolTipCurrent(dbEquip.Id);
                    if (superTip != null)
                    {
                        e.Show = true;
                        e.AllowHtmlText = DefaultBoolean.True;
                        e.SuperTip = superTip;
                        e.ToolTipType = ToolTipType.SuperTip;
                    }
                    else
                    {
                        e.Show = false;
                    }
                }
                else if (hitInfo.Column.FieldName == colEquipTimeSpan.ColumnName)
                {
                    var dbEquip = (GridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<DbEquip>(ColumnObject);
                    // Reads the raw TimeSpan, not the rounded column value, so the tooltip gives
                    // the exact offset.
                    var timeSpan = StatisticBag.GetEquipTimeSpan(dbEquip.Id);
                    if (timeSpan != null)
                    {
                        // TimeSpan's custom format leaves out the sign, so "-" is added by hand;
                        // e.g. -1.5 h shows as "-0.01:30:00".
                        e.ToolTip = "Разница времени: " + (timeSpan.Value < TimeSpan.Zero ? "-" : "") + timeSpan.Value.ToString(@"d\.hh\:mm\:ss", CultureInfo.InvariantCulture) + " (дни.часы:минуты:секунды)";
                    }
                    else
                    {
                        e.Show = false;
                    }
                }
            }
        }

        private void dsHelper_Request(object sender, DsHelperStartedEventArgs args)
        {
            if (InvokeRequired)
            {
                // The helper raises events off the UI thread; the handler re-posts itself through
                // BeginInvoke because the DataTable and grid may only be touched from the UI
                // thread.
                BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Request), sender, args);
                return;
            }

            // The task's device list is copied before it is used.
            var equipIds = args.Task.Equips.Select(c => c.Id).ToList();
            foreach (var equipId in equipIds)
            {
                // Seed every device of the started task with 0 so the progress bar averages over
                // all of them, not just those that have already answered.
                percents[equipId] = 0;
            }
            // Errors are not cleared here because PollData_Start has already cleared them for the
            // selected devices.
            UpdateEquipStates(equipIds, "Выполняется", clearErrors: false);
        }

        private void dsHelper_Response(object sender, DsHelperResponseEventArgs args)
        {
            if (InvokeRequired)
            {
                // Marshalled to the UI thread for the same reason as dsHelper_Request.
                BeginInvoke(new DsHelperResponseEventHandler(dsHelper_Response), sender, args);
                return;
            }

            // Only poll-data responses update rows; any other response identifier is ignored.
            if (args.Response.Ident.Id == "Response:Ds\\PollData")
            {
                // Each entry in the poll-data content updates one device.
                foreach (DsPollDataResponseEquip equip in ((DsPollDataResponseContent)args.Response).Equips)
                {
                    // Defaults: DBNull clears the error cells, while a device with no error and no
                    // percent gets an empty state and 0 percent.
                    object errorIcon = DBNull.Value;
                    object error = DBNull.Value;
                    int percent = 0;
                    var state = "";

                    // Error takes priority over Percent: a device with an error is reported as
                    // finished (100%) whatever its percent says.
                    if (equip.Error == ErrorEnum.Ok)
                    {
                        state = "Выполнено";
                        errorIcon = OkIcon;
                        // A successful device counts as complete in the progress average.
                        percent = 100;
                    }
                    else if (equip.Error > 0)
                    {
                        // Any device error marks the whole run as having errors for the final
                        // status label.
                        hasAnyError = true;
                        state = ServiceHelper.GetErrorText(equip.Error);
                        errorIcon = ErrorIcon;
                        error = ServiceHelper.GetErrorText(equip.Error);
                        percent = 100;
                    }
                    else if (equip.Percent != null)
                    {
                        // Percent is clamped to 0..100 so one out-of-range value cannot push the
                        // averaged progress bar past its limits.
                        if (equip.Percent.Value < 0)
                        {
                            percent = 0;
                        }
                        else if (equip.Percent.Value > 100)
                        {
                            percent = 100;
                        }
                        else
                        {
                            percent = equip.Percent.Value;
                        }

                        // For example, a reported percent of 150 is clamped to 100 and shows as
                        // the running text followed by "100%".
                        state = string.Format("{0} {1}%", "Выполняется", percent.ToString());
                    }
                    // Written for every device in the response, even those no longer in the table,
                    // so the progress average still covers the whole task.
                    percents[equip.Id] = percent;

                    // Devices whose rows are gone are skipped here, although their percent was
                    // recorded above.
                    var row = Table.Rows.Find(equip.Id);
                    if (row != null)
                    {
                        row.SetValue(colState, state);
                        row.SetValue(colErrorIcon, errorIcon);
                        row.SetValue(colError, error);

                        // The focused row is refreshed explicitly, and an open editor is closed
                        // first so it does not keep showing the old state text.
                        if (GridView.GetFocusedDataRow() == row)
                        {
                            if (GridView.ActiveEditor != null)
                            {
                                GridView.HideEditor();
                            }
                            GridView.RefreshRow(GridView.FocusedRowHandle);
                        }
                    }
                }

                // The progress bar is recomputed once per response, after all its devices are
                // processed.
                UpdateProgressBar();
            }
        }

        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            if (InvokeRequired)
            {
                // Marshalled to the UI thread for the same reason as dsHelper_Request.
                BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), sender, args);
                return;
            }

            // Stays null when the task ended without a failure result, and then no rows are
            // changed.
            string message = null;
            // A positive task result means the task failed or was stopped. Only devices that never
            // reached 100% get the failure text, so rows that already finished keep their own
            // outcome.
            if (args.Task.Result > 0)
            {
                hasAnyError = true;

                // A message supplied by the helper wins over the generic text for the result code.
                if (!args.Message.IsNullOrWhiteSpace())
                {
                    message = args.Message;
                }
                else
                {
                    message = ServiceHelper.GetErrorText(args.Task.Result);
                }

                var equipIds = new List<int>();
                foreach (var equipId in args.Task.Equips.Select(c => c.Id))
                {
                    // For example, with percents {5:100, 6:40} and task devices 5, 6 and 7,
                    // devices 6 and 7 get the failure text, device 5 keeps its result, and all
                    // three end at 100.
                    if (!percents.TryGetValue(equipId, out var percent) || percent != 100)
                    {
                        equipIds.Add(equipId);
                    }
                    // Set to 100 for every device so the progress bar ends full, whether or not
                    // the device was overwritten.
                    percents[equipId] = 100;
                }
                if (equipIds.Count > 0)
                {
                    // The literal 1 equals ErrorIcon, and the message also fills the hidden Error
                    // column shown in the icon tooltip.
                    UpdateEquipStates(equipIds, message, 1, message);
                }
            }

            // Re-enables Start and Settings and disables Stop now that the task has ended.
            RaiseSelectionChanged();
            // Once the helper is no longer running, this hides the progress bar.
            UpdateProgressBar();
            // The status label is updated only when no task is left running, because
            // UpdateStatusLabel throws for an unknown running task.
            if (!dsHelper.IsRunning)
            {
                UpdateStatusLabel();
            }
        }

        #region Сбор данных

        private void CleanData()
        {
            // A null id list means every row: state text, error icon and error text are all
            // emptied.
            UpdateEquipStates(null, string.Empty, true);
            // Resetting lastTask first makes the label show the ready text.
            lastTask = EquipListTaskEnum.None;
            UpdateStatusLabel();
        }

        private void CleanPercent()
        {
            // Called only from PollData_Start, so the average never mixes devices from two runs.
            percents.Clear();
        }

        /// <summary>
        /// clearErrors true writes DBNull to the error columns, which empties them; false passes
        /// null, which leaves them unchanged.
        /// </summary>
        private void UpdateEquipStates(List<int> equipIds, string stateText, bool clearErrors)
        {
            // For example, clearErrors true passes DBNull for both columns and empties them, while
            // false passes null and leaves them as they are.
            UpdateEquipStates(equipIds, stateText, errorIcon: clearErrors ? DBNull.Value : null, error: clearErrors ? DBNull.Value : null);
        }

        /// <summary>
        /// null for equipIds means every row. A null stateText, errorIcon or error leaves that
        /// column as it is, so DBNull.Value is the only way to clear one.
        /// </summary>
        private void UpdateEquipStates(List<int> equipIds, string stateText, object errorIcon = null, object error = null)
        {
            // Either the rows of the given ids or a copy of every row.
            DataRow[] rows = null;
            if (equipIds != null)
            {
                // Ids with no row in the table are skipped.
                rows = equipIds.Select(it => Table.Rows.Find(it)).Where(it => it != null).ToArray();
            }
            else
            {
                rows = Table.Rows.Cast<DataRow>().ToArray();
            }

            // All rows are written between one BeginUpdate/EndUpdate pair.
            BeginUpdate();
            foreach (var row in rows)
            {
                if (stateText != null)
                {
                    row.SetValue(colState, stateText);
                }
                if (errorIcon != null)
                {
                    row.SetValue(colErrorIcon, errorIcon);
                }
                if (error != null)
                {
                    row.SetValue(colError, error);
                }
            }
            EndUpdate();
        }

        /// <summary>
        /// Shows the averaged progress while a task runs and the map is not empty; otherwise resets
        /// the value and hides the bar.
        /// </summary>
        private void UpdateProgressBar()
        {
            if (IsRunning && percents.Count > 0)
            {
                // Integer average of per-device percents; each entry is already clamped to 0..100,
                // so e.g. {100, 50, 0} gives 150 / 3 = 50. Devices without a response yet count as
                // 0 because dsHelper_Request seeds them.
                barStatusProgress.EditValue = percents.Values.Sum() / percents.Count;
                // The caption repeats the running text with the averaged percent.
                barStatusProgress.Caption = $"{"Выполняется"} {barStatusProgress.EditValue}%";
                barStatusProgress.Visibility = BarItemVisibility.Always;
            }
            else
            {
                barStatusProgress.EditValue = 0;
                barStatusProgress.Visibility = BarItemVisibility.Never;
                barStatusProgress.Caption = string.Empty;
            }
        }

        /// <summary>
        /// Chooses the label text from lastTask, IsRunning, hasAnyError and userCancelTask. When
        /// idle, every task kind has a text; when running, only some have one, and the rest fall
        /// through to an exception.
        /// </summary>
        private void UpdateStatusLabel()
        {
            if (!IsRunning)
            {
                switch (lastTask)
                {
                    case EquipListTaskEnum.None:
                        barStatusLabel.Caption = "Готово";
                        break;

                    case EquipListTaskEnum.PollData:
                        // Without errors the success text wins, even if the user pressed Stop.
                        if (!hasAnyError)
                        {
                            barStatusLabel.Caption = "Сбор данных выполнен успешно";
                        }
                        else if (userCancelTask)
                        {
                            barStatusLabel.Caption = "Сбор данных остановлен пользователем";
                        }
                        else
                        {
                            barStatusLabel.Caption = "Сбор данных завершен";
                        }
                        break;

                    case EquipListTaskEnum.SetAssvControlOn:
                        if (!hasAnyError)
                        {
                            barStatusLabel.Caption = "Включение контроля и расписания выполнено успешно";
                        }
                        else if (userCancelTask)
                        {
                            barStatusLabel.Caption = "Включение контроля и расписания остановлено пользователем";
                        }
                        else
                        {
                            barStatusLabel.Caption = "Включение контроля и расписания завершено";
                        }
                        break;

                    case EquipListTaskEnum.SetAssvControlOff:
                        if (!hasAnyError)
                        {
                            barStatusLabel.Caption = "Выключение контроля и расписания выполнено успешно";
                        }
                        else if (userCancelTask)
                        {
                            barStatusLabel.Caption = "Выключение контроля и расписания остановлено пользователем";
                        }
                        else
                        {
                            barStatusLabel.Caption = "Выключение контроля и расписания завершено";
                        }
                        break;

                    // The auto-request cases always report success; they do not look at the error
                    // or cancel flags.
                    case EquipListTaskEnum.SetAutoRequestOn:
                        barStatusLabel.Caption = "Включение автовызова выполнено успешно";
                        break;

                    case EquipListTaskEnum.SetAutoRequestOff:
                        barStatusLabel.Caption = "Выключение автовызова выполнено успешно";
                        break;

                    case EquipListTaskEnum.DeletePollData:
                        if (!hasAnyError)
                        {
                            barStatusLabel.Caption = "Удаление собранных данных выполнено успешно";
                        }
                        else if (userCancelTask)
                        {
                            barStatusLabel.Caption = "Удаление собранных данных остановлено пользователем";
                        }
                        else
                        {
                            barStatusLabel.Caption = "Удаление собранных данных завершено";
                        }
                        break;
                }
            }
            else
            {
                // While running, a known task shows its in-progress text and returns.
                switch (lastTask)
                {
                    case EquipListTaskEnum.None:
                        break;
                    case EquipListTaskEnum.PollData:
                        barStatusLabel.Caption = "Сбор данных...";
                        return;
                    case EquipListTaskEnum.SetAssvControlOn:
                        barStatusLabel.Caption = "Включение контроля и расписания...";
                        return;
                    case EquipListTaskEnum.SetAssvControlOff:
                        barStatusLabel.Caption = "Выключение контроля и расписания...";
                        return;
                    case EquipListTaskEnum.SetAutoRequestOn:
                        break;
                    case EquipListTaskEnum.SetAutoRequestOff:
                        break;
                    case EquipListTaskEnum.DeletePollData:
                        barStatusLabel.Caption = "Удаление собранных данных...";
                        return;
                }
                // Reached while running when lastTask is None or an auto-request task, since those
                // cases break instead of returning.
                throw new Exception("Выполняется неизвестная задача");
            }
        }

        /// <summary>
        /// Clears old results, marks devices without ZuluLink as skipped, builds one ZuluLink task
        /// per system node and starts the helper. The state flags are reset only when at least one
        /// task is actually started.
        /// </summary>
        private void PollData_Start(DbEquip[] equipsSelected)
        {
            // A missing request right stops the start with an exception before any rows change.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipPollDataRequest);

            // Only one collection task runs at a time; a second start while one is running is
            // ignored silently.
            if (IsRunning)
            {
                return;
            }

            // Old results of the selected devices are cleared first, so rows left out of this run
            // do not show stale outcomes.
            UpdateEquipStates(equipsSelected.Select(c => c.Id).ToList(), string.Empty, true);

            var zuluLinkConnectionEquips = new List<DbEquip>();
            var otherEquips = new List<DbEquip>();

            ConnectionTypeInfo connectionType;
            foreach (var equip in equipsSelected)
            {
                // The connection type is looked up from the device's connection group; an unknown
                // type counts as not ZuluLink.
                connectionType = ConnectionTypeHelper.FindConnectionType(equip.GroupConnectionId);
                // Only devices whose connection type has the ZuluLink capability are polled; the
                // rest are marked as skipped.
                if (connectionType != null && connectionType.Capability.HasFlag(ConnectionTypeCapabilityEnum.ZuluLink))
                {
                    zuluLinkConnectionEquips.Add(equip);
                }
                else
                {
                    otherEquips.Add(equip);
                }
            }

            // Skipped devices get their state text while their errors stay cleared from the step
            // above.
            UpdateEquipStates(otherEquips.Select(c => c.Id).ToList(), "Пропущено", false);
            if (zuluLinkConnectionEquips.Count > 0)
            {
                var pollDataTasks = new Dictionary<int, List<DsHelperTask>>();

                // Группировка оборудования
                foreach (var equips in zuluLinkConnectionEquips.GroupBy(c => c.GroupConnectionId.SystemNodeId.Id))
                {
                    var tasks = new List<DsHelperTask>();
                    DsHelperTask task;

                    task = new DsHelperTask();
                    task.SystemNodeId = equips.Key;
                    task.Type = DsHelperTaskTypeEnum.ZuluLink;
                    // Each task asks for UTC time sync in addition to its other process style
                    // flags.
                    task.ProcessStyle |= RequestProcessStyleEnum.AssureUtcTimeSync;
                    task.Equips.AddRange(equips.ToList());
                    // The settings saved from the settings dialog are attached if the user has set
                    // any; otherwise the task runs without them.
                    var pollDataTask = VspFormManager.Objects.TryGetValue("Common.PollData.Settings", out var val) ? (DsPollDataRequestTask)val : null;
                    if (pollDataTask != null)
                    {
                        task.Objects.Add("task", pollDataTask);
                    }
                    tasks.Add(task);

                    pollDataTasks.Add(equips.Key, tasks);
                }

                if (pollDataTasks.Count > 0)
                {
                    // Error, cancel and progress state are reset just before Start, because Start
                    // can raise events that write to them.
                    hasAnyError = false;
                    userCancelTask = false;
                    CleanPercent();
                    lastTask = EquipListTaskEnum.PollData;
                    // The helper raises its events on another thread; the handlers above move them
                    // to the UI thread.
                    dsHelper.Start(pollDataTasks);
                    // Flips the Start, Stop, Settings and Clear buttons to their running states.
                    RaiseSelectionChanged();
                    UpdateProgressBar();
                    // lastTask is already PollData, so the label shows the collection-in-progress
                    // text.
                    UpdateStatusLabel();
                }
            }
        }

        private void PollData_Stop()
        {
            // Set even if nothing is running, so the next status label can report a user stop;
            // PollData_Start resets it.
            userCancelTask = true;
            if (dsHelper.IsRunning)
            {
                // Stopping is reported through dsHelper_Stopped, which marks unfinished devices
                // with this message and updates the buttons and label.
                dsHelper.Stop(ErrorEnum.TaskStoppedByUser, "Задача остановлена пользователем");
            }
        }

        #endregion
    }
}
