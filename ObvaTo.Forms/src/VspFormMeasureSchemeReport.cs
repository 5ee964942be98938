/*
 * Edits one entry that links a report to a measuring scheme: the report, a template and page
 * orientation for base reports, the archive types, and the operating modes. OnLoadData takes its
 * inputs from Params by type, builds a popup grid of reports filtered for the scheme and equipment
 * type, and fills the controls either from the passed entry or from defaults. After loading,
 * changing the report refreshes the template combo and then the archive boxes, and changing the
 * template refreshes only the archive boxes. The IsDataLoaded flag keeps these handlers idle until
 * loading ends. Saving validates the input, rejects overlaps with other live entries in the list,
 * writes the values into the entry and hands it back through Params.Result.
 */
namespace ObvaTo.Forms
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;

    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services.Clients;
    using ObvaTo.Forms.MeasureSchemeReport;

    /// <summary>
    /// Окно "Отчетная форма на точку учета".
    /// </summary>
    public class VspFormMeasureSchemeReport : VspForm
    {

        #region Controls

        /// <summary>
        /// Report grid that OnLoadData creates and places inside reportEdit's popup. It stays null
        /// until then.
        /// </summary>
        private VspDataControlReportsGrid reportsControl;

        private System.ComponentModel.IContainer components;
        private LabelControl labelControl1;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private VspPopupContainerEdit reportEdit;
        private LabelControl labelReportTable;
        private CheckEdit checkDataSourceHour;
        private CheckEdit checkDataSourceDay;
        private CheckEdit checkDataSourceMonth;
        private LabelControl labelPollDataRead;
        private LabelControl labelSeason;
        private CheckEdit checkSummer;
        private CheckEdit checkWinter;
        private ImageComboBoxEdit comboReportTableInfo;
        private CheckEdit checkOrientationPortrait;
        private CheckEdit checkOrientationLandscape;
        private LabelControl labelOrientation;

        #endregion

        #region Data

        /// <summary>
        /// Required scheme. It is used by the report filter, the template lookup and the season
        /// check.
        /// </summary>
        private SchemeInfo schemeInfo;
        /// <summary>
        /// Optional equipment type. Its code and its supported archive types narrow both the
        /// reports and the archive boxes.
        /// </summary>
        private EquipTypeInfo equipTypeInfo;
        /// <summary>
        /// Entry being edited, or null for a new one. On save it is changed in place, and the
        /// duplicate check skips it.
        /// </summary>
        private WrapMeasureSchemeReport wrapMeasureSchemeReport;
        /// <summary>
        /// Caller's entries, used only for the duplicate check on save. This form only reads them.
        /// </summary>
        private List<WrapMeasureSchemeReport> msReports;

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public VspFormMeasureSchemeReport()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods (protecteds) : Overrides

        /// <summary>
        /// Steps run in a fixed order: read params, build the popup, choose the initial report and
        /// template, fill the templates, then the archive boxes, then the saved flags, then the
        /// seasons. IsDataLoaded is set last, so the change handlers act only on later user edits.
        /// </summary>
        protected override void OnLoadData()
        {
            // The unit of work is created first, because GetObjectByKey, FindReportBase and every
            // FromEditValue call below resolve objects through Session.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Parameters are recognised by type. If a type appears twice, the later object wins.
            foreach (object obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj is SchemeInfo)
                {
                    schemeInfo = (SchemeInfo)obj;
                }
                else if (obj is EquipTypeInfo)
                {
                    equipTypeInfo = (EquipTypeInfo)obj;
                }
                else if (obj is WrapMeasureSchemeReport)
                {
                    wrapMeasureSchemeReport = (WrapMeasureSchemeReport)obj;
                }
                else if (obj is List<WrapMeasureSchemeReport>)
                {
                    msReports = (List<WrapMeasureSchemeReport>)obj;
                }
            }

            // The list of existing entries is required for the duplicate check on save.
            if (msReports == null)
            {
                throw new ArgumentNullException("MeasureSchemeReports");
            }

            // The scheme is required to build the report filter and the template lookup.
            // equipTypeInfo may be null.
            if (schemeInfo == null)
            {
                throw new ArgumentException("SchemeInfo");
            }

            // Single-selection grid. The filter limits it to measure-scheme reports for this
            // scheme, the equipment code (null without an equipment type) and the equipment's
            // archive types.
            reportsControl = new VspDataControlReportsGrid
            {
                GettingMode = VspDataControlGettingModeEnum.Single,
                Filter = new ReportFilter(ReportTypeEnum.MeasureScheme, schemeInfo, equipTypeInfo?.Code, ReportHelper.GetReportDataSource(equipTypeInfo)),
                Name = nameof(reportsControl),
            };
            // The grid is loaded before it becomes the popup control.
            reportsControl.LoadData();

            // The popup shows the grid of reports filtered for this scheme and equipment type, and
            // it closes when focus is lost or the user clicks outside.
            reportEdit.Properties.PopupControl = CreateDataControlPopupContainer(reportsControl);
            // The popup is as wide as the editor and 240 pixels tall.
            reportEdit.Properties.PopupFormSize = new System.Drawing.Size(reportEdit.Width, 240);
            reportEdit.Properties.CloseOnLostFocus = true;
            reportEdit.Properties.CloseOnOuterMouseClick = true;

            DbReport initBaseDbReport = null;
            ReportTableInfo initBaseReportTable = null;

            if (wrapMeasureSchemeReport != null)
            {
                // The report is reloaded by its key in this form's own unit of work so that it
                // matches the objects the popup grid returns.
                initBaseDbReport = Session.GetObjectByKey<DbReport>(wrapMeasureSchemeReport.ReportId);
                initBaseReportTable = wrapMeasureSchemeReport.ReportTableInfo;
                var landscape = wrapMeasureSchemeReport.Landscape;
                // Landscape is nullable, and only an explicit false selects portrait. A stored
                // null, which non-base reports save, falls to the else branch and checks
                // landscape.
                if (landscape == false)
                {
                    checkOrientationPortrait.Checked = true;
                }
                else
                {
                    checkOrientationLandscape.Checked = true;
                }
            }
            else
            {
                // A new entry starts with the base report, its first template found, and landscape
                // orientation.
                initBaseDbReport = ReportHelper.FindReportBase(Session);
                // Passing Unknown applies no data-source filter beyond the scheme and equipment
                // code. With no templates found, this stays null.
                initBaseReportTable = ReportHelper.FindReportTables(schemeInfo, ReportDataSourceEnum.Unknown, equipTypeInfo?.Code).FirstOrDefault();
                checkOrientationLandscape.Checked = true;
            }

            if (initBaseDbReport != null)
            {
                // If no report was found, the editor stays empty. UpdateComboTemplates then clears
                // the templates and disables orientation.
                reportEdit.EditValue = reportEdit.Properties.ToEditValue(initBaseDbReport);
            }

            // Force is needed because IsDataLoaded is still false here. The EditValueChanged
            // handlers raised by setting EditValue above returned early.
            UpdateComboTemplates(true);

            // A template is preselected only for base reports, because only they use templates.
            if (initBaseDbReport != null && ReportHelper.ReportIsBase(initBaseDbReport) && initBaseReportTable != null)
            {
                comboReportTableInfo.SelectedItem = comboReportTableInfo.Properties.Items.GetItem(initBaseReportTable);
            }

            // This must run before the saved flags are restored below. It re-checks every
            // supported box, so running it afterwards would discard the stored selection.
            UpdateDataSources(true);
            if (wrapMeasureSchemeReport != null)
            {
                checkDataSourceHour.Checked = wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.Hour);
                checkDataSourceDay.Checked = wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.Day);
                checkDataSourceMonth.Checked = wrapMeasureSchemeReport.DataSource.HasFlag(ReportDataSourceEnum.Month);
            }

            if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType) == true)
            {
                // A new entry defaults to the heating mode only.
                checkWinter.Checked = wrapMeasureSchemeReport != null ? wrapMeasureSchemeReport.IsWorkInWinter : true;
                checkSummer.Checked = wrapMeasureSchemeReport != null ? wrapMeasureSchemeReport.IsWorkInSummer : false;
            }
            else
            {
                labelSeason.Visible = checkWinter.Visible = checkSummer.Visible = false;

                // The hidden season row is removed from the height so that no empty gap is left
                // above the buttons.
                ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - 32);
            }

            // From here on, EditValueChanged events from either editor recompute the dependent
            // controls.
            IsDataLoaded = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Controls handlers

        /// <summary>
        /// Closes without setting Params.Result. The designer also gives this button
        /// DialogResult.Cancel, and it is the form's CancelButton, so Escape triggers it.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks run in this order: report, then template and orientation for base reports only,
        /// then archive types, then operating modes, then duplicates. The first failure shows a
        /// warning and returns with the form still open. Only the report, template and orientation
        /// failures also move focus.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            const string errorEmptyReport = "Требуется выбрать отчетную форму.";
            const string errorEmptyTemplate = "Требуется выбрать шаблон.";
            const string errorEmptyOrientation = "Требуется выбрать ориентацию страницы.";
            const string errorEmptyDataSource = "Необходимо выбрать тип данных для отчета.";
            const string errorEmptySeasons = "Необходимо выбрать хотя бы один режим работы.";
            const string errorExistsReport = "Отчет с такими же настройками уже существует.";

            // The edit value is resolved within this form's Session. A null result means no report
            // was chosen.
            var selectedDbReport = (DbReport)reportEdit.Properties.FromEditValue(Session, reportEdit.EditValue);
            if (selectedDbReport == null)
            {
                reportEdit.Focus();
                XtraMessageBox.Show(this, errorEmptyReport, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            ReportTableInfo selectedReportTableInfo = null;
            // Landscape stays null for reports that are not base, so orientation is stored only
            // for base reports.
            bool? landscape = null;
            if (ReportHelper.ReportIsBase(selectedDbReport))
            {
                selectedReportTableInfo = (comboReportTableInfo.SelectedItem as ImageComboBoxItem)?.Value as ReportTableInfo;
                if (selectedReportTableInfo == null)
                {
                    comboReportTableInfo.Focus();
                    XtraMessageBox.Show(this, errorEmptyTemplate, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Both radios share RadioGroupIndex 0, so at most one is checked. Both can be
                // unchecked only if neither was ever set.
                if (!checkOrientationLandscape.Checked && !checkOrientationPortrait.Checked)
                {
                    checkOrientationLandscape.Focus();
                    XtraMessageBox.Show(this, errorEmptyOrientation, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // True means landscape and false means portrait.
                landscape = checkOrientationLandscape.Checked;
            }

            // At least one archive type must be ticked. Only enabled boxes can be ticked by the
            // user.
            if (!checkDataSourceHour.Checked && !checkDataSourceDay.Checked && !checkDataSourceMonth.Checked)
            {
                XtraMessageBox.Show(this, errorEmptyDataSource, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            bool isWinter, isSummer;
            if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType))
            {
                // With seasons, at least one operating mode is required.
                if (!checkWinter.Checked && !checkSummer.Checked)
                {
                    XtraMessageBox.Show(this, errorEmptySeasons, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                isWinter = checkWinter.Checked;
                isSummer = checkSummer.Checked;
            }
            else
            {
                // Schemes without seasons always store both operating modes as true. Such an entry
                // therefore overlaps any same-report entry in the duplicate check.
                isWinter = isSummer = true;
            }

            // The ticked boxes are OR-ed into one flags value. For example, Hour and Month ticked
            // give Hour|Month, and Unknown is the empty start.
            var dataSource = ReportDataSourceEnum.Unknown;
            if (checkDataSourceHour.Checked)
            {
                dataSource |= ReportDataSourceEnum.Hour;
            }
            if (checkDataSourceDay.Checked)
            {
                dataSource |= ReportDataSourceEnum.Day;
            }
            if (checkDataSourceMonth.Checked)
            {
                dataSource |= ReportDataSourceEnum.Month;
            }

            // The combined flags are split into single values so that overlap on any one archive
            // type counts as a duplicate, not only an exact match of the whole set.
            var selectedReportDataSourceFlags = VspCommonHelper.GetEnumUsedFlagValues<ReportDataSourceEnum>(dataSource);
            // Two entries conflict when they have the same report and template, share at least one
            // archive type, and share at least one operating mode. Removed entries and the entry
            // being edited are left out. For example, an existing Hour|Day heating entry conflicts
            // with a new Day entry for heating and off-season, because both Day and heating
            // overlap.
            if (msReports.Any(c => !c.IsRemoved && c != wrapMeasureSchemeReport &&
                c.ReportId == selectedDbReport.Id && c.ReportTableInfo == selectedReportTableInfo &&
                selectedReportDataSourceFlags.Any(f => c.DataSource.HasFlag(f)) &&
                ((isWinter && c.IsWorkInWinter == true) || (isSummer && c.IsWorkInSummer == true))))
            {
                // For a non-base report the template compared is null, so it meets only entries of
                // the same report that also have no template.
                XtraMessageBox.Show(this, errorExistsReport, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Params.Result is set only on this path, after every check has passed.
            if (wrapMeasureSchemeReport == null)
            {
                // Editing changes the passed entry in place. Only a new entry gets a fresh
                // wrapper, and either one is returned through Params.Result.
                wrapMeasureSchemeReport = new WrapMeasureSchemeReport(null);
            }
            // Only the report's key is stored, not the DbReport object from this form's Session.
            wrapMeasureSchemeReport.ReportId = selectedDbReport.Id;
            wrapMeasureSchemeReport.SchemeInfo = schemeInfo;
            wrapMeasureSchemeReport.EquipTypeInfo = equipTypeInfo;
            wrapMeasureSchemeReport.ReportTableInfo = selectedReportTableInfo;
            wrapMeasureSchemeReport.DataSource = dataSource;
            wrapMeasureSchemeReport.IsWorkInWinter = isWinter;
            wrapMeasureSchemeReport.IsWorkInSummer = isSummer;
            wrapMeasureSchemeReport.Landscape = landscape;

            Params.Result = wrapMeasureSchemeReport;

            Close();
        }

        /// <summary>
        /// Templates are rebuilt before the archive boxes because UpdateDataSources reads the
        /// template combo's selection for base reports. Reversing the calls would compute from the
        /// old template.
        /// </summary>
        private void reportEdit_EditValueChanged(object sender, EventArgs e)
        {
            UpdateComboTemplates(false);

            UpdateDataSources(false);
        }

        #endregion

        #region Other private methods

        /// <summary>
        /// Rebuilds the template combo for the current report. Only a base report whose own data
        /// source is not Unknown gets templates. The selection prefers the template chosen before
        /// the rebuild, then the first template found, and otherwise none.
        /// </summary>
        private void UpdateComboTemplates(bool force)
        {
            // Events raised while the form is still loading are ignored unless the caller forces
            // the update.
            if (!IsDataLoaded && !force)
            {
                return;
            }

            try // Иногда исключения вызывает код DevExpress. (BeginUpdate/EndUpdate)
            {
                // The chosen template is read before the items are cleared, while it is still among them.
                var savedReportTableInfo = (comboReportTableInfo.SelectedItem as ImageComboBoxItem)?.Value as ReportTableInfo;

                comboReportTableInfo.Properties.BeginUpdate();
                comboReportTableInfo.Properties.Items.Clear();
                ReportTableInfo oldedReportTableInfo = null;

                var selectedDbReport = (DbReport)reportEdit.Properties.FromEditValue(Session, reportEdit.EditValue);
                var reportTableInfos = new List<ReportTableInfo>();
                bool templatesEnable = false;
                if (selectedDbReport != null)
                {
                    // DbReport keeps its data source in a numeric field, so it is cast to the
                    // flags enum here. A base report whose value is Unknown gets no templates and
                    // no orientation.
                    var selectedReportDataSource = (ReportDataSourceEnum)selectedDbReport.DataSource;
                    if (ReportHelper.ReportIsBase(selectedDbReport) && selectedReportDataSource != ReportDataSourceEnum.Unknown)
                    {
                        // For a base report, templates are looked up for all three archive types,
                        // whatever data source the report itself declares.
                        reportTableInfos.AddRange(ReportHelper.FindReportTables(schemeInfo, ReportDataSourceEnum.Hour | ReportDataSourceEnum.Day | ReportDataSourceEnum.Month, equipTypeInfo?.Code));

                        // The previous choice is kept across report changes, even when it comes
                        // from another base report's list.
                        oldedReportTableInfo = savedReportTableInfo;
                        if (oldedReportTableInfo == null && reportTableInfos.Count > 0)
                        {
                            oldedReportTableInfo = reportTableInfos[0];
                        }

                        templatesEnable = true;
                    }
                }

                // Orientation applies only to base reports with a data source. The template combo
                // is enabled only when at least one template was found.
                labelOrientation.Enabled = checkOrientationLandscape.Enabled = checkOrientationPortrait.Enabled = templatesEnable;
                // These two can differ. A base report with a data source but no matching templates
                // enables orientation while the template combo stays disabled and empty.
                labelReportTable.Enabled = comboReportTableInfo.Enabled = reportTableInfos.Count > 0;

                comboReportTableInfo.Properties.Items.AddRange(reportTableInfos.Select(c => new ImageComboBoxItem(c.Name, c)).ToArray());
                comboReportTableInfo.SelectedItem = comboReportTableInfo.Properties.Items.GetItem(oldedReportTableInfo);

                comboReportTableInfo.Properties.EndUpdate();
            }
            catch
            {
                // Balances BeginUpdate so the combo is not left in update mode. The exception is
                // swallowed, so the items may be only partly refilled.
                comboReportTableInfo.Properties.EndUpdate();
            }
        }

        /// <summary>
        /// Recomputes the three archive boxes as the overlap between what the report or template
        /// offers and what the equipment supports. It needs the template combo to be current, and
        /// it runs during load only when forced.
        /// </summary>
        private void UpdateDataSources(bool force)
        {
            if (!IsDataLoaded && !force)
            {
                return;
            }

            var selectedDbReport = (DbReport)reportEdit.Properties.FromEditValue(Session, reportEdit.EditValue);
            ReportDataSourceEnum dataSource = ReportDataSourceEnum.Unknown;
            if (selectedDbReport != null)
            {
                if (!ReportHelper.ReportIsBase(selectedDbReport))
                {
                    // A non-base report offers exactly the archive types it declares, and the
                    // template combo plays no part.
                    dataSource = (ReportDataSourceEnum)selectedDbReport.DataSource;
                }
                else
                {
                    // For base reports, the available archive types come from the chosen template.
                    // With no template chosen, every box ends up disabled.
                    var reportTableInfo = (comboReportTableInfo.SelectedItem as ImageComboBoxItem)?.Value as ReportTableInfo;
                    if (reportTableInfo != null)
                    {
                        dataSource = reportTableInfo.DataSource;
                    }
                }
            }

            // The equipment's archive types, from the same helper that built the report filter.
            var equipTypeDataSource = ReportHelper.GetReportDataSource(equipTypeInfo);

            // Enabled and Checked are set together. An archive type is on only if both the report
            // or template and the equipment support it. For example, a template with Hour|Day and
            // equipment with Day|Month leaves only Day enabled and checked. Every call overwrites
            // what the user had ticked.
            checkDataSourceHour.Enabled = checkDataSourceHour.Checked = dataSource.HasFlag(ReportDataSourceEnum.Hour) && equipTypeDataSource.HasFlag(ReportDataSourceEnum.Hour);
            checkDataSourceDay.Enabled = checkDataSourceDay.Checked = dataSource.HasFlag(ReportDataSourceEnum.Day) && equipTypeDataSource.HasFlag(ReportDataSourceEnum.Day);
            checkDataSourceMonth.Enabled = checkDataSourceMonth.Checked = dataSource.HasFlag(ReportDataSourceEnum.Month) && equipTypeDataSource.HasFlag(ReportDataSourceEnum.Month);
        }

        /// <summary>
        /// A new template changes the archive types on offer, so the boxes are recomputed. While
        /// loading, this call does nothing unless forced.
        /// </summary>
        private void comboReportTableInfo_EditValueChanged(object sender, EventArgs e)
        {
            UpdateDataSources(false);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Designer layout. The button panel is docked to the bottom of the 193-pixel client area,
        /// so when OnLoadData trims 32 pixels for the hidden season row, the buttons stay at the
        /// bottom. Save is the AcceptButton, so Enter runs the save checks.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMeasureSchemeReport));
            this.labelControl1 = new LabelControl();
            this.panelControl2 = new PanelControl();
            this.butOk = new SimpleButton();
            this.butCancel = new SimpleButton();
            this.reportEdit = new VspPopupContainerEdit();
            this.labelReportTable = new LabelControl();
            this.checkDataSourceHour = new CheckEdit();
            this.checkDataSourceDay = new CheckEdit();
            this.checkDataSourceMonth = new CheckEdit();
            this.labelPollDataRead = new LabelControl();
            this.labelSeason = new LabelControl();
            this.checkSummer = new CheckEdit();
            this.checkWinter = new CheckEdit();
            this.comboReportTableInfo = new ImageComboBoxEdit();
            this.checkOrientationPortrait = new CheckEdit();
            this.checkOrientationLandscape = new CheckEdit();
            this.labelOrientation = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSummer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationPortrait.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationLandscape.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(89, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Отчетная форма:";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 148);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(584, 45);
            this.panelControl2.TabIndex = 14;
            // 
            // butOk
            // 
            this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butOk.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(366, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(472, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            // 
            // reportEdit
            // 
            this.reportEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.reportEdit.Location = new System.Drawing.Point(110, 9);
            this.reportEdit.Name = "reportEdit";
            this.reportEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.reportEdit.Size = new System.Drawing.Size(462, 20);
            this.reportEdit.TabIndex = 1;
            this.reportEdit.EditValueChanged += new EventHandler(this.reportEdit_EditValueChanged);
            // 
            // labelReportTable
            // 
            this.labelReportTable.Location = new System.Drawing.Point(12, 38);
            this.labelReportTable.Name = "labelReportTable";
            this.labelReportTable.Size = new System.Drawing.Size(44, 13);
            this.labelReportTable.TabIndex = 2;
            this.labelReportTable.Text = "Шаблон:";
            // 
            // checkDataSourceHour
            // 
            this.checkDataSourceHour.Location = new System.Drawing.Point(140, 88);
            this.checkDataSourceHour.Name = "checkDataSourceHour";
            this.checkDataSourceHour.Properties.AutoWidth = true;
            this.checkDataSourceHour.Properties.Caption = "часовые архивы";
            this.checkDataSourceHour.Size = new System.Drawing.Size(104, 17);
            this.checkDataSourceHour.TabIndex = 8;
            this.checkDataSourceHour.Tag = "pollDataProperties";
            // 
            // checkDataSourceDay
            // 
            this.checkDataSourceDay.Location = new System.Drawing.Point(262, 89);
            this.checkDataSourceDay.Name = "checkDataSourceDay";
            this.checkDataSourceDay.Properties.AutoWidth = true;
            this.checkDataSourceDay.Properties.Caption = "суточные архивы";
            this.checkDataSourceDay.Size = new System.Drawing.Size(110, 17);
            this.checkDataSourceDay.TabIndex = 9;
            this.checkDataSourceDay.Tag = "pollDataProperties";
            // 
            // checkDataSourceMonth
            // 
            this.checkDataSourceMonth.Location = new System.Drawing.Point(388, 89);
            this.checkDataSourceMonth.Name = "checkDataSourceMonth";
            this.checkDataSourceMonth.Properties.AutoWidth = true;
            this.checkDataSourceMonth.Properties.Caption = "месячные архивы";
            this.checkDataSourceMonth.Size = new System.Drawing.Size(110, 17);
            this.checkDataSourceMonth.TabIndex = 10;
            this.checkDataSourceMonth.Tag = "pollDataProperties";
            // 
            // labelPollDataRead
            // 
            this.labelPollDataRead.Location = new System.Drawing.Point(12, 90);
            this.labelPollDataRead.Name = "labelPollDataRead";
            this.labelPollDataRead.Size = new System.Drawing.Size(44, 13);
            this.labelPollDataRead.TabIndex = 7;
            this.labelPollDataRead.Tag = "pollDataProperties";
            this.labelPollDataRead.Text = "Данные:";
            // 
            // labelSeason
            // 
            this.labelSeason.Location = new System.Drawing.Point(12, 116);
            this.labelSeason.Name = "labelSeason";
            this.labelSeason.Size = new System.Drawing.Size(85, 13);
            this.labelSeason.TabIndex = 11;
            this.labelSeason.Tag = "pollDataProperties";
            this.labelSeason.Text = "Режимы работы:";
            // 
            // checkSummer
            // 
            this.checkSummer.Location = new System.Drawing.Point(262, 114);
            this.checkSummer.Name = "checkSummer";
            this.checkSummer.Properties.AutoWidth = true;
            this.checkSummer.Properties.Caption = "межотопительный";
            this.checkSummer.Size = new System.Drawing.Size(114, 17);
            this.checkSummer.TabIndex = 13;
            this.checkSummer.Tag = "pollDataProperties";
            // 
            // checkWinter
            // 
            this.checkWinter.Location = new System.Drawing.Point(140, 114);
            this.checkWinter.Name = "checkWinter";
            this.checkWinter.Properties.AutoWidth = true;
            this.checkWinter.Properties.Caption = "отопительный";
            this.checkWinter.Size = new System.Drawing.Size(94, 17);
            this.checkWinter.TabIndex = 12;
            this.checkWinter.Tag = "pollDataProperties";
            // 
            // comboReportTableInfo
            // 
            this.comboReportTableInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboReportTableInfo.Location = new System.Drawing.Point(110, 35);
            this.comboReportTableInfo.Name = "comboReportTableInfo";
            this.comboReportTableInfo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.comboReportTableInfo.Size = new System.Drawing.Size(462, 20);
            this.comboReportTableInfo.TabIndex = 3;
            this.comboReportTableInfo.EditValueChanged += new EventHandler(this.comboReportTableInfo_EditValueChanged);
            // 
            // checkOrientationPortrait
            // 
            this.checkOrientationPortrait.Location = new System.Drawing.Point(262, 62);
            this.checkOrientationPortrait.Name = "checkOrientationPortrait";
            this.checkOrientationPortrait.Properties.AutoWidth = true;
            this.checkOrientationPortrait.Properties.Caption = "книжная";
            this.checkOrientationPortrait.Properties.CheckStyle = CheckStyles.Radio;
            this.checkOrientationPortrait.Properties.RadioGroupIndex = 0;
            this.checkOrientationPortrait.Size = new System.Drawing.Size(64, 17);
            this.checkOrientationPortrait.TabIndex = 6;
            this.checkOrientationPortrait.TabStop = false;
            this.checkOrientationPortrait.Tag = "pollDataProperties";
            // 
            // checkOrientationLandscape
            // 
            this.checkOrientationLandscape.Location = new System.Drawing.Point(140, 62);
            this.checkOrientationLandscape.Name = "checkOrientationLandscape";
            this.checkOrientationLandscape.Properties.AutoWidth = true;
            this.checkOrientationLandscape.Properties.Caption = "альбомная";
            this.checkOrientationLandscape.Properties.CheckStyle = CheckStyles.Radio;
            this.checkOrientationLandscape.Properties.RadioGroupIndex = 0;
            this.checkOrientationLandscape.Size = new System.Drawing.Size(74, 17);
            this.checkOrientationLandscape.TabIndex = 5;
            this.checkOrientationLandscape.TabStop = false;
            this.checkOrientationLandscape.Tag = "pollDataProperties";
            // 
            // labelOrientation
            // 
            this.labelOrientation.Location = new System.Drawing.Point(12, 64);
            this.labelOrientation.Name = "labelOrientation";
            this.labelOrientation.Size = new System.Drawing.Size(118, 13);
            this.labelOrientation.TabIndex = 4;
            this.labelOrientation.Tag = "pollDataProperties";
            this.labelOrientation.Text = "Ориентация страницы:";
            // 
            // VspFormMeasureSchemeReport
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(584, 193);
            this.Controls.Add(this.checkOrientationPortrait);
            this.Controls.Add(this.checkOrientationLandscape);
            this.Controls.Add(this.labelOrientation);
            this.Controls.Add(this.comboReportTableInfo);
            this.Controls.Add(this.checkWinter);
            this.Controls.Add(this.checkDataSourceHour);
            this.Controls.Add(this.checkSummer);
            this.Controls.Add(this.checkDataSourceDay);
            this.Controls.Add(this.labelSeason);
            this.Controls.Add(this.checkDataSourceMonth);
            this.Controls.Add(this.labelPollDataRead);
            this.Controls.Add(this.reportEdit);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.labelReportTable);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 150);
            this.Name = "VspFormMeasureSchemeReport";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Отчет на точку учета";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reportEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkDataSourceMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSummer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkWinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationPortrait.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOrientationLandscape.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
