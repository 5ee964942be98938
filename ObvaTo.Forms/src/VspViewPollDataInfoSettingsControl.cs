/*
 * Edits how far back collected poll data is shown, either as a depth in days or as a date interval
 * with an optional end, for the system-wide settings or for an override object. LoadData must be
 * called first: it stores both settings objects, fills the editors from the override when it
 * carries a view and from the system settings otherwise, then lays out and enables the controls
 * and sets IsDataLoaded. The combo and check boxes re-run the visibility and enabled logic as the
 * user edits. SaveData validates, builds a new view from the editors and writes it into the
 * override, or into the system settings when there is no override.
 */
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspViewPollDataInfoSettingsControl : VspUserControl
    {
        /// <summary>
        /// System-wide settings; SaveData writes to them only when no override object was given.
        /// </summary>
        private SystemPropertiesViewPollDataInfo propertiesSystem;

        /// <summary>
        /// Null means the control edits the system settings directly and the "use system
        /// parameters" box is hidden; otherwise a null view on this object means the system values
        /// apply.
        /// </summary>
        private IPollDataInfoViewProperties propertiesOverride;

        public VspViewPollDataInfoSettingsControl()
        {
            InitializeComponent();

            // The designer places the day spinner at (251,27) and the start date editor at
            // (265,53). The offset (14,26) moves the spinner and its "дн." label onto the date
            // editor's spot, so the two modes share one position and are switched only by
            // visibility.
            var delta = (Size)depthDateStart.Location - (Size)spinPollDataDepth.Location;

            spinPollDataDepth.Location = Point.Add(spinPollDataDepth.Location, delta);
            labelControl1.Location = Point.Add(labelControl1.Location, delta);

            // Defaults of 33 days and a start 33 days before today make both modes show the same
            // range until LoadData overwrites them.
            spinPollDataDepth.Value = 33;

            depthDateStart.DateTime = DateTime.Today.AddDays(-33);
            depthDateStart.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            depthDateStart.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
            VspFormCommonHelper.SetDateTimeFormat(depthDateStart.Properties, DateTimeAccuracyLevelEnum.Second);

            depthDateEnd.DateTime = DateTime.Today;
            depthDateEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            depthDateEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
            VspFormCommonHelper.SetDateTimeFormat(depthDateEnd.Properties, DateTimeAccuracyLevelEnum.Second);
        }

        public void LoadData(SystemPropertiesViewPollDataInfo systemProperties, IPollDataInfoViewProperties overrideProperties)
        {
            propertiesSystem = systemProperties;
            propertiesOverride = overrideProperties;

            IPollDataInfoViewProperties pdiSource;
            // With an override, the check box is offered; a null view on the override means the
            // system values are shown, and they are greyed out because the box is checked.
            if (propertiesOverride != null)
            {
                checkSystem.Visible = true;

                if (propertiesOverride.PollDataInfoView != null)
                {
                    checkSystem.Checked = false;
                    pdiSource = propertiesOverride;
                }
                else
                {
                    checkSystem.Checked = true;
                    pdiSource = propertiesSystem;
                }
            }
            else
            {
                checkSystem.Visible = false;
                checkSystem.Checked = true;

                pdiSource = propertiesSystem;
            }

            // Any type other than OnDepth is read as an interval; the end check box and end date
            // are set only when the interval has an end.
            if (pdiSource.PollDataInfoView.Depth.Type == PollDataTimeTypeEnum.OnDepth)
            {
                comboPollDataDepthType.SelectedIndex = 0;
                spinPollDataDepth.Value = (pdiSource.PollDataInfoView.Depth as PollDataTimeDepth).Depth.Days;
            }
            else
            {
                comboPollDataDepthType.SelectedIndex = 1;

                depthDateStart.DateTime = (pdiSource.PollDataInfoView.Depth as PollDataTimeInterval).TimeStart;

                if ((pdiSource.PollDataInfoView.Depth as PollDataTimeInterval).TimeEnd != null)
                {
                    depthCheckEnd.Checked = true;
                    depthDateEnd.DateTime = (pdiSource.PollDataInfoView.Depth as PollDataTimeInterval).TimeEnd.Value;
                }
            }

            // Called directly because setting SelectedIndex above fires the combo handler while
            // IsDataLoaded is still false on the first load, and the handler then does nothing.
            UpdateControlsVisible();
            UpdateControlsEnabled();

            IsDataLoaded = true;
        }

        private void comboPollDataDepthType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                UpdateControlsVisible();
            }
        }

        private void UpdateControlsVisible()
        {
            bool comboPollDataDepthType_indexZero = comboPollDataDepthType.SelectedIndex == 0;

            spinPollDataDepth.Visible = comboPollDataDepthType_indexZero;
            labelControl1.Visible = comboPollDataDepthType_indexZero;
            depthDateStart.Visible = !comboPollDataDepthType_indexZero;
            depthCheckEnd.Visible = !comboPollDataDepthType_indexZero;
            depthDateEnd.Visible = !comboPollDataDepthType_indexZero;

            int yUnitLine;

            // With the check box shown, the range row sits 29 pixels below it (27 + 29 = 56, the
            // designer position). Without it, the row moves up into the check box's place. Editors
            // go 3 pixels above the label top so their text lines up with it.
            if (propertiesOverride != null)
            {
                checkSystem.Visible = true;

                labelPollDataStart.Top = labelControl1.Top = checkSystem.Top + 29;

                var unitsLine = new Control[] { comboPollDataDepthType, depthDateStart, depthCheckEnd, depthDateEnd, spinPollDataDepth };

                foreach (var control in unitsLine)
                {
                    control.Top = yUnitLine = labelPollDataStart.Top - 3;
                }
            }
            else
            {
                checkSystem.Visible = false;
                labelPollDataStart.Top = labelControl1.Top = checkSystem.Top;

                var unitsLine = new Control[] { comboPollDataDepthType, depthDateStart, depthCheckEnd, depthDateEnd, spinPollDataDepth };

                foreach (var control in unitsLine)
                {
                    control.Top = yUnitLine = labelPollDataStart.Top - 3;
                }
            }

            // Height follows the range label's bottom plus 7 pixels and twice the vertical margin,
            // so hiding the check box also shrinks the control by the row it freed.
            if (AutoSize)
            {
                ClientSize = new Size(ClientSize.Width,
                    labelPollDataStart.Bottom + 7 + Margin.Vertical * 2);
            }
        }

        private void SetEnabled(IEnumerable<Control> controls, bool enabled)
        {
            foreach (var control in controls)
            {
                control.Enabled = enabled;
            }
        }

        private void UpdateControlsEnabled()
        {
            var allChildControls = VspFormCommonHelper.GetAllChildControls(this);

            // Only controls tagged "properties" are switched here. The end date editor has an
            // empty tag and is handled on the next line, after its check box has its new state.
            SetEnabled(allChildControls.Where(c => c.Tag != null && c.Tag.Equals("properties")), propertiesOverride == null || !checkSystem.Checked);

            // Reads depthCheckEnd.Enabled as just set, so the end date stays disabled both while
            // system values are in use and while no end is wanted.
            depthDateEnd.Enabled = depthCheckEnd.Enabled && depthCheckEnd.Checked;
        }

        /// <summary>
        /// Both check boxes are wired to this handler, so ticking the end box also re-runs the
        /// enabled logic.
        /// </summary>
        private void checkSystem_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsEnabled();
        }

        private PollDataInfoViewProperties GetPollDataInfoView()
        {
            PollDataTimeBase pollDataTimeDepth;

            if (comboPollDataDepthType.SelectedIndex == 0)
            {
                // The spinner is integral in 1..999, so the depth is a whole number of days; for
                // example, 33 gives a 33-day TimeSpan.
                pollDataTimeDepth = new PollDataTimeDepth(new TimeSpan((Int32)spinPollDataDepth.Value, 0, 0, 0));
            }
            else
            {
                if (depthCheckEnd.Checked)
                {
                    // Both bounds are stored with the time of day as entered.
                    pollDataTimeDepth = new PollDataTimeInterval(depthDateStart.DateTime, depthDateEnd.DateTime);
                }
                else
                {
                    pollDataTimeDepth = new PollDataTimeInterval(depthDateStart.DateTime);
                }
            }

            return new PollDataInfoViewProperties(pollDataTimeDepth);
        }

        internal ValidateDataResult ValidateData()
        {
            // Only an interval with an end can be inconsistent; an end equal to the start passes.
            if (comboPollDataDepthType.SelectedIndex == 1 && depthCheckEnd.Checked)
            {
                if (depthDateEnd.DateTime < depthDateStart.DateTime)
                {
                    return new ValidateDataResult(
                        "Дата окончания не может быть меньше даты начала.",
                        MessageBoxIcon.Warning);
                }
            }

            return new ValidateDataResult(true);
        }

        internal bool SaveData()
        {
            // The validation message is not used here; only the flag decides whether anything is
            // written.
            if (!ValidateData().IsValid)
            {
                return false;
            }

            if (propertiesOverride != null)
            {
                if (!checkSystem.Checked)
                {
                    propertiesOverride.PollDataInfoView = GetPollDataInfoView();
                }
                else
                {
                    // Null on the override makes the system values apply, matching how LoadData
                    // reads it.
                    propertiesOverride.PollDataInfoView = null;
                }
            }
            else
            {
                propertiesSystem.PollDataInfoView = GetPollDataInfoView();
            }

            return true;
        }
    }
}
