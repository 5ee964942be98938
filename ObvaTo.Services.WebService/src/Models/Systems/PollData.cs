/*
 * Polling settings for the system. Enabled and UseSystem are plain flags, while the per-task
 * switches are nullable booleans, so a payload can leave a task unset as distinct from false. Most
 * task switches have a PollDataPeriod property with the matching name, while the three archive
 * switches share the single PeriodArchive. Time-of-day windows, waits and retries are split into
 * separate hour and minute integers, and DateStart is a long whose encoding this type does not
 * define.
 */
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class PollData
    {
        public bool Enabled { get; set; }
        public bool UseSystem { get; set; }

        public bool? ArchiveMonth { get; set; }
        public bool? ArchiveDay { get; set; }
        public bool? ArchiveHour { get; set; }
        public bool? SetParams { get; set; }
        public bool? EquipEvents { get; set; }
        public bool? EquipCustomizing { get; set; }
        public bool? SetDataColdWater { get; set; }
        public bool? ColdWater { get; set; }
        public bool? EquipDatabaseParams { get; set; }
        public bool? TimeSync { get; set; }
        public bool? JournalEvent { get; set; }
 
        public int DepthType { get; set; }
        public int Depth { get; set; }
        public long DateStart { get; set; }
        public int AllowStartHour { get; set; }
        public int AllowStartMin { get; set; }
        public int AllowEndHour { get; set; }
        public int AllowEndMin { get; set; }
        public bool AllowCaptureData { get; set; }
        public bool AutoEnableControl { get; set; }
        public bool Control { get; set; }
        public bool ControlSystem { get; set; }
        public int WaitHour { get; set; }
        public int WaitMin { get; set; }
        public int RetryHour { get; set; }
        public int RetryMin { get; set; }
        public bool AutoDisableControl { get; set; }
        public int RetryCount { get; set; }
        public bool AutoRequest { get; set; }
        public bool AutoRequestSystem { get; set; }
        /// <summary>
        /// Unlike the other periods, this one is a plain int rather than a PollDataPeriod, so it
        /// carries no retry or type of its own.
        /// </summary>
        public int PeriodEquipSettings { get; set; }

        /// <summary>
        /// Each period is a nested object and stays null when the payload omits it, so readers must
        /// check before use.
        /// </summary>
        public PollDataPeriod PeriodArchive { get; set; }
        public PollDataPeriod PeriodSetParams { get; set; }
        public PollDataPeriod PeriodEquipEvents { get; set; }
        public PollDataPeriod PeriodEquipCustomizing { get; set; }
        public PollDataPeriod PeriodSetDataColdWater { get; set; }
        public PollDataPeriod PeriodColdWater { get; set; }
        public PollDataPeriod PeriodEquipDatabaseParams { get; set; }
        public PollDataPeriod PeriodTimeSync { get; set; }
        public PollDataPeriod PeriodJournalEvent { get; set; }
    }
}
