/*
 * Shows and edits one device's poll settings on a form page that is laid out in code. LoadData
 * fills the controls from a PollDataProperties object, falling back to the system's settings.
 * ValidateData checks the controls, and SaveData writes them back into the same object that
 * LoadData received, so LoadData must run first. The data list offers only the single-flag kinds
 * that the device type allows, and SaveData ORs the checked kinds back into one flags value.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Poll settings of a device (page "Опрос" of VspFormEquip): own poll data settings or the
    /// system's, the data kinds to poll (those the device type allows), the archive depth, and the
    /// poll control and auto call switches. Edits the PollDataProperties given to LoadData.
    /// </summary>
    public class VspPollDataControl : VspUserControl
    {
        private readonly CheckEdit checkPollData = new CheckEdit();
        private readonly CheckedListBoxControl listData = new CheckedListBoxControl();
        private readonly SpinEdit spinDepth = new SpinEdit();
        private readonly CheckEdit checkControl = new CheckEdit();
        private readonly CheckEdit checkAutoRequest = new CheckEdit();
        private PollDataProperties properties;
        private PollDataProperties defaults;

        /// <summary>Type of the device; limits the data kinds offered.</summary>
        public EquipTypeInfo EquipType { get; set; }

        public VspPollDataControl()
        {
            checkPollData.Properties.Caption = "Собственные настройки опроса";
            checkPollData.Location = new Point(8, 8);
            checkPollData.Width = 400;
            Controls.Add(checkPollData);
            Controls.Add(new LabelControl { Text = "Опрашиваемые данные:", Location = new Point(24, 38) });
            listData.Location = new Point(24, 56);
            listData.Size = new Size(380, 140);
            Controls.Add(listData);
            Controls.Add(new LabelControl { Text = "Глубина опроса архивов, сут.:", Location = new Point(24, 207) });
            spinDepth.Location = new Point(240, 204);
            spinDepth.Width = 80;
            spinDepth.Properties.IsFloatValue = false;
            spinDepth.Properties.MinValue = 1;
            spinDepth.Properties.MaxValue = 3660;
            Controls.Add(spinDepth);
            checkControl.Properties.Caption = "Контроль опроса";
            checkControl.Location = new Point(8, 236);
            checkControl.Width = 400;
            Controls.Add(checkControl);
            checkAutoRequest.Properties.Caption = "Автовызов";
            checkAutoRequest.Location = new Point(8, 262);
            checkAutoRequest.Width = 400;
            Controls.Add(checkAutoRequest);
            Height = 292;
            // Only the data list and the depth spin follow the own-settings check box. The poll
            // control and auto call boxes stay enabled either way.
            checkPollData.CheckedChanged += (s, e) => listData.Enabled = spinDepth.Enabled = checkPollData.Checked;
        }

        /// <param name="properties">The device's settings, changed by SaveData.</param>
        /// <param name="equip">The device (unused when null: new device).</param>
        /// <param name="defaults">The system's settings, shown while the own ones are off.</param>
        public void LoadData(PollDataProperties properties, DbEquip equip, PollDataProperties defaults)
        {
            this.properties = properties;
            this.defaults = defaults;
            // The shown data comes from the first source available: the device's own settings if
            // they are enabled and set, then the system's settings, then a fresh default. For
            // example, with own settings off and a defaults object given, the system's kinds and
            // depth are shown.
            var data = (properties.PollData.Enabled ? properties.PollData.Properties : null) ?? defaults?.PollData.Properties ?? new PollDataProperties.DataProperties();
            // A device type that allows None, or no device type at all, places no limit, so every
            // described single kind is offered.
            var allowed = EquipType?.GetAllowPollData() ?? PollDataTypeEnum.None;
            listData.Items.Clear();
            foreach (PollDataTypeEnum kind in Enum.GetValues(typeof(PollDataTypeEnum)))
            {
                // This skips None, combined values such as 6 (flags 2 and 4), and kinds that the
                // device type does not allow.
                if (kind == PollDataTypeEnum.None || !IsSingleFlag(kind) || (allowed != PollDataTypeEnum.None && !allowed.HasFlag(kind)))
                    continue;
                var description = VspCommonHelper.GetDescription(kind);
                if (description == kind.ToString())
                    continue;
                // Each item keeps the enum kind as its Value, and SaveData casts that Value back
                // and ORs the items together.
                listData.Items.Add(new CheckedListBoxItem(kind, description, data.Data.HasFlag(kind) ? CheckState.Checked : CheckState.Unchecked));
            }
            // The depth is shown in whole days, at least 1. A stored 0.5 days shows as 1. Any
            // depth that is not a PollDataTimeDepth, or no depth at all, shows 33.
            spinDepth.Value = data.ArchiveDepth is PollDataTimeDepth depth ? (decimal)Math.Max(1, depth.Depth.TotalDays) : 33;
            checkPollData.Checked = properties.PollData.Enabled;
            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // enabled state is also set here directly.
            listData.Enabled = spinDepth.Enabled = checkPollData.Checked;
            checkControl.Checked = properties.Control.Enabled;
            checkAutoRequest.Checked = properties.AutoRequest.Enabled;
            IsDataLoaded = true;
        }

        private static bool IsSingleFlag(PollDataTypeEnum kind)
        {
            var value = Convert.ToUInt64(kind);
            // This is a power-of-two test. For 4, 4 & 3 is 0, so it passes. For 6, 6 & 5 is 4, so
            // it fails.
            return value != 0 && (value & (value - 1)) == 0;
        }

        public ValidateDataResult ValidateData()
        {
            // A non-empty selection is required only while own settings are on.
            if (checkPollData.Checked && !listData.Items.Any(it => it.CheckState == CheckState.Checked))
                return new ValidateDataResult(listData, "Необходимо выбрать опрашиваемые данные.", MessageBoxIcon.Warning);
            return new ValidateDataResult(true);
        }

        public void SaveData()
        {
            // SaveData does nothing before LoadData has supplied an object.
            if (properties == null)
                return;
            properties.PollData.Enabled = checkPollData.Checked;
            if (checkPollData.Checked)
            {
                // The existing Properties object is reused when there is one, so any fields of it
                // that this page does not touch are kept.
                var data = properties.PollData.Properties ?? new PollDataProperties.DataProperties();
                // For example, checked kinds 1 and 4 give 5. With nothing checked the result is
                // None, which ValidateData rejects.
                data.Data = listData.Items.Where(it => it.CheckState == CheckState.Checked)
                    .Aggregate(PollDataTypeEnum.None, (sum, it) => sum | (PollDataTypeEnum)it.Value);
                data.ArchiveDepth = new PollDataTimeDepth(TimeSpan.FromDays((double)spinDepth.Value));
                properties.PollData.Properties = data;
            }
            properties.Control.Enabled = checkControl.Checked;
            properties.AutoRequest.Enabled = checkAutoRequest.Checked;
        }
    }
}
