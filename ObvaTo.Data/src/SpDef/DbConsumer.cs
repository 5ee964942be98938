/*
 * Maps a consumer row in the Consumer table, with a name, a person flag and a tax number, and
 * exposes the nodes that reference it through an XPO association.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("Consumer"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "Name")
    ]
    [System.Reflection.Obfuscation]
    public class DbConsumer : XPLiteObject {
        int fId;
        string fName;
        bool fIsPerson;
        string fTaxNumber;
        /// <summary>
        /// The association name must match the one on the DbNode reference side; XPO loads this
        /// collection lazily from rows whose reference points here.
        /// </summary>
        [Association("DbNodeReferencesDbConsumer")]
        public XPCollection<DbNode> Nodes {
            get { return GetCollection<DbNode>("Nodes"); }
        }
        public DbConsumer(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Key(true) makes the database generate Id when the row is first saved, so new objects
        /// hold zero until then.
        /// </summary>
        [ Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        [ Size(200)]
        public string Name {
            get { return fName; }
            set { SetPropertyValue<string>("Name", ref fName, value); }
        }
        public bool IsPerson {
            get { return fIsPerson; }
            set { SetPropertyValue<bool>("IsPerson", ref fIsPerson, value); }
        }
        /// <summary>
        /// Size(12) limits the column to twelve characters.
        /// </summary>
        [ Size(12)]
        public string TaxNumber {
            get { return fTaxNumber; }
            set { SetPropertyValue<string>("TaxNumber", ref fTaxNumber, value); }
        }
    }
}
