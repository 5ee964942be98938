// Stand-in for DevExpress XPO (not the vendor's code): collections of persistent objects, sorting and query descriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class SortProperty
    {
        public CriteriaOperator Property { get; set; }
        public string PropertyName { get => (Property as OperandProperty)?.PropertyName ?? CriteriaOperator.ToString(Property); set => Property = new OperandProperty(value); }
        public SortingDirection Direction { get; set; }
        public SortProperty() { }
        public SortProperty(string propertyName, SortingDirection direction) : this(new OperandProperty(propertyName), direction) { }
        public SortProperty(CriteriaOperator property, SortingDirection direction) { Property = property; Direction = direction; }
    }

    public class SortingCollection : List<SortProperty>
    {
        public SortingCollection() { }
        public SortingCollection(params SortProperty[] sortProperties) : base(sortProperties ?? new SortProperty[0]) { }
        public SortingCollection(IEnumerable<SortProperty> sortProperties) : base(sortProperties) { }
    }

    /// <summary>
    /// A list of persistent objects loaded on first use: either the objects of a class matching
    /// Criteria, or, for an association, the objects whose reference points at the owner.
    /// </summary>
    public abstract class XPBaseCollection : IList, ITypedList, IDisposable
    {
        readonly List<object> items = new List<object>();
        CriteriaOperator criteria;
        bool loaded;
        internal readonly PersistentBase Owner;
        internal readonly XPMemberInfo OwnerMember;

        public Session Session { get; }
        public XPClassInfo ObjectClassInfo { get; }
        public bool LoadingEnabled { get; set; } = true;
        public bool SelectDeleted { get; set; }
        public bool DeleteObjectOnRemove { get; set; }
        public int TopReturnedRecords { get; set; }
        public int SkipReturnedRecords { get; set; }
        public SortingCollection Sorting { get; set; } = new SortingCollection();
        public CriteriaOperator Filter { get; set; }

        protected XPBaseCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator criteria, SortProperty[] sorting, bool loadingEnabled)
        {
            Session = session;
            ObjectClassInfo = objectClassInfo;
            this.criteria = criteria;
            LoadingEnabled = loadingEnabled;
            if (sorting != null) Sorting.AddRange(sorting);
        }

        internal protected XPBaseCollection(Session session, PersistentBase owner, XPMemberInfo collectionMember)
            : this(session, collectionMember.CollectionElementType, null, null, true)
        {
            Owner = owner;
            OwnerMember = collectionMember;
        }

        public CriteriaOperator Criteria
        {
            get => criteria;
            set { criteria = value; Reload(); }
        }

        XPMemberInfo AssociationReference => OwnerMember?.GetAssociatedMember();

        public void Load()
        {
            if (loaded) return;
            loaded = true;
            if (!LoadingEnabled || Session == null) return;
            if (Owner != null)
            {
                var reference = AssociationReference;
                if (reference == null || Owner.IsNewInSession) return;
                var condition = new BinaryOperator(new OperandProperty(reference.Name), new OperandValue(Owner.ClassInfo.GetId(Owner)), BinaryOperatorType.Equal);
                var found = Session.GetObjects(ObjectClassInfo, condition, Sorting, SkipReturnedRecords, TopReturnedRecords, SelectDeleted, false).Cast<object>();
                // Objects that this session has moved to another owner or deleted are left out; ones moved here are kept.
                items.AddRange(found.Where(o => reference.GetValue(o) == Owner && !((PersistentBase)o).IsDeletedInSession));
            }
            else
                items.AddRange(Session.GetObjects(ObjectClassInfo, criteria, Sorting, SkipReturnedRecords, TopReturnedRecords, SelectDeleted, false).Cast<object>());
        }

        public void Reload()
        {
            items.Clear();
            loaded = false;
        }

        IEnumerable<object> Visible
        {
            get
            {
                Load();
                if (ReferenceEquals(Filter, null)) return items;
                var evaluator = new CriteriaEvaluator();
                return items.Where(o => evaluator.Fit(Filter, o));
            }
        }

        internal void AddLoaded(object obj)
        {
            if (loaded && !items.Contains(obj)) items.Add(obj);
        }
        internal void RemoveLoaded(object obj)
        {
            if (loaded) items.Remove(obj);
        }

        public virtual int BaseAdd(object newObject)
        {
            Load();
            var reference = AssociationReference;
            if (reference != null) reference.SetValue(newObject, Owner);
            if (!items.Contains(newObject)) items.Add(newObject);
            int index = items.IndexOf(newObject);
            return index;
        }

        public virtual bool BaseRemove(object theObject)
        {
            Load();
            if (!items.Contains(theObject)) return false;
            var reference = AssociationReference;
            if (reference != null && reference.GetValue(theObject) == Owner) reference.SetValue(theObject, null);
            items.Remove(theObject);
            if (DeleteObjectOnRemove) Session.Delete(theObject);
            return true;
        }

        public int BaseIndexOf(object theObject) => Visible.ToList().IndexOf(theObject);

        public int Count => Visible.Count();
        public object this[int index] { get => Visible.ElementAt(index); set => throw new NotSupportedException(); }
        public bool Contains(object value) => Visible.Contains(value);
        public int IndexOf(object value) => BaseIndexOf(value);
        public int Add(object value) => BaseAdd(value);
        public void Remove(object value) => BaseRemove(value);
        public void Clear() { foreach (var o in Visible.ToList()) BaseRemove(o); }
        public void CopyTo(Array array, int index) { foreach (var o in Visible) array.SetValue(o, index++); }
        public IEnumerator GetEnumerator() => Visible.ToList().GetEnumerator();
        void IList.Insert(int index, object value) => BaseAdd(value);
        void IList.RemoveAt(int index) => BaseRemove(this[index]);
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;

        /// <summary>One column per member of the class, members made at run time included.</summary>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) =>
            new PropertyDescriptorCollection(ObjectClassInfo == null ? new PropertyDescriptor[0]
                : ObjectClassInfo.Members.Where(m => !m.IsCollection && !(m is ServiceField)).Select(m => (PropertyDescriptor)new XPMemberDescriptor(m)).ToArray());
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => ObjectClassInfo?.ClassName ?? string.Empty;

        public void Dispose() { }
    }

    /// <summary>Reads and writes a member through its metadata, for data binding.</summary>
    public class XPMemberDescriptor : PropertyDescriptor
    {
        public XPMemberInfo Member { get; }
        public XPMemberDescriptor(XPMemberInfo member) : base(member.Name, null) { Member = member; }
        public override Type ComponentType => Member.Owner.ClassType;
        public override Type PropertyType => Member.MemberType;
        public override bool IsReadOnly => Member.IsReadOnly;
        public override object GetValue(object component) => Member.GetValue(component);
        public override void SetValue(object component, object value) => Member.SetValue(component, value);
        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) => false;
    }

    public class XPCollection : XPBaseCollection
    {
        public XPCollection(Session session, XPClassInfo objectClassInfo) : this(session, objectClassInfo, (CriteriaOperator)null) { }
        public XPCollection(Session session, XPClassInfo objectClassInfo, bool loadingEnabled) : base(session, objectClassInfo, null, null, loadingEnabled) { }
        public XPCollection(Session session, XPClassInfo objectClassInfo, CriteriaOperator theCriteria, params SortProperty[] sortProperties) : base(session, objectClassInfo, theCriteria, sortProperties, true) { }
        public XPCollection(Session session, Type objType) : this(session, session.GetClassInfo(objType), (CriteriaOperator)null) { }
        public XPCollection(Session session, Type objType, bool loadingEnabled) : this(session, session.GetClassInfo(objType), loadingEnabled) { }
        public XPCollection(Session session, Type objType, CriteriaOperator theCriteria, params SortProperty[] sortProperties) : this(session, session.GetClassInfo(objType), theCriteria, sortProperties) { }
        internal XPCollection(Session session, PersistentBase owner, XPMemberInfo collectionMember) : base(session, owner, collectionMember) { }
        public void AddRange(IEnumerable objects) { foreach (var o in objects) BaseAdd(o); }
    }

    public class XPCollection<T> : XPBaseCollection, IList<T>, IReadOnlyList<T> where T : class
    {
        public XPCollection() : this(XpoDefault.GetSession()) { }
        public XPCollection(Session session) : this(session, (CriteriaOperator)null) { }
        public XPCollection(Session session, bool loadingEnabled) : base(session, session.GetClassInfo(typeof(T)), null, null, loadingEnabled) { }
        public XPCollection(Session session, CriteriaOperator theCriteria, params SortProperty[] sortProperties) : base(session, session.GetClassInfo(typeof(T)), theCriteria, sortProperties, true) { }
        public XPCollection(Session session, IEnumerable<T> originalCollection) : this(session, false)
        {
            foreach (var item in originalCollection) BaseAdd(item);
        }
        internal XPCollection(Session session, PersistentBase owner, XPMemberInfo collectionMember) : base(session, owner, collectionMember) { }

        public new T this[int index] { get => (T)base[index]; set => throw new NotSupportedException(); }
        public void Add(T newObject) => BaseAdd(newObject);
        public void AddRange(IEnumerable<T> objects) { foreach (var o in objects) BaseAdd(o); }
        public bool Remove(T theObject) => BaseRemove(theObject);
        public bool Contains(T item) => base.Contains(item);
        public int IndexOf(T item) => base.IndexOf(item);
        public void CopyTo(T[] array, int arrayIndex) { foreach (T o in (IEnumerable)this) array[arrayIndex++] = o; }
        public T Lookup(object key) => this.FirstOrDefault(o => Equals(Session.NormalizeKey(ObjectClassInfo, key), Session.NormalizeKey(ObjectClassInfo, ObjectClassInfo.GetId(o))));
        void IList<T>.Insert(int index, T item) => BaseAdd(item);
        void IList<T>.RemoveAt(int index) => BaseRemove(this[index]);
        bool ICollection<T>.IsReadOnly => false;
        public new IEnumerator<T> GetEnumerator() => ((IEnumerable)this).Cast<T>().ToList().GetEnumerator();
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => base.GetEnumerator();
    }

    /// <summary>A query for one class, as handed to IObjectLayer.LoadObjects.</summary>
    public class ObjectsQuery
    {
        public XPClassInfo ClassInfo { get; }
        public CriteriaOperator Criteria { get; }
        public SortingCollection Sorting { get; }
        public int SkipSelectedRecords { get; }
        public int TopSelectedRecords { get; }
        public bool Force { get; }
        public ObjectsQuery(XPClassInfo classInfo) : this(classInfo, null) { }
        public ObjectsQuery(XPClassInfo classInfo, CriteriaOperator criteria) : this(classInfo, criteria, null, 0, 0, null, false) { }
        public ObjectsQuery(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, CollectionCriteriaPatternType collectionCriteriaPattern, bool force)
            : this(classInfo, criteria, sorting, 0, topSelectedRecords, collectionCriteriaPattern, force) { }
        /// <summary>
        /// The collectionCriteriaPattern argument is dropped and never kept on the query, while
        /// XPO's ObjectsQuery keeps it as a property.
        /// </summary>
        public ObjectsQuery(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, CollectionCriteriaPatternType collectionCriteriaPattern, bool force)
        {
            ClassInfo = classInfo; Criteria = criteria; Sorting = sorting; SkipSelectedRecords = skipSelectedRecords; TopSelectedRecords = topSelectedRecords; Force = force;
        }
    }

    public class CollectionCriteriaPatternType { }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>A set of objects compared by reference, kept in insertion order.</summary>
    public class ObjectSet : ICollection, IEnumerable<object>
    {
        readonly List<object> list = new List<object>();
        readonly HashSet<object> set = new HashSet<object>(ReferenceEqualityComparer.Default);

        public ObjectSet() { }
        public ObjectSet(int capacity) { list.Capacity = capacity; }
        public ObjectSet(IEnumerable objects) { foreach (var o in objects) Add(o); }

        public int Count => list.Count;
        public bool Add(object obj)
        {
            if (!set.Add(obj)) return false;
            list.Add(obj);
            return true;
        }
        public bool Remove(object obj)
        {
            if (!set.Remove(obj)) return false;
            list.Remove(obj);
            return true;
        }
        public bool Contains(object obj) => obj != null && set.Contains(obj);
        public void Clear() { list.Clear(); set.Clear(); }
        public void CopyTo(Array array, int index) { foreach (var o in list) array.SetValue(o, index++); }
        public IEnumerator<object> GetEnumerator() => list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Default = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    public static class SessionIdentityMap
    {
        /// <summary>Forgets the object, so the next read by its key loads a fresh instance.</summary>
        public static void UnregisterObject(Session session, object theObject) => session.UnregisterFromIdentityMap((PersistentBase)theObject);
        /// <summary>The loaded objects of the class in the session's identity map, as a collection.</summary>
        public static object GetMap(Session session, XPClassInfo classInfo) => session.GetIdentityMapObjects(classInfo);
    }

    public interface IObjectLayer
    {
        ICollection[] LoadObjects(Session session, ObjectsQuery[] queries);
    }

    /// <summary>Loads each query through the session.</summary>
    public sealed class SimpleObjectLayer : IObjectLayer
    {
        public static readonly SimpleObjectLayer Instance = new SimpleObjectLayer();
        public ICollection[] LoadObjects(Session session, ObjectsQuery[] queries) => session.GetObjects(queries);
    }
}
