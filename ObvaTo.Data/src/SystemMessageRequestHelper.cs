/*
 * Pages through system messages that match a time range, an object source and a row filter. The
 * first call that needs data runs Init, which selects only message ids, at most AllCount, sorted
 * by SortProp and Sort, and keeps them in Ids. Later calls load full messages for a slice of that
 * list. GetRows serves pages by skip and take, while GetNextDb and GetNextRows walk forward in
 * batches of SelectBatchCount, tracking the position in TakedCount. RowFilter is applied in memory
 * after rows are built, so a page can hold fewer rows than requested. The id list is fixed at
 * first use, so later changes to SortProp or Sort only reorder loaded objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageRequestHelper
    {
        /// <summary>
        /// Starts true and is cleared only by the forward batch methods; GetRows paging never
        /// changes it.
        /// </summary>
        public bool MoreRows { get; private set; } = true;

        public string SortProp { get; set; } = nameof(DbSystemMessage.TimeReceivedUtc);
        public SortingDirection Sort { get; set; } = SortingDirection.Descending;
        public DateTime? TimeStart { get; private set; }
        public DateTime? TimeEnd { get; private set; }
        public SystemMessageObjectSource Source { get; private set; }
        public CriteriaOperator RowFilter { get; private set; }

        /// <summary>
        /// Upper bound on ids fetched by Init; messages past it cannot be reached through this
        /// helper.
        /// </summary>
        public static readonly int AllCount = 100_000;
        public static readonly int SelectBatchCount = 1_000;

        public bool IsInited { get; private set; }

        private int TakedCount;
        private List<int> Ids;

        public SystemMessageRequestHelper(DateTime? timeStart = null, DateTime? timeEnd = null, 
            SystemMessageObjectSource source = null, CriteriaOperator rowFilter = null)
        {
            TimeStart = timeStart;
            TimeEnd = timeEnd;
            Source = source;
            RowFilter = rowFilter;
        }

        public int GetCount(Session session)
        {
            if (!IsInited)
            {
                Init(session);
            }

            // Number of ids, capped at AllCount, not the number of rows left after RowFilter.
            return Ids.Count();
        }

        #region ==== Select ====
        private void Init(Session session)
        {
            var props = new CriteriaOperatorCollection
            {
                new OperandProperty(nameof(DbSystemMessage.Id))
            };
            var criteria = GetCriteria();
            var sort = new SortingCollection
            {
                new SortProperty(SortProp, Sort)
            };

            // Only the Id column is selected, with the full criteria and sort; the first value of
            // each returned row is that id.
            Ids = session.SelectData(VspDataHelper.XpoClasses.DbSystemMessage, props, criteria, true, AllCount, sort)
                .Select(it => (int)it[0]).ToList();

            // Resets the forward cursor used by GetNextIds.
            TakedCount = 0;
            IsInited = true;
        }

        private List<int> GetIds(Session session, int skipCount, int takeCount)
        {
            if (!IsInited)
            {
                Init(session);
            }

            // A skip past the end yields an empty list.
            return Ids.Skip(skipCount).Take(takeCount).ToList();
        }

        private DbSystemMessage[] GetMessages(Session session, int skipCount, int takeCount)
        {
            var ids = GetIds(session, skipCount, takeCount);
            // Loads the objects of the id slice and sorts them again by SortProp and Sort, since
            // the IN criterion carries no order of its own.
            var dbArr = session.GetObjects(VspDataHelper.XpoClasses.DbSystemMessage,
                    new InOperator(nameof(DbSystemMessage.Id), ids),
                    new SortingCollection
                    {
                        new SortProperty(SortProp, Sort)
                    }, 0, true, true)
                .Cast<DbSystemMessage>().ToArray();

            return dbArr;
        }

        public SystemMessageRow[] GetRows(Session session, int skipCount, int takeCount)
        {
            var dbArr = GetMessages(session, skipCount, takeCount);

            if (dbArr.Length > 0)
            {
                var rows = SystemMessageRow.FromDb(dbArr)
                    .AsQueryable()
                    .AppendWhere(new CriteriaToExpressionConverterForObjects(), RowFilter)
                    .Cast<SystemMessageRow>()
                    .ToArray();
                return rows;
            }

            return new SystemMessageRow[0];
        }

        private List<int> GetNextIds(Session session, int count)
        {
            // Advances by the count actually returned. For example, with 2,500 ids the batches
            // hold 1,000, 1,000 and 500; after the third, TakedCount is 2,500 and MoreRows turns
            // false. With no ids, the first call already clears it.
            var ids = GetIds(session, TakedCount, count);
            TakedCount += ids.Count;
            if (TakedCount >= Ids.Count)
            {
                MoreRows = false;
            }
            return ids;
        }

        public DbSystemMessage[] GetNextDb(Session session)
        {
            var ids = GetNextIds(session, SelectBatchCount);
            // Unlike GetMessages, this orders by TimeReceivedUtc descending whatever SortProp and
            // Sort are set to.
            var tx = session.GetObjectsByKeys<DbSystemMessage>(ids, true, true)
                .OrderByDescending(it => it.TimeReceivedUtc).ToArray();
            return tx;
        }

        public SystemMessageRow[] GetNextRows(Session session)
        {
            var dbArr = GetNextDb(session);

            if (dbArr.Length > 0)
            {
                var rows = SystemMessageRow.FromDb(dbArr)
                    .AsQueryable()
                    .AppendWhere(new CriteriaToExpressionConverterForObjects(), RowFilter)
                    .Cast<SystemMessageRow>()
                    .ToArray();
                return rows;
            }

            return new SystemMessageRow[0];
        }
        #endregion

        private CriteriaOperator GetCriteria()
        {
            var list = new List<CriteriaOperator>();

            if (Source != null)
            {
                list.Add(Source.GetCriteria());
            }

            if (TimeStart != null)
            {
                // The time of day is dropped, so any value on a day selects from that day's
                // midnight, and this boundary is then converted to UTC.
                var timeStart = TimeStart.Value.Date.ToUniversalTime();
                list.Add(CriteriaOperator.Parse("TimeReceivedUtc >= ?", timeStart));
            }

            if (TimeEnd != null)
            {
                // The bound is the next midnight, exclusive, so the whole TimeEnd day is included.
                var timeEnd = TimeEnd.Value.Date.AddDays(1).ToUniversalTime();
                list.Add(CriteriaOperator.Parse("TimeReceivedUtc < ?", timeEnd));
            }

            return CriteriaOperator.And(list);
        }
    }
}
