/*
 * Designer half of the settings dialog: it declares the controls and builds them in
 * InitializeComponent. Several values here feed the runtime code. The Tag "pollDataProperties"
 * marks the groupRange controls whose Enabled follows the period radio. Every data-kind checkbox
 * routes to checkPollDataHour_CheckedChanged, and the two period radios share RadioGroupIndex 0,
 * so checking one unchecks the other.
 */
namespace ObvaTo.Forms {
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using System.ComponentModel;

    partial class VspFormExternalDataTreeSettings {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl groupPollData;
        private DevExpress.XtraEditors.CheckEdit checkPollDataHour;
        private DevExpress.XtraEditors.CheckEdit checkPollDataDay;
        private DevExpress.XtraEditors.CheckEdit checkPollDataMonth;
        private DevExpress.XtraEditors.LabelControl labelPollDataRead;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.Utils.ImageCollection images;
        private DevExpress.XtraEditors.GroupControl groupVd;
        private DevExpress.XtraEditors.CheckEdit checkReplaceMeasureSchemeById;
        private DevExpress.XtraEditors.CheckEdit checkTimeEnd;
        private DevExpress.XtraEditors.ComboBoxEdit comboPollDataDepthType;
        private VspDateEdit dateTimeEnd;
        private VspDateEdit dateTimeStart;
        private DevExpress.XtraEditors.SpinEdit spinDepth;
        private DevExpress.XtraEditors.LabelControl labelDepth;
        private DevExpress.XtraEditors.LabelControl labelPollDataStart;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSet;
        private DevExpress.XtraEditors.CheckEdit checkPollDataDefault;
        private DevExpress.XtraEditors.GroupControl groupRange;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetParams;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipEvents;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipCustomizing;
        private DevExpress.XtraEditors.CheckEdit checkPollDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipDatabaseParams;

