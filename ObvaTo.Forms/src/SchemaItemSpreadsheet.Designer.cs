using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraSpreadsheet;

namespace ObvaTo.Forms
{
    partial class SchemaItemSpreadsheet
    {
        private IContainer components;

        /// <summary>
        /// The sheet; cells bound to value elements hold the element in their Tag.
        /// </summary>
        internal SpreadsheetControl spreadsheetControl;
        private VspPrintHelper vspPrintHelper;
        private BarManager barManager;
        private Bar bar1;
        private BarDockControl barDockControlTop;
        private ToolTipController toolTipController;

        /// <summary>
        /// The workbook as saved with the scheme (XLSX).
        /// </summary>
        private byte[] FDataLayot;

        /// <summary>
        /// Row and column of the cell an element is dropped on (ChildToParentItem).
        /// </summary>
        internal int[] FPointCell;

        /// <summary>
        /// Value element of the cell an element is dropped on.
        /// </summary>
        internal SchemaItemLabelValue FAddMoveItem;

        private void InitializeComponent()
        {
            components = new Container();
            spreadsheetControl = new SpreadsheetControl();
            vspPrintHelper = new VspPrintHelper(components);
            barManager = new BarManager(components);
            bar1 = new Bar();
            barDockControlTop = new BarDockControl();
            ((ISupportInitialize)barManager).BeginInit();
            SuspendLayout();
            // 
            // barManager
            // 
            barManager.AllowCustomization = false;
            barManager.AllowQuickCustomization = false;
            barManager.Bars.AddRange(new Bar[] { bar1 });
            barManager.DockControls.Add(barDockControlTop);
            barManager.Form = this;
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = BarDockStyle.Top;
            bar1.OptionsBar.DrawBorder = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.Text = "Tools";
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Manager = barManager;
            barDockControlTop.MouseDown += spreadsheetControl_MouseDown;
            barDockControlTop.MouseMove += spreadsheetControl_MouseMove;
            barDockControlTop.MouseUp += spreadsheetControl_MouseUp;
            // 
            // spreadsheetControl
            // 
            spreadsheetControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            spreadsheetControl.Location = new Point(0, 24);
            spreadsheetControl.Name = "spreadsheetControl";
            spreadsheetControl.Size = new Size(400, 226);
            spreadsheetControl.CellValueChanged += spreadsheetControl_CellValueChanged;
            spreadsheetControl.SelectionChanged += spreadsheetControl_SelectionChanged;
            spreadsheetControl.MouseDown += spreadsheetControl_MouseDown;
            spreadsheetControl.MouseMove += spreadsheetControl_MouseMove;
            spreadsheetControl.MouseUp += spreadsheetControl_MouseUp;
            spreadsheetControl.MouseDoubleClick += spreadsheetControl_MouseDoubleClick;
            spreadsheetControl.DoubleClick += ChildElement_DoubleClick;
            spreadsheetControl.KeyDown += ChildElement_KeyDown;
            spreadsheetControl.KeyUp += ChildElement_KeyUp;
            spreadsheetControl.LocationChanged += ChildElement_Resize;
            spreadsheetControl.SizeChanged += ChildElement_Resize;
            // 
            // vspPrintHelper
            // 
            vspPrintHelper.Component = spreadsheetControl;
            vspPrintHelper.ExportFileName = "Табличные данные из мнемосхемы";
            vspPrintHelper.BeforeCreatDocument += PrintHelper_BeforeCreatDocument;
            vspPrintHelper.AfterCreatDocument += PrintHelper_AfterCreatDocument;
            // 
            // SchemaItemSpreadsheet
            // 
            Controls.Add(spreadsheetControl);
            Controls.Add(barDockControlTop);
            Name = "SchemaItemSpreadsheet";
            Size = new Size(400, 250);
            Resize += SchemaTbl_Resize;
            ControlAdded += SchemaSpreadsheet_ControlAdded;
            ControlRemoved += SchemaSpreadsheet_ControlRemoved;
            ((ISupportInitialize)barManager).EndInit();
            ResumeLayout(false);
        }
    }
}
