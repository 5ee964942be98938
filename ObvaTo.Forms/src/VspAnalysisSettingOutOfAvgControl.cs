/*
 * Edits the threshold and averaging period of one or more AnalysisSettingOutOfAvg objects at once.
 * LoadData fills an editor only when all the given settings agree on that value. ValidateData then
 * requires both editors to be filled, and SaveData writes the same two values into each setting it
 * is handed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Parameters of the "deviation from the average" analysis (AnalysisSettingOutOfAvg): the
    /// threshold in percent and the averaging period in days. A field stays empty when the selected
    /// schemes disagree on it.
    /// </summary>
    public class VspAnalysisSettingOutOfAvgControl : VspAnalysisSettingBaseControl
    {
        private readonly SpinEdit spinSetPoint = new SpinEdit();
        private readonly SpinEdit spinCount = new SpinEdit();

        /// <summary>
        /// Both editors start null, which ValidateData treats as not set. The threshold accepts
        /// fractional values from 0 to 100, and the period accepts whole days from 1 to 366.
        /// </summary>
        public VspAnalysisSettingOutOfAvgControl()
        {
            Controls.Add(new LabelControl { Text = "Порог, %:", Location = new Point(8, 11) });
            spinSetPoint.Location = new Point(160, 8);
            spinSetPoint.Width = 100;
            spinSetPoint.Properties.MinValue = 0;
            spinSetPoint.Properties.MaxValue = 100;
            Controls.Add(spinSetPoint);
            Controls.Add(new LabelControl { Text = "Период усреднения, дн.:", Location = new Point(8, 39) });
            spinCount.Location = new Point(160, 36);
            spinCount.Width = 100;
            spinCount.Properties.IsFloatValue = false;
            spinCount.Properties.MinValue = 1;
            spinCount.Properties.MaxValue = 366;
            Controls.Add(spinCount);
            Height = 64;
            spinSetPoint.EditValue = null;
            spinCount.EditValue = null;
        }

        /// <summary>
        /// OfType skips settings of other types. For example, thresholds 5, 5 and 7 give two
        /// distinct values, so the threshold box keeps its current value (null after construction),
        /// while counts of 30, 30 and 30 put 30 in the period box.
        /// </summary>
        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            var items = settings.OfType<AnalysisSettingOutOfAvg>().ToArray();
            // Thresholds are converted to decimal, the type SpinEdit holds, before Distinct
            // compares them.
            var setPoints = items.Select(it => (decimal)it.SetPoint).Distinct().ToArray();
            var counts = items.Select(it => it.Count).Distinct().ToArray();
            if (setPoints.Length == 1)
                spinSetPoint.EditValue = setPoints[0];
            if (counts.Length == 1)
                spinCount.EditValue = (decimal)counts[0];
        }

        public override bool ValidateData()
        {
            if (spinSetPoint.EditValue == null)
            {
                spinSetPoint.Focus();
                XtraMessageBox.Show(this, "Необходимо задать порог.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (spinCount.EditValue == null)
            {
                spinCount.Focus();
                XtraMessageBox.Show(this, "Необходимо задать период усреднения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Settings of other types are left untouched. Both values are read back through decimal,
        /// the type SpinEdit stores, and the period is then converted to int.
        /// </summary>
        public override void SaveData(AnalysisSetting setting)
        {
            if (setting is AnalysisSettingOutOfAvg outOfAvg)
            {
                outOfAvg.SetPoint = (double)(decimal)spinSetPoint.EditValue;
                outOfAvg.Count = (int)(decimal)spinCount.EditValue;
            }
        }
    }
}
