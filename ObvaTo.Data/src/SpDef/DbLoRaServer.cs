/*
 * Holds the connection settings for one LoRa server under a system node, including address,
 * optional port, credentials, token, note and a disabled flag. Group connections refer to it
 * through an association. Name, address and system node are the required columns; the rest may
 * stay empty.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("LoRaServer"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "SystemNodeId,Name,NetworkAddress")
    ]
    [System.Reflection.Obfuscation]
    public class DbLoRaServer : XPLiteObject {
		int fId;
		[ Association("DbLoRaServerReferencesDbSystemNode")]
		public DbSystemNode SystemNodeId {
			get { return fSystemNodeId; }
			set { SetPropertyValue<DbSystemNode>("SystemNodeId", ref fSystemNodeId, value); }
		}
		DbSystemNode fSystemNodeId;
		/// <summary>
		/// Type is a raw integer column with no enum in this class.
		/// </summary>
		public int Type {
			get { return fType; }
			set { SetPropertyValue<int>("Type", ref fType, value); }
		}
		int fType;
		[ Size(80)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}
		string fName;
		[ Size(200)]
		public string NetworkAddress {
			get { return fNetworkAddress; }
			set { SetPropertyValue<string>("NetworkAddress", ref fNetworkAddress, value); }
		}
		string fNetworkAddress;
		/// <summary>
		/// Nullable, so a missing port is stored as NULL rather than zero.
		/// </summary>
		public int? NetworkPort {
			get { return fNetworkPort; }
			set { SetPropertyValue<int?>("NetworkPort", ref fNetworkPort, value); }
		}
		int? fNetworkPort;
		[ Size(80)]
		public string Password {
			get { return fPassword; }
			set { SetPropertyValue<string>("Password", ref fPassword, value); }
		}
		string fPassword;
		[ Size(80)]
		public string UserName {
			get { return fUserName; }
			set { SetPropertyValue<string>("UserName", ref fUserName, value); }
		}
		string fUserName;
		/// <summary>
		/// Size(-1) maps Token to an unlimited-length text column.
		/// </summary>
		[ Size(-1)]
		public string Token {
			get { return fToken; }
			set { SetPropertyValue<string>("Token", ref fToken, value); }
		}
		string fToken;
		[ Size(80)]
		public string Note {
			get { return fNote; }
			set { SetPropertyValue<string>("Note", ref fNote, value); }
		}
		string fNote;
		/// <summary>
		/// ColumnDefaultValue sets a database default of false, used when a row is inserted without
		/// this column or the column is added to an existing table.
		/// </summary>
		[ ColumnDefaultValue(false)]
		public bool IsDisabled {
			get { return fIsDisabled; }
			set { SetPropertyValue<bool>("IsDisabled", ref fIsDisabled, value); }
		}
		bool fIsDisabled;
		/// <summary>
		/// Group connections whose reference points to this server; loaded lazily by XPO.
		/// </summary>
		[ Association("DbGroupConnectionReferencesDbLoRaServer")]
		public XPCollection<DbGroupConnection> GroupConnections {
			get { return GetCollection<DbGroupConnection>("GroupConnections"); }
		}

        public DbLoRaServer(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [ Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
    }
}
