/*
 * Wraps a DbSipAccount with an editable SipAccountDef copy, orders wrappers by name, and saves,
 * copies or deletes the account in an XPO session.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapSipAccount : WrapObjectEx, IComparable
    {
        public DbSipAccount Object
        {
            get { return (DbSipAccount)base.Object; }
            protected set { base.Object = value; }
        }

        public SipAccountDef Data { get; private set; }

        public WrapSipAccount(DbSipAccount obj) : base(obj)
        {
            // With no database object, Data starts empty, so a new account can be edited before it
            // has a record.
            if (Object != null) Data = SipAccountDef.FromDb(Object);
            else Data = new SipAccountDef();
        }

        public int CompareTo(object obj)
        {
            // Null or any other type sorts before this one; names are compared ignoring case.
            if (obj == null || obj.GetType() != GetType()) return -1;
            WrapSipAccount other = (WrapSipAccount)obj;

            return string.Compare(Data.Name, other.Data.Name, true);
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed wrapper is deleted only on a plain save; with saveAs nothing is written at
            // all.
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    if (Object != null)
                    {
                        // Group connections that point at the account are detached first and
                        // switched to a type without a call, so none keep a reference to the
                        // deleted account.
                        foreach (var obj in session.Query<DbGroupConnection>().Where(it => it.SipAccountId == Object))
                        {
                            obj.SipAccountId = null;
                            obj.Type = (int)ConnectionTypeEnum.ASSV_GPRS_WithoutCall; // no SIP account: no call (as ObvaTo.Services.WebService's SystemNodeService)
                            session.Save(obj);
                        }
                    }
                    Delete();
                }
                return;
            }

            // saveAs always creates a new record and leaves the original untouched; args[0] must
            // be the owning DbSystemNode.
            if (saveAs || Object == null) Object = new DbSipAccount(session);
            Object.SystemNodeId = (DbSystemNode)args[0];

            Data.ToDb(Object);

            // A UnitOfWork keeps the change until the caller commits, while any other Session
            // saves the object at once.
            if (!(session is UnitOfWork)) session.Save(Object);
        }
    }
}
