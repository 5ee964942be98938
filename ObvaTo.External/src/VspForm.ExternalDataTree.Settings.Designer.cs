namespace ObvaTo.External
{
    partial class VspFormExternalDataTreeSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormExternalDataTreeSettings));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.checkEditArchive1Sec = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditArchive1Min = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditArchive30Min = new DevExpress.XtraEditors.CheckEdit();
            this.labelControlArchives = new DevExpress.XtraEditors.LabelControl();
            this.checkEditUseQueryPeriod = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditQueryAll = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditUseTimeEnd = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEditTimeRangeType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dateEditEnd = new DevExpress.XtraEditors.DateEdit();
            this.dateEditStart = new DevExpress.XtraEditors.DateEdit();
            this.spinEditTimeValue = new DevExpress.XtraEditors.SpinEdit();
            this.labelControlTimeUnit = new DevExpress.XtraEditors.LabelControl();
            this.labelControlTimeRange = new DevExpress.XtraEditors.LabelControl();
            this.buttonOk = new DevExpress.XtraEditors.SimpleButton();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlOptions = new DevExpress.XtraEditors.GroupControl();
            this.checkEditAllBits = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive1Sec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive1Min.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive30Min.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseQueryPeriod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditQueryAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditTimeRangeType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTimeValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlOptions)).BeginInit();
            this.groupControlOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllBits.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Controls.Add(this.checkEditArchive1Sec);
            this.groupControl1.Controls.Add(this.checkEditArchive1Min);
            this.groupControl1.Controls.Add(this.checkEditArchive30Min);
            this.groupControl1.Controls.Add(this.labelControlArchives);
            this.groupControl1.Location = new System.Drawing.Point(12, 12);
            this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(510, 60);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Archives";
            // 
            // checkEditArchive1Sec
            // 
            this.checkEditArchive1Sec.Location = new System.Drawing.Point(132, 31);
            this.checkEditArchive1Sec.Name = "checkEditArchive1Sec";
            this.checkEditArchive1Sec.Properties.Caption = "1 second";
            this.checkEditArchive1Sec.Size = new System.Drawing.Size(110, 17);
            this.checkEditArchive1Sec.TabIndex = 1;
            this.checkEditArchive1Sec.Tag = "";
            this.checkEditArchive1Sec.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // checkEditArchive1Min
            // 
            this.checkEditArchive1Min.Location = new System.Drawing.Point(257, 31);
            this.checkEditArchive1Min.Name = "checkEditArchive1Min";
            this.checkEditArchive1Min.Properties.Caption = "1 minute";
            this.checkEditArchive1Min.Size = new System.Drawing.Size(117, 17);
            this.checkEditArchive1Min.TabIndex = 2;
            this.checkEditArchive1Min.Tag = "";
            this.checkEditArchive1Min.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // checkEditArchive30Min
            // 
            this.checkEditArchive30Min.Location = new System.Drawing.Point(380, 31);
            this.checkEditArchive30Min.Name = "checkEditArchive30Min";
            this.checkEditArchive30Min.Properties.Caption = "30 minutes";
            this.checkEditArchive30Min.Size = new System.Drawing.Size(115, 17);
            this.checkEditArchive30Min.TabIndex = 3;
            this.checkEditArchive30Min.Tag = "";
            this.checkEditArchive30Min.CheckedChanged += new System.EventHandler(this.checkEdit_CheckedChanged);
            // 
            // labelControlArchives
            // 
            this.labelControlArchives.Location = new System.Drawing.Point(17, 33);
            this.labelControlArchives.Name = "labelControlArchives";
            this.labelControlArchives.Size = new System.Drawing.Size(95, 13);
            this.labelControlArchives.TabIndex = 0;
            this.labelControlArchives.Tag = "";
            this.labelControlArchives.Text = "Archive types:";
            // 
            // checkEditUseQueryPeriod
            // 
            this.checkEditUseQueryPeriod.Location = new System.Drawing.Point(17, 58);
            this.checkEditUseQueryPeriod.Name = "checkEditUseQueryPeriod";
            this.checkEditUseQueryPeriod.Properties.AutoWidth = true;
            this.checkEditUseQueryPeriod.Properties.Caption = "Query period";
            this.checkEditUseQueryPeriod.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEditUseQueryPeriod.Properties.RadioGroupIndex = 0;
            this.checkEditUseQueryPeriod.Size = new System.Drawing.Size(134, 17);
            this.checkEditUseQueryPeriod.TabIndex = 17;
            this.checkEditUseQueryPeriod.TabStop = false;
            this.checkEditUseQueryPeriod.Tag = "";
            this.checkEditUseQueryPeriod.CheckedChanged += new System.EventHandler(this.checkEditQueryMode_CheckedChanged);
            // 
            // checkEditQueryAll
            // 
            this.checkEditQueryAll.EditValue = true;
            this.checkEditQueryAll.Location = new System.Drawing.Point(17, 31);
            this.checkEditQueryAll.Name = "checkEditQueryAll";
            this.checkEditQueryAll.Properties.AutoWidth = true;
            this.checkEditQueryAll.Properties.Caption = "All data";
            this.checkEditQueryAll.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEditQueryAll.Properties.RadioGroupIndex = 0;
            this.checkEditQueryAll.Size = new System.Drawing.Size(85, 17);
            this.checkEditQueryAll.TabIndex = 16;
            this.checkEditQueryAll.Tag = "";
            this.checkEditQueryAll.CheckedChanged += new System.EventHandler(this.checkEditQueryMode_CheckedChanged);
            // 
            // checkEditUseTimeEnd
            // 
            this.checkEditUseTimeEnd.Location = new System.Drawing.Point(333, 87);
            this.checkEditUseTimeEnd.Name = "checkEditUseTimeEnd";
            this.checkEditUseTimeEnd.Properties.AutoWidth = true;
            this.checkEditUseTimeEnd.Properties.Caption = "to";
            this.checkEditUseTimeEnd.Size = new System.Drawing.Size(32, 17);
            this.checkEditUseTimeEnd.TabIndex = 14;
            this.checkEditUseTimeEnd.Tag = "TimeRangeType";
            this.checkEditUseTimeEnd.CheckedChanged += new System.EventHandler(this.checkEdit3_CheckedChanged);
            // 
            // comboBoxEditTimeRangeType
            // 
            this.comboBoxEditTimeRangeType.EditValue = "Last";
            this.comboBoxEditTimeRangeType.Location = new System.Drawing.Point(96, 86);
            this.comboBoxEditTimeRangeType.Name = "comboBoxEditTimeRangeType";
            this.comboBoxEditTimeRangeType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditTimeRangeType.Properties.Items.AddRange(new object[] {
            "Last",
            "Interval"});
            this.comboBoxEditTimeRangeType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditTimeRangeType.Size = new System.Drawing.Size(105, 20);
            this.comboBoxEditTimeRangeType.TabIndex = 10;
            this.comboBoxEditTimeRangeType.Tag = "TimeRangeType";
            this.comboBoxEditTimeRangeType.SelectedIndexChanged += new System.EventHandler(this.comboBoxEditTimeRangeType_SelectedIndexChanged);
            // 
            // dateEditEnd
            // 
            this.dateEditEnd.EditValue = null;
            this.dateEditEnd.Location = new System.Drawing.Point(371, 86);
            this.dateEditEnd.Name = "dateEditEnd";
            this.dateEditEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateEditEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditEnd.Size = new System.Drawing.Size(120, 20);
            this.dateEditEnd.TabIndex = 15;
            // 
            // dateEditStart
            // 
            this.dateEditStart.EditValue = null;
            this.dateEditStart.Location = new System.Drawing.Point(207, 86);
            this.dateEditStart.Name = "dateEditStart";
            this.dateEditStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateEditStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditStart.Size = new System.Drawing.Size(120, 20);
            this.dateEditStart.TabIndex = 13;
            this.dateEditStart.Tag = "TimeRangeType";
            // 
            // spinEditTimeValue
            // 
            this.spinEditTimeValue.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditTimeValue.Location = new System.Drawing.Point(288, 60);
            this.spinEditTimeValue.Name = "spinEditTimeValue";
            this.spinEditTimeValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditTimeValue.Properties.IsFloatValue = false;
            this.spinEditTimeValue.Properties.Mask.EditMask = "d";
            this.spinEditTimeValue.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.spinEditTimeValue.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditTimeValue.Size = new System.Drawing.Size(61, 20);
            this.spinEditTimeValue.TabIndex = 11;
            this.spinEditTimeValue.Tag = "TimeRangeType";
            // 
            // labelControlTimeUnit
            // 
            this.labelControlTimeUnit.Location = new System.Drawing.Point(356, 63);
            this.labelControlTimeUnit.Name = "labelControlTimeUnit";
            this.labelControlTimeUnit.Size = new System.Drawing.Size(17, 13);
            this.labelControlTimeUnit.TabIndex = 12;
            this.labelControlTimeUnit.Tag = "TimeRangeType";
            this.labelControlTimeUnit.Text = "days";
            // 
            // labelControlTimeRange
            // 
            this.labelControlTimeRange.Location = new System.Drawing.Point(31, 88);
            this.labelControlTimeRange.Name = "labelControlTimeRange";
            this.labelControlTimeRange.Size = new System.Drawing.Size(42, 13);
            this.labelControlTimeRange.TabIndex = 9;
            this.labelControlTimeRange.Tag = "TimeRangeType";
            this.labelControlTimeRange.Text = "Range:";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.ImageIndex = 0;
            this.buttonOk.ImageList = this.imageCollection;
            this.buttonOk.Location = new System.Drawing.Point(316, 284);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(100, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ImageIndex = 1;
            this.buttonCancel.ImageList = this.imageCollection;
            this.buttonCancel.Location = new System.Drawing.Point(422, 284);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // groupControlOptions
            // 
            this.groupControlOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControlOptions.Controls.Add(this.checkEditAllBits);
            this.groupControlOptions.Location = new System.Drawing.Point(12, 204);
            this.groupControlOptions.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControlOptions.LookAndFeel.UseWindowsXPTheme = true;
            this.groupControlOptions.Name = "groupControlOptions";
            this.groupControlOptions.Size = new System.Drawing.Size(510, 62);
            this.groupControlOptions.TabIndex = 1;
            this.groupControlOptions.Text = "Options";
            // 
            // checkEditAllBits
            // 
            this.checkEditAllBits.Location = new System.Drawing.Point(17, 33);
            this.checkEditAllBits.Name = "checkEditAllBits";
            this.checkEditAllBits.Properties.AutoWidth = true;
            this.checkEditAllBits.Properties.Caption = "Read all bits";
            this.checkEditAllBits.Size = new System.Drawing.Size(412, 17);
            this.checkEditAllBits.TabIndex = 0;
            this.checkEditAllBits.Tag = "TimeRangeType";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.checkEditUseQueryPeriod);
            this.groupControl2.Controls.Add(this.checkEditQueryAll);
            this.groupControl2.Controls.Add(this.labelControlTimeRange);
            this.groupControl2.Controls.Add(this.checkEditUseTimeEnd);
            this.groupControl2.Controls.Add(this.labelControlTimeUnit);
            this.groupControl2.Controls.Add(this.comboBoxEditTimeRangeType);
            this.groupControl2.Controls.Add(this.spinEditTimeValue);
            this.groupControl2.Controls.Add(this.dateEditEnd);
            this.groupControl2.Controls.Add(this.dateEditStart);
            this.groupControl2.Location = new System.Drawing.Point(12, 78);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(510, 120);
            this.groupControl2.TabIndex = 4;
            this.groupControl2.Text = "Query range";
            // 
            // VspFormExternalDataTreeSettings
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(534, 319);
            this.Controls.Add(this.groupControl2);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupControlOptions);
            this.Controls.Add(this.groupControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormExternalDataTreeSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive1Sec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive1Min.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditArchive30Min.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseQueryPeriod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditQueryAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUseTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditTimeRangeType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditTimeValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlOptions)).EndInit();
            this.groupControlOptions.ResumeLayout(false);
            this.groupControlOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditAllBits.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.CheckEdit checkEditArchive1Sec;
        private DevExpress.XtraEditors.CheckEdit checkEditArchive1Min;
        private DevExpress.XtraEditors.CheckEdit checkEditArchive30Min;
        private DevExpress.XtraEditors.LabelControl labelControlArchives;
        private DevExpress.XtraEditors.SimpleButton buttonOk;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;
        private DevExpress.Utils.ImageCollection imageCollection;
        private DevExpress.XtraEditors.GroupControl groupControlOptions;
        private DevExpress.XtraEditors.CheckEdit checkEditAllBits;
        private DevExpress.XtraEditors.CheckEdit checkEditUseTimeEnd;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditTimeRangeType;
        private DevExpress.XtraEditors.DateEdit dateEditEnd;
        private DevExpress.XtraEditors.DateEdit dateEditStart;
        private DevExpress.XtraEditors.SpinEdit spinEditTimeValue;
        private DevExpress.XtraEditors.LabelControl labelControlTimeUnit;
        private DevExpress.XtraEditors.LabelControl labelControlTimeRange;
        private DevExpress.XtraEditors.CheckEdit checkEditUseQueryPeriod;
        private DevExpress.XtraEditors.CheckEdit checkEditQueryAll;
        private DevExpress.XtraEditors.GroupControl groupControl2;
    }
}
