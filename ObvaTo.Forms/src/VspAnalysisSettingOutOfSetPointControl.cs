/*
 * Edits the low bound, high bound and measure unit of out-of-set-point analysis settings through
 * the designer's two spin editors and unit combo. LoadData fills the editors from the settings of
 * this type and shows a value only when all of them agree. ValidateData checks the entered values,
 * and SaveData writes them back into one setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspAnalysisSettingOutOfSetPointControl : VspAnalysisSettingBaseControl
    {
        public VspAnalysisSettingOutOfSetPointControl()
        {
            this.InitializeComponent();
            // InitializeComponent sets both spin editors to 1, so clearing them here starts them
            // empty; SaveData stores an empty editor as a missing bound.
            this.spinLo.EditValue = null;
            this.spinHi.EditValue = null;
        }

        public override void LoadData(IEnumerable<AnalysisSetting> settings)
        {
            IEnumerable<AnalysisSettingOutOfSetPoint> sets = settings.OfType<AnalysisSettingOutOfSetPoint>();

            // When no setting of this type is passed, the editors keep their empty state.
            if (sets.Count() > 0)
            {
                if (sets.First().SchemeParam.CommonParam.UnitGroup != null)
                {
                    // Units come only from the first setting's unit group, sorted by name; each
                    // item shows the unit's name, carries the unit object as its value and has no
                    // image.
                    sets.First().SchemeParam.CommonParam.UnitGroup.MeasureUnits.OrderBy(c => c.Name).ForEach(it =>
                    {
                        this.comboMU.Properties.Items.Add(it.Name, it, -1);
                    });
                }

                // Each field is reduced to its distinct values; e.g. Lo of 5 and 5 gives one value
                // and shows 5, while 5 and 7 gives two and leaves the editor empty.
                decimal?[] ls = sets.Select(it => it.Value.Lo == null ? (decimal?) null : (decimal?) it.Value.Lo).Distinct().ToArray();
                decimal?[] hs = sets.Select(it => it.Value.Hi == null ? (decimal?)null : (decimal?)it.Value.Hi).Distinct().ToArray();
                MeasureUnitInfo[] mus = sets.Select(it => it.Value.MeasureUnit).Distinct().ToArray();

                if (ls.Length == 1)
                {
                    this.spinLo.EditValue = ls[0];
                }

                if (hs.Length == 1)
                {
                    this.spinHi.EditValue = hs[0];
                }

                if (mus.Length == 1)
                {
                    this.comboMU.EditValue = mus[0];
                }
            }
        }

        /// <summary>
        /// Checks stop at the first failure, focusing that editor and showing a warning.
        /// </summary>
        public override bool ValidateData()
        {
            decimal? lo = (decimal?)this.spinLo.EditValue;
            decimal? hi = (decimal?)this.spinHi.EditValue;

            if (lo == null && hi == null)
            {
                this.spinLo.Focus();

                XtraMessageBox.Show(this, "Необходимо задать минимальное или максимальное значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            if (this.comboMU.EditValue == null)
            {
                this.comboMU.Focus();

                XtraMessageBox.Show(this, "Необходимо задать единицу измерения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            // Bounds are compared only when both are set, so a single bound is accepted.
            if ((lo > hi) && (lo != null && hi != null))
            {
                this.spinLo.Focus();

                XtraMessageBox.Show(this, "Минимальное значение для параметра не может быть больше максимального.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }

        public override void SaveData(AnalysisSetting setting)
        {
            AnalysisSettingOutOfSetPoint settingOutOfBase = setting as AnalysisSettingOutOfSetPoint;

            if (settingOutOfBase != null)
            {
                // Settings of other types are left unchanged.
                settingOutOfBase.Value.Lo = (double?)(decimal?)this.spinLo.EditValue;
                settingOutOfBase.Value.Hi = (double?)(decimal?)this.spinHi.EditValue;
                settingOutOfBase.Value.MeasureUnit = (MeasureUnitInfo)this.comboMU.EditValue;
            }
        }
    }
}
