/*
 * Shows a grid of measure schemes and keeps it in step with data change events. Each row holds the
 * scheme name, address, device type, serial number, last archive read time, total counter values
 * and custom property values. OnLoadData opens a session and gathers schemes from Params.Objects
 * into wrapMeasureSchemeList. CreateColumns then builds DataTable columns with matching grid
 * columns, and FillData adds one row per non-removed item through FillDataRow. The table, the
 * column maps cCountersData and cCustomProperties, and the value cache
 * MeasureSchemeCustomPropertiesData are shared state that drag-drop, removal and
 * DataEventToCollection all edit. Bulk edits sit inside nested BeginUpdate/EndUpdate pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using System.Collections.ObjectModel;

namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeCounters : VspForm, ISubscriberToCollection, ISubscriber
    {
        /// <summary>
        /// The list being shown. Its items carry the scheme id, display names, device, node and
        /// address ids, and an IsRemoved flag; each table row links back to its item through the
        /// Object column.
        /// </summary>
        private WrapMeasureSchemeList wrapMeasureSchemeList;
        /// <summary>
        /// Nesting depth of BeginUpdate. Grid and table stay suspended while it is above zero, and
        /// RaiseSelectionChanged does nothing in that state.
        /// </summary>
        private int lockUpdate = 0;
        /// <summary>
        /// Backing table of the grid. Rows are looked up with table.Rows.Find by measure scheme id,
        /// so the table's key must be the Id column holding that id.
        /// </summary>
        private System.Data.DataTable table;
        private System.Data.DataColumn cId;
        /// <summary>
        /// Hidden column with each row's WrapMeasureSchemeListItem. FillRow, the refill loops and
        /// the remove handler read the item back from here. It gets no grid column.
        /// </summary>
        private System.Data.DataColumn cObject;
        private System.Data.DataColumn cMeasureScheme;
        private System.Data.DataColumn cAddress;
        private System.Data.DataColumn cEquip;
        private System.Data.DataColumn cEquipSerialNumber;
        /// <summary>
        /// The grid column for this field gets its display format reset in FillData to the day or
        /// hour format, following the selected archive type.
        /// </summary>
        private System.Data.DataColumn cLastDateArchive;
        /// <summary>
        /// Static and reassigned by each constructor. It maps fixed positions 0 to 4 to the field
        /// names of the five always-present columns, and UpdateVisibleColumns uses it to pin them
        /// at the left.
        /// </summary>
        private static ReadOnlyDictionary<int, string> constantColumnNames;
        /// <summary>
        /// True while inside at least one BeginUpdate.
        /// </summary>
        protected bool IsLockUpdate => lockUpdate > 0;
        /// <summary>
        /// Empty-field hiding flags and the chosen unit for each unit group. Loaded from
        /// FormConfiguration in OnLoadData, replaced by the settings dialog, written back in
        /// OnSaveConfiguration.
        /// </summary>
        private PollDataViewSettings archiveViewSettings = new PollDataViewSettings();
        /// <summary>
        /// Maps a custom property id to its table column named "CustomProperty{id}". FillDataRow
        /// walks this map to fill every custom property cell.
        /// </summary>
        private Dictionary<int, DataColumn> cCustomProperties = new Dictionary<int, DataColumn>();
        /// <summary>
        /// Cache of custom property values: scheme id, then custom property id, then value object.
        /// UpdateCustomPropertiesData and the DbMeasureSchemeCustomProperty event branch fill it,
        /// and GetMeasureSchemeCustomProperty reads it.
        /// </summary>
        private Dictionary<int, Dictionary<int, DbMeasureSchemeCustomProperty>> MeasureSchemeCustomPropertiesData = new Dictionary<int, Dictionary<int, DbMeasureSchemeCustomProperty>>();
        /// <summary>
        /// Maps a counter field name to its table column. The field name is also the column name,
        /// so FillDataRow can write counter values by name. RefreshRowsAndColumns clears and
        /// rebuilds it.
        /// </summary>
        private Dictionary<string, DataColumn> cCountersData = new Dictionary<string, DataColumn>();

        /// <summary>
        /// Builds the designer controls, the fixed column order map and the limits of the end date
        /// editor. No data is touched until OnLoadData.
        /// </summary>
        public VspFormMeasureSchemeCounters()
        {
            InitializeComponent();

            // Positions here must match the VisibleIndex values given in AddConstantColumn, which
            // are 0 for MeasureScheme through 4 for LastDateArchive.
            constantColumnNames = new ReadOnlyDictionary<int, string>(new Dictionary<int, string>
            {
                {0, "MeasureScheme" },
                {1, "Address" },
                {2, "Equip" },
                {3, "EquipSerialNumber" },
                {4, "LastDateArchive" },
            });
            // Applies the archive time stamp limits to the "По:" date editor before any date is
            // set on it.
            VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryDateEnd);
        }

        /// <summary>
        /// ISubscriber asks for disposal state through this explicit member, which forwards to the
        /// form's IsDisposed.
        /// </summary>
        bool ISubscriber.IsDisposed => base.IsDisposed;

        /// <summary>
        /// Runs the whole first load. It sets up the session, the list and the settings, builds
        /// columns, then fills and binds rows, picks an archive type, and subscribes to changes.
        /// The order matters because each step reads state left by the one before.
        /// </summary>
        protected override void OnLoadData()
        {
            // The rights check throws before the IsDataLoaded guard, so a user without the
            // SchemeList right cannot load the form even on a repeated call.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SchemeList);

            // A second call after a successful load does nothing, so columns and subscriptions are
            // never doubled.
            if (IsDataLoaded)
            {
                return;
            }
            // A fresh session bag for this form. Session is its spec-definition unit of work,
            // which all GetObjectByKey and Query calls use. DataSession.SessionSpData is used only
            // for archive data in FillDataRow.
            DataSession = VspClient.Default.CreateSessionBag(true);
            Session = (UnitOfWork)DataSession.SessionSpDef;

            // The table must exist before CreateColumns adds columns to it.
            table = new DataTable();

            DbMeasureSchemeList measureSchemeList = null;
            List<DbMeasureScheme> measureSchemes = null;
            // Null entries are skipped. A saved list, a collection of schemes and a selection can
            // all arrive here, and a later match of the list or scheme kind overwrites an earlier
            // one.
            foreach (object item in Params.Objects.Where(obj => obj != null))
            {
                if (item is DbMeasureSchemeList dbMeasureSchemeList)
                {
                    // The saved list is cloned into this form's session so edits stay within it.
                    measureSchemeList = VspDataHelper.CloneObject(Session, dbMeasureSchemeList);
                }
                else if (item is IEnumerable<DbMeasureScheme> dbMeasureSchemes)
                {
                    measureSchemes = new List<DbMeasureScheme>();
                    foreach (var itemMeasureScheme in dbMeasureSchemes)
                    {
                        // Schemes from another session are fetched again by Id so every object
                        // belongs to Session.
                        measureSchemes.Add(Session.GetObjectByKey<DbMeasureScheme>(itemMeasureScheme.Id));
                    }
                }
                else if (item is VspSelectedData data)
                {
                    // A selection is expanded into its full set of measure schemes within this
                    // session.
                    measureSchemes = data.TotalMeasureSchemes(Session).ToList();
                }
            }
            // When no saved list was given, measureSchemeList is null and the wrapper's Object
            // stays null.
            wrapMeasureSchemeList = new WrapMeasureSchemeList(measureSchemeList);
            wrapMeasureSchemeList.LoadData(Session);
            // The collected schemes are added only when there is no saved list. Such a list gets
            // the default name "Безымянный".
            if (wrapMeasureSchemeList.Object == null)
            {
                wrapMeasureSchemeList.Name = "Безымянный";

                if (measureSchemes != null)
                {
                    foreach (var itemMeasureScheme in measureSchemes)
                    {
                        wrapMeasureSchemeList.WrapMeasureSchemeListItems.Add(
                            new WrapMeasureSchemeListItem(wrapMeasureSchemeList, itemMeasureScheme));
                    }
                }
            }

            // End of today: midnight plus one day minus one second gives 23:59:59 of the current
            // day. FillDataRow reads this value to find the last archive time.
            barItemDateEnd.EditValue = DateTime.Today.AddDays(1).AddSeconds(-1);

            // The second argument is the default when nothing is stored, giving hide empty on,
            // hide delta off and hide total on.
            archiveViewSettings.HideEmptyFields = FormConfiguration.GetSettingValue("HideEmptyFields", true);
            archiveViewSettings.HideDeltaFields = FormConfiguration.GetSettingValue("HideDeltaFields", false);
            archiveViewSettings.HideTotalFields = FormConfiguration.GetSettingValue("HideTotalFields", true);

            // For each unit group with a default view unit, the stored unit type under key
            // "UnitGroup_{group}" is used, falling back to the default type. If that type is not
            // in MeasureUnits the group is left unchanged.
            foreach (var unitGroup in MeasureUnitHelper.MeasureUnitGroups)
            {
                var measureUnitMain = MeasureUnitHelper.GetDefaultMeasureUnitForView(unitGroup.Value);
                if (measureUnitMain != null)
                {
                    MeasureUnitTypeEnum unitGroupType = FormConfiguration.GetSettingValue(string.Format("UnitGroup_{0}", unitGroup.Key.ToString()), measureUnitMain.Type);
                    if (MeasureUnitHelper.MeasureUnits.TryGetValue(unitGroupType, out measureUnitMain))
                    {
                        archiveViewSettings.MeasureUnits[unitGroup.Key] = measureUnitMain;
                    }
                }
            }

            // The value cache is filled before any row, because FillDataRow reads custom property
            // values from it.
            UpdateCustomPropertiesData(wrapMeasureSchemeList.WrapMeasureSchemeListItems.Select(it => it.MeasureSchemeId));

            // Columns first, then rows, then binding. The rows are filled before UpdateArchiveType
            // runs, so the first fill uses the Day fallback of GetSelectedArchiveType unless the
            // combo already holds a value.
            CreateColumns(wrapMeasureSchemeList);
            FillData();

            gridControl.DataSource = table;
            gridControl.OnAfterLoadData();

            // Stored visibility and order are applied after binding so they act on the created
            // grid columns.
            RestoreSettingColumn();

            // Only non-removed items decide which archive types the combo offers.
            UpdateArchiveType(wrapMeasureSchemeList.WrapMeasureSchemeListItems.Where(it => !it.IsRemoved)
                .Select(it => Session.GetObjectByKey<DbMeasureScheme>(it.MeasureSchemeId)).ToList());
            // Formats the date editor for the archive type just chosen.
            UpdateDateTimeEditors();

            UpdateEnabledBarItems();

            // Printing and export act on the grid, and the print menu is added to the top bar.
            vspPrintHelper1.Component = gridControl;
            vspPrintHelper1.CreateMenu(bar1, null);

            // After subscribing, the rights are checked once at once, so the form closes if the
            // right is already denied.
            SubscribeToUserRightsChanged();
            OnUserRightsChanged();

            // Changes to these six classes arrive at DataEventToCollection, which may call back on
            // another thread.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.SchemeList,
                VspDataHelper.XpoClasses.DbAddress,
                VspDataHelper.XpoClasses.DbNode,
                VspDataHelper.XpoClasses.DbEquip,
                VspDataHelper.XpoClasses.DbMeasureScheme,
                VspDataHelper.XpoClasses.DbCustomProperty,
                VspDataHelper.XpoClasses.DbMeasureSchemeCustomProperty);
            // Set last, so the archive type change handler ignores the EditValue changes made
            // during the load.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Any archive type other than Hour uses the day edit format. The same format string is
        /// passed for both format slots of the editor.
        /// </summary>
        private void UpdateDateTimeEditors()
        {
            string spanFormat = null;
            ArchiveTypeEnum archiveType = GetSelectedArchiveType();
            if (archiveType != ArchiveTypeEnum.Hour)
            {
                spanFormat = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day].GetDateTimeFormatEdit(DateTimeAccuracyLevelEnum.Millisecond);
            }
            else
            {
                spanFormat = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour].GetDateTimeFormatEdit(DateTimeAccuracyLevelEnum.Millisecond);
            }
            // BeginUpdate/EndUpdate apply both format changes to the editor at once.
            repositoryDateEnd.BeginUpdate();
            VspFormCommonHelper.SetDateTimeFormat(repositoryDateEnd, spanFormat, spanFormat);
            repositoryDateEnd.EndUpdate();
        }

        /// <summary>
        /// Runs on a rights change and on load. Losing the SchemeList right closes the form.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.SchemeList))
            {
                this.Close();
            }
        }

        /// <summary>
        /// Adds Hour and Day combo items for types where at least one scheme's device type has an
        /// archive table with fields. Items are only added, never removed. Day is selected if it
        /// was added in this call, otherwise the first item is. If Day was already present from an
        /// earlier call, Items[0] wins, which may be Hour.
        /// </summary>
        private void UpdateArchiveType(List<DbMeasureScheme> measureSchemes)
        {
            ImageComboBoxItem defaultArchiveType = null;
            ArchiveTypeEnum[] archiveTypes = { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day };
            // A null list is treated as empty, leaving the combo and its value as they are.
            foreach (DbMeasureScheme measureScheme in measureSchemes ?? new List<DbMeasureScheme>())
            {
                // Schemes lacking any link in the node, device and device type chain cannot give
                // an equipment type and are skipped.
                if (measureScheme.NodeEquipId == null || measureScheme.NodeEquipId.EquipId == null || measureScheme.NodeEquipId.EquipId.EquipTypeId == null)
                {
                    continue;
                }
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                if (equipType == null)
                {
                    continue;
                }
                // Once both archive types are present there is nothing left to add, so the scan
                // stops early.
                if (repositoryItemComboBox1.Items.Count == archiveTypes.Count())
                {
                    break;
                }
                foreach (var archiveType in archiveTypes)
                {
                    // A type is treated as present when any item's description contains its
                    // description text.
                    if (repositoryItemComboBox1.Items.Where(c => c.Description.Contains(archiveType.GetDescription())).Count() <= 0)
                    {
                        TableInfo tableInfo = equipType.FindArchiveTable(archiveType);
                        if (tableInfo != null && tableInfo.Fields.Count > 0)
                        {
                            // The item value is the enum itself, which GetSelectedArchiveType
                            // casts back. Image index -1 shows no image.
                            var item = new ImageComboBoxItem(archiveType.GetDescription(), archiveType, -1);
                            if (!repositoryItemComboBox1.Items.Contains(item))
                            {
                                repositoryItemComboBox1.Items.Add(item);
                            }
                            if (archiveType == ArchiveTypeEnum.Day)
                            {
                                defaultArchiveType = item;
                            }
                        }
                    }
                }
            }

            // Setting EditValue raises EditValueChanged, which reformats the date editor once
            // IsDataLoaded is set.
            if (repositoryItemComboBox1.Items.Count > 0)
            {
                if (defaultArchiveType == null)
                {
                    defaultArchiveType = repositoryItemComboBox1.Items[0];
                }
                barArchiveType.EditValue = defaultArchiveType.Value;
            }
        }

        /// <summary>
        /// Counts DBNull cells per grid column over all rows. With HideEmptyFields on, all-null
        /// columns are hidden and the rest shown. With it off, all-null columns are shown and the
        /// others keep their visibility. Example: 3 rows with a column null in all 3 gives 3 == 3,
        /// so it is hidden. With no rows 0 == 0, so every column counts as empty.
        /// </summary>
        private void HideEmptyColumn()
        {
            foreach (GridColumn column in gridView.Columns)
            {
                int nullableField = 0;
                foreach (var row in table.Rows)
                {
                    if (((DataRow)row)[column.FieldName] is DBNull)
                        nullableField++;
                }

                if (archiveViewSettings.HideEmptyFields)
                {
                    if (nullableField == table.Rows.Count)
                    {
                        column.Visible = false;
                    }
                    else
                    {
                        column.Visible = true;
                    }
                }
                else if (nullableField == table.Rows.Count)
                {
                    column.Visible = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds every row from the list while keeping the columns. It runs on load, on the
        /// refresh button and inside RefreshRowsAndColumns. Rows are refilled inside one update
        /// block, so AcceptChanges and the grid refresh happen once at the end.
        /// </summary>
        private void FillData()
        {
            // Clearing first means rows of items removed from the list disappear.
            table.Rows.Clear();
            ArchiveTypeEnum archiveType = GetSelectedArchiveType();
            // The last-read column shows hour precision for Hour and day format for any other
            // type, matching the stamps FillDataRow computes.
            if (archiveType != ArchiveTypeEnum.Hour)
            {
                gridView.Columns.Find(cLastDateArchive).DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Millisecond);
            }
            else
            {
                gridView.Columns.Find(cLastDateArchive).DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Millisecond);
            }
            this.BeginUpdate();
            foreach (WrapMeasureSchemeListItem wrapMeasureSchemeListItem in wrapMeasureSchemeList.WrapMeasureSchemeListItems)
            {
                // Items flagged IsRemoved stay in the list but get no row.
                if (wrapMeasureSchemeListItem.IsRemoved)
                {
                    continue;
                }
                DataRow row = table.NewRow();
                FillDataRow(row, wrapMeasureSchemeListItem);
                table.Rows.Add(row);
            }

            // Adds any counter column missing so far. Existing columns are reused, so this does
            // not duplicate them.
            AddCounterDataColumns(wrapMeasureSchemeList);

            // Visibility is judged only after all rows are in, because it depends on every row's
            // values.
            HideEmptyColumn();

            this.EndUpdate();
        }

        /// <summary>
        /// Adds the constant columns, counter columns for visible total fields of the shown
        /// schemes, and custom property columns flagged for measure schemes and tables. It then
        /// reorders them. Repeat calls only add what is missing.
        /// </summary>
        private void CreateColumns(WrapMeasureSchemeList wrapMeasureSchemeList)
        {
            this.BeginUpdate();
            AddConstantColumn();
            // When this global flag is set, no counter columns are created. AddCounterDataColumns
            // and FillDataRow check the same flag.
            if (!VspGlobal.AllowMeasureSchemeCountersRenlalia)
            {
                List<SchemeFieldInfo> fieldsCounter = new List<SchemeFieldInfo>();
                foreach (WrapMeasureSchemeListItem wrapMeasureSchemeListItem in wrapMeasureSchemeList.WrapMeasureSchemeListItems)
                {
                    if (wrapMeasureSchemeListItem.IsRemoved)
                    {
                        continue;
                    }
                    SchemeInfo schemeInfo = null;
                    List<SchemeFieldInfo> fields = null;
                    // The scheme file is read from the database by the scheme's SchemeId. A scheme
                    // whose file does not load adds no fields.
                    if ((schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(Session.GetObjectByKey<DbMeasureScheme>(wrapMeasureSchemeListItem.MeasureSchemeId).SchemeId))) != null)
                    {
                        // Only total fields whose parameter is visible become counter columns.
                        fields = schemeInfo.GetFields().Where(c => c.IsTotal &&
                        c.SchemeParam.Visible).ToList();

                        // Except with the name comparer drops fields already gathered and
                        // duplicates by name. Scheme A with X and Y, then scheme B with Y and Z,
                        // gives X, Y, Z.
                        fieldsCounter.AddRange(fields.Except(fieldsCounter, new SchemeFieldComparer()));
                    }
                }
                foreach (var field in fieldsCounter)
                {
                    UpdateCountersDataColumn(field);
                }
            }
            // Every custom property is checked. Only those whose object types include
            // MeasureScheme and whose display targets include Table get a column.
            foreach (var customProperty in Session.Query<DbCustomProperty>())
            {
                if (((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme) &&
                    ((CustomPropertyDisplayInEnum)customProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.Table))
                {
                    UpdateCustomPropertyColumn(customProperty);
                }
            }

            // Pins the constant columns and numbers the rest after them.
            UpdateVisibleColumns();
            this.EndUpdate();
        }

        /// <summary>
        /// Each constant column is created only when its field is still null, so later calls add
        /// nothing. Id and Object get no grid column and stay hidden. The visible ones take indexes
        /// 0 to 4, matching constantColumnNames.
        /// </summary>
        private void AddConstantColumn()
        {
            var gColumn = new GridColumn();
            if (cId == null)
            {
                cId = table.AddColumn("Id", typeof(int), false, true);
            }
            if (cObject == null)
            {
                cObject = table.AddColumn("Object", typeof(WrapMeasureSchemeListItem));
            }
            if (cMeasureScheme == null)
            {
                cMeasureScheme = table.AddColumn("MeasureScheme", "Точка учета", typeof(string));
                gColumn = new GridColumn();
                gColumn.FieldName = "MeasureScheme";
                gColumn.Caption = "Точка учета";
                gColumn.Visible = true;
                gColumn.Width = 150;
                gColumn.VisibleIndex = 0;
                gridView.Columns.Add(gColumn);
            }
            if (cAddress == null)
            {
                cAddress = table.AddColumn("Address", "Адрес", typeof(string), true);
                gColumn = new GridColumn();
                gColumn.FieldName = "Address";
                gColumn.Caption = "Адрес";
                gColumn.Visible = true;
                gColumn.Width = 150;
                gColumn.VisibleIndex = 1;
                gridView.Columns.Add(gColumn);
            }
            if (cEquip == null)
            {
                cEquip = table.AddColumn("Equip", "Прибор", typeof(string), true);
                gColumn = new GridColumn();
                gColumn.FieldName = "Equip";
                gColumn.Caption = "Прибор";
                gColumn.Visible = true;
                gColumn.Width = 100;
                gColumn.VisibleIndex = 2;
                gridView.Columns.Add(gColumn);
            }
            if (cEquipSerialNumber == null)
            {
                cEquipSerialNumber = table.AddColumn("EquipSerialNumber", "Заводской номер", typeof(string), true);
                gColumn = new GridColumn();
                gColumn.FieldName = "EquipSerialNumber";
                gColumn.Caption = "Заводской номер";
                gColumn.Visible = true;
                gColumn.Width = 75;
                gColumn.VisibleIndex = 3;
                gridView.Columns.Add(gColumn);
            }
            if (cLastDateArchive == null)
            {
                // The last-read column is a DateTime column. Its format string is set later by
                // FillData.
                cLastDateArchive = table.AddColumn("LastDateArchive", "Дата и время последнего считывания", typeof(DateTime), true);
                gColumn = new GridColumn();
                gColumn.FieldName = "LastDateArchive";
                gColumn.Caption = "Дата и время последнего считывания";
                gColumn.Visible = true;
                gColumn.Width = 75;
                gColumn.VisibleIndex = 4;
                gColumn.DisplayFormat.FormatType = FormatType.DateTime;
                gridView.Columns.Add(gColumn);
            }
        }

        /// <summary>
        /// Scans the visible total fields of every item in the list and creates missing counter
        /// columns. It returns true when at least one new column was added, so callers know to
        /// rebind the grid. With the global flag set it adds nothing and returns false.
        /// </summary>
        private bool AddCounterDataColumns(WrapMeasureSchemeList wrapMeasureSchemeList)
        {
            if (VspGlobal.AllowMeasureSchemeCountersRenlalia)
            {
                return false;
            }
            bool result = false;
            List<SchemeFieldInfo> fieldsCounter = new List<SchemeFieldInfo>();
            foreach (WrapMeasureSchemeListItem wrapMeasureSchemeListItem in wrapMeasureSchemeList.WrapMeasureSchemeListItems)
            {
                SchemeInfo schemeInfo = null;
                List<SchemeFieldInfo> fields = null;
                if ((schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(Session.GetObjectByKey<DbMeasureScheme>(wrapMeasureSchemeListItem.MeasureSchemeId).SchemeId))) != null)
                {
                    fields = schemeInfo.GetFields().Where(c => c.IsTotal &&
                    c.SchemeParam.Visible).ToList();

                    fieldsCounter.AddRange(fields.Except(fieldsCounter, new SchemeFieldComparer()));
                }
            }

            foreach (var field in fieldsCounter)
            {
                // The result is true when any field in the loop adds a new column.
                if (UpdateCountersDataColumn(field))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates or updates the column for one custom property. An existing table column is kept
        /// unless its type no longer matches CustomPropertyHelper.GetType, in which case it is
        /// dropped and recreated under the same name. The grid column is reused either way. Returns
        /// true only when a table column was created, which tells callers the rows need refilling.
        /// </summary>
        private bool UpdateCustomPropertyColumn(DbCustomProperty customProperty)
        {
            bool result = false;
            string columnName = string.Format("CustomProperty{0}", customProperty.Id);
            Type type = CustomPropertyHelper.GetType(customProperty);

            FormatType formatType = FormatType.None;
            string formatString = string.Empty;
            // DateTime properties show as day, month, year and 24-hour time. Every other type gets
            // no format.
            if (customProperty.DataType == (int)CustomPropertyTypeEnum.DateTime)
            {
                formatType = FormatType.DateTime;
                formatString = "dd.MM.yyyy HH:mm:ss";
            }

            DataColumn dataColumn = null;
            GridColumn gridColumn = null;
            if (cCustomProperties.TryGetValue(customProperty.Id, out dataColumn))
            {
                gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == dataColumn.ColumnName);
                if (dataColumn.DataType != type)
                {
                    // Dropping the column loses its values. The caller refills rows when this
                    // method returns true.
                    table.Columns.Remove(dataColumn);
                    dataColumn = null;
                }
            }
            if (dataColumn == null)
            {
                result = true;
                dataColumn = table.AddColumn(columnName, type, true);
                cCustomProperties[customProperty.Id] = dataColumn;
            }

            // Caption and format are reapplied on every call, so a renamed property shows its new
            // name.
            if (gridColumn == null)
            {
                gridColumn = new GridColumn();
            }
            gridColumn.FieldName = columnName;
            gridColumn.Caption = customProperty.Name;
            gridColumn.DisplayFormat.FormatType = formatType;
            gridColumn.DisplayFormat.FormatString = formatString;

            gridColumn.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;

            // A column not yet in any view is new. It is made visible and added, while existing
            // columns keep their visibility.
            if (gridColumn.View == null)
            {
                gridColumn.Visible = true;
                gridView.Columns.Add(gridColumn);
            }

            return result;
        }

        /// <summary>
        /// Creates or updates the string column for one counter field. The caption is the
        /// parameter's short name used as a format string with the channel key, then a comma and
        /// the unit name for the group. Example: short name "M{0}", key "1" and unit "t" give "M 1,
        /// t". With no unit for the group the caption ends in ", ". Returns true only when a table
        /// column was created.
        /// </summary>
        private bool UpdateCountersDataColumn(SchemeFieldInfo fieldInfo)
        {
            bool result = false;

            DataColumn dataColumn = null;
            GridColumn gridColumn = null;
            if (cCountersData.TryGetValue(fieldInfo.Name, out dataColumn))
            {
                gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == dataColumn.ColumnName);
            }
            if (dataColumn == null)
            {
                result = true;
                dataColumn = table.AddColumn(fieldInfo.Name, typeof(string), true);
                cCountersData[fieldInfo.Name] = dataColumn;
            }

            if (gridColumn == null)
            {
                gridColumn = new GridColumn();
            }
            gridColumn.FieldName = fieldInfo.Name;
            // The grid column keeps its field info in Tag.
            gridColumn.Tag = fieldInfo;
            string unitName = archiveViewSettings.MeasureUnits.ContainsKey(fieldInfo.SchemeParam.CommonParam.UnitGroup.Type) ?
                        archiveViewSettings.MeasureUnits[fieldInfo.SchemeParam.CommonParam.UnitGroup.Type].Name :
                        string.Empty;
            // Without a channel key, " " is passed into the format.
            string key = fieldInfo.SchemeParam?.ChannelKey == null ?
                        string.Empty :
                        fieldInfo.SchemeParam.ChannelKey.Name;
            gridColumn.Caption = string.Format(fieldInfo.SchemeParam.CommonParam.ShortName, " " + key);
            gridColumn.Caption = gridColumn.Caption + ", " + unitName;

            if (gridColumn.View == null)
            {
                gridColumn.Visible = true;
                gridColumn.Width = 50;
                // A new counter column is placed at the index equal to the column count before it
                // is added. UpdateVisibleColumns renumbers it later.
                gridColumn.VisibleIndex = gridView.Columns.Count - 1;
                gridView.Columns.Add(gridColumn);
            }

            return result;
        }

        /// <summary>
        /// Returns Day when the combo is empty or holds anything other than an ArchiveTypeEnum, so
        /// callers always get a type.
        /// </summary>
        private ArchiveTypeEnum GetSelectedArchiveType()
        {
            if (barArchiveType.EditValue == null || barArchiveType.EditValue.GetType() != typeof(ArchiveTypeEnum))
            {
                return ArchiveTypeEnum.Day;
            }

            return (ArchiveTypeEnum)barArchiveType.EditValue;
        }

        /// <summary>
        /// For each stored grid column whose name contains "col", the text after the first "col" is
        /// used as the grid column name. For example "colAddress" splits into "" and "Address". A
        /// matching column gets its stored visibility and, if present, its position, and becomes
        /// movable and hideable by the user.
        /// </summary>
        private void RestoreSettingColumn()
        {
            GridColumn column = new GridColumn();
            foreach (ConfigurationElement elem in FormConfiguration.Elements)
            {
                if (elem is VspFormConfigurationGridControl)
                {
                    foreach (ConfigurationElementColumn elemCol in (elem as VspFormConfigurationGridControl).Columns)
                    {
                        if (elemCol.Name.Contains("col"))
                        {
                            column = gridView.Columns[elemCol.Name.Split(new string[] { "col" }, StringSplitOptions.None)[1]];
                            if (column != null)
                            {
                                column.Visible = elemCol.Visible;
                                if (elemCol.VisibleIndex.HasValue)
                                {
                                    column.VisibleIndex = elemCol.VisibleIndex.Value;
                                }
                                column.OptionsColumn.AllowShowHide = true;
                                column.OptionsColumn.ShowInCustomizationForm = true;
                                column.OptionsColumn.AllowMove = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the item from the list and its row, looked up by scheme id. A missing row is
        /// ignored.
        /// </summary>
        private void RemoveItem(WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
        {
            wrapMeasureSchemeList.WrapMeasureSchemeListItems.Remove(wrapMeasureSchemeListItem);
            DataRow rowObject = table.Rows.Find(wrapMeasureSchemeListItem.MeasureSchemeId);
            if (rowObject != null)
            {
                table.Rows.Remove(rowObject);
            }
        }

        /// <summary>
        /// Refills one existing row from the item it holds. Nothing happens when the id has no row.
        /// </summary>
        private void FillRow(int measureSchemeId)
        {
            DataRow rowObject = table.Rows.Find(measureSchemeId);
            if (rowObject != null)
            {
                FillDataRow(rowObject, rowObject.Field<WrapMeasureSchemeListItem>(cObject));
            }
        }

        /// <summary>
        /// Writes one row: ids, names, device type and serial number, last archive time, counter
        /// values at that time, and custom property values. On a refill, cells that are not written
        /// again keep their old values.
        /// </summary>
        private void FillDataRow(DataRow row, WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
        {
            VspDataHelper.SetValue(row, cId, wrapMeasureSchemeListItem.MeasureSchemeId);
            VspDataHelper.SetValue(row, cObject, wrapMeasureSchemeListItem);

            VspDataHelper.SetValue(row, cMeasureScheme, wrapMeasureSchemeListItem.MeasureSchemeFullName);

            VspDataHelper.SetValue(row, cAddress, wrapMeasureSchemeListItem.NodeFullName);

            EquipTypeInfo equipType = null;

            // Device cells are set only when the item has a device id that exists in the session.
            if (wrapMeasureSchemeListItem.EquipId.HasValue)
            {
                DbEquip equip = this.Session.GetObjectByKey<DbEquip>(wrapMeasureSchemeListItem.EquipId);
                if (equip != null)
                {
                    equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);

                    VspDataHelper.SetValue(row, cEquip, equip.EquipTypeId.Name);

                    VspDataHelper.SetValue(row, cEquipSerialNumber, equip.SerialNumber);
                }
            }

            // поиск даты последнего считывания
            string archiveType = string.Empty;
            // The text "Day" or "Hour" is matched inside stored statistic property names below, so
            // any type other than Hour searches the day statistic.
            ArchiveTypeEnum tempArchiveType = GetSelectedArchiveType();
            if (tempArchiveType != ArchiveTypeEnum.Hour)
            {
                archiveType = "Day";
            }
            else
            {
                archiveType = "Hour";
            }

            // Takes the first scheme property whose name starts with the statistic prefix and a
            // dot and contains the archive type text.
            DbMeasureSchemeProperty measureSchemePropertyPollDataTableStatistic = (from c in Session.Query<DbMeasureSchemeProperty>()
                                                                                   where
                                                                                   c.MeasureSchemeId.Id == wrapMeasureSchemeListItem.MeasureSchemeId &&
                                                                                   c.Name.StartsWith(string.Format("{0}.", MeasureSchemeTableStatistic.Prefix)) &&
                                                                                   c.Name.Contains(archiveType)
                                                                                   select c).FirstOrDefault();
            MeasureSchemeTableStatistic measureSchemeTableStatistic = null;
            ArchiveTimeStamp? lastDateArchive = null;
            if (measureSchemePropertyPollDataTableStatistic != null)
            {
                measureSchemeTableStatistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(measureSchemePropertyPollDataTableStatistic);
            }
            // т.к. запрос по этому счетчику будет соответствовать стобцу LastDateArchive
            if (measureSchemeTableStatistic != null && measureSchemeTableStatistic.Intervals.Count > 0 && barItemDateEnd.EditValue is DateTime endDate)
            {
                foreach (var tableInterval in measureSchemeTableStatistic.Intervals.OrderByDescending(it => it.TimeStart))
                {
                    if ((tableInterval.RowsProperty & (DbBaseArchivePropertyEnum.IsEqualValues | DbBaseArchivePropertyEnum.IsMaxErrorValue | DbBaseArchivePropertyEnum.IsReplacingValues)) == 0)
                    {
                        var startTimeStamp = new ArchiveTimeStamp(tableInterval.TimeStart.Span, endDate);
                        if (tableInterval.TimeStart <= startTimeStamp)
                        {
                            lastDateArchive = startTimeStamp > tableInterval.TimeEnd ? tableInterval.TimeEnd : startTimeStamp;
                            break;
                        }
                    }
                }
            }
            // The cell gets null when no statistic or interval qualifies. Counter values below are
            // then skipped.
            VspDataHelper.SetValue(row, cLastDateArchive, lastDateArchive == null ? default(DateTime?) : lastDateArchive.Value.Time);
            // добавлена загрузка данных
            DbMeasureScheme measureScheme = Session.GetObjectByKey<DbMeasureScheme>(wrapMeasureSchemeListItem.MeasureSchemeId);

            // The scheme file is loaded again for every row, including on refills.
            SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
            // Counter values are read only at the single time lastDateArchive, using an interval
            // whose start equals its end.
            if (schemeInfo != null && lastDateArchive != null)
            {
                List<SchemeFieldInfo> fieldsCounter = null;
                fieldsCounter = schemeInfo.GetFields().Where(c => c.IsTotal &&
                                c.SchemeParam.Visible).ToList();
                List<string> namefunc = new List<string>();
                namefunc.AddRange(fieldsCounter.Select(it => it.Name));
                var timeStamp = new ArchiveTimeStampInterval(lastDateArchive.Value, lastDateArchive.Value);

                // Loads archive values for just the total field names. MakeViewScheme then turns
                // them into view rows in the units chosen in archiveViewSettings.
                var resultLoadedPresent = PresentHelper.LoadMsPresent(DataSession.SessionSpData, measureScheme, schemeInfo, tempArchiveType, timeStamp, namefunc.ToHashSet());
                MsMakeViewResult result = PresentHelper.MakeViewScheme(DataSession,
                    measureScheme,
                    schemeInfo,
                    tempArchiveType,
                    timeStamp,
                    resultLoadedPresent.Rows.ToList(),
                    archiveViewSettings.MeasureUnits, null, equipType);
                XPClassInfo ci = schemeInfo.GetXPClassInfo(DataSession, tempArchiveType);
                var xpCollection = new XPCollection(DataSession.SessionSpData, ci, false);
                xpCollection.AddRange(result.Rows);

                // Counter cells are filled only when counter columns exist, the same flag checked
                // in CreateColumns.
                if (!VspGlobal.AllowMeasureSchemeCountersRenlalia)
                {
                    // заполнеие данных totals
                    foreach (var fieldInfo in fieldsCounter)
                    {
                        XPMemberInfo memberInfo = ci?.FindMember(fieldInfo.Name);
                        if (memberInfo != null)
                        {
                            if (result.Rows.Count != 0)
                            {
                                VspDataHelper.GetValue(result.Rows[0], memberInfo);
                                VspDataHelper.SetValue(row, fieldInfo.Name, VspDataHelper.GetValue(result.Rows[0], memberInfo));
                            }
                        }
                    }
                }
            }
            // конец загрузки данных
            foreach (var item in cCustomProperties)
            {
                DbMeasureSchemeCustomProperty measureSchemeCustomProperty = GetMeasureSchemeCustomProperty(wrapMeasureSchemeListItem.MeasureSchemeId, item.Key);
                object value = null;
                if (measureSchemeCustomProperty != null)
                {
                    value = CustomPropertyHelper.GetValue(measureSchemeCustomProperty);
                }
                VspDataHelper.SetValue(row, item.Value, value);
            }
        }

        /// <summary>
        /// Queries the stored custom property values of the given schemes and puts each into the
        /// cache. The query is run at once through ToList.
        /// </summary>
        private void UpdateCustomPropertiesData(IEnumerable<int> measureSchemeIds)
        {
            foreach (DbMeasureSchemeCustomProperty item in Session.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemeIds.Contains(it.MeasureSchemeId.Id)).ToList())
            {
                SetMeasureSchemeCustomProperty(item);
            }
        }

        /// <summary>
        /// Stores a value under its scheme id and custom property id, creating the inner map on
        /// first use. A later value for the same pair replaces the earlier one.
        /// </summary>
        private void SetMeasureSchemeCustomProperty(DbMeasureSchemeCustomProperty measureSchemeCustomProperty)
        {
            Dictionary<int, DbMeasureSchemeCustomProperty> properties = null;
            if (!MeasureSchemeCustomPropertiesData.TryGetValue(measureSchemeCustomProperty.MeasureSchemeId.Id, out properties))
            {
                properties = MeasureSchemeCustomPropertiesData[measureSchemeCustomProperty.MeasureSchemeId.Id] = new Dictionary<int, DbMeasureSchemeCustomProperty>();
            }
            properties[measureSchemeCustomProperty.CustomPropertyId.Id] = measureSchemeCustomProperty;
        }

        /// <summary>
        /// Returns the cached value object, or null when the scheme or the property has none.
        /// </summary>
        private DbMeasureSchemeCustomProperty GetMeasureSchemeCustomProperty(int measureSchemeId, int customPropertyId)
        {
            DbMeasureSchemeCustomProperty result = null;
            Dictionary<int, DbMeasureSchemeCustomProperty> properties = null;
            if (MeasureSchemeCustomPropertiesData.TryGetValue(measureSchemeId, out properties))
            {
                properties.TryGetValue(customPropertyId, out result);
            }
            return result;
        }

        /// <summary>
        /// Only the outermost call suspends the grid, the view and the table. Nested pairs, such as
        /// RefreshRowsAndColumns inside an event handler, only move the counter from 1 to 2 and
        /// back.
        /// </summary>
        private void BeginUpdate()
        {
            if (lockUpdate++ == 0)
            {
                gridControl.BeginUpdate();
                gridView.BeginDataUpdate();
                table.BeginLoadData();
            }
        }

        /// <summary>
        /// Calls with the counter at zero are ignored. At the outermost level, AcceptChanges
        /// commits all row edits, data loading resumes, the grid repaints, and the remove button
        /// state is recomputed. RaiseSelectionChanged runs after the counter reaches zero, so it is
        /// not blocked.
        /// </summary>
        private void EndUpdate()
        {
            if (lockUpdate > 0)
            {
                if (--lockUpdate == 0)
                {
                    table.AcceptChanges();
                    table.EndLoadData();
                    gridView.EndDataUpdate();
                    gridControl.EndUpdate();

                    RaiseSelectionChanged();
                }
            }
        }

        private void barItemRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Refills rows with the current archive type and end date. This is how those two
            // choices take effect.
            FillData();
        }

        private void barArchiveType_EditValueChanged(object sender, System.EventArgs e)
        {
            // Changes made while loading are ignored, since OnLoadData formats the editor itself.
            if (!IsDataLoaded)
            {
                return;
            }
            // Only the date editor format follows the new type. Rows keep their values until the
            // next refill.
            UpdateDateTimeEditors();
        }

        /// <summary>
        /// Opens the view settings dialog on a copy of the settings. Unit groups are limited to
        /// those of the six listed unit types, and the total and delta toggles are disabled. A
        /// non-null result replaces the settings and is saved. The grid is not refilled here.
        /// </summary>
        private void barItemSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            MeasureUnitInfo[] measureUnitGroupsDefault = new MeasureUnitInfo[]{
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Degree],
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Mass],
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Heat],
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Consumption],
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Volume],
                MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Error],
                };

            // Units without a group are skipped, and groups shared by several units appear once.
            archiveViewSettings.VisibleMeasureUnitGroups =
                measureUnitGroupsDefault
                    .Where(c => c.Group != null).Select(c => c.Group.Type).Distinct().ToHashSet();

            archiveViewSettings.HideTotalFieldsEnabled = false;
            archiveViewSettings.HideDeltaFieldsEnabled = false;

            PollDataViewSettings result = VspFormManager.OpenForm<VspFormPollDataViewSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, archiveViewSettings, PollDataTypeEnum.Stat) as PollDataViewSettings;
            if (result != null)
            {
                archiveViewSettings = result;
                SaveConfiguraton();
            }
        }

        /// <summary>
        /// Writes the same keys OnLoadData reads. Each unit group's chosen unit is stored by type
        /// under "UnitGroup_{group}".
        /// </summary>
        protected override void OnSaveConfiguration()
        {
            FormConfiguration.SetSettingValue("HideEmptyFields", archiveViewSettings.HideEmptyFields);
            FormConfiguration.SetSettingValue("HideDeltaFields", archiveViewSettings.HideDeltaFields);
            FormConfiguration.SetSettingValue("HideTotalFields", archiveViewSettings.HideTotalFields);

            foreach (var measureUnit in archiveViewSettings.MeasureUnits)
            {
                FormConfiguration.SetSettingValue(string.Format("UnitGroup_{0}", measureUnit.Key.ToString()), measureUnit.Value.Type);
            }
        }

        /// <summary>
        /// Export files are named with the form title "Показания счетчиков". Any exception cancels
        /// the export.
        /// </summary>
        private void vspPrintHelper1_BeforeExport(object sender, CancelEventArgs e)
        {
            try
            {
                string fileName = string.Empty;
                fileName += "Показания счетчиков";
                vspPrintHelper1.ExportFileName = fileName;
            }
            catch
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Removes the grid column, the map entry and the table column of one custom property. An
        /// unknown id does nothing.
        /// </summary>
        private void RemoveCustomPropertyColumn(int customPropertyId)
        {
            DataColumn dataColumn = null;
            if (cCustomProperties.TryGetValue(customPropertyId, out dataColumn))
            {
                GridColumn gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == dataColumn.ColumnName);
                if (gridColumn != null)
                {
                    gridView.Columns.Remove(gridColumn);
                }

                cCustomProperties.Remove(customPropertyId);
                table.Columns.Remove(dataColumn);
            }
        }

        /// <summary>
        /// Handles change notices for the six subscribed classes. A call from another thread is
        /// re-posted to the UI thread. Each branch refreshes only the rows, columns or cache
        /// entries tied to the changed objects.
        /// </summary>
        public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToCollectionEventHandler(DataEventToCollection), sender, args);
                return;
            }

            // Scheme changes: deleted schemes lose their rows, then columns and rows are rebuilt.
            // Updated schemes are reloaded into their items, and all rows are refilled. When a new
            // counter column appears, the grid is rebound so it picks the column up.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                //обновление или удаление таблицы отображения
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    bool isUpdateRowData = false;
                    bool isRemoveRowData = false;
                    bool isUpdateCounterColumn = false;
                    BeginUpdate();
                    foreach (WrapMeasureSchemeListItem item in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        // A scheme both updated and removed is handled as removed.
                        if (args.ObjectsToRemove.ContainsKey(item.MeasureSchemeId))
                        {
                            wrapMeasureSchemeList.WrapMeasureSchemeListItems.Remove(item);
                            RemoveItem(item);
                            isRemoveRowData = true;
                        }
                        else if (args.ObjectsToUpdate.ContainsKey(item.MeasureSchemeId))
                        {
                            DbMeasureScheme datasource = Session.GetObjectByKey<DbMeasureScheme>(item.MeasureSchemeId, true);
                            item.FillData(datasource);
                            // Only the last updated item decides isUpdateCounterColumn, because
                            // each pass overwrites it.
                            isUpdateCounterColumn = AddCounterDataColumns(wrapMeasureSchemeList);
                            isUpdateRowData = true;
                        }
                    }

                    if (isUpdateRowData)
                    {
                        UpdateVisibleColumns();
                        foreach (DataRow row in table.Rows)
                        {
                            FillDataRow(row, row.Field<WrapMeasureSchemeListItem>(cObject));
                        }
                    }
                    if (isUpdateCounterColumn)
                    {
                        gridControl.DataSource = null;
                        gridControl.DataSource = table;
                        gridControl.OnAfterLoadData();
                    }
                    if (isRemoveRowData)
                    {
                        // The rebuild runs inside the outer update block, so its nested Begin/End
                        // pairs only change the counter.
                        RefreshRowsAndColumns();
                    }
                    EndUpdate();
                    return;
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    BeginUpdate();
                    foreach (WrapMeasureSchemeListItem item in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (item.EquipId == null)
                        {
                            continue;
                        }
                        if (args.ObjectsToUpdate.ContainsKey((int)item.EquipId))
                        {
                            DbMeasureScheme datasource = Session.GetObjectByKey<DbMeasureScheme>(item.MeasureSchemeId, true);
                            if (datasource != null)
                            {
                                item.FillData(datasource);
                                FillRow(item.MeasureSchemeId);
                            }
                        }
                    }
                    EndUpdate();
                    return;
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbNode)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    // The changed nodes are fetched into the session first, so the reloaded items
                    // see current node data. Items match on NodeId.
                    Session.GetObjectsByKeys<DbNode>(args.ObjectsToUpdate.Keys, true, false);
                    BeginUpdate();
                    foreach (WrapMeasureSchemeListItem item in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (args.ObjectsToUpdate.ContainsKey(item.NodeId))
                        {
                            DbMeasureScheme datasource = Session.GetObjectByKey<DbMeasureScheme>(item.MeasureSchemeId, true);
                            if (datasource != null)
                            {
                                item.FillData(datasource);
                                FillRow(item.MeasureSchemeId);
                            }
                        }
                    }
                    EndUpdate();
                    return;
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbAddress)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    // Address changes: the changed addresses are fetched first. An item is
                    // refreshed when any of its address ids was updated.
                    Session.GetObjectsByKeys<DbAddress>(args.ObjectsToUpdate.Keys, true, false);
                    BeginUpdate();
                    foreach (WrapMeasureSchemeListItem item in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (item.AddressIds == null)
                        {
                            continue;
                        }
                        if (item.AddressIds.Any(it => args.ObjectsToUpdate.ContainsKey(it)))
                        {
                            var datasource = Session.GetObjectByKey<DbMeasureScheme>(item.MeasureSchemeId, true);
                            if (datasource != null)
                            {
                                item.FillData(datasource);
                                FillRow(item.MeasureSchemeId);
                            }
                        }
                    }
                    EndUpdate();
                    return;
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbCustomProperty)
            {
                // Each updated property keeps or gets a column if it still targets measure scheme
                // tables, and loses its column otherwise. Rows are refilled only when a table
                // column was created, since that column starts empty.
                if (args.ObjectsToUpdate.Count > 0)
                {
                    bool isNeedUpdateColumns = false;
                    foreach (DbCustomProperty customProperty in Session.GetObjectsByKeys<DbCustomProperty>(args.ObjectsToUpdate.Keys, true, false))
                    {
                        if (((CustomPropertyObjectTypeEnum)customProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme) &&
                            ((CustomPropertyDisplayInEnum)customProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.Table))
                        {
                            if (UpdateCustomPropertyColumn(customProperty))
                            {
                                isNeedUpdateColumns = true;
                            }
                        }
                        else
                        {
                            RemoveCustomPropertyColumn(customProperty.Id);
                        }
                    }
                    if (isNeedUpdateColumns)
                    {
                        BeginUpdate();
                        UpdateVisibleColumns();
                        foreach (DataRow row in table.Rows)
                        {
                            FillDataRow(row, row.Field<WrapMeasureSchemeListItem>(cObject));
                        }
                        EndUpdate();
                    }
                }
                // Deleted custom properties lose their columns. Cached values for them stay in the
                // value cache.
                if (args.ObjectsToRemove.Count > 0)
                {
                    foreach (int customPropertyId in args.ObjectsToRemove.Keys)
                    {
                        RemoveCustomPropertyColumn(customPropertyId);
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureSchemeCustomProperty)
            {
                // Custom property value changes. Deleted values are found in the cache by their
                // own id and dropped, and inner maps left empty are removed. Updated values are
                // fetched and cached only for schemes with a row. Every affected scheme's row is
                // then refilled.
                HashSet<int> measureSchemeIds = new HashSet<int>();
                if (args.ObjectsToRemove.Count > 0)
                {
                    foreach (var item in MeasureSchemeCustomPropertiesData.ToArray())
                    {
                        foreach (var customPropertyPair in item.Value.ToArray())
                        {
                            if (args.ObjectsToRemove.ContainsKey(customPropertyPair.Value.Id))
                            {
                                measureSchemeIds.Add(item.Key);
                                item.Value.Remove(customPropertyPair.Key);
                            }
                        }
                        if (item.Value.Count == 0)
                        {
                            MeasureSchemeCustomPropertiesData.Remove(item.Key);
                        }
                    }
                }
                {
                    List<int> ids = new List<int>();
                    foreach (KeyValuePair<int, DataEventObjectInfo> elem in args.ObjectsToUpdate)
                    {
                        // The scheme id comes from the event's "MeasureSchemeId" property text. It
                        // stays 0 when the event does not carry that property, and then the value
                        // is skipped.
                        int measureSchemeId = 0;

                        foreach (KeyValuePair<string, string> item in elem.Value.Properties)
                        {
                            if (item.Key == "MeasureSchemeId")
                            {
                                measureSchemeId = int.Parse(item.Value);
                            }
                        }

                        // Only values for schemes shown in the table are fetched.
                        if (measureSchemeId != 0 && table.Rows.Find(measureSchemeId) != null)
                        {
                            ids.Add(elem.Key);
                        }
                    }
                    if (ids.Count > 0)
                    {
                        foreach (DbMeasureSchemeCustomProperty measureSchemeCustomProperty in Session.GetObjectsByKeys<DbMeasureSchemeCustomProperty>(ids, true, false).ToArray())
                        {
                            SetMeasureSchemeCustomProperty(measureSchemeCustomProperty);
                            measureSchemeIds.Add(measureSchemeCustomProperty.MeasureSchemeId.Id);
                        }
                    }
                    if (measureSchemeIds.Count > 0)
                    {
                        BeginUpdate();
                        UpdateVisibleColumns();
                        foreach (int measureSchemeId in measureSchemeIds)
                        {
                            FillRow(measureSchemeId);
                        }
                        EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Adds dropped schemes that have no row yet. An existing item with the same id is revived
        /// by clearing IsRemoved instead of adding a duplicate. Counter columns are checked after
        /// each scheme, the grid is rebound when a column was added or empty-field hiding is on,
        /// and the archive types are updated for the new schemes.
        /// </summary>
        private void gridControl_DragDrop(object sender, DragEventArgs e)
        {
            VspDragObject vspDragObject = VspDragObject.GetData(e.Data);
            if (vspDragObject != null)
            {
                if (vspDragObject.DragObject is VspSelectedData)
                {
                    var list = ((VspSelectedData)vspDragObject.DragObject)
                        .TotalMeasureSchemes(Session)
                           .Where(it => table.Rows.Find(it.Id) == null).ToList();

                    if (list.Count > 0)
                    {
                        bool isNeedUpdateColumns = false;

                        // Values are cached before the rows are filled, because FillDataRow reads
                        // them.
                        UpdateCustomPropertiesData(list.Select(it => it.Id));

                        BeginUpdate();
                        DataRow row = null;
                        foreach (DbMeasureScheme measureScheme in list)
                        {
                            WrapMeasureSchemeListItem wrapMeasureSchemeListItem = wrapMeasureSchemeList.WrapMeasureSchemeListItems.FirstOrDefault(it => it.MeasureSchemeId == measureScheme.Id);
                            if (wrapMeasureSchemeListItem == null)
                            {
                                wrapMeasureSchemeListItem = new WrapMeasureSchemeListItem(wrapMeasureSchemeList, measureScheme);
                                wrapMeasureSchemeList.WrapMeasureSchemeListItems.Add(wrapMeasureSchemeListItem);
                            }
                            else
                            {
                                wrapMeasureSchemeListItem.IsRemoved = false;
                            }

                            if (AddCounterDataColumns(wrapMeasureSchemeList))
                            {
                                isNeedUpdateColumns = true;
                            }
                            row = table.NewRow();
                            FillDataRow(row, wrapMeasureSchemeListItem);
                            table.Rows.Add(row);
                        }

                        // Visibility is judged again now that the new rows may fill columns that
                        // were empty.
                        HideEmptyColumn();

                        if (isNeedUpdateColumns || archiveViewSettings.HideEmptyFields)
                        {
                            gridControl.DataSource = null;
                            gridControl.DataSource = table;

                            gridControl.OnAfterLoadData();
                        }
                        EndUpdate();

                        // UpdateArchiveType may set Day or the first item. The earlier choice is
                        // put back so a drop does not change the user's selection.
                        var selectedArchiveType = barArchiveType.EditValue;
                        UpdateArchiveType(list);
                        if (selectedArchiveType != null)
                        {
                            barArchiveType.EditValue = selectedArchiveType;
                        }
                    }
                }
            }
            UpdateEnabledBarItems();
        }

        /// <summary>
        /// Visible constant columns are pinned left at their positions 0 to 4 from
        /// constantColumnNames. Every other visible column whose Name is not one of those is
        /// renumbered from 6 upward in collection order.
        /// </summary>
        private void UpdateVisibleColumns()
        {
            int columnCounter = 6;

            foreach (var item in constantColumnNames)
            {
                if (gridView.Columns[item.Value].Visible)
                {
                    gridView.Columns[item.Value].VisibleIndex = item.Key;
                    gridView.Columns[item.Value].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
                }
            }
            foreach (GridColumn column in gridView.Columns)
            {
                if (!constantColumnNames.Any(c => c.Value == column.Name)
                     && column.Visible)
                {
                    column.VisibleIndex = columnCounter++;
                }
            }
        }

        /// <summary>
        /// Copy is allowed only for a selection that holds at least one measure scheme id. Anything
        /// else shows no drop effect.
        /// </summary>
        private void gridControl_DragOver(object sender, DragEventArgs e)
        {
            VspDragObject vspDragObject = VspDragObject.GetData(e.Data);
            if (vspDragObject != null)
            {
                if (vspDragObject.DragObject is VspSelectedData && ((VspSelectedData)vspDragObject.DragObject).TotalMeasureSchemeIds.Count > 0)
                {
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Delete runs the same path as the remove button, including its confirmation. The key is
        /// marked handled so the grid does not act on it.
        /// </summary>
        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                barButtonItem1_ItemClick(sender, new ItemClickEventArgs(barRemove, null));
            }
        }

        /// <summary>
        /// After confirmation, selected rows are removed and their items flagged IsRemoved but kept
        /// in the list, so FillData and CreateColumns skip them and a later drop can bring them
        /// back. Removing the last row closes the form. Otherwise counter columns are rebuilt for
        /// the remaining schemes.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            var rows = gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).ToList();
            if (rows.Count > 0)
            {
                if (XtraMessageBox.Show(this.ParentForm, "Удалить выбранные точки учета?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                    == DialogResult.OK)
                {
                    BeginUpdate();
                    foreach (DataRow row in rows)
                    {
                        // Rows already taken out of the table are skipped.
                        if (row.RowState != DataRowState.Detached)
                        {
                            WrapMeasureSchemeListItem wrapMeasureSchemeListItem = row.Field<WrapMeasureSchemeListItem>(cObject);
                            wrapMeasureSchemeListItem.IsRemoved = true;
                            table.Rows.Remove(row);
                        }
                    }

                    // The update block is closed before Close so the counter returns to zero.
                    if (table.Rows.Count == 0)
                    {
                        EndUpdate();
                        this.Close();
                        return;
                    }

                    RefreshRowsAndColumns();
                    EndUpdate();

                    UpdateEnabledBarItems();
                }
            }
        }

        /// <summary>
        /// Drops every counter column from the table, and every grid column whose field name
        /// contains "_Total", then clears the counter map. CreateColumns and FillData then rebuild
        /// columns and rows, so counter columns reflect only the schemes left. The grid is rebound
        /// last so it binds to the new column set.
        /// </summary>
        private void RefreshRowsAndColumns()
        {
            foreach (var item in cCountersData)
            {
                if (table.Columns.Contains(item.Key))
                {
                    table.Columns.Remove(item.Value);
                }
            }
            foreach (var gc in gridView.Columns.Where(c => c.FieldName.Contains("_Total")).ToList())
            {
                if (gridView.Columns.Contains(gc))
                {
                    gridView.Columns.Remove(gc);
                }
            }
            cCountersData.Clear();

            CreateColumns(wrapMeasureSchemeList);
            FillData();

            gridControl.DataSource = null;
            gridControl.DataSource = table;
            gridControl.OnAfterLoadData();
        }

        /// <summary>
        /// The remove button is visible only while at least one selected grid row is still attached
        /// to the table.
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            bool isDeleteSelectedMeasureScheme = false;
            if (gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c))
                .Where(c => c != null && c.RowState != DataRowState.Detached).ToList()
                .Count > 0)
            {
                isDeleteSelectedMeasureScheme = true;
            }

            // BarSetting.SetVisibility turns the flag into the bar item visibility value.
            barRemove.Visibility = BarSetting.SetVisibility(isDeleteSelectedMeasureScheme).Visibility.Value;
        }

        /// <summary>
        /// Skipped during updates. The outermost EndUpdate calls it once after the counter reaches
        /// zero.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            if (IsLockUpdate)
            {
                return;
            }
            UpdateEnabledBarItems();
        }

        private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Treats scheme fields as equal when their names are equal. It is null-safe, and a null
        /// field or name hashes to 0. Except uses it to merge the fields of several schemes.
        /// </summary>
        class SchemeFieldComparer : IEqualityComparer<SchemeFieldInfo>
        {
            public bool Equals(SchemeFieldInfo x, SchemeFieldInfo y)
            {
                if (ReferenceEquals(x, y))
                    return true;

                if (x is null || y is null)
                    return false;

                return x.Name == y.Name;
            }

            public int GetHashCode(SchemeFieldInfo obj)
            {
                if (obj is null)
                    return 0;

                return obj.Name?.GetHashCode() ?? 0;
            }
        }
    }
}
