/*
 * Maps two database tables to objects through DevExpress XPO. Each class derives from
 * XPLiteObject, and each public property maps to one column. Attributes name the table and the
 * columns, mark the key and set string lengths. Every setter goes through SetPropertyValue, so the
 * owning Session sees the change and writes it on save. Neither class holds any logic of its own:
 * loading, querying and saving happen through a Session that the caller supplies.
 */
using DevExpress.Xpo;

namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// The Persistent attribute on the class gives the table name, so the class name can change
    /// without affecting the mapping. Because the base is XPLiteObject, XPO adds no optimistic-lock
    /// or deferred-deletion columns, so the table needs only the columns declared here.
    /// </summary>
    [Persistent("Приборы")]
    public class DbSp3Equip : XPLiteObject
    {
        int fId;
        /// <summary>
        /// Key(true) makes XPO treat the key as generated on insert, so new objects should leave Id
        /// at 0 and read it back after the session commits.
        /// </summary>
        [Key(true)]
        [Persistent("КодПрибора")]
        public int Id
        {
            get => fId;
            // SetPropertyValue stores the value in the backing field and raises the change
            // notification. Within a unit of work, that notification is what marks the object for
            // saving, so writing to fId directly would skip the save.
            set => SetPropertyValue<int>(nameof(Id), ref fId, value);
        }
        string fLabel;
        /// <summary>
        /// Size(20) limits the column length that XPO uses when it creates or checks the schema.
        /// Longer strings may be rejected or cut off by the database.
        /// </summary>
        [Size(20)]
        [Persistent("Метка")]
        public string Label
        {
            get => fLabel;
            set => SetPropertyValue<string>(nameof(Label), ref fLabel, value);
        }
        string fName;
        [Size(80)]
        [Persistent("НазваниеПрибора")]
        public string Name
        {
            get => fName;
            set => SetPropertyValue<string>(nameof(Name), ref fName, value);
        }
        int fGroupConnectionId;
        [Persistent("КодГруппы")]
        public int GroupConnectionId
        {
            get => fGroupConnectionId;
            set => SetPropertyValue<int>(nameof(GroupConnectionId), ref fGroupConnectionId, value);
        }
        int fEquipTypeId;
        [Persistent("КодТипаПрибора")]
        public int EquipTypeId
        {
            get => fEquipTypeId;
            set => SetPropertyValue<int>(nameof(EquipTypeId), ref fEquipTypeId, value);
        }
        int fНомерПоПорядку;
        /// <summary>
        /// Without a Persistent attribute, the column name is the property name exactly as written,
        /// so renaming this property breaks the mapping to the existing column.
        /// </summary>
        public int НомерПоПорядку
        {
            get => fНомерПоПорядку;
            set => SetPropertyValue<int>(nameof(НомерПоПорядку), ref fНомерПоПорядку, value);
        }
        int fBusAddress;
        [Persistent("ФизическийАдрес")]
        public int BusAddress
        {
            get => fBusAddress;
            set => SetPropertyValue<int>(nameof(BusAddress), ref fBusAddress, value);
        }
        int fКодСистемыЕдиниц;
        public int КодСистемыЕдиниц
        {
            get => fКодСистемыЕдиниц;
            set => SetPropertyValue<int>(nameof(КодСистемыЕдиниц), ref fКодСистемыЕдиниц, value);
        }

        int fКодВедомойГруппы;
        public int КодВедомойГруппы
        {
            get => fКодВедомойГруппы;
            set => SetPropertyValue<int>(nameof(КодВедомойГруппы), ref fКодВедомойГруппы, value);
        }
        /// <summary>
        /// This property is a plain int, so a NULL in the column reaches code as 0 and cannot be
        /// told apart from a stored 0.
        /// </summary>
        int fProperty;
        [Persistent("СвойстваПрибора")]
        public int Property
        {
            get => fProperty;
            set => SetPropertyValue<int>(nameof(Property), ref fProperty, value);
        }

        int fКодПрибораСервера;
        public int КодПрибораСервера
        {
            get => fКодПрибораСервера;
            set => SetPropertyValue<int>(nameof(КодПрибораСервера), ref fКодПрибораСервера, value);
        }




        int fРезерв1;
        public int Резерв1
        {
            get => fРезерв1;
            set => SetPropertyValue<int>(nameof(Резерв1), ref fРезерв1, value);
        }
        int fРезерв2;
        public int Резерв2
        {
            get => fРезерв2;
            set => SetPropertyValue<int>(nameof(Резерв2), ref fРезерв2, value);
        }


        /// <summary>
        /// The ten IntUnitCode properties and the three StrUnitCode properties are nullable or
        /// reference types, so an empty column stays null instead of turning into 0, and code
        /// reading them must check for null.
        /// </summary>
        int? fIntUnitCode1;
        [Persistent("КодЕдиниц1")]
        public int? IntUnitCode1
        {
            get => fIntUnitCode1;
            set => SetPropertyValue<int?>(nameof(IntUnitCode1), ref fIntUnitCode1, value);
        }
        int? fIntUnitCode2;
        [Persistent("КодЕдиниц2")]
        public int? IntUnitCode2
        {
            get => fIntUnitCode2;
            set => SetPropertyValue<int?>(nameof(IntUnitCode2), ref fIntUnitCode2, value);
        }
        int? fIntUnitCode3;
        [Persistent("КодЕдиниц3")]
        public int? IntUnitCode3
        {
            get => fIntUnitCode3;
            set => SetPropertyValue<int?>(nameof(IntUnitCode3), ref fIntUnitCode3, value);
        }
        int? fIntUnitCode4;
        [Persistent("КодЕдиниц4")]
        public int? IntUnitCode4
        {
            get => fIntUnitCode4;
            set => SetPropertyValue<int?>(nameof(IntUnitCode4), ref fIntUnitCode4, value);
        }
        int? fIntUnitCode5;
        [Persistent("КодЕдиниц5")]
        public int? IntUnitCode5
        {
            get => fIntUnitCode5;
            set => SetPropertyValue<int?>(nameof(IntUnitCode5), ref fIntUnitCode5, value);
        }
        int? fIntUnitCode6;
        [Persistent("КодЕдиниц6")]
        public int? IntUnitCode6
        {
            get => fIntUnitCode6;
            set => SetPropertyValue<int?>(nameof(IntUnitCode6), ref fIntUnitCode6, value);
        }
        int? fIntUnitCode7;
        [Persistent("КодЕдиниц7")]
        public int? IntUnitCode7
        {
            get => fIntUnitCode7;
            set => SetPropertyValue<int?>(nameof(IntUnitCode7), ref fIntUnitCode7, value);
        }
        int? fIntUnitCode8;
        [Persistent("КодЕдиниц8")]
        public int? IntUnitCode8
        {
            get => fIntUnitCode8;
            set => SetPropertyValue<int?>(nameof(IntUnitCode8), ref fIntUnitCode8, value);
        }
        int? fIntUnitCode9;
        [Persistent("КодЕдиниц9")]
        public int? IntUnitCode9
        {
            get => fIntUnitCode9;
            set => SetPropertyValue<int?>(nameof(IntUnitCode9), ref fIntUnitCode9, value);
        }
        int? fIntUnitCode10;
        [Persistent("КодЕдиниц10")]
        public int? IntUnitCode10
        {
            get => fIntUnitCode10;
            set => SetPropertyValue<int?>(nameof(IntUnitCode10), ref fIntUnitCode10, value);
        }
        bool fAutoGetUnits;
        /// <summary>
        /// Stored as a boolean column. A new object starts as false unless AfterConstruction sets
        /// it.
        /// </summary>
        [Persistent("ПолучитьЕдиницы")]
        public bool AutoGetUnits
        {
            get => fAutoGetUnits;
            set => SetPropertyValue<bool>(nameof(AutoGetUnits), ref fAutoGetUnits, value);
        }
        int? fVersionGroup;
        /// <summary>
        /// Nullable like the unit codes, so a row with no value gives null rather than 0.
        /// </summary>
        [Persistent("КодВерсииПрибора")]
        public int? VersionGroup
        {
            get => fVersionGroup;
            set => SetPropertyValue<int?>(nameof(VersionGroup), ref fVersionGroup, value);
        }
        int? fMode;
        [Persistent("КодРежима")]
        public int? Mode
        {
            get => fMode;
            set => SetPropertyValue<int?>(nameof(Mode), ref fMode, value);
        }
        string fStrUnitCode1;
        [Size(20)]
        [Persistent("Единицы1")]
        public string StrUnitCode1
        {
            get => fStrUnitCode1;
            set => SetPropertyValue<string>(nameof(StrUnitCode1), ref fStrUnitCode1, value);
        }
        string fStrUnitCode2;
        [Size(20)]
        [Persistent("Единицы2")]
        public string StrUnitCode2
        {
            get => fStrUnitCode2;
            set => SetPropertyValue<string>(nameof(StrUnitCode2), ref fStrUnitCode2, value);
        }
        string fStrUnitCode3;
        [Size(20)]
        [Persistent("Единицы3")]
        public string StrUnitCode3
        {
            get => fStrUnitCode3;
            set => SetPropertyValue<string>(nameof(StrUnitCode3), ref fStrUnitCode3, value);
        }



        /// <summary>
        /// XPO needs this Session constructor to create instances when it loads rows, and new
        /// objects must be built with the session that will save them.
        /// </summary>
        public DbSp3Equip(Session session) : base(session) { }
        /// <summary>
        /// XPO calls AfterConstruction only for objects created in code, not for ones loaded from
        /// the database. Defaults placed here therefore apply only to new rows.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }










    /// <summary>
    /// Follows the same mapping pattern as DbSp3Equip. Only the table name is given explicitly, and
    /// every column name comes from its property name.
    /// </summary>
    [Persistent("УзелГруппыСтроки")]
    public class DbУзелГруппыСтроки : XPLiteObject
    {
        int fКодУзлаГруппы;
        /// <summary>
        /// This is a generated key with no Persistent attribute, so the key column must carry the
        /// property's name exactly.
        /// </summary>
        [Key(true)]
        public int КодУзлаГруппы
        {
            get => fКодУзлаГруппы;
            set => SetPropertyValue<int>(nameof(КодУзлаГруппы), ref fКодУзлаГруппы, value);
        }
        int fКодПроверкиЗаголовки;
        public int КодПроверкиЗаголовки
        {
            get => fКодПроверкиЗаголовки;
            set => SetPropertyValue<int>(nameof(КодПроверкиЗаголовки), ref fКодПроверкиЗаголовки, value);
        }
        int fКодУзла;
        public int КодУзла
        {
            get => fКодУзла;
            set => SetPropertyValue<int>(nameof(КодУзла), ref fКодУзла, value);
        }
        string fРезультат1;
        /// <summary>
        /// Size(250) overrides the XPO default string length of 100 for this column.
        /// </summary>
        [Size(250)]
        public string Результат1
        {
            get => fРезультат1;
            set => SetPropertyValue<string>(nameof(Результат1), ref fРезультат1, value);
        }
        int fРузультат2;
        /// <summary>
        /// The column name is taken from this identifier as written, so changing the spelling would
        /// point it at a different column.
        /// </summary>
        public int Рузультат2
        {
            get => fРузультат2;
            set => SetPropertyValue<int>(nameof(Рузультат2), ref fРузультат2, value);
        }

        /// <summary>
        /// Same role as the DbSp3Equip constructor: XPO uses it to materialize rows, and new rows
        /// must be created with the saving session.
        /// </summary>
        public DbУзелГруппыСтроки(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

    }
}
