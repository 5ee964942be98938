/*
 * A modal dialog that collects which kinds of polled data to delete, an optional date range and
 * whether to shrink the database, and hands them back as a DeletePollDataSettings in
 * Params.Result. The constructor bounds both date editors and sets the default end date.
 * OnLoadData then decides whether the shrink option is shown and sets the editors' display format.
 * Every data-kind checkbox shares one CheckedChanged handler that recomputes that format from the
 * flags built by GetSelectedPollDataType, but only once IsDataLoaded is set. butOk_Click checks
 * the selection and the date order before it fills the result and closes.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormDeletePollDataSettings : VspForm
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl labelPollDataRead;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetParams;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadMonth;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadDay;
        private DevExpress.XtraEditors.LabelControl labelPollDataStart;
        private DevExpress.XtraEditors.CheckEdit checkPollDataReadHour;
        /// <summary>
        /// End bound of the range; AllowNullInput is set in InitializeComponent, so the editor may
        /// be empty, which leaves the end open.
        /// </summary>
        private VspDateEdit dateTimeEnd;
        /// <summary>
        /// This box has no CheckedChanged handler and adds no flag, so ticking it never changes the
        /// date format or the selected data kinds.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkShrinkDatabase;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipEvents;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipCustomizing;
        private DevExpress.XtraEditors.CheckEdit checkPollDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataSetDataColdWater;
        private DevExpress.XtraEditors.CheckEdit checkPollDataEquipDatabaseParams;
        /// <summary>
        /// Start bound of the range; it can be empty like dateTimeEnd and starts empty, since
        /// InitializeComponent sets its EditValue to null.
        /// </summary>
        private VspDateEdit dateTimeStart;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        public VspFormDeletePollDataSettings()
        {
            this.InitializeComponent();

            // Both editors are clamped to the range ArchiveTimeStamp can hold, so a picked date
            // always fits an archive timestamp.
            this.dateTimeStart.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            this.dateTimeStart.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
            VspControlExtension.AddDeleteButton(this.dateTimeStart.Properties);

            // The end date starts three years before today, so by default only older data falls in
            // the range.
            this.dateTimeEnd.DateTime = DateTime.Today.AddYears(-3);
            this.dateTimeEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            this.dateTimeEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
            VspControlExtension.AddDeleteButton(this.dateTimeEnd.Properties);
        }

        protected override void OnLoadData()
        {
            // Visibility follows the server's answer each time data loads, not a value fixed at
            // design time.
            if (VspClient.Default.AllowShrinkDatabase("{VSpDb:spbase}"))
            {
                this.checkShrinkDatabase.Visible = true;
            }
            else
            {
                this.checkShrinkDatabase.Visible = false;
                // Clears any earlier tick while the box is hidden, so a hidden option cannot
                // remain checked.
                this.checkShrinkDatabase.Checked = false;
            }

            // Called directly because IsDataLoaded is still false here, which would make the
            // CheckedChanged handler skip the update; this way the format is right when the form
            // first shows.
            this.UpdateDateTimeEditors();

            // From this point on, ticking any data-kind box reformats the date editors.
            this.IsDataLoaded = true;
        }

        /// <summary>
        /// Sets the display format of both date editors to match the finest granularity among the
        /// selected data kinds.
        /// </summary>
        void UpdateDateTimeEditors()
        {
            // Remains Empty when no box is ticked or no ticked kind maps to an archive type, and
            // the format of Empty is then applied.
            ArchiveTimeSpan archiveTimeSpan = ArchiveTimeSpan.Empty;
            // Any selected kind that counts as current data switches both editors to the finest
            // format, ArchiveTimeSpan.FromTimes(0, 0, 1); otherwise the format follows the
            // smallest archive type among the selected kinds.
            if (PollDataCommonHelper.HasAnyCurrent(this.GetSelectedPollDataType()))
            {
                archiveTimeSpan = ArchiveTimeSpan.FromTimes(0, 0, 1);
            }
            else
            {
                ArchiveTypeEnum archiveTypeMin = PollDataCommonHelper.GetArchiveTypeMin(this.GetSelectedPollDataType());
                if (archiveTypeMin != ArchiveTypeEnum.None)
                {
                    archiveTimeSpan = ArchiveTimeSpan.FromArchiveType(archiveTypeMin);
                }
            }

            // Both editors get the same format, so the start and end dates are always shown at the
            // same precision.
            VspFormCommonHelper.SetDateTimeFormat(this.dateTimeStart.Properties, archiveTimeSpan.GetDateTimeFormat());
            VspFormCommonHelper.SetDateTimeFormat(this.dateTimeEnd.Properties, archiveTimeSpan.GetDateTimeFormat());
        }

        /// <summary>
        /// Combines the ticked boxes into one flags value; None means nothing is selected.
        /// </summary>
        PollDataTypeEnum GetSelectedPollDataType()
        {
            // None is the neutral value for the ORs below; ticking hour and month, for example,
            // gives ArchiveHour | ArchiveMonth. The boxes are read afresh on each call.
            PollDataTypeEnum dataType = PollDataTypeEnum.None;

            if (this.checkPollDataReadMonth.Checked) { dataType |= PollDataTypeEnum.ArchiveMonth; }
            if (this.checkPollDataReadDay.Checked) { dataType |= PollDataTypeEnum.ArchiveDay; }
            if (this.checkPollDataReadHour.Checked) { dataType |= PollDataTypeEnum.ArchiveHour; }
            if (this.checkPollDataSetParams.Checked) { dataType |= PollDataTypeEnum.SetParameter; }
            if (this.checkPollDataEquipEvents.Checked) { dataType |= PollDataTypeEnum.EquipEvents; }
            if (this.checkPollDataEquipCustomizing.Checked) { dataType |= PollDataTypeEnum.EquipCustomizing; }
            if (this.checkPollDataColdWater.Checked) { dataType |= PollDataTypeEnum.ColdWater; }
            if (this.checkPollDataEquipDatabaseParams.Checked) { dataType |= PollDataTypeEnum.EquipDatabaseParams; }
            if (this.checkPollDataSetDataColdWater.Checked) { dataType |= PollDataTypeEnum.SetColdWaterParameters; }

            return dataType;
        }


        /// <summary>
        /// Despite its name, this handler is attached to all nine data-kind checkboxes in
        /// InitializeComponent.
        /// </summary>
        private void checkPollDataReadHour_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged may fire while the designer sets initial values; the format is
            // refreshed only after OnLoadData has run.
            if (this.IsDataLoaded)
                this.UpdateDateTimeEditors();
        }

        /// <summary>
        /// butCancel is the form's CancelButton and has DialogResult Cancel, so pressing Esc also
        /// ends up here.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            // Params.Result stays unset on cancel, which tells the caller that nothing was chosen.
            this.Close();
        }

        /// <summary>
        /// butOk is the AcceptButton, so Enter runs the same checks: the selection is checked
        /// first, then the date order.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // At least one data kind must be selected; with none, the dialog stays open and no
            // result is set.
            if (this.GetSelectedPollDataType() == PollDataTypeEnum.None)
            {
                XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один тип данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The as cast yields null when the editor is empty, and that null is what makes a
            // bound open below.
            var dateTimeStart = this.dateTimeStart.EditValue as DateTime?;
            var dateTimeEnd = this.dateTimeEnd.EditValue as DateTime?;

            ArchiveTypeEnum archiveType;
            ArchiveTimeSpan archiveTimeSpan;

            // Either bound may be empty, leaving that side of the range open; the order check
            // applies only when both dates are set.
            if (dateTimeStart.HasValue && dateTimeEnd.HasValue && dateTimeStart.Value > dateTimeEnd.Value)
            {
                // Equal dates pass. A start of 2021-05-01 with an end of 2021-04-30 is rejected
                // and the dialog stays open.
                XtraMessageBox.Show(this, "Дата \"с\" должна быть меньше или равна дате \"по\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // When no selected kind maps to an archive type, hourly granularity is assumed;
            // archiveType and archiveTimeSpan are computed here but not passed into the result.
            archiveType = PollDataCommonHelper.GetArchiveTypeMin(this.GetSelectedPollDataType());
            if (archiveType == ArchiveTypeEnum.None) { archiveType = ArchiveTypeEnum.Hour; }
            archiveTimeSpan = ArchiveTimeSpan.FromArchiveType(archiveType);

            DeletePollDataSettings result = new DeletePollDataSettings();
            // The flags are read from the checkboxes again, so they match what the selection check
            // above accepted.
            result.Data = this.GetSelectedPollDataType();
            // An empty editor leaves TimeStart or TimeEnd at the default of
            // DeletePollDataSettings, so the range stays open on that side.
            if (dateTimeStart.HasValue) { result.TimeStart = dateTimeStart.Value; }
            if (dateTimeEnd.HasValue) { result.TimeEnd = dateTimeEnd.Value; }
            // Permission is checked again on OK, not taken from the checkbox alone, so
            // ShrinkDatabase is true only if the server allows shrinking at the moment of
            // confirmation.
            result.ShrinkDatabase = VspClient.Default.AllowShrinkDatabase("{VSpDb:spbase}") && this.checkShrinkDatabase.Checked;

            // This is the only assignment of the result, reached only after both checks pass.
            this.Params.Result = result;

            this.Close();
        }

        /// <summary>
        /// The container is disposed only on an explicit dispose, not during finalization; base
        /// cleanup runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the events. Each BeginInit on an editor's Properties is
        /// paired with an EndInit at the end, around the property assignments. Labels and
        /// checkboxes get the Tag pollDataProperties, while the buttons and date editors get none.
        /// Both date editors start empty here, and the constructor then sets the end date.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormDeletePollDataSettings));
            this.labelPollDataRead = new DevExpress.XtraEditors.LabelControl();
            this.checkPollDataSetParams = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataReadMonth = new DevExpress.XtraEditors.CheckEdit();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.checkPollDataReadDay = new DevExpress.XtraEditors.CheckEdit();
            this.labelPollDataStart = new DevExpress.XtraEditors.LabelControl();
            this.checkPollDataReadHour = new DevExpress.XtraEditors.CheckEdit();
            this.dateTimeEnd = new ObvaTo.Forms.VspDateEdit();
            this.checkShrinkDatabase = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipEvents = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipCustomizing = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataSetDataColdWater = new DevExpress.XtraEditors.CheckEdit();
            this.checkPollDataEquipDatabaseParams = new DevExpress.XtraEditors.CheckEdit();
            this.dateTimeStart = new ObvaTo.Forms.VspDateEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadHour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShrinkDatabase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelPollDataRead
            // 
            this.labelPollDataRead.Location = new System.Drawing.Point(12, 12);
            this.labelPollDataRead.Name = "labelPollDataRead";
            this.labelPollDataRead.Size = new System.Drawing.Size(44, 13);
            this.labelPollDataRead.TabIndex = 0;
            this.labelPollDataRead.Tag = "pollDataProperties";
            this.labelPollDataRead.Text = "Данные:";
            // 
            // checkPollDataSetParams
            // 
            this.checkPollDataSetParams.Location = new System.Drawing.Point(93, 35);
            this.checkPollDataSetParams.Name = "checkPollDataSetParams";
            this.checkPollDataSetParams.Properties.AutoWidth = true;
            this.checkPollDataSetParams.Properties.Caption = "данные наборов";
            this.checkPollDataSetParams.Size = new System.Drawing.Size(104, 17);
            this.checkPollDataSetParams.TabIndex = 4;
            this.checkPollDataSetParams.Tag = "pollDataProperties";
            this.checkPollDataSetParams.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // checkPollDataReadMonth
            // 
            this.checkPollDataReadMonth.Location = new System.Drawing.Point(361, 12);
            this.checkPollDataReadMonth.Name = "checkPollDataReadMonth";
            this.checkPollDataReadMonth.Properties.AutoWidth = true;
            this.checkPollDataReadMonth.Properties.Caption = "месячные архивы";
            this.checkPollDataReadMonth.Size = new System.Drawing.Size(110, 17);
            this.checkPollDataReadMonth.TabIndex = 3;
            this.checkPollDataReadMonth.Tag = "pollDataProperties";
            this.checkPollDataReadMonth.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new System.Drawing.Point(309, 154);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 25;
            this.butOk.Text = "ОК";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(415, 154);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 26;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // checkPollDataReadDay
            // 
            this.checkPollDataReadDay.Location = new System.Drawing.Point(245, 12);
            this.checkPollDataReadDay.Name = "checkPollDataReadDay";
            this.checkPollDataReadDay.Properties.AutoWidth = true;
            this.checkPollDataReadDay.Properties.Caption = "суточные архивы";
            this.checkPollDataReadDay.Size = new System.Drawing.Size(110, 17);
            this.checkPollDataReadDay.TabIndex = 2;
            this.checkPollDataReadDay.Tag = "pollDataProperties";
            this.checkPollDataReadDay.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // labelPollDataStart
            // 
            this.labelPollDataStart.Location = new System.Drawing.Point(12, 94);
            this.labelPollDataStart.Name = "labelPollDataStart";
            this.labelPollDataStart.Size = new System.Drawing.Size(56, 13);
            this.labelPollDataStart.TabIndex = 20;
            this.labelPollDataStart.Tag = "pollDataProperties";
            this.labelPollDataStart.Text = "Удалить c:";
            // 
            // checkPollDataReadHour
            // 
            this.checkPollDataReadHour.Location = new System.Drawing.Point(93, 12);
            this.checkPollDataReadHour.Name = "checkPollDataReadHour";
            this.checkPollDataReadHour.Properties.AutoWidth = true;
            this.checkPollDataReadHour.Properties.Caption = "часовые архивы";
            this.checkPollDataReadHour.Size = new System.Drawing.Size(104, 17);
            this.checkPollDataReadHour.TabIndex = 1;
            this.checkPollDataReadHour.Tag = "pollDataProperties";
            this.checkPollDataReadHour.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // dateTimeEnd
            // 
            this.dateTimeEnd.EditValue = null;
            this.dateTimeEnd.Location = new System.Drawing.Point(263, 91);
            this.dateTimeEnd.Name = "dateTimeEnd";
            this.dateTimeEnd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.dateTimeEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeEnd.Size = new System.Drawing.Size(160, 20);
            this.dateTimeEnd.TabIndex = 23;
            // 
            // checkShrinkDatabase
            // 
            this.checkShrinkDatabase.Location = new System.Drawing.Point(12, 121);
            this.checkShrinkDatabase.Name = "checkShrinkDatabase";
            this.checkShrinkDatabase.Properties.AutoWidth = true;
            this.checkShrinkDatabase.Properties.Caption = "Выполнить сжатие базы данных";
            this.checkShrinkDatabase.Size = new System.Drawing.Size(186, 17);
            this.checkShrinkDatabase.TabIndex = 24;
            this.checkShrinkDatabase.Tag = "pollDataProperties";
            // 
            // checkPollDataEquipEvents
            // 
            this.checkPollDataEquipEvents.Location = new System.Drawing.Point(245, 35);
            this.checkPollDataEquipEvents.Name = "checkPollDataEquipEvents";
            this.checkPollDataEquipEvents.Properties.AutoWidth = true;
            this.checkPollDataEquipEvents.Properties.Caption = "текущие события";
            this.checkPollDataEquipEvents.Size = new System.Drawing.Size(111, 17);
            this.checkPollDataEquipEvents.TabIndex = 5;
            this.checkPollDataEquipEvents.Tag = "pollDataProperties";
            this.checkPollDataEquipEvents.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // checkPollDataEquipCustomizing
            // 
            this.checkPollDataEquipCustomizing.Location = new System.Drawing.Point(361, 35);
            this.checkPollDataEquipCustomizing.Name = "checkPollDataEquipCustomizing";
            this.checkPollDataEquipCustomizing.Properties.AutoWidth = true;
            this.checkPollDataEquipCustomizing.Properties.Caption = "настроечные параметры";
            this.checkPollDataEquipCustomizing.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataEquipCustomizing.TabIndex = 6;
            this.checkPollDataEquipCustomizing.Tag = "pollDataProperties";
            this.checkPollDataEquipCustomizing.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // checkPollDataColdWater
            // 
            this.checkPollDataColdWater.Location = new System.Drawing.Point(245, 58);
            this.checkPollDataColdWater.Name = "checkPollDataColdWater";
            this.checkPollDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataColdWater.Properties.Caption = "параметры ХВ";
            this.checkPollDataColdWater.Size = new System.Drawing.Size(91, 17);
            this.checkPollDataColdWater.TabIndex = 8;
            this.checkPollDataColdWater.Tag = "pollDataProperties";
            this.checkPollDataColdWater.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // checkPollDataSetDataColdWater
            // 
            this.checkPollDataSetDataColdWater.Location = new System.Drawing.Point(93, 58);
            this.checkPollDataSetDataColdWater.Name = "checkPollDataSetDataColdWater";
            this.checkPollDataSetDataColdWater.Properties.AutoWidth = true;
            this.checkPollDataSetDataColdWater.Properties.Caption = "рассылка параметров ХВ";
            this.checkPollDataSetDataColdWater.Size = new System.Drawing.Size(146, 17);
            this.checkPollDataSetDataColdWater.TabIndex = 7;
            this.checkPollDataSetDataColdWater.Tag = "pollDataProperties";
            this.checkPollDataSetDataColdWater.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // checkPollDataEquipDatabaseParams
            // 
            this.checkPollDataEquipDatabaseParams.Location = new System.Drawing.Point(361, 58);
            this.checkPollDataEquipDatabaseParams.Name = "checkPollDataEquipDatabaseParams";
            this.checkPollDataEquipDatabaseParams.Properties.AutoWidth = true;
            this.checkPollDataEquipDatabaseParams.Properties.Caption = "база параметров";
            this.checkPollDataEquipDatabaseParams.Size = new System.Drawing.Size(106, 17);
            this.checkPollDataEquipDatabaseParams.TabIndex = 9;
            this.checkPollDataEquipDatabaseParams.Tag = "pollDataProperties";
            this.checkPollDataEquipDatabaseParams.CheckedChanged += new System.EventHandler(this.checkPollDataReadHour_CheckedChanged);
            // 
            // dateTimeStart
            // 
            this.dateTimeStart.EditValue = null;
            this.dateTimeStart.Location = new System.Drawing.Point(74, 91);
            this.dateTimeStart.Name = "dateTimeStart";
            this.dateTimeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.dateTimeStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateTimeStart.Size = new System.Drawing.Size(160, 20);
            this.dateTimeStart.TabIndex = 21;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(240, 94);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(16, 13);
            this.labelControl1.TabIndex = 22;
            this.labelControl1.Tag = "pollDataProperties";
            this.labelControl1.Text = "по:";
            // 
            // VspFormDeletePollDataSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(527, 189);
            this.Controls.Add(this.labelPollDataRead);
            this.Controls.Add(this.checkPollDataEquipCustomizing);
            this.Controls.Add(this.checkPollDataEquipEvents);
            this.Controls.Add(this.checkPollDataSetDataColdWater);
            this.Controls.Add(this.checkPollDataEquipDatabaseParams);
            this.Controls.Add(this.checkPollDataColdWater);
            this.Controls.Add(this.checkPollDataSetParams);
            this.Controls.Add(this.checkPollDataReadMonth);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.checkPollDataReadDay);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.labelPollDataStart);
            this.Controls.Add(this.checkShrinkDatabase);
            this.Controls.Add(this.checkPollDataReadHour);
            this.Controls.Add(this.dateTimeStart);
            this.Controls.Add(this.dateTimeEnd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormDeletePollDataSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormDeletePollDataSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки удаления собранных и отправленных данных";
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataReadHour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeEnd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkShrinkDatabase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipEvents.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipCustomizing.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataSetDataColdWater.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkPollDataEquipDatabaseParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimeStart.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
