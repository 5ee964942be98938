/*
 * Turns typed records into plain id/name items for the list-collection controls. Subclasses supply
 * three lookups: by id, by a set of ids, and all candidates except a set of ids. The Load methods
 * copy the results into VspListCollectionItem objects. Init must run first, because the lookups
 * use Session.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public abstract class VspListCollectionManagerBase<T> : IVspListCollectionManager where T : IIdProvider, INameProvider
    {
        protected VspListCollectionControlBase Owner { get; private set; }
        protected DevExpress.Xpo.UnitOfWork Session { get; private set; }

        public abstract IVspListCollectionManager Clone();

        public virtual void Init(DevExpress.Xpo.UnitOfWork session, VspListCollectionControlBase owner)
        {
            // Init simply overwrites both values, so calling it again rebinds the manager to
            // another session and owner.
            Owner = owner;
            Session = session;
        }

        public VspListCollectionItem[] LoadObjects(IEnumerable<int> objectIds)
        {
            IEnumerable<T> objects = GetObjectsFromIds(objectIds);
            // ToArray makes the lookup and the copying run now, while the session is still in use.
            return ToCollection(objects).ToArray();
        }
        public VspListCollectionItem LoadObject(int id)
        {
            // The id must match an existing object, since ToItem reads obj.Id directly.
            return ToItem(GetObject(id));
        }
        public VspListCollectionItem[] LoadObjectsExcept(IEnumerable<int> objectIds)
        {
            IEnumerable<T> objects = GetObjectsExceptIds(objectIds);
            return ToCollection(objects).ToArray();
        }

        protected abstract T GetObject(int id);
        protected abstract IEnumerable<T> GetObjectsFromIds(IEnumerable<int> objectIds);
        protected abstract IEnumerable<T> GetObjectsExceptIds(IEnumerable<int> objectIds);


        protected IEnumerable<VspListCollectionItem> ToCollection(IEnumerable<T> objects)
        {
            // Select is lazy; the Load methods materialize the result.
            return objects.Select(ToItem);
        }
        protected VspListCollectionItem ToItem(T obj)
        {
            // Only Id and Name are copied, so the item holds no reference to the record or its
            // session.
            return new VspListCollectionItem()
            {
                Id = obj.Id,
                Name = obj.Name
            };
        }

    }

}
