/*
 * Describes the columns of a data table. TableFieldDataType couples a CLR type with a size and
 * offers shared nullable instances for dates and numbers, plus a null None. TableFieldInfo names a
 * field and turns the data types it is given into two storage descriptions, a natural one and a
 * present one. It also holds a real device data type, an optional MeasureParam and
 * TableFieldSettings built from a unit or unit group and an optional ConvertInfo. The many
 * constructors differ only in which of these they receive, each ends in one of two Init methods,
 * and the short forms default both storage types to Double.
 */
using System;

using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data {
    /// <summary>
    /// Type and length of a table column; in this file Size is read only by ToString, where -1 on a
    /// string means no explicit length is shown.
    /// </summary>
    public class TableFieldDataType {
        
        /// <summary>
        /// Passing None as a natural or present type makes Init skip that storage, leaving
        /// StoreNatural or StorePresent null.
        /// </summary>
        public static TableFieldDataType None = null;

        /// <summary>
        /// Every predefined instance wraps a Nullable&lt;T&gt; type through the one-argument
        /// constructor, so its Size is 0 and ToString reports, for example,
        /// System.DateTime+Nullable.
        /// </summary>
        public static TableFieldDataType DateTime = new TableFieldDataType(typeof(DateTime?));

        public static TableFieldDataType SByte = new TableFieldDataType(typeof(sbyte?));
        public static TableFieldDataType Byte = new TableFieldDataType(typeof(byte?));
        public static TableFieldDataType Int16 = new TableFieldDataType(typeof(short?));
        public static TableFieldDataType UInt16 = new TableFieldDataType(typeof(ushort?));
        public static TableFieldDataType Int32 = new TableFieldDataType(typeof(int?));
        public static TableFieldDataType UInt32 = new TableFieldDataType(typeof(uint?));
        public static TableFieldDataType Int64 = new TableFieldDataType(typeof(long?));
        public static TableFieldDataType UInt64 = new TableFieldDataType(typeof(ulong?));

        public static TableFieldDataType Float = new TableFieldDataType(typeof(float?));
        public static TableFieldDataType Double = new TableFieldDataType(typeof(double?));

        public Type Type { get; private set; }
        public int Size { get; private set; }

        public TableFieldDataType(Type type) {
            Type = type;
            // Only string gets -1 here; every other type, nullable or not, starts at 0. Use the
            // two-argument constructor to give a string an explicit length.
            Size = type == typeof(string) ? -1 : 0;
        }
        public TableFieldDataType(Type type, int size) {
            Type = type;
            Size = size;
        }

        /// <summary>
        /// Lets a Type be passed wherever a TableFieldDataType is expected: typeof(string) becomes
        /// a string column with Size -1, and typeof(int?) one with Size 0.
        /// </summary>
        public static implicit operator TableFieldDataType(Type type) => new TableFieldDataType(type);

        /// <summary>
        /// Three cases are checked in order. A nullable type prints its underlying type, e.g. int?
        /// gives System.Int32+Nullable. A string with a size other than -1 shows that size, e.g.
        /// System.String(50). Anything else prints the type name alone, e.g. System.String when
        /// Size is -1.
        /// </summary>
        public override string ToString() {
            Type type = Nullable.GetUnderlyingType(Type);
            if (type != null)
                return string.Format("{0}+Nullable", type.ToString());
            if ((Type == typeof(string)) && (Size != -1))
                return string.Format("{0}({1})", Type.ToString(), Size.ToString());
            return string.Format("{0}", Type.ToString());
        }
    }

    /// <summary>
    /// One field of a table: its name, how its value is stored in natural and present form, the
    /// real device data type, and the measured parameter and unit settings attached to it.
    /// </summary>
    public class TableFieldInfo {
        /// <summary>Имена ключевых полей таблицы архива (индекс записи и время).</summary>
        public const string IndexName = "Index";
        public const string DateTimeName = "Time";

        /// <summary>
        /// Setters are internal, so code in this assembly may still change a field after
        /// construction.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Each storage info is created from the matching data type with its stored flag set, or
        /// left null when that type is None.
        /// </summary>
        public TableFieldStoreInfo StoreNatural { get; internal set; }
        public TableFieldStoreInfo StorePresent { get; internal set; }
        public RealDeviceDataType DataTypeRealDevice { get; internal set; }
        public MeasureParam MeasureParam { get; internal set; }
        public TableFieldSettings Settings { get; internal set; }
        /// <summary>
        /// No constructor sets this, so it starts false.
        /// </summary>
        public bool IsNoEquipDataSkip { get; internal set; }

        /// <summary>
        /// Shared by the overloads that take no MeasureParam. The null checks let a caller drop
        /// either storage by passing None, and Settings stays null when no unit or unit group is
        /// given.
        /// </summary>
        private void Init(string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice, TableFieldSettings settings) {
            Name = name;
            if (dataTypeNatural != null)
                StoreNatural = new TableFieldStoreInfo(dataTypeNatural, true);
            if (dataTypePresent != null)
                StorePresent = new TableFieldStoreInfo(dataTypePresent, true);
            DataTypeRealDevice = dataTypeRealDevice;
            Settings = settings;
        }
        /// <summary>
        /// Same steps as the other Init plus MeasureParam; any change to how storage infos are
        /// built has to be made in both.
        /// </summary>
        private void Init(MeasureParam measureParam, string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice, TableFieldSettings settings) {
            this.MeasureParam = measureParam;
            Name = name;
            if (dataTypeNatural != null)
                StoreNatural = new TableFieldStoreInfo(dataTypeNatural, true);
            if (dataTypePresent != null)
                StorePresent = new TableFieldStoreInfo(dataTypePresent, true);
            DataTypeRealDevice = dataTypeRealDevice;
            Settings = settings;
        }

        /// <summary>
        /// MemberwiseClone copies references, so without the next steps the clone and the original
        /// would hold the same TableFieldStoreInfo objects. Both storages are rebuilt from their
        /// current DataType and IsStored, while Settings, MeasureParam and DataTypeRealDevice stay
        /// shared.
        /// </summary>
        public TableFieldInfo Clone() {
            TableFieldInfo newInstance = (TableFieldInfo)this.MemberwiseClone();
            // A storage that is null in the original stays null in the clone.
            if (newInstance.StoreNatural != null)
                newInstance.StoreNatural = new TableFieldStoreInfo(newInstance.StoreNatural.DataType, newInstance.StoreNatural.IsStored);
            if (newInstance.StorePresent != null)
                newInstance.StorePresent = new TableFieldStoreInfo(newInstance.StorePresent.DataType, newInstance.StorePresent.IsStored);
            return newInstance;
        }

        /// <summary>
        /// Overloads with a single data type use it for both natural and present storage.
        /// </summary>
        internal TableFieldInfo(string name, TableFieldDataType dataType) {
            Init(name, dataType, dataType, null, null);
        }
        internal TableFieldInfo(string name, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataType, dataType, dataTypeRealDevice, null);
        }
        /// <summary>
        /// Overloads with a unit type or unit group type build a new TableFieldSettings from it,
        /// together with the ConvertInfo when one is passed; overloads without either leave
        /// Settings null.
        /// </summary>
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataType) {
            Init(name, dataType, dataType, null, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataType) {
            Init(name, dataType, dataType, null, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataType) {
            Init(name, dataType, dataType, null, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataType) {
            Init(name, dataType, dataType, null, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }
        /// <summary>
        /// Overloads taking two data types store them separately, so the natural and present forms
        /// of a value can differ in type, or one can be None.
        /// </summary>
        internal TableFieldInfo(string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(name, dataTypeNatural, dataTypePresent, null, null);
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, null);
        }
        internal TableFieldInfo(string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }
        /// <summary>
        /// The public overloads, this one and the four MeasureParam ones further down, all require
        /// both data types, a real device data type and a unit type or unit group; every shorter
        /// form is internal.
        /// </summary>
        public TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitType, convertInfo));
        }
        /// <summary>
        /// Same set of shapes as above, each also recording the MeasureParam the field belongs to
        /// through the second Init.
        /// </summary>
        internal TableFieldInfo(MeasureParam measureParam, string name, TableFieldDataType dataType) {
            Init(measureParam, name, dataType, dataType, null, null);
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataType, dataType, dataTypeRealDevice, null);
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, null);
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataType) {
            Init(measureParam, name, dataType, dataType, null, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataType, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataType, dataType, dataTypeRealDevice, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataType) {
            Init(measureParam, name, dataType, dataType, null, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataType) {
            Init(measureParam, name, dataType, dataType, null, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataType) {
            Init(measureParam, name, dataType, dataType, null, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, null, null);
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitGroupType));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitType, convertInfo));
        }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, null, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }
        public TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitType));
        }
        public TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitType, convertInfo));
        }
        public TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitGroupType));
        }
        public TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType, ConvertInfo convertInfo, TableFieldDataType dataTypeNatural, TableFieldDataType dataTypePresent, RealDeviceDataType dataTypeRealDevice) {
            Init(measureParam, name, dataTypeNatural, dataTypePresent, dataTypeRealDevice, new TableFieldSettings(measureUnitGroupType, convertInfo));
        }

        // Сокращенные формы описания поля: без типа данных значение - Double, Type - тип значения поля,
        // без имени - имя измеряемого параметра
        internal TableFieldInfo(string name) : this(name, TableFieldDataType.Double, TableFieldDataType.Double) { }
        /// <summary>
        /// Both storage types default to Double, with Settings built from the unit type and no real
        /// device data type.
        /// </summary>
        internal TableFieldInfo(string name, MeasureUnitTypeEnum measureUnitType) : this(name, measureUnitType, TableFieldDataType.Double, TableFieldDataType.Double) { }
        /// <summary>
        /// Takes its name from measureParam.Name, so a null measureParam fails with
        /// NullReferenceException before any constructor body runs.
        /// </summary>
        internal TableFieldInfo(MeasureParam measureParam) : this(measureParam, measureParam.Name, TableFieldDataType.Double) { }
        /// <summary>
        /// Forwards with Double to the overload taking a MeasureParam, a name and one data type;
        /// that overload uses Double for both storages and leaves Settings null.
        /// </summary>
        internal TableFieldInfo(MeasureParam measureParam, string name) : this(measureParam, name, TableFieldDataType.Double) { }
        internal TableFieldInfo(MeasureParam measureParam, MeasureUnitTypeEnum measureUnitType) : this(measureParam, measureParam.Name, measureUnitType, TableFieldDataType.Double) { }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType) : this(measureParam, name, measureUnitType, TableFieldDataType.Double) { }
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitGroupTypeEnum measureUnitGroupType) : this(measureParam, name, measureUnitGroupType, TableFieldDataType.Double) { }
        /// <summary>
        /// Example: measureParam P, name Q, unit U and convert info C give a Double field with
        /// Settings built from U and C and no real device data type.
        /// </summary>
        internal TableFieldInfo(MeasureParam measureParam, string name, MeasureUnitTypeEnum measureUnitType, ConvertInfo convertInfo) : this(measureParam, name, measureUnitType, convertInfo, TableFieldDataType.Double) { }

        /// <summary>
        /// A field prints as its name alone.
        /// </summary>
        public override string ToString() {
            return Name;
        }
    }
}
