/*
 * Serves equipment-list records to the generic list-collection base. It looks records up by id in
 * the session, keeps only those StatusInfo allows, and offers StatusInfo's own list, minus given
 * ids, for picking.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class EquipListCollectionManager : VspListCollectionManagerBase<DbEquipList>
    {
        protected override IEnumerable<DbEquipList> GetObjectsFromIds(IEnumerable<int> objectIds)
        {
            // ToArray runs the database query first, so the IsAllowedEquipList check is applied in
            // memory to the fetched rows.
            return Session.Query<DbEquipList>().Where(l => objectIds.Contains(l.Id)).ToArray().Where(i => StatusInfo.Default.IsAllowedEquipList(i.Id));
        }

        protected override IEnumerable<DbEquipList> GetObjectsExceptIds(IEnumerable<int> objectIds)
        {
            return StatusInfo.Default.GetDbEquipLists(Session).Where(l => !objectIds.Contains(l.Id));
        }

        protected override DbEquipList GetObject(int id)
        {
            return Session.Query<DbEquipList>().FirstOrDefault(l => l.Id == id);
        }

        public override IVspListCollectionManager Clone()
        {
            // The clone has no session or owner yet; Init must be called before it loads anything.
            return new EquipListCollectionManager();
        }
    }
}
