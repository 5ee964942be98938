/*
 * Maps the SPServer table to XPO objects, with one row of connection and status settings per
 * server, read and written through a Session. The settings include on/off flags, a name, three
 * text fields of unlimited length, and address and port pairs for a logger and a server. Related
 * DbVdSpEquip rows are reached through the SPEquips collection via a named association, and the
 * table generates the key itself.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher
{
    [Persistent("SPServer")]
    public class DbVdSpServer:XPLiteObject
    {
        private int fId;
        /// <summary>
        /// Key(true) makes XPO generate the integer on the first save, so a new object keeps Id 0
        /// until it is committed.
        /// </summary>
        [Key(true), Persistent("ID")]
        public int Id
        {
            get => fId;
            set => SetPropertyValue<int>(nameof(Id), ref fId, value);
        }
        private bool fActive;
        public bool Active
        {
            get => fActive;
            set => SetPropertyValue(nameof(Active), ref fActive, value);
        }
        private string fName;
        [Size(50)]
        public string Name
        {
            get => fName;
            set => SetPropertyValue(nameof(Name), ref fName, value);
        }
        private string fSpDefString;
        /// <summary>
        /// Unlimited size maps to the provider's unbounded text type, so these three strings have
        /// no length cap, unlike the 50-character Name.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string SpDefString
        {
            get => fSpDefString;
            set => SetPropertyValue(nameof(SpDefString), ref fSpDefString, value);
        }
        private string fSpBaseString;
        [Size(SizeAttribute.Unlimited)]
        public string SpBaseString
        {
            get => fSpBaseString;
            set => SetPropertyValue(nameof(SpBaseString), ref fSpBaseString, value);
        }
        private string fSpLogString;
        [Size(SizeAttribute.Unlimited)]
        public string SpLogString
        {
            get => fSpLogString;
            set => SetPropertyValue(nameof(SpLogString), ref fSpLogString, value);
        }
        private string fSploggerIP;
        [Size(15)]
        public string SploggerIP
        {
            get => fSploggerIP;
            set => SetPropertyValue(nameof(SploggerIP), ref fSploggerIP, value);
        }
        private int fSploggerPort;
        /// <summary>
        /// The port is a plain int with no range check here, so a value outside 0 to 65535 is
        /// stored as given.
        /// </summary>
        public int SploggerPort
        {
            get => fSploggerPort;
            set => SetPropertyValue(nameof(SploggerPort), ref fSploggerPort, value);
        }
        private string fSpserverIP;
        [Size(15)]
        public string SpserverIP
        {
            get => fSpserverIP;
            set => SetPropertyValue(nameof(SpserverIP), ref fSpserverIP, value);
        }
        private int fSpserverPort;
        public int SpserverPort
        {
            get => fSpserverPort;
            set => SetPropertyValue(nameof(SpserverPort), ref fSpserverPort, value);
        }
        private bool fActiveVD;
        public bool ActiveVD
        {
            get => fActiveVD;
            set => SetPropertyValue(nameof(ActiveVD), ref fActiveVD, value);
        }
        private int fLastIDLogger;
        public int LastIDLogger
        {
            get => fLastIDLogger;
            set => SetPropertyValue(nameof(LastIDLogger), ref fLastIDLogger, value);
        }

        private bool fIsHandInput;
        public bool IsHandInput
        {
            get => fIsHandInput;
            set => SetPropertyValue(nameof(IsHandInput), ref fIsHandInput, value);
        }

        /// <summary>
        /// This is the many side of SPEquipReferencesSPServer; XPO fills the collection on first
        /// access, and DbVdSpEquip must use the same association name.
        /// </summary>
        [Association("SPEquipReferencesSPServer")]public XPCollection<DbVdSpEquip> SPEquips
        {
            get => GetCollection<DbVdSpEquip>(nameof(SPEquips));
        }

        public DbVdSpServer(Session session) : base(session)
        {
        }

        /// <summary>
        /// XPO calls this only for objects created in code and not for rows loaded from the table,
        /// so defaults for new servers belong after the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
