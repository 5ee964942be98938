/*
 * Builds JSON views of measurement points and of named point lists, and creates, updates and
 * deletes those lists, each time inside a unit of work opened on the client held by the base
 * service. GetPoints and Edit load their points first. They then gather, once for the whole batch,
 * the archive statistics, last poll sources and time offsets per equipment, plus the custom
 * properties shown in point lists. GetPointListItem uses these lookups to build one object per
 * point. StatusInfo decides access throughout: lists the user may not use are left out, refused or
 * left untouched. Save and Delete do their database work on a thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Equip;
using ObvaTo.Services.WebService.Infrastructure.Model;
using ObvaTo.Services.WebService.Infrastructure.Point;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    internal class PointListService : PointService
    {
        public PointListService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Returns an empty array, without throwing, when there is no client or it is not open.
        /// Requested ids are matched against every scheme loaded into memory, and ids with no
        /// scheme are dropped, so the result can be shorter than the input and need not follow its
        /// order.
        /// </summary>
        public JArray GetPoints(int[] points)
        {
            var objs = new JArray();

            if (VspClient != null && VspClient.IsOpened)
            {
                using (UnitOfWork session = VspClient.CreateUnitOfWork())
                {
                    var list = session.Query<DbMeasureScheme>().ToHashSet().Where(r => points.Contains(r.Id));
                    // Points without node equipment add nothing here, so statistics, poll sources
                    // and time offsets are fetched only for attached equipment; their items later
                    // pass a null equipment id to the lookups.
                    var equips = list.Where(r => r.NodeEquipId != null).Select(r => r.NodeEquipId.EquipId).Distinct();
                    var statistic = GetStatistic(session, equips);

                    // The same property set is used for every point, so each item's "custom" array
                    // has the same names in the same order, which lets the caller show them as
                    // shared columns.
                    var properties = session.Query<DbCustomProperty>().ToHashSet().Where(r =>
                        ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Point) && (r.DisplayIn & (byte) CustomPropertyDisplayInEnum.PointList) == 1);

                    var lastPollDataSources = GetLastPollDataSources(session, equips);
                    var timeOffsets = EquipService.GetTimeOffsets(session, equips);
                  
                    var pointProperties = GetPointProperties(session, list);

                    // Item building reads only the lookups prepared above, so all per-batch
                    // queries run once rather than once per point.
                    objs.AddRange(list.Select(r => GetPointListItem(r, statistic, properties, pointProperties, lastPollDataSources, timeOffsets)));
                }
            }

            return objs;
        }

        /// <summary>
        /// The permission check runs before any query, so a refused list throws
        /// UnauthorizedAccessException and nothing is loaded; the catch passes every exception on
        /// unchanged.
        /// </summary>
        public JObject Edit(int id)
        {
            try
            {
                using (UnitOfWork session = VspClient.CreateUnitOfWork())
                {
                    if (!StatusInfo.IsAllowedMeasureSchemeList(id))
                        throw new UnauthorizedAccessException();

                    var pointList = session.Query<DbMeasureSchemeList>().FirstOrDefault(r => r.Id == id);
                    var listItems = session.Query<DbMeasureSchemeListItem>().Where(r => r.MeasureSchemeListId.Id == id).ToHashSet();

                    var reportTypes = new List<ReportTypeEnum>();
                    // List-level reports are offered when at least one item's equipment type has
                    // archives; items without node equipment or with an unknown type code do not
                    // count. For example, with three items where only one has archive-capable
                    // equipment, both Groups and Month are still added.
                    if (listItems.Select(r => r.MeasureSchemeId).Where(r => r.NodeEquipId != null).Select(r => EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)r.NodeEquipId.EquipId.EquipTypeId.Code)).Any(r => r != null && r.IsHaveArchives))
                    {
                        reportTypes.Add(ReportTypeEnum.Groups);
                        reportTypes.Add(ReportTypeEnum.Month);
                    }

                    var equips = listItems.Where(r => r.MeasureSchemeId.NodeEquipId != null).Select(r => r.MeasureSchemeId.NodeEquipId.EquipId).Distinct();
                    var statistic = GetStatistic(session, equips);

                    var properties = session.Query<DbCustomProperty>().ToHashSet().Where(r =>
                        ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Point) && (r.DisplayIn & (byte)CustomPropertyDisplayInEnum.PointList) == 1);

                    var pointProperties = GetPointProperties(session, listItems.Select(it => it.MeasureSchemeId));

                    var lastPollDataSources = GetLastPollDataSources(session, equips);
                    var timeOffsets = EquipService.GetTimeOffsets(session, equips);

                    // Settings always start from a fresh PollDataSettings, so the result carries
                    // its default values rather than anything stored for the list.
                    var obj = new JObject
                    {
                        {"id", pointList.Id},
                        {"name", pointList.Name},
                        {"points", JArray.FromObject(listItems.Select(r => GetPointListItem(r.MeasureSchemeId, statistic, properties, pointProperties, lastPollDataSources, timeOffsets)))},
                        {"settings", JObject.FromObject(new PollDataSettings())}
                    };

                    // The reportTypes key is added only when non-empty, so callers must treat its
                    // absence as no list-level reports.
                    if (reportTypes.Any())
                        obj["reportTypes"] = JArray.FromObject(reportTypes);

                    return obj;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A null id creates a new list. A given id that is not allowed or not found leaves
        /// pointList null, so nothing is written and no error is raised.
        /// </summary>
        public async Task Save(int? id, string name, int[] points)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    DbMeasureSchemeList pointList = null;

                    if (id != null)
                    {
                        if (StatusInfo.IsAllowedMeasureSchemeList(id.Value))
                            pointList = session.Query<DbMeasureSchemeList>().FirstOrDefault(r => r.Id == id);
                    }
                    else
                    {
                        pointList = new DbMeasureSchemeList(session);

                        var user = session.Query<DbUser>().FirstOrDefault(r => r.Id == VspClient.UserId);
                        var userProperties = UserPropertiesAccess.FromDb(session, user);

                        // When the user's properties limit measure schemes, a link between the new
                        // list and its creator is made in the same session and committed together
                        // with the list. The local variable is not read again, because
                        // constructing the object with the session is what registers it.
                        if (userProperties.LimitMeasureSchemes)
                        {
                            var limit = new DbUserMeasureSchemeList(session)
                            {
                                MeasureSchemeListId = pointList,
                                UserId = user
                            };
                        }
                    }


                    if (pointList != null)
                    {
                        pointList.Name = name;
                        // Items are reconciled, not rebuilt: with existing schemes {1, 2, 3} and
                        // requested {2, 3, 4}, the item for 1 is deleted, 4 is added, and 2 and 3
                        // keep their rows.
                        var listItems = session.Query<DbMeasureSchemeListItem>().Where(r => r.MeasureSchemeListId == pointList).ToHashSet();
                        // A null points array becomes an empty list, so every existing item of the
                        // list is deleted.
                        var dbPoints = points != null ? session.GetObjectsByKeys<DbMeasureScheme>(points) : new List<DbMeasureScheme>();

                        foreach (var listItem in listItems.Where(r => !dbPoints.Contains(r.MeasureSchemeId)))
                        {
                            listItem.Delete();
                        }

                        // Except yields each point only once, so duplicate ids in the request
                        // still create a single item.
                        foreach (var point in dbPoints.Except(listItems.Select(r => r.MeasureSchemeId)))
                        {
                            new DbMeasureSchemeListItem(session)
                            {
                                MeasureSchemeId = point,
                                MeasureSchemeListId = pointList
                            };
                        }

                        // The name, the deletions, the new items and, for a new list, the user
                        // link all go out in one commit.
                        session.CommitChanges();
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing, without error, when the list is missing or not allowed; the removal itself
        /// is handed to VspClient, starting from the list object.
        /// </summary>
        public async Task Delete(int id)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork())
                {
                    var pointList = session.Query<DbMeasureSchemeList>().FirstOrDefault(r => r.Id == id);
                    if (pointList != null && StatusInfo.IsAllowedMeasureSchemeList(pointList.Id))
                    {
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new[] {pointList}));
                    }
                }
            });
        }

        /// <summary>
        /// Only lists the user may access are returned, each marked with the point list type so it
        /// can be told apart from other list types.
        /// </summary>
        public JArray PointLists()
        {
            var result = new JArray();

            using (UnitOfWork session = VspClient.CreateUnitOfWork())
            {
                // The state is the highest common status among the list's statuses. hasArchives
                // runs a separate query for each list's items, so the query count grows with the
                // number of lists.
                result = JArray.FromObject(session.Query<DbMeasureSchemeList>().ToArray().Where(r => StatusInfo.IsAllowedMeasureSchemeList(r.Id)).Select(r =>
                    new JObject
                    {
                        {"id", r.Id},
                        {"type", (int) ListTypeEnum.Point},
                        {"name", r.Name},
                        {"state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeListCommonStatus(r.Id))},
                        {"hasArchives", session.Query<DbMeasureSchemeListItem>().Where(i => i.MeasureSchemeListId == r).ToHashSet().Any(a => HasArchives(a.MeasureSchemeId))}
                    }));
            }

            return result;
        }

        /// <summary>
        /// Expects the point's node to be set, since NodeId is read without a null check. When the
        /// point has no node equipment, a null equipment id goes to the time offset, archive time
        /// and poll source lookups.
        /// </summary>
        private JObject GetPointListItem(DbMeasureScheme point, Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>> statistic, IEnumerable<DbCustomProperty> properties, Dictionary<DbMeasureScheme, Dictionary<DbCustomProperty, DbMeasureSchemeCustomProperty>> pointProperties, Dictionary<int, PollDataSourceEnum> lastPollDataSources, Dictionary<int, double> timeOffsets)
        {
            var obj = new JObject
            {
                {"state", (int) SystemMessageHelper.GetMaxCommonStatus(StatusInfo.GetMeasureSchemeCommonStatus(point.Id))},
                {"visible", StatusInfo.IsAllowedMeasureScheme(point.Id)},
                {"systemType", point.SchemeId.SystemType},
                {"id", point.Id},
                {"name", point.FullName},
                {"node", new JObject {{"id", point.NodeId.Id}, {"name", point.NodeId.Name}, {"fullName", point.NodeId.FullName} }},
                {"note", point.Note},
                {"timeOffset", EquipService.GetTimeOffset(timeOffsets, point.NodeEquipId?.EquipId.Id)},
                {"lastArchiveTime", GetLastArchiveTime(statistic, point.NodeEquipId?.EquipId.Id)},
                {"emptyNodeEquip", point.NodeEquipId == null},
                {"reportTypes", GetReportTypes(point, StatusInfo)},
                {"pollSource", (int) GetLastPollDataSource(lastPollDataSources, point.NodeEquipId?.EquipId.Id)},
                {"consumer", point.NodeId.ConsumerId?.Name},
                {
                    "custom", JArray.FromObject(properties.Select(it => new JObject
                    {
                        {"name", it.Name},
                        {"value", GetPointPropertyValue(pointProperties, point, it)}
                    }))
                }
            };

            return obj;
        }

        /// <summary>
        /// Gives an empty array when no reports are allowed, the point has no equipment, or the
        /// equipment type is unknown or has no archives. Otherwise the order is fixed:
        /// ChannelArchive, then ChannelArchiveBrarerel when SchemeHelper allows it, then Month.
        /// </summary>
        private JArray GetReportTypes(DbMeasureScheme point, StatusInfo statusInfo)
        {
            var reportTypes = new List<ReportTypeEnum>();

            if (statusInfo.IsExistAllowedReports() && point != null && point.NodeEquipId != null)
            {
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) point.NodeEquipId.EquipId.EquipTypeId.Code);
                if (equipType != null && equipType.IsHaveArchives)
                {
                    reportTypes.Add(ReportTypeEnum.ChannelArchive);

                    if (SchemeHelper.AllowBrarerelReport(point))
                        reportTypes.Add(ReportTypeEnum.ChannelArchiveBrarerel);

                    reportTypes.Add(ReportTypeEnum.Month);
                }
            }

            return JArray.FromObject(reportTypes);
        }

        private double? GetTimeOffset(int? id, UnitOfWork session)
        {
            if (id != null)
            {
                var prop = session.Query<DbEquipProperty>().FirstOrDefault(r => r.EquipId.Id == id && r.Name.StartsWith("LastEquipTimeUtcOffset"));
                if (prop != null && TimeSpan.TryParseExact(prop.Value, "c", CultureInfo.InvariantCulture, out TimeSpan time))
                {
                    var sysUtcTime = session.GetSystemTimeUtcSpanOffset();
                    return (time - sysUtcTime).TotalHours.Round(2);
                }
            }

            return null;
        }
    }
}
