/*
 * Edits the archive selection, query range and bit option of an ImportJob passed in through
 * Params.Objects. LoadData finds the job, copies its ErrorLog into the controls, hides controls by
 * data source, then stacks the group boxes and resizes the window. Control event handlers do
 * nothing until IsDataLoaded is set at the end of LoadData, so LoadData applies the enabling,
 * masks and layout itself. OK builds a new ErrorLog from the controls and hands it to the job.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;
using ObvaTo.Data;
using DataSync.Import;
using ExternalModel;

namespace ObvaTo.External
{
    public partial class VspFormExternalDataTreeSettings : ObvaTo.Forms.VspForm
    {
        /// <summary>
        /// The job being edited. It is set by LoadData and read by buttonOk_Click, so OK relies on
        /// LoadData having run first.
        /// </summary>
        ImportJob m_node;
        /// <summary>
        /// Decides whether the options group gets a slot when LoadData lays out the groups.
        /// </summary>
        bool m_showBitsOption = false;

        public VspFormExternalDataTreeSettings()
        {
            InitializeComponent();

            // Align date editors
            var posCorrection = (Size)dateEditStart.Location - (Size)spinEditTimeValue.Location;
            // Moves the spin edit onto the start date editor's position and shifts the unit label
            // by the same offset. With the designer values, start (207,86) minus spin (288,60)
            // gives (-81,26), so the spin edit lands on (207,86) and the label moves from (356,63)
            // to (275,89).
            spinEditTimeValue.Location = Point.Add(spinEditTimeValue.Location, posCorrection);
            labelControlTimeUnit.Location = Point.Add(labelControlTimeUnit.Location, posCorrection);

            // Preset spin edit
            spinEditTimeValue.Value = 30;
                        
            // Preset datetime editors
            dateEditStart.DateTime = DateTime.Now.AddDays(-30);
            dateEditEnd.DateTime = DateTime.Now;
            // Both date editors are bounded to the archive timestamp range.
            dateEditStart.Properties.MinValue = dateEditEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            dateEditStart.Properties.MaxValue = dateEditEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
        }

        public override void LoadData()
        {
            m_node = null;

            // Only objects of exactly type ImportJob match, and if several match, the last one
            // wins.
            foreach (var item in (object[])Params.Objects)
                if (item.GetType() == typeof(ImportJob))
                    m_node = (ImportJob)item;

            // Without a job the dialog cannot be filled, so loading stops with an exception.
            if (m_node == null)
                throw new ArgumentNullException(Strings.TXT_ERR_PRAVA_ZAPISI);

            checkEditArchive1Sec.Checked = m_node.GetErrorLog().GetArchives().Contains(ArchiveTypeEnum.Sec);
            checkEditArchive1Min.Checked = m_node.GetErrorLog().GetArchives().Contains(ArchiveTypeEnum.Min1);
            checkEditArchive30Min.Checked = m_node.GetErrorLog().GetArchives().Contains(ArchiveTypeEnum.Min30);

            // A null time base maps to "All data". Otherwise the period radio is checked, and the
            // time base type selects combo entry 0 or 1.
            if (m_node.GetErrorLog().GetTimeBase() == null)
                checkEditQueryAll.Checked = true;
            else
            {
                checkEditUseQueryPeriod.Checked = true;

                if (m_node.GetErrorLog().GetTimeBase().Type == PollDataTimeTypeEnum.OnDepth)
                {
                    // Only whole days of Depth are shown, so a depth of 36 hours appears as 1.
                    spinEditTimeValue.Value = ((PollDataTimeDepth)m_node.GetErrorLog().GetTimeBase()).Depth.Days;
                    comboBoxEditTimeRangeType.SelectedIndex = 0;
                }
                else
                {
                    var range = (PollDataTimeInterval)m_node.GetErrorLog().GetTimeBase();
                    dateEditStart.DateTime = range.TimeStart;
                    // With no TimeEnd, the "to" box stays unchecked and dateEditEnd keeps its
                    // preset of now.
                    if (range.TimeEnd.HasValue)
                    {
                        dateEditEnd.DateTime = range.TimeEnd.Value;
                        checkEditUseTimeEnd.Checked = true;
                    }

                    comboBoxEditTimeRangeType.SelectedIndex = 1;
                }
            }

            if (m_node.ExternalData.GetSource() is ExternalSettingsImporter)
                checkEditArchive30Min.Visible = false;
            if (m_node.ExternalData.GetSource() is DispatcherConnection)
            {
                checkEditArchive30Min.Visible = false;

                // The bits option is offered only for dispatcher sources and only when the
                // registry internal flags contain "EnableRam5".
                if (VspGlobal.RegistrySettings.InternalFlags.Contains("EnableRam5"))
                {
                    m_showBitsOption = true;
                    checkEditAllBits.Checked = m_node.GetErrorLog().GetAllBits();
                }
            }

            // These calls are needed here because the handlers ignored every change made above
            // while IsDataLoaded was still false.
            ResetControls();
            ArchiveTypeChanged();
            ArchiveTimeTypeChanged();

            // The groups are stacked as levels 0, 1 and 2, and the options group is included only
            // when the bits option is shown.
            var map = new ControlLevelMap() { StepOfHeight = 6 };
            map.Set(groupControl1, true, 0);
            map.Set(groupControl2, true, 1);
            map.Set(groupControlOptions, m_showBitsOption, 2);

            var result = map.Relocate();

            // Keeps the original gap below OK for the new height. With 319 high and OK ending at
            // 307, the gap is 12, so a layout bottom of 198 gives 198 + 23 + 24 = 245.
            var deltaButtonPos = ClientSize.Height - buttonOk.Bounds.Bottom;
            ClientSize = new Size(ClientSize.Width, result.Bottom + buttonOk.Height + deltaButtonPos * 2);

            // From here on, control events re-evaluate the dialog.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Changing an archive checkbox can change both the date mask and whether the query range
        /// is usable.
        /// </summary>
        private void checkEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                ResetControls();
                ArchiveTypeChanged();
            }
        }

        private void comboBoxEditTimeRangeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
                ArchiveTimeTypeChanged();
        }

        /// <summary>
        /// The "to" box only affects whether dateEditEnd is enabled.
        /// </summary>
        private void checkEdit3_CheckedChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
                ArchiveTypeChanged();
        }

        private void checkEditQueryMode_CheckedChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
                ArchiveTypeChanged();
        }

        /// <summary>
        /// With no enabled, checked archive, every control in the query range group is disabled.
        /// Otherwise both radios are enabled, the tagged controls follow the period radio, and the
        /// end date also needs "to" to be checked.
        /// </summary>
        private void ArchiveTypeChanged()
        {
            var newType = GetSelectedArchived();
            if (newType == PollDataTypeEnum.None)
            {
                foreach (Control ctrl in groupControl2.Controls.Cast<Control>().ToArray())
                    if (ctrl.Enabled)
                        ctrl.Enabled = false;
                return;
            }

            if (!checkEditQueryAll.Enabled)
                checkEditQueryAll.Enabled = true;

            if (!checkEditUseQueryPeriod.Enabled)
                checkEditUseQueryPeriod.Enabled = true;

            var state = checkEditUseQueryPeriod.Checked;
            foreach (Control ctrl in groupControl2.Controls.Cast<Control>().Where(p => p.Tag != null && p.Tag.Equals("TimeRangeType")).ToArray())
                if (ctrl.Enabled != state)
                    ctrl.Enabled = state;

            dateEditEnd.Enabled = state && checkEditUseTimeEnd.Checked;
        }

        void ArchiveTimeTypeChanged()
        {
            // Entry 0 ("Last") shows the day count. Any other entry shows the start date, the "to"
            // box and the end date, placed left to right after dateEditStart with 8-pixel gaps.
            var state = comboBoxEditTimeRangeType.SelectedIndex == 0;

            spinEditTimeValue.Location = dateEditStart.Location;
            labelControlTimeUnit.Location = new Point(spinEditTimeValue.Left + spinEditTimeValue.Width + 8, spinEditTimeValue.Top + 3);
            checkEditUseTimeEnd.Location = new Point(dateEditStart.Left + dateEditStart.Width + 8, dateEditStart.Top+1);
            dateEditEnd.Location = new Point(checkEditUseTimeEnd.Left + checkEditUseTimeEnd.Width + 8, dateEditStart.Top);

            spinEditTimeValue.Visible = state;
            labelControlTimeUnit.Visible = state;
            dateEditStart.Visible = !state;
            dateEditEnd.Visible = !state;
            checkEditUseTimeEnd.Visible = !state;
        }

        /// <summary>
        /// Both date editors get the edit and display mask of the archive type that ArchiveHelper
        /// returns for the selected set. None falls back to Sec, so the mask stays defined when
        /// nothing is selected.
        /// </summary>
        private void ResetControls()
        {
            var type = GetSelectedArchived();
            var max = ArchiveHelper.GetArchiveTypeMin(type);
            if (max == ArchiveTypeEnum.None)
                max = ArchiveTypeEnum.Sec;

            var temp = ArchiveTimeSpan.FromArchiveType(max);
            string mask = temp.GetEditMask();

            dateEditStart.Properties.BeginUpdate();
            dateEditStart.Properties.DisplayFormat.FormatString = mask;
            dateEditStart.Properties.EditMask = mask;
            dateEditStart.Properties.EndUpdate();

            dateEditEnd.Properties.BeginUpdate();
            dateEditEnd.Properties.DisplayFormat.FormatString = mask;
            dateEditEnd.Properties.EditMask = mask;
            dateEditEnd.Properties.EndUpdate();
        }

        /// <summary>
        /// Combines flags from checkboxes that are both enabled and checked. For example, 1 minute
        /// and 30 minutes checked give Min30 | Min1.
        /// </summary>
        private PollDataTypeEnum GetSelectedArchived()
        {
            PollDataTypeEnum result = PollDataTypeEnum.None;

            if (checkEditArchive30Min.Enabled && checkEditArchive30Min.Checked)
                result |= PollDataTypeEnum.Min30;

            if (checkEditArchive1Min.Enabled && checkEditArchive1Min.Checked)
                result |= PollDataTypeEnum.Min1;

            if (checkEditArchive1Sec.Enabled && checkEditArchive1Sec.Checked)
                result |= PollDataTypeEnum.Sec;

            return result;
        }

        /// <summary>
        /// Builds a fresh ErrorLog rather than editing the existing one. With no archives, the time
        /// base is set to null.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            ErrorLog opts = new ErrorLog();

            if (checkEditArchive1Sec.Checked)
                opts.GetArchives().Add(ArchiveTypeEnum.Sec);

            if (checkEditArchive1Min.Checked)
                opts.GetArchives().Add(ArchiveTypeEnum.Min1);

            if (checkEditArchive30Min.Checked)
                opts.GetArchives().Add(ArchiveTypeEnum.Min30);

            if (opts.GetArchives().Count == 0)
                opts.SetTimeBase(null);
            else
            {
                // An interval whose start is after its end shows a message and returns without
                // saving, so the dialog stays open.
                if (comboBoxEditTimeRangeType.SelectedIndex == 1 && checkEditUseTimeEnd.Checked && dateEditStart.DateTime > dateEditEnd.DateTime)
                {
                    XtraMessageBox.Show(this, Strings.TXT_OSHIBKA_DIAPAZONA, Forms.VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (checkEditUseQueryPeriod.Checked)
                {
                    if (comboBoxEditTimeRangeType.SelectedIndex == 0)
                        opts.SetTimeBase(new PollDataTimeDepth(new TimeSpan((int)spinEditTimeValue.Value, 0, 0, 0)));

                    else if (checkEditUseTimeEnd.Checked)
                        opts.SetTimeBase(new PollDataTimeInterval(dateEditStart.DateTime, dateEditEnd.DateTime));
                    else
                        opts.SetTimeBase(new PollDataTimeInterval(dateEditStart.DateTime));
                }
            }

            // AllBits is written only while the options group is visible.
            if (groupControlOptions.Visible)
                opts.SetAllBits(checkEditAllBits.Checked);

            // Replaces the job's ErrorLog and closes the dialog.
            m_node.SetErrorLog(opts);
            Close();
        }
    }
}
