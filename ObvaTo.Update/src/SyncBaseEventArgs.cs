/*
 * Event data that carries the VspDatabase a synchronization step works on.
 */
using System;
using DevExpress.Xpo.DB;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class SyncBaseEventArgs : EventArgs
    {
        public VspDatabase SqlServer { get; private set; }

        public SyncBaseEventArgs(VspDatabase sqlServer)
        {
            SqlServer = sqlServer;
        }
    }
}
