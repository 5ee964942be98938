// Stand-in for DevExpress XPO (not the vendor's code): class and member metadata (DevExpress.Xpo.Metadata), built by reflection or at run time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;

namespace DevExpress.Xpo.Metadata
{
    /// <summary>Converts a member value to the form stored in the database and back.</summary>
    public abstract class ValueConverter
    {
        public abstract Type StorageType { get; }
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
    }

    /// <summary>Holds the persistent classes: those found by reflection and those created at run time.</summary>
    public abstract class XPDictionary
    {
        readonly Dictionary<Type, XPClassInfo> byType = new Dictionary<Type, XPClassInfo>();
        readonly List<XPClassInfo> classes = new List<XPClassInfo>();
        internal readonly object SyncRoot = new object();

        public List<XPClassInfo> Classes { get { lock (SyncRoot) return classes.ToList(); } }

        internal void Register(XPClassInfo classInfo)
        {
            lock (SyncRoot) classes.Add(classInfo);
        }

        public static bool IsPersistentCapable(Type type) =>
            type != null && !type.IsInterface && (typeof(IXPSimpleObject).IsAssignableFrom(type) || typeof(IXPOServiceClass).IsAssignableFrom(type));

        public XPClassInfo QueryClassInfo(Type classType)
        {
            if (!IsPersistentCapable(classType)) return null;
            lock (SyncRoot)
            {
                if (byType.TryGetValue(classType, out var ci)) return ci;
                var baseInfo = classType.BaseType != null && IsPersistentCapable(classType.BaseType) ? QueryClassInfo(classType.BaseType) : null;
                ci = new XPClassInfo(this, classType, baseInfo);
                byType[classType] = ci;
                return ci;
            }
        }

        public XPClassInfo QueryClassInfo(string assemblyName, string className)
        {
            // The assembly name is ignored in this stub: a class is looked up by full name, then
            // by short name, among the registered classes, whereas XPO also matches the assembly
            // name.
            lock (SyncRoot) return classes.FirstOrDefault(c => c.FullName == className) ?? classes.FirstOrDefault(c => c.ClassName == className);
        }

        public XPClassInfo GetClassInfo(Type classType) => QueryClassInfo(classType) ?? throw new ArgumentException("Type " + classType + " is not a persistent class");
        public XPClassInfo GetClassInfo(string assemblyName, string className) => QueryClassInfo(assemblyName, className) ?? throw new ArgumentException("Class " + className + " not found");
        public XPClassInfo GetClassInfo(object theObject) => theObject is PersistentBase pb ? pb.ClassInfo : GetClassInfo(theObject.GetType());

        public XPClassInfo CreateClass(XPClassInfo baseClassInfo, string className, params Attribute[] attributes)
        {
            lock (SyncRoot)
            {
                if (QueryClassInfo(string.Empty, className) != null) throw new InvalidOperationException("Class " + className + " already exists");
                return new XPClassInfo(this, baseClassInfo, className, attributes);
            }
        }
        public XPClassInfo CreateClass(string className, params Attribute[] attributes) => CreateClass(QueryClassInfo(typeof(XPLiteObject)), className, attributes);

        public void CollectClassInfos(params Type[] types)
        {
            foreach (var t in types) QueryClassInfo(t);
        }
        public void CollectClassInfos(params Assembly[] assemblies)
        {
            foreach (var a in assemblies) CollectClassInfos(a.GetTypes().Where(IsPersistentCapable).ToArray());
        }

        public DBTable[] GetDataStoreSchema(params XPClassInfo[] classes) => classes.Where(c => c.IsPersistent).Select(c => c.Table).ToArray();
        public DBTable[] GetDataStoreSchema(params Type[] types) => GetDataStoreSchema(types.Select(GetClassInfo).ToArray());
        public DBTable[] GetDataStoreSchema(params Assembly[] assemblies)
        {
            CollectClassInfos(assemblies);
            return GetDataStoreSchema(Classes.ToArray());
        }
    }

    public class ReflectionDictionary : XPDictionary
    {
        public ReflectionDictionary() { }
    }

    public class XPClassInfo
    {
        static readonly HashSet<Type> frameworkTypes = new HashSet<Type> { typeof(object), typeof(PersistentBase), typeof(XPBaseObject), typeof(XPLiteObject), typeof(XPCustomObject), typeof(XPDataTableObject) };

