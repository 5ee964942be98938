using System.Collections.Generic;

namespace ObvaTo.Services.AppService
{
    /// <summary>
    /// Requests that this application service answers itself whatever node they name: sign-in,
    /// data events, ping and the data store calls of the client connected to it.
    /// </summary>
    internal static class AsLocalRequests
    {
        internal static readonly HashSet<string> Requests = new HashSet<string>
        {
            VspContentClasses.AuthorizationRequest, VspContentClasses.DataEventRequest, VspContentClasses.PingRequest,
            VspContentClasses.AsDbAllowShrinkDatabaseRequest, VspContentClasses.AsDbAutoCreateOptionRequest, VspContentClasses.AsDbDoRequest,
            VspContentClasses.AsDbGetStorageTablesListRequest, VspContentClasses.AsDbGetStorageTablesRequest, VspContentClasses.AsDbModifyDataRequest,
            VspContentClasses.AsDbSelectDataRequest, VspContentClasses.AsDbShrinkDatabaseRequest, VspContentClasses.AsDbUpdateSchemaRequest,
            VspContentClasses.AsDbWarpSelectDataRequest,
        };
    }
}
