// Stand-in for DevExpress XPO (not the vendor's code): table, column, key and index descriptions of DevExpress.Xpo.DB.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace DevExpress.Xpo.DB
{
    public enum DBColumnType { Unknown, Boolean, Byte, SByte, Char, Decimal, Double, Single, Int32, UInt32, Int16, UInt16, Int64, UInt64, String, DateTime, Guid, TimeSpan, ByteArray, DateOnly, TimeOnly }

    [Serializable]
    public class DBColumn
    {
        public string Name { get; set; }
        public bool IsKey { get; set; }
        public bool IsIdentity { get; set; }
        public DBColumnType ColumnType { get; set; }
        public string DBTypeName { get; set; }
        public int Size { get; set; }
        public bool IsNullable { get; set; } = true;
        public object DefaultValue { get; set; }

        public DBColumn() { }
        public DBColumn(string name, bool isKey, string dbTypeName, int size, DBColumnType type)
        {
            Name = name; IsKey = isKey; DBTypeName = dbTypeName; Size = size; ColumnType = type;
        }
        public DBColumn(string name, bool isKey, string dbTypeName, int size, DBColumnType type, bool isNullable, object defaultValue)
            : this(name, isKey, dbTypeName, size, type)
        {
            IsNullable = isNullable; DefaultValue = defaultValue;
        }

        static readonly Dictionary<Type, DBColumnType> types = new Dictionary<Type, DBColumnType>
        {
            { typeof(bool), DBColumnType.Boolean }, { typeof(byte), DBColumnType.Byte }, { typeof(sbyte), DBColumnType.SByte }, { typeof(char), DBColumnType.Char },
            { typeof(decimal), DBColumnType.Decimal }, { typeof(double), DBColumnType.Double }, { typeof(float), DBColumnType.Single }, { typeof(int), DBColumnType.Int32 },
            { typeof(uint), DBColumnType.UInt32 }, { typeof(short), DBColumnType.Int16 }, { typeof(ushort), DBColumnType.UInt16 }, { typeof(long), DBColumnType.Int64 },
            { typeof(ulong), DBColumnType.UInt64 }, { typeof(string), DBColumnType.String }, { typeof(DateTime), DBColumnType.DateTime }, { typeof(Guid), DBColumnType.Guid },
            { typeof(TimeSpan), DBColumnType.TimeSpan }, { typeof(byte[]), DBColumnType.ByteArray },
        };

        /// <summary>Nullable and enum types take the column type of their underlying type; unknown types are stored as strings.</summary>
        public static DBColumnType GetColumnType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) type = Enum.GetUnderlyingType(type);
            return types.TryGetValue(type, out var t) ? t : type == typeof(DateTimeOffset) ? DBColumnType.DateTime : DBColumnType.Unknown;
        }
        /// <summary>
        /// The flag is ignored in this stub, so an unsupported type always gives
        /// DBColumnType.Unknown, unlike XPO, whose method throws for an unsupported type unless the
        /// flag is set.
        /// </summary>
        public static DBColumnType GetColumnType(Type type, bool suppressExceptionOnUnknown) => GetColumnType(type);

        public static Type GetType(DBColumnType type)
        {
            foreach (var kv in types) if (kv.Value == type) return kv.Key;
            return typeof(object);
        }

        public override string ToString() => Name;
    }

    /// <summary>Common part of keys and indexes: a name and the column names.</summary>
    [Serializable]
    public abstract class DBTableMultiColumnGadget
    {
        public string Name { get; set; }
        public StringCollection Columns { get; } = new StringCollection();
        protected DBTableMultiColumnGadget() { }
        protected DBTableMultiColumnGadget(string name, ICollection columns)
        {
            Name = name;
            if (columns != null) foreach (var c in columns) Columns.Add(c is DBColumn col ? col.Name : (string)c);
        }
    }

    [Serializable]
    public class DBIndex : DBTableMultiColumnGadget
    {
        public bool IsUnique { get; set; }
        public DBIndex() { }
        public DBIndex(ICollection columns, bool isUnique) : this(null, columns, isUnique) { }
        public DBIndex(string name, ICollection columns, bool isUnique) : base(name, columns) { IsUnique = isUnique; }
    }

    [Serializable]
    public class DBPrimaryKey : DBIndex
    {
        public DBPrimaryKey() { IsUnique = true; }
        public DBPrimaryKey(ICollection columns) : this(null, columns) { }
        public DBPrimaryKey(string name, ICollection columns) : base(name, columns, true) { }
    }

    [Serializable]
    public class DBForeignKey : DBTableMultiColumnGadget
    {
        public string PrimaryKeyTable { get; set; }
        public StringCollection PrimaryKeyTableKeyColumns { get; } = new StringCollection();
        public DBForeignKey() { }
        public DBForeignKey(ICollection columns, string primaryKeyTable, ICollection primaryKeyTableKeyColumns) : base(null, columns)
        {
            PrimaryKeyTable = primaryKeyTable;
            if (primaryKeyTableKeyColumns != null) foreach (var c in primaryKeyTableKeyColumns) PrimaryKeyTableKeyColumns.Add(c is DBColumn col ? col.Name : (string)c);
        }
    }

    [Serializable]
    public class DBTable
    {
        public string Name { get; set; }
        public bool IsView { get; set; }
        public List<DBColumn> Columns { get; } = new List<DBColumn>();
        public DBPrimaryKey PrimaryKey { get; set; }
        public List<DBIndex> Indexes { get; } = new List<DBIndex>();
        public List<DBForeignKey> ForeignKeys { get; } = new List<DBForeignKey>();

        public DBTable() { }
        public DBTable(string name) { Name = name; }

        public void AddColumn(DBColumn column) => Columns.Add(column);
        public void AddIndex(DBIndex index) => Indexes.Add(index);
        public DBColumn GetColumn(string name) => Columns.FirstOrDefault(c => c.Name == name) ?? Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        public override string ToString() => Name;
        /// <summary>Tables are equal by name (as the vendor's).</summary>
        public override bool Equals(object obj) => obj is DBTable t && t.Name == Name;
        public override int GetHashCode() => (Name ?? "").GetHashCode();
    }
}