        readonly List<Attribute> attributes;
        readonly List<XPMemberInfo> ownMembers = new List<XPMemberInfo>();
        List<XPMemberInfo> allMembers;
        DBTable table;
        ConstructorInfo constructorWithClassInfo, constructorWithSession;

        public XPDictionary Dictionary { get; }
        /// <summary>The CLR type of the instances; classes made at run time use their base class's type.</summary>
        public Type ClassType { get; }
        public XPClassInfo BaseClass { get; }
        public string FullName { get; }
        public string ClassName => FullName.Substring(FullName.LastIndexOf('.') + 1);
        public string AssemblyName => ClassType.Assembly.GetName().Name;
        public bool IsDynamic { get; }

        internal XPClassInfo(XPDictionary dictionary, Type classType, XPClassInfo baseClass)
        {
            Dictionary = dictionary; ClassType = classType; BaseClass = baseClass; FullName = classType.FullName;
            attributes = classType.GetCustomAttributes(false).OfType<Attribute>().ToList();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            if (!frameworkTypes.Contains(classType))
            {
                foreach (var p in classType.GetProperties(flags))
                    if (p.GetIndexParameters().Length == 0 && (baseClass == null || baseClass.FindMember(p.Name) == null))
                        ownMembers.Add(new XPMemberInfo(this, p.Name, p.PropertyType, p, p.GetCustomAttributes(true).OfType<Attribute>()));
                foreach (var f in classType.GetFields(flags))
                    ownMembers.Add(new XPMemberInfo(this, f.Name, f.FieldType, f, f.GetCustomAttributes(true).OfType<Attribute>()));
            }
            AddServiceFields();
            dictionary.Register(this);
        }

        internal XPClassInfo(XPDictionary dictionary, XPClassInfo baseClass, string className, Attribute[] attributes)
        {
            Dictionary = dictionary; BaseClass = baseClass; ClassType = baseClass?.ClassType ?? typeof(XPLiteObject);
            FullName = className; IsDynamic = true;
            this.attributes = (attributes ?? new Attribute[0]).ToList();
            AddServiceFields();
            dictionary.Register(this);
        }

        void AddServiceFields()
        {
            var locking = FindAttributeInfo(typeof(OptimisticLockingAttribute)) as OptimisticLockingAttribute;
            if (locking != null && locking.Enabled && FindMember(locking.FieldName) == null)
            {
                ownMembers.Add(new ServiceField(this, locking.FieldName, typeof(int)));
                Invalidate();
            }
        }

        public IList<Attribute> Attributes => attributes;
        public Attribute FindAttributeInfo(Type attributeType) =>
            attributes.FirstOrDefault(attributeType.IsInstanceOfType) ?? (IsInherited(attributeType) ? BaseClass?.FindAttributeInfo(attributeType) : null);
        static bool IsInherited(Type attributeType) => attributeType != typeof(PersistentAttribute) && attributeType != typeof(NonPersistentAttribute) && attributeType != typeof(MapInheritanceAttribute);
        public Attribute GetAttributeInfo(Type attributeType) => FindAttributeInfo(attributeType) ?? throw new InvalidOperationException(attributeType.Name + " not found on " + FullName);
        public bool HasAttribute(Type attributeType) => FindAttributeInfo(attributeType) != null;
        public void AddAttribute(Attribute attribute) { attributes.Add(attribute); Invalidate(); }

        /// <summary>A class is stored unless it is marked NonPersistent itself or is one of the ORM's base classes.</summary>
        public bool IsPersistent => (IsDynamic || !frameworkTypes.Contains(ClassType) && !ClassType.IsAbstract) && !attributes.OfType<NonPersistentAttribute>().Any();

        public string TableName => IsPersistent ? attributes.OfType<PersistentAttribute>().FirstOrDefault()?.MapTo ?? ClassName : null;

        internal void Invalidate()
        {
            table = null; allMembers = null;
        }

        public ICollection<XPMemberInfo> Members
        {
            get
            {
                var members = allMembers;
                if (members == null)
                {
                    members = new List<XPMemberInfo>();
                    if (BaseClass != null) members.AddRange(BaseClass.Members);
                    members.AddRange(ownMembers);
                    allMembers = members;
                }
                return members;
            }
        }

