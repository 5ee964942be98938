/*
 * Wraps a DbLoRaServer persistent object together with an editable LoRaServerDef copy in Data.
 * Data is filled from the database object, or from defaults when the object is null. SaveData
 * follows IsRemoved: a removed server detaches its group connections and is deleted, while any
 * other server gets a database object, its system node from args[0] and the values from Data.
 * CompareTo orders wrappers by name, ignoring case.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using ObvaTo.Data;
using SpDef = ObvaTo.Data.SpDef;


namespace ObvaTo.Forms
{
    public class WrapLoRaServer : WrapObjectEx, IComparable
    {
        public new SpDef.DbLoRaServer Object
        {
            get => (SpDef.DbLoRaServer)base.Object;
            protected set => base.Object = value;
        }
        public LoRaServerDef Data { get; }

        public WrapLoRaServer(SpDef.DbLoRaServer obj) : base(obj)
        {
            if (Object != null)
                Data = LoRaServerDef.FromDb(Object);
            else Data = new LoRaServerDef();
        }

        #region Public methods

        public int CompareTo(object obj)
        {
            // A null or foreign-typed argument always compares as -1, so this instance sorts
            // before it.
            if (obj == null || obj.GetType() != GetType()) return -1;
            WrapLoRaServer wrapObj = (WrapLoRaServer)obj;
            return string.Compare(Data.Name, wrapObj.Data.Name, true);
        }


        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                // With saveAs set, a removed server is left alone and nothing is deleted.
                if (saveAs == false)
                {
                    if (Object != null)
                    {
                        // Each group connection that points at this server has its reference
                        // cleared and saved before Delete, so the foreign key does not block the
                        // deletion.
                        foreach (var gc in session.Query<SpDef.DbGroupConnection>().Where(it => it.LoRaServerId == Object))
                        {
                            gc.LoRaServerId = null; //для внешних ключей
                            session.Save(gc);
                        }
                    }
                    Delete();
                }
            }
            else
            {
                if (saveAs || Object == null)
                    Object = new SpDef.DbLoRaServer(session);
                // args must contain at least one element, even when that element is null.
                Object.SystemNodeId = (SpDef.DbSystemNode)args[0]; //Может быть null
                Data.ToDb(Object);
                // A UnitOfWork tracks and commits its own changes, so an explicit Save is only
                // needed for a plain Session.
                if (!(session is UnitOfWork))
                    session.Save(Object);
            }
        }
        #endregion
    }
}
