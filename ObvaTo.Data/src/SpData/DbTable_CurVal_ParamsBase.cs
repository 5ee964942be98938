/*
 * Maps a value row for one equipment parameter on one channel at one poll time. It holds the value
 * as unlimited-size text, together with an Error integer, a unit and a poll data type. The
 * four-part key combines equipment id, poll time, parameter id and channel number, so each such
 * combination has one row. As in the archive entities, static name and operand holders let callers
 * build XPO criteria, with key parts addressed through the Key. prefix.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System.Collections.Concurrent;
using System.Xml.Serialization;
#pragma warning disable CS1591
namespace ObvaTo.Data.SpData {
    /// <summary>
    /// Non-persistent, so XPO maps no table to this class directly. Unlike the archive bases, it
    /// declares no optimistic-locking field.
    /// </summary>
    [DevExpress.Xpo.NonPersistentAttribute()]
    [System.Reflection.Obfuscation]
    public class DbTable_CurVal_ParamsBase : DevExpress.Xpo.XPLiteObject {
        static DbTable_CurVal_ParamsStoreFields storeFields;
        static FieldsClass fields;
        /// <summary>
        /// TimeUtc is a non-key column, separate from the key's PollTimeUtc. Both are plain
        /// DateTime values, and nothing here checks that their Kind is UTC.
        /// </summary>
        DateTime fTimeUtc;
        public DateTime TimeUtc {
            get {
                return fTimeUtc;
            }
            set {
                SetPropertyValue("TimeUtc", ref fTimeUtc, value);
            }
        }
        int fError;
        public int Error {
            get {
                return fError;
            }
            set {
                SetPropertyValue("Error", ref fError, value);
            }
        }
		/// <summary>
		/// Size -1 gives an unlimited-length text column, so any reading is held as a string rather
		/// than a number.
		/// </summary>
		string fValue;
		[Size(-1)]
		public string Value {
            get {
                return fValue;
            }
            set {
                SetPropertyValue("Value", ref fValue, value);
            }
        }
        /// <summary>
        /// Nullable ints, so a row may carry no unit or no poll data type.
        /// </summary>
        int? fMeasureUnit;
        public int? MeasureUnit {
            get {
                return fMeasureUnit;
            }
            set {
                SetPropertyValue("MeasureUnit", ref fMeasureUnit, value);
            }
        }
        /// <summary>
        /// Four-part composite key; KeyStruct gives the column names.
        /// </summary>
        [KeyAttribute()]
        [PersistentAttribute()]
        public KeyStruct Key;
        int? fPollDataType;
        public int? PollDataType {
            get {
                return fPollDataType;
            }
            set {
                SetPropertyValue("PollDataType", ref fPollDataType, value);
            }
        }
        public DbTable_CurVal_ParamsBase(Session session) : base(session) { }
        public DbTable_CurVal_ParamsBase(Session session, XPClassInfo classInfo) : base(session, classInfo) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Created on first access; the same instance is returned on every later call.
        /// </summary>
        public static DbTable_CurVal_ParamsStoreFields StoreFields {
            get {
                if(object.ReferenceEquals(storeFields, null))
                    storeFields = new DbTable_CurVal_ParamsStoreFields();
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


        /// <summary>
        /// Column names as literal strings, including the four key parts that FieldsClass prefixes
        /// with Key.
        /// </summary>
        public class DbTable_CurVal_ParamsStoreFields {
            public string EquipId {
                get {
                    return "EquipId";
                }
            }
            public string PollTimeUtc {
                get {
                    return "PollTimeUtc";
                }
            }
            public string EquipTypeParamId {
                get {
                    return "EquipTypeParamId";
                }
            }
            public string ChannelNumber {
                get {
                    return "ChannelNumber";
                }
            }
            public string TimeUtc {
                get {
                    return "TimeUtc";
                }
            }
            public string Error {
                get {
                    return "Error";
                }
            }
            public string Value {
                get {
                    return "Value";
                }
            }
            public string MeasureUnit {
                get {
                    return "MeasureUnit";
                }
            }
            public string PollDataType {
                get {
                    return "PollDataType";
                }
            }
        }
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// Key parts get the Key. path, so ChannelNumber becomes Key.ChannelNumber; each access
            /// builds a new operand.
            /// </summary>
            public OperandProperty EquipId {
                get {
                    return new OperandProperty("Key." + DbTable_CurVal_ParamsBase.StoreFields.EquipId);
                }
            }
            public OperandProperty PollTimeUtc {
                get {
                    return new OperandProperty("Key." + DbTable_CurVal_ParamsBase.StoreFields.PollTimeUtc);
                }
            }
            public OperandProperty EquipTypeParamId {
                get {
                    return new OperandProperty("Key." + DbTable_CurVal_ParamsBase.StoreFields.EquipTypeParamId);
                }
            }
            public OperandProperty ChannelNumber {
                get {
                    return new OperandProperty("Key." + DbTable_CurVal_ParamsBase.StoreFields.ChannelNumber);
                }
            }
            public OperandProperty TimeUtc {
                get {
                    return new OperandProperty(DbTable_CurVal_ParamsBase.StoreFields.TimeUtc);
                }
            }
            public OperandProperty Error {
                get {
                    return new OperandProperty(DbTable_CurVal_ParamsBase.StoreFields.Error);
                }
            }
            public OperandProperty Value {
                get {
                    return new OperandProperty(DbTable_CurVal_ParamsBase.StoreFields.Value);
                }
            }
            public OperandProperty MeasureUnit {
                get {
                    return new OperandProperty(DbTable_CurVal_ParamsBase.StoreFields.MeasureUnit);
                }
            }
            public OperandProperty PollDataType {
                get {
                    return new OperandProperty(DbTable_CurVal_ParamsBase.StoreFields.PollDataType);
                }
            }
        }
        /// <summary>
        /// Two rows collide only when all four parts match. For example, the same equipment,
        /// parameter and channel polled at two different PollTimeUtc values make two separate rows.
        /// </summary>
        public struct KeyStruct {
            [PersistentAttribute("EquipId")]
            public int EquipId;
            [PersistentAttribute("PollTimeUtc")]
            public DateTime PollTimeUtc;
            [PersistentAttribute("EquipTypeParamId")]
            public int EquipTypeParamId;
            [PersistentAttribute("ChannelNumber")]
            public int ChannelNumber;
        }
    }
}
#pragma warning restore CS1591
