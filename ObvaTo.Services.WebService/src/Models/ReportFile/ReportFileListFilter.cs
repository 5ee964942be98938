/*
 * Filter for a paged list of report files by subject, object, report and task names, data source
 * and item type. The four nullable times form from/to pairs for start and end times, and null
 * leaves a bound open.
 */
using System;
using System.Reflection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.ReportFile
{
    [Obfuscation]
    public class ReportFileListFilter
    {
        public int Id { get; set; }

        public string Subject { get; set; }

        public string ObjectName { get; set; }

        public string ReportName { get; set; }

        public string TaskName { get; set; }

        public ReportDataSourceEnum Source { get; set; }

        public DateTime? TimeStartFrom { get; set; }

        public DateTime? TimeStartTo { get; set; }

        public DateTime? TimeEndFrom { get; set; }

        public DateTime? TimeEndTo { get; set; }

        public ItemType Type { get; set; }

        public PageInfo PageInfo { get; set; }
    }
}
