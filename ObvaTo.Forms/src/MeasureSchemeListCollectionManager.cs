/*
 * Serves measure-scheme-list records to the generic list-collection base. It looks them up by id
 * in the session, keeps only those StatusInfo allows, and offers StatusInfo's own list, minus
 * given ids, as candidates.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class MeasureSchemeListCollectionManager : VspListCollectionManagerBase<DbMeasureSchemeList>
    {
        protected override IEnumerable<DbMeasureSchemeList> GetObjectsFromIds(IEnumerable<int> objectIds)
        {
            // ToArray runs the query first; IsAllowedMeasureSchemeList then filters the fetched
            // rows in memory.
            return Session.Query<DbMeasureSchemeList>().Where(l => objectIds.Contains(l.Id)).ToArray().Where(i => StatusInfo.Default.IsAllowedMeasureSchemeList(i.Id));
        }

        protected override IEnumerable<DbMeasureSchemeList> GetObjectsExceptIds(IEnumerable<int> objectIds)
        {
            // Candidates come only from StatusInfo's list for this session, so ids outside it
            // never appear.
            return StatusInfo.Default.GetDbMeasureSchemeLists(Session).Where(l => !objectIds.Contains(l.Id));
        }

        protected override DbMeasureSchemeList GetObject(int id)
        {
            return Session.Query<DbMeasureSchemeList>().FirstOrDefault(l => l.Id == id);
        }

        public override IVspListCollectionManager Clone()
        {
            // The new instance is uninitialized; Init must set Session before any load.
            return new MeasureSchemeListCollectionManager();
        }
    }
}
