/*
 * Extends the base archive row with a source row version and a source time, and adds a TimeStamp
 * shortcut into the key. Its static StoreFields and Fields hide the base ones with subclasses.
 * These inherit every base column name and operand and add the two new ones, so code that reaches
 * them through this type sees the full set.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
#pragma warning disable CS1591
namespace ObvaTo.Data.SpData {
    [DevExpress.Xpo.NonPersistentAttribute()]
    [System.Reflection.Obfuscation]
    public class DbBaseArchivePresent : DbBaseArchive {
        static StoreFieldsClass storeFields;
        static FieldsClass fields;
        int? fSourceRowVersion;
        public int? SourceRowVersion {
            get {
                return fSourceRowVersion;
            }
            set {
                SetPropertyValue("SourceRowVersion", ref fSourceRowVersion, value);
            }
        }
        /// <summary>
        /// Метка времени строки (Key.TimeStamp).
        /// </summary>
        public int TimeStamp => Key.TimeStamp;
        DateTime fSourceTime;
        public DateTime SourceTime {
            get {
                return fSourceTime;
            }
            set {
                SetPropertyValue("SourceTime", ref fSourceTime, value);
            }
        }
        public DbBaseArchivePresent(Session session) : base(session) { }
        public DbBaseArchivePresent(Session session, DevExpress.Xpo.Metadata.XPClassInfo classInfo) : base(session, classInfo) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Declared with new, it keeps its own lazily created instance, separate from the one
        /// DbBaseArchive.StoreFields returns.
        /// </summary>
        public static new StoreFieldsClass StoreFields {
            get {
                if(object.ReferenceEquals(storeFields, null))
                    storeFields = new StoreFieldsClass();
                return storeFields;
            }
        }
        public static new FieldsClass Fields {
            get {
                if(object.ReferenceEquals(fields, null))
                    fields = new FieldsClass();
                return fields;
            }
        }
        /// <summary>
        /// Derives from the base name holder, so EquipId, TimeStamp, Property, RowVersion and Time
        /// stay available alongside the two source names.
        /// </summary>
        public new class StoreFieldsClass : DbBaseArchive.StoreFieldsClass {
            public string SourceRowVersion {
                get {
                    return "SourceRowVersion";
                }
            }
            public string SourceTime {
                get {
                    return "SourceTime";
                }
            }
        }
        public new class FieldsClass : DbBaseArchive.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// Goes through DbBaseArchivePresent.StoreFields, since the base holder has no
            /// SourceRowVersion name.
            /// </summary>
            public OperandProperty SourceRowVersion {
                get {
                    return new OperandProperty(DbBaseArchivePresent.StoreFields.SourceRowVersion);
                }
            }
            public OperandProperty SourceTime {
                get {
                    return new OperandProperty(DbBaseArchivePresent.StoreFields.SourceTime);
                }
            }
        }
    }
}
#pragma warning restore CS1591
