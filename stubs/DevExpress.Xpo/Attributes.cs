// Stand-in for DevExpress XPO (not the vendor's code): the mapping attributes of persistent classes.
using System;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>Maps a class to a table or a member to a column; without a name the member is stored under its own name.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class PersistentAttribute : Attribute
    {
        public string MapTo { get; }
        public PersistentAttribute() { }
        public PersistentAttribute(string mapTo) { MapTo = mapTo; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class NonPersistentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;
        public const int DefaultStringMappingFieldSize = 100;
        public int Size { get; }
        public SizeAttribute(int size) { Size = size; }
    }

    /// <summary>Marks the key; with autoGenerate the database numbers new rows.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public bool AutoGenerate { get; set; }
        public KeyAttribute() { }
        public KeyAttribute(bool autoGenerate) { AutoGenerate = autoGenerate; }
    }

    /// <summary>Joins a reference property with the collection property that carries the same name on the other class.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public string Name { get; }
        public Type ElementType { get; }
        public string ElementTypeName { get; }
        public AssociationAttribute() { }
        public AssociationAttribute(string name) { Name = name; }
        public AssociationAttribute(string name, Type elementType) { Name = name; ElementType = elementType; }
        public AssociationAttribute(Type elementType) { ElementType = elementType; }
        public AssociationAttribute(string name, string elementTypeName) { Name = name; ElementTypeName = elementTypeName; }
    }

    /// <summary>The objects of the collection belong to the owner: they are deleted with it.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AggregatedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class IndexedAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Unique { get; set; }
        public string[] AdditionalFields { get; }
        public IndexedAttribute() { AdditionalFields = new string[0]; }
        public IndexedAttribute(params string[] additionalFields) { AdditionalFields = additionalFields ?? new string[0]; }
        public IndexedAttribute(string additionalFields) : this(string.IsNullOrEmpty(additionalFields) ? new string[0] : additionalFields.Split(';')) { }
    }

    /// <summary>Each string lists the members of one index, separated by ';'.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IndicesAttribute : Attribute
    {
        public string[] Indices { get; }
        public IndicesAttribute(params string[] indices) { Indices = indices ?? new string[0]; }
    }

    /// <summary>The value is read from the database on first access, not with the object.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DelayedAttribute : Attribute
    {
        public bool UpdateModifiedOnly { get; }
        public string GroupName { get; }
        public DelayedAttribute() { }
        public DelayedAttribute(bool updateModifiedOnly) { UpdateModifiedOnly = updateModifiedOnly; }
        public DelayedAttribute(string groupName) { GroupName = groupName; }
        public DelayedAttribute(string groupName, bool updateModifiedOnly) { GroupName = groupName; UpdateModifiedOnly = updateModifiedOnly; }
    }

    /// <summary>A named text value attached to a class or member for the application's own use.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public sealed class CustomAttribute : Attribute
    {
        public string Name { get; }
        public string Value { get; }
        public CustomAttribute(string name, string value) { Name = name; Value = value; }
        public override object TypeId => this;
    }

    public enum OptimisticLockingBehavior { NoLocking, ConsiderOptimisticLockingField }

    /// <summary>Keeps a row version in the named service column (OptimisticLockField by default); a stale update fails.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class OptimisticLockingAttribute : Attribute
    {
        public const string DefaultFieldName = "OptimisticLockField";
        public bool Enabled { get; } = true;
        public string FieldName { get; } = DefaultFieldName;
        public OptimisticLockingAttribute() { }
        public OptimisticLockingAttribute(bool enabled) { Enabled = enabled; }
        public OptimisticLockingAttribute(string fieldName) { FieldName = fieldName; }
        public OptimisticLockingAttribute(OptimisticLockingBehavior behavior) { Enabled = behavior != OptimisticLockingBehavior.NoLocking; }
    }

    public enum MapInheritanceType { OwnTable, ParentTable }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MapInheritanceAttribute : Attribute
    {
        public MapInheritanceType MapType { get; }
        public MapInheritanceAttribute(MapInheritanceType mapType) { MapType = mapType; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DbTypeAttribute : Attribute
    {
        public string DbColumnTypeName { get; }
        public DbTypeAttribute(string dbColumnTypeName) { DbColumnTypeName = dbColumnTypeName; }
    }

    /// <summary>The default value of the column when the table is created.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnDefaultValueAttribute : Attribute
    {
        public object Value { get; }
        public ColumnDefaultValueAttribute(object value) { Value = value; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class MemberDesignTimeVisibilityAttribute : Attribute
    {
        public bool IsVisible { get; }
        public MemberDesignTimeVisibilityAttribute(bool isVisible) { IsVisible = isVisible; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NoForeignKeyAttribute : Attribute { }

    /// <summary>Stores the member through a converter (see ValueConverter).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValueConverterAttribute : Attribute
    {
        public Type ConverterType { get; }
        public ValueConverter Converter { get; }
        public ValueConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
            Converter = (ValueConverter)Activator.CreateInstance(converterType);
        }
    }
}
