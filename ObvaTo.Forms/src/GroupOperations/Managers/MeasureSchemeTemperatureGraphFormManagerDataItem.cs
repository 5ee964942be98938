/*
 * Holds temperature-graph choices for measure schemes in two plain shapes: a public item bound to
 * one scheme's info, and an internal result carrying a sequence of selected schemes with the same
 * graph, outside temperature and analysis type.
 */
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class MeasureSchemeTemperatureGraphFormManagerDataItem
    {
        public SchemeInfo SchemeInfoData { get; set; }

        public DbTemperatureGraph TemperatureGraph { get; set; }

        public DbTemperatureOutside TemperatureOutside { get; set; }

        public TemperatureGraphAnalysisTypeEnum AnalysisType { get; set; }
    }

    internal class MeasureSchemeTemperatureGraphManagerFormResult
    {
        /// <summary>
        /// Stored as given, so a lazy or null sequence is not checked here.
        /// </summary>
        internal IEnumerable<DbMeasureScheme> SelectedSchemes { get; set; }

        internal DbTemperatureGraph TemperatureGraph { get; set; }

        internal DbTemperatureOutside TemperatureOutside { get; set; }

        internal TemperatureGraphAnalysisTypeEnum AnalysisType { get; set; }
    }
}
