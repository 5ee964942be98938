/*
 * Plain data carriers: one class holds seven report parameters, each a VspOptional<string>, and
 * the other pairs those parameters with a sequence of selected DbEquip items.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipReportParametersData
    {
        public VspOptional<string> Consumer { get; set; }
        public VspOptional<string> Address { get; set; }
        public VspOptional<string> Contract { get; set; }
        public VspOptional<string> Gmin { get; set; }
        public VspOptional<string> Gmax { get; set; }
        public VspOptional<string> Temperature { get; set; }
        public VspOptional<string> Pressure { get; set; }
    }

    public class EquipReportParametersManagerFormResult
    {
        public EquipReportParametersData ReportData { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so the assigned sequence may be lazily evaluated; materialize it
        /// before enumerating more than once.
        /// </summary>
        public IEnumerable<DbEquip> SelectedItems { get; set; }
    }
}
