using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data.Filtering;
using System;

namespace ObvaTo.Forms {
	partial class ItemViewerLog {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
      components = new Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.ItemViewerLog));
      toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      ButClear = new System.Windows.Forms.ToolStripButton();
      gridControlView = new ObvaTo.Forms.VspGridControl();
      gridViewTbl = new DevExpress.XtraGrid.Views.Grid.GridView();
      gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      barManager1 = new DevExpress.XtraBars.BarManager(components);
      bar1 = new DevExpress.XtraBars.Bar();
      barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
      barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      imageCollection1 = new DevExpress.Utils.ImageCollection(components);
      vspPrintHelper1 = new ObvaTo.Forms.VspPrintHelper(components);
      ((System.ComponentModel.ISupportInitialize)gridControlView).BeginInit();
      ((System.ComponentModel.ISupportInitialize)gridViewTbl).BeginInit();
      ((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
      ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
      ((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
      ((System.ComponentModel.ISupportInitialize)imageCollection1).BeginInit();
      this.SuspendLayout();
      // 
      // toolStripSeparator1
      // 
      toolStripSeparator1.Name = "toolStripSeparator1";
      toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // ButClear
      // 
      ButClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      ButClear.Image = (System.Drawing.Image)resources.GetObject("ButClear.Image");
      ButClear.ImageTransparentColor = System.Drawing.Color.Magenta;
      ButClear.Name = "ButClear";
      ButClear.Size = new System.Drawing.Size(23, 22);
      ButClear.Text = "Очистить";
      ButClear.Click += new System.EventHandler(this.ButClear_Click);
      // 
      // gridControlView
      // 
      gridControlView.Dock = System.Windows.Forms.DockStyle.Fill;
      gridControlView.EmbeddedNavigator.AccessibleName = "";
      gridControlView.EmbeddedNavigator.Appearance.BackColor = System.Drawing.Color.White;
      gridControlView.EmbeddedNavigator.Appearance.BackColor2 = System.Drawing.Color.White;
      gridControlView.EmbeddedNavigator.Appearance.BorderColor = System.Drawing.Color.White;
      gridControlView.EmbeddedNavigator.Appearance.ForeColor = System.Drawing.Color.White;
      gridControlView.EmbeddedNavigator.Appearance.Options.UseBackColor = true;
      gridControlView.EmbeddedNavigator.Appearance.Options.UseBorderColor = true;
      gridControlView.EmbeddedNavigator.Appearance.Options.UseForeColor = true;
      gridControlView.EmbeddedNavigator.Text = " ";
      gridControlView.Location = new System.Drawing.Point(0, 20);
      gridControlView.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      gridControlView.LookAndFeel.UseDefaultLookAndFeel = false;
      gridControlView.LookAndFeel.UseWindowsXPTheme = true;
      gridControlView.MainView = gridViewTbl;
      gridControlView.Name = "gridControlView";
      gridControlView.Size = new System.Drawing.Size(692, 518);
      gridControlView.TabIndex = 2;
      gridControlView.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewTbl, gridView });
      gridControlView.KeyDown += new System.Windows.Forms.KeyEventHandler(gridControlView_KeyDown);
      // 
      // gridViewTbl
      // 
      gridViewTbl.Appearance.Empty.BackColor = System.Drawing.Color.Silver;
      gridViewTbl.Appearance.Empty.Options.UseBackColor = true;
      gridViewTbl.Appearance.FooterPanel.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
      gridViewTbl.Appearance.FooterPanel.BorderColor = System.Drawing.Color.Black;
      gridViewTbl.Appearance.FooterPanel.Options.UseBackColor = true;
      gridViewTbl.Appearance.FooterPanel.Options.UseBorderColor = true;
      gridViewTbl.Appearance.FooterPanel.Options.UseFont = true;
      gridViewTbl.Appearance.FooterPanel.Options.UseForeColor = true;
      gridViewTbl.Appearance.FooterPanel.Options.UseTextOptions = true;
      gridViewTbl.Appearance.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      gridViewTbl.Appearance.FooterPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
      gridViewTbl.Appearance.HeaderPanel.BorderColor = System.Drawing.Color.Black;
      gridViewTbl.Appearance.HeaderPanel.Options.UseBorderColor = true;
      gridViewTbl.Appearance.HeaderPanel.Options.UseTextOptions = true;
      gridViewTbl.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      gridViewTbl.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
      gridViewTbl.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      gridViewTbl.Appearance.Row.BackColor = System.Drawing.Color.Silver;
      gridViewTbl.Appearance.Row.Options.UseBackColor = true;
      gridViewTbl.Appearance.ViewCaption.Options.UseTextOptions = true;
      gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      gridViewTbl.Appearance.ViewCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      gridViewTbl.AppearancePrint.EvenRow.Options.UseBackColor = true;
      gridViewTbl.AppearancePrint.EvenRow.Options.UseBorderColor = true;
      gridViewTbl.AppearancePrint.EvenRow.Options.UseFont = true;
      gridViewTbl.AppearancePrint.OddRow.Options.UseBackColor = true;
      gridViewTbl.AppearancePrint.OddRow.Options.UseBorderColor = true;
      gridViewTbl.AppearancePrint.OddRow.Options.UseFont = true;
      gridViewTbl.FixedLineWidth = 3;
      gridViewTbl.GridControl = gridControlView;
      gridViewTbl.Name = "gridViewTbl";
      gridViewTbl.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      gridViewTbl.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      gridViewTbl.OptionsBehavior.ReadOnly = true;
      gridViewTbl.OptionsCustomization.AllowColumnMoving = false;
      gridViewTbl.OptionsCustomization.AllowFilter = false;
      gridViewTbl.OptionsCustomization.AllowGroup = false;
      gridViewTbl.OptionsCustomization.AllowQuickHideColumns = false;
      gridViewTbl.OptionsCustomization.AllowSort = false;
      gridViewTbl.OptionsFilter.AllowColumnMRUFilterList = false;
      gridViewTbl.OptionsFilter.AllowFilterEditor = false;
      gridViewTbl.OptionsFilter.AllowMRUFilterList = false;
      gridViewTbl.OptionsFind.AllowFindPanel = false;
      gridViewTbl.OptionsFind.HighlightFindResults = false;
      gridViewTbl.OptionsFind.ShowCloseButton = false;
      gridViewTbl.OptionsMenu.EnableColumnMenu = false;
      gridViewTbl.OptionsMenu.EnableFooterMenu = false;
      gridViewTbl.OptionsMenu.EnableGroupPanelMenu = false;
      gridViewTbl.OptionsMenu.ShowAutoFilterRowItem = false;
      gridViewTbl.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
      gridViewTbl.OptionsMenu.ShowGroupSortSummaryItems = false;
      gridViewTbl.OptionsNavigation.AutoFocusNewRow = true;
      gridViewTbl.OptionsNavigation.AutoMoveRowFocus = false;
      gridViewTbl.OptionsPrint.AutoWidth = false;
      gridViewTbl.OptionsSelection.EnableAppearanceFocusedCell = false;
      gridViewTbl.OptionsSelection.EnableAppearanceFocusedRow = false;
      gridViewTbl.OptionsSelection.EnableAppearanceHideSelection = false;
      gridViewTbl.OptionsSelection.UseIndicatorForSelection = false;
      gridViewTbl.OptionsView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
      gridViewTbl.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
      gridViewTbl.OptionsView.ShowDetailButtons = false;
      gridViewTbl.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      gridViewTbl.OptionsView.ShowFooter = true;
      gridViewTbl.OptionsView.ShowGroupExpandCollapseButtons = false;
      gridViewTbl.OptionsView.ShowGroupPanel = false;
      gridViewTbl.OptionsView.ShowIndicator = false;
      gridViewTbl.OptionsView.ShowViewCaption = true;
      gridViewTbl.ViewCaption = " ";
      gridViewTbl.RowCountChanged += gridViewTbl_RowCountChanged;
      // 
      // gridView
      // 
      gridView.GridControl = gridControlView;
      gridView.Name = "gridView";
      gridView.OptionsFilter.AllowColumnMRUFilterList = false;
      gridView.OptionsFilter.AllowFilterEditor = false;
      gridView.OptionsFilter.AllowMRUFilterList = false;
      gridView.OptionsFind.AllowFindPanel = false;
      // 
      // barManager1
      // 
      barManager1.AllowCustomization = false;
      barManager1.AllowItemAnimatedHighlighting = false;
      barManager1.AllowMoveBarOnToolbar = false;
      barManager1.AllowQuickCustomization = false;
      barManager1.AllowShowToolbarsPopup = false;
      barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1 });
      barManager1.Controller = barAndDockingController1;
      barManager1.DockControls.Add(barDockControlTop);
      barManager1.DockControls.Add(barDockControlBottom);
      barManager1.DockControls.Add(barDockControlLeft);
      barManager1.DockControls.Add(barDockControlRight);
      barManager1.Form = this;
      barManager1.Images = imageCollection1;
      barManager1.ShowFullMenus = true;
      // 
      // bar1
      // 
      bar1.BarName = "Tools";
      bar1.DockCol = 0;
      bar1.DockRow = 0;
      bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      bar1.OptionsBar.AllowQuickCustomization = false;
      bar1.OptionsBar.DrawDragBorder = false;
      bar1.Text = "Tools";
      // 
      // barDockControlTop
      // 
      barDockControlTop.CausesValidation = false;
      barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      barDockControlTop.Location = new System.Drawing.Point(0, 0);
      barDockControlTop.Manager = barManager1;
      barDockControlTop.Size = new System.Drawing.Size(692, 20);
      // 
      // barDockControlBottom
      // 
      barDockControlBottom.CausesValidation = false;
      barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      barDockControlBottom.Location = new System.Drawing.Point(0, 538);
      barDockControlBottom.Manager = barManager1;
      barDockControlBottom.Size = new System.Drawing.Size(692, 0);
      // 
      // barDockControlLeft
      // 
      barDockControlLeft.CausesValidation = false;
      barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      barDockControlLeft.Location = new System.Drawing.Point(0, 20);
      barDockControlLeft.Manager = barManager1;
      barDockControlLeft.Size = new System.Drawing.Size(0, 518);
      // 
      // barDockControlRight
      // 
      barDockControlRight.CausesValidation = false;
      barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      barDockControlRight.Location = new System.Drawing.Point(692, 20);
      barDockControlRight.Manager = barManager1;
      barDockControlRight.Size = new System.Drawing.Size(0, 518);
      // 
      // imageCollection1
      // 
      imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
      // 
      // vspPrintHelper1
      // 
      vspPrintHelper1.AutoFitToPagesWidth = 1;
      vspPrintHelper1.Bottom = 9.91D;
      vspPrintHelper1.Component = gridControlView;
      vspPrintHelper1.Enabled = true;
      vspPrintHelper1.ExportFileName = "Document";
      vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F);
      vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
      vspPrintHelper1.Landscape = true;
      vspPrintHelper1.Left = 20.07D;
      vspPrintHelper1.PaperKind = System.Drawing.Printing.PaperKind.A4;
      vspPrintHelper1.ReportFooter = null;
      vspPrintHelper1.ReportHeader = null;
      vspPrintHelper1.Right = 9.91D;
      vspPrintHelper1.ScaleFactor = 100F;
      vspPrintHelper1.Top = 9.91D;
      // 
      // ItemViewerLog
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      ClientSize = new System.Drawing.Size(692, 538);
      this.Controls.Add(gridControlView);
      this.Controls.Add(barDockControlLeft);
      this.Controls.Add(barDockControlRight);
      this.Controls.Add(barDockControlBottom);
      this.Controls.Add(barDockControlTop);
      IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("ItemViewerLog.IconOptions.Icon");
      LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      LookAndFeel.UseDefaultLookAndFeel = false;
      LookAndFeel.UseWindowsXPTheme = true;
      this.MinimumSize = new System.Drawing.Size(500, 180);
      Name = "ItemViewerLog";
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Журнал работы";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(ItemViewerLog_FormClosed);
      this.Shown += new System.EventHandler(ItemViewerLog_Shown);
      this.SizeChanged += new System.EventHandler(ItemViewerLog_Resize);
      ((System.ComponentModel.ISupportInitialize)gridControlView).EndInit();
      ((System.ComponentModel.ISupportInitialize)gridViewTbl).EndInit();
      ((System.ComponentModel.ISupportInitialize)gridView).EndInit();
      ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
      ((System.ComponentModel.ISupportInitialize)barAndDockingController1).EndInit();
      ((System.ComponentModel.ISupportInitialize)imageCollection1).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private DevExpress.XtraBars.BarManager barManager1;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
    private ToolStripButton ButClear;
		private ToolStripSeparator toolStripSeparator1;
    private VspPrintHelper vspPrintHelper1;
    private VspGridControl gridControlView;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewTbl;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    private DevExpress.Utils.ImageCollection imageCollection1;
  }
}
