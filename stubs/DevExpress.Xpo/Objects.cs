// Stand-in for DevExpress XPO (not the vendor's code): the persistent object base classes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Helpers
{
    public interface ISessionProvider { Session Session { get; } }
    public interface IXPClassInfoProvider : IXPDictionaryProvider { XPClassInfo ClassInfo { get; } }
    public interface IXPClassInfoAndSessionProvider : IXPClassInfoProvider, ISessionProvider { }
    public interface IDataLayerProvider { IDataLayer DataLayer { get; } }
    public interface IObjectLayerProvider { IObjectLayer ObjectLayer { get; } }
}

namespace DevExpress.Xpo
{
    public interface IXPSimpleObject : IXPClassInfoAndSessionProvider { }
    public interface IXPObject : IXPSimpleObject
    {
        void OnLoading();
        void OnLoaded();
        void OnSaving();
        void OnSaved();
        void OnDeleting();
        void OnDeleted();
    }
    /// <summary>Marks classes of the ORM's own tables.</summary>
    public interface IXPOServiceClass { }

    public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);
    public enum ObjectChangeReason { PropertyChanged, Reset, BeginEdit, EndEdit, CancelEdit }
    public class ObjectChangeEventArgs : EventArgs
    {
        public object Object { get; }
        public string PropertyName { get; }
        public object OldValue { get; }
        public object NewValue { get; }
        public ObjectChangeReason Reason { get; }
        public ObjectChangeEventArgs(object obj, string propertyName, object oldValue, object newValue)
        {
            Object = obj; PropertyName = propertyName; OldValue = oldValue; NewValue = newValue; Reason = ObjectChangeReason.PropertyChanged;
        }
    }

    /// <summary>
    /// Base of every persistent object. Values of members made at run time, of service fields and
    /// of delayed properties are kept here by member name; changed member names are tracked.
    /// </summary>
    [NonPersistent]
    public abstract class PersistentBase : IXPObject, IObjectLayerProvider, IDataLayerProvider, INotifyPropertyChanged
    {
        readonly Dictionary<string, object> stored = new Dictionary<string, object>();
        readonly HashSet<string> modified = new HashSet<string>();
        Session session;
        XPClassInfo classInfo;

        internal bool IsNewInSession;
        internal bool isLoading;
        internal bool IsDeletedInSession;

        protected PersistentBase() : this(XpoDefault.GetSession()) { }
        protected PersistentBase(Session session) : this(session, null) { }
        protected PersistentBase(Session session, XPClassInfo classInfo)
        {
            this.session = session;
            this.classInfo = classInfo ?? session?.GetClassInfo(GetType());
            if (session != null && !session.IsObjectsLoading)
            {
                session.RegisterNewObject(this);
                AfterConstruction();
            }
            else isLoading = session != null;
        }

        [Browsable(false)] public Session Session => session;
        [Browsable(false)] public XPClassInfo ClassInfo => classInfo;
        [Browsable(false)] public XPDictionary Dictionary => classInfo.Dictionary;
        [Browsable(false)] public object This => this;
        IObjectLayer IObjectLayerProvider.ObjectLayer => session?.ObjectLayer;
        IDataLayer IDataLayerProvider.DataLayer => session?.DataLayer;
        [Browsable(false)] public bool IsDeleted => IsDeletedInSession;
        [Browsable(false)] public bool IsSaving { get; internal set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event ObjectChangeEventHandler Changed;

        public virtual void AfterConstruction() { }
        protected virtual void OnLoading() { }
        protected virtual void OnLoaded() { }
        protected virtual void OnSaving() { }
        protected virtual void OnSaved() { }
        protected virtual void OnDeleting() { }
        protected virtual void OnDeleted() { }
        void IXPObject.OnLoading() => OnLoading();
        void IXPObject.OnLoaded() => OnLoaded();
        void IXPObject.OnSaving() => OnSaving();
        void IXPObject.OnSaved() => OnSaved();
        void IXPObject.OnDeleting() => OnDeleting();
        void IXPObject.OnDeleted() => OnDeleted();

        protected virtual void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (isLoading) return;
            modified.Add(propertyName);
            session?.OnObjectChanged(this, propertyName, oldValue, newValue);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Changed?.Invoke(this, new ObjectChangeEventArgs(this, propertyName, oldValue, newValue));
        }
        protected void OnChanged(string propertyName) => OnChanged(propertyName, null, null);
        protected void OnChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        protected void RaisePropertyChangedEvent(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        internal void NotifyChanged(string propertyName, object oldValue, object newValue) => OnChanged(propertyName, oldValue, newValue);

        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            var old = propertyValueHolder;
            propertyValueHolder = newValue;
            OnChanged(propertyName, old, newValue);
            return true;
        }

        /// <summary>For members without a field: the value is kept in the object.</summary>
        protected bool SetPropertyValue(string propertyName, object newValue)
        {
            stored.TryGetValue(propertyName, out var old);
            if (Equals(old, newValue)) return false;
            stored[propertyName] = newValue;
            OnChanged(propertyName, old, newValue);
            return true;
        }
        protected object GetPropertyValue(string propertyName) => stored.TryGetValue(propertyName, out var v) ? v : null;
        protected T GetPropertyValue<T>(string propertyName) => stored.TryGetValue(propertyName, out var v) && v != null ? (T)v : default(T);

        protected T GetDelayedPropertyValue<T>(string propertyName)
        {
            var v = GetDelayedValue(classInfo.FindMember(propertyName));
            return v == null ? default(T) : (T)v;
        }
        protected bool SetDelayedPropertyValue<T>(string propertyName, T newValue)
        {
            var old = GetDelayedPropertyValue<T>(propertyName);
            if (EqualityComparer<T>.Default.Equals(old, newValue)) return false;
            stored[propertyName] = newValue;
            OnChanged(propertyName, old, newValue);
            return true;
        }

        internal object GetDelayedValue(XPMemberInfo member)
        {
            if (!stored.TryGetValue(member.Name, out var v))
            {
                v = !IsNewInSession && session != null ? session.LoadDelayedValue(this, member) : null;
                stored[member.Name] = v;
            }
            return v;
        }
        internal bool IsDelayedLoaded(string name) => stored.ContainsKey(name);
        internal object GetStoredValue(string name, Type type) => stored.TryGetValue(name, out var v) ? v : XPMemberInfo.ConvertTo(null, type);
        internal void SetStoredValue(string name, object value)
        {
            stored.TryGetValue(name, out var old);
            stored[name] = value;
            if (!Equals(old, value)) OnChanged(name, old, value);
        }
        internal void ForgetStoredValue(string name) => stored.Remove(name);
        internal bool IsMemberModified(string name) => modified.Contains(name);
        internal void ResetMemberModified(string name) => modified.Remove(name);
        internal void ClearModified() => modified.Clear();
        internal bool HasModifications => modified.Count > 0;

        protected XPCollection<T> GetCollection<T>(string propertyName) where T : class
        {
            var key = "@collection:" + propertyName;
            if (!stored.TryGetValue(key, out var c))
                stored[key] = c = new XPCollection<T>(session, this, classInfo.FindMember(propertyName));
            return (XPCollection<T>)c;
        }
        protected XPCollection GetCollection(string propertyName)
        {
            var key = "@collection:" + propertyName;
            if (!stored.TryGetValue(key, out var c))
                stored[key] = c = new XPCollection(session, this, classInfo.FindMember(propertyName));
            return (XPCollection)c;
        }
        internal XPBaseCollection FindLoadedCollection(string propertyName) => stored.TryGetValue("@collection:" + propertyName, out var c) ? c as XPBaseCollection : null;

        public object GetMemberValue(string propertyName) => (classInfo.FindMember(propertyName) ?? throw new Exceptions.InvalidPropertyPathException(propertyName)).GetValue(this);
        public void SetMemberValue(string propertyName, object newValue) => (classInfo.FindMember(propertyName) ?? throw new Exceptions.InvalidPropertyPathException(propertyName)).SetValue(this, newValue);

        public virtual void Save() => session.Save(this);
        public virtual void Delete() => session.Delete(this);
        public virtual void Reload() => session.Reload(this);

        public class FieldsClass : PersistentBase.FieldsClassBase
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
        }

        /// <summary>Builds operand paths: a nested fields class prefixes its owner's path.</summary>
        public abstract class FieldsClassBase
        {
            readonly string prefix;
            protected FieldsClassBase() { prefix = string.Empty; }
            protected FieldsClassBase(string propertyName) { prefix = string.IsNullOrEmpty(propertyName) ? string.Empty : propertyName + "."; }
            protected string GetNestedName(string propertyName) => prefix + propertyName;
        }
    }

    [NonPersistent]
    public abstract class XPBaseObject : PersistentBase, IComparable
    {
        protected XPBaseObject() { }
        protected XPBaseObject(Session session) : base(session) { }
        protected XPBaseObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }

        /// <summary>
        /// Objects order by class, then by key, then (two copies of a key) by instance, so a data table keyed by
        /// persistent objects tells its rows apart.
        /// </summary>
        int IComparable.CompareTo(object value)
        {
            if (ReferenceEquals(this, value)) return 0;
            if (!(value is XPBaseObject other)) return 1;
            int result = string.CompareOrdinal(GetType().FullName, other.GetType().FullName);
            if (result == 0 && ClassInfo.GetId(this) is IComparable key && ClassInfo.GetId(other) is object otherKey && key.GetType() == otherKey.GetType())
                result = key.CompareTo(otherKey);
            return result != 0 ? result : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this).CompareTo(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(other));
        }

        public bool Fit(CriteriaOperator condition) => new CriteriaEvaluator().Fit(condition, this);
        public object Evaluate(CriteriaOperator expression) => new CriteriaEvaluator().Evaluate(expression, this);
        public object Evaluate(string expression) => Evaluate(CriteriaOperator.Parse(expression));
    }

    /// <summary>A persistent object with a key of its own and no service columns besides an optional lock field.</summary>
    [NonPersistent]
    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject() { }
        protected XPLiteObject(Session session) : base(session) { }
        protected XPLiteObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>
    /// This stub marks XPCustomObject only for optimistic locking. In DevExpress XPO,
    /// XPCustomObject also uses deferred deletion, so a deleted object is marked in the table
    /// rather than removed at once.
    /// </summary>
    [NonPersistent, OptimisticLocking]
    public abstract class XPCustomObject : XPBaseObject
    {
        protected XPCustomObject() { }
        protected XPCustomObject(Session session) : base(session) { }
        protected XPCustomObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>Base of classes built at run time from a table description; members are added by the caller.</summary>
    [NonPersistent]
    public class XPDataTableObject : XPLiteObject
    {
        public XPDataTableObject(Session session) : base(session) { }
        public XPDataTableObject(Session session, XPClassInfo classInfo) : base(session, classInfo) { }
    }

    /// <summary>The ORM's table of class names.</summary>
    [Persistent("XPObjectType")]
    public sealed class XPObjectType : XPLiteObject, IXPOServiceClass
    {
        int oid;
        string typeName, assemblyName;
        public XPObjectType(Session session) : base(session) { }
        [Key(true), Persistent("OID")]
        public int Oid { get => oid; set => SetPropertyValue(nameof(Oid), ref oid, value); }
        [Size(254), Indexed(Unique = true)]
        public string TypeName { get => typeName; set => SetPropertyValue(nameof(TypeName), ref typeName, value); }
        [Size(254)]
        public string AssemblyName { get => assemblyName; set => SetPropertyValue(nameof(AssemblyName), ref assemblyName, value); }
    }
}
