/*
 * Wraps a DbRedirectEndpoint with an editable RedirectEndpointDef in Data. The edit dialog changes
 * Data, and SaveData copies it into the database object with ToDb, or deletes the object when the
 * wrapper is marked removed. Endpoints compare by name, ignoring case.
 */
using System;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapRedirectEndpoint : WrapObjectEx, IComparable
    {
        public WrapRedirectEndpoint(DbRedirectEndpoint obj) : base(obj)
        {
            if (Object != null)
            {
                Data = RedirectEndpointDef.FromDb(Object);
            }
            else
            {
                // A wrapper with no database object starts from an empty definition, which the
                // edit dialog then fills with its defaults.
                Data = new RedirectEndpointDef();
            }
        }

        #region Свойства

        public new DbRedirectEndpoint Object
        {
            get => (DbRedirectEndpoint)base.Object;
            protected set => base.Object = value;
        }

        public RedirectEndpointDef Data { get; private set; }

        #endregion

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var other = (WrapRedirectEndpoint)obj;
            return string.Compare(Data.Name, other.Data.Name, true);
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // Removal deletes only in a plain save; in save-as a removed endpoint writes nothing.
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    Delete();
                    return;
                }

                return;
            }

            // Save-as always creates a new record, so the original row keeps its values.
            if (saveAs || Object == null)
            {
                Object = new DbRedirectEndpoint(session);
            }

            // args[0] must be the owning DbSystemNode; all other fields come from Data.
            Object.SystemNodeId = (DbSystemNode)args[0];
            Data.ToDb(Object);

            if (!(session is UnitOfWork))
            {
                session.Save(Object);
            }
        }
    }
}
