/*
 * A modal settings dialog that edits the Options of one ExternalWork: which poll data kinds to
 * read and over what period. OnLoadData takes the ExternalWork from Params, copies its flags and
 * time depth into the editors, hides data kinds by owner connection type and sizes the window. The
 * check and combo handlers then keep enabling, visibility and date formats in step through
 * UpdateControlsEnabled, UpdateControlsVisible and UpdateDateTimeEditors. GetSelectedPollDataType
 * supplies the chosen flags both while editing and to butOk_Click, which builds a fresh
 * ExternalWorkOptions, assigns it and closes; in the code shown, no other path writes Options
 * back.
 */
namespace ObvaTo.Forms {
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using ObvaTo.Data;
    using ObvaTo.External;
    using ObvaTo.External.GallezaDispatcher;
    using ObvaTo.External.ObvaTo3;

    public partial class VspFormExternalDataTreeSettings : VspForm {
        /// <summary>
        /// The ExternalWork found in Params by OnLoadData; butOk_Click replaces its Options with a
        /// new object.
        /// </summary>
        private ExternalWork externalWork;
        /// <summary>
        /// Set only for a GallezaDispatcher owner when the registry flag AllowExpertExportImport
        /// is present; it decides whether groupVd gets space in the layout and so whether
        /// ReplaceMeasureSchemeById is written back.
        /// </summary>
        private bool showVdExpertSettings;

        public VspFormExternalDataTreeSettings() {
            this.InitializeComponent();

            // Moves spinDepth onto dateTimeStart's position and shifts labelDepth by the same
            // offset so it keeps its place beside it; with the designer positions, delta is
            // (190,85) - (288,60) = (-98,25), which puts labelDepth at (258,88).
            Size delta = (Size)this.dateTimeStart.Location - (Size)this.spinDepth.Location;
            this.spinDepth.Location = Point.Add(this.spinDepth.Location, delta);
            this.labelDepth.Location = Point.Add(this.labelDepth.Location, delta);
            // A default depth of 33 days matches the 33-day span the start date is set to below.
            this.spinDepth.Value = 33;

            // The default interval runs from the start of the day 33 days ago to the end of today,
            // rounded at day accuracy; OnLoadData overwrites the dates only when the stored
            // TimeDepth is an interval, and the end date only if that interval has a TimeEnd.
            this.dateTimeStart.DateTime = PollDataCommonHelper.GetAccuracyTimeStart(DateTimeAccuracyLevelEnum.Day, DateTime.Now.AddDays(-33.0));
            this.dateTimeEnd.DateTime = PollDataCommonHelper.GetAccuracyTimeEnd(DateTimeAccuracyLevelEnum.Day, DateTime.Now);

            // Both editors are limited to the ArchiveTimeStamp range.
            this.dateTimeStart.Properties.MinValue = this.dateTimeEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            this.dateTimeStart.Properties.MaxValue = this.dateTimeEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
        }

