/*
 * Holds poll-data options posted by a client, serialized with camelCase names, and turns them into
 * a DsPollDataRequestTask through GetTask. Times cross the wire as milliseconds since the Unix
 * epoch and are converted back to local dates when the task is built. When UseSystem is left at
 * its default of true, GetTask returns null and every other setting is ignored.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Infrastructure.Model
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class PollDataSettings
    {
        /// <summary>
        /// The Unix epoch in UTC; GetUnixDateTick and the local converter in GetTask both count
        /// milliseconds from it.
        /// </summary>
        private static DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        
        //0= depth,  1 = period
        public PollDataTimeTypeEnum TimeType { get; set; }
        public bool UseSystem { get; set; } = true;
        /// <summary>
        /// Each flag's default is true only when that flag's bits lie within the mask ArchiveDay |
        /// ArchiveMonth | EquipEvents, so those three always start enabled.
        /// </summary>
        public bool ArchiveMonth { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.ArchiveMonth);
        public bool ArchiveDay { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.ArchiveDay);
        public bool ArchiveHour { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.ArchiveHour);
        public bool SetParams { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.SetParams);
        public bool EquipEvents { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.EquipEvents);
        public bool EquipCustomizing { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.EquipCustomizing);
        public bool SetDataColdWater { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.SetDataColdWater);
        public bool ColdWater { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.ColdWater);
        public bool EquipDatabaseParams { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.EquipDatabaseParams);
        public bool TimeSync { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.TimeSync);
        public bool JournalEvent { get; set; } = (PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents).HasFlag(PollDataTypeEnum.JournalEvent);

        /// <summary>
        /// Used only in period mode: when false, the interval gets a start date and no end.
        /// </summary>
        public bool IsTimeTo { get; set; } = false;
        /// <summary>
        /// Number of days to look back in depth mode; 33 becomes TimeSpan.FromDays(33).
        /// </summary>
        public int TimeDepth { get; set; } = 33;
        /// <summary>
        /// These defaults are computed for each instance when it is built, giving a window from 33
        /// days before now up to now, which matches TimeDepth.
        /// </summary>
        public double TimeFrom { get; set; } = GetUnixDateTick(DateTime.Now.AddDays(-33));
        public double TimeTo { get; set; } = GetUnixDateTick(DateTime.Now);

        /// <summary>
        /// These four are copied onto the task only when UseSystem is false; AllowOutOfRange is
        /// stored in AllowFillDataFar.
        /// </summary>
        public bool ForcePollEquipSettings { get; set; } = false;
        public bool AllowOutOfRange { get; set; } = false;
        public bool Rewrite { get; set; } = false;
        public bool RewriteMissing { get; set; } = false;

        /// <summary>
        /// Subtracting DateTime values compares raw ticks without regard to Kind, so a local time
        /// such as DateTime.Now is counted as though it were UTC.
        /// </summary>
        private static double GetUnixDateTick(DateTime value)
        {
            return (value - StartDateTime).TotalMilliseconds;
        }

        public DsPollDataRequestTask GetTask()
        {
            // Adds the milliseconds to the UTC epoch and converts the result to local time. The
            // callers then take .Date, which drops the time of day, so a stamp of 86,400,000 lands
            // one day past the epoch before the local shift and truncation.
            DateTime UnixTimeStampToDateTime(double unixTimeStamp)
            {
                return StartDateTime.AddMilliseconds(unixTimeStamp).ToLocalTime();
            }
            
            DsPollDataRequestTask task = null;

            if (!UseSystem)
            {
                task = new DsPollDataRequestTask();

                // Any TimeType other than Depth is treated as a period.
                if (TimeType == PollDataTimeTypeEnum.Depth)
                {
                    task.TimeDepth = new PollDataTimeDepth(TimeSpan.FromDays(TimeDepth));
                }
                else
                {
                    if (IsTimeTo)
                    {
                        task.TimeDepth = new PollDataTimeInterval(UnixTimeStampToDateTime(TimeFrom).Date, UnixTimeStampToDateTime(TimeTo).Date);
                    }
                    else
                    {
                        task.TimeDepth = new PollDataTimeInterval(UnixTimeStampToDateTime(TimeFrom).Date);
                    }
                }
                
                // Data starts at None and each enabled toggle ORs in its flag, so with every
                // toggle off the task requests no data types.
                task.Data = PollDataTypeEnum.None;

                if (ArchiveMonth) task.Data |= PollDataTypeEnum.ArchiveMonth;
                if (ArchiveDay) task.Data |= PollDataTypeEnum.ArchiveDay;
                if (ArchiveHour) task.Data |= PollDataTypeEnum.ArchiveHour;
                if (SetParams) task.Data |= PollDataTypeEnum.SetParams;
                if (EquipEvents) task.Data |= PollDataTypeEnum.EquipEvents;
                if (EquipCustomizing) task.Data |= PollDataTypeEnum.EquipCustomizing;
                if (SetDataColdWater) task.Data |= PollDataTypeEnum.SetDataColdWater;
                if (ColdWater) task.Data |= PollDataTypeEnum.ColdWater;
                if (EquipDatabaseParams) task.Data |= PollDataTypeEnum.EquipDatabaseParams;
                if (TimeSync) task.Data |= PollDataTypeEnum.TimeSync;
                if (JournalEvent) task.Data |= PollDataTypeEnum.JournalEvent;

                task.ForcePollEquipSettings = ForcePollEquipSettings;
                task.AllowFillDataFar = AllowOutOfRange;
                task.ReWrite = Rewrite;
                task.ReWriteMissing = RewriteMissing;
            }

            return task;
        }
    }
}
