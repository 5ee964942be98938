/*
 * Edits one dated version of a device's settings: an hourly start time, a skip-check flag and a
 * name/value grid built from the device type's parameter catalog. EquipType and EquipSetting must
 * be set before LoadData, which fills a DataTable and turns Index-type keys into display text.
 * ValidateData checks the start time against the archive range and against the other versions in
 * EquipSettings, then asks about blank parameters. Save maps display text back to keys and adds,
 * updates or removes the stored values. Grid and editor events pick the cell editor per row and
 * raise IsChanged, gated by IsDataLoaded during loading.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.External;
using ObvaTo.Services;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public partial class VspEquipSettingsControl : VspUserControl, IFormEquipEditor
    {
        internal SpDef.DbEquip Equip { get; set; }
        /// <summary>
        /// Supplies the parameter catalog, default values and version grouping; LoadData and Save
        /// dereference it without a null check.
        /// </summary>
        internal EquipTypeInfo EquipType { get; set; }

        /// <summary>
        /// All setting versions of the device. ValidateData compares start times against them,
        /// skipping the edited version by reference; when null, the range and duplicate checks are
        /// skipped.
        /// </summary>
        internal List<WrapEquipSetting> EquipSettings { get; set; }
        public IList Collection { get => EquipSettings; }

        internal WrapEquipSetting EquipSetting { get; set; }
        /// <summary>
        /// The setter casts, so a value of another type throws InvalidCastException; null passes
        /// through.
        /// </summary>
        public object Value { get => EquipSetting; set => EquipSetting = (WrapEquipSetting)value; }

        /// <summary>
        /// Raised by edits through RaiseChanged and cleared by LoadData, Cancel and Save.
        /// </summary>
        public bool IsChanged { get; private set; }
        public event EventHandler ButSaveClick;
        public event EventHandler ButCancelClick;

        public VspEquipSettingsControl()
        {
            InitializeComponent();

            // The Object column holds the EquipSettingParam and Name holds its caption. Value is a
            // string column, so Index parameters hold display text rather than keys.
            tabSettings = new DataTable();
            gridSettings.ColumnObject = tabSettings.Columns.Add("Object", typeof(object));
            gridSettings.ColumnName = tabSettings.Columns.Add("Name", typeof(string));
            colValue = tabSettings.Columns.Add("Value", typeof(string));
            gridSettings.DataSource = tabSettings;

            // Limits the editor to the archive range at hour accuracy, which matches the hour
            // truncation in ValidateData and Save.
            VspFormCommonHelper.SetArchiveTimeStampLimits(timeStart.Properties);
            VspFormCommonHelper.SetDateTimeFormat(timeStart.Properties, DateTimeAccuracyLevelEnum.Hour);
        }

        public void RaiseChanged() => IsChanged = true;
        public void Cancel() => IsChanged = false;

        public void LoadData()
        {
            // Cleared first so that assigning timeStart and checkSkipCheck below does not reach
            // RaiseChanged through their change handlers.
            IsDataLoaded = false;
            timeStart.DateTime = EquipSetting.TimeStart;
            checkSkipCheck.Checked = EquipSetting.SkipCheck;

            tabSettings.Clear();
            var needChanged = false;
            if (EquipType.EquipSettings.Count > 0)
            {
                tabSettings.BeginLoadData();
                // Only stored, visible, named parameters are listed. Editable ones come first,
                // because false sorts before true, then they are ordered by caption.
                foreach (var esParam in EquipType.EquipSettings.Where(c => c.Stored && c.Visible && !StringHelper.IsNullOrWhiteSpace(c.Name) &&
                    // Серийный номер настраивается в программе
                    c.Name != "SerialNumber").OrderBy(c => c.ReadOnly).ThenBy(c => c.Caption).ToArray())
                {
                    var row = tabSettings.NewRow();
                    row[gridSettings.ColumnObject] = esParam;
                    row[gridSettings.ColumnName] = esParam.Caption;

                    string value = null;
                    // A non-blank stored value wins. Otherwise the type's default is used and
                    // needChanged is set, so the control reports a change after loading and Save
                    // will persist the defaults.
                    var curWrapValue = EquipSetting.EquipSettingValues.FirstOrDefault(c => c.Name == esParam.Name);
                    if (curWrapValue != null && !StringHelper.IsNullOrWhiteSpace(curWrapValue.Value))
                        value = curWrapValue.Value;
                    else if (!StringHelper.IsNullOrWhiteSpace(value = EquipType.GetDefaultEquipSettingValue(esParam)))
                        needChanged = true;

                    if (!StringHelper.IsNullOrWhiteSpace(value))
                    {
                        if (esParam.ValueType == EquipSettingParamValueTypeEnum.Index)
                        {
                            // The stored version string may not equal any catalog key. The first
                            // catalog key in the same version group supplies the text. For
                            // example, if the value and key K both have group 2, the row shows K's
                            // text; group -1 leaves the cell empty.
                            if (esParam.Name == "Version")
                            {
                                var versionGroup = EquipType.GetVersionGroup(value);
                                if (versionGroup != -1)
                                    foreach (var kvStr in esParam.Values)
                                        if (EquipType.GetVersionGroup(kvStr.Key) == versionGroup)
                                        {
                                            row[colValue] = kvStr.Value;
                                            break;
                                        }
                            }
                            else
                            {
                                // A key missing from the catalog leaves the cell null, which
                                // ValidateData then treats as not entered.
                                if (esParam.Values.TryGetValue(value, out var newValue))
                                    row[colValue] = newValue;
                            }
                        }
                        else
                            row[colValue] = value;
                    }

                    tabSettings.Rows.Add(row);
                }
                tabSettings.EndLoadData();
            }
            gridSettings.OnAfterLoadData();
            // Cleared only after the grid has loaded. RaiseChanged runs last so that applied
            // defaults still count as a change.
            IsChanged = false;
            IsDataLoaded = true;
            if (needChanged)
                RaiseChanged();
        }

        public bool ValidateData()
        {
            // Commits any open cell edit into the table before the checks read it.
            viewSettings.CloseEditor();
            if (EquipSettings != null)
            {
                // Truncated to the hour as in Save, so 14:37 becomes 14:00 before the range and
                // duplicate checks.
                var curTimeStart = new DateTime(timeStart.DateTime.Year, timeStart.DateTime.Month, timeStart.DateTime.Day, timeStart.DateTime.Hour, 0, 0);
                if (curTimeStart < ArchiveTimeStamp.MinTimeValue || curTimeStart > ArchiveTimeStamp.MaxTimeValue)
                {
                    XtraMessageBox.Show(ParentForm, $"Указанный период находится вне допустимого диапазона.", VspFormManager.AppCaptionName,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return false;
                }
                foreach (var item in EquipSettings)
                    if (!ReferenceEquals(item, EquipSetting) && item.TimeStart == curTimeStart)
                    {
                        XtraMessageBox.Show(ParentForm, $"Настройки прибора с заданной датой начала уже существуют.", VspFormManager.AppCaptionName,
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return false;
                    }
            }

            // Проход допускается с истиной только если проверка была выставлена пользователем
            if (!checkSkipCheck.Checked)
                // Проверка ввода всех настроек прибора
                foreach (DataRow row in tabSettings.Rows)
                {
                    // The first editable row with a null value triggers a prompt. OK stops the
                    // loop, so later rows go unchecked, and Cancel fails validation. Read-only
                    // rows are not prompted. A ticked skip-check box bypasses the whole loop.
                    var esParam = row.Field<EquipSettingParam>(gridSettings.ColumnObject);
                    if (row.IsNull(colValue) && !esParam.ReadOnly)
                    {
                        if (XtraMessageBox.Show(this, "Не заданы приборные настройки. Все равно продолжить?", VspFormManager.AppCaptionName,
                            System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information) == DialogResult.OK)
                            break;
                        return false;
                    }
                }

            return true;
        }

        public bool Save()
        {
            // Заполнение атрибутов версии настроек
            EquipSetting.TimeStart = new DateTime(timeStart.DateTime.Year, timeStart.DateTime.Month, timeStart.DateTime.Day, timeStart.DateTime.Hour, 0, 0);
            EquipSetting.SkipCheck = checkSkipCheck.Checked;

            // Заполнение атрибутов настроек
            string value;
            // Save does not validate and always returns true. Read-only rows are skipped, so their
            // stored values stay untouched.
            foreach (DataRow row in tabSettings.Rows)
            {
                var esParam = row.Field<EquipSettingParam>(gridSettings.ColumnObject);
                if (!esParam.ReadOnly)
                {
                    var curWrapValue = EquipSetting.EquipSettingValues.FirstOrDefault(c => c.Name == esParam.Name);
                    value = null;
                    // Display text maps back to the first key whose text equals it. Text with no
                    // match yields null, which removes the stored value below.
                    if (esParam.ValueType == EquipSettingParamValueTypeEnum.Index)
                    {
                        if (!row.IsNull(colValue))
                        {
                            var text = row.Field<string>(colValue);
                            if (!StringHelper.IsNullOrWhiteSpace(text))
                                foreach (var kvStr in esParam.Values)
                                    if (kvStr.Value == text)
                                    {
                                        value = kvStr.Key;
                                        break;
                                    }
                        }
                    }
                    else if (!row.IsNull(colValue))
                        value = row.Field<string>(colValue);

                    if (!StringHelper.IsNullOrWhiteSpace(value))
                    {
                        // Если текущего значения нет - добавляем
                        if (curWrapValue == null)
                        {
                            // Built with a null Object. The removal branch calls Delete only when
                            // Object is set, so an entry that was never persisted is just dropped
                            // from the list.
                            curWrapValue = new WrapEquipSettingValue(null);
                            curWrapValue.Name = esParam.Name;
                            curWrapValue.Value = value;
                            EquipSetting.EquipSettingValues.Add(curWrapValue);
                            EquipSetting.IsChanged = true;
                        }
                        // Иначе - изменяем, если есть изменения
                        else
                        {
                            // Обработка спецслучая "Версия" - если в каталоге именно для этой настройки задана версия и она совпадает некоторой версией
                            // из существующей, то значение должно остаться прежним для корректной идентификаци приборов
                            if (esParam.Name == "Version" && !StringHelper.IsNullOrWhiteSpace(curWrapValue.Value))
                            {
                                // Example: if the chosen key and the old value both fall in group
                                // 3, the old string is kept, the comparison below finds no
                                // difference and IsChanged stays untouched.
                                var valueVersionGroup = EquipType.GetVersionGroup(value);
                                var curWrapValueVersionGroup = EquipType.GetVersionGroup(curWrapValue.Value);
                                if (valueVersionGroup != -1 && valueVersionGroup == curWrapValueVersionGroup)
                                    value = curWrapValue.Value;
                            }

                            // EquipSetting.IsChanged is raised only on a real difference, so
                            // resaving unchanged text leaves it as it was.
                            if (curWrapValue.Value != value)
                            {
                                curWrapValue.Value = value;
                                EquipSetting.IsChanged = true;
                            }
                        }
                    }
                    else if (curWrapValue != null)
                    {
                        if (curWrapValue.Object != null)
                            curWrapValue.Delete();
                        EquipSetting.EquipSettingValues.Remove(curWrapValue);
                        EquipSetting.IsChanged = true;
                    }
                }
            }

            IsChanged = false;
            return true;
        }


        private void butSave_Click(object sender, EventArgs e) => ButSaveClick?.Invoke(sender, e);
        private void butCancel_Click(object sender, EventArgs e) => ButCancelClick?.Invoke(sender, e);

        private void viewSettings_ShowingEditor(object sender, CancelEventArgs e)
        {
            // CancelEventArgs carries no row, so the focused row identifies the cell being edited.
            var rowView = gridSettings.GetDataRowView(viewSettings.FocusedRowHandle);
            if (rowView != null)
            {
                var esParam = rowView.Row.Field<EquipSettingParam>(gridSettings.ColumnObject);
                // Editing is refused when the row has no parameter, the parameter is read-only, or
                // an Index parameter has an empty catalog. The combo is refilled on each edit
                // because a single combo repository item serves every Index row.
                if (esParam == null || esParam.ReadOnly ||
                    esParam.ValueType == EquipSettingParamValueTypeEnum.Index && esParam.Values.Count == 0)
                    e.Cancel = true;
                else if (esParam.ValueType == EquipSettingParamValueTypeEnum.Index)
                {
                    viewEditorCombo.Items.BeginUpdate();
                    viewEditorCombo.Items.Clear();
                    viewEditorCombo.Items.AddRange(esParam.GetSortedValues().Select(c => c.Value).ToArray());
                    viewEditorCombo.Items.EndUpdate();
                }
            }
        }

        private void viewSettings_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            var rowView = gridSettings.GetDataRowView(e.RowHandle);
            if (rowView != null && e.Column.FieldName == colValue.ColumnName)
            {
                var esParam = rowView.Row.Field<EquipSettingParam>(gridSettings.ColumnObject);
                DevExpress.XtraEditors.Repository.RepositoryItem repItem = null;

                // String rows get the shared text editor and Index rows with catalog values get
                // the combo. Read-only rows and any other value type are handed a null repository
                // item.
                if (!esParam.ReadOnly)
                    switch (esParam.ValueType)
                    {
                        case EquipSettingParamValueTypeEnum.String: repItem = viewEditorText; break;
                        case EquipSettingParamValueTypeEnum.Index: if (esParam.Values.Count > 0) repItem = viewEditorCombo; break;
                        default: break;
                    }
                e.RepositoryItem = repItem;
            }
        }

        private void viewSettings_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Fires during editing, before the value is committed, so any change in a data row
            // marks the control changed at once.
            var rowView = gridSettings.GetDataRowView(e.RowHandle);
            if (rowView != null)
                RaiseChanged();
        }

        private void viewSettings_RowStyle(object sender, RowStyleEventArgs e)
        {
            var rowView = gridSettings.GetDataRowView(e.RowHandle);
            if (rowView != null)
            {
                var esParam = rowView.Row.Field<EquipSettingParam>(gridSettings.ColumnObject);
                // Read-only rows are drawn in the system gray text color. HighPriority lets this
                // color override other row appearance.
                if (esParam.ReadOnly)
                {
                    e.Appearance.ForeColor = DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel, SystemColors.GrayText);
                    e.HighPriority = true;
                }
            }
        }

        private void timeStart_ValueChanged(object sender, EventArgs e)
        {
            // Ignores the assignment made by LoadData; only user changes after loading raise
            // IsChanged.
            if (!IsDataLoaded)
                return;
            RaiseChanged();
        }

        private void gridSettings_MouseMove(object sender, MouseEventArgs e)
        {
            // Only real data rows with a column under the cursor qualify; every other position,
            // including the auto-filter row, falls through and hides the hint.
            var hitInfo = viewSettings.CalcHitInfo(e.Location);            
            if (hitInfo.InRow && hitInfo.RowHandle != DevExpress.XtraGrid.GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 &&
                hitInfo.Column != null)
            {
                var equipType = EquipTypeHelper.FindEquipType(EquipType.Code);
                if (equipType != null)
                {
                    // Compares the hovered cell's text with the version caption, so normally only
                    // the Name cell of that row matches. The hint then shows the raw stored
                    // Version value, or ExtendedVersion for types in
                    // VersionCaptionInExtendedVersionEquipTypes.
                    var propName = viewSettings.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) as string;
                    var wrapAltVersion = EquipTypeHelper.VersionCaptionInExtendedVersionEquipTypes.Contains(equipType.Code) ?
                        EquipSetting.EquipSettingValues.FirstOrDefault(c => c.Name == "ExtendedVersion") :
                        EquipSetting.EquipSettingValues.FirstOrDefault(c => c.Name == "Version");
                    if (propName == "Версия прибора" && wrapAltVersion != null && !StringHelper.IsNullOrWhiteSpace(wrapAltVersion.Value))
                    {
                        toolTipController1.ShowHint(wrapAltVersion.Value, "Версия прибора", new Point(MousePosition.X, MousePosition.Y));
                        return;
                    }
                }
            }
            toolTipController1.HideHint();
        }

        private void checkSkipCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Like timeStart_ValueChanged, this ignores the assignment made during LoadData.
            if (!IsDataLoaded)
                return;
            RaiseChanged();
        }
    }
}
