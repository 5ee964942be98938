using System;
using DevExpress.Xpo;

namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// Binds the class to the table named in the attribute rather than to a table named after the
    /// class, so the class can be renamed without moving the data, but editing this string points
    /// every load and save at another table. Deriving from XPLiteObject means XPO adds no
    /// optimistic-lock or deferred-deletion columns, so deletes remove the row outright and
    /// concurrent edits are not caught by a version field. The class maps 183 properties in all,
    /// and each loaded object fills every one of them from its row.
    /// </summary>
    [Persistent("УзлыДополнительно")]
    public class DbSp3NodeDop : XPLiteObject
    {
        /// <summary>
        /// Backing store for Id. Like every f-prefixed field here it is private, so XPO does not
        /// map the field itself; the public read-write property next to it is what becomes the
        /// column.
        /// </summary>
        int fId;
        [Key(true), Persistent("КодУзлаДополнительно")]
        public int Id
        {
            // Returns the cached field with no delayed loading, so the value is in memory as soon
            // as the object is loaded and reading it never queries the database.
            get { return fId; }
            // SetPropertyValue compares the new value with the field, writes it through the ref
            // and raises change notification, which is how the session learns the object is
            // modified. Assigning fId directly would bypass that notification. nameof keeps the
            // name string in step with the property if it is renamed.
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }
        /// <summary>
        /// Holds the node reference as a raw int, not as an XPO reference property, so no related
        /// object is loaded or checked for it. A new object has 0 here until a caller assigns a
        /// value.
        /// </summary>
        int fNodeId;
        /// <summary>
        /// Maps to a column whose name differs from the property. This and Id are the only
        /// properties with their own Persistent name; every other property uses its own name as the
        /// column name.
        /// </summary>
        [Persistent("КодУзла")]
        public int NodeId
        {
            // A plain field read; it does not touch the session or the database.
            get { return fNodeId; }
            // Assigning the value already held is detected by SetPropertyValue, and in that case
            // no change is reported for this property.
            set { SetPropertyValue<int>(nameof(NodeId), ref fNodeId, value); }
        }
        /// <summary>
        /// Without a Persistent attribute this property maps to a column spelled exactly like it,
        /// Cyrillic letters included. Renaming the property therefore renames the column XPO reads
        /// and writes, which breaks loading from an existing table.
        /// </summary>
        int fКодОбъектаКарты;
        public int КодОбъектаКарты
        {
            get { return fКодОбъектаКарты; }
            // A value set here stays in memory until the owning session commits. Discarding the
            // session or rolling it back leaves the stored row unchanged.
            set { SetPropertyValue<int>(nameof(КодОбъектаКарты), ref fКодОбъектаКарты, value); }
        }
        /// <summary>
        /// Another int column mapped by name. As a value type it cannot hold null, so 0 is both the
        /// default for a new object and a normal stored value.
        /// </summary>
        int fКодМнемосхемы;
        public int КодМнемосхемы
        {
            get { return fКодМнемосхемы; }
            set { SetPropertyValue<int>(nameof(КодМнемосхемы), ref fКодМнемосхемы, value); }
        }
        /// <summary>
        /// DateTime is a non-nullable struct, so a new object holds DateTime.MinValue here until a
        /// caller assigns a date. Code reading the property cannot tell an unset date from that
        /// value.
        /// </summary>
        DateTime fДатаНачалаСуточного;
        /// <summary>
        /// Mapped by name like the other unattributed properties. SetPropertyValue compares whole
        /// DateTime values, so changing only the time of day still counts as a change.
        /// </summary>
        public DateTime ДатаНачалаСуточного
        {
            get { return fДатаНачалаСуточного; }
            // The setter stores the DateTime exactly as given and does no time-zone or Kind
            // conversion.
            set { SetPropertyValue<DateTime>(nameof(ДатаНачалаСуточного), ref fДатаНачалаСуточного, value); }
        }
        /// <summary>
        /// A second start date with the same storage rules as the one above. The two are
        /// independent fields, and nothing in this class keeps them in any order relative to each
        /// other.
        /// </summary>
        DateTime fДатаНачалаЧасового;
        public DateTime ДатаНачалаЧасового
        {
            get { return fДатаНачалаЧасового; }
            set { SetPropertyValue<DateTime>(nameof(ДатаНачалаЧасового), ref fДатаНачалаЧасового, value); }
        }
        /// <summary>
        /// Plain int with no range check in the setter, so zero or negative values are stored
        /// exactly as given.
        /// </summary>
        int fПериодПолученияАрхивов;
        public int ПериодПолученияАрхивов
        {
            get { return fПериодПолученияАрхивов; }
            set { SetPropertyValue<int>(nameof(ПериодПолученияАрхивов), ref fПериодПолученияАрхивов, value); }
        }
        /// <summary>
        /// Text column limited by the Size attribute below. The setter does not trim or check the
        /// length, so a longer string is passed on unchanged, and the outcome at save time depends
        /// on the database column.
        /// </summary>
        string fПоследнийСтатус;
        /// <summary>
        /// Size(50) is the column length XPO uses when it creates or updates the schema. Every
        /// string property in this class carries the same attribute.
        /// </summary>
        [Size(50)]
        public string ПоследнийСтатус
        {
            get { return fПоследнийСтатус; }
            set { SetPropertyValue<string>(nameof(ПоследнийСтатус), ref fПоследнийСтатус, value); }
        }
        /// <summary>
        /// Another unattributed int column. Like the other codes, it is not checked against any
        /// other table in this class.
        /// </summary>
        int fКодГруппы;
        public int КодГруппы
        {
            get { return fКодГруппы; }
            set { SetPropertyValue<int>(nameof(КодГруппы), ref fКодГруппы, value); }
        }
        /// <summary>
        /// Stored by name like the earlier int columns. The class keeps no link between this value
        /// and any other code property, so keeping them consistent is up to the caller.
        /// </summary>
        int fКодКарты;
        public int КодКарты
        {
            get { return fКодКарты; }
            set { SetPropertyValue<int>(nameof(КодКарты), ref fКодКарты, value); }
        }
        /// <summary>
        /// First of a run of twenty strings, Текст21М through Текст40М, each a 50-length column
        /// mapped by its own name. The numbering starts at 21, so this class has no Текст1М to
        /// Текст20М properties.
        /// </summary>
        string fТекст21М;
        [Size(50)]
        public string Текст21М
        {
            // Returns null on a new object, as every string getter here does, because string
            // fields start null and nothing assigns a default.
            get { return fТекст21М; }
            set { SetPropertyValue<string>(nameof(Текст21М), ref fТекст21М, value); }
        }
        /// <summary>
        /// Each member of the run repeats the same three parts: field, Size and SetPropertyValue.
        /// Adding one means copying all three and keeping the nameof target equal to the property
        /// it sits in.
        /// </summary>
        string fТекст22М;
        [Size(50)]
        public string Текст22М
        {
            get { return fТекст22М; }
            // The field passed by ref must belong to this property. Passing a neighbour's field
            // would write into that property's storage while the change is reported under this
            // name.
            set { SetPropertyValue<string>(nameof(Текст22М), ref fТекст22М, value); }
        }
        /// <summary>
        /// Like the rest of the run, this property accepts null, and the setter passes it on
        /// without substituting an empty string.
        /// </summary>
        string fТекст23М;
        [Size(50)]
        public string Текст23М
        {
            get { return fТекст23М; }
            set { SetPropertyValue<string>(nameof(Текст23М), ref fТекст23М, value); }
        }
        string fТекст24М;
        [Size(50)]
        public string Текст24М
        {
            get { return fТекст24М; }
            set { SetPropertyValue<string>(nameof(Текст24М), ref fТекст24М, value); }
        }
        /// <summary>
        /// Null and an empty string are different values to SetPropertyValue, so switching between
        /// them counts as a change to be saved.
        /// </summary>
        string fТекст25М;
        [Size(50)]
        public string Текст25М
        {
            get { return fТекст25М; }
            set { SetPropertyValue<string>(nameof(Текст25М), ref fТекст25М, value); }
        }
        string fТекст26М;
        [Size(50)]
        public string Текст26М
        {
            get { return fТекст26М; }
            set { SetPropertyValue<string>(nameof(Текст26М), ref fТекст26М, value); }
        }
        string fТекст27М;
        [Size(50)]
        public string Текст27М
        {
            get { return fТекст27М; }
            set { SetPropertyValue<string>(nameof(Текст27М), ref fТекст27М, value); }
        }
        /// <summary>
        /// Because SetPropertyValue raises PropertyChanged, bound UI controls refresh when any
        /// property in this class is assigned a different value.
        /// </summary>
        string fТекст28М;
        [Size(50)]
        public string Текст28М
        {
            get { return fТекст28М; }
            set { SetPropertyValue<string>(nameof(Текст28М), ref fТекст28М, value); }
        }
        string fТекст29М;
        [Size(50)]
        public string Текст29М
        {
            get { return fТекст29М; }
            set { SetPropertyValue<string>(nameof(Текст29М), ref fТекст29М, value); }
        }
        /// <summary>
        /// Strings in this run are independent columns; nothing here checks one against the next or
        /// fills gaps.
        /// </summary>
        string fТекст30М;
        [Size(50)]
        public string Текст30М
        {
            get { return fТекст30М; }
            set { SetPropertyValue<string>(nameof(Текст30М), ref fТекст30М, value); }
        }
        string fТекст31М;
        [Size(50)]
        public string Текст31М
        {
            get { return fТекст31М; }
            set { SetPropertyValue<string>(nameof(Текст31М), ref fТекст31М, value); }
        }
        string fТекст32М;
        [Size(50)]
        public string Текст32М
        {
            get { return fТекст32М; }
            set { SetPropertyValue<string>(nameof(Текст32М), ref fТекст32М, value); }
        }
        string fТекст33М;
        [Size(50)]
        public string Текст33М
        {
            get { return fТекст33М; }
            set { SetPropertyValue<string>(nameof(Текст33М), ref fТекст33М, value); }
        }
        string fТекст34М;
        [Size(50)]
        public string Текст34М
        {
            get { return fТекст34М; }
            set { SetPropertyValue<string>(nameof(Текст34М), ref fТекст34М, value); }
        }
        string fТекст35М;
        [Size(50)]
        public string Текст35М
        {
            get { return fТекст35М; }
            set { SetPropertyValue<string>(nameof(Текст35М), ref fТекст35М, value); }
        }
        string fТекст36М;
        [Size(50)]
        public string Текст36М
        {
            get { return fТекст36М; }
            set { SetPropertyValue<string>(nameof(Текст36М), ref fТекст36М, value); }
        }
        string fТекст37М;
        [Size(50)]
        public string Текст37М
        {
            get { return fТекст37М; }
            set { SetPropertyValue<string>(nameof(Текст37М), ref fТекст37М, value); }
        }
        string fТекст38М;
        [Size(50)]
        public string Текст38М
        {
            get { return fТекст38М; }
            set { SetPropertyValue<string>(nameof(Текст38М), ref fТекст38М, value); }
        }
        string fТекст39М;
        [Size(50)]
        public string Текст39М
        {
            get { return fТекст39М; }
            set { SetPropertyValue<string>(nameof(Текст39М), ref fТекст39М, value); }
        }
        /// <summary>
        /// Last of the first text run. The float run that follows is numbered from 11, not from 21.
        /// </summary>
        string fТекст40М;
        [Size(50)]
        public string Текст40М
        {
            get { return fТекст40М; }
            set { SetPropertyValue<string>(nameof(Текст40М), ref fТекст40М, value); }
        }
        /// <summary>
        /// First of twenty single-precision floats, Число11М through Число30М. A float holds about
        /// seven significant digits: assigning 123456.789f stores 123456.7890625, and 0.1f is
        /// really 0.100000001490116, so exact equality tests on these values can fail.
        /// </summary>
        float fЧисло11М;
        /// <summary>
        /// Zero is both the default for a new object and a possible real reading, so the property
        /// alone cannot show whether a number was ever set.
        /// </summary>
        public float Число11М
        {
            get { return fЧисло11М; }
            set { SetPropertyValue<float>(nameof(Число11М), ref fЧисло11М, value); }
        }
        float fЧисло12М;
        public float Число12М
        {
            get { return fЧисло12М; }
            set { SetPropertyValue<float>(nameof(Число12М), ref fЧисло12М, value); }
        }
        float fЧисло13М;
        public float Число13М
        {
            get { return fЧисло13М; }
            set { SetPropertyValue<float>(nameof(Число13М), ref fЧисло13М, value); }
        }
        float fЧисло14М;
        public float Число14М
        {
            get { return fЧисло14М; }
            set { SetPropertyValue<float>(nameof(Число14М), ref fЧисло14М, value); }
        }
        float fЧисло15М;
        public float Число15М
        {
            get { return fЧисло15М; }
            set { SetPropertyValue<float>(nameof(Число15М), ref fЧисло15М, value); }
        }
        /// <summary>
        /// XPO maps a float property to the database's single-precision type by default, so the
        /// stored column keeps the same limited precision as the field.
        /// </summary>
        float fЧисло16М;
        public float Число16М
        {
            get { return fЧисло16М; }
            set { SetPropertyValue<float>(nameof(Число16М), ref fЧисло16М, value); }
        }
        float fЧисло17М;
        public float Число17М
        {
            get { return fЧисло17М; }
            set { SetPropertyValue<float>(nameof(Число17М), ref fЧисло17М, value); }
        }
        float fЧисло18М;
        public float Число18М
        {
            get { return fЧисло18М; }
            set { SetPropertyValue<float>(nameof(Число18М), ref fЧисло18М, value); }
        }
        float fЧисло19М;
        public float Число19М
        {
            get { return fЧисло19М; }
            set { SetPropertyValue<float>(nameof(Число19М), ref fЧисло19М, value); }
        }
        float fЧисло20М;
        public float Число20М
        {
            get { return fЧисло20М; }
            set { SetPropertyValue<float>(nameof(Число20М), ref fЧисло20М, value); }
        }
        /// <summary>
        /// The float numbering continues to 30 here, while the text run started at 21. The two
        /// numberings are separate, and no code in this class pairs a text property with a number
        /// by index.
        /// </summary>
        float fЧисло21М;
        public float Число21М
        {
            get { return fЧисло21М; }
            set { SetPropertyValue<float>(nameof(Число21М), ref fЧисло21М, value); }
        }
        float fЧисло22М;
        public float Число22М
        {
            get { return fЧисло22М; }
            set { SetPropertyValue<float>(nameof(Число22М), ref fЧисло22М, value); }
        }
        float fЧисло23М;
        public float Число23М
        {
            get { return fЧисло23М; }
            set { SetPropertyValue<float>(nameof(Число23М), ref fЧисло23М, value); }
        }
        float fЧисло24М;
        public float Число24М
        {
            get { return fЧисло24М; }
            set { SetPropertyValue<float>(nameof(Число24М), ref fЧисло24М, value); }
        }
        /// <summary>
        /// Infinity and NaN pass through the setter unchecked; whether the database accepts them
        /// depends on the column type.
        /// </summary>
        float fЧисло25М;
        public float Число25М
        {
            get { return fЧисло25М; }
            set { SetPropertyValue<float>(nameof(Число25М), ref fЧисло25М, value); }
        }
        float fЧисло26М;
        public float Число26М
        {
            get { return fЧисло26М; }
            set { SetPropertyValue<float>(nameof(Число26М), ref fЧисло26М, value); }
        }
        float fЧисло27М;
        public float Число27М
        {
            get { return fЧисло27М; }
            set { SetPropertyValue<float>(nameof(Число27М), ref fЧисло27М, value); }
        }
        float fЧисло28М;
        public float Число28М
        {
            get { return fЧисло28М; }
            set { SetPropertyValue<float>(nameof(Число28М), ref fЧисло28М, value); }
        }
        float fЧисло29М;
        public float Число29М
        {
            get { return fЧисло29М; }
            set { SetPropertyValue<float>(nameof(Число29М), ref fЧисло29М, value); }
        }
        float fЧисло30М;
        public float Число30М
        {
            get { return fЧисло30М; }
            set { SetPropertyValue<float>(nameof(Число30М), ref fЧисло30М, value); }
        }
        /// <summary>
        /// Second text run, Текст21С through Текст40С. It reuses the first run's numbers with a
        /// different final letter, but each property is its own column, and nothing here copies
        /// values between a М property and its С counterpart.
        /// </summary>
        string fТекст21С;
        [Size(50)]
        public string Текст21С
        {
            get { return fТекст21С; }
            set { SetPropertyValue<string>(nameof(Текст21С), ref fТекст21С, value); }
        }
        string fТекст22С;
        [Size(50)]
        public string Текст22С
        {
            get { return fТекст22С; }
            set { SetPropertyValue<string>(nameof(Текст22С), ref fТекст22С, value); }
        }
        string fТекст23С;
        [Size(50)]
        public string Текст23С
        {
            get { return fТекст23С; }
            set { SetPropertyValue<string>(nameof(Текст23С), ref fТекст23С, value); }
        }
        string fТекст24С;
        [Size(50)]
        public string Текст24С
        {
            get { return fТекст24С; }
            set { SetPropertyValue<string>(nameof(Текст24С), ref fТекст24С, value); }
        }
        string fТекст25С;
        [Size(50)]
        public string Текст25С
        {
            get { return fТекст25С; }
            set { SetPropertyValue<string>(nameof(Текст25С), ref fТекст25С, value); }
        }
        string fТекст26С;
        [Size(50)]
        public string Текст26С
        {
            get { return fТекст26С; }
            set { SetPropertyValue<string>(nameof(Текст26С), ref fТекст26С, value); }
        }
        string fТекст27С;
        [Size(50)]
        public string Текст27С
        {
            get { return fТекст27С; }
            set { SetPropertyValue<string>(nameof(Текст27С), ref fТекст27С, value); }
        }
        string fТекст28С;
        [Size(50)]
        public string Текст28С
        {
            get { return fТекст28С; }
            set { SetPropertyValue<string>(nameof(Текст28С), ref fТекст28С, value); }
        }
        /// <summary>
        /// Assigned and saved independently of the other properties in the run; setting one does
        /// not clear or reset any of the others.
        /// </summary>
        string fТекст29С;
        [Size(50)]
        public string Текст29С
        {
            get { return fТекст29С; }
            set { SetPropertyValue<string>(nameof(Текст29С), ref fТекст29С, value); }
        }
        string fТекст30С;
        [Size(50)]
        public string Текст30С
        {
            get { return fТекст30С; }
            set { SetPropertyValue<string>(nameof(Текст30С), ref fТекст30С, value); }
        }
        string fТекст31С;
        [Size(50)]
        public string Текст31С
        {
            get { return fТекст31С; }
            set { SetPropertyValue<string>(nameof(Текст31С), ref fТекст31С, value); }
        }
        string fТекст32С;
        [Size(50)]
        public string Текст32С
        {
            get { return fТекст32С; }
            set { SetPropertyValue<string>(nameof(Текст32С), ref fТекст32С, value); }
        }
        string fТекст33С;
        [Size(50)]
        public string Текст33С
        {
            get { return fТекст33С; }
            set { SetPropertyValue<string>(nameof(Текст33С), ref fТекст33С, value); }
        }
        string fТекст34С;
        [Size(50)]
        public string Текст34С
        {
            get { return fТекст34С; }
            set { SetPropertyValue<string>(nameof(Текст34С), ref fТекст34С, value); }
        }
        string fТекст35С;
        [Size(50)]
        public string Текст35С
        {
            get { return fТекст35С; }
            set { SetPropertyValue<string>(nameof(Текст35С), ref fТекст35С, value); }
        }
        string fТекст36С;
        [Size(50)]
        public string Текст36С
        {
            get { return fТекст36С; }
            set { SetPropertyValue<string>(nameof(Текст36С), ref fТекст36С, value); }
        }
        string fТекст37С;
        [Size(50)]
        public string Текст37С
        {
            get { return fТекст37С; }
            set { SetPropertyValue<string>(nameof(Текст37С), ref fТекст37С, value); }
        }
        string fТекст38С;
        [Size(50)]
        public string Текст38С
        {
            get { return fТекст38С; }
            set { SetPropertyValue<string>(nameof(Текст38С), ref fТекст38С, value); }
        }
        string fТекст39С;
        [Size(50)]
        public string Текст39С
        {
            get { return fТекст39С; }
            set { SetPropertyValue<string>(nameof(Текст39С), ref fТекст39С, value); }
        }
        /// <summary>
        /// Closes the second text run. The floats after it reuse the 11 to 30 numbering with the С
        /// letter.
        /// </summary>
        string fТекст40С;
        [Size(50)]
        public string Текст40С
        {
            get { return fТекст40С; }
            set { SetPropertyValue<string>(nameof(Текст40С), ref fТекст40С, value); }
        }
        /// <summary>
        /// Second float run, Число11С through Число30С, with the same precision limits and zero
        /// default as the first float run.
        /// </summary>
        float fЧисло11С;
        public float Число11С
        {
            get { return fЧисло11С; }
            set { SetPropertyValue<float>(nameof(Число11С), ref fЧисло11С, value); }
        }
        float fЧисло12С;
        public float Число12С
        {
            get { return fЧисло12С; }
            set { SetPropertyValue<float>(nameof(Число12С), ref fЧисло12С, value); }
        }
        float fЧисло13С;
        public float Число13С
        {
            get { return fЧисло13С; }
            set { SetPropertyValue<float>(nameof(Число13С), ref fЧисло13С, value); }
        }
        float fЧисло14С;
        public float Число14С
        {
            get { return fЧисло14С; }
            set { SetPropertyValue<float>(nameof(Число14С), ref fЧисло14С, value); }
        }
        float fЧисло15С;
        public float Число15С
        {
            get { return fЧисло15С; }
            set { SetPropertyValue<float>(nameof(Число15С), ref fЧисло15С, value); }
        }
        float fЧисло16С;
        public float Число16С
        {
            get { return fЧисло16С; }
            set { SetPropertyValue<float>(nameof(Число16С), ref fЧисло16С, value); }
        }
        float fЧисло17С;
        public float Число17С
        {
            get { return fЧисло17С; }
            set { SetPropertyValue<float>(nameof(Число17С), ref fЧисло17С, value); }
        }
        float fЧисло18С;
        public float Число18С
        {
            get { return fЧисло18С; }
            set { SetPropertyValue<float>(nameof(Число18С), ref fЧисло18С, value); }
        }
        float fЧисло19С;
        public float Число19С
        {
            get { return fЧисло19С; }
            set { SetPropertyValue<float>(nameof(Число19С), ref fЧисло19С, value); }
        }
        /// <summary>
        /// No setter in this class rounds or scales a float, so the value read back is the float
        /// nearest to what was assigned.
        /// </summary>
        float fЧисло20С;
        public float Число20С
        {
            get { return fЧисло20С; }
            set { SetPropertyValue<float>(nameof(Число20С), ref fЧисло20С, value); }
        }
        float fЧисло21С;
        public float Число21С
        {
            get { return fЧисло21С; }
            set { SetPropertyValue<float>(nameof(Число21С), ref fЧисло21С, value); }
        }
        float fЧисло22С;
        public float Число22С
        {
            get { return fЧисло22С; }
            set { SetPropertyValue<float>(nameof(Число22С), ref fЧисло22С, value); }
        }
        float fЧисло23С;
        public float Число23С
        {
            get { return fЧисло23С; }
            set { SetPropertyValue<float>(nameof(Число23С), ref fЧисло23С, value); }
        }
        float fЧисло24С;
        public float Число24С
        {
            get { return fЧисло24С; }
            set { SetPropertyValue<float>(nameof(Число24С), ref fЧисло24С, value); }
        }
        float fЧисло25С;
        public float Число25С
        {
            get { return fЧисло25С; }
            set { SetPropertyValue<float>(nameof(Число25С), ref fЧисло25С, value); }
        }
        float fЧисло26С;
        public float Число26С
        {
            get { return fЧисло26С; }
            set { SetPropertyValue<float>(nameof(Число26С), ref fЧисло26С, value); }
        }
        float fЧисло27С;
        public float Число27С
        {
            get { return fЧисло27С; }
            set { SetPropertyValue<float>(nameof(Число27С), ref fЧисло27С, value); }
        }
        float fЧисло28С;
        public float Число28С
        {
            get { return fЧисло28С; }
            set { SetPropertyValue<float>(nameof(Число28С), ref fЧисло28С, value); }
        }
        float fЧисло29С;
        public float Число29С
        {
            get { return fЧисло29С; }
            set { SetPropertyValue<float>(nameof(Число29С), ref fЧисло29С, value); }
        }
        float fЧисло30С;
        public float Число30С
        {
            get { return fЧисло30С; }
            set { SetPropertyValue<float>(nameof(Число30С), ref fЧисло30С, value); }
        }
        /// <summary>
        /// Third text run, Текст41М through Текст80М: forty strings that continue the М numbering
        /// after 40. They are declared after the С runs, so the М properties are not contiguous in
        /// this class.
        /// </summary>
        string fТекст41М;
        [Size(50)]
        public string Текст41М
        {
            get { return fТекст41М; }
            set { SetPropertyValue<string>(nameof(Текст41М), ref fТекст41М, value); }
        }
        string fТекст42М;
        [Size(50)]
        public string Текст42М
        {
            get { return fТекст42М; }
            set { SetPropertyValue<string>(nameof(Текст42М), ref fТекст42М, value); }
        }
        string fТекст43М;
        [Size(50)]
        public string Текст43М
        {
            get { return fТекст43М; }
            set { SetPropertyValue<string>(nameof(Текст43М), ref fТекст43М, value); }
        }
        string fТекст44М;
        [Size(50)]
        public string Текст44М
        {
            get { return fТекст44М; }
            set { SetPropertyValue<string>(nameof(Текст44М), ref fТекст44М, value); }
        }
        string fТекст45М;
        [Size(50)]
        public string Текст45М
        {
            get { return fТекст45М; }
            set { SetPropertyValue<string>(nameof(Текст45М), ref fТекст45М, value); }
        }
        string fТекст46М;
        [Size(50)]
        public string Текст46М
        {
            get { return fТекст46М; }
            set { SetPropertyValue<string>(nameof(Текст46М), ref fТекст46М, value); }
        }
        string fТекст47М;
        [Size(50)]
        public string Текст47М
        {
            get { return fТекст47М; }
            set { SetPropertyValue<string>(nameof(Текст47М), ref fТекст47М, value); }
        }
        string fТекст48М;
        [Size(50)]
        public string Текст48М
        {
            get { return fТекст48М; }
            set { SetPropertyValue<string>(nameof(Текст48М), ref fТекст48М, value); }
        }
        string fТекст49М;
        [Size(50)]
        public string Текст49М
        {
            get { return fТекст49М; }
            set { SetPropertyValue<string>(nameof(Текст49М), ref fТекст49М, value); }
        }
        string fТекст50М;
        [Size(50)]
        public string Текст50М
        {
            get { return fТекст50М; }
            set { SetPropertyValue<string>(nameof(Текст50М), ref fТекст50М, value); }
        }
        string fТекст51М;
        [Size(50)]
        public string Текст51М
        {
            get { return fТекст51М; }
            set { SetPropertyValue<string>(nameof(Текст51М), ref fТекст51М, value); }
        }
        string fТекст52М;
        [Size(50)]
        public string Текст52М
        {
            get { return fТекст52М; }
            set { SetPropertyValue<string>(nameof(Текст52М), ref fТекст52М, value); }
        }
        string fТекст53М;
        [Size(50)]
        public string Текст53М
        {
            get { return fТекст53М; }
            set { SetPropertyValue<string>(nameof(Текст53М), ref fТекст53М, value); }
        }
        string fТекст54М;
        [Size(50)]
        public string Текст54М
        {
            get { return fТекст54М; }
            set { SetPropertyValue<string>(nameof(Текст54М), ref fТекст54М, value); }
        }
        string fТекст55М;
        [Size(50)]
        public string Текст55М
        {
            get { return fТекст55М; }
            set { SetPropertyValue<string>(nameof(Текст55М), ref fТекст55М, value); }
        }
        string fТекст56М;
        [Size(50)]
        public string Текст56М
        {
            get { return fТекст56М; }
            set { SetPropertyValue<string>(nameof(Текст56М), ref fТекст56М, value); }
        }
        string fТекст57М;
        [Size(50)]
        public string Текст57М
        {
            get { return fТекст57М; }
            set { SetPropertyValue<string>(nameof(Текст57М), ref fТекст57М, value); }
        }
        string fТекст58М;
        [Size(50)]
        public string Текст58М
        {
            get { return fТекст58М; }
            set { SetPropertyValue<string>(nameof(Текст58М), ref fТекст58М, value); }
        }
        string fТекст59М;
        [Size(50)]
        public string Текст59М
        {
            get { return fТекст59М; }
            set { SetPropertyValue<string>(nameof(Текст59М), ref fТекст59М, value); }
        }
        /// <summary>
        /// Every value in this run is independent; no member of this class sums, formats or
        /// validates them.
        /// </summary>
        string fТекст60М;
        [Size(50)]
        public string Текст60М
        {
            get { return fТекст60М; }
            set { SetPropertyValue<string>(nameof(Текст60М), ref fТекст60М, value); }
        }
        string fТекст61М;
        [Size(50)]
        public string Текст61М
        {
            get { return fТекст61М; }
            set { SetPropertyValue<string>(nameof(Текст61М), ref fТекст61М, value); }
        }
        string fТекст62М;
        [Size(50)]
        public string Текст62М
        {
            get { return fТекст62М; }
            set { SetPropertyValue<string>(nameof(Текст62М), ref fТекст62М, value); }
        }
        string fТекст63М;
        [Size(50)]
        public string Текст63М
        {
            get { return fТекст63М; }
            set { SetPropertyValue<string>(nameof(Текст63М), ref fТекст63М, value); }
        }
        string fТекст64М;
        [Size(50)]
        public string Текст64М
        {
            get { return fТекст64М; }
            set { SetPropertyValue<string>(nameof(Текст64М), ref fТекст64М, value); }
        }
        string fТекст65М;
        [Size(50)]
        public string Текст65М
        {
            get { return fТекст65М; }
            set { SetPropertyValue<string>(nameof(Текст65М), ref fТекст65М, value); }
        }
        string fТекст66М;
        [Size(50)]
        public string Текст66М
        {
            get { return fТекст66М; }
            set { SetPropertyValue<string>(nameof(Текст66М), ref fТекст66М, value); }
        }
        string fТекст67М;
        [Size(50)]
        public string Текст67М
        {
            get { return fТекст67М; }
            set { SetPropertyValue<string>(nameof(Текст67М), ref fТекст67М, value); }
        }
        string fТекст68М;
        [Size(50)]
        public string Текст68М
        {
            get { return fТекст68М; }
            set { SetPropertyValue<string>(nameof(Текст68М), ref fТекст68М, value); }
        }
        string fТекст69М;
        [Size(50)]
        public string Текст69М
        {
            get { return fТекст69М; }
            set { SetPropertyValue<string>(nameof(Текст69М), ref fТекст69М, value); }
        }
        string fТекст70М;
        [Size(50)]
        public string Текст70М
        {
            get { return fТекст70М; }
            set { SetPropertyValue<string>(nameof(Текст70М), ref fТекст70М, value); }
        }
        string fТекст71М;
        [Size(50)]
        public string Текст71М
        {
            get { return fТекст71М; }
            set { SetPropertyValue<string>(nameof(Текст71М), ref fТекст71М, value); }
        }
        string fТекст72М;
        [Size(50)]
        public string Текст72М
        {
            get { return fТекст72М; }
            set { SetPropertyValue<string>(nameof(Текст72М), ref fТекст72М, value); }
        }
        string fТекст73М;
        [Size(50)]
        public string Текст73М
        {
            get { return fТекст73М; }
            set { SetPropertyValue<string>(nameof(Текст73М), ref fТекст73М, value); }
        }
        string fТекст74М;
        [Size(50)]
        public string Текст74М
        {
            get { return fТекст74М; }
            set { SetPropertyValue<string>(nameof(Текст74М), ref fТекст74М, value); }
        }
        string fТекст75М;
        [Size(50)]
        public string Текст75М
        {
            get { return fТекст75М; }
            set { SetPropertyValue<string>(nameof(Текст75М), ref fТекст75М, value); }
        }
        string fТекст76М;
        [Size(50)]
        public string Текст76М
        {
            get { return fТекст76М; }
            set { SetPropertyValue<string>(nameof(Текст76М), ref fТекст76М, value); }
        }
        string fТекст77М;
        [Size(50)]
        public string Текст77М
        {
            get { return fТекст77М; }
            set { SetPropertyValue<string>(nameof(Текст77М), ref fТекст77М, value); }
        }
        string fТекст78М;
        [Size(50)]
        public string Текст78М
        {
            get { return fТекст78М; }
            set { SetPropertyValue<string>(nameof(Текст78М), ref fТекст78М, value); }
        }
        string fТекст79М;
        [Size(50)]
        public string Текст79М
        {
            get { return fТекст79М; }
            set { SetPropertyValue<string>(nameof(Текст79М), ref fТекст79М, value); }
        }
        /// <summary>
        /// Last text property in the М numbering. The М strings run from 21 to 80, sixty in all.
        /// </summary>
        string fТекст80М;
        [Size(50)]
        public string Текст80М
        {
            get { return fТекст80М; }
            set { SetPropertyValue<string>(nameof(Текст80М), ref fТекст80М, value); }
        }
        /// <summary>
        /// Fourth float run, Число31М through Число80М, fifty values that continue the first float
        /// run from 31. Together the two М float runs hold seventy values numbered 11 to 80.
        /// </summary>
        float fЧисло31М;
        public float Число31М
        {
            get { return fЧисло31М; }
            set { SetPropertyValue<float>(nameof(Число31М), ref fЧисло31М, value); }
        }
        float fЧисло32М;
        public float Число32М
        {
            get { return fЧисло32М; }
            set { SetPropertyValue<float>(nameof(Число32М), ref fЧисло32М, value); }
        }
        float fЧисло33М;
        public float Число33М
        {
            get { return fЧисло33М; }
            set { SetPropertyValue<float>(nameof(Число33М), ref fЧисло33М, value); }
        }
        float fЧисло34М;
        public float Число34М
        {
            get { return fЧисло34М; }
            set { SetPropertyValue<float>(nameof(Число34М), ref fЧисло34М, value); }
        }
        float fЧисло35М;
        public float Число35М
        {
            get { return fЧисло35М; }
            set { SetPropertyValue<float>(nameof(Число35М), ref fЧисло35М, value); }
        }
        float fЧисло36М;
        public float Число36М
        {
            get { return fЧисло36М; }
            set { SetPropertyValue<float>(nameof(Число36М), ref fЧисло36М, value); }
        }
        float fЧисло37М;
        public float Число37М
        {
            get { return fЧисло37М; }
            set { SetPropertyValue<float>(nameof(Число37М), ref fЧисло37М, value); }
        }
        float fЧисло38М;
        public float Число38М
        {
            get { return fЧисло38М; }
            set { SetPropertyValue<float>(nameof(Число38М), ref fЧисло38М, value); }
        }
        float fЧисло39М;
        public float Число39М
        {
            get { return fЧисло39М; }
            set { SetPropertyValue<float>(nameof(Число39М), ref fЧисло39М, value); }
        }
        float fЧисло40М;
        public float Число40М
        {
            get { return fЧисло40М; }
            set { SetPropertyValue<float>(nameof(Число40М), ref fЧисло40М, value); }
        }
        float fЧисло41М;
        public float Число41М
        {
            get { return fЧисло41М; }
            set { SetPropertyValue<float>(nameof(Число41М), ref fЧисло41М, value); }
        }
        float fЧисло42М;
        public float Число42М
        {
            get { return fЧисло42М; }
            set { SetPropertyValue<float>(nameof(Число42М), ref fЧисло42М, value); }
        }
        float fЧисло43М;
        public float Число43М
        {
            get { return fЧисло43М; }
            set { SetPropertyValue<float>(nameof(Число43М), ref fЧисло43М, value); }
        }
        float fЧисло44М;
        public float Число44М
        {
            get { return fЧисло44М; }
            set { SetPropertyValue<float>(nameof(Число44М), ref fЧисло44М, value); }
        }
        float fЧисло45М;
        public float Число45М
        {
            get { return fЧисло45М; }
            set { SetPropertyValue<float>(nameof(Число45М), ref fЧисло45М, value); }
        }
        float fЧисло46М;
        public float Число46М
        {
            get { return fЧисло46М; }
            set { SetPropertyValue<float>(nameof(Число46М), ref fЧисло46М, value); }
        }
        float fЧисло47М;
        public float Число47М
        {
            get { return fЧисло47М; }
            set { SetPropertyValue<float>(nameof(Число47М), ref fЧисло47М, value); }
        }
        float fЧисло48М;
        public float Число48М
        {
            get { return fЧисло48М; }
            set { SetPropertyValue<float>(nameof(Число48М), ref fЧисло48М, value); }
        }
        float fЧисло49М;
        public float Число49М
        {
            get { return fЧисло49М; }
            set { SetPropertyValue<float>(nameof(Число49М), ref fЧисло49М, value); }
        }
        float fЧисло50М;
        public float Число50М
        {
            get { return fЧисло50М; }
            set { SetPropertyValue<float>(nameof(Число50М), ref fЧисло50М, value); }
        }
        float fЧисло51М;
        public float Число51М
        {
            get { return fЧисло51М; }
            set { SetPropertyValue<float>(nameof(Число51М), ref fЧисло51М, value); }
        }
        float fЧисло52М;
        public float Число52М
        {
            get { return fЧисло52М; }
            set { SetPropertyValue<float>(nameof(Число52М), ref fЧисло52М, value); }
        }
        float fЧисло53М;
        public float Число53М
        {
            get { return fЧисло53М; }
            set { SetPropertyValue<float>(nameof(Число53М), ref fЧисло53М, value); }
        }
        float fЧисло54М;
        public float Число54М
        {
            get { return fЧисло54М; }
            set { SetPropertyValue<float>(nameof(Число54М), ref fЧисло54М, value); }
        }
        float fЧисло55М;
        public float Число55М
        {
            get { return fЧисло55М; }
            set { SetPropertyValue<float>(nameof(Число55М), ref fЧисло55М, value); }
        }
        float fЧисло56М;
        public float Число56М
        {
            get { return fЧисло56М; }
            set { SetPropertyValue<float>(nameof(Число56М), ref fЧисло56М, value); }
        }
        float fЧисло57М;
        public float Число57М
        {
            get { return fЧисло57М; }
            set { SetPropertyValue<float>(nameof(Число57М), ref fЧисло57М, value); }
        }
        float fЧисло58М;
        public float Число58М
        {
            get { return fЧисло58М; }
            set { SetPropertyValue<float>(nameof(Число58М), ref fЧисло58М, value); }
        }
        float fЧисло59М;
        public float Число59М
        {
            get { return fЧисло59М; }
            set { SetPropertyValue<float>(nameof(Число59М), ref fЧисло59М, value); }
        }
        float fЧисло60М;
        public float Число60М
        {
            get { return fЧисло60М; }
            set { SetPropertyValue<float>(nameof(Число60М), ref fЧисло60М, value); }
        }
        /// <summary>
        /// These are separate properties, not an array, so code that walks the series has to
        /// address each property name in turn.
        /// </summary>
        float fЧисло61М;
        public float Число61М
        {
            get { return fЧисло61М; }
            set { SetPropertyValue<float>(nameof(Число61М), ref fЧисло61М, value); }
        }
        float fЧисло62М;
        public float Число62М
        {
            get { return fЧисло62М; }
            set { SetPropertyValue<float>(nameof(Число62М), ref fЧисло62М, value); }
        }
        float fЧисло63М;
        public float Число63М
        {
            get { return fЧисло63М; }
            set { SetPropertyValue<float>(nameof(Число63М), ref fЧисло63М, value); }
        }
        float fЧисло64М;
        public float Число64М
        {
            get { return fЧисло64М; }
            set { SetPropertyValue<float>(nameof(Число64М), ref fЧисло64М, value); }
        }
        float fЧисло65М;
        public float Число65М
        {
            get { return fЧисло65М; }
            set { SetPropertyValue<float>(nameof(Число65М), ref fЧисло65М, value); }
        }
        float fЧисло66М;
        public float Число66М
        {
            get { return fЧисло66М; }
            set { SetPropertyValue<float>(nameof(Число66М), ref fЧисло66М, value); }
        }
        float fЧисло67М;
        public float Число67М
        {
            get { return fЧисло67М; }
            set { SetPropertyValue<float>(nameof(Число67М), ref fЧисло67М, value); }
        }
        float fЧисло68М;
        public float Число68М
        {
            get { return fЧисло68М; }
            set { SetPropertyValue<float>(nameof(Число68М), ref fЧисло68М, value); }
        }
        float fЧисло69М;
        public float Число69М
        {
            get { return fЧисло69М; }
            set { SetPropertyValue<float>(nameof(Число69М), ref fЧисло69М, value); }
        }
        float fЧисло70М;
        public float Число70М
        {
            get { return fЧисло70М; }
            set { SetPropertyValue<float>(nameof(Число70М), ref fЧисло70М, value); }
        }
        float fЧисло71М;
        public float Число71М
        {
            get { return fЧисло71М; }
            set { SetPropertyValue<float>(nameof(Число71М), ref fЧисло71М, value); }
        }
        float fЧисло72М;
        public float Число72М
        {
            get { return fЧисло72М; }
            set { SetPropertyValue<float>(nameof(Число72М), ref fЧисло72М, value); }
        }
        float fЧисло73М;
        public float Число73М
        {
            get { return fЧисло73М; }
            set { SetPropertyValue<float>(nameof(Число73М), ref fЧисло73М, value); }
        }
        float fЧисло74М;
        public float Число74М
        {
            get { return fЧисло74М; }
            set { SetPropertyValue<float>(nameof(Число74М), ref fЧисло74М, value); }
        }
        float fЧисло75М;
        public float Число75М
        {
            get { return fЧисло75М; }
            set { SetPropertyValue<float>(nameof(Число75М), ref fЧисло75М, value); }
        }
        float fЧисло76М;
        public float Число76М
        {
            get { return fЧисло76М; }
            set { SetPropertyValue<float>(nameof(Число76М), ref fЧисло76М, value); }
        }
        float fЧисло77М;
        public float Число77М
        {
            get { return fЧисло77М; }
            set { SetPropertyValue<float>(nameof(Число77М), ref fЧисло77М, value); }
        }
        float fЧисло78М;
        public float Число78М
        {
            get { return fЧисло78М; }
            set { SetPropertyValue<float>(nameof(Число78М), ref fЧисло78М, value); }
        }
        float fЧисло79М;
        public float Число79М
        {
            get { return fЧисло79М; }
            set { SetPropertyValue<float>(nameof(Число79М), ref fЧисло79М, value); }
        }
        /// <summary>
        /// Last float property in the М numbering.
        /// </summary>
        float fЧисло80М;
        public float Число80М
        {
            get { return fЧисло80М; }
            set { SetPropertyValue<float>(nameof(Число80М), ref fЧисло80М, value); }
        }
        /// <summary>
        /// One of three trailing string columns outside the numbered runs. Each is limited to 50
        /// characters like the others and starts null on a new object.
        /// </summary>
        string fИмяФайлаАдресата;
        [Size(50)]
        public string ИмяФайлаАдресата
        {
            get { return fИмяФайлаАдресата; }
            set { SetPropertyValue<string>(nameof(ИмяФайлаАдресата), ref fИмяФайлаАдресата, value); }
        }
        /// <summary>
        /// Stored as plain text. Nothing here parses or validates it, so any format rules belong to
        /// whatever reads it.
        /// </summary>
        string fАссвШаблонОт;
        [Size(50)]
        public string АссвШаблонОт
        {
            get { return fАссвШаблонОт; }
            set { SetPropertyValue<string>(nameof(АссвШаблонОт), ref fАссвШаблонОт, value); }
        }
        /// <summary>
        /// Shares a name prefix with the property above but is a separate column, and this class
        /// keeps no link between the two.
        /// </summary>
        string fАссвШаблонМеж;
        [Size(50)]
        public string АссвШаблонМеж
        {
            get { return fАссвШаблонМеж; }
            set { SetPropertyValue<string>(nameof(АссвШаблонМеж), ref fАссвШаблонМеж, value); }
        }
        /// <summary>
        /// XPO needs this Session constructor both to create new objects and to build objects from
        /// rows it loads. The session passed in owns the object, and saving, deleting and reloading
        /// all go through it.
        /// </summary>
        public DbSp3NodeDop(Session session) : base(session) { }
        /// <summary>
        /// XPO calls this only when a new object is created in code, not when an existing row is
        /// loaded, so defaults set here would apply to new rows only.
        /// </summary>
        public override void AfterConstruction()
        {
            // Only the base call runs, so no property gets a default: ints and floats stay 0,
            // dates stay DateTime.MinValue and strings stay null until assigned. Any defaults
            // added later belong after this call.
            base.AfterConstruction();
        }
    }
}
