/*
 * Holds the settings of one SIP account in the SipAccount table, owned by a system node. The
 * settings are display name, registrar, proxy and STUN servers, domain, user and authentication
 * names, password, thread count, protocol code and Expires value, plus the group connections that
 * use the account. Every field is a plain column written through SetPropertyValue, and RowVersion
 * optimistic locking rejects a save made from stale data. The NotNull custom attribute names
 * SystemNodeId, Name, RegistrarServer, UserName and AuthenticationName; ProxyServer, StunServer,
 * Domain and Password are not in that list.
 */
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("SipAccount"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "SystemNodeId,Name,RegistrarServer,UserName,AuthenticationName")]
    public class DbSipAccount : XPLiteObject {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// Owning system node. The association name must match the one on the collection end of the
        /// system node class for XPO to pair the two.
        /// </summary>
        DbSystemNode fSystemNodeId;
        [Association("DbSipAccountReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId {
            get { return fSystemNodeId; }
            set { SetPropertyValue<DbSystemNode>("SystemNodeId", ref fSystemNodeId, value); }
        }
        string? fName;
        [Size(80)]
        public string? Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
        /// <summary>
        /// Size limits this column and each other server, name and password column to 80
        /// characters, so longer values do not fit.
        /// </summary>
        string? fRegistrarServer;
        [Size(80)]
        public string? RegistrarServer {
            get { return fRegistrarServer; }
            set { SetPropertyValue<string>("RegistrarServer", ref fRegistrarServer, value); }
        }
        string? fProxyServer;
        [Size(80)]
        public string? ProxyServer {
            get { return fProxyServer; }
            set { SetPropertyValue<string>("ProxyServer", ref fProxyServer, value); }
        }
        string? fStunServer;
        [Size(80)]
        public string? StunServer {
            get { return fStunServer; }
            set { SetPropertyValue<string>("StunServer", ref fStunServer, value); }
        }
        string? fDomain;
        [Size(80)]
        public string? Domain {
            get { return fDomain; }
            set { SetPropertyValue<string>("Domain", ref fDomain, value); }
        }
        string? fUserName;
        [Size(80)]
        public string? UserName {
            get { return fUserName; }
            set { SetPropertyValue<string>("UserName", ref fUserName, value); }
        }
        string? fAuthenticationName;
        [Size(80)]
        public string? AuthenticationName {
            get { return fAuthenticationName; }
            set { SetPropertyValue<string>("AuthenticationName", ref fAuthenticationName, value); }
        }
        string? fPassword;
        [Size(80)]
        public string? Password {
            get { return fPassword; }
            set { SetPropertyValue<string>("Password", ref fPassword, value); }
        }
        /// <summary>
        /// CountThread, Protocol and Expires are plain integers. This class gives them no range
        /// check, and a new object holds zero until it is set.
        /// </summary>
        int fCountThread;
        public int CountThread {
            get { return fCountThread; }
            set { SetPropertyValue<int>("CountThread", ref fCountThread, value); }
        }
        int fProtocol;
        public int Protocol {
            get { return fProtocol; }
            set { SetPropertyValue<int>("Protocol", ref fProtocol, value); }
        }
        int fExpires;
        public int Expires {
            get { return fExpires; }
            set { SetPropertyValue<int>("Expires", ref fExpires, value); }
        }
        [Association("DbGroupConnectionReferencesDbSipAccount")]
        public XPCollection<DbGroupConnection>? GroupConnections { get { return GetCollection<DbGroupConnection>("GroupConnections"); } }
        public DbSipAccount(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
