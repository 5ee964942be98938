/*
 * Maps six database tables to DevExpress XPO persistent classes: equipment types and their
 * parameters, group connections, sets and their parameters, and a system data event log keyed by
 * table and object. Each class keeps one private field per column and exposes it through a
 * property whose setter calls SetPropertyValue, so XPO records each change for the next commit.
 * One-to-many links are declared in pairs: the child holds a reference property and the parent
 * holds an XPCollection, both carrying the same Association name; for instance,
 * "SetReferencesEquipType" joins DbSet.EquipTypeId to DbEquipType.Sets. Every object is created
 * inside a Session, which each constructor takes and passes on to XPLiteObject. The only behaviour
 * beyond mapping is DbGroupConnection.GetVspUsbDeviceInfo, which parses the stored UsbDevice text.
 */
using System;
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to the EquipType table. OptimisticLocking names RowVersion as the column XPO compares
    /// on update, so committing a stale copy after another session changed the row raises a locking
    /// error instead of overwriting it. The Custom attribute stores "Name,Guid" as custom class
    /// metadata under the key NotNull.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("EquipType")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name,Guid")]
    public class DbEquipType : XPLiteObject {
        
        #region Declarations
        
        /// <summary>
        /// Backing fields for the columns. Assign them only through the properties, since a direct
        /// write skips SetPropertyValue and XPO will not see the change.
        /// </summary>
        int fId;
        string fName;
        bool fIsSystem;
        int fCode;
        string fGuid;
        int fCheckingInterval;
        bool fIsTemperatureSensor;
        bool fIsPressureSensor;
        bool fIsExpenseVolumeSensor;
        bool fIsExpenseWeightSensor;
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// XPO uses this constructor both when loading a row and when code creates a new object.
        /// The session passed in owns the object and is the one that commits it.
        /// </summary>
        public DbEquipType(Session session) : base(session) { }
        /// <summary>
        /// AfterConstruction runs only for objects created in code, not for rows loaded from the
        /// database, so defaults for new equipment types belong here. As written, every field
        /// starts at its CLR default: 0, false or null.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
        #endregion
        
        #region Properties
        /// <summary>
        /// Key(true) makes XPO generate Id when the object is saved, so code should not assign it
        /// for new equipment types.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            // SetPropertyValue compares the new value with the field, assigns it, and raises a
            // change notification only when the two differ. The first argument must stay equal to
            // the property name, or the notification goes out under the wrong name.
            set { SetPropertyValue("Id", ref fId, value); }
        }
        /// <summary>
        /// Size(80) sets the column length to 80 characters.
        /// </summary>
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        public bool IsSystem
        {
            get { return fIsSystem; }
            set { SetPropertyValue("IsSystem", ref fIsSystem, value); }
        }
        public int Code
        {
            get { return fCode; }
            set { SetPropertyValue("Code", ref fCode, value); }
        }
        /// <summary>
        /// The unique index iEquipType1 forbids two equipment types with the same Guid, so a
        /// duplicate fails at commit. Size(36) fits a GUID in its standard hyphenated text form.
        /// </summary>
        [Indexed(Name="iEquipType1", Unique = true), Size(36)]
        public string Guid
        {
            get { return fGuid; }
            set { SetPropertyValue("Guid", ref fGuid, value); }
        }
        /// <summary>
        /// CheckingInterval is a plain int with no unit stated in this code; a new object holds 0.
        /// </summary>
        public int CheckingInterval
        {
            get { return fCheckingInterval; }
            set { SetPropertyValue("CheckingInterval", ref fCheckingInterval, value); }
        }
        /// <summary>
        /// The four sensor flags are independent columns, and nothing in this class stops more than
        /// one of them from being true.
        /// </summary>
        public bool IsTemperatureSensor
        {
            get { return fIsTemperatureSensor; }
            set { SetPropertyValue("IsTemperatureSensor", ref fIsTemperatureSensor, value); }
        }
        public bool IsPressureSensor
        {
            get { return fIsPressureSensor; }
            set { SetPropertyValue("IsPressureSensor", ref fIsPressureSensor, value); }
        }
        public bool IsExpenseVolumeSensor
        {
            get { return fIsExpenseVolumeSensor; }
            set { SetPropertyValue("IsExpenseVolumeSensor", ref fIsExpenseVolumeSensor, value); }
        }
        public bool IsExpenseWeightSensor
        {
            get { return fIsExpenseWeightSensor; }
            set { SetPropertyValue("IsExpenseWeightSensor", ref fIsExpenseWeightSensor, value); }
        }

        #endregion

        #region Associations

        /// <summary>
        /// Parent side of one-to-many links. Each collection is paired by Association name with a
        /// reference property on the child class and is loaded lazily from the session on first
        /// access. Adding an object to one of these collections also sets the back-reference on
        /// that object, such as EquipTypeId on DbEquipTypeParam or DbSet.
        /// </summary>
        [Association("EquipReferencesEquipType", typeof(DbEquip))]
        public XPCollection<DbEquip> Equips {
            get { return GetCollection<DbEquip>("Equips"); }
        }
        [Association("EquipTypeParamReferencesEquipType", typeof(DbEquipTypeParam))]
        public XPCollection<DbEquipTypeParam> EquipTypeParams {
            get { return GetCollection<DbEquipTypeParam>("EquipTypeParams"); }
        }
        [Association("SetReferencesEquipType", typeof(DbSet))]
        public XPCollection<DbSet> Sets {
            get { return GetCollection<DbSet>("Sets"); }
        }
        [Association("DbEquipTypeModificationReferencesDbEquipType", typeof(DbEquipTypeModification))]
        public XPCollection<DbEquipTypeModification> EquipTypeModifications {
            get { return GetCollection<DbEquipTypeModification>("EquipTypeModifications"); }
        }
        [Association("DbSymbolSchemeReferencesDbEquipType", typeof(DbSymbolScheme))]
        public XPCollection<DbSymbolScheme> SymbolSchemes {
            get { return GetCollection<DbSymbolScheme>("SymbolSchemes"); }
        }
        [Association("DbReportItemReferencesDbEquipType", typeof(DbReportItem))]
        public XPCollection<DbReportItem> ReportItems {
            get { return GetCollection<DbReportItem>("ReportItems"); }
        }
        #endregion
    }

}
namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to EquipTypeParam, one row per parameter of an equipment type. The NotNull metadata
    /// lists Name and EquipTypeId, the reference to the owning DbEquipType.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("EquipTypeParam")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name,EquipTypeId")]
    public class DbEquipTypeParam : XPLiteObject {
        
        #region Declarations
        
        int fId;
        /// <summary>
        /// Although named like an id, this field holds the whole DbEquipType object; XPO stores
        /// that object's key in the EquipTypeId column.
        /// </summary>
        DbEquipType fEquipTypeId;
        int fProperty;
        int fChannelNumber;
        int fParamNumber;
        string fName;
        int fFormat;
        int fMeasureUnitCode;
        /// <summary>
        /// The nullable fields from here on map to columns that allow NULL, so null means no value
        /// was stored, which is distinct from 0.
        /// </summary>
        int? fMeasureUnitGroup;
        int? fReadCode;
        int? fWriteCode;
        int? fChannelCode;
        int? fDataType;
        int? fFunctionNumber;
        int? fRawDataType;
        int? fRawDataSize;
        int? fAlgorithmCode;
        int? fArrayCode;
        int? fArrayFormat;
        int? fArrayStart;
        int? fArrayCount;
        int? fArrayPeriod;
        int? fArrayParam;
        int? fRawDataOffset;
        #endregion
        
        #region Constructors

        public DbEquipTypeParam(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        #endregion
        
        #region Properties
        /// <summary>
        /// Plain Key without true means XPO does not generate Id here. Code creating a parameter
        /// must assign a unique Id before commit; otherwise new rows all carry 0, and the second
        /// insert collides on the primary key.
        /// </summary>
        [Key]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        /// <summary>
        /// Child side of the EquipTypeParamReferencesEquipType link. Through the shared Association
        /// name, XPO keeps the owner's EquipTypeParams collection in step with this reference.
        /// </summary>
        [Association("EquipTypeParamReferencesEquipType")]
        public DbEquipType EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue("EquipTypeId", ref fEquipTypeId, value); }
        }
       
        /// <summary>
        /// Property, ChannelNumber, ParamNumber, Format and MeasureUnitCode are non-nullable ints,
        /// so a new parameter stores 0 for each unless it is set.
        /// </summary>
        public int Property
        {
            get { return fProperty; }
            set { SetPropertyValue("Property", ref fProperty, value); }
        }
        public int ChannelNumber
        {
            get { return fChannelNumber; }
            set { SetPropertyValue("ChannelNumber", ref fChannelNumber, value); }
        }
        public int ParamNumber
        {
            get { return fParamNumber; }
            set { SetPropertyValue("ParamNumber", ref fParamNumber, value); }
        }
        /// <summary>
        /// Size(200) allows parameter names longer than the 80 characters permitted for
        /// DbEquipType.Name.
        /// </summary>
        [Size(200)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        public int Format
        {
            get { return fFormat; }
            set { SetPropertyValue("Format", ref fFormat, value); }
        }
        public int MeasureUnitCode
        {
            get { return fMeasureUnitCode; }
            set { SetPropertyValue("MeasureUnitCode", ref fMeasureUnitCode, value); }
        }
        public int? MeasureUnitGroup
        {
            get { return fMeasureUnitGroup; }
            set { SetPropertyValue("MeasureUnitGroup", ref fMeasureUnitGroup, value); }
        }
        public int? ReadCode
        {
            get { return fReadCode; }
            set { SetPropertyValue("ReadCode", ref fReadCode, value); }
        }
        public int? WriteCode
        {
            get { return fWriteCode; }
            set { SetPropertyValue("WriteCode", ref fWriteCode, value); }
        }
        public int? ChannelCode
        {
            get { return fChannelCode; }
            set { SetPropertyValue("ChannelCode", ref fChannelCode, value); }
        }
        public int? DataType
        {
            get { return fDataType; }
            set { SetPropertyValue("DataType", ref fDataType, value); }
        }
        public int? FunctionNumber
        {
            get { return fFunctionNumber; }
            set { SetPropertyValue("FunctionNumber", ref fFunctionNumber, value); }
        }
        public int? RawDataType
        {
            get { return fRawDataType; }
            set { SetPropertyValue("RawDataType", ref fRawDataType, value); }
        }
        public int? RawDataSize
        {
            get { return fRawDataSize; }
            set { SetPropertyValue("RawDataSize", ref fRawDataSize, value); }
        }
        public int? AlgorithmCode
        {
            get { return fAlgorithmCode; }
            set { SetPropertyValue("AlgorithmCode", ref fAlgorithmCode, value); }
        }
        public int? ArrayCode
        {
            get { return fArrayCode; }
            set { SetPropertyValue("ArrayCode", ref fArrayCode, value); }
        }
        public int? ArrayFormat
        {
            get { return fArrayFormat; }
            set { SetPropertyValue("ArrayFormat", ref fArrayFormat, value); }
        }
        public int? ArrayStart
        {
            get { return fArrayStart; }
            set { SetPropertyValue("ArrayStart", ref fArrayStart, value); }
        }
        public int? ArrayCount
        {
            get { return fArrayCount; }
            set { SetPropertyValue("ArrayCount", ref fArrayCount, value); }
        }
        public int? ArrayPeriod
        {
            get { return fArrayPeriod; }
            set { SetPropertyValue("ArrayPeriod", ref fArrayPeriod, value); }
        }
        public int? ArrayParam
        {
            get { return fArrayParam; }
            set { SetPropertyValue("ArrayParam", ref fArrayParam, value); }
        }
        public int? RawDataOffset
        {
            get { return fRawDataOffset; }
            set { SetPropertyValue("RawDataOffset", ref fRawDataOffset, value); }
        }

        #endregion

        #region Associations

        /// <summary>
        /// Rows of DbSetParam and DbSetDataSourceItem that point at this parameter, each paired by
        /// Association name with a reference on the child class. DbSetParam.EquipTypeParamId is the
        /// reference for SetParams.
        /// </summary>
        [Association("SetParamReferencesEquipTypeParam", typeof(DbSetParam))]
        public XPCollection<DbSetParam> SetParams {
            get { return GetCollection<DbSetParam>("SetParams"); }
        }
        [Association("DbSetDataSourceItemReferencesDbEquipTypeParam", typeof(DbSetDataSourceItem))]
        public XPCollection<DbSetDataSourceItem> SetDataSourceItems {
            get { return GetCollection<DbSetDataSourceItem>("SetDataSourceItems"); }
        }
        #endregion
    }

}
namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to GroupConnection, which belongs to a DbSystemNode through an indexed reference and
    /// may also point to a SIP account, a LoRa server, a modem pool and a modem. The NotNull
    /// metadata lists Name and SystemNodeId.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("GroupConnection")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name,SystemNodeId")]
    public class DbGroupConnection : XPLiteObject, IIdProvider {

        #region Static Fields

        /// <summary>
        /// Public, static and writable, so a single value is shared by every instance in the
        /// process. This class does not copy it into RxDelay; a new object holds RxDelay 0 until a
        /// caller assigns it.
        /// </summary>
        public static int Default_RxDelay = 200;

        #endregion

        #region Declarations
        
        int fId;
        DbSystemNode fSystemNodeId;
        DbSipAccount fSipAccountId;
        string fName;
        int fType;
        bool fIsAlone;
        int fTimeOut;
        int fProperties;
        /// <summary>
        /// Non-nullable, unlike the serial and network settings below, so RxDelay, TimeOut and
        /// Properties always hold a number.
        /// </summary>
        int fRxDelay;
        string fComPortName;
        int? fComSpeed;
        string fNetworkAddress;
        int? fNetworkPort;
        int? fNetworkProtocol;
        string fAdapterId;
        string fAdapterPassword;
        string fPhoneNumber;
        string fPhoneIMEI;
        DbLoRaServer fLoRaServerId;
        string fPhoneNumber2;
        string fPhoneIMEI2;
        int? fParity;
        int? fStopBits;
        bool? fRtsEnable;
        int? fInternalComPort;
        int? fInternalComSpeed;
        int? fInternalParity;
        int? fInternalStopBits;
        bool? fInternalRtsEnable;
        DbModemPool fModemPoolId;
        DbModem fModemId;
        /// <summary>
        /// Holds the text that GetVspUsbDeviceInfo parses; it is mapped as an unlimited-size
        /// column.
        /// </summary>
        string fUsbDevice; // VspUsbDeviceInfo
        #endregion
        
        #region Constructors
        public DbGroupConnection(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null when StringHelper.IsNullOrWhiteSpace judges UsbDevice blank, and otherwise
        /// parses the text with VspUsbDeviceInfo.FromJson on every call, with no caching. Changing
        /// the returned object leaves the UsbDevice string untouched, so persisting an edit means
        /// producing new text and assigning UsbDevice again.
        /// </summary>
        public VspUsbDeviceInfo GetVspUsbDeviceInfo() {
            // Checking first keeps FromJson from being called with null, empty or whitespace text,
            // such as a connection saved without any USB device.
            if (StringHelper.IsNullOrWhiteSpace(UsbDevice))
                return null;
            return VspUsbDeviceInfo.FromJson(UsbDevice);
        }
        #endregion

        #region Properties
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        /// <summary>
        /// The non-unique index iGroupConnection1 on SystemNodeId speeds lookups of all connections
        /// of one node. The Association pairs this reference with a collection on DbSystemNode.
        /// </summary>
        [Indexed(Name="iGroupConnection1")]
        [Association("DbGroupConnectionReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue("SystemNodeId", ref fSystemNodeId, value); }
        }
        [Association("DbGroupConnectionReferencesDbSipAccount")]
        public DbSipAccount SipAccountId
        {
            get { return fSipAccountId; }
            set { SetPropertyValue("SipAccountId", ref fSipAccountId, value); }
        }
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue("Type", ref fType, value); }
        }
        public bool IsAlone
        {
            get { return fIsAlone; }
            set { SetPropertyValue("IsAlone", ref fIsAlone, value); }
        }
        public int TimeOut
        {
            get { return fTimeOut; }
            set { SetPropertyValue("TimeOut", ref fTimeOut, value); }
        }
        public int Properties
        {
            get { return fProperties; }
            set { SetPropertyValue("Properties", ref fProperties, value); }
        }
        public int RxDelay
        {
            get { return fRxDelay; }
            set { SetPropertyValue("RxDelay", ref fRxDelay, value); }
        }
        /// <summary>
        /// ComPortName is limited to 20 characters. ComSpeed, Parity, StopBits and RtsEnable are
        /// nullable, so null marks a serial setting that was never stored.
        /// </summary>
        [Size(20)]
        public string ComPortName
        {
            get { return fComPortName; }
            set { SetPropertyValue("ComPortName", ref fComPortName, value); }
        }
        public int? ComSpeed
        {
            get { return fComSpeed; }
            set { SetPropertyValue("ComSpeed", ref fComSpeed, value); }
        }
        /// <summary>
        /// Network address column limited to 50 characters; the port and protocol beside it are
        /// nullable ints.
        /// </summary>
        [Size(50)]
        public string NetworkAddress
        {
            get { return fNetworkAddress; }
            set { SetPropertyValue("NetworkAddress", ref fNetworkAddress, value); }
        }
        public int? NetworkPort
        {
            get { return fNetworkPort; }
            set { SetPropertyValue("NetworkPort", ref fNetworkPort, value); }
        }
        public int? NetworkProtocol
        {
            get { return fNetworkProtocol; }
            set { SetPropertyValue("NetworkProtocol", ref fNetworkProtocol, value); }
        }
        [Size(30)]
        public string AdapterId
        {
            get { return fAdapterId; }
            set { SetPropertyValue("AdapterId", ref fAdapterId, value); }
        }
        [Size(30)]
        public string AdapterPassword
        {
            get { return fAdapterPassword; }
            set { SetPropertyValue("AdapterPassword", ref fAdapterPassword, value); }
        }
        [Size(30)]
        public string PhoneNumber
        {
            get { return fPhoneNumber; }
            set { SetPropertyValue("PhoneNumber", ref fPhoneNumber, value); }
        }
        [Size(30)]
        public string PhoneIMEI
        {
            get { return fPhoneIMEI; }
            set { SetPropertyValue("PhoneIMEI", ref fPhoneIMEI, value); }
        }
        [Association("DbGroupConnectionReferencesDbLoRaServer")]
        public DbLoRaServer LoRaServerId
        {
            get { return fLoRaServerId; }
            set { SetPropertyValue("LoRaServerId", ref fLoRaServerId, value); }
        }
        /// <summary>
        /// A second phone number and IMEI pair, stored independently of the first pair. Either may
        /// be null.
        /// </summary>
        [Size(30)]
        public string PhoneNumber2
        {
            get { return fPhoneNumber2; }
            set { SetPropertyValue("PhoneNumber2", ref fPhoneNumber2, value); }
        }
        [Size(30)]
        public string PhoneIMEI2
        {
            get { return fPhoneIMEI2; }
            set { SetPropertyValue("PhoneIMEI2", ref fPhoneIMEI2, value); }
        }
        public int? Parity
        {
            get { return fParity; }
            set { SetPropertyValue("Parity", ref fParity, value); }
        }
        public int? StopBits
        {
            get { return fStopBits; }
            set { SetPropertyValue("StopBits", ref fStopBits, value); }
        }
        public bool? RtsEnable
        {
            get { return fRtsEnable; }
            set { SetPropertyValue("RtsEnable", ref fRtsEnable, value); }
        }
        /// <summary>
        /// The Internal* serial settings are separate nullable columns alongside ComPortName,
        /// ComSpeed, Parity, StopBits and RtsEnable. Nothing in this class ties the two groups
        /// together or copies values between them.
        /// </summary>
        public int? InternalComPort
        {
            get { return fInternalComPort; }
            set { SetPropertyValue("InternalComPort", ref fInternalComPort, value); }
        }
        public int? InternalComSpeed
        {
            get { return fInternalComSpeed; }
            set { SetPropertyValue("InternalComSpeed", ref fInternalComSpeed, value); }
        }
        public int? InternalParity
        {
            get { return fInternalParity; }
            set { SetPropertyValue("InternalParity", ref fInternalParity, value); }
        }
        public int? InternalStopBits
        {
            get { return fInternalStopBits; }
            set { SetPropertyValue("InternalStopBits", ref fInternalStopBits, value); }
        }
        public bool? InternalRtsEnable
        {
            get { return fInternalRtsEnable; }
            set { SetPropertyValue("InternalRtsEnable", ref fInternalRtsEnable, value); }
        }
        /// <summary>
        /// ModemPoolId and ModemId are separate references that may each be null. This class does
        /// not require that only one of them be set.
        /// </summary>
        [Association("DbGroupConnectionReferencesDbModemPool")]
        public DbModemPool ModemPoolId
        {
            get { return fModemPoolId; }
            set { SetPropertyValue("ModemPoolId", ref fModemPoolId, value); }
        }
        [Association("DbGroupConnectionReferencesDbModem")]
        public DbModem ModemId
        {
            get { return fModemId; }
            set { SetPropertyValue("ModemId", ref fModemId, value); }
        }
        /// <summary>
        /// Unlimited size maps to a large-text column, so the stored device text is not bounded by
        /// a fixed length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string UsbDevice
        {
            get { return fUsbDevice; }
            set { SetPropertyValue("UsbDevice", ref fUsbDevice, value); }
        }

        #endregion

        #region Associations

        /// <summary>
        /// Equipment rows and extra connection properties that reference this connection, each
        /// paired by Association name with a reference on the child class.
        /// </summary>
        [Association("EquipReferencesGroupConnection", typeof(DbEquip))]
        public XPCollection<DbEquip> Equips {
            get { return GetCollection<DbEquip>("Equips"); }
        }
        [Association("DbGroupConnectionPropertyReferencesDbGroupConnection", typeof(DbGroupConnectionProperty))]
        public XPCollection<DbGroupConnectionProperty> GroupConnectionProperties {
            get { return GetCollection<DbGroupConnectionProperty>("GroupConnectionProperties"); }
        }
        #endregion
    }

}
namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to Set, which refers to an equipment type through an index (iSet1) and to a system
    /// node. Its NotNull metadata includes RowVersion, the optimistic locking column named just
    /// above, along with Name and the two permission flags.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("Set")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,Name,IsOpcAllowed,IsPollAllowed")]
    public class DbSet : XPLiteObject, IIdProvider {
        
        #region Declarations
        
        int fId;
        string fName;
        int fType;
        DbEquipType fEquipTypeId;
        DbSystemNode fSystemNodeId;
        bool fIsOpcAllowed;
        bool fIsPollAllowed;
        bool fIsCustomizing;
        bool fAvailableForAll;
        int fOpcNodeIdStyle;
        /// <summary>
        /// OpcPollPeriod is text of up to 20 characters, not a number. This class stores it without
        /// parsing or validating it.
        /// </summary>
        string fOpcPollPeriod;
        int fOpcQualityBetweenPoll;
        
        #endregion
        
        #region Constructors

        public DbSet(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        #endregion
        
        #region Properties
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue("Type", ref fType, value); }
        }
        /// <summary>
        /// Indexed reference. XPO keeps DbEquipType.Sets in step with it through the shared
        /// Association name SetReferencesEquipType.
        /// </summary>
        [Indexed(Name="iSet1")]
        [Association("SetReferencesEquipType")]
        public DbEquipType EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue("EquipTypeId", ref fEquipTypeId, value); }
        }
        [Association("DbSetReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue("SystemNodeId", ref fSystemNodeId, value); }
        }
        public bool IsOpcAllowed
        {
            get { return fIsOpcAllowed; }
            set { SetPropertyValue("IsOpcAllowed", ref fIsOpcAllowed, value); }
        }
        public bool IsPollAllowed
        {
            get { return fIsPollAllowed; }
            set { SetPropertyValue("IsPollAllowed", ref fIsPollAllowed, value); }
        }
        public bool IsCustomizing
        {
            get { return fIsCustomizing; }
            set { SetPropertyValue("IsCustomizing", ref fIsCustomizing, value); }
        }
        public bool AvailableForAll
        {
            get { return fAvailableForAll; }
            set { SetPropertyValue("AvailableForAll", ref fAvailableForAll, value); }
        }
        public int OpcNodeIdStyle
        {
            get { return fOpcNodeIdStyle; }
            set { SetPropertyValue("OpcNodeIdStyle", ref fOpcNodeIdStyle, value); }
        }
        [Size(20)]
        public string OpcPollPeriod
        {
            get { return fOpcPollPeriod; }
            set { SetPropertyValue("OpcPollPeriod", ref fOpcPollPeriod, value); }
        }
        public int OpcQualityBetweenPoll
        {
            get { return fOpcQualityBetweenPoll; }
            set { SetPropertyValue("OpcQualityBetweenPoll", ref fOpcQualityBetweenPoll, value); }
        }
        #endregion

        #region Associations

        /// <summary>
        /// SetParams pairs with DbSetParam.SetId. SetEquips pairs with a reference on DbSetEquip.
        /// </summary>
        [Association("SetParamReferencesSet", typeof(DbSetParam))]
        public XPCollection<DbSetParam> SetParams {
            get { return GetCollection<DbSetParam>("SetParams"); }
        }
        [Association("DbSetEquipReferencesDbSet", typeof(DbSetEquip))]
        public XPCollection<DbSetEquip> SetEquips {
            get { return GetCollection<DbSetEquip>("SetEquips"); }
        }
        #endregion
    }

}
namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to SetParam, a row linking a set to one equipment type parameter and, optionally, one
    /// piece of equipment. Unlike the other classes here it has no OptimisticLocking attribute, so
    /// XPLiteObject's default applies and concurrent saves of the same row are not checked against
    /// a version column.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("SetParam")]
    [Custom("NotNull", "Name,SetId,EquipTypeParamId")]
    public class DbSetParam : XPLiteObject {
        
        #region Declarations
        
        int fId;
        DbSet fSetId;
        /// <summary>
        /// EquipId is not listed in the NotNull metadata, so it may be left null.
        /// </summary>
        DbEquip fEquipId;
        DbEquipTypeParam fEquipTypeParamId;
        string fName;
        /// <summary>
        /// Value is free text of unlimited size. The column does not fix its type, and DataType
        /// beside it is a separate nullable number.
        /// </summary>
        string fValue;
        /// <summary>
        /// These nullable fields share names with columns of DbEquipTypeParam but are stored
        /// separately. Nothing in this class copies values between the two.
        /// </summary>
        int? fMeasureUnit;
        int? fDataType;
        int? fChannelNumber;
        int? fReadCode;
        int? fWriteCode;
        
        #endregion
        
        #region Constructors

        public DbSetParam(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
        #endregion
        
        #region Properties
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }
        [Association("SetParamReferencesSet")]
        public DbSet SetId
        {
            get { return fSetId; }
            set { SetPropertyValue("SetId", ref fSetId, value); }
        }
        [Association("SetParamReferencesEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue("EquipId", ref fEquipId, value); }
        }
        [Association("SetParamReferencesEquipTypeParam")]
        public DbEquipTypeParam EquipTypeParamId
        {
            get { return fEquipTypeParamId; }
            set { SetPropertyValue("EquipTypeParamId", ref fEquipTypeParamId, value); }
        }
        [Size(200)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }
        [Size(SizeAttribute.Unlimited)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue("Value", ref fValue, value); }
        }
        public int? MeasureUnit
        {
            get { return fMeasureUnit; }
            set { SetPropertyValue("MeasureUnit", ref fMeasureUnit, value); }
        }
        public int? DataType
        {
            get { return fDataType; }
            set { SetPropertyValue("DataType", ref fDataType, value); }
        }
        public int? ChannelNumber
        {
            get { return fChannelNumber; }
            set { SetPropertyValue("ChannelNumber", ref fChannelNumber, value); }
        }
        public int? ReadCode
        {
            get { return fReadCode; }
            set { SetPropertyValue("ReadCode", ref fReadCode, value); }
        }
        public int? WriteCode
        {
            get { return fWriteCode; }
            set { SetPropertyValue("WriteCode", ref fWriteCode, value); }
        }

        #endregion

    }

}
namespace ObvaTo.Data.SpDef {
    /// <summary>
    /// Mapped to SystemDataEvent, a log row identified by a table id and an object id rather than a
    /// generated number. The NotNull metadata lists Operation, GroupId, SessionId and Time.
    /// </summary>
    [System.Reflection.Obfuscation]
    [Persistent("SystemDataEvent")]
    [Custom("NotNull", "Operation,GroupId,SessionId,Time")]
    public class DbSystemDataEvent : XPLiteObject {
        /// <summary>
        /// Composite key type. Each field maps to its own column, with TableId limited to 50
        /// characters and ObjectId an int. Together the pair forms the primary key, so two events
        /// with the same table id and object id collide.
        /// </summary>
        public struct KeyStruct {
            [Size(50)]
            [Persistent("TableId")]
            public string TableId;
            [Persistent("ObjectId")]
            public int ObjectId;
        }
        
