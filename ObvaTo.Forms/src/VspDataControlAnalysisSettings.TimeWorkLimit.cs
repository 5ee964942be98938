/*
 * Recomputes the run-time spinner's maximum as 24 hours expressed in whichever unit the unit combo
 * now holds.
 */
using DevExpress.XtraEditors;
using System;
using System.Text;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public partial class VspDataControlAnalysisSettings : VspUserControl
    {
        private void comboTimeWorkMU_EditValueChanged(object sender, EventArgs e)
        {
            var mu = comboTimeWorkMU.EditValue as Data.MeasureUnitInfo;
            // A cleared combo keeps the previous maximum.
            if (mu != null)
            {
                spinTimeWork.Properties.MaxValue = (decimal)Data.MeasureUnitHelper.Convert(24, Data.MeasureUnitTypeEnum.Hour, mu.Type);
            }
        }
    }

}
