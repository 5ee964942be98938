using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Editor of the parameters of one analysis event kind in VspFromMeasureSchemesAnalysisSetting:
    /// loads the settings of all selected measure schemes, checks the input and writes it into each
    /// setting. The base edits nothing.
    /// </summary>
    public class VspAnalysisSettingBaseControl : VspUserControl
    {
        public virtual void LoadData(IEnumerable<AnalysisSetting> settings)
        {
        }

        public virtual bool ValidateData() => true;

        public virtual void SaveData(AnalysisSetting setting)
        {
        }
    }
}
