/*
 * Holds one device row's report parameter values as plain strings, without the optional wrappers
 * used for group edits, so each property starts as null until assigned.
 */
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;
using System.Xml.Schema;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// Plain string parameter values for one device row.
    /// </summary>
    public class EquipReportParametersFormManagerDataItem
    {
        public string Consumer { get; set; }
        public string Address { get; set; }
        public string Contract { get; set; }
        /// <summary>
        /// Gmin and Gmax are stored as text, and nothing here checks that they are numeric or
        /// ordered.
        /// </summary>
        public string Gmin { get; set; }
        public string Gmax { get; set; }
        public string Temperature { get; set; }
        public string Pressure { get; set; }
    }
}
