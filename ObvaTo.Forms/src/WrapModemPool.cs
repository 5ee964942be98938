/*
 * Holds an editable copy of a DbModemPool's id and name, plus wrappers for the modems linked to
 * it. SaveData writes the name and the system node from args[0], or deletes the pool after
 * unlinking its group connections. Pools compare by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapModemPool : WrapObjectEx, IComparable
    {
        public int Id;

        public WrapModemPool(DbModemPool obj) : base(obj)
        {
            if (Object != null)
            {
                Id = Object.Id;
                Name = Object.Name;

                // Modems are found through the pool's own session by matching ModemPoolId. Their
                // wrappers get a null ModemPool, and SaveData here does not save Items.
                Items.AddRange(Object.Session.Query<DbModem>().Where(c => c.ModemPoolId == Object).Select(c => new WrapModem(c, null)));
            }
        }

        public new DbModemPool Object
        {
            get => (DbModemPool)base.Object;
            protected set => base.Object = value;
        }

        public string Name { get; set; }

        public List<WrapModem> Items { get; private set; } = new List<WrapModem>();

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var other = (WrapModemPool)obj;
            // The comparison ignores case, so "Pool" and "pool" compare equal.
            return string.Compare(Name, other.Name, true);
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved && !saveAs)
            {
                if (Object != null)
                {
                    // Group connections referencing this pool have ModemPoolId cleared before the
                    // pool is deleted.
                    foreach (var it in session.Query<DbGroupConnection>().Where(it => it.ModemPoolId == Object))
                    {
                        it.ModemPoolId = null;
                        session.Save(it);
                    }
                }

                Delete();
                return;
            }

            if (IsRemoved)
            {
                return;
            }

            // Save-as always creates a new record; otherwise one is created only when none exists
            // yet.
            if (saveAs || Object == null)
            {
                Object = new DbModemPool(session);
            }

            Object.SystemNodeId = (DbSystemNode)args[0];
            Object.Name = Name;

            if (!(session is UnitOfWork))
            {
                session.Save(Object);
            }
        }
    }
}
