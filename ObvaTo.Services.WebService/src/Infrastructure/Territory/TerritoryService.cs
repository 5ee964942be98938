/*
 * Reads and writes territories, which are stored as DbTemperatureOutside records with child
 * DbTemperatureOutsideValue rows keyed by owner and time. Each public operation runs its database
 * work inside Task.Run and opens its own unit of work from VspClient.CreateUnitOfWork(true), so no
 * session or state is shared between calls. Reads map records into Territory models with their
 * values attached. Save writes the territory fields and then reconciles its value rows by time
 * before committing once. Deletes find records in a session but hand the removal to VspClient.
 */
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.Territory
{
    using ObvaTo.Services.WebService.Models.Territory;

    class TerritoryService : BaseService
    {
        public TerritoryService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }
        
        /// <summary>
        /// An unknown id does nothing. The session is used only to find the record; the removal
        /// itself goes through VspClient's GetObjectsToDelete and DeleteObjectsFromDb.
        /// </summary>
        internal async System.Threading.Tasks.Task Delete(int id)
        {
            await Task.Run(() =>
            {
                using var session = VspClient.CreateUnitOfWork(true);
                var info = session
                    .Query<DbTemperatureOutside>()
                    .FirstOrDefault(r => r.Id == id);

                if (info != null)
                {
                    var deleteObjects = VspClient.GetObjectsToDelete(new[] { info });
                    VspClient.DeleteObjectsFromDb(deleteObjects);
                }
            });
        }

        /// <summary>
        /// Returns null when no territory has this id; otherwise returns a Territory with its
        /// values mapped through TemperatureOutsideValue.FromDb.
        /// </summary>
        internal async System.Threading.Tasks.Task<object> Edit(int id)
        {
            var model = await Task.Run(() =>
            {
                Territory result = null;
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var territory = session
                        .Query<DbTemperatureOutside>()
                        .FirstOrDefault(r => r.Id == id);

                    if (territory != null)
                    {
                        // Values are matched to their owner by comparing the key's
                        // TemperatureOutsideId reference with the loaded territory object.
                        var temperatureData = session
                            .Query<DbTemperatureOutsideValue>()
                            .Where(v => v.Key.TemperatureOutsideId == territory)
                            .ToArray();

                        result = new Territory
                        {
                            Id = territory.Id,
                            Name = territory.Name,
                            CalculateValue = territory.CalculateValue,
                            TemperatureOutsideValues = temperatureData
                                .Select(TemperatureOutsideValue.FromDb)
                                .ToArray()
                        };
                    }
                }

                return result;
            });

            return model;
        }
        
        /// <summary>
        /// Makes the stored values equal the model's values, matched by Time. For example, if the
        /// database holds times A and B and the model sends B and C, then B's value is overwritten,
        /// C is inserted and A is deleted. Nothing is committed here; the caller commits.
        /// </summary>
        private void SaveTemperatureOutsideData(UnitOfWork session, DbTemperatureOutside dbTemperatureOutside, Territory territory)
        {
            // A null value list is treated as empty, which deletes every stored value of an
            // existing territory.
            var updateModels = territory.TemperatureOutsideValues ?? System.Array.Empty<TemperatureOutsideValue>();

            Dictionary<System.DateTime, DbTemperatureOutsideValue> dbModels = null;
            // A territory that was just created cannot have stored values yet, so the query is
            // skipped.
            if (session.IsNewObject(dbTemperatureOutside))
            {
                dbModels = new Dictionary<System.DateTime, DbTemperatureOutsideValue>();
            }
            else
            {
                dbModels = session.Query<DbTemperatureOutsideValue>()
                    .Where(it => it.Key.TemperatureOutsideId == dbTemperatureOutside)
                    .ToDictionary(it => it.Key.Time);
            }

            // ToDictionary throws ArgumentException if the model sends two values with the same
            // Time.
            var compareData = updateModels.ToDictionary(v => v.Time, v => v.Tnv);

            foreach (var pair in compareData)
            {
                if (!dbModels.TryGetValue(pair.Key, out var record))
                {
                    // The new row is created in the same session and keyed by its owner and time,
                    // so the caller's single commit writes it together with the territory.
                    record = new DbTemperatureOutsideValue(session) {Key = {TemperatureOutsideId = dbTemperatureOutside, Time = pair.Key}};

                }

                record.Value = pair.Value;
            }

            // This second pass removes any stored time that the model no longer contains.
            foreach (var pair in dbModels.Values)
            {
                if (!compareData.ContainsKey(pair.Key.Time))
                {
                    pair.Delete();
                }
            }
        }
        /// <summary>
        /// Either loads the territory by Id or creates a new one. It then writes the name and
        /// CalculateValue, syncs the values, and commits once, so the fields and the values are
        /// saved together.
        /// </summary>
        internal async System.Threading.Tasks.Task Save(Territory territory)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    DbTemperatureOutside dbTerritory = null;
                    if (territory.Id.HasValue)
                    {
                        dbTerritory = session.Query<DbTemperatureOutside>()
                            .FirstOrDefault(r => r.Id == territory.Id);
                    }
                    else
                    {
                        dbTerritory = new DbTemperatureOutside(session);
                    }

                    // The name is cut to 100 characters. For example, a 120-character name keeps
                    // characters 0–99.
                    dbTerritory.Name = territory.Name.Length > 100 ? territory.Name.Substring(0, 100) : territory.Name;
                    dbTerritory.CalculateValue = territory.CalculateValue;

                    SaveTemperatureOutsideData(session, dbTerritory, territory);

                    session.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Uses two queries in total rather than one per territory. It loads all territories, then
        /// loads all their values and groups them by owner Id, so each territory picks up its own
        /// array.
        /// </summary>
        public async Task<IEnumerable<Territory>> Territories()
        {
            var res = await Task.Run(() =>
            {
                using var session = VspClient.CreateUnitOfWork(true);
                var territories = session
                    .Query<DbTemperatureOutside>()
                    .ToArray();

                var temperatureData = session
                    .Query<DbTemperatureOutsideValue>()
                    .Where(v => territories.Contains(v.Key.TemperatureOutsideId)).ToArray()
                    .GroupBy(v => v.Key.TemperatureOutsideId.Id)
                    .ToDictionary(g => g.Key, g => g.ToArray());

                return territories.Select(territory =>
                {
                    var territoryResult = new Territory(territory);
                    // A territory with no stored values keeps whatever the
                    // Territory(DbTemperatureOutside) constructor sets.
                    if (temperatureData.ContainsKey(territory.Id))
                    {
                        territoryResult.TemperatureOutsideValues = temperatureData[territory.Id]
                            .Select(TemperatureOutsideValue.FromDb).ToArray();
                    }

                    return territoryResult;
                }).ToArray();
            });

            return res;
        }
        
        /// <summary>
        /// Ids that match no territory are ignored. If none match, nothing is deleted.
        /// </summary>
        internal async System.Threading.Tasks.Task Delete(int[] ids)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var territories = session
                        .Query<DbTemperatureOutside>()
                        .Where(r => ids.Contains(r.Id))
                        .ToArray();

                    if (territories != null && territories.Any())
                    {
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(territories));
                    }
                }
            });
        }
    }
}
