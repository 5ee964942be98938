/*
 * Reads one archive or array from one device and shows the returned rows in a grid. OnLoadData
 * finds the device among the form parameters, picks a default array, builds the popup picker and
 * restores the view settings. Choosing an array resets the default time or index range and clears
 * the channel; the Range button lets the user change both in a dialog. Read sends a single request
 * through tsHelper, whose Response event fills a string DataTable bound to the grid and whose
 * Stopped event logs the outcome. SetEnableBarItem is called after each state change to keep the
 * buttons in step with tsHelper.IsRunning and the selected array.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма для выполнения Получения архивов
    /// </summary>
    public partial class VspFormSetArchive : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// Прибор
        /// </summary>
        private Data.SpDef.DbEquip Equip;
        /// <summary>
        /// Диапазон архива по времени
        /// </summary>
        private RangeDef rangeByTime { get; set; }
        /// <summary>
        /// Диапазон архива по индекс
        /// </summary>
        private RangeDef rangeByIndex { get; set; }
        /// <summary>
        /// Номер канала
        /// </summary>
        private int? channelNumber { get; set; }
        /// <summary>
        /// Таблица с данными уставок
        /// </summary>
        private DataTable TabSetParams;
        /// <summary>
        /// Настройки отображения архива
        /// </summary>
        private PollDataViewSettings archiveViewSettings = new PollDataViewSettings();
        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormSetArchive()
        {
            // InitializeComponent must run first, because the lines below use dockManager,
            // barManager1, vspPrintHelper1 and tsHelper, which it creates.
            InitializeComponent();
            //Добавляем в списко управляемых Bag
            var bag = new DockManagerBag(nameof(dockManager), dockManager);
            bag.ConstPanels.Add(dockPanelLog);
            DockManagerBags.Add(bag);
            //Добавляем взаимодействие с движком LookAndFeel
            LookAndFeelComponents.Add(barManager1);
            // Sets the initial button state from tsHelper.IsRunning before OnLoadData has chosen a
            // device or array.
            SetEnableBarItem();
            //Добавляем меню для печати
            vspPrintHelper1.CreateMenu(bar1, null);
            //Определяем экземпляры репозитариев
            repositoryDateTime = new RepositoryItemTextEdit();
            repositoryDateTime.ExportMode = ExportMode.Value;
            repositoryDouble = new RepositoryItemTextEdit();
            repositoryDouble.XlsxFormatString = "0.0##";
        }
        /// <summary>
        /// Загрузка данных
        /// </summary>
        protected override void OnLoadData()
        {
            // The right is checked before a session is created, so a user without SetArchive gets
            // an exception and no session; OnUserRightsChanged checks the same right again later.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SetArchive);
            // All later lookups of the device, its arrays and the reloads in DataEventToObject go
            // through this session's SessionSpDef.
            DataSession = VspClient.Default.CreateSessionBag(true);
            //1.Инициализация
            foreach (object it in Params.Objects.Where(zit => zit != null))
            {
                // The type must match exactly, so subclasses of DbEquip are not picked up; when
                // several devices are passed, the last one wins. The device is fetched again by Id
                // so that it belongs to this form's session.
                if (it.GetType() == typeof(Data.SpDef.DbEquip))
                {
                    Equip = DataSession.SessionSpDef.GetObjectByKey<Data.SpDef.DbEquip>(((Data.SpDef.DbEquip)it).Id);
                    continue;
                }
            }
            //проверяем исходные данные
            if (Equip == null)
            {
                // Thrown before the picker, settings and subscriptions are set up.
                throw new ArgumentException("Не задан прибор");
            }

            var paramInfo = default(Data.SpDef.DbEquipTypeParam);
            // If the equipment type is unknown, no default array is chosen and the picker starts
            // empty.
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipTypeInfo != null)
            {
                TableInfo tableInfo;
                // Preference order is Minute, then Hour, then Day, then Total archive tables, then
                // the first table with a non-empty Span and at least one field. For example, a
                // type that has only Day and Total tables gets Day.
                tableInfo = tableInfo = equipTypeInfo.FindArchiveTable(Data.ArchiveTypeEnum.Minute);
                if (tableInfo == null)
                {
                    tableInfo = tableInfo = equipTypeInfo.FindArchiveTable(Data.ArchiveTypeEnum.Hour);
                    if (tableInfo == null)
                    {
                        tableInfo = tableInfo = equipTypeInfo.FindArchiveTable(Data.ArchiveTypeEnum.Day);
                        if (tableInfo == null)
                        {
                            tableInfo = tableInfo = equipTypeInfo.FindArchiveTable(Data.ArchiveTypeEnum.Total);
                            if (tableInfo == null)
                            {
                                tableInfo = equipTypeInfo.Tables.Values.FirstOrDefault(c => c.Span != ArchiveTimeSpan.Empty && c.Fields.Count > 0);
                            }
                        }
                    }
                }
                if (tableInfo != null)
                {
                    // Maps the chosen table to its array record through ParamId.
                    paramInfo = DataSession.SessionSpDef.Query<Data.SpDef.DbEquipTypeParam>().FirstOrDefault(c => c.Id == tableInfo.ParamId);
                }
                //если не нашли архив, то пытаемся найти любой массив
                if (paramInfo == null)
                {
                    // Fallback for when no table was found or ParamId matched no record: the first
                    // array of the same equipment type whose ArrayCode is above zero.
                    paramInfo = DataSession.SessionSpDef.Query<Data.SpDef.DbEquipTypeParam>().FirstOrDefault(c => c.EquipTypeId.Id == Equip.EquipTypeId.Id && c.ArrayCode > 0);
                }
            }

            // The popup lists this device's tables in Single mode, so the user picks exactly one
            // array.
            var dataControl = new VspDataControlEquipTablesGrid();
            dataControl.GettingMode = VspDataControlGettingModeEnum.Single;
            dataControl.Name = "dataControl";
            dataControl.LoadData(Equip);

            editRepositoryEquipTypeParams.PopupControl = CreateDataControlPopupContainer(dataControl);
            // The popup is as wide as the bar item and 240 pixels high, and it closes on loss of
            // focus or on a click outside it.
            editRepositoryEquipTypeParams.PopupFormSize = new System.Drawing.Size(barEquipTypeParams.Width, 240);
            editRepositoryEquipTypeParams.CloseOnLostFocus = true;
            editRepositoryEquipTypeParams.CloseOnOuterMouseClick = true;
            if (paramInfo != null)
            {
                // Setting EditValue raises barEquipTypeParams_EditValueChanged when the value
                // changes, and that handler fills in the default range for the chosen array.
                barEquipTypeParams.EditValue = editRepositoryEquipTypeParams.ToEditValue(paramInfo);
            }
            //настройки
            archiveViewSettings.HideEmptyFields = FormConfiguration.GetSettingValue<bool>(nameof(archiveViewSettings.HideEmptyFields), true);
            archiveViewSettings.HideDeltaFields = FormConfiguration.GetSettingValue<bool>(nameof(archiveViewSettings.HideDeltaFields), false);
            archiveViewSettings.HideTotalFields = FormConfiguration.GetSettingValue<bool>(nameof(archiveViewSettings.HideTotalFields), false);
            // For each unit group, the default view unit can be overridden by a saved type under
            // the key UnitGroup_<group>. If the saved type is not in MeasureUnits, the group gets
            // no entry. Groups with no default unit are skipped and are therefore never saved.
            foreach (var it in MeasureUnitHelper.MeasureUnitGroups)
            {
                var measureUnit = MeasureUnitHelper.GetDefaultMeasureUnitForView(it.Value);
                if (measureUnit != null)
                {
                    var measureUnitType = FormConfiguration.GetSettingValue<MeasureUnitTypeEnum>($"UnitGroup_{it.Key.ToString()}", measureUnit.Type);
                    if (MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType, out measureUnit))
                    {
                        archiveViewSettings.MeasureUnits[it.Key] = measureUnit;
                    }
                }
            }
            //устанавливаем сообщения о том, что загружается конфигурации
            vspLogControl1.LoadData();
            //настройки для GridView
            gridControl.AllowLoadConfiguration = false;
            gridControl.AllowSaveConfiguration = false;
            gridControl.OnAfterLoadData();
            gridControl.ColumnsConfigurationForRestore = null;
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            //устанавливаем текст формы
            SetFormText();
            //подписываемся на оповещения об изменении объектов базы данных
            VspClient.Default.SubscribeToDataEvents(DataSession.SessionSpDef, this, SubscriberTarget.Both,
                typeof(Data.SpDef.DbEquip));
            VspClient.Default.SubscribeToDataEvents(DataSession.SessionSpDef, this, SubscriberTarget.Both,
                typeof(Data.SpDef.DbGroupConnection));
            // Checks the rights once now and then subscribes, so a later loss of SetArchive closes
            // the form.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }
        /// <summary>
        /// Вызывается при изменении прав пользователя
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.SetArchive))
            {
                Close();
            }
        }
        /// <summary>
        /// Возвращает выбранный массив
        /// </summary>
        private Data.SpDef.DbEquipTypeParam GetDbEquipTypeParam()
        {
            // Converts the picker's value back to an array record in this session. Any other
            // result gives null, which every caller treats as "no array selected".
            return editRepositoryEquipTypeParams.FromEditValue(DataSession?.SessionSpDef, barEquipTypeParams.EditValue) as Data.SpDef.DbEquipTypeParam;
        }
        /// <summary>
        /// Пришел ответ на запрос данных
        /// </summary>
        private void vspTransportControl1_OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
        {
            // tsHelper may raise Response off the UI thread, so the call is posted back to the UI
            // thread and this invocation returns.
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperResponseEventHandler(vspTransportControl1_OnAnalysisResponse), new object[] { sender, args });
                return;
            }
            // The previous table is cleared even when the content is not a TsResponseContent,
            // which leaves the grid empty.
            CleenData();
            var responseContent = args.ResponseContent as TsResponseContent;
            if (responseContent != null)
            {
                foreach (var response in responseContent.Responses)
                {
                    // The first non-Ok result stops processing of any remaining responses. Each Ok
                    // response rebuilds TabSetParams, so the grid ends up showing the last one
                    // processed.
                    if (response.Result != ErrorEnum.Ok) return;
                    try
                    {
                        // BeginUpdate is paired with EndUpdate in the finally block, so the grid
                        // is unlocked even if parsing throws.
                        gridControl.BeginUpdate();
                        if (!TryMakeView(response))
                        {
                            // data.Values gives the column names; every column is typed string,
                            // with its caption equal to its name.
                            var data = ResponseData.Parse(response);
                            TabSetParams = new DataTable();
                            foreach (string it in data.Values)
                            {
                                TabSetParams.AddColumn(it, it, typeof(string));
                            }
                            if (data.Rows.Count > 0)
                            {
                                foreach (var rowCells in data.Rows)
                                {
                                    if (rowCells.Length != 0)
                                    {
                                        DataRow row = TabSetParams.NewRow();
                                        // The first cell is always copied. For a row that contains
                                        // the "Нет данных" marker, only that cell is filled and
                                        // the rest stay DBNull.
                                        row[0] = rowCells[0];
                                        if (!rowCells.Contains("Нет данных"))
                                        {
                                            // A row with more cells than there are columns is
                                            // logged and keeps only its first cell. For example,
                                            // with 3 columns a 4-cell row is logged, while a
                                            // 2-cell row fills columns 0 and 1 and leaves column 2
                                            // empty. Line breaks are stripped from each value.
                                            if (data.Values.Length >= rowCells.Length)
                                            {
                                                for (int i = 1; i < rowCells.Length; i++)
                                                {
                                                    row[i] = rowCells[i].Replace("\n", "");
                                                }
                                            }
                                            else
                                            {
                                                vspLogControl1.AddLogMessage(DateTime.Now, Equip.FullName, "Ошибка при разборе строки " + rowCells[0]);
                                            }
                                        }
                                        TabSetParams.Rows.Add(row);
                                    }
                                }
                            }
                            else
                            {
                                // With no rows, the columns are still bound and a log message
                                // reports the empty period.
                                vspLogControl1.AddLogMessage(DateTime.Now, Equip.FullName, "За указанный период не было получено ни одной записи");
                            }
                            gridControl.DataSource = TabSetParams;
                            foreach (GridColumn it in gridView.Columns)
                            {
                                // Custom sort mode sends every comparison through
                                // gridView_CustomColumnSort instead of plain string ordering.
                                it.SortMode = ColumnSortMode.Custom;
                            }
                        }
                    }
                    finally
                    {
                        // Columns cannot be hidden or moved and do not appear in the customization
                        // form. BestFitColumns then sizes them to their content.
                        foreach (GridColumn it in gridView.Columns)
                        {
                            it.OptionsColumn.AllowShowHide = false;
                            it.OptionsColumn.ShowInCustomizationForm = false;
                            it.OptionsColumn.AllowMove = false;
                        }
                        gridView.BestFitColumns();
                        gridControl.EndUpdate();
                    }
                }
            }
        }
        /// <summary>
        /// Особое представление ответа. Особых представлений нет (их код не сохранился): все ответы
        /// выводятся общей таблицей строк.
        /// </summary>
        private bool TryMakeView(RequestDef response) => false;

        /// <summary>
        /// Завершили обработку запроса
        /// </summary>
        private void vspTransportControl1_OnStopRequest(object sender, TsHelperStoppedEventArgs args)
        {
            // The same marshalling to the UI thread as for Response.
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperStoppedEventHandler(vspTransportControl1_OnStopRequest), new object[] { sender, args });
                return;
            }
            // Logs the stop message under the device name. The buttons are refreshed here, because
            // Stop does not refresh them itself.
            vspLogControl1.AddLogMessage(DateTime.Now, Equip.FullName, args.Message);
            SetEnableBarItem();
        }
        /// <summary>
        /// Нажатие кнопки "Прочитать"
        /// </summary>
        private void BarItemRead_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Old rows are cleared before the request is validated, so even a rejected Read leaves
            // an empty grid.
            CleenData();
            //массив для опроса
            var paramInfo = GetDbEquipTypeParam();
            if (paramInfo == null)
            {
                XtraMessageBox.Show(this, "Не выбран архив (массив) для опроса.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            //канал
            if (EquipTypeInfo.IsNeedEnterChannel(paramInfo.ChannelNumber))
            {
                // channelNumber is set only by the Range dialog and is reset to null on each array
                // change, so the user must open Range before Read for such arrays.
                if (channelNumber == null)
                {
                    XtraMessageBox.Show(this, "Требуется указать номер канала.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            //имя файла для экспорта
            vspPrintHelper1.ExportFileName = this.Text + ", " + paramInfo.Name;
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            //опрос
            var task = new TsHelperTask();
            // The task is routed to the system node of the device's connection group, which
            // DataEventToObject reloads when that group is updated.
            task.SystemNodeId = Equip.GroupConnectionId.SystemNodeId.Id;
            task.ParamEvents = ResponseEventTypeEnum.None;
            TsContentHelper.UpsertEquip(task, Data.Transport.EquipDef.FromDb(Equip, false), null);
            // The key type decides which range is sent. Time uses rangeByTime, and any other type,
            // None included, uses rangeByIndex.
            task.TableKeyType = equipTypeInfo.GetTableKeyType(paramInfo);
            var request = new Data.Transport.RequestDef();
            request.ParamId = paramInfo.Id;
            request.EquipId = Equip.Id;
            request.Range = (task.TableKeyType == TableKeyTypeEnum.Time) ? rangeByTime : rangeByIndex;
            // The channel is set only when one has been chosen; otherwise the request keeps its
            // own default.
            if (channelNumber != null)
            {
                request.ChannelNumber = channelNumber.Value;
            }
            task.Requests.Add(request);
            // A single task with a single request is started. SetEnableBarItem then reads
            // IsRunning to switch the buttons.
            tsHelper.Start(new TsHelperTask[] { task });
            SetEnableBarItem();
        }
        /// <summary>
        /// Нажатие кнопки "Остановить"
        /// </summary>
        private void BarItemStop_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Completion is reported through the Stopped event, whose handler logs it and
            // refreshes the buttons.
            tsHelper.Stop(true, null);
        }
        /// <summary>
        /// Проверка перед сохранением
        /// </summary>
        bool ValidateData(bool saveAs)
        {
            return true;
        }
        /// <summary>
        /// Нажатие кнопки "Очистить"
        /// </summary>
        private void BarItemCleanData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CleenData();
            SetEnableBarItem();
        }
        private void gridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // Only the row menu is replaced, by popupMenu1, which holds the same commands as the
            // toolbar. The column, footer and group-panel menus are turned off in
            // InitializeComponent.
            if (e.MenuType == GridMenuType.Row)
            {
                popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
            }
        }
        /// <summary>
        /// Установка доступности кнопок
        /// </summary>
        private void SetEnableBarItem()
        {
            // Read, Range and Clear are available only while idle, and Stop only while running.
            var isRunning = tsHelper.IsRunning;
            BarItemRead.Enabled = !isRunning;
            BarItemStop.Enabled = isRunning;
            BarItemRange.Enabled = !isRunning;
            BarItemCleanData.Enabled = !isRunning;

            // Range is turned off for index-keyed arrays whose ArrayStart and ArrayCount are both
            // -1; a null value counts as 0. For example, ArrayStart -1 with ArrayCount 10 keeps
            // Range enabled.
            TableInfo tableInfo = null;
            var keyType = TableKeyTypeEnum.None;
            var equipTypeParam = GetDbEquipTypeParam();
            if (equipTypeParam != null)
            {
                tableInfo = GetTableInfo(equipTypeParam.Id);
                keyType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code).GetTableKeyType(equipTypeParam);
                if (keyType == TableKeyTypeEnum.Index)
                {
                    if (equipTypeParam.ArrayStart.GetValueOrDefault() == -1)
                    {
                        if (equipTypeParam.ArrayCount.GetValueOrDefault() == -1)
                        {
                            BarItemRange.Enabled = false;
                        }
                    }
                }
            }
            // Settings needs an idle state, a time-keyed array and a table with fields as returned
            // by GetTableInfo.
            barItemSettings.Enabled = (!isRunning && tableInfo != null && keyType == TableKeyTypeEnum.Time);
            barEquipTypeParams.Enabled = !isRunning;
            // The export item may not exist. It is enabled only while idle and when the grid has
            // columns, which exist only after a response has been shown.
            if(vspPrintHelper1.barItemExport != null)
            {
                vspPrintHelper1.barItemExport.Enabled = (!isRunning && gridView.Columns.Count > 0);
            }
        }
        /// <summary>
        /// Есди был изменен диапазон
        /// </summary>
        private void barItemRange_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var equipTypeParam = GetDbEquipTypeParam();
            if (equipTypeParam != null)
            {
                //какой тип диапазона требуется установить
                var keyType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code).GetTableKeyType(equipTypeParam);
                // A None key type opens no dialog, so the range stays unchanged.
                switch (keyType)
                {
                    case TableKeyTypeEnum.Time:
                        {
                            //диапазон по времени
                            var ownerParams = new List<object>();
                            ownerParams.Add(equipTypeParam);
                            ownerParams.Add(rangeByTime);
                            if (channelNumber != null) ownerParams.Add(channelNumber.Value);
                            var result = VspFormManager.OpenForm<VspFormRangeByTime>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, ownerParams.ToArray()) as FormRangeResult;
                            if (result != null)
                            {
                                rangeByTime = result.Range;
                                channelNumber = result.ChannelNumber;
                            }
                            break;
                        }
                    case TableKeyTypeEnum.Index:
                        {
                            //диапазон по индексам
                            var ownerParams = new List<object>();
                            ownerParams.Add(equipTypeParam);
                            ownerParams.Add(rangeByIndex);
                            if (channelNumber != null) ownerParams.Add(channelNumber.Value);
                            var result = VspFormManager.OpenForm<VspFormRangeByIndex>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, ownerParams.ToArray()) as FormRangeResult;
                            if (result != null)
                            {
                                rangeByIndex = result.Range;
                                channelNumber = result.ChannelNumber;
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Был выбран массив уставок
        /// </summary>
        private void barEquipTypeParams_EditValueChanged(object sender, EventArgs e)
        {
            // Clears the grid and refreshes the buttons for the new array before its default range
            // is computed.
            CleenData();
            SetEnableBarItem();
            var paramInfo = GetDbEquipTypeParam();
            if (paramInfo != null)
            {
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
                switch (equipTypeInfo.GetTableKeyType(paramInfo))
                {
                    case TableKeyTypeEnum.Time:
                        // Only the range matching the key type is reset; the other keeps its last
                        // value.
                        rangeByTime = SetArchiveHelper.GetDefaultRangeByTime(equipTypeInfo, SetArchiveHelper.FindTable(paramInfo));
                        break;
                    case TableKeyTypeEnum.Index:
                        rangeByIndex = SetArchiveHelper.GetDefaultRangeByIndex(paramInfo);
                        break;
                }
            }
            // The channel is cleared on every change, including when the selection is cleared.
            channelNumber = null;
        }
        /// <summary>
        /// При необходимости можно произвести обновлении данных
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Calls that arrive off the UI thread are re-posted through BeginInvoke.
            if (!InvokeRequired)
            {
                if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip)
                {
                    // Events for other devices are ignored. Removing this device closes the form,
                    // and any other change reloads it and refreshes the title.
                    if (args.Id == Equip.Id)
                    {
                        if (args.EventType == DataEventTypeEnum.Remove)
                        {
                            Close();
                        }
                        else
                        {
                            Equip.Reload();
                            SetFormText();
                        }
                    }
                    // Returning here means a device event is never checked against the connection
                    // group.
                    return;
                }
                if (args.ClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
                {
                    if (args.Id == Equip.GroupConnectionId.Id)
                    {
                        // Only updates reload the group; the reloaded group supplies SystemNodeId
                        // at the next Read.
                        if (args.EventType == DataEventTypeEnum.Update)
                        {
                            Equip.GroupConnectionId.Reload();
                        }
                    }
                    return;
                }
            }
            else
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });
            }
        }
        /// <summary>
        /// Настройка спсика полей для отображения
        /// </summary>
        void barItemSettings_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var equipTypeParam = GetDbEquipTypeParam();
            if (equipTypeParam == null)
            {
                return;
            }

            var table = GetTableInfo(equipTypeParam.Id);
            if (table != null)
            {
                // The visible unit groups are rebuilt on each call from the groups the table uses,
                // so the dialog offers only the relevant ones.
                archiveViewSettings.VisibleMeasureUnitGroups = new HashSet<MeasureUnitGroupTypeEnum>(table.GetUsedMeasureUnitGroups(false).Select(it => it.Type));
                // The dialog gets the current settings and the Total, Delta and None flags. A
                // non-null result replaces archiveViewSettings.
                var result = VspFormManager.OpenForm<VspFormPollDataViewSettings>(this, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.Default, archiveViewSettings, PollDataTypeEnum.Total | PollDataTypeEnum.Delta | PollDataTypeEnum.None) as PollDataViewSettings;
                if (result != null)
                {
                    archiveViewSettings = result;
                    //чтобы настройки сразу вступили в силу
                    SaveConfiguraton();
                }
            }
        }
        /// <summary>
        /// Возвращает информацию о таблице
        /// </summary>
        private TableInfo GetTableInfo(int equipTypeParamId)
        {
            // Returns null for an unknown equipment type, for an array id missing from Tables, or
            // for a table with no fields. For example, an array without a table entry gives null,
            // which turns off Settings.
            var equipTypeInfo = Data.EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipTypeInfo == null)
            {
                return null;
            }

            TableInfo table;
            if (!equipTypeInfo.Tables.TryGetValue(equipTypeParamId, out table))
            {
                return null;
            }
            if (table.Fields.Count == 0)
            {
                return null;
            }

            return table;
        }
        /// <summary>
        /// Окно закрыли
        /// </summary>
        private void VspFormSetArchive_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the data table when the window closes.
            CleenData();
        }
        /// <summary>
        /// Очищает данные
        /// </summary>
        private void CleenData()
        {
            // The grid is unbound before its columns are removed and before the table is disposed.
            gridControl.DataSource = null;
            gridView.Columns.Clear();
            if (TabSetParams != null)
            {
                TabSetParams.Dispose();
                TabSetParams = null;
            }
        }
        /// <summary>
        /// Задаем текст формы по текущему состоянию
        /// </summary>
        private void SetFormText()
        {
            // Also resets the export name, dropping any array name added by Read.
            Text = $"Чтение архивов - {Equip.FullName}";
            vspPrintHelper1.ExportFileName = Text;
        }
        /// <summary>
        /// Сохраняем конфигурации
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            // Writes under the same keys that OnLoadData reads, so the settings come back on the
            // next open.
            FormConfiguration.SetSettingValue<bool>(nameof(archiveViewSettings.HideEmptyFields), archiveViewSettings.HideEmptyFields);
            FormConfiguration.SetSettingValue<bool>(nameof(archiveViewSettings.HideDeltaFields), archiveViewSettings.HideDeltaFields);
            FormConfiguration.SetSettingValue<bool>(nameof(archiveViewSettings.HideTotalFields), archiveViewSettings.HideTotalFields);
            foreach (var it in archiveViewSettings.MeasureUnits)
            {
                FormConfiguration.SetSettingValue<MeasureUnitTypeEnum>($"UnitGroup_{it.Key.ToString()}", it.Value.Type);
            }
        }
        private void vspPrintHelper1_BeforeExport(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Holding Ctrl when export starts clears the format. Otherwise "0.0##" writes 2 as 2.0
            // and 2.12345 as 2.123.
            repositoryDouble.XlsxFormatString = (ModifierKeys == Keys.Control) ? "" : "0.0##";
        }
        /// <summary>
        /// Переопределяем событие, чтобы задать правильное ToOld для редактируемой ячейки
        /// </summary>
        private void gridControl_MouseMove(object sender, MouseEventArgs e)
        {
            // A hint is shown only over data rows, not the auto-filter row, in a column typed
            // EquipEventBitNumberGroup whose Tag is a TableEventPair and whose cell has at least
            // one number. In every other case the hint is hidden.
            GridHitInfo info = gridView.CalcHitInfo(e.Location);
            if (info.InRow && info.RowHandle != GridControl.AutoFilterRowHandle && info.RowHandle >= 0 && info.Column != null && info.Column.ColumnType == typeof(EquipEventBitNumberGroup))
            {
                var eventPair = info.Column.Tag as TableEventPair;
                var group = gridView.GetRowCellValue(info.RowHandle, info.Column) as EquipEventBitNumberGroup;
                if (eventPair != null && group != null && group.BitNumbers.NumberCount > 0)
                {
                    //собираем строку
                    var hints = new StringBuilder();
                    foreach (var it in group.BitNumbers.GetNumbers())
                    {
                        // One line per number, with a line break before each line except the
                        // first. For example, numbers 2 and 5 with only 2 described give two
                        // lines, the second with the placeholder text.
                        if (hints.Length > 0) hints.AppendLine();
                        if (eventPair.EventGroup.EquipEvents.TryGetValue(it, out EquipEvent equipEvent))
                        {
                            hints.AppendFormat("{0} - {1}", BitNumberArray.NumToString(it, group.Style), equipEvent.Name);
                        }
                        else
                        {
                            hints.AppendFormat("{0} - {1}", BitNumberArray.NumToString(it, group.Style), "<нет описания>");
                        }
                    }
                    // The hint appears at the cursor's screen position.
                    toolTipController1.ShowHint(hints.ToString(), "Описание событий", new System.Drawing.Point(MousePosition.X, MousePosition.Y));
                    return;
                }
            }
            toolTipController1.HideHint();
        }
        /// <summary>
        /// Пользовательская сортировка
        /// </summary>
        private void gridView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            // Handled is set so that the grid uses this comparison instead of its own.
            e.Result = SmartComparer.StaticCompare(e.Value1, e.Value2);
            e.Handled = true;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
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
        /// Besides building the controls, this method wires the handlers: Response and Stopped on
        /// tsHelper, MouseMove on the grid, PopupMenuShowing and CustomColumnSort on the view, and
        /// FormClosed on the form.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSetArchive));
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            bar1 = new DevExpress.XtraBars.Bar();
            BarItemRead = new DevExpress.XtraBars.BarButtonItem();
            BarItemStop = new DevExpress.XtraBars.BarButtonItem();
            BarItemRange = new DevExpress.XtraBars.BarButtonItem();
            barItemSettings = new DevExpress.XtraBars.BarButtonItem();
            BarItemCleanData = new DevExpress.XtraBars.BarButtonItem();
            barEquipTypeParams = new DevExpress.XtraBars.BarEditItem();
            editRepositoryEquipTypeParams = new VspPopupContainerEditRepositoryItem();
            barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            dockManager = new DevExpress.XtraBars.Docking.DockManager(components);
            dockPanelLog = new DevExpress.XtraBars.Docking.DockPanel();
            controlConteinerLog = new DevExpress.XtraBars.Docking.ControlContainer();
            vspLogControl1 = new VspLogControl();
            imageCollection1 = new DevExpress.Utils.ImageCollection(components);
            comboBoxEquipTypeParams = new RepositoryItemImageComboBox();
            repositoryItemLookUpEdit1 = new RepositoryItemLookUpEdit();
            repositoryItemTextEdit1 = new RepositoryItemTextEdit();
            repositoryItemTextEdit2 = new RepositoryItemTextEdit();
            repositoryItemPopupContainerEdit1 = new RepositoryItemPopupContainerEdit();
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            tsHelper = new ObvaTo.Services.TsHelper(components);
            gridControl = new VspGridControl();
            gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            vspPrintHelper1 = new ObvaTo.Forms.VspPrintHelper(components);
            toolTipController1 = new DevExpress.Utils.ToolTipController(components);
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editRepositoryEquipTypeParams).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).BeginInit();
            dockPanelLog.SuspendLayout();
            controlConteinerLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imageCollection1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEquipTypeParams).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemLookUpEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemPopupContainerEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
            SuspendLayout();
            // 
            // barManager1
            // 
            barManager1.AllowCustomization = false;
            barManager1.AllowItemAnimatedHighlighting = false;
            barManager1.AllowMoveBarOnToolbar = false;
            barManager1.AllowQuickCustomization = false;
            barManager1.AllowShowToolbarsPopup = false;
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1 });
            barManager1.Controller = barAndDockingController1;
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.DockManager = dockManager;
            barManager1.Form = this;
            barManager1.Images = imageCollection1;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { BarItemCleanData, BarItemRead, BarItemStop, BarItemRange, barItemSettings, barEquipTypeParams });
            barManager1.MaxItemId = 31;
            barManager1.RepositoryItems.AddRange(new RepositoryItem[] { comboBoxEquipTypeParams, repositoryItemLookUpEdit1, repositoryItemTextEdit1, repositoryItemTextEdit2, repositoryItemPopupContainerEdit1, editRepositoryEquipTypeParams });
            // 
            // bar1
            // 
            bar1.BarName = "Сервис";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(BarItemRead, true), new DevExpress.XtraBars.LinkPersistInfo(BarItemStop), new DevExpress.XtraBars.LinkPersistInfo(BarItemRange, true), new DevExpress.XtraBars.LinkPersistInfo(barItemSettings), new DevExpress.XtraBars.LinkPersistInfo(BarItemCleanData, true), new DevExpress.XtraBars.LinkPersistInfo(barEquipTypeParams, true) });
            bar1.OptionsBar.DrawBorder = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.Text = "Сервис";
            // 
            // BarItemRead
            // 
            BarItemRead.Caption = "Прочитать";
            BarItemRead.Id = 5;
            BarItemRead.ImageOptions.ImageIndex = 1;
            BarItemRead.Name = "BarItemRead";
            BarItemRead.ItemClick += BarItemRead_ItemClick;
            // 
            // BarItemStop
            // 
            BarItemStop.Caption = "Остановить";
            BarItemStop.Id = 7;
            BarItemStop.ImageOptions.ImageIndex = 3;
            BarItemStop.Name = "BarItemStop";
            BarItemStop.ItemClick += BarItemStop_ItemClick;
            // 
            // BarItemRange
            // 
            BarItemRange.Caption = "Диапазон";
            BarItemRange.Id = 23;
            BarItemRange.ImageOptions.ImageIndex = 9;
            BarItemRange.Name = "BarItemRange";
            BarItemRange.ItemClick += barItemRange_ItemClick;
            // 
            // barItemSettings
            // 
            barItemSettings.Caption = "Настройки";
            barItemSettings.Id = 24;
            barItemSettings.ImageOptions.ImageIndex = 10;
            barItemSettings.Name = "barItemSettings";
            barItemSettings.ItemClick += barItemSettings_ItemClick;
            // 
            // BarItemCleanData
            // 
            BarItemCleanData.Caption = "Очистить";
            BarItemCleanData.Id = 0;
            BarItemCleanData.ImageOptions.ImageIndex = 6;
            BarItemCleanData.Name = "BarItemCleanData";
            BarItemCleanData.ItemClick += BarItemCleanData_ItemClick;
            // 
            // barEquipTypeParams
            // 
            barEquipTypeParams.AutoFillWidth = true;
            barEquipTypeParams.Caption = "Архив (массив):";
            barEquipTypeParams.Edit = editRepositoryEquipTypeParams;
            barEquipTypeParams.EditWidth = 200;
            barEquipTypeParams.Id = 30;
            barEquipTypeParams.Name = "barEquipTypeParams";
            barEquipTypeParams.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            barEquipTypeParams.EditValueChanged += barEquipTypeParams_EditValueChanged;
            // 
            // editRepositoryEquipTypeParams
            // 
            editRepositoryEquipTypeParams.AutoHeight = false;
            editRepositoryEquipTypeParams.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            editRepositoryEquipTypeParams.Name = "editRepositoryEquipTypeParams";
            // 
            // barAndDockingController1
            // 
            barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(849, 24);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 509);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(849, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 485);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(849, 24);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 485);
            // 
            // dockManager
            // 
            dockManager.Controller = barAndDockingController1;
            dockManager.DockingOptions.FloatOnDblClick = false;
            dockManager.DockingOptions.ShowCloseButton = false;
            dockManager.DockingOptions.ShowMaximizeButton = false;
            dockManager.Form = this;
            dockManager.MenuManager = barManager1;
            dockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] { dockPanelLog });
            dockManager.TopZIndexControls.AddRange(new string[] { "DevExpress.XtraBars.BarDockControl", "DevExpress.XtraBars.StandaloneBarDockControl", "System.Windows.Forms.StatusBar", "System.Windows.Forms.MenuStrip", "System.Windows.Forms.StatusStrip", "DevExpress.XtraBars.Ribbon.RibbonStatusBar", "DevExpress.XtraBars.Ribbon.RibbonControl" });
            // 
            // dockPanelLog
            // 
            dockPanelLog.Controls.Add(controlConteinerLog);
            dockPanelLog.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            dockPanelLog.FloatVertical = true;
            dockPanelLog.ID = new Guid("597daaff-d0bc-4c5c-81b0-38ac163ee043");
            dockPanelLog.Location = new System.Drawing.Point(0, 284);
            dockPanelLog.Name = "dockPanelLog";
            dockPanelLog.Options.AllowDockAsTabbedDocument = false;
            dockPanelLog.Options.AllowFloating = false;
            dockPanelLog.Options.FloatOnDblClick = false;
            dockPanelLog.Options.ShowCloseButton = false;
            dockPanelLog.Options.ShowMaximizeButton = false;
            dockPanelLog.OriginalSize = new System.Drawing.Size(200, 225);
            dockPanelLog.Size = new System.Drawing.Size(849, 225);
            dockPanelLog.Text = "Сообщения";
            // 
            // controlConteinerLog
            // 
            controlConteinerLog.Controls.Add(vspLogControl1);
            controlConteinerLog.Location = new System.Drawing.Point(3, 27);
            controlConteinerLog.Name = "controlConteinerLog";
            controlConteinerLog.Size = new System.Drawing.Size(843, 195);
            controlConteinerLog.TabIndex = 0;
            // 
            // vspLogControl1
            // 
            vspLogControl1.Dock = DockStyle.Fill;
            vspLogControl1.ExportFileName = "Лог";
            vspLogControl1.Location = new System.Drawing.Point(0, 0);
            vspLogControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            vspLogControl1.LookAndFeel.UseWindowsXPTheme = true;
            vspLogControl1.MaxRow = 100U;
            vspLogControl1.Name = "vspLogControl1";
            vspLogControl1.Size = new System.Drawing.Size(843, 195);
            vspLogControl1.TabIndex = 0;
            // 
            // imageCollection1
            // 
            imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
            imageCollection1.InsertImage(Properties.Resources.Action_Exchange, "Action_Exchange", typeof(Properties.Resources), 0);
            imageCollection1.Images.SetKeyName(0, "Action_Exchange");
            imageCollection1.InsertImage(Properties.Resources.Action_Read, "Action_Read", typeof(Properties.Resources), 1);
            imageCollection1.Images.SetKeyName(1, "Action_Read");
            imageCollection1.InsertImage(Properties.Resources.Action_Write, "Action_Write", typeof(Properties.Resources), 2);
            imageCollection1.Images.SetKeyName(2, "Action_Write");
            imageCollection1.InsertImage(Properties.Resources.Action_Stop, "Action_Stop", typeof(Properties.Resources), 3);
            imageCollection1.Images.SetKeyName(3, "Action_Stop");
            imageCollection1.InsertImage(Properties.Resources.Action_Save, "Action_Save", typeof(Properties.Resources), 4);
            imageCollection1.Images.SetKeyName(4, "Action_Save");
            imageCollection1.InsertImage(Properties.Resources.Action_SaveAs, "Action_SaveAs", typeof(Properties.Resources), 5);
            imageCollection1.Images.SetKeyName(5, "Action_SaveAs");
            imageCollection1.InsertImage(Properties.Resources.Action_Clear, "Action_Clear", typeof(Properties.Resources), 6);
            imageCollection1.Images.SetKeyName(6, "Action_Clear");
            imageCollection1.InsertImage(Properties.Resources.Action_EnterValue, "Action_EnterValue", typeof(Properties.Resources), 7);
            imageCollection1.Images.SetKeyName(7, "Action_EnterValue");
            imageCollection1.InsertImage(Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(Properties.Resources), 8);
            imageCollection1.Images.SetKeyName(8, "Item_Delete_16x16");
            imageCollection1.Images.SetKeyName(9, "Range.png");
            imageCollection1.Images.SetKeyName(10, "Settings.png");
            // 
            // comboBoxEquipTypeParams
            // 
            comboBoxEquipTypeParams.AutoHeight = false;
            comboBoxEquipTypeParams.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            comboBoxEquipTypeParams.DropDownRows = 15;
            comboBoxEquipTypeParams.Name = "comboBoxEquipTypeParams";
            // 
            // repositoryItemLookUpEdit1
            // 
            repositoryItemLookUpEdit1.AutoHeight = false;
            repositoryItemLookUpEdit1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemLookUpEdit1.Name = "repositoryItemLookUpEdit1";
            // 
            // repositoryItemTextEdit1
            // 
            repositoryItemTextEdit1.AutoHeight = false;
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemTextEdit2
            // 
            repositoryItemTextEdit2.AutoHeight = false;
            repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // repositoryItemPopupContainerEdit1
            // 
            repositoryItemPopupContainerEdit1.AutoHeight = false;
            repositoryItemPopupContainerEdit1.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemPopupContainerEdit1.Name = "repositoryItemPopupContainerEdit1";
            // 
            // popupMenu1
            // 
            popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(BarItemRead), new DevExpress.XtraBars.LinkPersistInfo(BarItemStop), new DevExpress.XtraBars.LinkPersistInfo(BarItemRange, true), new DevExpress.XtraBars.LinkPersistInfo(barItemSettings), new DevExpress.XtraBars.LinkPersistInfo(BarItemCleanData, true) });
            popupMenu1.Manager = barManager1;
            popupMenu1.Name = "popupMenu1";
            // 
            // tsHelper
            // 
            tsHelper.Response += vspTransportControl1_OnAnalysisResponse;
            tsHelper.Stopped += vspTransportControl1_OnStopRequest;
            // 
            // gridControl
            // 
            gridControl.AllowDrop = true;
            gridControl.Dock = DockStyle.Fill;
            gridControl.Location = new System.Drawing.Point(0, 24);
            gridControl.MainView = gridView;
            gridControl.MenuManager = barManager1;
            gridControl.Name = "gridControl";
            gridControl.Size = new System.Drawing.Size(849, 260);
            gridControl.TabIndex = 6;
            gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView });
            gridControl.MouseMove += gridControl_MouseMove;
            // 
            // gridView
            // 
            gridView.GridControl = gridControl;
            gridView.HorzScrollStep = 40;
            gridView.Name = "gridView";
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            gridView.OptionsCustomization.AllowColumnMoving = false;
            gridView.OptionsCustomization.AllowGroup = false;
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            gridView.OptionsMenu.EnableColumnMenu = false;
            gridView.OptionsMenu.EnableFooterMenu = false;
            gridView.OptionsMenu.EnableGroupPanelMenu = false;
            gridView.OptionsPrint.AutoWidth = false;
            gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView.OptionsSelection.MultiSelect = true;
            gridView.OptionsView.ColumnAutoWidth = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.PopupMenuShowing += gridView_PopupMenuShowing;
            gridView.CustomColumnSort += gridView_CustomColumnSort;
            // 
            // vspPrintHelper1
            // 
            vspPrintHelper1.AutoFitToPagesWidth = 1;
            vspPrintHelper1.Bottom = 9.91D;
            vspPrintHelper1.Component = (DevExpress.XtraPrinting.IPrintable)gridControl;
            vspPrintHelper1.Enabled = true;
            vspPrintHelper1.ExportFileName = "Чтение архивов";
            vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            vspPrintHelper1.Landscape = true;
            vspPrintHelper1.Left = 20.07D;
            vspPrintHelper1.PaperKind = System.Drawing.Printing.PaperKind.A4;
            vspPrintHelper1.ReportFooter = null;
            vspPrintHelper1.ReportHeader = null;
            vspPrintHelper1.Right = 9.91D;
            vspPrintHelper1.ScaleFactor = 100F;
            vspPrintHelper1.Top = 9.91D;
            vspPrintHelper1.BeforeExport += vspPrintHelper1_BeforeExport;
            // 
            // VspFormSetArchive
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(849, 509);
            Controls.Add(gridControl);
            Controls.Add(dockPanelLog);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormSetArchive.IconOptions.Icon");
            IconOptions.Image = Properties.Resources.EquipType_ReadArchive_16x16;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormSetArchive";
            Text = "Чтение архивов";
            FormClosed += VspFormSetArchive_FormClosed;
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ((System.ComponentModel.ISupportInitialize)editRepositoryEquipTypeParams).EndInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController1).EndInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).EndInit();
            dockPanelLog.ResumeLayout(false);
            controlConteinerLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)imageCollection1).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEquipTypeParams).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemLookUpEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit2).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemPopupContainerEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent.
        /// </summary>
        private RepositoryItemTextEdit repositoryDateTime;
        /// <summary>
        /// Its XlsxFormatString is switched before each export in vspPrintHelper1_BeforeExport.
        /// </summary>
        private RepositoryItemTextEdit repositoryDouble;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarButtonItem BarItemCleanData;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelLog;
        private DevExpress.XtraBars.Docking.ControlContainer controlConteinerLog;
        private ObvaTo.Forms.VspLogControl vspLogControl1;
        /// <summary>
        /// Runs the read tasks; its Response and Stopped events fill the grid and the log.
        /// </summary>
        private ObvaTo.Services.TsHelper tsHelper;
        private DevExpress.XtraBars.BarButtonItem BarItemRead;
        private DevExpress.XtraBars.BarButtonItem BarItemStop;
        private ObvaTo.Forms.VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private RepositoryItemImageComboBox comboBoxEquipTypeParams;
        private DevExpress.XtraBars.BarButtonItem BarItemRange;
        private DevExpress.XtraBars.BarButtonItem barItemSettings;
        private RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
        private RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit1;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarEditItem barEquipTypeParams;
        private ObvaTo.Forms.VspPopupContainerEditRepositoryItem editRepositoryEquipTypeParams;
        private ObvaTo.Forms.VspPrintHelper vspPrintHelper1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        /// <summary>
        /// Explicit interface member that returns the form's own IsDisposed.
        /// </summary>
        bool ISubscriber.IsDisposed { get { return this.IsDisposed; } }
        #endregion
    }
}
