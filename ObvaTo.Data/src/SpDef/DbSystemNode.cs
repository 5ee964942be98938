/*
 * Maps one row of the SystemNode table to an XPO object. The row holds a node's name, internal and
 * external addresses, six service ports, a 36-character Guid text and a component bit mask.
 * HasComponents reads that mask as SetupComponent flags. The XPCollection properties expose rows
 * of other tables that point back at this node through named associations. Setters go through
 * SetPropertyValue so XPO tracks changes. The RowVersion locking field makes a save fail if
 * another session changed the row first.
 */
using DevExpress.Xpo;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("SystemNode")]
    [OptimisticLocking("RowVersion")]
    [CustomAttribute("NotNull", "Name,InternalAddress")]
    public class DbSystemNode : XPLiteObject, IIdProvider
    {
        public DbSystemNode(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        System.Int32 fId;
        /// <summary>
        /// Key(true) lets the database generate Id on insert, so a new object holds 0 until it is
        /// saved.
        /// </summary>
        [Key(true)]
        public System.Int32 Id {
            get { return fId; }
            set { base.SetPropertyValue<System.Int32>("Id", ref fId, value); }
        }
        System.String fName;
        /// <summary>
        /// The unique index stops two nodes from sharing a Name, and the column holds at most 50
        /// characters.
        /// </summary>
        [Indexed(Name = "iSystemNode", Unique = true), Size(50)]
        public System.String Name {
            get { return fName; }
            set { base.SetPropertyValue<System.String>("Name", ref fName, value); }
        }
        System.String fInternalAddress;
        [Size(50)]
        public System.String InternalAddress {
            get { return fInternalAddress; }
            set { base.SetPropertyValue<System.String>("InternalAddress", ref fInternalAddress, value); }
        }
        System.String fExternalAddress;
        [Size(50)]
        public System.String ExternalAddress {
            get { return fExternalAddress; }
            set { base.SetPropertyValue<System.String>("ExternalAddress", ref fExternalAddress, value); }
        }
        /// <summary>
        /// None of the six port properties checks its range here, so any Int32 value is stored as
        /// given.
        /// </summary>
        System.Int32 fApplicationServicePort;
        public System.Int32 ApplicationServicePort {
            get { return fApplicationServicePort; }
            set { base.SetPropertyValue<System.Int32>("ApplicationServicePort", ref fApplicationServicePort, value); }
        }
        System.Int32 fTransportServicePort;
        public System.Int32 TransportServicePort {
            get { return fTransportServicePort; }
            set { base.SetPropertyValue<System.Int32>("TransportServicePort", ref fTransportServicePort, value); }
        }
        System.Int32 fDataServicePort;
        public System.Int32 DataServicePort {
            get { return fDataServicePort; }
            set { base.SetPropertyValue<System.Int32>("DataServicePort", ref fDataServicePort, value); }
        }
        System.Int32 fOpcServicePort;
        public System.Int32 OpcServicePort {
            get { return fOpcServicePort; }
            set { base.SetPropertyValue<System.Int32>("OpcServicePort", ref fOpcServicePort, value); }
        }
        System.Int32 fOpcServiceClientPort;
        public System.Int32 OpcServiceClientPort {
            get { return fOpcServiceClientPort; }
            set { base.SetPropertyValue<System.Int32>("OpcServiceClientPort", ref fOpcServiceClientPort, value); }
        }
        System.Int32 fExtensionServicePort;
        public System.Int32 ExtensionServicePort {
            get { return fExtensionServicePort; }
            set { base.SetPropertyValue<System.Int32>("ExtensionServicePort", ref fExtensionServicePort, value); }
        }

        System.String fGuid;
        /// <summary>
        /// 36 characters fits a GUID in its hyphenated text form, with 8-4-4-4-12 hex digits plus
        /// four hyphens.
        /// </summary>
        [Size(36)]
        public System.String Guid
        {
            get { return fGuid; }
            set { base.SetPropertyValue<System.String>("Guid", ref fGuid, value); }
        }

        /// <summary>
        /// Null means no mask is recorded, and HasComponents then returns false for any argument.
        /// </summary>
        System.Nullable<Int32> fComponents;
        public System.Nullable<Int32> Components
        {
            get { return fComponents; }
            set { base.SetPropertyValue<System.Nullable<Int32>>("Components", ref fComponents, value); }
        }

        /// <summary>
        /// Returns true only when every bit of the argument is also set in Components. For example,
        /// a mask of 5 (bits 1 and 4) gives true for argument 4 and false for argument 6. An
        /// argument of 0 gives true whenever a mask is present, because Enum.HasFlag with zero is
        /// always true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasComponents(SetupComponent components)
        {
            if (Components.HasValue) return ((SetupComponent)Components.Value).HasFlag(components);
            return false;
        }

        /// <summary>
        /// XPO loads each collection on first access. Each association name must equal the name on
        /// the referencing class's property, or XPO cannot pair the two ends. The same holds for
        /// every collection below.
        /// </summary>
        [Association("DbSetReferencesDbSystemNode", typeof(DbSet))]
        public XPCollection<DbSet> Sets { get { return GetCollection<DbSet>("Sets"); } }
        [Association("DbSystemNodeProperty1ReferencesDbSystemNode", typeof(DbSystemNodeProperty))]
        public XPCollection<DbSystemNodeProperty> SystemNodeProperty1s { get { return GetCollection<DbSystemNodeProperty>("SystemNodeProperty1s"); } }
        
        [Association("DbSipAccountReferencesDbSystemNode", typeof(DbSipAccount))]
        public XPCollection<DbSipAccount> SipAccounts { get { return GetCollection<DbSipAccount>("SipAccounts"); } }
        [Association("DbRedirectEndpointReferencesDbSystemNode", typeof(DbRedirectEndpoint))]
        public XPCollection<DbRedirectEndpoint> RedirectEndpoints { get { return GetCollection<DbRedirectEndpoint>("RedirectEndpoints"); } }
        
        [Association("DbMeasureSchemeReferencesDbSystemNode", typeof(DbMeasureScheme))]
        public XPCollection<DbMeasureScheme> MeasureSchemes { get { return GetCollection<DbMeasureScheme>("MeasureSchemes"); } }
        [Association("DbLoRaServerReferencesDbSystemNode", typeof(DbLoRaServer))]
        public XPCollection<DbLoRaServer> LoRaServers { get {return GetCollection<DbLoRaServer>("LoRaServers"); } }
        [Association("DbGroupConnectionReferencesDbSystemNode", typeof(DbGroupConnection))]
        public XPCollection<DbGroupConnection> GroupConnections { get { return GetCollection<DbGroupConnection>("GroupConnections"); } }
        [Association("DbModemPoolReferencesDbSystemNode", typeof(DbModemPool))]
        public XPCollection<DbModemPool> ModemPools { get {return GetCollection<DbModemPool>("ModemPools"); } }
        [Association("DbModemReferencesDbSystemNode", typeof(DbModem))]
        public XPCollection<DbModem> Modems { get {return GetCollection<DbModem>("Modems"); } }
        [Association("DbUserSystemNodeReferencesDbSystemNode", typeof(DbUserSystemNode))]
        public XPCollection<DbUserSystemNode> UserSystemNodes { get {return GetCollection<DbUserSystemNode>("UserSystemNodes"); } }
    }
}
