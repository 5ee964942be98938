/*
 * Converts season records between DbMeasureSchemeSeason rows and SeasonInfo objects, loads them
 * per measure scheme sorted by start time, and decides which season types a report period falls
 * into. It also reconciles stored rows with an edited list. LoadSeasons output feeds
 * GetReportSeasons, and SyncSeasons writes back through ToDb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SeasonInfo
    {
        public DateTime TimeStart { get; private set; }

        public SeasonTypeEnum Type { get; set; }

        public SeasonConfirmEnum Confirm { get; set; }

        /// <summary>
        /// Not a constructor argument: FromDb sets it separately and ToDb stores it.
        /// </summary>
        public PollDataTypeEnum Source { get; set; }

        public SeasonInfo(DateTime timeStart, SeasonTypeEnum type, SeasonConfirmEnum confirm)
        {
            this.TimeStart = timeStart;
            this.Type = type;
            this.Confirm = confirm;
        }

        public void ToDb(DbMeasureSchemeSeason dbMeasureSchemeSeason)
        {
            dbMeasureSchemeSeason.TimeStart = this.TimeStart;
            dbMeasureSchemeSeason.SeasonType = (int)this.Type;
            dbMeasureSchemeSeason.ConfirmType = (int)this.Confirm;
            dbMeasureSchemeSeason.SourceType = (int)this.Source;
        }

        public static SeasonInfo FromDb(DbMeasureSchemeSeason dbMeasureSchemeSeason)
        {
            return new SeasonInfo(dbMeasureSchemeSeason.TimeStart, (SeasonTypeEnum)dbMeasureSchemeSeason.SeasonType, (SeasonConfirmEnum)dbMeasureSchemeSeason.ConfirmType) { Source = (PollDataTypeEnum)dbMeasureSchemeSeason.SourceType };
        }

        public static System.Collections.Generic.Dictionary<DbMeasureScheme, DbMeasureSchemeSeason[]> LoadSeasons(DevExpress.Xpo.Session session, IEnumerable<DbMeasureScheme> measureSchemes)
        {
            // Filtering runs in the query and grouping runs in memory after ToArray. Schemes with
            // no seasons get no key in the result, so a lookup can miss; GetReportSeasons accepts
            // the resulting null.
            return session.Query<DbMeasureSchemeSeason>().Where(c => measureSchemes.Contains(c.MeasureSchemeId)).ToArray().GroupBy(it => it.MeasureSchemeId).ToDictionary(group => group.Key, group => group.OrderBy(s => s.TimeStart).ToArray());
        }

        /// <summary>
        /// Fallback type used before the first confirmed season and whenever no season matches.
        /// </summary>
        public static readonly SeasonTypeEnum DefaultTypeForHeat = SeasonTypeEnum.Winter;

        public static SeasonTypeEnum GetReportSeasons(DbMeasureSchemeSeason[] dbMeasureSchemeSeasons, TimeRange reportTimeRange)
        {
            // A null array passes through as null seasons and yields the default type.
            return GetReportSeasons(dbMeasureSchemeSeasons?.Select(it => FromDb(it)), reportTimeRange);
        }

        public static SeasonTypeEnum GetReportSeasons(IEnumerable<SeasonInfo> seasons, TimeRange reportTimeRange)
        {
            SeasonTypeEnum type = SeasonTypeEnum.None;
            if (seasons != null)
            {
                // Only confirmed seasons count; with none, the result is the default type.
                if (seasons.Any(c => c.Confirm == SeasonConfirmEnum.Confirm))
                {
                    List<SeasonInfo> actSeasons = seasons.Where(c => c.Confirm == SeasonConfirmEnum.Confirm).OrderBy(c => c.TimeStart).ToList();
                    if (actSeasons[0].TimeStart != DateTime.MinValue)
                    {
                        // Covers the time before the first confirmed season with the default type,
                        // so report ranges earlier than every start still match.
                        actSeasons.Insert(0, new SeasonInfo(DateTime.MinValue, DefaultTypeForHeat, SeasonConfirmEnum.None));
                    }
                    for (int i = 0; i < actSeasons.Count; i++)
                    {
                        // Each season runs from its start to one millisecond before the next
                        // start, and the last is open to DateTime.MaxValue. Types are OR-ed as
                        // flags. Example: with Summer from T1 and Winter from T2, a range crossing
                        // T2 yields Summer | Winter, and a range ending before T1 yields the
                        // inserted default Winter.
                        TimeRange season = new TimeRange(actSeasons[i].TimeStart, ((i < actSeasons.Count - 1) ? actSeasons[i + 1].TimeStart.AddMilliseconds(-1) : DateTime.MaxValue));
                        if (season.IsIntersect(reportTimeRange))
                        {
                            type |= actSeasons[i].Type;
                        }
                    }
                }
            }
            if (type == SeasonTypeEnum.None)
            {
                type = DefaultTypeForHeat;
            }
            return type;
        }

        public static void SyncSeasons(DbMeasureScheme dbMeasureScheme, SortedList<DateTime, DbMeasureSchemeSeason> existSeasons, SortedList<DateTime, SeasonInfo> activeSeasons)
        {
            foreach (var season in activeSeasons)
            {
                if (season.Value.Confirm != SeasonConfirmEnum.None)
                {
                    // Rows are matched by start time. A missing row is created in the scheme's
                    // session and added to existSeasons, so the list stays in step with the
                    // database.
                    if (!existSeasons.TryGetValue(season.Key, out var dbMeasureSchemeSeason))
                    {
                        existSeasons[season.Key] = dbMeasureSchemeSeason = new DbMeasureSchemeSeason(dbMeasureScheme.Session) { MeasureSchemeId = dbMeasureScheme };
                    }
                    season.Value.ToDb(dbMeasureSchemeSeason);
                }
            }
            // ToArray takes a snapshot because entries are removed inside the loop. The first loop
            // already wrote ConfirmType for every confirmed active season, so a stored None can
            // remain only on rows with no confirmed active counterpart.
            foreach (var season in existSeasons.ToArray())
            {
                if (season.Value.ConfirmType == (int)SeasonConfirmEnum.None || !activeSeasons.TryGetValue(season.Key, out var activeSeason) || activeSeason.Confirm == SeasonConfirmEnum.None)
                {
                    season.Value.Delete();
                    existSeasons.Remove(season.Key);
                }
            }
        }
    }
}
