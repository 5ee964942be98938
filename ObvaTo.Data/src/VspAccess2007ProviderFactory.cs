/*
 * Builds XPO data stores for Access 2007 databases. Both the connection-based and the string-based
 * creation methods skip the base factory's own provider and hand the work to
 * VspAccessConnectionProvider, passing every argument through unchanged.
 */
using System;
using System.Data;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
    public class VspAccess2007ProviderFactory : Access2007ProviderFactory
    {
        public override IDataStore CreateProviderFromConnection(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            return VspAccessConnectionProvider.CreateProviderFromConnection(connection, autoCreateOption);
        }

        public override IDataStore CreateProviderFromString(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            return VspAccessConnectionProvider.CreateProviderFromString(connectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }
    }
}
