namespace ObvaTo.Forms
{
    partial class VspFormPollDataSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormPollDataSettings));
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.comboPollDataDepthType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dateTimeStart = new ObvaTo.Forms.VspDateEdit();
            this.checkPollDataReadHour = new DevExpress.XtraEditors.CheckEdit();
            this.spinDepth = new DevExpress.XtraEditors.SpinEdit();
            this.labelDepth = new DevExpress.XtraEditors.LabelControl();
            this.checkPollDataReadDay = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataReadMonth = new DevExpress.XtraEditors.CheckEdit();
            this.labelPollDataRead = new DevExpress.XtraEditors.LabelControl();
            this.labelPollDataStart = new DevExpress.XtraEditors.LabelControl();
            this.checkPollDataDefault = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSet = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataReWrite = new DevExpress.XtraEditors.CheckEdit();
            this.dateTimeEnd = new ObvaTo.Forms.VspDateEdit();
            this.checkTimeEnd = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSetParams = new DevExpress.XtraEditors.CheckEdit();
            this.checkAllowFillDataFar = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipEvents = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipCustomizing = new DevExpress.XtraEditors.CheckEdit();
            this.checkForcePollEquipSettings = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSetDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipDatabaseParams = new DevExpress.XtraEditors.CheckEdit();
            this.checkMissingPollDataReWrite = new DevExpress.XtraEditors.CheckEdit();
            this.checkEnableTimeSync = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDepth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReWrite.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAllowFillDataFar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkForcePollEquipSettings.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMissingPollDataReWrite.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableTimeSync.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // butOk
            // 
            this.butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new System.Drawing.Point(327, 315);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 20;
            this.butOk.Text = "ОК";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(433, 315);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 21;
            this.butCancel.Text = "Отмена";
            // 
            // comboPollDataDepthType
            // 
            this.comboPollDataDepthType.EditValue = "на глубину";
            this.comboPollDataDepthType.Location = new System.Drawing.Point(124, 163);
            this.comboPollDataDepthType.Name = "comboPollDataDepthType";
            this.comboPollDataDepthType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboPollDataDepthType.Properties.Items.AddRange(new object[] {
            "на глубину",
            "с даты"});
            this.comboPollDataDepthType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboPollDataDepthType.Size = new System.Drawing.Size(105, 20);
            this.comboPollDataDepthType.TabIndex = 13;
            this.comboPollDataDepthType.Tag = "pollDataProperties";
            this.comboPollDataDepthType.SelectedIndexChanged += new System.EventHandler(this.comboPollDataDepthType_SelectedIndexChanged);
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.EditValue = null;
            this.dateTimeStart.Location = new System.Drawing.Point(235, 163);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateTimeStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Size = new System.Drawing.Size(120, 20);
            this.dateTimeStart.TabIndex = 14;
            this.dateTimeStart.Tag = "pollDataProperties";
            // 
            // checkPollDataReadHour
            // 
            this.checkPollDataReadHour.Location = new System.Drawing.Point(104, 68);
            this.checkPollDataReadHour.Name = "checkPollDataReadHour";
            this.checkPollDataReadHour.Properties.Caption = "часовые архивы";
            this.checkPollDataReadHour.Size = new System.Drawing.Size(110, 17);
            this.checkPollDataReadHour.TabIndex = 3;
            this.checkPollDataReadHour.Tag = "pollDataProperties";
            this.checkPollDataReadHour.CheckedChanged += new System.EventHandler(this.CheckPollDataArchiveOption_CheckedChanged);
            // 
            // spinDepth
            // 
            this.spinDepth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinDepth.Location = new System.Drawing.Point(399, 189);
            this.spinDepth.Name = "spinDepth";
            this.spinDepth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinDepth.Properties.IsFloatValue = false;
            this.spinDepth.Properties.Mask.EditMask = "N00";
            this.spinDepth.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.spinDepth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinDepth.Size = new System.Drawing.Size(61, 20);
            this.spinDepth.TabIndex = 14;
            this.spinDepth.Tag = "pollDataProperties";
            // 
            // labelDepth
            // 
            this.labelDepth.Location = new System.Drawing.Point(470, 192);
            this.labelDepth.Name = "labelDepth";
            this.labelDepth.Size = new System.Drawing.Size(17, 13);
            this.labelDepth.TabIndex = 15;
            this.labelDepth.Tag = "pollDataProperties";
            this.labelDepth.Text = "дн.";
            // 
            // checkPollDataReadDay
            // 
            this.checkPollDataReadDay.EditValue = true;
            this.checkPollDataReadDay.Location = new System.Drawing.Point(256, 69);
            this.checkPollDataReadDay.Name = "checkPollDataReadDay";
            this.checkPollDataReadDay.Properties.Caption = "суточные архивы";
            this.checkPollDataReadDay.Size = new System.Drawing.Size(117, 17);
            this.checkPollDataReadDay.TabIndex = 4;
            this.checkPollDataReadDay.Tag = "pollDataProperties";
            this.checkPollDataReadDay.CheckedChanged += new System.EventHandler(this.CheckPollDataArchiveOption_CheckedChanged);
            // 
            // checkPollDataReadMonth
            // 
            this.checkPollDataReadMonth.Enabled = false;
            this.checkPollDataReadMonth.Location = new System.Drawing.Point(379, 69);
            this.checkPollDataReadMonth.Name = "checkPollDataReadMonth";
            this.checkPollDataReadMonth.Properties.Caption = "месячные архивы";
            this.checkPollDataReadMonth.Size = new System.Drawing.Size(115, 17);
            this.checkPollDataReadMonth.TabIndex = 5;
            this.checkPollDataReadMonth.Tag = "pollDataProperties";
            this.checkPollDataReadMonth.CheckedChanged += new System.EventHandler(this.CheckPollDataArchiveOption_CheckedChanged);
            // 
            // labelPollDataRead
            // 
            this.labelPollDataRead.Location = new System.Drawing.Point(24, 71);
            this.labelPollDataRead.Name = "labelPollDataRead";
            this.labelPollDataRead.Size = new System.Drawing.Size(44, 13);
            this.labelPollDataRead.TabIndex = 2;
            this.labelPollDataRead.Tag = "pollDataProperties";
            this.labelPollDataRead.Text = "Данные:";
            // 
            // labelPollDataStart
            // 
            this.labelPollDataStart.Location = new System.Drawing.Point(16, 166);
            this.labelPollDataStart.Name = "labelPollDataStart";
            this.labelPollDataStart.Size = new System.Drawing.Size(85, 13);
            this.labelPollDataStart.TabIndex = 12;
            this.labelPollDataStart.Tag = "pollDataProperties";
            this.labelPollDataStart.Text = "Диапазон сбора:";
            // 
            // checkPollDataDefault
            // 
            this.checkPollDataDefault.EditValue = true;
            this.checkPollDataDefault.Location = new System.Drawing.Point(12, 12);
            this.checkPollDataDefault.Name = "checkPollDataDefault";
            this.checkPollDataDefault.Properties.AutoWidth = true;
            this.checkPollDataDefault.Properties.Caption = "Использовать параметры автоматического сбора данных";
            this.checkPollDataDefault.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPollDataDefault.Properties.RadioGroupIndex = 0;
            this.checkPollDataDefault.Size = new System.Drawing.Size(315, 17);
            this.checkPollDataDefault.TabIndex = 0;
            this.checkPollDataDefault.Tag = "";
            this.checkPollDataDefault.CheckedChanged += new System.EventHandler(this.checkPollDataDefault_CheckedChanged);
            // 
            // checkPollDataSet
            // 
            this.checkPollDataSet.Location = new System.Drawing.Point(12, 39);
            this.checkPollDataSet.Name = "checkPollDataSet";
            this.checkPollDataSet.Properties.AutoWidth = true;
            this.checkPollDataSet.Properties.Caption = "Использовать следующие параметры:";
            this.checkPollDataSet.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkPollDataSet.Properties.RadioGroupIndex = 0;
            this.checkPollDataSet.Size = new System.Drawing.Size(217, 17);
            this.checkPollDataSet.TabIndex = 1;
            this.checkPollDataSet.TabStop = false;
            this.checkPollDataSet.Tag = "";
            this.checkPollDataSet.CheckedChanged += new System.EventHandler(this.checkPollDataDefault_CheckedChanged);
            // 
            // checkPollDataReWrite
            // 
            this.checkPollDataReWrite.Location = new System.Drawing.Point(16, 244);
            this.checkPollDataReWrite.Name = "checkPollDataReWrite";
            this.checkPollDataReWrite.Properties.AutoWidth = true;
            this.checkPollDataReWrite.Properties.Caption = "Перезаписать ранее полученные архивные данные";
            this.checkPollDataReWrite.Properties.Name = "checkPollDataReWrite";
            this.checkPollDataReWrite.Size = new System.Drawing.Size(284, 17);
            this.checkPollDataReWrite.TabIndex = 19;
            this.checkPollDataReWrite.Tag = "pollDataProperties";
            this.checkPollDataReWrite.CheckedChanged += new System.EventHandler(this.checkPollDataReWrite_CheckedChanged);
            // 
            // dateTimeEnd
            // 
            this.dateTimeEnd.EditValue = null;
            this.dateTimeEnd.Location = new System.Drawing.Point(399, 163);
            this.dateTimeEnd.Name = "dateTimeEnd";
            this.dateTimeEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateTimeEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Size = new System.Drawing.Size(120, 20);
            this.dateTimeEnd.TabIndex = 16;
            // 
            // checkTimeEnd
            // 
            this.checkTimeEnd.Location = new System.Drawing.Point(361, 164);
            this.checkTimeEnd.Name = "checkTimeEnd";
            this.checkTimeEnd.Properties.AutoWidth = true;
            this.checkTimeEnd.Properties.Caption = "по";
            this.checkTimeEnd.Size = new System.Drawing.Size(32, 17);
            this.checkTimeEnd.TabIndex = 15;
            this.checkTimeEnd.Tag = "pollDataProperties";
            this.checkTimeEnd.CheckedChanged += new System.EventHandler(this.checkTimeEnd_CheckedChanged);
            // 
            // checkPollDataSetParams
            // 
            this.checkPollDataSetParams.Location = new System.Drawing.Point(104, 91);
            this.checkPollDataSetParams.Name = "checkPollDataSetParams";
            this.checkPollDataSetParams.Properties.AutoWidth = true;
            this.checkPollDataSetParams.Properties.Caption = "данные наборов";
            this.checkPollDataSetParams.Size = new System.Drawing.Size(104, 17);
            this.checkPollDataSetParams.TabIndex = 6;
            this.checkPollDataSetParams.Tag = "pollDataProperties";
            this.checkPollDataSetParams.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkAllowFillDataFar
            // 
            this.checkAllowFillDataFar.Location = new System.Drawing.Point(16, 218);
            this.checkAllowFillDataFar.Name = "checkAllowFillDataFar";
            this.checkAllowFillDataFar.Properties.AutoWidth = true;
            this.checkAllowFillDataFar.Properties.Caption = "Разрешить сбор отсутствующих данных вне диапазона";
            this.checkAllowFillDataFar.Size = new System.Drawing.Size(306, 17);
            this.checkAllowFillDataFar.TabIndex = 18;
            this.checkAllowFillDataFar.Tag = "pollDataProperties";
            // 
            // checkPollDataEquipEvents
            // 
            this.checkPollDataEquipEvents.Location = new System.Drawing.Point(256, 91);
            this.checkPollDataEquipEvents.Name = "checkPollDataEquipEvents";
            this.checkPollDataEquipEvents.Properties.AutoWidth = true;
            this.checkPollDataEquipEvents.Properties.Caption = "текущие события";
            this.checkPollDataEquipEvents.Size = new System.Drawing.Size(111, 17);
            this.checkPollDataEquipEvents.TabIndex = 7;
            this.checkPollDataEquipEvents.Tag = "pollDataProperties";
            this.checkPollDataEquipEvents.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkPollDataEquipCustomizing
            // 
            this.checkPollDataEquipCustomizing.Location = new System.Drawing.Point(379, 91);
            this.checkPollDataEquipCustomizing.Name = "checkPollDataEquipCustomizing";
            this.checkPollDataEquipCustomizing.Properties.AutoWidth = true;
            this.checkPollDataEquipCustomizing.Properties.Caption = "настроечные параметры";
            this.checkPollDataEquipCustomizing.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataEquipCustomizing.TabIndex = 8;
            this.checkPollDataEquipCustomizing.Tag = "pollDataProperties";
            this.checkPollDataEquipCustomizing.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkForcePollEquipSettings
            // 
            this.checkForcePollEquipSettings.Location = new System.Drawing.Point(16, 192);
            this.checkForcePollEquipSettings.Name = "checkForcePollEquipSettings";
            this.checkForcePollEquipSettings.Properties.AutoWidth = true;
            this.checkForcePollEquipSettings.Properties.Caption = "Выполнить сбор приборных настроек";
            this.checkForcePollEquipSettings.Size = new System.Drawing.Size(211, 17);
            this.checkForcePollEquipSettings.TabIndex = 17;
            this.checkForcePollEquipSettings.Tag = "pollDataProperties";
            // 
            // checkPollDataColdWater
            // 
            this.checkPollDataColdWater.Location = new System.Drawing.Point(256, 114);
            this.checkPollDataColdWater.Name = "checkPollDataColdWater";
            this.checkPollDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataColdWater.Properties.Caption = "параметры ХВ";
            this.checkPollDataColdWater.Size = new System.Drawing.Size(91, 17);
            this.checkPollDataColdWater.TabIndex = 10;
            this.checkPollDataColdWater.Tag = "pollDataProperties";
            this.checkPollDataColdWater.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkPollDataSetDataColdWater
            // 
            this.checkPollDataSetDataColdWater.Location = new System.Drawing.Point(104, 114);
            this.checkPollDataSetDataColdWater.Name = "checkPollDataSetDataColdWater";
            this.checkPollDataSetDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataSetDataColdWater.Properties.Caption = "рассылка параметров ХВ";
            this.checkPollDataSetDataColdWater.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataSetDataColdWater.TabIndex = 9;
            this.checkPollDataSetDataColdWater.Tag = "pollDataProperties";
            this.checkPollDataSetDataColdWater.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkPollDataEquipDatabaseParams
            // 
            this.checkPollDataEquipDatabaseParams.Location = new System.Drawing.Point(379, 115);
            this.checkPollDataEquipDatabaseParams.Name = "checkPollDataEquipDatabaseParams";
            this.checkPollDataEquipDatabaseParams.Properties.AutoWidth = true;
            this.checkPollDataEquipDatabaseParams.Properties.Caption = "база параметров";
            this.checkPollDataEquipDatabaseParams.Size = new System.Drawing.Size(106, 17);
            this.checkPollDataEquipDatabaseParams.TabIndex = 11;
            this.checkPollDataEquipDatabaseParams.Tag = "pollDataProperties";
            this.checkPollDataEquipDatabaseParams.CheckedChanged += new System.EventHandler(this.CheckPollDataOtherOption_CheckedChanged);
            // 
            // checkMissingPollDataReWrite
            // 
            this.checkMissingPollDataReWrite.Location = new System.Drawing.Point(16, 270);
            this.checkMissingPollDataReWrite.Name = "checkMissingPollDataReWrite";
            this.checkMissingPollDataReWrite.Properties.AutoWidth = true;
            this.checkMissingPollDataReWrite.Properties.Caption = "Перезаписать данные, которые отсутствовали у прибора во время сбора";
            this.checkMissingPollDataReWrite.Properties.Name = "checkMissingPollDataReWrite";
            this.checkMissingPollDataReWrite.Size = new System.Drawing.Size(397, 17);
            this.checkMissingPollDataReWrite.TabIndex = 22;
            this.checkMissingPollDataReWrite.Tag = "pollDataProperties";
            this.checkMissingPollDataReWrite.CheckedChanged += new System.EventHandler(this.checkMissingPollDataReWrite_CheckedChanged);
            // 
            // checkEnableTimeSync
            // 
            this.checkEnableTimeSync.Location = new System.Drawing.Point(104, 137);
            this.checkEnableTimeSync.Name = "checkEnableTimeSync";
            this.checkEnableTimeSync.Properties.AutoWidth = true;
            this.checkEnableTimeSync.Properties.Caption = "синхронизация времени";
            this.checkEnableTimeSync.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.checkEnableTimeSync.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.checkEnableTimeSync.Size = new System.Drawing.Size(141, 17);
            this.checkEnableTimeSync.TabIndex = 36;
            this.checkEnableTimeSync.Tag = "pollDataProperties";
            // 
            // VspFormPollDataSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(545, 350);
            this.Controls.Add(this.checkEnableTimeSync);
            this.Controls.Add(this.checkMissingPollDataReWrite);
            this.Controls.Add(this.checkPollDataReadHour);
            this.Controls.Add(this.checkPollDataReadMonth);
            this.Controls.Add(this.checkPollDataReadDay);
            this.Controls.Add(this.checkAllowFillDataFar);
            this.Controls.Add(this.labelPollDataRead);
            this.Controls.Add(this.checkPollDataEquipCustomizing);
            this.Controls.Add(this.checkPollDataEquipEvents);
            this.Controls.Add(this.checkPollDataSetDataColdWater);
            this.Controls.Add(this.checkPollDataEquipDatabaseParams);
            this.Controls.Add(this.checkPollDataColdWater);
            this.Controls.Add(this.checkPollDataSetParams);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.checkTimeEnd);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.checkForcePollEquipSettings);
            this.Controls.Add(this.checkPollDataReWrite);
            this.Controls.Add(this.checkPollDataSet);
            this.Controls.Add(this.checkPollDataDefault);
            this.Controls.Add(this.comboPollDataDepthType);
            this.Controls.Add(this.dateTimeStart);
            this.Controls.Add(this.spinDepth);
            this.Controls.Add(this.labelPollDataStart);
            this.Controls.Add(this.dateTimeEnd);
            this.Controls.Add(this.labelDepth);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormPollDataSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormPollDataSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки сбора и рассылки данных";
            ((System.ComponentModel.ISupportInitialize)(this.comboPollDataDepthType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDepth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReWrite.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkAllowFillDataFar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkForcePollEquipSettings.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMissingPollDataReWrite.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableTimeSync.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.ComboBoxEdit comboPollDataDepthType;
        private VspDateEdit dateTimeStart;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadHour;
        private DevExpress.XtraEditors.SpinEdit spinDepth;
        private DevExpress.XtraEditors.LabelControl labelDepth;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadDay;
        private DevExpress.XtraEditors.CheckEdit checkPollDataDefault;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadMonth;
        private DevExpress.XtraEditors.LabelControl labelPollDataRead;
        private DevExpress.XtraEditors.LabelControl labelPollDataStart;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSet;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReWrite;
        private VspDateEdit dateTimeEnd;
        private DevExpress.XtraEditors.CheckEdit checkTimeEnd;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetParams;
        private DevExpress.XtraEditors.CheckEdit checkAllowFillDataFar;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipEvents;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipCustomizing;
        private DevExpress.XtraEditors.CheckEdit checkForcePollEquipSettings;
        private DevExpress.XtraEditors.CheckEdit checkPollDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipDatabaseParams;
        private DevExpress.XtraEditors.CheckEdit checkMissingPollDataReWrite;
        private DevExpress.XtraEditors.CheckEdit checkEnableTimeSync;
    }
}
