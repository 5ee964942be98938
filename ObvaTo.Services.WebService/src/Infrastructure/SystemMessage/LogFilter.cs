/*
 * Holds the criteria for a log query as plain settable properties (id, type, an optional period,
 * sort settings and paging), with no logic of its own.
 */
using System;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Infrastructure.SystemMessage
{
    [System.Reflection.Obfuscation]
    public class LogFilter
    {
        public int Id { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Both period bounds are nullable, so either end can be left without a value.
        /// </summary>
        public DateTime? PeriodStart { get; set; }

        public DateTime? PeriodEnd { get; set; }
        public string Sort { get; set; }
        public int SortIndex { get; set; }

        public PageInfo PageInfo { get; set; }

    }
}
