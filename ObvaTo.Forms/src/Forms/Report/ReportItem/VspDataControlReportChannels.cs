/*
 * Edits a list of SchemeChannelKey values in a grid, working on the table rather than on Channels
 * directly. OnLoadData copies Channels into rows. Add, Edit and Remove change only the rows. Save
 * writes the rows back into Channels. Setting SystemType removes rows whose channel type is not
 * allowed for that system type. The add and edit dialogs receive the current set of channels and
 * the system type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;

namespace ObvaTo.Forms.Forms.Report.ReportItem
{
    public partial class VspDataControlReportChannels : VspDataControlGrid
    {
        #region Property

        /// <summary>
        /// Each assignment prunes the table straight away. If the table is still empty, nothing is
        /// removed.
        /// </summary>
        SchemeSystemTypeEnum systemType;
        internal SchemeSystemTypeEnum SystemType
        {
            get => systemType;
            set
            {
                systemType = value;
                UpdateChannels();
            }
        }

        /// <summary>
        /// Must be non-null before OnLoadData and Save; Save clears this same list and refills it.
        /// </summary>
        internal List<SchemeChannelKey> Channels { get; set; }

        #endregion

        public VspDataControlReportChannels() : base()
        {
            InitializeComponent();

            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(SchemeChannelKey), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false);

            InternalGridControl.DataSource = Table;

            // User sorting is off, and rows are ordered by the hidden key column rather than by
            // name.
            GridView.OptionsCustomization.AllowSort = false;
            GridView.OptionsView.ColumnAutoWidth = true;
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            GridView.Columns[ColumnObject.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }

        /// <summary>
        /// Appends one row per channel without clearing the table first.
        /// </summary>
        protected override void OnLoadData()
        {
            BeginUpdate();

            foreach (var channel in Channels)
            {
                DataRow row = Table.NewRow();
                FillRow(row, channel);
                Table.Rows.Add(row);
            }

            EndUpdate();
        }

        /// <summary>
        /// Заполняет строку данных.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="channel"></param>
        void FillRow(DataRow row, SchemeChannelKey channel)
        {
            VspDataHelper.SetValue(row, ColumnObject, channel);
            VspDataHelper.SetValue(row, ColumnName, channel.Name);
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool actionVisible = false;
            bool actionOpenVisible = false;
            bool actionDeleteVisible = false;

            // Unlike the equipment grid, there is no ReadOnly check here; only getting mode hides
            // the actions.
            if (!e.IsGettingMode)
            {
                actionVisible = true;
                actionOpenVisible = e.SelectedObjects.Length == 1;
                actionDeleteVisible = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(actionVisible);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(actionOpenVisible);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(actionDeleteVisible);
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew: Add(); break;
                case VspDataControlActionEnum.ItemOpen: Edit(); break;
                case VspDataControlActionEnum.ItemDelete: Remove(); break;
            }
        }

        void Add()
        {
            // A null result, such as a cancelled dialog, adds nothing; no duplicate check is made
            // here.
            var channel = VspFormManager.OpenForm<VspFormReportChannel>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, GetSchannels(), SystemType) as SchemeChannelKey;
            if (channel != null)
            {
                DataRow row = Table.NewRow();
                FillRow(row, channel);
                Table.Rows.Add(row);
            }
        }

        void Edit()
        {
            var rows = GetSelectedDataRows();
            if (rows.Length != 1) return;

            var row = rows[0];
            // The key is read from the hidden column. The edited result refills the same row, key
            // column included.
            var channel = row.Field<SchemeChannelKey>(ColumnObject);

            channel = VspFormManager.OpenForm<VspFormReportChannel>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, GetSchannels(), SystemType, channel) as SchemeChannelKey;
            if (channel != null)
            {
                FillRow(row, channel);
            }
        }

        void Remove()
        {
            var rows = GetSelectedDataRows();
            if (rows.Length == 0) return;

            // Rows are removed only after the user confirms.
            if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                rows.ForEach(row => Table.Rows.Remove(row));
            }
        }

        HashSet<SchemeChannelKey> GetSchannels()
        {
            // Collecting into a HashSet merges equal keys. Example: three rows where two keys are
            // equal give a set of two, and Save then stores two channels.
            return Table.Rows.Cast<DataRow>().Select(it => it.Field<SchemeChannelKey>(ColumnObject)).ToHashSet();
        }

        void UpdateChannels()
        {
            var channelTypes = SchemeHelper.GetSchemeChannelTypes(SystemType);
            // ToArray materialises the matches first, because removing rows while enumerating
            // Table.Rows would break the enumeration.
            var rows = Table.Rows.Cast<DataRow>().Where(it => !channelTypes.Contains(it.Field<SchemeChannelKey>(ColumnObject).ChannelType)).ToArray();

            foreach (var row in rows)
            {
                Table.Rows.Remove(row);
            }
        }

        public void Save()
        {
            // Channels is replaced in HashSet enumeration order, not grid order.
            Channels.Clear();
            Channels.AddRange(GetSchannels());
        }
    }
}
