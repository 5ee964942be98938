// Stand-in for DevExpress XPO (not the vendor's code): Session, UnitOfWork and NestedUnitOfWork with identity map, loading and saving.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo
{
    public delegate void SessionManipulationEventHandler(object sender, SessionManipulationEventArgs e);
    public delegate void SessionOperationFailEventHandler(object sender, SessionOperationFailEventArgs e);
    public delegate void ObjectManipulationEventHandler(object sender, ObjectManipulationEventArgs e);

    public class SessionManipulationEventArgs : EventArgs
    {
        public Session Session { get; }
        public SessionManipulationEventArgs(Session session) { Session = session; }
    }
    public class SessionOperationFailEventArgs : SessionManipulationEventArgs
    {
        public Exception Exception { get; }
        public bool Handled { get; set; }
        public SessionOperationFailEventArgs(Session session, Exception exception) : base(session) { Exception = exception; }
    }
    public class ObjectManipulationEventArgs : SessionManipulationEventArgs
    {
        public object Object { get; }
        public ObjectManipulationEventArgs(Session session, object theObject) : base(session) { Object = theObject; }
    }

    public enum PersistentCriteriaEvaluationBehavior { BeforeTransaction, InTransaction }

    /// <summary>
    /// Loads objects through its data layer and keeps one instance per key (the identity map).
    /// A plain session writes on Save/Delete unless a transaction is open; a unit of work tracks
    /// every change and writes all of them on CommitChanges.
    /// </summary>
    public class Session : Component, IDataLayerProvider, IObjectLayerProvider, IXPDictionaryProvider
    {
        readonly Dictionary<XPClassInfo, Dictionary<object, PersistentBase>> identityMap = new Dictionary<XPClassInfo, Dictionary<object, PersistentBase>>();
        readonly IDisposable[] disposeOnDisconnect;
        internal readonly ObjectSet objectsToSave = new ObjectSet();
        internal readonly ObjectSet objectsToDelete = new ObjectSet();
        internal int loadingDepth;
        internal XPDictionary dictionary;
        IDataLayer dataLayer;

        public Session() : this(XpoDefault.DataLayer) { }

        /// <summary>LINQ query over the persistent class T (also callable without a using of DevExpress.Xpo).</summary>
        public XPQuery<T> Query<T>() => new XPQuery<T>(this);
        public Session(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
        {
            dataLayer = layer;
            this.disposeOnDisconnect = disposeOnDisconnect;
        }
        public Session(XPDictionary dictionary) : this((IDataLayer)null) { this.dictionary = dictionary; }

        public IDataLayer DataLayer => dataLayer ?? (dataLayer = XpoDefault.DataLayer);
        public XPDictionary Dictionary => dictionary ?? DataLayer?.Dictionary ?? XpoDefault.Dictionary;
        public IObjectLayer ObjectLayer => SimpleObjectLayer.Instance;
        public bool TrackPropertiesModifications { get; set; }
        public bool IsObjectsLoading => loadingDepth > 0;
        public bool IsObjectsSaving { get; private set; }
        public bool InTransaction { get; protected set; }
        public bool IsConnected => DataLayer != null;
        public virtual AutoCreateOption AutoCreateOption => DataLayer?.AutoCreateOption ?? AutoCreateOption.SchemaAlreadyExists;
        /// <summary>Set on a unit of work: every new or changed object is written by the next commit.</summary>
        protected internal bool TrackChanges { get; set; }

        public event SessionManipulationEventHandler AfterCommitTransaction;
        public event SessionManipulationEventHandler BeforeFlushChanges;
        public event SessionOperationFailEventHandler FailedFlushChanges;
        public event ObjectManipulationEventHandler ObjectDeleted;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                objectsToSave.Clear();
                objectsToDelete.Clear();
                identityMap.Clear();
                if (disposeOnDisconnect != null) foreach (var d in disposeOnDisconnect) d?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region class info

        public XPClassInfo GetClassInfo(Type classType) => Dictionary.GetClassInfo(classType);
        public XPClassInfo GetClassInfo<T>() => GetClassInfo(typeof(T));
        public XPClassInfo GetClassInfo(object theObject) => theObject is PersistentBase pb ? pb.ClassInfo : GetClassInfo(theObject.GetType());
        public XPClassInfo GetClassInfo(string assemblyName, string className) => Dictionary.GetClassInfo(assemblyName, className);

        #endregion

        #region identity map and object state

        Dictionary<object, PersistentBase> MapOf(XPClassInfo ci)
        {
            if (!identityMap.TryGetValue(ci, out var map)) identityMap[ci] = map = new Dictionary<object, PersistentBase>();
            return map;
        }

        internal static object NormalizeKey(XPClassInfo ci, object key) =>
            key == null ? null : key is PersistentBase pb ? pb.ClassInfo.GetId(pb) : XPMemberInfo.ConvertTo(key, ci.KeyProperty.MemberType);

        public object GetLoadedObjectByKey(XPClassInfo classInfo, object id)
        {
            if (id == null) return null;
            return MapOf(classInfo).TryGetValue(NormalizeKey(classInfo, id), out var obj) ? obj : null;
        }
        public T GetLoadedObjectByKey<T>(object id) => (T)GetLoadedObjectByKey(GetClassInfo(typeof(T)), id);

        internal void UnregisterFromIdentityMap(PersistentBase obj)
        {
            var map = MapOf(obj.ClassInfo);
            var key = NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj));
            if (map.TryGetValue(key, out var known) && known == obj) map.Remove(key);
        }

        /// <summary>The objects of the class that the session holds in its identity map (a snapshot).</summary>
        internal ICollection GetIdentityMapObjects(XPClassInfo ci) => identityMap.TryGetValue(ci, out var map) ? map.Values.ToList() : new List<PersistentBase>();

        internal void RegisterInIdentityMap(PersistentBase obj) => MapOf(obj.ClassInfo)[NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj))] = obj;

        internal void RegisterNewObject(PersistentBase obj)
        {
            obj.IsNewInSession = true;
            if (TrackChanges) objectsToSave.Add(obj);
        }

        /// <summary>When false, changing a property that is not stored does not mark the object for saving.</summary>
        public bool IsObjectModifiedOnNonPersistentPropertyChange { get; set; } = true;

        internal virtual void OnObjectChanged(PersistentBase obj, string propertyName, object oldValue, object newValue)
        {
            var member = obj.ClassInfo.FindMember(propertyName);
            if (TrackChanges && !obj.IsDeletedInSession && (IsObjectModifiedOnNonPersistentPropertyChange || member != null && member.IsPersistent)) objectsToSave.Add(obj);
            if (member == null || member.ReferenceType == null || !member.IsAssociation) return;
            var collectionMember = member.GetAssociatedMember();
            if (collectionMember == null) return;
            (oldValue as PersistentBase)?.FindLoadedCollection(collectionMember.Name)?.RemoveLoaded(obj);
            (newValue as PersistentBase)?.FindLoadedCollection(collectionMember.Name)?.AddLoaded(obj);
        }

        public bool IsNewObject(object theObject) => theObject is PersistentBase pb && pb.IsNewInSession;
        public bool IsObjectToSave(object theObject) => objectsToSave.Contains(theObject);
        /// <summary>
        /// The includeParent argument is ignored in this stub, so only this session's own pending
        /// saves are checked. In XPO, passing true also checks the parent sessions of a nested unit
        /// of work.
        /// </summary>
        public bool IsObjectToSave(object theObject, bool includeParent) => IsObjectToSave(theObject);
        public ICollection GetObjectsToSave() => new ObjectSet(objectsToSave);
        /// <summary>
        /// includeParent is ignored here and in GetObjectsToDelete below, so a nested unit of work
        /// reports only its own pending objects. In XPO, passing true also adds the pending objects
        /// of its parent sessions.
        /// </summary>
        public ICollection GetObjectsToSave(bool includeParent) => GetObjectsToSave();
        public ICollection GetObjectsToDelete() => new ObjectSet(objectsToDelete);
        public ICollection GetObjectsToDelete(bool includeParent) => GetObjectsToDelete();
        public object GetKeyValue(object theObject) => GetClassInfo(theObject).GetId(theObject);

        /// <summary>Forgets every loaded object; later reads load fresh instances.</summary>
        public void DropIdentityMap() => identityMap.Clear();

        /// <summary>Forgets pending saves and deletes; changed objects are dropped from the identity map so they load again.</summary>
        public virtual void DropChanges()
        {
            foreach (PersistentBase obj in objectsToSave.Cast<PersistentBase>().Concat(objectsToDelete.Cast<PersistentBase>()).ToList())
            {
                obj.IsDeletedInSession = false;
                if (!obj.IsNewInSession && MapOf(obj.ClassInfo).TryGetValue(NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj)), out var known) && known == obj)
                    MapOf(obj.ClassInfo).Remove(NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj)));
            }
            objectsToSave.Clear();
            objectsToDelete.Clear();
        }

        #endregion

        #region loading

        public object GetObjectByKey(XPClassInfo classInfo, object id, bool alwaysGetFromDb)
        {
            if (id == null) return null;
            if (!alwaysGetFromDb)
            {
                var known = GetLoadedObjectByKey(classInfo, id);
                if (known != null) return known;
            }
            return LoadByKeys(classInfo, new[] { NormalizeKey(classInfo, id) }, alwaysGetFromDb).FirstOrDefault();
        }
        public object GetObjectByKey(XPClassInfo classInfo, object id) => GetObjectByKey(classInfo, id, false);
        public object GetObjectByKey(Type classType, object id) => GetObjectByKey(GetClassInfo(classType), id, false);
        public object GetObjectByKey(Type classType, object id, bool alwaysGetFromDb) => GetObjectByKey(GetClassInfo(classType), id, alwaysGetFromDb);
        public T GetObjectByKey<T>(object id) => (T)GetObjectByKey(GetClassInfo(typeof(T)), id, false);
        public T GetObjectByKey<T>(object id, bool alwaysGetFromDb) => (T)GetObjectByKey(GetClassInfo(typeof(T)), id, alwaysGetFromDb);

        public ICollection GetObjectsByKey(XPClassInfo classInfo, ICollection idCollection, bool alwaysGetFromDb)
        {
            var keys = idCollection.Cast<object>().Where(k => k != null).Select(k => NormalizeKey(classInfo, k)).ToList();
            var missing = alwaysGetFromDb ? keys : keys.Where(k => GetLoadedObjectByKey(classInfo, k) == null).ToList();
            if (missing.Count > 0) LoadByKeys(classInfo, missing.Distinct().ToList(), alwaysGetFromDb);
            return keys.Select(k => GetLoadedObjectByKey(classInfo, k)).Where(o => o != null).ToList();
        }
        public ICollection GetObjectsByKey(XPClassInfo classInfo, ICollection idCollection) => GetObjectsByKey(classInfo, idCollection, false);
        public ICollection GetObjectsByKey(Type classType, ICollection idCollection, bool alwaysGetFromDb) => GetObjectsByKey(GetClassInfo(classType), idCollection, alwaysGetFromDb);
        public ICollection<T> GetObjectsByKey<T>(IEnumerable idCollection, bool alwaysGetFromDb) => GetObjectsByKey(GetClassInfo(typeof(T)), idCollection.Cast<object>().ToList(), alwaysGetFromDb).Cast<T>().ToList();

        /// <summary>Reads objects by key in batches that stay within XpoDefault.MaxInSize.</summary>
        internal List<object> LoadByKeys(XPClassInfo ci, IList<object> keys, bool force)
        {
            var result = new List<object>();
            var key = ci.KeyProperty;
            if (key.IsStruct)
            {
                foreach (var k in keys)
                {
                    var condition = CriteriaOperator.And(key.SubMembers.Select(s => (CriteriaOperator)new BinaryOperator(new OperandProperty(s.Name), new OperandValue(s.GetValueOfStruct(k)), BinaryOperatorType.Equal)));
                    result.AddRange(LoadObjectsCore(ci, condition, null, 0, 0, force));
                }
                return result;
            }
            int chunk = Math.Max(1, XpoDefault.MaxInSize);
            for (int i = 0; i < keys.Count; i += chunk)
            {
                var part = keys.Skip(i).Take(chunk).ToList();
                CriteriaOperator condition = part.Count == 1
                    ? new BinaryOperator(new OperandProperty(key.Name), new OperandValue(part[0]), BinaryOperatorType.Equal)
                    : (CriteriaOperator)new InOperator(new OperandProperty(key.Name), part.Select(p => (CriteriaOperator)new OperandValue(p)));
                result.AddRange(LoadObjectsCore(ci, condition, null, 0, 0, force));
            }
            return result;
        }

        public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, bool selectDeleted, bool force) =>
            GetObjects(classInfo, criteria, sorting, 0, topSelectedRecords, selectDeleted, force);
        /// <summary>
        /// selectDeleted is ignored in this stub. In XPO it makes the query also return objects
        /// marked deleted under deferred deletion. Here, deletes remove rows, so there is nothing
        /// more to select.
        /// </summary>
        public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, bool selectDeleted, bool force) =>
            LoadObjectsCore(classInfo, criteria, sorting, skipSelectedRecords, topSelectedRecords, force);
        public ICollection[] GetObjects(params ObjectsQuery[] queries) =>
            queries.Select(q => GetObjects(q.ClassInfo, q.Criteria, q.Sorting, q.SkipSelectedRecords, q.TopSelectedRecords, false, q.Force)).ToArray();
        public ICollection<T> GetObjects<T>(CriteriaOperator criteria) => GetObjects(GetClassInfo(typeof(T)), criteria, null, 0, false, false).Cast<T>().ToList();

        public object FindObject(XPClassInfo classInfo, CriteriaOperator criteria, bool selectDeleted) => GetObjects(classInfo, criteria, null, 1, selectDeleted, false).Cast<object>().FirstOrDefault();
        public object FindObject(XPClassInfo classInfo, CriteriaOperator criteria) => FindObject(classInfo, criteria, false);
        public object FindObject(Type classType, CriteriaOperator criteria) => FindObject(GetClassInfo(classType), criteria, false);
        public object FindObject(Type classType, CriteriaOperator criteria, bool selectDeleted) => FindObject(GetClassInfo(classType), criteria, selectDeleted);
        public T FindObject<T>(CriteriaOperator criteria) => (T)FindObject(GetClassInfo(typeof(T)), criteria, false);
        public T FindObject<T>(CriteriaOperator criteria, bool selectDeleted) => (T)FindObject(GetClassInfo(typeof(T)), criteria, selectDeleted);
        /// <summary>
        /// The behavior argument is ignored in this stub, so the database is always queried and an
        /// unsaved new object is never found. In XPO, InTransaction also searches the session's
        /// uncommitted changes.
        /// </summary>
        public T FindObject<T>(PersistentCriteriaEvaluationBehavior behavior, CriteriaOperator criteria) => FindObject<T>(criteria);
        public object FindObject(PersistentCriteriaEvaluationBehavior behavior, XPClassInfo classInfo, CriteriaOperator criteria) => FindObject(classInfo, criteria);

        internal void EnsureSchema(params XPClassInfo[] classes) => (DataLayer as BaseDataLayer)?.EnsureSchema(classes);

        /// <summary>
        /// Runs the query in the database when the criteria can be written as SQL; otherwise every
        /// object of the class is read and the criteria are evaluated in memory.
        /// </summary>
        internal virtual List<object> LoadObjectsCore(XPClassInfo ci, CriteriaOperator criteria, SortingCollection sorting, int skip, int top, bool force)
        {
            var builder = new StatementBuilder(ci);
            SelectStatement select = null;
            try { select = builder.BuildObjectsSelect(criteria, sorting, skip, top); }
            catch (NotSupportedException) { }
            if (select == null)
                return InMemoryQuery(LoadObjectsCore(ci, null, null, 0, 0, force), criteria, sorting, skip, top);
            EnsureSchema(ci);
            var rows = DataLayer.SelectData(select).ResultSet[0].Rows;
            return Materialize(ci, builder.LoadedMembers, rows, force);
        }

        internal static List<object> InMemoryQuery(IEnumerable<object> objects, CriteriaOperator criteria, SortingCollection sorting, int skip, int top)
        {
            var evaluator = new CriteriaEvaluator();
            IEnumerable<object> result = objects.Where(o => evaluator.Fit(criteria, o));
            if (sorting != null && sorting.Count > 0)
            {
                IOrderedEnumerable<object> ordered = null;
                foreach (SortProperty sort in sorting)
                {
                    Func<object, object> key = o => evaluator.Evaluate(sort.Property, o);
                    var comparer = Comparer<object>.Create(CriteriaEvaluator.Compare);
                    ordered = ordered == null
                        ? (sort.Direction == SortingDirection.Descending ? result.OrderByDescending(key, comparer) : result.OrderBy(key, comparer))
                        : (sort.Direction == SortingDirection.Descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
                }
                result = ordered;
            }
            if (skip > 0) result = result.Skip(skip);
            if (top > 0) result = result.Take(top);
            return result.ToList();
        }

        List<object> Materialize(XPClassInfo ci, List<XPMemberInfo> members, SelectStatementResultRow[] rows, bool force)
        {
            var result = new List<object>(rows.Length);
            var filled = new List<PersistentBase>();
            var references = new List<Tuple<PersistentBase, XPMemberInfo, object>>();
            var key = ci.KeyProperty;
            var map = MapOf(ci);
            loadingDepth++;
            try
            {
                foreach (var row in rows)
                {
                    var values = row.Values;
                    object keyValue = key.IsStruct ? key.BuildStruct(members, values) : XPMemberInfo.ConvertTo(values[members.IndexOf(key)], key.MemberType);
                    map.TryGetValue(keyValue, out var obj);
                    bool fill = obj == null || (force && !obj.HasModifications && !obj.IsNewInSession && !obj.IsDeletedInSession);
                    if (obj == null)
                    {
                        obj = (PersistentBase)ci.CreateObject(this);
                        map[keyValue] = obj;
                    }
                    if (fill)
                    {
                        obj.isLoading = true;
                        ((IXPObject)obj).OnLoading();
                        for (int i = 0; i < members.Count; i++)
                        {
                            var m = members[i];
                            if (m.Parent != null && m.Parent.IsKey) continue;
                            if (m.ReferenceType != null)
                                references.Add(Tuple.Create(obj, m, values[i] == null ? null : NormalizeKey(m.ReferenceType, values[i])));
                            else
                            {
                                var v = values[i];
                                var converter = m.Converter;
                                if (converter != null) v = converter.ConvertFromStorageType(XPMemberInfo.ConvertTo(v, converter.StorageType));
                                m.SetValue(obj, v);
                            }
                        }
                        if (key.IsStruct) key.SetValue(obj, keyValue);
                        foreach (var delayed in ci.Members.Where(m => m.IsDelayed)) obj.ForgetStoredValue(delayed.Name);
                        filled.Add(obj);
                    }
                    result.Add(obj);
                }
                foreach (var group in references.Where(r => r.Item3 != null).GroupBy(r => r.Item2.ReferenceType))
                {
                    var missing = group.Select(r => r.Item3).Distinct().Where(k => GetLoadedObjectByKey(group.Key, k) == null).ToList();
                    if (missing.Count > 0) LoadByKeys(group.Key, missing, false);
                }
                foreach (var r in references) r.Item2.SetValue(r.Item1, r.Item3 == null ? null : GetLoadedObjectByKey(r.Item2.ReferenceType, r.Item3));
                foreach (var obj in filled)
                {
                    obj.isLoading = false;
                    obj.ClearModified();
                    obj.IsNewInSession = false;
                    ((IXPObject)obj).OnLoaded();
                }
            }
            finally
            {
                loadingDepth--;
                foreach (var obj in filled) obj.isLoading = false;
            }
            return result;
        }

        internal virtual object LoadDelayedValue(PersistentBase obj, XPMemberInfo member)
        {
            var ci = obj.ClassInfo;
            var select = new SelectStatement(ci.Table, "N0");
            select.Operands.Add(new QueryOperand(member.MappingField, "N0"));
            select.Condition = StatementBuilder.KeyCondition(ci, ci.GetId(obj), "N0");
            var rows = DataLayer.SelectData(select).ResultSet[0].Rows;
            return rows.Length == 0 ? null : XPMemberInfo.ConvertTo(rows[0].Values[0], member.MemberType);
        }

        public void Reload(object theObject) => Reload(theObject, false);
        /// <summary>
        /// forceAggregatesReload is ignored in this stub: only the object's own row is read again,
        /// with force set. XPO also reloads the object's aggregated collections when the flag is
        /// true.
        /// </summary>
        public virtual void Reload(object theObject, bool forceAggregatesReload)
        {
            var obj = (PersistentBase)theObject;
            if (obj.IsNewInSession) return;
            obj.ClearModified();
            objectsToSave.Remove(obj);
            LoadByKeys(obj.ClassInfo, new[] { NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj)) }, true);
        }

        #endregion

        #region evaluate and select data

        public object Evaluate(XPClassInfo classInfo, CriteriaOperator expression, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null) && !StatementBuilder.UsesProperties(expression))
            {
                var select = new SelectStatement();
                select.Operands.Add(new StatementBuilder(classInfo).TranslateExpression(expression));
                return DataLayer.SelectData(select).ResultSet[0].Rows.FirstOrDefault()?.Values[0];
            }
            var rows = SelectData(classInfo, new CriteriaOperatorCollection { expression }, criteria, null, null, false, 0, 1, null);
            return rows.Count > 0 ? rows[0][0] : null;
        }
        public object Evaluate(Type objType, CriteriaOperator expression, CriteriaOperator criteria) => Evaluate(GetClassInfo(objType), expression, criteria);
        public object Evaluate<T>(CriteriaOperator expression, CriteriaOperator criteria) => Evaluate(GetClassInfo(typeof(T)), expression, criteria);

        public List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria, bool selectDeleted, int skipSelectedRecords, int topReturnedRecords, SortingCollection sorting) =>
            SelectData(classInfo, properties, criteria, null, null, selectDeleted, skipSelectedRecords, topReturnedRecords, sorting);
        public List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria, bool selectDeleted, int topReturnedRecords, SortingCollection sorting) =>
            SelectData(classInfo, properties, criteria, null, null, selectDeleted, 0, topReturnedRecords, sorting);
        public List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria, CriteriaOperatorCollection groupProperties, CriteriaOperator groupCriteria, bool selectDeleted, int topReturnedRecords, SortingCollection sorting) =>
            SelectData(classInfo, properties, criteria, groupProperties, groupCriteria, selectDeleted, 0, topReturnedRecords, sorting);
        public List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria, CriteriaOperatorCollection groupProperties, CriteriaOperator groupCriteria, bool selectDeleted, int skipSelectedRecords, int topReturnedRecords) =>
            SelectData(classInfo, properties, criteria, groupProperties, groupCriteria, selectDeleted, skipSelectedRecords, topReturnedRecords, null);

        /// <summary>Reads computed values (columns, expressions, aggregates, optionally grouped) without making objects.</summary>
        public virtual List<object[]> SelectData(XPClassInfo classInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria, CriteriaOperatorCollection groupProperties,
            CriteriaOperator groupCriteria, bool selectDeleted, int skipSelectedRecords, int topReturnedRecords, SortingCollection sorting)
        {
            var builder = new StatementBuilder(classInfo);
            SelectStatement select = null;
            try { select = builder.BuildDataSelect(properties, criteria, groupProperties, groupCriteria, sorting, skipSelectedRecords, topReturnedRecords); }
            catch (NotSupportedException) { }
            if (select == null || this is NestedUnitOfWork)
                return InMemorySelectData(classInfo, properties, criteria, groupProperties, groupCriteria, skipSelectedRecords, topReturnedRecords, sorting);
            EnsureSchema(classInfo);
            var rows = DataLayer.SelectData(select).ResultSet[0].Rows;
            return rows.Select(r => StatementBuilder.ConvertResultRow(classInfo, properties, r.Values)).ToList();
        }

        List<object[]> InMemorySelectData(XPClassInfo ci, CriteriaOperatorCollection properties, CriteriaOperator criteria, CriteriaOperatorCollection groupProperties,
            CriteriaOperator groupCriteria, int skip, int top, SortingCollection sorting)
        {
            var objects = LoadObjectsCore(ci, criteria, null, 0, 0, false);
            var evaluator = new CriteriaEvaluator();
            bool aggregates = properties.Any(StatementBuilder.HasTopLevelAggregate);
            IEnumerable<IList> groups;
            if (groupProperties != null && groupProperties.Count > 0)
                groups = objects.GroupBy(o => string.Join("\u0001", groupProperties.Select(g => Convert.ToString(evaluator.Evaluate(g, o), System.Globalization.CultureInfo.InvariantCulture))))
                    .Select(g => (IList)g.ToList());
            else if (aggregates) groups = new[] { (IList)objects };
            else groups = objects.Select(o => (IList)new List<object> { o });
            var rows = groups.Where(g => ReferenceEquals(groupCriteria, null) || CriteriaEvaluator.IsTrue(evaluator.EvaluateOnGroup(groupCriteria, g)))
                .Select(g => properties.Select(p => evaluator.EvaluateOnGroup(p, g)).ToArray()).ToList();
            if (sorting != null && sorting.Count > 0)
            {
                var first = sorting[0];
                int index = properties.FindIndex(p => CriteriaOperator.ToString(p) == CriteriaOperator.ToString(first.Property));
                if (index >= 0)
                    rows = (first.Direction == SortingDirection.Descending ? rows.OrderByDescending(r => r[index], Comparer<object>.Create(CriteriaEvaluator.Compare)) : rows.OrderBy(r => r[index], Comparer<object>.Create(CriteriaEvaluator.Compare))).ToList();
            }
            IEnumerable<object[]> result = rows;
            if (skip > 0) result = result.Skip(skip);
            if (top > 0) result = result.Take(top);
            return result.Select(r => r.Select(v => v is PersistentBase pb ? pb.ClassInfo.GetId(pb) : v).ToArray()).ToList();
        }

        #endregion

        #region saving

        public virtual void Save(object theObject)
        {
            var obj = (PersistentBase)theObject;
            obj.IsDeletedInSession = false;
            objectsToDelete.Remove(obj);
            if (InTransaction) { objectsToSave.Add(obj); return; }
            BeginTransaction();
            objectsToSave.Add(obj);
            CommitTransaction();
        }
        public void Save(ICollection objects)
        {
            if (InTransaction) { foreach (var o in objects) Save(o); return; }
            BeginTransaction();
            foreach (var o in objects) Save(o);
            CommitTransaction();
        }

        public virtual void Delete(object theObject)
        {
            var obj = (PersistentBase)theObject;
            if (obj.IsDeletedInSession) return;
            if (InTransaction)
            {
                MarkDeleted(obj);
                return;
            }
            BeginTransaction();
            MarkDeleted(obj);
            CommitTransaction();
        }
        public void Delete(ICollection objects)
        {
            var list = objects.Cast<object>().ToList();
            if (InTransaction) { foreach (var o in list) Delete(o); return; }
            BeginTransaction();
            foreach (var o in list) Delete(o);
            CommitTransaction();
        }

        /// <summary>Aggregated collections are deleted with their owner (rows of the others are left to the database).</summary>
        void MarkDeleted(PersistentBase obj)
        {
            ((IXPObject)obj).OnDeleting();
            obj.IsDeletedInSession = true;
            objectsToSave.Remove(obj);
            if (!obj.IsNewInSession) objectsToDelete.Add(obj);
            foreach (var collectionMember in obj.ClassInfo.CollectionProperties)
            {
                var reference = collectionMember.GetAssociatedMember();
                if (reference == null || !collectionMember.IsAggregated || obj.IsNewInSession && obj.FindLoadedCollection(collectionMember.Name) == null) continue;
                var children = ((XPBaseCollection)collectionMember.GetValue(obj)).Cast<PersistentBase>().ToList();
                if (collectionMember.IsAggregated)
                    foreach (var child in children) if (!child.IsDeletedInSession) MarkDeleted(child);
            }
            foreach (var reference in obj.ClassInfo.ObjectProperties.Where(m => m.IsAssociation))
            {
                var owner = reference.GetValue(obj) as PersistentBase;
                var collection = reference.GetAssociatedMember();
                if (owner != null && collection != null) owner.FindLoadedCollection(collection.Name)?.RemoveLoaded(obj);
            }
        }

        public virtual void BeginTransaction()
        {
            if (InTransaction) throw new InvalidOperationException("The transaction is already started");
            InTransaction = true;
        }

        public virtual void CommitTransaction()
        {
            var args = new SessionManipulationEventArgs(this);
            try
            {
                FlushChanges();
            }
            catch (Exception)
            {
                if (!TrackChanges) InTransaction = false;
                throw;
            }
            InTransaction = false;
            AfterCommitTransaction?.Invoke(this, args);
        }

        public virtual void RollbackTransaction()
        {
            DropChanges();
            InTransaction = false;
        }

        /// <summary>Writes the pending objects now, in one ModifyData call.</summary>
        public virtual void FlushChanges()
        {
            if (objectsToSave.Count == 0 && objectsToDelete.Count == 0) return;
            BeforeFlushChanges?.Invoke(this, new SessionManipulationEventArgs(this));
            IsObjectsSaving = true;
            try
            {
                var notified = new HashSet<PersistentBase>();
                for (bool more = true; more;)
                {
                    more = false;
                    foreach (PersistentBase obj in objectsToSave.Cast<PersistentBase>().ToList())
                        if (notified.Add(obj))
                        {
                            more = true;
                            obj.IsSaving = true;
                            ((IXPObject)obj).OnSaving();
                        }
                }
                var toSave = objectsToSave.Cast<PersistentBase>().Where(o => !o.IsDeletedInSession).ToList();
                var toDelete = objectsToDelete.Cast<PersistentBase>().ToList();
                FlushCore(toSave, toDelete);
                objectsToSave.Clear();
                objectsToDelete.Clear();
                foreach (var obj in toSave) { obj.IsSaving = false; ((IXPObject)obj).OnSaved(); }
                foreach (var obj in toDelete) { ((IXPObject)obj).OnDeleted(); ObjectDeleted?.Invoke(this, new ObjectManipulationEventArgs(this, obj)); }
            }
            catch (Exception ex)
            {
                foreach (PersistentBase obj in objectsToSave) obj.IsSaving = false;
                var args = new SessionOperationFailEventArgs(this, ex);
                FailedFlushChanges?.Invoke(this, args);
                if (!args.Handled) throw;
            }
            finally
            {
                IsObjectsSaving = false;
            }
        }

        /// <summary>The members written for an object: every stored member except the key and the lock field (which the session adds itself).</summary>
        protected virtual MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference)
        {
            var obj = (PersistentBase)theObject;
            var ci = obj.ClassInfo;
            return new MemberInfoCollection(ci, ci.PersistentProperties.Where(m => !m.IsKey && !(m is ServiceField) && (!m.IsDelayed || obj.IsDelayedLoaded(m.Name) || !isUpdate)));
        }

        internal MemberInfoCollection PropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference) => GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);

        internal virtual void FlushCore(List<PersistentBase> toSave, List<PersistentBase> toDelete)
        {
            // Deleted objects that refer to other deleted ones are deleted first. Rows that refer to a deleted
            // object and are not deleted with it are left to the database's foreign key rules (immediate deletion).
            toDelete = OrderByDependencies(toDelete);
            toDelete.Reverse();
            // References to new objects that nobody saved are saved with their referrers.
            for (int i = 0; i < toSave.Count; i++)
                foreach (var m in toSave[i].ClassInfo.ObjectProperties)
                    if (m.GetValue(toSave[i]) is PersistentBase target && target.IsNewInSession && !target.IsDeletedInSession && !toSave.Contains(target))
                        toSave.Add(target);
            var inserts = OrderByDependencies(toSave.Where(o => o.IsNewInSession).ToList());
            var holder = new Generators.BatchWideDataHolder4Modification(this);
            var statements = new List<ModificationStatement>();
            var lockValues = new Dictionary<PersistentBase, int>();
            foreach (var obj in inserts)
            {
                EnsureSchema(obj.ClassInfo);
                statements.Add(holder.BuildInsert(obj, GetPropertiesListForUpdateInsert(obj, false, false)));
                if (obj.ClassInfo.OptimisticLockField != null) lockValues[obj] = 0;
            }
            foreach (var obj in toSave.Where(o => !o.IsNewInSession))
            {
                var ci = obj.ClassInfo;
                var members = GetPropertiesListForUpdateInsert(obj, true, false);
                var lockField = ci.OptimisticLockField;
                if (members.Count == 0) continue;
                var update = new UpdateStatement(ci.Table, "N0");
                holder.AddColumns(update, obj, members);
                update.Condition = StatementBuilder.KeyCondition(ci, ci.GetId(obj), "N0");
                if (lockField != null)
                {
                    int version = Convert.ToInt32(lockField.GetValue(obj) ?? 0);
                    update.Condition = CriteriaOperator.And(update.Condition, new BinaryOperator(new QueryOperand(lockField.MappingField, "N0"), new OperandValue(version), BinaryOperatorType.Equal));
                    update.Operands.Add(new QueryOperand(lockField.MappingField, "N0"));
                    update.Parameters.Add(new OperandValue(version + 1));
                    lockValues[obj] = version + 1;
                }
                update.RecordsAffected = 1;
                statements.Add(update);
            }
            foreach (var obj in toDelete)
            {
                // Only an object with a lock field that the session still holds must find its row; one taken out of the
                // identity map (another program deleted its row) may find none.
                var ci = obj.ClassInfo;
                var id = ci.GetId(obj);
                var lockField = ci.OptimisticLockField;
                var delete = new DeleteStatement(ci.Table, "N0") { Condition = StatementBuilder.KeyCondition(ci, id, "N0"), RecordsAffected = lockField != null && GetLoadedObjectByKey(ci, id) == obj ? 1 : 0 };
                if (lockField != null)
                    delete.Condition = CriteriaOperator.And(delete.Condition, new BinaryOperator(new QueryOperand(lockField.MappingField, "N0"), new OperandValue(Convert.ToInt32(lockField.GetValue(obj) ?? 0)), BinaryOperatorType.Equal));
                statements.Add(delete);
            }
            if (statements.Count > 0)
            {
                var result = DataLayer.ModifyData(statements.ToArray());
                // A remote data layer answers with copies of the identity parameters: their values go back by tag.
                var returned = (result?.Identities ?? new ParameterValue[0]).Where(p => p != null).GroupBy(p => p.Tag).ToDictionary(g => g.Key, g => g.Last().Value);
                foreach (var identity in holder.Identities.Values)
                    if (returned.TryGetValue(identity.Tag, out var value)) identity.Value = value;
            }
            foreach (var obj in toSave)
            {
                obj.isLoading = true;
                try
                {
                    if (holder.Identities.TryGetValue(obj, out var identity)) obj.ClassInfo.KeyProperty.SetValue(obj, identity.Value);
                    if (lockValues.TryGetValue(obj, out var version)) obj.ClassInfo.OptimisticLockField.SetValue(obj, version);
                }
                finally { obj.isLoading = false; }
                obj.IsNewInSession = false;
                obj.ClearModified();
                RegisterInIdentityMap(obj);
            }
            foreach (var obj in toDelete)
                MapOf(obj.ClassInfo).Remove(NormalizeKey(obj.ClassInfo, obj.ClassInfo.GetId(obj)));
        }

        static List<PersistentBase> OrderByDependencies(List<PersistentBase> objects)
        {
            var set = new HashSet<PersistentBase>(objects);
            var result = new List<PersistentBase>();
            var visited = new HashSet<PersistentBase>();
            void Visit(PersistentBase obj)
            {
                if (!visited.Add(obj)) return;
                foreach (var m in obj.ClassInfo.ObjectProperties)
                    if (m.GetValue(obj) is PersistentBase target && set.Contains(target)) Visit(target);
                result.Add(obj);
            }
            foreach (var obj in objects) Visit(obj);
            return result;
        }

        #endregion

        #region schema

        public void UpdateSchema(params Type[] types) => UpdateSchema(types.Select(GetClassInfo).ToArray());
        public void UpdateSchema(params XPClassInfo[] types)
        {
            var tables = types.Where(t => t.IsPersistent).Select(t => t.Table).ToArray();
            if (tables.Length > 0) DataLayer.UpdateSchema(false, tables);
        }
        public void UpdateSchema() => UpdateSchema(Dictionary.Classes.Where(c => c.IsPersistent).ToArray());
        /// <summary>
        /// This is an empty body in the stub, and no rows are written. In XPO it creates the
        /// XPObjectType records for the persistent classes.
        /// </summary>
        public void CreateObjectTypeRecords() { }
        /// <summary>The stand-in keeps no XPObjectType rows, so there is nothing to create for the given assemblies either.</summary>
        public void CreateObjectTypeRecords(bool throwOnError, params System.Reflection.Assembly[] assemblies) { }

        #endregion

        #region SQL commands

        object Do(string command, object args) =>
            (DataLayer as ICommandChannel ?? DataLayer?.ConnectionProvider as ICommandChannel ?? throw new NotSupportedException("The data layer does not take commands")).Do(command, args);

        public int ExecuteNonQuery(string sql) => Convert.ToInt32(Do(CommandChannelHelper.Command_ExecuteNonQuerySQL, sql));
        /// <summary>Runs SQL whose parameters are named in the text (e.g. @diffMinute).</summary>
        public int ExecuteNonQuery(string sql, string[] parameterNames, object[] parameterValues) =>
            Convert.ToInt32(Do(CommandChannelHelper.Command_ExecuteNonQuerySQL,
                new DevExpress.Xpo.DB.Helpers.Query(sql, new QueryParameterCollection(parameterValues.Select(v => v as OperandValue ?? new OperandValue(v)).ToArray()), parameterNames)));
        public object ExecuteScalar(string sql) => Do(CommandChannelHelper.Command_ExecuteScalarSQL, sql);
        public void ExplicitBeginTransaction() => Do(CommandChannelHelper.Command_ExplicitBeginTransaction, null);
        public void ExplicitCommitTransaction() => Do(CommandChannelHelper.Command_ExplicitCommitTransaction, null);
        public void ExplicitRollbackTransaction() => Do(CommandChannelHelper.Command_ExplicitRollbackTransaction, null);

        #endregion

        #region nested units

        public NestedUnitOfWork BeginNestedUnitOfWork() => new NestedUnitOfWork(this);

        #endregion
    }

    /// <summary>Tracks every new, changed and deleted object and writes them all on CommitChanges.</summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork() : this(XpoDefault.DataLayer) { }
        public UnitOfWork(XPDictionary dictionary) : base(dictionary) { TrackChanges = true; InTransaction = true; }
        public UnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect)
        {
            TrackChanges = true;
            InTransaction = true;
        }

        public override void BeginTransaction() => InTransaction = true;

        public virtual void CommitChanges()
        {
            CommitTransaction();
            InTransaction = true;
        }

        /// <summary>
        /// The token is checked once, before the commit starts. The commit then runs synchronously
        /// and an already completed task is returned. XPO's version performs the write
        /// asynchronously.
        /// </summary>
        public Task CommitChangesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            CommitChanges();
            return Task.FromResult(0);
        }

        public override void RollbackTransaction()
        {
            base.RollbackTransaction();
            InTransaction = true;
        }
    }

    /// <summary>
    /// A unit of work over another session: it works on its own copies of the parent's objects
    /// and hands its changes to the parent on CommitChanges.
    /// </summary>
    public class NestedUnitOfWork : UnitOfWork
    {
        readonly Dictionary<PersistentBase, PersistentBase> toParent = new Dictionary<PersistentBase, PersistentBase>();
        readonly Dictionary<PersistentBase, PersistentBase> toNested = new Dictionary<PersistentBase, PersistentBase>();

        public Session Parent { get; }

        internal NestedUnitOfWork(Session parent) : base(parent.DataLayer)
        {
            Parent = parent;
            dictionary = parent.Dictionary;
        }

        public override AutoCreateOption AutoCreateOption => Parent.AutoCreateOption;

        public T GetNestedObject<T>(T obj) => (T)GetNestedObject((object)obj);
        public object GetNestedObject(object obj)
        {
            var parentObj = obj as PersistentBase;
            if (parentObj == null) return obj;
            if (parentObj.Session == this) return parentObj;
            if (toNested.TryGetValue(parentObj, out var nested)) return nested;
            var ci = parentObj.ClassInfo;
            var map = GetLoadedObjectByKey(ci, ci.GetId(parentObj));
            if (map != null && !parentObj.IsNewInSession) return map;
            IncLoading();
            try
            {
                nested = (PersistentBase)ci.CreateObject(this);
                nested.isLoading = true;
                toNested[parentObj] = nested;
                toParent[nested] = parentObj;
                if (!parentObj.IsNewInSession) RegisterInIdentityMap(CopyKey(parentObj, nested));
                else nested.IsNewInSession = true;
                CopyValues(parentObj, nested, GetNestedObject);
                nested.isLoading = false;
                nested.ClearModified();
                if (parentObj.IsNewInSession) objectsToSave.Add(nested);
            }
            finally { DecLoading(); }
            return nested;
        }

        public T GetParentObject<T>(T obj) => (T)GetParentObject((object)obj);
        public object GetParentObject(object obj)
        {
            var nested = obj as PersistentBase;
            if (nested == null || nested.Session != this) return obj;
            if (toParent.TryGetValue(nested, out var parentObj)) return parentObj;
            parentObj = (PersistentBase)nested.ClassInfo.CreateObject(Parent);
            toParent[nested] = parentObj;
            toNested[parentObj] = nested;
            return parentObj;
        }

        PersistentBase CopyKey(PersistentBase from, PersistentBase to)
        {
            var key = from.ClassInfo.KeyProperty;
            key.SetValue(to, key.GetValue(from));
            return to;
        }

        static void CopyValues(PersistentBase from, PersistentBase to, Func<object, object> map)
        {
            foreach (var m in from.ClassInfo.PersistentProperties)
            {
                if (m.IsDelayed && !from.IsDelayedLoaded(m.Name) && !from.IsNewInSession) continue;
                var value = m.GetValue(from);
                m.SetValue(to, value is PersistentBase ? map(value) : value);
            }
        }

        void IncLoading() => loadingDepth++;
        void DecLoading() => loadingDepth--;

        internal override List<object> LoadObjectsCore(XPClassInfo ci, CriteriaOperator criteria, SortingCollection sorting, int skip, int top, bool force) =>
            Parent.LoadObjectsCore(ci, criteria, sorting, skip, top, force).Select(GetNestedObject).ToList();

        internal override object LoadDelayedValue(PersistentBase obj, XPMemberInfo member)
        {
            var parentObj = GetParentObject(obj);
            return member.GetValue(parentObj);
        }

        internal override void FlushCore(List<PersistentBase> toSave, List<PersistentBase> toDelete)
        {
            foreach (var nested in toSave)
            {
                var parentObj = GetParentObject(nested);
                foreach (var m in nested.ClassInfo.PersistentProperties)
                {
                    if (m.IsKey && nested.ClassInfo.KeyProperty.IsAutoGenerate) continue;
                    if (m.IsDelayed && !nested.IsDelayedLoaded(m.Name)) continue;
                    var value = m.GetValue(nested);
                    m.SetValue(parentObj, value is PersistentBase ? GetParentObject(value) : value);
                }
                if (!Parent.InTransaction) Parent.Save(parentObj);
                else Parent.objectsToSave.Add(parentObj);
            }
            foreach (var nested in toDelete) Parent.Delete(GetParentObject(nested));
            foreach (var nested in toSave) nested.ClearModified();
        }
    }
}
