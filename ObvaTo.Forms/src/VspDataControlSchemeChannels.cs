/*
 * Shows a scheme's channels in an editable grid and keeps all edits in the grid's table until Save
 * copies them back. OnLoadData fills one row per channel from Scheme and keeps the channel object
 * itself in a hidden column. Add, Edit and Remove are reached through OnAction and change only
 * those rows. The dialogs they open receive the current row list and the system type. SetDefault
 * drops rows whose channel type does not belong to a new system type, and Save replaces
 * Scheme.Channels with the table's contents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspDataControlSchemeChannels : VspDataControlGrid
    {
        private DataColumn colNumber;
        private DataColumn colIsExclude;

        /// <summary>
        /// Copied from Scheme on load and replaced by SetDefault; it is passed to the channel
        /// dialog on add and edit.
        /// </summary>
        private SchemeSystemTypeEnum systemType;

        private System.ComponentModel.IContainer components;

        internal SchemeInfo Scheme { get; set; }

        public VspDataControlSchemeChannels()
        {
            InitializeComponent();

            // The hidden Object column holds the SchemeChannelInfo itself, and GetSchemeSchannels
            // and Save read channels back from it, so every row must carry one.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(SchemeChannelInfo), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colNumber = VspDataHelper.AddColumn(Table, "Number", "Номер", typeof(int), false, false);
            colIsExclude = VspDataHelper.AddColumn(Table, "IsExclude", "Контрольный", typeof(string), false, false);

            GridView.OptionsCustomization.AllowSort = false;
        }

        protected override void OnLoadData()
        {
            if (Scheme == null)
            {
                // Scheme has to be assigned before the data is loaded; otherwise loading stops
                // here.
                throw new NullReferenceException(nameof(Scheme));
            }

            systemType = Scheme.SystemType;

            BeginUpdate();
            foreach (var schemeChannel in Scheme.Channels)
            {
                var row = Table.NewRow();
                FillRow(row, schemeChannel);
                Table.Rows.Add(row);
            }
            EndUpdate();

            InternalGridControl.DataSource = Table;
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            // The hidden Object column sets the grid's order, because user sorting is turned off
            // in the constructor.
            GridView.Columns[ColumnObject.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            GridView.Columns[ColumnName.ColumnName].Width = 150;
            GridView.Columns[colNumber.ColumnName].Width = 100;
            GridView.Columns[colIsExclude.ColumnName].Width = 100;
        }

        public void SetDefault(SchemeSystemTypeEnum systemType)
        {
            this.systemType = systemType;

            var channelTypes = SchemeHelper.GetSchemeChannelTypes(systemType);
            // Rows are collected with ToArray first, because removing from Table.Rows while
            // enumerating it would break the enumeration. A row is dropped only when its channel
            // type is missing from the new system type's list, and rows of listed types stay as
            // they are.
            foreach (var row in Table.Rows.Cast<DataRow>().Where(it => !channelTypes.Contains(it.Field<SchemeChannelInfo>(ColumnObject).Key.ChannelType)).ToArray())
            {
                Table.Rows.Remove(row);
            }
        }

        private void FillRow(DataRow row, SchemeChannelInfo channel)
        {
            row[ColumnObject] = channel;
            row[ColumnName] = channel.Key.ChannelType.GetDescription();
            row[colNumber] = channel.Key.Number;
            // The flag is stored as display text, yes or no, not as a bool, so the real value is
            // read from the channel object in the hidden column.
            row[colIsExclude] = channel.Key.IsExclude ? "да" : "нет";
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
        {
            var visibilityNew = false;
            var visibilityOpen = false;
            var visibilityRemove = false;

            // In read-only or getting mode every button stays hidden. Otherwise New always shows,
            // Open needs exactly one selected row and Delete needs at least one.
            if (!ReadOnly && !args.IsGettingMode)
            {
                visibilityNew = true;
                visibilityOpen = args.SelectedObjects.Length == 1;
                visibilityRemove = args.SelectedObjects.Length > 0;
            }

            args.BarSettings[BarItemNew] = BarSetting.SetVisibility(visibilityNew);
            args.BarSettings[BarItemOpen] = BarSetting.SetVisibility(visibilityOpen);
            args.BarSettings[BarItemDelete] = BarSetting.SetVisibility(visibilityRemove);
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly)
            {
                // Read-only grids ignore all actions, even one whose button is shown.
                return;
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    Add();
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    Edit();
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    Remove();
                    break;
            }
        }

        private void Add()
        {
            // The dialog gets the current row list, the system type and the scheme; a null or
            // non-channel result adds nothing.
            var schemeChannel = VspFormManager.OpenForm<VspFormSchemeChannel>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, GetSchemeSchannels(), systemType, Scheme) as SchemeChannelInfo;
            if (schemeChannel != null)
            {
                var row = Table.NewRow();
                FillRow(row, schemeChannel);
                Table.Rows.Add(row);
            }
        }

        private void Edit()
        {
            var rows = GetSelectedDataRows();
            // Editing works on exactly one row; with none or several selected, nothing happens.
            if (rows.Length != 1)
            {
                return;
            }
            var row = rows[0];
            var schemeChannel = row.Field<SchemeChannelInfo>(ColumnObject);

            schemeChannel = VspFormManager.OpenForm<VspFormSchemeChannel>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, GetSchemeSchannels(), systemType, schemeChannel) as SchemeChannelInfo;
            if (schemeChannel != null)
            {
                // The returned channel replaces the old one in the hidden column and refreshes the
                // shown cells of the same row.
                FillRow(row, schemeChannel);
            }
        }

        private void Remove()
        {
            foreach (var row in GetSelectedDataRows())
            {
                Table.Rows.Remove(row);
            }
        }

        public List<SchemeChannelInfo> GetSchemeSchannels()
        {
            // Returns the channels in current table order, read from the hidden column.
            return Table.Rows.Cast<DataRow>().Select(it => it.Field<SchemeChannelInfo>(ColumnObject)).ToList();
        }

        private SchemeChannelInfo GetSelectedSchemeChannel()
        {
            var list = GetSelectedObjects().Cast<SchemeChannelInfo>().ToArray();
            // Returns null unless exactly one object is selected.
            if (list.Length != 1)
            {
                return null;
            }

            return list[0];
        }

        public void Save()
        {
            // Replaces rather than merges, so channels removed in the grid disappear from Scheme,
            // and no grid change reaches Scheme until this runs.
            Scheme.Channels.Clear();
            Scheme.Channels.AddRange(GetSchemeSchannels());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Метод для поддержки конструктора - не изменяйте
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

    }
}
