/*
 * Collects report settings in a modal dialog, either for one report object (single mode) or for a
 * set of objects that are printed or exported together (batch mode), and returns them as a new
 * ReportParameters in Params.Result. OnLoadData reads the caller's arguments, fills in missing
 * values from the form's saved settings, decides which groups are shown, lays out the pages and
 * fills every control. Only then does it set IsDataLoaded. After that, changes to the radios,
 * dates and selector run a fixed cascade: the object selector, then the template list, then the
 * period dates, then the unit filter. butOk_Click validates the visible groups and builds the
 * result, and OnSaveConfiguration writes the accepted values back to the form settings for the
 * next session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Printing.Native.PrintEditor;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraReports.UI;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Uses the base form's Session, Params, FormConfiguration and IsDataLoaded. Each change
    /// handler below returns at once while IsDataLoaded is false, so during loading every refresh
    /// has to be called directly.
    /// </summary>
    public class VspFormReportParameters : VspForm
    {
        #region Fields

        #region Buffers

        /// <summary>
        /// A flags value tested with HasFlag for SingleMode and ExportMode. It is set once in
        /// OnLoadData and then decides which branch each method takes.
        /// </summary>
        private VspFormReportParametersMode mode;
        /// <summary>
        /// True only when a ReportInfo argument was passed. It switches UpdateComboObjects,
        /// GetSelectedReportObject, UpdateMeasureUnits and butOk_Click between using the fixed
        /// reportObjects[0] and reading whatever the user selected in the editor.
        /// </summary>
        private bool requiredSelectReportObject;

        /// <summary>
        /// Comes from a ReportTypeEnum argument or from passed parameters. It is copied unchanged
        /// into every result, and BrarerelReport, the display-text handler and the poll-data
        /// indicator test it.
        /// </summary>
        private ReportTypeEnum reportType;
        /// <summary>
        /// Null unless the caller passed a ReportInfo. When set, its ReportObjectType chooses which
        /// popup control is built and which database type butOk_Click expects from the editor.
        /// </summary>
        private ReportInfo reportInfo;

        /// <summary>
        /// Holds clones in this form's session. Single mode reads only index 0, and batch mode and
        /// UpdateMeasureUnits go through all of them. The list stays empty when only a report info
        /// is passed.
        /// </summary>
        private List<ReportObject> reportObjects = new List<ReportObject>();
        /// <summary>
        /// Built lazily by UpdateComboObjects on its first call. A null value means the popup has
        /// not been created yet, and later calls only replace its Filter.
        /// </summary>
        private VspDataControl reportObjectControl;

        /// <summary>
        /// Guards UpdatePeriod against re-entry while it writes the date editors, whose change
        /// handler would otherwise call it again.
        /// </summary>
        private bool lockUpdatePeriod;

        #endregion Buffers

        /// <summary>
        /// Holds only the tab control. Its Relocate result gives the bottom edge from which
        /// OnLoadData sets the form's client height.
        /// </summary>
        private readonly ControlLevelMap levelMapTop = new ControlLevelMap();

        /// <summary>
        /// The Visible flags in these page maps do more than layout. butOk_Click and
        /// OnSaveConfiguration read them to decide which values are validated, returned and saved.
        /// </summary>
        private readonly ControlLevelMap levelMapPage1 = new ControlLevelMap();
        private readonly ControlLevelMap levelMapPage2 = new ControlLevelMap();
        private readonly ControlLevelMap levelMapPage3 = new ControlLevelMap();

        #endregion Fields

        #region Controls

        /// <summary>
        /// The designer's component container. It owns imagePrinters, imagesToolTip and
        /// toolTipController1, and Dispose disposes it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// dateStart and dateEnd share dateEdit1_EditValueChanged. Their values are written both by
        /// the user and by UpdatePeriod.
        /// </summary>
        private VspDateEdit dateStart;
        private LabelControl labelControl2;
        private LabelControl labelControl3;
        private VspDateEdit dateEnd;
        private SimpleButton butCancel;
        private SimpleButton butOk;
        private LabelControl lEquipType;
        private GroupControl groupArchiveType;
        private GroupControl groupPeriod;
        private GroupControl groupObjectBag;
        private GroupControl groupUnits;
        private LabelControl labelControl1;
        /// <summary>
        /// The three archive radios share RadioGroupIndex 0 inside groupArchiveType, and all of
        /// them call checkPeriodType_Checked.
        /// </summary>
        private CheckEdit checkArchiveTypeHour;
        private CheckEdit checkArchiveTypeDay;
        private CheckEdit checkArchiveTypeMonth;
        private CheckEdit checkPeriodSpecified;
        private CheckEdit checkPeriodReporting;
        /// <summary>
        /// Each item's value is a ReportTableInfo. UpdateComboTemplates refills the list, and
        /// butOk_Click reads the selected value.
        /// </summary>
        private ImageComboBoxEdit comboReportTableInfo;
        private GroupControl groupOut;
        private System.Windows.Forms.FolderBrowserDialog dialogFolder;
        /// <summary>
        /// Each item's value is a PrinterInfo, and its image index comes from GetPrinterImageIndex
        /// into imagePrinters.
        /// </summary>
        private ImageComboBoxEdit comboOutToPrinters;
        private CheckEdit checkOutToPrinter;
        private CheckEdit checkOutToFile;
        private TextEdit textOutToFilePath;
        private LabelControl labelControl11;
        private LabelControl labelControl10;
        private LabelControl labelControl9;
        private ImageComboBoxEdit comboOutToFileFormat;
        private SimpleButton butExportDir;
        private ImageCollection imagePrinters;
        private GroupControl groupEquipSeasons;
        private CheckEdit checkSeasonWinter;
        private CheckEdit checkSeasonSummer;
        /// <summary>
        /// Hosts reportObjectControl in a popup. Its EditValue holds either a report form or the
        /// chosen object(s), depending on requiredSelectReportObject.
        /// </summary>
        private VspPopupContainerEdit reportObjectsEdit;
        private LabelControl labelControl12;
        /// <summary>
        /// The designer limits copies to the range 1 to 10 with a decimal value. butOk_Click casts
        /// it to Int32.
        /// </summary>
        private SpinEdit spinCopiesOutToPrinter;
        private CheckEdit checkCollateOutToPrinter;
        private PictureEdit pictureCollateOutToPrinter;
        private VspMeasureUnitGridControl measureUnitGridControl;
        private CheckEdit checkPeriodContract;
        /// <summary>
        /// The items carry a Boolean value, where true is the landscape caption.
        /// </summary>
        private ImageComboBoxEdit comboOrientation;
        private LabelControl labelOrientation;
        /// <summary>
        /// Hidden at design time. UpdatePeriod shows it only when the selected equipment has
        /// archive statistics with a last row time.
        /// </summary>
        private VspPollDataInfoEdit pollDataInfoEdit;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private ImageCollection imagesToolTip;
        private DevExpress.XtraTab.XtraTabControl tabControl;
        private DevExpress.XtraTab.XtraTabPage page1;
        private DevExpress.XtraTab.XtraTabPage page2;
        private GroupControl groupView;
        private CheckEdit checkEnableCalcWhenIdle;
        private CheckEdit checkAddEmptyRows;
        private LabelControl labelControl8;
        private ImageComboBoxEdit comboReportTimeTypes;
        private DevExpress.XtraTab.XtraTabPage page3;
        private GroupControl groupFileName;
        private VspControlReportFileNameTemplatesSelect reportFileNameTemplatesControl;

        #endregion Controls

        #region Properties

        /// <summary>
        /// True only for ReportTypeEnum.Brarerel. Brarerel2019 does not count here, and OnLoadData
        /// handles it separately by hiding groups.
        /// </summary>
        private Boolean BrarerelReport
        {
            get { return reportType == ReportTypeEnum.Brarerel; }
        }

        #endregion Properties

        #region Initialize

        /// <summary>
        /// InitializeComponent must run first, because the orientation items and the level maps
        /// refer to controls it creates.
        /// </summary>
        public VspFormReportParameters()
        {
            InitializeComponent();

            // The last argument, -1, gives the items no image. GetItem later matches the saved
            // Landscape flag against these Boolean values.
            comboOrientation.Properties.Items.Add("Альбомная", true, -1);
            comboOrientation.Properties.Items.Add("Книжная", false, -1);

            // Selecting page1 here means the dialog opens on the parameters page.
            tabControl.SelectedTabPage = page1;

            levelMapTop.StepOfHeight = 6;
            // All four maps use a 6-pixel step. OnLoadData adds that step below the last visible
            // group when it sizes the tab and the form.
            levelMapTop.Set(tabControl, true);

            levelMapPage1.StepOfHeight = 6;
            // Every page-1 group is registered, so OnLoadData can hide any of them by flag and
            // butOk_Click can test the same flags later.
            levelMapPage1.Set(groupArchiveType, true);
            levelMapPage1.Set(groupPeriod, true);
            levelMapPage1.Set(groupObjectBag, true, 1);
            levelMapPage1.Set(groupEquipSeasons, true, 2);
            levelMapPage1.Set(groupView, true, 3);

            levelMapPage2.StepOfHeight = 6;
            // Page 2 holds only the units group. OnLoadData stretches it to fill the page instead
            // of sizing from the Relocate result.
            levelMapPage2.Set(groupUnits, true);

            levelMapPage3.StepOfHeight = 6;
            // The output group and the file-name group are registered separately. Single mode
            // hides only the output group, so page 3 can still show the file-name templates.
            levelMapPage3.Set(groupOut, true);
            levelMapPage3.Set(groupFileName, true, 1);
        }

        /// <summary>
        /// Runs once per dialog and in a fixed order: parse arguments, check the report info, build
        /// defaults, choose the allowed archive types and visibility per mode, set the template
        /// filter, lay out and size the form, pick the archive type, fill the combos, set the
        /// period and units, and finally enable the handlers.
        /// </summary>
        protected override void OnLoadData()
        {
            // All clones, lookups and the default-report update use this unit of work. butOk_Click
            // commits it only when a report form is chosen.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Stays null unless an exact ReportParameters argument is found. In that case the
            // settings-based defaults below are skipped.
            var reportParameters = (ReportParameters)null;
            // Unknown acts as an empty set. Later steps OR data sources into it and test
            // intersections against it, and its final value enables the archive radios.
            var availablePeriodTypes = ReportDataSourceEnum.Unknown;

            // The mode comes from the first mode value passed in, and defaults to SingleMode. A
            // collection of report objects clears SingleMode below, so passing one object keeps
            // single mode and passing a collection switches to batch mode.
            mode = (VspFormReportParametersMode)(Params.Objects.FirstOrDefault(c => c is VspFormReportParametersMode)
                                                         ?? VspFormReportParametersMode.SingleMode);
            // Null entries are skipped. A later argument of the same kind overwrites an earlier
            // one for the parameters, report type and report info, but report objects accumulate.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // This is an exact type match, so an object of a class derived from
                // ReportParameters is not taken as the parameters. The parameters are cloned so
                // that edits made in this dialog never change the caller's instance. The result is
                // always a new object built in butOk_Click.
                if (obj.GetType() == typeof(ReportParameters))
                {
                    reportParameters = (ReportParameters)((ReportParameters)obj).Clone();
                }
                else if (obj is ReportObject || obj is IEnumerable<ReportObject>)
                {
                    if (obj is ReportObject)
                    {
                        var ro = (ReportObject)obj;
                        // Report objects are cloned into this form's own unit of work. All later
                        // lookups, such as GetMeasureSchemes and GetObjectByKey, run against that
                        // session.
                        reportObjects.Add(ro.CloneToSession(Session));
                    }
                    else
                    {
                        reportObjects.AddRange(((IEnumerable<ReportObject>)obj).Select(
                            ro => ro.CloneToSession(Session)));

                        // Only an enumerable of report objects clears SingleMode. Several single
                        // ReportObject arguments still leave the form in single mode, and single
                        // mode reads only reportObjects[0].
                        mode &= ~VspFormReportParametersMode.SingleMode;
                    }
                }
                else if (obj is ReportTypeEnum)
                {
                    // When several ReportTypeEnum arguments are passed, the last one wins.
                    reportType = (ReportTypeEnum)obj;
                }
                else if (obj.IsAssignableTo(typeof(ReportInfo)))
                {
                    // A report info means the user picks the object in the dialog instead of the
                    // report form. It also sets the starting set of allowed archive types from the
                    // report info's data source. The single-object branch below may overwrite that
                    // set.
                    reportInfo = (ReportInfo)obj;
                    requiredSelectReportObject = true;
                    availablePeriodTypes = reportInfo.DataSource;
                }
            }

            // This check comes before any controls are filled. UpdateComboObjects and the
            // display-text handler switch on ReportObjectType, and an undefined type would leave
            // reportObjectControl null.
            if (reportInfo != null && reportInfo.ReportObjectType == ReportObjectTypeEnum.Undefined)
            {
                throw new ArgumentException("Не задан ReportObjectType.");
            }

            // Both editors use the archive's time range as their minimum and maximum.
            dateStart.Properties.MinValue = dateEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            dateStart.Properties.MaxValue = dateEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;

            // When no saved parameters were passed in, everything is rebuilt from the last
            // session's form settings. Each setting falls back to the ReportParameters default
            // when it is missing.
            if (reportParameters == null)
            {
                // A fresh ReportParameters supplies the fallback for each GetSettingValue call, so
                // a first run with no saved settings shows those defaults.
                reportParameters = new ReportParameters();
                // This is the ReportTypeEnum argument, or the enum default when none was passed.
                reportParameters.ReportType = reportType;

                // Each key read here is written under the same name in OnSaveConfiguration.
                // Changing it on only one side makes the value fall back to its default on every
                // load.
                reportParameters.Landscape = FormConfiguration.GetSettingValue(
                    "Landscape", reportParameters.Landscape);

                reportParameters.PeriodType = FormConfiguration.GetSettingValue(
                    "PeriodType", reportParameters.PeriodType);

                // The start and end read here are only starting values. UpdatePeriod later
                // recomputes both from the archive and period types.
                reportParameters.PeriodTimeStart = FormConfiguration.GetSettingValue(
                    "PeriodTimeStart", reportParameters.PeriodTimeStart);

                reportParameters.PeriodTimeEnd = FormConfiguration.GetSettingValue(
                    "PeriodTimeEnd", reportParameters.PeriodTimeEnd);

                reportParameters.ReportTimeType = FormConfiguration.GetSettingValue(
                    "ReportTimeType", reportParameters.ReportTimeType);

                reportParameters.AddEmptyRows = FormConfiguration.GetSettingValue(
                    "AddEmptyRows", reportParameters.AddEmptyRows);

                reportParameters.EnableCalcWhenIdle = FormConfiguration.GetSettingValue(
                    "EnableCalcWhenIdle", reportParameters.EnableCalcWhenIdle);

                // Printer copies and collate are only restored in batch mode. Single mode hides
                // the output group, so those values are neither shown nor saved.
                if (!mode.HasFlag(VspFormReportParametersMode.SingleMode))
                {
                    reportParameters.PrinterSettingsInfo.Copies = FormConfiguration.GetSettingValue(
                        "ExportPrinterSettingsCopies", reportParameters.PrinterSettingsInfo.Copies);

                    reportParameters.PrinterSettingsInfo.Collate = FormConfiguration.GetSettingValue(
                        "ExportPrinterSettingsCollate", reportParameters.PrinterSettingsInfo.Collate);
                }

                foreach (var c in MeasureUnitHelper.MeasureUnitGroups)
                {
                    // Groups without a default view unit are skipped entirely. They get no
                    // MeasureUnits entry and are not restored from settings.
                    var defaultUnit = MeasureUnitHelper.GetDefaultMeasureUnitForView(c.Value);
                    if (defaultUnit != null)
                    {
                        // The key is UnitGroup_ followed by the group's enum name, for example
                        // UnitGroup_Temperature. If the key is missing, the default unit's type is
                        // used.
                        var unitType = FormConfiguration.GetSettingValue(
                            $"UnitGroup_{c.Key.ToString()}", defaultUnit.Type);
                        // A stored unit type that is no longer in MeasureUnits leaves that group
                        // without an entry. It is not replaced by the default unit.
                        if (MeasureUnitHelper.MeasureUnits.TryGetValue(unitType, out defaultUnit))
                        {
                            // The out parameter reuses defaultUnit, so at this point it holds the
                            // unit found for the stored type.
                            reportParameters.MeasureUnits[c.Key] = defaultUnit;
                        }
                    }
                }

                foreach (var c in ReportHelper.AllReportTypeInfos.Keys)
                {
                    // The key is ReporFileNameTemplateId_ followed by the report type info's
                    // ToString text. OnSaveConfiguration builds the same text when it writes or
                    // removes the key.
                    var key = c.ToString();
                    // A missing template setting gives id 0 for that report type. The template
                    // control then receives 0 for every known report type.
                    reportParameters.FileNameTemplateIds[c] = FormConfiguration.GetSettingValue(
                        "ReporFileNameTemplateId_" + key, 0);
                }
            }
            else
            {
                // When parameters are passed in, their report type replaces any ReportTypeEnum
                // argument, whatever order the arguments came in.
                reportType = reportParameters.ReportType;
            }

            // These two flags decide only whether the empty-rows and idle-calculation checkboxes
            // are shown. Each branch below may set them.
            bool enableExportSectionEquip = false, enableExportSectionHeat = false;

            if (mode.HasFlag(VspFormReportParametersMode.SingleMode))
            {
                // The caption is singular in single mode and plural in batch mode.
                this.Text = @"Параметры отчета";

                EquipTypeInfo equipTypeInfo = null;

                // Exactly one object selects a type-specific branch. With a report info and no
                // objects the next branch runs. With several single ReportObject arguments and no
                // report info, neither runs, and the archive types stay as they were.
                if (reportObjects.Count == 1)
                {
                    // For a guard report, each measure scheme widens the allowed archive types.
                    // Schemes without node equipment, or with an unknown equipment type, allow all
                    // of hour, day and month. The starting set is already all three, so the OR
                    // only confirms it.
                    if (reportObjects[0].Type == ReportObjectTypeEnum.MeasureSchemeReportGuard)
                    {
                        enableExportSectionEquip = true;
                        availablePeriodTypes = ReportDataSourceEnum.HourOrDayOrMonth;
                        // Each scheme of the guard object is checked twice: once for its
                        // equipment's data sources and once for heat.
                        foreach (var measureScheme in reportObjects[0].GetMeasureSchemes())
                        {
                            // The equipment type code is reached through the node equipment, then
                            // the equipment, then its type, and is cast to EquipTypeCodeEnum for
                            // the lookup.
                            if (measureScheme.NodeEquipId != null && EquipTypeHelper.TryFindEquipType(
                                (EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code, out equipTypeInfo))
                            {
                                availablePeriodTypes |= ReportHelper.GetReportDataSource(equipTypeInfo);
                            }
                            else
                            {
                                availablePeriodTypes |= ReportDataSourceEnum.HourOrDayOrMonth;
                            }

                            // One scheme whose system type includes heat is enough to show the
                            // idle-calculation option.
                            if (SchemeHelper.IsHaveHeat((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType))
                            {
                                enableExportSectionHeat = true;
                            }
                        }
                    }
                    else if (reportObjects[0].Type == ReportObjectTypeEnum.PointReport)
                    {
                        // Point reports get all three archive types with no equipment check, and
                        // they leave both view checkboxes hidden.
                        availablePeriodTypes = ReportDataSourceEnum.HourOrDayOrMonth;
                    }
                    else if (reportObjects[0].Type == ReportObjectTypeEnum.MultipleMeasureSchemeReport)
                    {
                        availablePeriodTypes = ReportDataSourceEnum.HourOrDayOrMonth;
                    }
                    else if (reportObjects[0].Type == ReportObjectTypeEnum.SingleEquipReport)
                    {
                        // The object is cast straight to DbEquip, so a SingleEquipReport object is
                        // expected to wrap equipment.
                        enableExportSectionEquip = true;
                        // If the equipment type cannot be found, availablePeriodTypes keeps its
                        // earlier value. That is None unless a report info set it, and in that
                        // case all three archive options end up disabled.
                        if (EquipTypeHelper.TryFindEquipType(
                            (EquipTypeCodeEnum)((DbEquip)reportObjects[0].Object).EquipTypeId.Code, out equipTypeInfo))
                        {
                            availablePeriodTypes = ReportHelper.GetReportDataSource(equipTypeInfo);
                        }
                    }
                    else if (reportObjects[0].Type == ReportObjectTypeEnum.MeasureSchemeReport &&
                             reportType == ReportTypeEnum.Operative)
                    {
                        // Only operative measure-scheme reports take this branch. A measure-scheme
                        // report of another type, unless it is Brarerel2019, leaves the allowed
                        // archive types unchanged.
                        enableExportSectionEquip = true;
                        var obj = (DbMeasureScheme)reportObjects[0].Object;
                        if (obj.NodeEquipId != null && EquipTypeHelper.TryFindEquipType(
                            (EquipTypeCodeEnum)obj.NodeEquipId.EquipId.EquipTypeId.Code, out equipTypeInfo))
                        {
                            // The allowed types are replaced here, not ORed in, because there is
                            // only one scheme.
                            availablePeriodTypes = ReportHelper.GetReportDataSource(equipTypeInfo);
                        }
                        else
                        {
                            availablePeriodTypes = ReportDataSourceEnum.HourOrDayOrMonth;
                        }

                        if (SchemeHelper.IsHaveHeat((SchemeSystemTypeEnum)obj.SchemeId.SystemType))
                        {
                            enableExportSectionHeat = true;
                        }
                    }
                    else if (reportObjects[0].Type == ReportObjectTypeEnum.MeasureSchemeReport &&
                             reportType == ReportTypeEnum.Brarerel2019)
                    {
                        // Hiding these three groups means butOk_Click skips the date and view
                        // values and keeps the result's defaults, and OnSaveConfiguration leaves
                        // the saved period untouched.
                        levelMapPage1.ControlLevels[groupArchiveType].Visible = false;
                        levelMapPage1.ControlLevels[groupPeriod].Visible = false;
                        levelMapPage1.ControlLevels[groupView].Visible = false;
                    }
                }
                else if (reportInfo != null)
                {
                    // The view options here depend only on the report info's own type and on its
                    // items' system types. The allowed archive types stay as the report info's
                    // data source.
                    if (reportInfo.ReportType == ReportTypeEnum.Operative ||
                        reportInfo.ReportType == ReportTypeEnum.Monitoring)
                    {
                        enableExportSectionEquip = true;
                        // Items without a system type are skipped. Any one heat-carrying item
                        // shows the idle-calculation option.
                        foreach (var c in reportInfo.ReportItems)
                        {
                            if (c.SystemType.HasValue)
                            {
                                if (SchemeHelper.IsHaveHeat(c.SystemType.Value))
                                {
                                    enableExportSectionHeat = true;
                                }
                            }
                        }
                    }
                    else if (reportType == ReportTypeEnum.Brarerel2019)
                    {
                        levelMapPage1.ControlLevels[groupArchiveType].Visible = false;
                        levelMapPage1.ControlLevels[groupPeriod].Visible = false;
                        levelMapPage1.ControlLevels[groupView].Visible = false;
                    }
                }

                // Seasons and output are batch-mode settings. Single mode always hides them,
                // whatever the branches above decided.
                levelMapPage1.ControlLevels[groupEquipSeasons].Visible = false;

                // groupFileName is never hidden here, so page 3 still shows the file-name
                // templates in single mode.
                levelMapPage3.ControlLevels[groupOut].Visible = false;
            }
            else
            {
                // Batch mode has no object selector. It shows the output group and adds seasons
                // when measure-scheme reports are present.
                this.Text = @"Параметры отчетов";

                // Every batch run shows the empty-rows option, whatever the objects are.
                enableExportSectionEquip = true;

                // In batch mode the allowed archive types are the union over every object's
                // equipment type. One object that supports months is enough to enable the monthly
                // option for all of them.
                foreach (var c in reportObjects)
                {
                    // Objects without equipment add no data source. FindEquipType's result goes
                    // straight into GetReportDataSource.
                    var equip = c.GetEquip();
                    if (equip != null)
                    {
                        availablePeriodTypes |= ReportHelper.GetReportDataSource(
                            EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code));
                    }

                    var measureScheme = c.GetMeasureScheme();
                    if (measureScheme != null && SchemeHelper.IsHaveHeat((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType))
                    {
                        enableExportSectionHeat = true;
                    }
                }

                // Path priority is: the path from the passed parameters if they were for file
                // output, then the last saved path, then the archive report-history folder.
                if (reportParameters.ExportDest == ExportDestEnum.ToFile &&
                    !reportParameters.ExportFilePath.IsNullOrWhiteSpace())
                {
                    // The passed path is used only when those parameters were for file output and
                    // the path is not blank.
                    textOutToFilePath.Text = reportParameters.ExportFilePath;
                }

                // Also reached when the parameters gave no path or were for printing.
                if (textOutToFilePath.Text.IsNullOrWhiteSpace())
                {
                    // The archive report-history folder is used only when no ExportFilePath
                    // setting exists.
                    textOutToFilePath.Text = FormConfiguration.GetSettingValue(
                        "ExportFilePath", VspGlobal.GetPath(VspPathInfo.Create(VspPathStoreEnum.Archive, VspPathEnum.ReportHistory)));
                }

                FileFormatInfo exportFormatInfo;
                // Brarerel reports offer only their own spreadsheet format. That format is selected
                // directly, and saved format settings are ignored for them.
                if (BrarerelReport)
                {
                    // FileFormatInfo.Formats is looked up by format, and this item is the only
                    // entry added to the combo.
                    var item = FileFormatInfo.Formats[FileFormatEnum.XlsBrarerel2017];
                    comboOutToFileFormat.Properties.Items.Add(new ImageComboBoxItem(item.DisplayName, item));

                    // Because exportFormatInfo is already set, the saved-format fallback below is
                    // skipped for Brarerel.
                    exportFormatInfo = item;
                }
                else
                {
                    // Every export/print format is offered, in the order of ExportPrintFormats.
                    foreach (var c in FileFormatInfo.ExportPrintFormats)
                    {
                        comboOutToFileFormat.Properties.Items.Add(new ImageComboBoxItem(c.DisplayName, c));
                    }

                    // Passed parameters supply a format only if they were for file output.
                    // Otherwise the saved setting decides.
                    exportFormatInfo = reportParameters.ExportDest == ExportDestEnum.ToFile
                                           ? reportParameters.ExportFormatInfo
                                           : null;
                }

                // Format fallback is: the passed parameters, then the last saved format (default
                // Pdf), then the first export format. If the saved format is not in the list, the
                // first one is used.
                if (exportFormatInfo == null)
                {
                    // The saved format is looked up only in ExportPrintFormats, so a format that
                    // is not in that list yields null here.
                    var lastExportFormat = FormConfiguration.GetSettingValue<FileFormatEnum>(
                        "ExportFormat", FileFormatEnum.Pdf);
                    exportFormatInfo = FileFormatInfo.ExportPrintFormats.FirstOrDefault(
                        c => c.Format == lastExportFormat);
                }

                // If ExportPrintFormats is empty, exportFormatInfo stays null and no item is
                // selected. butOk_Click then refuses file output with its format message.
                if (exportFormatInfo == null && FileFormatInfo.ExportPrintFormats.Count > 0)
                {
                    exportFormatInfo = FileFormatInfo.ExportPrintFormats[0];
                }

                if (exportFormatInfo != null)
                {
                    // GetItem matches by item value, so the FileFormatInfo has to equal one of the
                    // values stored in the items.
                    comboOutToFileFormat.SelectedItem = comboOutToFileFormat.Properties.Items.GetItem(
                        exportFormatInfo);
                }

                // The container lists the installed printers and a DefaultPrinter, which may be
                // null.
                var printerContainer = PrintHelper.GetPrinters();

                foreach (var printerInfo in printerContainer.Printers)
                {
                    // Each item's value is its PrinterInfo, so the fallback below can select a
                    // printer by value. The Int32 printer type goes through the casting overload.
                    comboOutToPrinters.Properties.Items.Add(new ImageComboBoxItem(
                        printerInfo.DisplayName, printerInfo, GetPrinterImageIndex(printerInfo.PrinterType)));
                }

                // Printer fallback is: the printer named in the passed parameters, then the last
                // used printer, then the system default, then the first installed printer.
                // Printers are matched by name, so a renamed or removed printer moves on to the
                // next step.
                var printer = reportParameters.ExportDest == ExportDestEnum.ToPrinter &&
                              reportParameters.PrinterInfo != null
                                  ? printerContainer.Printers.FirstOrDefault(c => c.Name == reportParameters.PrinterInfo.Name)
                                  : null;
                if (printer == null)
                {
                    // Попробовать найти любимый принтер среди доступных.
                    var lastPrinterName = FormConfiguration.GetSettingValue<string>("ExportPrinterName", null);
                    if (!lastPrinterName.IsNullOrWhiteSpace())
                    {
                        printer = printerContainer.Printers.FirstOrDefault(c => c.Name == lastPrinterName);
                    }
                }

                // Если в памяти или в настройках ничего не найдено, то выбрать принтер по умолчанию.
                if (printer == null)
                {
                    printer = printerContainer.DefaultPrinter;
                }

                // Если принтер по умолчанию не установлен на компьютере, то взять любой имеющийся.
                if (printer == null && printerContainer.Printers.Count > 0)
                {
                    printer = printerContainer.Printers[0];
                }

                if (printer != null)
                {
                    // If no printer was found at all, the combo stays empty and butOk_Click asks
                    // the user to pick a printer.
                    comboOutToPrinters.SelectedItem = comboOutToPrinters.Properties.Items.GetItem(printer);
                }

                // In the settings-built case these are the restored copies and collate. With
                // passed parameters they come from those parameters.
                spinCopiesOutToPrinter.Value = reportParameters.PrinterSettingsInfo.Copies;
                checkCollateOutToPrinter.Checked = reportParameters.PrinterSettingsInfo.Collate;

                var lastExportDest = reportParameters.ExportDest;
                // A destination of None is read from settings and defaults to File. Any value
                // other than File or Printer also selects File, so one of the two radio options is
                // always checked.
                if (lastExportDest == ExportDestEnum.None)
                {
                    // Only a None destination is filled from settings. A destination set in the
                    // parameters is used as it is.
                    lastExportDest = FormConfiguration.GetSettingValue("ExportDest", ExportDestEnum.ToFile);
                }

                if (lastExportDest == ExportDestEnum.ToFile)
                {
                    checkOutToFile.Checked = true;
                }
                else if (lastExportDest == ExportDestEnum.ToPrinter)
                {
                    checkOutToPrinter.Checked = true;
                }
                else
                {
                    checkOutToFile.Checked = true;
                }

                // The enables are refreshed directly because setting Checked above may happen
                // before the CheckedChanged handlers have any effect on a freshly loaded form.
                UpdateExportControlEnables();
                // Updates the collate picture to match the Checked value set just above.
                UpdateExportCollatePicture();

                // Export mode shows only the output page. Everything on pages 1 and 2 is hidden,
                // so the result carries only output settings and file-name templates.
                if (mode.HasFlag(VspFormReportParametersMode.ExportMode))
                {
                    // Export mode hides every group on pages 1 and 2. butOk_Click then skips
                    // period, view and unit values, and OnSaveConfiguration skips its whole
                    // non-export block.
                    levelMapPage1.ControlLevels[groupArchiveType].Visible = false;
                    levelMapPage1.ControlLevels[groupPeriod].Visible = false;
                    levelMapPage1.ControlLevels[groupObjectBag].Visible = false;
                    levelMapPage1.ControlLevels[groupEquipSeasons].Visible = false;
                    levelMapPage1.ControlLevels[groupView].Visible = false;
                    levelMapPage2.ControlLevels[groupUnits].Visible = false;
                }
                else
                {
                    // Seasons are offered when at least one object is a measure-scheme report,
                    // even if the other objects are not.
                    if (reportObjects.Any(c => c.Type == ReportObjectTypeEnum.MeasureSchemeReport))
                    {
                        // A season value of None falls back to the saved seasons, default Winter.
                        // Seasons are offered only when at least one object is a measure-scheme
                        // report.
                        var equipSeason = reportParameters.EquipSeasons;
                        if (equipSeason == SeasonTypeEnum.None)
                        {
                            equipSeason = FormConfiguration.GetSettingValue(
                                "ExportEquipSeasons", SeasonTypeEnum.Winter);
                        }

                        // Seasons is a flags value, so a saved Winter|Summer checks both boxes.
                        checkSeasonWinter.Checked = equipSeason.HasFlag(SeasonTypeEnum.Winter);
                        checkSeasonSummer.Checked = equipSeason.HasFlag(SeasonTypeEnum.Summer);
                    }
                    else
                    {
                        // Hiding the group also stops butOk_Click from requiring or returning
                        // seasons.
                        levelMapPage1.ControlLevels[groupEquipSeasons].Visible = false;
                    }

                    // In batch mode there is no single object to choose a report form for, so the
                    // report group is always hidden.
                    levelMapPage1.ControlLevels[groupObjectBag].Visible = false;
                }

                if (BrarerelReport)
                {
                    // Brarerel output can go only to a file.
                    checkOutToPrinter.Enabled = false;
                }
            }

            // The empty-rows option is shown only for equipment-based reports. Idle-calculation is
            // shown only when a heat system is involved.
            checkAddEmptyRows.Visible = enableExportSectionEquip;
            checkEnableCalcWhenIdle.Visible = enableExportSectionHeat;

            // The file-name template filter matches what will be generated. It uses the report
            // info's object type, or each object with the current report type, or the two
            // operative defaults when no report type is known.
            if (reportInfo != null)
            {
                // A report info gives one filter entry built from its object type and its report
                // type.
                reportFileNameTemplatesControl.Filter = new ReportTypeFilter(new ReportTypeInfo(
                    reportInfo.ReportObjectType, reportInfo.ReportType));
            }
            else if (reportType != ReportTypeEnum.None)
            {
                // One entry per fixed object, each with the form's report type. With no objects
                // the filter has no entries.
                reportFileNameTemplatesControl.Filter = new ReportTypeFilter(
                    reportObjects.Select(it => new ReportTypeInfo(it.Type, reportType)));
            }
            else
            {
                // With neither a report info nor a report type, the two operative defaults give
                // the filter its content.
                reportFileNameTemplatesControl.Filter = new ReportTypeFilter(new[]
                {
                    new ReportTypeInfo(ReportObjectTypeEnum.SingleEquipReport, ReportTypeEnum.Operative),
                    new ReportTypeInfo(ReportObjectTypeEnum.MeasureSchemeReport, ReportTypeEnum.Operative)
                });
            }
            // The filter is set before LoadData, and then the id map is applied. That map is
            // either restored from settings or carried by the passed parameters.
            reportFileNameTemplatesControl.LoadData();
            reportFileNameTemplatesControl.SetValues(reportParameters.FileNameTemplateIds);

            // The page maps are relocated first. Each Relocate closes the gaps left by hidden
            // groups and returns the bounds of what is left, and the page and tab visibility below
            // is worked out from those same visibility flags.
            var location1 = levelMapPage1.Relocate();
            levelMapPage2.Relocate();
            var location3 = levelMapPage3.Relocate();

            // A page with every group hidden is removed from the tab strip. For example, export
            // mode leaves only page 3.
            page1.PageVisible = levelMapPage1.ControlLevels.Values.Any(c => c.Visible);
            page2.PageVisible = levelMapPage2.ControlLevels.Values.Any(c => c.Visible);
            page3.PageVisible = levelMapPage3.ControlLevels.Values.Any(c => c.Visible);

            // This is an assignment inside the condition. The tab control's level is made visible
            // only if at least one page is still shown, and the tab is resized only in that case.
            if (levelMapTop.ControlLevels[tabControl].Visible = tabControl.TabPages.Any(c => c.PageVisible))
            {
                // The tab control is made tall enough for the taller of page 1 and page 3, and
                // never shorter than 140. For example, if page 1 content ends at 300 and page 3
                // content at 386, the height is max(140, 306, 392) = 392. The tab then grows by
                // 392 minus page 1's current client height. Page 2 is left out because its group
                // is stretched to fit below.
                var height = (new[] { 140, location1.Bottom + levelMapPage1.StepOfHeight, location3.Bottom + levelMapPage3.StepOfHeight }).Max();
                tabControl.Height += height - page1.ClientSize.Height;
            }

            if (page2.PageVisible)
            {
                // The units group fills page 2 down to an 8-pixel bottom margin. Anchoring it on
                // all sides lets it follow any later resize of the page.
                groupUnits.Height = page2.ClientSize.Height - groupUnits.Top - 8;
                groupUnits.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }

            // The top map is relocated after the tab has been resized, so the bottom it returns
            // already includes the new tab height.
            var location = levelMapTop.Relocate();
            // The form height follows the relocated tab control. It adds four layout steps (4 × 6
            // = 24) and the OK button height. For example, a bottom of 442 with a 23-pixel button
            // gives a client height of 442 + 24 + 23 = 489. The width is not changed.
            ClientSize = new Size(ClientSize.Width, location.Bottom + levelMapTop.StepOfHeight * 4 + butOk.Height);

            // Archive options not supported by any selected object are disabled, but they can
            // still be checked. The fallback below picks a supported one.
            checkArchiveTypeHour.Enabled = availablePeriodTypes.HasFlag(ReportDataSourceEnum.Hour);
            checkArchiveTypeDay.Enabled = availablePeriodTypes.HasFlag(ReportDataSourceEnum.Day);
            checkArchiveTypeMonth.Enabled = availablePeriodTypes.HasFlag(ReportDataSourceEnum.Month);

            var defaultArchiveType = false;
            // A saved archive type is used only if at least one selected object supports it.
            // Otherwise the order is Day, then Hour, then Month. defaultArchiveType records that a
            // fallback happened, so UpdatePeriod initialises the start time again.
            if (reportParameters.ArchiveType == ArchiveTypeEnum.None)
            {
                // The saved archive type is read only when the parameters carry None. A type
                // carried by passed parameters is used even if no object supports it.
                var archiveType = FormConfiguration.GetSettingValue(
                    "ArchiveType", reportParameters.ArchiveType);

                // The saved type is kept if its data source overlaps the allowed set. For example,
                // a saved Month with only Hour and Day allowed fails, so Day is chosen and
                // defaultArchiveType becomes true.
                if ((availablePeriodTypes & ReportHelper.GetReportDataSource(archiveType)) != ReportDataSourceEnum.Unknown)
                {
                    reportParameters.ArchiveType = archiveType;
                }
                else
                {
                    defaultArchiveType = true;
                    if (availablePeriodTypes.HasFlag(ReportDataSourceEnum.Day))
                    {
                        reportParameters.ArchiveType = ArchiveTypeEnum.Day;
                    }
                    else if (availablePeriodTypes.HasFlag(ReportDataSourceEnum.Hour))
                    {
                        reportParameters.ArchiveType = ArchiveTypeEnum.Hour;
                    }
                    else if (availablePeriodTypes.HasFlag(ReportDataSourceEnum.Month))
                    {
                        reportParameters.ArchiveType = ArchiveTypeEnum.Month;
                    }
                    else
                    {
                        // With no allowed type the result is None. The switch below still checks
                        // the Day radio, even though Day is disabled.
                        reportParameters.ArchiveType = ArchiveTypeEnum.None;
                    }
                }
            }

            // Day is checked for both Day and None. One archive radio is always checked after
            // loading.
            switch (reportParameters.ArchiveType)
            {
                case ArchiveTypeEnum.Hour:
                    checkArchiveTypeHour.Checked = true;
                    break;

                case ArchiveTypeEnum.Month:
                    checkArchiveTypeMonth.Checked = true;
                    break;

                default:
                    checkArchiveTypeDay.Checked = true;
                    break;
            }

            // Each item's value is a ReportTimeTypeEnum, and butOk_Click casts the selected value
            // back to it.
            comboReportTimeTypes.Properties.Items.Add(new ImageComboBoxItem(
                "окончание расчетного периода", ReportTimeTypeEnum.ReportUtc));
            comboReportTimeTypes.Properties.Items.Add(new ImageComboBoxItem(
                "приборные", ReportTimeTypeEnum.Original));
            // If the loaded type matches neither item, nothing is selected. butOk_Click then keeps
            // the result's default time type.
            comboReportTimeTypes.SelectedItem = comboReportTimeTypes.Properties.Items.GetItem(
                reportParameters.ReportTimeType);

            // These are set even when the checkboxes are hidden. butOk_Click still copies them
            // while the view group is visible.
            checkAddEmptyRows.Checked = reportParameters.AddEmptyRows;
            checkEnableCalcWhenIdle.Checked = reportParameters.EnableCalcWhenIdle;

            // Any period type other than Reporting or Contract, including None, checks Specified.
            if (reportParameters.PeriodType == ReportPeriodTypeEnum.Reporting)
            {
                // These Checked writes raise checkPeriodType_Checked, which returns at once
                // because IsDataLoaded is still false.
                checkPeriodReporting.Checked = true;
            }
            else if (reportParameters.PeriodType == ReportPeriodTypeEnum.Contract)
            {
                checkPeriodContract.Checked = true;
            }
            else
            {
                checkPeriodSpecified.Checked = true;
            }

            // The order matters here. UpdateComboObjects fills reportObjectsEdit, and
            // UpdateComboTemplates reads its EditValue to decide whether the selected report is
            // the base report. IsDataLoaded is still false at this point, so the change handlers
            // return early, and each refresh has to be called directly.
            UpdateComboObjects(reportParameters);
            UpdateComboTemplates();

            // Brarerel fixes the report object, the archive type and both view options. Empty rows
            // is forced on and idle calculation forced off, and the user cannot change either.
            if (BrarerelReport)
            {
                // The control collections are copied to a list before ForEach. Every child of the
                // two groups is disabled, labels included.
                groupObjectBag.Controls.Cast<Control>().ToList().ForEach(c => c.Enabled = false);
                groupArchiveType.Controls.Cast<Control>().ToList().ForEach(c => c.Enabled = false);
                checkAddEmptyRows.Enabled = false;
                checkEnableCalcWhenIdle.Enabled = false;

                // These forced values are what butOk_Click returns whenever the view group is
                // visible.
                checkAddEmptyRows.Checked = true;
                checkEnableCalcWhenIdle.Checked = false;
            }

            // The saved template is selected only if it is still among the templates found for the
            // current object and archive type.
            if (reportParameters.ReportTableInfo != null && comboReportTableInfo.Properties.Items.Count > 0)
            {
                // GetItem matches the saved ReportTableInfo by value against the templates found
                // by UpdateComboTemplates.
                var item = comboReportTableInfo.Properties.Items.GetItem(reportParameters.ReportTableInfo);
                if (item != null)
                {
                    comboReportTableInfo.SelectedItem = item;
                }
            }

            if (comboOrientation.Properties.Items.Count > 0)
            {
                // The orientation items carry a Boolean value, true for landscape. The saved
                // Landscape flag is matched directly against them.
                var day = comboOrientation.Properties.Items.GetItem(reportParameters.Landscape);
                // If the saved flag matches no item, the combo keeps no selection, and butOk_Click
                // requires one only for the base report.
                if (day != null)
                {
                    comboOrientation.SelectedItem = day;
                }
            }

            // These writes raise dateEdit1_EditValueChanged, which returns at once because
            // IsDataLoaded is still false.
            dateStart.DateTime = reportParameters.PeriodTimeStart;
            dateEnd.DateTime = reportParameters.PeriodTimeEnd;
            // This runs after both dates are loaded from the parameters, because the period is
            // computed from the current editor values. It passes true only when the archive type
            // fell back to the built-in default, so the start time is initialised again for that
            // type.
            UpdatePeriod(defaultArchiveType);

            // The parameter units, whether restored or passed in, become the grid's starting
            // values.
            measureUnitGridControl.DefaultMeasureUnits.AddRange(reportParameters.MeasureUnits);
            measureUnitGridControl.LoadData();
            // The force flag is needed because IsDataLoaded is still false, and UpdateMeasureUnits
            // would otherwise return without setting the unit filter. The default units are added
            // before LoadData so the grid starts with them.
            UpdateMeasureUnits(true);

            // Setting this last turns on the change handlers. Every control filled above was set
            // without triggering UpdatePeriod or the other cascades.
            IsDataLoaded = true;
        }

        /// <summary>
        /// PrinterInfo.PrinterType is an Int32, and this overload casts it to PrinterType for the
        /// flag tests.
        /// </summary>
        private int GetPrinterImageIndex(Int32 printerType)
        {
            return GetPrinterImageIndex((PrinterType)printerType);
        }

        /// <summary>
        /// The index follows the imagePrinters order. Printers start at 0 and faxes at 4, default
        /// adds 1 and network adds 2. For example, a default network fax gives 4 + 1 + 2 = 7, and a
        /// plain network printer gives 0 + 2 = 2.
        /// </summary>
        private int GetPrinterImageIndex(PrinterType printerType)
        {
            int imageIndex;
            // The fax flag is tested first, so a type that has both the fax flag and other flags
            // always gets a fax image.
            if (printerType.HasFlag(PrinterType.Fax))
            {
                imageIndex = 4;

                if (printerType.HasFlag(PrinterType.Default))
                {
                    imageIndex++;
                }

                if (printerType.HasFlag(PrinterType.Network))
                {
                    imageIndex += 2;
                }
            }
            else
            {
                imageIndex = 0;

                if (printerType.HasFlag(PrinterType.Default))
                {
                    imageIndex++;
                }

                if (printerType.HasFlag(PrinterType.Network))
                {
                    imageIndex += 2;
                }
            }
            return imageIndex;
        }

        /// <summary>
        /// Fills the object selector in single mode. With no report info it lists report forms for
        /// reportObjects[0]. With a report info it lists objects of the report info's type. The
        /// popup control is built once, and later calls only change its filter.
        /// </summary>
        private void UpdateComboObjects(ReportParameters repParameters)
        {
            // Batch mode has no object selector, so there is nothing to fill.
            if (!mode.HasFlag(VspFormReportParametersMode.SingleMode))
            {
                return;
            }

            // Set only when the popup control is created during this call. It triggers the single
            // LoadData below.
            var fullReset = false;

            // Here the objects are fixed and the user picks a report form. The grid is filtered by
            // report type, object, current user and archive type.
            if (!requiredSelectReportObject)
            {
                if (reportObjectControl == null)
                {
                    lEquipType.Text = "Отчетная форма:";

                    fullReset = true;
                    // In this branch the popup always lists report forms, in single-row selection
                    // mode.
                    reportObjectControl = new VspDataControlReportsGrid();
                    reportObjectControl.GettingMode = VspDataControlGettingModeEnum.Single;
                    reportObjectControl.Name = "reportObjectControl";
                    // The base form's helper wraps the data control in a popup container. It drops
                    // down 240 pixels high and as wide as the editor, and closes on lost focus or
                    // an outside click.
                    reportObjectsEdit.Properties.PopupControl = (PopupContainerControl)CreateDataControlPopupContainer(
                        reportObjectControl);
                    reportObjectsEdit.Properties.PopupFormSize = new Size(reportObjectsEdit.Width, 240);
                    reportObjectsEdit.Properties.CloseOnLostFocus = true;
                    reportObjectsEdit.Properties.CloseOnOuterMouseClick = true;
                }

                // The archive type is ignored when its group is hidden, so hidden layouts are not
                // filtered by a stale radio state.
                var archiveType = ReportDataSourceEnum.Unknown;
                // The archive group is hidden for Brarerel2019, so those report lists are not
                // narrowed by archive type.
                if (levelMapPage1.ControlLevels[groupArchiveType].Visible)
                {
                    archiveType = ReportHelper.GetReportDataSource(GetCheckedArchiveType());
                }

                // Only these five object types get a report filter. Any other type leaves Filter
                // as it is.
                switch (reportObjects[0].Type)
                {
                    case ReportObjectTypeEnum.SingleEquipReport:
                    case ReportObjectTypeEnum.MeasureSchemeReport:
                    case ReportObjectTypeEnum.PointReport:
                    case ReportObjectTypeEnum.MultipleMeasureSchemeReport:
                    case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                        // The current user is loaded by id in this form's session and passed into
                        // the filter along with the type, object and archive source.
                        var user = Session.GetObjectByKey<DbUser>(VspClient.Default.UserId, true);
                        ((VspDataControlReportsGrid)reportObjectControl).Filter = new ReportFilter(
                            reportType, reportObjects[0], user, archiveType);
                        break;
                }

                // Data is loaded only when the control has just been built. Later calls replace
                // only Filter.
                if (fullReset)
                {
                    reportObjectControl.LoadData();
                }

                // Selection fallback is: the report saved in the parameters, then the object's
                // default report, then the base report, then the first visible row. Each step runs
                // only while nothing is selected, so a user's choice survives archive-type
                // changes, which pass null parameters.
                if (reportObjectsEdit.EditValue == null && repParameters != null && repParameters.DbReportId != 0)
                {
                    // The saved report is loaded by DbReportId and converted to an edit value. It
                    // is selected only if that value is among the rows the filter currently shows.
                    reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault(
                        it => it == reportObjectsEdit.Properties.ToEditValue(
                            Session.GetObjectByKey<DbReport>(repParameters.DbReportId)));
                }

                if (reportObjectsEdit.EditValue == null)
                {
                    // GetDefaultReport gives the form stored for this object, which butOk_Click
                    // updates each time a report form is accepted.
                    reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault(
                        it => it == reportObjectsEdit.Properties.ToEditValue(
                            ReportHelper.GetDefaultReport(Session, reportObjects[0])));
                }

                if (reportObjectsEdit.EditValue == null)
                {
                    reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault(
                        it => it == reportObjectsEdit.Properties.ToEditValue(
                            ReportHelper.FindReportBase(Session)));
                }

                if (reportObjectsEdit.EditValue == null)
                {
                    // If the grid shows no rows, EditValue stays null, and butOk_Click then
                    // reports that no report form was found.
                    reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault();
                }
            }
            else
            {
                // The control type and label depend on ReportObjectType. Multiple measure schemes
                // is the only multi-select case, and it restores its selection from
                // SelectedObjects instead of matching one visible row.
                if (reportObjectControl == null)
                {
                    fullReset = true;

                    var gettingMode = VspDataControlGettingModeEnum.Single;
                    // OnLoadData rejects Undefined before this runs, so this switch is reached
                    // only with a set object type.
                    switch (reportInfo.ReportObjectType)
                    {
                        case ReportObjectTypeEnum.SingleEquipReport:
                            reportObjectControl = new VspTreeListControlEquips();
                            lEquipType.Text = "Прибор:";
                            break;

                        case ReportObjectTypeEnum.MeasureSchemeReport:
                            // Only single measure schemes can be picked. Balance groups, scheme
                            // lists and scheme groups are turned off.
                            reportObjectControl = new VspDataControlMeasureSchemes
                            {
                                AllowBalanceGroups = SelectBalanceGroupEnum.None,
                                AllowMeasureSchemeLists = false,
                                AllowMeasureSchemes = true,
                                AllowMeasureSchemeGroups = false
                            };
                            lEquipType.Text = "Точка учета:";
                            break;

                        case ReportObjectTypeEnum.PointReport:
                            // Only balance groups can be picked here. Single measure schemes are
                            // turned off.
                            reportObjectControl = new VspDataControlMeasureSchemes
                            {
                                AllowBalanceGroups = SelectBalanceGroupEnum.BalanceGroup,
                                AllowMeasureSchemeLists = false,
                                AllowMeasureSchemes = false,
                                AllowMeasureSchemeGroups = false
                            };
                            lEquipType.Text = "Балансовая группа:";
                            break;

                        case ReportObjectTypeEnum.MultipleMeasureSchemeReport:
                            // The control starts with an empty selection. The DisplayText handler
                            // is attached only once, because this block runs only while the
                            // control is null.
                            reportObjectControl = new VspObjectMeasureSchemesControl
                            {
                                SelectedData = new VspSelectedData((IEnumerable<object>)null),
                                AllowBalanceGroups = SelectBalanceGroupEnum.BalanceGroup,
                                AllowNodeSubGroups = true,
                                AllowMeasureSchemeGroups = true
                            };
                            ((VspObjectMeasureSchemesControl)reportObjectControl).DisplayText +=
                                VspFormReportParameters_DisplayText;
                            lEquipType.Text = "Точки учета:";
                            // This is the only multi-select case. The edit value then holds a
                            // selection rather than one object.
                            gettingMode = VspDataControlGettingModeEnum.Multi;
                            break;

                        case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                            // Only measure-scheme groups can be picked, which matches the
                            // DbMeasureSchemeGroup that butOk_Click expects.
                            reportObjectControl = new VspDataControlMeasureSchemes
                            {
                                AllowBalanceGroups = SelectBalanceGroupEnum.None,
                                AllowMeasureSchemeLists = false,
                                AllowMeasureSchemes = false,
                                AllowMeasureSchemeGroups = true
                            };
                            lEquipType.Text = "Группа точек учета:";
                            break;
                    }

                    // Single unless the multi-scheme case changed it.
                    reportObjectControl.GettingMode = gettingMode;
                    reportObjectControl.Name = "reportObjectControl";
                    reportObjectsEdit.Properties.PopupControl = (PopupContainerControl)CreateDataControlPopupContainer(
                        reportObjectControl);
                    reportObjectsEdit.Properties.PopupFormSize = new Size(reportObjectsEdit.Width, 240);
                    reportObjectsEdit.Properties.CloseOnLostFocus = true;
                    reportObjectsEdit.Properties.CloseOnOuterMouseClick = true;
                }

                // Null means no archive constraint in the object filter. It is used when the
                // archive group is hidden.
                ArchiveTypeEnum? archiveType = null;
                if (levelMapPage1.ControlLevels[groupArchiveType].Visible)
                {
                    archiveType = GetCheckedArchiveType();
                }

                // The multi-scheme control gets no filter, so its list does not change with the
                // archive type.
                switch (reportInfo.ReportObjectType)
                {
                    case ReportObjectTypeEnum.SingleEquipReport:
                    case ReportObjectTypeEnum.MeasureSchemeReport:
                    case ReportObjectTypeEnum.PointReport:
                    case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                        // The filter combines the report info with the archive type, so changing
                        // the archive type can narrow or widen the object list.
                        reportObjectControl.Filter = new FilterReportObject(reportInfo, archiveType);
                        break;
                }

                if (fullReset)
                {
                    reportObjectControl.LoadData();
                }

                if (reportObjectControl is VspObjectMeasureSchemesControl)
                {
                    if (reportObjectsEdit.EditValue == null && repParameters != null &&
                        repParameters.SelectedObjects != null)
                    {
                        // The stored selection is converted as a whole. It is not matched against
                        // the visible rows.
                        reportObjectsEdit.EditValue = reportObjectsEdit.Properties.ToEditValue(
                            repParameters.SelectedObjects);
                    }
                }
                else
                {
                    if (reportObjectsEdit.EditValue == null && repParameters != null &&
                        repParameters.ReportObject != null)
                    {
                        // The object from the passed parameters is selected only if its edit value
                        // is among the visible rows.
                        reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault(
                            it => it == reportObjectsEdit.Properties.ToEditValue(repParameters.ReportObject.Object));
                    }

                    if (reportObjectsEdit.EditValue == null)
                    {
                        // Falls back to the first visible row. When the list is empty the value
                        // stays null, and butOk_Click reports that none was found.
                        reportObjectsEdit.EditValue = reportObjectControl.GetVisibleObjects().FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// For schematic multi-scheme reports the editor shows one summary caption instead of
        /// listing every selected point. An empty selection shows an empty text.
        /// </summary>
        private void VspFormReportParameters_DisplayText(object sender, VspDataControlDisplayTextEventArgs e)
        {
            // Only schematic multi-scheme reports replace the text. In every other case e.Handled
            // is left as it is and the control formats its own text.
            if (reportInfo.ReportObjectType == ReportObjectTypeEnum.MultipleMeasureSchemeReport &&
                reportType == ReportTypeEnum.Schematic)
            {
                e.DisplayText = e.Objects.Length > 0
                                    ? "<Выбранные точки учета>"
                                    : "";
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds the template list for the selected report form. Templates exist only for the
        /// base report and a known archive type. Orientation is enabled for the base report even
        /// when no template was found.
        /// </summary>
        private void UpdateComboTemplates()
        {
            // Batch mode has no template combo to fill.
            if (!mode.HasFlag(VspFormReportParametersMode.SingleMode))
            {
                return;
            }

            // Brarerel never loads templates. butOk_Click skips the template checks for Brarerel,
            // and the result carries no template.
            if (BrarerelReport)
            {
                return;
            }

            try
            {
                // The previous template is kept across rebuilds so an archive-type change does not
                // reset the user's choice. If the kept template is not in the new list, GetItem
                // finds no item and nothing is selected.
                var oldTable = comboReportTableInfo.SelectedItem is ImageComboBoxItem
                                   ? ((ImageComboBoxItem)comboReportTableInfo.SelectedItem).Value as ReportTableInfo
                                   : null;

                ReportTableInfo item = null;

                // BeginUpdate and EndUpdate bracket the clear and refill, so the combo is updated
                // once.
                comboReportTableInfo.Properties.BeginUpdate();
                comboReportTableInfo.Properties.Items.Clear();

                var _reportTableInfos = new List<ReportTableInfo>();

                // condition means the selected form is the base report. containsReportTemplate
                // means at least one template was found for it.
                var condition = false;
                var containsReportTemplate = false;
                // Here EditValue is tested as a DbReport directly, without the FromEditValue
                // conversion used elsewhere.
                if (reportObjectsEdit.EditValue != null &&
                    reportObjectsEdit.EditValue is DbReport &&
                    ReportHelper.ReportIsBase((DbReport)reportObjectsEdit.EditValue))
                {
                    // Unknown when no archive radio is checked. In that case the list stays empty
                    // but condition is still set below.
                    var archiveType = ReportHelper.GetReportDataSource(GetCheckedArchiveType());
                    if (archiveType != ReportDataSourceEnum.Unknown)
                    {
                        _reportTableInfos.AddRange(ReportHelper.FindReportTables(reportObjects[0], archiveType));
                        // The earlier template is kept even when it is not in the new list. The
                        // GetItem below then selects nothing.
                        item = oldTable;
                        if (item == null && _reportTableInfos.Count > 0)
                        {
                            // For point and multi-scheme reports the default is the template whose
                            // system type sets the most flags. With flag counts 1, 3 and 2, the
                            // template with 3 is chosen. Other objects take the first template.
                            if (reportObjects[0].Type == ReportObjectTypeEnum.PointReport ||
                                reportObjects[0].Type == ReportObjectTypeEnum.MultipleMeasureSchemeReport)
                            {
                                // OrderBy keeps ties in their original order, so among equally
                                // large flag sets, Last picks the last one found.
                                item = _reportTableInfos.OrderBy(c => c.ReportItem.SystemType.Value.GetEnumUsedFlagValues().Count).Last();
                            }
                            else
                            {
                                item = _reportTableInfos[0];
                            }
                        }
                    }

                    // Set for the base report even when no archive type is checked, so orientation
                    // is enabled while the template combo may stay disabled.
                    condition = true;
                    containsReportTemplate = _reportTableInfos.Count > 0;
                }

                // For non-base forms both combos and their labels are disabled, and their values
                // are not required on OK.
                labelOrientation.Enabled = comboOrientation.Enabled = condition;
                labelControl1.Enabled = comboReportTableInfo.Enabled = containsReportTemplate;

                comboReportTableInfo.Properties.Items.AddRange(_reportTableInfos.Select(c =>
                                                                                        new ImageComboBoxItem(
                                                                                            c.Name, c)).ToArray());
                // The selection falls back to nothing when the chosen template is not among the
                // new items.
                comboReportTableInfo.SelectedItem = comboReportTableInfo.Properties.Items.GetItem(item);
                comboReportTableInfo.Properties.EndUpdate();

            }
            catch
            {
                // EndUpdate also runs on failure so the combo does not stay locked. The list may
                // then be left empty.
                comboReportTableInfo.Properties.EndUpdate();
            }
        }

        /// <summary>
        /// Both date editors share this handler. Before loading finishes it does nothing, because
        /// the load sets both dates and then calls UpdatePeriod once.
        /// </summary>
        private void dateEdit1_EditValueChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            // false keeps the current start time as the basis instead of initialising it again for
            // the archive type.
            UpdatePeriod(false);
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting a result, so OnSaveConfiguration writes nothing.
            Close();
        }

        private void VspFormReportParameters_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog the same way as the Cancel button.
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Builds a new ReportParameters from the controls, checking them in the order they appear.
        /// Each failed check shows a message and returns with Params.Result unchanged.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // Ignored until OnLoadData has finished, because the controls may not be filled yet.
            if (!IsDataLoaded)
            {
                return;
            }

            try
            {
                // These three carry values from the mode-specific checks into the common part that
                // builds the result.
                DbReport dbReport = null;
                ReportObject currentObject = null;
                ReportTableInfo reportTableInfo = null;

                // A fresh object, so every value not set below keeps the ReportParameters default
                // rather than the loaded one.
                var repParameters = new ReportParameters();
                repParameters.ReportType = reportType;

                if (mode.HasFlag(VspFormReportParametersMode.SingleMode))
                {
                    // In batch mode the template stays null, because UpdateComboTemplates never
                    // fills the combo there.
                    if (comboReportTableInfo.SelectedItem is ImageComboBoxItem)
                    {
                        reportTableInfo = ((ImageComboBoxItem)comboReportTableInfo.SelectedItem).Value as
                                              ReportTableInfo;
                    }

                    // The selected object is read before validation, so the period check below has
                    // an object even when the report-form branch is taken.
                    currentObject = GetSelectedReportObject();

                    if (!requiredSelectReportObject)
                    {
                        dbReport = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue) as DbReport;
                        // A null here means nothing is selected or the value is not a report form.
                        if (dbReport == null)
                        {
                            // If nothing is visible, the user cannot fix this by choosing, so the
                            // editor is not focused.
                            if (!reportObjectControl.GetVisibleObjects().Any())
                            {
                                XtraMessageBox.Show(this, @"Не найдено ни одной отчетной формы для этого объекта.",
                                                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }

                            reportObjectsEdit.Focus();
                            XtraMessageBox.Show(this, @"Требуется выбрать отчетную форму.", VspFormManager.AppCaptionName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Template and orientation are required only for the base report. Other
                        // report forms carry their own layout.
                        if (ReportHelper.ReportIsBase(dbReport) && !BrarerelReport)
                        {
                            // An empty template list means no template exists for this object and
                            // archive type, which the user cannot fix by choosing.
                            if (comboReportTableInfo.Properties.Items.Count == 0)
                            {
                                XtraMessageBox.Show(this, @"Не найдено ни одного шаблона для этого объекта.",
                                                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }

                            if (reportTableInfo == null)
                            {
                                comboReportTableInfo.Focus();
                                XtraMessageBox.Show(this, @"Требуется выбрать шаблон.", VspFormManager.AppCaptionName,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }

                            if (comboOrientation.SelectedItem == null)
                            {
                                comboOrientation.Focus();
                                XtraMessageBox.Show(this, @"Требуется выбрать ориентацию страницы.", VspFormManager.AppCaptionName,
                                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Each case converts the edit value to its database type and rebuilds
                        // currentObject from it, replacing the object read by
                        // GetSelectedReportObject.
                        switch (reportInfo.ReportObjectType)
                        {
                            case ReportObjectTypeEnum.SingleEquipReport:
                                // The as-cast gives null both for an empty selection and for a
                                // value of another type, and both are treated as nothing chosen.
                                var dbEquip = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue) as DbEquip;
                                if (dbEquip == null)
                                {
                                    if (!reportObjectControl.GetVisibleObjects().Any())
                                    {
                                        XtraMessageBox.Show(this, @"Не найдено ни одного прибора данного типа.",
                                                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        return;
                                    }

                                    reportObjectsEdit.Focus();
                                    XtraMessageBox.Show(this, @"Требуется выбрать прибор.", VspFormManager.AppCaptionName,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                currentObject = ReportObject.FromDb(dbEquip);
                                break;

                            case ReportObjectTypeEnum.MeasureSchemeReport:
                                var dbMeasureScheme = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue) as DbMeasureScheme;
                                if (dbMeasureScheme == null)
                                {
                                    if (!reportObjectControl.GetVisibleObjects().Any())
                                    {
                                        XtraMessageBox.Show(this, @"Не найдено ни одной точки учета данного типа.",
                                                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        return;
                                    }

                                    reportObjectsEdit.Focus();
                                    XtraMessageBox.Show(this, @"Требуется выбрать точку учета.", VspFormManager.AppCaptionName,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                currentObject = ReportObject.FromDb(dbMeasureScheme);
                                break;

                            case ReportObjectTypeEnum.PointReport:
                                var dbBalanceGroup = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue) as DbBalanceGroup;
                                if (dbBalanceGroup == null)
                                {
                                    if (!reportObjectControl.GetVisibleObjects().Any())
                                    {
                                        XtraMessageBox.Show(this, @"Не найдено ни одной балансовой группы.",
                                                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        return;
                                    }

                                    reportObjectsEdit.Focus();
                                    XtraMessageBox.Show(this, @"Требуется выбрать балансовую группу.", VspFormManager.AppCaptionName,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                currentObject = ReportObject.FromDb(dbBalanceGroup);
                                break;

                            case ReportObjectTypeEnum.MultipleMeasureSchemeReport:
                                // This case uses the summary object built from the selected
                                // points, and saves the raw selection so the dialog can restore it
                                // next time.
                                var vspSelectedData = GetVspSelectedData();
                                // TotalMeasureSchemeIds counts the schemes behind the selection.
                                // Zero means nothing usable was picked.
                                if (vspSelectedData.TotalMeasureSchemeIds.Count == 0)
                                {
                                    reportObjectsEdit.Focus();
                                    XtraMessageBox.Show(this, @"Требуется выбрать точки учета.", VspFormManager.AppCaptionName,
                                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                // Wrapped in a one-element array. UpdateComboObjects later passes
                                // this array to ToEditValue as a whole to restore the selection.
                                repParameters.SelectedObjects = new object[] { vspSelectedData };

                                currentObject = vspSelectedData.GetSummaryReportObject(Session);

                                break;

                            case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                                // Guard reports expect a measure-scheme group, matching the only
                                // kind the guard popup allows.
                                var dbMeasureSchemeGroup = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue) as DbMeasureSchemeGroup;
                                if (dbMeasureSchemeGroup == null)
                                {
                                    if (!reportObjectControl.GetVisibleObjects().Any())
                                    {
                                        XtraMessageBox.Show(this, @"Не найдено ни одной группы точек учета.",
                                                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        return;
                                    }

                                    reportObjectsEdit.Focus();
                                    XtraMessageBox.Show(this, @"Требуется выбрать группу точек учета.",
                                                        VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }

                                currentObject = ReportObject.FromDb(dbMeasureSchemeGroup);
                                break;
                        }
                    }
                }
                else
                {
                    // Batch mode requires an output destination with a complete target. That means
                    // a non-blank folder and a format for files, or a printer. Copies and collate
                    // are always taken from the spin and check controls.
                    if (!checkOutToFile.Checked && !checkOutToPrinter.Checked)
                    {
                        XtraMessageBox.Show(this, @"Выберите способ вывода отчетов.", VspFormManager.AppCaptionName,
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    if (checkOutToFile.Checked)
                    {
                        // Only a blank path is rejected. The folder is not checked for existence.
                        if (textOutToFilePath.Text.IsNullOrWhiteSpace())
                        {
                            XtraMessageBox.Show(this, @"Выберите папку для сохранения.", VspFormManager.AppCaptionName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // The path is copied exactly as typed.
                        repParameters.ExportFilePath = textOutToFilePath.Text;

                        if (comboOutToFileFormat.SelectedItem is ImageComboBoxItem)
                        {
                            // The value of the selected item is the FileFormatInfo stored when the
                            // combo was filled.
                            repParameters.ExportFormatInfo = ((ImageComboBoxItem)comboOutToFileFormat.SelectedItem).Value as FileFormatInfo;
                        }

                        if (repParameters.ExportFormatInfo == null)
                        {
                            XtraMessageBox.Show(this, @"Выберите формат.", VspFormManager.AppCaptionName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // The destination is set only after all checks pass, so a failed check
                        // leaves nothing half-filled that later code could read.
                        repParameters.ExportDest = ExportDestEnum.ToFile;
                    }
                    else
                    {
                        if (comboOutToPrinters.SelectedItem is ImageComboBoxItem)
                        {
                            // The value of the selected item is the PrinterInfo stored when the
                            // printer combo was filled.
                            repParameters.PrinterInfo = ((ImageComboBoxItem)comboOutToPrinters.SelectedItem).Value as PrinterInfo;
                        }

                        if (repParameters.PrinterInfo == null)
                        {
                            XtraMessageBox.Show(this, @"Выберите принтер.", VspFormManager.AppCaptionName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        repParameters.ExportDest = ExportDestEnum.ToPrinter;
                    }

                    // Copies and collate are taken for file output too, from the spin and check
                    // values.
                    repParameters.PrinterSettingsInfo.Copies = (Int32)spinCopiesOutToPrinter.Value;
                    repParameters.PrinterSettingsInfo.Collate = checkCollateOutToPrinter.Checked;

                    // Seasons are required only when the group is shown. At least one must be set,
                    // and both may be set together.
                    if (levelMapPage1.ControlLevels[groupEquipSeasons].Visible)
                    {
                        // Both boxes unchecked is rejected. Either one, or both together, is
                        // accepted.
                        if (!checkSeasonWinter.Checked && !checkSeasonSummer.Checked)
                        {
                            XtraMessageBox.Show(this, @"Выберите хотя бы один режим работы.", VspFormManager.AppCaptionName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // Rebuilt from None, so the result holds exactly the checked seasons. For
                        // example, both checked gives Winter|Summer.
                        repParameters.EquipSeasons = SeasonTypeEnum.None;

                        if (checkSeasonWinter.Checked)
                        {
                            repParameters.EquipSeasons |= SeasonTypeEnum.Winter;
                        }

                        if (checkSeasonSummer.Checked)
                        {
                            repParameters.EquipSeasons |= SeasonTypeEnum.Summer;
                        }
                    }
                }

                // Dates and archive type are validated and stored only when both the archive and
                // period groups are shown. Otherwise the result keeps the ReportParameters
                // defaults for them.
                if (levelMapPage1.ControlLevels[groupArchiveType].Visible && levelMapPage1.ControlLevels[groupPeriod].Visible)
                {
                    // Equal start and end dates pass. Only a start later than the end is rejected.
                    if (dateStart.DateTime > dateEnd.DateTime)
                    {
                        XtraMessageBox.Show(this, @"Время начала вывода отчета позже окончания вывода.",
                                            VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        dateStart.Focus();
                        return;
                    }

                    // Read from the radios, so a disabled but checked archive type is still
                    // returned.
                    repParameters.ArchiveType = GetCheckedArchiveType();
                    repParameters.PeriodType = GetCheckedPeriodType();
                    if (mode.HasFlag(VspFormReportParametersMode.SingleMode))
                    {
                        // The view check runs only in single mode, where there is one concrete
                        // object to test against.
                        var errorEnum = ReportViewHelper.CheckOfView(Session, currentObject,
                                                                     repParameters.ArchiveType, repParameters.ArchiveTableType,
                                                                     dateStart.DateTime, dateEnd.DateTime);
                        // The message is the error's description with a full stop appended.
                        if (errorEnum != ErrorEnum.Ok)
                        {
                            XtraMessageBox.Show(this, String.Format("{0}.", errorEnum.GetDescription()),
                                                VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Only this error is about the start date, so only it moves focus
                            // there.
                            if (errorEnum == ErrorEnum.Err281_Report_OutOfRange)
                            {
                                dateStart.Focus();
                            }

                            return;
                        }
                    }

                    // The dates stored are the editor values, which UpdatePeriod may have adjusted
                    // to the period.
                    repParameters.PeriodTimeStart = dateStart.DateTime;
                    repParameters.PeriodTimeEnd = dateEnd.DateTime;
                }

                if (levelMapPage1.ControlLevels[groupView].Visible)
                {
                    // When no time type is selected, the result keeps its default time type.
                    var reportTimeType = comboReportTimeTypes.SelectedItem as ImageComboBoxItem;
                    if (reportTimeType != null)
                    {
                        repParameters.ReportTimeType = (ReportTimeTypeEnum)reportTimeType.Value;
                    }
                    repParameters.AddEmptyRows = checkAddEmptyRows.Checked;
                    repParameters.EnableCalcWhenIdle = checkEnableCalcWhenIdle.Checked;
                }

                // Null in batch mode and for Brarerel, and whenever no template is selected.
                repParameters.ReportTableInfo = reportTableInfo;

                // Orientation is copied whenever an item is selected, even if the combo is
                // disabled. In that case it keeps its loaded value.
                var orientation = comboOrientation.SelectedItem as ImageComboBoxItem;
                if (orientation != null)
                {
                    // The item value is the Boolean set in the constructor, where true means
                    // landscape.
                    repParameters.Landscape = (Boolean)orientation.Value;
                }

                if (mode.HasFlag(VspFormReportParametersMode.SingleMode))
                {
                    if (!requiredSelectReportObject)
                    {
                        // The chosen report form is stored as the object's default and committed
                        // at once. Later opens pre-select it through GetDefaultReport.
                        repParameters.DbReportId = dbReport.Id;
                        repParameters.ReportObject = reportObjects[0];

                        // The default report is written in this form's session. This is the only
                        // place where the form commits that session.
                        ReportHelper.SetDefaultReport(Session, reportObjects[0], repParameters.DbReportId);
                        Session.CommitChanges();
                    }
                    else
                    {
                        // In the report-info case the object comes from the editor selection,
                        // either one database object or the multi-scheme summary.
                        repParameters.ReportObject = currentObject;
                    }
                }

                if (levelMapPage2.ControlLevels[groupUnits].Visible)
                {
                    // UpsertRange merges the grid values into the result's unit map, adding groups
                    // that are missing and replacing those already present.
                    VspCommonHelper.UpsertRange(repParameters.MeasureUnits, measureUnitGridControl.GetValues());
                    // Temperature is always saved as Celsius. UpdateMeasureUnits removes the
                    // Temperature group from the grid, so the user never picks it.
                    repParameters.MeasureUnits[MeasureUnitGroupTypeEnum.Temperature] =
                        MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Celsius];
                }

                // The template ids are taken in every mode, export mode included, because page 3's
                // file-name group is never hidden.
                repParameters.FileNameTemplateIds = reportFileNameTemplatesControl.GetValues();

                // Result has to be set before the configuration is saved, because
                // OnSaveConfiguration reads Params.Result.
                Params.Result = repParameters;

                SaveConfiguraton();

                // The dialog result is OK only after a complete result has been built and saved.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception)
            {
                // Any failure clears the result, so OnSaveConfiguration saves nothing and the
                // caller gets no parameters. The dialog stays open.
                Params.Result = null;

                // The exception itself is not shown. The user sees the generic internal-operation
                // message.
                XtraMessageBox.Show(this,
                                    ErrorEnum.Err205_InternalOperationError.GetDescription() + ".",
                                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the accepted parameters for the next session. Nothing is saved after Cancel or a
        /// failed OK, because Result is then not a ReportParameters.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            // Any other Result, including null after a failed OK, skips saving altogether.
            if (Params.Result is ReportParameters)
            {
                var reportParameters = (ReportParameters)Params.Result;

                // In export mode nothing is removed and no period, view, orientation or unit
                // setting is written, so those keep their earlier values.
                if (!mode.HasFlag(VspFormReportParametersMode.ExportMode))
                {
                    // Outside export mode, every setting not in this list is removed first. That
                    // includes unit, printer-copy, collate, season and template keys. Those that
                    // still apply are written again below, so keys for report types or units no
                    // longer in use do not pile up.
                    var usedSettingNames = new HashSet<string>();
                    // These names survive the removal even when this run does not rewrite them.
                    // For example, a single-mode run keeps ExportDest and ExportFilePath from the
                    // last batch run.
                    usedSettingNames.Add("ExportDest");
                    usedSettingNames.Add("ExportFilePath");
                    usedSettingNames.Add("ExportFormat");
                    usedSettingNames.Add("ExportPrinterName");
                    usedSettingNames.Add("ArchiveType");
                    usedSettingNames.Add("PeriodType");
                    usedSettingNames.Add("PeriodTimeStart");
                    usedSettingNames.Add("PeriodTimeEnd");
                    usedSettingNames.Add("ReportTimeType");
                    usedSettingNames.Add("AddEmptyRows");
                    usedSettingNames.Add("EnableCalcWhenIdle");

                    // The keys are copied to an array first, so removing entries does not disturb
                    // the loop.
                    foreach (var c in FormConfiguration.Settings.Keys.ToArray())
                    {
                        if (!usedSettingNames.Contains(c))
                        {
                            FormConfiguration.Settings.Remove(c);
                        }
                    }

                    // Landscape is rewritten on every non-export run, even though it is not in the
                    // list of kept names.
                    FormConfiguration.SetSettingValue("Landscape", reportParameters.Landscape);

                    // Period settings are saved only when they were validated and shown, so a
                    // hidden-layout run does not overwrite them with defaults.
                    if (levelMapPage1.ControlLevels[groupArchiveType].Visible &&
                        levelMapPage1.ControlLevels[groupPeriod].Visible)
                    {
                        FormConfiguration.SetSettingValue("ArchiveType", reportParameters.ArchiveType);
                        FormConfiguration.SetSettingValue("PeriodType", reportParameters.PeriodType);
                        FormConfiguration.SetSettingValue("PeriodTimeStart", reportParameters.PeriodTimeStart);
                        FormConfiguration.SetSettingValue("PeriodTimeEnd", reportParameters.PeriodTimeEnd);
                        FormConfiguration.SetSettingValue("ReportTimeType", reportParameters.ReportTimeType);
                    }

                    if (levelMapPage1.ControlLevels[groupView].Visible)
                    {
                        FormConfiguration.SetSettingValue("AddEmptyRows", reportParameters.AddEmptyRows);
                        FormConfiguration.SetSettingValue("EnableCalcWhenIdle", reportParameters.EnableCalcWhenIdle);
                    }

                    // Every group in the result's map is written, including the forced Celsius
                    // temperature when the units group was shown.
                    foreach (var c in reportParameters.MeasureUnits)
                    {
                        FormConfiguration.SetSettingValue(
                            $"UnitGroup_{c.Key.ToString()}", c.Value.Type);
                    }
                }

                // ExportDest is None in single mode, so output settings are written only by batch
                // runs.
                if (reportParameters.ExportDest != ExportDestEnum.None)
                {
                    // Only batch results reach this block, including export-mode runs.
                    FormConfiguration.SetSettingValue("ExportDest", reportParameters.ExportDest);
                    if (reportParameters.ExportDest == ExportDestEnum.ToFile)
                    {
                        // The path is saved as typed, and the next batch load shows it first.
                        FormConfiguration.SetSettingValue("ExportFilePath", reportParameters.ExportFilePath);
                        if (reportParameters.ExportFormatInfo != null)
                        {
                            FormConfiguration.SetSettingValue("ExportFormat", reportParameters.ExportFormatInfo.Format);
                        }
                        else
                        {
                            // A missing format is saved as Pdf, which matches the default used
                            // when loading.
                            FormConfiguration.SetSettingValue(
                                "ExportFormat", FileFormatEnum.Pdf);
                        }
                    }
                    else
                    {
                        if (reportParameters.PrinterInfo != null)
                        {
                            FormConfiguration.SetSettingValue("ExportPrinterName", reportParameters.PrinterInfo.Name);
                        }
                        else
                        {
                            // A null printer name is saved, so the next load finds no last printer
                            // and moves on to the system default.
                            FormConfiguration.SetSettingValue<string>("ExportPrinterName", null);
                        }
                    }

                    // Copies and collate are saved after any batch run, whether the output went to
                    // a file or to a printer.
                    FormConfiguration.SetSettingValue("ExportPrinterSettingsCopies", reportParameters.PrinterSettingsInfo.Copies);
                    FormConfiguration.SetSettingValue("ExportPrinterSettingsCollate", reportParameters.PrinterSettingsInfo.Collate);

                    // Seasons are saved only when their group was shown, and then the result holds
                    // at least one season.
                    if (levelMapPage1.ControlLevels[groupEquipSeasons].Visible)
                    {
                        FormConfiguration.SetSettingValue("ExportEquipSeasons", reportParameters.EquipSeasons);
                    }
                }

                // This loop runs in every mode, export mode included.
                foreach (var c in ReportHelper.AllReportTypeInfos.Keys)
                {
                    var key = c.ToString();
                    int value;
                    // Report types with no chosen template have their key removed, and loading
                    // then treats them as template 0.
                    if (reportParameters.FileNameTemplateIds.TryGetValue(c, out value))
                    {
                        FormConfiguration.SetSettingValue("ReporFileNameTemplateId_" + key, value);
                    }
                    else
                    {
                        FormConfiguration.Settings.Remove("ReporFileNameTemplateId_" + key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the object the period and checks are based on. This is reportObjects[0] when the
        /// form is fixed by the caller, or the editor's selection when the user picks it. It
        /// returns null if nothing is selected or the selection is of another type.
        /// </summary>
        private ReportObject GetSelectedReportObject()
        {
            ReportObject currentObject = null;
            if (!requiredSelectReportObject)
            {
                // With several fixed objects, as in batch mode, there is no single object, and
                // null is returned.
                if (reportObjects.Count == 1)
                {
                    switch (reportObjects[0].Type)
                    {
                        case ReportObjectTypeEnum.SingleEquipReport:
                        case ReportObjectTypeEnum.MeasureSchemeReport:
                        case ReportObjectTypeEnum.MultipleMeasureSchemeReport:
                        case ReportObjectTypeEnum.PointReport:
                        case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                            // Any of the five known types returns the fixed object itself, already
                            // in this form's session.
                            currentObject = reportObjects[0];
                            break;
                    }
                }
            }
            else
            {
                // FromEditValue converts the editor value into objects of this session.
                var obj = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue);
                if (obj != null)
                {
                    // Schematic reports work on a summary object over all selected points. An
                    // empty selection gives null.
                    if (reportType == ReportTypeEnum.Schematic)
                    {
                        // The selection is read again through GetVspSelectedData, which wraps
                        // whatever shape the editor holds.
                        var vspSelectedData = GetVspSelectedData();
                        if (vspSelectedData.TotalMeasureSchemeIds.Count > 0)
                        {
                            currentObject = vspSelectedData.GetSummaryReportObject(Session);
                        }
                    }
                    else if (obj is DbBalanceGroup)
                    {
                        // Each database type is wrapped through the matching ReportObject.FromDb
                        // overload.
                        currentObject = ReportObject.FromDb((DbBalanceGroup)obj);
                    }
                    else if (obj is DbEquip)
                    {
                        currentObject = ReportObject.FromDb((DbEquip)obj);
                    }
                    else if (obj is DbMeasureScheme)
                    {
                        currentObject = ReportObject.FromDb((DbMeasureScheme)obj);
                    }
                }
            }

            return currentObject;
        }

        /// <summary>
        /// Limits the unit grid to the unit groups that the selected objects actually use for the
        /// checked archive type. With no archive type, or no objects, the filter is empty.
        /// </summary>
        private void UpdateMeasureUnits(bool force)
        {
            // force lets OnLoadData apply the filter before IsDataLoaded is set.
            if (!IsDataLoaded && !force)
            {
                return;
            }

            var filterGroups = new HashSet<MeasureUnitGroupTypeEnum>();

            // With no archive radio checked, the filter is left empty apart from the temperature
            // removal.
            var arciveType = GetCheckedArchiveType();
            if (arciveType != ArchiveTypeEnum.None)
            {
                // Sets are used so the same equipment or scheme listed by several objects is only
                // checked once.
                var dbEquips = new HashSet<DbEquip>();
                var dbMeasureSchemes = new HashSet<DbMeasureScheme>();

                // With fixed objects every object contributes, so batch mode takes the union of
                // units across all objects.
                if (!requiredSelectReportObject)
                {
                    foreach (var c in reportObjects)
                    {
                        switch (c.Type)
                        {
                            case ReportObjectTypeEnum.MeasureSchemeReportGuard:
                                // Guard and multi-scheme objects list their schemes, and those are
                                // reloaded by id in this form's session.
                                dbMeasureSchemes.AddRange(Session.GetObjectsByKeys<DbMeasureScheme>(
                                    c.GetMeasureSchemes().Select(c1 => c1.Id).ToArray(), true, true));
                                break;

                            case ReportObjectTypeEnum.MultipleMeasureSchemeReport:
                                dbMeasureSchemes.AddRange(Session.GetObjectsByKeys<DbMeasureScheme>(
                                    c.GetMeasureSchemes().Select(c1 => c1.Id).ToArray(), true, true));
                                break;

                            case ReportObjectTypeEnum.PointReport:
                                // A balance group's schemes come from StatusInfo, taking all
                                // subgroups, and are then loaded by id in this session.
                                dbMeasureSchemes.AddRange(Session.GetObjectsByKeys<DbMeasureScheme>(
                                    StatusInfo.Default.GetMeasureSchemesByBalanceGroup(
                                        c.Id, true, BalanceSubGroupEnum.All), true, true));
                                break;

                            case ReportObjectTypeEnum.SingleEquipReport:
                                // The wrapped object is cast directly to the database type that
                                // matches the report object type.
                                dbEquips.Add((DbEquip)c.Object);
                                break;

                            case ReportObjectTypeEnum.MeasureSchemeReport:
                                dbMeasureSchemes.Add((DbMeasureScheme)c.Object);
                                break;
                        }
                    }
                }
                else
                {
                    // In the report-info case only the current selection counts, and each kind of
                    // selection is resolved to schemes or equipment.
                    var equipOrMeasure = reportObjectsEdit.Properties.FromEditValue(
                        Session, reportObjectsEdit.EditValue);
                    if (equipOrMeasure != null)
                    {
                        if (reportType == ReportTypeEnum.Schematic)
                        {
                            var vspSelectedData = GetVspSelectedData();
                            if (vspSelectedData.TotalMeasureSchemeIds.Count > 0)
                            {
                                dbMeasureSchemes.AddRange(vspSelectedData.TotalMeasureSchemes(Session));
                            }
                        }
                        else
                        {
                            // The checks run in this order: scheme group, then balance group, then
                            // equipment, then single measure scheme. The first that matches wins.
                            var balanceGroup = equipOrMeasure as DbMeasureSchemeGroup;
                            if (balanceGroup != null)
                            {
                                dbMeasureSchemes.AddRange(ReportObject.FromDb(balanceGroup).GetMeasureSchemes());
                            }
                            else
                            {
                                var balanceGroup1 = equipOrMeasure as DbBalanceGroup;
                                if (balanceGroup1 != null)
                                {
                                    dbMeasureSchemes.AddRange(Session.GetObjectsByKeys<DbMeasureScheme>(
                                        StatusInfo.Default.GetMeasureSchemesByBalanceGroup(
                                            balanceGroup1.Id, true, BalanceSubGroupEnum.All), true, true));
                                }
                                else
                                {
                                    var dbEquip = equipOrMeasure as DbEquip;
                                    if (dbEquip != null)
                                    {
                                        dbEquips.Add(dbEquip);
                                    }
                                    else
                                    {
                                        var measureScheme = equipOrMeasure as DbMeasureScheme;
                                        if (measureScheme != null)
                                        {
                                            dbMeasureSchemes.Add(measureScheme);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                if (dbEquips.Count > 0)
                {
                    // Equipment is reduced to distinct type codes, so each equipment type is
                    // looked up once.
                    foreach (var c in dbEquips.Select(c => (EquipTypeCodeEnum)c.EquipTypeId.Code)
                                              .Distinct().ToArray())
                    {
                        // Unknown equipment types, and types with no archive table for the checked
                        // archive type, add no groups.
                        var equipTypeInfo = EquipTypeHelper.FindEquipType(c);
                        if (equipTypeInfo != null)
                        {
                            var tableInfo = equipTypeInfo.FindArchiveTable(arciveType);
                            if (tableInfo != null)
                            {
                                // Only the unit groups used by that archive table are added.
                                filterGroups.AddRange(tableInfo.GetUsedMeasureUnitGroups(true).Select(c1 => c1.Type));
                            }
                        }
                    }
                }

                if (dbMeasureSchemes.Count > 0)
                {
                    // Scheme files are loaded once per distinct scheme id, not once per measure
                    // scheme.
                    foreach (var c in dbMeasureSchemes.Select(c => c.SchemeId).Distinct().ToArray())
                    {
                        // A scheme file that does not load gives null and adds no groups.
                        var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(c));
                        if (schemeInfo != null)
                        {
                            filterGroups.AddRange(schemeInfo.GetUsedMeasureUnitGroups(
                                                                MeasureTypeEnum.All, true).Select(c1 => c1.Type));
                        }
                    }
                }
            }

            // Temperature is always removed from the grid, because butOk_Click forces it to
            // Celsius.
            filterGroups.Remove(MeasureUnitGroupTypeEnum.Temperature);

            // A fresh set is assigned on every call, including an empty one when nothing applies.
            measureUnitGridControl.FilterGroups = filterGroups;
        }

        /// <summary>
        /// Returns the selection as VspSelectedData whatever shape the editor holds. An array is
        /// wrapped as a whole, and a single value, including null, becomes a one-item selection.
        /// </summary>
        private VspSelectedData GetVspSelectedData()
        {
            // The same conversion the editor uses is applied. For example, an array of two schemes
            // becomes one selection of both, and a single balance group becomes a one-item
            // selection.
            var value = reportObjectsEdit.Properties.FromEditValue(Session, reportObjectsEdit.EditValue);
            var vspSelectedData = value as VspSelectedData;
            if (vspSelectedData != null)
            {
                return vspSelectedData;
            }

            var valueArray = value as object[];
            if (valueArray != null)
            {
                return new VspSelectedData(valueArray);
            }

            return new VspSelectedData(new[] { value });
        }

        /// <summary>
        /// The archive radios form one group, so at most one is checked. The order here only
        /// matters if none is checked, and then the result is None.
        /// </summary>
        private ArchiveTypeEnum GetCheckedArchiveType()
        {
            // Hour is tested first, then Day, then Month.
            if (checkArchiveTypeHour.Checked)
            {
                return ArchiveTypeEnum.Hour;
            }

            if (checkArchiveTypeDay.Checked)
            {
                return ArchiveTypeEnum.Day;
            }

            if (checkArchiveTypeMonth.Checked)
            {
                return ArchiveTypeEnum.Month;
            }

            return ArchiveTypeEnum.None;
        }

        /// <summary>
        /// Reporting is tested first, then Contract, then Specified.
        /// </summary>
        private ReportPeriodTypeEnum GetCheckedPeriodType()
        {
            if (checkPeriodReporting.Checked)
            {
                return ReportPeriodTypeEnum.Reporting;
            }

            if (checkPeriodContract.Checked)
            {
                return ReportPeriodTypeEnum.Contract;
            }

            // If none is checked the result is None, and UpdatePeriod then stops before touching
            // the dates.
            if (checkPeriodSpecified.Checked)
            {
                return ReportPeriodTypeEnum.Specified;
            }

            return ReportPeriodTypeEnum.None;
        }

        /// <summary>
        /// Recomputes the start and end dates, their display formats and whether the end date can
        /// be edited, from the archive type, the period type and the selected object. Setting
        /// dateStart and dateEnd below raises dateEdit1_EditValueChanged, which calls back into
        /// this method. The lockUpdatePeriod flag ends that nested call at once, so the dates this
        /// method has just written are not worked out a second time. If there is no archive type or
        /// period type, the dates are left alone, but the poll-data indicator below is still
        /// updated.
        /// </summary>
        private void UpdatePeriod(Boolean initStartTime)
        {
            // Set only while this method writes the editors, so this return catches just the
            // nested call from their change handler.
            if (lockUpdatePeriod)
            {
                return;
            }

            // Declared outside the try, so the indicator block can still use them after a failure
            // in the period computation.
            ReportObject currentObject = null;
            var archiveType = ArchiveTypeEnum.None;
            try
            {
                archiveType = GetCheckedArchiveType();
                if (archiveType == ArchiveTypeEnum.None)
                {
                    // This return leaves the whole method, so in this case the poll-data indicator
                    // keeps its previous state.
                    return;
                }

                var periodType = GetCheckedPeriodType();
                if (periodType == ReportPeriodTypeEnum.None)
                {
                    return;
                }

                // In batch mode this is null, and the period is computed without an object.
                currentObject = GetSelectedReportObject();

                // The period is computed from the current editor values and the period settings
                // read from this session. initStartTime decides whether the start is taken afresh
                // for the archive type.
                var periodData = ReportPeriodData.FromParameters(
                    currentObject, archiveType, periodType,
                    dateStart.DateTime, dateEnd.DateTime, initStartTime,
                    SystemPropertiesReportPeriod.FromDb(Session), null);

                // The flag is set only after the period has been computed, just before the editors
                // are written. Only the writes below, which raise EditValueChanged, need to be
                // guarded.
                lockUpdatePeriod = true;

                // This write raises dateEdit1_EditValueChanged, which calls UpdatePeriod, and that
                // call returns at once because of the lock.
                dateStart.DateTime = periodData.TimeStart;
                if (!periodData.DisplayFormatStart.IsNullOrWhiteSpace() &&
                    !periodData.EditMaskStart.IsNullOrWhiteSpace())
                {
                    // A format is applied only when both the display format and the edit mask are
                    // non-blank. Otherwise the editor keeps its previous format.
                    VspFormCommonHelper.SetDateTimeFormat(dateStart.Properties, periodData.DisplayFormatStart, periodData.EditMaskStart);
                }

                dateEnd.DateTime = periodData.TimeEnd;
                if (!periodData.DisplayFormatEnd.IsNullOrWhiteSpace() &&
                    !periodData.EditMaskEnd.IsNullOrWhiteSpace())
                {
                    VspFormCommonHelper.SetDateTimeFormat(dateEnd.Properties, periodData.DisplayFormatEnd, periodData.EditMaskEnd);
                }

                // When the period fixes the end, the end editor and its label are disabled
                // together.
                dateEnd.Enabled = labelControl3.Enabled = periodData.EnableEnd;

                lockUpdatePeriod = false;
            }
            catch
            {
            }

            // This is a separate try block, so a failure while computing the period never stops
            // the poll-data indicator from being updated or hidden. Any failure here just hides
            // the indicator.
            try
            {
                // Stays null unless every condition below is met. A null value hides the
                // indicator.
                VspPollDataInfoData pollDataInfoData = null;

                // The indicator is shown only for report types that have an archive, and only when
                // the selected object resolves to a piece of equipment. It is reloaded by id in
                // this form's session so the fixed-table statistics are read through that session.
                if (ReportHelper.HasArchive(reportType) && archiveType != ArchiveTypeEnum.None)
                {
                    // Null-conditional, so a null current object just means no equipment.
                    var dbEquip = currentObject?.GetEquip();
                    if (dbEquip != null)
                    {
                        // The equipment is reloaded by id in this form's session before its
                        // statistics are read.
                        var dbEquip1 = Session.GetObjectByKey<DbEquip>(dbEquip.Id, true, false);
                        if (dbEquip1 != null)
                        {
                            // The statistic describes the present archive table of the checked
                            // archive type.
                            var statistic = PollDataTableStatistic.FromEquipProperty(Session, dbEquip1, 
                                archiveType, ArchiveTableTypeEnum.Present);
                            if (statistic != null)
                            {
                                // The indicator data pairs the statistic with the current period,
                                // which the tooltip handler reads later.
                                pollDataInfoData = new VspPollDataInfoData(statistic, dateStart.DateTime, dateEnd.DateTime);
                            }
                        }
                    }
                }

                // A statistic with no last row time counts as no data. The indicator is hidden
                // rather than showing an empty value.
                if (pollDataInfoData != null)
                {
                    var lastRowTime = pollDataInfoData.TableStatistic.GetLastRowTime();
                    if (lastRowTime != null)
                    {
                        // The data is stored before the value is set and the control redrawn, so
                        // painting and the tooltip see the new statistic.
                        pollDataInfoEdit.Properties.PollDataInfo = pollDataInfoData;
                        pollDataInfoEdit.Properties.UseRepositoryValue = true;
                        pollDataInfoEdit.EditValue = lastRowTime.Value;
                        pollDataInfoEdit.Visible = true;
                        pollDataInfoEdit.Invalidate();
                    }
                    else
                    {
                        pollDataInfoEdit.Visible = false;
                    }
                }
                else
                {
                    pollDataInfoEdit.Visible = false;
                }
            }
            catch
            {
                pollDataInfoEdit.Visible = false;
            }
        }

        /// <summary>
        /// Shared by the archive and period radios. An archive change can alter the report filter
        /// and templates, so they are refreshed before the period, which depends on the new
        /// selection.
        /// </summary>
        private void checkPeriodType_Checked(object sender, EventArgs e)
        {
            // During loading, the radio changes set by OnLoadData must not start this cascade.
            if (!IsDataLoaded)
            {
                return;
            }

            // Null parameters mean that only the fallbacks after the saved report can run, and a
            // current selection is kept.
            UpdateComboObjects(null);
            UpdateComboTemplates();
            UpdatePeriod(true);
            // Units are refreshed last, because they depend on both the selection and the checked
            // archive type.
            UpdateMeasureUnits(false);
        }

        /// <summary>
        /// This handler is also wired to the file-format and printer combos, so those changes
        /// refresh templates, period and units too.
        /// </summary>
        private void comboReportObjects_EditValueChanged(object sender, EventArgs e)
        {
            // A new selection may change the base-report state, the object used for the period and
            // the unit groups.
            if (!IsDataLoaded)
            {
                return;
            }

            UpdateComboTemplates();
            UpdatePeriod(false);
            UpdateMeasureUnits(false);
        }

        private void UpdateExportControlEnables()
        {
            // Each file control and its label follow the file radio. The printer controls below
            // follow the printer radio.
            textOutToFilePath.Enabled = checkOutToFile.Checked;
            butExportDir.Enabled = checkOutToFile.Checked;
            comboOutToFileFormat.Enabled = checkOutToFile.Checked;
            labelControl9.Enabled = checkOutToFile.Checked;
            labelControl10.Enabled = checkOutToFile.Checked;

            comboOutToPrinters.Enabled = checkOutToPrinter.Checked;
            spinCopiesOutToPrinter.Enabled = checkOutToPrinter.Checked;
            labelControl11.Enabled = checkOutToPrinter.Checked;
            labelControl12.Enabled = checkOutToPrinter.Checked;
            // Collate is offered only for more than one copy. The spin allows 1 to 10.
            checkCollateOutToPrinter.Enabled = spinCopiesOutToPrinter.Enabled && spinCopiesOutToPrinter.Value > Decimal.One;
        }

        private void UpdateExportCollatePicture()
        {
            // The picture only mirrors the collate checkbox, and it is updated on load and on
            // every change of that box.
            pictureCollateOutToPrinter.Image = checkCollateOutToPrinter.Checked
                                                   ? ObvaTo.Forms.Properties.Resources.PrintCollateYes
                                                   : ObvaTo.Forms.Properties.Resources.PrintCollateNo;
        }

        /// <summary>
        /// Shared by the file and printer radios.
        /// </summary>
        private void checkOutType_CheckedChanged(object sender, EventArgs e)
        {
            UpdateExportControlEnables();
        }

        /// <summary>
        /// Changing the copy count can enable or disable collate.
        /// </summary>
        private void spinCopiesOutToPrinter_EditValueChanged(object sender, EventArgs e)
        {
            UpdateExportControlEnables();
        }

        private void checkCollateOutToPrinter_CheckedChanged(object sender, EventArgs e)
        {
            UpdateExportCollatePicture();
        }

        private void butExportDir_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current path, and Cancel leaves the text as it was.
            dialogFolder.SelectedPath = textOutToFilePath.Text;
            if (dialogFolder.ShowDialog(this) == DialogResult.OK)
            {
                textOutToFilePath.Text = dialogFolder.SelectedPath;
            }
        }

        /// <summary>
        /// Any non-null info is enough for the controller to go on to BeforeShow. The object and
        /// text here are placeholders, and the real tooltip is built in
        /// toolTipController1_BeforeShow.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only the poll-data indicator gets tooltip info. Other controls get none from this
            // handler.
            if (e.SelectedControl == pollDataInfoEdit)
            {
                e.Info = new DevExpress.Utils.ToolTipControlInfo();
                e.Info.Object = "key";
                e.Info.Text = "text";
            }
        }

        private void toolTipController1_BeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
        {
            if (e.SelectedControl == pollDataInfoEdit)
            {
                // The tooltip is shown only when poll-data info produces one. Other controls on
                // this controller keep the default behaviour.
                e.Show = false;
                // The painter builds the tooltip from the poll-data info stored by UpdatePeriod,
                // and it may return null.
                var toolTip = VspPollDataInfoEditPainter.GetToolTip(pollDataInfoEdit.Properties.PollDataInfo);
                if (toolTip != null)
                {
                    e.Show = true;
                    e.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
                    e.SuperTip = toolTip;
                    e.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
                }
                else
                {
                    e.Show = false;
                }
            }
        }
        #endregion Event handlers

        #region Windows form designer

        /// <summary>
        /// Disposes the designer container, which also disposes the components it owns, and then
        /// the form itself.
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
        /// Designer-built layout and wiring. The archive and period radios call
        /// checkPeriodType_Checked, the date editors call dateEdit1_EditValueChanged, and the
        /// object editor plus the file-format and printer combos call
        /// comboReportObjects_EditValueChanged. OK is the AcceptButton, and Cancel is the
        /// CancelButton with DialogResult.Cancel. The copy spin is limited to 1 to 10, and the
        /// radios in each group share group index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormReportParameters));
            this.dateStart = new ObvaTo.Forms.VspDateEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.dateEnd = new ObvaTo.Forms.VspDateEdit();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.lEquipType = new DevExpress.XtraEditors.LabelControl();
            this.groupArchiveType = new DevExpress.XtraEditors.GroupControl();
            this.checkArchiveTypeMonth = new DevExpress.XtraEditors.CheckEdit();
            this.checkArchiveTypeHour = new DevExpress.XtraEditors.CheckEdit();
            this.checkArchiveTypeDay = new DevExpress.XtraEditors.CheckEdit();
            this.groupPeriod = new DevExpress.XtraEditors.GroupControl();
            this.checkPeriodContract = new DevExpress.XtraEditors.CheckEdit();
            this.checkPeriodSpecified = new DevExpress.XtraEditors.CheckEdit();
            this.checkPeriodReporting = new DevExpress.XtraEditors.CheckEdit();
            this.groupObjectBag = new DevExpress.XtraEditors.GroupControl();
            this.comboOrientation = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.reportObjectsEdit = new ObvaTo.Forms.VspPopupContainerEdit();
            this.labelOrientation = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboReportTableInfo = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.groupUnits = new DevExpress.XtraEditors.GroupControl();
            this.measureUnitGridControl = new ObvaTo.Forms.VspMeasureUnitGridControl();
            this.groupOut = new DevExpress.XtraEditors.GroupControl();
            this.pictureCollateOutToPrinter = new DevExpress.XtraEditors.PictureEdit();
            this.checkCollateOutToPrinter = new DevExpress.XtraEditors.CheckEdit();
            this.spinCopiesOutToPrinter = new DevExpress.XtraEditors.SpinEdit();
            this.butExportDir = new DevExpress.XtraEditors.SimpleButton();
            this.textOutToFilePath = new DevExpress.XtraEditors.TextEdit();
            this.comboOutToFileFormat = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.comboOutToPrinters = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imagePrinters = new DevExpress.Utils.ImageCollection(this.components);
            this.checkOutToFile = new DevExpress.XtraEditors.CheckEdit();
            this.checkOutToPrinter = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.page1 = new DevExpress.XtraTab.XtraTabPage();
            this.groupView = new DevExpress.XtraEditors.GroupControl();
            this.checkEnableCalcWhenIdle = new DevExpress.XtraEditors.CheckEdit();
            this.checkAddEmptyRows = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.comboReportTimeTypes = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.groupEquipSeasons = new DevExpress.XtraEditors.GroupControl();
            this.checkSeasonWinter = new DevExpress.XtraEditors.CheckEdit();
            this.checkSeasonSummer = new DevExpress.XtraEditors.CheckEdit();
            this.page2 = new DevExpress.XtraTab.XtraTabPage();
            this.page3 = new DevExpress.XtraTab.XtraTabPage();
            this.groupFileName = new DevExpress.XtraEditors.GroupControl();
            this.reportFileNameTemplatesControl = new ObvaTo.Forms.VspControlReportFileNameTemplatesSelect();
            this.dialogFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.pollDataInfoEdit = new ObvaTo.Forms.VspPollDataInfoEdit();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.imagesToolTip = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dateStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupArchiveType)).BeginInit();
            this.groupArchiveType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupPeriod)).BeginInit();
            this.groupPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodContract.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodSpecified.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodReporting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupObjectBag)).BeginInit();
            this.groupObjectBag.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboOrientation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportObjectsEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupUnits)).BeginInit();
            this.groupUnits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupOut)).BeginInit();
            this.groupOut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCollateOutToPrinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCollateOutToPrinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinCopiesOutToPrinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textOutToFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboOutToFileFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboOutToPrinters.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagePrinters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutToFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutToPrinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.page1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupView)).BeginInit();
            this.groupView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcWhenIdle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAddEmptyRows.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTimeTypes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEquipSeasons)).BeginInit();
            this.groupEquipSeasons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkSeasonWinter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSeasonSummer.Properties)).BeginInit();
            this.page2.SuspendLayout();
            this.page3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupFileName)).BeginInit();
            this.groupFileName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pollDataInfoEdit.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollDataInfoEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesToolTip)).BeginInit();
            this.SuspendLayout();
            // 
            // dateStart
            // 
            this.dateStart.EditValue = null;
            this.dateStart.Location = new System.Drawing.Point(115, 49);
            this.dateStart.Name = "dateStart";
            this.dateStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateStart.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dateStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateStart.Properties.CalendarTimeProperties.Mask.EditMask = "Y";
            this.dateStart.Size = new System.Drawing.Size(152, 20);
            this.dateStart.TabIndex = 4;
            this.dateStart.Tag = "2";
            this.dateStart.EditValueChanged += new System.EventHandler(this.dateEdit1_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(29, 52);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(41, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "Начало:";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(28, 78);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(60, 13);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "Окончание:";
            // 
            // dateEnd
            // 
            this.dateEnd.EditValue = null;
            this.dateEnd.Location = new System.Drawing.Point(115, 75);
            this.dateEnd.Name = "dateEnd";
            this.dateEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEnd.Properties.CalendarTimeProperties.Mask.EditMask = "Y";
            this.dateEnd.Size = new System.Drawing.Size(152, 20);
            this.dateEnd.TabIndex = 6;
            this.dateEnd.Tag = "3";
            this.dateEnd.EditValueChanged += new System.EventHandler(this.dateEdit1_EditValueChanged);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(522, 485);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 4;
            this.butCancel.Tag = "5";
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new System.Drawing.Point(414, 485);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 3;
            this.butOk.Tag = "4";
            this.butOk.Text = "ОК";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // lEquipType
            // 
            this.lEquipType.Location = new System.Drawing.Point(10, 26);
            this.lEquipType.Name = "lEquipType";
            this.lEquipType.Size = new System.Drawing.Size(89, 13);
            this.lEquipType.TabIndex = 0;
            this.lEquipType.Text = "Отчетная форма:";
            // 
            // groupArchiveType
            // 
            this.groupArchiveType.Controls.Add(this.checkArchiveTypeMonth);
            this.groupArchiveType.Controls.Add(this.checkArchiveTypeHour);
            this.groupArchiveType.Controls.Add(this.checkArchiveTypeDay);
            this.groupArchiveType.Location = new System.Drawing.Point(6, 6);
            this.groupArchiveType.Name = "groupArchiveType";
            this.groupArchiveType.Size = new System.Drawing.Size(123, 104);
            this.groupArchiveType.TabIndex = 0;
            this.groupArchiveType.Text = "Тип архива";
            // 
            // checkArchiveTypeMonth
            // 
            this.checkArchiveTypeMonth.Location = new System.Drawing.Point(10, 78);
            this.checkArchiveTypeMonth.Name = "checkArchiveTypeMonth";
            this.checkArchiveTypeMonth.Properties.Caption = "Месячный";
            this.checkArchiveTypeMonth.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkArchiveTypeMonth.Properties.RadioGroupIndex = 0;
            this.checkArchiveTypeMonth.Size = new System.Drawing.Size(75, 17);
            this.checkArchiveTypeMonth.TabIndex = 2;
            this.checkArchiveTypeMonth.TabStop = false;
            this.checkArchiveTypeMonth.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // checkArchiveTypeHour
            // 
            this.checkArchiveTypeHour.Location = new System.Drawing.Point(10, 26);
            this.checkArchiveTypeHour.Name = "checkArchiveTypeHour";
            this.checkArchiveTypeHour.Properties.Caption = "Часовой";
            this.checkArchiveTypeHour.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkArchiveTypeHour.Properties.RadioGroupIndex = 0;
            this.checkArchiveTypeHour.Size = new System.Drawing.Size(75, 17);
            this.checkArchiveTypeHour.TabIndex = 0;
            this.checkArchiveTypeHour.TabStop = false;
            this.checkArchiveTypeHour.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // checkArchiveTypeDay
            // 
            this.checkArchiveTypeDay.Location = new System.Drawing.Point(10, 52);
            this.checkArchiveTypeDay.Name = "checkArchiveTypeDay";
            this.checkArchiveTypeDay.Properties.Caption = "Суточный";
            this.checkArchiveTypeDay.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkArchiveTypeDay.Properties.RadioGroupIndex = 0;
            this.checkArchiveTypeDay.Size = new System.Drawing.Size(75, 17);
            this.checkArchiveTypeDay.TabIndex = 1;
            this.checkArchiveTypeDay.TabStop = false;
            this.checkArchiveTypeDay.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // groupPeriod
            // 
            this.groupPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPeriod.Controls.Add(this.dateStart);
            this.groupPeriod.Controls.Add(this.checkPeriodContract);
            this.groupPeriod.Controls.Add(this.checkPeriodSpecified);
            this.groupPeriod.Controls.Add(this.checkPeriodReporting);
            this.groupPeriod.Controls.Add(this.labelControl2);
            this.groupPeriod.Controls.Add(this.labelControl3);
            this.groupPeriod.Controls.Add(this.dateEnd);
            this.groupPeriod.Location = new System.Drawing.Point(135, 6);
            this.groupPeriod.Name = "groupPeriod";
            this.groupPeriod.Size = new System.Drawing.Size(458, 104);
            this.groupPeriod.TabIndex = 1;
            this.groupPeriod.Text = "Период";
            // 
            // checkPeriodContract
            // 
            this.checkPeriodContract.Location = new System.Drawing.Point(115, 26);
            this.checkPeriodContract.Name = "checkPeriodContract";
            this.checkPeriodContract.Properties.Caption = "Расчетный";
            this.checkPeriodContract.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPeriodContract.Properties.RadioGroupIndex = 0;
            this.checkPeriodContract.Size = new System.Drawing.Size(75, 17);
            this.checkPeriodContract.TabIndex = 1;
            this.checkPeriodContract.TabStop = false;
            this.checkPeriodContract.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // checkPeriodSpecified
            // 
            this.checkPeriodSpecified.Location = new System.Drawing.Point(213, 26);
            this.checkPeriodSpecified.Name = "checkPeriodSpecified";
            this.checkPeriodSpecified.Properties.Caption = "Заданный";
            this.checkPeriodSpecified.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPeriodSpecified.Properties.RadioGroupIndex = 0;
            this.checkPeriodSpecified.Size = new System.Drawing.Size(75, 17);
            this.checkPeriodSpecified.TabIndex = 2;
            this.checkPeriodSpecified.TabStop = false;
            this.checkPeriodSpecified.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // checkPeriodReporting
            // 
            this.checkPeriodReporting.Location = new System.Drawing.Point(10, 26);
            this.checkPeriodReporting.Name = "checkPeriodReporting";
            this.checkPeriodReporting.Properties.Caption = "Отчетный";
            this.checkPeriodReporting.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPeriodReporting.Properties.RadioGroupIndex = 0;
            this.checkPeriodReporting.Size = new System.Drawing.Size(75, 17);
            this.checkPeriodReporting.TabIndex = 0;
            this.checkPeriodReporting.TabStop = false;
            this.checkPeriodReporting.CheckedChanged += new System.EventHandler(this.checkPeriodType_Checked);
            // 
            // groupObjectBag
            // 
            this.groupObjectBag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupObjectBag.Controls.Add(this.comboOrientation);
            this.groupObjectBag.Controls.Add(this.reportObjectsEdit);
            this.groupObjectBag.Controls.Add(this.labelOrientation);
            this.groupObjectBag.Controls.Add(this.labelControl1);
            this.groupObjectBag.Controls.Add(this.lEquipType);
            this.groupObjectBag.Controls.Add(this.comboReportTableInfo);
            this.groupObjectBag.Location = new System.Drawing.Point(6, 116);
            this.groupObjectBag.Name = "groupObjectBag";
            this.groupObjectBag.Size = new System.Drawing.Size(587, 104);
            this.groupObjectBag.TabIndex = 2;
            this.groupObjectBag.Text = "Отчет";
            // 
            // comboOrientation
            // 
            this.comboOrientation.Location = new System.Drawing.Point(134, 76);
            this.comboOrientation.Name = "comboOrientation";
            this.comboOrientation.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboOrientation.Size = new System.Drawing.Size(175, 20);
            this.comboOrientation.TabIndex = 5;
            // 
            // reportObjectsEdit
            // 
            this.reportObjectsEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reportObjectsEdit.Location = new System.Drawing.Point(134, 23);
            this.reportObjectsEdit.Name = "reportObjectsEdit";
            this.reportObjectsEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.reportObjectsEdit.Size = new System.Drawing.Size(446, 20);
            this.reportObjectsEdit.TabIndex = 1;
            this.reportObjectsEdit.EditValueChanged += new System.EventHandler(this.comboReportObjects_EditValueChanged);
            // 
            // labelOrientation
            // 
            this.labelOrientation.Location = new System.Drawing.Point(10, 79);
            this.labelOrientation.Name = "labelOrientation";
            this.labelOrientation.Size = new System.Drawing.Size(118, 13);
            this.labelOrientation.TabIndex = 4;
            this.labelOrientation.Text = "Ориентация страницы:";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 53);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(44, 13);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "Шаблон:";
            // 
            // comboReportTableInfo
            // 
            this.comboReportTableInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboReportTableInfo.Location = new System.Drawing.Point(134, 50);
            this.comboReportTableInfo.Name = "comboReportTableInfo";
            this.comboReportTableInfo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboReportTableInfo.Size = new System.Drawing.Size(446, 20);
            this.comboReportTableInfo.TabIndex = 3;
            this.comboReportTableInfo.Tag = "1";
            // 
            // groupUnits
            // 
            this.groupUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupUnits.Controls.Add(this.measureUnitGridControl);
            this.groupUnits.Location = new System.Drawing.Point(6, 6);
            this.groupUnits.Name = "groupUnits";
            this.groupUnits.Size = new System.Drawing.Size(587, 390);
            this.groupUnits.TabIndex = 1;
            this.groupUnits.Text = "Единицы измерения";
            // 
            // measureUnitGridControl
            // 
            this.measureUnitGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.measureUnitGridControl.Location = new System.Drawing.Point(7, 22);
            this.measureUnitGridControl.Name = "measureUnitGridControl";
            this.measureUnitGridControl.Size = new System.Drawing.Size(573, 360);
            this.measureUnitGridControl.TabIndex = 0;
            // 
            // groupOut
            // 
            this.groupOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupOut.Controls.Add(this.pictureCollateOutToPrinter);
            this.groupOut.Controls.Add(this.checkCollateOutToPrinter);
            this.groupOut.Controls.Add(this.spinCopiesOutToPrinter);
            this.groupOut.Controls.Add(this.butExportDir);
            this.groupOut.Controls.Add(this.textOutToFilePath);
            this.groupOut.Controls.Add(this.comboOutToFileFormat);
            this.groupOut.Controls.Add(this.comboOutToPrinters);
            this.groupOut.Controls.Add(this.checkOutToFile);
            this.groupOut.Controls.Add(this.checkOutToPrinter);
            this.groupOut.Controls.Add(this.labelControl12);
            this.groupOut.Controls.Add(this.labelControl11);
            this.groupOut.Controls.Add(this.labelControl10);
            this.groupOut.Controls.Add(this.labelControl9);
            this.groupOut.Location = new System.Drawing.Point(6, 6);
            this.groupOut.Name = "groupOut";
            this.groupOut.Size = new System.Drawing.Size(587, 205);
            this.groupOut.TabIndex = 0;
            this.groupOut.Text = "Вывод";
            // 
            // pictureCollateOutToPrinter
            // 
            this.pictureCollateOutToPrinter.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureCollateOutToPrinter.Location = new System.Drawing.Point(339, 150);
            this.pictureCollateOutToPrinter.Name = "pictureCollateOutToPrinter";
            this.pictureCollateOutToPrinter.Properties.AllowFocused = false;
            this.pictureCollateOutToPrinter.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pictureCollateOutToPrinter.Properties.Appearance.Options.UseBackColor = true;
            this.pictureCollateOutToPrinter.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureCollateOutToPrinter.Properties.NullText = " ";
            this.pictureCollateOutToPrinter.Properties.ReadOnly = true;
            this.pictureCollateOutToPrinter.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureCollateOutToPrinter.Properties.ShowMenu = false;
            this.pictureCollateOutToPrinter.Size = new System.Drawing.Size(100, 38);
            this.pictureCollateOutToPrinter.TabIndex = 12;
            // 
            // checkCollateOutToPrinter
            // 
            this.checkCollateOutToPrinter.Location = new System.Drawing.Point(187, 159);
            this.checkCollateOutToPrinter.Name = "checkCollateOutToPrinter";
            this.checkCollateOutToPrinter.Properties.AutoWidth = true;
            this.checkCollateOutToPrinter.Properties.Caption = "разобрать по копиям";
            this.checkCollateOutToPrinter.Size = new System.Drawing.Size(127, 17);
            this.checkCollateOutToPrinter.TabIndex = 11;
            this.checkCollateOutToPrinter.CheckedChanged += new System.EventHandler(this.checkCollateOutToPrinter_CheckedChanged);
            // 
            // spinCopiesOutToPrinter
            // 
            this.spinCopiesOutToPrinter.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinCopiesOutToPrinter.Location = new System.Drawing.Point(98, 156);
            this.spinCopiesOutToPrinter.Name = "spinCopiesOutToPrinter";
            this.spinCopiesOutToPrinter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinCopiesOutToPrinter.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.spinCopiesOutToPrinter.Properties.Mask.EditMask = "d";
            this.spinCopiesOutToPrinter.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinCopiesOutToPrinter.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinCopiesOutToPrinter.Size = new System.Drawing.Size(66, 20);
            this.spinCopiesOutToPrinter.TabIndex = 10;
            this.spinCopiesOutToPrinter.EditValueChanged += new System.EventHandler(this.spinCopiesOutToPrinter_EditValueChanged);
            // 
            // butExportDir
            // 
            this.butExportDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butExportDir.Location = new System.Drawing.Point(540, 49);
            this.butExportDir.Name = "butExportDir";
            this.butExportDir.Size = new System.Drawing.Size(34, 23);
            this.butExportDir.TabIndex = 3;
            this.butExportDir.Text = "...";
            this.butExportDir.Click += new System.EventHandler(this.butExportDir_Click);
            // 
            // textOutToFilePath
            // 
            this.textOutToFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOutToFilePath.Location = new System.Drawing.Point(98, 51);
            this.textOutToFilePath.Name = "textOutToFilePath";
            this.textOutToFilePath.Size = new System.Drawing.Size(441, 20);
            this.textOutToFilePath.TabIndex = 2;
            // 
            // comboOutToFileFormat
            // 
            this.comboOutToFileFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboOutToFileFormat.Location = new System.Drawing.Point(98, 78);
            this.comboOutToFileFormat.Name = "comboOutToFileFormat";
            this.comboOutToFileFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboOutToFileFormat.Size = new System.Drawing.Size(476, 20);
            this.comboOutToFileFormat.TabIndex = 5;
            this.comboOutToFileFormat.Tag = "8";
            this.comboOutToFileFormat.EditValueChanged += new System.EventHandler(this.comboReportObjects_EditValueChanged);
            // 
            // comboOutToPrinters
            // 
            this.comboOutToPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboOutToPrinters.Location = new System.Drawing.Point(98, 127);
            this.comboOutToPrinters.Name = "comboOutToPrinters";
            this.comboOutToPrinters.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboOutToPrinters.Properties.SmallImages = this.imagePrinters;
            this.comboOutToPrinters.Size = new System.Drawing.Size(476, 20);
            this.comboOutToPrinters.TabIndex = 8;
            this.comboOutToPrinters.Tag = "8";
            this.comboOutToPrinters.EditValueChanged += new System.EventHandler(this.comboReportObjects_EditValueChanged);
            // 
            // imagePrinters
            // 
            this.imagePrinters.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagePrinters.ImageStream")));
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_Printer_16x16, "Print_Printer_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagePrinters.Images.SetKeyName(0, "Print_Printer_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_DefaultPrinter_16x16, "Print_DefaultPrinter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagePrinters.Images.SetKeyName(1, "Print_DefaultPrinter_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_PrinterNetwork_16x16, "Print_PrinterNetwork_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imagePrinters.Images.SetKeyName(2, "Print_PrinterNetwork_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_DefaultPrinterNetwork_16_x16, "Print_DefaultPrinterNetwork_16_x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imagePrinters.Images.SetKeyName(3, "Print_DefaultPrinterNetwork_16_x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_Fax_16x16, "Print_Fax_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imagePrinters.Images.SetKeyName(4, "Print_Fax_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_DefaultFax_16x16, "Print_DefaultFax_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imagePrinters.Images.SetKeyName(5, "Print_DefaultFax_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_FaxNetwork_16x16, "Print_FaxNetwork_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imagePrinters.Images.SetKeyName(6, "Print_FaxNetwork_16x16");
            this.imagePrinters.InsertImage(global::ObvaTo.Forms.Properties.Resources.Print_DefaultFaxNetwork_16x16, "Print_DefaultFaxNetwork_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imagePrinters.Images.SetKeyName(7, "Print_DefaultFaxNetwork_16x16");
            // 
            // checkOutToFile
            // 
            this.checkOutToFile.Location = new System.Drawing.Point(16, 28);
            this.checkOutToFile.Name = "checkOutToFile";
            this.checkOutToFile.Properties.AutoWidth = true;
            this.checkOutToFile.Properties.Caption = "Сохранить на диске";
            this.checkOutToFile.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkOutToFile.Properties.RadioGroupIndex = 0;
            this.checkOutToFile.Size = new System.Drawing.Size(123, 17);
            this.checkOutToFile.TabIndex = 0;
            this.checkOutToFile.TabStop = false;
            this.checkOutToFile.CheckedChanged += new System.EventHandler(this.checkOutType_CheckedChanged);
            // 
            // checkOutToPrinter
            // 
            this.checkOutToPrinter.Location = new System.Drawing.Point(16, 104);
            this.checkOutToPrinter.Name = "checkOutToPrinter";
            this.checkOutToPrinter.Properties.AutoWidth = true;
            this.checkOutToPrinter.Properties.Caption = "Вывести на печать";
            this.checkOutToPrinter.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkOutToPrinter.Properties.RadioGroupIndex = 0;
            this.checkOutToPrinter.Size = new System.Drawing.Size(117, 17);
            this.checkOutToPrinter.TabIndex = 6;
            this.checkOutToPrinter.TabStop = false;
            this.checkOutToPrinter.CheckedChanged += new System.EventHandler(this.checkOutType_CheckedChanged);
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(37, 159);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(34, 13);
            this.labelControl12.TabIndex = 9;
            this.labelControl12.Text = "копий:";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(37, 130);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(46, 13);
            this.labelControl11.TabIndex = 7;
            this.labelControl11.Text = "принтер:";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(37, 80);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(42, 13);
            this.labelControl10.TabIndex = 4;
            this.labelControl10.Text = "формат:";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(37, 54);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(28, 13);
            this.labelControl9.TabIndex = 1;
            this.labelControl9.Text = "путь:";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabPage = this.page1;
            this.tabControl.Size = new System.Drawing.Size(610, 430);
            this.tabControl.TabIndex = 1;
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.page1,
            this.page2,
            this.page3});
            // 
            // page1
            // 
            this.page1.AutoScroll = true;
            this.page1.Controls.Add(this.groupView);
            this.page1.Controls.Add(this.groupArchiveType);
            this.page1.Controls.Add(this.groupPeriod);
            this.page1.Controls.Add(this.groupEquipSeasons);
            this.page1.Controls.Add(this.groupObjectBag);
            this.page1.Name = "page1";
            this.page1.Size = new System.Drawing.Size(602, 402);
            this.page1.Text = "Параметры";
            // 
            // groupView
            // 
            this.groupView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupView.Controls.Add(this.checkEnableCalcWhenIdle);
            this.groupView.Controls.Add(this.checkAddEmptyRows);
            this.groupView.Controls.Add(this.labelControl8);
            this.groupView.Controls.Add(this.comboReportTimeTypes);
            this.groupView.Location = new System.Drawing.Point(6, 292);
            this.groupView.Name = "groupView";
            this.groupView.Size = new System.Drawing.Size(587, 104);
            this.groupView.TabIndex = 4;
            this.groupView.Text = "Вид";
            // 
            // checkEnableCalcWhenIdle
            // 
            this.checkEnableCalcWhenIdle.Location = new System.Drawing.Point(10, 71);
            this.checkEnableCalcWhenIdle.Name = "checkEnableCalcWhenIdle";
            this.checkEnableCalcWhenIdle.Properties.AutoWidth = true;
            this.checkEnableCalcWhenIdle.Properties.Caption = "Выполнить расчет при наличии нештатных ситуаций";
            this.checkEnableCalcWhenIdle.Size = new System.Drawing.Size(291, 17);
            this.checkEnableCalcWhenIdle.TabIndex = 3;
            // 
            // checkAddEmptyRows
            // 
            this.checkAddEmptyRows.Location = new System.Drawing.Point(10, 48);
            this.checkAddEmptyRows.Name = "checkAddEmptyRows";
            this.checkAddEmptyRows.Properties.AutoWidth = true;
            this.checkAddEmptyRows.Properties.Caption = "Заполнить отчет недостающими записями";
            this.checkAddEmptyRows.Size = new System.Drawing.Size(237, 17);
            this.checkAddEmptyRows.TabIndex = 2;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(10, 26);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(81, 13);
            this.labelControl8.TabIndex = 0;
            this.labelControl8.Text = "Метки времени:";
            // 
            // comboReportTimeTypes
            // 
            this.comboReportTimeTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboReportTimeTypes.Location = new System.Drawing.Point(104, 23);
            this.comboReportTimeTypes.Name = "comboReportTimeTypes";
            this.comboReportTimeTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboReportTimeTypes.Size = new System.Drawing.Size(476, 20);
            this.comboReportTimeTypes.TabIndex = 1;
            this.comboReportTimeTypes.Tag = "8";
            // 
            // groupEquipSeasons
            // 
            this.groupEquipSeasons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupEquipSeasons.Controls.Add(this.checkSeasonWinter);
            this.groupEquipSeasons.Controls.Add(this.checkSeasonSummer);
            this.groupEquipSeasons.Location = new System.Drawing.Point(6, 226);
            this.groupEquipSeasons.Name = "groupEquipSeasons";
            this.groupEquipSeasons.Size = new System.Drawing.Size(587, 60);
            this.groupEquipSeasons.TabIndex = 3;
            this.groupEquipSeasons.Text = "Режимы работы";
            // 
            // checkSeasonWinter
            // 
            this.checkSeasonWinter.Location = new System.Drawing.Point(10, 26);
            this.checkSeasonWinter.Name = "checkSeasonWinter";
            this.checkSeasonWinter.Properties.AutoWidth = true;
            this.checkSeasonWinter.Properties.Caption = "Отопительный";
            this.checkSeasonWinter.Size = new System.Drawing.Size(96, 17);
            this.checkSeasonWinter.TabIndex = 0;
            // 
            // checkSeasonSummer
            // 
            this.checkSeasonSummer.Location = new System.Drawing.Point(129, 26);
            this.checkSeasonSummer.Name = "checkSeasonSummer";
            this.checkSeasonSummer.Properties.AutoWidth = true;
            this.checkSeasonSummer.Properties.Caption = "Межотопительный";
            this.checkSeasonSummer.Size = new System.Drawing.Size(116, 17);
            this.checkSeasonSummer.TabIndex = 1;
            // 
            // page2
            // 
            this.page2.AutoScroll = true;
            this.page2.Controls.Add(this.groupUnits);
            this.page2.Name = "page2";
            this.page2.Size = new System.Drawing.Size(602, 402);
            this.page2.Text = "Единицы измерения";
            // 
            // page3
            // 
            this.page3.Controls.Add(this.groupFileName);
            this.page3.Controls.Add(this.groupOut);
            this.page3.Name = "page3";
            this.page3.Size = new System.Drawing.Size(602, 402);
            this.page3.Text = "Вывод";
            // 
            // groupFileName
            // 
            this.groupFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupFileName.Controls.Add(this.reportFileNameTemplatesControl);
            this.groupFileName.Location = new System.Drawing.Point(6, 217);
            this.groupFileName.Name = "groupFileName";
            this.groupFileName.Size = new System.Drawing.Size(587, 169);
            this.groupFileName.TabIndex = 1;
            this.groupFileName.Text = "Имена файлов";
            // 
            // reportFileNameTemplatesControl
            // 
            this.reportFileNameTemplatesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportFileNameTemplatesControl.ExportFileName = "Document";
            this.reportFileNameTemplatesControl.Location = new System.Drawing.Point(4, 19);
            this.reportFileNameTemplatesControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.reportFileNameTemplatesControl.LookAndFeel.UseWindowsXPTheme = true;
            this.reportFileNameTemplatesControl.Name = "reportFileNameTemplatesControl";
            this.reportFileNameTemplatesControl.Size = new System.Drawing.Size(579, 145);
            this.reportFileNameTemplatesControl.TabIndex = 0;
            // 
            // dialogFolder
            // 
            this.dialogFolder.Description = "Выберите путь, куда будут сохранены документы";
            this.dialogFolder.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // pollDataInfoEdit
            // 
            this.pollDataInfoEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pollDataInfoEdit.EditValue = new System.DateTime(2019, 12, 24, 0, 0, 0, 0);
            this.pollDataInfoEdit.Location = new System.Drawing.Point(12, 488);
            this.pollDataInfoEdit.Name = "pollDataInfoEdit";
            this.pollDataInfoEdit.Properties.AllowDropDownWhenReadOnly = DevExpress.Utils.DefaultBoolean.False;
            this.pollDataInfoEdit.Properties.AllowFocused = false;
            this.pollDataInfoEdit.Properties.CalendarDateEditing = false;
            this.pollDataInfoEdit.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.pollDataInfoEdit.Properties.ReadOnly = true;
            this.pollDataInfoEdit.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this.pollDataInfoEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.pollDataInfoEdit.Size = new System.Drawing.Size(361, 20);
            this.pollDataInfoEdit.TabIndex = 2;
            this.pollDataInfoEdit.ToolTipController = this.toolTipController1;
            this.pollDataInfoEdit.Visible = false;
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            this.toolTipController1.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.toolTipController1_BeforeShow);
            // 
            // imagesToolTip
            // 
            this.imagesToolTip.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesToolTip.ImageStream")));
            this.imagesToolTip.InsertImage(global::ObvaTo.Forms.Properties.Resources.PollDataViewInfo_Exist_16x16, "PollDataViewInfo_Exist_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesToolTip.Images.SetKeyName(0, "PollDataViewInfo_Exist_16x16");
            this.imagesToolTip.InsertImage(global::ObvaTo.Forms.Properties.Resources.PollDataViewInfo_NoNaturalData_16x16, "PollDataViewInfo_NoNaturalData_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagesToolTip.Images.SetKeyName(1, "PollDataViewInfo_NoNaturalData_16x16");
            this.imagesToolTip.InsertImage(global::ObvaTo.Forms.Properties.Resources.PollDataViewInfo_NoEquipData_16x16, "PollDataViewInfo_NoEquipData_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imagesToolTip.Images.SetKeyName(2, "PollDataViewInfo_NoEquipData_16x16");
            this.imagesToolTip.InsertImage(global::ObvaTo.Forms.Properties.Resources.PollDataViewInfo_NoPresentData_16x16, "PollDataViewInfo_NoPresentData_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imagesToolTip.Images.SetKeyName(3, "PollDataViewInfo_NoPresentData_16x16");
            // 
            // VspFormReportParameters
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(634, 521);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.pollDataInfoEdit);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormReportParameters.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Report_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormReportParameters";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры отчета";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.VspFormReportParameters_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dateStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupArchiveType)).EndInit();
            this.groupArchiveType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkArchiveTypeDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupPeriod)).EndInit();
            this.groupPeriod.ResumeLayout(false);
            this.groupPeriod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodContract.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodSpecified.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPeriodReporting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupObjectBag)).EndInit();
            this.groupObjectBag.ResumeLayout(false);
            this.groupObjectBag.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboOrientation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportObjectsEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTableInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupUnits)).EndInit();
            this.groupUnits.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupOut)).EndInit();
            this.groupOut.ResumeLayout(false);
            this.groupOut.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCollateOutToPrinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkCollateOutToPrinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinCopiesOutToPrinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textOutToFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboOutToFileFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboOutToPrinters.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagePrinters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutToFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkOutToPrinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.page1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupView)).EndInit();
            this.groupView.ResumeLayout(false);
            this.groupView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCalcWhenIdle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAddEmptyRows.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboReportTimeTypes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupEquipSeasons)).EndInit();
            this.groupEquipSeasons.ResumeLayout(false);
            this.groupEquipSeasons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkSeasonWinter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSeasonSummer.Properties)).EndInit();
            this.page2.ResumeLayout(false);
            this.page3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupFileName)).EndInit();
            this.groupFileName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pollDataInfoEdit.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollDataInfoEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesToolTip)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
