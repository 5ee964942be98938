/*
 * Serves temperature graph records to the web layer for listing, loading one for editing,
 * deleting, saving and recalculating. Each operation runs its database work on a thread-pool task
 * inside its own unit of work from the inherited VspClient, and disposes that unit before
 * returning. Save and Recalculate leave validation and persistence to the model and return its
 * outcome and errors wrapped in a result object.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.TemperatureGraph;

namespace ObvaTo.Services.WebService.Infrastructure.TemperatureGraph {
    internal class TemperatureGraphService: BaseService {
        public TemperatureGraphService(VspClient client, StatusInfo statusInfo): base(client, statusInfo) { }

        internal async Task Delete(int[] ids) {
            await Task.Run(() => {
                using (var uow = VspClient.CreateUnitOfWork(true)) {
                    // Ids with no matching row are skipped, so an empty array or unknown ids leave
                    // the database untouched.
                    var tgs = uow.Query<DbTemperatureGraph>().Where(r => ids.Contains(r.Id)).ToArray();
                    if(tgs != null && tgs.Any())
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(tgs));
                }
            });
        }

        /// <summary>
        /// Resolves to null when no graph has this id, otherwise to the model built by FromDb.
        /// </summary>
        internal async Task<object> Edit(int id) {
            var tg = await Task.Run(() => {
                TemperatureGraphModel resultTg = null;
                using (var uow = VspClient.CreateUnitOfWork(true)) {
                    var value = uow.Query<DbTemperatureGraph>().FirstOrDefault(r => r.Id == id);
                    if (value != null)
                        return TemperatureGraphModel.FromDb(value);
                }

                return resultTg;
            });
            return tg;
        }

        internal async Task<IEnumerable<TemperatureGraphModel>> TemperatureGraphs() {
            var tgs = await Task.Run(() => {
                using (var uow = VspClient.CreateUnitOfWork(true)) {
                    var tgs = uow.Query<DbTemperatureGraph>().ToArray();

                    // Fetches the values of all loaded graphs in one query, then groups them in
                    // memory by graph id so no per-graph query is needed; values for graphs 1, 1
                    // and 3 give key 1 with two values and key 3 with one.
                    var tgData = uow.Query<DbTemperatureGraphValue>().Where(v =>
                            tgs.Contains(v.TemperatureGraphId)).ToArray().GroupBy(v => v.TemperatureGraphId.Id)
                        .ToDictionary(g => g.Key, g => g.ToArray());

                    return tgs.Select(tg => {
                        // A graph with no stored values gets an empty array rather than a
                        // missing-key lookup.
                        var data = tgData.ContainsKey(tg.Id) ? tgData[tg.Id].ToArray() : Array.Empty<DbTemperatureGraphValue>();
                        return new TemperatureGraphModel(tg, data);
                    }).ToArray();
                }
            });

            return tgs;
        }

        internal async Task<TemperatureGraphServiceSaveResult> Save(TemperatureGraphModel tg) {
            var result = await Task.Run((() => {
                using (var uow = VspClient.CreateUnitOfWork(true)) {
                    // The model does its writes through this unit of work and reports problems
                    // through the out parameter.
                    var res = tg.Save(uow, out var errors);
                    return new TemperatureGraphServiceSaveResult() {
                        Result = res, Errors = errors
                    };
                }
            }));
            return result;
        }

        internal async Task<TemperatureGraphServiceRecalculateResult> Recalculate(TemperatureGraphModelBase tg) {
            var result = await Task.Run((() => {
                using (var uow = VspClient.CreateUnitOfWork(true)) {
                    // Recalculated values come back through the out parameter and are returned
                    // together with the result and errors.
                    var res = tg.Recalculate(uow, out var errors, out var data);
                    return new TemperatureGraphServiceRecalculateResult {
                        Result = res, Errors = errors, Data = data
                    };
                }
            }));
            return result;
        }
    }
}
