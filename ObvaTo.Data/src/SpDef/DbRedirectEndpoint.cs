/*
 * Maps a RedirectEndpoint row: a named host and port attached to one DbSystemNode, which lists its
 * endpoints under the shared association name. OptimisticLocking on RowVersion makes a concurrent
 * save of the same row fail instead of overwriting it.
 */
using DevExpress.Xpo;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("RedirectEndpoint")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "SystemNodeId,Name,Host")]
    public class DbRedirectEndpoint : XPLiteObject
    {
        public DbRedirectEndpoint(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        /// <summary>
        /// Key(true) has the value generated on first save.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbSystemNode fSystemNodeId;
        [Association("DbRedirectEndpointReferencesDbSystemNode")]
        public DbSystemNode SystemNodeId
        {
            get { return fSystemNodeId; }
            set { SetPropertyValue(nameof(SystemNodeId), ref fSystemNodeId, value); }
        }

        string fName;
        /// <summary>
        /// Name and Host are each capped at 80 characters in their columns.
        /// </summary>
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue(nameof(Name), ref fName, value); }
        }

        string fHost;
        [Size(80)]
        public string Host
        {
            get { return fHost; }
            set { SetPropertyValue(nameof(Host), ref fHost, value); }
        }

        /// <summary>
        /// Stored as a plain int with no range check in this class. A new row starts at 0, because
        /// AfterConstruction sets nothing.
        /// </summary>
        int fPort;
        public int Port
        {
            get { return fPort; }
            set { SetPropertyValue(nameof(Port), ref fPort, value); }
        }
    }
}
