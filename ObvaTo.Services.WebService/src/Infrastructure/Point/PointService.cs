/*
 * Builds JSON and lookup tables for measure schemes (points) and their equipment from stored
 * property rows read through per-call units of work. Poll statistics come from equipment
 * properties whose names start with "PollDataTableStatistic.Present" and are keyed by archive
 * table. Last poll source and custom property values are also gathered into dictionaries. Batch
 * helpers query once for many equipments or schemes, and the per-item getters then read those
 * dictionaries, returning Unknown or null when an entry is missing. Points lists only the schemes
 * that StatusInfo allows, with status and node data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    internal class PointService : BaseService
    {
        public PointService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
        }

        /// <summary>
        /// Converts each property with FromEquipProperty and skips those that yield null. The
        /// item's Id is set from the property row so the statistic can be traced back to it.
        /// </summary>
        private Dictionary<ArchiveTableType, PollDataTableStatistic> GetStatistic(
            IEnumerable<DbEquipProperty> properties)
        {
            var statistic = new Dictionary<ArchiveTableType, PollDataTableStatistic>();
            foreach (var dbEquipProperty in properties)
            {
                var item = PollDataTableStatistic.FromEquipProperty(dbEquipProperty);
                if (item == null) continue;
                item.Id = dbEquipProperty.Id;
                // Only Present tables are kept. Dictionary.Add throws if two properties map to the
                // same table key, so one property per table and type is expected.
                if (item.ObjectKey.ArchiveTableType == ArchiveTableTypeEnum.Present)
                    statistic.Add(new ArchiveTableType(item.ObjectKey.TableInfo, item.ObjectKey.ArchiveTableType),
                        item);
            }
            return statistic;
        }

        protected Dictionary<ArchiveTableType, PollDataTableStatistic> GetStatistic(int equipId)
        {
            var statistic = new Dictionary<ArchiveTableType, PollDataTableStatistic>();
            // With no client or a closed client, the method returns an empty dictionary, never
            // null.
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    // The prefix is the class name plus the enum name, so only Present statistics
                    // rows for this equipment are loaded.
                    var props = session.Query<DbEquipProperty>()
                        .Where(r => r.EquipId.Id == equipId &&
                                    r.Name.StartsWith(
                                        $"{nameof(PollDataTableStatistic)}.{ArchiveTableTypeEnum.Present}"))
                        .ToHashSet();
                    statistic = GetStatistic(props);
                }
            }

            return statistic;
        }
        /// <summary>
        /// Groups by equipment id after loading the rows, so an equipment with no matching rows has
        /// no key at all.
        /// </summary>
        protected Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>> GetStatistic(Session session, IEnumerable<DbEquip> equips)
        {
            return session.Query<DbEquipProperty>()
                .Where(c => equips.Contains(c.EquipId) && c.Name.StartsWith(
                    $"{nameof(PollDataTableStatistic)}.{ArchiveTableTypeEnum.Present}")).ToHashSet()
                .GroupBy(r => r.EquipId.Id).ToDictionary(r => r.Key, r => GetStatistic(r.AsEnumerable()));
        }

        protected Dictionary<int, PollDataSourceEnum> GetLastPollDataSources(Session session, IEnumerable<DbEquip> equips)
        {
            var result = new Dictionary<int, PollDataSourceEnum>();
            var lastProps = session.Query<DbEquipProperty>()
                .Where(r => equips.Contains(r.EquipId) && r.Name == "LastEquipPollDataSource").ToList();
            foreach (var dbEquipProperty in lastProps)
            {
                // Values that fail to parse are skipped. If an equipment has several such rows,
                // the last one enumerated wins, because the indexer overwrites instead of
                // throwing.
                if (Enum.TryParse<PollDataSourceEnum>(dbEquipProperty.Value, out var lastSource))
                {
                    result[dbEquipProperty.EquipId.Id] = lastSource;
                }
            }

            return result;
        }

        protected PollDataSourceEnum GetLastPollDataSource(Dictionary<int, PollDataSourceEnum> lastPollDataSources,
            int? equipId)
        {
            // A null id or an equipment missing from the batch both give Unknown.
            if (!equipId.HasValue || !lastPollDataSources.TryGetValue(equipId.Value, out var source))
                return PollDataSourceEnum.Unknown;

            return source;
        }

        protected DateTime? GetLastArchiveTime(Dictionary<ArchiveTableType, PollDataTableStatistic> statistic)
        {
            DateTime? time = null;
            // Collects the end keys of every existing interval across all archive tables of one
            // equipment.
            var searchResultEndKeys = statistic.Values.SelectMany(r => r.ExistIntervals).Select(r => r.TimeEnd).ToArray();
            // With no intervals, the method returns null rather than taking Max over an empty
            // sequence.
            if (searchResultEndKeys.Length == 0)
                return time;
            
            // Each end key uses RowTime when set and otherwise Time. For example, a RowTime of
            // 10:00 and a Time-only key of 11:00 give 11:00.
            return searchResultEndKeys
                .Select(r => r.RowTime ?? r.Time).Max();
        }

        protected DateTime? GetLastArchiveTime(Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>> statistic, int? equipId)
        {
            // A null id, a null batch dictionary, or an equipment with no statistics rows all give
            // null.
            if (!equipId.HasValue || statistic == null || !statistic.TryGetValue(equipId.Value, out var measureSchemeStatistic))
                return null;

            return GetLastArchiveTime(measureSchemeStatistic);
        }

        protected Dictionary<DbMeasureScheme, Dictionary<DbCustomProperty, DbMeasureSchemeCustomProperty>>
            GetPointProperties(Session session, IEnumerable<DbMeasureScheme> measureSchemes)
        {
            // Rows are loaded, then grouped by scheme in memory. The inner ToDictionary throws if
            // one scheme has two rows for the same custom property.
            return session.Query<DbMeasureSchemeCustomProperty>()
                .Where(it => measureSchemes.Contains(it.MeasureSchemeId)).ToArray().GroupBy(it => it.MeasureSchemeId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(a => a.CustomPropertyId));
        }

        protected string GetPointPropertyValue(
            Dictionary<DbMeasureScheme, Dictionary<DbCustomProperty, DbMeasureSchemeCustomProperty>> pointProperties,
            DbMeasureScheme point, DbCustomProperty customProperty)
        {
            // Null is returned both when the scheme or the property is absent and when the stored
            // value is null; callers cannot tell these cases apart.
            if (pointProperties.TryGetValue(point,
                out var props) && props.TryGetValue(customProperty, out var prop))
            {
                return prop.Value;
            }

            return null;
        }
        public JArray Points()
        {
            var result = new JArray();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                // All schemes are loaded first, and the StatusInfo permission filter then runs in
                // memory. "state" is the highest common status for the scheme, cast to int.
                result = JArray.FromObject(session.Query<DbMeasureScheme>().ToArray()
                    .Where(r => StatusInfo.IsAllowedMeasureScheme(r.Id))
                    .Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["type"] = (int) SpDefObjectTypeEnum.MeasureScheme,
                        ["systemType"] = r.SchemeId.SystemType,
                        ["name"] = r.FullName,
                        ["state"] = (int) StatusInfo.GetMeasureSchemeCommonStatus(r.Id).GetMaxCommonStatus(),
                        ["node"] = r.NodeId.FullName,
                        ["nodeId"] = r.NodeId.Id,
                        ["hasArchives"] = HasArchives(r)
                    }));

            }
            return result;
        }
    }
}
