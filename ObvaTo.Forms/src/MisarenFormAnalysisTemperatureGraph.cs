/*
 * Shows an analysis of one measuring scheme's temperature graph over a chosen date range, as a
 * grid or as one of two charts. OnLoadData resolves the scheme in a fresh session, applies any
 * dates passed in the parameters, and calls UpdateData. UpdateData clears the views and loads the
 * analysis settings. It then has FillDataSource rebuild the shared DataSource list from the hourly
 * archive, and builds grid columns or chart series bound to that list. FillDataSource runs its
 * checks in a fixed order, and a failed check that throws UserException ends as a message in the
 * status bar. When IsAlritroTemperatureGraphFlagSet returns true, a previous period is also read
 * day by day, extra columns are shown, and ratings are computed over the whole list.
 */
using DevExpress.Data.Filtering;
using DevExpress.Printing;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Printing;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма "Анализ температурного графика"
    /// </summary>
    public partial class VspFormAnalysisTemperatureGraph : VspDataForm
    {
        /// <summary>
        /// Shared by the grid, every chart series and gridView_RowCellStyle. FillDataSource clears
        /// and refills this same instance instead of replacing it, so existing bindings keep
        /// pointing at the current rows.
        /// </summary>
        private List<TemperatureGraphAnalysisRowByDate> DataSource = new List<TemperatureGraphAnalysisRowByDate>();
        /// <summary>
        /// Holds the copy of the scheme from this form's DataSession and stays null until
        /// OnLoadData sets it. UpdateData, FillDataSource and SetText all dereference it, so they
        /// can only run after loading.
        /// </summary>
        private DbMeasureScheme MeasureScheme;

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormAnalysisTemperatureGraph()
        {
            // Creates every bar item and editor, so it has to run before the lines below set their
            // values.
            this.InitializeComponent();

            // The designer shows the tab headers; hiding them here leaves UpdateData, which picks
            // the page from the visualization type, as the only way to switch between table and
            // chart.
            this.pages.ShowTabHeader = DefaultBoolean.False;

            // The combo offers the enum values, and Table is preselected. Table is also what
            // GetSelectedTypeVisualization returns when the edit value is not an enum.
            this.repTypeVisualization.Items.AddEnum(typeof(ObvaTo.Data.Analysis.TypeVisualizationEnum));
            this.barItemTypeVisualization.EditValue = Data.Analysis.TypeVisualizationEnum.Table;

            // The default period runs from the same day one month back to today. For example, on
            // 15 April the start is 15 March and the end is 15 April; OnLoadData can replace both.
            this.barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
            this.barItemTimeEnd.EditValue = DateTime.Now.Date;

            // The default previous-period start is two months back. Its end is not stored anywhere
            // but is derived in FillDataSource from the current period's length.
            this.barDatePrev.EditValue = DateTime.Now.AddMonths(-2).Date;

            // Each of the three date editors gets the archive limits and minute precision.
            // FillDataSource keeps only the date part, so any time of day picked here is dropped.
            VspFormCommonHelper.SetArchiveTimeStampLimits(this.repositoryItemDateEdit1);
            VspFormCommonHelper.SetDateTimeFormat(this.repositoryItemDateEdit1, DateTimeAccuracyLevelEnum.Minute);

            VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeStart);
            VspFormCommonHelper.SetDateTimeFormat(this.repTimeStart, DateTimeAccuracyLevelEnum.Minute);

            VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeEnd);
            VspFormCommonHelper.SetDateTimeFormat(this.repTimeEnd, DateTimeAccuracyLevelEnum.Minute);

            // Builds the print and export menu on bar1 for the grid, the component set in the
            // designer. UpdateData builds it again for whichever control it shows.
            this.misarenPrintHelper.CreateMenu(this.bar1);
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        protected override void OnLoadData()
        {
            // Runs before the session is created, so a user without the right gets an exception
            // and no session is opened.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalysisTemperatureGraph);

            // The same session bag serves both the configuration objects (SessionSpDef) and the
            // archive data (SessionSpData) read in FillDataSource.
            this.DataSession = VspClient.Default.CreateSessionBag(true);
            
            // Создать локальную копию объекта
            this.MeasureScheme = this.Params.Objects.OfType<DbMeasureScheme>()
                .Select(it => this.DataSession.SessionSpDef.GetObjectByKey<DbMeasureScheme>(it.Id))
                .FirstOrDefault();

            if (this.MeasureScheme == null)
            {
                // The form cannot work without a measuring scheme: it is missing from the
                // parameters or was not found in this session.
                throw new ArgumentNullException(nameof(this.MeasureScheme));
            }

            // Optional dates, in order: period start, period end, previous-period start. They are
            // applied before the first UpdateData.
            var timelist = this.Params.Objects.OfType<DateTime>().ToList();
            // Dates are taken by position among the DateTime parameters, so passing one date sets
            // only the start and passing two leaves the previous-period start at its default.
            if (timelist.Count > 0)
            {
                this.barItemTimeStart.EditValue = timelist[0];
            }

            if (timelist.Count > 1)
            {
                this.barItemTimeEnd.EditValue = timelist[1];
            }

            if (timelist.Count > 2)
            {
                this.barDatePrev.EditValue = timelist[2];
            }

            // The first load happens before the caption is set. A failed check only writes to the
            // status bar and returns, so the form still opens with empty views.
            this.UpdateData();

            // The caption and the export file name both come from the scheme's FullName.
            this.SetText();

            // Подписка на редактирование данных
            VspClient.Default.SubscribeToDataEvents(this.DataSession.SessionSpDef, this, ObvaTo.Data.SubscriberTarget.Client);
            this.SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureScheme);

            // Checks the right once now and then subscribes, so a right withdrawn later also
            // reaches OnUserRightsChanged.
            this.OnUserRightsChanged();
            this.SubscribeToUserRightsChanged();
        }

        /// <summary>
        /// Права пользователя изменены
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            // Closing is the only response. A right that is granted again does not reopen or
            // reload anything.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.AnalysisTemperatureGraph))
            {
                this.Close();
            }
        }

        /// <summary>
        /// Проверка, что есть такая же форма
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            // Reads the schemes from both parameter sets rather than from MeasureScheme, so the
            // check also works before OnLoadData has run. Comparing by Id does not depend on both
            // objects being the same instance.
            DbMeasureScheme myMeasureScheme = this.Params.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
            DbMeasureScheme otherMeasureScheme = otherFormParams.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
            if ((myMeasureScheme != null) && (otherMeasureScheme != null))
            {
                // One form per measuring scheme: a second request for the same scheme is matched
                // to this form.
                return myMeasureScheme.Id == otherMeasureScheme.Id;
            }
            else
            {
                // If either form was opened without a scheme, the base class decides whether the
                // forms match.
                return base.OnIsSuch(otherFormParams);
            }
        }

        /// <summary>
        /// Обновление объекта
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Compared by reference, which works because MeasureScheme comes from this form's
            // DataSession, the session that was subscribed.
            if (objectInfo.Object == this.MeasureScheme)
            {
                // Only the caption and export name are refreshed. The analysis data stays as
                // loaded until the user presses refresh.
                this.SetText();
            }
        }

        /// <summary>
        /// Удаление объекта
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            // Uses the same reference comparison as OnUpdateObject, so it works because
            // MeasureScheme belongs to the subscribed session.
            if (objectInfo.Object == this.MeasureScheme)
            {
                // Объект удален
                this.Close();
            }
        }

        #region Загрузка данных и вывод их в элементы управления
        /// <summary>
        /// Rebuilds the whole view in this order: clear, read settings, fill the data, then build
        /// columns or series. The result of FillDataSource is not checked. When a check fails, the
        /// list has just been cleared, so the views are built over no rows and the status bar keeps
        /// the message.
        /// </summary>
        private void UpdateData()
        {
            // Clears the series, the grid binding and the columns, because each visualization
            // builds its own set from scratch.
            this.chartControl.Series.Clear();
            // The grid is unbound before its columns are removed, so it is never bound to the list
            // while it has no columns.
            this.gridControl.DataSource = null;
            this.gridView.Columns.Clear();

            // Тип визуализации
            var typeVisualization = this.GetSelectedTypeVisualization();

            // Кнопка экспорта только для таблицы
            this.misarenPrintHelper.barItemExport.SetVisibility(typeVisualization == Data.Analysis.TypeVisualizationEnum.Table);

            // Расчетные параметры
            // Если есть индивидуальные настройки, то берем из них, иначе берем по умолчанию для измерительной схемы
            var analysisProperty = TemperatureGraphAnalysisProperties.FromDb(this.DataSession.SessionSpDef, this.MeasureScheme) ??
                TemperatureGraphAnalysisProperties.FromDb(this.DataSession.SessionSpDef, null);

            // Заполнение DataSource для графика и таблицы
            this.FillDataSource(analysisProperty);

            // Проверка на то, что выбору графика для Тнв соответствуют справочники
            var type = this.MeasureScheme.TemperatureGraphAnalysisType;
            // The T1 bounds apply only to analysis by Tnv; the T2 bounds are drawn for any
            // analysis type.
            bool showT1Max = (type == (int)TemperatureGraphAnalysisTypeEnum.ByTnv) && (analysisProperty.T1more != null);
            bool showT1Min = (type == (int)TemperatureGraphAnalysisTypeEnum.ByTnv) && (analysisProperty.T1less != null);
            bool showT2Max = analysisProperty.T2more != null;
            bool showT2Min = analysisProperty.T2less != null;

            // Exactly one branch runs for each of the three enum values. The page, the bound
            // component and the print menu are all chosen inside the branch.
            switch (typeVisualization)
            {
                //
                // with table
                //
                case Data.Analysis.TypeVisualizationEnum.Table:
                    {
                        // Selects the table page; the tab headers are hidden, so this is how the
                        // user sees the grid.
                        this.pages.SelectedTabPage = this.pageTable;

                        // One check editor is shared by the T1 and T2 event columns.
                        var repositoryItemCheckEdit = CreateBoolEditorInstance();
                        
                        // AddColumn adds columns in this order, and the designer disables column
                        // moving, so the order written here is the order the user sees.
                        var column01 = this.AddColumn(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, 70);
                        column01.DisplayFormat.FormatType = FormatType.DateTime;
                        // Uses the hourly archive format, since the data is read from the hourly
                        // archive.
                        column01.DisplayFormat.FormatString = Data.ArchiveTimeSpan.ArchiveSpans[Data.ArchiveTypeEnum.Hour].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.None);
                        // Pinning the time column to the left keeps the hour visible while
                        // scrolling across the wide set of columns.
                        column01.Fixed = FixedStyle.Left;

                        var column02 = this.AddColumn(Data.TemperatureGraphAnalysisRow.TnvProperty, 70);
                        var column03 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T1Property, 70);
                        var column04 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T1grProperty, 70);
                        var column05 = this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt1Property, 70);
                        var column06 = this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt1PerProperty, 70);
                        // If the property type of an event column is bool?, gridView_RowCellStyle
                        // paints its true cells in the danger color.
                        var column07 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T1EventProperty, 90);
                        column07.ColumnEdit = repositoryItemCheckEdit;

                        var column08 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T2Property, 70);
                        var column09 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T2grProperty, 70);
                        var column10 = this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt2Property, 70);
                        var column11 = this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt2PerProperty, 70);
                        var column12 = this.AddColumn(Data.TemperatureGraphAnalysisRow.T2EventProperty, 90);
                        column12.ColumnEdit = repositoryItemCheckEdit;

                        // FillDataSource fills these columns only when the same flag is set. The
                        // grid and the data stay consistent as long as the flag does not change
                        // between the two calls in one refresh.
                        if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                        {
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M1Property, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M2Property, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M1contractProperty, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M2contractProperty, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.ratingT1Property, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.ratingT2Property, 70);

                            // The previous-period time is the matched record's own time, or the
                            // shifted day at midnight when no record was found for that day.
                            this.AddColumn(Data.TemperatureGraphAnalysisRowByDate.TimePrevProperty, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.TnvPropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.T1PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.T2PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.T1grPropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.T2grPropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M1PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.M2PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt1PerPropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.Dt2PerPropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.ratingT1PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.ratingT2PropertyPrev, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.deltaRatingT1Property, 70);
                            this.AddColumn(Data.TemperatureGraphAnalysisRow.deltaRatingT2Property, 70);
                        }
                        else
                        {
                            // The previous-period date is hidden only while the table view is
                            // built; the chart views leave its visibility unchanged.
                            this.barDatePrev.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                        }

                        
                        // Each cell holds a collection of on/off records, and
                        // toolTipController1_GetActiveObjectInfo turns it into a tooltip for that
                        // hour.
                        var column13 = this.AddColumn(Data.TemperatureGraphAnalysisRowByDate.OnOffRecordsProperty, 150);

                        // Запрет выбора видимости колонок
                        foreach (GridColumn column in this.gridView.Columns)
                        {
                            // The loop covers only the columns that already exist, so it has to
                            // stay after the last AddColumn.
                            column.OptionsColumn.AllowShowHide = false;
                            column.OptionsColumn.ShowInCustomizationForm = false;
                        }

                        // Bound only after all columns exist; FieldName on each column links it to
                        // a property of the rows.
                        this.gridControl.DataSource = this.DataSource;

                        // Не нужно добавлять кнопку экспорта
                        this.bar1.ItemLinks.Remove(this.bar1.ItemLinks[this.bar1.ItemLinks.Count - 1]);

                        // Настройка печати
                        this.misarenPrintHelper.Component = this.gridControl;
                        // Rebuilds the print and export menu for the grid with the helper's
                        // default formats; this runs again on every refresh.
                        this.misarenPrintHelper.CreateMenu(this.bar1);
                        // Called after the columns and the DataSource are set.
                        this.gridControl.OnAfterLoadData();
                        break;
                    }

                // Chart against time, with one line per value. The T1 lines use the danger color,
                // the T2 lines blue, and Tnv light blue. Bounds are drawn 2 wide, dashed for the
                // upper bound and dash-dot for the lower; measured values are solid and 3 wide.
                case Data.Analysis.TypeVisualizationEnum.ChartByDate:
                    {
                        this.pages.SelectedTabPage = this.pageChart;

                        if (showT1Max == true)
                        {
                            // Series are added as upper bound, measured value, lower bound, so
                            // each group appears in that order in the chart's series collection.
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T1grmaxProperty, VspFormCommonHelper.ColorDanger, DashStyle.Dash, 2);
                        }

                        // Measured T1 is drawn whatever the analysis type, even when neither of
                        // its bounds is shown.
                        this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T1Property, VspFormCommonHelper.ColorDanger, DashStyle.Solid, 3);

                        if (showT1Min == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T1grminProperty, VspFormCommonHelper.ColorDanger, DashStyle.DashDot, 2);
                        }

                        if (showT2Max == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T2grmaxProperty, Color.Blue, DashStyle.Dash, 2);
                        }

                        this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T2Property, Color.Blue, DashStyle.Solid, 3);

                        if (showT2Min == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.T2grminProperty, Color.Blue, DashStyle.DashDot, 2);
                        }

                        // Tnv appears as its own line only in this view; in the Tnv chart it is
                        // the argument axis.
                        this.AddLineSeries(Data.TemperatureGraphAnalysisRowByDate.TimeProperty, Data.TemperatureGraphAnalysisRow.TnvProperty, Color.LightBlue, DashStyle.Solid, 3);

                        ((XYDiagram)this.chartControl.Diagram).AxisX.Reverse = false;
                        // Set explicitly because the same diagram is shared with the Tnv chart,
                        // which reverses this axis. The crosshair header shows the time as a date,
                        // and {A} stands for the argument value.
                        this.chartControl.CrosshairOptions.GroupHeaderPattern = VspCommonHelper.GetDescription(Data.TemperatureGraphAnalysisRowByDate.TimeProperty) + " : {A:dd.MM.yy}";

                        // Не нужно добавлять кнопку экспорта
                        this.bar1.ItemLinks.Remove(this.bar1.ItemLinks[this.bar1.ItemLinks.Count - 1]);
                        // Настройка печати
                        this.misarenPrintHelper.Component = this.chartControl;
                        // The chart's export menu offers PDF and three image formats instead of
                        // the grid's defaults.
                        this.misarenPrintHelper.CreateMenu(this.bar1, new[] { Data.FileFormatEnum.Pdf, Data.FileFormatEnum.Jpeg, Data.FileFormatEnum.Png, Data.FileFormatEnum.Bmp });
                        break;
                    }

                // Chart against the outside temperature. Its argument is numeric because AddSeries
                // picks the scale from the type of the X property.
                case Data.Analysis.TypeVisualizationEnum.ChartByTnv:
                    {
                        this.pages.SelectedTabPage = this.pageChart;

                        if (showT1Max == true)
                        {
                            // The bounds are drawn as lines and the measured T1 and T2 values as
                            // points, all against the same Tnv argument.
                            AddLineSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T1grmaxProperty, VspFormCommonHelper.ColorDanger, DashStyle.Dash, 2);
                        }

                        // Measured temperatures are drawn as points against Tnv, because several
                        // hours can share one Tnv value.
                        this.AddPointSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T1Property, VspFormCommonHelper.ColorDanger);

                        if (showT1Min == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T1grminProperty, VspFormCommonHelper.ColorDanger, DashStyle.DashDot, 2);
                        }

                        if (showT2Max == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T2grmaxProperty, Color.Blue, DashStyle.Dash, 2);
                        }

                        this.AddPointSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T2Property, Color.Blue);

                        if (showT2Min == true)
                        {
                            this.AddLineSeries(Data.TemperatureGraphAnalysisRow.TnvProperty, Data.TemperatureGraphAnalysisRow.T2grminProperty, Color.Blue, DashStyle.DashDot, 2);
                        }

                        ((XYDiagram)this.chartControl.Diagram).AxisX.Reverse = true;
                        // The reversed axis puts higher outside temperatures on the left. The
                        // header shows the raw Tnv value, with no date format.
                        this.chartControl.CrosshairOptions.GroupHeaderPattern = VspCommonHelper.GetDescription(Data.TemperatureGraphAnalysisRow.TnvProperty) + " : {A}";

                        // Не нужно добавлять кнопку экспорта
                        this.bar1.ItemLinks.Remove(this.bar1.ItemLinks[this.bar1.ItemLinks.Count - 1]);
                        // Настройка печати
                        this.misarenPrintHelper.Component = this.chartControl;
                        // Same export formats as the time chart, because the printed component is
                        // again the chart.
                        this.misarenPrintHelper.CreateMenu(this.bar1, new[] { Data.FileFormatEnum.Pdf, Data.FileFormatEnum.Jpeg, Data.FileFormatEnum.Png, Data.FileFormatEnum.Bmp });
                        break;
                    }
            }
        }
        #endregion
        #region Загрузка данных и вывод их в элементы управления

        /// <summary>
        /// Changes to the dates or to the view combo take effect only here. In the designer, the
        /// only change handler on these editors is the one on the start date, and it only adjusts
        /// the other dates.
        /// </summary>
        private void barItemRefrech_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.UpdateData();
        }

        /// <summary>
        /// Returns true and sets the status to "Готово" when every check passes and all rows were
        /// added. A UserException sets the status to its message and returns false; other
        /// exceptions are not caught here. The checks run in a fixed order (dates, device and its
        /// settings, system type, scheme channels, contract, temperature graph, Tnv reference,
        /// archive table, data), and the first one that fails stops the method.
        /// </summary>
        private bool FillDataSource(TemperatureGraphAnalysisProperties AnalysisProperty)
        {
            try
            {
                // The status text is set before any work, so it stays in place until one of the
                // two final assignments replaces it.
                this.barItemStatus.Caption = ("Загрузка данных...");
                // Cleared first, so a failed check leaves the list empty rather than holding rows
                // from the previous load.
                this.DataSource.Clear();

                // Дата/время начала
                DateTime datetimeStart = ((DateTime)this.barItemTimeStart.EditValue).Date;

                // Дата/время конца
                DateTime datetimeEnd = ((DateTime)this.barItemTimeEnd.EditValue).Date
                    .AddDays(1)
                    .AddSeconds(-1);

                // Дата/время начала/конца для предыдущего периода
                DateTime datetimeStartPrev = ((DateTime)this.barDatePrev.EditValue).Date;
                // The previous period has the same length as the current one. For example, a
                // current period from 1 March 00:00 to 31 March 23:59:59 with a previous start of
                // 1 February ends on 3 March 23:59:59.
                DateTime datetimeEndPrev = datetimeStartPrev.Add(datetimeEnd - datetimeStart);

                // Кол-во дней предыдущего периода
                int spanDaysPrev = (datetimeStartPrev - datetimeStart).Days;

                // Checked after both ranges are built, and nothing is read before this check. The
                // end is always one second before the next day, so an end date equal to the start
                // date still passes.
                if (datetimeStart > datetimeEnd)
                {
                    // Thrown as UserException, so the message ends up in the status bar through
                    // the catch below.
                    throw new UserException(@"Время начала периода позже окончания периода.");
                }

                // Проверка № 1
                // 1) Определяем прибор точки учета
                var serialNumber = this.MeasureScheme.NodeEquipId?.EquipId;
                // A missing device link and a device link without equipment both end here because
                // of the null-conditional access.
                if (serialNumber == null)
                {
                    throw new UserException(@"Не удалось определить прибор точки учета.");
                }

                // 2) Проверяем, что есть настройки для данного прибора
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)serialNumber.EquipTypeId.Code);
                // The device model comes from the code of the equipment type. An unknown code
                // gives no model and stops the analysis.
                if (equipType == null)
                {
                    throw new UserException(@"Не удалось определить модель прибора.");
                }

                // Only the most recent settings are checked, and with the ExportData reason; any
                // result other than Ok rejects the device.
                var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(serialNumber);
                if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.ExportData, true) != EquipSettingsCheckResultEnum.Ok)
                {
                    throw new UserException(@"Не заданы настройки прибора.");
                }

                // Проверка № 2, что система поддерживает анализ температурного графика
                if (!SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)this.MeasureScheme.SchemeId.SystemType))
                {
                    throw new UserException(@"Система не поддерживается.");
                }

                // Проверка № 3, схема потребления и ее трубопроводы
                var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(this.MeasureScheme.SchemeId));
                // The scheme description is loaded from the file stored with the scheme, and its
                // channels drive the field names below.
                if (schemeInfo == null)
                {
                    throw new UserException(@"Не удалось определить схему потребления.");
                }

                // Each pipe is found by an exact key match, channel number 1 of its type, so only
                // that channel of each type is analysed.
                var hotWaterChannelInfo = schemeInfo.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.HotWater, 1, false)));
                if (hotWaterChannelInfo == null)
                {
                    throw new UserException(@"Не удалось найти подающий трубопровод.");
                }

                var supplyRevertChannelInfo = schemeInfo.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.SupplyRevert, 1, false)));
                if (supplyRevertChannelInfo == null)
                {
                    throw new UserException(@"Не удалось найти обратный трубопровод.");
                }

                // Проверка № 4 - Помесячные значения помощности на отопление и ГВС
                MeasureSchemePropertiesContract contrProp;
                // Contract values are read from the database only when the flag is set, since they
                // are read only on the flagged path of the loop.
                if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                {
                    contrProp = MeasureSchemePropertiesContract.FromDb(this.DataSession.SessionSpDef, this.MeasureScheme);
                }
                else
                {
                    contrProp = new MeasureSchemePropertiesContract(this.MeasureScheme);
                }

                // Имена свойств, в которых содержатся данные
                string fieldNameG1 = hotWaterChannelInfo.SchemeParams[CommonParamEnum.Power].GetFieldName();
                string fieldNameG2 = supplyRevertChannelInfo.SchemeParams[CommonParamEnum.Power].GetFieldName();
                string fieldNameT1 = hotWaterChannelInfo.SchemeParams[CommonParamEnum.Temperature].GetFieldName();
                string fieldNameT2 = supplyRevertChannelInfo.SchemeParams[CommonParamEnum.Temperature].GetFieldName();

                // Проверка № 5, что к точке учета привязан температурный график
                if (this.MeasureScheme.TemperatureGraphId == null)
                {
                    throw new UserException(@"Не удалось определить температурный график.");
                }

                // A linked graph with no points is rejected before any archive data is read.
                TemperatureGraph temperatureGraph = TemperatureGraph.FromDb(this.MeasureScheme.TemperatureGraphId);
                if (temperatureGraph.Values.Count == 0)
                {
                    throw new UserException(@"Температурный график не содержит значения.");
                }

                TemperatureOutside temperatureOutside = null;
                TemperatureOutside temperatureOutsidePrev = null;
                // The outside temperature reference is needed only for analysis by Tnv. For other
                // types, temperatureOutside stays null and every row gets a null Tnv.
                if (this.MeasureScheme.TemperatureGraphAnalysisType == (int)TemperatureGraphAnalysisTypeEnum.ByTnv)
                {
                    if (this.MeasureScheme.TemperatureOutsideId == null)
                    {
                        throw new UserException(@"Не удалось определить справочник Тнв.");
                    }

                    // Reference values are loaded only for the current range. An hour with no
                    // entry gets a null Tnv in the loop rather than an error.
                    temperatureOutside = TemperatureOutside.FromDb(this.MeasureScheme.TemperatureOutsideId, datetimeStart, datetimeEnd);
                    if (temperatureOutside.Values.Count == 0)
                    {
                        throw new UserException(@"В справочнике Tнв нет данных за указанный период");
                    }

                    if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                    {
                        // The previous-period reference is loaded for its own range and rejected
                        // with the same message when it has no values.
                        temperatureOutsidePrev = TemperatureOutside.FromDb(this.MeasureScheme.TemperatureOutsideId, datetimeStartPrev, datetimeEndPrev);
                        if (temperatureOutsidePrev.Values.Count == 0)
                        {
                            throw new UserException(@"В справочнике Tнв нет данных за указанный период");
                        }
                    }
                }

                // Определение единицы измерения тепловой энергии для значений Q
                var measureUnits = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
                measureUnits[MeasureUnitGroupTypeEnum.Energy] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GCal];

                // Имя таблицы архива
                XPClassInfo archiveTableInfo = schemeInfo.GetXPClassInfo(this.DataSession, ArchiveTypeEnum.Hour);
                // The archive class is the scheme's hourly archive. Its table is checked in the
                // data session before any query runs.
                if (!ObvaTo.Data.VspDataHelper.StorageTableExists(this.DataSession.SessionSpData, archiveTableInfo))
                {
                    throw new UserException(@"В базе данных отсутствует таблица архива.");
                }

                // Диапазон границ архива для выбранного периода
                var rangeTimeStamp = new
                {
                    Start = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], datetimeStart),
                    End = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], datetimeEnd)
                };

                // Диапазон границ архива для предыдущего периода
                var rangeTimeStampPrev = new
                {
                    Start = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], datetimeStartPrev),
                    End = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], datetimeEndPrev)
                };

                // Данные в разрезе полей
                var criterias = new CriteriaOperatorCollection();
                // The order added here fixes the index of each value in every returned row, which
                // the loop reads by position.
                criterias.Add(DbBaseArchive.Fields.Time);
                criterias.Add(new OperandProperty(fieldNameG1));
                criterias.Add(new OperandProperty(fieldNameG2));
                criterias.Add(new OperandProperty(fieldNameT1));
                criterias.Add(new OperandProperty(fieldNameT2));

                // Данные для текущего периода
                var criteria = CriteriaOperator.And(
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(this.MeasureScheme.Id), BinaryOperatorType.Equal),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(rangeTimeStamp.Start.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(rangeTimeStamp.End.ToInt()), BinaryOperatorType.LessOrEqual)
                );

                // Ascending order matters twice: current rows are added to the list in time order,
                // and the previous-period grouping keeps the first record of each day.
                var sorting = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                // Returns one object array per archive record of this scheme inside the current
                // hourly range.
                var dataList = this.DataSession.SessionSpData.SelectData(archiveTableInfo, criterias, criteria, null, null, false, 0, 0, sorting);
                Dictionary<DateTime, object[]> prevDataDict = null;

                // Данные для предыдущего периода
                if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                {
                    var criteriaPrev = CriteriaOperator.And(
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(this.MeasureScheme.Id), BinaryOperatorType.Equal),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(rangeTimeStampPrev.Start.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(rangeTimeStampPrev.End.ToInt()), BinaryOperatorType.LessOrEqual)
                    );

                    // Groups the previous period by calendar day and keeps one record per day, the
                    // earliest because of the ascending sort. For example, records at 01:00 and
                    // 02:00 on 10 February give the key 10 February 00:00 with the 01:00 record.
                    // Grouping first also means several records on one day never collide in
                    // ToDictionary.
                    prevDataDict =
               this.DataSession.SessionSpData.SelectData(archiveTableInfo, criterias, criteriaPrev, null, null, false, 0, 0, sorting).Cast<object[]>().GroupBy(it => ((DateTime)it[0]).Date).ToDictionary(it => it.Key, it => it.First());
                }

                // Checked after the previous-period query has run, so an empty current period
                // still costs both queries.
                if (dataList.Count == 0)
                {
                    throw new UserException(@"Нет данных за указанный период.");
                }

                // Записи включения/отключения и отсутствия коммерческого учета
                var onOffRecords = this.DataSession.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>()
                    .Where(r => r.MeasureSchemeId == this.MeasureScheme)
                    .ToArray();

                // Both record sets hold every record of the scheme and are loaded once; each hour
                // is matched against them in memory.
                var cаaRecords = this.DataSession.SessionSpDef.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>()
                    .Where(r => r.MeasureSchemeId == this.MeasureScheme)
                    .ToArray();

                // Результирующий цикл
                foreach (var data in dataList)
                {
                    // Column order follows the criterias list: 0 is time, 1 and 2 are the G1 and
                    // G2 fields, 3 and 4 are the T1 and T2 fields. The time cast fails if the time
                    // value is null.
                    var time = (DateTime)data[0];
                    // Overwrites the local start date with the row's calendar day; the archive
                    // range was already built above, so only timePrev depends on this from here
                    // on.
                    datetimeStart = time.Date;
                    // Shifts the row's day by the gap between the two period starts. For example,
                    // a start on 1 March and a previous start on 1 February give spanDaysPrev =
                    // -28, so a row on 10 March looks up 10 February.
                    DateTime timePrev = datetimeStart.AddDays(spanDaysPrev);

                    // Предыдущие данные
                    object[] dataPrev = null;
                    if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                    {
                        // prevDataDict is filled only when this same flag is set, so this call and
                        // its guard have to change together. When no record exists for that day,
                        // dataPrev stays null and all the previous-period values stay null.
                        prevDataDict.TryGetValue(timePrev, out dataPrev);
                    }

                    // Инициализация
                    double? outsideValue = null;
                    // A null here means the archive value was missing; it stays null through the
                    // analysis rather than becoming zero.
                    double? g1Value = null;
                    double? g2Value = null;
                    double? t1Value = null;
                    double? t2Value = null;

                    // Начало интервала
                    var rowTimeStart = ArchiveTimeStamp.Move(rangeTimeStamp.Start.Span, time, -1).AddSeconds(1);

                    if (data[1] != null)
                    {
                        // Archive values are converted to double and rounded to two decimals, so
                        // for example 12.3456 becomes 12.35.
                        g1Value = VspCommonHelper.Round(Convert.ToDouble(data[1]), 2);
                    }

                    if (data[2] != null)
                    {
                        g2Value = VspCommonHelper.Round(Convert.ToDouble(data[2]), 2);
                    }

                    // Вычисление значения Tнв
                    if (temperatureOutside != null)
                    {
                        // The Tnv value is looked up for the exact archive time of this hour.
                        var pair = temperatureOutside.GetValueByTime(time);
                        // An hour with no Tnv entry keeps a null outside temperature rather than
                        // failing.
                        outsideValue = (pair != null) ? VspCommonHelper.Round(pair.Tnv, 2) : (double?)null;
                    }

                    // Assigned in both branches below, and then given the record collections for
                    // this hour.
                    TemperatureGraphAnalysisRowByDate AnalysisRow;
                    // Анализ с данными за предыдущий период
                    if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                    {
                        // T1 and T2 are read on both paths. The other constructor takes only
                        // time, Tnv, T1 and T2.
                        if (data[3] != null)
                        {
                            t1Value = VspCommonHelper.Round(Convert.ToDouble(data[3]), 2);
                        }

                        if (data[4] != null)
                        {
                            t2Value = VspCommonHelper.Round(Convert.ToDouble(data[4]), 2);
                        }

                        // Данные за предыдущий период
                        double? outsideValuePrev = null;
                        double? g1ValuePrev = null;
                        double? g2ValuePrev = null;
                        double? t1ValuePrev = null;
                        double? t2ValuePrev = null;
                        // When no previous record exists for that day, timePrev keeps the shifted
                        // day at midnight and every previous value stays null.
                        if (dataPrev != null)
                        {
                            // Replaces the computed day with the real time of the matched record,
                            // so the previous-period Tnv lookup and the row use that record's
                            // hour.
                            timePrev = (DateTime)dataPrev[0];
                            if (dataPrev[1] != null)
                            {
                                g1ValuePrev = VspCommonHelper.Round(Convert.ToDouble(dataPrev[1]), 2);
                            }

                            if (dataPrev[2] != null)
                            {
                                g2ValuePrev = VspCommonHelper.Round(Convert.ToDouble(dataPrev[2]), 2);
                            }

                            if (temperatureOutsidePrev != null)
                            {
                                // Looked up at the real time of the previous record, which the
                                // line above has just set.
                                var prevpair = temperatureOutsidePrev.GetValueByTime(timePrev);
                                outsideValuePrev = (prevpair != null) ? VspCommonHelper.Round(prevpair.Tnv, 2) : (double?)null;
                            }

                            if (dataPrev[3] != null)
                            {
                                t1ValuePrev = VspCommonHelper.Round(Convert.ToDouble(dataPrev[3]), 2);
                            }

                            if (dataPrev[4] != null)
                            {
                                t2ValuePrev = VspCommonHelper.Round(Convert.ToDouble(dataPrev[4]), 2);
                            }
                        }

                        // The argument order is time, Tnv, T1, T2, G1, G2, then the same six
                        // values for the previous period. It differs from the query column order,
                        // where flows come before temperatures.
                        AnalysisRow = new TemperatureGraphAnalysisRowByDate(time, outsideValue, t1Value, t2Value, g1Value, g2Value, timePrev, outsideValuePrev, t1ValuePrev, t2ValuePrev, g1ValuePrev, g2ValuePrev);
                        // The current values are analysed first, then the previous ones, both with
                        // the same settings, analysis type and graph.
                        AnalysisRow.Аnalyze(AnalysisProperty, (TemperatureGraphAnalysisTypeEnum)this.MeasureScheme.TemperatureGraphAnalysisType, temperatureGraph);
                        AnalysisRow.АnalyzePrev(AnalysisProperty, (TemperatureGraphAnalysisTypeEnum)this.MeasureScheme.TemperatureGraphAnalysisType, temperatureGraph);

                        // The power-based analysis runs only when both contract powers are set.
                        // Without the flag, contrProp is only constructed and never read.
                        double? day = contrProp.ThermalPowerSO;
                        double? dlg = contrProp.ThermalPowerGVS;
                        if ((day != null) && (dlg != null))
                        {
                            // This overload takes the two contract powers and whether the scheme
                            // is open, and runs after the settings-based analysis of the same row.
                            AnalysisRow.Аnalyze((double)day, (double)dlg, schemeInfo.IsOpen);
                            AnalysisRow.АnalyzePrev((double)day, (double)dlg, schemeInfo.IsOpen);
                        }
                    }
                    else
                    {
                        if (data[3] != null)
                        {
                            t1Value = VspCommonHelper.Round(Convert.ToDouble(data[3]), 2);
                        }

                        if (data[4] != null)
                        {
                            t2Value = VspCommonHelper.Round(Convert.ToDouble(data[4]), 2);
                        }

                        // This constructor takes only time, Tnv, T1 and T2, so no previous-period
                        // or flow values are set on these rows.
                        AnalysisRow = new TemperatureGraphAnalysisRowByDate(time, outsideValue, t1Value, t2Value);
                        AnalysisRow.Аnalyze(AnalysisProperty, (TemperatureGraphAnalysisTypeEnum)this.MeasureScheme.TemperatureGraphAnalysisType, temperatureGraph);
                    }

                    // Keeps the on/off records that overlap this hour's interval, from
                    // rowTimeStart to the record time.
                    var rowOnOffRecords = onOffRecords
                        .Where(r => r.OverlapsWith(rowTimeStart, time))
                        .ToArray();

                    AnalysisRow.OnOffRecords = new MeasureSchemeOnOffRecordCollection(rowOnOffRecords);

                    var rowCaaRecords = cаaRecords
                        .Where(r => r.OverlapsWith(rowTimeStart, time))
                        .ToArray();

                    // Besides the overlapping records, the collection is given the scheme's own
                    // start and end and this hour's interval.
                    AnalysisRow.CAARecords = new MeasureSchemeCommercialApprovalAbsenceRecordCollection(rowCaaRecords, this.MeasureScheme.TimeStart, this.MeasureScheme.TimeEnd, rowTimeStart, time);

                    // Rows are added in archive order, ascending by time, which both the grid and
                    // the time chart show as is.
                    this.DataSource.Add(AnalysisRow);
                }

                if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                {
                    // Ratings are computed over the whole list, so this must run after every row
                    // has been added.
                    AnalysisTemperatureGraphHelper.CalculateRatingsForAlritro(this.DataSource);
                }

                this.barItemStatus.Caption = ("Готово");
                return true;
            }
            catch (UserException ex)
            {
                // Only the message is kept; the rows added so far stay in DataSource and the
                // caller builds its view over them.
                this.barItemStatus.Caption = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Any edit value that is not the enum, such as null, falls back to Table.
        /// </summary>
        private Data.Analysis.TypeVisualizationEnum GetSelectedTypeVisualization()
        {
            var val = this.barItemTypeVisualization.EditValue;
            if (val is Data.Analysis.TypeVisualizationEnum)
            {
                return (Data.Analysis.TypeVisualizationEnum)val;
            }

            return Data.Analysis.TypeVisualizationEnum.Table;
        }

        /// <summary>
        /// Colors cells red when their row marks an event. Only the fore color is changed; every
        /// other appearance setting stays at its default.
        /// </summary>
        private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var rowHandle = e.RowHandle;
            var rowIndex = this.gridView.GetDataSourceRowIndex(rowHandle);

            // The index comes from the data source, not the row handle. This keeps styling right
            // when the view is sorted, and the range check skips special rows.
            if (rowIndex >= 0 && rowIndex < this.DataSource.Count)
            {
                var analysisData = this.DataSource[rowIndex];

                // Columns without a PropertyInfo tag get no styling; every column built by
                // AddColumn carries one.
                var property = e.Column.Tag as PropertyInfo;
                if (property != null)
                {
                    // Compares PropertyInfo references against the static fields, so a column
                    // matches only when it was created from that exact property.
                    if ((property == Data.TemperatureGraphAnalysisRow.Dt1Property) || (property == Data.TemperatureGraphAnalysisRow.Dt1PerProperty))
                    {
                        if (analysisData.T1Event == true)
                        {
                            e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                            e.Appearance.Options.UseForeColor = true;
                        }
                    }
                    else if ((property == Data.TemperatureGraphAnalysisRow.Dt2Property) || (property == Data.TemperatureGraphAnalysisRow.Dt2PerProperty))
                    {
                        if (analysisData.T2Event == true)
                        {
                            e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                            e.Appearance.Options.UseForeColor = true;
                        }
                    }
                    else if (property.PropertyType == typeof(bool?))
                    {
                        // Any other bool? column is painted red when its value is true; false and
                        // null keep the default color.
                        if (Object.Equals(e.CellValue, true))
                        {
                            e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                            e.Appearance.Options.UseForeColor = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The export file name is taken from the caption, so exported files carry the scheme's
        /// full name.
        /// </summary>
        private void SetText()
        {
            this.Text = String.Format("Анализ температурного графика - {0}", this.MeasureScheme.FullName);
            this.misarenPrintHelper.ExportFileName = this.Text;
        }

        /// <summary>
        /// Добавление колонки в таблицу
        /// </summary>
        private GridColumn AddColumn(PropertyInfo property, int? width = null)
        {
            // Columns are created by code, never in the designer, so UpdateData can clear and
            // rebuild them for each view.
            var column = new GridColumn();
            // The PropertyInfo is stored in Tag so that RowCellStyle can match columns by property
            // instead of by name.
            column.Tag = property;
            column.FieldName = property.Name;
            column.Caption = VspCommonHelper.GetDescription(property);
            column.Visible = true;

            // Without a width the grid keeps its default; the designer turns off automatic column
            // width, so the widths passed in are kept.
            if (width.HasValue)
            {
                column.Width = width.Value;
            }

            this.gridView.Columns.Add(column);

            return column;
        }

        /// <summary>
        /// Добавление ряда данных на график (<see cref="Data.TemperatureGraphAnalysisRowByDate" />)
        /// </summary>
        private Series AddSeries(ViewType viewType, PropertyInfo propertyX, PropertyInfo propertyY, Color color)
        {
            // The series name is the description of the Y property, and that is what the legend
            // shows.
            var series = new Series(VspCommonHelper.GetDescription(propertyY), viewType);
            // Every series binds to the same list, so refilling it changes all series at once.
            series.DataSource = this.DataSource;
            // DateTime arguments use a time scale; anything else, such as Tnv, uses a numeric
            // scale.
            series.ArgumentScaleType = (propertyX.PropertyType == typeof(DateTime)) ? ScaleType.DateTime : ScaleType.Numerical;
            series.ArgumentDataMember = propertyX.Name;
            series.ValueScaleType = ScaleType.Numerical;
            // Each series plots a single value member, the Y property.
            series.ValueDataMembers.AddRange(new string[] { propertyY.Name });
            series.View.Color = color;

            this.chartControl.Series.Add(series);

            return series;
        }

        /// <summary>
        /// Добавление ряда данных на график, тип линии
        /// (<see cref="Data.TemperatureGraphAnalysisRowByDate" />)
        /// </summary>
        private Series AddLineSeries(PropertyInfo propertyX, PropertyInfo propertyY, Color color, DashStyle dashStyle, int thickness)
        {
            // If the view is not a LineSeriesView, the dash style and thickness are skipped and
            // the series keeps the default line.
            var series = this.AddSeries(ViewType.Line, propertyX, propertyY, color);
            var seriesView = series.View as DevExpress.XtraCharts.LineSeriesView;
            if (seriesView != null)
            {
                seriesView.LineStyle.DashStyle = dashStyle;
                seriesView.LineStyle.Thickness = thickness;
            }

            return series;
        }

        /// <summary>
        /// Добавление ряда данных на график, тип точки (T1, T2 against Tnv).
        /// </summary>
        private Series AddPointSeries(PropertyInfo propertyX, PropertyInfo propertyY, Color color)
        {
            // Point series keep the default marker and only get the color, passed on through
            // AddSeries.
            return this.AddSeries(ViewType.Point, propertyX, propertyY, color);
        }
        #endregion

        /// <summary>
        /// Looks up a custom property by its Code, taking the first match when several share a
        /// code.
        /// </summary>
        private static DbCustomProperty LoadCustomProperty(Session session, string propertyName)
        {
            DbCustomProperty customProperty = session.Query<DbCustomProperty>().Where(it => it.Code == propertyName).FirstOrDefault();
            if (VspCommonHelper.IsNullOrDefaultValue(customProperty))
            {
                // When no property has this code, it creates a new float property in the session;
                // it is not saved here.
                customProperty = new DbCustomProperty(session) { Name = propertyName, Code = propertyName, DataType = (int)CustomPropertyTypeEnum.Double, ObjectTypes = (int)CustomPropertyObjectTypeEnum.MeasureScheme, UseValues = false };
            }

            return customProperty;
        }

        private void barItemTimeStart_EditValueChanged(object sender, EventArgs e)
        {
            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
                // With the flag, choosing a start date sets the end to one month later and the
                // previous start to one month earlier. These assignments overwrite dates passed in
                // through the parameters.
                this.barItemTimeEnd.EditValue = ((DateTime)this.barItemTimeStart.EditValue).AddMonths(1).Date;
                this.barDatePrev.EditValue = ((DateTime)this.barItemTimeStart.EditValue).AddMonths(-1).Date;
            }
        }

        /// <summary>
        /// Runs for each control that uses toolTipController1; in the shown designer code, only the
        /// grid is linked to it.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Обработка только первый раз
            if (e.Info != null)
            {
                return;
            }

            // Таблица
            if (e.SelectedControl == this.gridControl)
            {
                // Hit testing uses the mouse position relative to the grid, as given by the event.
                var hitInfo = this.gridView.CalcHitInfo(e.ControlMousePosition);
                // Only data rows get a tooltip; the auto-filter row and group rows, which have
                // negative handles, are skipped.
                if ((hitInfo.InRow) && (hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.AutoFilterRowHandle) && (hitInfo.RowHandle >= 0) && (hitInfo.Column != null))
                {
                    // The column type has to match exactly, so only columns whose property is this
                    // collection type get this tooltip.
                    if (hitInfo.Column.ColumnType == typeof(MeasureSchemeOnOffRecordCollection))
                    {
                        var collection = this.gridView.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) as MeasureSchemeOnOffRecordCollection;
                        if (collection != null)
                        {
                            var description = collection.GetDescription();
                            // An empty or whitespace-only description gives no tooltip, and the
                            // cell stays silent.
                            if (!StringHelper.IsNullOrWhiteSpace(description))
                            {
                                // The collection is passed as the tooltip's object, and the
                                // description text is what the tooltip shows.
                                e.Info = new ToolTipControlInfo(collection, description);
                            }
                        }
                    }
                    else if (hitInfo.Column.ColumnType == typeof(MeasureSchemeCommercialApprovalAbsenceRecordCollection))
                    {
                        var collection = this.gridView.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) as MeasureSchemeCommercialApprovalAbsenceRecordCollection;
                        if (collection != null)
                        {
                            var description = collection.GetDescription();
                            if (!StringHelper.IsNullOrWhiteSpace(description))
                            {
                                e.Info = new ToolTipControlInfo(collection, description);
                            }
                        }
                    }
                }
            }
        }

        #region ComponentModel
        /// <summary>
        /// Используемые компоненты
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // The container disposes the components created with it, such as the bar manager,
            // image collection, print helper and tooltip controller.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// <para>Обязательный метод для поддержки конструктора - не изменяйте</para>
        /// <para>содержимое этого метода с помощью редактора кода.</para>
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysisTemperatureGraph));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
            this.barItemTimeStart = new DevExpress.XtraBars.BarEditItem();
            this.repTimeStart = new VspDateEditRepositoryItem();
            this.barItemTimeEnd = new DevExpress.XtraBars.BarEditItem();
            this.repTimeEnd = new VspDateEditRepositoryItem();
            this.barItemTypeVisualization = new DevExpress.XtraBars.BarEditItem();
            this.repTypeVisualization = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barDatePrev = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemDateEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barItemStatus = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageTable = new DevExpress.XtraTab.XtraTabPage();
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pageChart = new DevExpress.XtraTab.XtraTabPage();
            this.chartControl = new DevExpress.XtraCharts.ChartControl();
            this.misarenPrintHelper = new VspPrintHelper(this.components);
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.pageChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemRefrech,
            this.barItemTimeStart,
            this.barItemTimeEnd,
            this.barItemTypeVisualization,
            this.barItemStatus,
            this.barDatePrev});
            this.barManager1.MaxItemId = 7;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repTimeStart,
            this.repTimeEnd,
            this.repTypeVisualization,
            this.repositoryItemDateEdit1});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTypeVisualization),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDatePrev, true)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barItemRefrech
            // 
            this.barItemRefrech.Caption = "Обновить";
            this.barItemRefrech.Id = 1;
            this.barItemRefrech.ImageOptions.ImageIndex = 0;
            this.barItemRefrech.Name = "barItemRefrech";
            this.barItemRefrech.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRefrech_ItemClick);
            // 
            // barItemTimeStart
            // 
            this.barItemTimeStart.Caption = "C:";
            this.barItemTimeStart.Edit = this.repTimeStart;
            this.barItemTimeStart.EditWidth = 140;
            this.barItemTimeStart.Id = 2;
            this.barItemTimeStart.Name = "barItemTimeStart";
            this.barItemTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barItemTimeStart.EditValueChanged += new System.EventHandler(this.barItemTimeStart_EditValueChanged);
            // 
            // repTimeStart
            // 
            this.repTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeStart.AutoHeight = false;
            this.repTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.Name = "repTimeStart";
            // 
            // barItemTimeEnd
            // 
            this.barItemTimeEnd.Caption = "по:";
            this.barItemTimeEnd.Edit = this.repTimeEnd;
            this.barItemTimeEnd.EditWidth = 140;
            this.barItemTimeEnd.Id = 3;
            this.barItemTimeEnd.Name = "barItemTimeEnd";
            this.barItemTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repTimeEnd
            // 
            this.repTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeEnd.AutoHeight = false;
            this.repTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.Name = "repTimeEnd";
            // 
            // barItemTypeVisualization
            // 
            this.barItemTypeVisualization.Caption = "Представление:";
            this.barItemTypeVisualization.Edit = this.repTypeVisualization;
            this.barItemTypeVisualization.EditWidth = 150;
            this.barItemTypeVisualization.Id = 4;
            this.barItemTypeVisualization.Name = "barItemTypeVisualization";
            this.barItemTypeVisualization.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repTypeVisualization
            // 
            this.repTypeVisualization.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTypeVisualization.AutoHeight = false;
            this.repTypeVisualization.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTypeVisualization.Name = "repTypeVisualization";
            // 
            // barDatePrev
            // 
            this.barDatePrev.Caption = "Пред.п.";
            this.barDatePrev.Edit = this.repositoryItemDateEdit1;
            this.barDatePrev.EditWidth = 140;
            this.barDatePrev.Id = 6;
            this.barDatePrev.Name = "barDatePrev";
            this.barDatePrev.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryItemDateEdit1
            // 
            this.repositoryItemDateEdit1.AutoHeight = false;
            this.repositoryItemDateEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDateEdit1.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatus)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            // 
            // barItemStatus
            // 
            this.barItemStatus.Caption = "Готово";
            this.barItemStatus.Id = 5;
            this.barItemStatus.Name = "barItemStatus";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(774, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 426);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(774, 24);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 402);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(774, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 402);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.Location = new System.Drawing.Point(0, 24);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageTable;
            this.pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            this.pages.Size = new System.Drawing.Size(774, 402);
            this.pages.TabIndex = 4;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageTable,
            this.pageChart});
            // 
            // pageTable
            // 
            this.pageTable.Controls.Add(this.gridControl);
            this.pageTable.Name = "pageTable";
            this.pageTable.Size = new System.Drawing.Size(766, 374);
            this.pageTable.Text = "Таблица";
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.MenuManager = this.barManager1;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(766, 374);
            this.gridControl.TabIndex = 0;
            this.gridControl.ToolTipController = this.toolTipController1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            // 
            // pageChart
            // 
            this.pageChart.Controls.Add(this.chartControl);
            this.pageChart.Name = "pageChart";
            this.pageChart.Size = new System.Drawing.Size(766, 376);
            this.pageChart.Text = "График";
            // 
            // chartControl
            // 
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl.Legend.Name = "Default Legend";
            this.chartControl.Location = new System.Drawing.Point(0, 0);
            this.chartControl.Name = "chartControl";
            this.chartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.chartControl.Size = new System.Drawing.Size(766, 376);
            this.chartControl.TabIndex = 0;
            // 
            // misarenPrintHelper
            // 
            this.misarenPrintHelper.AutoFitToPagesWidth = 1;
            this.misarenPrintHelper.Bottom = 9.91D;
            this.misarenPrintHelper.Component = this.gridControl;
            this.misarenPrintHelper.Enabled = true;
            this.misarenPrintHelper.ExportFileName = "Document";
            this.misarenPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.misarenPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.misarenPrintHelper.Landscape = true;
            this.misarenPrintHelper.Left = 20.07D;
            this.misarenPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.misarenPrintHelper.ReportFooter = null;
            this.misarenPrintHelper.ReportHeader = null;
            this.misarenPrintHelper.Right = 9.91D;
            this.misarenPrintHelper.ScaleFactor = 100F;
            this.misarenPrintHelper.Top = 9.91D;
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // VspFormAnalysisTemperatureGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(774, 450);
            this.Controls.Add(this.pages);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysisTemperatureGraph.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Analysis_TemperatureGraph_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "VspFormAnalysisTemperatureGraph";
            this.Text = "Анализ температурного графика";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.pageChart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraBars.BarManager barManager1;
        /// <summary>
        /// The top toolbar holds refresh, the period dates, the view combo and the previous-period
        /// date. CreateMenu adds the print menu links to it.
        /// </summary>
        private DevExpress.XtraBars.Bar bar1;
        /// <summary>
        /// Status bar whose only item is barItemStatus.
        /// </summary>
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Refresh button; its click handler calls UpdateData.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barItemRefrech;
        private DevExpress.Utils.ImageCollection imageCollection1;
        /// <summary>
        /// Start of the current period. Only its date part is used, and its change handler can move
        /// the end and the previous-period start.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItemTimeStart;
        /// <summary>
        /// End of the current period. FillDataSource extends it to the last second of that day.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItemTimeEnd;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// View selector, filled from the visualization enum in the constructor.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItemTypeVisualization;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repTypeVisualization;
        /// <summary>
        /// Shows "Загрузка данных...", "Готово" or the message of the first failed check.
        /// </summary>
        private DevExpress.XtraBars.BarStaticItem barItemStatus;
        /// <summary>
        /// Tab control whose headers are hidden in the constructor; UpdateData selects the page.
        /// </summary>
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageTable;
        private DevExpress.XtraTab.XtraTabPage pageChart;
        /// <summary>
        /// Grid control that exposes OnAfterLoadData, which UpdateData calls after binding.
        /// </summary>
        private VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraCharts.ChartControl chartControl;
        /// <summary>
        /// Print and export helper whose Component UpdateData switches between the grid and the
        /// chart.
        /// </summary>
        private VspPrintHelper misarenPrintHelper;
        private VspDateEditRepositoryItem repTimeStart;
        private VspDateEditRepositoryItem repTimeEnd;
        /// <summary>
        /// Start of the previous period. The designer begins a new group on the toolbar with it,
        /// and the table view hides it when the flag is not set.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barDatePrev;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit repositoryItemDateEdit1;
        /// <summary>
        /// Supplies the record-collection tooltips for the grid through
        /// toolTipController1_GetActiveObjectInfo.
        /// </summary>
        private DevExpress.Utils.ToolTipController toolTipController1;
        #endregion
    }
}