        public XPMemberInfo FindMember(string memberName)
        {
            if (string.IsNullOrEmpty(memberName)) return null;
            int dot = memberName.IndexOf('.');
            if (dot > 0)
            {
                var first = FindMember(memberName.Substring(0, dot));
                if (first == null) return null;
                var rest = memberName.Substring(dot + 1);
                if (first.IsStruct) return first.SubMembers.FirstOrDefault(m => m.Name == memberName);
                return first.ReferenceType?.FindMember(rest);
            }
            var list = Members;
            foreach (var m in list) if (m.Name == memberName) return m;
            return null;
        }
        public XPMemberInfo GetMember(string memberName) => FindMember(memberName);
        public XPMemberInfo GetPersistentMember(string memberName) => Members.FirstOrDefault(m => m.IsPersistent && (m.Name == memberName || m.MappingField == memberName));

        public XPMemberInfo KeyProperty => Members.FirstOrDefault(m => m.IsKey) ?? throw new Exceptions.KeyPropertyAbsentException(FullName);
        public XPMemberInfo OptimisticLockField => Members.OfType<ServiceField>().FirstOrDefault();

        /// <summary>The stored members: the key first, then the others in declaration order, the lock field last.</summary>
        public ICollection<XPMemberInfo> PersistentProperties
        {
            get
            {
                var persistent = Members.Where(m => m.IsPersistent).ToList();
                return persistent.Where(m => m.IsKey).Concat(persistent.Where(m => !m.IsKey && !(m is ServiceField))).Concat(persistent.OfType<ServiceField>()).ToList();
            }
        }
        public ICollection<XPMemberInfo> CollectionProperties => Members.Where(m => m.IsAssociationList).ToList();
        public ICollection<XPMemberInfo> ObjectProperties => Members.Where(m => m.IsPersistent && m.ReferenceType != null).ToList();

        public XPMemberInfo CreateMember(string propertyName, Type propertyType, params Attribute[] attributes) => CreateMember(propertyName, propertyType, false, attributes);
        public XPMemberInfo CreateMember(string propertyName, Type propertyType, bool nonPersistent, params Attribute[] attributes)
        {
            var list = (attributes ?? new Attribute[0]).ToList();
            if (nonPersistent) list.Add(new NonPersistentAttribute());
            var member = new XPMemberInfo(this, propertyName, propertyType, null, list);
            ownMembers.Add(member);
            Invalidate();
            return member;
        }

        public bool IsAssignableTo(XPClassInfo other)
        {
            for (var c = this; c != null; c = c.BaseClass) if (c == other) return true;
            return false;
        }

        public object GetId(object theObject) => KeyProperty.GetValue(theObject);

        public static Helpers.MemberInfoCollection GetPropertiesListForUpdateInsert(Session session, object theObject, bool isUpdate, bool addDelayedReference) =>
            session.PropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);

