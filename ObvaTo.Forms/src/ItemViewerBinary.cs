/*
 * Shows one schema item's value in a dialog: a status line with alarm limits, the raw server
 * value, the formatted value, a read-only warning and, for label values in some formats, a
 * two-column grid of code/description pairs. Assigning SchemaItem hooks the item's ValuesChanged
 * event and calls FillData(true); each later event from that same item calls it again.
 * FillData(true) rebuilds the labels, the unit combo and the visibility of controls, and copies
 * the item's binary lists into FBinaryValues and FBinaryValueVariants. The toggle button flips
 * EnabledNotActive and calls FillData(false), which rebuilds only the grid rows from those copies.
 * The flag also decides how gridViewTbl_RowCellStyle colours cells. Closing writes the chosen unit
 * back to the item, and FormClosed detaches the handler and disposes the form.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class ItemViewerBinary : VspForm, IItemValueViewer, System.Collections.IComparer
    {
        #region Поля
        /// <summary>
        /// Backing field for SchemaItem. The fill, legend and close handlers all read it, and most
        /// of them branch on its exact runtime type, so a subclass of the five handled types
        /// matches none of those branches.
        /// </summary>
        private SchemaItem FSchemaItem;
        /// <summary>
        /// Holds two columns, gridColumn1 (Int32) and gridColumn2 (String), and is bound to the
        /// grid only on the SchemaItemLabelValue path of FillData.
        /// </summary>
        internal DataTable Table;

        /// <summary>
        /// When false, the grid lists FBinaryValues; when true, it lists FBinaryValueVariants.
        /// ButEnDisNotActive_Click flips it, and the button caption and the cell colouring both
        /// follow it.
        /// </summary>
        private Boolean EnabledNotActive = false;
        /// <summary>
        /// True once the grid's height has been taken off the form.
        /// </summary>
        private Boolean GridHeightRemoved = false;
        /// <summary>
        /// Copies of the item's lists, refreshed only by FillData(true). FillData(false) rebuilds
        /// rows from them, and the cell colouring tests every cell against FBinaryValues.
        /// </summary>
        private List<PAMelvizaItemValue> FBinaryValueVariants;
        private List<PAMelvizaItemValue> FBinaryValues;

        public Boolean IsOpen;

        private System.ComponentModel.IContainer components;
        private LabelControl ValueSrv;
        private LabelControl ValueFormat;
        private LabelControl ValueState;
        private LabelControl ValueReadOnly;
        public SimpleButton ButCancel;
        public SimpleButton ButStyle;
        public SimpleButton ButEnDisNotActive;
        /// <summary>
        /// MainView is gridViewTbl, so the columns that binding Table creates appear in
        /// gridViewTbl; gridView is only added to the view collection.
        /// </summary>
        internal VspGridControl gridControlView;
        internal GridView gridViewTbl;
        internal GridView gridView;
        /// <summary>
        /// Created on the components container with gridControlView as its Component, so Dispose
        /// releases it along with the other container members.
        /// </summary>
        private VspPrintHelper PrintHelper;
        /// <summary>
        /// Visible only when FillData(true) finds a measure-unit group for the item;
        /// ButCancel_Click writes its selected MeasureUnitInfo back to the item.
        /// </summary>
        private ComboBoxEdit cBxMeasureUnits;
        private LabelControl labelControlMeasureUnits;
        #endregion


        /// <summary>
        /// The setter must not get null, because value.GetType() is called before any null test.
        /// </summary>
        public SchemaItem SchemaItem
        {
            get
            {
                return FSchemaItem;
            }

            set
            {
                FSchemaItem = value;

                // Only an exact match with one of five types subscribes and fills; a value of any
                // other type is stored, but the window stays unfilled and unsubscribed.
                if (value.GetType() == typeof(SchemaItemLabelValue))
                {
                    // FSchemaItem already holds value here, so the -= removes a handler this form
                    // may already have on the same item. Assigning one item twice therefore leaves
                    // a single subscription, as with standard event semantics.
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemLabelValue).ValuesChanged -= OnValuesChanged;
                    FSchemaItem = value as SchemaItemLabelValue;
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemLabelValue).ValuesChanged += OnValuesChanged;
                    FillData(true);
                }

                else if (value.GetType() == typeof(SchemaItemTemperatureLabelValue))
                {
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemTemperatureLabelValue).ValuesChanged -= OnValuesChanged;
                    FSchemaItem = value as SchemaItemTemperatureLabelValue;
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemTemperatureLabelValue).ValuesChanged += OnValuesChanged;
                    FillData(true);
                }

                else if (value.GetType() == typeof(SchemaItemPictValue))
                {
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemPictValue).ValuesChanged -= OnValuesChanged;
                    FSchemaItem = value as SchemaItemPictValue;
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemPictValue).ValuesChanged += OnValuesChanged;
                    FillData(true);
                }

                else if (value.GetType() == typeof(SchemaItemButValue))
                {
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemButValue).ValuesChanged -= OnValuesChanged;
                    FSchemaItem = value as SchemaItemButValue;
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemButValue).ValuesChanged += OnValuesChanged;
                    FillData(true);
                }
                else if (value.GetType() == typeof(SchemaItemGrphObjValue))
                {
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemGrphObjValue).ValuesChanged -= OnValuesChanged;
                    FSchemaItem = value as SchemaItemGrphObjValue;
                    if (FSchemaItem != null) (FSchemaItem as SchemaItemGrphObjValue).ValuesChanged += OnValuesChanged;
                    FillData(true);
                }
            }
        }

        /// <summary>
        /// Read inside FillData(true), which the SchemaItem setter calls, so it has to be set
        /// before SchemaItem for the unit combo to appear.
        /// </summary>
        public bool ConvertMeasureUnits { set; get; }

        #region Конструкторы
        public ItemViewerBinary()
        {
            InitializeComponent();

            if (Table == null) Table = new DataTable();
            else
            {
                gridControlView.DataSource = null;
                Table.Dispose();
                Table = new DataTable();
                gridViewTbl.Columns.Clear();

            }
            Table.Columns.Add("gridColumn1", typeof(System.Int32));
            Table.Columns.Add("gridColumn2", typeof(System.String));

            FBinaryValueVariants = new List<PAMelvizaItemValue>();
            FBinaryValues = new List<PAMelvizaItemValue>();

            // The grid stays unbound until FillData binds Table, so gridViewTbl has no columns
            // before that, which is why FillData checks Columns.Count.
            gridControlView.DataSource = null;
        }
        #endregion


        /// <summary>
        /// Compares references, so events from other items are ignored. A match triggers a full
        /// refill with valueChanged true, which also reloads the binary-list copies.
        /// </summary>
        public void OnValuesChanged(object sender, EventArgs e)
        {
            if (sender is SchemaItem)
            {
                SchemaItem schemaItem = (SchemaItem)sender;
                if (schemaItem == FSchemaItem)
                {
                    FillData(true);
                }
            }
        }

        /// <summary>
        /// Заполняет окно - видимость
        /// </summary>
        public void FillWindow()
        {
            if (FSchemaItem == null)
                return;

            this.Text = FSchemaItem.ToolTip;

            // The warning is shown by default and hidden only for a writable label value (tested
            // with is, so subclasses count) or for any button value.
            ValueReadOnly.Visible = true;

            if (FSchemaItem is SchemaItemLabelValue && (FSchemaItem as SchemaItemLabelValue).AllowWrite)
            {
                ValueReadOnly.Visible = false;
            }

            if (FSchemaItem is SchemaItemButValue)
            {
                ValueReadOnly.Visible = false;
            }
        }

        /// <summary>
        /// With valueChanged true, it redoes the labels, unit combo, visibility and list copies,
        /// then rebuilds the grid. With false, it refreshes only the caption and rebuilds the grid
        /// rows from the cached lists.
        /// </summary>
        private void FillData(Boolean valueChanged)
        {
            if (FSchemaItem == null)
                return;

            string text = "";

            FillWindow();

            // When only active entries are listed, the caption reads "Все НС" (all); when all are
            // listed, it reads "Активные НС" (active). In each case it names the view that the
            // next click switches to.
            if (EnabledNotActive)
            {
                ButEnDisNotActive.Text = "Активные НС";
            }
            else
            {
                ButEnDisNotActive.Text = "Все НС";
            }

            DataRow myRow = null;



            if (valueChanged)
            {
                labelControlMeasureUnits.Visible = false;
                cBxMeasureUnits.Visible = false;

                // The combo appears only when this form's flag and both of the item's unit flags
                // are true and the item has a measureUnitForView with a non-null Group; otherwise
                // both controls stay hidden.
                if (ConvertMeasureUnits && FSchemaItem is SchemaItemLabelValue
                    && (FSchemaItem as SchemaItemLabelValue).ConvertMeasureUnit
                    && (FSchemaItem as SchemaItemLabelValue).UseSpServerUnit)
                {
                    labelControlMeasureUnits.Visible = true;
                    cBxMeasureUnits.Visible = true;

                    var group = FSchemaItem.measureUnitForView;

                    if(group == null || group.Group == null)
                    {
                        labelControlMeasureUnits.Visible = false;
                        cBxMeasureUnits.Visible = false;
                    }
                    else
                    {
                        cBxMeasureUnits.Properties.Items.Clear();
                        // Fills the combo with the group's units sorted by Name and selects the
                        // item's current unit object, so closing without a change writes the same
                        // unit back.
                        cBxMeasureUnits.Properties.Items.AddRange(group.Group.MeasureUnits.OrderBy(c => c.Name).ToArray());
                        cBxMeasureUnits.SelectedItem = group;
                    }
                }

                // Hidden by default; only the SchemaItemLabelValue branch, for the formats listed
                // in its switch, shows the grid and the toggle button again.
                gridControlView.Visible = false;
                ButEnDisNotActive.Visible = false;
                this.Text = FSchemaItem.ToolTip;

                if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
                {
                    FBinaryValues.Clear();
                    FBinaryValueVariants.Clear();

                    // Copies element by element into this form's own lists, so adding or removing
                    // entries in the item's lists does not change the grid until the next
                    // FillData(true).
                    for (Int32 i = 0; i < (FSchemaItem as SchemaItemLabelValue).BinaryValues.Count; i++)
                    {
                        FBinaryValues.Add((FSchemaItem as SchemaItemLabelValue).BinaryValues[i]);
                    }
                    for (Int32 i = 0; i < (FSchemaItem as SchemaItemLabelValue).BinaryValueVariants.Count; i++)
                    {
                        FBinaryValueVariants.Add((FSchemaItem as SchemaItemLabelValue).BinaryValueVariants[i]);
                    }
                
                    ValueFormat.Visible = true;

                    // These seven formats show the grid. Any other format hides it and shrinks the
                    // form once, so the grid leaves no empty gap.
                    switch ((FSchemaItem as SchemaItemLabelValue).Format)
                    {
                        case ParamFormat.FormatR1:
                        case ParamFormat.FormatFm:
                        case ParamFormat.FormatFmDigital:
                        case ParamFormat.FormatS1:
                        case ParamFormat.FormatS2:
                        case ParamFormat.FormatD1Digital:
                        case ParamFormat.FormatOtherDigital:
                            ButEnDisNotActive.Visible = true;
                            gridControlView.Visible = true;
                            break;

                        default:
                            gridControlView.Visible = false;
                            // The form loses the grid's height only the first time. At designer
                            // size the grid is 233 pixels high, so Height drops by 233. Nothing
                            // here clears the flag, so later fills never shrink the form again and
                            // never restore its height.
                            if (!GridHeightRemoved) { Height -= gridControlView.Height; GridHeightRemoved = true; }
                            break;
                    }

                    // The labels use Courier New and the prefixes are padded with spaces to equal
                    // length, so the two values start in the same column.
                    ValueSrv.Text = "Значение с сервера:       " + (FSchemaItem as SchemaItemLabelValue).SpServerValue;
                    ValueFormat.Text = "Форматированное значение: " + (FSchemaItem as SchemaItemLabelValue).TextValue;
                }

                else if (FSchemaItem.GetType() == typeof(SchemaItemTemperatureLabelValue))
                {
                    ValueFormat.Visible = true;
                    gridControlView.Visible = false;
                    ValueSrv.Text = "Значение с сервера:       " + (FSchemaItem as SchemaItemTemperatureLabelValue).SpServerValue;
                    ValueFormat.Text = "Форматированное значение: " + (FSchemaItem as SchemaItemTemperatureLabelValue).TextValue;
                    if (!GridHeightRemoved) { Height -= gridControlView.Height; GridHeightRemoved = true; }
                }
                else if (FSchemaItem.GetType() == typeof(SchemaItemPictValue))
                {
                    ValueFormat.Visible = true;
                    gridControlView.Visible = false;
                    ValueSrv.Text = "Значение с сервера:       " + (FSchemaItem as SchemaItemPictValue).Value;
                    ValueFormat.Text = "Форматированное значение: " + (FSchemaItem as SchemaItemPictValue).TextValue;
                    if (!GridHeightRemoved) { Height -= gridControlView.Height; GridHeightRemoved = true; }
                }
                else if (FSchemaItem.GetType() == typeof(SchemaItemButValue))
                {
                    ValueFormat.Visible = true;
                    gridControlView.Visible = false;
                    ValueSrv.Text = "Значение с сервера:       " + (FSchemaItem as SchemaItemButValue).Value;
                    ValueFormat.Text = "Форматированное значение: " + (FSchemaItem as SchemaItemButValue).TextValue;
                    if (!GridHeightRemoved) { Height -= gridControlView.Height; GridHeightRemoved = true; }
                }
                else if (FSchemaItem.GetType() == typeof(SchemaItemGrphObjValue))
                {
                    ValueFormat.Visible = true;
                    gridControlView.Visible = false;
                    ValueSrv.Text = "Значение с сервера:       " + (FSchemaItem as SchemaItemGrphObjValue).Value;
                    ValueFormat.Text = "Форматированное значение: " + (FSchemaItem as SchemaItemGrphObjValue).TextValue;
                    if (!GridHeightRemoved) { Height -= gridControlView.Height; GridHeightRemoved = true; }
                }

                // Starts with the status description. The cases below append limits or a format
                // name, and any other status leaves only the description.
                ValueState.Text = VspCommonHelper.GetDescription(FSchemaItem.ItemStatus);
                switch (FSchemaItem.ItemStatus)
                {
                    // Uses is rather than an exact type test, so subclasses of the two label types
                    // also get the format description in parentheses.
                    case SchemaItemStatus.NotAlarmState:

                        if (FSchemaItem is SchemaItemLabelValue)
                        {
                            text = VspCommonHelper.GetDescription(((SchemaItemLabelValue)FSchemaItem).Format);
                            ValueState.Text += " (" + text + ")";
                            break;
                        }
                        else if (FSchemaItem is SchemaItemTemperatureLabelValue)
                        {
                            text = VspCommonHelper.GetDescription(((SchemaItemTemperatureLabelValue)FSchemaItem).Format);
                            ValueState.Text += " (" + text + ")";
                            break;
                        }
                        break;

                    // Appends the NGD–VGD range. For example, NGD 10, VGD 20, Unit "bar" and
                    // Separator " " give " (10 - 20 bar)". The temperature branch adds a percent
                    // sign to each bound: " (10% - 20% bar)".
                    case SchemaItemStatus.HighAlarmState:

                        if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
                        {
                            text = (FSchemaItem as SchemaItemLabelValue).NGD.ToString();
                            ValueState.Text += " (" + text + " - ";
                            text = (FSchemaItem as SchemaItemLabelValue).VGD.ToString();
                            ValueState.Text += text;
                            // The outer test already requires UseSpServerUnit, so the inner
                            // conditional always yields Unit here; without a unit, the range
                            // closes straight after the upper bound.
                            if ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                && (FSchemaItem as SchemaItemLabelValue).Unit != null)
                            {
                                ValueState.Text += (FSchemaItem as SchemaItemLabelValue).Separator;
                                ValueState.Text += ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                    ? (FSchemaItem as SchemaItemLabelValue).Unit
                                    : "");
                            }
                            ValueState.Text += ")";
                        }
                        else if (FSchemaItem.GetType() == typeof(SchemaItemTemperatureLabelValue))
                        {
                            text = (FSchemaItem as SchemaItemTemperatureLabelValue).NGD.ToString();
                            ValueState.Text += " (" + text + "% - ";
                            text = ((FSchemaItem as SchemaItemTemperatureLabelValue).VGD).ToString() + "%";
                            ValueState.Text += text;
                            if ((FSchemaItem as SchemaItemTemperatureLabelValue).UseSpServerUnit
                                && (FSchemaItem as SchemaItemTemperatureLabelValue).Unit != null)
                            {
                                ValueState.Text += (FSchemaItem as SchemaItemTemperatureLabelValue).Separator;
                                ValueState.Text += ((FSchemaItem as SchemaItemTemperatureLabelValue).UseSpServerUnit
                                    ? (FSchemaItem as SchemaItemTemperatureLabelValue).Unit
                                    : "");
                            }
                            ValueState.Text += ")";
                        }

                        break;

                    // Same layout as the high-alarm case, but uses the NAG–VAG pair.
                    case SchemaItemStatus.HighHighAlarmState:

                        if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
                        {
                            text = (FSchemaItem as SchemaItemLabelValue).NAG.ToString();
                            ValueState.Text += " (" + text + " - ";
                            text = (FSchemaItem as SchemaItemLabelValue).VAG.ToString();
                            ValueState.Text += text;
                            if ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                && (FSchemaItem as SchemaItemLabelValue).Unit != null)
                            {
                                ValueState.Text += (FSchemaItem as SchemaItemLabelValue).Separator;
                                ValueState.Text += ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                    ? (FSchemaItem as SchemaItemLabelValue).Unit
                                    : "");
                            }
                            ValueState.Text += ")";
                        }
                        else if (FSchemaItem.GetType() == typeof(SchemaItemTemperatureLabelValue))
                        {
                            text = (FSchemaItem as SchemaItemTemperatureLabelValue).NAG.ToString();
                            ValueState.Text += " (" + text + "% - ";
                            text = (FSchemaItem as SchemaItemTemperatureLabelValue).VAG.ToString() + "%";
                            ValueState.Text += text;
                            if ((FSchemaItem as SchemaItemTemperatureLabelValue).UseSpServerUnit
                                && (FSchemaItem as SchemaItemTemperatureLabelValue).Unit != null)
                            {
                                ValueState.Text += (FSchemaItem as SchemaItemTemperatureLabelValue).Separator;
                                ValueState.Text += ((FSchemaItem as SchemaItemTemperatureLabelValue).UseSpServerUnit
                                    ? (FSchemaItem as SchemaItemTemperatureLabelValue).Unit
                                    : "");
                            }
                            ValueState.Text += ")";
                        }

                        break;

                    // Only an exact SchemaItemLabelValue gets the NRG–VRG range; a temperature
                    // item in this state shows only the description.
                    case SchemaItemStatus.RangeState:

                        if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
                        {
                            text = (FSchemaItem as SchemaItemLabelValue).NRG.ToString();
                            ValueState.Text += " (" + text + " - ";
                            text = (FSchemaItem as SchemaItemLabelValue).VRG.ToString();
                            ValueState.Text += text;
                            if ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                && (FSchemaItem as SchemaItemLabelValue).Unit != null)
                            {
                                ValueState.Text += (FSchemaItem as SchemaItemLabelValue).Separator;
                                ValueState.Text += ((FSchemaItem as SchemaItemLabelValue).UseSpServerUnit
                                    ? (FSchemaItem as SchemaItemLabelValue).Unit
                                    : "");
                            }
                            ValueState.Text += ")";
                        }

                        break;
                }
            }

            myRow = null;

            if (Table == null)
            {
                gridControlView.Visible = false;
                return;
            }

            #region Заполнение таблицы
            // Only an exact SchemaItemLabelValue rebuilds and binds Table; for the other types the
            // grid keeps whatever binding it already had and stays hidden.
            if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
            {
                // Clearing, loading and binding run while this form holds the item's RootSync, so
                // they don't interleave with other code that locks the same object.
                lock (((SchemaItemLabelValue)FSchemaItem).RootSync)
                {
                    Table.Rows.Clear();
                    // BeginLoadData turns off notifications, index upkeep and constraints until
                    // EndLoadData, which is why binding follows EndLoadData.
                    Table.BeginLoadData();
                    if (!EnabledNotActive)
                    {
                        #region Неактивные выключены - отображаем только активные НС

                        for (Int32 i = 0; i < FBinaryValues.Count; i++)
                        {
                            myRow = Table.NewRow();

                            // For a set of setpoints, the code is split into a quotient and a last
                            // digit. For example, Code 123 gives gridColumn1 "12" and gridColumn2
                            // "3- text"; the string "12" is converted to the column's Int32 type,
                            // so sorting stays numeric.
                            if (((SchemaItemLabelValue)FSchemaItem).Format == ParamFormat.FormatD1Digital)  // набор уставок
                            {
                                Int64 tmst;
                                Math.DivRem(FBinaryValues[i].Code, 10, out tmst);
                                myRow["gridColumn1"] = (FBinaryValues[i].Code / 10).ToString();
                                myRow["gridColumn2"] = tmst.ToString() + "- " + FBinaryValues[i].Value;
                            }
                            else
                            {
                                myRow["gridColumn1"] = FBinaryValues[i].Code.ToString();
                                myRow["gridColumn2"] = FBinaryValues[i].Value;
                            }

                            Table.Rows.Add(myRow);
                        }

                        #endregion
                    }
                    else
                    {
                        #region Неактивные включены - отображаем все НС

                        // Same row building as the active branch, but over every variant, so
                        // active and inactive entries share the table.
                        for (Int32 i = 0; i < FBinaryValueVariants.Count; i++)
                        {
                            myRow = Table.NewRow();

                            if (((SchemaItemLabelValue)FSchemaItem).Format == ParamFormat.FormatD1Digital)  // набор уставок
                            {
                                Int64 tmst;
                                Math.DivRem(FBinaryValueVariants[i].Code, 10, out tmst);
                                myRow["gridColumn1"] = (FBinaryValueVariants[i].Code / 10).ToString();
                                myRow["gridColumn2"] = tmst.ToString() + "- " + FBinaryValueVariants[i].Value;
                            }
                            else
                            {
                                myRow["gridColumn1"] = FBinaryValueVariants[i].Code.ToString();
                                myRow["gridColumn2"] = FBinaryValueVariants[i].Value;
                            }
                            Table.Rows.Add(myRow);
                        }

                        #endregion
                    }
                    Table.EndLoadData();
                    gridControlView.DataSource = Table;
                    gridControlView.OnAfterLoadData();
                }

                // Columns exist only after the first binding. Both cases lock moving, editing,
                // incremental search and filtering on both columns; only the caption of the first
                // column differs.
                if (gridViewTbl.Columns.Count > 0)
                {
                    switch (((SchemaItemLabelValue)FSchemaItem).Format)
                    {
                        case ParamFormat.FormatR1:               // R1 - выделяет полные используемые числовые разряды 
                        case ParamFormat.FormatFm:               // FmMKE - голубая вспышка в зависимости от маркера ?
                        case ParamFormat.FormatFmDigital:        // FmMKE - цифровой, голубая вспышка в зависимости от маркера ?
                        case ParamFormat.FormatS1:               // Sufsvetovnew - меняет цвет на красный ?
                        case ParamFormat.FormatS2:               // форматы еще не определены в новой системе индикации ?
                        case ParamFormat.FormatOtherDigital:     // цифровой формат - не анализируем ?
                            gridViewTbl.Columns[0].Caption = "Код";
                            gridViewTbl.Columns[1].Caption = "Описание";

                            for (Int32 i = 0; i < 2; i++)
                            {
                                gridViewTbl.Columns[i].OptionsColumn.AllowMove = false;
                                gridViewTbl.Columns[i].OptionsColumn.AllowEdit = false;
                                gridViewTbl.Columns[i].OptionsColumn.AllowIncrementalSearch = false;
                                gridViewTbl.Columns[i].OptionsFilter.AllowAutoFilter = false;
                                gridViewTbl.Columns[i].OptionsFilter.AllowFilter = false;
                            }

                            break;

                        case ParamFormat.FormatD1Digital:        // код и номер набора уставок для FIX32 FB типа B (цифровой)
                            gridViewTbl.Columns[0].Caption = "Разряд";
                            gridViewTbl.Columns[1].Caption = "Описание";

                            for (Int32 i = 0; i < 2; i++)
                            {
                                gridViewTbl.Columns[i].OptionsColumn.AllowMove = false;
                                gridViewTbl.Columns[i].OptionsColumn.AllowEdit = false;
                                gridViewTbl.Columns[i].OptionsColumn.AllowIncrementalSearch = false;
                                gridViewTbl.Columns[i].OptionsFilter.AllowAutoFilter = false;
                                gridViewTbl.Columns[i].OptionsFilter.AllowFilter = false;
                            }

                            break;
                    }

                    // The first column sorts by its Int32 value, so codes 2, 10 and 3 show as 2, 3
                    // and 10.
                    gridViewTbl.Columns[0].SortIndex = 0;
                    gridViewTbl.Columns[0].SortMode = ColumnSortMode.Value;
                    gridViewTbl.Columns[0].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
            }
            #endregion


            // Applies to any item once columns exist and adds the description as a second key. For
            // example, set-of-setpoint rows that share quotient 12 are ordered by their "digit-
            // text" strings.
            if (gridViewTbl.Columns.Count > 1)
            {
                gridViewTbl.Columns[1].SortIndex = 1;
                gridViewTbl.Columns[1].SortMode = ColumnSortMode.Value;
                gridViewTbl.Columns[1].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }
        }



        /// <summary>
        /// Compares two ListViewItem objects by parsing their Text as integers and returns the
        /// difference. If either text doesn't parse, it returns 0 and the pair counts as equal.
        /// Both arguments are expected to be ListViewItem, because the as casts are dereferenced
        /// without a null test.
        /// </summary>
        public Int32 Compare(object x, object y)
        {
            if (int.TryParse((x as ListViewItem).Text, out int v1)
                && int.TryParse((y as ListViewItem).Text, out int v2))
            {
                return v1 - v2;
            }
            else
                return 0;
        }

        /// <summary>
        /// Opens a modal legend dialog chosen by the item's exact type, owned by ParentForm, with
        /// PanelDisable called before showing it, and disposes the dialog once it closes. Picture,
        /// button and graphic-object items share SchemaItemLegendBoolValue; any other type opens
        /// nothing.
        /// </summary>
        private void ButLegend_Click(object sender, EventArgs e)
        {
            if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue))
            {
                SchemaItemLegendLabelValue itemViewerStyle = new SchemaItemLegendLabelValue();
                itemViewerStyle.SchemaItem = ((SchemaItemLabelValue)this.FSchemaItem);
                itemViewerStyle.PanelDisable();
                itemViewerStyle.ShowDialog(this.ParentForm);
                itemViewerStyle.Dispose();
            }
            else if (FSchemaItem.GetType() == typeof(SchemaItemTemperatureLabelValue))
            {
                SchemaItemLegendLabelTemperatureValue itemViewerStyle = new SchemaItemLegendLabelTemperatureValue();
                itemViewerStyle.SchemaItem = ((SchemaItemTemperatureLabelValue)this.FSchemaItem);
                itemViewerStyle.PanelDisable();
                itemViewerStyle.ShowDialog(this.ParentForm);
                itemViewerStyle.Dispose();
            }
            else if (FSchemaItem.GetType() == typeof(SchemaItemPictValue))
            {
                SchemaItemLegendBoolValue itemViewerStyle = new SchemaItemLegendBoolValue();
                itemViewerStyle.SchemaItem = ((SchemaItemPictValue)this.FSchemaItem);
                itemViewerStyle.PanelDisable();
                itemViewerStyle.ShowDialog(this.ParentForm);
                itemViewerStyle.Dispose();
            }
            else if (FSchemaItem.GetType() == typeof(SchemaItemButValue))
            {
                SchemaItemLegendBoolValue itemViewerStyle = new SchemaItemLegendBoolValue();
                itemViewerStyle.SchemaItem = ((SchemaItemButValue)this.FSchemaItem);
                itemViewerStyle.PanelDisable();
                itemViewerStyle.ShowDialog(this.ParentForm);
                itemViewerStyle.Dispose();
            }
            else if (FSchemaItem.GetType() == typeof(SchemaItemGrphObjValue))
            {
                SchemaItemLegendBoolValue itemViewerStyle = new SchemaItemLegendBoolValue();
                itemViewerStyle.SchemaItem = ((SchemaItemGrphObjValue)this.FSchemaItem);
                itemViewerStyle.PanelDisable();
                itemViewerStyle.ShowDialog(this.ParentForm);
                itemViewerStyle.Dispose();
            }
        }

        /// <summary>
        /// ButCancel is also the form's CancelButton, so pressing Escape runs this handler as well.
        /// A selected MeasureUnitInfo is written to the item's measureUnitForView; if the combo was
        /// never filled, SelectedItem is null and nothing is written.
        /// </summary>
        private void ButCancel_Click(object sender, EventArgs e)
        {
            if(cBxMeasureUnits.SelectedItem is MeasureUnitInfo s)
            {
                FSchemaItem.measureUnitForView = s;
            }
            this.Close();
        }

        /// <summary>
        /// Unbinds the grid before FillData clears and reloads Table, then FillData(false) rebinds
        /// it on the label-value path. Nothing else is rebuilt, because the cached lists are
        /// reused.
        /// </summary>
        private void ButEnDisNotActive_Click(object sender, EventArgs e)
        {
            gridControlView.DataSource = null;
            if (EnabledNotActive) { EnabledNotActive = false; }
            else { EnabledNotActive = true; }
            FillData(false);
        }

        /// <summary>
        /// Detaches the handler from the item by its exact type, so later ValuesChanged events no
        /// longer reach this form, and then disposes the form. Holders of IItemValueViewer can see
        /// this through IsDisposed.
        /// </summary>
        private void ItemViewerBinary_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (FSchemaItem.GetType() == typeof(SchemaItemLabelValue)) ((SchemaItemLabelValue)FSchemaItem).ValuesChanged -= OnValuesChanged;
            else if (FSchemaItem.GetType() == typeof(SchemaItemTemperatureLabelValue)) ((SchemaItemTemperatureLabelValue)FSchemaItem).ValuesChanged -= OnValuesChanged;
            else if (FSchemaItem.GetType() == typeof(SchemaItemPictValue)) ((SchemaItemPictValue)FSchemaItem).ValuesChanged -= OnValuesChanged;
            else if (FSchemaItem.GetType() == typeof(SchemaItemButValue)) ((SchemaItemButValue)FSchemaItem).ValuesChanged -= OnValuesChanged;
            else if (FSchemaItem.GetType() == typeof(SchemaItemGrphObjValue)) ((SchemaItemGrphObjValue)FSchemaItem).ValuesChanged -= OnValuesChanged;

            this.Dispose();
        }

        /// <summary>
        /// Runs for each cell. Null cells keep their default look, and the cast is made only after
        /// that test; only a SchemaItemLabelValue ever binds rows to this grid.
        /// </summary>
        private void gridViewTbl_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.CellValue == null)
            {
                return;
            }
            e.Appearance.Options.UseBackColor = true;
            e.Appearance.Options.UseForeColor = true;

            // When only active entries are listed, every row is active, so every cell in the
            // listed formats gets ColorDanger. Set-of-setpoint rows fall to default and keep the
            // view's colours.
            if (!EnabledNotActive)
            {
                switch (((SchemaItemLabelValue)FSchemaItem).Format)
                {
                    case ParamFormat.FormatR1:               // R1 - выделяет полные используемые числовые разряды 
                    case ParamFormat.FormatFm:               // FmMKE - голубая вспышка в зависимости от маркера ?
                    case ParamFormat.FormatFmDigital:        // FmMKE - цифровой, голубая вспышка в зависимости от маркера ?
                    case ParamFormat.FormatS1:               // Sufsvetovnew - меняет цвет на красный ?
                    case ParamFormat.FormatS2:               // форматы еще не определены в новой системе индикации ?
                    case ParamFormat.FormatOtherDigital:     // цифровой формат - не анализируем ?

                            e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;

                        break;

                    default:
                        break;
                }
            }
            else
            {
                switch (((SchemaItemLabelValue)FSchemaItem).Format)
                {
                    case ParamFormat.FormatR1:               // R1 - выделяет полные используемые числовые разряды 
                    case ParamFormat.FormatFm:               // FmMKE - голубая вспышка в зависимости от маркера ?
                    case ParamFormat.FormatFmDigital:        // FmMKE - цифровой, голубая вспышка в зависимости от маркера ?
                    case ParamFormat.FormatS1:               // Sufsvetovnew - меняет цвет на красный ?
                    case ParamFormat.FormatS2:               // форматы еще не определены в новой системе индикации ?
                    case ParamFormat.FormatOtherDigital:     // цифровой формат - не анализируем ?
                        // When all entries are listed, cells start gray and turn ColorDanger if
                        // their text equals an active entry's code or description. For example,
                        // with active code 5 "Overheat", both cells of row 5 turn red and row 7
                        // stays gray.
                        e.Appearance.ForeColor = Color.Gray;
                        for (Int32 i = 0; i < FBinaryValues.Count; i++)
                        {
                            if (e.CellValue.ToString() == FBinaryValues[i].Code.ToString()
                                || e.CellValue.ToString() == FBinaryValues[i].Value)
                            {
                                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Blanks the export file name and report header on the print helper before a toolbar item
        /// acts, so output doesn't carry values from an earlier export.
        /// </summary>
        private void toolStripTbl_BeforeItemClick(object sender, EventArgs e)
        {
            PrintHelper.ExportFileName = "";
            PrintHelper.ReportHeader = "";
        }

        /// <summary>
        /// The components container holds PrintHelper, so disposing it here releases that helper
        /// before the base form disposes its controls.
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
        /// Lays out the labels from top to bottom at y 25, 45, 65, 85 and 106. The grid sits at y
        /// 141 and is 233 high, which is the height FillData subtracts. ButCancel is set as the
        /// CancelButton, and FormClosed is wired to the handler that unsubscribes and disposes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemViewerBinary));
            this.ValueSrv = new LabelControl();
            this.ValueFormat = new LabelControl();
            this.ValueState = new LabelControl();
            this.ValueReadOnly = new LabelControl();
            this.ButCancel = new SimpleButton();
            this.ButStyle = new SimpleButton();
            this.ButEnDisNotActive = new SimpleButton();
            this.gridControlView = new VspGridControl();
            this.gridViewTbl = new GridView();
            this.gridView = new GridView();
            this.PrintHelper = new VspPrintHelper(this.components);
            this.cBxMeasureUnits = new ComboBoxEdit();
            this.labelControlMeasureUnits = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBxMeasureUnits.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ValueSrv
            // 
            this.ValueSrv.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ValueSrv.Appearance.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.ValueSrv.Appearance.Options.UseFont = true;
            this.ValueSrv.Location = new Point(12, 45);
            this.ValueSrv.Name = "ValueSrv";
            this.ValueSrv.Size = new Size(56, 14);
            this.ValueSrv.TabIndex = 2;
            this.ValueSrv.Text = "ValueSrv";
            // 
            // ValueFormat
            // 
            this.ValueFormat.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ValueFormat.Appearance.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.ValueFormat.Appearance.Options.UseFont = true;
            this.ValueFormat.Location = new Point(12, 65);
            this.ValueFormat.Name = "ValueFormat";
            this.ValueFormat.Size = new Size(77, 14);
            this.ValueFormat.TabIndex = 3;
            this.ValueFormat.Text = "ValueFormat";
            // 
            // ValueState
            // 
            this.ValueState.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ValueState.Appearance.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.ValueState.Appearance.Options.UseFont = true;
            this.ValueState.Location = new Point(12, 25);
            this.ValueState.Name = "ValueState";
            this.ValueState.Size = new Size(70, 14);
            this.ValueState.TabIndex = 1;
            this.ValueState.Text = "ValueState";
            // 
            // ValueReadOnly
            // 
            this.ValueReadOnly.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ValueReadOnly.Appearance.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.ValueReadOnly.Appearance.ForeColor = Color.Red;
            this.ValueReadOnly.Appearance.Options.UseFont = true;
            this.ValueReadOnly.Appearance.Options.UseForeColor = true;
            this.ValueReadOnly.Location = new Point(12, 85);
            this.ValueReadOnly.Name = "ValueReadOnly";
            this.ValueReadOnly.Size = new Size(119, 14);
            this.ValueReadOnly.TabIndex = 4;
            this.ValueReadOnly.Text = "Запись запрещена!";
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ButCancel.DialogResult = DialogResult.Cancel;
            this.ButCancel.Location = new Point(695, 388);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new Size(75, 23);
            this.ButCancel.TabIndex = 8;
            this.ButCancel.Text = "Закрыть";
            this.ButCancel.Click += new EventHandler(this.ButCancel_Click);
            // 
            // ButStyle
            // 
            this.ButStyle.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ButStyle.Location = new Point(565, 388);
            this.ButStyle.Name = "ButStyle";
            this.ButStyle.Size = new Size(124, 23);
            this.ButStyle.TabIndex = 7;
            this.ButStyle.Text = "Стили отображения";
            this.ButStyle.Click += new EventHandler(this.ButLegend_Click);
            // 
            // ButEnDisNotActive
            // 
            this.ButEnDisNotActive.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ButEnDisNotActive.Location = new Point(435, 388);
            this.ButEnDisNotActive.Name = "ButEnDisNotActive";
            this.ButEnDisNotActive.Size = new Size(124, 23);
            this.ButEnDisNotActive.TabIndex = 6;
            this.ButEnDisNotActive.Text = "Показать/скрыть неактивные";
            this.ButEnDisNotActive.Click += new EventHandler(this.ButEnDisNotActive_Click);
            // 
            // gridControlView
            // 
            this.gridControlView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.gridControlView.EmbeddedNavigator.Appearance.BackColor = Color.White;
            this.gridControlView.EmbeddedNavigator.Appearance.BackColor2 = Color.White;
            this.gridControlView.EmbeddedNavigator.Appearance.BorderColor = Color.White;
            this.gridControlView.EmbeddedNavigator.Appearance.ForeColor = Color.White;
            this.gridControlView.EmbeddedNavigator.Appearance.Options.UseBackColor = true;
            this.gridControlView.EmbeddedNavigator.Appearance.Options.UseBorderColor = true;
            this.gridControlView.EmbeddedNavigator.Appearance.Options.UseForeColor = true;
            this.gridControlView.Location = new Point(12, 141);
            this.gridControlView.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.gridControlView.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlView.LookAndFeel.UseWindowsXPTheme = true;
            this.gridControlView.MainView = this.gridViewTbl;
            this.gridControlView.Name = "gridControlView";
            this.gridControlView.Size = new Size(758, 233);
            this.gridControlView.TabIndex = 5;
            this.gridControlView.ViewCollection.AddRange(new BaseView[] {
            this.gridViewTbl,
            this.gridView});
            // 
            // gridViewTbl
            // 
            this.gridViewTbl.Appearance.Empty.BackColor = Color.Silver;
            this.gridViewTbl.Appearance.Empty.Options.UseBackColor = true;
            this.gridViewTbl.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.HAlignment = HorzAlignment.Center;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.VAlignment = VertAlignment.Center;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.WordWrap = WordWrap.Wrap;
            this.gridViewTbl.Appearance.Row.BackColor = Color.Silver;
            this.gridViewTbl.Appearance.Row.Options.UseBackColor = true;
            this.gridViewTbl.GridControl = this.gridControlView;
            this.gridViewTbl.Name = "gridViewTbl";
            this.gridViewTbl.OptionsCustomization.AllowFilter = false;
            this.gridViewTbl.OptionsCustomization.AllowGroup = false;
            this.gridViewTbl.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewTbl.OptionsCustomization.AllowSort = false;
            this.gridViewTbl.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewTbl.OptionsFilter.AllowFilterEditor = false;
            this.gridViewTbl.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewTbl.OptionsFind.AllowFindPanel = false;
            this.gridViewTbl.OptionsFind.HighlightFindResults = false;
            this.gridViewTbl.OptionsFind.ShowCloseButton = false;
            this.gridViewTbl.OptionsMenu.EnableColumnMenu = false;
            this.gridViewTbl.OptionsMenu.EnableFooterMenu = false;
            this.gridViewTbl.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewTbl.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridViewTbl.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridViewTbl.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridViewTbl.OptionsPrint.AutoWidth = false;
            this.gridViewTbl.OptionsSelection.InvertSelection = true;
            this.gridViewTbl.OptionsSelection.MultiSelect = true;
            this.gridViewTbl.OptionsView.ColumnAutoWidth = false;
            this.gridViewTbl.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            this.gridViewTbl.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridViewTbl.OptionsView.ShowGroupPanel = false;
            this.gridViewTbl.OptionsView.ShowIndicator = false;
            this.gridViewTbl.RowCellStyle += new RowCellStyleEventHandler(this.gridViewTbl_RowCellStyle);
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridControlView;
            this.gridView.Name = "gridView";
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsFilter.AllowFilterEditor = false;
            this.gridView.OptionsFilter.AllowMRUFilterList = false;
            this.gridView.OptionsFind.AllowFindPanel = false;
            // 
            // PrintHelper
            // 
            this.PrintHelper.AutoFitToPagesWidth = 1;
            this.PrintHelper.Bottom = 9.91D;
            this.PrintHelper.Component = this.gridControlView;
            this.PrintHelper.Enabled = true;
            this.PrintHelper.ExportFileName = null;
            this.PrintHelper.FontFooter = new Font("Microsoft Sans Serif", 10F);
            this.PrintHelper.FontHeader = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.PrintHelper.Landscape = true;
            this.PrintHelper.Left = 20.07D;
            this.PrintHelper.PaperKind = PaperKind.A4;
            this.PrintHelper.ReportFooter = null;
            this.PrintHelper.ReportHeader = null;
            this.PrintHelper.Right = 9.91D;
            this.PrintHelper.ScaleFactor = 100F;
            this.PrintHelper.Top = 9.91D;
            // 
            // cBxMeasureUnits
            // 
            this.cBxMeasureUnits.Location = new Point(145, 106);
            this.cBxMeasureUnits.Name = "cBxMeasureUnits";
            this.cBxMeasureUnits.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.cBxMeasureUnits.Size = new Size(100, 20);
            this.cBxMeasureUnits.TabIndex = 12;
            // 
            // labelControlMeasureUnits
            // 
            this.labelControlMeasureUnits.Appearance.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.labelControlMeasureUnits.Appearance.Options.UseFont = true;
            this.labelControlMeasureUnits.Location = new Point(15, 108);
            this.labelControlMeasureUnits.Name = "labelControlMeasureUnits";
            this.labelControlMeasureUnits.Size = new Size(126, 14);
            this.labelControlMeasureUnits.TabIndex = 11;
            this.labelControlMeasureUnits.Text = "Единица измерения:";
            // 
            // ItemViewerBinary
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.ButCancel;
            this.ClientSize = new Size(782, 423);
            this.Controls.Add(this.cBxMeasureUnits);
            this.Controls.Add(this.labelControlMeasureUnits);
            this.Controls.Add(this.gridControlView);
            this.Controls.Add(this.ButEnDisNotActive);
            this.Controls.Add(this.ButCancel);
            this.Controls.Add(this.ButStyle);
            this.Controls.Add(this.ValueReadOnly);
            this.Controls.Add(this.ValueState);
            this.Controls.Add(this.ValueFormat);
            this.Controls.Add(this.ValueSrv);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new Size(500, 180);
            this.Name = "ItemViewerBinary";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Значение";
            this.FormClosed += new FormClosedEventHandler(this.ItemViewerBinary_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cBxMeasureUnits.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The IItemValueViewer members below are implemented explicitly and pass each call
        /// straight to the matching Form member, so callers that hold only the interface still get
        /// normal form behaviour.
        /// </summary>
        DialogResult IItemValueViewer.ShowDialog(IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        void IItemValueViewer.Show(IWin32Window owner)
        {
            base.Show(owner);
        }

        void IItemValueViewer.Activate()
        {
            base.Activate();
        }

        void IItemValueViewer.Close()
        {
            base.Close();
        }

        /// <summary>
        /// Adding or removing a handler through the interface attaches it to, or detaches it from,
        /// the form's own FormClosing event.
        /// </summary>
        event FormClosingEventHandler IItemValueViewer.FormClosing
        {
            add { base.FormClosing += value; }
            remove { base.FormClosing -= value; }
        }

        /// <summary>
        /// Reports the form's own disposed state. FormClosed disposes the form, so after closing,
        /// this returns true to interface holders.
        /// </summary>
        bool IItemValueViewer.IsDisposed
        {
            get { return base.IsDisposed; }
        }
    }
}