        protected override void OnLoadData() {
            this.externalWork = null;
            // The type must match exactly, so subclasses of ExternalWork are skipped; if several
            // objects match, the last one wins.
            foreach (object obj in this.Params.Objects) {
                if (obj.GetType() == typeof(ExternalWork)) {
                    this.externalWork = (ExternalWork)obj;
                }
            }

            // Without an ExternalWork there is nothing to edit or write back to, so loading fails
            // here.
            if (this.externalWork == null) {
                throw new ArgumentNullException("externalWork");
            }

            // Each checkbox mirrors one flag of Options.Data; they must be set before
            // GetSelectedPollDataType is used below for the accuracy level.
            this.checkPollDataHour.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.ArchiveHour);
            this.checkPollDataDay.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.ArchiveDay);
            this.checkPollDataMonth.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.ArchiveMonth);
            this.checkPollDataSetParams.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.DeviceSetParamsLogged);
            this.checkPollDataEquipEvents.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.DeviceEvents);
            this.checkPollDataEquipCustomizing.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.DeviceCustomParams);
            this.checkPollDataSetDataColdWater.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.DeviceSetParamsChCurrent);
            this.checkPollDataColdWater.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.DeviceSetChCurrent);
            this.checkPollDataEquipDatabaseParams.Checked = this.externalWork.Options.Data.HasFlag(PollDataTypeEnum.EquipDatabaseParams);

            // A null TimeDepth selects the all-time radio; any other value selects the period
            // radio, and the combo index picks the depth view (0) or the interval view (1).
            if (this.externalWork.Options.TimeDepth == null) {
                this.checkPollDataDefault.Checked = true;
            } else {
                this.checkPollDataSet.Checked = true;
                if (this.externalWork.Options.TimeDepth.Type == PollDataTimeTypeEnum.OnDepth) {
                    // Only the whole days of the stored span are shown; for example, a 33.5-day
                    // span loads as 33.
                    this.spinDepth.Value = ((PollDataTimeDepth)this.externalWork.Options.TimeDepth).Depth.Days;
                    this.comboPollDataDepthType.SelectedIndex = 0;
                } else {
                    // Any non-depth type is cast to PollDataTimeInterval, and its times are
                    // re-rounded to the accuracy of the data kinds just checked, with Hour passed
                    // as the helper's fallback.
                    var dataSelection = this.GetSelectedPollDataType();
                    DateTimeAccuracyLevelEnum accuracyLevel = PollDataCommonHelper.GetPollDataAccuracyMinOrDefault(dataSelection, DateTimeAccuracyLevelEnum.Hour);
                    PollDataTimeInterval timeInterval = (PollDataTimeInterval)this.externalWork.Options.TimeDepth;
                    this.dateTimeStart.DateTime = PollDataCommonHelper.GetAccuracyTimeStart(accuracyLevel, timeInterval.TimeStart);
                    // A missing TimeEnd leaves the constructor's end date in place and
                    // checkTimeEnd unchecked, which butOk_Click saves as an interval with a start
                    // only.
                    if (timeInterval.TimeEnd != null) {
                        this.dateTimeEnd.DateTime = PollDataCommonHelper.GetAccuracyTimeEnd(accuracyLevel, timeInterval.TimeEnd.Value);
                        this.checkTimeEnd.Checked = true;
                    }
                    this.comboPollDataDepthType.SelectedIndex = 1;
                }
            }

            // Hiding these boxes leaves their Enabled and Checked state as loaded, so
            // GetSelectedPollDataType still counts their flags.
            if (this.externalWork.ExternalData.Owner is ExternalConnectionObvaTo3) {
                this.checkPollDataMonth.Visible = false;
                this.checkPollDataSetParams.Visible = false;
                this.checkPollDataEquipEvents.Visible = false;
                this.checkPollDataEquipCustomizing.Visible = false;
                this.checkPollDataSetDataColdWater.Visible = false;
                this.checkPollDataColdWater.Visible = false;
                this.checkPollDataEquipDatabaseParams.Visible = false;
            }

            if (this.externalWork.ExternalData.Owner is ExternalConnectionGallezaDispatcher) {
                this.checkPollDataMonth.Visible = false;
                this.checkPollDataSetParams.Visible = false;
                this.checkPollDataEquipEvents.Visible = false;
                this.checkPollDataEquipCustomizing.Visible = false;
                this.checkPollDataSetDataColdWater.Visible = false;
                this.checkPollDataColdWater.Visible = false;
                this.checkPollDataEquipDatabaseParams.Visible = false;
                // The expert option is loaded only when this internal flag is present; otherwise
                // showVdExpertSettings stays false and the checkbox keeps its designer state.
                if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowExpertExportImport")) {
                    this.showVdExpertSettings = true;
                    this.checkReplaceMeasureSchemeById.Checked = this.externalWork.Options.ReplaceMeasureSchemeById;
                }
            }

            // The handlers return early until IsDataLoaded is set at the end of this method, so
            // the state set above reaches the editors only through these explicit calls.
            this.UpdateDateTimeEditors();
            this.UpdateControlsEnabled();
            this.UpdateControlsVisible();
            
            // groupVd is registered with showVdExpertSettings as its flag; the bounds returned by
            // Relocate are what the window height is fitted to.
            ControlLevelMap controlLevelMap = new ControlLevelMap();
            controlLevelMap.StepOfHeight = 6;
            controlLevelMap.Set(this.groupPollData, true, 0);
            controlLevelMap.Set(this.groupRange, true, 1);
            controlLevelMap.Set(this.groupVd, this.showVdExpertSettings, 2);

            Rectangle bounds = controlLevelMap.Relocate();
            // The gap under butOk is kept: with the designer sizes it is 382 - (347 + 23) = 12, so
            // the new height is bounds.Bottom + 23 + 24. Because butOk is anchored to the bottom,
            // this leaves 12 pixels above and below the buttons.
            int height = this.ClientSize.Height - this.butOk.Bounds.Bottom; // low border
            this.ClientSize = new Size(this.ClientSize.Width, bounds.Bottom + this.butOk.Height + (height * 2));

            this.IsDataLoaded = true;
        }

        /// <summary>
        /// Shared by every data-kind checkbox, because changing the selection can change both the
        /// date format accuracy and whether the period controls are enabled.
        /// </summary>
        private void checkPollDataHour_CheckedChanged(object sender, EventArgs e) {
            if (!this.IsDataLoaded) {
                return;
            }
            this.UpdateDateTimeEditors();
            this.UpdateControlsEnabled();
        }

        /// <summary>
        /// Switches between the day-count editors and the date-range editors.
        /// </summary>
        private void comboPollDataDepthType_SelectedIndexChanged(object sender, EventArgs e) {
            if (!this.IsDataLoaded) {
                return;
            }
            this.UpdateControlsVisible();
        }

        private void checkTimeEnd_CheckedChanged(object sender, EventArgs e) {
            if (!this.IsDataLoaded) {
                return;
            }
            this.UpdateControlsEnabled();
        }

        /// <summary>
        /// Wired to both period radios, so it also runs for the radio being unchecked.
        /// </summary>
        private void checkPollDataDefault_CheckedChanged(object sender, EventArgs e) {
            if (!this.IsDataLoaded) {
                return;
            }
            this.UpdateControlsEnabled();
        }

        /// <summary>
        /// With no data kind selected, every control in groupRange, the radios included, is
        /// disabled and the method returns. Otherwise the radios are enabled, and only controls
        /// tagged pollDataProperties follow the period radio.
        /// </summary>
        private void UpdateControlsEnabled() {
            var dataSelection = this.GetSelectedPollDataType();
            if (dataSelection == PollDataTypeEnum.None) {
                Array.ForEach(this.groupRange.Controls.Cast<Control>().ToArray(), c => {
                    if (c.Enabled) {
                        c.Enabled = false;
                    }
                });
                return;
            }

            if (!this.checkPollDataDefault.Enabled) {
                this.checkPollDataDefault.Enabled = true;
            }

            if (!this.checkPollDataSet.Enabled) {
                this.checkPollDataSet.Enabled = true;
            }

            bool enabled = this.checkPollDataSet.Checked;
            Array.ForEach(this.groupRange.Controls.Cast<Control>().Where(c => c.Tag != null && c.Tag.Equals("pollDataProperties")).ToArray(), c => {
                if (c.Enabled != enabled) {
                    c.Enabled = enabled;
                }
            });

            // dateTimeEnd has no pollDataProperties tag, so it is handled here: it is enabled only
            // when the period radio and checkTimeEnd are both checked.
            this.dateTimeEnd.Enabled = enabled && this.checkTimeEnd.Checked;
        }

        /// <summary>
        /// Index 0 shows the day spinner and its label; any other index shows the start date, the
        /// end checkbox and the end date. All of them sit on dateTimeStart's row, with spinDepth
        /// exactly on its spot. With the designer sizes, checkTimeEnd lands at (338,86) and
        /// dateTimeEnd starts 8 pixels after checkTimeEnd's right edge.
        /// </summary>
        private void UpdateControlsVisible() {
            bool depthVisible = this.comboPollDataDepthType.SelectedIndex == 0;

            this.spinDepth.Location = this.dateTimeStart.Location;
            this.labelDepth.Location = new Point(this.spinDepth.Left + this.spinDepth.Width + 8, this.spinDepth.Top + 3);
            this.checkTimeEnd.Location = new Point(this.dateTimeStart.Left + this.dateTimeStart.Width + 8, this.dateTimeStart.Top + 1);
            this.dateTimeEnd.Location = new Point(this.checkTimeEnd.Left + this.checkTimeEnd.Width + 8, this.dateTimeStart.Top);

            this.spinDepth.Visible = depthVisible;
            this.labelDepth.Visible = depthVisible;
            this.dateTimeStart.Visible = !depthVisible;
            this.dateTimeEnd.Visible = !depthVisible;
            this.checkTimeEnd.Visible = !depthVisible;
        }

        /// <summary>
        /// Both date editors get the display format for the accuracy of the checked data kinds,
        /// with Hour passed as the fallback.
        /// </summary>
        private void UpdateDateTimeEditors() {
            PollDataTypeEnum dataSelection = this.GetSelectedPollDataType();
            DateTimeAccuracyLevelEnum accuracyLevel = PollDataCommonHelper.GetPollDataAccuracyMinOrDefault(dataSelection, DateTimeAccuracyLevelEnum.Hour);
            DateTimeAccuracyFormat format = VspGlobal.DateTimeFormats[accuracyLevel];
            VspFormCommonHelper.SetDateTimeFormat(this.dateTimeStart.Properties, format);
            VspFormCommonHelper.SetDateTimeFormat(this.dateTimeEnd.Properties, format);
        }

        /// <summary>
        /// A flag counts only if its checkbox is both enabled and checked. With nothing counted the
        /// result is None, which disables the period controls and makes OK save a null TimeDepth.
        /// </summary>
        private PollDataTypeEnum GetSelectedPollDataType() {
            PollDataTypeEnum dataSelection = PollDataTypeEnum.None;
            if (this.checkPollDataMonth.Enabled && this.checkPollDataMonth.Checked) {
                dataSelection |= PollDataTypeEnum.ArchiveMonth;
            }
            if (this.checkPollDataDay.Enabled && this.checkPollDataDay.Checked) {
                dataSelection |= PollDataTypeEnum.ArchiveDay;
            }
            if (this.checkPollDataHour.Enabled && this.checkPollDataHour.Checked) {
                dataSelection |= PollDataTypeEnum.ArchiveHour;
            }

            if (this.checkPollDataSetParams.Enabled && this.checkPollDataSetParams.Checked) {
                dataSelection |= PollDataTypeEnum.DeviceSetParamsLogged;
            }
            if (this.checkPollDataEquipEvents.Enabled && this.checkPollDataEquipEvents.Checked) {
                dataSelection |= PollDataTypeEnum.DeviceEvents;
            }
            if (this.checkPollDataEquipCustomizing.Enabled && this.checkPollDataEquipCustomizing.Checked) {
                dataSelection |= PollDataTypeEnum.DeviceCustomParams;
            }
            if (this.checkPollDataSetDataColdWater.Enabled && this.checkPollDataSetDataColdWater.Checked) {
                dataSelection |= PollDataTypeEnum.DeviceSetParamsChCurrent;
            }
            if (this.checkPollDataColdWater.Enabled && this.checkPollDataColdWater.Checked) {
                dataSelection |= PollDataTypeEnum.DeviceSetChCurrent;
            }
            if (this.checkPollDataEquipDatabaseParams.Enabled && this.checkPollDataEquipDatabaseParams.Checked) {
                dataSelection |= PollDataTypeEnum.EquipDatabaseParams;
            }
            return dataSelection;
        }

        /// <summary>
        /// Builds a new ExternalWorkOptions instead of editing the existing one, so any property
        /// not set here keeps the new object's own default.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e) {
            ExternalWorkOptions externalWorkOptionsNew = new ExternalWorkOptions();
            externalWorkOptionsNew.Data = GetSelectedPollDataType();
            
            if (externalWorkOptionsNew.Data == PollDataTypeEnum.None) {
                externalWorkOptionsNew.TimeDepth = null;
            } else {
                // This order check runs in the interval view with an end date whenever data is
                // selected, even under the all-time radio; when it fails, the dialog stays open
                // and nothing is assigned.
                if (this.comboPollDataDepthType.SelectedIndex == 1 && this.checkTimeEnd.Checked && this.dateTimeStart.DateTime > this.dateTimeEnd.DateTime) {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, "Время начала периода должно быть меньше времени его окончания.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // Under the all-time radio, TimeDepth is not assigned here.
                if (this.checkPollDataSet.Checked) {
                    if (this.comboPollDataDepthType.SelectedIndex == 0) {
                        // The spinner value becomes whole days; for example, 33 gives a 33-day
                        // TimeSpan.
                        externalWorkOptionsNew.TimeDepth = new PollDataTimeDepth(new TimeSpan((int)this.spinDepth.Value, 0, 0, 0));
                    } else {
                        // The interval bounds are rounded to the accuracy of the flags being
                        // saved; if no end date is checked, the interval is built from the start
                        // alone.
                        DateTimeAccuracyLevelEnum accuracyLevel = PollDataCommonHelper.GetPollDataAccuracyMinOrDefault(externalWorkOptionsNew.Data, DateTimeAccuracyLevelEnum.Hour);
                        if (this.checkTimeEnd.Checked) {
                            externalWorkOptionsNew.TimeDepth = new PollDataTimeInterval(PollDataCommonHelper.GetAccuracyTimeStart(accuracyLevel, this.dateTimeStart.DateTime), PollDataCommonHelper.GetAccuracyTimeEnd(accuracyLevel, this.dateTimeEnd.DateTime));
                        } else {
                            externalWorkOptionsNew.TimeDepth = new PollDataTimeInterval(PollDataCommonHelper.GetAccuracyTimeStart(accuracyLevel, this.dateTimeStart.DateTime));
                        }
                    }
                }
            }

            // If groupVd is not visible, ReplaceMeasureSchemeById keeps the new object's default
            // instead of the loaded value.
            if (this.groupVd.Visible) {
                externalWorkOptionsNew.ReplaceMeasureSchemeById = this.checkReplaceMeasureSchemeById.Checked;
            }

            // The whole Options object is replaced, so the old instance is no longer referenced by
            // this ExternalWork.
            this.externalWork.Options = externalWorkOptionsNew;
            this.Close();
        }
    }
}
