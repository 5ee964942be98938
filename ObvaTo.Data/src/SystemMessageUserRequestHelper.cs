/*
 * Pages through one user's system-message entries, optionally only the unconfirmed ones and
 * limited by a message source. Init runs one query for the matching ids, newest message first,
 * capped at AllCount, and keeps them in memory. GetNextIds then hands out consecutive slices and
 * clears MoreRows after the last one. GetNextDb and GetNextRows load a slice as objects or as
 * filtered rows, and DeleteAll and ConfirmAll consume the remaining slices in batches. All of
 * these share one cursor, so a call continues from wherever the previous one stopped.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo.DB;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageUserRequestHelper
    {
        public static readonly int AllCount = 100000;
        public static readonly int SelectBatchCount = 1000;
        /// <summary>
        /// Delete and update batches are sized to XPO's limit on the number of values in an IN
        /// condition.
        /// </summary>
        public static readonly int UpdateBatchCount = XpoDefault.MaxInSize;

        public int UserId { get; private set; }
        public bool OnlyNotConfirm { get; private set; }
        public CriteriaOperator RowFilter { get; private set; }
        public SystemMessageObjectSource Source { get; private set; }


        private List<int> Ids;
        public bool IsInited { get; private set; }
        /// <summary>
        /// MoreRows starts true so the first paging loop runs and triggers Init.
        /// </summary>
        public bool MoreRows { get; private set; } = true;
        private int TakedCount;

        public SystemMessageUserRequestHelper(
            int userId,
            bool onlyNotConfirm,
            SystemMessageObjectSource source = null,
            CriteriaOperator rowFilter = null)
        {
            this.UserId = userId;
            this.OnlyNotConfirm = onlyNotConfirm;
            this.Source = source;
            this.RowFilter = rowFilter;
        }



        public int GetCount(Session session) 
        {
            // The count is of the ids captured at Init time, at most AllCount, and is not
            // re-queried.
            if (!IsInited) 
            {
                Init(session);
            }
            return Ids.Count();
        }
        public void DeleteAll(Session session) 
        {
            // Each pass removes the next slice of ids. The loop ends after the pass that reaches
            // the last id.
            while (MoreRows) 
            {
                var ids = GetNextIds(session, UpdateBatchCount);
                session.Delete<DbSystemMessageUser>(new InOperator("Id", ids));
            }
        }
        public void ConfirmAll(Session session) 
        {
            while (MoreRows) 
            {
                var ids = GetNextIds(session, UpdateBatchCount);
                session.Update<DbSystemMessageUser>("IsConfirm", true, new InOperator("Id", ids));
            }
        }



        public void Init(Session session) 
        {
            var propertyCollection = new CriteriaOperatorCollection() { new OperandProperty("Id") };
            var criteria = GetCriteria();
            var sorting = new SortingCollection(new SortProperty("SystemMessageId.TimeReceivedUtc", SortingDirection.Descending));
            // Only the Id column is read, sorted by message receive time with the newest first,
            // and limited to AllCount rows.
            Ids = session.SelectData(VspDataHelper.XpoClasses.DbSystemMessageUser, propertyCollection, criteria, true, AllCount, sorting)
                .Select(it => (int)it[0])
                .ToList();
            // Calling Init again re-reads the ids and restarts the cursor at the first one.
            TakedCount = 0;
            IsInited = true;
        }
        private List<int> GetNextIds(Session session, int count) 
        {
            if (!IsInited)
            {
                Init(session);
            }
            // For example, with 2500 ids and a count of 1000, successive calls return 1000, 1000
            // and 500 ids, and MoreRows turns false after the third call.
            var ids = Ids.Skip(TakedCount).Take(count).ToList();
            TakedCount += ids.Count;
            if (TakedCount >= Ids.Count)
            {
                MoreRows = false;
            }
            return ids;
        }
        public DbSystemMessageUser[] GetNextDb(Session session)
        {
            var ids = GetNextIds(session, SelectBatchCount);
            // The loaded objects are sorted again by receive time so the batch keeps Init's
            // newest-first order.
            return session.GetObjectsByKeys<DbSystemMessageUser>(ids, true, true)
                .OrderByDescending(it => it.SystemMessageId.TimeReceivedUtc)
                .ToArray();
        }
        public SystemMessageUserRow[] GetNextRows(Session session) 
        {
            var dbarr = GetNextDb(session);
            if (dbarr.Length > 0)
            {
                // RowFilter is applied in memory after conversion, so a page can hold fewer than
                // SelectBatchCount rows, or none, while MoreRows is still true.
                return SystemMessageUserRow.FromDb(dbarr)
                    .AsQueryable()
                    .AppendWhere(new DevExpress.Data.Linq.CriteriaToExpressionConverterForObjects(), RowFilter)
                    .Cast<SystemMessageUserRow>()
                    .ToArray();
            }
            else
            {
                return new SystemMessageUserRow[0];
            }
        }

        private CriteriaOperator GetCriteria() 
        {
            List<CriteriaOperator> result = new List<CriteriaOperator>();
            if (this.Source != null)
            {
                // The source criteria get the "SystemMessageId." prefix, so their property paths
                // go through the referenced message.
                result.Add(this.Source.GetCriteria("SystemMessageId."));
            }
            result.Add(CriteriaOperator.Parse("[UserId] = ?", UserId));
            if (OnlyNotConfirm) 
            {
                result.Add(CriteriaOperator.Parse("Not [IsConfirm]"));
            }

            // All the collected conditions must hold together.
            return CriteriaOperator.And(result);
        }
    }
}
