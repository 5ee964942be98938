/*
 * Edits a report start (month, day, hour) that either follows the system period or belongs to the
 * object. LoadData keeps both property sets and checks the box when the object has no own time.
 * UpdateEditors runs on load and on every check change: it fills the spinners and disables them
 * while the system period is used. ValidateData rejects days the month lacks, and SaveData writes
 * null or a new ContractTimeInfo built from the spinners.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Report period (contract time) of a device or of a group of objects: either the system's
    /// (check "as in the common settings") or its own start month, day and hour.
    /// </summary>
    public class VspReportPeriodControl : VspUserControl
    {
        private readonly CheckEdit checkUseSystem = new CheckEdit();
        private readonly SpinEdit spinMonth = new SpinEdit();
        private readonly SpinEdit spinDay = new SpinEdit();
        private readonly SpinEdit spinHour = new SpinEdit();
        private IReportPeriodProperties systemProperties;
        private IReportPeriodProperties properties;

        public VspReportPeriodControl()
        {
            checkUseSystem.Properties.Caption = "Как в общих настройках";
            checkUseSystem.Location = new Point(8, 8);
            checkUseSystem.Width = 300;
            Controls.Add(checkUseSystem);
            int y = 36;
            // Ranges are month 1–12, day 1–31 and hour 0–23. Rows start at y 36 and step 28, so y
            // ends at 120 and the height becomes 128.
            foreach (var (caption, spin, min, max) in new[] { ("Месяц начала:", spinMonth, 1, 12), ("День начала:", spinDay, 1, 31), ("Час начала:", spinHour, 0, 23) })
            {
                Controls.Add(new LabelControl { Text = caption, Location = new Point(24, y + 3) });
                spin.Location = new Point(160, y);
                spin.Width = 80;
                spin.Properties.IsFloatValue = false;
                spin.Properties.MinValue = min;
                spin.Properties.MaxValue = max;
                Controls.Add(spin);
                y += 28;
            }
            Height = y + 8;
            checkUseSystem.CheckedChanged += (s, e) => UpdateEditors();
        }

        /// <summary>Shows the object's own period, or the system one when it has none.</summary>
        public void LoadData(IReportPeriodProperties systemProperties, IReportPeriodProperties properties)
        {
            this.systemProperties = systemProperties;
            this.properties = properties;
            // Null properties also check the box, so the system period is shown.
            checkUseSystem.Checked = properties?.ContractTime == null;
            UpdateEditors();
            IsDataLoaded = true;
        }

        private void UpdateEditors()
        {
            // When unchecked, the object's time is shown, falling back to the system time and then
            // to Default.
            var time = (checkUseSystem.Checked ? systemProperties?.ContractTime : properties?.ContractTime ?? systemProperties?.ContractTime) ?? ContractTimeInfo.Default;
            spinMonth.Value = time.Month;
            spinDay.Value = time.Day;
            // The cast truncates, so 7.5 hours shows as 7.
            spinHour.Value = (int)time.TimeSpan.TotalHours;
            spinMonth.Enabled = spinDay.Enabled = spinHour.Enabled = !checkUseSystem.Checked;
        }

        public ValidateDataResult ValidateData()
        {
            // 2001 is not a leap year, so February allows 28 days and day 29 is rejected.
            if (!checkUseSystem.Checked && spinDay.Value > DateTime.DaysInMonth(2001, (int)spinMonth.Value))
                return new ValidateDataResult(spinDay, "Такого дня нет в выбранном месяце.", MessageBoxIcon.Warning);
            return new ValidateDataResult(true);
        }

        /// <summary>Writes the choice into the object's properties (null: the system period); false when no properties were loaded.</summary>
        public bool SaveData()
        {
            if (properties == null)
                return false;
            // The hour is saved as a whole-hour TimeSpan.
            properties.ContractTime = checkUseSystem.Checked ? null : new ContractTimeInfo((int)spinMonth.Value, (int)spinDay.Value, TimeSpan.FromHours((int)spinHour.Value));
            return true;
        }
    }
}
