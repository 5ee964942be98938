/*
 * Shows polled data for one piece of equipment, opened either on the equipment itself or on a
 * measure scheme whose node leads to it. OnLoadData resolves Equip and MeasureScheme, fills the
 * toolbar editors (data type, visualization, period, source and target view, parameter group),
 * loads view settings from FormConfiguration, then calls FillData. FillData disposes the previous
 * table and DataSession, shows one of grid, vGridControl or chart, rebinds the print menu to it
 * and hands off to FillDataArchive or FillDataCurrent. FillDataCurrent builds a DataTable with a
 * time column, one column per parameter and channel, and a hidden RowInfo column of per-cell
 * errors and warnings. The cell style, draw and tooltip handlers read that column back through
 * GetRowCellInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid.Rows;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Services.Clients;
using DevExpress.XtraCharts;
using ObvaTo.Guardant;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public partial class VspFormPollDataView : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// Equipment whose data is shown; OnLoadData sets it directly or from the measure scheme's
        /// node, and DataEventToObject re-reads it on update events. Nearly every loader and the
        /// export header depend on it being non-null after load.
        /// </summary>
        SpDef.DbEquip Equip;
        /// <summary>
        /// Null when the form was opened on equipment. When set, it adds MeasureScheme to the view
        /// choices, suppresses the current-data types, fills the parameter group selector and takes
        /// priority in GetObjectName.
        /// </summary>
        SpDef.DbMeasureScheme MeasureScheme;
        /// <summary>
        /// Editor given to DateTime columns and rows; its ExportMode makes exports write the
        /// formatted text instead of the raw value.
        /// </summary>
        RepositoryItemTextEdit repositoryDateTime;
        /// <summary>
        /// Editor given to Double and Decimal columns and rows; vspPrintHelper1_BeforeExport
        /// switches its XLSX format string before every export.
        /// </summary>
        RepositoryItemTextEdit repositoryDouble;
        /// <summary>
        /// Hidden column of the current table that holds a PollDataViewRow per row, whose cells are
        /// keyed by data column name. It is reset to null at the start of each FillData, so
        /// GetRowCellInfo returns null until a new table is built.
        /// </summary>
        DataColumn columnRowInfo;
        /// <summary>
        /// DataTable bound to grid, vGridControl and chart series; FillData clears and disposes it
        /// and FillDataCurrent builds a new one.
        /// </summary>
        DataTable table;
        /// <summary>
        /// Display options and chosen unit per unit group; read from FormConfiguration in
        /// OnLoadData, replaced by the settings dialog and written back in OnSaveConfiguration.
        /// </summary>
        PollDataViewSettings archiveViewSettings = new PollDataViewSettings();
        /// <summary>
        /// Refreshed at the start of every FillData from the license; it becomes false when no
        /// license object can be loaded.
        /// </summary>
        bool isActiveSubscription;
        /// <summary>Channel number of a current value read without a channel (RequestDef.ChannelNumber's default).</summary>
        private const int NullChannelNumber = 0;
              
        /// <summary>
        /// Конструктор.
        /// </summary>
        public VspFormPollDataView()
        {
            // Must run first, because the lines below use barManager1, bar1 and the repository
            // items it creates.
            InitializeComponent();

            LookAndFeelComponents.Add(barManager1);
            // FillData removes the last link of bar1 before each new CreateMenu call, so the menu
            // added here is expected to be the bar's last link.
            vspPrintHelper1.CreateMenu(bar1);

            repositoryDateTime = new RepositoryItemTextEdit();
            repositoryDateTime.ExportMode = ExportMode.DisplayText; //Величины, представленные строковым значением, при экспорте преобразовывать в DisplayText  
            repositoryDouble = new RepositoryItemTextEdit();
            // XLSX number format with one fixed and two optional decimals: 2 exports as 2.0 and
            // 2.12345 as 2.123.
            repositoryDouble.XlsxFormatString = "0.0##";

            // Both period editors get the same allowed range of archive timestamps.
            VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryDateStart);
            VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryDateEnd);
        }

        /// <summary>
        /// При загрузке формы.
        /// </summary>
        protected override void OnLoadData()
        {
            // Throws when the user lacks the DataRead right, so the form never loads without it;
            // OnUserRightsChanged covers rights revoked later.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.DataRead);
            // Long-lived unit of work for Equip, MeasureScheme and the data-event subscription;
            // DataSession is a separate bag that FillData recreates on every refresh.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Null entries are skipped and types are compared exactly, so subclasses do not match.
            // If several objects match, the last one wins, and a measure scheme also overwrites
            // Equip.
            foreach (var obj in Params.Objects.Where(it => it != null))
            {
                if (obj.GetType() == typeof(SpDef.DbEquip))
                {
                    // Re-fetches by Id in this form's own Session rather than keeping the caller's
                    // object.
                    Equip = Session.GetObjectByKey<SpDef.DbEquip>(((SpDef.DbEquip)obj).Id);
                }
                else if (obj.GetType() == typeof(SpDef.DbMeasureScheme))
                {
                    MeasureScheme = Session.GetObjectByKey<SpDef.DbMeasureScheme>(((SpDef.DbMeasureScheme)obj).Id);
                    // Equipment is taken from the scheme's node; a scheme without a node or
                    // without equipment leaves Equip null and loading fails below.
                    Equip = MeasureScheme.NodeEquipId?.EquipId;
                }
            }

            // Loading stops with an exception when no equipment could be resolved.
            if (Equip is null)
            {
                throw new ArgumentException("Не удалось определить прибор");
            }
            SetText();

            // The equipment type description drives which data types, tables and spans are
            // available; without it the form cannot load.
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipType is null)
            {
                throw new ArgumentException("Не удалось определить EquipTypeInfo");
            }

            ImageComboBoxItem selectedItem = null;
            // Only these three archive types are offered, in this order; Integral is preselected
            // when it is available.
            var types = new ArchiveTypeEnum[] { ArchiveTypeEnum.Regular, ArchiveTypeEnum.Integral, ArchiveTypeEnum.Day };
            foreach (var type in types)
            {
                TableInfo table;
                // An archive type is skipped when the equipment type has no table for it or that
                // table has no fields.
                if ((table = equipType.FindArchiveTable(type)) is null)
                {
                    continue;
                }
                if (table.Fields.Count <= 0)
                {
                    continue;
                }
                // The item value is a PollDataTypeEnum mapped from the archive type, which is what
                // GetSelectedPollDataType later expects to find in EditValue.
                var item = new ImageComboBoxItem(type.GetDescription(), PollDataCommonHelper.GetPollDataType(type));
                repositoryArchiveType.Items.Add(item);
                if (type == ArchiveTypeEnum.Integral)
                {
                    selectedItem = item;
                }
            }

            // Current-data types are offered only when the form was opened on equipment, each one
            // gated by a capability of the equipment type.
            if (MeasureScheme is null)
            {
                if (equipType.AllowPollDataEquipEvents())
                {
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("Текущие события", PollDataTypeEnum.CurrentEvents));
                }
                if (equipType.AllowSetParams())
                {
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("Данные наборов", PollDataTypeEnum.CurrentValues));
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("Настроечные параметры", PollDataTypeEnum.CurrentSettings));
                }
                if(equipType.AllowSetDataColdWater())
                {
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("Рассылка параметров ХВ", PollDataTypeEnum.CurrentValuesColdWater));
                }
                if (equipType.AllowColdWater())
                {
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("Параметры ХВ", PollDataTypeEnum.CurrentParamsColdWater));
                }
                if (equipType.AllowEquipDatabaseParams())
                {
                    repositoryArchiveType.Items.Add(new ImageComboBoxItem("База параметров", PollDataTypeEnum.CurrentEquipBase));
                }
            }

            // Integral is selected if it was added, otherwise the first item. With no items
            // EditValue stays null and GetSelectedPollDataType returns Unknown, so FillData shows
            // nothing. Because IsDataLoaded is still false, the change handler returns early,
            // which is why the visualization and date editors are updated explicitly below.
            if (repositoryArchiveType.Items.Count > 0)
            {
                if (selectedItem is null)
                {
                    selectedItem = repositoryArchiveType.Items[0];
                }
                barItemArchiveType.EditValue = selectedItem.Value;
            }
            // Fills the visualization choices for the data type just selected.
            UpdateEditTypeVisualization();

            // Default period: opened on 10 March, it runs from 10 February 00:00:00 to 10 March
            // 23:59:59.
            barItemDateStart.EditValue = DateTime.Today.AddMonths(-1);
            barItemDateEnd.EditValue = DateTime.Today.AddDays(1).AddSeconds(-1);

            // Source view choices; setting barItemSource.EditValue further down fires
            // barItemSource_EditValueChanged, which fills the target view list.
            repositorySource.Items.Add(new ImageComboBoxItem("Natural", PollDataViewTypeEnum.Natural));
            repositorySource.Items.Add(new ImageComboBoxItem("Present", PollDataViewTypeEnum.Present));
            if (MeasureScheme != null)
            {
                repositorySource.Items.Add(new ImageComboBoxItem("MeasureScheme", PollDataViewTypeEnum.MeasureScheme));
            }

            // DataSession is created early here only to read the scheme; FillData disposes it and
            // creates a new one.
            if (MeasureScheme is not null)
            {
                DataSession = VspClient.Default.CreateSessionBag(true);
                var measureScheme = MeasureScheme != null ? DataSession.SessionSpDef.GetObjectByKey<SpDef.DbMeasureScheme>(MeasureScheme.Id) : null;

                List<SchemeFieldInfo> schemeFields = null;
                // The scheme definition is loaded from a file stored in the database; a missing
                // one stops loading with an exception.
                var scheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                if (scheme is null)
                {
                    throw new ArgumentException("Не удалось определить схему потребления точки учета.");
                }
                schemeFields = scheme.GetFields();
                // Only unit groups used by at least one scheme field are offered, in the order of
                // MeasureUnitGroups.
                foreach (var group in MeasureUnitHelper.MeasureUnitGroups.Select(it => it.Value))
                {
                    if (schemeFields.Any(c => c.SchemeParam.CommonParam.UnitGroup == group))
                    {
                        repositoryVisibleParam.Items.Add(new ImageComboBoxItem(group.Caption, group.Type));
                    }
                }
                // Pressure is preselected, the same value GetSelectedUnitGroupVisualization falls
                // back to when nothing valid is selected.
                barEditParamVisible.EditValue = MeasureUnitGroupTypeEnum.Pressure;
            }
            else
            {
                // Without a measure scheme the parameter group selector is never shown.
                barEditParamVisible.Visibility = BarItemVisibility.Never;
            }
            // Legend check boxes let chart_LegendItemChecked show and hide series.
            chart.Legend.UseCheckBoxes = true;

            // Outside debug builds the view editors are hidden and the source is fixed to Present;
            // GetSelectedViewTypeFrom and GetSelectedViewTypeTo ignore these editors there anyway.
            // Setting EditValue fires barItemSource_EditValueChanged in both branches.
            if (!VspGlobal.IsDebug)
            {
                barItemSource.Visibility = BarItemVisibility.Never;
                barItemView.Visibility = BarItemVisibility.Never;
                barNeedRequiredFields.Visibility = BarItemVisibility.Never;
                barItemSource.EditValue = PollDataViewTypeEnum.Present;
            }
            else
            {
                barItemSource.EditValue = PollDataViewTypeEnum.Natural;
            }

            // Defaults when nothing is saved: hide empty and total fields, show delta fields, and
            // convert values to display text.
            archiveViewSettings.HideEmptyFields = FormConfiguration.GetSettingValue<bool>("HideEmptyFields", true);
            archiveViewSettings.HideDeltaFields = FormConfiguration.GetSettingValue<bool>("HideDeltaFields", false);
            archiveViewSettings.HideTotalFields = FormConfiguration.GetSettingValue<bool>("HideTotalFields", true);
            archiveViewSettings.ConvertValueDisplayText = FormConfiguration.GetSettingValue<bool>("ConvertValueDisplayText", true);
            // Each unit group starts from its default view unit and may be overridden by a saved
            // "UnitGroup_<group>" entry. Groups without a default unit, or whose saved unit type
            // is not in MeasureUnits, get no entry in archiveViewSettings.MeasureUnits.
            foreach (var entry in MeasureUnitHelper.MeasureUnitGroups)
            {
                MeasureUnitInfo units = MeasureUnitHelper.GetDefaultMeasureUnitForView(entry.Value); //получить стандартную единицу измерения для данной группы
                if (units != null)
                {
                    var unitsType = FormConfiguration.GetSettingValue<MeasureUnitTypeEnum>(String.Format("UnitGroup_{0}", entry.Key.ToString()), units.Type);
                    if (MeasureUnitHelper.MeasureUnits.TryGetValue(unitsType, out MeasureUnitInfo unit))
                    {
                        archiveViewSettings.MeasureUnits[entry.Key] = unit;
                    }
                }
            }

            // Column layout is rebuilt on every fill, so loading and saving the grid layout is
            // turned off.
            grid.AllowLoadConfiguration = false;
            grid.AllowSaveConfiguration = false;
            grid.OnAfterLoadData();
            grid.ColumnsConfigurationForRestore = null;
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            gridView.OptionsCustomization.ShowBandsInCustomizationForm = false;

            // The date formats depend on the selected data type, so this follows the data type
            // selection; FillData comes last because it reads every editor set above.
            UpdateDateTimeEditors();
            FillData();

            
            // Equipment and measure scheme changes arrive in DataEventToObject.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.SpDef, new Type[] { typeof(SpDef.DbEquip), typeof(SpDef.DbMeasureScheme) });

            // Checks the rights once now, then reacts to later changes.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
            // From here on, changing the data type runs barItemArchiveType_EditValueChanged in
            // full.
            IsDataLoaded = true;
        }

        /// <summary>
        /// При изменении прав пользователя
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            // Revoking DataRead while the form is open closes it.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.DataRead))
            {
                Close();
            }
        }

        protected override void OnFormLoad()
        {
            // Sizes columns once the form is shown; FillData also does so after every fill.
            gridView.BestFitColumns();
        }

        /// <summary>
        /// Был изменен тип данных для отображения.
        /// </summary>
        private void barItemSource_EditValueChanged(object sender, EventArgs e)
        {
            // Remembers the current target view, rebuilds the list (View is always present,
            // MeasureScheme only with a scheme) and restores the old value if it is still listed.
            // In debug on the first call EditValue is null, so GetSelectedViewTypeTo gives Unknown
            // and the default below applies: Present without a scheme, MeasureScheme with one.
            var oldValue = GetSelectedViewTypeTo();
            repositoryView.Items.Clear();
            repositoryView.Items.Add(new ImageComboBoxItem("Natural", PollDataViewTypeEnum.Natural));
            repositoryView.Items.Add(new ImageComboBoxItem("Present", PollDataViewTypeEnum.Present));
            repositoryView.Items.Add(new ImageComboBoxItem("View", PollDataViewTypeEnum.View));
            if (MeasureScheme != null)
            {
                repositoryView.Items.Add(new ImageComboBoxItem("MeasureScheme", PollDataViewTypeEnum.MeasureScheme));
            }

            if (repositoryView.Items.Cast<ImageComboBoxItem>().Any(it => (PollDataViewTypeEnum)(object)it.Value == oldValue))
            {
                barItemView.EditValue = oldValue;
                return;
            }

            if (MeasureScheme is null)
            {
                if (VspGlobal.IsDebug)
                {
                    barItemView.EditValue = PollDataViewTypeEnum.Present;
                }
                else
                {
                    barItemView.EditValue = PollDataViewTypeEnum.View;
                }
            }
            else
            {
                barItemView.EditValue = PollDataViewTypeEnum.MeasureScheme;
            }
        }

        private void barItemSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            // No settings dialog opens while no data type is selected.
            var pollDataType = GetSelectedPollDataType();
            if (pollDataType == PollDataTypeEnum.Unknown)
            {
                return;
            }

            //получить список групп измеряемых величин для текущего типа данных
            archiveViewSettings.VisibleMeasureUnitGroups = null;
            var viewTypeTo = GetSelectedPollDataType();
            // For archive types the unit groups offered in the dialog depend on the target view
            // returned by GetSelectedViewTypeTo; for Natural and Present they stay null.
            if (viewTypeTo.HasAnyArchive())
            {
                var viewTypeFrom = GetSelectedViewTypeTo();
                switch (viewTypeFrom)
                {
                    case PollDataViewTypeEnum.Natural:
                    case PollDataViewTypeEnum.Present:
                        break;
                    case PollDataViewTypeEnum.View:
                        // View: groups used by the equipment's archive table for the selected
                        // archive type.
                        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
                        if (equipType != null && pollDataType.HasAnyArchive())
                        {
                            var table = equipType.FindArchiveTable(pollDataType.GetArchiveType());
                            if (table != null)
                            {
                                archiveViewSettings.VisibleMeasureUnitGroups = table.GetUsedMeasureUnitGroups(false).Select(it => it.Type).ToHashSet();
                            }
                        }
                        break;
                    case PollDataViewTypeEnum.MeasureScheme:
                        if (MeasureScheme != null)
                        {
                            // MeasureScheme: groups used by the scheme's parameters of the Program
                            // measure type.
                            var scheme = SchemeInfo.Load(FileStore.FromDatabase(MeasureScheme.SchemeId));
                            if (scheme != null)
                            {
                                archiveViewSettings.VisibleMeasureUnitGroups = scheme.GetUsedMeasureUnitGroups(MeasureTypeEnum.Program).Select(it => it.Type).ToHashSet();
                            }
                        }
                        break;
                }
            }
            else
            {
                // Current data types: distinct unit codes of the stored current parameters are
                // resolved to units and then to their groups; two pressure units and one
                // temperature unit yield two groups. Unknown units and units without a group are
                // dropped. It reads DataSession, so a previous FillData must have created it.
                var currentStatistic = PollDataCurrentStatistic.LoadCurrentParams(DataSession.SessionSpData, Equip.Id, viewTypeTo);
                var measureUnitList = currentStatistic.Params.Values
                                                             .SelectMany(it => it.MeasureUnits)
                                                             .Distinct()
                                                             .Select(it => MeasureUnitHelper.FindMeasureUnit(it, false))
                                                             .Where(it => it is not null)
                                                             .ToArray();
                archiveViewSettings.VisibleMeasureUnitGroups = measureUnitList.Where(it => it.Group is not null).Distinct().Select(it => it.Group.Type).ToHashSet();
            }

            //вызвать диалог настроек
            var newSettings = VspFormManager.OpenForm<VspFormPollDataViewSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, archiveViewSettings, viewTypeTo) as PollDataViewSettings;
            // A non-null result replaces the settings and they are saved; the shown data is not
            // reloaded here, so the new settings apply from the next FillData.
            if (newSettings is not null)
            {
                archiveViewSettings = newSettings;
                SaveConfiguraton();
            }
        }

        /// <summary>
        /// Заполняет данные.
        /// </summary>
        private void FillData()
        {
            // License state is re-read on every refresh.
            try
            {
                isActiveSubscription = VspLicense.LoadFromAppService(VspClient.Default)?.IsActiveSubscription ?? false;

                // Paired with EndUpdate in finally, so early returns and exceptions still end the
                // update.
                grid.BeginUpdate();

                // All three views are unbound before the old table is disposed, so none of them
                // stays bound to a disposed table.
                grid.DataSource = null;
                gridView.Bands.Clear();
                gridView.Columns.Clear();
                vGridControl.DataSource = null;
                vGridControl.Rows.Clear();

                chart.Series.Clear();

                // Clearing this first makes the draw, style and tooltip handlers see no row info
                // while the data is rebuilt.
                columnRowInfo = null;
                if (table != null)
                {
                    table.Clear();
                    table.Dispose();
                    table = null;
                }

                // A fresh session on every fill makes the loaders read current database state
                // instead of cached objects.
                if (DataSession != null)
                {
                    DataSession.Dispose();
                }
                DataSession = VspClient.Default.CreateSessionBag(true);

                var viewTypeTo = GetSelectedPollDataType();
                // With no data type selected the views stay empty.
                if (viewTypeTo == PollDataTypeEnum.Unknown)
                {
                    return;
                }

                // A start after the end shows a warning and leaves the views empty; the casts rely
                // on the date editors never holding null, as set by AllowNullInput.
                if ((DateTime)barItemDateStart.EditValue > (DateTime)barItemDateEnd.EditValue)
                {
                    XtraMessageBox.Show(this, "Время начала периода позже окончания периода.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Outside debug builds these come from MeasureScheme alone, not from the hidden
                // editors.
                var viewTypeFrom = GetSelectedViewTypeFrom();
                var viewTypeResult = GetSelectedViewTypeTo();
                var viewTypeVisualization = GetSelectedTypeVisualization();
                // Each branch shows exactly one control and replaces the print menu: the last link
                // of bar1 is removed and CreateMenu is called again for the visible component.
                if (viewTypeVisualization == PollDataTypeVisualization.Table)
                {
                    grid.Visible = true;
                    chart.Visible = false;
                    vGridControl.Visible = false;
                    barEditParamVisible.Visibility = BarItemVisibility.Never;
                    bar1.ItemLinks.Remove(bar1.ItemLinks[bar1.ItemLinks.Count - 1]);
                    vspPrintHelper1.Component = grid;
                    vspPrintHelper1.CreateMenu(bar1);
                }
                else if (viewTypeVisualization == PollDataTypeVisualization.VTable)
                {
                    grid.Visible = false;
                    chart.Visible = false;
                    vGridControl.Visible = true;
                    // The vertical grid is docked to fill only when it is the visible control.
                    vGridControl.Dock = DockStyle.Fill;

                    barEditParamVisible.Visibility = BarItemVisibility.Never;
                    bar1.ItemLinks.Remove(bar1.ItemLinks[bar1.ItemLinks.Count - 1]);
                    vspPrintHelper1.Component = vGridControl;
                    vspPrintHelper1.CreateMenu(bar1);
                }
                else
                {
                    grid.Visible = false;
                    chart.Visible = true;
                    vGridControl.Visible = false;
                    chart.Dock = DockStyle.Fill;

                    if (MeasureScheme is null)
                    {
                        barEditParamVisible.Visibility = BarItemVisibility.Never;
                    }
                    else
                    {
                        barEditParamVisible.Visibility = BarItemVisibility.Always;
                    }

                    bar1.ItemLinks.Remove(bar1.ItemLinks[bar1.ItemLinks.Count - 1]);
                    vspPrintHelper1.Component = chart;
                    // Chart exports are limited to HTML and image formats.
                    vspPrintHelper1.CreateMenu(bar1, new FileFormatEnum[]
                    {
                        FileFormatEnum.HTML, FileFormatEnum.Png, FileFormatEnum.Jpeg, FileFormatEnum.Bmp
                    });
                }

                // Archive types and current data types use separate loaders.
                if (viewTypeTo.HasAnyArchive())
                {
                    FillDataArchive(viewTypeTo, viewTypeFrom, viewTypeResult);
                }
                else
                {
                    FillDataCurrent(viewTypeTo);
                }

                gridView.BestFitColumns();
                vGridControl.BestFit();
                Cursor = Cursors.Default;
            }
            catch (Exception exc)
            {
                // On failure the status bar and a message box report it, and the views keep
                // whatever was built before the exception.
                Cursor = Cursors.Default;
                BarItemStatus.Caption = "При загрузке данных произошла ошибка";
                XtraMessageBox.Show(exc.Message);
            }
            finally
            {
                // Runs on every path, so columns added by any loader cannot be hidden, moved or
                // listed in the customization form.
                foreach (var column in gridView.Columns)
                {
                    column.OptionsColumn.AllowShowHide = false;
                    column.OptionsColumn.ShowInCustomizationForm = false;
                    column.OptionsColumn.AllowMove = false;
                }

                grid.EndUpdate();
            }
        }

        /// <summary>
        /// Check states of the data series (those with a null Tag), in their order in chart.Series;
        /// they carry over between fills when the series count stays the same.
        /// </summary>
        List<bool> checkedLegend = new List<bool>();
        /// <summary>
        /// If the number of data series (all series minus the "All" entry) matches the saved list,
        /// saved states are reapplied by position; otherwise the list is reset to one true per data
        /// series. Example: saved [true,false,true] and a new fill with three data series plus
        /// "All" gives 4 - 1 = 3, so the second series comes back unchecked. Matching is by
        /// position, not by name.
        /// </summary>
        private void FillLegend()
        {
            int index = 0;
            var newCheckedLegend = checkedLegend.ToArray();
            if (chart.Series.Count - 1 != checkedLegend.Count)
            {
                checkedLegend.Clear();
                foreach (Series s in chart.Series)
                    if (s.Tag == null)
                        checkedLegend.Add(true);
            }
            else
            {
                foreach (Series s in chart.Series)
                    if (s.Tag == null)
                        s.CheckedInLegend = newCheckedLegend[index++];

            }
        }
        /// <summary>
        /// Заполняет данные измерений и текущих событий.
        /// </summary>
        private void FillDataCurrent(PollDataTypeEnum viewTypeTo)
        {
            // Loads current values for the period, groups them into columns per parameter and
            // channel, builds one table row per poll time, then binds the table to the selected
            // visualization. Each early return leaves its own message in the status bar.
            PollDataViewColumnCurrent pdViewColumnCurrent;

            BarItemStatus.Caption = "Загрузка данных...";

            SetText();

            // Equipment is re-read through the new DataSession so the settings below come from
            // fresh data.
            var equip = DataSession.SessionSpDef.GetObjectByKey<SpDef.DbEquip>(Equip.Id);
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType is null)
            {
                BarItemStatus.Caption = "Не удалось определить модель прибора";
                return;
            }

            // The latest equipment settings must pass the Configurate check; they are also used
            // later to convert values to display text.
            var equipSettingsClient = EquipSettingsInfo.LoadEquipSettingsLast(equip);
            if (equipType.CheckEquipSettings(equipSettingsClient, EquipSettingsCheckReasonEnum.Configurate, false) != EquipSettingsCheckResultEnum.Ok)
            {
                BarItemStatus.Caption = "Не заданы настройки прибора.";
                return;
            }

            // Format applied to DateTime columns and rows.
            var dateFormat = "dd.MM.yyyy HH:mm:ss";
            // Stops with a status message when the storage table for current values is missing
            // from the database.
            var baseTypeClassInfo = VspDataHelper.CreateSpDataCurrentClass(DataSession.SessionSpData.Dictionary);
            if (!VspDataHelper.StorageTableExists(DataSession.SessionSpData, baseTypeClassInfo))
            {
                BarItemStatus.Caption = "В базе данных отсутствует таблица с данными наборов";
                return;
            }
            // Each loaded row is wrapped with an empty Column that the loop below fills in. Row
            // building later starts a new table row whenever the poll time changes, so the order
            // the loader returns decides how values are grouped into rows.
            var valueRows = PollDataCurrentStatistic.LoadCurrentRows(DataSession.SessionSpData, equip, viewTypeTo, null, (DateTime)barItemDateStart.EditValue, (DateTime)barItemDateEnd.EditValue, true)
                                                    .Select(c => new PollDataViewCurrentValueToColumn(c, null))
                                                    .ToArray();
            if (valueRows.Length == 0)
            {
                BarItemStatus.Caption = "Нет данных за указанный период";
                return;
            }

            // Parameter definitions and set parameters are fetched once for all distinct parameter
            // ids; set parameters are kept only when their set allows polling, grouped by
            // parameter id.
            var equipTypeParamIds = valueRows.Select(c => c.CurrentValueRow.Key.EquipTypeParamId).Distinct().ToHashSet();
            var equipTypeParams = DataSession.SessionSpDef.Query<SpDef.DbEquipTypeParam>().Where(c => equipTypeParamIds.Contains(c.Id)).ToDictionary(c => c.Id, c => c);
            var pollSetParams = DataSession.SessionSpDef.Query<SpDef.DbSetParam>().Where(c => equipTypeParamIds.Contains(c.EquipTypeParamId.Id)).ToArray().Where(c => c.SetId.IsPollAllowed).GroupBy(c => c.EquipTypeParamId.Id).ToDictionary(c => c.Key, c => c.ToArray());
            Dictionary<int, Dictionary<int, PollDataViewColumnCurrent>> pdViewColumns = new Dictionary<int, Dictionary<int, PollDataViewColumnCurrent>>();
            // Builds one column descriptor per parameter id and channel number. Values whose
            // parameter is not in the database keep a null Column and are skipped when rows are
            // built.
            foreach (var value in valueRows)
            {
                if (!equipTypeParams.TryGetValue(value.CurrentValueRow.Key.EquipTypeParamId, out var equipTypeParam))
                {
                    continue;
                }
                if (!pdViewColumns.TryGetValue(value.CurrentValueRow.Key.EquipTypeParamId, out var pdViewColumnsForParam))
                {
                    pdViewColumns.Add(value.CurrentValueRow.Key.EquipTypeParamId, pdViewColumnsForParam = new Dictionary<int, PollDataViewColumnCurrent>());
                }
                if (!pdViewColumnsForParam.TryGetValue(value.CurrentValueRow.Key.ChannelNumber, out pdViewColumnCurrent))
                {
                    pdViewColumnCurrent = new PollDataViewColumnCurrent();
                    pdViewColumnCurrent.DbEquipTypeParam = equipTypeParam;
                    pdViewColumnCurrent.ChannelNumber = value.CurrentValueRow.Key.ChannelNumber;
                    // Parameter info is attached only when display-text conversion is on; when
                    // present it later forces the column to string.
                    if (archiveViewSettings.ConvertValueDisplayText && equipType.TryGetEquipTypeParamInfo(value.CurrentValueRow.Key.EquipTypeParamId, out EquipTypeParamInfo equipTypeParamInfo))
                    {
                        pdViewColumnCurrent.EquipTypeParamInfo = equipTypeParamInfo;
                    }
                    if (pollSetParams.TryGetValue(value.CurrentValueRow.Key.EquipTypeParamId, out var setParams))
                    {
                        // A non-zero channel matches set parameters with the same channel, channel
                        // zero matches those without a channel, and only a single match is used.
                        // Example: parameter 12 appearing in two sets without a channel gives two
                        // matches, so no set parameter is attached and the caption falls back to
                        // the parameter name.
                        setParams = pdViewColumnCurrent.ChannelNumber != NullChannelNumber ? setParams.Where(c => c.ChannelNumber is not null && c.ChannelNumber == pdViewColumnCurrent.ChannelNumber).ToArray() : setParams.Where(c => c.ChannelNumber is null).ToArray();
                        if (setParams.Length == 1)
                        {
                            pdViewColumnCurrent.PollSetParam = setParams[0];
                        }
                    }
                    pdViewColumnsForParam.Add(pdViewColumnCurrent.ChannelNumber, pdViewColumnCurrent);
                }
                value.Column = pdViewColumnCurrent;
                // Units are collected only from error-free non-null values; a value without a unit
                // adds a null entry, which is filtered out when the column unit is chosen.
                if (value.CurrentValueRow.Error == 0 && value.CurrentValueRow.Value != null)
                {
                    var measureUnit = value.CurrentValueRow.MeasureUnit is null ? null : MeasureUnitHelper.FindMeasureUnit(value.CurrentValueRow.MeasureUnit.Value, false);
                    value.Column.MeasureUnits.Add(measureUnit);
                }
            }

            //создать таблицу данных текущих параметров
            table = new DataTable();
            // Defers notifications and index upkeep while rows are added; ended after
            // AcceptChanges below.
            table.BeginLoadData();

            //колонка 0: Дата и время
            var timeColumn = table.AddColumn(ReportHelper.TimeFieldName, typeof(DateTime), false, true);

            //доп. колонка со служебной информацией
            columnRowInfo = table.AddColumn("RowInfo", typeof(PollDataViewRow), true, false);

            // Needed to decide whether string columns become numeric for charting.
            var viewTypeVisualization = GetSelectedTypeVisualization();

            // Columns follow dictionary insertion order, that is the first appearance of each
            // parameter and channel in the loaded rows.
            var pdViewColumnsFoUnique = pdViewColumns.Values.SelectMany(it => it.Values).ToList();

            foreach (var entry in pdViewColumnsFoUnique)
            {
                var type = typeof(string);
                DataTypeInfo tableDataType = null;

                string caption;
                // The set parameter name is used as is; otherwise the parameter name gets a
                // channel suffix for non-zero channels.
                if (entry.PollSetParam is not null)
                {
                    caption = entry.PollSetParam.Name;
                }
                else
                {
                    caption = entry.DbEquipTypeParam.Name;
                    if (entry.ChannelNumber != NullChannelNumber)
                    {
                        caption += String.Format(", канал {0}", entry.ChannelNumber);
                    }
                }

                // Picks one unit per column: if all units share a group, the group's base unit;
                // else if all share a base type, that base unit; else the only unit when exactly
                // one was collected. Example: kPa and MPa in one column give the pressure group's
                // base unit, which the user's unit for that group may then replace.
                if (entry.MeasureUnits.Count > 0)
                {
                    var measureUnits = entry.MeasureUnits.Where(c => c is not null).ToArray();
                    if (measureUnits.Length>0)
                    {
                        //Получаем единицу измерения для отображения
                        if (measureUnits[0].Group is not null && measureUnits.All(c => c.Group is not null && c.Group.Type == measureUnits[0].Group.Type))
                        {
                            entry.MeasureUnitForView = measureUnits[0].Group.BaseMeasureUnit;
                        }
                        else if (measureUnits[0].BaseType != MeasureUnitTypeEnum.Unknown && measureUnits.All(c => c.BaseType != MeasureUnitTypeEnum.Unknown && c.BaseType == measureUnits[0].BaseType))
                        {
                            entry.MeasureUnitForView = MeasureUnitHelper.MeasureUnits[measureUnits[0].BaseType];
                        }
                        else if (measureUnits.Length == 1)
                        {
                            entry.MeasureUnitForView = measureUnits[0];
                        }
                    }
                    
                    // When no unit could be chosen, the column keeps the string type unless a data
                    // type is found later.
                    if (entry.MeasureUnitForView is not null)
                    {
                        //анализируем группу единиц измерения для конвертации
                        if (entry.MeasureUnitForView.Group is not null && archiveViewSettings.MeasureUnits.TryGetValue(entry.MeasureUnitForView.Group.Type, out var measureUnit))
                        {
                            entry.MeasureUnitForView = measureUnit;
                        }

                        // A DateTime unit makes a DateTime column; a grouped unit makes a double
                        // column with the unit name in the caption; otherwise the declared data
                        // type of the set parameter, or else of the parameter, is used.
                        if (entry.MeasureUnitForView.Type == MeasureUnitTypeEnum.DateTime)
                        {
                            type = typeof(DateTime);
                        }
                        else if (entry.MeasureUnitForView.Group is not null)
                        {
                            caption += ", " + entry.MeasureUnitForView.Name;
                            type = typeof(double);
                        }
                        else if (entry.PollSetParam != null && entry.PollSetParam.DataType != null)
                        {
                            tableDataType = DataTypeInfo.FindDataType(entry.PollSetParam.DataType.Value, false);
                        }
                        else if (entry.DbEquipTypeParam.DataType != null)
                        {
                            tableDataType = DataTypeInfo.FindDataType(entry.DbEquipTypeParam.DataType.Value, false);
                        }
                    }
                }

                // For charts a string column becomes Double when at least one error-free value
                // converts, so it can be plotted.
                if (tableDataType != null)
                {
                    if (viewTypeVisualization == PollDataTypeVisualization.Chart && tableDataType.TypeCode == TypeCode.String &&
                        valueRows.Any(c => c.Column == entry && c.CurrentValueRow.Error == 0 && MeasureValue.TryConvertDataType(c.CurrentValueRow.Value, DataTypeInfo.Double, out _)))
                    {
                        tableDataType = DataTypeInfo.Double;
                    }
                    entry.DataType = tableDataType;
                    // The data type decides the column type only when the unit logic left it as
                    // string.
                    if (type == typeof(string) && tableDataType.TypeCode != TypeCode.String)
                    {
                        type = tableDataType.Type;
                    }
                }

                // Display-text conversion overrides everything above and makes the column string.
                if (archiveViewSettings.ConvertValueDisplayText && entry.EquipTypeParamInfo != null)
                {
                    type = typeof(string);
                }

                // Column names are unique per parameter and channel: parameter 15 on channel 2
                // gives "P15_2", on channel 0 just "P15".
                if (entry.ChannelNumber != NullChannelNumber)
                {
                    entry.DataColumn = table.AddColumn(String.Format("P{0}_{1}", entry.DbEquipTypeParam.Id, entry.ChannelNumber), caption, type, true, false);
                }
                else
                {
                    entry.DataColumn = table.AddColumn(String.Format("P{0}", entry.DbEquipTypeParam.Id), caption, type, true, false);
                }
            }

            // Holds the poll time of the row being built. Times t1, t1, t2 give two rows, but t1,
            // t2, t1 give three, because only a change from the previous value starts a new row.
            var dateTimeMax = DateTime.MinValue;
            DataRow tableRow = null;

            for (var i = 0; i < valueRows.Length; i++)
            {
                var valueBag = valueRows[i];
                if (valueBag.Column is null)
                {
                    continue;
                }

                var valueRow = valueRows[i].CurrentValueRow;

                if (dateTimeMax != valueRow.Key.PollTimeUtc)
                {
                    dateTimeMax = valueRow.Key.PollTimeUtc;
                    if (tableRow != null)
                    {
                        table.Rows.Add(tableRow);
                    }
                    tableRow = table.NewRow();
                    tableRow[timeColumn] = dateTimeMax.ToLocalTime(); //преобразовываем время из UTC в локальное время
                }

                MeasureValue measureValue;
                // An error code becomes an error value, a null value leaves the cell DBNull, and
                // any other value is parsed, converted to the column's view unit when that unit
                // has a group, and then to the column's CLR type; any exception turns into
                // BadMeasureValue.
                if (valueRow.Error != 0)
                {
                    measureValue = MeasureValue.FromError((ErrorEnum)valueRow.Error);
                }
                else if (valueRow.Value == null)
                {
                    measureValue = null;
                }
                else
                {
                    try
                    {
                        var measureUnit = valueRow.MeasureUnit is null ? null : MeasureUnitHelper.FindMeasureUnit(valueRow.MeasureUnit.Value, false);
                        measureValue = MeasureValue.Parse(valueRow.Value, measureUnit, valueBag.Column.DataType);
                        if (valueBag.Column.MeasureUnitForView != null && valueBag.Column.MeasureUnitForView.Group != null)
                        {
                            measureValue = measureValue.ConvertMeasureUnit(valueBag.Column.MeasureUnitForView);
                        }
                        measureValue.ConvertDataType(DataTypeInfo.FindDataType(Type.GetTypeCode(valueBag.Column.DataColumn.DataType), false));
                    }
                    catch
                    {
                        measureValue = MeasureValue.FromError(ErrorEnum.BadMeasureValue);
                    }
                }

                if (measureValue != null)
                {
                    // Error values are not written into the cell; they are recorded in the row's
                    // RowInfo under the column name, which the red corner drawing and the error
                    // tooltip read.
                    if (measureValue.Error != ErrorEnum.Ok)
                    {
                        var rowCellInfo = tableRow.Field<PollDataViewRow>(columnRowInfo);
                        if (rowCellInfo == null)
                        {
                            rowCellInfo = new PollDataViewRow();
                            tableRow[columnRowInfo] = rowCellInfo;
                        }

                        var rowInfo = new PollDataViewRowCell();
                        rowInfo.Column = valueBag.Column.DataColumn;
                        rowInfo.Error = (ErrorEnum)valueRow.Error;

                        rowCellInfo.Cells.Add(rowInfo.Column.ColumnName, rowInfo);
                    }
                    else
                    {
                        //конвертируем значение
                        object value = DBNull.Value;
                        if (measureValue.Value is not null)
                        {
                            value = measureValue.Value;
                            // Only units whose type is marked for display text are converted,
                            // using the equipment settings loaded above.
                            if (archiveViewSettings.ConvertValueDisplayText && valueBag.Column.EquipTypeParamInfo != null && measureValue.MeasureUnit.Type.IsForDisplayText())
                            {
                                value = valueBag.Column.EquipTypeParamInfo.Convert(MeasureValue.GetDisplayText(value), equipSettingsClient);
                            }
                        }

                        tableRow[valueBag.Column.DataColumn] = value;
                    }
                }


                //сохраняем последнюю строку таблицы в общей куче
                if (i == valueRows.Length - 1)
                {
                    // Adds the row that holds the last value when that value had a column.
                    table.Rows.Add(tableRow);
                }
            }
            // Covers a last value without a column: the loop skipped it before reaching the add
            // above, leaving the final row detached.
            if (tableRow != null && tableRow.RowState == DataRowState.Detached)
            {
                table.Rows.Add(tableRow);
            }
            // Marks all rows unchanged before binding.
            table.AcceptChanges();
            table.EndLoadData();

            List<Tuple<string, PollDataViewColumnCurrent>> activeDataFields = null;
            // For the equipment parameter base, fields follow the equipment type's list and only
            // channel-0 columns appear; other table columns are not shown. Each column is then
            // compared row by row with the previous table row, and a differing value marks that
            // cell with a warning that shows as an orange background and a tooltip. Example: 5, 5,
            // 7 marks only the third row; DBNull followed by DBNull is not marked.
            if (viewTypeTo == PollDataTypeEnum.CurrentEquipBase)
            {
                activeDataFields = new List<Tuple<string, PollDataViewColumnCurrent>>();
                foreach (var column in equipType.EquipDatabaseParams)
                {
                    if (pdViewColumns.TryGetValue(column.ParamId, out var info) && info.TryGetValue(NullChannelNumber, out var pdViewColumn))
                    {
                        var text = column.Name;
                        if (pdViewColumn.MeasureUnitForView?.Group is not null)
                        {
                            text += ", " + pdViewColumn.MeasureUnitForView.Name;
                        }
                        activeDataFields.Add(new Tuple<string, PollDataViewColumnCurrent>(text, pdViewColumn));
                    }
                }
                foreach (var pdViewColumn in pdViewColumnsFoUnique)
                {
                    for (var i = 1; i < table.Rows.Count; i++)
                    {
                        if (!Equals(table.Rows[i][pdViewColumn.DataColumn], table.Rows[i - 1][pdViewColumn.DataColumn]))
                        {
                            var rowCellInfo = table.Rows[i].Field<PollDataViewRow>(columnRowInfo);
                            if (rowCellInfo == null)
                            {
                                rowCellInfo = new PollDataViewRow();
                                table.Rows[i][columnRowInfo] = rowCellInfo;
                            }

                            if (!rowCellInfo.Cells.TryGetValue(pdViewColumn.DataColumn.ColumnName, out var rowInfo))
                            {
                                rowInfo = new PollDataViewRowCell();
                                rowInfo.Column = pdViewColumn.DataColumn;
                                rowInfo.Error = ErrorEnum.Ok;

                                rowCellInfo.Cells.Add(rowInfo.Column.ColumnName, rowInfo);
                            }
                            rowInfo.Warning = true;
                            rowInfo.WarningText = "Значение параметра изменилось";
                        }
                    }
                }
            }
            else
            {
                // Other data types show every column under its DataColumn caption.
                activeDataFields = pdViewColumnsFoUnique.Select(it => new Tuple<string, PollDataViewColumnCurrent>(it.DataColumn.Caption, it)).ToList();
            }

            //колонки
            if (GetSelectedTypeVisualization() == PollDataTypeVisualization.Table)
            {
                // The time column is added first so it leads the view.
                var bandedColumn = new BandedGridColumn();
                bandedColumn.FieldName = ReportHelper.TimeFieldName;
                bandedColumn.Caption = "Дата и время";
                gridView.Columns.Add(bandedColumn);

                foreach (var entry in activeDataFields)
                {
                    var column = new BandedGridColumn();
                    column.FieldName = entry.Item2.DataColumn.ColumnName;
                    column.Caption = entry.Item1;
                    // The tag lets the tooltip handler reach the parameter behind a column.
                    column.Tag = entry.Item2;
                    gridView.Columns.Add(column);
                }

                //применяем данные              
                grid.DataSource = table;

                //конфигурируем объединенные колонки
                gridView.OptionsView.ShowBands = false;
                // Two bands with hidden headers: a left-fixed one for the time column and one for
                // all data columns; a band becomes visible only once a column is placed in it.
                var bandFirst = gridView.Bands.AddBand("");
                bandFirst.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
                var bandSecond = gridView.Bands.AddBand("");
                foreach (var band in gridView.Bands)
                {
                    band.Visible = false; //по умолчанию скрываем все группы
                    band.AppearanceHeader.Options.UseTextOptions = true;
                    band.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
                }
                foreach (var column in gridView.Columns)
                {
                    Type type = null;
                    if (column.FieldName == ReportHelper.TimeFieldName)
                    {
                        type = typeof(DateTime);
                        // Newest poll times appear first.
                        column.SortMode = ColumnSortMode.Value;
                        column.SortOrder = ColumnSortOrder.Descending;
                        bandFirst.Columns.Add(column);
                        bandFirst.Visible = true;
                    }
                    else
                    {
                        type = column.ColumnType;
                        bandSecond.Columns.Add(column);
                        bandSecond.Visible = true;
                    }
                    TypeCode typeCode;
                    // Nullable columns are classified by their underlying type.
                    if (type.IsGenericType && type.FullName.StartsWith("System.Nullable"))
                    {
                        typeCode = Type.GetTypeCode(type.GetGenericArguments()[0]);
                    }
                    else
                    {
                        typeCode = Type.GetTypeCode(type);
                    }
                    // Numbers show up to three decimals (12.34567 as 12.346, 5 as 5) and DateTimes
                    // use dateFormat; other simple types keep default formatting.
                    if (typeCode != TypeCode.Object) //для не объектов
                    {
                        switch (typeCode)
                        {
                            case TypeCode.Decimal:
                            case TypeCode.Double:
                                column.DisplayFormat.FormatType = FormatType.Numeric;
                                column.DisplayFormat.FormatString = "0.###";
                                column.ColumnEdit = repositoryDouble;
                                break;
                            case TypeCode.DateTime:
                                column.DisplayFormat.FormatType = FormatType.DateTime;
                                column.DisplayFormat.FormatString = dateFormat;
                                column.ColumnEdit = repositoryDateTime;
                                break;
                        }
                    }
                    else
                    {
                        // Object-typed values implementing IBitNumberProvider get a custom bit
                        // number formatter.
                        if (type.IsAssignableTo(typeof(IBitNumberProvider)))
                        {
                            column.DisplayFormat.FormatType = FormatType.Custom;
                            column.DisplayFormat.Format = new BitNumberFormatter();
                        }
                    }
                    column.Visible = true;
                }
            }
            //грид
            else if (GetSelectedTypeVisualization() == PollDataTypeVisualization.VTable)
            {
                // The vertical grid gets the same formatting as the grid, with the time row fixed
                // at the top and sorted descending.
                var timeRow = new EditorRow(ReportHelper.TimeFieldName);
                timeRow.Properties.Caption = "Дата и время";
                vGridControl.Rows.Add(timeRow);

                foreach (var entry in activeDataFields)
                {
                    var row = new EditorRow(entry.Item2.DataColumn.ColumnName);
                    row.Properties.Caption = entry.Item1;
                    row.Tag = entry.Item2;
                    vGridControl.Rows.Add(row);
                }

                vGridControl.DataSource = table;

                foreach (EditorRow row in vGridControl.Rows)
                {
                    Type type = null;
                    if (row.Properties.FieldName == ReportHelper.TimeFieldName)
                    {
                        type = typeof(DateTime);
                        row.Properties.SortOrder = ColumnSortOrder.Descending;
                        row.Fixed = DevExpress.XtraVerticalGrid.Rows.FixedStyle.Top;
                    }
                    else
                    {
                        type = row.Properties.RowType;
                    }

                    TypeCode typeCode;
                    if (type.IsGenericType && type.FullName.StartsWith("System.Nullable"))
                    {
                        typeCode = Type.GetTypeCode(type.GetGenericArguments()[0]);
                    }
                    else
                    {
                        typeCode = Type.GetTypeCode(type);
                    }
                    if (typeCode != TypeCode.Object) //для не объектов
                    {
                        switch (typeCode)
                        {
                            case TypeCode.Decimal:
                            case TypeCode.Double:
                                row.Properties.DisplayFormat.FormatType = FormatType.Numeric;
                                row.Properties.DisplayFormat.FormatString = "0.###";
                                row.Properties.RowEdit = repositoryDouble;
                                break;
                            case TypeCode.DateTime:
                                row.Properties.DisplayFormat.FormatType = FormatType.DateTime;
                                row.Properties.DisplayFormat.FormatString = dateFormat;
                                row.Properties.RowEdit = repositoryDateTime;
                                break;
                        }
                    }
                    else
                    {
                        if (type.IsAssignableTo(typeof(IBitNumberProvider)))
                        {
                            row.Properties.DisplayFormat.FormatType = FormatType.Custom;
                            row.Properties.DisplayFormat.Format = new BitNumberFormatter();
                        }
                    }

                    row.Visible = true;
                    row.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
                }
                // Focuses the first record when there is one.
                if (vGridControl.RecordCount > 0)
                {
                    vGridControl.FocusedRecord = 0;
                }
            }
            //chart
            else
            {
                // One line series per numeric column; string and DateTime columns cannot be
                // plotted and are skipped.
                foreach (var entry in activeDataFields)
                {
                    if (entry.Item2.DataColumn.DataType == typeof(string) ||
                        entry.Item2.DataColumn.DataType == typeof(DateTime))
                    {
                        continue;
                    }


                    Series series = new Series(entry.Item1, ViewType.Line);
                    series.DataSource = table;
                    series.ArgumentScaleType = ScaleType.DateTime;
                    series.ArgumentDataMember = ReportHelper.TimeFieldName;
                    series.ValueScaleType = ScaleType.Numerical;
                    series.ValueDataMembers.AddRange(new string[] { entry.Item2.DataColumn.ColumnName });
                    chart.Series.Add(series);

                }

                // Data-less series tagged "All" whose legend check box toggles every data series;
                // FillLegend and chart_LegendItemChecked skip series with a tag.
                Series seriesAll = new Series("Показать/скрыть все", ViewType.Line);
                seriesAll.Tag = "All";
                chart.Series.Add(seriesAll);

                // The cast expects the XY diagram created for the line series added above; zooming
                // and scrolling are enabled on the value axis and by mouse.
                XYDiagram diagram = (XYDiagram)chart.Diagram;
                diagram.EnableAxisYZooming = true;
                diagram.EnableAxisYScrolling = true;
                diagram.ZoomingOptions.UseMouseWheel = true;
                diagram.ScrollingOptions.UseMouse = true;
                diagram.ScrollingOptions.UseScrollBars = true;
                // Crosshair group header shows the argument as date and time to the minute.
                chart.CrosshairOptions.GroupHeaderPattern = "{A:dd.MM.yy HH:mm}";
                diagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Minute;
                diagram.AxisX.WholeRange.AlwaysShowZeroLevel = false;
                diagram.AxisY.WholeRange.Auto = true;
                diagram.AxisY.WholeRange.AlwaysShowZeroLevel = false;

                // Runs after all series are added, because it counts them.
                FillLegend();
            }

            // Reached only when the whole build succeeds; earlier returns keep their own status
            // message.
            BarItemStatus.Caption = "Готово";
        }


        /// <summary>
        /// Обновить таблицу.
        /// </summary>
        private void barItemRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Refresh button (F5) rebuilds everything from the current editor values.
            FillData();
        }

        /// <summary>
        /// Событие базы данных (обрабатываем только нужные события).
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Events may arrive on another thread; they are re-posted asynchronously to the UI
            // thread before any control or field is touched.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), new object[] { sender, args });
                return;
            }

            // Only events for this form's equipment Id matter: an update reloads it in Session and
            // refreshes the title, a removal closes the form.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                if ((args.EventType == DataEventTypeEnum.Update) && (args.Id == Equip.Id))
                {
                    Equip = Session.GetObjectByKey<SpDef.DbEquip>(args.Id, true);
                    SetText();
                }
                if ((args.EventType == DataEventTypeEnum.Remove) && (args.Id == Equip.Id))
                {
                    Close();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                // Scheme events count only when the form was opened on a scheme; an update
                // re-resolves the equipment and closes the form when it is gone or its type is
                // unknown.
                if (MeasureScheme != null)
                {
                    if ((args.EventType == DataEventTypeEnum.Update) && (args.Id == MeasureScheme.Id))
                    {
                        MeasureScheme = Session.GetObjectByKey<SpDef.DbMeasureScheme>(args.Id, true);
                        Equip = MeasureScheme.NodeEquipId?.EquipId;
                        if (Equip is null || EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code) == null)
                        {
                            Close();
                        }
                        SetText();
                    }
                    if ((args.EventType == DataEventTypeEnum.Remove) && (args.Id == MeasureScheme.Id))
                    {
                        Close();
                    }
                }
            }
        }

        private void barItemArchiveType_EditValueChanged(object sender, EventArgs e)
        {
            // Ignored while OnLoadData is still setting editors. Afterwards the date formats and
            // visualization choices follow the new data type, but no data is loaded until refresh.
            if (!IsDataLoaded)
            {
                return;
            }
            UpdateDateTimeEditors();
            UpdateEditTypeVisualization();
        }

        /// <summary>
        /// Falls back to Pressure when nothing or a value of another type is selected.
        /// </summary>
        private MeasureUnitGroupTypeEnum GetSelectedUnitGroupVisualization()
        {
            if (barEditParamVisible.EditValue == null || barEditParamVisible.EditValue.GetType() != typeof(MeasureUnitGroupTypeEnum))
            {
                return MeasureUnitGroupTypeEnum.Pressure;
            }

            return (MeasureUnitGroupTypeEnum)barEditParamVisible.EditValue;
        }

        /// <summary>
        /// Rebuilds the visualization list for the selected data type and selects Table, or VTable
        /// for the equipment parameter base. Example: Integral offers Table and Chart,
        /// CurrentEvents offers Table and VTable, CurrentValues offers all three. Setting EditValue
        /// fires barEditTypeVisualization_EditValueChanged.
        /// </summary>
        private void UpdateEditTypeVisualization()
        {
            repositoryTypeVisualization.Items.Clear();
            var selected = PollDataTypeVisualization.Table;
            var viewTypeTo = GetSelectedPollDataType();
            if (viewTypeTo == PollDataTypeEnum.CurrentEquipBase)
            {
                selected = PollDataTypeVisualization.VTable;
            }

            List<PollDataTypeVisualization> visualizarion = new List<PollDataTypeVisualization>();
            switch (viewTypeTo)
            {
                case PollDataTypeEnum.Regular:
                case PollDataTypeEnum.Integral:
                case PollDataTypeEnum.ServiceHistory:
                    visualizarion.Add(PollDataTypeVisualization.Table);
                    visualizarion.Add(PollDataTypeVisualization.Chart);
                    break;
                case PollDataTypeEnum.CurrentEvents:
                case PollDataTypeEnum.CurrentSettings:
                case PollDataTypeEnum.CurrentEquipBase:
                    visualizarion.Add(PollDataTypeVisualization.Table);
                    visualizarion.Add(PollDataTypeVisualization.VTable);
                    break;
                default:
                    visualizarion.Add(PollDataTypeVisualization.Table);
                    visualizarion.Add(PollDataTypeVisualization.VTable);
                    visualizarion.Add(PollDataTypeVisualization.Chart);
                    break;
            }


            visualizarion.ForEach(it => repositoryTypeVisualization.Items.Add(new ImageComboBoxItem(it.GetDescription(), it)));
            barEditTypeVisualization.EditValue = selected;
        }

        private PollDataTypeVisualization GetSelectedTypeVisualization()
        {
            // Falls back to Table when nothing valid is selected.
            if (barEditTypeVisualization.EditValue == null || barEditTypeVisualization.EditValue.GetType() != typeof(PollDataTypeVisualization))
            {
                return PollDataTypeVisualization.Table;
            }
            return (PollDataTypeVisualization)barEditTypeVisualization.EditValue;
        }

        /// <summary>
        /// Текущий вид данных.
        /// </summary>
        private PollDataTypeEnum GetSelectedPollDataType()
        {
            // Unknown when nothing or a value of another type is selected; callers treat it as
            // nothing to show.
            if(barItemArchiveType.EditValue == null || barItemArchiveType.EditValue.GetType() != typeof(PollDataTypeEnum))
            {
                return PollDataTypeEnum.Unknown;
            }
            return (PollDataTypeEnum)barItemArchiveType.EditValue;
        }

        /// <summary>
        /// Текущий исходный вид.
        /// </summary>
        private PollDataViewTypeEnum GetSelectedViewTypeFrom()
        {
            // Debug builds use the editor, or Unknown when it is empty; other builds use Present
            // without a scheme and MeasureScheme with one.
            if (VspGlobal.IsDebug)
            {
                if (barItemSource.EditValue is PollDataViewTypeEnum format)
                {
                    return format;
                }
                else
                {
                    return PollDataViewTypeEnum.Unknown;
                }
            }

            if (MeasureScheme is null)
            {
                return PollDataViewTypeEnum.Present;
            }
            else
            {
                return PollDataViewTypeEnum.MeasureScheme;
            }
        }

        /// <summary>
        /// Текущий конечный вид.
        /// </summary>
        private PollDataViewTypeEnum GetSelectedViewTypeTo()
        {
            // Debug builds use the editor, or Unknown when it is empty; other builds use View
            // without a scheme and MeasureScheme with one.
            if (VspGlobal.IsDebug)
            {
                if (barItemView.EditValue is PollDataViewTypeEnum format)
                {
                    return format;
                }
                else
                {
                    return PollDataViewTypeEnum.Unknown;
                }
            }

            if (MeasureScheme is null)
            {
                return PollDataViewTypeEnum.View;
            }
            else
            {
                return PollDataViewTypeEnum.MeasureScheme;
            }
        }

        private void UpdateDateTimeEditors()
        {
            // Current data types keep the format for an empty span; archive types take it from
            // their table's span.
            var displayFormat = ArchiveTimeSpan.Empty.GetDateTimeFormatEdit();

            var viewTypeTo = GetSelectedPollDataType();
            if (viewTypeTo == PollDataTypeEnum.Unknown)
            {
                return;
            }

            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
            if (equipType != null && viewTypeTo.HasAnyArchive())
            {
                var table = equipType.FindArchiveTable(viewTypeTo.GetArchiveType());
                if (table != null)
                {
                    var span = table.Span;
                    if (span == ArchiveTimeSpan.Empty)
                    {
                        // When the table defines no fixed span, it is derived from the equipment's
                        // latest settings; the null cast selects the overload taking a
                        // TableParamInfo.
                        span = equipType.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(Equip), table, (TableParamInfo?)null);
                    }
                    displayFormat = span.GetDateTimeFormatEdit();
                }
            }

            //диапазон для архивного диапазона
            repositoryDateStart.BeginUpdate();
            // Start and end editors get the same format for editing and display, applied inside an
            // update block.
            VspFormCommonHelper.SetDateTimeFormat(repositoryDateStart, displayFormat, displayFormat);
            repositoryDateStart.EndUpdate();

            repositoryDateEnd.BeginUpdate();
            VspFormCommonHelper.SetDateTimeFormat(repositoryDateEnd, displayFormat, displayFormat);
            repositoryDateEnd.EndUpdate();
        }

        /// <summary>
        /// Событие перед печатью.
        /// </summary>
        private void vspPrintHelper1_BeforeExport(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Builds the export header and file name from the current selection; any missing
            // piece, or any exception, cancels the export.
            var viewTypeTo = GetSelectedPollDataType();
            if (viewTypeTo == PollDataTypeEnum.Unknown)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Reads through DataSession, so at least one FillData must have created it.
                var equip = DataSession.SessionSpDef.GetObjectByKey<SpDef.DbEquip>(Equip.Id);
                if (MeasureScheme != null)
                {
                    var measureScheme = DataSession.SessionSpDef.GetObjectByKey<SpDef.DbMeasureScheme>(MeasureScheme.Id);
                }

                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipType is null)
                {
                    e.Cancel = true;
                    return;
                }

                var reportHeader = GetObjectName() + ", ";
                if (viewTypeTo.HasAnyArchive())
                {
                    var archiveType = viewTypeTo.GetArchiveType();
                    var archiveTable = equipType.FindArchiveTable(archiveType);
                    if (archiveTable is null)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // The latest settings (or null when none exist) determine the archive span and
                    // contract time.
                    var equipSettings = EquipSettingsInfo.LoadEquipSettings(equip);
                    var archiveSpan = equipType.GetTableSpan(equipSettings.LastOrDefault(), archiveTable);
                    if (archiveSpan == ArchiveTimeSpan.Empty)
                    {
                        e.Cancel = true;
                        return;
                    }

                    var archiveTableBag = new TableInfoBag(archiveTable, archiveSpan);
                    var contractTime = equipType.GetTableContractTime(equipSettings.LastOrDefault(), archiveTableBag);

                    // Start and end are turned into a period of the selected archive type and then
                    // into the archive timestamp interval; no interval cancels the export.
                    var reportPeriodData = ReportPeriodData.FromParameters(null, archiveType, ReportPeriodTypeEnum.Day, (DateTime)barItemDateStart.EditValue, (DateTime)barItemDateEnd.EditValue);
                    var period = ReportViewHelper.GetArchiveTimeStampInterval(contractTime, reportPeriodData.TimeStart, reportPeriodData.TimeEnd);
                    if (period is null)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Header and file name read "<object name>, <archive type> (<period>)".
                    reportHeader += viewTypeTo.GetArchiveType().GetDescription() + " (" + period.ToString() + ")";
                }
                else if (viewTypeTo.HasAnyCurrent())
                {
                    // Current data types show the type and the selected start and end at minute
                    // accuracy.
                    reportHeader += viewTypeTo.GetDescription() + " (" + ((DateTime)barItemDateStart.EditValue).ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat) + " - " +
                                                                    ((DateTime)barItemDateEnd.EditValue).ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat) + ")";
                }

                vspPrintHelper1.ExportFileName = reportHeader;
                vspPrintHelper1.ReportHeader = reportHeader;
                // Holding Ctrl when the export starts clears the XLSX number format for doubles;
                // otherwise "0.0##" is restored.
                repositoryDouble.XlsxFormatString = Control.ModifierKeys == Keys.Control ? "" : "0.0##";
            }
            catch
            {
                e.Cancel = true;
            }
        }

        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // A tooltip already supplied by another source is left untouched.
            if (e.Info != null)
            {
                return;
            }

            if (e.SelectedControl == grid)
            {
                var hit = gridView.CalcHitInfo(e.ControlMousePosition);
                // Header hits show tooltips built from the column tag: archive field, scheme
                // field, or current parameter.
                if (hit.InColumn && hit.Column != null && hit.Column.Tag != null)
                {
                    if (hit.Column.Tag is TableFieldInfo)
                    {
                        var fieldInfo = (TableFieldInfo)hit.Column.Tag;
                        if (fieldInfo.MeasureParam != null)
                        {
                            var text = new StringBuilder();
                            if (fieldInfo.MeasureParam.Channel != null)
                            {
                                text.Append(fieldInfo.MeasureParam.Channel.ToString());
                            }
                            if (text.Length > 0)
                            {
                                text.Append(" - ");
                            }
                            text.Append(fieldInfo.MeasureParam.Description ?? fieldInfo.Name);
                            // Field names ending in "_Total" get the integral value note.
                            if (fieldInfo.Name.EndsWith("_Total"))
                            {
                                text.Append(" - Интегральное значение");
                            }
                            e.Info = new ToolTipControlInfo(hit.Column.Tag, text.ToString());
                            return;
                        }
                    }
                    else if (hit.Column.Tag is SchemeFieldInfo)
                    {
                        var fieldInfo = (SchemeFieldInfo)hit.Column.Tag;
                        var text = new StringBuilder();
                        if (fieldInfo.SchemeParam.ChannelKey != null)
                        {
                            text.Append(fieldInfo.SchemeParam.ChannelKey.Name);
                        }
                        if (text.Length > 0)
                        {
                            text.Append(" - ");
                        }
                        text.Append(fieldInfo.SchemeParam.CommonParam.Description);
                        if (fieldInfo.IsTotal)
                        {
                            text.Append(" - Интегральное значение");
                        }
                        e.Info = new ToolTipControlInfo(hit.Column.Tag, text.ToString());
                        return;
                    }
                    else if (hit.Column.Tag is PollDataViewColumnCurrent current_col && current_col.DbEquipTypeParam != null && hit.Column.Caption != current_col.DbEquipTypeParam.Name)
                    {
                        // The caption differs from the parameter name when a set parameter name,
                        // channel or unit suffix was used, so the full name is shown.
                        e.Info = new ToolTipControlInfo(current_col.DbEquipTypeParam.Name, current_col.DbEquipTypeParam.Name);
                        return;
                    }
                }
                else if (hit.InRow && hit.RowHandle != GridControl.AutoFilterRowHandle && hit.RowHandle >= 0 && hit.Column != null)
                {
                    // Cell hits are classified by column type; the first match that produces text
                    // returns.
                    if (hit.Column.ColumnType == typeof(EquipEventBitNumberGroup))
                    {
                        var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as EquipEventBitNumberGroup;
                        if (value != null && value.BitNumbers.NumberCount > 0)
                        {
                            e.Info = new ToolTipControlInfo(value, EquipTypeInfo.GetHint(value));
                            return;
                        }
                    }
                    else if (hit.Column.ColumnType == typeof(EquipEventBitNumberGroupCollection))
                    {
                        var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as EquipEventBitNumberGroupCollection;
                        if (value != null)
                        {
                            var infoSb = new StringBuilder();
                            var groups = value.Groups.Where(it => it != null);
                            foreach (var it in groups)
                            {
                                foreach (var num in it.BitNumbers.GetNumbers())
                                {
                                    string numHint = null;
                                    string valueHint = null;

                                    // With one group only the bit number is shown; with several it
                                    // is prefixed by the group name as "group:number".
                                    if (value.Groups.Count == 1)
                                    {
                                        numHint = String.Format("{0}", BitNumberArray.NumToString(num, it.Style));
                                    }
                                    else
                                    {
                                        numHint = String.Format("{0}:{1}", it.EquipEventGroup.Name, BitNumberArray.NumToString(num, it.Style));
                                    }

                                    EquipEvent equipEvent;
                                    if (it.EquipEventGroup.EquipEvents.TryGetValue(num, out equipEvent))
                                    {
                                        valueHint = equipEvent.Name;
                                    }
                                    else
                                    {
                                        valueHint = "<Нет описания>";
                                    }

                                    if (infoSb.Length > 0)
                                    {
                                        infoSb.AppendLine();
                                    }
                                    infoSb.AppendFormat("{0} - {1}", numHint, valueHint);
                                }
                            }
                            if (infoSb.Length > 0)
                            {
                                e.Info = new ToolTipControlInfo(value, infoSb.ToString());
                                return;
                            }
                        }
                    }
                    else if (hit.Column.ColumnType == typeof(BitNumberGroupCollection))
                    {
                        var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as BitNumberGroupCollection;
                        if (value != null)
                        {
                            var infoSb = new StringBuilder();
                            // Event names come from the equipment type's event group with the same
                            // name; without one, numbers use the Binary style and have no
                            // description.
                            var equipInfo = Equip != null && Equip.EquipTypeId.Code != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code) : null;
                            EquipEventGroup equipEvents;
                            foreach (var it in value.Groups)
                            {
                                if (equipInfo != null)
                                {
                                    equipInfo.EquipEventGroups.TryGetValue(it.Name, out equipEvents);
                                }
                                else
                                {
                                    equipEvents = null;
                                }

                                foreach (var num in it.BitNumbers.GetNumbers())
                                {
                                    string numHint = null;
                                    string valueHint = null;

                                    var style = equipEvents != null ? equipEvents.NumberStyle : BitNumberStyleEnum.Binary;

                                    if (value.Groups.Count == 1)
                                    {
                                        numHint = String.Format("{0}", BitNumberArray.NumToString(num, style));
                                    }
                                    else
                                    {
                                        numHint = String.Format("{0}:{1}", it.Name, BitNumberArray.NumToString(num, style));
                                    }

                                    EquipEvent equipEvent;
                                    if (equipEvents != null && equipEvents.EquipEvents.TryGetValue(num, out equipEvent))
                                    {
                                        valueHint = equipEvent.Name;
                                    }
                                    else
                                    {
                                        valueHint = "<Нет описания>";
                                    }

                                    if (infoSb.Length > 0)
                                    {
                                        infoSb.AppendLine();
                                    }
                                    infoSb.AppendFormat("{0} - {1}", numHint, valueHint);
                                }
                            }
                            if (infoSb.Length > 0)
                            {
                                e.Info = new ToolTipControlInfo(value, infoSb.ToString());
                                return;
                            }
                        }
                    }
                    else if (hit.Column.ColumnType == typeof(MeasureSchemeEventCollection))
                    {
                        var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as MeasureSchemeEventCollection;
                        if (value != null && value.Events.Count > 0)
                        {
                            // One line per event, ordered by event type, as "type code - text".
                            var infoStr = String.Join("\r\n", value.Events.OrderBy(it => it.CommonEvent.Type).Select(it => String.Format("{0} - {1}", (int)it.CommonEvent.Type, it)));
                            e.Info = new ToolTipControlInfo(value, infoStr);
                            return;
                        }
                    }
                    else
                    {
                        //обрабатываем параметры текущих событий и измерений
                        if (hit.Column.Tag is PollDataViewColumnCurrent column
                            && column.DbEquipTypeParam is not null
                            && Equip is not null
                            && Equip.EquipTypeId.Code is int equipTypeCode)
                        {
                            // Status-word parameters decode the cell value into event bits of the
                            // parameter's event group. The tooltip object "field:row" keeps cells
                            // distinct, and the handler returns even when no bit is set, so no
                            // error tooltip follows for that cell.
                            var equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
                            if (equipInfo != null)
                            {
                                var measureParam = equipInfo.FindMeasureParam(column.DbEquipTypeParam.Id);
                                if (measureParam?.EventGroup != null && measureParam.StatusWordFormatCurrent != StatusWordFormatEnum.NotDefined)
                                {
                                    object value = gridView.GetRowCellValue(hit.RowHandle, hit.Column);
                                    if (value != null && value != DBNull.Value)
                                    {
                                        EquipEventBitNumberGroup equipEvents = equipInfo.GetEquipGroupValues(measureParam.EventGroup, value, isCurrentValue: true, measureParam.StatusWordFormatCurrent);
                                        if (equipEvents != null && equipEvents.BitNumbers.NumberCount > 0)
                                        {
                                            e.Info = new ToolTipControlInfo();
                                            e.Info.Object = String.Format("{0}:{1}", hit.Column.FieldName, hit.RowHandle);
                                            e.Info.Text = EquipTypeInfo.GetHint(equipEvents);
                                        }
                                        return;
                                    }
                                }
                            }
                        }

                        if (hit.Column.ColumnType == typeof(MeasureSchemeOnOffRecordCollection))
                        {
                            var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as MeasureSchemeOnOffRecordCollection;
                            if (value != null)
                            {
                                var text = value.GetDescription();
                                if (!text.IsNullOrWhiteSpace())
                                {
                                    e.Info = new ToolTipControlInfo(value, text);
                                    return;
                                }
                            }
                        }
                        else if (hit.Column.ColumnType == typeof(MeasureSchemeCommercialApprovalAbsenceRecordCollection))
                        {
                            var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as MeasureSchemeCommercialApprovalAbsenceRecordCollection;
                            if (value != null)
                            {
                                var text = value.GetDescription();
                                if (!text.IsNullOrWhiteSpace())
                                {
                                    e.Info = new ToolTipControlInfo(value, text);
                                    return;
                                }
                            }
                        }
                        else if (hit.Column.ColumnType == typeof(BitNumberGroup))
                        {
                            // Only the invalid-data object column gets per-bit descriptions.
                            if (hit.Column.FieldName == DbArchiveMeasureScheme.StoreFields.InvalidData + "_Object")
                            {
                                var value = gridView.GetRowCellValue(hit.RowHandle, hit.Column) as BitNumberGroup;
                                if (value != null)
                                {
                                    var infoSb = new StringBuilder();

                                    foreach (var it in value.BitNumbers.GetNumbers())
                                    {
                                        if (infoSb.Length > 0)
                                        {
                                            infoSb.AppendLine();
                                        }
                                        infoSb.AppendFormat("{0} - {1}", BitNumberArray.NumToString(it, value.Style), InvalidDataHelper.GetDescription(it));
                                    }

                                    e.Info = new ToolTipControlInfo(value, infoSb.ToString());
                                    return;
                                }
                            }
                        }
                        else if (table != null && columnRowInfo != null)
                        {
                            //cтоит отдельная обработка for columnRowInfo
                            string infoStr = String.Empty;
                            // Row info is looked up by data source index because the view is
                            // sorted newest first and its row handles differ from table order; an
                            // error takes precedence over a warning.
                            var rowCellInfo = GetRowCellInfo(gridView.GetDataSourceRowIndex(hit.RowHandle), hit.Column.FieldName);
                            if (rowCellInfo != null)
                            {
                                if (rowCellInfo.Error > 0)
                                {
                                    infoStr = String.Format("Ошибка {0}: {1}", (int)rowCellInfo.Error, rowCellInfo.Error.GetDescription());
                                    e.Info = new ToolTipControlInfo(rowCellInfo, infoStr.ToString());
                                    return;
                                }
                                else if (rowCellInfo.Warning)
                                {
                                    if (!rowCellInfo.WarningText.IsNullOrWhiteSpace())
                                    {
                                        infoStr = String.Format("{0}", rowCellInfo.WarningText);
                                        e.Info = new ToolTipControlInfo(rowCellInfo, infoStr.ToString());
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (e.SelectedControl == vGridControl)
            {
                // Header hits show the data column caption when the row caption differs, as with
                // the equipment parameter base names.
                var hit = vGridControl.CalcHitInfo(e.ControlMousePosition);
                if (hit.HitInfoType == DevExpress.XtraVerticalGrid.HitInfoTypeEnum.HeaderCell && hit.Row != null)
                {
                    if (hit.Row.Tag is PollDataViewColumnCurrent current && current.DbEquipTypeParam != null && hit.Row.Properties.Caption != current.DataColumn.Caption)
                    {
                        e.Info = new ToolTipControlInfo(current.DataColumn.Caption, current.DataColumn.Caption);
                        return;
                    }
                }
                else if (hit.HitInfoType == DevExpress.XtraVerticalGrid.HitInfoTypeEnum.ValueCell)
                {
                    if (hit.RecordIndex >= 0 && hit.Row != null)
                    {
                        if (hit.Row.Tag is PollDataViewColumnCurrent current && current.DbEquipTypeParam is not null)
                        {
                            var equip = Equip;
                            if (equip is not null)
                            {
                                var equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
                                if (equipInfo != null)
                                {
                                    var measureParam = equipInfo.FindMeasureParam(current.DbEquipTypeParam.Id);
                                    if (measureParam?.EventGroup != null && measureParam.StatusWordFormatCurrent != StatusWordFormatEnum.NotDefined)
                                    {
                                        // Same status-word decoding as in the grid; the row info
                                        // check below runs afterwards and replaces this tooltip
                                        // when the cell has an error or warning.
                                        object value = vGridControl.GetCellValue(hit.Row, hit.RecordIndex);
                                        if (value != null && value != DBNull.Value)
                                        {
                                            EquipEventBitNumberGroup equipEvents = equipInfo.GetEquipGroupValues(measureParam.EventGroup, value, isCurrentValue: true, measureParam.StatusWordFormatCurrent);
                                            if (equipEvents != null && equipEvents.BitNumbers.NumberCount > 0)
                                            {
                                                e.Info = new ToolTipControlInfo();
                                                e.Info.Object = String.Format("{0}:{1}", hit.Row.Properties.FieldName, hit.RecordIndex);
                                                e.Info.Text = EquipTypeInfo.GetHint(equipEvents);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (table != null && columnRowInfo != null)
                        {
                            //cтоит отдельная обработка for columnRowInfo
                            string infoStr = String.Empty;
                            var rowCellInfo = GetRowCellInfo(vGridControl.GetDataSourceRecordIndex(hit.RecordIndex), hit.Row.Properties.FieldName);
                            if (rowCellInfo != null)
                            {
                                if (rowCellInfo.Error > 0)
                                {
                                    infoStr = String.Format("Ошибка {0}: {1}", (int)rowCellInfo.Error, rowCellInfo.Error.GetDescription());
                                    e.Info = new ToolTipControlInfo(rowCellInfo, infoStr.ToString());
                                    return;
                                }
                                else if (rowCellInfo.Warning)
                                {
                                    if (!rowCellInfo.WarningText.IsNullOrWhiteSpace())
                                    {
                                        infoStr = String.Format("{0}", rowCellInfo.WarningText);
                                        e.Info = new ToolTipControlInfo(rowCellInfo, infoStr.ToString());
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The scheme name takes priority over the equipment name; with neither the result is
        /// empty.
        /// </summary>
        private string GetObjectName()
        {
            if (MeasureScheme is null)
            {
                if (Equip is null)
                {
                    return String.Empty;
                }
                else
                {
                    return Equip.FullName;
                }
            }
            else
            {
                return MeasureScheme.FullName;
            }
        }

        private void SetText()
        {
            // Called on load, on every current-data fill and after equipment or scheme updates.
            Text = "Собранные данные - " + GetObjectName();
        }

        /// <summary>
        /// Keys and value types match those read in OnLoadData, so saved units are restored there.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            FormConfiguration.SetSettingValue("HideEmptyFields", archiveViewSettings.HideEmptyFields);
            FormConfiguration.SetSettingValue("HideDeltaFields", archiveViewSettings.HideDeltaFields);
            FormConfiguration.SetSettingValue("HideTotalFields", archiveViewSettings.HideTotalFields);
            FormConfiguration.SetSettingValue("ConvertValueDisplayText", archiveViewSettings.ConvertValueDisplayText);

            foreach (var entry in archiveViewSettings.MeasureUnits)
            {
                FormConfiguration.SetSettingValue<MeasureUnitTypeEnum>(String.Format("UnitGroup_{0}", entry.Key.ToString()), entry.Value.Type);
            }
        }

        /// <summary>
        /// Returns the stored error or warning for a cell, or null when there is no table or row
        /// info column, the index is out of range, the row has no info or the field has no entry.
        /// The index must be a data source row, not a view handle.
        /// </summary>
        private PollDataViewRowCell GetRowCellInfo(int dataSourceRowIndex, string fieldName)
        {
            if (table != null && columnRowInfo != null && dataSourceRowIndex >= 0 && dataSourceRowIndex < table.Rows.Count)
            {
                var row = table.Rows[dataSourceRowIndex];
                if (row != null && !row.IsNull(columnRowInfo))
                {
                    var cellInfo = (PollDataViewRow)row[columnRowInfo];
                    if (cellInfo != null && cellInfo.Cells.TryGetValue(fieldName, out PollDataViewRowCell rowInfo))
                    {
                        return rowInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Error cells in the grid get a red corner 5 pixels wide at the top left.
        /// </summary>
        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var rowInfo = GetRowCellInfo(gridView.GetDataSourceRowIndex(e.RowHandle), e.Column.FieldName);
            if (rowInfo != null && rowInfo.Error != ErrorEnum.Ok)
            {
                var corner = CellCornerPositionEnum.TopLeft;
                var wight = 5;
                var color = CellCornerHelper.ColorRed;
                CellCornerHelper.DrawCorner(corner, e.Cache, e.Bounds, color, wight);
            }
        }

        /// <summary>
        /// Проверяем, другое ли окно открыто.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            // Another form counts as the same window only when its show type matches and the base
            // comparison agrees.
            if (otherFormParams is null)
                throw new ArgumentNullException("OtherFormParams");

            return Params != null && otherFormParams.ShowType == Params.ShowType && base.OnIsSuch(otherFormParams);
        }

        private void barEditTypeVisualization_EditValueChanged(object sender, EventArgs e)
        {
            // The parameter group selector is shown only for a non-table visualization of a
            // measure scheme.
            if (GetSelectedTypeVisualization() == PollDataTypeVisualization.Table)
            {
                barEditParamVisible.Visibility = BarItemVisibility.Never;
                return;
            }
            if (MeasureScheme is null)
            {
                barEditParamVisible.Visibility = BarItemVisibility.Never;
                return;
            }
            barEditParamVisible.Visibility = BarItemVisibility.Always;
        }

        private void chart_LegendItemChecked(object sender, LegendItemCheckedEventArgs e)
        {
            int index;
            // Checking "All" applies its new state to every data series.
            if (e.CheckedElement.Tag != null)
                if (e.CheckedElement.Tag.ToString() == "All")
                {
                    foreach (Series s in chart.Series)
                        if (s.Tag == null)
                            s.CheckedInLegend = e.NewCheckState;
                }

            // Saves every data series state back by position; this relies on checkedLegend having
            // one entry per data series, as FillLegend ensures.
            index = 0;
            foreach (Series s in chart.Series)
                if (s.Tag == null)
                    checkedLegend[index++] = s.CheckedInLegend;
        }
        /// <summary>
        /// Cells with a warning, such as changed equipment base values, get an orange background.
        /// </summary>
        private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var rowInfo = GetRowCellInfo(gridView.GetDataSourceRowIndex(e.RowHandle), e.Column.FieldName);
            if (rowInfo != null && rowInfo.Warning)
            {
                e.Appearance.BackColor = Color.Orange;
                e.Appearance.Options.UseBackColor = true;
            }
        }
        /// <summary>
        /// Draws the cell normally first, adds a 7-pixel red corner for errors, then marks the
        /// event handled so the cell is not drawn again over the corner.
        /// </summary>
        private void vGridControl_CustomDrawRowValueCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventArgs e)
        {
            var rowInfo = GetRowCellInfo(vGridControl.GetDataSourceRecordIndex(e.RecordIndex), e.Row.Properties.FieldName);
            if (rowInfo != null && rowInfo.Error != ErrorEnum.Ok)
            {
                e.DefaultDraw();
                var corner = CellCornerPositionEnum.TopLeft;
                var wight = 7;
                var color = CellCornerHelper.ColorRed;
                CellCornerHelper.DrawCorner(corner, e.Cache, e.Bounds, color, wight);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Vertical grid cells with a warning get the same orange background as in the grid.
        /// </summary>
        private void vGridControl_RecordCellStyle(object sender, DevExpress.XtraVerticalGrid.Events.GetCustomRowCellStyleEventArgs e)
        {
            var rowInfo = GetRowCellInfo(vGridControl.GetDataSourceRecordIndex(e.RecordIndex), e.Row.Properties.FieldName);
            if (rowInfo != null && rowInfo.Warning)
            {
                e.Appearance.BackColor = Color.Orange;
                e.Appearance.Options.UseBackColor = true;
            }
        }
    }
}
