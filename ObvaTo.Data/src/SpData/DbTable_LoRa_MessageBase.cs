/*
 * Maps a LoRa message record for XPO. The class is marked NonPersistent, so it has no table of its
 * own. It fixes the columns, a three-part key and name helpers for building criteria. The key
 * lives in the nested KeyStruct, so its parts are reached as "Key.EquipId", "Key.Type" and
 * "Key.TimeUtc". That is why Fields adds the prefix to only those three names. StoreFields returns
 * plain name strings, and Fields wraps them as OperandProperty objects. Each helper is held as one
 * static instance.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;

namespace ObvaTo.Data.SpData
{
    [Obfuscation]
    [NonPersistent]
    public class DbTable_LoRa_MessageBase : XPLiteObject
    {
        /// <summary>
        /// Both helper instances are created on first read of their property and reused after that.
        /// </summary>
        private static StoreFieldsClass storeFields;
        private static FieldsClass fields;

        public DbTable_LoRa_MessageBase(Session session) : base(session) { }
        public DbTable_LoRa_MessageBase(Session session, DevExpress.Xpo.Metadata.XPClassInfo classInfo) : base(session, classInfo) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Lazy: the first access creates the instance, and later accesses return the same one.
        /// </summary>
        public static StoreFieldsClass StoreFields {
            get {
                if (storeFields == null) {
                    storeFields = new StoreFieldsClass();
                }
                return storeFields;
            }
        }
        public static FieldsClass Fields {
            get {
                if (fields == null) {
                    fields = new FieldsClass();
                }
                return fields;
            }
        }

        /// <summary>
        /// The key combines EquipId, Type and TimeUtc, and a row is identified only by all three
        /// together. Two messages for one EquipId with the same Type therefore need different
        /// TimeUtc values.
        /// </summary>
        [Key]
        [Persistent]
        public KeyStruct Key;

        private System.Int64 fDevEUI = 0L;
        public System.Int64 DevEUI {
            get { return this.fDevEUI; }
            // The string passed to SetPropertyValue must match the property name, because XPO uses
            // it for change tracking and change notification. The same rule applies to every
            // setter in this class.
            set { base.SetPropertyValue<System.Int64>("DevEUI", ref fDevEUI, value); }
        }
        private System.Nullable<System.Int32> fDevAddress;
        public System.Nullable<System.Int32> DevAddress {
            get { return this.fDevAddress; }
            set { base.SetPropertyValue<System.Nullable<System.Int32>>("DevAddress", ref fDevAddress, value); }
        }

        #region IsDone

        private System.Boolean fIsDone = false;

        /// <summary>
        /// Named index on IsDone, so queries that filter on this flag have an index available.
        /// </summary>
        [Indexed(Name = "iTable_LoRa_Messages1")]
        public System.Boolean IsDone {
            get { return this.fIsDone; }
            set { base.SetPropertyValue<System.Boolean>("IsDone", ref fIsDone, value); }
        }

        #endregion

        #region PackageId

        private System.Int32 fPackageId = 0;

        public System.Int32 PackageId {
            get { return this.fPackageId; }
            set { base.SetPropertyValue<System.Int32>("PackageId", ref fPackageId, value); }
        }

        #endregion

        #region PartCount

        private System.Int32 fPartCount = 0;

        public System.Int32 PartCount {
            get { return this.fPartCount; }
            set { base.SetPropertyValue<System.Int32>("PartCount", ref fPartCount, value); }
        }

        #endregion

        #region PartNumber

        private System.Int32 fPartNumber = 0;

        public System.Int32 PartNumber {
            get { return this.fPartNumber; }
            set { base.SetPropertyValue<System.Int32>("PartNumber", ref fPartNumber, value); }
        }

        #endregion

        #region Port

        private System.Int32 fPort = 0;

        public System.Int32 Port {
            get { return this.fPort; }
            set { base.SetPropertyValue<System.Int32>("Port", ref fPort, value); }
        }

        #endregion

        #region ContentType

        private System.Int32 fContentType = 0;

        public System.Int32 ContentType {
            get { return this.fContentType; }
            set { base.SetPropertyValue<System.Int32>("ContentType", ref fContentType, value); }
        }

        #endregion

        #region ContentPayload

        /// <summary>
        /// The backing field is declared below the property. The attribute keeps this byte-array
        /// property visible at design time.
        /// </summary>
        [MemberDesignTimeVisibility(true)]
        public byte[] ContentPayload
        {
            get { return this.fContentPayload; }
            set { base.SetPropertyValue<byte[]>("ContentPayload", ref this.fContentPayload, value); }
        }
        private byte[] fContentPayload;

        #endregion

        #region ProcessError

        /// <summary>
        /// ProcessError, ProcessTimeUtc and ProcessRetryCount start as null, unlike the Int32
        /// fields, which start at 0. A stored row can therefore tell "never set" apart from zero.
        /// </summary>
        private System.Nullable<System.Int32> fProcessError = null;

        public System.Nullable<System.Int32> ProcessError {
            get { return this.fProcessError; }
            set { base.SetPropertyValue<System.Nullable<System.Int32>>("ProcessError", ref fProcessError, value); }
        }

        #endregion

        #region ProcessTimeUtc

        private System.Nullable<System.DateTime> fProcessTimeUtc = null;

        public System.Nullable<System.DateTime> ProcessTimeUtc {
            get { return this.fProcessTimeUtc; }
            set { base.SetPropertyValue<System.Nullable<System.DateTime>>("ProcessTimeUtc", ref fProcessTimeUtc, value); }
        }

        #endregion

        #region ProcessRetryCount

        /// <summary>
        /// As a Byte, the count cannot exceed 255.
        /// </summary>
        private System.Nullable<System.Byte> fProcessRetryCount = null;

        public System.Nullable<System.Byte> ProcessRetryCount {
            get { return this.fProcessRetryCount; }
            set { base.SetPropertyValue<System.Nullable<System.Byte>>("ProcessRetryCount", ref fProcessRetryCount, value); }
        }

        #endregion

        /// <summary>
        /// Each getter returns a literal name. Eight names are offered: DevEUI, DevAddress, Type,
        /// TimeUtc, EquipId, IsDone, ContentType and Port. The key parts appear here without the
        /// "Key." prefix that Fields adds. PackageId, PartCount, PartNumber, ContentPayload and the
        /// Process fields have no entry here.
        /// </summary>
        public class StoreFieldsClass
        {
            public string DevEUI {
                get { return "DevEUI"; }
            }
            public string DevAddress {
                get { return "DevAddress"; }
            }
            public string Type {
                get { return "Type"; }
            }
            public string TimeUtc {
                get { return "TimeUtc"; }
            }
            public string EquipId {
                get { return "EquipId"; }
            }
            public string IsDone {
                get { return "IsDone"; }
            }
            public string ContentType {
                get { return "ContentType"; }
            }
            public string Port {
                get { return "Port"; }
            }
        }
        /// <summary>
        /// Every getter builds a new OperandProperty on each call from the matching StoreFields
        /// name. For example, Fields.TimeUtc yields the path "Key.TimeUtc", while Fields.Port
        /// yields just "Port". The prefixed paths reach into the Key struct member, and the others
        /// name top-level properties.
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass
        {
            public FieldsClass() { }
            /// <summary>
            /// Passes a property path to the base FieldsClass. The getters below build their
            /// operands directly and do not use it.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }
            public DevExpress.Data.Filtering.OperandProperty DevEUI {
                get { return new DevExpress.Data.Filtering.OperandProperty(DbTable_LoRa_MessageBase.StoreFields.DevEUI); }
            }
            public DevExpress.Data.Filtering.OperandProperty DevAddress {
                get { return new DevExpress.Data.Filtering.OperandProperty(DbTable_LoRa_MessageBase.StoreFields.DevAddress); }
            }
            public DevExpress.Data.Filtering.OperandProperty Type {
                get { return new DevExpress.Data.Filtering.OperandProperty("Key." + DbTable_LoRa_MessageBase.StoreFields.Type); }
            }
            public DevExpress.Data.Filtering.OperandProperty TimeUtc {
                get { return new DevExpress.Data.Filtering.OperandProperty("Key." + DbTable_LoRa_MessageBase.StoreFields.TimeUtc); }
            }
            public DevExpress.Data.Filtering.OperandProperty EquipId {
                get { return new DevExpress.Data.Filtering.OperandProperty("Key." + DbTable_LoRa_MessageBase.StoreFields.EquipId); }
            }
            public DevExpress.Data.Filtering.OperandProperty IsDone {
                get { return new DevExpress.Data.Filtering.OperandProperty(DbTable_LoRa_MessageBase.StoreFields.IsDone); }
            }
            public DevExpress.Data.Filtering.OperandProperty ContentType {
                get { return new DevExpress.Data.Filtering.OperandProperty(DbTable_LoRa_MessageBase.StoreFields.ContentType); }
            }
            public DevExpress.Data.Filtering.OperandProperty Port {
                get { return new DevExpress.Data.Filtering.OperandProperty(DbTable_LoRa_MessageBase.StoreFields.Port); }
            }
        }

        public struct KeyStruct
        {
            /// <summary>
            /// Each Persistent name equals the member name, so the struct maps to columns named
            /// EquipId, Type and TimeUtc.
            /// </summary>
            [Persistent(nameof(EquipId))]
            public int EquipId { get; set; }

            [Persistent(nameof(Type))]
            public int Type { get; set; }

            [Persistent(nameof(TimeUtc))]
            public DateTime TimeUtc { get; set; }
        }
    }
}