        #region Declarations
        /// <summary>
        /// A public field, not a property, so writes to Key or its members bypass SetPropertyValue
        /// and raise no change notification. Because it is a field, code can assign Key.TableId
        /// directly, which would not compile if Key were a property returning the struct.
        /// </summary>
        [Key, Persistent]
        public KeyStruct Key;
        
        /// <summary>
        /// Operation is a short, so values above 32767 do not fit.
        /// </summary>
        short fOperation;
        int fSessionId;
        DateTime fTime;
        string fProperties;
        
        #endregion

        #region Constructors

        public DbSystemDataEvent(Session session) : base(session) { }

        /// <summary>
        /// Lets XPO create the object against a given XPClassInfo instead of the one looked up for
        /// this type.
        /// </summary>
        public DbSystemDataEvent(Session session, DevExpress.Xpo.Metadata.XPClassInfo classInfo)
            : base(session, classInfo) { }

        /// <summary>
        /// As in the other classes, this runs only for newly created events. Time starts at
        /// DateTime.MinValue and the key at null and 0 until the creator sets them.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }

        #endregion

        #region Properties
        public short Operation
        {
            get { return fOperation; }
            set { SetPropertyValue("Operation", ref fOperation, value); }
        }
        public int SessionId
        {
            get { return fSessionId; }
            set { SetPropertyValue("SessionId", ref fSessionId, value); }
        }
        /// <summary>
        /// The non-unique index iSystemDataEvent1 on Time supports queries over events by time
        /// range.
        /// </summary>
        [Indexed(Name="iSystemDataEvent1")]
        public DateTime Time
        {
            get { return fTime; }
            set { SetPropertyValue("Time", ref fTime, value); }
        }
        /// <summary>
        /// Unlimited text column; this class stores the event's properties without parsing them.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Properties
        {
            get { return fProperties; }
            set { SetPropertyValue("Properties", ref fProperties, value); }
        }

        #endregion

    }

}
