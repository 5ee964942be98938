using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraWizard;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public partial class VspFormReportWizard : VspForm
    {
        DataColumn columnOrder;
        DataColumn columnReportItemIndex;
        DataColumn columnReportItemName;
        DataColumn columnChannel;
        DataColumn columnMeasureParamDescription;
        DataColumn columnDeltaEnable;
        DataColumn columnTotalEnable;
        DataColumn colSourceData;
        DataTable table = new DataTable();
        VspDataControlSchemes schemeControl = new VspDataControlSchemes();
        VspControlEquipTypes equipTypeControl = new VspControlEquipTypes();
        ReportTableInfoSettings TableInfoSettings;

        public VspFormReportWizard()
        {
            InitializeComponent();

            checkEquipType_CheckedChanged(null, null);

            columnOrder = VspDataHelper.AddColumn(table, "Order", "№", typeof(int));
            columnReportItemIndex = VspDataHelper.AddColumn(table, "ReportItemIndex", typeof(int));
            columnReportItemName = VspDataHelper.AddColumn(table, "ReportItemName", "Объект отчета", typeof(string), true);
            gridReportTableFields.ColumnName = VspDataHelper.AddColumn(table, "Parameter", "Наименование", typeof(ReportTupleField));
            columnChannel = VspDataHelper.AddColumn(table, "Channel", "ИС/Канал", typeof(string), true);
            columnMeasureParamDescription = VspDataHelper.AddColumn(table, "CommonField", "Назначение", typeof(string), true);
            columnDeltaEnable = VspDataHelper.AddColumn(table, "DeltaEnable", "Область данных", typeof(bool));
            columnTotalEnable = VspDataHelper.AddColumn(table, "TotalEnable", "Область интеграторов", typeof(bool));
            colSourceData = VspDataHelper.AddColumn(table, "SourceData", "Тип архива", typeof(string));

            gridReportTableFields.DataSource = table;
            gridviewFields.Columns[columnReportItemIndex.ColumnName].Visible = false;

            gridviewFields.Columns[columnDeltaEnable.ColumnName].ColumnEdit = repositoryItemCheckEdit1;
            gridviewFields.Columns[columnTotalEnable.ColumnName].ColumnEdit = repositoryItemCheckEdit1;
        }

        protected override void OnLoadData()
        {
            Session = VspClient.Default.CreateUnitOfWork(true);

            equipTypeControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipTypeControl.Filter = new EquipTypeFilter() { IsExistArchive = true };
            equipTypeControl.Name = "equipTypeControl";
            equipTypeControl.LoadData();
            equipTypeEdit.Properties.PopupControl = CreateDataControlPopupContainer(equipTypeControl);
            equipTypeEdit.Properties.PopupFormSize = new Size(equipTypeEdit.Width, 240);
            equipTypeEdit.Properties.CloseOnLostFocus = true;
            equipTypeEdit.Properties.CloseOnOuterMouseClick = true;
            equipTypeEdit.EditValue = equipTypeControl.GetVisibleObjects().FirstOrDefault();

            schemeControl.GettingMode = VspDataControlGettingModeEnum.Single;
            schemeControl.Name = "schemeControl";
            schemeControl.LoadData();
            schemeEdit.Properties.PopupControl = CreateDataControlPopupContainer(schemeControl);
            schemeEdit.Properties.PopupFormSize = new Size(schemeEdit.Width, 240);
            schemeEdit.Properties.CloseOnLostFocus = true;
            schemeEdit.Properties.CloseOnOuterMouseClick = true;
            schemeEdit.EditValue = schemeControl.GetVisibleObjects().FirstOrDefault();

            checkOrientationLandscape.Checked = true;

            IsDataLoaded = true;
        }

        private void checkEquipType_CheckedChanged(object sender, EventArgs e)
        {
            labEquipType.Enabled = equipTypeEdit.Enabled = checkEquip.Checked;
            labScheme.Enabled = schemeEdit.Enabled = checkMeasureScheme.Checked;
        }

        private void wizardControl1_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            string txt = string.Empty;
            if (e.Page.AllowBack)
            {
                int k = wizard.Pages.IndexOf(e.Page);
                if (k != -1)
                {
                    for (int i = k - 1; i >= 0; i--)
                    {
                        if (wizard.Pages[i].Visible)
                        {
                            txt = wizard.Pages[i].Text;
                            break;
                        }
                    }
                }
            }
            wizard.Text = txt;
        }

        void FillReportTemplates()
        {
            //получение списка шаблонов отчетов

            List<ReportTableInfo> reportTables = new List<ReportTableInfo>();
            if (TableInfoSettings.DataSource != 0)
            {
                reportTables.AddRange(ReportHelper.FindReportTables(TableInfoSettings)
                                                  .Where(c => c.ReportType == TableInfoSettings.ReportType));
                reportTables.Add(ReportBaseTemplate.GetAllReportTable(TableInfoSettings));
            }
            comboReportTables.Properties.BeginUpdate();
            comboReportTables.SelectedIndex = -1;
            comboReportTables.Properties.Items.Clear();
            foreach (var reportTable in reportTables)
            {
                comboReportTables.Properties.Items.Add(reportTable);
            }
            if (comboReportTables.Properties.Items.Count > 0)
            {
                comboReportTables.SelectedIndex = 0;
            }

            comboReportTables.Properties.EndUpdate();
        }

        ReportDataSourceEnum GetReportDataSource()
        {
            ReportDataSourceEnum reportDataSource = 0;
            if (checkHour.Checked)
            {
                reportDataSource |= ReportDataSourceEnum.Hour;
            }
            if (checkDay.Checked)
            {
                reportDataSource |= ReportDataSourceEnum.Day;
            }
            if (checkMonth.Checked)
            {
                reportDataSource |= ReportDataSourceEnum.Month;
            }
            return reportDataSource;
        }

        void FillDataTable()
        {
            table.Rows.Clear();
            var reportTableInfo = comboReportTables.EditValue as ReportTableInfo;
            if (reportTableInfo == null)
            {
                return;
            }

            int order = 1;
            foreach (var gi in reportTableInfo.Fields.GroupBy(it => it.ReportItemIndex).OrderBy(it => it.Key))
            {
                if (reportTableInfo.ReportItems.Count > gi.Key)
                {
                    var ri = reportTableInfo.ReportItems[gi.Key];
                    EquipTypeInfo equipType = null;
                    Dictionary<string, SchemeFieldInfo> schemaFields = null;
                    ReportTableFieldInfo tableFieldInfo = null;
                    MeasureParam measureParam = null;
                    SchemeFieldInfo schemeFieldInfo = null;
                    ReportDataSourceEnum reportDataSource = 0;

                    if (ri.EquipTypeCode.HasValue)
                    {
                        equipType = EquipTypeHelper.FindEquipType(ri.EquipTypeCode.Value);
                    }
                    if (ri.SystemType.HasValue)
                    {
                        schemaFields = new SchemeInfo(ri.SystemType.Value, ri.Channels).GetFields("Scheme")
                                                                                       .ToDictionary(it => it.Name);
                    }

                    foreach (var tf in gi)
                    {
                        reportDataSource = 0;
                        DataRow row = table.NewRow();
                        row[columnOrder] = order;
                        row[columnReportItemIndex] = tf.ReportItemIndex;
                        row[columnReportItemName] = $"{tf.ReportItemIndex + 1} - {ri}";
                        row[gridReportTableFields.ColumnName] = tf;
                        if (tf.Name == ReportHelper.TimeFieldName)
                        {
                            reportDataSource = GetReportDataSource();
                            row[columnMeasureParamDescription] = "Метка времени";
                        }
                        else if (tf.Name == ReportHelper.FieldOfName)
                        {
                            reportDataSource = GetReportDataSource();
                            row[columnMeasureParamDescription] = "Наименование";
                        }
                        else if (tf.Name == "Events")
                        {
                            reportDataSource = GetReportDataSource();
                            row[columnMeasureParamDescription] = "События";
                        }
                        else if (tf.Name.StartsWith("Scheme", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (schemaFields == null || !schemaFields.TryGetValue(tf.Name, out schemeFieldInfo))
                            {
                                continue;
                            }
                            reportDataSource = GetReportDataSource();
                            if (schemeFieldInfo.SchemeParam.Parent is SchemeChannelInfo)
                            {
                                row[columnChannel] = schemeFieldInfo.SchemeParam.Parent.GetName();
                            }
                            row[columnMeasureParamDescription] = schemeFieldInfo.SchemeParam.CommonParam.Description;
                            if (schemeFieldInfo.IsTotal)
                            {
                                row[columnMeasureParamDescription] += " - Интегральное значение";
                            }
                        }
                        else
                        {
                            if (equipType == null)
                            {
                                continue;
                            }

                            tableFieldInfo = ReportBaseTemplate.FindTableFieldInfo(equipType, tf.Name, GetReportDataSource());
                            if (tableFieldInfo == null || tableFieldInfo.TableFieldInfo == null)
                            {
                                continue;
                            }

                            measureParam = tableFieldInfo.TableFieldInfo.MeasureParam;
                            if (measureParam != null)
                            {
                                if (measureParam.Channel != null)
                                {
                                    string channelText = "";
                                    if (measureParam.Channel is MeasureChannel
                                        && ((MeasureChannel)measureParam.Channel).System != null)
                                    {
                                        channelText += ((MeasureChannel)measureParam.Channel).System.Name + ", ";
                                    }
                                    channelText += measureParam.Channel.Name;
                                    row[columnChannel] = channelText;
                                }

                                row.SetValue(columnMeasureParamDescription, measureParam.Description);
                            }

                            reportDataSource = tableFieldInfo.ReportDataSource;
                        }

                        row[columnDeltaEnable] = tf.DeltaField != null;
                        row[columnTotalEnable] = tf.TotalField != null;

                        var dataSources = new List<string>();
                        if (reportDataSource.HasFlag(ReportDataSourceEnum.Hour))
                        {
                            dataSources.Add("Часовой");
                        }
                        if (reportDataSource.HasFlag(ReportDataSourceEnum.Day))
                        {
                            dataSources.Add("Суточный");
                        }
                        if (reportDataSource.HasFlag(ReportDataSourceEnum.Month))
                        {
                            dataSources.Add("Месячный");
                        }
                        row[colSourceData] = StringHelper.Concat(dataSources, ", ");

                        table.Rows.Add(row);

                        order++;
                    }
                }
            }
            selectAll.Checked = true;
        }

        private void comboReportTables_EditValueChanged(object sender, EventArgs e)
        {
            //получение выбранного шаблона отчета
            FillDataTable();
            gridviewFields.BestFitColumns();
            gridReportTableFields.OnAfterLoadData();
        }

        private void selectAll_CheckedChanged(object sender, EventArgs e)
        {
            //выделение всех полей в gridControl
            foreach (var row in table.Rows.Cast<DataRow>())
            {
                var f = row.Field<ReportTupleField>(gridReportTableFields.ColumnName);
                row[columnDeltaEnable] = selectAll.Checked && f.DeltaField != null;
                row[columnTotalEnable] = selectAll.Checked && f.TotalField != null;
            }
        }

        private void NextStep(BaseWizardPage page)
        {
            if (!ValidateData(page))
            {
                return;
            }

            if (page == pageReportType)
            {
                //выбор источника отчета (список моделей/схема точек учета/группа точек учета)
                //задание параметров TableInfoSettings
                if (checkEquip.Checked)
                {
                    var equipType = (EquipTypeCodeEnum)(((SpDef.DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue)).Code);
                    TableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.Common, ReportObjectTypeEnum.Device, equipType, null, ReportDataSourceEnum.All);
                }
                else if (checkMeasureScheme.Checked)
                {
                    var scheme = SchemeInfo.Load(FileStore.FromDatabase((SpDef.DbScheme)schemeEdit.Properties.FromEditValue(Session, schemeEdit.EditValue)));
                    TableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.Common, scheme, ReportDataSourceEnum.All);
                }
                else if (checkBalanceGroup.Checked)
                {
                    TableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.Balance, ReportObjectTypeEnum.BalanceGroup, SchemeSystemTypeEnum.All, ReportDataSourceEnum.All);
                }
                else if (checkListOfMeasureSchemes.Checked)
                {
                    TableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.ListMeasureScheme, ReportObjectTypeEnum.MeasureScheme, SchemeSystemTypeEnum.All, ReportDataSourceEnum.All);
                }
                else if (checkMeasureSchemeGroup.Checked)
                {
                    TableInfoSettings = new ReportTableInfoSettings(ReportTypeEnum.MeasureSchemeGroup, ReportObjectTypeEnum.MeasureSchemeGroup, ReportDataSourceEnum.All, new ReportItemInfo[0]);
                }
                ShowPage(pageReportItems);
            }
            else if (page == pageReportItems)
            {
                ShowPage(pageReportFields);
            }
            else if (page == pageReportFields)
            {
                ReportTableInfo reportTable = new ReportTableInfo(TableInfoSettings);
                reportTable.HeaderText = ((ReportTableInfo)comboReportTables.EditValue).HeaderText;

                //задаем выбранные поля для отчета

                foreach (DataRow row in table.Rows)
                {
                    bool delta = row.Field<bool>(columnDeltaEnable);
                    bool total = row.Field<bool>(columnTotalEnable);

                    if (delta || total)
                    {
                        ReportTupleField field = row.Field<ReportTupleField>(gridReportTableFields.ColumnName);
                        reportTable.Fields.Add(new ReportTupleField(field.ReportItemIndex, field.Name,
                                                                    delta ? field.DeltaField : null,
                                                                    total ? field.TotalField : null));
                    }
                }

                var parameters = new ReportParameters();
                parameters.ReportTableInfo = reportTable;
                parameters.Landscape = checkOrientationLandscape.Checked;

                Params.Result = parameters;
                Close();
            }
        }

        bool ValidateData(BaseWizardPage page)
        {
            if (page == pageReportType)
            {
                if (checkEquip.Checked)
                {
                    SpDef.DbEquipType equipType = (SpDef.DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue);
                    if (equipType == null)
                    {
                        equipTypeEdit.Focus();
                        XtraMessageBox.Show(this, "Не выбрана модель.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    if (equipType.Code == (int)EquipTypeCodeEnum.None)
                    {
                        equipTypeEdit.Focus();
                        XtraMessageBox.Show(this, "Выбрана не подходящая модель.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                if (checkMeasureScheme.Checked)
                {
                    if (schemeEdit.EditValue == null)
                    {
                        schemeEdit.Focus();
                        XtraMessageBox.Show(this, "Не выбрана схема подключения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }

                return true;
            }

            if (page == pageReportItems)
            {
                if (reportItemsControl.ReportInfo.ReportItems.Count == 0)
                {
                    XtraMessageBox.Show(this, "Необходимо добавить хотя бы один объект отчета.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                return true;
            }

            if ((page == pageReportFields))
            {
                if (!(checkOrientationLandscape.Checked || checkOrientationPortrait.Checked))
                {
                    XtraMessageBox.Show(
                        this,
                        "Необходимо выбрать ориентацию страницы.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                if (GetReportDataSource() == 0)
                {
                    XtraMessageBox.Show(
                        this,
                        "Необходимо выбрать хотя бы один тип архива.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                if (comboReportTables.EditValue == null)
                {
                    comboReportTables.Focus();
                    XtraMessageBox.Show(
                        this,
                        "Необходимо выбрать шаблон.",
                        VspFormManager.AppCaptionName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                return true;
            }

            return false;
        }

        void ShowPage(BaseWizardPage page)
        {
            if (page == pageReportItems)
            {
                reportItemsControl.ReportInfo = TableInfoSettings;
                reportItemsControl.LoadData();
            }
            else if (page == pageReportFields)
            {
                if (TableInfoSettings.ReportObjectType == ReportObjectTypeEnum.Device
                    && !TableInfoSettings.ReportItem.EquipTypeCode.IsNullOrDefaultValue())
                {
                    var equipType = EquipTypeHelper.FindEquipType(TableInfoSettings.ReportItem.EquipTypeCode.Value);
                    checkHour.Enabled = checkHour.Checked = equipType != null && equipType.AllowPollDataArchive(ArchiveTypeEnum.Hour);
                    checkDay.Enabled = checkDay.Checked = equipType != null && equipType.AllowPollDataArchive(ArchiveTypeEnum.Day);
                    checkMonth.Enabled = checkMonth.Checked = equipType != null && equipType.AllowPollDataArchive(ArchiveTypeEnum.Month);
                }
                else
                {
                    checkHour.Enabled = checkHour.Checked = true;
                    checkDay.Enabled = checkDay.Checked = true;
                    checkMonth.Enabled = checkMonth.Checked = true;
                }

                FillReportTemplates();

                bool grouping = false;
                bool total = false;
                switch (TableInfoSettings.ReportType)
                {
                    case ReportTypeEnum.Common:
                        total = true;
                        break;
                    case ReportTypeEnum.MeasureSchemeGroup:
                        grouping = true;
                        total = true;
                        break;
                    default:
                        break;
                }
                var col = gridviewFields.Columns[columnReportItemName.ColumnName];
                if (grouping)
                {
                    col.Visible = true;
                    col.Group();
                    gridviewFields.ExpandAllGroups();
                }
                else
                {
                    gridviewFields.ClearGrouping();
                    col.Visible = false;
                }

                col = gridviewFields.Columns[columnTotalEnable.ColumnName];
                if (total)
                {
                    col.Visible = true;
                }
                else
                {
                    col.Visible = false;
                }
            }

            wizard.SelectedPage = page;
        }

        private void wizard_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            e.Handled = true;
            NextStep(e.Page);
        }

        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            NextStep(pageReportFields);
        }

        private void checkHour_CheckedChanged(object sender, EventArgs e)
        {
            TableInfoSettings.DataSource = GetReportDataSource();
            if (wizard.SelectedPage == pageReportFields)
            {
                FillReportTemplates();
            }
        }

        private void gridviewFields_ShowingEditor(object sender, CancelEventArgs e)
        {
            var row = GetFocusedRow();
            if (gridviewFields.FocusedColumn != null
                && row != null)
            {
                if (gridviewFields.FocusedColumn.FieldName == columnDeltaEnable.ColumnName
                    || gridviewFields.FocusedColumn.FieldName == columnTotalEnable.ColumnName)
                {
                    var fi = row.Field<ReportTupleField>(gridReportTableFields.ColumnName);
                    if (gridviewFields.FocusedColumn.FieldName == columnDeltaEnable.ColumnName
                        && fi.DeltaField == null)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else if (gridviewFields.FocusedColumn.FieldName == columnTotalEnable.ColumnName
                        && fi.TotalField == null)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    //запрет редактирования ячеек без чекбокса
                    e.Cancel = true;
                }
            }
        }

        DataRow GetFocusedRow()
        {
            object rowView = gridviewFields.GetFocusedRow();
            if (rowView == null || !(rowView is DataRowView))
            {
                return null;
            }
            return ((DataRowView)rowView).Row;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
#if !NETCOREAPP
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormReportWizard));
#endif
            wizard = new DevExpress.XtraWizard.WizardControl();
            pageReportType = new DevExpress.XtraWizard.WelcomeWizardPage();
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            checkMeasureSchemeGroup = new DevExpress.XtraEditors.CheckEdit();
            checkListOfMeasureSchemes = new DevExpress.XtraEditors.CheckEdit();
            checkBalanceGroup = new DevExpress.XtraEditors.CheckEdit();
            equipTypeEdit = new VspPopupContainerEdit();
            checkEquip = new DevExpress.XtraEditors.CheckEdit();
            labScheme = new DevExpress.XtraEditors.LabelControl();
            checkMeasureScheme = new DevExpress.XtraEditors.CheckEdit();
            labEquipType = new DevExpress.XtraEditors.LabelControl();
            schemeEdit = new VspPopupContainerEdit();
            pageReportFields = new DevExpress.XtraWizard.CompletionWizardPage();
            checkOrientationLandscape = new DevExpress.XtraEditors.CheckEdit();
            checkOrientationPortrait = new DevExpress.XtraEditors.CheckEdit();
            checkHour = new DevExpress.XtraEditors.CheckEdit();
            checkDay = new DevExpress.XtraEditors.CheckEdit();
            checkMonth = new DevExpress.XtraEditors.CheckEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            labelPollDataRead = new DevExpress.XtraEditors.LabelControl();
            selectAll = new DevExpress.XtraEditors.CheckEdit();
            comboReportTables = new DevExpress.XtraEditors.ComboBoxEdit();
            labelControl3 = new DevExpress.XtraEditors.LabelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            gridReportTableFields = new VspGridControl();
            gridviewFields = new DevExpress.XtraGrid.Views.Grid.GridView();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            pageReportItems = new DevExpress.XtraWizard.WizardPage();
            reportItemsControl = new VspDataControlReportItems();
            ((System.ComponentModel.ISupportInitialize)wizard).BeginInit();
            wizard.SuspendLayout();
            pageReportType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkMeasureSchemeGroup.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkListOfMeasureSchemes.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkBalanceGroup.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)equipTypeEdit.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEquip.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkMeasureScheme.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)schemeEdit.Properties).BeginInit();
            pageReportFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkOrientationLandscape.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkOrientationPortrait.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkHour.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkDay.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkMonth.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)selectAll.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboReportTables.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridReportTableFields).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridviewFields).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).BeginInit();
            pageReportItems.SuspendLayout();
            SuspendLayout();
            // 
            // wizard
            // 
            wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.Page.Options.UseBackColor = true;
            wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.PageTitle.Options.UseBackColor = true;
            wizard.Controls.Add(pageReportType);
            wizard.Controls.Add(pageReportFields);
            wizard.Controls.Add(pageReportItems);
            wizard.Dock = DockStyle.Fill;
            wizard.FinishText = "Готово";
            wizard.Name = "wizard";
            wizard.Pages.AddRange(new BaseWizardPage[] {
            pageReportType,
            pageReportItems,
            pageReportFields});
            wizard.Size = new Size(699, 445);
            wizard.Text = "";
            wizard.WizardStyle = WizardStyle.WizardAero;
            wizard.SelectedPageChanged += wizardControl1_SelectedPageChanged;
            wizard.FinishClick += wizard_FinishClick;
            wizard.NextClick += wizard_NextClick;
            // 
            // pageReportType
            // 
            pageReportType.Controls.Add(groupControl1);
            pageReportType.IntroductionText = "";
            pageReportType.Name = "pageReportType";
            pageReportType.ProceedText = "";
            pageReportType.Size = new Size(639, 277);
            pageReportType.Text = "Выбор типа отчетной формы";
            // 
            // groupControl1
            // 
            groupControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupControl1.Controls.Add(checkMeasureSchemeGroup);
            groupControl1.Controls.Add(checkListOfMeasureSchemes);
            groupControl1.Controls.Add(checkBalanceGroup);
            groupControl1.Controls.Add(equipTypeEdit);
            groupControl1.Controls.Add(checkEquip);
            groupControl1.Controls.Add(labScheme);
            groupControl1.Controls.Add(checkMeasureScheme);
            groupControl1.Controls.Add(labEquipType);
            groupControl1.Controls.Add(schemeEdit);
            groupControl1.Location = new Point(3, 3);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new Size(633, 227);
            groupControl1.TabIndex = 0;
            groupControl1.Text = "Тип объектов, для которых создается отчетная форма";
            // 
            // checkMeasureSchemeGroup
            // 
            checkMeasureSchemeGroup.Location = new Point(16, 187);
            checkMeasureSchemeGroup.Name = "checkMeasureSchemeGroup";
            checkMeasureSchemeGroup.Properties.AutoWidth = true;
            checkMeasureSchemeGroup.Properties.Caption = "Группа точек учета";
            checkMeasureSchemeGroup.Properties.CheckStyle = CheckStyles.Radio;
            checkMeasureSchemeGroup.Properties.RadioGroupIndex = 0;
            checkMeasureSchemeGroup.Size = new Size(122, 17);
            checkMeasureSchemeGroup.TabIndex = 7;
            checkMeasureSchemeGroup.TabStop = false;
            // 
            // checkListOfMeasureSchemes
            // 
            checkListOfMeasureSchemes.Location = new Point(16, 160);
            checkListOfMeasureSchemes.Name = "checkListOfMeasureSchemes";
            checkListOfMeasureSchemes.Properties.AutoWidth = true;
            checkListOfMeasureSchemes.Properties.Caption = "Точки учета";
            checkListOfMeasureSchemes.Properties.CheckStyle = CheckStyles.Radio;
            checkListOfMeasureSchemes.Properties.RadioGroupIndex = 0;
            checkListOfMeasureSchemes.Size = new Size(83, 17);
            checkListOfMeasureSchemes.TabIndex = 7;
            checkListOfMeasureSchemes.TabStop = false;
            // 
            // checkBalanceGroup
            // 
            checkBalanceGroup.Location = new Point(16, 134);
            checkBalanceGroup.Name = "checkBalanceGroup";
            checkBalanceGroup.Properties.AutoWidth = true;
            checkBalanceGroup.Properties.Caption = "Балансовая группа";
            checkBalanceGroup.Properties.CheckStyle = CheckStyles.Radio;
            checkBalanceGroup.Properties.RadioGroupIndex = 0;
            checkBalanceGroup.Size = new Size(117, 17);
            checkBalanceGroup.TabIndex = 6;
            checkBalanceGroup.TabStop = false;
            checkBalanceGroup.CheckedChanged += checkEquipType_CheckedChanged;
            // 
            // equipTypeEdit
            // 
            equipTypeEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            equipTypeEdit.Location = new Point(154, 59);
            equipTypeEdit.Name = "equipTypeEdit";
            equipTypeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            equipTypeEdit.Size = new Size(467, 20);
            equipTypeEdit.TabIndex = 2;
            // 
            // checkEquip
            // 
            checkEquip.EditValue = true;
            checkEquip.Location = new Point(16, 36);
            checkEquip.Name = "checkEquip";
            checkEquip.Properties.AutoWidth = true;
            checkEquip.Properties.Caption = "Оборудование";
            checkEquip.Properties.CheckStyle = CheckStyles.Radio;
            checkEquip.Properties.RadioGroupIndex = 0;
            checkEquip.Size = new Size(95, 17);
            checkEquip.TabIndex = 0;
            checkEquip.CheckedChanged += checkEquipType_CheckedChanged;
            // 
            // labScheme
            // 
            labScheme.Location = new Point(32, 111);
            labScheme.Name = "labScheme";
            labScheme.Size = new Size(108, 13);
            labScheme.TabIndex = 4;
            labScheme.Text = "Схема подключения:";
            // 
            // checkMeasureScheme
            // 
            checkMeasureScheme.Location = new Point(16, 85);
            checkMeasureScheme.Name = "checkMeasureScheme";
            checkMeasureScheme.Properties.AutoWidth = true;
            checkMeasureScheme.Properties.Caption = "Точка учета";
            checkMeasureScheme.Properties.CheckStyle = CheckStyles.Radio;
            checkMeasureScheme.Properties.RadioGroupIndex = 0;
            checkMeasureScheme.Size = new Size(83, 17);
            checkMeasureScheme.TabIndex = 3;
            checkMeasureScheme.TabStop = false;
            checkMeasureScheme.CheckedChanged += checkEquipType_CheckedChanged;
            // 
            // labEquipType
            // 
            labEquipType.Location = new Point(32, 62);
            labEquipType.Name = "labEquipType";
            labEquipType.Size = new Size(43, 13);
            labEquipType.TabIndex = 1;
            labEquipType.Text = "Модель:";
            // 
            // schemeEdit
            // 
            schemeEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            schemeEdit.Location = new Point(154, 108);
            schemeEdit.Name = "schemeEdit";
            schemeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            schemeEdit.Size = new Size(467, 20);
            schemeEdit.TabIndex = 5;
            // 
            // pageReportFields
            // 
            pageReportFields.Controls.Add(checkOrientationLandscape);
            pageReportFields.Controls.Add(checkOrientationPortrait);
            pageReportFields.Controls.Add(checkHour);
            pageReportFields.Controls.Add(checkDay);
            pageReportFields.Controls.Add(checkMonth);
            pageReportFields.Controls.Add(labelControl1);
            pageReportFields.Controls.Add(labelPollDataRead);
            pageReportFields.Controls.Add(selectAll);
            pageReportFields.Controls.Add(comboReportTables);
            pageReportFields.Controls.Add(labelControl3);
            pageReportFields.Controls.Add(labelControl2);
            pageReportFields.Controls.Add(gridReportTableFields);
            pageReportFields.FinishText = "";
            pageReportFields.Name = "pageReportFields";
            pageReportFields.ProceedText = "";
            pageReportFields.Size = new Size(639, 277);
            pageReportFields.Text = "Выбор полей отчетной формы";
            // 
            // checkOrientationLandscape
            // 
            checkOrientationLandscape.Location = new Point(130, 1);
            checkOrientationLandscape.Name = "checkOrientationLandscape";
            checkOrientationLandscape.Properties.AutoWidth = true;
            checkOrientationLandscape.Properties.Caption = "альбомная";
            checkOrientationLandscape.Properties.CheckStyle = CheckStyles.Radio;
            checkOrientationLandscape.Properties.RadioGroupIndex = 0;
            checkOrientationLandscape.Size = new Size(74, 17);
            checkOrientationLandscape.TabIndex = 1;
            checkOrientationLandscape.TabStop = false;
            // 
            // checkOrientationPortrait
            // 
            checkOrientationPortrait.Location = new Point(220, 1);
            checkOrientationPortrait.Name = "checkOrientationPortrait";
            checkOrientationPortrait.Properties.AutoWidth = true;
            checkOrientationPortrait.Properties.Caption = "книжная";
            checkOrientationPortrait.Properties.CheckStyle = CheckStyles.Radio;
            checkOrientationPortrait.Properties.RadioGroupIndex = 0;
            checkOrientationPortrait.Size = new Size(64, 17);
            checkOrientationPortrait.TabIndex = 2;
            checkOrientationPortrait.TabStop = false;
            // 
            // checkHour
            // 
            checkHour.Location = new Point(130, 27);
            checkHour.Name = "checkHour";
            checkHour.Properties.AutoWidth = true;
            checkHour.Properties.Caption = "часовой";
            checkHour.Size = new Size(61, 17);
            checkHour.TabIndex = 4;
            checkHour.Tag = "pollDataProperties";
            checkHour.CheckedChanged += checkHour_CheckedChanged;
            // 
            // checkDay
            // 
            checkDay.Location = new Point(220, 27);
            checkDay.Name = "checkDay";
            checkDay.Properties.AutoWidth = true;
            checkDay.Properties.Caption = "суточный";
            checkDay.Size = new Size(69, 17);
            checkDay.TabIndex = 5;
            checkDay.Tag = "pollDataProperties";
            checkDay.CheckedChanged += checkHour_CheckedChanged;
            // 
            // checkMonth
            // 
            checkMonth.Location = new Point(310, 27);
            checkMonth.Name = "checkMonth";
            checkMonth.Properties.AutoWidth = true;
            checkMonth.Properties.Caption = "месячный";
            checkMonth.Size = new Size(69, 17);
            checkMonth.TabIndex = 6;
            checkMonth.Tag = "pollDataProperties";
            checkMonth.CheckedChanged += checkHour_CheckedChanged;
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(3, 3);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(118, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Tag = "pollDataProperties";
            labelControl1.Text = "Ориентация страницы:";
            // 
            // labelPollDataRead
            // 
            labelPollDataRead.Location = new Point(3, 29);
            labelPollDataRead.Name = "labelPollDataRead";
            labelPollDataRead.Size = new Size(61, 13);
            labelPollDataRead.TabIndex = 3;
            labelPollDataRead.Tag = "pollDataProperties";
            labelPollDataRead.Text = "Тип архива:";
            // 
            // selectAll
            // 
            selectAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            selectAll.EditValue = true;
            selectAll.Location = new Point(3, 258);
            selectAll.Name = "selectAll";
            selectAll.Properties.Caption = "Выбрать все поля";
            selectAll.Size = new Size(173, 17);
            selectAll.TabIndex = 11;
            selectAll.CheckedChanged += selectAll_CheckedChanged;
            // 
            // comboReportTables
            // 
            comboReportTables.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboReportTables.Location = new Point(130, 50);
            comboReportTables.Name = "comboReportTables";
            comboReportTables.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboReportTables.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboReportTables.Size = new Size(506, 20);
            comboReportTables.TabIndex = 8;
            comboReportTables.Tag = "1";
            comboReportTables.EditValueChanged += comboReportTables_EditValueChanged;
            // 
            // labelControl3
            // 
            labelControl3.Location = new Point(3, 55);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new Size(44, 13);
            labelControl3.TabIndex = 7;
            labelControl3.Text = "Шаблон:";
            // 
            // labelControl2
            // 
            labelControl2.Location = new Point(3, 81);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new Size(153, 13);
            labelControl2.TabIndex = 9;
            labelControl2.Text = "Выберите необходимые поля:";
            // 
            // gridReportTableFields
            // 
            gridReportTableFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gridReportTableFields.Location = new Point(3, 100);
            gridReportTableFields.MainView = gridviewFields;
            gridReportTableFields.Name = "gridReportTableFields";
            gridReportTableFields.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemCheckEdit1 });
            gridReportTableFields.Size = new Size(633, 152);
            gridReportTableFields.TabIndex = 10;
            gridReportTableFields.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridviewFields });
            // 
            // gridviewFields
            // 
            gridviewFields.ActiveFilterEnabled = false;
            gridviewFields.GridControl = gridReportTableFields;
            gridviewFields.Name = "gridviewFields";
            gridviewFields.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            gridviewFields.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            gridviewFields.OptionsCustomization.AllowColumnMoving = false;
            gridviewFields.OptionsCustomization.AllowGroup = false;
            gridviewFields.OptionsCustomization.AllowQuickHideColumns = false;
            gridviewFields.OptionsDetail.EnableMasterViewMode = false;
            gridviewFields.OptionsDetail.ShowDetailTabs = false;
            gridviewFields.OptionsDetail.SmartDetailExpand = false;
            gridviewFields.OptionsFilter.AllowColumnMRUFilterList = false;
            gridviewFields.OptionsFilter.AllowFilterEditor = false;
            gridviewFields.OptionsFilter.AllowFilterIncrementalSearch = false;
            gridviewFields.OptionsFilter.AllowMRUFilterList = false;
            gridviewFields.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            gridviewFields.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            gridviewFields.OptionsFind.AllowFindPanel = false;
            gridviewFields.OptionsFind.ShowClearButton = false;
            gridviewFields.OptionsFind.ShowCloseButton = false;
            gridviewFields.OptionsFind.ShowFindButton = false;
            gridviewFields.OptionsHint.ShowCellHints = false;
            gridviewFields.OptionsHint.ShowColumnHeaderHints = false;
            gridviewFields.OptionsHint.ShowFooterHints = false;
            gridviewFields.OptionsMenu.EnableColumnMenu = false;
            gridviewFields.OptionsMenu.EnableFooterMenu = false;
            gridviewFields.OptionsMenu.EnableGroupPanelMenu = false;
            gridviewFields.OptionsMenu.ShowAutoFilterRowItem = false;
            gridviewFields.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            gridviewFields.OptionsMenu.ShowGroupSortSummaryItems = false;
            gridviewFields.OptionsMenu.ShowSplitItem = false;
            gridviewFields.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridviewFields.OptionsSelection.EnableAppearanceFocusedRow = false;
            gridviewFields.OptionsSelection.EnableAppearanceHideSelection = false;
            gridviewFields.OptionsSelection.InvertSelection = true;
            gridviewFields.OptionsSelection.UseIndicatorForSelection = false;
            gridviewFields.OptionsView.ColumnAutoWidth = false;
            gridviewFields.OptionsView.ShowGroupPanel = false;
            gridviewFields.ShowingEditor += gridviewFields_ShowingEditor;
            // 
            // repositoryItemCheckEdit1
            // 
            repositoryItemCheckEdit1.AutoHeight = false;
            repositoryItemCheckEdit1.Caption = "Check";
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // pageReportItems
            // 
            pageReportItems.Controls.Add(reportItemsControl);
            pageReportItems.Name = "pageReportItems";
            pageReportItems.Size = new Size(639, 277);
            pageReportItems.Text = "Объекты отчета";
            // 
            // reportItemsControl
            // 
            reportItemsControl.Dock = DockStyle.Fill;
            reportItemsControl.ExportFileName = "Document";
            reportItemsControl.Location = new Point(0, 0);
            reportItemsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            reportItemsControl.LookAndFeel.UseWindowsXPTheme = true;
            reportItemsControl.Name = "reportItemsControl";
            reportItemsControl.Size = new Size(639, 277);
            reportItemsControl.TabIndex = 0;
            // 
            // VspFormReportWizard
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(699, 445);
            Controls.Add(wizard);
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MinimumSize = new Size(600, 400);
            Name = "VspFormReportWizard";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Создание отчетной формы";
            ((System.ComponentModel.ISupportInitialize)wizard).EndInit();
            wizard.ResumeLayout(false);
            pageReportType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkMeasureSchemeGroup.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkListOfMeasureSchemes.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkBalanceGroup.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)equipTypeEdit.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEquip.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkMeasureScheme.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)schemeEdit.Properties).EndInit();
            pageReportFields.ResumeLayout(false);
            pageReportFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkOrientationLandscape.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkOrientationPortrait.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkHour.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkDay.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkMonth.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)selectAll.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboReportTables.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridReportTableFields).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridviewFields).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).EndInit();
            pageReportItems.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraWizard.WizardControl wizard;
        private DevExpress.XtraWizard.WelcomeWizardPage pageReportType;
        private DevExpress.XtraWizard.CompletionWizardPage pageReportFields;
        private VspPopupContainerEdit equipTypeEdit;
        private DevExpress.XtraEditors.CheckEdit checkMeasureScheme;
        private DevExpress.XtraEditors.CheckEdit checkEquip;
        private DevExpress.XtraEditors.LabelControl labScheme;
        private DevExpress.XtraEditors.LabelControl labEquipType;
        private VspPopupContainerEdit schemeEdit;
        private DevExpress.XtraEditors.CheckEdit checkHour;
        private DevExpress.XtraEditors.CheckEdit checkDay;
        private DevExpress.XtraEditors.CheckEdit checkMonth;
        private DevExpress.XtraEditors.CheckEdit selectAll;
        private DevExpress.XtraEditors.ComboBoxEdit comboReportTables;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelPollDataRead;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private VspGridControl gridReportTableFields;
        private DevExpress.XtraGrid.Views.Grid.GridView gridviewFields;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.CheckEdit checkOrientationLandscape;
        private DevExpress.XtraEditors.CheckEdit checkOrientationPortrait;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit checkBalanceGroup;
        private CheckEdit checkListOfMeasureSchemes;
        private CheckEdit checkMeasureSchemeGroup;
        private WizardPage pageReportItems;
        private VspDataControlReportItems reportItemsControl;
    }
}
