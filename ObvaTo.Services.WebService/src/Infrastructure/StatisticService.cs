/*
 * Builds a JSON monitoring summary for web clients. It counts measure schemes, and only connected
 * equipment, per maximum common status, then adds per-list breakdowns for the lists that the web
 * view settings allow. Status data comes from a shared snapshot read through a ticket held for the
 * whole call, while list names and view settings come from a database unit of work. If the client
 * is null or not opened, or the snapshot is null, the four empty containers are returned
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services.WebService.Infrastructure
{
    /// <summary>
    /// Сервис трансляции данных МОНИТОРИНГА для клиентов АРМ Web. 
    /// </summary>
    internal class StatisticService : BaseService
    {
        public StatisticService(VspClient vspClient, StatusInfo statusInfo)
            : base(vspClient, statusInfo)
        {

        }

        public JObject GetStatesStatistic()
        {
            // The keys are always present, so callers get the same shape even when nothing is
            // counted.
            var result = new JObject()
            {
                ["points"] = new JObject(),
                ["equips"] = new JObject(),
                ["pointLists"] = new JArray(),
                ["equipLists"] = new JArray(),
            };
            if (VspClient != null && VspClient.IsOpened)
            {
                using var session = VspClient.CreateUnitOfWork(true);
                // The ticket and the session are both disposed at the end of this block, after all
                // counting and name lookups are done.
                using var stateTicket = StatusInfo.Data.Read();
                if (stateTicket.Object != null)
                {

                    //Статистика по состояниям 
                    foreach (var stateRes in stateTicket.Object.MeasureSchemeCommonStatuses.Values.GroupBy(r => r.GetMaxCommonStatus()).OrderBy(r => r.Key))
                    {
                        // Status keys are the integer value as a string; for example, two schemes
                        // at status 3 and one at status 1 give {"1":1,"3":2}, inserted in
                        // ascending order.
                        result["points"][((int)stateRes.Key).ToString()] = stateRes.Count();
                    }
                    // Equipment whose key is missing from EquipsWithConnection is left out of this
                    // top-level count, but the per-list counts below do not apply this filter.
                    foreach (var stateRes in stateTicket.Object.EquipCommonStatuses.Where(r => stateTicket.Object.EquipsWithConnection.Contains(r.Key))
                        .Select(r => r.Value).ToList().GroupBy(r => r.GetMaxCommonStatus()).OrderBy(r => r.Key))
                    {
                        result["equips"][((int)stateRes.Key).ToString()] = stateRes.Count();
                    }
                    //Обзор по спискам
                    var user = session.Query<DbUser>().FirstOrDefault(r => r.Id == VspClient.UserId);
                    var views = SystemPropertiesViewWeb.FromDb(session);
                    // The view settings are read through the IViewWebProperties interface to reach
                    // the allowed list IDs.
                    IViewWebProperties allowedViews = views;
                    var mpLists = stateTicket.Object.GetAllMeasureSchemeLists();
                    foreach (var listId in mpLists)
                    {
                        // A list not in InfoMeasureSchemeListIds is skipped entirely and gets no
                        // entry in pointLists.
                        if (allowedViews.ViewWeb.InfoMeasureSchemeListIds.Contains(listId))
                        {
                            Dictionary<int, int> stateCount = new Dictionary<int, int>();
                            var mpIds = stateTicket.Object.GetMeasureSchemesByMeasureSchemeList(listId);
                            foreach (var mpId in mpIds)
                            {
                                var state = stateTicket.Object.GetMeasureSchemeCommonStatus(mpId).GetMaxCommonStatus();
                                int stateKey = (int)state;
                                // The first scheme seen with a status creates its counter, so a
                                // status with no schemes never appears in the statistic object.
                                if (!stateCount.ContainsKey(stateKey))
                                    stateCount[stateKey] = 0;
                                stateCount[stateKey]++;
                            }
                            var stateListItem = new JObject();
                            stateListItem["id"] = listId;
                            // The name is null when no list row with this key is found in the
                            // session.
                            stateListItem["name"] = session.GetObjectByKey<DbMeasureSchemeList>(listId)?.Name;
                            // Count is the number of IDs returned for the list, so it equals the
                            // sum of the statistic values.
                            stateListItem["count"] = mpIds.Length;
                            stateListItem["statistic"] = new JObject();
                            foreach (var state in stateCount.OrderBy(it => it.Key))
                            {
                                stateListItem["statistic"][state.Key.ToString()] = state.Value;
                            }

                            ((JArray)result["pointLists"]).Add(stateListItem);
                        }
                    }

                    var eqLists = stateTicket.Object.GetAllEquipLists();
                    foreach (var listId in eqLists)
                    {
                        // Equipment lists follow the same steps, filtered by InfoEquipListIds.
                        if (allowedViews.ViewWeb.InfoEquipListIds.Contains(listId))
                        {
                            Dictionary<int, int> stateCount = new Dictionary<int, int>();
                            var eqIds = stateTicket.Object.GetEquipsByEquipList(listId);
                            foreach (var eqId in eqIds)
                            {
                                var state = stateTicket.Object.GetEquipCommonStatus(eqId).GetMaxCommonStatus();
                                int stateKey = (int)state;
                                if (!stateCount.ContainsKey(stateKey))
                                    stateCount[stateKey] = 0;
                                stateCount[stateKey]++;
                            }
                            var stateListItem = new JObject();
                            stateListItem["id"] = listId;
                            // The name is null when the equipment list row is missing.
                            stateListItem["name"] = session.GetObjectByKey<DbEquipList>(listId)?.Name;
                            stateListItem["count"] = eqIds.Length;
                            stateListItem["statistic"] = new JObject();
                            foreach (var state in stateCount.OrderBy(it => it.Key))
                            {
                                stateListItem["statistic"][state.Key.ToString()] = state.Value;
                            }

                            ((JArray)result["equipLists"]).Add(stateListItem);
                        }
                    }

                }
            }

            return result;
        }
    }
}
