/*
 * Report settings: day, month, hour and minute values, plus two separate ReportNodeTypeData
 * blocks, one for ordinary nodes and one for residential buildings.
 */
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class ReportData
    {
        public int Day { get; set; }
        public int Month { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }

        public ReportNodeTypeData Ordinary { get; set; }
        public ReportNodeTypeData ResidentialBuilding { get; set; }
    }
}