        /// <summary>
        /// components is the container the images collection is created with, so disposing it also
        /// releases the button images.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// spinDepth accepts whole numbers from 1 to 999. dateTimeEnd has no Tag, so
        /// UpdateControlsEnabled sets it separately. butOk ends 12 pixels above the bottom of the
        /// 382-pixel client area, the gap OnLoadData keeps when it resizes the window.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormExternalDataTreeSettings));
            this.groupPollData = new DevExpress.XtraEditors.GroupControl();
            this.checkPollDataHour = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataDay = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipCustomizing = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipEvents = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSetDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSetParams = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataMonth = new DevExpress.XtraEditors.CheckEdit();
            this.labelPollDataRead = new DevExpress.XtraEditors.LabelControl();
            this.checkPollDataSet = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataDefault = new DevExpress.XtraEditors.CheckEdit();
            this.checkTimeEnd = new DevExpress.XtraEditors.CheckEdit();
            this.comboPollDataDepthType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dateTimeEnd = new ObvaTo.Forms.VspDateEdit();
            this.dateTimeStart = new ObvaTo.Forms.VspDateEdit();
            this.spinDepth = new DevExpress.XtraEditors.SpinEdit();
            this.labelDepth = new DevExpress.XtraEditors.LabelControl();
            this.labelPollDataStart = new DevExpress.XtraEditors.LabelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupVd = new DevExpress.XtraEditors.GroupControl();
            this.checkReplaceMeasureSchemeById = new DevExpress.XtraEditors.CheckEdit();
            this.groupRange = new DevExpress.XtraEditors.GroupControl();
            this.checkPollDataEquipDatabaseParams = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupPollData)).BeginInit();
            this.groupPollData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDepth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupVd)).BeginInit();
            this.groupVd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkReplaceMeasureSchemeById.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupRange)).BeginInit();
            this.groupRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupPollData
            // 
            this.groupPollData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPollData.Controls.Add(this.checkPollDataHour);
            this.groupPollData.Controls.Add(this.checkPollDataDay);
            this.groupPollData.Controls.Add(this.checkPollDataEquipCustomizing);
            this.groupPollData.Controls.Add(this.checkPollDataEquipEvents);
            this.groupPollData.Controls.Add(this.checkPollDataEquipDatabaseParams);
            this.groupPollData.Controls.Add(this.checkPollDataColdWater);
            this.groupPollData.Controls.Add(this.checkPollDataSetDataColdWater);
            this.groupPollData.Controls.Add(this.checkPollDataSetParams);
            this.groupPollData.Controls.Add(this.checkPollDataMonth);
            this.groupPollData.Controls.Add(this.labelPollDataRead);
            this.groupPollData.Location = new System.Drawing.Point(12, 12);
            this.groupPollData.Name = "groupPollData";
            this.groupPollData.Size = new System.Drawing.Size(562, 106);
            this.groupPollData.TabIndex = 0;
            this.groupPollData.Text = "Выберите данные";
            // 
            // checkPollDataHour
            // 
            this.checkPollDataHour.Location = new System.Drawing.Point(132, 31);
            this.checkPollDataHour.Name = "checkPollDataHour";
            this.checkPollDataHour.Properties.AutoWidth = true;
            this.checkPollDataHour.Properties.Caption = "часовые архивы";
            this.checkPollDataHour.Size = new System.Drawing.Size(104, 17);
            this.checkPollDataHour.TabIndex = 1;
            this.checkPollDataHour.Tag = "";
            this.checkPollDataHour.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataDay
            // 
            this.checkPollDataDay.Location = new System.Drawing.Point(284, 31);
            this.checkPollDataDay.Name = "checkPollDataDay";
            this.checkPollDataDay.Properties.AutoWidth = true;
            this.checkPollDataDay.Properties.Caption = "суточные архивы";
            this.checkPollDataDay.Size = new System.Drawing.Size(110, 17);
            this.checkPollDataDay.TabIndex = 2;
            this.checkPollDataDay.Tag = "";
            this.checkPollDataDay.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataEquipCustomizing
            // 
            this.checkPollDataEquipCustomizing.Location = new System.Drawing.Point(401, 54);
            this.checkPollDataEquipCustomizing.Name = "checkPollDataEquipCustomizing";
            this.checkPollDataEquipCustomizing.Properties.AutoWidth = true;
            this.checkPollDataEquipCustomizing.Properties.Caption = "настроечные параметры";
            this.checkPollDataEquipCustomizing.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataEquipCustomizing.TabIndex = 6;
            this.checkPollDataEquipCustomizing.Tag = "";
            this.checkPollDataEquipCustomizing.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataEquipEvents
            // 
            this.checkPollDataEquipEvents.Location = new System.Drawing.Point(284, 54);
            this.checkPollDataEquipEvents.Name = "checkPollDataEquipEvents";
            this.checkPollDataEquipEvents.Properties.AutoWidth = true;
            this.checkPollDataEquipEvents.Properties.Caption = "текущие события";
            this.checkPollDataEquipEvents.Size = new System.Drawing.Size(111, 17);
            this.checkPollDataEquipEvents.TabIndex = 5;
            this.checkPollDataEquipEvents.Tag = "";
            this.checkPollDataEquipEvents.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataColdWater
            // 
            this.checkPollDataColdWater.Location = new System.Drawing.Point(284, 77);
            this.checkPollDataColdWater.Name = "checkPollDataColdWater";
            this.checkPollDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataColdWater.Properties.Caption = "параметры ХВ";
            this.checkPollDataColdWater.Size = new System.Drawing.Size(91, 17);
            this.checkPollDataColdWater.TabIndex = 8;
            this.checkPollDataColdWater.Tag = "";
            this.checkPollDataColdWater.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataSetDataColdWater
            // 
            this.checkPollDataSetDataColdWater.Location = new System.Drawing.Point(132, 77);
            this.checkPollDataSetDataColdWater.Name = "checkPollDataSetDataColdWater";
            this.checkPollDataSetDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataSetDataColdWater.Properties.Caption = "рассылка параметров ХВ";
            this.checkPollDataSetDataColdWater.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataSetDataColdWater.TabIndex = 7;
            this.checkPollDataSetDataColdWater.Tag = "";
            this.checkPollDataSetDataColdWater.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataSetParams
            // 
            this.checkPollDataSetParams.Location = new System.Drawing.Point(132, 54);
            this.checkPollDataSetParams.Name = "checkPollDataSetParams";
            this.checkPollDataSetParams.Properties.AutoWidth = true;
            this.checkPollDataSetParams.Properties.Caption = "данные наборов";
            this.checkPollDataSetParams.Size = new System.Drawing.Size(104, 17);
            this.checkPollDataSetParams.TabIndex = 4;
            this.checkPollDataSetParams.Tag = "";
            this.checkPollDataSetParams.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // checkPollDataMonth
            // 
            this.checkPollDataMonth.Location = new System.Drawing.Point(401, 31);
            this.checkPollDataMonth.Name = "checkPollDataMonth";
            this.checkPollDataMonth.Properties.AutoWidth = true;
            this.checkPollDataMonth.Properties.Caption = "месячные архивы";
            this.checkPollDataMonth.Size = new System.Drawing.Size(110, 17);
            this.checkPollDataMonth.TabIndex = 3;
            this.checkPollDataMonth.Tag = "";
            this.checkPollDataMonth.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // labelPollDataRead
            // 
            this.labelPollDataRead.Location = new System.Drawing.Point(17, 33);
            this.labelPollDataRead.Name = "labelPollDataRead";
            this.labelPollDataRead.Size = new System.Drawing.Size(95, 13);
            this.labelPollDataRead.TabIndex = 0;
            this.labelPollDataRead.Tag = "";
            this.labelPollDataRead.Text = "Данные приборов:";
            // 
            // checkPollDataSet
            // 
            this.checkPollDataSet.Location = new System.Drawing.Point(17, 58);
            this.checkPollDataSet.Name = "checkPollDataSet";
            this.checkPollDataSet.Properties.AutoWidth = true;
            this.checkPollDataSet.Properties.Caption = "За указанный период:";
            this.checkPollDataSet.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPollDataSet.Properties.RadioGroupIndex = 0;
            this.checkPollDataSet.Size = new System.Drawing.Size(134, 17);
            this.checkPollDataSet.TabIndex = 17;
            this.checkPollDataSet.TabStop = false;
            this.checkPollDataSet.Tag = "";
            this.checkPollDataSet.CheckedChanged += new System.EventHandler(this.checkPollDataDefault_CheckedChanged);
            // 
            // checkPollDataDefault
            // 
            this.checkPollDataDefault.EditValue = true;
            this.checkPollDataDefault.Location = new System.Drawing.Point(17, 31);
            this.checkPollDataDefault.Name = "checkPollDataDefault";
            this.checkPollDataDefault.Properties.AutoWidth = true;
            this.checkPollDataDefault.Properties.Caption = "За все время";
            this.checkPollDataDefault.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPollDataDefault.Properties.RadioGroupIndex = 0;
            this.checkPollDataDefault.Size = new System.Drawing.Size(85, 17);
            this.checkPollDataDefault.TabIndex = 16;
            this.checkPollDataDefault.Tag = "";
            this.checkPollDataDefault.CheckedChanged += new System.EventHandler(this.checkPollDataDefault_CheckedChanged);
            // 
            // checkTimeEnd
            // 
            this.checkTimeEnd.Location = new System.Drawing.Point(336, 86);
            this.checkTimeEnd.Name = "checkTimeEnd";
            this.checkTimeEnd.Properties.AutoWidth = true;
            this.checkTimeEnd.Properties.Caption = "по";
            this.checkTimeEnd.Size = new System.Drawing.Size(32, 17);
            this.checkTimeEnd.TabIndex = 14;
            this.checkTimeEnd.Tag = "pollDataProperties";
            this.checkTimeEnd.CheckedChanged += new System.EventHandler(this.checkTimeEnd_CheckedChanged);
            // 
            // comboPollDataDepthType
            // 
            this.comboPollDataDepthType.EditValue = "на глубину";
            this.comboPollDataDepthType.Location = new System.Drawing.Point(79, 85);
            this.comboPollDataDepthType.Name = "comboPollDataDepthType";
            this.comboPollDataDepthType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboPollDataDepthType.Properties.Items.AddRange(new object[] {
            "на глубину",
            "с даты"});
            this.comboPollDataDepthType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboPollDataDepthType.Size = new System.Drawing.Size(105, 20);
            this.comboPollDataDepthType.TabIndex = 10;
            this.comboPollDataDepthType.Tag = "pollDataProperties";
            this.comboPollDataDepthType.SelectedIndexChanged += new System.EventHandler(this.comboPollDataDepthType_SelectedIndexChanged);
            // 
            // dateTimeEnd
            // 
            this.dateTimeEnd.EditValue = null;
            this.dateTimeEnd.Location = new System.Drawing.Point(374, 85);
            this.dateTimeEnd.Name = "dateTimeEnd";
            this.dateTimeEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateTimeEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Size = new System.Drawing.Size(140, 20);
            this.dateTimeEnd.TabIndex = 15;
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.EditValue = null;
            this.dateTimeStart.Location = new System.Drawing.Point(190, 85);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateTimeStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Size = new System.Drawing.Size(140, 20);
            this.dateTimeStart.TabIndex = 13;
            this.dateTimeStart.Tag = "pollDataProperties";
            // 
            // spinDepth
            // 
            this.spinDepth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinDepth.Location = new System.Drawing.Point(288, 60);
            this.spinDepth.Name = "spinDepth";
            this.spinDepth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinDepth.Properties.IsFloatValue = false;
            this.spinDepth.Properties.Mask.EditMask = "N00";
            this.spinDepth.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.spinDepth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinDepth.Size = new System.Drawing.Size(61, 20);
            this.spinDepth.TabIndex = 11;
            this.spinDepth.Tag = "pollDataProperties";
            // 
            // labelDepth
            // 
            this.labelDepth.Location = new System.Drawing.Point(356, 63);
            this.labelDepth.Name = "labelDepth";
            this.labelDepth.Size = new System.Drawing.Size(17, 13);
            this.labelDepth.TabIndex = 12;
            this.labelDepth.Tag = "pollDataProperties";
            this.labelDepth.Text = "дн.";
            // 
            // labelPollDataStart
            // 
            this.labelPollDataStart.Location = new System.Drawing.Point(31, 88);
            this.labelPollDataStart.Name = "labelPollDataStart";
            this.labelPollDataStart.Size = new System.Drawing.Size(42, 13);
            this.labelPollDataStart.TabIndex = 9;
            this.labelPollDataStart.Tag = "pollDataProperties";
            this.labelPollDataStart.Text = "Период:";
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.ImageIndex = 0;
            this.butOk.ImageOptions.ImageList = this.images;
            this.butOk.Location = new System.Drawing.Point(368, 347);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 2;
            this.butOk.Text = "ОК";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.RegisterAssemblies(new string[] {
        "ObvaTo.Forms"});
            this.images.InsertImage(System.Drawing.Image.FromStream(typeof(VspFormExternalDataTreeSettings).Assembly.GetManifestResourceStream("ObvaTo.Forms.Resources.Images.Action.Action_Ok.png")), "Action_Ok.png", "ObvaTo.Forms.Resources.Images.Action.Action_Ok.png", 0);
            this.images.Images.SetKeyName(0, "Action_Ok.png");
            this.images.InsertImage(System.Drawing.Image.FromStream(typeof(VspFormExternalDataTreeSettings).Assembly.GetManifestResourceStream("ObvaTo.Forms.Resources.Images.Action.Action_Cancel.png")), "Action_Cancel.png", "ObvaTo.Forms.Resources.Images.Action.Action_Cancel.png", 1);
            this.images.Images.SetKeyName(1, "Action_Cancel.png");
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.ImageIndex = 1;
            this.butCancel.ImageOptions.ImageList = this.images;
            this.butCancel.Location = new System.Drawing.Point(474, 347);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = "Отмена";
            // 
            // groupVd
            // 
            this.groupVd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupVd.Controls.Add(this.checkReplaceMeasureSchemeById);
            this.groupVd.Location = new System.Drawing.Point(12, 250);
            this.groupVd.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupVd.LookAndFeel.UseWindowsXPTheme = true;
            this.groupVd.Name = "groupVd";
            this.groupVd.Size = new System.Drawing.Size(562, 62);
            this.groupVd.TabIndex = 1;
            this.groupVd.Text = "Точки учета";
            // 
            // checkReplaceMeasureSchemeById
            // 
            this.checkReplaceMeasureSchemeById.Location = new System.Drawing.Point(17, 33);
            this.checkReplaceMeasureSchemeById.Name = "checkReplaceMeasureSchemeById";
            this.checkReplaceMeasureSchemeById.Properties.AutoWidth = true;
            this.checkReplaceMeasureSchemeById.Properties.Caption = "Принудительно перезаписывать имеющиеся точки учета при совпадении Id";
            this.checkReplaceMeasureSchemeById.Size = new System.Drawing.Size(412, 17);
            this.checkReplaceMeasureSchemeById.TabIndex = 0;
            this.checkReplaceMeasureSchemeById.Tag = "pollDataProperties";
            // 
            // groupRange
            // 
            this.groupRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupRange.Controls.Add(this.checkPollDataSet);
            this.groupRange.Controls.Add(this.checkPollDataDefault);
            this.groupRange.Controls.Add(this.labelPollDataStart);
            this.groupRange.Controls.Add(this.checkTimeEnd);
            this.groupRange.Controls.Add(this.labelDepth);
            this.groupRange.Controls.Add(this.comboPollDataDepthType);
            this.groupRange.Controls.Add(this.spinDepth);
            this.groupRange.Controls.Add(this.dateTimeEnd);
            this.groupRange.Controls.Add(this.dateTimeStart);
            this.groupRange.Location = new System.Drawing.Point(12, 124);
            this.groupRange.Name = "groupRange";
            this.groupRange.Size = new System.Drawing.Size(562, 120);
            this.groupRange.TabIndex = 4;
            this.groupRange.Text = "Период";
            // 
            // checkPollDataEquipDatabaseParams
            // 
            this.checkPollDataEquipDatabaseParams.Location = new System.Drawing.Point(401, 77);
            this.checkPollDataEquipDatabaseParams.Name = "checkPollDataEquipDatabaseParams";
            this.checkPollDataEquipDatabaseParams.Properties.AutoWidth = true;
            this.checkPollDataEquipDatabaseParams.Properties.Caption = "база параметров";
            this.checkPollDataEquipDatabaseParams.Size = new System.Drawing.Size(106, 17);
            this.checkPollDataEquipDatabaseParams.TabIndex = 9;
            this.checkPollDataEquipDatabaseParams.Tag = "";
            this.checkPollDataEquipDatabaseParams.CheckedChanged += new System.EventHandler(this.checkPollDataHour_CheckedChanged);
            // 
            // VspFormExternalDataTreeSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(586, 382);
            this.Controls.Add(this.groupRange);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.groupVd);
            this.Controls.Add(this.groupPollData);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormExternalDataTreeSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormExternalDataTreeSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            ((System.ComponentModel.ISupportInitialize)(this.groupPollData)).EndInit();
            this.groupPollData.ResumeLayout(false);
            this.groupPollData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDepth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupVd)).EndInit();
            this.groupVd.ResumeLayout(false);
            this.groupVd.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkReplaceMeasureSchemeById.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupRange)).EndInit();
            this.groupRange.ResumeLayout(false);
            this.groupRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
