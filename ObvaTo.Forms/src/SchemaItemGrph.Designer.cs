namespace ObvaTo.Forms
{
    partial class SchemaItemGrph
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraCharts.XYDiagram xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.ScatterLineSeriesView scatterLineSeriesView1 = new DevExpress.XtraCharts.ScatterLineSeriesView();
            DevExpress.XtraCharts.ChartTitle chartTitle1 = new DevExpress.XtraCharts.ChartTitle();
            DevExpress.XtraCharts.ChartTitle chartTitle2 = new DevExpress.XtraCharts.ChartTitle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemGrph));
            this.chartControl = new DevExpress.XtraCharts.ChartControl();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.toolStripButtonLeft1 = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripButtonRight1 = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripButtonLarge1 = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripButtonSmall1 = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripButtonDefault1 = new DevExpress.XtraBars.BarButtonItem();
            this.ButSetting1 = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.misarenPrintHelper = new VspPrintHelper(this.components);
            this.dateTimeText = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scatterLineSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // ElemTextBox
            // 
            this.ElemTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.ElemTextBox.Location = new System.Drawing.Point(409, 205);
            this.ElemTextBox.TabIndex = 5;
            this.ElemTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chartControl
            // 
            this.chartControl.CrosshairOptions.HighlightPoints = false;
            this.chartControl.CrosshairOptions.ShowCrosshairLabels = false;
            this.chartControl.CrosshairOptions.ShowGroupHeaders = false;
            this.chartControl.CrosshairOptions.ShowOnlyInFocusedPane = false;
            xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
            xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
            this.chartControl.Diagram = xyDiagram1;
            this.chartControl.Legend.AlignmentHorizontal = DevExpress.XtraCharts.LegendAlignmentHorizontal.Left;
            this.chartControl.Legend.AlignmentVertical = DevExpress.XtraCharts.LegendAlignmentVertical.BottomOutside;
            this.chartControl.Legend.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.chartControl.Legend.MarkerSize = new System.Drawing.Size(90, 16);
            this.chartControl.Legend.Name = "Default Legend";
            this.chartControl.Location = new System.Drawing.Point(0, 62);
            this.chartControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.chartControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.chartControl.LookAndFeel.UseWindowsXPTheme = true;
            this.chartControl.Name = "chartControl";
            this.chartControl.RuntimeHitTesting = true;
            this.chartControl.SelectionMode = DevExpress.XtraCharts.ElementSelectionMode.Single;
            series1.Name = "Series 1";
            series1.View = scatterLineSeriesView1;
            this.chartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series1};
            this.chartControl.Size = new System.Drawing.Size(811, 243);
            this.chartControl.TabIndex = 16;
            this.chartControl.TabStop = false;
            chartTitle1.Text = "Architecture Share Over Time (Count)";
            chartTitle1.Visibility = DevExpress.Utils.DefaultBoolean.False;
            chartTitle2.Alignment = System.Drawing.StringAlignment.Far;
            chartTitle2.Dock = DevExpress.XtraCharts.ChartTitleDockStyle.Bottom;
            chartTitle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            chartTitle2.Text = "";
            chartTitle2.TextColor = System.Drawing.Color.Gray;
            chartTitle2.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartControl.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] {
            chartTitle1,
            chartTitle2});
            this.chartControl.Click += new System.EventHandler(this.ChildElement_Click);
            this.chartControl.DoubleClick += new System.EventHandler(this.ChildElement_DoubleClick);
            this.chartControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChildElement_KeyDown);
            this.chartControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChildElement_KeyPress);
            this.chartControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ChildElement_KeyUp);
            this.chartControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseClick);
            this.chartControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseDown);
            this.chartControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseMove);
            this.chartControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseUp);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 22);
            this.toolStripDropDownButton1.Text = "toolStripDropDownButton1";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.toolStripButtonLeft1,
            this.toolStripButtonRight1,
            this.toolStripButtonLarge1,
            this.toolStripButtonSmall1,
            this.toolStripButtonDefault1,
            this.ButSetting1});
            this.barManager1.MaxItemId = 6;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(65, 122);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.toolStripButtonLeft1),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolStripButtonRight1),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolStripButtonLarge1),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolStripButtonSmall1),
            new DevExpress.XtraBars.LinkPersistInfo(this.toolStripButtonDefault1),
            new DevExpress.XtraBars.LinkPersistInfo(this.ButSetting1, true)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Tools";
            // 
            // toolStripButtonLeft1
            // 
            this.toolStripButtonLeft1.Id = 0;
            this.toolStripButtonLeft1.ImageOptions.ImageIndex = 2;
            this.toolStripButtonLeft1.Name = "toolStripButtonLeft1";
            this.toolStripButtonLeft1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.toolStripButtonLeft1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // toolStripButtonRight1
            // 
            this.toolStripButtonRight1.Id = 1;
            this.toolStripButtonRight1.ImageOptions.ImageIndex = 3;
            this.toolStripButtonRight1.Name = "toolStripButtonRight1";
            this.toolStripButtonRight1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.toolStripButtonRight1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // toolStripButtonLarge1
            // 
            this.toolStripButtonLarge1.Hint = "Больше";
            this.toolStripButtonLarge1.Id = 2;
            this.toolStripButtonLarge1.ImageOptions.ImageIndex = 1;
            this.toolStripButtonLarge1.Name = "toolStripButtonLarge1";
            this.toolStripButtonLarge1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem3_ItemClick);
            // 
            // toolStripButtonSmall1
            // 
            this.toolStripButtonSmall1.Hint = "Меньше";
            this.toolStripButtonSmall1.Id = 3;
            this.toolStripButtonSmall1.ImageOptions.ImageIndex = 0;
            this.toolStripButtonSmall1.Name = "toolStripButtonSmall1";
            this.toolStripButtonSmall1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem4_ItemClick);
            // 
            // toolStripButtonDefault1
            // 
            this.toolStripButtonDefault1.Hint = "По умолчанию";
            this.toolStripButtonDefault1.Id = 4;
            this.toolStripButtonDefault1.ImageOptions.ImageIndex = 5;
            this.toolStripButtonDefault1.Name = "toolStripButtonDefault1";
            this.toolStripButtonDefault1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem5_ItemClick);
            // 
            // ButSetting1
            // 
            this.ButSetting1.Hint = "Настройки";
            this.ButSetting1.Id = 5;
            this.ButSetting1.ImageOptions.ImageIndex = 4;
            this.ButSetting1.Name = "ButSetting1";
            this.ButSetting1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem6_ItemClick);
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "toolStripButtonSmall.Image.png");
            this.imageCollection1.Images.SetKeyName(1, "toolStripButtonLarge.Image.png");
            this.imageCollection1.Images.SetKeyName(2, "ButPrev.Image.png");
            this.imageCollection1.Images.SetKeyName(3, "ButNext.Image.png");
            this.imageCollection1.Images.SetKeyName(4, "ToolStripMenuItemSetting.Image.png");
            this.imageCollection1.Images.SetKeyName(5, "toolStripButtonDefault.Image.png");
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 24);
            this.barDockControlTop.Manager = null;
            this.barDockControlTop.Size = new System.Drawing.Size(819, 0);
            this.barDockControlTop.Click += new System.EventHandler(this.ChildElement_Click);
            this.barDockControlTop.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChildElement_KeyDown);
            this.barDockControlTop.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChildElement_KeyPress);
            this.barDockControlTop.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ChildElement_KeyUp);
            this.barDockControlTop.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseClick);
            this.barDockControlTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseDown);
            this.barDockControlTop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseMove);
            this.barDockControlTop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ChildElement_MouseUp);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 424);
            this.barDockControlBottom.Manager = null;
            this.barDockControlBottom.Size = new System.Drawing.Size(819, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = null;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 400);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(819, 24);
            this.barDockControlRight.Manager = null;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 400);
            // 
            // misarenPrintHelper
            // 
            this.misarenPrintHelper.AutoFitToPagesWidth = 1;
            this.misarenPrintHelper.Bottom = 9.91D;
            this.misarenPrintHelper.Component = this.chartControl;
            this.misarenPrintHelper.Enabled = true;
            this.misarenPrintHelper.ExportFileName = "Document";
            this.misarenPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.misarenPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.misarenPrintHelper.Landscape = true;
            this.misarenPrintHelper.Left = 20.07D;
            this.misarenPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.misarenPrintHelper.ReportFooter = null;
            this.misarenPrintHelper.ReportHeader = null;
            this.misarenPrintHelper.Right = 9.91D;
            this.misarenPrintHelper.ScaleFactor = 100F;
            this.misarenPrintHelper.Top = 9.91D;
            // 
            // dateTimeText
            // 
            this.dateTimeText.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.dateTimeText.Appearance.Options.UseFont = true;
            this.dateTimeText.Location = new System.Drawing.Point(327, 41);
            this.dateTimeText.Name = "dateTimeText";
            this.dateTimeText.Size = new System.Drawing.Size(0, 13);
            this.dateTimeText.TabIndex = 50;
            // 
            // SchemaItemGrph
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(192, 192, 192);
            this.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.Appearance.ForeColor = System.Drawing.Color.FromArgb(128, 128, 128);
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chartControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.dateTimeText);
            this.Name = "SchemaItemGrph";
            this.Size = new System.Drawing.Size(819, 424);
            this.LocationChanged += new System.EventHandler(this.SchemaGrph_Resize);
            this.SizeChanged += new System.EventHandler(this.SchemaGrph_Resize);
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.SchemaGrph_ControlAdded);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.SchemaGrph_ControlRemoved);
            this.Controls.SetChildIndex(this.dateTimeText, 0);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.ElemTextBox, 0);
            this.Controls.SetChildIndex(this.chartControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scatterLineSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal DevExpress.XtraCharts.ChartControl chartControl;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarButtonItem toolStripButtonLeft1;
        private DevExpress.XtraBars.BarButtonItem toolStripButtonRight1;
        private DevExpress.XtraBars.BarButtonItem toolStripButtonLarge1;
        private DevExpress.XtraBars.BarButtonItem toolStripButtonSmall1;
        private DevExpress.XtraBars.BarButtonItem toolStripButtonDefault1;
        private DevExpress.XtraBars.BarButtonItem ButSetting1;
        private VspPrintHelper misarenPrintHelper;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraEditors.LabelControl dateTimeText;
    }
}
