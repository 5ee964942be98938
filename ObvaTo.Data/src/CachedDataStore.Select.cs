/*
 * Answers a batch of select statements from the cache, the underlying provider, or both. Under one
 * write lock on Tables it plans each statement and sends every statement that needs direct data to
 * the provider in a single call, under the provider's own write lock. It then hands each direct
 * result back to its plan in order and refreshes the cache from those results. Finally it builds
 * one result per statement in the input order.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
    public sealed partial class CachedDataStore
    {
        /// <summary>
        /// Выполняет выборки: каждая отвечается из кэша, прямым запросом к источнику или обоими
        /// (см. CreateCachedDataResult); прямые ответы пополняют кэш.
        /// </summary>
        private SelectedData SelectDataCore(SelectStatement[] selects)
        {
            // Slot i always holds the answer to selects[i].
            var results = new SelectStatementResult[selects.Length];
            using (var ticket = this.Tables.Locker.Write())
            {
                var cachedResults = new CachedDataResult[selects.Length];
                var directSelects = new List<SelectStatement>();
                for (int i = 0; i < selects.Length; i++)
                {
                    cachedResults[i] = this.CreateCachedDataResult(in ticket, in selects[i]);
                    if (cachedResults[i].DirectSelect != null)
                        directSelects.Add(cachedResults[i].DirectSelect);
                }

                // When the cache can answer everything, there is no provider call and no provider
                // lock.
                if (directSelects.Count > 0)
                {
                    SelectedData directData;
                    using (var provideTicket = this.DataProvider.Write())
                        directData = provideTicket.Object.SelectData(directSelects.ToArray());
                    // n advances only for plans that sent a direct select, which keeps it aligned
                    // with directSelects. With plans A (cached), B (direct) and C (direct), B gets
                    // ResultSet[0] and C gets ResultSet[1].
                    int n = 0;
                    foreach (var cachedData in cachedResults)
                    {
                        if (cachedData.DirectSelect != null)
                            cachedData.DirectSelectResult = directData.ResultSet[n++];
                    }
                }

                for (int i = 0; i < selects.Length; i++)
                {
                    var cachedData = cachedResults[i];
                    // The cache is updated from the direct rows before this statement's cache
                    // result is filled.
                    if (cachedData.DirectSelectResult != null)
                        this.UpdateCachedData(cachedData);

                    // Plans without GetFromCacheResult are answered only from DirectSelectResult,
                    // so such a plan must have had a direct select.
                    if (cachedData.CompleteBehavior.HasFlag(CachedDataCompleteBehaviorEnum.GetFromCacheResult))
                    {
                        this.FillCacheResult(in cachedData);
                        // With both flags, the cache rows come first and the filtered direct rows
                        // are appended after them.
                        if (cachedData.CompleteBehavior.HasFlag(CachedDataCompleteBehaviorEnum.GetFromDirectResult) && cachedData.DirectSelectResult != null)
                            cachedData.SelectResult.Rows = cachedData.SelectResult.Rows.Concat(this.FieldFilter(cachedData, cachedData.DirectSelectResult.Rows)).ToArray();
                        results[i] = cachedData.SelectResult;
                    }
                    else
                        results[i] = new SelectStatementResult(this.FieldFilter(cachedData, cachedData.DirectSelectResult.Rows));
                }
            }
            // Results keep the order of the incoming statements.
            return new SelectedData(results);
        }
    }
}
