/*
 * Pairs an equipment type's info with a report count, as a plain holder with no logic of its own.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipReportCollectionFormManagerDataItem
    {
        public EquipTypeInfo EquipTypeInfoData { get; set; }

        public int ReportsCount { get; set; }
    }
}
