/*
 * Base mapping for an archive row keyed by equipment id and an integer time stamp, holding one
 * integer Property value. It pairs a static holder of column-name strings with a static holder of
 * criteria operands built from those strings. DbBaseArchivePresent extends the entity and both
 * holders.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Xml.Serialization;
using DevExpress.Xpo.Metadata;
using System.Collections.Concurrent;
#pragma warning disable CS1591
namespace ObvaTo.Data.SpData {
    /// <summary>
    /// Non-persistent base; the attributes record the optimistic-locking field name and the NotNull
    /// column list as XPO metadata.
    /// </summary>
    [DevExpress.Xpo.NonPersistentAttribute()]
    [OptimisticLocking("RowVersion")]
    [CustomAttribute("NotNull", "Property,RowVersion")]
    [System.Reflection.Obfuscation]
    public class DbBaseArchive : DevExpress.Xpo.XPLiteObject {
        static StoreFieldsClass storeFields;
        static FieldsClass fields;
        int fProperty;
        /// <summary>
        /// EquipId and TimeStamp together form the key; criteria must address them as Key.EquipId
        /// and Key.TimeStamp.
        /// </summary>
        [KeyAttribute()]
        [PersistentAttribute()]
        public KeyStruct Key;
        public DbBaseArchive(Session session) : base(session) { }
        public DbBaseArchive(Session session, XPClassInfo classInfo) : base(session, classInfo) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Created on first use and cached. DbBaseArchivePresent hides this with its own instance,
        /// so which holder you get depends on the type named in the call.
        /// </summary>
        public static StoreFieldsClass StoreFields {
            get {
                if(object.ReferenceEquals(storeFields, null))
                    storeFields = new StoreFieldsClass();
                return storeFields;
            }
        }
        public static FieldsClass Fields {
            get {
                if(object.ReferenceEquals(fields, null))
                    fields = new FieldsClass();
                return fields;
            }
        }
        public int Property {
            get {
                return fProperty;
            }
            set {
                SetPropertyValue("Property", ref fProperty, value);
            }
        }
        public class StoreFieldsClass {
            public string EquipId {
                get {
                    return "EquipId";
                }
            }
            public string TimeStamp {
                get {
                    return "TimeStamp";
                }
            }
            public string Property {
                get {
                    return "Property";
                }
            }
            public string RowVersion {
                get {
                    return "RowVersion";
                }
            }
            public string Time {
                get {
                    return "Time";
                }
            }
        }
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// Each access returns a fresh operand. Key columns get the Key. prefix (for example
            /// Key.EquipId), while plain columns such as Time do not.
            /// </summary>
            public OperandProperty EquipId {
                get {
                    return new OperandProperty("Key." + DbBaseArchive.StoreFields.EquipId);
                }
            }
            public OperandProperty TimeStamp {
                get {
                    return new OperandProperty("Key." + DbBaseArchive.StoreFields.TimeStamp);
                }
            }
            public OperandProperty Property {
                get {
                    return new OperandProperty(DbBaseArchive.StoreFields.Property);
                }
            }
            public OperandProperty RowVersion {
                get {
                    return new OperandProperty(DbBaseArchive.StoreFields.RowVersion);
                }
            }
            public OperandProperty Time {
                get {
                    return new OperandProperty(DbBaseArchive.StoreFields.Time);
                }
            }
        }
        /// <summary>
        /// Both key parts are ints, and the Persistent names are the column names used in the
        /// store.
        /// </summary>
        public struct KeyStruct {
            [PersistentAttribute("EquipId")]
            public int EquipId;
            [PersistentAttribute("TimeStamp")]
            public int TimeStamp;
        }
    }
}
#pragma warning restore CS1591