        /// <summary>Makes an instance for the session; classes made at run time need a (Session, XPClassInfo) constructor.</summary>
        public object CreateNewObject(Session session) => CreateObject(session);
        public object CreateObject(Session session)
        {
            if (constructorWithClassInfo == null && constructorWithSession == null)
            {
                constructorWithClassInfo = ClassType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Session), typeof(XPClassInfo) }, null);
                constructorWithSession = ClassType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Session) }, null);
            }
            if (constructorWithClassInfo != null) return constructorWithClassInfo.Invoke(new object[] { session, this });
            if (IsDynamic) throw new InvalidOperationException(ClassType + " has no constructor (Session, XPClassInfo) for class " + FullName);
            if (constructorWithSession != null) return constructorWithSession.Invoke(new object[] { session });
            throw new InvalidOperationException(ClassType + " has no constructor (Session)");
        }

        /// <summary>Columns in the order the ORM reads them; struct members give one column per field.</summary>
        internal IEnumerable<XPMemberInfo> ColumnMembers(IEnumerable<XPMemberInfo> members) => members.SelectMany(m => m.IsStruct ? (IEnumerable<XPMemberInfo>)m.SubMembers : new[] { m });

        public DBTable Table
        {
            get
            {
                var t = table;
                if (t == null) table = t = BuildTable();
                return t;
            }
        }

        DBTable BuildTable()
        {
            var t = new DBTable(TableName ?? ClassName);
            var persistent = PersistentProperties;
            foreach (var m in ColumnMembers(persistent))
            {
                var key = m.IsKey || (m.Parent != null && m.Parent.IsKey);
                t.Columns.Add(new DBColumn(m.MappingField, key, m.DbTypeName, m.MappingFieldSize, m.ColumnType)
                {
                    IsIdentity = key && m.IsAutoGenerate && (m.ColumnType == DBColumnType.Int32 || m.ColumnType == DBColumnType.Int64),
                    IsNullable = !key,
                    DefaultValue = (m.FindAttributeInfo(typeof(ColumnDefaultValueAttribute)) as ColumnDefaultValueAttribute)?.Value,
                });
            }
            var keyColumns = t.Columns.Where(c => c.IsKey).Select(c => c.Name).ToArray();
            if (keyColumns.Length > 0) t.PrimaryKey = new DBPrimaryKey("PK_" + t.Name, keyColumns);
            var indexed = new HashSet<string>();
            string Column(string memberName) => FindMember(memberName)?.MappingField ?? memberName;
            foreach (var m in persistent)
                foreach (var ia in m.Attributes.OfType<IndexedAttribute>())
                {
                    var cols = (m.IsStruct ? m.SubMembers.Select(s => s.MappingField) : new[] { m.MappingField })
                        .Concat(ia.AdditionalFields.SelectMany(f => f.Split(';')).Where(f => f.Length > 0).Select(Column)).ToArray();
                    t.Indexes.Add(new DBIndex(ia.Name ?? "i" + m.Name + "_" + t.Name, cols, ia.Unique));
                    indexed.Add(m.Name);
                }
            var indices = FindAttributeInfo(typeof(IndicesAttribute)) as IndicesAttribute;
            if (indices != null)
                foreach (var index in indices.Indices)
                {
                    var cols = index.Split(';').Where(f => f.Length > 0).Select(Column).ToArray();
                    t.Indexes.Add(new DBIndex("i" + string.Join("", cols) + "_" + t.Name, cols, false));
                }
            foreach (var m in persistent.Where(m => m.ReferenceType != null && !m.IsStruct))
            {
                if (!indexed.Contains(m.Name) && !t.Indexes.Any(i => i.Columns.Count > 0 && i.Columns[0] == m.MappingField))
                    t.Indexes.Add(new DBIndex("i" + m.MappingField + "_" + t.Name, new[] { m.MappingField }, false));
                var refKey = m.ReferenceType.KeyProperty;
                if (!m.HasAttribute(typeof(NoForeignKeyAttribute)) && m.ReferenceType.IsPersistent)
                    t.ForeignKeys.Add(new DBForeignKey(new[] { m.MappingField }, m.ReferenceType.TableName, new[] { refKey.MappingField }) { Name = "FK_" + t.Name + "_" + m.MappingField });
            }
            return t;
        }

        public override string ToString() => FullName;
    }

    /// <summary>
    /// A member of a class: a CLR property or field, a member made at run time (its value is kept
    /// in the object), a service field such as the lock column, or a field of a struct member
    /// (named by its path, such as "Key.EquipId"; its column is the field's own name unless mapped).
    /// </summary>
    public class XPMemberInfo
    {
        readonly List<Attribute> attributes;
        readonly MemberInfo clrMember;
        List<XPMemberInfo> subMembers;

        public XPClassInfo Owner { get; }
        public string Name { get; }
        public Type MemberType { get; }
        /// <summary>The struct member this field belongs to, or null.</summary>
        public XPMemberInfo Parent { get; }

        internal XPMemberInfo(XPClassInfo owner, string name, Type memberType, MemberInfo clrMember, IEnumerable<Attribute> attributes, XPMemberInfo parent = null)
        {
            Owner = owner; Name = name; MemberType = memberType; this.clrMember = clrMember; Parent = parent;
            this.attributes = attributes?.ToList() ?? new List<Attribute>();
        }

        public IList<Attribute> Attributes => attributes;
        public Attribute FindAttributeInfo(Type attributeType) => attributes.FirstOrDefault(attributeType.IsInstanceOfType);
        /// <summary>
        /// A missing attribute gives null in this stub, unlike XPO, which throws when the attribute
        /// is not found.
        /// </summary>
        public Attribute GetAttributeInfo(Type attributeType) => FindAttributeInfo(attributeType);
        public bool HasAttribute(Type attributeType) => FindAttributeInfo(attributeType) != null;
        public void AddAttribute(Attribute attribute) { attributes.Add(attribute); Owner.Invalidate(); }

        public bool IsDynamic => clrMember == null && !(this is ServiceField);
        /// <summary>
        /// This stub always reports true, whatever the accessibility of the underlying property or
        /// field.
        /// </summary>
        public bool IsPublic => true;
        public virtual bool IsReadOnly => clrMember is PropertyInfo p && !p.CanWrite;
        public bool IsKey => HasAttribute(typeof(KeyAttribute));
        public bool IsAutoGenerate => (FindAttributeInfo(typeof(KeyAttribute)) as KeyAttribute)?.AutoGenerate ?? false;
        public bool IsDelayed => HasAttribute(typeof(DelayedAttribute));
        public bool IsAggregated => HasAttribute(typeof(AggregatedAttribute));
        public bool IsAssociation => HasAttribute(typeof(AssociationAttribute));
        public bool IsCollection => typeof(XPBaseCollection).IsAssignableFrom(MemberType);
        public bool IsAssociationList => IsCollection && IsAssociation;
        public bool IsStruct => MemberType.IsValueType && !MemberType.IsPrimitive && !MemberType.IsEnum && Nullable.GetUnderlyingType(MemberType) == null
            && DBColumn.GetColumnType(MemberType) == DBColumnType.Unknown;
        public ValueConverter Converter => (FindAttributeInfo(typeof(ValueConverterAttribute)) as ValueConverterAttribute)?.Converter;

        public XPClassInfo ReferenceType => XPDictionary.IsPersistentCapable(MemberType) && !IsCollection ? Owner.Dictionary.QueryClassInfo(MemberType) : null;
        public XPClassInfo CollectionElementType
        {
            get
            {
                if (!IsCollection) return null;
                var elementType = (FindAttributeInfo(typeof(AssociationAttribute)) as AssociationAttribute)?.ElementType;
                for (var t = MemberType; elementType == null && t != null; t = t.BaseType)
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(XPCollection<>)) elementType = t.GetGenericArguments()[0];
                return elementType == null ? null : Owner.Dictionary.QueryClassInfo(elementType);
            }
        }

        /// <summary>The reference member at the other end of the association, or the collection for a reference member.</summary>
        public XPMemberInfo GetAssociatedMember()
        {
            var name = (FindAttributeInfo(typeof(AssociationAttribute)) as AssociationAttribute)?.Name;
            var other = IsCollection ? CollectionElementType : ReferenceType;
            return other?.Members.FirstOrDefault(m => m != this && (m.FindAttributeInfo(typeof(AssociationAttribute)) as AssociationAttribute)?.Name == name && m.IsCollection != IsCollection);
        }

        static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsEnum || DBColumn.GetColumnType(t) != DBColumnType.Unknown;
        }

        public virtual bool IsPersistent
        {
            get
            {
                if (HasAttribute(typeof(NonPersistentAttribute)) || IsCollection) return false;
                if (clrMember is PropertyInfo p && !p.CanWrite && !HasAttribute(typeof(PersistentAttribute))) return false;
                if (IsSimple(MemberType)) return true;
                var reference = ReferenceType;
                if (reference != null) return reference.Members.Any(m => m.IsKey);
                return IsStruct && (HasAttribute(typeof(PersistentAttribute)) || IsKey);
            }
        }

        public string MappingField => (FindAttributeInfo(typeof(PersistentAttribute)) as PersistentAttribute)?.MapTo ?? (Parent != null ? clrMember.Name : Name);
        public int MappingFieldSize
        {
            get
            {
                var size = FindAttributeInfo(typeof(SizeAttribute)) as SizeAttribute;
                if (size != null) return size.Size;
                return StorageType == typeof(string) ? SizeAttribute.DefaultStringMappingFieldSize : 0;
            }
        }
        internal string DbTypeName => (FindAttributeInfo(typeof(DbTypeAttribute)) as DbTypeAttribute)?.DbColumnTypeName;

        /// <summary>The CLR type of the stored value: the converter's type, the referenced key's type, or the member's type.</summary>
        public Type StorageType
        {
            get
            {
                var converter = Converter;
                if (converter != null) return converter.StorageType;
                var reference = ReferenceType;
                if (reference != null) return reference.KeyProperty.StorageType;
                return MemberType;
            }
        }
        internal DBColumnType ColumnType => DBColumn.GetColumnType(StorageType);

        public List<XPMemberInfo> SubMembers
        {
            get
            {
                if (subMembers == null)
                {
                    var list = new List<XPMemberInfo>();
                    if (IsStruct)
                    {
                        foreach (var f in MemberType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                            list.Add(new XPMemberInfo(Owner, Name + "." + f.Name, f.FieldType, f, f.GetCustomAttributes(true).OfType<Attribute>(), this));
                        foreach (var p in MemberType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
                            list.Add(new XPMemberInfo(Owner, Name + "." + p.Name, p.PropertyType, p, p.GetCustomAttributes(true).OfType<Attribute>(), this));
                    }
                    subMembers = list;
                }
                return subMembers;
            }
        }

        public virtual object GetValue(object theObject)
        {
            if (Parent != null)
            {
                var container = Parent.GetValue(theObject);
                return container == null ? null : clrMember is FieldInfo f ? f.GetValue(container) : ((PropertyInfo)clrMember).GetValue(container, null);
            }
            switch (clrMember)
            {
                case PropertyInfo p: return p.GetValue(theObject, null);
                case FieldInfo f: return f.GetValue(theObject);
            }
            var pb = (PersistentBase)theObject;
            if (IsDelayed) return pb.GetDelayedValue(this);
            return pb.GetStoredValue(Name, MemberType);
        }

        public virtual void SetValue(object theObject, object theValue)
        {
            if (Parent != null)
            {
                var container = Parent.GetValue(theObject) ?? Activator.CreateInstance(Parent.MemberType);
                if (clrMember is FieldInfo f) f.SetValue(container, ConvertTo(theValue, MemberType));
                else ((PropertyInfo)clrMember).SetValue(container, ConvertTo(theValue, MemberType), null);
                Parent.SetValue(theObject, container);
                return;
            }
            switch (clrMember)
            {
                case PropertyInfo p: p.SetValue(theObject, ConvertTo(theValue, MemberType), null); return;
                case FieldInfo fi:
                    var old = fi.GetValue(theObject);
                    fi.SetValue(theObject, ConvertTo(theValue, MemberType));
                    if (theObject is PersistentBase owner && !Equals(old, theValue)) owner.NotifyChanged(Name, old, theValue);
                    return;
            }
            ((PersistentBase)theObject).SetStoredValue(Name, ConvertTo(theValue, MemberType));
        }

        /// <summary>For a field of a struct member: reads the field from a struct value.</summary>
        internal object GetValueOfStruct(object structValue) => clrMember is FieldInfo f ? f.GetValue(structValue) : ((PropertyInfo)clrMember).GetValue(structValue, null);

        /// <summary>For a struct member: builds its value from the columns of a row read in the order of members.</summary>
        internal object BuildStruct(IList<XPMemberInfo> members, object[] values)
        {
            object container = Activator.CreateInstance(MemberType);
            foreach (var sub in SubMembers)
            {
                int i = members.IndexOf(sub);
                if (i < 0) continue;
                var v = ConvertTo(values[i], sub.MemberType);
                if (sub.clrMember is FieldInfo f) f.SetValue(container, v);
                else ((PropertyInfo)sub.clrMember).SetValue(container, v, null);
            }
            return container;
        }

        public bool GetModified(object theObject) => theObject is PersistentBase pb && pb.IsMemberModified(Name);

        /// <summary>Brings a value read from the database or given by a caller to the given member type.</summary>
        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, value is string s ? Enum.Parse(target, s) : Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            if (target == typeof(TimeSpan)) return TimeSpan.FromSeconds(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (target == typeof(char)) return value is string str && str.Length > 0 ? str[0] : Convert.ToChar(value, CultureInfo.InvariantCulture);
            if (target == typeof(Guid)) return value is string gs ? Guid.Parse(gs) : new Guid((byte[])value);
            if (target == typeof(DateTime) && value is DateTimeOffset dto) return dto.LocalDateTime;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target)) return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            return value;
        }

        public override string ToString() => Name;
    }

    /// <summary>A column the ORM keeps itself, such as the optimistic lock counter; its value lives in the object.</summary>
    public class ServiceField : XPMemberInfo
    {
        internal ServiceField(XPClassInfo owner, string name, Type type) : base(owner, name, type, null, null) { }
        public override bool IsPersistent => true;
        public override bool IsReadOnly => false;
    }
}

namespace DevExpress.Xpo.Metadata.Helpers
{
    public class MemberInfoCollection : List<XPMemberInfo>
    {
        public XPClassInfo ClassInfo { get; }
        public MemberInfoCollection(XPClassInfo classInfo) { ClassInfo = classInfo; }
        public MemberInfoCollection(XPClassInfo classInfo, IEnumerable<XPMemberInfo> members) : base(members) { ClassInfo = classInfo; }
    }

    public interface IXPDictionaryProvider
    {
        XPDictionary Dictionary { get; }
    }
}
