/*
 * A developer form for browsing and checking the measured-parameter definitions of each device
 * model. It compares them against the equipment-type parameter records held in the database. The
 * model combo and the view combo both call FillData, which rebuilds the grid from scratch and
 * dispatches to one Fill method per ViewTypeEnum value. Each Fill method builds a DataTable (one
 * view binds a live XPO collection instead) and ends with OnAfterLoadData. The fields
 * colMeasureParam and colEquipEvent are shared with the Ctrl-C handler and the mouse-move hint,
 * and FillData resets them before every rebuild. Session is opened in OnLoadData and is the only
 * data source for lookups, the save button and code generation, apart from the separate unit of
 * work that writes parameters to another database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipMeasureParams : VspForm
    {
        /// <summary>
        /// Designer setup comes first, because the combo repositories and gridView1 referenced
        /// below only exist after InitializeComponent.
        /// </summary>
        public VspFormEquipMeasureParams()
        {
            InitializeComponent();

            // Adds the print helper's menu to the toolbar bar1; the helper prints and exports
            // gridControl1, as set in the designer.
            vspPrintHelper1.CreateMenu(bar1, null);

            // заполняем список приборов
            foreach (EquipTypeInfoMaker make in EquipTypeHelper.EquipTypeMakers.Values.OrderBy((it) => { return it.Name; }))
            {
                // Each item shows "Name (State)" but carries the EquipTypeInfoMaker itself as its
                // value, so barEditItem1.EditValue is the maker object. Every handler below reads
                // the selected model through that value; items are added sorted by Name.
                repositoryItemImageComboBox1.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Format("{0} ({1})", make.Name, make.State.ToString()), make));
            }

            // заполняем список вида данных
            repositoryVew.AddEnum<ViewTypeEnum>();

            // отключаем стандартное копирование в буфер обмена
            gridView1.OptionsClipboard.AllowCopy = DevExpress.Utils.DefaultBoolean.False;
            // включаем поддержку Ctrl-C
            gridView1.KeyDown += (sender, e) =>
            {
                // Ctrl-C is handled here instead of by the grid, so only one identifying line per
                // selected row goes to the clipboard rather than every cell.
                if (e.Control && e.KeyCode == Keys.C)
                {
                    // Group rows and other handles with no DataRow give null from GetDataRow and
                    // are dropped; this also means nothing happens while the bound source is an
                    // XPCollection.
                    DataRow[] rows = gridView1.GetSelectedRows().Select((c) => { return gridView1.GetDataRow(c); }).Where((c) => { return c != null; }).ToArray();
                    if (rows.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (DataRow row in rows)
                        {
                            // The event column takes precedence; FillData clears both fields, and
                            // each Fill method sets at most one of them, so only the current
                            // view's kind of row is written.
                            if (colEquipEvent != null)
                            {
                                EquipEvent equipEvent = row.Field<EquipEvent>(colEquipEvent);
                                // An event copies as its group name and two-digit number, e.g.
                                // group "G" and Number 7 give "[G:07]".
                                sb.AppendFormat("[{0}:{1:00}]\r\n", equipEvent.Group.Name, equipEvent.Number);
                            }
                            else
                            if (colMeasureParam != null)
                            {
                                MeasureParam measureParam = row.Field<MeasureParam>(colMeasureParam);
                                sb.AppendLine(measureParam.Name);
                            }
                        }
                        DataObject data = new DataObject();
                        data.SetText(sb.ToString(), TextDataFormat.UnicodeText);
                        // The same text is stored in both Unicode and ANSI formats so that targets
                        // reading either format can paste it.
                        data.SetText(sb.ToString(), TextDataFormat.Text);
                        data.SetData("MSDEVColumnSelect", new object());  // Для копирования в Outlook таблиц
                        // Passing true keeps the data on the clipboard after the application
                        // exits.
                        Clipboard.SetDataObject(data, true);
                    }
                }
            };

        }

        /// <summary>
        /// Holds the MeasureParam object column of the current table, or null. It is set by
        /// FillMesureParams and FillAllEquipTypesMesureParams and read by the Ctrl-C handler and
        /// gridControl1_MouseMove to find which column holds MeasureParam values.
        /// </summary>
        DataColumn colMeasureParam = null;
        /// <summary>
        /// Holds the hidden EquipEvent object column set by FillEquipEvent, or null; the Ctrl-C
        /// handler checks it before colMeasureParam.
        /// </summary>
        DataColumn colEquipEvent = null;

        /// <summary>
        /// Saves the two combo selections so that OnLoadData can restore them; each value is
        /// written with a fallback when nothing valid is selected.
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            EquipTypeCodeEnum vspEquipTypeModel = EquipTypeCodeEnum.None;
            if (barEditItem1.EditValue is EquipTypeInfoMaker make)
            {
                vspEquipTypeModel = make.Code;
            }
            // With no model selected, EquipTypeCodeEnum.None is saved; FindEquipTypeMaker is then
            // expected to return null on load, leaving the combo empty.
            FormConfiguration.SetSettingValue("EquipTypeCode", vspEquipTypeModel);

            ViewTypeEnum viewType = ViewTypeEnum.MeasureParam;
            if (barView.EditValue is ViewTypeEnum viewTypeEnum)
            {
                viewType = viewTypeEnum;
            }
            FormConfiguration.SetSettingValue("ViewType", viewType);
        }


        /// <summary>
        /// Opens the form's data session and restores the last model and view; both restores raise
        /// EditValueChanged, which drives the first FillData.
        /// </summary>
        protected override void OnLoadData()
        {
            // Session stays open for the life of the form; every Fill lookup, barSave and code
            // generation use it, so it must exist before either combo value is set.
            Session = VspClient.Default.CreateUnitOfWork(true);

            DbEquipTypeParam[] equipTypeParams = Session.Query<DbEquipTypeParam>().ToArray();

            EquipTypeInfoMaker make = EquipTypeHelper.FindEquipTypeMaker(FormConfiguration.GetSettingValue("EquipTypeCode", EquipTypeCodeEnum.None));
            if (make != null)
            {
                // Setting the model first raises barEditItem1_EditValueChanged. If the view combo
                // is still empty, FillData does nothing, and the grid is filled only when the view
                // is set next.
                barEditItem1.EditValue = make;
            }

            // вид - измеряемые параметры
            barView.EditValue = FormConfiguration.GetSettingValue("ViewType", ViewTypeEnum.MeasureParam);
        }

        /// <summary>
        /// Rebuilds the grid for the current model and view. It clears the shared column fields,
        /// the data source, grouping and columns first, so no column or grouping from the previous
        /// view is left behind.
        /// </summary>
        private void FillData()
        {
            colEquipEvent = null;
            colMeasureParam = null;
            gridControl1.DataSource = null;
            gridView1.ClearGrouping();
            gridView1.Columns.Clear();

            EquipTypeInfoMaker make = barEditItem1.EditValue as EquipTypeInfoMaker;
            if (barView.EditValue is ViewTypeEnum viewType)
            {
                // The configuration is saved on every valid change, not only on close, so the last
                // model and view survive even if the form is not closed normally.
                SaveConfiguraton();
                switch (viewType)
                {
                    case ViewTypeEnum.MeasureParam:
                        // Views tied to one model leave the grid empty when no model is selected;
                        // the all-models, ASSV, error and software-version views need no model.
                        if (make != null)
                            FillMesureParams(make.EquipTypeInfo);
                        break;
                    case ViewTypeEnum.AllEquipTypesMesureParams:
                        FillAllEquipTypesMesureParams();
                        break;
                    case ViewTypeEnum.EquipEvent:
                        if (make != null)
                            FillEquipEvent(make.EquipTypeInfo);
                        break;
                    case ViewTypeEnum.NotEquipEventAssv:
                        FillNotEquipEventAssv();
                        break;
                    case ViewTypeEnum.ErrorMeasureParam:
                        FillErrorMeasureParam();
                        break;
                    case ViewTypeEnum.EquipTypeParam:
                        if (make != null)
                            FillEquipTypeParam(make.EquipTypeInfo);
                        break;
                    case ViewTypeEnum.EquipDatabaseParams:
                        if (make != null)
                            FillEquipDatabaseParams(make.EquipTypeInfo);
                        break;
                    case ViewTypeEnum.EquipSoftwareVersions:
                        FillEquipSoftwareVersions();
                        break;
                }
            }
        }

        /// <summary>
        /// Lists the model's EquipDatabaseParams, one row per entry: its name and a summary of the
        /// database parameter record it points to.
        /// </summary>
        private void FillEquipDatabaseParams(EquipTypeInfo equipTypeInfo)
        {
            DataTable table = new DataTable();

            DataColumn col1 = table.AddColumn("Обозначение параметра", typeof(string), true, false);
            DataColumn col2 = table.AddColumn("Текущий параметр", typeof(string), true, false);

            foreach (var p in equipTypeInfo.EquipDatabaseParams)
            {
                DataRow row = table.NewRow();
                row.SetValue(col1, p.Name);
                // The record is looked up by ParamId in Session. A missing record gives an error
                // text with the id, and a record of another model gets an error prefix.
                var prm = Session.GetObjectByKey<DbEquipTypeParam>(p.ParamId);
                string prmText = "";
                if (prm != null)
                {
                    if (prm.EquipTypeId.Code != (int)equipTypeInfo.Code)
                    {
                        prmText = "ОШИБКА! ";
                    }
                    prmText += prm.Name;
                    // The channel number is shown only below 1024, otherwise "?". The parameter
                    // number is added only outside 1000 to 3000. Record "P" with ChannelNumber 5
                    // and ParamNumber 12 gives "P, 5, 12"; with ChannelNumber 2000 and ParamNumber
                    // 1500 it gives "P, ?".
                    if (prm.ChannelNumber < 1024)
                    {
                        prmText += ", " + prm.ChannelNumber.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        prmText += ", ?";
                    }
                    if (prm.ParamNumber < 1000 || prm.ParamNumber > 3000)
                    {
                        prmText += ", " + prm.ParamNumber.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    prmText = "ОШИБКА! EquipTypeParamId - " + p.ParamId.ToString();
                }
                row.SetValue(col2, prmText);
                table.Rows.Add(row);
            }

            gridControl1.DataSource = table;
            gridView1.BestFitColumns();
            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Builds one row per device in the database whose model is known. Each row has the
        /// software version and one column per setting key; every cell shows the setting caption
        /// and value, with list values decoded.
        /// </summary>
        private void FillEquipSoftwareVersions()
        {
            var equips = Session.Query<DbEquip>().ToArray();
            // The latest saved settings of every device, keyed by device Id; the indexer below
            // expects an entry for each device that has a known model.
            var allSettings = EquipSettingsInfo.LoadEquipSettingsLast(Session, equips);

            // These four version keys always come first, so they appear as the leftmost setting
            // columns whatever the devices store.
            List<string> columnNames = new List<string>() { "Version", "Version1", "ExtendedVersion", "SoftwareVersion" };
            // Then every other setting key found on any device is appended once, in SmartComparer
            // order. ToArray runs before AddRange, so the Contains filter only checks the four
            // fixed names.
            columnNames.AddRange(allSettings.Select(it => it.Value)
                  .SelectMany(it => it)
                  .Select(it => it.Key)
                  .Distinct()
                  .Where(it => !columnNames.Contains(it))
                  .OrderBy(it => it, SmartComparer.Value)
                  .ToArray());

            DataTable table = new DataTable();

            DataColumn col1 = table.AddColumn("Прибор", typeof(string), false, true);
            DataColumn col2 = table.AddColumn("Модель прибора", typeof(string), false, false);
            DataColumn col3 = table.AddColumn("Версия ПО", typeof(string), true, false);
            foreach (string column in columnNames)
            {
                table.AddColumn(column, typeof(string), true, false);
            }

            foreach (DbEquip dbEquip in equips)
            {
                // Devices whose stored type code matches no known model are skipped entirely and
                // get no row.
                var eqipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                if (eqipType != null)
                {
                    var settings = allSettings[dbEquip.Id];
                    // The model's settings are indexed by Name, ignoring blank names; ToDictionary
                    // throws if two non-blank names repeat within one model.
                    var eqipTypeSettings = eqipType.EquipSettings.Where(it => !it.Name.IsNullOrWhiteSpace()).ToDictionary(it => it.Name);

                    DataRow row = table.NewRow();
                    row.SetValue(col1, dbEquip.FullName);
                    row.SetValue(col2, dbEquip.EquipTypeId.Name);
                    row.SetValue(col3, eqipType.GetSoftwareVersion(settings));

                    foreach (var setting in settings)
                    {
                        // Only stored keys that the model describes are written; other keys leave
                        // their cell empty even though the column exists.
                        if (eqipTypeSettings.TryGetValue(setting.Key, out EquipSettingParam eqipTypeSetting))
                        {
                            string columnValue = setting.Value;
                            // List-type settings keep the raw value and add its display text in
                            // brackets, or a not-set marker when no matching list entry is found.
                            if (eqipTypeSetting.ValueType == EquipSettingParamValueTypeEnum.SelectList)
                            {
                                string valueText = null;
                                // For "Version", the list entry is matched by version group rather
                                // than by exact key. If GetVersionGroup gives 3 for the device
                                // value and for a list key, the first such key's text is used; a
                                // group of -1 means no match is tried.
                                if (setting.Key == "Version")
                                {
                                    int group = eqipType.GetVersionGroup(columnValue);
                                    if (group != -1)
                                    {
                                        foreach (var pair in eqipTypeSetting.Values)
                                        {
                                            if (eqipType.GetVersionGroup(pair.Key) == group)
                                            {
                                                valueText = pair.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (eqipTypeSetting.Values.TryGetValue(columnValue, out string pairValue))
                                {
                                    valueText = pairValue;
                                }
                                columnValue = $"{columnValue} ({valueText ?? "<Не задано>"})";
                            }
                            // The caption is prefixed so each cell reads on its own, e.g. caption
                            // "Mode" and list value "2" with text "Auto" gives "Mode: 2 (Auto)".
                            columnValue = $"{eqipTypeSetting.Caption}: {columnValue}";
                            // The cell is addressed by the setting key, which is also the column
                            // name, because every key was added to columnNames above.
                            row.SetValue(setting.Key, columnValue);
                        }
                    }

                    table.Rows.Add(row);
                }
            }

            gridControl1.DataSource = table;
            gridView1.BestFitColumns();
            // Device, model and version stay pinned on the left while the many setting columns
            // scroll, and rows are grouped by model.
            gridView1.Columns[col1.ColumnName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridView1.Columns[col2.ColumnName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridView1.Columns[col3.ColumnName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridView1.Columns[col2.ColumnName].Group();
            gridView1.ExpandAllGroups();

            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Binds the model's equipment-type parameter records directly from Session rather than
        /// copying them into a table. Edits made in the grid stay in Session until barSave commits
        /// them, and this view's rows are the ones barSaveToSource copies.
        /// </summary>
        private void FillEquipTypeParam(EquipTypeInfo equipTypeInfo)
        {
            // The filter compares the referenced equipment type's Code with the selected model's
            // code, the same test barSaveToSource uses.
            XPCollection params1 = new XPCollection(Session, VspDataHelper.XpoClasses.DbEquipTypeParam, CriteriaOperator.Parse("[EquipTypeId].[Code] = ?", (int)equipTypeInfo.Code));

            gridControl1.DataSource = params1;
            gridView1.BestFitColumns();
            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Lists the measured parameters of every known model in one table, grouped by model and
        /// then by channel. The same parameter-record check used for a single model is applied to
        /// each row.
        /// </summary>
        private void FillAllEquipTypesMesureParams()
        {
            DataTable table = new DataTable();
            DataColumn colEquipType = table.AddColumn("Модель", typeof(string), false, false);
            // The shared field is set here so that the Ctrl-C handler and the event hint work in
            // this view too.
            colMeasureParam = table.AddColumn("Измеряемый параметр", typeof(MeasureParam), false, false);
            DataColumn colChannels = table.AddColumn("Канал", typeof(string), true, false);
            DataColumn colDescription = table.AddColumn("Назначение", typeof(string), true, false);
            DataColumn colEquipTypeParam = table.AddColumn("Текущий параметр", typeof(string), true, false);
            DataColumn colEquipSettingParamName = table.AddColumn("Настройка прибора Name", typeof(string), true, false);
            DataColumn colEquipSettingParamCaption = table.AddColumn("Настройка прибора Caption", typeof(string), true, false);


            // Models are taken in EquipTypeMakers' own order; the grid grouping below sorts them
            // for display.
            EquipTypeInfo[] equipTypeInfoArray = EquipTypeHelper.EquipTypeMakers.Select(it => it.Value.EquipTypeInfo).ToArray();

            foreach (EquipTypeInfo equipTypeInfo in equipTypeInfoArray)
            {
                foreach (MeasureParam measureParam in equipTypeInfo.GetMeasureParams())
                {
                    DataRow row = table.NewRow();
                    row[colEquipType] = equipTypeInfo.Name;
                    row[colMeasureParam] = measureParam;
                    if (measureParam.Channel != null)
                    {
                        string channelDesc = "";
                        // The system name is put before the channel name only for MeasureChannel
                        // channels that have a System, e.g. "S, C"; other channels show just their
                        // name.
                        if (measureParam.Channel is MeasureChannel channel1 && channel1.System != null)
                        {
                            channelDesc += channel1.System.Name + ", ";
                        }
                        channelDesc += measureParam.Channel.Name;
                        row.SetValue(colChannels, channelDesc);
                    }
                    row.SetValue(colDescription, measureParam.Description);
                    // Parameters without an EquipTypeParamId leave the record and setting columns
                    // empty.
                    if (measureParam.EquipTypeParamId != null)
                    {
                        var prm = Session.GetObjectByKey<DbEquipTypeParam>(measureParam.EquipTypeParamId.Value);
                        string colPrmText = "";
                        if (prm != null)
                        {
                            if (prm.EquipTypeId.Code != (int)equipTypeInfo.Code)
                            {
                                colPrmText = "ОШИБКА! ";
                            }
                            colPrmText += prm.Name;
                            if (prm.ChannelNumber < 1024)
                            {
                                colPrmText += ", " + prm.ChannelNumber.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                colPrmText += ", ?";
                            }
                            if (prm.ParamNumber < 1000 || prm.ParamNumber > 3000)
                            {
                                colPrmText += ", " + prm.ParamNumber.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            colPrmText = "ОШИБКА! EquipTypeParamId - " + measureParam.EquipTypeParamId.ToString();
                        }
                        row.SetValue(colEquipTypeParam, colPrmText);

                        // The device setting is the first of the model's EquipSettings whose
                        // ParamId equals this parameter's record id; with no match both setting
                        // columns are set to null.
                        EquipSettingParam equipSetting = equipTypeInfo.EquipSettings.FirstOrDefault(it => it.ParamId == measureParam.EquipTypeParamId);
                        row.SetValue(colEquipSettingParamName, equipSetting?.Name);
                        row.SetValue(colEquipSettingParamCaption, equipSetting?.Caption);
                    }

                    table.Rows.Add(row);
                }
            }

            gridControl1.DataSource = table;
            // The column holds MeasureParam objects, so filtering uses their displayed text
            // instead of the objects.
            gridView1.Columns[colMeasureParam.ColumnName].FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            gridView1.BestFitColumns();
            // Grouping by model first and channel second nests channel groups inside each model;
            // ExpandAllGroups then shows every row.
            gridView1.Columns[colEquipType.ColumnName].Group();
            gridView1.Columns[colChannels.ColumnName].Group();
            gridView1.ExpandAllGroups();

            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Lists one model's measured parameters. It adds one column per model table, naming the
        /// table fields that store each parameter, plus the record and device-setting details per
        /// row.
        /// </summary>
        private void FillMesureParams(EquipTypeInfo equipTypeInfo)
        {
            DataTable table = new DataTable();
            colMeasureParam = table.AddColumn("Измеряемый параметр", typeof(MeasureParam), true, false);
            DataColumn colChannels = table.AddColumn("Канал", typeof(string), true, false);
            DataColumn colDescription = table.AddColumn("Назначение", typeof(string), true, false);
            Dictionary<int, DataColumn> colTableDict = new Dictionary<int, DataColumn>();
            // Table columns are named by ParamId, and the caption is the parameter record's name
            // or an error text with the id when the record is missing.
            foreach (var tableInfo in equipTypeInfo.Tables.Values)
            {
                string name = null;
                var equpType = Session.GetObjectByKey<DbEquipTypeParam>(tableInfo.ParamId);
                if (equpType != null)
                {
                    name = equpType.Name;
                }
                else
                {
                    name = $"ОШИБКА! Id = {tableInfo.ParamId}";
                }
                // colTableDict maps each table's ParamId to its column, so the row loop below can
                // find the cell for each table.
                colTableDict[tableInfo.ParamId] = table.AddColumn($"Param{tableInfo.ParamId}", name, typeof(string), true, false);
            }
            DataColumn colEquipTypeParam = table.AddColumn("Текущий параметр", typeof(string), true, false);
            DataColumn colEquipSettingParamName = table.AddColumn("Настройка прибора Name", typeof(string), true, false);
            DataColumn colEquipSettingParamCaption = table.AddColumn("Настройка прибора Caption", typeof(string), true, false);

            foreach (MeasureParam measureParam in equipTypeInfo.GetMeasureParams())
            {
                DataRow row = table.NewRow();
                row[colMeasureParam] = measureParam;
                if (measureParam.Channel != null)
                {
                    string channelDesc = "";
                    if (measureParam.Channel is MeasureChannel channel1 && channel1.System != null)
                    {
                        channelDesc += channel1.System.Name + ", ";
                    }
                    channelDesc += measureParam.Channel.Name;
                    row.SetValue(colChannels, channelDesc);
                }
                row.SetValue(colDescription, measureParam.Description);
                foreach (var tableInfo in equipTypeInfo.Tables.Values)
                {
                    // Fields are matched by MeasureParam reference; the cell lists their names
                    // comma-separated, e.g. fields "A" and "B" give "A, B".
                    var fields = tableInfo.Fields.Where((it) => it.MeasureParam == measureParam).ToArray();
                    string fieldsDescr = "";
                    foreach (var field in fields)
                    {
                        if (fieldsDescr != "")
                        {
                            fieldsDescr += ", ";
                        }
                        fieldsDescr += field.Name;
                    }
                    // Tables with no field for this parameter leave the cell empty rather than
                    // writing an empty string.
                    if (fieldsDescr != "")
                    {
                        row.SetValue(colTableDict[tableInfo.ParamId], fieldsDescr);
                    }
                }
                // The record summary uses the same rules as FillEquipDatabaseParams: an error
                // prefix for another model's record, the channel shown only below 1024, and the
                // parameter number shown only outside 1000 to 3000.
                if (measureParam.EquipTypeParamId != null)
                {
                    var prm = Session.GetObjectByKey<DbEquipTypeParam>(measureParam.EquipTypeParamId.Value);
                    string colPrmText = "";
                    if (prm != null)
                    {
                        if (prm.EquipTypeId.Code != (int)equipTypeInfo.Code)
                        {
                            colPrmText = "ОШИБКА! ";
                        }
                        colPrmText += prm.Name;
                        if (prm.ChannelNumber < 1024)
                        {
                            colPrmText += ", " + prm.ChannelNumber.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            colPrmText += ", ?";
                        }
                        if (prm.ParamNumber < 1000 || prm.ParamNumber > 3000)
                        {
                            colPrmText += ", " + prm.ParamNumber.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        colPrmText = "ОШИБКА! EquipTypeParamId - " + measureParam.EquipTypeParamId.ToString();
                    }
                    row.SetValue(colEquipTypeParam, colPrmText);

                    EquipSettingParam equipSetting = equipTypeInfo.EquipSettings.FirstOrDefault(it => it.ParamId == measureParam.EquipTypeParamId);
                    row.SetValue(colEquipSettingParamName, equipSetting?.Name);
                    row.SetValue(colEquipSettingParamCaption, equipSetting?.Caption);
                }

                table.Rows.Add(row);
            }

            gridControl1.DataSource = table;
            gridView1.BestFitColumns();
            // The parameter and description stay pinned while the wide per-table columns scroll;
            // rows are grouped by channel.
            gridView1.Columns[colMeasureParam.ColumnName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridView1.Columns[colDescription.ColumnName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            gridView1.Columns[colChannels.ColumnName].Group();
            gridView1.ExpandAllGroups();

            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Lists the model's equipment events by group and number, with the matching ASSV event
        /// number and name when the model's ASSV driver defines one, and the event meanings.
        /// </summary>
        private void FillEquipEvent(EquipTypeInfo equipTypeInfo)
        {
            DataTable table = new DataTable();
            // This hidden column keeps the EquipEvent object for the Ctrl-C handler, which copies
            // "[group:number]" from it.
            colEquipEvent = table.AddColumn("EquipEvent", typeof(EquipEvent), false, false);
            DataColumn colEquipEventGroup = table.AddColumn("Группа", typeof(string), true, false);
            DataColumn colEquipEventNumber = table.AddColumn("Номер", typeof(int), true, false);
            gridControl1.ColumnName = table.AddColumn("Событие", typeof(string), true, false);
            DataColumn colAssvEquipEventNumber = table.AddColumn("Номер АССВ", typeof(int), true, false);
            DataColumn colAssvEquipEventName = table.AddColumn("Событие АССВ", typeof(string), true, false);
            DataColumn colMeanings = table.AddColumn("Назначение", typeof(string), true, false);

            // A Reporting code is looked up as Commerce, so both kinds share the Commerce driver.
            // With no driver for the code, assvDriverInfo stays null and the ASSV columns stay
            // empty.
            var reprealCode = equipTypeInfo.ReprealCode;
            if (reprealCode == ReprealCodeEnum.Reporting)
            {
                reprealCode = ReprealCodeEnum.Commerce;
            }
            AssvDriverInfo assvDriverInfo;
            AssvHelper.DriversByDriverType.TryGetValue((int)reprealCode, out assvDriverInfo);

            foreach (EquipEventGroup eventGroup in equipTypeInfo.EquipEventGroups.Values)
            {
                foreach (EquipEvent equipEvent in eventGroup.EquipEvents.Values.OrderBy(it => it.Number))
                {
                    DataRow row = table.NewRow();
                    row[colEquipEvent] = equipEvent;
                    row[colEquipEventGroup] = equipEvent.Group.Name;
                    row[colEquipEventNumber] = equipEvent.Number;
                    row[gridControl1.ColumnName] = equipEvent.Name;
                    if (assvDriverInfo != null)
                    {
                        // Finds the first driver value key whose group name and number equal this
                        // event's; DefaultIfEmpty gives -1 when none does, and then no ASSV cells
                        // are set.
                        int i = assvDriverInfo.SwValues.Where(it => it.Value.Group == equipEvent.Group.Name && it.Value.Number == equipEvent.Number).Select(it => it.Key).DefaultIfEmpty(-1).First();
                        if (i >= 0)
                        {
                            row[colAssvEquipEventNumber] = i;
                            row[colAssvEquipEventName] = assvDriverInfo.SwValues[i].Name;
                        }
                    }
                    // The meanings are joined with "; " from their ToString, e.g. two meanings
                    // "M1" and "M2" give "M1; M2".
                    row[colMeanings] = string.Join("; ", equipEvent.Meanings.Select(it => it.ToString()));


                    table.Rows.Add(row);
                }
            }
            gridControl1.DataSource = table;
            // The object column is hidden after binding because the grid creates its columns only
            // when DataSource is set.
            gridView1.Columns[colEquipEvent.ColumnName].Visible = false;
            gridView1.BestFitColumns();

            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Lists, for every ASSV driver, the events that have no equipment event link, meaning a
        /// blank Group or a negative Number. Reserve-line entries, matched by name, are skipped.
        /// </summary>
        private void FillNotEquipEventAssv()
        {
            DataTable table = new DataTable();
            DataColumn colEqName = table.AddColumn("Прибор", typeof(string), true, false);
            DataColumn colEvent = table.AddColumn("Событие", typeof(string), true, false);

            foreach (AssvDriverInfo assvDriverInfo in AssvHelper.DriversByDriverType.Values)
            {
                foreach (var assvEvent in assvDriverInfo.SwValues.Values)
                {
                    if (!assvEvent.Name.Contains(@"Резервная строка"))
                    {
                        if (assvEvent.Group.IsNullOrWhiteSpace() || assvEvent.Number < 0)
                        {
                            DataRow row = table.NewRow();
                            row[colEqName] = assvDriverInfo.sEqName;
                            row[colEvent] = assvEvent.Name;
                            table.Rows.Add(row);
                        }
                    }
                }
            }

            gridControl1.DataSource = table;
            gridView1.BestFitColumns();

            gridView1.Columns[colEqName.ColumnName].Group();

            gridControl1.OnAfterLoadData();
        }

        /// <summary>
        /// Lists, across all models, the measured parameters whose record id is set but whose
        /// record is missing or belongs to another model code.
        /// </summary>
        private void FillErrorMeasureParam()
        {
            DataTable table = new DataTable();
            DataColumn colEqName = table.AddColumn("Прибор", typeof(string), true, false);
            // This local variable shadows the field colMeasureParam, so the field stays null after
            // FillData and the event hint does not appear in this view.
            DataColumn colMeasureParam = table.AddColumn("Измеряемый параметр", typeof(string), true, false);

            foreach (var equipInfo in EquipTypeHelper.EquipTypeMakers.Values.Select(it => it.EquipTypeInfo))
            {
                foreach (var prm in equipInfo.GetMeasureParams())
                {
                    // Only parameters for which IsNullOrDefaultValue returns false are checked, so
                    // .Value below is read only when the id is set.
                    if (!VspCommonHelper.IsNullOrDefaultValue(prm.EquipTypeParamId))
                    {
                        var dbprm = Session.GetObjectByKey<DbEquipTypeParam>(prm.EquipTypeParamId.Value);
                        if (dbprm == null || dbprm.EquipTypeId.Code != (int)equipInfo.Code)
                        {
                            DataRow row = table.NewRow();
                            row[colEqName] = equipInfo.Name;
                            row[colMeasureParam] = prm.Name;
                            table.Rows.Add(row);
                        }
                    }
                }
            }

            gridControl1.DataSource = table;
            gridView1.BestFitColumns();

            gridView1.Columns[colEqName.ColumnName].Group();

            gridControl1.OnAfterLoadData();
        }



        /// <summary>
        /// Any model change rebuilds the grid for the current view, including views that ignore the
        /// model.
        /// </summary>
        private void barEditItem1_EditValueChanged(object sender, EventArgs e)
        {
            FillData();
        }

        /// <summary>
        /// Shows a hint listing the event group of the MeasureParam under the cursor, and hides it
        /// everywhere else; it runs on every mouse move and rebuilds the text each time.
        /// </summary>
        private void gridControl1_MouseMove(object sender, MouseEventArgs e)
        {
            var hit = gridView1.CalcHitInfo(e.Location);
            // The hint is shown only over a data row cell of the current MeasureParam column. It
            // needs a non-negative row handle, a column, and a view that set colMeasureParam.
            if (hit.InRow && hit.RowHandle != -2147483646 && hit.RowHandle >= 0 && hit.Column != null
                && colMeasureParam != null && hit.Column == gridView1.Columns[colMeasureParam.ColumnName])
            {
                if (gridView1.GetRowCellValue(hit.RowHandle, hit.Column) is MeasureParam prm && prm.EventGroup != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // Events are listed in key order, one line each, with the key formatted by the
                    // group's NumberStyle followed by the event name.
                    foreach (var kvp in prm.EventGroup.EquipEvents.OrderBy(it => it.Key))
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }
                        // Each meaning adds its common event name after an arrow; if the scope has
                        // channels, they follow after " => " separated by "; ", e.g. " => A; B",
                        // and a null channel shows an error text.
                        sb.AppendFormat("{0} - {1}", BitNumberArray.NumToString(kvp.Key, prm.EventGroup.NumberStyle), kvp.Value.Name);
                        foreach (var meaning in kvp.Value.Meanings)
                        {
                            sb.Append(" =====================> ");
                            sb.Append(meaning.CommonEvent.Name);
                            for (int i = 0; i < meaning.EquipEventScope.Channels.Count; i++)
                            {
                                if (i == 0)
                                {
                                    sb.Append(" => ");
                                }
                                if (i > 0)
                                {
                                    sb.Append("; ");
                                }
                                sb.Append(meaning.EquipEventScope.Channels[i]?.ToString() ?? @"ОШИБКА!");
                            }
                        }
                    }
                    // The hint is placed at the screen cursor position, taken from
                    // Control.MousePosition rather than the grid-relative e.Location.
                    toolTipController1.ShowHint(sb.ToString(), "Описание событий", new Point(Control.MousePosition.X, Control.MousePosition.Y));
                }
                else
                {
                    toolTipController1.HideHint();
                }
            }
            else
            {
                toolTipController1.HideHint();
            }
        }

        /// <summary>
        /// A view change rebuilds the grid; FillData also saves the new choice to the form
        /// configuration.
        /// </summary>
        private void barView_EditValueChanged(object sender, EventArgs e)
        {
            FillData();
        }

        /// <summary>
        /// Copies the selected model's parameter records from Session into a second database,
        /// matched by Id. Destination records of that model missing from the source are deleted,
        /// and both the start and the commit ask for confirmation.
        /// </summary>
        private void barSaveToSource_ItemClick(object sender, ItemClickEventArgs e)
        {
            ViewTypeEnum viewType;
            EquipTypeInfoMaker make;

            if (barView.EditValue is ViewTypeEnum vt)
            {
                viewType = vt;
                make = barEditItem1.EditValue as EquipTypeInfoMaker;

                if (make != null)
                {
                    // The copy runs only from the EquipTypeParam view with a model selected, after
                    // the user confirms; otherwise the click does nothing.
                    if (viewType == ViewTypeEnum.EquipTypeParam)
                    {
                        if (XtraMessageBox.Show(this, "Сохранить в SourceObvaToDef?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            EquipTypeCodeEnum equipTypeCode = make.Code;
                            // The source rows are all of this model's records in Session, keyed by
                            // Id for the delete check below.
                            var dbParams = Session.Query<DbEquipTypeParam>().Where(it => it.EquipTypeId.Code == (int)equipTypeCode).ToArray().ToDictionary((it) => it.Id);

                            DataSourceConfiguration destination = new DataSourceConfiguration
                            {
                                Provider = "MSSqlServer",
                                Server = "sql-server.example",
                                User = @"sa",
                                Password = @"<password>",
                                Database = @"SourceObvaToDef"
                            };

                            // A separate data store and its own database and unit of work are
                            // used, independent of Session; leaving the using blocks without
                            // CommitChanges writes nothing.
                            DevExpress.Xpo.DB.IDataStore dataStore = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(destination), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true);
                            using (var db = new VspDatabase(dataStore, DataLayerTypeEnum.SimpleDataLayer, null, true))
                            {
                                using (var uow = db.CreateUnitOfWork(true))
                                {
                                    // The destination's equipment type is found by the same code;
                                    // First throws if the destination has no such type, before
                                    // anything is changed.
                                    var equipType = uow.Query<DbEquipType>().First(it => it.Code == (int)equipTypeCode);

                                    // All destination records, of every model, are keyed by Id, so
                                    // a source Id is updated in place even if it currently points
                                    // to another model.
                                    var destDbParams = uow.Query<DbEquipTypeParam>().ToArray().ToDictionary((it) => it.Id);

                                    foreach (DbEquipTypeParam dbParam in dbParams.Values)
                                    {
                                        // Missing records are created with the source Id, so both
                                        // databases keep the same keys.
                                        if (!destDbParams.TryGetValue(dbParam.Id, out DbEquipTypeParam destDbParam))
                                        {
                                            destDbParam = new DbEquipTypeParam(uow) { Id = dbParam.Id };
                                        }
                                        // Every copied record is reassigned to the destination
                                        // model, and all listed fields are overwritten from the
                                        // source.
                                        destDbParam.EquipTypeId = equipType;
                                        destDbParam.Property = dbParam.Property;
                                        destDbParam.ChannelNumber = dbParam.ChannelNumber;
                                        destDbParam.ParamNumber = dbParam.ParamNumber;
                                        destDbParam.Name = dbParam.Name;
                                        destDbParam.Format = dbParam.Format;
                                        destDbParam.MeasureUnitCode = dbParam.MeasureUnitCode;
                                        destDbParam.MeasureUnitGroup = dbParam.MeasureUnitGroup;
                                        destDbParam.ReadCode = dbParam.ReadCode;
                                        destDbParam.WriteCode = dbParam.WriteCode;
                                        destDbParam.ChannelCode = dbParam.ChannelCode;
                                        destDbParam.DataType = dbParam.DataType;
                                        destDbParam.FunctionNumber = dbParam.FunctionNumber;
                                        destDbParam.RawDataType = dbParam.RawDataType;
                                        destDbParam.RawDataSize = dbParam.RawDataSize;
                                        destDbParam.AlgorithmCode = dbParam.AlgorithmCode;
                                        destDbParam.ArrayCode = dbParam.ArrayCode;
                                        destDbParam.ArrayFormat = dbParam.ArrayFormat;
                                        destDbParam.ArrayStart = dbParam.ArrayStart;
                                        destDbParam.ArrayCount = dbParam.ArrayCount;
                                        destDbParam.ArrayPeriod = dbParam.ArrayPeriod;
                                        destDbParam.ArrayParam = dbParam.ArrayParam;
                                        destDbParam.RawDataOffset = dbParam.RawDataOffset;
                                    }
                                    // Only records of this model are considered for deletion; a
                                    // record is removed when its Id is not in the source set.
                                    foreach (DbEquipTypeParam param in destDbParams.Values.Where(it => it.EquipTypeId == equipType))
                                    {
                                        if (!dbParams.ContainsKey(param.Id))
                                        {
                                            param.Delete();
                                        }
                                    }

                                    // The pending save and delete counts are shown so the user can
                                    // check the scale of the change before it is written.
                                    var toSave = uow.GetObjectsToSave();
                                    var toDelete = uow.GetObjectsToDelete();

                                    if (XtraMessageBox.Show(this, $"ToSave - {toSave.Count}, ToDelete - {toDelete.Count}. Продолжить?", VspFormManager.AppCaptionName,
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                                    {
                                        uow.CommitChanges();
                                    }
                                }
                            }



                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits everything changed in Session after showing the pending save and delete counts;
        /// Cancel keeps the changes pending in Session.
        /// </summary>
        private void barSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            var toSave = Session.GetObjectsToSave();
            var toDelete = Session.GetObjectsToDelete();

            if (XtraMessageBox.Show(this, $"ToSave - {toSave.Count}, ToDelete - {toDelete.Count}. Продолжить?", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                Session.CommitChanges();
            }
        }

        /// <summary>
        /// The choices in the view combo; FillData maps each value to one Fill method, and
        /// MeasureParam is the fallback used for saving and loading the configuration.
        /// </summary>
        private enum ViewTypeEnum
        {
            [Description("Измеряемые параметры")]
            MeasureParam,

            [Description("Измеряемые параметры всех моделей")]
            AllEquipTypesMesureParams,

            [Description("События")]
            EquipEvent,

            [Description("Неописанные события АССВ")]
            NotEquipEventAssv,

            [Description("Ошибка описание MeasureParam")]
            ErrorMeasureParam,

            [Description("EquipTypeParam")]
            EquipTypeParam,

            [Description("EquipDatabaseParams")]
            EquipDatabaseParams,

            [Description("Версия ПО")]
            EquipSoftwareVersions,
        }

        /// <summary>
        /// Builds a code snippet for the selected model's parameter records and puts it on the
        /// clipboard; without a model selection it returns at once.
        /// </summary>
        private void barMakeEquipTypeParamCode_ItemClick(object sender, ItemClickEventArgs e)
        {
            EquipTypeInfoMaker equipTypeInfoMaker = barEditItem1.EditValue as EquipTypeInfoMaker;
            if (equipTypeInfoMaker == null)
            {
                return;
            }

            // The unit filter runs in memory after ToArray, so the helper call is not sent to the
            // query provider. Record Id 42 named "P" with ReadCode 3 gives "// P. ReadCode: 3."
            // and then "args.Define(42);".
            string[] codeArray = Session.Query<DbEquipTypeParam>().Where(it => it.EquipTypeId.Code == (int)equipTypeInfoMaker.Code)
                .ToArray()
                .Where(it => MeasureUnitHelper.IsForDisplayText((MeasureUnitTypeEnum)it.MeasureUnitCode))
                .OrderBy(it => it.Id)
                .Select(it => $"// {it.Name}. ReadCode: {it.ReadCode}.\r\nargs.Define({it.Id});").ToArray();

            // Clipboard.SetText throws on an empty string, so nothing is copied when the model has
            // no matching parameters.
            if (codeArray.Length == 0)
            {
                return;
            }
            // Snippets are separated by a blank line and kept in Id order.
            Clipboard.SetText(string.Join("\r\n\r\n", codeArray));

            XtraMessageBox.Show(this, "Код создан и скопирован в буфер обменя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
