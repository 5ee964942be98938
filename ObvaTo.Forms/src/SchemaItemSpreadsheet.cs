/*
 * Hosts a DevExpress spreadsheet inside a schema item and binds individual worksheet cells to
 * child SchemaItemLabelValue controls, which stay hidden while their cell shows their text and
 * style. Adding a child as a control finds its cell by RowTbl/ColumnTbl, styles it, stores the
 * child in the cell's Tag and subscribes to the child's move, resize and value events. Incoming
 * values go through Spreadsheet_LoadData, which formats them through the child and writes the
 * result to its cell. Mouse events on the grid find the cell under the pointer, read its Tag and
 * pass the bound child to the owning schema (FUzelSchema). EditMode decides which style is used,
 * whether cells show design text or live values, and whether mouse and value events are acted on.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.Data;
using DevExpress.Spreadsheet;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraSpreadsheet;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    public partial class SchemaItemSpreadsheet : SchemaItemLabel, ISchemaItemWithValue, ISchemaItemWithAutoSizeCheck
    {
        #region Fields

        /// <summary>
        /// Blocks mouse forwarding to the schema while true. It starts true and is only cleared at
        /// the end of spreadsheetControl_SelectionChanged, so no cell clicks, moves or
        /// double-clicks reach the schema until the first selection change.
        /// </summary>
        internal bool ResizeOn = true;
        /// <summary>
        /// Backing field for AutoSizeCheck; defaults to true.
        /// </summary>
        bool FAutoSizeCheck = true;
        internal bool RealArch = true;
        /// <summary>
        /// Set to true in OnItemEditModeChanged when edit mode ends and the owning node's
        /// TypeParemeter is Measuring.
        /// </summary>
        internal bool EditRealArch = true;
        /// <summary>
        /// Backing store for ValueToWrite; written and read with no change notification.
        /// </summary>
        internal string FValueToWrite = string.Empty;

        /// <summary>
        /// Checked only when a child is removed in edit mode; while false, the removed child's cell
        /// keeps its value and Tag.
        /// </summary>
        internal bool EnUpdate = true;

        #endregion Fields

        #region Times

        public DateTime RequestTime = DateTime.MinValue;
        /// <summary>
        /// Both times start at construction; the constructor also resets EndTime after the designer
        /// components are built.
        /// </summary>
        internal DateTime StartTime = DateTime.Now;
        internal DateTime EndTime = DateTime.Now;

        #endregion Times

        #region Properties

        /// <summary>
        /// Calls OnChanged only when the value actually differs, so assigning the current value
        /// again does nothing.
        /// </summary>
        public bool AutoSizeCheck
        {
            get => FAutoSizeCheck;
            set
            {
                if (FAutoSizeCheck != value)
                {
                    FAutoSizeCheck = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// A plain pass-through to FValueToWrite, unlike AutoSizeCheck, which raises OnChanged.
        /// </summary>
        public string ValueToWrite
        {
            get => FValueToWrite;
            set => FValueToWrite = value;
        }

        /// <summary>
        /// The inequality test compares array references, not contents. Assigning a new array with
        /// identical bytes still calls OnLocationChanged, but changing bytes inside the current
        /// array does not.
        /// </summary>
        public byte[] DataLayot
        {
            get => FDataLayot;
            set
            {
                if (FDataLayot != value)
                {
                    FDataLayot = value;
                    OnLocationChanged(null);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the designer components, then gives the hidden ElemTextBox the normal style
        /// colors and copies those colors to the control itself. It also turns off drag-and-drop on
        /// the grid and attaches the print menu to bar1.
        /// </summary>
        public SchemaItemSpreadsheet()
            : base()
        {
            InitializeComponent();

            toolTipController = new ToolTipController();

            EndTime = DateTime.Now;

            ElemTextBox.Text = DefaultText;
            ElemTextBox.ForeColor = StyleNormal.ForeColor;
            ElemTextBox.BackColor = StyleNormal.BackColor;
            // The text box stays hidden; the spreadsheet itself shows the content.
            ElemTextBox.Visible = false;

            BackColor = ElemTextBox.BackColor;
            ForeColor = ElemTextBox.ForeColor;

            spreadsheetControl.AllowDrop = false;

            vspPrintHelper.CreateMenu(bar1, null);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Used in edit mode to find which bound cell lies under a point given in the parent's
        /// coordinates. The point is shifted by this control's Left/Top and the grid's Top. For
        /// example, Left=100, Top=50 and grid Top=20 turn (130,90) into grid point (30,20).
        /// FPointCell receives the row and column, and FAddMoveItem receives the cell's bound
        /// child, or null if the cell has none. It returns true whenever a cell is hit. Outside
        /// edit mode it returns false and leaves both fields untouched.
        /// </summary>
        public bool ChildToParentItem(Point location)
        {
            if (EditMode)
            {
                // Both fields are cleared first, so a miss inside edit mode leaves no stale cell
                // or item behind.
                FAddMoveItem = null;
                FPointCell = null;
                var cell = spreadsheetControl.GetCellFromPoint(new Point(location.X - Left, location.Y - Top - spreadsheetControl.Top));
                if (cell != null)
                {
                    FPointCell = new int[] { cell.RowIndex, cell.ColumnIndex };
                    var ex = cell.Tag as SchemaItemLabelValue;
                    FAddMoveItem = ex;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handler for a bound child's LocationChanged and SizeChanged. It rewrites the child's
        /// StartText into its cell and copies font and fill from ActiveItemStyle at run time, or
        /// from StyleNormal in edit mode. If no cell in the worksheet's Cells matches the child's
        /// RowTbl/ColumnTbl, nothing changes.
        /// </summary>
        void ChildElement_Resize(object sender, EventArgs e)
        {
            var item = sender as SchemaItemLabelValue;
            if (item != null)
            {
                var cell = spreadsheetControl.ActiveWorksheet.Cells.FirstOrDefault(it => it.RowIndex == item.RowTbl && it.ColumnIndex == item.ColumnTbl);
                if (cell != null)
                {
                    if (!EditMode)
                    {
                        cell.SetValue(item.StartText);
                        cell.Font.Color = item.ActiveItemStyle.ForeColor;
                        cell.FillColor = item.ActiveItemStyle.BackColor;
                        cell.Font.Name = item.ActiveItemStyle.Font.Name;
                        cell.Font.Bold = item.ActiveItemStyle.Font.Bold;
                        cell.Font.Italic = item.ActiveItemStyle.Font.Italic;
                        cell.Font.Size = item.ActiveItemStyle.Font.Size;
                    }
                    else
                    {
                        cell.SetValue(item.StartText);
                        cell.Font.Color = item.StyleNormal.ForeColor;
                        cell.FillColor = item.StyleNormal.BackColor;
                        cell.Font.Name = item.StyleNormal.Font.Name;
                        cell.Font.Bold = item.StyleNormal.Font.Bold;
                        cell.Font.Italic = item.StyleNormal.Font.Italic;
                        cell.Font.Size = item.StyleNormal.Font.Size;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the control's colors in line with ElemTextBox. Outside edit mode it lays the text
        /// box across the top at full width, still hidden, and marks every cell Locked. Any
        /// exception is ignored.
        /// </summary>
        public override void DoAutoSizeChilds()
        {
            try
            {
                BackColor = ElemTextBox.BackColor;
                ForeColor = ElemTextBox.ForeColor;
                if (EditMode)
                {
                    ElemTextBox.Visible = false;
                }
                else
                {
                    ElemTextBox.Left = 0;
                    ElemTextBox.Top = 0;
                    ElemTextBox.Width = Width;
                    ElemTextBox.Visible = false;
                    //ТИПА ЗАЩИТА РАЗРЕШИТЬ РЕДАКТ-Е ячейки.Защиту не включать иначе доступ к схеме закроется
                    spreadsheetControl.ActiveWorksheet.Cells.Protection.Locked = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Applies the same hidden text box layout as DoAutoSizeChilds and always returns
        /// DefaultText, whatever the cells contain.
        /// </summary>
        public override string GetText()
        {
            if (EditMode)
            {
                ElemTextBox.Visible = false;
            }
            else
            {
                ElemTextBox.Left = 0;
                ElemTextBox.Top = 0;
                ElemTextBox.Width = Width;
                ElemTextBox.Visible = false;
            }
            return DefaultText;
        }

        /// <summary>
        /// Runs on each edit mode switch. It forces ItemType to ParamSpreadsheet and enables the
        /// print helper only outside edit mode. Leaving edit mode also sets StyleNormal's
        /// foreground to black. It then re-runs layout and BorderCursor, ignoring any exception.
        /// </summary>
        protected override void OnItemEditModeChanged()
        {
            try
            {
                ItemType = SchemaItemType.ParamSpreadsheet;
                if (EditMode)
                {
                    vspPrintHelper.Enabled = false;
                }
                else
                {
                    if (FUzelSchema != null && FUzelSchema.TypeParemeter == TypeParameterViewSymbolSchemeEnum.Measuring)
                    {
                        EditRealArch = true;
                    }

                    vspPrintHelper.Enabled = true;
                    StyleNormal.ForeColor = Color.Black;
                }
                DoAutoSizeChilds();
                BorderCursor();
            }
            catch { }
        }

        /// <summary>
        /// Resizes that arrive before FUzelSchema is assigned are ignored.
        /// </summary>
        private void SchemaTbl_Resize(object sender, EventArgs e)
        {
            if (FUzelSchema == null)
            {
                return;
            }
            BackColor = ElemTextBox.BackColor;
            ForeColor = ElemTextBox.ForeColor;
            DoAutoSizeChilds();
        }

        /// <summary>
        /// Binds a child value control to its cell when it is added. RowTbl and ColumnTbl must
        /// already be set because they select the cell here. The child is hidden at (0,0) and takes
        /// this item's node and IDItem as its parent. Its cell gets StyleNormal's font and fill. In
        /// edit mode the cell shows StartText; at run time it is emptied until a value arrives.
        /// Exceptions are ignored.
        /// </summary>
        private void SchemaSpreadsheet_ControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                var value = e.Control as SchemaItemLabelValue;
                if (value != null)
                {
                    value.Visible = false;
                    value.Selected = false;
                    value.Top = 0;
                    value.Left = 0;
                    value.FUzelSchema = FUzelSchema;
                    value.IDParentItem = IDItem;

                    var cellCh = spreadsheetControl.ActiveWorksheet.Rows[value.RowTbl][value.ColumnTbl];
                    cellCh.Font.Color = value.StyleNormal.ForeColor;
                    cellCh.FillColor = value.StyleNormal.BackColor;
                    cellCh.Font.Name = value.StyleNormal.Font.Name;
                    cellCh.Font.Bold = value.StyleNormal.Font.Bold;
                    cellCh.Font.Italic = value.StyleNormal.Font.Italic;
                    cellCh.Font.Size = value.StyleNormal.Font.Size;
                    if (EditMode)
                    {
                        cellCh.SetValue(value.StartText);
                    }
                    else
                    {
                        cellCh.SetValue(null);
                    }

                    // The Tag link is how the mouse, selection and cell-value handlers find the
                    // child bound to a cell.
                    cellCh.Tag = value;
                    value.LocationChanged += ChildElement_Resize;
                    value.SizeChanged += ChildElement_Resize;

                    if (value != null)
                    {
                        value.ValuesChanged += OnValuesChanged;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// At run time, pushes a child's changed value into its cell. Passing null as the struct
        /// makes Spreadsheet_LoadData use the child's own Value or TextValue. In edit mode it does
        /// nothing, so design text in the cells is not overwritten.
        /// </summary>
        public void OnValuesChanged(object sender, EventArgs e)
        {
            if (EditMode)
            {
                return;
            }

            if (sender is SchemaItemLabelValue)
            {
                var temp = sender as SchemaItemLabelValue;
                Spreadsheet_LoadData(temp, null);
            }
        }

        /// <summary>
        /// Detaches a removed child's move and resize handlers and clears its cell. In edit mode
        /// the value and Tag are cleared only while EnUpdate is true. At run time only the value is
        /// cleared and the Tag stays.
        /// </summary>
        private void SchemaSpreadsheet_ControlRemoved(object sender, ControlEventArgs e)
        {
            try
            {
                var value = e.Control as SchemaItemLabelValue;
                if (value != null)
                {
                    value.LocationChanged -= ChildElement_Resize;
                    value.SizeChanged -= ChildElement_Resize;
                    if (EditMode)
                    {
                        if (EnUpdate)
                        {
                            var cellCh = spreadsheetControl.ActiveWorksheet.Rows[value.RowTbl][value.ColumnTbl];
                            spreadsheetControl.ActiveWorksheet.Rows[value.RowTbl][value.ColumnTbl].Value = null;
                            cellCh.SetValue(null);
                            cellCh.Tag = null;
                        }
                    }
                    else
                    {
                        spreadsheetControl.ActiveWorksheet.Rows[value.RowTbl][value.ColumnTbl].Value = null;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Writes one child's value into its cell, then paints the cell with ActiveItemStyle. With
        /// structVal given, its value string is the source; otherwise the child's Value (Float) or
        /// TextValue (other formats) is used. Exceptions are ignored.
        /// </summary>
        private void Spreadsheet_LoadData(SchemaItemLabelValue item, StructLabelValue? structVal)
        {
            try
            {
                if (item != null)
                {
                    var celldop = spreadsheetControl.ActiveWorksheet.Rows[item.RowTbl][item.ColumnTbl];
                    switch (item.Format)
                    {
                        case ParamFormat.Float:
                            if (structVal != null)
                            {
                                // For Float, a string that StringToDouble cannot convert empties
                                // the cell. Otherwise the child is reformatted and the converted
                                // double is stored, so the cell holds a number rather than text.
                                if (!structVal.Value.value.StringToDouble().HasValue)
                                {
                                    celldop.SetValue(null);
                                }
                                else
                                {
                                    if (structVal != null)
                                    {
                                        item.GetFormatedValue(SchemaItemStatus.Normal, item.Format, structVal.Value.value);
                                    }
                                    celldop.SetValue(structVal.Value.value.StringToDouble());
                                }
                                break;
                            }
                            else
                            {
                                item.GetFormatedValue(SchemaItemStatus.Normal, item.Format, item.Value);
                                celldop.SetValue(item.Value.StringToDouble());
                                break;
                            }
                        case ParamFormat.AnalogIn:
                        case ParamFormat.AnalogOut:
                        case ParamFormat.DiscretIn:
                        case ParamFormat.DiscretOut:
                        case ParamFormat.Bitset:
                        case ParamFormat.DigitalRelayConfigProtection:
                        case ParamFormat.SaveReg:
                        case ParamFormat.Time:
                        case ParamFormat.Double:
                        case ParamFormat.Byte:
                        case ParamFormat.OscConfig:
                        case ParamFormat.DateTime:
                        // Every non-Float format, including ones not listed, takes this path. A
                        // blank or whitespace string empties the cell. Otherwise the child formats
                        // the string and its resulting TextValue is written as text.
                        default:
                            if (structVal != null)
                            {
                                if (!string.IsNullOrWhiteSpace(structVal.Value.value))
                                {
                                    if (structVal != null)
                                    {
                                        item.GetFormatedValue(SchemaItemStatus.Normal, item.Format, structVal.Value.value);
                                    }

                                    celldop.SetValue(item.TextValue);
                                }
                                else
                                {
                                    celldop.SetValue(null);
                                }
                            }
                            else
                            {
                                // With no incoming value the item is reformatted from its own
                                // text and that text is written to the cell.
                                item.GetFormatedValue(SchemaItemStatus.Normal, item.Format, item.TextValue);
                                celldop.SetValue(item.TextValue);
                            }

                            break;
                    }

                    celldop.Font.Color = item.ActiveItemStyle.ForeColor;
                    celldop.FillColor = item.ActiveItemStyle.BackColor;
                }
            }
            catch { }
        }

        /// <summary>
        /// At run time, when a cell value changes, the bound child is asked to unformat its own
        /// current Value, not the new cell content, and the cell's colors are reset to
        /// ActiveItemStyle.
        /// </summary>
        private void spreadsheetControl_CellValueChanged(object sender, SpreadsheetCellEventArgs e)
        {
            if (!EditMode)
            {

                var cell = e.Cell.Tag as SchemaItemLabelValue;
                if (cell != null)
                {
                    cell.GetUnFormatedValue(SchemaItemStatus.Normal, cell.Format, cell.Value);
                    e.Cell.Font.Color = cell.ActiveItemStyle.ForeColor;
                    e.Cell.FillColor = cell.ActiveItemStyle.BackColor;
                }
            }
        }
        /// <summary>
        /// Grid clicks are forwarded only when ResizeOn is false and the cell under the pointer is
        /// bound. The child's click handler gets the shifted copy argsMd, while the schema's
        /// Item_MouseDown gets the original coordinates. Clicks from the bar dock area are raised
        /// as this item's own mouse down.
        /// </summary>
        private void spreadsheetControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is SpreadsheetControl)
            {
                MouseEventArgs argsMd = new MouseEventArgs(e.Button, e.Clicks, e.X + 10, e.Y + 10, e.Delta); //сдвигаем на 10px для точного определения ячейки под курсором

                var cell = spreadsheetControl.GetCellFromPoint(new Point(e.X, e.Y));
                if (cell != null)
                {
                    if (!ResizeOn)
                    {
                        var value = cell.Tag as SchemaItemLabelValue;
                        if (value != null)
                        {
                            value.SchemaItem_MouseClick(value, argsMd);
                            FUzelSchema.Item_MouseDown(value, e);
                        }
                    }
                }
            }
            else if (sender is BarDockControl)
            {
                OnMouseDown(e);
            }
        }

        /// <summary>
        /// With ResizeOn false, moving over a bound cell goes to the schema's Item_MouseMove, and
        /// moving over an unbound cell hides the schema tooltip. Moves from the bar dock area are
        /// raised on this item.
        /// </summary>
        private void spreadsheetControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is SpreadsheetControl)
            {
                var cell = spreadsheetControl.GetCellFromPoint(new Point(e.X, e.Y));
                if (cell != null)
                {
                    if (!ResizeOn)
                    {
                        var value = cell.Tag as SchemaItemLabelValue;
                        if (value != null)
                            FUzelSchema.Item_MouseMove(value, e);
                        else
                            FUzelSchema.ToolTip.Hide(FUzelSchema);
                    }
                }
            }
            else if (sender is BarDockControl)
            {
                OnMouseMove(e);
            }
        }

        /// <summary>
        /// Same rules as MouseDown: grid releases reach the schema only for bound cells while
        /// ResizeOn is false, and dock releases are raised on this item.
        /// </summary>
        private void spreadsheetControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender is SpreadsheetControl)
            {
                var cell = spreadsheetControl.GetCellFromPoint(new Point(e.X, e.Y));
                if (cell != null)
                {

                    var value = cell.Tag as SchemaItemLabelValue;
                    if (!ResizeOn && value != null)
                    {
                        FUzelSchema.Item_MouseUp(value, e);
                    }
                }
            }
            else if (sender is BarDockControl)
            {
                OnMouseUp(e);
            }
        }

        private void ChildElement_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ChildElement_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Works from the active cell, not the pointer position, and only for mouse-type arguments.
        /// A bound active cell with ResizeOn false takes the double-click. Only the right button
        /// reaches the schema's Item_DoubleClick, and other buttons are dropped. In any other case
        /// it is raised as this item's own double-click.
        /// </summary>
        private void ChildElement_DoubleClick(object sender, EventArgs e)
        {
            // Clears this item's selection on every call before the cell check.
            Selected = false;
            if (e is MouseEventArgs)
            {
                var cell = spreadsheetControl.ActiveCell;
                var value = cell.Tag as SchemaItemLabelValue;
                if (value != null)
                {
                    if (!ResizeOn)
                    {
                        if (((MouseEventArgs)e).Button == MouseButtons.Right)
                        {
                            FUzelSchema.Item_DoubleClick(value, (MouseEventArgs)e);
                        }

                        return;
                    }
                }
                OnDoubleClick(e);
            }
        }

        private void PrintHelper_AfterCreatDocument(object sender, EventArgs e)
        {

        }

        private void PrintHelper_BeforeCreatDocument(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same logic as ChildElement_DoubleClick, for double-clicks raised directly by the grid.
        /// </summary>
        private void spreadsheetControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Selected = false;
            var cell = spreadsheetControl.ActiveCell;
            var value = cell.Tag as SchemaItemLabelValue;
            if (value != null)
            {
                if (!ResizeOn)
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        FUzelSchema.Item_DoubleClick(value, e);
                    }

                    return;
                }
            }

            OnDoubleClick(e);

        }

        /// <summary>
        /// Keeps each bound child's Selected flag in step with the grid selection. Only existing
        /// cells with a SchemaItemLabelValue tag are checked. Those inside the selection are set to
        /// selected, and all others are cleared. ResizeOn is true while the flags change and false
        /// afterwards, which is what allows the mouse handlers to forward events to the schema.
        /// </summary>
        private void spreadsheetControl_SelectionChanged(object sender, EventArgs e)
        {
            ResizeOn = true;
            var cells = spreadsheetControl.ActiveWorksheet.GetExistingCells().Where(it => it.Tag != null && it.Tag is SchemaItemLabelValue).ToArray();
            var cellsSel = spreadsheetControl.Selection.ExistingCells.Where(it => it.Tag != null).ToArray();
            for (int i = 0; i < cells.Length; i++)
            {
                var item = cells[i].Tag as SchemaItemLabelValue;
                if (item != null)
                {
                    if (cellsSel.Contains(cells[i]))
                    {
                        if (!item.Selected)
                        {
                            item.Selected = true;
                        }
                    }
                    else
                    {
                        item.Selected = false;
                    }
                }

            }
            ResizeOn = false;
        }

        #endregion methods

        #region Dispose

        /// <summary>
        /// Frees the designer components, then lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
